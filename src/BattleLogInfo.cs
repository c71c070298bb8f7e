/*
 * Holds the battle's scores per set for both teams and, for each set, one list of RallyLogData for
 * each rally.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleLogInfo : MonoBehaviour
{
	// 自チームの合計ポイントを保管するリスト 
	public Dictionary< BattleDef.SetType, int >										myPointList				= new Dictionary< BattleDef.SetType, int>();
	
	// 敵チームの合計ポイントを保管するリスト 
	public Dictionary< BattleDef.SetType, int >										enemyPointList			= new Dictionary< BattleDef.SetType, int >();
	
	// セットにつき1つのリストを保管 
	// かつ、セットごとの内部に各ラリー数ごとのログリストを保管する.
	public Dictionary< BattleDef.SetType, List< List< RallyLogData > > >			logList					= new Dictionary< BattleDef.SetType, List< List< RallyLogData > > >();
}
