// Stand-in for the game's server: the gashas (gasha/list, gasha/gasha/getgashaflag, gasha/gasha)
// and their bonus games (gasha/gasha/scratch, gasha/gasha/pileup: rewards go to the present box),
// from data.json "gasha" and the player's state ("gasha_state": pulls per lot, pending scratch cards, pile-up points and pulls).
// A draw picks a rarity by the lot's rates (among the rarities its pool holds), then a memory of
// that rarity; it takes the lot's price in stones (free first), a ticket item, gasha points or
// free gasha points, and adds the memories to the player's box. The tutorial's first draw
// (gasha 1, lot 1) is free while the tutorial is not cleared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	const int StoneItem = 1, PointItem = 2, FreePointItem = 9999;
	const string GashaStopText = "ただいまガシャは準備中です。\nしばらくお待ちください。";
	static bool GashaStop => Environment.GetEnvironmentVariable("GAME_GASHA_STOP") == "1";

	static void AddGasha()
	{
		Api["gasha/list"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode g = Data["gasha"];
			return new JsonObject
			{
				["free_gasha_point"] = (int)p["user"]["free_gasha_point"],
				["explanatory_label"] = (string)g["free_explanatory"],
				["conf_mone_label"] = (string)g["free_conf"],
				["conf_mone_label_ng"] = (string)g["free_conf_ng"],
				["gasha_tab_types"] = g["tab_types"].DeepClone(),
				["gasha_list"] = new JsonArray(g["list"].AsArray().Select(x => (JsonNode)GashaEntry(p, x)).ToArray()),
			};
		};
		Api["gasha/gasha/getgashaflag"] = req =>
		{
			req.Player.ToString();
			bool stop = GashaStop;
			return new JsonObject { ["gasha_stop_flag"] = stop ? "1" : "0", ["message_text"] = stop ? GashaStopText : "" };
		};
		Api["gasha/gasha"] = req =>
		{
			JsonObject p = req.Player;
			if (GashaStop) throw new ApiError(4, GashaStopText);
			int gid = req.Int("gasha_id"), lotId = req.Int("gasha_lot_id"), check = req.Int("check_price");
			JsonNode g = GashaMaster(gid);
			JsonArray steps = g["lots"][lotId.ToString()]?.AsArray();
			if (steps == null) throw new ApiError(4, "このガシャは引けません。");
			JsonObject st = GashaState(p, gid);
			int pulls = (int?)st["lots"][lotId.ToString()] ?? 0;
			JsonNode lot = NowLot(g, steps, pulls);
			bool tutorialDraw = p["tutorial"]["tutorial_clear_date"] == null;
			if (tutorialDraw && (gid != 1 || lotId != 1)) throw new ApiError(4, "このガシャは引けません。");
			int price = tutorialDraw ? 0 : NowPrice(lot, pulls);
			if (check != price) throw new ApiError(4, "ガシャの価格が変わりました。");
			if (p["memories"].AsArray().Count >= (int)p["user"]["memory_max"]) throw new ApiError(4, "記憶がいっぱいです。");
			JsonObject o = new JsonObject();
			Pay(p, (int)lot["item_id"], price, "ガシャ", o);

			// The memories: NEW the first of its kind, ALREADY one the player had (a new copy as well).
			JsonArray drawn = Draw(g, lot);
			JsonArray memList = new JsonArray(), charaList = new JsonArray(), points = new JsonArray();
			foreach (JsonNode m in drawn)
			{
				int mid = (int)m["master_memory_id"];
				bool had = p["memories"].AsArray().Any(x => (int)x["master_memory_id"] == mid);
				JsonObject own = AddMemory(p, mid);
				memList.Add(new JsonObject { ["memory_id"] = mid, ["memory_data"] = Memory(own), ["type"] = had ? 4 : 1, ["add_exp"] = 0 });
				charaList.Add(new JsonArray(Enumerable.Range(1, 6).Select(i => (int)m["set_chara_id" + i]).Where(c => c != 0)
					.Select(c => Master("charas", "master_chara_id", c)).Select(c => (JsonNode)new JsonObject { ["id"] = (int)c["master_chara_id"], ["first_name"] = (string)c["first_name"], ["family_name"] = (string)c["family_name"] }).ToArray()));
			}
			st["lots"][lotId.ToString()] = pulls + 1;

			// A lot with a scratch card leaves one card to scratch; a pile-up gasha leaves a pull to gauge.
			o["scratch_state"] = 0;
			if (g["scratch"]?[lotId.ToString()] != null && !tutorialDraw)
			{
				ScratchState(st, lotId)["status"] = 1;
				o["scratch_state"] = 1;
			}
			long pullId = 0;
			if (g["pileup"] != null && !tutorialDraw)
			{
				pullId = (long?)st["next_pull_id"] ?? 1;
				st["next_pull_id"] = pullId + 1;
				st["pulls"].AsArray().Add(new JsonObject { ["pull_id"] = pullId, ["gasha_lot_id"] = lotId, ["memories"] = new JsonArray(drawn.Select(m => (JsonNode)(int)m["master_memory_id"]).ToArray()) });
			}
			o["pileup_pull_id"] = pullId;

			JsonArray history = p["gasha_history"].AsArray();
			history.Insert(0, DateTime.Now.ToString("yyyy/MM/dd HH:mm") + " " + (string)g["name"] + " " + (string)lot["lot_name"] + "：" + string.Join("、", drawn.Select(m => (string)m["memory_name"])));
			while (history.Count > 20) history.RemoveAt(history.Count - 1);
			Save(p);
			o["memory_chara_list"] = charaList;
			o["memory_list"] = memList;
			o["add_chara"] = new JsonArray();
			o["gasha_history_result"] = history.DeepClone();
			return o;
		};

		// Scratch: the tapped bottle (position) reveals one of the rewards not yet won, which the
		// player gets at once; when every reward is won the card starts full again.
		Api["gasha/gasha/scratch"] = req =>
		{
			JsonObject p = req.Player;
			int gid = req.Int("gasha_id"), lotId = req.Int("gasha_lot_id"), pos = req.Int("position_id");
			JsonArray rewards = GashaMaster(gid)["scratch"]?[lotId.ToString()]?.AsArray();
			JsonObject sc = ScratchState(GashaState(p, gid), lotId);
			if (rewards == null || (int)sc["status"] != 1) throw new ApiError(4, "スクラッチできません。");
			JsonArray won = sc["won"].AsArray(), opened = sc["opened"].AsArray();
			if (!rewards.Any(r => (int)r["reward_id"] == pos) || opened.Any(x => (int)x == pos)) throw new ApiError(4, "このボトルは選べません。");
			JsonNode[] left = rewards.Where(r => !won.Any(x => (int)x == (int)r["reward_id"])).ToArray();
			JsonNode reward = left[Random.Shared.Next(left.Length)];
			AddPresent(p, (int)reward["reward_type"], (int)reward["reward_item_id"], (int)reward["reward_num"], (string)GashaMaster(gid)["name"] + "のスクラッチ報酬");
			won.Add((int)reward["reward_id"]);
			opened.Add(pos);
			if (won.Count >= rewards.Count)
			{
				won.Clear();
				opened.Clear();
			}
			sc["status"] = 0;
			Save(p);
			JsonObject r = reward.DeepClone().AsObject();
			r["reward_name"] = RewardName((int)reward["reward_type"], (int)reward["reward_item_id"]);
			return new JsonObject { ["scratch_reward"] = r };
		};

		// Pile-up: the gauge's result (BattleDef.TOUCH_ACTION_RESULT: 1 miss, 2 success, 3 super
		// success) multiplies the points of the pull's memories; crossing a reward's points grants it.
		Api["gasha/gasha/pileup"] = req =>
		{
			JsonObject p = req.Player;
			int gid = req.Int("gasha_id"), result = req.Int("gauge_result");
			long pullId = long.Parse(req.Field("pull_id"));
			JsonNode pile = GashaMaster(gid)["pileup"];
			JsonObject st = GashaState(p, gid);
			JsonNode pull = pile == null ? null : st["pulls"].AsArray().FirstOrDefault(x => (long)x["pull_id"] == pullId);
			if (pull == null || result < 1 || result > 3) throw new ApiError(4, "ゲージの結果を受け付けられません。");
			int rate = result == 3 ? 3 : result == 2 ? 2 : 1, was = (int)st["pileup_point"], max = (int)pile["max_point"];
			JsonArray pointList = new JsonArray();
			int get = 0;
			foreach (JsonNode id in pull["memories"].AsArray())
			{
				int pt = (int)pile["point_rarity"][(int)Master("memories", "master_memory_id", (int)id)["rarity"] - 1] * rate;
				pointList.Add(new JsonObject { ["master_memory_id"] = (int)id, ["point"] = pt });
				get += pt;
			}
			int total = was + get;
			JsonArray got = new JsonArray();
			foreach (JsonNode rw in pile["rewards"].AsArray())
			{
				if ((int)rw["point"] <= was || (int)rw["point"] > total) continue;
				AddPresent(p, (int)rw["reward_type"], (int)rw["reward_item_id"], (int)rw["reward_value"], (string)pile["point_name"] + "の報酬");
				got.Add(PointReward(rw));
			}
			st["pileup_point"] = total;
			st["pulls"].AsArray().Remove(pull);
			Save(p);
			JsonNode next = pile["rewards"].AsArray().FirstOrDefault(x => (int)x["point"] > total);
			return new JsonObject
			{
				["get_point"] = get, ["get_point_list"] = pointList, ["was_point"] = was, ["total_point"] = total,
				["next_point"] = next == null ? 0 : (int)next["point"] - total, ["max_point"] = max, ["point_reward"] = got,
			};
		};
	}

	static JsonNode GashaMaster(int gid)
	{
		JsonNode g = Data["gasha"]["list"].AsArray().FirstOrDefault(x => (int)x["gasha_id"] == gid);
		if (g == null) throw new ApiError(4, "このガシャは開催されていません。");
		return g;
	}

	static JsonObject GashaState(JsonObject p, int gid)
	{
		if (p["gasha_state"] == null) p["gasha_state"] = new JsonObject();
		JsonObject all = p["gasha_state"].AsObject();
		if (all[gid.ToString()] == null) all[gid.ToString()] = new JsonObject { ["lots"] = new JsonObject(), ["scratch"] = new JsonObject(), ["pileup_point"] = 0, ["pulls"] = new JsonArray() };
		return all[gid.ToString()].AsObject();
	}

	static JsonObject ScratchState(JsonObject st, int lotId)
	{
		JsonObject all = st["scratch"].AsObject();
		if (all[lotId.ToString()] == null) all[lotId.ToString()] = new JsonObject { ["status"] = 0, ["won"] = new JsonArray(), ["opened"] = new JsonArray() };
		return all[lotId.ToString()].AsObject();
	}

	// The step of a lot the player is at (GashaData.GetNowLot) and its price (Lot.GetNowPrice:
	// sale_type 1 first only, 2 always on sale).
	static JsonNode NowLot(JsonNode g, JsonArray steps, int pulls)
	{
		int i = (bool?)g["step_loop_flag"] == true ? pulls % steps.Count : Math.Min(pulls, steps.Count - 1);
		return steps[i];
	}

	static int NowPrice(JsonNode lot, int pulls)
	{
		int sale = (int?)lot["sale_type"] ?? 0;
		return sale == 2 || (sale == 1 && pulls == 0) ? (int)lot["sale_price"] : (int)lot["price"];
	}

	// Takes a price in item itemId: stones (free ones first), gasha points, free gasha points or an
	// item; o gets the stones left. Too little is refused.
	public static void Pay(JsonObject p, int itemId, int price, string what, JsonObject o)
	{
		JsonNode u = p["user"];
		if (itemId == StoneItem)
		{
			int free = (int)u["stone_free"], paid = (int)u["stone_toll"];
			if (free + paid < price) throw new ApiError(4, "飛翔コインが足りません。");
			int fromFree = Math.Min(free, price);
			u["stone_free"] = free - fromFree;
			u["stone_toll"] = paid - (price - fromFree);
		}
		else
		{
			string key = itemId == PointItem ? "gasha_point" : itemId == FreePointItem ? "free_gasha_point" : null;
			int have = key != null ? (int)u[key] : (int?)p["items"][itemId.ToString()] ?? 0;
			if (have < price) throw new ApiError(4, what + "に必要なアイテムが足りません。");
			if (key != null) u[key] = have - price;
			else p["items"][itemId.ToString()] = have - price;
		}
		o["result_stone_pay_num"] = (int)u["stone_toll"];
		o["result_stone_free_num"] = (int)u["stone_free"];
	}

	static JsonArray Draw(JsonNode g, JsonNode lot)
	{
		JsonNode[] pool = g["pool"].AsArray().Select(id => (JsonNode)Master("memories", "master_memory_id", (int)id)).ToArray();
		JsonArray rates = lot["rates"].AsArray();
		JsonArray drawn = new JsonArray();
		int count = (int)lot["pull_count"], promise = (int?)lot["promise"] ?? 0;
		for (int i = 0; i < count; i++)
		{
			int[] w = Enumerable.Range(1, 6).Select(r => pool.Any(m => (int)m["rarity"] == r) ? (int)rates[r - 1] : 0).ToArray();
			// The last of a draw with a promised rarity comes from that rarity up, if none reached it:
			// the lower rarities' rates fold into the promised one (as MemoryRateList shows them).
			if (i == count - 1 && promise > 0 && !drawn.Any(m => (int)m["rarity"] >= promise))
				for (int r = 0; r < promise - 1; r++) { w[promise - 1] += w[r]; w[r] = 0; }
			int pick = Random.Shared.Next(Math.Max(1, w.Sum())), rarity = 0;
			while (rarity < 5 && pick >= w[rarity]) pick -= w[rarity++];
			JsonNode[] of = pool.Where(m => (int)m["rarity"] == rarity + 1).ToArray();
			if (of.Length == 0) of = pool;
			drawn.Add(of[Random.Shared.Next(of.Length)].DeepClone());
		}
		return drawn;
	}

	public static JsonObject AddMemory(JsonObject p, int masterMemoryId)
	{
		JsonArray mems = p["memories"].AsArray();
		int id = mems.Count == 0 ? 1 : mems.Max(m => (int)m["user_memory_id"]) + 1;
		JsonObject own = new JsonObject { ["user_memory_id"] = id, ["master_memory_id"] = masterMemoryId, ["lv"] = 1, ["exp"] = 0, ["create_date"] = Now(), ["lock"] = 0 };
		mems.Add(own);
		return own;
	}

	static JsonObject PointReward(JsonNode rw)
	{
		int type = (int)rw["reward_type"], id = (int)rw["reward_item_id"];
		JsonObject o = rw.DeepClone().AsObject();
		o["reward_name"] = RewardName(type, id);
		o["loop_point"] = 0;
		o["item_content"] = type == 1 ? (string)Master("items", "id", id)["content"] : "";
		o["memory_reward_data"] = type == 2 ? RewardMemory(id) : null;
		return o;
	}

	// A memory as a reward shows it (MemoryData.setRewardJsonData): its status and the names of its characters.
	public static JsonObject RewardMemory(int masterMemoryId)
	{
		JsonObject m = Memory(new JsonObject { ["master_memory_id"] = masterMemoryId, ["user_memory_id"] = 0, ["lv"] = 1, ["exp"] = 0, ["create_date"] = null, ["lock"] = 0 });
		JsonObject names = new JsonObject();
		for (int i = 1; i <= 6; i++)
		{
			int c = (int)m["set_chara_id" + i];
			names[i.ToString()] = c == 0 ? null : (string)Master("charas", "master_chara_id", c)["family_name"] + " " + (string)Master("charas", "master_chara_id", c)["first_name"];
		}
		m["set_chara_name_list"] = names;
		m["story_id"] = 0;
		m["story_name"] = "";
		m["event_special_up_txt"] = "";
		return m;
	}

	// One gasha as GashaMgr/TitleMgr.inputGasha read it, with the player's pulls, pending scratch
	// cards and pile-up state.
	static JsonObject GashaEntry(JsonObject p, JsonNode g)
	{
		int gid = (int)g["gasha_id"];
		JsonObject st = GashaState(p, gid);
		JsonArray pickUp = g["pick_up"]?.AsArray() ?? new JsonArray();
		JsonObject o = new JsonObject
		{
			["gasha_id"] = gid, ["event_id"] = 0, ["title_img_id"] = gid, ["name"] = (string)g["name"], ["badge_img_id"] = 0,
			["appeal_img_id"] = gid, ["back_img_id"] = 1, ["first_roll_img_id"] = 0, ["step_loop_flag"] = (bool?)g["step_loop_flag"] == true,
			["gasha_content"] = (string)g["content"], ["once_flag"] = false, ["layout_type"] = (int)g["layout_type"],
			["popup_text"] = (string)g["content"], ["popup_btn_text"] = "詳細", ["popup_img_id"] = 0, ["tab_type"] = (int)g["tab_type"],
			["popup_img_caption"] = "", ["popup_text_caption"] = "", ["memory_rate_attention"] = "",
			["start_date"] = "2000-01-01 00:00:00", ["end_date"] = "2099-12-31 23:59:59", ["memory_list_pick_up_roll"] = null,
		};
		o["memory_list"] = new JsonArray(g["pool"].AsArray().Select(id =>
		{
			JsonObject m = RewardMemory((int)id);
			int chara = (int)m["set_chara_id1"];
			m["memory_id"] = (int)id;
			m["pick_up"] = pickUp.Any(x => (int)x == (int)id);
			m["chara_text"] = chara == 0 ? "" : (string)Master("charas", "master_chara_id", chara)["family_name"] + " " + (string)Master("charas", "master_chara_id", chara)["first_name"];
			m["wait"] = 1;
			return (JsonNode)m;
		}).ToArray());
		JsonObject lots = new JsonObject();
		foreach (var kv in g["lots"].AsObject())
		{
			int pulls = (int?)st["lots"][kv.Key] ?? 0;
			lots[kv.Key] = new JsonArray(kv.Value.AsArray().Select(l =>
			{
				JsonArray rates = l["rates"].AsArray();
				JsonObject x = new JsonObject
				{
					["lot_name"] = (string)l["lot_name"], ["gasha_id"] = gid, ["gasha_lot_id"] = int.Parse(kv.Key), ["appeal_img_id"] = 0,
					["price"] = (int)l["price"], ["sale_price"] = (int?)l["sale_price"] ?? 0, ["sale_type"] = (int?)l["sale_type"] ?? 0, ["sale_end_flag"] = pulls > 0,
					["once_promise_rarity_1"] = (int?)l["promise"] ?? 0, ["once_promise_roll_pic_up_flag"] = 0,
					["reward_type"] = 0, ["reward_item_id"] = 0, ["reward_num"] = 0, ["reward_item_name"] = "", ["reward_memory_rarity"] = 0, ["reward_memory_name"] = "",
					["pull_count"] = (int)l["pull_count"], ["item_id"] = (int)l["item_id"], ["lot_num"] = pulls,
					["donpisha_size"] = (double?)g["pileup"]?["donpisha"] ?? 0, ["nice_size"] = (double?)g["pileup"]?["nice"] ?? 0,
				};
				for (int r = 1; r <= 6; r++) x["rarity_rate_" + r] = (int)rates[r - 1];
				return (JsonNode)x;
			}).ToArray());
		}
		o["lot_list"] = lots;
		o["scratch_reward_list"] = null;
		o["scratch_position_list"] = null;
		o["scratch_data"] = null;
		if (g["scratch"] != null)
		{
			JsonObject rewards = new JsonObject(), positions = new JsonObject();
			JsonArray data = new JsonArray();
			foreach (var kv in g["scratch"].AsObject())
			{
				JsonObject sc = ScratchState(st, int.Parse(kv.Key));
				JsonArray won = sc["won"].AsArray(), opened = sc["opened"].AsArray();
				rewards[kv.Key] = new JsonArray(kv.Value.AsArray().Select(r =>
				{
					JsonObject x = r.DeepClone().AsObject();
					x["get_status"] = won.Any(w => (int)w == (int)r["reward_id"]) ? 2 : 1;
					return (JsonNode)x;
				}).ToArray());
				positions[kv.Key] = new JsonArray(kv.Value.AsArray().Select(r => (JsonNode)new JsonObject { ["reward_id"] = (int)r["reward_id"], ["state"] = opened.Any(w => (int)w == (int)r["reward_id"]) ? 2 : 1 }).ToArray());
				data.Add(new JsonObject { ["gasha_lot_id"] = int.Parse(kv.Key), ["status"] = (int)sc["status"] });
			}
			o["scratch_reward_list"] = rewards;
			o["scratch_position_list"] = positions;
			o["scratch_data"] = data;
		}
		o["event_data"] = null;
		JsonNode pile = g["pileup"];
		if (pile != null)
		{
			JsonArray pending = new JsonArray();
			foreach (JsonNode pull in st["pulls"].AsArray())
				foreach (JsonNode id in pull["memories"].AsArray())
					pending.Add(new JsonObject
					{
						["id"] = pending.Count + 1, ["pull_id"] = (long)pull["pull_id"], ["master_memory_id"] = (int)id, ["gasha_id"] = gid,
						["gasha_lot_id"] = (int)pull["gasha_lot_id"], ["event_id"] = 0, ["gauge_size_donpisha"] = (double)pile["donpisha"], ["gauge_size_nice"] = (double)pile["nice"],
					});
			o["event_data"] = new JsonObject
			{
				["point_name"] = (string)pile["point_name"], ["total_point"] = (int)st["pileup_point"], ["max_point"] = (int)pile["max_point"],
				["point_reward_list"] = new JsonArray(pile["rewards"].AsArray().Select(r => (JsonNode)PointReward(r)).ToArray()),
				["pileup_memory"] = pending,
			};
		}
		return o;
	}
}
