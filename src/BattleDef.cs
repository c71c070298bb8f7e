/*
 * Holds the battle's tuning numbers, display strings, sprite and prefab names, screen positions,
 * colors and the enums that index them, as members of one class with no methods. Members declared
 * const are fixed when the code is compiled. The public static fields are ordinary mutable fields,
 * so any code can reassign them at runtime and every later reader sees the new value. Many arrays
 * only make sense when read alongside an enum, and several are sized by that enum's MAX member.
 * Adding, removing or reordering enum members therefore changes which entry each index reaches,
 * and an initializer whose count no longer matches a constant size fails to compile.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトル内で使用する定数を管理する。
/// </summary>
public class BattleDef	
{
	//----------------------------------
	// 定数
	//----------------------------------
	#region 定数
	// スタートフェイズ
	// コイントスの種類
	public enum CoinToss {
		/// <summary>
		/// The explicit values fix HEADS at 0 and TAILS at 1, so casting the int 0 or 1 gives these
		/// members and any other int gives an unnamed CoinToss value.
		/// </summary>
		HEADS = 0,
		TAILS = 1
	}
	// バトルの場所
	public enum BattleBGType {
		/// <summary>
		/// Numbering starts at 1, so default(BattleBGType), which is 0, matches no named member;
		/// code that leaves this field unset holds a value no switch case here covers.
		/// </summary>
		ALL			= 1,
		COURT1 		= 2,
		COURT2		= 3,
	}
	// バトルの種類
	public enum BattleType {
		/// <summary>
		/// As with BattleBGType, counting starts at 1, so the zero default is not NORMAL or any
		/// other named battle type.
		/// </summary>
		NORMAL		= 1,
		FRIEND		= 2,
		LEAGUE		= 3,
		EVENT		= 4,
	}
	// チーム
	public enum TeamType {
		/// <summary>
		/// MY_TEAM is 0, ENEMY_TEAM 1 and NONE 2, so an unset TeamType reads as MY_TEAM rather than
		/// NONE. TEAM_TYPE_TXT, POINT_COUNTER_NAME and POINT_COUNTER_NAME_BOOST each hold three
		/// entries in this same order, the last being empty.
		/// </summary>
		MY_TEAM,
		ENEMY_TEAM,
		NONE,
		/// <summary>
		/// PLAYER_TEAM shares the value 0 with MY_TEAM, so the two compare equal and cannot both
		/// appear as separate case labels in one switch.
		/// </summary>
		PLAYER_TEAM = MY_TEAM,	//別名
	}
	// キャラのポジション
	public enum CharaPos {
		/// <summary>
		/// NONE is 0, so a freshly created value or field of this type starts as NONE; the other
		/// names are used as they stand.
		/// </summary>
		NONE,
		WS,
		MB,
		S,
		Li,
		SP,
	}
	// キャラの配置の種類
	public enum CharaPosType {
		/// <summary>
		/// Values run from FORWARD at 0 to BENCH at 4, in declaration order.
		/// </summary>
		FORWARD,
		BACKWARD,
		LIBERO,
		SUPPORT,
		BENCH,
	}
	// アクションの種類
	public enum ActionType {
		/// <summary>
		/// NULL is 0, then SERVE 1, RECEIVE 2, TOSS 3, SPIKE 4, BLOCK 5, PINCH_SERVE 6, TWO_ATTACK
		/// 7 and OUT 8. These positions are the indexes into ACTION_TYPE_TXT,
		/// ACTION_INFORMATION_TXT and MINI_GAME_DONPSHA_PREFAB_NAME.
		/// </summary>
		NULL,
		SERVE,
		RECEIVE,
		TOSS,
		SPIKE,
		BLOCK,
		PINCH_SERVE,
		TWO_ATTACK,
		OUT,
		/// <summary>
		/// MAX is 9 and sizes ACTION_TYPE_TXT and ACTION_INFORMATION_TXT, which must list exactly
		/// nine strings, one for each member from NULL through OUT.
		/// </summary>
		MAX,
		//別名
		NONE = NULL,
		NON = NULL,
		/// <summary>
		/// EXTRA is defined in terms of OUT, so it stays equal to 8 only while OUT does; inserting
		/// a member before OUT moves EXTRA along with it, and MAX stays one above.
		/// </summary>
		EXTRA = OUT,	//アクション種別の最後（カットイン位置の読込範囲）
	}
	// ログアクションの種類
	public enum LogActionType {
		/// <summary>
		/// NULL is 0, so an unset LogActionType holds NULL.
		/// </summary>
		NULL,
		BALANCE,
		DOMINANCE,
		BACKFOOT,
	}

	// 予約されたアクション
	public struct ReservAction
	{
		/// <summary>
		/// Because ReservAction is a struct, assigning it copies its fields. default(ReservAction)
		/// has actionType NULL, teamType MY_TEAM, both flags false and a null actionBondList.
		/// </summary>
		public BattleDef.ActionType actionType;
		public CharaData actionCharaData;
		public MemoryData memoryData;
		public BondData bondData;
		/// <summary>
		/// List&lt;T&gt; is a reference type, so copies of the struct share one list object; adding
		/// a bond through one copy shows in every copy that holds the same list.
		/// </summary>
		public List<BondData> actionBondList;
		public bool isJustAction;
		public bool isGaugeUp;
		/// <summary>
		/// The zero default of TeamType is MY_TEAM, not NONE, so a ReservAction whose teamType was
		/// never set counts as the player's team.
		/// </summary>
		public BattleDef.TeamType teamType;
	}

	// タイムオーバー判定になるまでの時間
	public const float START_TIME_OUT_TIME = 30.0f;

	// アクション用ゲージの成功成分の増加量（小）
	public const float TOUCH_ACTION_GAUGE_VALUE_SMALL = 25.0f;
	// アクション用ゲージの成功成分の増加量（標準）
	public const float TOUCH_ACTION_GAUGE_VALUE = 50.0f;
	// アクション用ゲージの成功成分の増加量（大）
	public const float TOUCH_ACTION_GAUGE_VALUE_HARF = 75.0f;

	// ラリー1回にかかる時間
	public const float RALLY_TIME = 0.4f;
	// ラリー短縮の割合
	public const float RALLY_TIME_SPEED_UP_RATE = 0.5f;
	
	// ポイント上限
	// 標準
	public const int MAX_POINT = 25;
	// ファイナルセット
	public const int FINAL_MAX_POINT = 15;

	// ゲージステータスのデフォルトのDepth値
	public const int TEAM_GAUGE_DEFAULT_DEPTH = 3;
	// ゲージステータスのピックアップラリー結果表示開始時のDepth値
	public const int TEAM_GAUGE_PICK_UP_RALLY_RESULT_DEPTH = 23;
	// オートバトルのデフォルトのDepth値
	public const int AUTO_MODE_DEFAULT_DEPTH = 15;
	// オートバトルのバックのDepth値
	public const int AUTO_MODE_BACK_DEPTH = 5;
	// プログレスバーに使う時間
	public const float	PROGRESS_BAR_TIME = 0.2f;

	// アクションにかかる時間
	public const float RALLY_ACTION_CHARA_TWEEN_PRECEDING_TIME = 0.2f;
	// ラリーアクションのフロー演出オブジェクトの名前
	public const string RALLY_ACTION_FLOW_TWEEN_LONG_OBJ_NAME = "FlowSplite_01";

	// 移動時間
	public const float MOVE_TIME = 0.3f;


	// マッチポイントの文字列
	public const string MATCH_POINT_SPELL = "MATCH POINT";
	// セットポイントの文字列
	public const string SET_POINT_SPELL = "SET POINT";

	// セット開始のタイミング
	// スタートしてからコート全体が見えるまでの時間
	public const float SET_START_TIME = 1.0f;
	// スタート時のプロローグ位置移動完了してから演出開始までの時間
	public const float START_PROD_COURT_HIDE_DELAY = 1.0f;
	// スタート時のプロローグ選手セリフ開始間隔
	public const float START_PROD_VOICE_BETWEEN_TIME = 0.5f;
	// スタート時のプロローグ演出終了時間
	public const float START_PROD_VOICE_END_TIME = 4.0f;

	// 各機能の有効フラグ
	public static bool TOUCH_ACTION_ENABLE = true;
	/// <summary>
	/// Like TOUCH_ACTION_ENABLE above, each of these switches is a plain static field rather than
	/// const, so any code can change it at runtime and the change holds for the rest of the
	/// process.
	/// </summary>
	public static bool LOG_ACTION_ENABLE = true;
	public static bool SKILL_ACTION_ENABLE = true;
	public static bool SKIP_ENABLE = true;
	/// <summary>
	/// This is the only switch in the group that starts off.
	/// </summary>
	public static bool NON_LOG_ENABLE = false;

	// ボールアクションの割合
	public static float BALL_ACTION_RATE = 5.0f;

	// セットのスプライトの名前
	public static string[] SET_SPRITE_NAME = new string[]{ string.Empty, "set_01", "set_02", "set_03", "set_04", "set_05" };
	// セットのエフェクトの名前
	public static string[] SET_SPRITE_EFFECT = new string[]{ string.Empty, "plate_effect_01", "plate_effect_02", "plate_effect_03", "plate_effect_03", "plate_effect_03" };
	// 試合のスプライトの名前
	public static string[] MATCH_SPRITE_NAME = new string[]{ string.Empty, "matchfirst_font", "matchsecond_font", "matchthird_font", "matchfourth_font", "matchfifth_font" };
	// チームの種類の文字列
	public static string[] TEAM_TYPE_TXT = new string[]{ "Player", "Enemy", string.Empty };
	// ポイントカウンターのスプライトの名前
	public static string[] POINT_COUNTER_NAME = new string[]{ "power_num_1_", "power_num_2_", string.Empty };
	// ポイントカウンター（ブースト時）のスプライトの名前
	public static string[] POINT_COUNTER_NAME_BOOST = new string[]{ "power_boost_num_1_", "power_boost_num_2_", string.Empty };


	#region LOG

	// 通常時のパネルのDepth値
	public const int LOG_NORMAL_PANEL_DEPTH = 2;
	// メニュー選択時のパネルのDepth値
	public const int LOG_MENU_PANEL_DEPTH = 24;
	// ログ移動座標Y
	public const float LOG_MOVE_POS_Y = -1200.0f;
	// サービスエース時の結果文言
	public const string LOG_RESULT_SERVE = "サービスエース!";
	// ログの情報を何個保持するか
	public const int LOG_MAX_ACTION = 4;
	// タッチアクションの場合の座標 Y 軸
	public const int LOG_TOUCH_ACTION_SIZE_Y = 140;
	// ログのアウトアイコンの名前
	public const string LOG_OUT_ICON = "flag";
	// バトル終了時のログのDepth値
	public const int LOG_BATTLE_END_DEPTH = 30;
	// ログパネルの座標
	public static Vector3 LOG_PANEL_POS = new Vector3( -286.0f, -154.0f, 0.0f );
	// ベンチ選手の大きさ
	public static Vector3 BENCH_CHARA_SIZE = new Vector3( 0.52f, 0.52f, 0.52f );
	// ログの通常キャラの大きさ
	public static Vector3 LOG_CHARA_SIZE = new Vector3( 0.5f, 0.5f, 0.5f );
	// ログの大きなキャラの大きさ
	public static Vector3 BIG_LOG_CHARA_SIZE = new Vector3( 0.7f, 0.7f, 0.7f );
	// ログ移動時間上昇時
	public const float LOG_MOVE_SPEED_TIME_UP = 0.3f;
	// ログ移動時間通常
	public const float LOG_MOVE_SPEED_TIME_NORMAL = 0.6f;
	// 結果ログボードの移動距離
	public static Vector3 LOG_MOVE_VEC = new Vector3( 0.0f, -200.0f, 0.0f );
	// 相手のログ配置座標
	public static Vector3 ENEMY_LOG_POS = new Vector3( 200.0f, 0.0f, 0.0f );
	// 相手のログの通常キャラの配置座標
	public static Vector3 ENEMY_LOG_CHARA_POS = new Vector3( 190.0f, 7.0f, 0.0f );
	// 相手のログの大きなキャラの配置座標
	public static Vector3 ENEMY_BIG_LOG_CHARA_POS = new Vector3( 380.0f, 0.0f, 0.0f );
	// 相手のログの得点の配置座標
	public static Vector3 ENEMY_LOG_POINT_POS = new Vector3( 510.0f, 50.0f, 0.0f );
	// 相手のログの大きなキャラの得点の配置座標
	public static Vector3 ENEMY_BIG_LOG_POINT_POS = new Vector3( 520.0f, 110.0f, 0.0f );
	// ログのメインキャラの座標
	public static Vector3 LOG_CHARA_POS_FIRST = new Vector3( 80.0f, 0.0f, 0.0f );
	// ログのサブキャラの座標
	public static Vector3[] LOG_CHARA_POS_SECOND = new Vector3[2]{ new Vector3( 150.0f, 0.0f, 0.0f ), new Vector3( 40.0f, 0.0f, 0.0f ) };
	// ログの大きなキャラのメインキャラの座標
	public static Vector3 BIG_LOG_CHARA_POS_FIRST = new Vector3( -300.0f, 0.0f, 0.0f );
	// ログの大きなキャラのサブキャラの座標
	public static Vector3[] BIG_LOG_CHARA_POS_SECOND = new Vector3[2]{ new Vector3( -270.0f, 0.0f, 0.0f ), new Vector3( -420.0f, 0.0f, 0.0f ) };

	// ログのラインの座標
	public static Vector3 LOG_LINE_POS = new Vector3( 340.0f, 0.0f, 0.0f );
	// ログの結果テキストの味方の色
	public static string LOG_RESULT_MY_COLOR = "[FE7F84]";
	// ログの結果テキストの相手の色
	public static string LOG_RESULT_ENEMY_COLOR = "[8CD8EA]";

	// ログのアクションのスプライトの名前
	public static string LOG_ACTION_NAME = "log_action_text_";
	// ログのアクションのサブスプライトの名前
	public static string LOG_ACTION_NAME_MINI_GAME = "mini_game_word_";
	// ログのアクションのスプライトの名前
	public static string LOG_ACTION_NAME_POWER = "mini_game_action_word_";
	public static string LOG_SUB_ACTION_NAME = "log_action_sub_text_";
	// ジャッジのスプライトの名前
	public static string GAUGE_JUDGE_DEFAULT_NAME = "mini_game_judge_";
	// ログのアクションの場所
	public static string[] LOG_ACTION_OBJ_NAME = new string[] { "First", "Second", "Third", "Fourth" };

	// ログ攻撃防御
	public enum LOG_POWER_TYPE {
		/// <summary>
		/// ATTACK is 0, DEFENCE 1, BASE 2 and NORMAL 3. LOG_POWER_EFFECT_COLOR and LOG_POWER_COLOR
		/// below hold three colors each, for indexes 0 to 2. Their channels are hex bytes divided
		/// by 0x100 (256), so 0xFE becomes about 0.992 and 0x96 about 0.586.
		/// </summary>
		ATTACK,
		DEFENCE,
		BASE,		// 絆スキルの基本値
		NORMAL,		// スキルの通常値
	}
	// ログ得点色
	public static Color[] LOG_POWER_EFFECT_COLOR = new Color[3] {
		new Color( (float)0x96 / 0x100, (float)0x04 / 0x100, (float)0x05 / 0x100 ),
		new Color( (float)0x00 / 0x100, (float)0x84 / 0x100, (float)0x90 / 0x100 ),
		new Color( (float)0x00 / 0x100, (float)0x00 / 0x100, (float)0x00 / 0x100 )
	};
	// ログ得点色
	public static Color[] LOG_POWER_COLOR = new Color[3] {
		new Color( (float)0xFE / 0x100, (float)0xCE / 0x100, (float)0xB8 / 0x100 ),
		new Color( (float)0x8E / 0x100, (float)0xEE / 0x100, (float)0xFC / 0x100 ),
		new Color( (float)0x00 / 0x100, (float)0x00 / 0x100, (float)0x00 / 0x100 )
	};
	// 敵の総合力の配置座標
	public static Vector3 LOG_ENEMY_TOTAL_POW_POS = new Vector3( 0.0f, -38.0f, 0.0f );
	// ログでボイスを再生する割合
	public static int LOG_ACTION_VOICE_PLAY_RATE = 30;

	#endregion LOG

	#region スタミナ

	// ラリー等で減るスタミナの値
	public static int USE_STAMINA_RALLY_NUM			= 5;
	// サポートスキルで消費するスタミナ
	public static int USE_SUPPORT_BONDS_NUM			= 2;
	// ラリーでスタミナが減る値
	public static int RALLY_USE_STAMINA_NUM			= -10;
	// ラリーでスタミナが回復する値
	public static int RALLY_CURE_STAMINA_NUM		= 10;
	// アクションによるスタミナ減少数
	public static int ACTION_USE_STAMINA_NUM		= -5;
	// アクションによるスタミナ減少数(ゲージ上昇時)
	public static int ACTION_SKILL_USE_STAMINA_NUM	= -15;

	// ゲージの位置移動
	public static Vector3[]	STAMINA_GAUGE_POSITION = new Vector3[2]{new Vector3(0.0f, -55.0f, 0.0f),new Vector3(0.0f, -29.0f, 0.0f)};
	// ゲージの種類
	public enum STAMINA_GAUGE_POSITION_TYPE
	{
		// アイコン
		ICON,
		// マグネット
		MAGNET,
	}
	// スタミナ警告比率
	public static float	STAMINA_ALEART_START_RATE		= 0.3f;
	// バトル開始補正が入る比率
	public static float	STAMINA_REST_PARAM_START_RATE	= 0.7f;
	// バトル開始スタミナ補正比率差分
	public static float	STAMINA_REST_PARAM_CHANGE_RATE	= 0.2f;
	// バトル開始スタミナ補正比率下限
	public static float	STAMINA_REST_PARAM_RATE_MIN		= 0.9f;
	// バトル開始スタミナ補正比率上限
	public static float	STAMINA_REST_PARAM_RATE_MAX		= 0.5f;

	#endregion スタミナ

	#region テンション

	// テンションの最大値
	public static float	TEAM_TENSION_NUM_MAX		= 100.0f;
	// テンションのデフォルト値
	public static float	TEAM_TENSION_NUM_DEFAULT	= 50.0f;
	// 勝利時のテンション上昇率
	public static float TEAM_TENSION_UP_RATE_WIN	= 0.5f;
	// テンションの獲得値
	public static float TENSION_NUM_GET				= 3.0f;
	// ブレイク時のテンション獲得倍率
	public static float TENSION_NUM_GET_BREAK_RATE	= 2.0f;
	// テンションの補正値の下限
	public static float TENSION_REST_PARAM_MIN		= 1.0f;
	// テンションの補正値の上限
	public static float TENSION_REST_PARAM_MAX		= 1.2f;
	// 通常アクションテンションの値
	public static float TENSION_SERVE_UPPER_MAX		= 3.0f;

	#endregion テンション

	// 結果画面
	public static string RESULT_POINT_GOLD			= "gold_";
	/// <summary>
	/// Together with RESULT_POINT_GOLD above, this is one of two result-screen name prefixes that
	/// differ only in their color word.
	/// </summary>
	public static string RESULT_POINT_WHITE			= "white_";
	// 結果画面ファイナルセットのスプライト名
	public static string RESULT_SET_POINT_FINISH	= "BattleEndSetNumber_02";
	/// <summary>
	/// The normal sprite ends in _01, and the final-set one above ends in _02.
	/// </summary>
	public static string RESULT_SET_POINT_NORMAL	= "BattleEndSetNumber_01";

	// アセットロードのウェイト
	public static float	RESULT_ASSET_LOAD_WAIT_MAX	= 10.0f;

	#region タッチ
	// スタミナの表示のバーの背景の名前
	public static string[] STAMINA_RING_BAR_BG_NAME = new string[2]{"stn_ring_gg_empty_01", "stn_ring_gg_empty_02"};
	// タッチ結果詳細ラベルのテキスト
	public static string[] TOUCH_ACTION_RESULT_DETAIL_LABEL_TEXT = new string[( int )BattleDef.TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE.MAX]{
		"サービスエース!!","サーブ失敗!!","レシーブ成功!!","レシーブ失敗!!","トス成功!!","トス失敗!!",
		"スパイク成功!!","スパイク失敗!!","どシャット!!","ブロック失敗!!",
		"アウト!!","ネット","ブロックアウト!!",
		"ツーアタック成功!!","ツーアタック失敗!!",
		"ラリー突入" };
	// タッチ結果詳細ラベルの背景スプライトの名前
	public static string[] TOUCH_ACTION_RESULT_LOG_SPRITE_NAME = new string[( int )BattleDef.TOUCH_ACTION_RESULT.MAX]{ string.Empty, "log_judge_00", "log_judge_01", "log_judge_02" };
	// タッチ結果詳細ラベルの文字色
	public static string[] TOUCH_ACTION_RESULT_LABEL_COLOR = new string[( int )BattleDef.TOUCH_ACTION_RESULT.MAX]{ "[FFFFFF]", "[97EEFF]", "[FE8544]", "[FECD13]" };
	// タッチ結果画面得点スプライトの名前
	public static string[] TOUCH_ACTION_POINT_SPRITE_NAME = new string[3] { "mini_game_result_success_base", "mini_game_result_failure_base", "mini_game_result_success_base" };
	// ゲージスプライトの名前
	public static string[] TOUCH_ACTION_GAUGE_SPRITE_NAME = new string[( int )BattleDef.TOUCH_ACTION_GAUGE_TYPE.MAX]{ string.Empty, "Indicator_blue", "Indicator_green", "Indicator_red" };
	// タッチ結果ゲージのミス倍率
	public static float TOUCH_ACTION_MISS_RATE = 1.0f;
	// タッチ結果ゲージの成功倍率最大値
	public static float TOUCH_ACTION_SUCCESS_RATE_MAX = 1.5f;
	// タッチ結果ゲージの成功倍率最小値
	public static float TOUCH_ACTION_SUCCESS_RATE_MIN = 1.2f;
	// タッチ結果ゲージの成功倍率ドンピシャの場合
	public static float TOUCH_ACTION_DONPISHA_RATE = 2.0f;
	// アクションなしの場合の結果倍率
	public static float TOUCH_ACTION_NO_ACTION_RATE = 1.0f;
	// アクションなしの場合の結果倍率（敵）
	public static float TOUCH_ACTION_NO_ACTION_RATE_ENEMY = 1.5f;
	// 敵のブロックアクションのパワーダウンの有無
	public static bool ENEMY_BLOCK_ACTION_POWER_DOWN_FLAG = true;
	/// <summary>
	/// This rate is a separate field from ENEMY_BLOCK_ACTION_POWER_DOWN_FLAG, so it keeps its value
	/// of 1.5 whether the flag is on or off.
	/// </summary>
	public static float ENEMY_BLOCK_ACTION_POWER_RATE = 1.5f;

	// タッチ結果ゲージの判定の推奨値
	public static float TOUCH_ACTION_MATH_DEFAULT = 3.0f;
	// ゲージの最小サイズ
	public static int GAUGE_MIN_WIDTH = 99;
	// ゲージの最大値
	public static int TOUCH_ACTION_GAUGE_MAX_SIZE = 500;
	// ドンピシャゲージの最大値
	public static int TOUCH_ACTION_GAUGE_MAX_SIZE_DONPISHA = 300;
	// ゲージ成功ラインOSwidth
	public static int GAUGE_SUCCESS_MIN_SIZE = 150;
	// ゲージグレイトラインOSwidth
	public static int GAUGE_GREAT_MIN_SIZE = 100;
	// ゲージデフォルトラインOSwidth
	public static int GAUGE_SUCCESS_DEFAULT_SIZE = 230;
	// 成功判定から 倍率が1.1倍ずつあがる
	public static float TOUCH_ACTION_SUCCESS_GREAT_PLUS_RATE = 0.1f;

	// ノーマルゲージの周数
	public static int TOUCH_ACTION_GAUGE_NORMAL_ROUND_COUNT = 5;
	// チュートリアルゲージの周数
	public static int TOUCH_ACTION_GAUGE_NORMAL_ROUND_COUNT_TUTORIAL = 5999;


	// スクールタイプのスプライトの名前
	public static string TOUCH_ACTION_CUTIN_SCHOOL_SPRITE_NAME = "mini_game_action_base_";

	// サービスの基準になるスクエアに入る割合（白色）
	public static float TOUCH_ACTION_SERVE_WHITE_SIZE = 0.96f;

	// ゲージ上昇時ポイントゲージRateの割合（自分のコート後方ゲージの倍率）
	public static float TOUCH_ACTION_POINT_GAUGE_BOOST_RATE_BACKWARD = 0.3f;
	// ゲージ未上昇時ポイントゲージRateの割合（相手のコート側）
	public static float TOUCH_ACTION_POINT_GAUGE_UN_BOOST_RATE_ENEMY_COURT = 0.001f;
	// ゲージ上昇時の結果ステータスの倍率
	public static float TOUCH_ACTION_RESULT_STATUS_GAUGE_BOOST_RATE = 0.3f;
	// 成功時倍率
	public static float TOUCH_ACTION_GREAT_GAUGE_RATE = 2.0f;

	// コートの最大Depth値
	public static int COURT_ALL_DEPTH_NORMAL	= 9;
	/// <summary>
	/// At 11, this sits two above the whole-court depth of 9 used in the normal layout.
	/// </summary>
	public static int COURT_MY_DEPTH_NORMAL		= 11;
	/// <summary>
	/// This is one below the normal whole-court depth of 9, and three below the player's court
	/// depth of 11.
	/// </summary>
	public static int COURT_ALL_DEPTH_CHANGE	= 8;

	// コートの初期座標
	public static Vector3 COURT_DEFAULT_POS = new Vector3( 0.0f, -124.0f, 0.0f );
	// タッチランダム割合計算用のコートの領域(縦)
	public static float TOUCH_ACTION_COURT_HEIGHT = 510.0f;
	// タッチランダム割合計算用のコートの領域(横)
	public static float TOUCH_ACTION_COURT_WIDTH = 500.0f;
	// タッチランダム割合計算用のコートの領域(サービス時の縦)
	public static float TOUCH_ACTION_COURT_SERVE_LIMIT_HEIGHT = -195.0f;
	// タッチ対象が切り替わり始め
	public static float TOUCH_ACTION_TARGET_SELECT_TIME = 9.0f;
	// タッチ対象最短出現時間
	public static float TOUCH_ACTION_TARGET_SELECT_TIME_MIN = 5.0f;
	// タッチ対象の状態遷移毎の移動時間
	public static float[] TOUCH_ACTION_TARGET_MOVE_TIME = new float[3]{ 1.5f, 1.0f, 0.5f };
	// タッチ対象の赤状態時間
	public static float TOUCH_ACTION_TARGET_RED_TIME = 3.0f;
	// タッチランダム割合計算用のコートの領域(一番奥くらいの時の縦)
	public static float TOUCH_ACTION_COURT_LIMIT_HEIGHT = -160.0f;
	// タッチスプライトの大きさ
	public static Vector3 LOG_TOUCH_SPRITE_SIZE = new Vector3( 0.8f, 0.8f, 0.8f );

	// 敵の自陣の中心座標
	public static Vector3 TOUCH_ACTION_ENEMY_COURT_CENER_POS = new Vector3( 0.0f, -47.0f, 0.0f );

	// タッチタイミング時のエフェクト名
	public static string TOUCH_ACTION_TAP_EFFECT_PREFAB_NAME = "Totch00";
	// エフェクトの消滅時間
	public static float TOUCH_ACTION_TAP_EFFECT_DESTROYER_TIME = 1.0f;
	// タッチ処理によるステータスの幅
	public static float TOUCH_ACTION_STATUS_WIDTH = 10.0f;
	// コート開始時の非表示の時間
	public static float BATTLE_START_COURT_HIDE_DURATION = 0.2f;
	// コート開始時のキャラの表示までのデュレーション
	public static float BATTLE_START_COURT_CHARA_VIEW_DELAY = 1.0f;

	#endregion タッチ

	#region ラリー

	// ラリーのアクションのミス率
	public static float RALLY_MACH_ACTION_MISS_RATE = 10.0f;
	// セッターを探す数
	public const int SERACH_SETTER_NUM = 50;

	#endregion ラリー

	#region ボンド

	// ボンドのブロックの割合
	public static float BONDS_BLOCK_MEM_PER = 0.1f;

	#endregion ボンド

	#region サポートセットアップ

	// 定数
	// セットアップのセットアップ時のキャラの大きさ
	public static Vector3 SET_TIME_CHARA_SIZE = new Vector3( 0.8f, 0.8f, 0.8f );
	// 立ち状態のキャラの座標
	public static Vector3[] SET_TIME_CHARA_POS = new Vector3[13]{
		new Vector3( 249.0f, -111.0f, 0.0f ),// P1
		new Vector3( 249.0f, 37.0f, 0.0f ),// P2
		new Vector3( 108.0f, 37.0f, 0.0f ),// P3
		new Vector3( -32.0f, 37.0f, 0.0f ),// P4
		new Vector3( -32.0f, -111.0f, 0.0f ),// P5
		new Vector3( 108.0f, -111.0f, 0.0f ),// P6

		new Vector3( 323.0f, -261.0f, 0.0f ),// リベロ
		new Vector3( -103.0f, -261.0f, 0.0f ),// ベンチ１
		new Vector3( 38.0f, -261.0f, 0.0f ),// ベンチ２
		new Vector3( 178.0f, -261.0f, 0.0f ),// ベンチ３
		new Vector3( 1500.0f, 20.0f, 0.0f ),// サポート１ // 画面外に出しておく
		new Vector3( 1500.0f, 20.0f, 0.0f ),// サポート２ // 画面外に出しておく
		new Vector3( 1500.0f, 20.0f, 0.0f )// サポート３ // 画面外に出しておく
	};
	// セットアップ時の敵のキャラの位置
	public static Vector3 SET_TIME_ENEMY_CHARA_POS = new Vector3( -1500.0f, 0.0f, 0.0f );
	// 成功確率上昇率
	public static float MINI_GAME_BONDS_SKILL_COURT_POWER_UP_RATE = 1.1f;

	#region メモリー詳細

	// 詳細のデプス
	public const int MEMORY_DETAIL_DEPTH			= 30;

	#endregion メモリー詳細

	#endregion サポートセットアップ

	#region リザーブ

	// リザーブの残り回数
	public static int RESRV_RRESIDUAL_COUNT = 1;

	// リザーブ機能
	// 選択していないとき
	public static string RESRV_NOT_MEMORY_TXT = "メモリーがセットされていません";
	// のこり：回数
	public static string RESRV_RRESIDUAL_TXT = "のこり：{0}回";

	#endregion リザーブ

	// 立ち状態のキャラの座標
	public static Vector3[] STANDING_CHARA_POS = new Vector3[13]{
		new Vector3( -160.5f, -268.0f, 0.0f ),// P1
		new Vector3( 10.3f, -268.0f, 0.0f ),// P2
		new Vector3( 10.3f, -116.0f, 0.0f ),// P3
		new Vector3( 10.3f, 39.0f, 0.0f ),// P4
		new Vector3( -160.5f, 39.0f, 0.0f ),// P5
		new Vector3( -160.5f, -116.0f, 0.0f ),// P6

		new Vector3( -200.0f, -434.0f, 0.0f ),// リベロ
		new Vector3( -84.0f, -398.0f, 0.0f ),// ベンチ１
		new Vector3( -15.0f, -398.0f, 0.0f ),// ベンチ２
		new Vector3( 54.0f, -398.0f, 0.0f ),// ベンチ３
		new Vector3( -84.0f, -498.0f, 0.0f ),// サポート１
		new Vector3( -15.0f, -498.0f, 0.0f ),// サポート２
		new Vector3( 54.0f, -498.0f, 0.0f )// サポート３
	};

	// 立ち状態のキャラの座標（敵）
	public static Vector3[] STANDING_CHARA_POS_ENEMY = new Vector3[13]{
		new Vector3( -157.0f, -280.0f, 0.0f ),// P1
		new Vector3( 10.0f, -280.0f, 0.0f ),// P2
		new Vector3( 10.0f, -123.5f, 0.0f ),// P3
		new Vector3( 10.0f, 29.0f, 0.0f ),// P4
		new Vector3( -157.0f, 29.0f, 0.0f ),// P5
		new Vector3( -157.0f, -123.5f, 0.0f ),// P6

		new Vector3( -200.0f, 195.0f, 0.0f ),// リベロ
		new Vector3( 54.0f, 160.4f, 0.0f ),// ベンチ１
		new Vector3( -16.0f, 160.4f, 0.0f ),// ベンチ２
		new Vector3( -85.0f, 160.4f, 0.0f ),// ベンチ３
		new Vector3( 54.0f, 260.0f, 0.0f ),// サポート１
		new Vector3( -16.0f, 260.0f, 0.0f ),// サポート２
		new Vector3( -85.0f, 260.0f, 0.0f )// サポート３
	};

	// 立ち位置の種類
	public enum StandCharaPosType
	{
		/// <summary>
		/// POSITION1 to POSITION6 are 0 to 5, LIBERO is 6, BENCH1 to BENCH3 are 7 to 9 and SUPPORT1
		/// to SUPPORT3 are 10 to 12. These thirteen values line up, in order, with the thirteen
		/// entries of SET_TIME_CHARA_POS, STANDING_CHARA_POS and STANDING_CHARA_POS_ENEMY, whose
		/// own comments label them P1 through support 3.
		/// </summary>
		POSITION1,
		POSITION2,
		POSITION3,
		POSITION4,
		POSITION5,
		POSITION6,
		/// <summary>
		/// ActionMissCoverCharaPos has keys only for POSITION1 to POSITION6; for example, it lists
		/// POSITION2 and POSITION4 for POSITION3. Looking up LIBERO or any later slot with the
		/// dictionary indexer throws KeyNotFoundException, so TryGetValue or ContainsKey is needed
		/// for those.
		/// </summary>
		LIBERO,
		BENCH1,
		BENCH2,
		BENCH3,
		/// <summary>
		/// In SET_TIME_CHARA_POS all three support slots share the point (1500, 20), off to the
		/// side of the other slots. In STANDING_CHARA_POS they form a row at y -498 below the bench
		/// row at -398, and the enemy layout puts them at y 260 above its bench row at 160.4.
		/// </summary>
		SUPPORT1,
		SUPPORT2,
		SUPPORT3,
		/// <summary>
		/// MAX is 13, one past the last slot. STAND_CHARA_POS_TYPE_BY_COVER_CHARA_POS_TYPE has
		/// fourteen entries, one for each member including MAX. Its first six pair POSITION1 with
		/// POSITION2, POSITION3 with POSITION6 and POSITION4 with POSITION5 in both directions, and
		/// every later entry holds MAX.
		/// </summary>
		MAX,
	}

	// カバーする立ち位置の変換
	public static BattleDef.StandCharaPosType[] STAND_CHARA_POS_TYPE_BY_COVER_CHARA_POS_TYPE = new BattleDef.StandCharaPosType[]{
		BattleDef.StandCharaPosType.POSITION2,
		BattleDef.StandCharaPosType.POSITION1,
		BattleDef.StandCharaPosType.POSITION6,
		BattleDef.StandCharaPosType.POSITION5,
		BattleDef.StandCharaPosType.POSITION4,
		BattleDef.StandCharaPosType.POSITION3,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX,
		BattleDef.StandCharaPosType.MAX
	};

	// ブロックアウトの確率
	public static float				BLOCK_OUT_RATE					= 0.3f;


	#region 応援

	// テンション上昇時の倍率
	public const float				CHEER_UP_TENSION_RATE			= 10.0f;
	// テンション上昇時の総合力からの倍率
	public const float				CHEER_UP_TENSION_RATE_TOTAL_POWER	= 10000.0f;
	// テンションレベルの最大
	public const int				CHEER_UP_TENSION_MAX			= 5;

	#endregion 応援

	#region デッキボーナス

	// デッキボーナスの文言
	public static string DECK_BONUS_SPECIAL_UP_NAME = "特殊ブースト分Pt";

	#endregion デッキボーナス

	#region クラブでボーナスがある場合の説明文

	// クラブのボーナスの説明
	public static string CLUB_DIARY_BONUS_NAME = "ボーナスPt";

	#endregion クラブでボーナスがある場合の説明文

	#region ゲリラバトル

	// 応援実行時結果表示テキストの文字色
	public static Color				GUERRILLA_RESULT_TEXT_COLOR		= new Color( 1.0f, 0.60784316f, 0.60784316f );
	// ターンテキストの配置位置
	public static Vector3			ORIGINAL_LOCATION				= new Vector3( 1200.0f, 0.0f, 0.0f );
	#endregion ゲリラバトル

	#region ブロック

	/// <summary>
	/// With string.Format and a count of 2, this gives "[EE3800]2枚[FFFFFFFF]ブロック!!". The bracketed
	/// hex runs contain no braces, so they pass through as literal text, and {0} is the only
	/// placeholder.
	/// </summary>
	public static string BLOCK_PARTNER_TEXT_FORMAT	= "[EE3800]{0}枚[FFFFFFFF]ブロック!!";	// ブロック成功時のテキストの表示に数を挿入するのに使用するフォーマット

	#endregion ブロック

	#region メモリー

	// 選択ログのスキルタイプのスプライトの名前
	public static string SELECT_LOG_SKILL_TYPE_SPRITE_NAME = "select_jugge_icon_";

	// メモリーの選択肢　ピンチサーバーアイテム用
	public static string SELECT_LOG_SPECIAL_PINCH_SERVE = "ピンチサーバー";
	// メモリーの選択肢　キャンセル用
	public static string SELECT_LOG_SPECIAL_Cancel = "キャンセル";

	// メモリーの選択肢　スタミナ用
	public static string SELECT_LOG_STM = "STM ";

	#endregion メモリー

	#region ラリーのスタミナ減少

	// スタミナ減少計算の比率
	public static float		STAMINA_DOWN_CALC_RATE = 0.0f;
	// 減少数を計算する定数
	public static int		STAMINA_DOWN_CALC_DEFAULT = 0;
	// スタミナ減少数オフセット
	public static int		STAMINA_DOWN_CALC_OFFSET = 0;
	// スタミナ減少数比率MAX
	public static float		STAMINA_DOWN_CALC_RATE_MAX = 0.0f;

	// 敵選手のスタミナの回復量の下限
	public static float	NPC_STAMINA_CURE_LOWWER = 0.0f;
	// 敵選手のスタミナの回復量の上限
	public static float	NPC_STAMINA_CURE_UPPER = 0.0f;
	// 敵選手のスタミナ回復フラグ
	public static bool		NPC_STAMINA_CURE_FLAG = false;

	#endregion ラリーのスタミナ減少

	#region ラリーボーナス

	// ラリーボーナスの倍率の最大値
	public static float		RALLY_BONUS_RATE_MAX = 10.0f;
	// ボーナス時にもらえるテンション
	public static int		RALLY_BONUS_TENSION = 5;

	#endregion ラリーボーナス

	#region バトルBG

	// デフォルトのBattleBGの名前
	public static string BATTLE_BG_NAME = "battle_";
	// ボンドスキルのDepth値
	public static int LOG_ACTION_PANEL_DEPTH = 13;
	// ピックアップラリー中のボンドスキルのDepth値
	public static int LOG_ACTION_PANEL_DEPTH_PICK_UP = 15;
	// タッチアクション時のボンドスキルのDepth値
	public static int LOG_ACTION_PANEL_DEPTH_TOUCH = 20;

	// アクションタイプを表示する割合
	public static float LOG_ACTION_TYPE_CHECK_RATE = 2.0f;
	// Outの際の画面外の位置座標
	public static float[] COURT_OUT_POS = new float[2] { -600.0f, -600.0f };
	#endregion バトルBG

	#region オート戦闘

	/// <summary>
	/// START is 0 and END is 10, in declaration order, so comparing two phases as integers follows
	/// the order of this list.
	/// </summary>
	public enum Phase
	{
		START,				// はじめ
		PLAY,				//ボール回し
		POSE_TIME,			// ポーズの時間
		SET_TIME,			// セットアップの時間
		TIME,				// プレイ中の時間
		SET_TOUCH_ACTION,	// タッチアクションの種類の展開
		TOUCH_ACTION,		// タッチアクション
		CHEER,				// 応援
		SUPPORT_BONDS_SKILL,	// サポートボンドスキル
		RESULT,				// リザルト
		END,				// 終了
	};

	#endregion

	#region ミニゲーム

	/// <summary>
	/// Naming int as the base type is the same as leaving it out. START = 0 fixes the base, so the
	/// nine members run from 0 to 8.
	/// </summary>
	public enum TOUCH_ACTION_PHASE : int
	{
		START = 0,			// 開始
		SKILL_ACT,			// スキルの演出
		BOND_ACT,			// ボンドの演出
		COURT_ACT,			// コートの演出
		COURT_SELECT,		// ターゲットの選択
		GAUGE_SELECT,		// ゲージの選択
		GAUGE_RESULT,		// ゲージの結果
		FADE_OUT_ACT,		// フェードアウトの演出
		END,				// 終了
	}

	// タッチ結果判定より　行動の成功結果画面
	public enum TOUCH_ACTION_RESULT_DETAIL_SPRITE_TYPE
	{
		/// <summary>
		/// SERVE_SUCCESS is 0 and RALLY_START is 15. TOUCH_ACTION_RESULT_DETAIL_LABEL_TEXT follows
		/// this exact order, so BLOCK_SUCCESS (8) reads "どシャット!!" and BLOCK_OUT (12) reads
		/// "ブロックアウト!!".
		/// </summary>
		SERVE_SUCCESS,		// サーブ成功
		SERVE_FAILURE,		// サーブ失敗
		RECEIVE_SUCCESS,	// レシーブ成功
		RECEIVE_FAILURE,	// レシーブ失敗
		TOSS_SUCCESS,		// トス成功
		TOSS_FAILURE,		// トス失敗
		SPIKE_SUCCESS,		// スパイク成功
		SPIKE_FAILURE,		// スパイク失敗
		BLOCK_SUCCESS,		// ブロック成功
		BLOCK_FAILURE,		// ブロック失敗
		OUT,				// アウト
		NET,				// ネット
		BLOCK_OUT,			// ブロックアウト
		TWO_ATTACK_SUCCESS,	// ツーアタック成功
		TWO_ATTACK_FAILURE,	// ツーアタック失敗
		RALLY_START,		// ラリー突入
		/// <summary>
		/// MAX is 16 and sizes the label array, so adding a member before MAX means adding a
		/// matching string at the same position there, or the initializer will not compile.
		/// </summary>
		MAX
	}

	// タッチ結果のポイントの種類
	public enum TOUCH_ACTION_POINT_TYPE
	{
		NO_POINT,	// 判定よりポイントが入らない
		POINT,		// 判定によりポイントが入る
		DRAW,		// 繋ぎの場合
	}
	/// <summary>
	/// タッチ結果のパターン
	/// </summary>
	public enum TOUCH_ACTION_RESULT
	{
		/// <summary>
		/// NONE is 0 through SUPER_SUCCESS at 3, and MAX (4) sizes
		/// TOUCH_ACTION_RESULT_LOG_SPRITE_NAME and TOUCH_ACTION_RESULT_LABEL_COLOR. For example,
		/// NONE gets an empty sprite name and "[FFFFFF]", while MISS gets "log_judge_00" and
		/// "[97EEFF]".
		/// </summary>
		NONE,		/// なし
		MISS,		/// 失敗
		SUCCESS,	/// 成功
		SUPER_SUCCESS,	/// 超成功
		MAX,
	}

	// カットインの位置とサイズ
	public struct TouchActionCutInData
	{
		/// カットインの座標
		public Vector3		position;
		/// カットインのサイズ
		public float		size;
	}

	// タッチ結果判定より　行動の成功判定画面
	public enum TOUCH_ACTION_GAUGE_TYPE
	{
		/// <summary>
		/// MAX (4) sizes TOUCH_ACTION_GAUGE_SPRITE_NAME. By position, NONE maps to an empty name,
		/// NORMAL to "Indicator_blue", SUPER to "Indicator_green" and GREAT to "Indicator_red".
		/// </summary>
		NONE,		// 失敗
		NORMAL,		// 成功
		SUPER,		// 成功
		GREAT,		// 大成功
		MAX,
	}

	/// <summary>
	/// セットの種類
	/// </summary>
	public enum SetType
	{
		/// 一本目
		FIRST = 1,
		/// 二本目
		SECOND,
		/// 三本目
		THIRD,
		/// 四本目
		FOURTH,
		/// 五本目
		FIFTH,
	}

	/// <summary>
	/// ログアクションの演出のフェイズ
	/// </summary>
	public enum LogActionPhase : int
	{
		/// カットイン開始
		START = 0,
		/// メモリーアイテム
		MEMORY,
		/// ボンドスキル
		BOND,
		/// 得点の数値をゲージから加算する演出
		POINT_ROLL,
		/// アクションカットイン
		ACTION_CUT_IN,
		/// 終了
		LOG_END,
	}

	// ミニゲームのセットシーンの種類
	public enum MiniGameSetSceneType
	{
		/// <summary>
		/// JUST_ACTION is 0 and END is 3, so an unset value of this type reads as JUST_ACTION.
		/// </summary>
		JUST_ACTION,	// アクションのみ
		SET,			// 通常
		SET_SUPPORT,	// サポート付き
		END,
	}
	// タッチバーの速度
	public const float TOUCH_ACTION_BAR_SPEED = 1.5f;
	// 行動用のゲージRateの基準
	public const float BONDS_RATE = 5.0f;

	/// <summary>
	/// ボンドスキルの演出の切り替え時間
	/// </summary>
	public const float BONDS_EFFECT_CHANGE_TIME = 1.5f;

	/// <summary>
	/// As a const, 10 is compiled into each place that reads it, so changing it requires
	/// recompiling those readers, unlike the static fields elsewhere in this class.
	/// </summary>
	public const int BONDS_EFFECT_CHANGE_DEPTH = 10;

	/// <summary>
	/// ラリーボーナスの演出までの待ち時間
	/// </summary>
	public const float RALLY_BONUS_EFFECT_WAIT_TIME = 0.5f;

	// ポイントゲージの上昇する時間
	public const float POINT_VALUE_UPDATE_TIME = 0.75f;

	// インパクトモード時のゲージ上昇率
	public const float IMPACT_MODE_GAUGE_UP_RATE = 2.0f;

	#endregion

	#region アクションミス

	// アクション変更時のパワーの倍率
	public static float		ACTION_MISS_CHANGE_ACTION_POWER_RATE = 0.33f;
	// カバー時のパワーの倍率
	public static float		ACTION_MISS_COVER_POWER_RATE = 0.77f;

	// 本来のアクションの並び
	public static List<BattleDef.ActionType> ActionOriginal = new List<BattleDef.ActionType>()
	{
		ActionType.NULL,
		ActionType.RECEIVE,
		ActionType.TOSS,
		ActionType.SPIKE,
		ActionType.NULL,
	};

	/// <summary>
	/// 通常アクションのミスした時にカバーする選手の位置
	/// </summary>
	public static Dictionary<BattleDef.StandCharaPosType, List<BattleDef.StandCharaPosType>> ActionMissCoverCharaPos = new Dictionary<BattleDef.StandCharaPosType, List<BattleDef.StandCharaPosType>>()
	{
		{ BattleDef.StandCharaPosType.POSITION1, new List<BattleDef.StandCharaPosType>(){ BattleDef.StandCharaPosType.POSITION6 } },
		{ BattleDef.StandCharaPosType.POSITION2, new List<BattleDef.StandCharaPosType>(){ BattleDef.StandCharaPosType.POSITION3 } },
		{ BattleDef.StandCharaPosType.POSITION3, new List<BattleDef.StandCharaPosType>(){ BattleDef.StandCharaPosType.POSITION2, BattleDef.StandCharaPosType.POSITION4 } },
		{ BattleDef.StandCharaPosType.POSITION4, new List<BattleDef.StandCharaPosType>(){ BattleDef.StandCharaPosType.POSITION3 } },
		{ BattleDef.StandCharaPosType.POSITION5, new List<BattleDef.StandCharaPosType>(){ BattleDef.StandCharaPosType.POSITION6 } },
		{ BattleDef.StandCharaPosType.POSITION6, new List<BattleDef.StandCharaPosType>(){ BattleDef.StandCharaPosType.POSITION5, BattleDef.StandCharaPosType.POSITION1 } },
	};

	#endregion

	#region アクション倍率

	/// <summary>
	/// The serve range from 0.6 to 1.0 spans 0.4. The attack pair below spans 0.2 and the defence
	/// pair 0.1.
	/// </summary>
	public static float		SERVE_ACTION_MEET_RATE_MAX = 1.0f;			// 最大値
	public static float		SERVE_ACTION_MEET_RATE_MIN = 0.6f;			// 最小値

	/// <summary>
	/// The attack range from 0.9 to 1.1 is centred on 1.0, so it can scale a value down as well as
	/// up.
	/// </summary>
	public static float		NORMAL_ATK_ACTION_RATE_MAX = 1.1f;			// 最大値
	public static float		NORMAL_ATK_ACTION_RATE_MIN = 0.9f;			// 最小値

	/// <summary>
	/// The defence minimum is 1.0, so any value picked inside this range is at least the unscaled
	/// amount.
	/// </summary>
	public static float		NORMAL_DEF_ACTION_RATE_MAX = 1.1f;			// 最大値
	public static float		NORMAL_DEF_ACTION_RATE_MIN = 1.0f;			// 最小値

	/// <summary>
	/// Unlike the float rates around them, these two are ints, so arithmetic done only with them
	/// stays in whole numbers.
	/// </summary>
	public static int		ENEMY_ACTION_DONPISHA_RATE = 15 ;			// ドンピシャ確率
	public static int		ENEMY_ACTION_NICE_RATE = 50;				// 通常成功確率

	/// <summary>
	/// At 25.0, this is on the same scale as the other percent-style rates here, such as
	/// RALLY_MACH_ACTION_MISS_RATE at 10.0.
	/// </summary>
	public static float		ACTION_MISS_RATE_MAX = 25.0f;			//失敗計算用

	#endregion

	#region スキル応援演出

	public static float	EXICE_ACTION_RESULT_DELAY = 1.0f;			// アクション結果までの時間

	#endregion

	#region エキサイト補助

	/// <summary>
	/// The three entries rise as 8, 16 and 99. As with every static array here, any caller can
	/// overwrite an element in place, and the change is then seen by all readers.
	/// </summary>
	public static int[] ENEMY_SUPPORT_BUFF_POINT = new int[3]{ 8, 16, 99 };
	#endregion

	#region バフ

	/// <summary>
	/// Each channel is a hex byte divided by 0x100 (256), so 0xEE becomes about 0.930 rather than
	/// 0xEE divided by 255.
	/// </summary>
	public static Color BUFF_LABEL_COLOR = new Color(((float) 0xEE / 0x100), ((float) 0x3B / 0x100), ((float) 0x44 / 0x100));
	public static string SUPPORT_BUFF_SKILL_TXT_BETWEEN = "+";
	#endregion バフ

	#region 得点色

	/// <summary>
	/// These colors divide by 0xFF, so 0xFF would give exactly 1 and 0xBB gives about 0.733. This
	/// differs slightly from the colors above that divide by 0x100.
	/// </summary>
	public static Color POINT_COLOR_ACTION_MY = new Color(1f, ((float) 0xBB / 0xFF), ((float) 0xC8 / 0xFF));		// 結果画面アクションの得点色
	public static Color POINT_COLOR_ACTION_ENEMY = new Color(((float) 0xBC / 0xFF), ((float) 0xF3 / 0xFF), 1f);
	/// <summary>
	/// The total-score colors are paler than the action-score colors above. For example, the green
	/// channel for the player's side rises from 0xBB to 0xE4.
	/// </summary>
	public static Color POINT_COLOR_MY = new Color(1f, ((float) 0xE4 / 0xFF), ((float) 0xD7 / 0xFF));			// 結果画面トータルの得点色
	public static Color POINT_COLOR_ENEMY = new Color(((float) 0xE6 / 0xFF), ((float) 0xF6 / 0xFF), 1f);
	/// <summary>
	/// The outline colors set the blue channel to 0 for the player and the red channel to 0 for the
	/// enemy, the reverse of where the fill colors above are full.
	/// </summary>
	public static Color POINT_COLOR_OUTLINE_MY = new Color(((float) 0xC5 / 0xFF), ((float) 0x20 / 0xFF), 0f);
	public static Color POINT_COLOR_OUTLINE_ENEMY = new Color(0f, ((float) 0x9D / 0xFF), ((float) 0xC4 / 0xFF));

	#endregion 得点色

	#region 相手側のプレイヤーのサポートの信念発動時の表示色

	/// <summary>
	/// For example, 0x26 / 0xFF is about 0.149 and 0x54 / 0xFF about 0.329, with red at 0.
	/// </summary>
	public static Color SUPPORT_SKILL_OUTLINE_ENEMY = new Color(0f, ((float) 0x26 / 0xFF), ((float) 0x54 / 0xFF));			// 相手側のプレイヤーのサポートの信念発動時

	#endregion 相手側のプレイヤーのサポートの信念発動時の表示色

	#region サポートスキルを敵にかける文字アイコンのスプライト名称

	public static string SUPPORT_SKILL_ICON_EFFECT_SPRITE_NAME = "chara_icon_light_04";				// サポートスキルを敵にかける文字アイコンのスプライト名称
	public static string SUPPORT_SKILL_BASE_SPRITE_NAME = "skill_base_02";								// サポートスキルを敵にかける文字ベーススプライト名称

	#endregion サポートスキルを敵にかける文字アイコンのスプライト名

	#region メモリーアイテム

	/// <summary>
	/// The table has nine entries, indexed by ActionType. Index 0 (NULL, and its aliases NONE and
	/// NON) is empty, SERVE (1) is "サーブ" and OUT (8), which is also EXTRA, is "アウト".
	/// </summary>
	public static string[] ACTION_TYPE_TXT = new string[( int )ActionType.MAX]{ string.Empty, "サーブ", "レシーブ", "トス", "スパイク", "ブロック", "ピンチサーブ", "ツーアタック", "アウト" };
	/// <summary>
	/// This uses the same ActionType layout as ACTION_TYPE_TXT. The TOSS entry (3) holds two
	/// embedded line breaks, so it shows as three lines.
	/// </summary>
	public static string[] ACTION_INFORMATION_TXT = new string[( int )ActionType.MAX]{ string.Empty, "相手コートをタップしてサーブを決めろ!", "ボールを繋ぐ選手をタップしよう!", "誰にトスするかタップしよう！\n相手コートをタップすると\nツーアタックになるぞ！", "相手コートをタップしてスパイクを決めろ!", "ブロック", "相手コートをタップしてサーブを決めろ!", "ツーアタック", "アウト" };
	/// <summary>
	/// This is exactly the first line of the TOSS entry above, without the lines about tapping the
	/// opponent's court to make a two attack.
	/// </summary>
	public static string ACTION_INFORMATION_TXT_LIBERO_TOSS = "誰にトスするかタップしよう！";
	/// <summary>
	/// With string.Format and "トス" as {0}, this gives "トスが乱れた！" followed by a line break and the
	/// prompt to choose a replacement action.
	/// </summary>
	public static string ACTION_INFORMATION_TXT_CHANGE_ACTION = "{0}が乱れた！\n代わりのアクションを選択しよう";
	public static string ACTION_INFORMATION_TXT_BALL = "体勢が崩れた！";

	#endregion メモリーアイテム

	#region アイテム

	/// <summary>
	/// The eight entries follow ActionType from NULL (0) through TWO_ATTACK (7), so there is no
	/// entry for OUT. Serve, spike and pinch serve share one prefab name, and toss and two attack
	/// share another.
	/// </summary>
	public static string[] MINI_GAME_DONPSHA_PREFAB_NAME = new string[]{
		string.Empty,
		"MiniGameDonpshaServeSpike",	// サーブ
		"MiniGameDonpshaReceive",	// レシーブ
		"MiniGameDonpshaToss",	// トス
		"MiniGameDonpshaServeSpike",	// スパイク
		"MiniGameDonpshaBlock",	// ブロック
		"MiniGameDonpshaServeSpike",	// ピンチサーブ
		"MiniGameDonpshaToss",	// ツーアタック
		};

	#endregion

	#region ミニゲームボイス

	/// <summary>
	/// The seven keys follow VoiceType from START to MISS in the same order, but the array is sized
	/// by the literal 7 rather than by VoiceType.MAX.
	/// </summary>
	public static string[] VOICE_KEY_NAME = new string[7]{
		"Start",
		"Serve",
		"Receive",
		"Toss",
		"Spike",
		"Block",
		"Miss",
		};
	/// <summary>
	/// START is 0 and MISS is 6, and MAX (7) equals the length of VOICE_KEY_NAME. A new voice type
	/// needs a key added at the same position and the literal size updated.
	/// </summary>
	public enum VoiceType
	{
		START,
		SERVE,
		RECEIVE,
		TOSS,
		SPIKE,
		BLOCK,
		MISS,
		MAX
	}
	/// <summary>
	/// This name is kept apart from VOICE_KEY_NAME, so changing it does not shift any voice key.
	/// </summary>
	public static string TOUCH_ACTION_VOICE_AB_NAME = "battle_v";

	public static string ACTION_TYPE_TOUCH_ACTION_START_SPRITE_NAME = "mini_game_text_";

	#endregion ミニゲームボイス

	#region タッチ結果

	/// <summary>
	/// RECEIVE is 0 through TWO_OUT at 12, and MAX is 13, the same as the literal size of
	/// ACTION_RESULT_TXT, whose entries line up with these members by position.
	/// </summary>
	public enum ACTION_RESULT
	{
		RECEIVE,
		RECEIVE_OUT,
		BLOCK,
		BLOCK_MISS,
		BLOCK_OUT,
		NET,
		LINE_IN,
		LINE_OUT,
		COURT_IN,
		COURT_OUT,
		TOSS_MISS,
		TWO_IN,
		TWO_OUT,
		MAX,
	}

	/// <summary>
	/// By position, BLOCK_OUT (4) is "ブロックアウト", NET (5) "ネット", LINE_IN (6) "ラインイン", LINE_OUT (7)
	/// "ナイスジャッジ!" and TOSS_MISS (10) "トスミス". Every other result has an empty string.
	/// </summary>
	public static string[] ACTION_RESULT_TXT = new string[13]{
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"ブロックアウト",
		"ネット",
		"ラインイン",
		"ナイスジャッジ!",
		string.Empty,
		string.Empty,
		"トスミス",
		string.Empty,
		string.Empty,
		 };

	#endregion タッチ結果

	#region ボールのプレハブ

	// 行動結果のボールのプレハブの種類
	public enum ActionResultBallPrefabType
	{
		/// <summary>
		/// NULL is the last member (9), not 0, so default(ActionResultBallPrefabType) is In01. Code
		/// that means "nothing shown" has to assign NULL explicitly.
		/// </summary>
		In01,	// IN01
		In02,	// IN02
		In04,	// IN04
		In05,	// IN05
		Out01,	// OUT01
		Out02,	// OUT02
		Out04,	// OUT04
		Net,	// NET
		Miss,	// MISS
		NULL,	// 表示してないとき用
	}

	#endregion

	#region ボール着弾位置

	/// <summary>
	/// NONE is 0, so unlike the prefab enum above, an unset landing position already reads as NONE.
	/// </summary>
	public enum ActionResultBallPos
	{
		NONE,
		TOP_LEFT,
		TOP_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT,
		CENTER_TOP,
		CENTER_MIDDLE,
		CENTER_BOTTOM,
		NET,
	}

	#endregion

	#region バフアイコン

	/// <summary>
	/// This has five entries. Index 0 is empty, indexes 1, 2 and 4 share "buff_icon_01", and only
	/// index 3 uses "buff_icon_02".
	/// </summary>
	public static string[] BUFF_ICON_NAME = new string[5]{
		string.Empty,
		"buff_icon_01",
		"buff_icon_01",
		"buff_icon_02",
		"buff_icon_01" };

	#endregion バフアイコン

	#region アクションの重み

	/// <summary>
	/// Among the five action weights, receive is the heaviest at 1.2 and serve the lightest at 0.4,
	/// three times smaller. Toss and spike sit at a neutral 1.0.
	/// </summary>
	public static float ACTION_WEIGHT_RATE_SERVE = 0.4f;
	public static float ACTION_WEIGHT_RATE_RECEIVE = 1.2f;
	public static float ACTION_WEIGHT_RATE_TOSS = 1.0f;
	public static float ACTION_WEIGHT_RATE_SPIKE = 1.0f;
	public static float ACTION_WEIGHT_RATE_BLOCK = 0.8f;
	/// <summary>
	/// At 50.0, the line-in rate is ten times the line-out and net rates, which are 5.0 each.
	/// </summary>
	public static float ACTION_LINE_IN_RATE = 50.0f;		// ラインイン判定の確率
	public static float ACTION_LINE_OUT_RATE = 5.0f;		// ラインアウト判定の確率
	public static float ACTION_NET_RATE = 5.0f;				// ネット判定の確率

	/// <summary>
	/// ネットギリギリ判定の際の、パワーダウンの補正値
	/// </summary>
	public static float	ACTION_NET_DOWN_PARAM_RATE = 0.1f;

	/// <summary>
	/// At 0.9, the excite-match value is nine times ACTION_NET_DOWN_PARAM_RATE (0.1).
	/// </summary>
	public static float	ACTION_NET_DOWN_PARAM_RATE_EXCITE_MATCH = 0.9f;    // エキサイトマッチ時

	/// <summary>
	/// Starting at 0.0, the toss miss rate adds nothing unless some code changes this static field.
	/// </summary>
	public static float	RALLY_ACTION_TOSS_MISS_RATE = 0.0f;		// トスのミス率

	#endregion アクションの重み

	#endregion 定数

	#region ボンドスキルリプレイ演出強化

	/// <summary>
	/// This holds four SurfDef.SE entries. Reading it by index works only from 0 to 3, so any
	/// random pick must stay within the array's Length.
	/// </summary>
	public static SurfDef.SE[]		RANDAM_BASH_SE_LIST				= new SurfDef.SE[]
	{
		SurfDef.SE.RECEIVE_A,
		SurfDef.SE.RECEIVE_B,
		SurfDef.SE.LOG_BALL,
		SurfDef.SE.LOG_BALL2,
	};

	/// <summary>
	/// As a const, the 0.4 gap is compiled into its readers and cannot be tuned at runtime, unlike
	/// the list above.
	/// </summary>
	public const float RANDAM_BASH_BETWEEN							= 0.4f;		// 演出の間隔
	
	#endregion ボンドスキルリプレイ演出強化

	#region サポートセットアップのアイテムの説明のテキスト

	// アイテムの説明のテキスト　スタミナ
	public static string	SET_TIME_ITEM_EXPLANATORY_STAMINA = "スタミナが減っている選手はいません";
	// アイテムの説明のテキスト　テンションがMAXの場合
	public static string	SET_TIME_ITEM_EXPLANATORY_TENSION = "テンションはMAXです";
	// テキストの色
	public static string	SET_TIME_ITEM_EXPLANATORY_WARNING_COLOR = "\n[ff0000]";

	#endregion サポートセットアップのアイテムの説明のテキスト

	#region 棄権の確認テキスト

	/// <summary>
	/// The three retire prompts currently hold the same text, each ending in a line break. They are
	/// separate fields so that training, league and friend battles can each be reworded without
	/// affecting the others.
	/// </summary>
	public static string RETIRE_TEXT_TRAINING = "試合を諦めて棄権しますか？\n";							// 訓練所
	public static string RETIRE_TEXT_LEAGUE = "試合を諦めて棄権しますか？\n";							// リーグ用
	public static string RETIRE_TEXT_FRIEND_BATTLE = "試合を諦めて棄権しますか？\n";					// 対人戦用
	#endregion 棄権の確認テキスト
}
