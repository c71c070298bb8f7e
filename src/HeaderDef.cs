/*
 * Holds the header and footer settings: button name prefixes, timing values, display caps,
 * recovery-popup texts, button positions and notification strings. Nearly all of it is static
 * data. The one enum, CountBallonType, indexes COUNT_BALLOON_BG_WIDTH. Caps bound the numbers
 * shown: COUNT_BALLOON_MAX is 99 for the count balloon, MAX_MONEY_VALUE is 99999 and
 * DISPLAY_LIMIT_AP is 9999.
 */
using UnityEngine;


public class HeaderDef {
	//=================================
	//ヘッダーから遷移するボタン
	//=================================
	public const string HEADER_BTN_NAME = "header_btn_";
	public const string FOOTER_BTN_NAME = "footer_btn_";

	//勝敗
	public const string WIN_LABEL = "勝";
	public const string LOSE_LABEL = "敗";
	//カウントバルーンの最大値
	public const int COUNT_BALLOON_MAX = 99;
	//APの１個で回復出来るAP量
	public const int AP_RECOVERY_ITEM_COUNT = 1;
	//プレゼント箱のタイトル
	public const string HEADER_PRESENT_BOX_TITLE = "プレゼント";
	//自動データー取得が終わるまでのループ間隔
	public const float FOCUS_UPDATE_TIME = 10.0f;

	public static float USER_STATUS_UPDATE_MASTER_TIME = 30.0f;
	public static float EXPLANATORY_DEFAULT_TIME = 5.0f;
	public static float EXPLANATORY_CHANGE_TIME = 0.1f;
	public static float RECOVERY_TIME_AP = 300.0f;
	public static int RECOVERY_TIME_TICKET_HOUR = 5;
	//飛翔コインの最大値
	public static int MAX_MONEY_VALUE = 99999;
	//APの表示最大値
	public static int DISPLAY_LIMIT_AP = 9999;
	/// <summary>
	/// There is one width per digit count, chosen through CountBallonType: a count of 7 uses ONE
	/// (62), 42 uses TEN (70), and the 99+ case uses HUNDRED (83). Longer text gets a wider
	/// background.
	/// </summary>
	public static int[] COUNT_BALLOON_BG_WIDTH = new int[]{62, 70, 83};
	//吹き出しの桁数（COUNT_BALLOON_BG_WIDTH の位置）
	public enum CountBallonType
	{
		ONE = 0,		//1桁
		TEN,			//2桁
		HUNDRED,		//3桁（99+）
	}
	public static int FEVER_UP_COUNT = 3;
	public static int FEVER_UP_COUNT_CLUB_DIARY = 3;
	//================================
	//定数
	//================================
	//APの増加時間
	//AP
	public static string RECOVERY_TITLE_AP = "AP回復";
	public static string RECOVERY_MAX_AP = "APがMAXのため回復できません";
	public static string RECOVERY_MAX_LEAGUE = "リーグ参加権がMAXのため回復できません";
	public static string RECOVERY_RESULT_AP = "APが回復しました";
	public static string RECOVERY_RESULT_LEAGUE = "リーグ参加権が回復しました。";
	public static string RECOVERY_RESULT_FERVER = "FEVER！\nFEVER効果は回数制限があり\n強化訓練でのみ効果があります。";
	//確認ポップアップのタイトル
	//飛翔コイン
	public static string RECOVERY_CONFIRM_AP_STONE = "飛翔コインを消費してAPをMAX値分回復します。\nよろしいですか？";
	/// <summary>
	/// {0} takes an item name and {1} a quantity, so a quantity of 2 reads …を2個使用して…. The LEAGUE
	/// and FEVER variants below take the same two arguments.
	/// </summary>
	public static string RECOVERY_CONFIRM_AP_ITEM = "{0}を{1}個使用してAPを回復します。\nよろしいですか？";
	public static string RECOVERY_CONFIRM_LEAGUE_ITEM = "{0}を{1}個使用してリーグ参加権を回復します。\nよろしいですか？";
	public static string RECOVERY_CONFIRM_FEVER_ITEM = "{0}を{1}個使用してFEVERします。\nよろしいですか？";
	//Buttonに使用するラベル
	public static Vector3 RECOVERY_WINDOW_BTN_POS_ALONE = new Vector3(0,-245.0f,0);
	/// <summary>
	/// The two buttons sit symmetrically at x 140 and -140 around the single button's x of 0, all
	/// at y -245.
	/// </summary>
	public static Vector3[] RECOVERY_WINDOW_BTN_POS_TWO = new Vector3[]{new Vector3(140,-245.0f,0),new Vector3(-140,-245.0f,0)};
	//テキスト情報
	public static string PAYMENT_HISTORY_NO_TEXT = "購入履歴はありません";
	public static string EXPLANATORY_LEAGUE = "リーグ参加権は日が変わると5回分回復します\nまたリーグチケットで1回分回復します\n\nリーグチケットはミッションや\nリーグの報酬として入手可能です";
	public static string EXPLANATORY_FEVER = "ガシャチケットDROP率アップ!!";
	public static string EXPLANATORY_CLUB_DIARY = "獲得部活日誌Ptアップ!!";
	/// <summary>
	/// {0} is drawn before the arrow and {1} after it in a second colour, so 10 and 60 read AP ： 10
	/// → 60 once the tags are stripped. The LEAGUE and FEVER lines follow the same shape.
	/// </summary>
	public static string RECOVERY_VALUE_AP = "[565656FF]AP ： {0} → [C41F00]{1}";
	public static string RECOVERY_VALUE_LEAGUE = "[565656FF]参加権 ： {0} → [C41F00]{1}";
	public static string RECOVERY_VALUE_FEVER = "[565656FF]FEVER回数 ： {0} → [C41F00]{1}";
	public static string RECOVERY_AP_OVER_FLOW = "APオーバーフロー";
	public static string FOOTER_EVENT_TXT = "イベント\n開催中!!";
	/// <summary>
	/// Holds the same text as FOOTER_EVENT_TXT.
	/// </summary>
	public static string FOOTER_EVENT_GUERRILLA_TXT = "イベント\n開催中!!";
	public static string AP_NOTIFICATION_TITLE = "APが全回復しました！";
	public static string AP_NOTIFICATION_TEXT = "APが全回復しました！練習をしてチームを鍛えよう！";
	public static bool AP_NOTIFICATION_STOP_FLAG = true;
}
