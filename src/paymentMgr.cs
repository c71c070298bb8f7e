using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using LitJson;

public class PaymentMgr : SceneMgr
{
	public enum MoneyLimitAge
	{
		Child = 0,
		Youth = 1,
		Adult = 2,
	}

	private WebViewCntroller webCtrl;

	private DateTime birthDay;

	private GameObject windowParent;

	private GameObject maskPanel;

	private TweenScale resultWindowTween;

	private UILabel resultExplanatoryLabel;

	private BirthDayInput birthDayInput;

	private TweenScale consentWindowTween;

	private TweenScale moneyOverWindowTween;

	private TweenScale paymentStopWindowTween;

	private UILabel paymentStopWindowLabel;

	private UILabel paymentStopWindowTitle;

	/// <summary>
	/// 注文実行ボタン番号
	/// リストへのインデックス
	/// </summary>
	private int btnNumber;

	/// <summary>
	/// 注文実行プロダクト情報
	/// </summary>
	private paymentProductData productData;

	/// <summary>
	/// 決済停止フラグ取得完了時の処理
	/// </summary>
	private EventDelegate.Callback onFinishedGetPaymentStopFlag;

	private PopUpExplanatory popupBirthday;

	public int[] moneyLimit = new int[]{
		5000,
		20000,
		0
	};
	private List<int> coinValueList = new List<int>();
	private List<int> moneyValueList = new List<int>();
	private List<string> productIdValueList = new List<string>();

	protected override void Start()
	{
		base.Start();
		header.setBackKey(delegate {
			backScene( false );
		}, "購買部");
		header.setExplanatory( "飛翔コインを購入できます"  );

		webCtrl = gameObject.AddComponent<WebViewCntroller>();
		webCtrl.rectMargin = new Rect(0.0f , 0.0f , 0.0f , 0.0f );
		webCtrl.url = string.Empty;

		windowParent = objNGUIRoot.transform.FindChild("Window").gameObject;
		birthDayInput= windowParent.transform.FindChild("BirthDayWindow").GetComponent<BirthDayInput>();
		resultWindowTween = windowParent.transform.FindChild("ResultWindow").GetComponent<TweenScale>();
		resultExplanatoryLabel = resultWindowTween.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>();
		consentWindowTween = windowParent.transform.FindChild("ConsentWindow").GetComponent<TweenScale>();
		moneyOverWindowTween = windowParent.transform.FindChild("MoneyOverWindow").GetComponent<TweenScale>();
		paymentStopWindowTween = windowParent.transform.FindChild("PaymentStopWindow").GetComponent<TweenScale>();
		paymentStopWindowLabel = paymentStopWindowTween.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>();
		paymentStopWindowTitle = paymentStopWindowTween.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		maskPanel = objNGUIRoot.transform.FindChild("MaskPanel").gameObject;

		WWWForm postData = new WWWForm();
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "Shop/chargestone/getpaymentflag", getFlagWebCallBack, postData);

