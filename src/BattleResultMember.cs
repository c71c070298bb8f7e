/*
 * Lays out the member icons on the result screen, then reveals the set MVP badges one after
 * another. setMemberListData clones an icon into each slot under MemberList and records which icon
 * holds each set's MVP. When the last slot's tween ends, startProbMvp1 through startProbMvp5 run
 * as a chain, each one started when the previous badge's tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultMember : MonoBehaviour {

	/// <summary>
	/// Maps each set to the icon of its MVP. It is never cleared, and Add rejects a set key that is
	/// already present, so setMemberListData is meant to run once per instance.
	/// </summary>
	private Dictionary<BattleDef.SetType, BattleResultCharaIcon> mvpProbList = new Dictionary<BattleDef.SetType, BattleResultCharaIcon>();
	public void setMemberListData(Dictionary<BattleDef.ActionType, int> actionPercentList, Dictionary<BattleDef.StandCharaPosType, Character> memberList, Dictionary<BattleDef.SetType,CharaData> mvpCharaList)
	{
		var parentTrans = gameObject.transform.FindChild("MemberList").gameObject.transform;
		int index = 0;
		// One hidden template is loaded from the prefab and then cloned into each slot, so the
		// prefab is loaded only once.
		var dummy = BattleResultCharaIcon.createInstance(transform);
		dummy.gameObject.SetActive(false);
		for(int ri = 0; ri < parentTrans.childCount; ri ++)
		{
			var obj = parentTrans.GetChild(index);
			var instans = BattleResultCharaIcon.copyInstance(obj, dummy);
			// Slot i is filled from memberList at position i, so memberList needs an entry for
			// every slot index.
			instans.setData(memberList[(BattleDef.StandCharaPosType)ri]);

			foreach(KeyValuePair<BattleDef.SetType, CharaData> pair in mvpCharaList)
			{
				// BattleResult gives each set's MVP to a member who was not MVP of an earlier set,
				// so a member matches one set at most.
				if(pair.Value.userCharaId == memberList[(BattleDef.StandCharaPosType)ri].charaData.userCharaId)
				{
					mvpProbList.Add(pair.Key, instans);
					break;
				}
			}
			index ++;
			// Only the last slot's tween starts the MVP chain, and only when at least one MVP
			// matched.
			if(index == parentTrans.childCount)
			{
				if(mvpProbList.Count > 0)
				{
					EventDelegate.Add(obj.GetComponent<TweenScale>().onFinished, startProbMvp1);
				}
			}
		}
	}

	/// <summary>
	/// The chain stops at the first missing set. With MVPs for FIRST and SECOND only, step 3 finds
	/// no THIRD and goes no further; with no FIRST, no badge is shown at all.
	/// </summary>
	private void startProbMvp1()
	{
		var set = BattleDef.SetType.FIRST;
		if(mvpProbList.ContainsKey(set))
		{
			mvpProbList[set].setMVPEnable(true, set, startProbMvp2);
		}
	}

	private void startProbMvp2()
	{
		var set = BattleDef.SetType.SECOND;
		if(mvpProbList.ContainsKey(set))
		{
			mvpProbList[set].setMVPEnable(true, set, startProbMvp3);
		}
	}

	private void startProbMvp3()
	{
		var set = BattleDef.SetType.THIRD;
		if(mvpProbList.ContainsKey(set))
		{
			mvpProbList[set].setMVPEnable(true, set, startProbMvp4);
		}
	}

	private void startProbMvp4()
	{
		var set = BattleDef.SetType.FOURTH;
		if(mvpProbList.ContainsKey(set))
		{
			mvpProbList[set].setMVPEnable(true, set, startProbMvp5);
		}
	}

	private void startProbMvp5()
	{
		var set = BattleDef.SetType.FIFTH;
		if(mvpProbList.ContainsKey(set))
		{
			mvpProbList[set].setMVPEnable(true, set);
		}
	}
}
