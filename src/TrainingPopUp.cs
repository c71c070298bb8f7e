/*
 * Shows a modal popup with a title and explanation loaded from a prefab. createInstance parents
 * and fills it, the OK button plays the window's scale tween in reverse, and the object is
 * destroyed once that tween finishes.
 */
using UnityEngine;

public class TrainingPopUp : MonoBehaviour {

	/// <summary>
	/// タイトルラベル
	/// </summary>
	UILabel titleLabel;

	/// <summary>
	/// 説明ラベル
	/// </summary>
	UILabel explanatoryLabel;

	/// <summary>
	/// ウィンドウのポップアップアニメーション
	/// </summary>
	TweenScale tweenScale;
	
	/// <summary>
	/// OKボタン
	/// </summary>
	UIButton okButton;

	/// <summary>
	/// ポップアップを出現させる
	/// </summary>
	public static TrainingPopUp createInstance(GameObject _parentObj, string _title, string _explanatory)
	{
		// The loaded prefab must carry a TrainingPopUp component, because the result is used as
		// one.
		TrainingPopUp popup = GameObject.Instantiate(Resources.Load<TrainingPopUp>("Prefab/Training/Dynamic/TrainigPopUpWindow")) as TrainingPopUp;
		popup.transform.parent = _parentObj.transform;
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = Vector3.zero;
		
		// The labels are already set here because Unity runs Awake during Instantiate on an active
		// prefab.
		popup.titleLabel.text = _title;
		popup.explanatoryLabel.text = _explanatory;
		
		return popup;
		
	}


	void Awake()
	{
		// ポップアップアニメーション取得
		tweenScale = (TweenScale)gameObject.transform.FindChild("Window").GetComponent("TweenScale");
		
		// 各ラベル取得
		titleLabel = (UILabel)gameObject.transform.FindChild("Window/TitleLabel").GetComponent("UILabel");
		explanatoryLabel = (UILabel)gameObject.transform.FindChild("Window/ExplanatoryLabel").GetComponent("UILabel");
		
		// OKボタン
		okButton = (UIButton)gameObject.transform.FindChild("Window/OKBtn").GetComponent("UIButton");
		// Set replaces any existing onClick handlers, so closePopUp is the first one; handlers
		// from setBtnEvent are appended after it.
		EventDelegate.Set(okButton.onClick, new EventDelegate.Callback(closePopUp));
	}

	void closePopUp()
	{
		// 消えるアニメーション後にデストロイするイベント
		EventDelegate.Set(tweenScale.onFinished, new EventDelegate.Callback(deletePopUp));
		
		tweenScale.PlayReverse();
	}
	
	void deletePopUp()
	{
		Destroy(gameObject);
	}


	public void setBtnEvent(EventDelegate.Callback call)
	{
		// Add appends, so the caller's callback runs together with closePopUp and does not replace
		// it.
		EventDelegate.Add(okButton.onClick, call);
	}

}
