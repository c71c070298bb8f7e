/*
 * Shows or hides a window by playing two lists of tweens. If the list it needs is empty, it plays
 * the other list in reverse. The optional callback is attached to the tween with the longest
 * duration plus delay, so it fires once everything has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TweenWindow : MonoBehaviour
{
	public bool isShow = false;
	public List<UITweener> ShowTweens;
	public List<UITweener> HideTweens;

	void Start ()
	{
	}
	void Update ()
	{
	}

	/// <summary>
	/// A coroutine; it only delays when started through StartCoroutine.
	/// </summary>
	public IEnumerator DelayShow(float fDelay, EventDelegate.Callback onFinished = null)
	{
		yield return new WaitForSeconds(fDelay);
		Show(onFinished);
	}
	public IEnumerator DelayHide(float fDelay, EventDelegate.Callback onFinished = null)
	{
		yield return new WaitForSeconds(fDelay);
		Hide(onFinished);
	}

	[ContextMenu("Show")]
	public virtual void Show(EventDelegate.Callback onFinished = null)
	{
		UITweener longest = null;
		isShow = true;

		if (ShowTweens.Count > 0)
		{
			foreach (UITweener tween in ShowTweens)
			{
				// The longest tween is picked by duration + delay; on a tie the first one is kept.
				if (longest == null || longest.duration + longest.delay <
				    tween.duration + tween.delay)
					longest = tween;
				tween.tweenFactor = 0f;
				// Resetting the factor restarts the tween from its start, and clearing onFinished
				// drops callbacks left from an earlier call.
				tween.onFinished.Clear();
				tween.PlayForward();
			}
		}
		else if (HideTweens.Count > 0)
		{
			foreach (UITweener tween in HideTweens)
			{
				if (longest == null || longest.duration + longest.delay <
				    tween.duration + tween.delay)
					longest = tween;
				tween.tweenFactor = 1f;
				tween.onFinished.Clear();
				tween.PlayReverse();
			}
		}

		// If both lists are empty there is no longest tween and the callback is never called.
		if (onFinished != null && longest != null)
		{
			// Set replaces the list with the callback; the lambda added after it clears the list
			// once it fires, so the callback runs only once.
			EventDelegate.Set(longest.onFinished, onFinished);
			EventDelegate.Add(longest.onFinished, () => {
				longest.onFinished.Clear();
			});
		}
	}

	[ContextMenu("Hide")]
	public virtual void Hide(EventDelegate.Callback onFinished = null)
	{
		UITweener longest = null;
		isShow = false;

		// Mirrors Show: the hide tweens play forward, or else the show tweens play in reverse from
		// factor 1.
		if (HideTweens.Count > 0)
		{
			foreach (UITweener tween in HideTweens)
			{
				if (longest == null || longest.duration + longest.delay <
				    tween.duration + tween.delay)
					longest = tween;
				tween.tweenFactor = 0f;
				tween.onFinished.Clear();
				tween.PlayForward();
			}
		}
		else if (ShowTweens.Count > 0)
		{
			foreach (UITweener tween in ShowTweens)
			{
				if (longest == null || longest.duration + longest.delay <
				    tween.duration + tween.delay)
					longest = tween;
				tween.tweenFactor = 1f;
				tween.onFinished.Clear();
				tween.PlayReverse();
			}
		}

		if (onFinished != null && longest != null)
		{
			EventDelegate.Set(longest.onFinished, onFinished);
			EventDelegate.Add(longest.onFinished, () => {
				longest.onFinished.Clear();
			});
		}
	}

}
