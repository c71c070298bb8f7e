/*
 * Runs the league screen. Start caches UI references and calls league/list, and each callback
 * makes the next request: the enemy list is built in a coroutine, then league/data fills the
 * ranking panel and reward list, then league/ranking fills the ranking window. Every callback
 * first stores join_state, and isPlaying decides whether the chain goes on or turns to a results
 * popup or a reward request. The static sceneType records the open sub-screen. tapBtn moves
 * forward and tapBackKey moves back, and both set the header title and explanatory text from
 * LeagueDef arrays indexed by sceneType.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class LeagueMgr : SceneMgr
{
	#region Prefab Define

	#endregion

	#region Member Define

	/// <summary>
	/// Prefix for the ball icon sprite name, followed by a two-digit ballID; for example, ballID 3
	/// gives "league_img_03".
	/// </summary>
	public const string BALL_IMG_NAME = "league_img_";

	#endregion

	#region Member Variables

	private Transform topTrans;
	private Transform charaListTrans;
	public BattleCharaList battleCharaList;
	public LeagueRewardList rewardListWindow;
	/// <summary>
	/// Holds sceneType from just before the present box opened, so the back key or the no-present
	/// close event can restore it.
	/// </summary>
	public static LeagueDef.LeagueSceneType preSceneType;
	private LeagueRankingWindow rankingWindow;
	private LeagueRankingChange leagueResult;
	public LeagueHistory leagueHistory;
	/// <summary>
	/// Set after the first successful history request, so later taps on BtnHistory reuse the loaded
	/// data instead of calling the API again.
	/// </summary>
	private bool historyLoaded = false;
	public TweenWindow leagueHedder;
	public UILabel leagueNameLabel;
	public UILabel leagueSubNameLabel;
	public UILabel leagueStartButtonLabel;
	public UIProgressBar classGaugeBar;
	public UILabel gaugeUpLabel;
	public UILabel gaugeDownLabel;
	public UILabel gaugeDownLabel2;
	public UILabel courtMemberStatusLabel;
	/// <summary>
	/// Static, so it keeps its value across visits to this scene. It is used as an index into
	/// LEAGUE_TITLE_TXT and LEAGUE_EXPLANATORY_TXT, so every enum value needs an entry in both
	/// arrays.
	/// </summary>
	public static LeagueDef.LeagueSceneType sceneType;
	#endregion

	#region Game Flow
	/// <summary>
	/// The league sub-tutorial plays only when SetPass returns true. The base fade-in coroutine
	/// then runs to completion before the result window, if one exists, is opened.
	/// </summary>
	protected override IEnumerator exeFadeInEnd()
	{
		if ( TutorialMgr.Instance.SetPass( TutorialDef.SUB_TUTORIAL_TYPE.LEAGUE ) )
		{
			SubTutorial.Play( TutorialDef.SERIF_CAT.LEAGUE , this , 20 ) ;
		}

		yield return StartCoroutine( base.exeFadeInEnd() );
		
		if( leagueResult != null ) { leagueResult.openWindow(); }
		yield return 0;
	}

	/// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		// Reset here because the static may still hold a sub-screen from an earlier visit, and the
		// explanatory text below is looked up with it.
		sceneType = LeagueDef.LeagueSceneType.TOP;

		header.setBackKey( new EventDelegate.Callback(tapBackKey), "リーグ" );
		header.setExplanatory( LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType] );

		Transform root = objNGUIRoot.transform;
		this.topTrans = root.FindChild("TopObject").gameObject.transform;
		this.charaListTrans = root.FindChild("CharaListObject").gameObject.transform;
		this.battleCharaList = this.charaListTrans.FindChild("BattleCharaList").GetComponent<BattleCharaList>();

		this.rankingWindow = root.FindChild("LeagueRankingWindow").GetComponent<LeagueRankingWindow>();

		// rankingData is a struct stored in a field, so these assignments write into the field
		// itself; copying it into a local first would lose them.
		rankingData.rewardUpRankingRankLabel = topTrans.transform.FindChild("BtnLeague/RewardUpRankingRankLabel").GetComponent<UILabel>();
		rankingData.leaguePtLabel = root.FindChild("RankingObject/RankingBoard/PlayerResult/LeaguePt/PtValueLabel").GetComponent<UILabel>();
		rankingData.nextLeaguePtLabel = root.FindChild("RankingObject/RankingBoard/PlayerResult/PlayerResult/ResultValueLabel").GetComponent<UILabel>();
		rankingData.statusLabel = root.FindChild("RankingObject/RankingBoard/PlayerResult/TeamValue/TeamValueLabel").GetComponent<UILabel>();
		rankingData.scheduleLabel = root.FindChild("RankingObject/LeagueSchedule/LabelSchedule").GetComponent<UILabel>();

		UIButton topBtn = header.transform.FindChild("Object/MenuBtn").GetComponent<UIButton>();
		UIButton cancelBtn = header.transform.FindChild("Object/MenuWindow/Window/CancelBtn").GetComponent<UIButton>();
		// A single delegate to tapBtn is shared by the menu and cancel buttons; tapBtn tells
		// callers apart by UIButton.current.name and does nothing for these two names.
		EventDelegate ed = new EventDelegate(this, "tapBtn");
		topBtn.onClick.Add(ed);
		cancelBtn.onClick.Add(ed);

		UISprite ballSprite = topTrans.transform.FindChild("BtnLeague/Icon").GetComponent<UISprite>();
		ballSprite.spriteName = BALL_IMG_NAME + AppMgr.ballID.ToString("00");

		webClient = WebClient.GetComponent();

		AppMgr.battleData = null;

		camera3D = GameObject.Find( "3DCamera" ) ;

		// プレゼント箱
		EventDelegate.Set( header.presentBtn.onClick , pushPresentBoxBtn ) ;
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent ;

		webClient = WebClient.GetComponent();

		WWWForm webForm = new WWWForm();
		// First request of the load chain; the rest of the chain continues from
		// webCallBackLeagueUserList.
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "league/list",cb:webCallBackLeagueUserList, form:webForm);
	}

	/// <summary>
	/// When end_f is true, the league controls and schedule are hidden and end_message is shown in
	/// their place, but loading still continues. If isPlaying allows it, the enemy list is built;
	/// otherwise the reward window opens when an announcement scene is set, and isNextLoading is
	/// cleared.
	/// </summary>
	public void webCallBackLeagueUserList(string text)
	{
		var jsonData = Json.Deserialize(text) as Dictionary<string, object>;
		bool endFlg = Convert.ToBoolean(jsonData["end_f"]);

		
		if(endFlg)
		{
			// リーグ|開催期間の終了文が出たあとはこの画面を非表示とする
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LeagueGauge").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("TopObject").FindChild("BtnLeagueReward").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("TopObject").FindChild("BtnLeagueRanking").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("TopObject").FindChild("BtnLeague").gameObject.SetActive(false);
			header.setExplanatory(" ");
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LeagueTitle").FindChild("LeagueTitleLabel").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LeagueTitle").FindChild("SubTitleLabel").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LeagueSchedule").FindChild("LabelScheduleText").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LeagueSchedule").FindChild("LabelSchedule").gameObject.SetActive(false);
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LastMessageBG").gameObject.SetActive(true);
			objNGUIRoot.transform.FindChild("RankingObject").FindChild("LastMessageBG").FindChild("LastMessage").GetComponent<UILabel>().text = (string)jsonData["end_message"];
		}

		// Must be stored before isPlaying runs, because isPlaying switches on leagueStatus.
		AppMgr.userData.leagueStatus = (LeagueDef.JoinStatus)Convert.ToInt32( jsonData["join_state"] );

		// isPlaying has side effects for the RANKING and REWARD states: it opens a popup or sends
		// a request. Each call repeats them.
		if(isPlaying())
		{
			StartCoroutine(createCharaData(jsonData));
		}
		else
		{
			if( AnnounceWindow.announceOpenSceneID != 0 )
			{
				openRewardWindow() ;
			}
			isNextLoading = false;
		}
	}

	/// <summary>
	/// Copies rank, class and point from user_data into AppMgr.userData, then fills the ranking
	/// board, gauge, name labels and schedule from league_data.
	/// </summary>
	public void setRankingData(Dictionary<string, object> jsonData)
	{
		IDictionary userData = (IDictionary)jsonData["user_data"];
		AppMgr.userData.leagueRank = Convert.ToInt32(userData["league_rank"]);
		AppMgr.userData.leagueClass = Convert.ToInt32(userData["league_class"]);
		AppMgr.userData.leaguePoint = Convert.ToInt32(userData["league_point"]);

		rankingData.leaguePtLabel.text = AppMgr.userData.leaguePoint+"";
		rankingData.statusLabel.text = AppMgr.userData.totalPower+"";

		int halfValue = Convert.ToInt32(userData["court_member_total_param"]);
		// A positive total is shown in parentheses; for example, 1200 becomes "(1200)". Zero or
		// less empties the label and sets its x-scale to 0 so it takes no width.
		if (halfValue > 0)
		{
			courtMemberStatusLabel.text = "(" + halfValue.ToString() + ")";
			courtMemberStatusLabel.transform.localScale = Vector3.one;
		}
		else
		{
			courtMemberStatusLabel.text = string.Empty;
			courtMemberStatusLabel.transform.localScale = new Vector3(0, 1);
		}

		rankingData.userId = AppMgr.userData.userID;
		// Called after AppMgr.userData has been updated, so the class display reads the new rank
		// and class.
		objNGUIRoot.transform.FindChild("RankingObject/RankingBoard/LeagueClass/UserLeagueClass").GetComponent<UserLeague>().updateInfo();


		IDictionary leagueData = (IDictionary)jsonData["league_data"];
		DateTime startDate = Convert.ToDateTime(leagueData["start_date"]);
		DateTime endDate = Convert.ToDateTime(leagueData["end_date"]);

		rankingData.nextLeaguePtLabel.text = AppMgr.userData.performanceWinCount+"勝"+AppMgr.userData.performanceLoseCount+"敗";
		// Only the date parts are compared, so times of day are ignored. For example, an end at
		// 23:00 on the 20th seen at 09:00 on the 18th gives 2 days.
		TimeSpan leagueTS = new DateTime(endDate.Year,endDate.Month,endDate.Day)-new DateTime(AppMgr.nowDateTime.Year,AppMgr.nowDateTime.Month,AppMgr.nowDateTime.Day);
		rankingData.rewardUpRankingRankLabel.text = String.Format(LeagueDef.LEAGUE_END_LABEL, leagueTS.Days);

		leagueNameLabel.text = (string)leagueData["league_name"];
		leagueSubNameLabel.text = (string)leagueData["league_sub_name"];

		leagueStartButtonLabel.text = (string)leagueData["start_button_text"];

		gaugeDownLabel.text = (string)leagueData["class_gauge_text"];
		gaugeDownLabel2.text = (string)leagueData["class_gauge_text"];
		gaugeUpLabel.text = (string)leagueData["class_gauge_text_up"];
		// now_position is converted to float for the progress bar value.
		classGaugeBar.value = Convert.ToSingle(leagueData["now_position"]);

		// DATE_LABEL gets ten arguments: month, day, weekday name indexed by DayOfWeek (Sunday is
		// 0), and zero-padded hour and minute, first for the start and then for the end. For
		// example, 9:05 becomes "09" and "05".
		rankingData.scheduleLabel.text = String.Format(LeagueDef.DATE_LABEL,
					                                    startDate.Month, startDate.Day, SurfDef.DAY_WEEK_NAME[(int)startDate.DayOfWeek],
					                                    startDate.Hour.ToString("00"), startDate.Minute.ToString("00"),
					                                    endDate.Month, endDate.Day, SurfDef.DAY_WEEK_NAME[(int)endDate.DayOfWeek],
					                                    endDate.Hour.ToString("00"), endDate.Minute.ToString("00"));
	}

	/// <summary>
	/// Yields one frame before each icon so prefab creation is spread over frames. Icons that
	/// addChara rejects are destroyed. After the loop, the chain continues with league/data.
	/// </summary>
	private IEnumerator createCharaData(Dictionary<string, object> jsonData)
	{
		IList list = (IList)jsonData["enemy_list"];

		foreach (IDictionary charaData in list)
		{
			yield return 0;

			LeagueCharaDetail icon = Instantiate(Resources.Load<LeagueCharaDetail>("Prefab/League/CharaDetail"));

			icon.setIconData(charaData, false);

			if(battleCharaList.addChara(icon))
			{
				if(icon.battleConfirmBtn != null)
				{ 
					icon.battleConfirmBtn.SetActive(true);
				}
				UIButton button = icon.transform.FindChild("BattleConfirmBtn").GetComponent<UIButton>();
				// The tapCharaData delegate takes one parameter; setting it to this icon makes
				// each tap pass its own icon. This assumes the new delegate is the first entry in
				// onClick.
				button.onClick.Add(new EventDelegate(this, "tapCharaData"));
				EventDelegate.Parameter param = button.onClick[0].parameters[0];
				param.obj = icon;
			}
			else
			{
				GameObject.Destroy(icon.gameObject);	
			}
		}

		WWWForm webForm = new WWWForm();
		webClient = WebClient.GetComponent();
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "league/data",cb:webCallBackGetData, form:webForm);

		yield return 0;
	}

	/// <summary>
	/// Second step of the chain. It stores join_state again, and if the league is still playable it
	/// fills the ranking panel and reward list and then requests league/ranking.
	/// </summary>
	public void webCallBackGetData(string text)
	{
		var jsonData = Json.Deserialize(text) as Dictionary<string, object>;
		AppMgr.userData.leagueStatus = (LeagueDef.JoinStatus)Convert.ToInt32( jsonData["join_state"] );

		if(isPlaying())
		{
			setRankingData(jsonData);
			
			// The reward list is built while its object is active, then hidden until
			// openRewardWindow activates it again.
			rewardListWindow.gameObject.SetActive(true);
			rewardListWindow.CreateList( (IDictionary)jsonData["reward_list"] ) ;
			rewardListWindow.gameObject.SetActive(false);

			WWWForm webForm = new WWWForm();
			webClient = WebClient.GetComponent();
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "league/ranking",cb:webCallBackRanking, form:webForm);
		}
		else
		{
			if( AnnounceWindow.announceOpenSceneID != 0 )
			{
				openRewardWindow() ;
			}
			isNextLoading = false;
		}
	}

	/// <summary>
	/// Last step of the chain. Unlike the earlier callbacks, the announcement check and clearing
	/// isNextLoading run whether or not isPlaying returns true.
	/// </summary>
	public void webCallBackRanking(string text)
	{
		var jsonData = Json.Deserialize(text) as Dictionary<string, object>;
		AppMgr.userData.leagueStatus = (LeagueDef.JoinStatus)Convert.ToInt32( jsonData["join_state"] );

		if(isPlaying())
		{
			// The ranking window's initialisation coroutine runs on this manager.
			StartCoroutine(rankingWindow.callBackLeagueRankInit(jsonData));
		}

		if( AnnounceWindow.announceOpenSceneID != 0 )
		{
			openRewardWindow() ;
		}
		isNextLoading = false;

	}

	#endregion

	#region GUI Event

	public void longTapCharaIcon(CharacterIcon charaIcon)
	{

	}

	/// <summary>
	/// Only BattleConfirmBtn is handled; any other button name is logged as an error.
	/// </summary>
	public void tapCharaData(LeagueCharaDetail charaDetail)
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO , "buttonName = "+UIButton.current.name);
		switch(UIButton.current.name)
		{
		case "BattleConfirmBtn":
			battleCharaList.openConfirmWindow(charaDetail);
			break;
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name="+UIButton.current.name);
			break;
		}
	}

	/// <summary>
	/// isChanging is set first so that tapBattlePrepFriend ignores taps while the profile scene
	/// loads.
	/// </summary>
	public void eventlongTapCharaList(CharacterIcon charaIcon)
	{
		if(battlePrep != null)
		{
			battlePrep.isChanging = true;
		}

		ProfileMgr.setUserData( charaIcon.userId ) ;
		changeScene( SurfDef.Scene.SCENE_PROFILE ) ;		
	}

	/// <summary>
	/// Creates the battle preparation view on first use. When a friend list is already present, it
	/// opens at once; otherwise it shows a spinner and requests battle/supportlist, and
	/// openBattlePrep finishes the job. The header is updated immediately in both cases.
	/// </summary>
	public void webCallBattleFriendList()
	{
		if(battlePrep == null)
		{
			battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
		}
		sceneType = LeagueDef.LeagueSceneType.BATTLE_PREP_FRIEND;

		if(battlePrep.getFriendListExist())
		{
			battlePrep.openWindow(battleCharaList.getEnemyData());
		}
		else
		{
			openCircleLoading(0.502f);
			WWWForm webForm = new WWWForm();
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist",cb:openBattlePrep, form:webForm);
		}
		header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType]);
	}


	/// <summary>
	/// Opens the window with the chosen enemy, fills the friend list from chara_list, hides the
	/// spinner and starts the collider-enabling coroutine.
	/// </summary>
	public void openBattlePrep(string text)
	{
		var jsonData = Json.Deserialize(text) as Dictionary<string, object>;

		battlePrep.openWindow(battleCharaList.getEnemyData());
		battlePrep.createFriendWindow((IList)jsonData["chara_list"]);

		hideCircleLoading();

		StartCoroutine(battlePrep.activeCollider());
	}

	/// <summary>
	/// Searches teamDataList for the main team and passes its index to setPage. For example, if the
	/// main team is third in the list, page 2 is shown; if no team matches, setPage is not called.
	/// </summary>
	public void tapBattlePrepFriend(FriendIcon obj)
	{
		if(battlePrep.isChanging) { return; }

		sceneType = LeagueDef.LeagueSceneType.BATTLE_PREP_TEAM;

		battlePrep.openTeam();
		battlePrep.setBattleData(obj ,0 ,0 ,0 ,0 ,0 ,0 );
		int i = 0;
		foreach(TeamData teamData in AppMgr.teamDataList)
		{
			if(teamData.teamNo == AppMgr.userData.mainTeamNo)
			{
				battlePrep.setPage(i);
				break;
			}
			i++;
		}

		header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType]);
	}

	#endregion

	#region GUI Event

	/// <summary>
	/// Each case steps back to its parent sub-screen, and the shared header update at the end then
	/// uses the new sceneType. TOP returns early because the scene changes. PRESENT_BOX returns
	/// early so the saved explanatory text is restored instead of the LeagueDef one. An unknown
	/// value is logged, and the header is still set from it.
	/// </summary>
	public void tapBackKey()
	{
		switch(sceneType)
		{
		case LeagueDef.LeagueSceneType.TOP:
			changeScene( SurfDef.Scene.SCENE_HOME ) ;
			return;
		case LeagueDef.LeagueSceneType.LIST:
			sceneType = LeagueDef.LeagueSceneType.TOP;

			topTrans.gameObject.SetActive(true);
			charaListTrans.gameObject.SetActive(false);
			battleCharaList.backWindow();
			battleCharaList.backBattleConfirmWindow();
			
			leagueHedder.Show(null);

			break;
		case LeagueDef.LeagueSceneType.BATTLE_PREP_FRIEND:
			sceneType = LeagueDef.LeagueSceneType.LIST;

			battleCharaList.backBattleConfirmWindow();
			battlePrep.closeWindow();
			break;
		case LeagueDef.LeagueSceneType.BATTLE_PREP_TEAM:
			sceneType = LeagueDef.LeagueSceneType.BATTLE_PREP_FRIEND;

			battlePrep.backTeam();
			break;
		case LeagueDef.LeagueSceneType.LEAGUE_REWARD:
			sceneType = LeagueDef.LeagueSceneType.TOP;

			topTrans.gameObject.SetActive(true);
			rewardListWindow.backWindow();

			leagueHedder.Show(null);

			break;
		case LeagueDef.LeagueSceneType.LEAGUE_RANKING:
			sceneType = LeagueDef.LeagueSceneType.TOP;

			topTrans.gameObject.SetActive(true);
			rankingWindow.closeWindow();

			leagueHedder.Show(null);

			break;

		// Hides the history panel and closes the list, confirm, ranking and reward windows before
		// showing the top screen.
		case LeagueDef.LeagueSceneType.HISTORY:
			sceneType = LeagueDef.LeagueSceneType.TOP;
			leagueHistory.Hide(null);
			leagueHedder.Show(null);

			topTrans.gameObject.SetActive(true);
			
			battleCharaList.backWindow();
			battleCharaList.backBattleConfirmWindow();
			rankingWindow.closeWindow();
			rewardListWindow.backWindow();
			break;
		// rewardMemoryDetail is static and may be null, so it is checked before being closed.
		case LeagueDef.LeagueSceneType.MEMORY_DATEIL :
			sceneType = LeagueDef.LeagueSceneType.LEAGUE_REWARD;

			if( rewardMemoryDetail != null ) { rewardMemoryDetail.closeWindow() ; }
			header.collideEnableAll( false , true ) ;

			break ;
		case LeagueDef.LeagueSceneType.PRESENT_BOX :
			sceneType = preSceneType;
			camera3D.SetActive(true);
			header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
			header.setExplanatory( header.preExplanatoryText ) ;
			return;
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown sceneType="+sceneType);
			break;
		}


		header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType]);
	}

	/// <summary>
	/// Always goes home, whatever sub-screen is open.
	/// </summary>
	public override void tapBackKeyMgr()
	{
		changeScene( SurfDef.Scene.SCENE_HOME ) ;
	}

	/// <summary>
	/// Dispatches on the tapped button's object name, so these case labels must match the object
	/// names in the scene.
	/// </summary>
	public void tapBtn()
	{
		switch(UIButton.current.name)
		{
		case "BtnLeague":
			leagueHedder.Hide(null);
			sceneType = LeagueDef.LeagueSceneType.LIST;

			topTrans.gameObject.SetActive(false);
			charaListTrans.gameObject.SetActive(true);

			header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType]);
			battleCharaList.openWindow();

			break;
		case "BtnLeagueReward":
			leagueHedder.Hide(null);
			openRewardWindow();
			break;
		case "BtnLeagueRanking":
			// Tapping the ranking button while ranking is already open acts as a back step.
			if(sceneType == LeagueDef.LeagueSceneType.LEAGUE_RANKING)
			{
				tapBackKey();
				break;
			}
			leagueHedder.Hide(null);
			sceneType = LeagueDef.LeagueSceneType.LEAGUE_RANKING;

			topTrans.gameObject.SetActive(false);
			rewardListWindow.backWindow();
			rankingWindow.openWindow();
			battleCharaList.backWindow();

			header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType]);
			break;
		case "BtnHistory":
			// The first tap loads the history with a spinner and stores it in leagueHistory; later
			// taps open the panel straight away.
			if(historyLoaded)
			{
				openHistoryWindow();
			}
			else
			{
				openCircleLoading(0.502f);
				WWWForm webForm = new WWWForm();
				webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "league/data/history", delegate (string text) {
					this.hideCircleLoading();
					this.historyLoaded = true;
					IDictionary jsonDict = MiniJSON.Json.Deserialize(text) as IDictionary;

					this.leagueHistory.SetData((IList)jsonDict["history"]);

					openHistoryWindow();
				}, webForm);
			}
			break;
		case "LeagueTopBtn":
			this.tapBackKey();
			break;
		case "MenuBtn":
		case "CancelBtn":
			break;
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name="+UIButton.current.name);
			break;
		}
	}

	#endregion

	/// <summary>
	/// Used by the reward button and by the load chain when an announcement scene is set.
	/// </summary>
	private void openRewardWindow()
	{
		sceneType = LeagueDef.LeagueSceneType.LEAGUE_REWARD;
		topTrans.gameObject.SetActive(false);
		rewardListWindow.gameObject.SetActive(true);
		header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)sceneType]);
		rewardListWindow.openWindow();
	}

	/// <summary>
	/// Sets only the header title; the explanatory text stays as it was.
	/// </summary>
	private void openHistoryWindow()
	{
		sceneType = LeagueDef.LeagueSceneType.HISTORY;
		header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
		leagueHistory.Show(null);
	}

	/// <summary>
	/// Groups the ranking board labels that Start looks up so setRankingData can fill them.
	/// </summary>
	private struct RankingData
	{
		public UserLeague userLeague;
		public UILabel leaguePtLabel;
		public UILabel nextLeaguePtLabel;
		public UILabel statusLabel;
		public UILabel scheduleLabel;
		public UILabel rewardUpRankingRankLabel;
		public int userId;
	}

	private LeagueMgr.RankingData rankingData;
	private List<LeagueRewardData> rewardDataList;
	public static MemoryListDetail rewardMemoryDetail;

	/// <summary>
	/// Returns false when userData is null. NONE, JOIN and any unlisted status return true. RANKING
	/// opens the results popup, whose close button calls backScene(false), and returns false.
	/// REWARD requests league/getreward behind a spinner and returns false; webCallGetReward hides
	/// that spinner.
	/// </summary>
	public static bool isPlaying()
	{
		if(AppMgr.userData == null)
		{
			return false;
		}

		switch( AppMgr.userData.leagueStatus )
		{
		case LeagueDef.JoinStatus.NONE:
		case LeagueDef.JoinStatus.JOIN:
		default:
			return true;
		case LeagueDef.JoinStatus.RANKING:
			GameObject leagueResultsWindow = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/League/Dynamic/LeagueRankingResultsWindow"));
			leagueResultsWindow.transform.parent = AppMgr.getSceneBaseManager().objNGUIRoot.transform;
			leagueResultsWindow.transform.localScale = Vector3.one;
			leagueResultsWindow.transform.position = Vector3.zero;

			UIButton explantoryCloseBtn = leagueResultsWindow.transform.FindChild("Window/PopUpExplantoryCloseBtn").GetComponent<UIButton>();
			EventDelegate.Add(explantoryCloseBtn.onClick, delegate (){
				AppMgr.getSceneBaseManager().backScene(false);
			});

			return false;
		case LeagueDef.JoinStatus.REWARD:
			SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
			WWWForm webForm = new WWWForm();
			sceneMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "league/getreward",webCallGetReward, webForm);
			sceneMgr.openCircleLoading(0.502f);
			return false;
		}
	}

	/// <summary>
	/// Hides the spinner shown by isPlaying, then builds the league result view from the response.
	/// </summary>
	private static void webCallGetReward(string text)
	{
		AppMgr.getSceneBaseManager().hideCircleLoading();
		var jsonData = Json.Deserialize(text) as Dictionary<string, object>;
		LeagueRankingChange result = LeagueRankingChange.createLeagueResult(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
		result.setJsonData(jsonData);
	}

	private GameObject camera3D ;


	// プレゼント箱ボタンが押されたときの
	private void pushPresentBoxBtn()
	{
		// Saves the current explanatory text and sceneType so that either the back key or the
		// no-present close event can restore them. The 3D camera is hidden while the box is open.
		header.preExplanatoryText = header.explanatoryLabel.text;
		header.presentBox.openWindow() ;
		preSceneType = sceneType;
		sceneType = LeagueDef.LeagueSceneType.PRESENT_BOX;
		camera3D.SetActive(false);
	}

	/// <summary>
	/// Undoes pushPresentBoxBtn when there are no presents: it closes the box, restores the saved
	/// sceneType and header text, and shows the 3D camera again.
	/// </summary>
	private void presentNoPopupCloseEvent()
	{
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		sceneType = preSceneType;
		header.startBackKey(LeagueDef.LEAGUE_TITLE_TXT[(int)sceneType]);
		header.setExplanatory( header.preExplanatoryText ) ;
		camera3D.SetActive(true);
	}
}
