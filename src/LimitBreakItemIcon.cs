/*
 * Shows one limit-break material. Awake caches the child sprite and labels by path, and SetData
 * must come after it to fill them. SetData also stores the ids and marks the icon usable only when
 * the owned count covers the requirement.
 */
using UnityEngine;

public class LimitBreakItemIcon : MonoBehaviour
{
	private bool isEnable = false;
	private int masterId = 0;
	private int requireNum = 0;
	private int ownNum = 0;

	private UILabel ownNumLabel = null;
	private UILabel requireNumLabel = null;
	private UISprite itemIconImg = null;

	private void Awake()
	{
		this.itemIconImg = transform.FindChild("ItemIconImg").GetComponent<UISprite>();
		this.ownNumLabel = transform.FindChild("OwnNum/Value").GetComponent<UILabel>();
		this.requireNumLabel = transform.FindChild("RequireNumLabel").GetComponent<UILabel>();
	}

	public void SetData(int _masterId, int _requireNum, int _ownNum)
	{
		this.masterId = _masterId;
		this.requireNum = _requireNum;
		this.ownNum = _ownNum;

		// Counts are capped for display, owned at 999+ and required at ×99+, while the stored
		// values stay exact.
		if (this.ownNum > 999)
		{
            this.ownNumLabel.text = 999.ToString() + "+";
		}
		else
		{
			this.ownNumLabel.text = this.ownNum.ToString();
		}

		if (this.requireNum > 99)
		{
            this.requireNumLabel.text = "×" + 99.ToString() + "+";
		}
		else
		{
			this.requireNumLabel.text = "×" + this.requireNum.ToString();
		}

		this.itemIconImg.spriteName = "item_" + AppMgr.getItemIconId(this.masterId).ToString("d3");

		if (_requireNum <= _ownNum)
		{
			this.isEnable = true;
		}
		else
		{
			// A shortfall also recolors the owned count and the icon with the not-enough colors.
			this.isEnable = false;
			this.ownNumLabel.color = MemoryMixDef.ITEM_NOTENOUGH_NUMBER_COLOR;
			this.itemIconImg.color = MemoryMixDef.ITEM_NOTENOUGH_ICON_COLOR;
		}
	}

	public int GetId()
	{
		return this.masterId;
	}

	public int GetRequireNum()
	{
		return this.requireNum;
	}

	public bool IsEnable()
	{
		return this.isEnable;
	}
}
