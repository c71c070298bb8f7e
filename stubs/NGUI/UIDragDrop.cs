// Stand-in for NGUI: UIDragDropItem and UIDragDropContainer (replacement written from the game's calls). An item
// answers the press / drag messages (OnPress, OnDragStart, OnDrag, OnDragEnd) that NGUI's UICamera sends: it lifts
// itself (or a clone) out of its grid/table, follows the drag, and on release lands in the container under the
// touch (UICamera.hoveredObject) or goes back. Game subclasses override the virtual steps.
using System.Collections.Generic;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical }

	/// <summary>Items being dragged now.</summary>
	public static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

	/// <summary>With a restriction, only a drag mostly along that axis picks the item up; one across it is left to the scroll view.</summary>
	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIButton mButton;
	protected UIGrid mGrid;
	protected UITable mTable;

	protected bool mPressed;
	protected bool mDragging;
	bool mWaitDirection;
	bool mIsClone;
	UIDragDropItem mClone;

	protected virtual void Awake()
	{
		mTrans = transform;
		mCollider = NGUITools.Find<Collider>(gameObject);
		mCollider2D = NGUITools.Find<Collider2D>(gameObject);
	}

	protected virtual void Start() { mButton = NGUITools.Find<UIButton>(gameObject); }

	protected virtual void OnPress(bool isPressed) { mPressed = isPressed; }

	protected virtual void OnDragStart()
	{
		if (!enabled || !mPressed) return;
		if (restriction == Restriction.None) StartDragging();
		else mWaitDirection = true;
	}

	void OnDrag(Vector2 delta)
	{
		if (mWaitDirection)
		{
			mWaitDirection = false;
			bool alongAxis = restriction == Restriction.Vertical ? Mathf.Abs(delta.y) > Mathf.Abs(delta.x) : Mathf.Abs(delta.x) > Mathf.Abs(delta.y);
			if (alongAxis) StartDragging();
		}
		if (mClone != null) { mClone.OnDrag(delta); return; }
		if (mDragging) OnDragDropMove(delta);
	}

	void OnDragEnd()
	{
		mWaitDirection = false;
		if (mClone != null) { UIDragDropItem c = mClone; mClone = null; c.StopDragging(UICamera.hoveredObject); return; }
		StopDragging(UICamera.hoveredObject);
	}

	/// <summary>Picks up the item, or a copy of it beside it when cloneOnDrag is set.</summary>
	public virtual void StartDragging()
	{
		if (mDragging) return;
		if (!cloneOnDrag) { mDragging = true; OnDragDropStart(); return; }
		GameObject copy = Instantiate(gameObject) as GameObject;
		copy.transform.parent = transform.parent;
		copy.transform.localPosition = transform.localPosition;
		copy.transform.localRotation = transform.localRotation;
		copy.transform.localScale = transform.localScale;
		UIDragDropItem item = NGUITools.Find<UIDragDropItem>(copy);
		if (item == null) return;
		mPressed = false;
		mClone = item;
		item.mIsClone = true;
		item.cloneOnDrag = false;
		item.mPressed = true;
		item.mDragging = true;
		item.Start();
		item.OnClone(gameObject);
		item.OnDragDropStart();
	}

	/// <summary>Drops the item on surface (the object under the touch, or null).</summary>
	public void StopDragging(GameObject surface)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(surface);
	}

	/// <summary>Called on a fresh clone with the object it was copied from.</summary>
	protected virtual void OnClone(GameObject original) { mTrans = transform; }

	protected virtual void OnDragDropStart()
	{
		if (!draggedItems.Contains(this)) draggedItems.Add(this);
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		else if (mCollider2D != null) mCollider2D.enabled = false;
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		TweenPosition tp = NGUITools.Find<TweenPosition>(gameObject);
		if (tp != null) tp.enabled = false;
		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition = mTrans.localPosition + new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>Lands in the container under surface, else goes back to where it came from (a clone is removed).</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		else if (mCollider2D != null) mCollider2D.enabled = true;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		if (container != null)
		{
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 p = mTrans.localPosition;
			mTrans.localPosition = new Vector3(p.x, p.y, 0f);
		}
		else if (mIsClone) { OnDragDropEnd(); Destroy(gameObject); return; }
		else mTrans.parent = mParent;
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { draggedItems.Remove(this); }
}

/// <summary>A place where dragged items can land; they go under reparentTarget (this object unless set).</summary>
public class UIDragDropContainer : MonoBehaviour
{
	[field: SerializeField] public Transform reparentTarget { get; set; }
}