		onFinishedGetPaymentStopFlag = delegate {
			if( AppMgr.paymentStopFlag ){ //決済リクエストエラーフラグがONならストップ画面を表示させる
				windowParent.SetActive(true);
				paymentStopWindowTween.PlayForward();
			}else{ //エラーフラグがなければ、通常の決済処理を行う
				//誕生日データ
				if (EncryptPlayerPrefs.GetString("BirthDay") == string.Empty) {
					// 未入力
					windowParent.SetActive(true);
					birthDayInput.gameObject.SetActive(true);
				}else{
					birthDay = DateTime.ParseExact( EncryptPlayerPrefs.GetString( "BirthDay" ) , "yyyyMMdd" , null );
				}

				//初回の課金API時にのみ、決済ネイティブの初期化を行う
				if ( !AppMgr.paymentInitEnable ){
					AppMgr.paymentInitEnable = true;
					productData = null;
#if UNITY_ANDROID
					AppMgr.DebugLog( SurfDef.DebugLogType.INFO , "payment init Android");
					string productIdList = string.Empty;
					foreach( paymentProductData product in AppMgr.paymentProductDataList.Values ){
						if( productIdList != string.Empty ) productIdList += ",";
						productIdList += product.product_id;
					}

					InAppBillingPlugin.init( AppMgr.GetBundleID() , AppMgr.GetWebServerApiAddr() + "Shop/chargestoneandroid" , AppMgr.googlePlayLicensKey , productIdList , AppMgr.sessionId );
#endif
				}
			}
			StartCoroutine(this.createMoneyBtn());
		};
	}

	public void getFlagWebCallBack(string text){
		var jsonData = MiniJSON.Json.Deserialize( text ) as Dictionary < string , object >;
		AppMgr.paymentStopFlag = ( int.Parse( (string)jsonData["payment_stop_flag"] ) != 0 );

		if( paymentStopWindowLabel != null) paymentStopWindowLabel.text = (string)jsonData["message_text"];
		if( paymentStopWindowTitle != null) paymentStopWindowTitle.text = (string)jsonData["message_title"];

		if( jsonData.ContainsKey( "nowChargeValue" ) ){
			AppMgr.userData.nowChargeValue = System.Convert.ToInt32( jsonData["nowChargeValue"] );
		}

		if( onFinishedGetPaymentStopFlag != null){
			onFinishedGetPaymentStopFlag();
		}
	}

	private IEnumerator createMoneyBtn()
	{
		UIGrid btnGrid = objNGUIRoot.transform.FindChild("PayBtn").GetComponent< UIGrid >();

		int count = 0;

		foreach( paymentProductData product_data in AppMgr.paymentProductDataList.Values){
			GameObject obj = Instantiate( Resources.Load<GameObject>("Prefab/Shop/PaymentBtn" ) );
			obj.transform.parent = btnGrid.transform;
			obj.transform.localScale = Vector3.one;
			obj.name = "PaymentBtn" + count;
			string itemName = product_data.name;
			int coin = product_data.real_money;
			int money = product_data.display_price;
			string product_id = product_data.product_id;
			
			coinValueList.Add(coin);
			moneyValueList.Add(money);
			productIdValueList.Add (product_id);

			obj.transform.FindChild("MoneyValueLabel").GetComponent< UILabel >().text = itemName;

			obj.transform.FindChild("PriceLabel").GetComponent< UILabel >().text = "￥" + money;
			obj.transform.FindChild("LightSprite").GetComponent< UISprite >().spriteName = "eff_kira_" + (count - 1).ToString("d2");
			count++;
			UIButton btn = obj.GetComponent<UIButton>();
			EventDelegate.Add( btn.onClick , tapPaymentBtn );
			yield return 0;
		}

		btnGrid.Reposition();
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);

		this.isNextLoading = false;
		yield return 0;
	}

	/// <summary>
	///通常の年齢取得 
	/// </summary>
	public int getAge( DateTime birth ) {
		int age = 0;
		DateTime today = AppMgr.nowDateTime;

		age = today.Year - birthDay.Year;	//年数の差は求める
		if (today.DayOfYear < birthDay.DayOfYear) {	//誕生日が現在より後にあれば年齢-1
			age--;
		}
		return age;
	}

	public void tapPaymentBtn()
	{
		// 誕生日を持っていなかったら警告を出して戻る
		if (birthDay == DateTime.MinValue ) {
			if ( EncryptPlayerPrefs.GetString("BirthDay") == string.Empty) {
				windowParent.gameObject.SetActive(true);
				birthDayInput.inputWindowTween(true);
				return;
			}else{
				string birthStr = EncryptPlayerPrefs.GetString("BirthDay");
				this.birthDay = DateTime.ParseExact( birthStr , "yyyyMMdd" , null );
			}
		}

		this.btnNumber = int.Parse( UIButton.current.name.Replace( "PaymentBtn" , string.Empty ) );
		this.openCircleLoading();

		WWWForm postData = new WWWForm();
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "Shop/chargestone/getpaymentflag", getFlagWebCallBack, postData);

		onFinishedGetPaymentStopFlag = delegate {
			hideCircleLoading();
			MoneyLimitAge age = MoneyLimitAge.Youth;
			if( getAge( birthDay ) >= 20 )
				age = MoneyLimitAge.Adult;
			else if( getAge( birthDay ) < 16 )
				age = MoneyLimitAge.Child;

			this.windowParent.SetActive( true );
			// 成人であれば警告を出さない
			if (age != MoneyLimitAge.Adult) {
				if ((AppMgr.userData.nowChargeValue + this.moneyValueList[this.btnNumber]) > this.moneyLimit [(int)age] ) {
					EventDelegate.Remove( this.moneyOverWindowTween.onFinished, finishWindowTween);
					this.moneyOverWindowTween.PlayForward ();
					return;
				} else {
					EventDelegate.Remove( this.consentWindowTween.onFinished, finishWindowTween);
					this.consentWindowTween.PlayForward ();
				}
			} else {
				ExecuteChargeMoney ();
			}


		};
	}

	private void ExecuteChargeMoney()
	{
		maskPanel.SetActive( true );
		if( AppMgr.paymentStopFlag ){ //決済リクエストエラーフラグがONならストップ画面を表示させる
			windowParent.SetActive(true);
			paymentStopWindowTween.PlayForward();
			maskPanel.SetActive( false );
			return;
		}

#if UNITY_EDITOR || NAITIVE_DEBUG
		WWWForm debugData = new WWWForm();
		debugData.AddField ("request_id", string.Empty);
		debugData.AddField ("session", AppMgr.sessionId);
		debugData.AddField ("product_id", productIdValueList [btnNumber] );
		webClient.callWebApi(
			AppMgr.GetWebServerApiAddr () + "Shop/chargestoneios/debug",
			debugWebCallBack,
			debugData);
#elif UNITY_IOS
		AppMgr.DebugLog( SurfDef.DebugLogType.INFO , "payment iOS btnNumber=" + btnNumber );
		InAppBillingPlugin.tap( AppMgr.sessionId , productIdValueList[btnNumber] );
#elif UNITY_ANDROID
		AppMgr.DebugLog( SurfDef.DebugLogType.INFO , "payment Android btnNumber=" + btnNumber );
		InAppBillingPlugin.tap( AppMgr.sessionId , productIdValueList[btnNumber] );
#endif
	}

	public void debugWebCallBack(string text)
	{
		naitiveCallBackSuccess(productIdValueList[btnNumber]);
		objSound.PlaySE( SurfDef.SE.SHOP_BUY , true );
	}

	public void naitiveCallBackStart( string param="" )
	{
		maskPanel.SetActive( true );
	}

	public void naitiveCallBackSuccess( string paymentProductId )
	{
		this.productData = null;
		foreach( paymentProductData tmpProductData in AppMgr.paymentProductDataList.Values ){
			if( tmpProductData.product_id == paymentProductId ){
				this.productData = tmpProductData;
				break;
			}
		}
		if( this.productData == null ){
			StartCoroutine( AppMgr.SetError( "naitiveCallBackSuccess unknown productId=" + paymentProductId ) );
			return;
		}

		WWWForm postData = new WWWForm();
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "Shop/chargestone/getstoneinfo", getPaymentInfoWebCallBack, postData);
	}

	public void naitiveCallBackError( string result="0" )
	{
		string resultNum = Regex.Replace( result , "_.*" , string.Empty , RegexOptions.IgnoreCase );
		switch(resultNum)
		{
		case "2": //抑制エラー
			finishWindowTween ();
			maskPanel.SetActive (false);
			return;
		case "0":
		default:
			StartCoroutine( AppMgr.SetError( "naitiveCallBack result=" + result , SurfDef.ErrorType.NULL , null , false , "\nCode:" + result ) );
			return;
		}

	}

	public void getPaymentInfoWebCallBack(string text)
	{
		if( this.productData == null ){
			StartCoroutine( AppMgr.SetError( "getPaymentInfoWebCallBack productData=null" , SurfDef.ErrorType.NULL) );
			return;
		}
		int addStone = productData.real_money;
		int money = productData.display_price;
		string itemName = productData.name;

		// リリースバージョンの時、広告タグを送信
		if( !AppMgr.GetDevelopBuildEnable() ){
			int taxIn = 1; //tax_in
			string currency = "JPY";
			AppMgr.DebugLog( SurfDef.DebugLogType.INFO , string.Format( "Partytrack.sendPayment:{0}, {1}, {2}, {3}" , itemName , addStone , currency , money ) );
			Partytrack.sendPayment( itemName , taxIn , currency , money );
		}

		//コインの更新
		var jsonData = MiniJSON.Json.Deserialize( text ) as Dictionary < string , object >;
		AppMgr.userData.stoneValueUpdate( System.Convert.ToInt32( jsonData["stone_toll"] ) , System.Convert.ToInt32( jsonData["stone_free"] ) );

		//現在の履歴を更新しておく
		AppMgr.userData.nowChargeValue = System.Convert.ToInt32( jsonData["nowChargeValue"] );

		AppMgr.paymentHistoryDataList.Clear();
		if( jsonData.ContainsKey( "payment_product_history_list" ) ){
			foreach( IDictionary dic in (IList)jsonData["payment_product_history_list"] ){

				if( System.Convert.ToInt32( dic["quantity"] ) == 0 ){
					
					continue;
				}
				
				PaymentHistoryData historyData = new PaymentHistoryData();
				historyData.buyDate = System.Convert.ToDateTime( dic["verify_date"] ) ;
				historyData.price = System.Convert.ToInt32( dic["price"] );
				historyData.product_id = (string)dic["product_id"] ;
				foreach( paymentProductData tmpProductData in AppMgr.paymentProductDataList.Values ){
					if( tmpProductData.product_id == historyData.product_id ){
						historyData.name = tmpProductData.name;
					}
				}
				AppMgr.paymentHistoryDataList.Add( historyData );
			}
		}

		//画面更新
		header.updateStatus();

		//終了処理
		this.resultExplanatoryLabel.text = "飛翔コインを" + addStone + "枚購入しました。";
		this.productData = null;

		this.windowParent.SetActive(true);
		this.resultWindowTween.gameObject.SetActive( true );
		this.resultWindowTween.PlayForward();
		EventDelegate.Remove( this.resultWindowTween.onFinished, finishWindowTween);

		maskPanel.SetActive( false );
	}

	//戻るキーの入力
	public override void backScene( bool isUseHistory )
	{
		if (header.presentBox.gameObject.activeSelf) {
			//プレゼントー＞スタンプの時ヘッダーの表記を変えたいのでStartBackKeyを使う
			header.startBackKey( SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_PAYMENT] );
			header.setExplanatory( "飛翔コインを購入できます"  );
		}else{
			changeScene(SurfDef.Scene.SCENE_SHOP);
		}
	}


	public override void tapBackKeyMgr() 
	{
		if (header.presentBox.gameObject.activeSelf) {
			//プレゼントー＞スタンプの時ヘッダーの表記を変えたいのでStartBackKeyを使う
			header.startBackKey( SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_PAYMENT] );
			header.setExplanatory( "飛翔コインを購入できます"  );
		}else{
			changeScene(SurfDef.Scene.SCENE_SHOP);
		}
	}

	public void tapBtn()
	{
		AppMgr.DebugLog( SurfDef.DebugLogType.INFO , "[tapBtn] Button name=" + UIButton.current.name );
		RulePanel rulePanel;
		
		switch(UIButton.current.name)
		{
		case "SpCommercialTransactionsBtn":
			rulePanel = Instantiate<RulePanel>(Resources.Load<RulePanel>("Prefab/Common/RulePanel"));
			rulePanel.transform.parent = objNGUIRoot.transform;
			rulePanel.transform.localScale = Vector3.one;
			rulePanel.transform.localPosition = Vector3.zero;
			StartCoroutine( rulePanel.setData( RulePanel.RuleType.TRANSACTION ) );
			break;
		
		case "FundsSolutionBtn":
			rulePanel = Instantiate<RulePanel>(Resources.Load<RulePanel>("Prefab/Common/RulePanel"));
			rulePanel.transform.parent = objNGUIRoot.transform;
			rulePanel.transform.localScale = Vector3.one;
			rulePanel.transform.localPosition = Vector3.zero;
			StartCoroutine( rulePanel.setData( RulePanel.RuleType.SETTLEMENT ) );
			break;

		case "birthdayBtn":
			header.collideEnableAll( true );
			if( popupBirthday == null ){
				popupBirthday = PopUpExplanatory.createPopUpExplanatory( this.objNGUIRoot.transform );
			}

			if ( EncryptPlayerPrefs.GetString("BirthDay") == string.Empty) {
				popupBirthday.setDataTextOnly("確認"
				                       ,"誕生日が入力されておりません。");
			}else{
				DateTime birthDay = DateTime.ParseExact( EncryptPlayerPrefs.GetString( "BirthDay" ) , "yyyyMMdd" , null );
				string birthDayStr = String.Format( PaymentDef.BIRTHDAY_POPUP_TEXT_FORMAT , birthDay.ToString( "yyyy年MM月dd日" ) );
				popupBirthday.setDataTextOnly("確認"
				                       , birthDayStr );
			}
			popupBirthday.setCloseBtn ( closePopUp );
			popupBirthday.gameObject.SetActive(true); 
			popupBirthday.openWindow();
			break;
		case "ConfWindowCloseBtn":
			EventDelegate.Add( this.resultWindowTween.onFinished , finishWindowTween);
			this.resultWindowTween.PlayReverse();
			break;
		case "MoneyOverCloseBtn":
			EventDelegate.Add( this.moneyOverWindowTween.onFinished , finishWindowTween);
			this.moneyOverWindowTween.PlayReverse();
			break;
		case "PaymentStopCloseBtn":
			changeScene( SurfDef.Scene.SCENE_SHOP );
			break;
		case "ConsentOkBtn":
			ExecuteChargeMoney();
			this.consentWindowTween.PlayReverse();
			break;
		case "ConsentCloseBtn":
			EventDelegate.Add( this.consentWindowTween.onFinished , finishWindowTween);
			this.consentWindowTween.PlayReverse();
			break;
		default:
			StartCoroutine( AppMgr.SetError( "unknown Button name=" + UIButton.current.name ) );
			break;
		}
	}

	/// <summary>
	/// ウィンドウのトゥイーン完了時
	/// </summary>
	public void finishWindowTween(){
		this.windowParent.gameObject.SetActive(false);
	}

	private void closePopUp(){
		popupBirthday.closeWindow ();
		header.collideEnableAll( false , true );
	}

	/// <summary>
	/// プレゼントボタンを押したときの処理
	/// </summary>
	private void pushPresentBoxBtn(){
		header.startBackKey("プレゼント");
		header.presentBox.openWindow();
	}

	/// <summary>
	/// プレゼントNoPopupが閉じたときの処理
	/// </summary>
	private void presentNoPopupCloseEvent(){
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		header.startBackKey( SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_PAYMENT] );
		header.setExplanatory( "飛翔コインを購入できます"  );
	}
}
