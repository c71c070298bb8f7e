/*
 * Holds the character detail screen's scene states, per-scene header and help text, sort and
 * display-toggle labels, colors, layout numbers and limits, plus one shared dictionary and a small
 * struct. The three per-scene string arrays each have seven entries in CharacterDetailSceneType
 * order, so a scene value cast to int selects its text. Color strings are bracketed hex tags
 * placed before text, and labels end a color with [-]. SkillColorList is created empty and shared
 * by every reader, so a key must be added before the indexer reads it or KeyNotFoundException is
 * thrown.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetailDef
{
	/// <summary>
	/// The same tag is written out inside each MEMORY_SORT_BTN_LABEL entry, so changing this
	/// constant does not recolor those labels. Position 13 of that array is an empty label, which
	/// keeps rarity, acquisition order and lock at positions 14 to 16.
	/// </summary>
	public const string SORT_TEXT_COLOR = "[fff100]"; // ソートボタンの文字色

	// キャラ詳細画面の状態定義
	public enum CharacterDetailSceneType
	{
		EQUIP_MEMORY,
		BONDS_SKILL,
		BONDS_LV,
		EQUIP_MEMORY_SELECT,	// メモリー選択時
		DETAIL_WINDOW,			// ロングタップに対する各処理
		DETAIL_WINDOW_LONGTAP,	// メモリー一覧 ロングタップ詳細
		PRESENT_BOX,			// プレゼントボックス
	}

	// キャラクターのポジション
	public static string[] CharaPosName =
	{
		"なし",
		"WS （ウィングスパイカー）",
		"MB （ミドルブロッカー）",
		"S （セッター）",
		"Li （リベロ）",
		"SP （サポート）",
	};
	
	// キャラ詳細画面のヘッダーなどで使用している テキスト。（各シーン）
	public static string[] CHARACTERDETAIL_TITLE_TXT =
	{
		"キャラクター詳細",		// EQUIP_MEMORY 
		"絆スキル",			// BONDS_SKILL
		"絆レベル",			// BONDS_LV
		"セットメモリー選択",							// EQUIP_MEMORY_SELECT
		"メモリー詳細",								// DETAIL_WINDOW
		"メモリー詳細",			// DETAIL_WINDOW_LONGTAP
		"プレゼント",
	};

	/// <summary>
	/// BASEACTION_TXT below holds the same seven strings as a separate array, so editing one leaves
	/// the other as it was.
	/// </summary>
	public static string[] CHARACTERDETAIL_EXPLANATORY_TXT =
	{
		"キャラクター詳細画面です",					// EQUIP_MEMORY 
		"絆スキル画面です",							// BONDS_SKILL
		"絆レベル画面です",							// BONDS_LV
		"装備するメモリーを選んでください",			// EQUIP_MEMORY_SELECT
		string.Empty,								// DETAIL_WINDOW
		string.Empty,								// DETAIL_WINDOW_LONGTAP
		string.Empty,								// PRESENT_BOX
	};

	// ベースアクションのテキスト
	public static string[] BASEACTION_TXT =
	{
		"キャラクター詳細画面です",					// EQUIP_MEMORY 
		"絆スキル画面です",							// BONDS_SKILL
		"絆レベル画面です",							// BONDS_LV
		"装備するメモリーを選んでください",			// EQUIP_MEMORY_SELECT
		string.Empty,								// DETAIL_WINDOW
		string.Empty,								// DETAIL_WINDOW_LONGTAP
		string.Empty,								// PRESENT_BOX
	};

	// メモリーのソート用ボタン
	public static string[] MEMORY_SORT_BTN_LABEL =
	{
		"表示順切替\n[fff100]LV↓[-]",	// LV
		"表示順切替\n[fff100]サーブ↓[-]",	// サーブ
		"表示順切替\n[fff100]レシーブ↓[-]",// レシーブ
		"表示順切替\n[fff100]トス↓[-]",	// トス
		"表示順切替\n[fff100]スパイク↓[-]",// スパイク
		"表示順切替\n[fff100]ブロック↓[-]",// ブロック
		"表示順切替\n[fff100]POW↓[-]",	// POW
		"表示順切替\n[fff100]SPD↓[-]",	// スピード
		"表示順切替\n[fff100]TEC↓[-]",	// テクニック
		"表示順切替\n[fff100]BRN↓[-]",	// ブレイン
		"表示順切替\n[fff100]STM↓[-]",	// スタミナ
		"表示順切替\n[fff100]JMP↓[-]",	// ジャンプ
		"表示順切替\n[fff100]総合力↓[-]",	// 総合値
		string.Empty,					// 並び固定要件あり
		"表示順切替\n[fff100]レアリティ↓[-]",	// レアリティ
		"表示順切替\n[fff100]入手順↓[-]",		// 入手順
		"表示順切替\n[fff100]ロック↓[-]",		// ロック状態
	};

	// 表示切替ボタン
	public static string[] SWIRCH_SORT_BTN_LABEL =
	{
		"表示切替\n[fff100]スキル[-]",	// スキル表示切替
		"表示切替\n[fff100]アクション[-]",// アクション表示切替
		"表示切替\n[fff100]パラメーター[-]",// パラメーター表示切替
	};

	// キャラレベルの文字色
	public static string CHARA_LV_COLOR = "[EE3800FF]";
	/// <summary>
	/// CHARA_LV_COLOR above carries eight hex digits, while this tag has six.
	/// </summary>
	public static string CHARA_LVMAX_COLOR = "[6C7363]";
	
	// キャラクター 最大LV
	public static int CHARA_LV_MAX = 99;
	/// <summary>
	/// This display cap is separate from CHARA_LV_MAX, so raising the level cap of 99 does not
	/// change where drawing stops.
	/// </summary>
	public static int CHARA_LV_DISPLAY_LIMIT = 9999; //描画限界レベル

	// ベースアクションの文字色(キャラレベルの色)
	public static string BASEACTION_TEXT_COLOR = "[EE3800FF]";
	
	// ベースアクションの四角の色(黒)
	public static string BASEACTION_SQUARE_COLOR = "[3D3D3D]";
	
	// レンダーテクスチャの描画優先度
	public const int RENDER_TEXTURE_DEPTH = 8; // メニューなどの描写も加味して、8に決定。
	/// <summary>
	/// Twelve sits above RENDER_TEXTURE_DEPTH's 8.
	/// </summary>
	public const int RENDER_TEXTURE_WINDOW_DEPTH = 12; // 特定のウインドウ表示時の位置調整用に利用
	
	// Action ボタンの非アクティブ化時の色調設定
	public static Color BASE_ACTION_DISABLE_TINT = new Color(1.0f, 1.0f, 1.0f, 0.4f);

	// L2D表示の調整用
	public static Vector3 LIVE2D_POS				= new Vector3(-0.3f,  0.3f, 0f );
	/// <summary>
	/// In the IPX variants, x moves from -0.3 to -0.25 and scale drops from 0.06 to 0.05 on every
	/// axis, with y and z unchanged.
	/// </summary>
	public static Vector3 LIVE2D_POS_IPX			= new Vector3(-0.25f, 0.3f, 0f );
	public static Vector3 LIVE2D_SCALE				= new Vector3(0.06f,  0.06f, 0.06f );
	public static Vector3 LIVE2D_SCALE_IPX			= new Vector3(0.05f,  0.05f, 0.05f );

	// メモリー解放アイテム消費ポップアップに表示する文言
	public const string MEMORY_ADDSET_POPUP_CONTENT = "アイテムを消費して解放します";

	// 装備解放につき必要なアイテム数は、最大4種類と定義。
	public const int NEED_ITEM_TYPE_LIMIT = 4;

	// 絆技のテキストカラーのリスト
	static public Dictionary<BattleDef.ActionType,string> SkillColorList = new Dictionary<BattleDef.ActionType,string>();

	// 絆技のテキスト群(仲間との絆技)
	public const string SKILL_PARTNER_NAME_COLOR = "[FEF51BFF]";
	/// <summary>
	/// The partner name and the text after it take separate colors, the name in yellow and the text
	/// in white.
	/// </summary>
	public const string SKILL_PARTNER_TEXT_COLOR = "[FFFFFFFF]";
	public const string SKILL_PARTNER_TEXT       = "との絆技";

	public const string SKILL_EXPLANTION_NONE    = "絆技を取得していません";

	// メモリを装備解放する際に、必要なアイテムの定義
	public struct EquipmentReleaseNeedItem
	{
		public int id;			// アイテムID
		public int count;		// 消費アイテム数
		public int charaID;		// チャレンジ解放用に必要なキャラクターのID。Eventの開催エリア開放などでは未使用(0)
	}

}
