/*
 * Defines the league screen settings: scene IDs with matching title and description arrays,
 * list-status and button enums, the CharaData row for player lists, and popup, ranking and reward
 * layout values. LEAGUE_TITLE_TXT and LEAGUE_EXPLANATORY_TXT each hold ten entries, one per
 * LeagueSceneType value in order. The last three descriptions are empty, so HISTORY, MEMORY_DATEIL
 * and PRESENT_BOX show no description text.
 */
using UnityEngine;

public class LeagueDef
{
	//アクセスコマンド
	public enum LeagueSceneType
	{
		TOP,
		LIST,
		CHARACTER_DETAIL,
		BATTLE_PREP_FRIEND,
		BATTLE_PREP_TEAM,
		LEAGUE_REWARD,
		LEAGUE_RANKING,
		HISTORY,
		MEMORY_DATEIL,
		PRESENT_BOX,
	}
	//ステータス（リストで使用する
	public enum JoinStatus
	{
		NONE,
		JOIN,
		RANKING,
		REWARD,
	}
	//ボタンID
	public enum RankingBtnType
	{
		/// <summary>
		/// RANKING is 0 and LEAGUE is 1, the same positions as the two entries in
		/// RANKING_BTN_ICON_LABEL and RANKING_BTN_ICON_NAME. Index 0 pairs ランキング with ranking_icon.
		/// </summary>
		RANKING,
		LEAGUE,
	}
	
	
	
	public static string[] LEAGUE_TITLE_TXT = {
		"リーグ",
		"対戦相手一覧",
		"キャラクター詳細",
		"応援選択",
		"試合準備",
		"リーグ報酬",
		"ランキング",
		"リーグ成績",
		"報酬メモリー詳細",
		"プレゼント"};
	public static string[] LEAGUE_EXPLANATORY_TXT = {
		"リーグは自分のチームの実力を試す絶好の場です　リーグに参加して上位をめざそう！！",
		"対戦する相手を選択してください",
		"キャラクター詳細",
		"応援してくれるユーザーを選択しよう！",
		"試合に挑むチームを選択しよう！",
		"リーグの報酬はランクや順位でかわり、上位になるほど報酬は豪華になります",
		"ランキングは1時間ごとに更新されます。リーグに参加して上位をめざそう！！",
		string.Empty,
		string.Empty,
		string.Empty};
	
	public struct CharaData
	{
		public int status;
		public int courtMemberStatus;
		public string playerName;
		public int leaguePt;
		public int leagueRank;
		public int rankingRank;
		public int winCnt;
		public int loseCnt;
		public CharacterIcon mainChara;
	}
	
	public static float CHARA_ICON_HEIGHT = 200;
	
	// 画像名
	public static string RANK_SPRITE_NAME = "rank_";
	public static string CLASS_SPRITE_NAME = "class_";

	// テキスト
	public const string POPUP_TEXT = "リーグ参加権が不足しています。";
	/// <summary>
	/// {0} takes the number of days left, and [-] closes the colour tag opened just before it.
	/// </summary>
	public static string LEAGUE_END_LABEL = "あと[FFF700FF]{0}日[-]でシーズン終了!!";
	/// <summary>
	/// Ten placeholders split into two identical halves: {0} to {4} fill the start as {0}/{1}({2})
	/// {3}:{4}, and {5} to {9} fill the end after the ～.
	/// </summary>
	public static string DATE_LABEL = "{0}/{1}({2}) {3}:{4} ～ {5}/{6}({7}) {8}:{9}";
	/// <summary>
	/// A rank of 3 renders as 3位.
	/// </summary>
	public static string LEAGUE_RANK_FORMAT = "{0}位";
	//ポップアップ関係
	public static Vector3 POPUP_POSITION = new Vector3(0,50,0);
	public static FontStyle POPUP_FONT_STYLE = FontStyle.Normal;
	public static int POPUP_FONT_SIZE = 24;
	public static UILabel.Effect POPUP_LABEL_EFFECT = UILabel.Effect.None;
	public static int POPUP_SPACING_X = 1;
	public static Color POPUP_FONT_GRADIENT_COLOR = Color.white;
	public static Color POPUP_FONT_COLOR = Color.gray;
	public const string ITEM_ATLAS_NAME = "AtlasItemIcon";
	public static int REWARD_FRAME_SIZE = 77;
	public static int REWARD_ITEM_SIZE = 130;
	//画像
	public static string[] RANKING_BTN_ICON_LABEL = {"ランキング", "リーグトップ"};
	public static string[] RANKING_BTN_ICON_NAME = {"ranking_icon", "league_icon"};
	//ナビゲーション
	public const string RESULT_WIN_BONUS_FORMAT = "勝利({0}-{1})";
	/// <summary>
	/// Takes two numbers like RESULT_WIN_BONUS_FORMAT, so 1 and 3 give 敗北(1-3).
	/// </summary>
	public const string RESULT_LOSE_BONUS_FORMAT = "敗北({0}-{1})";
	public static int BG_SIZE_RANKING = 672;
	public static string BG_NAME_PICK_UP = "list_base_01";
	//詳細のボタンを移動
	public static Vector3 CHARA_DETAIL_SORTICON = new Vector3(262,354,0);
	//プレゼントのメッセージ
	public static string LEAGUE_RESULT_PRESENT_TEXT = "報酬をプレゼントに送りました";
	public static string USE_LEAGUE_TICKET_POPUP_TITLE = "リーグ参加権回復";
	public static int REWARD_MEMORY_DETAIL_DEPTH = 11;
	public const string RANKING_TAB_NAME = "TOP";
}
