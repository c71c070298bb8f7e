/*
 * Holds memory-card display settings: a direction enum with per-direction scales, level and EXP
 * format strings, star sizes, count caps, detail window positions and asset names. MemoryDirection
 * values run from 0 to 2 and line up with the three entries of MEMORY_DIRECTION_SIZE and
 * MEMORY_DIRECTION_LOADING_OBJ_SIZE. VERTICAL (1) stretches y by 1.56 and HORIZONTAL (2) stretches
 * x.
 */
using UnityEngine;

//==========================================================
// MemoryDef
// メモリー関連のパラメーター
//==========================================================
public class MemoryDef
{

	//-----------------------------------------
	//定数
	//-----------------------------------------

	// メモリーの縦・横情報
	public enum MemoryDirection
	{
		FRONT		= 0,	//未設定（MEMORY_DIRECTION_SIZE の 0 番）
		VERTICAL	= 1,
		HORIZONTAL	= 2,
	}

	//メモリーデータ
	public struct MemoryData
	{
		public string name;
		public int id;
		public int rarity;
		public Character.Status status;
		public MemoryDef.MemoryDirection direction;
	}
	
	// メモリーサイズ
	// 通常時
	public static Vector3[] MEMORY_DIRECTION_SIZE = new Vector3[]
	{
		new Vector3( 1.00f, 1.00f, 1.00f ),
		new Vector3( 1.00f,	1.56f, 1.00f ),
		new Vector3( 1.56f,	1.00f, 1.00f )
	};
	
	/// <summary>
	/// Each stretched axis here is about 1/1.56 of the matching MEMORY_DIRECTION_SIZE entry, so
	/// multiplying the two scales gives about 1.0 on every axis for every direction.
	/// </summary>
	public static Vector3[] MEMORY_DIRECTION_LOADING_OBJ_SIZE = new Vector3[]
	{
		new Vector3(	1.0f,				1.0f,				1.0f),
		new Vector3(	1.0f, 				0.641025651f, 		1.0f),
		new Vector3(	0.641025651f, 		1.0f, 				1.0f),
	};
	
	public const string	LV_NAME								= "LV";
	/// <summary>
	/// {0} goes before the slash and {1} after it, each in its own colour; LV_MAX_UP_FORMAT has the
	/// same text.
	/// </summary>
	public const string EXP_FORMAT							= "[F57200FF]{0}[808080FF]/{1}";
	
	/// <summary>
	/// Holds only an opening colour tag, with no text after it.
	/// </summary>
	public static string MAIN_MEMORY_BONUS					= "[F57200]";
	
	public const string LV_MAX_UP_FORMAT					= "[F57200FF]{0}[808080FF]/{1}";
	/// <summary>
	/// Already contains the level 1 instead of a placeholder.
	/// </summary>
	public const string REWARD_LV_LABEL						= "[F57200FF]1";

	//評価システムへ変更
	public const int STAR_SIZE_BIG							= 143;
	public const int STAR_SIZE_MIDDLE						= 41;
	public const int STAR_SIZE_SMALL						= 21;
	
	public const int STAR_NORMAL_VIEW_COUNT					= 5;
	
	public const string COLLOR_CODE_WHITE					= "[FFFFFF]";
	
	//所有枚数の制限
	public const int MAX_COUNT_VIEW							= 9999;
	public const int DISPLAY_LIMIT_ADD						= 9999;
	
	public static Vector3 DETAIL_POS						= new Vector3(920, -979, 0);
	public static Vector3 DETAIL_LVUP_POS					= new Vector3(  0, -979, 0);
	public static Vector3 DETAIL_DEF_POS					= new Vector3(  0, -354, 0);
	
	public static Vector3 DETAIL_WINDOW_CREATE_POSITION  	= new Vector3(900, 0, 0);
	
	//き・5の進化要求枚数
	public static int RARITY6_NEED_ADDITION					= 1;
	public const string RARITY6_EVOLUTION_ASSET_NAME		= "a";
	
	public const string MEMORY_EFFECT_B_ASSET_NAME			= "b";
	
	public const string RARITY6_RAID_MEMORY					= "RaritySixRaidMemory";
	
	// メモリー強化詳細の獲得EXP表示
	public const string GET_EXP_FORMAT						= "[3B3B3BFF]獲得EXP   {0}[-]";
	/// <summary>
	/// {0} is shown before the arrow and {1} after it in a second colour, so 100 and 150 read 獲得EXP
	/// 100→150 once the tags are stripped. The MATERIAL pair below drops the label and first
	/// colour.
	/// </summary>
	public const string GET_EXP_CAMPAIGN_FORMAT				= "[3B3B3BFF]獲得EXP   {0}→[-][F57200]{1}[-]";
	public const string GET_EXP_MATERIAL_FORMAT				= "{0}";
	public const string GET_EXP_MATERIAL_CAMPAIGN_FORMAT	= "{0}→[F57200]{1}[-]";
}
