/*
 * Popup that spends stones to restore convention join points. openWindow shows either a point-max
 * notice, when points already reach ConventionDef.POINT_MAX, or the confirm window. pushOkBtn
 * either flags too few stones, or sends the ticketrecovery request; the request's callback updates
 * user data and the convention top gauge before showing the result window. Every notice closes
 * through activeOff, which restores header and footer collision on the ConventionMgr scene and
 * hides the whole popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class ConventionPointPlusWindow : MonoBehaviour {
	public TweenScale tweenScale;
	public UILabel contextLabel;
	public UILabel nowPointLabl;
	public UILabel nowCoinLabel;
	public TweenScale resultTweenScale;
	public UILabel resultContextLabel;
	public TweenScale pointMaxTweenScale;
	public TweenScale coinNotEnoughTweenScale;
	/// <summary>
	/// Set in pushOkBtn and cleared on open; it decides whether resultWindowOpen shows the
	/// not-enough notice or the result window.
	/// </summary>
	private bool isCoinNotEnough;

	/// <summary>
	/// Loads the prefab and places it under parent at the origin with unit scale.
	/// </summary>
	public static ConventionPointPlusWindow CreateInstance(Transform parent){
		string PATH = "Prefab/Convention/ConventionPointPlusWindow";
		var obj = Instantiate(Resources.Load<ConventionPointPlusWindow>(PATH)) as ConventionPointPlusWindow;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public void openWindow() {
		gameObject.SetActive(true);
		isCoinNotEnough = false;
		// At or above the maximum, only the point-max notice plays and the confirm window is
		// skipped.
		if(AppMgr.userData.championPoint >= ConventionDef.POINT_MAX){
			EventDelegate.Remove(pointMaxTweenScale.onFinished, activeOff);
			pointMaxTweenScale.ResetToBeginning ();
			pointMaxTweenScale.transform.localScale = Vector3.zero;
			pointMaxTweenScale.gameObject.SetActive(true);
			pointMaxTweenScale.PlayForward();
			return;
		}else {
			pointMaxTweenScale.gameObject.SetActive(false);
		}
		// Format arguments are cost, recovered count, current points and current points plus one.
		contextLabel.text = string.Format(ConventionDef.POINT_RECOVER_CONTEXT, ConventionDef.POINT_RECOVER_COST, ConventionDef.POINT_RECOVER_COUNT, AppMgr.userData.championPoint,  AppMgr.userData.championPoint + 1);
		nowPointLabl.text = AppMgr.userData.championPoint.ToString();
		int totalStone = AppMgr.userData.getTotalStone();
		// Stone counts above 99999 are shown as 99999+.
		if(totalStone > 99999) {
			nowCoinLabel.text = 99999 + "+";
		}else {
			nowCoinLabel.text = totalStone.ToString();
		}
		// Removes handlers left from an earlier close or not-enough path, so opening does not end
		// by hiding the popup.
		EventDelegate.Remove(tweenScale.onFinished, activeOff);
		EventDelegate.Remove(tweenScale.onFinished, resultWindowOpen);
		tweenScale.transform.localScale = Vector3.zero;
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void closeWindow() {
		EventDelegate.Set(tweenScale.onFinished, activeOff);
		tweenScale.PlayReverse();
	}

	/// <summary>
	/// このオブジェクトのActiveをＯＦＦにする
	/// </summary>
	private void activeOff() {
		// Undoes the collision switch made by ConventionMgr's DetailJoinPointPlusBtn branch, then
		// hides the result window and the popup.
		var conventionManager = AppMgr.getSceneBaseManager() as ConventionMgr;
		conventionManager.header.collideEnableAll(false, true);
		conventionManager.footer.collideEnable(false);
		resultTweenScale.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ボタンを押した時の処理
	/// </summary>
	public void tapBtn() {
		switch (UIButton.current.name) {
		case "PointPlusOKBtn":
			//ポイント回復処理
			pushOkBtn();
			break;			
		case "PointPlusCancelBtn":
			//ポイント追加ウィンドウを閉じる
			closeWindow();
			break;
		case "PointResultCloseBtn":
			//結果のウィンドウを閉じる
			pushResultOkBtn();
			break;
		case "PointMaxOKBtn":
			//ポイントMAXウィンドウを閉じる
			pushPointMaxOKBtn();
			break;
		case "CoinNotEnoughWindowOKBtn":
			//石が足りないウィンドウを閉じる
			pushcoinNotEnoughOKBtn();
			break;
		}

	}

	private void pushOkBtn() {
		int totalCoinNum = AppMgr.userData.getTotalStone();
		// Checked against POINT_RECOVER_COST without a request. For example, 30 stones against a
		// cost of 50 sets the flag and opens the not-enough notice once the confirm tween finishes
		// reversing.
		if(totalCoinNum < ConventionDef.POINT_RECOVER_COST) {
			isCoinNotEnough = true;
			EventDelegate.Set(tweenScale.onFinished, resultWindowOpen);
			tweenScale.PlayReverse();
			return;
		}else {
			// With enough stones, the confirm window shrinks while the request runs; openWindow
			// cleared its onFinished, so the popup stays active.
			tweenScale.PlayReverse();
		}
		var conventionManager = AppMgr.getSceneBaseManager() as ConventionMgr;
		conventionManager.openCircleLoading();
		//ポイント回復リクエスト
		conventionManager.webClient = WebClient.GetComponent();
		var param = new WWWForm();
		param.AddField("champion_id", AppMgr.conventionID);
		param.AddField("use_stone", ConventionDef.POINT_RECOVER_COST);
		conventionManager.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "champion/data/ticketrecovery", webCallBackConventionPointPlus, param);
	}

	/// <summary>
	/// ポイント回復リクエストのコールバック
	/// </summary>
	/// <param name="text"></param>
	private void webCallBackConventionPointPlus(string text) {
		IDictionary json;
		json = Json.Deserialize(text) as IDictionary;
		//とりあえずuserdataを変更
		AppMgr.userData.stoneValueUpdate(Convert.ToInt32(json["result_stone_pay_num"]), Convert.ToInt32(json["result_stone_free_num"]));
		AppMgr.userData.championPoint = Convert.ToInt32(json["ticket_now"]);

		var conventionManager = AppMgr.getSceneBaseManager() as ConventionMgr;
		conventionManager.conventionTop.joinPointHaveCount.text = AppMgr.userData.championPoint + "/" + ConventionDef.POINT_MAX;
		conventionManager.conventionTop.joinPointRecoveryTimeLabel.gameObject.SetActive(false);
		float nowValue = conventionManager.conventionTop.joinPointGaugeBar.getProgressValue();
		// Same hundredths-of-a-point gauge arithmetic as ConventionMgr.callBackRetire.
		int nowPointPercent = (int)(nowValue * 100f * ConventionDef.POINT_MAX);
		int maxPointPercent = AppMgr.userData.championPoint * 100;
		int maxNum = ConventionDef.POINT_MAX * 100;
		conventionManager.conventionTop.joinPointGaugeBar.valueUpdateStart(0, TrainingDef.PROGRESS_BAR_TIME, nowPointPercent, maxPointPercent, maxNum, 0);
		
		conventionManager.header.updateStatus();
		conventionManager.hideCircleLoading();
		resultWindowOpen();
	}

	/// <summary>
	/// 結果ウィンドウを開く
	/// </summary>
	private void resultWindowOpen() {
		// Hides the not-enough notice first; the branch below then reopens it only when the flag
		// is set.
		coinNotEnoughTweenScale.gameObject.SetActive(false);
		if(isCoinNotEnough) {
			EventDelegate.Remove(coinNotEnoughTweenScale.onFinished, activeOff);
			coinNotEnoughTweenScale.transform.localScale = Vector3.zero;
			coinNotEnoughTweenScale.ResetToBeginning();
			coinNotEnoughTweenScale.gameObject.SetActive(true);
			coinNotEnoughTweenScale.PlayForward();
		}else {
			EventDelegate.Remove(resultTweenScale.onFinished, activeOff);
			resultTweenScale.transform.localScale = Vector3.zero;
			resultTweenScale.ResetToBeginning();
			resultTweenScale.gameObject.SetActive(true);
			resultTweenScale.PlayForward();
		}
	}

	private void pushResultOkBtn() {
		// Each OK handler reverses its own notice and hides the popup through activeOff when the
		// tween finishes.
		EventDelegate.Set(resultTweenScale.onFinished, activeOff);
		resultTweenScale.PlayReverse();
	}

	private void pushPointMaxOKBtn() {
		EventDelegate.Set(pointMaxTweenScale.onFinished, activeOff);
		pointMaxTweenScale.PlayReverse();
	}

	private void pushcoinNotEnoughOKBtn() {
		EventDelegate.Set(coinNotEnoughTweenScale.onFinished, activeOff);
		coinNotEnoughTweenScale.PlayReverse();
	}

}
