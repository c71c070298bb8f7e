/*
 * One row in the bond skill list. createInstance loads the prefab, attaches it under a parent at
 * the origin and fills it from a BondData. setData shows the skill name, level and explanation, or
 * placeholders when the bond has no skill, and builds the partner line from AppMgr.charaDataList.
 */
using UnityEngine;

/// <summary>
/// 絆技能アイテム
/// </summary>
public class CharacterBondsSkillItem : MonoBehaviour {

    private UILabel skillNameLabel;                                                                                             // 技名
    private UILabel bondsCharaNameLabel;
    private UILabel explanationLabel;                                                                                           // 技解説ラベル
    private UILabel skillLvLabel;                                                                                               // 技レベル

	public static CharacterBondsSkillItem createInstance (Transform _parent, BondData _bondData) {

		string filePath = "Prefab/CharacterDetail/CharacterBondsSkillItem";
		//プレハブを読み込み
		CharacterBondsSkillItem prefab = Resources.Load<CharacterBondsSkillItem>(filePath);
		//プレハブからインスタンスを生成
        CharacterBondsSkillItem instance = Instantiate(prefab) as CharacterBondsSkillItem;
		//位置の調整
		instance.gameObject.transform.parent = _parent;
		instance.gameObject.transform.localPosition = Vector3.zero;
		instance.gameObject.transform.localScale = Vector3.one;
        // Awake has already cached the labels by now, because Unity calls it during Instantiate
        // for an active prefab.
        instance.setData(_bondData);

		return instance;
	}

    private void Awake()
    {
        skillNameLabel = transform.FindChild("SkillName/Label").GetComponent<UILabel>();
        skillLvLabel = transform.FindChild("SkillLevel/LvLabel").GetComponent<UILabel>();
        bondsCharaNameLabel = transform.FindChild("BondsChara/Label").GetComponent<UILabel>();
        explanationLabel = transform.FindChild("Explanation/Label").GetComponent<UILabel>();
    }

    public void setData(BondData _bondData)
    {
        string skillName = "-";
        string explanation = "絆技を取得していません";
        string bondsName = "-";
        int skillLv = 0;

        if (_bondData.bondSkill != null)
        {
            skillName = _bondData.bondSkill.skillName;
            skillLv = _bondData.bondSkill.lv;
            explanation = _bondData.bondSkill.skillExplnatory;
        }

        skillNameLabel.text = skillName;
        explanationLabel.text = explanation;
        skillLvLabel.text = "-";
        // A level of 0 or below shows a dash instead of a number.
        if (skillLv > 0)
        {
            skillLvLabel.text = skillLv.ToString();
        }

        CharaData pertnerData;
        // The partner is looked up by partnerId as a user chara key. If it is not found, the line
        // stays a dash.
        if (AppMgr.charaDataList.TryGetValue(_bondData.partnerId, out pertnerData))
        {
            // The bracketed hex codes are NGUI colour tags: one colours the name, and the other
            // switches colour for the suffix.
            string partnerName = "[FEF51BFF]" + pertnerData.familyName + " " + pertnerData.firstName;
            bondsName = partnerName + "[FFFFFFFF]との絆技";
        }
        bondsCharaNameLabel.text = bondsName;
    }

    /// <summary>
    /// Overwrites the partner line built by setData, as plain text with no colour tags.
    /// </summary>
    public void setPartnerName(string partnerName)
    {
        bondsCharaNameLabel.text = partnerName;
    }
}
