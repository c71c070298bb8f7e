/*
 * Fills a team for attack. Candidates are ranked by spike plus serve, the leader and
 * support-position characters are set aside, and the best libero is picked by total power. The
 * next six candidates go to the court and three go to the bench, then support members are picked
 * by total power. The resulting IDs are written into the team's member map, keeping any slot the
 * leader holds, and finally each icon in the icon map is refreshed from that map.
 */
using UnityEngine;
using System.Collections.Generic;
using static BattleDef;

public class AutoTeamAttack : AutoTeam
{
	/// <summary>
	/// Court fill order. The integer value of the running position is used as the index into this
	/// list, so indices 0 to 5 are court slots and index 6 is LIBERO.
	/// </summary>
	List<StandCharaPosType> positionList = new List<StandCharaPosType>()
	{
		StandCharaPosType.POSITION4,
		StandCharaPosType.POSITION3,
		StandCharaPosType.POSITION2,
		StandCharaPosType.POSITION5,
		StandCharaPosType.POSITION6,
		StandCharaPosType.POSITION1,
		StandCharaPosType.LIBERO,
	};

	public override void organize()
	{
		// sort must run first because memberSelect takes players in the list's current order.
		sort();
		memberSelect();
	}

	protected override void sort()
	{
		Compare = sortCompareAttack;
		charaList.Sort(Compare);
	}

	private void memberSelect()
	{
		List<CharaData> positionCharaList = new List<CharaData>();
		CharacterIcon liberoChara = null;
		List<CharaData> benchCharaList = new List<CharaData>();
		List<CharaData> supportCharaList = new List<CharaData>();

		foreach(CharacterIcon chara in charaList)
		{
			// The leader keeps their current slot, and support-position characters are handled in
			// the second pass.
			if (chara.charaData.userCharaId == teamInfo.leaderCharaID) continue;
			if (chara.charaData.position == CharaPos.SP) continue;
			if(chara.charaData.position == CharaPos.Li)
			{
				if(liberoChara == null)
				{
					liberoChara = chara;
				}
				else
				{
					// A later libero replaces the kept one only with strictly higher total power,
					// so on a tie the earlier, higher-attack one stays.
					if(liberoChara.charaData.totalStatus.totalPower < chara.charaData.totalStatus.totalPower)
					{
						liberoChara = chara;
					}
				}
				continue;
			}

			// Ranked players beyond the first nine are left out.
			if(positionCharaList.Count < 6)
			{
				positionCharaList.Add(chara.charaData);
				continue;
			}
			else if(benchCharaList.Count < 3)
			{
				benchCharaList.Add(chara.charaData);
				continue;
			}
		}

		Compare = sortCompareTotal;
		// Re-sorting by total power puts the strongest supports first, capped by the user's
		// unlocked support count.
		charaList.Sort(Compare);
		foreach(CharacterIcon chara in charaList)
		{
			if(chara.charaData.position == CharaPos.SP && chara.charaData.userCharaId != teamInfo.leaderCharaID)
			{
				if(supportCharaList.Count < AppMgr.userData.supportUnLockCount)
				{
					supportCharaList.Add(chara.charaData);
				}
			}
		}

		//6人に足らない場合はエンプティでうめる
		if(positionCharaList.Count < 6)
		{
			// Padding fixes the list sizes at 6, 3 and 3 for the placement loops below.
			for (int i = positionCharaList.Count; i < 6; i++)
			{
				positionCharaList.Add(new CharaData());
			}
		}
		//3人に足らない場合はエンプティでうめる
		if (benchCharaList.Count < 3)
		{
			for (int i = benchCharaList.Count; i < 3; i++)
			{
				benchCharaList.Add(new CharaData());
			}
		}
		//3人に足らない場合はエンプティでうめる
		if (supportCharaList.Count < 3)
		{
			for (int i = supportCharaList.Count; i < 3; i++)
			{
				supportCharaList.Add(new CharaData());
			}
		}
		//コート内へ編成
		int count = 0;
		StandCharaPosType nowPos = StandCharaPosType.POSITION1;
		foreach (CharaData character in positionCharaList)
		{
			// Padded empties are written too, so court slots past the real players are cleared.
			// A slot held by the leader is stepped over, which can push the sixth player off the
			// court.
			if (teamInfo.memberIDList[positionList[((int)nowPos)]] == teamInfo.leaderCharaID)
			{
				nowPos++;
			}
			// Reached when the leader's court slot pushed the sixth player out. That player takes
			// the first bench entry whose userCharaId is 0, with count counting the occupied
			// entries before it.
			if((int)nowPos >= 6)
			{
				foreach (CharaData bench in benchCharaList)
				{
					if (bench.userCharaId != 0) count++;
					else
					{
						benchCharaList[count] = character;
						break;
					}
				}
				break;
			}
			teamInfo.memberIDList[positionList[((int)nowPos)]] = character.userCharaId;
			nowPos++;
		}
		//リベロの編成
		if(liberoChara != null)
		{
			if(liberoChara.charaData.userCharaId != teamInfo.leaderCharaID)
			{
				// The libero slot is overwritten only when the leader isn't in it; if no libero
				// was found, it keeps its previous ID.
				if (teamInfo.memberIDList[StandCharaPosType.LIBERO] != teamInfo.leaderCharaID)
				{
					teamInfo.memberIDList[StandCharaPosType.LIBERO] = liberoChara.charaData.userCharaId;
				}
			}
		}
		//ベンチへ編成
		nowPos = StandCharaPosType.BENCH1;
		foreach (CharaData character in benchCharaList)
		{
			if (teamInfo.memberIDList[nowPos] == teamInfo.leaderCharaID)
			{
				nowPos++;
			}
			// Bench slots are the positions from BENCH1 up to SUPPORT1; skipping the leader can
			// reach SUPPORT1 early and drop the last bench entry.
			if (nowPos == StandCharaPosType.SUPPORT1) break;
			teamInfo.memberIDList[nowPos] = character.userCharaId;
			nowPos++;
		}
		//サポートメンバーへ編成
		nowPos = StandCharaPosType.SUPPORT1;
		foreach(CharaData character in supportCharaList)
		{
			// Checked both before and after the leader skip, so writes stay within SUPPORT1 plus
			// TEAM_MAX_SUPPORT slots.
			if (nowPos >= StandCharaPosType.SUPPORT1 + TeamOrganizeDef.TEAM_MAX_SUPPORT) break;
			if(teamInfo.memberIDList[nowPos] == teamInfo.leaderCharaID)
			{
				nowPos++;
			}
			if (nowPos >= StandCharaPosType.SUPPORT1 + TeamOrganizeDef.TEAM_MAX_SUPPORT) break;
			teamInfo.memberIDList[nowPos] = character.userCharaId;
			nowPos++;
		}
		//編成したチームを組み込む
		nowPos = StandCharaPosType.POSITION1;
		// Icons are paired with consecutive positions from POSITION1 in the dictionary's
		// enumeration order. An ID of 0 gives a fresh CharaData; other IDs are read from
		// AppMgr.charaDataList.
		foreach (CharacterIcon chara in teamIconList.Values)
		{
			CharaData  data = new CharaData();
			if(teamInfo.memberIDList[nowPos] != 0)
			{
				data = AppMgr.charaDataList[teamInfo.memberIDList[nowPos]];
			}
			chara.changeCharaInfo(data);
			chara.charaData.nowStandPos = nowPos;
			chara.charaData.teamClass = TeamOrganizeMgr.getTeamClass(chara.charaData.nowStandPos);
			nowPos++;
		}
	}
}
