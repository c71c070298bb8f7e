/*
 * Confirms an exchange before it runs: SetData stores the exchange and a multiplier and fills the
 * label with totals, Show and Hide scale the popup in and out, and the OK button hands the stored
 * values to the manager. SetData must run before OnTapOkBtn.
 */
using UnityEngine;


public class ExchangeConfirmationPopup : MonoBehaviour
{
	private const string CONFIRMATION_TEMPLATE = "[C41F00FF]{0}[565656FF]を[C41F00FF]{1}{2}[565656FF]消費して\n[C41F00FF]{3}[565656FF]を[C41F00FF]{4}{5}[565656FF]入手します。\nよろしいですか？";
	private const string ITEM_COUNT_UNIT = "個";
	private const string MEMORY_COUNT_UNIT = "枚";

	public ExchangeMgr BaseMgr { get; private set; }

	public UILabel ConfirmationLabel;
	public TweenScale TweenScale;

	private ExchangeData exchangeData;
	private int exchangeNum;

	public void SetData(ExchangeMgr baseMgr, ExchangeData exchangeData, int exchangeNum)
	{
		BaseMgr = baseMgr;

		this.exchangeData = exchangeData;
		this.exchangeNum = exchangeNum;

		// Totals are per-exchange counts times exchangeNum, e.g. SrcItemExchangeNum 3 with
		// exchangeNum 4 shows 12; the target unit depends on TgtType.
		ConfirmationLabel.text = string.Format(
			CONFIRMATION_TEMPLATE,
			exchangeData.SrcItemName,
			(exchangeData.SrcItemExchangeNum * exchangeNum).ToString(),
			ITEM_COUNT_UNIT,
			exchangeData.TgtName,
			(exchangeData.TgtExchangeNum * exchangeNum).ToString(),
			exchangeData.TgtType == ExchangeDef.TgtType.ITEM ? ITEM_COUNT_UNIT : MEMORY_COUNT_UNIT);

	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		// Clearing drops a deactivate callback left by Hide, which would otherwise hide the popup
		// when this forward play ends.
		TweenScale.onFinished.Clear();
		TweenScale.PlayForward();
	}

	public void Hide()
	{
		TweenScale.onFinished.Clear();
		EventDelegate.Add(TweenScale.onFinished, () =>
		{
			this.gameObject.SetActive(false);
		});
		TweenScale.PlayReverse();
	}

	public void OnTapCancelBtn()
	{
		Hide();
	}

	public void OnTapOkBtn()
	{
		BaseMgr.Exchange(this.exchangeData, this.exchangeNum);
	}
}
