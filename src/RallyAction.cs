/*
 * Runs the rally mini-game shown over a battle, from its opening screen to the final score and
 * team-gauge update. rallyStart builds the start screen; actionSelectStart queues planned actions
 * in actionCharaDataList and shows a select log whose buttons lead to startTouchAction and
 * touchActionCourtCoroutine, which run BattleMgr's touch action and store its powers and gauge
 * results. setCharaCutin turns each action into a power via getActionPower, then plays the cut-in,
 * point roll and ball in sequence until ballInFinish. resultCourt, resultJudgeIn, endRallyCallBack
 * and gaugeUpCoroutine close the rally. All steps share the static phase, totalPower,
 * viewPowerType and the skip timer, and Start must create the inactive templates first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static TrainingDef;
using static SurfDef;
using static BattleDef;

/// <summary>
/// ミニゲームのプログラムクラス
/// </summary>
public class RallyAction : MonoBehaviour {

	/// <summary>
	/// ミニゲームの進行フェーズ
	/// </summary>
	public enum RallyPhase {
		/// <summary>練習開始</summary>
		START = 0,
		/// <summary>アクション選択</summary>
		ACTION_SELECT = 1,
		/// <summary>コート演出開始</summary>
		COURT_SELECT = 2,
		/// <summary>メモリースキル演出</summary>
		SKILL_MEMORY = 3,
		/// <summary>特殊青スキル演出</summary>
		SKILL_BONDS = 4,
		/// <summary>ゲージ演出</summary>
		GAUGE = 5,
		/// <summary>キャラ登場演出</summary>
		CHARA_IN = 6,
		/// <summary>ボールの登場</summary>
		BALL_IN = 7,
		/// <summary>デッキボーナス時の動作</summary>
		DECK_BONUS = 8,
		/// <summary>ミス演出開始</summary>
		RESULT = 9,
		/// <summary>入力待機</summary>
		WAIT = 10,
		/// <summary>フローの終了</summary>
		END = 11,
	}

	/// <summary>
	/// 現在のミニゲーム進行フェーズ
	/// </summary>
	public static RallyPhase phase = RallyPhase.END;

	/// <summary>
	/// スパイクやアタックの際に記録する構造体
	/// </summary>
	public struct ActionData {
		/// <summary>
		/// 行動するキャラデータ
		/// </summary>
		public CharaData charaData;
		/// <summary>
		/// スキルデータ
		/// </summary>
		public MemoryData memoryData;
		/// <summary>
		/// アクションデータ
		/// </summary>
		public ActionType action;
	}

	/// <summary>
	/// Counts point-counter side switches caused by a receive or block in powerCounterCoroutine;
	/// zeroed in gaugeUpCoroutine and read through getRallyCount.
	/// </summary>
	private int rallyCount = 0;

	/// <summary>
	/// バトル管理クラス
	/// </summary>
	private BattleMgr battleMgr;
	/// <summary>
	/// Team that resultCourt returns as the point winner; set from resultCourt's point argument or
	/// by checkPowerType, and it picks both the random ball prefab range and the win or lose label
	/// set.
	/// </summary>
	private BattleDef.TeamType pointTeam;
	/// <summary>
	/// Voice list instantiated from the last loaded voice bundle; only one is kept, and the
	/// previous one is destroyed before a new one is loaded.
	/// </summary>
	private VoiceList actionCharaVoice;
	/// <summary>
	/// アクションログ
	/// </summary>
	public ModeStart modeStart;
	/// <summary>
	/// Created on first use in actionSelectStart, with its three buttons wired to the tap handlers
	/// by method name.
	/// </summary>
	private SelectLog selectLog;
	/// <summary>
	/// Created once in setCharaCutin and then reused; ballIn and resultCourt reset it rather than
	/// destroy it.
	/// </summary>
	private CharaCutIn charaCutIn;
	private MiniGameBall miniGameBall;
	private MiniGameResult miniGameResult;
	/// <summary>
	/// Size of the running point counter. powerCounterCoroutine stores an absolute value, so it
	/// never goes below zero; which side the points belong to is held in viewPowerType.
	/// </summary>
	private int totalPower;
	private MiniGameJudgeResult miniGameJudgeResult;
	private ModeValueBase modeValueBase;
	/// <summary>
	/// Planned actions for the current rally, in play order; actionCharaIndex is the entry the
	/// select log is currently asking about, and getCharaActionData pops entries from the front.
	/// </summary>
	public List<ActionData> actionCharaDataList = new List<ActionData>();
	public ActionOrder actionOrder;
	public int actionCharaIndex = 0;
	/// <summary>
	/// Serving character placed in the SERVE slot of the character array when a receive, toss or
	/// spike is prepared.
	/// </summary>
	public Character actionServeCharaDataServe;
	/// <summary>
	/// Spiking character placed in the SPIKE slot when a block is prepared.
	/// </summary>
	public Character actionServeCharaDataSpike;
	/// <summary>
	/// Action used to choose the result label in resultJudgeIn and passed to the miss voice in
	/// resultCourt.
	/// </summary>
	private ActionType lastAction;
	/// <summary>
	/// When set, resultJudgeIn shows the BLOCK_OUT label in place of the label chosen from the
	/// action.
	/// </summary>
	private bool isBlockOut;
	private CharaData nowCharaData = new CharaData();
	/// <summary>
	/// Master ID of the last acting character; zero means none recorded yet, and waitStartAssetLoad
	/// loads no voice for zero.
	/// </summary>
	private int lastActionCharaID;
	/// <summary>
	/// Power of each player action from the gauge mini-game, written by startTouchAction and
	/// removed by getActionPower on first use, so each value is applied once.
	/// </summary>
	private Dictionary<ActionType, int> actionSkillPowerList = new Dictionary<ActionType, int>();
	/// <summary>
	/// Gauge result of each player action from startTouchAction; setCharaCutin reads it once and
	/// then sets it back to NONE.
	/// </summary>
	private Dictionary<ActionType, TOUCH_ACTION_RESULT> actionGaugeResultList = new Dictionary<ActionType, TOUCH_ACTION_RESULT> ();
	/// <summary>
	/// Rates left by enemy actions; actionSelectStart sums them into the multiplier for the next
	/// player action and then clears them.
	/// </summary>
	private List<float> actionPlayerPowerRateList = new List<float> ();
	/// <summary>
	/// Rates collected from player actions and skills; the next enemy power calculation in
	/// getActionPower uses and clears them.
	/// </summary>
	private List<float> actionEnemyPowerRateList = new List<float> ();
	/// <summary>
	/// Only when this is MY_TEAM does touchActionCourtCoroutine record the touch action's type as
	/// lastAction.
	/// </summary>
	public BattleDef.TeamType teamType = BattleDef.TeamType.NONE;
	/// <summary>
	/// Team the result screen is coloured for; resultJudgeIn also uses it to turn a player's serve,
	/// receive or toss success into a failure label when it is ENEMY_TEAM.
	/// </summary>
	private BattleDef.TeamType judgeColor;
	/// <summary>
	/// Seconds left in the current skippable wait; each wait loop counts it down by Time.deltaTime.
	/// </summary>
	private float skipTimer = 0f;
	/// <summary>
	/// True while a wait can be cut short; Update clears it on a mouse click, which ends every wait
	/// loop that tests it.
	/// </summary>
	private bool skipFlag = false;
	/// <summary>
	/// アクション演出の実行回数（空中戦のコンボ回数増加に使用する）
	/// </summary>
	private int actionCount = 0;

	// 最大パワー記録関連
	private int maxTotalPower = 0;
	/// <summary>
	/// Parent of the maximum-power display, made active or inactive by createMaxPointCounterEnable
	/// according to NON_LOG_ENABLE.
	/// </summary>
	public GameObject maxPowerParentObj;
	public GameObject maxPowerObj;
	public GameObject maxPowerObjScale;
	/// <summary>
	/// Created in createMaxPointCounterEnable only when NON_LOG_ENABLE is set, so it can be null;
	/// getPower checks it before use.
	/// </summary>
	private PointCountSprite maxPowerCounter;
	private PointCountSprite maxPowerCounterScale;
	/// <summary>
	/// All tweens on maxPowerObjScale, replayed together when a new maximum is shown.
	/// </summary>
	private UITweener[] enterTweens;
	/// <summary>
	/// Maps each new maximum total power to the special-UP bonus part included in it; keys never
	/// repeat because each new maximum is strictly greater than the last.
	/// </summary>
	private Dictionary<int, int> maxTotalPowerDiffDeckBonusSpecialList = new Dictionary<int, int>();
	/// <summary>
	/// Extra points that the special-UP rate added in the last deck bonus; zeroed at rally start,
	/// in resetPower and when the counter switches to the enemy side.
	/// </summary>
	private int totalPowerDiffDeckBonusSpecialPoint = 0;

	/// 最大パワー獲得ボーナス
	/// 最大パワー獲得ボーナスの値
	public PointCounter maxPowerGetBonusCounter;
	/// 最大パワー獲得ボーナス テキストの動き
	public TweenPosition maxPowerGetBonusTween; 
	/// 最大パワー獲得ボーナス BGの動き
	public ABSprite maxPowerGetBonusBGSprite;
	/// 最大パワー獲得ボーナス BGの透明度動き
	public TweenAlpha maxPowerGetBonusBGTween;
	/// <summary>
	/// Bundles loaded during the rally; endRallyCallBack unloads each of them.
	/// </summary>
	private List<ASSET> loadAssetList = new List<ASSET> ();

	/// <summary>
	/// The dummy objects are templates created inactive in Start; the rally clones them with
	/// copyInstance.
	/// </summary>
	private MiniGameJudgeResult dummyJudgeResult;
	private ModeStart dummyModeStart;
	private ActionOrder dummyActionOrder;
	private ModeValueBase dummyModeValueBase;
	private CutInMiss dummyCutinMiss;
	/// <summary>
	/// Live miss cut-in; actionMissBall keeps at most one by destroying the previous instance
	/// first.
	/// </summary>
	private CutInMiss cutInMiss;

	/// <summary>
	/// ポイントカウントのパネル
	/// </summary>
	public UIPanel pointRollPanel;
	/// <summary>
	/// Set to 1 when a deck bonus starts in startDeckBonus.
	/// </summary>
	public int teamSkillFlg = 0;
	/// <summary>
	/// Set to 1 when bonusAddPower applies a special-UP rate.
	/// </summary>
	public int teamSkillBonusFlg = 0;
	[SerializeField]
	private UIButton skillSkipBtn;
	private List<UITweener> startPlayerTweenList = new List<UITweener> ();
	private List<UITweener> startEnemyTweenList = new List<UITweener> ();

	/// <summary>
	///ポイント募集画面の表記が一時的にどっちのポイントか管理
	///途中でスワッチを行うとずれていく部分の修正変数
	/// </summary>
	private BattleDef.TeamType viewPowerType = BattleDef.TeamType.NONE;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		// The cast gives null if the current scene manager is not a BattleMgr;
		// touchActionCourtCoroutine fetches it again in that case.
		battleMgr = AppMgr.getSceneBaseManager () as BattleMgr;

		// Each template is disabled right after creation so it never shows; later clones are made
		// from it, so the other methods need Start to have run first.
		dummyCutinMiss = CutInMiss.createInstance (transform);
		dummyCutinMiss.gameObject.SetActive (false);
		dummyJudgeResult = MiniGameJudgeResult.createInstance (transform);
		dummyJudgeResult.gameObject.SetActive (false);
		dummyModeStart = ModeStart.createInstance (transform);
		dummyModeStart.gameObject.SetActive (false);
		dummyActionOrder = ActionOrder.createInstance (transform);
		dummyActionOrder.gameObject.SetActive (false);
		dummyModeValueBase = ModeValueBase.createModeValueBase (transform);
		dummyModeValueBase.gameObject.SetActive (false);
	}

	void Update () {
		// Clicks are only watched while a skippable wait is running and skipping is enabled.
		if (!SKIP_ENABLE || !skipFlag) {
			return;
		}
		// A click zeroes the timer and the flag, so every loop waiting on skipFlag && skipTimer >
		// 0 ends at its next check.
		if (Input.GetMouseButtonDown (0)) {
			skipTimer = 0;
			skipFlag = false;
		}
	}

	/// <summary>
	/// ミニゲームの結果を表示
	/// </summary>
	/// <param name="colorTeam">着色対象になるチーム</param>
	/// <param name="type">ミニゲーム結果ボール演出タイプ</param>
	/// <param name="point">ポイントを獲得したチーム</param>
	/// <param name="isVoice">レシーブによる相手のアクションボイスを発生(攻防が連続する際にボイスを鳴らさないのに使用)</param>
	/// <returns>ポイントを獲得したチーム</returns>
	public BattleDef.TeamType resultCourt(BattleDef.TeamType colorTeam, ActionResultBallPrefabType type = ActionResultBallPrefabType.NULL, BattleDef.TeamType point = BattleDef.TeamType.NONE, bool isVoice = true) {
		// Only one court result object exists at a time; an earlier one is destroyed first.
		if (miniGameResult != null) {
			Destroy (miniGameResult.gameObject);
		}
		// A net result is labelled as a serve result.
		if (type == ActionResultBallPrefabType.Net) {
			setLastAction (ActionType.SERVE);
		}

		judgeColor = colorTeam;
		modeStart.filterEnable (false);
		phase = RallyPhase.RESULT;
		// When no type is given, an enemy point picks a random prefab type from 4 to 6
		// (Random.Range excludes its int maximum); otherwise the next check picks from 0 to 3.
		if (type == ActionResultBallPrefabType.NULL && pointTeam == BattleDef.TeamType.ENEMY_TEAM) {
			type = (ActionResultBallPrefabType)UnityEngine.Random.Range (4, 7);
		}
		if (type == ActionResultBallPrefabType.NULL) {
			type = (ActionResultBallPrefabType)UnityEngine.Random.Range (0, 4);
		}
		// NONE keeps the pointTeam already set by earlier steps.
		if (point != BattleDef.TeamType.NONE) {
			pointTeam = point;
		}
		// ミスボイスの発生
		if (BattleDef.TeamType.MY_TEAM == colorTeam && isVoice) {
			StartCoroutine (waitStartAssetLoad (lastAction, pointTeam,TeamType.MY_TEAM, lastActionCharaID));
		}
		// The prefab is looked up by the chosen type in BattleMgr's template dictionary.
		miniGameResult = MiniGameResult.copyInstance (transform, battleMgr.dummyMiniGameResultList [type]);
		UITweener t = Utility.getLongTimeTween (miniGameResult.transform);

		modeStart.closeScroll ();

		// A Miss result does not chain to the judge label; actionMissBall calls endRallyCallBack
		// itself after its own cut-in.
		if (type != ActionResultBallPrefabType.Miss) {
			EventDelegate.Add (t.onFinished, resultJudgeIn);
		}

		if (charaCutIn != null) {
			charaCutIn.resetPrefab ();
		}

		// Returns pointTeam, which may have come from an earlier call when point is NONE.
		return pointTeam;
	}

	/// <summary>
	/// ミニゲームの結果を判定表示
	/// </summary>
	public void resultJudgeIn () {
		// ミニゲームの結果を表記
		miniGameJudgeResult = MiniGameJudgeResult.copyInstance (transform, dummyJudgeResult);
		// SERVE_FAILURE is the default for any action the switches below do not list, such as
		// NULL.
		TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.SERVE_FAILURE;
		// For a player point, a serve, receive or toss whose result is coloured for the enemy
		// still gets the failure label; spike, block and two attack always get success.
		if (pointTeam == BattleDef.TeamType.MY_TEAM) {	// 勝ちのラベル取得
			switch (lastAction) {
			case ActionType.SERVE:case ActionType.PINCH_SERVE:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.SERVE_SUCCESS;
				if (judgeColor == BattleDef.TeamType.ENEMY_TEAM) {
					isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.SERVE_FAILURE;
				}
				break;
			case ActionType.RECEIVE:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.RECEIVE_SUCCESS;
				if (judgeColor == BattleDef.TeamType.ENEMY_TEAM) {
					isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.RECEIVE_FAILURE;
				}
				break;
			case ActionType.TOSS:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.TOSS_SUCCESS;
				if (judgeColor == BattleDef.TeamType.ENEMY_TEAM) {
					isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.TOSS_FAILURE;
				}
				break;
			case ActionType.SPIKE:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.SPIKE_SUCCESS;
				break;
			case ActionType.BLOCK:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.BLOCK_SUCCESS;
				break;
			case ActionType.TWO_ATTACK:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.TWO_ATTACK_SUCCESS;
				break;
			}
		} else {	// 負けのラベル取得
			switch (lastAction) {
			case ActionType.SERVE:case ActionType.PINCH_SERVE:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.SERVE_FAILURE;
				break;
			case ActionType.RECEIVE:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.RECEIVE_FAILURE;
				break;
			case ActionType.TOSS:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.TOSS_FAILURE;
				break;
			case ActionType.SPIKE:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.SPIKE_FAILURE;
				break;
			case ActionType.BLOCK:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.BLOCK_FAILURE;
				break;
			case ActionType.TWO_ATTACK:
				isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.TWO_ATTACK_FAILURE;
				break;
			}
		}
		// A block out overrides whatever label the action gave.
		if(isBlockOut){
			isSuccessLabelType = TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.BLOCK_OUT;
		}
		// The label text is looked up by the enum value used as an index.
		miniGameJudgeResult.setData (judgeColor, BattleDef.TOUCH_ACTION_RESULT_DETAIL_LABEL_TEXT[(int)isSuccessLabelType]);
		UITweener t = Utility.getLongTimeTween (miniGameJudgeResult.transform);
		// When the label tween ends, the rally closes through endRallyCallBack.
		EventDelegate.Add (t.onFinished, endRallyCallBack);
	}

	/// <summary>
	/// ミニゲーム終了後の処理（ボイスリソースの破棄、ミニゲーム背景の破棄、ミス用補助Objの破棄、次フローへのメッセージ送信）
	/// </summary>
	public void endRallyCallBack() {
		// Header and footer editing are turned off before the guards, so this runs even when the
		// rest is skipped.
		SceneMgr sceneMgr = AppMgr.getSceneBaseManager ();
		sceneMgr.ixheaderEdit(false);
		sceneMgr.ixfooterEdit(false);

		// An inactive object cannot start the coroutine at the end, so cleanup stops here.
		if (gameObject.activeSelf == false) {
			return;
		}

		// A rally that is already over is left alone.
		if (phase ==RallyPhase.END) {	// 現在進行中のフラグが終了なら、何も処理しない
			return;
		}
		if (modeValueBase != null) {
			Destroy (modeValueBase.gameObject);
		}
		if (actionCharaVoice != null) {
			Destroy (actionCharaVoice.gameObject);
		}
		if (miniGameResult != null) {
			Destroy (miniGameResult.gameObject);
		}
		if (miniGameJudgeResult != null) {
			Destroy (miniGameJudgeResult.gameObject);
		}

		// リソースを解放
		foreach (ASSET assetData in loadAssetList) {
			AssetBundleManager.UnloadAssetBundle (assetData.bundleName);
		}
		Resources.UnloadUnusedAssets ();

		// The start screen is destroyed here and cloned again by the next rallyStart, while
		// actionOrder is only hidden and reused.
		Destroy (modeStart.gameObject);
		actionOrder.gameObject.SetActive (false);
        StartCoroutine(gaugeUpCoroutine());
	}

    /// <summary>
    /// 味方の場合の実行タイミングのみ成功PTの加算が行われます
    /// </summary>
    /// <returns></returns>
    IEnumerator gaugeUpCoroutine() {
        // Waits for the flow-change and team-gauge effects in turn, using the durations that
        // BattleMgr returns.
        battleMgr.setCourtRotation(false);
        battleMgr.teamGaugePanel.depth = 23;

        float longPlayTimeTweenTime = battleMgr.changeFlowAction();
        yield return new WaitForSeconds(longPlayTimeTweenTime);

        longPlayTimeTweenTime = battleMgr.teamGaugeEffect();
        yield return new WaitForSeconds(longPlayTimeTweenTime);

        float bonusRate = 0;
        // The ranges are read in order and the loop stops at the first range above totalPower, so
        // the rate comes from the last range reached; with ranges 0, 100 and 200 and a totalPower
        // of 150, the value paired with 100 is used.
        foreach (PointRange rangeData in AppMgr.exciteModeResultTeamGaugeRange) {
            if (totalPower >= rangeData.range) {
                bonusRate = rangeData.value;
            }else {
                break;
            }
        }
        battleMgr.upTension(pointTeam, bonusRate);
        yield return new WaitForSeconds(0.7f);

        // All rally state is cleared only after the gauge effects have played.
        rallyCount = 0;
        phase = RallyPhase.END;
        setLastAction(ActionType.NULL);
        setIsBlockOut(false);
        actionCharaDataList.Clear();
        actionCharaIndex = 0;
        // Icon colliders are turned off for both teams, skipping empty slots and master ID 0,
        // reversing what rallyStart turned on.
        foreach (Character chara in battleMgr.getTeam(BattleDef.TeamType.MY_TEAM).members.Values) {
            if (chara == null || chara.charaBattleIconScript == null || chara.charaData.masterCharaId == 0) {
                continue;
            }
            chara.charaBattleIconScript.setCollideEnable(false);
        }

        foreach(Character chara in battleMgr.getTeam(BattleDef.TeamType.ENEMY_TEAM).members.Values) {
            if (chara == null || chara.charaBattleIconScript == null || chara.charaData.masterCharaId == 0) {
                continue;
            }
            chara.charaBattleIconScript.setCollideEnable(false);
        }
        // The team gauge panel goes back to depth 3 after being raised to 23 for the effect.
        battleMgr.teamGaugePanel.depth = 3;
		// The rally time button comes back only once the tutorial is cleared.
		if (TutorialMgr.Instance.isCleared ()) {
			battleMgr.rallyTimeButtonEnable (true);
		}
		battleMgr.hideChangeFlowObj ();
    }

	/// <summary>
	/// ミニゲームのフローを管理する
	/// </summary>
	/// <param name="team">フローを管理するチーム名称</param>
	public void rallyStart (BattleDef.TeamType team) {
		// A rally can only start during the POSE_TIME or PLAY battle phase; otherwise nothing
		// changes.
		if (BattleMgr.nowBattlePhase != BattleDef.Phase.POSE_TIME && BattleMgr.nowBattlePhase != BattleDef.Phase.PLAY) {
			return;
		}
		phase = RallyPhase.START;

		actionEnemyPowerRateList.Clear ();
		actionPlayerPowerRateList.Clear ();

		string teamName = battleMgr.getTeam (BattleDef.TeamType.MY_TEAM).teamName;
		string enemyName = battleMgr.getTeam (BattleDef.TeamType.ENEMY_TEAM).teamName;

		// The start screen is cloned from the template with both team names.
		modeStart = ModeStart.copyInstance (transform, dummyModeStart, teamName, enemyName);
		modeStart.changeBG (team);
		modeStart.hideActionCharaObj ();
		// actionOrder is created once and reused across rallies, starting hidden.
		if (actionOrder == null) {
			actionOrder = ActionOrder.copyInstance (transform, dummyActionOrder);
			actionOrder.gameObject.SetActive (false);
		}

		// rallyStartFinish moves the phase to WAIT when the start screen's longest tween ends.
		UITweener t = Utility.getLongTimeTween (modeStart.transform);
		EventDelegate.Add (t.onFinished, rallyStartFinish);

		// Counters are reset per rally; viewPowerType begins on the starting team.
		totalPower = 0;
		totalPowerDiffDeckBonusSpecialPoint = 0;
		actionCount = 0;
		viewPowerType = team;
		// The point counter lives under pointRollPanel and is destroyed again in endRallyCallBack.
		modeValueBase = ModeValueBase.copyInstance (pointRollPanel.transform, dummyModeValueBase);

		// Icon colliders are enabled for both teams, skipping empty slots and master ID 0.
		foreach (Character chara in battleMgr.getTeam(BattleDef.TeamType.MY_TEAM).members.Values) {
			if (chara == null || chara.charaBattleIconScript == null || chara.charaData.masterCharaId == 0) {
				continue;
			}
			chara.charaBattleIconScript.setCollideEnable(true);
		}

		foreach (Character chara in battleMgr.getTeam(BattleDef.TeamType.ENEMY_TEAM).members.Values) {
			if (chara == null || chara.charaBattleIconScript == null || chara.charaData.masterCharaId == 0) {
				continue;
			}
			chara.charaBattleIconScript.setCollideEnable(true);
		}
	}

	public void rallyStartFinish () {
		phase = RallyPhase.WAIT;
	}

	/// <summary>
	/// OKボタンを押した際に、効果音を再生
	/// </summary>
	public void tapOK() {
		// Plays the team production sound when the court rotation calls back to this method.
		battleMgr.objSound.PlaySE(SurfDef.SE.BATTLE_TEAM_PRODUCTION1, true);	// チームの色が変わったタイミングで行う

	}

	/// <summary>
	/// 通常攻撃ボタンの処理
	/// </summary>
	public void tapNormalBtn() {
		CharaData nextCharaData = null;
		ActionType nextActionType = ActionType.NULL;

		// フローのガード（このフローに来る際、すでにログを表示に移行する選択をしているため、後は結果やログアウトに移行するのみ）
		if (actionCharaDataList.Count <= actionCharaIndex+1 || actionCharaDataList[actionCharaIndex].action == ActionType.SPIKE) {
			phase = RallyPhase.WAIT;
		} else {
			nextActionType = actionCharaDataList [actionCharaIndex + 1].action;
			nextCharaData = actionCharaDataList [actionCharaIndex + 1].charaData;	// 通常攻撃のため、本来のデータを取得する
		}
		// The index advances in both cases, so the next tap reads the following entry.
		actionCharaIndex++;


		// On the last choice the log is closed with NULL and null.
		selectLog.logOut (nextActionType, nextCharaData);

		// Phase is checked after logOut, so the gauge run starts only when this tap was the last
		// choice.
		if (phase == RallyPhase.WAIT) {
			phase = RallyPhase.COURT_SELECT;
			StartCoroutine(startTouchAction ());
		}
	}

	/// <summary>
	/// スキル攻撃ボタンの処理
	/// </summary>
	public void tapSkillBtn () {
		
		ActionType nextActionType = ActionType.NULL;
		// The action comes from the select log and can differ from the action stored in the
		// current entry.
		ActionType actionType = selectLog.getSelectActionType();
		CharaData nextCharaData = null;
		CharaData charaData = null;
		// フローのガード（このフローに来る際、すでにログを表示に移行する選択をしているため、後は結果やログアウトに移行するのみ）
		if (actionCharaDataList.Count <= actionCharaIndex+1 || actionCharaDataList[actionCharaIndex].action == ActionType.SPIKE) {
			phase = RallyPhase.GAUGE;
		} else {
			nextActionType = actionCharaDataList [actionCharaIndex + 1].action;
			nextCharaData = actionCharaDataList [actionCharaIndex + 1].charaData;
		}
		charaData = actionCharaDataList [actionCharaIndex].charaData;

		MemoryData selectMemoryData = null;
		// Picks the character's memory for this action with the highest calcTotalPower; on a tie
		// the earlier memory stays.
		foreach (int skillMemoryID in charaData.MemoryIDList) {
			MemoryData memoryData = AppMgr.memoryDataList [skillMemoryID];
			if (memoryData.skillData.actionType != actionType) {
				continue;
			}
			if (selectMemoryData == null) {
				selectMemoryData = memoryData;
				continue;
			}
			if (memoryData.skillData.addStatus.calcTotalPower () > selectMemoryData.skillData.addStatus.calcTotalPower ()) {
				selectMemoryData = memoryData;
			}
		}

		ActionData actionData =  new ActionData ();
		actionData.charaData = charaData;
		actionData.memoryData = selectMemoryData;
		actionData.action = actionType;

		// The current entry is replaced so it carries the chosen memory and the selected action.
		actionCharaDataList[actionCharaIndex] = actionData;
		actionCharaIndex++;

		selectLog.logOut (ActionType.NULL, nextCharaData);

		// Nine slots indexed by (int)ActionType; the first team member with the same master ID
		// fills the action's slot, a serve also fills PINCH_SERVE, a receive adds the server and a
		// block adds the spiker.
		Character[] charaList = new Character[9];

		foreach (Character chara in BattleMgr.myTeam.members.Values) {
			if (chara.charaData.masterCharaId != charaData.masterCharaId) {
				continue;
			}
			charaList [(int)actionType] = chara;
			switch (actionType) {
			case ActionType.SERVE:
				charaList [(int)ActionType.PINCH_SERVE] = chara;
				break;
			case ActionType.RECEIVE:
				charaList [(int)ActionType.SERVE] = actionServeCharaDataServe;
				break;
			case ActionType.BLOCK:
				charaList [(int)ActionType.SPIKE] = actionServeCharaDataSpike;
				break;
			}
			break;
		}
		StartCoroutine (touchActionCourtCoroutine (nextActionType, actionData, charaList));
	}

	public IEnumerator touchActionCourtCoroutine (ActionType next, ActionData actionData, Character[] charaList) {
		// Fetches the manager again if Start has not run yet.
		if (battleMgr == null) {
			battleMgr = AppMgr.getSceneBaseManager () as BattleMgr;
		}

		int index;
		ReservAction reserv = new ReservAction ();
		reserv.actionCharaData = actionData.charaData;
		reserv.actionType = actionData.action;
		reserv.memoryData = actionData.memoryData;
		// actionCount rises with each court touch action and is passed on, and setCharaCutin uses
		// it to tell the first action apart.
		actionCount++;
		// TOUCHアクションの開始
		battleMgr.getTouchAction ().setTouchActionCourt (actionData.action, charaList, reserv, actionCount);

		// 処理が完了するまで待機
		while (battleMgr.getTouchAction ().getNowPhase () != TOUCH_ACTION_PHASE.END) {
			yield return null;
		}

		// TOUCHアクションの結果を取得
		// actionCharaDataList[actionCharaIndex]を更新
		ActionData nextData = new ActionData ();
		// The touch action reports the next action and the character picked for it; charaData
		// stays null if no character was picked.
		nextData.action = battleMgr.getTouchAction ().nextAction;
		if (battleMgr.getTouchAction ().selectCharacter != null) {
			nextData.charaData = battleMgr.getTouchAction ().selectCharacter.charaData;
		}

		// Serve, spike and two attack append the next action; receive and toss replace the current
		// entry with the picked one.
		switch (actionData.action) {
		case ActionType.SERVE:
		case ActionType.SPIKE:
		case ActionType.TWO_ATTACK:
			charaList[(int)battleMgr.getTouchAction ().nextAction] = battleMgr.getTouchAction ().selectCharacter;
			actionCharaDataList.Add (nextData);
			break;
		case ActionType.RECEIVE:
			selectLog.setData (battleMgr.getTouchAction ().nextAction, battleMgr.getTouchAction ().selectCharacter.charaData);
			selectLog.setActionChara (battleMgr.getTouchAction ().selectCharacter.charaData);
			charaList[(int)battleMgr.getTouchAction ().nextAction] = battleMgr.getTouchAction ().selectCharacter;
			if (actionCharaDataList.Count > actionCharaIndex + 1) {
				actionCharaDataList [actionCharaIndex] = nextData;
				// If the receiver picked the same character as the next planned entry, that entry
				// is replaced by the spiker that getSpikeCharaByToss chooses for this toss.
				if (nextData.charaData.masterCharaId == actionCharaDataList [actionCharaIndex + 1].charaData.masterCharaId) {
					Character.CharaAction firstAction = new Character.CharaAction ();
					firstAction.actionType = nextData.action;
					Character setter = battleMgr.getTeam (BattleDef.TeamType.MY_TEAM).getCharacterForID (nextData.charaData.masterCharaId);
					firstAction.character = setter;

					ActionData spikeAction = new ActionData ();
					bool isBonds;
					Character.CharaAction spike = battleMgr.getSpikeCharaByToss (firstAction, out isBonds);
					spikeAction.charaData = spike.character.charaData;
					spikeAction.action = spike.actionType;

					if (actionCharaDataList.Count > actionCharaIndex + 1) {
						actionCharaDataList [actionCharaIndex + 1] = spikeAction;
					}
				}
			}
			break;
		case ActionType.TOSS:
			selectLog.setData(battleMgr.getTouchAction().nextAction, battleMgr.getTouchAction().selectCharacter.charaData);
			selectLog.setActionChara(battleMgr.getTouchAction().selectCharacter.charaData);
			// 存在しないアクションの前にボタンが押された場合はリストから要素数を超えた値を取得し落ちるため、その対策
			if (actionCharaDataList.Count <= actionCharaIndex) {
				break;
			}
			actionCharaDataList[actionCharaIndex] = nextData;
			break;
		}


		if (teamType == BattleDef.TeamType.MY_TEAM) {
			setLastAction (battleMgr.getTouchAction().actionType);
		}
		// ツーアタック処理
		index = 0;
		bool isHit = false;
		foreach (ActionData data in actionCharaDataList) {
			if (data.action == ActionType.TWO_ATTACK) {
				isHit = true;
				break;
			}
			++index;
		}
		if (isHit) {
			actionCharaDataList.RemoveAt (index);
		}
		// A two attack replaces the first TOSS entry, taking over that setter's character and
		// memory.
		if (battleMgr.getTouchAction ().actionType == ActionType.TWO_ATTACK) {
			ActionData twoAtkAction = new ActionData ();
			twoAtkAction.action = ActionType.TWO_ATTACK;
			index = 0;
			isHit = false;
			foreach (ActionData cdata in actionCharaDataList) {
				if (cdata.action == ActionType.TOSS) {
					twoAtkAction.charaData = cdata.charaData;
					twoAtkAction.memoryData = cdata.memoryData;
					isHit = true;
					break;
				}
				++index;
			}
			actionCharaDataList [index] = twoAtkAction;

			// ボタンフローの遷移
			phase = RallyPhase.GAUGE;
			next = ActionType.NULL;	// 強制的にキャラログの変更が行われないようにする
		}

		if (next != ActionType.NULL) {
			selectLog.changeLogDataSetAction (next);	// ボタンフロー
		}

		// GAUGE, set here or by tapSkillBtn, starts the gauge run once this touch action has been
		// applied.
		if (phase == RallyPhase.GAUGE) {	// ゲージフローに移行する場合はこの関数を呼ぶ
			phase = RallyPhase.COURT_SELECT;
			StartCoroutine(startTouchAction ());
		}
		yield return 0;
	}

	/// <summary>
	/// 特殊攻撃ボタンの処理
	/// </summary>
	public void tapSpecialBtn () {
		CharaData nextCharaData = null;
		ActionType nextActionType = ActionType.NULL;

		// A serve or pinch serve swaps in the pinch server, and the first serve entry takes that
		// character.
		switch (selectLog.getSelectActionType ()) {
		case ActionType.SERVE:case ActionType.PINCH_SERVE:
			// 変則サーブなので、変則サーブのキャラを取得する
			Character getPinchServeCharaData = battleMgr.changePinchServe ();
			selectLog.logOut (ActionType.PINCH_SERVE, getPinchServeCharaData.charaData);

			int index = 0;
			ActionData data = new ActionData ();
			foreach (ActionData lData in actionCharaDataList) {
				data = lData;
				if (lData.action == ActionType.SERVE || lData.action == ActionType.PINCH_SERVE) {
					data.charaData = getPinchServeCharaData.charaData;
					break;
				}
				++index;
			}

			nextCharaData = getPinchServeCharaData.charaData;
			nextActionType = ActionType.PINCH_SERVE;
			// The action stays SERVE unless the searched position is on the bench.
			if (Character.getStandPosType (battleMgr.nowSearchPichServePos) != BattleDef.CharaPosType.BENCH) {
				nextActionType = ActionType.SERVE;
			}
			actionCharaDataList [index] = data;
			break;
		// Receive and toss advance the log to toss and spike; spike and block end the selection
		// and start the gauge run.
		case ActionType.RECEIVE:
			nextActionType = ActionType.TOSS;
			break;
		case ActionType.TOSS:
			nextActionType = ActionType.SPIKE;
			break;
		case ActionType.SPIKE:case ActionType.BLOCK:
			phase = RallyPhase.WAIT;
			break;
		}
		selectLog.logOut (nextActionType, nextCharaData);
		if (phase == RallyPhase.WAIT) {
			phase = RallyPhase.COURT_SELECT;
			StartCoroutine(startTouchAction ());
		}
	}

	/// <summary>
	/// アクション選択フェーズに遷移
	/// </summary>
	/// <param name="action">選択したアクション種別</param>
	/// <param name="charaData">選択したキャラ</param>
	/// <param name="firstAction">チュートリアル用　初めにログを表示するか </param>
	public void actionSelectStart (ActionType action, CharaData charaData, bool firstAction) {
		phase = RallyPhase.ACTION_SELECT;

		// The select log is created once; its buttons are bound by method name, so these three
		// handlers must keep their names.
		if (selectLog == null) {
			selectLog = SelectLog.createSelectLog (transform);
			selectLog.setBtnEvent(SelectLog.BtnType.NORMAL, this, "tapNormalBtn");
			selectLog.setBtnEvent(SelectLog.BtnType.SKILL, this, "tapSkillBtn");
			selectLog.setBtnEvent(SelectLog.BtnType.SPECIAL, this, "tapSpecialBtn");
		}
		modeValueBase.hideValue ();

		// Appends this action to the planned list before the log shows it.
		setCharaData (action, charaData);

		// Sums the rates left by enemy actions; with rates 0.3 and 0.5 the multiplier is 0.8, and
		// an empty list gives 1.
		float rate = 0f;
		foreach (float elm in actionPlayerPowerRateList) {
			rate += elm;
		}
		if (rate == 0f) {
			rate = 1f;
		}

		// setData's return value is stored as this action's power, which getActionPower uses for
		// the player's side.
		actionSkillPowerList [action] = selectLog.setData (action, charaData, firstAction, rate);

		actionPlayerPowerRateList.Clear ();

		// With SKILL_ACTION_ENABLE off, the log is not shown and a normal choice is made at once.
		if (SKILL_ACTION_ENABLE) {
			selectLog.logIn ();
			battleMgr.setCourtRotation (true, this, "tapOK");
		} else {	// スキルフローを無視して通常攻撃を行う
			tapNormalBtn ();
		}


		// actionCount restarts at 0 for each selection round.
		actionCount = 0;
		modeStart.changeBG (BattleDef.TeamType.MY_TEAM);
		modeStart.closeNameLabel (false);

		// アクションオーダーを表示した場合、受けのみに表示変更
		if (action == ActionType.RECEIVE) {
			actionOrder.gameObject.SetActive (true);
			actionOrder.resetSprite ();
		}
		actionOrder.setBase (0, action);
	}

	/// <summary>
	/// アクションログにキャラデータを保持
	/// </summary>
	/// <param name="action">セットするアクションタイプ</param>
	/// <param name="charaData">アクションログにセットするキャラデータ</param>
	public void setCharaData (ActionType action, CharaData charaData) {

		// Turns on the start screen filter before adding the entry to the planned list.
		modeStart.filterEnable (true);
		ActionData actionData = new ActionData ();
		actionData.action = action;
		actionData.charaData = charaData;
		actionCharaDataList.Add (actionData);
	}

	/// <summary>
	/// キャラカットインの設定
	/// </summary>
	/// <param name="team">攻守どちらのキャラが行うアクションか</param>
	/// <param name="action">アクションの種類</param>
	/// <param name="power">アクションによるポイント計算に使用する値（命中しないときは0）</param>
	/// <param name="charaData">キャラデータ</param>
	/// <param name="nextChara">次に行われるアクションキャラデータ</param>
	public BattleDef.TOUCH_ACTION_RESULT setCharaCutin (int actionCount, BattleDef.TeamType team, ActionType action, int power, Character charaData, Character nextChara = null, bool isIllegalAction = false, DeckBonusData deckBonusData = null, int preCharaMasterID = 0) {
		// Once the rally has ended no cut-in plays and NONE is returned.
		if (phase == RallyPhase.END) {
			return BattleDef.TOUCH_ACTION_RESULT.NONE;
		}

        // The first cut-in of a rally fixes the counter side if rallyStart did not.
        if (viewPowerType == BattleDef.TeamType.NONE) {
            viewPowerType = team;
        }

		if (actionOrder != null) {
			actionOrder.gameObject.SetActive (false);
		}
		modeStart.closeNameLabel (true);

		TOUCH_ACTION_RESULT actionResult = TOUCH_ACTION_RESULT.NONE;
		int nextCharaMasterID = 0;
		if (nextChara != null) {
			nextCharaMasterID = nextChara.charaData.masterCharaId;
		}
		// A two attack has no partner; a spike uses preCharaMasterID for power, while
		// backupCharaMasterID keeps the original next ID for the icons and deck bonus.
		if (action == ActionType.TWO_ATTACK) {
			nextCharaMasterID = 0;
		}
		int backupCharaMasterID = nextCharaMasterID;
		if (action == ActionType.SPIKE) {
			nextCharaMasterID = preCharaMasterID;
		}
		power = getActionPower (team, action, power, charaData.charaData, nextCharaMasterID, out actionResult);

		// For the player, the stored gauge result from startTouchAction replaces the computed one
		// and is cleared, so it applies once.
		if (team == TeamType.MY_TEAM && actionGaugeResultList.ContainsKey (action)) {
			actionResult = actionGaugeResultList [action];
			actionGaugeResultList [action] = TOUCH_ACTION_RESULT.NONE;
		}

		// The first acting character of either team is recorded as lastActionCharaID, but later
		// only player actions update it.
		if (lastActionCharaID == 0) {
			lastActionCharaID = charaData.charaData.masterCharaId;
		}
		if (team == TeamType.MY_TEAM) {
			setLastAction (action);
			lastActionCharaID = charaData.charaData.masterCharaId;
		}
		modeStart.changeBG (team);
		// The counter name is looked up by team index.
		modeValueBase.changeDefaultName(POINT_COUNTER_NAME[(int)team]);

		modeStart.setActionCharaIcon (team, charaData.charaData.masterCharaId, backupCharaMasterID);
		phase = RallyPhase.CHARA_IN;

		if (charaCutIn == null) {
			charaCutIn = CharaCutIn.copyInstance (transform, battleMgr.dummyCutIn);
		}

		// A pinch serve spends a character change for this user character.
		if (action == ActionType.PINCH_SERVE) {
			BattleMgr.myTeam.useCharaChange (charaData.charaData.userCharaId);
		}

		// A two attack uses the toss face art and a pinch serve uses the serve art; the number is
		// formatted as a single whole number.
		ActionType charaActionType = action;
		if (action == ActionType.TWO_ATTACK) {
			charaActionType = ActionType.TOSS;
		}
		if (action == ActionType.PINCH_SERVE) {
			charaActionType = ActionType.SERVE;
		}
		ASSET faceAsset = Utility.packageSecondAssetData (AssetBundleDef.BundleNameType.CHARA_ACTION, charaData.charaData.masterCharaId.ToString("d3"), ((int)charaActionType).ToString("0") + "_1");
		// The face bundle is added to the unload list only when a face position exists for the key
		// "masterID_action_1".
		if (battleMgr.getTouchAction ().actionCutInFacePositionList.ContainsKey (charaData.charaData.masterCharaId + "_" + (int)charaActionType + "_1")) {
			loadAssetList.Add (faceAsset);
		}

		// With deck bonus data the normal cut-in is not played; the bonus runs only when its main
		// action is this action, and the result is returned either way.
		if (deckBonusData != null) {
			if (deckBonusData.mainSkillActionType == action) {
				// When the main and sub actions are the same, the bonus shows a single character.
				if (deckBonusData.mainSkillActionType == deckBonusData.subSkillActionType) {
					backupCharaMasterID = 0;
				}
				int subCharaPower = 0;
				if (nextChara != null) {
					ActionType subSkillAction = deckBonusData.subSkillActionType;
					// A block sub skill is measured with the partner's receive status.
					if (subSkillAction == ActionType.BLOCK) {
						subSkillAction = ActionType.RECEIVE;
					}
					subCharaPower = (int)nextChara.getActionStatus (subSkillAction, 1.0f);
					lastActionCharaID = nextChara.charaData.masterCharaId;
				}

				// The sub power also goes through getActionPower, which overwrites actionResult
				// with the sub action's result.
				subCharaPower = getActionPower (team, deckBonusData.subSkillActionType, subCharaPower, charaData.charaData, backupCharaMasterID, out actionResult);
				StartCoroutine (startDeckBonus (deckBonusData, power, subCharaPower, backupCharaMasterID, action, team, charaData.charaData.masterCharaId));
			}
			return actionResult;
		}

		// Plays this character's action voice once the touch action ends.
		StartCoroutine (waitStartAssetLoad (action, team,team, charaData.charaData.masterCharaId));
		bool isRed = false;
		// カットイン用の設定
		if (team != viewPowerType) {
			isRed = true;
		}
		// The last argument allows the receive-cover display only on the first action of the
		// round.
		UITweener cutInTween = charaCutIn.setData(team, action, power, faceAsset, false, isRed, actionCount == 1 && battleMgr.getTouchAction().getReceiveCover(charaData.charaData.userCharaId));
		charaCutIn.setGaugeResult(actionResult);
		// The cut-in stays hidden until charaCutInCoroutine sees the touch action finish.
		charaCutIn.gameObject.SetActive(false);
		StartCoroutine(charaCutInCoroutine(team, actionResult, action, power, cutInTween.delay + cutInTween.duration, isIllegalAction));
		return actionResult;
	}

	/// <summary>
	/// アクション毎に対応したTOUCHアクションの消化差引値を取得する
	/// </summary>
	/// <returns>戻り値は0未規定.</returns>
	/// <param name="teamType">スキルを行ったアクションチーム.</param>
	/// <param name="actionType">スキルを行ったアクション種類.</param>
	/// <best>アクションのパワー.</best>
	private int getActionPower (BattleDef.TeamType teamType, ActionType actionType,int power, CharaData charaData, int nextCharaMasterID, out TOUCH_ACTION_RESULT gaugeResult) {
		// The gauge result stays NONE for the player's side; only the enemy path draws one.
		gaugeResult = TOUCH_ACTION_RESULT.NONE;

		if (teamType == BattleDef.TeamType.MY_TEAM) {
			// For the player, a stored gauge power above zero replaces the passed power; the entry
			// is removed afterwards.
			if (actionSkillPowerList.ContainsKey (actionType) && actionSkillPowerList [actionType] > 0) {
				power = actionSkillPowerList [actionType];
			}

			// With the flag on, player receives and blocks add no rate for the next enemy action.
			if (ENEMY_BLOCK_ACTION_POWER_DOWN_FLAG) {
				switch (actionType) {
				case ActionType.RECEIVE:
				case ActionType.BLOCK:
					break;
				default:
					actionEnemyPowerRateList.Add (ENEMY_BLOCK_ACTION_POWER_RATE);
					break;
				}
			} else {
				actionEnemyPowerRateList.Add (ENEMY_BLOCK_ACTION_POWER_RATE);
			}

			actionSkillPowerList.Remove (actionType);
			actionPlayerPowerRateList.Clear ();
		} else {
			// For the enemy, the character's memory for this action with the highest
			// calcTotalPower is chosen, like tapSkillBtn does for the player.
			if (charaData.enemyMemoryDataList != null && charaData.enemyMemoryDataList.Count > 0) {
				MemoryData selectMemoryData = null;
				foreach (MemoryData memoryData in charaData.enemyMemoryDataList) {
					if (memoryData.skillData.actionType != actionType) {
						continue;
					}
					if (selectMemoryData == null) {
						selectMemoryData = memoryData;
						continue;
					}
					if (memoryData.skillData.addStatus.calcTotalPower () > selectMemoryData.skillData.addStatus.calcTotalPower ()) {
						selectMemoryData = memoryData;
					}
				}
					
				Character serveChara = null;
				// The acting character is found by user ID on the acting team.
				foreach (Character chara in battleMgr.getTeam(teamType).members.Values) {
					if (chara.charaData.userCharaId != charaData.userCharaId) {
						continue;
					}
						serveChara = chara;
					break;
				}
				if (selectMemoryData != null && serveChara != null) {
					int actionNextUserID = 0;
					// The next character's user ID comes from the last enemy member whose master
					// ID matches; it stays 0 if none does.
					foreach (Character chara in battleMgr.getTeam(BattleDef.TeamType.ENEMY_TEAM).members.Values) {
						if (chara.charaData.masterCharaId == nextCharaMasterID) {
							actionNextUserID = chara.charaData.userCharaId;
						}
					}

					ReservAction reserv = new ReservAction ();
					reserv.actionCharaData = charaData;
					reserv.actionType = actionType;
					reserv.memoryData = selectMemoryData;
					reserv.actionBondList = searchBondsSkill (actionType, reserv.actionCharaData, actionNextUserID, BattleDef.TeamType.ENEMY_TEAM, charaData.BondDataList);
					reserv.bondData = new BondData ();
						
						
					// Every one of the nine slots holds the acting character.
					Character[] charaList = new Character[9];

					for (int i = 0; i < charaList.Length; i++) {
						charaList[i] = serveChara;
					}
						

					// The memory buff for this action is added rounded down, then each bond
					// skill's total power is added.
					Character.Status memoryAddStatus = serveChara.addBuffStatus(Character.BuffType.MEMORY_SKILL, selectMemoryData.skillData);
					power += Mathf.FloorToInt(memoryAddStatus.getActionStatus (actionType));

					foreach (BondData bondData in reserv.actionBondList) {
						Character.Status bondAddStatus = serveChara.addBuffStatus (Character.BuffType.BONDS, bondData.bondSkill);
						power += bondAddStatus.calcTotalPower ();
					}
					// Builds a 100-entry draw table: DONPISHA_RATE entries of SUPER_SUCCESS,
					// NICE_RATE of SUCCESS and MISS for the rest; with 10 and 30 the chances are
					// 10%, 30% and 60%.
					List<TOUCH_ACTION_RESULT> rateList = new List<TOUCH_ACTION_RESULT> ();
					for (var loop = 0; loop < ENEMY_ACTION_DONPISHA_RATE; loop++) {
						rateList.Add (TOUCH_ACTION_RESULT.SUPER_SUCCESS);
					}
					for (var loop = 0; loop < ENEMY_ACTION_NICE_RATE; loop++) {
						rateList.Add (TOUCH_ACTION_RESULT.SUCCESS);
					}
					while (rateList.Count < 100) {
						rateList.Add (TOUCH_ACTION_RESULT.MISS);
					}
					gaugeResult = rateList [UnityEngine.Random.Range (0, 100)];
					// Slot 0 always exists before the drawn result writes its rate there.
					if (actionEnemyPowerRateList.Count <= 0) {
						actionEnemyPowerRateList.Add (0.0f);
					}
					switch (gaugeResult) {
					case TOUCH_ACTION_RESULT.MISS:
						actionEnemyPowerRateList [0] = BattleDef.TOUCH_ACTION_MISS_RATE;
						break;
					case TOUCH_ACTION_RESULT.SUCCESS:
						// The random value is a whole number from 0 to 99, scaled to a fraction of
						// the full range width, and the clamp that follows keeps the result within
						// MIN and MAX.
						float buffRate = BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX - ((BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX - BattleDef.TOUCH_ACTION_SUCCESS_RATE_MIN) * (UnityEngine.Random.Range(0,100) / 100f));
						// With a MAX of 1.5 and a MIN of 1.0, a draw of 40 gives 1.5 - 0.5 * 0.4 =
						// 1.3, and a draw of 99 gives 1.005.
						buffRate = Mathf.Min (BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX, Mathf.Max (buffRate, BattleDef.TOUCH_ACTION_SUCCESS_RATE_MIN));
						actionEnemyPowerRateList [0] = buffRate;
						break;
					case TOUCH_ACTION_RESULT.SUPER_SUCCESS:
						actionEnemyPowerRateList [0] = BattleDef.TOUCH_ACTION_DONPISHA_RATE;
						break;
					}
						
					// Runs the enemy's touch action and then passes it the drawn result and rate.
					battleMgr.getTouchAction ().setTouchAction (actionType, charaList, reserv, 0, true);
					battleMgr.getTouchAction ().setEnemyGaugeResult (gaugeResult, actionEnemyPowerRateList [0]);	// ゲージ消化成功結果をタッチアクションに送信
				}
			}
			// Enemy actions other than receive and block leave a rate for the player's next
			// action, read in actionSelectStart.
			if (actionType != ActionType.RECEIVE && actionType != ActionType.BLOCK) {
				actionPlayerPowerRateList.Add (TOUCH_ACTION_MATH_DEFAULT - TOUCH_ACTION_NO_ACTION_RATE_ENEMY);
			}

			// With no rates the power is scaled by TOUCH_ACTION_NO_ACTION_RATE_ENEMY; otherwise
			// each rate adds power times max(1, rate). With power 100, rates [0.8] give 100 and
			// rates [1.2, 1.0] give 220.
			int rPower = 0;
			if (actionEnemyPowerRateList.Count <= 0) {
				rPower = (int)(power * TOUCH_ACTION_NO_ACTION_RATE_ENEMY);
			}
			foreach (float rate in actionEnemyPowerRateList) {
				rPower += (int)(power * (Mathf.Max (1.0f, rate)));
			}
			// A scaled result of zero keeps the unscaled power.
			if (rPower > 0) {
				power = rPower;
			}
				
			actionEnemyPowerRateList.Clear ();
		}

		return power;
	}

	/// <summary>
	/// ボイスアセット読み込み後にデータを保持させる
	/// </summary>
	/// <param name="action">キャラクターが行うアクションの種類</param>
	/// <param name="team">対象チーム種類</param>
	/// <param name="attackTeam">攻めているチーム</param>
	/// <param name="masterCharaID">マスターキャラID</param>
	/// <returns>なし.</returns>
	private IEnumerator waitStartAssetLoad (ActionType action, BattleDef.TeamType team, BattleDef.TeamType attackTeam, int masterCharaID) {
		// Master ID 0 means no character, so no voice is loaded.
		if (masterCharaID == 0) {
			yield break;
		}
		// ボイスアセットを読み込む
		while (battleMgr.getTouchAction ().getNowPhase() != TOUCH_ACTION_PHASE.END) {
			yield return null;
		}
		ASSET assetData = default(ASSET);
		// The bundle and asset names are the voice prefix plus the master ID padded to three
		// digits, so ID 7 gives "007".
		assetData.bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + masterCharaID.ToString("d3");
		assetData.name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + masterCharaID.ToString("d3");
		// Registered so endRallyCallBack unloads it.
		loadAssetList.Add (assetData);
		if (actionCharaVoice != null) {
			Destroy (actionCharaVoice.gameObject);
		}
		GameObject assetObj = null;
		// The coroutine waits for the download; the callback hands back the loaded object.
		yield return AssetLoader.Instance.DownloadCoroutine<GameObject> (assetData.bundleName, assetData.name, (temp) => { assetObj = temp; });
		GameObject voiceObj = Instantiate (assetObj) as GameObject;
		actionCharaVoice = voiceObj.GetComponent<VoiceList> ();
		// When the voiced team is not the attacking team, the clip at key index 6 plays in place
		// of an action voice.
		if (team != attackTeam) {
			battleMgr.objSound.PlaySE (actionCharaVoice.GetClip (BattleDef.VOICE_KEY_NAME [6]), true, 1);
			yield break;
		}
		// Serve and pinch serve share the serve clip; any action not listed, such as spike or two
		// attack, uses the spike clip.
		switch (action) {
		case ActionType.SERVE:
		case ActionType.PINCH_SERVE:
			battleMgr.objSound.PlaySE (actionCharaVoice.GetClip (BattleDef.VOICE_KEY_NAME [(int)ActionType.SERVE]), true, 1);
			break;
		case ActionType.RECEIVE:
			battleMgr.objSound.PlaySE (actionCharaVoice.GetClip (BattleDef.VOICE_KEY_NAME [(int)ActionType.RECEIVE]), true, 1);
			break;
		case ActionType.TOSS:
			battleMgr.objSound.PlaySE (actionCharaVoice.GetClip (BattleDef.VOICE_KEY_NAME [(int)ActionType.TOSS]), true, 1);
			break;
		case ActionType.BLOCK:
			battleMgr.objSound.PlaySE (actionCharaVoice.GetClip (BattleDef.VOICE_KEY_NAME [(int)ActionType.BLOCK]), true, 1);
			break;
		default:
			battleMgr.objSound.PlaySE (actionCharaVoice.GetClip (BattleDef.VOICE_KEY_NAME [(int)ActionType.SPIKE]), true, 1);
			break;
		}
	}
		

	/// <summary>
	/// キャラクターのカットインの演出コルーチン
	/// </summary>
	/// <param name="team">対象のチーム(味方なのか、敵なのか)</param>
	/// <param name="gaugeResult">ゲージ消化時の判定結果</param>
	/// <param name="action">行うアクションの種類</param>
	/// <param name="addPower">加算されるポイント</param>
	/// <param name="delay">カットインの待ち時間</param>
	/// <returns></returns>
	private IEnumerator charaCutInCoroutine (TeamType team, TOUCH_ACTION_RESULT gaugeResult, ActionType action, int addPower, float delay, bool isIllegalAction) {
		// The cut-in appears only after the touch action reaches END.
		while(battleMgr.getTouchAction().getNowPhase() != TOUCH_ACTION_PHASE.END) {
			yield return null;
		}
		modeValueBase.startAllAlphaTween (true);

		charaCutIn.gameObject.SetActive(true);
		modeValueBase.changeDefaultName(POINT_COUNTER_NAME[(int)viewPowerType]);
		// The counter starts from the current total before the new power is rolled in.
		modeValueBase.defaultSet (totalPower);
		// The cut-in wait can be skipped by a click through Update.
		skipFlag = true;
		skipTimer = delay;	// カットイン終了時間 + ポイント計算開始までの待ち時間
		while (skipFlag && skipTimer > 0) {
			skipTimer -= Time.deltaTime;
			yield return 0;
		}

		// Points for the team not currently shown are rolled in as a negative amount, which can
		// switch the counter's side.
		if (team != viewPowerType) {
			addPower = -addPower;
		}

		// The count runs alongside the rest of this coroutine.
		StartCoroutine (powerCounterCoroutine (addPower, action, team, gaugeResult));

		// モードバリューの演出
		UITweener modeValueBaseLongTween = Utility.getLongTimeTween (modeValueBase.transform);
		float delayTime = 0;
		if (modeValueBaseLongTween != null) {
			// The wait ends 0.2 seconds before the counter's longest tween finishes, and is zero
			// when there is no tween.
			delayTime = modeValueBaseLongTween.delay + modeValueBaseLongTween.duration - 0.2f;
		}
		skipTimer = delayTime;
		while (skipFlag && (skipTimer) > 0) {
			skipTimer -= Time.deltaTime;
			yield return 0;
		}

		if (charaCutIn != null) {
			// The cut-in fade returns its length, which becomes the next wait.
			skipTimer = charaCutIn.tweenAlphaStart ();
		}
			
		while (skipFlag && (skipTimer) > 0) {
			skipTimer -= Time.deltaTime;
			yield return 0;
		}

		phase = RallyPhase.BALL_IN;

		//前衛がブロック時のボール演出は初期キャラボールのため飛ばす
		if (action == ActionType.BLOCK) {
			yield break;

			// (自キャラ視点)相手がレシーブに失敗、次のサーブに成功した時は相手キャラボール演出が入るため逆
			// レシーブが相手キャラが取ったとき、かつ最初のレシーブ成功(サーブ失敗)の場合は演出が通常と反対なため飛ばす
		} else if (action == ActionType.RECEIVE && checkPowerType (team)) {
			//次のキャラが演出を行うためボール演出は飛ばす
			phase = RallyPhase.WAIT;
			yield break;
		}
		StartCoroutine (ballIn (team, action, isIllegalAction));
		yield return 0;
	}

	private IEnumerator powerCounterCoroutine(int addPower, ActionType action, BattleDef.TeamType team, TOUCH_ACTION_RESULT gaugeResult, float rollTime = 0, bool isSpecialUP = false) {
		bool isPowerSwitch = false;

		// The side switches when the new total would drop below zero.
		if(totalPower + addPower < 0) {
			isPowerSwitch = true;
		}
		// The default roll is 0.75 seconds; a given rollTime is halved on a switch so that both
		// rolls together take the given time.
		float pointRollTime = 0.75f;
		if(rollTime > 0) {
			pointRollTime = rollTime;
			if (isPowerSwitch) {
				pointRollTime /= 2f;
			}
		}

		string[] pointRollName = POINT_COUNTER_NAME;

		if(isSpecialUP) {
			pointRollName = POINT_COUNTER_NAME_BOOST;
		}

		modeValueBase.changeDefaultName(pointRollName[(int)viewPowerType]);
		// The first roll counts down to at most zero on the current side.
		modeValueBase.startCounter(Mathf.Max(0, totalPower + addPower), totalPower, pointRollTime);

		if(isPowerSwitch) {
			// Only a receive or block that switches sides moves the display to the acting team and
			// counts a rally; for example, a total of 300 with -500 rolls 300 to 0, then 0 to 200,
			// leaving totalPower at 200.
			if(action == ActionType.RECEIVE || action == ActionType.BLOCK) {
				viewPowerType = team;
				rallyCount++;
			}
			// A switch to the enemy side drops the special-UP bonus part.
			if (team == BattleDef.TeamType.ENEMY_TEAM) {
				totalPowerDiffDeckBonusSpecialPoint = 0;
			}
		}
		// The old total is kept for the second roll, because totalPower is overwritten before the
		// first roll's wait.
		int tmpTotalPower = totalPower;
		totalPower = Mathf.Abs(totalPower + addPower);
		skipTimer = pointRollTime;
		while (skipFlag && skipTimer > 0) {
			yield return 0;
			skipTimer -= Time.deltaTime;
		}

		// On a switch the second roll counts up from 0 on the new side's name.
		if (isPowerSwitch) {
			modeValueBase.changeDefaultName (pointRollName[(int)viewPowerType]);
			modeValueBase.startCounter (Mathf.Abs (tmpTotalPower + addPower), 0, pointRollTime);
			skipTimer = pointRollTime;
			while (skipFlag && skipTimer > 0) {
				yield return 0;
				skipTimer -= Time.deltaTime;
			}
		}
		modeValueBase.enterSprite(totalPower, gaugeResult);
		battleMgr.objSound.PlaySE(SurfDef.SE.GASHA_LOT2, true);
	}

	/// <summary>
	/// ボールイン演出
	/// </summary>
	/// <param name="team">対象のチーム(味方なのか、敵なのか)</param>
	/// <param name="action">行うアクションの種類</param>
	public IEnumerator ballIn (BattleDef.TeamType team, ActionType action, bool isIllegalAction = false) {
		// ボール演出中はスキップ機能を殺さずに、生かすように動かす
		if (action == ActionType.SERVE || action == ActionType.SPIKE) { 
			skipFlag = true;
		}

		if (charaCutIn != null) {
			charaCutIn.resetPrefab ();
		}

		phase = RallyPhase.BALL_IN;
		// The ball is cloned from BattleMgr's template, and one frame passes before it starts.
		miniGameBall = MiniGameBall.copyMiniGameBall (transform, battleMgr.dummyBall);
		yield return 0;

		// SLOW_LEFT_RIGHT is the default for any action not listed.
		MiniGameBall.BallEffectType animType = MiniGameBall.BallEffectType.SLOW_LEFT_RIGHT;
		if (team == BattleDef.TeamType.MY_TEAM) {
			switch (action) {
			case ActionType.SERVE:
			case ActionType.PINCH_SERVE:
				animType = MiniGameBall.BallEffectType.SLOW_LEFT_RIGHT;
				break;
			case ActionType.RECEIVE:
				animType = MiniGameBall.BallEffectType.FLOAT_LEFT_RIGHT;
				break;
			case ActionType.TOSS:
				animType = MiniGameBall.BallEffectType.RECEIVE_TOSS;
				break;
			case ActionType.TWO_ATTACK:
				animType = MiniGameBall.BallEffectType.DOWN_FRONT;
				break;
			case ActionType.SPIKE:
				animType = MiniGameBall.BallEffectType.SPEED_LEFT_RIGHT;
				break;
			case ActionType.BLOCK:
				animType = MiniGameBall.BallEffectType.TOUCH_NET;
				break;
			}
		} else {
			switch (action) {
			case ActionType.SERVE:
			case ActionType.PINCH_SERVE:
				animType = MiniGameBall.BallEffectType.SLOW_RIGHT_LEFT;
				break;
			case ActionType.RECEIVE:
				animType = MiniGameBall.BallEffectType.FLOAT_RIGHT_LEFT;
				break;
			case ActionType.TOSS: case ActionType.TWO_ATTACK:
				animType = MiniGameBall.BallEffectType.RECEIVE_TOSS;
				break;
			case ActionType.SPIKE:
				animType = MiniGameBall.BallEffectType.SPEED_RIGHT_LEFT;
				break;
			case ActionType.BLOCK:
				animType = MiniGameBall.BallEffectType.TOUCH_NET;
				break;
			}
		}
		miniGameBall.start (animType);

		// An illegal action or a player receive also shows a judge label during the ball
		// animation.
		if (isIllegalAction || (action == ActionType.RECEIVE && team == BattleDef.TeamType.MY_TEAM)) {
			// ミニゲームの結果を表記
			miniGameJudgeResult = MiniGameJudgeResult.copyInstance (transform, dummyJudgeResult);
			yield return 0;
			string messageText = BattleDef.TOUCH_ACTION_RESULT_DETAIL_LABEL_TEXT [(int)BattleDef.TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.RECEIVE_SUCCESS];
			if (isIllegalAction) {
				messageText = BattleDef.ACTION_INFORMATION_TXT_BALL;
			}
			miniGameJudgeResult.setData (BattleDef.TeamType.MY_TEAM, messageText);
		}

		UITweener t = Utility.getLongTimeTween (miniGameBall.transform);
		// Waits out the ball's longest tween unless skipped, then finishes the step.
		skipTimer = t.delay + t.duration;
		while (skipFlag && skipTimer > 0) {
			skipTimer -= Time.deltaTime;
			yield return 0;
		}
		ballInFinish ();
		yield return 0;
	}

	public IEnumerator actionMissBall (CharaData charaData, BattleDef.TeamType ballTeam, ActionType action) {
		// A missed ball shows a Miss result for the ball's team with the point team from
		// ballPosTeamChange and no voice.
		phase = RallyPhase.BALL_IN;

		resultCourt (ballTeam, ActionResultBallPrefabType.Miss, BattleMgr.ballPosTeamChange(ballTeam), false);

		// When the missing team is the shown side, its counter rolls down to 0.
		if (viewPowerType == ballTeam) {
			modeValueBase.downTweenObj.SetActive (true);
			modeValueBase.downTweenObj2.SetActive (true);
			modeValueBase.defaultSetDown(totalPower);
			modeValueBase.changeDefaultName(POINT_COUNTER_NAME[(int)ballTeam], true);
			modeValueBase.startCounter (0, totalPower, 0.75f);
		}
		if (miniGameResult != null) {
			UITweener courtLongTween = Utility.getLongTimeTween (miniGameResult.transform);
			// The miss cut-in starts halfway through the court result's longest tween.
			yield return new WaitForSeconds ((courtLongTween.delay + courtLongTween.duration ) /  2.0f);
		}
		if (cutInMiss != null) {
			Destroy (cutInMiss.gameObject);
		}
		cutInMiss = CutInMiss.copyInstance (transform, dummyCutinMiss);
		cutInMiss.setData (charaData, action);

		// Passing different teams plays the clip at key index 6 for the missing character.
		StartCoroutine (waitStartAssetLoad (action, BattleDef.TeamType.MY_TEAM, BattleDef.TeamType.ENEMY_TEAM, charaData.masterCharaId));
		UITweener cutInLongTween = Utility.getLongTimeTween (cutInMiss.transform);
		yield return new WaitForSeconds (cutInLongTween.delay + cutInLongTween.duration);

		// The rally ends directly here, because a Miss result does not chain to resultJudgeIn.
		endRallyCallBack ();
		yield return 0;
	}

	/// <summary>
	/// ブロック癒着演出
	/// </summary>
	public void ballNetTouchIn() {
		phase = RallyPhase.BALL_IN;
		// The net ball ends through its tween callback instead of a skippable wait.
		miniGameBall = MiniGameBall.copyMiniGameBall (transform, battleMgr.dummyBall);
		MiniGameBall.BallEffectType animType = MiniGameBall.BallEffectType.NET;
		miniGameBall.start (animType);

		UITweener t = Utility.getLongTimeTween (miniGameBall.transform);
		EventDelegate.Add (t.onFinished, ballInFinish);

		// The net cuts totalPower by a fraction, rounded toward zero: 1000 with a rate of 0.3
		// leaves 700; training events use a separate rate.
		float netDownRate = BattleDef.ACTION_NET_DOWN_PARAM_RATE;
		if (AppMgr.eventTrainingDataList.ContainsKey (AppMgr.nowSelectedEventId) &&
			AppMgr.eventTrainingDataList [AppMgr.nowSelectedEventId].eventType == EventData.EventType.TRAINIG) {
			netDownRate = BattleDef.ACTION_NET_DOWN_PARAM_RATE_EXCITE_MATCH;
		}
		// ネット判定
		totalPower = totalPower - (int)((float)totalPower * netDownRate);
	}

	/// <summary>
	/// ボール演出終了時の処理
	/// </summary>
	public void ballInFinish () {
		// Clears the voice, judge label and ball, resets the counter display and returns to WAIT.
		if (actionCharaVoice != null) {
			Destroy (actionCharaVoice.gameObject);
		}
		if (miniGameJudgeResult != null) {
			Destroy (miniGameJudgeResult.gameObject);
		}

		modeValueBase.changeDefaultName(POINT_COUNTER_NAME[(int)viewPowerType], true);
		modeValueBase.startAllAlphaTween (false);

		modeValueBase.setSPBoost (false);
		modeValueBase.setEquipmentImage (false);
		if (miniGameBall != null) {
			Destroy (miniGameBall.gameObject);
		}

		phase = RallyPhase.WAIT;
	}

	/// <summary>
	/// 次の演出フローに移行
	/// </summary>
	public IEnumerator startTouchAction () {
		actionOrder.gameObject.SetActive (false);

		int listCount = 0;
		// Only entries with a chosen memory run the gauge mini-game; listCount numbers them from
		// 1.
		foreach (ActionData checkActionData in actionCharaDataList) {
			if (checkActionData.memoryData == null) {
				continue;
			}
			listCount++;
			Character[] charaList = new Character[9];
			// Gets the bond partner and the nine-slot character array for this action.
			int partnerID = getBondPartnerID (checkActionData.action, BattleDef.TeamType.MY_TEAM, checkActionData.charaData.masterCharaId, out charaList);

			ReservAction reserv = new ReservAction ();
			reserv.actionCharaData = checkActionData.charaData;
			reserv.actionType = checkActionData.action;
			reserv.memoryData = checkActionData.memoryData;
			reserv.actionBondList = searchBondsSkill (checkActionData.action, AppMgr.charaDataList[reserv.actionCharaData.userCharaId], partnerID, BattleDef.TeamType.MY_TEAM);
			reserv.bondData = new BondData ();

			battleMgr.getTouchAction ().setTouchAction (checkActionData.action, charaList, reserv, listCount, false);

			// Waits for each gauge run to end before starting the next, so entries run one after
			// another in list order.
			while (battleMgr.getTouchAction ().getNowPhase () != TOUCH_ACTION_PHASE.END) {
				yield return null;
			}

			// The gauge power and result are stored per action for setCharaCutin and
			// getActionPower; a pinch serve also stores its power under SERVE.
			int power = battleMgr.getTouchAction ().getActionPower ();

			actionSkillPowerList [checkActionData.action] = power;
			actionGaugeResultList [checkActionData.action] = battleMgr.getTouchAction().actionResult;
			if (checkActionData.action == ActionType.PINCH_SERVE) {
				actionSkillPowerList [ActionType.SERVE] = actionSkillPowerList [checkActionData.action];
			}

			// With the flag on, receive and block add no rate against the enemy; other actions add
			// TOUCH_ACTION_NO_ACTION_RATE.
			if (ENEMY_BLOCK_ACTION_POWER_DOWN_FLAG) {
				switch(checkActionData.action) {
				case ActionType.RECEIVE:
				case ActionType.BLOCK:
					break;
				default:
					actionEnemyPowerRateList.Add (TOUCH_ACTION_NO_ACTION_RATE);
					break;
				}
			} else {
				actionEnemyPowerRateList.Add (TOUCH_ACTION_NO_ACTION_RATE);
			}
		}
		// After all gauges, the index and court rotation reset and the flow waits.
		actionCharaIndex = 0;
		battleMgr.setCourtRotation (false);
		actionOrder.gameObject.SetActive (false);
		phase = RallyPhase.WAIT;
		yield return 0;
	}

	/// <summary>
	/// 掛け合わせの取得に必要なパートナーのIDを取得する
	/// </summary>
	/// <returns>戻り値は0未規定.</returns>
	/// <param name="actionType">SkillやBondsのスキルの分岐させる際に使用するActionType.</param>
	/// <param name="teamType">掛け合わせのパートナー情報の取得に必要な、チームデータの識別 "0：MY_TEAM, 1:ENEMY_TEAM."</param>
	/// <param name="masterCharaID">アクションを行ったキャラのID.</param>
	/// <param name="charaList">アクション用基準にするキャラリスト</param>
	/// <best>掛け合わせパートナーのID.</best>
	public int getBondPartnerID(ActionType actionType, BattleDef.TeamType teamType, int masterCharaID, out Character[] charaList) {
		// Returns 0 when no partner entry is found; charaList is always a new nine-slot array.
		int partnerID = 0;
		charaList = new Character[9];
		// Only the first member with the matching master ID is used; the loop stops after it.
		foreach (Character chara in battleMgr.getTeam(teamType).members.Values) {
			if (chara.charaData.masterCharaId != masterCharaID) {	// 指定したマスターキャラと一致しないなら
				continue;
			}
			charaList [(int)actionType] = chara;
			switch (actionType) {
			case ActionType.SERVE:
				charaList [(int)ActionType.PINCH_SERVE] = chara;
				break;
			case ActionType.RECEIVE:
				charaList [(int)ActionType.SERVE] = actionServeCharaDataServe;

				// The partner is the user ID from the last matching planned entry: a toss for
				// receive and spike, a spike for toss, a receive for two attack.
				foreach (ActionData data in actionCharaDataList) {
					if (data.action == ActionType.TOSS) {
						partnerID = data.charaData.userCharaId;
					}
				}
				break;
			case ActionType.TOSS:
				charaList [(int)ActionType.SERVE] = actionServeCharaDataServe;

				foreach (ActionData data in actionCharaDataList) {
					if (data.action == ActionType.SPIKE) {
						partnerID = data.charaData.userCharaId;
					}
				}
				break;
			case ActionType.SPIKE:
				charaList [(int)ActionType.SERVE] = actionServeCharaDataServe;

				foreach (ActionData data in actionCharaDataList) {
					if (data.action == ActionType.TOSS) {
						partnerID = data.charaData.userCharaId;
					}
				}
				charaList [(int)ActionType.TWO_ATTACK] = null;
				break;
			case ActionType.BLOCK:
				charaList [(int)ActionType.SPIKE] = actionServeCharaDataSpike;
				break;
			case ActionType.TWO_ATTACK:
				charaList [(int)ActionType.TOSS] = chara;
				charaList [(int)ActionType.SPIKE] = null;

				foreach (ActionData data in actionCharaDataList) {
					if (data.action == ActionType.RECEIVE) {
						partnerID = data.charaData.userCharaId;
					}
				}
				break;
			case ActionType.PINCH_SERVE:
				charaList [(int)ActionType.SERVE] = chara;
				break;
			}
			break;
		}
		return partnerID;
	}

	/// <summary>
	/// 掛け合わせスキルを現在の情報をもとに検索
	/// </summary>
	public List<BondData> searchBondsSkill (ActionType actionType, CharaData actionChara, int partnerID = 0, BattleDef.TeamType teamType = BattleDef.TeamType.MY_TEAM, Dictionary<int, BondData> enemyBondList = null) {
		List<BondData> bondDataList = new List<BondData> ();
		// Returns an empty list when the player's character is not in the character list, or an
		// enemy character has no bond entry.
		if (teamType == BattleDef.TeamType.MY_TEAM && AppMgr.charaDataList.ContainsKey (actionChara.userCharaId) == false) {
			return bondDataList;
		}

		if (teamType == BattleDef.TeamType.ENEMY_TEAM && enemyBondList != null && enemyBondList.ContainsKey (actionChara.userCharaId) == false) {
			return bondDataList;
		}
			
		// bData holds the one main bond; support members each add their own entry.
		BondData bData = new BondData ();
		bData.bondSkill = new Skill ();
		foreach (KeyValuePair<BattleDef.StandCharaPosType, Character> item in battleMgr.getTeam(teamType).members) {
			// With no partner, each front or back member with a named bond overwrites bData, so
			// the last one found becomes the main bond.
			if (partnerID == 0 && (Character.getStandPosType (item.Key) == BattleDef.CharaPosType.FORWARD ||
				Character.getStandPosType (item.Key) == BattleDef.CharaPosType.BACKWARD) && actionChara.BondDataList.ContainsKey (item.Value.charaData.userCharaId)) {

				if (actionChara.BondDataList [item.Value.charaData.userCharaId].bondSkill == null) {
					continue;
				}
					
				bData.bondSkill.setSkillData (actionChara.BondDataList [item.Value.charaData.userCharaId].bondSkill);
				if (bData.bondSkill.skillName == null || bData.bondSkill.skillName == string.Empty) {
					continue;
				}
				bData.partnerId = item.Value.charaData.masterCharaId;
				continue;
			}
			if (Character.getStandPosType (item.Key) == BattleDef.CharaPosType.SUPPORT && actionChara.BondDataList.ContainsKey (item.Value.charaData.userCharaId)) {
				if (actionChara.BondDataList [item.Value.charaData.userCharaId].bondSkill == null) {
					continue;
				}
				BondData tmpData = new BondData ();
				tmpData.bondSkill = new Skill ();
				tmpData.bondSkill.setSkillData (actionChara.BondDataList [item.Value.charaData.userCharaId].bondSkill);
				if (tmpData.bondSkill.skillName == null || tmpData.bondSkill.skillName == string.Empty) {
					continue;
				}
				tmpData.partnerId = item.Value.charaData.masterCharaId;
				bondDataList.Add (tmpData);
			}
		}
		// A partner with a named bond skill overrides the main bond and sets its partner master
		// ID.
		if (actionChara.BondDataList.ContainsKey (partnerID) && actionChara.BondDataList [partnerID].bondSkill != null) {
			bData.bondSkill.setSkillData (actionChara.BondDataList [partnerID].bondSkill);
			if (bData.bondSkill.skillName != null && bData.bondSkill.skillName != string.Empty) {
				CharaData cData = null;
				if (teamType == BattleDef.TeamType.MY_TEAM) {
					cData = AppMgr.charaDataList [partnerID];
				}else {
					foreach (Character chara in battleMgr.getTeam(teamType).members.Values) {
						if (chara.charaData.userCharaId == partnerID) {
							cData = chara.charaData;
							break;
						}
					}
				}

				bData.partnerId = cData.masterCharaId;
			}
		}

		// The main bond is added only when its skill level is not zero.
		if (bData != null && bData.bondSkill.lv != 0) {
			bondDataList.Add (bData);
		}
		// Reversed so the main bond, added last, comes first.
		bondDataList.Reverse ();
		return bondDataList;
	}

	/// <summary>
	/// ブロック時キャラ演出に自分以外のブロック可能なキャラを表示させる
	/// </summary>
	/// <param name="team">対象のチーム(味方なのか、敵なのか)</param>
	/// <param name="expCharaId">ミニゲーム実行中に入った際に演出上重なって表示されないように除外するキャラID</param>
	/// <param name="charaList">前衛位置に立っているキャラリスト</param>
	public void setBlockPartner (BattleDef.TeamType team, int expCharaId, List<Character> charaList) {
		// During a deck bonus the block partners are not added.
		if (phase == RallyPhase.DECK_BONUS) {
			return;
		}
		if (charaList.Count <= 0) {
			return;
		}
		List<Character> setCharaList = new List<Character> ();
		// The excluded character is left out so it does not overlap itself.
		foreach (Character chara in charaList) {
			if (chara.charaData.masterCharaId == expCharaId) {
				continue;
			}
			setCharaList.Add (chara);
		}
		charaCutIn.setBlockPartner (team, setCharaList);
	}

	/// <summary>
	/// 現在のタッチしていない方の切り替わりチェック
	/// </summary>
	/// <returns><c>true</c>, 現在タッチしているチームと切り替わっていた場合, <c>false</c> 現在タッチしているチームと切り替わっていない場合.</returns>
	public bool checkPowerType(BattleDef.TeamType ballType) {
		// On a switch, pointTeam moves to the currently shown side as a side effect.
		bool isSwitch = false;
		if (ballType != viewPowerType) {
			isSwitch = true;
			pointTeam = viewPowerType;
		}
		return isSwitch;
	}

	/// <summary>
	/// タッチしているチームを起因にポイントの獲得チームを切り替えて正しいポイントを獲得する
	/// </summary>
	/// <returns>現在の獲得しているポイント.</returns>
	public int getPower() {
		// 最大評価ポイントチェック
		if(viewPowerType == BattleDef.TeamType.MY_TEAM) {
			if(totalPower > maxTotalPower) {
				int beforeTotalPower = maxTotalPower;
				maxTotalPower = totalPower;

				// The bonus only shows when the counter was created and is active; the nested
				// checks below also need an event or the convention scene.
				if(maxPowerCounter && maxPowerCounter.gameObject.activeSelf) {
					maxPowerCounter.startCounter(maxTotalPower, beforeTotalPower);
					float powerRate = 0;
					List<PointRange> powerBonusList;
					if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION) {
						powerBonusList = AppMgr.conventionPowerRange;
					} else {
						powerBonusList = AppMgr.eventTrainingPowerRange;
					}

					// Same ascending range lookup as gaugeUpCoroutine, using the convention or
					// event training table.
					foreach (PointRange rangeData in powerBonusList) {
						if (totalPower >= rangeData.range) {
							powerRate = rangeData.value;
						}else {
							break;
						}
					}
					// 期間イベントデータが存在しない場合はボーナス演出は非実行
					if (AppMgr.nowSelectedEventId != 0 || AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION) {
						
					// Stores the special-UP part of this new maximum under its total.
					maxTotalPowerDiffDeckBonusSpecialList.Add (totalPower, totalPowerDiffDeckBonusSpecialPoint);

					int bossGetPoint = 0;
					if (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION) {
						bossGetPoint = AppMgr.conventionEnemyGetPoint;
					} else {
						bossGetPoint = AppMgr.eventTrainingDataList [AppMgr.nowSelectedEventId].eventTrainingList [AppMgr.battleData.nowEventID].rewardPoint;
					}

					// The bonus is the boss reward times the range rate, rounded down.
					float bonusValuefloat = bossGetPoint * powerRate;
					StartCoroutine(coroutineMaxPowerPointCouter (maxTotalPower, Mathf.FloorToInt(bonusValuefloat)));
					}
				}
			}
		}


		// Action skill power rates are reset for every non-empty member of both teams.
		foreach (Character chara in battleMgr.getTeam(BattleDef.TeamType.MY_TEAM).members.Values) {
			if (chara == null || chara.charaData.masterCharaId == 0) {
				continue;
			}
			chara.resetActionSkillPowerRate ();
		}
		foreach(Character chara in battleMgr.getTeam(BattleDef.TeamType.ENEMY_TEAM).members.Values) {
			if (chara == null || chara.charaData.masterCharaId == 0) {
				continue;
			}
			chara.resetActionSkillPowerRate ();
		}

		return totalPower;
	}

	/// <summary>
	/// 最大ポイント表示の演出
	/// </summary>
	IEnumerator coroutineMaxPowerPointCouter (int maxPoint, int bonusValue) {
		// After one second, all enter tweens replay from the start and the wait lasts as long as
		// the longest delay plus duration.
		yield return new WaitForSeconds (1.0f);
		float longTweenTime = 0;
		for (var index = 0; index < enterTweens.Length; index++) {
			enterTweens [index].ResetToBeginning ();
			enterTweens [index].PlayForward ();
			if (longTweenTime < enterTweens [index].duration + enterTweens [index].delay) {
				longTweenTime = enterTweens [index].duration + enterTweens [index].delay;
			}
		}

		maxPowerCounterScale.setNum (maxPoint);

		yield return new WaitForSeconds (longTweenTime);

		// 最大パワー獲得ボーナスのカウント演出を表示
		maxPowerGetBonusCounter.startCounter (bonusValue, maxPowerGetBonusCounter.getCount());
		maxPowerGetBonusTween.ResetToBeginning ();
		maxPowerGetBonusTween.PlayForward ();
		maxPowerGetBonusBGTween.ResetToBeginning ();
		maxPowerGetBonusBGTween.PlayForward ();

		yield return new WaitForSeconds (1.0f);

		// 最大パワー獲得ボーナスのカウント演出を非表示
		maxPowerGetBonusTween.enabled = false;
		maxPowerGetBonusTween.ResetToBeginning ();
		maxPowerGetBonusBGTween.enabled = false;
		maxPowerGetBonusBGSprite.alpha = 0;
	}
		
	/// <summary>
	/// パワーを0に初期化する（サーブを打つ前に呼び出し）
	/// </summary>
	public void resetPower () {
		totalPower = 0;
		totalPowerDiffDeckBonusSpecialPoint = 0;
	}

	public int getMaxTotalPower () {
		return maxTotalPower;
	}

	public int getMaxTotalPowerDiffDeckBonusSpecialPoint (int keyPoint) {
		int point = 0;
		// Returns 0 for a total that was never recorded as a maximum.
		if (maxTotalPowerDiffDeckBonusSpecialList.ContainsKey (keyPoint)) {
			point = maxTotalPowerDiffDeckBonusSpecialList [keyPoint];
		}
		return point;
	}

	public void createMaxPointCounterEnable () {
		// With NON_LOG_ENABLE off the display stays hidden and no counters are created.
		maxPowerParentObj.SetActive (NON_LOG_ENABLE);
		if (NON_LOG_ENABLE == false) {
			return;
		}
		enterTweens = maxPowerObjScale.GetComponents<UITweener> ();
		maxPowerCounter = PointCountSprite.createPointCountSprite (maxPowerObj.transform, new Vector3 ());
		maxPowerCounter.spriteDepth = 15;
		maxPowerCounter.setNumber (0, true);
		maxPowerCounterScale = PointCountSprite.createPointCountSprite (maxPowerObjScale.transform, new Vector3 ());
		maxPowerCounterScale.spriteDepth = 16;
		maxPowerGetBonusCounter.initPoint (0);
	}

	/// <summary>
	/// アクション時に使用するキャラデータの取得
	/// </summary>
	/// <returns>次のフローに移る際に取得するキャラデータ.</returns>
	public ActionData getCharaActionData () {
		ActionData data = new ActionData ();
		// An empty list returns a default ActionData with null character data.
		if (actionCharaDataList.Count <= 0) {
			return data;
		}
		data = actionCharaDataList [0];
		// Removes the front entry, so each call takes the next planned action.
		actionCharaDataList.RemoveAt (0);
		return data;
	}

	/// <summary>
	/// 最後に行われたアクションをセットする
	/// </summary>
	/// <param name="action">最後に行われたアクション.</param>
	public void setLastAction(ActionType action) {
		lastAction = action;
	}

	/// <summary>
	/// ミス演出後アウトの際にtrue
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setIsBlockOut (bool flag) {
		isBlockOut = flag;
	}

	/// <summary>
	/// RallyActionのSelectLog取得用
	/// </summary>
	/// <returns>The select log.</returns>
	public SelectLog getSelectLog () {
		return selectLog;
	}

	/// <summary>
	/// ツーアタックの際の成功回数の取得
	/// </summary>
	/// <returns>The rally count.</returns>
	public int getRallyCount () {
		return rallyCount;
	}

	/// <summary>
	/// デッキボーナス処理の処理
	/// </summary>
	/// <returns>The deck bonus.</returns>
	/// <param name="deckBonusData">Deck bonus data.</param>
	/// <param name="power">Power.</param>
	/// <param name="actionType">Action type.</param>
	public IEnumerator startDeckBonus (DeckBonusData deckBonusData, int power, int subCharaPower, int nextCharaID, ActionType actionType, BattleDef.TeamType team, int nowCharaID) {
		AppMgr.DebugLog (DebugLogType.INFO, "teamSkill power = " + power + " subPower = " + subCharaPower);
		teamSkillFlg = 1;
		modeStart.closeNameLabel (false);
		phase = RallyPhase.DECK_BONUS;
		// With a partner, the sub skill and partner become the last action; otherwise the main
		// skill and main character do.
		if (nextCharaID != 0) {
			lastAction = deckBonusData.subSkillActionType;
			lastActionCharaID = nextCharaID;
		}else {
			lastAction = deckBonusData.mainSkillActionType;
			lastActionCharaID = deckBonusData.mainCharaID;
		}
		
		DeckBonusSchoolCutIn schoolCutIn = DeckBonusSchoolCutIn.copyInstance(transform, battleMgr.deckBonus.getDummySchoolCutIn(deckBonusData.schoolID), deckBonusData.bonusID);
		DeckBonusEvent deckBonusEvent = DeckBonusEvent.createInstance (transform , deckBonusData.bonusID);
		deckBonusEvent.gameObject.SetActive(false);

		// framerateの関係でGameObject有効化直後は止まっていることがあるため対策を行う
		yield return new WaitForEndOfFrame ();

		// スクールカットイン(固有デッキボーナス）
		schoolCutIn.gameObject.SetActive(true);
		modeValueBase.startAllAlphaTween (true);
		// The skip button shows only after the tutorial.
		if (TutorialMgr.Instance.isCleared ()) {
			skillSkipBtn.gameObject.SetActive (true);
		}
		bool isSpecialUP = AppMgr.deckBonusSpecialUPList.ContainsKey (DeckBonusData.SpecialUP.getKey (AppMgr.nowSelectedEventId, deckBonusData.bonusID));
		// The bonus is computed once and totalPower is copied, so whichever of skip or the normal
		// path runs starts counting from the same base.
		int addPower = bonusAddPower (deckBonusData, power, subCharaPower, isSpecialUP, team);
		int copyTortalPower = totalPower;
		// Skipping counts the bonus with a 0.1-second roll, plays the ball and removes both
		// cut-ins.
		EventDelegate.Set (skillSkipBtn.onClick, () => {
			modeStart.changeBG (team);
			// デッキボーナス父と掛け合わせスキルのデフォルトのカットイン再生のうちポイント計算演出を再生
			skipFlag = true;

			phase = RallyPhase.WAIT;

			totalPower = copyTortalPower;
			StartCoroutine(powerCounterCoroutine (addPower, actionType, team, TOUCH_ACTION_RESULT.NONE,0.1f, isSpecialUP));
			//前衛がブロック時のボール演出は初期キャラボールのため飛ばす
			if (deckBonusData.subSkillActionType != ActionType.BLOCK) {
				if(deckBonusData.subSkillActionType != ActionType.NULL) {
					StartCoroutine (ballIn (team, deckBonusData.subSkillActionType));
				}else {
					StartCoroutine (ballIn (team, deckBonusData.mainSkillActionType));
				}
			}

			Destroy (deckBonusEvent.gameObject);
			Destroy (schoolCutIn.gameObject);
			skillSkipBtn.gameObject.SetActive (false);
		});

		// 固有デッキボーナスカットインよりアニメーションが終了したらカットインのスキップボタンを有効化する
		// 完了時にアニメーションにカットインスキップボタンを接続する
		schoolCutIn.setCallBackEvent (() => {
			// メインスキルとサブスキルが掛け合わせならnowCharaIDだけをセットする
			// カットインを表示を先に行う
			// デッキボーナスのボール演出を行なったらボール演出を押した後に再度登場演出  チュートリアルの時は無視しないと
			if (deckBonusData.mainCharaID == 0) {
				deckBonusEvent.setCharaData (nowCharaID, deckBonusData.mainSkillActionType, 0);
				deckBonusEvent.setCharaData (nextCharaID, deckBonusData.subSkillActionType, 1);
			} else {
				deckBonusEvent.setCharaData (nextCharaID, deckBonusData.subSkillActionType, 0);
			}
				
			deckBonusEvent.gameObject.SetActive (true);
			// The bonus is counted when the event's point roll tween ends, over the event's roll
			// time.
			EventDelegate.Add (deckBonusEvent.pointRollStartTween.onFinished, () => {
				// デッキボーナス父と掛け合わせスキルのデフォルトのカットイン再生のうちポイント計算演出を再生
				skipFlag = true;

				totalPower = copyTortalPower;
				StartCoroutine(powerCounterCoroutine (addPower, actionType, team, TOUCH_ACTION_RESULT.NONE, deckBonusEvent.getPointRollTime(), isSpecialUP));
			});

			// デッキボーナスのカットインよりアニメーションが終了したらボールの登場とデフォルトカットイン演出を再生
			deckBonusEvent.setCallBackEvent (() => {
				modeStart.changeBG (team);
				// デッキボーナス父と掛け合わせスキルのデフォルトのカットイン再生のうちポイント計算演出を再生
				skipFlag = true;

				phase = RallyPhase.WAIT;


				//前衛がブロック時のボール演出は初期キャラボールのため飛ばす
				if (deckBonusData.subSkillActionType != ActionType.BLOCK) {
					if(deckBonusData.subSkillActionType != ActionType.NULL) {
						StartCoroutine (ballIn (team, deckBonusData.subSkillActionType));
					}else {
						StartCoroutine (ballIn (team, deckBonusData.mainSkillActionType));
					}
				}
				skillSkipBtn.gameObject.SetActive (false);

				Destroy (deckBonusEvent.gameObject);
				Destroy (schoolCutIn.gameObject);
			});
			// カットイン表示を行った場合はここでボイス再生を行う
			if (deckBonusData.mainCharaID == 0) {
				// メインスキルキャラが後衛ボーナスの場合は担当キャラに再生用して
				StartCoroutine (battleMgr.playVoice (deckBonusEvent.voiceType, nowCharaID, false, deckBonusEvent.voiceWaitTime));
			} else {
				StartCoroutine (battleMgr.playVoice (deckBonusEvent.voiceType, deckBonusData.mainCharaID, false, deckBonusEvent.voiceWaitTime));
			}
		});
		yield return 0;
	}

	private int bonusAddPower (DeckBonusData deckBonusData, int power, int subCharaPower, bool isSpecialUp, BattleDef.TeamType team) {
		// With a sub power and a main action other than BLOCK, the two powers swap, so the rate
		// applies to the sub power.
		if(subCharaPower != 0 && deckBonusData.mainSkillActionType != ActionType.BLOCK) {
			int swpPower = power;
			power = subCharaPower;
			subCharaPower = swpPower;
		}

		// エクストラパーセンテージの取得と、加算計算
		float rate = deckBonusData.addPowerRate;
		if (deckBonusData.isEquipment) {
			rate = deckBonusData.equipmentRate;
			modeValueBase.setEquipmentImage (true);
		}
		// With power 1000, sub power 500 and rate 20: 200 + 1000 + 500 = 1700.
		int addPower = (int)((float)power * (rate * 0.01f)) + power + subCharaPower;
		// A special UP scales the whole result by its percent rate and stores the gain; at 150,
		// 1700 becomes 2550 and the gain is 850.
		if (isSpecialUp) {
			teamSkillBonusFlg = 1;
			modeValueBase.setSPBoost (true);
			battleMgr.objSound.PlaySE (SurfDef.SE.BOND_GED, true);
			rate = AppMgr.deckBonusSpecialUPList[DeckBonusData.SpecialUP.getKey (AppMgr.nowSelectedEventId, deckBonusData.bonusID)].addPowerRate;
			int beforeCalcPower = addPower;
			addPower = (int)((float)addPower * (rate * 0.01f));
			totalPowerDiffDeckBonusSpecialPoint = addPower - beforeCalcPower;
		}
		AppMgr.DebugLog (DebugLogType.INFO, "addPower = " + addPower + " power = " + power + "skillPower = " + (int)((float)power * (rate * 0.01f)) + " subCharaPower = " + subCharaPower);

		// Points for the side not shown are returned negative, so powerCounterCoroutine can switch
		// sides.
		if (viewPowerType != team) {
			addPower = -addPower;
		}

		return addPower;
	}
}
