/*
 * Runs the shop screen. Start finds the window and label objects by path under the NGUI root,
 * fills the stone cost table and requests the item shop. callBackItemShop then builds
 * ItemShopMgr.itemList and one button per pack type. tapBtn dispatches on the pressed button's
 * name. The box and ticket buttons set nowConfType and open a confirmation window. OK sends the
 * request, and webCallBackPaymentResult applies the answer, shows the result window and resets
 * nowConfType to NULL. nowConfType links these steps and is cast to int to index the ShopDef text
 * arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopMgr : SceneMgr
{
	private GameObject	windowParent;
	private TweenScale	confWindowTween;
	private TweenScale	resultWindowTween;
	private UILabel		recoverMoneyLabel;
	private UILabel		nowStatusLabel;
	private UILabel		confTitleLabel;
	private UILabel		confExplanatoryLabel;
	private UILabel		resultTitleLabel;
	private UILabel		resultExplanatoryLabel;
	/// <summary>
	/// The purchase being confirmed. It is set by the open buttons and reset to NULL by Cancel and
	/// after each result.
	/// </summary>
	private ShopDef.NowConfType nowConfType;
	/// <summary>
	/// Stone cost per purchase type, filled in Start with entries for NULL, AP and BOX. It is read
	/// with nowConfType for the confirmation text and the request's need_stone field.
	/// </summary>
	private Dictionary<ShopDef.NowConfType,int> needMoenyList = new Dictionary<ShopDef.NowConfType,int>();

	/// <summary>
	/// Slots added by one box extension. The same value raises memoryBoxValue and recovers the
	/// before count in the result text.
	/// </summary>
	private int memoryExtensionValue;

	public UIScrollView shopItemScroll;
	public UIGrid shopItemGrid;
	public Transform buttons;

	private WebViewCntroller webCtrl;
	private RulePanel rule;

	private static Dictionary<string, int> vg;

	/// <summary>
	/// The shop sub tutorial starts only when SetPass returns true for it. The base fade-in end
	/// runs after that, and the last yield waits one frame.
	/// </summary>
	protected override IEnumerator exeFadeInEnd()
	{
		// チュートリアル再生
		if( TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.SHOP) )
		{
			SubTutorial.Play( TutorialDef.SERIF_CAT.SHOP, this, 20);
		}
		yield return StartCoroutine(base.exeFadeInEnd());
		yield return 0;
    }

	protected override void Start()
	{
		base.Start();

		// システムメニュー表示ボタン
		header.setBackKey(new EventDelegate.Callback(backKey), "購買部");

		// WebView初期化
		webCtrl = this.gameObject.AddComponent<WebViewCntroller>();
		webCtrl.rectMargin = new Rect(0,0,0,0);	// 全画面表示時は0
		// The WebView starts with no page loaded.
		webCtrl.url = string.Empty;

		// Every path below must match the scene hierarchy. A missing child makes FindChild return
		// null, and the GetComponent call on it throws.
		Transform trans = objNGUIRoot.transform;
		// ウィンドウ
		confWindowTween = trans.FindChild("ShopWindow/ConfWindow").GetComponent<TweenScale>();
		resultWindowTween = trans.FindChild("ShopWindow/ResultWindow").GetComponent<TweenScale>();
		windowParent = trans.FindChild("ShopWindow").gameObject;

		recoverMoneyLabel = trans.FindChild("ShopWindow/ConfWindow/NowMoneyBG/MoneyLabel").GetComponent<UILabel>();
		nowStatusLabel = trans.FindChild("ShopWindow/ConfWindow/NowMemoryHaveBG/MemoryHaveLabel").GetComponent<UILabel>();
		confExplanatoryLabel = trans.FindChild("ShopWindow/ConfWindow/ExplanatoryLabel").GetComponent<UILabel>();
		confTitleLabel = trans.FindChild("ShopWindow/ConfWindow/TitleLabel").GetComponent<UILabel>();

		resultExplanatoryLabel = trans.FindChild("ShopWindow/ResultWindow/ExplanatoryLabel").GetComponent<UILabel>();
		resultTitleLabel = trans.FindChild("ShopWindow/ResultWindow/TitleLabel").GetComponent<UILabel>();

		memoryExtensionValue = ShopDef.BOX_EXT_NUM;
		needMoenyList.Add( ShopDef.NowConfType.NULL,0);
		needMoenyList.Add( ShopDef.NowConfType.AP, ShopDef.NEED_STONE_NUM_AP);
		needMoenyList.Add( ShopDef.NowConfType.BOX, ShopDef.NEED_STONE_NUM_BOX);

        // Routes the present box's close-without-popup event and the present button to this
        // scene's handlers.
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		EventDelegate.Set( header.presentBtn.onClick, pushPresentBoxBtn );

		// アイテムショップ取得
		WWWForm form = new WWWForm();
		// The form is sent empty. The reply is handled by callBackItemShop.
		webClient.callWebApi(AppMgr.GetWebServerApiAddr()+ "Shop/itemshop", callBackItemShop, form);
    }

	// アイテムショップ取得
	public void callBackItemShop( string text )
	{
		// A missing shop_type_list key throws from the dictionary indexer. When the value is not a
		// JSON object, no list or buttons are built and the button group is moved instead.
		Dictionary<string,object> jsons = MiniJSON.Json.Deserialize(text) as Dictionary<string,object>;

		Dictionary<int,ShopDef.ItemSetTypeInfo> typeDict = new Dictionary<int, ShopDef.ItemSetTypeInfo>();

		if( jsons["shop_type_list"] is System.Collections.IDictionary )
		{
			// typeDict is keyed by each entry's JSON key, not by its type field. A repeated key
			// would throw from Add.
			foreach (System.Collections.DictionaryEntry typeData in (System.Collections.IDictionary)jsons["shop_type_list"])
			{
				ShopDef.ItemSetTypeInfo temp = new ShopDef.ItemSetTypeInfo();

				System.Collections.IDictionary typeJsonData = (System.Collections.IDictionary)typeData.Value;
				temp.id = System.Convert.ToInt32(typeJsonData["type"]);
				temp.iconId = System.Convert.ToInt32( typeJsonData["icon_id"] );
				temp.name = System.Convert.ToString( typeJsonData["name"] );

				typeDict.Add( System.Convert.ToInt32(typeData.Key), temp );
			}
	
			// The shared list is replaced, not appended, so each response fully defines the shop
			// contents.
			ItemShopMgr.itemList = new List<ShopDef.ItemSet>();

			foreach (System.Collections.IDictionary data in (System.Collections.IList)jsons["shop_list"])
			{
				ShopDef.ItemSet item = new ShopDef.ItemSet();

				item.shopId = System.Convert.ToInt32(data["shop_id"]);
				item.name = System.Convert.ToString( data["name"] );
				item.price = System.Convert.ToInt32(data["price"]);
				item.iconId = System.Convert.ToInt32( data["icon"] );
				item.limitNum = System.Convert.ToInt32(data["limit_num"]);
				item.endDate = System.Convert.ToDateTime( data["end_date"] );
				item.buyNum = System.Convert.ToInt32(data["num"]);

				// The item's type is matched against the keys of shop_type_list. An unmatched key
				// leaves item.type unassigned.
				int key = System.Convert.ToInt32( data["type"] );

				 // パック分類は存在しない場合があるのでハンドリング.
				if( typeDict.ContainsKey(key) )	
				{
					item.type = typeDict[key];
					// Keeps the pack's end date at least as late as its latest item. For example,
					// items ending on two days give the pack the later day.
					if( item.endDate > item.type.endDate )
					{
						item.type.endDate = item.endDate;
					}
				}

				item.rewardList = new List<LeagueRewardItemData>();

				foreach (System.Collections.IDictionary rewardData in (System.Collections.IList)data["reward_list"])
				{
					LeagueRewardItemData leagueReward = new LeagueRewardItemData();

					leagueReward.itemId = System.Convert.ToInt32( rewardData["reward_item_id"]);
					leagueReward.rewardType = (LeagueRewardItemData.RewardType)System.Convert.ToInt32(rewardData["reward_type"]);
					leagueReward.value = System.Convert.ToInt32(rewardData["reward_num"]);
					leagueReward.itemName = System.Convert.ToString(rewardData["reward_name"]);

					// メモリーデータであれば
					if( rewardData["reward_memory_data"] != null )
					{
						System.Collections.IDictionary memeDict = (System.Collections.IDictionary)rewardData["reward_memory_data"];

						leagueReward.memoryData.setRewardJsonData( memeDict );
					}

					item.rewardList.Add( leagueReward );
				}

				ItemShopMgr.itemList.Add( item );
			}


			// Each pack type gets one button, even one with no items in shop_list.
			foreach( ShopDef.ItemSetTypeInfo data in typeDict.Values )
			{
				ShopItemButton.create( shopItemGrid.transform, data );
			}

		}
		else
		{
			// アイテムショップが存在しないので
			buttons.transform.localPosition = new Vector3(0.0f, 16.0f, 0.0f );
		}

		// 整列フラグを立てる
		shopItemGrid.Reposition();
		// Reposition only raises a flag, so Repos waits for the frame to finish before resetting
		// the scroll.
		StartCoroutine( Repos() );

		// 多重取得を防ぐ
		isNextLoading = false;
	}

	/// <summary>
	/// スクロールバーが真ん中で固定されてしまうため。
	/// </summary>
    public IEnumerator Repos()
    {
		// Waiting for end of frame lets the grid lay out its buttons before the scroll view
		// measures them.
		yield return new WaitForEndOfFrame ();
		shopItemScroll.ResetPosition();
		// The scroll bar is pinned to the start only when there are at least two buttons.
		if( shopItemGrid.transform.childCount >= 2)
		{
			shopItemScroll.horizontalScrollBar.value = 0.0f;
		}
    }


	// 支払い結果
	public void webCallBackPaymentResult( string text )
	{
		// Handles replies to both box and AP purchases. It depends on nowConfType still holding
		// the value set when OK was pressed.
		Dictionary<string,object> resultJson = MiniJSON.Json.Deserialize(text) as Dictionary<string,object>;

		// When the local total stone count is zero or less at reply time, the type is forced to
		// ERROR_NO_COIN. No branch then succeeds and stone counts are not updated.
		if( AppMgr.userData.getTotalStone() <= 0)
		{
			nowConfType = ShopDef.NowConfType.ERROR_NO_COIN;	// 強制ストーン不足
		}

		// A box extension always counts as success. AP succeeds only below apMax and then takes
		// apNow from ap_value. A ticket succeeds only below its max and is filled to max.
		bool success = false;
		switch ( nowConfType )
		{
		// 購入型
		case ShopDef.NowConfType.BOX:
			AppMgr.userData.memoryBoxValue += memoryExtensionValue;
			success = true;
			objSound.PlaySE(SurfDef.SE.SHOP_BUY);
			break;
			
		case ShopDef.NowConfType.AP:
			if( AppMgr.userData.apNow < AppMgr.userData.apMax )
			{
				success = true;
				AppMgr.userData.apNow = System.Convert.ToInt32( resultJson["ap_value"] );
				objSound.PlaySE(SurfDef.SE.AP_RECOVERY);
			}
			break;

		case ShopDef.NowConfType.TICKET:
			if( AppMgr.userData.leagueTicketNow < AppMgr.userData.leagueTicketMax )
			{
				success = true;
				AppMgr.userData.leagueTicketNow = AppMgr.userData.leagueTicketMax;
				objSound.PlaySE(SurfDef.SE.AP_RECOVERY);
			}
			break;

		case ShopDef.NowConfType.ERROR_NO_COIN:
			break;
		}

		// The failure text is written first and replaced below only on success. Both arrays are
		// indexed by the enum's int value.
		resultTitleLabel.text = ShopDef.PAYMENT_TITLE_TXT[ (int)nowConfType ];
		resultExplanatoryLabel.text = ShopDef.PAYMENT_NG_RESULT_TXT[ (int)nowConfType ];

		if( success )
		{
			// 購入成功
			AppMgr.userData.stoneValueUpdate(
				System.Convert.ToInt32( resultJson["result_stone_pay_num"] ),
                System.Convert.ToInt32( resultJson["result_stone_free_num"] ) );

			// 切り替え
			resultExplanatoryLabel.text = ShopDef.PAYMENT_RESULT_TXT[ (int)nowConfType ];

			if( nowConfType == ShopDef.NowConfType.BOX )
			{
				// memoryBoxValue is already raised, so the before count is recovered by
				// subtraction. From 100 with an extension of 10 this shows "100→110".
				resultExplanatoryLabel.text += "\n メモリー枠：" + (AppMgr.userData.memoryBoxValue - memoryExtensionValue).ToString() + "→" + AppMgr.userData.memoryBoxValue.ToString();

				// Past 9999 a second line is appended. From 9995 to 10005, the text shows
				// "9995→10005" and then "9995→9999+".
				if( AppMgr.userData.memoryBoxValue > 9999 )
				{
					resultExplanatoryLabel.text += "\n メモリー枠：" + (AppMgr.userData.memoryBoxValue - memoryExtensionValue).ToString() + "→9999+";
				}
			}

		}


		// Removing the hide handler that CloseBtn adds keeps windowParent active when the forward
		// tween finishes.
		resultWindowTween.PlayForward();
		nowConfType = ShopDef.NowConfType.NULL;
		EventDelegate.Remove( resultWindowTween.onFinished, confWindowTweenReverseFinish );

		header.updateStatus();
		// Closes the loading circle opened by OKBtn.
		hideCircleLoading();
    }

	/// <summary>
	/// Shares its logic with tapBackKeyMgr. When the present box is open the scene stays. Otherwise
	/// it returns home.
	/// </summary>
	public void backKey()
	{
		if( header.presentBox.gameObject.activeSelf == true)
		{
	        header.startBackKey(SurfDef.SCENE_NAME[8] /*プレゼントBOX*/);	//閉じた後用のバトンを作っておく
			header.hideExplanatory();
		}
		else
		{
			changeScene( SurfDef.Scene.SCENE_HOME );
		}
	}

	public override void tapBackKeyMgr()
	{
		if( header.presentBox.gameObject.activeSelf == true)
		{
	        header.startBackKey(SurfDef.SCENE_NAME[8] /*プレゼントBOX*/);	//閉じた後用のバトンを作っておく
			header.hideExplanatory();
		}
		else
		{
			changeScene( SurfDef.Scene.SCENE_HOME );
		}
	}


	public void tapBtn()
	{
		// Cases match the pressed button's GameObject name, so renaming a button in the scene
		// breaks its case. Only the two early returns skip the header refresh at the end.
		switch( UIButton.current.name )
		{
		case "SpCommercialTransactionsBtn":
			// Only one rule panel exists at a time. A destroyed panel compares equal to null under
			// Unity's object equality, which allows a new one.
			if(rule != null) return;
			// 特定商取引法に基づく表示 
			rule = Instantiate( Resources.Load<RulePanel>("Prefab/Common/RulePanel"))as RulePanel;
			rule.transform.parent = objNGUIRoot.transform;
			rule.transform.localScale = Vector3.one;
			rule.transform.localPosition = Vector3.zero;
			StartCoroutine(rule.setData(RulePanel.RuleType.TRANSACTION));
			break;

		case "FundsSolutionBtn":
			if(rule != null) return;
			// 資金決済法に基づく表示
			rule = Instantiate( Resources.Load<RulePanel>("Prefab/Common/RulePanel"))as RulePanel;
			rule.transform.parent = objNGUIRoot.transform;
			rule.transform.localScale = Vector3.one;
			rule.transform.localPosition = Vector3.zero;
			StartCoroutine(rule.setData(RulePanel.RuleType.SETTLEMENT));
			break;

		case "HomeBtn":
			// ホームへ戻る
			changeScene( SurfDef.Scene.SCENE_HOME );
			break;

		case "BallPaymentBtn":
			// ストーン購入
			changeScene( SurfDef.Scene.SCENE_PAYMENT );
			break;

		case "WarehouseBtn":
			// 倉庫増築

			header.collideEnableAll( true );
			footer.collideEnable( true );

			nowConfType = ShopDef.NowConfType.BOX;

			// Drops the hide handler left by Cancel, so finishing the open tween does not
			// deactivate the window parent.
			EventDelegate.Remove( confWindowTween.onFinished, confWindowTweenReverseFinish );

			recoverMoneyLabel.text = AppMgr.userData.getTotalStone().ToString();
			nowStatusLabel.text = AppMgr.userData.memoryBoxValue.ToString();

			confTitleLabel.text = ShopDef.PAYMENT_TITLE_TXT[ (int)nowConfType ];
			// The format receives cost, extension, current slots and resulting slots. With 100
			// slots and an extension of 10 the last two are 100 and 110.
			confExplanatoryLabel.text = string.Format( ShopDef.PAYMENT_EXPLANATORY_FORMAT[ (int)nowConfType ], needMoenyList[ nowConfType],memoryExtensionValue, AppMgr.userData.memoryBoxValue, memoryExtensionValue + AppMgr.userData.memoryBoxValue );

			windowParent.SetActive( true );
			confWindowTween.PlayForward();


			break;

		case "APRecoverBtn":
			// 体力回復
			header.openAPRecoveryWindow(MasterDataItem.ItemType.RECOVERY_AP);
			break;

		case "LeagueRecoverBtn":
			//　チケット回復

			nowConfType = ShopDef.NowConfType.TICKET;

			EventDelegate.Remove( confWindowTween.onFinished, confWindowTweenReverseFinish );

			recoverMoneyLabel.text = AppMgr.userData.getTotalStone().ToString();
			// The status line shows the current ticket count against the maximum.
			nowStatusLabel.text = string.Format( ShopDef.PAYMENT_NOW_STATUS_FORMAT[ (int)nowConfType ], AppMgr.userData.leagueTicketNow, AppMgr.userData.leagueTicketMax );

			confTitleLabel.text = ShopDef.PAYMENT_TITLE_TXT[ (int)nowConfType ];
			confExplanatoryLabel.text = string.Format( ShopDef.PAYMENT_EXPLANATORY_FORMAT[ (int)nowConfType ], needMoenyList[ nowConfType] );

			windowParent.SetActive( true );
			confWindowTween.PlayForward();
			break;

		case "OKBtn":
			// Only BOX and AP map to an endpoint. Both send need_stone from the cost table, and
			// both replies go to webCallBackPaymentResult.
			confWindowTween.PlayReverse();

			// 倉庫増築申請
			WWWForm form = new WWWForm();
			form.AddField( "need_stone", needMoenyList[ nowConfType] );

			switch( nowConfType )
			{
				case ShopDef.NowConfType.BOX:
					webClient.callWebApi(AppMgr.GetWebServerApiAddr()+ "Shop/boxextension", webCallBackPaymentResult, form);
					break;

				case ShopDef.NowConfType.AP:
					webClient.callWebApi(AppMgr.GetWebServerApiAddr()+ "Shop/recoveryap", webCallBackPaymentResult, form);
					break;
			}


			openCircleLoading();
			break;

		case "CancelBtn":
			header.collideEnableAll( false );
			footer.collideEnable( false );

			// The type is cleared and the hide handler added, so windowParent is deactivated once
			// the closing tween ends.
			confWindowTween.PlayReverse();

			nowConfType = ShopDef.NowConfType.NULL;
			EventDelegate.Add( confWindowTween.onFinished, confWindowTweenReverseFinish );
			break;

		case "CloseBtn":
			header.collideEnableAll( false );
			footer.collideEnable( false );
			// The handler is added before the reverse starts so that its finish hides the window
			// parent.
			EventDelegate.Add( resultWindowTween.onFinished, confWindowTweenReverseFinish );
			resultWindowTween.PlayReverse();
			break;
        }

        header.updateStatus();
	}

	/// <summary>
	/// Registered as an onFinished handler by Cancel and Close, and removed again before a window
	/// opens.
	/// </summary>
	public void confWindowTweenReverseFinish()
	{
		windowParent.SetActive( false );
	}	

    private void pushPresentBoxBtn()
    {
        // The back-key label is set before the window opens.
        header.startBackKey("プレゼント");
        header.presentBox.openWindow();
    }

    private void presentNoPopupCloseEvent()
    {
        //バルーン据え置きでプレゼントウィンドウを消す
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();

        //ヘッダーのアクションは消去
        header.startBackKey(SurfDef.SCENE_NAME[8] /*プレゼントBOX*/);	//閉じた後用のバトンを作っておく
        header.hideExplanatory();
    }


};
