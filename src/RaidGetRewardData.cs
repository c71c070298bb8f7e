/*
 * Reward results from a raid, carried as EventData: drop rewards, stack point rewards, the main
 * reward info and memory bonuses keyed by int.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidGetRewardData : EventData
{
	public List<RaidDef.GetDropRewardInfo> getDropRewardInfo = new List<RaidDef.GetDropRewardInfo>();
	public List<RaidDef.GetRewardInfoStackPoint> getStackRewardInfo = new List<RaidDef.GetRewardInfoStackPoint>();
	public RaidDef.GetRewardInfo getRewardInfo = new RaidDef.GetRewardInfo();
	public Dictionary<int, TrainingDef.EventSpecialUPData> memorySpecialUPList = new Dictionary<int, TrainingDef.EventSpecialUPData>();
}
