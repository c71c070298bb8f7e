/*
 * Drives one character icon in the team organize UI: it holds a CharaData reference and renders
 * its sprite, position, chosen status value and level bar through widgets found under the prefab
 * in Awake. changeCharaInfo swaps the shown character and calls changeViewStatus, which picks the
 * status text from the remembered sort type; updateView and resetCharaInfo redraw or blank the
 * same widgets. iconLock sets a flag that makes those three methods return early. setBondsBar and
 * hideBondsBar share lvBonds, expData and bondsLvLabel to animate the bond bar one level at a
 * time.
 */
using UnityEngine;

public class CharacterIcon : MonoBehaviour {

	/// <summary>
	/// Assigned by reference in changeCharaInfo, so the auto-team code's writes to nowStandPos and
	/// teamClass land on the same object held in AppMgr.charaDataList.
	/// </summary>
	public CharaData charaData = new CharaData();

	public int userId = 0;					//名前クリック用

	public UILabel		positionLabel;		// ポジションテキスト
	public UIButton		charaSprite;		// キャラ画像

	public const string	CHARA_ICON_EFFECT_SNAME	= "chara_icon_light";
	public const string	EFFECT_SNAME2			= "chara_icon_light_02";
	public UISprite		charaSpriteEffect;		// キャラ画像エフェクト
	private UITweener[]	charaSpriteEffectTweenList;
	public const string	EFFECT_SNAME_SPECIAL_UP	= "chara_icon_light_03";	// 特別アップ
	public const string	EXP_BONUS_FORMAT		= "EXP\n{0}倍!!";

	public UISprite		setTeamSprite;		// セットされてるか否か
	public UISprite		leaderSprite;		// リーダー印

	public UILabel		statusTitleLabel;	// キャラステータスのタイトルテキスト
	public UILabel		statusLabel;		// キャラステータステキスト
	/// <summary>
	/// Static, so all icons share the manager fetched by the first icon that finds it null.
	/// </summary>
	private static SceneMgr mgr;

	public ProgressUpdateBar progressLVBar;		// レベル値バー

	public ProgressUpdateBar progressBondsBar;	// 絆バー

	public UILabel			expBonusLabel;		// 経験値倍率表示

	private UILabel lockLabel;			// ロック表示
	private bool	isLock = false;		// ロックしてる？

	/// <summary>
	/// Status shown by changeViewStatus; it stays LV until a call passes a type other than
	/// NULL_MAX.
	/// </summary>
	private SortDef.SortType sortType = SortDef.SortType.LV;

	public bool isEffectAllTime = false;		// 常時エフェクトつきっぱ？

	void Awake() {

		Transform t = gameObject.transform;

		positionLabel			= t.FindChild ( "PositionSprite/Label" ).GetComponent<UILabel>();
		statusLabel				= t.FindChild ( "StatusLabel" ).GetComponent<UILabel>();
		statusTitleLabel		= t.FindChild ( "StatusTotalLabel" ).GetComponent<UILabel>();		
		setTeamSprite			= t.FindChild ( "SetSprite" ).GetComponent<UISprite>();
		progressLVBar			= t.FindChild ( "ProgressBar" ).GetComponent<ProgressUpdateBar>();
		charaSpriteEffect		= t.FindChild ( "SpriteEffect" ).GetComponent<UISprite>();
		charaSpriteEffectTweenList = charaSpriteEffect.GetComponents<UITweener>();
		lockLabel				= t.FindChild ( "LockLabel" ).GetComponent<UILabel>();

		charaSprite = gameObject.GetComponent<UIButton>();

		// Battle-type scenes leave input as it is, view-only scenes disable the collider, and
		// every other scene routes a long tap to the scene manager's longTapCharaIcon with this
		// icon as its first argument.
		switch( AppMgr.nowScene ) {
		case SurfDef.Scene.SCENE_RAID:
		case SurfDef.Scene.SCENE_BATTLE:
		case SurfDef.Scene.SCENE_MEMORY_MIX:
			break;
		case SurfDef.Scene.SCENE_LEAGUE:
		case SurfDef.Scene.SCENE_PROFILE:
		case SurfDef.Scene.SCENE_FRIEND:		
		case SurfDef.Scene.SCENE_CONVENTION:		
		case SurfDef.Scene.SCENE_CHARACTER_LIST:		
			gameObject.GetComponent<BoxCollider>().enabled = false;
			break;
		default:
			if( mgr == null ) {
				mgr = AppMgr.getSceneBaseManager();
			}
			// 長押しキャラアイコン
			UIButtonLongTap longTap = base.GetComponent<UIButtonLongTap>();
			{
				longTap.onLongTap = new EventDelegate( mgr, "longTapCharaIcon" );
				EventDelegate.Parameter param = longTap.onLongTap.parameters[ 0 ];
				param.obj = this;
			}
			break;
		}
	}

