using System;
using System.Collections.Generic;
using UnityEngine;

public class MasterDataEvol
{
	public int			nowEvol	= 0;
	public int			maxLv		= 0;
	/// <summary>
	/// Each array has one slot per rarity, sized by SurfDef.RARITY_MAX.
	/// </summary>
	public int[]		needItemFirst	= new int[ SurfDef.RARITY_MAX ];
	public int[]		needItemSecond	= new int[ SurfDef.RARITY_MAX ];
	public int[]		needItemThird	= new int[ SurfDef.RARITY_MAX ];
}


public class MasterDataItem
{
	// ItemMaster.json の ItemID.INDEX と同じにすること。
	public enum ItemID
	{
		NULL	= 0,				// 無し
		COIN,						// コイン
		GASHA_POINT,				// ガシャポイント
		RECOVERY_AP,				// AP回復
		RECOVERY_STAMINA,			// スタミナ回復
		RECOVERY_TENSHION,			// 気力増減
		LIMIT_SHOES,				// シューズ素材
		LIMIT_BIBS,					// 背番号プレート素材
		LIMIT_UNIFORM,				// ユニフォーム素材
		TICKET_LEAGUE,				// リーグチケット
		TICKET_GASHA,				// ガシャチケット
		TICKET_PREMIUM,				// プレミアムガシャチケット
	};

	// アイテムの種類、使用用途
	public enum ItemType
	{
		NULL	= 0,				// 無し
		COIN,						// コイン
		GASHA_POINT,				// ガシャポイント
		RECOVERY_STAMINA,			// スタミナ
		RECOVERY_TENSHION,			// 気力
		RECOVERY_AP,				// AP
		RECOVERY_LEAGUE,			// リーグ
		LIMIT_BREAK,				// リミットブレイク
		GASHA_TICKET,				// ガシャチケット
		MEMORY_MIX,					// メモリー合成
		EVENT_FEVER,				// イベント限界突破
		BOARD_BG,					// 思い出ボード - 背景
		BOARD_PIN,					// 思い出ボード - ピン
		BOARD_STICKER,				// 思い出ボード - ステッカー
		EVENT_CLUB_SPECIAL,			// 部活動編成 - 必殺技枠
	};

	// 消費アイテム画面で表示しないアイテム
	public static List<ItemType> ignoreItemList = new List<ItemType>() {ItemType.BOARD_BG, ItemType.BOARD_PIN, ItemType.BOARD_STICKER};

	public int			itemID			= 0;		// IDは basicIconIndex と一致
	/// <summary>
	/// Icon lookups must use iconID, since one icon can serve several item IDs.
	/// </summary>
	public int			iconID			= 0;		// アイコンとIDは違うものも存在する(無料ゲット石のアイコンは、ゲット石と同じ)
	public string		itemName		= null;		// 表示名
	public string		itemExplanatory	= null;		// 説明文
	public string		atlasName		= null;		// アトラス名
	public string		spriteName		= null;		// アイテムアイコンのスプライト名
	public ItemType		itemType		= ItemType.NULL;	// アイテムの種類
	/// <summary>
	/// When set, itemValue is shown as a percentage rather than a count.
	/// </summary>
	public bool			percentFlag		= false;	// 数量表示に%を使うか？
	public int			itemValue		= 0;		// 数量
	public DateTime		endDate;	// アイテムの期限
}
