// Stand-in for NGUI: UIScrollView, UIDragScrollView, UIProgressBar, UISlider and UIScrollBar (replacement written from
// the game's calls). A scroll view moves its content by shifting its transform against its panel's clipOffset,
// measures the content from its widgets, and reports to its scroll bars; bars keep their value and run onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	/// <summary>Pixels moved by a Scroll of 1.</summary>
	public float scrollWheelPixels = 100f;

	// The unwritten prefab's view holds its bars: one asked for that was never set is made (beside it, named after it).
	[SerializeField] UIProgressBar mHBar, mVBar;
	public UIProgressBar horizontalScrollBar { get => mHBar ??= (transform.parent ?? transform).Find("horizontalScrollBar").GetComponent<UIScrollBar>(); set => mHBar = value; }
	public UIProgressBar verticalScrollBar { get => mVBar ??= (transform.parent ?? transform).Find("verticalScrollBar").GetComponent<UIScrollBar>(); set => mVBar = value; }
	/// <summary>Set by a UICenterOnChild below this view when it is enabled.</summary>
	// The centring component under it (the unwritten scene's, made when first asked for).
	UICenterOnChild mCenterOnChild;
	public UICenterOnChild centerOnChild { get => mCenterOnChild ??= GetComponentInChildren<UICenterOnChild>(); set => mCenterOnChild = value; }

	UIPanel mPanel;
	bool mPressed;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// <summary>Pressed and moved since the press.</summary>
	public bool isDragging { get; private set; }

	/// <summary>The centre of the visible area in this view's space.</summary>
	public Vector3 viewCenter
	{
		get { Vector4 c = panel.baseClipRegion; Vector2 o = panel.clipOffset; return new Vector3(c.x + o.x, c.y + o.y, 0f); }
	}

	/// <summary>Moves the content by rel (along the movement axes) while the visible area stays put.</summary>
	public void MoveRelative(Vector3 rel)
	{
		if (movement == Movement.Horizontal) rel.y = 0f;
		else if (movement == Movement.Vertical) rel.x = 0f;
		rel.z = 0f;
		transform.localPosition = transform.localPosition + rel;
		panel.clipOffset = new Vector2(panel.clipOffset.x - rel.x, panel.clipOffset.y - rel.y);
		UpdateScrollbars();
	}

	/// <summary>Aligns the content's contentPivot corner with the same corner of the visible area.</summary>
	public void ResetPosition()
	{
		Vector2 min, max;
		if (!Bounds(transform, false, out min, out max)) { UpdateScrollbars(); return; }
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		Vector2 size = panel.GetViewSize();
		Vector3 c = viewCenter;
		float vx = c.x - size.x * 0.5f + po.x * size.x, vy = c.y - size.y * 0.5f + po.y * size.y;
		float cx = min.x + po.x * (max.x - min.x), cy = min.y + po.y * (max.y - min.y);
		MoveRelative(new Vector3(vx - cx, vy - cy, 0f));
	}

	/// <summary>A mouse-wheel style scroll: positive shows content further back (up / left).</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		MoveRelative(new Vector3(delta * scrollWheelPixels, -delta * scrollWheelPixels, 0f));
	}

	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (!pressed) isDragging = false;
	}

	public void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		isDragging = true;
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}

	/// <summary>Bar size = visible part of the content; bar value = how far the view has moved through it.</summary>
	void UpdateScrollbars()
	{
		if (mHBar == null && mVBar == null) return;
		Vector2 min, max;
		if (!Bounds(transform, false, out min, out max)) return;
		Vector2 size = panel.GetViewSize();
		Vector3 c = viewCenter;
		SetBar(mHBar, max.x - min.x, size.x, c.x - size.x * 0.5f - min.x);
		SetBar(mVBar, max.y - min.y, size.y, max.y - (c.y + size.y * 0.5f));
	}

	static void SetBar(UIProgressBar bar, float content, float view, float moved)
	{
		if (bar == null) return;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null) sb.barSize = content > 0f ? view / content : 1f;
		bar.value = content > view ? moved / (content - view) : 0f;
	}

	/// <summary>Bounds of the enabled widgets under root, in root's space (with root's own widget and scale: in its parent's space, relative to its position).</summary>
	public static bool Bounds(Transform root, bool includeRoot, out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool any = false;
		if (includeRoot) Walk(root, Vector3.zero, root.localScale, ref any, ref min, ref max);
		else for (int i = 0; i < root.childCount; ++i) { Transform c = root.GetChild(i); Walk(c, c.localPosition, c.localScale, ref any, ref min, ref max); }
		if (!any) { min = Vector2.zero; max = Vector2.zero; }
		return any;
	}

	static void Walk(Transform t, Vector3 pos, Vector3 scale, ref bool any, ref Vector2 min, ref Vector2 max)
	{
		if (!t.gameObject.activeSelf) return;
		UIWidget w = NGUITools.Find<UIWidget>(t.gameObject);
		if (w != null && w.enabled)
		{
			Vector2 po = w.pivotOffset;
			float x0 = pos.x - po.x * w.width * scale.x, x1 = x0 + w.width * scale.x;
			float y0 = pos.y - po.y * w.height * scale.y, y1 = y0 + w.height * scale.y;
			min = new Vector2(Mathf.Min(min.x, Mathf.Min(x0, x1)), Mathf.Min(min.y, Mathf.Min(y0, y1)));
			max = new Vector2(Mathf.Max(max.x, Mathf.Max(x0, x1)), Mathf.Max(max.y, Mathf.Max(y0, y1)));
			any = true;
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			Vector3 lp = c.localPosition, ls = c.localScale;
			Walk(c, pos + new Vector3(lp.x * scale.x, lp.y * scale.y, 0f), new Vector3(scale.x * ls.x, scale.y * ls.y, scale.z * ls.z), ref any, ref min, ref max);
		}
	}
}

/// <summary>Passes presses and drags on its object to a scroll view (the one above it unless set).</summary>
public class UIDragScrollView : MonoBehaviour
{
	[SerializeField] UIScrollView mScroll;

	public UIScrollView scrollView
	{
		get { if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject); return mScroll; }
		set { mScroll = value; }
	}

	void OnPress(bool pressed) { if (enabled && scrollView != null) scrollView.Press(pressed); }
	void OnDrag(Vector2 delta) { if (enabled && scrollView != null) scrollView.Drag(delta); }
}

/// <summary>A 0..1 value; a change runs onChange with current set to this bar.</summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Max(0f, Mathf.Min(1f, value));
			if (v == mValue) return;
			mValue = v;
			UIProgressBar before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider
{
	[SerializeField] float mSize = 1f;

	/// <summary>The part of the content that is visible, 0..1.</summary>
	public float barSize { get { return mSize; } set { mSize = Mathf.Max(0f, Mathf.Min(1f, value)); } }
}
