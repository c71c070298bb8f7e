/*
 * Shows the ball effect for a touch result, choosing the prefab by using the action type's integer
 * value as an index into a name table. switchOnObj activates the object for the result and returns
 * its longest tween so the caller can wait on it. A super success has one object; success and miss
 * each have a right and a left variant. setHandType mirrors the hand sprites when the hand is not
 * right.
 */
using UnityEngine;

public class MiniGameDonpsha : MonoBehaviour
{
	// ボールについてる
	public GameObject handParent;

	public GameObject ballDonpsha;
	public GameObject ballNiceRight;
	public GameObject ballNiceLeft;
	public GameObject ballDonmaiRight;
	public GameObject ballDonmaiLeft;

	public static MiniGameDonpsha createMiniGameDonpsha(Transform parentTrans, BattleDef.ActionType action)
	{
		MiniGameDonpsha prefab = Instantiate<MiniGameDonpsha>(Resources.Load<MiniGameDonpsha>("Prefab/Battle/Dynamic/" + BattleDef.MINI_GAME_DONPSHA_PREFAB_NAME[(int)action]));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	/// <summary>
	/// Results other than the three cases activate nothing and return null.
	/// </summary>
	public virtual UITweener switchOnObj(BattleDef.TOUCH_ACTION_RESULT type, Character.HandType posType)
	{
		UITweener tween = null;
		switch (type)
		{
			case BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS:
				ballDonpsha.SetActive(true);
				tween = Utility.getLongTimeTween(ballDonpsha.transform);
				break;
			case BattleDef.TOUCH_ACTION_RESULT.SUCCESS:
				if (posType == Character.HandType.RIGHT)
				{
					ballNiceRight.SetActive(true);
					tween = Utility.getLongTimeTween(ballNiceRight.transform);
				}
				else
				{
					ballNiceLeft.SetActive(true);
					tween = Utility.getLongTimeTween(ballNiceLeft.transform);
				}
				break;
			case BattleDef.TOUCH_ACTION_RESULT.MISS:
				if (posType == Character.HandType.RIGHT)
				{
					ballDonmaiRight.SetActive(true);
					tween = Utility.getLongTimeTween(ballDonmaiRight.transform);
				}
				else
				{
					ballDonmaiLeft.SetActive(true);
					tween = Utility.getLongTimeTween(ballDonmaiLeft.transform);
				}
				break;
		}

		return tween;
	}

	public void setHandType(Character.HandType handType)
	{
		if (handParent == null)
		{
			return;
		}
		// 右側が既定値なので、入れ替え不要　
		if (handType == Character.HandType.RIGHT)
		{
			return;
		}

		// Every child of handParent needs a UISprite. The rotation is set to 180 degrees around Y
		// rather than added, so calling again with LEFT keeps it mirrored.
		for (int i = 0; i < handParent.transform.childCount; i++)
		{
			UISprite hand = handParent.transform.GetChild(i).GetComponent<UISprite>();
			hand.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		}
	}
}
