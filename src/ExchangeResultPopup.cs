/*
 * Result popup showing the server's message; its OK button asks the manager to hide every exchange
 * popup, this one included.
 */
using UnityEngine;

public class ExchangeResultPopup : MonoBehaviour
{

	#region Public Property
	public UILabel ResultMessageLabel;

	public TweenScale TweenScale;
	#endregion

	#region Private Property
	private ExchangeMgr baseMgr;
	#endregion

	#region Method

	public void SetData(ExchangeMgr baseMgr, string message)
	{
		this.baseMgr = baseMgr;
		ResultMessageLabel.text = message;
	}

	public void Show()
	{
		gameObject.SetActive(true);

		// Clearing onFinished drops a pending deactivation from an earlier Hide.
		TweenScale.onFinished.Clear();
		TweenScale.PlayForward();
	}

	public void Hide()
	{
		TweenScale.onFinished.Clear();
		EventDelegate.Add(TweenScale.onFinished, () =>
		{
			gameObject.SetActive(false);
		});
		TweenScale.PlayReverse();
	}

	#region 以下、Inspectorからしか設定しないもの
	public void OnTapOkBtn()
	{
		baseMgr.HidePopups();
	}

	#endregion

	#endregion
}
