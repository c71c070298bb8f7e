/*
 * Places one memory card on a board. Create builds the card from a MemoryElemenData record and
 * fills its MemoryData from the AppMgr.memoryDataList cache, or else from the record's own rarity
 * and addition level. It then starts loadMemoryTexture to fetch the large icon and orient it by
 * direction. OnValidate derives the addition level from value and rarity and drives the
 * AdditionEffect overlay. GetData turns the live transform back into a record for saving, and
 * SetDepth keeps the texture, labels, rarity effect and nested elements stacked just above one
 * another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementMemory : BoardElement
{
	/// <summary>
	/// Shared by every memory element: when false, a drop outside a valid board position no longer
	/// deletes the element in OnDragDropRelease.
	/// </summary>
	public static bool isDeletable = true;

	[Header("ElementMemory")]
	public UITexture texture;

	public UISprite selectSprite;

	public int masterMemoryId;

	public int userMemoryId;

	public int direction;

	public MemoryData data;

	public string getDate;

	public AdditionEffect additionEffect;

	public List<int> schoolIds = new List<int>();

	public static Queue<ElementMemory> loadstack = new Queue<ElementMemory>();

	private static bool isLoading = false;

	/// <summary>
	/// Queues the instance in the static loadstack and keeps the first AdditionEffect found among
	/// the texture's direct children, so that OnValidate reuses it instead of creating a second
	/// one.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		loadstack.Enqueue(this);
		for (int i = 0; i < this.texture.transform.childCount; i++)
		{
			Transform child = this.texture.transform.GetChild(i);
			AdditionEffect component = child.GetComponent<AdditionEffect>();
			if (component != null)
			{
				this.additionEffect = component;
				return;
			}
		}
	}

	private void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Builds a card from a saved record. The value argument becomes both value and maxValue, and
	/// MemoryElemenData.CreateInstance passes the record's num here. Scale comes from Data.scl,
	/// which Parse has already multiplied by 4.
	/// </summary>
	public static ElementMemory Create(Transform Parent, MemoryBoard.MemoryElemenData Data, BoardElement.MODE mode = BoardElement.MODE.NON_EDITTABLE, int value = 0)
	{
		ElementMemory elementMemory = UnityEngine.Object.Instantiate<ElementMemory>(UnityEngine.Resources.Load<ElementMemory>("Prefab/Board/Dynamic/ElementMemory"));
		elementMemory.transform.parent = Parent;
		elementMemory.transform.localScale = Vector3.one;
		elementMemory.transform.localPosition = Data.pos;
		elementMemory.transform.localScale = Data.scl;
		elementMemory.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Data.rotZ));
		elementMemory.mode = mode;
		elementMemory.opType = Data.opType;
		elementMemory.id = Data.id;
		elementMemory.type = Data.type;
		elementMemory.SetDepth(Data.depth);
		elementMemory.masterMemoryId = Data.masterMemoryid;
		elementMemory.userMemoryId = Data.userMemoryId;
		elementMemory.direction = Data.direction;
		elementMemory.value = value;
		elementMemory.maxValue = value;
		// A cached user memory wins over the record's fields; getDate is only filled in this
		// branch, so a card built from record data alone keeps its default getDate.
		if (AppMgr.memoryDataList.ContainsKey(Data.userMemoryId))
		{
			elementMemory.data = AppMgr.memoryDataList[Data.userMemoryId];
			elementMemory.getDate = elementMemory.data.getDay.ToString();
		}
		else
		{
			elementMemory.data = new MemoryData();
			elementMemory.data.masterMemoryID = Data.masterMemoryid;
			elementMemory.data.rarity = Data.rarity;
			elementMemory.data.additionLV = Data.additionLv;
			elementMemory.data.direction = (MemoryDef.MemoryDirection)Data.direction;
		}
		// Direction 1 lifts the child anchor to y 97.2 and any other direction uses y 64, matching
		// the texture scaling and select-sprite rotation chosen later in loadMemoryTexture.
		if (Data.direction == 1)
		{
			elementMemory.childsParent.localPosition = new Vector3(0f, 97.2f, 0f);
		}
		else
		{
			elementMemory.childsParent.localPosition = new Vector3(0f, 64f, 0f);
		}
		elementMemory.GetComponent<UIWidget>().depth = 5;
		// The coroutine runs on the AssetLoader instance rather than on this object, so it is not
		// tied to this element's own coroutines.
		AssetLoader.Instance.StartCoroutine(elementMemory.loadMemoryTexture());
		elementMemory.OnValidate();
		return elementMemory;
	}

	public void rarityEffectDepthUpdate()
	{
		if (this.texture == null)
		{
			return;
		}
		AdditionEffectRarity componentInChildren = this.texture.GetComponentInChildren<AdditionEffectRarity>();
		if (componentInChildren != null)
		{
			componentInChildren.setDepth(this.texture.depth + 1);
		}
	}

	/// <summary>
	/// Lays out a small depth band: with d = 8 the texture sits at 8, the labels, buttons and
	/// rarity effect at 9, and child board elements at 11. This fits inside the step of 4 that
	/// MemoryBoard.UpdateElementDepth gives each sibling.
	/// </summary>
	public override void SetDepth(int d)
	{
		base.SetDepth(d);
		this.texture.depth = d;
		this.valueLabel.depth = d + 1;
		this.valueLabelAmount.depth = d + 1;
		this.valueBtns.depth = d + 1;
		AdditionEffectRarity componentInChildren = this.texture.GetComponentInChildren<AdditionEffectRarity>();
		if (componentInChildren != null)
		{
			componentInChildren.setDepth(d+1);
		}
		foreach (Transform child in this.childsParent)
		{
			BoardElement component = child.GetComponent<BoardElement>();
			if (component)
			{
				component.SetDepth(d + 3);
			}
		}
	}

	public override int GetDepth()
	{
		return this.texture.depth;
	}

	public override string GetCompId()
	{
		return "memory" + this.type + "_" + this.masterMemoryId;
	}

	public override long GetNewId()
	{
		return (long)this.userMemoryId;
	}

	/// <summary>
	/// Does nothing for inactive objects or when no MemoryData can be found. Otherwise it
	/// recomputes the addition level from rarity and value - 1. For example, value 1 looks up
	/// addition 0 for that rarity.
	/// </summary>
	public override void OnValidate()
	{
		base.OnValidate();
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (this.data == null && AppMgr.memoryDataList.ContainsKey(this.userMemoryId))
		{
			this.data = AppMgr.memoryDataList[this.userMemoryId];
		}
		if (this.data == null)
		{
			return;
		}
		int additionLv = AppMgr.getMemoryAdditionData(this.data.rarity, this.value - 1).additionLV;
		// An effect is only created once a level above zero is reached; an existing effect from
		// Awake is kept and updated even at level 0.
		if (additionLv > 0 && this.additionEffect == null)
		{
			this.additionEffect = AdditionEffect.createInstance(this.texture.transform, null);
		}
		// Top-rarity cards reload their texture on every validation, as the rarity-dependent icon
		// may change with the addition value.
		if (this.data.rarity >= SurfDef.RARITY_MAX)
		{
			base.StartCoroutine(this.loadMemoryTexture());
		}
		if (this.additionEffect == null)
		{
			return;
		}
		// Works on a copy, so the derived additionLV never overwrites the shared MemoryData that
		// may come from AppMgr.memoryDataList.
		MemoryData md = new MemoryData(this.data);
		md.additionLV = additionLv;
		this.additionEffect.setData(md, AdditionEffect.MemorySizeType.Board, true);
		this.additionEffect.changeTexSize(this.texture);
	}

	/// <summary>
	/// Coroutine that loads the large memory icon for addition value - 1 into texture. It then
	/// attaches or updates a MemoryLEffectAttacher one depth above the texture and applies
	/// direction-based scale and selection rotation.
	/// </summary>
	public IEnumerator loadMemoryTexture()
	{
		if (this.data == null)
		{
			if (AppMgr.memoryDataList.ContainsKey(this.userMemoryId))
			{
				this.data = AppMgr.memoryDataList[this.userMemoryId];
				this.getDate = this.data.getDay.ToString();
			}
			else
			{
				this.data = new MemoryData();
				this.data.masterMemoryID = this.masterMemoryId;
			}
		}
		MemoryData tempData = new MemoryData(this.data);
		tempData.addition = this.value - 1;
		ASSET asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, tempData, -1);
		yield return AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(this.texture, asset));
		// The element may be destroyed while the asset loads, so work stops if the texture is
		// gone.
		if (this.texture == null)
		{
			yield break;
		}
		MemoryLEffectAttacher temp = this.texture.gameObject.GetComponent<MemoryLEffectAttacher>();
		if (temp == null)
		{
			temp = this.texture.gameObject.AddComponent<MemoryLEffectAttacher>();
		}
		if (temp != null)
		{
			temp.m_EnableEffectB = false;
			temp.m_Depth = this.texture.depth + 1;
			temp.m_EffectScale = new Vector3(0.24f, 0.37f, 1f);
		}
		// Only directions from 1 to MEMORY_DIRECTION_SIZE.Length - 1 change the scale; direction 0
		// or an out-of-range value keeps the prefab scale.
		if (MemoryDef.MEMORY_DIRECTION_SIZE.Length > this.direction && this.direction > 0)
		{
			this.texture.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[this.direction];
		}
		// Direction 1 leaves the selection sprite unrotated; every other direction turns it 90
		// degrees.
		if (this.direction == 1)
		{
			this.selectSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			this.selectSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		}
		yield break;
	}

	/// <summary>
	/// Snapshots the current local transform and value into a new record; depth is read from the
	/// texture, which SetDepth keeps equal to the assigned depth.
	/// </summary>
	public override MemoryBoard.ElementData GetData()
	{
		return new MemoryBoard.MemoryElemenData
		{
			obj = this,
			id = this.id,
			type = this.type,
			opType = this.opType,
			pos = base.transform.localPosition,
			rotZ = base.transform.localRotation.eulerAngles.z,
			scl = base.transform.localScale,
			depth = this.texture.depth,
			num = this.value,
			masterMemoryid = this.masterMemoryId,
			userMemoryId = this.userMemoryId,
			direction = this.direction
		};
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		UIDragDropContainer component = (surface != null) ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		// A release at a position MemoryBoardEditor rejects removes the element before the base
		// drop handling runs.
		if (!MemoryBoardEditor.isCorrectPos(this, true) && ElementMemory.isDeletable)
		{
			this.Delete(true);
		}
		base.OnDragDropRelease(surface);
	}

	protected override void OnClone(GameObject original)
	{
		Vector3 vector;
		vector = new Vector3();
		if (base.transform.parent != null)
		{
			vector = base.transform.parent.localScale;
		}
		// Cancels the parent's scale on the clone: with a parent scale of (2, 2, 1) the clone gets
		// (0.5, 0.5, 1).
		base.transform.localScale = new Vector3(1f / vector.x, 1f / vector.y, 1f / vector.z);
		// Clones made before the icon finished loading start their own load.
		if (this.texture.mainTexture == null)
		{
			base.StartCoroutine(this.loadMemoryTexture());
		}
		base.OnClone(original);
	}

	public enum MemorySize
	{
		S,
		L
	}
}
