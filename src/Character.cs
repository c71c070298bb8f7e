/*
 * Holds one volleyball player's battle state as a Unity component; the nested Status struct
 * carries the six abilities plus level and stamina fields, and charaData.totalStatus is filled
 * either by setCharaData or by setCharaJson from a team-member dictionary. battleInit has to run
 * first: it fetches the rotation and icon components, caches the BattleMgr shared by every
 * instance, and creates the per-action counters. Each action value is base plus buff stats, scaled
 * by a stamina-derived rate, a per-action weight, the cover rate, team tension and a serve-team
 * correction, then optionally by a per-action skill rate. Buffs enter through addBuffStatus:
 * support buffs go into a countdown list that updateBuffSupport ages on each call, and other kinds
 * are kept one per type. updateStamina moves staminaBattle and recomputes staminaNow, which feeds
 * back into every action value, while updateActionCount and getContribution record and score
 * plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクター共通プログラム
/// </summary>
public class Character : MonoBehaviour
{
	/// <summary>
	/// レベル最大値
	/// </summary>
	public const int CHARA_LV_MAX = 99;

	/// <summary>
	/// キャラクターのステータス情報構造体
	/// </summary>
	[System.Serializable]
	public struct Status
	{
		public int	totalBonds;		// 絆の合計

		public int	totalPower;		// (パワー＋ジャンプ＋テクニック＋ブレーン＋スピード＋スタミナMAX)
		public int	lv;				// レベル
		public int	lvMax;			// 最大レベル
		public int	exp;			// 現在の経験値
		public int	expMin;			// 常に0
		public int	expMax;			// 経験値ゲージの最大値

		// キャラクター＋メモリー
		public int	power;			// パワー
		public int	jump;			// ジャンプ
		public int	technique;		// テクニック
		public int	brain;			// ブレーン
		public int	speed;			// スピード
		public int	staminaMax;		// スタミナの最大値
		public int	staminaNow;		// スタミナの現在値

		/// <summary>
		/// After updateStamina this stays clamped between 0 and
		/// BattleDef.STAMINA_DOWN_CALC_DEFAULT, and staminaNow is derived from it as staminaMax *
		/// staminaBattle / DEFAULT.
		/// </summary>
		public float	staminaBattle;	// 試合中のスタミナ減少割合

		// キャラクター＋メモリー （上記の減った差分も含む）
		public int	addPower;		// パワー
		public int	addJump;		// ジャンプ
		public int	addTechnique;	// テクニック
		public int	addBrain;		// ブレーン
		public int	addSpeed;		// スピード
		public int	addStaminaMax;	// スタミナ

		// キャラクター
		public int	initPower;		// パワー
		public int	initJump;		// ジャンプ
		public int	initTechnique;	// テクニック
		public int	initBrain;		// ブレーン
		public int	initSpeed;		// スピード
		public int	initStaminaMax;	// スタミナ

		public int	chartMaxStatus; // チャートの最大ステータス

		public void resetStatus()
		{
			// Only the six ability fields are zeroed; level, stamina-now, totalPower and the
			// add/init groups keep their values.
			this.power		= 0;
			this.jump		= 0;
			this.technique	= 0;
			this.brain		= 0;
			this.speed		= 0;
			this.staminaMax	= 0;
		}

		/**
			このステータスに別のステータスを加算する
			小数点以下切り捨て
		*/
		public void addStatus(Status add, float bonus = 1.0f)
		{
			// Each term is floored separately before adding, so fractions never carry between
			// fields. With add.power 7 and bonus 1.5 this adds 10 (from 10.5), and with a negative
			// add of -5 at bonus 0.5 it adds -3, because Floor rounds down rather than toward
			// zero.
			this.power += (int)Mathf.Floor(add.power * bonus);
			this.jump += (int)Mathf.Floor(add.jump * bonus);
			this.technique += (int)Mathf.Floor(add.technique * bonus);
			this.brain += (int)Mathf.Floor(add.brain * bonus);
			this.speed += (int)Mathf.Floor(add.speed * bonus);
			this.staminaMax += (int)Mathf.Floor(add.staminaMax * bonus);

			// totalPower is refreshed here, so after addStatus it always matches the six summed
			// abilities.
			this.calcTotalPower();
		}

		/// <summary>
		/// totalPower計算
		/// (パワー＋ジャンプ＋テクニック＋ブレーン＋スピード＋スタミナMAX)
		/// </summary>
		public int calcTotalPower()
		{
			this.totalPower = this.power + this.jump + this.technique + this.brain + this.speed + this.staminaMax;
			return this.totalPower;
		}

		/// <summary>
		/// 数値が高いステータスを返す
		/// </summary>
		public int highStatusPoint()
		{
			// Returns the largest of the six abilities; staminaNow is not considered, and ties
			// simply keep the earlier value.
			int	ret = this.power;
			if (ret < this.jump) {
				ret = this.jump;
			}
			if (ret < this.technique) {
				ret = this.technique;
			}
			if (ret < this.brain) {
				ret = this.brain;
			}
			if (ret < this.speed) {
				ret = this.speed;
			}
			if (ret < this.staminaMax) {
				ret = this.staminaMax;
			}

			return ret;
		}
		/// <summary>
		/// アクションのステータス取得
		/// </summary>
		public float getActionStatus(BattleDef.ActionType action)
		{
			// Actions not listed in the switch fall through with 0, with no logging, unlike the
			// Character-level overload.
			float	ret = 0.0f;

			switch(action)
			{
				case BattleDef.ActionType.SERVE:
				case BattleDef.ActionType.PINCH_SERVE:
					ret = this.getServeStatus();
					break;

				case BattleDef.ActionType.RECEIVE:
					ret = this.getReceiveStatus();
					break;

				case BattleDef.ActionType.TOSS:
					ret = this.getTossStatus();
					break;

				case BattleDef.ActionType.SPIKE:
				case BattleDef.ActionType.TWO_ATTACK:
					ret = this.getSpikeStatus();
					break;

				case BattleDef.ActionType.BLOCK:
					ret = this.getBlockStatus();
					break;
			}

			return ret;
		}

		/// <summary>
		/// サーブ
		/// </summary>
		public float getServeStatus()
		{
			// These five sums use only this struct's raw abilities; Character's overloads of the
			// same names add buffs and the rate multipliers on top of them.
			return this.speed + this.jump + this.brain;
		}

		/// <summary>
		/// ブロック
		/// </summary>
		public float getBlockStatus()
		{
			return this.power + this.brain + this.technique;
		}

		/// <summary>
		/// レシーブ
		/// </summary>
		public float getReceiveStatus()
		{
			return this.technique + this.speed + this.brain;
		}

		/// <summary>
		/// トス
		/// </summary>
		public float getTossStatus()
		{
			return this.brain + this.technique + this.speed;
		}

		/// <summary>
		/// スパイク
		/// </summary>
		public float getSpikeStatus()
		{
			return this.power + this.jump + this.speed;
		}
	}

	/// <summary>
	/// 利き手(1=右　2=左)
	/// </summary>
	public enum HandType
	{
		RIGHT = 1,
		LEFT = 2,
	}

	/// <summary>
	/// ステータスID
	/// </summary>
	public enum StatusType
	{
		/// <summary>
		/// MAX evaluates to 6, the number of entries before it.
		/// </summary>
		POW,
		SPD,
		TEC,
		BRN,
		STM,
		JMP,
		MAX
	}

	/// <summary>
	/// バフのタイプ
	/// </summary>
	public enum BuffType
	{
		LEADER_SKILL,	// リーダースキル
		MEMORY_SKILL,	// メモリースキル
		BONDS,			// 絆パス
		SUPPORT,		// サポートバフ
	}

	/// <summary>
	/// サポートバフ構造体
	/// </summary> 
	[System.Serializable]
	public struct SupportBuff
	{
		public Status	buffStatus;
		/// <summary>
		/// Decremented by updateBuffSupport on each call while above 0, and the entry is dropped
		/// once it reaches 0; an entry starting at 0 is dropped on the first call, and a negative
		/// value is never decremented or dropped.
		/// </summary>
		public int		countDown;
		/// <summary>
		/// Set in addBuffStatus to 1 through 6 after the highest stat of the buff: power, speed,
		/// technique, brain, stamina, jump.
		/// </summary>
		public int		buffSprite;
		/// <summary>
		/// Compared against a memory ID in isSupportBuffing.
		/// </summary>
		public int		buffMemoeryID;
	}

	/// <summary>
	/// キャラが行った行動を表す
	/// </summary>
	public struct CharaAction
	{
		public Character		character;		// キャラ
		public BattleDef.ActionType	actionType;		// 行動
	}

	/*************************************************************/
	//	メンバー変数
	/*************************************************************/
	public CharaData		charaData		= new CharaData();			// キャラのデータ

	/** int型のテンション */
	private int				tension;

	public Team				team;										// 行キャラのチーム
	public CharacterRotation	charaRota		= null;					// キャラの回転

	// バフ
	private Dictionary<BuffType, Status>	buffStatusList	= new Dictionary<BuffType, Status>(); // バフのステータス情報
	/// <summary>
	/// Rebuilt as a new list by updateBuffSupport, so references taken earlier go stale after each
	/// update.
	/// </summary>
	private List<SupportBuff>				buffListSupport	= new List<SupportBuff>();		// サポートバフのリスト(Nターンで消える)

	// 技
	public List<Skill>				skillList		= new List<Skill>();						// スキルリスト
	public List<BondsSkill>			skillBondsList	= new List<BondsSkill>();					// 絆スキルリスト

	public TeamOrganizeDef.TeamClass	teamClass		= TeamOrganizeDef.TeamClass.OUT;	// チョコラ、アモラ、アジール

	public CharacterBattleIcon				charaBattleIconScript= null;		// バトルアイコンのスクリプト

	/// <summary>
	/// Filled for SERVE through BLOCK in battleInit and extended lazily by updateActionCount for
	/// any other action.
	/// </summary>
	private	Dictionary<BattleDef.ActionType, ActionCounter>	actionCountList = new Dictionary<BattleDef.ActionType, ActionCounter>();	// プレイ数記録

	/// <summary>
	/// Multiplies every action value; setCoverPowerRate refuses values below 1 once the rally phase
	/// is END.
	/// </summary>
	private	float				coverPowerRate	= 1.0f;	// フォローしたときの能力倍率（パス側なら減衰が抑えられる、セッター側なら全能力減少）

	/// <summary>
	/// Static, so it is fetched once by the first battleInit and then shared by every Character.
	/// </summary>
	private	static	BattleMgr	battleMgr = null;										// バトルマネジャー

	/// <summary>
	/// フィールドの左右で待機するときのポジション
	/// </summary>
	public BattleDef.StandCharaPosType	firstPos;

	public bool isCharaChange = false; // 交代アイコン表示フラグ

	/// <summary>
	/// An action missing here, or mapped to 0 or below, leaves its value unscaled in
	/// getActionStatus.
	/// </summary>
	private Dictionary<BattleDef.ActionType, float>	actionSkillPowerRateList = new Dictionary<BattleDef.ActionType, float>();	// 各行動のパワー割合（技で増減する比率用）

	/*************************************************************/
	//	メンバー関数
	/*************************************************************/
	/// <summary>
	/// 初期化
	/// </summary>
	public void battleInit()
	{
		// 回転スクリプトを持たせる
		this.charaRota = this.GetComponent<CharacterRotation>();

		// バトルアイコン管理スクリプト
		this.charaBattleIconScript = this.GetComponent<CharacterBattleIcon>();

		// BattleMgrを取得
		if (battleMgr == null)
		{
			// getServeTeamPowerUpRate dereferences this, so a character with a team must have gone
			// through battleInit before any action value is read.
			battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;
		}

		// 行動カウント設定
		for(BattleDef.ActionType actionType = BattleDef.ActionType.SERVE; actionType <= BattleDef.ActionType.BLOCK; actionType++)
		{
			// Dictionary.Add throws on a duplicate key, so battleInit can run only once per
			// instance unless the counters are cleared.
			this.actionCountList.Add(actionType, new ActionCounter());
		}
	}

	/// <summary>
	/// ステータス設定
	/// </summary>
	public void setStatus(	int lv,
							int power,		//パワー
							int jump,		//ジャンプ
							int technique,	//テクニック
							int brain,		//ブレーン
							int speed,		//スピード
							int stamina)	//スタミナ
	{
		// lvMax is always forced to CHARA_LV_MAX and staminaNow starts full; totalPower is the
		// same six-field sum calcTotalPower produces.
		this.charaData.totalStatus.lv				= lv;
		this.charaData.totalStatus.lvMax			= CHARA_LV_MAX;
		this.charaData.totalStatus.power			= power;
		this.charaData.totalStatus.jump				= jump;
		this.charaData.totalStatus.technique		= technique;
		this.charaData.totalStatus.brain			= brain;
		this.charaData.totalStatus.speed			= speed;
		this.charaData.totalStatus.staminaMax		= stamina;
		this.charaData.totalStatus.staminaNow		= stamina;
		this.charaData.totalStatus.totalPower		= (power + jump + technique + brain + speed + stamina);
	}

	/// <summary>
	/// キャラクターデータの設定
	/// </summary>
	/// <param name="data">キャラクターデータ</param>
	public void setCharaData(CharaData data)
	{
		// ステータス情報
		this.setStatus(	data.totalStatus.lv,
						data.totalStatus.power,			//パワー
						data.totalStatus.jump,			//ジャンプ
						data.totalStatus.technique,		//テクニック
						data.totalStatus.brain,			//ブレーン
						data.totalStatus.speed,			//スピード
						data.totalStatus.staminaMax);	//スタミナ

		// This struct assignment replaces every totalStatus field with the source's, including lv,
		// lvMax and totalPower, so the next two lines reset the battle stamina to full afterwards.
		this.charaData.totalStatus		= data.totalStatus; // total
		this.charaData.totalStatus.staminaBattle	= BattleDef.STAMINA_DOWN_CALC_DEFAULT;
		// Stamina starts full regardless of the source's staminaNow.
		this.charaData.totalStatus.staminaNow		= data.totalStatus.staminaMax;
		this.charaData.masterCharaId	= data.masterCharaId;
		this.charaData.userCharaId		= data.userCharaId;	
		this.charaData.schoolType		= data.schoolType;
		this.charaData.familyName		= data.familyName;
		this.charaData.firstName		= data.firstName;
		this.charaData.position			= data.position;
		this.charaData.nowStandPos		= data.nowStandPos;
		this.charaData.isCaptain		= data.isCaptain;
		this.charaData.BondDataList		= data.BondDataList;
		this.charaData.firstStatus		= data.firstStatus;
		this.charaData.MemoryIDList		= data.MemoryIDList;
		
		// ゲームオブジェクト名
		this.name = data.userCharaId.ToString();
		// キャラのステータス情報
		this.charaData.familyName		= data.familyName;
		this.charaData.firstName		= data.firstName;
		this.charaData.handType			= data.handType;
		
		//Pos情報の設定
		this.charaData.position			= data.position;
		
		// メモリーID
		foreach (int id in data.MemoryIDList)
		{
			// マスターマネージャーからメモリーデータ取得
			MemoryData	tempMemory	= AppMgr.memoryDataList[id];
			
			// Each memory contributes its skill to skillList, whose addStatus values getBuffStatus
			// sums; calling setCharaData again appends the same skills a second time.
			this.skillList.Add(tempMemory.skillData);
		}
	}

	/// <summary>
	/// Returns the five abilities scaled by the current stamina rate, truncated to int, with
	/// staminaMax carrying staminaNow instead, so percent buffs computed from it scale with
	/// remaining stamina. At rate 0.8 a power of 505 becomes 404.
	/// </summary>
	public Status getStaminaStatus()
	{
		Status	charaStatus = new Status();

		float 	bonus = getStaminaCalcParamRate();

		charaStatus.power = (int)(this.charaData.totalStatus.power * bonus);
		charaStatus.jump = (int)(this.charaData.totalStatus.jump * bonus);
		charaStatus.technique = (int)(this.charaData.totalStatus.technique * bonus);
		charaStatus.brain = (int)(this.charaData.totalStatus.brain * bonus);
		charaStatus.speed = (int)(this.charaData.totalStatus.speed * bonus);
		charaStatus.staminaMax = this.charaData.totalStatus.staminaNow;

		return charaStatus;
	}

	/// <summary>
	/// 行動時パワー割り振り比率設定（0なら割り振り率ゼロ）
	/// </summary>
	public void setActionSkillPowerRate(BattleDef.ActionType action, float rate)
	{
		// A rate of 0 or below leaves the action unscaled, since getActionStatus multiplies only
		// when the stored rate is above 0.
		actionSkillPowerRateList[action] = rate;
	}

	/// <summary>
	/// 行動時パワー割り振り比率リセット（割り振りはそのアクションの総合と同じになる）
	/// </summary>
	public void resetActionSkillPowerRate()
	{
		// With the map empty every action returns its full computed value again.
		actionSkillPowerRateList.Clear();
	}

	/// <summary>
	/// アクションに応じたステータスの取得
	/// </summary>
	/// <param name="action">アクション</param>
	public float getActionStatus(BattleDef.ActionType action, float friendPoint = 1.0f)
	{
		float ret = 0.0f;

		// Both serve kinds share the serve formula, and SPIKE and TWO_ATTACK share the spike
		// formula; any other action is logged and yields 0.
		switch(action)
		{
			case BattleDef.ActionType.SERVE:
			case BattleDef.ActionType.PINCH_SERVE:
				ret = this.getServeStatus(1.0f);
				break;

			case BattleDef.ActionType.RECEIVE:
				ret = this.getReceiveStatus(1.0f);
				break;

			case BattleDef.ActionType.TOSS:
				ret = this.getTossStatus(1.0f);
				break;

			case BattleDef.ActionType.SPIKE:
			case BattleDef.ActionType.TWO_ATTACK:
				ret = this.getSpikeStatus(1.0f);
				break;

			case BattleDef.ActionType.BLOCK:
				ret = this.getBlockStatus(1.0f);
				break;

			default :
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "not action");
				break;
		}

		// アクション振り割り 
		if (this.actionSkillPowerRateList.ContainsKey(action) && this.actionSkillPowerRateList[action] > 0)
		{
			// Example: a spike value of 1000 with a stored rate of 0.5 returns 500.
			ret *= this.actionSkillPowerRateList[action];
		}

		return ret;
	}

	/// <summary>
	/// サーブステータスの取得
	/// </summary>
	public float getServeStatus(float friendPoint = 1.0f)
	{
		float ret = 0.0f;

		// バフのステータスを加算
		Status	buffStatus = this.getBuffStatus();

		// The base value comes from totalStatus and the buff value from getBuffStatus, both
		// through the Status formulas (speed + jump + brain for serve). With a base of 600 and a
		// buff of 60, at full stamina (rate 1.0), friendPoint 1 and cover rate 1, the result is
		// 660 times the serve weight before the team factors.
		ret = (this.charaData.totalStatus.getServeStatus() + buffStatus.getServeStatus()) * this.getStaminaCalcParamRate() * friendPoint * BattleDef.ACTION_WEIGHT_RATE_SERVE * coverPowerRate;
		// Without a team the tension factors are skipped; with one, getServeTeamPowerUpRate also
		// reads battleMgr and RallyAction.phase.
		if (this.team != null)
		{
			ret *= this.team.getTensionCalcParamRate();
			ret *= this.getServeTeamPowerUpRate();
		}

		return ret;
	}

	/// <summary>
	/// ブロックステータスの取得
	/// </summary>
	public float getBlockStatus(float friendPoint = 1.0f)
	{
		float ret = 0.0f;

		// バフのステータスを加算
		Status	buffStatus = this.getBuffStatus();

		// Block uses power + brain + technique, and like every action it also takes the serve-team
		// correction below.
		ret = (this.charaData.totalStatus.getBlockStatus() + buffStatus.getBlockStatus()) * this.getStaminaCalcParamRate() * friendPoint * BattleDef.ACTION_WEIGHT_RATE_BLOCK * coverPowerRate;
		if (this.team != null)
		{
			ret *= this.team.getTensionCalcParamRate();
			ret *= this.getServeTeamPowerUpRate();
		}

		return ret;
	}

	/// <summary>
	/// レシーブステータスの取得
	/// </summary>
	public float getReceiveStatus(float friendPoint = 1.0f)
	{
		float ret = 0.0f;

		// バフのステータスを加算
		Status	buffStatus = this.getBuffStatus();

		// Receive uses technique + speed + brain.
		ret = (this.charaData.totalStatus.getReceiveStatus() + buffStatus.getReceiveStatus()) * this.getStaminaCalcParamRate() * friendPoint * BattleDef.ACTION_WEIGHT_RATE_RECEIVE * coverPowerRate;
		if (this.team != null)
		{
			ret *= this.team.getTensionCalcParamRate();
			ret *= this.getServeTeamPowerUpRate();//（レシーブもサーブの影響をうける）
		}

		return ret;
	}

	/// <summary>
	/// トスステータスの取得
	/// </summary>
	public float getTossStatus(float friendPoint = 1.0f)
	{
		float ret = 0.0f;

		// バフのステータスを加算
		Status	buffStatus = this.getBuffStatus();

		// Toss uses the same three stats as receive, brain + technique + speed, and differs only
		// in its weight constant.
		ret = (this.charaData.totalStatus.getTossStatus() + buffStatus.getTossStatus()) * this.getStaminaCalcParamRate() * friendPoint * BattleDef.ACTION_WEIGHT_RATE_TOSS * coverPowerRate;
		if (this.team != null)
		{
			ret *= this.team.getTensionCalcParamRate();
			ret *= this.getServeTeamPowerUpRate();
		}

		return ret;
	}

	/// <summary>
	/// スパイクステータスの取得
	/// </summary>
	public float getSpikeStatus(float friendPoint = 1.0f)
	{
		float ret = 0.0f;

		// バフのステータスを加算
		Status	buffStatus = this.getBuffStatus();

		// Spike uses power + jump + speed.
		ret = (this.charaData.totalStatus.getSpikeStatus() + buffStatus.getSpikeStatus()) * this.getStaminaCalcParamRate() * friendPoint * BattleDef.ACTION_WEIGHT_RATE_SPIKE * coverPowerRate;
		if (this.team != null)
		{
			ret *= this.team.getTensionCalcParamRate();
			ret *= this.getServeTeamPowerUpRate();
		}

		return ret;
	}

	/// <summary>
	/// サーブチームの補正を取得（リードしているチームの戦意が低下していればサーブパワーがアップ）
	/// </summary>
	private float getServeTeamPowerUpRate()
	{
		// Applied to all five action values, not only serves. It returns 1.0 during the END phase
		// or while this team's tension is at or above the default.
		float ret = 1.0f;

		// 効果自体は使われるが演出は（試合終了後、中断中など
		if (RallyAction.phase != RallyAction.RallyPhase.END)
		{
			// Tension is read through battleMgr for this team's type, not from this.team directly.
			float	ourTension		= battleMgr.getTeam(this.team.type).getTension();

			// 自分のチーム（ボールを持ってないほうのチーム）の戦意が規定値以下なら
			if (ourTension < BattleDef.TEAM_TENSION_NUM_DEFAULT)
			{
				// リードしているチームは戦意が基本値からどれくらい離れているか（一戦意差で1.0倍　十戦意差で最大補正値倍）
				float	leadTeamTension = battleMgr.getTeam(BattleMgr.ballPosTeamChange(this.team.type)).getTension() - BattleDef.TEAM_TENSION_NUM_DEFAULT;
				// Converts the other team's tension to a fraction above the default: at exactly
				// the default this is 0, so ret becomes TENSION_REST_PARAM_MAX alone, and higher
				// opposing tension raises it by that fraction times (TENSION_SERVE_UPPER_MAX - 1).
				// Below the threshold, how low this team's tension is does not change the result.
				leadTeamTension	/= BattleDef.TEAM_TENSION_NUM_DEFAULT;
		
				// 自分のチームの戦意が0に近いほどに補正値に近づける
				ret	= BattleDef.TENSION_REST_PARAM_MAX * (1.0f + leadTeamTension * (BattleDef.TENSION_SERVE_UPPER_MAX-1.0f));
			}
		}

		return ret;
	}

	// テンション取得
	public int getTension() { return this.tension; }

	/**
	 *	バフの総和を設定
	 */
	public Status getBuffStatus()
	{
		// Sums the addStatus of every skill in skillList as stored, plus every active support
		// buff; entries in buffStatusList are not included. With no skills and no buffs every
		// field stays 0.
		Status	charaStatus = new Status();

		// キャラ・メモリースキルの力
		if(this.skillList.Count > 0)
		{
			// Status
			foreach (Skill skill in this.skillList)
			{
				charaStatus.power += skill.addStatus.power;
				charaStatus.speed += skill.addStatus.speed;
				charaStatus.staminaMax += skill.addStatus.staminaMax;
				charaStatus.technique += skill.addStatus.technique;
				charaStatus.jump += skill.addStatus.jump;
				charaStatus.brain += skill.addStatus.brain;
			}
		}

		// バフチェック
		SupportBuff		buffSupport;
		for (int i = 0; i < this.buffListSupport.Count; ++i)
		{
			buffSupport = this.buffListSupport[i];

			charaStatus.power += buffSupport.buffStatus.power;
			charaStatus.speed += buffSupport.buffStatus.speed;
			charaStatus.staminaMax += buffSupport.buffStatus.staminaMax;
			charaStatus.technique += buffSupport.buffStatus.technique;
			charaStatus.jump += buffSupport.buffStatus.jump;
			charaStatus.brain += buffSupport.buffStatus.brain;
		}

		return charaStatus;
	}

	/// <summary>
	/// サポートバフだけの総和を設定
	/// </summary>
	public Status getSupportBuffStatus()
	{
		// Same support-buff sum as getBuffStatus but without the skill list, so it reports only
		// the timed buffs.
		Status	charaStatus = new Status();
		{
			// バフチェック
			SupportBuff		buffSupport;
			for (int i = 0; i < this.buffListSupport.Count; ++i)
			{
				buffSupport = this.buffListSupport[i];

				charaStatus.power += buffSupport.buffStatus.power;
				charaStatus.speed += buffSupport.buffStatus.speed;
				charaStatus.staminaMax += buffSupport.buffStatus.staminaMax;
				charaStatus.technique += buffSupport.buffStatus.technique;
				charaStatus.jump += buffSupport.buffStatus.jump;
				charaStatus.brain += buffSupport.buffStatus.brain;
			}
		}

		return charaStatus;
	}

	/// <summary>
	/// サポートバフ消す動き
	/// </summary>
	public void updateBuffSupport()
	{
		// Example with countDown 3: the first call keeps it at 2, the second keeps it at 1, and
		// the third reaches 0 and drops it.
		List<SupportBuff>	tempBuffList = new List<SupportBuff>();

		foreach(SupportBuff skill in this.buffListSupport)
		{
			// SupportBuff is a struct, so the copy is edited and re-added rather than the list
			// entry changed in place.
			SupportBuff	temp = skill;
			if (skill.countDown > 0)
			{
				temp.countDown -= 1;
			}

			if(temp.countDown == 0)
			{
				// Ｎターン経った場合スキップ
				continue;
			}
			tempBuffList.Add(temp);
		}

		this.buffListSupport = tempBuffList;
		// The icon script must be set, normally by battleInit, before this is called.
		this.charaBattleIconScript.updateBuffSupportIcon(tempBuffList);
	}
	
	/// <summary>
	/// スキルリセット
	/// </summary>
	public void resetBuffSupport()
	{
		this.buffListSupport.Clear();
		// The icons are refreshed right after clearing so no expired buff stays on screen.
		this.updateBuffIcon();
	}

	/*
	 *	スキル追加時用
	 */
	public Status addBuffStatus(BuffType type, Skill buff)
	{
		Status	buffStatus = new Status();
		// Percent buffs are computed from the stamina-scaled stats, so the same skill yields less
		// on a tired character.
		buffStatus = calcBuffStatus(this.getStaminaStatus(), buff);

		bool isBonds = false;
		if (type == BuffType.BONDS)
		{
			isBonds = true;
		}

		// Every buff applies its careStamina first, including support buffs that are later skipped
		// for SP position.
		this.updateStamina(buff.careStamina, buff.isPercent, isBonds);

		// A non-zero stamina change outside bonds turns the buff icon on even when the stat buff
		// itself is zero.
		if (buff.careStamina != 0 && type != Character.BuffType.BONDS)
		{
			this.charaBattleIconScript.buffEnable = true;
		}

		if (type != BuffType.SUPPORT)
		{
			// サポート以外
			if (this.buffStatusList.ContainsKey(type))
			{
				// Non-support buffs are kept one per type: a new leader, memory or bonds buff
				// replaces the previous one of that type.
				this.buffStatusList.Remove(type);
			}
			this.buffStatusList.Add(type, buffStatus);

			if (type != BuffType.BONDS)
			{
				this.charaBattleIconScript.buffEnable = true;
			}
		}
		else if (buff.skillType == Skill.SkillType.BUFF)
		{
			// サポート
			if (this.charaData.position == BattleDef.CharaPos.SP)
			{
				// For an SP-position character a support buff is computed and returned but never
				// stored, so it has no lasting effect; the stamina change above has already
				// happened.
				return buffStatus;
			}

			SupportBuff buffSupport = new SupportBuff();
			buffSupport.buffStatus = buffStatus;
			buffSupport.countDown = buff.countDown;
			// ステータス比較用
			int num								= buffSupport.buffStatus.power;
			// パワー
			buffSupport.buffSprite  = 1;
			
			// Each later stat must be strictly greater to win, so ties keep the earlier one. With
			// power 50, speed 50 and jump 60 the sprite is 6 (jump); with only power and speed at
			// 50 it stays 1.
			if(buffSupport.buffStatus.speed > num)
			{
				// スピード
				buffSupport.buffSprite			= 2;
				num	  							= buffSupport.buffStatus.speed;
			}

			if(buffSupport.buffStatus.technique > num)
			{
				// テクニック
				buffSupport.buffSprite			= 3;
				num	  							= buffSupport.buffStatus.technique;
			}

			if(buffSupport.buffStatus.brain > num)
			{
				// ブレーン
				buffSupport.buffSprite			= 4;
				num	  							= buffSupport.buffStatus.brain;
			}

			if(buffSupport.buffStatus.staminaMax > num)
			{
				// スタミナ
				buffSupport.buffSprite			= 5;
				num	  							= buffSupport.buffStatus.staminaMax;
			}

			if(buffSupport.buffStatus.jump > num)
			{
				// ジャンプ
				buffSupport.buffSprite			= 6;
				num	  							= buffSupport.buffStatus.jump;
			}

			// 技解除の処理する場合に使う
			buffSupport.buffMemoeryID =  buff.memoryID;

			// A support skill whose skillType is not BUFF reaches none of this branch and is
			// neither stored nor given an icon.
			this.buffListSupport.Add(buffSupport);

			if (type != BuffType.BONDS)
			{
				this.charaBattleIconScript.buffEnable = true;
			}
		}

		return buffStatus;
	}

	/// <summary>
	/// バフをかけた後のステータスを計算
	/// </summary>
	public static Status calcBuffStatus(Status charaStatus, Skill skill)
	{
		// Percent stats are cast to int, which truncates toward zero: a power of 333 at 10 percent
		// gives 33 (from 33.3). The memory bonus is then added as a flat amount in both modes.
		Status	buffStatus = new Status();
		{
			// パーセント
			if(skill.isPercent)
			{
				// %で上がるステータスの場合
				buffStatus.power		= (int)(charaStatus.power * (skill.addStatus.power / 100.0f));
				buffStatus.jump			= (int)(charaStatus.jump * (skill.addStatus.jump / 100.0f));
				buffStatus.technique	= (int)(charaStatus.technique * (skill.addStatus.technique / 100.0f));
				buffStatus.brain		= (int)(charaStatus.brain * (skill.addStatus.brain / 100.0f));
				buffStatus.speed		= (int)(charaStatus.speed * (skill.addStatus.speed / 100.0f));
				buffStatus.staminaMax	= (int)(charaStatus.staminaMax * (skill.addStatus.staminaMax / 100.0f));
			}
			else
			{
				// +1000
				buffStatus.power		= skill.addStatus.power;
				buffStatus.jump			= skill.addStatus.jump;
				buffStatus.technique	= skill.addStatus.technique;
				buffStatus.brain		= skill.addStatus.brain;
				buffStatus.speed		= skill.addStatus.speed;
				buffStatus.staminaMax	= skill.addStatus.staminaMax;
			}
		
			// 装備しているメモリーによるステータス上昇分を加える
			buffStatus.power		+= skill.buffMemoryStatus.power;
			buffStatus.jump			+= skill.buffMemoryStatus.jump;
			buffStatus.technique	+= skill.buffMemoryStatus.technique;
			buffStatus.brain		+= skill.buffMemoryStatus.brain;
			buffStatus.speed		+= skill.buffMemoryStatus.speed;
			buffStatus.staminaMax	+= skill.buffMemoryStatus.staminaMax;
			
			// Logging only; the result does not depend on these lines.
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "chara_power =>  pow = " + charaStatus.power + " jmp = " + charaStatus.jump + " tec = " + charaStatus.technique + " brn = " + charaStatus.brain + " spd = " + charaStatus.speed);
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "buff_power =>  pow = " + buffStatus.power + " jmp = " + buffStatus.jump + " tec = " + buffStatus.technique + " brn = " + buffStatus.brain + " spd = " + buffStatus.speed);
		}

		return buffStatus;
	}

	/// <summary>
	/// バフ解除
	/// </summary>
	public void removeBuffStatus(BuffType type)
	{
		Status buffStatus = new Status();
		// Removing a type that was never added is a no-op; the out value is not used.
		if(this.buffStatusList.TryGetValue(type, out buffStatus))
		{
			this.buffStatusList.Remove(type);
		}
	}

	/// <summary>
	/// エフェクトのカラー設定
	/// </summary>
	public void setSpriteTeamType(BattleDef.TeamType teamType)
	{
		// Guards characters that have no icon component.
		if(this.charaBattleIconScript == null)
		{
			return;
		}

		this.charaBattleIconScript.setSpriteTeamType(teamType);
	}

	public float getTechniqueDiff(Character chara)
	{
		// Positive when this character's technique is higher; buffs and stamina are not taken into
		// account.
		float diff = this.charaData.totalStatus.technique - chara.charaData.totalStatus.technique;
		return diff;
	}

	/// <summary>
	/// スタミナ減少処理
	/// </summary>
	public void updateStamina(int stamina, bool isPercent = false, bool isBonds = false)
	{
		// Characters whose userCharaId is 0 or below keep their stamina unchanged and get no
		// slider update.
		if (this.charaData.userCharaId <= 0)
		{
			return;
		}

		int	nowStamina = this.charaData.totalStatus.staminaNow;
		if (stamina < 0)
		{
			// 減らす場合
			if (isPercent)
			{
				// A percent change moves staminaBattle by that share of the full scale: -10 lowers
				// it by a tenth of STAMINA_DOWN_CALC_DEFAULT.
				this.charaData.totalStatus.staminaBattle += BattleDef.STAMINA_DOWN_CALC_DEFAULT * (stamina / 100.0f);
			}
			else
			{
				stamina		= -stamina;

				// Flat losses are softened by a factor that grows with staminaMax above
				// STAMINA_DOWN_CALC_OFFSET; at or below the offset the base is 0, so the factor is
				// 0 and the full loss applies.
				float	calcDownStamina	= Mathf.Pow((float)Mathf.Max(0, (this.charaData.totalStatus.staminaMax - BattleDef.STAMINA_DOWN_CALC_OFFSET)), (1.0f / BattleDef.STAMINA_DOWN_CALC_RATE));

				// 上手くやらないとDotNetで違う制度で計算してC#側と結果が違う可能性がある
				string	str	= calcDownStamina.ToString();

				// Keeps one digit after the decimal point by cutting the string, which truncates
				// rather than rounds: 25.37 becomes 25.3.
				int	index	= str.IndexOf(".");
				if (index != -1)
				{
					// 計算誤差が出るのでつける
					str	= str.Remove(index+2, str.Length-index-2);
				}

				calcDownStamina	= float.Parse(str);

				// Continuing the example, 25.3 gives 0.253, capped at STAMINA_DOWN_CALC_RATE_MAX.
				calcDownStamina	= calcDownStamina / 100.0f;
				calcDownStamina	= Mathf.Min(calcDownStamina, BattleDef.STAMINA_DOWN_CALC_RATE_MAX);

				// 大きくするために引く
				this.charaData.totalStatus.staminaBattle -= (stamina - (stamina * calcDownStamina));

			}
		}
		else
		{
			// 増やす場合 減衰無し
			if (isPercent)
			{
				this.charaData.totalStatus.staminaBattle += BattleDef.STAMINA_DOWN_CALC_DEFAULT * (stamina / 100.0f);
			}
			else
			{
				// Flat gains are added to staminaBattle directly, without the softening applied to
				// losses.
				this.charaData.totalStatus.staminaBattle += stamina;
			}
		}

		// キャラの体力を計算
		this.charaData.totalStatus.staminaBattle	= Mathf.Max(Mathf.Min(this.charaData.totalStatus.staminaBattle, BattleDef.STAMINA_DOWN_CALC_DEFAULT), 0.0f);
		// Example: staminaMax 500 with staminaBattle at half of DEFAULT gives staminaNow 250,
		// truncated toward zero.
		this.charaData.totalStatus.staminaNow		= (int)(this.charaData.totalStatus.staminaMax * (this.charaData.totalStatus.staminaBattle / BattleDef.STAMINA_DOWN_CALC_DEFAULT));

		// The buff icon flag is raised only when stamina actually went up and the change did not
		// come from bonds.
		if (nowStamina < this.charaData.totalStatus.staminaNow)
		{
			if (isBonds == false)
			{
				// ステータスが上がったときにアイコン出すフラグ
				this.charaBattleIconScript.buffEnable = true;
			}
		}

		if (this.charaBattleIconScript)
		{
			// SP管理UI
			this.charaBattleIconScript.updateStaminaSlider(	this.charaData.totalStatus.staminaNow, this.charaData.totalStatus.staminaMax, false, 0.0f);
		}
	}

	/// <summary>
	/// スタミナ減少に適用される割合取得（プレイご減少するので予めステータスに代入する際は、適用させておかないと)
	/// </summary>
	public float getStaminaCalcParamRate()
	{
		// The returned multiplier stays at 1.0 while the stamina ratio is above
		// STAMINA_REST_PARAM_START_RATE.
		float stamina = this.getStaminaRate();

		float	ret = 1.0f;
		if (stamina <= BattleDef.STAMINA_REST_PARAM_START_RATE)
		{
			// differenceRate is RATE_MIN minus RATE_MAX, so the formulas below move between those
			// two constants as the ratio changes.
			float differenceRate = BattleDef.STAMINA_REST_PARAM_RATE_MIN - BattleDef.STAMINA_REST_PARAM_RATE_MAX;

			// Middle band, ratio between CHANGE_RATE and START_RATE: the value starts halfway
			// along the difference and moves the other half in proportion to the ratio.
			ret = BattleDef.STAMINA_REST_PARAM_RATE_MAX   + (differenceRate / 2.0f)           + ((differenceRate / 2.0f) * stamina);

			if (stamina <= BattleDef.STAMINA_REST_PARAM_CHANGE_RATE)
			{
				// Low band, ratio at or below CHANGE_RATE: at a ratio of 0 the value is exactly
				// STAMINA_REST_PARAM_RATE_MAX.
				ret = BattleDef.STAMINA_REST_PARAM_RATE_MAX + ((differenceRate / 2.0f) * stamina);
			}
		}

		// Whatever the band, the result is never below STAMINA_REST_PARAM_RATE_MAX.
		ret = Mathf.Max(ret, BattleDef.STAMINA_REST_PARAM_RATE_MAX);	// 下限を設定

		return ret;
	}

	/// <summary>
	/// スタミナ減少に適用される割合取得（プレイご減少するので予めステータスに代入する際は、適用させておかないと)
	/// </summary>
	public float getStaminaRate()
	{
		// Float division: 300 of 400 gives 0.75. When staminaMax is 0 the result is NaN or
		// infinity, and a NaN fails the comparison in getStaminaCalcParamRate, so that rate stays
		// 1.0.
		float	ret = (float)this.charaData.totalStatus.staminaNow / (float)this.charaData.totalStatus.staminaMax;
		return ret;
	}

	/// <summary>
	/// 現在のフィールド配置(ポジション)の解析(前衛後衛リベロ)
	/// </summary>
	/// <param name="standPos">現在の配置ポジション</param>
	public static BattleDef.CharaPosType getStandPosType(BattleDef.StandCharaPosType standPos)
	{
		BattleDef.CharaPosType nowPosType = BattleDef.CharaPosType.FORWARD;

		// Positions 2 to 4 map to front row, 1, 5 and 6 to back row, and libero, support and bench
		// slots to their own types.
		switch(standPos)
		{
		case BattleDef.StandCharaPosType.POSITION2:	// コート位置ポジション２番
		case BattleDef.StandCharaPosType.POSITION3:	// コート位置ポジション３番
		case BattleDef.StandCharaPosType.POSITION4:	// コート位置ポジション４番
			nowPosType = BattleDef.CharaPosType.FORWARD;//キャラの現在ポジションをセットする(前衛)
			break;
		case BattleDef.StandCharaPosType.POSITION1:	// コート位置ポジション１番
		case BattleDef.StandCharaPosType.POSITION5:	// コート位置ポジション５番
		case BattleDef.StandCharaPosType.POSITION6:	// コート位置ポジション６番
			nowPosType = BattleDef.CharaPosType.BACKWARD;//キャラの現在ポジションをセットする(後衛)
			break;
		case BattleDef.StandCharaPosType.LIBERO:	// コート位置ポジションリベロ
			nowPosType = BattleDef.CharaPosType.LIBERO;//キャラの現在ポジションをセットする(リベロ)
			break;
		case BattleDef.StandCharaPosType.SUPPORT1:	// コート位置ポジション交代枠エリア１番
		case BattleDef.StandCharaPosType.SUPPORT2:	// コート位置ポジション交代枠エリア２番
		case BattleDef.StandCharaPosType.SUPPORT3:	// コート位置ポジション交代枠エリア３番
			nowPosType = BattleDef.CharaPosType.SUPPORT;//キャラの現在ポジションをセットする(交代枠)
			break;
		case BattleDef.StandCharaPosType.BENCH1:	// コート位置ポジションベンチエリア１番
		case BattleDef.StandCharaPosType.BENCH2:	// コート位置ポジションベンチエリア２番
		case BattleDef.StandCharaPosType.BENCH3:	// コート位置ポジションベンチエリア３番
			nowPosType = BattleDef.CharaPosType.BENCH;//キャラの現在ポジションをセットする(ベンチ)
			break;
		// An unknown value is logged and still returns FORWARD.
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[getPositionType] unknown nowStandPos=" + standPos);
			break;
		}
		return nowPosType;
	}

	/// <summary>
	/// 現在のフィールド配置(ポジション)の解析)
	/// </summary>
	/// <param name="standPos">現在の配置ポジション</param>
	public static DeckBonusData.PosJudgeType getPosJudgeType(BattleDef.StandCharaPosType standPos)
	{
		// Libero counts as court here, unlike getStandPosType, which gives it its own type.
		DeckBonusData.PosJudgeType nowPosType = DeckBonusData.PosJudgeType.COURT;

		switch(standPos)
		{
		case BattleDef.StandCharaPosType.POSITION1:	// コート位置ポジション１番
		case BattleDef.StandCharaPosType.POSITION2:	// コート位置ポジション２番
		case BattleDef.StandCharaPosType.POSITION3:	// コート位置ポジション３番
		case BattleDef.StandCharaPosType.POSITION4:	// コート位置ポジション４番
		case BattleDef.StandCharaPosType.POSITION5:	// コート位置ポジション５番
		case BattleDef.StandCharaPosType.POSITION6:	// コート位置ポジション６番
		case BattleDef.StandCharaPosType.LIBERO:	// コート位置ポジションリベロ
			nowPosType = DeckBonusData.PosJudgeType.COURT;//キャラの現在ポジションをセットする(コート)
			break;
		case BattleDef.StandCharaPosType.BENCH1:	// コート位置ポジションベンチエリア１番
		case BattleDef.StandCharaPosType.BENCH2:	// コート位置ポジションベンチエリア２番
		case BattleDef.StandCharaPosType.BENCH3:	// コート位置ポジションベンチエリア３番
			nowPosType = DeckBonusData.PosJudgeType.BENCH;//キャラの現在ポジションをセットする(ベンチ)
			break;
		case BattleDef.StandCharaPosType.SUPPORT1:	// コート位置ポジション交代枠エリア１番
		case BattleDef.StandCharaPosType.SUPPORT2:	// コート位置ポジション交代枠エリア２番
		case BattleDef.StandCharaPosType.SUPPORT3:	// コート位置ポジション交代枠エリア３番
			nowPosType = DeckBonusData.PosJudgeType.SUPPORT;//キャラの現在ポジションをセットする(交代枠)
			break;
		// An unknown value is logged and still returns COURT.
		default:
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[getPositionType] unknown nowStandPos=" + standPos);
			break;
		}
		return nowPosType;
	}
	///<summary>
	/// チームメンバーのjsonデータをCharacterに格納
	///</summary>
	public void setCharaJson(System.Collections.IDictionary jsonTeamMember)
	{
		// 初期化
		this.charaData.schoolType    = System.Convert.ToInt32(jsonTeamMember["school_type"]);

		// userCharaId falls back to the master ID and is overwritten only when user_chara_id is
		// non-null.
		this.charaData.userCharaId	 = System.Convert.ToInt32(jsonTeamMember["master_chara_id"]);
		this.charaData.masterCharaId = System.Convert.ToInt32(jsonTeamMember["master_chara_id"]);

		// A present but null entry keeps the master-ID fallback.
		if (jsonTeamMember["user_chara_id"] != null)
		{
			this.charaData.userCharaId	 = System.Convert.ToInt32(jsonTeamMember["user_chara_id"]);
		}

		// ゲームオブジェクト名
		this.name       = (string)jsonTeamMember["name"];
		
		// キャラのステータス情報
		this.charaData.familyName = (string)jsonTeamMember["family_name"];
		this.charaData.firstName  = (string)jsonTeamMember["first_name"];

		//Pos情報の設定
		this.charaData.position = (BattleDef.CharaPos)System.Convert.ToInt32(jsonTeamMember["position"]);

		// 絆値のセットアップ
		if (jsonTeamMember["bonds_list"] != null)
		{
			foreach (System.Collections.IDictionary bondDict in (System.Collections.IList)jsonTeamMember["bonds_list"])
			{
				BondData bond = new BondData();
				bond.charaId = this.charaData.userCharaId;
				bond.setJsonData(bondDict);

				// Bonds are keyed by partnerId, and each bond's charaId is the userCharaId
				// resolved above.
				this.charaData.BondDataList.Add(bond.partnerId, bond);
			}
		}

		// メモリーID
		if(jsonTeamMember["memory_list"] != null)
		{
			foreach (System.Collections.IDictionary memoryDict in (System.Collections.IList)jsonTeamMember["memory_list"])
			{
				MemoryData memory = new MemoryData();
				memory.setJsonData(memoryDict);
				// Memories from the JSON go into enemyMemoryDataList and are not turned into
				// skillList entries, so getBuffStatus sees no skills for a character set up only
				// through this path.
				this.charaData.enemyMemoryDataList.Add(memory);
			}
		}

		// 試合中のステータス処理部分
		// キャラクターステータス
		this.charaData.statusCharacter.power		= System.Convert.ToInt32(jsonTeamMember["pow"]); 
		// Convert.ToInt32 maps a null value to 0, so a null stat entry becomes 0.
		this.charaData.statusCharacter.jump			= System.Convert.ToInt32(jsonTeamMember["jmp"]); 
		this.charaData.statusCharacter.technique	= System.Convert.ToInt32(jsonTeamMember["tec"]); 
		this.charaData.statusCharacter.brain		= System.Convert.ToInt32(jsonTeamMember["brn"]); 
		this.charaData.statusCharacter.speed		= System.Convert.ToInt32(jsonTeamMember["spd"]); 
		this.charaData.statusCharacter.staminaMax	= System.Convert.ToInt32(jsonTeamMember["stm"]);
		this.charaData.statusCharacter.staminaNow	= this.charaData.statusCharacter.staminaMax;

		this.charaData.statusMemory.power			= System.Convert.ToInt32(jsonTeamMember["memory_add_pow"]); 
		this.charaData.statusMemory.jump			= System.Convert.ToInt32(jsonTeamMember["memory_add_jmp"]); 
		this.charaData.statusMemory.technique		= System.Convert.ToInt32(jsonTeamMember["memory_add_tec"]); 
		this.charaData.statusMemory.brain			= System.Convert.ToInt32(jsonTeamMember["memory_add_brn"]); 
		this.charaData.statusMemory.speed			= System.Convert.ToInt32(jsonTeamMember["memory_add_spd"]); 
		this.charaData.statusMemory.staminaMax		= System.Convert.ToInt32(jsonTeamMember["memory_add_stm"]);	
		this.charaData.statusMemory.staminaNow		= this.charaData.statusMemory.staminaMax;

		// 能力値 ↓(キャラクター＋メモリー）
		this.charaData.totalStatus.power			= this.charaData.statusCharacter.power      + this.charaData.statusMemory.power;
		// Each total is the character stat plus the memory stat: 300 pow and 40 memory_add_pow
		// give a total power of 340.
		this.charaData.totalStatus.jump				= this.charaData.statusCharacter.jump       + this.charaData.statusMemory.jump;
		this.charaData.totalStatus.technique		= this.charaData.statusCharacter.technique  + this.charaData.statusMemory.technique;
		this.charaData.totalStatus.brain			= this.charaData.statusCharacter.brain      + this.charaData.statusMemory.brain;
		this.charaData.totalStatus.speed			= this.charaData.statusCharacter.speed      + this.charaData.statusMemory.speed;
		this.charaData.totalStatus.staminaMax		= this.charaData.statusCharacter.staminaMax + this.charaData.statusMemory.staminaMax;
		// Stamina starts full and staminaBattle at its full-scale value, matching the start state
		// that setCharaData produces.
		this.charaData.totalStatus.staminaNow		= this.charaData.totalStatus.staminaMax;
		// ここが現在値、バトル開始時の体力量
		this.charaData.totalStatus.staminaBattle	= BattleDef.STAMINA_DOWN_CALC_DEFAULT;

		// トータルパワー
		this.charaData.totalStatus.totalPower		= this.charaData.totalStatus.power + this.charaData.totalStatus.jump + this.charaData.totalStatus.technique + this.charaData.totalStatus.brain + this.charaData.totalStatus.speed + this.charaData.totalStatus.staminaMax;
	}

	/// <summary>
	/// プレイをした際の記録
	/// </summary>
	public void updateActionCount(BattleDef.SetType setType, BattleDef.ActionType action, bool isSuccess)
	{
		// Counters are created on first use, so actions outside SERVE..BLOCK can be recorded as
		// well.
		if (this.actionCountList.ContainsKey(action) == false)
		{
			this.actionCountList.Add(action, new ActionCounter());
		}

		this.actionCountList[action].updateActionCount(setType, isSuccess);
	}

	/// <summary>
	/// プレイしたリストを渡す
	/// </summary>
	public Dictionary<BattleDef.ActionType, ActionCounter> getActionCountList()
	{
		// Returns the live dictionary, not a copy, so changes made by the caller affect this
		// character's records.
		return this.actionCountList;
	}

	/// <summary>
	/// ある点数を計算する
	/// </summary>
	public float getContribution(int[] countList, BattleDef.SetType setType)
	{
		float	ret = 0.0f;

		// countList must have an entry for every action value from 1 up to BLOCK; value 0 is never
		// scored.
		for(int i = 1; i <= (int)BattleDef.ActionType.BLOCK; ++i)
		{
			// Actions the team never performed in the set are skipped, which also avoids dividing
			// by zero.
			if (countList[i] == 0)
			{
				continue;
			}

			if (this.actionCountList.ContainsKey((BattleDef.ActionType)i) == false)
			{
				continue;
			}

			ActionCounter	actionCounter = this.actionCountList[(BattleDef.ActionType)i];

			// Per action the two factors reduce to this character's successes divided by the team
			// total: 6 successes out of 8 tries against a team total of 20 adds 0.75 * 0.4 = 0.3.
			if (actionCounter.getTotalCount(setType) == 0)
			{
				// 回数が0回の場合スキップ
				continue;
			}

			// 成功率 * チーム全体の回数に対する自分の回数の割合
			ret += ((float)actionCounter.getSuccessCount(setType) / actionCounter.getTotalCount(setType)) * ((float)actionCounter.getTotalCount(setType) / (float)countList[i]);
		}

		return ret;
	}

	/// <summary>
	/// Ignores both inputs and returns -1, 0 or 1 at random, because Random.Range with ints
	/// excludes its upper bound.
	/// </summary>
	public static int CompareCharaShuffle(int x, int y)
	{
		return UnityEngine.Random.Range(-1, 2);
	}

	/// <summary>
	/// バフのアイコンのみ再表示（アニメーションの都合でRemoveBuffStatusでアイコン再設定出来ないため
	/// </summary>
	public void updateBuffIcon()
	{
		// オンコート中ならアイコン再設定
		this.charaBattleIconScript.updateBuffSupportIcon(this.buffListSupport);
	}

	/// <summary>
	/// 対象キャラはサポート技をかけられているか
	/// </summary>
	/// <returns><c>true</c>, if support buffing was ised, <c>false</c> otherwise.</returns>
	/// <param name="masterMemoryID">Master memory I.</param>
	public bool isSupportBuffing(int masterMemoryID)
	{
		// Returns true on the first support buff whose memory ID matches; an empty list gives
		// false.
		bool ret = false;
		foreach(SupportBuff sb in this.buffListSupport)
		{
			// With masterCharaId 0 every entry is skipped, so the result is always false for such
			// a character.
			if(this.charaData.masterCharaId == 0)
			{
				// 対象キャラがレンズマンの場合スキップ
				continue;
			}

			if(sb.buffMemoeryID == masterMemoryID)
			{
				// 対象キャラは引数で受け取ったメモリースキルの補正を受けている
				ret = true;

				// ループから抜ける
				break;
			}
		}

		return ret;
	}
	/// <summary>
	/// フォロー時のパワー割合設定
	/// </summary>
	public void setCoverPowerRate(float rate)
	{
		// Once the rally phase is END, reductions below 1 are ignored and the previous rate stays
		// in place; rates of 1 or more are always stored.
		if (RallyAction.phase == RallyAction.RallyPhase.END && rate < 1.0f)
		{
			return;
		}

		this.coverPowerRate = rate;
	}
}
