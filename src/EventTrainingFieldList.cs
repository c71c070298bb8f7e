/*
 * Builds and drives the event training list screen: setInfo reads the selected event from
 * AppMgr.eventTrainingDataList, destroys the menus from the previous call, then creates one menu
 * per training entry in the grid that fits the event type and wires each menu's buttons to
 * TrainingMgr handlers. Update sets the guerrilla time label and its object's visibility every
 * frame. The ranking buttons switch TrainingMgr's scene type and header. They request reward or
 * top-ranking data from the web server only when nothing suitable is already built, then open the
 * matching window with its tween once the data is in place.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class EventTrainingFieldList : MonoBehaviour
{
	public TrainingMgr trainingMgr;
	public ABSprite headerSprite;
	public UILabel periodLabel;
	public UIGrid trainingGrid;
	public UIGrid spTrainingGrid;
	public TweenPosition posTween;
	public GameObject trainingParent;
	public GameObject spTrainingParent;
	public UIScrollBar scrollBarTraining;
	public UIScrollBar scrollBarSPTraining;
	public UILabel trainingPointNameLabel;
	public UILabel trainingPointLabel;
	public GameObject guerrillaObj;
	public UILabel guerrillaLabel;
	
	//ランキング
	public GameObject rankingWindowObj;
	public UIButton btnRankingTop;
	public UIButton btnRewardList;
	public LeagueRewardList rewardListWindow;
	public int rewardEventId = 0;
	public UILabel rankingMaxExcitePointLabel;
	public UILabel rankingRankLabel;
	public UILabel rankingPlayerRankLabel;
	public UILabel rankingTotalPowerLabel;
	public UILabel rankingTabLabel;
	public UIGrid rankingTopGrid;
	public int rankingEventId = 0;
	public UIScrollBar rankinngTopScrollBar;
	
	public UIPanel spTrainingPanel;
	public ABSprite scrollBarFrontSprite;
	public ABSprite scrollBarBackSprite;
	public BoxCollider scrollBarFrontCollision;
	public BoxCollider scrollBarBackCollision;
	
	/// <summary>
	/// Menus created by the last setInfo call, kept so the next call can destroy them; the second
	/// list also holds club diary menus, even though those sit under trainingGrid.
	/// </summary>
	private List<EventTrainingMenu> trainingMenuList = new List<EventTrainingMenu>();
	private List<TrainingMenu> sptrainingMenuList = new List<TrainingMenu>();
	
	/// <summary>
	/// Rebuilds the whole list for AppMgr.nowSelectedEventId and can be called again for another
	/// event, because it first destroys the menus it built before.
	/// </summary>
	public void setInfo()
	{
		headerSprite.spriteName = "SpecialTrainingHeader_" + AppMgr.nowSelectedEventId;
		
		System.DateTime startDate = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].startDate;
		System.DateTime endDate = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].endDate;
		// Month and day are not padded, while hour and minute always use two digits, so a start of
		// May 3 at 9:05 reads 5/3 09:05.
		periodLabel.text = string.Format("【期間】{0}/{1} {2}:{3} ～ {4}/{5} {6}:{7} まで",
			startDate.Month, startDate.Day, startDate.Hour.ToString("00"), startDate.Minute.ToString("00"),
			endDate.Month, endDate.Day, endDate.Hour.ToString("00"), endDate.Minute.ToString("00"));
		
		if(trainingMenuList.Count > 0)
		{
			foreach(var menu in trainingMenuList)
			{
				// Detaching before DestroyImmediate takes the old rows out of the grids at once,
				// so the Reposition calls at the end lay out only the rows built in this call.
				menu.gameObject.transform.parent = null;
				DestroyImmediate(menu.gameObject.gameObject);
			}
			trainingMenuList.Clear();
		}
		
		if(sptrainingMenuList.Count > 0)
		{
			foreach(var menu in sptrainingMenuList)
			{
				menu.gameObject.transform.parent = null;
				DestroyImmediate(menu.gameObject.gameObject);
			}
			sptrainingMenuList.Clear();
		}
		
		if(guerrillaObj != null)
		{
			// This only turns the guerrilla object on; Update then sets its visibility every frame
			// from the label text.
			if(EventData.getGuerrilla( AppMgr.nowSelectedEventId ).eventData != null)
			{
				guerrillaObj.SetActive(true);
			}
		}
		
		int grelation = 0;
		bool createOK = true;
		
		// The reward button list is rebuilt along with the menus and gets one entry per created
		// menu.
		trainingMgr.eventTrainingRewardBtnList.Clear();
		
		bool eventTypeTraining = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType == EventData.EventType.TRAINIG ? true : false;
		rankingWindowObj.SetActive(eventTypeTraining&&TrainingDef.getRankingOpenFlag(AppMgr.nowSelectedEventId));
		
		// AppMgr.showRanking decides the window's final state here: a value of 1 shows it and any
		// other value hides it.
		if(AppMgr.showRanking == 1)
		{
			rankingWindowObj.SetActive(true);
		}
		else
		{
			rankingWindowObj.SetActive(false);
		}
		
		// Entries are visited in the order the collection yields them.
		foreach(EventTrainingData.EventTrainingMenuInfo data in AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList.Values)
		{
			
			// Once an SP training entry that is not cleared has been created, createOK stays false
			// and every later entry is skipped. With A cleared, then B not cleared, then C, the
			// list shows A and B only.
			if(!createOK)
			{
				continue;
			}
			
			switch(AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType)
			{
				// イベントトレーニング
				case EventData.EventType.TRAINIG:
				// The layout follows whether the ranking is open for the event, and it is applied
				// again for each entry.
				changeScrollSize(TrainingDef.getRankingOpenFlag(AppMgr.nowSelectedEventId));
				EventTrainingMenu menu = EventTrainingMenu.createInstance(this.trainingGrid.transform);
	 			// Passing the event's total points lets the menu lock any entry whose unlock point
	 			// has not been reached.
	 			menu.setInfo(data,AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].totalPoint);
				menu.bgButton.onClick.Add(new EventDelegate(trainingMgr, "tapEventTrainingMenu"));
				// The delegate just added is expected at index 0 of the freshly instantiated
				// button's onClick list. Binding its first parameter to this menu tells the
				// TrainingMgr handler which row was tapped.
				EventDelegate.Parameter parameter = menu.bgButton.onClick[0].parameters[0];
				parameter.obj = menu;
				menu.rewardButton.onClick.Add(new EventDelegate(trainingMgr, "tapEventTrainingReward"));
				parameter = menu.rewardButton.onClick[0].parameters[0];
				parameter.obj = menu;
				trainingPointNameLabel.text = "獲得" + TrainingDef.EVENT_TRAINING_POINT_NAME;
				// N0 adds group separators for the current culture, so 12345 becomes 12,345 with
				// comma grouping; the club diary branch prints the raw number instead.
				trainingPointLabel.text = string.Format("{0}Pt",AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].totalPoint.ToString("N0"));
				trainingParent.SetActive(true);
				spTrainingParent.SetActive(false);
				scrollBarTraining.value = 0.0f;
		
				grelation++;
				trainingMenuList.Add(menu);
		
				trainingMgr.eventTrainingRewardBtnList.Add(menu.rewardButton);
				
				break;
					
				// SPトレーニング
				case EventData.EventType.SP_TRAINING:
				
				TrainingMenu sptrainingmenu = TrainingMenu.createInstance(this.spTrainingGrid.transform);
	 			sptrainingmenu.setInfo(data.trainingData);
				sptrainingmenu.bgButton.onClick.Add(new EventDelegate(trainingMgr, "tapTrainingMenu"));
				parameter = sptrainingmenu.bgButton.onClick[0].parameters[0];
				parameter.obj = sptrainingmenu;
				sptrainingmenu.rewardButton.onClick.Add(new EventDelegate(trainingMgr, "tapTrainingReward"));
				parameter = sptrainingmenu.rewardButton.onClick[0].parameters[0];
				parameter.obj = sptrainingmenu;
				trainingParent.SetActive(false);
				spTrainingParent.SetActive(true);
				scrollBarSPTraining.value = 0.0f;
		
				grelation++;
				sptrainingMenuList.Add(sptrainingmenu);
				// This gates the entries that follow; see the createOK check at the top of the
				// loop.
				createOK = data.trainingData.isClear;
				
				trainingMgr.eventTrainingRewardBtnList.Add(sptrainingmenu.rewardButton);
				
				break;
				
				// 部費日誌
				case EventData.EventType.CLUB_DIARY:
				// Club diary always uses the non-ranking scroll layout.
				changeScrollSize(false);
				TrainingMenu clubmenu = TrainingMenu.createInstance(this.trainingGrid.transform);
	 			clubmenu.setInfo(data.trainingData);
				// Locks this row by comparing the event's total points with the entry's unlock
				// point.
				clubmenu.setLockObj(AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].totalPoint, data.trainingData.unLockPoint);
				clubmenu.bgButton.onClick.Add(new EventDelegate(trainingMgr, "tapTrainingMenu"));
				parameter = clubmenu.bgButton.onClick[0].parameters[0];
				parameter.obj = clubmenu;
				clubmenu.rewardButton.onClick.Add(new EventDelegate(trainingMgr, "tapTrainingReward"));
				parameter = clubmenu.rewardButton.onClick[0].parameters[0];
				parameter.obj = clubmenu;
				trainingPointNameLabel.text = "獲得" + TrainingDef.EVENT_CLUB_DIARY_POINT_NAME;
				trainingPointLabel.text = string.Format("{0}Pt",AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].totalPoint);
				trainingParent.SetActive(true);
				spTrainingParent.SetActive(false);
				scrollBarTraining.value = 0.0f;
		
				grelation++;
				// Stored with the SP menus so the next setInfo call destroys it too.
				sptrainingMenuList.Add(clubmenu);
				
				trainingMgr.eventTrainingRewardBtnList.Add(clubmenu.rewardButton);
				
				break;
			
			}
		
		}
		
		// Both grids are laid out, although only one parent is active for a given event type.
		spTrainingGrid.Reposition();
		trainingGrid.Reposition();
		
	}

    //! 更新
    public void Update()
	{
		// Runs every frame so the time text stays current; BBCode tags are stripped before the
		// text is shown.
		guerrillaLabel.text = Utility.RemoveBBCodes(EventData.getGuerrillaTimeTxt(AppMgr.nowSelectedEventId,false));
		
		bool labelActive = false;
		if(guerrillaLabel.text != null && guerrillaLabel.text != string.Empty)
		{
			labelActive = true;
		}
		
		// The guerrilla object is shown only while the text is non-empty.
		guerrillaObj.SetActive(labelActive);
	}
	
	//----ランキング----
	//報酬一覧
	public void tapRankingRewardListBtn()
	{
		// Stores the current scene type so the header's back key can return to it.
		trainingMgr.preSceneType = trainingMgr.sceneType;
		trainingMgr.sceneType = TrainingDef.TrainingSceneType.RANKING_REWARD;
		// The title and explanation tables are indexed by the scene type's integer value.
		trainingMgr.header.startBackKey(TrainingDef.TITLE_NAME[(int)trainingMgr.sceneType]);
		trainingMgr.header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)trainingMgr.sceneType]);
		
		//イベントの初回ロード
		if(rewardListWindow.rewardCount <= 0 || rewardEventId != AppMgr.nowSelectedEventId)
		{
			rewardListWindow.clear();
			
			// 报酬获取
			var form = new WWWForm();
			form.AddField("event_id", AppMgr.nowSelectedEventId);
			
			trainingMgr.webClient = WebClient.GetComponent();
			// callBackRewardList receives the response text and hides the loading indicator that
			// is opened on the next line.
			trainingMgr.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "event/training/getreward", callBackRewardList, form);
			trainingMgr.openCircleLoading( 502f / 1000f );
		}else
		{
			openRankingRewardList();
		}
	}
	private void callBackRewardList(string text)
	{
		// Expects a JSON object whose reward_list entry is a list.
		var dict = Json.Deserialize( text ) as Dictionary<string, object>;

        rewardListWindow.CreateList(dict["reward_list"] as IList, false);
		trainingMgr.hideCircleLoading();
		// The window opens only after the list is built, so the empty check sees the new count.
		openRankingRewardList();
	}
	private void openRankingRewardList()
	{
        rewardListWindow.gameObject.SetActive( true );
		rewardListWindow.scrollBar.value = 0.0f;
		
		// Resetting before playing makes the window slide in from its start position on every
		// open.
		trainingMgr.rankingRewardListWindowTween.ResetToBeginning();
		trainingMgr.rankingRewardListWindowTween.gameObject.SetActive(true);
		trainingMgr.rankingRewardListWindowTween.PlayForward();
		
		//空ラベル
		bool emptyFlag = rewardListWindow.rewardCount <= 0 ? true : false;
		trainingMgr.rankingRewardEmptyLabel.gameObject.SetActive(emptyFlag);
		rewardListWindow.scrollBar.gameObject.SetActive(!emptyFlag);
	}
	
	//TOP50
	public void tapRankingTop50Btn()
	{
		trainingMgr.preSceneType = trainingMgr.sceneType;
		trainingMgr.sceneType = TrainingDef.TrainingSceneType.RANKING_TOP50;
		trainingMgr.header.startBackKey(TrainingDef.TITLE_NAME[(int)trainingMgr.sceneType]);
		trainingMgr.header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)trainingMgr.sceneType]);
		
		//ランキングの初回ロード
		if(rankingTopGrid.transform.childCount <= 0 || rankingEventId != AppMgr.nowSelectedEventId)
		{
			NGUITools.DestroyChildren(rankingTopGrid.transform);
			// The event ID is recorded before the request, so a later tap for the same event
			// reuses whatever rows the response produced.
			rankingEventId = AppMgr.nowSelectedEventId;
			
			// ランキング取得
			var form = new WWWForm();
			form.AddField("event_id", AppMgr.nowSelectedEventId);
			
			trainingMgr.webClient = WebClient.GetComponent();
			trainingMgr.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "event/training/getranking", callBackRankingTop50, form);
			trainingMgr.openCircleLoading( 502f / 1000f );
		}else
		{
			//そのまま開く
			openRankingTop50List();
		}
	}
	private void callBackRankingTop50(string text)
	{
		var dict = Json.Deserialize( text ) as Dictionary<string, object>;
		
                // The player's ranking values come from the response, while player rank and total
                // power come from local user data.
                rankingMaxExcitePointLabel.text = Convert.ToString(dict["my_power"]);
                rankingRankLabel.text = Convert.ToString(dict["my_rank"]);
                rankingTabLabel.text = Convert.ToString(dict["top_text"]);
		rankingPlayerRankLabel.text = AppMgr.userData.rank.ToString();
		rankingTotalPowerLabel.text = AppMgr.userData.totalPower.ToString();
		
		var topRankingList = dict["top_ranking"] as IList;
		
		// A missing or non-list top_ranking creates no rows, and the empty label is shown in that
		// case.
		if(topRankingList != null)
		{
			foreach(IDictionary elem in topRankingList)
			{
				EventTrainingRankingDetail topRankingDetail = EventTrainingRankingDetail.createInstance(rankingTopGrid.transform);
				topRankingDetail.setJsonData(elem);

				// Each row registers its own long-tap handling.
				topRankingDetail.setLongTapEvent(topRankingDetail);
			}
		}
		
		trainingMgr.hideCircleLoading();
		openRankingTop50List();
	}
	private void openRankingTop50List()
	{
		rankingTopGrid.Reposition();
		//最初から設定しておかないと初回ロード時にriptableになってしまう
		rankingTopGrid.repositionNow = true;
		rankinngTopScrollBar.value = 0.0f;
		
		trainingMgr.rankingTop50WindowTween.ResetToBeginning();
		trainingMgr.rankingTop50WindowTween.gameObject.SetActive(true);
		trainingMgr.rankingTop50WindowTween.PlayForward();
		
		//空ラベル
		bool emptyFlag = rankingTopGrid.transform.childCount <= 0 ? true : false;
		trainingMgr.rankingTop50EmptyLabel.gameObject.SetActive(emptyFlag);
	}

	/// <summary>
	/// スクロールビューのサイズ変更
	/// </summary>
	/// <param name="isSPRanking">If set to <c>true</c> is SP ranking.</param>
	private void changeScrollSize(bool isSPRanking)
	{
		// OTHER is the default layout and only a true argument selects RANKING; both are used as
		// integer indexes into EVENT_SCROLL_VIEW_INFO.
		TrainingDef.EventScrollViewType viewType = TrainingDef.EventScrollViewType.OTHER;
		if(isSPRanking)	viewType = TrainingDef.EventScrollViewType.RANKING;
		
		scrollBarTraining.value = 0.0f;
		this.scrollBarTraining.transform.localPosition = TrainingDef.EVENT_SCROLL_VIEW_INFO[(int)viewType].scrollBarPosition;
		scrollBarFrontSprite.height = TrainingDef.EVENT_SCROLL_VIEW_INFO[(int)viewType].scrollBarHeight;
		scrollBarBackSprite.height = TrainingDef.EVENT_SCROLL_VIEW_INFO[(int)viewType].scrollBarHeight;
		scrollBarFrontCollision.size = TrainingDef.EVENT_SCROLL_VIEW_INFO[(int)viewType].collisionFrontSize;
		scrollBarBackCollision.size = TrainingDef.EVENT_SCROLL_VIEW_INFO[(int)viewType].collisionBackSize;
		// The clip region and the panel position are reset together so the clipped view starts at
		// its top.
		spTrainingPanel.baseClipRegion = TrainingDef.EVENT_SCROLL_VIEW_INFO[(int)viewType].clipSize;
		spTrainingPanel.transform.localPosition = Vector3.zero;
	}
}
