/*
 * Builds and runs a pre-battle screen with a friend (support) picker and a swipeable team picker,
 * then hands the chosen setup to the battle scene. createFriendWindow turns friend JSON into
 * BattleFriendData through ToSupportlist, spawns one icon per friend, sorts them and then builds
 * the team pages through createTeamWindow. setPage keeps nowTeamNo, the indicator lights, the
 * radar chart animations, the alpha tweens and AppMgr.userData in step. setBattleData fills
 * AppMgr.battleData with the battle kind and the support friend, and battleStart switches to the
 * battle scene. Start resolves child objects lazily, and several methods call it themselves while
 * tweenPos is still null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//--クラス宣言---------
/// <summary>
/// 戦闘前の準備をしているクラス
/// </summary>
public class BattlePreparation: MonoBehaviour
{
	//---変数宣言--
	// フレンドを何でソートするか
	public enum BattleFriendSortType
	{
		/// <summary>
		/// RANK and TOTAL_POWER are the sort modes tapSort cycles through, and MAX is the end
		/// marker that tapSort wraps on.
		/// </summary>
		RANK = 0,
		TOTAL_POWER,
		MAX,
	}
	
	/// <summary>
	/// Set by battleStart to the scene that was active when the battle began.
	/// </summary>
	public static SurfDef.Scene	startScene;			//戦闘前のシーン
	
	/// <summary>
	/// Indexed by (int)sortType. There is one entry each for RANK and TOTAL_POWER, and MAX is never
	/// used as an index because tapSort wraps first.
	/// </summary>
	public static string[] BATTLE_FRIEND_SORT_NAME = 
	{		"ランク順",
			"総合力順",
	};
	

	public UIButton 		BattleStartBtn;
	/// <summary>
	/// Starts at MAX so the first tapSort call computes 2 + 1 = 3, which is at least MAX, and lands
	/// on RANK.
	/// </summary>
	public BattleFriendSortType sortType = BattleFriendSortType.MAX;
	public UILabel			sortViewLabel;
	
	/// <summary>
	/// One light per team page. setPage indexes this list, teamListObj, radarChartList, teamInfo
	/// and teamAlphaList with the same team index.
	/// </summary>
	private List<UISprite>			lightList = new List<UISprite>();					//光ボタンのリスト（状態が変わるものが入る）
	private List<GameObject>					teamListObj = new List<GameObject>();		//チームのオブジェクトリスト
	private List<RadarChart>					radarChartList = new List<RadarChart>();		//レーダーチャートのリスト
	private List<Team>							teamInfo = new List<Team>();					//チーム情報
	/// <summary>
	/// Each inner list holds the TweenAlpha of every direct child of a team page plus one per
	/// member icon. Children without the component add null entries, which setPage skips.
	/// </summary>
	private List<List<TweenAlpha>>				teamAlphaList = new List<List<TweenAlpha>>();	//チームのアルファ値
	/// <summary>
	/// Holds the friend slot icon of each team page, not the member icons. setFriendData overwrites
	/// all of them.
	/// </summary>
	private List<CharacterIcon>					characterIconList = new List<CharacterIcon>(); //チームのキャラアイコンリスト
	
	/// <summary>
	/// Also serves as the marker that Start has run: Start returns early when it is set, and other
	/// methods call Start when it is null.
	/// </summary>
	private TweenPosition	tweenPos;		//家にもどるときに使用
	private TweenPosition	tweenFriendPos;
	private GameObject friendWindow;

	//学習合宿トレーニング画面
	public TrainingMenu 	trainingMenu;
	public EventTrainingMenu eventTrainingMenu;
	
	/// <summary>
	/// Filled by createFriendWindow with colliders disabled, and activeCollider enables them later.
	/// </summary>
	public List<FriendIcon>	supportFriendIconList = new List<FriendIcon>();						//サポートフレンド
	
	private UIGrid			friendGrid;
	
	private GameObject		teamWindow;
	private TweenPosition	tweenTeamPos;
	
	private GameObject teamParent;
	private UICenterOnChild center;
	/// <summary>
	/// An index into the per-team lists built by createTeamWindow, not the teamNo value stored in
	/// TeamData.
	/// </summary>
	private int nowTeamNo;			//現在のチーム番号
	private int teamCount;			//チームの数
	private UIButton		battleStartBtn;

	/// <summary>
	///フレンド名とデータ
	/// </summary>
	private Dictionary<string, BattleData.BattleFriendData>	friendDataList = new Dictionary<string, BattleData.BattleFriendData>();
	/// <summary>
	/// Keyed by playerID and filled by ToSupportlist. setBattleData reads gashaPoint from here by
	/// indexer.
	/// </summary>
	private Dictionary<int, BattleData.BattleFriendData> friendList = new Dictionary<int, BattleData.BattleFriendData> ();
	
	public UIButton	sortBtn;			//ソート用ボタン
	public FriendCharaDetail friendChara;	//フレンドカード詳細
	
	public UIScrollView		scroll;
	
	public bool isChanging;		//切り替え中かどうか
	//--関数宣言-----
		
	//-----------
	// 作成
	//-----------
	public static BattlePreparation createInstance( Transform parentTrans )
	{
		// Loads the prefab, parents it under parentTrans, and places it at
		// BattleDef.ORIGINAL_LOCATION with unit scale.
		BattlePreparation obj = Instantiate( Resources.Load<BattlePreparation>("Prefab/Training/BattlePreparation") ) as BattlePreparation;
		obj.transform.parent = parentTrans;
		obj.transform.localPosition = BattleDef.ORIGINAL_LOCATION;
		obj.transform.localScale = Vector3.one;
		return obj;
	}
	
	//-----------
	// スタート
	//-----------
	void	Start()
	{
		//ボタンにスクリプトを追加
		if ( tweenPos != null ) {
			// Start can run both by direct call and from Unity, and this early return keeps the
			// lookups and delegate registrations below from happening twice.
			return;
		}
		
		tweenPos = gameObject.GetComponent<TweenPosition>();
		
		friendWindow = gameObject.transform.FindChild( "FriendSelect" ).gameObject;
		tweenFriendPos = friendWindow.GetComponent<TweenPosition>();
		
		friendGrid = friendWindow.transform.FindChild ("ScrollView").GetComponent< UIGrid > ();
		
		teamWindow = gameObject.transform.FindChild( "TeamSelect" ).gameObject;
		tweenTeamPos = teamWindow.GetComponent<TweenPosition>();
		
		teamParent = teamWindow.transform.FindChild ("TeamList/WrapContent").gameObject;
		
		battleStartBtn = teamWindow.transform.FindChild( "FrontPanel/BattleStartBtn" ).GetComponent<UIButton>();
		// The battle start button on the team page calls battleStart.
		EventDelegate.Add(battleStartBtn.onClick, new EventDelegate.Callback(this.battleStart));
		//ボタンを教示が使うように設定
		SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
		// Header menu, home, AP recovery and ticket buttons pause every radar chart through
		// tapMenuBtn. The close-type buttons below restart only the current team's chart, and the
		// present and footer team buttons stop every chart.
		EventDelegate.Add(sceneMgr.header.menuBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		EventDelegate.Add(sceneMgr.header.homeBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		EventDelegate.Add(sceneMgr.header.recoverAPBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		EventDelegate.Add(sceneMgr.header.TicketBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		EventDelegate.Add(sceneMgr.header.closeBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(sceneMgr.header.recoverOKBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(sceneMgr.header.recoverNGBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(sceneMgr.header.recoverMAXBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(sceneMgr.header.backKeyBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));	
		EventDelegate.Add(sceneMgr.header.presentBtn.onClick,new EventDelegate.Callback(this.tutorialTapBattle));
		EventDelegate.Add(sceneMgr.footer.TeamBtn.onClick,new EventDelegate.Callback(this.tutorialTapBattle));
		EventDelegate.Add(sceneMgr.footer.CloseBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
	}
	
	//--トレーニングデータを与える--
	public void setTrainingData(TrainingData.TrainingMenuInfo trainingInfo)
	{
		eventTrainingMenu.gameObject.SetActive (false);
		trainingMenu.gameObject.SetActive(true);
		trainingMenu.setInfo(trainingInfo);
	}
	
	public void setTrainingData(EventTrainingData.EventTrainingMenuInfo trainingInfo)
	{
		trainingMenu.gameObject.SetActive (false);
		eventTrainingMenu.gameObject.SetActive(true);
		eventTrainingMenu.setInfo(trainingInfo, 0);
	}
	
	/// <summary>
	/// Converts each JSON entry into a BattleFriendData and adds it under its user_id. When an id
	/// is already present, the later entry is logged and dropped, so the first one wins.
	/// </summary>
	public static void ToSupportlist(ref Dictionary<int, BattleData.BattleFriendData> list, IList jsonData){

		foreach (IDictionary Data in jsonData) {
			BattleData.BattleFriendData temp = new BattleData.BattleFriendData();
			temp.friendData.playerID = System.Convert.ToInt32(Data["user_id"]);
			temp.friendData.playerName = (string)Data["player_name"];
			temp.friendData.rank = System.Convert.ToInt32(Data["rank"]);
			temp.friendData.lastLogin = System.Convert.ToDateTime(Data["last_login"]);
			temp.friendData.cheerPower = System.Convert.ToInt32(Data["cheer_power"]);
			temp.friendData.totalPower = System.Convert.ToInt32(Data["total_param"]);
			temp.gashaPoint = System.Convert.ToInt32(Data["gasha_point"]);
			temp.isFriend = System.Convert.ToBoolean(Data["friend_flag"]);

			// Overwrites the playerName read from "player_name" just above, so the "name" field is
			// the one that is kept.
			temp.friendData.playerName = (string)Data["name"];
			IDictionary charaData = (IDictionary)Data ["chara"];

			// Always created, so a friend whose "chara" is null keeps an empty CharaData as
			// leader.
			temp.leaderChara = new CharaData ();

			if (charaData != null) {
				temp.leaderChara.userCharaId = System.Convert.ToInt32 (charaData ["user_chara_id"]);
				temp.leaderChara.masterCharaId = System.Convert.ToInt32 (charaData ["master_chara_id"]);
				temp.leaderChara.familyName = (string)charaData ["family_name"];
				temp.leaderChara.firstName = (string)charaData ["first_name"];
				temp.leaderChara.totalStatus.lv = System.Convert.ToInt32 (charaData ["lv"]);
				temp.leaderChara.totalStatus.power = System.Convert.ToInt32 (charaData ["pow"]);
				temp.leaderChara.totalStatus.jump = System.Convert.ToInt32 (charaData ["jmp"]);
				temp.leaderChara.totalStatus.technique = System.Convert.ToInt32 (charaData ["tec"]);
				temp.leaderChara.totalStatus.brain = System.Convert.ToInt32 (charaData ["brn"]);
				temp.leaderChara.totalStatus.speed = System.Convert.ToInt32 (charaData ["spd"]);
				temp.leaderChara.totalStatus.staminaMax = System.Convert.ToInt32 (charaData ["stm"]);
				temp.leaderChara.position = (BattleDef.CharaPos)System.Convert.ToInt32 (charaData ["position"]);
				temp.leaderChara.schoolType = System.Convert.ToInt32 (charaData ["school_type"]);
			}

			if(!list.ContainsKey(temp.friendData.playerID))
			{
				list.Add(temp.friendData.playerID, temp);
			} else {
				AppMgr.DebugLog (SurfDef.DebugLogType.ERROR, "friend key that already exists");
			}
		}


	} 

	//-----------
	// フレンドのウィンドウを作成
	//-----------
	public void	createFriendWindow( IList jsonData)
	{
		// Only the side effect of SetPass is used, and its result leads to no branch.
		if( TutorialMgr.Instance.SetPass( TutorialDef.SUB_TUTORIAL_TYPE.FRIEND_SELECT ) ) {
		}
		
		// When the friend grid already has children, the whole build, including createTeamWindow
		// at the end, is skipped, so both windows are built once per instance.
		if( getFriendListExist() ) {
			return;
		}

		ToSupportlist (ref friendList, jsonData);
		int i = 0;

		foreach (BattleData.BattleFriendData temp in friendList.Values) {
			FriendIcon friendIcon = Instantiate( Resources.Load<FriendIcon>( "Prefab/Training/BattleFriendIcon" ) ) as FriendIcon;
			friendIcon.transform.parent = friendGrid.transform;
			friendIcon.transform.localScale = Vector3.one;
			friendIcon.transform.localPosition = Vector3.zero;
			// The sequential name is the key into friendDataList, which is how CompareByRank and
			// CompareByTotalPower find each icon's data.
			friendIcon.name = "BattleFriendIcon" + i++;
			// activeCollider enables this collider again once sprites finish displaying.
			friendIcon.boxCollider.enabled = false;	//教示を適応させると切り替えたときに反応してしまうため注意
			friendDataList.Add( friendIcon.name, temp );
			supportFriendIconList.Add(friendIcon);
			friendIcon.charaCollideOff();
			
			friendIcon.setInfoFriendData( temp.friendData, temp.leaderChara);
			friendIcon.friendData.mainChara = friendIcon.charaIcon;
			
			if( !temp.isFriend ) {
				friendIcon.transform.FindChild( "FriendSprite" ).gameObject.SetActive( false );
			}
			friendIcon.transform.FindChild( "MemoryCoin/Label" ).GetComponent<UILabel>().text = temp.gashaPoint.ToString();
			
			UIButton btn = friendIcon.GetComponent<UIButton>();
			// The new delegate is read back as onClick[0] below, so the icon reaches
			// tapBattlePrepFriend as its parameter only when the button's onClick list was empty
			// before this line.
			btn.onClick.Add( new EventDelegate( AppMgr.getSceneBaseManager(), "tapBattlePrepFriend" ) );
			EventDelegate.Parameter distortion = btn.onClick[0].parameters[0];
			distortion.obj = friendIcon;
			
			// Long-tap handling depends on the scene. The league scene targets the character icon
			// and gives it the player's id, and scenes not listed get no long-tap event.
			switch( AppMgr.nowScene ) {
			case SurfDef.Scene.SCENE_PROFILE:
			case SurfDef.Scene.SCENE_FRIEND:
				friendIcon.setLongTapEvent(friendIcon);
				friendChara.gameObject.SetActive(true);
				break;
			case SurfDef.Scene.SCENE_TRAINING:
				friendIcon.setLongTapEvent(friendIcon);
				break;
			case SurfDef.Scene.SCENE_LEAGUE:
				friendIcon.charaIcon.userId = temp.friendData.playerID;
				friendIcon.setLongTapEvent(friendIcon.charaIcon);
				break;
			}
			
		}
		sortBtn.gameObject.SetActive(true);
		// On a fresh instance this moves sortType from MAX to RANK, sets the comparer and
		// repositions the grid.
		tapSort();
		
		scroll.ResetPosition();

		// The team pages are built right after the friend icons, from AppMgr.teamDataList.
		createTeamWindow(AppMgr.teamDataList);
	}
	
	//-----------
	// チームウィンドウ作成
	//-----------
	public void createTeamWindow( List<TeamData> teamDataList )
	{
		//既に表示されている時は作成する必要がないため戻る
		if( teamListObj.Count != 0 ) {
			// Pages already exist, so nothing is rebuilt and nowTeamNo keeps its value.
			return;
		}
		
		Team team = new Team();
		//チームの数を数える
		teamCount = 0;
		
		if( teamParent == null ) {
			// createTeamWindow can run before Unity calls Start, and teamParent, teamWindow and
			// the other lookups must be resolved first.
			Start();
		}
		
		foreach( TeamData data in teamDataList ) {
			team = new Team();

			//チームをシーンに追加する
			GameObject teamObj = Instantiate( Resources.Load<GameObject>( "Prefab/TeamOrganize/Team" ) ) as GameObject;
			teamObj.transform.parent = teamParent.transform;
			teamObj.name = "Team" + teamCount;
			teamObj.transform.localScale = Vector3.one;
			Vector3 teamObjPos = new Vector3();
			// Pages are laid out 750 units apart: team 0 at x = 0, team 1 at 750, team 2 at 1500.
			teamObjPos.x = 750f * teamCount;
			teamObj.transform.localPosition = teamObjPos;
			teamListObj.Add(teamObj);
			
			//リーダーID保存
			team.leaderCharaID = AppMgr.teamDataList[ teamCount ].leaderCharaId;
			
			List<TweenAlpha> teamAlpha = new List<TweenAlpha>();
			for( int i = 0; i < teamObj.transform.childCount; i++ ) {
				TweenAlpha alpha = teamObj.transform.GetChild(i).GetComponent< TweenAlpha >();
				teamAlpha.Add( alpha );
			}
			
			//チーム名をセット
			teamObj.transform.FindChild("TeamName/Label").GetComponent<UILabel>().text = data.teamName;
			teamObj.transform.FindChild("TeamName").GetComponent<BoxCollider>().enabled = false;
			
			//友情キャラの作成
			Transform trans = teamObj.transform.FindChild("Friend").gameObject.transform;
			trans.gameObject.SetActive(true);
			CharacterIcon friendCharaIcon = Instantiate( Resources.Load<CharacterIcon>( "Prefab/TeamOrganize/CharacterIcon" ) ) as CharacterIcon;
			friendCharaIcon.transform.parent = trans.FindChild("FriendIcon").transform;
			friendCharaIcon.transform.localScale = Vector3.one;
			friendCharaIcon.transform.localPosition = Vector3.zero;
			friendCharaIcon.name = trans.name;
			// Starts as an empty slot. setFriendData fills it once a friend is chosen.
			friendCharaIcon.changeCharaInfo(null);	
			characterIconList.Add(friendCharaIcon);
			
			//チームステータスをセットしていく
			Character.Status	 status = new Character.Status();
			
			//総合力を表示するためにキャラのデータを見ていく
			int order = 0;		//何体目のサポート位置のキャラか
			int memberNo = 0;
			BattleDef.StandCharaPosType charaPosType = BattleDef.StandCharaPosType.POSITION1;
			foreach (int charaId in data.charaIDList) {
				//キャラの位置
				//キャラIDが0(キャラがいない)の場合は代入するデータを空データにする
				CharaData charaData = new CharaData();
				// An id of 0 marks an empty slot, which keeps the blank CharaData and is reset to
				// the unassigned icon below.
				if (charaId != 0) {
					//キャラのステータスを代入
					charaData = AppMgr.charaDataList[charaId];
				}

				// memberNo walks the Member children in order, so charaIDList must not be longer
				// than the number of Member slots in the prefab.
				GameObject teamCharaObj = teamObj.transform.FindChild("Member").GetChild(memberNo++).gameObject;
				CharacterIcon charaIcon = Instantiate( Resources.Load< CharacterIcon >( "Prefab/TeamOrganize/CharacterIcon" ) ) as CharacterIcon;
				charaIcon.transform.parent = teamCharaObj.transform;
				charaIcon.transform.localScale = Vector3.one;
				charaIcon.transform.localPosition = Vector3.zero;
				charaIcon.name = teamCharaObj.name;
				teamAlpha.Add(charaIcon.GetComponent< TweenAlpha >());
				charaIcon.charaData = new CharaData( charaData );
				charaIcon.changeCharaInfo( charaIcon.charaData );
				
				//もしアイコンのデータに情報がなければ初期化（未所属状態のアイコンに変更する）
				if (charaData.userCharaId == 0) {
					charaIcon.changeCharaInfo(null);	
				}
				
				if( charaData.userCharaId == team.leaderCharaID ) {
					charaIcon.setLeaderSprite( true );
				}
				
				// The displayed status is the team's stored teamStatus and is not summed from the
				// members. With no members, status stays a new Status().
				status = AppMgr.teamDataList[teamCount].teamStatus;
				
				// Only support slots count toward the unlock limit. For example, with
				// supportUnLockCount 1 the second support slot gives order 2 and is locked with
				// the level at supportUnLockLvList[1].
				TeamOrganizeDef.TeamClass teamClass = TeamOrganizeMgr.getTeamClass( charaPosType );
				switch( teamClass ) {
				case TeamOrganizeDef.TeamClass.SUPPORT:
					order++;
					if( order > AppMgr.userData.supportUnLockCount ) {
						charaIcon.iconLock( AppMgr.userData.supportUnLockLvList[order-1] );
					}
					break;
				default:
					break;
				}
				//POSITIONトレーニング場所をずらす
				charaPosType++;
			}	//foreach

			UILabel totalPowerLabel = teamObj.transform.FindChild("Status/TeamTotalPowerLabel").GetComponent<UILabel>();
			totalPowerLabel.text = status.totalPower.ToString();
			
			team.teamStatus = status;
			
			UILabel totalBondsLabel = teamObj.transform.FindChild("Status/TeamTotalBondsLabel").GetComponent<UILabel>();
			totalBondsLabel.text = status.totalBonds.ToString();
			
			//レーダーチャート作成
			RadarChart radarChart = teamObj.transform.FindChild( "Status/Chart" ).GetComponent<RadarChart>();
			// The highest status value is passed to initPlane along with the status.
			int highStatus = status.highStatusPoint();
			radarChart.initPlane( status, highStatus, null );
			radarChartList.Add( radarChart );
			if( radarChart != null ) {
				radarChart.progressStart();
			}
			
			teamInfo.Add(team);
			// The page whose teamNo matches the saved main team becomes current. If none matches,
			// nowTeamNo keeps its earlier value.
			if (data.teamNo == AppMgr.userData.mainTeamNo) {
				//現在のチーム番号　ユーザデータから取得
				nowTeamNo = teamCount;
			}
			
			teamAlphaList.Add( teamAlpha );
			teamCount++;
		}
		
		//---表示用ライトボタンのみ作成---
		UITable lightBtn = teamWindow.transform.FindChild("LightBtn").GetComponent<UITable>();
		// One light is made per child of teamParent, in the same order as the team pages.
		for (int order = 0; order < teamParent.transform.childCount; order++) {
			UISprite spr = Instantiate( Resources.Load<UISprite>( "Prefab/Common/LightBtn" ) ) as UISprite;
			spr.transform.parent = lightBtn.transform;
			spr.transform.localPosition = Vector3.zero;
			spr.transform.localScale = Vector3.one;
			lightList.Add(spr);
		}
		
		//横に生成
		lightBtn.columns = lightBtn.transform.childCount;
		lightBtn.Reposition();

		center = teamParent.GetComponent<UICenterOnChild>();
		// Centering a page through swipes calls swipeTeam, which turns the page name back into an
		// index.
		center.onCenter = swipeTeam;
		teamParent.GetComponent< UIWrapContent >().SortBasedOnScrollMovement();
	}
	
	//-----------
	// スワイプしたときに色々導くする
	//-----------
	public void	swipeTeam( GameObject obj ) {		
		// Relies on the "Team" + index names given in createTeamWindow; "Team2", for example,
		// yields 2.
		int no = int.Parse(obj.name.Replace("Team", string.Empty));
		
		if ( no == nowTeamNo) {
			// Nothing changes when the centered page is already current, so setPage's sound and
			// user data writes do not repeat.
			return;
		}
		
		setPage(no);
		
		AppMgr.DebugLog( SurfDef.DebugLogType.INFO, " TEAM_NO" + no );
	}
	
	///-----------------------
	// 右の矢印を押した時の処理
	//-----------------------
	public void tapRightBtn()
	{
		// setPage wraps the index. With 3 teams, 2 becomes 3, which wraps to 0.
		setPage( ++nowTeamNo );
	}
	
	//-----------------------
	// 左の矢印を押した時の処理
	//-----------------------
	public void tapLeftBtn()
	{
		// With 3 teams, 0 becomes −1, which wraps to 2.
		setPage( --nowTeamNo );
	}
	
	//--------------
	// ページを切り替え
	//--------------
	public void setPage( int no )
	{
		// Out-of-range values snap to the opposite end instead of taking a modulo. With 3 teams, 5
		// becomes 0, not 2, and −2 becomes 2.
		if( no >= teamCount ) {
			nowTeamNo = 0;
		} else if( no < 0 ) {
			nowTeamNo = teamCount - 1;
		} else {
			nowTeamNo = no;
		}


		//中心に表示させるように動かす
		center.CenterOn(teamListObj[nowTeamNo].transform);

		//現在のページにある半透明にしたり変更する
		for( int i = 0; i < teamCount; i++ ) {
			if( i == nowTeamNo ) {
				// The current page gets LIGHT_BTN_NAME[1], a running chart and forward alpha
				// tweens. Every other page gets index 0, a stopped chart and reversed tweens.
				lightList[i].spriteName = SurfDef.LIGHT_BTN_NAME[1];
				radarChartList[i].progressStart();
				foreach( TweenAlpha alpha in teamAlphaList[i] ) {
					if( alpha == null ) {
						continue;
					}
					alpha.PlayForward();
				}
			} else {
				lightList[i].spriteName = SurfDef.LIGHT_BTN_NAME[0];
				radarChartList[i].progressStop();
				foreach( TweenAlpha alpha in teamAlphaList[i] ) {
					if( alpha == null ) {
						continue;
					}
					alpha.PlayReverse();
				}
			}
		}
		AppMgr.getSceneBaseManager().objSound.PlaySE( SurfDef.SE.SWIPE, true );
		
		//---------------
		//ユーザーデータに保存
		//---------------
		AppMgr.userData.mainTeamNo = AppMgr.teamDataList[nowTeamNo].teamNo;
		AppMgr.userData.teamName = AppMgr.teamDataList[nowTeamNo].teamName;
		AppMgr.userData.leaderCharaID = teamInfo[nowTeamNo].leaderCharaID;
		AppMgr.userData.totalPower = teamInfo[nowTeamNo].teamStatus.totalPower;
	}
	
	/// <summary>
	/// Searches friendDataList by playerID. When nothing matches, it returns a newly constructed
	/// BattleFriendData instead of null.
	/// </summary>
	public BattleData.BattleFriendData getFriendData(int id){
		BattleData.BattleFriendData battleFriendData = new BattleData.BattleFriendData ();
		foreach (BattleData.BattleFriendData data in friendDataList.Values) {
			if(data.friendData.playerID == id){
				battleFriendData = data;
				break;
			}
		}
		return battleFriendData;
	}

	/// <summary>
	/// The chosen friend's character is shown in the friend slot of every team page.
	/// </summary>
	public void	setFriendData( 	CharaData data	){
		foreach (CharacterIcon icon in characterIconList) {
			icon.changeCharaInfo(data);
		}
	}
	//--戦闘に推すフレンド情報を送る--
	public void setBattleData(FriendIcon obj, int areaID = 0, int trainingID =0, int eventID =0, int friendBattleID = 0, int bgmID = 0, int championID = 0 )
	{
		// Replaces AppMgr.battleData on each call. The battle kind is the first nonzero of
		// eventID, friendBattleID and championID, and otherwise a normal area/training battle. For
		// example, friendBattleID 7 with championID 3 gives a friend battle and ignores
		// championID. Only the event and normal branches set isNormal.
		AppMgr.battleData = new BattleData ();
		
		if ( eventID != 0 ) {
			//通常戦闘ではない場合はフラグを立てる
			AppMgr.battleData.isNormal = false;
			//戦闘に行く前のイベントIDを保存する
			AppMgr.battleData.nowEventID = eventID;

			AppMgr.battleData.bgmID = SurfDef.BGM.BGM_BATTLE;
		}
		else if( friendBattleID != 0 ) { // フレンド対戦
			AppMgr.battleData.friendBattleID = friendBattleID;
			AppMgr.battleData.bgmID = SurfDef.BGM.BGM_BATTLE;
		}
		else if( championID != 0 ) {
			AppMgr.battleData.conventionBattleID = championID;
		} else {
			AppMgr.battleData.nowAreaID = areaID;
			AppMgr.battleData.trainingData = new TrainingData();
			AppMgr.battleData.trainingData.trainingID = trainingID;
			AppMgr.battleData.isNormal = true;
			AppMgr.battleData.bgmID = SurfDef.BGM.BGM_BATTLE;
			// With both areaID and trainingID at 0, the normal branch uses the league battle BGM.
			if( areaID == 0 && trainingID == 0 ) {
				AppMgr.battleData.bgmID = SurfDef.BGM.BGM_LEAGUE_BATTLE;
			}
		}

		// A nonzero bgmID overrides whatever BGM the branch above chose, including the
		// championship branch, which sets none itself.
		if( bgmID != 0 ) {
			AppMgr.battleData.bgmID = ( SurfDef.BGM )bgmID;
		}
		if (obj != null) {
			BattleData.BattleFriendData friendData = new BattleData.BattleFriendData();
			// Data comes from two places: rank, isFriend, id and cheerPower come from the stored
			// friend list, while name, character and last login come from the icon. The friendList
			// indexer below throws when the playerID is missing, so obj must be an icon created by
			// createFriendWindow.
			friendData = getFriendData(obj.friendData.playerID);
			AppMgr.battleData.cheerPlayerData.friendEnable = friendData.isFriend;
			AppMgr.battleData.cheerPlayerData.charaData = obj.friendData.mainChara.charaData;
			AppMgr.battleData.cheerPlayerData.id = friendData.friendData.playerID;
			AppMgr.battleData.cheerPlayerData.name = obj.friendData.playerName;
			AppMgr.battleData.cheerPlayerData.rank = friendData.friendData.rank;
			AppMgr.battleData.cheerPlayerData.charaData.position = obj.friendData.mainChara.charaData.position;
			AppMgr.battleData.cheerPlayerData.charaData.schoolType = obj.friendData.mainChara.charaData.schoolType;
			AppMgr.battleData.cheerPlayerData.gashaPoint = friendList[obj.friendData.playerID].gashaPoint;
			AppMgr.battleData.cheerPlayerData.login = obj.friendData.lastLogin;
			AppMgr.battleData.cheerPlayerData.cheerPower = friendData.friendData.cheerPower;
			// Also pushes the friend's character into every team page's friend slot.
			setFriendData(obj.friendData.mainChara.charaData);
		}
	}
	
	//--画面を開く--
	public	void	openWindow( LeagueCharaDetail enemyData = null )
	{
		gameObject.SetActive(true);
		
		// The enemy detail panel is shown only in the league, friend and convention scenes, and
		// the convention scene passes true to setData.
		if ( enemyData != null ) {
			switch( AppMgr.nowScene ) {
			case SurfDef.Scene.SCENE_LEAGUE:
			case SurfDef.Scene.SCENE_FRIEND:
			case SurfDef.Scene.SCENE_CONVENTION:
				LeagueCharaDetail charaDetail = friendWindow.transform.FindChild( "CharaDetail" ).GetComponent<LeagueCharaDetail>();
				friendWindow.transform.FindChild( "SortBtn" ).transform.localPosition = LeagueDef.CHARA_DETAIL_SORTICON;
				charaDetail.gameObject.SetActive(true);
				if( AppMgr.nowScene == SurfDef.Scene.SCENE_CONVENTION ) {
					charaDetail.setData( enemyData, true );
				} else {
					charaDetail.setData( enemyData );
				}
				charaDetail.setLongTapEvent( enemyData.charaIcon );
				break;
			default:
				break;
			}
		}
		
		//念のため戻す処理
		if ( tweenPos == null ) {
			// On the first open, Start runs in place of the slide-in tween.
			Start ();
		} else {
			// Removing activeOff first keeps a handler left by closeWindow from deactivating the
			// object when this forward tween finishes.
			EventDelegate.Remove(this.tweenPos.onFinished, activeOff);
			tweenPos.PlayForward();
		}
	}
	
	//--フレンド戦のフレンド対戦表示画面を開く--
	public void	openWindowFriendBattle( FriendDef.FriendData icon, CharaData chara = null )
	{
		// The first call makes sure tweenPos is resolved, so when the TweenPosition exists the
		// check below reaches the tween branch.
		if ( tweenPos == null ) {
			Start ();
		}
		
		//作成
		friendChara.setData(icon, chara);
		friendChara.charaIcon.userId = icon.playerID;
		// The enemy's long-tap uses the "eventlongTapEnemyIcon" handler with the player id set
		// just above.
		friendChara.setLongTapEvent(friendChara.charaIcon, "eventlongTapEnemyIcon");
		
		//念のため戻す処理
		if ( tweenPos == null ) {
			Start ();
		} else {
			EventDelegate.Remove(this.tweenPos.onFinished, activeOff);
			tweenPos.PlayForward();
		}
	}
	
	//--フレンド戦のフレンド対戦表示画面を開く--
	public void	openWindowFriendBattle( FriendIcon icon, CharaData chara = null )
	{
		if ( tweenPos == null ) {
			Start ();
		}
		
		//作成
		friendChara.setData(icon.friendData, chara);
		friendChara.charaIcon.userId = icon.friendData.playerID;
		// The long-tap is bound to the friend icon itself with the "eventlongTapCharaList"
		// handler.
		friendChara.setLongTapEvent(icon, "eventlongTapCharaList");
		
		//念のため戻す処理
		if ( tweenPos == null ) {
			Start ();
		} else {
			EventDelegate.Remove(this.tweenPos.onFinished, activeOff);
			tweenPos.PlayForward();
		}
	}

	//--画面を閉じる--
	public	void	closeWindow()
	{
		//アニメーションの終了場所なら非表示にする
		EventDelegate.Add(this.tweenPos.onFinished, activeOff);
		tweenPos.PlayReverse();
	}
	
	//--トレーニング画面を開く--
	public void openTeam()
	{
		if ( tweenPos == null ) {
			Start ();
		}
		
		// Slides the friend window out, deactivating it when finished, and brings the team window
		// in. Removing activeOffBackTeam keeps a pending handler from backTeam from hiding the
		// team window.
		tweenPos.PlayForward();
		tweenTeamPos.gameObject.SetActive( true );
		EventDelegate.Add(this.tweenFriendPos.onFinished, activeOffOpenTeam);
		tweenFriendPos.PlayForward();
		//チームに戻る窓を消す
		EventDelegate.Remove(this.tweenTeamPos.onFinished, activeOffBackTeam);
		tweenTeamPos.PlayForward();
	}
	
	//--チーム編成画面を開く--
	public void backTeam()
	{
		// This is the reverse of openTeam. The friend window is reactivated before it slides back,
		// and the team window is hidden once its reverse tween ends.
		tweenFriendPos.gameObject.SetActive( true );
		
		//フレンドを消す準備
		EventDelegate.Remove(this.tweenFriendPos.onFinished, activeOffOpenTeam);
		tweenFriendPos.PlayReverse();
		
		//チームページ準備
		EventDelegate.Add(this.tweenTeamPos.onFinished, activeOffBackTeam);
		tweenTeamPos.PlayReverse();
	}
	
	//-------------------------------
	// 終了時にgameObjectを消す
	//-------------------------------
	public void activeOffOpenTeam() 
	{
		tweenFriendPos.gameObject.SetActive(false);
	}
	
	//-------------------------------
	// 終了時にgameObjectを消す
	//-------------------------------
	public void activeOffBackTeam() 
	{
		tweenTeamPos.gameObject.SetActive(false);
	}
	//-------------------------------
	// 終了時にgameObjectを消す
	//-------------------------------
	public void activeOff() 
	{
		gameObject.SetActive(false);
	}
	
	//-------------------
	// ソートボタンを押した時
	//-------------------
	public void	tapSort()
	{
		//デフォルトだけ特別扱い
		sortType = ( BattleFriendSortType )( ( int )sortType + 1 );
		if( sortType >= BattleFriendSortType.MAX ) {
			sortType = BattleFriendSortType.RANK;
		}
		
		sortViewLabel.text = BATTLE_FRIEND_SORT_NAME[(int)sortType];
		
		//位置も整列し直す
		switch( sortType ) {
		case BattleFriendSortType.RANK:
			friendGrid.onCustomSort = CompareByRank;
			break;
		case BattleFriendSortType.TOTAL_POWER:
			friendGrid.onCustomSort = CompareByTotalPower;
			break;
		}

		//リポジションをさせるとGridが切り替えられるので一回分だけ保存しておく
		Vector3 gridOriginalPos = friendGrid.transform.localPosition;
		friendGrid.Reposition();
		friendGrid.transform.localPosition = gridOriginalPos;
	}
	

	//--フレンドリストが存在するか--
	public bool getFriendListExist()
	{
		bool exist = false;
		// True once any friend icon has been added to the grid. createFriendWindow uses this to
		// avoid building twice.
		if( friendGrid != null && friendGrid.transform.childCount != 0 ) {
			exist = true;
		}
		
		return exist;
	}
	
	//--------------------
	// 一番最終ログインが最近のフレンド
	// 比較関数
	//--------------------
	private int CompareByLogin(Transform a, Transform b)
	{
		int result = 0;
		
		// Compares b with a, so the most recent login sorts first. Each grid child's name must be
		// a key in friendDataList, or the lookup throws.
		BattleData.BattleFriendData bData = friendDataList[ b.name ];
		BattleData.BattleFriendData aData = friendDataList[ a.name ];
		result = bData.friendData.lastLogin.CompareTo( aData.friendData.lastLogin );
		return result;
	}
	
	//--------------------
	// 一番ランク順が高いフレンド
	// 比較関数
	//--------------------
	private int CompareByRank(Transform a, Transform b)
	{
		int result = 0;
		
		// Descending order: a friend with rank 10 sorts before one with rank 5.
		BattleData.BattleFriendData bData = friendDataList[ b.name ];
		BattleData.BattleFriendData aData = friendDataList[ a.name ];
		
		result = bData.friendData.rank.CompareTo( aData.friendData.rank );
		return result;
	}
	
	//--------------------
	// 一番総合力の高いフレンド
	// 比較関数
	//--------------------
	private int CompareByTotalPower(Transform a, Transform b)
	{
		int result = 0;
		
		// Descending order by totalPower, highest first, using the same name-keyed lookup as the
		// other comparers.
		BattleData.BattleFriendData bData = friendDataList[ b.name ];
		BattleData.BattleFriendData aData = friendDataList[ a.name ];
		
		result = bData.friendData.totalPower.CompareTo( aData.friendData.totalPower );
		return result;
	}
	
	//--メニューを押した時--
	public void	tapMenuBtn()
	{
		radarChartAllEnable( false );
	}
	
	//--メニューを閉じた時--
	public void	tapMenuCloseBtn()
	{
		// Only the chart at nowTeamNo restarts, and the others stay stopped.
		int order = 0;
		foreach( RadarChart radarChart in radarChartList ) {
			if( order == nowTeamNo ) {
				radarChart.progressStart();
			}
			order++;
		}
	}

	public void battleStart()
	{
		bool flag = false;

		switch (AppMgr.nowScene) {
		
		case SurfDef.Scene.SCENE_TRAINING:
			// In the training scene AppMgr.battleData must already be set by setBattleData. A
			// non-normal battle outside the event period shows a popup and stops before any scene
			// change.
			if (AppMgr.battleData.isNormal) {
					//そのまま戦闘に行く
			} else if(!TrainingMgr.getEventTrainingOpen()){
				//イベント期間中でない場合はポップアップ
				TrainingPopUp popup = TrainingPopUp.createInstance( AppMgr.getSceneBaseManager().objNGUIRoot, TrainingDef.POPUP_TITLE, "現在、イベントは開催期間外です。\n次回開催をお待ちください。" );
				popup.setBtnEvent( this.tapMenuCloseBtn );
				return;
			} 
			break;
		case SurfDef.Scene.SCENE_PROFILE:
		case SurfDef.Scene.SCENE_FRIEND:
			// The profile and friend scenes enter battle through changeSceneBackNone, and all
			// other scenes use changeScene.
			flag = true;
			break;
		}

		startScene = AppMgr.nowScene;
		// The current page is saved as the main team before the scene changes.
		AppMgr.userData.mainTeamNo = AppMgr.teamDataList[nowTeamNo].teamNo;
		AppMgr.userData.teamName = AppMgr.teamDataList[nowTeamNo].teamName;

		if (flag) {
			AppMgr.getSceneBaseManager().changeSceneBackNone(SurfDef.Scene.SCENE_BATTLE);
		} else {
			AppMgr.getSceneBaseManager().changeScene(SurfDef.Scene.SCENE_BATTLE);
		}
		radarChartAllEnable( false );
	}
	
	//--レーダーチャートのアニメーションを有効にする--
	public void radarChartAllEnable( bool enable = false )
	{
		// Calling with the default false stops every chart, and passing true restarts all of them.
		foreach( RadarChart chart in radarChartList ) {
			if( enable ) {
				chart.progressStart();
			} else {
				chart.progressStop();
			}
		}
	}
	public void tutorialTapBattle()
	{
		foreach( RadarChart chart in radarChartList ) {
			chart.progressStop();
		}
	}

	/// <summary>
	/// Waits until ABSprite.isDisplayComp reports true, then enables each friend icon's collider
	/// and sets frameCountFlag on its long-tap button.
	/// </summary>
	public IEnumerator activeCollider() {
		yield return new WaitUntil(() => ABSprite.isDisplayComp());
		
		foreach (FriendIcon battleFriendIcon in supportFriendIconList) {
			battleFriendIcon.boxCollider.enabled = true;
			battleFriendIcon.longTapBtn.frameCountFlag = true;
		}
		yield break;
	}
}
