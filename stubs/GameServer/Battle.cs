// Stand-in for the game's server: matches (battle/*). battle/start, battle/result, battle/retire:
// practice and event matches from the Training scene (the rally is played by the client). battle/supportlist: the helpers a player can
// choose before a match (BattlePreparation.ToSupportlist): their friends first, then other players,
// then the stand-in's league teams, each with its main team's leader.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddBattle()
	{
		Api["battle/supportlist"] = req =>
		{
			JsonObject p = req.Player;
			List<JsonObject> others = Players.Values.Where(o => o != p && (string)o["user"]["session_id"] != null).OrderByDescending(o => List(p, "friends").Any(f => (int)f["user_id"] == Id(o))).ToList();
			others.AddRange(Data["league"]["npcs"].AsArray().Select(NpcState));
			return new JsonObject { ["chara_list"] = new JsonArray(others.Take(10).Select(o => (JsonNode)SupportEntry(p, o)).ToArray()) };
		};
		// A practice or event match (training_id of a match menu, event_id for an event's): the AP is
		// spent at the start; the opponent is the menu's practice team (characters of data.json at a
		// level that grows with the menu); the match stays open until its result or retire.
		Api["battle/start"] = req =>
		{
			JsonObject p = req.Player;
			int eventId = req.Form.ContainsKey("event_id") ? req.Int("event_id") : 0, trainingId = req.Int("training_id");
			JsonObject menu = eventId != 0 ? EventMenu(eventId, trainingId) : NormalMenu(p, trainingId);
			if ((int)menu["training_type"] != MenuBattle) throw new ApiError(4, "この練習は試合ではありません。");
			if (req.Int("deck_id") != (int)p["main_team"]) throw new ApiError(4, "チームが見つかりません。");
			int friend = req.Int("friend_id");
			JsonObject helper = Players.Values.FirstOrDefault(o => Id(o) == friend);
			JsonNode npc = Data["league"]["npcs"].AsArray().FirstOrDefault(x => (int)x["user_id"] == friend);
			if (helper == null && npc == null) throw new ApiError(4, "助っ人が見つかりません。");
			Recover(p);
			JsonNode u = p["user"];
			if ((int)u["ap_now"] < (int)menu["cost"]) throw new ApiError(4, "APが足りません。");
			u["ap_now"] = (int)u["ap_now"] - (int)menu["cost"];
			p["battle"] = new JsonObject { ["training_id"] = trainingId, ["event_id"] = eventId, ["friend_id"] = friend };
			Save(p);
			int[] masters = Data["charas"].AsArray().Select(c => (int)c["master_chara_id"]).ToArray();
			JsonObject o = BattleStartReply(NpcState(new JsonObject
			{
				["user_id"] = 0, ["user_name"] = "コーチ", ["team_name"] = (string)menu["name"] + "の相手", ["league_class"] = 1, ["league_point"] = 0, ["win_count"] = 0, ["lose_count"] = 0,
				["lv"] = 1 + trainingId % 100, ["charas"] = new JsonArray(masters.Select((m, i) => (JsonNode)masters[(i + trainingId) % masters.Length]).ToArray()),
			}), (string)menu["name"], eventId != 0 ? "イベント" : AreaOf(trainingId));
			o["battleData"]["maxSetCount"] = 1;
			o["friend_data"] = SupportEntry(p, helper ?? NpcState(npc));
			if (eventId != 0) foreach (JsonNode g in EventList(p).First(e => (int)e["event_id"] == eventId)["guerrilla_data"].AsArray()) o["guerrilla_data"] = g.DeepClone();
			o["ap_now"] = (int)u["ap_now"];
			return o;
		};
		// The set scores the client's rally gave: a win clears the menu (its reward, the next menu);
		// rank exp for either; an event match adds the event's points; items used are spent.
		Api["battle/result"] = req =>
		{
			JsonObject p = req.Player;
			JsonObject b = OpenBattle(p, req);
			int eventId = (int)b["event_id"], trainingId = (int)b["training_id"];
			JsonObject menu = eventId != 0 ? EventMenu(eventId, trainingId) : NormalMenu(p, trainingId);
			int mine = req.Int("point1"), theirs = req.Int("point2");
			if (mine < 0 || theirs < 0 || mine + theirs > 5) throw new ApiError(4, "パラメータ point1 が不正です。");
			foreach (var kv in req.Form.Where(f => f.Key.StartsWith("item_id_")).ToList())
			{
				JsonObject items = p["items"].AsObject();
				string id = kv.Key.Substring(8);
				int used = int.Parse(kv.Value), have = (int?)items[id] ?? 0;
				if (used < 0 || used > have) throw new ApiError(4, "アイテムが足りません。");
				items[id] = have - used;
			}
			bool win = mine > theirs;
			JsonArray events = new JsonArray();
			int exp = (int)menu["cost"] * (win ? 4 : 2);
			JsonNode u = p["user"];
			JsonObject o = new JsonObject();
			if (win)
			{
				string key = (eventId != 0 ? "e" + eventId + "_" : "") + trainingId;
				StateObj(p, "training_progress")[key] = 1;
				GiveReward(p, (int)menu["reward_type"], (int)menu["reward_item_id"], (int)menu["reward_num"]);
				events.Add(new JsonObject { ["type"] = EvProgressComplete, ["reward_id"] = (int)menu["reward_item_id"], ["reward_num"] = (int)menu["reward_num"] });
				if (eventId == 0 && trainingId == (int)u["now_training_id"])
				{
					JsonNode area = Data["training_areas"].AsArray().First(a => a["training_list"].AsArray().Any(m => (int)m["training_id"] == trainingId));
					// The match closing an area also gives the area's reward.
					if (area["training_list"].AsArray().Max(m => (int)m["training_id"]) == trainingId)
					{
						GiveReward(p, (int)area["reward_type"], (int)area["reward_item_id"], (int)area["reward_num"]);
						events.Add(new JsonObject { ["type"] = 5, ["reward_id"] = (int)area["reward_item_id"], ["reward_num"] = (int)area["reward_num"] });
					}
					u["now_training_id"] = NextTrainingId(trainingId);
				}
			}
			GainRankExp(p, exp, events);
			if (eventId != 0)
			{
				EventTrainingResult(p, eventId, menu, req.Int("high_total_power"), win ? 2 : 1, o);
				o["event_data"] = o["get_event_point"].DeepClone();
				o.Remove("get_event_point");
				// The menu's reward that a win gave, for the result's reward window.
				foreach (var kv in new[] { ("reward_type", "reward_type"), ("reward_item_id", "reward_item_id"), ("reward_value", "reward_num"), ("reward_name", "reward_name") })
					o["event_data"][kv.Item1] = menu[kv.Item2].DeepClone();
				o["event_data"]["memory_reward_data"] = null;
			}
			p.Remove("battle");
			Save(p);
			o["get_exp"] = exp;
			o["rank_exp"] = (int)u["exp"];
			o["event_list"] = events.Count > 0 ? events : null;
			return o;
		};
		// Leaving a match: it ends without a result; the AP stays spent.
		Api["battle/retire"] = req =>
		{
			JsonObject p = req.Player;
			OpenBattle(p, req);
			p.Remove("battle");
			Save(p);
			return new JsonObject();
		};
	}

	// The player's open match, which the posted training_id (and event_id) must name.
	static JsonObject OpenBattle(JsonObject p, Req req)
	{
		JsonNode b = p["battle"];
		int eventId = req.Form.ContainsKey("event_id") ? req.Int("event_id") : 0;
		if (b == null || (int)b["training_id"] != req.Int("training_id") || (int)b["event_id"] != eventId) throw new ApiError(4, "この試合は終了しています。");
		return b.AsObject();
	}

	static string AreaOf(int trainingId)
	{
		return (string)Data["training_areas"].AsArray().First(a => a["training_list"].AsArray().Any(m => (int)m["training_id"] == trainingId))["area_name"];
	}

	static JsonObject SupportEntry(JsonObject p, JsonObject o)
	{
		JsonObject deck = DeckList(o);
		JsonNode team = deck["team_list"].AsArray().First(t => (int)t["team_no"] == (int)o["main_team"]);
		JsonObject c = deck["chara_list"].AsArray().First(x => (int)x["user_chara_id"] == (int)team["leader_chara_id"]).DeepClone().AsObject();
		foreach (string s in Stats) c[s] = (int)c[s] + (int)c["memory_add_" + s];
		JsonNode u = o["user"];
		return new JsonObject
		{
			["user_id"] = (int)u["user_id"], ["player_name"] = (string)u["name"], ["name"] = (string)u["name"], ["rank"] = (int)u["lv"],
			["last_login"] = (string)u["last_login_date"] ?? Now(), ["cheer_power"] = 0, ["total_param"] = (int)team["total_power"],
			["gasha_point"] = 10, ["friend_flag"] = List(p, "friends").Any(f => (int)f["user_id"] == (int)u["user_id"]), ["chara"] = c,
		};
	}
}
