/*
 * Shows a battle result window built from a JSON-derived dictionary: action success rates and
 * points, the breakdown of points gained, the held total before and after, and the win and loss
 * counts. setData fills every label in one call. openWindow scales the panel in, and closeWindow
 * scales it out and deactivates it once the reverse tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResultConvention : MonoBehaviour {
	public UILabel titleLabel;
	public TweenScale panelTweenScale;

	//所得ポイント
	public UILabel getPtLabel;
	//アクション
	public UILabel serverPercentLabel;
	public UILabel serverValueLabel;
	public UILabel receivePercentLabel;
	public UILabel receiveValueLabel;
	public UILabel tossPercentLabel;
	public UILabel tossValueLabel;
	public UILabel spikePercentLabel;
	public UILabel spikeValueLabel;
	public UILabel blockPercentLabel;
	public UILabel blockValueLabel;

	//基本ポイント名
	public UILabel basePtNameLabel;
	//相手の総合力
	public UILabel enemyTotalPowerLabel;
	//総合力ポイント
	public UILabel enemyTotalPowerPtLabel;
	//前回所属クラス＆順位
	public UILabel leagueClassRankLabel;
	//前回所属クラスPt
	public UILabel leagueBonusPtLabel;
	//熱戦ボーナス
	public UILabel exciteBonusLabel;
	//熱戦ボーナスPt
	public UILabel exciteBonusPtLabel;

	//獲得ポイント名
	public UILabel getPtNameLabel;
	//以下前回の保有ポイント
	public UILabel getBeforePtLabel;
	//今回の保有ポイント
	public UILabel getAfterPtLabel;

	//勝利数、敗北数
	public UILabel winCountLabel;
	public UILabel loseCountLabel;

	//獲得ポイントUPの案内表示
	public UILabel pointUpLabel;

	//サブタイトルのポイント名
	public UILabel getPointNameLabel;

	public UILabel pointContextLabel;
		
	/// <summary>
	/// Each key read here goes through Convert.ToInt32, so its value must convert to an integer,
	/// and actionList must hold all five action types. The "N0" format adds group separators, so
	/// 12345 shows as 12,345 under a culture that uses commas.
	/// </summary>
	public void setData(Dictionary<BattleDef.ActionType, int> actionList, IDictionary _json)
	{
		titleLabel.text = ConventionDef.CHAMPION_NAME;
		pointContextLabel.text = ConventionDef.BATTLE_RESULT_POINT_CONTENT;
		getPointNameLabel.text = "獲得" + ConventionDef.BATTLE_POINT_NAME;
		getPtLabel.text = System.Convert.ToInt32(_json["get_champion_point"]).ToString("N0");
		BattleResultAction.setPercent(serverPercentLabel, actionList[BattleDef.ActionType.SERVE]);
		BattleResultAction.setPercent(receivePercentLabel, actionList[BattleDef.ActionType.RECEIVE]);
		BattleResultAction.setPercent(tossPercentLabel, actionList[BattleDef.ActionType.TOSS]);
		BattleResultAction.setPercent(spikePercentLabel, actionList[BattleDef.ActionType.SPIKE]);
		BattleResultAction.setPercent(blockPercentLabel, actionList[BattleDef.ActionType.BLOCK]);
		serverValueLabel.text = System.Convert.ToInt32(_json["serve_point"]).ToString();
		receiveValueLabel.text = System.Convert.ToInt32(_json["receive_point"]).ToString();
		tossValueLabel.text = System.Convert.ToInt32(_json["toss_point"]).ToString();
		spikeValueLabel.text = System.Convert.ToInt32(_json["spike_point"]).ToString();
		blockValueLabel.text = System.Convert.ToInt32(_json["block_point"]).ToString();

		basePtNameLabel.text = ConventionDef.BATTLE_BASE_POINT_NAME;
		enemyTotalPowerLabel.text = "総合力" + System.Convert.ToInt32(_json["enemy_total_param"]).ToString();
		enemyTotalPowerPtLabel.text = System.Convert.ToInt32(_json["enemy_point"]).ToString();

		string _sName = string.Empty;
		// League class 5 through 1 maps to S through D, and any other value, including 0, shows a
		// dash class.
		int _class = System.Convert.ToInt32(_json["last_league_class"]);
		switch(_class)
		{
		case 5:
			_sName = "Sクラス";
			break;
		case 4:
			_sName = "Aクラス";
			break;
		case 3:
			_sName = "Bクラス";
			break;
		case 2:
			_sName = "Cクラス";
			break;
		case 1:
			_sName = "Dクラス";
			break;
		default:
			_sName = "-クラス";
			break;
		}
		int _rank = System.Convert.ToInt32(_json["last_league_rank"]);
		// A rank of 0 or below shows a dash in place of the number.
		if(_rank > 0)
		{
			leagueClassRankLabel.text = _sName + " " + _rank + "位";
		}
		else
		{
			leagueClassRankLabel.text = _sName + " -位";
		}
		leagueBonusPtLabel.text = System.Convert.ToInt32(_json["last_league_point"]).ToString();

		// Only the name of the excite bonus is cleared; its point value is still written just
		// below.
		exciteBonusLabel.text = string.Empty;
		exciteBonusPtLabel.text = System.Convert.ToInt32(_json["high_total_power_point"]).ToString();

		getPtNameLabel.text = ConventionDef.BATTLE_TOTAL_POINT_NAME;
		int _before = System.Convert.ToInt32(_json["before_total_champion_point"]);
		int _after = System.Convert.ToInt32(_json["after_total_champion_point"]);
		getBeforePtLabel.text = _before.ToString("N0");
		getAfterPtLabel.text = _after.ToString("N0");
		// The increase notice appears only when the total strictly rises; an equal or lower total
		// hides it.
		if(_before < _after)
		{
			pointUpLabel.gameObject.SetActive(true);
		}
		else
		{
			pointUpLabel.gameObject.SetActive(false);
		}

		winCountLabel.text = System.Convert.ToInt32(_json["win_cnt"]).ToString() + "勝";
		loseCountLabel.text = System.Convert.ToInt32(_json["lose_cnt"]).ToString() + "敗";
	}
	/// <summary>
	/// A tween runs only on an active object, so the panel is switched on before it plays.
	/// </summary>
	public void openWindow()
	{
		panelTweenScale.gameObject.SetActive (true);
		panelTweenScale.PlayForward ();
	}
	public void closeWindow()
	{
		// Set replaces any callbacks already on onFinished, so activeOff is the only one that runs
		// when the reverse tween finishes.
		EventDelegate.Set (panelTweenScale.onFinished, activeOff);
		panelTweenScale.PlayReverse ();
	}
	void activeOff()
	{
		panelTweenScale.gameObject.SetActive (false);
	}
}
