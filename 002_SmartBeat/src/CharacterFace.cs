using UnityEngine;

/// <summary>
/// キャラクターの顔画像（顔アトラス AtlasCharaFace のスプライト、名前はマスターキャラIDの3桁）
/// </summary>
public class CharacterFace : MonoBehaviour
{
	public UISprite faceSprite;

	/// <summary>
	/// 顔を表示
	/// </summary>
	public void setFace(int masterCharaId)
	{
		faceSprite.spriteName = masterCharaId.ToString("000");
	}
}
