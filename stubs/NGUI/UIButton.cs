// Stand-in for NGUI: UIButtonColor, UIButton, UIButtonScale and UIEventTrigger (replacement written from the
// game's calls). A click (OnClick, sent like NGUI's UICamera does) runs the onClick delegate list with
// UIButton.current / UIEventTrigger.current set; colours and sprites follow the button's state.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// <summary>The object whose widget takes the colours (this object unless set).</summary>
	[field: SerializeField] public GameObject tweenTarget { get; set; }
	public Color hover = new Color(0.9f, 0.8f, 0.6f);
	public Color pressed = new Color(0.7f, 0.65f, 0.5f);
	public Color disabledColor = Color.gray;

	protected State mState = State.Normal;
	[SerializeField] Color mDefaultColor = Color.white;
	[SerializeField] bool mInitDone;

	/// <summary>The colour of the normal state (the widget's own colour until set).</summary>
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; UpdateColor(true); }
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = NGUITools.Find<UIWidget>(target);
		if (w != null) mDefaultColor = w.color;
	}

	protected virtual void Awake() { Init(); }

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
		UpdateColor(instant);
	}

	/// <summary>Puts the colour of the current state (disabled when not enabled) on the target widget.</summary>
	public void UpdateColor(bool instant)
	{
		Init();
		UIWidget w = NGUITools.Find<UIWidget>(target);
		if (w == null) return;
		w.color = !isEnabled ? disabledColor : mState == State.Pressed ? pressed : mState == State.Hover ? hover : mDefaultColor;
	}

	public virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] bool mSpriteInit;

	/// <summary>Enabled and its collider (if it has one) enabled; setting it switches the collider, else the component.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = NGUITools.Find<Collider>(gameObject);
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = NGUITools.Find<Collider>(gameObject);
			if (c != null) c.enabled = value; else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite shown in the normal state; setting it shows it at once.</summary>
	public string normalSprite
	{
		get { InitSprite(); return mNormalSprite; }
		set
		{
			InitSprite();
			mNormalSprite = value;
			UISprite s = NGUITools.Find<UISprite>(target);
			if (s != null) s.spriteName = value;
		}
	}

	void InitSprite()
	{
		if (mSpriteInit) return;
		mSpriteInit = true;
		UISprite s = NGUITools.Find<UISprite>(target);
		if (s != null) mNormalSprite = s.spriteName;
	}

	/// <summary>A click: runs onClick with current set to this button, when enabled.</summary>
	public virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = before; }
	}
}

/// <summary>Scales its target while pressed.</summary>
public class UIButtonScale : MonoBehaviour
{
	[field: SerializeField] public Transform tweenTarget { get; set; }
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mInitDone;

	public void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Transform t = tweenTarget != null ? tweenTarget : transform;
		if (!mInitDone) { mInitDone = true; mScale = t.localScale; }
		t.localScale = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
	}
}

/// <summary>Runs delegate lists on press, release and click, with current set to this trigger.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	public void OnClick() { Run(onClick); }

	void Run(List<EventDelegate> list)
	{
		if (!enabled) return;
		UIEventTrigger before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}
}
