/*
 * Judgment label and team mark, created from the resource prefab or cloned from an activated
 * template.
 */
using UnityEngine;

// 見た目は　文字とマークだけ。ラベルとマークで呼んでください
public class MiniGameJudgeResult : MonoBehaviour
{
	public UILabel resultLabel;
	public ABSprite resultSprite;

	public static MiniGameJudgeResult createInstance(Transform parentTrans)
	{
		MiniGameJudgeResult prefab = Instantiate<MiniGameJudgeResult>(Resources.Load<MiniGameJudgeResult>("Prefab/Battle/Dynamic/MiniGameJudgeResult"));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	public static MiniGameJudgeResult copyInstance(Transform parentTrans, MiniGameJudgeResult dummy)
	{
		MiniGameJudgeResult prefab = Instantiate<MiniGameJudgeResult>(dummy);
		prefab.gameObject.SetActive(true);
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	public void setData(BattleDef.TeamType colorTeam, string txt)
	{
		// The team's integer value indexes the sprite name table, so each team needs an entry
		// there.
		resultSprite.spriteName = BattleDef.TOUCH_ACTION_POINT_SPRITE_NAME[(int)colorTeam];
		resultLabel.text = txt;
	}
}
