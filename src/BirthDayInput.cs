/*
 * Drives a birth-date check made of three scaled windows: input, confirmation and error. Start
 * finds the windows, the input field, the confirmation label and PaymentMgr by name, so it has to
 * run before any button handler. tapBtn switches on the name of the pressed button. OK checks the
 * typed yyyyMMdd text and opens either the confirmation or the error window. Confirm-OK stores the
 * text through EncryptPlayerPrefs and, once the closing tween ends, lets the manager finish.
 * Cancel clears the field and shows a popup that tapPopUpCancelWindow later closes.
 */
using UnityEngine;
using System;

public class BirthDayInput : MonoBehaviour
{
	TweenScale inputWindow;
	TweenScale inputConfWindow;
	TweenScale errorWindow;
	PaymentMgr mgr;
	UIInput birthDayInput;
	UILabel birthDayConfLabel;

	// 取消確認用ポップアップ
	PopUpExplanatory popUpCancenConfirmWindow;

	/// <summary>
	/// Days in each month of a common year, indexed by month minus one; February never reads this
	/// table and uses getFebruaryDay instead.
	/// </summary>
	int[] days = {31,28,31,30,31,30,31,31,30,31,30,31};
	
	void Start()
	{
		inputWindow = gameObject.transform.FindChild("BirthDayInputWindow").GetComponent<TweenScale>();
		birthDayInput = inputWindow.transform.FindChild("BirthDay/BirthInput").GetComponent<UIInput>();
		inputConfWindow = gameObject.transform.FindChild("ConfWindow").GetComponent<TweenScale>();
		birthDayConfLabel = inputConfWindow.transform.FindChild("BirthDayLabel").GetComponent<UILabel>();
		errorWindow = gameObject.transform.FindChild("InputErrorWindow").GetComponent<TweenScale>();
		mgr = GameObject.Find("PaymentMgr").GetComponent<PaymentMgr>();
	}
	// 取消確認用ポップアップを閉じる
	public void tapPopUpCancelWindow()
	{
		if(popUpCancenConfirmWindow == null)
		{
			return;
		}
		popUpCancenConfirmWindow.closeWindow();
	}

	public void tapBtn()
	{
		switch (UIButton.current.name)
		{
			case "BirthDayOkBtn":
				inputWindow.PlayReverse ();
				if (birthDayInput.value.Length == ShopDef.BIRTH_DAY_INPUT_LENGTH) {
					DateTime bD;
					// Year, month and day come from character slices 0-3, 4-5 and 6-7; int.Parse
					// throws FormatException if a slice is not numeric.
					int bDYear = int.Parse (birthDayInput.value.Substring (0, 4));
					int	bDMonth = int.Parse (birthDayInput.value.Substring (4, 2));
					int	bDDay = int.Parse (birthDayInput.value.Substring (6, 2));
					// This test only checks lower bounds and the month range; the upper day bound
					// is checked per month below.
					if (bDYear <= 0 || (bDMonth <= 0 || 12 < bDMonth) || bDDay <= 0) {
						errorWindow.PlayForward ();
					} else {
						if(bDMonth == 2){
							if(getFebruaryDay(bDYear) < bDDay){
								errorWindow.PlayForward();
								return;
							}
						}else{
							// For "20230431", days[3] is 30, which is less than 31, so the error
							// window opens and the handler returns before the confirmation step.
							if(days[bDMonth-1] < bDDay){
								errorWindow.PlayForward();
								return;
							}
						}
						bD = DateTime.ParseExact(birthDayInput.value, "yyyyMMdd", null);
						DateTime today = DateTime.Today;
						// Age is the year difference, plus one once today's day-of-year reaches
						// the birth date's.
						int age = today.Year - bD.Year;
						if(today.DayOfYear >= bD.DayOfYear){ 
							age++; 
						}
						// A date later in the current year gives 0 + 0, and a later year gives a
						// negative value, so birth dates in the future are rejected.
						if(age <= 0){
							errorWindow.PlayForward();
							return;
						}
						// The label shows the date with Japanese year, month and day markers; the
						// raw text stays in the field, because confirm-OK saves
						// birthDayInput.value.
						birthDayConfLabel.text = DateTime.ParseExact(birthDayInput.value, "yyyyMMdd", null).ToString("yyyy年MM月dd日");
						inputConfWindow.PlayForward ();
					}
				} else {
					errorWindow.PlayForward ();
				}
				break;
			case "BirthDayCancelBtn":
				// 取消確認ポップアップ
				mgr.finishWindowTween();
				inputWindow.PlayReverse();
				birthDayInput.value = string.Empty;
				// The popup is kept in a field so tapPopUpCancelWindow can close it; that method
				// does nothing while no popup has been created.
				popUpCancenConfirmWindow = PopUpExplanatory.createPopUpExplanatory(mgr.objNGUIRoot.transform);
				popUpCancenConfirmWindow.setDataTextOnly("確認","飛翔コインの初回購入には\n年齢確認が必要です。");
				popUpCancenConfirmWindow.setCloseBtn (this,"tapPopUpCancelWindow");
				break;
			case "BirthDayConfOkBtn":
				EncryptPlayerPrefs.Set("BirthDay",birthDayInput.value);
				// fininshClose runs when the confirmation window's reverse tween finishes, so
				// mgr.finishWindowTween is called only after the window has closed.
				EventDelegate.Add (inputConfWindow.onFinished, fininshClose);
				inputConfWindow.PlayReverse ();
				mgr.header.collideEnableAll(false,true);
				mgr.footer.collideEnable(false);
				break;
			case "BirthDayConfBackBtn":
				inputWindow.PlayForward ();
				inputConfWindow.PlayReverse ();
				break;
			case "BirthDayErrorBackBtn":
				inputWindow.PlayForward ();
				errorWindow.PlayReverse ();
				break;
		} 
	}

	public void inputWindowTween(bool isOpen)
	{
		if (isOpen) {
			inputWindow.PlayForward ();
		} else {
			inputWindow.PlayReverse ();
		}
	}

	public void fininshClose()
	{
		mgr.finishWindowTween ();
	}

	public int getFebruaryDay (int year)
	{
		// Integer division turns each 1/((year % n) + 1) into 1 only when year is divisible by n,
		// and into 0 otherwise. For 2024 this gives 28+1*1+0=29, for 1900 28+1*0+0=28, for 2000
		// 28+0+1=29, and for 2023 it gives 28.
		int day = 28 + (1 / ((year % 4) + 1)) * (1 - (1 / ((year % 100) + 1))) + (1 / ((year % 400) + 1));
		return day;
	}
}
