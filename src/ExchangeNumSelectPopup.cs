/*
 * Quantity picker for one exchange: SetData stores the offer and resets the count to 1, and each
 * step button changes the count, then calls UpdateNumLabelAndBtnsStatus. That method recomputes
 * the after-exchange balances, rewrites the three labels and enables or disables the four step
 * buttons. The exchange button hands the chosen count to the manager's confirmation popup.
 */
using System.Collections;
using UnityEngine;

public class ExchangeNumSelectPopup : MonoBehaviour
{
	public ExchangeMgr BaseMgr { get; private set; }

	#region 定数
	private const string srcNumChangeTextFormat = "{0}　：　所持　{1}　→　{2}";
	/// <summary>
	/// Bracketed hex codes are NGUI color tags applied to the text that follows them.
	/// </summary>
	private const string tgtNumChangeTextFormat = "[565656FF]{0}　：　所持　{1}　→　[C41F00FF]{2}";
	private const string exchangeLimitChangeTextFormat = "[565656FF]残り交換回数　：　{0}　→　[C41F00FF]{1}";
	#endregion

	public UISprite TgtItemSprite;

	public UISprite TgtMemory;

	public UITexture MemoryTexture;

	public UILabel SrcItemNumChangeLabel;

	public UILabel TgtNumChangeLabel;

	public UILabel ExchangeLimitChangeLabel;

	public UIButton Minus10Btn;

	public UIButton Minus1Btn;

	public UIButton Plus1Btn;

	public UIButton Plus10Btn;

	public TweenScale TweenScale;

	/// <summary>
	/// Payment items left after the current count, recomputed on each update and read by the +10
	/// handler.
	/// </summary>
	private int srcItemAfterNum;

	private int tgtAfterNum;

	private ExchangeData exchangeData;
	private int exchangeNum = 1;

	/// <summary>
	/// データを設定する
	/// </summary>
	/// <param name="baseMgr"></param>
	/// <param name="exchangeData"></param>
	public void SetData(ExchangeMgr baseMgr, ExchangeData exchangeData)
	{
		BaseMgr = baseMgr;

		this.exchangeData = exchangeData;

		exchangeNum = 1;
		UpdateNumLabelAndBtnsStatus();

		// Sprite name is item_ plus the payment item id padded to three digits, e.g. id 7 gives
		// item_007.
		TgtItemSprite.spriteName = string.Format("{0}{1:D3}", "item_", exchangeData.SrcItemId);
	}

