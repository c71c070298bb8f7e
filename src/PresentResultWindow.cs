/*
 * Result popup with a title, a message, an OK button and an optional shop button. It deactivates
 * itself in Awake. Opening plays the scale tween forward; closing plays it in reverse and
 * deactivates the object when the tween finishes.
 */
using UnityEngine;

public class PresentResultWindow : MonoBehaviour
{
	UILabel titleLabel	;
	UILabel presentLabel;

	TweenScale scaleTween;

	GameObject shopBtn	;
	GameObject closeBtn	;

	void Awake(){
		scaleTween = gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		titleLabel = gameObject.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();
		presentLabel = gameObject.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
		shopBtn = gameObject.transform.FindChild("Window/Btns/ShopBtn").gameObject;
		closeBtn = gameObject.transform.FindChild("Window/Btns/OKBtn").gameObject;
		gameObject.SetActive(false);
	}

	public void setInfo(string title,string explanatory){
		titleLabel.text = title;
		presentLabel.text = explanatory;
	}

	/// <summary>
	/// With the shop button shown, OK moves to x = -130 to sit beside it; closeShopBtn moves it
	/// back to center.
	/// </summary>
	public void openShopBtn(){
		Vector3 pos = new Vector3();
		pos.x = -130;
		closeBtn.transform.localPosition = pos;
		shopBtn.SetActive(true);
	}

	public void closeShopBtn(){
		closeBtn.transform.localPosition = Vector3.zero;
		shopBtn.SetActive(false);
	}


	public void opneWindow(){
		gameObject.SetActive(true);
		// Removes the pending deactivation so that an earlier close does not hide the window when
		// the forward tween finishes.
		EventDelegate.Remove(scaleTween.onFinished,activeOff);
		scaleTween.PlayForward();
	}

	public void closeWindow(){
		EventDelegate.Add(scaleTween.onFinished,activeOff);
		scaleTween.PlayReverse();
	}

	public void activeOff(){
		gameObject.SetActive(false);
	}

}
