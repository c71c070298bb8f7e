/*
 * Defines the exchange shop's scenes, reward types, JSON key names, endpoint paths, title text,
 * selection colors and display depths. The nested API structs group key strings under names that
 * match the two path constants, and EXCHANGE_ID and price appear in both groups with the same
 * strings. The three depth values set how exchange panels stack when they switch between active
 * and inactive.
 */
using UnityEngine;

public class ExchangeDef
{
	// シーンタイプ
	public enum SceneType
	{
		EXCHANGE_ITEM_LIST,
		PRESENT_BOX,
		MEMORY_DETAIL,
	}

	// TgtType
	public enum TgtType
	{ 
		/// <summary>
		/// Numbering starts at 1, so a value of 0 matches neither member.
		/// </summary>
		ITEM = 1,
		MEMORY = 2,
	}

	public struct API
	{
		public struct LIST
		{
			/// <summary>
			/// Each constant is a key string looked up in a response, so changing one here changes
			/// which field is read.
			/// </summary>
			public const string TAB_NAME_LIST         = "tab_name";
			public const string EXCHANGE_LIST         = "exchange_list";
			public const string EXCHANGE_ID           = "exchange_id";
			public const string EXCHANGE_CURRENT_NUM  = "user_exchange_num";
			public const string EXCHANGE_LIMIT_NUM    = "limit_num";
			public const string EXCHANGE_END_DATE     = "end_date";
			public const string SRC_ITEM_ID           = "use_item_id";
			public const string SRC_ITEM_NAME         = "use_item_name";
			public const string SRC_ITEM_NUM          = "price";
			public const string TGT_TYPE              = "reward_type";
			public const string TGT_ITEM_ID           = "reward_item_id";
			public const string TGT_MEMORY_DATA       = "reward_memory_data";
			public const string TGT_NAME              = "reward_name";
			public const string TGT_NUM               = "reward_num";
			public const string TAB_TYPE              = "type";
		}
		public struct ITEMEXCHANGE
		{
			public const string EXCHANGE_ID           = "exchange_id";
			public const string PRICE                 = "price";
			public const string NUM                   = "num";
			public const string AFTER_SRC_ITEM_COUNT  = "user_item_count";
			public const string EXCHANGE_NUM          = "buy_num";
			public const string RESULT_MESSAGE        = "result_message";
		}
	}

	// タイトル名
	public static string[] TITLE_NAME =
	{
		"坂ノ下商店交換所", // EXCHANGE_ITEM_LIST
		"プレゼント",		// PRESENT
		"メモリー詳細",		// MEMORY_DETAIL
	};

	// 交換アイテムの選択画面で使ってる
	public static Color SELECT_COLOR = new Color(0.99f, 0.99f, 0.99f);		// 選択時
	/// <summary>
	/// A Color built from three arguments keeps alpha at 1, so only brightness differs: near white
	/// when selected and half gray otherwise.
	/// </summary>
	public static Color NO_SELECT_COLOR = new Color(0.5f, 0.5f, 0.5f);		// 非選択時

	// 交換できる上限数が無制限のときに表示用の「∞」がくるのでそれの定数
	public const string INFINITY_CODE = "∞";

	public const string API_URL_PREFIX_LIST = "exchange/list";
	public const string API_URL_PREFIX_EXCHANGE = "exchange/itemexchange";

	// Depthは新規シーンなどが出ると、ヘッダーのMenuBackerが出るシーン用に現在一つ前に下がる設定になる。
	public const int ACTIVE_DEPTH		= 7;	// disableからActiveに変更した際のDepth
	public const int NO_ACTIVE_DEPTH 	= 1;	// ActiveからDisableに以降した際のDepth
	/// <summary>
	/// Eleven is above both ACTIVE_DEPTH's 7 and NO_ACTIVE_DEPTH's 1.
	/// </summary>
	public const int MEMORY_DETAIL_DEPTH = 11;	// メモリー排出でたときにループしている場合対応
}
