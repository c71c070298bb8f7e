/*
 * Constants, enums and structs for the mission screen: popup texts, draw depths, colours, mission
 * kinds and states, a per-mission data record and per-tab view handles. TITLE_NAME follows
 * SceneType order.
 */
using System;
using UnityEngine;

public class MissionDef
{
	public const int BUNDLE_MAX = 10;

	public const string RESULT_OK = "プレゼントに送りました";

	public const string RESULT_NO_ITEM = "受け取れる報酬がありません";

	public const string MISSION_ITEM_OBJ_NAME = "missionItem";

	public const string MISSION_CLEAR_STRING = " 達成！";

	/// <summary>
	/// ミッション達成の表示
	/// </summary>
	public const string MISSION_RESULT_TITLE = "確認";
	public const string MISSION_RESULT_TEXT = "ミッション達成報酬が\nプレゼントボックスへ送られました。";
	/// <summary>
	/// The text begins with a counter suffix, so it reads correctly only with a number placed in
	/// front of it, as in 3 followed by this text.
	/// </summary>
	public const string MISSION_RESULT_TEXT_MULT = "件のミッション達成報酬が\nプレゼントボックスへ送られました。";

	/// <summary>
	/// An active mission row uses depth 7 and an inactive one uses 1, while the reward popup uses
	/// 9, higher than both.
	/// </summary>
	public const int MISSION_ACTIVE_DEPTH = 7;
	public const int MISSION_NONE_ACTIVE_DEPTH = 1;

	public const int MISSION_REWARD_POPUP_DEPTH = 9;

	public const string MISSION_COMPLTE_POPUP_TITLE = "ミッション達成報酬";

	public enum SceneType
	{
		MISSION_LIST,
		REWARD_MEMORY_DETAIL,
		PRESENT_BOX
	}

	public enum MissionType
	{
		DEFAULT,
		NORMAL,
		DAILY,
		CONTINOUS,
		CONTINOUS_ONCE,
		WEEKLY,
		MONTHLY
	}

	public enum MissionState
	{
		DEFAULT,
		PROGRESS,
		CLEAR,
		ACHIEVED,
		FAILED
	}

	/// <summary>
	/// The values are -1, 0 and 1, so a member cast to int can serve as a comparison result.
	/// </summary>
	public enum SortID
	{
		EQUAL,
		DOWN = -1,
		UP = 1
	}

	/// <summary>
	/// ITEM starts at 1, so MEMORY is 2, and a zero value, such as the one in a new MissionData,
	/// names no member.
	/// </summary>
	public enum RewardType
	{
		ITEM=1,
		MEMORY
	}

	public static string[] TITLE_NAME = new string[]
	{
		"ミッション",
		"報酬メモリー詳細",
		"プレゼント"
	};

	public static UnityEngine.Color SELECT_COLOR=new UnityEngine.Color(0.99f,0.99f,0.99f);
	public static UnityEngine.Color SELECT_NO_COLOR = new UnityEngine.Color(0.50f, 0.50f, 0.50f);
	public static UnityEngine.Color CLEAR_ITEM_COLOR = new UnityEngine.Color(0.3f,0.3f,0.3f);

	public struct MissionData
	{
		public string itemSpriteName;
		public string itemName;
		public int itemNum;
		public int missionID;
		public int missionSortType;
		public int groupID;
		public string missionName;
		public System.DateTime missionClearTime;
		public MissionDef.MissionState missionClearState;
		public MissionDef.MissionType missionType;
		public EventData.EventType eventType;
		public int progressNow;
		public int progressMax;
		public int objectID;
		public MissionDef.RewardType rewardType;
		public MemoryData rewardMemoryData;
		public bool numIgnore;
		public bool isRewardOnce;
		public int priority;
	}

	public struct MissionView
	{
		public UIGrid grid;
		public UIScrollView scrollView;
		public UnityEngine.GameObject scrollBarObj;
		public UISprite tabSprite;
		public UISprite tabIconSprite;
		public int clearCount;
	}
}
