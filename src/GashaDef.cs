/*
 * Collects the gacha feature's scene and animation states, currency and layout enums, sprite and
 * effect name prefixes, screen tuning numbers and display text, plus a few helpers.
 * ToBtnSpriteName and To_GashaType map a consumed item ID to a button sprite and a GashaType, with
 * GASHA_FREE_ITEM as the special free-coin ID. RateList builds the rarity label for the rate
 * screen from a GashaData.Lot, and GashaOutMemoryData copies one memory record out of a parsed
 * JSON dictionary. Many public static fields are writable, so a value set by one screen is seen by
 * every other reader.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GashaDef 
{
	public enum GashaSceneType{
		START,							// ガシャTOP
		MEMORY_LIST,					// 排出メモリー一覧確認画面
		CONTENT_POPUP,					// ガシャ演出確認
		EVENT_REWRAD_LIST,				// イベント報酬ガシャ一覧
		MEMORY_RATE,					// ガシャ提供割合一覧
		MEMORY_DETAIL,					// ガシャ詳細
		PRESENT_BOX,					// プレゼントBOX
	}

	public enum GashaAnimSceneType{
		TAP_START,						// タップを促す状態
		START_ANIM,						// 開始アニメーション
		DROP_ANIM,						// ボールドロップアニメーション
		GET_ANIM,						// 排出アニメーション
		AUTO_MIX,						// メモリー進化表現
		RESULT,							// 全メモリー排出完了
	}

	public static string[] HEADER_PICKUP_TITLE = {
		"ガシャ",						// START
		"排出メモリー一覧",				// MEMORY_LIST
		"報酬一覧",						// EVENT_REWRAD_LIST
		"報酬一覧",						// EVENT_REWRAD_LIST
		"提供割合一覧",					// MEMORY_RATE
		"報酬メモリー詳細",				// お知らせから飛んだ際のタイトル
	};

	public const string CONFIRMATION_PULL_GASHA_POPUP_TITLE = "確認";

	/// <summary>
	/// The order is PARAM, ACTION, SKILL, the same as DispMode, so (int)mode picks the label;
	/// CharacterDetailDef's array of the same name lists them in reverse.
	/// </summary>
	public static string[] SWIRCH_SORT_BTN_LABEL =
	{
		"表示切替\n[fff100]パラメーター[-]",	// パラメーター表示切替
		"表示切替\n[fff100]アクション[-]",		// アクション表示切替
		"表示切替\n[fff100]スキル[-]",			// スキル表示切替
	};

	public enum ProductionUpID{
		FIRST,
		SECOND,
		THIRD,
		FOUR
	}

	public static string GASHA_BG_NAME = "gasha_";			// 背景名のprefix
	public static string SNAME_SUFFIX_TITLE = "gasha_title_";
	public static string SNAME_SUFFIX_BADGE = "badge_";
	public static string SNAME_SUFFIX_SALE = "sales_text_";	// SPのテンプレート
	public static string SNAME_SUFFIX_BTN_SALE = "btn_sales_text_";
	public static string SNAME_SUFFIX_ITEM = "icon_";
	/// <summary>
	/// ToBtnSpriteName appends a two-digit number to this prefix or to SNAME_SUFFIX_BTN_SMALL,
	/// giving names such as btn_02 or btn_small_05.
	/// </summary>
	public static string SNAME_SUFFIX_BTN = "btn_";
	public static string SNAME_SUFFIX_BTN_SMALL = "btn_small_";
	public static string SNAME_SUFFIX_POPUPIMG = "popupimg_"; //ポップアップ画像
	public const string BALL_EFFECT_NAME = "ball_back_effect_"; // ボール エフェクト
	public const string BALL_EFFECT2_NAME = "ball_effect_"; // ボール エフェクト
	public const string EMISSION_EFFECT_NAME = "gasha_effect_";	// 排出エフェクト
	public const string RESULT_EFFECT_NAME = "memory_results_effect_"; // リザルトに飛ぶエフェクト

	public enum DispMode{
		PARAM,
		ACTION,
		SKILL,
	}

	/// <summary>
	/// SKILL is the last DispMode, index 2 in SWIRCH_SORT_BTN_LABEL.
	/// </summary>
	public const DispMode defaultDispMode = DispMode.SKILL;

	/// <summary>
	/// NULL is 0 and the rest count up, so MONEY is 1 and FREE_POINT is 4; To_GashaType never
	/// returns NULL.
	/// </summary>
	public enum GashaType{
		NULL = 0,
		MONEY,
		POINT,
		TICKET,
		FREE_POINT,
	}

	/// <summary>
	/// These are two different limits, the writable 5 and the constant 6, so check which one a loop
	/// bound needs before swapping them.
	/// </summary>
	public static int MAX_RARITY = 5;
	public const int RARITY_MAX = 6;

	// ガシャのレイアウトタイプ
	public enum GashaLayoutType{
		/// <summary>
		/// Values start at 1, so an unset 0 matches no layout.
		/// </summary>
		NOMAL_GASHA_LAYOUT = 1,
		ONEPICTURE_GASHA_LAYOUT = 2,
		PILEUP_GAUGE = 3,
	}

	// 各ガシャボタン用のサプライト名取得
	public static string ToBtnSpriteName( int ItemId, GashaBtn.SIZE_TYPE SizeType ) {
		// For BIG buttons, IDs 0, 1 and GASHA_FREE_ITEM (9999) use btn_01, ID 2 uses btn_02, and
		// every other ID falls to btn_05.
		if( SizeType == GashaBtn.SIZE_TYPE.BIG ) {
			switch ( ItemId ) {
			case 0:				return SNAME_SUFFIX_BTN + "01";
			case 1:				return SNAME_SUFFIX_BTN + "01";
			case 2:				return SNAME_SUFFIX_BTN + "02";
			case GASHA_FREE_ITEM:				return SNAME_SUFFIX_BTN + "01";
			default:			return SNAME_SUFFIX_BTN + "05";
			}
		} else {
			// The small branch has no GASHA_FREE_ITEM case, so 9999 reaches default and gets
			// btn_small_05, while its BIG form is btn_01.
			switch ( ItemId ) {
			case 0:				return SNAME_SUFFIX_BTN_SMALL + "01";
			case 1:				return SNAME_SUFFIX_BTN_SMALL + "01";
			case 2:				return SNAME_SUFFIX_BTN_SMALL + "02";
			default:			return SNAME_SUFFIX_BTN_SMALL + "05";
			}
		}
	}

	// アイテムIDからガシャタイプを取得
	public static GashaType To_GashaType( int ItemId ) {
		// Item 0 is not special here: it falls to default and returns TICKET like any unknown ID,
		// while 2 gives POINT and 9999 gives FREE_POINT.
		switch ( ItemId ) {
		case 1:				return GashaType.MONEY;
		case 2:				return GashaType.POINT;
		case GASHA_FREE_ITEM:				return GashaType.FREE_POINT;
		default:			return GashaType.TICKET;
		}
	}

	public static string GASHA_ATTENTION = string.Empty; //ガシャ検索条件注意事項

	/// <summary>
	/// Both switches above use this as a case label, which requires a const; changing it changes
	/// which ID those methods treat as the free-coin item.
	/// </summary>
	public const int GASHA_FREE_ITEM = 9999;	//コインガシャでの表示差し替え用アイテムID
	public const int MAX_VIEW_COIN = 99999;       // コイン所持数の最大表示値

	public static int NEED_FREE_GAHSA_POINT = 200;

	/// <summary>
	/// These writable static flags start false and keep any value assigned to them until code
	/// assigns them again.
	/// </summary>
	public static bool GAHSA_RATE_LIST_STOP_FLAG = false;
	public static bool GAHSA_RESULT_APPEAL_VIEW_STOP_FLAG = false;

	public const int TUTORIAL_GASHA_START_EFFECT = 3;

	/// <summary>
	/// The big width is exactly twice the small one, 360 against 180.
	/// </summary>
	public const float BTN_GRID_WIDTH_BIG = 360f;
	public const float BTN_GRID_WIDTH_SMALL = 180f;

	/// <summary>
	/// Count then total, so 3 and 10 give 3/10.
	/// </summary>
	public const string ROLL_PICKUP_NUM_FORMAT = "{0}/{1}";
	/// <summary>
	/// Formats with one decimal place, so 1.5 gives 1.5倍!! and 2 gives 2.0倍!!.
	/// </summary>
	public const string ROLL_PICKUP_RATE_FORMAT = "{0:F1}倍!!";

	public const float GASHA_LOADING_TIMEOUT_TIME = 10f;

	public class RateList
	{
		public const string ATTENTION_TITLE = "ご注意";
		public const string PROMISE_VIEW_PREFIX = "時";
		public const string PROMISE_TITLE_PREFIX = "確定時提供割合";
		public const string PROMISE_ROLL_AND_RARITY_VIEW = "目玉{0}時";
		public const string PROMISE_ROLL_VIEW = "目玉確定時";
		public const string PROMISE_ROLL_AND_RARITY_TITLE= "目玉{0}確定時提供割合";
		public const string PROMISE_ROLL_TITLE= "目玉確定時提供割合";
		public const string NONPROMISE_VIEW_PREFIX = "通常時";
		public const string NONPROMISE_TITLE_PREFIX = "通常時提供割合";
		public const string RARITY_TITLE = "レアリティ毎の提供割合";
		public const string ROLL_PICKUP_TITLE = "目玉メモリー提供割合";
		public const string PICKUP_TITLE = "ピックアップメモリー提供割合";
		public const string OTHER_TITLE = "その他のメモリー提供割合";
		
		/// <summary>
		/// Starts from lot.oncePromiseRarity and raises the upper bound to the highest rarity key
		/// whose rate is above zero. With oncePromiseRarity 4 and rates {3:60, 4:30, 5:10} it
		/// returns ★4~5, and if rarity 5 had a rate of 0 it would return ★4. Keys at or below the
		/// starting value never widen the range.
		/// </summary>
		public static string getPromiseRarityStr(GashaData.Lot lot){
			int maxRarity = lot.oncePromiseRarity;
			foreach( KeyValuePair<int, int> kv in lot.rarityRates ) {
				if ( kv.Value > 0 && maxRarity < kv.Key ){
					maxRarity = kv.Key;
				}
			}
			// Equality means no rarity with a positive rate lies above the guaranteed one, so a
			// single star value is shown.
			if( maxRarity == lot.oncePromiseRarity){
				return "★" + lot.oncePromiseRarity;
			}else{
				return "★" + lot.oncePromiseRarity + "~" + maxRarity;
			}
		}
	}
	
	public static float OFFER_MEMORY_INTER_POS_LENGTH = 160f;	// オファー用のメモリーを配置する間隔
	public static float OFFER_MEMORY_OTHER_INTER_POS_LENGTH = 150f;	// オファー用のメモリーを配置する間隔
	public static float PAGE_INTER_POS_WIDTH = 1001f;	// ガシャ画面をめくる画面幅
	public static float LIGHT_BTN_INTER_POS_WIDTH = 38f;	// 横幅補正値	ガシャシーン

	public const int GASHA_MEMORY_DETAIL_DEPTH = 10; //ガシャからの詳細画面遷移
	/// <summary>
	/// The two rates below are read against this maximum of 100: 1 for the normal chance and 30
	/// when raised.
	/// </summary>
	public const int GASHA_PRODUCTION_ESTABLISHMENT_MAX = 100; //ガシャ獲得演出発生の最大値
	public const int GASHA_PRODUCTION_ESTABLISHMENT = 1;      //ガシャ獲得演出発生の確率（通常）
	public const int GASHA_PRODUCTION_ESTABLISHMENT_UP = 30;   //ガシャ獲得演出発生の確率（演示確率アップ）
	/// <summary>
	/// Seven entries, so indexes 0 to 6 are valid, the same top value as RARITY_MAX.
	/// </summary>
	public static int[] GASHA_PRODUCTION_SUGAWARA_RATE = new int[]{ 0, 1, 5, 10, 30, 50, 50 }; //ガシャ演出の金銀銅表示時間
	public static Vector3 GASHA_CONF_WINDOW_CANCEL_BTN_POS_DEFAULT	= new Vector3( -140, -180, 0 );	// いいえボタンの配置ポジション
	/// <summary>
	/// With 5 seconds per memory switch and 2.5 seconds per info switch, the info changes twice for
	/// each memory shown.
	/// </summary>
	public static float PICK_UP_MEMORY_CHANGE_INTER_TIME = 5f;	// ピックアップ演出 メモリーの表示を切り替える時間
	public static float PICK_UP_MEMORYINFO_CHANGE_INTER_TIME = 2.5f;	// ピックアップ演出 キャラ情報を切り替える時間
	public static float ANIM_RARITY_POS_X = 110f;	// ガシャ演出 レア度情報配置X軸
	public static float ANIM_RARITY_POS_Y = -255f;	// ガシャ演出 レア度情報配置Y軸
	public static float ANIM_RESULT_MEMORY_WAIT_TIME = 0.25f;	// ガシャ演出 リザルト表示入るまでの時間
	public static float ANIM_CHANGE_EMISSION_WAIT_TIME = 0.6f;	// ガシャ演出時 演出パターン変化する時間
	public static float DETAIL_MEMORY_TEXTURE_SIZE_W = 412f;	// ガシャ演出 詳細メモリーの幅
	public static float DETAIL_MEMORY_TEXTURE_SIZE_H = 650f;	// ガシャ演出 詳細メモリーの高さ
	public static Vector3 DETAIL_MEMORY_TEXTURE_POS = new Vector3(20, 100, 0);	// ガシャ演出 詳細メモリーの位置
	public static Vector3 DETAIL_POS = new Vector3(920, -495, 0);	// ガシャ演出 メモリー詳細表示位置
	public static float DETAIL_TWEEN_DELAY = 2.85f;	// ガシャ演出 詳細表示ディレイ

	public static string GASHA_HISTORY_CONTEXT = string.Empty;  // 注意事項ポップアップの中身のテキスト
	public static string GASHA_HISTORY_NONETEXT = string.Empty;	// データがない場合のテキスト

	public enum EventTrainingGashaState{
		NULL,
		NORMAL,
		GAUGE,
		END
	}

	/// <summary>
	/// ガシャテクスチャIDの列挙型
	/// </summary>
	public enum TextureID {
		/// <summary>
		/// Each value is the index of its asset name in TEXTUER_ASSET_NAME, so a new member needs a
		/// name at the same position.
		/// </summary>
		HINATA1 = 0,
		HINATA2 = 1,
		KAGEYAMA = 2,
		SUGAWARA = 3,
		BG1 = 4,
		BG2 = 5,
		BG3 = 6,
	}

	/// <summary>
	/// ガシャテクスチャ
	/// </summary>
	public static string[] TEXTUER_ASSET_NAME = new string[]{
		"4_1",
		"01",
		"02",
		"3_1",
		"battle_01",
		"battle_02",
		"battle_03",
	};
	
	// ガシャ確定ボタン
	public static string BTN_PULL_NAME = "連で引く!";					// 10連ガシャ用
	public static string BTN_PULL_NAME_SMALL = "連";						// 10連ガシャ用
	public static string BTN_NAME_GASHA = "引く";				// 単発ガシャ用
	public const string BTN_NAME_GASHA_DETAIL = "ガシャ詳細";			// 「ガシャ詳細」押下時(演出中以外)
	public static string BTN_NAME_SHOP = "購買部へ" ;					// ショップ遷移用
	
	//ガシャ文言系
	public static string GASHA_ROLL_PICK_UP_TXT = "目玉メモリー";
	public static int GASHA_ROLL_PICK_UP_FONTSIZE = 38;
	public static string GASHA_PICK_UP_TXT = "ピックアップメモリー";
	public static string GASHA_NO_PICK_UP_TXT = "その他メモリー一覧";
	
	// ガシャ注意文
	public static string GASHA_PROMISE_RARITY_NAME = "★{0}以上1体確定";
	public static string GASHA_NEED_ITEM_COST_NAME = "× {0} 消費";
	public static string GASHA_TICKET_VALUE_NAME = "× {0} 所持";
	
	// ガシャ確認系
	public static string GASHA_ROLL_EXPL_MULTI = "[565656FF]{0}を{1}消費して\n{2}を{3}連引きます";	// ガシャ確認 目玉有り 複数
	public static string GASHA_ROLL_EXPL_SINGLE = "[565656FF]{0}を{1}消費します";					// ガシャ確認 目玉有り 単発
	public static string GASHA_MY_POINT_CONF_FORMAT = "[565656FF]所持{0}:{1}";						// ガシャ確認 所持金通貨
	/// <summary>
	/// Starts with two line breaks and its own color tag, so when appended to a confirmation text
	/// it forms a separate paragraph in a different color.
	/// </summary>
	public static string GASHA_NO_ITEM_FORMAT = "\n\n[C41F00FF]{0}が足りません";					// ガシャ確認 不足分
	
	/// <summary>
	/// For example, 1 and 10 give メモリー数:1/10.
	/// </summary>
	public static string GASHA_MEMORY_NUM_FORMAT = "メモリー数:{0}/{1}";								// ガシャ提供割合画面用(1/10)
	
	// 報酬ガシャ用文言
	public static string FREE_GASHA_EXPLANATORY_LABEL = string.Empty;								// ガシャの説明用テキスト
	public static string FREE_GASHA_CONF_MONE_LABEL = string.Empty;								// ガシャ確認　所持数欄
	public static string FREE_GASHA_CONF_MONE_LABEL_NG = string.Empty;							// ガシャ消費アイテムが足りないNGテキスト
	
	// 各メモリータイプ
	public static int MEMORY_RATE_BASE = 1;		// 通常進化

	// スクラッチガシャ用
	public static string SCRATCH_GASHA_TITLE = "スクラッチガシャ演出";
	public static string SCRATCH_GASHA_BOTTLE_SELECT_TEXT = "タップしてボトルを選択！"; 
	public static string SCRATCH_GASHA_POPUP_TEXT = "おまけ報酬獲得";

	// ガシャ提供割合用ボタン
	public class GashaMemoryData
	{
		public MemoryData data;
		/// <summary>
		/// NULL is the enum's 0, so a new instance's field starts in the invalid state until it is
		/// assigned.
		/// </summary>
		public GashaDef.MemoryGetType getType;
		public int addExp;
	};

	// イベントガシャアウトゲームメモリーデータ
	public struct GashaOutMemoryData{
		public MemoryData memoryData;
		public bool isPickUp;
		public string charaText;
		public int wait;
		/// <summary>
		/// Replaces memoryData with a new MemoryData before any nested field is written, so nothing
		/// from an earlier call survives. Numbers pass through Convert.ToInt32 or
		/// Convert.ToBoolean, which accept boxed numbers and numeric strings, while string fields
		/// are cast directly, so a non-string value there throws InvalidCastException. Because this
		/// is a struct, calling it on a copy, such as a value read from a list, leaves the stored
		/// element unchanged.
		/// </summary>
		public void setData(System.Collections.IDictionary memoryJson){
			memoryData = new MemoryData();
			isPickUp = Convert.ToBoolean( memoryJson["pick_up"]);
			charaText = (string)memoryJson["chara_text"];
			memoryData.masterMemoryID = Convert.ToInt32(memoryJson["memory_id"]);					// メモリーID
			memoryData.memoryName = (string)memoryJson["memory_name"];					// メモリー名
			memoryData.memorySubName = (string)memoryJson["memory_sub_name"];			// 見出し
			// The integer is cast to MemoryDef.MemoryDirection without a range check, so an
			// unknown number becomes an unnamed enum value.
			memoryData.direction = ( MemoryDef.MemoryDirection )Convert.ToInt32(memoryJson["direction"]);				// 方向
			memoryData.rarity = Convert.ToInt32(memoryJson["rarity"]);							// レア度
			memoryData.skillData.id = Convert.ToInt32(memoryJson["skill_id"]);					// スキルID
			memoryData.memoryStatus.power = Convert.ToInt32(memoryJson["memory_pow"]);			// パワー
			memoryData.memoryStatus.speed = Convert.ToInt32(memoryJson["memory_spd"]);			// スピード
			memoryData.memoryStatus.brain = Convert.ToInt32(memoryJson["memory_brn"]);			// ブレイン
			// memory_stm fills staminaMax, the maximum stamina.
			memoryData.memoryStatus.staminaMax = Convert.ToInt32(memoryJson["memory_stm"]);		// スタミナ
			memoryData.memoryStatus.jump = Convert.ToInt32(memoryJson["memory_jmp"]);			// ジャンプ
			memoryData.memoryStatus.technique = Convert.ToInt32(memoryJson["memory_tec"]);		// テクニック
			memoryData.skillData.skillName = (string)memoryJson["skill_name"];					// スキル名
			memoryData.skillData.skillExplnatory = (string)memoryJson["skill_content"];			// スキル説明文
			wait = Convert.ToInt32(memoryJson["wait"]);
		}
	};

	public enum MemoryGetType
	{
		NULL,			// 不正な状態
		NEW,			// 新規獲得
		MIX,			// 進化
		PRESENT,		// プレゼントボックス
		ALREADY,		// 既に獲得済み。進化がマックスのため。
		PRESENT_NEW,	// プレゼントボックス経由 獲得
		PRESENT_ALREADY	// プレゼントボックス経由 獲得済み
	};

	// ガシャ報酬メモリー獲得演出で本来のメモリーデータ以外の追加的に取得するもの(進化の経験値のこと。可能性を拡げる為に追加して構造体化)
	public struct PileupGaugeData{
		public long id;
		public long pullId;
		public int masterMemoryId;
		public int gashaId;
		public int gashaLotId;
		public int eventId;
		public float donpishaSize;
		public float niceSize;
	}

}
