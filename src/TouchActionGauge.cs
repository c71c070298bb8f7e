/*
 * Runs the bar-gauge timing minigame used during touch actions. After creation and Init, the host
 * scene sets character data and gauge widths, calls upGaugeRate to raise the level, and plays
 * addStatusEffect, whose finish event runs startPowerUpTween to widen the success (NICE) and great
 * (WONDERFUL/"donpisha") zones. gaugeStart then waits for the power-up effects to end, slides the
 * panel in, and barStart starts the target sweep, with each finished sweep counted by
 * barGaugeFinish until the rounds run out. The result hands and power counters are shown
 * afterwards through createHand, startResultHand and powerUp or powerUpPointCounter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//タッチアクション用バーゲージコントロール
public class TouchActionGauge : MonoBehaviour
{
	//フィールド
	private const int GAUGE_SIZE_MAX = 666;

	/// <summary>
	/// Slides the whole gauge panel in; its onFinished is wired to barStart and the caller's
	/// callback in gaugeStart.
	/// </summary>
	public TweenPosition allTween;
    /// <summary>
    /// Level-up slide for the SUPER level; Awake picks it from gaugeTweenObj as the tween whose
    /// from is Vector3.zero.
    /// </summary>
    private TweenPosition gaugeTweenLVUPSUPER;
    /// <summary>
    /// Level-up slide for the GREAT level; Awake takes any tween on gaugeTweenObj that matches
    /// neither the 0.2-second test nor the from-zero test.
    /// </summary>
    private TweenPosition gaugeTweenLVUPGREAT;
	/// <summary>
	/// Moves the target marker across the gauge; its current x decides left or right in
	/// getBarRightorLeft, and barStart sets its duration.
	/// </summary>
	public TweenPosition targetTween;
    public TweenRotation ballRotation;
    public UISprite gaugeFrameSprite;
	public UISprite gaugeSuccessSprite;
	public UISprite gaugeGreatSprite;
	/// <summary>
	/// Hit box for the success zone, kept GAUGE_MIN_WIDTH narrower than gaugeSuccessSprite every
	/// time the width changes.
	/// </summary>
	public BoxCollider gaugeSuccessCollide;
	public BoxCollider gaugeGreatCollide;
	public UILabel roundLabel;
    public GameObject powerValueScaleObj;
    public TweenPosition powerValueTweenPos;
    public GameObject roundParentObj;
    public UILabel countDownLabel;
    public GameObject countDownParentObj;
    /// <summary>
    /// Short shake played by gaugeVibration; Awake finds it on gaugeTweenObj as the tween whose
    /// duration is exactly 0.2.
    /// </summary>
    private TweenPosition gaugeTween;
    public UITweener addStatusEffect;

    /// <summary>
    /// Sweeps finished so far, raised by barGaugeFinish and compared against roundMaxCount.
    /// </summary>
    private int roundCount = 0;
	private int roundMaxCount = 0;
    /// <summary>
    /// Current gauge level, advanced one step by each upGaugeRate call; it selects the level-up
    /// tween, frame sprite and success sprite in startPowerUpTween.
    /// </summary>
    private BattleDef.TOUCH_ACTION_GAUGE_TYPE lvType = BattleDef.TOUCH_ACTION_GAUGE_TYPE.NORMAL;
	public static float gaugeBoostRateSuccess;
	public static float gaugeBoostRateGreat;

    private Character.Status addStatus = new Character.Status();
    private SceneMgr mgr;
    //フラグ
    public bool isBarAnimation = false;

    public UILabel playerStatusLabel;
    public UILabel enemyStatusLabel;
    public ABSprite charaIconSprite;
    public ABSprite charaActionSprite;

	/// <summary>
	/// Update counts countDownTimer down only while this is true; upGaugeRate clears it and Init
	/// sets it.
	/// </summary>
	private bool isCountDown = false;
    /// <summary>
    /// Seconds left to choose a target; barStart reads what is left of it to shorten the rounds and
    /// speed up the sweep.
    /// </summary>
    public float countDownTimer = BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME;

    public GameObject gaugeTweenObj;

    public GameObject statusAll;
    public UITweener informationTween;
    public UILabel informationLabel;

    public UILabel powerTypeLabel;
    public UILabel gaugeResultUpLabel;
    public PointCounter pointCounter;
    public UILabel enterPowerLabel;
    public TweenPosition powerUpParentTweenPos;
    public GameObject powerUpEffect;
    public TweenScale powerTween;
    public TweenScale counterPopDelayTween;
    public GameObject coverObj;
    public bool bUnlimitedTime = false;

    /// <summary>
    /// One UITweener array per child of Window/Effect_all, filled in Awake; startPowerUpTween
    /// restarts them and gaugeStart waits until none is enabled.
    /// </summary>
    private List<UITweener[]> PowerUpEffectList = new List<UITweener[]>();
    private ABSprite filterBG;
    /// <summary>
    /// Countdown shared by every run of pointCounterCoroutine; a run started while another is
    /// waiting overwrites the other's remaining time.
    /// </summary>
    private float poinerCounterDelayTimer = 0f;

    private MiniGameDonpshaResult gaugeResult;
    private MiniGameDonpsha donpshaResult;

    /// <summary>
    /// Width bonus for the success zone, set from stats in upGaugeRate and then scaled in place by
    /// startPowerUpTween.
    /// </summary>
    private int addSuccessStatus;
    private int addGreatStatus;

	//メソッド
    public void SetRoundMaxCount( int Cnt ) {
        // Init overwrites roundMaxCount, so a value set here only lasts until the next Init call.
        roundMaxCount = Cnt;
    }

	//生成
	public static TouchActionGauge createTouchActionGauge( Transform parentTrans )
	{
		// Awake runs during Instantiate when the prefab is active, so the tweens and colliders are
		// already set up when the caller receives the gauge.
		TouchActionGauge touchActionGauge = Instantiate( Resources.Load<TouchActionGauge>( "Prefab/Battle/Dynamic/MiniGameBarGauge" ) );
		touchActionGauge.transform.parent = parentTrans;
		touchActionGauge.transform.localPosition = Vector3.zero;
		touchActionGauge.transform.localScale = Vector3.one;

		return touchActionGauge;
	}
	public static TouchActionGauge createTouchActionGauge( Transform parentTrans, TouchActionGauge dummy )
	{
		// Activating the copy is what lets Awake run when the template object is kept inactive.
		TouchActionGauge touchActionGauge = Instantiate( dummy );
		touchActionGauge.gameObject.SetActive( true );
		touchActionGauge.transform.parent = parentTrans;
		touchActionGauge.transform.localPosition = Vector3.zero;
		touchActionGauge.transform.localScale = Vector3.one;
        return touchActionGauge;
	}

    void Awake() {
        mgr = AppMgr.getSceneBaseManager();

        // Tells the tweens on gaugeTweenObj apart by their settings rather than by name, so
        // changing a tween's duration or from value in the prefab changes which role it fills.
        var tweenList = gaugeTweenObj.GetComponents<TweenPosition>();
        for (int j = 0; j < tweenList.Length; j++) {
            if (tweenList[j].duration == 0.2f) {
                gaugeTween = tweenList[j];
            } else if (tweenList[j].from == Vector3.zero) {
                gaugeTweenLVUPSUPER = tweenList[j];
            } else {
                gaugeTweenLVUPGREAT = tweenList[j];
            }
        }

        // Training and gacha scenes hide the character icon, action icon and power-up panel, and
        // only training shows the FilterBG backdrop.
        if (AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING ||
            AppMgr.nowScene == SurfDef.Scene.SCENE_GASHA_ANIMATION ||
            AppMgr.nowScene == SurfDef.Scene.SCENE_GASHA) {
            charaIconSprite.gameObject.SetActive(false);
            charaActionSprite.gameObject.SetActive(false);
            powerUpParentTweenPos.gameObject.SetActive(false);
            if (AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING) {
                filterBG = base.gameObject.transform.FindChild("FilterBG").GetComponent<ABSprite>();
                filterBG.gameObject.SetActive(true);
            }
        }
        
        // Init runs before the colliders are sized, and its reset of targetTween happens before
        // the sweep duration is set below.
        Init();

        GameObject PowerUpEffectAllObj = base.gameObject.transform.FindChild("Window/Effect_all").gameObject;
        for (int i = 0; i < PowerUpEffectAllObj.transform.childCount; i++) {
            PowerUpEffectList.Add( PowerUpEffectAllObj.transform.GetChild( i ).GetComponents<UITweener>() );
        }

        // Shapes the hit boxes to the sprites minus GAUGE_MIN_WIDTH, keeping the collider height;
        // for example, a sprite 200 wide gets a collider 200 - GAUGE_MIN_WIDTH wide.
        gaugeSuccessCollide.size   = new Vector3( gaugeSuccessSprite.width - BattleDef.GAUGE_MIN_WIDTH,   gaugeSuccessCollide.size.y );
        gaugeGreatCollide.size     = new Vector3( gaugeGreatSprite.width - BattleDef.GAUGE_MIN_WIDTH,     gaugeGreatCollide.size.y );

        // When the add-status effect finishes, startPowerUpTween applies the level-up; this is the
        // only link between setAddStatus and the widening.
        EventDelegate.Add( addStatusEffect.onFinished, startPowerUpTween);

        // Default sweep time until barStart picks one from TOUCH_ACTION_TARGET_MOVE_TIME.
        targetTween.duration = 1.5f;
    }

    //初期化
    public void Init()
    {
		roundCount   = 0;
        // Only training resets the selection countdown here; other scenes keep whatever
        // setCountDownLabel or the previous round left.
        if ( AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING ) {
            countDownTimer = BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME;
        }

        // Tutorial play uses a separate round count until TutorialMgr reports the tutorial
        // cleared.
        roundMaxCount = (TutorialMgr.Instance.isCleared()) ? BattleDef.TOUCH_ACTION_GAUGE_NORMAL_ROUND_COUNT : BattleDef.TOUCH_ACTION_GAUGE_NORMAL_ROUND_COUNT_TUTORIAL;
		roundLabel.text = roundMaxCount.ToString();
        roundParentObj.SetActive(false);
        countDownFlagEnable(true);
        setCoverObjEnable( false );
        targetTween.ResetToBeginning();
    }

    private void Update() {
        if ( !isCountDown )
            return;

        // The timer only runs while its label is visible in the hierarchy, so hiding
        // countDownParentObj (as barStart does) also freezes it.
        if ( countDownLabel.gameObject.activeInHierarchy ) {
            // Clamped at zero so the display never goes negative; once at or below
            // TOUCH_ACTION_TARGET_RED_TIME the label turns red.
            countDownTimer = Mathf.Max(0.0f, countDownTimer - Time.deltaTime);
            if (countDownTimer <= BattleDef.TOUCH_ACTION_TARGET_RED_TIME)
            {
                countDownLabel.color = Color.red;
            }
            countDownLabel.text = Utility.calcTimeViewSecondMilliSecond(countDownTimer);
        }
    }
    public void setCountDownLabel(float timer)
    {
        countDownTimer = timer;
        countDownLabel.text = Utility.calcTimeViewSecondMilliSecond(countDownTimer);
    }
    public void setCharaData( int charaID, BattleDef.CharaPos position, BattleDef.ActionType actionType, BattleDef.ActionType nextAction = BattleDef.ActionType.NONE ) {
        // Icon sprites are named by a three-digit zero-padded ID, so ID 7 gives "007".
        charaIconSprite.spriteName = charaID.ToString( "d3" );
        
        // TWO_ATTACK borrows the TOSS icon and PINCH_SERVE the SERVE icon, but the information
        // text below still uses the original action type.
        BattleDef.ActionType charaActionType = actionType;
        if (actionType == BattleDef.ActionType.TWO_ATTACK) {
            charaActionType = BattleDef.ActionType.TOSS;
        }
        if (actionType == BattleDef.ActionType.PINCH_SERVE) {
            charaActionType = BattleDef.ActionType.SERVE;
        }

        // The action index is padded to two digits and appended to the sprite-name prefix, so
        // action index 3 adds "03".
        charaActionSprite.spriteName = BattleDef.ACTION_TYPE_TOUCH_ACTION_START_SPRITE_NAME + ( (int)charaActionType ).ToString( "d2" );

        informationLabel.text = BattleDef.ACTION_INFORMATION_TXT[(int)actionType];
        // A libero toss gets its own text, and a pending nextAction overrides both with the
        // change-action message naming the current action.
        if ( ( actionType == BattleDef.ActionType.TOSS ) && ( position == BattleDef.CharaPos.Li ) ) {
            informationLabel.text = BattleDef.ACTION_INFORMATION_TXT_LIBERO_TOSS;
        }

        if (nextAction != BattleDef.ActionType.NONE) {
            informationLabel.text = string.Format(BattleDef.ACTION_INFORMATION_TXT_CHANGE_ACTION, BattleDef.ACTION_TYPE_TXT[(int)actionType]);
        }
        // The information panel stays shown until gaugeStart plays this tween in reverse.
        informationTween.PlayForward();
    }

    public void setAddStatus(BattleDef.ActionType actionType) {
        addStatusEffect.ResetToBeginning();
        addStatusEffect.PlayForward();
        // The sound is attached to the effect object with the tween's delay so it lines up with
        // the effect's visible start.
        PlaySE SEobj = addStatusEffect.gameObject.AddComponent<PlaySE>();
        SEobj.SEType = SurfDef.SE.GASHA_START;
        SEobj.delayTime = addStatusEffect.delay;
    }

    public void setCoverObjEnable( bool enable ) {
        coverObj.SetActive( enable );
    }

    /// <summary>
    /// Runs from addStatusEffect.onFinished after upGaugeRate has filled addSuccessStatus and
    /// addGreatStatus for the new level.
    /// </summary>
    public void startPowerUpTween() {
        if ( lvType >= BattleDef.TOUCH_ACTION_GAUGE_TYPE.MAX ) {
            return;
        }
        // Restarts every power-up effect; gaugeStart waits on these tweens before bringing the
        // panel in.
        foreach ( UITweener[] tweeners in PowerUpEffectList ) {
            for ( int i = 0; i < tweeners.Length; i++ ) {
                tweeners[i].ResetToBeginning();
                tweeners[i].PlayForward();
            }
        }

        // Scales the raw stat bonuses into pixels, truncating but never going below 1; a product
        // that truncates to 0 still adds 1. The great bonus also gets
        // TOUCH_ACTION_GREAT_GAUGE_RATE.
        addGreatStatus   = Mathf.Max(1, (int)(addGreatStatus   * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE * BattleDef.TOUCH_ACTION_GREAT_GAUGE_RATE) );
        addSuccessStatus = Mathf.Max(1, (int)(addSuccessStatus * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE) );

        // SUPER widens first and then slides, GREAT slides first and then widens, and each width
        // is clamped by calsGaugeSize, with the great zone using the donpisha maximum; at NORMAL
        // the widths stay as they are.
        if (lvType == BattleDef.TOUCH_ACTION_GAUGE_TYPE.SUPER) {
            //NICE「技」
            gaugeSuccessSprite.width = calsGaugeSize(gaugeSuccessSprite.width + Mathf.Max(1, addSuccessStatus));
            //WONDERFUL！「技」
            gaugeGreatSprite.width = calsGaugeSize(gaugeGreatSprite.width + Mathf.Max(1, addGreatStatus), true);

            gaugeTweenLVUPSUPER.ResetToBeginning();
            gaugeTweenLVUPSUPER.PlayForward();
        } else if (lvType == BattleDef.TOUCH_ACTION_GAUGE_TYPE.GREAT) {
            gaugeTweenLVUPGREAT.ResetToBeginning();
            gaugeTweenLVUPGREAT.PlayForward();

            
            gaugeSuccessSprite.width = calsGaugeSize(gaugeSuccessSprite.width + Mathf.Max(1, addSuccessStatus));
            gaugeGreatSprite.width = calsGaugeSize(gaugeGreatSprite.width + Mathf.Max(1, addGreatStatus), true);

        }

        // Colliders follow the new widths so hit tests match what is drawn.
        gaugeSuccessCollide.size = new Vector3(gaugeSuccessSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeSuccessCollide.size.y);
        gaugeGreatCollide.size = new Vector3(gaugeGreatSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeGreatCollide.size.y);

        // Two bond sounds: the first plays after the component's default delay, the second at 1.75
        // seconds.
        PlaySE SEobj = base.gameObject.AddComponent<PlaySE>();
        SEobj.SEType = SurfDef.SE.BATTLE_LOG_BOND;
        StartCoroutine( SEobj.delayPlaySound() );

        SEobj = base.gameObject.AddComponent<PlaySE>();
        SEobj.SEType = SurfDef.SE.BATTLE_LOG_BOND;
        SEobj.delayTime = 1.75f;
        StartCoroutine( SEobj.delayPlaySound() );

        playerStatusLabel.gameObject.SetActive( false );
        enemyStatusLabel.gameObject.SetActive( false );

        roundLabel.text = roundMaxCount.ToString();
        // The frame sprite name ends in the level number, so level 2 gives "timing_gg_empty_02";
        // the success sprite is looked up by the same index.
        gaugeFrameSprite.spriteName = "timing_gg_empty_0" + (int)lvType;
        gaugeSuccessSprite.spriteName = BattleDef.TOUCH_ACTION_GAUGE_SPRITE_NAME[ (int)lvType ];
    }

	//ゲージ結果設定
	public void setGaugeSizeRate( float successGaugeBoostRate, float greatGaugeBoostRate )
	{
        // Only at NORMAL level; once upGaugeRate has raised the level, base sizing requests are
        // ignored so the power-up widths are kept.
        if ( lvType != BattleDef.TOUCH_ACTION_GAUGE_TYPE.NORMAL )
            return;

        // The great zone is GAUGE_GREAT_MIN_SIZE scaled by its rate and clamped, but never smaller
        // than that minimum.
        gaugeGreatSprite.width = Mathf.Max(BattleDef.GAUGE_GREAT_MIN_SIZE, calsGaugeSize((int)(BattleDef.GAUGE_GREAT_MIN_SIZE * greatGaugeBoostRate), true));
        // The success width adds the great width to its own scaled default, so the success zone
        // contains the great zone plus a margin.
        gaugeSuccessSprite.width = Mathf.Max(BattleDef.GAUGE_SUCCESS_MIN_SIZE, calsGaugeSize((int)(BattleDef.GAUGE_SUCCESS_DEFAULT_SIZE * successGaugeBoostRate * BattleDef.TOUCH_ACTION_SUCCESS_GREAT_PLUS_RATE + gaugeGreatSprite.width)));
        // Forces success to be at least 110% of great; for example, a great width of 100 makes
        // success at least 110.
        gaugeSuccessSprite.width = Mathf.Max((int)(gaugeGreatSprite.width * 1.1f), gaugeSuccessSprite.width);

        gaugeSuccessCollide.size   = new Vector3(gaugeSuccessSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeSuccessCollide.size.y);
        gaugeGreatCollide.size     = new Vector3(gaugeGreatSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeGreatCollide.size.y);
	}

    public void setGaugeSize(float successGaugeBoost, float greatGaugeBoost) {
        if (lvType != BattleDef.TOUCH_ACTION_GAUGE_TYPE.NORMAL)
            return;

        // Takes absolute pixel widths, truncated and floored at the minimum sizes, with no upper
        // clamp.
        gaugeSuccessSprite.width = Mathf.Max(BattleDef.GAUGE_SUCCESS_MIN_SIZE, (int)successGaugeBoost);
        gaugeGreatSprite.width = Mathf.Max(BattleDef.GAUGE_GREAT_MIN_SIZE, (int)greatGaugeBoost);

        gaugeSuccessCollide.size   = new Vector3(gaugeSuccessSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeSuccessCollide.size.y);
        gaugeGreatCollide.size     = new Vector3(gaugeGreatSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeGreatCollide.size.y);
        
    }

    /// <summary>
    /// Takes fractions of GAUGE_SIZE_MAX with no level check and no minimum; 0.5 gives a width of
    /// 333.
    /// </summary>
    public void setGaugeSizeMaxRate(float successGauge, float greatGauge) {
        gaugeSuccessSprite.width = (int)(successGauge * GAUGE_SIZE_MAX);
        gaugeGreatSprite.width = (int)(greatGauge * GAUGE_SIZE_MAX);

        gaugeSuccessCollide.size = new Vector3(gaugeSuccessSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeSuccessCollide.size.y);
        gaugeGreatCollide.size = new Vector3(gaugeGreatSprite.width - BattleDef.GAUGE_MIN_WIDTH, gaugeGreatCollide.size.y);

    }
    //ゲージレベル設定
    public void upGaugeRate(BattleDef.TOUCH_ACTION_PHASE bonusType, Character.Status charaStatus, BattleDef.ActionType actionType)
	{
		// Stops the selection countdown, since a level-up ends target selection.
		countDownFlagEnable( false );

        // Advances NORMAL to SUPER to GREAT and stays at GREAT on later calls.
        if ( lvType != BattleDef.TOUCH_ACTION_GAUGE_TYPE.GREAT )
            lvType = lvType + 1;

        // Resets both bonuses first, so an action type without a case here (such as TWO_ATTACK or
        // PINCH_SERVE) leaves them at 0, which startPowerUpTween then raises to 1.
        addSuccessStatus = 0;
        addGreatStatus = 0;
        // Each action feeds one stat to the great zone and a sum of two stats to the success zone;
        // for example, SPIKE uses jump for great and speed plus power for success.
        switch ( actionType ) {
            case BattleDef.ActionType.SERVE:
                addGreatStatus = charaStatus.brain;
                addSuccessStatus = charaStatus.speed + charaStatus.jump;
                break;
            case BattleDef.ActionType.TOSS:
                addGreatStatus = charaStatus.technique;
                addSuccessStatus = charaStatus.speed + charaStatus.brain;
                break;
            case BattleDef.ActionType.SPIKE:
                addGreatStatus = charaStatus.jump;
                addSuccessStatus = charaStatus.speed + charaStatus.power;
                break;
            case BattleDef.ActionType.BLOCK:
                addGreatStatus = charaStatus.brain;
                addSuccessStatus = charaStatus.power + charaStatus.technique;
                break;
            case BattleDef.ActionType.RECEIVE:
                addGreatStatus = charaStatus.speed;
                addSuccessStatus = charaStatus.technique + charaStatus.brain;
                break;
            default:
                break;
        }
        
    }

    //カウントダウンフラグ
    public void countDownFlagEnable( bool enable ) {
		isCountDown = enable;
	}

    /// <summary>
    /// Clamps a width into 0..max, where max depends on the zone: -5 gives 0, and anything above
    /// TOUCH_ACTION_GAUGE_MAX_SIZE (or the donpisha maximum) is cut to it.
    /// </summary>
    public int calsGaugeSize( int size, bool donpisha = false ) {
        int returnTimer = 0;
        int maxSize = BattleDef.TOUCH_ACTION_GAUGE_MAX_SIZE;
        if (donpisha)
            maxSize = BattleDef.TOUCH_ACTION_GAUGE_MAX_SIZE_DONPISHA;
        returnTimer = Mathf.Max(0, Mathf.Min(size, maxSize));

        return returnTimer;
    }

    /// <summary>
    /// Coroutine: polls once per frame until no power-up effect tweener is enabled, then starts the
    /// panel slide.
    /// </summary>
    public IEnumerator gaugeStart( MonoBehaviour callBackObj, string callBackMethod ) {

        while ( true ) {
            bool isEffecting = false;
            foreach ( UITweener[] tweeners in PowerUpEffectList ) {
                for ( int i = 0; i < tweeners.Length; i++ ) {
                    if ( tweeners[i].enabled == true ) {
                        isEffecting = true;
                        break;
                    }
                }
            }
            if ( !isEffecting ) {
                break;
            }
            yield return 0;
        }

        // barStart is added before the caller's callback, so it runs first when the slide
        // finishes.
        EventDelegate.Add(allTween.onFinished, barStart);
        EventDelegate.Add( allTween.onFinished, new EventDelegate( callBackObj, callBackMethod ) );
        allTween.PlayForward();
        powerValueTweenPos.ResetToBeginning();
        powerValueTweenPos.PlayForward();

        // Hides the information panel that setCharaData played forward.
        informationTween.PlayReverse();
        yield return 0;
    }

    public void gaugePosEnd() {
        // Snaps the panel to the slide's end position without playing it, so onFinished and
        // barStart do not run.
        allTween.transform.localPosition = allTween.to;
    }

    /// <summary>
    /// Runs when the panel slide finishes; it converts the time spent choosing a target into fewer
    /// rounds and a faster sweep.
    /// </summary>
    public void barStart() {
        countDownParentObj.SetActive( false );
        if(!bUnlimitedTime) roundParentObj.SetActive(true);
        int roundCnt = 0;
        // Counts whole seconds used above TOUCH_ACTION_TARGET_SELECT_TIME_MIN. With a select time
        // of 10, a minimum of 5 and 7.5 seconds left, only the steps at 10 and 9 pass, giving 2.
        for ( float timer = BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME; timer > BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME_MIN; timer-- ) {
            if ( (timer - 1f) > countDownTimer ) {
                roundCnt++;
            }
        }
        // Each such second removes one round, but at least one round always remains.
        roundMaxCount = Mathf.Max(1, roundMaxCount - roundCnt);
        roundLabel.text = roundMaxCount.ToString();

        roundCnt = 0;
        // Counts seconds used below the minimum to pick a faster sweep. With a minimum of 5 and
        // 2.5 seconds left, the steps at 5 and 4 pass, giving index 2, capped at the table's last
        // entry.
        for ( float timer = BattleDef.TOUCH_ACTION_TARGET_SELECT_TIME_MIN; timer > 0f; timer-- ) {
            if ( ( timer - 1f ) > countDownTimer ) {
                roundCnt++;
            }
        }
        roundCnt = Mathf.Min(BattleDef.TOUCH_ACTION_TARGET_MOVE_TIME.Length - 1, roundCnt);
        targetTween.duration = BattleDef.TOUCH_ACTION_TARGET_MOVE_TIME[roundCnt];
        // Invoked by method name, so renaming barStartDelay silently breaks the start.
        Invoke( "barStartDelay", TrainingDef.GAUGE_START_DELAY_TIME );
    }

    void barStartDelay() {
        ballRotation.PlayForward();
        targetTween.ResetToBeginning();
        targetTween.PlayForward();
        // Opens the window in which barConfirm is accepted.
        isBarAnimation = true;
        mgr.objSound.PlaySE( (int)SurfDef.SE.BATTLE_MINI_GAUGE_TARGET_MOVE );
    }

    public void barStop() {
        isBarAnimation =  false;
        // Disabling the tween freezes the marker where it is, and getBarRightorLeft later reads
        // that position.
        targetTween.enabled = false;
        mgr.objSound.StopSE( (int)SurfDef.SE.BATTLE_MINI_GAUGE_TARGET_MOVE );
        ballRotation.enabled = false;
    }

    public void barConfirm() {
        // Ignores taps when no sweep is running, so a second tap does not replay the confirm
        // sound.
        if ( !isBarAnimation )
            return;

        barStop();
        mgr.objSound.PlaySE( (int)SurfDef.SE.BATTLE_MINI_GAUGE_TARGET_CONFIRM, true );
    }

    public GameObject getBarObj() {
        return targetTween.gameObject;
    }

    /// <summary>
    /// Enabling resumes with PlayForward, while disabling only switches the tween off and leaves
    /// the marker in place.
    /// </summary>
    public void barTweenEnable( bool enable ) {
        if ( enable ) {
            targetTween.PlayForward();
        } else {
            targetTween.enabled = enable;
        }
    }

	//カウントダウン終了 
	public void barGaugeStop()
	{
        barGaugeFinish();
	}

    //１ターン経過 = 経過フラグオン
    public bool barGaugeFinish() {
		// Unlimited mode never advances the count, so the label and the return value stay the same
		// each sweep.
		if(!bUnlimitedTime) roundCount++;
        roundLabel.text = ( roundMaxCount - roundCount ).ToString();
        // Returns false once the rounds are used up, without restarting the sweep; with 3 rounds,
        // the third call shows "0" and returns false.
        if ( roundCount >= roundMaxCount ) {
            return false;
        }

        targetTween.ResetToBeginning();
        targetTween.PlayForward();
        mgr.objSound.PlaySE( (int)SurfDef.SE.BATTLE_MINI_GAUGE_TARGET_MOVE, true );

		return true;
    }

    public void gaugeVibration() {
        gaugeTween.ResetToBeginning();
        gaugeTween.PlayForward();
    }

    public Character.HandType getBarRightorLeft()
    {
        Character.HandType type = Character.HandType.RIGHT;
        // The marker counts as left when it is short of half the tween's end x; with to.x of 400,
        // x of 199 is LEFT and 200 is RIGHT.
        if ( targetTween.transform.localPosition.x < (targetTween.to.x / 2f) )
        {
            type = Character.HandType.LEFT;
        }
        return type;
    }

    public void statusOff() {
        playerStatusLabel.gameObject.SetActive(false);
        enemyStatusLabel.gameObject.SetActive(false);

    }

    /// <summary>
    /// Returns power times rate, truncated, right away (120 × 1.25 gives 150), while the count-up
    /// plays afterwards.
    /// </summary>
    public int powerUp(int power, float rate, BattleDef.ActionType action) {
        int resultPower = (int)(power * rate);

        powerUpParentTweenPos.gameObject.SetActive( true );

        Utility.resetAllTween(powerUpParentTweenPos.transform);
        Utility.activeAllTween(powerUpParentTweenPos.transform);

        if (powerUpEffect != null) {
            powerUpEffect.SetActive(true);
            // Starts the effect and value objects at zero scale; the tweens just reset and
            // activated under the power-up parent drive what follows.
            powerUpEffect.gameObject.transform.localScale = Vector3.zero;
            powerValueScaleObj.gameObject.transform.localScale = Vector3.zero;
        }

        BattleDef.LOG_POWER_TYPE logType = BattleDef.LOG_POWER_TYPE.ATTACK;
        // RECEIVE and BLOCK are shown as DEFENCE and every other action as ATTACK; the second
        // label reads, for example, "ATTACK×1.25".
        switch ( action ) {
            case  BattleDef.ActionType.RECEIVE:
            case  BattleDef.ActionType.BLOCK:
                logType = BattleDef.LOG_POWER_TYPE.DEFENCE;
                break;
            default:

                break;
        }
        powerTypeLabel.text = logType.ToString();
        gaugeResultUpLabel.text = logType.ToString() + "×" + rate.ToString( "f2" );

        enterPowerLabel.text = resultPower.ToString();
        // The final value stays hidden until pointCountEnter shows it.
        enterPowerLabel.gameObject.SetActive( false );

        pointCounter.initPoint( power );
        // The count-up waits for powerTween's delay plus duration so it follows the pop-in.
        StartCoroutine( pointCounterCoroutine( power, resultPower, powerTween.duration + powerTween.delay ) );

        return resultPower;
    }

    public void setPointCounterColor(bool isEnemyAction) {
    	if( isEnemyAction ) {//敵
    	    pointCounter.getLabel().color 				= BattleDef.POINT_COLOR_ENEMY;
    	    pointCounter.getLabel().effectColor 		= BattleDef.POINT_COLOR_OUTLINE_ENEMY;
    	    enterPowerLabel.color 						= BattleDef.POINT_COLOR_ENEMY;
    	    enterPowerLabel.effectColor 				= BattleDef.POINT_COLOR_OUTLINE_ENEMY;
    	    powerTypeLabel.color 						= BattleDef.POINT_COLOR_ACTION_ENEMY;
    	    powerTypeLabel.effectColor 					= BattleDef.POINT_COLOR_OUTLINE_ENEMY;
    	}
    	else {//自分
    	    pointCounter.getLabel().color 				= BattleDef.POINT_COLOR_MY;
    	    pointCounter.getLabel().effectColor 		= BattleDef.POINT_COLOR_OUTLINE_MY;
    	    enterPowerLabel.color 						= BattleDef.POINT_COLOR_MY;
    	    enterPowerLabel.effectColor 				= BattleDef.POINT_COLOR_OUTLINE_MY;
    	    powerTypeLabel.color 						= BattleDef.POINT_COLOR_ACTION_MY;
    	    powerTypeLabel.effectColor 					= BattleDef.POINT_COLOR_OUTLINE_MY;
    	}
	}

    /// <summary>
    /// Like powerUp but with known start and end values and the effect hidden; it returns how long
    /// the caller should wait, or 0 when the value does not change.
    /// </summary>
    public float powerUpPointCounter(int prePower, int endPower, BattleDef.ActionType action) {
        powerUpParentTweenPos.gameObject.SetActive(true);
        if (powerUpEffect != null) {
            powerUpEffect.SetActive(false);
        }

        // Jumps the panel tweens to their end state instead of replaying them.
        Utility.endAllTween(powerUpParentTweenPos.transform);

        enterPowerLabel.text = endPower.ToString();
        enterPowerLabel.gameObject.SetActive(false);

        pointCounter.initPoint(prePower);
        // The coroutine runs even when prePower equals endPower; only the returned wait becomes 0.
        StartCoroutine(pointCounterCoroutine(prePower, endPower, counterPopDelayTween.duration + counterPopDelayTween.delay));

        BattleDef.LOG_POWER_TYPE logType = BattleDef.LOG_POWER_TYPE.ATTACK;
        switch (action) {
            case BattleDef.ActionType.RECEIVE:
            case BattleDef.ActionType.BLOCK:
                logType = BattleDef.LOG_POWER_TYPE.DEFENCE;
                break;
            default:

                break;
        }
        
        powerTypeLabel.text = logType.ToString();

        float returnDelayTimer = ( counterPopDelayTween.duration + counterPopDelayTween.delay );
        if ( prePower == endPower ) {
            returnDelayTimer = 0f;
        }
        return returnDelayTimer;
    }

    /// <summary>
    /// Coroutine: it waits the given delay, runs the counter, waits about a second, then commits
    /// the value; a left click skips either wait.
    /// </summary>
    public IEnumerator pointCounterCoroutine( int start, int end, float delay) {
        poinerCounterDelayTimer = delay;
        float pointEnterTimer = 1f;
        // A click sets the timer to 0, and subtracting deltaTime then takes it below zero, so the
        // loop ends on the next check.
        while ( poinerCounterDelayTimer >= 0f ) {
            yield return 0;
            if ( Input.GetMouseButtonDown( 0 ) ) {
                poinerCounterDelayTimer = 0f;
            }
            poinerCounterDelayTimer -= Time.deltaTime;
        }

        pointCounter.startCounter(end, start, 1f, -1);
        // The panel only moves when the value actually changes.
        if ( end != start ) {
            powerUpParentTweenPos.ResetToBeginning();
            powerUpParentTweenPos.PlayForward();
        }

        poinerCounterDelayTimer = pointEnterTimer;
        while ( poinerCounterDelayTimer >= 0f ) {
            yield return 0;
            if ( Input.GetMouseButtonDown( 0 ) ) {
                pointEnterTimer = 0f;
                poinerCounterDelayTimer = 0f;
            }
            poinerCounterDelayTimer -= Time.deltaTime;
        }

        pointCountEnter();
    }

    /// <summary>
    /// Ends the count-up at once by stopping the panel tween, finishing the counter and showing the
    /// final value; pointCounterCoroutine calls it at the end.
    /// </summary>
    public void pointCountEnter() {
        {
            powerUpParentTweenPos.enabled = false;
            powerUpParentTweenPos.ResetToBeginning();
        }
        pointCounter.finish();
        enterPowerLabel.gameObject.SetActive(true);
    }

    public int getNiceGaugeWidth() {
        return gaugeSuccessSprite.width;
    }

    public int getDonpishaGaugeWidth() {
        return gaugeGreatSprite.width;
    }

    /// <summary>
    /// Coroutine: it creates the result display and the hand object on separate frames and then
    /// hides both; callers should let it finish before startResultHand, which uses both.
    /// </summary>
    public IEnumerator createHand( BattleDef.ActionType actionType ) {
        gaugeResult = MiniGameDonpshaResult.createMiniGameDonpshaResult(base.gameObject.transform);
        yield return 0;
        if (actionType == BattleDef.ActionType.BLOCK) {
            MiniGameDonpshaBlock blockResult = MiniGameDonpshaBlock.createMiniGameDonpsha(base.gameObject.transform);
            donpshaResult = blockResult;
        } else {
            // BLOCK gets the block-specific hand type; every other action gets the general hand
            // built for that action.
            donpshaResult = MiniGameDonpsha.createMiniGameDonpsha(base.gameObject.transform, actionType);
        }

        yield return 0;
        gaugeResult.gameObject.SetActive( false );
        donpshaResult.gameObject.SetActive( false );
        yield return 0;
    }

    public void startResultHand( BattleDef.TOUCH_ACTION_RESULT resultType, Character.HandType handType, BattleDef.ActionType actionType ) {
        gaugeResult.gameObject.SetActive( true );
        donpshaResult.gameObject.SetActive( true );

        // switchOnObj returns a tween, and the code keeps whichever of the two tweens ends later
        // (delay plus duration).
        UITweener retEffect = gaugeResult.switchOnObj(resultType);

        // The hand's target side comes from where the marker stopped, while handType is applied
        // separately.
        Character.HandType target = getBarRightorLeft();
        if ( actionType == BattleDef.ActionType.BLOCK ) {
            MiniGameDonpshaBlock block = (MiniGameDonpshaBlock)donpshaResult;
            UITweener retEffect2 = block.switchOnObj( resultType, target );
            if ( ( retEffect2.delay + retEffect2.duration ) > ( retEffect.delay + retEffect.duration ) ) {
                retEffect = retEffect2;
            }
            block.setHandType( handType );
        } else {
            UITweener retEffect2 = donpshaResult.switchOnObj( resultType, target );
            if ( ( retEffect2 != null ) && ( ( retEffect2.delay + retEffect2.duration ) > ( retEffect.delay + retEffect.duration ) ) ) {
                retEffect = retEffect2;
            }
            donpshaResult.setHandType( handType );
        }
    }

    /// <summary>
    /// Destroys whichever result objects exist, so it can be called even if createHand never ran.
    /// </summary>
    public void deleteHand() {
        if ( gaugeResult != null ) {
            GameObject.Destroy(gaugeResult.gameObject);
        }

        if ( donpshaResult != null ) {
            GameObject.Destroy( donpshaResult.gameObject );
        }
    }

    /// <summary>
    /// Returns the stat gap for the success zone: my pair sum minus the enemy's, times the boost
    /// rate. For SERVE, my 40+30 against the enemy's 35+25 gives 10 × rate. TOSS uses only my own
    /// stats, BLOCK compares my power plus technique with the enemy's power plus speed, and
    /// unlisted actions give 0.
    /// </summary>
    public static float getstatusDiffGaugeRate( BattleDef.ActionType actionType, Character.Status myStatus, Character.Status enemyStatus ) {
        float returnRate = 0f;
        switch ( actionType ) {
            case BattleDef.ActionType.SERVE:
            case BattleDef.ActionType.PINCH_SERVE:
                returnRate = ( ( myStatus.speed + myStatus.jump ) - ( enemyStatus.speed + enemyStatus.jump ) ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.SPIKE:
            case BattleDef.ActionType.TWO_ATTACK:
                returnRate = ( ( myStatus.power + myStatus.speed ) - ( enemyStatus.power + enemyStatus.speed ) ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.TOSS:
                returnRate = ( myStatus.speed + myStatus.brain ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.BLOCK:
                returnRate = ( ( myStatus.power + myStatus.technique ) - ( enemyStatus.power + enemyStatus.speed ) ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.RECEIVE:
                returnRate = ( ( myStatus.brain + myStatus.technique ) - ( enemyStatus.brain + enemyStatus.technique ) ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;
        }

        return returnRate;
    }

    /// <summary>
    /// Great-zone version using a single stat per action; TWO_ATTACK has no case here and gives 0,
    /// unlike in getstatusDiffGaugeRate.
    /// </summary>
    public static float getstatusDiffGreatGaugeRate( BattleDef.ActionType actionType, Character.Status myStatus, Character.Status enemyStatus ) {
        float returnRate = 0f;
        switch ( actionType ) {
            case BattleDef.ActionType.SERVE:
            case BattleDef.ActionType.PINCH_SERVE:
                returnRate = ( myStatus.brain - enemyStatus.brain ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.SPIKE:
                returnRate = ( myStatus.jump - enemyStatus.jump ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.TOSS:
                returnRate = ( myStatus.technique - enemyStatus.technique ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.BLOCK:
                returnRate = ( myStatus.brain - enemyStatus.brain ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;

            case BattleDef.ActionType.RECEIVE:
                returnRate = ( myStatus.speed - enemyStatus.speed ) * BattleDef.TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE;
                break;
        }

        return returnRate;
    }

    /// <summary>
    /// Hides the bar and the power-up effects while leaving the rest of the window visible.
    /// </summary>
    public void hideGaugeEnemySkill() {
        gaugeTweenObj.SetActive( false );
        base.gameObject.transform.FindChild("Window/Effect_all").gameObject.SetActive(false);
    }

    /// <summary>
    /// Serializable so Unity can show and save the three references in the inspector.
    /// </summary>
    [System.Serializable]
    public struct GaugeAddStatus {
        public UILabel statusNameLabel;
        public UILabel statusValueLabel;
        public GameObject baseSprite;
    }
}
