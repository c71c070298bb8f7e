/*
 * Spawns a one-shot ball effect under this object and destroys it when the ball's position tween
 * finishes. Calling startBall again destroys any effect still alive first, so at most one exists
 * at a time.
 */
using UnityEngine;

public class RallyBall : MonoBehaviour
{
	private GameObject effectObject;

	//---------------------------------------
	// ボール生成
	//---------------------------------------
	/// <summary>
	/// ボール開始.
	/// <param name="team">チーム</param> 
	/// </summary>
	public void startBall(BattleDef.TeamType team)
	{
		if (effectObject != null)
		{
			Destroy(effectObject);
		}

		//エフェクトリソース取得
		effectObject = Object.Instantiate(Resources.Load<GameObject>("Prefab/Battle/RallyBall"));

		//自分を親に。
		effectObject.transform.parent = gameObject.transform;
		effectObject.transform.localPosition = Vector3.zero;
		effectObject.transform.localScale = Vector3.one;


		//チームにより表示切り替え
		if (team == BattleDef.TeamType.ENEMY_TEAM)
		{
			// ENEMY_TEAM activates the child named Player, and any other team activates Enemy;
			// both branches hook finishBallMove to the inner Base/Base tween.
			effectObject.transform.FindChild("Player").gameObject.SetActive(true);
			TweenPosition tweenPos = effectObject.transform.FindChild("Player/Base/Base").GetComponent<TweenPosition>();
			EventDelegate.Add(tweenPos.onFinished, finishBallMove);
		}
		else
		{
			effectObject.transform.FindChild("Enemy").gameObject.SetActive(true);
			TweenPosition tweenPos = effectObject.transform.FindChild("Enemy/Base/Base").GetComponent<TweenPosition>();
			EventDelegate.Add(tweenPos.onFinished, finishBallMove);
		}
	}

	//---------------------------------------
	// ボール移動終了
	//---------------------------------------
	public void finishBallMove()
	{
		Destroy(effectObject);
	}
}