	/// <summary>
	/// Loads and instantiates the prefab on every call, then parents it and resets local position
	/// and scale so it sits at the parent's origin at unit size.
	/// </summary>
	public static CharacterIcon createCharacterIcon( Transform parentTrans ) {
		CharacterIcon newCharacterIcon = (CharacterIcon)Instantiate( Resources.Load<CharacterIcon>( "Prefab/TeamOrganize/CharacterIcon" ) );
		newCharacterIcon.transform.parent			= parentTrans;
		newCharacterIcon.transform.localPosition	= Vector3.zero;
		newCharacterIcon.transform.localScale		= Vector3.one;

		return newCharacterIcon;
	}
		
	/// <summary>
	/// NULL_MAX means keep the current sort type. The LV bar is hidden first and shown again only
	/// for LV with expMax above 0, so other types keep it hidden even after changeCharaInfo turned
	/// it on.
	/// </summary>
	public void changeViewStatus( SortDef.SortType type = SortDef.SortType.NULL_MAX ) {

		progressLVBar.gameObject.SetActive  ( false );
		statusLabel.text						= string.Empty;
		statusTitleLabel.text					= string.Empty;

		if( charaData == null ) {
			return;
		}

		if( charaData.userCharaId == 0 ) {
			return;
		}

		if( type != SortDef.SortType.NULL_MAX ) {
			sortType = type;
		}

		progressLVBar.gameObject.SetActive  ( false );
		statusLabel.pivot = UIWidget.Pivot.Left;
		statusTitleLabel.text = SortDef.SORT_NAME[ (int)sortType ];

		switch( sortType ) {
		case SortDef.SortType.LV:
			statusLabel.text = string.Empty + charaData.totalStatus.lv;
			if ( charaData.totalStatus.lv <= 0 ) {
				statusLabel.text = string.Empty;
				statusTitleLabel.text = string.Empty;
			}
			// Levels above CHARA_LV_DISPLAY_LIMIT show the limit followed by a plus sign.
			if( charaData.totalStatus.lv > CharacterDetailDef.CHARA_LV_DISPLAY_LIMIT ) {
				statusLabel.text = CharacterDetailDef.CHARA_LV_DISPLAY_LIMIT + "+";
			}
			if( charaData.totalStatus.expMax > 0 ) {
				progressLVBar.gameObject.SetActive  ( true );
			}
			break;

		case SortDef.SortType.SERVE:	statusLabel.text = string.Empty + charaData.totalStatus.getServeStatus();	break;
		case SortDef.SortType.RECEIVE:	statusLabel.text = string.Empty + charaData.totalStatus.getReceiveStatus();	break;
		case SortDef.SortType.TOSS:		statusLabel.text = string.Empty + charaData.totalStatus.getTossStatus();	break;
		case SortDef.SortType.SPIKE:	statusLabel.text = string.Empty + charaData.totalStatus.getSpikeStatus();	break;
		case SortDef.SortType.BLOCK:	statusLabel.text = string.Empty + charaData.totalStatus.getBlockStatus();	break;

		case SortDef.SortType.POW:		statusLabel.text = string.Empty + charaData.totalStatus.power;				break;
		case SortDef.SortType.SPD:		statusLabel.text = string.Empty + charaData.totalStatus.speed;				break;
		case SortDef.SortType.TEC:		statusLabel.text = string.Empty + charaData.totalStatus.technique;			break;
		case SortDef.SortType.BRN:		statusLabel.text = string.Empty + charaData.totalStatus.brain;				break;
		case SortDef.SortType.STM:		statusLabel.text = string.Empty + charaData.totalStatus.staminaMax;			break;
		case SortDef.SortType.JMP:		statusLabel.text = string.Empty + charaData.totalStatus.jump;				break;
		case SortDef.SortType.TOTAL:	statusLabel.text = string.Empty + charaData.totalStatus.totalPower;			break;

		case SortDef.SortType.SCHOOL:
			// An unknown schoolType is logged as an error and shown blank.
			if( AppMgr.schoolMasterDataList.ContainsKey( charaData.schoolType ) ) {
				statusLabel.text = AppMgr.schoolMasterDataList[ charaData.schoolType ].shortName;
			}else {
				AppMgr.DebugLog( SurfDef.DebugLogType.ERROR, "Unknown School Type : " + charaData.schoolType.ToString() );
				statusLabel.text = string.Empty;
				statusTitleLabel.text = string.Empty;
			}
			break;
		}
	}

