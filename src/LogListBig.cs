/*
 * Shows one big-log card at a time. addLog parents the card under outTween, places it at its tween
 * start and restarts downTween, whose finish destroys the card. A card still present when the next
 * one arrives is destroyed first. LogList adds the cards and adjusts downTween's delay.
 */
using UnityEngine;

public class LogListBig : MonoBehaviour {

	#region public
	public TweenPosition downTween;
	public TweenPosition outTween;
	#endregion

	#region variable
	BigLog nowLog;
	#endregion

	#region Unity method
	void Start () {
		EventDelegate.Add (downTween.onFinished, deleteLog);
	}
	#endregion

	#region user method

	public void addLog (BigLog log)
	{
		if (nowLog != null) {
			nowLog.transform.localPosition = nowLog.tweenPos.from;
			Destroy ( nowLog.gameObject );
		}
		
		log.transform.parent = outTween.transform;
		log.transform.localPosition = log.tweenPos.from;
		log.transform.localScale = Vector3.one;
		this.nowLog = log;
		
		downTween.ResetToBeginning ();
	}

	//ログが動いてるかどうかを返す
	public bool getLogMoving ()
	{
		bool result = false;
		
		if (nowLog != null) {
			// The card counts as moving while its own tween is enabled.
			result = nowLog.tweenPos.enabled;
		}
		
		return result;
	}

	public void deleteLog ()
	{
		if (nowLog == null)	return;
		
		Destroy (nowLog.gameObject);
	}
	#endregion

	#region アクセサ

	public TweenPosition getDownTween ()
	{
		return downTween;
	}

	public BigLog getNowLog ()
	{
		return nowLog;
	}
	#endregion
}
