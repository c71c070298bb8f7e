/*
 * Holds a training area's progress and rewards plus its training menus keyed by int; each menu
 * computes its AP cost from the active event and campaign.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingData
{
	public struct TrainingMenuInfo
	{
		public int				 	trainingID;
		public string 				trainingName;
		public int 				 	progressMax;
		public int					progressNow;
		public int					cost;
		public int					rewardItemID;
		public string				rewardName;
		public int 				 	rewardValue;
		public TrainingDef.RewardType rewardType;
		public TrainingDef.TrainingMenuType trainingType;
		public MemoryData			rewardMemoryData;
		public bool					isClear;
		public bool					isNew;
		public int					unLockPoint;
		public int					battleBGMID;
		public string               charaExpBonusText;
		public Dictionary<int,CharaExpData> charaExpBonusList;

		/// <summary>
		/// With an event selected, the base cost is returned unchanged; otherwise an active AP
		/// campaign scales it and rounds down, so cost 15 at rate 0.5 gives 7.
		/// </summary>
		public int getCostAp(){
			if ( AppMgr.nowSelectedEventId != 0 ) {
				return cost;
			}
			int ap = cost;
			SurfDef.CampaignData wkData = AppMgr.getNowCampaignAP();
			if ( wkData != null ) {
				ap = Mathf.FloorToInt( ap * wkData.normalTrainingApRate );
			}
			return ap;
		}


		/// <summary>
		/// Carries a rate for each entry of charaExpBonusList.
		/// </summary>
		public struct CharaExpData {
			public float rate;
		}
	}

	public int				 	trainingID;
	public int				 	areaID;
	public int				 	fieldID;

	public string				areaName;
	public int				 	progressMax;
	public int				 	progressNow;
	public int				 	rewardItemID;
	public string				rewardName;
	public TrainingDef.RewardType rewardType;
	public int				 	rewardValue;
	public bool					isClear;
	public MemoryData			rewardMemoryData = new MemoryData();


	public Dictionary<int, TrainingMenuInfo> trainingList = new Dictionary<int, TrainingMenuInfo>();
}
