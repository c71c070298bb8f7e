/*
 * Drives a slide-in guild window with two tabs: the member roster and the list of pending join
 * requests. openWindow posts a guild id to the memberlist endpoint, and picks the other-guild
 * callback when GuildMgr.m_OtherGuildID is positive. Each callback rebuilds a grid of
 * GuildMemberIcon children, keyed by user id in a dictionary, then shows the window, plays its
 * tween forward and hides the loading circle. tapTab refetches per tab. The message-change popup
 * posts a new comment, and the reply rebuilds the roster again. closeWindow reads the request
 * dictionary to decide whether the manager shows its pending-request marker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMemberListWindow : MonoBehaviour
{
	public TweenPosition m_TweenPosition;  // 本ウィンドウのTween

	public UIButton m_MemberTabBtn;			// メンバータブ
	public GameObject m_MemberObj;			// メンバー背景オブジェクト
	public UIScrollBar m_MemberScrollBar;	// メンバースクロールバー
	public UIGrid m_MemberGrid;				// メンバータブのグリッド
	public UIButton m_RequestTabBtn;		// リクエストタブ
	public GameObject m_RequestObj;			// リクエスト背景オブジェクト
	public UIScrollBar m_RequestScrollBar;	// リクエストスクロールバー
	public UIGrid m_RequestGrid;			// リクエストタブのグリッド
	public UILabel m_RequestNonelabel;      // 募集中の人がいないラベル
	public ABSprite m_RequestNowSprite;			// 募集中のメンバーをいるかどうか表示スプライト
	public GameObject m_MessageChangeBtnObj;	// メッセージ変更ボタンオブジェクト
	public UILabel m_MemberCountLabel; // メンバー人数ラベル

	/// <summary>
	/// Keyed by memberData.m_UserID, and filled with Dictionary.Add, so a user id repeated in one
	/// server list throws and stops that rebuild partway through.
	/// </summary>
	public Dictionary<int, GuildMemberIcon> m_GuildMemberList = new Dictionary<int, GuildMemberIcon>();		// ギルドメンバーリスト (key : UserID)
	/// <summary>
	/// Cleared only by webCallBackRequestList, and its count is read by closeWindow and
	/// createRequestList.
	/// </summary>
	public Dictionary<int, GuildMemberIcon> m_GuildRequestList = new Dictionary<int, GuildMemberIcon>();	// ギルドリクエストリスト(key : UserID)
	public GuildDef.MemberListViewType m_ViewType;	// メンバーリストタイプ

	private ProfileUserInput m_GuildMessagePopup;	// メッセージ変更ポップアップクラス
	private string m_changeMessage;                 // 変更するメッセージ
	/// <summary>
	/// When true, the next Member tab tap refetches the own-guild member list once and then resets
	/// it to false.
	/// </summary>
	public bool m_IsRequestOK;
	public bool m_IsGuildOutOK;

	// ウィンドウ開く
	public void openWindow()
	{
		// Switches to the member tab before the request is sent, so the request panel is hidden
		// while loading.
		changeTab(GuildDef.MemberListViewType.MEMBER_LIST);
		
		// ローディング表示フラグ
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
		guildMgr.openCircleLoading(0.502f);
		// Stays hidden until webCallBackMemberList reads request_flag, and the other-guild
		// callback never turns it back on.
		m_RequestNowSprite.gameObject.SetActive(false);
		
		// メンバーリスト取得
		WWWForm form = new WWWForm();
		guildMgr.webClient = WebClient.GetComponent();

		// A positive m_OtherGuildID means another guild is being viewed. Its callback hides the
		// request tab and styles icons with updateOtherView instead of updateView.
		if (GuildMgr.m_OtherGuildID > 0){	// 他のギルドへの申請の時
			form.AddField("guild_id", GuildMgr.m_OtherGuildID);
			guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackOtherMemberList, form);
		}else{
			form.AddField("guild_id", AppMgr.userData.m_GuildID);
			guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackMemberList, form);
		}
	}

	// ウィンドウとじる
	public void closeWindow()
	{
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		// Clearing first drops the handler left by an earlier close, so the deactivation runs
		// once. The callbacks clear it again before PlayForward so an open does not deactivate the
		// window.
		m_TweenPosition.onFinished.Clear();
		EventDelegate.Add(m_TweenPosition.onFinished, () =>
		{
			m_TweenPosition.gameObject.SetActive(false);
		});
		m_TweenPosition.PlayReverse();

		// 申請中のマークを出す
		guildMgr.m_RequestNowSprite.gameObject.SetActive(false);
		if (m_GuildRequestList.Count > 0){
			guildMgr.m_RequestNowSprite.gameObject.SetActive(true);
		}
	}

	// タブ押した
	public void tapTab()
	{
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		WWWForm form = new WWWForm();
		// Dispatches on the GameObject name of the NGUI button being pressed, so the tabs must be
		// named exactly "MemberTab" and "RequestTab"; any other name does nothing.
		switch (UIButton.current.name) {
		case "MemberTab":	// メンバータブ
			changeTab(GuildDef.MemberListViewType.MEMBER_LIST);

			// Without the flag, the member tab only swaps panels and shows the list already built.
			if (m_IsRequestOK){
				// メンバーリスト取得
				guildMgr.openCircleLoading(0.502f);
				guildMgr.webClient = WebClient.GetComponent();
				form.AddField("guild_id", AppMgr.userData.m_GuildID);
				guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackMemberList, form);
				m_IsRequestOK = false;	// 1回通ったらもう来ない
			}
			break;
		// The request tab refetches on every tap, and its callback switches panels only after the
		// list arrives.
		case "RequestTab":	// リクエストタブ
			// ローディング表示フラグ
			guildMgr.openCircleLoading(0.502f);
			// リクエストリスト取得
			form.AddField("guild_id", AppMgr.userData.m_GuildID);
			guildMgr.webClient = WebClient.GetComponent();
			guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/applyingmemberlist", webCallBackRequestList, form);
			break;
		default:
			break;
		}
	}

	// リクエストリスト取得後
	void webCallBackRequestList(string text)
	{
		Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;


		m_GuildRequestList.Clear();
		// Removes every icon from the previous fetch, keeping the grid in step with the dictionary
		// cleared just above.
		foreach (Transform trans in m_RequestGrid.transform){	// ギルド消す
			GameObject Obj = trans.gameObject;
			Destroy(Obj);
		}

		// Without a "list" key the grid stays empty and createRequestList is skipped, so the
		// no-requests label keeps whatever state it had before.
		if (json.ContainsKey("list")){	// LISTがあるか
			createRequestList(json["list"] as IList);
		}

		// リクエストタブに変える
		changeTab(GuildDef.MemberListViewType.REQUEST_LIST);
		AppMgr.getSceneBaseManager().hideCircleLoading();
	}


	// タブの切替
	void changeTab(GuildDef.MemberListViewType _viewType)
	{
		// Any other enum value leaves both panels and m_ViewType unchanged.
		switch (_viewType) {
		case GuildDef.MemberListViewType.MEMBER_LIST:
			setTabView(ref m_MemberTabBtn, ref m_MemberObj, true);
			setTabView(ref m_RequestTabBtn, ref m_RequestObj, false);
			m_ViewType = GuildDef.MemberListViewType.MEMBER_LIST;
			break;
		case GuildDef.MemberListViewType.REQUEST_LIST:
			setTabView(ref m_MemberTabBtn, ref m_MemberObj, false);
			setTabView(ref m_RequestTabBtn, ref m_RequestObj, true);
			m_ViewType = GuildDef.MemberListViewType.REQUEST_LIST;
			break;
		}
	}

	// 各部品切替
	private void setTabView(ref UIButton _tabBtn, ref GameObject _tabObject, bool _isActive)
	{
		_tabBtn.defaultColor	= (_isActive) ? MissionDef.SELECT_COLOR : MissionDef.SELECT_NO_COLOR;
		_tabBtn.disabledColor	= (_isActive) ? MissionDef.SELECT_COLOR : MissionDef.SELECT_NO_COLOR;
		_tabBtn.pressed			= (_isActive) ? MissionDef.SELECT_COLOR : MissionDef.SELECT_NO_COLOR;
		_tabBtn.hover			= (_isActive) ? MissionDef.SELECT_COLOR : MissionDef.SELECT_NO_COLOR;
		_tabObject.SetActive(_isActive);
	}

	// メンバーリスト作成
	private void createMemberList(IList _jsonMemberList, bool _isActiveOff = false)
	{
		// Rebuilds the own-guild roster in two passes. The first pass creates icons and finds the
		// current user's position, and the second pass picks each icon's button layout.
		m_GuildMemberList.Clear();
		foreach (Transform trans in m_MemberGrid.transform){	// ギルド消す
			GameObject Obj = trans.gameObject;
			Destroy(Obj);
		}

		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
		// Set only when the current user is a sub-leader. The second pass then hides every icon's
		// sub-leader button.
		bool memberFlg = false;

		// メンバーリストをギルドオブジェクトのディクショナリーに登録
		foreach (IDictionary _member in _jsonMemberList)
		{
			// プレハブ生成
			// ギルドメンバーオブジェクトに登録
			GuildMemberIcon memberObj =  GuildMemberIcon.createInstance(m_MemberGrid.transform);
			memberObj.setInfo(_member);

			// メンバーディクショナリー登録
			m_GuildMemberList.Add(memberObj.memberData.m_UserID, memberObj);

			// ユーザーがメンバーだった時の描画切替
			if (AppMgr.userData.userID == memberObj.memberData.m_ConvertUserID){
				AppMgr.userData.guildPosition = memberObj.memberData.m_Position;
				switch(memberObj.memberData.m_Position){
				case GuildMemberData.GuildPosition.LEADER:	// リーダー
					guildMgr.setFuncctionActive(true);
					break;
				case GuildMemberData.GuildPosition.SUB_LEADER:	// 副リーダー
					memberFlg = true;
					guildMgr.setFuncctionActive(true);
					break;
				default:	// メンバー
					guildMgr.setFuncctionActive(false);
					break;
				}
			}
		}

		// ボタンの種類を変える
		foreach (GuildMemberIcon memberObj in m_GuildMemberList.Values){
			switch (memberObj.memberData.m_Position) {
			case GuildMemberData.GuildPosition.LEADER:	// リーダー
				memberObj.updateView(GuildDef.MemberIconBtnViewType.LEADER_ICON);
				break;
			case GuildMemberData.GuildPosition.SUB_LEADER:	// 副リーダー
				memberObj.updateView(GuildDef.MemberIconBtnViewType.SUB_LEADER_ICON);
				break;
			default:	// メンバー
				memberObj.updateView(GuildDef.MemberIconBtnViewType.MEMBER_ICON);
				break;
			}

			// フラグ立ってたら副リーダーボタン消す
			if (memberFlg){
				memberObj.m_SubLeaderBtn.gameObject.SetActive(false);
			}
		}

		m_MemberGrid.repositionNow = true;
		m_MemberGrid.Reposition();

		// With the default false, the window is hidden. webCallBackMemberList reactivates it
		// before PlayForward, while the message-change reply passes true to keep it on screen.
		m_TweenPosition.gameObject.SetActive(_isActiveOff);	// とじるときは消す
	}

	// メンバーリスト作成
	private void createOtherMemberList(IList _jsonMemberList)
	{
		m_GuildMemberList.Clear();
		foreach (Transform trans in m_MemberGrid.transform){	// ギルド消す
			GameObject Obj = trans.gameObject;
			Destroy(Obj);
		}

		// This cell height is not reset by createMemberList, so it carries over to later own-guild
		// rebuilds.
		m_MemberGrid.cellHeight = 280f;

		// メンバーリストをギルドオブジェクトのディクショナリーに登録
		foreach (IDictionary _member in _jsonMemberList)
		{
			// プレハブ生成
			// ギルドメンバーオブジェクトに登録
			GuildMemberIcon memberObj =  GuildMemberIcon.createInstance(m_MemberGrid.transform);
			memberObj.setInfo(_member);

			// メンバーディクショナリー登録
			m_GuildMemberList.Add(memberObj.memberData.m_UserID, memberObj);
		}

		// ボタンの種類を変える
		bool isOtherGuild = (AppMgr.userData.m_GuildID == GuildMgr.m_OtherGuildID)? true: false; // ボタン変えるフラグ
		foreach (GuildMemberIcon memberObj in m_GuildMemberList.Values){
			switch (memberObj.memberData.m_Position) {
			case GuildMemberData.GuildPosition.LEADER:	// リーダー
				memberObj.updateOtherView(GuildDef.MemberIconBtnViewType.LEADER_ICON, isOtherGuild);
				break;
			case GuildMemberData.GuildPosition.SUB_LEADER:	// 副リーダー
				memberObj.updateOtherView(GuildDef.MemberIconBtnViewType.SUB_LEADER_ICON, isOtherGuild);
				break;
			default:	// メンバー
				memberObj.updateOtherView(GuildDef.MemberIconBtnViewType.MEMBER_ICON, isOtherGuild);
				break;
			}
		}

		m_MemberGrid.repositionNow = true;
		m_MemberGrid.Reposition();

		// Hidden here, then reactivated by webCallBackOtherMemberList before its forward tween.
		m_TweenPosition.gameObject.SetActive(false);	// とじるときは消す
	}

	// リクエストリスト作成
	private void createRequestList(IList _jsonRequestList)
	{
		// プレハブ生成
		foreach (IDictionary _request in _jsonRequestList)
		{
			GuildMemberIcon memberObj =  GuildMemberIcon.createInstance(m_RequestGrid.transform);
			memberObj.setInfo(_request);
			memberObj.updateView(GuildDef.MemberIconBtnViewType.REQUEST_ICON);
			
			m_GuildRequestList.Add(memberObj.memberData.m_UserID, memberObj);
		}

		// メッセージオフ
		m_RequestNonelabel.gameObject.SetActive(true);
		if (m_GuildRequestList.Count > 0){
			m_RequestNonelabel.gameObject.SetActive(false);
		}
		m_RequestGrid.repositionNow = true;
		m_RequestGrid.Reposition();
	}


	// メンバー取得後
	void webCallBackMemberList(string text)
	{
		Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

		// Uses the default false, which hides the window until it is reactivated below.
		createMemberList(json["list"] as IList);

		// リクエスト通知
		m_RequestNowSprite.gameObject.SetActive(false);
		// Convert.ToBoolean accepts a bool, a number (nonzero means true) or a "True"/"False"
		// string. If the key is absent, the marker stays off.
		if (json.ContainsKey("request_flag")){	// フラグがあるか
			bool isRequest = System.Convert.ToBoolean(json["request_flag"]);
			m_RequestNowSprite.gameObject.SetActive(isRequest);
		}
		
		m_TweenPosition.gameObject.SetActive(true);
		// Drops closeWindow's deactivate handler so the forward play leaves the window active.
		m_TweenPosition.onFinished.Clear();
		m_TweenPosition.PlayForward();
		AppMgr.getSceneBaseManager().hideCircleLoading();
	}

	// 他のギルドメンバー取得後
	void webCallBackOtherMemberList(string text)
	{
		Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		// The request tab is hidden when another guild's roster is shown.
		m_RequestTabBtn.gameObject.SetActive(false);	// リクエストタブ

		createOtherMemberList(json["list"] as IList);
		
		m_TweenPosition.gameObject.SetActive(true);
		m_TweenPosition.onFinished.Clear();
		m_TweenPosition.PlayForward();
		AppMgr.getSceneBaseManager().hideCircleLoading();
	}

	// メッセージ変更ボタン
	public void tapMessageChange()
	{
		// コメント検索
		string myCommentText = string.Empty;
		// Finds the user's current comment by converted id, and the last match wins. If the user
		// is not in the list, the popup starts empty.
		foreach (GuildMemberIcon memberIcon in m_GuildMemberList.Values){
			if (memberIcon.memberData.m_ConvertUserID == AppMgr.userData.userID){	// userIDと一致
				myCommentText = memberIcon.memberData.m_Message;
			}
		}

		m_GuildMessagePopup = ProfileUserInput.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, null, null);
		m_GuildMessagePopup.setInfoInputType(ProfileDef.InputPopUpType.INPUT_MESSAGE_4_LINES);
		m_GuildMessagePopup.setInfoLabel(ProfileDef.InputPopUpType.INPUT_MESSAGE_4_LINES, myCommentText);
		m_GuildMessagePopup.setInfo(GuildDef.TEXT[22],
			GuildDef.TEXT[23], myCommentText, 50);
		m_GuildMessagePopup.allowsLineBreaks = false;
		m_GuildMessagePopup.btnOK.onClick.Clear();
		EventDelegate.Add(m_GuildMessagePopup.btnOK.onClick, () =>
		{
			// Posts only when the text changed and is not empty; the popup closes either way. The
			// sent text is kept in m_changeMessage because webCallBackChangeMessage writes it into
			// the labels.
			if (myCommentText != m_GuildMessagePopup.getInputText() && m_GuildMessagePopup.getInputText() != string.Empty){	// 入力文字がもとの文字と同じならしない
				m_changeMessage = m_GuildMessagePopup.getInputText();
				// Utility.checkMessageText processes the text before it is sent and before it is
				// later shown in labels.
				m_changeMessage = Utility.checkMessageText(m_changeMessage);
			
				// ローディング開始
				GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
				guildMgr.openCircleLoading(0.502f);
				WWWForm form = new WWWForm();
				form.AddField("comment", m_changeMessage);
				guildMgr.webClient = WebClient.GetComponent();
				guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/membercomment", webCallBackChangeMessage, form);
			}
			m_GuildMessagePopup.popUpClose();
		});
		m_GuildMessagePopup.btnCancel.onClick.Clear();
		EventDelegate.Add(m_GuildMessagePopup.btnCancel.onClick, () =>
		{
			m_GuildMessagePopup.popUpClose();
		});
	}

	// メッセージ変更後
	void webCallBackChangeMessage(string text)
	{
		Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

		GuildMgr _guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
		PopUpExplanatory m_PopUpMessageChange = PopUpExplanatory.createPopUpExplanatory(_guildMgr.objNGUIRoot.transform);
		m_PopUpMessageChange.setCloseDestoryWindow();

		// error_message takes precedence. Otherwise, a result of 1 means success, and any other
		// value shows the generic failure text.
		if (json.ContainsKey("error_message")){	// エラー
			string errorMessage = System.Convert.ToString(json["error_message"]);
			m_PopUpMessageChange.setDataTextOnly("確認", errorMessage);
		}
		else if (System.Convert.ToInt32(json["result"]) == 1){	// 成功
			m_PopUpMessageChange.setDataTextOnly("確認", GuildDef.TEXT[24]);

			// The manager's leader and sub-leader icons are separate objects from the grid, so
			// they are updated directly. The rebuild below does not touch them.
			if (_guildMgr.m_LeaderMemberIcon.memberData.m_ConvertUserID == AppMgr.userData.userID){		// リーダーだったら
				_guildMgr.m_LeaderMemberIcon.memberData.m_Message = m_changeMessage;
				_guildMgr.m_LeaderMemberIcon.m_UserMessageLabel.text = m_changeMessage;
			}
			if (_guildMgr.m_SubLeaderMemberIcon.memberData.m_ConvertUserID == AppMgr.userData.userID){	// 副リーダーだったら
				_guildMgr.m_SubLeaderMemberIcon.memberData.m_Message = m_changeMessage;
				_guildMgr.m_SubLeaderMemberIcon.m_UserMessageLabel.text = m_changeMessage;
			}

			// Rebuilds from member_list and passes true so the window stays visible behind the
			// result popup.
			createMemberList(json["member_list"] as IList, true);	// リストをすべて作り直し
		}
		else{
			m_PopUpMessageChange.setDataTextOnly("確認", GuildDef.TEXT[25]);
		}
		
		_guildMgr.hideCircleLoading();
		m_PopUpMessageChange.openWindow();
	}
}
