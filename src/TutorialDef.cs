/*
 * Holds the tutorial's definitions as nested enums and static tables. STATUS is the main tutorial
 * step exchanged with the server. SERIF_CAT indexes SERIF_CAT_KEYS to find line groups in
 * tutorial_serif.json. SUB_TUTORIAL_TYPE gives bit positions whose read flags come from
 * SUB_TUTORIAL_COLUMN_NAMES. The nested static classes hold screen positions for windows, focus
 * icons and block areas, and Start holds school data and starting IDs that the server's define
 * data overwrites.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// チュートリアルのDefine（TutorialMgrの基底クラス）
/// </summary>
public class TutorialDef : MonoBehaviour
{
	/// <summary>
	/// チュートリアルの進行状況。サーバへ送る/サーバから受け取る番号なので並びは進行順。
	/// 新規ユーザーは0（CHECK_PRETRAINING）から始まる。
	/// </summary>
	public enum STATUS
	{
		CHECK_PRETRAINING = 0,		//ホーム：出身校選択〜育成へ誘導
		/// <summary>
		/// Each step is one more than the last, so CHECK_NAME is 3 after CHECK_BATTLE 2; inserting
		/// a member shifts every later number, and they no longer match what the server sends and
		/// receives.
		/// </summary>
		CHECK_TRAINING,				//育成
		CHECK_BATTLE,				//試合
		CHECK_NAME,					//ホーム：名前入力〜ガシャ
		CHECK_PREMEMORYLIST,		//ホーム：メモリーリストへ誘導
		CHECK_MEMORYLIST,			//メモリーリスト
		CHECK_MEMBERLIST,			//メンバーリスト
		CHECK_TEAMORA,				//チーム編成
		CHECK_MEMORYMIX,			//メモリー合成
	}

	/// <summary>
	/// 出身校。番号は学校ID（1から、学校選択ボタンの並び順）、名前はチュートリアル用JSONのファイル名に使う
	/// </summary>
	public enum SCHOOL_TYPE
	{
		KARASUNO = 1,
		/// <summary>
		/// Later schools count on from KARASUNO 1, so NEKOMA is 2 and JOZENJI 11;
		/// SCHOOL_DATA_LIST's int indexer casts a school ID straight to this enum.
		/// </summary>
		NEKOMA,
		AOBA,
		DATE,
		SHIRATORI,
		FUKUROU,
		TOKONAMI,
		WAKUNAN,
		OHGIMINAMI,
		KAKUGAWA,
		JOZENJI,
	}

	/// <summary>
	/// セリフのカテゴリ。SERIF_CAT_KEYSで tutorial_serif.json のキーになる
	/// </summary>
	public enum SERIF_CAT
	{
		/// <summary>
		/// STEP_PRETRAINING is 0 and GUILD 30, and SERIF_CAT_KEYS holds the 31 keys in the same
		/// order, so SERIF_CAT_KEYS[(int)SERIF_CAT.HOME] is "home" at index 10; a new category
		/// needs its key added at the same position.
		/// </summary>
		STEP_PRETRAINING,
		STEP_TRAINING,
		STEP_BATTLE,
		STEP_NAME,
		STEP_PREMEMORYLIST,
		STEP_MEMORYLIST,
		STEP_MEMBERLIST,
		STEP_CHARADETAIL,
		STEP_TEAMORA,
		STEP_MEMORYMIX,
		HOME,
		ANNOUNCE,
		TRAINING,
		AP_LOSS,
		CHARA_LEVEL_UP,
		BATTLE_SET,
		BOND_LEVEL_UP,
		BOND_LEVEL_PAGE,
		BOND_SKILL_PAGE,
		RANK_UP,
		TEAM_ORGANIZE,
		GASHA,
		SHOP,
		PRESENT,
		FRIEND,
		PROFILE,
		MISSION,
		ALBUM,
		LEAGUE,
		LEAGUETICKET_LOSS,
		GUILD,
	}

	//tutorial_serif.json のキー（SERIF_CATの番号順）
	public static string[] SERIF_CAT_KEYS = new string[]{
		"step_pretraining",
		"step_training",
		"step_battle",
		"step_name",
		"step_prememorylist",
		"step_memorylist",
		"step_memberlist",
		"step_charadetail",
		"step_teamora",
		"step_memorymix",
		"home",
		"announce",
		"training",
		"ap_loss",
		"chara_level_up",
		"battle_set",
		"bond_level_up",
		"bond_level_page",
		"bond_skill_page",
		"rank_up",
		"team_organize",
		"gasha",
		"shop",
		"present",
		"friend",
		"profile",
		"mission",
		"album",
		"league",
		"leagueticket_loss",
		"guild",
	};

	/// <summary>
	/// サブチュートリアル。番号は既読フラグ（32bit）のビット位置で、setpassで type として送る。
	/// 0番はサーバと同期しないので1から。
	/// </summary>
	public enum SUB_TUTORIAL_TYPE
	{
		/// <summary>
		/// SPLASH is bit 1 and GUILD bit 26; FRIEND (19), for example, is mask 1 &lt;&lt; 19 and
		/// read from "pass_19". The same names carry other numbers in SERIF_CAT (TRAINING is 3
		/// here, 12 there), so the two enums cannot be cast into each other.
		/// </summary>
		SPLASH = 1,
		ANNOUNCE,
		TRAINING,
		AP_LOSS,
		CHARACTERLIST,
		BATTLE_START,
		BATTLE_ACTION_START,
		BATTLE_RALLY_START,
		BATTLE_RALLY_RESULT,
		BOND_GET,
		BOND_LEVEL_UP,
		RANK_UP,
		TEAM_ORGANIZE,
		MEMORYLIST,
		MEMORYMIX,
		GASHA,
		SHOP,
		PRESENT,
		FRIEND,
		FRIEND_SELECT,
		PROFILE,
		ALBUM,
		LEAGUE,
		LEAGUE2,
		LEAGUETICKET_LOSS,
		GUILD,
	}

	//サーバのチュートリアル結果で既読フラグを持つ列名（ビット位置順、"0"なら未読）
	public static string[] SUB_TUTORIAL_COLUMN_NAMES = new string[]{
		"pass_00", "pass_01", "pass_02", "pass_03", "pass_04", "pass_05", "pass_06", "pass_07",
		"pass_08", "pass_09", "pass_10", "pass_11", "pass_12", "pass_13", "pass_14", "pass_15",
		"pass_16", "pass_17", "pass_18", "pass_19", "pass_20", "pass_21", "pass_22", "pass_23",
		"pass_24", "pass_25", "pass_26", "pass_27", "pass_28", "pass_29", "pass_30", "pass_31",
	};

	//セリフが取得できなかった時に表示する文字列
	public const string CHARA_ERROR_SERIF = "（セリフを読み込めませんでした）";

	//名前入力の初期値（サーバのtutorial_default_nameで上書き）
	public static string DEFAULT_NAME = "プレイヤー";

	//セリフウィンドウ位置
	public static Vector3 WINDOW_POS_DOWN = new Vector3( 0.0f, -330.0f, 0.0f );				//画面下
	/// <summary>
	/// 100 higher than WINDOW_POS_DOWN (-230 against -330), so the window sits above the footer.
	/// </summary>
	public static Vector3 WINDOW_POS_DONW_FOTTER_UP = new Vector3( 0.0f, -230.0f, 0.0f );	//フッターの上
	public static Vector3 WINDOW_POS_TRAINING = new Vector3( 0.0f, 120.0f, 0.0f );			//育成画面（下部の枠の上）

	/// <summary>
	/// スターティングチーム等（ログイン時のdefine_list tutorial_def で上書き）
	/// </summary>
	public static class Start
	{
		public class SCHOOL_DATA
		{
			public int charaId;			//出身校のキャラID（Live2D）
			public string charaName;	//表示名
			public int serifNum;		//STEP_PRETRAININGのセリフ番号
			public int animeNum;		//モーション番号
		}

		//学校ごとのデータ（学校IDの数値でも引ける）
		public class SCHOOL_DATA_LIST : Dictionary<SCHOOL_TYPE, SCHOOL_DATA>
		{
			/// <summary>
			/// Dictionary's own indexer takes SCHOOL_TYPE, so this int overload casts and forwards:
			/// m_SchoolDatas[2] reads the NEKOMA entry. A missing school throws
			/// KeyNotFoundException as the dictionary does, and since there is no setter, entries
			/// are added by SCHOOL_TYPE.
			/// </summary>
			public SCHOOL_DATA this[int schoolType]
			{
				get { return this[(SCHOOL_TYPE)schoolType]; }
			}
		}

		/// <summary>
		/// Empty until entries are added from the server's data, so any lookup before that throws.
		/// </summary>
		public static SCHOOL_DATA_LIST m_SchoolDatas = new SCHOOL_DATA_LIST();

		//烏野
		public static int KARASNO_MEMORY_FAST;
		/// <summary>
		/// Each school listed here has the same set: six memory IDs, a MIX memory ID and six
		/// character IDs, all 0 until the server's values are written in.
		/// </summary>
		public static int KARASNO_MEMORY_SECOND;
		public static int KARASNO_MEMORY_THIRD;
		public static int KARASNO_MEMORY_FOURTH;
		public static int KARASNO_MEMORY_FIFTH;
		public static int KARASNO_MEMORY_SIXTH;
		public static int KARASNO_MEMORY_MIX;
		public static int KARASNO_CHARA_FAST;
		public static int KARASNO_CHARA_SECOND;
		public static int KARASNO_CHARA_THIRD;
		public static int KARASNO_CHARA_FOURTH;
		public static int KARASNO_CHARA_FIFTH;
		public static int KARASNO_CHARA_SIXTH;

		//音駒
		public static int NEKOMA_MEMORY_FAST;
		public static int NEKOMA_MEMORY_SECOND;
		public static int NEKOMA_MEMORY_THIRD;
		public static int NEKOMA_MEMORY_FOURTH;
		public static int NEKOMA_MEMORY_FIFTH;
		public static int NEKOMA_MEMORY_SIXTH;
		public static int NEKOMA_MEMORY_MIX;
		public static int NEKOMA_CHARA_FAST;
		public static int NEKOMA_CHARA_SECOND;
		public static int NEKOMA_CHARA_THIRD;
		public static int NEKOMA_CHARA_FOURTH;
		public static int NEKOMA_CHARA_FIFTH;
		public static int NEKOMA_CHARA_SIXTH;

		//青葉城西
		public static int AOBA_MEMORY_FAST;
		public static int AOBA_MEMORY_SECOND;
		public static int AOBA_MEMORY_THIRD;
		public static int AOBA_MEMORY_FOURTH;
		public static int AOBA_MEMORY_FIFTH;
		public static int AOBA_MEMORY_SIXTH;
		public static int AOBA_MEMORY_MIX;
		public static int AOBA_CHARA_FAST;
		public static int AOBA_CHARA_SECOND;
		public static int AOBA_CHARA_THIRD;
		public static int AOBA_CHARA_FOURTH;
		public static int AOBA_CHARA_FIFTH;
		public static int AOBA_CHARA_SIXTH;
	}

	//ホーム
	public static class Home1
	{
		public static float LIVE2D_OBJ_POS_Z = 0.0f;			//Live2DのZ座標
		public static float LIVE2D_OBJ_POS_MOVE = 500.0f;		//Live2Dの出入りの移動量（画面外まで）
		public static float ICON_ROT_TRAINING = 0.0f;			//フッター向け矢印の回転
		/// <summary>
		/// Each ICON_POS and FRAME_POS pair shares X, with the frame 100 below the icon (-420 and
		/// -520).
		/// </summary>
		public static Vector3 ICON_POS_TRAINING = new Vector3( -256.0f, -420.0f, 0.0f );	//育成ボタン
		public static Vector3 FRAME_POS_TRAINING = new Vector3( -256.0f, -520.0f, 0.0f );
		public static Vector3 ICON_POS_TEAM = new Vector3( -128.0f, -420.0f, 0.0f );		//編成ボタン
		public static Vector3 FRAME_POS_TEAM = new Vector3( -128.0f, -520.0f, 0.0f );
		public static Vector3 ICON_POS_TEAMOR = new Vector3( -140.0f, -140.0f, 0.0f );		//編成メニュー：チーム編成
		public static Vector3 ICON_POS_MEMORYLIST = new Vector3( -140.0f, -270.0f, 0.0f );	//編成メニュー：メモリーリスト
	}

	//AP不足
	public static class ApLoss
	{
		public static Vector3 FOCUS_ICON_POS = new Vector3( -60.0f, 630.0f, 0.0f );		//ヘッダーのAP
		/// <summary>
		/// The three recovery focus points sit on one row at y 100, 180 apart (-180, 0, 180).
		/// </summary>
		public static Vector3 FOCUS_ICON_POS2 = new Vector3( -180.0f, 100.0f, 0.0f );	//回復手段
		public static Vector3 FOCUS_ICON_POS3 = new Vector3( 0.0f, 100.0f, 0.0f );
		public static Vector3 FOCUS_ICON_POS4 = new Vector3( 180.0f, 100.0f, 0.0f );
	}

	//育成
	public static class StepTraining
	{
		public static Vector3 WINDOW_POS_GAUGE = new Vector3( 0.0f, 200.0f, 0.0f );		//ゲージ横
	}

	//試合
	public static class StepBattle
	{
		public static Vector3 ICON_POS_CHEER = new Vector3( 230.0f, -380.0f, 0.0f );		//応援ボタン
		/// <summary>
		/// Two gauges mirrored at x -160 and 160, each outlined by a frame of
		/// GAUGE_FOCUS_FRAME_WIDTH by GAUGE_FOCUS_FRAME_HEIGHT (300 by 120).
		/// </summary>
		public static Vector3[] GAUGE_FOCUS_POS_LIST = new Vector3[]{					//チーム状態ゲージ
			new Vector3( -160.0f, 605.0f, 0.0f ),
			new Vector3( 160.0f, 605.0f, 0.0f ),
		};
		public static int GAUGE_FOCUS_FRAME_WIDTH = 300;
		public static int GAUGE_FOCUS_FRAME_HEIGHT = 120;
		public static Vector3 ICON_POS_SKILL_BTN = new Vector3( 200.0f, 400.0f, 0.0f );	//スキルボタン
		public static Vector3 WINDOW_POS_GAUGE = new Vector3( 0.0f, 150.0f, 0.0f );		//アクションゲージ説明
	}

	//メモリーリスト
	public static class StepMemoryList
	{
		public static Vector3 ICON_POS_MEMORY = new Vector3( -250.0f, 400.0f, 0.0f );		//先頭のメモリー
		public static Vector3 ICON_POS_TEAMWINDOW = new Vector3( 140.0f, -140.0f, 0.0f );	//編成メニュー：メンバーリスト
	}

	//メンバーリスト
	public static class StepCharacterList
	{
		public static Vector3 ICON_POS_CHARACTER = new Vector3( -200.0f, 250.0f, 0.0f );	//先頭のキャラクター
	}

	//キャラクター詳細
	public static class StepCharaDetail
	{
		/// <summary>
		/// Each BLOCK_POS goes with the BLOCK_SCL of the same suffix; the scales are multipliers,
		/// with 6.4 the widest X used in these classes.
		/// </summary>
		public static Vector3 BLOCK_POS = new Vector3( 0.0f, -100.0f, 0.0f );
		public static Vector3 BLOCK_SCL = new Vector3( 6.4f, 3.0f, 1.0f );
		public static Vector3 BLOCK2_POS = new Vector3( 0.0f, 300.0f, 0.0f );
		public static Vector3 BLOCK2_SCL = new Vector3( 6.4f, 2.0f, 1.0f );
	}

	//チーム編成
	public static class StepTeamOrganize
	{
		/// <summary>
		/// BLOCK_POS_CHARA2 to 4 all pair with an X scale of 6.4 and stack at Y 420, -50 and -400.
		/// </summary>
		public static Vector3 ICON_POS_CHARA = new Vector3( -200.0f, 200.0f, 0.0f );		//キャラ枠
		public static Vector3 BLOCK_POS_CHARA = new Vector3( 100.0f, 200.0f, 0.0f );
		public static Vector3 BLOCK_SCL_CHARA = new Vector3( 4.4f, 1.4f, 1.0f );
		public static Vector3 BLOCK_POS_CHARA2 = new Vector3( 0.0f, 420.0f, 0.0f );
		public static Vector3 BLOCK_SCL_CHARA2 = new Vector3( 6.4f, 3.0f, 1.0f );
		public static Vector3 BLOCK_POS_CHARA3 = new Vector3( 0.0f, -50.0f, 0.0f );
		public static Vector3 BLOCK_SCL_CHARA3 = new Vector3( 6.4f, 3.6f, 1.0f );
		public static Vector3 BLOCK_POS_CHARA4 = new Vector3( 0.0f, -400.0f, 0.0f );
		public static Vector3 BLOCK_SCL_CHARA4 = new Vector3( 6.4f, 3.4f, 1.0f );
	}

	//メモリー合成
	public static class StepMemoryMix
	{
		/// <summary>
		/// Added to a memory icon's position, so an icon at (-250, 400) gets its arrow at (-250,
		/// 480).
		/// </summary>
		public static Vector3 MEMORY_ICON_OFFSET = new Vector3( 0.0f, 80.0f, 0.0f );		//メモリーアイコンから矢印までのずれ
		public static Vector3 ICON_POS_MATERIALBOX = new Vector3( 0.0f, 100.0f, 0.0f );	//素材枠
		public static Vector3 BLOCK_POS_CANCEL = new Vector3( -200.0f, -450.0f, 0.0f );	//キャンセルボタン
		public static Vector3 BLOCK_SCL_CANCEL = new Vector3( 2.2f, 1.0f, 1.0f );
		public static Vector3 BLOCK_POS_MATOK = new Vector3( 0.0f, 450.0f, 0.0f );
		public static Vector3 BLOCK_SCL_MATOK = new Vector3( 6.4f, 2.0f, 1.0f );
		public static Vector3 ICON_POS_MATOK = new Vector3( 200.0f, -380.0f, 0.0f );		//素材決定ボタン
		public static float ICON_ROT_MATOK = 0.0f;
		public static Vector3 ICON_POS_GOMIX = new Vector3( 0.0f, -380.0f, 0.0f );		//合成ボタン
		public static Vector3 BLOCK_POS_MAT = new Vector3( 0.0f, 100.0f, 0.0f );			//素材枠
		public static Vector3 BLOCK_SCL_MAT = new Vector3( 6.4f, 3.0f, 1.0f );
	}
}
