/*
 * Runs the confirm dialog for approving or denying a request, with a separate result view. Awake
 * caches the main window and the result window and then hides the object. setInfo copies the
 * target friend into the dialog's own icon and picks the explanatory text for the decision.
 * openWindow scales the main window in, and setResult swaps to the result view with the text under
 * one of three labels. closeWindow shrinks both views and deactivates the object when the main
 * tween ends.
 */
using UnityEngine;

/// <summary>
/// フレンド申請
/// </summary>
public class FriendApprovalConfWindow : MonoBehaviour {
	private TweenScale tweenScale;
	public FriendIcon friendIcon;
	private UILabel titleLabel;
	private UILabel explanatoryLabel;
	//結果ウインドウ
	private TweenScale resultWindowTween;
	private UILabel resultLabel;
	private UILabel appLabel;
	private UILabel denialLabel;
	private UILabel maxLabel;
	
	private void Awake() {
		tweenScale = gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		friendIcon = gameObject.transform.FindChild("Window/FriendIcon").GetComponent<FriendIcon>();
		titleLabel = gameObject.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();
		explanatoryLabel = gameObject.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
		resultWindowTween = gameObject.transform.FindChild("ResultWindow").GetComponent<TweenScale>();
		resultLabel = resultWindowTween.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		appLabel = resultWindowTween.transform.FindChild("ExplanatoryLabelApp").GetComponent<UILabel>();
		denialLabel = resultWindowTween.transform.FindChild("ExplanatoryLabelDenial").GetComponent<UILabel>();
		maxLabel = resultWindowTween.transform.FindChild("ExplanatoryLabelMax").GetComponent<UILabel>();
		gameObject.SetActive(false);
	}

	public void setInfo(FriendIcon friend, FriendDef.DecisionType type) {
		friendIcon.setInfoFriend(friend);
		titleLabel.text = "確認";
		// Indexed by the enum's integer value, so DECISION_SUB_TXT needs an entry for each
		// decision type that is passed in.
		explanatoryLabel.text = FriendDef.DECISION_SUB_TXT[(int)type];
	}

	public void setResult(string txt, FriendDef.DecisionType decisionType) {
		// Shrinks the main window while the result window grows, so one view replaces the other in
		// a single call.
		tweenScale.PlayReverse();
		resultLabel.text = "確認";
		resultWindowTween.PlayForward();
		// All three labels are hidden first, so only the one chosen below shows; a decision type
		// outside the three cases leaves them all hidden.
		appLabel.gameObject.SetActive(false);
		denialLabel.gameObject.SetActive(false);
		maxLabel.gameObject.SetActive(false);

		switch(decisionType) {
			case FriendDef.DecisionType.APP:
				appLabel.text = txt;
				appLabel.gameObject.SetActive(true);
				break;
			case FriendDef.DecisionType.DENIAL:
				denialLabel.text = txt;
				denialLabel.gameObject.SetActive(true);
				break;
			case FriendDef.DecisionType.OTHER:
				maxLabel.text = txt;
				maxLabel.gameObject.SetActive(true);
				break;
		}
	}

	public void openWindow() {
		gameObject.SetActive(true);
		// Removes the handler that closeWindow adds; otherwise reopening would deactivate the
		// dialog as soon as the scale-in ended.
		EventDelegate.Remove(tweenScale.onFinished, activeOff);
		tweenScale.PlayForward();
	}
	
	public void closeWindow() {
		EventDelegate.Add(tweenScale.onFinished, activeOff);
		tweenScale.PlayReverse();
		// Both tweens are reversed so that closing works from either the confirm view or the
		// result view.
		resultWindowTween.PlayReverse();
	}
	
	public void activeOff() {
		gameObject.SetActive(false);
	}
}
