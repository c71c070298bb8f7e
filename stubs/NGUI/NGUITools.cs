// Stand-in for NGUI: NGUITools, UIRoot and UICamera (replacement written from the game's calls).
// Nothing is drawn; UICamera keeps the event state that the text player sets when it taps.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Detaches and destroys every child, so a layout made in the same frame no longer sees them.</summary>
	public static void DestroyChildren(Transform t)
	{
		if (t == null) return;
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = Find<T>(t.gameObject);
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Tells the widgets under go that their parent changed, so each finds its panel again.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		if (go == null) return;
		foreach (UIRect rect in go.GetComponentsInChildren<UIRect>()) rect.ParentHasChanged();
	}

	/// <summary>The component of type T on go, or null; never adds one.</summary>
	internal static T Find<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] all = go.GetComponents<T>();
		return all != null && all.Length > 0 ? all[0] : null;
	}
}

/// <summary>The top of an NGUI hierarchy; every enabled root is in list.</summary>
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public bool fitWidth;
	public bool fitHeight = true;

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

/// <summary>The event camera: which camera handles input and where the last touch hit.</summary>
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();
	static Camera mCurrent;

	/// <summary>The object under the last touch (set by whatever delivers touches).</summary>
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;
	public static Vector3 lastWorldPosition;

	/// <summary>The first UI event camera, or the main camera when none is registered.</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list)
			{
				Camera cam = NGUITools.Find<Camera>(c.gameObject);
				if (cam != null) return cam;
			}
			return Camera.main;
		}
	}

	/// <summary>The camera that sent the current event (the main UI camera outside events).</summary>
	public static Camera currentCamera
	{
		get { return mCurrent != null ? mCurrent : mainCamera; }
		set { mCurrent = value; }
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}
