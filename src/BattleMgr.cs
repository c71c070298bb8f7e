/*
 * Runs a volleyball match scene from the start request to the result screen. Start hooks up the UI
 * and posts a start request for the current mode. webCallBackInit builds both teams from the
 * reply, queues asset downloads and starts the prologue, and gameStart then moves the match into
 * PLAY. Update switches on the static nowBattlePhase each frame; in PLAY it launches battleStep,
 * which waits and runs oneAction, which runs the oneRally coroutine and then scores through
 * pointUpTeam, serveMove and setFinishDes. These coroutines coordinate by polling shared flags
 * (isBallAlive, isPointCalc, stepEnable) and the static RallyAction.phase, which is END whenever
 * no touch presentation is running; set breaks pass through SET_TIME and setNextSet, and the
 * RESULT phase calls setResult, whose reply callBackBattleResult shows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Builds on SceneMgr, whose members objNGUIRoot, objSound, objFade and the scene-change methods
/// are used here without being declared in this class. Several fields are static and keep their
/// values across scene loads, so Start and webCallBackInit reset several of them for each new
/// match.
/// </summary>
public class BattleMgr : SceneMgr {

	/********/
	//enum
	/********/
	public BattleDef.SetType nowSetCount = BattleDef.SetType.FIRST;
	/// <summary>
	/// Replaced by battleData.maxSetCount from the start reply. A match ends once a side's set
	/// count exceeds (int)maxSetCount / 2, so if the value casts to 3 a side needs 2 sets, and if
	/// it casts to 5 a side needs 3.
	/// </summary>
	public BattleDef.SetType maxSetCount = BattleDef.SetType.THIRD;

	public BattleMenu		battleMenu;
	public BattleLogInfo	battleLogInfo;
	public LogList			logList;

	/// <summary>
	/// Script text that scriptAnalysisTouchActionPos scans for $ID blocks; it is static and is only
	/// read in this class, not assigned.
	/// </summary>
	public static string scriptTxtLoaderTouchActionPos;
	/// <summary>
	/// Static handles found in Start, reachable through the class without an instance; they are
	/// reassigned each time the scene starts.
	/// </summary>
	public static GameObject effectObj;
	public static Camera	threeDCameraObj;
	public static GameObject battleObjNGUI;
	/// <summary>
	/// Side now serving, MY_TEAM at the start. serveMove switches it on a side-out; its int value
	/// indexes serveBallList and serveBallObj, which assumes MY_TEAM and ENEMY_TEAM cast to 0 and
	/// 1.
	/// </summary>
	public BattleDef.TeamType	ServeTeam;

	/// <summary>
	/// Extra seconds battleStep waits before the next rally. pointUpTeam sets it to the call-out
	/// tween length and setNextSet sets it to 1; battleStep clears it after one use.
	/// </summary>
	private float stopLoopTimer = 0f;

	/**/
	// debug
	/**/
	public UILabel		nowSetCountLabel;

	/// <summary>
	/// Default display names, replaced by battleName and battleSubName from the start reply.
	/// </summary>
	public string 		battleName = "インターハイ予選";
	public string 		battleSubName = "最終ブロック";
	
	/// <summary>
	/// Holds actionCutInFacePositionList, the map that scriptAnalysisTouchActionPos fills and
	/// isActionSprite reads. Found in Start; getTouchAction finds it again if the static reference
	/// is null.
	/// </summary>
	static TouchAction		touchAction;
	/// <summary>
	/// Two serve-ball icons created in Start from serveBallObj[0] and serveBallObj[1], indexed by
	/// (int)TeamType.
	/// </summary>
	public List<ServeBallIcon>		serveBallList = new List<ServeBallIcon>();

	/// <summary>
	/// Side that won the last rally. oneRally writes it on every ending path, and oneAction reads
	/// it to award the point and rotate the serve.
	/// </summary>
	BattleDef.TeamType		nowPointTeam = BattleDef.TeamType.MY_TEAM;

	/// <summary>
	/// True from the start of oneRally until the ball is dead; oneAction waits on it and will not
	/// start a rally while it is set.
	/// </summary>
	bool					isBallAlive = false;
	/// <summary>
	/// True from when oneAction launches a rally until scoring and serve rotation are done, so a
	/// second oneAction leaves at its guard.
	/// </summary>
	bool					isPointCalc = false;
	/// <summary>
	/// Points needed to win the set: 25, or 15 in the fifth set. pointUpTeam raises it by one each
	/// time the score ties at maxPoint − 1 or more.
	/// </summary>
	int						maxPoint = 25;
	/// <summary>
	/// Counts set-point call-outs in the current set; setNextSet clears it.
	/// </summary>
	int 					setCount = 0;
	/// <summary>
	/// Set by battleStep and cleared only at the very end of oneAction; Update starts a new
	/// battleStep only while it is false.
	/// </summary>
	bool					stepEnable = false;

	/// <summary>
	/// Rallies since the last stamina drop; oneAction resets it after each drop.
	/// </summary>
	public int				passRallyNum = 0;

	/// <summary>
	/// Per-set counters of nine ints each, created for the first set in webCallBackInit and for
	/// each following set in setFinishDes.
	/// </summary>
	public Dictionary<BattleDef.SetType, int[]> actionCount = new Dictionary<BattleDef.SetType, int[]>();

	/// <summary>
	/// Bundles loaded for the prologue (leader stands and shouts); gameStart unloads every one of
	/// them.
	/// </summary>
	List<ASSET> assetStartLoadList = new List<ASSET>();

	/// <summary>
	/// Log entries for the rally in progress. Cleared at the start of each oneRally and handed to
	/// the log calls when the rally ends.
	/// </summary>
	List<RallyLogData> logCharaList = new List<RallyLogData>();

	//退避
	public GameObject		playBtn;
	public UIButton			nonAutoBtn; 
	public GameObject		poseFrame;
	public UIButton			speedUpBtn;
	public UIButton			speedDownBtn;
	public UIButton			autoBtn;
	public UIButton			cheerBtn;
	public UIButton			menuBtn;
	public UIButton			timeBtn;
	public GameObject		frontPanel;
	public GameObject		setTimeFrame;

	/// <summary>
	/// Makes setTimeInit run once per break: setTimeInit sets it to true and setNextSet sets it
	/// back to false.
	/// </summary>
	bool					setTimeInitEnable = false;
	/// <summary>
	/// Between-set and timeout window, found in Start. Static, like touchAction.
	/// </summary>
	public static SetTime	setTime;
	public UISprite			courtObject;
	public UIPanel			courtPanel;
	public UIPanel			courtMyPanel;
	public TweenAlpha 		BGGroupTweenAlpha;

	public UIPanel 			serveBallPanel;

	/// <summary>
	/// Every tween on courtObject, collected in Start and replayed by setCourtRotation.
	/// </summary>
	UITweener[]				courtTweenerList;
	public List<TweenRotation> serveBallObj;
	/// <summary>
	/// Tweens on the two rally-result flow sprites plus the filter, collected in Start;
	/// changeFlowAction plays them and hideChangeFlowObj hides their objects.
	/// </summary>
	List<UITweener>			changeFlowTweenList = new List<UITweener> ();

	public TweenAlpha		enemyTeamCourtSelect;

	/// <summary>
	/// When on, battleStep halves the rally wait twice. webCallBackInit resets it to false for each
	/// match, and SpeedUpBtn and SpeedDownBtn toggle it.
	/// </summary>
	public static bool		speedUpEnable = false;
	/// <summary>
	/// When true at the end of a set break, setNextSet opens the new set in POSE_TIME. It is
	/// cleared when the pause buttons resume play and in the RESULT and END phases.
	/// </summary>
	public static bool		isPose = false;

	WebClient				battleWebClient;

	public CheerAction		cheerAction;
	public SupportBondsAction	supportBondsAction;

	/// <summary>
	/// Support skill waiting to run. Update's SUPPORT_BONDS_SKILL branch applies it when memoryData
	/// is set and then replaces it with an empty ReservAction, so each reservation runs once.
	/// </summary>
	public BattleDef.ReservAction reservSupportData;

	public ActionSelect		actionSelect;
	public RallyAction		rallyAction;

	/// <summary>
	/// Tweens and sound for the tension-gauge flash; teamGaugeEffect plays them and returns the
	/// longest duration plus delay.
	/// </summary>
	UITweener[]				teamGaugeEffectTweeners;
	PlaySE					teamGaugeEffectSE;
	public UIPanel			teamGaugePanel;

	public BattleResult		result;
	
	/// <summary>
	/// Success percentage per action type for the player's team. setResult fills it with Add, which
	/// throws on a repeated key, so setResult may run only once per scene; types no one tried end
	/// up as −1.
	/// </summary>
	public Dictionary<BattleDef.ActionType, int> actionPercentList = new Dictionary<BattleDef.ActionType, int>();
	public List<BattleDef.ActionType> actionNoActionList = new List<BattleDef.ActionType>();

	/// <summary>
	/// When true, the next serve may be player-controlled. exciteReadyEnable sets it, and oneRally
	/// clears it through exciteReadyEnable(false) once a controlled serve begins.
	/// </summary>
	public bool			isActionStart = false;
	/// <summary>
	/// Grows by BALL_ACTION_RATE at the start of every rally.
	/// </summary>
	float				ballActionRate = 0f;

	/// <summary>
	/// Both teams are static and created once; webCallBackInit calls battleInit on them for each
	/// match.
	/// </summary>
	public static Team			myTeam = new Team();
	public static Team			enemyTeam = new Team();

	/// <summary>
	/// Seconds left before Update forces gameStart. A negative value means the countdown is off;
	/// exeFadeInEnd starts it at 30.
	/// </summary>
	float timeOutCnt = -1f;

	/// <summary>
	/// Current phase and the last different one. changeBattlePhase keeps previousBattlePhase up to
	/// date so backBattlePhase can step back once.
	/// </summary>
	public static BattleDef.Phase	nowBattlePhase = BattleDef.Phase.START;
	public static BattleDef.Phase	previousBattlePhase = BattleDef.Phase.START;

	/// <summary>
	/// Tweens that setAllTweenStop disabled for a pause; they are replayed and forgotten on resume.
	/// </summary>
	private List<UITweener>		allTweenList = new List<UITweener>();
	/// <summary>
	/// Static, so Start clears it for each battle.
	/// </summary>
	public static Dictionary<int, int>	rresidualCountList = new Dictionary<int, int>();

	/// <summary>
	/// Time since the last crowd sound; playBashSE plays one when it passes 0.4s.
	/// </summary>
	float				randamBashSETimer = 0f;

	public TweenScale	tweenThunder;
	/// <summary>
	/// Match mode chosen in Start from the battle data: EVENT, NORMAL, FRIEND or LEAGUE, while the
	/// tournament branch keeps the NORMAL default. EVENT changes the net-touch handling in oneRally
	/// and the line-out rate in getNetResult.
	/// </summary>
	BattleDef.BattleType	battleType = BattleDef.BattleType.NORMAL;

	/// <summary>
	/// One hidden landing-effect instance per ActionResultBallPrefabType below NULL, built by
	/// createDummyPrefabCoroutine.
	/// </summary>
	public Dictionary<BattleDef.ActionResultBallPrefabType, MiniGameResult> dummyMiniGameResultList = new Dictionary<BattleDef.ActionResultBallPrefabType, MiniGameResult> ();

	private ASSET			voiceAsset = new ASSET();
	/// <summary>
	/// Instance of the loaded voice bundle; playVoice treats a non-null value as a voice that is
	/// still loaded.
	/// </summary>
	private VoiceList		voiceList;
	/// <summary>
	/// Queues and downloads battle assets. Created in webCallBackInit only after the tutorial is
	/// cleared, and used by waitStartFadeCoroutine under the same check.
	/// </summary>
	private TipsMgr			tipsMgr;

	/// <summary>
	/// Index of the next ENEMY_SUPPORT_BUFF_POINT threshold; setFinishDes resets it to 0 for the
	/// next set.
	/// </summary>
	int						isEnemyBuffCount = 0;

	/// <summary>
	/// Count of points the serving side has won while holding serve. serveMove adds one for each
	/// such point and resets it on a side-out; in EVENT matches getNetResult raises the line-out
	/// rate with it.
	/// </summary>
	int 					breakCount = 0;

	public GameObject		exciteReadyObj;
	UITweener[]				exciteReadyTweenList;
	/// <summary>
	/// Time oneAction still waits for the excite-ready animation; exciteReadyEnable raises it to
	/// the longest one-shot tween.
	/// </summary>
	private float			exciteReadyWaitTimer = 0;

	public UIPanel			autoModeObj;

	public GameObject		guerrillaObj;
	public EventData.GuerrillaData		guerrillaData;

	/// <summary>
	/// Deck bonus found for the latest action. actionRun skips any action equal to its sub-skill
	/// type, and looks up a new bonus only when none is held or the action is neither its main nor
	/// its sub skill.
	/// </summary>
	DeckBonusData			deckBonusData = new DeckBonusData();
	public DeckBonus		deckBonus;

	/// <summary>
	/// Hidden instances made by createDummyPrefabCoroutine, one prefab per frame.
	/// </summary>
	public MiniGameBall 	dummyBall;
	public CharaCutIn 		dummyCutIn;
	public TouchActionGauge dummyGauge;
	public LogBallAction 	dummyBallAction;
	public BigLog 			dummyBigLog;
	public MiniGameSkill	dummySkill;
	public MiniGameSkill	dummySkillSupport;
	public MiniGameBond		dummyBond;
	public MiniGameBond		dummyBondSupport;
	public CutInFriend		dummyCutInFriend;

	/// <summary>
	/// When true at the end of a rally, LogAction.winTeam decides the scoring side and serveMove
	/// doubles the tension gain; oneRally and serveMove both reset it to false.
	/// </summary>
	bool					isLogAction = false;

	/// <summary>
	/// The POSITION1 player before the first pinch-server swap, kept so changePinchServe can put
	/// them back when no pinch server is left.
	/// </summary>
	public Character		originalServeChara = null;
	public UILabel			retirePopupLabel;
	/// <summary>
	/// Stand position of the last pinch server found; the searches only look at positions after it.
	/// </summary>
	public BattleDef.StandCharaPosType nowSearchPichServePos;

	protected override IEnumerator exeFadeInEnd()
	{
		// A fallback: if the prologue has not started the game within 30 seconds of fade-in,
		// Update calls gameStart.
		timeOutCnt = 30.0f;
		yield return 0;
	}

	/// <summary>
	/// Wires scene objects and menu buttons, starts caching presentation prefabs and sends the
	/// start request for the current mode. The rest of the match setup waits for the reply in
	/// webCallBackInit, which builds the teams and starts the prologue.
	/// </summary>
	protected override void Start(){

		base.Start ();

		// The phase fields are static and keep the last battle's values, so the match is put back
		// to START; if it is already START, previousBattlePhase keeps its old value.
		changeBattlePhase (BattleDef.Phase.START);

		// Touch and log actions start on; AutoBtn turns both off.
		BattleDef.TOUCH_ACTION_ENABLE = true;
		BattleDef.LOG_ACTION_ENABLE = true;
		
		// END is the idle rally phase that oneAction, Update and the result rolls check for.
		RallyAction.phase = RallyAction.RallyPhase.END;

		effectObj = GameObject.Find ("Effect").gameObject;
		threeDCameraObj = GameObject.Find ("3DCamera").GetComponent<Camera> ();
		
		// Must be found before the lookups below, which all search under it.
		battleObjNGUI = objNGUIRoot.transform.FindChild ("BattleObjectNGUI").gameObject;
		
		touchAction = battleObjNGUI.transform.FindChild ("CourtPanel/TouchActionObject").GetComponent<TouchAction> ();
		setTime = battleObjNGUI.transform.FindChild ("SetTimePanel").GetComponent<SetTime>();

		courtTweenerList = courtObject.GetComponents<UITweener> ();
		cheerAction.setMgr (this);
		supportBondsAction.setMgr (this);

		this.actionSelect.gameObject.SetActive (true);

		this.teamGaugeEffectTweeners = battleObjNGUI.transform.FindChild ("Scoreboard/TensionSliderEffect").GetComponents<UITweener> ();
		this.teamGaugeEffectSE = battleObjNGUI.transform.FindChild ("Scoreboard/TensionSliderEffect").GetComponent<PlaySE> ();

		rresidualCountList.Clear ();
		CharacterBattleIcon.stmAlertUpdateFlag = false;

		// Gathers every tween on both flow sprites, plus the filter below, into
		// changeFlowTweenList. Reading tween[0] requires FlowSplite_01 to carry at least one
		// UITweener.
		UITweener[] tween = battleObjNGUI.transform.FindChild ("RallyResultFlow/FlowSplite_01").GetComponents<UITweener> ();
		UITweener longest;
		longest = tween[0];
		for (int num = 0; num < tween.Length; num++) { 
			if(tween[num].duration+tween[num].delay > longest.duration+longest.delay){
				longest = tween[num];
			}
			changeFlowTweenList.Add(tween[num]);
		}
		tween = battleObjNGUI.transform.FindChild ("RallyResultFlow/FlowSplite_02").GetComponents<UITweener> ();
		for (int num = 0; num < tween.Length; num++) { 
			if(tween[num].duration+tween[num].delay > longest.duration+longest.delay){
				longest = tween[num];
			}
			changeFlowTweenList.Add(tween[num]);
		}
		changeFlowTweenList.Add(battleObjNGUI.transform.FindChild ("RallyResultFlow/Filter").GetComponent<UITweener> ());
		
		UIButton poseLogBtn;
		UIButton poseLogCloseBtn;
		UIButton retireOKBtn;
		UILabel retireLabel;
		
		// All three buttons go to tapBtn, which tells them apart by UIButton.current.name;
		// poseLogCloseBtn is reused for the log window's close button.
		poseLogBtn = battleMenu.transform.FindChild ("Window/PoseWindow/LogBtn").GetComponent<UIButton> ();
		EventDelegate.Add (poseLogBtn.onClick, this.tapBtn);
		poseLogCloseBtn = battleMenu.transform.FindChild ("Window/PoseWindow/PoseCloseBtn").GetComponent<UIButton> ();
		EventDelegate.Add (poseLogCloseBtn.onClick, this.tapBtn);
		poseLogCloseBtn = battleMenu.transform.FindChild ("Window/LogWindow/LogCloseBtn").GetComponent<UIButton> ();
		EventDelegate.Add (poseLogCloseBtn.onClick, this.tapBtn);
		
		// The retire window's OK button calls retire directly rather than going through tapBtn.
		retireOKBtn =  battleMenu.transform.FindChild ("Window/RetireWindow/RetireOKBtn").GetComponent<UIButton> ();
		EventDelegate.Add (retireOKBtn.onClick, this.retire);
		
		retireLabel = battleMenu.transform.FindChild ("Window/RetireWindow/ExplanatoryLabel").GetComponent<UILabel> ();
		// Training and league each get their own retire text; any other previous scene gets the
		// friend-battle text.
		if (SceneMgr.previousScene == SurfDef.Scene.SCENE_TRAINING) {
			retireLabel.text = BattleDef.RETIRE_TEXT_TRAINING;
		} else if (SceneMgr.previousScene == SurfDef.Scene.SCENE_LEAGUE) {
			retireLabel.text = BattleDef.RETIRE_TEXT_LEAGUE;
		} else {
			retireLabel.text = BattleDef.RETIRE_TEXT_FRIEND_BATTLE;
		}
		
		//動的に生成されるMiniGame系Prefab（キャッシュ）の生成
		StartCoroutine(createDummyPrefabCoroutine());
		
		// Icons are added in the order 0 then 1, matching the (int)TeamType indexing; both are
		// then hidden until a rally starts.
		this.ServeTeam = BattleDef.TeamType.MY_TEAM;
		this.serveBallList.Add (ServeBallIcon.createInstance (this.serveBallObj [0].transform));
		this.serveBallList.Add (ServeBallIcon.createInstance (this.serveBallObj [1].transform));
		this.serveBallList [(int)ServeTeam].gameObject.SetActive (false);
		this.serveBallList [(int)ballPosTeamChange(ServeTeam)].gameObject.SetActive (false);
		
		this.logList.Init ();
		this.logList.newSetBetweenLog (BattleDef.SetType.FIRST);
		// Added at run time; setFinishDes stores each set's points and rally log in it.
		this.battleLogInfo = this.gameObject.AddComponent<BattleLogInfo> ();
		
		this.battleWebClient = WebClient.GetComponent ();
		
		// friend_id and deck_id are sent in every mode. The first non-zero ID, checked in the
		// order event, area, friend, tournament, picks the endpoint; with none set it is a league
		// match, whose reply goes through webCallBackLeagueInit first.
		WWWForm form = new WWWForm ();
		form.AddField ("friend_id", AppMgr.battleData.cheerPlayerData.id);
		form.AddField ("deck_id", AppMgr.userData.mainTeamNo);
		if (AppMgr.battleData.nowEventID != 0) {
			battleType = BattleDef.BattleType.EVENT;
			form.AddField ("event_id", AppMgr.eventTrainingDataList [AppMgr.nowSelectedEventId].eventID);
			form.AddField ("training_id", AppMgr.battleData.nowEventID);
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "battle/start", this.webCallBackInit, form);

		} else if (AppMgr.battleData.nowAreaID != 0) {
			battleType = BattleDef.BattleType.NORMAL;
			form.AddField ("training_id", AppMgr.battleData.trainingData.trainingID);
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "battle/start", this.webCallBackInit, form);
			
		} else if (AppMgr.battleData.friendBattleID != 0) {
			battleType = BattleDef.BattleType.FRIEND;
			form.AddField ("battle_user_id", AppMgr.battleData.friendBattleID);
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "friend/battlestart", this.webCallBackInit, form);

		} else if (AppMgr.battleData.conventionBattleID != 0) {
			// Tournament matches clear the selected event ID and keep battleType at its NORMAL
			// default.
			AppMgr.nowSelectedEventId = 0;
			retirePopupLabel.text = ConventionDef.BATTLE_RETIRE_TEXT;
			form.AddField ("champion_id", AppMgr.conventionID);
			form.AddField ("battle_user_id", AppMgr.conventionEnemyID);
			// A restart ID is sent only when it is positive.
			if (AppMgr.conventionRestartBattleID > 0) {
				form.AddField ("restart_battle_id", AppMgr.conventionRestartBattleID);
			}
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "champion/battlestart", this.webCallBackInit, form);

		} else {
			battleType = BattleDef.BattleType.LEAGUE;
			form.AddField ("battle_user_id", AppMgr.leagueEnemyUserID);
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "league/battlestart", this.webCallBackLeagueInit, form);
		}

		// Must be filled before exciteReadyEnable(true) runs, since that loops over this list.
		exciteReadyTweenList = exciteReadyObj.GetComponentsInChildren<UITweener> ();
	}

	//1フレームに1つずつ実行しなければNGUIがクエリ文のおかしさに気づかないっぽい
	//1個作るごとに1フレームずつ待つようにしておいた方がいいかも
	IEnumerator createDummyPrefabCoroutine()
	{
		//コートを囲っている線ゲージ演出のPrefab
		dummyGauge = TouchActionGauge.createTouchActionGauge(objNGUIRoot.transform);
		// dummyGauge stays active here; waitStartFadeCoroutine deactivates it once the prologue is
		// prepared, so that routine needs this line to have run first.
		yield return new WaitForEndOfFrame ();
		
		//ボールアクション演出のPrefab
		dummyBall = MiniGameBall.createMiniGameBall(objNGUIRoot.transform);
		dummyBall.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();

		//カットインのPrefab
		dummyCutIn = CharaCutIn.createInstance(objNGUIRoot.transform);
		dummyCutIn.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();
		
		//ログのボールアクション演出のPrefab
		dummyBallAction = LogBallAction.createMiniGameBall(objNGUIRoot.transform);
		dummyBallAction.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();
		
		//ボールの着弾Prefab
		BattleDef.ActionResultBallPrefabType type = BattleDef.ActionResultBallPrefabType.In01;
		// One hidden instance per enum value from In01 up to, but not including, NULL, one frame
		// apart. Add would throw if this coroutine ran a second time.
		while(type < BattleDef.ActionResultBallPrefabType.NULL)
		{
			MiniGameResult prefab  = MiniGameResult.createInstance(objNGUIRoot.transform,type);
			prefab.gameObject.SetActive(false);
			dummyMiniGameResultList.Add(type,prefab);
			yield return new WaitForEndOfFrame ();
			type++;
		}
		
		//スパイクのときなどに出てくるアレ
		dummyBigLog = BigLog.createInstance(objNGUIRoot.transform);
		// The big log is hidden by scaling it to zero rather than by deactivating it.
		dummyBigLog.transform.localScale = Vector3.zero;
		yield return new WaitForEndOfFrame ();
		
		//スキル演出Prefab
		dummySkill = MiniGameSkill.createMiniGameSkill(objNGUIRoot.transform,false);
		dummySkill.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();
		dummySkillSupport = MiniGameSkill.createMiniGameSkill(objNGUIRoot.transform,true);
		dummySkillSupport.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();
		
		//ボンズスキルPrefab
		dummyBond = MiniGameBond.createMiniGameBond(objNGUIRoot.transform,false);
		// Unlike the other prefabs, this one is deactivated only after the frame wait.
		yield return new WaitForEndOfFrame ();
		dummyBond.gameObject.SetActive(false);

		dummyBondSupport = MiniGameBond.createMiniGameBond(objNGUIRoot.transform,true);
		dummyBondSupport.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		
		//フレンド登録カットインPrefab
		dummyCutInFriend = CutInFriend.createCutInFriend(objNGUIRoot.transform);
		dummyCutInFriend.gameObject.SetActive(false);
		yield return 0;
	}

	/// <summary>
	/// Per-frame phase handler. Before the switch it runs the start timeout, then returns early
	/// while a log action plays (except in the support-skill phase) or while an error message is
	/// open.
	/// </summary>
	void Update(){
		// Counts down only while positive and fires at most once, because after reaching zero the
		// outer check fails. Example: set to 30 at fade-in end; if the phase is still START when
		// it reaches 0, gameStart runs.
		if (0 < timeOutCnt)
		{
			timeOutCnt-= Time.deltaTime;
			if (timeOutCnt <= 0 && nowBattlePhase == BattleDef.Phase.START)
			{
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "***** Battle Start TIMEOUT *****");
				gameStart();
			}
		}
		// Logic freezes while a log action plays. The support-skill phase is let through so a
		// reserved skill can still run.
		if (logList.getIsLogAction () && nowBattlePhase != BattleDef.Phase.SUPPORT_BONDS_SKILL)
			return;

		//エラーメッセージが出ているときは停止しておく
		if(AppMgr.error_msg_enable)
		{
			return;
		}
		switch(nowBattlePhase)
		{
			case BattleDef.Phase.START:
				//目で見るチュートリアル用
				//画面サイズが狭く表示領域が固定だと表示領域の左右の方がうまく隠れないのでこんなコードをいれてある
				if (UIRoot.list.Count > 0 && UIRoot.list [0].fitWidth)
				{
					if(BGTexture != null)
						BGTexture.gameObject.transform.localScale = new Vector3(1.3f,1.3f,1f);
				}
			break;
			case BattleDef.Phase.PLAY:
				// battleStep sets stepEnable before its first yield, so at most one step starts
				// per frame and no second one starts until oneAction finishes.
				if(stepEnable == false){
					if(RallyAction.phase == RallyAction.RallyPhase.END){
						StartCoroutine (battleStep());
					}
				}
				// The crowd sound runs whenever no presentation plays, even while a step is
				// waiting.
				if(RallyAction.phase == RallyAction.RallyPhase.END){
					playBashSE ();
				}
			break;
			// Runs every frame of a set break: it removes any big cut-in, waits for moving logs,
			// then opens the break screen once through setTimeInit.
			case BattleDef.Phase.SET_TIME:
				if (TutorialMgr.Instance.SetPass (TutorialDef.SUB_TUTORIAL_TYPE.LEAGUE2)) {
					SubTutorial.Play(TutorialDef.SERIF_CAT.BATTLE_SET,this,20,null);
				}
				//カットインが動いていたら削除する
				if(logList.getLogListBig().getNowLog()){
					logList.getLogListBig().deleteLog();
				}
				this.autoModeObj.depth = 5;
				if(logList.getIsLogMoving () == true){
					return;
				}
				setTimeInit();
			break;
			// During a timeout both serve icons are forced hidden every frame.
			case BattleDef.Phase.TIME:
					for(int num=0;num<serveBallList.Count;num++){
						serveBallList[num].gameObject.SetActive (false);
					}
				//カットインが動いていたら削除する
				if(logList.getLogListBig().getNowLog()){
					logList.getLogListBig().deleteLog();
				}
			break;
			// Resumes paused tweens, waits for logs, then reports the result. setResult moves the
			// phase to END, so this branch reaches setResult once.
			case BattleDef.Phase.RESULT:
				setAllTweenStop (false);
				if(logList.getIsLogMoving () == true){
					return;
				}
				setResult();
				isPose = false;
				poseFrame.SetActive (false);
			break;
			case BattleDef.Phase.CHEER:
			break;
			case BattleDef.Phase.SUPPORT_BONDS_SKILL:
			if (reservSupportData.memoryData != null) {
				supportBondsAction.setSupportData (reservSupportData);
				// A support skill used in play or pause counts against the player's support uses.
				// One used between sets or in a timeout disables the support button instead.
				if (previousBattlePhase == BattleDef.Phase.PLAY || previousBattlePhase == BattleDef.Phase.POSE_TIME) {
					if (reservSupportData.teamType == BattleDef.TeamType.MY_TEAM) {
					supportBondsAction.upUseSupportCount ();
					}
				}
				else if(previousBattlePhase == BattleDef.Phase.SET_TIME ||
				        previousBattlePhase == BattleDef.Phase.TIME){
					setTime.supportBtnEnable(false);
				}
				// Once no support uses remain, the time button is greyed out.
				if(supportBondsAction.getUseSupportCount() <= 0){
					timeBtnEnable(false);
				}
				reservSupportData = new BattleDef.ReservAction();
			}			
			break;
			case BattleDef.Phase.END:
				isPose = false;
				poseFrame.SetActive (false);
			break;
			case BattleDef.Phase.POSE_TIME:
			break;
			case BattleDef.Phase.SET_TOUCH_ACTION:
			break;
			case BattleDef.Phase.TOUCH_ACTION:
			break;
			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[Update] unknown nowBattlePhase" + nowBattlePhase);
			break;
		}
	}

	/// <summary>
	/// Reply handler for league/battlestart. It stores the league join state; if the league is
	/// running it records the league ID and continues with the shared webCallBackInit, otherwise it
	/// loads the League scene. join_state and league_id must be present, since the dictionary
	/// indexer throws for a missing key; a null league_id is skipped.
	/// </summary>
	public void webCallBackLeagueInit(string text)
	{
		System.Collections.Generic.Dictionary<string, object> dic
		= MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string, object>;

		AppMgr.userData.leagueStatus = (LeagueDef.JoinStatus)Convert.ToInt32(dic["join_state"]);

		if (LeagueMgr.isPlaying() == true)
		{
			if (dic["league_id"] != null)
			{
				AppMgr.nowBattleLeagueId = Convert.ToInt32(dic["league_id"]);
			}
			webCallBackInit(text);
		}
		else
		{
			// ここに来るのはありえないはず。
			// 早めに気づいた時のために残しておく
			Application.LoadLevel("League");
			AppMgr.nowScene = SurfDef.Scene.SCENE_LEAGUE;
		}
	}

	/// <summary>
	/// Shared reply handler for every battle-start request. It copies server data into the global
	/// battle state, builds both teams, reads the match settings, queues downloads when the
	/// tutorial is cleared, starts the prologue coroutine and resets the per-match rally state.
	/// enemy_team and battleData must be in the reply; the other keys are optional.
	/// </summary>
	public void webCallBackInit(string text )
	{
		System.Collections.Generic.Dictionary<string, object> dic
		= MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string, object>;
		
		// The cut-in map starts empty, so isActionSprite answers false for every character until
		// entries are added.
		touchAction.actionCutInFacePositionList.Clear ();

		// Ticket count and recovery time are refreshed only when coming from the tournament scene;
		// get_point below is read in every mode when present.
		if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION)
		{
			// リモート情報を設定する
			if(dic.ContainsKey("ticket_now"))
			{
				AppMgr.userData.championPoint = Convert.ToInt32(dic["ticket_now"]);
			}
			if(dic.ContainsKey("ticket_date"))
			{
				AppMgr.conventionPointRecoverTime = Convert.ToDateTime(dic["ticket_date"]);
			}
		}
		if(dic.ContainsKey("get_point"))
		{
			AppMgr.conventionEnemyGetPoint = Convert.ToInt32(dic["get_point"]);
		}
		// Replaces the cheering friend's data with the server copy. Once friend_data is present,
		// every key read from it and from its chara object must exist.
		if(dic.ContainsKey("friend_data")){
			System.Collections.IDictionary opponent_data = ((System.Collections.IDictionary)dic["friend_data"]);
			System.Collections.IDictionary opponentCharaData = (System.Collections.IDictionary)opponent_data["chara"];
			CharaData friendCharaData = new CharaData();
			friendCharaData.userCharaId = Convert.ToInt32(opponentCharaData["user_chara_id"]);
			friendCharaData.masterCharaId = Convert.ToInt32(opponentCharaData["master_chara_id"]);
			friendCharaData.familyName = (string)opponentCharaData["family_name"];
			friendCharaData.firstName = (string)opponentCharaData["first_name"];
			friendCharaData.totalStatus.lv = Convert.ToInt32(opponentCharaData["lv"]);
			friendCharaData.totalStatus.power = Convert.ToInt32(opponentCharaData["pow"]);
			friendCharaData.totalStatus.jump = Convert.ToInt32(opponentCharaData["jmp"]);
			friendCharaData.totalStatus.technique = Convert.ToInt32(opponentCharaData["tec"]);
			friendCharaData.totalStatus.brain = Convert.ToInt32(opponentCharaData["brn"]);
			friendCharaData.totalStatus.speed = Convert.ToInt32(opponentCharaData["spd"]);
			friendCharaData.totalStatus.staminaMax = Convert.ToInt32(opponentCharaData["stm"]);
			friendCharaData.position =   (BattleDef.CharaPos)(Convert.ToInt32(opponentCharaData["position"]));
			friendCharaData.schoolType = Convert.ToInt32(opponentCharaData["school_type"]);
			AppMgr.battleData.cheerPlayerData.friendEnable = Convert.ToBoolean(opponent_data["friend_flag"]);
			AppMgr.battleData.cheerPlayerData.charaData = friendCharaData;
			AppMgr.battleData.cheerPlayerData.id = Convert.ToInt32(opponent_data["user_id"]);
			AppMgr.battleData.cheerPlayerData.name = Convert.ToString(opponent_data["name"]);
			AppMgr.battleData.cheerPlayerData.rank = Convert.ToInt32(opponent_data["rank"]);
			AppMgr.battleData.cheerPlayerData.charaData.position = friendCharaData.position;
			AppMgr.battleData.cheerPlayerData.charaData.schoolType = friendCharaData.schoolType;
			AppMgr.battleData.cheerPlayerData.gashaPoint = Convert.ToInt32(opponent_data["gasha_point"]);
			AppMgr.battleData.cheerPlayerData.login = Convert.ToDateTime(opponent_data["last_login"]);
			AppMgr.battleData.cheerPlayerData.cheerPower = Convert.ToInt32(opponent_data["cheer_power"]);
		}

		//ゲリラ施設
		bool guerrillaEnable = false;
		// guerrillaObj is shown only when the reply carried guerrilla data.
		if(dic.ContainsKey("guerrilla_data")){
			IDictionary guerrilla_data = (IDictionary)dic["guerrilla_data"];
			guerrillaData.setJsonData(guerrilla_data);
			guerrillaEnable = true;
		}
		if(guerrillaObj){
			guerrillaObj.SetActive(guerrillaEnable);
		}

		// The player's team gets no server data here; the enemy is built from enemy_team.
		myTeam.battleInit (this, null, "MyTeam");
		enemyTeam.battleInit (this, (IDictionary)dic["enemy_team"], "EnemyTeam");

		
		speedUpEnable = false;

		
		// Each shout uses the same string as bundle name and asset name. start_type 1 means the
		// player's leader speaks first in the prologue.
		if(dic.ContainsKey("chara_talk_data")){
			IDictionary chara_talk_data = (IDictionary)dic["chara_talk_data"];
			myTeam.leaderShout = (string)chara_talk_data["chara_text"];
			enemyTeam.leaderShout = (string)chara_talk_data["enemy_chara_text"];
			myTeam.leaderShoutAsset = new ASSET();
			myTeam.leaderShoutAsset.bundleName = (string)chara_talk_data["chara_voice"];
			myTeam.leaderShoutAsset.name = (string)chara_talk_data["chara_voice"];
			enemyTeam.leaderShoutAsset = new ASSET();
			enemyTeam.leaderShoutAsset.bundleName = (string)chara_talk_data["enemy_chara_voice"];
			enemyTeam.leaderShoutAsset.name = (string)chara_talk_data["enemy_chara_voice"];
			BattleStartProd.isVoiceStartMyTeam = (Convert.ToInt32(chara_talk_data["start_type"]) == 1) ? true : false;
		}


		// actionSelect was switched on in Start; it is loaded with the player's team here and
		// hidden again.
		this.actionSelect.teamCharaInit (myTeam);
		this.actionSelect.gameObject.SetActive (false);

		// maxSetCount is cast straight from the server's integer.
		IDictionary battledata = (IDictionary)dic["battleData"];
		maxSetCount = (BattleDef.SetType)Convert.ToInt32(battledata["maxSetCount"]);
		battleName = (string)battledata["battleName"];
		battleSubName = (string)battledata["battleSubName"];
		
		// チュートリアル中はダウンロードはエラー防止のためにしない。
		if (TutorialMgr.Instance.isCleared() == true) {
			// Queues assets through TipsMgr and creates tipsMgr on the fade panel; during the
			// tutorial tipsMgr stays null.
			downloadAssetData(myTeam);
			downloadAssetData(enemyTeam);
			// Queues three backgrounds: num 0, 1 and 2 give the suffixes 01, 02 and 03.
			for(int num=0;num<3;num++){
				TipsMgr.setAssetLoadData(AssetBundleDef.BundleNameType.BG, BattleDef.BATTLE_BG_NAME + (num+1).ToString("00"));
			}
			TipsMgr.setAssetLoadData(
				AssetBundleDef.BundleNameType.CHARA_STAND,
				AppMgr.battleData.cheerPlayerData.charaData.masterCharaId.ToString("d3")
				);
			tipsMgr = TipsMgr.cretareInstance(objNGUIRoot.transform.FindChild ("FadePanel").transform);
		}

		// StartCoroutine runs the prologue routine up to its first yield right away, so it reads
		// the leader data set above before this method continues.
		StartCoroutine(waitStartFadeCoroutine());

		logList.setNowSetCount ((int)nowSetCount);
		this.nowSetCountLabel.text = ((int)nowSetCount).ToString();

		// Off by default; non-normal training and tournament matches turn it on, and gameStart
		// then shows excite-ready.
		BattleDef.NON_LOG_ENABLE = false;
		
		// Finds the area holding this training ID. The break leaves only the inner loop, so if the
		// ID appears in several areas the last one found wins; with no trainingData, areaKey stays
		// 0.
		if (AppMgr.preScene == SurfDef.Scene.SCENE_TRAINING) {
			int areaKey = 0;
			foreach (var areaData in AppMgr.trainingDataList) {
				if(AppMgr.battleData.trainingData == null){
					break;
				}
				foreach (var data in areaData.Value.trainingList) {
					if (data.Key == AppMgr.battleData.trainingData.trainingID) {
						areaKey = areaData.Key;
						break;
					}
				}		
			}
			// Event training: the entry is read, marked not new and written back into the
			// dictionary.
			if (AppMgr.battleData.isNormal == false) {
				BattleDef.NON_LOG_ENABLE = true;
				EventTrainingData.EventTrainingMenuInfo eventTrainingMenuInfo = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[AppMgr.battleData.nowEventID];
				eventTrainingMenuInfo.trainingData.isNew = false;
				AppMgr.eventTrainingDataList [AppMgr.nowSelectedEventId].eventTrainingList [AppMgr.battleData.nowEventID] = eventTrainingMenuInfo;
			}
			// Marks the normal training entry not new the same way, when its area key exists.
			if (AppMgr.trainingDataList.ContainsKey (areaKey)) {
				TrainingData.TrainingMenuInfo trainingMenuInfo = AppMgr.trainingDataList [areaKey].trainingList [AppMgr.battleData.trainingData.trainingID];
				trainingMenuInfo.isNew = false;
				AppMgr.trainingDataList [areaKey].trainingList [AppMgr.battleData.trainingData.trainingID] = trainingMenuInfo;
			}
		}

		if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION) {
			BattleDef.NON_LOG_ENABLE = true;
		}
		// Per-match rally setup: team-skill flags go back to 0 and the time button is turned on.
		// The support button is on only if a support slot holds a character.
		rallyAction.createMaxPointCounterEnable();
		rallyAction.teamSkillFlg = 0;
		rallyAction.teamSkillBonusFlg = 0;
		timeBtnEnable (true);
		setTime.supportBtnEnable (getMySupportChara());
		deckBonus.setDeckBonusList ();
		supportBondsAction.resetBetweenSetSupportList (maxSetCount, BattleDef.USE_SUPPORT_BONDS_NUM);
		// Nine counters per set, all zero. setFinishDes creates the next set's array the same way.
		actionCount[nowSetCount] = new int[9] {0,0,0,0,0,0,0,0,0};

		hideCircleLoading();
	}

	/// <summary>
	/// True when any member in a SUPPORT stand slot has a non-zero userCharaId. Slots whose ID is 0
	/// are checked against a fresh CharaData instead of a lookup.
	/// </summary>
	private bool getMySupportChara(){
		bool isSupport = false;
		foreach (var data in myTeam.memberIDList) {
			CharaData charaData = new CharaData ();
			if(data.Value != 0){
				charaData = AppMgr.charaDataList[data.Value];
			}
			if (Character.getStandPosType (data.Key) == BattleDef.CharaPosType.SUPPORT
			    && charaData.userCharaId != 0) {
				isSupport = true;
				break;
			}
		}
		return isSupport;
	}

	/// <summary>
	/// Queues the match assets for each member with a master ID: stand and bonds images, a
	/// touch-action voice unless the position is SP, icon and cut-in for each memory, and a tap
	/// sprite for each action from SERVE to BLOCK that has cut-in data. IDs are zero-padded, so 7
	/// gives "007", and action value 2 gives the name "2_1".
	/// </summary>
	private void downloadAssetData(Team team){
		// キャラ画像、成功率2割の確変など
		foreach (var data in team.members) {
			CharaData charaData = data.Value.charaData;
			if(charaData.masterCharaId == 0){
				continue;
			}
			TipsMgr.setAssetLoadData(
				AssetBundleDef.BundleNameType.CHARA_STAND,
				charaData.masterCharaId.ToString("d3")
				);
			TipsMgr.setAssetLoadData(
				AssetBundleDef.BundleNameType.CHARA_BONDS,
				charaData.masterCharaId.ToString("d3")
				);
			if (charaData.position != BattleDef.CharaPos.SP) {
				TipsMgr.setAssetLoadData(new ASSET(){
						bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaData.masterCharaId.ToString("d3"),
						name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaData.masterCharaId.ToString("d3")
				});
			}

			// サポート能力
			foreach (var memoryID in charaData.MemoryIDList) {
				// Every memory ID must exist in memoryDataList, or the lookup throws.
				MemoryData memoryData = AppMgr.memoryDataList[memoryID];
				TipsMgr.setAssetMemoryIconLoadData(AssetBundleDef.BundleNameType.MEMORY_L,memoryData);
				TipsMgr.setAssetLoadData(
					AssetBundleDef.BundleNameType.MEMORY_CUT,
					memoryData.masterMemoryID.ToString("d5")
					);
			}

			// 行動のタップ演出
			for(BattleDef.ActionType type = BattleDef.ActionType.SERVE ;type <= BattleDef.ActionType.BLOCK ; type++){
				if(isActionSprite(charaData.masterCharaId,type)){
					TipsMgr.setAssetSecondLoadData(
						AssetBundleDef.BundleNameType.CHARA_ACTION,
						charaData.masterCharaId.ToString("d3"),
						((int)type).ToString("0") + "_" + 1
					);
				}
			}
		}
	}
	/// <summary>
	/// Prepares and starts the prologue. It gathers the leader stands and shouts into
	/// assetStartLoadList, downloads queued assets, starts atlas and voice downloads, waits until
	/// no bundle is downloading, then waits for the fade and polls startProd every frame until it
	/// returns true. gameStart is called from elsewhere afterwards, with Update's timeout as the
	/// fallback.
	/// </summary>
	IEnumerator waitStartFadeCoroutine(){
        // ボイスダウンロード指示
		ASSET assetData = new ASSET();
		// The player's leader is matched by userCharaId, the enemy's by the raw member ID, which
		// is also used as the master ID in the bundle name.
		foreach (var charaID in myTeam.memberIDList.Values) {
			CharaData charaData = new CharaData(); 
			if(charaID != 0){
				charaData = AppMgr.charaDataList[charaID];
			}
			if(charaData.masterCharaId == 0){
				continue;
			}
			if(charaData.userCharaId == myTeam.leaderCharaID){
				assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, charaData.masterCharaId.ToString("d3"));
				this.assetStartLoadList.Add(assetData);
				break;
			}
		}
		foreach (var charaID in enemyTeam.memberIDList.Values) {
			if(charaID == 0){
				continue;
			}
			if(charaID == enemyTeam.leaderCharaID){
				assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, charaID.ToString("d3"));
				this.assetStartLoadList.Add(assetData);
				break;
			}
		}
		this.assetStartLoadList.Add (myTeam.leaderShoutAsset);
		this.assetStartLoadList.Add (enemyTeam.leaderShoutAsset);

		// チュートリアル中はテクスチャの読み込みが複雑で動作が不安定になるため、
		// リソースは先に読み込んでおく。
		if (TutorialMgr.Instance.isCleared() == true) {
			yield return StartCoroutine (tipsMgr.downloadAssetData ());
		}
		
		//アトラスのダウンロードを開始
		List<ASSET> atlasAssetList = Utility.packageAtlasData("AtlasColor");
		atlasAssetList.AddRange(Utility.packageAtlasData("AtlasCharaFace"));
		atlasAssetList.AddRange(Utility.packageAtlasData("AtlasCharaBustup"));
		foreach(ASSET asset in atlasAssetList)
		{
			AssetLoader.Instance.Download<UnityEngine.Object>(asset.bundleName, asset.name, null);
		}

		// ここからプロローグアニメーション、演出再生準備

		BattleStartProd prod = this.gameObject.AddComponent<BattleStartProd>();

		// リーダーボイスダウンロード
		AssetLoader.Instance.Download<AudioClip> (myTeam.leaderShoutAsset.bundleName, myTeam.leaderShoutAsset.name,
		                                         delegate(AudioClip temp) {						                                         
		prod.myLeaderClip = temp;
	});
		AssetLoader.Instance.Download<AudioClip> (enemyTeam.leaderShoutAsset.bundleName, enemyTeam.leaderShoutAsset.name,
		                                         delegate(AudioClip temp) {	                                        
		prod.enemyLeaderClip = temp;
		
		});

		yield return new WaitWhile(()=>AssetBundleManager.isDownloading());
		prod.start();

		this.isNextLoading = false;
		this.dummyGauge.gameObject.SetActive(false);

		// フェードがちゃんとされていないとNGUIのParentがおかしくなったやつに
		// 一瞬だけ表示されてしまう。
		while(this.objFade.isFading){
			yield return 0;
		}
		
		// プロローグ開始
		while (!prod.startProd())
		{
			yield return 0;
		}

	}
	
	/// <summary>
	/// Unloads the prologue bundles and puts the match into play. nowBattlePhase is assigned
	/// directly, so previousBattlePhase keeps its old value; after the tutorial, the switch to
	/// CHEER then records PLAY as previous, and cheerTensionUp's backBattlePhase returns to PLAY.
	/// </summary>
	public void gameStart(){

		// The start assets are only needed for the prologue, so their bundles are released once
		// play begins.
		foreach (ASSET asset in assetStartLoadList) {
			AssetBundleManager.UnloadAssetBundle(asset.bundleName);
		}
		Resources.UnloadUnusedAssets ();



		nowBattlePhase = BattleDef.Phase.PLAY;

		if (TutorialMgr.Instance.isCleared()) {
			changeBattlePhase(BattleDef.Phase.CHEER);
			cheerAction.startCheer (AppMgr.battleData.cheerPlayerData.charaData);
		}
		
		if(BattleDef.NON_LOG_ENABLE){
			exciteReadyEnable(true);
		}
		
	}
	
	/// <summary>
	/// Runs one step of the rally loop. stepEnable stays true until oneAction finishes, so Update
	/// starts no second step in the meantime.
	/// </summary>
	IEnumerator battleStep(){
		stepEnable = true;

		// Each speed-up check halves the wait. With speed-up on, both run, so 0.4s becomes 0.1s.
		// With it off, the wait stays 0.4s.
		float rallyTime = 0.4f;
		if(speedUpEnable){
			rallyTime *= 0.5f;
		}
		if(speedUpEnable){
			rallyTime *= 0.5f;
		}
		yield return new WaitForSeconds(rallyTime);
		// stopLoopTimer holds any extra pause set by a deuce, set-point or new-set animation. It
		// is cleared after one use, so later rallies do not wait again.
		yield return new WaitForSeconds(stopLoopTimer);
		stopLoopTimer = 0f;
		
		// If the phase left PLAY during the wait (pause, timeout, support skill), hold here until
		// play resumes. Otherwise a rally could start behind a menu.
		while(nowBattlePhase != BattleDef.Phase.PLAY){
			yield return null;
		}
		// Waits for oneAction to finish, including its early exits, before this step ends.
		yield return StartCoroutine(oneAction ());
	}
	
	/// <summary>
	/// Plays one rally and scores it. Each early exit leaves stepEnable true, because only the end
	/// of this routine clears it.
	/// </summary>
	IEnumerator oneAction(){
		//セットが終わっていたらmatch終了
		if(nowSetCount > maxSetCount){
			yield break;
		}
		//1ラリー終わるまで入って処理しないように
		if(isBallAlive == true){
			yield break;
		}
		//得点チェック終わるまで入って処理しないように
		if(isPointCalc == true){
			yield break;
		}
		//演出終わるまで入って処理しないように
		if(RallyAction.phase != RallyAction.RallyPhase.END){
			yield break;
		}
		//セットが終わっていたらmatch終了
		if(myTeam.nowPoint >= maxPoint || enemyTeam.nowPoint >= maxPoint){
			yield break;
		}
		
		// oneRally runs as its own coroutine. This routine polls isBallAlive and the rally phase
		// to learn when the rally ends.
		StartCoroutine(oneRally());

		// When a stamina-alert refresh is pending, every member's alert is redrawn and cover power
		// is set back to 1.0 before the rally; the flag is then cleared.
		if(CharacterBattleIcon.stmAlertUpdateFlag){
			foreach (Character chara in myTeam.members.Values) {
				if(chara == null)
					continue;
				chara.charaBattleIconScript.setSTMAleartEnable(chara.charaBattleIconScript.staminaAlertTween.gameObject.activeSelf, true);
				chara.setCoverPowerRate(1.0f);
			}
			foreach (Character chara in enemyTeam.members.Values) {
				if(chara == null)
					continue;
				chara.charaBattleIconScript.setSTMAleartEnable(chara.charaBattleIconScript.staminaAlertTween.gameObject.activeSelf, true);
				chara.setCoverPowerRate(1.0f);
			}
		}

		CharacterBattleIcon.stmAlertUpdateFlag = false;
		// Set before waiting, so a second oneAction entering during scoring leaves at the
		// isPointCalc guard.
		isPointCalc = true;
		// Waits for oneRally to mark the ball dead.
		while(isBallAlive != false){
			yield return 0;
		}
		
		// attack側がミスのときはpoint計算終了まで処理しない。
		while(RallyAction.phase != RallyAction.RallyPhase.END){
			yield return 0;
		}
		
		// アクション取得に失敗した場合は何もなかったかのようにして終了する。
		if(RallyAction.phase != RallyAction.RallyPhase.END){
			this.rallyAction.resultCourt(BattleDef.TeamType.MY_TEAM,BattleDef.ActionResultBallPrefabType.NULL,BattleDef.TeamType.NONE,true);
			while(RallyAction.phase != RallyAction.RallyPhase.END){
				yield return 0;
			}
		}

		while(logList.getIsLogAction() == true){
			yield return 0;
		}

		// Copied before scoring because oneRally and its callbacks write nowPointTeam.
		BattleDef.TeamType tmpPointTeam = nowPointTeam;

		if(tmpPointTeam == BattleDef.TeamType.MY_TEAM){
			pointUpTeam(BattleMgr.myTeam,BattleMgr.enemyTeam);
		}else{
			pointUpTeam(BattleMgr.enemyTeam,BattleMgr.myTeam);
		}

		// Stamina drops once every USE_STAMINA_RALLY_NUM rallies, not every rally. The counter
		// goes back to zero after each drop.
		passRallyNum ++;
		if(passRallyNum >= BattleDef.USE_STAMINA_RALLY_NUM){
			BattleMgr.myTeam.updateTeamMemberStamina();
			BattleMgr.enemyTeam.updateTeamMemberStamina();
			this.passRallyNum = 0;
		}
		
		while(BattleMgr.myTeam.isBondsLineViewing() == true || BattleMgr.enemyTeam.isBondsLineViewing() == true){
			yield return 0;
		}
		
		// pointが最大値を超えたらSetを終了する。
		if(setFinishDes() == false){
			serveMove(nowPointTeam);
		}

		isPointCalc = false;

		while(logList.getIsLogMoving() == true){
			yield return 0;
		}
		
		// Holds the next rally until the excite-ready animation set by exciteReadyEnable has
		// played through.
		while (exciteReadyWaitTimer > 0) {
			exciteReadyWaitTimer -= Time.deltaTime;
			yield return 0;
		}

		// Only here may Update start the next step.
		stepEnable = false;
	}

	/// <summary>
	/// Starts the cut-in for one touch and returns true when none could start, including for a null
	/// character. It returns false without a cut-in when the action is the current deck bonus's
	/// sub-skill type. Otherwise a cut-in starts only if the character has a sprite for the action,
	/// with PINCH_SERVE read as SERVE and TWO_ATTACK as TOSS. actionCount is the touch number used
	/// to index ActionOriginal, and actionCount + 1 is read as well, so the table needs an entry
	/// past it.
	/// </summary>
	bool actionRun(BattleDef.TeamType ballTeam, Character character, Character.CharaAction nextCharacter,BattleDef.ActionType action,RallyLogData logData,
	               int actionCount = 0, int preCharaID = 0){
		bool isActionMiss = true;
		
		// data取得
		if(deckBonusData != null &&
		   action == deckBonusData.subSkillActionType){
			return false;
			
		}else{
			BattleDef.ActionType cp_action = action;
			if(action == BattleDef.ActionType.PINCH_SERVE){
				cp_action = BattleDef.ActionType.SERVE;
			}
			if(action == BattleDef.ActionType.TWO_ATTACK){
				cp_action = BattleDef.ActionType.TOSS;
			}
			if(character != null && isActionSprite(character.charaData.masterCharaId,cp_action) == true){
				CharaData nextCharacterData = null;
				BattleDef.ActionType nextActionType = BattleDef.ActionType.NULL;
				if(nextCharacter.character != null){
					nextCharacterData = nextCharacter.character.charaData;
					nextActionType = nextCharacter.actionType;
				}
				bool isComboTarget = false;
				// deckBones取得
				// すでにスペシャルスキルが取得されたときは二度呼ばないようにする
				if(deckBonusData == null || 
				    (deckBonusData != null && 
				      action != deckBonusData.mainSkillActionType &&
				      action != deckBonusData.subSkillActionType)){
					deckBonusData = deckBonus.getDeckBonusData(ballTeam,action,character.charaData,nextCharacterData);
					if(deckBonusData != null &&
					   deckBonusData.bonusID != 0){
						AppMgr.DebugLog(SurfDef.DebugLogType.INFO,"action = " + action + " deckbonus = " + deckBonusData.bonusName);
					}
				}
					
				// The next toucher is a combo target when their action differs from the standard
				// order for the following touch.
				if(action != BattleDef.ActionType.TWO_ATTACK && 
				         nextCharacter.character != null &&
				         BattleDef.ActionOriginal[actionCount+1] != nextCharacter.actionType){
					isComboTarget = true;
				}				

				// Off-order actions get the change-action power rate; a covering receive on touch
				// 1 then sets the cover rate, and because that call runs later it wins.
				if(BattleDef.ActionOriginal[actionCount] != cp_action){
					character.setCoverPowerRate (BattleDef.ACTION_MISS_CHANGE_ACTION_POWER_RATE);
				}
				if(actionCount == 1 && BattleMgr.touchAction.getReceiveCover(character.charaData.userCharaId)){
					character.setCoverPowerRate (BattleDef.ACTION_MISS_COVER_POWER_RATE);
				}
				
				// 演出の実行
				int preCharaIDSpike = 0;
				// Only a spike passes on the previous toucher's master ID.
				if(action == BattleDef.ActionType.SPIKE){
					preCharaIDSpike = preCharaID;
				}
				logData.touchResult = rallyAction.setCharaCutin( 
				                                                 actionCount,
				                                                 ballTeam,
				                                                 action,
				                                                 (int)character.getActionStatus(action),
				                                                 character,
																 nextCharacter.character,
				                                                 isComboTarget,
				                                                 deckBonusData,
				                                                 preCharaIDSpike );
				isActionMiss = false;
			}
		}
		
		return isActionMiss;
	}

	/// <summary>
	/// Simulates one rally: serve, then repeated receive / toss / spike / block exchanges until
	/// isBallAlive is false. nowPointTeam is left holding the team that scored.
	/// </summary>
	IEnumerator oneRally(){
		logCharaList.Clear();


		isBallAlive = true;
		// isServe stays true only for the first receive, so getReceiveResult uses serve strength
		// once per rally.
		bool isServe = true;
		bool isMiss = false;
		bool touchActionEnable = false;
		bool actionMiss = true;
		
		Character receiveChara = null;
		bool isAction = false;

		// Stays NULL unless a block goes out, which sets Out02; it is passed to resultCourt after
		// the loop.
		BattleDef.ActionResultBallPrefabType ballEffectType =  BattleDef.ActionResultBallPrefabType.NULL;
		// judgeColor and actionMissPointTeam default to MY_TEAM and NONE and change only when a
		// receive cut-in fails.
		BattleDef.TeamType actionMissPointTeam = BattleDef.TeamType.NONE;
		
		BattleDef.TeamType judgeColor = BattleDef.TeamType.MY_TEAM;
		
		// Only the serving side's ball icon is shown. Indexing by (int)TeamType assumes MY_TEAM
		// and ENEMY_TEAM cast to 0 and 1, matching the two icons added in Start.
		this.serveBallList [(int)ballPosTeamChange(ServeTeam)].gameObject.SetActive (false);
		this.serveBallList [(int)ServeTeam].resetTween ();
		
		this.ballActionRate += BattleDef.BALL_ACTION_RATE;
		
		// The ball starts on the receiving side.
		BattleDef.TeamType ballTeam = ballPosTeamChange(ServeTeam);
		Character serveCharaData = getTeam (ServeTeam).getServeMem ();
		BattleDef.ActionType serveAction = BattleDef.ActionType.SERVE;
		// receiveChara is always null here, so the first receiver always comes from
		// getReceiveMember.
		if (receiveChara == null) {
			receiveChara = getTeam (ballTeam).getReceiveMember (null, true, false);
		}
		
		if(isActionStart == true){
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO,"**********************");
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO,"TOUCH_ACTION_ENABLE = " + BattleDef.TOUCH_ACTION_ENABLE + "\ntension = " + getTeam(ServeTeam).getTension()+ "\nserveAction = " + isActionSprite(serveCharaData.charaData.masterCharaId,BattleDef.ActionType.SERVE));
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO,"**********************");
		}
		
		// The player may only take over the serve when excite-ready is active, touch actions are
		// on, and the server has a serve cut-in sprite.
		if(isActionStart == true 
		   && BattleDef.TOUCH_ACTION_ENABLE == true
		   && isActionSprite(serveCharaData.charaData.masterCharaId,BattleDef.ActionType.SERVE)){
			
			SceneMgr mgr = AppMgr.getSceneBaseManager();
			mgr.ixheaderEdit(true);
			mgr.ixfooterEdit(true);
			
			// Hands control to the presentation and waits until it leaves START.
			rallyAction.rallyStart(ServeTeam);
			
			exciteReadyEnable(false);
			isAction = true;
			
			while(RallyAction.phase == RallyAction.RallyPhase.START){
				yield return 0;
			}
			// Only the player's side picks a server; the enemy serves with the planned member.
			if(ServeTeam == BattleDef.TeamType.MY_TEAM){
				// キャラ選択を発動
				rallyAction.actionSelectStart(BattleDef.ActionType.SERVE,serveCharaData.charaData,false);
				
				// 操作が終わるまで待つ
				while(RallyAction.phase != RallyAction.RallyPhase.WAIT){
					yield return 0;
				}
				// A non-null choice here means the player picked the pinch server. The serve then
				// comes from whoever stands at POSITION1 once the pinch-serve swap is done.
				RallyAction.ActionData serverCharaActionData = rallyAction.getCharaActionData();
				if(serverCharaActionData.charaData != null){
					serveAction = BattleDef.ActionType.PINCH_SERVE;
					serveCharaData = myTeam.members[BattleDef.StandCharaPosType.POSITION1];
				}
			}
		}
		
		RallyLogData tmpLogDataServe = new RallyLogData();
		tmpLogDataServe.team = ServeTeam;
		tmpLogDataServe.characters.Add(serveCharaData);
		tmpLogDataServe.action = serveAction;

		RallyLogData tmpLogDataReceive = new RallyLogData();
		tmpLogDataReceive.team = ballTeam;
		tmpLogDataReceive.characters.Add(receiveChara);
		tmpLogDataReceive.action = BattleDef.ActionType.RECEIVE;
		
		
		// Rolled before the tutorial and presentation rules below, which may replace it.
		BattleDef.ACTION_RESULT serveResult = this.getServeResult (nowSetCount, serveCharaData);

		// サーブ時のデッキボーナスを取得
		if(serveCharaData != null){
			deckBonusData = deckBonus.getDeckBonusData(ServeTeam,BattleDef.ActionType.SERVE,serveCharaData.charaData,null);
			if(isActionSprite(serveCharaData.charaData.masterCharaId,BattleDef.ActionType.SERVE) == true){
				tmpLogDataServe.touchResult = rallyAction.setCharaCutin(0,ServeTeam,BattleDef.ActionType.SERVE,(int)serveCharaData.getServeStatus(),serveCharaData,null,false,deckBonusData);
				actionMiss = false;
			}
		}
		
		// A missing serve cut-in while a presentation is running counts as a serve fault. The
		// receiving team gets the point, shown as a net ball.
		if(RallyAction.phase != RallyAction.RallyPhase.END && actionMiss == true){
			isBallAlive = false;
			isMiss = true;
			
			tmpLogDataServe.isMiss = true;
			
			this.nowPointTeam = ballTeam;
			this.isBallAlive = false;
			
			this.rallyAction.resultCourt (ServeTeam, BattleDef.ActionResultBallPrefabType.Net, ballTeam, true);
			while(RallyAction.phase != RallyAction.RallyPhase.END){
				yield return 0;
			}
		}
		
		// ダメージ演出の終了を待つ
		while(RallyAction.phase == RallyAction.RallyPhase.CHARA_IN || 
		      RallyAction.phase == RallyAction.RallyPhase.BALL_IN ||
		      RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
			yield return null;
		}

		// cutInは新しいログが追加されていたら動作させない
		while(actionSelect.miniGameSetSceneType != BattleDef.MiniGameSetSceneType.END){
			yield return null;
		}
		
		// Tutorial script. The player's serve always lands, except for fixed net faults at set
		// scores. These forced results make the scripted tutorial play out the same way each time.
		if(TutorialMgr.Instance.isCleared() == false){
			if(getServeTeam() == BattleDef.TeamType.MY_TEAM){
				serveResult = BattleDef.ACTION_RESULT.LINE_IN;
			}
			if (getServeTeam() == BattleDef.TeamType.MY_TEAM && myTeam.nowPoint == 24 && enemyTeam.nowPoint <= 22) {
				// サーブラインMiss演出
				serveResult = BattleDef.ACTION_RESULT.NET;
			} else if (getServeTeam() == BattleDef.TeamType.ENEMY_TEAM && myTeam.nowPoint != 24 && enemyTeam.nowPoint == 22) {
				// サーブラインMiss演出
				serveResult = BattleDef.ACTION_RESULT.NET;
			}
		}
		
		// Event matches with a presentation running ignore serveResult. Range(0,100) gives 0–99,
		// so > 50 holds for 49 of 100 values, and then a net touch plays that keeps the ball
		// alive.
		if(RallyAction.phase != RallyAction.RallyPhase.END && 
		   battleType == BattleDef.BattleType.EVENT)
		{
			// トレーニング、大会は長くなる事が多いのでネットタッチは50％の確率で行わない。
			// 世界観の破壊回避のための暫定対応です。
			if(UnityEngine.Random.Range(0,100) > 50){
				rallyAction.ballNetTouchIn ();
				while(RallyAction.phase == RallyAction.RallyPhase.BALL_IN || 
				      RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
					yield return null;
				}
			}
		}else{
			// Any serve result other than LINE_IN ends the rally at once when no presentation
			// runs. The point and a serve-out log go to the receiving team.
			if (serveResult != BattleDef.ACTION_RESULT.LINE_IN) {
				if(RallyAction.phase == RallyAction.RallyPhase.END){
					this.isBallAlive = false;
					isMiss = true;
					tmpLogDataServe.isMiss = true;
					
					BattleDef.ACTION_RESULT log = BattleDef.ACTION_RESULT.LINE_OUT;
					// ネットタッチ成功演出なら出るログの演出なし
					logCharaList.Add(tmpLogDataServe);
					this.logList.specialSpikeLog (ballTeam, logCharaList, serveCharaData, getTeam(ballTeam).nowPoint + 1, log,false,false);
					this.nowPointTeam = ballTeam;
					this.isBallAlive = false;
					yield break;
				}

				// Reached only while a presentation runs, so the match is not an event here. After
				// the tutorial, a bad serve becomes a shown net miss for 49 of 100 rolls and
				// otherwise a net touch that stays in play; during the tutorial nothing happens
				// here and the rally goes on.
				if(TutorialMgr.Instance.isCleared() == true){
					// トレーニング、大会は拍の長さの関係で50％の確率でネットタッチを行わない。
					if(battleType != BattleDef.BattleType.EVENT
					   && UnityEngine.Random.Range(0,100) > 50){
						this.isBallAlive = false;
						isMiss = true;
						tmpLogDataServe.team = ServeTeam;
						tmpLogDataServe.isMiss = true;

						this.nowPointTeam = ballTeam;
						this.isBallAlive = false;
						
						this.rallyAction.resultCourt (ServeTeam, BattleDef.ActionResultBallPrefabType.Net, ballTeam, true);
						while(RallyAction.phase != RallyAction.RallyPhase.END){
							yield return 0;
						}
					}else{
						rallyAction.ballNetTouchIn ();
						while(RallyAction.phase == RallyAction.RallyPhase.BALL_IN || 
						      RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
							yield return null;
						}
					}
				}
			}
		}
		// The serve entry is added here on every path that keeps the rally going.
		logCharaList.Add (tmpLogDataServe);

		// Each pass of this loop is one side's possession: receive, second touch, attack, then the
		// other side's block. ballTeam is flipped at the end to hand the ball over.
		while (isBallAlive == true) {
			RallyAction.ActionData receiveCharaData = rallyAction.getCharaActionData();
			// The player may have picked a different receiver in the touch UI. That character is
			// looked up again by userCharaId among the enemy members only.
			if(receiveCharaData.charaData != null
			   && receiveChara.charaData.userCharaId != receiveCharaData.charaData.userCharaId){
				//２ｐモードではここでバグる
				// 敵チームのreceiveCharacterは中でスキャン
				foreach(Character chara in BattleMgr.enemyTeam.members.Values){
					if(chara.charaData.userCharaId == receiveCharaData.charaData.userCharaId){
						receiveChara = chara;
						break;
					}
				}
			}
			
			// Falls back to the team's own receiver choice when the search above left none.
			if(receiveChara == null){
				receiveChara = getTeam (ballTeam).getReceiveMember (null, true, true);
			}
			
			bool isBonds = false;
			
			// The second and third touchers are planned up front, so the touch UI can show the
			// whole chain before the player commits.
			Character.CharaAction secondAction = getActionChara(BattleDef.ActionType.RECEIVE,receiveChara);
			// No third touch is planned when the second is already a spike.
			Character.CharaAction thirdAction = new Character.CharaAction();
			if(secondAction.character != null &&
			   secondAction.actionType != BattleDef.ActionType.SPIKE){
				thirdAction = getActionChara(BattleDef.ActionType.TOSS,secondAction.character);
			}
			rallyAction.actionServeCharaDataServe = serveCharaData;
            // The receive chain UI opens only for the player's side during a presentation, and
            // only when the receiver has a receive sprite; the planned second and third touchers
            // are shown before the player commits.
            if (receiveChara != null &&	//test挙動落ち防止
			    isActionSprite (receiveChara.charaData.masterCharaId, BattleDef.ActionType.RECEIVE) == true
			    && ballTeam == BattleDef.TeamType.MY_TEAM
			    && RallyAction.phase != RallyAction.RallyPhase.END) {
				rallyAction.actionSelectStart (BattleDef.ActionType.RECEIVE, receiveChara.charaData, true);
				
				
				if(secondAction.character != null){
					rallyAction.setCharaData(secondAction.actionType,secondAction.character.charaData);
				}
				if(thirdAction.character != null){
					rallyAction.setCharaData(thirdAction.actionType,thirdAction.character.charaData);
				}
				
				while(RallyAction.phase != RallyAction.RallyPhase.WAIT){
					yield return 0;
				}
				// 捨て　アタッカー指定時の３回タッチ用
				rallyAction.getCharaActionData();

				// The second and third picks are read in turn after the discarded first one. The
				// planned touchers are cleared and rebuilt only from these picks, matched by
				// userCharaId on the player's team.
				RallyAction.ActionData charaActionDataSecond = rallyAction.getCharaActionData();
				RallyAction.ActionData charaActionDataThird = rallyAction.getCharaActionData();
				secondAction.character = null;
				thirdAction.character = null;
				if(charaActionDataSecond.charaData != null){
					foreach(Character chara in BattleMgr.myTeam.members.Values){
						if(chara.charaData.userCharaId == charaActionDataSecond.charaData.userCharaId){
							secondAction.character = chara;
							secondAction.actionType = charaActionDataSecond.action;
							chara.setCoverPowerRate (1.0f);
							break;
						}
					}
				}
				// A third touch is only taken when the second touch was not already a spike.
				if(charaActionDataThird.charaData != null
				   && charaActionDataSecond.action != BattleDef.ActionType.SPIKE){
					foreach(Character chara in BattleMgr.myTeam.members.Values){
						if(chara.charaData.userCharaId == charaActionDataThird.charaData.userCharaId){
							thirdAction.character = chara;
							thirdAction.actionType = charaActionDataThird.action;
							chara.setCoverPowerRate (1.0f);
							break;
						}
					}
				}

			}
			// A fresh receive entry is made on every pass, since the receiver changes each
			// possession.
			tmpLogDataReceive = new RallyLogData();
			tmpLogDataReceive.team = ballTeam;
			tmpLogDataReceive.characters.Add(receiveChara);
			tmpLogDataReceive.action = BattleDef.ActionType.RECEIVE;
			
			BattleDef.ACTION_RESULT receiveResult = getReceiveResult(nowSetCount,
			                                                         serveCharaData, 
			                                                         receiveChara,
			                                                         isServe,
			                                                         1.0f);
			if(TutorialMgr.Instance.isCleared() == false){
				if(ballTeam == BattleDef.TeamType.ENEMY_TEAM && enemyTeam.nowPoint == 22){
					// サーブラインMiss演出
					receiveResult = BattleDef.ACTION_RESULT.RECEIVE_OUT;
				}
			}

			// The receive is touch number 1, with secondAction as the next toucher for the combo
			// check.
			actionMiss = actionRun(ballTeam,receiveChara,secondAction,BattleDef.ActionType.RECEIVE,tmpLogDataReceive,1);

			
			// A failed receive cut-in during a presentation gives the point to the other side.
			// judgeColor and actionMissPointTeam carry that team to resultCourt after the loop.
			if(RallyAction.phase != RallyAction.RallyPhase.END && actionMiss == true){
				
				StartCoroutine(rallyAction.actionMissBall(receiveChara.charaData,ballTeam,BattleDef.ActionType.RECEIVE));

				while(RallyAction.phase != RallyAction.RallyPhase.END){
					yield return 0;
				}
				// The other side scores from a failed receive cut-in.
				ballTeam = ballPosTeamChange(ballTeam);
				
				
				isMiss = true;
				isBallAlive = false;
				
				judgeColor = ballTeam;
				actionMissPointTeam = ballTeam;
				receiveChara.setCoverPowerRate (1.0f);
				break;
			}
			
			// ダメージ演出の終了を待つ
			while(RallyAction.phase == RallyAction.RallyPhase.CHARA_IN || 
				  RallyAction.phase == RallyAction.RallyPhase.BALL_IN ||
				  RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
				yield return null;
			}
			receiveChara.setCoverPowerRate (1.0f);
			logCharaList.Add (tmpLogDataReceive);

			// 隠し種目による追加ポイントがあればループを抜ける。
			if(RallyAction.phase != RallyAction.RallyPhase.END && rallyAction.checkPowerType(ballTeam) == true) {
				ballTeam = ballPosTeamChange(ballTeam);
				isBallAlive = false;
				break;
			}
			// cutInは新しいログが追加されていたら動作させない
			while(actionSelect.miniGameSetSceneType != BattleDef.MiniGameSetSceneType.END){
				yield return null;
			}
			
			// Without a presentation, any receive result other than RECEIVE gives the point to the
			// attacking side. No receive log is added for it.
			if(RallyAction.phase == RallyAction.RallyPhase.END &&
			   receiveResult != BattleDef.ACTION_RESULT.RECEIVE){
				
				ballTeam = ballPosTeamChange(ballTeam);

				isBallAlive = false;
				
				//レシーブOUTしてたらログ出さない
				break;
			}
			
			isServe = false;
			
			// The toss and spike entries keep the planned action type even with no character, but
			// each is logged only when a character was added.
			RallyLogData tmpLogDataToss = new RallyLogData();
			tmpLogDataToss.team = ballTeam;
			if(secondAction.character != null){
				tmpLogDataToss.action = secondAction.actionType;
				tmpLogDataToss.characters.Add (secondAction.character);
			}else{
				tmpLogDataToss.action = secondAction.actionType;
			}
			
			RallyLogData tmpLogDataSpike = new RallyLogData();
			tmpLogDataSpike.team = ballTeam;
			if(thirdAction.character != null){
				tmpLogDataSpike.action = thirdAction.actionType;
				tmpLogDataSpike.characters.Add (thirdAction.character);
			}else{
				tmpLogDataSpike.action = thirdAction.actionType;
			}

			// Second touch, number 2, with thirdAction as the next toucher.
			actionMiss = actionRun(ballTeam,secondAction.character,thirdAction,secondAction.actionType,tmpLogDataToss,2);

			// ダメージ演出の終了を待つ
			while(RallyAction.phase == RallyAction.RallyPhase.CHARA_IN || 
			      RallyAction.phase == RallyAction.RallyPhase.BALL_IN ||
			      RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
				yield return null;
			}
			// cutInは新しいログが追加されていたら動作させない
			while(actionSelect.miniGameSetSceneType != BattleDef.MiniGameSetSceneType.END){
				yield return null;
			}

			if(tmpLogDataToss.characters.Count != 0){
				logCharaList.Add (tmpLogDataToss);
			}

			// The attacker is the deepest touch that happened: third, else second, else the
			// receiver.
			Character.CharaAction lastAttack = new Character.CharaAction();
			
			if(thirdAction.character != null){
				secondAction.character.setCoverPowerRate(1.0f);
				lastAttack = thirdAction;
			}else if(secondAction.character != null){
				lastAttack = secondAction;
			}else{
				lastAttack.actionType = BattleDef.ActionType.RECEIVE;
				lastAttack.character = receiveChara;
			}

			// Blockers come from the defending side and are placed against the attacker's stand
			// position. A receive or toss going over cannot be blocked, so those clear the list.
			List<Character> blockCharaList = getTeam (BattleMgr.ballPosTeamChange(ballTeam)).getBlockMember(lastAttack.character.charaData.nowStandPos);
			if(lastAttack.actionType == BattleDef.ActionType.RECEIVE ||
			   lastAttack.actionType == BattleDef.ActionType.TOSS){
				blockCharaList.Clear();
			}
			// The defending side's next receiver is picked now; the player's pick replaces it only
			// when that character has a receive sprite.
			receiveChara = getTeam (BattleMgr.ballPosTeamChange(ballTeam)).getReceiveMember (null, false, false);

			receiveCharaData = rallyAction.getCharaActionData();
			if(receiveCharaData.charaData != null
			   && receiveChara.charaData.userCharaId != receiveCharaData.charaData.userCharaId){
				foreach(Character chara in BattleMgr.enemyTeam.members.Values){
					if(chara.charaData.userCharaId == receiveCharaData.charaData.userCharaId){
						if(isActionSprite(chara.charaData.masterCharaId,BattleDef.ActionType.RECEIVE) == true){
							receiveChara = chara;
						}
						break;
					}
				}
			}

			// The entry holds the same list object as blockCharaList, so changes to that list show
			// in the log entry too.
			RallyLogData tmpLogDataBlock = new RallyLogData();
			tmpLogDataBlock.team = ballPosTeamChange(ballTeam);
			tmpLogDataBlock.characters = blockCharaList;
			tmpLogDataBlock.action = BattleDef.ActionType.BLOCK;
			
			// An empty blocker list gives COURT_OUT before any stat is read.
			BattleDef.ACTION_RESULT blockResult = getBlockResult(nowSetCount,
			                                                     lastAttack.character,
			                                                     blockCharaList,
			                                                     1.0f);

			if(TutorialMgr.Instance.isCleared() == false){
				if(ballTeam == BattleDef.TeamType.ENEMY_TEAM && enemyTeam.nowPoint == 22){
					// サーブラインMiss演出
					blockResult = BattleDef.ACTION_RESULT.BLOCK_MISS;
				}
			}

			// A two-attack by the player's own team skips the third touch, the block cut-in and
			// block power.
			if(ballTeam != BattleDef.TeamType.MY_TEAM ||
			   secondAction.actionType != BattleDef.ActionType.TWO_ATTACK){
				// The third touch runs only when a second action was planned.
				if(secondAction.actionType != BattleDef.ActionType.NULL){
					int preCharaID = 0;
					if(secondAction.character != null){
						preCharaID = secondAction.character.charaData.masterCharaId;
					}
					// Touch number 3, with no next toucher; the spike passes on the setter's
					// master ID.
					actionMiss = actionRun(ballTeam,thirdAction.character,new Character.CharaAction(),thirdAction.actionType,tmpLogDataSpike,3,preCharaID);

					// ダメージ演出の終了を待つ
					while(RallyAction.phase == RallyAction.RallyPhase.CHARA_IN || 
					      RallyAction.phase == RallyAction.RallyPhase.BALL_IN ||
						  RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
						yield return null;
					}
				}
			}
			// cutInは新しいログが追加されていたら動作させない
			while(actionSelect.miniGameSetSceneType != BattleDef.MiniGameSetSceneType.END){
				yield return null;
			}

			// ログ追加
			if(secondAction.actionType != BattleDef.ActionType.TWO_ATTACK){
				if(tmpLogDataSpike.characters.Count != 0){
					logCharaList.Add (tmpLogDataSpike);
				}
				if(tmpLogDataBlock.characters.Count != 0){
					logCharaList.Add (tmpLogDataBlock);
				}
			}
			// 上記演出が処理中は処理させない。
			while(RallyAction.phase == RallyAction.RallyPhase.CHARA_IN || 
			      RallyAction.phase == RallyAction.RallyPhase.BALL_IN ||
			      RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
				yield return null;
			}

			// During a presentation the background turns toward the defending side.
			if(rallyAction != null &&
			   RallyAction.phase != RallyAction.RallyPhase.END){
				rallyAction.modeStart.changeBG(ballPosTeamChange(ballTeam));
			}
			
			if(thirdAction.character != null){
				thirdAction.character.setCoverPowerRate(1.0f);
			}
			
			// The block deck bonus is taken from the first blocker.
			if(blockCharaList.Count > 0){
				deckBonusData = deckBonus.getDeckBonusData(ballPosTeamChange(ballTeam),BattleDef.ActionType.BLOCK,blockCharaList[0].charaData,null);
			}

			rallyAction.actionServeCharaDataSpike = thirdAction.character;


			// スパイクをブロックする。
			int blockPower = 0;
			// The block stage runs only during a presentation with at least one blocker; otherwise
			// blockResult alone decides below.
			if(RallyAction.phase != RallyAction.RallyPhase.END && blockCharaList.Count > 0){
				// The player picks blockers only when their side defends and the first blocker has
				// a block sprite.
				if(ballPosTeamChange(ballTeam) == BattleDef.TeamType.MY_TEAM &&
				   isActionSprite(blockCharaList[0].charaData.masterCharaId,BattleDef.ActionType.BLOCK)){
					// キャラ選択を発動
					rallyAction.actionSelectStart(BattleDef.ActionType.BLOCK,blockCharaList[0].charaData,false);
					
					// 操作が終わるまで待つ
					while(RallyAction.phase != RallyAction.RallyPhase.WAIT){
						yield return 0;
					}
				}
				
				List<CharaData> blockCharaData = new List<CharaData>();
				// Block power is the plain sum of every blocker's block status. getBlockResult
				// counts extra blockers at only BONDS_BLOCK_MEM_PER.
				for(int num=0;num<blockCharaList.Count;num++){
					blockCharaData.Add(blockCharaList[num].charaData);
					// パワーを取得して上方を合計
					if(ballTeam != BattleDef.TeamType.MY_TEAM ||
					   secondAction.actionType != BattleDef.ActionType.TWO_ATTACK){
						if(secondAction.actionType != BattleDef.ActionType.NULL){
							blockPower += (int)blockCharaList[num].getBlockStatus();
						}
					}
				}
				
				// カットインのStart
				if(ballTeam != BattleDef.TeamType.MY_TEAM ||
				   secondAction.actionType != BattleDef.ActionType.TWO_ATTACK){
					if(secondAction.actionType != BattleDef.ActionType.NULL && blockCharaList.Count > 0){
						if(isActionSprite(blockCharaList[0].charaData.masterCharaId,BattleDef.ActionType.BLOCK)){
							// With a block deck-bonus main skill active, a BLOCK_OUT result
							// becomes a clean BLOCK.
							if(deckBonusData != null &&
							   deckBonusData.mainSkillActionType == BattleDef.ActionType.BLOCK && 
							   blockResult == BattleDef.ACTION_RESULT.BLOCK_OUT){
								blockResult = BattleDef.ACTION_RESULT.BLOCK;
							}
							tmpLogDataBlock.touchResult = rallyAction.setCharaCutin(0,
							                                                        ballPosTeamChange(ballTeam),
							                                                        BattleDef.ActionType.BLOCK,
							                                                        blockPower,
							                                                        blockCharaList[0],
																					receiveChara,
							                                                        false,
																					deckBonusData);
						}
						rallyAction.setBlockPartner(ballPosTeamChange(ballTeam),blockCharaList[0].charaData.masterCharaId,blockCharaList);
					}
				}
				
				// ダメージ演出の終了を待つ
				while(RallyAction.phase == RallyAction.RallyPhase.CHARA_IN ||
				      RallyAction.phase == RallyAction.RallyPhase.DECK_BONUS){
					yield return null;
				}

				// 隠し種目による追加ポイントがあればブロックなしでループを抜ける。
				if(rallyAction.checkPowerType(ballTeam) == true) {
					ballTeam = ballPosTeamChange(ballTeam);
					isBallAlive = false;
					break;
				}

				if(ballTeam != BattleDef.TeamType.MY_TEAM ||
				   secondAction.actionType != BattleDef.ActionType.TWO_ATTACK){
					// アウトならミニゲームを行わない
					if(blockResult == BattleDef.ACTION_RESULT.BLOCK_OUT){
						// A deflect-out ends the rally with the Out02 effect; resultCourt after
						// the loop decides the scorer.
						ballEffectType = BattleDef.ActionResultBallPrefabType.Out02;
						rallyAction.setIsBlockOut(true);
						ballTeam = ballPosTeamChange(ballTeam);
						rallyAction.checkPowerType(ballTeam);
						
						isBallAlive = false;
						break;
					}
				}
				
				if(ballTeam != BattleDef.TeamType.MY_TEAM ||
				   secondAction.actionType != BattleDef.ActionType.TWO_ATTACK){
					// XXXXのブロック！
					if(blockPower > 0){
						StartCoroutine(rallyAction.ballIn(ballTeam,BattleDef.ActionType.BLOCK,false));
					}
				}
				
				// ブロック演出待ち
				while(RallyAction.phase == RallyAction.RallyPhase.BALL_IN){
					yield return null;
				}
				
			}
			// cutInは新しいログが追加されていたら動作させない
			while(actionSelect.miniGameSetSceneType != BattleDef.MiniGameSetSceneType.END){
				yield return null;
			}
			
			//ボンズ選出（なぜかボンズめんどくさい感じになってたのでスリム化）
			bool isBlockBonds = false;
			// ブロックは２人以上、ブロック
			if(blockCharaList.Count >= 2 &&
			   blockResult == BattleDef.ACTION_RESULT.BLOCK){
				isBlockBonds = true;
			}
			// ブロック得点チェック
			if(RallyAction.phase == RallyAction.RallyPhase.END &&
			   blockResult == BattleDef.ACTION_RESULT.BLOCK){
				// With no presentation, a clean block scores for the defending side and the rally
				// ends here with a block log.
				ballTeam = ballPosTeamChange(ballTeam);
				while(RallyAction.phase == RallyAction.RallyPhase.RESULT){
					yield return null;
				}
				this.logList.specialSpikeLog(ballTeam, logCharaList, thirdAction.character, getTeam(ballTeam).nowPoint + 1, blockResult, isBlockBonds, false);
				nowPointTeam = ballTeam;
				
				isBallAlive = false;
				yield break;
			}
			// ボンズ得点チェック
			if(RallyAction.phase == RallyAction.RallyPhase.END && isBonds == true){
				while(RallyAction.phase == RallyAction.RallyPhase.RESULT){
					yield return null;
				}
				this.logList.bondsSpikeLog(ballTeam, logCharaList, getTeam(ballTeam).nowPoint + 1);
				nowPointTeam = ballTeam;
				isBallAlive = false;
				yield break;
			}
			
			// The last attacker is treated as the "serve" strength for the next receive. That is
			// why getReceiveResult is called with isServe false after the first pass.
			serveCharaData = lastAttack.character;

			// Hands the ball to the other side for the next pass.
			ballTeam = ballPosTeamChange(ballTeam);
		}
		// Every exit from the loop leaves isBallAlive false. During a presentation resultCourt
		// decides the scorer; otherwise ballTeam from the loop already holds it.
		if(isBallAlive == false){
			isLogAction = false;
			if(RallyAction.phase != RallyAction.RallyPhase.END){
				ballTeam = rallyAction.resultCourt(judgeColor, ballEffectType, actionMissPointTeam, true );
			}
			
			while(RallyAction.phase != RallyAction.RallyPhase.END){
				yield return 0;
			}

			
			while(logList.getIsLogAction() == true){
				yield return 0;
			}

			// A log touch made by the player can override the scoring team through
			// LogAction.winTeam.
			if(isLogAction == true){
				ballTeam = LogAction.winTeam;
			}
			
			// The point number logged is the scorer's current points plus one, because pointUpTeam
			// has not run yet.
			logList.newLog(isLogAction, ballTeam, isMiss, logCharaList, getTeam(ballTeam).nowPoint + 1,false,touchActionEnable,null,rallyAction.getPower());
			
			
			rallyAction.resetPower();
			nowPointTeam = ballTeam;
			yield break;
		}else{
			RallyAction.phase = RallyAction.RallyPhase.END;
		}
		yield return 0;
	}

	/// <summary>
	/// Applies tension and serve rotation after a point. Tension is always written to MY_TEAM's
	/// gauge, with the sign showing which side gained.
	/// </summary>
	void serveMove(BattleDef.TeamType pointTeam){
		float addTension = 0;
		
		// Base tension: +TENSION_NUM_GET for the player's point, −TENSION_NUM_GET for the enemy's,
		// and 0 for NONE.
		switch(pointTeam){
		case BattleDef.TeamType.MY_TEAM:
			addTension = BattleDef.TENSION_NUM_GET;
		break;
		case BattleDef.TeamType.ENEMY_TEAM:
			addTension = -BattleDef.TENSION_NUM_GET;
		break;
		case BattleDef.TeamType.NONE:
		break;
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[oneRally] unknown pointTeam=" + pointTeam);
		break;
		}
		//テンション勝利で少し得に
		if((pointTeam == BattleDef.TeamType.MY_TEAM && BattleMgr.myTeam.getTension() >= BattleDef.TEAM_TENSION_NUM_MAX/2f)
				||(pointTeam == BattleDef.TeamType.ENEMY_TEAM && BattleMgr.enemyTeam.getTension() >= BattleDef.TEAM_TENSION_NUM_MAX/2f)){
			// A scorer whose own tension is at or above half the gauge gets the win rate on top.
			addTension *= BattleDef.TEAM_TENSION_UP_RATE_WIN;
		}
		// サーブ側、レシーブ側のチームを入れ替える
		if(ServeTeam == BattleDef.TeamType.ENEMY_TEAM &&
		   pointTeam == BattleDef.TeamType.MY_TEAM)
		{
			// Side-out to the player: the break count resets, the enemy's liberoIn runs, then the
			// player's liberoOut and rotation.
			ServeTeam = BattleDef.TeamType.MY_TEAM;
			// ブレイクカウントリセット
			breakCount = 0;

			enemyTeam.liberoIn();
			myTeam.liberoOut();
			myTeam.rotation();

		}else if(ServeTeam == BattleDef.TeamType.MY_TEAM &&
		         pointTeam == BattleDef.TeamType.ENEMY_TEAM)
		{
			// Side-out to the enemy: pinchServerEnd runs first, then the enemy's liberoOut and
			// rotation and the player's liberoIn.
			myTeam.pinchServerEnd();
			// ブレイクカウントリセット
			breakCount = 0;

			ServeTeam = BattleDef.TeamType.ENEMY_TEAM;
			enemyTeam.liberoOut();
			enemyTeam.rotation();
			myTeam.liberoIn();

		}else if (myTeam.nowPoint + enemyTeam.nowPoint > 1){
			// ブレイクカウント加算
			breakCount ++;
			// The server held serve. The count and break rate apply only when total points exceed
			// 1, so the first point of a set never counts as a break.
			addTension *= BattleDef.TENSION_NUM_GET_BREAK_RATE;
		}
				
		this.serveBallList [(int)ballPosTeamChange(ServeTeam)].gameObject.SetActive (false);
		this.serveBallList [(int)ServeTeam].resetTween ();
		
		// ポイント更新時にバフの残数を消費する
		myTeam.updateBuffSupport();
		enemyTeam.updateBuffSupport();

		// 得点勝利後にログタッチが行われたらテンションの上がり具合を2倍にする
		// (ミニゲームだと演出面での見栄えにこだわるあまり新しいスクリプトが必要になるので
		// こんな単純な仕様になった。
		if(isLogAction == true){
			addTension *= 2;
		}

		// Always applied to MY_TEAM; a negative amount lowers the player's gauge, and upTension
		// moves the enemy's by the opposite.
		this.upTension (BattleDef.TeamType.MY_TEAM, addTension);
		isLogAction = false;
    }
    
	/// <summary>
	/// Decides success from a stat gap plus randomness. A positive gap succeeds. A random miss roll
	/// then forces failure, but forces success for blocks. While a touch presentation runs, the
	/// result is always success, so the cut-in's own outcome decides.
	/// </summary>
	private static bool mathActionResult(float statusDiff, 
	                                    BattleDef.ActionType actionType){
		bool result = false;
		if(0 < statusDiff){
			result = true;
		}
		// The roll is uniform over 0–100, so RALLY_MACH_ACTION_MISS_RATE is the percentage of
		// rolls it overrides.
		if(UnityEngine.Random.Range(0.0f,100.0f) < BattleDef.RALLY_MACH_ACTION_MISS_RATE){
			if(actionType != BattleDef.ActionType.BLOCK){
				result = false;
			}else{
				result = true;
			}
		}
		if(RallyAction.phase != RallyAction.RallyPhase.END){
			result = true;
		}
		
		return result;
	}
	
	/// <summary>
	/// Server stats do not affect the result. The outcome comes only from the random net and
	/// line-out rolls in getNetResult.
	/// </summary>
	public BattleDef.ACTION_RESULT getServeResult(BattleDef.SetType setType,
	                                              Character serveChara,
	                                              bool	 isTouchAction = false){
		BattleDef.ACTION_RESULT result = BattleDef.ACTION_RESULT.LINE_IN;
		result = getNetResult(serveChara);
		return result;
	}
	
	public static BattleDef.ACTION_RESULT getReceiveResult(BattleDef.SetType setType,
															Character atkChara,
	                                                    	Character receiveChara,
	                                                    	bool isServe = false,
	                                                    	float receiveBoostNum = 1){
		BattleDef.ACTION_RESULT result = BattleDef.ACTION_RESULT.RECEIVE;
		float atkVal = 0;
		if(isServe == true){
			// Serve strength is scaled by a random meet rate between SERVE_ACTION_MEET_RATE_MIN
			// and SERVE_ACTION_MEET_RATE_MAX.
			atkVal = atkChara.getServeStatus();
			// サーブブースト取得処理
			float num = BattleDef.SERVE_ACTION_MEET_RATE_MIN + 
			(BattleDef.SERVE_ACTION_MEET_RATE_MAX-BattleDef.SERVE_ACTION_MEET_RATE_MIN) * Random.Range(0.0f,1.0f);
			atkVal *= num;
		}else{
			// Every later touch is judged against the attacker's spike status.
			atkVal = atkChara.getSpikeStatus();
		}

		float defVal = 0;
		// With no receiver, defence is 0, so any positive attack makes the gap negative and the
		// receive fails, unless the random miss or presentation rule overrides it.
		if(receiveChara != null){
			defVal = receiveChara.getReceiveStatus();
		}

		// 成功失敗にぶれを加える。
		defVal *= Random.Range(BattleDef.NORMAL_DEF_ACTION_RATE_MIN,BattleDef.NORMAL_DEF_ACTION_RATE_MAX);
		// Each side gets its own jitter, so equal stats can go either way.
		atkVal *= Random.Range(BattleDef.NORMAL_ATK_ACTION_RATE_MIN,BattleDef.NORMAL_ATK_ACTION_RATE_MAX);
		
		// Example: defence 50 after jitter, boost 1.0, attack 45 → gap 5 → RECEIVE. Attack 55 →
		// gap −5 → RECEIVE_OUT.
		float statusDiff = defVal*receiveBoostNum - atkVal;
		if(mathActionResult(statusDiff,BattleDef.ActionType.RECEIVE) == false){
			result = BattleDef.ACTION_RESULT.RECEIVE_OUT;
		}

		return result;
	}
	
	public static BattleDef.ACTION_RESULT getBlockResult(BattleDef.SetType setType, 
	                                              Character spikeChara,
	                                              List<Character> blockChara,
	                                              float blockBoostNum = 1)
	{
		BattleDef.ACTION_RESULT result = BattleDef.ACTION_RESULT.BLOCK;
		// With no blockers the ball goes past: COURT_OUT is returned before any stat is read.
		if(blockChara.Count <= 0 || blockChara[0] == null){
			result = BattleDef.ACTION_RESULT.COURT_OUT;
			return result;	
		}
		float defVal = blockChara[0].getBlockStatus();
		float atkVal = spikeChara.getSpikeStatus();
		// The first blocker counts in full. Each other blocker adds only BONDS_BLOCK_MEM_PER of
		// their block status.
		foreach(Character chara in blockChara){
			if(blockChara[0] == chara){
				continue;
			}
			defVal+= (chara.getBlockStatus() * BattleDef.BONDS_BLOCK_MEM_PER);
		}
		// 成功失敗にぶれを加える。
		defVal *= Random.Range(BattleDef.NORMAL_DEF_ACTION_RATE_MIN,BattleDef.NORMAL_DEF_ACTION_RATE_MAX);
		atkVal *= Random.Range(BattleDef.NORMAL_ATK_ACTION_RATE_MIN,BattleDef.NORMAL_ATK_ACTION_RATE_MAX);

		float statusDiff = defVal*blockBoostNum - atkVal;
		// Passing BLOCK means the random miss roll forces success instead of failure.
		if(mathActionResult(statusDiff,BattleDef.ActionType.BLOCK) == false){
			result = BattleDef.ACTION_RESULT.BLOCK_MISS;
		}
		// Deflect-out is only rolled during a presentation. It overrides BLOCK or BLOCK_MISS.
		// Example: attack 60, defence 40 → 0.6×100×BLOCK_OUT_RATE percent. The 0.01 floor keeps a
		// weak attack at 1% before the rate.
		if(RallyAction.phase != RallyAction.RallyPhase.END){
			float outRate = Mathf.Max(atkVal/(defVal + atkVal), 0.01f) * 100f * BattleDef.BLOCK_OUT_RATE;
			if(Random.Range(0.0f,100.0f) < outRate){
				result = BattleDef.ACTION_RESULT.BLOCK_OUT;
			}
		}
		return result;
	}
	
	/// <summary>
	/// The line-out roll comes after the net roll, so a line-out replaces a net fault when both
	/// hit.
	/// </summary>
	public BattleDef.ACTION_RESULT getNetResult(Character spikeChara){
		BattleDef.ACTION_RESULT result = BattleDef.ACTION_RESULT.LINE_IN;
		
		if(UnityEngine.Random.Range(0.0f,100.0f) < BattleDef.ACTION_NET_RATE){
			result = BattleDef.ACTION_RESULT.NET;
		}
		// ブレイク回数が増えると変わる。
		float lineOutRate = BattleDef.ACTION_LINE_OUT_RATE;

		// プロローグ中は楽しさ重視でブレイク回数を増やしていき、
		// 演出などをたくさん見られるようにしている。
		if (battleType == BattleDef.BattleType.EVENT) {
			// In event matches the rate grows by one base rate per break. Example: breakCount 2
			// gives three times ACTION_LINE_OUT_RATE.
			lineOutRate += breakCount * BattleDef.ACTION_LINE_OUT_RATE;
		}

		if(UnityEngine.Random.Range(0.0f,100.0f) < lineOutRate ){
			result = BattleDef.ACTION_RESULT.LINE_OUT;
		}

		return result;
	}

	/// <summary>
	/// Picks the next toucher after nowActionChara. During a presentation, only court players with
	/// a sprite for the action are eligible, tried in priority order.
	/// </summary>
	Character.CharaAction getActionChara(BattleDef.ActionType actionType, Character nowActionChara){

		Character.CharaAction result = new Character.CharaAction();
		if(nowActionChara == null){
			return result;
		}
		List<Character> listForToss = new List<Character>();
		List<Character> listForFilter = new List<Character>();
		List<Character> listForSpike = new List<Character>();
		// The lists only grow, and index 0 stays the first match, so the result after the loop is
		// the earliest eligible teammate by priority. A receive prefers a setter, then a receiver,
		// then a spiker. A toss prefers a spiker, then a receiver, then a setter.
		if(RallyAction.phase != RallyAction.RallyPhase.END){
			// Candidates are the court players (FORWARD or BACKWARD) of the toucher's team other
			// than the toucher, skipping empty slots.
			foreach (Character chara in nowActionChara.team.members.Values) {
				if (chara.charaData.masterCharaId == 0) {
					continue;
				}
				if(Character.getStandPosType(chara.charaData.nowStandPos) != BattleDef.CharaPosType.FORWARD &&
					Character.getStandPosType(chara.charaData.nowStandPos) != BattleDef.CharaPosType.BACKWARD){
					continue;
				}
				if(chara.charaData.masterCharaId == nowActionChara.charaData.masterCharaId){
					continue;
				}
				
				bool isToss = isActionSprite(chara.charaData.masterCharaId,BattleDef.ActionType.TOSS);
				bool isReceive = isActionSprite(chara.charaData.masterCharaId,BattleDef.ActionType.RECEIVE);
				bool isSpike = isActionSprite(chara.charaData.masterCharaId,BattleDef.ActionType.SPIKE);
				if(isToss){
					listForToss.Add(chara);
				}
				if(isReceive){
					listForFilter.Add(chara);
				}
				if(isSpike){
					listForSpike.Add(chara);
				}

				switch(actionType){
				case BattleDef.ActionType.RECEIVE:
					if(listForToss.Count > 0){
						result.character = listForToss[0];
						result.actionType = BattleDef.ActionType.TOSS;
					}else if(listForFilter.Count > 0){
						result.character = listForFilter[0];
						result.actionType = BattleDef.ActionType.RECEIVE;
					}else if(listForSpike.Count > 0){
						result.character = listForSpike[0];
						result.actionType = BattleDef.ActionType.SPIKE;
					}
				break;
				case BattleDef.ActionType.TOSS:
					if(listForSpike.Count > 0){
						result.character = listForSpike[0];
						result.actionType = BattleDef.ActionType.SPIKE;
					}else if(listForFilter.Count > 0){
						result.character = listForFilter[0];
						result.actionType = BattleDef.ActionType.RECEIVE;
					}else if(listForToss.Count > 0){
						result.character = listForToss[0];
						result.actionType = BattleDef.ActionType.TOSS;
					}
				break;
				}
				
			}
		}else{
			// With no presentation, the choice is left to the team's random setter or spiker
			// selection.
			switch(actionType){
			case BattleDef.ActionType.RECEIVE:
				// トスアップキャラ取得
				result = nowActionChara.team.getRandomSetterMember(nowActionChara);
				// The action is set to TOSS even when no setter came back.
				result.actionType = BattleDef.ActionType.TOSS;
			break;
			case BattleDef.ActionType.TOSS:
				// アタッカー取得
				bool isBonds = false;
				result.character = nowActionChara.team.getSpikeMember(nowActionChara,isBonds);
				result.actionType = BattleDef.ActionType.SPIKE;
			break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns the team's random setter choice as given, without the action type that
	/// getActionChara sets.
	/// </summary>
	Character.CharaAction getTossCharaByReceive(Character receiveChara){
		
		Character.CharaAction result = new Character.CharaAction();
		// トスアップキャラ取得
		result = receiveChara.team.getRandomSetterMember(receiveChara);
		return result;
	}
	
	/// <summary>
	/// Picks the attacker after a toss. Without a presentation it may flag a bonds spike and may
	/// fail the toss; a null toss character also gives an empty result.
	/// </summary>
	public Character.CharaAction getSpikeCharaByToss(Character.CharaAction tossChara, out bool isBonds){
		isBonds = false;
		Character.CharaAction result = new Character.CharaAction();
		// ボンズスパイク確率
		if(UnityEngine.Random.Range(0,100) <= 5f && RallyAction.phase == RallyAction.RallyPhase.END){
			// Range(0,100) on ints gives 0–99, so <= 5 holds for 6 values: a 6% chance, and only
			// while no presentation runs.
			isBonds = true;
		}
		
		// A failed toss returns an empty action, which means nobody attacks. Presentations never
		// fail a toss.
		float missToTossRate = BattleDef.RALLY_ACTION_TOSS_MISS_RATE;
		if(RallyAction.phase != RallyAction.RallyPhase.END){
			missToTossRate = 0;
		}
		if(UnityEngine.Random.Range(0.0f,100.0f) < missToTossRate){
			isBonds = false;
			return result;
		}
		
		// アタッカー取得
		if(tossChara.character == null){
			return result;
		}
		result.character = tossChara.character.team.getSpikeMember(tossChara.character,isBonds);
		if(result.character != null){
			result.actionType = BattleDef.ActionType.SPIKE;
		}else{
			// With no spiker available, the ball goes back over with a receive instead.
			result.character = tossChara.character.team.getReceiveMember(tossChara.character,false,false);
			if(result.character != null){
				result.actionType = BattleDef.ActionType.RECEIVE;
			}
		}
		return result;
	}

	/// <summary>
	/// Enabling restarts the highlight tween from its start.
	/// </summary>
	public void setEnemyTeamCourtSelectEnable(bool enable){
		this.enemyTeamCourtSelect.gameObject.SetActive (enable);
		if(enable == true){
			this.enemyTeamCourtSelect.ResetToBeginning ();
			this.enemyTeamCourtSelect.PlayForward ();
		}
	}

	/// <summary>
	/// Adds a point and handles deuce and set/match point calls. maxPoint may grow here, so the
	/// set-end check in setFinishDes must read maxPoint after this call.
	/// </summary>
	void pointUpTeam(Team team,Team other){
		team.upPoint();
		// Each crossing of the next ENEMY_SUPPORT_BUFF_POINT threshold buffs the enemy NPCs,
		// whichever team scored. The index resets when a set ends.
		if(team.nowPoint >= BattleDef.ENEMY_SUPPORT_BUFF_POINT[isEnemyBuffCount]){
			// At most one threshold is passed per point, and isEnemyBuffCount must stay within the
			// threshold array.
			isEnemyBuffCount ++;
			enemyTeam.npcBuff ();
		}
		// set終了ポイントの表示
		if(team.nowPoint >= maxPoint-1 && team.nowPoint == other.nowPoint){
			// Deuce. Example with maxPoint 25: at 24–24 the target becomes 26; at 25–25 it becomes
			// 27.
			other.macthPointLabelOff ();
			GameObject setProd = (GameObject)GameObject.Instantiate (Resources.Load ("Prefab/Battle/SetMatchProd"));
			setProd.transform.parent = battleObjNGUI.transform;
			setProd.transform.localScale = Vector3.one;
			UISprite matchSprite = setProd.transform.FindChild("Sprite").GetComponent<UISprite>();
			matchSprite.spriteName = "deuce_font";
			matchSprite.MakePixelPerfect();
			Destroy(setProd,1f);
			// The next rally waits for the call-out animation by reusing its tween length as the
			// extra step delay.
			stopLoopTimer = matchSprite.gameObject.GetComponent<TweenPosition>().duration;
			maxPoint += 1;
		}else if(maxPoint-1 == team.nowPoint){
			this.setCount ++;
			// セットコールの表示
			string prefabName = "SetMatchProd";
			GameObject setProd = (GameObject)GameObject.Instantiate (Resources.Load ("Prefab/Battle/" + prefabName));
			setProd.transform.parent = battleObjNGUI.transform;
			setProd.transform.localScale = Vector3.one;
			UISprite matchSprite = setProd.transform.FindChild("Sprite").GetComponent<UISprite>();
			Destroy(setProd,1f);
			stopLoopTimer = matchSprite.gameObject.GetComponent<TweenPosition>().duration;

			team.setMacthPointLabel("SET POINT");
			// Match point is called in the deciding set, or when one more set gives this team a
			// majority. If maxSetCount casts to 3, a team holding 1 set has 1+1 > 1.
			if(nowSetCount == maxSetCount ||
			   team.mySetCount + 1 > (int)maxSetCount/2){
				matchSprite.spriteName = "matchpoint";
				team.setMacthPointLabel("MATCH POINT");
			}
			matchSprite.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Returns the opposite side. NONE or any other value maps to MY_TEAM.
	/// </summary>
	public static BattleDef.TeamType ballPosTeamChange(BattleDef.TeamType teamPos){
		teamPos = (teamPos == BattleDef.TeamType.MY_TEAM)?BattleDef.TeamType.ENEMY_TEAM:BattleDef.TeamType.MY_TEAM;
		return teamPos;
	}
	
	/// <summary>
	/// Returns null for NONE; callers dereference the result directly.
	/// </summary>
	public Team getTeam(BattleDef.TeamType team){
		if(team == BattleDef.TeamType.MY_TEAM){
			return myTeam;
		}else if(team == BattleDef.TeamType.ENEMY_TEAM){
			return enemyTeam;
		}
		return null;
	}
	BattleDef.TeamType coinToss(BattleDef.CoinToss coinDec = BattleDef.CoinToss.HEADS){
		BattleDef.TeamType tmpServeTeam = BattleDef.TeamType.ENEMY_TEAM;
		// The int Range(0,2) yields 0 or 1, so each side is equally likely.
		BattleDef.CoinToss coin = (BattleDef.CoinToss)Random.Range(0,2);
		if(coin == coinDec){
			tmpServeTeam = BattleDef.TeamType.MY_TEAM;
		}
		return tmpServeTeam;
	}

	/// <summary>
	/// Runs once per finished set. If the set's points are already recorded, it exits without doing
	/// anything, so the same set cannot be counted twice.
	/// </summary>
	bool setFinishDes(){
		bool result = false;
		if(myTeam.nowPoint >= maxPoint ||
		   enemyTeam.nowPoint >= maxPoint){
			if(this.battleLogInfo.myPointList.ContainsKey(nowSetCount)){
				return result;
			}
			// If both sides reach maxPoint, only the player's team gains the set.
			if(myTeam.nowPoint >= maxPoint){
				myTeam.upSetCount();
			} else if(enemyTeam.nowPoint >= maxPoint){
				enemyTeam.upSetCount();
			}
			this.actionSelect.closeWindow();
			// Points are stored per set key; the ContainsKey check above stops a second Add for
			// the same set.
			this.battleLogInfo.myPointList.Add(nowSetCount,myTeam.nowPoint);						
			this.battleLogInfo.enemyPointList.Add(nowSetCount,enemyTeam.nowPoint);
			// A new outer list is stored, so clearing logList.logListRally later does not empty
			// it; the inner lists are shared.
			this.battleLogInfo.logList.Add(nowSetCount,new List<List<RallyLogData>>(logList.logListRally));
			myTeam.resetCharaChangeData();



			// The match ends after the last set, or as soon as either side holds more than half of
			// maxSetCount. Only the continuing branch returns true and prepares the next set's
			// action counters.
			if(nowSetCount >= maxSetCount
			   || myTeam.mySetCount > (int)maxSetCount/2
			   || enemyTeam.mySetCount > (int)maxSetCount/2){
				changeBattlePhase(BattleDef.Phase.RESULT);
				this.poseFrame.SetActive (false);
			}else{
				// ログ消去
				logList.logSweep();
				
				changeBattlePhase(BattleDef.Phase.SET_TIME);	
				result = true;
				// Counters for the next set, keyed by nowSetCount + 1 because setNextSet has not
				// advanced the set yet.
				actionCount[nowSetCount + 1] = new int[9] {0,0,0,0,0,0,0,0,0};
			}


			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "mySetCount = " + myTeam.mySetCount);
			
			this.objSound.PlaySE(42);
			this.objSound.PlaySE(33);
			// The enemy buff thresholds and both teams' buffs start over for each set.
			isEnemyBuffCount = 0;
			myTeam.resetBuffSupport();
			enemyTeam.resetBuffSupport();
		}
		return result;
	}

	/// <summary>
	/// Moves to the next set. The fifth set is played to 15 and all others to 25. Deuce can still
	/// raise the target later.
	/// </summary>
	void setNextSet(){
		nowSetCount = (BattleDef.SetType)((int)nowSetCount+1);
		logList.setNowSetCount((int)nowSetCount);
		touchAction.setMagnetTweenScaleActiveMyTeamAll(false);
		setTimeFrame.SetActive (false);
		myTeam.benchIconChangeSize (BattleDef.BENCH_CHARA_SIZE);
		enemyTeam.benchIconChangeSize (BattleDef.BENCH_CHARA_SIZE);
		
		GameObject setProd = (GameObject)GameObject.Instantiate (Resources.Load ("Prefab/Battle/SetStartProd"));
		setProd.transform.parent = battleObjNGUI.transform;
		setProd.transform.localScale = Vector3.one;
		UISprite matchSprite = setProd.transform.FindChild("Sprite").GetComponent<UISprite>();
		// The set-start sprite is chosen by the new set number.
		matchSprite.spriteName = BattleDef.MATCH_SPRITE_NAME[(int)nowSetCount];
		Destroy(setProd,1f);
		// The first rally of the set waits one extra second for the call-out.
		stopLoopTimer = 1f;
		nowSetCountLabel.text = ((int)nowSetCount).ToString();
		myTeam.resetSetEnd ();
		enemyTeam.resetSetEnd ();
		enemyTeam.setTimeBenchChange();
		if(nowSetCount == BattleDef.SetType.FIFTH){
			maxPoint = 15;
		}else{
			maxPoint = 25;
		}
		setCount = 0;
		
		logList.resetLog();
		logList.newSetBetweenLog(nowSetCount);
		setTimeInitEnable = false;

		poseFrame.SetActive (false);
		playBtn.SetActive (false);
		// If the player paused during the break, the new set opens straight into the pause screen.
		changeBattlePhase(BattleDef.Phase.PLAY);
		if(isPose){
			changeBattlePhase(BattleDef.Phase.POSE_TIME);
			playBtn.SetActive (true);
		}
	}

	/// <summary>
	/// Opens the between-set screen once per break. setTimeInitEnable stops Update from reopening
	/// it every frame, and setNextSet clears the flag.
	/// </summary>
	void setTimeInit(){
		if(setTimeInitEnable == false){
			// Runs each time a break opens: both teams get setTimePos(true), the enemy's
			// npcSetTimeCure runs, the time button comes back and support uses are reset for the
			// sets.
			myTeam.setTimePos(true);
			enemyTeam.setTimePos(true);
			enemyTeam.npcSetTimeCure(false);
			this.timeBtnEnable(true);
			this.supportBondsAction.resetBetweenSetSupportList(maxSetCount,BattleDef.USE_SUPPORT_BONDS_NUM);
			foreach (Character chara in myTeam.members.Values) {
				if(chara.charaData.userCharaId <= 0){
					continue;
				}
				chara.charaBattleIconScript.setTimeEnable(true);
			}
			this.autoModeObj.depth = 5;
			setTime.openWindow();
			touchAction.setMagnetTweenScaleActiveMyTeamAll(true);
			this.serveBallList[(int)ServeTeam].gameObject.SetActive (false);
			this.serveBallList[(int)ballPosTeamChange(ServeTeam)].gameObject.SetActive (false);
			
			setTimeInitEnable = true;
			this.logList.getLogListBig().downTween.PlayForward();
			
		}
	}
	/// <summary>
	/// Sums each action's success rate over the player's team and reports the result. Types never
	/// attempted are sent as 100 but kept as −1 for the result screen.
	/// </summary>
	void setResult(){
		// Builds and sends the result request. Moving to END keeps Update's RESULT branch from
		// calling this again.
		this.frontPanel.SetActive (false);
		changeBattlePhase(BattleDef.Phase.END);
		this.logList.getLogListBig().downTween.PlayForward();
		this.serveBallList[0].gameObject.SetActive (false);
		this.serveBallList[1].gameObject.SetActive (false);
		
		WWWForm form = new WWWForm();
		//使用したアイテムを記録
		if (setTime.itemWindow != null) {
				// Each used item is sent as item_id_<id> with its count.
				foreach (var data in setTime.itemWindow.getItemUseList ()) {
					AppMgr.DebugLog (SurfDef.DebugLogType.INFO, "item_id = " + data.Key + " value = " + data.Value);
					form.AddField ("item_id_" + data.Key, data.Value);
				}
		}
			
		openCircleLoading (0.502f);

		Dictionary<BattleDef.ActionType, int> sumSuccessCountList = new Dictionary<BattleDef.ActionType, int>();
		Dictionary<BattleDef.ActionType, int> sumTotalCountList = new Dictionary<BattleDef.ActionType, int>();

		foreach (Character chara in myTeam.members.Values) {
			Dictionary<BattleDef.ActionType, ActionCounter> counter = chara.getActionCountList();
			foreach(var data in counter){
				// Types a member never tried are skipped, so a type reaches the sums only if
				// someone attempted it.
				if(data.Value.getTotalCountAllSet() == 0){
					continue;
				}
				if(!sumSuccessCountList.ContainsKey(data.Key)){
					sumSuccessCountList.Add(data.Key,0);
				}
				if(!sumTotalCountList.ContainsKey(data.Key)){
					sumTotalCountList.Add(data.Key,0);
				}
				sumSuccessCountList[data.Key] += data.Value.getSuccessCountAllSet();
				sumTotalCountList[data.Key] += data.Value.getTotalCountAllSet();
			}
		}

		for (BattleDef.ActionType actionType = BattleDef.ActionType.SERVE; actionType <= BattleDef.ActionType.BLOCK; actionType ++) {

			float percent = 0;
			if(sumTotalCountList.ContainsKey(actionType)){
				int totalCount = sumTotalCountList[actionType];
				if(totalCount != 0){
					// Example: 7 successes out of 9 → 77.8%, rounded up to 78.
					percent = ((float)sumSuccessCountList[actionType]/(float)totalCount)*100;
				}
			}else{
				// An action no one tried is sent as 100 and noted so it can become −1 afterwards.
				actionNoActionList.Add(actionType);
				percent = 100;
			}
			actionPercentList.Add(actionType,Mathf.CeilToInt(percent));
		}
		
		
		form.AddField("point1",myTeam.mySetCount);
		form.AddField("point2",enemyTeam.mySetCount);
		form.AddField("team_skill_flg",rallyAction.teamSkillFlg);
		form.AddField("team_skill_bonus_flg",rallyAction.teamSkillBonusFlg);
		// League matches send the five percentages; training and tutorial matches send event data
		// with best power for events, or the training ID with power 0; tournament matches send
		// percentages and best power; any other mode posts only the shared fields to the friend
		// endpoint.
		if (AppMgr.preScene == SurfDef.Scene.SCENE_LEAGUE)
		{
			form.AddField("training_id", AppMgr.battleData.trainingData.trainingID);
			form.AddField("league_id", AppMgr.nowBattleLeagueId);
			form.AddField("serve",actionPercentList[BattleDef.ActionType.SERVE]);
			form.AddField("receive",actionPercentList[BattleDef.ActionType.RECEIVE]);
			form.AddField("toss",actionPercentList[BattleDef.ActionType.TOSS]);
			form.AddField("spike",actionPercentList[BattleDef.ActionType.SPIKE]);
			form.AddField("block",actionPercentList[BattleDef.ActionType.BLOCK]);
			battleWebClient.callWebApi(AppMgr.GetWebServerApiAddr() + "league/battleresult", this.callBackBattleResult, form);
		}
		else if (AppMgr.preScene == SurfDef.Scene.SCENE_TRAINING ||
			TutorialMgr.Instance.isCleared() == false) {
			if (AppMgr.battleData.nowEventID != 0) {
				form.AddField ("event_id", AppMgr.eventTrainingDataList [AppMgr.nowSelectedEventId].eventID);
				form.AddField ("training_id", AppMgr.battleData.nowEventID);
				form.AddField ("high_total_power", rallyAction.getMaxTotalPower ());
				int diff = rallyAction.getMaxTotalPowerDiffDeckBonusSpecialPoint (rallyAction.getMaxTotalPower ());
				form.AddField ("high_total_power_diff_special_up", diff);
			} else {
				form.AddField ("training_id", AppMgr.battleData.trainingData.trainingID);
				form.AddField ("high_total_power", 0);
			}
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "battle/result", this.callBackBattleResult, form);
		} else if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION){
			form.AddField ("champion_id", AppMgr.conventionID);
			form.AddField("serve",actionPercentList[BattleDef.ActionType.SERVE]);
			form.AddField("receive",actionPercentList[BattleDef.ActionType.RECEIVE]);
			form.AddField("toss",actionPercentList[BattleDef.ActionType.TOSS]);
			form.AddField("spike",actionPercentList[BattleDef.ActionType.SPIKE]);
			form.AddField("block",actionPercentList[BattleDef.ActionType.BLOCK]);
			form.AddField ("high_total_power", rallyAction.getMaxTotalPower ());
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "champion/battleresult", this.callBackBattleResult, form);
		} else {
			battleWebClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/battleresult", this.callBackBattleResult, form);
		}
		// Done after the request is built, so the server gets 100 for unused actions while local
		// display uses −1.
		foreach(BattleDef.ActionType actionType in actionNoActionList){
			actionPercentList[actionType] = -1;
		}
	}
	/// <summary>
	/// Reply to any result request. Tournament ticket data is refreshed from the same text, the
	/// court is put back at rest, the rally view is hidden, and a BattleResult component is added
	/// and given the reply. The frame rate drops to 30 for the result screen.
	/// </summary>
	public void callBackBattleResult(string text){
		System.Collections.Generic.Dictionary<string, object> dic
		= MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string, object>;
		
		if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION) {
			webCallBackConventionRetire(text);
		}
		this.setCourtRotation (false,null,null);
		this.rallyAction.gameObject.SetActive (false);
		this.autoModeObj.depth = 5;
		this.result = this.gameObject.AddComponent<BattleResult> ();
		this.result.setBattleMgr (this);
		this.result.set (dic);
		
		Application.targetFrameRate = 30;
	}
	/// <summary>
	/// Items used during the match are handed back before leaving, since a retired match does not
	/// consume them.
	/// </summary>
	public void retire(){
		
		//使用したアイテムを記録
		if(setTime != null &&
		   setTime.itemWindow != null &&
		   setTime.itemWindow.getItemUseList() != null){
			foreach (var data in setTime.itemWindow.getItemUseList()) {
				AppMgr.DebugLog (SurfDef.DebugLogType.INFO, "item_id = " + data.Key + " value = " + data.Value);
				// Each used item's count is added back; itemValueList must already hold every used
				// item ID.
				AppMgr.userData.itemValueList[data.Key] += data.Value;
			}
		}
		
		openCircleLoading (0.502f);
		
		// Training and tournament matches post a retire request, and the reply goes to
		// webCallBackRetire.
		if (AppMgr.preScene == SurfDef.Scene.SCENE_TRAINING) {
			WWWForm form = new WWWForm ();
			if (AppMgr.battleData.nowEventID != 0) {
				form.AddField ("event_id", AppMgr.eventTrainingDataList [AppMgr.nowSelectedEventId].eventID);
				form.AddField ("training_id", AppMgr.battleData.nowEventID);
			} else {
				form.AddField ("training_id", AppMgr.battleData.trainingData.trainingID);
			}
			battleWebClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/retire", this.webCallBackRetire, form);
		} else if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION){
			WWWForm form = new WWWForm ();
			form.AddField ("champion_id", AppMgr.conventionID);
			battleWebClient.callWebApi (AppMgr.GetWebServerApiAddr () + "champion/battleresult/retire", this.webCallBackRetire, form);
		} else {
			// Other modes have no server retire call, so the callback runs at once with empty
			// text.
			webCallBackRetire("");
		}
	}
	/// <summary>
	/// Hides the loading circle, refreshes tournament tickets when coming from a tournament, lowers
	/// the frame rate to 30 and leaves through backScene.
	/// </summary>
	public void webCallBackRetire(string text){
		
		hideCircleLoading ();
		
		// 大会演出ではリトライ時に情報更新を行うため、結果自体による処理がほとんどない。
		if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION) {
			webCallBackConventionRetire(text);
		}
		
		Application.targetFrameRate = 30;
		backScene();
	}

	/// <summary>
	/// Static, so both the result and the retire path can call it; each ticket field is updated
	/// only when its key is in the reply.
	/// </summary>
	public static void webCallBackConventionRetire(string text){
		System.Collections.Generic.Dictionary<string, object> dic
			= MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string, object>;
		if(dic.ContainsKey("ticket_now"))
		{
			AppMgr.userData.championPoint = Convert.ToInt32(dic["ticket_now"]);
		}
		if(dic.ContainsKey("ticket_date"))
		{
			AppMgr.conventionPointRecoverTime = Convert.ToDateTime(dic["ticket_date"]);
		}
	}

	/// <summary>
	/// The cheer bonus is the friend's cheer power, or else their level divided by 10, and never
	/// less than 1. Example: level 35 → 3. Level 5 → 0 → 1.
	/// </summary>
	public IEnumerator cheerTensionUp(){
		// 応援分のテンションを増やす
		int upper = 0;
		if (AppMgr.battleData.cheerPlayerData.cheerPower > 0) {
			upper = AppMgr.battleData.cheerPlayerData.cheerPower;
		} else {
			upper = (int)(AppMgr.battleData.cheerPlayerData.charaData.totalStatus.lv / 10);
		}
		if (upper < 1) { upper = 1; }
		// Tension only rises after the gauge effect has played, so the number does not jump ahead
		// of it.
		float time = teamGaugeEffect();
		yield return new WaitForSeconds(time);
		this.upTension (BattleDef.TeamType.MY_TEAM, upper, 0.0f);
		yield return new WaitForSeconds(0.2f);

		// After the tutorial, backBattlePhase returns to the phase before CHEER, which is PLAY
		// when this was started from gameStart; during the tutorial the match goes to PLAY
		// directly.
		if(TutorialMgr.Instance.isCleared()){
			backBattlePhase();
		}else{
			changeBattlePhase(BattleDef.Phase.PLAY);
		}
		this.autoModeObj.depth = 15;
		yield return 0;
	}

	/// <summary>
	/// Shows the buff on every filled slot of the given team with a single sound, then returns to
	/// the previous phase.
	/// </summary>
	public void supportBondsSkill(Skill skillData, BattleDef.TeamType teamType){
		myTeam.setTeamObjEnable(true);
		bool objSEFlg = false;
		foreach (Character chara in getTeam(teamType).members.Values) {
			if(chara.charaData.masterCharaId == 0){
				continue;
			}
			chara.charaBattleIconScript.buffMaxEnable(true,skillData.skillType);
			chara.updateBuffIcon();
			objSEFlg = true;
		}
		//エフェクト表示とSEは1回だけに
		if(objSEFlg){
			objSound.PlaySE(39);
		}
		backBattlePhase();
	}
	
	/// <summary>
	/// Does nothing when the phase is unchanged, so previousBattlePhase keeps the last different
	/// phase. backBattlePhase relies on this: calling PLAY→PLAY must not make PLAY its own
	/// "previous" phase.
	/// </summary>
	public static void changeBattlePhase(BattleDef.Phase phase){
		if (nowBattlePhase == phase) {
			return;
		}
		previousBattlePhase = nowBattlePhase;
		nowBattlePhase = phase;
	}

	/// <summary>
	/// Returns to the phase before the current one. It only goes back one step, because
	/// changeBattlePhase keeps a single previous phase.
	/// </summary>
	public static void backBattlePhase(){
		changeBattlePhase(previousBattlePhase);
	}

	public BattleDef.Phase getPreviousPhase(){
		return previousBattlePhase;
	}
	
	#region EventFunctions
	
	/// <summary>
	/// Turns the court-rotation effect on (tweens with a callback) or resets the court to its rest
	/// pose. The reset exits early if the court is already at its default position.
	/// </summary>
	public void setCourtRotation(bool setEnable, MonoBehaviour callBackObj = null, string callBackMethod = null){
			setEnemyTeamCourtSelectEnable (false);
			this.courtObject.enabled = setEnable;
			if (setEnable) {
				// 回りだす処理
				foreach (var tween in courtTweenerList) {
					// The callback is added on every enable, so repeated enables add more
					// listeners to the same tweens.
					EventDelegate.Add(tween.onFinished, new EventDelegate(callBackObj,callBackMethod));
					tween.ResetToBeginning ();				
					tween.PlayForward ();
					
				}
				BGGroupTweenAlpha.PlayForward();
				// While rotating, both court panels are raised by COURT_ALL_DEPTH_CHANGE and the
				// serve-ball panel follows the player's court panel.
				courtPanel.depth = BattleDef.COURT_ALL_DEPTH_NORMAL + BattleDef.COURT_ALL_DEPTH_CHANGE;
				courtMyPanel.depth = BattleDef.COURT_MY_DEPTH_NORMAL + BattleDef.COURT_ALL_DEPTH_CHANGE;
				serveBallPanel.depth = courtMyPanel.depth;
				
				// The player's libero and support icons are hidden, and the enemy also hides its
				// bench; the other icons play their rotation tweens.
				foreach(var member in myTeam.members){
					if(Character.getStandPosType(member.Key) == BattleDef.CharaPosType.LIBERO ||
						Character.getStandPosType(member.Key) == BattleDef.CharaPosType.SUPPORT){
						member.Value.gameObject.SetActive (false);
					}else{
						member.Value.charaBattleIconScript.rotaTween.PlayForward ();
					}
				}
				
				foreach(var member in enemyTeam.members){
					if(Character.getStandPosType(member.Key) == BattleDef.CharaPosType.BENCH || 
						Character.getStandPosType(member.Key) == BattleDef.CharaPosType.LIBERO || 
						Character.getStandPosType(member.Key) == BattleDef.CharaPosType.SUPPORT){
						member.Value.gameObject.SetActive (false);
					}else{
						member.Value.charaBattleIconScript.rotaTween.PlayForward ();
					}
				}
				myTeam.resetRotation (false,false);
				enemyTeam.resetRotation (false,false);
				
				// Only the serving side's ball anchor tweens.
				serveBallObj [(int)this.ServeTeam].ResetToBeginning ();
				serveBallObj [(int)this.ServeTeam].PlayForward ();
			}else{
				// 回りだす処理の白紙化
				if(courtObject.transform.localPosition == BattleDef.COURT_DEFAULT_POS)
					return;
				courtObject.transform.localRotation = Quaternion.Euler (Vector3.zero);
				courtObject.transform.localScale = Vector3.one;
				courtObject.transform.localPosition = BattleDef.COURT_DEFAULT_POS ;
				
				BGGroupTweenAlpha.ResetToBeginning();
				
				courtPanel.depth = BattleDef.COURT_ALL_DEPTH_NORMAL;
				courtMyPanel.depth = BattleDef.COURT_MY_DEPTH_NORMAL;
				serveBallPanel.depth = courtMyPanel.depth;
				serveBallObj [(int)this.ServeTeam].transform.localRotation = Quaternion.Euler (new Vector3(0f,0f,0f));
				foreach (var member in myTeam.members) {
					member.Value.gameObject.SetActive (true);
					member.Value.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
				}
				
				foreach (var member in enemyTeam.members) {
					member.Value.gameObject.SetActive (true);
					// Enemy icons are turned 180 degrees to face the player's side.
					member.Value.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,180));
				}
				
				
			}
	}
	
	
	public void longTapCharaIcon(){
	}
	public void tapCharaIconMiniGame(Character chara){
	}
	
	/// <summary>
	/// Shared handler for the battle buttons, picked by the clicked button's name; it does nothing
	/// while a character is being dragged. Most cases check the phase first.
	/// </summary>
	public void tapBtn(){
		
		if(CharacterDragDrop.isDragDrop)
			return;

		switch(UIButton.current.name){
		case "MenuBtn":
			// Pausing is allowed from PLAY or an existing pause, and running tweens are frozen.
			if(nowBattlePhase == BattleDef.Phase.PLAY ||
				nowBattlePhase == BattleDef.Phase.POSE_TIME){
				changeBattlePhase(BattleDef.Phase.POSE_TIME);
				poseFrame.SetActive (true);
				this.setAllTweenStop (true);
			}
		break;
		case "PlayBtn":
		case "PoseCloseBtn":
			// Resuming also works from RESULT and END, and switches to PLAY.
			if(nowBattlePhase == BattleDef.Phase.POSE_TIME ||
			   nowBattlePhase == BattleDef.Phase.RESULT ||
			   nowBattlePhase == BattleDef.Phase.END){
				isPose = false;
				changeBattlePhase(BattleDef.Phase.PLAY);
				poseFrame.SetActive (false);
				playBtn.SetActive (false);
				this.setAllTweenStop (false);
			}
		break;
		// Speed can change in PLAY, pause or cheer; only one of the two speed buttons shows at a
		// time.
		case "SpeedUpBtn":
			if(nowBattlePhase == BattleDef.Phase.PLAY ||
			   nowBattlePhase == BattleDef.Phase.POSE_TIME ||
				nowBattlePhase == BattleDef.Phase.CHEER){
				speedDownBtn.gameObject.SetActive(true);
				speedUpBtn.gameObject.SetActive(false);
				speedUpEnable = true;
				logList.setBigLogTweenTime(speedUpEnable);
			}
		break;
		case "SpeedDownBtn":
			if(nowBattlePhase == BattleDef.Phase.PLAY ||
			   nowBattlePhase == BattleDef.Phase.POSE_TIME ||
				nowBattlePhase == BattleDef.Phase.CHEER){
				speedDownBtn.gameObject.SetActive(false);
				speedUpBtn.gameObject.SetActive(true);
				speedUpEnable = false;
				logList.setBigLogTweenTime(speedUpEnable);
			}
		break;
		case "AutoBtn":
			if(nowBattlePhase == BattleDef.Phase.PLAY ||
			   nowBattlePhase == BattleDef.Phase.POSE_TIME ||
				nowBattlePhase == BattleDef.Phase.CHEER){
		
				nonAutoBtn.gameObject.SetActive(true);
				autoBtn.gameObject.SetActive(false);
				// Auto mode turns off touch and log actions; with TOUCH_ACTION_ENABLE false,
				// oneRally no longer offers the player a controlled serve.
				BattleDef.TOUCH_ACTION_ENABLE = false;
				BattleDef.LOG_ACTION_ENABLE = false;
				autoModeObj.gameObject.SetActive (true);
			}
		break;
		// Leaving auto mode has no phase check.
		case "NonAutoBtn":
			autoBtn.gameObject.SetActive(true);
			nonAutoBtn.gameObject.SetActive(false);
			BattleDef.TOUCH_ACTION_ENABLE = true;
			BattleDef.LOG_ACTION_ENABLE = true;
			autoModeObj.gameObject.SetActive (false);
		break;
		case "SetTimeEndBtn":
			this.autoModeObj.depth = 15;
			foreach(Character chara in myTeam.members.Values){
				if(chara.charaData.userCharaId == 0){
					continue;
				}
				chara.charaBattleIconScript.setTimeEnable(false);
			}
			setTime.closeWindow();
			// A timeout (any phase other than SET_TIME) resumes play through setTimeEndCoroutine;
			// a set break starts the next set instead.
			if(nowBattlePhase != BattleDef.Phase.SET_TIME){
				StartCoroutine(setTimeEndCoroutine());
			}else{
				// After a set ends, tension goes back to the midpoint. Adding 50 minus the current
				// value makes 80 become 50 (−30) and 20 become 50 (+30). isAction false stops this
				// reset from setting off excite-ready.
				float upper = 50f - myTeam.getTension();
				upTension(BattleDef.TeamType.MY_TEAM,upper,0.0f,false);
				exciteReadyEnable(false);
				setNextSet();
			}
		break;
		case "LogBtn":
			logList.setPanelAlpha(1);
			battleMenu.onLogWindow(true);
			StartCoroutine (logList.nowSetLogDisplay());
		break;
		case "LogCloseBtn":
			logList.setPanelAlpha(0);
			battleMenu.onLogWindow(false);
			logList.resetMenuLogDisplay();
		break;
		// The cheer can be used once: the button is greyed out and disabled after the tap.
		case "CheerBtn":
			if (nowBattlePhase == BattleDef.Phase.PLAY ||
			    nowBattlePhase == BattleDef.Phase.POSE_TIME) {
					this.autoModeObj.depth = 5;
					this.cheerAction.tapCheer (AppMgr.battleData.cheerPlayerData.charaData);
					cheerBtn.setBtnColorInChild (Color.gray, true);
					cheerBtn.enabled = false;
			}
		break;
		case "TimeBtn":
			if( nowBattlePhase == BattleDef.Phase.PLAY ||
			    nowBattlePhase == BattleDef.Phase.POSE_TIME){
				this.autoModeObj.depth = 5;
				// A timeout goes through upUseSupportCount, and items are blocked during it.
				changeBattlePhase(BattleDef.Phase.TIME);
				objSound.PlaySE (33);
				supportBondsAction.upUseSupportCount();
				setTime.openWindow ();
				
				
				setTime.itemBtnEnable(false);
				touchAction.setMagnetTweenScaleActiveMyTeamAll(true);
				
				foreach (Character chara in myTeam.members.Values) {
					if(chara.charaData.userCharaId == 0){
						continue;
					}
					chara.charaRota.stopCoroutine();
					chara.charaBattleIconScript.setTimeEnable(true);
				}

				myTeam.setTimePos(false);
				enemyTeam.setTimePos(false);
				
				if(supportBondsAction.getUseSupportCount() <= 0){
					timeBtnEnable(false);
				}
				
				this.serveBallList[(int)ServeTeam].gameObject.SetActive (false);
				this.serveBallList[(int)ballPosTeamChange(ServeTeam)].gameObject.SetActive (false);
			}
		break;
		case "SupportBtn":
			myTeam.setTeamObjEnable(false);
			setTime.resetViewChara ();
			this.actionSelect.openSupportWindow (BattleDef.TeamType.MY_TEAM);
			// Entering SUPPORT_BONDS_SKILL records the current phase as previous, which Update's
			// support branch reads to decide what the skill costs.
			changeBattlePhase(BattleDef.Phase.SUPPORT_BONDS_SKILL);
			break;
		}
	}
	
	/// <summary>
	/// Ends a timeout: both teams get resetRotation(true, false), and after 0.4s the phase returns
	/// to PLAY so battleStep can go on.
	/// </summary>
	IEnumerator setTimeEndCoroutine(){
		objSound.PlaySE (33);
		myTeam.resetRotation(true,false);
		enemyTeam.resetRotation(true,false);
		touchAction.setMagnetTweenScaleActiveMyTeamAll(false);

		myTeam.benchIconChangeSize (BattleDef.BENCH_CHARA_SIZE);
		enemyTeam.benchIconChangeSize (BattleDef.BENCH_CHARA_SIZE);

		yield return new WaitForSeconds (0.4f);
		changeBattlePhase(BattleDef.Phase.PLAY);
		yield return 0;
	}

	/// <summary>
	/// Pausing disables every running tween except the pause button and remembers it. Resuming
	/// replays only those, then forgets them. Tweens destroyed meanwhile are skipped.
	/// </summary>
	public void setAllTweenStop(bool enable){
		if(enable == true){
			// Only enabled tweens are stored, so tweens that were already idle stay idle after
			// resuming.
			UITweener[] tweens = objNGUIRoot.GetComponentsInChildren<UITweener> ();
			for(int num=0;num<tweens.Length;num++){
				if(tweens[num].enabled == false){
					continue;
				}
				// A tween on an object named PoseBtn keeps running during the pause.
				if(tweens[num].name == "PoseBtn"){
					continue;
				}
				allTweenList.Add(tweens[num]);
				tweens[num].enabled = false;
			}
		}else{
			foreach (var tween in allTweenList) {
				if(tween == null)
					continue;
				tween.PlayForward();
			}
			allTweenList.Clear ();
		}
	}
	/// <summary>
	/// Finds the block for id among at most 1000 "$ID" markers. The text is consumed as it goes, so
	/// the $INFO read below starts after the matched id. int.Parse throws if the id text is not
	/// numeric.
	/// </summary>
	public void scriptAnalysisTouchActionPos(int id){
		string scriptTxt = scriptTxtLoaderTouchActionPos;
		string analysisTxt = "$ID";
		int analysisStrPos,analysisStrPos2;
		bool isLoop = false;
		
		// Each pass cuts scriptTxt past the next $ID and reads the rest of that line as the ID, so
		// a newline must follow each ID, or IndexOf returns −1 and Substring throws. Passes that
		// find no $ID change nothing.
		for(int num=0;num<1000;num++){
			string tmpStr = string.Empty;
			analysisStrPos = scriptTxt.IndexOf(analysisTxt);
			
			if(analysisStrPos != -1){
				// セリフの解析と格納
				scriptTxt = scriptTxt.Substring(analysisStrPos + analysisTxt.Length);
				analysisStrPos2 = scriptTxt.IndexOf('\n');
				tmpStr = scriptTxt.Substring(0,analysisStrPos2);
				tmpStr = TxtLoader.ScriptMsgReplace(tmpStr);
				int tmpID = int.Parse(tmpStr);
				if(tmpID == id){
					isLoop = true;
					break;
				}
			}
		}
		
		// scriptが見つかるまで
		if (isLoop) {
			// 情報エリアを解析
			int charaId = TxtLoader.getAnalysisInt (scriptTxt, "$INFO", "$CHARA_ID", 0);
			string action = TxtLoader.getAnalysisString (scriptTxt, "$INFO", "$ACTION_TYPE", 1);
			float charaPosX = TxtLoader.getAnalysisFloat (scriptTxt, "$INFO", "$CHARA_POS_X", 2);
			float charaPosY = TxtLoader.getAnalysisFloat (scriptTxt, "$INFO", "$CHARA_POS_Y", 3);
			float charaScale = TxtLoader.getAnalysisFloat (scriptTxt, "$INFO", "$CHARA_SCALE", 4);
			
			// 位置情報などをキャラクターに登録する。
			BattleDef.TouchActionCutInData tmpCutInData = new BattleDef.TouchActionCutInData ();
			// The key is charaId + "_" + the ACTION_TYPE text. isActionSprite looks for
			// "<id>_<action>_1", so for character 12 and action 3 the script's action text must be
			// "3_1" to give "12_3_1".
			tmpCutInData.position = new Vector3 (charaPosX, charaPosY);
			tmpCutInData.size = charaScale;
			// The first entry for a character/action key wins, and later duplicates are ignored.
			if (touchAction.actionCutInFacePositionList.ContainsKey (charaId + "_" + action) == false) {
				touchAction.actionCutInFacePositionList.Add (charaId + "_" + action, tmpCutInData);
			}
		}
	}
		
	/// <summary>
	/// Stops if the item is at its limit. Otherwise it closes the item window, uses the item and
	/// blocks further items; a stamina item restores every filled member and refreshes the break
	/// screen if that member is on view.
	/// </summary>
	public void useRecoveryItem(ItemIcon item){
		
		if(setTime.itemWindow.getIsMax() == true){
			return;
		}
		setTime.itemWindow.closeWindow ();
		setTime.itemWindow.useRecoveryItem ();
		setTime.itemBtnEnable (false);
		MasterDataItem data = item.getItemData();

		switch(data.itemType){
		case MasterDataItem.ItemType.RECOVERY_STAMINA:
			foreach (var member in BattleMgr.myTeam.members){
				if(member.Value == null)
					continue;
				if(member.Value.charaData.masterCharaId == 0){
					continue;
				}
				// キャラ全員行動回数回復
				member.Value.updateStamina(data.itemValue,data.percentFlag,false);
				member.Value.charaBattleIconScript.buffMaxEnable(true,Skill.SkillType.CARE);

				// set中ならキャラデータを再取得する必要がある
				if(member.Value.charaData.userCharaId == setTime.getViewCharaID()){
					setTime.setData(member.Value,true);
				}
			}
			break;
		}
	}
	
	#endregion

	/// <summary>
	/// Moves the given team's tension and the opponent's by the opposite amount.
	/// </summary>
	public void upTension(BattleDef.TeamType team, float addTension, float delay = 0.0f, bool isAction = true){
		this.tweenThunder.ResetToBeginning();
		this.tweenThunder.PlayForward();

		// The given team's tension before the change, kept for the crossing checks below.
		float beforeTension = getTeam (team).getTension ();
		
		// The opponent moves by the opposite amount; both updates name checkTensionMax on this
		// object as their callback.
		switch(team){
		case BattleDef.TeamType.MY_TEAM:
			getTeam(BattleDef.TeamType.ENEMY_TEAM).updateTension(-addTension,delay,"checkTensionMax",this.gameObject);
		break;
		case BattleDef.TeamType.ENEMY_TEAM:
			getTeam(BattleDef.TeamType.MY_TEAM).updateTension(-addTension,delay,"checkTensionMax",this.gameObject);
		break;
		}
		getTeam(team).updateTension(addTension,delay,"checkTensionMax",this.gameObject);

		// Crossing 0, 25, 50, 75 or 100 in either direction shows excite-ready. The second check
		// reads the gauge as 100 minus the value, so falling past a mark counts too. Example: 48 →
		// 52 crosses 50. 27 → 23 crosses 75 when mirrored.
		if(BattleDef.TOUCH_ACTION_ENABLE == true && isAction == true){
			float upTension = getTeam (team).getTension ();
			if (upTension <= 0 && beforeTension > 0 ||
			    upTension >= 25 && beforeTension < 25 ||
			    upTension >= 50 && beforeTension < 50 ||
			    upTension >= 75 && beforeTension < 75 ||
			    upTension >= 100 && beforeTension < 100) {
				exciteReadyEnable (true);
			}
			
			upTension = 100 - upTension;
			beforeTension = 100 - beforeTension;
			if (upTension <= 0 && beforeTension > 0 ||
			    upTension >= 25 && beforeTension < 25 ||
			    upTension >= 50 && beforeTension < 50 ||
			    upTension >= 75 && beforeTension < 75 ||
			    upTension >= 100 && beforeTension < 100) {
				exciteReadyEnable (true);
			}
		}
	}

	/// <summary>
	/// Reopens the break window one second later and calls myTeam.setTimePos(false).
	/// </summary>
	public IEnumerator resetItemSetTimePanel(){
		
		yield return new WaitForSeconds (1.0f);
		//逆コルーチンとして使われているため回復させて再度開かないといけない
		setTime.openWindow ();
		myTeam.setTimePos(false);
	}

	/// <summary>
	/// Finds the next bench pinch server after the last one used. If none is left, it puts back the
	/// original POSITION1 server and restarts the search from POSITION1.
	/// </summary>
	public Character changePinchServe(){
		Character chara = null;
		//リバースしてから戻す処理をする
		chara = myTeam.pinchServerBack ();
		if (searchPinchServeChara (false)) {
			// Records the original POSITION1 player only on the first swap.
			if(originalServeChara == null){
				originalServeChara = myTeam.members[BattleDef.StandCharaPosType.POSITION1];
			}
			chara = getPinchServeChara ();
			myTeam.setPinchServerCharaData (chara);
			myTeam.pinchServerStart ();
		}else {
			// With no pinch server left, the original server comes back and the search starts over
			// from POSITION1.
			chara = originalServeChara;
			myTeam.setPinchServerCharaData (chara);
			myTeam.pinchServerStart ();
			nowSearchPichServePos = BattleDef.StandCharaPosType.POSITION1;

		}
		return chara;
	}

	/// <summary>
	/// Stored for Update's SUPPORT_BONDS_SKILL branch to apply.
	/// </summary>
	public void setReservSupportData(BattleDef.ReservAction reserv){
		reservSupportData = reserv;
	}

	/// <summary>
	/// Shows and plays every flow tween, and returns the longest duration plus delay among tweens
	/// on FlowSplite_01 objects only, so the caller can wait that long.
	/// </summary>
	public float changeFlowAction(){
		float longestLength = 0;
		objSound.PlaySE (13);
		foreach (UITweener script in this.changeFlowTweenList) {
			script.gameObject.SetActive(true);
			if(longestLength < script.duration + script.delay && script.gameObject.name == "FlowSplite_01"){
				longestLength = script.duration + script.delay;
			}
			script.ResetToBeginning();
			script.PlayForward();
		}
		return longestLength;
	}

	public void hideChangeFlowObj(){
		foreach (UITweener script in this.changeFlowTweenList) {
			script.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Greys or whitens the time button's children and sets whether it responds.
	/// </summary>
	public void timeBtnEnable(bool enable){

		Color color = Color.gray;
		if (enable) {
			 color = Color.white;
		}
		timeBtn.setBtnColorInChild (color, true);
		timeBtn.enabled = enable;
	}
	/// <summary>
	/// Turns the rally-time buttons on or off together. The time button also stays off while no
	/// support uses remain, and the cheer button stays off once the cheer has been used. On enable,
	/// the team gauge panel goes to depth 3.
	/// </summary>
	public void rallyTimeButtonEnable(bool enable){


		timeBtn.enabled = enable;
		menuBtn.enabled = enable;
		cheerBtn.enabled = enable;
		speedUpBtn.enabled = enable;
		speedDownBtn.enabled = enable;

		bool isSwapEnable = enable;
		bool isTimeEnable = true;
		if(!myTeam.getPinchServerCharaData()){
			isSwapEnable = false;
		}
		Color color = Color.white;
		if(!enable){
			color = Color.gray;
		}
		menuBtn.setBtnColorInChild (color, true);
		speedUpBtn.setBtnColorInChild (color, true);
		speedDownBtn.setBtnColorInChild (color, true);
		
		//スワップはピンチサーバーがリバーサ以降は選択できないので色を変える
		color = Color.white;
		if(!isSwapEnable){
			color = Color.gray;
		}
		color = Color.white;
		if(supportBondsAction.getUseSupportCount() <= 0){
			isTimeEnable = false;
		}
		if(!isTimeEnable){
			color = Color.gray;
		}
		timeBtn.setBtnColorInChild(color,true);
		timeBtnEnable(isTimeEnable);

		color = Color.white;
		if(this.cheerAction.getIsCheer()){
			color = Color.gray;
			cheerBtn.enabled = false;
		}
		cheerBtn.setBtnColorInChild(color,true);
		if (enable) {
			this.teamGaugePanel.depth = 3;
		}
	}
	/// <summary>
	/// Restarts every gauge tween, starts the delayed gauge sound, and returns the longest delay
	/// plus duration so cheerTensionUp can wait that long.
	/// </summary>
	public float teamGaugeEffect(){
		float longestLength = 0;
		for (int i = 0; i < this.teamGaugeEffectTweeners.Length; i ++) {
			if (longestLength < this.teamGaugeEffectTweeners [i].delay + this.teamGaugeEffectTweeners [i].duration) {
				longestLength = this.teamGaugeEffectTweeners [i].delay + this.teamGaugeEffectTweeners [i].duration;
			}
			this.teamGaugeEffectTweeners [i].ResetToBeginning ();
			this.teamGaugeEffectTweeners [i].PlayForward ();
		}
		this.StartCoroutine (this.teamGaugeEffectSE.delayPlaySound ());
		return longestLength;
	}

	/// <summary>
	/// True when the player's team serves, its POSITION1 player has not been substituted, and some
	/// unsubstituted bench member after nowSearchPichServePos holds a memory whose skill is
	/// PINCH_SERVE. It leaves the search position unchanged.
	/// </summary>
	public bool searchPinchServeChara(bool isChanged = false){
		bool isExist = false;
		if(ServeTeam == BattleDef.TeamType.ENEMY_TEAM){
			return isExist;
		}
		Character leaderCharacter = myTeam.members[BattleDef.StandCharaPosType.POSITION1];
		if(leaderCharacter.isCharaChange){
			return isExist;
		}
		foreach (var member in myTeam.members) {
			// The search resumes after nowSearchPichServePos, so repeated calls go through the
			// bench in order.
			if(member.Key <= nowSearchPichServePos){
				continue;
			}
			if(Character.getStandPosType(member.Key) != BattleDef.CharaPosType.BENCH){
				continue;
			}
			if(member.Value.isCharaChange){
				continue;
			}
			foreach(var memory in member.Value.charaData.MemoryIDList)
			{
				MemoryData data = AppMgr.memoryDataList[memory];
				if(data.skillData.actionType == BattleDef.ActionType.PINCH_SERVE)
				{
					isExist = true;
					break;
				}
			}
			if(isExist){
				//キャラ数分まわってしまうので
				//なければ常にレシーブ順で奥から回ってくるキャラを指名
				//ピンチサーバーキャラが見つかったらループを抜ける
				break;
			}
		}
		return isExist;
	}
	/// <summary>
	/// Applies the same checks as searchPinchServeChara and also leaves the search position
	/// unchanged.
	/// </summary>
	public bool searchPinchServeCharaReverce(){
		bool isExist = false;
		if(ServeTeam == BattleDef.TeamType.ENEMY_TEAM){
			return isExist;
		}
		Character leaderCharacter = myTeam.members[BattleDef.StandCharaPosType.POSITION1];
		if(leaderCharacter.isCharaChange){
			return isExist;
		}
		foreach (var member in myTeam.members) {
			if(member.Key <= nowSearchPichServePos){
				continue;
			}
			if(Character.getStandPosType(member.Key) != BattleDef.CharaPosType.BENCH){
				continue;
			}
			if(member.Value.isCharaChange){
				continue;
			}
			foreach(var memory in member.Value.charaData.MemoryIDList)
			{
				MemoryData data = AppMgr.memoryDataList[memory];
				if(data.skillData.actionType == BattleDef.ActionType.PINCH_SERVE)
				{
					isExist = true;
					break;
				}
			}
			if(isExist){
				//キャラ数分まわってしまうので
				//なければ常にレシーブ順で奥から回ってくるキャラを指名
				//ピンチサーバーキャラが見つかったらループを抜ける
				break;
			}
		}
		return isExist;
	}

	/// <summary>
	/// Returns the next bench pinch server after nowSearchPichServePos and moves the position to
	/// it. It returns null when the enemy serves or POSITION1 was substituted, and unlike the
	/// searches it does not skip substituted bench members.
	/// </summary>
	public Character getPinchServeChara(){
		Character chara = null;
		if(ServeTeam == BattleDef.TeamType.ENEMY_TEAM){
			return chara;
		}

		Character leaderCharacter = myTeam.members[BattleDef.StandCharaPosType.POSITION1];
		if(leaderCharacter.isCharaChange){
			//人間が入れ替わっていたらだめですね
			return chara;
		}
		
		foreach (var member in myTeam.members) {
			if(member.Key <= nowSearchPichServePos){
				continue;
			}
			if(Character.getStandPosType(member.Key) != BattleDef.CharaPosType.BENCH){
				continue;
			}
			foreach(var memory in member.Value.charaData.MemoryIDList)
			{
				MemoryData data = AppMgr.memoryDataList[memory];
				if(data.skillData.actionType == BattleDef.ActionType.PINCH_SERVE)
				{
					chara = member.Value;
					nowSearchPichServePos = member.Key;
					break;
				}
			}
			if(chara != null){
				//キャラ数分まわってしまうので
				//なければ常にレシーブ順で奥から回ってくるキャラを指名
				//ピンチサーバーキャラが見つかったらループを抜ける
				break;
			}
		}
		// With no pinch server found, the current POSITION1 player is returned.
		if(chara == null){
			chara = leaderCharacter;
		}
		return chara;

	}
	
	public void battleResultCallTrainingClear()
	{
		if(result == null)
			return;
		result.callbackTrainingOpenBtn();
	}

	/// <summary>
	/// アプリがポーズ状態になったり、解除されたりする時にコールバックされます。
	/// </summary>
	public override void AppPause( bool pause )
	{
		// Only after the tutorial, and only in PLAY between rallies (no log action and rally phase
		// END), does an app pause open the pause menu.
		base.AppPause( pause );
		
		if (TutorialMgr.Instance.isCleared())
		{
			WWWForm form = new WWWForm();
			
			switch (nowBattlePhase)
			{
			// An app pause only opens the pause menu between rallies. During a log action or
			// presentation it is ignored.
			case BattleDef.Phase.PLAY:
				if (logList != null && logList.getIsLogAction() == true ||
					RallyAction.phase != RallyAction.RallyPhase.END) {
					break;
				}

				changeBattlePhase(BattleDef.Phase.POSE_TIME);
				poseFrame.SetActive (true);
				this.setAllTweenStop (true);
				
				break;
			}
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "AppPause " + pause);
		}
	}
	/// <summary>
	/// The back key pauses the same way as an app pause in PLAY, but without the tutorial check.
	/// </summary>
	public override void tapBackKeyMgr()
	{
		// アクション選択ダイアログなどでバックキーを押された場合は
		// そのダイアログを閉じる処理が行われるので
		// バトル中であればポーズボタンを押した扱いと同じ処理を行います。
		
		switch(nowBattlePhase){
		case BattleDef.Phase.PLAY:
			if (logList != null && logList.getIsLogAction() == true ||
			    RallyAction.phase != RallyAction.RallyPhase.END) {
				break;
			}
			
			changeBattlePhase (BattleDef.Phase.POSE_TIME);
			poseFrame.SetActive (true);
			this.setAllTweenStop (true);
			break;
		}
	}

	/// <summary>
	/// Plays a random crowd sound at most about once every 0.4s while play is idle.
	/// </summary>
	public void playBashSE(){
		randamBashSETimer += Time.deltaTime;
		if (randamBashSETimer <= 0.4f) {
			return;
		}
		randamBashSETimer = 0.0f;
		// Each listed crowd sound is equally likely.
		SurfDef.SE randamSE = BattleDef.RANDAM_BASH_SE_LIST [Random.Range (0, BattleDef.RANDAM_BASH_SE_LIST.Length)];
		objSound.PlaySE(randamSE, true);
	}

	/// <summary>
	/// Finds the component again when the static reference is null.
	/// </summary>
	public TouchAction getTouchAction(){
		if (touchAction == null) {
			touchAction = battleObjNGUI.transform.FindChild ("CourtPanel/TouchActionObject").GetComponent<TouchAction> ();
		}
		return touchAction;
	}
	/// <summary>
	/// A character has a touch action only when cut-in data was loaded under "charaID_action_1".
	/// </summary>
	public bool isActionSprite(int charaID, BattleDef.ActionType action){
		bool isActionSprite = false;
		if (getTouchAction ().actionCutInFacePositionList.ContainsKey (charaID + "_" + (int)action + "_1")) {
			isActionSprite = true;
		}
		return isActionSprite;
	}
	public BattleDef.TeamType getServeTeam(){
		return ServeTeam;
	}

	/// <summary>
	/// Loads and plays one voice line for an action, then unloads it. Serve and pinch serve use
	/// voice key 1, block 5, spike 4 and every other action 0; a missing clip plays nothing and the
	/// wait is 0.
	/// </summary>
	public IEnumerator playVoice(BattleDef.ActionType action, int charaID, bool interrupt = false,float waitTime = 0.0f){
		// Only one voice plays at a time. Without interrupt, a new request is dropped while one is
		// still loaded.
		if(voiceList != null){
			if(interrupt == false)
			{
				yield break;
			}
			Destroy (voiceList.gameObject);
			AssetBundleManager.UnloadAssetBundle(voiceAsset.bundleName);
			Resources.UnloadUnusedAssets();
		}
		// The optional delay runs before the bundle name is set.
		yield return new WaitForSeconds (waitTime);
		voiceAsset.bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaID.ToString("d3");
		voiceAsset.name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaID.ToString("d3");
		ASSET tmpAssetData = new ASSET();
		tmpAssetData.bundleName = voiceAsset.bundleName;
		tmpAssetData.name = voiceAsset.name;
		
		GameObject TempObj = null;
		// Waits for the voice prefab download; the result is instantiated so its clips can be
		// read.
		yield return AssetLoader.Instance.DownloadCoroutine<GameObject> (tmpAssetData.bundleName, tmpAssetData.name,
		                                          delegate(GameObject temp) {
			TempObj = temp;
		});
		
		GameObject voiceObj = Instantiate(TempObj) as GameObject;
		voiceList = voiceObj.GetComponent<VoiceList>();
		
		float voiceLength = 0f;
		switch (action) {
		case BattleDef.ActionType.SERVE:
		case BattleDef.ActionType.PINCH_SERVE:
			if(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[1]) != null){
				objSound.PlaySE(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[1]),true,1f);
				voiceLength = voiceList.GetClip(BattleDef.VOICE_KEY_NAME[1]).length;
			}
			break;
		case BattleDef.ActionType.BLOCK:
			if(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[5]) != null){
				objSound.PlaySE(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[5]),true,1f);
				voiceLength = voiceList.GetClip(BattleDef.VOICE_KEY_NAME[5]).length;
			}
			break;
		case BattleDef.ActionType.SPIKE:
			if(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[4]) != null){
				objSound.PlaySE(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[4]),true,1f);
				voiceLength = voiceList.GetClip(BattleDef.VOICE_KEY_NAME[4]).length;
			}
			break;
		default:
			if(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[0]) != null){
				objSound.PlaySE(voiceList.GetClip(BattleDef.VOICE_KEY_NAME[0]),true,1f);
				voiceLength = voiceList.GetClip(BattleDef.VOICE_KEY_NAME[0]).length;
			}
			break;
		}
		// Waits for the clip to finish before unloading.
		yield return new WaitForSeconds (voiceLength);
		if (voiceList != null) {
			// Unloads only if no later call has replaced the voice bundle meanwhile.
			if(voiceAsset.bundleName == tmpAssetData.bundleName){
				Destroy (voiceList.gameObject);
				voiceList = null;
				AssetBundleManager.UnloadAssetBundle (voiceAsset.bundleName);
				Resources.UnloadUnusedAssets ();
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Also sets isActionStart, which lets the next serve be player-controlled. The longest
	/// one-shot tween sets how long oneAction waits before the next step.
	/// </summary>
	private void exciteReadyEnable(bool enable){
		isActionStart = enable;
		if (enable == true) {
			exciteReadyObj.SetActive (true);
			for (int num = 0; num < exciteReadyTweenList.Length; num ++) {
				exciteReadyTweenList [num].ResetToBeginning ();
				exciteReadyTweenList [num].PlayForward ();
				// Only one-shot tweens count, and the timer only grows here; oneAction counts it
				// down.
				if (exciteReadyTweenList [num].style == UITweener.Style.Once && exciteReadyTweenList [num].duration + exciteReadyTweenList [num].delay > exciteReadyWaitTimer) {
					exciteReadyWaitTimer = exciteReadyTweenList [num].duration + exciteReadyTweenList [num].delay;
				}
				objSound.PlaySE (SurfDef.SE.TAPACTION_START, true);
			}
		} else {
			exciteReadyObj.SetActive (false);
		}
	}
	/// <summary>
	/// Friend battles return to BattlePreparation.startScene; other modes use the base scene
	/// history.
	/// </summary>
	public override void backScene(bool isUseHistory = false)
	{
		if (AppMgr.battleData.friendBattleID != 0)
		{
			changeSceneBackNone(BattlePreparation.startScene);
		}
		else
		{
			base.backScene(isUseHistory);
		}

		// Cleared after leaving, so a later battle does not take the friend or tournament route by
		// mistake.
		AppMgr.battleData.friendBattleID = 0;
		AppMgr.battleData.conventionBattleID = 0;
	}
}
