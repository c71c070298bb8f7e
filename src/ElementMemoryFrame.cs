/*
 * Board frame element whose live instances are all kept in the static frameList, so FindNearFrame
 * can return the frame closest to a given transform. Create builds a frame from a
 * MemoryFrameElementData record at unit scale in non-editable mode. GetData writes position,
 * rotation, depth and count back out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElementMemoryFrame : BoardElement
{
	[Header("ElementMemoryFrame")]
	public UISprite sprite;

	public static List<ElementMemoryFrame> frameList = new List<ElementMemoryFrame>();

	/// <summary>
	/// Registration here and removal in OnDestroy keep frameList limited to existing frames.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		ElementMemoryFrame.frameList.Add(this);
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		ElementMemoryFrame.frameList.Remove(this);
	}

	/// <summary>
	/// Linear scan by world-space distance. Because the comparison is less-or-equal, a tie goes to
	/// the frame later in frameList. An empty list returns null.
	/// </summary>
	public static ElementMemoryFrame FindNearFrame(Transform from)
	{
		ElementMemoryFrame result = null;
		float num = float.MaxValue;
		foreach (ElementMemoryFrame elementMemoryFrame in ElementMemoryFrame.frameList)
		{
			float num2 = Vector3.Distance(from.position, elementMemoryFrame.transform.position);
			if (num2 <= num)
			{
				num = num2;
				result = elementMemoryFrame;
			}
		}
		return result;
	}

	public static ElementMemoryFrame Create(Transform Parent, MemoryBoard.MemoryFrameElementData Data)
	{
		ElementMemoryFrame elementMemoryFrame = UnityEngine.Object.Instantiate<ElementMemoryFrame>(UnityEngine.Resources.Load<ElementMemoryFrame>("Prefab/Board/Dynamic/ElementMemoryFrame"));
		elementMemoryFrame.transform.parent = Parent;
		elementMemoryFrame.transform.localScale = Vector3.one;
		elementMemoryFrame.transform.localPosition = Data.pos;
		elementMemoryFrame.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Data.rotZ));
		// Frames are always created non-editable, whatever mode the caller uses for other
		// elements, and the record's scl is ignored.
		elementMemoryFrame.mode = BoardElement.MODE.NON_EDITTABLE;
		elementMemoryFrame.value = Data.num;
		elementMemoryFrame.opType = Data.opType;
		elementMemoryFrame.id = Data.id;
		elementMemoryFrame.type = Data.type;
		elementMemoryFrame.SetDepth(Data.depth);
		elementMemoryFrame.OnValidate();
		return elementMemoryFrame;
	}

	/// <summary>
	/// Unlike ElementMemory, nested child elements get the same depth as the frame itself.
	/// </summary>
	public override void SetDepth(int d)
	{
		base.SetDepth(d);
		base.GetComponent<UIWidget>().depth = d;
		foreach (Transform child in this.childsParent)
		{
			BoardElement component = child.GetComponent<BoardElement>();
			if (component != null)
			{
				component.SetDepth(d);
			}
		}
	}

	public override int GetDepth()
	{
		return base.GetComponent<UIWidget>().depth;
	}

	public override string GetCompId()
	{
		return "memory_frame" + this.type + "_" + this.id;
	}

	/// <summary>
	/// Disables this component on every validation before running the base validation.
	/// </summary>
	public override void OnValidate()
	{
		if (base.gameObject != null)
		{
			base.enabled = false;
			base.OnValidate();
		}
	}

	/// <summary>
	/// The record carries no scale, matching Create, which always uses unit scale.
	/// </summary>
	public override MemoryBoard.ElementData GetData()
	{
		return new MemoryBoard.MemoryFrameElementData
		{
			obj = this,
			id = this.id,
			type = this.type,
			opType = this.opType,
			pos = base.transform.localPosition,
			rotZ = base.transform.localRotation.eulerAngles.z,
			depth = base.GetComponent<UIWidget>().depth,
			num = this.value
		};
	}
}
