/*
 * Drives one character's battle icon: its portrait sprites, stamina ring and low-stamina alert,
 * buff and support-buff badges, power label, and the selection, bond-skill and log pick-up
 * effects. Instances come from createCharacterBattleIcon. Awake collects the OK-mark tweens and
 * hooks the buff and log finish callbacks, so it must run before those are used. Several setters
 * chain: hiding the icon clears power, which also hides the action effect, OK mark and exertion
 * icon. The static stmAlertUpdateFlag is shared by every icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラバトルアイコン.
/// </summary>
public class CharacterBattleIcon : MonoBehaviour
{
	public UIButton iconButton; // iconを押すとメニューが出る。
	public TweenRotation rotaTween; // はりついてるやつが回る。
	public UISprite bustupSprite; // カセットのボタンが変わってるやつ。
	public ABSprite bustupLogSprite; // 揺れるやつ。
	public TweenAlpha bustupTweenAlpha; // Logに行くときに揺れるTweenAlpha
	public TweenScale bustupTweenScale; // ↑のTweenScale
	public ProgressUpdateBar staminaUpdateBar; // 一番外側の円が動いて体力表示するやつとSprite
	public UISprite staminaBarBGSprite;
	public UISprite staminaSprite;
	public UISprite staminaBaseSprite;
	public ABSprite magnetSprite; // アイコンのialog内に入れるやつ
	public bool isMagnetSprite = true;	// magnetSprite(インゲーム盤面に配置するキャラアイコン)か？
	public UILabel charaLabel; // 名前と配置名が表示されるやつ。
	public TweenAlpha bustupSelectEffect; // 選んだときのエフェクト
	public TweenAlpha bustupSelectEffectMesh;
	public GameObject bustupActionEffect; // OKマークをタップしたときのエフェクト
	public GameObject bondsEffect; // 絆スキル発動時のエフェクト
	public GameObject bustupOkEffect; // 選択しているときのエフェクト
	public List<ABSprite> supportBuffIconSprite = new List<ABSprite>();
	public List<UILabel> supportBuffIconLabel = new List<UILabel>();
	public UISprite buffSprite; // バフの表示用Sprite
	public TweenAlpha buffTween; // バフのエフェクト
	public BoxCollider boxCollider; // このボタンのコライダ。
	public GameObject powerSpriteObj;
	public UILabel powerLabel;
	/// <summary>
	/// Filled in Awake with the UITweeners on the direct children of deckBonusOKObj;
	/// setColorActWhite rewinds them all.
	/// </summary>
	private List<UITweener> deckBonusOKTweenList = new List<UITweener>(); // OKマークのTweenリスト
	public UISpriteAnimation staminaAlertTween; // 体力低下警告チカチカするやつ
	/// <summary>
	/// Static, so one flag covers all icons; within this class it is raised when a hidden alert is
	/// switched on and cleared only in the bond-skill-after-set-time case.
	/// </summary>
	public static bool stmAlertUpdateFlag = false; // 体力警報切り替え
	/// <summary>
	/// When false, buffMaxEnable hides the buff sprite whatever it is asked.
	/// </summary>
	public bool buffEnable; // バフを表示するか？
	public GameObject deckBonusOKObj;
	public ABSprite exertionIcon;

	/// <summary>
	/// CharacterBattleIconの生成.
	/// </summary>
	static public CharacterBattleIcon createCharacterBattleIcon(Transform parentTrans)
	{
		// Clones the prefab loaded from Resources, then parents it and resets local position and
		// scale so it sits at the parent's origin at unit size.
		CharacterBattleIcon iconScript = Instantiate<CharacterBattleIcon>(Resources.Load<CharacterBattleIcon>("Prefab/Battle/Dynamic/CharaIcon"));
		iconScript.transform.parent = parentTrans;
		iconScript.transform.localPosition = Vector3.zero;
		iconScript.transform.localScale = Vector3.one;

		// 返して抜けます。
		return iconScript;
	}

	/// <summary>
	/// 初期化メソッド。
	/// </summary>
	private void Awake()
	{
		// バフ終了デリゲートを張る
		EventDelegate.Add(this.buffTween.onFinished, new EventDelegate.Callback(this.buffEffectFinish));
        // Like the buff tween, whose finish hides the buff sprite, the scale tween's finish hides
        // the alpha tween's object.
        EventDelegate.Add(this.bustupTweenScale.onFinished, new EventDelegate.Callback(this.logPickUpActionTweenFinish));
		if (this.deckBonusOKObj != null)
		{
			// Only direct children are scanned; tweens on deeper descendants or on deckBonusOKObj
			// itself are not collected.
			for (int i = 0; i < this.deckBonusOKObj.transform.childCount; i++)
			{
				UITweener[] tweenArr = this.deckBonusOKObj.transform.GetChild(i).GetComponents<UITweener>();
				if (tweenArr.Length > 0)
				{
					for (int u = 0; u < tweenArr.Length; u++)
					{
						this.deckBonusOKTweenList.Add(tweenArr[u]);
					}
				}
			}
		}
	}

	/// <summary>
	/// 更新メソッド。
	/// </summary>
	private void Update()
	{
		// ログから配置に戻るときのTweenを引き継ぐ
		if( this.bustupTweenScale.gameObject.activeSelf == true && this.bustupTweenScale.enabled == false){
			// A tween that has stopped while its object is still active is played forward again,
			// so the effect keeps going until its object is deactivated.
			this.bustupTweenScale.PlayForward();
		}

		if( this.bustupTweenAlpha.gameObject.activeSelf == true && this.bustupTweenAlpha.enabled == false){
			this.bustupTweenAlpha.PlayForward();
		}
	}

	/// <summary>
	/// ログと配置に必要なアイコンを変えるメソッド。
	/// </summary>
	public void setBustUpSprite(string spriteName)
	{
		this.bustupSprite.spriteName = spriteName;
		this.bustupLogSprite.spriteName = spriteName;
	}


	/// <summary>
	/// update体力表示。
	/// </summary>
	public void updateStaminaSlider(float staminaNow,float staminaMax,bool isAnimation = false, float delay = 0.0f)
	{
		if(staminaUpdateBar != null)
		{
			if(isAnimation)
			{
				// Animation starts from the bar's current fraction scaled back to stamina:
				// progress 0.5, max 100 and now 30 run from 50 to 30, with int casts dropping
				// fractions.
				staminaUpdateBar.valueUpdateStart(delay,0.2f,(int)((float)staminaUpdateBar.getProgressValue()*staminaMax),(int)staminaNow,(int)staminaMax);
			}
			else
			{
				// Without animation the bar jumps to the fraction, e.g. 30 of 100 gives 0.3.
				staminaUpdateBar.setValue(staminaNow/staminaMax);
			}
		}

		// Above the alert rate the alert is turned off; at or below it the alert is turned on only
		// outside the bond-skill, set-time and time phases, and in those phases its state is left
		// as it was.
		if (staminaNow / staminaMax > BattleDef.STAMINA_ALEART_START_RATE)
		{
			this.setSTMAleartEnable(false, false);
		}
		else if (BattleMgr.nowBattlePhase != BattleDef.Phase.SUPPORT_BONDS_SKILL &&
			BattleMgr.nowBattlePhase != BattleDef.Phase.SET_TIME&&
			BattleMgr.nowBattlePhase != BattleDef.Phase.TIME
		    )
		{
			this.setSTMAleartEnable(true, false);
		}
	}

	/// <summary>
	/// 絆スキルを発動したときの処理。
	/// </summary>
	public void onBondsEffect()
	{
		this.bondsEffect.SetActive(true);
		// Each call lifts the portrait, stamina sprites and buff badges by 10 depth;
		// onBondsEffectCoroutine subtracts the same 10, so the two amounts must stay equal.
		this.bustupSprite.depth += 10;
		this.staminaSprite.depth += 10;
		this.staminaBarBGSprite.depth += 10;
		changeBuffIconDepth(10);
		StartCoroutine(this.onBondsEffectCoroutine());
	}

	/// <summary>
	/// 絆スキルのエフェクト終了処理
	/// </summary>
	public IEnumerator onBondsEffectCoroutine()
	{
		// After 1.5 seconds the depth offsets are undone and the effect object is hidden.
		yield return new WaitForSeconds(1.5f);

		this.bustupSprite.depth -= 10;
		this.staminaSprite.depth -= 10;
		this.staminaBarBGSprite.depth -= 10;
		changeBuffIconDepth(-10);
		this.bondsEffect.SetActive(false);
		yield return 0;
	}

	/// <summary>
	/// スタミナゲージの初期ポジションの設定.
	/// </summary>
	public void setStaminaSliderPosition( BattleDef.STAMINA_GAUGE_POSITION_TYPE PositionId)
	{
		// The enum value indexes BattleDef.STAMINA_GAUGE_POSITION directly, so their orders must
		// match.
		this.staminaUpdateBar.gameObject.transform.localPosition = BattleDef.STAMINA_GAUGE_POSITION[(int)PositionId];
	}

	/// <summary>
	/// 選択されているキャラへのアクション。
	/// </summary>
	public void setColorAct(bool Enable)
	{
		this.bustupOkEffect.SetActive(Enable);
	}

	/// <summary>
	/// 選択されているキャラへのアクション(白)。
	/// </summary>
	public void setColorActWhite( bool Enable )
	{
		this.bustupSelectEffect.gameObject.SetActive( Enable );
		// Rewinds the white select effect, its mesh tween and every collected OK-mark tween,
		// whether enabling or disabling.
		this.bustupSelectEffect.ResetToBeginning();
		this.bustupSelectEffectMesh.ResetToBeginning();
		foreach (UITweener changeTween in this.deckBonusOKTweenList )
		{
			changeTween.ResetToBeginning();
		}
	}

	/// <summary>
	/// パワーを設定するメソッド
	/// </summary>
	public void setPower(int power = 0)
	{
		// 表示するパワーが0だったら非表示
		if (power == 0)
		{
			// Power 0 means nothing to show, so the power badge, action effect, deck-bonus OK mark
			// and exertion icon are hidden together.
			this.powerSpriteObj.SetActive(false);
			setActionEffectEnable(false);
			setDeckBonusOK(false);
			setExertionIcon(false);
			return;
		}

		this.powerSpriteObj.SetActive(true);
		this.powerLabel.text = power.ToString();
	}

	/// <summary>
	/// アクション用のエフェクトを表示させる処理
	/// </summary>
	public void setActionEffectEnable(bool enable)
	{
		this.bustupActionEffect.gameObject.SetActive(enable);
	}

	/// <summary>
	/// 磁石をセットする。
	/// </summary>
	public void setMagnetEnable(bool enable)
	{
		this.magnetSprite.gameObject.SetActive(enable);

		// 磁石Spriteを使わないアイコンは常に非表示
		if (this.isMagnetSprite == false) {
			// Icons that are not board magnets stay hidden even when enable is true, since this
			// overrides the line above.
			this.magnetSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 効果範囲の外円部分の画像変更.
	/// チームごとの表示切り替え.
	/// </summary>
	public void setSpriteTeamType(BattleDef.TeamType teamType)
	{
		staminaBarBGSprite.spriteName = BattleDef.STAMINA_RING_BAR_BG_NAME[(int)teamType];
	}

	/// <summary>
	/// シーソー時の磁石アイテムの拡大アニメーション.
	/// addCompornent:アニメーションコンポーネント追加か.
	/// </summary>
	public void setMagnetTweenScale(bool addCompornent)
	{
		// アニメーションコンポーネント作成
		if (addCompornent == true)
		{
			// 作成
			gameObject.AddComponent<TweenScale>();
			// 参照取得
			TweenScale scaleItem = gameObject.GetComponent<TweenScale>();
			// 0 -> 1
			scaleItem.from = Vector3.zero;
			// The added tween grows the icon from zero to full scale over 0.25 s, once, with no
			// delay.
			scaleItem.to = Vector3.one;
			scaleItem.style = UITweener.Style.Once;
			scaleItem.duration = 0.25f;
			scaleItem.delay = 0.0f;
			scaleItem.tweenGroup = 0;
		}
		else
		{
			// アニメーションコンポーネント削除
			Destroy(gameObject.GetComponent<TweenScale>());
		}
	}

	/// <summary>
	/// アイコンの表示/非表示
	/// </summary>
	public void setIconDisplay(bool bustUpEnable,BattleDef.TeamType teamType)
	{
		this.bustupSprite.gameObject.SetActive(bustUpEnable);

		// Rotation depends on visibility and team: shown enemy icons turn +90 degrees and shown
		// own icons -90; hidden enemy icons turn -180 and hidden own icons stay at zero.
		Quaternion rota = Quaternion.Euler(Vector3.zero);

		// 表示するとき
		if(bustUpEnable == true)
		{
			if (teamType == BattleDef.TeamType.ENEMY_TEAM)
			{
				rota = Quaternion.Euler(0, 0, 90);
			}
			else
			{
				rota = Quaternion.Euler(0, 0, -90);
			}
		}
		else
		{
			// 表示オフにするときは選ばれたりしているときのエフェクトとパワーを切る。
			this.setColorAct(bustUpEnable);
			this.setColorActWhite(bustUpEnable);
			// setPower with its default 0 also hides the action effect, OK mark and exertion icon.
			this.setPower();
			if(teamType == BattleDef.TeamType.ENEMY_TEAM)
			{
				rota = Quaternion.Euler(0,0,-180);
			}
		}

		this.transform.localRotation = rota;
	}

	/// <summary>
	/// magnetのsprite設定。
	/// </summary>
	public void setIconSprite(string _spriteName)
	{
		// MagnetSprite以下はreturn
		if (this.isMagnetSprite == false) {
			return;
		}

		// The button's normal-state sprite follows the magnet sprite so both show the same image.
		this.magnetSprite.spriteName = _spriteName;
		this.iconButton.normalSprite = _spriteName;
	}

	/// <summary>
	/// 基底Spriteを設定する
	/// </summary>
	/// <param name="type"></param>
	public void setGaugeSprite( BattleDef.TeamType type )
	{
		// MagnetSprite以下はreturn
		if( this.isMagnetSprite == false ) {
			return;
		}

		// Non-enemy types get suffix "1" and enemy "2", so an enemy gauge uses "stn_gg_empty_02"
		// and "stn_gg_02".
		string type_num = "1";
		if ( type == BattleDef.TeamType.ENEMY_TEAM)
		{
			type_num = "2";
		}

		this.staminaBaseSprite.spriteName = "stn_gg_empty_0" + type_num;
		this.staminaSprite.spriteName = "stn_gg_0" + type_num;
	}

	/// <summary>
	/// チェンジタイム中。
	/// </summary>
	public void setTimeEnable( bool enable )
	{
		// コライダの有効を設定する。
		this.setCollideEnable( enable );

		// 磁石のSpriteの有効を設定する。
		this.magnetSprite.gameObject.SetActive( enable );

		// アイコンの有効を設定する( 逆 )
		this.bustupSprite.gameObject.SetActive( !enable );

		// Turning change time on hides the portrait, shows the magnet and clears the alert;
		// turning it off raises the alert only if the bar's fraction is at or below the alert
		// rate, without restarting the blink.
		bool alertFlg = false;
		// スタミナの警告発動の判定
		if( enable == false && this.staminaUpdateBar.getProgressValue() <= BattleDef.STAMINA_ALEART_START_RATE )
		{
			alertFlg = true;
		}

		// 体力の警告マーク
		setSTMAleartEnable( alertFlg );
	}

	/// <summary>
	/// バフの設定。
	/// </summary>
	public void buffMaxEnable( bool enable,Skill.SkillType skillType)
	{
		// OFFの時はバフを表示しないようにしなければならない。
		if (this.buffEnable == false) {
			enable = false;
			this.buffEnable = false;
		}

		this.buffSprite.gameObject.SetActive( enable );

		if( enable == true )
		{
			// Skill type indexes the buff icon names; the tween is rewound before playing so a
			// repeat buff restarts it, and the Awake callback hides the sprite when it ends.
			this.buffSprite.spriteName = BattleDef.BUFF_ICON_NAME[(int)skillType];
			this.buffTween.ResetToBeginning();
			this.buffTween.PlayForward();
		}
	}


	/// <summary>
	/// バフが終わった時に呼ばれるメソッド。
	/// </summary>
	public void buffEffectFinish()
	{
		this.buffSprite.gameObject.SetActive( false );
	}

	/// <summary>
	/// 当たり判定設定。
	/// </summary>
	public void setCollideEnable( bool enable )
	{
		this.boxCollider.enabled = enable;
	}

	/// <summary>
	/// デッキ編成決定OKのスプライトを表示/非表示させる
	/// </summary>
	/// <param name="enable"></param>
	public void setDeckBonusOK(
		bool enable
	)
	{
		// Showing the OK mark hides the placement select effect; hiding the mark does not bring
		// the effect back.
		this.deckBonusOKObj.SetActive( enable );

		// ボーナスOKが表示中なら配置演出を消す
		if( enable == true )
		{
			this.bustupSelectEffect.gameObject.SetActive( false );
		}
	}

	public void setExertionIcon(bool enable)
	{
		this.exertionIcon.gameObject.SetActive(enable);

		// 頑張りが表示中なら配置演出を消す
		if (enable == true)
		{
			// Same rule as setDeckBonusOK: showing the exertion icon hides the placement select
			// effect.
			this.bustupSelectEffect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// rotaTween逆にする。
	/// </summary>
	public void rotaTweenReverseZ()
	{
		// Negates only the target Z angle, so each call flips the spin direction and two calls
		// restore it.
		rotaTween.to = new Vector3(rotaTween.to.x,rotaTween.to.y,-rotaTween.to.z);
	}

	/// <summary>
	/// 体力警報Switch。
	/// </summary>
	public void setSTMAleartEnable( bool enable , bool isReset = false)
	{
		if( this.staminaAlertTween.gameObject.activeSelf == false
		    && enable == true )
		{
			// The shared flag is raised only when this icon's alert goes from hidden to shown.
			CharacterBattleIcon.stmAlertUpdateFlag = true;
		}

		// セット時間から絆を発動したときは警報をオフにする
		if( BattleMgr.nowBattlePhase       == BattleDef.Phase.SUPPORT_BONDS_SKILL &&
		    BattleMgr.previousBattlePhase == BattleDef.Phase.SET_TIME )
		{
			// A bond skill entered from set time forces the alert off and clears the shared flag,
			// whatever the caller asked.
			CharacterBattleIcon.stmAlertUpdateFlag = false;
			enable = false;
		}

		this.staminaAlertTween.gameObject.SetActive( enable );

		// 方をどちらでも有効にしない。
		if( enable == false )
		{
			return;
		}

		// 体力警報を表示するとき、残り時間の計算ができる
		// よってリセットをして良い。
		if(isReset == true)
		{
			// The blink restarts only when the alert is being shown and a reset is asked for.
			this.staminaAlertTween.ResetToBeginning();
		}
	}

	/// <summary>
	/// ログに移動したときのアクションメソッド。
	/// </summary>
	public void logPickUpAction()
	{
		// Shows the alpha tween's object and restarts both tweens from the beginning; when the
		// scale tween ends, its Awake callback hides that object again.
		this.bustupTweenAlpha.gameObject.SetActive( true );

		// アルファ効果。
		this.bustupTweenAlpha.ResetToBeginning();
		this.bustupTweenAlpha.PlayForward();

		// 拡縮効果。
		this.bustupTweenScale.ResetToBeginning();
		this.bustupTweenScale.PlayForward();
	}

	/// <summary>
	/// 終わったときの処理。
	/// </summary>
	public void logPickUpActionTweenFinish()
	{
		this.bustupTweenAlpha.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides every badge, then fills slots in list order, buff i going to badge i; labels are
	/// indexed in parallel with the sprites, and nothing changes when there are no badge sprites.
	/// </summary>
	public void updateBuffSupportIcon(List<Character.SupportBuff> list)
	{
		if (supportBuffIconSprite.Count <= 0)
		{
			return;
		}

		foreach (var obj in supportBuffIconSprite)
		{
			obj.gameObject.SetActive(false);
		}

		int count = 0;
		foreach (var buff in list)
		{
			supportBuffIconSprite[count].gameObject.SetActive(true);

			// The sprite number is padded to two digits, e.g. 3 gives "buff_03".
			supportBuffIconSprite[count].spriteName = "buff_"+buff.buffSprite.ToString("d2");

			string s = buff.countDown.ToString();
			// A negative countdown is shown as the infinity sign.
			if (buff.countDown < 0)
			{
				s = "∞";
			}

			supportBuffIconLabel[count].text = s;

			count++;
		}
	}


	/// <summary>
	/// バフのスプライトデプスを上下する。
	/// </summary>
	/// <param name="diff">デプスの増加・減少値を指定します</param>
	public void changeBuffIconDepth(int diff)
	{
		// Labels are shifted only when at least one badge sprite exists.
		if (supportBuffIconSprite.Count <= 0)
		{
			return;
		}

		foreach (var obj in supportBuffIconSprite)
		{
			obj.depth += diff;
		}

		foreach (var obj in supportBuffIconLabel)
		{
			obj.depth += diff;
		}
	}
}
