/*
 * Shows one selectable material icon. setData and the select/release calls store fields, then
 * OnValidate redraws everything from them: it grays and disables the button when nothing is owned,
 * sizes the rarity bar and toggles the selection markers. updateOwnNum writes the capped owned
 * count and the use/own/remaining line from selectNum, so a caller that changes selectNum must
 * call OnValidate afterwards to refresh the text.
 */
using UnityEngine;

public class ItemMixIcon : MonoBehaviour
{
	/// <summary>
	/// Placeholders: {0} is selectNum, {1} is ownNum, {2} is the count left after use.
	/// </summary>
	public static string OWN_AND_USER_LABEL = "消費{0} (所持{1}→{2})";

	public bool isSelected;
	public int masterId;
	public int ownNum;
	public int rarity;

	[Space()]
	public UIButton iconButton;
	public UILabel ownNumLabel;
	public UILabel ownAndUseLabel;
	public ABSprite itemIconImg;
	public ABSprite itemRarityIcon;
	public Transform[] selectObjs;

	public GameObject selectObj;
	public int selectNum = 1;

	public static ItemMixIcon Create(Transform parentTrans)
	{
		// Local position and scale are reset after parenting, so the icon sits at the parent's
		// origin at unit size.
		ItemMixIcon icon = Instantiate(Resources.Load<ItemMixIcon>("Prefab/MemoryMix/Dynamic/ItemMixIcon"));
		icon.transform.parent = parentTrans;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		return icon;
	}

	public void OnValidate()
	{
		if (ownNum <= 0)
		{
			itemIconImg.color = Color.gray;
			iconButton.enabled = false;
		}
		else
		{
			itemIconImg.color = Color.white;
			iconButton.enabled = true;
		}
		updateOwnNum(ownNum);
		itemIconImg.spriteName = "item_" + AppMgr.getItemIconId(masterId).ToString("d3");
		// The rarity bar is 21 pixels per step, so rarity 3 gives width 63.
		itemRarityIcon.width = 21 * rarity;
		foreach (Transform obj in selectObjs)
		{
			obj.gameObject.SetActive(isSelected);
		}
	}

	public void setData(int _masterId, int _ownNum, int _rarity)
	{
		masterId = _masterId;
		ownNum = _ownNum;
		rarity = _rarity; // この値は memoryMaster.rarity になる
		OnValidate();
	}

	public void updateOwnNum(int num)
	{
		ownNum = num;
		ownNumLabel.text = ownNum.ToString();
		if (ownNum > 999)
		{
			ownNumLabel.text = 999.ToString() + "+";
		}
		// The remaining count never goes below zero: owning 2 with 5 selected shows 0.
		int diffValue = ownNum - selectNum;
		if (diffValue < 0)
			diffValue = 0;
		ownAndUseLabel.text = string.Format(OWN_AND_USER_LABEL, selectNum, ownNum, diffValue);
	}

	public void releaseIcon()
	{
		isSelected = false;
		OnValidate();
	}

	public void tapIcon()
	{
		isSelected = true;
		OnValidate();
	}

	public void SetTweenPos(Vector3 toPos)
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		// This only sets the endpoints of an existing tween; playing it is left to the caller.
		if (tween != null)
		{
			tween.from = transform.localPosition;
			tween.to = toPos;
		}
	}

	public int getId()
	{
		return masterId;
	}

	public bool getEnable()
	{
		return isSelected;
	}

	public int getSelectNum()
	{
		return selectNum;
	}
}
