/*
 * Runs one touch-input mini-game for a single volleyball action. setTouchActionCourt handles court
 * target selection and setTouchAction handles the memory skill, bond skills and then a timing
 * gauge; both reset per-action state and start loadAssetCoroutine, which builds the gauge and then
 * calls setNextPhase. setNextPhase moves nowPhase through START, SKILL_ACT, BOND_ACT,
 * COURT_ACT/COURT_SELECT, GAUGE_SELECT, GAUGE_RESULT and FADE_OUT_ACT, and Update and gauge
 * callbacks route taps into setTapNextPhase. Tap outcomes land in charaList slots, actionBallType,
 * actionResult and the static touchResultList, while buffPower accumulates skill and gauge bonuses
 * for getActionPower. Gauge band widths and countdowns are saved per action type at fade-out, and
 * a later setTouchAction for that type reads them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchAction : MonoBehaviour {
	public UIPanel panel;
	public BattleMgr battleMgr;

	/// <summary>
	/// Opponent-court zone the ball is aimed at, set by getBallTargetPos from the tapped opponent's
	/// stand position and the tap height. Both setup methods reset it to NONE.
	/// </summary>
	private BattleDef.ActionResultBallPos actionBallType;

	public BattleDef.TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE resultDetailType;
	//trueになると入力受け付け開始
	public bool touchEnable;
	//獲得ポイントランプ0,5,8,11
	public BattleDef.TOUCH_ACTION_POINT_TYPE pointType;
	//前回ドラッグされ座標
	private Vector3 previousTargetPos;

	//予約データ
	private BattleDef.ReservAction reservData;

	/// <summary>
	/// Sprite on the child named "Filter", found in Awake. filterEnable shows it from SKILL_ACT
	/// onward and hides it at fade-out.
	/// </summary>
	private UISprite filterBlack;

	/// <summary>
	/// Multiplier fixed by a gauge tap and passed to actionGauge.powerUp. It is the MISS rate by
	/// default, a value between SUCCESS_RATE_MAX and SUCCESS_RATE_MIN inside the success band, or
	/// the DONPISHA rate on the great band.
	/// </summary>
	private float actionSuccsessRate;

	/// <summary>
	/// END means idle. The setup methods pick the first phase, and FADE_OUT_ACT sets it back to
	/// END.
	/// </summary>
	public BattleDef.TOUCH_ACTION_PHASE nowPhase = BattleDef.TOUCH_ACTION_PHASE.END;

	public BattleDef.ActionType actionType = BattleDef.ActionType.SERVE;
	/// <summary>
	/// Result of the latest gauge tap, or the value supplied through setEnemyGaugeResult. It stays
	/// MISS unless a great or success band is hit.
	/// </summary>
	public BattleDef.TOUCH_ACTION_RESULT actionResult = BattleDef.TOUCH_ACTION_RESULT.MISS;
	//選択したキャラデータ
	public Character[] charaList = new Character[9];
	//選択ターゲット
	public Character selectCharacter;

	/// <summary>
	/// Static, so every TouchAction instance shares it. Like charaList, it is indexed by casting an
	/// ActionType to int, so every ActionType used here must be below 9. Each setup replaces it
	/// with a fresh array, so results last only until the next action starts.
	/// </summary>
	public static BattleDef.TOUCH_ACTION_RESULT[] touchResultList = new BattleDef.TOUCH_ACTION_RESULT[9];

	public Dictionary<string, BattleDef.TouchActionCutInData> actionCutInFacePositionList = new Dictionary<string, BattleDef.TouchActionCutInData>();
	/// <summary>
	/// Passed to getActionStatus when the base buffPower is computed. setTouchAction sets it to 1
	/// before that call.
	/// </summary>
	public float skillUpRate = 1;
	//キャラのステータス
	public int buffPower;
	//控えのステータス
	public int prePower;
	//絆スキル表示で一番長いTweenと、ポイント加算演出の待ち時間
	private UITweener longTween;
	/// <summary>
	/// Seconds returned by powerUpPointCounter in BOND_ACT. They are added to the longest tween's
	/// delay and duration to get the wait before the next phase.
	/// </summary>
	private float animationWaitTime;
	//キャラの次のロール
	public BattleDef.ActionType nextAction;

	/// <summary>
	/// Memory-skill view cloned from battleMgr.dummySkill in loadAssetCoroutine and kept hidden
	/// until SKILL_ACT. A skip tap during BOND_ACT destroys it early; BOND_ACT and FADE_OUT_ACT
	/// also destroy it.
	/// </summary>
	private MiniGameSkill miniGameMemorySkill;

	/// <summary>
	/// Bond-skill view for the bond being shown. Each BOND_ACT pass destroys the previous view
	/// before it builds the next one.
	/// </summary>
	private MiniGameBond miniGameBondsSkill;
	//key=キャラのルールタイプ、value=残り時間
	public Dictionary<BattleDef.ActionType, float> actionCountDownList = new Dictionary<BattleDef.ActionType, float>();
	/// <summary>
	/// Success-band width per action type. setTouchActionCourt seeds it and FADE_OUT_ACT overwrites
	/// it from the gauge. setTouchAction copies the stored value into the static
	/// gaugeBoostRateSuccess.
	/// </summary>
	public Dictionary<BattleDef.ActionType, float> actionGaugeNiceList = new Dictionary<BattleDef.ActionType, float>();
	/// <summary>
	/// Great-band width per action type, kept and reused exactly like actionGaugeNiceList but for
	/// gaugeBoostRateGreat.
	/// </summary>
	public Dictionary<BattleDef.ActionType, float> actionGaugeDonpishaList = new Dictionary<BattleDef.ActionType, float>();
	/// <summary>
	/// Bundles queued by setTouchAction. FADE_OUT_ACT unloads each one by bundle name and then
	/// clears the list.
	/// </summary>
	private List<ASSET> loadAssetList = new List<ASSET>();

	/// <summary>
	/// Built by loadAssetCoroutine from battleMgr.dummyGauge. setTouchAction destroys any previous
	/// gauge first, and FADE_OUT_ACT saves its band widths and timer before destroying it.
	/// </summary>
	public TouchActionGauge actionGauge {
		get;
		private set;
	}

	/// <summary>
	/// Seconds left before a skill-animation coroutine calls setNextPhase. The countdown is a
	/// field, so when Update sets it to zero on a skip tap, the waiting coroutine advances on its
	/// next frame.
	/// </summary>
	private float skipTimer;
	/// <summary>
	/// Drag-and-drop court target, created only on the court-select path. FADE_OUT_ACT or a gauge
	/// tap destroys it.
	/// </summary>
	private MiniGameDragDropTarget target;

	/// <summary>
	/// Count supplied by the caller. At 1 the gauge may show the receive-cover marker; at 3
	/// actionActWhite highlights nobody.
	/// </summary>
	private int actionCount;
	/// <summary>
	/// When true, the gauge hides its skill display and no countdown label is set. Also, once no
	/// bond remains, BOND_ACT goes straight to fade-out instead of the gauge.
	/// </summary>
	private bool isEnemyAction;//敵が実施する予定があるか

	private float enemyGaugeUpRate;
	/// <summary>
	/// Keyed by userCharaId. getReceiveCover treats a missing key as false.
	/// </summary>
	private Dictionary<int, bool> isReceiveCoverList = new Dictionary<int, bool>();//レシーブカバー中かどうか
	void Awake() {
		// The prefab must have a direct child named "Filter" that carries a UISprite, because
		// filterEnable relies on this reference.
		filterBlack = gameObject.transform.FindChild("Filter").GetComponent<UISprite>();
	}

	/// <summary>
	/// Prepares a court target selection. For BLOCK it only derives the gauge rates from the
	/// stamina of the attacker in slot 5 against the blocker in slot 4 and leaves the phase at END.
	/// Every other type starts loadAssetCoroutine(true), which ends by running setNextPhase from
	/// START.
	/// </summary>
	public void setTouchActionCourt(BattleDef.ActionType tempActionType, Character[] tempCharaList, BattleDef.ReservAction reserv, int actionCount) {
		gameObject.SetActive(true);
		this.actionCount = actionCount;
		isEnemyAction = false;
		panel.depth = BattleDef.LOG_ACTION_PANEL_DEPTH_TOUCH;

		// The boost rates are static on TouchActionGauge, so they are reset to 1.0 and 1.1 here
		// and copied into the per-type lists. That way a later setTouchAction for this type finds
		// entries.
		TouchActionGauge.gaugeBoostRateSuccess = 1.0f;
		TouchActionGauge.gaugeBoostRateGreat = 1.1f;
		actionGaugeNiceList[tempActionType] = TouchActionGauge.gaugeBoostRateSuccess;
		actionGaugeDonpishaList[tempActionType] = TouchActionGauge.gaugeBoostRateGreat;

		//初期化
		nowPhase = BattleDef.TOUCH_ACTION_PHASE.START;
		charaList = null;
		touchResultList = new BattleDef.TOUCH_ACTION_RESULT[9];
		resultDetailType = BattleDef.TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.MAX;

		//一時的な値を代入
		reservData = reserv;
		actionBallType = BattleDef.ActionResultBallPos.NONE;
		//アクティブ
		actionType = tempActionType;

		//ポイント種
		pointType = BattleDef.TOUCH_ACTION_POINT_TYPE.NO_POINT;
		charaList = tempCharaList;

		buffPower = 0;
		prePower = 0;

		if(battleMgr == null) {
			battleMgr = (BattleMgr)AppMgr.getSceneBaseManager();
		}
		battleMgr.teamGaugePanel.depth = 3;

		switch(actionType) {
			case BattleDef.ActionType.BLOCK:
				// Slots 5 and 4 must both hold a chara for BLOCK. The BLOCK countdown is stored
				// too, because loadAssetCoroutine reads it for a later own action of this type.
				Character.Status blockAttacker = charaList[5].getStaminaStatus();
				Character.Status blocker = charaList[4].getStaminaStatus();
				TouchActionGauge.gaugeBoostRateGreat = TouchActionGauge.getstatusDiffGreatGaugeRate(actionType, blockAttacker, blocker);
				TouchActionGauge.gaugeBoostRateSuccess = TouchActionGauge.getstatusDiffGaugeRate(actionType, blockAttacker, blocker);
				nowPhase = BattleDef.TOUCH_ACTION_PHASE.END;
				actionCountDownList[actionType] = BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME;
				break;
			default:
				StartCoroutine(loadAssetCoroutine(true));
				break;
		}
	}

	//ターゲットとゲージのセット + ステータスのセット
	public void setTouchAction(BattleDef.ActionType tempActionType, Character[] tempCharaList, BattleDef.ReservAction reserv, int actionCount, bool isEnemyAction) {
		// Starts the full sequence for one action. It resets per-action state and queues the
		// bundles for the memory icon and for each bond's charas. It then takes buffPower from the
		// acting chara's status and starts loadAssetCoroutine(false), which builds the skill view
		// and gauge and runs SKILL_ACT.
		gameObject.SetActive(true);

		this.actionCount = actionCount;
		this.isEnemyAction = isEnemyAction;

		TouchActionGauge.gaugeBoostRateSuccess = 1.0f;
		TouchActionGauge.gaugeBoostRateGreat = 1.1f;
		// The stored widths from an earlier fade-out become the static boost rates. For enemy
		// actions a missing entry silently keeps the 1.0 and 1.1 defaults.
		if(actionGaugeNiceList.ContainsKey(tempActionType)) {
			TouchActionGauge.gaugeBoostRateSuccess = actionGaugeNiceList[tempActionType];
		} else {
			if(isEnemyAction == false) {		//敵ロールはここで弾く事ができないので、更新しない仕様
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "not gauge nice data");
			}
		}
		if(actionGaugeDonpishaList.ContainsKey(tempActionType)) {
			TouchActionGauge.gaugeBoostRateGreat = actionGaugeDonpishaList[tempActionType];
		} else {
			if(isEnemyAction == false) {		//敵ロールはここで弾く事ができないので、更新しない仕様
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "not gauge donpisha data");
			}
		}

		//初期化
		nowPhase = BattleDef.TOUCH_ACTION_PHASE.SKILL_ACT;
		charaList = null;
		touchResultList = new BattleDef.TOUCH_ACTION_RESULT[9];
		resultDetailType = BattleDef.TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.MAX;
		skillUpRate = 1.0f;
		
		reservData = reserv;
		actionBallType = BattleDef.ActionResultBallPos.NONE;
		//アクティブ
		actionType = tempActionType;
		//ポイント種
		pointType = BattleDef.TOUCH_ACTION_POINT_TYPE.NO_POINT;
		charaList = tempCharaList;

		buffPower = 0;
		prePower = 0;

		if(battleMgr == null) {
			battleMgr = (BattleMgr)AppMgr.getSceneBaseManager();
		}

		// The previous gauge is destroyed before a new one is built, so only one gauge exists
		// under this object.
		if(actionGauge != null) {
			Destroy(actionGauge.gameObject);
		}

		// Only the parameter copy is remapped; the actionType field keeps TWO_ATTACK.
		if(tempActionType == BattleDef.ActionType.TWO_ATTACK) {
			tempActionType = BattleDef.ActionType.TOSS;
		}

		ASSET memoryasset = new ASSET();
		// One memory icon bundle is queued on every call and is released at fade-out.
		memoryasset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, reservData.memoryData);
		loadAssetList.Add(memoryasset);

		// For each bond, the acting chara's bond bundle is queued, so two bonds queue it twice.
		// The partner's bundle is queued only when a MY_TEAM member known to AppMgr.charaDataList
		// has the bond's partnerId as its masterCharaId.
		foreach(BondData	bond in reservData.actionBondList) {
			if(reservData.actionCharaData.masterCharaId != 0) {
				ASSET mainasset = new ASSET();
				// "d3" pads the id to three digits, so 7 becomes "007".
				mainasset = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_BONDS, reservData.actionCharaData.masterCharaId.ToString("d3"));

				loadAssetList.Add(mainasset);
			}

			//絆の切り替え動作に伴う絆のキャラの判定
			int				targetCharaID = 0;
			foreach(int	memberID in battleMgr.getTeam(BattleDef.TeamType.MY_TEAM).memberIDList.Values) {
				if(AppMgr.charaDataList.ContainsKey(memberID) == false) {
					continue;
				}

				CharaData	checkChara = AppMgr.charaDataList[memberID];

				if(checkChara.masterCharaId == bond.partnerId) {
					targetCharaID = checkChara.masterCharaId;
					break;
				}
			}

			if(targetCharaID != 0) {
				ASSET			pairasset = new ASSET();
				pairasset = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_BONDS, targetCharaID.ToString("d3"));
				loadAssetList.Add(pairasset);
			}
		}

		BattleDef.ActionType power = actionType;
		if(actionType == BattleDef.ActionType.TWO_ATTACK) {
			power = BattleDef.ActionType.SPIKE;
		}

		// buffPower starts as the acting chara's action status, and prePower mirrors it so the
		// later counters animate up from this base. If the slot is empty, both stay 0 and an error
		// is logged.
		if(charaList[(int)actionType] != null) {
			float tempEnd = charaList[(int)actionType].getActionStatus(actionType, skillUpRate);
			buffPower = (int)tempEnd;
			prePower = buffPower;
		} else {
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "not chara data");
		}
		// For BLOCK, the stamina-difference rates replace the widths just loaded from the lists.
		switch(actionType) {
			case BattleDef.ActionType.BLOCK:
				Character.Status blockAttacker = charaList[5].getStaminaStatus();
				Character.Status blocker = charaList[4].getStaminaStatus();
				TouchActionGauge.gaugeBoostRateGreat = TouchActionGauge.getstatusDiffGreatGaugeRate(actionType, blockAttacker, blocker);
				TouchActionGauge.gaugeBoostRateSuccess = TouchActionGauge.getstatusDiffGaugeRate(actionType, blockAttacker, blocker);
				break;
			default:
				break;
		}
		StartCoroutine(loadAssetCoroutine(false));
	}
	//成功した際
	public void setEnemyGaugeResult(BattleDef.TOUCH_ACTION_RESULT enemyGaugeResult, float upRate) {
		// Lets the caller supply the outcome of an enemy action. A later gauge tap would overwrite
		// actionResult.
		actionResult = enemyGaugeResult;
		enemyGaugeUpRate = upRate;
	}

	/// <summary>
	/// The court path creates the drag target, waits a frame and builds a gauge with the selection
	/// countdown. The skill path raises the frame rate to 60 (FADE_OUT_ACT restores 30), clones the
	/// hidden memory view, builds the gauge and waits for createHand. Both paths then wait one more
	/// frame and call setNextPhase from the phase the setup method chose.
	/// </summary>
	private IEnumerator loadAssetCoroutine(bool isCourtSelect) {
		if(isCourtSelect == true) {
			target = MiniGameDragDropTarget.createMiniGameDragDropTarget(transform);
			yield return new WaitForEndOfFrame();
			actionGauge = TouchActionGauge.createTouchActionGauge(gameObject.transform, battleMgr.dummyGauge);
			actionGauge.setCharaData(
					charaList[(int)actionType].charaData.masterCharaId,
					charaList[(int)actionType].charaData.position,
					actionType,
					BattleDef.ActionType.NULL
			);
			// When the bar's round ends, gaugeRoundFinish may act as an automatic tap.
			EventDelegate.Add(actionGauge.targetTween.onFinished, gaugeRoundFinish);
			actionGauge.setGaugeSizeRate(TouchActionGauge.gaugeBoostRateSuccess, TouchActionGauge.gaugeBoostRateGreat);
			actionGauge.countDownTimer = BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME;
		} else {
			Application.targetFrameRate = 60;
			miniGameMemorySkill = MiniGameSkill.copyInstance(gameObject.transform, battleMgr.dummySkill);
			miniGameMemorySkill.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
			actionGauge = TouchActionGauge.createTouchActionGauge(gameObject.transform, battleMgr.dummyGauge);
			actionGauge.setCharaData(
					charaList[(int)actionType].charaData.masterCharaId,
					charaList[(int)actionType].charaData.position,
					actionType,
					BattleDef.ActionType.NULL
			);
			EventDelegate.Add(actionGauge.targetTween.onFinished, gaugeRoundFinish);
			actionGauge.setGaugeSize(TouchActionGauge.gaugeBoostRateSuccess, TouchActionGauge.gaugeBoostRateGreat);
			if(isEnemyAction == false) {
				// An own action needs an entry for its type in actionCountDownList already,
				// because the indexer throws on a missing key.
				actionGauge.setCountDownLabel(actionCountDownList[actionType]);
			}
			actionGauge.informationTween.gameObject.SetActive(false);
			battleMgr.teamGaugePanel.depth = 3;
			if(isEnemyAction == true) {
				actionGauge.hideGaugeEnemySkill();
			}
			yield return StartCoroutine(actionGauge.createHand(actionType));
		}
		yield return new WaitForEndOfFrame();
		setNextPhase();
		if(actionGauge != null) {
			// The cover marker appears only when actionCount is 1 and the acting chara was flagged
			// through setReceiveCover.
			actionGauge.setCoverObjEnable((actionCount == 1) && getReceiveCover(charaList[(int)actionType].charaData.userCharaId));
		}
		yield return 0;
	}

	// Update is called once per frame
	void Update() {
		// With skipping enabled, a click in BOND_ACT cuts the running animation. It destroys the
		// memory view, or the bond view if there is no memory view, starts the gauge's power-up
		// tween and zeroes skipTimer so the waiting coroutine advances. One click skips one view.
		if(Input.GetMouseButtonDown(0) == true) {
			if(BattleDef.SKIP_ENABLE == true) {
				//スキップの場合
				switch(nowPhase) {
					case BattleDef.TOUCH_ACTION_PHASE.BOND_ACT:
						//メモリスキルのスキップ
						if(miniGameMemorySkill != null) {
							actionGauge.addStatusEffect.enabled = false;
							actionGauge.startPowerUpTween();
							Destroy(miniGameMemorySkill.gameObject);
							skipTimer = 0.0f;
							break;
						}

						//ボンドスキルのスキップ
						if(miniGameBondsSkill != null) {
							actionGauge.addStatusEffect.enabled = false;
							actionGauge.startPowerUpTween();
							Destroy(miniGameBondsSkill.gameObject);
							skipTimer = 0.0f;
							break;
						}

						break;
					default:
						break;
				}
			}
			// Every hit is checked against the drag target by name during COURT_SELECT. After
			// that, taps reach setTapNextPhase only in COURT_SELECT or while touchEnable is set.
			RaycastHit[] hits;
			hits = setRaycast();
			for(int i = 0; i<hits.Length; i++) {
				if(hits[i].collider.gameObject == null) {
					continue;
				}
				if(nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT && target != null && hits[i].collider.gameObject.name == target.gameObject.name) {
					target.press();
				}
			}
			if(nowPhase != BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT && touchEnable == false) {
				return;
			}
			if(hits.Length > 0) {
				setTapNextPhase(hits);
			}
		}

		// barConfirm runs every frame except during GAUGE_SELECT, where the gauge tap calls it
		// itself.
		if(actionGauge != null && nowPhase != BattleDef.TOUCH_ACTION_PHASE.GAUGE_SELECT) {
			actionGauge.barConfirm();
		}
	}

	//updateActionGaugeValue２引数する
	public void updateActionGaugeValueCall() {
		// Re-evaluates the gauge with the last dragged position as both the world and the local
		// point. This reapplies the distance and opponent modifiers after the skill phases change
		// the rates.
		updateActionGaugeValue(previousTargetPos, previousTargetPos);
	}
	//移動して離した場所の座標設定
	public void updateActionGaugeValue(Vector3 targetPos, Vector3 localPos) {
		//サーブスパイクのみ
		if(actionType != BattleDef.ActionType.SERVE && actionType != BattleDef.ActionType.PINCH_SERVE && 
				actionType != BattleDef.ActionType.TWO_ATTACK && actionType != BattleDef.ActionType.SPIKE) {
			return;
		}
		if(actionGauge == null) {
			return;
		}
		// Only serve, pinch serve, two-attack and spike reach this point, and only while a gauge
		// exists.
		actionGauge.countDownParentObj.SetActive(true);

		previousTargetPos = targetPos;

		// Both bands shrink linearly with the distance from the opponent court centre: rate minus
		// distance times the un-boost constant. A target exactly on the centre keeps the full
		// rates.
		float length = Vector3.Distance(BattleDef.TOUCH_ACTION_ENEMY_COURT_CENER_POS, localPos);
		float boost = TouchActionGauge.gaugeBoostRateSuccess - length * BattleDef.TOUCH_ACTION_POINT_GAUGE_UN_BOOST_RATE_ENEMY_COURT;
		float boostGreat = TouchActionGauge.gaugeBoostRateGreat - length * BattleDef.TOUCH_ACTION_POINT_GAUGE_UN_BOOST_RATE_ENEMY_COURT;

		// Screen-space raycast at the remembered target. The first hit tagged with the opponent
		// team text that has a Character adds the stamina-difference bonuses and sets
		// actionBallType from the current mouse position; later hits are ignored.
		RaycastHit[] hits = setRaycast(Camera.main.WorldToScreenPoint(previousTargetPos));
		Character.Status attacker = new Character.Status();
		Character.Status target = new Character.Status();
		foreach(RaycastHit hit in hits) {
			GameObject targetObj = hit.collider.gameObject;

			if(targetObj.tag == BattleDef.TEAM_TYPE_TXT[1]) {
				Character targetChara = targetObj.GetComponent<Character>();
				if(targetChara == null) {
					continue;
				}
				attacker = charaList[(int)actionType].getStaminaStatus();
				target = targetChara.getStaminaStatus();
				boostGreat = boostGreat + TouchActionGauge.getstatusDiffGreatGaugeRate(actionType, attacker, target);
				boost = boost + TouchActionGauge.getstatusDiffGaugeRate(actionType, attacker, target);

				Vector3 posTmep = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				posTmep.z = 0f;
				actionBallType = getBallTargetPos(targetChara.charaData.nowStandPos, posTmep);
				break;
			}
		}


		// A target past either side edge, past the far edge, or short of the near limit line
		// zeroes both bands. A serve uses its own, separate near limit on top of this.
		if(targetPos.x < -BattleDef.TOUCH_ACTION_COURT_WIDTH / 2f || targetPos.x > BattleDef.TOUCH_ACTION_COURT_WIDTH / 2f || 
				targetPos.y > BattleDef.TOUCH_ACTION_COURT_HEIGHT / 2f + BattleDef.TOUCH_ACTION_ENEMY_COURT_CENER_POS.y || 
				targetPos.y < BattleDef.TOUCH_ACTION_ENEMY_COURT_CENER_POS.y + BattleDef.TOUCH_ACTION_COURT_LIMIT_HEIGHT) {
			boost = 0;
			boostGreat = 0;
		}
		if(actionType == BattleDef.ActionType.SERVE && targetPos.y < BattleDef.TOUCH_ACTION_ENEMY_COURT_CENER_POS.y + BattleDef.TOUCH_ACTION_COURT_SERVE_LIMIT_HEIGHT) {
			boost = 0;
			boostGreat = 0;
		}
		actionGauge.setGaugeSizeRate(boost, boostGreat);
	}

	//ターゲット選択終わり
	public void targetMarkOk() {
		// Handles a tap at the current mouse position, then forces FADE_OUT_ACT whatever that tap
		// did.
		RaycastHit[] hits;
		hits = setRaycast();
		if(hits.Length > 0) {
			setTapNextPhase(hits);
		}

		nowPhase = BattleDef.TOUCH_ACTION_PHASE.FADE_OUT_ACT;
		setNextPhase();
	}

	//各フェイズ移行アクション
	public void setNextPhase() {
		// State machine for the phases. Several cases set the next phase and call themselves
		// again, so one call can run START, COURT_ACT and more in a row. SKILL_ACT and BOND_ACT
		// instead wait for coroutineSkillEndTime, GAUGE_SELECT waits for the gauge to call
		// setTapEnable, and COURT_SELECT waits for a tap.
		switch(nowPhase) {
			//スタートフェイズ
			case BattleDef.TOUCH_ACTION_PHASE.START:
				Skill caseSkill = null;
				foreach(Character memberChara in BattleMgr.myTeam.members.Values) {
					memberChara.charaBattleIconScript.setColorActWhite(false);
					memberChara.charaBattleIconScript.setPower(0);
				}
				// Set when the preferred next role has no eligible member and a fallback role is
				// used. The gauge label is then rebuilt with that fallback nextAction.
				bool krn = false;
				//nextActionのチェック
				switch(actionType) {
					// After a receive the code prefers a toss. If no member can toss, it tries
					// another receive at the irregular power rate, then a spike. For example, if
					// nobody can toss but someone can receive, nextAction becomes RECEIVE and krn
					// is set.
					case BattleDef.ActionType.RECEIVE:
						nextAction = BattleDef.ActionType.TOSS;
						if(actionActWhite(actionType, BattleDef.ActionType.TOSS, false) == false) {
							krn = true;
							nextAction = BattleDef.ActionType.RECEIVE;
							if(actionActWhite(actionType, BattleDef.ActionType.RECEIVE, true) == false) {
								nextAction = BattleDef.ActionType.SPIKE;
								actionActWhite(actionType, BattleDef.ActionType.SPIKE, true);
							}
						}
						break;

					case BattleDef.ActionType.TOSS:
						nextAction = BattleDef.ActionType.SPIKE;
						if(actionActWhite(actionType, BattleDef.ActionType.SPIKE, false) == false) {
							krn = true;
							nextAction = BattleDef.ActionType.RECEIVE;
							actionActWhite(actionType, BattleDef.ActionType.RECEIVE, true);
						}
						break;

					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.SPIKE:
					case BattleDef.ActionType.BLOCK:
					case BattleDef.ActionType.PINCH_SERVE:
						nextAction = BattleDef.ActionType.RECEIVE;
						break;

					default:
						break;
				}

				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "************************ nowAction = " + actionType + "\n************************ nextAction = " + nextAction);

				//レシーブ、ブロックの時以外はコートセレクトのみ。
				if(actionType != BattleDef.ActionType.RECEIVE && actionType != BattleDef.ActionType.BLOCK && charaList[(int)actionType].charaData.position != BattleDef.CharaPos.Li) {
					//相手チームをエスカレーションさせる
					battleMgr.setEnemyTeamCourtSelectEnable(true);
				}

				// The acting chara is matched by masterCharaId. Its icon shows its power at rate
				// 1.0 and the action effect.
				foreach(Character memberChara in BattleMgr.myTeam.members.Values) {
					if(memberChara.charaData.masterCharaId == charaList[(int)actionType].charaData.masterCharaId) {
						float tempEnd = memberChara.getActionStatus(actionType, 1.0f);
						memberChara.charaBattleIconScript.setPower((int)tempEnd);
						memberChara.charaBattleIconScript.setActionEffectEnable(true);
					}
				}
				// Playable actions continue to COURT_ACT, which immediately turns into
				// COURT_SELECT. BLOCK goes straight to fade-out.
				switch(actionType) {
					case BattleDef.ActionType.SERVE:
					case BattleDef.ActionType.RECEIVE:
					case BattleDef.ActionType.TOSS:
					case BattleDef.ActionType.SPIKE:
					case BattleDef.ActionType.PINCH_SERVE:
						if(TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.BATTLE_ACTION_START) == true) {
						}
						nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_ACT;
						break;

					case BattleDef.ActionType.BLOCK:
						nowPhase = BattleDef.TOUCH_ACTION_PHASE.FADE_OUT_ACT;
						break;

					default:
						AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown actionType=" + actionType);
						break;
				}
				if(krn) {
					actionGauge.setCharaData(charaList[(int)actionType].charaData.masterCharaId, charaList[(int)actionType].charaData.position, actionType, nextAction);
				}
				setNextPhase();
				break;
			//スキルフェイズ
			case BattleDef.TOUCH_ACTION_PHASE.SKILL_ACT:
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "touchEnableFalse skill_act");
				// Input stays off for the skill animations, the filter dims the court and the
				// countdown is hidden.
				touchEnable = false;
				filterEnable(true);
				if(actionGauge != null) {
					actionGauge.countDownParentObj.SetActive(false);
				}
				BattleDef.ActionType skill = actionType;
				if(skill == BattleDef.ActionType.TWO_ATTACK) {
					skill = BattleDef.ActionType.TOSS;
				}

				// reservData.memoryData must be set. Without a skill, the code moves straight on
				// to BOND_ACT.
				Skill sk = reservData.memoryData.skillData;

				if(sk == null) {
					AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "no SkillData actionType = " + actionType);
					nowPhase = BattleDef.TOUCH_ACTION_PHASE.BOND_ACT;
					setNextPhase();
				} else {
					miniGameMemorySkill.gameObject.SetActive(true);
					// The memory view shows the acting chara's status for the enemy team when the
					// action is the enemy's.
					BattleDef.TeamType team = BattleDef.TeamType.MY_TEAM;
					if(isEnemyAction == true) {
						team = BattleDef.TeamType.ENEMY_TEAM;
					}
					miniGameMemorySkill.setData(
							reservData.memoryData,
							sk,
							0,
							charaList[(int)actionType].getStaminaStatus(),
							BattleDef.LOG_POWER_TYPE.ATTACK,
							true,
							0,
							team,
							BattleDef.TOUCH_ACTION_RESULT.NONE
					);
					//思い出スキルポイント表示
					miniGameMemorySkill.getPowerValue().hideNumver();
					if(actionGauge != null) {
						actionGauge.statusOff();
					}

					//強化アバターに使用する補正値
					Character.Status	memoryAddStatus = new Character.Status();
					// The buff is applied to the slot for skill, which is TOSS for a two-attack,
					// and the returned status's total is added to buffPower. For example, 500 plus
					// an added total of 120 makes 620, and the counter animates from 500 to 620.
					memoryAddStatus = charaList[(int)skill].addBuffStatus(Character.BuffType.MEMORY_SKILL, sk);
					int prePower = buffPower;
					buffPower = buffPower + memoryAddStatus.calcTotalPower();
					float animationWaitTime = 0.0f;
					if(actionGauge != null) {
						animationWaitTime = actionGauge.powerUpPointCounter(prePower, buffPower, actionType);
						actionGauge.setPointCounterColor(isEnemyAction);
						actionGauge.setAddStatus(skill);
						actionGauge.upGaugeRate(nowPhase, memoryAddStatus, skill);
					}

					updateActionGaugeValueCall();
					UITweener longTween = Utility.getLongTimeTween(miniGameMemorySkill.transform);
					// Waits for the longest memory tween plus the counter time. nowPhase is set to
					// BOND_ACT so that the coroutine's setNextPhase call runs the bond phase.
					StartCoroutine(coroutineSkillEndTime(longTween.duration + longTween.delay + animationWaitTime));
					nowPhase = BattleDef.TOUCH_ACTION_PHASE.BOND_ACT;
				}
				break;
			//絆フェイズ
			case BattleDef.TOUCH_ACTION_PHASE.BOND_ACT:
				// Every bond pass first removes the views from the previous pass.
				if(miniGameMemorySkill != null) {
					Destroy(miniGameMemorySkill.gameObject);
				}
				if(miniGameBondsSkill != null) {
					Destroy(miniGameBondsSkill.gameObject);
				}
				//絆なしの場合
				if((reservData.bondData == null || reservData.bondData.bondSkill == null) && reservData.actionBondList.Count == 0) {
					if(isEnemyAction == true) {
						nowPhase = BattleDef.TOUCH_ACTION_PHASE.FADE_OUT_ACT;
						setNextPhase();
					} else {
						nowPhase = BattleDef.TOUCH_ACTION_PHASE.GAUGE_SELECT;
						setNextPhase();
					}
					return;
				} else {
					skill = actionType;
					//星２の場合トスで絆を絞る
					if(skill == BattleDef.ActionType.TWO_ATTACK) {
						skill = BattleDef.ActionType.TOSS;
					}
					BondsSkill sb = new BondsSkill();
					int targetCharaID = 0;
					if(reservData.bondData != null && reservData.bondData.bondSkill != null) {
						sb.setSkillData(reservData.bondData.bondSkill);
						sb.partnerID = reservData.bondData.partnerId;
						sb.charaID = reservData.actionCharaData.masterCharaId;
						targetCharaID = reservData.actionCharaData.userCharaId;
						// A bond from bondData is used only once, because bondData is cleared and
						// actionCharaData is set to null here. That field is read again below
						// (actionCharaData.masterCharaId) whenever actionBondList still has
						// entries, so this path must run last.
						reservData.actionCharaData = null;
						reservData.bondData = null;
					} else {
						sb.setSkillData(reservData.actionBondList[0].bondSkill);
						sb.partnerID = reservData.actionBondList[0].partnerId;
						sb.charaID = reservData.actionCharaData.masterCharaId;
						targetCharaID = reservData.actionCharaData.userCharaId;
						reservData.actionBondList.RemoveAt(0);		//実施リストから削除する。
					}
						// When the partner stands in a libero or backward spot, each of the five
						// bonus stats is multiplied by the court power-up rate, and the int cast
						// truncates each product toward zero.
						foreach(KeyValuePair<BattleDef.StandCharaPosType, int> charapair in battleMgr.getTeam(BattleDef.TeamType.MY_TEAM).memberIDList) {
						if(charapair.Value == 0) {
							continue;
						}
						
						if(AppMgr.charaDataList.ContainsKey(charapair.Value) == false) {
							continue;
						}

						CharaData	checkChara = AppMgr.charaDataList[charapair.Value];

						if(checkChara.masterCharaId == sb.partnerID) {
							if (Character.getStandPosType(charapair.Key) == BattleDef.CharaPosType.LIBERO || Character.getStandPosType(charapair.Key) == BattleDef.CharaPosType.BACKWARD) {
								sb.addStatus.power = (int)(sb.addStatus.power * BattleDef.MINI_GAME_BONDS_SKILL_COURT_POWER_UP_RATE);
								sb.addStatus.speed = (int)(sb.addStatus.speed * BattleDef.MINI_GAME_BONDS_SKILL_COURT_POWER_UP_RATE);
								sb.addStatus.technique = (int)(sb.addStatus.technique * BattleDef.MINI_GAME_BONDS_SKILL_COURT_POWER_UP_RATE);
								sb.addStatus.brain = (int)(sb.addStatus.brain * BattleDef.MINI_GAME_BONDS_SKILL_COURT_POWER_UP_RATE);
								sb.addStatus.jump = (int)(sb.addStatus.jump * BattleDef.MINI_GAME_BONDS_SKILL_COURT_POWER_UP_RATE);
							}
							break;
						}
					}

					miniGameBondsSkill = MiniGameBond.copyInstance(transform, battleMgr.dummyBond);
					//絆スキルポイント表示
					longTween = Utility.getLongTimeTween(miniGameBondsSkill.transform);
					miniGameBondsSkill.getPowerValue().hideNumver();
					miniGameBondsSkill.setData(
							sb,
							0,
							charaList[(int)skill].getStaminaStatus(),
							actionType,
							BattleDef.LOG_POWER_TYPE.ATTACK,
							true
					);
					charaList[(int)skill].addBuffStatus(Character.BuffType.BONDS, sb);
					//強化アバターに使用する補正値
					Character.Status bondsAddStatus = new Character.Status();
					// The status returned here, not the one from the BONDS call above, drives the
					// gauge rate and buffPower.
					bondsAddStatus = charaList[(int)skill].addBuffStatus(Character.BuffType.MEMORY_SKILL, sb);
					// Unlike SKILL_ACT, this branch uses actionGauge without a null check, so a
					// gauge must exist during bond passes.
					actionGauge.setAddStatus(skill);
					actionGauge.upGaugeRate(nowPhase, bondsAddStatus, skill);
					updateActionGaugeValueCall();
					prePower = buffPower;
					buffPower = buffPower + bondsAddStatus.calcTotalPower();
					animationWaitTime = actionGauge.powerUpPointCounter(prePower, buffPower, skill);
					actionGauge.setPointCounterColor(isEnemyAction);
					StartCoroutine(coroutineSkillEndTime(longTween.delay + longTween.duration + animationWaitTime));
				}
				break;
			//ゲージセレクトフェイズ
			case BattleDef.TOUCH_ACTION_PHASE.GAUGE_SELECT:
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "touchEnableFalse gauge_select setNext");
				// Input stays off until the gauge's start coroutine calls setTapEnable by name.
				touchEnable = false;
				StartCoroutine(actionGauge.gaugeStart(this, "setTapEnable"));
				break;
			//コートセレクトフェイズ
			case BattleDef.TOUCH_ACTION_PHASE.COURT_ACT:
				// The court target collider is switched on only for non-receive actions when slot
				// 3 is not a libero. Input is enabled at once for COURT_SELECT.
				target.setMgr(this);
				bool liber = charaList[3] != null && charaList[3].charaData.position == BattleDef.CharaPos.Li;
				if(actionType != BattleDef.ActionType.RECEIVE && liber == false) {
					target.collideOn();
				}
				nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT;
				setTapEnable();
				break;
			//ゲージ結果表示フェイズ
			case BattleDef.TOUCH_ACTION_PHASE.GAUGE_RESULT:
				// Reached from the gauge tween callback after setTouchActionResult has set
				// GAUGE_RESULT. It removes the hand and falls through to fade-out.
				if(actionGauge != null) {
					actionGauge.deleteHand();
				}
				nowPhase = BattleDef.TOUCH_ACTION_PHASE.FADE_OUT_ACT;
				setNextPhase();
				break;
			//フェードアウトフェイズ
			case BattleDef.TOUCH_ACTION_PHASE.FADE_OUT_ACT:
				// Tears the action down. It destroys the target and skill views and clears icon
				// states for both teams. It also removes memory and bond buffs, but only from
				// charas in charaList that have a non-empty skillList.
				if(target!=null) {
					Destroy(target.gameObject);
				}
				foreach(Character memberChara in BattleMgr.myTeam.members.Values) {
					if(memberChara == null) {
						continue;
					}
					memberChara.charaBattleIconScript.setColorActWhite(false);
					memberChara.charaBattleIconScript.setPower(0);
					memberChara.charaBattleIconScript.setColorAct(false);
				}
				foreach(Character memberChara in BattleMgr.enemyTeam.members.Values) {
					if(memberChara == null) {
						continue;
					}
					memberChara.charaBattleIconScript.setColorActWhite(false);
					memberChara.charaBattleIconScript.setPower(0);
					memberChara.charaBattleIconScript.setColorAct(false);
				}
				foreach(Character acChara in charaList) {
					if(acChara == null) {
						continue;
					}
					if(acChara.skillList.Count <= 0) {
						continue;
					}
					acChara.removeBuffStatus(Character.BuffType.MEMORY_SKILL);
					acChara.removeBuffStatus(Character.BuffType.BONDS);
				}

				if(miniGameMemorySkill != null) {
					Destroy(miniGameMemorySkill.gameObject);
				}

				if(miniGameBondsSkill != null) {
					Destroy(miniGameBondsSkill.gameObject);
				}

				if(actionGauge != null) {
					// Saved so that the next setTouchAction for this action type starts from these
					// widths and this timer.
					actionGaugeNiceList[actionType] = (float)actionGauge.getNiceGaugeWidth();
					actionGaugeDonpishaList[actionType] = (float)actionGauge.getDonpishaGaugeWidth();
					actionCountDownList[actionType] = actionGauge.countDownTimer;
					Destroy(actionGauge.gameObject);
				}

				nowPhase = BattleDef.TOUCH_ACTION_PHASE.END;

				foreach(ASSET	unLoad in loadAssetList) {
					AssetBundleManager.UnloadAssetBundle(unLoad.bundleName);
				}
				Resources.UnloadUnusedAssets();
				loadAssetList.Clear();
				battleMgr.setEnemyTeamCourtSelectEnable(false);
				// Restores the frame rate that the skill path raised to 60.
				Application.targetFrameRate = 30;
				touchEnable = false;
				filterEnable(false);
				gameObject.SetActive(false);
				break;

			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown nowPhase=" + nowPhase);
				break;
		}
	}

	//コートセレクトでのアクション（次に動くロールの選択）、ゲージセレクトでのアクション（SUCCESSやGREAT）
	public void setTapNextPhase(RaycastHit[] hits) {
		// In COURT_SELECT each hit is checked against the rules for the acting role, and a handled
		// hit clears touchEnable. In GAUGE_SELECT the bar position is scored into actionResult,
		// buffPower and touchResultList.
		Vector3 tempPos = new Vector3();
		Character targetChara = null;
		switch(nowPhase) {
			case BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT:
				if(actionGauge == null) {
					return;
				}
				foreach(RaycastHit hit in hits) {
					GameObject action = hit.collider.gameObject;
					// The tap is converted to this object's local space with z flattened, so
					// getBallTargetPos can compare its y.
					tempPos = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
					tempPos.z = 0f;

					switch(actionType) {
						case BattleDef.ActionType.TOSS:
						case BattleDef.ActionType.TWO_ATTACK:
							// During a toss, tapping an opponent when slot 3 is not a libero turns
							// the action into a two-attack. Slot 3 is copied to slot 7 and the
							// opponent goes into slot 2, then the method returns without the
							// fade-out below, so nowPhase is unchanged.
							if(action.tag == BattleDef.TEAM_TYPE_TXT[1] && charaList[3].charaData.position != BattleDef.CharaPos.Li) {
								targetChara = action.GetComponent<Character>();
								actionBallType = getBallTargetPos(targetChara.charaData.nowStandPos, tempPos);

								actionType = BattleDef.ActionType.TWO_ATTACK;
								AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "*************two*********************");
								charaList[7] = charaList[3];
								charaList[2] = targetChara;

								//target選択したキャラ
								selectCharacter = charaList[2];
								AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "two_attack_touch");
								touchEnable = false;
								return;
							}
							// Only own-team charas count here, excluding the tosser in slot 3.
							if(action.tag != BattleDef.TEAM_TYPE_TXT[0] || action.name == charaList[3].name) {
								continue;
							}
							targetChara = action.GetComponent<Character>();
							// The slot and selectCharacter are assigned before the eligibility
							// checks below, so a hit skipped by them still leaves that chara in
							// the slot.
							charaList[(int)nextAction] = targetChara;
							selectCharacter = charaList[(int)nextAction];
							if(battleMgr.isActionSprite(targetChara.charaData.masterCharaId, nextAction) == false) {
								continue;
							}
							if(Character.getStandPosType(charaList[(int)nextAction].charaData.nowStandPos) == BattleDef.CharaPosType.BENCH) {
								continue;
							}
							// A backward-row target lowers both static rates by the backward
							// constant before the stamina-difference bonus is added.
							if(Character.getStandPosType(charaList[(int)nextAction].charaData.nowStandPos) == BattleDef.CharaPosType.BACKWARD) {
								TouchActionGauge.gaugeBoostRateSuccess -= BattleDef.TOUCH_ACTION_POINT_GAUGE_BOOST_RATE_BACKWARD;
								TouchActionGauge.gaugeBoostRateGreat -= BattleDef.TOUCH_ACTION_POINT_GAUGE_BOOST_RATE_BACKWARD;
							}
							Character.Status tossStatus = charaList[(int)actionType].getStaminaStatus();
							Character.Status nextStatus = charaList[(int)nextAction].getStaminaStatus();
							TouchActionGauge.gaugeBoostRateGreat += TouchActionGauge.getstatusDiffGreatGaugeRate(actionType, tossStatus, nextStatus);
							TouchActionGauge.gaugeBoostRateSuccess += TouchActionGauge.getstatusDiffGaugeRate(actionType, tossStatus, nextStatus);
							charaList[(int)nextAction].charaBattleIconScript.setColorAct(true);
							foreach(Character memberChara in charaList[(int)actionType].team.members.Values) {
								memberChara.charaBattleIconScript.setColorActWhite(false);
								memberChara.charaBattleIconScript.setPower(0);
							}
							AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "toss_touch");
							touchEnable = false;
							break;

						case BattleDef.ActionType.RECEIVE:

							// A receive may pass to any own-team chara except the one in slot 2.
							if(action.tag != BattleDef.TEAM_TYPE_TXT[0] || action.name == charaList[2].name) {
								continue;
							}
							targetChara = action.GetComponent<Character>();
							// Until the tutorial is cleared, a receive can hand the toss only to a
							// libero.
							if(!TutorialMgr.Instance.isCleared() && targetChara.charaData.position != BattleDef.CharaPos.Li && nextAction == BattleDef.ActionType.TOSS) {
								continue;
							}
							if(Character.getStandPosType(targetChara.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH) {
								continue;
							}
							if(battleMgr.isActionSprite(targetChara.charaData.masterCharaId, nextAction) == false) {
								continue;
							}
							foreach(Character memberChara in charaList[(int)actionType].team.members.Values) {
								memberChara.charaBattleIconScript.setColorActWhite(false);
								memberChara.charaBattleIconScript.setPower(0);
							}

							//ターゲットの変更
							charaList[(int)nextAction] = targetChara;

							//target選択したキャラ
							selectCharacter = targetChara;
							AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "receive_touch");
							touchEnable = false;
							break;

						case BattleDef.ActionType.SERVE:
						case BattleDef.ActionType.SPIKE:
						case BattleDef.ActionType.PINCH_SERVE:
							// For serve and spike, tapping a forward opponent makes that chara the
							// blocker and looks up the receiver through the cover and miss-cover
							// lookups. Tapping a backward opponent takes the blocker from the
							// cover lookup and the receiver from miss-cover. The receiver is
							// flagged as a receive cover only when its masterCharaId differs from
							// the id noted first.
							if(action.tag == BattleDef.TEAM_TYPE_TXT[1]) {
								targetChara = action.GetComponent<Character>();
								Character blocker = null;
								Character cover = null;
								if(Character.getStandPosType(targetChara.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH) {
									continue;
								}
								actionBallType = getBallTargetPos(targetChara.charaData.nowStandPos, tempPos);

								int targetCharaID = targetChara.charaData.masterCharaId;
									switch(Character.getStandPosType(targetChara.charaData.nowStandPos)) {
										//前か後ろかのパターン
										case BattleDef.CharaPosType.FORWARD:
											blocker = targetChara;
											cover = targetChara.team.getCoverBlockReceiveCharaData(targetChara);
											targetCharaID = cover.charaData.masterCharaId;
											cover = targetChara.team.getMissCoverCharaData(BattleDef.ActionType.RECEIVE, cover);
											battleMgr.getTouchAction().setReceiveCover(cover.charaData.userCharaId, false);
											if(cover.charaData.masterCharaId != targetCharaID) {
												battleMgr.getTouchAction().setReceiveCover(cover.charaData.userCharaId, true);
											}
											break;

										case BattleDef.CharaPosType.BACKWARD:
											blocker = targetChara.team.getCoverBlockReceiveCharaData(targetChara);
											cover = targetChara.team.getMissCoverCharaData(BattleDef.ActionType.RECEIVE, targetChara);
											battleMgr.getTouchAction().setReceiveCover(cover.charaData.userCharaId, false);
											if(cover.charaData.masterCharaId != targetCharaID) {
												battleMgr.getTouchAction().setReceiveCover(cover.charaData.userCharaId, true);
											}
											break;

										case BattleDef.CharaPosType.LIBERO:
										case BattleDef.CharaPosType.SUPPORT:
										case BattleDef.CharaPosType.BENCH:
											AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[setTapNextPhase] error PositionType" + Character.getStandPosType(targetChara.charaData.nowStandPos));
											break;

										default:
											AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[setTapNextPhase] unkwnown PositionType" + Character.getStandPosType(targetChara.charaData.nowStandPos));
											break;
									}

								// Slot 5 takes the blocker and slot 2 the receiver. For libero or
								// support stand types both are still null here.
								charaList[5] = blocker;
								charaList[2] = cover;

								//選択ターゲットキャラ
								selectCharacter = cover;
								AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "serve_spike_touch");
								touchEnable = false;
								return;
							}
							break;

						//ブロック
						case BattleDef.ActionType.BLOCK:
							AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "error actionType=" + actionType);
							break;

						default:
							AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown actionType=" + actionType);
							break;
					}
					// Reached after a handled toss or receive hit, or after an unlisted action
					// type. Fade-out runs whenever touchEnable is false at this point.
					if(touchEnable == false) {
						AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "enable_off last");
						nowPhase = BattleDef.TOUCH_ACTION_PHASE.FADE_OUT_ACT;
						setNextPhase();
					}
				}
				break;

			//ゲージセレクトフェイズ
			case BattleDef.TOUCH_ACTION_PHASE.GAUGE_SELECT:
				//ゲージが表示状態でないなら何もしない。
				if(actionGauge.isBarAnimation == false) {
					return;
				}
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "touchEnableFalse gauge_select tap");
				touchEnable = false;

				if(target != null) {
					Destroy(target.gameObject);
				}
				actionGauge.barConfirm();

				// Raycasting at the bar's screen position shows which band sprite the bar is over.
				Vector3 gaugeHitPos = Camera.main.WorldToScreenPoint(actionGauge.getBarObj().transform.position);
				RaycastHit[] barhit = setRaycast(gaugeHitPos);
				bool flagGreat = false;
				bool flagSuccess = false;

				//success位置
				UISprite successObjParam = actionGauge.gaugeSuccessSprite;
				UISprite greatObjParam = actionGauge.gaugeGreatSprite;
				actionSuccsessRate = BattleDef.TOUCH_ACTION_MISS_RATE;
				//GreatとSuccessのどちらを押したか
				foreach(RaycastHit hitObj in barhit) {
					GameObject successObj = hitObj.collider.gameObject;

					if(successObj.name.IndexOf("Success") >= 0) {
						// This gives 0 at the great band's edge and 1 at the success band's outer
						// edge, snapped to 0 below 0.1 and to 1 above 0.9. For example, a great
						// width of 100, a success width of 300 and a bar at x −100 give
						// (100−50)/(150−50) = 0.5, a rate halfway between MAX and MIN.
						float centerMotion = ((Mathf.Abs(actionGauge.getBarObj().transform.localPosition.x) - greatObjParam.width/2f) / (successObjParam.width/2f - greatObjParam.width/2f));
						if(centerMotion <= 0.1f) {
							centerMotion = 0.0f;
						}
						if(centerMotion >= 0.9f) {
							centerMotion = 1.0f;
						}
						actionSuccsessRate = BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX - (BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX - BattleDef.TOUCH_ACTION_SUCCESS_RATE_MIN) * centerMotion;
						actionSuccsessRate = Mathf.Min(BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX, (Mathf.Max(actionSuccsessRate, BattleDef.TOUCH_ACTION_SUCCESS_RATE_MIN)));
						flagSuccess = true;
					} else if(successObj.name.IndexOf("Great") >= 0) {
						flagGreat = true;
						actionSuccsessRate = BattleDef.TOUCH_ACTION_DONPISHA_RATE;
						break;
					}
				}
		//スキルアップを先に加算
				buffPower = actionGauge.powerUp(buffPower, actionSuccsessRate, actionType);

				//どこを押したか
				actionResult = BattleDef.TOUCH_ACTION_RESULT.MISS;
				if(flagGreat == true) {
					actionResult = BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS;
						battleMgr.objSound.PlaySE(38, true);
						actionGauge.gaugeVibration();
				} else if(flagSuccess == true) {
						battleMgr.objSound.PlaySE(39, true);
					actionResult = BattleDef.TOUCH_ACTION_RESULT.SUCCESS;
				} else {
					battleMgr.objSound.PlaySE(40, true);
				}
				battleMgr.objSound.PlaySE(41, true);

				actionGauge.startResultHand(actionResult, 
						charaList[(int)actionType].charaData.handType,
						actionType);
				
				// setTouchActionResult below sets GAUGE_RESULT first, so when the longest gauge
				// tween finishes, this callback runs GAUGE_RESULT and then fade-out.
				EventDelegate.Add(Utility.getLongTimeTween(actionGauge.transform).onFinished, setNextPhase);

				//タップエフェクト
				gaugeHitPos.z = 1f;
				// The tap effect is placed at the bar through the 3D camera with z at 1 and
				// destroyed after a fixed time.
				GameObject tapEffect = Instantiate(Resources.Load("Prefab/EFFECT/" + BattleDef.TOUCH_ACTION_TAP_EFFECT_PREFAB_NAME)) as GameObject;
				tapEffect.transform.parent = BattleMgr.effectObj.transform;
				tapEffect.transform.localScale = Vector3.one;
				tapEffect.transform.position = BattleMgr.threeDCameraObj.ScreenToWorldPoint(gaugeHitPos);
				tapEffect.name = BattleDef.TOUCH_ACTION_TAP_EFFECT_PREFAB_NAME;
				Destroy(tapEffect, BattleDef.TOUCH_ACTION_TAP_EFFECT_DESTROYER_TIME);
				setTouchActionResult(actionResult);
				break;
		}
	}

	public void setTapEnable() {
		touchEnable = true;
	}

	public void setTouchActionResult(BattleDef.TOUCH_ACTION_RESULT tempResultType) {
		// Stored under the current action type. The array is replaced at the next setup.
		touchResultList[(int)actionType] = tempResultType;

		nowPhase = BattleDef.TOUCH_ACTION_PHASE.GAUGE_RESULT;
	}

	public BattleDef.TOUCH_ACTION_PHASE getNowPhase() {
		return nowPhase;
	}

	/// <summary>
	/// The column comes from the stand position (1 and 2 left, 4 and 5 right, 3 and 6 centre) and
	/// the row from the tap height: above 230 is top, below 0 is bottom, anything else is middle. A
	/// tap at y 100 on POSITION4 gives MIDDLE_RIGHT. An unknown stand position returns NONE and
	/// logs an error.
	/// </summary>
	public BattleDef.ActionResultBallPos getBallTargetPos(BattleDef.StandCharaPosType charaStand, Vector3 tapPos) {
		BattleDef.ActionResultBallPos targetPos = BattleDef.ActionResultBallPos.NONE;

		switch(charaStand) {
			case BattleDef.StandCharaPosType.POSITION1:
			case BattleDef.StandCharaPosType.POSITION2:
				if(tapPos.y > 230f) {
					targetPos = BattleDef.ActionResultBallPos.TOP_LEFT;
				} else if(tapPos.y < 0f) {
					targetPos = BattleDef.ActionResultBallPos.BOTTOM_LEFT;
				} else {
					targetPos = BattleDef.ActionResultBallPos.MIDDLE_LEFT;
				}
				break;

			case BattleDef.StandCharaPosType.POSITION4:
			case BattleDef.StandCharaPosType.POSITION5:
				if(tapPos.y > 230f) {
					targetPos = BattleDef.ActionResultBallPos.TOP_RIGHT;
				} else if(tapPos.y < 0f) {
					targetPos = BattleDef.ActionResultBallPos.BOTTOM_RIGHT;
				} else {
					targetPos = BattleDef.ActionResultBallPos.MIDDLE_RIGHT;
				}
				break;

			case BattleDef.StandCharaPosType.POSITION3:
			case BattleDef.StandCharaPosType.POSITION6:
				if(tapPos.y > 230f) {
					targetPos = BattleDef.ActionResultBallPos.CENTER_TOP;
				} else if(tapPos.y < 0f) {
					targetPos = BattleDef.ActionResultBallPos.CENTER_BOTTOM;
				} else {
					targetPos = BattleDef.ActionResultBallPos.CENTER_MIDDLE;
				}
				break;
			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[setBallPos] unkwnown StandPos" + charaStand);
				break;
		}
		return targetPos;
	}

	public void setTweenPos(TweenPosition tweenPosPrefab, Vector3 startPos, Vector3 endPos, List<EventDelegate> callBack = null) {
		tweenPosPrefab.from = startPos;

		tweenPosPrefab.to = endPos;
		// The whole onFinished list is replaced, so the default null removes any earlier
		// callbacks, and the tween restarts from its beginning.
		tweenPosPrefab.onFinished = callBack;
		tweenPosPrefab.ResetToBeginning();
		tweenPosPrefab.PlayForward();
	}

	/// <summary>
	/// Defaults to the mouse position and casts through Camera.main up to 10000 units. RaycastAll
	/// returns hits in no guaranteed order, so "first hit" logic elsewhere depends on that order.
	/// </summary>
	public static RaycastHit[] setRaycast(Vector3? pos = null) {
		if(pos == null) {
			pos = Input.mousePosition;
		}
		float distance = 10000f;
		Ray ray = Camera.main.ScreenPointToRay(pos.Value);
		return Physics.RaycastAll(ray, distance);
	}

	public void setMagnetTweenScaleActiveMyTeamAll(bool enable) {
		foreach(Character acChara in BattleMgr.myTeam.members.Values) {
			if(Character.getStandPosType(acChara.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH) {
				continue;
			}
			acChara.charaBattleIconScript.setMagnetTweenScale(enable);
		}
	}

	/// <summary>
	/// When barGaugeFinish returns false, this acts as a tap at the current mouse position. It does
	/// nothing if the cursor is over no collider.
	/// </summary>
	public void gaugeRoundFinish() {
		bool isFinish = actionGauge.barGaugeFinish();
		if(isFinish == false) {
			//実質自動タップ
			RaycastHit[] hits;
			hits = setRaycast();
			if(hits.Length > 0) {
				setTapNextPhase(hits);
			}
		}
	}

	public int getActionPower() {
		//思い出ポイント＋絆ポイント
		return buffPower;
	}

	//フィルターのＯＮＯＦＦ
	public void filterEnable(bool enable) {
		filterBlack.gameObject.SetActive(enable);
	}

	public TouchActionGauge getActionGauge() {
		if(actionGauge == null) {
			return null;
		}
		return actionGauge;
	}

	//個別のアクションで最初に実施する
	public bool actionActWhite(BattleDef.ActionType act, BattleDef.ActionType next, bool irregular) {
		// Highlights every own member who can take role next after the chara in slot act, and
		// shows each one's projected power. It returns true if at least one is highlighted. It
		// skips the actor, bench and libero spots; when actionCount is 3 it only clears highlights
		// and returns false.
		bool OK = false;

		//得点可能なキャラがいない場合はfalse
		if(charaList[(int)act] == null) {
			// An empty slot returns false before any highlights are cleared.
			return OK;
		}

		foreach(Character memberChara in BattleMgr.myTeam.members.Values) {
			memberChara.charaBattleIconScript.setColorActWhite(false);
			if(actionCount == 3) {
				continue;
			} else {
				//先頭キャラは遊撃開始を考慮しない
				if(memberChara.charaData.masterCharaId == charaList[(int)act].charaData.masterCharaId) {
					continue;
				}
				//戦闘キャラがサポートあるいは控えの場合
				if(Character.getStandPosType(memberChara.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH) {
					continue;
				}
				if(Character.getStandPosType(memberChara.charaData.nowStandPos) == BattleDef.CharaPosType.LIBERO) {
					continue;
				}
				// This check reads the nextAction field, not the next parameter.
				if(!TutorialMgr.Instance.isCleared() && memberChara.charaData.position != BattleDef.CharaPos.Li && nextAction == BattleDef.ActionType.TOSS) {
					continue;
				}

				if(battleMgr.isActionSprite(memberChara.charaData.masterCharaId, next) == true) {
					memberChara.charaBattleIconScript.setColorActWhite(true);
					// The miss-change power rate applies only while the preview power is computed
					// and is reset to 1 right after.
					if(irregular == true) {
						memberChara.setCoverPowerRate(BattleDef.ACTION_MISS_CHANGE_ACTION_POWER_RATE);
					}
					float end = memberChara.getActionStatus(next, 1.0f);
					memberChara.charaBattleIconScript.setPower((int)end);
					memberChara.setCoverPowerRate(1f);
					OK = true;
					
					// Shows the deck bonus icon when the actor and the candidate form a pair
					// bonus. For a spike, the candidate's own bonus is tried when there is no pair
					// bonus.
					DeckBonusData deckBonus = battleMgr.deckBonus.getDeckBonusData(BattleDef.TeamType.MY_TEAM, act, charaList[(int)act].charaData, memberChara.charaData);
					memberChara.charaBattleIconScript.setDeckBonusOK(false);
					if (deckBonus != null) {
						memberChara.charaBattleIconScript.setDeckBonusOK(true);
						memberChara.charaBattleIconScript.setExertionIcon(deckBonus.isEquipment);
					} else{
						if(next == BattleDef.ActionType.SPIKE) {
							deckBonus = battleMgr.deckBonus.getDeckBonusData(BattleDef.TeamType.MY_TEAM, next, memberChara.charaData, null);
							if (deckBonus != null) {
								memberChara.charaBattleIconScript.setDeckBonusOK(true);
								memberChara.charaBattleIconScript.setExertionIcon(deckBonus.isEquipment);
							}
						}
					}
				}
			}
		}
		return OK;
	}

	//スキルタイムエンド専用
	private IEnumerator coroutineSkillEnd(UITweener longTween) {
		// Same countdown as coroutineSkillEndTime, with the wait taken from a tween's duration
		// plus delay.
		skipTimer = longTween.duration + longTween.delay;
		while(skipTimer > 0.0f) {
			skipTimer -= Time.deltaTime;
			yield return 0;
		}
		setNextPhase();
	}

	private IEnumerator coroutineSkillEndTime(float delayTime) {
		// A delay of zero or less calls setNextPhase at once, inside the StartCoroutine call.
		skipTimer = delayTime;
		while(skipTimer > 0.0f) {
			skipTimer -= Time.deltaTime;
			yield return 0;
		}
		setNextPhase();
	}

	public bool getReceiveCover(int userCharaID) {
		if(isReceiveCoverList.ContainsKey(userCharaID) == false) {
				return false;
			}

		return isReceiveCoverList[userCharaID];
	}
	public void setReceiveCover(int userCharaID, bool enable) {
		// Overwrites any earlier flag for this chara.
		isReceiveCoverList[userCharaID] = enable;
	}
}
