/*
 * Defines the tournament feature's scene list, per-scene header and help text, display strings,
 * participation-ticket recovery numbers and the struct behind the top screen. TITLE_TXT and
 * EXPLANATORY_TXT each have eight entries in SceneType order, so a scene cast to int picks its
 * text. The recovery constants are static and writable, so any reader sees the latest assigned
 * value.
 */
using UnityEngine;

public class ConventionDef
{
	public enum SceneType
	{
		TOP,
		BATTLE_ENEMY_LIST,
		BATTLE_PREP_FRIEND,
		BATTLE_PREP_TEAM,
		CONVENTION_REWARD,
		CONVENTION_RANKING,
		MEMORY_DATEIL,
		PRESENT_BOX,
	}

	public static string[] TITLE_TXT =
	{
		"チャンピオンズグランプリ",					// TOP
		"対戦相手一覧",								// BATTLE_ENEMY_LIST
		"応援選択",									// BATTLE_PREP_FRIEND
		"試合準備",									// BATTLE_PREP_TEAM
		"報酬一覧",									// CONVENTION_REWARD
		"ランキング",								// CONVENTION_RANKING
		"報酬メモリー詳細",							// MEMORY_DATEIL
		"プレゼント",								// PRESENT_BOX
	};

	public static string[] EXPLANATORY_TXT =
	{
		"大会画面です",								// TOP
		string.Empty,								// BATTLE_ENEMY_LIST
		string.Empty,								// BATTLE_PREP_FRIEND
		string.Empty,								// BATTLE_PREP_TEAM
		string.Empty,								// CONVENTION_REWARD
		string.Empty,								// CONVENTION_RANKING
		string.Empty,								// MEMORY_DATEIL
		string.Empty,								// PRESENT_BOX
	};

	/// <summary>
	/// {0} takes wins and {1} losses, so 5 and 2 give 5勝 2敗.
	/// </summary>
	public static string ACHIEVEMENT_TEXT = "{0}勝 {1}敗";
	/// <summary>
	/// {0} is placed on its own line after the lead-in text.
	/// </summary>
	public static string OPEN_TEXT_FORMAT = "開催まであと\n{0}";
	public static string OPEN_NOW_TEXT = "開催中!!";
	public static int OPEN_NOW_TEXT_FONT_SIZE = 26;
	/// <summary>
	/// Four placeholders: cost, amount recovered, and the before and after counts. With the values
	/// below, a recovery from 1 reads 飛翔コインを3消費して, then 参加権を1回復します, then 1→2 on separate lines,
	/// reaching POINT_MAX.
	/// </summary>
	public static string POINT_RECOVER_CONTEXT = "飛翔コインを{0}消費して\n参加権を{1}回復します\n{2}→{3}";
	public static string TICKET_NAME = "参加権";
	/// <summary>
	/// Recovery adds POINT_RECOVER_COUNT at a time, so going from 0 to this cap of 2 takes two
	/// recoveries.
	/// </summary>
	public static int POINT_MAX = 2;						//回復上限
	public static int POINT_RECOVER_COUNT = 1;				//回復数
	public static int POINT_RECOVER_TIME = 12;				//回復に必要な時間
	public static int POINT_RECOVER_COST = 3;				//回復に必要な飛翔コイン
	public static string BATTLE_RESULT_POINT_CONTENT = "累計獲得Ptは、過去10試合のベストスコアの合計です";
	public static string BATTLE_POINT_NAME = "獲得Pt";
	public static string BATTLE_TOTAL_POINT_NAME = "累計獲得Pt";
	public static string BATTLE_BASE_POINT_NAME = "基礎獲得Pt";
	public static string BATTLE_RESUTART_CONTENT_TEXT = "中断した試合データが存在します。再開しますか？\n※参加権を消費しません";
	public static string HISTORY_EMPTY_CONTEXT = "履歴がありません";
	public static string CHAMPION_NAME = "チャンピオンズグランプリ";
	public static string RANKING_EMPTY_TEXT = "ランキング集計中です";
	public static string TOP_BGM = string.Empty;
	public static string BATTLE_BGM = string.Empty;
	public static string BATTLE_BG = string.Empty;
	public static string BATTLE_RETIRE_TEXT = "試合を諦めて棄権しますか？";

	public struct ConventionTopData
	{
		public int rank;
		public int point;
		public int total;
		public int memberTotal;
		public int winCount;
		public int loseCount;
		public string startBtnText;
		public string teamText;
		public string historyContext;
		public string historyListText;
	}
}
