/*
 * Builds a defence-first lineup. One scan of the defence-sorted roster splits characters into up
 * to six court players, up to three bench players and the single strongest Li character; a second
 * scan in total-power order collects SP characters as supports. Court players are written into
 * teamInfo.memberIDList in positionList order, starting with POSITION1, POSITION6 and POSITION5,
 * stepping over the leader's slot. Libero, bench and support slots follow, and then each icon in
 * teamIconList is reloaded from the resulting ids.
 */
using System.Collections.Generic;

public class AutoTeamDefense : AutoTeam {

	public AutoTeamDefense() : base() {
	}
		
	public override void organize() {
		sort();
		memberSelect();
	}
	protected override void sort() {
		Compare = sortCompareDeffence;
		charaList.Sort( Compare );
	}

	/// <summary>
	/// Fill order for court players, indexed by the integer value of useType, which rises by one
	/// for each placed or skipped slot.
	/// </summary>
	private List<BattleDef.StandCharaPosType> positionList = new List<BattleDef.StandCharaPosType>{
		BattleDef.StandCharaPosType.POSITION1,
		BattleDef.StandCharaPosType.POSITION6,
		BattleDef.StandCharaPosType.POSITION5,
		BattleDef.StandCharaPosType.POSITION2,
		BattleDef.StandCharaPosType.POSITION3,
		BattleDef.StandCharaPosType.POSITION4,
		BattleDef.StandCharaPosType.LIBERO,
	};
	private void memberSelect() {
		List<CharaData> normalCharas	= new List<CharaData>();
		CharacterIcon liberoChara		= null;

		List<CharaData> loseCharas		= new List<CharaData>();
		List<CharaData> supports		= new List<CharaData>();

		// 通常キャラ、リベロキャラ分け
		foreach( CharacterIcon chara in charaList ) {

			if( chara.charaData.userCharaId == teamInfo.leaderCharaID ) {
				continue;
			}

			if( chara.charaData.position == BattleDef.CharaPos.SP ) {
				continue;
			} else if( chara.charaData.position == BattleDef.CharaPos.Li ) {
				// The Li character with the highest totalPower wins; on a tie the one met first in
				// defence order is kept.
				if( liberoChara == null ) {
					liberoChara = chara;
				} else if( liberoChara.charaData.totalStatus.totalPower < chara.charaData.totalStatus.totalPower ) {
					liberoChara = chara;
				}
			}else {
				// Because characters arrive in defence order, the six best eligible field players
				// go to the court and the next three to the bench; any further ones are not used.
				if( normalCharas.Count < 6 ) {
					normalCharas.Add( chara.charaData );
				}else if( loseCharas.Count < 3 ) {
					loseCharas.Add( chara.charaData );
				}
			}
		}
		// Supports are picked from a fresh total-power ordering, capped at the unlocked support
		// count.
		Compare = sortCompareTotal;
		charaList.Sort( Compare );

		foreach( CharacterIcon chara in charaList ) {

			if( chara.charaData.position == BattleDef.CharaPos.SP && chara.charaData.userCharaId != teamInfo.leaderCharaID ) {
				if( supports.Count < AppMgr.userData.supportUnLockCount ) {
					supports.Add( chara.charaData );
				}
			}
		}

		// 通常キャラが6人以下？
		if( normalCharas.Count < 6 ) {
			for( int cnt = normalCharas.Count; cnt < 6; cnt ++ ) {
				normalCharas.Add( new CharaData() );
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

		// ポジション(コートメンバー)の変更
		BattleDef.StandCharaPosType useType = BattleDef.StandCharaPosType.POSITION1;
		// The slot's current id is read before it is overwritten, so a leader there is stepped
		// over once and stays put. With the leader on the court only five slots are free. The
		// sixth player reaches the LIBERO bound and moves into the first bench entry whose
		// userCharaId is 0, or is left out if none is.
		foreach( CharaData chara in normalCharas ) {
			if( teamInfo.memberIDList[ positionList[ (int)useType ] ] == teamInfo.leaderCharaID ) {
				useType ++;
			}
			if( useType >= BattleDef.StandCharaPosType.LIBERO ) {
				int cnt = 0;
				foreach( CharaData setData in loseCharas ) {
					if( setData.userCharaId != 0 ) {
						cnt ++;
						continue;
					}
					
					loseCharas[ cnt ] = chara;
					break;
				}
				break;
			}
			teamInfo.memberIDList[ positionList[ (int)useType ] ] = chara.userCharaId;
			useType ++;
		}

		if( liberoChara != null ) {
			if( liberoChara.charaData.userCharaId != teamInfo.leaderCharaID ) {
				// The libero slot is left as is when the leader already stands on it.
				if( teamInfo.memberIDList[ BattleDef.StandCharaPosType.LIBERO ] != teamInfo.leaderCharaID ) {
					teamInfo.memberIDList[ BattleDef.StandCharaPosType.LIBERO ] = liberoChara.charaData.userCharaId;
				}
			}
		}

		// Bench slots run from BENCH1, stepping over the leader once and stopping at SUPPORT1.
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

		// Support writing stops once TEAM_MAX_SUPPORT slots past SUPPORT1 have been reached,
		// checked again after stepping over the leader.
		useType = BattleDef.StandCharaPosType.SUPPORT1;
		foreach( CharaData chara in supports ) {
			if( useType - BattleDef.StandCharaPosType.SUPPORT1 >= TeamOrganizeDef.TEAM_MAX_SUPPORT ) {
				break;
			}
			if( teamInfo.memberIDList[ useType ] == teamInfo.leaderCharaID ) {
				useType ++;
			}
			if( useType - BattleDef.StandCharaPosType.SUPPORT1 >= TeamOrganizeDef.TEAM_MAX_SUPPORT ) {
				break;
			}
			teamInfo.memberIDList[ useType ] = chara.userCharaId;
			useType ++;
		}

		// Icons take stand positions from POSITION1 upward in teamIconList's enumeration order,
		// each loaded from AppMgr.charaDataList unless its id is 0.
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
