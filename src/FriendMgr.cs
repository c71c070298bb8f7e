/*
 * Runs the friend screen. It asks the server for the friend list, builds one FriendIcon per
 * returned friend across several frames, and routes taps on icon buttons, by the tapped button's
 * name, to server calls or scene changes. The sceneType and preSceneType pair tracks which
 * sub-view is open; taps that open a sub-view save the old value first, and tapBackKey steps back
 * one view at a time toward TOP. The static lastSceneType is saved in EndScene and read in Start,
 * so coming back via the back key reopens the last sub-view by simulating its button tap through
 * openScene. Server replies arrive as JSON text in the webCallBack methods, which hide the loading
 * indicator when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendMgr : SceneMgr
{
	/// <summary>
	/// Static, so it outlives this scene instance; EndScene writes it and Start reads it on the
	/// next entry.
	/// </summary>
	private static FriendDef.FriendSceneType lastSceneType = FriendDef.FriendSceneType.TOP;

	/// <summary>
	/// Filled by download callbacks started in loadVoice, so it can hold fewer clips than were
	/// requested when an all-greeting reply arrives.
	/// </summary>
	private List<AudioClip> allGreetingVoiceList = new List<AudioClip>();

	/// <summary>
	/// Target for returning from PRESENT_BOX and after the present popup closes; other back steps
	/// in tapBackKey use fixed targets instead.
	/// </summary>
	private FriendDef.FriendSceneType preSceneType;

	private FriendDef.FriendSceneType sceneType;

	public FriendList friendList;

	public FriendSearch friendSearch;

	public FriendApproval friendApproval;

	public IList friendJsonList;

	/// <summary>
	/// Player ID of the friend whose battle button was last tapped; tapBattlePrepFriend passes it
	/// to battlePrep.setBattleData.
	/// </summary>
	private int friendBattleID;

	public UIButton FriendSearchBtn;

	public UIButton FriendListBtn;

	public UIButton FriendApprovalBtn;

	/// <summary>
	/// Set when leaving for the memory board or a profile, and reset to 0 by tapBackKey.
	/// </summary>
	public static int previousFriendID;

	public UIButton allGreetingBtn;

	public UILabel allGreetingBtnLabel;

	public UILabel allGreetingBtnDownLabel;

	protected override IEnumerator exeFadeInEnd()
	{
		if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.FRIEND))
		{
			SubTutorial.Play(TutorialDef.SERIF_CAT.FRIEND, this, 20, null);
		}
		yield return StartCoroutine(base.exeFadeInEnd());
		yield return 0;
	}

	/// <summary>
	/// Reads the common-text entries for keys 0, 1, 2, … and starts one download per distinct voice
	/// name, handling one key per frame; downloads are not awaited, and each finished clip is
	/// appended in its callback.
	/// </summary>
	private IEnumerator loadVoice()
	{
		List<string> loadedNames = new List<string>();
		int key = 0;
		// The asset name is "VOZ_" plus the common text, and the bundle file adds ".unity3d"; for
		// example, text "A" gives bundle "VOZ_A.unity3d" holding asset "VOZ_A".
		string voiceName = "VOZ_" + AppMgr.GetCommonText(SurfDef.COMMON_ELEMENT.VIEW_FRIEND_ALLGREETING_VOICE, key.ToString());
		while (voiceName != null)
		{
			// A name already requested is blanked here, so several keys that map to the same clip
			// start only one download.
			foreach (string item in loadedNames)
			{
				if (item == voiceName)
				{
					voiceName = null;
					break;
				}
			}
			if (voiceName != null)
			{
				loadedNames.Add(voiceName);
				StartCoroutine(AssetLoader.Instance.DownloadCoroutine<AudioClip>(voiceName + ".unity3d", voiceName, delegate(AudioClip temp)
				{
					if (voiceName != null)
					{
						allGreetingVoiceList.Add(temp);
					}
				}));
			}
			key++;
			voiceName = "VOZ_" + AppMgr.GetCommonText(SurfDef.COMMON_ELEMENT.VIEW_FRIEND_ALLGREETING_VOICE, key.ToString());
			yield return 0;
		}
		yield break;
	}

	protected override void Start()
	{
		base.Start();
		allGreetingBtnLabel.text = FriendDef.ALL_GREETING_BTN_LABEL;
		allGreetingBtnDownLabel.text = FriendDef.ALL_GREETING_BTN_DOWN_LABEL;
		StartCoroutine(loadVoice());
		header.setBackKey(tapBackKey, "フレンド");
		header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
		Transform root = objNGUIRoot.transform;
		// These child paths must match the scene hierarchy, or GetComponent runs on a missing
		// transform.
		friendList = root.FindChild("objFriend/List/FriendList").GetComponent<FriendList>();
		friendSearch = root.FindChild("objFriend/List/FriendSearch").GetComponent<FriendSearch>();
		friendApproval = root.FindChild("objFriend/List/FriendApproval").GetComponent<FriendApproval>();
		// The count balloon sits under the top-level approval button rather than under the
		// approval view, so it is handed to friendApproval here.
		friendApproval.countBallon = root.FindChild("objFriend/FriendTop/FriendApprovalBtn/CountBalloon").GetComponent<CountBallon>();
		WWWForm form = new WWWForm();
		// The list is fetched on every start, even at TOP, so the friend count, approval badge and
		// all-greeting button reflect the server.
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/list", webCallBackFriendList, form);
		// The saved view is restored only on entry through the back key, and only when it is not
		// the enum's zero value.
		if (lastSceneType != 0 && SceneMgr.onTapBackKey)
		{
			sceneType = lastSceneType;
			openScene();
		}
	}

	/// <summary>
	/// Serves both the fetch in Start and the FriendListBtn refresh. It expects the keys
	/// friend_count, approval_count and friend_list, and it shows the all-greeting button only when
	/// the count is above zero.
	/// </summary>
	public void webCallBackFriendList(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		AppMgr.userData.nowFriend = Convert.ToInt32(dictionary["friend_count"]);
		friendApproval.approvalCount = Convert.ToInt32(dictionary["approval_count"]);
		friendApproval.updateCountBallon();
		allGreetingBtn.gameObject.SetActive(AppMgr.userData.nowFriend > 0);
		friendJsonList = (IList)dictionary["friend_list"];
		StartCoroutine(createFriendData(friendJsonList));
	}

	/// <summary>
	/// When isNextLoading is set, icon building is skipped, but the header wiring and cleanup after
	/// the loop still run and clear the flag. Each friend produces one icon per frame.
	/// </summary>
	private IEnumerator createFriendData(IList jsonData)
	{
		if (!isNextLoading)
		{
			friendList.openWindow();
			if (jsonData != null)
			{
				foreach (IDictionary friend in jsonData)
				{
					int friendID = Convert.ToInt32(friend["user_id"]);
					// Icons already built for a user_id are skipped, so a repeated list reply adds
					// only new friends.
					if (friendList.isCreatedIcon(friendID))
					{
						continue;
					}
					FriendIcon newIcon = UnityEngine.Object.Instantiate(Resources.Load<FriendIcon>("Prefab/Friend/FriendIcon"));
					newIcon.SetInfoJson(friend);
					newIcon.setBattleBtnEvent(new EventDelegate(this, "tapBattleBtn"));
					friendList.addFriend(newIcon);
					newIcon.decision.SetActive(false);
					newIcon.listBtn.SetActive(true);
					if (Convert.ToBoolean(friend["greeting_flag"]))
					{
						newIcon.updateGreetingBtn();
					}
					// Each of the four list buttons gets a tapFriendIcon delegate whose first
					// parameter is bound to this icon. tapFriendIcon tells the buttons apart by
					// UIButton.current.name, so these child names must match its switch cases.
					// Reading onClick[0] assumes the added delegate is the button's first handler.
					UIButton btn = newIcon.transform.FindChild("List/ReleaseBtn").GetComponent<UIButton>();
					btn.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
					EventDelegate.Parameter param = btn.onClick[0].parameters[0];
					param.obj = newIcon;
					btn = newIcon.transform.FindChild("List/GreetingBtn").GetComponent<UIButton>();
					btn.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
					param = btn.onClick[0].parameters[0];
					param.obj = newIcon;
					btn = newIcon.transform.FindChild("List/CorkBtn").GetComponent<UIButton>();
					btn.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
					param = btn.onClick[0].parameters[0];
					param.obj = newIcon;
					btn = newIcon.transform.FindChild("List/GuildBtn").GetComponent<UIButton>();
					btn.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
					param = btn.onClick[0].parameters[0];
					param.obj = newIcon;
					yield return 0;
				}
				// Sorting runs once, after every new icon has been added.
				friendList.friendSort();
			}
		}
		// The present button is wired only after the list finishes loading.
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		friendList.isCreating = false;
		hideCircleLoading();
		isNextLoading = false;
		friendList.friendListScreenDisplay();
	}

	/// <summary>
	/// The badge count is set at once from approval_count, before the icons are built over the
	/// following frames.
	/// </summary>
	public void webCallBackAproval(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		int num = Convert.ToInt32(dictionary["approval_count"]);
		friendApproval.countBallon.setCount(num);
		StartCoroutine(createFriendApprovalData((IList)dictionary["friend_list"], num));
	}

	/// <summary>
	/// Mirrors createFriendData for pending requests: it shows the decision buttons in place of the
	/// list buttons, counts each new icon in viewCount, and opens the window only after all icons
	/// exist.
	/// </summary>
	private IEnumerator createFriendApprovalData(IList jsonData, int appCount)
	{
		friendApproval.gameObject.SetActive(true);
		if (jsonData != null)
		{
			foreach (IDictionary friend in jsonData)
			{
				int playerID = Convert.ToInt32(friend["user_id"]);
				if (friendApproval.isCreatedIcon(playerID))
				{
					continue;
				}
				FriendIcon newIcon = UnityEngine.Object.Instantiate(Resources.Load<FriendIcon>("Prefab/Friend/FriendIcon"));
				newIcon.SetInfoJson(friend);
				friendApproval.addFriend(newIcon);
				newIcon.listBtn.SetActive(false);
				newIcon.decision.SetActive(true);
				UIButton btn = newIcon.transform.FindChild("Decision/AppBtn").GetComponent<UIButton>();
				btn.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
				EventDelegate.Parameter param = btn.onClick[0].parameters[0];
				param.obj = newIcon;
				btn = newIcon.transform.FindChild("Decision/DenialBtn").GetComponent<UIButton>();
				btn.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
				param = btn.onClick[0].parameters[0];
				param.obj = newIcon;
				friendApproval.viewCount++;
				yield return 0;
			}
		}
		// Set after the loop, so the count comes from the server rather than from the number of
		// icons built.
		friendApproval.approvalCount = appCount;
		friendApproval.isCreating = false;
		hideCircleLoading();
		friendApproval.openWindow();
	}

	/// <summary>
	/// Marks the greeted friend's button and opens a result popup for that friend. getFriendIcon
	/// must find an icon for the returned friend_id.
	/// </summary>
	public void webCallBackGreeting(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		int id = Convert.ToInt32(dictionary["friend_id"]);
		friendList.updateFriendGreetingBtn(id);
		GreetingResultWindow greetingResultWindow = UnityEngine.Object.Instantiate(Resources.Load<GreetingResultWindow>("Prefab/Friend/GreetingResultWindow"));
		// Reparenting keeps the parent-relative transform, so scale and position are reset to show
		// the popup at normal size in the centre.
		greetingResultWindow.transform.parent = friendList.windowParentObj.transform;
		greetingResultWindow.transform.localScale = Vector3.one;
		greetingResultWindow.transform.localPosition = Vector3.zero;
		greetingResultWindow.setInfo(friendList.getFriendIcon(id).friendData, (string)dictionary["result_message"]);
		hideCircleLoading();
	}

	/// <summary>
	/// result_id_list is optional. A voice plays only when at least one friend was greeted, and the
	/// result message box opens in every case.
	/// </summary>
	public void webCallBackAllGreeting(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		if (dictionary.ContainsKey("result_id_list"))
		{
			IList iList = (IList)dictionary["result_id_list"];
			friendList.updateFriendGreetingBtnAll(iList);
			if (iList.Count > 0)
			{
				// Weights come from the values of FriendDef.allGreetingVoiceListWait, in that
				// dictionary's order, and are paired with the loaded clips.
				AudioClip audioClip = Utility.RandomChoice<AudioClip>(allGreetingVoiceList, new List<long>(FriendDef.allGreetingVoiceListWait.Values));
				if (audioClip != null)
				{
					objSound.PlayOnShot(audioClip, true, 1f);
				}
			}
		}
		MessageBox msg = MessageBox.Create(friendList.windowParentObj.transform, MessageBoxDef.MessageBoxType.OK, (string)dictionary["result_message"], "確認", true);
		msg.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, () => msg.hideAnimation());
		hideCircleLoading();
	}

	/// <summary>
	/// Callback for battle/supportlist; fills the battle-prep friend window from chara_list.
	/// </summary>
	public void openBattlePrep(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		battlePrep.createFriendWindow((IList)dictionary["chara_list"]);
		hideCircleLoading();
		StartCoroutine(battlePrep.activeCollider());
	}

	/// <summary>
	/// Ignored while battlePrep.isChanging is set. Otherwise it moves to team choice and pages to
	/// the main team's index in teamDataList; for example, teams numbered 3, 5 and 7 with main team
	/// 5 give setPage(1). If no team matches, no page is set.
	/// </summary>
	public void tapBattlePrepFriend(FriendIcon obj)
	{
		if (!battlePrep.isChanging)
		{
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.BATTLE_PREP_TEAM;
			battlePrep.openTeam();
			battlePrep.setBattleData(obj, 0, 0, 0, friendBattleID, 0, 0);
			int num = 0;
			foreach (TeamData teamData in AppMgr.teamDataList)
			{
				if (teamData.teamNo == AppMgr.userData.mainTeamNo)
				{
					battlePrep.setPage(num);
					break;
				}
				num++;
			}
			header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
		}
	}

	/// <summary>
	/// Dispatches on the tapped button's name. The branches that open a window or request call
	/// collideEnableAll(true, …) and footer.collideEnable(true); close paths elsewhere reverse this
	/// with false.
	/// </summary>
	public void tapFriendIcon(FriendIcon friendIcon)
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "buttonName = " + UIButton.current.name);
		string buttonName = UIButton.current.name;
		switch (buttonName)
		{
		case "AppBtn":
			header.collideEnableAll(true, true);
			footer.collideEnable(true);
			friendApproval.openConfWindow(friendIcon, FriendDef.DecisionType.APP);
			break;
		case "DenialBtn":
			header.collideEnableAll(true, true);
			footer.collideEnable(true);
			friendApproval.openConfWindow(friendIcon, FriendDef.DecisionType.DENIAL);
			break;
		case "CorkBtn":
			changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
			MemoryBoardMgr.atherUserId = friendIcon.friendData.playerID;
			previousFriendID = friendIcon.friendData.playerID;
			break;
		// Only friends with a guildID above zero lead to the guild scene; otherwise the tap does
		// nothing.
		case "GuildBtn":
			if (friendIcon.friendData.guildID > 0)
			{
				GuildMgr.m_OtherGuildID = friendIcon.friendData.guildID;
				changeScene(SurfDef.Scene.SCENE_GUILD);
			}
			break;
		case "GreetingBtn":
		{
			header.collideEnableAll(true, true);
			footer.collideEnable(true);
			WWWForm form = new WWWForm();
			form.AddField("friend_id", friendIcon.friendData.playerID);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/greeting", webCallBackGreeting, form);
			openCircleLoading(0.502f);
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "greeting friend_id = " + friendIcon.friendData.playerID);
			break;
		}
		case "ReleaseBtn":
			header.collideEnableAll(true, true);
			footer.collideEnable(true);
			friendList.openReleaseWindow(friendIcon);
			break;
		// Presumably matches the name of the all-greeting button; the request sends an empty form.
		case "AllGreeting":
		{
			WWWForm form = new WWWForm();
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/greeting/allgreeting", webCallBackAllGreeting, form);
			openCircleLoading(0.502f);
			break;
		}
		}
	}

	public void longTapCharaIcon(CharacterIcon charaIcon)
	{
	}

	/// <summary>
	/// TOP returns early to the home scene, so the header is not updated there. The other views
	/// step back one level: BATTLE_PREP_TEAM to BATTLE_PREP_FRIEND to LIST to TOP, while
	/// PRESENT_BOX returns to preSceneType.
	/// </summary>
	public void tapBackKey()
	{
		switch (sceneType)
		{
		case FriendDef.FriendSceneType.TOP:
			changeScene(SurfDef.Scene.SCENE_HOME);
			return;
		case FriendDef.FriendSceneType.LIST:
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.TOP;
			friendList.backWindow();
			if (battlePrep != null)
			{
				battlePrep.closeWindow();
			}
			break;
		case FriendDef.FriendSceneType.SEARCH:
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.TOP;
			friendSearch.backWindow();
			break;
		case FriendDef.FriendSceneType.APPROVAL:
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.TOP;
			friendApproval.backWindow();
			break;
		case FriendDef.FriendSceneType.BATTLE_PREP_FRIEND:
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.LIST;
			battlePrep.closeWindow();
			break;
		case FriendDef.FriendSceneType.BATTLE_PREP_TEAM:
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.BATTLE_PREP_FRIEND;
			battlePrep.backTeam();
			break;
		case FriendDef.FriendSceneType.PRESENT_BOX:
			sceneType = preSceneType;
			break;
		}
		// Header texts are indexed by the new sceneType, so FRIEND_TITLE_TXT and
		// FRIEND_EXPLANATORY_TXT need an entry for each value reached here.
		header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
		previousFriendID = 0;
	}

	/// <summary>
	/// The manager-level back action always goes home, whatever sub-view is open.
	/// </summary>
	public override void tapBackKeyMgr()
	{
		changeScene(SurfDef.Scene.SCENE_HOME);
	}

	public override IEnumerator EndScene()
	{
		// Saved before base teardown so Start can restore this view on the next entry.
		lastSceneType = sceneType;
		yield return StartCoroutine(base.EndScene());
		yield return 0;
	}

	/// <summary>
	/// On approval, the pending icon's data is copied into a new list icon and the pending icon is
	/// destroyed. The local friend count is then increased without refetching. On denial, only the
	/// pending icon is removed.
	/// </summary>
	public void webCallBackAddFriend(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		FriendDef.DecisionType decisionType = (FriendDef.DecisionType)Convert.ToInt32(dictionary["decision"]);
		friendApproval.confWindow.setResult((string)dictionary["result_message"], decisionType);
		if (decisionType == FriendDef.DecisionType.APP)
		{
			int num = Convert.ToInt32(dictionary["friend_id"]);
			FriendIcon friendIcon = friendApproval.moveFriend(num);
			FriendIcon friendIcon2 = UnityEngine.Object.Instantiate(Resources.Load<FriendIcon>("Prefab/Friend/FriendIcon"));
			friendIcon2.setInfoFriend(friendIcon);
			friendList.addFriend(friendIcon2);
			friendIcon2.setBattleBtnEvent(new EventDelegate(this, "tapBattleBtn"));
			friendIcon2.listBtn.SetActive(true);
			UIButton button = friendIcon2.transform.FindChild("List/ReleaseBtn").GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
			EventDelegate.Parameter parameter = button.onClick[0].parameters[0];
			parameter.obj = friendIcon2;
			button = friendIcon2.transform.FindChild("List/GreetingBtn").GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(this, "tapFriendIcon"));
			parameter = button.onClick[0].parameters[0];
			parameter.obj = friendIcon2;
			Destroy(friendIcon.gameObject);
			AppMgr.userData.nowFriend++;
			friendList.updateFriendCountLabel();
		}
		else if (decisionType == FriendDef.DecisionType.DENIAL)
		{
			friendApproval.removeFriend(Convert.ToInt32(dictionary["friend_id"]));
		}
		hideCircleLoading();
	}

	/// <summary>
	/// Setting isChanging makes tapBattlePrepFriend ignore taps while the scene changes to the
	/// profile. The player's own ID loads their own data; any other ID loads that user's data.
	/// </summary>
	public void eventlongTapCharaList(FriendIcon friendIcon)
	{
		if (battlePrep != null)
		{
			battlePrep.isChanging = true;
		}
		if (friendIcon.getFriendId() == AppMgr.userData.userID)
		{
			ProfileMgr.setMyData();
		}
		else
		{
			ProfileMgr.setUserData(friendIcon.getFriendId());
		}
		objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
		changeScene(SurfDef.Scene.SCENE_PROFILE);
		previousFriendID = friendIcon.getFriendId();
	}

	/// <summary>
	/// The battle-prep window is created on the first use and reactivated afterward. The support
	/// list is requested only when battlePrep does not already hold one.
	/// </summary>
	public void tapBattleBtn(FriendIcon friendIcon)
	{
		if (battlePrep == null)
		{
			battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
		}
		else
		{
			battlePrep.gameObject.SetActive(true);
		}
		battlePrep.openWindowFriendBattle(friendIcon, null);
		friendBattleID = friendIcon.friendData.playerID;
		AppMgr.leagueEnemyUserID = friendIcon.friendData.playerID;
		preSceneType = sceneType;
		sceneType = FriendDef.FriendSceneType.BATTLE_PREP_FRIEND;
		if (!battlePrep.getFriendListExist())
		{
			WWWForm form = new WWWForm();
			form.AddField("friend_battle_flag", 1);
			openCircleLoading(0.502f);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist", openBattlePrep, form);
		}
		header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
	}

	public void tapBtn()
	{
		// Guards calls made outside a button click; openScene sets current itself before calling
		// this.
		if (UIButton.current == null)
		{
			return;
		}
		string name = UIButton.current.name;
		switch (name)
		{
		case "FriendListBtn":
		{
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.LIST;
			header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
			// The list is cleared before refetching, and createFriendData rebuilds it when the
			// reply arrives.
			friendList.resetList();
			WWWForm form = new WWWForm();
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/list", webCallBackFriendList, form);
			openCircleLoading(0.502f);
			break;
		}
		case "FriendSearchBtn":
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.SEARCH;
			header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
			// Search opens at once with no server call; FriendSearch makes its requests itself.
			friendSearch.openWindow();
			break;
		case "FriendApprovalBtn":
		{
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.APPROVAL;
			header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
			friendApproval.resetList();
			WWWForm form = new WWWForm();
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/list/approach", webCallBackAproval, form);
			openCircleLoading(0.502f);
			break;
		}
		}
	}

	/// <summary>
	/// Restores a saved view by pointing UIButton.current at the matching top button, calling
	/// tapBtn, then clearing current. BATTLE_PREP_FRIEND restores as the list view, and the
	/// remaining values fall back to TOP.
	/// </summary>
	public void openScene()
	{
		switch (sceneType)
		{
		case FriendDef.FriendSceneType.LIST:
		case FriendDef.FriendSceneType.BATTLE_PREP_FRIEND:
			UIButton.current = FriendListBtn;
			break;
		case FriendDef.FriendSceneType.SEARCH:
			UIButton.current = FriendSearchBtn;
			break;
		case FriendDef.FriendSceneType.APPROVAL:
			UIButton.current = FriendApprovalBtn;
			break;
		default:
			preSceneType = sceneType;
			sceneType = FriendDef.FriendSceneType.TOP;
			break;
		}
		tapBtn();
		UIButton.current = null;
	}

	private void pushPresentBoxBtn()
	{
		header.presentBox.openWindow();
		preSceneType = sceneType;
		sceneType = FriendDef.FriendSceneType.PRESENT_BOX;
	}

	/// <summary>
	/// Closes the present popup and returns to the view that was open before pushPresentBoxBtn,
	/// refreshing the header to match.
	/// </summary>
	private void presentNoPopupCloseEvent()
	{
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		sceneType = preSceneType;
		header.startBackKey(FriendDef.FRIEND_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(FriendDef.FRIEND_EXPLANATORY_TXT[(int)sceneType]);
	}
}
