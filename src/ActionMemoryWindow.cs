/*
 * A window that displays one memory entry, with its name, skill name, explanation, level and
 * texture, plus toggles for selection, gray-out, a residual count and an in-use marker.
 */
using UnityEngine;

public class ActionMemoryWindow : MonoBehaviour {
	public UILabel memoryNameLabel;
	public UILabel skillNameLabel;
	public UILabel skillExplanatoryLabel;
	public UILabel skillLVLabel;
	public UITexture memoryTexture;
	public UISprite selectSprite;
	public UISprite graySprite;

	public MemoryData memoryData;
	public UILabel rresidualLabel;
	public GameObject UsingObj;
	
	/// <summary>
	/// Instantiates the prefab from Resources under parentTrans and resets local position and
	/// scale, so it sits at the parent's origin at unit size.
	/// </summary>
	public static ActionMemoryWindow createActionMemoryWindow(Transform parentTrans) {
		
		ActionMemoryWindow actionMemoryWindow = Instantiate(Resources.Load<ActionMemoryWindow>("Prefab/Battle/Dynamic/ActionMemoryWindow")) as ActionMemoryWindow;
		actionMemoryWindow.transform.parent = parentTrans;
		actionMemoryWindow.transform.localPosition = Vector3.zero;
		actionMemoryWindow.transform.localScale = Vector3.one;

		return actionMemoryWindow;
	}

	public void setData(MemoryData memoryData, ASSET assetData) {
		// With no memory, shows the placeholder name and blanks the skill texts; the stored
		// memoryData, the level label and the texture keep their earlier values.
		if (memoryData == null) {
			memoryNameLabel.text = BattleDef.RESRV_NOT_MEMORY_TXT;
			skillNameLabel.text = string.Empty;
			skillExplanatoryLabel.text = string.Empty;
			return;
		}

		this.memoryData = memoryData;

		memoryNameLabel.text = memoryData.memoryName;
		skillNameLabel.text = memoryData.skillData.skillName;
		skillExplanatoryLabel.text = memoryData.skillData.skillExplnatory;
		// The stored level is zero-based, so additionLV 0 shows " LV1".
		skillLVLabel.text = " LV" + (memoryData.additionLV + 1);
		// The texture is set by a coroutine running on this component, so it may appear after
		// setData returns.
		StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, assetData));
	}

	public void selectEffectEnable(bool enable) {
		selectSprite.gameObject.SetActive(enable);
	}

	public void graySpriteEnable(bool enable) {
		graySprite.gameObject.SetActive(enable);
	}

	public void setRresidualCount(int count) {
		rresidualLabel.gameObject.SetActive(true);
		rresidualLabel.text = string.Format(BattleDef.RESRV_RRESIDUAL_TXT,count);
	}

	public void setUsingObj(bool enable) {
		UsingObj.SetActive(enable);
	}
}
