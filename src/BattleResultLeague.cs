/*
 * Shows the league battle result: five action success rates with their points, a win or loss bonus
 * with the score, a class-disparity bonus, the total points gained, league points before and
 * after, and win and loss counts. The labels are private and are looked up in Start by paths under
 * this object's own hierarchy, so the prefab layout must match those paths. setData also stores
 * the win and loss counts in AppMgr.userData as well as showing them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BattleResultLeague : MonoBehaviour {
	//獲得ポイント合計数
	private UILabel getPointLabel;
	//サーブ
	private UILabel servePercentLabel;
	//レセプション
	private UILabel receivePercentLabel;
	//セッター
	private UILabel tossPercentLabel;
	//アタック
	private UILabel spikePercentLabel;
	//ブロック
	private UILabel blockPercentLabel;
	//勝利ボーナス
	private UILabel winBonusLabel;
	//ボーチ
	private UILabel disparityLabel;

	//サーブ
	private UILabel servePointLabel;
	//レセプション
	private UILabel receivePointLabel;
	//セッター
	private UILabel tossPointLabel;
	//アタック
	private UILabel spikePointLabel;
	//ブロック
	private UILabel blockPointLabel;
	//ボーチ
	private UILabel disparityPointLabel;
	//勝利ボーナス
	private UILabel WinBonusPointLabel;

	//以前のポイント
	private UILabel wasPointLabel;
	//現在のポイント
	private UILabel newPointLabel;

	//勝利数
	private UILabel winLabel;
	//敗北数
	private UILabel loseLabel;

	/// <summary>
	/// The null check makes the lookup run only once. When setData runs before Unity has called
	/// Start, for example while the object has not yet been active, it calls Start itself, and
	/// Unity's later call then returns early.
	/// </summary>
	void Start()
	{
		if(getPointLabel != null)
		{
			return;
		}
		// Each FindChild path must exist; otherwise GetComponent is called on null and throws.
		getPointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/TotalPt").GetComponent<UILabel>();
		servePercentLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Serve/ServeLabel").GetComponent<UILabel>();
		servePointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Serve/ServePt").GetComponent<UILabel>();
		receivePercentLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Receive/ReceiveLabel").GetComponent<UILabel>();
		receivePointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Receive/ReceivePt").GetComponent<UILabel>();
		tossPercentLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Toss/TossLabel").GetComponent<UILabel>();
		tossPointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Toss/TossPt").GetComponent<UILabel>();
		spikePercentLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Spike/SpikeLabel").GetComponent<UILabel>();
		spikePointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Spike/SpikePt").GetComponent<UILabel>();
		blockPercentLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Block/BlockLabel").GetComponent<UILabel>();
		blockPointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Block/BlockPt").GetComponent<UILabel>();
		winBonusLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/PointsBonus/PointsBonusLabel").GetComponent<UILabel>();
		WinBonusPointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/PointsBonus/PointsBonusPt").GetComponent<UILabel>();
		disparityLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Bonus/BonusLabel").GetComponent<UILabel>();
		disparityPointLabel = gameObject.transform.FindChild("Window/Filter_01/LabelList/Bonus/BonusPt").GetComponent<UILabel>();

		wasPointLabel = gameObject.transform.FindChild("Window/Filter_02/OldPt").GetComponent<UILabel>();
		newPointLabel = gameObject.transform.FindChild("Window/Filter_02/NewPt").GetComponent<UILabel>();

		winLabel = gameObject.transform.FindChild("Window/Filter_03/WinLabel").GetComponent<UILabel>();
		loseLabel = gameObject.transform.FindChild("Window/Filter_03/LoseLabel").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// winEnable chooses the win or loss wording for the bonus label, and myPoint and enemyPoint
	/// fill in its score. jsonData must hold every key read below.
	/// </summary>
	public void setData(Dictionary<BattleDef.ActionType, int> actionList, IDictionary jsonData, bool winEnable, int myPoint, int enemyPoint)
	{
		if(getPointLabel == null)
		{
			Start();
		}
		BattleResultAction.setPercent(servePercentLabel, actionList[BattleDef.ActionType.SERVE]);
		BattleResultAction.setPercent(receivePercentLabel, actionList[BattleDef.ActionType.RECEIVE]);
		BattleResultAction.setPercent(tossPercentLabel, actionList[BattleDef.ActionType.TOSS]);
		BattleResultAction.setPercent(spikePercentLabel, actionList[BattleDef.ActionType.SPIKE]);
		BattleResultAction.setPercent(blockPercentLabel, actionList[BattleDef.ActionType.BLOCK]);
		servePointLabel.text = Convert.ToInt32(jsonData["serve_point"]).ToString();
		receivePointLabel.text = Convert.ToInt32(jsonData["receive_point"]).ToString();
		tossPointLabel.text = Convert.ToInt32(jsonData["toss_point"]).ToString();
		spikePointLabel.text = Convert.ToInt32(jsonData["spike_point"]).ToString();
		blockPointLabel.text = Convert.ToInt32(jsonData["block_point"]).ToString();
		WinBonusPointLabel.text = Convert.ToInt32(jsonData["win_point"]).ToString();
		// This value is cast, not converted, so a value of another type throws
		// InvalidCastException.
		disparityLabel.text = (string)jsonData["class_disparity_string"];
		// The value is read as a double so that a fractional disparity keeps its decimals; 1.5
		// shows as 1.5.
		disparityPointLabel.text = Convert.ToDouble(jsonData["class_disparity"]).ToString();
		getPointLabel.text = Convert.ToInt32(jsonData["ret_point"]).ToString();

		wasPointLabel.text = Convert.ToInt32(jsonData["before_league_point"]).ToString();
		newPointLabel.text = Convert.ToInt32(jsonData["after_league_point"]).ToString();

		if(winEnable)
		{
			// With myPoint 3 and enemyPoint 1, this gives the win text followed by (3-1).
			winBonusLabel.text = string.Format("勝利({0}-{1})", myPoint, enemyPoint);
		}
		else
		{
			winBonusLabel.text = string.Format("敗北({0}-{1})", myPoint, enemyPoint);
		}

		// The counts are stored in AppMgr.userData first, and the labels are then filled from
		// those stored values.
		AppMgr.userData.performanceWinCount = Convert.ToInt32(jsonData["battle_win_point"]);
		AppMgr.userData.performanceLoseCount = Convert.ToInt32(jsonData["battle_lose_point"]);
		winLabel.text = AppMgr.userData.performanceWinCount.ToString() + "勝";
		loseLabel.text = AppMgr.userData.performanceLoseCount.ToString() + "敗";
	}
}
