/*
 * Holds the constants of training and event training. Its enums mirror server codes, or name
 * screen states and layouts that serve as indexes into the static tables below. Its values are
 * overwritten from the server's define data, and the rest are fixed texts, timings and positions.
 * Several arrays are read by casting an enum to an index, so their length and order must follow
 * that enum. PointRewardData.setData and EventTrainingResultData.getConvertJsonData each turn one
 * server record into the structs at the end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 練習(トレーニング)・イベントトレーニングで使用する定数を管理する。
/// </summary>
public class TrainingDef
{
	//==========================================================
	// サーバーの値と対応する種類
	//==========================================================

	// 練習メニューの種類(サーバーの training_type)
	public enum TrainingMenuType
	{
		/// <summary>
		/// BATTLE is 0: event menus of type 0 carry no progress (TitleMgr reads progress only for
		/// non-zero types), and a match has no progress gauge.
		/// </summary>
		BATTLE = 0,
		/// <summary>
		/// Numbers 1 to 4 come from the server's training_type, so they must not be renumbered;
		/// TOSS_SPIKE, for example, is 2 on both sides.
		/// </summary>
		SERVE_RECEIVE = 1,		// サーブ・レシーブ練習
		TOSS_SPIKE = 2,			// トス・スパイク練習
		SPIKE_BLOCK = 3,		// スパイク・ブロック練習
		GENERAL_TRAINING = 4,	// 総合練習
	}

	// 練習結果で発生するイベント(サーバーの event_list の type)
	public enum TrainingEventType
	{
		CHARA_LVUP = 1,			// キャラレベルアップ
		BONDS_LVUP = 2,			// 絆レベルアップ
		RANK_UP = 3,			// ランクアップ
		PROGRESS_COMPLETE = 4,	// ノルマ達成
		AREA_CLEAR = 5,			// エリアクリア
		EVENT_REWARD = 6,		// イベント報酬
		ITEM_DROP = 7,			// アイテムドロップ
	}

	// 報酬の種類(サーバーの reward_type)
	public enum RewardType
	{
		/// <summary>
		/// Numbered like the other reward types of the game (ITEM 1, MEMORY 2); any other value
		/// falls to the callers' default branch.
		/// </summary>
		ITEM = 1,
		/// <summary>
		/// Only a MEMORY reward has memory_reward_data parsed by setData into a MemoryData;
		/// getConvertJsonData parses it whenever it is present.
		/// </summary>
		MEMORY = 2,
	}

	// サーバーの new_flag / is_new
	public enum NewFlag
	{
		NEW = 1,
	}

	// サーバーの is_clear
	public enum ClearFlag
	{
		CLEAR = 1,
	}

	//==========================================================
	// 画面の状態
	//==========================================================

	// 練習画面の状態(TITLE_NAME, EXPLANATORY_NAME の添字)
	public enum TrainingSceneType
	{
		/// <summary>
		/// AREA_SELECT is 0, the state the scene starts in.
		/// </summary>
		AREA_SELECT,
		TRAINING_SELECT,
		CHARACTER_SELECT,
		TRAINING,
		CHARACTER_LIST_SELECT,
		BATTLE_PREP_FRIEND,
		BATTLE_PREP_TEAM,
		POINT_REWARD_LIST,
		REWARD_POPUP_DATEIL,
		REWARD_LIST_DATEIL,
		PRESENT_BOX,
		RANKING_TOP50,
		/// <summary>
		/// RANKING_REWARD is 12, the last state, so TITLE_NAME and EXPLANATORY_NAME each hold 13
		/// strings; a new state needs a string added to both at its enum position.
		/// </summary>
		RANKING_REWARD,
	}

	// 通常・イベントのタブ
	public enum TrainingWindowType
	{
		NORMAL,
		EVENT,
	}

	// 報酬アイコンボタンの種類
	public enum RewardIconButtonActive
	{
		NORMAL_AREA,
		NORMAL_MENU,
		EVENT_TRAINING,
	}

	// 達成ウィンドウの種類(ACHIEVEMENT_TYPE_EXPLANATORY_TXT, ACHIEVEMENT_BASE_COLOR の添字)
	public enum AchievementType
	{
		/// <summary>
		/// Numbered like RaidDef.AchievementType; NULL is 0, the value of an unset field.
		/// </summary>
		NULL,
		NORMA_CLEAR,
		AREA_CLEAR,
		EVENT_CLEAR,
		EVENT_CLEAR_POPUP,
		/// <summary>
		/// EVENT_POINT is 5, so both AchievementType tables hold six entries, entry 0 for NULL
		/// being an empty text and white.
		/// </summary>
		EVENT_POINT,
	}

	// ちびキャラの動作(アニメーター名 "0" + 値 + "_" + 向き)
	public enum TrainingCharaActionType
	{
		/// <summary>
		/// Members run from 1 (SERVE) to 5 (BLOCK), so "0" + value gives the two digits "01" to
		/// "05" that start each animator name.
		/// </summary>
		SERVE = 1,
		RECIEVE,
		TOSS,
		SPIKE,
		BLOCK,
	}

	// ちびキャラの向き(CHARA_BAR_POS の添字)
	public enum CharacterDirection
	{
		FRONT,
		BACK,
	}

	// イベント報酬ポップアップのレイアウト(EVENT_REWARD_POPUP_VIEW の添字)
	public enum EventRewardPopUpViewType
	{
		Reward3,	// 報酬3個まで
		Reward5,	// 報酬4個以上
	}

	// イベントトレーニング一覧のレイアウト(EVENT_SCROLL_VIEW_INFO の添字)
	public enum EventScrollViewType
	{
		OTHER,
		RANKING,	// ランキング表示あり
	}

	//==========================================================
	// サーバー(define_list の training_def)で上書きされる値
	//==========================================================
	public static float MANUAL_BONUS = 1f;
	/// <summary>
	/// These strings start empty and stay so until the server's training_def values are written in,
	/// so anything that shows them earlier shows blank text.
	/// </summary>
	public static string EVENT_FEVER_MARQUEE = string.Empty;
	public static string EVENT_FEVER_MARQUEE_CLUB_DIARY = string.Empty;
	public static string EVENT_MARQUEE_SP_TRAINING = string.Empty;
	public static string POPUP_TITLE = string.Empty;
	public static string POINT_REWARD_POPUP_TEXT = string.Empty;
	public static string EVENT_TRAINING_POINT_NAME = string.Empty;
	public static string EVENT_CLUB_DIARY_POINT_NAME = string.Empty;
	public static string EVENT_OPEN_TEXT = string.Empty;
	public static string EVENT_OPEN_GUERRILLA_TEXT = string.Empty;
	public static string RANKING_REWADE_EMPTY_TEXT = string.Empty;
	public static string RANKING_EMPTY_TEXT = string.Empty;
	public static string RANKING_LEVEL_TEXT = string.Empty;
	public static string RANKING_NAME_TEXT = string.Empty;
	// イベントの training_list から上書き
	public static string RANKING_CONTENT_TEXT = string.Empty;
	// イベントID → ランキング公開フラグ
	public static Dictionary<int, bool> RANKING_OPEN_FLAG = new Dictionary<int, bool>();

	/// <summary>
	/// ランキングを公開するイベントか。サーバーが挙げていないイベントは非公開。
	/// </summary>
	public static bool getRankingOpenFlag(int eventID)
	{
		bool flag;
		// TryGetValue avoids the KeyNotFoundException of the indexer: an event ID the server did
		// not list gives false, and so does one it listed as false.
		if (RANKING_OPEN_FLAG.TryGetValue(eventID, out flag))
		{
			return flag;
		}
		return false;
	}

	//==========================================================
	// 固定テキスト
	//==========================================================
	// TrainingSceneType 順
	public static string[] TITLE_NAME = {
		"練習",
		"練習メニュー",
		"メンバー選択",
		"練習",
		"メンバー一覧",
		"対戦準備",
		"対戦準備",
		"ポイント報酬",
		"報酬詳細",
		"報酬詳細",
		"プレゼント",
		"ランキング",
		"ランキング報酬",
	};
	/// <summary>
	/// EXPLANATORY_NAME[n] is the hint for TrainingSceneType n, as TITLE_NAME[n] is its title; for
	/// CHARACTER_SELECT (2) that is the third string of each. Equal texts, such as the two battle
	/// preparation titles, still need their own entries to keep the indexes aligned.
	/// </summary>
	public static string[] EXPLANATORY_NAME = {
		"練習するエリアを選んでください",
		"練習メニューを選んでください",
		"練習するメンバーを選んでください",
		"練習中",
		"入れ替えるメンバーを選んでください",
		"助っ人を選んでください",
		"出場するチームを選んでください",
		"ポイント報酬の一覧です",
		"報酬の詳細です",
		"報酬の詳細です",
		"プレゼントを受け取れます",
		"上位50位のランキングです",
		"ランキング報酬の一覧です",
	};

	// AchievementType 順
	public static string[] ACHIEVEMENT_TYPE_EXPLANATORY_TXT = {
		"",
		"ノルマを達成しました！",
		"エリアをクリアしました！",
		"報酬を獲得しました！",
		"報酬を獲得しました！",
		"ポイント報酬を獲得しました！",
	};
	/// <summary>
	/// Read with (int)AchievementType; EVENT_CLEAR and EVENT_CLEAR_POPUP share both colour and text
	/// in these tables.
	/// </summary>
	public static Color[] ACHIEVEMENT_BASE_COLOR = {
		new Color(1f, 1f, 1f),
		new Color(1f, 0.6f, 0.1f),
		new Color(0.2f, 0.6f, 1f),
		new Color(1f, 0.3f, 0.3f),
		new Color(1f, 0.3f, 0.3f),
		new Color(1f, 0.8f, 0.1f),
	};

	// サポート枠の表示 [0]:通常 [1]:リベロが参加する練習
	public static string[] ACTION_TYPE_SUPPORT_NAME = { "サポート", "リベロ" };
	/// <summary>
	/// Read with the same index as ACTION_TYPE_SUPPORT_NAME, so both arrays keep two entries in the
	/// same order.
	/// </summary>
	public static string[] ACTION_TYPE_SUPPORT_SUB_NAME = { "練習には参加しません", "レシーブに参加します" };

	public const string AUTO_BTN_LABEL_ON = "オート ON";
	public const string AUTO_BTN_LABEL_OFF = "オート OFF";
	public const string AUTO_BTN_SPRITE_ON = "btn_auto_on";
	public const string AUTO_BTN_SPRITE_OFF = "btn_auto_off";
	// {0}:手動ボーナス倍率
	public const string MANUAL_BONUS_FORMAT = "手動ボーナス×{0}";
	public const string CHARA_ALL_RELEASE_EXPLANATORY = "選択中のメンバーを全て解除しますか？";
	public const string CHARA_TEAM_SET_EXPLANATORY = "選択中のメンバーを編成に反映しますか？";
	public const string TRAINING_MIN_CHARA_TEXT = "練習に必要な人数のメンバーが選ばれていません。";
	public const string REWARD_POPUP_TITLE = "報酬";
	// ユーザー名の後ろに付ける
	public const string USER_RANK_UP_NAME_TEXT = "さん";
	public const string TRAINING_SUPPORT_UN_LOCK_TITLE_TEXT = "サポート枠解放";
	// {0}:前の枠数 {1}:新しい枠数
	public const string TRAINING_SUPPORT_UN_LOCK_EXPL_TEXT = "サポート枠が{0}から{1}に増えました。";
	public const string EVENT_GUERRILLA_TIME_TEXT = "残り";

	//==========================================================
	// 数値
	//==========================================================
	// 練習に必要な最少人数(総合練習は6人)
	public const int TRAINING_MIN_CHARA_COUNT = 2;
	public const int FOOTER_DEPTH = 10;
	// 後ろ向きキャラのデプス(ボールより奥)
	public const int BACK_CHARA_DEPTH = 2;
	public const float PROGRESS_BAR_TIME = 0.5f;
	public const float BAR_UPDATE_INTER = 1.0f;
	public const float GAUGE_START_DELAY_TIME = 0.5f;
	public const float GAUGE_RESULT_WAIT_TIME = 1.0f;
	// ボールの再生速度の係数
	public const float BALL_MOVE_COEFFICIENT = 1.0f;
	// 左利きのサーブで最初のボール位置をずらすX
	public const float ACTION_BALL_LEFT_HAND_POS = 80f;
	// レベルアップ時のチャートの伸び幅(能力値に掛ける)
	public const float CHARA_LVUP_CHART_LONG_VIEW_SIZE = 0.5f;
	public const float CHART_SIZE_UPDATE_TIME = 0.5f;

	// 練習結果のエフェクト名(action_result_id = BattleDef.TOUCH_ACTION_RESULT 順)
	public static string[] ACTION_RESULT_EFFECT_NAME = { "ResultEffectMiss", "ResultEffectMiss", "ResultEffectSuccess", "ResultEffectGreat" };

	//==========================================================
	// 座標
	//==========================================================
	public static Vector3 FILTER_BG_POS = new Vector3(0f, 0f, 0f);
	public static Vector3 POINT_REWARD_POPUP_POS = new Vector3(0f, -60f, 0f);
	// キャラのバーの位置 [FRONT, BACK, 未使用, サーブ]
	public static Vector3[] CHARA_BAR_POS = {
		new Vector3(0f, 120f, 0f),
		new Vector3(0f, 110f, 0f),
		new Vector3(0f, 120f, 0f),
		new Vector3(40f, 130f, 0f),
	};

	/// <summary>
	/// Layout of the event reward popup. Reward5 grows the background from 520 to 760 high and
	/// moves each element outward by 120 to match: title 220 to 340, explanation 160 to 280, grid
	/// 40 to 160, button -200 to -320.
	/// </summary>
	public struct EventRewardPopUpView
	{
		public Vector2 bgSize;
		public Vector3 bgPosition;
		public Vector3 buttonPosition;
		public Vector3 titlePosition;
		public Vector3 explanatoryPosition;
		public Vector3 gridPosition;
	}
	// EventRewardPopUpViewType 順
	public static EventRewardPopUpView[] EVENT_REWARD_POPUP_VIEW = {
		new EventRewardPopUpView { bgSize = new Vector2(700f, 520f), bgPosition = Vector3.zero, buttonPosition = new Vector3(0f, -200f, 0f), titlePosition = new Vector3(0f, 220f, 0f), explanatoryPosition = new Vector3(0f, 160f, 0f), gridPosition = new Vector3(0f, 40f, 0f) },
		new EventRewardPopUpView { bgSize = new Vector2(700f, 760f), bgPosition = Vector3.zero, buttonPosition = new Vector3(0f, -320f, 0f), titlePosition = new Vector3(0f, 340f, 0f), explanatoryPosition = new Vector3(0f, 280f, 0f), gridPosition = new Vector3(0f, 160f, 0f) },
	};

	/// <summary>
	/// The RANKING entry shortens the list from 560 to 440 and moves its centre Y from -60 to -120.
	/// The bottom edge stays at -340 (-60 - 280 = -120 - 220) while the top drops from 220 to 100.
	/// clipSize repeats that Y and height as its second and fourth values, and the collision sizes
	/// repeat the height.
	/// </summary>
	public struct EventScrollViewInfo
	{
		public Vector3 scrollBarPosition;
		public int scrollBarHeight;
		public Vector3 collisionFrontSize;
		public Vector3 collisionBackSize;
		public Vector4 clipSize;
	}
	// EventScrollViewType 順(ランキング表示ありは一覧が短い)
	public static EventScrollViewInfo[] EVENT_SCROLL_VIEW_INFO = {
		new EventScrollViewInfo { scrollBarPosition = new Vector3(300f, -60f, 0f), scrollBarHeight = 560, collisionFrontSize = new Vector3(30f, 560f, 0f), collisionBackSize = new Vector3(30f, 560f, 0f), clipSize = new Vector4(0f, -60f, 600f, 560f) },
		new EventScrollViewInfo { scrollBarPosition = new Vector3(300f, -120f, 0f), scrollBarHeight = 440, collisionFrontSize = new Vector3(30f, 440f, 0f), collisionBackSize = new Vector3(30f, 440f, 0f), clipSize = new Vector4(0f, -120f, 600f, 440f) },
	};

	//==========================================================
	// データ
	//==========================================================
	// ボールの移動に合わせて鳴らすSE
	public struct SEData
	{
		/// <summary>
		/// One sound and the delay that goes with it within a ball move; an ActionData can hold
		/// several in selist.
		/// </summary>
		public SurfDef.SE se;
		public float fDelay;

		public SEData(SurfDef.SE se, float fDelay)
		{
			this.se = se;
			this.fDelay = fDelay;
		}
	}

	// ボールの移動1区間
	public struct ActionData
	{
		public Vector2 position;			// 移動先
		public float time;					// 移動時間
		public int depth;					// ボールのデプス
		public float rotate;				// 1フレームの回転量
		public SEData[] selist;				// 鳴らすSE(null なら無し)
		public bool isImpactEffect;			// 出発時に衝撃エフェクトを出す
		public bool isLeftHandCorrection;	// 左利きなら X をずらす

		/// <summary>
		/// Only the first four arguments are required; leaving out the rest gives no sounds (selist
		/// null) and both flags false. For example, new ActionData(new Vector2(0f, 200f), 0.3f, 1,
		/// 5f) is a plain move.
		/// </summary>
		public ActionData(Vector2 position, float time, int depth, float rotate, SEData[] selist = null, bool isImpactEffect = false, bool isLeftHandCorrection = false)
		{
			this.position = position;
			this.time = time;
			this.depth = depth;
			this.rotate = rotate;
			this.selist = selist;
			this.isImpactEffect = isImpactEffect;
			this.isLeftHandCorrection = isLeftHandCorrection;
		}
	}

	// 到達値 range 以上で value を使う
	public struct PointRange
	{
		public int range;
		public float value;
	}

	// 報酬
	public struct RewardData
	{
		public RewardType rewardType;
		public int rewardItemID;
		public int rewardValue;
		public string rewardName;
		/// <summary>
		/// A MemoryData is created only for memory rewards that carry memory_reward_data; otherwise
		/// this keeps its default.
		/// </summary>
		public MemoryData rewardMemoryData;
	}

	// ポイント報酬
	public struct PointRewardData
	{
		/// <summary>
		/// setData fills this struct in place, so it must be called on a variable or array element;
		/// on a copy, such as a List indexer's result, the values are lost.
		/// </summary>
		public RewardData data;
		public int needPoint;
		public int loopPoint;
		public string context;

		// point_reward_list の1件を読む
		public void setData(IDictionary jsonData)
		{
			// Convert.ToInt32 takes whatever numeric type the parsed JSON holds, and a null value
			// gives 0; a reward_type outside the enum stays as its raw number and matches neither
			// case below.
			data.rewardType = (RewardType)Convert.ToInt32(jsonData["reward_type"]);
			data.rewardItemID = Convert.ToInt32(jsonData["reward_item_id"]);
			data.rewardValue = Convert.ToInt32(jsonData["reward_value"]);
			// The cast throws InvalidCastException if the value is not a string, and keeps null as
			// null.
			data.rewardName = (string)jsonData["reward_name"];
			needPoint = Convert.ToInt32(jsonData["point"]);
			loopPoint = Convert.ToInt32(jsonData["loop_point"]);

			// context is read only for ITEM and rewardMemoryData set only for MEMORY; for other
			// types both keep whatever they held before.
			switch (data.rewardType)
			{
				case RewardType.ITEM:
					context = (string)jsonData["item_content"];
					break;
				case RewardType.MEMORY:
					// A MEMORY reward without memory_reward_data leaves rewardMemoryData unchanged
					// and reads no item_content.
					if (jsonData["memory_reward_data"] != null)
					{
						data.rewardMemoryData = new MemoryData();
						data.rewardMemoryData.setRewardJsonData((IDictionary)jsonData["memory_reward_data"]);
					}
					break;
			}
		}
	}

	// イベント期間中に獲得ポイントが上がるメモリー
	public struct EventSpecialUPData
	{
		public int eventID;
		public int memoryID;
		public float bonus_rate;
	}

	// イベントポイント獲得結果
	public struct EventTrainingResultPoint
	{
		public int beforePoint;
		public int getPoint;
		public int totalPoint;
		public int nextPoint;
		public int loopMaxPoint;
		public int powerPoint;
		public int powerPointSpecialUP;
		public int totalPointNow;
		public bool isGuerrillaNow;
		public bool isGuerrillaPointUP;
	}

	// イベントポイント獲得結果の1段階(次の報酬までの残りポイントと報酬)
	public class EventTrainingResultData
	{
		public bool isGet;					// この段階で報酬を獲得した
		public int startPoint;				// 段階開始時の報酬までの残り
		public int endPoint;				// 段階終了時の報酬までの残り
		public int effortPoint;				// 報酬までに必要な総ポイント
		public RewardData rewardData;
		public IDictionary storyJson;		// 報酬で開くストーリー(無ければ null)

		public static EventTrainingResultData getConvertJsonData(IDictionary jsonData)
		{
			EventTrainingResultData result = new EventTrainingResultData();

			// Convert.ToBoolean gives true for a JSON true or any non-zero number, and false for
			// false, 0 or null.
			result.isGet = Convert.ToBoolean(jsonData["is_get"]);
			// With effortPoint 500, startPoint 300 and endPoint 120, the stage advanced 180 points
			// and the filled part went from 200 to 380 of 500.
			result.startPoint = Convert.ToInt32(jsonData["start_counter_point"]);
			result.endPoint = Convert.ToInt32(jsonData["end_counter_point"]);
			result.effortPoint = Convert.ToInt32(jsonData["effort_point"]);
			// as gives null both for a missing key and for a value that is not a dictionary, where
			// a cast would throw.
			result.storyJson = jsonData["story_data"] as IDictionary;

			result.rewardData.rewardType = (RewardType)Convert.ToInt32(jsonData["reward_type"]);
			result.rewardData.rewardItemID = Convert.ToInt32(jsonData["reward_item_id"]);
			result.rewardData.rewardValue = Convert.ToInt32(jsonData["reward_value"]);
			// Unlike PointRewardData.setData, this parses memory_reward_data for any reward_type
			// and then names the reward from the memory's memoryName, ignoring reward_name.
			if (jsonData["memory_reward_data"] != null)
			{
				result.rewardData.rewardMemoryData = new MemoryData();
				result.rewardData.rewardMemoryData.setRewardJsonData((IDictionary)jsonData["memory_reward_data"]);
				result.rewardData.rewardName = result.rewardData.rewardMemoryData.memoryName;
			}
			else
			{
				result.rewardData.rewardName = (string)jsonData["reward_name"];
			}
			return result;
		}
	}
}
