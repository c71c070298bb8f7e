/*
 * Runs the training screen's action sequence, from the start tap through the server call and the
 * animated rounds to the follow-up event windows and cleanup. tapStart checks the team size and
 * AP, then either shows the touch gauge (manual) or goes straight to sendTrainingStart (auto); a
 * tap in Update or the gauge running out also ends in sendTrainingStart, which posts the team and
 * gauge result. callBackResult parses the JSON into per-round ball paths, character templates,
 * rise values and EXP info, then starts the Loop coroutine. Loop plays each round, shows each
 * server event in its own window and restores the UI. The phase field, isTrainingNow and
 * eventCount are the shared state that ties these calls together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainingAction : MonoBehaviour
{
	/// <summary>
	/// Prefix for the ball sprite name; Loop appends the ball id formatted as two digits, so ball
	/// id 3 gives "ball_03".
	/// </summary>
	public const string	BALL_IMG_NAME = "ball_";

	/// <summary>
	/// Static switch read by Update: while false, tap handling for the gauge is skipped, but the
	/// guerrilla timer label is still refreshed.
	/// </summary>
	public static bool bTouchable = true;

	private Phase			phase = Phase.END;

	//アクション用ボール
	private UISprite		ballSprite;
	//アクション時に再生するエフェクトのAlphaアニメーション
	private TweenAlpha		ballEffectTween;

	//養成スタートボタンのコスト
	private UILabel			costLabel;

	//キャラロード格納配列
	private List<TrainingChara>	trainingCharaList = new List<TrainingChara>();

	//トレーニング中フラグ
	private bool			isTrainingNow = false;

	//キャラアセットリスト
	private List<ASSET> charaAssetList = new List<ASSET>();

	//キャラ　Stand　格納配列
	private List<ASSET> charaStandAssetList = new List<ASSET>();

	//開始　ボタン
	public	UIButton	startBtn;

	//養成開始説明文
	private GameObject	explanatoryObj;

	//位置補正用Tween
	public TweenPosition					posTween;

	//TrainingMgrクラスの格納用
	private	TrainingMgr						mgr;

	//現在選択中の養成の情報
	public	TrainingData.TrainingMenuInfo	nowMenu;

	//サーバから送られて来た養成用のボール移動データ格納用のリスト
	private	List<List<TrainingDef.ActionData>>	ballPointList = new List<List<TrainingDef.ActionData>>();

	//サーバから送られて来た養成用のキャラ行動データ格納用のリスト
	private	List<List<TrainingMgr.CharaChibiInfo>>	infoListAll = new List<List<TrainingMgr.CharaChibiInfo>>();

	//現在のウィンドウ格納用
	public EventWindow	eventWindow;

	//イベント用ウィンドウ
	private	TrainingProgressComplete	progressCompWindow;

	//サポートイベントウィンドウ
	private CharacterLvUPWindow			charaLvUpWindow;
	private BondsLvUPWindow				bondsLvUpWindow;
	private PlayerLvUPWindow			playerLvUpWindow;
	private	ExplanatoryWindow			explanatoryWindow;
	private GameObject					eventWindowParent;

	//APバー
	public	ProgressUpdateBar			startBtnAPBar;
	public	UILabel						startBtnAPLabel;

	private	UILabel						supportLabel;
	private	UILabel						supportSubLabel;

	private GameObject					deckLiberoBG;

	//タッチアクションの結果一時格納用
	private BattleDef.TOUCH_ACTION_RESULT	manualType;

	//ゲージ結果格納用クラス
	private MiniGameDonpshaResult			dummyGaugeResult;

	/// <summary>
	/// Number of server events still to be dismissed; Loop sets it to the event count and
	/// closeEventWindow counts it down to decide whether to close only the current window or end
	/// the event sequence.
	/// </summary>
	private int						eventCount = 0;

	//背景テクスチャ
	private UITexture				bgTextureR;
	private	UITexture				bgTextureL;

	//ゲージオブジェクト格納用
	public GameObject				gaugeParent;
	private TouchActionGauge		actionGauge;

	//シーン変更用オブジェクトの格納用、シーン変更の横断幕用オブジェクト
	private ScrollFade				scrollFade;

	//トレーニングボタン用のブロック
	public GameObject				trainingBtnBlockCollideObj;

	//プログレスバーアニメーション用オブジェクト
	public ProgressUpdateBar		progressUpdateBar;

	//獲得EXP表示を少し遅らせるとき用
	public UILabel					playerGetExpLabel;
	/// <summary>
	/// Sum of the EXP label's position tween duration and delay, computed once in Start.
	/// </summary>
	private float					expLabelAnimDelay = 0f;
	private TweenPosition			expLabelPosAnim;
	private TweenAlpha				expLabelAlphaAnim;

	private EventTrainingBattleResult			eventTrainingResult;

	/// <summary>
	/// True from the moment tapStart commits to a run until the very end of Loop, so it spans the
	/// server call, all rounds and all event windows.
	/// </summary>
	public bool isAction = false;

	/// <summary>
	/// Run state. sendTrainingStart sets LOAD, Loop sets TRAINING_NOW once the loading circle is
	/// visible, EVENT while server events are shown, and END after cleanup; openLoading reads it so
	/// the circle is not reopened mid-run.
	/// </summary>
	public enum Phase
	{
		LOAD,
		TRAINING_NOW,
		EVENT,
		END,
	};

	/// <summary>
	/// Keys of the riseList built in callBackResult; each key maps to one value per round, in the
	/// same order as the server's "loop" array.
	/// </summary>
	public enum ActionResultRiseType
	{
		TrainingProgress,
		RankExp,
	};
	/// <summary>
	/// Gives other code access to the touch gauge created in Start.
	/// </summary>
	public	TouchActionGauge	GetActionGauge()
	{
		return actionGauge;
	}

	/// <summary>
	/// Latest gauge judgement (MISS, SUCCESS or SUPER_SUCCESS), set by Update or actionGaugeStop
	/// and sent to the server as gauge_result.
	/// </summary>
	public	BattleDef.TOUCH_ACTION_RESULT	GetActionResult()
	{
		return manualType;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	void	Start ()
	{
		// Start caches every component it needs by fixed child paths under this object; a renamed
		// or missing child makes the chained GetComponent call throw, so the hierarchy and these
		// paths must change together.
		posTween = this.gameObject.GetComponent<TweenPosition>();

		//各タグからコンポーネントを取得
		ballSprite = this.gameObject.transform.FindChild("BallSprite").GetComponent<UISprite>();
		ballEffectTween = this.gameObject.transform.FindChild("BallSprite/eff").GetComponent<TweenAlpha>();
		startBtn = this.gameObject.transform.FindChild("CharacterSelectWindow/TrainingStartBtn").GetComponent<UIButton>();
		costLabel = startBtn.transform.FindChild("CostLabel").GetComponent<UILabel>();

		//マネージャを取得
		mgr = GameObject.Find("TrainingMgr").GetComponent<TrainingMgr>();

		supportLabel = this.gameObject.transform.FindChild("CharacterSelectWindow/SupportNameLabel").GetComponent<UILabel>();
		supportSubLabel = this.gameObject.transform.FindChild("CharacterSelectWindow/SupportSubNameLabel").GetComponent<UILabel>();

		deckLiberoBG = this.gameObject.transform.FindChild("CharacterSelectWindow/BGLibero").gameObject;

		progressUpdateBar = this.gameObject.transform.FindChild("CharacterSelectWindow/ProgressBar").GetComponent<ProgressUpdateBar>();
		explanatoryObj = this.gameObject.transform.FindChild("CharacterSelectWindow/Explanatory").gameObject;

		startBtnAPBar = startBtn.transform.FindChild("APBar").GetComponent<ProgressUpdateBar>();
		startBtnAPLabel = startBtn.transform.FindChild("APBar/APLabel").GetComponent<UILabel>();

		//ステータスを設定
		startBtnAPLabel.text = String.Format("AP {0}/{1}",AppMgr.userData.apNow, AppMgr.userData.apMax);
		// The cast to float keeps the ratio from being cut to zero by integer division; for
		// example 30 of 60 AP sets the bar to 0.5.
		startBtnAPBar.setValue(((float)AppMgr.userData.apNow)/AppMgr.userData.apMax);

		//各ウィンドウを取得、オブジェクトを格納
		eventWindowParent = this.gameObject.transform.FindChild("ResultEvent").gameObject;
		charaLvUpWindow = this.gameObject.transform.FindChild("ResultEvent/CharacterLvUP").GetComponent<CharacterLvUPWindow>();
		bondsLvUpWindow = this.gameObject.transform.FindChild("ResultEvent/BondsLvUP").GetComponent<BondsLvUPWindow>();
		playerLvUpWindow = this.gameObject.transform.FindChild("ResultEvent/RankUpWindow").GetComponent<PlayerLvUPWindow>();
		explanatoryWindow = this.gameObject.transform.FindChild("ResultEvent/ExplanatoryWindow").GetComponent<ExplanatoryWindow>();
		progressCompWindow = this.gameObject.transform.FindChild("ResultEvent/AchievementWindow").GetComponent<TrainingProgressComplete>();

		bgTextureR = this.gameObject.transform.FindChild("BG/BGTextureR").GetComponent<UITexture>();
		bgTextureL = this.gameObject.transform.FindChild("BG/BGTextureL").GetComponent<UITexture>();

		// The gauge is created under gaugeParent and parked at its end position; it is only shown
		// when a manual run starts.
		actionGauge = TouchActionGauge.createTouchActionGauge(gaugeParent.transform);

		actionGauge.gaugePosEnd();

		// This result object is kept as a template: sendTrainingStart clones it for each run
		// rather than showing it directly.
		dummyGaugeResult = MiniGameDonpshaResult.createMiniGameDonpshaResult(this.gameObject.transform);

		dummyGaugeResult.objEnable(true);

		// When the gauge's target tween finishes without a tap, actionGaugeStop decides whether to
		// count the run as a miss.
		EventDelegate.Add( actionGauge.targetTween.onFinished, actionGaugeStop );

		// The scene-change banner is instantiated once and placed at this object's origin with
		// unit scale; Loop reuses it for every round's fade in and out.
		scrollFade = UnityEngine.Object.Instantiate(Resources.Load<ScrollFade>("Prefab/Training/ScrollFade"));

		scrollFade.transform.parent = this.gameObject.transform;
		scrollFade.transform.localScale = Vector3.one;
		scrollFade.transform.localPosition = Vector3.zero;
		
		isAction = false;

		//ボンドウィンドウのタップ時にウィンドウを閉じる処理を追加
		UIButton bondsEvWindowFinBtn = bondsLvUpWindow.transform.FindChild("Window/Tweens/NewSkill_2").GetComponent<UIButton>();
		// The close buttons of the bond, character level-up and explanation windows all route to
		// closeEventWindow, which counts down eventCount.
		EventDelegate.Add(bondsEvWindowFinBtn.onClick, closeEventWindow);

		//キャラクターレベルアップ時にウィンドウを閉じる処理を追加
		UIButton CharaEvWindowFinBtn = charaLvUpWindow.transform.FindChild("Window/BG").GetComponent<UIButton>();
		EventDelegate.Add(CharaEvWindowFinBtn.onClick, closeEventWindow);

		UIButton explanatoryBtn = explanatoryWindow.transform.FindChild("Window/ExplanatoryCloseBtn").GetComponent<UIButton>();
		EventDelegate.Add(explanatoryBtn.onClick,	closeEventWindow);

		// Background textures load in a separate coroutine so Start does not wait for them.
		StartCoroutine(loadBGTexture());


		expLabelPosAnim = playerGetExpLabel.GetComponent<TweenPosition>();
		expLabelAlphaAnim = playerGetExpLabel.GetComponent<TweenAlpha>();

		// The delay is read from the same TweenPosition as expLabelPosAnim, so it equals that
		// tween's duration plus its delay.
		expLabelAnimDelay = expLabelPosAnim.duration + playerGetExpLabel.GetComponent<TweenPosition>().delay;
	}

	/// <summary>
	/// Loads the BG texture.
	/// </summary>
	/// <returns>The BG texture.</returns>
	IEnumerator loadBGTexture()
	{
		//各イベントウィンドウに必要な画像アセットのロード
		Dictionary<SurfDef.BGType, ASSET> bgAssetList = new Dictionary<SurfDef.BGType, ASSET>();
		// Builds a map from window background type to its BG bundle asset, then starts one
		// texture-assignment coroutine per entry.
		ASSET assetData = new ASSET();
		int assetNo = 0;

		//キャラレベルアップ用アセットを格納
		assetNo = 9;
		// The asset number is formatted with two digits, so 9 becomes "09" and 10 stays "10".
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG , assetNo.ToString("d2"));
		bgAssetList.Add(SurfDef.BGType.LV_UP,assetData);
		
		//ランクアップ用アセットを格納
		assetNo = 10;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG , assetNo.ToString("d2"));
		bgAssetList.Add(SurfDef.BGType.RANK_UP,assetData);
		
		//ボンドアップ用アセットを格納
		assetNo = 11;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG , assetNo.ToString("d2"));
		bgAssetList.Add(SurfDef.BGType.BOND_UP,assetData);
		
		//実績到達用アセットを格納
		assetNo = 12;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG , assetNo.ToString("d2"));
		bgAssetList.Add(SurfDef.BGType.ACHIEVEMENT,assetData);

		assetNo = 17;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG , assetNo.ToString("d2"));
		bgAssetList.Add(SurfDef.BGType.TRAINING_BG,assetData);
		

		//各イベント画像用　Textureにアセットのアタッチ
		foreach( KeyValuePair<SurfDef.BGType, ASSET> asset in bgAssetList)
		{
			// Each background type is bound to exactly one window texture, except TRAINING_BG,
			// which is applied to both halves of the training background.
			switch(asset.Key)
			{
				case SurfDef.BGType.LV_UP:
					StartCoroutine(Utility.texture2DSetUITexture( charaLvUpWindow.bgTexture , asset.Value , false ));				
					break;
	
				case SurfDef.BGType.RANK_UP:
					StartCoroutine(Utility.texture2DSetUITexture( playerLvUpWindow.bgTexture , asset.Value , false ));				
					break;

				case SurfDef.BGType.BOND_UP:					
					StartCoroutine(Utility.texture2DSetUITexture( bondsLvUpWindow.bgTexture , asset.Value , false ));				
					break;

				case SurfDef.BGType.ACHIEVEMENT:					
					StartCoroutine(Utility.texture2DSetUITexture( progressCompWindow.bgTexture, asset.Value , false ));				
					break;

				case SurfDef.BGType.TRAINING_BG:					
					StartCoroutine(Utility.texture2DSetUITexture( bgTextureL, asset.Value , false ));
					StartCoroutine(Utility.texture2DSetUITexture( bgTextureR, asset.Value , false ));

					break;
			}
		}
		// This yields once and returns; it does not wait for the texture coroutines it started,
		// which run on their own.
		yield return 0;
	}

	/// <summary>
	/// 養成開始ボタンを押した際の処理.
	/// </summary>
	public void	tapStart()
	{
		//ゲリラオブジェクトを表示する
		if (EventData.getGuerrilla(AppMgr.nowSelectedEventId).eventData != null)
		{
			// The guerrilla object is shown before the re-entry guard, so a repeated tap during
			// training still shows it if the event has guerrilla data.
			mgr.guerrillaObj.SetActive(true);
		}

		//トレーニング中なら関数から抜ける
		if (isTrainingNow)
		{
			// Guards against a second tap while a run is in progress; Loop clears isTrainingNow
			// only after cleanup.
			return;
		}

		// All result windows are closed before a new run so no window from the previous run stays
		// visible.
		eventWindow = null;
		charaLvUpWindow.activeOff();
		bondsLvUpWindow.activeOff();
		playerLvUpWindow.activeOff();
		explanatoryWindow.activeOff();
		
		//選択したキャラクターの数が規定数未満なら結果画面に飛ばさない
		int selectedCount = 0;
		
		//選択したキャラクターの数が規定数未満なら結果画面に飛ばさない
		int	minCount = TrainingDef.TRAINING_MIN_CHARA_COUNT;
        string minCountMassege = null;
		
		// General training requires six members; every other menu uses the default minimum from
		// TrainingDef.
		if (nowMenu.trainingType == TrainingDef.TrainingMenuType.GENERAL_TRAINING)
		{
			minCount = 6;
		}
		
		// Counts filled slots (value not 0), skipping both support slots and, outside general and
		// serve-receive training, the libero. Example: general training with five court positions
		// and the libero filled counts 6 and passes.
		foreach (KeyValuePair<BattleDef.StandCharaPosType, int> member in mgr.trainingTeam.memberIDList)
		{
			//サポート1と2は除く。
			if (member.Key == BattleDef.StandCharaPosType.SUPPORT1 || member.Key == BattleDef.StandCharaPosType.SUPPORT2)
			{
				continue;
			}
			
			// In menus other than general and serve-receive training, the libero slot does not
			// count toward the minimum.
			if (member.Key == BattleDef.StandCharaPosType.LIBERO && (nowMenu.trainingType != TrainingDef.TrainingMenuType.GENERAL_TRAINING && nowMenu.trainingType != TrainingDef.TrainingMenuType.SERVE_RECEIVE))
			{
				continue;
			}
			
			if (member.Value != 0)
			{
				selectedCount++;
			}
		}
		
		//規定数未満はtrue
		if (selectedCount < minCount)
		{
			//稽古可能メンバー数未満なら実行不可のメッセージを表示
			mgr.sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
			// Too few members: the explanation window is opened with the minimum-count text and
			// the run stops here; its close button reaches closeEventWindow, where eventCount
			// drops to zero or below and the window closes fully.
			eventWindowParent.SetActive(true);
			
			eventWindow = explanatoryWindow;
			eventWindow.gameObject.SetActive(true);

            minCountMassege = TrainingDef.TRAINING_MIN_CHARA_TEXT;
            explanatoryWindow.setInfo(minCountMassege);

            eventWindow.openWindow();

			return;
		}

		// The frame rate is raised for the run; Loop sets it back to 30 at the end.
		Application.targetFrameRate = 60;

		//練習していいパラメータがあるかチェック パラメータがおかしい場合は処理を飛ばす
		if( AppMgr.userData.apNow - nowMenu.getCostAp() < 0 )
		{
			// Not enough AP for this menu's cost: the AP recovery window opens and, the first time
			// the AP-loss sub-tutorial is allowed, its dialogue is played; nothing else changes.
			mgr.sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
            mgr.header.openAPRecoveryWindow(MasterDataItem.ItemType.RECOVERY_AP);
            if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.AP_LOSS))
            {
                SubTutorial.Play(TutorialDef.SERIF_CAT.AP_LOSS, AppMgr.getSceneBaseManager(),20);
            }
            return;
		}

		// From here the run is committed: a blocking collider covers the training buttons, the
		// start button and explanation text hide, and the release button and header are locked.
		trainingBtnBlockCollideObj.SetActive(true);

		//入力不能にする
		isTrainingNow = true;
		startBtn.gameObject.SetActive(false);

		//説明文を非表示にする
		explanatoryObj.SetActive(false);
		
		//解除ボタンは入力不能に
		mgr.charaSelectWindow.setReleaseBtnEnable(false);
		
		mgr.header.collideEnableAll(true,true);
		
		if (mgr.feverBtn != null)
		{
			mgr.setFeverBtnEnabled(false);
		}
		
		// Set before either branch so the flag is already true while the gauge is shown or the
		// request is sent.
		isAction = true;
		//自動モードフラグが立っていなかったらゲージ出現
		if (mgr.charaSelectWindow.getAutoFlag() == false)
		{
			// Manual mode shows the gauge and starts its bar after GAUGE_START_DELAY_TIME; the run
			// then continues in Update on a tap or in actionGaugeStop when the bar finishes.
			actionGauge.gameObject.SetActive(true);
			// Invoke calls the method by its string name, so renaming actionGaugeStart breaks this
			// call without a compile error.
			Invoke("actionGaugeStart",TrainingDef.GAUGE_START_DELAY_TIME);
		}
		else
		{
			//自動モードフラグが立っていたらそのまま送信
			sendTrainingStart();
		}
		
		//サーバに送る用のトレーニングチームのStandCharaPosTypeが違う部分を補正する処理
		List<BattleDef.StandCharaPosType> memberList = new List<BattleDef.StandCharaPosType>(mgr.trainingTeam.memberIDList.Keys);
		foreach ( BattleDef.StandCharaPosType tmpStandCharaPosType in memberList)
		{
			int correctNum = (int)tmpStandCharaPosType;
			if (TeamOrganizeMgr.getTeamClass(tmpStandCharaPosType) == TeamOrganizeDef.TeamClass.SUPPORT)
			{
				// Support positions are shifted down by 3 before indexing; a support slot whose
				// enum value is N writes to charaIDList[N - 3].
				correctNum = (int)tmpStandCharaPosType - 3;
			}
			AppMgr.trainingTeamData.charaIDList[correctNum] = mgr.trainingTeam.memberIDList[tmpStandCharaPosType];
		}
	}

	void Update()
	{
		// Refreshes the guerrilla countdown every frame with markup tags stripped; an empty result
		// hides the guerrilla object.
		if (mgr.guerrillaObj != null && mgr.guerrillaObj.activeSelf)
		{
			mgr.guerrillaTimeLabel.text = Utility.RemoveBBCodes(EventData.getGuerrillaTimeTxt( AppMgr.nowSelectedEventId, true));
			if (mgr.guerrillaTimeLabel.text == String.Empty)
			{
				mgr.guerrillaObj.SetActive(false);
			}
		}

		// Code outside this file can set bTouchable false to suspend gauge taps; the guerrilla
		// refresh above still runs.
		if (bTouchable == false)
		{
			return;
		}
		
		//手動タップ時の処理 トレーニングが開始していてタップで操作したのならスタート
		if (actionGauge != null && actionGauge.isBarAnimation == true)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// Stops the bar first so its position is fixed when the ray is cast.
				actionGauge.barConfirm();
				
				//タッチアクション用レイキャストの作成
				manualType = BattleDef.TOUCH_ACTION_RESULT.MISS;
				
				// The ray is cast from the bar's screen position, not from the touch point, so the
				// judgement depends only on where the bar stopped.
				Vector3	barPos = Camera.main.WorldToScreenPoint(actionGauge.getBarObj().transform.position);
				
				RaycastHit[]	hit = TouchAction.setRaycast(barPos);
				
				// Checks every hit collider by name: a name containing "Great" gives SUPER_SUCCESS
				// and ends the loop, one containing "Success" gives SUCCESS unless a Great hit
				// comes later, and no match leaves MISS.
				foreach ( RaycastHit tmpHit in hit )
				{
					GameObject obj = tmpHit.collider.gameObject;
					if (obj.name.IndexOf("Success") >= 0)
					{
						manualType = BattleDef.TOUCH_ACTION_RESULT.SUCCESS;
					}
					else if (obj.name.IndexOf("Great") >= 0)
					{
						manualType = BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS;
						break;
					}
				}

				// The tap both judges the gauge and sends the request.
				sendTrainingStart();
			}
		}
	}


	// ゲージを出現させる→止めるの処理をややこしくならないようにここで管理する

	/// <summary>
	/// Actions the gauge start.
	/// </summary>
	public	void	actionGaugeStart()
	{
		// Target of the delayed Invoke in tapStart; starts the bar moving.
		actionGauge.barStart();
	}

	/// <summary>
	/// Actions the gauge stop.
	/// </summary>
	public	void	actionGaugeStop()
	{
		// Runs when the gauge's target tween finishes. If barGaugeFinish reports false, the bar is
		// stopped and the run is sent as a MISS; otherwise nothing happens here.
		bool anim = actionGauge.barGaugeFinish();

		if (anim == false)
		{
			actionGauge.barStop();

			manualType = BattleDef.TOUCH_ACTION_RESULT.MISS;

			sendTrainingStart();
		}
	}

	/// <summary>
	/// Opens the loading.
	/// </summary>
	public	void	openLoading()
	{
		// Does nothing once Loop has moved to TRAINING_NOW, so a late Invoke cannot reopen the
		// loading circle over a round.
		if (phase == Phase.TRAINING_NOW)
		{
			return;
		}
		mgr.openCircleLoading(0.502f);
	}

	/// <summary>
	/// トレーニン確定
	/// </summary>
	void sendTrainingStart()
	{
		// Moves the run to LOAD. In manual mode a clone of the gauge result shows the judgement
		// and the loading circle opens only after that display has had time to play.
		phase = Phase.LOAD;
		if (!mgr.charaSelectWindow.getAutoFlag())
		{
			// Clones the template result and switches on the part that matches manualType.
			MiniGameDonpshaResult resultGaugeObj = MiniGameDonpshaResult.createMiniGameDonpshaResult(this.gameObject.transform, dummyGaugeResult);
			resultGaugeObj.switchOnObj(manualType);

			UITweener destroyTimer = Utility.getLongTimeTween(resultGaugeObj.transform);
			// The clone is destroyed and openLoading is invoked after the same time: the longest
			// tween's duration and delay plus GAUGE_RESULT_WAIT_TIME.
			UnityEngine.Object.Destroy(resultGaugeObj.gameObject, destroyTimer.duration + destroyTimer.delay + TrainingDef.GAUGE_RESULT_WAIT_TIME);
			Invoke("openLoading", destroyTimer.duration + destroyTimer.delay + TrainingDef.GAUGE_RESULT_WAIT_TIME);
		}
		else
		{
			// Auto mode has no gauge display, so the loading circle opens at once.
			openLoading();
		}



		//養成のためにサーバにキャラクターの情報を送る
		WWWForm				arg = new WWWForm();
		
		//養成IDを格納。
		arg.AddField("training_id", nowMenu.trainingID);
		
		//養成に参加するメンバーの登録
		arg.AddField("chara_id1", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.POSITION1]);
		// The nine chara_id fields are sent in a fixed order: six court positions, libero, then
		// the two supports. The dictionary indexer throws if any of these keys is absent, so
		// memberIDList must always hold all nine, with 0 for an empty slot.
		arg.AddField("chara_id2", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.POSITION2]);
		arg.AddField("chara_id3", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.POSITION3]);
		arg.AddField("chara_id4", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.POSITION4]);
		arg.AddField("chara_id5", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.POSITION5]);
		arg.AddField("chara_id6", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.POSITION6]);
		arg.AddField("chara_id7", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.LIBERO]);
		arg.AddField("chara_id8", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.SUPPORT1]);
		arg.AddField("chara_id9", mgr.trainingTeam.memberIDList[BattleDef.StandCharaPosType.SUPPORT2]);
		
		//自動養成かどうか
		int autoflag = 0;
		// auto_flg is sent as 1 for auto mode and 0 for manual.
		if (mgr.charaSelectWindow.getAutoFlag())
		{
			autoflag = 1;
		}
		arg.AddField("auto_flg", autoflag);
		
		//ゲージの判定結果
		arg.AddField("gauge_result", (int)manualType);
		
		// [Event] Send Event ID.
		arg.AddField("event_id", AppMgr.nowSelectedEventId);

		// [Event] Send Ap This time.
		arg.AddField("use_ap", nowMenu.getCostAp());

		// [Event] Send Event Type.
		EventData.EventType eventType = EventData.EventType.NULL;
		// event_type stays NULL unless the selected event id has event training data.
		if (AppMgr.eventTrainingDataList.ContainsKey(AppMgr.nowSelectedEventId) == true)
		{
			eventType = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType;
		}
		// The server's reply text is handled by callBackResult.
		arg.AddField("event_type", (int)eventType);


		// Send API.
		mgr.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "training/training",  callBackResult, arg );
	}

	/// <summary>
	/// 練習終了ウェブApi受け取り後、ボールアニメーション／バー増減イベント呼び出し
	/// </summary>
	/// <param name="text">Text.</param>
	public void	callBackResult( string		text )
	{
		//ゲージを表示していたら削除
		if( actionGauge != null && actionGauge.gameObject.activeSelf )
		{
			// Resets and hides the gauge if it is still showing.
			actionGauge.Init();
			actionGauge.gameObject.SetActive(false);
		}

		//サーバから送られて来た養成の結果を受け取る
		Dictionary<string, object>	param = MiniJSON.Json.Deserialize( text ) as Dictionary<string, object>;

		//送られて来たデータがおかしかったらエラーを出力
		if( param.ContainsKey("loop") == false )
		{
			// A response without "loop" is reported as an error and nothing else is parsed, so the
			// run does not start.
			StartCoroutine(AppMgr.SetError("練習「loop」情報取得失敗", SurfDef.ErrorType.NULL));
			return;
		}

		//単発トレーニング情報用のクラスを格納するリスト
		List<TrainingMgr.CharaChibiInfo>	infoList = new List<TrainingMgr.CharaChibiInfo>();

		//キャラクターに送られるパラメータの格納用
		Dictionary<ActionResultRiseType, List<int>>	riseList = new Dictionary<ActionResultRiseType, List<int>>();
		// riseList and actionResultType are filled in parallel with the "loop" array: index i in
		// each list belongs to round i.
		List<int>	actionResultType	= new List<int>();
		
		riseList[ActionResultRiseType.RankExp] = new List<int>();
		riseList[ActionResultRiseType.TrainingProgress] = new List<int>();

		List<List<TrainingMgr.trainingExpInfo>> charaExpInfoList = new List<List<TrainingMgr.trainingExpInfo>>(); 
		// Cleared on every response, so each run uses only the rounds from its own reply.
		ballPointList.Clear();
		infoListAll.Clear();

		if( param.ContainsKey("fever_count") == true)
		{
			// Stores the event's remaining fever count; at zero or below it sets feverUpdateFlag
			// for the manager.
			AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] = Convert.ToInt32(param["fever_count"]);
			if (AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] <= 0)
			{
				mgr.feverUpdateFlag = true;
			}
		}

		// point list clear and set.
		{
			// The shared reward list is always cleared; if the response has no "get_event_point",
			// it stays empty and createEventTrainingResult shows nothing.
			EventTrainingBattleResult.resultRewardList.Clear();

			// pre get point
			int getPointCount = 0;
			if (param.ContainsKey("get_event_point") == true)
			{
				IDictionary tmpPointParam = (IDictionary)param["get_event_point"];
				
				EventTrainingBattleResult.resultPoint.beforePoint			= Convert.ToInt32(tmpPointParam["was_point"]);
				EventTrainingBattleResult.resultPoint.getPoint				= Convert.ToInt32(tmpPointParam["get_point"]);
				EventTrainingBattleResult.resultPoint.totalPoint			= Convert.ToInt32(tmpPointParam["total_point"]);
				EventTrainingBattleResult.resultPoint.nextPoint				= Convert.ToInt32(tmpPointParam["next_point"]);
				EventTrainingBattleResult.resultPoint.powerPoint			= Convert.ToInt32(tmpPointParam["power_point"]);
				EventTrainingBattleResult.resultPoint.powerPointSpecialUP	= Convert.ToInt32(tmpPointParam["special_up_point"]);
				EventTrainingBattleResult.resultPoint.totalPointNow			= Convert.ToInt32(tmpPointParam["total_point_now"]);
				EventTrainingBattleResult.resultPoint.isGuerrillaNow		= Convert.ToInt32(tmpPointParam["guerrilla_flag"]) == 0 ? false : true;
				EventTrainingBattleResult.resultPoint.isGuerrillaPointUP	= Convert.ToInt32(tmpPointParam["guerrilla_point_flag"]) == 0 ? false : true;
				IList tmpPointList							= (IList)tmpPointParam["point_list"];
				foreach (IDictionary pointData in tmpPointList)
				{
					TrainingDef.EventTrainingResultData tempParam = TrainingDef.EventTrainingResultData.getConvertJsonData(pointData);
					
					// Rewards are keyed by their position in point_list, starting at 0.
					EventTrainingBattleResult.resultRewardList.Add(getPointCount, tempParam);
					getPointCount++;
				}

				// point update.
				AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].totalPoint	= EventTrainingBattleResult.resultPoint.totalPoint;
				AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].nextPoint	= EventTrainingBattleResult.resultPoint.nextPoint;
			}
		}

		//キャラクターに送られる養成の1単位のパラメータのリストを格納するループ処理
		int count = 0;
		// Each "loop" entry is one round. Its ball_move_id selects both the ball path and the
		// per-character templates from tables keyed by the menu's training type.
		foreach ( IDictionary chibiResultInfo in (IList)param["loop"] )
		{
			//送られて来たボールの位置情報リストを格納
			List<TrainingDef.ActionData> ballPointTmpList = new List<TrainingDef.ActionData>();
			
			int id = Convert.ToInt32(chibiResultInfo["ball_move_id"]);
			
			// The ball path comes from a local table, not from the response; only its id is sent
			// by the server.
			ballPointTmpList = TrainingBallMoveData.ballActionDataList[nowMenu.trainingType][id];

			//ボールのポイントリストを格納するリストにボールのポイントリストを格納
			ballPointList.Add(ballPointTmpList);

			//養成の結果のタイプを格納
			actionResultType.Add(Convert.ToInt32(chibiResultInfo["action_result_id"]));
			
			riseList[ActionResultRiseType.RankExp].Add(Convert.ToInt32(chibiResultInfo["rank_exp"]));
			riseList[ActionResultRiseType.TrainingProgress].Add(Convert.ToInt32(chibiResultInfo["rise_progress"]));

			//キャラクターの数だけループして戻す
			int charaCount = 0;
			// Characters are matched to templates by order in chara_list: the first entry takes
			// template 0, and so on, and only the character id comes from the server.
			foreach ( IDictionary tmpChara in (IList)chibiResultInfo["chara_list"] )
			{
				TrainingMgr.CharaChibiInfo tmpResultInfo = new TrainingMgr.CharaChibiInfo();
				tmpResultInfo = TrainingActionCharaData.trainingActionDataList[nowMenu.trainingType][id][charaCount];

				tmpResultInfo.charaID = Convert.ToInt32(tmpChara["id"]);

				infoList.Add(tmpResultInfo);
				
				charaCount++;
			}

			// キャラの経験値の情報を送る
			charaCount = 0;
			List<TrainingMgr.trainingExpInfo>	expInfoList = new List<TrainingMgr.trainingExpInfo>();
			foreach ( IDictionary tmpChara in (IList)chibiResultInfo["chara_exp_list"] )
			{
				TrainingMgr.trainingExpInfo tmpResultInfo = new TrainingMgr.trainingExpInfo();
				tmpResultInfo.userCharaID = Convert.ToInt32(tmpChara["id"]);
				tmpResultInfo.wasCharaLv = Convert.ToInt32(tmpChara["was_chara_lv"]);
				tmpResultInfo.wasCharaExp = Convert.ToInt32(tmpChara["was_exp"]);
				tmpResultInfo.wasNextCharaExp = Convert.ToInt32(tmpChara["was_next_exp"]);
				tmpResultInfo.newNextCharaExp = Convert.ToInt32(tmpChara["new_next_exp"]);
				tmpResultInfo.newCharaLv = Convert.ToInt32(tmpChara["new_chara_lv"]);
				tmpResultInfo.newCharaExp = Convert.ToInt32(tmpChara["new_exp"]);
				// Bond levels below 1 are raised to 1, so a server 0 reads as level 1.
				tmpResultInfo.wasBondsLv = Mathf.Max(1
				                                     , Convert.ToInt32(tmpChara["was_bonds_lv"]));
				tmpResultInfo.wasBondsExp = Convert.ToInt32(tmpChara["was_bonds_exp"]);
				tmpResultInfo.wasNextBondsExp = Convert.ToInt32(tmpChara["was_bonds_next_exp"]);
				tmpResultInfo.newBondsLv = Mathf.Max(1
				                                     , Convert.ToInt32(tmpChara["new_bonds_lv"]));
				tmpResultInfo.newBondsExp = Convert.ToInt32(tmpChara["new_bonds_exp"]);
				tmpResultInfo.newNextBondsExp = Convert.ToInt32(tmpChara["new_bonds_next_exp"]);
				
				expInfoList.Add(tmpResultInfo);
			}
			charaExpInfoList.Add(expInfoList);
			// After the round's characters are added, the list goes into infoListAll and a new
			// list is started, so each round keeps its own list.
			count++;
			
			//単発情報用のクラスを格納するリストに、送られたキャラクターの情報を格納するリストを格納
			infoListAll.Add(infoList);
			
			//再度そのリストを使うためにリストを初期化
			infoList = new List<TrainingMgr.CharaChibiInfo>();
		}


		// The parsed rounds and the raw event_list are passed to Loop; event_list may be null when
		// the response has no events.
		StartCoroutine( Loop( infoListAll , ballPointList , param["event_list"] as IList , riseList , actionResultType , charaExpInfoList ));
	}

	/// <summary>
	/// Plays all rounds of one run and then the server's events. Each round deducts AP client-side,
	/// rebuilds the chibi characters behind the scene banner, moves the ball along its path, raises
	/// the progress bar, updates EXP bars and waits for them; the loop stops early when AP runs
	/// short or progress reaches its maximum. Afterwards each event gets its own window, shown one
	/// at a time, and the scene is cleaned up and the UI unlocked.
	/// </summary>
	IEnumerator Loop(	List<List<TrainingMgr.CharaChibiInfo>>					infoList,
	                 List<List<TrainingDef.ActionData>>						ballPointList,
	                 IList													eventJson,
	                 Dictionary<ActionResultRiseType, List<int>>			riseList,
	                 List<int>												actionResultType,
					 List<List<TrainingMgr.trainingExpInfo>>				charaExpInfoList )
	{


		// Waits until openLoading has shown the loading circle; in manual mode this holds the run
		// until the gauge result display has finished.
		while (!mgr.circleLoadObj.activeSelf)
		{
			yield return 0;
		}

		//養成中
		phase = Phase.TRAINING_NOW;

		// Asset lists from any previous run are cleared; the bundles recorded here are unloaded at
		// the end of this coroutine.
		charaAssetList.Clear();
		charaStandAssetList.Clear();

		//養成に参加するキャラクターのアセットのダウンロード命令を出す
		foreach (int charaID in mgr.trainingTeam.memberIDList.Values)
		{
			// Slot id 0 means an empty slot.
			if (charaID == 0)
			{
				continue;
			}
			CharaData charaData = AppMgr.charaDataList[charaID];
			
			//控えキャラならスキップ
			if (charaData.position == BattleDef.CharaPos.SP || charaData.position == 0)
			{
				continue;
			}

			ASSET assetData = new ASSET();
			// Chibi atlas names use the master character id with three digits, so id 7 gives
			// "atlas_chara_chibi_007" and "AtlasCharaChibi_007".
			assetData.bundleName = "atlas_chara_chibi_" + charaData.masterCharaId.ToString("d3");
			assetData.name = "AtlasCharaChibi_" + charaData.masterCharaId.ToString("d3");

			AssetLoader.Instance.Download<UnityEngine.Object>(assetData.bundleName, assetData.name, null);
			charaAssetList.Add(assetData);
		}


		// Stand images for level-up and bond events are downloaded before the rounds start. The
		// coroutine then waits while any asset bundle download is in progress before hiding the
		// loading circle.
		if( eventJson != null )
			//イベントが処理されて来たならイベントに必要なアセットをあらかじめダウンロードしておく
		{
			ASSET assetData = new ASSET();
			
			foreach( IDictionary eventInfo in eventJson )
			{
				TrainingDef.TrainingEventType type = (TrainingDef.TrainingEventType)Convert.ToInt32( eventInfo["type"] );
				
				switch( type )
				{
					case TrainingDef.TrainingEventType.CHARA_LVUP:
						int userCharaID = Convert.ToInt32(eventInfo["user_chara_id"]);
						int masterCharaID = AppMgr.charaDataList[userCharaID].masterCharaId;

						//レベルアップの演出に必要なアセットをダウンロード
						//スタンド画像
						assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND , masterCharaID.ToString("d3"));
						charaStandAssetList.Add(assetData);

						AssetLoader.Instance.Download<UnityEngine.Object>(assetData.bundleName, assetData.name, null);
						break;
						
					case TrainingDef.TrainingEventType.BONDS_LVUP:
						//ボンドアップの演出に必要なアセットをダウンロード

						int userFirstCharaID = Convert.ToInt32(eventInfo["first_chara_id"]);
						
						assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, AppMgr.charaDataList[userFirstCharaID].masterCharaId.ToString("d3"));
						charaStandAssetList.Add(assetData);
						AssetLoader.Instance.Download<UnityEngine.Object>(assetData.bundleName, assetData.name, null);
						
						int userSecondCharaID = Convert.ToInt32(eventInfo["second_chara_id"]);
						assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, AppMgr.charaDataList[userSecondCharaID].masterCharaId.ToString("d3"));
						charaStandAssetList.Add(assetData);
						AssetLoader.Instance.Download<UnityEngine.Object>(assetData.bundleName, assetData.name, null);
						break;
				}
			}
		}
		
		//ダウンロード完了まで待つ
		yield return new WaitWhile( () => AssetBundleManager.isDownloading());
		
		//ロード中の練習がまわる丸を非表示に
		mgr.hideCircleLoading();

		//ショートボールの養成結果の回数だけループして戻す
		int count = 0;
		// One pass per round. count indexes the parallel lists from callBackResult, so all of them
		// must have at least as many entries as infoList.
		foreach ( List<TrainingMgr.CharaChibiInfo> info in infoList)
		{
			//パラメータがおかしかったら後処理して折り戻し
			if (AppMgr.userData.apNow - nowMenu.getCostAp() < 0)
			{
				// If AP cannot cover another round, event_list is dropped and the loop stops, so
				// no event windows are shown for this run.
				eventJson = null;
				break;
			}
			
			//APを減らしたときのアニメーションを呼び出す
			int useAP = nowMenu.getCostAp();
			// AP is deducted locally for each round; the bar animates from the old value (new
			// value plus cost) down to the new one.
			AppMgr.userData.apNow -= useAP;

			startBtnAPLabel.text = String.Format("AP {0}/{1}" , AppMgr.userData.apNow , AppMgr.userData.apMax);

			startBtnAPBar.valueUpdateStart(0, TrainingDef.PROGRESS_BAR_TIME,
			                               AppMgr.userData.apNow + nowMenu.getCostAp(),
			                               AppMgr.userData.apNow,
			                               AppMgr.userData.apMax);

			// レベル用経験値を増やしてプレデコ、トレーニング画面の左下のLVのバーを更新する処理
			AppMgr.userData.lvExpNow += riseList[ActionResultRiseType.RankExp][count];
			// Rank EXP is added to both the current-level and total counters before the header
			// refreshes.
			AppMgr.userData.totalExp += riseList[ActionResultRiseType.RankExp][count];

			mgr.header.updateStatus();

			foreach(CharacterIcon icon in mgr.teamCharaIconList.Values)
			{
				// All team icons lose their highlight, then only the icons of this round's
				// characters are lit again.
				icon.frameEffectEnable(false, "chara_icon_light");
			}

			foreach(TrainingMgr.CharaChibiInfo charaData in info)
			{
				foreach(CharacterIcon icon in mgr.teamCharaIconList.Values)
				{
					// Characters listed in the menu's EXP bonus list get the alternate highlight
					// name.
					if (charaData.charaID == icon.charaData.userCharaId)
					{
						string name = "chara_icon_light";
						if (nowMenu.charaExpBonusList != null && nowMenu.charaExpBonusList.ContainsKey(icon.charaData.masterCharaId))
						{
							name = "chara_icon_light_02";
						}
						icon.frameEffectEnable(true, name);
						break;
					}

				}
			}

			mgr.updateSpecialUPIcon(mgr.charaSelectWindow.GetAllIcon(), false);

			// if serve, Fix left hand ball.
			if(info[0].actionType == TrainingDef.TrainingCharaActionType.SERVE)
			{
				// For a serve whose first character is left-handed, this round's ball path is
				// replaced by a shifted copy.
				if(AppMgr.charaDataList[info[0].charaID].handType == Character.HandType.LEFT)
				{
					ballPointList[count] = handTypeBallCorrection(ballPointList[count]);
				}
			}

			// The banner must fully cover the court before the characters are rebuilt, so the swap
			// is not visible.
			scrollFade.fadeIn();
			
			//シーン変更用の横断幕が降りるのを待つ
			while (scrollFade.isInTweenEnable())
			{
				yield return 0;
			}
			
			// The ball is hidden while the characters are rebuilt and shown again at the start of
			// its path.
			ballSprite.gameObject.SetActive(false);
			
			//キャラクターを生成
			createNewCharacter(info);

			setCharacterInfo(info);

			// Characters are created and given sprites while hidden, then the banner lifts before
			// they start playing.
			scrollFade.fadeOut();
			
			//シーン変更用の横断幕がなくなるのを待つ
			while (scrollFade.isOutTweenEnable())
			{
				yield return 0;
			}

			//作成したキャラクターを指定したデータを元に動かす
			playCharacter(info);
			
			//ボールの画像を設定
			ballSprite.spriteName = BALL_IMG_NAME + AppMgr.ballID.ToString("00");
			
			// The ball is placed at the first point of its path and the coroutine waits until
			// ballMove has reached the last point.
			ballSprite.gameObject.SetActive(true);

			//ボールの最初の座標に動かす
			ballSprite.transform.localPosition = ballPointList[count][0].position;
			
			//養成中にボールが跳ねるのに合わせて、SE、エフェクトを出現させる処理
			yield return StartCoroutine( ballMove( ballPointList[count] , this.transform , ballEffectTween , ballSprite) );


			int wasvalue = nowMenu.progressNow;
			// Progress grows by this round's value and the bar animates from the old to the new
			// value; for example 40 plus a rise of 15 with a maximum of 100 moves the bar from 40
			// to 55.
			nowMenu.progressNow	+= 	riseList[ActionResultRiseType.TrainingProgress][count];

			progressUpdateBar.valueUpdateStart(0, TrainingDef.PROGRESS_BAR_TIME, wasvalue, nowMenu.progressNow, nowMenu.progressMax);
			
			//養成結果のエフェクトを出現させる
			GameObject resultEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Prefab/Training/" + TrainingDef.ACTION_RESULT_EFFECT_NAME[actionResultType[count]]));
			resultEffect.transform.parent = this.gameObject.transform;
			resultEffect.transform.localScale = Vector3.one;
			resultEffect.transform.localPosition = Vector3.zero;
			
			UITweener	effectTween = Utility.getLongTimeTween(resultEffect.transform);
			
			// The effect is destroyed after its longest tween ends, and the coroutine then waits
			// the same time.
			UnityEngine.Object.Destroy(resultEffect , effectTween.delay + effectTween.duration);

			mgr.objSound.PlaySE(SurfDef.SE.MEMBER_CHANGE, true);

			for (int i = 0; i < trainingCharaList.Count; i++)
			{
				// Each character's balloon shows the round's result, with the result id cast to
				// the touch result type.
				trainingCharaList[i].setBalloonSprite((BattleDef.TOUCH_ACTION_RESULT)actionResultType[count]);
			}
			
			//キャラクターが指定したアニメーションを終了した後の処理
			yield return new WaitForSeconds(effectTween.delay + effectTween.duration);

			// charaExp&bondsEXP&PointUpdate
			CharacterExpUpdate(charaExpInfoList[count]);

			// Update rank status experienceValue.
			mgr.header.updateLvBar();

			// バー演出処理中待ち(注意：ループ開始後の演出直後にも「終了してない中処理中」と判定される時間があるため、あえて減らして処理している)
			for (int i = 0; i < trainingCharaList.Count; i++)
			{
				yield return 0;
				if ( trainingCharaList[i].isBarUpdateNowChara
				  || trainingCharaList[i].isBarUpdateNowBonds)
				{
					i--;
				}
			}

			// A short pause after the bars finish, then every character's bar is hidden.
			yield return new WaitForSeconds(TrainingDef.BAR_UPDATE_INTER);
			
			foreach (TrainingChara chara in trainingCharaList)
			{
				chara.waitBarHide();
			}


			//ループ回数を足す
			count++;

			// Once progress reaches its maximum, the remaining rounds are skipped.
			if (nowMenu.progressNow >= nowMenu.progressMax)
			{
				break;
			}
		}
		
		// The manager records the new progress; its return value tells the completion window
		// whether another training is now unlocked.
		bool isNextRelease = mgr.updateTrainingInfoProgress(nowMenu.progressNow);
		
		mgr.sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
		
		// Header and release button are unlocked again before the event windows appear.
		mgr.header.collideEnableAll(false,true);
		mgr.charaSelectWindow.setReleaseBtnEnable(true);


		if (mgr.feverBtn != null)
		{
			mgr.setFeverBtnEnabled(true);
		}



		foreach(CharacterIcon icon in mgr.teamCharaIconList.Values)
		{
			icon.frameEffectEnable(false, "chara_icon_light");
		}



		// When true, the screen does not fade back to character select; instead the manager's back
		// action is called after the events.
		bool isCourtOut = false;

		// イベントトレーニングのポイント処理を呼び出す。
		yield return StartCoroutine(createEventTrainingResult());
		// The event point result may request a story, which also ends the screen this way.
		isCourtOut = EventTrainingBattleResult.storyPlayFlag;


		// 送られて来たイベント関係のデータが存在したら
		// a number of processing for the subsequent events.

		if( eventJson != null )
		{
			// Events are shown one after another, and each waits until its window is dismissed.
			phase = Phase.EVENT;
			eventWindow = null;
			
			// closeEventWindow counts down from this number; the last close shuts the window and
			// clears eventWindow.
			eventCount = eventJson.Count;
			
			eventWindowParent.SetActive(true);
			
			mgr.ixheaderEdit(true);
			mgr.ixfooterEdit(true);
			
			// The voice window, level-up flag and reward memory data are declared outside the
			// event loop, so they carry over between events of this run.
			VoiceReleaseWindow	VoiceWindow	=	null;
			bool bCharaLevelUp = false;
			MemoryData rewardMemorydata = new MemoryData();
			foreach( IDictionary eventInfo in eventJson )
			{
				TrainingDef.TrainingEventType type = (TrainingDef.TrainingEventType)Convert.ToInt32( eventInfo["type"] );
				
				switch( type )
				{
					case TrainingDef.TrainingEventType.CHARA_LVUP:
						// Once set, this stays true for every later event in this run, so the
						// tutorial check below runs after each of them.
						bCharaLevelUp = true;
						
						Character.Status wasStatus = new Character.Status();
						Character.Status newStatus = new Character.Status();
						
						int userCharaID = Convert.ToInt32(eventInfo["user_chara_id"]);
						int masterCharaID = AppMgr.charaDataList[userCharaID].masterCharaId;
						string charaName = AppMgr.charaDataList[userCharaID].familyName;
						
						// レベルアップ前後のステータスの取得を行う
						wasStatus.lv = Convert.ToInt32(eventInfo["was_lv"]);
						wasStatus.power = Convert.ToInt32(eventInfo["was_pow"]);
						wasStatus.speed = Convert.ToInt32(eventInfo["was_spd"]);
						wasStatus.technique = Convert.ToInt32(eventInfo["was_tec"]);
						wasStatus.brain = Convert.ToInt32(eventInfo["was_brn"]);
						wasStatus.staminaMax = Convert.ToInt32(eventInfo["was_stm"]);
						wasStatus.jump = Convert.ToInt32(eventInfo["was_jmp"]);
						
						newStatus.lv = Convert.ToInt32(eventInfo["new_lv"]);
						newStatus.power = Convert.ToInt32(eventInfo["new_pow"]);
						newStatus.speed = Convert.ToInt32(eventInfo["new_spd"]);
						newStatus.technique = Convert.ToInt32(eventInfo["new_tec"]);
						newStatus.brain = Convert.ToInt32(eventInfo["new_brn"]);
						newStatus.staminaMax = Convert.ToInt32(eventInfo["new_stm"]);
						newStatus.jump = Convert.ToInt32(eventInfo["new_jmp"]);
						
						// 前に開いているウィンドウがあったら消す処理
						if (eventWindow != null && eventWindow != charaLvUpWindow)
						{
							// A different window that is still open is closed first; if the same
							// window type comes again, it is reused without closing.
							eventWindow.closeWindow();
						}
						
						// 新しいウィンドウにレベルアップ時の表示の設定をする処理
						eventWindow = charaLvUpWindow;
						
						eventWindow.gameObject.SetActive(true);
						
						charaLvUpWindow.setInfo(mgr,masterCharaID,charaName, wasStatus , newStatus, AppMgr.charaDataList[userCharaID].firstStatus);

						// キャラのステータスを取得して総合力を更新
						BattleDef.StandCharaPosType	stand = BattleDef.StandCharaPosType.MAX;

						// Finds the team icon for the levelled character; MAX means the character
						// has no icon in this team.
						foreach (KeyValuePair<BattleDef.StandCharaPosType, CharacterIcon> icon in mgr.teamCharaIconList)
						{
							if (icon.Value.charaData.userCharaId == userCharaID)
							{
								stand = icon.Key;
								break;
							}
						}

						if (stand != BattleDef.StandCharaPosType.MAX)
						{
							// キャラクターのステータスを格納
							mgr.teamCharaIconList[stand].charaData.statusCharacter = newStatus;
							
							// The displayed total is the new character status plus the memory
							// status at factor 1.0, with EXP and max EXP kept from the previous
							// total.
							Character.Status 	dispStatus = new Character.Status();
							
							// スキルも総合力としてプラスして格納
							dispStatus = newStatus;
							dispStatus.addStatus(mgr.teamCharaIconList[stand].charaData.statusMemory, 1.0f);
							dispStatus.exp = mgr.teamCharaIconList[stand].charaData.totalStatus.exp;
							dispStatus.expMax = mgr.teamCharaIconList[stand].charaData.totalStatus.expMax;
							
							// キャラクターの総合力を格納
							mgr.teamCharaIconList[stand].charaData.totalStatus = dispStatus;
							mgr.teamCharaIconList[stand].updateView();
						}
						
						// The global character data gets the new status even when the character
						// has no team icon.
						AppMgr.charaDataList[userCharaID].statusCharacter = newStatus;
						
						// ウィンドウを開く
						eventWindow.openWindow();
						

						// ボイス開放レベルか ※SPにはボイスなし
						if( AppMgr.charaDataList[userCharaID].position != BattleDef.CharaPos.SP )
						{
							// A voice window is prepared only when the new level equals one of the
							// voice release levels; it starts hidden and is shown after the
							// level-up window is dismissed.
							foreach(int level in AppMgr.voiceReleaseLevel)
							{
								if( newStatus.lv == level )
								{
									VoiceWindow = VoiceReleaseWindow.Create( this.transform , masterCharaID , charaName , newStatus.lv );
									VoiceWindow.Hide();
									break;
								}
							}
						}
						break;
						
					case TrainingDef.TrainingEventType.BONDS_LVUP:
						int wasLv = Convert.ToInt32(eventInfo["was_lv"]);
						int newLv = Convert.ToInt32(eventInfo["new_lv"]);
						
						int userFirstCharaID = Convert.ToInt32(eventInfo["first_chara_id"]);
						int userSecondCharaID = Convert.ToInt32(eventInfo["second_chara_id"]);
						
						Skill newSkillNameFirst = null;
						Skill newSkillNameSecond = null;
						
						// Get new skill.
						if (eventInfo["new_skill_data"] != null)
						{
							// Each new bond skill is stored on the character who owns it, under
							// the partner's id.
							foreach (IDictionary skillJson in (IList)eventInfo["new_skill_data"])
							{
								Skill newSkill = new Skill();
								
								newSkill.id				= Convert.ToInt32(skillJson["bond_skill_id"]);
								newSkill.skillName		= (string)skillJson["skill_name"];
								newSkill.skillExplnatory= (string)skillJson["skill_content"];
								newSkill.skillType		= (Skill.SkillType)Convert.ToInt32(skillJson["skill_type"]);
								newSkill.actionType		= (BattleDef.ActionType)Convert.ToInt32(skillJson["action_type"]);
								newSkill.careStamina			= Convert.ToInt32(skillJson["stm_care"]);
								newSkill.addStatus.power		= Convert.ToInt32(skillJson["pow"]);
								newSkill.addStatus.speed		= Convert.ToInt32(skillJson["spd"]);
								newSkill.addStatus.technique	= Convert.ToInt32(skillJson["tec"]);
								newSkill.addStatus.brain		= Convert.ToInt32(skillJson["brn"]);
								newSkill.addStatus.staminaMax	= Convert.ToInt32(skillJson["stm"]);
								newSkill.addStatus.jump			= Convert.ToInt32(skillJson["jmp"]);
								newSkill.upTension				= Convert.ToInt32(skillJson["tension_up"]);
								newSkill.isPercent				= Convert.ToBoolean(skillJson["percentage_flag"]);
								newSkill.lv						= Convert.ToInt32(skillJson["skil_lv"]);
								
								int skillCharaID				= Convert.ToInt32(skillJson["user_chara_id"]);
								int partnerCharaID				= Convert.ToInt32(skillJson["partner_chara_id"]);
								
								// ボンドスキルを格納
								if(	AppMgr.charaDataList[skillCharaID].BondDataList.ContainsKey(partnerCharaID) == false )
								{
									// A missing bond entry for this partner is created before the
									// skill is stored.
									BondData bond = new BondData();
									AppMgr.charaDataList[skillCharaID].BondDataList.Add(partnerCharaID, bond);
								}
								
								AppMgr.charaDataList[skillCharaID].BondDataList[partnerCharaID].partnerId = partnerCharaID;
								AppMgr.charaDataList[skillCharaID].BondDataList[partnerCharaID].bondSkill = newSkill;
								
								// A skill owned by the first character goes to the first slot of
								// the window and one owned by the second goes to the second; any
								// other owner is stored but not shown.
								if( skillCharaID == userFirstCharaID )
								{
									newSkillNameFirst = newSkill;
								}
								else if( skillCharaID == userSecondCharaID )
								{
									newSkillNameSecond = newSkill;
								}
							}
						}
						
						// 前に開いているウィンドウがあったら消す処理
						if (eventWindow != null && eventWindow != bondsLvUpWindow)
						{
							eventWindow.closeWindow();
						}
						
						// 新しいウィンドウにレベルアップ時の表示の設定をする処理
						eventWindow = bondsLvUpWindow;
						
						eventWindow.gameObject.SetActive(true);
						bondsLvUpWindow.setInfo(mgr,wasLv,newLv,userFirstCharaID,userSecondCharaID,
						                        newSkillNameFirst , newSkillNameSecond);
						
						eventWindow.openWindow();
						break;
						
						
					case TrainingDef.TrainingEventType.RANK_UP:
						int wasRankLv = Convert.ToInt32(eventInfo["was_lv"]);
						int newRankLv = Convert.ToInt32(eventInfo["new_lv"]);
						
						int wasAP= Convert.ToInt32(eventInfo["was_ap"]);
						int newAP= Convert.ToInt32(eventInfo["new_ap"]);
						int newMaxAP= Convert.ToInt32(eventInfo["new_max_ap"]);
						
						int newSupportCount = Convert.ToInt32(eventInfo["new_support_now"]);
						int wasSupportCount = Convert.ToInt32(eventInfo["was_support_now"]);

						int wasFriend= Convert.ToInt32(eventInfo["was_friend"]);
						int newFriend= Convert.ToInt32(eventInfo["new_friend"]);
						
						// A rank up replaces rank, AP, max AP, level EXP and support unlock count
						// with the server's values, then refreshes the header.
						AppMgr.userData.rank = newRankLv;

						AppMgr.userData.apNow = newAP;
						AppMgr.userData.apMax = newMaxAP;

						AppMgr.userData.lvExpNow = Convert.ToInt32(eventInfo["new_exp"]);
						AppMgr.userData.lvExpMax = Convert.ToInt32(eventInfo["new_max_exp"]);

						mgr.header.updateLvBar();

						AppMgr.userData.supportUnLockCount = newSupportCount;
						
						mgr.header.updateStatus();
						
						// 前に開いているウィンドウがあったら消す処理
						if (eventWindow != null && eventWindow != playerLvUpWindow)
						{
							eventWindow.closeWindow();
						}
						
						// 新しいウィンドウにレベルアップ時の表示の設定をする処理
						eventWindow = playerLvUpWindow;
						
						eventWindow.gameObject.SetActive(true);
						// The window is given the previous AP minus this menu's cost as its
						// "before" value.
						playerLvUpWindow.setInfo(wasRankLv, newRankLv, wasAP - nowMenu.getCostAp(), newAP, wasSupportCount, newSupportCount, wasFriend, newFriend);
						
						eventWindow.openWindow();
						break;
						
						//実績Pop
					case TrainingDef.TrainingEventType.PROGRESS_COMPLETE:
						// Defaults come from the current menu; they are replaced by the event's
						// values below when an event is selected.
						int rewardID = nowMenu.rewardItemID;
						int rewardValue = 0;
						TrainingDef.RewardType rewardType = nowMenu.rewardType;
						string rewardName = nowMenu.rewardName;

						// 前に開いているウィンドウがあったら消す処理
						if (eventWindow != null && eventWindow != progressCompWindow)
						{
							eventWindow.closeWindow();
						}
						
						// 新しいウィンドウにレベルアップ時の表示の設定をする処理
						eventWindow = progressCompWindow;
						eventWindow.gameObject.SetActive(true);
						
						if(AppMgr.nowSelectedEventId == 0)
						{
							// In normal training (event id 0) the window names the next training,
							// looked up at trainingID + 1 in the current area's list.
							progressCompWindow.setInfo(rewardID,nowMenu.rewardValue,
							                           TrainingDef.AchievementType.NORMA_CLEAR,
							                           AppMgr.trainingDataList[mgr.nowAreaID].trainingList[nowMenu.trainingID+1].trainingName,
							                           isNextRelease,true,rewardType,rewardName,nowMenu.rewardMemoryData);
						}
						else
						{
							// In event training the reward comes from the event data, and the
							// window's button text is set for moving to the next training.
							rewardID = Convert.ToInt32(eventInfo["reward_item_id"]);
							rewardValue = Convert.ToInt32(eventInfo["reward_num"]);
							rewardName = (string)eventInfo["reward_name"];
							rewardType = (TrainingDef.RewardType)Convert.ToInt32(eventInfo["reward_type"]);

							if (eventInfo["memory_reward_data"] != null)
							{
								IDictionary rewardMemoryJsonData = (IDictionary)eventInfo["memory_reward_data"];
								rewardMemorydata.setRewardJsonData(rewardMemoryJsonData);
							}
							progressCompWindow.SetPopUpBtnText("次の練習へ");
							progressCompWindow.setInfo(rewardID, rewardValue, TrainingDef.AchievementType.NORMA_CLEAR,
							                           nowMenu.trainingName,
							                           false,true, rewardType, rewardName, rewardMemorydata);
						}

						eventWindow.openWindow();

						// Completing progress always leaves the screen through the back action
						// instead of the fade.
						isCourtOut = true;
						break;

					case TrainingDef.TrainingEventType.EVENT_REWARD:
						// A memory reward replaces the reward name with the memory's name.
						rewardID = Convert.ToInt32(eventInfo["reward_item_id"]);
						rewardValue = Convert.ToInt32(eventInfo["reward_num"]);
						rewardName = (string)eventInfo["reward_name"];
						rewardType = (TrainingDef.RewardType)Convert.ToInt32(eventInfo["reward_type"]);

						if (eventInfo["memory_reward_data"] != null)
						{
							IDictionary rewardMemoryJsonData = (IDictionary)eventInfo["memory_reward_data"];
							rewardMemorydata.setRewardJsonData(rewardMemoryJsonData);

							rewardName = rewardMemorydata.memoryName;
						}

						// 前に開いているウィンドウがあったら消す処理
						if (eventWindow != null && eventWindow != progressCompWindow)
						{
							eventWindow.closeWindow();
						}
						
						// 新しいウィンドウにレベルアップ時の表示の設定をする処理
						eventWindow = progressCompWindow;
						eventWindow.gameObject.SetActive(true);

						TrainingDef.AchievementType popUPType = TrainingDef.AchievementType.EVENT_CLEAR_POPUP;
						// An event id of 0 uses the EVENT_CLEAR window type; any other id uses the
						// pop-up type.
						if (Convert.ToInt32(eventInfo["id"]) == 0 )
						{
							popUPType = TrainingDef.AchievementType.EVENT_CLEAR;
						}

						progressCompWindow.setInfo(rewardID, rewardValue, popUPType, nowMenu.trainingName, false, true, rewardType, rewardName, rewardMemorydata);
						
						progressCompWindow.SetPopUpBtnText("閉じる");
						progressCompWindow.SetPopUpNameText("報酬を獲得しました");
						
						progressCompWindow.openWindow();
						// The banner is set after the window opens, using the raw event data.
						progressCompWindow.getEventPopUp().setBanner(0, eventInfo);
						break;

					case TrainingDef.TrainingEventType.ITEM_DROP:
						// Item drops read the reward id and name from keys different from the
						// other reward events.
						rewardID = Convert.ToInt32(eventInfo["reward_id"]);
						rewardValue = Convert.ToInt32(eventInfo["reward_num"]);
						rewardName = (string)eventInfo["item_name"];
						rewardType = (TrainingDef.RewardType)Convert.ToInt32(eventInfo["reward_type"]);

						if (eventInfo["memory_reward_data"] != null)
						{
							IDictionary rewardMemoryJsonData = (IDictionary)eventInfo["memory_reward_data"];
							rewardMemorydata.setRewardJsonData(rewardMemoryJsonData);

							rewardName = rewardMemorydata.memoryName;
						}

						// 前に開いているウィンドウがあったら消す処理
						if (eventWindow != null && eventWindow != progressCompWindow)
						{
							eventWindow.closeWindow();
						}
						
						// 新しいウィンドウにレベルアップ時の表示の設定をする処理
						eventWindow = progressCompWindow;
						eventWindow.gameObject.SetActive(true);

						popUPType = TrainingDef.AchievementType.EVENT_CLEAR;

						progressCompWindow.setInfo(rewardID, rewardValue, popUPType, nowMenu.trainingName, false, true, rewardType, rewardName, rewardMemorydata);
						
						progressCompWindow.SetPopUpBtnText("閉じる");
						progressCompWindow.SetPopUpNameText("報酬を獲得しました");
						
						progressCompWindow.openWindow();
						break;
				}
				
				//クライアントで表示されているウィンドウが開いていたら待つ
				while (eventWindow != null && eventWindow.isOpen)
				{
					// The loop advances only when closeEventWindow clears isOpen or closes the
					// window.
					yield return 0;
				}
				// A voice window prepared by this event is shown after the event window is
				// dismissed, and the loop waits until it is hidden.
				if (VoiceWindow != null)
				{
					if (eventWindow != null)
					{
						eventWindow.closeWindow();
					}
					VoiceWindow.Show();
				}
				
				while (VoiceWindow != null && VoiceWindow.isShow)
				{
					yield return 0;
				}
				bool bTutorialPlay = false;
				// The character-list sub-tutorial is played at most when TutorialMgr allows it;
				// the loop waits until its completion callback clears the flag.
				if (bCharaLevelUp && TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.CHARACTERLIST))
				{
					if (eventWindow != null)
					{
						eventWindow.closeWindow();
					}
					bTutorialPlay = true;

					SubTutorial.Play(TutorialDef.SERIF_CAT.CHARA_LEVEL_UP, AppMgr.getSceneBaseManager(), 20, ()=>
					{
						bTutorialPlay = false;
					});
				}
				while(bTutorialPlay)
				{
					yield return 0;
				}
					
				// The voice window is cleared so it is not shown again for the next event.
				VoiceWindow	=	null;
			}
		}
		// ウィンドウサイズの初期化
		charaLvUpWindow.transform.localScale					= Vector3.zero;
		// All event windows are shrunk to zero scale so none is visible when the parent is next
		// shown.
		bondsLvUpWindow.transform.localScale					= Vector3.zero;
		playerLvUpWindow.transform.localScale					= Vector3.zero;
		progressCompWindow.transform.localScale					= Vector3.zero;
		
		eventWindowParent.SetActive(false);
		
		mgr.ixheaderEdit(false);
		mgr.ixfooterEdit(false);

		// The start button can be used again from here, although it is only shown at the end of
		// the coroutine.
		isTrainingNow = false;

		// Without a court-out, the banner covers the court while the characters are destroyed and
		// the ball hidden, then lifts; with a court-out, the manager's back action is called
		// instead.
		trainingBtnBlockCollideObj.SetActive(false);

		if (!isCourtOut)
		{
			//シーンが変わるのを待つ
			scrollFade.fadeIn();
			
			//シーン変更用の横断幕が降りるのを待つ
			while (scrollFade.isInTweenEnable())
			{
				yield return 0;
			}

			if (trainingCharaList.Count > 0)
			{
				foreach (TrainingChara trainingChara in trainingCharaList)
				{
					// Characters are destroyed one per frame.
					GameObject.Destroy(trainingChara.gameObject);
					yield return new WaitForEndOfFrame();
				}
				
				trainingCharaList.Clear();
			}

			ballSprite.gameObject.SetActive(false);
			
			yield return new WaitForEndOfFrame();
			scrollFade.fadeOut();
			
			//シーン変更用の横断幕がなくなるのを待つ
			while (scrollFade.isOutTweenEnable())
			{
				yield return 0;
			}
		}
		else
		{
			//ストーリー再生呼び出し
			mgr.tapBackBtn();
		}

		//キャラアセットアンロード処理
		foreach (ASSET charaAssetData in charaAssetList)
		{
			// Unloads the chibi atlases downloaded for this run.
			AssetBundleManager.UnloadAssetBundle(charaAssetData.bundleName);
		}
		charaAssetList.Clear();


		//ウィンドウBG解除処理
		if (charaLvUpWindow != null)
		{
			// Window background textures are released after each run, as are the stand image
			// bundles below.
			charaLvUpWindow.releaseTexture();
		}

		//ウィンドウBG解除処理
		if (bondsLvUpWindow != null)
		{
			bondsLvUpWindow.releaseTexture();
		}

		//キャラクターのスタンド絵のアセットアンロード
		foreach(ASSET charaAssetData in charaStandAssetList)
		{
			AssetBundleManager.UnloadAssetBundle(charaAssetData.bundleName);
		}

		// Frees assets that are no longer referenced after the bundles are unloaded.
		UnityEngine.Resources.UnloadUnusedAssets();
		yield return new WaitForEndOfFrame();


		//終了
		phase = Phase.END;
		
		// Start button and explanation text return only after all cleanup is done.
		startBtn.gameObject.SetActive(true);
		explanatoryObj.SetActive(true);

		initExpLabelStatus();

		isAction = false;

		// Restores the frame rate raised in tapStart.
		Application.targetFrameRate = 30;

		yield return 0;
	}

	/// <summary>
	/// Balls the move.
	/// </summary>
	/// <returns>The move.</returns>
	/// <param name="ballPoint">Ball point.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="ballEffectTween">Ball effect tween.</param>
	/// <param name="ballSprite">Ball sprite.</param>
	public static IEnumerator ballMove( List<TrainingDef.ActionData> ballPoint , Transform parent , TweenAlpha ballEffectTween , UISprite ballSprite )
	{
		// Moves the ball through each point of a path in turn, on a parabola from its current
		// position to the point. It is static and uses only its arguments and the scene manager's
		// sound.
		SceneMgr mgr = AppMgr.getSceneBaseManager();

		foreach( TrainingDef.ActionData pos in ballPoint )
		{
			//エフェクトが出現するフラグが有効になっていたらエフェクトを出現させる処理
			if( pos.isImpactEffect == true )
			{
				// An impact point spawns a copy of the effect tween at the ball's current
				// position, which is destroyed when the tween ends.
				TweenAlpha	impact = UnityEngine.Object.Instantiate(ballEffectTween);
				
				impact.transform.parent = parent;
				impact.transform.localScale = Vector3.one;
				impact.transform.localPosition = ballSprite.transform.localPosition;
				impact.ResetToBeginning();
				impact.PlayForward();
				
				UnityEngine.Object.Destroy(impact.gameObject , impact.delay + impact.duration);
			}
			
			//SEリストが用意してあったらループして戻りながら出現させる処理
			if( pos.selist != null )
			{
				foreach( TrainingDef.SEData data in pos.selist )
				{
					// Each listed sound effect is scheduled with its own delay.
					mgr.objSound.DelayPlaySE(data.se, data.fDelay);
				}
			}
			
			//ボールのデプスを変更する処理
			ballSprite.depth = pos.depth;

			//お互いにTweenを実行するのにかかる時間、ボールのポジションを取得
			float moveTime = 0;
			float gravity = 9.8f;
			
			// Both the target time and the per-frame step are scaled by BALL_MOVE_COEFFICIENT, so
			// each segment lasts about pos.time seconds of real time.
			float interTime = pos.time * TrainingDef.BALL_MOVE_COEFFICIENT;
			
			Vector2 tmpPreviousPos = ballSprite.transform.localPosition;
			Vector2 tmpVec;
			
			Vector2	interVec = pos.position - tmpPreviousPos;
			
			Vector2 vecZero;

			// Horizontal speed is constant: distance over time.
			vecZero.x = interVec.x / interTime;

			// Initial vertical speed is chosen so the arc ends at the target height at interTime.
			// Example: dy = 0 and interTime = 1 give vy = 4.9, so at t = 0.5 the height is 2.45 -
			// 1.225 = 1.225 and at t = 1 it is 0.
			vecZero.y = (interVec.y + gravity * interTime * interTime / 2) / interTime;
				
			while (moveTime < interTime)
			{
				// The ball spins by pos.rotate degrees every frame, so the total spin depends on
				// the frame count.
				ballSprite.transform.localRotation = Quaternion.Euler(new Vector3(0,0,ballSprite.transform.localRotation.eulerAngles.z + (pos.rotate)));
				
				tmpVec.x = vecZero.x * moveTime;
				tmpVec.y = vecZero.y * moveTime - ((moveTime * moveTime) * gravity / 2);
				
                ballSprite.transform.localPosition = tmpVec + tmpPreviousPos;
				
				// When interTime is 0 the loop body never runs, and the ball is placed on the
				// target point directly after it.
				moveTime += TrainingDef.BALL_MOVE_COEFFICIENT*Time.deltaTime;

				yield return 0;
			}

			//ループの外でポジションを補正 位置が偏るのを防ぐため
			ballSprite.transform.localPosition = pos.position;
		}
		yield return 0;
	}

	/// <summary>
	/// Creates the new character.
	/// </summary>
	public void	createNewCharacter(List<TrainingMgr.CharaChibiInfo>	charaInfo)
	{
		//生成したキャラクターがリストに格納されていたら削除する
		if (trainingCharaList.Count > 0)
		{
			// Any characters from the previous round are destroyed before new ones are made, so
			// trainingCharaList only holds the current round.
			foreach (TrainingChara trainingChara in trainingCharaList)
			{
				GameObject.Destroy(trainingChara.gameObject);
			}
			
			trainingCharaList.Clear();
		}

		foreach (TrainingMgr.CharaChibiInfo chibiInfo in charaInfo)
		{
			//養成用キャラオブジェクトの生成
			TrainingChara tmpTrainingChara = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<TrainingChara>("Prefab/Training/TrainingCharacter"));
			tmpTrainingChara.transform.parent = this.gameObject.transform;
			// Each character is placed at its template position under this object.
			tmpTrainingChara.transform.localPosition = chibiInfo.position;
			tmpTrainingChara.transform.localScale		= Vector3.one;

			//キャラクターに指定するANIMATORを取得する処理
			string tmpAnimatorName = "0" + ((int)chibiInfo.actionType).ToString() + "_" + ((int)chibiInfo.direction).ToString();

			// The animator name joins the action type and direction with a leading "0", so action
			// type 2 facing direction 1 gives "02_1".
			tmpTrainingChara.createCharacter(tmpAnimatorName, chibiInfo.charaID);

			//後ろ向きならデプスを下げる処理
			if (chibiInfo.direction == TrainingDef.CharacterDirection.BACK)
			{
				// Back-facing characters get a fixed lower sprite depth.
				tmpTrainingChara.setSpriteDepth(TrainingDef.BACK_CHARA_DEPTH);
			}

			//バーの位置を調整する処理
			int charaDirection = (int)chibiInfo.direction;
			if (chibiInfo.actionType == TrainingDef.TrainingCharaActionType.SERVE)
			{
				// Serves use bar position index 3 whatever the direction.
				charaDirection = 3;
			}
			tmpTrainingChara.setBarPos(TrainingDef.CHARA_BAR_POS[charaDirection]);

			//使い終わったので配列の最後の部分に格納
			trainingCharaList.Add(tmpTrainingChara);
		}
	}

	/// <summary>
	/// キャラクターのスプライトを設定する処理
	/// </summary>
	public void	setCharacterInfo(List<TrainingMgr.CharaChibiInfo>	charaInfo)
	{
		int count = 0;
		
		//生成されたキャラクターにスプライトを設定する
		foreach (TrainingChara trainingChara in trainingCharaList)
		{
			// Relies on trainingCharaList being in the same order as charaInfo, as
			// createNewCharacter builds it.
			trainingChara.setCharaSprite(charaInfo[count].charaID);
			count++;
		}
	}

	/// <summary>
	/// Plaies the character.
	/// </summary>
	public void	playCharacter(List<TrainingMgr.CharaChibiInfo>	charaInfo)
	{
		int count = 0;
		
		//生成されたキャラクターを指定した遅延で再生する
		foreach (TrainingChara trainingChara in trainingCharaList)
		{
			// Starts each character's animation after its template delay, matched by list order.
			trainingChara.play(charaInfo[count].delay);

			count++;
		}
	}

	public		List<TrainingDef.ActionData>	handTypeBallCorrection(List<TrainingDef.ActionData>  actionDataList)
	{
		// Returns a new list in which every point flagged for left-hand correction has its x moved
		// by ACTION_BALL_LEFT_HAND_POS; other points are kept as they are.
		List<TrainingDef.ActionData>		newActionData = new List<TrainingDef.ActionData>(actionDataList);

		int	count = 0;
		foreach(var data in actionDataList)
		{
			if(data.isLeftHandCorrection == true)
			{
				TrainingDef.ActionData replaceData = data;
				
				replaceData.position.x += TrainingDef.ACTION_BALL_LEFT_HAND_POS;
				
				newActionData[count] = replaceData;
			}
			count++;
		}

		return newActionData;
	}

	public void	CharacterExpUpdate(	List<TrainingMgr.trainingExpInfo>	charaExpInfoList )
	{
		// Applies one round's EXP results to the chibi bars and team icons, and records which
		// characters gained bond EXP or a bond level.
		List<int>	bondCharaIdList		= new List<int>();
		TrainingMgr.trainingExpInfo tmpBondInfo = new TrainingMgr.trainingExpInfo();
		

		foreach(TrainingMgr.trainingExpInfo tmpExpInfo in charaExpInfoList)
		{
			// ボンドを上げるべきキャラのみ渡される。もし経験値獲得していなかったら格納されないらしいので最後に格納されていたキャラをボンド対象とする
			if(tmpExpInfo.newBondsExp > 0 || tmpExpInfo.wasBondsLv < tmpExpInfo.newBondsLv)
			{
				// Each qualifying character is added to bondCharaIdList, and tmpBondInfo ends as
				// the last one found; its values are written to the bond record below.
				tmpBondInfo = tmpExpInfo;
				bondCharaIdList.Add(tmpExpInfo.userCharaID);
			}
			
			// ショートボールのキャラのバー更新
			foreach ( TrainingChara trainChara in trainingCharaList )
			{
				if (trainChara.characterID == tmpExpInfo.userCharaID)
				{
					// Only the first chibi with a matching id has its bar updated.
					trainChara.updateProgressBar(tmpExpInfo);
					break;
				}
			}

			foreach ( CharacterIcon teamIconList in mgr.teamCharaIconList.Values )
			{
				if (teamIconList.charaData.userCharaId == tmpExpInfo.userCharaID)
				{
					// levelBar表示をオンにしてGain表示
					teamIconList.progressLVBar.gameObject.SetActive(true);
					// LV・経験値・次のlv
					teamIconList.charaData.totalStatus.lv		= tmpExpInfo.newCharaLv;
					teamIconList.charaData.totalStatus.exp		= tmpExpInfo.newCharaExp;
					// The team icon's totals are replaced by the new level and EXP; the bar value
					// is new EXP over EXP needed, e.g. 30 of 120 gives 0.25.
					teamIconList.charaData.totalStatus.expMin	= 0;
					teamIconList.charaData.totalStatus.expMax	= tmpExpInfo.newNextCharaExp;
					
					// 現在値バー設定
					teamIconList.progressLVBar.setValue(((float)tmpExpInfo.newCharaExp)/((float)tmpExpInfo.newNextCharaExp));
					
					// ボンド値の格納
					if (tmpExpInfo.wasBondsExp != tmpExpInfo.newBondsExp || tmpExpInfo.wasBondsLv != tmpExpInfo.newBondsLv)
					{
						// The bond bar is updated only when bond EXP or bond level changed.
						teamIconList.setBondsBar(tmpExpInfo);
					}
					teamIconList.updateView();
					break;
				}
			}
		}
		
		// ボンド値の格納
		if (bondCharaIdList.Count < 2)
		{
			// A bond needs two characters; with fewer, no bond record is written.
			return;
		}
		
		CharaData tmpChara1;
		if(!AppMgr.charaDataList.TryGetValue(bondCharaIdList[0], out tmpChara1))
		{
			tmpChara1 = new CharaData();
		}
		
		BondData tmpBond;
		if(!tmpChara1.BondDataList.TryGetValue(bondCharaIdList[1], out tmpBond))
		{
			tmpBond = new BondData();
		}
		
		// The same EXP, max and level from tmpBondInfo are written for the first two bond
		// characters, once under each character pointing at the other.
		tmpBond.exp			= tmpBondInfo.newBondsExp;
		tmpBond.expMax		= tmpBondInfo.newNextBondsExp;
		tmpBond.point		= tmpBondInfo.newBondsLv;
		tmpBond.charaId		= bondCharaIdList[0];
		tmpBond.partnerId	= bondCharaIdList[1];
		
		AppMgr.charaDataList[bondCharaIdList[0]].BondDataList[bondCharaIdList[1]] = tmpBond;
		
		if(!AppMgr.charaDataList.TryGetValue(bondCharaIdList[1], out tmpChara1))
		{
			tmpChara1 = new CharaData();
		}
		
		if(!tmpChara1.BondDataList.TryGetValue(bondCharaIdList[0], out tmpBond))
		{
			tmpBond = new BondData();
		}
		
		tmpBond.exp			= tmpBondInfo.newBondsExp;
		tmpBond.expMax		= tmpBondInfo.newNextBondsExp;
		tmpBond.point		= tmpBondInfo.newBondsLv;
		tmpBond.charaId		= bondCharaIdList[1];
		tmpBond.partnerId	= bondCharaIdList[0];
		
		AppMgr.charaDataList[bondCharaIdList[1]].BondDataList[bondCharaIdList[0]] = tmpBond;
	}

	IEnumerator createEventTrainingResult()
	{
		// Clears the story flag, then, only when the last response had reward entries, shows the
		// point-roll result and waits for it to end.
		EventTrainingBattleResult.storyPlayFlag = false;
		if (EventTrainingBattleResult.resultRewardList.Count > 0)
		{
			eventWindowParent.SetActive(true);
			
			mgr.ixheaderEdit(true);
			mgr.ixfooterEdit(true);

			eventTrainingResult = EventTrainingBattleResult.Create(eventWindowParent.transform, Vector3.zero,
				AppMgr.nowSelectedEventId, SurfDef.Scene.SCENE_BATTLE, true, EventData.EventType.CLUB_DIARY);

			eventTrainingResult.StartPointRoll();

			// The reference is a Unity object, whose overloaded == treats a destroyed object as
			// null, so the wait ends when the result view is destroyed.
			while(eventTrainingResult != null)
			{
				yield return 0;
			}
		}

		yield return 0;
	}


/// <summary>
/// 開く.
/// </summary>
public void openWindow()
{
	// Shows the training panel for the currently selected menu: clears any leftover characters and
	// the ball, sets the support labels and buttons for the menu and event, hides the gauge,
	// result template and banner, refreshes the cost, then plays the open tween forward.
	this.gameObject.SetActive(true);

	
	// backWindow adds activeOff to the tween's finish; removing it here keeps the forward play
	// from triggering it.
	EventDelegate.Remove( posTween.onFinished , activeOff );
	
	//生成したキャラクターが存在したら削除して変数を初期化
	if (trainingCharaList.Count > 0)
	{
		foreach (TrainingChara trainingChara in trainingCharaList)
		{
			UnityEngine.Object.Destroy(trainingChara.gameObject);
		}

		trainingCharaList.Clear();
	}

		ballSprite.gameObject.SetActive(false);

	deckLiberoBG.SetActive(false);
	//ゲリラオブジェクトの初期化
	mgr.guerrillaObj.SetActive(false);

	// The guerrilla object is shown only when the event has guerrilla data and the tutorial is
	// cleared.
	if (EventData.getGuerrilla(AppMgr.nowSelectedEventId).eventData != null && TutorialMgr.Instance.isCleared())
	{
		mgr.guerrillaObj.SetActive(true);
	}

	// Support labels default to index 0; serve-receive and general training also show the libero
	// background and use index 1.
	supportLabel.text = TrainingDef.ACTION_TYPE_SUPPORT_NAME[0];
	supportSubLabel.text = TrainingDef.ACTION_TYPE_SUPPORT_SUB_NAME[0];

	if (nowMenu.trainingType == TrainingDef.TrainingMenuType.SERVE_RECEIVE
	    || nowMenu.trainingType == TrainingDef.TrainingMenuType.GENERAL_TRAINING)
	{
		deckLiberoBG.SetActive(true);
		supportLabel.text = TrainingDef.ACTION_TYPE_SUPPORT_NAME[1];
		supportSubLabel.text = TrainingDef.ACTION_TYPE_SUPPORT_SUB_NAME[1];
	}


	// Event trainings (id not 0) show the fever button; normal training shows the auto button
	// instead.
	mgr.feverBtn.gameObject.SetActive(AppMgr.nowSelectedEventId == 0 ? false : true);
	mgr.autoBtn.gameObject.SetActive(AppMgr.nowSelectedEventId == 0 ? true : false);
		

	mgr.feverUpdateFlag = true;

	mgr.updateSpecialUPIcon(mgr.charaSelectWindow.GetAllIcon(), true);

	//ゲージオブジェクトを非表示
	actionGauge.gameObject.SetActive(false);

	//タッチゲージの結果を格納するオブジェクトを非表示
	dummyGaugeResult.gameObject.SetActive(false);

	//シーン変更の横断幕を非表示
	scrollFade.gameObject.SetActive(false);

	//選択したメニューに必要なパラメータを指定
	updateTrainingCost();

	//拡大アニメーションを再生
	posTween.PlayForward();
}

/// <summary>
/// トレーニングコストの表示更新.
/// </summary>
public void updateTrainingCost()
{
	// Shows this menu's AP cost, wrapped in NGUI color tags, and hides all campaign labels until a
	// campaign is found.
	costLabel.text = string.Format("[FEF905]消費AP[-]{0}", nowMenu.cost);

	foreach (UILabel label in mgr.campaignLabels)
	{
		label.gameObject.SetActive(false);
	}

	// 通常トレーニングの場合はキャンペーン中だと表示
	if(AppMgr.nowSelectedEventId == 0) {
		// Stops coroutines started earlier on the cost label, so repeated calls do not leave
		// several campaign watchers running.
		costLabel.StopAllCoroutines();
		costLabel.StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(
			(SurfDef.CampaignData campaignData) => {
				// With a campaign, the label shows the cost and the rate-applied cost rounded
				// down; for example 15 AP at rate 0.5 shows 15→7.
				costLabel.text = string.Format("[FEF905]消費AP{0}→[-][33BBFF]{1}[-]", nowMenu.cost, Mathf.Floor(nowMenu.cost * campaignData.normalTrainingApRate));

				if (TutorialMgr.Instance.isCleared())
				{
					foreach (UILabel label in mgr.campaignLabels)
					{
						label.gameObject.SetActive(true);
						label.text = campaignData.normalTrainingText;
					}
				}
			},
			() => {
				// Without a campaign, the plain cost is shown and the campaign labels are hidden
				// and emptied.
				costLabel.text = string.Format("[FEF905]消費AP{0}[-]", nowMenu.cost);
				foreach (UILabel label in mgr.campaignLabels)
				{
					label.gameObject.SetActive(false);
					label.text = String.Empty;
				}
			}, true));
	}
}

/// <summary>
/// 戻るボタンでもとに戻っていく.
/// </summary>
public void backWindow()
{
	// Reverses the open tween and registers activeOff to run when it finishes.
	EventDelegate.Add( posTween.onFinished , activeOff );

	posTween.PlayReverse();
}

public void activeOff()
{
}

	public	void	closeEventWindow()
	{
		// Ignored when no event window is open.
		if (eventWindow == null)
		{
			return;
		}

		// With more events left, only isOpen is cleared so Loop moves on; at the last one the
		// window closes, eventWindow is cleared and the header is unlocked. Example: three events
		// give two flag-only closes and a full close on the third.
		eventCount--;
		
		if (0 < eventCount)
			// close this event only
		{
			// flag OFF
			eventWindow.isOpen = false;
		}
		else
			// close it and all the event
		{
			mgr.sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
			
			eventWindow.closeWindow();
			eventWindow = null;

			mgr.header.collideEnableAll(false,true);
		}
	}

	/// <summary>
	/// Inits the EXP label status.
	/// </summary>
	void initExpLabelStatus()
	{
		// Both EXP label tweens are rewound to their start values and the label is hidden, ready
		// for the next run.
		expLabelPosAnim.tweenFactor = 0f;
		expLabelPosAnim.PlayForward();
		playerGetExpLabel.transform.localPosition = expLabelPosAnim.from;
		
		expLabelAlphaAnim.tweenFactor = 0f;
		expLabelAlphaAnim.PlayForward();
		playerGetExpLabel.alpha = expLabelAlphaAnim.from;
		
		playerGetExpLabel.gameObject.SetActive(false);
	}
}
