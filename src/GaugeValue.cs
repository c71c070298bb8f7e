/*
 * Shows an attack value with its multiplier, then counts the value up to the boosted amount.
 * setValue is a coroutine and must be run through StartCoroutine. It waits _delayTime, runs the
 * counter for one second, then writes the final number into every value label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A.B.SのERスキル実行後の攻撃力ゲージのValue用スクリプト
public class GaugeValue : MonoBehaviour {
	private const string BONUS_FORMAT = "ATTACK ×{0}";

	public PointCounter m_Value;
	public List<UILabel> m_ValueLabels;
	public UILabel m_BonusLabel;

	public UITweener m_ValueUpTween;

	public List<UITweener> m_Tweens;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void setTweenScale(float _value) {
		foreach (UITweener Tween in m_Tweens) {
			// Both values are multiplied in place, so calls compound: two calls with 0.5 turn a 1s
			// duration into 0.25s.
			Tween.delay		= Tween.delay * _value;
			Tween.duration	= Tween.duration * _value;
		}
	}

	static public GaugeValue create( Transform _parent, Vector3 _pos ) {
		GaugeValue obj = Instantiate( Resources.Load<GaugeValue>( "Prefab/Raid/Dynamic/GaugeValue" ) ) as GaugeValue;
		obj.transform.parent = _parent;
		obj.transform.localPosition = _pos;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	public IEnumerator setValue(int _value, float _bonus, float _delayTime = 1.4f) {
		m_Value.initPoint(_value);

		m_BonusLabel.text = string.Format(BONUS_FORMAT, _bonus);

		// 一定時間待つ
		yield return new WaitForSeconds(_delayTime);

		// The looping pulse plays only when the bonus raises the value, so a bonus of 1 or less
		// shows none.
		if (_bonus > 1) {
			m_ValueUpTween.style = UITweener.Style.Loop;
			m_ValueUpTween.ResetToBeginning();
			m_ValueUpTween.PlayForward();
		}

		// Valueの値をカウント開始
		m_Value.startCounter((int)(_value * _bonus), _value, 1.0f);

		// 計算掛かる時間待つ
		yield return new WaitForSeconds(1.0f);
		
		if (_bonus > 1) {
			m_ValueUpTween.style = UITweener.Style.Once;
			m_ValueUpTween.ResetToBeginning();
			m_ValueUpTween.PlayForward();
		}

		// Label確定処理
		foreach (UILabel label in m_ValueLabels) {
			// The product is truncated the same way as the counter target, e.g. 1234 × 1.5 gives
			// 1851.
			label.text = ((int)(_value * _bonus)).ToString();
		}
	}
}
