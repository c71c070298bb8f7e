/*
 * Runs the timing-gauge minigame after an event-training gacha pull. createInstance builds it from
 * the prefab and stores the scene managers, ids and textures; Awake creates the TouchActionGauge
 * and hooks the tween callbacks. After the start tween, the bar runs until a tap (Update) or the
 * end of the target tween (actionGaugeStop), and both paths lead to gaugeResult. gaugeResult posts
 * the outcome and plays the hand animation. The server reply is held until the hand finishes, then
 * fills the static EventTrainingBattleResult data, the point labels and the per-frame points. The
 * result window opens once, and the gauge destroys itself after the state is END and that window
 * is gone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

public class GashaGauge : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Frame sprite used when the donpisha size rate is 1.0 or more.
	/// </summary>
	private const string SPRITE_NAME_03_GAUGE = "timing_gg_empty_03";

	public	TweenPosition			gaugeStartTween;

	private String pointName;

	private	TouchActionGauge				actionGauge;
	private	MiniGameBall   					ball;
	private	GashaAnimationMgr				gashaAnimMgr;
	private	SceneMgr						sceneMgr;

	public	GameObject 						petbottlesObj;

	public	GameObject 						startProdObj;

	public	UILabel							getPointLabel;
	public	PointCounter					totalPointCounter;

	private	int 							getPointNum;
	private	int 							maxPointNum;

	private	EventTrainingData 				eventData;
	private	EventTrainingBattleResult 		eventTrainingResult;

	private	PileupGashaAnim pileupAnim;

	/// <summary>
	/// Starts as MISS and is changed by the tap hit test. It is cast to int for the POST and to
	/// PileupGashaAnim.TYPE for the animation, so both enums must line up with TOUCH_ACTION_RESULT.
	/// </summary>
	private	BattleDef.TOUCH_ACTION_RESULT  	manualType				= BattleDef.TOUCH_ACTION_RESULT.MISS;

	/// <summary>
	/// Guards stateChangeFinish, which both the animation-end callback and the tap-to-skip
	/// coroutine can trigger; only the first of them opens the result window.
	/// </summary>
	private bool							bRewardWindowStarted;

	int gashaId;
	int eventId;
	long pullId;

	GashaResultList gashaResultList;
	/// <summary>
	/// Set when the long hand tween ends; WailtGaugeResult does not process the server reply until
	/// then.
	/// </summary>
	private bool							isFinishedHand;

	public static GashaGauge createInstance(Transform parentTrans, EventTrainingData eventTrainingData, int gashaId, int eventId,
	                                        float niceSize, float donpishaSize, long pullId, Texture2D texBG1, Texture2D texBG2, Texture2D texBG3, string pointName, GashaResultList gashaResultList = null)
	{
		GashaGauge gashaGauge = (GashaGauge)MonoBehaviour.Instantiate(Resources.Load <GashaGauge>("Prefab/Gasha/Dynamic/GashaGauge"));
		gashaGauge.transform.parent 			= parentTrans;
		gashaGauge.transform.localPosition 		= Vector3.zero;
		gashaGauge.transform.localScale 		= Vector3.one;
		gashaGauge.pileupAnim = PileupGashaAnim.Create(gashaGauge.transform, texBG2, texBG3, texBG1);
		// The "as" cast gives null when the scene manager is not a GashaAnimationMgr, which finish
		// checks for.
		gashaGauge.gashaAnimMgr					= AppMgr.getSceneBaseManager () as GashaAnimationMgr;
		gashaGauge.sceneMgr						= AppMgr.getSceneBaseManager ();
		gashaGauge.eventData					= eventTrainingData;
		gashaGauge.gashaId						= gashaId;
		gashaGauge.eventId						= eventId;
		gashaGauge.pointName					= pointName;
		gashaGauge.pullId						= pullId;
		gashaGauge.gashaResultList				= gashaResultList;

		// actionGauge already exists here because Awake runs during Instantiate.
		gashaGauge.actionGauge.setGaugeSizeMaxRate(niceSize,donpishaSize);

		if(donpishaSize >= 1.0f) {
			gashaGauge.actionGauge.gaugeFrameSprite.spriteName = SPRITE_NAME_03_GAUGE;
		}

		return gashaGauge;
	}
		
	private void Awake()
	{
		GashaAnimationMgr.ETGashaState = GashaDef.EventTrainingGashaState.GAUGE;

		EventDelegate.Add(gaugeStartTween.onFinished,new EventDelegate.Callback(gaugeStartEnd));
		actionGauge								= TouchActionGauge.createTouchActionGauge(transform);
		actionGauge.bUnlimitedTime				= true;
		actionGauge.roundParentObj.gameObject.SetActive (false);
		actionGauge.countDownTimer 				= BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME;	

		actionGauge.gaugePosEnd();
		StartCoroutine(actionGauge.createHand(BattleDef.ActionType.SERVE));

		EventDelegate.Add(actionGauge.targetTween.onFinished,new EventDelegate.Callback(actionGaugeStop));
	}

	private void Update () {
		// A press confirms the bar, then raycasts from the bar's screen position. A "Success"
		// collider sets SUCCESS and the search continues; a "Great" collider sets SUPER_SUCCESS
		// and stops it. With no hit, manualType keeps its previous value.
		if(actionGauge != null && actionGauge.isBarAnimation) {
			if(UnityEngine.Input.GetMouseButtonDown(0)) {
				actionGauge.barConfirm ();

				Vector3 ballPos			= UnityEngine.Camera.main.WorldToScreenPoint (actionGauge.getBarObj ().transform.position);

				RaycastHit[] hits = TouchAction.setRaycast(ballPos);
				foreach (RaycastHit ray in hits) {
					GameObject obj = ray.collider.gameObject;
					if(obj.name.IndexOf("Success") >= 0) {
						manualType  	= BattleDef.TOUCH_ACTION_RESULT.SUCCESS;
					}else if(obj.name.IndexOf("Great") >= 0) {
						manualType  	= BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS;
						break;	//Greatの方を最優先にするので、Greatがアクティブだったらループ抜ける
					}
				}
				gaugeResult();
			}
		}

		if(GashaAnimationMgr.ETGashaState == GashaDef.EventTrainingGashaState.END &&
		   eventTrainingResult == null) {
			finish();
		}
	}

	//ゲージストップ処理
	public void actionGaugeStop ()
	{
		// When the target tween ends before the bar has finished through a tap, the bar is stopped
		// and the result is forced to MISS.
		bool isBarFinish  = actionGauge.barGaugeFinish();
		if(!isBarFinish) {
			actionGauge.barStop();
			manualType  	= BattleDef.TOUCH_ACTION_RESULT.MISS;
			gaugeResult();
		}
	}

	//ゲージ結果表示処理
	public void gaugeResult()
	{
		// Order: background tween, POST, hand animation; then the end of the long tween marks the
		// hand as finished and opens the loading circle.
		pileupAnim.BGTween.PlayForward();
		sendGaugeResult();
		actionGauge.startResultHand(manualType,Character.HandType.RIGHT,BattleDef.ActionType.SERVE);
		UITweener bgTween        = Utility.getLongTimeTween(actionGauge.transform);	//LongTimeのものを利用
		EventDelegate.Add(bgTween.onFinished,new EventDelegate.Callback(delegate () {
			isFinishedHand = true;
			sceneMgr.openCircleLoading(0.502f);
		}));
	}

	//結果をサーバにPOSTする
	public void sendGaugeResult()
	{			
		WWWForm postForm = new WWWForm();

		postForm.AddField("gasha_id",gashaId);
		// pullId is a long, so it is sent as a string; WWWForm.AddField takes only int or string
		// values.
		postForm.AddField("pull_id", pullId.ToString());
		postForm.AddField("gauge_result",(int)manualType);

		sceneMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "gasha/gasha/pileup",callBackSendGaugeResult,postForm);
	}

	//サーバから結果が返ってきたら結果表示処理
	public void callBackSendGaugeResult(string text)
	{
		// The coroutine runs on AssetLoader.Instance rather than on this object.
		AssetLoader.Instance.StartCoroutine(WailtGaugeResult(text));
	}
	
	public IEnumerator WailtGaugeResult(string text)
	{
		yield return new UnityEngine.WaitUntil(delegate {
			return isFinishedHand;
		});
		var jsonData	= Json.Deserialize(text) as Dictionary<string, object>;
		pileupAnim.Play((PileupGashaAnim.TYPE)manualType, new EventDelegate.Callback(delegate {
			if (!bRewardWindowStarted) {
				bRewardWindowStarted = true;
				stateChangeFinish();
			}
		}), Convert.ToInt32(jsonData["get_point"]));

		StartCoroutine(AnimateSkipWailt());
		
		//イベントトレーニングガシャリザルト情報初期化
		EventTrainingBattleResult.resultRewardList.Clear();
		
		EventTrainingBattleResult.resultPoint.beforePoint		= Convert.ToInt32(jsonData["was_point"]);
		EventTrainingBattleResult.resultPoint.getPoint			= Convert.ToInt32(jsonData["get_point"]);
		EventTrainingBattleResult.resultPoint.totalPoint		= Convert.ToInt32(jsonData["total_point"]);
		EventTrainingBattleResult.resultPoint.nextPoint			= Convert.ToInt32(jsonData["next_point"]);
		EventTrainingBattleResult.resultPoint.loopMaxPoint		= Convert.ToInt32(jsonData["max_point"]);
		EventTrainingBattleResult.resultPoint.isGuerrillaNow	= false;
		EventTrainingBattleResult.resultPoint.isGuerrillaPointUP= false;
		
		int cnt = 0;
		foreach(IDictionary reward in (IList)jsonData["point_reward"]) {
			TrainingDef.EventTrainingResultData eventResultData = TrainingDef.EventTrainingResultData.getConvertJsonData(reward);
			EventTrainingBattleResult.resultRewardList.Add(cnt, eventResultData);
			cnt++;
		}

		actionGauge.gameObject.SetActive(false);

		totalPointCounter.initPoint(int.Parse(jsonData["total_point"].ToString()));
		maxPointNum 	= int.Parse(jsonData["max_point"].ToString());
		getPointNum 	= int.Parse(jsonData["get_point"].ToString());
		getPointLabel.text = "+"+getPointNum;

		// Updates the cached total of the first GashaData whose gashaId matches, so later reads of
		// that gasha see the new total.
		foreach (GashaData gashaData in AppMgr.gashaDataList) {
			if (gashaData.gashaId == gashaId) {
				gashaData.eventTrainingGashaData.totalPoint = int.Parse(jsonData["total_point"].ToString());
				break;
			}
		}

		if(gashaResultList != null) {
			var getPointList = new Dictionary<int, int>();
			// Only the first point per memory id is kept. Frames with masterId 0 are skipped; any
			// other frame id missing from the list throws KeyNotFoundException. "N0" adds group
			// separators, so 1234 gives "+1,234Pt" in cultures that use commas.
			foreach (IDictionary pointJson in (IList)jsonData["get_point_list"]) {
				int memoryId = Convert.ToInt32(pointJson["master_memory_id"]);
				if (!getPointList.ContainsKey(memoryId)) {
					getPointList.Add(memoryId, Convert.ToInt32(pointJson["point"]));
				}
			}
			
			foreach (var frame in gashaResultList.frameList) {
				if (frame.masterId == 0)
					continue;

				frame.addPoint.text = "+" + getPointList[frame.masterId].ToString("N0") + "Pt";
				frame.addPoint.gameObject.SetActive(true);
			}
		}

		sceneMgr.hideCircleLoading();
	}

	
	public IEnumerator AnimateSkipWailt()
	{
		// Waits for any mouse press once the reply is being shown, letting the player skip the
		// pileup animation.
		yield return new UnityEngine.WaitUntil(delegate {
			return UnityEngine.Input.GetMouseButtonDown(0);
		});
		if (!bRewardWindowStarted) {
			bRewardWindowStarted = true;
			stateChangeFinish();
		}
	}

	//処理終了した時、ステートを切り替える処理	
	public void stateChangeFinish()
	{
		// The counter is given eventData.totalPoint and that value minus the points just gained,
		// with a 1.0 duration and the max point from the reply. The state is set to END before the
		// result window is created, so Update's finish check waits while eventTrainingResult is
		// non-null.
		totalPointCounter.startCounter(eventData.totalPoint,(eventData.totalPoint-getPointNum),1.0f,maxPointNum);
		GashaAnimationMgr.ETGashaState = GashaDef.EventTrainingGashaState.END;
		eventTrainingResult = EventTrainingBattleResult.Create(sceneMgr.objNGUIRoot.transform,Vector3.zero,eventId, SurfDef.Scene.SCENE_GASHA, false, EventData.EventType.SP_TRAINING);
		eventTrainingResult.pointName = pointName;
		eventTrainingResult.OnValidate();
		eventTrainingResult.StartPointRoll();
	}

	public void finish()
	{
		// The memory chart is shown only when the scene manager is a GashaAnimationMgr; the gauge
		// object is destroyed either way.
		if(gashaAnimMgr != null) {
			gashaAnimMgr.memoryChartView();
		}
		Destroy(gameObject);
	}

	public void gaugeStartEnd()
	{
		// The bar starts only when the start tween's onFinished callback fires.
		actionGauge.barStart ();
	}
}
