/*
 * Shows the first power readout of a mini game: a counter that runs from a starting power up to a
 * buffed total, plus a line naming the bonus. setData computes the total from buffed status,
 * scales the bonus by the touch result, fills or hides the bonus rows, and starts a coroutine. The
 * coroutine waits for one effect tween and then counts over the time left until another ends.
 * getUpPower applies the same per-stat rules without any display and returns only the bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 一番先に出る、パワー表示
public class MiniGamePowerValue : MonoBehaviour
{
	public GameObject numberParent;

	// 参考にしたキャラ、強化ボンドとかで文字が変わる
	// パワーが加算されています　とか、スパイクが加算されています　みたいな感じで
	public UILabel powerTypeLabel;

	// パワー数値
	public PointCounter powerCounter;
	// 加算パワー みたいな
	public UILabel pickUpPowerLabel;

	/// <summary>
	/// setData's hide loop indexes the label, effect and tween lists in parallel, so each needs at
	/// least as many entries as addPowerLabelList.
	/// </summary>
	public List<GameObject> gaugeHidObjList = new List<GameObject>();
	public List<UILabel> addPowerLabelList = new List<UILabel>();
	public List<GameObject> addPowerEffectList = new List<GameObject>();
	public List<TweenPosition> addPowerTweenList = new List<TweenPosition>();

	// 0番目はパワーを表示して、TweenアニメしないのでNULLでいいや
	private GameObject counterStartTweenObj = null;
	private GameObject counterStopTweenObj = null;

	/// <summary>
	/// Holds the target total once the coroutine starts, not the number currently on screen.
	/// </summary>
	private int viewValue;

	public static MiniGamePowerValue createMiniGamePowerValue(Transform parentTrans)
	{
		MiniGamePowerValue prefab = Instantiate<MiniGamePowerValue>(Resources.Load<MiniGamePowerValue>("Prefab/Battle/Dynamic/MiniGamePowerValue"));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		// Each TweenPosition on numberParent goes to slot 0 of addPowerTweenList. startIndex
		// counts the leading non-null tweens ending no later than this one, for example one with
		// delay 0.5 and duration 1 ends at 1.5. Entries from startIndex onward each move one slot
		// back before slot 0 is filled.
		TweenPosition[] tweens = prefab.numberParent.GetComponents<TweenPosition>();

		for (int i = 0; i < tweens.Length; i++)
		{
			// 全部のアニメが終わる最後の時間を　割り出す
			int startIndex = 0;
			float endTime = tweens[i].duration + tweens[i].delay;
			foreach (TweenPosition obj in prefab.addPowerTweenList)
			{
				if(obj == null)
				{
					continue;
				}
				// 配列が、長さ昇順になってることが前提です
				if (obj.delay + obj.duration > endTime)
				{
					break;
				}
				startIndex++;
			}

			// はみ出た分を押し出す
			int nullCount = prefab.addPowerTweenList.Count - 1;
			for (int j = nullCount; j >= startIndex ; j--)
			{
				if(prefab.addPowerTweenList[j] == null)
				{
					continue;
				}
				prefab.addPowerTweenList[j+1] = prefab.addPowerTweenList[j];
			}

			// 空いたところに、永遠バフアニメを挿入
			prefab.addPowerTweenList[0] = tweens[i] as TweenPosition;
		}

		return prefab;
	}

	// パワーナンバーを消す、止める兄貴のアレ
	public void hideNumver()
	{
		numberParent.SetActive(false);
	}

	public void setData(int firstPower,BattleDef.LOG_POWER_TYPE powerType, Character.Status status, Skill skillData,BattleDef.ActionType actionType, BattleDef.TOUCH_ACTION_RESULT touchActionResult = BattleDef.TOUCH_ACTION_RESULT.NONE)
	{
		viewValue = firstPower;
		powerCounter.initPoint(firstPower);
		powerTypeLabel.text = powerType.ToString();


		int maxPoint = firstPower;
		// A buffed stat is added only when it is nonzero. In the END phase it counts only for
		// certain skill action types: power for spike and block; speed for serve, receive, toss
		// and spike; jump for serve and spike; technique for receive, toss and block; brain for
		// serve, receive, toss and block. In any other phase every nonzero stat counts.
		Character.Status calcStatus = Character.calcBuffStatus(status, skillData);

		if (calcStatus.power != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SPIKE:
					case BattleDef.ActionType.BLOCK:
						maxPoint += calcStatus.power;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				maxPoint += calcStatus.power;
			}
		}
		if (calcStatus.speed != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.SPIKE:
						maxPoint += calcStatus.speed;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				maxPoint += calcStatus.speed;
			}
		}
		if (calcStatus.jump != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.SPIKE:
						maxPoint += calcStatus.jump;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				maxPoint += calcStatus.jump;
			}
		}
		if (calcStatus.technique != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.BLOCK:
						maxPoint += calcStatus.technique;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				maxPoint += calcStatus.technique;
			}
		}
		if (calcStatus.brain != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.BLOCK:
						maxPoint += calcStatus.brain;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				maxPoint += calcStatus.brain;
			}
		}

		// Only the bonus part is scaled by the touch result and then truncated. With firstPower
		// 100, buffs of 30 and a factor of 1.5, partPoint is 45 and maxPoint is 145. NONE keeps
		// 30.
		int partPoint = maxPoint - firstPower;

		switch (touchActionResult)
		{
			case BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS:
				partPoint = (int)(partPoint * RaidDef.DONPISHA_BONUS);
				break;
			case BattleDef.TOUCH_ACTION_RESULT.SUCCESS:
				partPoint = (int)(partPoint * RaidDef.NICE_BONUS);
				break;
			case BattleDef.TOUCH_ACTION_RESULT.MISS:
				partPoint = (int)(partPoint * RaidDef.MISS_BONUS);
				break;
			default:
				break;
			
		}

		// タップ結果分のパワーを、もう一度計算する
		maxPoint = (firstPower + partPoint);

		int addCount = 0;

		// パワー加算結果を表示する
		if (partPoint > 0)
		{
			// 表示上は元のアクション名にする
			BattleDef.ActionType viewActionType = actionType;
			// Two-attack is labelled as toss, and pinch serve is labelled as serve.
			if (actionType == BattleDef.ActionType.TWO_ATTACK)
			{
				viewActionType = BattleDef.ActionType.TOSS;
			}
			if (actionType == BattleDef.ActionType.PINCH_SERVE)
			{
				viewActionType = BattleDef.ActionType.SERVE;
			}

			// UIGrid　に頼る
			// 横並び3つのうち、最後は使わない
			addPowerLabelList[0].text = BattleDef.ACTION_TYPE_TXT[(int)viewActionType] + " + " + partPoint.ToString();

			// カウントを止めるエフェクトは、いちばん最初のモノ
			if (counterStopTweenObj == null)
			{
				counterStopTweenObj = addPowerEffectList[addCount];
			}
			counterStartTweenObj = addPowerEffectList[addCount];

			// 0番目を、カウンターが使うので + 1
			addCount = 1;
		}

		// 初期不要なパワー欄を非表示
		for (int i = addCount; i < addPowerLabelList.Count; i++)
		{
			addPowerLabelList[i].gameObject.SetActive(false);
			addPowerEffectList[i].SetActive(false);
			addPowerTweenList[i].enabled = false;
		}

		//止める系
		StartCoroutine(pointCountSetCoroutine(maxPoint, firstPower ));

		// This label shows the final total at once, while powerCounter is still animating toward
		// it.
		pickUpPowerLabel.text = maxPoint.ToString();
	}

	/// <summary>
	/// Waits until the start effect's longest tween ends, then counts over the time left until the
	/// stop effect's tween ends, with a minimum of 0.1 s. Ends of 0.4 s and 1.0 s give a 0.4 s wait
	/// and a 0.6 s count. With no effects, counting starts at once and takes 0.1 s.
	/// </summary>
	IEnumerator pointCountSetCoroutine(int end, int start)
	{
		float startDelayTime = 0.0f;
		float lastTime = 0.0f;

		if (counterStartTweenObj != null)
		{
			UITweener startTween = Utility.getLongTimeTween(counterStartTweenObj.transform);
			startDelayTime = startTween.duration + startTween.delay;
		}

		if (counterStopTweenObj != null)
		{
			UITweener endTween = Utility.getLongTimeTween(counterStopTweenObj.transform);
			lastTime = endTween.duration + endTween.delay;
		}

		viewValue = end;

		// カウンター動き始める前に、アニメーションが動く時間だけ止める
		yield return new WaitForSeconds(startDelayTime);

		powerCounter.startCounter(end,start, Mathf.Max(lastTime - startDelayTime, 0.1f));

		yield return 0;
	}

	/// <summary>
	/// Hides every object in gaugeHidObjList; the counter and bonus rows are left unchanged.
	/// </summary>
	public void hidePowerLabel()
	{
		foreach(GameObject gaugeObj in gaugeHidObjList)
		{
			gaugeObj.SetActive(false);
		}
	}

	public int getViewValue()
	{
		return viewValue;
	}

	/// <summary>
	/// Returns only the bonus, starting from 0 rather than a base power. It uses the same phase and
	/// action-type filters as setData and applies no touch-result scaling.
	/// </summary>
	public static int getUpPower(Character.Status status, Skill skillData)
	{
		int maxPoint = 0;

		Character.Status calcStatus = Character.calcBuffStatus(status, skillData);

		List<string> powAddTxt = new List<string>();

		if (calcStatus.power != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SPIKE:
					case BattleDef.ActionType.BLOCK:
						powAddTxt.Add("POW +" + calcStatus.power);
						maxPoint += calcStatus.power;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				powAddTxt.Add("POW +" + calcStatus.power);
				maxPoint += calcStatus.power;
			}
		}
		if (calcStatus.speed != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.SPIKE:
						powAddTxt.Add("SPD +" + calcStatus.speed);
						maxPoint += calcStatus.speed;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				powAddTxt.Add("SPD +" + calcStatus.speed);
				maxPoint += calcStatus.speed;
			}
		}
		if (calcStatus.jump != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.SPIKE:
						powAddTxt.Add("JMP +" + calcStatus.jump);
						maxPoint += calcStatus.jump;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				powAddTxt.Add("JMP +" + calcStatus.jump);
				maxPoint += calcStatus.jump;
			}
		}
		if (calcStatus.technique != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.BLOCK:
						powAddTxt.Add("TEC +" + calcStatus.technique);
						maxPoint += calcStatus.technique;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				powAddTxt.Add("TEC +" + calcStatus.technique);
				maxPoint += calcStatus.technique;
			}
		}
		if (calcStatus.brain != 0)
		{
			if (RallyAction.phase == RallyAction.RallyPhase.END)
			{
				switch (skillData.actionType)
				{
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.BLOCK:
						powAddTxt.Add("BRN +" + calcStatus.brain);
						maxPoint += calcStatus.brain;
						break;
					default:
						// 増えてほしくないスキル
						break;
				}

			}
			else
			{
				powAddTxt.Add("BRN +" + calcStatus.brain);
				maxPoint += calcStatus.brain;
			}
		}

		return maxPoint;
	}
}
