/*
 * Base window that opens and closes by scaling its child "Window" with a TweenScale. openWindow
 * activates the object and plays the tween forward; closeWindow plays it in reverse and
 * deactivates the object when it finishes. All three methods are virtual so subclasses can extend
 * them.
 */
using UnityEngine;

/// <summary>
/// tweenScaleで制御するWindow
/// </summary>
public class WindowTweenScale : MonoBehaviour
{
    /// <summary>
    /// Window本体のTweenScale
    /// </summary>
	protected TweenScale tweenScale;
	
	/// <summary>
	/// スタート時処理
	/// </summary>
	protected virtual void Start()
	{
		//コンポーネント取得
		tweenScale = gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
	}
	
	/// <summary>
	/// Windowオープン処理
	/// </summary>
	public virtual void openWindow()
	{
		gameObject.SetActive( true );
		
		if(tweenScale == null)
		{
			// openWindow can run before Start has fetched the tween, for example right after
			// instantiation, so Start is called here first.
			Start();
		}
		// This detaches any activeOff left by a close, so the forward tween's end does not hide
		// the window.
		EventDelegate.Remove(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
		tweenScale.PlayForward();
	}
	
	/// <summary>
	/// Windowクローズ処理
	/// </summary>
	public virtual void closeWindow()
	{
		if(tweenScale == null)
		{
			// If the window was never opened or started, there is no tween and nothing to close.
			return;
		}
		
		EventDelegate.Add(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
		tweenScale.PlayReverse();
	}
	
	/// <summary>
	/// アクティブオフ処理
	/// </summary>
	public virtual void activeOff()
	{
		gameObject.SetActive( false );
	}
}
