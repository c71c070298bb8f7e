/*
 * Shows one item with its name, description and owned count, and lets the player spend one.
 * createItemIcon picks the plain or pop-up prefab. setData fills the labels from the item and from
 * the count in AppMgr.userData, and useItem decrements that count and redraws.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
	public UILabel nameLabel;

	public UILabel explanatoryLabel;

	public UILabel itemValueLabel;

	public UIButton useBtn;

	public UISprite itemSprite;

	private MasterDataItem itemData;

	public static ItemIcon createItemIcon(Transform parentTrans, bool popUp = false)
	{
		string text = "ItemIcon";
		if (popUp)
		{
			text += "PopUp";
		}
		ItemIcon itemIcon = Object.Instantiate(Resources.Load<ItemIcon>("Prefab/Battle/Dynamic/" + text));
		itemIcon.transform.parent = parentTrans;
		itemIcon.transform.localPosition = Vector3.zero;
		itemIcon.transform.localScale = Vector3.one;
		return itemIcon;
	}

	public void setData(MasterDataItem data)
	{
		itemData = data;
		nameLabel.text = data.itemName;
		explanatoryLabel.text = data.itemExplanatory;
		int num = 0;
		// A missing entry in itemValueList counts as zero owned.
		if (AppMgr.userData.itemValueList.ContainsKey(data.itemID))
		{
			num = AppMgr.userData.itemValueList[data.itemID];
		}
		itemValueLabel.text = num.ToString();
		// Counts above 999 show as "999+"; a count of zero or less disables the use button and
		// greys it.
		if (num > 999)
		{
			itemValueLabel.text = "999+";
		}
		if (num <= 0)
		{
			useBtn.enabled = false;
			useBtn.setBtnColorInChild(Color.gray, change: true);
		}
		itemSprite.spriteName = "item_" + data.iconID.ToString("000");
	}

	public MasterDataItem getItemData()
	{
		return itemData;
	}

	public void useItem()
	{
		// This needs setData first and the item ID present in itemValueList; otherwise the lookup
		// throws.
		AppMgr.userData.itemValueList[itemData.itemID]--;
		setData(itemData);
	}
}
