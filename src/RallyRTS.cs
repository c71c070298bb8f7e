/*
 * Shows the receive, toss and spike stages of a rally, one character per stage, on the player side
 * or the enemy side. Awake caches three slots and a label tween under each side's Dummy object,
 * then hides the object. The finish callback goes to the label tweens and to each RallyChara
 * through setTweenCallBack. setChara places one character in the slot chosen by its action and
 * starts no tweens itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class RallyRTS : MonoBehaviour
{
	private List<RallyChara> rallyCharaPlayerList = new List<RallyChara>();
	private List<RallyChara> rallyCharaEnemyList = new List<RallyChara>();

	private TweenAlpha playerTween;
	private TweenAlpha enemyTween;

	private TweenPosition actionLabelTweenPlayer;
	private TweenPosition actionLabelTweenEnemy;


	/// <summary>
	/// Static, so it is shared by every instance after the first lookup.
	/// </summary>
	private static BattleMgr battleMgr;

	//---------------------------------------
	// 初期化
	//---------------------------------------
	private void Awake()
	{
		if (battleMgr == null) battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;


		playerTween = gameObject.transform.FindChild("Player").GetComponent<TweenAlpha>();
		enemyTween = gameObject.transform.FindChild("Enemy").GetComponent<TweenAlpha>();

		// Order matters here: indexes 0, 1 and 2 are the receive, toss and spike slots that
		// setChara picks.
		rallyCharaPlayerList.Add(playerTween.transform.FindChild("Dummy/1").GetComponent<RallyChara>());
		rallyCharaPlayerList.Add(playerTween.transform.FindChild("Dummy/2").GetComponent<RallyChara>());
		rallyCharaPlayerList.Add(playerTween.transform.FindChild("Dummy/3").GetComponent<RallyChara>());

		rallyCharaEnemyList.Add(enemyTween.transform.FindChild("Dummy/1").GetComponent<RallyChara>());
		rallyCharaEnemyList.Add(enemyTween.transform.FindChild("Dummy/2").GetComponent<RallyChara>());
		rallyCharaEnemyList.Add(enemyTween.transform.FindChild("Dummy/3").GetComponent<RallyChara>());

		//アクションラベル
		actionLabelTweenPlayer = playerTween.transform.FindChild("Dummy/LabelAll").GetComponent<TweenPosition>();
		actionLabelTweenEnemy = enemyTween.transform.FindChild("Dummy/LabelAll").GetComponent<TweenPosition>();


		//初期表示を消す。
		gameObject.SetActive(false);
	}

	//---------------------------------------
	// 選手初期化
	//---------------------------------------
	/// <summary>
	/// 選手初期化.
	/// </summary>
	public void dataReset()
	{
		//プレイヤー
		foreach (RallyChara chara in rallyCharaPlayerList)
		{
			chara.setCharaData(null, BattleDef.ActionType.NULL);
		}

		//エネミー
		foreach (RallyChara chara in rallyCharaEnemyList)
		{
			chara.setCharaData(null, BattleDef.ActionType.NULL);
		}
	}

	//---------------------------------------
	// コールバック
	//---------------------------------------
	/// <summary>
	/// コールバック設定.
	/// アニメーション終了通知
	/// </summary>
	/// <param name="callBack">コールバック</param> 
	public void setCgaraCallBack(EventDelegate.Callback callBack)
	{
		//アクションラベル
		EventDelegate.Add(actionLabelTweenPlayer.onFinished, callBack);
		EventDelegate.Add(actionLabelTweenEnemy.onFinished, callBack);

		// The same callback is handed to all six characters, in addition to the two label tweens.
		foreach (RallyChara chara in rallyCharaPlayerList)
		{
			chara.setTweenCallBack(callBack);

		}

		foreach (RallyChara chara in rallyCharaEnemyList)
		{
			chara.setTweenCallBack(callBack);

		}

	}

	//---------------------------------------
	// 選手セット
	//---------------------------------------
	/// <summary>
	/// 選手セット
	/// </summary>
	/// <param name="action">セットするアクション処理内容</param>
	/// <param name="chara">セットする選手データ</param>
	/// <param name="team">セットするチーム</param>
	public void setChara(BattleDef.ActionType action, CharaData chara, BattleDef.TeamType team)
	{
		//選手番号取得
		int idx = 0;
		// Example: SPIKE maps to slot 2. Any other action logs an error and leaves idx at 0, so
		// the character still lands in the receive slot with that action.
		switch (action)
		{
			case BattleDef.ActionType.RECEIVE:
				idx = 0;
				break;
			case BattleDef.ActionType.TOSS:
				idx = 1;
				break;
			case BattleDef.ActionType.SPIKE:
				idx = 2;
				break;
			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown actionType = " + action);
				break;
		}

		// These three sound effects play only when the mini-game set scene is END.
		if (battleMgr.actionSelect.miniGameSetSceneType == BattleDef.MiniGameSetSceneType.END)
		{
			battleMgr.objSound.PlaySE(19, true);
			battleMgr.objSound.PlaySE(32, true);
			battleMgr.objSound.PlaySE(28, true);
		}


		//表示セット
		if (team == BattleDef.TeamType.PLAYER_TEAM)
		{
			playerTween.gameObject.SetActive(true);
			enemyTween.gameObject.SetActive(false);

			rallyCharaPlayerList[idx].setCharaData(chara, action);
		}
		else
		{
			playerTween.gameObject.SetActive(false);
			enemyTween.gameObject.SetActive(true);

			rallyCharaEnemyList[idx].setCharaData(chara, action);
		}
	}

	//---------------------------------------
	// アクションラベルTween取得
	//---------------------------------------
	/// <summary>
	/// アクションラベルTween取得.
	/// アニメーションのセットを行えるように指定する。
	/// </summary>
	/// <param name="team">セットするチーム</param>
	/// <returns>アクションラベルTween</returns>
	public TweenPosition getActionLabelTween(BattleDef.TeamType team)
	{
		if (team == BattleDef.TeamType.PLAYER_TEAM)
		{
			// Activates this side so its label tween can run, but does not hide the other side.
			playerTween.gameObject.SetActive(true);

			return actionLabelTweenPlayer;
		}
		else
		{
			enemyTween.gameObject.SetActive(true);

			return actionLabelTweenEnemy;
		}
	}
}
