/*
 * Shows a scaled result dialog with a title, a text and an optional shop button. The object
 * deactivates itself in Awake and is shown by opneWindow. closeWindow plays the scale tween in
 * reverse and hooks activeOff to its end, so the object turns off only after shrinking; opneWindow
 * removes that hook so the next forward play doesn't hide it.
 */
using UnityEngine;

public class RaidResultWindow : MonoBehaviour {

	private UILabel titleLabel;
	private UILabel presentLabel;
	private TweenScale scaleTween;

	private GameObject shopBtn;
	private GameObject closeBtn;

	private void Awake(){
		scaleTween = base.gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		titleLabel = base.gameObject.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();
		presentLabel = base.gameObject.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
		shopBtn = base.gameObject.transform.FindChild("Window/Btns/ShopBtn").gameObject;
		closeBtn = base.gameObject.transform.FindChild("Window/Btns/OKBtn").gameObject;

		// The window starts hidden until opneWindow.
		base.gameObject.SetActive(false);
	}

	public void setInfo(string title, string explanatory){
		titleLabel.text = title;
		presentLabel.text = explanatory;
	}

	public void openShopBtn(){
		Vector3 tempPoint = new Vector3();
		// The OK button moves to x = -130 to make room for the shop button; closeShopBtn
		// re-centres it.
		tempPoint.x = -130;
		closeBtn.transform.localPosition = tempPoint;
		shopBtn.SetActive(true);
	}

	public void closeShopBtn(){
		closeBtn.transform.localPosition = Vector3.zero;
		shopBtn.SetActive(false);
	}

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
	public void opneWindow(){
		base.gameObject.SetActive(true);
		// Without this removal, a close hook left from the last close would deactivate the window
		// when this forward play ends.
		EventDelegate.Remove(scaleTween.onFinished, new EventDelegate.Callback(activeOff));
		scaleTween.PlayForward();
	}

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
	public void closeWindow(){
		EventDelegate.Add(scaleTween.onFinished, new EventDelegate.Callback(activeOff));
		scaleTween.PlayReverse();
	}

	public void activeOff(){
		base.gameObject.SetActive(false);
	}
}
