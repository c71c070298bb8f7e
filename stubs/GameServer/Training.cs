// Stand-in for the game's server: club practice (training/list, training/training). The areas and
// menus come from data.json training_areas; the player's progress per menu, AP, rank and the
// characters' levels and bonds are kept in the player's state and computed from the gauge result
// the client sends (TOUCH_ACTION_RESULT: 1 miss, 2 success, 3 great).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	// TrainingDef.TrainingMenuType (0 is a match) and TrainingEventType.
	const int MenuBattle = 0, MenuGeneral = 4;
	const int EvCharaLvUp = 1, EvBondsLvUp = 2, EvRankUp = 3, EvProgressComplete = 4;

	static void AddTraining()
	{
		Api["training/list"] = req =>
		{
			JsonObject p = req.Player;
			return TrainingList(p);
		};
		Api["training/training"] = req =>
		{
			JsonObject p = req.Player;
			int eventId = req.Int("event_id");
			JsonObject menu = eventId != 0 ? EventMenu(eventId, req.Int("training_id")) : NormalMenu(p, req.Int("training_id"));
			int type = (int)menu["training_type"], cost = (int)menu["cost"], max = (int)menu["progress_max"];
			if (type == MenuBattle) throw new ApiError(4, "この練習は試合です。");
			Recover(p);
			JsonNode u = p["user"];
			if ((int)u["ap_now"] < cost) throw new ApiError(4, "APが足りません。");
			// Members on court (chara_id1..6) and the libero (chara_id7), who joins serve-receive and general practice.
			List<int> members = new List<int>();
			for (int i = 1; i <= 7; i++)
			{
				int id = req.Int("chara_id" + i);
				if (id == 0 || (i == 7 && type != 1 && type != MenuGeneral)) continue;
				OwnedChara(p, id);
				members.Add(id);
			}
			int perLoop = type == MenuGeneral ? 6 : 2;
			if (members.Count < perLoop) throw new ApiError(4, "練習に必要な人数のメンバーが選ばれていません。");
			int gauge = req.Int("gauge_result");
			bool auto = req.Int("auto_flg") == 1;
			string key = (eventId != 0 ? "e" + eventId + "_" : "") + (int)menu["training_id"];
			JsonObject progress = StateObj(p, "training_progress");
			int prog = (int?)progress[key] ?? 0;
			if (prog >= max) prog = 0;

			JsonArray loops = new JsonArray(), events = new JsonArray();
			int usedAp = 0, rankExp = 0;
			// A manual practice is one round at the stopped gauge; auto repeats while AP lasts and the norm is open.
			for (int round = 0; (round == 0 || auto) && (int)u["ap_now"] - usedAp >= cost && prog < max; round++)
			{
				int[] charas = Enumerable.Range(0, perLoop).Select(k => members[(round * perLoop + k) % members.Count]).ToArray();
				int result = auto ? (charas.Average(id => CharaStat(p, id, "tec")) >= 45 ? 3 : 2) : (gauge >= 1 && gauge <= 3 ? gauge : 1);
				int exp = 10 * result, rise = result;
				usedAp += cost;
				rankExp += cost * result;
				prog = Math.Min(max, prog + rise);
				JsonArray expList = new JsonArray();
				foreach (int id in charas) expList.Add(GainExp(p, id, exp, events));
				// The bond of the first two of the round grows.
				JsonObject bond = GainBond(p, charas[0], charas[1], 5 * result, events);
				foreach (JsonObject e in expList.Take(2)) foreach (var kv in bond) e[kv.Key] = kv.Value.DeepClone();
				foreach (JsonObject e in expList.Skip(2))
				{
					e["was_bonds_lv"] = 1; e["was_bonds_exp"] = 0; e["was_bonds_next_exp"] = 100;
					e["new_bonds_lv"] = 1; e["new_bonds_exp"] = 0; e["new_bonds_next_exp"] = 100;
				}
				loops.Add(new JsonObject
				{
					["ball_move_id"] = result == 1 ? 2 : 1, ["action_result_id"] = result, ["rank_exp"] = cost * result, ["rise_progress"] = rise,
					["chara_list"] = new JsonArray(charas.Select(id => (JsonNode)new JsonObject { ["id"] = id }).ToArray()),
					["chara_exp_list"] = expList,
				});
			}
			if (loops.Count == 0) throw new ApiError(4, "APが足りません。");
			u["ap_now"] = (int)u["ap_now"] - usedAp;
			progress[key] = prog;
			if (prog >= max)
			{
				GiveReward(p, (int)menu["reward_type"], (int)menu["reward_item_id"], (int)menu["reward_num"]);
				if (eventId == 0 && (int)menu["training_id"] == (int)u["now_training_id"]) u["now_training_id"] = NextTrainingId((int)menu["training_id"]);
				events.Add(new JsonObject
				{
					["type"] = EvProgressComplete, ["reward_type"] = (int)menu["reward_type"], ["reward_item_id"] = (int)menu["reward_item_id"],
					["reward_num"] = (int)menu["reward_num"], ["reward_name"] = (string)menu["reward_name"], ["memory_reward_data"] = null,
				});
			}
			GainRankExp(p, rankExp, events);
			JsonObject o = new JsonObject
			{
				["loop"] = loops, ["event_list"] = events.Count > 0 ? events : null,
				["get_point"] = rankExp, ["total_point"] = (int)u["total_exp"], ["use_ap"] = usedAp, ["progress_now"] = prog,
			};
			if (eventId != 0) EventTrainingResult(p, eventId, menu, rankExp, loops.Count + UseFever(p, eventId, loops.Count, o), o);
			Save(p);
			return o;
		};
	}

	public static JsonObject StateObj(JsonObject p, string name)
	{
		if (p[name] == null) p[name] = new JsonObject();
		return p[name].AsObject();
	}

	static IEnumerable<JsonObject> TrainingMenus()
	{
		return Data["training_areas"].AsArray().SelectMany(a => a["training_list"].AsArray()).Select(m => m.AsObject());
	}

	static int NextTrainingId(int id)
	{
		return TrainingMenus().Select(m => (int)m["training_id"]).Where(x => x > id).DefaultIfEmpty(id + 1).Min();
	}

	// A normal menu the player has opened (menus unlock in id order up to now_training_id).
	public static JsonObject NormalMenu(JsonObject p, int trainingId)
	{
		JsonObject m = TrainingMenus().FirstOrDefault(x => (int)x["training_id"] == trainingId);
		if (m == null || trainingId > (int)p["user"]["now_training_id"]) throw new ApiError(4, "この練習はまだ選べません。");
		return m;
	}

	// The areas whose first menu is open, with the player's progress (training/list, TitleMgr.inputTraining).
	static JsonObject TrainingList(JsonObject p)
	{
		int now = (int)p["user"]["now_training_id"];
		JsonObject progress = StateObj(p, "training_progress");
		JsonArray areas = new JsonArray();
		foreach (JsonNode a in Data["training_areas"].AsArray())
		{
			JsonObject area = a.DeepClone().AsObject();
			foreach (JsonNode m in area["training_list"].AsArray())
			{
				int id = (int)m["training_id"];
				m["progress_now"] = (int?)progress[id.ToString()] ?? 0;
				m["new_flag"] = id == now && (int)m["progress_now"] == 0 ? 1 : 0;
				m["memory_reward_data"] = null;
				m["battle_bgm_id"] = 0;
			}
			area["memory_reward_data"] = null;
			areas.Add(area);
		}
		// chara_deck: the main team's six starters, libero and the two support slots (0 when empty).
		JsonArray members = MainTeamOf(p)["members"].AsArray();
		JsonArray deck = new JsonArray();
		foreach (int i in new[] { 0, 1, 2, 3, 4, 5, 6, 10, 11 }) deck.Add(new JsonObject { ["id"] = i < members.Count ? (int)members[i] : 0 });
		return new JsonObject { ["show_ranking"] = 0, ["area_list"] = areas, ["chara_deck"] = deck };
	}

	public static JsonObject MainTeamOf(JsonObject p)
	{
		return p["teams"].AsArray().First(t => (int)t["team_no"] == (int)p["main_team"]).AsObject();
	}

	public static JsonObject OwnedChara(JsonObject p, int userCharaId)
	{
		JsonNode c = p["charas"].AsArray().FirstOrDefault(x => (int)x["user_chara_id"] == userCharaId);
		if (c == null) throw new ApiError(4, "キャラクターが見つかりません。");
		return c.AsObject();
	}

	// A character's own status at its level (as DeckList gives it).
	static int CharaStat(JsonObject p, int userCharaId, string s)
	{
		JsonObject c = OwnedChara(p, userCharaId);
		return (int)Master("charas", "master_chara_id", (int)c["master_chara_id"])["default_" + s] + ((int)c["lv"] - 1) * 2;
	}

	// Adds exp to a character (next level at lv*100); a level up adds a CHARA_LVUP event.
	public static JsonObject GainExp(JsonObject p, int userCharaId, int exp, JsonArray events)
	{
		JsonObject c = OwnedChara(p, userCharaId);
		int wasLv = (int)c["lv"], wasExp = (int)c["exp"], lv = wasLv, e = wasExp + exp;
		Dictionary<string, int> was = Stats.ToDictionary(s => s, s => CharaStat(p, userCharaId, s));
		while (e >= lv * 100) { e -= lv * 100; lv++; }
		c["lv"] = lv;
		c["exp"] = e;
		if (lv > wasLv)
		{
			JsonObject ev = new JsonObject { ["type"] = EvCharaLvUp, ["user_chara_id"] = userCharaId, ["was_lv"] = wasLv, ["new_lv"] = lv };
			foreach (string s in Stats) { ev["was_" + s] = was[s]; ev["new_" + s] = CharaStat(p, userCharaId, s); }
			events.Add(ev);
		}
		return new JsonObject
		{
			["id"] = userCharaId, ["was_chara_lv"] = wasLv, ["was_exp"] = wasExp, ["was_next_exp"] = wasLv * 100,
			["new_chara_lv"] = lv, ["new_exp"] = e, ["new_next_exp"] = lv * 100,
		};
	}

	// The bond of two characters (next level at 100 exp); a level up adds a BONDS_LVUP event.
	static JsonObject GainBond(JsonObject p, int a, int b, int exp, JsonArray events)
	{
		JsonObject bonds = StateObj(p, "bonds");
		string key = Math.Min(a, b) + "_" + Math.Max(a, b);
		int was = (int?)bonds[key] ?? 0, now = was + exp;
		bonds[key] = now;
		int wasLv = 1 + was / 100, lv = 1 + now / 100;
		if (lv > wasLv) events.Add(new JsonObject { ["type"] = EvBondsLvUp, ["was_lv"] = wasLv, ["new_lv"] = lv, ["first_chara_id"] = a, ["second_chara_id"] = b, ["new_skill_data"] = null });
		return new JsonObject
		{
			["was_bonds_lv"] = wasLv, ["was_bonds_exp"] = was % 100, ["was_bonds_next_exp"] = 100,
			["new_bonds_lv"] = lv, ["new_bonds_exp"] = now % 100, ["new_bonds_next_exp"] = 100,
		};
	}

	// A character's stored bonds as BondData.setJsonData reads them: the partner, its level and exp
	// (no bond skills in this data set: an empty skill, which the matches pass over).
	static JsonArray BondsList(JsonObject p, int userCharaId)
	{
		JsonArray list = new JsonArray();
		foreach (var kv in p["bonds"]?.AsObject() ?? new JsonObject())
		{
			int[] pair = kv.Key.Split('_').Select(int.Parse).ToArray();
			if (!pair.Contains(userCharaId)) continue;
			int v = (int)kv.Value;
			JsonObject b = new JsonObject { ["id"] = pair[0] == userCharaId ? pair[1] : pair[0], ["lv"] = 1 + v / 100, ["exp"] = v % 100, ["next_exp"] = 100 };
			b["skill_name"] = "";
			b["skill_content"] = "";
			foreach (string k in new[] { "bond_skil_lv", "bond_skil_id", "skill_type", "action_type", "stm_care", "tension_up", "percentage_flag" }.Concat(Stats)) b[k] = 0;
			list.Add(b);
		}
		return list;
	}

	// The player's rank exp (next rank at max_exp); a rank up fills AP to the new maximum and adds a RANK_UP event.
	public static void GainRankExp(JsonObject p, int exp, JsonArray events)
	{
		JsonNode u = p["user"];
		int wasLv = (int)u["lv"], wasAp = (int)u["ap_now"], wasSupport = (int)u["support_now"], wasFriend = (int)u["friend_max"];
		u["total_exp"] = (int)u["total_exp"] + exp;
		int e = (int)u["exp"] + exp;
		while (e >= (int)u["max_exp"])
		{
			e -= (int)u["max_exp"];
			u["lv"] = (int)u["lv"] + 1;
			u["max_exp"] = (int)u["lv"] * 100;
			u["ap_max"] = (int)u["ap_max"] + 1;
			u["friend_max"] = (int)u["friend_max"] + 1;
			u["ap_now"] = Math.Max((int)u["ap_now"], (int)u["ap_max"]);
		}
		u["exp"] = e;
		if ((int)u["lv"] > wasLv)
			events.Add(new JsonObject
			{
				["type"] = EvRankUp, ["was_lv"] = wasLv, ["new_lv"] = (int)u["lv"], ["was_ap"] = wasAp, ["new_ap"] = (int)u["ap_now"], ["new_max_ap"] = (int)u["ap_max"],
				["was_support_now"] = wasSupport, ["new_support_now"] = (int)u["support_now"], ["was_friend"] = wasFriend, ["new_friend"] = (int)u["friend_max"],
				["new_exp"] = e, ["new_max_exp"] = (int)u["max_exp"],
			});
	}

	// A reward: reward_type 1 an item (kept as a count), 2 a memory (a new one at level 1).
	public static void GiveReward(JsonObject p, int type, int id, int count)
	{
		if (type == 1)
		{
			JsonObject items = p["items"].AsObject();
			items[id.ToString()] = ((int?)items[id.ToString()] ?? 0) + count;
		}
		else if (type == 2)
		{
			JsonArray mem = p["memories"].AsArray();
			for (int i = 0; i < count; i++)
				mem.Add(new JsonObject { ["user_memory_id"] = mem.Select(m => (int)m["user_memory_id"]).DefaultIfEmpty(0).Max() + 1, ["master_memory_id"] = id, ["lv"] = 1, ["exp"] = 0, ["create_date"] = Now(), ["lock"] = 0 });
		}
	}
}
