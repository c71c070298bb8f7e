/*
 * Lets the player drag own-team, non-libero characters during the set-time and time phases and
 * swap them by dropping onto another character. The static isDragDrop and nowDragCharaID are
 * shared by all instances, so a press on a second character is ignored while one drag is live.
 * Start caches the portrait, name label and gauge sprites. OnDragStart saves their depths and
 * lifts them, and OnDragDropStart records the start position and disables this collider.
 * OnDragDropRelease swaps through the team or snaps back, then restores depths and collider and
 * clears the shared state.
 */
using UnityEngine;

/// <summary>
/// キャラのドラッグ＆ドロップ用クラス
/// </summary>
public class CharacterDragDrop : UIDragDropItem
{
	//試合中にアイコンが他のキャラまでドラッグされた時
	//ぶつかってさした座標に戻る前にシーソーとかされると困るから用意

	private Vector3 beforePosition;
	/// <summary>
	/// Found on the first drag-drop start and re-enabled on release.
	/// </summary>
	private BoxCollider Collid;
	private Character characterScript;
	private UISprite uiSprite;		// デプス用
	private int uiSpriteDepth;
	private UILabel uiLabel;		// デプス用
	private int uiLabelDepth;
	private UISprite uiSpriteGaugeBack;		// デプス用
	private int uiSpriteGaugeBackDepth;
	private UISprite uiSpriteGaugeValue;	// デプス用
	private int uiSpriteGaugeValueDepth;

	public static bool isDragDrop = false;	// ドラッグ操作中かどうか
	private static int nowDragCharaID;	//今ドラッグしてるキャラの

	/// <summary>
	/// 起動時に必要な設定を行います
	/// </summary>
	protected override void Start()
	{
		// キャラクタースクリプトコンポーネント取得
		this.characterScript		= this.gameObject.GetComponent<Character>();

		// キャラクターアイコン関係のデプスを操作したいので
		// スクリプトコンポーネントを取得
		this.uiSprite				= this.characterScript.transform.FindChild( "IconSprite" ).GetComponent<UISprite>();
		// Looked up by child path: the label sits under the icon sprite, the gauge sprites under
		// StaminaSlider.
		this.uiLabel				= this.uiSprite.transform.FindChild( "NameLabel" ).GetComponent<UILabel>();
		this.uiSpriteGaugeBack		= this.characterScript.transform.FindChild( "StaminaSlider/BGSprite" ).GetComponent<UISprite>();
		this.uiSpriteGaugeValue		= this.characterScript.transform.FindChild( "StaminaSlider/ValueSprite" ).GetComponent<UISprite>();
	}

	/// <summary>
	/// キャラが押されたときの処理
	/// </summary>
	protected override void OnPress( bool isPressed )
	{
		// セット時間内以外の場合は処理対象外です
		if( BattleMgr.nowBattlePhase != BattleDef.Phase.SET_TIME && BattleMgr.nowBattlePhase != BattleDef.Phase.TIME )
		{
			// 離した時はドラッグ状態を解除しておく
			if( isPressed == false && this.characterScript != null && nowDragCharaID == this.characterScript.charaData.masterCharaId )
			{
				// Outside the drag phases only a release by the character that owns the drag
				// clears the shared state.
				isDragDrop = false;
				nowDragCharaID = 0;
			}
			return;
		}
		// 相手チームの場合は、ドラッグ操作を行えないので処理対象外とする。
		if( this.characterScript.team.type == BattleDef.TeamType.ENEMY_TEAM )		{		        return;		}
		// キャラが設定されていない場合は処理対象外
		if( this.characterScript == null )		{		        return;		}

		if (isDragDrop == true)
		{
			// While another character's ID holds the drag, this press or release is dropped so it
			// cannot take over or end that drag.
			if (nowDragCharaID != 0)
			{
				// タッチしてないキャラIDと保存してるIDが一緒ではないってことはドラッグ中は何もしない
				if(nowDragCharaID != this.characterScript.charaData.masterCharaId)
				{
					return;
				}
			}
		}

		isDragDrop = isPressed;
		if (isDragDrop == false)
		{
			nowDragCharaID = 0;
		}

		// OnPress時にキャラ情報をセットするように。
		BattleMgr.setTime.setData(this.characterScript, false);

		nowDragCharaID = this.characterScript.charaData.masterCharaId;

		base.OnPress(isPressed);
	}

