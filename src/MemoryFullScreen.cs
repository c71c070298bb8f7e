/*
 * Shows a memory image that switches between a small in-place view and an enlarged full-screen
 * view on each tap. createInstance loads and parents the prefab, and setMemoryTexture loads the
 * image and sets up the tweens for its orientation. When the position tween finishes, its handler
 * points the tap trigger at the opposite transition. The trigger is disabled while the tweens
 * play, so a tap cannot interrupt a transition.
 */
using UnityEngine;
using System.Collections;

public class MemoryFullScreen : MonoBehaviour
{
	public UIPanel		fullScreenPanel;
	public UITexture	memoryTexture;
	public GameObject	memoryParent;
	public TweenPosition	tweenPosision;
	public TweenRotation	tweenRotation;
	public TweenScale		tweenScale;
	public TweenAlpha		tweenAlpha;
	public UIEventTrigger	tapTrigger;
	public GameObject		bgObj;

	private GameObject		statusObj;

	// インスタンス生成
	public static MemoryFullScreen createInstance( Transform _parent, int _depth, GameObject _statusObj = null )
	{
		MemoryFullScreen _instance = Object.Instantiate( Resources.Load<MemoryFullScreen>( "Prefab/Common/MemoryFullScreen" ) );
		_instance.transform.parent		= _parent;
		_instance.transform.localPosition	= Vector3.zero;
		_instance.transform.localScale	= Vector3.one;
		_instance.fullScreenPanel.depth	= _depth;
		// When no object is given, statusObj stays null and setMemoryStatusView skips the
		// show/hide step.
		if ( _statusObj != null ) _instance.statusObj = _statusObj;

		return _instance;
	}

	private void Awake()
	{
		bgObj.SetActive( false );
		memoryTexture.fixedAspect = true;

		// Playing the tweens in reverse leaves the view at its small pose, and once they finish,
		// the first tap is bound to startFullScreenView.
		returnFullScreenView();
	}

	// 思い出テクスチャセット
	// _direction : 表示の向き
	public IEnumerator setMemoryTexture( ASSET assetData, MemoryDef.MemoryDirection _direction )
	{
		// ツイーンを向きによって変える
		setTweenInfo( _direction );

		// The direction is cast to an int to index the size tables, so every direction needs an
		// entry in both tables.
		memoryParent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)_direction];

		yield return StartCoroutine( Utility.texture2DSetUITexture( memoryTexture, assetData,
										true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)_direction], null ) );
		memoryTexture.gameObject.transform.localPosition	= MemoryFullScreenDef.MEMORY_POSITION;

		yield return 0;
	}
	
	// 思い出テクスチャ解放
	public void releaseTexture()
	{
		memoryTexture.mainTexture = null;
	}

	// ツイーン情報セット
	private void setTweenInfo( MemoryDef.MemoryDirection _direction )
	{
		tweenPosision.from	= MemoryFullScreenDef.MEMORY_POSITION;
		tweenPosision.to		= Vector3.zero;
		if ( _direction == MemoryDef.MemoryDirection.HORIZONTAL )
		{
			tweenRotation.from	= Vector3.zero;
			tweenRotation.to	= MemoryFullScreenDef.TWEEN_ROTATION;
		}
		else
		{
			tweenRotation.from	= Vector3.zero;
			tweenRotation.to	= Vector3.zero;
		}
	}

	// 思い出の装飾表示のセット
	private void setMemoryStatusView( bool _enable )
	{
		if ( statusObj != null )
		{
			statusObj.SetActive( _enable );
		}
	}
	
	// 全面表示
	private void startFullScreenView()
	{
		tapTrigger.enabled = false;
		bgObj.SetActive( true );
		// Lifts the panel while it is enlarged; tweenReverseEnd sets the depth to 10 afterwards,
		// not to the value passed to createInstance.
		fullScreenPanel.depth = 15;

		// Clearing first keeps exactly one finish handler on the position tween, which alone
		// decides when the transition is over.
		tweenPosision.onFinished.Clear();
		EventDelegate.Add( tweenPosision.onFinished, tweenFullScreenEnd );
		tweenPosision.PlayForward();
		tweenRotation.PlayForward();
		tweenScale.PlayForward();
		tweenAlpha.PlayForward();

		setMemoryStatusView( false );
	}

	// 全面終了演出設定
	private void tweenFullScreenEnd()
	{
		tapTrigger.onClick.Clear();
		EventDelegate.Add( tapTrigger.onClick, returnFullScreenView );
		tapTrigger.enabled = true;
	}

	// 全面表示戻り
	private void returnFullScreenView()
	{
		tapTrigger.enabled = false;

		tweenPosision.onFinished.Clear();
		EventDelegate.Add( tweenPosision.onFinished, tweenReverseEnd );
		setMemoryStatusView( true );

		tweenPosision.PlayReverse();
		tweenRotation.PlayReverse();
		tweenScale.PlayReverse();
		tweenAlpha.PlayReverse();
	}

	// 全面表示戻り演出設定
	private void tweenReverseEnd()
	{
		bgObj.SetActive( false );
		fullScreenPanel.depth = 10;
		tapTrigger.onClick.Clear();
		EventDelegate.Add( tapTrigger.onClick, startFullScreenView );
		tapTrigger.enabled = true;
	}
}
