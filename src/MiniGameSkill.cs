/*
 * Builds and fills a battle panel for one skill of a memory. Instances come either from a
 * Resources prefab (normal or support variant) or by cloning an existing template. setData is then
 * called once to do the work. It loads the memory icon into every listed texture and scales the
 * parent objects by memory direction. It fills the name, explanation and level labels, and can
 * spawn a power-value counter. For the enemy team it restyles the support-status visuals. When the
 * skill's buff status has positive total power, it splits the explanation text into a base part
 * and a buff part. getPowerValue returns the counter setData created.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameSkill : MonoBehaviour
{
	public UILabel skillNameLabel;
	public UILabel skillContentsLabel;
	public UILabel skillLVLabel;
	public List<UITexture> memoryTextureList = new List<UITexture>();
	public List<GameObject> memoryParentList = new List<GameObject>();
	public GameObject supportAddStatusObj;
	public List<UILabel> skillContentsLabelSupportBuff = new List<UILabel>();
	public List<ABSprite> supportAddCharaIconList = new List<ABSprite>();
	public PointCounter supportAddStatusPointCounter;
	public List<UILabel> supportAddStatusOutLineLabel;
	public List<ABSprite> supportAddStatusIconEffectSprite;
	public List<ABSprite> supportAddStatusBaseEffectSprite;
	private MiniGamePowerValue powerValue;
	private AdditionEffect additionEffect;

	/// <summary>
	/// Picks the prefab name from the support flag, instantiates it under the parent, and resets
	/// local position and scale so it sits at the parent's origin at unit size.
	/// </summary>
	public static MiniGameSkill createMiniGameSkill(Transform parentTrans, bool support = false)
	{
		string _prefubName = "MiniGameSkill";
		if (support) {
			_prefubName = "MiniGameSupportSkill";
		}
		MiniGameSkill _dummy = Resources.Load<MiniGameSkill>("Prefab/Battle/Dynamic/" + _prefubName);
		MiniGameSkill _instance = Instantiate(_dummy) as MiniGameSkill;
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		return _instance;  
	}

	/// <summary>
	/// The clone is explicitly activated because Instantiate keeps the source's active state, and a
	/// template is typically kept inactive.
	/// </summary>
	public static MiniGameSkill copyInstance(Transform parentTrans, MiniGameSkill dummy)
	{
		MiniGameSkill _instance = Instantiate(dummy) as MiniGameSkill;
		_instance.gameObject.SetActive(true);
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		return _instance;  
	}

	public void setData(MemoryData memoryData, Skill skill, int firstPower, Character.Status status, BattleDef.LOG_POWER_TYPE powerType = BattleDef.LOG_POWER_TYPE.NORMAL, bool isPoint = true, int supportCharaID = 0, BattleDef.TeamType teamType = BattleDef.TeamType.MY_TEAM, BattleDef.TOUCH_ACTION_RESULT touchActionResult = BattleDef.TOUCH_ACTION_RESULT.NONE)
	{
		// One asset description is shared, but each texture starts its own coroutine load, sized
		// by the memory's direction index.
		ASSET _asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, memoryData);
		foreach (UITexture _texture in memoryTextureList) {
			StartCoroutine(Utility.texture2DSetUITexture(_texture, _asset, true, false, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction]));
		}
		foreach (GameObject _parent in memoryParentList) {
			_parent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)memoryData.direction];
		}
		
		skillNameLabel.text = skill.skillName;
		skillContentsLabel.text = LabelNumberLimit.RemoveBBCode(skill.skillExplnatory);
		// additionLV is shown one higher: additionLV 0 displays " LV1", 2 displays " LV3".
		skillLVLabel.text = " LV" + (memoryData.additionLV + 1);
		// When isPoint is false no counter is created, so powerValue stays null and getPowerValue
		// returns null.
		if (isPoint) {
			powerValue = MiniGamePowerValue.createMiniGamePowerValue(transform);
			powerValue.setData(firstPower, powerType, status, skill, skill.actionType, touchActionResult);
		}

		// MY_TEAM keeps the prefab's own outline color and sprites; only ENEMY_TEAM overrides
		// them, and any other team value changes nothing.
		switch (teamType) {
			case BattleDef.TeamType.MY_TEAM:
				break;

			case BattleDef.TeamType.ENEMY_TEAM:
				foreach (UILabel _label in supportAddStatusOutLineLabel) {
					_label.effectColor = BattleDef.SUPPORT_SKILL_OUTLINE_ENEMY;
				}
				foreach (ABSprite _sprite in supportAddStatusIconEffectSprite) {
					_sprite.spriteName = BattleDef.SUPPORT_SKILL_ICON_EFFECT_SPRITE_NAME;
				}
				foreach (ABSprite _sprite in supportAddStatusBaseEffectSprite) {
					_sprite.spriteName = BattleDef.SUPPORT_SKILL_BASE_SPRITE_NAME;
				}
				break;
		}

		int totalPower = skill.buffMemoryStatus.calcTotalPower();
		// The split only runs for a panel that has a support-status object and a positive total
		// power.
		if (totalPower > 0 && supportAddStatusObj != null) {
			supportAddStatusObj.SetActive(true);
			foreach (ABSprite _sprite in supportAddCharaIconList) {
				// The id is zero-padded to three digits, e.g. 7 becomes "007" and the default 0
				// becomes "000".
				_sprite.spriteName = supportCharaID.ToString("d3");
			}
			supportAddStatusPointCounter.initPoint((int)totalPower);

			string _txt = skillContentsLabel.text;
			string _buffTxt = string.Empty;
			// The text is cut at the first occurrence of the separator. Everything before it stays
			// in the main label, and the separator plus the rest goes to every buff label.
			int num = _txt.IndexOf(BattleDef.SUPPORT_BUFF_SKILL_TXT_BETWEEN);
			skillContentsLabel.text = _txt.Remove(num);
			_buffTxt = _txt.Substring(num);
			foreach (UILabel _label in skillContentsLabelSupportBuff) {
				_label.text = _buffTxt;
			}
		}

		// The addition effect is attached only to the first texture, so memoryTextureList needs at
		// least one entry.
		additionEffect = AdditionEffect.createInstance(memoryTextureList[0].transform);
		additionEffect.setData(memoryData, AdditionEffect.MemorySizeType.L, false);
		additionEffect.changeTexSize(memoryTextureList[0]);
	}

	public MiniGamePowerValue getPowerValue()
	{
		return powerValue;
	}

	void OnDestroy()
	{
		// On destruction the panel is shrunk to zero and each texture's reference is cleared, so
		// it shows nothing while being torn down.
		transform.localScale = Vector3.zero;
		foreach (UITexture _texture in memoryTextureList) {
			_texture.mainTexture = null;
		}
	}
}
