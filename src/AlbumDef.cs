/*
 * Constants for the album screens: the scene states, the title text for each state, and paging
 * sizes for the memory list.
 */
using UnityEngine;

/// <summary>アルバム定義クラス.</summary>
public class AlbumDef
{
    //=========================================================================
    // ■ 列挙
    //=========================================================================
	/// <summary>アルバムのステータス.</summary>
	public enum AlbumSceneState
	{
		/// <summary>
		/// These members are in the same order as the three ALPBUM_TITLE_TXT entries, so their
		/// positions match.
		/// </summary>
		ALBUM_LIST,		// メモリー一覧
		ALBUM_DETAIL,	// メモリー詳細
		PRESENT_BOX,	// プレゼント一覧
	}
	
	/// <summary>アルバムのタイトル文言.</summary>
	public static string[] ALPBUM_TITLE_TXT = new string[] 
	{ 
		"アルバム",
		"メモリー詳細",
		"プレゼント",
	};
	
	/// <summary>ページ毎のメモリー表示数.</summary>
	public const int PAGE_MEMORY_COUNT = 20;	// 仕様書より20
	
	/// <summary>メニューとして表示可能な最小値のページ.</summary>
	public const int FIRST_PAGE_INDEX = 1;		// PageNumが少ないとき用
}
