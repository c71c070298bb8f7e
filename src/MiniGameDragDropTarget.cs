/*
 * A target marker that is pressed, dragged across the court and released once. press puts the
 * marker under the pointer, plays the target sprite's tweens and turns on drag mode. Update then
 * follows the pointer each frame and reports positions to the TouchAction. When the mouse button
 * is released, targetMarkOk is called and the marker locks. setMgr must come first, because press
 * and release do nothing without a TouchAction.
 */
using UnityEngine;

public class MiniGameDragDropTarget : MonoBehaviour
{
	// TouchActionのBox Colliderを有効にするため、
	public BoxCollider Collid;

	public GameObject targetSprite;

	// どっかいってー
	private UITweener[] targetTweens;

	private TouchAction touchAction;

	/// <summary>
	/// Spawn offset under the parent, shared by all instances; press replaces the position with the
	/// pointer's.
	/// </summary>
	private static Vector3 initPos = new Vector3(0.0f, -18.0f, -10.0f);

	// 一回当てたら終わってほしいな　ヨロシクな
	private bool isTap;
	// タップしたとき、スワイプ入力が入らないように
	private bool isDragDrop;

	private Vector3 firstPos = new Vector3();

	public static MiniGameDragDropTarget createMiniGameDragDropTarget(Transform parentTrans)
	{
		MiniGameDragDropTarget prefab = Instantiate<MiniGameDragDropTarget>(Resources.Load<MiniGameDragDropTarget>("Prefab/Battle/Dynamic/MiniGameDragDropTarget"));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = initPos;
		prefab.transform.localScale = Vector3.one;

		return prefab;
	}

	/// <summary>
	/// Caches every UITweener on targetSprite once, so press can play all of them forward.
	/// </summary>
	void Awake()
	{
		targetTweens = targetSprite.GetComponents<UITweener>();
	}

	public void setMgr(TouchAction touch)
	{
		touchAction = touch;
	}

	void Update()
	{
		if(!isDragDrop)
		{
			return;
		}
		// 終わったなら、何もしない
		if (isTap)
		{
			return;
		}

		// Release is checked before the move, so the frame that ends the drag still does one move
		// and one gauge update.
		if (Input.GetMouseButtonUp(0))
		{
			dragDropRelease();
		}


		dragDropMove();

		touchAction.updateActionGaugeValue(this.gameObject.transform.position, this.gameObject.transform.localPosition);

	}

	// 押したらハイ終わりね
	public void press()
	{
		if (touchAction == null)
		{
			return;
		}
		if (isTap)
		{
			return;
		}
		if (isDragDrop)
		{
			return;
		}
		this.gameObject.transform.localPosition = Vector3.zero;

		// どっかいって～
		for (int i = 0; i < targetTweens.Length; i++)
		{
			targetTweens[i].PlayForward();

		}

		// スワイプ操作で動かせるように、現在地保存
		Vector3 pos = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		pos.z = 0.0f;
		this.gameObject.transform.localPosition = pos;
		firstPos = pos;

		isDragDrop = true;

		dragDropStart();
	}
	public void dragDropStart()
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "OnDragDropStart");
		// The collider stays off during the drag until collideOn enables it again.
		Collid.enabled = false;
	}
	public void dragDropMove()
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "OnDragDropMove");
		// Unlike press, this uses the TouchAction's local space. If the limit line is at y = 50
		// and the pointer maps to y = 30, y is raised to 50.
		Vector3 pos = touchAction.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		pos.z = 0.0f;

		// コートの境界を超えて入ったら、垂直方向は補正
		if(pos.y < BattleDef.TOUCH_ACTION_ENEMY_COURT_CENER_POS.y + BattleDef.TOUCH_ACTION_COURT_LIMIT_HEIGHT)
		{
			pos.y = BattleDef.TOUCH_ACTION_ENEMY_COURT_CENER_POS.y + BattleDef.TOUCH_ACTION_COURT_LIMIT_HEIGHT;
		}
		transform.localPosition = pos;
	}
	public void dragDropRelease()
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "target on release");

		if(touchAction == null)
		{
			return;
		}
		if(isTap)
		{
			return;
		}
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "target on isTap false");

		touchAction.targetMarkOk();
		isTap = true;
		isDragDrop = false;
	}

	public void collideOn()
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "MiniGameDragDropTarget collideOn");

		Collid.enabled = true;
	}

	public bool collideEnable()
	{
		return Collid.enabled;
	}

}
