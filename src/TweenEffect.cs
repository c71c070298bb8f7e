/*
 * Plays a prefab's list of NGUI tweens as one effect. playTarget wraps a target object in the
 * effect and starts every tween forward or in reverse; when the longest tween finishes, endTween
 * moves the target back and destroys the effect. playForward and playReverse report that longest
 * tween, skip jumps all tweens to their end state, and setDurationVol scales the timing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// A tween allows you to animate property values. 
/// </summary>
public class TweenEffect : MonoBehaviour {
	/// <summary>
	/// Pairs one tweener with its start delay for each direction.
	/// </summary>
	[Serializable]
	public class Unit{
		public float 			forwardDelay;
		public UITweener 		tween;
		public float			reverseDelay;
	}

	[SerializeField]
	public List<Unit>			tweens;


	//---------------------------------------------------
	// Construct
	//---------------------------------------------------
	public static TweenEffect	load( Transform parent, string effectName ){
		// The effect name picks a prefab under Prefab/Story/Dynamic/Effect.
		TweenEffect ins = Instantiate( Resources.Load<TweenEffect>( "Prefab/Story/Dynamic/Effect/" + effectName ) );
		ins.transform.parent = parent;
		return	ins;
	}
	
	public static void			loadPlay( MonoBehaviour target, string effectName, bool reverseFlag = false ){
		// Loaded without a parent because playTarget places it beside the target.
		TweenEffect ins = load( null, effectName );
		target.StartCoroutine( ins.playTarget( target, 0f, reverseFlag ) );
	}

	/// <summary>
	/// 指定のオブジェクトをエフェクトの子として再生。終了後に再生オブジェクトを対象オブジェクトにもどして、エフェクトオブジェクトは削除する。
	/// </summary>
	/// <param name="target">Target.</param>
	
	public virtual IEnumerator	playTarget( MonoBehaviour target, float delay, bool reverseFlag = false, Dictionary<string,object> other=null )
	{
		// The effect takes the target's place under the same parent with an identity local
		// transform, and the target becomes its child so the tweens move both.
		transform.parent			= target.transform.parent;
		transform.localPosition		= Vector3.zero;
		transform.localScale		= Vector3.one;
		transform.localRotation		= Quaternion.identity;

		target.transform.parent		= transform;

		if(other != null && other.ContainsKey("value"))
		{
			// "value" scales delays and durations; for example, 0.5 turns a 2-second tween into 1
			// second.
			setDurationVol(Convert.ToSingle(other["value"]));
		}

		yield return new WaitForSeconds( delay );

		if( reverseFlag == true )
		{
			// Resetting factors first makes a replay start from the beginning, and the cleanup
			// hangs on the longest tween so it runs after every tween has ended.
			EventDelegate.Add( playReverse(true).onFinished,
				delegate{
					StartCoroutine( endTween() );
				} );
		}else {
			EventDelegate.Add( playForward(true).onFinished,
				delegate{
					StartCoroutine( endTween() );
				} );
		}
	}

	public IEnumerator			endTween()
	{
		//1frame で触ると壊れるので、フレーム終了を待ってから
		yield return new WaitForEndOfFrame();

		// Each move removes the child from this transform, so index 0 reaches the next child until
		// none remain.
		while( transform.childCount > 0 )
		{
			Transform child = transform.GetChild( 0 );
			child.transform.parent = transform.parent;
		}
		Destroy( gameObject );
		yield return null;
	}

	[ContextMenu("Play")]
	public UITweener	playForward( bool resetFactorFlag = false )
	{
		float longest = 0f;
		UITweener result = null;

		foreach( Unit tween in tweens ){
			if( resetFactorFlag == true ){
				tween.tween.tweenFactor = 0;		//状態初期化
			}
			tween.tween.delay		= tween.forwardDelay;

			tween.tween.PlayForward();

			//最長の再生時間を取得
			float nowFrameSec = tween.tween.delay + tween.tween.duration;
			if( longest < nowFrameSec )
			{
				longest = nowFrameSec;
				result = tween.tween;
			}

		}
		// Returns null when tweens is empty or every unit totals 0 seconds.
		return result;
	}

	[ContextMenu("Reverse")]
	public UITweener	playReverse( bool resetFactorFlag = false )
	{
		float longest = 0f;
		UITweener result = null;

		foreach( Unit tween in tweens )
		{
			if( resetFactorFlag == true ){
				tween.tween.tweenFactor = 1;		//状態初期化
			}
			tween.tween.delay			= tween.reverseDelay;

			tween.tween.PlayReverse();

			//最長の再生時間を取得
			float nowFrameSec = tween.tween.delay + tween.tween.duration;
			if( longest < nowFrameSec )
			{
				longest = nowFrameSec;
				result = tween.tween;
			}
		}

		return result;
	}
	public void	skip( bool reverseFlag=false )
	{
		foreach( Unit unit in tweens )
		{
			if( reverseFlag == true )
			{
				if( unit.tween != null )
				{
					// A reverse skip sets factor 0 with no delay, and a forward skip sets 1, so
					// each tween is already at its end point.
					unit.tween.tweenFactor			= 0;		//状態初期化
					unit.tween.delay				= 0;
					unit.tween.PlayReverse();
				}
			}
			else
			{
				if( unit.tween != null )
				{
					unit.tween.tweenFactor			= 1;		//状態初期化
					unit.tween.delay				= 0;
					unit.tween.PlayForward();
				}
			}
		}
	}

	public void setDurationVol(float vol)
	{
		for(int i = 0;i < tweens.Count;i++)
		{
			// Values are written back, so calls compound: applying 0.5 twice leaves a quarter.
			tweens[i].forwardDelay = tweens[i].forwardDelay * vol;
			tweens[i].reverseDelay = tweens[i].reverseDelay * vol;
			tweens[i].tween.duration = tweens[i].tween.duration * vol;
		}
	}
}
