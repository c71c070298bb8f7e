/*
 * A slide-in board that lists an event's point rewards. Create spawns it hidden and stores the
 * event ID. Open shows it, refreshes the point total and each row's got mark, and builds the rows
 * on first use through CreateIcons, which rebuilds only when the event changes. Close plays the
 * slide tween in reverse, and the onFinished hook then turns the board off. The scene manager
 * given through the setters is passed to every row so row taps can reach the current scene.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class EventTrainingPointRewardBoard : MonoBehaviour
{
	public TweenPosition tweenPos;
	public UIScrollView scrollView;
	public UIScrollBar scrollBar;
	public UILabel totalPointLabel;
	public UIGrid grid;
	public UITable table;
	public string pointName;
	
	/// <summary>
	/// The event whose rewards the rows show; Create sets it and Open uses it to build rows lazily.
	/// </summary>
	private int eventID = 0;
	/// <summary>
	/// Rows keyed by their position in the reward list: 0, 1, 2 and so on.
	/// </summary>
	private Dictionary<int, EventTrainingPointRewardItem> pointRewardItemList = new Dictionary<int, EventTrainingPointRewardItem>();
    private GashaMgr gashaMgr;

    private TrainingMgr trainingMgr;
	
	#region --eventPoint--
	[Space]
	public int totalPoint;
	#endregion
	
	//【生成】
	public static EventTrainingPointRewardBoard Create(Transform parent, Vector3 position, int eventID)
	{
		EventTrainingPointRewardBoard instance = Instantiate(Resources.Load<EventTrainingPointRewardBoard>("Prefab/Training/Dynamic/EventTrainingPointRewardBoard")) as EventTrainingPointRewardBoard;
		instance.gameObject.transform.parent = parent;
		instance.gameObject.transform.localScale = Vector3.one;
		instance.gameObject.transform.localPosition = position;
		instance.eventID = eventID;
		
		// Draws the label with the default total before the board is hidden; rows are not built
		// until Open.
		instance.UpdateView();
		
		instance.gameObject.SetActive(false);
		
		return instance;
	}
	
	//【アイコン生成】
	private void CreateIcons(int eventID)
	{
		EventTrainingData eventData = null;
		AppMgr.eventTrainingDataList.TryGetValue(eventID, out eventData);

		if(eventData != null)
		{
			CreateIcons(eventData);
		}else
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "Unkonwn event ID");
		}
	}
	
	//【アイコン生成】
	public void CreateIcons(EventTrainingData eventData)
	{
		
		// A different event discards the old rows, while the same event with rows already built
		// returns early and keeps them.
		if(eventID != eventData.eventID)
		{
			foreach(EventTrainingPointRewardItem item in pointRewardItemList.Values)
			{
				item.transform.parent = null;
				Destroy(item.gameObject);
			}
			
			pointRewardItemList.Clear();
			
		}else
		{
			if(pointRewardItemList.Count != 0) return;
		}
		
		eventID = eventData.eventID;
		
		if(eventData != null)
		{
			// Other event types keep the previous pointName.
			switch(eventData.eventType)
			{
					case EventData.EventType.TRAINIG:
					pointName = TrainingDef.EVENT_TRAINING_POINT_NAME;
					break;
					
					case EventData.EventType.CLUB_DIARY:
					pointName = TrainingDef.EVENT_CLUB_DIARY_POINT_NAME;
					break;
			}
			
			int order = 0;
			foreach( var reward in eventData.pointRewardList )
			{
				// A total of 1500 against a need of 1000 marks the row as got from the start.
				bool getRewardOK = eventData.totalPoint >= reward.needPoint ? true : false;
				EventTrainingPointRewardItem item = EventTrainingPointRewardItem.Create(grid.transform, Vector3.zero, reward, getRewardOK, pointName);
				
				// Each row gets the manager of the current scene, so the matching setter must be
				// called before the rows are built.
				switch( AppMgr.nowScene )
				{
					case SurfDef.Scene.SCENE_TRAINING:
						item.setTrainingMgr(trainingMgr);
						break;
					
					case SurfDef.Scene.SCENE_GASHA:
						item.setGashaMgr(gashaMgr);
						break;
				}
				pointRewardItemList.Add(order, item);
				order++;
			}
			grid.Reposition();
			
			totalPoint = eventData.totalPoint;
			UpdateView();
		}else
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "Unkonwn eventData");
		}
	}

    //! ボード表示
	public void Open(EventTrainingData eventData = null)
	{
		if(eventData != null)
		{
			totalPoint = eventData.totalPoint;
			UpdateView();
			
			foreach(var item in pointRewardItemList.Values)
			{
				item.updateGetObj(eventData.totalPoint);
			}
		}
		
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		// Rows are built only on the first open, or after an event change has cleared them.
		if(pointRewardItemList.Count == 0) CreateIcons(eventID);
		
		// Removing the close hook keeps the opening tween from toggling the board off when it
		// finishes.
		EventDelegate.Remove(tweenPos.onFinished, ActiveChange);
		scrollBar.value = 0.0f;
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
	}

    //! ボード非表示
	public void Close(bool bActiveChange = true)
	{
		if(bActiveChange){
			// When the reverse tween finishes, ActiveChange toggles the board, which turns it off
			// after an open.
			EventDelegate.Add(tweenPos.onFinished, ActiveChange);
		}
		
		tweenPos.PlayReverse();
	}
	
	void ActiveChange()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}
	
	public void UpdateView()
	{
		// The colour tags are NGUI markup; the point name is argument 1 and the formatted total is
		// argument 0.
		totalPointLabel.text = string.Format("[FFFFFF]獲得{1} [FEF905]{0}", totalPoint.ToString("N0"), pointName);
	}
	
	/// <summary>
	/// Unity calls this when values change in the inspector, which keeps the label up to date.
	/// </summary>
	public void OnValidate()
	{
		UpdateView();
	}

    public void setTrainingMgr( TrainingMgr sceneMgr )
    {
        trainingMgr = sceneMgr;
    }
    public void setGashaMgr( GashaMgr sceneMgr )
    {
        gashaMgr = sceneMgr;
    }
}
