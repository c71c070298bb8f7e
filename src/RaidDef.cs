/*
 * Enums, tuning values and data records for raid events: achievement kinds, boss result states,
 * sprite name prefixes, result list sizing, bonus values, and reward, result and banner records.
 */
using System;
using System.Collections.Generic;

public class RaidDef
{
	public enum AchievementType
	{
		NULL,
		NORMA_CLEAR,
		AREA_CLEAR,
		EVENT_CLEAR,
		EVENT_CLEAR_POPUP
	}

	/// <summary>
	/// Numbering starts at 1, so END is 2, ALREADY_END is 3 and TIME_OUT is 4, and a zero value
	/// names no member.
	/// </summary>
	public enum ResultBossState
	{
		NOT_END = 1,
		END,
		ALREADY_END,
		TIME_OUT
	}

	public static string BOSS_SPRITE_NAME = "icon_";

	public static string BANNER_SPRITE_NAME = "banner_";

	public const string RAID_BANNER_SPRITE_SUFIX = "";

	public static float GAME_RESULT_HEIGHT = 150f;

	public static int GAME_RESULT_LOAD_VALUE = 10;

	public static int GAME_RESULT_FORCLOAD_VALUE = 5;

	public static float DONPISHA_BONUS = 2f;

	public static float NICE_BONUS = 1.7f;

	public static float MISS_BONUS = 1f;

	public const float COUNTER_ROLL_END_TIME = 1f;

	public const float COUNTER_ROLL_TIME = 1f;

	public const string RAID_REWARD_NULL_ICON_NAME = "item_999";

	public struct GetRewardInfo
	{
		public int getRaidPoint;

		public int getRaidBonusPoint;

		public string raidBonusName;

		public int getAcquisitionRaidPoint;

		public int upperLv;

		public int eventId;

		public int NextRewardPoint;
	}

	/// <summary>
	/// Reward progress for one prize, holding start and end counter points alongside the point
	/// reward list from TrainingDef.
	/// </summary>
	public struct GetRewardInfoStackPoint
	{
		public bool is_get;

		public int prize_id;

		public int event_id;

		public int lv;

		public int point;

		public int start_counter_point;

		public int end_counter_point;

		public List<TrainingDef.PointRewardData> pointRewardList;
	}

	public struct GameResultData
	{
		public int resultId;

		public int bossId;

		public int iconId;

		public int lv;

		public string bossName;

		public DateTime bossAppearDate;

		public int bossEndFlg;

		public int rewardState;
	}

	public struct RaidRewardAddData
	{
		public string item_content;
	}

	/// <summary>
	/// Pairs a TrainingDef reward with raid-specific extra content text.
	/// </summary>
	public struct RaidRewardData
	{
		public TrainingDef.RewardData rewardData;

		public RaidDef.RaidRewardAddData rewardAddData;
	}

	public struct RaidPointRewardData
	{
		public TrainingDef.PointRewardData pointRewardData;
	}

	public struct GetDropRewardInfo
	{
		public int event_id;

		public List<TrainingDef.RewardData> rewardList;
	}

	/// <summary>
	/// Targets of a raid banner: a gacha, a scene, an event, a web page or an announcement id.
	/// exists is false in a default value.
	/// </summary>
	public struct RaidBannerData
	{
		public bool exists;

		public int gashaId;

		public int id;

		public string explanation;

		public SurfDef.Scene nextScene;

		public int eventId;

		public string webUrl;

		public int announceId;
	}

	public const int MIN_DAMAGE = 100;
}
