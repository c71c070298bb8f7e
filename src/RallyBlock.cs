/*
 * Plays a rally's block animation with a player side and an enemy side, each holding three
 * character slots, the tweeners on its Base object and an action-label tween. Awake caches these
 * from fixed child paths and hides the object. Callers clear the slots with dataReset and register
 * a finish callback with setCgaraCallBack. setChara then fills the slots, shows only the chosen
 * side and restarts that side's tweens.
 */
using UnityEngine;
using System.Collections.Generic;

public class RallyBlock : MonoBehaviour
{
	private GameObject playerObj;
	private GameObject enemyObj;

	private List<RallyChara> rallyCharaPlayerList = new List<RallyChara>();
	private List<RallyChara> rallyCharaEnemyList = new List<RallyChara>();

	private UITweener[] tweenerPlayerList;
	private UITweener[] tweenerEnemyList;

	private TweenPosition actionLabelTweenPlayer;
	private TweenPosition actionLabelTweenEnemy;

	/// <summary>
	/// Static, so the first instance looks it up and every later instance shares it.
	/// </summary>
	private static BattleMgr battleMgr;


	//---------------------------------------
	// 初期化
	//---------------------------------------
	private void Awake()
	{
		if (battleMgr == null) battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;

		playerObj = gameObject.transform.FindChild("Player").gameObject;
		enemyObj = gameObject.transform.FindChild("Enemy").gameObject;

		rallyCharaPlayerList.Add(playerObj.transform.FindChild("Base/1").GetComponent<RallyChara>());
		rallyCharaPlayerList.Add(playerObj.transform.FindChild("Base/2").GetComponent<RallyChara>());
		rallyCharaPlayerList.Add(playerObj.transform.FindChild("Base/3").GetComponent<RallyChara>());

		rallyCharaEnemyList.Add(enemyObj.transform.FindChild("Base/1").GetComponent<RallyChara>());
		rallyCharaEnemyList.Add(enemyObj.transform.FindChild("Base/2").GetComponent<RallyChara>());
		rallyCharaEnemyList.Add(enemyObj.transform.FindChild("Base/3").GetComponent<RallyChara>());

		// GetComponents returns every UITweener on Base, so setChara restarts all of them
		// together.
		tweenerPlayerList = playerObj.transform.FindChild("Base").GetComponents<UITweener>();
		tweenerEnemyList = enemyObj.transform.FindChild("Base").GetComponents<UITweener>();

		//アクションラベル
		actionLabelTweenPlayer = playerObj.transform.FindChild("LabelAll").GetComponent<TweenPosition>();
		actionLabelTweenEnemy = enemyObj.transform.FindChild("LabelAll").GetComponent<TweenPosition>();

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
			// Null data with ActionType.NULL clears a slot, and all six slots are cleared.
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

		//ブレンドテクスチャ
		TweenPosition tweenPos;
		// This TweenPosition is among the tweeners setChara restarts, so the callback fires when
		// the block animation ends, as well as when a label tween ends.
		tweenPos = playerObj.transform.FindChild("Base").GetComponent<TweenPosition>();
		EventDelegate.Add(tweenPos.onFinished, callBack);

		tweenPos = enemyObj.transform.FindChild("Base").GetComponent<TweenPosition>();
		EventDelegate.Add(tweenPos.onFinished, callBack);

	}

	//---------------------------------------
	// 選手セット
	//---------------------------------------
	/// <summary>
	/// 選手セット
	/// </summary>
	/// <param name="charaList">セットする選手データリスト</param>
	/// <param name="team">セットするチーム</param>
	public void setChara(List<CharaData> charaList, BattleDef.TeamType team)
	{


		//表示セット
		int cnt = 0;
		// Slots fill in list order from index 0. charaList may hold at most three entries, and any
		// unused slots keep their earlier data.
		foreach (CharaData chara in charaList)
		{
			if (team == BattleDef.TeamType.PLAYER_TEAM)
			{
				rallyCharaPlayerList[cnt].setCharaData(chara, BattleDef.ActionType.BLOCK);
			}
			else
			{
				rallyCharaEnemyList[cnt].setCharaData(chara, BattleDef.ActionType.BLOCK);
			}
			cnt++;
		}

		// These three sound effects play only when the mini-game set scene is END.
		if (battleMgr.actionSelect.miniGameSetSceneType == BattleDef.MiniGameSetSceneType.END)
		{
			battleMgr.objSound.PlaySE(19, true);
			battleMgr.objSound.PlaySE(32, true);
			battleMgr.objSound.PlaySE(28, true);
			}


		//アニメセット
		if (team == BattleDef.TeamType.PLAYER_TEAM)
		{
			playerObj.gameObject.SetActive(true);
			enemyObj.gameObject.SetActive(false);
			for (var cnt2 = 0; cnt2 < tweenerPlayerList.Length; cnt2++)
			{
				// Resetting before playing makes every call replay from the start, even after an
				// earlier run has finished.
				tweenerPlayerList[cnt2].ResetToBeginning();
				tweenerPlayerList[cnt2].PlayForward();
			}
		}
		else
		{
			playerObj.gameObject.SetActive(false);
			enemyObj.gameObject.SetActive(true);
			for (var cnt2 = 0; cnt2 < tweenerEnemyList.Length; cnt2++)
			{
				tweenerEnemyList[cnt2].ResetToBeginning();
				tweenerEnemyList[cnt2].PlayForward();
			}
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
			// Activates this side so its label tween can run, but leaves the other side as it was.
			playerObj.gameObject.SetActive(true);
			return actionLabelTweenPlayer;
		}
		else
		{
			enemyObj.gameObject.SetActive(true);
			return actionLabelTweenEnemy;
		}
	}
}
