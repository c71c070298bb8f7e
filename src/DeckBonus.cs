/*
 * Finds which deck bonuses each team qualifies for, then on each action picks at most one of them
 * at random. setDeckBonusList must run first. It gathers each team's distinct master character IDs
 * and passes them, with the team, to seachDeckBonus. That method copies each qualifying master
 * bonus, stamps the copy with the bonds average of the members involved and files it by main skill
 * action. getDeckBonusData then filters that team's list by the acting character, line-up
 * positions and an optional sub character, rolls each survivor's chance and returns one winner or
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeckBonus : MonoBehaviour
{
	/// <summary>
	/// Bonuses the player's team qualified for, keyed by main skill action; this stays empty until
	/// setDeckBonusList runs, so getDeckBonusData returns null before then.
	/// </summary>
	private Dictionary<BattleDef.ActionType, List<DeckBonusData>> deckBonusListMyTeam = new Dictionary<BattleDef.ActionType, List<DeckBonusData>>();

	/// <summary>
	/// Same as the my-team map but for the enemy team; getDeckBonusData reads it only for
	/// ENEMY_TEAM.
	/// </summary>
	private Dictionary<BattleDef.ActionType, List<DeckBonusData>> deckBonusListEnemyTeam = new Dictionary<BattleDef.ActionType, List<DeckBonusData>>();

	/// <summary>
	/// One hidden cut-in per school ID, created the first time a bonus of that school qualifies; it
	/// is never cleared, so later setDeckBonusList calls reuse the entries for schools already
	/// seen.
	/// </summary>
	private Dictionary<int, DeckBonusSchoolCutIn> dummySchoolCutIn = new Dictionary<int, DeckBonusSchoolCutIn>();

	public void setDeckBonusList()
	{
		// Master IDs of non-null members, excluding 0; seachDeckBonus uses them to tell whether a
		// sub character is in the deck.
		Dictionary<int, bool> masterIds = new Dictionary<int, bool>();
		foreach (Character member in BattleMgr.myTeam.members.Values)
		{
			if (!(member == null) && member.charaData.masterCharaId != 0)
			{
				masterIds.Add(member.charaData.masterCharaId, true);
			}
		}
		deckBonusListMyTeam = seachDeckBonus(masterIds, BattleMgr.myTeam);
		// The same dictionary is reused for the enemy team, so it must be emptied first or my-team
		// IDs would count as enemy deck members.
		masterIds.Clear();
		foreach (Character member in BattleMgr.enemyTeam.members.Values)
		{
			// Duplicate master IDs are skipped here, so two enemy members with the same ID leave a
			// single entry.
			if (!(member == null) && member.charaData.masterCharaId != 0 && !masterIds.ContainsKey(member.charaData.masterCharaId))
			{
				masterIds.Add(member.charaData.masterCharaId, true);
			}
		}
		deckBonusListEnemyTeam = seachDeckBonus(masterIds, BattleMgr.enemyTeam);
	}

	public DeckBonusData getDeckBonusData(BattleDef.TeamType teamType, BattleDef.ActionType mainAction, CharaData mainCharaData, CharaData subCharaData = null)
	{
		List<DeckBonusData> candidates = new List<DeckBonusData>();
		DeckBonusData result = null;
		// Any team type other than ENEMY_TEAM reads my team's members and bonus list.
		Team team = BattleMgr.myTeam;
		Dictionary<BattleDef.ActionType, List<DeckBonusData>> bonusLists = deckBonusListMyTeam;
		if (teamType == BattleDef.TeamType.ENEMY_TEAM)
		{
			bonusLists = deckBonusListEnemyTeam;
		}
		if (teamType == BattleDef.TeamType.ENEMY_TEAM)
		{
			team = BattleMgr.enemyTeam;
		}
		// No bonus is filed under this action, so none can fire and the result is null.
		if (!bonusLists.ContainsKey(mainAction))
		{
			return result;
		}
		Dictionary<int, bool> lineUpIds = new Dictionary<int, bool>();
		foreach (DeckBonusData item in bonusLists[mainAction])
		{
			DeckBonusData deckData = item;
			// For non-BLOCK actions a character bonus applies only when the acting character is
			// its main character; BLOCK bonuses pass here and are checked against the blocker
			// after the line-up scan.
			if (mainAction != BattleDef.ActionType.BLOCK && deckData.mainCharaID != mainCharaData.masterCharaId && deckData.mainCharaID != 0)
			{
				continue;
			}
			// A school bonus (mainCharaID 0) needs the acting character to belong to the bonus
			// school.
			if (deckData.mainCharaID == 0 && mainCharaData.schoolType != deckData.schoolID)
			{
				continue;
			}
			// The line-up is rebuilt for every bonus because its position rule and school filter
			// differ.
			lineUpIds.Clear();
			bool holdsNeededMemory = false;
			foreach (Character member in team.members.Values)
			{
				// Outside BLOCK, members with master ID 0 never enter the line-up; school bonuses
				// also drop members of other schools.
				if (mainAction != BattleDef.ActionType.BLOCK && member.charaData.masterCharaId == 0)
				{
					continue;
				}
				if (deckData.mainCharaID == 0 && member.charaData.schoolType != deckData.schoolID)
				{
					continue;
				}
				switch (deckData.subPosType)
				{
				// COURT: forward and back-row members form the line-up. The same pass sets
				// holdsNeededMemory when an off-bench member that is the main, a sub, or any
				// school member holds a memory whose master memory ID is a key of NeedMemoryIds.
				case DeckBonusData.PosJudgeType.COURT:
					if (Character.getStandPosType(member.charaData.nowStandPos) != BattleDef.CharaPosType.BENCH && member.charaData.MemoryIDList.Any((int id) => deckData.NeedMemoryIds.Keys.Contains(AppMgr.memoryDataList[id].masterMemoryID)) && (member.charaData.masterCharaId == deckData.mainCharaID || deckData.subCharaIDList.Contains(member.charaData.masterCharaId) || deckData.mainCharaID == 0))
					{
						holdsNeededMemory = true;
					}
					if (Character.getStandPosType(member.charaData.nowStandPos) == BattleDef.CharaPosType.FORWARD || Character.getStandPosType(member.charaData.nowStandPos) == BattleDef.CharaPosType.BACKWARD)
					{
						if (mainAction == BattleDef.ActionType.BLOCK && Character.getStandPosType(member.charaData.nowStandPos) == BattleDef.CharaPosType.BACKWARD)
						{
							// This break leaves the switch, so back-row members are not added for
							// a block.
							break;
						}
						lineUpIds.Add(member.charaData.masterCharaId, true);
					}
					break;
				// BENCH: bench and libero members form the line-up.
				case DeckBonusData.PosJudgeType.BENCH:
					if (Character.getStandPosType(member.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH || Character.getStandPosType(member.charaData.nowStandPos) == BattleDef.CharaPosType.LIBERO)
					{
						lineUpIds.Add(member.charaData.masterCharaId, true);
					}
					break;
				case DeckBonusData.PosJudgeType.SUPPORT:
					if (Character.getStandPosType(member.charaData.nowStandPos) == BattleDef.CharaPosType.SUPPORT)
					{
						lineUpIds.Add(member.charaData.masterCharaId, true);
					}
					break;
				}
			}
			// This writes onto the stored list entry, so the value stays until this bonus is
			// evaluated again.
			deckData.isEquipment = holdsNeededMemory;
			bool matched = false;
			// Character bonus: every non-zero sub ID must be in the line-up, and the first missing
			// one stops the scan with matched false; a list with no non-zero sub ID leaves matched
			// false.
			if (deckData.mainCharaID != 0)
			{
				foreach (int subCharaID in deckData.subCharaIDList)
				{
					if (subCharaID != 0)
					{
						matched = lineUpIds.ContainsKey(subCharaID);
						// A blocker that is itself the sub counts as present even when it is not
						// in the line-up.
						if (mainAction == BattleDef.ActionType.BLOCK && !matched && subCharaID == mainCharaData.masterCharaId)
						{
							matched = true;
						}
						if (!matched)
						{
							break;
						}
					}
				}
				// For a block, the acting character must be the main, or a sub whose main is in
				// the line-up. Example: main A, subs [B], and B blocks; the sub loop passes by the
				// rule above, then A must be in lineUpIds.
				if (matched && mainAction == BattleDef.ActionType.BLOCK)
				{
					matched = deckData.mainCharaID == mainCharaData.masterCharaId;
					if (!matched && deckData.subCharaIDList.Contains(mainCharaData.masterCharaId))
					{
						matched = lineUpIds.ContainsKey(deckData.mainCharaID);
					}
				}
			}
			else
			{
				// School bonus: this matches when the acting character holds a memory whose skill
				// action is the current action; a block also needs at least two line-up members.
				foreach (int memoryID in mainCharaData.MemoryIDList)
				{
					MemoryData memoryData = AppMgr.memoryDataList[memoryID];
					if (mainAction == memoryData.skillData.actionType && (mainAction != BattleDef.ActionType.BLOCK || lineUpIds.Count >= 2))
					{
						matched = true;
					}
				}
			}
			// When a sub character is given and the bonus's sub action is RECEIVE, TOSS or SPIKE,
			// the match is redone against that character. A character bonus needs it in
			// subCharaIDList; a school bonus needs it in the school and holding a memory of the
			// sub action.
			if (subCharaData != null && matched && (deckData.subSkillActionType == BattleDef.ActionType.RECEIVE || deckData.subSkillActionType == BattleDef.ActionType.TOSS || deckData.subSkillActionType == BattleDef.ActionType.SPIKE))
			{
				matched = false;
				if (deckData.mainCharaID != 0)
				{
					foreach (int subCharaID2 in deckData.subCharaIDList)
					{
						if (subCharaData.masterCharaId == subCharaID2)
						{
							matched = true;
							break;
						}
					}
				}
				else if (deckData.mainCharaID == 0 && subCharaData.schoolType == deckData.schoolID)
				{
					foreach (int memoryID2 in subCharaData.MemoryIDList)
					{
						MemoryData memoryData2 = AppMgr.memoryDataList[memoryID2];
						if (deckData.subSkillActionType == memoryData2.skillData.actionType)
						{
							matched = true;
						}
					}
				}
			}
			if (matched)
			{
				// The chance in percent is minRate + nowBondsAverage * valueRate, capped at
				// maxRate, and the bonus drops out when the roll exceeds it. Example: 10 + 50 *
				// 0.5 = 35, capped at 30, so a roll from 0 to 30 keeps it.
				if (Random.Range(0f, 100f) > Mathf.Min(deckData.minRate + deckData.nowBondsAverage * deckData.valueRate, deckData.maxRate))
				{
					continue;
				}
				candidates.Add(deckData);
			}
		}
		if (candidates.Count > 0)
		{
			// The int overload of Random.Range excludes its upper bound, so each survivor is
			// equally likely to be picked.
			result = candidates[Random.Range(0, candidates.Count)];
		}
		return result;
	}

	/// <summary>
	/// デッキボーナスを検索して登録する
	/// </summary>
	/// <param name="IDList">デッキにいるキャラ</param>
	/// <param name="team">対象チーム</param>
	/// <returns>メインアクションごとのデッキボーナスのリスト</returns>
	private Dictionary<BattleDef.ActionType, List<DeckBonusData>> seachDeckBonus(Dictionary<int, bool> IDList, Team team)
	{
		Dictionary<BattleDef.ActionType, List<DeckBonusData>> result = new Dictionary<BattleDef.ActionType, List<DeckBonusData>>();
		foreach (DeckBonusData deckBonusData in AppMgr.deckBonusList)
		{
			// flag holds whether the current stage passed. dictionary2 collects the userCharaIds
			// of the members taking part, which are later averaged for bonds. mainActions records
			// which of the two skill actions the main school member supplied.
			bool flag = false;
			Dictionary<int, bool> dictionary2 = new Dictionary<int, bool>();
			List<BattleDef.ActionType> mainActions = new List<BattleDef.ActionType>();
			int schoolMatches = 0;
			deckBonusData.isEquipment = false;
			// Stage one finds the main participant. A member with the bonus's master ID passes if
			// one of its skills has the main action, and it ends the scan. For a school bonus, the
			// first school member whose memories carry the main or sub action ends the scan, and
			// every school member checked is recorded.
			foreach (Character member in team.members.Values)
			{
				if (member.charaData.masterCharaId == deckBonusData.mainCharaID)
				{
					flag = false;
					foreach (Skill skill in member.skillList)
					{
						if (skill.actionType == deckBonusData.mainSkillActionType)
						{
							flag = true;
						}
					}
					dictionary2.Add(member.charaData.userCharaId, true);
					break;
				}
				if (deckBonusData.mainCharaID == 0)
				{
					if (member.charaData.schoolType != deckBonusData.schoolID)
					{
						continue;
					}
					flag = false;
					foreach (int memoryID in member.charaData.MemoryIDList)
					{
						MemoryData memoryData = AppMgr.memoryDataList[memoryID];
						if (memoryData.skillData.actionType == deckBonusData.mainSkillActionType || memoryData.skillData.actionType == deckBonusData.subSkillActionType)
						{
							mainActions.Add(memoryData.skillData.actionType);
							flag = true;
						}
					}
					dictionary2.Add(member.charaData.userCharaId, true);
					if (flag)
					{
						break;
					}
				}
			}
			// With no qualifying main participant, the bonus is dropped.
			if (!flag)
			{
				continue;
			}
			// Stage two checks each sub slot. Zero slots are skipped on character bonuses; on
			// school bonuses they stand for any other school member. The first slot that fails
			// ends the loop with flag false.
			foreach (int subCharaID in deckBonusData.subCharaIDList)
			{
				if (subCharaID == 0 && deckBonusData.mainCharaID != 0)
				{
					continue;
				}
				// flag starts from deck membership, and a matching member found below overwrites
				// it.
				flag = IDList.ContainsKey(subCharaID);
				foreach (Character member in team.members.Values)
				{
					if (member.charaData.masterCharaId == 0)
					{
						continue;
					}
					if (member.charaData.masterCharaId == subCharaID)
					{
						// The sub passes if one of its skills has the sub action, or if the
						// bonus's sub action is NONE.
						flag = false;
						foreach (Skill skill2 in member.skillList)
						{
							if (deckBonusData.subSkillActionType == BattleDef.ActionType.NONE || skill2.actionType == deckBonusData.subSkillActionType)
							{
								flag = true;
							}
						}
						dictionary2.Add(member.charaData.userCharaId, true);
						break;
					}
					if (subCharaID != 0)
					{
						continue;
					}
					flag = false;
					// Members already recorded, such as the main school member, are not counted
					// again.
					if (member.charaData.schoolType != deckBonusData.schoolID || dictionary2.ContainsKey(member.charaData.userCharaId))
					{
						continue;
					}
					foreach (int memoryID2 in member.charaData.MemoryIDList)
					{
						MemoryData memoryData2 = AppMgr.memoryDataList[memoryID2];
						if (memoryData2.skillData.actionType == deckBonusData.mainSkillActionType || memoryData2.skillData.actionType == deckBonusData.subSkillActionType)
						{
							// A memory counts only if the main member did not already supply its
							// action, unless the main member supplied both actions; each counting
							// memory adds one to schoolMatches.
							if (!mainActions.Contains(memoryData2.skillData.actionType) || (mainActions.Contains(deckBonusData.mainSkillActionType) && mainActions.Contains(deckBonusData.subSkillActionType)))
							{
								flag = true;
								schoolMatches++;
							}
						}
						else if (deckBonusData.subSkillActionType == BattleDef.ActionType.NONE)
						{
							flag = true;
							schoolMatches++;
						}
					}
					dictionary2.Add(member.charaData.userCharaId, true);
					// When every NeedMemoryIds key is 0, or there are no keys, the first
					// qualifying school member ends the scan; otherwise later school members are
					// recorded too.
					if (flag && deckBonusData.NeedMemoryIds.Keys.All((int d) => d == 0))
					{
						break;
					}
				}
				if (!flag)
				{
					break;
				}
			}
			// A school bonus passes if any member matched (schoolMatches > 0), even when the last sub
			// slot did not.
			if (flag || schoolMatches > 0)
			{
				// Setting nowBondsAverage on this new object leaves the master entry in
				// AppMgr.deckBonusList unchanged.
				DeckBonusData deckBonusData2 = new DeckBonusData(deckBonusData);
				deckBonusData2.nowBondsAverage = team.averageBonds(dictionary2);
				if (!result.ContainsKey(deckBonusData.mainSkillActionType) || result[deckBonusData.mainSkillActionType] == null)
				{
					result[deckBonusData.mainSkillActionType] = new List<DeckBonusData>();
				}
				result[deckBonusData.mainSkillActionType].Add(deckBonusData2);
				// The cut-in is made once per school, hidden, under this component, using the
				// bonusID of the first bonus that qualified for that school.
				if (!dummySchoolCutIn.ContainsKey(deckBonusData2.schoolID))
				{
					DeckBonusSchoolCutIn deckBonusSchoolCutIn = DeckBonusSchoolCutIn.createInstance(base.transform, deckBonusData2.bonusID, deckBonusData2.schoolID);
					deckBonusSchoolCutIn.gameObject.SetActive(value: false);
					dummySchoolCutIn.Add(deckBonusData2.schoolID, deckBonusSchoolCutIn);
				}
			}
		}
		return result;
	}

	public DeckBonusSchoolCutIn getDummySchoolCutIn(int schoolID)
	{
		// Throws KeyNotFoundException unless a bonus of this school qualified in some
		// setDeckBonusList call.
		return dummySchoolCutIn[schoolID];
	}
}
