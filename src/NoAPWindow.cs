/*
 * Shows a popup of recovery items for four kinds of resource: AP, league tickets, fever items and
 * club-special items. It turns a tap on one of them into a server request. openAPRecveryWindow
 * builds one icon per matching master item, but only on its first call. It files each icon into
 * itemIconList by item ID and into the grid for its kind, then shows only the grid and scroll bar
 * for the requested type and refreshes every button through updateBtnActive. A tap handler stores
 * the item ID in APRecoveryID, asks for a quantity and a confirmation, and posts to the web API.
 * The matching callback reads that same APRecoveryID, applies the server's numbers to AppMgr
 * state, refreshes the header and buttons, and collapses the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* =====================================================
 * AP回復ウィンドウ
 * 
 * MonoBehaviour継承
 * =====================================================
 */
public class NoAPWindow : EventWindow
{
	/// <summary>
	/// AP回復グリッド
	/// </summary>
	public UIGrid apGrid;
	/// <summary>
	/// There is one grid per item kind. createIcon parents each new icon under the grid for its
	/// type, and openAPRecveryWindow activates only one grid at a time.
	/// </summary>
	public UIGrid leagueGrid;
	public UIGrid feverGrid;
	public UIGrid feverClubDiaryGrid;
	
	/// <summary>
	/// Each scroll bar belongs to one of the four grids and is switched on or off together with it.
	/// </summary>
	public GameObject apScrollBar;
	public GameObject leagueScrollBar;
	public GameObject feverScrollBar;
	public GameObject feverClubDiaryScrollBar;

	/// <summary>
	/// This tween is replayed from its start on every open. Closing does not use it;
	/// closeAPRecoveryWindow sets the scale to zero directly.
	/// </summary>
	public TweenScale tweenScale;

	/// <summary>
	/// シーンマネージャ
	/// </summary>
	private SceneMgr scene;

	/// <summary>
	/// ゲームショップ遷移ボタン
	/// </summary>
	public UIButton btnShop;

	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public UIButton btnCancel;

	/// <summary>
	/// 選択したAP回復アイテムID
	/// </summary>
	private int APRecoveryID;

	/// <summary>
	/// 作成済みAP回復アイテムかどうか
	/// </summary>
	private bool isIconCreate;

	/// <summary>
	/// 説明文
	/// </summary>
	public UILabel explanatoryLabel;
	/// <summary>
	/// AP制限オーバー警告
	/// </summary>
	public UILabel apOverFlowLabel;

	/// <summary>
	/// 確認ウィンドウ
	/// </summary>
	public MessageBox confirmWindow;

	/// <summary>
	/// 利用量指定ウィンドウ
	/// </summary>
	public ItemValueWindow itemValueWindow;
	
	
	
	/// <summary>
	/// Holds the icons keyed by item ID. It is filled once on the first open and read by
	/// updateBtnActive and setBtnInfo. The tap handlers look icons up here using the ID parsed from
	/// the button's object name.
	/// </summary>
	private Dictionary<int, APItemIcon> itemIconList = new Dictionary<int , APItemIcon>();

	/// <summary>
	/// メッセージボックス表示文
	/// </summary>
	private string apiResultMessage = string.Empty;

