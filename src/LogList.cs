/*
 * Builds the battle log. Each rally's action list becomes a Log row on a grid, and the same pass
 * updates character action counts, stamina and the battle manager's per-set tallies. A new row
 * tweens in while earlier rows are pushed down by LOG_MOVE_VEC. A big-log card and ball effect
 * appear when a voice plays or a power value is given. actionLog instead picks an attacker and a
 * blocker and spawns a LogAction clone from templates built in Start. The grid, scroll view,
 * scroll bar, battle manager and logList are static and shared by all instances, so Start must run
 * before newLog or the display methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LogList : MonoBehaviour {

	#region Static

	#endregion


	#region Variable
	private UIPanel			logPanel;								//ログ表示移動パネル
	private UIPanel			logBarPanel;							//スクロールバーのパネル

	/// <summary>
	/// Static so the static display methods can reach it. Start assigns it, and every instance
	/// shares it.
	/// </summary>
	private static UIGrid	logGrid;								//ログ表示グリッド

	/// <summary>
	/// One entry per newLog call, holding a copy of that rally's action list in ascending order.
	/// </summary>
	public List<List<RallyLogData>>	logListRally = new List<List<RallyLogData>>();	//アクション情報の可変リスト

	public Transform 		logActionParentTrans;					//取り出したログアクションの格納親トランスフォーム

	/// <summary>
	/// Sibling object named LogListBig under the same parent, found in Start. It hosts the single
	/// big-log card and the ball effect.
	/// </summary>
	private LogListBig		bigLogPanel;
	
	/// <summary>
	/// Current big-log card. newLog destroys the previous card before cloning a new one.
	/// </summary>
	private BigLog			biglog;

	private static UIScrollView	scrollView;
	private static UIScrollBar	scrollBar;

	/// <summary>
	/// Set number stamped onto each new row. nowSetLogDisplay activates only rows whose setCount
	/// matches it. Action tallies use battleMgr.nowSetCount instead.
	/// </summary>
	private int				nowSetCount;

	private static BattleMgr	battleMgr;

	/// <summary>
	/// Last LogAction made by actionLog. It stays set once made, which is what getIsLogAction
	/// reports.
	/// </summary>
	private LogAction		logAction;

	private LogBallAction	logBallAction;

	/// <summary>
	/// Movement tweens of every row and set separator, in creation order. logMove shifts them and
	/// logSweep drops them. Only Init clears this list; resetLog does not.
	/// </summary>
	private List<TweenPosition>	TweenPos = new List<TweenPosition>();

	/// <summary>
	/// One hidden LogAction template per type from BALANCE through BACKFOOT, filled in Start.
	/// actionLog clones from it, so any type it draws must lie in that range.
	/// </summary>
	private Dictionary<BattleDef.LogActionType, LogAction>	dummyLogActionList = new Dictionary<BattleDef.LogActionType, LogAction>();
	#endregion

	#region Unity methods
	
	// Call to display UI
	void Start(){
		
		// battleMgr is static, so it is fetched once and shared by all instances.
		if (battleMgr == null) {
			battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;
		}
		
		// logPanel doubles as an initialised flag. newSetBetweenLog may call Start early, and the
		// later engine call must not build the templates a second time.
		if (logPanel != null) {
			return;
		}

		//ダミー取得
		logPanel = this.gameObject.GetComponent<UIPanel> ();
		bigLogPanel = this.gameObject.transform.parent.FindChild ("LogListBig").GetComponent<LogListBig> ();

		logGrid		= this.gameObject.transform.FindChild ("Grid").GetComponent<UIGrid>();
		scrollView	= this.GetComponent<UIScrollView>();
		scrollBar	= BattleMgr.battleObjNGUI.transform.FindChild("LogScrollBar").GetComponent<UIScrollBar> ();
		logBarPanel	= BattleMgr.battleObjNGUI.transform.FindChild("LogScrollBar").GetComponent<UIPanel> ();
		
		for (BattleDef.LogActionType loopType = BattleDef.LogActionType.BALANCE;
			 loopType <= BattleDef.LogActionType.BACKFOOT;
			 loopType++) {
			dummyLogActionList[loopType] = LogAction.createLogAction (
				this.transform, loopType
			);
			dummyLogActionList[loopType].gameObject.SetActive (false);
		}
		
		// The panel starts fully transparent until setPanelAlpha raises it.
		setPanelAlpha (0);
	}

	// ログの初期化
	public void Init() {
		// Clears rally data, the shared logList and the tween list, but leaves existing grid
		// children in place.
		resetLog ();
		TweenPos.Clear ();
	}
	#endregion
	
	#region User methods

	public void resetLog() {
		logListRally.Clear();
		// logList is static, so this empties it for every LogList instance.
		logList.Clear();
	}
	
	//ゲームで使う全ログの最新格納用
	public static List<Log> logList = new List<Log>();
	
	//何セット目か設定
	public void setNowSetCount (
		int	setCount
	)
	{
		nowSetCount = setCount;
	}
	
	//パネルのアルファ設定
	public void setPanelAlpha (
		float	value
	)
	{
		logPanel.alpha = value;
	}

	//返しトゲトゲ表示イマジンログ
	public void bondsSpikeLog (
		BattleDef.TeamType		team,
		List<RallyLogData>		actionData,
		int						point
	){
		List<RallyLogData> logData = new List<RallyLogData> ();
		
		// Reversing actionData, copying it, then reversing the copy yields logData in the caller's
		// original order. actionData itself is left reversed. newLog then reverses logData, not
		// the caller's list.
		actionData.Reverse ();
		foreach (RallyLogData loopLogData in actionData) {
			logData.Add (loopLogData);
		}
		logData.Reverse ();
		
		// Passes isBonds as true and no result text, so newLog derives the headline from the first
		// same-team row.
		newLog (
			false,
			team,
			false,
			logData,
			point,
			true,
			false
		);
	}

	//特殊スパイクのログを文字列を変えて表示
	public void specialSpikeLog (
		BattleDef.TeamType		team,
		List<RallyLogData>		actionData,
		Character				attackChara,
		int						point, 
		BattleDef.ACTION_RESULT	spikeResult, 
		bool					isBonds,
		bool					isTouchAction
	){
		string resultTxt = string.Empty;
		// ACTION_RESULT_TXT is indexed by the result's numeric value. The switch below may replace
		// or prefix this text.
		resultTxt = BattleDef.ACTION_RESULT_TXT [(int)spikeResult];

		// Extra row for the given team with action MAX. Only the out and miss results append it to
		// actionData.
		RallyLogData line = new RallyLogData ();
		line.team				= team;
		line.isMiss				= false;
		line.isView				= true;
		line.action				= BattleDef.ActionType.MAX;
		
		//結果によって結果文字列を変える
		switch (spikeResult) {
		case (BattleDef.ACTION_RESULT.BLOCK) :
		case (BattleDef.ACTION_RESULT.TWO_IN) :
		case (BattleDef.ACTION_RESULT.TWO_OUT) :
			// A null text makes newLog build the headline from the first same-team row instead.
			resultTxt = null;
			break;
			
		//アウトや失敗は一行増やす
		case (BattleDef.ACTION_RESULT.LINE_OUT) :
		case (BattleDef.ACTION_RESULT.COURT_OUT) :
		case (BattleDef.ACTION_RESULT.TOSS_MISS) :
			// Holding a single null keeps this row past newLog's empty-character skip. Its
			// character loop then skips the null, so the OUT row enters actList without touching
			// stamina or counts.
			line.action = BattleDef.ActionType.OUT;
			line.characters.Clear ();
			line.characters.Add (null);
			
			//タッチアクションならアウトの色を変える
			if (isTouchAction) {
				// Entries of TOUCH_ACTION_RESULT_LABEL_COLOR are prefixed to label text; index 1
				// is used for out results of a touch action.
				resultTxt = BattleDef.TOUCH_ACTION_RESULT_LABEL_COLOR [1] + resultTxt;
			}

			actionData.Add (line);
			break;
			
		//ブロックアウトはアタッカーを表示に設定
		case (BattleDef.ACTION_RESULT.BLOCK_OUT) :
			// Reverse, search, then reverse again marks the last SPIKE row in list order as viewed
			// and restores the original order.
			actionData.Reverse ();
			
			foreach (RallyLogData loopData in actionData) {
				if (loopData.action == BattleDef.ActionType.SPIKE) {
					loopData.isView = true;
					break;
				}
			}
			
			actionData.Reverse ();
			break;
		}
		newLog (
			false,
			team,
			false,
			actionData,
			point,
			isBonds,
			isTouchAction,
			resultTxt
		);
	}

	//セット間表示
	public void newSetBetweenLog (
		BattleDef.SetType	nextSetCount
	) {
		// This can run before the engine calls Start, so Start is forced here to find the grid.
		if (logGrid == null) {
			Start ();
		}

		SetLog setLog = SetLog.createSetLog (logGrid.transform);
		
		setLog.setData ((int)nextSetCount);
		// The separator joins TweenPos so later rows push it down. It also joins logList, where
		// newLog checks for SetLog so no connecting line is drawn across sets.
		setLog.setCount = (int)nextSetCount;
		
		TweenPos.Add (setLog.tweenPos);
		
		logList.Add (setLog);
	}

	//ログUI生成
	public void newLog (
		bool					isLogAction,
		BattleDef.TeamType		team,
		bool					isMiss,
		List<RallyLogData>		actionData,
		int						point,
		bool					isBonds,
		bool					isTouchAction,
		string					resultTxt = null,
		int						power     = 0
	){
		//取り出す
		Log log = Log.createLog (logGrid.transform)as Log;

		//名前の設定
		log.name = "Log" + Time.time;

		//移動ポジションをグリッドに合わせた座標から発射
		TweenPosition tweenPos = log.GetComponent<TweenPosition> ();
		// This new tween is passed to logMove as the exclusion, so only older rows shift down.
		tweenPos.duration				= 0.2f;
		
		//ムーブリストに登録
		TweenPos.Add (
			log.GetComponent<TweenPosition> ()
		);

		// Enemy rows start from the mirrored horizontal side. Only from.x flips, so both teams end
		// at the same target.
		if (team == BattleDef.TeamType.ENEMY_TEAM) {
			tweenPos.from.x *= -1;
		}

		
		//アクション情報の昇順に
		actionData.Reverse ();

		//ログウィンドウ上段用
		BattleDef.ActionType mainAction = BattleDef.ActionType.NULL;
		// mainAction and mainID come from the first same-team row that sets the headline. If none
		// does, mainID stays 0, which disables the voice below.
		int mainID = 0;

		//実際にアクションを実行したキャラクターのリスト作成用
		int actionCount = 0;
		// Holds rows already processed, in ascending order. The boost rules below read it.
		List<RallyLogData> actList = new List<RallyLogData> ();

		foreach (RallyLogData loopLogData in actionData) {

			//名前が入っていない場合はスキップ
			if (loopLogData.characters.Count <= 0) {
				// Rows with no characters are skipped entirely: no counts, no stamina, and no
				// entry in actList.
				continue;
			}

			//チーム設定
			if (loopLogData.team == team) {

				//アクションログの場合はパスアクションは出さない
				if (isLogAction &&
					loopLogData.action == BattleDef.ActionType.RECEIVE) {
					// In action-log mode, own-team RECEIVE rows are skipped entirely, including
					// their stamina and counts.
					continue;
				}

				//一回目に見るアクションならアクション文を設定し、フラグを立てる
				if (resultTxt == null || resultTxt == string.Empty) {
					// Only the first same-team row reaches this when no text was passed in. A
					// caller-supplied text skips this block, leaving mainAction as NULL and mainID
					// as 0.
					loopLogData.isView	= true;
					resultTxt			= BattleDef.TOUCH_ACTION_RESULT_LABEL_COLOR[(int)loopLogData.touchResult];
			
					mainAction = loopLogData.action;

					//ボイス再生用のキャラクターIDを保存
					if (loopLogData.characters.Count != 0) {
						mainID = loopLogData.characters [0].charaData.masterCharaId;
					}

					//サービスエース
					if (loopLogData.action		== BattleDef.ActionType.SERVE) {
						resultTxt += "サービスエース!";
					} else {
						// ACTION_TYPE_TXT is indexed by the action's numeric value. Example: a
						// SPIKE row gives the SPIKE text followed by "!".
						resultTxt += BattleDef.ACTION_TYPE_TXT[(int)loopLogData.action] + "!";
					}
				}
			}

			//ブースト数カウント
			bool isBoost = false;
			// actType is the action under which counts are recorded: PINCH_SERVE counts as SERVE
			// and TWO_ATTACK as SPIKE.
			BattleDef.ActionType actType = loopLogData.action;

			switch (loopLogData.action) {

			case (BattleDef.ActionType.SERVE) :
			case (BattleDef.ActionType.RECEIVE) :
			case (BattleDef.ActionType.TOSS) :
			case (BattleDef.ActionType.PINCH_SERVE) :
				
				if (loopLogData.action == BattleDef.ActionType.PINCH_SERVE) {
					actType = BattleDef.ActionType.SERVE;
				}

				// Serve, receive, toss and pinch serve are boosts unless they are the first
				// counted row or follow an OUT row. Example: a RECEIVE after a SERVE row gives
				// isBoost true; the opening SERVE gives false.
				if (actList.Count != 0 &&
					actList[actList.Count - 1].action != BattleDef.ActionType.OUT) {
					isBoost = true;
				}
				break;
			case (BattleDef.ActionType.BLOCK) :
				// A same-team block is a boost only when it is the first counted row.
				if (loopLogData.team == team && actList.Count == 0) {
					isBoost = true;
				}
				break;
			case (BattleDef.ActionType.SPIKE) :
			case (BattleDef.ActionType.TWO_ATTACK) :

				actType = BattleDef.ActionType.SPIKE;

				if (loopLogData.team == team && actList.Count != 0) {
					// isPass ends true only if some earlier row is a TOSS and the last row is OUT;
					// otherwise the spike is a boost. Example: TOSS then SPIKE leaves the last row
					// as TOSS, so isPass resets to false and isBoost is true.
					bool isPass = false;
					foreach (RallyLogData preAct in actList) {

						if (preAct.action == BattleDef.ActionType.TOSS) {
							isPass = true;
							break;
						}
					}
					if (actList[actList.Count - 1].action != BattleDef.ActionType.OUT) {
						isPass = false;
					}

					isBoost = !isPass;
				}
				break;
			}

			//スタミナ消費
			foreach (Character loopChara in loopLogData.characters) {
				
				// Null entries, such as the placeholder in an OUT row, are skipped.
				if (loopChara == null)	continue;
				
				//アクション回数更新
				loopChara.updateActionCount (
					battleMgr.nowSetCount, actType, isBoost
				);

				//自分のアクションなら集計に使う
				if (loopLogData.team == BattleDef.TeamType.MY_TEAM) {
					// This tally is indexed by battleMgr.nowSetCount and the action's value. Only
					// MY_TEAM rows count, once per character in the row.
					battleMgr.actionCount[battleMgr.nowSetCount][(int)actType]++;
				}
				
				//スタミナ消費
				if (loopLogData.touchResult == BattleDef.TOUCH_ACTION_RESULT.NONE) {
					// Rows with no touch result cost ACTION_USE_STAMINA_NUM. Any touch result
					// costs ACTION_SKILL_USE_STAMINA_NUM instead.
					loopChara.updateStamina (
						BattleDef.ACTION_USE_STAMINA_NUM, false, false
					);
				} else {
					loopChara.updateStamina (
						BattleDef.ACTION_SKILL_USE_STAMINA_NUM, false, false
					);
				}
				
				//見るログならアイコンにも反映
				if (loopLogData.isView) {
					// isView may have been set by this pass or earlier by specialSpikeLog's
					// BLOCK_OUT handling.
					loopChara.charaBattleIconScript.logPickUpAction ();
				}
			}

			//アクションキャラ作成用にコピー
			actList.Add (loopLogData);

			actionCount++;
		}

		//リザルトテキストが決定していなければMISS
		if (resultTxt == null || resultTxt == string.Empty) {
			// Entry 7 of ACTION_RESULT_TXT is the fallback when no row produced a headline.
			resultTxt = BattleDef.ACTION_RESULT_TXT [7];
		}
	

		//内部値格納
		log.setCount = nowSetCount;
		// Stamps nowSetCount, which nowSetLogDisplay later filters on.
		log.setTeam (team, mainAction, point, isBonds, isTouchAction);

		//反映成功すれば音を出す
		if (log.setCharaSprite (actionData, resultTxt)) {
			// The sound plays only when setCharaSprite reports success.
			battleMgr.objSound.PlaySE (20, true);
		}

		//ボイス再生　返しトゲトゲはコメントを出してtrue
		bool isVoice = false;
		// Random.Range(0, 100) yields 0 to 99, so the rate acts as a percentage. Example: a rate
		// of 30 plays the voice on draws 0 to 29.
		if (Random.Range (0, 100) < BattleDef.LOG_ACTION_VOICE_PLAY_RATE &&
			mainID != 0
		) {
			isVoice = true;
			StartCoroutine (battleMgr.playVoice (
				mainAction, mainID, false, 0
			));
		}
		//ラインで交差するログを生成
		if (logList.Count > 0 &&
			!(logList[logList.Count - 1] is SetLog)) {

			// When the team differs from the previous row, that row's crossing line is shown;
			// otherwise this row's straight line is shown. Nothing is drawn on the first row or
			// after a set separator.
			if (team != logList[logList.Count - 1].team) {
				Log lastLog = logList[logList.Count - 1];
				lastLog.lineCross.SetActive (true);
				
				TweenAlpha tweenAlpha = lastLog.lineCross.GetComponent<TweenAlpha> ();
				tweenAlpha.ResetToBeginning ();
				tweenAlpha.PlayForward ();
				
				//次のやつ
				if (lastLog.team == BattleDef.TeamType.MY_TEAM) {
					// Takes the new row's crossing-line rotation, mirrors its z, and applies it
					// with LOG_LINE_POS to the previous row's line when that row is MY_TEAM.
					Vector3 nextRot = log.lineCross.transform.localRotation.eulerAngles;
					nextRot.z *= -1;
					lastLog.lineCross.transform.localRotation = Quaternion.Euler (nextRot);
					lastLog.lineCross.transform.localPosition = BattleDef.LOG_LINE_POS;
				}
			} else {
				
				log.lineStraight.SetActive (true);
				TweenAlpha tweenAlpha = log.lineStraight.GetComponent<TweenAlpha> ();
				tweenAlpha.ResetToBeginning ();
				tweenAlpha.PlayForward ();
			}
		}
		

		
		//アクション情報をリストに格納
		logListRally.Add (new List<RallyLogData> (actionData));
		
		//ログリストに格納
		logList.Add (log);

		//ログを動かす
		logMove (tweenPos);
		
		// The big card appears only on a voice or a non-zero power, and not for action logs. Each
		// new card replaces the previous card and ball effect.
		if (!BattleDef.NON_LOG_ENABLE) {
			//ログアクションでなくボイスが出る場合はビッグログ出す　アクション確定の場合はログが飛ばないので常にビッグログを消す
			if (isVoice || power != 0) {
				if (!isLogAction) {
					if (biglog) {
						Destroy (biglog.gameObject);
					}
					
					// Clones the battle manager's template. LogListBig.addLog then reparents it
					// and destroys any card still showing.
					biglog = BigLog.copyInstance (transform, battleMgr.dummyBigLog);
					bigLogPanel.addLog (biglog);
					
					tweenPos = biglog.tweenPos;
					tweenPos.duration				= 0.2f;
					
					// Enemy cards mirror both ends of the tween, unlike the row, which flips only
					// its start.
					if (team == BattleDef.TeamType.ENEMY_TEAM) {
						tweenPos.from.x *= -1;
						tweenPos.to.x *= -1;
					}
					
					if (!isLogAction) {
						biglog.setCount = nowSetCount;
						biglog.setTeam (team, mainAction, point, isBonds, isTouchAction);
						biglog.setCharaSprite (actionData, resultTxt);
					}
					
					//さっとアクションの種類を持って来る
					BattleDef.LOG_POWER_TYPE powerType = BattleDef.LOG_POWER_TYPE.ATTACK;
					// Only a BLOCK headline uses the DEFENCE label. Every other action, including
					// NULL, uses ATTACK.
					if (mainAction == BattleDef.ActionType.BLOCK) {
						powerType = BattleDef.LOG_POWER_TYPE.DEFENCE;
					}
					
					biglog.setPowerLabel (powerType);
					biglog.setActionTxt (team, mainAction, power);

					//ボール演出発射
					if (logBallAction != null) {
						Destroy (logBallAction.gameObject);
					}
					// The ball is parented under the big-log drop tween, so it moves with that
					// tween.
					logBallAction = LogBallAction.copyMiniGameBall (bigLogPanel.getDownTween().transform, battleMgr.dummyBallAction);
					logBallAction.activeTeam (team);
				}
			}
		}
		
		//ログ追加音を鳴らす
		int seNum = 38;
		battleMgr.objSound.PlaySE (seNum, false);
	}
    
    //ログアクションに積むデータを格納する
    public bool actionLog (
        BattleDef.TeamType		team,
        bool					isMiss,
        List<RallyLogData>      action,
        int						point,
        bool					isBonds
    ){
		
		// Memory and bond skills are kept per team. Each is filled at most once, by the first
		// qualifying row.
		MemoryData myMemory = null;
		MemoryData enMemory = null;
		BondsSkill myBonds = null;
		BondsSkill enBonds = null;
		
        List<Character> sparkerList	= new List<Character>();
		List<Character> blockerList	= new List<Character>();

		// Works on a reversed copy, so the caller's list keeps its order while rows are scanned in
		// ascending order.
		List<RallyLogData> actionDataAsc = new List<RallyLogData> (action);
        actionDataAsc.Reverse();
        BattleDef.TeamType sparkTeam = BattleDef.TeamType.NONE;
        foreach (RallyLogData actLogData in actionDataAsc) {

            //キャラクターが居ない場合は処理を終了
            if (actLogData.characters.Count == 0) {
                // Scanning stops at the first row with no characters, and later rows are ignored.
                break;
            }
            
            //アクションごとで条件分岐
            if (actLogData.action == BattleDef.ActionType.SPIKE) {
				
				//すでに見つけていた場合はスルー
				if (sparkerList.Count > 0)	continue;
				
				//画像が揃っていない場合はログを生成しない
				if (!battleMgr.isActionSprite (actLogData.characters[0].charaData.masterCharaId, actLogData.action)) {
					// Returns false and makes no log when the attacker's action sprite is not
					// available.
					return false;
				}
				// Only the first SPIKE is used. sparkerList refers to that row's own character
				// list rather than a copy.
				sparkerList = actLogData.characters;
				sparkTeam = actLogData.team;
				
				//チームで分けて技格納
				switch (actLogData.team) {
					
				case (BattleDef.TeamType.MY_TEAM) :
					if (myMemory != null)	break;
					myMemory = getMemorySkill (actLogData.team, actLogData.action, actLogData.characters[0].charaData);
					break;
          			
				case (BattleDef.TeamType.ENEMY_TEAM) :
					if (enMemory != null)	break;
					enMemory = getMemorySkill (actLogData.team, actLogData.action, actLogData.characters[0].charaData);
					break;
					
				}
            } else if (actLogData.action == BattleDef.ActionType.TOSS) {
				
				
				// A toss counts when its team matches the spiker's team. The bond is looked up
				// from the tosser's bond list under the spiker's userCharaId.
				if (sparkTeam == actLogData.team &&
				    actLogData.characters[0].charaData.BondDataList.ContainsKey (sparkerList[0].charaData.userCharaId)
					) {
					
					BondData bondData = actLogData.characters[0].charaData.BondDataList [sparkerList[0].charaData.userCharaId];
					
					// A bond with no skill, or with skill id 0, adds nothing and moves on to the
					// next row.
					if (bondData.bondSkill == null || bondData.bondSkill.id == 0)	continue;
					
					switch (actLogData.team) {
						
					case (BattleDef.TeamType.MY_TEAM) :
						if (myBonds != null)	break;
						myBonds = new BondsSkill ();
						myBonds.setSkillData (bondData.bondSkill);
						myBonds.charaID = actLogData.characters[0].charaData.masterCharaId;
						myBonds.partnerID = sparkerList[0].charaData.masterCharaId;
						break;
					
					case (BattleDef.TeamType.ENEMY_TEAM) :
						if (enBonds != null)	break;
						enBonds = new BondsSkill ();
						enBonds.setSkillData (bondData.bondSkill);
						enBonds.charaID = actLogData.characters[0].charaData.masterCharaId;
						enBonds.partnerID = sparkerList[0].charaData.masterCharaId;
						
						break;
						
					}
				}
            } else if (actLogData.action == BattleDef.ActionType.BLOCK) {
				
				// Only the first BLOCK row is used.
				if (blockerList.Count > 0)	continue;
				
				//画像が揃っていない場合はログを生成しない
				if (!battleMgr.isActionSprite (actLogData.characters[0].charaData.masterCharaId, actLogData.action)) {
					return false;
				}
				blockerList = actLogData.characters;
				
				//チームで分けて技格納
				switch (actLogData.team) {
					
				case (BattleDef.TeamType.MY_TEAM) :
					if (myMemory != null)	break;
					myMemory = getMemorySkill (actLogData.team, actLogData.action, actLogData.characters[0].charaData);
					break;
				case (BattleDef.TeamType.ENEMY_TEAM) :
					if (enMemory != null)	break;
					enMemory = getMemorySkill (actLogData.team, actLogData.action, actLogData.characters[0].charaData);
					break;
					
				}
				
				//ブロッカーが二枚以上の場合はブロックイマジンを確認して格納
				if (blockerList.Count > 1 && 
				    blockerList[0].charaData.BondDataList.ContainsKey (blockerList[1].charaData.userCharaId)) {
					
					BondData bondData = blockerList[0].charaData.BondDataList [blockerList[1].charaData.userCharaId];
					
					if (bondData.bondSkill == null || bondData.bondSkill.id == 0)	continue;
					
					switch (actLogData.team) {
						
					case (BattleDef.TeamType.MY_TEAM) :
						if (myBonds != null)	break;
						myBonds = new BondsSkill ();
						myBonds.setSkillData (bondData.bondSkill);
						myBonds.charaID = blockerList[0].charaData.masterCharaId;
						myBonds.partnerID = blockerList[1].charaData.masterCharaId;
						break;
					
					case (BattleDef.TeamType.ENEMY_TEAM) :
						if (enBonds != null)	break;
						enBonds = new BondsSkill ();
						enBonds.setSkillData (bondData.bondSkill);
						enBonds.charaID = blockerList[0].charaData.masterCharaId;
						enBonds.partnerID = blockerList[1].charaData.masterCharaId;
						
						break;
						
					}
				}
            }
		}

		
		//アタッカー、ブロッカーが居ないならログ生成しない
		if (sparkerList.Count == 0 || blockerList.Count == 0) {
			// Both an attacker and a blocker are needed, so a rally without a block makes no
			// action log.
			return false;
		}

        //アクションのレベルを調整
        BattleDef.LogActionType logAType = (BattleDef.LogActionType)Random.Range (
			1,
			4
		);


        // calcTotalPower is called before isLogTypeBACKFOOT is checked. A drawn BACKFOOT that this
        // check rejects is redrawn from values 1 and 2.
        LogAction.calcTotalPower (sparkerList [0], blockerList [0], sparkTeam);
        if (logAType == BattleDef.LogActionType.BACKFOOT &&
            !LogAction.isLogTypeBACKFOOT()) {
            
            logAType = (BattleDef.LogActionType)Random.Range (
                1,
                3
            );
        }
    
        //レベルのログアクションを生成
        logAction = LogAction.copyInstance (
            logActionParentTrans,
            dummyLogActionList [logAType]
        );
        
        //データを格納
        logAction.setData (
            team,
            sparkTeam,
            isMiss,
            actionDataAsc,
            point,
            false,
            sparkerList,
            blockerList,
			myMemory,
			myBonds,
			enMemory,
			enBonds
        );
		
		return true;
    }
    
    //ログを動かす
    private void logMove (
		TweenPosition ex = null
	){
		// Each tracked tween moves one LOG_MOVE_VEC beyond its current target. Example: a row
		// whose target is 0 animates from 0 to v, and on the next call from v to 2v.
		foreach (TweenPosition loopPos in TweenPos) {
			if (loopPos == null)	continue;
			
			//除外指定がnullで無いならかつ除外対象の場合はスキップ
			if (ex != null && ex == loopPos)	continue;
			
			//動かすオブジェクトの位置が低過ぎたら非表示
			if (loopPos.gameObject.transform.localPosition.y <= -1200) {
				// Rows already at or below y = -1200 are hidden, but their targets keep advancing.
				loopPos.gameObject.SetActive (false);
			}
			
			loopPos.from =  loopPos.to;
			loopPos.to = loopPos.to + BattleDef.LOG_MOVE_VEC;
			
			loopPos.ResetToBeginning ();
			loopPos.PlayForward ();
		}
	}

	//アクションログから強さを計算
	public static int calcTotalPower (List<RallyLogData> actionData)
	{
		int result = 0;
		
		return result;
	}


	public void logSweep ()
	{
		// Sends every active row from its last target to (0, -1200, 0), the depth at which logMove
		// hides rows.
		foreach (TweenPosition loopPos in TweenPos) {

			if (loopPos.gameObject.activeSelf == false)	continue;

			loopPos.from =  loopPos.to;
			
			Vector3 movePos = new Vector3 ();
			movePos.y = -1200;

			loopPos.to = movePos;
			
			loopPos.ResetToBeginning ();
			loopPos.PlayForward ();
		}
	}
	#endregion


	#region LogDisplayControl
	//現在セットしか表示しない
	public IEnumerator nowSetLogDisplay ()
	{
		// Raises both panels above their menu depths; resetMenuLogDisplay restores 3 and 2.
		logBarPanel.depth	= 25;
		logPanel.depth		= 24;
		
		scrollView.enabled = true;
		scrollBar.gameObject.SetActive (true);

		List<GameObject> logL = new List<GameObject>();

		// Only rows of the current set are activated, but every row is repositioned below. One
		// frame passes per row.
		foreach (Log log in logList) {
			if (log.setCount == nowSetCount) {
				log.gameObject.SetActive (true);
			}
			logL.Add (log.gameObject);
			yield return 0;
		}

		// Reversed so the newest row lands at the origin and each older row sits one LOG_MOVE_VEC
		// further.
		logL.Reverse();

		Vector3 tmpPos = new Vector3 ();
		foreach (GameObject obj in logL) {
			yield return 0;
			obj.transform.localPosition = tmpPos;
			tmpPos += BattleDef.LOG_MOVE_VEC;
		}

		yield return null;
	}

	public void resetMenuLogDisplay() {

		logBarPanel.depth	= 3;
		logPanel.depth		= 2;
		
		//バーの無効化
		scrollView.enabled = false;
		scrollBar.gameObject.SetActive (false);
		scrollBar.value = 0;
		
		//位置をリセットして上から表示
		Vector3 moveVec = BattleDef.LOG_PANEL_POS;
		logPanel.transform.localPosition	= moveVec;
		moveVec = logPanel.clipOffset;
		moveVec.y = 0;
		logPanel.clipOffset = moveVec;
	}

	//全てのログを表示
	public static IEnumerator allLogDisplay ()
	{
		scrollView.enabled = true;
		
		List<Transform> gridChildList = logGrid.GetChildList ();
		int count = gridChildList.Count;
		// Positions run from count times LOG_MOVE_VEC for the first child down to one LOG_MOVE_VEC
		// for the last. Example: with 3 children they are 3v, 2v and v.
		Vector3 tmpPos = BattleDef.LOG_MOVE_VEC * count;

		foreach (Transform log in gridChildList) {
			log.gameObject.SetActive (true);
			
			//TweenしているやつはTweenを止めて上に表示
			if (log.GetComponent<TweenPosition> () != null) {
				// The tween is disabled so it cannot move the row off its placed position.
				log.GetComponent<TweenPosition> ().enabled = false;
			}
			log.gameObject.transform.localPosition = tmpPos;
			tmpPos -= BattleDef.LOG_MOVE_VEC;
		}
		yield return null;
	}
	#endregion

	#region アニメーション系メソッド
	
	//ログが動いてるかどうか
	public bool getIsLogMoving ()
	{
		bool result = false;
		result = this.bigLogPanel.getLogMoving ();
		
		return result;
	}
	
	//スキップの場合は短く、通常は遅く
	public void setBigLogTweenTime (
		bool skip
	)
	{
		//ビッグログの挙動調整
		float delayTime = this.bigLogPanel.getDownTween().delay;
		// Sets the drop tween's delay to 0.3 when skipping and to 0.6 otherwise.
		if (skip) {
			delayTime = 0.3f;
		} else {
			delayTime = 0.6f;
		}
		
		this.bigLogPanel.getDownTween().delay = delayTime;
		
	}
	#endregion
	
	#region 取得
	
	public LogListBig getLogListBig ()
	{
		return bigLogPanel;
	}
	
	public bool getIsLogAction ()
	{
		bool result = false;
		if (logAction != null) {
			result = true;
		}
		
		return result;
	}
	#endregion

	#region スクロール系static
	//ログの統合表示切り替え
	public static void changeLogView (bool _isView)
	{		
		int depth = 0;
		float alpha = 0.0f;

		// Hidden means depth 0 and alpha 0. Shown means depth 30 and full alpha, with the bar
		// panel one depth above the scroll view.
		if (_isView) {
			depth = 30;
			alpha = 1;
		}

		scrollView.panel.depth = depth;
		scrollView.panel.alpha = alpha;
		
		scrollBar.gameObject.SetActive (_isView);
		UIPanel barPanel = scrollBar.GetComponent<UIPanel> ();
		barPanel.depth = depth + 1;
		barPanel.alpha = alpha;

	}

	#endregion

	#region local　method

	//指定アクションの技を持って来る 無ければnullを返す
	private MemoryData getMemorySkill (
		BattleDef.TeamType		teamType,
		BattleDef.ActionType	actionType,
		CharaData				charaData
	)
	{
		MemoryData	result = null;

		switch (teamType) {
		
		case (BattleDef.TeamType.MY_TEAM):
			
			// Own-team memory IDs come from the global character list under userCharaId. The first
			// memory whose skill matches actionType is returned, or null if none matches.
			foreach (int listData in AppMgr.charaDataList [charaData.userCharaId].MemoryIDList) {
				MemoryData memoryData = AppMgr.memoryDataList [listData];

				if (memoryData.skillData.actionType != actionType)	continue;


				result = new MemoryData ();
				result.skillData = new Skill ();
				result = memoryData;

				break;
			}

			break;
			
		case (BattleDef.TeamType.ENEMY_TEAM):
			
			// Enemy memories are held on charaData itself, with the same first-match rule.
			foreach (MemoryData memoryData in charaData.enemyMemoryDataList) {			
				if (memoryData.skillData.actionType != actionType)	continue;

				
				result = new MemoryData ();
				result.skillData = new Skill ();
				result = memoryData;

				break;
			}
			
			break;
		}

		return result;
	}
	#endregion

}