	/// <summary>
	/// Passing null keeps the current charaData object but marks it OUT with userCharaId 0 and
	/// shows the empty icon.
	/// </summary>
	public void changeCharaInfo( CharaData chara ) {

		if( isLock ) {
			return;
		}

		progressLVBar.gameObject  .SetActive( false );

		if( chara == null ) {
			charaData.teamClass	= TeamOrganizeDef.TeamClass.OUT;
			statusLabel.text					= string.Empty;
			statusTitleLabel.text				= string.Empty;
			positionLabel	.text				= "-";
			charaSprite		.normalSprite		= TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
			charaData.userCharaId = 0;
			return;
		}

		charaData = new CharaData();
		charaData = chara;

		// The fill is exp / expMax, guarded against an expMax of 0; for example exp 30 of 120
		// gives 0.25.
		if( charaData.totalStatus.expMax > 0 ) {
			progressLVBar.gameObject.SetActive( true );
			progressLVBar.setValue( (float)charaData.totalStatus.exp / (float)charaData.totalStatus.expMax );
		}

		// Position 0 with userCharaId 0 is a padding entry and shows the empty icon. Otherwise the
		// sprite name is masterCharaId padded to three digits, so 7 becomes 007, and a
		// masterCharaId of 0 falls back to the empty icon.
		if( chara.position == 0 && chara.userCharaId == 0 ) {
			statusLabel.text						= string.Empty;
			statusTitleLabel.text					= string.Empty;
			positionLabel.text						= "-";
			charaSprite.normalSprite				= TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
			progressLVBar.gameObject.SetActive  	( false );
		} else {
			positionLabel	.text					= "" + chara.position;
			charaSprite		.normalSprite			= "" + chara.masterCharaId.ToString( "000" );
			if( chara.masterCharaId == 0 ) {
				charaSprite		.normalSprite		= TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
			}	
		}
		changeViewStatus();
	}

	/// <summary>
	/// Redraws from the current charaData without replacing it; position 0 shows a dash.
	/// </summary>
	public void updateView() {

		if( isLock ) {
			return;
		}

		positionLabel .text							= "-";
		if( charaData.position != 0 ) {
			positionLabel.text = "" + charaData.position;
		}
		charaSprite		.normalSprite			= "" + charaData.masterCharaId.ToString( "000" );
		if( charaData.masterCharaId == 0 ) {
			charaSprite		.normalSprite		= TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
		}	
		changeViewStatus();
	}

	/// <summary>
	/// Blanks the widgets and sets the sprite name to 0 but leaves charaData unchanged.
	/// </summary>
	public void resetCharaInfo() {

		if( isLock ) {
			return;
		}

		statusLabel			.text							= string.Empty;
		statusTitleLabel	.text							= string.Empty;
		positionLabel		.text							= "-";
		charaSprite			.normalSprite					= "0";
		progressLVBar		.gameObject.SetActive			( false );
	}

	/// <summary>
	/// The button is disabled when grayed and also whenever the icon is locked, so un-graying never
	/// re-enables a locked icon.
	/// </summary>
	public void setGraySprite( bool enable ) {

		Color col = Color.white;

		lockLabel.color		= Color.white;

		if( enable ) {
			lockLabel.color = Color.gray;
			col = Color.gray;
		}

		charaSprite.setBtnColorInChild( col, false );

		if( isLock ) {
			enable = true;
		}

		charaSprite.enabled = !enable;
	}

	public void setLeaderSprite( bool enable ) {

		if( leaderSprite == null ) {
			leaderSprite = gameObject.transform.FindChild( "LeaderSprite" ).GetComponent<UISprite>();
		}
		leaderSprite.gameObject.SetActive( enable );
	}

	/// <summary>
	/// Turning the effect off is ignored while isEffectAllTime is set; turning it on rewinds every
	/// tween and plays it forward, so each call restarts the animation.
	/// </summary>
	public void frameEffectEnable( bool enable, string sname = CHARA_ICON_EFFECT_SNAME ) {
		if( enable == false ) {
			if( isEffectAllTime == true ) {
				return;
			}
		}
		charaSpriteEffect.spriteName = sname;
		charaSpriteEffect.gameObject.SetActive( enable );
		if( enable == true ) {
			for( int cnt = 0; cnt < charaSpriteEffectTweenList.Length; cnt ++ ) {
				charaSpriteEffectTweenList[ cnt ].enabled = false;
				charaSpriteEffectTweenList[ cnt ].tweenFactor = 0;
				charaSpriteEffectTweenList[ cnt ].ResetToBeginning();
				charaSpriteEffectTweenList[ cnt ].PlayForward();
			}
		}
	}

