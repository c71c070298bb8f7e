/*
 * Instantiates the effect prefab for one effect type and attaches it to a memory image. Assigning
 * transform.parent keeps the world transform, so local scale, position and rotation are reset
 * afterwards: the effect sits centred on the image, turned -90 degrees about Z when the image is
 * vertical.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// レイドメモリーのLサイズ画像に重ねるエフェクト。
/// エフェクトタイプ(AppMgr.m_MemoryEffectTypeListのキー)毎にプレハブがある。
/// 画像を差し替える時は呼び出し側がGameObjectごと破棄する。
/// </summary>
public class RaidMemoryEffect : MonoBehaviour {

	public const string PREFAB_PATH = "Prefab/Raid/Dynamic/RaidMemoryEffect";	// + エフェクトタイプ

	/// <summary>
	/// エフェクト生成
	/// </summary>
	/// <param name="parent">親(メモリー画像)</param>
	/// <param name="isVertical">縦長の画像ならtrue。エフェクトを-90度回転させる</param>
	/// <param name="effectType">エフェクトタイプ</param>
	public static RaidMemoryEffect Create(Transform parent, bool isVertical, int effectType)
	{
		// The effect type's digits are appended to the path, so type 3 loads PREFAB_PATH + "3".
		RaidMemoryEffect effect = Instantiate(Resources.Load<RaidMemoryEffect>(PREFAB_PATH + effectType.ToString()));
		effect.transform.parent = parent;
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = Vector3.zero;
		if (isVertical) {
			effect.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-90f));
		} else {
			effect.transform.localRotation = Quaternion.identity;
		}
		return effect;
	}
}
