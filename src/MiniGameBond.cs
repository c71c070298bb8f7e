/*
 * Builds the bond-skill panel for a mini game, either from a resource prefab or by cloning a
 * template instance. Only the cloning path creates a MiniGamePowerValue child and plays the reveal
 * sound, so calling setData with isPoint true needs an instance made by copyInstance. setData
 * starts loading both character textures, fills the skill labels, and then either feeds the power
 * display or hides it.
 */
using UnityEngine;

public class MiniGameBond : MonoBehaviour
{
	// ボンドNのUI
	public UITexture memoryTextureFirst;
	public UITexture memoryTextureSecond;

	// ボンドスキル情報
	public UILabel skillNameLabel;
	public UILabel skillContentsLabel;

	// 彼らがもたらすもの（ポイント打つと表示）
	private MiniGamePowerValue powerValue;

	// ボンドの表示演出音
	public PlaySE playSE;

	/// <summary>
	/// The support flag changes only the prefab name. Both variants load from the same folder and
	/// are placed at the parent's origin at unit scale.
	/// </summary>
	public static MiniGameBond createMiniGameBond(Transform parentTrans, bool support = false)
	{
		string prefabName = "MiniGameBond";
		if (support)
		{
			prefabName = "MiniGameSupportBond";
		}
		MiniGameBond prefab = Instantiate<MiniGameBond>(Resources.Load<MiniGameBond>("Prefab/Battle/Dynamic/" + prefabName));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	/// <summary>
	/// The clone is activated, so a template kept inactive still shows. A new power display is
	/// created under the clone, and the sound plays only when a PlaySE is assigned.
	/// </summary>
	public static MiniGameBond copyInstance(Transform parentTrans, MiniGameBond dummy)
	{
		MiniGameBond prefab = Instantiate<MiniGameBond>(dummy);
		prefab.gameObject.SetActive(true);
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		prefab.powerValue = MiniGamePowerValue.createMiniGamePowerValue(prefab.transform);

		if (prefab.playSE != null)
		{
			prefab.playSE.playSE();
		}

		return prefab;
	}

	public void setData(BondsSkill skill, int firstPower, Character.Status status, BattleDef.ActionType actionType, BattleDef.LOG_POWER_TYPE powerType = BattleDef.LOG_POWER_TYPE.BASE, bool isPoint = true)
	{
		// テスクチャロード
		ASSET asset = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_BONDS, skill.charaID.ToString("d3"));
		StartCoroutine(Utility.texture2DSetUITexture(memoryTextureFirst, asset));

		asset = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_BONDS, skill.partnerID.ToString("d3"));
		StartCoroutine(Utility.texture2DSetUITexture(memoryTextureSecond, asset));

		// スキル情報らべる
		skillNameLabel.text = skill.skillName + "  LV" + skill.lv;
		skillContentsLabel.text = skill.skillExplnatory;


		// With isPoint false, the power display is hidden only if one exists. Instances from
		// createMiniGameBond pass this branch but would fail the one above.
		if (isPoint)
		{
			powerValue.setData(firstPower, powerType, status, skill, actionType);
		}
		else if (powerValue != null)
		{
			powerValue.gameObject.SetActive(false);
		}
	}

	public MiniGamePowerValue getPowerValue()
	{
		return powerValue;
	}

	void OnDestroy()
	{
		// Shrinks the panel to zero scale and detaches both textures from the UI.
		transform.localScale = Vector3.zero;

		// 色指定されてる、包装ボンドはテクスチャを解放しない
		memoryTextureFirst.mainTexture = null;
		memoryTextureSecond.mainTexture = null;
	}
}
