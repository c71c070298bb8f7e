/*
 * A position tween that always starts from where the object is now. Forward moves from the current
 * position to the inspector's original "to", and reverse moves back to the original "from"; Awake
 * stores both ends before they get changed.
 */
using UnityEngine;

public class TweenTogglePos : TweenPosition
{
	public bool toggle = false;
	Vector3 posFrom;
	Vector3 posTo;

	void Awake()
	{
		posFrom = from;
		posTo = to;
	}

	[ContextMenu("PlayReverse")]
	public void PlayReverse()
	{
		toggle = true;
		// With the factor at 1 and "to" set to the current position, reverse playback starts right
		// where the object is, without a jump.
		tweenFactor = 1f;
		to = transform.localPosition;
		from = posFrom;
		base.PlayReverse();
	}

	[ContextMenu("PlayForward")]
	public void PlayForward()
	{
		toggle = false;
		tweenFactor = 0f;
		// The stored posTo is used because "to" may have been overwritten by a previous
		// PlayReverse.
		to = posTo;
		from = transform.localPosition;
		base.PlayForward();
	}

}
