/*
 * Fills the bond skill tab with one CharacterBondsSkillItem per bond of the target that has a
 * named skill. If none qualify, it adds a single placeholder row from an empty BondData. It then
 * lays out the grid and resets the scroll bar.
 */
using UnityEngine;

public class CharacterBondsSkillTabWindow : MonoBehaviour
{

    private CharaData targetCharaData;
    
    private CharacterDetailMgr charaMgr;
    private UIGrid skillListGrid;
    private UIScrollBar scrollBar;

    public void initOrganizeScene(CharacterDetailMgr _charaMgr, CharaData charaData)
    {
        // The widgets are looked up first, because createSkillList uses both the grid and the
        // scroll bar.
        objFind();

        charaMgr = _charaMgr;
        targetCharaData = charaData;
        createSkillList();
    }

    private void objFind()
    {
        Transform _parent = gameObject.transform;
        skillListGrid = _parent.FindChild("ScrollView/Grid").GetComponent<UIGrid>();
        scrollBar = _parent.FindChild("ScrollBar").GetComponent<UIScrollBar>();
    }

    /// <summary>
    /// 絆技リスト作成
    /// </summary>
    private void createSkillList()
    {
        foreach (BondData bondData in targetCharaData.BondDataList.Values)
        {
            if (bondData.bondSkill != null && bondData.bondSkill.skillName != null) {
                CharacterBondsSkillItem characterBondsSkillItem = CharacterBondsSkillItem.createInstance(skillListGrid.transform, bondData);
            }
        }
        // The check counts every child of the grid, so the placeholder is added only when the grid
        // has no children at all.
        if (skillListGrid.transform.childCount <= 0) {
            CharacterBondsSkillItem characterBondsSkillItem = CharacterBondsSkillItem.createInstance(skillListGrid.transform, new BondData());
        }
        skillListGrid.Reposition();
        // Setting the scroll bar to 0 returns the list to its start.
        scrollBar.value = 0f;
    }
}
