/*
 * Holds shop display text and purchase settings: payment-dialog string tables are indexed by
 * NowConfType values, item-shop formats take counts and prices, and static fields plus nested
 * classes carry costs and item-set records.
 */
using System;
using System.Collections.Generic;

public class ShopDef 
{
	/// <summary>
	/// Order matters: NULL through ERROR_NO_COIN map to indexes 0 to 4 of the PAYMENT string
	/// arrays.
	/// </summary>
	public enum NowConfType {
		NULL,
		BOX,
		AP,
		TICKET,
		ERROR_NO_COIN
	}
	
    public const string POPUP_COIN_TEXT = "飛翔コインの初回購入には\n年齢確認が必要です。";
	public static string[] PAYMENT_TITLE_TXT = { "NONE", "メモリー枠の拡張", "AP回復", "リーグ参加権回復" ,"飛翔コイン不足" };
    /// <summary>
    /// Holds four entries, so only indexes 0 to 3 exist; the BOX format takes cost, added slots,
    /// then before and after counts.
    /// </summary>
    public static string[] PAYMENT_EXPLANATORY_FORMAT = { "NONE", "飛翔コインを{0}消費してメモリー枠を{1}拡張します\n{2}→{3}", "飛翔コインを{0}消費してAPを全回復します", "飛翔コインを{0}消費してリーグ参加権を全回復します" };
	public static string[] PAYMENT_NOW_STATUS_FORMAT = { "NONE", "メモリー所持枠{0}個", "AP{0}/{1}", "リーグ参加権{0}/{1}" };
	public static string[] PAYMENT_RESULT_TXT = { "NONE", "メモリー枠を拡張しました", "APを全回復しました", "リーグ参加権を全回復しました", "飛翔コインが不足しています。" };
	public static string[] PAYMENT_NG_RESULT_TXT = { "NONE", "メモリー枠は最大です", "APは減っていません", "リーグ参加権は減っていません", "飛翔コインが不足しています。" };
	
    // アイテムショップ表示用
    public const string ITEM_SHOP_AMOUNT_FORMAT = "あと{0}回";
    public const string ITEM_SHOP_PRICE_FORMAT = "{0} 消費";
    public const string ITEM_SHOP_INFINITY_TEXT = "";
    /// <summary>
    /// The text is wrapped in color markup tags.
    /// </summary>
    public const string ITEM_SHOP_CONTENT_FORMAT = "[565656FF]飛翔コインを{0}消費して{1}を購入します。[-]";
    public const string ITEM_SHOP_TOP_SPRITE_NAME = "item_shop_top_icon_";
    public const string ICON_SPRITE_NAME = "shop_item_icon_";

    /// <summary>
    /// Not initialized here, so each reads 0 until assigned.
    /// </summary>
    public static int NEED_STONE_NUM_BOX;
    public static int NEED_STONE_NUM_AP;
    public static int BOX_EXT_NUM;
	
    public class ItemSetTypeInfo
    {
        public int id;
        public int iconId;
        public DateTime endDate;
        public string name;
    }
	
    public class ItemSet
    {
        public int shopId;
        public ItemSetTypeInfo type;
		public System.DateTime endDate;

		public string name;
		public int iconId;
		public int buyNum;
		public int limitNum;
		public int price;

        public List<LeagueRewardItemData> rewardList;
    }
	
    public static int BIRTH_DAY_INPUT_LENGTH = 8; // 生年月日の入力値
}
