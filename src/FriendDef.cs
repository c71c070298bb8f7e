/*
 * Defines the friend feature's scene list, per-scene title and help text, approval decision types,
 * the FriendData struct for list rows, layout numbers, text wrap limits and count formats.
 * FRIEND_TITLE_TXT and FRIEND_EXPLANATORY_TXT each have twelve entries in FriendSceneType order,
 * so a scene value cast to int selects its text. allGreetingVoiceListWait is a static dictionary
 * created empty and shared by every reader, with string keys and long values.
 */
using System;
using UnityEngine;

public class FriendDef
{
	// フレンドシーンの種類
	public enum FriendSceneType
	{
		TOP,							// フレンドTOP
		LIST,							// フレンド一覧
		SEARCH,							// フレンド検索
		APPROVAL,						// フレンド承認
		APPLYING,						// フレンド申請中
		CHARA_DETAIL_LIST,						// フレンド一覧キャラ詳細
		CHARA_DETAIL_SEARCH,					// フレンド検索キャラ詳細
		CHARA_DETAIL_APPROVAL,					// フレンド承認キャラ詳細
		CHARA_DETAIL_APPLYING,					// フレンド申請中キャラ詳細
		BATTLE_PREP_FRIEND,						// 応援選択
		BATTLE_PREP_TEAM,						// 試合準備
		PRESENT_BOX,							// プレゼントBOX
	}

	public static string[] FRIEND_TITLE_TXT =
	{
		"フレンド",									// TOP
		"フレンド一覧",								// LIST
		"フレンド検索",								// SEARCH
		"フレンド承認",								// APPROVAL
		"フレンド申請中",								// APPLYING
		"キャラ詳細",								// CHARA_DETAIL_LIST
		"キャラ詳細",								// CHARA_DETAIL_SEARCH
		"キャラ詳細",								// CHARA_DETAIL_APPROVAL
		"キャラ詳細",								// CHARA_DETAIL_APPLYING
		"応援選択",									// BATTLE_PREP_FRIEND
		"試合準備",									// BATTLE_PREP_TEAM
		"プレゼント",								// PRESENT_BOX
	};

	/// <summary>
	/// The limit of 30 in the approval text is the same number as FRIEND_APP_MAX_COUNT, so changing
	/// one calls for changing the other.
	/// </summary>
	public static string[] FRIEND_EXPLANATORY_TXT =
	{
		"フレンドメニューを選択してください",			// TOP
		"あなたのフレンド一覧です",					// LIST
		"検索したいユーザーのIDを入力してください",			// SEARCH
		"フレンド申請は30件以上受け取れません。また90日を経過した申請は自動的に拒否されます",	// APPROVAL
		"フレンド申請中",								// APPLYING
		"キャラ詳細",								// CHARA_DETAIL_LIST
		"キャラ詳細",								// CHARA_DETAIL_SEARCH
		"キャラ詳細",								// CHARA_DETAIL_APPROVAL
		"キャラ詳細",								// CHARA_DETAIL_APPLYING
		"応援してくれるユーザーを選択しよう！",				// BATTLE_PREP_FRIEND
		"試合に挑むチームを選択しよう！",				// BATTLE_PREP_TEAM
		string.Empty,								// PRESENT_BOX
	};

	public enum DecisionType{
		DENIAL,
		APP,
		OTHER,
	}

	/// <summary>
	/// Only DENIAL and APP have text, so indexing with OTHER (2) is past the end and throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string[] DECISION_SUB_TXT =
	{
		"このユーザーの申請を拒否しますか？",		// DENIAL
		"このユーザーの申請を許可しますか？",		// APP
	};

	//最終ログインの表示最大数(これが入るものは最終ログイン最大数の表記を出す)
	public static int FRIEND_MAX_LAST_LOGIN = 30;	

	//フレンド検索承認の表示最大数
	public enum MAX_VIEW_TYPE
	{
		DEFAULT,			//デフォルト
		NOW,				//現在数
		MAX,				//最大数
		ALL,				//全部ダウンロード
	}

	//フレンド情報表示用の構造体
	public struct FriendData
	{
		public int uniqueID;
		public int playerID;
		public String playerName;
		public String freeWord;
		/// <summary>
		/// A lastLogin that has never been set holds DateTime.MinValue, the struct default.
		/// </summary>
		public DateTime lastLogin;
		public int rank;
		public CharacterIcon mainChara;
		public MemoryData mainMemoryData;
		public int totalPower;
		public int courtMemberPower;
		public int cheerPower;
		public int guildID;
		public string guildName;
	}

	/// <summary>
	/// Separate from DecisionType: here NG is 0 and OK is 1.
	/// </summary>
	public enum FriendDecisonType
	{
		NG,
		OK
	}

	public static float FRIEND_ICON_HEIGHT = 330f;
	public static float FRIEND_DISPLAY_ADJUSTMENT = 16.4f;
	public static float FRIEND_PANEL_HEIGHT = -27.74f;		//フレンド一覧ページめくりのパネルの長さ

	public static float SCROLL_BAR_FULL = 1.0f;				//スクロールバー最大値

	public const int FRIEND_ICON_RANK_MAX_VIEW = 999;

	//テキストログ改行コードの管理
	public static string START_A_NEW_LINE = "\n";
	public static string CONTENT_ELLIPSIS = " . . .";
	/// <summary>
	/// Under these limits the two displayed rows hold at most 29 + 27 = 56 characters.
	/// </summary>
	public static int FIRST_ROW_LIMIT = 29;						//一行目の文字数制限
	public static int SECOND_ROW_LIMIT = 27;					//二行目以降の文字数制限
	public static int DISPLAY_ROW_LIMIT = 2;

	//フレンド数通達
	public static  string FRIEND_COUNT_FORMAT = "[FEF905]フレンド[-] {0}/{1}";
	/// <summary>
	/// For example, 5 waiting out of FRIEND_APP_MAX_COUNT's 30 gives 承認待ち 5/30, with the label in
	/// the tag's color and the numbers after [-].
	/// </summary>
	public static  string FRIEND_APP_COUNT_FORMAT = "[FEF905]承認待ち[-] {0}/{1}";
	public static int FRIEND_APP_MAX_COUNT = 30;

	//一言用の握手ボイス
	public static int ALL_GREETING_NUM = 10;                                         //握手用のボイスファイルの全再生回数
	public static string ALL_GREETING_BTN_LABEL = "人握手";								//通常時
	public static string ALL_GREETING_BTN_DOWN_LABEL = string.Empty;					//押下時

	//ボイスファイルの全再生タイマー
	public static System.Collections.Generic.Dictionary<string, long> allGreetingVoiceListWait = new System.Collections.Generic.Dictionary<string, long>();

}