	/// <summary>
	/// ドラッグが始った時
	/// </summary>
	protected override void OnDragStart()
	{
		// キャラが設定されていない場合は処理対象外
		if( this.characterScript == null || this.characterScript.charaData.userCharaId <= 0 )
		{
			// Characters whose user character ID is zero or less cannot be dragged.
			return;
		}
		// セット時間内以外の場合は処理対象外
		if (BattleMgr.nowBattlePhase != BattleDef.Phase.SET_TIME && BattleMgr.nowBattlePhase != BattleDef.Phase.TIME)
		{
			return;
		}

		// ドラッグ可能チーム＆リベロ以外の場合
		if (this.characterScript.charaData.position != BattleDef.CharaPos.Li && this.characterScript.team.type == BattleDef.TeamType.MY_TEAM )
		{
			// Liberos and enemy characters never reach the base drag start, so their depths stay
			// untouched.
			base.OnDragStart();

			// デプスを確保
			uiSpriteDepth = uiSprite.depth;
			uiLabelDepth = uiLabel.depth;
			uiSpriteGaugeBackDepth = uiSpriteGaugeBack.depth;
			uiSpriteGaugeValueDepth = uiSpriteGaugeValue.depth;
	
			// デッギ編成ではドラッグした対象のアイコンが他のアイコンよりも後ろにあり
			// 入れ替え対象が見えなくなるのでデプスを操作
			uiSprite.depth = (uiSprite.depth + 8);
			// Adding 8 draws the dragged icon in front, e.g. depth 20 becomes 28; release writes
			// back the saved values rather than subtracting.
			uiLabel.depth = (uiLabel.depth + 8);
			uiSpriteGaugeBack.depth = (uiSpriteGaugeBack.depth + 8);
			uiSpriteGaugeValue.depth = (uiSpriteGaugeValue.depth + 8);
		}
	}

	/// <summary>
	/// ドラッグ開始時
	/// </summary>
	protected override void OnDragDropStart()
	{
		// セット時間内以外の場合は処理対象外
		if( BattleMgr.nowBattlePhase != BattleDef.Phase.SET_TIME && BattleMgr.nowBattlePhase != BattleDef.Phase.TIME )    {        return;    }

		// ドラッグ後の初期位置を保存
		base.mTrans		= base.transform;					// ドラッグ＆ドロップ中だけ grid 外へ出してドラッグアイコン化するためにデータ保存）
		// A drop with no valid swap target returns the icon to this saved position.
		beforePosition  = base.transform.localPosition;		// ドラッグ前の座標を保存

		// ドラッグ中はコライダのActiveを解除する
		if (Collid == null)		{ Collid = base.gameObject.transform.GetComponent<BoxCollider>(); }
		// With its collider off, the dragged icon is not the surface under the pointer, so the
		// release can report the character beneath.
		Collid.enabled = false;

		base.OnDragDropStart();
	}

	/// <summary>
	/// ドラッグ中
	/// </summary>
	protected override void OnDragDropMove(Vector2 delta)
	{
		base.OnDragDropMove(delta);
	}

	/// <summary>
	/// ドラッグ終了時
	/// </summary>
	protected override void OnDragDropRelease( GameObject surface )
	{
		// ドラッグエリアの非表示関係
		bool isMove = false;

		// 交換対象のキャラが存在する場合のみ処理
		if( surface != null )
		{
			Character targetChara = surface.GetComponent<Character>();
			if( targetChara != null )
			{
				// 前と違うの位置、リバロではない、対象チームに対してはドラッグ可能チームでリベロ以外だった場合は交換
				if( this.characterScript.charaData.nowStandPos != targetChara.charaData.nowStandPos &&
					targetChara.charaData.nowStandPos != BattleDef.StandCharaPosType.LIBERO &&
					targetChara.team.type == BattleDef.TeamType.MY_TEAM &&
					targetChara.charaData.position != BattleDef.CharaPos.Li )
				{
					// Set time keeps the inference display; during a time-out swap isInference is
					// false so no OK mark appears.
					bool isInference = true;

					// タイム中じゃない。
					if(BattleMgr.nowBattlePhase != BattleDef.Phase.TIME)
					{
						// タイム中じゃない場合のみ推理表現をそのまま。
					    isInference = true;
					}
					else
					{
						// タイム中は推理表現をしない。
						// ドラッグを行ってもOKマークは表示しない。
						isInference = false;
					}


					isMove = true;
					// The target's team performs the swap, given this character's stand position
					// and the target.
					targetChara.team.charaPosChange(this.characterScript.charaData.nowStandPos, targetChara, isMove, false, isInference);
				}
			}
		}

		base.OnDragDropRelease(surface);

		// 交換対象のキャラが存在しない場合は位置元に戻す
		if( isMove == false )
		{
			// With no swap the icon returns to where OnDragDropStart saved it, after the base
			// release has run.
			this.gameObject.transform.localPosition = beforePosition;
		}

		// ドラッグ終了時にデプスを元に戻す
		this.uiSprite.depth = (this.uiSpriteDepth);
		this.uiLabel.depth = (this.uiLabelDepth);
		this.uiSpriteGaugeBack.depth = (this.uiSpriteGaugeBackDepth);
		this.uiSpriteGaugeValue.depth = (this.uiSpriteGaugeValueDepth);

		// コライダを戻す
		Collid.enabled = true;

		isDragDrop = false;
		nowDragCharaID = 0;
	}
}
