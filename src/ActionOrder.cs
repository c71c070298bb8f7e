/*
 * Shows up to three action slots in order and highlights the current one by swapping its sprite
 * name and writing its action text.
 */
using UnityEngine;

public class ActionOrder : MonoBehaviour {

	public static string ACTION_ORDER_BASE_DEFAULT_NAME = "mini_game_action_base_02";
	public static string ACTION_ORDER_BASE_PICK_NAME = "mini_game_action_base_01";
	public TweenPosition tweenPos;

	public ABSprite firstSprite;
	public ABSprite secondSprite;
	public ABSprite thirdSprite;

	public UILabel firstActionLabel;
	public UILabel secondActionLabel;
	public UILabel thirdActionLabel;

	public static ActionOrder createInstance(Transform parentTrans) {

		ActionOrder mod = Resources.Load<ActionOrder>("Prefab/Battle/Dynamic/ActionOrder");

		ActionOrder actionOrder = GameObject.Instantiate(mod) as ActionOrder;
		actionOrder.transform.parent = parentTrans;
		actionOrder.transform.localPosition = Vector3.zero;
		actionOrder.transform.localScale = Vector3.one;

		return actionOrder;
	}

	/// <summary>
	/// Clones an existing instance instead of loading the prefab and activates the copy, so the
	/// template can stay inactive.
	/// </summary>
	public static ActionOrder copyInstance(Transform parentTrans, ActionOrder dummy) {
		ActionOrder actionOrder = Instantiate(dummy);
		actionOrder.gameObject.SetActive(true);
		actionOrder.transform.parent = parentTrans;
		actionOrder.transform.localPosition = Vector3.zero;
		actionOrder.transform.localScale = Vector3.one;

		return actionOrder;
	}

	public void resetSprite() {
		firstSprite.spriteName = ACTION_ORDER_BASE_DEFAULT_NAME;
		secondSprite.spriteName = ACTION_ORDER_BASE_DEFAULT_NAME;
		thirdSprite.spriteName = ACTION_ORDER_BASE_DEFAULT_NAME;

		firstActionLabel.text = string.Empty;
		secondActionLabel.text = string.Empty;
		thirdActionLabel.text = string.Empty;
	}

	/// <summary>
	/// count is zero-based: 0 fills slot one, 1 fills slot two, 2 fills slot three, and any other
	/// value changes nothing. Each case also returns the previous slot's sprite to the default and
	/// blanks the labels after it. Calling with 0, 1, 2 in turn therefore leaves only the latest
	/// slot highlighted while earlier texts stay. For example, count 1 makes slot one default, puts
	/// the action text in a highlighted slot two, and empties slot three.
	/// </summary>
	public void setBase(int count, BattleDef.ActionType actionType) {
		switch (count + 1) {
		case 1:
			firstSprite.spriteName = ACTION_ORDER_BASE_PICK_NAME;
			firstActionLabel.text = BattleDef.ACTION_TYPE_TXT[(int)actionType];
			secondActionLabel.text = string.Empty;
			thirdActionLabel.text = string.Empty;
			break;
		case 2:
			firstSprite.spriteName = ACTION_ORDER_BASE_DEFAULT_NAME;
			secondSprite.spriteName = ACTION_ORDER_BASE_PICK_NAME;
			secondActionLabel.text = BattleDef.ACTION_TYPE_TXT[(int)actionType];
			thirdActionLabel.text = string.Empty;
			break;
		case 3:
			secondSprite.spriteName = ACTION_ORDER_BASE_DEFAULT_NAME;
			thirdSprite.spriteName = ACTION_ORDER_BASE_PICK_NAME;
			thirdActionLabel.text = BattleDef.ACTION_TYPE_TXT[(int)actionType];
			break;
		}
	}
}