	/// <summary>
	/// ポップアップを表示する
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);

		// Clearing onFinished drops a pending Hide callback so it cannot deactivate the popup just
		// shown.
		TweenScale.onFinished.Clear();
		TweenScale.PlayForward();
	}

	/// <summary>
	/// ポップアップを非表示にする
	/// </summary>
	public void Hide()
	{
		TweenScale.onFinished.Clear();
		EventDelegate.Add(TweenScale.onFinished, () =>
		{
			gameObject.SetActive(false);
		});
		TweenScale.PlayReverse();
	}

	/// <summary>
	/// -10ボタンを押したときの挙動変更
	/// </summary>
	public void OnTapMinus10Btn()
	{
		if (exchangeNum <= 10)
		{
			exchangeNum = 1;
		}
		else
		{
			exchangeNum -= 10;
		}

		UpdateNumLabelAndBtnsStatus();
	}

	/// <summary>
	/// -1ボタンを押したときの挙動変更
	/// </summary>
	public void OnTapMinus1Btn()
	{
		// No floor here; the button is disabled once the count reaches 1.
		exchangeNum--;
		UpdateNumLabelAndBtnsStatus();
	}

	/// <summary>
	/// +1ボタンを押したときの挙動変更
	/// </summary>
	public void OnTapPlus1Btn()
	{
		exchangeNum++;
		UpdateNumLabelAndBtnsStatus();
	}

	/// <summary>
	/// +10ボタンを押したときの挙動変更
	/// </summary>
	public void OnTapPlus10Btn()
	{
		int limitBuySurplus = 10;
		// The step is capped by the remaining limit when one exists and by how many more the
		// balance still affords.
		if (exchangeData.ExchangeLimitNum > 0 && exchangeData.CanExchangeNum - exchangeNum - 10 < 0)
		{
			limitBuySurplus = exchangeData.CanExchangeNum - exchangeNum;
		}

		int consumptionItemSurplus = 10;
		if (srcItemAfterNum - exchangeData.SrcItemExchangeNum * 10 < 0)
		{
			// Worked: 100 owned, price 30, count 1 leaves 70; 70 - 300 < 0, so 70 / 30 = 2 more.
			// With 5 exchanges left the limit cap is 4, so the smaller, 2, is added for a count of
			// 3.
			consumptionItemSurplus = srcItemAfterNum / exchangeData.SrcItemExchangeNum;
		}

		int plusNum = 10;
		if (limitBuySurplus < consumptionItemSurplus)
		{
			if (limitBuySurplus < plusNum)
			{
				plusNum = limitBuySurplus;
			}
		}
		else
		{
			if (consumptionItemSurplus < plusNum)
			{
				plusNum = consumptionItemSurplus;
			}
		}

		exchangeNum += plusNum;

		UpdateNumLabelAndBtnsStatus();
	}

	/// <summary>
	/// キャンセルボタンを押したときの挙動変更
	/// </summary>
	public void OnTapCancelBtn()
	{
		Hide();
	}

	/// <summary>
	/// 交換ボタンを押したときの挙動変更
	/// </summary>
	public void OnTapExchangeBtn()
	{
		BaseMgr.ShowConfirmationPopup(exchangeData, exchangeNum);
	}

	/// <summary>
	/// テキストデータの表示とBtnのステータスの状態を最新にする
	/// </summary>
	private void UpdateNumLabelAndBtnsStatus()
	{
		int srcItemNum = exchangeData.SrcItemExchangeNum * exchangeNum;
		srcItemAfterNum = exchangeData.SrcItemCurrentNum - srcItemNum;

		int tgtNum = exchangeData.TgtExchangeNum * exchangeNum;
		tgtAfterNum = exchangeData.TgtCurrentNum + tgtNum;

		SrcItemNumChangeLabel.text = string.Format(srcNumChangeTextFormat, exchangeData.SrcItemName, exchangeData.SrcItemCurrentNum, srcItemAfterNum);
		TgtNumChangeLabel.text = string.Format(tgtNumChangeTextFormat, exchangeData.TgtName, exchangeData.TgtCurrentNum, tgtAfterNum);

		// A limit of 0 means unlimited and shows ∞ on both sides.
		if (exchangeData.ExchangeLimitNum == 0)
		{
			ExchangeLimitChangeLabel.text = string.Format(exchangeLimitChangeTextFormat, "∞", "∞");
		}
		else
		{
			ExchangeLimitChangeLabel.text = string.Format(exchangeLimitChangeTextFormat, exchangeData.CanExchangeNum, exchangeData.CanExchangeNum - exchangeNum);
		}

		Utility.SetButtonStatus(Minus10Btn, (exchangeNum - 1 > 0));
		Utility.SetButtonStatus(Minus1Btn, (exchangeNum - 1 > 0));
		// Plus buttons need room under the limit, or no limit, and enough balance for one more,
		// e.g. 20 left with price 30 disables them.
		Utility.SetButtonStatus(Plus1Btn, (exchangeData.ExchangeLimitNum == 0 || exchangeData.CanExchangeNum - exchangeNum > 0) && !(srcItemAfterNum < exchangeData.SrcItemExchangeNum));
		Utility.SetButtonStatus(Plus10Btn, (exchangeData.ExchangeLimitNum == 0 || exchangeData.CanExchangeNum - exchangeNum > 0) && !(srcItemAfterNum < exchangeData.SrcItemExchangeNum));
	}


	public IEnumerator LoadMemoryTexture(ASSET MemoryAsset)
	{
		yield return StartCoroutine(Utility.texture2DSetUITexture(MemoryTexture, MemoryAsset, true, true));
	}
}
