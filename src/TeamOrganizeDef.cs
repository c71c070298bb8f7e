/*
 * Constants for the team organize screen: its states, member slot classes, auto-team and sort
 * options, layout vectors, colour tags, icon names and team size limits. BACK_KEY_NAME and
 * EXPLANATORY_NAME each hold nine strings, one per SceneStatus from NORMAL (0) to PRESENT_BOX (8),
 * so a state cast to int selects its text. The Vector3, string and list fields are static and
 * writable, so a change by any caller is seen by all.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// チーム編成用Define
/// </summary>
public class TeamOrganizeDef
{
    ///<summary>編成画面の画面遷移状態</summary>
    public enum SceneStatus
    {
        /// <summary>
        /// For example, CONF_DETAIL is 5 and selects "キャラクター詳細" in BACK_KEY_NAME. Adding a state
        /// means adding an entry at the same position in both arrays.
        /// </summary>
        NORMAL,						//操作可能状態
        CHANGE,						//入れ替え可能状態
        CONFIRMATION,				//入れ替え確認状態
        NORMAL_DETAIL,				//通常キャラ詳細
        CHANGE_DETAIL,				//チェンジキャラ詳細
        CONF_DETAIL,				//確認キャラ詳細
        LEADER_SELECT,				//リーダー選択
        DECK_BONUS,					//チームスキル一覧
        PRESENT_BOX,				//プレゼントボックス
    }

    //入れ替え種別定義
    public enum TeamClass
    {
        /// <summary>
        /// NULL is 0, the value of an unset TeamClass.
        /// </summary>
        NULL = 0, 			//初期化用
        STARTING_MEMBER,	//スタメン
        STARTING_LIBERO,	//リベロ用スタメン
        BENCH,				//ベンチ
        SUPPORT,			//サポート
        OUT,				//捨てて良いメンバー
    }

    ///<summary>戻るボタン押下時に適用する詳細画面開始時の画面遷移状態</summary>
    public static string[] BACK_KEY_NAME = new string[]{
        "チーム編成",		
        "キャラクター選択",	
        "変更確認",			
        "キャラクター詳細",	
        "キャラクター詳細",	
        "キャラクター詳細",	
        "リーダー選択",	
        "チームスキル一覧",
        "プレゼントボックス", 
    };

    //説明文テキスト
    public static string[] EXPLANATORY_NAME = new string[]{
        "試合に出場するメンバーを入れ替えチームの編成をしよう",
        "試合に出場するメンバーを入れ替えチームの編成をしよう",
        "試合に出場するメンバーを入れ替えチームの編成をしよう",
        "メモリーをセットしたり絆スキル、絆レベルが確認できます",
        "メモリーをセットしたり絆スキル、絆レベルが確認できます",
        "メモリーをセットしたり絆スキル、絆レベルが確認できます",
        "試合に出場するメンバーを入れ替えチームの編成をしよう",
        "発動可能チームスキル一覧",
        "",
    };

    ///<summary>オートチーム生成 種別</summary>
    public enum AutoTeamType
    {
        ATTACK = 0,     //攻撃
        DEFENSE,        //守備
        BALANCE,        //バランス 
    };

    ///<summary>チームを並び替えるときに使うソートの種類</summary>
    public enum SortType
    {
        LV = 0,
        SERVE,
        RECEIVE,
        TOSS,
        SPIKE,
        BLOCK,
        POW,
        SPD,
        TEC,
        BRN,
        STM,
        JMP,
        TOTAL_STATUS,
        SCHOOL,
        /// <summary>
        /// NULL_MAX is 14, the number of sort kinds above it, from LV at 0 to SCHOOL at 13.
        /// </summary>
        NULL_MAX,
    }

    public static int TEAM_NAME_LENGTH = 12;				//チーム名変更最大数

    /// <summary>
    /// Vector3 is a struct held in a static field, so RADAR_CHART_SIZE.x can be assigned in place,
    /// and every later reader sees the change.
    /// </summary>
    public static Vector3 RADAR_CHART_SIZE = new Vector3( 22.8f, 39.5f, 1.0f );		//レーダーチャートサイズ
    public static Vector3 RADAR_CHART_POS = new Vector3( 279.5f, 437.3f, 0.0f );	//レーダーチャート座標定義

    /// <summary>
    /// Six-digit hex RGB values wrapped in square brackets.
    /// </summary>
    public static string STATUS_COLOR_UP = "[00AE0F]";	//ステータス上昇時の文字色
    public static string STATUS_COLOR_DOWN = "[C41F00]";	//ステータス下降時の文字色
    public static string STATUS_COLOR_EQUAL = "[FFCF54]";	//ステータス変動なし時の文字色

    public static string NO_SET_CHARA_ICON_NAME = "CharaIcon_empty";	//キャラクターアイコン空の状態
    public static string LOCK_ICON_NAME = "CharaIcon_none";			//解放していない部分用

    public static Vector3 DECK_BONUS_ITEM_HEIGHT = new Vector3(0.0f, 10.0f, 0.0f);		//高さ調整
    public static Vector3 MEMBER_POS_TEAM_CHANGE = new Vector3(-10.0f, -25.0f, 0.0f);	//チェンジ時のキャラ位置
    public static Vector3 MEMBER_POS_LEADER_CHANGE = new Vector3(-10.0f, -107.0f, 0.0f);//リーダー選択用キャラ位置

    public static List<string> CHECK_BUTTON_LIST = new List<string>() {
        "AutoBtn",
        "AutoMemoryBtn",
        "LeaderBtn",
        "DeckBonusBtn",
    };

    //---------------------------
    //--1チームの最大個数Define--
    //---------------------------
    //スタメン6人
    public const int TEAM_MAX_STARTING_MEMBER = 6;
    //ベンチ3人
    public const int TEAM_MAX_BENCH = 3;
    //補欠3人
    public const int TEAM_MAX_SUPPORT = 3;
}
