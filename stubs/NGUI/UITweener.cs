// Stand-in for NGUI: UITweener, TweenAlpha, TweenPosition, TweenRotation and TweenScale (replacement written from
// the game's calls). Tweens advance on the frame clock (Time.deltaTime) in Update after their delay, apply their
// value, run Once / Loop / PingPong, and on finishing (Once) disable themselves and run onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	float mWait;
	bool mStarted;

	/// <summary>Progress from 0 (from) to 1 (to).</summary>
	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Max(0f, Mathf.Min(1f, value)); } }

	/// <summary>A tween whose two ends are still the same starts and ends where its object is now (as a freshly added one does).</summary>
	protected virtual void Awake()
	{
		// An unwritten tween on an object that holds one of the game's scripts is that script's tween (a window's
		// open/close), which prefabs hold disabled until the script plays it; others play on their own.
		if (unwritten && System.Array.Exists(gameObject.GetComponents<MonoBehaviour>(), c => c.GetType().Assembly != typeof(UITweener).Assembly)) enabled = false;
		if (HasRange()) return;
		SetStartToCurrentValue();
		SetEndToCurrentValue();
	}

	/// <summary>Whether from and to differ (the tween was given its ends).</summary>
	protected virtual bool HasRange() { return true; }

	void OnDisable() { mStarted = false; }

	protected virtual void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; if (mWait > 0f) return; dt = -mWait; mWait = 0f; }
		mFactor += mDirection * (duration > 0f ? dt / duration : 1f);
		if (style == Style.Loop) { if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor); }
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}
		else if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = Mathf.Max(0f, Mathf.Min(1f, mFactor));
			Sample(mFactor, true);
			enabled = false;
			Finished();
			return;
		}
		Sample(mFactor, false);
	}

	// The tween whose onFinished is running; a tween that finishes again from inside its own
	// onFinished (a callback playing it once more) does not run it again.
	public static UITweener current;

	void Finished()
	{
		if (current == this) return;
		UITweener before = current;
		current = this;
		List<EventDelegate> run = new List<EventDelegate>(onFinished);
		onFinished.RemoveAll(d => d != null && d.oneShot);
		foreach (EventDelegate d in run) if (d != null) d.oneShot = false;
		try { EventDelegate.Execute(run); }
		finally { current = before; }
	}

	/// <summary>Applies the value at factor (through animationCurve).</summary>
	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Max(0f, Mathf.Min(1f, factor));
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(f) : f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	/// <summary>Plays towards to (forward) or from (reverse) from where it is now, taking this frame's step at once;
	/// one already at that end finishes on the next frame (so onFinished added right after the call still runs).</summary>
	public void Play(bool forward)
	{
		if (forward ? mFactor <= 0f : mFactor >= 1f) OnRestart();
		mDirection = forward ? 1f : -1f;
		enabled = true;
		if (forward ? mFactor < 1f : mFactor > 0f) Update();
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction (delay counts again) and applies that value.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnRestart();
		Sample(mFactor, false);
	}

	/// <summary>Called when the tween starts again from one end.</summary>
	protected virtual void OnRestart() { }

	public virtual void SetStartToCurrentValue() { }
	public virtual void SetEndToCurrentValue() { }

	/// <summary>The tween of type T on go (added if missing), set up to play once over duration from its current value.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = null;
		foreach (T t in go.GetComponents<T>()) if (t.tweenGroup == 0) { comp = t; break; }
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		comp.enabled = true;
		return comp;
	}
}

/// <summary>Tweens the alpha of the widget or panel on its object (or the first one below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				mRect = NGUITools.Find<UIRect>(gameObject);
				if (mRect == null) { UIRect[] all = GetComponentsInChildren<UIRect>(); if (all.Length > 0) mRect = all[0]; }
			}
			return mRect;
		}
	}

	public float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set { if (rect != null) rect.alpha = value; }
	}

	protected override bool HasRange() { return from != to; }
	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	// An unwritten tween whose end's coordinates the game reads (a gauge's marker) holds the prefab's path: across the
	// widest widget beside it (the gauge), left end to right end, as wide as that is each time the tween starts again.
	[SerializeField] internal bool across;

	protected override void OnRestart()
	{
		Transform p = transform.parent;
		UIWidget wide = null;
		for (int i = 0; across && p != null && i < p.childCount; i++)
		{
			UIWidget w = p.GetChild(i) != transform ? NGUITools.Find<UIWidget>(p.GetChild(i).gameObject) : null;
			if (w != null && (wide == null || w.width > wide.width)) wide = w;
		}
		if (wide == null) return;
		float x = wide.transform.localPosition.x, half = wide.width / 2f;
		from = new Vector3(x - half, from.y, from.z);
		to = new Vector3(x + half, to.y, to.z);
	}

	protected override bool HasRange() { return from != to; }
	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the local rotation between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override bool HasRange() { return from != to; }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 e = from + (to - from) * factor;
		value = Quaternion.Euler(e.x, e.y, e.z);
	}

	public override void SetStartToCurrentValue() { from = value.eulerAngles; }
	public override void SetEndToCurrentValue() { to = value.eulerAngles; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override bool HasRange() { return from != to; }
	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}
