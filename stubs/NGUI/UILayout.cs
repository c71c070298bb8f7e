// Stand-in for NGUI: UIGrid, UITable, UIWrapContent and UICenterOnChild (replacement written from the game's calls).
// Grids and tables really place their children (cells, sorting, columns, widget bounds); wrap contents keep items
// around the view; center-on-child moves the scroll view so the chosen child is in the middle.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;
	/// <summary>Orders the children when sorting is None or Custom.</summary>
	public Comparison<Transform> onCustomSort;

	bool mReposition;

	/// <summary>Setting it true repositions in the next Update.</summary>
	public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

	/// <summary>The children that take part, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	void Start() { Reposition(); enabled = false; }
	void Update() { if (mReposition) Reposition(); enabled = false; }

	/// <summary>Places the children cell by cell (maxPerLine per row or column), the block aligned on pivot.</summary>
	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		if (list.Count == 0) return;
		int perLine = maxPerLine > 0 ? maxPerLine : list.Count;
		int lines = (list.Count + perLine - 1) / perLine;
		int cols = arrangement == Arrangement.Horizontal ? Mathf.Min(perLine, list.Count) : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : Mathf.Min(perLine, list.Count);
		Vector2 po = UIWidget.PivotOffset(pivot);
		float dx = -po.x * (cols - 1) * cellWidth;
		float dy = (1f - po.y) * (rows - 1) * cellHeight;
		for (int i = 0; i < list.Count; ++i)
		{
			int x = i % perLine, y = i / perLine;
			if (arrangement == Arrangement.Vertical) { int s = x; x = y; y = s; }
			list[i].localPosition = new Vector3(x * cellWidth + dx, -y * cellHeight + dy, list[i].localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>Children per row; 0 puts them all in one row.</summary>
	public int columns;
	public Vector2 padding;
	public bool hideInactive = true;

	bool mReposition;

	public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

	void Start() { Reposition(); enabled = false; }
	void Update() { if (mReposition) Reposition(); enabled = false; }

	/// <summary>Lays the children out in rows and columns sized by their widgets' bounds, top-left first.</summary>
	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform c = transform.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rowCount = (list.Count + cols - 1) / cols;
		Vector2[] min = new Vector2[list.Count], max = new Vector2[list.Count];
		float[] colW = new float[cols], rowH = new float[rowCount];
		for (int i = 0; i < list.Count; ++i)
		{
			UIScrollView.Bounds(list[i], true, out min[i], out max[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], max[i].x - min[i].x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], max[i].y - min[i].y);
		}
		float y = 0f;
		for (int r = 0; r < rowCount; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				int i = r * cols + c;
				Transform t = list[i];
				t.localPosition = new Vector3(x + padding.x - min[i].x, -y - padding.y - max[i].y, t.localPosition.z);
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
	}
}

/// <summary>Keeps a row or column of itemSize-spaced children around the scroll view's visible centre.</summary>
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	List<Transform> mChildren = new List<Transform>();
	UIScrollView mScroll;
	Vector2 mLastOffset;

	bool horizontal { get { return mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical; } }

	void Start() { SortBasedOnScrollMovement(); WrapContent(); }

	void Update()
	{
		if (mScroll == null || mScroll.panel.clipOffset == mLastOffset) return;
		WrapContent();
	}

	/// <summary>Orders the children by their place along the scroll direction and spaces them itemSize apart.</summary>
	public void SortBasedOnScrollMovement()
	{
		Collect();
		if (horizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	public void SortAlphabetically()
	{
		Collect();
		mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		ResetChildPositions();
	}

	void Collect()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
	}

	void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Vector3 p = mChildren[i].localPosition;
			mChildren[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, p.z) : new Vector3(0f, -i * itemSize, p.z);
		}
	}

	/// <summary>Moves each child that drifted more than half the strip away from the view centre to the other end.</summary>
	public void WrapContent()
	{
		if (mScroll == null) Collect();
		if (mScroll == null || mChildren.Count == 0) return;
		mLastOffset = mScroll.panel.clipOffset;
		Vector3 centre = mScroll.viewCenter - transform.localPosition;
		float extents = itemSize * mChildren.Count * 0.5f;
		foreach (Transform t in mChildren)
		{
			if (t == null) continue;
			Vector3 p = t.localPosition;
			float d = horizontal ? p.x - centre.x : p.y - centre.y;
			float shift = d < -extents ? extents * 2f : d > extents ? -extents * 2f : 0f;
			if (shift == 0f) continue;
			t.localPosition = horizontal ? new Vector3(p.x + shift, p.y, p.z) : new Vector3(p.x, p.y + shift, p.z);
		}
	}
}

/// <summary>Centres its scroll view on a chosen child and reports it through onCenter.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	UIScrollView mScroll;

	void OnEnable() { FindScroll(); }

	void FindScroll()
	{
		if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScroll != null) mScroll.centerOnChild = this;
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		FindScroll();
		centeredObject = target.gameObject;
		if (mScroll != null)
		{
			Vector3 p = mScroll.transform.InverseTransformPoint(target.position);
			mScroll.MoveRelative(mScroll.viewCenter - p);
		}
		if (onCenter != null) onCenter(centeredObject);
	}
}
