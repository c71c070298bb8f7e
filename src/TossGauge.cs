/*
 * A toss gauge that samples each of its tweens at the thumb position whenever OnValidate runs;
 * this class has no Update of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class TossGauge : RaidGauge
{

	#region have to inspector valiable

	[Header("TossGauge")]
	public List<UITweener> m_Tweens;

	#endregion

	#region editor functions

	override protected void OnValidate()
	{
		base.OnValidate();
		foreach (UITweener _tween in m_Tweens)
		{
			_tween.tweenFactor = MoveThumb;
			_tween.Sample(_tween.tweenFactor, false);
		}
	}
	#endregion

	/// <summary>
	/// Loads the prefab from Resources and places it at _pos under _parent with unit scale.
	/// </summary>
	public static TossGauge create(Transform _parent, Vector3 _pos)
	{
		TossGauge instance = Instantiate<TossGauge>(Resources.Load<TossGauge>("Prefab/Raid/Dynamic/TossGauge"));
		instance.transform.parent = _parent;
		instance.transform.localPosition = _pos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}
}
