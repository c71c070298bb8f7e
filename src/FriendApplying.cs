/*
 * Slides a speech-bubble window in and out by playing its TweenPosition forward or in reverse.
 */
using UnityEngine;

public class FriendApplying : MonoBehaviour {
	TweenPosition	posTween;

	private void Start()
	{
		posTween = this.gameObject.GetComponent<TweenPosition>();
	}
	// ふきだし開く
	public void openWindow()
	{
		posTween.PlayForward();
	}

	// ふきだし閉じる
	public void backWindow()
	{
		posTween.PlayReverse();
	}
}
