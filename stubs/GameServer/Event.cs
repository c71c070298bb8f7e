// Stand-in for the game's server: time-limited events (the login's event_list, event practice and
// match points, event/training/getranking, event/training/getreward). The events are data.json
// events (event_type 5, a club diary, lists practice menus; 1, an event training, match menus, as
// the client builds them); they run only with the setting GAME_SERVER_EVENTS=1 (from a day before
// now to a week after), each guerrilla time from an hour before now to guerrilla_hours after. A
// player's points per event are kept in the player's state; the point rewards they pass are given
// at once. Fever: a player starts each event with the setting GAME_SERVER_EVENT_FEVER practice
// rounds (0 when unset) that count twice for points; each such round spends one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static bool EventsOn => Environment.GetEnvironmentVariable("GAME_SERVER_EVENTS") == "1";

	static IEnumerable<JsonObject> RunningEvents()
	{
		return EventsOn ? Data["events"].AsArray().Select(e => e.AsObject()) : Enumerable.Empty<JsonObject>();
	}

	static JsonObject RunningEvent(int eventId)
	{
		JsonObject e = RunningEvents().FirstOrDefault(x => (int)x["event_id"] == eventId);
		if (e == null) throw new ApiError(4, "イベントは開催期間外です。");
		return e;
	}

	static string Day(int days, int hours = 0) { return DateTime.Today.AddDays(days).AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss"); }

	static bool GuerrillaNow(JsonObject e) { return (int?)e["guerrilla_hours"] > 0; }

	public static JsonObject EventMenu(int eventId, int trainingId)
	{
		JsonNode m = RunningEvent(eventId)["training_list"].AsArray().FirstOrDefault(x => (int)x["event_training_id"] == trainingId);
		if (m == null) throw new ApiError(4, "この練習はありません。");
		// The shape of a normal menu, for training/training and battle/start.
		return new JsonObject
		{
			["training_id"] = trainingId, ["name"] = (string)m["training_name"], ["training_type"] = (int)m["training_type"], ["cost"] = (int)m["use_ap"],
			["progress_max"] = (int?)m["progress_max"] ?? 1, ["reward_point"] = (int)m["reward_point"], ["un_lock_point"] = (int)m["un_lock_point"],
			["reward_type"] = (int)m["reward_list"][0]["reward_type"], ["reward_item_id"] = (int)m["reward_list"][0]["reward_item_id"],
			["reward_num"] = (int)m["reward_list"][0]["reward_value"], ["reward_name"] = (string)m["reward_list"][0]["reward_name"],
		};
	}

	static int EventPoint(JsonObject p, int eventId) { return p == null ? 0 : (int?)StateObj(p, "event_points")[eventId.ToString()] ?? 0; }

	// Points still needed for the next point reward (0 when all are passed).
	static int NextPoint(JsonObject e, int total)
	{
		return e["point_reward_list"].AsArray().Select(r => (int)r["point"]).Where(x => x > total).Select(x => x - total).DefaultIfEmpty(0).First();
	}

	// The login's event_list: the running events with the player's points.
	public static JsonArray EventList(JsonObject p)
	{
		JsonArray list = new JsonArray();
		foreach (JsonObject ev in RunningEvents())
		{
			JsonObject e = ev.DeepClone().AsObject();
			int id = (int)e["event_id"], total = EventPoint(p, id);
			e["start_date"] = Day(-1);
			e["end_date"] = Day(7);
			e["point"] = total;
			e["next_point"] = NextPoint(ev, total);
			e["fever_count"] = FeverCount(p, id);
			JsonArray guerrilla = new JsonArray();
			if (GuerrillaNow(ev))
				guerrilla.Add(new JsonObject
				{
					["event_id"] = id, ["start_date"] = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"),
					["end_date"] = DateTime.Now.AddHours((int)ev["guerrilla_hours"]).ToString("yyyy-MM-dd HH:mm:ss"),
					["bonus_rate_drop_rate"] = 1.0, ["bonus_rate_exp"] = 1.0, ["bonus_rate_point"] = (double)ev["guerrilla_point_rate"], ["bonus_rate_reward_num"] = 1.0,
					["bonus_explanatory"] = "ポイント" + (double)ev["guerrilla_point_rate"] + "倍",
				});
			e["guerrilla_data"] = guerrilla;
			e.Remove("guerrilla_hours");
			e.Remove("guerrilla_point_rate");
			e.Remove("ranking_rewards");
			JsonObject progress = p == null ? new JsonObject() : StateObj(p, "training_progress");
			foreach (JsonNode m in e["training_list"].AsArray())
			{
				int tid = (int)m["event_training_id"];
				int prog = (int?)progress["e" + id + "_" + tid] ?? 0;
				m["progress_now"] = prog;
				m["progress_max"] = (int?)m["progress_max"] ?? 1;
				m["is_new"] = prog == 0 ? 1 : 0;
				m["is_clear"] = prog >= (int)m["progress_max"] ? 1 : 0;
				m["battle_bgm_id"] = 0;
			}
			list.Add(e);
		}
		return list;
	}

	// Home's part of the running events (home/info): each one's banner (opening the event in the
	// practice scene, nextSceneId 4) with a pickup_priority by their order, so that it pops up after
	// the login bonus; its opening pop-up (event_op) until the player's first Home of that event; and
	// with the setting GAME_SERVER_NEW_YEAR=1 the first event as a New Year event: players are in two
	// teams by user ID (odd 1, even 2), each team's points the sum of its players' event points.
	static void EventHomeInfo(JsonObject p, JsonObject o)
	{
		JsonArray banners = o["banner_List"].AsArray();
		JsonObject seen = StateObj(p, "event_op_seen");
		foreach (JsonObject e in RunningEvents())
		{
			int id = (int)e["event_id"];
			banners.Add(new JsonObject
			{
				["id"] = 100 + id, ["text"] = (string)e["training_list"][0]["training_name"] + "開催中！", ["nextSceneId"] = 4, ["eventId"] = id, ["gasha_id"] = 0,
				["startDate"] = Day(-1), ["endDate"] = Day(7), ["pickup_priority"] = banners.Count,
			});
			if (seen[id.ToString()] != null || o.ContainsKey("event_op")) continue;
			o["event_op"] = new JsonObject { ["texture_id_list"] = id.ToString(), ["open_scene_id"] = 4, ["open_event_id"] = id };
			seen[id.ToString()] = Now();
		}
		JsonObject first = RunningEvents().FirstOrDefault();
		if (first == null || Environment.GetEnvironmentVariable("GAME_SERVER_NEW_YEAR") != "1") return;
		int newYear = (int)first["event_id"];
		int[] points = new int[2];
		foreach (JsonObject x in Players.Values) points[((int)x["user"]["user_id"] + 1) % 2] += EventPoint(x, newYear);
		o["new_year_event_data"] = new JsonObject
		{
			["start_date"] = Day(-1), ["end_date"] = Day(7), ["new_year_event_id"] = newYear, ["partition_id"] = 2 - (int)p["user"]["user_id"] % 2,
			["matching_data"] = new JsonArray(new JsonObject { ["total_pt1"] = points[0], ["total_pt2"] = points[1] }),
		};
	}

	static int FeverCount(JsonObject p, int eventId)
	{
		int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_EVENT_FEVER"), out int start);
		return p == null ? 0 : (int?)StateObj(p, "event_fever")[eventId.ToString()] ?? start;
	}

	// Spends the fever left for a practice's rounds and answers fever_count; gives the rounds in fever.
	public static int UseFever(JsonObject p, int eventId, int rounds, JsonObject o)
	{
		int left = FeverCount(p, eventId), used = Math.Min(left, rounds);
		StateObj(p, "event_fever")[eventId.ToString()] = left - used;
		o["fever_count"] = left - used;
		return used;
	}

	// Adds an event practice's or match's points (reward_point a round, a round in fever counting twice, times the guerrilla rate)
	// to the player's total, gives the point rewards passed and answers get_event_point as
	// TrainingAction and BattleMgr read it.
	public static void EventTrainingResult(JsonObject p, int eventId, JsonObject menu, int power, int rounds, JsonObject o)
	{
		JsonObject e = RunningEvent(eventId);
		int was = EventPoint(p, eventId);
		bool guerrilla = GuerrillaNow(e);
		int basePoint = (int)menu["reward_point"] * Math.Max(1, rounds);
		int get = guerrilla ? (int)Math.Round(basePoint * (double)e["guerrilla_point_rate"]) : basePoint;
		int total = was + get;
		StateObj(p, "event_points")[eventId.ToString()] = total;
		JsonArray stages = new JsonArray();
		int prev = 0;
		foreach (JsonNode r in e["point_reward_list"].AsArray())
		{
			int need = (int)r["point"];
			if (need > was)
			{
				bool got = need <= total;
				if (got) GiveReward(p, (int)r["reward_type"], (int)r["reward_item_id"], (int)r["reward_value"]);
				stages.Add(new JsonObject
				{
					["is_get"] = got, ["start_counter_point"] = need - Math.Max(was, prev), ["end_counter_point"] = got ? 0 : need - total, ["effort_point"] = need - prev,
					["story_data"] = null, ["reward_type"] = (int)r["reward_type"], ["reward_item_id"] = (int)r["reward_item_id"], ["reward_value"] = (int)r["reward_value"],
					["memory_reward_data"] = null, ["reward_name"] = (string)r["reward_name"],
				});
				if (!got) break;
			}
			prev = need;
		}
		o["get_event_point"] = new JsonObject
		{
			["was_point"] = was, ["get_point"] = get, ["total_point"] = total, ["next_point"] = NextPoint(e, total), ["power_point"] = power,
			["special_up_point"] = 0, ["total_point_now"] = total, ["guerrilla_flag"] = guerrilla ? 1 : 0, ["guerrilla_point_flag"] = guerrilla ? 1 : 0, ["point_list"] = stages,
		};
	}

	static void AddEvent()
	{
		// The top 50 by points among the players this stand-in holds.
		Api["event/training/getranking"] = req =>
		{
			JsonObject p = req.Player;
			int id = req.Int("event_id");
			RunningEvent(id);
			List<JsonObject> ranked = Players.Values.Where(x => EventPoint(x, id) > 0).OrderByDescending(x => EventPoint(x, id)).ToList();
			int mine = ranked.IndexOf(p);
			JsonArray top = new JsonArray();
			for (int i = 0; i < ranked.Count && i < 50; i++)
			{
				JsonObject u = UserData(ranked[i]);
				top.Add(new JsonObject
				{
					["user_id"] = (int)u["user_id"], ["leader_character_id"] = MasterCharaOf(ranked[i], (int)u["leader_character_id"]), ["user_name"] = (string)u["name"],
					["rank"] = i + 1, ["power"] = EventPoint(ranked[i], id), ["lv"] = (int)u["lv"], ["total_param"] = (int)u["total_param"],
				});
			}
			return new JsonObject
			{
				["my_power"] = EventPoint(p, id), ["my_rank"] = mine < 0 ? "-" : (mine + 1).ToString(), ["top_text"] = "上位50位", ["top_ranking"] = top,
			};
		};
		// The event's ranking rewards.
		Api["event/training/getreward"] = req =>
		{
			req.Player.ToString();
			return new JsonObject { ["reward_list"] = RunningEvent(req.Int("event_id"))["ranking_rewards"].DeepClone() };
		};
	}

	static int MasterCharaOf(JsonObject p, int userCharaId)
	{
		JsonNode c = p["charas"].AsArray().FirstOrDefault(x => (int)x["user_chara_id"] == userCharaId);
		return c == null ? 0 : (int)c["master_chara_id"];
	}
}
