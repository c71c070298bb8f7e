/*
 * Builds and drives one gacha lot button. Create instantiates the prefab under a parent and copies
 * the current lot of a GashaData into the public fields. It then calls OnValidate, which turns
 * those fields into sprite names, button size, caption and price label; Unity also calls
 * OnValidate in the editor, so inspector edits redraw the same way. TapButton writes the lot and
 * gasha ids into GashaMgr's static selection and then forwards the tap to the page's GashaMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class GashaBtn : MonoBehaviour {

	public enum SIZE_TYPE {
		BIG,		//	ガシャページで使用
		SMALL,		//	ピックアップ
	};
	/// <summary>
	/// Used as an index into BTN_SIZE and to choose the caption suffix, so the enum order must
	/// match the rows of BTN_SIZE.
	/// </summary>
	public SIZE_TYPE m_SizeType;

	public UIButton		m_Button;
	public UISprite		m_ButtonSprite;
	public UISprite		m_AppealSprite;
	public UISprite		m_ItemSprite;
	public UILabel		m_ItemLabel;
	public UILabel		m_CaptionLabel;
	public GameObject	m_base;

	public int			m_GashaId;
	public int			m_AppealId;
	public int			m_ItemId;
	public int			m_PullCnt;
	public int			m_SalePrice;
	public List<int> 	m_SalePrice_Step;

	public int			m_NormalPrice;
	public GashaData.Lot.SALE_TYPE m_SaleType;
	public bool			m_SaleEndFlag;

	public int			m_LotNum;
	/// <summary>
	/// Set from nowLot.gashaLotId in Create and read only by TapButton, where it becomes the
	/// selected lot id.
	/// </summary>
	private int			m_LotId;
	
	/// <summary>
	/// Indexed by (int)m_SizeType, so row 0 is BIG and row 1 is SMALL; a new SIZE_TYPE without a
	/// matching row would throw IndexOutOfRangeException in OnValidate.
	/// </summary>
	static readonly Vector2[] BTN_SIZE = 
	{
		new Vector2 (340.0f, 102.0f),	// BIG
		new Vector2 (169.0f, 102.0f),	// SMALL
	};

	//================================================================================================================
	//	作成関数
	//================================================================================================================
	public static GashaBtn Create (Transform Parent, GashaData gashaData, int lotId, SIZE_TYPE type = SIZE_TYPE.BIG) {
		GashaData.Lot nowLot = gashaData.GetNowLot(lotId);
		GashaBtn gamob = (GashaBtn)MonoBehaviour.Instantiate (Resources.Load<GashaBtn> ("Prefab/Gasha/Dynamic/GashaBtn"));
		gamob.transform.parent 		= Parent;
		gamob.transform.localPosition 	= Vector3.zero;
		gamob.transform.localScale	= Vector3.one;
		GashaBtn gashabtn = gamob.GetComponent<GashaBtn>();
		gashabtn.m_SizeType		= type;
		gashabtn.m_GashaId		= nowLot.gashaId;
		gashabtn.m_AppealId 	= nowLot.appealImgId;
		gashabtn.m_ItemId		= nowLot.itemID;
		gashabtn.m_PullCnt		= nowLot.pullCount;
		gashabtn.m_SalePrice	= nowLot.salePrice;
		// lotNum is indexed by the same lotId that GetNowLot used, so both refer to the same lot
		// slot.
		gashabtn.m_LotNum		= gashaData.lotNum[lotId];
		gashabtn.m_NormalPrice 	= nowLot.price;
		gashabtn.m_LotId		= nowLot.gashaLotId;
		gashabtn.m_SaleType		= nowLot.saleType;
		gashabtn.m_SaleEndFlag	= nowLot.saleEndFlag;

		// Called explicitly because Unity invokes OnValidate only in the editor, and the widgets
		// must reflect the copied lot data at runtime.
		gashabtn.OnValidate ();
		return gashabtn;
	}

	//================================================================================================================
	//	バリデータ
	//================================================================================================================
	void OnValidate () {
		// Sprite names are a prefix plus a zero-padded id: id 3 gives "03", while ids of 100 or
		// more print all their digits.
		m_AppealSprite.spriteName	= GashaDef.SNAME_SUFFIX_BTN_SALE + m_AppealId.ToString("00");
		m_ItemSprite.spriteName		= GashaDef.SNAME_SUFFIX_ITEM + m_ItemId.ToString ("00");
		
		m_ButtonSprite.spriteName 	= GashaDef.ToBtnSpriteName (m_ItemId, m_SizeType);
		m_ButtonSprite.width		= (int)BTN_SIZE[(int)m_SizeType].x;
		m_ButtonSprite.height		= (int)BTN_SIZE[(int)m_SizeType].y;
		
		switch (m_SizeType) {
		case SIZE_TYPE.BIG:
			// The caption is the pull count followed by a size-specific suffix, so 10 pulls on a
			// BIG button gives "10" + BTN_PULL_NAME.
			m_CaptionLabel.text		= m_PullCnt + GashaDef.BTN_PULL_NAME;
			break;
		case SIZE_TYPE.SMALL:
			m_CaptionLabel.text		= m_PullCnt + GashaDef.BTN_PULL_NAME_SMALL;
			break;
		}
		
		// The price text uses NGUI color tags closed by "[-]". FIRST_ONLY and DAILY show the
		// normal price with an arrow to the sale price while the sale runs; once m_SaleEndFlag is
		// set, they show only the normal price and hide the appeal sprite. A SALE_TYPE not listed
		// here leaves the label and appeal sprite as they were.
		switch (m_SaleType) {
		case GashaData.Lot.SALE_TYPE.NONE:
			m_ItemLabel.text		= "[FFF100FF]" + m_NormalPrice + " 消費[-]";
			m_AppealSprite.gameObject.SetActive (true);
			break;
		case GashaData.Lot.SALE_TYPE.FIRST_ONLY:
		case GashaData.Lot.SALE_TYPE.DAILY:
			if (m_SaleEndFlag) {
				m_ItemLabel.text	= "[FFF100FF]" + m_NormalPrice + " 消費[-]";
				m_AppealSprite.gameObject.SetActive (false);
			}
			else {
				m_ItemLabel.text	= "[FFF100FF]" + m_NormalPrice + " →[-][BCF3FF]" + m_SalePrice + " 消費[-]";
				m_AppealSprite.gameObject.SetActive (true);
			}
			break;
		case GashaData.Lot.SALE_TYPE.FOREVER:
			m_ItemLabel.text		= "[FFF100FF]" + m_NormalPrice + " →[-][BCF3FF]" + m_SalePrice + " 消費[-]";
			m_AppealSprite.gameObject.SetActive (true);
			break;
		}

		//	名前、費用を表示しないように

		if(m_ItemId == 9999) {
			// For item id 9999, m_base is deactivated and the caption label is moved to the
			// button's local origin.
			m_base.SetActive (false);
			m_CaptionLabel.transform.localPosition = Vector3.zero;

		}
	}

	//================================================================================================================
	//	ボタン処理（sendMessage受け用）
	//================================================================================================================
	public void TapButton () {
		// The selection goes into GashaMgr's statics before TapGashaButton runs, so it is already
		// in place when the manager instance handles the tap.
		GashaMgr.nowSelectLotId 	= m_LotId;
		GashaMgr.nowSelectGashaId 	= m_GashaId;
		GashaPage.m_GashaMgr.TapGashaButton ();
	}

}
