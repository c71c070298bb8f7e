/*
 * A receive gauge whose thumb sweeps from 0 to 1 and then jumps back to 0. It counts down the
 * remaining runs and pushes the thumb position into every tween each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiveGauge : RaidGauge
{
	#region have to inspector valiable

	[Header("ReceiveGauge")]
	public List<UITweener> m_Tweens;

	#endregion

	#region editor functions

	override protected void OnValidate()
	{
		base.OnValidate();
		foreach (UITweener _tween in m_Tweens)
		{
			_tween.tweenFactor = MoveThumb;
			_tween.Sample(_tween.tweenFactor,false);
		}
	}
	#endregion

	public override float getScore()
	{
		// The score is 1 at the center (0.5) and 0 at either end; a thumb at 0.25 scores
		// 1-0.25*2=0.5.
		return 1.0f - (Mathf.Abs(MoveThumb - 0.5f) * 2f);
	}

	protected virtual void Update()
	{
		if (m_IsPlay && Time.deltaTime > 0f)
		{
			// m_Vec is reduced to its sign and scaled by deltaTime / m_OneRoundTime * 2. With a
			// round time of 1 and a frame of 0.1, each step is 0.2, so one sweep takes half of
			// m_OneRoundTime.
			m_Vec = m_Vec / Mathf.Abs(m_Vec) * (Time.deltaTime / m_OneRoundTime) * 2f;
			m_MoveThumb += m_Vec;
			if (1f < m_MoveThumb)
			{ // ゲージの往復終了で反転する.
				m_MoveThumb = 0f;
				m_RoundTrip -= 1;
				// Stopping happens only while the round-trip label is active; without it, the
				// gauge keeps looping and the counter keeps going down.
				if (m_RoundTripLabel != null &&
				    m_RoundTripLabel.gameObject.activeSelf &&
				    m_RoundTrip <= 0)
				{ // ゲージを指定回数往復した場合停止する.
					m_MoveThumb = 0f;
					m_RoundTrip = 0;
					m_IsPlay = false;
				}
			}
		}
		
		// Called every frame, not only in the editor, so the tweens follow the thumb at runtime.
		OnValidate();
	}

	public static ReceiveGauge create(Transform _parent, Vector3 _pos)
	{
		ReceiveGauge instance = Instantiate<ReceiveGauge>(Resources.Load<ReceiveGauge>("Prefab/Raid/Dynamic/ReceiveGauge"));
		instance.transform.parent = _parent;
		instance.transform.localPosition = _pos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}

}
