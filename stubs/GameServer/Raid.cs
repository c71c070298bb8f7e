// Stand-in for the game's server: the club raid ("激闘", raid/*; data.json "raid"). Each club faces
// one opponent at a time, level 1 first: it has HP and a time limit; an attack spends AP and takes
// the power the game computed (total_value) off its HP. When the HP reaches 0 the opponent is beaten
// and the next level appears; when the time runs out it leaves and the same level appears again. A
// beaten opponent gives each club member who attacked it their damage as points (raid/getreward),
// its drop reward and the point rewards reached, sent to the present box. The club's raid is "raid"
// in its guilds.json entry; the player's points, the results taken and the last deck are the
// player's "raid".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	// RaidDef.ResultBossState: NOT_END 1, END 2, ALREADY_END 3, TIME_OUT 4.
	const int RaidDeckSize = 6;

	static JsonNode RaidData => Data["raid"];

	static void AddRaid()
	{
		Api["raid/top"] = req =>
		{
			JsonObject p = req.Player, g = RaidGuild(p), r = RaidOf(g), me = RaidPlayer(p);
			JsonObject o = RaidEventData(p);
			JsonNode boss = r["boss"];
			o["event_end_flag"] = 0;
			o["clear_flag"] = boss == null ? 1 : 0;
			o["boss_lv_max"] = RaidData["bosses"].AsArray().Count;
			o["chara_event"] = (int)RaidData["chara_event"];
			o["use_ap"] = (int)RaidData["use_ap"];
			o["chara_special_up_rate"] = RaidData["chara_special_up_rate"].DeepClone();
			o["special_up_exist_check"] = RaidData["chara_special_up_rate"].AsArray().Count > 0 ? 1 : 0;
			o["boss_reward_get_flag"] = RaidResults(p, g).Any(x => (int)x["boss_state"] == 0);
			for (int i = 1; i <= RaidDeckSize; i++)
			{
				o["deck_memory_id" + i] = (int?)me["deck"]["memory_id" + i] ?? 0;
				o["deck_chara_id" + i] = (int?)me["deck"]["chara_id" + i] ?? 0;
			}
			if (boss == null) return o;
			JsonNode master = RaidBoss((int)boss["lv"]);
			DateTime limit = DateTime.Parse((string)boss["limit"]);
			o["appear_id"] = (int)boss["appear_id"];
			o["boss_lv"] = (int)boss["lv"];
			o["boss_name"] = (string)master["name"];
			o["boss_school_id"] = (int)master["school_id"];
			o["boss_bg_color"] = (int)master["bg_color"];
			o["boss_hp_point"] = (int)boss["hp"];
			o["boss_hp_point_max"] = (int)master["hp"];
			o["boss_limit_time"] = limit.ToString("yyyy-MM-dd HH:mm:ss");
			o["boss_limit_time_allsecond"] = (int)RaidData["limit_hours"] * 3600;
			o["attack_type"] = AttackType(boss, p);
			o["battle_member_text"] = MemberText(boss);
			return o;
		};
		Api["raid/start"] = req =>
		{
			JsonObject p = req.Player, g = RaidGuild(p), r = RaidOf(g), me = RaidPlayer(p);
			int id = req.Int("id"), power = req.Int("total_value"), useAp = req.Int("use_ap");
			if (power < 0 || useAp != (int)RaidData["use_ap"]) throw new ApiError(4, "パラメータが不正です。");
			JsonNode boss = r["boss"];
			JsonObject o = new JsonObject();
			Recover(p);
			JsonNode u = p["user"];
			if (boss == null || (int)boss["appear_id"] != id)
			{
				// The opponent attacked was beaten (or left) before this attack arrived: no AP is spent.
				JsonNode gone = r["history"].AsArray().FirstOrDefault(x => (int)x["appear_id"] == id);
				if (gone == null) throw new ApiError(4, "対戦相手が見つかりません。");
				o["end_flg"] = 3;
				o["end_message"] = (string)gone["boss_name"] + "はすでに倒されました。";
				o["now_hp"] = 0;
				o["hp_max"] = (int)RaidBoss((int)gone["boss_lv"])["hp"];
				o["now_ap"] = (int)u["ap_now"];
				return o;
			}
			JsonNode master = RaidBoss((int)boss["lv"]);
			if (DateTime.Now > DateTime.Parse((string)boss["limit"]))
			{
				EndRaidBoss(g, r, false);
				o["end_flg"] = 4;
				o["end_message"] = "時間切れです。" + (string)master["name"] + "は去っていきました。";
				o["now_hp"] = (int)boss["hp"];
				o["hp_max"] = (int)master["hp"];
				o["now_ap"] = (int)u["ap_now"];
				SaveGuilds();
				return o;
			}
			if ((int)u["ap_now"] < useAp) throw new ApiError(4, "APが足りません。");
			u["ap_now"] = (int)u["ap_now"] - useAp;
			JsonObject deck = new JsonObject();
			for (int i = 1; i <= RaidDeckSize; i++)
			{
				int mem = req.Form.ContainsKey("memory_id" + i) ? req.Int("memory_id" + i) : 0, chara = req.Form.ContainsKey("chara_id" + i) ? req.Int("chara_id" + i) : 0;
				if (mem != 0 && !p["memories"].AsArray().Any(m => (int)m["user_memory_id"] == mem)) throw new ApiError(4, "デッキのメモリーが見つかりません。");
				deck["memory_id" + i] = mem;
				deck["chara_id" + i] = chara;
			}
			me["deck"] = deck;
			me["attacks"] = ((int?)me["attacks"] ?? 0) + 1;
			JsonObject dmg = boss["damage"].AsObject();
			string uid = Id(p).ToString();
			dmg[uid] = ((int?)dmg[uid] ?? 0) + power;
			int hp = Math.Max(0, (int)boss["hp"] - power);
			boss["hp"] = hp;
			o["now_hp"] = hp;
			o["hp_max"] = (int)master["hp"];
			o["now_ap"] = (int)u["ap_now"];
			o["battle_member_text"] = MemberText(boss);
			o["end_flg"] = hp == 0 ? 2 : 1;
			if (hp == 0) EndRaidBoss(g, r, true);
			else o["attack_type"] = AttackType(boss, p);
			Save(p);
			SaveGuilds();
			return o;
		};
		Api["raid/resultlist"] = req =>
		{
			JsonObject p = req.Player, g = RaidGuild(p);
			int cleared = RaidOf(g)["history"].AsArray().Where(x => (int)x["win"] == 1).Select(x => (int)x["boss_lv"]).DefaultIfEmpty(0).Max();
			return new JsonObject
			{
				["result_list"] = new JsonArray(RaidResults(p, g).Select(x => (JsonNode)x).ToArray()), ["boss_lv_clear"] = cleared,
				["wording_message"] = "倒した相手の報酬は、攻撃した部員が受け取れます。",
			};
		};
		// id: an opponent's appear_id (sum_get 0), or 0 with sum_get 1: every result not yet taken.
		Api["raid/getreward"] = req =>
		{
			JsonObject p = req.Player, g = RaidGuild(p), me = RaidPlayer(p);
			int id = req.Int("id");
			bool all = req.Form.ContainsKey("sum_get") && req.Int("sum_get") == 1;
			List<JsonObject> open = RaidResults(p, g).Where(x => (int)x["boss_state"] == 0 && (all || (int)x["appear_id"] == id)).ToList();
			if (open.Count == 0) return new JsonObject { ["not_join_flg"] = true };
			int before = (int)me["total_pt"], add = 0, eventId = (int)RaidData["event_id"];
			JsonArray drops = new JsonArray();
			foreach (JsonObject x in open)
			{
				JsonNode h = RaidOf(g)["history"].AsArray().First(e => (int)e["appear_id"] == (int)x["appear_id"]);
				add += (int)h["damage"][Id(p).ToString()];
				List(p, "raid_received").Add((int)x["appear_id"]);
				JsonNode drop = RaidData["drop"];
				AddPresent(p, (int)drop["reward_type"], (int)drop["reward_item_id"], (int)drop["reward_value"], (string)x["boss_name"] + " Lv" + (int)x["boss_lv"] + "の撃破報酬です");
				drops.Add(new JsonObject { ["event_id"] = eventId, ["reward_list"] = RaidReward(drop) });
			}
			int after = before + add;
			me["total_pt"] = after;
			JsonArray prizes = new JsonArray();
			foreach (JsonNode z in RaidData["prizes"].AsArray().Where(z => before < (int)z["point"] && (int)z["point"] <= after))
			{
				AddPresent(p, (int)z["reward_type"], (int)z["reward_item_id"], (int)z["reward_value"], "累計激闘Pt" + (int)z["point"] + "達成の報酬です");
				prizes.Add(RaidPrize(z, true, (int)z["point"] - before, 0));
			}
			JsonNode next = RaidData["prizes"].AsArray().FirstOrDefault(z => (int)z["point"] > after);
			if (next != null) prizes.Add(RaidPrize(next, false, (int)next["point"] - before, (int)next["point"] - after));
			Save(p);
			return new JsonObject
			{
				["add_pt"] = add, ["total_pt"] = after, ["event_id"] = eventId, ["upper_lv"] = open.Max(x => (int)x["boss_lv"]),
				["bonus_point"] = 0, ["prize_list"] = prizes, ["drop_list"] = drops,
			};
		};
	}

	// The player's club; the raid is only for club members.
	static JsonObject RaidGuild(JsonObject p)
	{
		if (GuildId(p) <= 0) throw new ApiError(4, "部室に所属していません。");
		return GuildOf(GuildId(p));
	}

	static JsonObject RaidPlayer(JsonObject p)
	{
		if (p["raid"] == null) p["raid"] = new JsonObject { ["total_pt"] = 0, ["deck"] = new JsonObject() };
		return p["raid"].AsObject();
	}

	static JsonNode RaidBoss(int lv) { return RaidData["bosses"].AsArray().FirstOrDefault(b => (int)b["lv"] == lv); }

	// The club's raid: its current opponent (null once every level is beaten) and the ended ones.
	static JsonObject RaidOf(JsonObject g)
	{
		if (g["raid"] == null)
		{
			g["raid"] = new JsonObject { ["boss"] = null, ["history"] = new JsonArray() };
			g["raid"]["boss"] = NewRaidBoss(1);
			SaveGuilds();
		}
		return g["raid"].AsObject();
	}

	static JsonObject NewRaidBoss(int lv)
	{
		JsonNode master = RaidBoss(lv);
		if (master == null) return null;
		Guilds["raid_seq"] = ((int?)Guilds["raid_seq"] ?? 0) + 1;
		return new JsonObject
		{
			["appear_id"] = (int)Guilds["raid_seq"], ["lv"] = lv, ["hp"] = (int)master["hp"], ["damage"] = new JsonObject(),
			["limit"] = DateTime.Now.AddHours((int)RaidData["limit_hours"]).ToString("yyyy-MM-dd HH:mm:ss"),
		};
	}

	// The current opponent is beaten (the next level appears) or leaves (the same level appears again).
	static void EndRaidBoss(JsonObject g, JsonObject r, bool win)
	{
		JsonNode boss = r["boss"];
		JsonNode master = RaidBoss((int)boss["lv"]);
		r["history"].AsArray().Insert(0, new JsonObject
		{
			["appear_id"] = (int)boss["appear_id"], ["boss_id"] = (int)master["boss_id"], ["boss_lv"] = (int)boss["lv"], ["boss_name"] = (string)master["name"],
			["end_date"] = win ? Now() : (string)boss["limit"], ["win"] = win ? 1 : 0, ["damage"] = boss["damage"].DeepClone(),
		});
		r["boss"] = NewRaidBoss((int)boss["lv"] + (win ? 1 : 0));
	}

	// The club's ended opponents as RaidGameResultList reads them; boss_state 0: a reward to take,
	// 1: taken, 2: the player did not attack it (or it was not beaten).
	static List<JsonObject> RaidResults(JsonObject p, JsonObject g)
	{
		string uid = Id(p).ToString();
		return RaidOf(g)["history"].AsArray().Select(h => new JsonObject
		{
			["appear_id"] = (int)h["appear_id"], ["boss_id"] = (int)h["boss_id"], ["icon_id"] = (int)h["boss_id"], ["boss_lv"] = (int)h["boss_lv"],
			["boss_name"] = (string)h["boss_name"], ["boss_limit_time"] = (string)h["end_date"], ["boss_end_flg"] = (int)h["win"],
			["boss_state"] = (int)h["win"] == 0 || h["damage"][uid] == null ? 2 : List(p, "raid_received").Any(x => (int)x == (int)h["appear_id"]) ? 1 : 0,
		}).ToList();
	}

	// Spike chance and serve chance take turns with each of the player's attacks.
	static int AttackType(JsonNode boss, JsonObject p) { return ((int?)RaidPlayer(p)["attacks"] ?? 0) % 2 + 1; }

	// Who has attacked the current opponent, with their damage.
	static string MemberText(JsonNode boss)
	{
		return string.Join("　", boss["damage"].AsObject().Select(kv => (string)(Other(int.Parse(kv.Key)) ?? new JsonObject { ["user"] = new JsonObject { ["name"] = "?" } })["user"]["name"] + " " + (int)kv.Value + "ダメージ"));
	}

	// The event's description, rewards and the player's points (RaidDetailsPopup), and its name.
	static JsonObject RaidEventData(JsonObject p)
	{
		int eventId = (int)RaidData["event_id"];
		JsonArray prizeList = new JsonArray(RaidData["prizes"].AsArray().Select(z => (JsonNode)new JsonObject
		{
			["event_id"] = eventId, ["point"] = (int)z["point"], ["loop_point"] = 0, ["reward_list"] = new JsonArray(RaidPrizeItem(z)),
		}).ToArray());
		return new JsonObject
		{
			["event_id"] = eventId, ["event_name"] = (string)RaidData["event_name"], ["event_content"] = (string)RaidData["event_content"],
			["event_pt"] = (int)RaidPlayer(p)["total_pt"],
			["drop_list"] = new JsonArray(new JsonObject { ["event_id"] = eventId, ["reward_list"] = new JsonArray(RaidReward(RaidData["drop"])) }),
			["prize_list"] = prizeList,
		};
	}

	static JsonObject RaidReward(JsonNode r)
	{
		int type = (int)r["reward_type"], id = (int)r["reward_item_id"];
		return new JsonObject
		{
			["reward_type"] = type, ["reward_item_id"] = id, ["reward_value"] = (int)r["reward_value"], ["reward_name"] = RewardName(type, id),
			["item_content"] = type == 1 ? (string)Master("items", "id", id)["content"] : "", ["memory_reward_data"] = type == 2 ? RewardMemory(id) : null,
		};
	}

	static JsonObject RaidPrizeItem(JsonNode z)
	{
		JsonObject e = RaidReward(z);
		e["point"] = (int)z["point"];
		e["loop_point"] = 0;
		return e;
	}

	// A point reward in raid/getreward: reached (is_get) or the next one, with the points still to go
	// before and after this result.
	static JsonObject RaidPrize(JsonNode z, bool got, int start, int end)
	{
		return new JsonObject
		{
			["is_get"] = got, ["prize_id"] = (int)z["prize_id"], ["event_id"] = (int)RaidData["event_id"], ["lv"] = 0, ["point"] = (int)z["point"],
			["start_counter_point"] = start, ["end_counter_point"] = end, ["item"] = new JsonArray(RaidPrizeItem(z)),
		};
	}

	// home/info's raid button: the club's current opponent.
	public static void RaidHomeInfo(JsonObject p, JsonObject o)
	{
		if (GuildId(p) <= 0) return;
		JsonNode boss = RaidOf(GuildOf(GuildId(p)))["boss"];
		o["raid_event"] = (int)RaidData["event_id"];
		o["chara_event"] = (int)RaidData["chara_event"];
		// raid_boss_lv is read both as a number and as a string: a string of digits fits both.
		o["raid_boss_lv"] = boss == null ? "0" : ((int)boss["lv"]).ToString();
		if (boss == null) return;
		JsonNode master = RaidBoss((int)boss["lv"]);
		o["raid_boss_txt1"] = (string)RaidData["event_name"];
		o["raid_boss_txt2"] = (string)master["name"] + "が現れた！";
		o["raid_boss_hp"] = (int)boss["hp"];
		o["raid_boss_hp_max"] = (int)master["hp"];
	}
}
