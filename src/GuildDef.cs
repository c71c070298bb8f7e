/*
 * Collects the settings for the club-room screens: enums for scenes, views, buttons, texts and
 * dialogs, plus constants and display strings. Several string arrays line up one-to-one, in order,
 * with an enum. BACKKEY_TITLE and EXPLANATORY_TEXT each have twelve entries, one per SceneID
 * value. TEXT has 26 entries for the 26 TextType values, and DONATION_CONFIRMATION_TEXT has seven
 * for DonationConfirmationID. Adding or reordering an enum member needs the matching array edited
 * the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDef
{
	//============================
	//コマンド
	//============================
	//遷移ID
	public enum SceneID{
		/// <summary>
		/// Values run from 0 to 11 in this order, the same order as the twelve entries of
		/// BACKKEY_TITLE and EXPLANATORY_TEXT. For instance, RAID_BOSS_DETAIL is 10, and
		/// BACKKEY_TITLE[10] is 激闘詳細.
		/// </summary>
		TOP,
		MEMBER_LIST,
		SEARCH,
		ESTABLISHMENT,
		SEARCH_RESULT,
		DONATION_MEMORY,
		MISSION,
		PRESENT_BOX,
		MEMORY_DETAIL,
		RAID_BOSS_REWARD,
		RAID_BOSS_DETAIL,
		RAID_BOSS_REWARD_MEMORY_DETAIL,
	}
	//部員一覧画面
	public enum MemberListViewType
	{
		MEMBER_LIST,
		REQUEST_LIST,
	}
	//オプションボタンの種類
	public enum OptionBtnType
	{
		POLITY,
		AUTO_APPROVAL,
	}
	//オプション
	public enum OptionApprovalAutoType
	{
		OFF,
		ON,
		//全自動承認を予約して部員リストに戻る
		ALL_OFF,
	}
	//テキストID
	public enum TextType
	{
		/// <summary>
		/// Each value n lines up with TEXT[n]. For example, SCHOOL_ATTENTION_FIRST_FORMAT is 17,
		/// and TEXT[17] is the only entry with placeholders, so a new member needs its string
		/// inserted at the same position.
		/// </summary>
		SEARCH_NONE,
		ESTABLISHMENT,
		GUILD_OUT_CONFIRMATION,
		GUILD_OUT_OK,
		GUILD_OUT_NG,
		SUB_LEADER_CONFIRMATION,
		FORCED_RETREAT_CONFIRMATION,
		FORCED_RETREAT_OK,
		FORCED_RETREAT_NG,
		APPROVAL_CONFIRMATION,
		APPROVAL_OK,
		APPROVAL_NG,
		REJECTION_CONFIRMATION,
		REJECTION_OK,
		REJECTION_NG,
		REQUEST_ATTENTION,
		SCHOOL_ATTENTION,
		SCHOOL_ATTENTION_FIRST_FORMAT,
		BOSS_CLEAR_ATTENTION,
		EVENT_REWARD_ATTENTION,
		CHANGE_GUILD_MESSAGE_TITLE,
		CHANGE_GUILD_MESSAGE_ATTENTION,
		CHANGE_MEMBER_MESSAGE_TITLE,
		CHANGE_MEMBER_MESSAGE_ATTENTION,
		CHANGE_MESSAGE_OK,
		CHANGE_MESSAGE_NG,
	}
	//部長アイコンボタンの見た目
	public enum MemberIconBtnViewType
	{
		TOP_ICON,
		LEADER_ICON,
		SUB_LEADER_ICON,
		MEMBER_ICON,
		REQUEST_ICON,
		OTHER_ICON,
	}
	//寄付ダイアログの種類
	public enum DonationConfirmationID
	{
		/// <summary>
		/// Values 0 to 6 line up with the seven DONATION_CONFIRMATION_TEXT entries. END_TEXT, at 6,
		/// holds the closing question rather than a donation case of its own.
		/// </summary>
		COIN,
		NORMAL,
		EQUIP,
		RARITY,
		DRESS,
		EQUIP_AND_RARITY,
		END_TEXT,
	}
	//ボス出現状態
	public enum BossTopViewState
	{
		NOW_OPEN, //討伐時間内
		CLEAR, //トップ5内
		REWARD_RECEIPT,
		END, // 戦ったけどトップ5じゃない || ボス戦してない
	}
	//============================
	//部活動ガイドラインのドキュメントビューID
	public const int GUILD_BETA_VIEW_ID = 1;
	//コインを使用した場合、１００枚に対してガシャチケ１枚獲得できる
	public const int DONATION_COIN_VALUE = 100;
	//寄付押下をして連続で有効になるまでの時間
	public const float DONATION_LONG_TAP_TIME = 1.0f;
	//最初のスピード
	public const float DONATION_FIRST_SPEED_TIME = 0.1f;
	//スピードを上げていく時間
	public const float DONATION_ADD_SPEED_TIME = 0.03f;
	//最速スピード
	public const float DONATION_MAX_SPEED_TIME = 0.01f;
	//選択できるメモリーの数
	public const int DONATION_MEMORY_MAX = 5;
	//検索条件
	public const int SEARCH_RANK_MAX = 99;
	public const int SEARCH_RANK_RANGE = 10;
	//初期の部活名
	public const string DEFULT_GUILD_NAME = "ドンピシャマッチ部";
	//リクエストの表示最大数
	public const int REQUEST_SPRITE_RANGE = 30;
	//部室紹介文の全角文字数
	public const int MAX_GUILD_INPUT_MESSAGE = 50;
	//部室メッセージの全角文字数
	public const int MAX_MEMBER_INPUT_MESSAGE = 50;
	//寄付メダル数の最大値 8桁
	public const int ICON_DONATION_VIEW_MAX = 99999999;
	/// <summary>
	/// Indexes 8 and 11 hold the same title, so MEMORY_DETAIL and RAID_BOSS_REWARD_MEMORY_DETAIL
	/// get identical header text.
	/// </summary>
	public static string[] BACKKEY_TITLE = {
		"部室",
		"部員一覧",
		"部室検索",
		"部室設立",
		"部室検索結果",
		"寄付メモリー選択",
		"部室ミッション",
		"プレゼント",
		"報酬メモリー詳細",
		"報酬受け取り",
		"激闘詳細",
		"報酬メモリー詳細"};
	//説明文
	public static string[] EXPLANATORY_TEXT = {
		"仲間を集めて激闘に備えよう!!",
		"部員メンバーの一覧です",
		"入りたい部室を検索しよう!!",
		"オリジナルの部室を作ろう!!",
		"入りたい部室を選択しよう!!",
		"寄付するメモリーは5枚まで選択できます",
		"部室ミッションの内容と報酬を確認できます",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty};
	//上部ボタン
	public static string AUTO_APPROVAL_BTN_NAME = "自動承認";
	//文字数制限
	public static int GUILD_NAME_MAX = 12;
	//寄付コイン関係
	public static string DONATION_COIN_FORMAT = "消費{0} (所持枚数{1})";
	/// <summary>
	/// Takes the same {0} cost and {1} held count as DONATION_COIN_FORMAT, but places a colour tag
	/// before each part.
	/// </summary>
	public static string DONATION_COIN_NOTENOUGH_FORMAT = "[FF0000FF]消費{0} [FFFFFFFF](所持枚数{1})";
	/// <summary>
	/// Only the COIN entry takes an argument, {0} for the coin count; 300 gives メモリーコインを300枚.
	/// Entries 2 to 5 close their colour spans with [-], and entry 4 starts with a line break.
	/// </summary>
	public static string[] DONATION_CONFIRMATION_TEXT = {
		"メモリーコインを{0}枚\n部室に寄付します",
		"選択したメモリーを寄付します",
		"[EE3B44]装備中[-][565656FF]のメモリーを寄付します\n[-]",
		"[EE3B44]★3以上[-][565656FF]のメモリーを寄付します\n[-]",
		"\n[EE3B44]きせかえメモリー[-][565656FF]を寄付します\nメモリーに対応する衣装へきせかえを\n行うことができなくなります\n[-]",
		"[EE3B44]装備中[-][565656FF]および\n[-][EE3B44]★3以上[-][565656FF]のメモリーを寄付します\n[-]",
		"\n[565656FF]本当に寄付してもよろしいですか？[-]"};
	//テキスト
	public static System.Collections.Generic.Dictionary<int, string> SCHOOL_COLOR_LIST = new System.Collections.Generic.Dictionary<int, string>();
	/// <summary>
	/// The open position is further left and higher than REWARD_BTN_POS: x 45 against 230, and y
	/// -65 against -130.
	/// </summary>
	public static Vector3 REWARD_BTN_OPEN_POS = new Vector3(45, -65.0f, 0);
	public static Vector3 REWARD_BTN_POS = new Vector3(230,-130.0f, 0);
	//=================================
	//定数
	//=================================
	public static int RANK_MAX = 99;
	/// <summary>
	/// Entry 17 puts {0} inside square brackets, the same bracket form the colour tags use, with
	/// {1} right after it. No other entry takes arguments.
	/// </summary>
	public static string[] TEXT= {
		"検索条件が指定されていません",
		"[565656FF]部室を設立しますか\n\n[C41F00FF]※選択した所属高校は後から変更できません",
		"本当に退部しますか？",
		"部室から退部しました",
		"退部に失敗しました",
		"副主将に任命しますか？",
		"本当に強制退部しますか？",
		"強制退部しました",
		"強制退部に失敗しました",
		"入部申請を承認しますか？",
		"承認しました",
		"承認できません",
		"入部申請を拒否しますか？",
		"入部申請を拒否しました",
		"入部申請の拒否に失敗しました",
		"一度に申請できる部室は最大1つまでです\n申請する度に過去の申請は取り消されます",
		"※所属高校は後から変更できません",
		"[565656FF]『[{0}]{1}[565656FF]』でよろしいですか？\n\n[C41F00FF]※選択した高校は後から変更できません",
		"勝利報酬を受け取ることができます",
		"未受取報酬は24時間を越えると削除されます",
		"紹介文編集",
		"紹介文を入力してください\n50文字まで入力できます",
		"部員メッセージ編集",
		"部員メッセージを入力してください\n50文字まで入力できます",
		"部員メッセージを変更しました",
		"部員メッセージの変更に失敗しました"};
	public static string FOTTER_TEXT = string.Empty;
	/// <summary>
	/// With 12 and 30 this gives 部員数 12/30, while MEMBER_COUNT_FORMAT_TOP gives just 12/30.
	/// </summary>
	public static string MEMBER_COUNT_FORMAT = "部員数 {0}/{1}";
	public static string MEMBER_COUNT_FORMAT_TOP = "{0}/{1}";
	/// <summary>
	/// {0} is filled in between the 「」 quotes.
	/// </summary>
	public static string REQUEST_FORMAT = "部室「{0}」に入部申請中";
}
