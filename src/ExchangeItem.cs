/*
 * Displays one exchange entry: SetInfo stores the ExchangeData and calls UpdateView, which fills
 * the labels, enables or disables the exchange button, records CanExchange and ExchangeLimit0, and
 * picks the target icon by TgtType. The caller sets BaseMgr and MemoryAsset before taps are
 * handled, and the memory texture is loaded separately by the LoadMemoryTexture coroutine. Tapping
 * the memory icon replaces the single detail window held in a static field on ExchangeMgr.
 */
using System.Collections;
using UnityEngine;


public class ExchangeItem : MonoBehaviour
{
	public UILabel SrcItemLabel;
	public UISprite SrcItemSprite;
	public UILabel SrcItemCountLabel;
	public UILabel TgtItemLabel;
	public UISprite TgtItemSprite;
	public UISprite TgtMemory;
	public UITexture MemoryTexture;
	public UILabel CanExchangeCountLabel;
	public UIButton ExchangeBtn;
	public UISprite TgtStampSprite;
	public bool ExchangeLimit0 = false;
	public bool CanExchange = true;

	public ExchangeData ExchangeData { get; private set; }
	public ExchangeMgr BaseMgr { get; set; }
	public ASSET MemoryAsset { get; set; }

	public void SetScaleTo1()
	{
		gameObject.transform.localScale = Vector3.one;
	}

	public void SetInfo(ExchangeData exchangeData)
	{
		this.ExchangeData = exchangeData;
		MemoryAsset = MemoryAsset;

		UpdateView();

	}

	public void UpdateView()
	{
		SrcItemLabel.text = this.ExchangeData.SrcItemName + " × " + this.ExchangeData.SrcItemExchangeNum;
		SrcItemCountLabel.text = this.ExchangeData.SrcItemCurrentNum.ToString();

		TgtItemLabel.text = this.ExchangeData.TgtName + " × " + this.ExchangeData.TgtExchangeNum;

		// A limit of zero means unlimited, so only the owned source count decides whether the
		// button is enabled.
		if (this.ExchangeData.ExchangeLimitNum == 0)
		{
			CanExchangeCountLabel.text = "∞回";
			if (this.ExchangeData.SrcItemCurrentNum < this.ExchangeData.SrcItemExchangeNum)
			{
				Utility.SetButtonStatus(ExchangeBtn, false);
				CanExchange = false;
			}
			else
			{
				Utility.SetButtonStatus(ExchangeBtn, true);
				CanExchange = true;
			}
		}
		else
		{
			CanExchangeCountLabel.text = this.ExchangeData.CanExchangeNum + "回";
			// When no exchanges remain, the target is greyed and stamped and ExchangeLimit0 is
			// set, even if enough source items are owned.
			if (this.ExchangeData.CanExchangeNum <= 0)
			{
				TgtItemSprite.color = Color.gray;
				TgtMemory.color = Color.gray;
				MemoryTexture.color = Color.gray;
				TgtStampSprite.gameObject.SetActive(true);
				Utility.SetButtonStatus(ExchangeBtn, false);
				CanExchange = false;
				ExchangeLimit0 = true;
			}
			else if (this.ExchangeData.SrcItemCurrentNum < this.ExchangeData.SrcItemExchangeNum)
			{
				Utility.SetButtonStatus(ExchangeBtn, false);
				CanExchange = false;
			}
			else
			{
				Utility.SetButtonStatus(ExchangeBtn, true);
				CanExchange = true;
			}
		}


		// Ids are padded to three digits, e.g. SrcItemId 7 gives item_s_007.
		SrcItemSprite.spriteName = string.Format("{0}{1:D3}", "item_s_", this.ExchangeData.SrcItemId);
		switch (this.ExchangeData.TgtType)
		{
		case ExchangeDef.TgtType.ITEM:
			TgtItemSprite.gameObject.SetActive(true);
			TgtMemory.gameObject.SetActive(false);
			TgtItemSprite.spriteName = string.Format("{0}{1:D3}", "item_", this.ExchangeData.TgtItemId);
			break;
		case ExchangeDef.TgtType.MEMORY:
			TgtItemSprite.gameObject.SetActive(false);
			TgtMemory.gameObject.SetActive(true);
			// インスタンス生成時にロード済
			break;
		}
	}

	public void OnTapExchangeBtn()
	{
		BaseMgr.ShowExchangeNumSelectPopup(ExchangeData, MemoryAsset);
	}

	public void OnTapMemoryIcon()
	{
		Header header = AppMgr.getSceneBaseManager().header;
		header.collideEnableAll(true, false);
		header.startBackKey(ExchangeDef.TITLE_NAME[2]);

		// Only one detail window is kept, so an earlier one is destroyed before a new one is
		// created.
		if (ExchangeMgr.MemoryListDetail != null)
		{
			Destroy(ExchangeMgr.MemoryListDetail.gameObject);
		}

		ExchangeMgr.MemoryListDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
		ExchangeMgr.MemoryListDetail.gameObject.SetActive(true);

		// 背面窓でタップできないように、レイヤの変更
		ExchangeMgr.MemoryListDetail.setWindowDepth(11);
		
		ExchangeMgr.MemoryListDetail.setDetailData(this.ExchangeData.MemoryData, true, false, true);
		ExchangeMgr.MemoryListDetail.openWindow();

		ExchangeMgr.sceneType = ExchangeDef.SceneType.MEMORY_DETAIL;
	}

	public IEnumerator LoadMemoryTexture()
	{
		// Loading is skipped when a texture is already assigned, so repeated calls do not reload
		// it.
		if (MemoryTexture.mainTexture == null)
		{
			yield return StartCoroutine(Utility.texture2DSetUITexture(MemoryTexture, MemoryAsset, true));
		}
	}
}
