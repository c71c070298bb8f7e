// Stand-in for the game's server: the league (league/*). A season is the current week (Monday 00:00
// to Sunday 23:59:59). The opponents of a player are the stand-in's own teams (data.json league.npcs)
// and the other players of the same league class. A match spends a ticket; its result gives league
// points (each action rate / 10, +30 for a win and +5 a set ahead, times the class difference) and a
// win or a loss. A season that has ended with matches played is settled by league/getreward: the
// rank in the class moves the class up (1st, 2nd) or down (last), the reward goes to the present box
// and the season goes to the history. The player's league state is "league" in the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	// LeagueDef.JoinStatus: NONE 0 (no match this season), JOIN 1, RANKING 2, REWARD 3 (an ended season to settle).
	const int MaxLeagueClass = 5;

	static void AddLeague()
	{
		Api["league/joininfo"] = req =>
		{
			JsonObject p = req.Player, l = LeagueState(p);
			return new JsonObject { ["join_state"] = JoinState(p), ["league_class"] = LeagueClass(p), ["league_point"] = (int)l["point"], ["league_rank"] = LeagueRank(p) };
		};
		Api["league/list"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject
			{
				["join_state"] = JoinState(p), ["end_f"] = false, ["end_message"] = "",
				["enemy_list"] = new JsonArray(Standings(LeagueClass(p)).Where(e => (int)e["user_id"] != Id(p)).Select(e => (JsonNode)e).ToArray()),
			};
		};
		Api["league/data"] = req =>
		{
			JsonObject p = req.Player, l = LeagueState(p);
			JsonObject me = LeagueEntry(p);
			List<JsonObject> table = Standings(LeagueClass(p));
			int rank = LeagueRank(p), cls = LeagueClass(p);
			JsonObject o = new JsonObject { ["join_state"] = JoinState(p), ["reward_list"] = Data["league"]["rewards"].DeepClone() };
			o["user_data"] = new JsonObject
			{
				["league_rank"] = rank, ["league_class"] = cls, ["league_point"] = (int)l["point"], ["court_member_total_param"] = (int)me["court_member_total_param"],
			};
			JsonObject ld = SeasonData(SeasonStart(DateTime.Now));
			ld["start_button_text"] = (string)Data["league"]["start_button_text"];
			ld["class_gauge_text"] = cls > 1 ? "降格" : "";
			ld["class_gauge_text_up"] = cls < MaxLeagueClass ? "昇格" : "";
			// The player's place in the class table, 1 at the top.
			ld["now_position"] = table.Count <= 1 ? 1.0 : (double)(table.Count - (rank == 0 ? table.Count : rank)) / (table.Count - 1);
			o["league_data"] = ld;
			return o;
		};
		Api["league/ranking"] = req =>
		{
			JsonObject p = req.Player;
			JsonObject rank = new JsonObject(), top = new JsonObject();
			foreach (JsonObject e in Standings(LeagueClass(p))) rank[((int)e["league_rank"]).ToString()] = e;
			int n = 0;
			for (int c = MaxLeagueClass; c >= 1; c--)
				foreach (JsonObject e in Standings(c).Where(x => (int)x["league_point"] > 0))
					if (n < 50) top[(++n).ToString()] = e;
			return new JsonObject { ["join_state"] = JoinState(p), ["rank_list"] = rank, ["top_list"] = top };
		};
		Api["league/data/history"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject { ["history"] = LeagueState(p)["history"].DeepClone() };
		};
		Api["league/getreward"] = req =>
		{
			JsonObject p = req.Player, l = LeagueState(p);
			if (JoinState(p) != 3) throw new ApiError(4, "受け取れるリーグ報酬はありません。");
			DateTime start = DateTime.Parse((string)l["season"]);
			int before = LeagueClass(p), rank = LeagueRank(p), count = Standings(before).Count, point = (int)l["point"];
			int after = rank <= 2 ? Math.Min(MaxLeagueClass, before + 1) : rank == count ? Math.Max(1, before - 1) : before;
			JsonArray reward = new JsonArray();
			foreach (JsonNode r in Data["league"]["rewards"][before.ToString()].AsArray().Where(r => (int)r["rank_head"] <= rank && rank <= (int)r["rank_buttom"]))
			{
				int type = (int)r["reward_type"], id = (int)r["reward_item_id"], value = (int)r["reward_value"];
				AddPresent(p, type, id, value, "リーグ（" + start.ToString("M/d") + "～）" + rank + "位の報酬です");
				JsonObject e = r.DeepClone().AsObject();
				e["reward_memory_data"] = type == 2 ? RewardMemory(id) : null;
				reward.Add(e);
			}
			JsonObject o = SeasonData(start);
			o["before_league_class"] = before;
			o["after_league_class"] = after;
			o["league_rank"] = rank;
			o["league_point"] = point;
			o["top_list"] = new JsonArray(Standings(before).Take(3).Select(e => (JsonNode)new JsonObject { ["user_name"] = (string)e["user_name"], ["league_point"] = ((int)e["league_point"]).ToString() }).ToArray());
			o["reward"] = reward;
			JsonObject h = SeasonData(start);
			h["league_class"] = before;
			h["league_rank"] = rank;
			h["class_change"] = after > before ? 3 : after < before ? 1 : 2;
			h["league_point"] = point;
			h["win_count"] = (int)l["win"];
			h["lose_count"] = (int)l["lose"];
			l["history"].AsArray().Insert(0, h);
			p["user"]["league_class"] = after;
			l["season"] = SeasonStart(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
			l["point"] = 0;
			l["win"] = 0;
			l["lose"] = 0;
			l["joined"] = false;
			p["user"]["league_rank"] = 0;
			Save(p);
			return o;
		};
		Api["league/battlestart"] = req =>
		{
			JsonObject p = req.Player, l = LeagueState(p);
			int enemy = req.Int("battle_user_id");
			if (JoinState(p) == 3) throw new ApiError(4, "リーグのシーズンが終了しました。");
			JsonObject e = Standings(LeagueClass(p)).FirstOrDefault(x => (int)x["user_id"] == enemy && enemy != Id(p));
			if (e == null) throw new ApiError(4, "対戦相手が見つかりません。");
			Recover(p);
			if ((int)p["user"]["ticket_now"] <= 0) throw new ApiError(4, LeaguePopupText);
			p["user"]["ticket_now"] = (int)p["user"]["ticket_now"] - 1;
			int id = ((int?)l["battle_seq"] ?? 0) + 1;
			l["battle_seq"] = id;
			l["battle"] = new JsonObject { ["league_id"] = id, ["enemy"] = enemy, ["enemy_class"] = (int)e["league_class"] };
			Save(p);
			JsonObject o = BattleStartReply(OpponentState(enemy), (string)Data["league"]["league_name"], (string)e["user_name"] + "戦");
			o["join_state"] = JoinState(p);
			o["league_id"] = id;
			o["ticket_now"] = (int)p["user"]["ticket_now"];
			return o;
		};
		Api["league/battleresult"] = req =>
		{
			JsonObject p = req.Player, l = LeagueState(p);
			JsonNode b = l["battle"];
			if (b == null || (int)b["league_id"] != req.Int("league_id")) throw new ApiError(4, "この試合の結果は送信済みです。");
			int my = req.Int("point1"), their = req.Int("point2");
			bool win = my > their;
			JsonObject o = new JsonObject();
			int sum = ActionPoints(req, o);
			int winPoint = win ? 30 + 5 * (my - their) : 0;
			int diff = (int)b["enemy_class"] - LeagueClass(p);
			double disparity = Math.Max(0.5, 1.0 + 0.1 * diff);
			int ret = (int)Math.Round((sum + winPoint) * disparity);
			int before = (int)l["point"];
			l["point"] = before + ret;
			l[win ? "win" : "lose"] = (int)l[win ? "win" : "lose"] + 1;
			l["joined"] = true;
			l["battle"] = null;
			JsonNode u = p["user"];
			u[win ? "league_win_count" : "league_lose_count"] = (int)u[win ? "league_win_count" : "league_lose_count"] + 1;
			u["league_rank"] = LeagueRank(p);
			o["win_point"] = winPoint;
			o["class_disparity"] = disparity;
			o["class_disparity_string"] = diff > 0 ? "格上ボーナス" : diff < 0 ? "格下補正" : "同格";
			o["ret_point"] = ret;
			o["before_league_point"] = before;
			o["after_league_point"] = before + ret;
			o["battle_win_point"] = (int)u["league_win_count"];
			o["battle_lose_point"] = (int)u["league_lose_count"];
			o["ticket_now"] = (int)u["ticket_now"];
			Save(p);
			return o;
		};
	}

	const string LeaguePopupText = "リーグ参加権が不足しています。";

	static DateTime SeasonStart(DateTime t)
	{
		return t.Date.AddDays(-(((int)t.DayOfWeek + 6) % 7));
	}

	// A season's name and dates (league_name, league_sub_name, start_date, end_date).
	static JsonObject SeasonData(DateTime start)
	{
		return new JsonObject
		{
			["league_name"] = (string)Data["league"]["league_name"], ["league_sub_name"] = (string)Data["league"]["league_sub_name"],
			["start_date"] = start.ToString("yyyy-MM-dd HH:mm:ss"), ["end_date"] = start.AddDays(7).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"),
		};
	}

	static JsonObject LeagueState(JsonObject p)
	{
		if (p["league"] == null)
			p["league"] = new JsonObject { ["season"] = SeasonStart(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss"), ["point"] = 0, ["win"] = 0, ["lose"] = 0, ["joined"] = false, ["history"] = new JsonArray() };
		return p["league"].AsObject();
	}

	static bool InSeason(JsonObject p)
	{
		return DateTime.Parse((string)LeagueState(p)["season"]) == SeasonStart(DateTime.Now);
	}

	static int JoinState(JsonObject p)
	{
		JsonObject l = LeagueState(p);
		if (!InSeason(p)) return (bool)l["joined"] ? 3 : 0;
		return (bool)l["joined"] ? 1 : 0;
	}

	static int LeagueClass(JsonObject p) { return (int)p["user"]["league_class"]; }

	// The place in the class table; 0 before the first match of the season.
	static int LeagueRank(JsonObject p)
	{
		if (!(bool)LeagueState(p)["joined"]) return 0;
		return (int)Standings(LeagueClass(p)).First(e => (int)e["user_id"] == Id(p))["league_rank"];
	}

	// A class table: the stand-in's teams and the players of the class (their points this season, or
	// of the ended season they have not settled yet), by points.
	static List<JsonObject> Standings(int cls)
	{
		List<JsonObject> list = Data["league"]["npcs"].AsArray().Where(n => (int)n["league_class"] == cls).Select(n => LeagueEntry(NpcState(n))).ToList();
		list.AddRange(Players.Values.Where(x => (string)x["user"]["session_id"] != null && LeagueClass(x) == cls && (string)x["tutorial"]["tutorial_clear_date"] != null).Select(LeagueEntry));
		list = list.OrderByDescending(e => (int)e["league_point"]).ThenBy(e => (int)e["user_id"]).ToList();
		for (int i = 0; i < list.Count; i++) list[i]["league_rank"] = i + 1;
		return list;
	}

	// A team in the league lists (LeagueCharaDetail.setIconData): name, class, points, power, leader.
	static JsonObject LeagueEntry(JsonObject p)
	{
		JsonObject deck = DeckList(p);
		JsonNode team = deck["team_list"].AsArray().First(t => (int)t["team_no"] == (int)p["main_team"]);
		JsonArray charas = deck["chara_list"].AsArray();
		Func<int, JsonNode> chara = id => charas.FirstOrDefault(c => (int)c["user_chara_id"] == id);
		int court = team["team_member_list"].AsArray().Take(6).Select(m => chara((int)m["user_chara_id"])).Where(c => c != null).Sum(c => Stats.Sum(s => (int)c[s] + (int)c["memory_add_" + s]));
		JsonObject l = p["npc"] != null ? p["npc"].AsObject() : LeagueState(p);
		return new JsonObject
		{
			["user_id"] = (int)p["user"]["user_id"], ["user_name"] = (string)p["user"]["name"], ["total_param"] = (int)team["total_power"], ["court_member_total_param"] = court,
			["league_class"] = (int)p["user"]["league_class"], ["league_rank"] = 0, ["league_point"] = (int)l["point"],
			["master_chara_id"] = (int)chara((int)team["leader_chara_id"])["master_chara_id"], ["win_count"] = (int)l["win"], ["lose_count"] = (int)l["lose"],
		};
	}

	// A stand-in team as a player's state (what DeckList reads): its characters at its level, no memories.
	static JsonObject NpcState(JsonNode n)
	{
		JsonArray charas = new JsonArray(), members = new JsonArray();
		JsonArray ids = n["charas"].AsArray();
		for (int i = 0; i < 13; i++)
		{
			if (i < ids.Count) charas.Add(new JsonObject { ["user_chara_id"] = i + 1, ["master_chara_id"] = (int)ids[i], ["lv"] = (int)n["lv"], ["exp"] = 0, ["team_class"] = i < 6 ? 1 : i == 6 ? 2 : 3, ["memories"] = new JsonArray() });
			members.Add(i < ids.Count ? i + 1 : 0);
		}
		return new JsonObject
		{
			["user"] = new JsonObject { ["user_id"] = (int)n["user_id"], ["name"] = (string)n["user_name"], ["team_name"] = (string)n["team_name"], ["league_class"] = (int)n["league_class"], ["lv"] = (int)n["lv"] },
			["npc"] = new JsonObject { ["point"] = (int)n["league_point"], ["win"] = (int)n["win_count"], ["lose"] = (int)n["lose_count"] },
			["main_team"] = 1, ["charas"] = charas, ["memories"] = new JsonArray(),
			["teams"] = new JsonArray(new JsonObject { ["team_no"] = 1, ["team_name"] = (string)n["team_name"], ["leader_chara_id"] = 1, ["members"] = members }),
		};
	}

	// A player or a stand-in team by user id.
	static JsonObject OpponentState(int userId)
	{
		JsonObject o = Other(userId);
		if (o != null) return o;
		JsonNode n = Data["league"]["npcs"].AsArray().FirstOrDefault(x => (int)x["user_id"] == userId);
		if (n == null) throw new ApiError(4, "対戦相手が見つかりません。");
		return NpcState(n);
	}

	// The start of a match against another team (BattleMgr.webCallBackInit): battleData and
	// enemy_team, the opponent's main team in its order (Team.battleInit: empty places with id 0,
	// members with their status and memories as Character.setCharaJson reads them).
	// A match's points for its actions: each action's success rate (0-100) sent by the client, a tenth of it.
	static int ActionPoints(Req req, JsonObject o)
	{
		int sum = 0;
		foreach (string a in new[] { "serve", "receive", "toss", "spike", "block" })
		{
			int pt = Math.Clamp(req.Int(a), 0, 100) / 10;
			o[a + "_point"] = pt;
			sum += pt;
		}
		return sum;
	}

	public static JsonObject BattleStartReply(JsonObject o, string name, string subName)
	{
		JsonObject deck = DeckList(o);
		JsonNode team = deck["team_list"].AsArray().First(t => (int)t["team_no"] == (int)o["main_team"]);
		JsonArray member = new JsonArray();
		foreach (JsonNode m in team["team_member_list"].AsArray())
		{
			JsonNode c = deck["chara_list"].AsArray().FirstOrDefault(x => (int)x["user_chara_id"] == (int)m["user_chara_id"]);
			if (c == null)
			{
				member.Add(new JsonObject { ["master_chara_id"] = 0, ["user_chara_id"] = 0, ["school_type"] = 0, ["name"] = "", ["position"] = 0 });
				continue;
			}
			JsonObject e = c.DeepClone().AsObject();
			e["name"] = (string)c["family_name"] + (string)c["first_name"];
			e["memory_list"] = new JsonArray(c["memory_list"].AsArray().Select(x => (JsonNode)Memory(o["memories"].AsArray().First(y => (int)y["user_memory_id"] == (int)x["user_memory_id"]))).ToArray());
			member.Add(e);
		}
		return new JsonObject
		{
			["battleData"] = new JsonObject { ["maxSetCount"] = 3, ["battleName"] = name, ["battleSubName"] = subName },
			["enemy_team"] = new JsonObject
			{
				["teamName"] = (string)o["user"]["team_name"], ["playerName"] = (string)o["user"]["name"],
				["leader_chara_id"] = (int)team["leader_chara_id"], ["total_param"] = (int)team["total_power"], ["member"] = member,
			},
			// The leaders' shouts before the match (BattleStartProd): the opponent's is their profile message.
			["chara_talk_data"] = new JsonObject { ["chara_text"] = "行くぞ！", ["enemy_chara_text"] = (string)o["user"]["free_word"] ?? "負けないぞ！", ["chara_voice"] = "", ["enemy_chara_voice"] = "", ["start_type"] = 1 },
		};
	}
}
