/*
 * Shows one shop category. Start creates a ShopItem for each entry in the static itemList whose
 * type ID equals the static currentTypeId, so both must be set before this scene loads. Tapping a
 * row opens the purchase confirm window, and tapping its detail opens the reward list. The back
 * key first destroys an open memory detail window, then closes the present box, and otherwise
 * returns to the shop scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShopMgr : SceneMgr {
	public static List<ShopDef.ItemSet>	itemList;
	public static int  currentTypeId;
	public UIGrid grid;
	public UIScrollView scrollView;
	public RewardsPopupWindow rewardWindows;
	public ShopItemConfirmWindow confirmWindow;

	public UISprite titleSprite;
	public UILabel titleLabel;

	ShopDef.ItemSetTypeInfo nowType;

	bool isMemoryDetailOpen = false;
	// Use this for initialization
	protected override void Start () {
		base.Start();

		// If no item matches currentTypeId, this default type supplies the header name and title
		// icon.
		nowType = new ShopDef.ItemSetTypeInfo();

		foreach(var item in itemList){
			if(item.type.id == currentTypeId){
				ShopItem.create(grid.transform,item,itemDetailTap,itemIconTap);
				nowType = item.type;
			}
		}

		header.setBackKey(()=>backScene(false),nowType.name);
		header.setExplanatory(nowType.name + "を購入できます");

		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		EventDelegate.Set(header.presentBtn.onClick,pushPresentBoxBtn);

		titleSprite.spriteName = "item_shop_top_icon_" + nowType.iconId;
		titleSprite.MakePixelPerfect();

		titleLabel.text = nowType.name;

		isNextLoading = false;

	}

	public void itemIconTap(ShopItem item){
		confirmWindow.setInfo(item);
		confirmWindow.Show();
	}

	public void itemDetailTap(ShopItem item){
		// The callback marks the memory detail as open, so the next back press destroys that
		// window first.
		rewardWindows.setInfo(item.data.rewardList,()=>isMemoryDetailOpen = true);
		rewardWindows.Show();
	}


	public override void backScene (bool isUseHistory)
	{
		tapBackKeyMgr();
	}

	public override void tapBackKeyMgr ()
	{
		if(isMemoryDetailOpen && RewardIcon.detailWindow != null){
			GameObject.Destroy(RewardIcon.detailWindow.gameObject);
			header.collideEnableAll(false,true);
			isMemoryDetailOpen = false;
		}else if(header.presentBox.gameObject.activeSelf){
			header.startBackKey(nowType.name);
			header.setExplanatory("飛翔コインを購入できます");
		}else{
			changeScene(SurfDef.Scene.SCENE_SHOP);
		}
	}








	void closePopUp(){
		header.collideEnableAll(false,true);
	}

	
	
	void pushPresentBoxBtn(){
		header.startBackKey("プレゼント");
		header.presentBox.openWindow();
	}
	
	
	void presentNoPopupCloseEvent(){
		
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		header.startBackKey(nowType.name);		
		header.setExplanatory("飛翔コインを購入できます");
	}
}
