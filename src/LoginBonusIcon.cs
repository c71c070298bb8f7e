/*
 * One day's icon in the login bonus panel. createInstance loads the prefab and attaches it under a
 * parent; callers then set the background, day number, item or memory picture, state and depths.
 * The reward type starts as ITEM and becomes MEMORY only in loadMemoryTexture, which hides the
 * item sprite and shows the frame and texture, while setSpriteId hides the frame and texture
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusIcon : MonoBehaviour 
{
	public UISprite iconBGSprite = null;
	public UILabel itemIconNoLabel = null;
	public UILabel itemIconNoLabelSpecial = null;
	public UILabel itemIconValueLabel = null;
	public UISprite itemIconSprite = null;
	public ABSprite itemSettledSprite = null;
	
	private LoginBonusDef.BounsIconState state;
	private LoginBonusDef.BounsRewardType rewardType = LoginBonusDef.BounsRewardType.ITEM;
	public UITexture memoryTexture = null;
	public ABSprite memoryBG = null;
	public GameObject memoryScaleObj = null;
	public ABSprite rarityStartSprite = null;
	public ABSprite selectSprite = null;
	public ABSprite graySprite = null;
	public TweenScale allTween;
	
	/// <summary>
	/// Each call makes a new copy; the local transform is reset so the icon sits at its parent's
	/// origin at normal size.
	/// </summary>
	public static LoginBonusIcon createInstance(Transform parentTrans)
    {
		//iconオブジェクト生成しとく
        LoginBonusIcon obj = Instantiate(Resources.Load<LoginBonusIcon>("Prefab/LoginBonus/Dynamic/LoginBonusIcon")) as LoginBonusIcon;
        obj.transform.parent = parentTrans;		//親は設定しとく
		obj.transform.localPosition = Vector3.zero;		//位置をゼロに
		obj.transform.localScale = Vector3.one;			//スケールはデフォルトで
		obj.transform.localRotation = Quaternion.Euler(Vector3.zero);	//回転はゼロにしとく
		
        return obj;
    }
	
	/**
	 * 背景の設定
	*/
	public void setIconBG(int bg_id)
	{
		// For example, bg_id 1 gives ICON_SPRITE_NAME + "01"; ids other than 1 or 2 change the
		// sprite but leave label visibility as it was.
		iconBGSprite.spriteName = LoginBonusDef.ICON_SPRITE_NAME + bg_id.ToString("d2");
		
		switch (bg_id)
		{
			case 1:
				itemIconNoLabel.gameObject.SetActive(true);
				itemIconNoLabelSpecial.gameObject.SetActive(false);
				break;
			case 2:
				itemIconNoLabel.gameObject.SetActive(false);
				itemIconNoLabelSpecial.gameObject.SetActive(true);
				break;
		}
	}
	
	/**
	 * 状態の設定
	*/
	public void setState(LoginBonusDef.BounsIconState _state)
	{
		state = _state;
		
		switch (state)
		{
			// PROGRESSION only hides the settled mark and whitens the item sprite; the gray sprite
			// and tints set for ACHIEVED stay as they are, and other states just store the value.
			case LoginBonusDef.BounsIconState.PROGRESSION:
				itemSettledSprite.gameObject.SetActive(false);
				itemIconSprite.color = Color.white;
				
				break;
			case LoginBonusDef.BounsIconState.ACHIEVED:
				itemSettledSprite.gameObject.SetActive(true);
				graySprite.gameObject.SetActive(true);
				itemIconSprite.color = LoginBonusDef.ACHIEVED_COLOR;
				memoryBG.color = LoginBonusDef.ACHIEVED_COLOR;
				memoryTexture.color = LoginBonusDef.ACHIEVED_COLOR;
				rarityStartSprite.color = LoginBonusDef.ACHIEVED_COLOR;
				break;
		}
	}
	
	/**
	 * スプライトのアイテムID設定
	*/
	public void setSpriteId(int _id)
	{
		memoryBG.gameObject.SetActive(false);
		memoryTexture.gameObject.SetActive(false);
		
		// The icon ID is padded to three digits, so 7 gives "item_007".
		itemIconSprite.spriteName = "item_" + AppMgr.getItemMasterData(_id).iconID.ToString("000");
	}
	
	/**
	 * ナンバー設定
	*/
	public void setNo(int _no)
	{
		// Both labels get the text because setIconBG decides which one is shown; 3 gives "3日目".
		itemIconNoLabel.text = _no.ToString() + "日目";
		itemIconNoLabelSpecial.text = _no.ToString() + "日目";
	}
	
	/**
	 * スター設定
	*/
	public void setMemoryRarity(int rarity)
	{
		rarityStartSprite.gameObject.SetActive(true);
        
		// Width grows by 21 per star, so rarity 4 gives 84.
		rarityStartSprite.width = 21 * rarity;
	}
	
	/**
	 * アイテム値設定
	*/
	public void setItemValue(string itemName, int value)
	{
		// The value label is optional on the prefab; without it nothing is written.
		if(itemIconValueLabel == null)
			return;
		
        // For example, "Coin" and 5 give "Coin" on one line and "×5" below it.
        itemIconValueLabel.text = itemName + "\n×" + value.ToString();
	}
	
	/**
	 * アイテムスプライト取得
	*/
	public UISprite getItemSprite()
	{
		return itemIconSprite;	
	}
	
	/**
	 * 額縁取得
	*/
	public ABSprite getMemoryBG()
	{
		return memoryBG;
	}
	
	/**
	 * 思い出テクスチャ取得
	*/
	public UITexture getMemoryTexture()
	{
		return memoryTexture;
	}
	
	/**
	 * リワードタイプ取得
	*/
	public LoginBonusDef.BounsRewardType getRewardType()
	{
		return rewardType;
	}
	
	public ABSprite getMemoryRarity()
	{
		return rarityStartSprite;
	}
	
	public IEnumerator loadMemoryTexture(ASSET assetData)
	{
		//報酬タイプを思い出に
		rewardType = LoginBonusDef.BounsRewardType.MEMORY;
		//アイテムは見えないように
		itemIconSprite.color = Color.clear;
		//表示
		memoryBG.gameObject.SetActive(true);
		memoryTexture.gameObject.SetActive(true);

		//テクスチャがなければ取得
		if(memoryTexture.mainTexture == null)
			yield return StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, assetData, true, true));
	}
	
	
	/// <summary>
	/// Stacks the parts from background upward, with the gray sprite on top at depthBG + 7; with
	/// depthBG 10 the layers span 10 to 17, so icons need depthBG values at least 8 apart to keep
	/// their layers separate.
	/// </summary>
	public void setSpriteDepth(int depthBG)
	{
		iconBGSprite.depth = depthBG;
		itemIconNoLabel.depth = depthBG + 1;
		itemIconNoLabelSpecial.depth = depthBG + 1;
		if(itemIconValueLabel != null)
			itemIconValueLabel.depth = depthBG + 1;
		itemIconSprite.depth = depthBG + 2;
		memoryBG.depth = depthBG + 3;
		memoryTexture.depth = depthBG + 4;
		rarityStartSprite.depth = depthBG + 5;
		selectSprite.depth = depthBG + 6;
		itemSettledSprite.depth = depthBG + 6;
		graySprite.depth = depthBG + 7;
	}
}
