/*
 * Lists the items the user owns, one icon per item ID. init builds the coin and gasha point rows
 * from their own user totals. It then adds a row for each master item with a positive owned count
 * whose type is not in the ignore list. Update polls user data every frame and refreshes or
 * removes rows whose count changed. updateItemValue resyncs every row after the present box is
 * used. Whenever no rows remain, a "no items" popup is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemListMgr : SceneMgr
{
	
	UIScrollView scrollView;
	UIScrollBar scrollVar;
	UIGrid grid;
	PopUpExplanatory popUp;
	AttentionWindow attention;

	/// <summary>
	/// Both dictionaries are keyed by item ID. An icon with no matching entry in itemCountList is
	/// skipped by caluculationItemCount.
	/// </summary>
	Dictionary<int,ItemListIcon> itemIconList = new Dictionary<int, ItemListIcon>();
	Dictionary<int,int> itemCountList = new Dictionary<int, int>();

	// Use this for initialization
	protected override void Start () {
		base.Start();

		// The loading overlay stays up until init finishes and clears isNextLoading.
		openCircleLoading(0.502f);
		scrollView = objNGUIRoot.transform.FindChild("ItemListPanel/ScrollView").GetComponent<UIScrollView>();
		scrollVar = objNGUIRoot.transform.FindChild("ItemListPanel/ScrollBar").GetComponent<UIScrollBar>();
		grid = objNGUIRoot.transform.FindChild("ItemListPanel/ScrollView/Grid").GetComponent<UIGrid>();


		header.setBackKey(tapReturnButton,"アイテム");
		header.setExplanatory("所持しているアイテムの一覧です。");

		init();

	}

	void init(){

		// Coin and gasha point counts come from user totals, not from itemValueList.
		// createGashaItemIcon skips either one when its total is zero.
		createGashaItemIcon(AppMgr.userData.getTotalStone(),MasterDataItem.ItemID.COIN);
		createGashaItemIcon(AppMgr.userData.nowGashaPoint,MasterDataItem.ItemID.GASHA_POINT);

		foreach(MasterDataItem item in AppMgr.itemMasterDataDictionary.Values){

			int count = 0;
			// Skips items with no entry in itemValueList or a count of zero or less. The
			// ContainsKey guards prevent duplicate-key exceptions when the coin or gasha point IDs
			// were already added above.
			if(AppMgr.userData.itemValueList.TryGetValue(item.itemID,out count)){
				if(count > 0){
					if(!MasterDataItem.ignoreItemList.Contains(item.itemType)){
						if(!itemIconList.ContainsKey(item.itemID)){
							ItemListIcon itemIcon = ItemListIcon.createInstance(grid.gameObject,item,count);
							itemIconList.Add(item.itemID,itemIcon);		
						}
						if(!itemCountList.ContainsKey(item.itemID)){
							itemCountList.Add(item.itemID,count);
						}
					}
				}
			}
		}		

		IconListReposition();


		// With an empty list, the user sees the "no items" popup instead of a blank grid.
		if(itemIconList.Count <= 0){
			createPopUp();
		}


		EventDelegate.Set(header.presentBtn.onClick,pushPresentBoxBtn);

		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

		// Also repositions the grid a second time and creates the attention window at the top of
		// the list.
		updateItemValue();



		hideCircleLoading();
		isNextLoading = false;
	}

	// Update is called once per frame
	void Update () {
		// Runs once per master entry each frame. Only COIN and the two recovery types are
		// rechecked; other items change only through updateItemValue.
		int nowValue = 0;

		foreach(KeyValuePair<int,MasterDataItem> item in AppMgr.itemMasterDataDictionary){
			switch(item.Value.itemType){
				case MasterDataItem.ItemType.COIN:
					// The coin row is checked under item ID 1 against the total stone count, once
					// for each master entry of type COIN.
					caluculationItemCount(1,AppMgr.userData.getTotalStone());
					break;
				case MasterDataItem.ItemType.RECOVERY_AP:
				case MasterDataItem.ItemType.RECOVERY_LEAGUE:	
					nowValue = AppMgr.userData.GetItemCount(item.Value.itemID);
					caluculationItemCount(item.Value.itemID,nowValue);
					break;
			}
		}



	}



	void createGashaItemIcon(int count,MasterDataItem.ItemID itemID){
		if(count > 0){
			if(AppMgr.itemMasterDataDictionary.ContainsKey((int)itemID)){
				MasterDataItem item = AppMgr.itemMasterDataDictionary[(int)itemID];

				ItemListIcon itemIcon = ItemListIcon.createInstance(grid.gameObject,item,count);
				itemIconList.Add(item.itemID,itemIcon);		
				itemCountList.Add(item.itemID,count);
			}
		}
	}


	/// <summary>
	/// Does nothing unless the ID is tracked in both dictionaries and the stored count differs.
	/// With stored 5 and now 3, the row is redrawn as ×3 and 3 is stored. With now 0, the row is
	/// destroyed, the count entry removed and the grid re-laid out.
	/// </summary>
	void caluculationItemCount(int itemID,int nowCount){
		if(itemIconList.ContainsKey(itemID) && itemCountList.ContainsKey(itemID)){
			if (itemCountList[itemID] != nowCount) {

				if(nowCount <= 0){
					deleteItemIcon(itemID);
					itemCountList.Remove(itemID);
					IconListReposition();
				}else{
					itemCountList[itemID] = nowCount;
					itemIconList[itemID].setData(AppMgr.itemMasterDataDictionary[itemID],itemCountList[itemID]);
				}
			}
		}
	}

	void deleteItemIcon(int itemID){
			// Indexes itemIconList directly, so the ID must be present. Removing the last row
			// brings up the "no items" popup.
			if(itemIconList[itemID].gameObject != null){
				Destroy(itemIconList[itemID].gameObject);
			}
			itemIconList.Remove(itemID);
			IconListReposition();

			if(itemIconList.Count <= 0){
				createPopUp();
			}
	}

	void IconListReposition(){
		grid.enabled = true;
		grid.Reposition();
		// Scrolls back to the top after every layout change.
		scrollVar.value = 0;	
	}




	void tapReturnButton(){
		// While the present box is open, back closes it to the list and refreshes counts, because
		// received presents may have changed them; otherwise back goes home.
		if(header.presentBox.gameObject.activeSelf){
			updateItemValue();
			header.startBackKey(SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_ITEM_LIST]);
			header.setExplanatory("所持しているアイテムの一覧です。");
		}else{
			changeScene(SurfDef.Scene.SCENE_HOME);
		}


	}

	/// <summary>
	/// The hardware back key follows the same rules as the header back button.
	/// </summary>
	public override void tapBackKeyMgr ()
	{
		if(header.presentBox.gameObject.activeSelf){
			
			updateItemValue();
			header.startBackKey(SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_ITEM_LIST]);
			header.setExplanatory("所持しているアイテムの一覧です。");
		}else{
			changeScene(SurfDef.Scene.SCENE_HOME);
		}
	}


	void createPopUp(){
		// Keeps at most one popup: any existing one is destroyed before a new one is created.
		if(popUp != null){
			Destroy(popUp.gameObject);
			popUp = null;
		}
		popUp = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);
		popUp.setDataTextOnly("確認","アイテムを所持していません。");
		// The close button calls popUpClose by its method name, so renaming that method breaks
		// closing.
		popUp.setCloseBtn(this,"popUpClose");
	}

	void createContext(){
		// The attention window is rebuilt on every updateItemValue call. It is parented to the
		// grid, with its background raised by half a grid cell height.
		if(attention != null){
			Destroy(attention.gameObject);
			attention = null;
		}
		attention = AttentionWindow.createInstance(grid.gameObject.transform);
		attention.gameObject.transform.localPosition = Vector3.zero;
		attention.setText(ItemListDef.ATTENTION_TEXT);
		attention.setBGAdjustHeight(grid.cellHeight * 0.5f);
	}

	void popUpClose(){
		Destroy(popUp.gameObject);
	}

	/// <summary>
	/// Coin and gasha point rows are updated or created when their totals are positive. Each
	/// itemValueList entry updates its existing row, deletes the row when the count is zero or
	/// less, or creates a row for a newly owned item. The grid is then re-laid out and the
	/// attention window rebuilt.
	/// </summary>
	void updateItemValue(){
		if(AppMgr.userData.getTotalStone() > 0){
			if(itemIconList.ContainsKey((int)MasterDataItem.ItemID.COIN)){
				itemIconList[(int)MasterDataItem.ItemID.COIN].updateCount(AppMgr.userData.getTotalStone());
			}else{
				createGashaItemIcon(AppMgr.userData.getTotalStone(),MasterDataItem.ItemID.COIN);
			}
		}

		if(AppMgr.userData.nowGashaPoint > 0){
			if(itemIconList.ContainsKey((int)MasterDataItem.ItemID.GASHA_POINT)){
				itemIconList[(int)MasterDataItem.ItemID.GASHA_POINT].updateCount(AppMgr.userData.nowGashaPoint);
			}else{
				createGashaItemIcon(AppMgr.userData.nowGashaPoint,MasterDataItem.ItemID.GASHA_POINT);
			}
		}

		foreach(KeyValuePair<int,int> item in AppMgr.userData.itemValueList){
			if(itemIconList.ContainsKey(item.Key)){
				if(item.Value > 0){
					itemIconList[item.Key].updateCount(item.Value);
				}else{
					deleteItemIcon(item.Key);
					itemCountList.Remove(item.Key);
				}
			}else{
				if(AppMgr.itemMasterDataDictionary.ContainsKey(item.Key) && item.Value > 0){
					// The coin and gasha point IDs are skipped here because they are handled above
					// from their own totals.
					switch((MasterDataItem.ItemID)item.Key){
						case MasterDataItem.ItemID.COIN:
						case MasterDataItem.ItemID.GASHA_POINT:
							break;
						default:
							MasterDataItem master = AppMgr.itemMasterDataDictionary[item.Key];
							if(!MasterDataItem.ignoreItemList.Contains(master.itemType)){
								ItemListIcon icon = ItemListIcon.createInstance(grid.gameObject,master,item.Value);
								itemIconList.Add(master.itemID,icon);
								if(!itemCountList.ContainsKey(master.itemID)){
									itemCountList.Add(master.itemID,item.Value);
								}
							}
							break;
					}
				}
			}
		}
		IconListReposition();
		createContext();

	}


	void pushPresentBoxBtn(){
		header.startBackKey("プレゼント");
		header.presentBox.openWindow();
	}
	

	/// <summary>
	/// Runs as the present box's NoPresentPopUpCloseEvent. It refreshes counts, then closes the box
	/// and restores the list header.
	/// </summary>
	void presentNoPopupCloseEvent(){
		updateItemValue();
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		header.startBackKey(SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_ITEM_LIST]);
		header.setExplanatory("所持しているアイテムの一覧です。");
	}
}
