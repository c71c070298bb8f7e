/*
 * Scene types, material kinds, UI text, colours and limits for memory mixing and limit breaking.
 * Both text arrays follow MemoryMixSceneType order. The rate structs group tuning values for
 * mixing into mixAdjustedList, a single static value that any code can read or replace.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemoryMixDef
{
	public enum MemoryMixSceneType
    {
		TARGET_SELECT,	// ターゲット選択
		MIX,			// メモリー合成
		ITEM_MIX,		// アイテム合成
		LIMIT_BREAK,	// 限界突破
		MATERIAL_SELECT,// 素材選択
        MIX_EFFECT,     // 合成演出

		PRESENT_BOX,	// プレゼント
    }

	public enum MemoryMixMaterialType
    {
		NONE,
		MEMORY,
		ITEM
	}

	public enum DispType
	{
		LV,
		RARITY,
		NON
	}

	/// <summary>
	/// Seven entries, one per MemoryMixSceneType member, with an empty title for MIX_EFFECT. Adding
	/// a scene type needs an entry here and one in MEMORYMIX_EXPLANATORY_TXT at the same position.
	/// </summary>
	public static string[] MEMORYMIX_TITLE_TXT = new string[]
	{
		"メモリー合成対象選択",
		"メモリー合成",
		"アイテム合成",
		"メモリー限界突破",
		"素材メモリー選択",
		string.Empty,
		"プレゼント"
	};

	public static string[] MEMORYMIX_EXPLANATORY_TXT = new string[]
	{
		"合成・限界突破させるメモリーを選択してください",
		"素材にするメモリーは5枚までセットできます",
		"合成するアイテムを選択してください",
		"メモリーを限界突破させます",
		"素材にするメモリーは5枚までセットできます",
        string.Empty,
		"プレゼント"
	};

	/// <summary>
	/// Matches the limit of five stated in the MIX and MATERIAL_SELECT explanatory texts, so
	/// changing one without the other makes the prompt wrong.
	/// </summary>
	public const int SELECTMEMORY_MAX_NUM = 5;
	public const int SELECITEM_MAX_NUM = 5;
    public const float MIX_RESULT_CHANGE_VIEW_TIME = 2f;

	public static UnityEngine.Color MIX_RESULT_NUMBER_COLOR = new Color(0.960784f, 0.447058f, 0f, 1f);
	public static UnityEngine.Color MIX_RESULT_PLUS_NUMBER_COLOR = new Color(0.26f, 0.6f, 0.11f, 1f);
	public static UnityEngine.Color ITEM_NOTENOUGH_NUMBER_COLOR = new Color(1f, 0f, 0f);
	public static UnityEngine.Color ITEM_NOTENOUGH_ICON_COLOR = new Color(0.5f, 0.5f, 0.5f);

	/// <summary>
	/// 確認ポップアップ
	/// </summary>
	public const string POPUP_TITLE = "確認";
	/// <summary>
	/// {0} is the item name and {1} the number of that item consumed.
	/// </summary>
	public const string FORMAT_ITEM_CONFIRM = "{0}を{1}個消費して合成を行います。\nよろしいですか？";
	public const string OK_BTN_LABEL = "OK";
	public const string MIX_CANCEL_LABEL = "キャンセル";
	public const string MIX_OK_LABEL = "合成！";
	public const string LIMIT_BREAK_CANCEL_LABEL = "キャンセル";
	public const string LIMIT_BREAK_OK_LABEL = "限界突破！";
	public const string LIMIT_BREAK_OK_WARNING_LABEL = "素材が足りません";
	public const string LIMIT_BREAK_MAX_LABEL = "これ以上限界突破できません";
    public const string LIMIT_BREAK_OK_WARNING2_LABEL = "最大Lvに到達していません";
    public const string CLEAR_BTN_LABEL = "選択\nクリア";

	public const string EXP_REMAINING = "あと";

	// 最大表示数
	public const int MIX_ITEM_MAX_VIEW = 999;
	// 最大必要数表示
	public const int REQUIRE_ITEM_MAX_VIEW = 99;
	// 最大経験値表示
	public const int MIX_EXP_MAX_VIEW = 9999999;

    /// <summary>
    /// One int per rarity, from 1 to 6.
    /// </summary>
    public struct MixRarityRate
    {
        public int rarity1;
        public int rarity2;
        public int rarity3;
        public int rarity4;
        public int rarity5;
        public int rarity6;
    }

    public struct MemoryMixAdjusted
    {
        public MemoryMixDef.MixRarityRate getExpRarity;
        public float getExpRate1;
        public float getExpRate2;
        public float needExpRate1;
        public float needExpRate2;
        public System.Collections.Generic.List<int> mixUseItemPointList;
        public MemoryMixDef.MixRarityRate paramUpRarity;
        public float paramUpRate1;
        public float paramUpRate2;
        public float minRate;
        public float eventExp;
    }

    /// <summary>
    /// A struct, so copying it into a local gives an independent copy, except for
    /// mixUseItemPointList, whose list object is still shared with this field.
    /// </summary>
    public static MemoryMixDef.MemoryMixAdjusted mixAdjustedList;

    public enum IconSizeType
	{
		SMALL,
		BIG
	}

    /// <summary>
    /// Colour tags in the same bracketed hex form that MemoryListDef.MEMORY_COUNT_FORMAT uses.
    /// </summary>
    public static string[] MIX_RESULT_COLOR_STRING = new string[]
    {
        "[ED5700FF]",
        "[21660CFF]"
    };
}
