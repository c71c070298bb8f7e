/*
 * Slides the child "ScrollFade" panel in and out using two TweenPositions on it, told apart by
 * their endpoints. The object is deactivated when the slide-out finishes.
 */
using UnityEngine;

public class ScrollFade : MonoBehaviour
{
	// Inspector
	private TweenPosition	inTween;
	private TweenPosition	outTween;

	/// ==============================================================================================================================
	private void	Awake(){
		//登録されたTweenPositionからフェードインアウトのTweenを特定
		TweenPosition[] buf	= gameObject.transform.FindChild("ScrollFade").GetComponents<TweenPosition>();

		for(int i=0; i<buf.Length; i++){
			//フェードイン用
			if(buf[i].@to == Vector3.zero){
				inTween		= buf[i];
			}
			//フェードアウト用
			else if(buf[i].from == Vector3.zero){
				outTween	= buf[i];
				EventDelegate.Add(outTween.onFinished, activeOff);
			}
		}
	}

	// スライドイン
	public void fadeIn(){
		gameObject.SetActive(true);
		// Both tweens are reset so a slide-in after an earlier slide-out starts from the initial
		// positions.
		inTween.ResetToBeginning();
		outTween.ResetToBeginning();
		outTween.enabled	= false;
		inTween.PlayForward();
	}

	// スライドアウト
	public void fadeOut(){
		inTween.enabled	= false;
		outTween.PlayForward();
	}

	public bool isInTweenEnable(){
		return inTween.enabled;
	}
	public bool isOutTweenEnable(){
		return outTween.enabled;
	}

	public void activeOff(){
		gameObject.SetActive(false);
	}
}