	public GameObject getCharaSpriteEffectObj() {
		return charaSpriteEffect.gameObject;
	}

	public void iconCollideOff() {
		this.GetComponent<BoxCollider>().enabled = false;
		charaSprite.enabled = false;
		this.GetComponent<UIButtonLongTap>().enabled = false;
	}

	/// <summary>
	/// Nothing in this class clears isLock, so a locked icon ignores later changeCharaInfo,
	/// updateView and resetCharaInfo calls.
	/// </summary>
	public void iconLock( int lv ) {
		charaSprite.normalSprite	= TeamOrganizeDef.LOCK_ICON_NAME;
		statusLabel.enabled  = false;
		statusTitleLabel.enabled  = false;
		iconCollideOff();
		isLock = true;
		lockLabel.gameObject.SetActive  ( true );
		lockLabel.text	= "ランク\n" + lv + "\nで解放";
	}

	// 絆バーに値をセットしてフェードインの変わりに値を動かす
	int lvBonds = 0;
	/// <summary>
	/// lvBonds holds the level being animated; it and expData carry state from setBondsBar into
	/// each hideBondsBar call.
	/// </summary>
	UILabel				bondsLvLabel;
	TrainingMgr.trainingExpInfo expData;
	/// <summary>
	/// Passes hideBondsBar by name on this object as the callback of valueUpdateStart, which chains
	/// one animation per level.
	/// </summary>
	public void setBondsBar( TrainingMgr.trainingExpInfo exp ) {

		// 絆バー無しだったら何もしない
		if( exp.newBondsLv == 0 ) {
			return;
		}

		// 帰ってきた瞬間だったら、バーをInitしておく
		// それ以外はLv上がりのメッセがいっぱい来るので、動いているものをその都度再生成してはいけない。
		if( progressBondsBar == null ) {
			progressBondsBar	= gameObject.transform.FindChild ( "ProgressBarBonds" ).GetComponent<ProgressUpdateBar>();
			bondsLvLabel		= progressBondsBar.transform.FindChild( "LvLabel" ).GetComponent<UILabel>();
		}

		progressBondsBar.gameObject.SetActive  ( true );
		progressBondsBar.setValue( (float)exp.wasBondsExp / (float)exp.wasNextBondsExp );

		int start = 0;
		int end   = 0;
		int max   = 0;
		lvBonds	  = exp.wasBondsLv;
		expData = exp;

		if( exp.wasBondsLv != exp.newBondsLv ) {
			// 上がるぜ！
			start	= exp.wasBondsExp;
			end		= exp.wasNextBondsExp;
			max		= exp.wasNextBondsExp;	// 上がっているので、現状の次Lvアップ経験値を100％扱いにする
		} else {
			// レベル同じならば同じように比較する
			start	= exp.wasBondsExp;
			end		= exp.newBondsExp;
			max	  	= exp.newNextBondsExp;
		}

		bondsLvLabel.text		= "絆LV " + lvBonds.ToString();
		progressBondsBar.valueUpdateStart( 0, TrainingDef.PROGRESS_BAR_TIME, start, end, max, 0, "hideBondsBar", gameObject );
	}

	/// <summary>
	/// Each call moves lvBonds up one level. Levels below newBondsLv replay a full 0 to 100 fill,
	/// the new level fills 0 to newBondsExp of newNextBondsExp, and the call after that schedules
	/// bondsBarOff. Example: going from level 2 to level 4 runs level 2 to full, level 3 full,
	/// level 4 partial, then hides. With no level change, the first call already passes newBondsLv
	/// and hides.
	/// </summary>
	public void hideBondsBar() {
		lvBonds++;

		if( lvBonds < expData.newBondsLv ) {
			bondsLvLabel.text = "絆LV " + lvBonds.ToString();
			progressBondsBar.valueUpdateStart( 0, TrainingDef.PROGRESS_BAR_TIME, 0, 100, 100, 0, "hideBondsBar", gameObject );
			return;
		} else if( lvBonds == expData.newBondsLv ) {
			bondsLvLabel.text = "絆LV " + lvBonds.ToString();
			progressBondsBar.valueUpdateStart( 0, TrainingDef.PROGRESS_BAR_TIME, 0, expData.newBondsExp, expData.newNextBondsExp, 0, "hideBondsBar", gameObject );
			return;
		}
		Invoke( "bondsBarOff", TrainingDef.BAR_UPDATE_INTER );
	}

	private void bondsBarOff() {
		progressBondsBar.gameObject.SetActive( false );
	}
}
