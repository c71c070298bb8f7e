/*
 * Extends RaidGauge with tweens that track MoveThumb while values are edited in the inspector, and
 * spawns itself from a prefab under a given parent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A.B.S BLOCKゲージプレハブ用スクリプト
/// </summary>
public class BlockGauge : RaidGauge {

	[Header("BlockGauge")]
	public List<UITweener> m_Tweens;

	// 値の変更をシーンチェンジ後に追従させるため
	protected override void OnValidate() {
		base.OnValidate();

		// Each tween's factor is set to MoveThumb and sampled at once, so its pose matches the
		// thumb without playing.
		foreach( var tween in m_Tweens) {
			tween.tweenFactor = MoveThumb;
			tween.Sample( tween.tweenFactor , false);
		}
	}

	static public BlockGauge create( Transform _parent ,Vector3 _pos ) {
		BlockGauge obj = Instantiate( Resources.Load<BlockGauge>( "Prefab/Raid/Dynamic/BlockGauge" ) ) as BlockGauge;
		obj.transform.parent = _parent;
		obj.transform.localPosition = _pos;
		obj.transform.localScale = Vector3.one;
		return obj;
	}
}
