/*
 * Shows one required item as an icon, with a needed count and an owned count, and createInstance
 * places it under a given parent at the prefab's size.
 */
using UnityEngine;

public class CharacterEquipmentNeedItem : MonoBehaviour {
    public UIWidget widget;
    public ABSprite needItemSprite;
    public UILabel needCountLabel;
    public UILabel haveCountLabel;

    public static CharacterEquipmentNeedItem createInstance(Transform parent)
    {
        const string PREFAB_PATH = "Prefab/CharacterDetail/Dynamic/CharacterEquipmentNeedItem";

        CharacterEquipmentNeedItem needItem = Instantiate(Resources.Load<CharacterEquipmentNeedItem>(PREFAB_PATH));
        needItem.transform.parent = parent;
        needItem.transform.localPosition = Vector3.zero;
        needItem.transform.localScale = Vector3.one;

        return needItem;
    }

    public void setInfo(int needItemID, int needCount, int haveCount)
    {
        // Uses the item's icon ID when master data exists and falls back to the raw item ID
        // otherwise.
        MasterDataItem itemData = AppMgr.getItemMasterData(needItemID);
        if (itemData != null) {
            needItemID = itemData.iconID;
        }
        // Needed counts above 99 read "×+99", and owned counts above 999 read "+999".
        string needCountStr = (needCount > 99) ? ("×+" + 99) : ("×" + needCount);
        string haveCount999 = (haveCount > 999) ? ("+" + 999) : (haveCount.ToString());

        // The icon ID is zero-padded to three digits, so 7 becomes "item_007".
        needItemSprite.spriteName = "item_" + needItemID.ToString("d3");
        needCountLabel.text = needCountStr;
        haveCountLabel.text = haveCount999;
    }
}
