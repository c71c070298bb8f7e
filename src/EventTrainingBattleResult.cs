/*
 * Plays the event point result screen: the point counters and gauges roll up step by step, and
 * each reward reached is shown in its own popup. Other code fills the static resultPoint and
 * resultRewardList before StartPointRoll runs. rewardCount walks the list, and each step runs
 * ProductionPointRoll. That either opens a reward popup whose close button starts the next step
 * through closeRewardPopUp, or waits for a tap that shrinks the window away. Stories attached to
 * shown rewards are queued and played from DeleteBattleResult before the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventTrainingBattleResult : MonoBehaviour {

	public GameObject 		guerrillaObj			= null;			// ゲリライベント時の星アニメーション
	public ABSprite 		topSprite				= null;			// タイトル
	// ポイント系の数値
	public UILabel			getPointLabel			= null;			// 獲得練習時間
	public GameObject		powerPointObj;							// パワーポイント（戦闘用）
	public UILabel			powerPointTitleLabel	= null;			// パワーポイントのタイトル名
	public UILabel			powerPointLabel			= null;			// パワーポイント（戦闘用）
	public PointCounter		getPointCounter			= null;			// 獲得練習時間カウンター
	public UILabel			totalPointLabel			= null;			// 累計獲得練習時間
	public PointCounter		totalPointCounter		= null;			// 累計獲得練習時間カウンター
	public UILabel			nextPointLabel			= null;			// 次のボーナス特訓
	public PointCounter		nextPointCounter		= null;			// 次のボーナス特訓
	public UILabel			excitePowerBoostPointLabel	= null;		// 波状効果
	public UILabel			excitePowerBoostPointTitleLabel	= null;	// 波状効果のタイトル名
	public UILabel			exciteTotalPointNowLabel	= null;		// 今回の合計練習時間
	public UILabel			exciteTotalPointNowNameLabel	= null;	// 今回の合計名前
	// タップ関連
	public UIButton			touchButton				= null;		// タップ
	public ABSprite			touchSprite				= null;		// タップ用画像
	public TweenAlpha		touchTweenAlpha			= null;		// タップアルファ
	// トランジション
	public TweenScale		tweenScale				= null;		// トランジション
	// 報酬
	public ABSprite			nextRewardSprite		= null;		// 報酬アイコン
	public UITexture		nextRewardTexture		= null;		//	報酬アイコン
	public UILabel			nextRewardLabel			= null;		// 報酬名
	public UIPanel 			rewardWindowPanel		= null;		// 報酬ポップアップ depth 用
	public GameObject		rewardObj				= null;		// 報酬アイコンオブジェクト
	public UILabel			nowPointNameLabel		= null;		// 獲得している名前
	public UILabel			totalPointNameLabel		= null;		// 累計で獲得している名前
	public string			pointName				= string.Empty;// 獲得しているポイント名

	/// <summary>
	/// Keyed by the step index read through rewardCount, starting at 0. It is static and shared
	/// across instances, so it must be filled before StartPointRoll; each entry's isGet decides
	/// whether that step opens a popup.
	/// </summary>
	public static Dictionary<int, TrainingDef.EventTrainingResultData> resultRewardList 
		= new Dictionary<int, TrainingDef.EventTrainingResultData>();	// 獲得した報酬リスト

	/// <summary>
	/// Also static; StartPointCounter adds each step's point gain to beforePoint, so this value
	/// changes in place as the roll advances.
	/// </summary>
	static public TrainingDef.EventTrainingResultPoint resultPoint;	// 獲得した練習時間

	private TrainingDef.EventTrainingResultData getRewardData = null;
	private TrainingProgressComplete			rewardWindow = null;
	private ASSET								assetData;
	private int rewardCount = 0;
	private int rollTotalPoint;

	public float nextTime;
	public float gaugeTime;
	public int beforePointTemp = 0;

	public UILabel 	nowPoint = null;
	public UILabel	maximumPoint= null;
	public UISprite	gaugeBar = null;
	public UISprite nextGaugeBar = null;//次のメダル報酬ゲージ
	public GameObject	MemoryObj = null;					// メモリーオブジェクト配置
	private MemoryRarityIconS rewardMemoryRarityIcon = null;// 報酬用メモリオブジェクト

	/// <summary>
	/// Reset by each Create and raised once DeleteBattleResult starts a reward story, for other
	/// code to read.
	/// </summary>
	static public bool storyPlayFlag = false;//ストーリー再生

	private List<System.Collections.IDictionary> storyJsonList = new List<System.Collections.IDictionary>();
	public static EventTrainingBattleResult Create( Transform parent, Vector3 position, int eventId, SurfDef.Scene nowScene,bool isBattle,EventData.EventType eventTYpe ){

		string path = "Prefab/Training/Dynamic/";
		if(isBattle)
		{
			path += "EventTrainingBattleResultBattle";
		}
		else
		{
			path += "EventTrainingBattleResultGasha";
		}

		EventTrainingBattleResult instance = Object.Instantiate( Resources.Load<EventTrainingBattleResult>(path) );
		instance.gameObject.transform.parent = parent;
		instance.gameObject.transform.localScale = Vector3.one;
		instance.gameObject.transform.localPosition = position;
		instance.topSprite.spriteName = "SpecialTrainingTop_" + eventId;
		instance.pointName = TrainingDef.EVENT_TRAINING_POINT_NAME;
		storyPlayFlag = false;
		if( eventTYpe == EventData.EventType.CLUB_DIARY )
		{
			instance.pointName = TrainingDef.EVENT_CLUB_DIARY_POINT_NAME;
		}
		// Runs after pointName is settled, so the name labels use the club diary wording when it
		// applies.
		instance.OnValidate();
		//バトル以外ならパワーポイントは必要ない
		if(nowScene != SurfDef.Scene.SCENE_BATTLE)
		{
			instance.powerPointObj.SetActive(false);
		}


		return instance;
	}

	public void OnValidate(){
		nowPointNameLabel.text = string.Format( "今回の獲得{0}", this.pointName );
		if( totalPointNameLabel ){
			totalPointNameLabel.text = string.Format( "累計獲得{0}", this.pointName );
		}
		if( exciteTotalPointNowNameLabel ){
			exciteTotalPointNowNameLabel.text = string.Format( "今回の合計獲得{0}", this.pointName );
		}
	}

	void Update () {

		// Animates the next-reward gauge for the current step over one second; it is skipped once
		// rewardCount is past the last key.
		if( this.nextGaugeBar != null && EventTrainingBattleResult.resultPoint.loopMaxPoint > 0 && EventTrainingBattleResult.resultRewardList.ContainsKey( rewardCount ) ){
			this.nextTime +=Time.deltaTime;
			if( this.nextTime < 1.0f ){
				// Fill moves linearly from (effortPoint - startPoint) / effortPoint to
				// (effortPoint - endPoint) / effortPoint; for example effort 1000, start 600 and
				// end 200 go from 0.4 at nextTime 0 to 0.8 at one second.
				this.nextGaugeBar.fillAmount = 
					( EventTrainingBattleResult.resultRewardList[rewardCount].effortPoint -EventTrainingBattleResult.resultRewardList[rewardCount].startPoint+(EventTrainingBattleResult.resultRewardList[rewardCount].startPoint- EventTrainingBattleResult.resultRewardList[rewardCount].endPoint) * this.nextTime ) 
						/EventTrainingBattleResult.resultRewardList[rewardCount].effortPoint;

			}
		}

		if( this.gaugeBar != null && EventTrainingBattleResult.resultPoint.loopMaxPoint > 0 ){
			this.gaugeTime +=Time.deltaTime;
			if( this.gaugeTime < 1.0f ){
				// The main gauge slides from beforePointTemp to the updated beforePoint over one
				// second, as a share of loopMaxPoint; for example 5000 to 5400 with a maximum of
				// 10000 fills 0.50 to 0.54. Both timers keep counting past 1 but stop changing the
				// fill.
				float fillAmount = ( this.beforePointTemp + ( EventTrainingBattleResult.resultPoint.beforePoint - this.beforePointTemp ) * this.gaugeTime ) / EventTrainingBattleResult.resultPoint.loopMaxPoint;
				this.gaugeBar.fillAmount = fillAmount;
				this.maximumPoint.text = "★5報酬：" + EventTrainingBattleResult.resultPoint.loopMaxPoint.ToString( "N0" ) + "Pt";
			}
		}
	}

	/**
	 * 獲得練習時間カウンター開始
	 */
	public void StartPointCounter(){

		//カウント終了後
		if( resultRewardList.Count <= this.rewardCount ){
			return;
		}

		this.getPointLabel.text = string.Format( "{0:N0}", resultPoint.getPoint );
		this.powerPointLabel.text = string.Format( "{0:N0}", resultPoint.powerPoint );
		if( excitePowerBoostPointLabel ){
			this.excitePowerBoostPointLabel.text = string.Format( "{0:N0}", resultPoint.powerPointSpecialUP );
			this.exciteTotalPointNowLabel.text = string.Format( "{0:N0}", resultPoint.totalPointNow );
			this.excitePowerBoostPointTitleLabel.text = BattleDef.DECK_BONUS_SPECIAL_UP_NAME;
			if(AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING)
			{
				this.powerPointTitleLabel.text = BattleDef.CLUB_DIARY_BONUS_NAME;
			}
			// ゲリラ
			if( resultPoint.isGuerrillaPointUP ){
				this.getPointLabel.color = BattleDef.GUERRILLA_RESULT_TEXT_COLOR;
				this.powerPointLabel.color = BattleDef.GUERRILLA_RESULT_TEXT_COLOR;
				this.excitePowerBoostPointLabel.color = BattleDef.GUERRILLA_RESULT_TEXT_COLOR;
				this.exciteTotalPointNowLabel.color = BattleDef.GUERRILLA_RESULT_TEXT_COLOR;
			}
		}

		// Saves the old total, then adds this step's distance |endPoint - startPoint| to the
		// shared beforePoint. For example beforePoint 5000 with start 600 and end 200 becomes
		// 5400, which the counters and Update's gauge then move toward.
		this.beforePointTemp = EventTrainingBattleResult.resultPoint.beforePoint;
		var nextPoint = Mathf.Abs(resultRewardList[rewardCount].endPoint - resultRewardList[rewardCount].startPoint);
		 EventTrainingBattleResult.resultPoint.beforePoint = EventTrainingBattleResult.resultPoint.beforePoint + nextPoint;
		totalPointCounter.startCounter(EventTrainingBattleResult.resultPoint.beforePoint, this.beforePointTemp, 1f, -1);
		nextPointCounter.startCounter(resultRewardList[rewardCount].endPoint, resultRewardList[rewardCount].startPoint, 1f, -1);
	}

	/**
	 * 報酬ポップアップを作る
	 */
	public void createRewardPopup(){

		// 前回再生報酬ポップアップを削除
		if( this.rewardWindow != null ){
			Destroy( this.rewardWindow.gameObject );
		}

		// 報酬を取得したウインドウを作成
		this.rewardWindow = Instantiate( Resources.Load<TrainingProgressComplete>("Prefab/Training/AchievementWindow") );
		// Placed under rewardWindowPanel so it draws at that panel's depth, which
		// DeleteBattleResult also uses to put stories above it.
		this.rewardWindow.transform.parent = this.rewardWindowPanel.transform.transform;
		this.rewardWindow.transform.localPosition = Vector3.zero;
		this.rewardWindow.transform.localScale = Vector3.one;
		this.rewardWindow.gameObject.SetActive( true );
		this.rewardWindow.tapFirst();
		this.rewardWindow.SetPopUpBtnText( "閉じる" );
		this.rewardWindow.SetPopUpNameText( string.Format( "{0}達成報酬", pointName ) );

		// 報酬情報をセット
		this.rewardWindow.setInfo( this.getRewardData.rewardData.rewardItemID, this.getRewardData.rewardData.rewardValue, TrainingDef.AchievementType.EVENT_CLEAR, string.Empty ,false, false,this.getRewardData.rewardData.rewardType,this.getRewardData.rewardData.rewardName,this.getRewardData.rewardData.rewardMemoryData);
		// Stories are queued rather than played here, and they run in order from
		// DeleteBattleResult after the last step.
		if(this.getRewardData.storyJson != null)
		{
			storyJsonList.Add( this.getRewardData.storyJson );
		}
		// PopUpのボタンのコールバック再セット
		UIButton btn = this.rewardWindow.transform.FindChild( "Window/ProgressComplete/Window/NextTrainingBtn" ).GetComponent<UIButton>();
		// Clearing the prefab's own handlers makes closing the popup advance to the next step
		// instead; the lookup depends on that child path existing in the prefab.
		btn.onClick.Clear();
		EventDelegate.Add( btn.onClick, this.closeRewardPopUp );
	}

	/**
	 * 報酬ポップアップを閉じた際に呼ばれ、次の報酬、さらに次のポップアップを作る
	 */
	private void UpdateNextReward(){
		// 報酬タイプによって分岐
		switch( getRewardData.rewardData.rewardType ){

			case TrainingDef.RewardType.ITEM:	// アイテム
				rewardObj.SetActive(true);
				if( this.rewardMemoryRarityIcon != null ){
					this.rewardMemoryRarityIcon.gameObject.SetActive( false );
				}
				this.nextRewardTexture.gameObject.SetActive( false );
				nextRewardLabel.text	= getRewardData.rewardData.rewardName + " × " +  getRewardData.rewardData.rewardValue;
				// The icon id is padded to three digits, so id 7 gives item_007.
				nextRewardSprite.spriteName = "item_" + AppMgr.getItemIconId( getRewardData.rewardData.rewardItemID ).ToString( "000" );
				this.nextRewardSprite.gameObject.SetActive( true );
				break;

			case TrainingDef.RewardType.MEMORY:	// メモリー
				rewardObj.SetActive(true);
				this.nextRewardSprite.gameObject.SetActive( false );
				nextRewardLabel.text	= getRewardData.rewardData.rewardName + " × " +  getRewardData.rewardData.rewardValue;
				// assetData is kept so closeRewardPopUp can unload this bundle after this reward's
				// popup is closed; the rarity icon is created once and reused.
				assetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, getRewardData.rewardData.rewardMemoryData );
				if( this.rewardMemoryRarityIcon == null ){
					this.rewardMemoryRarityIcon = MemoryRarityIconS.createInstance( this.MemoryObj.transform, new Vector3( -216f, -60f ) );
					
				}
				this.rewardMemoryRarityIcon.gameObject.SetActive( true );
				this.rewardMemoryRarityIcon.setRarity( getRewardData.rewardData.rewardMemoryData.rarity );
				StartCoroutine( Utility.texture2DSetUITexture( this.nextRewardTexture, this.assetData, true ) );
				this.nextRewardTexture.gameObject.SetActive( true );
				break;

			default:
				rewardObj.SetActive(false);
				if( this.rewardMemoryRarityIcon != null ){
					this.rewardMemoryRarityIcon.gameObject.SetActive( false );
				}
				this.nextRewardTexture.gameObject.SetActive( false );
				nextRewardLabel.text	= string.Empty;
				nextRewardSprite.spriteName = "item_999";
				this.nextRewardSprite.gameObject.SetActive( true );
				break;
		}
	}

	/**
	 * 報酬ポップアップを閉じる
	 */
	private void closeRewardPopUp(){

		// 報酬ウィンドウを閉じる
		if( this.rewardWindow != null ){

			// メモリーの場合アセリリース
			if( resultRewardList[ rewardCount - 1 ].rewardData.rewardType == TrainingDef.RewardType.MEMORY ){
				// The entry just shown sits at rewardCount - 1, because rewardCount was advanced
				// when its popup opened. Unloading must happen before UpdateNextReward, which
				// overwrites assetData for the next reward.
				AssetBundleManager.UnloadAssetBundle( this.assetData.bundleName );
				Resources.UnloadUnusedAssets();
			}
			this.UpdateNextReward();

			rewardWindow.closeWindow();

			// 次の報酬を表示するのでコルーチン開始
			StartCoroutine( this.ProductionPointRoll() );
			// StartCoroutine has already run StartPointCounter up to its first wait, so zeroing
			// the timers replays both gauges with the new values.
			this.nextTime = 0;
			this.gaugeTime = 0;
		}
	}

	//練習時間　完全決め打ちで再生できるように
	public void StartPointRoll(){
		if(resultPoint.isGuerrillaNow)
		{
			guerrillaObj.SetActive(true);
		}
		// 報酬がない場合
		if( resultRewardList.Count <= 0 ||resultPoint.getPoint == 0){
			// With no reward entries or zero points the window is removed at once; nothing is
			// queued in storyJsonList on this path yet, so it is destroyed.
			DeleteBattleResult();
			return;
		}

		this.touchButton.enabled = false;
		this.touchButton.onClick.Clear();
		this.touchSprite.gameObject.SetActive( false );

		// 最初に報酬獲得していたらフラグ対応
		getRewardData = resultRewardList[rewardCount];
		this.UpdateNextReward();

		rollTotalPoint = resultPoint.beforePoint;
		StartCoroutine( this.ProductionPointRoll() );
	}

	/**
	 * 獲得練習時間カウンター再生
	 */
	private IEnumerator ProductionPointRoll(){
		this.StartPointCounter();
		// Waits for the one-second counter and gauge animations before checking whether this step
		// earned a reward.
		yield return new WaitForSeconds(1.0f);
		// 報酬を取っていた場合
		if( resultRewardList.Count > rewardCount ){
			if( resultRewardList[ rewardCount ].isGet ){
				this.createRewardPopup();
				rewardCount ++;
				if( resultRewardList.Count > rewardCount ){
					getRewardData = resultRewardList[ rewardCount ];
				}
				// The coroutine ends here; the next step starts only when closeRewardPopUp runs
				// from the popup's button.
				yield break;
			}
		}
			//報酬を取っていなかった場合はタップで終了
			this.touchSprite.spriteName = SurfDef.TAP_SPRITE[0];
			this.touchSprite.gameObject.SetActive( true );
			EventDelegate.Set( this.touchButton.onClick, this.ProductionEndTouch );
			this.touchTweenAlpha.ResetToBeginning();
			this.touchButton.enabled = true;
			yield return 0;
	}

	/**
	 * 画面タップ後に呼び出しウインドウを消す
	 */
	private void ProductionEndTouch(){
		this.touchButton.onClick.Clear();
		// Set replaces the tween's finish handlers, so the window is removed only after the
		// reverse scale completes.
		EventDelegate.Set( this.tweenScale.onFinished, this.DeleteBattleResult );
		tweenScale.PlayReverse();
	}

	/**
	 * 獲得練習時間のウィンドウを削除
	 */
	private void DeleteBattleResult(){

		if(storyJsonList.Count > 0)
		{
			EventTrainingBattleResult.storyPlayFlag = true;
			SceneMgr mgr = AppMgr.getSceneBaseManager();
			// DeleteBattleResult is passed as the callbacks; each call plays and removes the first
			// queued story, and a call with the queue empty destroys the object.
			StoryPlayer.Play(mgr,storyJsonList[0],this.rewardWindowPanel.depth + 1,DeleteBattleResult,null,false,true,DeleteBattleResult);
			storyJsonList.RemoveAt(0);
		}
		else
		{
			Destroy( this.gameObject );
		}

	}
}
