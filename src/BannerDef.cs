/*
 * Constants for the home banner carousel: prefab names, grid widths per banner type, display
 * timing, menu depths and scroll directions.
 */
using UnityEngine;

public class BannerDef
{

	//=========================================================================
	// ■ 定数
	//=========================================================================
	
	// Prefab名
	public static string[] PREFAB_NAME = new string[]{ "Banner", "LightBtn", "ConventionBanner" };	// PrefabID に対応
	/// <summary>
	/// Each value is an index into PREFAB_NAME, so SPECIAL_MEMORY (2) picks the third name.
	/// </summary>
	public enum PrefabID
	{
		BANNER = 0,
		LIGHT = 1,
		SPECIAL_MEMORY = 2
	}

	public static int[] GRID_WIDTH = new int[]{ 590, 650 };	// BannerType.NORMAL, BannerType.SPECIAL_MEMORY に対応

	/// <summary>
	/// 報酬種別：メモリ（ConventionHomeRewardIcon.setInfo の reward_type 2 と同じ）
	/// </summary>
	public const int REWORD_TYPE_MEMORY = 2;

	/// <summary>
	/// Values index GRID_WIDTH: NORMAL (0) gives 590 and SPECIAL_MEMORY (1) gives 650.
	/// </summary>
	public enum BannerType
	{
		NORMAL = 0,
		SPECIAL_MEMORY = 1
	}
	
	// 現在、イベント開催中を示したパネル
	public static Vector3 EventPopUpPosition = new Vector3( 0f, 70f, 0f );

	public const float MOVE_TIME = 5f;						// 1つのバナーを表示する時間
	
	public const int DEPTH_MENU_OPEN = 12;					// メニュー開くときのDepth
	public const int DEPTH_MENU_CLOSE = 2;					// メニュー閉じたときのDepth
	
	public enum BannerMoveDirection
	{
		MOVE_RIGHT,		// 過去のバナーに移動
		MOVE_LEFT,		// 未来のバナーに移動
	}
	
	public const int FIRST_BANNER_NO = 0;					// 過去バナーの最初のやつ
}
