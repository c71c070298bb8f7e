/*
 * Raid reward tables for one event: its total points, reward and point-reward lists, and memory
 * bonuses keyed by int.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidRewardData : EventData
{
	public int eventId;
	public int totalPoint;

	public List<RaidDef.RaidRewardData> rewardList = new List<RaidDef.RaidRewardData>();
	public List<RaidDef.RaidPointRewardData> pointRewardList = new List<RaidDef.RaidPointRewardData>();

	public Dictionary<int, TrainingDef.EventSpecialUPData> memorySpecialUPList = new Dictionary<int, TrainingDef.EventSpecialUPData>();
}
