/*
 * Runs the home screen: it picks the characters to show, talks to the server, and routes button
 * taps. Start reads the main team from AppMgr and builds two lists in step, live2dIdList and
 * memoryDataList, with the leader moved to the front. It then sends the home and league requests.
 * webCallBackHomeInit fills in counters, announcements, events and guild settings, then leads
 * either through LoginBonusStart or straight into homeLive2DCreate. homeLive2DCreate adds one
 * scroll entry per character to live2dCharaList in the same order. live2dCharaIndex indexes all
 * three lists together, and Update uses changeTimer to re-enable the arrow and switch buttons
 * after tapBtn disables them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Home screen scene manager; its Start does all the setup and calls base.Start last.
/// </summary>
public class HomeMgr : SceneMgr {

	/// <summary> おまけ合成用押下ボタン保持 /// </summary>
	public MemoryAutoMixWindow memoryMixAutoWindowPrefab;


	/// <summary> プレゼントボタン </summary>
	private UIButton presentBtn;
	/// <summary> プレゼントボタンのカウント吹き出し </summary>
	private CountBallon presentCountBalloon;
	/// <summary> live2Dのグリッド </summary>
	private static UIGrid live2DGrid;
	/// <summary> 表示中のlive2Dのスクロールビュー </summary>
	private static UIScrollView live2DScrollView;



	/// <summary> バナーリストスクリプト </summary>
	private BannerList bannerListScript;
	/// <summary> ログインボーナス管理用GameObjectのスクリプト </summary>
	private LoginBonusMgr loginBonusMgr;
	/// <summary> 告知のアイコンの構造体 </summary>
	private HomeDef.AnnouceIcon announceIcon;
	/// <summary> 告知ウインドウのスクリプト </summary>
	public AnnounceWindow announceWindow;



	/// <summary>
	/// ミッション達成アイコンの個数吹き出し 
	/// </summary>
	private CountBallon missionAchievementCountBalloon;
	/// <summary> 
	/// ミッションをクリアしているか 
	/// </summary>
	private bool isNewMission;



	/// <summary> アイコン </summary>
	public GameObject friendIcon;
	/// <summary> フレンド申請の個数吹き出し </summary>
	public CountBallon friendCountBalloon;



	/// <summary>
	/// Refreshed by webCallBackLeagueInfo after the league fields of AppMgr.userData have been
	/// written.
	/// </summary>
	public UserLeague userLeague;



	/// <summary> ピックアップポップアップ用スクリプト </summary>
	public HomePickUpBanner pickUpBannerPopUp;
	/// <summary> ピックアップバナーを表示するか </summary>
	private bool isPickUpBannerView;


	/// <summary> イベントのOPウインドウ </summary>
	public EventOPWindow eventOPWindow;


	/// <summary> ミッション画像をタップした時のウインドウに表示する解説文 </summary>
	private string missionClearExplanatoryText;
    /// <summary> ロード段階 </summary>
    public HomeDef.LoadPhase loadPhase;

    /// <summary> 今のlive2Dのindex </summary>
    private int live2dCharaIndex;	
	/// <summary> モデルを切り替えた時からの時間 </summary>
	private float changeTimer;

	/// <summary>
	/// live2D変更用矢印ボタン(右)
	/// </summary>
	[SerializeField]
	private UIButton rightChangeArrow;
	/// <summary>
	/// live2D変更用矢印ボタン(左)
	/// </summary>
	[SerializeField]
	private UIButton leftChangeArrow;
	/// <summary>
	/// モード切り替えボタン
	/// </summary>
	[SerializeField]
	private UIButton m_SwitchBtn;


    /// <summary> Chara名表示用プレハブ</summary>
    private static GameObject charaLabelWindow;

    /// <summary> オープニングストーリー格納用 </summary>
    private IList openingStoryDataList;
    /// <summary> オープニングストーリー用の連続再生を扱う変数 </summary>
    private int openingPlayCount = 0;
    /// <summary> リストにあるキャラのID </summary>
    private List<CharaData> live2dIdList = new List<CharaData>();
	/// <summary>
	/// 一章クリア前コンベンションボタン
	/// </summary>
	public HomeConventionBtn homeConventionBtn;
	/// <summary>
	/// フリー演出ボタン設置パネル
	/// </summary>
	public UIPanel m_HomeBtnPanel;

	/// <summary>
	/// 新年ボタン
	/// </summary>
	public NewYearBtn newYearBtn;
	/// <summary>
	/// レイドボタン
	/// </summary>
	public RaidBtn RaidBtn;
	/// <summary>
	/// ショップボタンプレハブ
	/// </summary>
	public shopBtn shopBtn;
	/// <summary>
	/// コンベンション終了時のリザルトウインドウ
	/// </summary>
	private ConventionHomeResultWindow conventionResultWindow;

	/// <summary> live2D用配列 </summary>
	private List<GameObject> live2dCharaList = new List<GameObject>();

	/// <summary> おまけリスト№T用格納用 </summary>
	private List<MemoryData> memoryDataList = new List<MemoryData>();
	/// <summary>
	/// おまけ選択用画像
	/// </summary>
	public UITexture memoryTexture;

	private int m_ImgType = 0;
	/// <summary>
	/// True when the shown character has no memory. buttonFlagChange then keeps the switch button
	/// disabled, and tapBtn ignores the switch button.
	/// </summary>
	private bool m_ImgNotExist = false;
	/// <summary>
	/// Holds SurfDef.HomeViewMode.MEMORY or LIVE2D as an int. Start reads it from
	/// EncryptPlayerPrefs and the switch button writes it back, so the choice lasts from one visit
	/// to the next.
	/// </summary>
	private int m_ImgViewMode = (int)SurfDef.HomeViewMode.MEMORY;


	/// <summary>
	/// 画面全面表示用Texture
	/// </summary>
	public FullScreenPanel memoryFullTexture;

	/// <summary>
	/// 画面全面表示用ポジションアニメーション
	/// </summary>
	public TweenPosition screenTweenPosition;

	/// <summary>
	/// ストーリー再生ボタン
	/// </summary>
	public UIButton storyPlayBtn;

	/// <summary>
	/// おまけ表示時のBG
	/// </summary>
	public GameObject memoryBG;

	/// <summary>
	/// おまけ切替用BG画像
	/// </summary>
	public ABSprite m_SchoolColorBG;

	static Dictionary<string/*指標パス*/,int/*値*/> td;

	/// <summary> キャラ名リスト </summary>
	private static Dictionary<int, string> characterNameList = new Dictionary<int, string>();
	/// <summary> 最初に表示するキャラ名 </summary>
	private static string firstLive2DCharaName = string.Empty;


	/// <summary>
	/// The order matters: the character lists must exist before the memory/Live2D display is
	/// chosen, and loadPhase is set to LOADING before the web callbacks can move it on.
	/// </summary>
	protected override void Start() {

		LAppLive2DManager.Instance.SetTouchMode2D(true);

		//Button
		presentBtn = objNGUIRoot.transform.FindChild("PresentBtn").GetComponent<UIButton>();
		// The grid and the scroll view both come from the same ScrollView object. They are kept in
		// static fields so that the static methods setLive2DLabelWindow and Live2DViewActive can
		// reach them.
		presentCountBalloon = objNGUIRoot.transform.FindChild("PresentBtn/CountBalloon").GetComponent<CountBallon>();
		live2DGrid = objNGUIRoot.transform.FindChild("ScrollView").GetComponent<UIGrid>();
		live2DScrollView = objNGUIRoot.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		
	

		bannerListScript = objNGUIRoot.transform.FindChild("BannerList").gameObject.GetComponent<BannerList>();
		announceIcon.Sprite = objNGUIRoot.transform.FindChild("AnnounceBtn").GetComponent<ABSprite>();
		announceIcon.CountBalloon = objNGUIRoot.transform.FindChild("AnnounceBtn/CountBalloon").GetComponent<CountBallon>();
		announceIcon.Btn = objNGUIRoot.transform.FindChild("AnnounceBtn").GetComponent<UIButton>();
	


		missionAchievementCountBalloon = objNGUIRoot.transform.FindChild("UIBtn/MissionIcon/CountBalloon").GetComponent<CountBallon>();

		// The header's menu and cancel buttons both call tapBtn, which has an empty case for them,
		// so a click only passes through its open-window check.
		UIButton menubutton = header.transform.FindChild("Object/MenuBtn").GetComponent<UIButton>();
		UIButton cancelButton = header.transform.FindChild("Object/MenuWindow/Window/CancelBtn").GetComponent<UIButton>();
		EventDelegate ed_tapbtn = new EventDelegate(this, "tapBtn");
		menubutton.onClick.Add(ed_tapbtn);
		cancelButton.onClick.Add(ed_tapbtn);

		// These statics outlive the instance, so they are reset before each home visit refills
		// them.
		characterNameList.Clear();
		firstLive2DCharaName = string.Empty;
		// Position of the leader inside live2dIdList. It stays 0 when no character matches
		// leaderCharaId, so the first added character then goes first.
		int leadCharaNom = 0;

		// リーダーを探してLive2dに入れる
		foreach (TeamData team in AppMgr.teamDataList) {
			// Only the main team is read, and the outer loop breaks after it.
			if (team.teamNo == AppMgr.userData.mainTeamNo) {
				int useIndex = 0;
				foreach (int charaId in team.charaIDList) {
					// At most 10 characters are taken from the team.
					if (useIndex >= 10) {
						break;
					}

					// An ID of 0 marks an empty slot. It is skipped without advancing useIndex, so
					// useIndex always matches the position in live2dIdList.
					if (charaId == 0) {
						continue;
					}
					CharaData chara = AppMgr.charaDataList [charaId];
					// The first character in the SP position ends the whole scan, so slots after
					// it are never added.
					if (chara.position == BattleDef.CharaPos.SP) {
						break;
					} else {
						live2dIdList.Add (chara);
						string name = chara.familyName + " " + chara.firstName;
						// Names are keyed by masterCharaId; for a duplicate master ID, the first
						// name is kept.
						if (!characterNameList.ContainsKey (chara.masterCharaId)) {
							characterNameList.Add (chara.masterCharaId, name);
						}
						// The first added character's name is the fallback label if no leader is
						// matched.
						if (useIndex == 0) {
							firstLive2DCharaName = name;
						}
						// For the leader, the label name and the front position are set, and the
						// full-screen panel is created and shows the leader's first memory.
						if (chara.userCharaId == team.leaderCharaId) {
							// リーダーの名前を表示
							firstLive2DCharaName = name;
							leadCharaNom = useIndex;

							MemoryData memory = new MemoryData ();
							int head = 0;
							// The full-screen panel is instantiated only in this leader branch.
							// showMemoryImgMax, showLive2D and the arrow and switch handlers all
							// reach through memoryFullTexture.
							memoryFullTexture = FullScreenPanel.createInstance (screenTweenPosition.transform, Vector3.zero, false, "Prefab/Home/Static/");


							if ( AppMgr.charaDataList[charaId].MemoryIDList.Count > 0)
							{
								head = AppMgr.charaDataList [charaId].MemoryIDList [0];
								// On a missing ID, TryGetValue writes null into memory, which the
								// check below relies on.
								AppMgr.memoryDataList.TryGetValue (Convert.ToInt32(head), out memory);
								if (memory != null) {
									ASSET assetData;
									assetData = new ASSET ();
									assetData = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_L, memory, -1);
									showMemoryImgMax (memory, assetData);
								}
							}
						}
						//BボタンCパネルで使用するのでココで格納
						MemoryData memoryData = new MemoryData ();
						int headData = 0;
						if ( AppMgr.charaDataList[charaId].MemoryIDList.Count > 0)
						{
							headData = AppMgr.charaDataList [charaId].MemoryIDList [0];
							AppMgr.memoryDataList.TryGetValue (Convert.ToInt32(headData), out memoryData);
							memoryDataList.Add (memoryData);
						} else {

							memoryDataList.Add (null);
						}
						useIndex++;
					}
				}
				break;
			}
		}
		// Moves the leader to the front and keeps the others in order. For example, [A, B, C] with
		// leadCharaNom 2 becomes [C, A, B].
		List<CharaData> liveData = new List<CharaData> ();
		liveData.Add (live2dIdList [leadCharaNom]);
		live2dIdList.RemoveAt (leadCharaNom);
		liveData.AddRange (live2dIdList);
		live2dIdList = liveData;

		// Applies the same reordering to the memories, so index i still names the same character
		// in both lists.
		List<MemoryData> memoryData2 = new List<MemoryData> ();
		memoryData2.Add (memoryDataList [leadCharaNom]);
		memoryDataList.RemoveAt (leadCharaNom);
		memoryData2.AddRange (memoryDataList);
		memoryDataList = memoryData2;

		// Stays LOADING until setJsonLoginBouns sets END or LOGIN_BONUS. homeLive2DCreate waits
		// for END before starting the banner auto-move.
		loadPhase = HomeDef.LoadPhase.LOADING;

		//サーバーへデータリクエスト
		WWWForm form = new WWWForm ();
		// Both requests share one empty form. Their callbacks run independently and may arrive in
		// either order.
		webClient = WebClient.GetComponent ();
		//ホーム
		webClient.callWebApi (AppMgr.GetWebServerApiAddr () + "home/info", webCallBackHomeInit, form);
		//リーグ
		webClient.callWebApi (AppMgr.GetWebServerApiAddr () + "league/joininfo", webCallBackLeagueInfo, form);

		// live2dCharaIndex starts at 0, the first character, so there is nothing to the left.
		leftChangeArrow.isEnabled = false;
		leftChangeArrow.gameObject.SetActive (false);


		// Live2d表示状態を取得
		m_ImgViewMode = EncryptPlayerPrefs.GetInt (SurfDef.PLAYER_PREFS_NAME [11]);

		// キャラの表示・非表示＆画像表示がON
		if( SurfDef.HOME_UPDATE_PARMISSION_FLAG)
		{
			// Live2d表示状態を変更
			if (m_ImgViewMode == (int)SurfDef.HomeViewMode.LIVE2D) {
				// In LIVE2D mode, only the scroll view is shown and the memory panel is hidden.
				showLive2D ();
			} else {

				// Any stored value other than LIVE2D shows the memory image and is reset to
				// MEMORY. If the character has no memory, showMemoryImg falls back to showLive2D
				// but the mode stays MEMORY.
				showMemoryImg (live2dCharaIndex);
				// Live2d表示状態を初期化
				m_ImgViewMode = (int)SurfDef.HomeViewMode.MEMORY;
			}

			// Index 0 is now the leader. Without a memory, the story and switch buttons are
			// disabled and m_ImgNotExist is set so that Update keeps the switch button disabled.
			if (memoryDataList [live2dCharaIndex] == null) {
				storyPlayBtn.setBtnColorInChild (Color.gray, true);
				storyPlayBtn.isEnabled = false;	
				m_SwitchBtn.isEnabled = false;
				m_ImgNotExist = true;
			}
		} else
		{
			// With the permission flag off, the switch button is hidden, story playback is
			// disabled and the full-screen panel is hidden, so only Live2D remains.
			m_SwitchBtn.gameObject.SetActive(false);
			storyPlayBtn.setBtnColorInChild (Color.gray, true);
			storyPlayBtn.isEnabled = false;	
			memoryFullTexture.gameObject.SetActive(false);
		}

		base.Start();
	}
	/// <summary>
	/// Rebuilds the full-screen memory display. It clears the earlier effects, attaches a new
	/// AdditionEffect, enables the story button only for a memory with a story, sets the tween for
	/// the image direction, and starts the texture load.
	/// </summary>
	public void showMemoryImgMax(MemoryData memoryData,ASSET assetData)
	{
		// 画像Aの追加演出を削除する
		if (memoryFullTexture.additionEffect != null) {
			// The old effects are destroyed first, because this runs on every character change;
			// without this, effects would stack on the same texture.
			Destroy(memoryFullTexture.additionEffect.gameObject);
		}

		// 画像Aの追加演出(レア６の金枠)を削除する
		if (memoryFullTexture.addtionEffectRarity6 != null) {
			Destroy (memoryFullTexture.addtionEffectRarity6.gameObject);
		}

		// レイド用エフェクト削除
		RaidMemoryEffect[] componentsInChildren = memoryFullTexture.fullScreenTexture.GetComponentsInChildren<RaidMemoryEffect>();
		// Raid effects live as children of the texture, so each one found there is destroyed.
		foreach (var childrenScrip in componentsInChildren){
			Destroy(childrenScrip.gameObject);
		}
		// おまけ演出出現の追加演出を表示する
		memoryFullTexture.additionEffect = AdditionEffect.createInstance (memoryFullTexture.fullScreenTexture.transform, null);
		memoryFullTexture.additionEffect.setData (memoryData, AdditionEffect.MemorySizeType.L, true);
		memoryFullTexture.additionEffect.changeTexSize (memoryFullTexture.fullScreenTexture);

		// ストーリー再生ボタン非アクティブ化
		storyPlayBtn.setBtnColorInChild (Color.gray, true);
		storyPlayBtn.isEnabled = false;

		// ストーリー再生ボタンのＯＫボタンにストーリー再生の処理を追加する。

		if (memoryData.storyData.id > 0) {
			storyPlayBtn.setBtnColorInChild (Color.white, true);
			storyPlayBtn.isEnabled = true;
			// EventDelegate.Set replaces earlier handlers, so repeated calls do not stack.
			// openConfirmationPopup reads live2dCharaIndex when clicked, not when bound.
			EventDelegate.Set (storyPlayBtn.onClick, openConfirmationPopup);
		}
		// The direction picks the tween constants. HORIZONTAL tweens to TWEEN_ROTATION, VERTICAL
		// to no rotation, and each has its own position and scale.
		switch (memoryData.direction) {
		case MemoryDef.MemoryDirection.HORIZONTAL:
			{
				memoryFullTexture.setTweenFromInfo(MemoryFullScreenDef.MEMORY_HOME_POSITION2, MemoryFullScreenDef.TWEEN_HOME_ROTATION2 ,MemoryFullScreenDef.MEMORY_SCALE_HOME_HORIZON,0.0f);
				memoryFullTexture.setTweenToInfo(Vector3.zero, MemoryFullScreenDef.TWEEN_ROTATION, MemoryFullScreenDef.TWEEN_SCALE_HOME_HORIZON,1.0f);

				// The rarity-6 frame tween is set only at maximum rarity when addition is at least
				// RARITY6_NEED_ADDITION.
				if (memoryData.rarity >= SurfDef.RARITY_MAX && memoryData.addition >= MemoryDef.RARITY6_NEED_ADDITION)
				{
					memoryFullTexture.setTweenRarity6FromInfo (MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_FROM_HORIZON);
					memoryFullTexture.setTweenRarity6ToInfo (MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_TO_HORIZON);
				}

				// The load runs as a coroutine on AssetLoader.Instance, not on this object. The
				// lambda argument adds a MemoryLEffectAttacher to the texture object.
				AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(memoryFullTexture.fullScreenTexture, assetData, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction], 
					() => {
						memoryFullTexture.fullScreenTexture.gameObject.AddComponent<MemoryLEffectAttacher>();
					}, false));

				// endFullScreen2 is called right after the load starts; it does not wait for the
				// texture.
				memoryFullTexture.endFullScreen2 ();
				break;
			}

		case MemoryDef.MemoryDirection.VERTICAL:
			{
                // Same steps as the horizontal case, with the vertical position, rotation, scale
                // and rarity-6 constants.
                memoryFullTexture.setTweenFromInfo(MemoryFullScreenDef.MEMORY_HOME_POSITION,MemoryFullScreenDef.TWEEN_HOME_ROTATION,MemoryFullScreenDef.MEMORY_SCALE_HOME_VERTICAL,0.0f);

				memoryFullTexture.setTweenToInfo(Vector3.zero, Vector3.zero, MemoryFullScreenDef.TWEEN_SCALE_HOME_VERTICAL,1.0f);

				if (memoryData.rarity >= SurfDef.RARITY_MAX && memoryData.addition >= MemoryDef.RARITY6_NEED_ADDITION)
				{
					memoryFullTexture.setTweenRarity6FromInfo (MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_FROM_VERTICAL);
					memoryFullTexture.setTweenRarity6ToInfo (MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_TO_VERTICAL);
				}

				AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(memoryFullTexture.fullScreenTexture, assetData, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction], 
					() => {
						memoryFullTexture.fullScreenTexture.gameObject.AddComponent<MemoryLEffectAttacher>();
					}, false));

				memoryFullTexture.endFullScreen2();
				break;
			}
		// For any other direction, only an error is logged: no tween or texture is set, and the
		// story button keeps the state chosen above.
		default:
			{
				AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, string.Empty);
				break;
			}
		}
	}

	/// <summary>
	/// Shows the memory image for dispCharaIndex, falling back to Live2D when that character has
	/// none. Callers pass live2dCharaIndex, which showLive2D also reads.
	/// </summary>
	public void showMemoryImg(int dispCharaIndex){
		memoryBG.gameObject.SetActive (true);
		CharaData homeChara = live2dIdList [dispCharaIndex];
		// The background is shown and tinted before the permission check, so it changes even when
		// images are off. It uses two digits, so a schoolType of 3 gives "bg_color_03".
		m_SchoolColorBG.spriteName = "bg_color_" + homeChara.schoolType.ToString ("00");

		if (!SurfDef.HOME_UPDATE_PARMISSION_FLAG) {
			// 画像切替パーミッション立ってない
			return;
		}

		//キャラの選択画像変更
		MemoryData memoryData = memoryDataList[dispCharaIndex];


		if (memoryData != null) {
			ASSET assetData;
			assetData = new ASSET ();
			assetData = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_L, memoryData, -1);

			showMemoryImgMax(memoryData,assetData);
			
			// Cleared here because this character has a memory, which lets buttonFlagChange enable
			// the switch button again.
			m_ImgNotExist = false;

			// Moves the Live2D scroll view to y = -2000 while the memory panel is active;
			// showLive2D moves it back to y = 0.
			live2DScrollView.transform.localPosition = new Vector3 (live2DScrollView.transform.localPosition.x, -2000, live2DScrollView.transform.localPosition.z);

			memoryFullTexture.gameObject.SetActive(true);
		} else {

			showLive2D ();
		}
	}

	/// <summary>
	/// Switches to the Live2D view: the story button is disabled, the memory background and panel
	/// are hidden, the scroll view returns to y = 0, and the panel texture is cleared.
	/// </summary>
	public void showLive2D(){
		//キャラの選択画像変更

		storyPlayBtn.setBtnColorInChild (Color.gray, true);
		storyPlayBtn.isEnabled = false;

		memoryBG.gameObject.SetActive (false);
		live2DScrollView.transform.localPosition = new Vector3 (live2DScrollView.transform.localPosition.x, 0, live2DScrollView.transform.localPosition.z);

		memoryFullTexture.fullScreenTexture.mainTexture = null;

		memoryFullTexture.gameObject.SetActive(false);
		// Sets m_ImgNotExist from the current character so that Update can enable or disable the
		// switch button.
		if (memoryDataList [live2dCharaIndex] == null) {
			m_ImgNotExist = true;
		} else {
			m_ImgNotExist = false;
		}
	}

	private void openConfirmationPopup()
	{
		// Bound only while this character's memory has a story ID above 0. The story is drawn two
		// depth steps above the header panel.
		MemoryData memoryData = memoryDataList [live2dCharaIndex];
		SceneMgr baseScene = AppMgr.getSceneBaseManager ();
		StoryPlayer.Play (baseScene, memoryData.storyData.id, memoryData.masterMemoryID,
			baseScene.header.panel.depth + 2,
			null, null,
			false, false,
			null
		);
	}

	/// <summary>
	/// HomeInfoのWeb通信結果を受け取る
	/// </summary>
	/// <param name="text"></param>
	public void webCallBackHomeInit(string text)
	{
		// setJsonAnnounce runs before setJsonLoginBouns and setJsonOpeninigStory because both use
		// the announceWindow it creates. setJsonLoginBouns starts the coroutine that builds the
		// Live2D entries.
		System.Collections.Generic.Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string, object>;
		setJsonAPRecovery(json);
		setJsonBanner(json);
		setJsonAnnounce(json);
		setJsonLoginBouns(json);
		setJsonOpeninigStory(json);

		// プレゼント数
		if (json.ContainsKey("present_count")) {
			// The same count goes to the home balloon and the header's present box; a missing key
			// sets both to 0.
			presentCountBalloon.setCount(Convert.ToInt32(json["present_count"]));
			header.presentBox.countBalloon.setCount(Convert.ToInt32(json["present_count"]));
		} else {
			presentCountBalloon.setCount(0);
			header.presentBox.countBalloon.setCount(0);
		}

		// ミッション達成時の解説文
		missionClearExplanatoryText = "練習でキャラクターを育成してチームを強化しよう!!";
		if (json.ContainsKey("mission_clear_name")) {
			isNewMission = true;
			missionClearExplanatoryText = "ミッション「" + (string)json["mission_clear_name"] + "」達成！ プレゼントを受け取れます！";
		}
		header.setExplanatory(missionClearExplanatoryText);
		// The back key is registered to presentNoPopupCloseEvent but hidden; tapBtn's PresentBtn
		// case shows it through startBackKey.
		header.setBackKey(new EventDelegate.Callback(presentNoPopupCloseEvent), "プレゼント");
		header.hideBackKey();

		// 新規ガシャ
		GashaData.newGashaIds.Clear();
		if (json.ContainsKey("master_gasha_new")) {
			foreach (IDictionary gasha in (IList)json["master_gasha_new"]) {
				GashaData.newGashaIds.Add(Convert.ToInt32(gasha["gasha_id"]));
			}
		}

		// イベントOP
		if (json.ContainsKey("event_op")) {
			// SetPass runs whenever event_op is present. Its result decides whether an OP window
			// is made even when the event data is null.
			bool isSplash = TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.SPLASH);
			IDictionary eventOPData = (IDictionary)json["event_op"];
			if (eventOPData != null) {
				eventOPWindow = EventOPWindow.createInstance(objNGUIRoot.transform);
				eventOPWindow.setData(eventOPData, isSplash);
			} else if (isSplash) {
				eventOPWindow = EventOPWindow.createInstance(objNGUIRoot.transform);
				eventOPWindow.setData(null, isSplash);
			}
		}

		// コンベンション
		if (json.ContainsKey("champion_info")) {
			IDictionary championInfo = (IDictionary)json["champion_info"];
			// Copies the ticket count, recovery time and the start and end dates into AppMgr, and
			// gives the same dates to the convention button.
			AppMgr.userData.championPoint = Convert.ToInt32(championInfo["ticket_now"]);
			AppMgr.conventionPointRecoverTime = Convert.ToDateTime(championInfo["ticket_date"]);
			homeConventionBtn.setInfo(Convert.ToDateTime(championInfo["start_date"]), Convert.ToDateTime(championInfo["end_date"]));
			AppMgr.conventionStartDate = Convert.ToDateTime(championInfo["start_date"]);
			AppMgr.conventionEndDate = Convert.ToDateTime(championInfo["end_date"]);
			if (championInfo.Contains("before_champion_info")) {
				IDictionary beforeChampionInfo = (IDictionary)championInfo["before_champion_info"];
				if (beforeChampionInfo != null) {
					// The result window is created once and reused if this callback runs again.
					if (conventionResultWindow == null) {
						conventionResultWindow = ConventionHomeResultWindow.createInstance(objNGUIRoot.transform, 30);
					}
					conventionResultWindow.setInfo(beforeChampionInfo);
				}
			}
		}

		// 新年イベント
		if (json.ContainsKey("new_year_event_data")) {
			IDictionary newYearData = (IDictionary)json["new_year_event_data"];
			AppMgr.newYearStart = Convert.ToDateTime(newYearData["start_date"]);
			AppMgr.newYearEnd = Convert.ToDateTime(newYearData["end_date"]);
			AppMgr.newYearEventId = Convert.ToInt32(newYearData["new_year_event_id"]);
			AppMgr.newYearPartitionId = Convert.ToInt32(newYearData["partition_id"]);
			IList matchingList = (IList)newYearData["matching_data"];
			// Each entry overwrites newYearPt1 and newYearPt2, so the totals of the last entry in
			// matching_data remain.
			foreach (IDictionary matching in matchingList) {
				AppMgr.newYearPt1 = Convert.ToInt32(matching["total_pt1"]);
				AppMgr.newYearPt2 = Convert.ToInt32(matching["total_pt2"]);
			}
			// The new-year button replaces the convention button only strictly between start and
			// end. This check uses the nowDateTime held before this response, because now_date is
			// stored further down.
			if (AppMgr.nowDateTime > AppMgr.newYearStart && AppMgr.nowDateTime < AppMgr.newYearEnd) {
				newYearBtn.setInfo();
				homeConventionBtn.gameObject.SetActive(false);
				newYearBtn.gameObject.SetActive(true);
			} else {
				homeConventionBtn.gameObject.SetActive(true);
				newYearBtn.gameObject.SetActive(false);
			}
		} else {
			homeConventionBtn.gameObject.SetActive(true);
			newYearBtn.gameObject.SetActive(false);
		}

		// RaidBtn reads its own fields from the whole response.
		this.RaidBtn.setInfo(json);
		// now_date and mission_clear_count are read without a ContainsKey check, so the response
		// must contain them.
		AppMgr.nowDateTime = Convert.ToDateTime(json["now_date"]);
		setIconView(isNewMission, Convert.ToInt32(json["mission_clear_count"]));
		header.updateStatus();

		// フリー演出ボタン
		if (json.ContainsKey("free_arrangement_btn_list")) {
			IList freeBtnList = (IList)json["free_arrangement_btn_list"];
			foreach (IDictionary freeBtnData in freeBtnList) {
				// Each entry creates one new button under m_HomeBtnPanel.
				HomeFreeArrangementBtn freeBtn = HomeFreeArrangementBtn.createInstance(m_HomeBtnPanel.gameObject.transform);
				freeBtn.setInfo(freeBtnData);
			}
		}

		// ギルド・レイド
		if (json.ContainsKey("guild_id")) {
			// Each guild and raid value is written only when its key is present; otherwise AppMgr
			// keeps its earlier value.
			AppMgr.userData.m_GuildID = Convert.ToInt32(json["guild_id"]);
		}
		if (json.ContainsKey("guild_limitter")) {
			AppMgr.m_GuildBetaFlag = Convert.ToInt32(json["guild_limitter"]);
		}
		if (json.ContainsKey("guild_limitter_end_date")) {
			AppMgr.m_GuildBetaEndDate = Convert.ToDateTime(json["guild_limitter_end_date"]);
		}
		if (json.ContainsKey("guild_limitter_release_date")) {
			AppMgr.m_GuildReleaseStartDate = Convert.ToDateTime(json["guild_limitter_release_date"]);
		}
		if (json.ContainsKey("raid_end_date")) {
			AppMgr.m_RaidEndDate = Convert.ToDateTime(json["raid_end_date"]);
		}
		if (json.ContainsKey("raid_reward_limit_date")) {
			AppMgr.m_RaidRewardEndDate = Convert.ToDateTime(json["raid_reward_limit_date"]);
		}
		// Unlike the guild values, the footer text is reset to empty when absent, so an earlier
		// text does not carry over.
		if (json.ContainsKey("raid_footer_text")) {
			GuildDef.FOTTER_TEXT = Convert.ToString(json["raid_footer_text"]);
		} else {
			GuildDef.FOTTER_TEXT = string.Empty;
		}

		// プレゼントボタン
		EventDelegate.Set(header.presentBtn.onClick, new EventDelegate.Callback(pushPresentBoxBtn));
		EventDelegate.Set(presentBtn.onClick, new EventDelegate.Callback(pushPresentBoxBtn));
		header.presentBox.NoPresentPopUpCloseEvent = new EventDelegate.Callback(presentNoPopupCloseEvent);

		// 背景画像
		IList bgImageList;
		if (json.ContainsKey("master_bg_image")) {
			bgImageList = (IList)json["master_bg_image"];
		} else {
			bgImageList = null;
		}
		// A null list is passed on when master_bg_image is missing.
		AppMgr.setMasterBgImage(bgImageList);
	}

	/// <summary>
	/// LeagueInfoのWeb通信結果を受け取る
	/// </summary>
	/// <param name="text"></param>
	public void webCallBackLeagueInfo(string text)
	{
		// Each key is read with the indexer, so it must be present; a JSON null leaves the earlier
		// value in AppMgr.userData.
		System.Collections.Generic.Dictionary<string, object> json = MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string, object>;
		// join_state is cast straight to LeagueDef.JoinStatus.
		AppMgr.userData.leagueStatus = (LeagueDef.JoinStatus)Convert.ToInt32(json["join_state"]);
		if (json["league_class"] != null)
		{
			AppMgr.userData.leagueClass = Convert.ToInt32(json["league_class"]);
		}
		if (json["league_point"] != null)
		{
			AppMgr.userData.leaguePoint = Convert.ToInt32(json["league_point"]);
		}
		if (json["league_rank"] != null)
		{
			AppMgr.userData.leagueRank = Convert.ToInt32(json["league_rank"]);
		}


		// Refreshed only after all league fields are written, so both views see the same values.
		userLeague.updateInfo();


		footer.FLeagueBtn.OnValidate();

	}


	/// <summary>
	/// jsonデータからレコベリータイムを設定する
	/// </summary>
	/// <param name="_jsonData">homeMgr側でMiniJSON.Json.Deserializeしたデータ</param>
	private void setJsonAPRecovery(System.Collections.Generic.Dictionary<string, object> _jsonData)
	{
		if (_jsonData.ContainsKey("recover_time")) {
			// The recovery data is handed to AppMgr as is; a missing key only logs an error.
			AppMgr.apDataReset((IDictionary)_jsonData ["recover_time"]);
		} else {
			AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[recover_time]");
		}

	}



	/// <summary>
	/// jsonデータからバナーを生成
	/// </summary>
	/// <param name="_jsonData">homeMgr側でMiniJSON.Json.Deserializeしたデータ</param>
	private void setJsonBanner(System.Collections.Generic.Dictionary<string, object> _jsonData)
	{
		if (_jsonData.ContainsKey("banner_List")) {
			// Banners from this response are built as NORMAL type.
			bannerListScript.createBannerList((IList)_jsonData ["banner_List"],BannerDef.BannerType.NORMAL);
		} else {
			AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[banner_List]");
		}


	}


	/// <summary>
	/// jsonデータからログインボーナスを生成(利用する場合は必ずsetJsonAnnounceの後に呼ぶこと)
	/// </summary>
	/// <param name="_jsonData">homeMgr側でMiniJSON.Json.Deserializeしたデータ</param>
	private void setJsonLoginBouns(System.Collections.Generic.Dictionary<string, object> _jsonData)
	{
        // END is the default. It is replaced by LOGIN_BONUS only when bonus data is present, in
        // which case homeLive2DCreate waits until CreatePickUpBanner sets END again.
        loadPhase = HomeDef.LoadPhase.END;

		if (_jsonData.ContainsKey("login_bonus_list")) {
			IDictionary upairs = (IDictionary)_jsonData ["login_bonus_list"];
			if (upairs != null)
			{
				loadPhase = HomeDef.LoadPhase.LOGIN_BONUS;
				// LoginBonusStart runs homeLive2DCreate itself when the bonus ends, so it is not
				// started a second time here.
				loginBonusMgr = LoginBonusMgr.createInstance(objNGUIRoot, upairs);
				StartCoroutine(LoginBonusStart());
			} else {
				// A null bonus value is treated like a missing one: the Live2D entries are built
				// straight away.
				StartCoroutine (homeLive2DCreate ());
			}
		} else {
			StartCoroutine (homeLive2DCreate ());
			AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[recover_time]");
		}

	}


	/// <summary>
	/// jsonデータから告知を生成
	/// </summary>
	/// <param name="_jsonData">Json data.</param>
	private void setJsonAnnounce(System.Collections.Generic.Dictionary<string, object> _jsonData)
	{
		//告知はおそらく必須だらう・・・
		if (_jsonData.ContainsKey("announce")) {

			// ピックアップ的なをここで作ってしまう楽だし
			if (_jsonData.ContainsKey("banner_List"))
			{
				// The pick-up popup is prepared only when both announce and banner_List are
				// present. CreatePickUpBanner and opeiningStoryChangeScene use it later.
				IList bannerData = (IList)_jsonData ["banner_List"];

				pickUpBannerPopUp = new HomePickUpBanner();
				pickUpBannerPopUp.setPrentObj(objNGUIRoot);
				pickUpBannerPopUp.setJsonData(bannerData);
			}

			announceWindow = AnnounceWindow.createInstance(objNGUIRoot.transform, 15, (IList)_jsonData ["announce"], announceIcon, this);

		} else {
			AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[announce]");
		}
	}

	/// <summary>
	/// Jsonデータからオープニングストーリー生成
	/// </summary>
	/// <param name="_jsonData"></param>
	private void setJsonOpeninigStory(System.Collections.Generic.Dictionary<string, object> _jsonData)
	{
		// Cleared first so that a response without opening data leaves no earlier handler on the
		// announcement window.
		announceWindow.openingStoryPlayEvent = null;

		//オープニングストーリーもおそらく必須だらう・・・
		if (_jsonData.ContainsKey("opening_data_list")) {
			// もし何もはいってないならスルー
			if (_jsonData ["opening_data_list"] != null 
                )
			{
				// The list is kept for openingStoryPlay, which announceWindow receives as its
				// openingStoryPlayEvent.
				openingStoryDataList = (IList)_jsonData ["opening_data_list"];
                announceWindow.openingStoryPlayEvent = new EventDelegate.Callback(openingStoryPlay);
            }
		} else {
			AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[story_opening_data]");
		}
	}

    /// <summary>
    /// オープニングストーリー再生
    /// </summary>
    private void openingStoryPlay()
    {
        // Plays the opening stories one after another: each story gets openingStoryPlay as its
        // callback, so it calls back into this method for the next one. With two stories, the
        // count goes 0 to 1 to 2, and the third call takes the else branch.
        if (openingStoryDataList.Count > openingPlayCount)
        {
            IDictionary storyData = (IDictionary)openingStoryDataList[openingPlayCount];
            // Increased before Play so that a callback from the story moves on instead of
            // replaying it. opeiningStoryChangeScene reads count minus one to find the current
            // story.
            ++openingPlayCount;
             StoryPlayer.Play(this, storyData, header.panel.depth + 1,
                openingStoryPlay, opeiningStoryChangeScene, true, false, null);
        }
        else
        {
            // After the last story, the event OP window opens if one exists; otherwise the pick-up
            // popup is tried. The event handler is then cleared so the sequence does not restart.
            if (eventOPWindow != null)
            {
                eventOPWindow.openWindow();
            }
            else
            {
                CreatePickUpBanner();
            }
            announceWindow.openingStoryPlayEvent = null;
        }
    }

    /// <summary>
    /// OPストーリーデモ終了後のシーン移動
    /// </summary>
    /// <returns></returns>
    private IEnumerator opeiningStoryChangeScene()
    {
        // Handles a jump from an opening story to its event. The event OP window and pick-up popup
        // are removed, and the story's event_id is stored in BannerList.eventSceneChangeID before
        // the training scene is loaded.
        openCircleLoading(0.502f);

        if (eventOPWindow != null)
        {
            Destroy(eventOPWindow.gameObject);
        }

        pickUpBannerPopUp.deleteEventPopUp();
        int id = openingPlayCount - 1;
        IDictionary storyData = (IDictionary)openingStoryDataList[id];

        BannerList.eventSceneChangeID = Convert.ToInt32(storyData["event_id"]);
        changeScene(SurfDef.Scene.SCENE_TRAINING);
        // The wait condition is always true, so nothing runs after changeScene in this coroutine.
        yield return new WaitWhile(() =>
        {
            return true;
        });
    }


	/// <summary>
	/// Login時のポップアップを表示
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoginBonusStart()
	{
        // Waits until the bonus manager is inactive or its Live2D has loaded, checking once per
        // frame.
        while (loginBonusMgr.gameObject.activeSelf
        && !loginBonusMgr.checkLive2DLoaded())
        {
            yield return 0;
        }
        hideCircleLoading();
        isNextLoading = false;

        // If the manager is still active, its production starts. If not, the announcements and the
        // fade-exit steps run directly.
        if (loginBonusMgr.gameObject.activeSelf)
        {
            loginBonusMgr.ProductionStart();
        }
        else
        {
            announceWindow.openWindow();
            loginBounusFadeInExit();
        }

		// Loops while the manager is active and checkLoginBonusEnd returns true. The Live2D
		// entries are built only after this.
		while (loginBonusMgr.gameObject.activeSelf && loginBonusMgr.checkLoginBonusEnd()) {
			yield return 0;
		}
		StartCoroutine (homeLive2DCreate ());
	}





	/// <summary>
	/// 存在するキャラだけlive2Dを生成する
	/// </summary>
	/// <returns></returns>
	private IEnumerator homeLive2DCreate() {

		// Creates the entries in live2dIdList order, so live2dCharaList[i] belongs to
		// live2dIdList[i]. CreateLive2D finishes in one step, so each entry costs a frame.
		int no = 0;
		foreach (CharaData chara in live2dIdList) {
			yield return StartCoroutine(CreateLive2D (chara));
			no++;
		}



		//ログインボーナスが出ている場合の再生はこっちで行う
		if (loginBonusMgr != null)
		{
			//お知らせボタンのアクティブ変更
			announceWindow.openWindow();

			if (loginBonusMgr.gameObject.activeSelf)
			{
				loginBonusMgr.FadeInStart(loginBounusFadeInExit);
			}

		} else 		//ログインボーナスが出ていない場合の再生ができる状択の時オープニングストーリーの再生チェック開始
		{
            // Without a login bonus, opening stories wait for the BGM clip to be set before the
            // first one plays. With no stories, the loading circle is simply hidden.
            isNextLoading = false;
            if (openingStoryDataList != null && openingStoryDataList.Count > 0)
            {
                // BGM再生されるまで待つ
                while (objSound.BGMsource.clip == null)
                {
                    yield return null;
                }
                openingStoryPlay();
            }
            else
            {
                hideCircleLoading();
            }
		}
        // Banner auto-move and the event OP window wait until no fade is running and loadPhase is
        // back to END.
        while (objFade.isFading || (loadPhase != HomeDef.LoadPhase.END))
        {
            yield return null;
        }

		// 自動移動スタート
		bannerListScript.startBannerAutoMove();

		if (eventOPWindow != null) {
			eventOPWindow.openWindow ();
		}

		yield return 0;

	}

	/// <summary>
	/// Runs when the bonus fade-in ends or when the bonus was never active. If SetPass reports the
	/// announcement tutorial, the tutorial plays; otherwise the newest announcement page opens.
	/// isPickUpBannerView is set so that the next CreatePickUpBanner shows the popup once, and the
	/// bonus object is destroyed.
	/// </summary>
	private void loginBounusFadeInExit()
	{
		//もしログインボーナスのフェードが終わっていたら
		if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.ANNOUNCE))
		{
				SubTutorial.Play(TutorialDef.SERIF_CAT.ANNOUNCE, this, 20, null);
		}else
		{
			//チュートリアル中でなければ
			announceWindow.openWevView(announceWindow.getLatestID());
		}

		//ピックアップ画面の切り替え
		isPickUpBannerView = true;

		Destroy (loginBonusMgr.gameObject);
	}

	/// <summary>
	/// イベント時おまけポップアップの生成
	/// </summary>
	public void CreatePickUpBanner()
	{
		//イベントがポップアップを書き込むか
		if (isPickUpBannerView)
		{
			//ピックアップ召喚開始
			pickUpBannerPopUp.createEventPopUp();

			//ピックアップ召喚を出さない・D-08-057参照
			isPickUpBannerView = false;
		} else {
            loadPhase = HomeDef.LoadPhase.END;
		}
	}



	/// <summary>
	/// changeTimer is reset to 0 by the arrow taps. Below LIVE2D_MODEL_CHANGE_DELAY it only counts.
	/// Up to LIVE2D_IMG_MODEL_CHANGE_DELAY it also re-enables the arrows each frame, and after that
	/// it stops counting and updates the switch button every frame. The middle band exists only if
	/// the first delay is the smaller one.
	/// </summary>
	private void Update()
	{
		// 指フリック中にタップするといくつか止まらない
		scrollCancel();

		//モデルを切り替えた時のアクティブ切り替えフラグチェンジ
		if (changeTimer < HomeDef.LIVE2D_MODEL_CHANGE_DELAY)
		{
			changeTimer += Time.deltaTime;
		}else if (changeTimer < HomeDef.LIVE2D_IMG_MODEL_CHANGE_DELAY)
		{
			// モデル切替中
			changeTimer += Time.deltaTime;
			arrowFlagChange();

		}else
		{
			// 一定秒数たって動作
			buttonFlagChange();
		}
	}


	/// <summary>
	/// DBにあるキャラのlive2Dを生成する(ポジションがSPまでスカウトもしくは進化済みなら生成)
	/// </summary>
	/// <returns></returns>
	public IEnumerator CreateLive2D(CharaData chara) {

		//LIVE2DでGameObjectを作成
		GameObject prefab = Instantiate (Resources.Load ("Prefab/Home/DragScrollView")) as GameObject;
		prefab.transform.parent = live2DGrid.transform;
		prefab.transform.localScale = new Vector3 (1, 1, 1);
		prefab.transform.localPosition = Vector3.zero;

		prefab.name = "DragScrollView";

		GameObject obj = new GameObject();
		HomeLive2d	live2d = obj.AddComponent<HomeLive2d>();

		obj.transform.parent = prefab.transform;
		obj.transform.localPosition = Vector3.zero;
		// The object is named with the master ID because setLive2DLabelWindow parses this name
		// back into a key for characterNameList.
		obj.name = chara.masterCharaId.ToString();


		live2d.charaData = chara;

		// Added in call order, which homeLive2DCreate keeps the same as live2dIdList.
		live2dCharaList.Add(obj);

		//ポジションを取って戻す
		live2DGrid.Reposition();

		//gridをアクティブにすると綺麗に（キャラの配置が）スライドするため
		live2DGrid.enabled = true;
		yield break;
	}

	/// <summary>
	/// ホーム画面でのアイコンの処理
	/// </summary>
	/// <param name="_isMissionIconView">ミッションをクリアしているか</param>
	/// <param name="missionClearCount">クリアしているミッション数</param>
	private void setIconView(bool _isMissionIconView , int missionClearCount )
	{
		// The mission balloon shows the count from the response. The announcement balloon and icon
		// both come from announceWindow, which must already exist.
		missionAchievementCountBalloon.setCount (missionClearCount);

		// 告知吹き出し初期値設定
		announceIcon.CountBalloon.setCount(announceWindow.getNewAnnounceCount());
		// 告知アイコン生成
		HomeDef.AnnounceType iconType = announceWindow.getNewAnnounceCount() > 0 ? HomeDef.AnnounceType.NEW : HomeDef.AnnounceType.NONE;
		setAnnounceIconView(iconType);
	}

	/// <summary>
	/// 告知のアイコンのスプライト名変更と画像変更
	/// </summary>
	/// <param name="iconType">アイコンのタイプ</param>
	private void setAnnounceIconView(HomeDef.AnnounceType iconType){
		// 告知アイコン生成
		int num = (int)iconType;
		// The enum value is formatted with two digits; for example, a value of 1 gives
		// "information_01". The sprite and the button's normal sprite both get this name.
		string spriteName = "information_"+num.ToString("00");
		announceIcon.Sprite.spriteName = spriteName;
		announceIcon.Btn.normalSprite = spriteName;
	}

    // Chara名表示用の関数
    public static void setLive2DLabelWindow(string word)
    {
		// Stays empty when the scroll view or its centerOnChild is missing. When nothing is
		// centred yet, firstLive2DCharaName is used.
		String name = String.Empty;

		if (live2DScrollView != null && live2DScrollView.centerOnChild != null) {
			if (live2DScrollView.centerOnChild.centeredObject == null) {
				name = firstLive2DCharaName;
			} else {
				foreach (Transform trn in live2DScrollView.centerOnChild.centeredObject.transform) {
					// Each child of the centred entry must have an integer name, as CreateLive2D
					// gives them. If several children match, the last match wins.
					int key = int.Parse (trn.gameObject.name);
					if (characterNameList.ContainsKey (key)) {
						name = characterNameList [key];
					}
				}
			}
		}
			
		// The old window is always removed. An empty word leaves no window at all.
		Destroy(charaLabelWindow);
        if (word.Length > 0)
        {
			// 取りあえずカード名もここに表示
            charaLabelWindow = Instantiate(Resources.Load("Prefab/Home/Static/Live2DLabelWindow")) as GameObject;
            // Parented under the object named "UI Root".
            charaLabelWindow.transform.parent = GameObject.Find("UI Root").transform;
			charaLabelWindow.transform.GetComponent<TweenScale>().to = HomeDef.LIVE2D_LABEL_WINDOW_SCALE;
            charaLabelWindow.transform.localPosition = HomeDef.LIVE2D_LABEL_WINDOW_POS;
            charaLabelWindow.name = "Live2DLabelWindow";
			UILabel bodyLabel = charaLabelWindow.transform.FindChild("Window/Label").GetComponent<UILabel>();
			UILabel titleLabel = charaLabelWindow.transform.FindChild("NameTitle/Label").GetComponent<UILabel>();			
			// The labels are stretched to offset the window's y scale, which is 1 + (1 - y). For a
			// y scale of 0.8, the labels get 1.2.
			titleLabel.transform.localScale = new Vector3 (1, 1 + (1 - HomeDef.LIVE2D_LABEL_WINDOW_SCALE.y), 1);
			bodyLabel.transform.localScale = new Vector3 (1, 1 + (1 - HomeDef.LIVE2D_LABEL_WINDOW_SCALE.y), 1);
			bodyLabel.spacingY = HomeDef.LIVE2D_LABEL_SPACING;

			titleLabel.text = name;
			bodyLabel.text = word;

            // The window removes itself after LIVE2D_LABEL_WINDOW_DESTROY_TIME, so a new word
            // simply replaces it.
            Destroy(charaLabelWindow, HomeDef.LIVE2D_LABEL_WINDOW_DESTROY_TIME);
        }
    }

	public void tapBtn()
	{
		// Taps are ignored while the present box or the announcement window is open. The handler
		// is picked by the name of the tapped button.
		if (header.presentBox.isOpen || announceWindow.isOpen)return;

		UIButton tapObj = UIButton.current;
		switch (tapObj.name) {
			case "RaidBtn":
				// A RaidFlg of 1 opens the raid scene; any other value opens the guild scene.
				if (this.RaidBtn.RaidFlg == 1) {
					changeScene (SurfDef.Scene.SCENE_RAID);
				}else {
					changeScene (SurfDef.Scene.SCENE_GUILD);
				}
				break;
			case "PresentBtn":
				header.startBackKey ("プレゼント");
				header.presentBox.openWindow ();
				break;
			case "AnnounceBtn":
				if (announceWindow == null) {
					AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "announceWindowObject is NULL...");
					return;
				}
				announceWindow.openWindow ();
				break;
			case "MissionIcon":
				changeScene (SurfDef.Scene.SCENE_MISSION);
				break;
			case "FriendIcon":
				changeScene(SurfDef.Scene.SCENE_FRIEND);
				break;
			case "MemoryBoard":
				changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
				break;
			case "RightChangeBtn":	//右ボタン押下
				// Moves one character right. All three buttons are disabled and changeTimer is
				// reset, so Update re-enables them only after its delays.
				memoryFullTexture.fullScreenTexture.mainTexture = null;
				live2dCharaIndex++;
				changeTimer = 0;

				Destroy (charaLabelWindow);

				//画像を変更する処理
				if (m_ImgViewMode == (int)SurfDef.HomeViewMode.MEMORY) {
					showMemoryImg (live2dCharaIndex);
				} else {
					showLive2D ();
				}
				leftChangeArrow.isEnabled = false;
				rightChangeArrow.isEnabled = false;
				m_SwitchBtn.isEnabled = false;

				//キャラが最後ならボタンを押せなくする
				if (live2dCharaIndex == live2dCharaList.Count-1) {
					rightChangeArrow.gameObject.SetActive(false);
					leftChangeArrow.gameObject.SetActive(true);
				} else {
					rightChangeArrow.gameObject.SetActive(true);
					leftChangeArrow.gameObject.SetActive(true);
				}

				// live2dCharaList follows live2dIdList order, so the scroll view centres on the
				// entry shown above.
				live2DScrollView.centerOnChild.CenterOn (live2dCharaList [live2dCharaIndex].transform);

				break;
			case "LeftChangeBtn":	//左ボタン押下

				// Mirrors the right arrow: the index drops by one, and reaching 0 hides the left
				// arrow.
				memoryFullTexture.fullScreenTexture.mainTexture = null;
				live2dCharaIndex--;
				changeTimer = 0;

				Destroy (charaLabelWindow);

				//画像を変更する処理
				if (m_ImgViewMode == (int)SurfDef.HomeViewMode.MEMORY) {
					showMemoryImg (live2dCharaIndex);
				} else {
					showLive2D ();
				}
				leftChangeArrow.isEnabled = false;
				rightChangeArrow.isEnabled = false;
				m_SwitchBtn.isEnabled = false;

				//キャラが最初ならボタンを押せなくする
				if (live2dCharaIndex == 0) {
					leftChangeArrow.gameObject.SetActive(false);
					rightChangeArrow.gameObject.SetActive(true);
				} else {
					rightChangeArrow.gameObject.SetActive(true);
					leftChangeArrow.gameObject.SetActive(true);
				}


				live2DScrollView.centerOnChild.CenterOn (live2dCharaList [live2dCharaIndex].transform);

				break;
			case "switchBtn":
				// The view is toggled only when the current character has a memory. showMemoryImg
				// updates m_ImgNotExist, and that value then picks which display the LIVE2D branch
				// ends with.
				if (!m_ImgNotExist) {
					memoryFullTexture.fullScreenTexture.mainTexture = null;
					// ストーリー再生ボタン非アクティブ化
					storyPlayBtn.setBtnColorInChild(Color.gray, true);
					storyPlayBtn.isEnabled = false;


					//切替ボタン押下時の表示切替
					if (m_ImgViewMode == (int)SurfDef.HomeViewMode.MEMORY) { 
						m_ImgViewMode = (int)SurfDef.HomeViewMode.LIVE2D;
						//画像を変更する処理
						showLive2D ();
					} else if (m_ImgViewMode == (int)SurfDef.HomeViewMode.LIVE2D) { 
						m_ImgViewMode = (int)SurfDef.HomeViewMode.MEMORY;
						//画像を変更する処理
						showMemoryImg (live2dCharaIndex);
						// おまけ画像がないときはLive2Dを生成
						if (m_ImgNotExist) {
							showLive2D ();
						} else {
							showMemoryImg (live2dCharaIndex);
						}
					}
				}
				// The mode is saved even when no toggle happened, so Start reads it on the next
				// visit.
				EncryptPlayerPrefs.Set (SurfDef.PLAYER_PREFS_NAME [11], m_ImgViewMode);
				EncryptPlayerPrefs.Save();

				break;
			case "MenuBtn":
			case "CancelBtn":
				break;
			case "ConventionBtn":
				// An open convention goes to its scene. Otherwise the result window opens, but
				// only if webCallBackHomeInit created one.
				if (homeConventionBtn.isOpen)
				{
					changeScene (SurfDef.Scene.SCENE_CONVENTION);
				}else if (conventionResultWindow != null)
				{
					conventionResultWindow.openWindow();
				}
				break;
			case "NewYearBtn":
				changeScene (SurfDef.Scene.SCENE_TRAINING);
				break;
			case "shopBtn":
				changeScene (SurfDef.Scene.SCENE_PAYMENT);
				break;
			case "gashaBtn":
				changeScene (SurfDef.Scene.SCENE_GASHA);
				break;
			case "ExchangeIcon":
				changeScene (SurfDef.Scene.SCENE_EXCHANGE);
				break;
			default:
				AppMgr.DebugLog (SurfDef.DebugLogType.INFO,name);
				break;
		}
	}

	/// <summary>
	/// UI中のバックキーを押したときに呼ばれる
	/// </summary>
	override public void tapBackKeyMgr() {
		//タイトルに戻る
		changeScene(SurfDef.Scene.SCENE_TITLE);
	}





	/// <summary>
	/// スクロールビューのUIScrollViewの値を見てスクロール時にキャラのモーション・ボイスを止める
	/// </summary>
	void scrollCancel() {
		// Runs every frame from Update. The static scroll view is null until Start assigns it.
		if (live2DScrollView == null)return;
	
		// While dragging, the name label is destroyed and every model in Live2dObject.m_ModelList
		// has its motions and voice stopped. Null models, and models without a main motion
		// manager, are skipped.
		if (live2DScrollView.isDragging)
		{
			//名前ラベルの初期化
			GameObject obj = GameObject.Find ("Live2DLabelWindow");
			if (obj != null) {
				Destroy (obj);
			}	

			//Live2dObjectに格納されているLAppModelをで止める
			if (Live2dObject.m_ModelList.Count > 0)
			{

				foreach (LAppModel Model in Live2dObject.m_ModelList)
				{
					if (Model == null ) {
						continue;
					}
					if (Model.getMainMotionManager () == null) {
						continue;
					}
					//モーションを止める
					Model.getMainMotionManager ().stopAllMotions ();
					//ボイスを止める
					Model.StopVoice ();
				}
			}
		} 
	}
	 
	/// <summary>
	/// Home中のUIパネルを入り切りするメソッド
	/// </summary>
	/// <param name="isView">表示状態なら(true)</param>
	public static void Live2DViewActive(bool isView)
	{
		// Uses the static scroll view that Start assigns, so Start must have run first.
		live2DScrollView.gameObject.SetActive(isView);
	}


	/// <summary>
	/// プレゼントウインドウを開くときに呼び出される
	/// </summary>
	public void pushPresentBoxBtn() {
		// Ignored while the announcement window is open, the same rule tapBtn applies.
		if (announceWindow.isOpen)return;
		header.presentBox.openWindow();
	}
	/// <summary>
	/// ポップアップがないときのボタン押下時動作
	/// </summary>
	private void presentNoPopupCloseEvent()
	{
		// Refreshes both present counters, puts back the hint text saved by webCallBackHomeInit,
		// and hides the back key shown for the present box.
		header.presentBox.updateBalloon();
		presentCountBalloon.setCount(header.presentBox.getPresentCount());
		header.setExplanatory(missionClearExplanatoryText);
		header.hideBackKey();
	}



	/// <summary>
	/// 矢印アイコンの更新
	/// </summary>
	void arrowFlagChange()
	{
		// Only enables an arrow that has a neighbour on its side. Disabling and hiding are done in
		// tapBtn.
		if (live2dCharaIndex != live2dCharaList.Count - 1)
		{
			rightChangeArrow.isEnabled = true;
		}

		if (live2dCharaIndex != 0)
		{
			leftChangeArrow.isEnabled = true;
		}
	}

	/// <summary>
	/// ボタンアイコン更新
	/// </summary>
	void buttonFlagChange()
	{
		

		//おまけ画像の有無でアクティブ状態の切替
		if (m_ImgNotExist) {
			m_SwitchBtn.isEnabled = false;
		}else
		{
			m_SwitchBtn.isEnabled = true;
		}
	}
}
