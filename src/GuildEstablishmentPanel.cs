/*
 * Sliding panel for creating a guild. Awake builds one school choice button for each school that
 * has master data and sets the defaults. The input handler filters the typed name into the label,
 * and the done button opens a reused confirmation popup. Confirming posts the name, chosen school
 * and auto-approval flag to guild/create. The response callback fills the guild manager's data and
 * top screen, marks the user as leader, then requests the member list; m_SchoolID and
 * m_ApprovalAutoFlag carry the user's choices from the taps to that request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

using MiniJSON;

public class GuildEstablishmentPanel : MonoBehaviour
{
	public TweenPosition m_TweenPosition;
	public UIInput m_Input;
	public UILabel m_GuildNameLabel;
	public UIGrid m_SchoolGrid;
	public UILabel m_SchoolAttentionLabel;
	public UIScrollBar m_scrollBar;

	/// <summary>
	/// Selected school's master ID; Awake sets it from the first button built and only tapSchoolBtn
	/// changes it afterwards.
	/// </summary>
	private int m_SchoolID;

	public UIButton m_ApprovalAutoOnBtn;
	public UIButton m_ApprovalAutoOffBtn;

	private PopUpWindow m_ConfirmationPopUp;
	/// <summary>
	/// Buttons are kept in the same order as the SCHOOL_COLOR_LIST entries that have master data,
	/// so tapSchoolBtn can turn a school ID into an index here.
	/// </summary>
	private List<GuildOptionBtn> m_SchoolBtnList = new List<GuildOptionBtn>();
	private GuildDef.OptionApprovalAutoType m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ALL_OFF;

	/*
	 * 学校選択ボタンの生成と初期状態の設定
	 */
	private void Awake()
	{
		foreach(KeyValuePair<int, string> colorKey in GuildDef.SCHOOL_COLOR_LIST)
		{
			if(AppMgr.schoolMasterDataList.ContainsKey(colorKey.Key) == true)
			{
				MasterDataSchool _masterData = AppMgr.schoolMasterDataList[colorKey.Key];
				GuildOptionBtn _schoolBtn = GuildOptionBtn.createInstance(m_SchoolGrid.transform);
				_schoolBtn.setInfo(_masterData.name, false, GuildDef.OptionBtnType.POLITY, Color.white);
				_schoolBtn.setTapEvent(tapSchoolBtn);
				// The sprite's GameObject name holds the school ID, and tapSchoolBtn reads it back
				// from UIButton.current with int.Parse.
				_schoolBtn.m_BtnSprite.gameObject.name = _masterData.id.ToString();
				_schoolBtn.m_TitleLabel.text = "[" + colorKey.Value + "]" + _schoolBtn.m_TitleLabel.text;
				// The first button created starts selected and becomes the default school, so a
				// school is chosen even if the user never taps one.
				if(m_SchoolBtnList.Count <= 0)
				{
					_schoolBtn.setBtnActive(true);
					m_SchoolID = _masterData.id;
				}
				m_SchoolBtnList.Add(_schoolBtn);
			}
		}
		m_SchoolGrid.repositionNow = true;
		m_SchoolGrid.Reposition();
		m_scrollBar.value = 0f;

		// Auto approval starts ON, replacing the ALL_OFF field initializer, and the two check
		// sprites are set to match it.
		m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ON;
		m_ApprovalAutoOnBtn.normalSprite = "check_on";
		m_ApprovalAutoOffBtn.normalSprite = "check_off";

		m_SchoolAttentionLabel.text = GuildDef.TEXT[16];
		m_Input.characterLimit = GuildDef.GUILD_NAME_MAX;
	}

	/*
	 * ウィンドウを開く
	 */
	public void openWindow()
	{
		// Each opening resets the name label to a fixed default string; the input box itself is
		// not cleared here.
		m_GuildNameLabel.text = "ドンピシャマッチ部";
		m_TweenPosition.gameObject.SetActive(true);
		// Clearing removes the deactivation handler left by closeWindow, so it cannot hide the
		// panel at the end of this forward play.
		m_TweenPosition.onFinished.Clear();
		m_TweenPosition.PlayForward();
	}

	/*
	 * ウィンドウを閉じる
	 */
	public void closeWindow()
	{
		m_TweenPosition.onFinished.Clear();
		// The handler runs when the reverse tween ends, so the panel stays visible while it slides
		// out.
		EventDelegate.Add(m_TweenPosition.onFinished,
		                  () =>
		                  {
			m_TweenPosition.gameObject.SetActive(false);
		});
		m_TweenPosition.PlayReverse();
	}

	/*
	 * 学校選択ボタンが押された時の処理
	 */
	public void tapSchoolBtn()
	{
		int schoolID = int.Parse(UIButton.current.gameObject.name);
		int index = 0;
		// The index counts SCHOOL_COLOR_LIST entries that have master data, matching the buttons
		// built in Awake.
		foreach(KeyValuePair<int, string> colorKey in GuildDef.SCHOOL_COLOR_LIST)
		{
			if(colorKey.Key == schoolID)
			{
				break;
			}
			if(AppMgr.schoolMasterDataList.ContainsKey(colorKey.Key) == true)
			{
				index++;
			}
		}

		// Tapping the button that is already active changes nothing. Otherwise every button is
		// turned off before the chosen one is turned on, which leaves exactly one active.
		GuildOptionBtn _selectBtn = m_SchoolBtnList[index];
		if(_selectBtn.isBtnActive == false)
		{
			foreach(GuildOptionBtn _btn in m_SchoolBtnList)
			{
				_btn.setBtnActive(false);
			}
			_selectBtn.setBtnActive(true);
			m_SchoolID = schoolID;
		}
	}

	/*
	 * 自動承認の切り替え
	 */
	public void tapApprovalBtn()
	{
		// Only ON and OFF flip; any other value leaves both the flag and the sprites unchanged.
		switch(m_ApprovalAutoFlag)
		{
		case GuildDef.OptionApprovalAutoType.ON:
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.OFF;
			m_ApprovalAutoOnBtn.normalSprite = "check_off";
			m_ApprovalAutoOffBtn.normalSprite = "check_on";
			break;
		case GuildDef.OptionApprovalAutoType.OFF:
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ON;
			m_ApprovalAutoOnBtn.normalSprite = "check_on";
			m_ApprovalAutoOffBtn.normalSprite = "check_off";
			break;
		}
	}

	/*
	 * ギルド名入力時の処理（サロゲート文字と改行を除去）
	 */
	public void eventUserInputOnChange()
	{
		if(m_Input.value != string.Empty)
		{
			if(m_GuildNameLabel != null)
			{
				// A text element counts a surrogate pair as one, so a smaller count than Length
				// means such a sequence was typed. For example, "ab" followed by one emoji has
				// Length 4 but 3 elements, so the input is reverted to the last accepted name held
				// in the label.
				StringInfo info = new StringInfo(m_Input.value);
				if(info.LengthInTextElements < m_Input.value.Length)
				{
					m_Input.value = m_GuildNameLabel.text;
					return;
				}
			}

			// Reached when the label check passes or the label is null; every lone UTF-16
			// surrogate char is dropped, and line breaks are then removed from the input.
			string result = string.Empty;
			string inputText = m_Input.value;
			for(int i = 0; i < inputText.Length; i++)
			{
				char ch = inputText[i];
				if(char.IsSurrogate(ch) == false)
				{
					result += ch;
				}
			}
			m_GuildNameLabel.text = result;
			m_Input.value = result;
			m_Input.value = m_Input.value.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
	}

	/*
	 * 決定ボタンが押された時の処理
	 */
	public void tapDoneBtn()
	{
		// The popup is created once under the NGUI root and reused on later taps.
		if(m_ConfirmationPopUp == null)
		{
			m_ConfirmationPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, 30);
			m_ConfirmationPopUp.m_ExplanatoryLabel.color = Color.white;
			m_ConfirmationPopUp.setText("確認", GuildDef.TEXT[1]);
			m_ConfirmationPopUp.setBtnOkEvent(pushConfirmationOK);
		}
		m_ConfirmationPopUp.open();
	}

	/*
	 * 確認ポップアップでOKが押された時にギルド作成を送信
	 */
	private void pushConfirmationOK()
	{
		GuildMgr mgr = AppMgr.getSceneBaseManager() as GuildMgr;
		// Loading is shown and the next scene is set to the guild top before the request, and the
		// window slides out while the request runs.
		mgr.openCircleLoading(0.502f);
		mgr.setSceneID(GuildDef.SceneID.TOP);
		closeWindow();

		// The form sends 1 when auto approval is ON and 0 otherwise.
		int autoConfirm = (m_ApprovalAutoFlag == GuildDef.OptionApprovalAutoType.ON) ? 1 : 0;

		WWWForm form = new WWWForm();
		form.AddField("name", m_GuildNameLabel.text);
		form.AddField("school_id", m_SchoolID);
		form.AddField("policy", 1);
		form.AddField("comment", "よろしくお願いします!!");
		form.AddField("auto_confirm", autoConfirm);

		mgr.webClient = WebClient.GetComponent();
		mgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/create", webCallBackPushBtn, form);
	}

	/*
	 * ギルド作成の通信結果
	 */
	private void webCallBackPushBtn(string text)
	{
		// raid_end_date, raid_reward_limit_date and raid_end_text are each read only if present,
		// while guild_id is read without a check.
		Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;
		GuildMgr mgr = AppMgr.getSceneBaseManager() as GuildMgr;

		mgr.m_GuildFirstObj.SetActive(false);

		if(jsonData.ContainsKey("raid_end_date") == true)
		{
			AppMgr.m_RaidEndDate = Convert.ToDateTime(jsonData["raid_end_date"]);
		}
		if(jsonData.ContainsKey("raid_reward_limit_date") == true)
		{
			AppMgr.m_RaidRewardEndDate = Convert.ToDateTime(jsonData["raid_reward_limit_date"]);
		}
		if(jsonData.ContainsKey("raid_end_text") == true)
		{
			mgr.m_GuildTop.m_RaidTermLabel.text = Convert.ToString(jsonData["raid_end_text"]);
		}
		else
		{
			mgr.m_GuildTop.m_RaidTermLabel.gameObject.SetActive(false);
		}

		// The new guild ID has to be stored first, because the member list form below is built
		// from it.
		AppMgr.userData.m_GuildID = Convert.ToInt32(jsonData["guild_id"]);
		mgr.m_GuildData.setInfo(jsonData);
		// Set after setInfo, taking the value from the local choice rather than from the response.
		mgr.m_GuildData.m_IsAutoApproval = (m_ApprovalAutoFlag == GuildDef.OptionApprovalAutoType.ON);
		mgr.m_GuildTop.setInfo(jsonData);
		mgr.m_GuildTop.setBossInfo(jsonData);
		AppMgr.userData.guildPosition = GuildMemberData.GuildPosition.LEADER;

		WWWForm form = new WWWForm();
		form.AddField("guild_id", AppMgr.userData.m_GuildID);

		mgr.webClient = WebClient.GetComponent();
		mgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", mgr.webCallBackMemberList, form);
	}
}
