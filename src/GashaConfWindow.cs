/*
 * Fills and opens the confirmation window shown before a gacha pull. setConfWindow takes the lot's
 * current price and the user's holdings of the lot's item, and picks a branch by
 * GashaDef.GashaType: MONEY, TICKET, FREE_POINT, or any other type, which uses gasha points. Each
 * branch writes the explanation and balance labels and decides whether the pull can go ahead,
 * recording that in goGashaOk. When holdings fall short, the OK button is either relabelled (to
 * the shop or an open event) or hidden with Cancel centred. Show from TweenWindow runs last.
 */
using UnityEngine;

public class GashaConfWindow : TweenWindow {

	//================================================================================================================
	//	使用する UI の宣言
	//================================================================================================================
	public UILabel		m_TitleLabel;
	public UILabel		m_ExplanatoryLabel;
	public UILabel		m_ConfMoneyLabel;
	public UIButton		m_ConfOKBtn;
	public UIButton		m_ConfCancelBtn;
	public UILabel		m_ConfOklabel;

	public bool			isGashaBtn = true;
	/// <summary>
	/// True means the holdings cover the price; setConfWindow resets it on every call, so a
	/// shortfall from an earlier opening does not carry over.
	/// </summary>
	public	bool		goGashaOk = true;

	//================================================================================================================
	//	ガシャボタン選択時の状態にする
	//================================================================================================================
	public void setConfWindow (GashaData.Lot lotData, int eventId) {

		// GetNowPrice is used for both the displayed price and every affordability check below.
		int     Price   = lotData.GetNowPrice();
		isGashaBtn			= false;
		m_TitleLabel.text 	= "確認";
		m_ConfOklabel.text	= GashaDef.BTN_NAME_GASHA;
		goGashaOk = true;

		// The OK button is re-enabled and Cancel is put back at its default position because an
		// earlier call may have hidden OK and centred Cancel on the same window.
		m_ConfOKBtn.gameObject.SetActive(true);
		m_ConfCancelBtn.transform.localPosition = GashaDef.GASHA_CONF_WINDOW_CANCEL_BTN_POS_DEFAULT;
  
		GashaDef.GashaType type = GashaDef.To_GashaType(lotData.itemID);
        //単発
		if( GashaMgr.nowSelectGashaCount == 1 ) {
			m_ExplanatoryLabel.text 		= string.Format(GashaDef.GASHA_ROLL_EXPL_SINGLE,
			                                                AppMgr.getItemMasterData (lotData.itemID).itemName,
			                                                Price);
		}
        //複数
		else {

			m_ExplanatoryLabel.text 		= string.Format(GashaDef.GASHA_ROLL_EXPL_MULTI,
			                                                AppMgr.getItemMasterData (lotData.itemID).itemName,
			                                                Price,
			                                                GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].gashaName,
			                                                GashaMgr.nowSelectGashaCount);
		}
		if( type == GashaDef.GashaType.TICKET ) {
		    if( GashaMgr.nowSelectGashaCount == 1 ) {
		        m_ExplanatoryLabel.text 		= string.Format(GashaDef.GASHA_ROLL_EXPL_SINGLE,
		                                                        AppMgr.getItemMasterData (lotData.itemID).itemName,
		                                                        Price);
		    }
		    else {

		        m_ExplanatoryLabel.text 		= string.Format(GashaDef.GASHA_ROLL_EXPL_MULTI,
		                                                        AppMgr.getItemMasterData (lotData.itemID).itemName,
		                                                        Price,
		                                                        GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].gashaName,
		                                                        GashaMgr.nowSelectGashaCount);
		    }
		}
        //課金なら、所持コインを表示
		if(type == GashaDef.GashaType.MONEY) {
			// Holdings above 99999 are capped in the display, so 123456 stones show as 99999
			// followed by "+".
			if( AppMgr.userData.getTotalStone() > 99999 ) {
				m_ConfMoneyLabel.text = string.Format (GashaDef.GASHA_MY_POINT_CONF_FORMAT,
											 "飛翔コイン",
											 99999) + "+";
			} else {
				m_ConfMoneyLabel.text = string.Format (GashaDef.GASHA_MY_POINT_CONF_FORMAT, 
				                                 "飛翔コイン", 
				                                 AppMgr.userData.getTotalStone());
			}
            //所持金が足りない場合
			if( AppMgr.userData.getTotalStone() < Price ) {
				m_ExplanatoryLabel.text = m_ExplanatoryLabel.text + string.Format (GashaDef.GASHA_NO_ITEM_FORMAT, AppMgr.getItemMasterData (lotData.itemID).itemName);
				m_ConfOklabel.text		= GashaDef.BTN_NAME_SHOP;
				goGashaOk 				= false;
			}
		}
       
		else if(type == GashaDef.GashaType.TICKET) {
			// A ticket missing from itemValueList counts as zero held, so any positive price makes
			// the pull unaffordable.
			int itemCnt = 0;
			if( AppMgr.userData.itemValueList.ContainsKey(lotData.itemID) ) {
				itemCnt = AppMgr.userData.itemValueList[lotData.itemID];
			}

			string tikItemName = AppMgr.getItemMasterData (lotData.itemID).itemName;
			if( itemCnt > 99999 ) {
				m_ConfMoneyLabel.text = string.Format (GashaDef.GASHA_MY_POINT_CONF_FORMAT,
				                                      tikItemName,
				                                      99999) + "+";
			} else {
				m_ConfMoneyLabel.text = string.Format (GashaDef.GASHA_MY_POINT_CONF_FORMAT, 
				                                      tikItemName, 
				                                      itemCnt);
			}
            //アイテム(券)が足りない場合
			if( itemCnt < Price ) {
				goGashaOk  = false;

				string linkName = null;
                //トレーニングイベントが開催中ならばリンク先表示
				if( eventId != 0 &&
					AppMgr.eventTrainingDataList.ContainsKey(eventId) &&
					AppMgr.eventTrainingDataList[eventId].isOpen()){
					int evType = (int)AppMgr.eventTrainingDataList[eventId].eventType;
					if(EventData.EVENT_TYPE_NAME.Length > evType) {
						linkName = EventData.EVENT_TYPE_NAME[evType];
						if(linkName != null)
							m_ConfOklabel.text		= linkName+"へ";
					}
				}

				// With no event link, OK is hidden and Cancel is moved to x = 0, keeping its y and
				// z, so it sits centred.
				if(linkName == null) {					
					m_ConfOKBtn.gameObject.SetActive(false);
					Vector3 cPos				= m_ConfCancelBtn.transform.localPosition;
					cPos.x						= 0.0f;
					m_ConfCancelBtn.transform.localPosition	= cPos;
				}

				// For tickets the shortage message is appended to the balance label, whereas the
				// stone branch appends it to the explanation.
				m_ConfMoneyLabel.text = m_ConfMoneyLabel.text + string.Format (GashaDef.GASHA_NO_ITEM_FORMAT, AppMgr.getItemMasterData (lotData.itemID).itemName);
			}
		}
		else if (type == GashaDef.GashaType.FREE_POINT)
		{
			// Free-point lots replace both labels with fixed text and compare the price against
			// nowFreeGashaPoint.
			m_ConfMoneyLabel.text		= GashaDef.FREE_GASHA_CONF_MONE_LABEL;
			m_ExplanatoryLabel.text 	= GashaDef.FREE_GASHA_EXPLANATORY_LABEL;

			if( AppMgr.userData.nowFreeGashaPoint < Price )
			{
				m_ConfOKBtn.gameObject.SetActive(false);
				Vector3 cPos				= m_ConfCancelBtn.transform.localPosition;
				cPos.x						= 0.0f;
				m_ConfCancelBtn.transform.localPosition	= cPos;
				m_ConfMoneyLabel.text		+= GashaDef.FREE_GASHA_CONF_MONE_LABEL_NG;
			}
		}
		else {
            //所持ポイント表示
			if(AppMgr.userData.nowGashaPoint > 99999) {
				
				m_ConfMoneyLabel.text = string.Format (GashaDef.GASHA_MY_POINT_CONF_FORMAT, 
				                                 AppMgr.getItemMasterData (lotData.itemID).itemName, 
				                                 99999)+"+";
			}
			else {
				m_ConfMoneyLabel.text = string.Format (GashaDef.GASHA_MY_POINT_CONF_FORMAT,
				                                 AppMgr.getItemMasterData (lotData.itemID).itemName,
				                                 AppMgr.userData.nowGashaPoint);
			}
            //ガシャポイントが足りない場合
			if(AppMgr.userData.nowGashaPoint < Price) {
				m_ConfOKBtn.gameObject.SetActive(false);
				Vector3 cPos				= m_ConfCancelBtn.transform.localPosition;
				cPos.x						= 0.0f;
				m_ConfCancelBtn.transform.localPosition	= cPos;
				m_ConfMoneyLabel.text = m_ConfMoneyLabel.text + string.Format (GashaDef.GASHA_NO_ITEM_FORMAT, 
				                                                          AppMgr.getItemMasterData(lotData.itemID).itemName);
			}
		}
		// Show is called only after every label and button state has been set.
		Show ();
	}
}
