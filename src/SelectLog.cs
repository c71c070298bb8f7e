/*
 * Drives the battle action-select panel: the acting character's portrait, the chosen action's name
 * and POW value, and the normal, skill and special buttons with their guide images.
 * createSelectLog builds the panel, setData fills it, and allMoveTween moves it. logIn slides the
 * panel in and records the selected action in the rally's action order. logOut slides it back and,
 * when a next action is given, hooks changeLogData onto the tween's finish, so the slide-out ends
 * by refilling the panel and sliding it in again. selectAction and nextActionChara carry the
 * pending action and character between logOut and that callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLog : MonoBehaviour {
	
	/// <summary>
	/// Selects which button's onClick list setBtnEvent adds a handler to.
	/// </summary>
	public enum BtnType {
		NORMAL,
		SKILL,
		SPECIAL,
	}

	/// <summary>
	/// The integer value is formatted as two digits and appended to the guide sprite prefix in
	/// setGuideSpriteName, so CHANCE gives "01" and CHALLENGE gives "02".
	/// </summary>
	public enum ActionGuideType {
		NONE = 0,		// ガイドなし
		CHANCE,			// ガイド 1.5倍
		CHALLENGE,		// ガイド 2倍
	}

	public UILabel widgetSkillBtn;
	public UILabel widgetPinchServeBtn;
	public TweenPosition allMoveTween;	// 全体移動Tween

	public ABSprite charaBustUpSprite;	// キャラプロフ画像
	public UILabel actionLabel;			// アクションテキスト
	public UILabel powerLabel;			// POW値

	public UIButton normalBtn;			// 通常ボタン
	public UILabel normalSTMLabel;		// 通常STM消費値
	public ABSprite normalGuideSprite;	// 通常ガイド

	public UIButton skillBtn;			// スキルボタン
	public UILabel skillSTMLabel;		// スキルSTM消費値
	public ABSprite skillGuideSprite;	// スキルガイド
	
	public UIButton specialBtn;			// スペシャルボタン
	public UILabel specialLabel;		// スペシャルテキスト
	public GameObject coverObj;			// カバー表示オブジェクト

	/// <summary>
	/// Written by setData, logOut and changeLogDataSetAction; the value NONE makes changeLogData do
	/// nothing.
	/// </summary>
	private BattleDef.ActionType selectAction;		// 選択アクションタイプ
	/// <summary>
	/// Set in logOut through setActionChara and read only when changeLogData refills the panel.
	/// </summary>
	private CharaData nextActionChara;				// 次に行動するキャラ
	/// <summary>
	/// True between logIn and logOut, as reported by getIsShowLog.
	/// </summary>
	private bool isShow;
	/// <summary>
	/// Fetched lazily on the first setData call; setPowerValue checks it for null because it can
	/// run before that.
	/// </summary>
	private BattleMgr battleMgr;
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	public static SelectLog createSelectLog(Transform parentTrans) {
		SelectLog component = GameObject.Instantiate(Resources.Load<SelectLog>("Prefab/Battle/Dynamic/SelectLog")) as SelectLog;
		
		// Assigning parent directly keeps the world transform, which is why local position and
		// scale are set right after.
		component.transform.parent 
			= parentTrans;
		
		component.transform.localPosition 
			= component.allMoveTween.from;
		
		component.transform.localScale 
			= new Vector3(1, 1, 1);

		component.normalSTMLabel.text = BattleDef.SELECT_LOG_STM + BattleDef.ACTION_USE_STAMINA_NUM;	// 通常STM消費値
		component.skillSTMLabel.text = BattleDef.SELECT_LOG_STM + BattleDef.ACTION_SKILL_USE_STAMINA_NUM;

		return component;
	}

	/// <summary>
	/// スキルボタンのオンオフ
	/// </summary>
	/// <param name="enable">Enable状態(True:有効 False:無効</param>
	public void setSkillBtnColorEnable(bool enable) {
		// Before the tutorial is cleared, a disable request is overridden, so the skill button
		// stays white and enabled during the tutorial.
		if (!TutorialMgr.Instance.isCleared() && !enable) {
			enable = true;
		}

		Color color = Color.white;

		if(enable == false) {
			color = Color.gray;
		}
		this.widgetSkillBtn.color = color;
		this.skillBtn.setBtnColorInChild(color);
		this.skillBtn.enabled = enable;
	}

    /// <summary>
    /// ぎゃく玉ボタンのオンオフ
    /// </summary>
    /// <param name="enable">Enable状態(True:有効 False:無効</param>
	public void setPichServeBtnColorEnable(bool enable) {
		Color color = Color.white;

		if(enable == false) {
			color = Color.gray;
		}
        this.widgetPinchServeBtn.color = color;

		this.specialBtn.setBtnColorInChild(color);
		this.specialBtn.enabled = enable;
	}


    /// <summary>
    /// ぎゃく玉ボタンの表示オンオフ
    /// </summary>
    /// <param name="enable">Enable</param>
    public void setPichServeBtnEnable(bool enable) {
        this.specialBtn.gameObject.SetActive(enable);
	}

	/// <summary>
	/// 行動ログを表示する
	/// </summary>
	public void logIn() {
		var loopSceneMgr = AppMgr.getSceneBaseManager() as BattleMgr;
	
		// 選択された行動を設定
		loopSceneMgr.rallyAction.actionOrder.setBase(loopSceneMgr.rallyAction.actionCharaIndex, this.selectAction);

		bool isPinchServe = false;

		// 特殊ボタンのラベルをセットする
		var specialText = BattleDef.SELECT_LOG_SPECIAL_Cancel;

		// Trace for SERVE: the label becomes pinch serve text when searchPinchServeCharaReverce
		// returns true or no original server is recorded. The button is white when
		// searchPinchServeChara(false) finds someone and gray otherwise. For PINCH_SERVE with no
		// match, this block leaves the color alone and the next block whitens it.
		if(this.selectAction == BattleDef.ActionType.SERVE || this.selectAction == BattleDef.ActionType.PINCH_SERVE) {
			// サーブ準備中
			if (loopSceneMgr.searchPinchServeCharaReverce() || loopSceneMgr.originalServeChara == null)
			{
				specialText = BattleDef.SELECT_LOG_SPECIAL_PINCH_SERVE;
			}

			isPinchServe = true;

			if(loopSceneMgr.searchPinchServeChara(false) == true) {
				// ぎゃく玉有効
				this.setPichServeBtnColorEnable(true);
			}
			else {
				if(this.selectAction == BattleDef.ActionType.SERVE) {
					// サーブでぎゃく玉対象キャラがいないので無効
					this.setPichServeBtnColorEnable(false);
				}
			}

		}

		// PINCH_SERVE always ends with the special button visible and enabled, regardless of the
		// search results above.
		if (this.selectAction == BattleDef.ActionType.PINCH_SERVE) {
			// サーブ選択中
			isPinchServe = true;
			
			// ばん投げが選択されているので、ボタンを有効化
			this.setPichServeBtnColorEnable(true);
		}
		
		this.specialLabel.text = specialText;
		// For every action other than SERVE and PINCH_SERVE, isPinchServe stays false and the
		// special button is hidden.
		this.setPichServeBtnEnable(isPinchServe);
	
		// Tweenアニメをさせる
		this.allMoveTween.enabled = false;
		// Removing changeLogData first stops the finished slide-in from triggering another refill
		// and logIn in a loop; only logOut hooks the callback.
		EventDelegate.Remove(this.allMoveTween.onFinished, changeLogData);
		this.allMoveTween.PlayForward();
		
		this.isShow = true;
	}

	/// <summary>
	/// ログを非表示にする
	/// </summary>
	public void logOut(BattleDef.ActionType next, CharaData actionChara) {
		this.allMoveTween.enabled = false;
		this.selectAction = next;
		this.setActionChara(actionChara);
		
		if (next != BattleDef.ActionType.NONE)
		{
			EventDelegate.Add(this.allMoveTween.onFinished, changeLogData);
		}
		this.allMoveTween.PlayReverse();

		this.isShow = false;
	}

	/// <summary>
	/// ActionLogのデータを書き換える
	/// </summary>
	public void changeLogData() {
        if(this.selectAction == BattleDef.ActionType.NONE) { return; }

		this.setData(this.selectAction, this.nextActionChara);
        this.logIn();
	}

    /// <summary>
    ///  次行動キャラを設定する
    /// </summary>
    /// <param name="data"></param>
	public void setActionChara(CharaData data) {
		this.nextActionChara = data;
	}


    /// <summary>
    /// テキストの書き換えとセットする行動設定
    /// </summary>
    /// <param name="next"></param>
	public void changeLogDataSetAction(BattleDef.ActionType next) {
        this.selectAction = next;
		this.changeLogData();
	}

	/// <summary>
    /// ActionLogのデータを書き換える
    /// </summary>
    /// <param name="action"></param>
    /// <param name="chara"></param>
    /// <param name="firstAction"></param>
    /// <param name="enemySkillRate"></param>
	public int setData(BattleDef.ActionType action, CharaData chara, bool firstAction = false, float enemySkillRate = 0f) {
		float power = 0f;
		if(this.battleMgr == null) {
			this.battleMgr = (BattleMgr)AppMgr.getSceneBaseManager();
		}
		this.selectAction = action;
		// The action's enum value indexes the text table directly, so every ActionType used here
		// needs an entry in ACTION_TYPE_TXT.
		this.actionLabel.text = BattleDef.ACTION_TYPE_TXT[(int)action];
		
		if(chara == null) { return (int)power; }

		// プロフ画像をセット
		this.charaBustUpSprite.spriteName = chara.masterCharaId.ToString("d3");

		float skillPowerRate = Mathf.Max(enemySkillRate, 1f);
		bool isSkill = false;
		// The skill counts as available when any memory of the character has a skill whose
		// actionType matches the action; each ID is looked up directly in AppMgr.memoryDataList.
		foreach(int skillID in chara.MemoryIDList) {
			MemoryData memoryData = AppMgr.memoryDataList[skillID];
			if(memoryData.skillData.actionType == action) {
				isSkill = true;
				break;
			}
		}

		// For RECEIVE, the skill is offered only when another team member with a different master
		// ID stands at a FORWARD or BACKWARD position; otherwise it is cleared again.
		if(isSkill == true && action == BattleDef.ActionType.RECEIVE) {
			isSkill = false;
			foreach(KeyValuePair<BattleDef.StandCharaPosType, Character> members in BattleMgr.myTeam.members) {
				if(members.Value.charaData.masterCharaId == chara.masterCharaId)	{ continue; }
				if(Character.getStandPosType(members.Key) != BattleDef.CharaPosType.FORWARD
				   && Character.getStandPosType(members.Key) != BattleDef.CharaPosType.BACKWARD)	{ continue; }
				isSkill = true;
				break;
			}
		}

		bool isIrregularAction = false;
		// For RECEIVE, TOSS and SPIKE, the action is marked irregular when the acting character
		// index differs from the action's enum value minus 2. An irregular action turns the skill
		// off and, in the loop below, gets the ACTION_MISS_CHANGE_ACTION_POWER_RATE cover rate.
		if(action == BattleDef.ActionType.RECEIVE || action == BattleDef.ActionType.TOSS || action == BattleDef.ActionType.SPIKE) {
			if(this.battleMgr.rallyAction.actionCharaIndex != (int)action - 2) {
				isIrregularAction = true;
				isSkill = false;
			}
		}

		// MAX marks "not found". It stays MAX when no member has chara's user ID; then no rate is
		// set and the POW label keeps its previous value.
		BattleDef.StandCharaPosType otherPosType = BattleDef.StandCharaPosType.MAX;
		foreach(KeyValuePair<BattleDef.StandCharaPosType, Character> members in BattleMgr.myTeam.members) {
			// Members are matched by userCharaId here, while the RECEIVE check above compares
			// masterCharaId.
			if (members.Value.charaData.userCharaId == chara.userCharaId) {
				otherPosType = members.Key;
				
				// スキルのPOW倍率をセット
				members.Value.setActionSkillPowerRate(action, skillPowerRate);
				// POW値(スキルUI表示に必要)
				power = members.Value.getActionStatus(action, 1f);

				// An irregular action takes precedence. The receive cover rate applies only to a
				// regular first action for which the touch action reports a receive cover for this
				// character.
				if(isIrregularAction) {
					AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "************************IrregularAction************************");
					members.Value.setCoverPowerRate(BattleDef.ACTION_MISS_CHANGE_ACTION_POWER_RATE);
				}
				else if(firstAction && this.battleMgr.getTouchAction().getReceiveCover(chara.userCharaId)) {
					members.Value.setCoverPowerRate(BattleDef.ACTION_MISS_COVER_POWER_RATE);
				}

				// POW値更新
				this.setPowerValue((int)power, action, isSkill, firstAction);
				
				break;
			}
		}
	
		// When the character was found, the skill rate is set again through the dictionary entry
		// for its position.
		if(otherPosType != BattleDef.StandCharaPosType.MAX) {
			BattleMgr.myTeam.members[otherPosType].setActionSkillPowerRate(action, skillPowerRate);
		}

		// The cover object is hidden first and shown only for a first action with receive cover,
		// the same condition the loop uses for the cover power rate.
		this.setCoverObjEnable(false);

		if (firstAction && this.battleMgr.getTouchAction().getReceiveCover(chara.userCharaId))
		{
			this.setCoverObjEnable(true);
		}

		// As the last step, the skill button follows the final isSkill, subject to the tutorial
		// override in setSkillBtnColorEnable.
		this.setSkillBtnColorEnable(isSkill);

		return (int)power;
	}

	// ボタンのクリックイベントを登録
	public void setBtnEvent(BtnType btnType, MonoBehaviour obj, string method) {
		switch(btnType) {
		case BtnType.NORMAL:
			EventDelegate.Add(this.normalBtn.onClick, new EventDelegate(obj, method));
			break;
		case BtnType.SKILL:
			EventDelegate.Add(this.skillBtn.onClick, new EventDelegate(obj, method));
			break;
		case BtnType.SPECIAL:
			EventDelegate.Add(this.specialBtn.onClick, new EventDelegate(obj, method));
			break;
		}
	}

	/// <summary>
	/// POW値と行動ボタンガイド画像を設定
	/// </summary>
	/// <param name="power">POW値</param>
	/// <param name="action">行動</param>
	/// <param name="isSkill">スキル判定</param>
	/// <param name="firstAction">最初の行動か</param>
	public void setPowerValue(int power, BattleDef.ActionType action, bool isSkill, bool firstAction) {
		// POW値ラベルがないなら抜ける
		if(this.powerLabel == null) { return; }

		// POW値がなければラベル非表示
		if(power <= 0) {
			this.powerLabel.gameObject.SetActive(false);
			return;
		}

		this.powerLabel.gameObject.SetActive(true);
		this.powerLabel.text = power.ToString();

		// 画像を初期化
		this.normalGuideSprite.gameObject.SetActive(false);
		this.skillGuideSprite.gameObject.SetActive(false);

		// Guides appear only for a first RECEIVE; for any other call both guides stay hidden after
		// the reset above.
		if (action != BattleDef.ActionType.RECEIVE || !firstAction){ return; }

		if(this.battleMgr == null || this.battleMgr.rallyAction == null) { return; }
		
		// Trace with rally power P: if power*NO_ACTION_RATE > P, the normal guide shows, plus the
		// CHANCE skill guide when a skill is available. Otherwise, if power*DONPISHA_RATE > P,
		// only the CHALLENGE skill guide can show. If neither condition holds, both stay hidden.
		if(power * BattleDef.TOUCH_ACTION_NO_ACTION_RATE > this.battleMgr.rallyAction.getPower())	{
			// 挑戦ガイドあり
			this.normalGuideSprite.gameObject.SetActive(true);
			
			if(isSkill == true) {
				this.skillGuideSprite.gameObject.SetActive(true);
				this.setGuideSpriteName(this.skillGuideSprite, ActionGuideType.CHANCE);
			}
		}
		else if(power * BattleDef.TOUCH_ACTION_DONPISHA_RATE > this.battleMgr.rallyAction.getPower())	{
			// 無謀ガイドあり

			if(isSkill == true) {
				this.skillGuideSprite.gameObject.SetActive(true);
				this.setGuideSpriteName(this.skillGuideSprite, ActionGuideType.CHALLENGE);
			}
		}
	}

	/// <summary>
	/// カバー表示オブジェクトのオンオフ
	/// </summary>
	/// <param name="enable">Enable</param>
	public void setCoverObjEnable(bool enable) {
		this.coverObj.SetActive(enable);
	}

	public BattleDef.ActionType getSelectActionType() {
		return this.selectAction;
	}

	//	現在表示中か
	public bool getIsShowLog() {
		return this.isShow;
	}
	
	
	/// <summary>
	/// アクションガイドスプライトのスプライト名変更
	/// </summary>
	/// <param name="sprite">対象スプライト</param>
	/// <param name="type">スキルタイプ</param>
	public void setGuideSpriteName(UISprite sprite, ActionGuideType type) {
		// Builds the name from the prefix plus the type as two digits; NONE would give "00".
		sprite.spriteName = BattleDef.SELECT_LOG_SKILL_TYPE_SPRITE_NAME + ((int)type).ToString("d2");
	}
}
