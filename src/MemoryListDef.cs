/// <summary>
/// Screen states, display modes and fixed limits for the memory list. TITLE_NAME holds one title
/// per MemoryListSceneState in enum order, and MEMORY_COUNT_FORMAT takes two values, shown as
/// {0}/{1} after colour tags.
/// </summary>
public class MemoryListDef
{
	public enum MemoryListSceneState
	{
		MEMORY_LIST,
		MEMORY_DETAIL,
		PRESENT_BOX
	}

	public enum MemoryDisplayState
	{
		LEVEL,
		RARITY,
		NONE,
		ALL
	}

	public static string[] TITLE_NAME = new string[]
	{
		"メモリー一覧",
		"メモリー詳細",
		"プレゼント"
	};

	public static string MEMORY_COUNT_FORMAT = "[FFF100FF]所持数 [FFFFFFFF]{0}/{1}";

	public static UnityEngine.Vector3 STATUS_POSITION = new UnityEngine.Vector3(0f,-342f,0f);

	public const int ICON_LOADING_MAX = 24;

	// 最大表示Lv
	public const int LV_MAX_VIEW = 999;
	// 最大経験値表示
	public const int EXP_MAX_VIEW = 9999999;
	// 最大突破Lv表示
	public const int LIMIT_LV_VIEW = 9999;
	// 最大+突破表示
	public const int LIMIT_ADD_VIEW = 9999;

	// 詳細ウィンドウDepth
	public const int DETAIL_WINDOW_DEPTH = 9;
}
