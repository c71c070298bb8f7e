/*
 * Builds and fills one member's icon on the battle result screen: the character sprite, five
 * per-action success rates, and an MVP badge for a set. Instances are loaded from a prefab under
 * Resources or cloned from a template, then placed at the parent's origin at unit scale.
 */
using UnityEngine;

public class BattleResultCharaIcon : MonoBehaviour {
	public UISprite iconSprite;
	public GameObject mvpObj;
	public UISprite mvpSprite;
	public UISprite mvpSetSprite;
	public UILabel serveLabel;
	public UILabel receiveLabel;
	public UILabel tossLabel;
	public UILabel spikeLabel;
	public UILabel blockLabel;
	public TweenScale tweenScale;

	public static BattleResultCharaIcon createInstance(Transform parentTrans)
	{
		var obj = Resources.Load<BattleResultCharaIcon> ("Prefab/Battle/Dynamic/BattleResultCharaIcon");
		var instans = GameObject.Instantiate<BattleResultCharaIcon> (obj);
		instans.transform.parent = parentTrans;
		instans.transform.localPosition = Vector3.zero;
		instans.transform.localScale = Vector3.one;
		return instans;
	}
	/// <summary>
	/// Unlike createInstance, this activates the clone, since the template it copies may be
	/// inactive.
	/// </summary>
	public static BattleResultCharaIcon copyInstance(Transform parentTrans, BattleResultCharaIcon dummy)
	{
		var instans = GameObject.Instantiate<BattleResultCharaIcon> (dummy);
		instans.gameObject.SetActive(true);
		instans.transform.parent = parentTrans;
		instans.transform.localPosition = Vector3.zero;
		instans.transform.localScale = Vector3.one;
		return instans;
	}
	/// <summary>
	/// The sprite name is the master ID padded to three digits (7 gives "007"), and an ID of 0
	/// keeps the current sprite. Rates are cast to int before display, so 66.9 shows as 66%.
	/// </summary>
	public void setData(Character chara)
	{
		if(chara.charaData.masterCharaId != 0)
		{
			iconSprite.spriteName = chara.charaData.masterCharaId.ToString("d3");
		}
		BattleResultAction.setPercent(serveLabel, (int)chara.getActionCountList()[BattleDef.ActionType.SERVE].getSuccessPercentAllSet(true));
		BattleResultAction.setPercent(receiveLabel, (int)chara.getActionCountList()[BattleDef.ActionType.RECEIVE].getSuccessPercentAllSet(true));
		BattleResultAction.setPercent(tossLabel, (int)chara.getActionCountList()[BattleDef.ActionType.TOSS].getSuccessPercentAllSet(true));
		BattleResultAction.setPercent(spikeLabel, (int)chara.getActionCountList()[BattleDef.ActionType.SPIKE].getSuccessPercentAllSet(true));
		BattleResultAction.setPercent(blockLabel, (int)chara.getActionCountList()[BattleDef.ActionType.BLOCK].getSuccessPercentAllSet(true));
	}
	/// <summary>
	/// _event is appended to tweenScale.onFinished, so it runs when that tween ends and stays
	/// registered afterward. The set type indexes both sprite-name tables. Disabling hides the
	/// badge and leaves its sprite names unchanged.
	/// </summary>
	public void setMVPEnable(bool enable, BattleDef.SetType setType = BattleDef.SetType.FIRST, EventDelegate.Callback _event = null)
	{
		if(_event != null)
		{
			EventDelegate.Add(tweenScale.onFinished, _event);
		}
		mvpObj.SetActive(enable);
		mvpSetSprite.gameObject.SetActive(enable);
		if(enable)
		{
			mvpSetSprite.spriteName = BattleDef.SET_SPRITE_NAME[(int)setType];
			mvpSprite.spriteName = BattleDef.SET_SPRITE_EFFECT[(int)setType];
		}
	}
}
