/*
 * Creates a ball-effect object under a given parent, either from a prefab loaded through Resources
 * or as a clone of an existing instance, and resets it to the parent's origin at unit scale.
 * activeTeam then turns on one team's child object. LogList clones it under the big-log drop tween
 * and activates the acting team.
 */
using UnityEngine;

public class LogBallAction : MonoBehaviour
{
	#region Static Variable

	#endregion


	#region Variable
	public GameObject myTeamObj;
	public GameObject enemyTeamObj;
	#endregion

	#region User methods
	
	public static LogBallAction createMiniGameBall (Transform parentTrans)
	{
		LogBallAction ball = Instantiate (Resources.Load<LogBallAction> ("Prefab/Battle/Dynamic/LogBallAction"));
		
		ball.transform.parent		= parentTrans;
		ball.transform.localPosition	= Vector3.zero;
		ball.transform.localScale		= Vector3.one;
		
		return ball;
	}
	
	//MiniGameBallを複製して取り出す
	public static LogBallAction copyMiniGameBall (
		Transform parentTrans, LogBallAction dummy
	)
	{
		LogBallAction ball = Instantiate (dummy);
		// Activates the clone explicitly, so it shows even when dummy itself is inactive.
		ball.gameObject.SetActive (true);

		ball.transform.parent		= parentTrans;
		ball.transform.localPosition	= Vector3.zero;
		ball.transform.localScale	= Vector3.one;
		
		return ball;
	}

	//指定チームを表示する
	public void activeTeam (BattleDef.TeamType team)
	{
		// Only turns objects on: any other team value changes nothing, and a team object already
		// active stays active.
		switch (team) {
		case (BattleDef.TeamType.MY_TEAM) :
			myTeamObj.SetActive (true);
			break;
		case (BattleDef.TeamType.ENEMY_TEAM) :
			enemyTeamObj.SetActive (true);
			break;
		}
	}
	#endregion
}
