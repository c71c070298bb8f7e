/// <summary>
/// Sort kinds with their display names and view-change texts. SORT_NAME has 18 entries in SortType
/// order, and NULL_MAX equals 18, with MAX, MAX_SORT and EXEPTION as aliases of that count.
/// </summary>
public class SortDef
{
	public enum SortType
	{
		TOTAL,
		SCHOOL,
		LV,
		RARITY,
		GET,
		FAVORITE,
		ID,
		SERVE,
		RECEIVE,
		TOSS,
		SPIKE,
		BLOCK,
		POW,
		SPD,
		TEC,
		BRN,
		STM,
		JMP,
		NULL_MAX,
		//別名（ソート種別数）
		MAX = NULL_MAX,
		MAX_SORT = NULL_MAX,
		EXEPTION = NULL_MAX,
	}

	public enum SortResult
	{
		EQUAL,
		DOWN = -1,
		UP = 1
	}

	public static string[] SORT_NAME = new string[]
	{
		"総合力",
		"学校",
		"LV",
		"レアリティ",
		"入手順",
		"ロック",
		"キャラクター",
		"サーブ",
		"レシーブ",
		"トス",
		"スパイク",
		"ブロック",
		"POW",
		"SPD",
		"TEC",
		"BRN",
		"STM",
		"JMP"
	};

	public static string CHANGE_VIEW_TEXT="表示順切替\n[fff100]{0}";
	public static string NOW_BTN_VIEW_TEXT="現在の表示：{0}";

	public const int POPUP_PIVOT_CENTER_COUNT = 8;
}
