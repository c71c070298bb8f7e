/*
 * Fills the training menu list for one area: it shows the area info, replaces the previous menu
 * entries with new ones, wires each entry's tap and reward buttons to the training manager, and
 * hides entries beyond the area's progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingFieldList : MonoBehaviour 
{
	public TrainingAreaWindow trainingArea;
	public UIGrid trainingGrid;
	public TweenPosition posTween;
	public List<TrainingMenu> trainingMenuList = new List<TrainingMenu>();

	private void Awake()
	{
		trainingArea = gameObject.transform.FindChild("AreaMenu").GetComponent<TrainingAreaWindow>();
		trainingGrid = gameObject.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
		posTween = gameObject.GetComponent<TweenPosition>();
	}

	public void setInfo(TrainingData areaInfo)
	{
		trainingArea.setInfo(areaInfo);
		if(trainingMenuList.Count > 0)
		{
			foreach(TrainingMenu menu in trainingMenuList)
			{
				// Detached before Destroy, which takes effect only at the end of the frame, so the
				// grid repositions without the old entries.
				menu.transform.parent = null;
				Destroy(menu.gameObject);
			}
			trainingMenuList.Clear();
		}
		int index = 0;
		TrainingMgr manager = GameObject.Find("TrainingMgr").GetComponent<TrainingMgr>();
		manager.menuRewardBtnList.Clear();
		foreach(TrainingData.TrainingMenuInfo menuInfo in areaInfo.trainingList.Values)
		{
			TrainingMenu menu = TrainingMenu.createInstance(trainingGrid.transform);
			menu.setInfo(menuInfo);
			UIButton button = menu.transform.FindChild("BG").GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(manager,"tapTrainingMenu"));
			EventDelegate.Parameter obj = button.onClick[0].parameters[0];
			obj.obj = menu;
			// The manager's reward button list is rebuilt here: the BG button joins it for memory
			// rewards, and the reward sprite button for item rewards.
			if(menuInfo.rewardType == TrainingDef.RewardType.MEMORY)
			{
				manager.menuRewardBtnList.Add(button);
			}
			button = menu.transform.FindChild("RewardSprite").GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(manager,"tapTrainingReward"));
			obj = button.onClick[0].parameters[0];
			obj.obj = menu;
			if(menuInfo.rewardType == TrainingDef.RewardType.ITEM)
			{
				manager.menuRewardBtnList.Add(button);
			}
			
			// Entries with an index above progressNow are hidden, so with progressNow 2 only the
			// first three menus show.
			if(index > areaInfo.progressNow){//是後半
				menu.gameObject.SetActive(false);
			}
			index++;
			trainingMenuList.Add(menu);
		}
		trainingGrid.Reposition();
	}
}
