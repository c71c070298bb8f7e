/*
 * Drives the in-battle item window: it lists stamina-recovery items, shows a confirm dialog and
 * counts how often each item is used. Awake finds the tweened panels, wires the confirm OK button
 * to BattleMgr.useRecoveryItem and then to this.tapBtn, and builds one icon per item.
 * setConfirmWindowData fills the dialog and sets isMax when the team is already full. tapBtn then
 * opens a result notice in that case. Open and close play the window's scale tween, and closing
 * hides the object once the reverse tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemWindow : MonoBehaviour
{
	// ウィンドウのスケール
	TweenScale scaleWindow = null;
	
	// スクロール用のグリッド
	UIGrid scrollGrid = null;
	
	// 確認ウィンドウに表示するアイテムアイコン
	ItemIcon confirmItemIcon = null;

	// 説明ラベル
	UILabel confirmExplantoryLabel = null;

	// 確認ウィンドウのスケール
	TweenScale confirmScaleWindow = null;

	// 結果画面のスケール
	TweenScale resultWindowTween = null;

	// 結果画面の説明ラベル
	UILabel resultExplanatoryLabel = null;

	/*! アイテムアイコンのリスト */
	public Dictionary< int, ItemIcon > ItemList = new Dictionary< int, ItemIcon >();

	//上限まで回復しきっている状態かどうかを判断するため
	bool isMax = false;
	
	/*! アイテム使用リスト  KEY: 使用アイテムID VALUE: 使用個数 */
	public Dictionary< int, int > itemUseList = new Dictionary< int, int >();
	
	/// <summary>
	/// Awake can also be called by hand from openWindow or setConfirmWindowData, so it returns at
	/// once if setup already ran.
	/// </summary>
	void  Awake()
	{
		//再度演出シーンから帰った時に callされないように
		if( scaleWindow != null )
		{
			return;
		}
		
		// ウィンドウのスケール
		scaleWindow = gameObject.transform.FindChild( "Window" ).GetComponent<TweenScale>();
		
		// スクロール用のグリッド
		scrollGrid = gameObject.transform.FindChild( "Window/Scroll View" ).GetComponent<UIGrid>();
		
		// 確認ウィンドウのスケール
		confirmScaleWindow = gameObject.transform.FindChild( "ConfirmWindow/ItemConfirmWindow/Window" ).GetComponent<TweenScale>();
		
		confirmItemIcon = ItemIcon.createItemIcon( confirmScaleWindow.transform.FindChild("ItemIcon"), true );
		
		// いまから使いたいアイテムの確認ウィンドウ
		confirmExplantoryLabel = confirmScaleWindow.transform.FindChild( "ExplanatoryLabel" ).GetComponent<UILabel>();
		
		// 結果
		resultWindowTween = gameObject.transform.FindChild( "ConfirmWindow/ResultWindow/Window" ).GetComponent<TweenScale>();
		resultExplanatoryLabel = resultWindowTween.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>();
		
		// バトルマネージャ
		BattleMgr battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;

		// 確認ウィンドウOKボタン
		EventDelegate.Parameter param;
		UIButton btn = confirmScaleWindow.transform.FindChild( "OKBtn" ).GetComponent<UIButton>();
		// The BattleMgr handler is added first with the confirm icon bound as its argument, so it
		// runs before this.tapBtn closes the dialog.
		btn.onClick.Add( new EventDelegate( battleMgr, "useRecoveryItem" ) );
		param = btn.onClick[ 0 ].parameters[0];
		param.obj = confirmItemIcon;
		EventDelegate.Add( btn.onClick, new EventDelegate.Callback( this.tapBtn ) );

		//ウィンドウに表示するアイテムアイコンの作成
		createItemIcon();

		gameObject.SetActive( false );
	}

	// ウインドウに表示するアイテムアイコンの作成.
	public void createItemIcon()
	{
		// Only stamina items get an icon; each use button opens the confirm dialog for that icon.
		// Icons are keyed by itemID, and Dictionary.Add throws if an itemID repeats.
		if( AppMgr.itemMasterDataDictionary.Count <= 0 )
		{
			return;
		}
		
		foreach( MasterDataItem g in AppMgr.itemMasterDataDictionary.Values )
		{
			// スタミナ回復アイテムのみ表示
			if( g.itemType != MasterDataItem.ItemType.RECOVERY_STAMINA )
			{
				continue;
			}

			ItemIcon ic = ItemIcon.createItemIcon( scrollGrid.transform, false );

			// 使用するボタンセット
			EventDelegate.Parameter param;
			UIButton btn = ic.transform.FindChild( "UseBtn" ).GetComponent<UIButton>();
			btn.onClick.Add( new EventDelegate( this, "setConfirmWindowData" ) );
			param = btn.onClick[ 0 ].parameters[0];
			param.obj = ic;
			ic.setData( g );
			
			ItemList.Add( g.itemID, ic );
		}
	}


	//--------------
	// メニューに設定している
	//アイテムウィンドウ表示
	public void openWindow()
	{
		gameObject.SetActive( true );
		
		if( scaleWindow == null )
		{
			Awake();
		}
		
		// Removing activeOff keeps the end of the opening tween from deactivating the window again
		// after an earlier close.
		EventDelegate.Remove( scaleWindow.onFinished, new EventDelegate.Callback( this.activeOff ) );
		scaleWindow.PlayForward();
	}

	//アイテムウィンドウ非表示
	public void closeWindow()
	{

		// activeOff is hooked to the tween's end, so the object is deactivated only after the
		// reverse animation finishes.
		EventDelegate.Add( scaleWindow.onFinished, new EventDelegate.Callback( this.activeOff ) );
		scaleWindow.PlayReverse();
	}
	
	// ウィンドウを閉じた時に正常な大きさに戻す
	public void sizeOff()
	{
		scaleWindow.transform.localScale = Vector3.zero;
		confirmScaleWindow.transform.localScale = Vector3.zero;
	}
	
	public void activeOff()
	{
		gameObject.SetActive( false );
	}
	
	public bool getIsMax()
	{
		return isMax;
	}	

	/*! 確認ウィンドウのデータをセットする */
	public void setConfirmWindowData( ItemIcon item )
	{
		if( confirmItemIcon == null )
		{
			Awake();
		}

		MasterDataItem itemData = item.getItemData();
		confirmItemIcon.setData( itemData );

		// マスタに設定されたItemType名を見て使用可能か判断
		confirmExplantoryLabel.text = itemData.itemName + "を使用します";

		// 基本falseなので、上限まで回復しきっているときのみ変更する
		isMax = false;
		switch( itemData.itemType )
		{
		case MasterDataItem.ItemType.RECOVERY_STAMINA:

			bool flg = true;
			// The team counts as full only if no member's current stamina is below its maximum.
			foreach( Character chara in BattleMgr.myTeam.members.Values )
			{
				if( chara.charaData.totalStatus.staminaNow < chara.charaData.totalStatus.staminaMax )
				{
					flg = false;
					break;
				}
			}

			// 上限まで回復しきっているか判断
			if( flg )
			{
				isMax = true;
				confirmExplantoryLabel.text += BattleDef.SET_TIME_ITEM_EXPLANATORY_WARNING_COLOR + BattleDef.SET_TIME_ITEM_EXPLANATORY_STAMINA;
			}
			break;

		case MasterDataItem.ItemType.RECOVERY_TENSHION:

			// 上限まで回復しきっているか判断
			if( BattleMgr.myTeam.getTension() >= BattleDef.TEAM_TENSION_NUM_MAX )
			{
				isMax = true;
				confirmExplantoryLabel.text += BattleDef.SET_TIME_ITEM_EXPLANATORY_WARNING_COLOR + BattleDef.SET_TIME_ITEM_EXPLANATORY_TENSION;
			}
			break;
		}

		confirmScaleWindow.PlayForward();
	}
	
	/*! アイテムを使用する */
	public void useRecoveryItem()
	{
		// 使ったアイテムのリスト更新
		if( !itemUseList.ContainsKey( confirmItemIcon.getItemData().itemID ) )
		{
			// The first use inserts 0, so the increment below leaves the count at 1.
			itemUseList.Add( confirmItemIcon.getItemData().itemID , 0 );;
		}
		itemUseList[ confirmItemIcon.getItemData().itemID ]++;

		// 本来ならUIButtonやTweenで行う処理を実装
		ItemList[ confirmItemIcon.getItemData().itemID ].useItem();
	}

	public Dictionary< int, int > getItemUseList()
	{
		return itemUseList;
	}

	public void tapBtn()
	{
		switch( UIButton.current.name)
		{
			// OKボタン押下
			case "OKBtn":
				
				//ウィンドウを閉じる
				confirmScaleWindow.PlayReverse();
				
				// 上限値で使用していた場合はTweenを開く
				if( isMax )
				{
					switch( confirmItemIcon.getItemData().itemType )
					{
						case MasterDataItem.ItemType.RECOVERY_STAMINA:
							resultExplanatoryLabel.text = BattleDef.SET_TIME_ITEM_EXPLANATORY_STAMINA;
							break;
					}
					resultWindowTween.PlayForward();
				}
				
				break;
			
			// キャンセルボタン押下
			case "CancelBtn":

				//ウィンドウを閉じる
				confirmScaleWindow.PlayReverse();
				break;
			
			// 結果ウィンドウ閉じる
			case "ResultCloseBtn":

				//ウィンドウを閉じる
				resultWindowTween.PlayReverse();
				break;
		}
	}
}
