/*
 * Scrolls a label horizontally across a clipped panel with a TweenPosition. startMarquee measures
 * the panel view and the label, runs the tween from the right half-width edge to past the left
 * edge, and hooks restartMarquee to run when it finishes. nonMoveMarquee stops the tween and pins
 * the text at the start position.
 */
using UnityEngine;

public class MarqueeObj : MonoBehaviour {
	public ABSprite bgSprite;
	public UIPanel panel;
	public UIScrollView scrollView;
	public UILabel textLabel;
	public TweenPosition tweenPosition;
	public float scrollSpeed;
	public string marqueeText;

	void Start(){
		if (tweenPosition.enabled){
			startMarquee();
		}
	}

	[ContextMenu("MarqueeLabelSetting")]
	void setInfo(){
		setTextStartPosition();
		
		bgSprite.width = (int)panel.GetViewSize().x;
		bgSprite.height = (int)panel.GetViewSize().y;
	}

	[ContextMenu("MarqueeRestart")]
	public void startMarquee(){
		// Deactivating first leaves the object hidden when the label is empty.
		gameObject.SetActive(false);
		if (textLabel.text != string.Empty)
		{
			gameObject.SetActive(true);
			setTextStartPosition();
			marqueeText = textLabel.text;
			// These two colour tags are removed so they do not count toward the text length that
			// sets the duration.
			marqueeText = marqueeText.Replace ("[3B3B3BFF]", string.Empty);
			marqueeText = marqueeText.Replace ("[C41F00]", string.Empty);
			tweenPosition.enabled = true;
			
			float scrollStartPos = panel.GetViewSize().x / 2;
			// The text travels until its right end clears the left edge: a 600-wide view and a
			// 400-wide label give a path from 300 to -700.
			float endPos = -(scrollStartPos) - (textLabel.width);
			
			tweenPosition.from = new Vector3(scrollStartPos, 0f, 0f);
			tweenPosition.to = new Vector3( endPos, 0f, 0f);
			tweenPosition.duration = HeaderDef.EXPLANATORY_DEFAULT_TIME + (marqueeText.Length * 1 * HeaderDef.EXPLANATORY_CHANGE_TIME) * scrollSpeed;
			tweenPosition.delay = 1;
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
			tweenPosition.onFinished.Clear();
			EventDelegate.Set(tweenPosition.onFinished, restartMarquee);
		}
	}

	void restartMarquee(){
		// Replays from the right edge after a one-second delay, keeping the end position set by
		// startMarquee.
		float scrollStartPos = panel.GetViewSize().x / 2;
		Vector3 startPos = new Vector3 (scrollStartPos, 0f, 0f);
		
		tweenPosition.from = startPos;
		tweenPosition.delay = 0;
		tweenPosition.duration = HeaderDef.EXPLANATORY_DEFAULT_TIME + (marqueeText.Length * 1 * HeaderDef.EXPLANATORY_CHANGE_TIME) * scrollSpeed;
		tweenPosition.delay = 1;
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
		tweenPosition.onFinished.Clear();
	}

	public void nonMoveMarquee(){
		gameObject.SetActive(true);
		tweenPosition.enabled = false;
		setTextStartPosition();
	}
	
	/// <summary>
	/// Puts the label half the panel view width to the left of the panel's origin.
	/// </summary>
	void setTextStartPosition(){
		float startPos = panel.GetViewSize().x / 2;
		Vector3 bg = new Vector3(-startPos, 0f, 0f);
		textLabel.gameObject.transform.localPosition = bg;
	}
}
