/*
 * Builds a balanced lineup by re-sorting the roster for each pass. The three best field players by
 * attack take court slots walking the enum down from POSITION4. The next three by defence who were
 * not picked as attackers take POSITION1, POSITION6 and POSITION5. A leader already on a court
 * slot keeps it, and every pass skips the leader. Remaining players, ranked by total power, then
 * fill the libero, bench and support entries of teamInfo.memberIDList. Finally each icon in
 * teamIconList is reloaded from that list in position order.
 */
using System.Collections.Generic;

public class AutoTeamBalance : AutoTeam {

	public AutoTeamBalance() : base() {
	}

	/// <summary>
	/// organize runs the base-class pair: sort leaves charaList in attack order, and memberSelect
	/// re-sorts it before each of its passes.
	/// </summary>
	public override void organize() {
		sort();
		memberSelect();
	}

	protected override void sort() {
		Compare = sortCompareAttack;
		charaList.Sort( Compare );
	}

	/// <summary>
	/// Leader, SP and Li characters are kept out of the attack and defence picks; SP and Li are
	/// handled in the later total-power pass.
	/// </summary>
	private void memberSelect() {
		List<CharaData> attackCharas	= new List<CharaData>();
		List<CharaData> defenseCharas	= new List<CharaData>();
		CharacterIcon liberoChara		= null;
		List<CharaData> loseCharas		= new List<CharaData>();
		List<CharaData> supports		= new List<CharaData>();

		// Attack pass: the first three eligible characters in attack order become attackers, and
		// the break ends the scan once three are held.
		Compare = sortCompareAttack;
		charaList.Sort( Compare ); foreach( CharacterIcon chara in charaList ) {

			if( chara.charaData.userCharaId == teamInfo.leaderCharaID ) {
				continue;
			}

			if( chara.charaData.position == BattleDef.CharaPos.SP ) {
				continue;
			} else if( chara.charaData.position == BattleDef.CharaPos.Li ) {
				continue;
			}
			if( attackCharas.Count >= 3 ) break;
			attackCharas.Add( chara.charaData );
		}

		// Defence pass: anyone already picked as an attacker is skipped, so the two groups never
		// share a character; if fewer than three eligible remain, the list stays short until it is
		// padded below.
		Compare = sortCompareDeffence;
		charaList.Sort( Compare ); foreach( CharacterIcon chara in charaList ) {

			if( chara.charaData.userCharaId == teamInfo.leaderCharaID ) {
				continue;
			}

			if( chara.charaData.position == BattleDef.CharaPos.SP ) {
				continue;
			} else if( chara.charaData.position == BattleDef.CharaPos.Li ) {
				continue;
			}

			if( defenseCharas.Count >= 3 ) break;
			if( chara.charaData.position == BattleDef.CharaPos.SP ) {
				continue;
			} else if( chara.charaData.position == BattleDef.CharaPos.Li ) {
				continue;
			}

			bool isCnt = false;
			foreach( CharaData pattern in attackCharas ) {
				if( pattern.userCharaId == chara.charaData.userCharaId ) {
					isCnt = true;
					break;
				}
			}
			if( isCnt == true ) continue;
			defenseCharas.Add( chara.charaData );
		}

		// バランス型攻めのキャラが3人以下？
		if( attackCharas.Count < 3 ) {
			// Padding gives each group exactly three entries for the placement loops that follow.
			for( int cnt = attackCharas.Count; cnt < 3; cnt ++ ) {
				attackCharas.Add( new CharaData() );
			}
		}

		// バランス型守りのキャラが3人以下？
		if( defenseCharas.Count < 3 ) {
			for( int cnt = defenseCharas.Count; cnt < 3; cnt ++ ) {
				defenseCharas.Add( new CharaData() );
			}
		}

		Dictionary<BattleDef.StandCharaPosType, CharaData> members = new Dictionary<BattleDef.StandCharaPosType, CharaData>();
		CharaData liberoData = new CharaData();

		// リーダーを追加
		foreach( KeyValuePair<BattleDef.StandCharaPosType, int> pair in teamInfo.memberIDList ) {
			if( pair.Key >= BattleDef.StandCharaPosType.LIBERO ) continue;
			if( pair.Value != teamInfo.leaderCharaID ) continue;
			members.Add( pair.Key, AppMgr.charaDataList[ pair.Value ]);
			break;
		}

		// ポジション追加
		BattleDef.StandCharaPosType useType = BattleDef.StandCharaPosType.POSITION4;
		// Attackers are placed walking the enum downward from POSITION4; when the current slot is
		// already the leader's, one extra step down is taken before adding.
		foreach( CharaData chara in attackCharas ) {
			if( members.ContainsKey( useType ) == true ) {
				useType --;
			}
			members.Add( useType, chara );
			useType --;
		}

		useType = BattleDef.StandCharaPosType.POSITION1;
		// Defenders follow the fixed chain POSITION1, POSITION6, POSITION5, advancing once past a
		// taken slot and stopping when that slot is taken too. Example: with an attacker on
		// POSITION1, the first defender lands on POSITION6 and the second on POSITION5. The third
		// finds POSITION5 filled, the switch has no further step, and that defender is left out.
		foreach( CharaData chara in defenseCharas ) {
			if( members.ContainsKey( useType ) == true ) {
				switch( useType ) {
				case BattleDef.StandCharaPosType.POSITION1:	useType = BattleDef.StandCharaPosType.POSITION6; break;
				case BattleDef.StandCharaPosType.POSITION6:	useType = BattleDef.StandCharaPosType.POSITION5; break;
				}
			}
			if( members.ContainsKey( useType ) == true ) {
				break;
			}
			members.Add( useType, chara );

			switch( useType ) {
			case BattleDef.StandCharaPosType.POSITION1:	useType = BattleDef.StandCharaPosType.POSITION6; break;
			case BattleDef.StandCharaPosType.POSITION6:	useType = BattleDef.StandCharaPosType.POSITION5; break;
			}
		}

		useType = BattleDef.StandCharaPosType.POSITION1;
		foreach( KeyValuePair<BattleDef.StandCharaPosType, CharaData> member in members ) {
			// Padding entries are written too, so their court slots are cleared.
			// useType counts written court slots; if it reaches LIBERO, the overflow member goes
			// to the first empty bench entry instead.
			if( useType == BattleDef.StandCharaPosType.LIBERO ) {
				int cnt = 0;
				foreach( CharaData setData in loseCharas ) {
					if( setData.userCharaId != 0 ) {
						cnt ++;
						continue;
					}

					loseCharas[ cnt ] = member.Value;
					break;
				}
				break;
			}
			// Each member's id overwrites its own key in memberIDList; court slots that are not in
			// members keep their previous ids.
			teamInfo.memberIDList[ member.Key ] = member.Value.userCharaId;
			useType ++;
		}

		// あとはリザーブと特殊部員を入れる
		Compare = sortCompareTotal;
		// Total-power pass, skipping anyone already in members. SP characters fill supports up to
		// the unlocked count. The Li character with the highest totalPower becomes the libero, and
		// a tie keeps the earlier one. Other field players fill up to three bench entries.
		charaList.Sort( Compare ); foreach( CharacterIcon chara in charaList ) {

			if( chara.charaData.userCharaId == teamInfo.leaderCharaID ) {
				continue;
			}

			bool isCnt = false;
			foreach( CharaData setData in members.Values ) {
				if( setData.userCharaId == chara.charaData.userCharaId ) {
					isCnt = true;
					break;
				}
			}
			if( isCnt == true ) continue;

			if( chara.charaData.position == BattleDef.CharaPos.SP ) {
				if( supports.Count < AppMgr.userData.supportUnLockCount ) {
					supports.Add( chara.charaData );
				}
			} else if( chara.charaData.position == BattleDef.CharaPos.Li ) {
				if( liberoChara == null ) {
					liberoChara = chara;
				}else if( liberoChara.charaData.totalStatus.totalPower < chara.charaData.totalStatus.totalPower ) {
					liberoChara = chara;
				}
			} else {
				if( loseCharas.Count < 3 ) {
					loseCharas.Add( chara.charaData );
				}
			}
		}

		// 控えと応援  nullを詰める
		if( loseCharas.Count < 3 ) {
			for( int cnt = loseCharas.Count; cnt < 3; cnt ++ ) {
				loseCharas.Add( new CharaData() );
			}
		}
		if( supports.Count < 3 ) {
			for( int cnt = supports.Count; cnt < 3; cnt ++ ) {
				supports.Add( new CharaData() );
			}
		}

		if( liberoChara != null ) {
			if( liberoChara.charaData.userCharaId != teamInfo.leaderCharaID ) {
				// This check reads the LIBERO slot before assigning the libero, so a leader there
				// is kept.
				if( teamInfo.memberIDList[ BattleDef.StandCharaPosType.LIBERO ] != teamInfo.leaderCharaID  ) {
					teamInfo.memberIDList[ BattleDef.StandCharaPosType.LIBERO ] = liberoChara.charaData.userCharaId;
				}
			}
		}
		// Bench slots are written from BENCH1 upward, stepping once over a slot the leader holds,
		// and the walk stops at SUPPORT1 so it never writes into support slots.
		useType = BattleDef.StandCharaPosType.BENCH1;
		foreach( CharaData chara in loseCharas ) {
			if( teamInfo.memberIDList[ useType ] == teamInfo.leaderCharaID ) {
				useType ++;
			}
			if( useType == BattleDef.StandCharaPosType.SUPPORT1 ) {
				break;
			}
			teamInfo.memberIDList[ useType ] = chara.userCharaId;
			useType ++;
		}
		// Support slots are written from SUPPORT1 only while memberIDList has the key, stepping
		// over the leader's slot the same way.
		useType = BattleDef.StandCharaPosType.SUPPORT1;
		foreach( CharaData chara in supports ) {
			if( teamInfo.memberIDList.ContainsKey( useType ) == false ) {
				break;
			}
			if( teamInfo.memberIDList[ useType ] == teamInfo.leaderCharaID ) {
				useType ++;
			}
			if( teamInfo.memberIDList.ContainsKey( useType ) == false ) {
				break;
			}
			teamInfo.memberIDList[ useType ] = chara.userCharaId;
			useType ++;
		}

		// Each icon, in teamIconList's enumeration order, gets the next stand position from
		// POSITION1 upward. It is loaded from AppMgr.charaDataList, or from an empty CharaData
		// when the id is 0, and its teamClass is recomputed for that position.
		useType = BattleDef.StandCharaPosType.POSITION1;
		foreach( CharacterIcon chara in teamIconList.Values ) {
			CharaData setData = new CharaData();
			if( teamInfo.memberIDList[ useType ] != 0 ) {
				setData = AppMgr.charaDataList[ teamInfo.memberIDList[ useType ] ];
			}
			chara.changeCharaInfo( setData );

			chara.charaData.nowStandPos = useType;
			chara.charaData.teamClass = TeamOrganizeMgr.getTeamClass( chara.charaData.nowStandPos );

			useType ++;
		}
	}
}
