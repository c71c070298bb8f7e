// Stand-in for the game's server: the convention (champion/*), a weekly tournament (from Monday for
// data.json "champion" open_days days, or the setting GAME_SERVER_CONVENTION_DAYS; then closed to the
// week's end: Home counts down to the next one and opens the ended one's result). A match costs an
// entry ticket (ticket_max, one back every
// champion_def.ticket_recovery_hour hours, or one for ticket_recovery_need_coins stones); the
// opponents are the stand-in's teams and the other players; a match's points are its action points,
// and on a win the opponent's base points, a bonus by league class and one by the best team power
// (champion_def.champion_power_range); a player's total is the sum of their ten best matches. A match
// stays open from its start until its result or retire (a retire counts as a loss); an open match is
// offered for restart without a ticket. A convention ended with matches is settled on the next call: its
// rank's rewards go to the present box, its result is kept for Home while the convention is closed.
// The player's state is "champion": {start, ticket_now, ticket_date, matches, win, lose, battle_seq,
// battle, settled, result}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static JsonNode ChampionData => Data["champion"];
	static JsonNode ChampionDef => Data["login"]["define_list"]["champion_def"];

	static void AddChampion()
	{
		Api["champion/data"] = req =>
		{
			JsonObject p = req.Player, c = ChampionState(p);
			DateTime start = SeasonStart(DateTime.Now);
			JsonObject me = ChampionEntry(p);
			return new JsonObject
			{
				["champion_id"] = ChampionId, ["now_rank"] = (int)ChampionStandings().First(e => (int)e["user_id"] == Id(p))["rank"],
				["total_champion_point"] = (int)me["point"], ["court_member_total_param"] = (int)me["court_member_total_param"],
				["win_cnt"] = (int)c["win"], ["lose_cnt"] = (int)c["lose"], ["start_button_text"] = (string)ChampionData["start_button_text"],
				["date_text"] = start.ToString("M/d") + "～" + start.AddDays(OpenDays - 1).ToString("M/d"),
				["champion_point_content"] = (string)ChampionDef["battle_result_point_content_text"],
				["champion_point_list_text"] = string.Join("\n", Best(c).Select((pt, i) => (i + 1) + ". " + pt.ToString("N0") + "Pt")),
			};
		};
		Api["champion/data/battlelist"] = req =>
		{
			JsonObject p = req.Player, c = OpenChampion(p, req);
			JsonObject o = new JsonObject { ["enemy_list"] = new JsonArray(ChampionStandings().Where(e => (int)e["user_id"] != Id(p)).Select(e => (JsonNode)e).ToArray()) };
			if (c["battle"] != null) o["restart_battle_id"] = (int)c["battle"]["battle_id"];
			return o;
		};
		Api["champion/data/getranking"] = req =>
		{
			OpenChampion(req.Player, req);
			return new JsonObject
			{
				["top_text"] = (string)ChampionData["top_text"],
				["top_ranking"] = new JsonArray(ChampionStandings().Where(e => (int)e["point"] > 0).Take(50).Select(e => (JsonNode)e).ToArray()),
			};
		};
		Api["champion/data/getreward"] = req =>
		{
			OpenChampion(req.Player, req);
			return new JsonObject { ["reward_list"] = new JsonArray(ChampionData["rewards"].AsArray().Select(r => (JsonNode)ChampionReward(r)).ToArray()) };
		};
		Api["champion/data/ticketrecovery"] = req =>
		{
			JsonObject p = req.Player, c = OpenChampion(p, req);
			int cost = (int)ChampionDef["ticket_recovery_need_coins"];
			if (req.Int("use_stone") != cost) throw new ApiError(4, "価格が変わりました。");
			if ((int)c["ticket_now"] >= TicketMax) throw new ApiError(4, (string)ChampionDef["ticket_name"] + "がMAXのため回復できません。");
			JsonObject o = new JsonObject();
			Pay(p, StoneItem, cost, (string)ChampionDef["ticket_name"], o);
			c["ticket_now"] = (int)c["ticket_now"] + 1;
			Save(p);
			o["ticket_now"] = (int)c["ticket_now"];
			o["ticket_date"] = (string)c["ticket_date"];
			return o;
		};
		// A new match takes a ticket; restart_battle_id names the open match, which goes on without one.
		Api["champion/battlestart"] = req =>
		{
			JsonObject p = req.Player, c = OpenChampion(p, req);
			JsonNode b = c["battle"];
			if (req.Form.ContainsKey("restart_battle_id"))
			{
				if (b == null || (int)b["battle_id"] != req.Int("restart_battle_id")) throw new ApiError(4, "中断した試合はありません。");
			}
			else
			{
				if (b != null) throw new ApiError(4, "中断した試合があります。");
				int enemy = req.Int("battle_user_id");
				JsonObject e = ChampionStandings().FirstOrDefault(x => (int)x["user_id"] == enemy && enemy != Id(p));
				if (e == null) throw new ApiError(4, "対戦相手が見つかりません。");
				int friend = req.Int("friend_id");
				if (!Players.ContainsKey(friend) && !Data["league"]["npcs"].AsArray().Any(x => (int)x["user_id"] == friend)) throw new ApiError(4, "助っ人が見つかりません。");
				if ((int)c["ticket_now"] <= 0) throw new ApiError(4, (string)ChampionDef["ticket_name"] + "が足りません。");
				if ((int)c["ticket_now"] == TicketMax) c["ticket_date"] = DateTime.Now.AddHours(RecoveryHours).ToString("yyyy-MM-dd HH:mm:ss");
				c["ticket_now"] = (int)c["ticket_now"] - 1;
				c["battle_seq"] = (int)c["battle_seq"] + 1;
				c["battle"] = b = new JsonObject { ["battle_id"] = (int)c["battle_seq"], ["enemy"] = enemy, ["friend_id"] = friend, ["get_point"] = (int)e["get_point"], ["enemy_total_param"] = (int)e["total_param"] };
			}
			Save(p);
			JsonObject rival = OpponentState((int)b["enemy"]);
			JsonObject o = BattleStartReply(rival, (string)ChampionDef["champion_name"], (string)rival["user"]["name"] + "戦");
			o["battleData"]["maxSetCount"] = 1;
			// The helper chosen at the start (a restart has none chosen: BattleMgr takes it from here).
			o["friend_data"] = SupportEntry(p, OpponentState((int)b["friend_id"]));
			o["get_point"] = (int)b["get_point"];
			o["ticket_now"] = (int)c["ticket_now"];
			o["ticket_date"] = (string)c["ticket_date"];
			return o;
		};
		// The set scores and action rates the client's rally gave (no ticket_now here: BattleResult
		// reads that key as the league's ticket).
		Api["champion/battleresult"] = req =>
		{
			JsonObject p = req.Player, c = OpenChampion(p, req);
			JsonNode b = c["battle"];
			if (b == null) throw new ApiError(4, "この試合の結果は送信済みです。");
			int mine = req.Int("point1"), theirs = req.Int("point2");
			if (mine < 0 || theirs < 0 || mine + theirs > 5) throw new ApiError(4, "パラメータ point1 が不正です。");
			bool win = mine > theirs;
			JsonObject o = new JsonObject();
			int get = ActionPoints(req, o);
			// The last settled league season (or the current class before any), its class bonus on a win.
			JsonNode last = LeagueState(p)["history"].AsArray().FirstOrDefault();
			int cls = last != null ? (int)last["league_class"] : LeagueClass(p), basePt = (int)b["get_point"];
			double rate = 0;
			foreach (JsonNode r in ChampionDef["champion_power_range"].AsArray())
				if (req.Int("high_total_power") >= (int)r["range"]) rate = (double)r["power"] - 1;
			o["enemy_total_param"] = (int)b["enemy_total_param"];
			o["enemy_point"] = win ? basePt : 0;
			o["last_league_class"] = cls;
			o["last_league_rank"] = last != null ? (int)last["league_rank"] : 0;
			o["last_league_point"] = win ? cls * 10 : 0;
			o["high_total_power_point"] = win ? (int)Math.Floor(basePt * rate) : 0;
			get += (int)o["enemy_point"] + (int)o["last_league_point"] + (int)o["high_total_power_point"];
			int before = Best(c).Sum();
			c["matches"].AsArray().Add(get);
			c[win ? "win" : "lose"] = (int)c[win ? "win" : "lose"] + 1;
			c["battle"] = null;
			Save(p);
			o["get_champion_point"] = get;
			o["before_total_champion_point"] = before;
			o["after_total_champion_point"] = Best(c).Sum();
			o["win_cnt"] = (int)c["win"];
			o["lose_cnt"] = (int)c["lose"];
			return o;
		};
		// Giving up the open match (from the match or instead of its restart): a loss, the ticket stays spent.
		Api["champion/battleresult/retire"] = req =>
		{
			JsonObject p = req.Player, c = OpenChampion(p, req);
			if (c["battle"] == null) throw new ApiError(4, "この試合は終了しています。");
			c["battle"] = null;
			c["lose"] = (int)c["lose"] + 1;
			Save(p);
			return new JsonObject { ["ticket_now"] = (int)c["ticket_now"], ["ticket_date"] = (string)c["ticket_date"] };
		};
	}

	static int ChampionId => (int)ChampionData["champion_id"];
	static int TicketMax => (int)ChampionData["ticket_max"];
	static int RecoveryHours => (int)ChampionDef["ticket_recovery_hour"];

	static int OpenDays => int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_CONVENTION_DAYS"), out int d) ? d : (int)ChampionData["open_days"];
	static DateTime ConventionEnd(DateTime start) { return start.AddDays(OpenDays); }
	static bool ConventionOpen => DateTime.Now < ConventionEnd(SeasonStart(DateTime.Now));

	// Home's button (HomeMgr: champion_info): the tickets and the dates of this week's convention, or
	// while it is closed the next one's, with the ended one's result (dropped once the next opens).
	static void ChampionHomeInfo(JsonObject p, JsonObject o)
	{
		JsonObject c = ChampionState(p);
		bool open = ConventionOpen;
		DateTime start = SeasonStart(DateTime.Now).AddDays(open ? 0 : 7);
		o["champion_info"] = new JsonObject
		{
			["ticket_now"] = (int)c["ticket_now"], ["ticket_date"] = (string)c["ticket_date"],
			["start_date"] = start.ToString("yyyy-MM-dd HH:mm:ss"), ["end_date"] = ConventionEnd(start).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"),
		};
		if (open) c.Remove("result");
		else if (c["result"] != null) o["champion_info"]["before_champion_info"] = c["result"].DeepClone();
	}

	// The player's convention state, brought up to now and saved: an ended convention is settled once,
	// a new week starts it afresh (tickets stay), tickets come back one per recovery period up to the maximum.
	static JsonObject ChampionState(JsonObject p)
	{
		string week = SeasonStart(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
		JsonObject c = p["champion"]?.AsObject();
		if (c == null)
			p["champion"] = c = new JsonObject { ["ticket_now"] = TicketMax, ["ticket_date"] = Now(), ["battle_seq"] = 0 };
		if (c["start"] != null && (bool?)c["settled"] != true && c["matches"].AsArray().Count > 0 && DateTime.Now >= ConventionEnd(DateTime.Parse((string)c["start"])))
		{
			SettleChampion(p, c);
			c["settled"] = true;
		}
		if ((string)c["start"] != week)
		{
			c["start"] = week;
			c["settled"] = false;
			c["matches"] = new JsonArray();
			c["win"] = 0;
			c["lose"] = 0;
			c["battle"] = null;
		}
		DateTime next = DateTime.Parse((string)c["ticket_date"]);
		while ((int)c["ticket_now"] < TicketMax && next <= DateTime.Now)
		{
			c["ticket_now"] = (int)c["ticket_now"] + 1;
			next = next.AddHours(RecoveryHours);
		}
		c["ticket_date"] = (int)c["ticket_now"] < TicketMax ? next.ToString("yyyy-MM-dd HH:mm:ss") : Now();
		Save(p);
		return c;
	}

	// An ended convention's result: the rank by total among the stand-in's teams and the players of that
	// week, its rewards to the present box, and the result Home shows (before_champion_info).
	static void SettleChampion(JsonObject p, JsonObject c)
	{
		int total = Best(c).Sum();
		int rank = 1 + ChampionData["npc_points"].AsObject().Count(n => (int)n.Value > total)
			+ Players.Values.Count(x => x != p && (string)x["champion"]?["start"] == (string)c["start"] && Best(x["champion"].AsObject()).Sum() > total);
		string name = (string)ChampionDef["champion_name"] + "（" + DateTime.Parse((string)c["start"]).ToString("M/d") + "～）";
		JsonArray got = new JsonArray();
		foreach (JsonNode r in ChampionData["rewards"].AsArray().Where(r => (int)r["rank_head"] <= rank && rank <= (int)r["rank_buttom"]))
		{
			int type = (int)r["reward_type"], id = (int)r["reward_item_id"], value = (int)r["reward_value"];
			AddPresent(p, type, id, value, name + rank + "位の報酬です");
			got.Add(new JsonObject { ["reward_name"] = RewardName(type, id), ["reward_num"] = value, ["reward_item_id"] = id, ["reward_type"] = type });
		}
		c["result"] = new JsonObject { ["name"] = name, ["rank"] = rank + "位", ["total_point"] = total.ToString("N0") + "Pt", ["reward_list_array"] = got };
	}

	// The convention the request names (champion_id) must be this one, and open.
	static JsonObject OpenChampion(JsonObject p, Req req)
	{
		if (req.Int("champion_id") != ChampionId || !ConventionOpen) throw new ApiError(4, "大会は終了しました。");
		return ChampionState(p);
	}

	// A match score list's ten best, highest first.
	static IEnumerable<int> Best(JsonObject c) { return c["matches"].AsArray().Select(x => (int)x).OrderByDescending(x => x).Take(10); }

	// A team in the convention lists (LeagueCharaDetail.setIconData with the convention view): the
	// league entry with its total (point), the base points for beating it (get_point) and its record.
	static JsonObject ChampionEntry(JsonObject who)
	{
		JsonObject e = LeagueEntry(who);
		int id = (int)e["user_id"];
		// Another player's state is only read: their week counts if it is this one.
		JsonObject c = who["npc"] == null && (string)who["champion"]?["start"] == SeasonStart(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss") ? who["champion"].AsObject() : null;
		e["point"] = c != null ? Best(c).Sum() : (int?)ChampionData["npc_points"][id.ToString()] ?? 0;
		e["get_point"] = Math.Max(10, (int)e["total_param"] / 10);
		if (who["npc"] == null)
		{
			e["win_count"] = c != null ? (int)c["win"] : 0;
			e["lose_count"] = c != null ? (int)c["lose"] : 0;
		}
		return e;
	}

	// Everyone in the convention by total, rank 1 at the top.
	static List<JsonObject> ChampionStandings()
	{
		List<JsonObject> list = Data["league"]["npcs"].AsArray().Select(n => ChampionEntry(NpcState(n))).ToList();
		list.AddRange(Players.Values.Where(x => (string)x["user"]["session_id"] != null && (string)x["tutorial"]["tutorial_clear_date"] != null).Select(ChampionEntry));
		list = list.OrderByDescending(e => (int)e["point"]).ThenBy(e => (int)e["user_id"]).ToList();
		for (int i = 0; i < list.Count; i++) list[i]["rank"] = i + 1;
		return list;
	}

	static JsonObject ChampionReward(JsonNode r)
	{
		JsonObject e = r.DeepClone().AsObject();
		e["reward_memory_data"] = (int)r["reward_type"] == 2 ? RewardMemory((int)r["reward_item_id"]) : null;
		return e;
	}
}
