/*
 * Gathers the home-screen settings: present-box result texts, list sizing and load limits, the
 * Live2D label window layout and timing, banner and chart positions, and data shapes for announce
 * icons and presents. PresentData carries one received present, with PresentType telling items
 * from memories. LoadPhase lists the loading steps, with LOGIN_BONUS between LOADING and END.
 */
using UnityEngine;


public class HomeDef {

	//「プレゼント」の受け取り
	public const string PRESENT_RESULT_TITLE = "確認";
	public const string PRESENT_RESULT_TITLE_NG = "メモリーが所持枠をオーバーしています。\nメモリー枠の拡張をしてください。";
	/// <summary>
	/// {0} takes the number of presents received. PRESENT_RESULT_TEXT_MULTI starts with 件, so it
	/// reads correctly only after a count.
	/// </summary>
	public const string PRESENT_RESULT_MULTI_TITLE = "プレゼントを{0}件受け取りました";
	public const string PRESENT_RESULT_TEXT_NORMAL = "プレゼントを受け取りました。";
	public const string PRESENT_RESULT_TEXT_MULTI = "件のプレゼントを受け取りました。";
	public const string PRESENT_RESULT_TEXT_NONE = "アイテムがありません。";
	public const string PRESENT_CAUTION_TXT = "プレゼントは90日を超えると削除されます";
	public const int PRESENT_RESULT_NONE_DEPTH = 15;

	/// <summary>
	/// Index 0 holds the literal text null, not a null reference, and indexes 3 and 4 name the same
	/// sprite.
	/// </summary>
	public static string[] PRESNET_REWARD_MEMORY_ICON_NAME = {"null", "rank_01","rank_03","rank_05","rank_05"};

	//プレゼントの一個あたりの高さ
	public static float PRESENT_ITEM_HEIGHT = 150;
	//データー生成する数の上限値
	public static int PRESENT_LOAD_VALUE = 10;
	//データー生成する数の上限値（ボタン
	public static int PRESENT_GET_VALUE = 10;
	//強制取得する上限値
	public static int PRESENT_FORCLOAD_VALUE = 5;
	
	//・****Live2Dの状態を表すラベル用ウィンドウ***********************
	//生成、破棄用
	public const string LIVE2D_WINDOW_NAME = "Live2DLabelWindow";
	//座標
	public static Vector3 LIVE2D_LABEL_WINDOW_POS		= new Vector3( 0, -455, 0);
	//スケール
	public static Vector3 LIVE2D_LABEL_WINDOW_SCALE	= new Vector3( 1, 0.8f, 1);
	//文字間隔
	public static int LIVE2D_LABEL_SPACING	   = 15;
	//破棄するまでの時間
	public static float LIVE2D_LABEL_WINDOW_DESTROY_TIME = 4.0f;
	//Live2Dモデルを変更をする時間
	public static float LIVE2D_MODEL_CHANGE_DELAY = 0.8f;

	//アニメーションを変更をする時間(画像用 静止画(1.5秒くらい)分ディレイしてモーション変更が入る)
	public static float LIVE2D_IMG_MODEL_CHANGE_DELAY = 1.8f;
	
	//アップデータ用
	//チャート右端　戻る　領域
	public static Vector3 CHART_PANEL_POS	= new Vector3(65, 0, 0);

	//コンベンションバナー
	public static Vector3 CONVENTION_BTN_POSITION	= new Vector3(0,-15,0);
	/// <summary>
	/// The open position is 25 units higher than CONVENTION_BTN_POSITION (y 10 against -15).
	/// </summary>
	public static Vector3 CONVENTION_BTN_OPEN_POSITION	= new Vector3(0,10,0);
	public const string ANNOUNCE_ICON_SPRITE_NAME = "information_";

	//アイコン情報
	public struct AnnouceIcon
	{
		public ABSprite Sprite;
		public CountBallon CountBalloon;
		public UIButton Btn;
	}

	//アイコンの状態
	public enum AnnounceType
	{
		/// <summary>
		/// Values start at 1, so default(AnnounceType), which is 0, matches neither member.
		/// </summary>
		NEW = 1,
		NONE = 2,
	}
	//取得出来るアイテムの種類
	public enum PresentType
	{
		/// <summary>
		/// NULL is 0, so a default PresentData has type NULL.
		/// </summary>
		NULL,
		ITEM,
		MEMORY,
	}
	//プレゼント取得してくるアイテム
	public struct PresentData
	{
		public int presentID;
		public HomeDef.PresentType type;
		public string presentName;
		public int presentValue;
		public string presentExplanatory;
		public System.DateTime presentDate;
		public int rewardID;
		public int memoryRarity;
	}
	
	//==========================================================
	//Hotの取得フェーズ
	//==========================================================
	public enum LoadPhase
	{
		START,
		LOADING,
		LOGIN_BONUS,
		END,
	}
}
