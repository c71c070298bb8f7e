/*
 * Builds a scrollable list of bond level icons for every owned character except the target, then
 * sorts it by the target's bond level with each one. initOrganizeScene stores the target and
 * rebuilds the grid from AppMgr.charaDataList. Bond level and exp come from the target's
 * BondDataList. A character with no bond falls back to level 1 with an empty bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterBondsLvTabWindow : MonoBehaviour {

    private CharaData targetCharaData;
    private CharacterDetailMgr charaMgr;
    private MyGrid listGrid;
    /// <summary> キー = マスターキャラID(3桁の文字列) </summary>
    private Dictionary<string, CharacterBondsLvIcon> iconList = new Dictionary<string, CharacterBondsLvIcon>();
    /// <summary>
    /// Each icon is named with this prefix plus a running index. CompareByLevel uses the prefix to
    /// tell icons apart from other grid children.
    /// </summary>
    private string sortDefaultName = "CharaIcon";

    public void initOrganizeScene(CharacterDetailMgr _charaMgr, CharaData charaData) {
        charaMgr = _charaMgr;
        targetCharaData = charaData;
        objFind();
    }

    private void objFind()
    {
        Transform _parent = gameObject.transform;
        listGrid = _parent.FindChild("ScrollView/Grid").GetComponent<MyGrid>();
        // Old icons are destroyed and the dictionary cleared, so each call rebuilds the list
        // instead of appending to it.
        NGUITools.DestroyChildren(listGrid.transform);
        iconList.Clear();
        int count = 0;
        foreach (KeyValuePair<int, CharaData> obj in AppMgr.charaDataList)
        {
            if (obj.Value.userCharaId == targetCharaData.userCharaId)
            {
                continue;
            }
            //アイコンを生成
            //プレハブを読み込み
            CharacterBondsLvIcon instance = Instantiate(Resources.Load<CharacterBondsLvIcon>("Prefab/CharacterDetail/CharacterBondsLvIcon")) as CharacterBondsLvIcon;
            instance.gameObject.transform.GetComponent<UIButtonLongTap>().enabled = false;    //長押しを無効にする
            instance.gameObject.transform.GetComponent<BoxCollider>().enabled = true;     //タップできるように
            // The key is the master ID as three digits. Dictionary.Add throws if two listed
            // characters share a master ID.
            string key = obj.Value.masterCharaId.ToString("000");
            instance.changeCharaInfo(obj.Value);
            instance.changeViewStatus(TeamOrganizeDef.SortType.TOTAL_STATUS);
            instance.updateView();

            instance.name = sortDefaultName + count.ToString();
            instance.gameObject.transform.parent = listGrid.gameObject.transform;
            instance.gameObject.transform.localScale = Vector3.one;
            iconList.Add(key, instance);
            count++;

            //絆レベルバーの設定
            TrainingMgr.trainingExpInfo exp = new TrainingMgr.trainingExpInfo();
            // The defaults give level 1. With no matching bond, isVarValueSet stays false and
            // setBondsBar sets the bar to 0.
            bool isVarValueSet = false;
            exp.wasBondsLv = 1;
            exp.newBondsLv = 1;
            exp.wasBondsExp = 1;
            exp.newBondsExp = 1;
            exp.newNextBondsExp = 1;
            // Scans all of the target's bonds for one whose partner is this character. If several
            // match, the last one wins.
            foreach (BondData bondData in targetCharaData.BondDataList.Values) {
                if (obj.Value.userCharaId == bondData.partnerId) {
                    exp.wasBondsLv = bondData.point;
                    exp.newBondsLv = bondData.point;
                    exp.wasBondsExp = bondData.exp;
                    exp.newBondsExp = bondData.exp;
                    exp.newNextBondsExp = bondData.expMax;
                    exp.wasNextBondsExp = bondData.expMax;
                    isVarValueSet = true;
                }
            }
            // The icon is activated before setBondsBar, which also activates the bar itself.
            instance.gameObject.SetActive(true);
            instance.setBondsBar(exp, isVarValueSet);
        }
        Sort();
    }

    public void Sort()
    {
        listGrid.customSort = CompareByLevel;
        listGrid.RePosition();
    }

    /// <summary>
    /// 絆レベルの高い順にソートする
    /// </summary>
    private int CompareByLevel(Transform a, Transform b)
    {
        // A child without the name prefix is placed before the icons.
        if (a.name.IndexOf(sortDefaultName) == -1) 
        {
            return -1;
        }
        if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }
        int _aBondsLv = a.GetComponent<CharacterBondsLvIcon>().getBondsLv();
        int _bBondsLv = b.GetComponent<CharacterBondsLvIcon>().getBondsLv();
        CharaData _aData = a.GetComponent<CharacterBondsLvIcon>().charaData;
        CharaData _bData = b.GetComponent<CharacterBondsLvIcon>().charaData;

        int value = 0;

        // Higher bond level comes first, and ties are ordered by ascending master ID. For example,
        // levels 5 and 3 give 3 - 5 = -2, so level 5 sorts first.
        value = _bBondsLv - _aBondsLv;
        if (value == 0)
        {
            value = _aData.masterCharaId - _bData.masterCharaId;
        }
        return value;
    }    
}
