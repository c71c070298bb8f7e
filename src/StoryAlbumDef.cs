/*
 * Titles, text formats and data records for the story album. TITLE_TXT and EXPLANATORY_TXT follow
 * SceneType order. DATE_LABEL takes ten values, five for the start and five for the end, each
 * group shown as {0}/{1}({2}) {3}:{4}.
 */
using System;

public class StoryAlbumDef
{
	public static string[] TITLE_TXT = new string[]
	{
		"部活日誌",
		"プレゼント",
		"メモリー詳細"
	};
	public static string[] EXPLANATORY_TXT = new string[]
	{
		"部活日誌画面です",
		string.Empty,
		string.Empty
	};

	public static string DATE_LABEL="【期間】{0}/{1}({2}) {3}:{4} ～ {5}/{6}({7}) {8}:{9} まで";

	public static string PAGE_TEXT="{0}ページ";

	public static string CONFIRMATION_TEXT="ストーリーを再生しますか？\n『{0}』";

	public static string NO_USE_POPUP_TITLE="ストーリーを所持していません。";

	public enum SceneType
	{
		TOP,
		PRESENT_BOX,
		MEMORY_DETAIL
	}

	public struct StoryData
	{
		public int id;
		public string name;
		public int priority;
		public string actorContent;
		public bool isRockNow;
	}

	public struct StoryMemoryData
	{
		public int id;
		public string name;
	}

	public struct PageData
	{
		public int eventID;
		public DateTime startDate;
		public DateTime endDate;
	}
}
