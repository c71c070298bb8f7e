/*
 * Base for automatic team builders: init stores the team, the icon map and a private copy of the
 * candidate list, and subclasses override organize and sort to reorder that copy and write member
 * IDs into the team. The three comparisons give descending order for List.Sort.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoTeam
{
	protected Team teamInfo = null;
	protected Dictionary<BattleDef.StandCharaPosType, CharacterIcon> teamIconList = null;
	protected List<CharacterIcon> charaList = new List<CharacterIcon>();
	protected System.Comparison<CharacterIcon> Compare = null;

	public void init(Team team, Dictionary<BattleDef.StandCharaPosType, CharacterIcon> teamIcon, List<CharacterIcon> charas)
	{
		teamInfo = team;
		teamIconList = teamIcon;
		// Copying the list lets subclasses sort it without reordering the caller's list.
		charaList = new List<CharacterIcon>(charas);
	}

	public Team getTeamInfo()
	{
		return teamInfo;
	}

	public virtual void organize()
	{
	}

	protected int sortCompareAttack(CharacterIcon a, CharacterIcon b)
	{
		// Ranks by spike plus serve, highest first: if a totals 100 and b totals 120, this returns
		// 20, so b sorts ahead.
		return (int)(b.charaData.totalStatus.getSpikeStatus() + b.charaData.totalStatus.getServeStatus() - (a.charaData.totalStatus.getSpikeStatus() + a.charaData.totalStatus.getServeStatus()));
	}

	protected int sortCompareDeffence(CharacterIcon a, CharacterIcon b)
	{
		// Same pattern with block plus receive; sortCompareTotal compares totalPower directly.
		return (int)(b.charaData.totalStatus.getBlockStatus() + b.charaData.totalStatus.getReceiveStatus() - (a.charaData.totalStatus.getBlockStatus() + a.charaData.totalStatus.getReceiveStatus()));
	}

	protected int sortCompareTotal(CharacterIcon a, CharacterIcon b)
	{
		return b.charaData.totalStatus.totalPower - a.charaData.totalStatus.totalPower;
	}

	protected virtual void sort()
	{
	}
}
