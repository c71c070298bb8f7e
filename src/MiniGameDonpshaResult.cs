/*
 * Shows the settled touch result using three child objects, one for each result. switchOnObj first
 * hides all three so only the chosen one remains, starts the tweens under it, and returns its
 * longest tween for timing. An unknown result leaves all three hidden and returns null. Instances
 * come from the resource prefab or are cloned from a template.
 */
using UnityEngine;

// サーバールート決まって演出に使うドンピシャは、タップしたドンピシャ と　見た目が変わるので
// 全く同じ処理だったけどクラス分けます
public class MiniGameDonpshaResult : MonoBehaviour
{
	public GameObject donpsha;
	public GameObject nice;
	public GameObject donmai;

	public static MiniGameDonpshaResult createMiniGameDonpshaResult(Transform parentTrans)
	{
		MiniGameDonpshaResult prefab = Instantiate<MiniGameDonpshaResult>(Resources.Load<MiniGameDonpshaResult>("Prefab/Battle/Dynamic/MiniGameDonpshaResult"));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	/// <summary>
	/// Overload that clones an existing instance and activates it, instead of loading the resource
	/// prefab.
	/// </summary>
	public static MiniGameDonpshaResult createMiniGameDonpshaResult(Transform parentTrans, MiniGameDonpshaResult dummy)
	{
		MiniGameDonpshaResult prefab = Instantiate<MiniGameDonpshaResult>(dummy);
		prefab.gameObject.SetActive(true);
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	public void objEnable(bool enable)
	{
		donpsha.SetActive(enable);
		nice.SetActive(enable);
		donmai.SetActive(enable);
	}

	public UITweener switchOnObj(BattleDef.TOUCH_ACTION_RESULT type)
	{
		// Hiding everything first means a reused instance never shows two results at once.
		objEnable(false);

		UITweener tween = null;
		switch(type)
		{
			case BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS:
				donpsha.SetActive(true);

				Utility.activeAllTween(donpsha.transform);

				tween = Utility.getLongTimeTween(donpsha.transform);
				break;
			case BattleDef.TOUCH_ACTION_RESULT.SUCCESS:
				nice.SetActive(true);
				Utility.activeAllTween(nice.transform);
				tween = Utility.getLongTimeTween(nice.transform);
				break;
			case BattleDef.TOUCH_ACTION_RESULT.MISS:
				donmai.SetActive(true);
				Utility.activeAllTween(donmai.transform);
				tween = Utility.getLongTimeTween(donmai.transform);
				break;
		}

		return tween;
	}
}
