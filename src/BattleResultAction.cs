/*
 * Fills the team result panel with per-action success rates, the EXP and coin rewards, and an EXP
 * bar and counter that animate through any rank-ups. The static setPercent formats one percentage,
 * or a placeholder for a negative value, and the other result screens use it too. When EXP was
 * gained, setRewardValue hands off to the expBarEffect coroutine, which reads the level bounds
 * from AppMgr.userData as it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BattleResultAction : MonoBehaviour {
	public UILabel serveLabel;
	public UILabel receiveLabel;
	public UILabel tossLabel;
	public UILabel spikeLabel;
	public UILabel blockLabel;
	public UILabel rewardExpValueLabel;
	public UILabel rewardMemoryCoinValueLabel;
	public ProgressUpdateBar expUpdateBar;
	public UILabel expPointMaxLabel;
	public UILabel expPointNowLabel;
	public PointCounter expPointNowCounter;

	private List<BattleResultCharaIcon> iconList = new List<BattleResultCharaIcon>();

	/// <summary>
	/// Each bar animation starts after this delay, and it also sets the pauses between rank-up
	/// passes: 0.15 adds 0.3 s after the first pass and 0.45 s after each middle pass, on top of
	/// PROGRESS_BAR_TIME.
	/// </summary>
	float waitTime = 0.15f;

	public void setTeamActionResult(Dictionary<BattleDef.ActionType, int> dataList)
	{
		setPercent(serveLabel, dataList[BattleDef.ActionType.SERVE]);
		setPercent(receiveLabel, dataList[BattleDef.ActionType.RECEIVE]);
		setPercent(tossLabel, dataList[BattleDef.ActionType.TOSS]);
		setPercent(spikeLabel, dataList[BattleDef.ActionType.SPIKE]);
		setPercent(blockLabel, dataList[BattleDef.ActionType.BLOCK]);
	}

	/// <summary>
	/// The number is written with a percent sign first (75 gives "75%"), and any negative value is
	/// then replaced by a placeholder, so callers pass a negative number to mean no data.
	/// </summary>
	public static void setPercent(UILabel label, int data)
	{
		label.text = data + "%";
		if(data < 0)
		{
			label.text = "ー    ";
		}
	}

	/// <summary>
	/// values holds the EXP gain at index 0, the coin gain at 1 and the EXP held before the battle
	/// at 2, and any further entries are ignored. It needs at least one element, because values[0]
	/// is read after the loop.
	/// </summary>
	public void setRewardValue(int[] values, int upRank, int NewMaxExp)
	{
		for(int ri = 0; ri < values.Length; ri ++)
		{
			switch(ri)
			{
			case 0:
				rewardExpValueLabel.text = "+ " + values[ri] + " EXP";
				break;
			case 1:
				rewardMemoryCoinValueLabel.text = "+ " + values[ri];
				break;
			// When EXP was gained, the bar starts at the pre-battle fraction (300 of 1000 gives
			// 0.3) and the coroutine animates from there; otherwise the bar shows the current
			// fraction with no animation.
			case 2:
				if(values[0] != 0)
				{
					expUpdateBar.setValue((float)values[ri] / (float)AppMgr.userData.lvExpMax);
					StartCoroutine(expBarEffect(values[ri], upRank, NewMaxExp));
				}
				else
				{
					expUpdateBar.setValue((float)AppMgr.userData.lvExpNow / (float)AppMgr.userData.lvExpMax);
				}
				break;
			default:
				break;
			}
		}

		// For a positive gain only the coroutine writes these labels; they are written here for a
		// zero or negative gain.
		if(values[0] <= 0)
		{
			expPointNowLabel.text = AppMgr.userData.lvExpNow.ToString();
			expPointMaxLabel.text = " / " + AppMgr.userData.lvExpMax.ToString();
		}
	}

	/// <summary>
	/// With a rank-up, the bar fills from wasExp to the level maximum, then upRank - 1 full passes
	/// run from zero, then a last pass fills from zero to lvExpNow; upRank 2 gives one middle pass
	/// and upRank 1 gives none. Without a rank-up, a single pass runs from wasExp to lvExpNow.
	/// </summary>
	private IEnumerator expBarEffect(int wasExp, int upRank, int newMaxExp)
	{
		if(upRank != 0)
		{
			expPointMaxLabel.text = " / " + AppMgr.userData.lvExpMax.ToString();
			expPointNowCounter.startCounter(AppMgr.userData.lvExpMax, wasExp, TrainingDef.PROGRESS_BAR_TIME);
			expUpdateBar.valueUpdateStart(waitTime, TrainingDef.PROGRESS_BAR_TIME, 
				wasExp, AppMgr.userData.lvExpMax, 
				AppMgr.userData.lvExpMax, AppMgr.userData.lvExpMin);
			yield return new WaitForSeconds(waitTime * 2 + TrainingDef.PROGRESS_BAR_TIME);

			expUpdateBar.setValue(0);
			expPointMaxLabel.text = " / " + AppMgr.userData.lvExpMax.ToString();
			for(int ri = 1; ri < upRank; ri ++)
			{
				expPointNowCounter.startCounter(AppMgr.userData.lvExpMax, 0, TrainingDef.PROGRESS_BAR_TIME);
				expUpdateBar.valueUpdateStart(waitTime, TrainingDef.PROGRESS_BAR_TIME, 
					0, AppMgr.userData.lvExpMax, 
					AppMgr.userData.lvExpMax, AppMgr.userData.lvExpMin);
				yield return new WaitForSeconds(waitTime * 3 + TrainingDef.PROGRESS_BAR_TIME);

				expUpdateBar.setValue(0);

			}
			expPointNowLabel.text = AppMgr.userData.lvExpNow.ToString();
			// Only the final pass uses newMaxExp instead of lvExpMax as its maximum, in both the
			// label and the bar.
			expPointMaxLabel.text = " / " + newMaxExp.ToString();
			expPointNowCounter.startCounter(AppMgr.userData.lvExpNow, 0, TrainingDef.PROGRESS_BAR_TIME);
			expUpdateBar.valueUpdateStart(waitTime, TrainingDef.PROGRESS_BAR_TIME, 
				0, AppMgr.userData.lvExpNow, 
				newMaxExp, AppMgr.userData.lvExpMin);
		}
		else
		{
			expPointNowLabel.text = AppMgr.userData.lvExpNow.ToString();
			expPointMaxLabel.text = " / " + AppMgr.userData.lvExpMax.ToString();
			expPointNowCounter.startCounter(AppMgr.userData.lvExpNow, wasExp, TrainingDef.PROGRESS_BAR_TIME);
			expUpdateBar.valueUpdateStart(waitTime, TrainingDef.PROGRESS_BAR_TIME, 
				wasExp, AppMgr.userData.lvExpNow, 
				AppMgr.userData.lvExpMax, AppMgr.userData.lvExpMin);
		}
	}
}
