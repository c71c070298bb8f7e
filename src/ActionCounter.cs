/*
 * Tallies, per set type, how many actions were tried and how many succeeded, and turns those
 * tallies into per-set or whole-match counts and success percentages. Both dictionaries get a key
 * at the same moment in updateActionCount, so a key in countList always has a matching key in
 * successCountList.
 */
using System.Collections.Generic;
using UnityEngine;
// 各アクションの回数を管理するクラス

public class ActionCounter {
	private Dictionary<BattleDef.SetType, int> countList = new Dictionary<BattleDef.SetType, int>();
	private Dictionary<BattleDef.SetType, int> successCountList = new Dictionary<BattleDef.SetType, int>();

	// アクションのカウント更新
	public void updateActionCount(BattleDef.SetType setType, bool isSuccess) {
		// カウントのリストに未登録なら追加しておく
		if (!countList.ContainsKey(setType)) {
			countList.Add(setType, 0);
			successCountList.Add(setType, 0);
		}

		countList[setType] ++;
		if (isSuccess) {
			successCountList[setType] ++;
		}
	}

	public int getTotalCount(BattleDef.SetType setType) {
		if (!countList.ContainsKey(setType)) {
			return 0;
		}
		return countList[setType];
	}

	public int getTotalCountAllSet() {
		int totalCount = 0;
		for (BattleDef.SetType setType = BattleDef.SetType.FIRST; setType <= (BattleDef.SetType)countList.Count; setType++) {
			if (!countList.ContainsKey(setType)) {
				continue;
			}
			totalCount += countList[setType];
		}
		return totalCount;
	}

	public int getSuccessCountAllSet() {
		int totalCount = 0;
		for (BattleDef.SetType setType = BattleDef.SetType.FIRST; setType <= (BattleDef.SetType)countList.Count; setType++) {
			if (!successCountList.ContainsKey(setType)) {
				continue;
			}
			totalCount += successCountList[setType];
		}
		return totalCount;
	}

	public int getSuccessCount(BattleDef.SetType setType) {
		if (!successCountList.ContainsKey(setType)) {
			return 0;
		}
		return successCountList[setType];
	}

	/// <summary>
	/// Successes over attempts for one set, times 100; for example 3 of 4 gives 75. A set that was
	/// never counted returns 0.
	/// </summary>
	public float getSuccessPercent(BattleDef.SetType setType) {
		float per = 0.0f;
		if (countList.ContainsKey(setType)) {
			per = (float)successCountList[setType] / countList[setType] * 100.0f;
		}
		return per;
	}

	/// <summary>
	/// Sums successes and attempts over FIRST through FIFTH, then divides. The result is raised to
	/// at least 1 when any action succeeded and lowered to at most 99 when any failed, so 1 success
	/// in 200 shows 1 and 199 in 200 shows 99 instead of 99.5. With no attempts it stays 0, or
	/// becomes -1 when isNoCountPoint is true.
	/// </summary>
	public float getSuccessPercentAllSet(bool isNoCountPoint) {
		float per = 0;
		int totalCount = 0;
		int getPoint=0;
		int losePoint=0;
		for (BattleDef.SetType setType = BattleDef.SetType.FIRST; setType <= BattleDef.SetType.FIFTH; setType++) {
			per += getSuccessCount(setType);
			losePoint += getTotalCount(setType) - getSuccessCount(setType);
			totalCount += getTotalCount(setType);
			getPoint += getSuccessCount(setType);
		}
		if (getPoint != 0) {
			per = ((float)per / totalCount) * 100.0f;
			per = Mathf.Max(per,1);		//％が小さすぎる場合は１％に表示させる
		}
		if (losePoint != 0) {
			per = Mathf.Min(per,99);	//100％の表記をさせない。
		}
		if (totalCount == 0 && isNoCountPoint) {
			per = -1;
		}
		return per;
	}

	public int allSuccessCount() {
		int cnt = 0;
		for (BattleDef.SetType setType = BattleDef.SetType.FIRST; setType <= BattleDef.SetType.FIFTH; setType++) {
			cnt += getSuccessCount(setType);
		}
		return cnt;
	}
}
