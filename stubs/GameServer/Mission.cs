// Stand-in for the game's server: missions (mission/list, mission/getreward, mission/allgetreward).
// Each mission of data.json counts one thing of the player's state (stat: login, memories, lv,
// received); reaching max_num clears it, and a cleared one's reward goes to the present box once
// (daily missions, type 2, once a day).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddMission()
	{
		Api["mission/list"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject { ["mission_list"] = new JsonArray(Data["home_data"]["missions"].AsArray().Select(m => (JsonNode)MissionState(p, m)).ToArray()) };
		};
		Api["mission/getreward"] = req =>
		{
			JsonObject p = req.Player;
			GetReward(p, req.Int("mission_id"), req.Int("group_id"));
			Save(p);
			return new JsonObject { ["present_count"] = Presents(p).Count };
		};
		Api["mission/allgetreward"] = req =>
		{
			JsonObject p = req.Player;
			string[] ids = req.Field("mission_id_list").Split(','), groups = req.Field("group_id_list").Split(',');
			if (ids.Length != groups.Length) throw new ApiError(4, "パラメータ group_id_list が不正です。");
			for (int i = 0; i < ids.Length; i++)
			{
				int id, group;
				if (!int.TryParse(ids[i], out id) || !int.TryParse(groups[i], out group)) throw new ApiError(4, "パラメータ mission_id_list が不正です。");
				GetReward(p, id, group);
			}
			Save(p);
			return new JsonObject { ["present_count"] = Presents(p).Count };
		};
	}

	static int MissionCount(JsonObject p, string stat)
	{
		switch (stat)
		{
			case "login": return ((string)p["user"]["last_login_date"] ?? "").StartsWith(DateTime.Now.ToString("yyyy-MM-dd")) ? 1 : 0;
			case "memories": return p["memories"].AsArray().Count;
			case "lv": return (int)p["user"]["lv"];
			case "received": return (int?)p["received_count"] ?? 0;
		}
		return 0;
	}

	static bool MissionGot(JsonObject p, JsonNode m)
	{
		string got = (string)p["missions_got"]?[(int)m["mission_id"] + "_" + (int)m["group_id"]];
		return got != null && ((int)m["mission_type"] != 2 || got == DateTime.Now.ToString("yyyy-MM-dd"));
	}

	// mission_clear_flag: 1 open, 2 cleared (reward waiting), 3 reward taken.
	static JsonObject MissionState(JsonObject p, JsonNode m)
	{
		int now = Math.Min(MissionCount(p, (string)m["stat"]), (int)m["max_num"]);
		int flag = MissionGot(p, m) ? 3 : now >= (int)m["max_num"] ? 2 : 1;
		return new JsonObject
		{
			["mission_id"] = (int)m["mission_id"], ["group_id"] = (int)m["group_id"], ["mission_type"] = (int)m["mission_type"], ["mission_name"] = (string)m["mission_name"],
			["reward_type"] = (int)m["reward_type"], ["reward_id"] = (int)m["reward_id"], ["reward_num"] = (int)m["reward_num"], ["reward_name"] = RewardName((int)m["reward_type"], (int)m["reward_id"]),
			["mission_clear_time"] = Now(), ["mission_clear_flag"] = flag, ["event_type"] = 0, ["now_num"] = now, ["max_num"] = (int)m["max_num"],
			["num_ignore"] = false, ["once_flag"] = (int)m["mission_type"] != 2, ["priority"] = (int)m["priority"],
		};
	}

	public static IEnumerable<JsonNode> ClearedMissions(JsonObject p)
	{
		return Data["home_data"]["missions"].AsArray().Where(m => (int)MissionState(p, m)["mission_clear_flag"] == 2);
	}

	static void GetReward(JsonObject p, int id, int group)
	{
		JsonNode m = Data["home_data"]["missions"].AsArray().FirstOrDefault(x => (int)x["mission_id"] == id && (int)x["group_id"] == group);
		if (m == null) throw new ApiError(4, "ミッションが見つかりません。");
		if ((int)MissionState(p, m)["mission_clear_flag"] != 2) throw new ApiError(4, "このミッションの報酬は受け取れません。");
		(p["missions_got"] ??= new JsonObject())[id + "_" + group] = DateTime.Now.ToString("yyyy-MM-dd");
		AddPresent(p, (int)m["reward_type"], (int)m["reward_id"], (int)m["reward_num"], "ミッション「" + (string)m["mission_name"] + "」の報酬です");
	}
}
