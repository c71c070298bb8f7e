/*
 * Block variant of the result ball, loaded from slot 5 of the prefab name table, that turns on a
 * mask before running the base effect.
 */
using UnityEngine;

public class MiniGameDonpshaBlock : MiniGameDonpsha
{
	public GameObject maskDefault;
	public GameObject maskDonmai;

	public static MiniGameDonpshaBlock createMiniGameDonpsha(Transform parentTrans)
	{
		MiniGameDonpshaBlock prefab = Instantiate<MiniGameDonpshaBlock>(Resources.Load<MiniGameDonpshaBlock>("Prefab/Battle/Dynamic/" + BattleDef.MINI_GAME_DONPSHA_PREFAB_NAME[5]));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	public override UITweener switchOnObj(BattleDef.TOUCH_ACTION_RESULT type, Character.HandType posType)
	{
		// MISS shows the miss mask. Every other result, including ones the base ignores, shows the
		// default mask.
		if (type == BattleDef.TOUCH_ACTION_RESULT.MISS)
		{
			maskDonmai.SetActive(true);
		}
		else
		{
			maskDefault.SetActive(true);
		}
		// ポイント出る
		UITweener tween = base.switchOnObj(type, posType);

		return tween;
	}
}
