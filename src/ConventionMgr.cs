/*
 * Drives the convention screen. Start shows a loading indicator and requests champion/data. Each
 * server callback fills a sub-window, hides the indicator and records the visible window in
 * nowSceneType. tapBtn dispatches on the pressed button's name, and it reuses lists that are
 * already built (child count above zero, or a cached battleListJson) instead of requesting them
 * again. backKey goes back one level according to nowSceneType; after every case except
 * PRESENT_BOX, the header title and explanatory text are refreshed from ConventionDef tables
 * indexed by the new scene type. A positive AppMgr.conventionRestartBattleID in the battle list
 * response raises a retry panel whose buttons either resume team selection or retire the battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class ConventionMgr : SceneMgr {
	/// <summary>
	/// Cast to int to index ConventionDef.TITLE_TXT and EXPLANATORY_TXT, so every value assigned
	/// here must fall inside those arrays.
	/// </summary>
	public ConventionDef.SceneType nowSceneType;
	/// <summary>
	/// Scene type saved by pushPresentBoxBtn so that closing the present box can return to it.
	/// </summary>
	public ConventionDef.SceneType preSceneType;
	public ConventionTop conventionTop;
	public TweenPosition conventionTopTween;
	public BannerList bannerList;
	public LeagueRewardList rewardList;
	public ConventionRankingWindow rankingWindow;
	public BattleCharaList battleCharaList;
	public UILabel BtnRemainingLabel;
	public ConventionPointPlusWindow pointPlusPopup;
	public ConventionHistoryWindow historyWindow;
	public UIPanel retryPanel;
	public TweenScale retryTweenScale;
	public UILabel retryContextLabel;
	public MemoryListDetail memoryDetail;
	/// <summary>
	/// Cached battle list response. It stays an empty dictionary until the first battlelist
	/// callback, and tapBtn treats an empty dictionary as not yet loaded.
	/// </summary>
	private IDictionary battleListJson = new Dictionary<string,object>();

	protected override void Start() {
		base.Start();
		openCircleLoading();

		// Replaces the title entry for the current scene type with the champion name before the
		// header reads it.
		ConventionDef.TITLE_TXT[(int)nowSceneType] = ConventionDef.CHAMPION_NAME;
		header.setBackKey(backKey, ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		// Opening the header menu pauses the memory detail chart, and the close button below
		// resumes it.
		EventDelegate.Add(header.menuBtn.onClick, chartViewStop);
		EventDelegate.Add(header.closeBtn.onClick, chartViewStart);

		webClient = WebClient.GetComponent();
		var param = new WWWForm();
		// The loading indicator opened above is hidden in webCallBackConvention once the top data
		// arrives.
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "champion/data", webCallBackConvention, param);
	}

	/// <summary>
	/// webコールバック.
	/// コンベンショントップ画面の更新
	/// </summary>
	/// <param name="text">Text.</param>
	private void webCallBackConvention(string text) {
		IDictionary json;
		json = Json.Deserialize(text) as IDictionary;
		conventionTop.setTopJson(json);
		conventionTop.UpdateView();

		// A key missing from the response gives null to Convert.ToString, which returns an empty
		// string.
		BtnRemainingLabel.text = Convert.ToString(json["start_button_text"]);
		historyWindow.contextLabel.text = Convert.ToString(json["champion_point_content"]);
		historyWindow.historyText = Convert.ToString(json["champion_point_list_text"]);

		hideCircleLoading();
		isNextLoading = false;
	}

	/// <summary>
	/// Both chart helpers do nothing while no memory detail window is assigned.
	/// </summary>
	private void chartViewStop() {
		if (memoryDetail != null) {
			memoryDetail.memoryStatus.getChart().progressStop();
		}
	}
	private void chartViewStart() {
		if(memoryDetail != null){
			memoryDetail.memoryStatus.getChart().progressStart();
		}
	}

	public void eventlongTapCharaList(CharacterIcon charaIcon){
		// Sets isChanging before leaving for the profile scene; tapBattlePrepFriend ignores taps
		// while this flag is true.
		if (battlePrep != null) {
			battlePrep.isChanging = true;
		}
		ProfileMgr.setUserData (charaIcon.userId);
		changeScene (SurfDef.Scene.SCENE_PROFILE);
	}

	/// <summary>
	/// Goes back one window level. For example, from BATTLE_PREP_FRIEND it returns to
	/// BATTLE_ENEMY_LIST and keeps the enemy list open, while from BATTLE_ENEMY_LIST it closes the
	/// list, slides the top back and returns to TOP.
	/// </summary>
	public void backKey(){
		switch (nowSceneType) {
		case ConventionDef.SceneType.TOP:
			changeScene (SurfDef.Scene.SCENE_HOME);
			break;
		case ConventionDef.SceneType.CONVENTION_REWARD:
			rewardList.backWindow();
			nowSceneType = ConventionDef.SceneType.TOP;
			break;
		case ConventionDef.SceneType.CONVENTION_RANKING:
			conventionTopTween.PlayReverse();
			rankingWindow.closeWindow();
			nowSceneType = ConventionDef.SceneType.TOP;
			break;
		case ConventionDef.SceneType.BATTLE_ENEMY_LIST:
			conventionTopTween.PlayReverse();
			battleCharaList.backWindow();
			battleCharaList.backBattleConfirmWindow();
			nowSceneType = ConventionDef.SceneType.TOP;
			break;
		case ConventionDef.SceneType.BATTLE_PREP_FRIEND:
			nowSceneType = ConventionDef.SceneType.BATTLE_ENEMY_LIST;
			battleCharaList.backBattleConfirmWindow();
			battlePrep.closeWindow();
			break;
		case ConventionDef.SceneType.BATTLE_PREP_TEAM:
			// With a pending restart battle, the friend list was skipped because RetryOKBtn goes
			// straight to team selection. So back closes every battle window and returns to TOP
			// instead of to the friend list.
			if (AppMgr.conventionRestartBattleID > 0) {
					battleCharaList.backWindow();
					battleCharaList.backBattleConfirmWindow();
					battlePrep.closeWindow();
					nowSceneType = ConventionDef.SceneType.TOP;
			}else {
					nowSceneType = ConventionDef.SceneType.BATTLE_PREP_FRIEND;
			}
			battlePrep.backTeam();
			break;
		case ConventionDef.SceneType.MEMORY_DATEIL:
			// Closing memory detail returns to the reward list scene type and restarts the banner
			// auto move.
			if(memoryDetail != null){
				memoryDetail.closeWindow();
			}
			header.collideEnableAll(false, false);
			nowSceneType = ConventionDef.SceneType.CONVENTION_REWARD;
			bannerList.startBannerAutoMove();
			break;
		case ConventionDef.SceneType.PRESENT_BOX:
			// Restores the saved scene and the explanatory text saved by pushPresentBoxBtn. The
			// early return keeps the table text at the end of the method from replacing it.
			nowSceneType = preSceneType;
			header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
			header.setExplanatory(header.preExplanatoryText);
			return;
		}
		header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	public void tapBtn(){
		// Dispatch uses the GameObject name of the button that raised the click. A renamed button
		// falls through to the default branch, which only logs an error.
		switch (UIButton.current.name) {
			
		case "BattleBtn":
			// Requests the list when nothing is cached or a restart battle is pending. For
			// example, a cached list with conventionRestartBattleID 0 opens at once, while an ID
			// of 5 forces a new request.
			if(battleListJson.Count <= 0 || AppMgr.conventionRestartBattleID != 0){
				openCircleLoading();
				webClient = WebClient.GetComponent();
				var battleListParam = new WWWForm();
				battleListParam.AddField("champion_id", AppMgr.conventionID);
				webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "champion/data/battlelist", webCallBackConventionBattleList, battleListParam);
				return;
			}
			battleCharaList.openWindow();
			conventionTopTween.PlayForward();
			nowSceneType = ConventionDef.SceneType.BATTLE_ENEMY_LIST;
			header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
			header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
			break;
		case "RewardBtn":
			// Reward and ranking lists are fetched once; after their rows exist, the window
			// reopens from the existing children.
			if(rewardList.rewardListTable.transform.childCount > 0){
				rewardList.openWindow();
				nowSceneType = ConventionDef.SceneType.CONVENTION_REWARD;
				header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
				header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
				return;
			}
			openCircleLoading();
			webClient = WebClient.GetComponent();
			var rewardParam = new WWWForm();
			rewardParam.AddField("champion_id", AppMgr.conventionID);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "champion/data/getreward", webCallBackConventionRewardList, rewardParam);
			break;
		case "RankingBtn":
			if (rankingWindow.grid.transform.childCount > 0) {
				conventionTopTween.PlayForward();
				rankingWindow.openWindow();
				nowSceneType = ConventionDef.SceneType.CONVENTION_RANKING;
				header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
				header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
				return;
			}
			openCircleLoading();
			webClient = WebClient.GetComponent();
			var rankingParam = new WWWForm();
			rankingParam.AddField("champion_id", AppMgr.conventionID);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "champion/data/getranking", webCallBackConventionRankingList, rankingParam);
			break;
		case "DetailJoinPointPlusBtn":
			// Collision is switched before the popup opens, and
			// ConventionPointPlusWindow.activeOff switches it back when the popup closes.
			header.collideEnableAll(true, true);
			footer.collideEnable(true);
			pointPlusPopup.openWindow();
			break;

		//自動リトライ
		case "RetryOKBtn":
			// OK resumes the interrupted battle: it builds the team window from
			// AppMgr.teamDataList and goes straight to team selection with no friend chosen
			// (null).
			EventDelegate.Set(retryTweenScale.onFinished, retryWindowActiveOff);
			retryTweenScale.PlayReverse();
			battlePrep.createTeamWindow(AppMgr.teamDataList);
			tapBattlePrepFriend(null);
			break;
		case "RetryCancelBtn":
			// Cancel builds the enemy list from the cached response, clears the restart ID and
			// asks the server to retire the battle; callBackRetire then refreshes the join points.
			createBattleList();
			AppMgr.conventionRestartBattleID = 0;
			EventDelegate.Set(retryTweenScale.onFinished, retryWindowActiveOff);
			retryTweenScale.PlayReverse();
			var cancelRetryParam = new WWWForm();
			cancelRetryParam.AddField("champion_id", AppMgr.conventionID);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "champion/battleresult/retire", callBackRetire, cancelRetryParam);
			break;
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name=" + UIButton.current.name);
			break;
		}
	}

	/// <summary>
	/// リトライしないボタンのコールバック
	/// </summary>
	/// <param name="text"></param>
	private void callBackRetire(string text) {
		IDictionary json;
		json = Json.Deserialize(text) as IDictionary;
		// Copies the server's point count and recovery time into AppMgr, then animates the gauge
		// from its current fill to the new count.
		AppMgr.userData.championPoint = Convert.ToInt32 (json ["ticket_now"]);
		AppMgr.conventionPointRecoverTime = Convert.ToDateTime(json["ticket_date"]);

		conventionTop.joinPointHaveCount.text = AppMgr.userData.championPoint + "/" + ConventionDef.POINT_MAX;
		conventionTop.joinPointRecoveryTimeLabel.gameObject.SetActive(false);
		float nowValue = conventionTop.joinPointGaugeBar.getProgressValue();
		// Gauge values are in hundredths of a point. With POINT_MAX 5 and a gauge at 0.4,
		// nowPointPercent is 0.4*100*5 = 200 (two points), and a new count of 3 gives a target of
		// 300 out of 500.
		int nowPointPercent = (int)(nowValue * 100f * ConventionDef.POINT_MAX);
		int maxPointPercent = AppMgr.userData.championPoint * 100;
		int maxNum = ConventionDef.POINT_MAX * 100;
		conventionTop.joinPointGaugeBar.valueUpdateStart(0f, TrainingDef.PROGRESS_BAR_TIME, nowPointPercent, maxPointPercent, maxNum, 0);
	}

	/// <summary>
	/// Hooked to the retry tween's finish only for the reverse play.
	/// webCallBackConventionBattleList removes it before playing forward, so the panel is not
	/// hidden at the end of the opening animation.
	/// </summary>
	private void retryWindowActiveOff(){
		retryPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// 対戦相手の一覧表示
	/// </summary>
	/// <param name="text">Text.</param>
	private void webCallBackConventionBattleList(string text) {
		battleListJson = Json.Deserialize(text) as IDictionary;
		// Reset first, so a response without restart_battle_id clears any earlier pending restart.
		AppMgr.conventionRestartBattleID = 0;
		if (battleListJson.Contains ("restart_battle_id")) {
			AppMgr.conventionRestartBattleID = Convert.ToInt32(battleListJson ["restart_battle_id"]);
		}
		if (AppMgr.conventionRestartBattleID > 0) {
			hideCircleLoading();
			// Zero scale plus a reset tween makes the panel grow from nothing each time it
			// appears.
			retryTweenScale.gameObject.transform.localScale = Vector3.zero;
			retryContextLabel.text = ConventionDef.BATTLE_RESUTART_CONTENT_TEXT;
			retryPanel.gameObject.SetActive (true);
			EventDelegate.Remove(retryTweenScale.onFinished, retryWindowActiveOff);
			retryTweenScale.ResetToBeginning();
			retryTweenScale.PlayForward();
			// The retry OK branch calls into battlePrep, so it is created here if it does not
			// exist yet.
			if (battlePrep == null) {
				battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
			}

		}else {
			createBattleList();
		}
	}

	private void createBattleList() {
		// Instantiates one detail per enemy_list entry. Entries that battleCharaList.addChara
		// rejects are destroyed at once; accepted ones get an active confirm button that calls
		// tapCharaData.
		foreach (IDictionary json in (IList)battleListJson ["enemy_list"]) {
			string path = "Prefab/League/CharaDetail";
			var chara = Instantiate(Resources.Load<LeagueCharaDetail>(path)) as LeagueCharaDetail;
			chara.setIconData(json, true);
			if (battleCharaList.addChara(chara)) {
				//攻略ボタンに攻略情報を入れていく
				if (chara.battleConfirmBtn != null) {
					chara.battleConfirmBtn.SetActive(true);
				}
				var button = chara.transform.FindChild("BattleConfirmBtn").GetComponent<UIButton>();
				button.onClick.Add(new EventDelegate(this, "tapCharaData"));
				// Binds this chara as tapCharaData's argument through the first parameter of the
				// button's first onClick delegate.
				EventDelegate.Parameter paramBtn = button.onClick[0].parameters[0];
				paramBtn.obj = chara;
			} else {
				Destroy(chara.gameObject);
			}
		}
		hideCircleLoading();
		battleCharaList.openWindow();
		conventionTopTween.PlayForward();
		nowSceneType = ConventionDef.SceneType.BATTLE_ENEMY_LIST;
		header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	/// <summary>
	/// 攻略するときに押すボタンのタップ処理
	/// </summary>
	/// <param name="charaDetail">Chara detail.</param>
	public void tapCharaData(LeagueCharaDetail charaDetail){
		switch (UIButton.current.name) {
		// Only BattleConfirmBtn is handled; it opens the confirmation window for the tapped
		// enemy's detail.
		case "BattleConfirmBtn":
			battleCharaList.openConfirmWindow(charaDetail);
			break;
		default:
			AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name=" + UIButton.current.name);
			break;
		}

	}

	/// <summary>
	/// コンベンション報酬リストのリクエスト
	/// </summary>
	/// <param name="text">Text.</param>
	private void webCallBackConventionRewardList(string text) {
		IDictionary json = Json.Deserialize(text) as IDictionary;
		IList rewardJsonList = (IList) json ["reward_list"];
		// Rows created here let later RewardBtn taps reopen the window without another request.
		rewardList.CreateList(rewardJsonList, true);
		hideCircleLoading();
		rewardList.openWindow();
		nowSceneType = ConventionDef.SceneType.CONVENTION_REWARD;
		header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	/// <summary>
	/// コンベンションランキングのリクエスト
	/// </summary>
	/// <param name="text">Text.</param>
	private void webCallBackConventionRankingList(string text) {
		IDictionary json = Json.Deserialize(text) as IDictionary;
		// Rows created here let later RankingBtn taps reopen the window without another request.
		rankingWindow.createRankingList(json);
		hideCircleLoading();
		conventionTopTween.PlayForward();
		rankingWindow.openWindow();
		nowSceneType = ConventionDef.SceneType.CONVENTION_RANKING;
		header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	/// <summary>
	/// プレゼントボックスボタンのタップ処理
	/// </summary>
	private void pushPresentBoxBtn() {
		// Saves the current explanatory text and scene type so that backKey or
		// presentNoPopupCloseEvent can restore them.
		header.preExplanatoryText = header.explanatoryLabel.text;
		header.presentBox.openWindow();
		preSceneType = nowSceneType;
		nowSceneType = ConventionDef.SceneType.PRESENT_BOX;
		chartViewStop ();
	}

	/// <summary>
	/// プレゼントボックスを開いて中身がない時に自動で閉じるときに呼ばれる
	/// </summary>
	private void presentNoPopupCloseEvent() {
		// Restores the saved scene and restarts the chart. The last setExplanatory call leaves the
		// table text for the restored scene showing.
		nowSceneType = preSceneType;
		header.presentBox.closePresnetWindow();
		header.setExplanatory(header.preExplanatoryText);
		chartViewStart ();
		header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	public void webCallBattleFriendList() {
		if (battlePrep == null) {
			battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
		}
		// Enters friend selection. The supportlist request is made only while no friend list
		// exists; later visits reopen the existing list with the enemy data.
		nowSceneType = ConventionDef.SceneType.BATTLE_PREP_FRIEND;
		if (battlePrep.getFriendListExist()) {
			//フレンド一覧生成済の場合は司令トップの表示のみ行う
			battlePrep.openWindow(battleCharaList.getEnemyData());
		} else {
			openCircleLoading();
			var param = new WWWForm();
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist", openBattlePrep, param);
		}
		header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	/// <summary>
	/// フレンド一覧の表示
	/// </summary>
	/// <param name="text">Text.</param>
	public void openBattlePrep(string text) {
		IDictionary json = Json.Deserialize(text) as IDictionary;
		battlePrep.openWindow(battleCharaList.getEnemyData());
		battlePrep.createFriendWindow((IList)json ["chara_list"]);
		hideCircleLoading();
		// Collider activation runs as a coroutine on this manager after the friend list is built.
		StartCoroutine(battlePrep.activeCollider());
	}

	/// <summary>
	/// フレンド一覧でフレンドアイコンをタップしたとき
	/// </summary>
	/// <param name="obj">Object.</param>
	public void tapBattlePrepFriend(FriendIcon obj) {
		// Ignored while battlePrep.isChanging is set, for example by eventlongTapCharaList.
		if (!battlePrep.isChanging) {
			nowSceneType = ConventionDef.SceneType.BATTLE_PREP_TEAM;
			battlePrep.openTeam();
			// obj is null when this is reached from the RetryOKBtn branch.
			battlePrep.setBattleData(obj, 0, 0, 0, 0, 4, AppMgr.conventionID);
			// Finds the position of the main team in AppMgr.teamDataList. For example, team
			// numbers [3, 7, 9] with mainTeamNo 7 give index 1, and with no match the first page
			// (0) is shown.
			int count = 0;
			int mainTeamIndex = 0;
			foreach(var data in AppMgr.teamDataList) {
				if (data.teamNo == AppMgr.userData.mainTeamNo) {
					mainTeamIndex = count;
				}
				count++;
			}
			battlePrep.setPage(mainTeamIndex);
			header.startBackKey(ConventionDef.TITLE_TXT[(int)nowSceneType]);
			header.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)nowSceneType]);
		}
	}
}
