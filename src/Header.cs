/*
 * Drives the in-game header: it shows the player's stones, AP, rank, names, league tickets and
 * win/loss counts, and it runs the menu, the recovery popups, the back-key title bar and the
 * scrolling notice text. Start caches child components by fixed paths, works out the next
 * league-ticket reset time and sends the header request. The response coroutine updates footer and
 * balloon data and the server time, then calls updateStatus to repaint the labels and bars. Update
 * redraws the countdowns every frame from the shared AppMgr.userData and AppMgr.nowDateTime.
 * Several public entry points call Start themselves when their cached fields are still null, so
 * they also work before Unity has run Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ヘッダークラス
/// </summary>
public class Header : MonoBehaviour {

	/// <summary>
	/// Labels that openAPRecoveryWindow fills with the title for the chosen recovery type (AP,
	/// league ticket or fever item).
	/// </summary>
	public List<UILabel> recoveryTitleLableList = new List<UILabel>();

	public	BoxCollider allCollide;							/// <summary> ヘッダー全体のコライダー </summary>
	/// <summary>
	/// collideEnableAll turns this on whenever input is blocked. allCollide is added only when the
	/// back key is blocked too, so this one alone leaves the back button usable.
	/// </summary>
	BoxCollider allCollideNoBackKey;						/// <summary> 戻る領域のみ使えるコライダー </summary>

	UILabel moneyNumLabel;									/// <summary> 所持金数表示ラベル </summary>

	UILabel apNumLabel;										/// <summary> AP数表示ラベル </summary>
	UILabel apRecoverLabel;									/// <summary> AP回復タイムラベル </summary>
	ProgressUpdateBar apProgressBar;						/// <summary> ap進捗バー </summary>
	float recoveryAPTimer;									/// <summary>AP回復時間 </summary>

	public UILabel recoveryMaxLabel;						/// <summary> 回復上限ラベル </summary>
	public UILabel recoveryCompLabel;						/// <summary> 回復完了ラベル </summary>


	UILabel lvNumLabel;										/// <summary> レベル数値 </summary>
	public ProgressUpdateBar lvProgressBar;					/// <summary> レベル進捗バー </summary>

	UILabel	playerNameLabel;								/// <summary> プレイヤー名 </summary>
	UILabel	teamNameLabel;									/// <summary> チーム名 </summary>
	UILabel leagueTicketNumLabel;							/// <summary> リーグチケット数値 </summary>
	UILabel leagueTickectRecoverLabel;						/// <summary> リーグチケット回復タイムラベル </summary>
	ProgressUpdateBar leagueTicketProgressBar;				/// <summary> リーグチケット進捗バー </summary>
	UILabel performanceWinLabel;							/// <summary> チーム勝利数 </summary>
	UILabel performanceLoseLabel;							/// <summary> チーム敗北数 </summary>

	/// <summary>
	/// Seconds left until leagueTicketResetDate, recomputed every frame in Update while tickets are
	/// below max.
	/// </summary>
	float recoveryTicketTimer;								/// <summary>回復時間 </summary>

	public UILabel explanatoryLabel;						/// <summary>補足文言ラベル </summary>
	public UILabel sceneNameLabel;							/// <summary> シーン名 </summary>
	GameObject menuWindow;									/// <summary> メニューウィンドウ </summary>
	TweenScale	menuWindowTweenScale;						/// <summary> メニューウィンドウのTweenScale </summary>

	public GameObject titleObj;								/// <summary> 画面タイトルオブジェクト </summary>
	public GameObject explanatoryObj;						/// <summary> 補足文言オブジェクト </summary>
	public TweenPosition explanatoryTween;					/// <summary> 補足文言のTween </summary>

	public UIButton backKeyBtn;								/// <summary> 戻るボタン </summary>
	public UISprite backKeySprite;							/// <summary> ボタンのスプライト </summary>
	public TweenPosition backKeyTweenPos;					/// <summary> 開閉処理用 </summary>
	public UILabel titleLabel;								/// <summary> 画面タイトル </summary>
	/// <summary>
	/// Title text that setBackKey and startBackKey store; backKeyReturnNotify copies it into
	/// titleLabel when the tween finishes.
	/// </summary>
	string viewTitleTxt;									/// <summary> 表示するテキスト </summary>

	WebClient webClient;									/// <summary> WebClientコンポーネントキャッシュ </summary>

	public UIButton menuBtn;								/// <summary> メニューボタン </summary>
	UISprite menuSprite;									/// <summary> ボタンのスプライト </summary>

	public UIButton homeBtn;								/// <summary> ホームボタン </summary>
	UISprite homeSprite;									/// <summary> ボタンのスプライト </summary>

	public UIButton closeBtn;								/// <summary> 閉じるボタン </summary>

	GameObject recoverWindow;								/// <summary> APウィンドウ </summary>
	NoAPWindow recoverAP;									/// <summary> 回復可能時のウィンドウ </summary>
	TweenScale recoverAPMax;								/// <summary> 最大時にウィンドウ </summary>

	public UIButton recoverAPBtn;							/// <summary> APボタン </summary>
	public UIButton CoinRecoverBtn;							/// <summary> 課金画面ボタン </summary>
	public UIButton recoverOKBtn;							/// <summary> ステージ回復OKボタン </summary>
	public UIButton recoverNGBtn;							/// <summary> ステージ回復キャンセルボタン </summary>
	public UIButton recoverMAXBtn;							/// <summary> 最大時ウィンドウの閉じるボタン </summary>
	public UIButton apResultBtn;
	TweenScale APResultWindow;								/// <summary> AP回復完了ウインドウ </summary>

	public GameObject recoverTicket;						/// <summary> チケット回復オブジェクト </summary>

	CountBallon friendCountBalloon;							/// <summary> 友達申請数 </summary>
	CountBallon missionAchievementCountBalloon;				/// <summary> ミッション達成数 </summary>

	StoneConfirm stoneConfirmWindow;						/// <summary> ストーン確認ウィンドウ </summary>

	WindowTweenScale ConfirmTitleBackWindow;				/// <summary> タイトル戻るウインドウ</summary>

	public UIButton TicketBtn;								/// <summary> リーグ管理ボタン</summary>

	/// <summary>
	/// Filled lazily on the first Update from AppMgr. updateStatus and the tap handlers read it, so
	/// they rely on Update having run at least once.
	/// </summary>
	SceneMgr sceneMgr;

	/// <summary>
	/// Next time the tickets refill, at HeaderDef.RECOVERY_TIME_TICKET_HOUR:00. It is today if that
	/// hour has not passed yet, otherwise tomorrow.
	/// </summary>
	DateTime leagueTicketResetDate;							/// <summary> チケット回復リセット時間 </summary>

	/// <summary>
	/// Count read from the server's friend_app_count. updateStatus copies it to the home screen
	/// balloon through friendCountBalloon.
	/// </summary>
	public int friendCount;									/// <summary> 友達申請数 </summary>

	public PaymentHistory paymentHistoryWindow;				/// <summary> 課金履歴ウインドウコンポーネント</summary>
	public GashaHistoryWindow gashaHistoryWindow;			/// <summary> ガシャ履歴ウインドウコンポーネント</summary>

	public RadarChart memoryDetailChart;					/// <summary> 過去作で想い出がスクロールの奥にある時に下に行かないようにするコンポーネント </summary>

	//プレゼントボックス
	public UIButton presentBtn;								/// <summary> プレゼントボタン</summary>
	public PresentBox presentBox;							/// <summary> プレゼントウィンドウ</summary>

	public string preExplanatoryText;						/// <summary>補足文言ラベル テキスト保持用</summary>
	public string preTitleText;								/// <summary>タイトルラベル テキスト保持用</summary>

	public UIPanel panel;									/// <summary> パネルコンポーネント </summary>

	/// <summary>経験値表示ウィンドウ</summary>
	public GameObject expDisplayWindow;
	/// <summary>次のレベルまでの経験値テキスト</summary>
	UILabel rankUpExpLabel;
	/// <summary>プレイヤー累計経験値テキスト</summary>
	UILabel	totalExpLabel;

	Camera mainCamera;										/// <summary> メインカメラ</summary>
	/// <summary>
	/// Offset derived from the exp window sprite in Start. For example, a 250×100 sprite gives
	/// (100, -50, 0).
	/// </summary>
	Vector3 expWindowSize;									/// <summary> 経験地ウィンドウ </summary>

	public UIButton conventionBtn;							/// <summary>文化祭ボタン </summary>
	public UILabel conventionLabel;							/// <summary>文化祭ラベル </summary>

	/// <summary>
	/// Callbacks run when APResultBtn is tapped, before the AP windows are closed. A null list is
	/// skipped.
	/// </summary>
	public List<EventDelegate> m_ApResultCloseCb;


	//■■■■■■■■■■■■■■■■■■■■■■■■■■■■
	//■ 初期化
	//■■■■■■■■■■■■■■■■■■■■■■■■■■■■

	/// <summary>
	/// Start is called just before any of the
	/// Update methods is called the first time.
	/// </summary>
	void Start ()
	{
		//２度通るのを防ぐ
		if ( moneyNumLabel != null ){
			// moneyNumLabel is the first field Start assigns, so a non-null value means setup
			// already ran. This lets changeMenuBtnHomeBtn, setBackKey and setExplanatory call
			// Start directly, and makes Unity's own later call a no-op.
			return;
		}

		//コンポーネントキャッシュ
		webClient = WebClient.GetComponent();

		//コンポーネントキャッシュ
		Transform objT = transform;
		//所持金数表示ラベル
		moneyNumLabel = objT.FindChild( "Object/MoneyObj/MoneyLabel" ).GetComponent<UILabel>();

		//AP数表示ラベル
		apNumLabel = objT.FindChild( "Object/APObj/APLabel" ).GetComponent<UILabel>();
		// All these lookups use fixed child paths under this object. If a child in the prefab is
		// renamed or moved, FindChild returns null and the GetComponent call after it throws.
		apRecoverLabel = objT.FindChild( "Object/APObj/RecoverLabel" ).GetComponent<UILabel>();
		apProgressBar = objT.FindChild( "Object/APObj/ProgressBar" ).GetComponent<ProgressUpdateBar>();

		//レベル数値
		lvNumLabel = objT.FindChild( "Object/LvObj/NowLvLabel" ).GetComponent<UILabel>();
		//レベルプログレスバー
		lvProgressBar = objT.FindChild( "Object/LvObj/ProgressBar" ).GetComponent<ProgressUpdateBar>();

		//ユーザー名・チーム名
		playerNameLabel = objT.FindChild( "Object/NameObj/NameLabel" ).GetComponent<UILabel>();
		teamNameLabel = objT.FindChild( "Object/TeamDataObj/NameLabel" ).GetComponent<UILabel>();

		//リーグ管理達成率
		leagueTicketNumLabel = objT.FindChild( "Object/LeagueObj/TicketNumLabel" ).GetComponent<UILabel>();
		leagueTickectRecoverLabel = objT.FindChild( "Object/LeagueObj/RecoverLabel" ).GetComponent<UILabel>();
		leagueTicketProgressBar = objT.FindChild( "Object/LeagueObj/ProgressBar" ).GetComponent<ProgressUpdateBar>();

		//補足文言ラベル
		explanatoryLabel = objT.FindChild( "Object/ExplanatoryObj/BG/ExplanatoryLabel" ).GetComponent<UILabel>();

		//シーン名
		sceneNameLabel = objT.FindChild( "Object/SceneTitleObj/Window/NameLabel" ).GetComponent<UILabel>();

		//勝利/敗北数ラベル
		performanceWinLabel = objT.FindChild( "Object/TeamDataObj/WinLabel" ).GetComponent<UILabel>();
		performanceLoseLabel = objT.FindChild( "Object/TeamDataObj/LoseLabel" ).GetComponent<UILabel>();

		//メニューボタン
		menuBtn = objT.FindChild( "Object/MenuBtn" ).GetComponent<UIButton>();
		menuSprite = objT.FindChild( "Object/MenuBtn/MenuIcon" ).GetComponent<UISprite>();

		//ホーム画面へ戻るボタン
		homeBtn = objT.FindChild( "Object/HomeBtn" ).GetComponent<UIButton>();
		homeSprite = objT.FindChild( "Object/HomeBtn/HomeIcon" ).GetComponent<UISprite>();

		//閉じるボタン
		closeBtn = objT.FindChild( "Object/MenuWindow/Window/CancelBtn" ).GetComponent<UIButton>();

		//APウィンドウ
		recoverAPBtn = objT.FindChild( "Object/APObj/APRecoverBtn" ).GetComponent<UIButton>();
		recoverOKBtn = objT.FindChild( "Object/RecoverWindow/NoAPWindow/Window/ChargeBtn" ).GetComponent<UIButton>();
		recoverNGBtn = objT.FindChild( "Object/RecoverWindow/NoAPWindow/Window/APRecoverCancelBtn" ).GetComponent<UIButton>();
		recoverMAXBtn = objT.FindChild( "Object/RecoverWindow/APMaxWindow/Window/APMAXBtn" ).GetComponent<UIButton>();

		// Result popup. openAPResultWindow scales it in, and closeAPWindow zeroes its scale.
		APResultWindow = objT.FindChild( "Object/RecoverWindow/APResultWindow" ).GetComponent<TweenScale>();
		
		//メニュー
		menuWindow = objT.FindChild( "Object/MenuWindow" ).gameObject;
		menuWindowTweenScale = objT.FindChild( "Object/MenuWindow/Window" ).GetComponent<TweenScale>();
		friendCountBalloon = objT.FindChild( "Object/MenuWindow/Window/FriendBtn/CountBalloon" ).GetComponent<CountBallon>();
		missionAchievementCountBalloon = objT.FindChild( "Object/MenuWindow/Window/MissionBtn/CountBalloon" ).GetComponent<CountBallon>();

		//画面タイトル
		titleObj = objT.FindChild( "Object/SceneTitleObj" ).gameObject;
		backKeyBtn = objT.FindChild( "Object/SceneTitleObj/Window/BackBtn" ).GetComponent<UIButton>();
		backKeySprite = objT.FindChild( "Object/SceneTitleObj/Window/BackBtn/Sprite" ).GetComponent<UISprite>();
		backKeyTweenPos = objT.FindChild( "Object/SceneTitleObj" ).GetComponent<TweenPosition>();
		titleLabel = objT.FindChild( "Object/SceneTitleObj/Window/NameLabel" ).GetComponent<UILabel>();

		//告知文言
		explanatoryObj = objT.FindChild( "Object/ExplanatoryObj" ).gameObject;
		// The tween is taken from the label itself, so the notice animation moves the text inside
		// its background.
		explanatoryTween = explanatoryLabel.transform.GetComponent<TweenPosition>();

		//コライダー
		allCollide = objT.FindChild( "Object/AllCollide" ).GetComponent<BoxCollider>();
		allCollideNoBackKey = objT.FindChild( "Object/AllCollideNoBackKey" ).GetComponent<BoxCollider>();

		//ウィンドウネスト
		recoverWindow = objT.FindChild( "Object/RecoverWindow" ).gameObject;
		recoverAP = objT.FindChild( "Object/RecoverWindow/NoAPWindow" ).GetComponent<NoAPWindow>();
		recoverAPMax = objT.FindChild( "Object/RecoverWindow/APMaxWindow" ).GetComponent<TweenScale>();

		// Looked up relative to the menu window rather than the header root.
		stoneConfirmWindow = menuWindow.transform.FindChild("Window/StoneConfirmWindow").GetComponent <StoneConfirm>();

		ConfirmTitleBackWindow = objT.FindChild("Object/ConfirmTitleBackWindow").GetComponent<WindowTweenScale>();

		panel = gameObject.GetComponent<UIPanel>();

		//経験値ゲージウィンドウ
		rankUpExpLabel = expDisplayWindow.transform.FindChild("bg/RankUpExp/Exp").GetComponent<UILabel>();
		// expDisplayWindow is not looked up here. It must be assigned on the component before
		// Start, because these lookups and the size calculation below dereference it.
		totalExpLabel = expDisplayWindow.transform.FindChild("bg/TotalExp/Exp").GetComponent<UILabel>();

		
		//プレゼントボックス
		//プレゼントボタン
		presentBtn = transform.FindChild("Object/PresentBtn").GetComponent<UIButton>();
		//プレゼントウィンドウ
		presentBox = transform.FindChild("Object/PresentWindow").GetComponent<PresentBox>();
		//バルーン
		presentBox.countBalloon = presentBtn.transform.FindChild("CountBalloon").GetComponent<CountBallon>();
		// The present window's balloon is wired before the window is hidden, so
		// presentBox.updateBalloon from the header response can still set the button's count while
		// the window is closed.
		presentBox.gameObject.SetActive(false);

		// Cleared here; webCallCoroutine fills it again from footer_gasha_info.
		Footer.eventGashaTxt = string.Empty;

		//日付チェック
		leagueTicketResetDate = new DateTime(AppMgr.nowDateTime.Year, AppMgr.nowDateTime.Month, AppMgr.nowDateTime.Day, HeaderDef.RECOVERY_TIME_TICKET_HOUR, 0, 0 );

		// Example: with the reset hour at 5 and a current time of 10:00 on day D, D 05:00 is
		// already past, so the reset becomes D+1 05:00. At exactly 05:00 the comparison is false
		// and today's time is kept.
		if( AppMgr.nowDateTime > leagueTicketResetDate ){
			var span = new System.TimeSpan(1,0,0,0);
			leagueTicketResetDate = leagueTicketResetDate + span;
		}

		//プログレスバー
		apProgressBar.setValue( 0f );
		// Starting the bars at zero makes the first valueUpdateStart in updateStatus and
		// updateLvBar compute its start value as zero, so the bars fill from empty.
		leagueTicketProgressBar.setValue( 0f );
		lvProgressBar.setValue( 0f );

		//ヘッダー色替え
		btnColorChange();

		//レベルポップアップのサイズ
		if(mainCamera == null )
		{
			// Runs only on the first pass through Start, because the early-return guard stops any
			// later pass.
			mainCamera = UICamera.mainCamera;

			// Width divided by 2.5, and half the height negated.
			expWindowSize = new Vector3( expDisplayWindow.GetComponent<ABSprite>().width / 2.5f, expDisplayWindow.GetComponent<ABSprite>().height / -2, 0);
		}



		// updateApi is asynchronous, so the labels only get server data when its callback arrives.
		// updateLvBar draws immediately from the cached user data.
		updateApi();
		updateLvBar();
	}

	void Update() {

		if( sceneMgr == null )
		{
			sceneMgr = AppMgr.getSceneBaseManager();
		}

		//回復ラベル非表示
		apRecoverLabel.gameObject.SetActive( false );
		// Both countdown labels are hidden every frame and shown again only below max, so a full
		// stock never shows a timer.
		leagueTickectRecoverLabel.gameObject.SetActive( false );

		//AP回復する場合は回復タイムを表示する
		if( AppMgr.userData.apNow < AppMgr.userData.apMax ){

			// While AP is below max, the label is rewritten every frame in plain now/max form,
			// without the HeaderDef.DISPLAY_LIMIT_AP formatting that updateStatus uses.
			apRecoverLabel.gameObject.SetActive( true );
			//回復時間を取得
			apRecoverLabel.text = Utility.calcTimeView( AppMgr.apRecoverTimer );


			//APを設定
			apNumLabel.text = AppMgr.userData.apNow.ToString() + "/" + AppMgr.userData.apMax.ToString();

		}

		// Example: reset at 05:00 tomorrow with the time at 23:00 gives 21600 seconds, shown
		// through Utility.calcTimeView.
		if( AppMgr.userData.leagueTicketNow < AppMgr.userData.leagueTicketMax ){
		
			leagueTickectRecoverLabel.gameObject.SetActive( true );

			//回復時間の更新
			recoveryTicketTimer = (float)(leagueTicketResetDate - AppMgr.nowDateTime).TotalSeconds;

			leagueTickectRecoverLabel.text = Utility.calcTimeView( recoveryTicketTimer );

			// Once the countdown reaches zero, tickets are set to max locally and updateStatus
			// moves the reset time forward. Because the count is now at max, this branch is
			// skipped until tickets drop again.
			if( recoveryTicketTimer <= 0f ){
			
				AppMgr.userData.leagueTicketNow = AppMgr.userData.leagueTicketMax;

				updateStatus();
			}
		}

		//レベル情報表示中はマウスのどこかをタッチしたらウィンドウを非表示にする
		if( expDisplayWindow.activeSelf && Input.GetMouseButton(0) == true ){
			// Any held left button or touch closes the exp popup that pressExpButton opened.
			expDisplayWindow.SetActive(false);
		}

	}




	/// <summary>
	/// True only when the back button exists, is active, is enabled and has its collider on, and
	/// when the full-screen blocker is off. The blocker comes on only through
	/// collideEnableAll(true, true).
	/// </summary>
	public bool isBackButtonPushable(){
		return	backKeyBtn != null &&
				backKeyBtn.gameObject.activeInHierarchy &&
				backKeyBtn.GetComponent<UIButton>().isEnabled &&
				backKeyBtn.GetComponent<BoxCollider>().enabled == true &&
				allCollide.gameObject.activeInHierarchy == false;
	}

	///<summary>
	///UI一括読み込みapi
	///</summary>
	public void updateApi(){

		//フォーム
		WWWForm	form = new WWWForm();
		
		//リクエスト送信
		webClient.callWebApi( AppMgr.GetWebServerApiAddr()+"header/header", webCallBackUpdateData, form );

	}

	/// <summary>
	/// Waits for the WebClient's request object before parsing the text that the callback was
	/// given.
	/// </summary>
	private IEnumerator webCallCoroutine(string text ){
		
		yield return webClient.www;
		
		
		// MiniJSON returns a Dictionary<string, object> for a JSON object and boxes numbers, which
		// is why the values below go through Convert.ToInt32.
		Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize( text ) as Dictionary<string, object>;

		// The footer gasha fields are reset before parsing, except the gasha id right after the
		// gasha animation scene. A response without footer_gasha_info, or with a null value,
		// otherwise leaves them empty and zero.
		Footer.eventGashaTxt = null;
		if( AppMgr.preScene != SurfDef.Scene.SCENE_GASHA_ANIMATION ){
			Footer.eventGashaID = 0;
		}

		if( jsonData.ContainsKey( "footer_gasha_info" ) )
		{
			IDictionary jsonFooterGasha = ( IDictionary )jsonData["footer_gasha_info"];
			
			
			if( jsonFooterGasha != null )
			{
				Footer.eventGashaTxt = ( string )jsonFooterGasha["txt"];

				if( AppMgr.preScene != SurfDef.Scene.SCENE_GASHA_ANIMATION )
				{
					Footer.eventGashaID = Convert.ToInt32( jsonFooterGasha["gasha_id"] );
				}
			}
		}

		// The shop text goes to every label in the footer's list, but only when a scene manager
		// and footer exist.
		if( jsonData.ContainsKey( "footer_shop_info" ) && sceneMgr != null && sceneMgr.footer != null )
		{
			foreach( UILabel label in sceneMgr.footer.eventShopLabelList ){
				label.text = ( string )jsonData["footer_shop_info"];
			}
		}

		// プレゼントの数を設定
		if (jsonData.ContainsKey("present_count"))
		{
			// When present_count is missing, the balloon is set to 0.
			presentBox.updateBalloon(Convert.ToInt32(jsonData["present_count"]));
		}
		else
		{
			presentBox.updateBalloon(0);
		}

		// Unlike presents, a missing mission_clear_count leaves the mission balloon as it was.
		if (jsonData.ContainsKey("mission_clear_count"))
		{
			missionAchievementCountBalloon.setCount(Convert.ToInt32(jsonData["mission_clear_count"]));
		}

		if (jsonData.ContainsKey("now_date"))
		{
			// The server time replaces the clock used by the ticket countdown and the convention
			// check.
			AppMgr.nowDateTime = Convert.ToDateTime(jsonData["now_date"]);
		}

		// friend_app_count is read without a ContainsKey check, so the response must contain it:
		// the Dictionary indexer throws KeyNotFoundException for a missing key.
		friendCount =					Convert.ToInt32(	jsonData["friend_app_count"] );
		friendCountBalloon.setCount( friendCount );

		updateStatus();
	}
	/// <summary>
	/// The coroutine defers parsing until the request object yields, and its parsing ends in
	/// updateStatus.
	/// </summary>
	public void webCallBackUpdateData( string text ){
		
		StartCoroutine( webCallCoroutine(text) );
		
	}


	///<summary>
	//ヘッダー表示をまとめて変更するメソッド
	///</summary>
	public void updateStatus(){

		//リーグチケットの次の回復リセット日時を算出
		leagueTicketResetDate = new DateTime(AppMgr.nowDateTime.Year, AppMgr.nowDateTime.Month, AppMgr.nowDateTime.Day, HeaderDef.RECOVERY_TIME_TICKET_HOUR, 0, 0 );

		// Same rule as in Start, so a changed nowDateTime from the server shifts the countdown
		// target.
		if( AppMgr.nowDateTime > leagueTicketResetDate ){
			var span = new System.TimeSpan(1,0,0,0);
			leagueTicketResetDate = leagueTicketResetDate + span;
		}

		//マイナス値に引っかかったので、でバッグ用
		AppMgr.userData.apNow = Mathf.Max( 0, AppMgr.userData.apNow );

		//お金
		moneyNumLabel.text = AppMgr.userData.getTotalStone ().ToString();

		// Only a total strictly above the cap shows as cap plus "+"; a total equal to the cap
		// shows as a plain number.
		if (AppMgr.userData.getTotalStone() > HeaderDef.MAX_MONEY_VALUE) {
			moneyNumLabel.text = HeaderDef.MAX_MONEY_VALUE + "+";
		}


		//AP
		apNumLabel.text = LabelNumberLimit.ToString( AppMgr.userData.apNow, HeaderDef.DISPLAY_LIMIT_AP ) + "/" + LabelNumberLimit.ToString( AppMgr.userData.apMax, HeaderDef.DISPLAY_LIMIT_AP );

		//ランク
		lvNumLabel.text = AppMgr.userData.rank.ToString();

		//プレイヤー名
		playerNameLabel.text = AppMgr.userData.userName;

		//チーム名
		teamNameLabel.text = AppMgr.userData.teamName;

		//リーグチケット
		leagueTicketNumLabel.text = AppMgr.userData.leagueTicketNow.ToString() + "/" + AppMgr.userData.leagueTicketMax.ToString();


		// Free gasha tickets use integer division. For example, 250 points with 100 points needed
		// per ticket gives 2. When the requirement is zero, the division and the footer update are
		// both skipped.
		if (sceneMgr.footer != null) {
			//フッターがある場合はガシャフッターチケットの通知を更新にガシャポイント情報を渡す
			int gashaTicketNum = 0;
			if (GashaDef.NEED_FREE_GAHSA_POINT != 0) {
				gashaTicketNum = AppMgr.userData.nowGashaPoint / GashaDef.NEED_FREE_GAHSA_POINT;
				sceneMgr.footer.setGashaData(gashaTicketNum);
			}
		}




		//================================
		//switch
		//================================
		switch( AppMgr.nowScene ){
		// The cast requires the scene manager to be a TrainingMgr whenever the current scene is
		// training. Likewise, the home case below requires a HomeMgr.
		case SurfDef.Scene.SCENE_TRAINING:

			TrainingMgr trainingMgr = ( TrainingMgr )sceneMgr;

			trainingMgr.updateTrainingBtn();
		
			break;

		case SurfDef.Scene.SCENE_HOME:
		
			HomeMgr homeMgr = ( HomeMgr )sceneMgr;
		
			// Mirrors the friend request count from the menu balloon onto the home screen's own
			// balloon.
			homeMgr.friendCountBalloon.setCount( friendCountBalloon.getCount() );
		
			break;

		default:
			break;
		}


		//勝敗数ラベル
		performanceWinLabel.text = AppMgr.userData.performanceWinCount.ToString() + "勝";
		// The AP and league bars that follow scale everything by 100 and keep the ratio. For
		// example, a bar at 0.5 with apMax 20 starts at 1000 and moves to apNow 15 → 1500 out of
		// 3000.
		performanceLoseLabel.text = AppMgr.userData.performanceLoseCount.ToString() + "敗";

		//AP進捗バー
		apProgressBar.valueUpdateStart( 0f, TrainingDef.PROGRESS_BAR_TIME,
								           ( int )( apProgressBar.getProgressValue() * 100f * AppMgr.userData.apMax ),
								           AppMgr.userData.apNow * 100,
		                 				   AppMgr.userData.apMax * 100,
										   0, null, null );

	//リーグ管理進捗バー
		leagueTicketProgressBar.valueUpdateStart( 0f, TrainingDef.PROGRESS_BAR_TIME,
		                                        ( int )( leagueTicketProgressBar.getProgressValue() * 100f * AppMgr.userData.leagueTicketMax ),
		                                        AppMgr.userData.leagueTicketNow * 100,
		                                        AppMgr.userData.leagueTicketMax * 100,
												0, null, null );



	}

	///<summary>
	///経験値関係ゲージ更新
	///</summary>
	public void updateLvBar() {

		//レベル進捗と残りEXPの更新
		lvProgressBar.valueUpdateStart( 0f, TrainingDef.PROGRESS_BAR_TIME,
		                               ( int )( lvProgressBar.getProgressValue() * ( AppMgr.userData.lvExpMax + AppMgr.userData.lvExpMin ) ),
		                               AppMgr.userData.lvExpNow,
		                               AppMgr.userData.lvExpMax,
		                               AppMgr.userData.lvExpMin,
										null, null );

		//経験値テキスト更新
		rankUpExpLabel.text = (AppMgr.userData.lvExpMax + 1) - AppMgr.userData.lvExpNow + " EXP";
		// The remaining EXP shown above is (lvExpMax + 1) − lvExpNow, worked out before " EXP" is
		// appended. For example, a max of 999 with 900 now gives "100 EXP".
		totalExpLabel.text = AppMgr.userData.totalExp + " EXP";
	}

	///<summary>
	///APをストーンを支払って回復させるapi
	///</summary>
	public void WebCallRecoveryAP(){
	
		//フォーム
		WWWForm	form = new WWWForm();

		//回復料金
		form.AddField( "need_stone", AppMgr.apNeedRecoveryValue );

		//リクエスト送信
		webClient.callWebApi( AppMgr.GetWebServerApiAddr()+"Shop/recoveryap", WebCallBackRecoveryAP, form );

	}

	///<summary>
	///上記APIのレスポンス
	///</summary>
	public void WebCallBackRecoveryAP( string text ){
		
		// The response must contain result_stone_pay_num, result_stone_free_num and ap_value. The
		// paid and free stone counts and the AP are replaced with the server values, then
		// everything is repainted.
		var data = MiniJSON.Json.Deserialize( text ) as Dictionary<string, object>;

		//支払った結果で所持有料無料ストーンを更新
		AppMgr.userData.stoneValueUpdate( Convert.ToInt32( data["result_stone_pay_num"] ), Convert.ToInt32( data["result_stone_free_num"] ) );

		//回復させたAPを反映
		AppMgr.userData.apNow = Convert.ToInt32( data["ap_value"] );

		updateStatus();
	}




	//■■■■■■■■■■■■■■■■■■■■■■■■■■■■
	//■ メソッド
	//■■■■■■■■■■■■■■■■■■■■■■■■■■■■
	///<summary>メニューボタン未取得時は初期化を行う</summary>
	public void changeMenuBtnHomeBtn(){

		// Only starts setup. If menuBtn is already set, by the inspector or by Start, nothing
		// happens.
		if( menuBtn == null ){
			Start();
		}
	}

	
	/// <summary>
	/// セットアップで設定したタイトルを非表示にする
	/// ポップアップなどセットアップ不要な状況で利用
	/// </summary>
	public void resetHideTitle(){
		//表示するテキスト
		viewTitleTxt = string.Empty;
		// Clears both the stored title and the shown one, so a later backKeyReturnNotify cannot
		// bring the old title back.
		titleLabel.text = string.Empty;
		titleObj.SetActive( false );
	}

	///<summary>プレイヤー名を設定する</summary>
	public void setUserName( string _name ){
		// Writes both the shared user data and the label, so the next updateStatus shows the same
		// name.
		AppMgr.userData.userName = _name;
		playerNameLabel.text = _name;
	}


	/// <summary>
	/// 画面上部にタイトルを表示させ、戻るボタンの挙動を指定を行う
	/// </summary>
	/// <param name="callBack">戻るボタン押下時イベント</param>
	/// <param name="title">画面タイトルを指定する</param>
	public void setBackKey( EventDelegate.Callback callBack, string title ){

		//テキストが設定されていなかったら全体を隠しておくため早期リターン
		if( title == null || title == string.Empty ){
			// With an empty title, the callback is not added to the back button, so nothing
			// registered here needs removing later.
			return;
		}

		//２度通るのを防ぐ
		if ( titleObj == null ){
			// titleObj is public and may still be null before Unity runs Start, so setup is forced
			// here.
			Start();
		}

		//テキストを設定したときは現れるようにしておく
		titleObj.SetActive( true );

		//tween初回なら閉じアニメーション登録
		if( backKeyTweenPos.onFinished.Count <= 0 ){
			//画面を隠す
			backKeyTweenPos.PlayReverse();
			//コールバック登録イベントで戻るアニメ登録
			EventDelegate.Add( backKeyTweenPos.onFinished, backKeyReturnNotify );
		}

		//イベント登録
		EventDelegate.Add( backKeyBtn.onClick, callBack );

		//テキスト設定
		viewTitleTxt = title;
	}

	/// <summary>
	/// 戻るボタンを表示する
	/// </summary>
	/// <param name="txt">画面タイトルテキスト</param>
	public void startBackKey( string txt ){
	
		//テキストが設定されていなかったら表示しないので早期リターン
		if( txt == null || txt == string.Empty ){
			// An empty text neither plays the tween nor touches the title.
			return;
		}
	
		//現れるアニメを再生
		backKeyTweenPos.PlayForward();

		//画面上部に表示してほしいテキスト
		viewTitleTxt = txt;
		// The label is set at once here, while setBackKey leaves the label text to
		// backKeyReturnNotify.
		titleLabel.text = viewTitleTxt;
		
	}

	/// <summary>
	/// 戻るボタンを隠す
	/// </summary>
	public void hideBackKey(){
	
		//何度も登録するとまずいので解除処理をする
		if( backKeyTweenPos.onFinished.Count > 0 ){
			// setBackKey only adds a finish handler when the list is empty, so it normally holds
			// one entry. Removing it empties the list, and the break exits before the foreach
			// moves on over the changed list.
			foreach( EventDelegate e in backKeyTweenPos.onFinished ){
				EventDelegate.Remove( backKeyTweenPos.onFinished, e );
				
				//オーバーフロー防止？
				if( backKeyTweenPos.onFinished.Count <= 0 ){
					break;
				}
			}
		}
		
		//本来戻るモーション
		backKeyTweenPos.PlayForward();
	}

	/// <summary>
	/// 戻るモーションを行うときのタイトルテキスト更新確認用
	/// </summary>
	public void backKeyReturnNotify(){
		// Finish handler that setBackKey registers. It shows the pending title and plays the tween
		// back.
		titleLabel.text = viewTitleTxt;

		backKeyTweenPos.PlayReverse();
	}

	/// <summary>
	/// 登録した戻るボタン処理を削除する
	/// </summary>
	/// <param name="callBack">前登録したコールバック処理</param>
	public void RemoveBackKeyEvent( EventDelegate.Callback callBack ){
		// onClick is never cleared in this class, so each setBackKey callback has to be removed
		// here by the caller.
		EventDelegate.Remove( backKeyBtn.onClick, callBack );
	}



	//■補足文言
	///<summary>補足文言を表示する</summary>
	public void setExplanatory( string txt ){

		//２度通るのを防ぐ
		if ( explanatoryObj == null ){
			// Forces setup because explanatoryObj may not be cached yet.
			Start();
		}

		//補足情報表示
		explanatoryObj.SetActive( true );

		//テキストが空だったら処理をしない
		if( txt == null || txt == string.Empty || txt == explanatoryLabel.text ){
		
			// The object is shown even when the text is empty or unchanged, but the scroll is not
			// restarted, so repeated calls with the same text do not reset the animation.
			return;
		}

		//テキスト変更
		explanatoryLabel.text = ( string )txt;

		//初期値を画面外に
		Vector3 fromV;
		fromV = new Vector3();
		fromV.x = explanatoryLabel.printedSize.x;
		// The start x is the printed text width and y and z are zero, so longer text starts
		// further out.
		explanatoryTween.from = fromV;

		//移動時間調整
		explanatoryTween.duration = HeaderDef.EXPLANATORY_DEFAULT_TIME + ( txt.Length * HeaderDef.EXPLANATORY_CHANGE_TIME );

		// The duration set above grows linearly: base time plus length × per-character time, so 20
		// characters add 20 steps. Resetting before playing restarts the tween from the new start
		// position.
		explanatoryTween.ResetToBeginning();
		explanatoryTween.PlayForward();

	}
	///<summary>補足情報を非表示にする</summary>
	public void hideExplanatory(){

		//２度通るのを防ぐ
		if ( explanatoryObj == null ){
			// Forces setup because explanatoryObj may not be cached yet.
			Start();
		}

		//補足情報表示
		explanatoryObj.SetActive( false );
	}



	///<summary>
	///全体をコントロールするメソッド
	/// ※メニュー呼出時などはどのみち触れなくてもいいのでこちらに記入
	///</summary>
	public void collideEnableAll( bool enable, bool backKey = true ){

		// The blocker is turned off first and turned back on only below. Results: (true, true)
		// gives both colliders on and every button grey; (true, false) gives only the no-back-key
		// collider on with the back button white; (false, any) gives both off and all buttons
		// white.
		allCollide.gameObject.SetActive( false );
		allCollideNoBackKey.gameObject.SetActive( enable );

		//触れない時は灰色にする
		Color btnCol = Color.white;
		if( enable == true ){
			btnCol = Color.gray;
		}

		//ボタン
		menuBtn.setBtnColorInChild( btnCol );
		homeBtn.setBtnColorInChild( btnCol );
		recoverAPBtn.setBtnColorInChild( btnCol );
		CoinRecoverBtn.setBtnColorInChild( btnCol );
		TicketBtn.setBtnColorInChild( btnCol );

		//プレゼントボタン色調整
		presentBtn.setBtnColorInChild( btnCol );

		//backkeyはシーン側で操作するのでここで
		backKeyBtn.setBtnColorInChild( Color.white );


		//戻るボタンのアクティブ状態を可能か、状態を渡し、trueだったら灰色に変更する
		if( enable && backKey ){
			// The back button goes grey only when it is blocked too.
			backKeyBtn.setBtnColorInChild( btnCol );
			//backKey処理を行いたいので
			allCollide.gameObject.SetActive( true );
		}


	}

	///<summary>全体色を変えたいときに外部から呼ばれるメソッド</summary>
	public void btnColorChange(){
	
		//持ってるリーダー情報 学校と一致してるかでヘッダー色変更
		if (!AppMgr.charaDataList.ContainsKey(AppMgr.userData.leaderCharaID)) {
			// If the leader character is not in the list, the button sprites are left as they
			// were.
			return;
		}
		btnColorChange( AppMgr.charaDataList[ AppMgr.userData.leaderCharaID ].schoolType );
	}


	///<summary>全体色を変えたいときに外部から呼ばれるメソッド</summary>
	public void btnColorChange( int schoolType ) {

		//メニューボタン
		UIButton btnCom = gameObject.transform.FindChild ( "Object/MenuBtn" ).GetComponent<UIButton>();
		// The number is zero-padded to two digits: school type 3 gives "footer_btn_03" and 12
		// gives "footer_btn_12". The menu and home buttons are found again by path here instead of
		// through the cached fields.
		btnCom.normalSprite = "footer_btn_" + ( schoolType ).ToString ( "00" );
		presentBtn.normalSprite = "footer_btn_" + ( schoolType ).ToString("00");

		//ホームボタン
		UIButton homeBtnCom = gameObject.transform.FindChild ("Object/HomeBtn").GetComponent<UIButton>();
		homeBtnCom.normalSprite = "footer_btn_" + ( schoolType ).ToString ( "00" ); 
	}


	/// <summary>APの回復ウインドウを開く</summary>
	public void openAPRecoveryWindow( MasterDataItem.ItemType type = MasterDataItem.ItemType.RECOVERY_AP ){

		//ウィンドウアクティブ化
		recoverWindow.SetActive( true );

		// Each case sets the popup titles and the completion text first. The AP and league cases
		// open the shared max popup and stop when the stock is already full; otherwise the
		// NoAPWindow opens at the end.
		switch( type ){
		case MasterDataItem.ItemType.RECOVERY_AP:
			foreach (UILabel lbl in recoveryTitleLableList) { lbl.text = HeaderDef.RECOVERY_TITLE_AP;}
			recoveryCompLabel.text = HeaderDef.RECOVERY_RESULT_AP;

			//すでにMAXだったら
			if( AppMgr.userData.apNow >= AppMgr.userData.apMax ){
				recoveryMaxLabel.text = HeaderDef.RECOVERY_MAX_AP;

				//最大時ウィンドウアクティブ化
				recoverAPMax.ResetToBeginning();
				recoverAPMax.PlayForward();
				// Returns before NoAPWindow opens, so only the max popup shows.
				return;
			}
			break;

		case MasterDataItem.ItemType.RECOVERY_LEAGUE:
			foreach (UILabel lbl in recoveryTitleLableList) { lbl.text = LeagueDef.USE_LEAGUE_TICKET_POPUP_TITLE;}
			recoveryCompLabel.text = HeaderDef.RECOVERY_RESULT_LEAGUE;

			//すでにMAXだったら
			if( AppMgr.userData.leagueTicketNow >= AppMgr.userData.leagueTicketMax ){
				recoveryMaxLabel.text = HeaderDef.RECOVERY_MAX_LEAGUE;

				//最大時ウィンドウアクティブ化
				recoverAPMax.ResetToBeginning();
				recoverAPMax.PlayForward();
				return;
			}
			break;

		// Fever items have no max check and always go to NoAPWindow.
		case MasterDataItem.ItemType.EVENT_FEVER:
		case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
			foreach (UILabel lbl in recoveryTitleLableList) { lbl.text = "FEVERアイテム使用";}
			recoveryCompLabel.text = HeaderDef.RECOVERY_RESULT_FERVER;
			break;
		// Other types keep whatever titles were set before.
		default:
			break;
		}

		//初期はストーンを使って回復するウィンドウ
		recoverAP.openAPRecveryWindow( type );
	}

	/// <summary>AP回復完了ウインドウを開く</summary>
	public void openAPResultWindow(){
	
		//ウィンドウアクティブ化
		recoverWindow.SetActive( true );

		//完了ウインドウ
		APResultWindow.ResetToBeginning();
		// Reset and play again so the scale-in runs every time, even after closeAPWindow zeroed
		// the scale.
		APResultWindow.PlayForward();
	}

	/// <summary>
	/// Close AP window. Do not call it from outside.
	/// </summary>
	public void closeAPWindow() {
		//AP回復ウィンドウを閉じる場合はウィンドウの挙動のための値をリセットしておく
		//こうしないとエフェクトがなくなり不審な挙動をしてしまう
		APResultWindow.transform.localScale = Vector3.zero;
		// Also lifts the header input block, matching the cancel and max-close paths.
		recoverWindow.SetActive( false );
		collideEnableAll ( false, true );
	}

	//■押下時処理
	///<summary>ボタン制御</summary>
	public void tapBtn(){

		//名前完全一致メソッド
		switch( UIButton.current.name ){

		// Dispatch uses the GameObject name of the pressed UIButton, so renaming a button in the
		// prefab silently breaks its case.
		case "HomeBtn":
			//現在のシーンがホームじゃなければホームに戻る
			sceneMgr.changeScene( SurfDef.Scene.SCENE_HOME );
			break;

		case "APRecoverBtn":
			//APの回復ウインドウを開く
			openAPRecoveryWindow( MasterDataItem.ItemType.RECOVERY_AP );
			break;

		case "TicketRecoverBtn":
			//リーグ管理の回復ウインドウを開く
			openAPRecoveryWindow( MasterDataItem.ItemType.RECOVERY_LEAGUE );
			break;

		case "CoinRecoverBtn":

			//現在のシーンが課金画面じゃなければ課金画面へ
			if( AppMgr.nowScene != SurfDef.Scene.SCENE_PAYMENT ){
				sceneMgr.changeScene(SurfDef.Scene.SCENE_PAYMENT);
			}

			break;

		// The request is sent and the window is hidden right away; the AP and stones update later
		// in WebCallBackRecoveryAP.
		case "ChargeBtn":

			//ストーンを使った回復の場合はAPの回復処理を開始後、回復ウィンドウを閉じる。
			WebCallRecoveryAP();
			recoverWindow.SetActive( false );

			break;

		// NoAPWindow closes itself first, then the container is hidden and header input is
		// restored.
		case "APRecoverCancelBtn":

			//回復ウィンドウを全回復ウィンドウ内から閉じる
			recoverAP.closeAPRecoveryWindow();

			//ウィンドウを非表示
			recoverWindow.SetActive( false );

			collideEnableAll( false, true );

			break;

		// Zeroing the scale lets the next ResetToBeginning and PlayForward animate the max popup
		// in again.
		case "APMAXBtn":

			//最大値時の表示ウィンドウ
			recoverAPMax.transform.localScale = Vector3.zero;

			//ウィンドウを非表示
			recoverWindow.SetActive( false );

			collideEnableAll( false, true );

			break;

		case "ShopBtn":
			sceneMgr.changeScene( SurfDef.Scene.SCENE_SHOP );
			break;

		// Caller callbacks run before the popup closes.
		case "APResultBtn":
			if (m_ApResultCloseCb != null) EventDelegate.Execute(m_ApResultCloseCb);
			closeAPWindow();
			break;

		// Resets any AP popup and unblocks the header before the menu opens.
		case "MenuBtn":
			closeAPWindow();

			//Hide()で消えてしまうので、ここでメニューを表示状態にする
			menuWindow.SetActive( true );

			//リバースイベント削除
			EventDelegate.Remove( menuWindowTweenScale.onFinished, menuWindowReverseFinish );

			//フォワード開始
			menuWindowTweenScale.PlayForward();

			//文化祭の終了日までのタイマーをセットし、終了日を過ぎていたらすぐさまグレイアウト
			if( AppMgr.conventionStartDate <= AppMgr.nowDateTime && AppMgr.conventionEndDate > AppMgr.nowDateTime ){
				// Remaining seconds until the convention ends. Earlier timers are stopped so that
				// reopening the menu does not stack several timers.
				TimeSpan timeduh = AppMgr.conventionEndDate - AppMgr.nowDateTime;
				conventionBtn.StopAllCoroutines();
				conventionBtn.StartCoroutine( delayConventionGrayOut( (float)timeduh.TotalSeconds ) );
			}else{
				// Outside the convention period, the button is greyed and its collider disabled
				// immediately.
				conventionBtn.GetComponent<BoxCollider>().enabled = false;
				conventionLabel.color = Color.gray;
				conventionBtn.defaultColor = Color.gray;
				conventionBtn.disabledColor = Color.gray;
				conventionBtn.pressed = Color.gray;
				conventionBtn.hover = Color.gray;
			}

			break;

		case "CancelBtn":

			//過去作詳しく画面でスクロール奥になってると表示されなくなるため、
			if( memoryDetailChart != null ){
				memoryDetailChart.gameObject.SetActive( true );
			}

			//閉じつつ、ウィンドウが閉まりきったら非表示処理を挟む
			menuWindowTweenScale.PlayReverse();
			// Hides the menu once it has shrunk. The MenuBtn case removes this handler again so it
			// cannot fire at the end of an opening animation.
			EventDelegate.Add( menuWindowTweenScale.onFinished, menuWindowReverseFinish );

			break;
		}
	}

	/// <summary>
	/// delates the convention gray out.
	/// </summary>
	/// <returns>The convention gray out.</returns>
	/// <param name="time">Time.</param>
	IEnumerator delayConventionGrayOut( float time ){

		// For example, with the end two hours away, the wait is 7200 seconds.
		yield return new WaitForSeconds( time );

		conventionBtn.GetComponent<BoxCollider>().enabled = false;
		// Chained assignment: every colour gets Color.gray.
		conventionLabel.color		=
		conventionBtn.defaultColor	=
		conventionBtn.disabledColor	=
		conventionBtn.pressed		=
		conventionBtn.hover			= Color.gray;

	}

	///<summary>
	///メニューウィンドウ内のボタン
	///</summary>
	public void tapMenuBtn() {
		// Dispatch is by button name. Most cases change scene only when not already there, so
		// tapping the current screen does nothing.
		switch( (UIButton.current.name) ){
		case "ProfileBtn":

			// The profile button also works while viewing another player's profile; setMyData
			// switches it back to the player's own profile first.
			if( AppMgr.nowScene != SurfDef.Scene.SCENE_PROFILE ||
			    ProfileMgr.getNowProfType() == ProfileDef.ProfileType.OTHER ){

				ProfileMgr.setMyData();
			
				//ボタンを押したらプロフ画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_PROFILE );
			}
			break;

		case "HelpBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_HELP ){

				//ボタンを押したらヘルプ画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_HELP );
			}
			break;

		case "FriendBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_FRIEND ){

				//ボタンを押したらフレンド画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_FRIEND );
			}

			break;

		case "ChangeDeviceBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_CHANGE_DEVICE ){

				//ボタンを押したら機種変更画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_CHANGE_DEVICE );
			}

			break;

		case "OptionBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_OPTION ){

				//ボタンを押したらオプション画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_OPTION );
			}

			break;

		case "MemoryListBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_MEMORY_LIST ){

				//ボタンを押したら想い出リスト画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_MEMORY_LIST );
			}

			break;

		// No action for this button.
		case "ContactBtn":


			//まだ開けない
			break;

		// No action for this button.
		case "SNSBtn":


			//まだ開けない
			break;

		case "StoneConfirmBtn":

			//ボタンを押したらストーン確認画面を開く
			stoneConfirmWindow.openWindow();

			break;

		case "AlbumBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_ALBUM ){

				//ボタンを押したらアルバム画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_ALBUM );
			}

			break;


		case "ItemListBtn":


			if( AppMgr.nowScene != SurfDef.Scene.SCENE_ITEM_LIST ){

				//ボタンを押したらアイテムリスト画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_ITEM_LIST );
			}

			break;

		case "StoryBtn":

			if( AppMgr.nowScene != SurfDef.Scene.SCENE_STORY_ALBUM ){

				//ボタンを押したらストーリー画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_STORY_ALBUM );
			}

			break;


		case "PaymentHistoryBtn":

			//支払い履歴ウインドウを開く
			paymentHistoryWindow.openWindow();
			break;

		case "GashaHistoryBtn":

			//ガチャ履歴ウィンドウを開く
			gashaHistoryWindow.openWindow();
			break;

		case "TitleBackBtn":

			//確認ウインドウを開く
			ConfirmTitleBackWindow.openWindow();
			break;

		// This "Cancel" is the title-back confirm button and is distinct from "CancelBtn", which
		// tapBtn uses to close the menu.
		case "Cancel":

			//確認ウインドウを閉じる
			ConfirmTitleBackWindow.closeWindow();
			break;

		// The scene change is requested before the confirm window closes.
		case "TitleBack":

			//タイトルに戻る
			sceneMgr.changeScene( SurfDef.Scene.SCENE_TITLE );

			//確認ウインドウを閉じる
			ConfirmTitleBackWindow.closeWindow();
			break;


		case "ChampionBtn":
			if( AppMgr.nowScene != SurfDef.Scene.SCENE_CONVENTION ){

				sceneMgr.changeScene( SurfDef.Scene.SCENE_CONVENTION );
			}

			break;

		case "MissionBtn":
			//現在のシーンがミッションじゃなければミッション画面へ
			if (AppMgr.nowScene != SurfDef.Scene.SCENE_MISSION) {
				sceneMgr.changeScene ( SurfDef.Scene.SCENE_MISSION );
			}
			break;

		case "BoardBtn":
			if( AppMgr.nowScene != SurfDef.Scene.SCENE_MEMORY_BOARD ){

				//ボタンを押したら掲示板画面へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_MEMORY_BOARD );
			}
			break;

		case "ExchangeBtn":
			if( AppMgr.nowScene != SurfDef.Scene.SCENE_EXCHANGE ){

				//ボタンを押したら交換所へ
				sceneMgr.changeScene( SurfDef.Scene.SCENE_EXCHANGE );
			}
			break;

		default:
			break;
		}

	}

	///<summary>閉じアニメーション後ウィンドウ非表示に</summary>
	public void menuWindowReverseFinish(){

		// Runs after the close animation, so isMenuOpen stays true until then.
		menuWindow.SetActive( false );
	}




	//■状態取得
	///<summary>メニュー表示中か取得</summary>
	public bool isMenuOpen(){
		// Reports activeSelf, which stays true while the close animation plays.
		return menuWindow.activeSelf;
	}





	// プレゼントのボタンを押したとき
	public void presentBtnPushEvent()
	{
		// Shows the title bar with the present title, then opens the present window.
		startBackKey("プレゼント");



		presentBox.openWindow();
	}

	//レベルの表示ボタンを押したら更新
	public void pressExpButton()
	{
		// Update hides this again on the next held press or touch.
		expDisplayWindow.SetActive(true);
	}
}
