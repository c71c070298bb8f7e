/*
 * Holds announcement constants: the notice categories, the preference key prefix, and banner
 * colours, icon names and layout sizes.
 */
using UnityEngine;

public class AnnounceDef
{

	//=========================================================================
	// ■ 定数
	//=========================================================================

	public enum AnnounceType
	{
		/// <summary>
		/// The four members match COLOR_TYPE and ICON_NAME by position, with NULL taking the first
		/// entry of each.
		/// </summary>
		NULL,
		IMPORTANT,		// お知らせ(重要)
		GASHA,			// ガシャ情報
		EVENT,			// イベント情報
	}

	public static string AnnouncePlayerPrefKey = "AnnounceKey_";

	// バナー関連
	public static Vector3 BANNER_START_POS = new Vector3( 10f, 510f, 0f );	// バナー初期化時の座標(要素Xは未使用)
	public static Color[] COLOR_TYPE = new Color[] { new Color( 0f, 150f/255f, 225f/255f ), new Color( 1f, 81f/255f, 81f/255f ), new Color( 225f/255f, 180f/255f, 0f ), new Color( 0f, 180f/255f, 30f/255f ) };

	public static string[] ICON_NAME = new string[] { "お知らせ", "重要","ガシャ", "イベント" };	// 各種別のアイコンのスプライト名

	public const string	SUB_TITLE_NAME		= "subtitle_bg";											// サブタイトルバーのスプライト名

	public const float	BANNER_HEIGHT		= 15f;							// バナー 1個分のサイズ
	/// <summary>
	/// Unlike VIEW_TOP_RATE_IPHONEX, this rate is a mutable static, so other code can replace it at
	/// run time.
	/// </summary>
	public static float m_ViewTopRate = 0.075f;
	public const float VIEW_TOP_RATE_IPHONEX = 0.15f;
}
