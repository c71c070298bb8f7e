// Stand-in for NGUI: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UIAtlas, UISpriteAnimation and UIPanel
// (replacement written from the game's calls). Nothing is drawn: widgets keep colour, alpha, depth, size, pivot,
// sprite/texture and anchors; anchored rects follow their targets each frame.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One edge's anchor: a point at relative (0..1) across target's rect, plus absolute pixels.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	GameObject mGo;
	UIRect mParent;
	bool mParentFound;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }

	/// <summary>The nearest rect above this one.</summary>
	public UIRect parent
	{
		get
		{
			if (!mParentFound) { mParentFound = true; mParent = NGUITools.FindInParents<UIRect>(transform.parent); }
			return mParent;
		}
	}

	public abstract float alpha { get; set; }

	/// <summary>Sets the rect from its lower-left corner and size, in the parent's space.</summary>
	public abstract void SetRect(float x, float y, float width, float height);

	/// <summary>The rect's edges in the parent's space.</summary>
	protected abstract void GetRect(out float left, out float bottom, out float right, out float top);

	public virtual void ParentHasChanged() { mParentFound = false; }

	protected virtual void Awake() { mGo = gameObject; }
	protected void Start() { UpdateAnchors(); }
	public void Update() { UpdateAnchors(); }

	/// <summary>Anchors all four edges to go's rect, offset by the given pixels.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor = new AnchorPoint(0f) { target = t, absolute = left };
		bottomAnchor = new AnchorPoint(0f) { target = t, absolute = bottom };
		rightAnchor = new AnchorPoint(1f) { target = t, absolute = right };
		topAnchor = new AnchorPoint(1f) { target = t, absolute = top };
		UpdateAnchors();
	}

	/// <summary>Moves the anchored edges onto their targets (left/right and bottom/top in pairs).</summary>
	protected void UpdateAnchors()
	{
		bool h = leftAnchor.target != null && rightAnchor.target != null;
		bool v = bottomAnchor.target != null && topAnchor.target != null;
		if (!h && !v) return;
		float l, b, r, t;
		GetRect(out l, out b, out r, out t);
		if (h) { l = Edge(leftAnchor, true); r = Edge(rightAnchor, true); }
		if (v) { b = Edge(bottomAnchor, false); t = Edge(topAnchor, false); }
		SetRect(l, b, r - l, t - b);
	}

	float Edge(AnchorPoint a, bool horizontal)
	{
		float l, b, r, t;
		RectOf(a.target, out l, out b, out r, out t);
		float v = (horizontal ? l + a.relative * (r - l) : b + a.relative * (t - b)) + a.absolute;
		Vector3 s = a.target.lossyScale;
		Vector3 world = a.target.position + (horizontal ? new Vector3(v * s.x, 0f, 0f) : new Vector3(0f, v * s.y, 0f));
		Vector3 p = transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
		return horizontal ? p.x : p.y;
	}

	/// <summary>A transform's rect in its own space: its widget, else its clipping panel, else the screen.</summary>
	static void RectOf(Transform target, out float l, out float b, out float r, out float t)
	{
		UIWidget w = NGUITools.Find<UIWidget>(target.gameObject);
		if (w != null)
		{
			Vector2 po = w.pivotOffset;
			l = -po.x * w.width; b = -po.y * w.height; r = l + w.width; t = b + w.height;
			return;
		}
		UIPanel p = NGUITools.Find<UIPanel>(target.gameObject);
		if (p != null && p.baseClipRegion.z > 0f)
		{
			Vector4 c = p.baseClipRegion;
			l = c.x - c.z * 0.5f; r = c.x + c.z * 0.5f; b = c.y - c.w * 0.5f; t = c.y + c.w * 0.5f;
			return;
		}
		r = Screen.width * 0.5f; t = Screen.height * 0.5f; l = -r; b = -t;
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	/// <summary>Called with the material the widget is drawn with (kept; nothing is drawn here).</summary>
	public delegate void OnRenderCallback(Material mat);
	public OnRenderCallback onRender;

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	UIPanel mPanel;

	public Pivot pivot = Pivot.Center;
	public int depth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Max(0f, Mathf.Min(1f, value)); } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// <summary>Where the pivot sits across the rect: (0,0) lower-left to (1,1) upper-right.</summary>
	public Vector2 pivotOffset { get { return PivotOffset(pivot); } }

	public static Vector2 PivotOffset(Pivot pivot)
	{
		int p = (int)pivot;
		return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
	}

	public UIPanel panel
	{
		get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject); return mPanel; }
	}

	public override void ParentHasChanged() { base.ParentHasChanged(); mPanel = null; }

	protected override void Awake() { base.Awake(); mPanel = null; }

	/// <summary>Snaps the position to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z);
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		this.width = Mathf.RoundToInt(width);
		this.height = Mathf.RoundToInt(height);
		transform.localPosition = new Vector3(x + po.x * width, y + po.y * height, transform.localPosition.z);
	}

	protected override void GetRect(out float left, out float bottom, out float right, out float top)
	{
		Vector2 po = pivotOffset;
		Vector3 p = transform.localPosition;
		left = p.x - po.x * width; bottom = p.y - po.y * height; right = left + width; top = bottom + height;
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum AdvancedType { Invisible, Sliced, Tiled }

	public AdvancedType leftType = AdvancedType.Sliced;
	public AdvancedType rightType = AdvancedType.Sliced;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Max(0f, Mathf.Min(1f, value)); } }
}

/// <summary>A texture atlas: the names of the sprites it holds.</summary>
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteList = new List<string>();
}

public class UISprite : UIBasicSprite
{
	[field: SerializeField] public UIAtlas atlas { get; set; }
	[field: SerializeField] public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	[field: SerializeField] public Texture mainTexture { get; set; }
	public bool fixedAspect;

	/// <summary>Sizes the widget to its texture.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

/// <summary>Plays the atlas sprites whose names start with namePrefix on the sprite beside it.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	protected UISprite mSprite;
	protected float mDelta;
	protected int mIndex;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		mDelta -= rate;
		if (++mIndex >= mSpriteNames.Count) { mIndex = 0; mActive = loop; }
		if (mActive && mIndex >= 0) mSprite.spriteName = mSpriteNames[mIndex];
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (string n in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(namePrefix) || n.StartsWith(namePrefix)) mSpriteNames.Add(n);
		mSpriteNames.Sort(string.CompareOrdinal);
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}

/// <summary>A draw group: alpha, depth and the clipping rect of its children.</summary>
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	/// <summary>Clip centre (x, y) and size (z, w) in the panel's space; size 0 means no clipping.</summary>
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Max(0f, Mathf.Min(1f, value)); } }

	/// <summary>The visible size: the clip rect, or the screen when not clipping.</summary>
	public Vector2 GetViewSize()
	{
		if (baseClipRegion.z > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		Vector3 p = transform.localPosition;
		baseClipRegion = new Vector4(x + width * 0.5f - p.x, y + height * 0.5f - p.y, width, height);
	}

	protected override void GetRect(out float left, out float bottom, out float right, out float top)
	{
		Vector3 p = transform.localPosition;
		Vector2 size = GetViewSize();
		left = p.x + baseClipRegion.x - size.x * 0.5f; bottom = p.y + baseClipRegion.y - size.y * 0.5f;
		right = left + size.x; top = bottom + size.y;
	}
}
