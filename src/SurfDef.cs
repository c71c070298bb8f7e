/*
 * Collects the app-wide constants: build and server settings, resource path prefixes, PlayerPrefs
 * keys, sound file names, scene IDs, error titles and display strings. Many enums are paired with
 * arrays that are read by position, so a value cast to int selects the matching entry, and each
 * array must keep its enum's order and length. For example, APP_TYPE lines up with the four-entry
 * server, bundle ID, company, product and build ID arrays. Many fields are static but not
 * readonly, so any code can reassign them. PeriodData.isOpen is the one method; it tests a time
 * window against AppMgr.nowDateTime and tutorial completion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 全体で利用するDefine
/// </summary>
public class SurfDef
{
	//---------------------------------
	//--アプリケーション固有Define---
	//---------------------------------
	///<summary>アプリのバージョン</summary>
	public const string APP_VER = "1.5.0";

	/// <summary>サーバURLを参照するdefine</summary>
	public static string[] WEB_SERVER_URL_DEFINE_TYPE = new string[]{
		"WEB_SERVER_PRO",
		"WEB_SERVER_STG",
		"WEB_SERVER_QA",
		"WEB_SERVER_DEV",
	};

	///<summary>Web{サーバ接続URL}</summary>
	public static string[] WEB_SERVER_URL = new string[]{
		"https://api.example/",
		"https://api-stg.example/",
		"http://dev.example/",
		"http://dev2.example/",
	};

	///<summary>OSプラットフォームタイプ</summary>
	public enum PlatformType
	{
		/// <summary>
		/// Numbering starts at 1, so IOS is 1, ANDROID 2 and OTHER 3. The default value 0 has no
		/// name, and these values cannot index a zero-based array directly.
		/// </summary>
		IOS = 1,			//iOSプラットホーム
		ANDROID,			//androidプラットホーム
		OTHER,				//その他プラットホーム
	}

	///<summary>WebサーバAPI接続用のURL</summary>
	public const string WEB_SERVER_API_URL = "webServer/api/public/index.php/";
	///<summary>利用規約表示用のURL</summary>
	public const string RULE_TEXT_URL = "webServer/api/public/rule/";
	///<summary>バナー・イベント画像取得用URL</summary>
	public const string WEB_TEXTURE_URL = "texture/";
	///<summary>バナー・イベント画像の格納ディレクトリ</summary>
	public static string[] WEB_TEXTURE_DIRECTORY = new string[]{
		"banner/",
		"eventTop/",
		"eventHeader/",
	};
	///<summary>バナー・イベント画像の種類</summary>
	public enum WebTextureType
	{
		/// <summary>
		/// BANNER 0, EVENT_TOP 1 and EVENT_HEADER 2 pick the entry at the same position in
		/// WEB_TEXTURE_DIRECTORY, e.g. EVENT_HEADER gives "eventHeader/". A new type needs a
		/// directory appended at the matching position.
		/// </summary>
		BANNER = 0,			//バナー
		EVENT_TOP,			//イベントトップ
		EVENT_HEADER,		//イベントヘッダー
	}
	///<summary>アセットバンドル格納URL</summary>
	public const string ASSET_BUNDLES_URL = "assetBundles/";
	///<summary>暗号化しているアセットバンドル格納URL</summary>
	public const string ENCRYPT_ASSET_BUNDLES_URL = "assetBundlesEncrypt/";
	///<summary>ストリーミングアセット格納URL</summary>
	public const string STREAMING_ASSETS_URL = "streamingAssets/";

	///<summary>アセットキャッシュ最大値(デフォルト1G)</summary>
	public const int ASSET_CACHE_MAXIMUMAVAILABLE = 1024 * 1024 * 1024;

	///<summary>初期化ベクトル（to）</summary>
	public const string ENCRYPT_IV_PP = "<ENCRYPT_IV_PP>";
	///<summary>暗号化キー（to）</summary>
	public const string ENCRYPT_KEY_PP = "<ENCRYPT_KEY_PP>";

	///<summary>アセットバンドルを暗号化するか否かのフラグ(true:有り　false:無し)</summary>
	public static readonly bool ASSET_BUNDLES_ENCRYPT_FLAG = true;
	///<summary>初期化ベクトル（ab）</summary>
	public static string ENCRYPT_IV_AB = string.Empty;
	///<summary>暗号化キー（ab）</summary>
	public static string ENCRYPT_KEY_AB = string.Empty;

	///<summary>メモリの並列ロード数</summary>
	public static int MEMORY_PARALLEL_LOAD_NUM = 2;

	///<summary>アプリ起動スキーム名（URIスキーム・iOS/Androidで利用する特殊な記述）</summary>
	public const string APP_SCHEME_NAME = "haikyudm";
	///<summary>端末に落ちるアプリケーション名(中身はiOS/Android共通)</summary>
	public const string APP_BUILD_FILE_NAME = "Surf";

	#region アプリケーション識別ID(BundleIdentifier)
	#region iOS用
	/// <summary>
	/// Four entries in APP_TYPE order. Positions 1 to 3 hold the same identifiers as
	/// APP_BUNDEL_ID_ANDROID; only position 0, the Pro build, differs between the platforms.
	/// </summary>
	public static string[] APP_BUNDEL_ID_IOS = new string[]{
		"jp.co.zalvidorent.TALDATOR0261",
		"jp.MinoVik.SURF.STG",
		"jp.MinoVik.SURF.Develop",
		"jp.MinoVik.SURF.Test",
	};
	#endregion

	#region Android用
	/// <summary>
	/// Kept in APP_TYPE order like the iOS array, so (int)APP_TYPE.QA, which is 2, selects the
	/// third identifier on both platforms.
	/// </summary>
	public static string[] APP_BUNDEL_ID_ANDROID = new string[]{
		"com.zalvidorent.haikyudm",
		"jp.MinoVik.SURF.STG",
		"jp.MinoVik.SURF.Develop",
		"jp.MinoVik.SURF.Test",
	};
	#endregion
	#endregion

	#region デバッグ用キーストア
	///<summary>フォルダに保管しているキーストア</summary>
	public const string DEV_KEY_STORE_PATH = "Plugins/Android/surf.keystore";
	///<summary>キーストア パス（……～～/surf.keystore）</summary>
	public const string DEV_KEY_STORE_PS = "<KEY_STORE_PASSWORD>";
	///<summary>キーストアに適用されるエイリアス名</summary>
	public const string DEV_KEY_ALIAS_NAME = "surf";
	///<summary>キーストアに適用するエイリアス名のパスワード</summary>
	public const string DEV_KEY_ALIAS_PS = "<KEY_ALIAS_PASSWORD>";
	#endregion

	///<summary>ビルドごとの会社名</summary>
	public static string[] APP_COMPANY_NAME = new string[]{
		string.Empty,
		"MinoVik, Inc.",
		"MinoVik, Inc.",
		"MinoVik, Inc.",
	};

	///<summary>ビルドごとのアプリケーション名</summary>
	public static string[] APP_PRODUCT_NAME = new string[]{
		"ハイキュー!!",
		"SurfSTG",
		"SurfQA",
		"SurfDev",
	};

	///<summary>ビルドに含めるゲームオブジェクトの個数（0：全リソース入り / 1～プレハブごとに個数を割り振る）</summary>
	public static int[] APP_BUILD_ID = new int[]{
		0,		//本番
		1,		//STG
		1,		//QA
		1,		//Dev
	};

	///<summary>ビルド対象</summary>
	public enum APP_TYPE
	{
		/// <summary>
		/// Pro 0, STG 1, QA 2 and Dev 3 are listed in the same order as the four entries of
		/// WEB_SERVER_URL_DEFINE_TYPE, WEB_SERVER_URL, both bundle ID arrays, APP_COMPANY_NAME,
		/// APP_PRODUCT_NAME and APP_BUILD_ID. Reordering any one of them pairs a build with another
		/// build's settings.
		/// </summary>
		Pro,					//製品版
		STG,					//STG
		QA,						//QA
		Dev,					//開発
	}

	///<summary>エディタ用端末ID</summary>
	public static string EDITOR_DEVICE_ID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
	///<summary>プレイヤーIDの桁数</summary>
	public static int PLAYER_ID_LENGTH = 9;

	///<summary>パフォーマンス対策 表示フレーム数</summary>
	public const int FPS_LOW = 30;
	///<summary>パフォーマンス対策 最高フレーム数</summary>
	public const int FPS_UPPER = 60;
	///<summary>順次処理で呼んではいけない回数</summary>
	public const int SCRIPT_ANALYSIS_MAX = 1000;

	///<summary>デバッグ用拡大率</summary>
	public const float DEBUG_MAGNITUDE = 1.0f;

	#region Prefabパス
	/// <summary>
	/// Each prefix ends in a slash, so appending a prefab name gives a full relative path. The
	/// feature prefixes repeat the "Prefab/" text instead of building on PATH_PREFAB, so moving
	/// that folder means editing every line.
	/// </summary>
	public const string PATH_PREFAB = "Prefab/";
	public const string PATH_PREFAB_ALBUM = "Prefab/Album/";
	public const string PATH_PREFAB_COMMON = "Prefab/Common/";
	public const string PATH_PREFAB_EFFECT = "Prefab/EFFECT/";
	public const string PATH_PREFAB_HOME = "Prefab/Home/";
	public const string PATH_PREFAB_BATTLE = "Prefab/Battle/";
	/// <summary>
	/// Written out as a literal under the battle folder, so it does not follow a change to
	/// PATH_PREFAB_BATTLE. PATH_PREFAB_BATTLE_TUTORIAL_OLD nests one level further under this one.
	/// </summary>
	public const string PATH_PREFAB_BATTLE_TUTORIAL = "Prefab/Battle/Tutorial/";
	public const string PATH_PREFAB_BATTLE_TUTORIAL_OLD = "Prefab/Battle/Tutorial/Old/";
	public const string PATH_PREFAB_ANNOUNCE = "Prefab/Announce/";
	public const string PATH_PREFAB_TEAM_ORGANIZE = "Prefab/TeamOrganize/";
	public const string PATH_PREFAB_TEAM_ORGANIZE_TUTORIAL = "Prefab/TeamOrganize/Tutorial/";
	public const string PATH_PREFAB_TRAINING = "Prefab/Training/";
	public const string PATH_PREFAB_TITLE = "Prefab/Title/";
	public const string PATH_PREFAB_GASHA = "Prefab/Gasha/";
	public const string PATH_PREFAB_HELP = "Prefab/Help/";
	public const string PATH_PREFAB_SHOP = "Prefab/Shop/";
	public const string PATH_PREFAB_FRIEND = "Prefab/Friend/";
	public const string PATH_PREFAB_LEAGUE = "Prefab/League/";
	public const string PATH_PREFAB_LOGIN_BOUNS = "Prefab/LoginBonus/";
	public const string PATH_PREFAB_MEMORY_LIST = "Prefab/MemoryList/";
	public const string PATH_PREFAB_MISSION = "Prefab/Mission/";
	public const string PATH_PREFAB_MEMORY_MIX = "Prefab/MemoryMix/";
	public const string PATH_PREFAB_PROFILE = "Prefab/Profile/";
	public const string PATH_PREFAB_TIPS = "Prefab/Tips/";
	public const string PATH_PREFAB_CHARACTER_LIST = "Prefab/CharacterList/";
	public const string PATH_PREFAB_ITEM_LIST = "Prefab/ItemList/";
	public const string PATH_PREFAB_TUTORIAL = "Prefab/Tutorial/";
	public const string PATH_PREFAB_CHARACTER_DETAIL = "Prefab/CharacterDetail/";
	public const string PATH_PREFAB_CHARACTER_DETAIL_TUTORIAL = "Prefab/CharacterDetail/Tutorial/";
	public const string PATH_PREFAB_CHARA_GET = "Prefab/CharaGet/";
	public const string PATH_PREFAB_BOARD = "Prefab/Board/";
	public const string PATH_PREFAB_STORY = "Prefab/Story/";
	public const string PATH_PREFAB_STORY_ALBUM = "Prefab/StoryAlbum/";
	public const string PATH_PREFAB_CONVENTION = "Prefab/Convention/";
	public const string PATH_PREFAB_ITEM_SHOP = "Prefab/ItemShop/";
	public const string PATH_PREFAB_RAID = "Prefab/Raid/";
	public const string PATH_PREFAB_GUILD = "Prefab/Guild/";
	public const string PATH_PREFAB_EXCHANGE = "Prefab/Exchange/";
	///<summary>動的生成オブジェクトのパス</summary>
	public const string PATH_DYNAMIC = "Dynamic/";
	///<summary>エフェクトのプレハブ名</summary>
	public const string EFFECT_PREFAB_NAME = "Effect";
	///<summary>3Dカメラのプレハブ名</summary>
	public const string threeDCAMERA_PREFAB_NAME = "3DCamera";
	#endregion

	//---------------------
	//--定数クラスDefine---
	//---------------------
	#region Asset Bundleクラス
	///<summary>アセットバンドル全層共通定数クラス</summary>
	public enum AssetBundleType
	{
		/// <summary>
		/// GAME_OBJECT 0 through AUDIO_CLIP 3 select the name at the same position in
		/// ASSET_BUNDLE_OBJECT_TYPE_NAME, which has four entries in this order.
		/// </summary>
		GAME_OBJECT = 0,	//ゲームオブジェクト
		TEXTURE_2D,			//テクスチャ
		ATLAS,				//アトラス
		AUDIO_CLIP,			//オーディオクリップ
	};
	///<summary>アセットバンドルのオブジェクト種別名</summary>
	public static string[] ASSET_BUNDLE_OBJECT_TYPE_NAME = new string[]{
		"GameOBject",
		"Texture2D",
		"Atlas",
		"AudioClip",
	};
	#endregion

	#region そのほか
	///<summary>ボールの種類</summary>
	public enum BALL_TYPE
	{
		BALL_MAN = 0,		//男子用
		BALL_WOMAN,			//女子用
		/// <summary>
		/// BALL_MAX is 2, the count of ball types before it, so it can serve as a loop bound or
		/// array size. A new type goes above it.
		/// </summary>
		BALL_MAX,
	}
	#endregion

	#region デバッグログ
	///<summary>デバッグログ表示有無</summary>
	public const bool DEBUG_LOG_DISPLAY_ENABLE = true;

	///<summary>安全に確保しておく時間</summary>
	public const float DEBUG_SAFE_TIME = 3.0f;

	///<summary>デバッグログ表示最大数</summary>
	public const int DEBUG_LOG_DISPLAY_MAX_NUM = 30;

	///<summary>デバッグログフォントサイズ</summary>
	public const int DEBUG_LOG_FONT_SIZE = 24;

	///<summary>ログ表示領域</summary>
	public static Rect DEBUG_DEVICE_INFO_RECT = new Rect( 0.0f, 0.0f, UnityEngine.Screen.width, 75.0f );
	///<summary>ログ表示領域</summary>
	public static Rect DEBUG_LOG_RECT = new Rect( 0.0f, 75.0f, UnityEngine.Screen.width, UnityEngine.Screen.height - 75 );

	///<summary>デバッグログフォントスタイル</summary>
	public const FontStyle DEBUG_LOG_FONT_STYLE = FontStyle.Normal;

	///<summary>デバッグログ表示色</summary>
	public static Color DEBUG_LOG_TEXT_COLOR = Color.white;

	///<summary>1MB</summary>
	public const int MEGA_BYTE_SIZE = 1024 * 1024;

	///<summary>デバッグログファイル名</summary>
	public const string DEBUG_LOG_FILE_NAME = "DebugLog.txt";

	///<summary>デバッグログファイルパス</summary>
	public static string DEBUG_LOG_FILE_PATH = Application.persistentDataPath;

	///<summary>デバッグログ種別（INFO・ERROR）</summary>
	public enum DebugLogType
	{
		/// <summary>
		/// INFO 0 and ERROR 1 index both DEBUG_LOG_ENABLE and DEBUG_LOG_MSG, which have two entries
		/// each, so ERROR selects the switch at position 1 and the prefix "[ERROR]".
		/// </summary>
		INFO = 0,				//情報
		ERROR,					//エラー
	}

	///<summary>デバッグログ種別ごとの出力有無</summary>
	public static bool[] DEBUG_LOG_ENABLE = new bool[]{
		true,		//INFO
		true,		//ERROR
	};

	///<summary>デバッグログ種別ごとの接頭文字</summary>
	public static string[] DEBUG_LOG_MSG = new string[]{
		"[INFO]",
		"[ERROR]",
	};
	#endregion
	#region PlayerPref
	///<summary>PlayerPref格納用定数</summary>
	public enum PLAYER_PREFS_TYPE
	{
		/// <summary>
		/// Each value is a position in PLAYER_PREFS_NAME, which lists thirteen keys in this order.
		/// For example, BGM_VALUE is 4 and selects "bgm_value".
		/// </summary>
		ASSET_BUNDLE_UP_DATE_CHEACK_ID = 0,			//アセットバンドルアップデート チェック用 ID
		NORMAL_ID,									//免責事項用
		USER_ID,									//ユーザーID
		TUTORIAL_ASSET_BUNDLE_UP_DATE_CHEACK_ID,	//チュートリアル用 アセットバンドルアップデート チェック用 ID
		BGM_VALUE,									//BGM設定
		SE_VALUE,									//SE設定
		VO_VALUE,									//VO設定
		ANNOUNCE_KEY,								//新しいお知らせ配列保持用
		RULE_OK,									//規約OKフラグ
		MEMORY_EFFECT_CHECK,						//メモリーマックス演出確認フラグ
		NORTIFICATION_CHECK,						//プッシュ通知OPtionフラグ
		IMAGE_VIEW_MODE,							//画像表示モード
		/// <summary>
		/// VIB_CHECK is 12, the last key. New keys go between it and the aliases, because a member
		/// without an initializer placed after the aliases would continue from RULE_CONF_FLAG, get
		/// 9 and clash with MEMORY_EFFECT_CHECK.
		/// </summary>
		VIB_CHECK,									//バイブレーションフラグ
		//別名（同じキーを指す）
		CACHE_LIST_FILE = ASSET_BUNDLE_UP_DATE_CHEACK_ID,	//キャッシュリストのバージョン
		TUTORIAL_ASSET = TUTORIAL_ASSET_BUNDLE_UP_DATE_CHEACK_ID,	//チュートリアル用キャッシュリストのバージョン
		/// <summary>
		/// FILE_VERSION, TUTORIAL_ASSET and TUTORIAL_ASSET_BUNDLE_UP_DATE_CHEACK_ID all equal 3, so
		/// all three read and write the single key "tutorial_asset_bundle_up_date_check_id", and a
		/// write through one replaces what the others hold.
		/// </summary>
		FILE_VERSION = TUTORIAL_ASSET_BUNDLE_UP_DATE_CHEACK_ID,		//チュートリアルDL完了時のバージョン
		ANNOUNCE_ID_LIST = ANNOUNCE_KEY,				//既読お知らせID配列
		/// <summary>
		/// Enum.ToString on a value shared by several names may return any of them, so code here
		/// should compare values, not names.
		/// </summary>
		RULE_CONF_FLAG = RULE_OK,						//規約確認フラグ
	}

	///<summary>オプション設定用の PLAYER_PREFS_NAME の位置</summary>
	public enum PLAYER_PREFS
	{
		/// <summary>
		/// Each member copies a PLAYER_PREFS_TYPE value: BGM is 4, SE 5, VO 6, MEMORY_EFFECT_FLG 9,
		/// NORTIFICATION 10 and BATTERY_VIB_FLG 12. Casting one to int gives its PLAYER_PREFS_NAME
		/// position directly, and only these six of the thirteen keys have an option member.
		/// </summary>
		BGM = PLAYER_PREFS_TYPE.BGM_VALUE,						//BGM設定
		SE = PLAYER_PREFS_TYPE.SE_VALUE,						//SE設定
		VO = PLAYER_PREFS_TYPE.VO_VALUE,						//VO設定
		MEMORY_EFFECT_FLG = PLAYER_PREFS_TYPE.MEMORY_EFFECT_CHECK,	//メモリーマックス演出確認フラグ
		NORTIFICATION = PLAYER_PREFS_TYPE.NORTIFICATION_CHECK,	//プッシュ通知フラグ
		BATTERY_VIB_FLG = PLAYER_PREFS_TYPE.VIB_CHECK,			//バイブレーションフラグ
	}

	///<summary>ホーム画面の画像表示モード（PLAYER_PREFS_TYPE.IMAGE_VIEW_MODE に保存）</summary>
	public enum HomeViewMode
	{
		/// <summary>
		/// Saved as its integer, MEMORY 0 and LIVE2D 1, so reordering these members would change
		/// what an already saved mode means.
		/// </summary>
		MEMORY = 0,			//メモリ画像（未保存時）
		LIVE2D,				//Live2D
	}

	///<summary>共通テキストの要素（AppMgr.GetCommonText）</summary>
	public enum COMMON_ELEMENT
	{
		VIEW_FRIEND_ALLGREETING_VOICE,		//フレンド一括握手ボイス名
	}


	//ID毎にまとめられているため、配列内にあるテキストの修正は要注意
	public static string[] PLAYER_PREFS_NAME = new string[]{
		"asset_bundle_up_date_check_id",
		"normal_id",
		"user_id",
		"tutorial_asset_bundle_up_date_check_id",
		"bgm_value",
		"se_value",
		"vo_value",
		"announce_key",
		"rule_ok",
		"memory_effect_check",
		"nortification_check",
		"image_view_mode",
		"vib_check",
	};
	#endregion

	#region Error
	///500Error用
	public const float WEB_NETWORK_ERROR_TIME = 61;

	///<summary>エラー種別</summary>
	public enum ErrorType
	{
		/// <summary>
		/// NULL is 0, the value of an unset ErrorType field. The values run up to ASSET_BUNDLE_DL
		/// at 8.
		/// </summary>
		NULL = 0,							//初期化用
		SYSTEM_ERROR,						//通常エラー
		SYSTEM_EXEPTION,					//例外エラー
		SYSTEM_DB,							//DBエラー
		SYSTEM_VALIDATION,					//バリデーションエラー
		SYSTEM_SESSION,						//セッションエラー
		SYSTEM_MAINTENANCE,					//メンテナンス
		SYSTEM_TIME_OUT,					//通信タイムアウト
		ASSET_BUNDLE_DL,					//アセットバンドルダウンロードエラー

		//独自の定数を使用する際はここから追加
	};
	/// <summary>
	/// Nine titles, one per ErrorType from NULL (0) to ASSET_BUNDLE_DL (8), read by position. For
	/// example, (int)ErrorType.SYSTEM_MAINTENANCE is 6 and selects "メンテナンス". An ErrorType added
	/// after ASSET_BUNDLE_DL needs its title appended here, or its index runs past the end.
	/// readonly fixes only the array reference; its entries can still be assigned.
	/// </summary>
	public static readonly string[] ERROR_TYPE_TITLE = new string[]{
		"エラー",                //NULL
		"通信エラー",            //SYSTEM_ERROR
		"通信エラー",            //SYSTEM_EXEPTION
		"通信エラー",            //SYSTEM_DB
		"エラー",                //SYSTEM_VALIDATION
		"セッションエラー",      //SYSTEM_SESSION
		"メンテナンス",          //SYSTEM_MAINTENANCE
		"通信エラー",            //SYSTEM_TIME_OUT
		"確認",                  //ASSET_BUNDLE_DL
	};
	#endregion
	///<summary>フェードと回転の統一</summary>
	public const float FADE_BASE_TIME = 0.5f;
	public const float CIRCLE_LOAD_TIME = 0.1f;

	#region GameOBject
	///<summary>石名称</summary>
	public const string STONE_VIEW_NAME = "飛翔コイン";
	///<summary>名声レベル名称</summary>
	public const string LV_NAME = "ランク";

	///<summary>アカウント資産定義（アイテムID=1）</summary>
	public const int ITEM_ID_STONE = 1;
	///<summary>アカウント資産定義（アイテムID=2）</summary>
	public const int ITEM_ID_GASHA_POINT = 2;
	#endregion

	#region 通信定義
	///<summary>接続エラー発生時に表示するエラーメッセージに表示するデフォルトテキスト</summary>
	public const string TIME_OUT_TXT = "通信エラーが発生しました。";
	///<summary>クライアント側で予測していないエラー発生時に表示するテキスト</summary>
	public const string CLIENT_ERROR_TXT = "システムエラーが発生しました。";
	///<summary>WWW側でエラーが発生したときに出すエラー文</summary>
	public const string WWW_ERROR_TXT = "通信エラーが発生しました。";
	///<summary>ポップアップ通信成功した時に表示する題名</summary>
	public const string POPUP_TITLE = "確認";
	#endregion

	#region ストレージ容量定義
	///<summary>ストレージ容量定義</summary>
	public const int STORAGE_CHECK_SIZE = 500;

	///<summary>容量不足メッセージ</summary>
	public const string STORAGE_CHECK_WORD = "ストレージ容量が不足しています";
	#endregion

	///<summary>画像定義系</summary>
	public const string ITEM_SPRITE_NAME = "item_";
	/// <summary>
	/// "item_" is a prefix of "item_s_", so a starts-with test on ITEM_SPRITE_NAME also matches
	/// small sprites such as "item_s_1". Test for ITEM_SMALL_SPRITE_NAME first when the two must be
	/// told apart.
	/// </summary>
	public const string ITEM_SMALL_SPRITE_NAME = "item_s_";

	///<summary>空文字</summary>
	public const string EMPTY_NAME = "-";

	///<summary>「なし」文字</summary>
	public const string NONE_TEXT = "なし";

	///<summary>レアリティ最大値</summary>
	public static int RARITY_MAX = 6;

	///<summary>曜日名</summary>
	public static string[] DAY_WEEK_NAME = new string[]{
		"日",
		"月",
		"火",
		"水",
		"木",
		"金",
		"土",
	};

	///<summary>ホーム更新許可フラグ</summary>
	public static bool HOME_UPDATE_PARMISSION_FLAG = false;

	#region Galaxy
	/// <summary>
	/// The pieces are literals joined with +, which the compiler folds into one constant. Lines
	/// break with \r\n, and a doubled \r\n leaves one blank line before the three permission
	/// entries.
	/// </summary>
	public const string PERMISSION_ERROR_TEXT =
									"本アプリをお遊びいただくにはアプリ設定画面から\r\n" +
									"下記へのアクセスを許可してください。\r\n\r\n" +
									"【電話】：ユーザー識別のために使用しております。\r\n" +
									"本アプリから発信することはありません。\r\n" +
									"【ストレージ】：データ保存のために使用しております。\r\n" +
									"【連絡先】：プッシュ通知機能で使用しております。\r\n" +
									"本アプリから連絡先を読んだり、\r\n" + 
									"発信することはありません。";
	#endregion

	//長押し許容可能時間(秒)
	public const float LONGTAP_TIME = 0.4f;
	//長押し許容回数(秒)
	public const float LONGTAP_FRAME = 12.0f;
	//長押し許容可能範囲
	public const float LONGTAP_PLAY_RANGE = 20.0f;

	#region 期間定義
	///<summary>開始・終了日時を持つ期間データ</summary>
	public class PeriodData
	{
		/// <summary>
		/// Unassigned, both fields hold DateTime.MinValue, which makes isOpen false for any current
		/// time later than that.
		/// </summary>
		public DateTime startDate;		//開始日時
		public DateTime endDate;		//終了日時

		///<summary>期間内かつチュートリアル完了済みか</summary>
		public bool isOpen()
		{
			// Both ends are inclusive: for a window from 10:00 to 12:00, exactly 12:00 passes and
			// 12:00:01 fails. DateTime comparison uses ticks and ignores Kind, so both fields must
			// share the time basis of AppMgr.nowDateTime. && stops at the first false test, so
			// TutorialMgr.Instance is touched only when the time lies inside the window.
			return startDate <= AppMgr.nowDateTime && endDate >= AppMgr.nowDateTime && TutorialMgr.Instance.isCleared();
		}
	}

	///<summary>キャンペーンデータ</summary>
	public class CampaignData : PeriodData
	{
		///<summary>キャンペーン種別</summary>
		public enum CampaignType
		{
			/// <summary>
			/// NORMAL is 0, so a CampaignData whose campaignType is never set reads as NORMAL; its
			/// rate fields likewise start at 0, not 1.
			/// </summary>
			NORMAL = 0,		//通常
			STARTING,		//スターティング
		}

		public CampaignType campaignType;		//キャンペーン種別
		public float mixExpRate;				//合成経験値倍率
		public float normalTrainingApRate;		//通常練習AP倍率
		public string footerTeamText;			//フッターのチーム表示テキスト
		public string mixButtonText;			//合成ボタンテキスト
		public string normalTrainingText;		//通常練習テキスト
		/// <summary>
		/// Counted in hours. The inherited isOpen does not use it and decides only from startDate,
		/// endDate and tutorial state.
		/// </summary>
		public int limitHours;					//制限時間(時間)
	}
	#endregion

	#region 音定義
	#region bgm定義
	/// <summary>
	/// Eight file names. BGM_001 and BGM_002 also appear in NO_BUNDLE_BGM_FILENAMES, so renaming
	/// either must be done in both lists.
	/// </summary>
	public static readonly string[] BGM_FILENAMES = new string[]{
		"BGM_001",	//タイトル音楽
		"BGM_002",	//チュートリアル音楽
		"BGM_003_3loop",	//部活日誌音楽
		"BGM_004",	//練習音楽
		"BGM_005",	//試合音楽
		"BGM_006",	//リーグ戦音楽
		"BGM_007",	//ガシャ音楽
		"BGM_008",	//部活音頭音楽
	};
	///<summary>BGM enum</summary>
	public enum BGM
	{
		BGM_TITLE,				//タイトル音楽
		BGM_HOME,				//ホーム音楽
		BGM_TRAINING,			//練習
		BGM_BATTLE,				//大会音楽
		BGM_LEAGUE_BATTLE,		//リーグ戦音楽
		BGM_LEAGUE_TOP,			//リーグTOP画面
		BGM_GASHA_TOP,			//ガシャTOP画面
		BGM_BABOKA_ONDO,		//ボケすぎ！部活ARC音頭
		/// <summary>
		/// BGM_TITLE is 0 through BGM_BABOKA_ONDO at 7, so BGM_MAX is 8, the number of members
		/// before it.
		/// </summary>
		BGM_MAX,
	};

	///<summary>バンドル内に格納しないためタイトル中にバンドルDLしてもロードしない</summary>
	public static readonly List<string> NO_BUNDLE_BGM_FILENAMES = new List<string>() 
	{
		"BGM_001",	//タイトル音楽
		"BGM_002"	//チュートリアル音楽
	};
	#endregion

	#region SE定義
	/// <summary>
	/// Fifty-six file names with SE_, ME_ and lowercase se_ prefixes, kept as written. SE_001,
	/// SE_002, SE_003 and SE_005 also appear in NO_BUNDLE_SE_FILENAMES, so a rename must touch both
	/// lists.
	/// </summary>
	public static readonly string[] SE_FILENAMES = new string[]{
		"SE_001",	//アプリ起動・転送
		"SE_002",	//セレクト音
		"SE_003", 	//取消
		"SE_004",	//カーソル当て
		"SE_005",	//メニュー画面遷移
		"SE_006",	//メンバー入れ換え
		"SE_007",	//ガシャ起動
		"SE_008",	//ガシャ演出スタート
		"SE_009",	//ガシャ演出1段階目
		"SE_010",	//ガシャ演出2段階目
		"SE_011",	//ガシャ演出A～CカードSSRランクの演出を行う前の音
		"SE_012",	//ガシャ最終結果
		"SE_013",	//メモリエーション(背景色・メモリエフェクト)
		"SE_014",	//メンバー新規獲得
		"SE_015",	//経験値上昇
		"SE_016",	//絆レベルアップ
		"SE_017",	//買い物(コイン/アイテム購入)
		"SE_018",	//AP回復
		"SE_019a",	//スパイク 成功（スパイク数最大）
		"SE_019b",	//スパイク 成功（スパイク数中）
		"SE_019c",	//スパイク 成功（スパイク数小）
		"SE_020a",	//トス 成功（スパイク数小）
		"SE_020b",	//トス 成功（スパイク数中）
		"SE_021a",	//レシーブ(成功)スパイク数大)
		"SE_021b",	//レシーブ(成功)スパイク数中)
		"SE_022a",	//ブロック(成功)スパイク数大)
		"SE_022b",	//ブロック(成功)スパイク数中)
		"SE_023",	//スタートの音
		"SE_024",	//風の音
		"SE_025",	//生成の音
		"SE_026",	//対戦開始の音
		"SE_027",	//終了の音
		"SE_028",	//カットイン開始の音
		"SE_029",	//セット画面開始の音
		"SE_030",	//バトルログの音
		"SE_031",	//絆発動演出の音
		"SE_032",	//タップアクション開始
		"SE_033",	//タップアクションゲージ動作中の音
		"SE_034",	//タップアクション成功の音()
		"SE_035",	//タップアクション成功の音(通常)
		"SE_036",	//タップアクション失敗
		"SE_037",	//声援(小)
		"SE_038",	//声援(中)
		"SE_039",	//声援(大)
		"ME_001",	//試合終了(勝利)jp
		"ME_002",	//試合終了(敗北)jp
		"ME_003",	//部活目標達成
		"ME_004",	//レベルアップ
		"ME_005",	//ランクアップ
		"ME_006",	//インゲーム中の演出２回目以降-1
		"ME_007",	//ガシャ演出SSR(旧音源)
		"ME_008",	//ガシャ演出ART(旧音源)
		"SE_040",	//ミッション達成
		"se_041",	//レベルアップ確認ポップアップ
		"ME_007_2",	//ガシャ演出SSR
		"ME_008_2",	//ガシャ演出ART
	};

	///<summary>SE enum</summary>
	public enum SE
	{
		/// <summary>
		/// START is 0 and each later member is one more, e.g. BUTTON_OK is 1 and TAPACTION_GAUGE is
		/// 37.
		/// </summary>
		START,				//アプリ起動・転送
		BUTTON_OK,			//セレクト音
		BUTTON_NG,			//取消
		SWIPE,				//カーソル当て
		MENU_TAP,			//メニュー画面遷移
		MEMBER_CHANGE,		//メンバー入れ換え
		GASHA_TAP,			//ガシャ起動
		GASHA_START,		//ガシャ演出スタート演出準備
		GASHA_LOT1,			//ガシャ演出スタート演出中
		GASHA_LOT2,			//ガシャ演出スタート演出終了
		GASHA_RESULTCARD,	//ガシャ演出S～CカードSSRランクの演出
		GASHA_RESULT,		//ガシャ最終結果
		MEMORY_UP,			//メモリエフェクト(背景色・メモリエフェクト)
		MEMBER_GET,			//メンバー新規獲得
		EXP_UP,				//経験値上昇
		BOND_GED,			//絆レベルアップ
		SHOP_BUY,			//買い物(コイン/アイテム購入)
		AP_RECOVERY,		//AP回復
		SPIKE_A,			//スパイク 成功（スパイク数最大）
		SPIKE_B,			//スパイク 成功（スパイク数中）
		SPIKE_C,			//スパイク 成功（スパイク数小）
		TOSS_A,				//トス 成功（スパイク数小）
		TOSS_B,				//トス 成功（スパイク数中）
		RECEIVE_A,			//レシーブ(成功)スパイク数大)
		RECEIVE_B,			//レシーブ(成功)スパイク数中)
		BLOCK_A,			//ブロック(成功)スパイク数大)
		BLOCK_B,			//ブロック(成功)スパイク数中)
		BATTLE_WIND,		//風の音
		BATTLE_TEAM_PRODUCTION1,	//生成の音
		BATTLE_TEAM_PRODUCTION2,	//生成の音
		BATTLE_START,		//対戦開始の音
		BATTLE_END,			//終了の音
		BATTLE_CUTIN,		//カットイン開始の音
		BATTLE_SET_START,	//セット画面開始の音
		BATTLE_LOG,			//バトルログの音
		BATTLE_LOG_BOND,	//絆発動演出の音
		TAPACTION_START,	//タップアクション開始
		TAPACTION_GAUGE,	//タップアクションゲージ動作中の音
		TAPACTION_SUPER_SUCCESS,//タップアクション成功の音()
		TAPACTION_SUCCESS,	//タップアクション成功の音(通常)
		TAPACTION_MISS,		//タップアクション失敗
		CHEER_VOIS_SMALL,	//声援(小)
		CHEER_VOIS_MIDDLE,	//声援(中)
		CHEER_VOIS_BIG,		//声援(大)
		BATTLE_TEAM_PRODUCTION_J,	//生成の音
		BATTLE_WIN,			//試合終了(勝利)jp
		BATTLE_LOSE,		//試合終了(敗北)jp
		GASHA_START_J,		//ガシャ演出スタート演出準備
		GASHA_RESULT_J,		//ガシャ最終結果
		RANK_UP,			//ランクアップ
		USE_LEVEL_UP,		//レベルアップ確認ポップアップ
		LEVEL_UP,			//レベルアップ
		LOG_BALL,			//ログボールの音
		LOG_BALL2,			//ログボールの音
		MEMORY_MIX,			//メモリ合成
		MEMORY_EVOL,		//メモリ進化
		/// <summary>
		/// SE_MAX is 56, the number of members above it. The two aliases below take explicit
		/// values, so they do not shift it.
		/// </summary>
		SE_MAX,				//範囲外値
		//ミニゲージ用（既存の音の別名）
		BATTLE_MINI_GAUGE_TARGET_MOVE = TAPACTION_GAUGE,	//ターゲット移動中
		/// <summary>
		/// Both aliases share integers with their targets: BATTLE_MINI_GAUGE_TARGET_MOVE is 37 like
		/// TAPACTION_GAUGE, and this one is 1 like BUTTON_OK. A switch cannot list an alias and its
		/// target as separate cases.
		/// </summary>
		BATTLE_MINI_GAUGE_TARGET_CONFIRM = BUTTON_OK,		//ターゲット決定
	};

	///<summary>バンドル内に格納しないためタイトル中にバンドルDLしてもロードしない</summary>
	public static readonly List<string> NO_BUNDLE_SE_FILENAMES = new List<string>() 
	{
		"SE_001",	//アプリ起動・転送
		"SE_002",	//セレクト音
		"SE_003", 	//取消
		"SE_005",	//メニュー画面遷移
	};
	#endregion
	#endregion

	#region Scene定義
	///<summary>シーン毎に振っているID</summary>
	public enum Scene
	{
		/// <summary>
		/// SCENE_TITLE 0 through SCENE_EXCHANGE 33 each have a display name at the same position in
		/// SCENE_NAME. For example, SCENE_SHOP and SCENE_PAYMENT (8 and 9) both give "購買部", while
		/// SCENE_BLACKTITLE, SCENE_LEAGUE_BATTLE and SCENE_HOME_TUTORIAL map to empty strings.
		/// </summary>
		SCENE_TITLE = 0,				//タイトルシーンのID
		SCENE_BLACKTITLE,				//タイトル先行アセットダウンロード中の黒幕
		SCENE_HOME,						//ホームシーンのID
		SCENE_BATTLE,					//バトルシーンのID
		SCENE_TRAINING,					//部活練習シーンID
		SCENE_TEAM_ORGANIZE,			//チーム編成シーンID
		SCENE_GASHA,					//ガシャシーンID
		SCENE_GASHA_ANIMATION,			//ガシャアニメーションシーンID
		SCENE_SHOP,						//購入部画面シーンID
		SCENE_PAYMENT,					//課金画面シーンID
		SCENE_LEAGUE,					//リーグシーンID
		SCENE_LEAGUE_BATTLE,			//リーグ戦闘シーンID
		SCENE_MISSION,					//ミッションシーンID
		SCENE_PROFILE,					//プロフィールシーンID
		SCENE_HELP,						//ヘルプシーンID
		SCENE_FRIEND,					//フレンドシーンID
		SCENE_CHANGE_DEVICE,			//機種変更シーンID
		SCENE_OPTION,					//設定シーンID
		SCENE_MEMORY_LIST,				//メモリ一覧シーンID
		SCENE_MEMORY_MIX,				//メモリ合成シーンID
		SCENE_ALBUM,					//アルバムシーンID
		SCENE_ASSET_DOWNLOAD,			//アセットDLシーンID
		SCENE_TUTORIAL_ASSET_DOWNLOAD,	//チュートリアルアセットDLシーンID
		SCENE_CHARACTER_DETAIL,			//キャラクター詳細シーンID
		SCENE_CHARACTER_LIST,			//キャラクター一覧シーンID
		SCENE_ITEM_LIST,				//アイテム一覧シーンID
		SCENE_HOME_TUTORIAL,			//ホームチュートリアルシーン
		SCENE_MEMORY_BOARD,				//コルクボードシーン
		SCENE_STORY_ALBUM,				//部活日誌一覧シーン
		SCENE_CONVENTION,				//大会シーン
		SCENE_ITEM_SHOP,				//アイテムショップシーン
		SCENE_RAID,						//コラボバトルシーン
		SCENE_GUILD,					//部活シーン
		SCENE_EXCHANGE,					//アイテム交換所シーン
		/// <summary>
		/// SCENE_NULL is 34, and SCENE_NAME holds 34 names for 0 through 33, so it has no display
		/// name. Scenes added below it take 35 upward.
		/// </summary>
		SCENE_NULL,						//先読み完了時の遷移画面が不確定シーン
		//独自のシーンを利用する場合はここから記述
	};

	///<summary>シーンごとの表示名</summary>
	public static string[] SCENE_NAME = new string[]{
		"タイトル",
		string.Empty,
		"ホーム",
		"試合",
		"練習",
		"チーム編成",
		"ガシャ",
		"ガシャ演出",
		"購買部",
		"購買部",
		"リーグ",
		string.Empty,
		"ミッション",
		"プロフィール",
		"ヘルプ",
		"フレンド",
		"機種変更",
		"設定",
		"メモリ一覧",
		"メモリ合成",
		"アルバム",
		"ダウンロード",
		"チュートリアルダウンロード",
		"キャラ詳細",
		"キャラ一覧",
		"アイテム",
		string.Empty,
		"コルクボード",
		"部活日誌",
		"大会",
		"アイテムショップ",
		"コラボバトル",
		"部活",
		"アイテム交換所",
	};

	///<summary>シーンごとの背景種類</summary>
	public enum BGType
	{
		/// <summary>
		/// Values are set by hand and are neither contiguous nor rising: LEAGUE_UP is 6 though
		/// listed after ACHIEVEMENT at 12, and GUILD is 1005. So this enum cannot index an array,
		/// and since C# accepts two members with the same number, a new value must be checked
		/// against all the others.
		/// </summary>
		SCHOOL = 1,					//学校
		GYMNASIUM_WALL = 2,			//体育館壁側
		GYMNASIUM_UP = 3,			//体育館下から見上げた
		COMMON = 5,					//白背景
		LEAGUE_KEEP = 13,			//リーグ中断演出
		CHARA_GET = 8,				//キャラ獲得
		LV_UP = 9,					//レベルアップ
		RANK_UP = 10,				//ランクアップ
		BOND_UP = 11,				//絆レベルアップ
		ACHIEVEMENT = 12,			//目標達成
		LEAGUE_UP = 6,				//リーグ昇格
		LEAGUE_DOWN = 14,			//リーグ降格
		MEMORY_MIX = 15,			//メモリ合成
		MEMORY_EVOL = 16,			//メモリ進化
		TRAINING_BG = 17,			//練習背景
		GUILD = 1005,				//部活背景
		EXCHANGE = 45,				//アイテム交換所背景
	}

	///<summary>ソート比較結果</summary>
	public enum SortReturn
	{
		EQUAL = 0,			//等価
		/// <summary>
		/// The signs follow the Comparison&lt;T&gt; rule: negative puts the first item earlier,
		/// positive later, and zero leaves them tied.
		/// </summary>
		DOWN = -1,			//前方向
		UP = 1,				//後方向
	};

	//ソートタイプ
	public enum ORDER
	{
		ASC = 0,		//昇順
		DESC = 1,		//降順
		/// <summary>
		/// MAX is 2, the count of orders and the length of ORDER_NAME, which names ASC at 0 and
		/// DESC at 1.
		/// </summary>
		MAX,			//最大値
	};

	///<summary>ソートタイプの表示名</summary>
	public static string[] ORDER_NAME = new string[]{
		"昇順",
		"降順",
	};

	///<summary>タップを促すアイコンの画像設定</summary>
	public enum TapSpriteName
	{
		/// <summary>
		/// CLOSE 0, NEXT 1 and START 2 select the sprite at the same position in TAP_SPRITE, e.g.
		/// NEXT gives "touch_next".
		/// </summary>
		CLOSE = 0,			//CLOSE
		NEXT,				//NEXT
		START,				//START
	};

	///<summary>タップを促すアイコンのスプライト名</summary>
	public static string[] TAP_SPRITE = new string[]{
		"touch_close",
		"touch_next",
		"touch_start",
	};

	///<summary>ライト有り無し</summary>
	public enum LightStatus
	{
		OFF = 0,			//OFFライト
		ON,					//ONライト
		/// <summary>
		/// FIGHT_OFF and FIGHT_ON equal OFF (0) and ON (1), so either name picks the same entry of
		/// LIGHT_BTN_NAME, and the two cannot appear as separate switch cases.
		/// </summary>
		FIGHT_OFF = OFF,	//別名
		FIGHT_ON = ON,		//別名
	}

	///<summary>ライトボタンのスプライト名</summary>
	public static string[] LIGHT_BTN_NAME = new string[]{
		"lighting_btn_off",
		"lighting_btn_on",
	};

	///<summary>背景素材の意味があるレイヤー</summary>
	public enum LayerType
	{
		LAYER_DEFAULT = 0,		//最上部
		LAYER_BG,				//背景
		LAYER_EFFECT,			//エフェクト
		/// <summary>
		/// LAYER_MAX is 3, one past LAYER_EFFECT, so it works as the layer count. New layers go
		/// above it.
		/// </summary>
		LAYER_MAX,				//範囲外
	}

	#endregion
}
