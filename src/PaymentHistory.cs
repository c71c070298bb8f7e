/*
 * Shows purchase history in a single label inside a window that scales in and out. openWindow
 * activates the object, rebuilds the text and plays the tween forward. closeWindow hooks activeOff
 * to the tween's end, so the object is deactivated only after it has shrunk.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaymentHistory : MonoBehaviour 
{
	public TweenScale windowTween;
	public UILabel historyLabel;
	public BoxCollider historyLabelCollide;

	public void loadHistoryData()
	{
		historyLabel.text = string.Empty;
		historyLabel.pivot = UIWidget.Pivot.TopLeft;
		// The list is copied before Reverse, so the shared AppMgr list keeps its order and the
		// newest-last entries print first.
		List<PaymentHistoryData> sortHistoryList = new List<PaymentHistoryData>(AppMgr.paymentHistoryDataList);
		sortHistoryList.Reverse();
		foreach(PaymentHistoryData data in sortHistoryList)
		{
			if(historyLabel.text != string.Empty)
			{
				historyLabel.text += "\n\n";
			}
			historyLabel.text += data.buyDate.ToString("yyyy.MM.dd") + "　" + data.name +  " ￥" + data.price.withComma();
		}
		// With no entries, a centered placeholder replaces the text.
		if(historyLabel.text == string.Empty)
		{
			historyLabel.pivot = UIWidget.Pivot.Top;
			historyLabel.text = HeaderDef.PAYMENT_HISTORY_NO_TEXT;
		}
		Vector3 colliderSize = new Vector3();
		colliderSize.x = (float)historyLabel.width;
		colliderSize.y = (float)historyLabel.height;
		historyLabelCollide.size = colliderSize;
		// The collider's center is offset by half the width to the right and half the height
		// downward, so the collider covers a label that grows from its top-left pivot.
		colliderSize.x = (float)historyLabel.width/2;
		colliderSize.y =  -((float)historyLabel.height/2);
		historyLabelCollide.center = colliderSize;
	}

	public void openWindow()
	{
		gameObject.SetActive(true);
		loadHistoryData();
		// The handler is removed on open so that the forward tween's finish does not deactivate
		// the window that just opened.
		EventDelegate.Remove(windowTween.onFinished,activeOff);
		windowTween.PlayForward();

	}

	public void closeWindow()
	{
		EventDelegate.Add(windowTween.onFinished,activeOff);
		windowTween.PlayReverse();
	}

	public void activeOff()
	{
		gameObject.SetActive(false);
	}

}
