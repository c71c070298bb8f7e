/*
 * Base behaviour for each screen. On Awake it makes sure a shared AppMgr object exists, finds the
 * NGUI root and camera, and takes the sound and fade components from AppMgr. It also spawns a
 * circle-loading overlay and, depending on AppMgr.nowScene, adds header and footer prefabs or edge
 * band images. Start launches BaseUpdate, an endless cycle: StartScene shows the loading panel,
 * sets the background, waits for isNextLoading to clear, picks the BGM and fades in; gameUpdate
 * then repeats once per frame until changeScene or changeSceneBackNone sets isNextScene; EndScene
 * fades out and loads nextScene. The static previousScene, nextScene and sceneHistory carry
 * navigation state from one scene load to the next, and backScene reads them. StartScene waits on
 * isNextLoading, and nothing in this class clears it, so a subclass or other code must set it
 * false for a scene to appear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneMgr : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake from the absolute path "/UI Root" and its child "Camera"; the getters are
	/// public but only this class sets them.
	/// </summary>
	public GameObject objNGUICamera{ get; private set;}
	public GameObject objNGUIRoot{ get; private set;}
	/// <summary>
	/// The "Loading" child of the shared fade panel, shown from the start of StartScene until just
	/// before the fade-in.
	/// </summary>
	public GameObject objLoading { get; private set; }

	public SoundManager objSound;
	public FadeMgr objFade;

	public int gameStep;
	/// <summary>
	/// Set by changeScene and changeSceneBackNone to end the per-frame gameUpdate loop in
	/// BaseUpdate; cleared again at the start of every cycle.
	/// </summary>
	public bool isNextScene;

	/// <summary>
	/// Set true at the start of every cycle; StartScene waits until it is false, and while it is
	/// true gameUpdate ignores the Escape key.
	/// </summary>
	public bool isNextLoading;
	public GameObject circleLoadObj;		//サークルローディング
	private ABSprite circleLoadSprite;		//背景スプライト
	/// <summary>
	/// realtimeSinceStartup stamp from openCircleLoading; hideCircleCoroutine measures from it so
	/// the overlay stays up at least 0.1 s.
	/// </summary>
	private float loadingTimer;

	/// <summary>
	/// Static so the values carry across scene loads; changeScene shifts nextScene into
	/// previousScene, and backScene without history returns to previousScene.
	/// </summary>
	public static SurfDef.Scene previousScene;
	public static SurfDef.Scene nextScene;
	/// <summary>
	/// Scenes left through changeScene, most recent on top; emptied when the title scene wakes and
	/// on any change to SCENE_HOME.
	/// </summary>
	public static Stack<SurfDef.Scene> sceneHistory = new Stack<SurfDef.Scene>();
	/// <summary>
	/// Created by AssetDownloadTipsView only when downloads are queued; exeFadeInEnd destroys its
	/// GameObject.
	/// </summary>
	public static TipsMgr tipsWindow = null;

	public Header header;
	public GameObject ixheader;
	public Footer footer;
	public GameObject ixfooter;
	public WebClient webClient;
	public WebClientPre webClientPre;

	public UITexture BGTexture;			//各シーンにあるテクスチャ(背景？)

	public BattlePreparation battlePrep;

	/// <summary>
	/// changeScene sets it back to false, so it stays true only from backScene until the resulting
	/// changeScene call.
	/// </summary>
	public static bool onTapBackKey = false;		//TapBackキーが送られてきたら == true

	protected virtual void Awake() {
		this.gameObject.AddComponent<TapEffecter>();

		webClient = WebClient.GetComponent();
		webClientPre = WebClientPre.GetComponent();

		// AppMgr is spawned only when no object tagged AppMgr exists. It is renamed to "AppMgr"
		// because the lookup below finds it by the path "/AppMgr".
		GameObject[] appMgrObjs = GameObject.FindGameObjectsWithTag("AppMgr");
		if(appMgrObjs.Length == 0){
			//最初にベースとなるアプリケーションの生成
			GameObject tmp = Instantiate(Resources.Load("Prefab/Common/AppMgr")) as GameObject;
			tmp.name = "AppMgr";
		}

		// Precondition: the scene must hold a top-level object named "UI Root" with a child
		// "Camera"; otherwise .gameObject is read from a null Transform and throws.
		objNGUIRoot = transform.Find("/UI Root").gameObject;
		Transform objNGUIRootTransform = objNGUIRoot.transform;
		objNGUICamera = objNGUIRootTransform.Find("Camera").gameObject;

		//フェードは全てのシーンで共通
		Transform appMgrTransform = GameObject.Find("/AppMgr").transform;
		objSound = appMgrTransform.GetComponent<SoundManager>();
		objFade = appMgrTransform.GetComponent<FadeMgr>();
		objFade.setParent();
		objLoading = objFade.fadePanel.gameObject.transform.FindChild("Loading").gameObject;

		// Reparenting through transform.parent keeps world scale, so localScale is reset to one to
		// match the UI root's space.
		circleLoadObj = Instantiate(Resources.Load ("Prefab/Common/CircleLoading")) as GameObject;
		circleLoadObj.transform.parent = objNGUIRootTransform;
		circleLoadObj.transform.localScale = Vector3.one;
		circleLoadSprite = circleLoadObj.transform.FindChild("BG").GetComponent<ABSprite>();

		//ヘッダー
		switch(AppMgr.nowScene)
		{
			case SurfDef.Scene.SCENE_HOME:
			case SurfDef.Scene.SCENE_TRAINING:
			case SurfDef.Scene.SCENE_TEAM_ORGANIZE:
			case SurfDef.Scene.SCENE_GASHA:
			case SurfDef.Scene.SCENE_SHOP:
			case SurfDef.Scene.SCENE_PAYMENT:
			case SurfDef.Scene.SCENE_LEAGUE:
			case SurfDef.Scene.SCENE_MISSION:
			case SurfDef.Scene.SCENE_PROFILE:
			case SurfDef.Scene.SCENE_HELP:
			case SurfDef.Scene.SCENE_FRIEND:
			case SurfDef.Scene.SCENE_OPTION:
			case SurfDef.Scene.SCENE_MEMORY_LIST:
			case SurfDef.Scene.SCENE_MEMORY_MIX:
			case SurfDef.Scene.SCENE_ALBUM:
			case SurfDef.Scene.SCENE_CHARACTER_DETAIL:
			case SurfDef.Scene.SCENE_CHARACTER_LIST:
			case SurfDef.Scene.SCENE_ITEM_LIST:
			case SurfDef.Scene.SCENE_HOME_TUTORIAL:
			case SurfDef.Scene.SCENE_MEMORY_BOARD:
			case SurfDef.Scene.SCENE_STORY_ALBUM:
			case SurfDef.Scene.SCENE_CONVENTION:
			case SurfDef.Scene.SCENE_ITEM_SHOP:
			case SurfDef.Scene.SCENE_RAID:
			case SurfDef.Scene.SCENE_GUILD:
			case SurfDef.Scene.SCENE_EXCHANGE:
				header = Instantiate<Header>(Resources.Load<Header>("Prefab/Common/Header"));
				header.gameObject.name = "Header";
				Transform headerTransform = header.transform;
				headerTransform.parent = objNGUIRootTransform;
				headerTransform.localScale = Vector3.one;
				headerTransform.localPosition = Vector3.zero;
				break;
			//ヘッダー・フッター無いSCENE
			case SurfDef.Scene.SCENE_TITLE:
			case SurfDef.Scene.SCENE_BATTLE:
			case SurfDef.Scene.SCENE_GASHA_ANIMATION:
			case SurfDef.Scene.SCENE_CHANGE_DEVICE:
			case SurfDef.Scene.SCENE_ASSET_DOWNLOAD:
				break;
			default:
				// The Count check keeps an empty UIRoot.list from being indexed; with no UIRoot,
				// or fitWidth off, no band is created.
				if (UIRoot.list.Count > 0 && UIRoot.list [0].fitWidth) {
					ixheader = Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Common/Static/band_01"));
					ixheader.gameObject.name = "iphoneXHeaderImg";
					Transform ixheaderTransform = ixheader.transform;
					ixheaderTransform.parent = objNGUIRootTransform;
					ixheaderTransform.localScale = Vector3.one;
					ixheaderTransform.localPosition = new Vector3 (0,768,0);
				}
				break;
		}

		//フッター
		switch (AppMgr.nowScene) {
			case SurfDef.Scene.SCENE_HOME:
			case SurfDef.Scene.SCENE_TRAINING:
			case SurfDef.Scene.SCENE_TEAM_ORGANIZE:
			case SurfDef.Scene.SCENE_GASHA:
			case SurfDef.Scene.SCENE_SHOP:
			case SurfDef.Scene.SCENE_PAYMENT:
			case SurfDef.Scene.SCENE_LEAGUE:
			case SurfDef.Scene.SCENE_MISSION:
			case SurfDef.Scene.SCENE_PROFILE:
			case SurfDef.Scene.SCENE_HELP:
			case SurfDef.Scene.SCENE_FRIEND:
			case SurfDef.Scene.SCENE_OPTION:
			case SurfDef.Scene.SCENE_MEMORY_LIST:
			case SurfDef.Scene.SCENE_MEMORY_MIX:
			case SurfDef.Scene.SCENE_ALBUM:
			case SurfDef.Scene.SCENE_CHARACTER_DETAIL:
			case SurfDef.Scene.SCENE_CHARACTER_LIST:
			case SurfDef.Scene.SCENE_ITEM_LIST:
			case SurfDef.Scene.SCENE_HOME_TUTORIAL:
			case SurfDef.Scene.SCENE_MEMORY_BOARD:
			case SurfDef.Scene.SCENE_STORY_ALBUM:
			case SurfDef.Scene.SCENE_CONVENTION:
			case SurfDef.Scene.SCENE_ITEM_SHOP:
			case SurfDef.Scene.SCENE_GUILD:
			case SurfDef.Scene.SCENE_EXCHANGE:
				footer = Instantiate<Footer>(Resources.Load<Footer>("Prefab/Common/Footer"));
				footer.gameObject.name = "Footer";
				Transform footerTransform2 = footer.transform;
				footerTransform2.parent = objNGUIRootTransform;
				footerTransform2.localScale = Vector3.one;
				footerTransform2.localPosition = Vector3.zero;
				// Runs after footer is assigned, because setFooterButtonAnimation returns early
				// while footer is null.
				setFooterButtonAnimation();
				break;
			//ヘッダー・フッター無いSCENE
			case SurfDef.Scene.SCENE_TITLE:
			case SurfDef.Scene.SCENE_BATTLE:
			case SurfDef.Scene.SCENE_GASHA_ANIMATION:
			case SurfDef.Scene.SCENE_CHANGE_DEVICE:
			case SurfDef.Scene.SCENE_ASSET_DOWNLOAD:
				break;
			default:
				if (UIRoot.list.Count > 0 && UIRoot.list [0].fitWidth) {
					ixfooter = Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Common/Static/band_02"));
					ixfooter.gameObject.name = "iphoneXFooterImg";
					Transform footerTransform = ixfooter.transform;
					footerTransform.parent = objNGUIRootTransform;
					footerTransform.localScale = Vector3.one;
					footerTransform.localPosition = new Vector3 (0,-772,0);
				}
				break;
		}

		// Reaching the title resets navigation, so previousScene and nextScene both equal
		// SCENE_TITLE and the history is empty.
		if(AppMgr.nowScene == SurfDef.Scene.SCENE_TITLE){
			previousScene = SurfDef.Scene.SCENE_TITLE;
			nextScene = SurfDef.Scene.SCENE_TITLE;
			sceneHistory.Clear();
		}

		// The switches above give SCENE_CHANGE_DEVICE no bars; when it was reached from anywhere
		// but the title, a header and footer are added here instead.
		if(AppMgr.nowScene == SurfDef.Scene.SCENE_CHANGE_DEVICE && previousScene != SurfDef.Scene.SCENE_TITLE){
			header = Instantiate<Header>(Resources.Load<Header>("Prefab/Common/Header"));
			header.gameObject.name = "Header";
			Transform headerTransform = header.transform;
			headerTransform.parent = objNGUIRootTransform;
			headerTransform.localScale = Vector3.one;
			headerTransform.localPosition = Vector3.zero;
			footer = Instantiate<Footer>(Resources.Load<Footer>("Prefab/Common/Footer"));
			footer.gameObject.name = "Footer";
			Transform footerTransform = footer.transform;
			footerTransform.parent = objNGUIRootTransform;
			footerTransform.localScale = Vector3.one;
			footerTransform.localPosition = Vector3.zero;

		}
	}

	//iphoneHang用表示切り替え
	public bool ixheaderEdit(bool flg){
		if (flg) {
			if (ixheader == null) {
				if (UIRoot.list.Count > 0 && UIRoot.list [0].fitWidth) {
					Transform NGUIRootTransform = objNGUIRoot.transform;
					ixheader = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefab/Common/Static/band_01"));
					ixheader.gameObject.name = "iphoneXHeaderImg";
					Transform headerTransform = ixheader.transform;
					headerTransform.parent = NGUIRootTransform;
					headerTransform.localScale = Vector3.one;
					headerTransform.localPosition = new Vector3 (0, 768, 0);
				}
			} else {
				ixheader.active = true;
			}
		} else {
			if(ixheader != null){
				ixheader.active = false;
			}
		}
		return true;
	}
	/// <summary>
	/// Mirrors ixheaderEdit for the band_02 image, placed at y = -772 instead of 768.
	/// </summary>
	public bool ixfooterEdit(bool flg){
		if (flg) {
			if (ixfooter == null) {
				if (UIRoot.list.Count > 0 && UIRoot.list [0].fitWidth) {
					Transform NGUIRootTransform = objNGUIRoot.transform;
					ixfooter = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefab/Common/Static/band_02"));
					ixfooter.gameObject.name = "iphoneXFooterImg";
					Transform footerTransform = ixfooter.transform;
					footerTransform.parent = NGUIRootTransform;
					footerTransform.localScale = Vector3.one;
					footerTransform.localPosition = new Vector3 (0, -772, 0);
				}
			} else {
				ixfooter.active = true;
			}
		} else {
			if (ixfooter != null) {
				ixfooter.active = false;
			}
		}
		return true;
	}

	/// <summary>
	/// 画面背景データを引数からセット
	/// </summary>
	/// <returns>The setting.</returns>
	/// <param name="_assetName">Asset name.</param>
	public IEnumerator BgSetting(string _assetName){
		ASSET assetData = new ASSET ();

		switch (AppMgr.nowScene) {
		case SurfDef.Scene.SCENE_BATTLE:
			BGTexture = objNGUIRoot.transform.FindChild("BattleObjectNGUI/BGTexture").GetComponent<UITexture> ();
			int bgID;
			switch (AppMgr.preScene) {		//演出前プロ会議別Scene
			case SurfDef.Scene.SCENE_LEAGUE:
				bgID = 3;
				assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, bgID.ToString ("d2")); 
				break;
			case SurfDef.Scene.SCENE_CONVENTION:
				if (ConventionDef.BATTLE_BG != string.Empty) {
					assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, ConventionDef.BATTLE_BG);
				} else {
					bgID = 3;
					assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, bgID.ToString ("d2"));
				}
				break;
			default:
				assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, _assetName); 
				break;
			}
			break;

		case SurfDef.Scene.SCENE_CHANGE_DEVICE:
			if(AppMgr.preScene == SurfDef.Scene.SCENE_TITLE){
				yield break;
			}
			BGTexture = objNGUIRoot.transform.FindChild("BGTexture").GetComponent<UITexture> ();
			assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, _assetName); 
			break;

		default:
			BGTexture = objNGUIRoot.transform.FindChild("BGTexture").GetComponent<UITexture> ();
			assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, _assetName); 
			break;

		}
			
		// A master entry for nowScene replaces whatever the switch chose, including the battle
		// choices and _assetName.
		if(AppMgr.m_MasterBgImage.ContainsKey(AppMgr.nowScene)){
			assetData = AppMgr.m_MasterBgImage[AppMgr.nowScene];
		}
			
		yield return StartCoroutine(Utility.texture2DSetUITexture (BGTexture, assetData,false,true));
		yield return 0;
	}

	//Memory表示時にダウンロードしていなければ表示するウィンドウ設定
	public static IEnumerator AssetDownloadTipsView(){
		string assetName = string.Empty;
		CharaData charaData = new CharaData ();

		switch (AppMgr.nowScene) {
			case SurfDef.Scene.SCENE_GASHA:
				// The gasha list may not be loaded yet. The list is requested, then polled once
				// per frame, and the routine stops if the player leaves the gasha scene before the
				// list arrives.
				if (AppMgr.gashaDataList == null) {
					GashaMgr.callGashaList ();
				}
				while (AppMgr.gashaDataList == null) {
					//ガシャシーン以外に遷移した場合はガシャ情報を取得していない場合もあるのでここで処理を抜けて以下の処理に影響させない
					if (AppMgr.nowScene != SurfDef.Scene.SCENE_GASHA) {
						yield break;
					}
					yield return null;
				}

				foreach (GashaData gasha in AppMgr.gashaDataList) {
					// A gasha is skipped only when now is before its start or after its end, so
					// both boundary instants count as open.
					if (AppMgr.nowDateTime < gasha.startDate || AppMgr.nowDateTime > gasha.endDate) { continue; }
					foreach (GashaDef.GashaOutMemoryData memory in gasha.pickUpMemoryList) {
						// "d5" pads the ID to five digits, so 42 becomes "00042".
						assetName = memory.memoryData.masterMemoryID.ToString ("d5");
						TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_L, memory.memoryData);
						TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_S, memory.memoryData);
						TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.MEMORY_CUT, assetName);
					}

					foreach (GashaDef.GashaOutMemoryData memory in gasha.rollPickUpMemoryList) {
						assetName = memory.memoryData.masterMemoryID.ToString ("d5");
						TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_L, memory.memoryData);
						TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_S, memory.memoryData);
						TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.MEMORY_CUT, assetName);
					}
				}
			break;

		case SurfDef.Scene.SCENE_GASHA_ANIMATION:
			foreach(GashaDef.GashaMemoryData memory in GashaAnimData.dropMemoryList){
					// Entries with masterMemoryID 0 carry no memory and are skipped.
					if(memory.data.masterMemoryID == 0){continue;}
					TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_L, memory.data);
					TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_S, memory.data);
			}
			break;

		case SurfDef.Scene.SCENE_MEMORY_LIST:
		case SurfDef.Scene.SCENE_MEMORY_MIX:
		case SurfDef.Scene.SCENE_ALBUM:
			foreach(KeyValuePair<int, MemoryData> memory in AppMgr.memoryDataList){
					TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_L, memory.Value);
					TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_S, memory.Value);	
			}
			break;

		case SurfDef.Scene.SCENE_CHARACTER_DETAIL:
			foreach(KeyValuePair<int, MemoryData> memory in AppMgr.memoryDataList){
				// A memory qualifies when any of its six character slots equals the character
				// being viewed.
				if (memory.Value.setCharaId1 == AppMgr.charaDetailID ||
					memory.Value.setCharaId2 == AppMgr.charaDetailID ||
					memory.Value.setCharaId3 == AppMgr.charaDetailID ||
					memory.Value.setCharaId4 == AppMgr.charaDetailID ||
					memory.Value.setCharaId5 == AppMgr.charaDetailID ||
					memory.Value.setCharaId6 == AppMgr.charaDetailID) {
						TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_L, memory.Value);
						TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_S, memory.Value);						
				}
			}
			break;
		case SurfDef.Scene.SCENE_MISSION:
			foreach(MissionDef.MissionData data in MissionMgr.missionList){
				// Missions with no reward memory, or with ID 0, queue nothing.
				if (data.rewardMemoryData != null && data.rewardMemoryData.masterMemoryID != 0){
					TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_L, data.rewardMemoryData);
					TipsMgr.setAssetMemoryIconLoadData (AssetBundleDef.BundleNameType.MEMORY_S, data.rewardMemoryData);
				}
			}
			break;
		}

		switch (AppMgr.nowScene) {
			case SurfDef.Scene.SCENE_TRAINING :
			case SurfDef.Scene.SCENE_CHARACTER_DETAIL:
				// TryGetValue lets a missing detail ID queue nothing; a found ID such as 7 becomes
				// "007" under "d3".
				if (AppMgr.charaDataList.TryGetValue (AppMgr.charaDetailID, out charaData)) {
					assetName = charaData.masterCharaId.ToString ("d3");
					TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.CHARA_STAND, assetName);
				}
				break;

			//プロフィール画面に遷移した場合もLive2dを検査
			case SurfDef.Scene.SCENE_PROFILE:
				int charaMasterID = 0;
				ProfileDef.ProfileType profileType = ProfileMgr.getNowProfType ();
				// Only the MY profile type sets assetName. For other types it stays empty, so the
				// IsNullOrEmpty check below queues nothing. When it is set, the same name is
				// queued for both LIVE_2D and CHARA_STAND.
				switch (profileType) {
				case ProfileDef.ProfileType.MY:
					// The indexer is used here, so the leader's ID must be present in
					// charaDataList.
					assetName = AppMgr.charaDataList [AppMgr.userData.leaderCharaID].GetLive2DAssetName ();
					break;
				}

				if (!string.IsNullOrEmpty (assetName)) {
					TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.LIVE_2D, assetName);
					TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.CHARA_STAND, assetName);
				}
				break;
		}

		switch (AppMgr.nowScene) {
			case SurfDef.Scene.SCENE_HOME:
				//パーティをみてLive2Dが未ダウンロードだったら表示
				foreach(TeamData team in AppMgr.teamDataList){
					// Only the main team's members count. Empty slots (ID 0) and characters at
					// NONE or SP positions are skipped, since continue inside the switch moves on
					// to the next character.
					if(team.teamNo == AppMgr.userData.mainTeamNo){
						foreach(int charaID in team.charaIDList){
							if(charaID == 0){continue;}
							CharaData homeChara = AppMgr.charaDataList[charaID];
							switch(homeChara.position){
								case BattleDef.CharaPos.NONE:
								case BattleDef.CharaPos.SP:
									continue;
								default:
									assetName = homeChara.GetLive2DAssetName();
									TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.LIVE_2D, assetName);
									break;
							}
						}
					}
				}
				break;
			case SurfDef.Scene.SCENE_CHARACTER_DETAIL:
				// The indexer is used here, so by this point charaDetailID must be a key in
				// charaDataList.
				CharaData detailChara = AppMgr.charaDataList[AppMgr.charaDetailID];
				switch(detailChara.position){
					case BattleDef.CharaPos.NONE:
					case BattleDef.CharaPos.SP:
						break;
					default:
							assetName = detailChara.GetLive2DAssetName();
							TipsMgr.setAssetLoadData (AssetBundleDef.BundleNameType.LIVE_2D, assetName);
							break;
				}
				break;
		}

		// The window is created only when something was queued. Without a "UI Root" object a null
		// parent is passed. The download coroutine runs on AssetLoader.Instance, and this routine
		// waits for it.
		if (TipsMgr.getDownloadListCount () > 0){
			GameObject tipsParent = GameObject.Find("UI Root");
			tipsWindow = TipsMgr.cretareInstance (tipsParent != null ? tipsParent.transform : null);
			yield return AssetLoader.Instance.StartCoroutine (tipsWindow.downloadAssetData ());
		}
		yield break;
	}

	//画面の遷移をループさせる
	public IEnumerator BaseUpdate(){
		// One pass per screen. Both flags are reset before StartScene, so a stale isNextScene from
		// the previous pass cannot skip the new screen's update loop.
		while(true){
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "StartScene start" + AppMgr.nowScene);
			isNextLoading = true;
			isNextScene = false;
			yield return StartCoroutine (StartScene());
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "StartScene end" + AppMgr.nowScene);
			// gameUpdate yields one frame per call, so isNextScene is checked once per frame.
			while (!isNextScene){
				yield return StartCoroutine (gameUpdate());
			}
			yield return StartCoroutine (EndScene());
		}
	}

	//FadeOut時の表示
	public virtual IEnumerator EndScene(){
		// Fades out over 0.5 s first; exeFadeOutEnd, which loads the next scene, runs only once
		// the screen is fully covered.
		yield return StartCoroutine(objFade.FadeOutCoroutine(0.5f));
		yield return StartCoroutine (exeFadeOutEnd ());
	}
		
	//画面遷移 -> FadeIn・表示
	public virtual IEnumerator StartScene() {
		var mgr = AppMgr.getSceneBaseManager ();
		// The loading panel is shown and reset before the first yield, so it covers the screen
		// while the background loads.
		objLoading.SetActive(true);
		objLoading.GetComponent<LoadingMgr> ().Initialize (0, true);
		yield return 0;

		// A background is loaded only for scenes listed in sceneBgAssetList. The guild pads the ID
		// to five digits and others to two, so ID 12 becomes "00012" or "12".
		if (AppMgr.sceneBgAssetList.ContainsKey ((int)AppMgr.nowScene)) {
			switch (AppMgr.nowScene) {
			case SurfDef.Scene.SCENE_GUILD:
				yield return StartCoroutine (BgSetting (AppMgr.sceneBgAssetList [(int)AppMgr.nowScene].ToString ("d5")));
				break;
			default:
				yield return StartCoroutine (BgSetting (AppMgr.sceneBgAssetList [(int)AppMgr.nowScene].ToString ("d2")));
				break;
			}
		}

		while (isNextLoading) {
			yield return 0;
		}

		// Order matters: wait for the sprite display, start the BGM, hide the loading panel, fade
		// in over 0.5 s, turn off the fade object, then run the fade-in hook.
		yield return StartCoroutine ("exeLoading");
		yield return StartCoroutine (changeBGM());
		objLoading.SetActive(false);

		yield return StartCoroutine(objFade.FadeInCoroutine(0.5f));
		objFade.setActive(false);
		yield return StartCoroutine ("exeFadeInEnd");
	}
	/// <summary>
	/// History is pushed only when the target differs from nextScene, so repeated calls for the
	/// same scene push once. Example: nextScene HOME, then changeScene(SHOP) gives previousScene
	/// HOME, nextScene SHOP and history [HOME]. Any change to HOME empties the history.
	/// </summary>
	public void changeScene(SurfDef.Scene scene){
		//scene遷移を純粋に行ったかを判定する
		if(scene != nextScene){
			previousScene = nextScene;
			nextScene = scene;
			sceneHistory.Push(previousScene);
		}

		if (scene == SurfDef.Scene.SCENE_HOME) {
			sceneHistory.Clear();
		}
		onTapBackKey = false;			//TapBackKeyを押されたら即座にfalseへ戻す
		isNextScene = true;
		FriendMgr.previousFriendID = 0;
	}

	/// <summary>
	///  遷移してもPreRender状態を変更しない
	/// </summary>
	/// <param name="scene">Scene.</param>
	public void changeSceneBackNone(SurfDef.Scene scene){
		nextScene = scene;
		isNextScene = true;
	}

	/// <summary>
	/// 「戻る」動作時の処理
	/// </summary>
	///  シーン遷移のみ履歴を使用する


	public virtual void backScene(bool isUseHistory = false) {
		onTapBackKey = true;			//TapBackKeyが送られてきた
		if(sceneHistory.Count > 0 && isUseHistory) {
			//遷移する時点でPopしているので戻ってきた時に再度Popしないように
			changeSceneBackNone(sceneHistory.Pop());
		}else {
			changeScene(previousScene);
		}
	}

	/// <summary>
	/// ローディングの開始
	/// </summary>
	/// <param name="bgAlpha">Background alpha.</param>
	public void openCircleLoading(float bgAlpha = 0.502f){
		circleLoadObj.SetActive (true);
		circleLoadSprite.color = new Color (1, 1, 1, bgAlpha);
		loadingTimer = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// ローディングの終了
	/// </summary>
	public void hideCircleLoading(){
		StartCoroutine (hideCircleCoroutine ());
	}

	/// <summary>
	/// Starts from the real time elapsed since opening and adds deltaTime each frame until 0.1 s is
	/// reached. Example: hiding 0.03 s after opening keeps the overlay about 0.07 s more. With no
	/// recorded stamp (0), the elapsed time is the whole uptime, so it hides on the first pass.
	/// </summary>
	private IEnumerator hideCircleCoroutine(){
		float tmpLoadTimer = Time.realtimeSinceStartup - loadingTimer;
		while(tmpLoadTimer < 0.1f){
			tmpLoadTimer += Time.deltaTime;
			yield return 0;
		}

		loadingTimer = 0;
		circleLoadObj.SetActive (false);
		yield return 0;
	}

	///切り替え先シーンによってBGM切り替える
	public IEnumerator changeBGM(){
		// Title scenes only mark sound as loaded, the gasha animation leaves the current BGM
		// alone, and unlisted scenes use BGM 1. The convention top screen and convention battles
		// prefer the named BGM from ConventionDef when it is not empty.
		switch(AppMgr.nowScene){
			case SurfDef.Scene.SCENE_GUILD:
				objSound.PlayBGM(5);
				break;
			case SurfDef.Scene.SCENE_RAID:
				objSound.PlayBGM(4);
				break;
			case SurfDef.Scene.SCENE_TITLE:
			case SurfDef.Scene.SCENE_BLACKTITLE:
				objSound.isSoundLoaded = true;
				break;
			case SurfDef.Scene.SCENE_TRAINING:
				objSound.PlayBGM(2);
				break;
			case SurfDef.Scene.SCENE_GASHA:
				objSound.PlayBGM(6);
				break;
			case SurfDef.Scene.SCENE_LEAGUE:
				objSound.PlayBGM(5);
				break;
			case SurfDef.Scene.SCENE_CONVENTION:
				if (ConventionDef.TOP_BGM != string.Empty) {
					objSound.PlayBGM (ConventionDef.TOP_BGM);
				} else {
					objSound.PlayBGM(5);
				}
				break;
			case SurfDef.Scene.SCENE_BATTLE:
				//プロ会演出前はプロ会専用のBGM使用
				if(AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION && ConventionDef.BATTLE_BGM != string.Empty){
					objSound.PlayBGM (ConventionDef.BATTLE_BGM);
				}else{
					objSound.PlayBGM((int)AppMgr.battleData.bgmID);
				}
				break;
			case SurfDef.Scene.SCENE_GASHA_ANIMATION:
				break;
			default:
				objSound.PlayBGM(1);			//上記以外の画面はホーム画面と同じBGMを使用
				break;
		}

		// StartScene does not continue until objSound.isSoundLoaded is true.
		while(objSound.isSoundLoaded == false || (!objSound.BGMsource.isPlaying && (AppMgr.nowScene == SurfDef.Scene.SCENE_HOME && AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING))){
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Coming back from battle triggers AppMgr's AP recalculation before the screen cycle starts.
	/// </summary>
	protected virtual void Start () {
		//前の画面がバトルだったら、終了後で行動回復量を計算した時にAPの処理が間違えるのでリダイレクトチェック
		if(previousScene == SurfDef.Scene.SCENE_BATTLE){
			GameObject.Find("AppMgr").GetComponent<AppMgr>().callAPReCalc();
		}
		//ベースとなる表示
		StartCoroutine ("BaseUpdate");
	}

	/// <summary>
	/// Polls once per frame until ABSprite reports that its display is complete.
	/// </summary>
	protected virtual IEnumerator exeLoading(){
		while (ABSprite.isDisplayComp () == false) {
			yield return null;
		}
	}
	/// <summary>
	/// Runs after the fade-in. Removes the tips window, if one was created, and returns the screen
	/// sleep timeout to the system setting.
	/// </summary>
	protected virtual IEnumerator exeFadeInEnd(){
		//tips用ウィンドウを破棄
		if (tipsWindow != null) {
			Destroy (tipsWindow.gameObject);
			Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
		}
		yield return 0;
	}
		
	//Fadeで画面が暗転しきった段階で呼び出される　-> 次の画面を生成する
	protected virtual IEnumerator exeFadeOutEnd(){
		//SEを止める
		objSound.StopSEAll();

		switch (nextScene) {
			case SurfDef.Scene.SCENE_TRAINING:
			case SurfDef.Scene.SCENE_GASHA:
			case SurfDef.Scene.SCENE_GASHA_ANIMATION:
			case SurfDef.Scene.SCENE_LEAGUE:
				objSound.StopBGM();
				break;
			default:
				if(AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING 
					|| AppMgr.nowScene == SurfDef.Scene.SCENE_LEAGUE 
					|| AppMgr.nowScene == SurfDef.Scene.SCENE_GASHA 
					|| AppMgr.nowScene == SurfDef.Scene.SCENE_TITLE
				){
					objSound.StopBGM();
				}
				break;
		}
		
		//Live2Dベースを破棄
		LAppLive2DManager.Instance.clearModelList();
		//画像データの破棄
		if (BGTexture != null) {
			BGTexture.mainTexture = null;
		}
		// Started on AssetLoader.Instance, so the load coroutine belongs to that object rather
		// than this one.
		yield return AssetLoader.Instance.StartCoroutine (AppMgr.LoadSceneAsync(nextScene));
	}

	//毎フレーム走らせたい処理や、入力があるまでは待機など
	protected virtual IEnumerator gameUpdate () {
		if (Input.GetKeyDown (KeyCode.Escape) && !circleLoadObj.activeSelf && !isNextLoading && 
			!objFade.isFading && webClient.getApiStackCount () <= 0 && webClientPre.getApiStackCount () <= 0 && !SubTutorial.m_bPlaying) {
			bool tutorialFlag = false;
			UIButton tmpBackBtn = BackButton.GetFront (out tutorialFlag);
			if (TutorialMgr.Instance.isCleared () || tutorialFlag) {
				if (tmpBackBtn != null) {
					// UIButton.current is set around Execute so the click handlers see the pressed
					// button, and it is cleared afterwards.
					UIButton.current = tmpBackBtn;
					EventDelegate.Execute (tmpBackBtn.onClick);
					UIButton.current = null;
				} else {
					if (header != null && header.isBackButtonPushable ()) {
						UIButton.current = header.backKeyBtn;
						EventDelegate.Execute (header.backKeyBtn.onClick);
						UIButton.current = null;
					} else {
						tapBackKeyMgr ();
					}
				}
			}
		}
		yield return 0;
	}

	/// <summary>
	/// GameObjectの削除処理 
	/// </summary>
	/// <param name="baseObj">Base object.</param>
	/// <param name="unDestroyObjList">Un destroy object list.</param>
	public void deleteChildren(GameObject baseObj, List<GameObject> unDestroyObjList){
		if (baseObj != null) {
			int childCount = baseObj.transform.childCount;
			for (int i = 0; i < childCount; i++) {
				Transform tf = baseObj.transform.GetChild (i);
				if (!unDestroyObjList.Contains (tf.gameObject)) {
					Debug.Log ("############### Destroy Obj " + tf.name);
					Destroy (tf.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// !現在はバトル開始時のみ適用 ロード中に表示するTips表示を許可するシーン切り替えか判定するためのメソッド
	/// </summary>
	/// <returns><c>true</c> 遷移先によってTipsを表示する, <c>false</c>.</returns>
	bool CheckLoadTipsDisplaying(){
		switch(AppMgr.nowScene){
			case SurfDef.Scene.SCENE_BATTLE:
				return true;
		}
		return false;
	}

	/// <summary>
	/// フッターアニメーションを呼ぶ(フッターボタンが光る)
	/// 
	/// プレハブの配下にアニメーションさせたいオブジェクトしか存在しない前提で動く
	/// </summary>
	public void setFooterButtonAnimation(){
		if (footer == null) {
			return;
		}

		Transform keep = footer.gameObject.transform.FindChild ("Object");
		if (keep == null) {
			return;
		}

		string name = AppMgr.getSceneName (AppMgr.nowScene);
		name = name + "Btn";
		Transform child = keep.gameObject.transform.FindChild (name);
		if (child == null) {
			return;
		}

		//子供のみ取得に変更
		List<GameObject> list = new List<GameObject>();
		GetChildren(child.gameObject,ref list);

		foreach(GameObject go in list)
		{
			TweenScale scale = go.GetComponent<TweenScale>();
			TweenAlpha alpha = go.GetComponent<TweenAlpha>();

			if (scale != null) {
				scale.enabled = true;
			}
			if (alpha != null) {
				alpha.enabled = true;
			}
		}

	}
	//子供のみ取得
	static void GetChildren(GameObject obj, ref List<GameObject> allChildren)
	{
		Transform childrenTransform = obj.GetComponentInChildren<Transform>();
		if(childrenTransform == null || childrenTransform.childCount == 0)
			return;

		foreach (Transform child in childrenTransform)
		{
			allChildren.Add(child.gameObject);
			GetChildren(child.gameObject, ref allChildren);
		}
	}

	/* -- ここから下はApp開始時・デバイスホーム表示 -- */
	public virtual void AppPause(bool pause){
		if (pause) {
			AppMgr.DebugLog (SurfDef.DebugLogType.INFO, "[OnApplicationPause] PAUSE !!");
		} else {
			AppMgr.DebugLog (SurfDef.DebugLogType.INFO, "[OnApplicationPause] RESUME !!");
		}
	}

	/// <summary>
	/// Empty hook that gameUpdate calls when the back key has no BackButton or pushable header
	/// button to press.
	/// </summary>
	public virtual void tapBackKeyMgr(){
	}

}