	/// <summary>
	/// Awake処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// The scene manager is cached once here. The tap handlers and web callbacks use it for the
		// loading overlay, the web client and the header.
		scene = AppMgr.getSceneBaseManager();
	}

	/// <summary>
	/// apアイコン作成
	/// </summary>
	private APItemIcon createIcon(MasterDataItem.ItemType type = MasterDataItem.ItemType.RECOVERY_AP){
		
		// Loads the shared icon prefab and parents it to the grid for type. A type not handled
		// below leaves the icon without a parent.
		var icon = (APItemIcon)Instantiate(Resources.Load<APItemIcon>("Prefab/Common/APItemIcon"));
		switch (type) {
		case MasterDataItem.ItemType.RECOVERY_AP:
			icon.gameObject.transform.parent = apGrid.transform;
			break;
		case MasterDataItem.ItemType.RECOVERY_LEAGUE:
			icon.gameObject.transform.parent = leagueGrid.transform;
			break;
		case MasterDataItem.ItemType.EVENT_FEVER:
			icon.gameObject.transform.parent = feverGrid.transform;
			break;
		case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
			icon.gameObject.transform.parent = feverClubDiaryGrid.transform;
			break;
		default:
			break;
		}

		// Assigning transform.parent keeps the world scale, so the local scale is reset to one
		// after reparenting.
		icon.gameObject.transform.localScale = Vector3.one;
		return icon;
	}
	
	
	/// <summary>
	/// apタイプ対しての説明文
	/// </summary>
	/// <param name="type">AP回復タイプ</param>
	public void setExplanatory(MasterDataItem.ItemType type)
	{
		// AP hides the label. The other three kinds show it with their own text. An unhandled type
		// leaves the label as it was.
		switch(type){
		case MasterDataItem.ItemType.RECOVERY_AP:
			this.explanatoryLabel.gameObject.SetActive(false);
			break;
		case MasterDataItem.ItemType.RECOVERY_LEAGUE:
			this.explanatoryLabel.gameObject.SetActive(true);
			this.explanatoryLabel.text = HeaderDef.EXPLANATORY_LEAGUE;
			break;
		case MasterDataItem.ItemType.EVENT_FEVER:
			this.explanatoryLabel.gameObject.SetActive(true);
			this.explanatoryLabel.text = HeaderDef.EXPLANATORY_FEVER;
			break;
		case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
			this.explanatoryLabel.gameObject.SetActive(true);
			this.explanatoryLabel.text = HeaderDef.EXPLANATORY_CLUB_DIARY;
			break;
		
		default:
			break;
		}
	}
	/// <summary>
	/// AP回復ウィンドウのオープン処理
	/// </summary>
	public void openAPRecveryWindow(MasterDataItem.ItemType type = MasterDataItem.ItemType.RECOVERY_AP)
	{
		// The shop button is hidden when already in the shop scene, or for any kind other than AP,
		// and cancel moves to the single-button position. Otherwise both buttons take the
		// two-button positions.
		if(AppMgr.nowScene == SurfDef.Scene.SCENE_SHOP || type == MasterDataItem.ItemType.RECOVERY_LEAGUE
		   || type == MasterDataItem.ItemType.EVENT_FEVER || type == MasterDataItem.ItemType.EVENT_CLUB_SPECIAL){
			this.btnShop.gameObject.SetActive(false);
			this.btnCancel.transform.localPosition = HeaderDef.RECOVERY_WINDOW_BTN_POS_ALONE;
		}else{
			this.btnShop.gameObject.SetActive(true);
			this.btnShop.transform.localPosition = HeaderDef.RECOVERY_WINDOW_BTN_POS_TWO[0];
			this.btnCancel.transform.localPosition = HeaderDef.RECOVERY_WINDOW_BTN_POS_TWO[1];
		}

		//▽ローカルにAP回復アイテムが存在するか判定
		if (this.isIconCreate == false) {
			// Runs on the first open only and creates one icon per master item of a handled kind.
			// Later opens reuse these icons and only refresh their counts and enabled state.
			// Dictionary.Add throws if an item ID appears twice.
			foreach (var master in AppMgr.itemMasterDataDictionary.Values) {

				switch (master.itemType) {
				// Coin entries go into the AP grid and show the total stone count instead of an
				// item count.
				case MasterDataItem.ItemType.COIN:
					{ // AP上限値に満たない場合、ダイヤがあればAP回復できる
						var icon = this.createIcon (MasterDataItem.ItemType.RECOVERY_AP);
						// The button object is named after the item ID, so the tap handler can
						// recover the ID with int.Parse on UIButton.current.
						icon.btn.gameObject.name = master.itemID.ToString ();
						icon.setInfo (master.itemID, master.iconID, master.itemName, AppMgr.userData.getTotalStone (), master.itemExplanatory);
						icon.type = master.itemType;
						EventDelegate btnDel = new EventDelegate (this, "tapBtnCoin");
						icon.btn.onClick.Add (btnDel);
						itemIconList.Add (master.itemID, icon);
					}
					break;

				case MasterDataItem.ItemType.RECOVERY_AP:

					{ // アイテム持ち数に応じて使用できる
						var icon = this.createIcon (MasterDataItem.ItemType.RECOVERY_AP);
						icon.btn.gameObject.name = master.itemID.ToString ();
						icon.setInfo (master.itemID, master.iconID, master.itemName, AppMgr.userData.GetItemCount (master.itemID), master.itemExplanatory);
						icon.type = master.itemType;
						EventDelegate btnDel = new EventDelegate (this, "tapBtnStamina");
						icon.btn.onClick.Add (btnDel);
						itemIconList.Add (master.itemID, icon);
					}
					break;
				case MasterDataItem.ItemType.RECOVERY_LEAGUE:
					{ // アイテム持ち数に応じて使用できる
						var icon = this.createIcon (MasterDataItem.ItemType.RECOVERY_LEAGUE);
						icon.btn.gameObject.name = master.itemID.ToString ();
						icon.setInfo (master.itemID, master.iconID, master.itemName, AppMgr.userData.GetItemCount (master.itemID), master.itemExplanatory);
						icon.type = master.itemType;
						EventDelegate btnDel = new EventDelegate (this, "tapBtnLeague");
						icon.btn.onClick.Add (btnDel);
						itemIconList.Add (master.itemID, icon);
					}
					break;
				case MasterDataItem.ItemType.EVENT_FEVER:
					// With an event selected, a fever item is listed only if its endDate equals
					// that event's endDate. With no event selected (ID 0 or less), every fever
					// item is listed. Icons are built once, so this filter uses the event that was
					// selected at the first open.
					if(AppMgr.nowSelectedEventId > 0){
						if(AppMgr.eventTrainingDataList.ContainsKey(AppMgr.nowSelectedEventId)
						   && AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].endDate == master.endDate){						
							{ // アイテム持ち数に応じて使用できる
								var icon = this.createIcon (MasterDataItem.ItemType.EVENT_FEVER);
								icon.btn.gameObject.name = master.itemID.ToString ();
								icon.setInfo (master.itemID, master.iconID, master.itemName, AppMgr.userData.GetItemCount (master.itemID), master.itemExplanatory);
								icon.type = master.itemType;
								EventDelegate btnDel = new EventDelegate (this, "tapBtnFever");
								icon.btn.onClick.Add (btnDel);
								itemIconList.Add (master.itemID, icon);
								}							
							}
						}else{
							{ // アイテム持ち数に応じて使用できる
								var icon = this.createIcon (MasterDataItem.ItemType.EVENT_FEVER);
								icon.btn.gameObject.name = master.itemID.ToString ();
								icon.setInfo (master.itemID, master.iconID, master.itemName, AppMgr.userData.GetItemCount (master.itemID), master.itemExplanatory);
								icon.type = master.itemType;
								EventDelegate btnDel = new EventDelegate (this, "tapBtnFever");
								icon.btn.onClick.Add (btnDel);
								itemIconList.Add (master.itemID, icon);
							}
						}
					break;
				case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
					{ // アイテム持ち数に応じて使用できる
						var icon = this.createIcon (MasterDataItem.ItemType.EVENT_CLUB_SPECIAL);
						icon.setInfo (master.itemID, master.iconID, master.itemName, AppMgr.userData.GetItemCount (master.itemID), master.itemExplanatory);
						icon.btn.gameObject.name = master.itemID.ToString ();
						icon.type = master.itemType;
						// Club-special items share the tapBtnFever handler. That handler picks the
						// quantity window's type from the selected event's type.
						EventDelegate btnDel = new EventDelegate (this, "tapBtnFever");
						icon.btn.onClick.Add (btnDel);
						itemIconList.Add (master.itemID, icon);
					}
					break;

				default:
					break;
				}
			}
			
			//▼一度だけ作ればいいので。
			isIconCreate = true;
		}
		
		
		this.setExplanatory(type);
		
		//AP回復説明
		switch(type){
		// Each case shows only the grid and scroll bar for type and repositions that grid. Only AP
		// shows the over-limit warning text.
		case MasterDataItem.ItemType.RECOVERY_AP:
			this.apOverFlowLabel.text = HeaderDef.RECOVERY_AP_OVER_FLOW;
			this.apGrid.gameObject.SetActive(true);
			this.leagueGrid.gameObject.SetActive(false);
			
			this.feverGrid.gameObject.SetActive(false);
			this.feverClubDiaryGrid.gameObject.SetActive(false);
			
			this.apScrollBar.SetActive(true);
			this.leagueScrollBar.SetActive(false);
			
			this.feverScrollBar.SetActive(false);
			this.feverClubDiaryScrollBar.SetActive(false);
			
			this.apGrid.Reposition();
			break;
		case MasterDataItem.ItemType.RECOVERY_LEAGUE:
			this.apOverFlowLabel.text = string.Empty;
			this.apGrid.gameObject.SetActive(false);
			this.leagueGrid.gameObject.SetActive(true);
			
			this.feverGrid.gameObject.SetActive(false);
			this.feverClubDiaryGrid.gameObject.SetActive(false);
			
			this.apScrollBar.SetActive(false);
			this.leagueScrollBar.SetActive(true);
			
			this.feverScrollBar.SetActive(false);
			this.feverClubDiaryScrollBar.SetActive(false);
			
			this.leagueGrid.Reposition();
			break;
		case MasterDataItem.ItemType.EVENT_FEVER:
			this.apOverFlowLabel.text = string.Empty;
			this.apGrid.gameObject.SetActive(false);
			this.leagueGrid.gameObject.SetActive(false);
			
			this.feverGrid.gameObject.SetActive(true);
			this.feverClubDiaryGrid.gameObject.SetActive(false);
			
			this.apScrollBar.SetActive(false);
			this.leagueScrollBar.SetActive(false);
			
			this.feverScrollBar.SetActive(true);
			this.feverClubDiaryScrollBar.SetActive(false);
			
			this.feverGrid.Reposition();
			break;
		case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
			this.apOverFlowLabel.text = string.Empty;
			this.apGrid.gameObject.SetActive(false);
			this.leagueGrid.gameObject.SetActive(false);
			this.feverGrid.gameObject.SetActive(false);
			
			this.feverClubDiaryGrid.gameObject.SetActive(true);
			
			this.apScrollBar.SetActive(false);
			this.leagueScrollBar.SetActive(false);
			this.feverScrollBar.SetActive(false);
			
			this.feverClubDiaryScrollBar.SetActive(true);
			
			this.feverClubDiaryGrid.Reposition();
			break;
		default:
			break;
		}
		
		
		//回復アイテム情報適用
		this.updateBtnActive();

		// Clearing onFinished drops callbacks added earlier, so the tween can restart from its
		// beginning.
		this.tweenScale.onFinished.Clear();
		this.tweenScale.ResetToBeginning();
		this.tweenScale.PlayForward();
	}
	
	/// <summary>
	/// アイテム取得時にボタン情報を変更
	/// </summary>
	private void setBtnInfo(int _id, bool _btnActive)
	{
		// Enabled buttons are tinted white and disabled ones gray. An ID that is not in
		// itemIconList is ignored.
		if(_btnActive){
			if(this.itemIconList.ContainsKey(_id)){
				this.itemIconList[_id].btn.enabled = true;
				this.itemIconList[_id].btn.setBtnColorInChild(Color.white, true);
			}
		}else{
			if(this.itemIconList.ContainsKey(_id)){
				this.itemIconList[_id].btn.enabled = false;
				this.itemIconList[_id].btn.setBtnColorInChild(Color.gray, true);
			}
		}

	}
	
	/// <summary>
	/// ボタンアクティブ情報を更新
	/// </summary>
	private void updateBtnActive()
	{
		// A button is enabled only when the user holds at least one of the item and the target
		// resource has room. For example, with 3 stones, apNow 40 and apMax 100 the coin button is
		// enabled, while apNow 100 disables it. Fever and club-special items instead need an entry
		// for the selected event in eventFeverCountList. Every count label is rewritten from
		// current user data.
		foreach(var icon in this.itemIconList.Values){
			switch(icon.type){
			case MasterDataItem.ItemType.COIN:
				if(AppMgr.userData.getTotalStone() > 0){
					//AP値上限値オーバーチェック
					if(AppMgr.userData.apNow < AppMgr.userData.apMax){
						this.setBtnInfo(icon.id,  true);
					}else{
						this.setBtnInfo(icon.id,  false);
					}
				}else{
					this.setBtnInfo(icon.id, false);
				}
				icon.count.text = AppMgr.userData.getTotalStone().ToString();
				break;
			case MasterDataItem.ItemType.RECOVERY_AP:
				if(AppMgr.userData.GetItemCount(icon.id) > 0){
					//AP値上限値オーバーチェック
					if(AppMgr.userData.apNow < AppMgr.userData.apMax){
						this.setBtnInfo(icon.id,  true);
					}else{
						this.setBtnInfo(icon.id,  false);
					}
				}else{
					this.setBtnInfo(icon.id, false);
				}
				icon.count.text = AppMgr.userData.GetItemCount(icon.id).ToString();
				break;
			case MasterDataItem.ItemType.RECOVERY_LEAGUE:
				if(AppMgr.userData.GetItemCount(icon.id) > 0){
					//リーグチケット上限値オーバーチェック
					if(AppMgr.userData.leagueTicketNow < AppMgr.userData.leagueTicketMax){
						this.setBtnInfo(icon.id,  true);
					}else{
						this.setBtnInfo(icon.id,  false);
					}
				}else{
					this.setBtnInfo(icon.id, false);
				}
				icon.count.text = AppMgr.userData.GetItemCount(icon.id).ToString();
				break;
			case MasterDataItem.ItemType.EVENT_FEVER:
			case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
				//ローカル保持数が1以上
				if(AppMgr.userData.GetItemCount(icon.id) > 0){
					//フィーバー中であるか
					if(AppMgr.eventFeverCountList.ContainsKey(AppMgr.nowSelectedEventId)){
						this.setBtnInfo(icon.id,  true);
					}else{
						this.setBtnInfo(icon.id,  false);
					}
				}else{
					this.setBtnInfo(icon.id, false);
				}
				icon.count.text = AppMgr.userData.GetItemCount(icon.id).ToString();
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// AP回復ウィンドウのクローズ処理
	/// </summary>
	public void closeAPRecoveryWindow()
	{
		// Collapses the window by scaling it to zero. The next open restores it by replaying
		// tweenScale.
		this.gameObject.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// コインボタン押下
	/// </summary>
	public void tapBtnCoin()
	{
		// Each tap creates a new confirmation box. The delegates read the field, so they act on
		// the box created here.
		this.confirmWindow = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, HeaderDef.RECOVERY_CONFIRM_AP_STONE, "確認", true);
		this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate() {
			confirmWindow.hideAnimation();
			scene.openCircleLoading(0.502f);
			WWWForm param = new WWWForm();
			// The request always asks for one stone. The resulting AP, recovery timer and stone
			// balances come back from the server.
			param.AddField("need_stone", 1);
			scene.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "Shop/recoveryap", webCallBackUseCoin, param);
		});
		this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate() {
			confirmWindow.hideAnimation();
		});	
	}

	/// <summary>
	/// WebAPi通信コールバック：コイン使用
	/// </summary>
	/// <param name="text">Text.</param>
	public void webCallBackUseCoin(string text)
	{
		//サーバーからJSON形式でデータが来るので、Dictに変換
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		
		// The response must contain ap_value, result_stone_pay_num and result_stone_free_num, or
		// the dictionary indexer throws. recover_time is optional.
		AppMgr.userData.apNow = System.Convert.ToInt32(dict["ap_value"]);

		//回復時間更新
		if(dict.ContainsKey("recover_time")){
			IDictionary recoverDict = (IDictionary)dict["recover_time"];
			AppMgr.apDataReset(recoverDict);
		}
		
		//ダイヤ情報はサーバーの値で更新
		AppMgr.userData.stoneValueUpdate(System.Convert.ToInt32(dict["result_stone_pay_num"]), System.Convert.ToInt32(dict["result_stone_free_num"]));
		
		// The header and buttons are refreshed before the loading overlay is hidden and the window
		// collapsed, so the result window opens over current values.
		scene.header.updateStatus();
		this.updateBtnActive();
		
		scene.hideCircleLoading();
		this.closeAPRecoveryWindow();
		//フッターメッセージウィンドウ表示
		scene.header.openAPResultWindow();
	}
	
	/// <summary>
	/// スタミナボタン押下
	/// </summary>
	public void tapBtnStamina()
	{
		// APRecoveryID is shared with webCallBackUseItem, which decrements that item when the
		// response arrives. It must therefore keep the tapped ID until then.
		APRecoveryID = int.Parse(UIButton.current.gameObject.name);
		
		//▽アイテムの使用数指定ウィンドウ設定
		if(this.itemValueWindow == null){
			// The quantity window is created once under this window and reused by all three item
			// handlers.
			this.itemValueWindow = ItemValueWindow.createInstance(this.transform);
		}
		this.itemValueWindow.setData(this.itemIconList[APRecoveryID].id, MasterDataItem.ItemType.RECOVERY_AP);
		
		//▽アイテムの使用数指定ウィンドウＯＫボタン押下
		this.itemValueWindow.setOKBtnEvent(delegate () {
			//▽確認ウィンドウ表示
			this.confirmWindow = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, 
			                                            MessageBoxDef.MessageBoxType.CANCEL_OK, 
			                                            string.Format(HeaderDef.RECOVERY_CONFIRM_AP_ITEM, 
			              													 AppMgr.getItemMasterData(APRecoveryID).itemName, 
			              													 this.itemValueWindow.getUseNum()), "確認", true);
			
			this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate() {
				// Unlike the coin flow, this flow closes the confirmation box and the quantity
				// window after the request is sent, not before.
				scene.openCircleLoading(0.502f);
				
				WWWForm param = new WWWForm();
				param.AddField("item_id", this.itemIconList[APRecoveryID].id);
				param.AddField("value", this.itemValueWindow.getUseNum());
				// event_id is sent for AP items as well, while the league flow leaves it out.
				param.AddField("event_id", AppMgr.nowSelectedEventId);
				
				scene.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "shop/useitem", webCallBackUseItem, param);
				
				this.confirmWindow.hideAnimation();
				this.itemValueWindow.closeWindow();
			});
			//▽確認ウィンドウＮｏボタン押下
			this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate() {
				this.confirmWindow.hideAnimation();
			});		
		});
	}

	/// <summary>
	/// リーグボタン押下
	/// </summary>
	public void tapBtnLeague()
	{
		APRecoveryID = int.Parse(UIButton.current.gameObject.name);
		
		//▽アイテムの使用数指定ウィンドウ設定
		if(this.itemValueWindow == null){
			this.itemValueWindow = ItemValueWindow.createInstance(this.transform);
		}
		this.itemValueWindow.setData(this.itemIconList[APRecoveryID].id, MasterDataItem.ItemType.RECOVERY_LEAGUE);		
		//▽アイテムの使用数指定ウィンドウＯＫボタン押下
		this.itemValueWindow.setOKBtnEvent(delegate () {
			//▽確認ウィンドウ表示
			this.confirmWindow = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, 
			                                            MessageBoxDef.MessageBoxType.CANCEL_OK, 
			                                            string.Format(HeaderDef.RECOVERY_CONFIRM_LEAGUE_ITEM, 
			              													 AppMgr.getItemMasterData(APRecoveryID).itemName, 
			              													 this.itemValueWindow.getUseNum()), "確認", true);
			
			this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate() {
				scene.openCircleLoading(0.502f);
				
				WWWForm param = new WWWForm();
				param.AddField("item_id", this.itemIconList[APRecoveryID].id);
				param.AddField("value", this.itemValueWindow.getUseNum());
				
				scene.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "shop/useitem", webCallBackUseItem, param);
				
				this.confirmWindow.hideAnimation();
				this.itemValueWindow.closeWindow();
			});
			//▽確認ウィンドウＮｏボタン押下
			this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate() {
				this.confirmWindow.hideAnimation();
			});		
		});
	}
	/// <summary>
	/// フィーバーボタン押下時
	/// </summary>
	public void tapBtnFever()
	{
		APRecoveryID = int.Parse(UIButton.current.gameObject.name);
		
		//▽アイテムの使用数指定ウィンドウ設定
		if(this.itemValueWindow == null){
			this.itemValueWindow = ItemValueWindow.createInstance(this.transform);
		}
		
		// The selected event must be present in eventTrainingDataList, or the indexer throws. Its
		// type decides whether the quantity window is set up for fever or club-special use. Any
		// other type skips setData.
		switch (AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType) {
		case EventData.EventType.SP_TRAINING:
			this.itemValueWindow.setData (this.itemIconList [APRecoveryID].id, MasterDataItem.ItemType.EVENT_FEVER);
			break;
		case EventData.EventType.CLUB_DIARY:
			this.itemValueWindow.setData (this.itemIconList [APRecoveryID].id, MasterDataItem.ItemType.EVENT_CLUB_SPECIAL);
			break;
		default:
			break;
		}

		//▽アイテムの使用数指定ウィンドウＯＫボタン押下
		this.itemValueWindow.setOKBtnEvent(delegate () {
			//▽確認ウィンドウ表示
			this.confirmWindow = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, 
			                                            MessageBoxDef.MessageBoxType.CANCEL_OK, 
			                                            string.Format(HeaderDef.RECOVERY_CONFIRM_FEVER_ITEM, 
			              													 AppMgr.getItemMasterData(APRecoveryID).itemName, 
			              													 this.itemValueWindow.getUseNum()), "確認", true);
			
			this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate() {
				scene.openCircleLoading(0.502f);
				
				WWWForm param = new WWWForm();
				param.AddField("item_id", this.itemIconList[APRecoveryID].id);
				param.AddField("value", this.itemValueWindow.getUseNum());
				param.AddField("event_id", AppMgr.nowSelectedEventId);

				scene.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "shop/useitem", webCallBackUseItem, param);
				
				this.confirmWindow.hideAnimation();
				this.itemValueWindow.closeWindow();
			});
			//▽確認ウィンドウＮｏボタン押下
			this.confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate() {
				this.confirmWindow.hideAnimation();
			});		
		});
	}

	/// <summary>
	/// WebAPi通信処理：アイテム使用
	/// </summary>
	public void webCallBackUseItem(string text)
	{
		//サーバーからJSON形式でデータが来るので、Dictに変換
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		
		//戻り値を更新
		this.apiResultMessage = (string)dict["message"];
		
		//回復時間更新
		if(dict.ContainsKey("recover_time")){
			IDictionary recoverDict = (IDictionary)dict["recover_time"];
			AppMgr.apDataReset(recoverDict);
		}
		
		//使用アイテム持ち情報を減らす
		if(!AppMgr.userData.UseItem(APRecoveryID, System.Convert.ToInt32(dict["use_value"]))){						
			// UseItem subtracts use_value from the local count of APRecoveryID. If it reports
			// failure, only an error is logged and the update continues.
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "Use Item None... [ITEM_ID] : " + APRecoveryID.ToString());
		}
		
		if(dict.ContainsKey("fever_count")){
			// fever_count is handled by casting scene to TrainingMgr to reach its fever tween and
			// flag.
			TrainingMgr trainingMgr = scene as TrainingMgr;
			AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] = System.Convert.ToInt32(dict["fever_count"]);
			
			// A positive count plays the fever tween in reverse and raises feverUpdateFlag. A
			// count of zero is only stored.
			if(AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] > 0){
				trainingMgr.feverTweenPos.PlayReverse();
				trainingMgr.feverUpdateFlag = true;
			}
		}
		
		scene.header.updateStatus();
        // The server's message appears in the header's completion label and is also kept for
        // getResultMessage.
        scene.header.recoveryCompLabel.text = this.apiResultMessage;
		this.updateBtnActive();
		
		scene.hideCircleLoading();
		this.closeAPRecoveryWindow();
		
		//フッターメッセージウィンドウ表示
		scene.header.openAPResultWindow();
	}

	/// <summary>
	/// resultメッセージのgetter
	/// </summary>
	/// <returns>結果メッセージ</returns>
	public string getResultMessage()
	{
		// Returns the message from the most recent item-use response, or an empty string before
		// any response.
		return this.apiResultMessage;
	}
}
