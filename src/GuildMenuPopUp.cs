/*
 * Shows a guild menu popup loaded from a Resources prefab and scaled in and out by a tween, with
 * buttons for guild search, leaving and options. createInstance caches the scene's GuildMgr in a
 * static field that the tap handlers use, so it must run before any tap. Leaving asks for
 * confirmation first, and OK posts guild/leave. On result 1 the user's guild id is cleared, the
 * first-time guild objects replace the guild view, the member window closes and the scene returns
 * to TOP.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMenuPopUp : MonoBehaviour {

	private const int DEFAULT_DEPTH = 16;	// デフォルトの深度
	private const int TEMP_DEPTH = 9;		// 表示切替時の深度

	public TweenScale m_TweenScale;		// メニュー開くTween
	public UIButton m_GuildOptionBtn;	// ギルドオプションボタン

	private GuildOptionPopUp m_GuildOptionPopup;			// ギルドオプションボタン押したときのポップ
	private PopUpWindow m_ConfirmationGuildOutPopUp;		// ギルドから脱退前の確認ポップアップ
	/// <summary>
	/// Static, so it is shared by every instance and overwritten on each createInstance.
	/// </summary>
	private static GuildMgr m_GuildMgr;

	public static GuildMenuPopUp createInstance(Transform _parent)
	{
		string path = "Prefab/Guild/GuildMenuPopUp";
		GuildMenuPopUp prefab = Instantiate(Resources.Load<GuildMenuPopUp>(path));
		prefab.transform.parent = _parent;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		m_GuildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		return prefab;
	}

	// オープンアニメーション
	public void open()
	{
		// Only a leader or sub-leader gets the option button. The position comes from
		// GuildMemberListWindow.createMemberList.
		if (AppMgr.userData.guildPosition == GuildMemberData.GuildPosition.LEADER ||
		    AppMgr.userData.guildPosition == GuildMemberData.GuildPosition.SUB_LEADER
		    ) {
			changeButtonEnabled(m_GuildOptionBtn, true);
		}
		else{
			changeButtonEnabled(m_GuildOptionBtn, false);
		}
		
		gameObject.SetActive(true);

		// Removes close()'s deactivate handler so the forward play does not hide the menu.
		m_TweenScale.onFinished.Clear();
		m_TweenScale.PlayForward();
	}

	// クローズアニメーション
	public void close()
	{	
		m_TweenScale.onFinished.Clear();
		EventDelegate.Add(m_TweenScale.onFinished, () =>
		                  {
			gameObject.SetActive(false);
		});

		m_TweenScale.PlayReverse();
	}

	// ボタンの無効
	private void changeButtonEnabled(UIButton button, bool isEnabled)
	{
		button.isEnabled = isEnabled;
		if (isEnabled){
			// Requires a child named "Label" that has a UILabel component.
			button.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
		}
		else{
			button.transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
		}
	}

	// 深度変更
	public void setPanelDepth(int depth = DEFAULT_DEPTH)
	{
		this.gameObject.GetComponent<UIPanel>().depth = depth;
	}

	// ギルド検索ボタン
	public void onTapGuildSearchBtn()
	{
		// Lowers this NGUI panel's depth so panels with a higher depth draw over it. Calling
		// setPanelDepth() with no argument restores 16.
		setPanelDepth(TEMP_DEPTH);	// 深度を下げる

		// ギルド検索にシーンをかえる
		m_GuildMgr.setSceneID(GuildDef.SceneID.SEARCH);
		m_GuildMgr.m_GuildSearchPanel.openWindow();
	}

	// ギルド脱退ボタン
	public void onTapGuildOutBtn()
	{
		// The confirmation popup is created once and reused on later taps.
		if (m_ConfirmationGuildOutPopUp == null){
			m_ConfirmationGuildOutPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, 30);
			m_ConfirmationGuildOutPopUp.setText("確認", GuildDef.TEXT[2]);
			m_ConfirmationGuildOutPopUp.setBtnOkEvent(this.guildOut);
		}
		m_ConfirmationGuildOutPopUp.open();
	}

	// ギルド脱退
	private void guildOut()
	{
		// ローディング表示フラグ
		m_GuildMgr.openCircleLoading(0.502f);

		// 脱退
		WWWForm form = new WWWForm();
		form.AddField("guild_id", AppMgr.userData.m_GuildID);
		m_GuildMgr.webClient = WebClient.GetComponent();
		m_GuildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/leave", webCallBackGuildOut, form);
	}

	// ギルド脱退後
	void webCallBackGuildOut(string text)
	{
		Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		
		PopUpExplanatory popUp = PopUpExplanatory.createPopUpExplanatory(m_GuildMgr.objNGUIRoot.transform);
		popUp.setCloseDestoryWindow();

		// Only a result of 1 counts as success; otherwise the server's result_message is shown.
		if (System.Convert.ToInt32(json["result"]) == 1){	// 成功
			popUp.setDataTextOnly("確認", GuildDef.TEXT[3]);
			AppMgr.userData.m_GuildID = 0;
			m_GuildMgr.m_GuildObj.SetActive(false);
			m_GuildMgr.m_GuildFirstObj.SetActive(true);
			m_GuildMgr.m_GuildMemberListWindow.closeWindow();
			m_GuildMgr.setSceneID(GuildDef.SceneID.TOP);
		}
		else{
			popUp.setDataTextOnly("確認", (string)json["result_message"]);
		}
		
		popUp.openWindow();
		m_GuildMgr.hideCircleLoading();
		// The menu closes whether leaving succeeded or failed.
		close();		// メニューボタンをしまう
	}

	// ギルドオプションボタン
	public void onTapGuildOptionBtn()
	{
		// The option popup is created once and then reopened.
		if (m_GuildOptionPopup == null){
			m_GuildOptionPopup = GuildOptionPopUp.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
			m_GuildOptionPopup.setInfo();
		}
		m_GuildOptionPopup.open();
	}
}
