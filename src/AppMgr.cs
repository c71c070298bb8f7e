/*
 * Keeps game-wide state in static fields (user, characters, teams, master tables, campaign
 * windows) on a MonoBehaviour that survives scene loads, and offers static helpers that scenes
 * call. Awake sets up sound and, in debug builds, the FPS counter and overlay style. Update
 * advances the local game clock, counts down AP recovery and, once error_msg_enable is set, starts
 * BackTitle, which waits for a key press to return to the title. Errors pass from HandleLog or
 * callers through SetError into a maintenance popup or CreateErrorMessage. LoadScene and
 * LoadSceneAsync update nowScene and preScene, and getSceneBaseManager uses nowScene to find the
 * active scene's manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class AppMgr : MonoBehaviour
{
	// ゲームバージョン情報
	public static string serverUrlAsset;		//< 最新の AssetBundle が配置されている URL
	/// <summary>
	/// When non-null, GetWebServerAddr uses this in place of the default web server base, so the
	/// API and rule URLs are built on it; it must end with a slash because paths are appended
	/// directly.
	/// </summary>
	public static string serverUrlInspect;		//< 検査用APIサーバURL
	public static string serverUrlAppStore;		//< AppStore URL
	public static string serverUrlGooglePlay;	//< GooglePlay URL
	public static string googlePlayLicensKey;	//< GooglePlay ライセンスキー

	/// <summary>
	/// callAPReCalc returns early while this is null, so server AP resyncs only happen once a
	/// session string has been stored.
	/// </summary>
	public static string sessionId;				//< ユーザがログインした際にサーバから配布される文字列
	public static RuleData ruleData;					//< ルールデータ情報

	/// <summary>
	/// apNow and apMax are read every frame by Update and on focus loss by OnApplicationFocus;
	/// apDataReset overwrites them from server replies.
	/// </summary>
	public static UserData userData = new UserData();					//< ユーザデータ情報

	public static int charaDetailID;
	/// <summary>
	/// Set once in Awake with the integer overload of Random.Range, whose upper bound is exclusive,
	/// so the value is 1 or 2.
	/// </summary>
	public static int ballID;
	public static List<GashaData> gashaDataList;
	public static GashaDef.GashaType gashaType;
	public static Dictionary<int, EventTrainingData> eventTrainingDataList;
	public static int nowSelectedEventId;

	// Load周りで使用するためstatic化
	public static Dictionary<string, object> assetBundleVersions = new Dictionary<string, object>();       //< ダウンロードする AssetBundle のバージョンリスト
	public static TeamOrganizeDef.SceneStatus teamOrganizePhase = TeamOrganizeDef.SceneStatus.NORMAL;
	public static List<TeamData> teamDataList = new List<TeamData>();							//< チーム編成情報リスト
	/// <summary>
	/// statusCalc indexes this directly with each nonzero character ID from every team, so every
	/// such ID must be a key or a KeyNotFoundException is thrown.
	/// </summary>
	public static Dictionary<int, CharaData> charaDataList = new Dictionary<int, CharaData>();				//< キャラ情報リスト

	/// <summary>
	/// statusCalc finds an entry by the stored memory ID and then indexes again by that entry's
	/// userMemoryID, so keys are expected to equal each entry's userMemoryID.
	/// </summary>
	public static Dictionary<int, MemoryData> memoryDataList = new Dictionary<int, MemoryData>();			//< メモリー情報リスト
	/// <summary>
	/// webCallBackMemoryBoard replaces this reference with a new dictionary on each reply, so
	/// callers that keep the old reference do not see updates.
	/// </summary>
	public static Dictionary<int, MemoryBoard.Data> memoryBoardDataList = new Dictionary<int, MemoryBoard.Data>();	//<メモリーボード情報
	/// <summary>
	/// Starts null, unlike the neighbouring collections, so readers must check for null before use.
	/// </summary>
	public static Dictionary<int, TrainingData> trainingDataList = null;//< 育成対象情報リスト
	public static TeamData trainingTeamData = new TeamData();			//< 今回育成対象のチーム
	public static List<DeckBonusData> deckBonusList = new List<DeckBonusData>();					//< デッキボーナス情報
	public static Dictionary<long, DeckBonusData.SpecialUP> deckBonusSpecialUPList = new Dictionary<long, DeckBonusData.SpecialUP>();					//< デッキ合成目標パラメータUP量

	public static Dictionary<int, paymentProductData> paymentProductDataList = new Dictionary<int, paymentProductData>(); //< 商品IDリスト
	public static List<PaymentHistoryData> paymentHistoryDataList = new List<PaymentHistoryData>(); //< 支払い情報リスト

	//Masterデータ
	public static Dictionary<int, MasterDataItem> itemMasterDataDictionary = new Dictionary<int, MasterDataItem>();
	public static Dictionary<int, MasterDataSchool> schoolMasterDataList = new Dictionary<int, MasterDataSchool>();
	//AP周りのMaster
	private static Dictionary<int, MasterDataEvol> evolMasterDataDictionary = new Dictionary<int, MasterDataEvol>();	//<レアリティアップして必要なアイテムIDのマスタデータ
	private static List<int> evolItemDataList = new List<int>();									//<レアリティアップで使用するアイテムIDのリスト

	//本戦でのスコア→テレビスコア変換表
	public static List<TrainingDef.PointRange> eventTrainingPowerRange = new List<TrainingDef.PointRange>();
	public static List<TrainingDef.PointRange> conventionPowerRange = new List<TrainingDef.PointRange>();
	public static List<TrainingDef.PointRange> exciteModeResultTeamGaugeRange = new List<TrainingDef.PointRange>();

	public static BattleData battleData = null;		//<バトルで使われたデータ
	public static int showRanking = 1;				//<ランキング表示位置

	//イベントデータでつかうマップ
	public static Dictionary<int, List<EventData.GuerrillaData>> eventTrainingGuerrillaDataList = 
		new Dictionary<int, List<EventData.GuerrillaData>>();   // ゲリライベント情報
	public static Dictionary<int, int> eventFeverCountList =                            // フィーバータイム一度に上がる最大数
		new Dictionary<int, int>();

	/// <summary>
	/// Per rarity, the rows are kept in JSON order; getMemoryAdditionData relies on that order
	/// because it keeps the last row whose threshold is met.
	/// </summary>
	public static Dictionary<int, List<MemoryData.MemoryAdditionData>> memoryAdditionDataList
		= new Dictionary<int, List<MemoryData.MemoryAdditionData>>();                   //< レアリティ毎の凸枚数に対応したレベル情報マスターデータ
	/// <summary>
	/// Two-level table, rarity then level; setMemoryLvNeedExpData throws if the same rarity and
	/// level pair appears twice.
	/// </summary>
	public static Dictionary<int, Dictionary<int, MemoryData.MemoryLvNeedExp>> memoryLvNeedExpList
		= new Dictionary<int, Dictionary<int, MemoryData.MemoryLvNeedExp>>();           //< レアリティ&レベル毎の必要金額マスターデータ
	/// <summary>
	/// Groups memory IDs by effect type, the inverse of a per-memory lookup: one effect type maps
	/// to every memory ID listed with it.
	/// </summary>
	public static Dictionary<int, List<int>> m_MemoryEffectTypeList
		= new Dictionary<int, List<int>>();                                             //<メモリーエフェクトタイプIDの一覧
	// シーンID毎のバックグラウンド情報
	public static Dictionary<SurfDef.Scene, ASSET> m_MasterBgImage
		= new Dictionary<SurfDef.Scene, ASSET>();

	public static int radarChartMaxValue = 500;		//<レーダーチャートの最大値（表示する値）

	//リーグの敵
	public static int leagueEnemyUserID = -1;
	public static int nowBattleLeagueId = -1;       //<リーグのID

    //CPにて遊んでしまった時の対策
	public static bool error_msg_enable = false;
	//画面遷移における今っぽいシーン
	public static SurfDef.Scene nowScene = SurfDef.Scene.SCENE_TITLE;
	//前のシーン (Load 失敗対策)
	public static SurfDef.Scene preScene { get; private set; } = SurfDef.Scene.SCENE_NULL;
	//アプリのバージョン文字列（ログイン時に送信・タイトルに表示）
	public static string app_ver_str = SurfDef.APP_VER;
	//スリープが有効な状態か
	public static bool suspend_enable = false;

	// Loader
	public static BaseLoader baseLoaderScript = null;

	//本日の時間
	public static System.DateTime nowDateTime;

	//AP最後にカウントした時間
	public static System.DateTime apDateTime;

	public float network_error_pass_time;

	//サウンド管理
	public SoundManager objSound;

	//デバック画面の表示
	static int debug_display_mode = 0;

	//確認メッセージ用フォント
	private GUIStyle debug_gui_style;

	//デバック情報を表示する座標
	Rect debug_device_info_rect;
	//デバック出力を表示する座標
	Rect debug_log_rect;

	//最新の30件を出力
	static List<string> DebugLogDisplayMsg = new List<string>();

	//FPS計測用インスタンス
	Fps script_fps;

	//エラー時のタイトル戻り用コルーチン
	private Coroutine errorCoroutine;

	//ストレージ容量不足時のメッセージ
	private static string storageMinCheckWord = "ストレージ容量が不足しています";
	public static int storageMinCheckSize = 500;

	//各アプリケーションのイベント通知フラグ
	public static bool	paymentStopFlag			= false;
	public static bool	gashaStopFlag			= false;
	public static bool	paymentInitEnable		= false;
	/// <summary>
	/// Multiplier that statusCalc applies only to the first memory slot of each character; 1.0
	/// means the main slot counts the same as the others.
	/// </summary>
	public static float	mainMemoyBonus			= 1.0f;
	public static int	apNeedRecoveryValue		= 1;

	//加速度検知の猶予時間
	float gyro_brake_time;

	public static Color fadeNowColor;
	public static int[] voiceReleaseLevel;

	//AP回復までの残り時間
	public static float apRecoverTimer;

	//権限エラーウインドウ
	public static MessageBox permissionErrorWindow;

	//通信用
	private WebClient webClient;

	//ボードリスト取得完了時のコールバック
	private static EventDelegate.Callback cbFinishedGetBoardList;

	//スキップイベントIDリスト
	public static List<int> announceIDList = new List<int>();

	//シーン毎の背景アセット
	public static Dictionary<int,int> sceneBgAssetList = new Dictionary<int, int>();
	//ネクストシーンでのAb自動削除を無視するべきリスト
	public static List<string> nextAbUnloadIgnoreList = new List<string>();

	//ガシャ マスター用
	public static List<string> gashaHistoryList = new List<string>();

	public static System.DateTime conventionPointRecoverTime;
	public static int conventionID = 0;
	public static int conventionEnemyID = 0;
	public static int conventionEnemyGetPoint = 0;
	public static int conventionRestartBattleID = 0;
	public static System.DateTime conventionStartDate;
	public static System.DateTime conventionEndDate;
	public static System.Collections.Generic.List<SurfDef.CampaignData> campaignData
		= new System.Collections.Generic.List<SurfDef.CampaignData>();

	//新年初詣
	public static int newYearPt1 = 0;	//<累積P1
	public static int newYearPt2 = 0;	//<累積P2
	public static int newYearPartitionId;//<問題ID
	public static System.DateTime newYearStart;
	public static System.DateTime newYearEnd;
	public static int newYearEventId;//event_masterのevent_id

	/// <summary>
	/// Shared by localNotification and cancelNotificationAll so that a cancel targets the same ID a
	/// send scheduled.
	/// </summary>
	private static int NOTIFICATION_ID = 77;

	//ギルド
	public static int m_GuildBetaFlag = 0;		//< ギルドシステム β版 (1～9)
	public static System.DateTime m_GuildBetaEndDate;
	public static System.DateTime m_GuildReleaseStartDate;
	public static System.DateTime m_RaidEndDate;
	public static System.DateTime m_RaidRewardEndDate;
    // 端末でゲーム終了した際のステータス
    public static TitleDef.GameEndingState gameEndingState = TitleDef.GameEndingState.INIT;

	//フォーカス復帰時にヘッダーを更新した時間
	private float m_FocusUpdateTime;

	/**
	 * ステータス再計算
	 */
	public static void statusCalc() {
		// Rebuilds every character's memory list and totals, then sums each team. Example: with
		// two valid memories of status X and mainMemoyBonus 1.5, statusMemory becomes 1.5X + X and
		// totalStatus becomes statusCharacter plus that.
		foreach (CharaData data in charaDataList.Values)
		{
			// ユーザーメモリIDリストの"0"を除外したものを作成
			List<int> newMemoryList = new List<int>();
			// Compacts the list: zero slots and IDs missing from memoryDataList are dropped, so
			// [0, 12, 34] becomes the userMemoryIDs of 12 and 34, and memory 12 moves into index 0
			// and receives the main bonus.
			foreach (int memory_id in data.MemoryIDList)
			{
				// NULLはスキップ
				if (memory_id == 0) { continue; }

				MemoryData memoryData;
				if (memoryDataList.TryGetValue(memory_id, out memoryData))
				{
					newMemoryList.Add(memoryData.userMemoryID);
				}
			}
			// The compacted list must be stored before the loop below, which indexes
			// memoryDataList for every element and would throw on a zero or unknown ID.
			data.MemoryIDList = newMemoryList;

			// Both totals are reset first so that repeated calls recompute instead of adding onto
			// earlier sums.
			data.statusMemory.resetStatus();
			data.totalStatus.resetStatus();
			for (int i = 0; i < data.MemoryIDList.Count; i++)
			{
				data.statusMemory.addStatus(memoryDataList[data.MemoryIDList[i]].memoryStatus, i == 0 ? AppMgr.mainMemoyBonus : 1.0f);
			}
			data.totalStatus.addStatus(data.statusCharacter);
			data.totalStatus.addStatus(data.statusMemory);
		}

		// チーム
		foreach (TeamData data in teamDataList)
		{
			// A fresh Status for each team keeps sums from one team or an earlier call from
			// leaking into the next.
			Character.Status teamStatus = new Character.Status();
			foreach (int charaId in data.charaIDList)
			{
				// Zero marks an empty team slot; any other ID must exist in charaDataList.
				if (charaId == 0) { continue; }
				CharaData charaData = charaDataList[charaId];
				// The team total adds statusCharacter and statusMemory, which together make up
				// totalStatus.
				teamStatus.addStatus(charaData.statusCharacter);
				teamStatus.addStatus(charaData.statusMemory);
			}
			data.teamStatus = teamStatus;
			// calcTotalStatus runs after teamStatus is replaced, so it works from the sums just
			// built.
			data.calcTotalStatus();

			// Only the team whose number matches mainTeamNo updates the user's displayed total
			// power.
			if (data.teamNo == userData.mainTeamNo)
			{
				userData.totalPower = data.teamStatus.totalPower;
			}
		}
	}

	/// <summary>
	/// Finds the GameObject by name for the current nowScene and returns its manager component, or
	/// null when the object or component is absent. The tutorial download and home tutorial cases
	/// reuse the object names of the normal scenes but ask for different component types.
	/// </summary>
	public static SceneMgr getSceneBaseManager()
	{
		switch (nowScene)
		{
			case SurfDef.Scene.SCENE_BATTLE:		{ GameObject obj = GameObject.Find("BattleMgr");	return obj != null ? obj.GetComponent<BattleMgr>() : null; }
			case SurfDef.Scene.SCENE_HOME:			{ GameObject obj = GameObject.Find("HomeMgr");		return obj != null ? obj.GetComponent<HomeMgr>() : null; }
			case SurfDef.Scene.SCENE_TITLE:
			case SurfDef.Scene.SCENE_BLACKTITLE:	{ GameObject obj = GameObject.Find("TitleMgr");	return obj != null ? obj.GetComponent<TitleMgr>() : null; }
			case SurfDef.Scene.SCENE_TRAINING:		{ GameObject obj = GameObject.Find("TrainingMgr");	return obj != null ? obj.GetComponent<TrainingMgr>() : null; }
			case SurfDef.Scene.SCENE_TEAM_ORGANIZE:	{ GameObject obj = GameObject.Find("TeamOrganizeMgr"); return obj != null ? obj.GetComponent<TeamOrganizeMgr>() : null; }
			case SurfDef.Scene.SCENE_GASHA:			{ GameObject obj = GameObject.Find("GashaMgr");		return obj != null ? obj.GetComponent<GashaMgr>() : null; }
			case SurfDef.Scene.SCENE_GASHA_ANIMATION: { GameObject obj = GameObject.Find("GashaAnimationMgr"); return obj != null ? obj.GetComponent<GashaAnimationMgr>() : null; }
			case SurfDef.Scene.SCENE_SHOP:			{ GameObject obj = GameObject.Find("ShopMgr");		return obj != null ? obj.GetComponent<ShopMgr>() : null; }
			case SurfDef.Scene.SCENE_PAYMENT:		{ GameObject obj = GameObject.Find("PaymentMgr");	return obj != null ? obj.GetComponent<PaymentMgr>() : null; }
			case SurfDef.Scene.SCENE_LEAGUE:		{ GameObject obj = GameObject.Find("LeagueMgr");	return obj != null ? obj.GetComponent<LeagueMgr>() : null; }
			case SurfDef.Scene.SCENE_MISSION:		{ GameObject obj = GameObject.Find("MissionMgr");	return obj != null ? obj.GetComponent<MissionMgr>() : null; }
			case SurfDef.Scene.SCENE_PROFILE:		{ GameObject obj = GameObject.Find("ProfileMgr");	return obj != null ? obj.GetComponent<ProfileMgr>() : null; }
			case SurfDef.Scene.SCENE_HELP:			{ GameObject obj = GameObject.Find("HelpMgr");		return obj != null ? obj.GetComponent<HelpMgr>() : null; }
			case SurfDef.Scene.SCENE_FRIEND:		{ GameObject obj = GameObject.Find("FriendMgr");	return obj != null ? obj.GetComponent<FriendMgr>() : null; }
			case SurfDef.Scene.SCENE_CHANGE_DEVICE:	{ GameObject obj = GameObject.Find("ChangeDeviceMgr"); return obj != null ? obj.GetComponent<ChangeDeviceMgr>() : null; }
			case SurfDef.Scene.SCENE_OPTION:		{ GameObject obj = GameObject.Find("OptionMgr");	return obj != null ? obj.GetComponent<OptionMgr>() : null; }
			case SurfDef.Scene.SCENE_LEAGUE_BATTLE:	{ GameObject obj = GameObject.Find("LeagueBattleMgr"); return obj != null ? obj.GetComponent<LeagueBattleMgr>() : null; }
			case SurfDef.Scene.SCENE_MEMORY_LIST:	{ GameObject obj = GameObject.Find("MemoryListMgr"); return obj != null ? obj.GetComponent<MemoryListMgr>() : null; }
			case SurfDef.Scene.SCENE_MEMORY_MIX:	{ GameObject obj = GameObject.Find("MemoryMixMgr"); return obj != null ? obj.GetComponent<MemoryMixMgr>() : null; }
			case SurfDef.Scene.SCENE_ALBUM:			{ GameObject obj = GameObject.Find("AlbumMgr"); return obj != null ? obj.GetComponent<AlbumMgr>() : null; }
			case SurfDef.Scene.SCENE_ASSET_DOWNLOAD:	{ GameObject obj = GameObject.Find("AssetDownloadMgr"); return obj != null ? obj.GetComponent<AssetDownloadMgr>() : null; }
			case SurfDef.Scene.SCENE_TUTORIAL_ASSET_DOWNLOAD:	{ GameObject obj = GameObject.Find("AssetDownloadMgr"); return obj != null ? obj.GetComponent<TutorialAssetDownloadMgr>() : null; }
			case SurfDef.Scene.SCENE_CHARACTER_DETAIL:	{ GameObject obj = GameObject.Find("CharacterDetailMgr"); return obj != null ? obj.GetComponent<CharacterDetailMgr>() : null; }
			case SurfDef.Scene.SCENE_CHARACTER_LIST:	{ GameObject obj = GameObject.Find("CharacterListMgr"); return obj != null ? obj.GetComponent<CharacterListMgr>() : null; }
			case SurfDef.Scene.SCENE_ITEM_LIST:	{ GameObject obj = GameObject.Find("ItemListMgr"); return obj != null ? obj.GetComponent<ItemListMgr>() : null; }
			case SurfDef.Scene.SCENE_HOME_TUTORIAL:	{ GameObject obj = GameObject.Find("HomeMgr"); return obj != null ? obj.GetComponent<HomeTutorialMgr>() : null; }
			case SurfDef.Scene.SCENE_MEMORY_BOARD:	{ GameObject obj = GameObject.Find("MemoryBoardMgr"); return obj != null ? obj.GetComponent<MemoryBoardMgr>() : null; }
			case SurfDef.Scene.SCENE_STORY_ALBUM:	{ GameObject obj = GameObject.Find("StoryAlbumMgr"); return obj != null ? obj.GetComponent<StoryAlbumMgr>() : null; }
			case SurfDef.Scene.SCENE_CONVENTION:	{ GameObject obj = GameObject.Find("ConventionMgr"); return obj != null ? obj.GetComponent<ConventionMgr>() : null; }
			case SurfDef.Scene.SCENE_ITEM_SHOP:	{ GameObject obj = GameObject.Find("ItemShopMgr"); return obj != null ? obj.GetComponent<ItemShopMgr>() : null; }
			case SurfDef.Scene.SCENE_RAID:	{ GameObject obj = GameObject.Find("RaidMgr"); return obj != null ? obj.GetComponent<RaidMgr>() : null; }
			case SurfDef.Scene.SCENE_GUILD:	{ GameObject obj = GameObject.Find("GuildMgr"); return obj != null ? obj.GetComponent<GuildMgr>() : null; }
			case SurfDef.Scene.SCENE_EXCHANGE:	{ GameObject obj = GameObject.Find("ExchangeMgr"); return obj != null ? obj.GetComponent<ExchangeMgr>() : null; }
			default:
				// SCENE_NULL and any scene not listed land here, log an error and yield null, so
				// callers must handle a null manager.
				DebugLog(SurfDef.DebugLogType.ERROR, "unknow nowScene=" + nowScene);
				return null;
		}
	}

	/// <summary>
	/// Registering HandleLog routes uncaught exceptions into SetError; because this object is kept
	/// across loads, the handler stays attached for the whole run.
	/// </summary>
	void Awake ()
	{
        Application.logMessageReceived += HandleLog;
        
		Application.targetFrameRate = 30;

		baseLoaderScript = gameObject.GetComponent<BaseLoader>();

		DontDestroyOnLoad(this.gameObject);

		// SoundManager must sit on the same GameObject; otherwise GetComponent returns null and
		// initBGMData throws.
		objSound = this.GetComponent<SoundManager>();
		objSound.initBGMData();

		//デバック中のみ
		if(GetDevelopBuildEnable() == true) {
			// The Fps component exists only in debug builds; OnGUI reads script_fps only after the
			// same debug check passes.
			script_fps = this.gameObject.AddComponent<Fps> ();
			
			//デバック出力 文字列表示座標
			this.debug_device_info_rect = SurfDef.DEBUG_DEVICE_INFO_RECT;
			this.debug_log_rect = SurfDef.DEBUG_LOG_RECT;
			
			//文字の色を設定
			GUIStyleState st_info = new GUIStyleState ();
			st_info.background = Texture2D.whiteTexture;
			st_info.textColor = SurfDef.DEBUG_LOG_TEXT_COLOR;
			debug_gui_style = new GUIStyle ();
			debug_gui_style.normal = st_info;
			debug_gui_style.fontSize = 24;
			debug_gui_style.normal.textColor = SurfDef.DEBUG_LOG_TEXT_COLOR;
			debug_gui_style.fontStyle = FontStyle.Normal;
			debug_gui_style.wordWrap = true;
			
			// The gyro is enabled so Update can use a shake to cycle the debug overlay.
			Input.gyro.enabled = true;
		}

		ballID = UnityEngine.Random.Range(1, 3);
	}	
	/// <summary>
	/// nowDateTime is moved forward locally by frame time, so it drifts from whatever value it was
	/// last given only by accumulated deltaTime.
	/// </summary>
	void Update () {
		
		//ゲーム内時間を更新
		nowDateTime = nowDateTime.AddSeconds(Time.deltaTime);
		
		//AP回復処理を行う
		if(userData.apNow < userData.apMax) {
			// At most one AP is added per frame. Example: RECOVERY_TIME_AP 300 with apNow 8 of 10,
			// then after 300 seconds apNow becomes 9 and the timer restarts at 300; a long frame
			// still adds only one point.
			apRecoverTimer -= UnityEngine.Time.deltaTime;
			if(apRecoverTimer <= 0.0f) {
				apDateTime = nowDateTime;
				apRecoverTimer = HeaderDef.RECOVERY_TIME_AP;
				userData.apNow = Mathf.Min(userData.apNow + 1, userData.apMax);
			}
		} else {
			// While AP is full the timer is held at the full interval, so the first point after AP
			// drops takes a whole interval.
			apRecoverTimer = HeaderDef.RECOVERY_TIME_AP;
		}

		//デバック用処理
		if(GetDevelopBuildEnable() == true)
		{
			//CPの場合はGキーを有効にする
			bool debug_change = Input.GetKeyUp(KeyCode.G) ? true :false;

			//加速度検知で表示OFFへ移行するのを防ぐための猶予時間
			if(gyro_brake_time > 0){
				// After a shake is detected, further shakes are ignored for three seconds so one
				// motion does not toggle the overlay several times.
				gyro_brake_time -= UnityEngine.Time.deltaTime;
			}else{

				//加速度を検知
				if(Input.gyro.userAcceleration.magnitude > 1.0f){

					//加速度を検知した場合、３秒間猶予時間を作る
					gyro_brake_time = 3.0f;

					//画面を切り替える処理
					debug_change = true;

				}

			}

			// Cycles 0, 1, 2 and back to 0: 0 hides the overlay, 1 shows the device info line, 2
			// also shows the recent log lines in OnGUI.
			if(debug_change){
				debug_display_mode++;

				//0-2で1周するように処理
				if(2 < debug_display_mode){
					debug_display_mode = 0;
				}
			}
		
		}

		//エラー出た時にボタン押されたらタイトルに戻るようにする
		if(error_msg_enable && errorCoroutine == null)
		{
            // While a maintenance popup is up, BackTitle is not started; errorCoroutine stays
            // null, so the check repeats each frame until the popup ends.
            if (PopUpMaintenance.isMaintenanceModeNow) { return; }
			// Storing the coroutine prevents a second BackTitle from starting; backTitleSystem
			// clears it again.
			errorCoroutine = StartCoroutine(BackTitle());
		}
	}
	
	/**
	 * @brief		シーンIDからstring型のシーンIDに変換
	 * @param[in]	SurfDef.Scene scene		シーンID
	 * @retval		Debug.LogError発生時はNULL
	 * 				それ以外はシーンIDに対応した文字列
	 */
	public static string getSceneName(SurfDef.Scene scene)
	{
		//アプリケーションのシーン一覧を元に作成
		switch (scene) {
			// These strings are passed to Unity scene loading by name, so each must match a scene
			// included in the build.
			case SurfDef.Scene.SCENE_TITLE: return "Title";
			case SurfDef.Scene.SCENE_BLACKTITLE: return "BlackTitle";
			case SurfDef.Scene.SCENE_HOME: return "Home";
			case SurfDef.Scene.SCENE_BATTLE: return "Battle";
			case SurfDef.Scene.SCENE_TRAINING: return "Training";
			case SurfDef.Scene.SCENE_TEAM_ORGANIZE: return "TeamOrganize";
			case SurfDef.Scene.SCENE_GASHA: return "Gasha";
			case SurfDef.Scene.SCENE_GASHA_ANIMATION: return "GashaAnimation";
			case SurfDef.Scene.SCENE_SHOP: return "Shop";
			case SurfDef.Scene.SCENE_PAYMENT: return "Payment";
			case SurfDef.Scene.SCENE_LEAGUE: return "League";
			case SurfDef.Scene.SCENE_MISSION: return "Mission";
			case SurfDef.Scene.SCENE_PROFILE: return "Profile";
			case SurfDef.Scene.SCENE_HELP: return "Help";
			case SurfDef.Scene.SCENE_FRIEND: return "Friend";
			case SurfDef.Scene.SCENE_CHANGE_DEVICE: return "ChangeDevice";
			case SurfDef.Scene.SCENE_OPTION: return "Option";
			case SurfDef.Scene.SCENE_LEAGUE_BATTLE: return "LeagueBattle";
			case SurfDef.Scene.SCENE_MEMORY_LIST: return "MemoryList";
			case SurfDef.Scene.SCENE_MEMORY_MIX: return "MemoryMix";
			case SurfDef.Scene.SCENE_ALBUM: return "Album";
			case SurfDef.Scene.SCENE_ASSET_DOWNLOAD: return "AssetDownload";
			case SurfDef.Scene.SCENE_TUTORIAL_ASSET_DOWNLOAD: return "TutorialAssetDownload";
			case SurfDef.Scene.SCENE_CHARACTER_DETAIL: return "CharacterDetail";
			case SurfDef.Scene.SCENE_CHARACTER_LIST: return "CharacterList";
			case SurfDef.Scene.SCENE_ITEM_LIST: return "ItemList";
			case SurfDef.Scene.SCENE_HOME_TUTORIAL: return "HomeTutorial";
			case SurfDef.Scene.SCENE_MEMORY_BOARD : return "MemoryBoard";
			case SurfDef.Scene.SCENE_STORY_ALBUM: return "StoryAlbum";
			case SurfDef.Scene.SCENE_CONVENTION: return "Convention";
			case SurfDef.Scene.SCENE_ITEM_SHOP: return "ItemShop";
			case SurfDef.Scene.SCENE_RAID: return "Raid";
			case SurfDef.Scene.SCENE_GUILD: return "Guild";
			case SurfDef.Scene.SCENE_EXCHANGE: return "Exchange";
			case SurfDef.Scene.SCENE_NULL: return "Null";
			default:
				DebugLog(SurfDef.DebugLogType.ERROR, "unknow scene=" + scene);
				// A null result here reaches Application.LoadLevel unchanged when LoadScene or
				// LoadSceneAsync is given an unlisted scene.
				return null;
		}
	}
	
	/**
	 * @brief	シーンIDを元にシーン読み込み
	 * @param	SurfDef.Scene scene		シーンID
	 * @retval	なし
	 */
	public static void LoadScene(SurfDef.Scene scene)
	{
		// preScene is captured before nowScene is overwritten, so it holds the scene that was
		// active when the load was requested.
		preScene = nowScene;
		Application.LoadLevel(getSceneName(scene));
		nowScene = scene;
	}

	/**
	 * @brief	シーンIDを元にシーン読み込み
	 * @param	SurfDef.Scene scene		シーンID
	 * @retval	なし
	 */
	public static IEnumerator LoadSceneAsync(SurfDef.Scene scene)
	{
		// nowScene is set before loading starts, so during the transition getSceneBaseManager
		// looks for the target scene's manager, and a later call that changes nowScene is detected
		// below.
		preScene = nowScene;
		nowScene = scene;
		// The empty SCENE_NULL scene is loaded first so that asset bundles and unused assets can
		// be unloaded while no content scene holds them.
		AsyncOperation async = Application.LoadLevelAsync(getSceneName(SurfDef.Scene.SCENE_NULL));

		// sound_se plus the names queued in nextAbUnloadIgnoreList survive the unload; the queue
		// is cleared after copying, so each added name is protected for one transition only.
		List<string> ignoreTemp = new List<string>();
		ignoreTemp.Add("sound_se");	//起動しっぱなしのためスキップ
		ignoreTemp.AddRange(nextAbUnloadIgnoreList);//数シーンにわたって使用している文字などは削除しない
		nextAbUnloadIgnoreList.Clear();

		//シーン切り替え時に最後につかったABを削除
		AssetBundleManager.UnloadAssetBundleAll(ignoreTemp);

		Resources.UnloadUnusedAssets();

		// Unity reports progress 0.9 once loading finishes but before the scene is activated; this
		// yields each frame until then, and the WaitUntil below waits for activation.
		while (async.progress < 0.9f)
		{
			yield return 0;
		}

		yield return new WaitUntil(() => async.isDone);
	
		//AssetBundleDownload中のdisplayを追従するようにする
		DebugLog(SurfDef.DebugLogType.INFO, "Loading Compleate NULL");
		yield return AssetLoader.Instance.StartCoroutine(SceneMgr.AssetDownloadTipsView());


		//ネクストシーンでロード中に他のシーンに遷移していた場合は終了
		if(scene != nowScene)
		{
			// If another scene change replaced nowScene while the empty scene and tips were
			// showing, this load is abandoned and the newer request loads its own scene.
			yield break;
		}

		// For the target scene the coroutine ends once progress reaches 0.9 and does not wait for
		// isDone as the first load does.
		async = Application.LoadLevelAsync(getSceneName(scene));

		while (async.progress < 0.9f)
		{
			yield return 0;
		}

		DebugLog(SurfDef.DebugLogType.INFO, "Loading Compleate " + getSceneName(scene));
	}
	
	/**
	 * @brief	ロギングハンドル 
	 * @param	string condition		エラーメッセージ
	 * @param	string stackTrace		トレース
	 * @param	LogType type			エラーメッセージの種類
	 * @retval	なし
	 */
	private void HandleLog (string condition, string stackTrace, LogType type)
	{
		// エラー発生時
		if (type == LogType.Exception)
		{
			// Only LogType.Exception is handled; DebugLog reports errors through Debug.LogError,
			// which arrives as LogType.Error, so its own output does not loop back into SetError.
			StartCoroutine(SetError(condition + stackTrace + type.ToString()));
		}
	}

	/**
	 * @brief	エラーセット
	 * @param	string dbg_msg				エラーメッセージ
	 * @param	int type					エラーの表示形態
	 * @param	EventDelegate eventDelegate	ポップアップウィンドウ
	 * @retval	なし
	 */
	public static IEnumerator SetError(string dbg_msg, SurfDef.ErrorType error_type = 0, EventDelegate eventDelegate = null, bool isServerError = false, string display_msg = "")
	{
		//ウィンドウ表示中は無視
		if(error_msg_enable){
			// While an error popup is pending, later errors are dropped without even being logged.
			yield break;
		}

		DebugLog(SurfDef.DebugLogType.ERROR, dbg_msg);

		//DLL(サーバからのエラー)のの中身は画面に表示して大丈夫
		if(isServerError == false && GetDevelopBuildEnable() == false)
		{
			// In release builds client-side messages are replaced by the generic text unless
			// isServerError is set; display_msg is appended in both cases.
			dbg_msg = "システムエラーが発生しました。"; 
		}

		//表示用の追加メッセージを付与
		dbg_msg += display_msg; 

		//ロード中のシーンを描画を停止させる
		SceneMgr baseSceneMgr = getSceneBaseManager();
		// Unity object truthiness is false for both null and destroyed managers.
		if(baseSceneMgr)
		{
			baseSceneMgr.isNextLoading = false;
			baseSceneMgr.hideCircleLoading();
		}

		//リトライ用のエラーの時には、CPが出るようにしておく
		if(error_type != SurfDef.ErrorType.SYSTEM_TIME_OUT)
		{
			// Timeouts leave the flag clear, so Update does not start BackTitle and the retry
			// dialog's buttons decide what happens; other types commit to the back-to-title path
			// and clear the WebClient queue.
			error_msg_enable = true;
			
			// 通信周りを終了させる
			WebClient.GetComponent().StackClear();
		}

		// Maintenance and asset bundle errors use PopUpMaintenance instead of a MessageBox and
		// return here; Update holds off BackTitle while PopUpMaintenance.isMaintenanceModeNow is
		// true.
		switch (error_type)
		{
			case SurfDef.ErrorType.SYSTEM_MAINTENANCE:
			{
				SceneMgr sceneMgr = getSceneBaseManager();
				PopUpMaintenance maintePopUp = PopUpMaintenance.createInstance(sceneMgr.objNGUIRoot.transform, sceneMgr, dbg_msg, "メンテナンス");
				yield break;
			}
			case SurfDef.ErrorType.ASSET_BUNDLE_DL:
			{
				SceneMgr sceneMgr = getSceneBaseManager();
				PopUpMaintenance maintePopUp = PopUpMaintenance.createInstance(sceneMgr.objNGUIRoot.transform, sceneMgr, dbg_msg, SurfDef.ERROR_TYPE_TITLE[(int)error_type]);
				yield break;
			}
		}
		
		
		// Every type not handled above, timeouts included, is shown through CreateErrorMessage.
		CreateErrorMessage(error_type, dbg_msg, eventDelegate);
	}
	
	
	/**
	 * @brief	Evol用データをセット
	 * @param	IList _evolJsonList
	 * @retval	なし
	 */
	public static void setEvolMasterData(IList _evolJsonList)
	{
		// Refills the table from scratch; per row, RARITY_MAX columns of each need kind are read
		// by suffix, so a value of 5 reads need_item_first1 through need_item_first5 and the same
		// for second and third.
		evolMasterDataDictionary.Clear();
		
		//AP使用時の必要情報を取得
		foreach (IDictionary evolJson in _evolJsonList)
		{
			MasterDataEvol masterData = new MasterDataEvol();
			
			//インデックスなどを読み込む
			masterData.nowEvol = Convert.ToInt32 (evolJson ["evol_now"]);
			masterData.maxLv = Convert.ToInt32 (evolJson ["max_lv"]);
			
			//それぞれの所持数に応じて必要アイテムを取得
			for(int index = 0; index < SurfDef.RARITY_MAX; index++)
			{
				masterData.needItemFirst[index] = Convert.ToInt32 (evolJson ["need_item_first"+(index+1)]);
				masterData.needItemSecond[index] = Convert.ToInt32 (evolJson ["need_item_second"+(index+1)]);
				masterData.needItemThird[index] = Convert.ToInt32 (evolJson ["need_item_third"+(index+1)]);
			}
			
			evolMasterDataDictionary.Add(masterData.nowEvol, masterData);
		}
	}
	
	/**
	 * @brief	Evolに使われるアイテム一覧をセット
	 * @param	IList _evolJsonList
	 * @retval	なし
	 */
	public static void setEvolItemData(IList _evolJsonList)
	{
		// Keeps row order and any duplicate item IDs exactly as received.
		evolItemDataList.Clear ();
		
		//AP使用時の必要情報を取得
		foreach (IDictionary evolJson in _evolJsonList)
		{
			int itemID = Convert.ToInt32(evolJson["item_id"]);
			evolItemDataList.Add(itemID);
		}
	}

	/**
	 * @brief メモリの凸枚数に対応したレベル情報マスターデータをセット
	 */
	public static void setMemoryAdditionData(IList additionJsonList)
	{
		memoryAdditionDataList.Clear();
		// The clear happens before the null check, so a null list leaves an empty table instead of
		// the previous data.
		if(additionJsonList == null){return;}//メモリマスタ記載なしエラー防ぎのため
			
		foreach (IDictionary json in additionJsonList)
		{
			MemoryData.MemoryAdditionData data = new MemoryData.MemoryAdditionData();
			data.rarity = Convert.ToInt32(json["memory_rarity"]);
			data.needAddition = Convert.ToInt32(json["need_addition"]);
			data.additionLV = Convert.ToInt32(json["addition_lv"]);

			// なければ追加
			if (!memoryAdditionDataList.ContainsKey(data.rarity))
			{
				memoryAdditionDataList.Add(data.rarity, new List<MemoryData.MemoryAdditionData>());
			}

			// Rows are grouped by rarity in arrival order, which getMemoryAdditionData depends on.
			memoryAdditionDataList[data.rarity].Add(data);
		}
	}
	/**
	 * @brief レアリティ&レベル毎の必要金額マスターデータをセット
	 */
	public static void setMemoryLvNeedExpData(IList jsonList)
	{
		// レアリティ&レベル毎の必要金額マスターデータ
		memoryLvNeedExpList.Clear();
		if(jsonList == null){return;}//メモリマスタ記載なしエラー防ぎのため
		//AP使用時の必要情報を取得
		foreach (IDictionary json in jsonList)
		{
			MemoryData.MemoryLvNeedExp data = new MemoryData.MemoryLvNeedExp();
			data.rarity = Convert.ToInt32(json["rarity"]);
			data.lv = Convert.ToInt32(json["lv"]);
			data.nextExp = Convert.ToInt32(json["next_exp"]);

			// なければ追加
			if (!memoryLvNeedExpList.ContainsKey(data.rarity))
			{
				memoryLvNeedExpList.Add(data.rarity, new Dictionary<int, MemoryData.MemoryLvNeedExp>());
			}

			// Dictionary.Add throws ArgumentException if the same level appears twice for one
			// rarity.
			memoryLvNeedExpList[data.rarity].Add(data.lv, data);
		}
	}
	
	/**
	 * @brief	メモリーエフェクトタイプIDの一覧をセット
	 * @param	IList _jsonList		受け取ったjson
	 * @retval	なし
	 */
	public static void setMemoryEffectTypes(IList _jsonList)
	{
		m_MemoryEffectTypeList.Clear();
		if (_jsonList == null){return;}

		foreach (IDictionary json in _jsonList)
		{
			int id = Convert.ToInt32(json["memory_id"]);
			int effect = Convert.ToInt32(json["effect_type"]);
			// なければ追加
			if (!m_MemoryEffectTypeList.ContainsKey(effect))
			{
				m_MemoryEffectTypeList.Add(effect, new List<int>());
			}

			// A memory listed under several effect types appears in each of those lists.
			m_MemoryEffectTypeList[effect].Add(id);
		}
	}
	
	/**
	 * @brief	アプリで必要な情報をセット
	 * @param1	IList _jsonList		受け取ったjson
	 * @retval	なし
	 */
	public static void setMasterBgImage(IList _jsonList)
	{
		// A later row for the same scene_id replaces an earlier one, because the existing entry is
		// removed before the add.
		m_MasterBgImage.Clear();
		if (_jsonList == null){return;}	

		foreach (IDictionary json in _jsonList)
		{
			// シーンID
			SurfDef.Scene scene_id = (SurfDef.Scene)Convert.ToInt32(json["scene_id"]);
			// バンドル名
			ASSET assetData = new ASSET();
			assetData.bundleName = Convert.ToString(json["bundle_name"]);
			// アセット名
			assetData.name = Convert.ToString(json["asset_name"]);

			// 登録済みの場合は、一度削除
			if (m_MasterBgImage.ContainsKey(scene_id))
			{
				m_MasterBgImage.Remove(scene_id);
			}

			// アセットデータを格納
			m_MasterBgImage.Add(scene_id, assetData);
		}
	}
	
	/// <summary>
	/// Polls once per frame; any key or touch counted by Input.anyKey sends the player to the
	/// title, and the loop also ends if error_msg_enable is cleared elsewhere.
	/// </summary>
	private IEnumerator BackTitle()
	{
        while (error_msg_enable)
        {
            //キー入力があれば抜ける
            if (Input.anyKey)
            {
                backTitleSystem();
                yield break;
            }

            yield return 0;
        }
	}
	
	/// <summary>
	/// Used both by BackTitle and as the Cancel action of the timeout dialog, so it must also reset
	/// the error state.
	/// </summary>
	private void backTitleSystem()
	{
		//通常ならヘッダー付きのシーンチェンジ
		SceneMgr mgr = getSceneBaseManager ();
		// With a manager the normal scene change runs; without one, nowScene is set by hand and
		// the title is loaded directly, leaving preScene unchanged.
		if (mgr) {
			mgr.changeScene (SurfDef.Scene.SCENE_TITLE);
		} else {
			//ダメならたたき落として強制終了
			nowScene = SurfDef.Scene.SCENE_TITLE;
			UnityEngine.SceneManagement.SceneManager.LoadScene (getSceneName (SurfDef.Scene.SCENE_TITLE));
		}

		//フラグをfalseにしておかないと２回目のエラーポップアップが表示されない
		error_msg_enable = false;

		//エラーコルーチンをクリアしておく
		errorCoroutine = null;
	}
	
	/**
	 * @brief	ポップアップのエラーメッセージウィンドウを生成
	 * @param1	string dbg_msg				エラーメッセージ
	 * @param2	int type					エラーの表示形態
	 * @param3	EventDelegate eventDelegate	ポップアップウィンドウ
	 * @retval	なし
	 */
	public static void CreateErrorMessage(SurfDef.ErrorType error_type, string dbg_msg, EventDelegate eventDelegate = null)
	{
		// The popup is parented to the scene's NGUI root, or to the GameObject named UI Root when
		// no scene manager is found.
		SceneMgr mgr = getSceneBaseManager();
		Transform parent = null;

		//通常シーン
		if ( mgr )
		{
			parent = mgr.objNGUIRoot.transform;
		}
		//シーンマネージャが無い場合はUI Rootを親にする
		else
		{
			GameObject uiRoot = GameObject.Find("UI Root");
			parent = uiRoot.transform;
		}

		MessageBox mMsgBox = null;

		switch ( error_type )
		{
		case SurfDef.ErrorType.SYSTEM_TIME_OUT:
			{
				// Timeout dialog: OK, relabelled as retry, runs the caller's delegate when one is
				// given and closes; Cancel closes and goes back to the title. Its title uses the
				// NULL error type entry.
				mMsgBox = MessageBox.Create(parent, MessageBoxDef.MessageBoxType.CANCEL_OK, "通信エラーが発生しました。", SurfDef.ERROR_TYPE_TITLE[(int)SurfDef.ErrorType.NULL], true);
				if(eventDelegate != null)
				mMsgBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, eventDelegate);
				mMsgBox.SetButtonEventDestroy(MessageBoxDef.MessageBoxButtonType.OK);
				mMsgBox.SetButtonEventDestroy(MessageBoxDef.MessageBoxButtonType.CANCEL);

				// backTitleSystem is an instance method while this method is static, so the
				// persistent object must be findable under the name AppMgr.
				AppMgr mgr2 = GameObject.Find("AppMgr").GetComponent<AppMgr>();
				mMsgBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, mgr2.backTitleSystem );
				mMsgBox.SetButtonText(MessageBoxDef.MessageBoxButtonType.OK, "リトライ");

			}break;
		default:
			{
				// For other types the caller's message gets MESSAGE_BOX_DESC appended and the
				// title is indexed by the error type.
				mMsgBox = MessageBox.Create(parent, MessageBoxDef.MessageBoxType.NONE, dbg_msg + MessageBoxDef.MESSAGE_BOX_DESC, SurfDef.ERROR_TYPE_TITLE[(int)error_type], true);
			}break;
		}
	}
	
	/**
	 * @brief	エラー発生中かのフラグを返してくる
	 * @retval	bool	エラー発生中か
	 */
	public bool ErrorMsgFlgGet()
	{
		return error_msg_enable;
	}
	
	/**
	 * @brief	エラーが発生しているという命令を、他のスクリプト(テーブルバー、ヘッダー)から呼ぶ用(無ければポップアップは出ない、New!)
	 * @retval	なし
	 */
	public void ErrorMsgFlgOn()
	{
		// Raises the error state without creating a popup; Update then starts BackTitle, so the
		// next key press returns to the title.
		if(error_msg_enable == false)
		{
			error_msg_enable = true;
		}
	}
	
	//デバック時にSurfDef.DEVELOP_DEBUGをtrueとして返すかどうかを判定する
	public static bool GetDevelopBuildEnable()
	{

		// Mirrors Debug.isDebugBuild; this gate controls the overlay, log output and whether raw
		// error text reaches the player.
		bool bRet = false;
		if (UnityEngine.Debug.isDebugBuild) {
			bRet = true;
		}

		return bRet;
	}
	
	
	//アプリケーションのバンドルIDを返す
	public static string GetBundleID()
	{
		// Index 0 of the platform's array is used in release builds; debug builds use index 2 of
		// the Android array on every platform. The result also forms the Java class path for
		// notifications.
		string version = SurfDef.APP_BUNDEL_ID_IOS [0];
		if(Application.platform == RuntimePlatform.Android)
		{
			version = SurfDef.APP_BUNDEL_ID_ANDROID [0];
		}
		
		if(GetDevelopBuildEnable() == true)
		{
			version = SurfDef.APP_BUNDEL_ID_ANDROID[2];
		}
		
		return version;
	}
	
	//WebサーバのURLを返す
	private static string GetWebServerAddr()
	{
		string addr = SurfDef.WEB_SERVER_URL[3];
		addr = SurfDef.WEB_SERVER_URL [0];
        
		if(serverUrlInspect != null) { addr = serverUrlInspect; }
		DebugLog (SurfDef.DebugLogType.INFO, "GetWebServerAddr addr=" + addr);
		return addr;
	}
	
	//Webサーバ内のAPIスクリプトアドレスを返す
	public static string GetWebServerApiAddr()
	{
		// The base comes from GetWebServerAddr and the API path is appended directly, so the base
		// must end with a slash.
		return GetWebServerAddr() + "webServer/api/public/index.php/";
	}

	//Webサーバ内のルール文章のアドレスを返す
	public static string GetRuleTextAddr()
	{
		return GetWebServerAddr() + "webServer/api/public/rule/";
	}
	
	//Webサーバ内のAssetBundlesのアドレスを返す
	public static string GetAssetBundlesAddr()
	{
		// serverUrlAsset must be set before this is used; the folder appended depends on
		// ASSET_BUNDLES_ENCRYPT_FLAG.
		string addr = serverUrlAsset;
		DebugLog (SurfDef.DebugLogType.INFO, "GetAssetBundlesAddr addr=" + addr);
		return addr + (SurfDef.ASSET_BUNDLES_ENCRYPT_FLAG ? "assetBundlesEncrypt/" : "assetBundles/");
	}
	
	//Webサーバ内のStreamingAssetURLのアドレスを返す
	public static string GetStreamingAssetsURLAddr()
	{
		string addr = serverUrlAsset;
		DebugLog (SurfDef.DebugLogType.INFO, "GetStreamingAssetsURLAddr addr=" + addr);
		return addr + "streamingAssets/";
	}

	//共通テキストを返す（keyは要素内の番号・範囲外は最後のテキスト・テキストが無ければnull）
	public static string GetCommonText(SurfDef.COMMON_ELEMENT element, string key)
	{
		// The key is parsed as an index and clamped: with 3 entries, "7" gives index 2 and "-1"
		// gives index 0; a non-numeric key makes int.Parse throw FormatException. Unlisted
		// elements leave the list empty and return null.
		List<string> texts = new List<string>();
		switch (element)
		{
			case SurfDef.COMMON_ELEMENT.VIEW_FRIEND_ALLGREETING_VOICE:
				// サーバから受け取った一括握手ボイス名（重み付けと同じ並び）
				texts.AddRange(FriendDef.allGreetingVoiceListWait.Keys);
				break;
		}
		if (texts.Count == 0) return null;
		return texts[Mathf.Clamp(int.Parse(key), 0, texts.Count - 1)];
	}


	//Webサーバ内のTexture2Dへのアドレスを返す
	public static string GetWebServerTextureAddr(SurfDef.WebTextureType webTextureType)
	{
		string addr = serverUrlAsset;
		DebugLog (SurfDef.DebugLogType.INFO, "GetStreamingAssetsURLAddr addr=" + addr);
		// The subdirectory is picked by indexing WEB_TEXTURE_DIRECTORY with the enum value.
		return addr + "texture/" + SurfDef.WEB_TEXTURE_DIRECTORY[(int)webTextureType];
	}
	
	/**
	 * @brief	アプリで必要なアイテム情報をセット
	 * @param	int _masterId	受け取ったマスタデータ
	 * @retval	なし
	 */
	public static MasterDataItem getItemMasterData(int _masterId)
	{
		// TryGetValue sets the out value to null when the ID is missing, so the object created
		// here is discarded and unknown IDs return null.
		MasterDataItem masterData = new MasterDataItem();
		
		itemMasterDataDictionary.TryGetValue(_masterId, out masterData);
		
		return masterData;
	}
	
	public static int getItemIconId(int _masterId)
	{
		// Falls back to the master ID itself when no master entry exists, so an unknown ID 5001
		// yields icon 5001.
		int iconID = _masterId;
		MasterDataItem data = getItemMasterData(_masterId);
		if(data != null)
		{
			iconID = data.iconID;
		}
		return iconID;
	}
	
	/**
	 * @brief	アプリで必要なEvol情報をセット
	 * @param	int evolCount	Evolした回数
	 * @retval	なし
	 */
	public static MasterDataEvol getEvolMasterData(int evolCount)
	{
		// As with items, TryGetValue gives null for an evol count with no row.
		MasterDataEvol masterData = new MasterDataEvol();
		
		evolMasterDataDictionary.TryGetValue(evolCount, out masterData);
		
		return masterData;
	}
	
	/**
	 * @brief	EVOLに使われるアイテム一覧を取得
	 * @param	なし
	 * @retval	なし
	 */
	public static List<int> getEvolItemData()
	{
		// Returns the shared list itself, so changes made by callers alter the stored master data.
		return evolItemDataList;
	}
	
	/**
	 * @brief	EVOLに使われるアイテム一覧を取得
	 * @param	なし
	 * @retval	なし
	 */
	public static Dictionary<int, MasterDataEvol> getEvolMasterDataList()
	{
		return evolMasterDataDictionary;
	}
	
	/**
	 * @brief	メモリの凸枚数に対応したレベル情報を取得する
	 * @param1	int memoryRarity メモリのレアリティ
	 * @param2	int addition 所持している凸枚数
	 * @retval	MemoryData.MemoryAdditionData 現在の凸枚数に対応したレベル情報
	 */
	public static MemoryData.MemoryAdditionData getMemoryAdditionData(int memoryRarity , int addition)
	{
		// Keeps the last row, in stored order, whose needAddition is at most addition. Example:
		// rows needing 0, 1 and 3 for levels 1, 2 and 3 with addition 2 return level 2. Unknown
		// rarity or no qualifying row returns a fresh object with additionLV 0.
		MemoryData.MemoryAdditionData ret = new MemoryData.MemoryAdditionData();
		ret.additionLV = 0;//凸枚数足りなかった場合を見越して0代入

		if (!memoryAdditionDataList.ContainsKey (memoryRarity)) {
			return ret;
		}

		//追加の所持分数により、所持レベルが変わる
		foreach(MemoryData.MemoryAdditionData data in memoryAdditionDataList[memoryRarity])
		{
			//必要枚数以上所持していて、現在セットされているレベルより高いレベルが見つかったら更新させる
			if(data.needAddition <= addition)
			{
				ret = data;
			}
		}
		
		return ret;
	}
	
	
	//デバック用のログ出力、ここに通るとエラーを出力する
	public static void DebugLog(SurfDef.DebugLogType log_type, string log_string){

		//デバック以外なら出力しない
		if(GetDevelopBuildEnable () == false)
		{
			// Release builds skip logging entirely, including the file output below.
			return;
		}
		
		//環境設定でそのログを出しても良いかを判定する
		if(SurfDef.DEBUG_LOG_ENABLE[(int)log_type] == false)
		{
			return;
		}
		
		//デバッグ出力
		System.DateTime date = System.DateTime.Now;
		// Produces a timestamp in yyyy/MM/dd HH:mm:ss form, then the type's prefix from
		// DEBUG_LOG_MSG, then the message.
		string log_text = string.Format(
			"{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}{6}{7}",
			date.Year, date.Month, date.Day, date.Hour,date.Minute,date.Second,
			SurfDef.DEBUG_LOG_MSG[(int)log_type],
			log_string
		);
		
		
		//デバック情報出力、最新30件を記録する
		DebugLogDisplayMsg.Add(log_text);

		//ログファイル出力
		DebugLogWriteFile (date, log_text);

		//30件を超えたら古いやつを消す
		if(DebugLogDisplayMsg.Count > 30)
		{
			// Only the newest 30 lines are kept for the overlay; the file receives every line.
			DebugLogDisplayMsg.RemoveAt(0);
		}

		// ERROR entries go through Debug.LogError and all other types through Debug.Log.
		if (log_type == SurfDef.DebugLogType.ERROR) {
			Debug.LogError(log_text);
		} else {
			Debug.Log(log_text);
		}
	}

	/// <summary>
	/// Appends to one file per day and user, named like YYYYMMDD_UserId42_DebugLog.txt under
	/// DEBUG_LOG_FILE_PATH, opening and closing the file for each line.
	/// </summary>
	public static void DebugLogWriteFile(System.DateTime now_time, string log_text){

		//ログファイル出力
		string path = string.Format(
			"{0}/{1:0000}{2:00}{3:00}_UserId{4}_{5}",
		    SurfDef.DEBUG_LOG_FILE_PATH,
			now_time.Year, now_time.Month, now_time.Day,
			userData.userID,
			"DebugLog.txt"
		);
		
		System.IO.FileInfo fi = new System.IO.FileInfo (path);
		System.IO.StreamWriter sw = fi.AppendText ();
		sw.WriteLine (log_text);
		sw.Close ();

	}

	/// <summary>
	/// Draws the overlay on a translucent black background and restores the previous background
	/// color afterwards so other GUI code is unaffected.
	/// </summary>
	void OnGUI(){

		//デバック以外なら出力しない
		if(GetDevelopBuildEnable () == false)
		{
			return;
		}
		
		//デバック表示モード無し
		if(debug_display_mode <= 0){
			return;
		}
		
		Color tmpColor = GUI.backgroundColor;

		GUI.backgroundColor = new Color(0, 0, 0, 0.7f);

		//デバイス情報を取得する
		uint current_usage = Profiler.GetMonoUsedSize();
		// Profiler values are bytes; the integer division by 1024 twice below gives whole MB, so
		// 157286400 bytes shows as 150.
		uint current_commit = Profiler.GetMonoHeapSize();
		uint whole_usage = Profiler.GetTotalAllocatedMemory();
		uint whole_commit = Profiler.GetTotalReservedMemory();

		//デバック文字列出力
		string debug_info =
			string.Format("FPS={0:00} Time={10} MonoM={1:00}/{2:00}MB({3:000}%) TotalM={4:000}/{5:000}MB({6:000}%) SysM={7:0000}MB GraM={8:000}MB ABCache={9:0000}MB"
			,(int)script_fps.FpsGet()
			,current_usage/1024/1024
			,current_commit/1024/1024
			,100.0*current_usage/current_commit
			,whole_usage/1024/1024
			,whole_commit/1024/1024
			,100.0*whole_usage/whole_commit
			,SystemInfo.systemMemorySize
			,SystemInfo.graphicsMemorySize 
			,Caching.spaceOccupied / 1024 / 1024
			,nowDateTime.ToString("yyyy/MM/dd HH:mm:ss")
			);
		
		GUI.Label(debug_device_info_rect, debug_info, debug_gui_style);

		//テスト中のみOn 1行目のステータスを表示する部分は常に表示に変更
		if(1 < debug_display_mode){

			// Joins the retained lines, oldest first, into one label.
			string log_str = string.Empty;
			foreach(string log in DebugLogDisplayMsg){
				log_str = log_str + log + System.Environment.NewLine;
			}

			GUI.Label (debug_log_rect, log_str, debug_gui_style);
		}
		
		GUI.backgroundColor = tmpColor;
	}

	/// <summary>
	/// On regaining focus the header is refreshed from the server at most once per 10 seconds of
	/// Time.time; notifications are cancelled on focus and an AP-full notification is scheduled on
	/// focus loss.
	/// </summary>
	public void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			SceneMgr sceneMgr = getSceneBaseManager();
			if (sceneMgr != null && sceneMgr.header && Time.time - m_FocusUpdateTime > 10)
			{
				m_FocusUpdateTime = Time.time;
				sceneMgr.header.updateApi();
			}
		}

		// Local Notification
		if (!HeaderDef.AP_NOTIFICATION_STOP_FLAG)
		{
			if (focus)
			{
				// アプリを起動した際は、登録を全てキャンセルする
				cancelNotificationAll();
			}
			else
			{
				// プッシュ通知を受け取るか
				bool isGetPush = false;

				// プッシュ通知を受け取らない
				if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[10]) != 0)
				{
					// A nonzero stored value at PLAYER_PREFS_NAME[10] sets isGetPush, and the
					// check below schedules nothing in that case.
					isGetPush = true;
				}
				
				// APが回復途中、且つ、プッシュ通知を受け取る場合
				if (userData.apNow < userData.apMax && !isGetPush)
				{
					// 回復まで、アプリを起動しなかった時の時間
					int count = (userData.apMax - userData.apNow - 1);
					// Time until AP is full: remaining whole intervals plus the running timer.
					// Example: apMax 10, apNow 7, RECOVERY_TIME_AP 300, apRecoverTimer 120 gives 2
					// × 300 + 120 = 720 seconds.
					float timer = count * HeaderDef.RECOVERY_TIME_AP + apRecoverTimer;

					cancelNotificationAll();
					localNotification(HeaderDef.AP_NOTIFICATION_TITLE, HeaderDef.AP_NOTIFICATION_TEXT, (int)timer);
				}
			}
		}
	}
	    
	//Appがポーズと復帰時に呼ばれる
	public void OnApplicationPause(bool pause)
	{
        switch (nowScene)
        {
            case SurfDef.Scene.SCENE_BATTLE:{
                    BattleMgr battleMgr = getSceneBaseManager() as BattleMgr;
                    
                    battleMgr.AppPause(pause);
                }
                break;
        }

        // On resume the server's answer overwrites apNow, apMax and the timer through apDataReset,
        // replacing whatever the local countdown produced.
        if (!pause)
        {
            //Update呼ばれないようなので、バックから戻った時にAPの増加あるかの処理を呼ぶ
            callAPReCalc();
        }

        // 権限エラーチェック
        SetPermissionErrorWindow(!Utility.PermissionCheckAll());
	}

    // (Android限定) 権限エラーウインドウ
    public static void SetPermissionErrorWindow(bool bShow)
    {
        // The window is created once and then reused, shown or hidden with its animations;
        // creating it requires a current scene manager.
        if (permissionErrorWindow != null)
        {
            if (bShow)
            {
                permissionErrorWindow.showAnimation();
            }
            else
            {
                permissionErrorWindow.hideAnimation();
            }
        }
        else if (bShow)
        {
			permissionErrorWindow = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, "本アプリをお遊びいただくにはアプリ設定画面から\r\n下記へのアクセスを許可してください。\r\n\r\n【電話】：ユーザー識別のために使用しております。\r\n本アプリから発信することはありません。\r\n【ストレージ】：データ保存のために使用しております。\r\n【連絡先】：プッシュ通知機能で使用しております。\r\n本アプリから連絡先を読んだり、\r\n発信することはありません。", "確認", true);
            permissionErrorWindow.SetButtonText(MessageBoxDef.MessageBoxButtonType.OK, "設定");
			// The OK button, relabelled as settings, opens the app's system settings page.
			permissionErrorWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate() { Utility.InetntAppDetailsSettings(); });
        }
    }

    /** ローカルプッシュ
     * title 表示タイトル
     * message 本文
     * time 呼び出す時間
     */
	//ローカルプッシュを行う
	public static void localNotification(string title,string message,int second){
		// The Java class name is the bundle ID plus /LocalNotification; AndroidJavaObject works
		// only on Android.
		AndroidJavaObject localNotification = new AndroidJavaObject(GetBundleID () + "/LocalNotification");
		localNotification.Call("sendNotification", title, message, second, NOTIFICATION_ID);
	}
	
	//ローカルプッシュをキャンセル
	public static void cancelNotificationAll(){
		AndroidJavaObject localNotification = new AndroidJavaObject(GetBundleID () + "/LocalNotification");
		// キャンセル
		localNotification.Call("cancelNotification", NOTIFICATION_ID);
	}

	// ストレージ最大サイズエラー
	public static void storageMaxError()
	{
		//CPにて遊んでしまった時の対策
		error_msg_enable = true;

		DebugLog(SurfDef.DebugLogType.ERROR, storageMinCheckWord);
		// Setting error_msg_enable first makes Update start BackTitle, so any key after this popup
		// returns to the title.
		MessageBox msgbox = MessageBox.Create(GameObject.Find("UI Root").transform, MessageBoxDef.MessageBoxType.NONE, storageMinCheckWord + MessageBoxDef.MESSAGE_BOX_DESC, SurfDef.ERROR_TYPE_TITLE[(int)SurfDef.ErrorType.NULL], true);
	}

    //デバッグ用
    public void OnApplicationQuit()
    {
        DebugLog(SurfDef.DebugLogType.INFO, "[OnApplicationQuit] QUIT!!");
    }

	//ボードリストを取得
	public static void callMemoryBoardList(WebClient webClient, EventDelegate.Callback finishedBoardList = null, long friendId = -1)
	{
		//POSTデータセットは１回。
		WWWForm form = new WWWForm ();
		// The finish callback is held in a single static field, so only the most recent
		// registration fires when a reply arrives.
		webClient.callWebApi (GetWebServerApiAddr () + "board/list", webCallBackMemoryBoard, form);

		//パラメータのセット
		form.AddField ("friend_id", friendId.ToString());
		
		//終了処理のコールバック登録
		cbFinishedGetBoardList = finishedBoardList;
	}

	//Apiの返答から値を取得して格納
	private static void webCallBackMemoryBoard(string text){
		//引き継ぎ用情報格納ディクショナリ
		memoryBoardDataList.Clear ();
		
		// The parsed result replaces the dictionary reference; the Clear above only empties the
		// previous instance.
		memoryBoardDataList = MemoryBoard.Parse (text);

		//終了完了時を呼び出し
		if (cbFinishedGetBoardList != null) {
			cbFinishedGetBoardList();
		}
	}

	//AP増加処理をサーバからAPIで情報を取得する
	public void callAPReCalc() {

		//引き継ぎ前のアカウント、もしくはサーバ移行時にログインできていない場合など必要
		if(sessionId == null) {
			// Without a session the server call is skipped, so AP is not resynced.
			return;
		}

		if(webClient == null) {
			// The WebClient is fetched once and cached for later calls.
			webClient = WebClient.GetComponent ();
		}
		
		//POSTデータをセット
		WWWForm form = new WWWForm ();
		//何をリセットするかはサーバ側で判定する
		
		webClient.callWebApi (GetWebServerApiAddr () + "header/checkrecover", apReCalcCallBack, form);
	}

	//APの増加の計算を行う
	public void apReCalcCallBack(string text){
		//Jsonを登録
		Dictionary<string,object> dicInfo = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		
		//ユーザ情報処理
		IDictionary userJson = (IDictionary)(dicInfo ["user_data"]);
		// The reply must contain a user_data object holding the AP fields read by apDataReset.
		AppMgr.apDataReset(userJson);

		//ヘッダーへ情報更新の通知を行う
		SceneMgr mgr = getSceneBaseManager ();
		// Without a scene manager the data is still updated but no header is refreshed.
		if (mgr == null) {
			return;
		}

		if (mgr.header != null) { 
			mgr.header.updateStatus (); 
		}

	}

	//リセットする値としてDictionaryを渡された時に対応するAP周りのパラメータのみを更新する
	public static void apDataReset(IDictionary userJson) {
		// Besides the user's AP and ticket counts this also resets the shared recovery intervals
		// in HeaderDef, which Update and OnApplicationFocus read; next_recover_sec becomes the
		// running AP timer.
		userData.apNow					= Convert.ToInt32		(userJson ["ap_now"]);
		userData.apMax					= Convert.ToInt32		(userJson ["ap_max"]);
		userData.leagueTicketNow		= Convert.ToInt32 	(userJson ["ticket_now"]);
		apRecoverTimer					= (float)Convert.ToDouble	(userJson ["next_recover_sec"]);
		
		// 念のため
		HeaderDef.RECOVERY_TIME_AP                 = Convert.ToInt32(userJson ["ap_recover_time"]);
		HeaderDef.RECOVERY_TIME_TICKET_HOUR        = Convert.ToInt32(userJson ["ticket_recover_time"]);
	}
	//BGAssetをリセットする
	public static void initBgTextureList() {

		//シーンごとの背景アセットを固定で登録
		sceneBgAssetList.Clear ();
		// Fixed table from scene keys to background asset IDs, rebuilt after the Clear above;
		// every key appears once, so the Add calls cannot collide.
		sceneBgAssetList.Add (2, 1);
		sceneBgAssetList.Add (26,1);
		sceneBgAssetList.Add (27,1);
		sceneBgAssetList.Add (3, 2);
		sceneBgAssetList.Add (4, 1);
		sceneBgAssetList.Add (5, 1);
		sceneBgAssetList.Add (7, 3);
		sceneBgAssetList.Add (8, 1);
		sceneBgAssetList.Add (9, 1);
		sceneBgAssetList.Add (10,3);
		sceneBgAssetList.Add (12,1);
		sceneBgAssetList.Add (13,1);
		sceneBgAssetList.Add (14,1);
		sceneBgAssetList.Add (15,1);
		sceneBgAssetList.Add (16,1);
		sceneBgAssetList.Add (17,1);
		sceneBgAssetList.Add (18,1);
		sceneBgAssetList.Add (19,1);
		sceneBgAssetList.Add (20,3);
		sceneBgAssetList.Add (21,1);
		sceneBgAssetList.Add (22,1);
		sceneBgAssetList.Add (23,3);
		sceneBgAssetList.Add (24,1);
		sceneBgAssetList.Add (25, 1);
		sceneBgAssetList.Add (28, 1);
		sceneBgAssetList.Add (29,3);
		sceneBgAssetList.Add (30, 1);
		sceneBgAssetList.Add (31, 2);
		sceneBgAssetList.Add (32, 1005);
		sceneBgAssetList.Add (33,45);
	}

    /// <summary>
    /// Callback types used by setCallBackOnCampaignStatusChanged to report a campaign start or the
    /// lack of an active campaign.
    /// </summary>
    public delegate void onCampaignStart(SurfDef.CampaignData campaignData);
    public delegate void onCampaignEnd();


    public static SurfDef.CampaignData getNowCampaignAP()
    {
        // Active AP campaigns with a rate below 1, lowest rate first and higher campaignType on
        // ties; null when none. Rates 0.5 and 0.8 pick 0.5.
        return campaignData
            .Where(a => a.startDate <= nowDateTime && nowDateTime <= a.endDate && a.normalTrainingApRate < 1f)
                .OrderBy(a => a.normalTrainingApRate)
                .ThenByDescending(a => a.campaignType)
                .FirstOrDefault();
    }
    public static SurfDef.CampaignData getNowCampaignEXP()
    {
        // Active EXP campaigns with a rate above 1, highest rate first and higher campaignType on
        // ties; null when none.
        return campaignData
            .Where(a => a.startDate <= nowDateTime && nowDateTime <= a.endDate && a.mixExpRate > 1f)
                .OrderByDescending(a => a.mixExpRate)
                .ThenByDescending(a => a.campaignType)
                .FirstOrDefault();
            
    }

    public static IEnumerator setCallBackOnCampaignStatusChanged(AppMgr.onCampaignStart onCampaignStart, AppMgr.onCampaignEnd onCampaignEnd, bool isApRate = true)
    {
        // Runs while the tutorial is cleared; each pass reports the current campaign or its
        // absence, then sleeps until the next start or end boundary. It stops once there is
        // neither a current nor an upcoming campaign.
        while (TutorialMgr.Instance.isCleared())
        {
            // ・現在日時が開始日付より未来で、終了日付より過去
            // ・AP：消費AP率が1より下のもの
            // ・EXP：EXPUP率が1より上のもの
            var targetCampaignData = isApRate ? getNowCampaignAP() : getNowCampaignEXP();

            // キャンペーンデータが存在する
            if (targetCampaignData != null)
            {
                // 開始処理UPデータを取得
                onCampaignStart(targetCampaignData);
            }
            // 終了イベント。=> 現在適用されてるキャンペーン情報が存在しない
            else
            {
                onCampaignEnd();
            }
            // 次回起動のキャンペーンデータ
            var campaignDataNextStart = campaignData
                .Where(a => nowDateTime <= a.startDate)
                .OrderBy(a => a.startDate)
                .FirstOrDefault();

			// 次回確認する日付(上2つ)のどちらか
			System.DateTime nextCheckDate;
			// 次回起動するキャンペーンがある場合、且つ、現在のキャンペーン終了時間だけど、次回起動の終了時間の方が早い場合
			if (campaignDataNextStart != null)
			{
				if (targetCampaignData != null)
				{
					// Wakes at whichever comes first, the next campaign's start or the current
					// one's end. The upcoming campaign is taken from all campaigns, not only those
					// of the requested kind.
					nextCheckDate = (campaignDataNextStart.startDate < targetCampaignData.endDate) ? campaignDataNextStart.startDate : targetCampaignData.endDate;
				}
				else
				{
					nextCheckDate = campaignDataNextStart.startDate;
				}
			}
			//次のキャンペーンがない場合
			else if (targetCampaignData != null)
			{
				nextCheckDate = targetCampaignData.endDate;
			}
			else { break; }

            // 待ち時間
            float waitingSeconds = (float)(nextCheckDate - nowDateTime).TotalSeconds - 10.0f;
			// 10秒未満の場合、1秒後にチェックさせる
			if (waitingSeconds < 10.0f) { waitingSeconds = 1.0f; }

			// Waits 10 seconds before the boundary, or 1 second if that is under 10. Example: a
			// boundary 300 seconds away waits 290; one 15 seconds away gives 5, so it waits 1.
			yield return new WaitForSeconds(waitingSeconds);
        }
    }
}
