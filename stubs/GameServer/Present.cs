// Stand-in for the game's server: the present box (present/list, present/receipt). A new player's
// box holds data.json's start presents; login bonuses and mission rewards are put in it.
using System;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddPresent()
	{
		Api["present/list"] = req =>
		{
			JsonObject p = req.Player;
			JsonArray list = Presents(p);
			Save(p);
			return new JsonObject { ["present_list"] = list.DeepClone() };
		};
		// present_id: one id or several joined by commas. Items and stones are added; a memory of a
		// master not yet owned takes a new slot (type 1, none when the box is full: type 0, the
		// present stays), one already owned merges into that card (type 2: a level up).
		Api["present/receipt"] = req =>
		{
			JsonObject p = req.Player;
			JsonArray box = Presents(p), got = new JsonArray();
			JsonNode u = p["user"];
			foreach (string s in req.Field("present_id").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				JsonNode pr = int.TryParse(s, out id) ? box.FirstOrDefault(x => (int)x["id"] == id) : null;
				if (pr == null) throw new ApiError(4, "プレゼントが見つかりません。");
				int type = (int)pr["reward_type"], rid = (int)pr["reward_id"], value = (int)pr["value"];
				JsonObject r = new JsonObject { ["present_id"] = id };
				if (type == 2)
				{
					JsonArray mems = p["memories"].AsArray();
					JsonNode owned = mems.FirstOrDefault(m => (int)m["master_memory_id"] == rid);
					if (owned != null)
					{
						int max = (int)Master("memories", "master_memory_id", rid)["max_lv"];
						owned["lv"] = Math.Min(max, (int)owned["lv"] + value);
						r["type"] = 2;
						r["memory_data"] = Memory(owned);
						r["memory_data"]["get_exp"] = 0;
					}
					else if (mems.Count >= (int)u["memory_max"])
					{
						r["type"] = 0;
						r["memory_data"] = new JsonObject { ["master_memory_id"] = rid, ["user_memory_id"] = 0 };
						got.Add(r);
						continue;
					}
					else
					{
						JsonObject m = new JsonObject { ["user_memory_id"] = mems.Count == 0 ? 1 : mems.Max(x => (int)x["user_memory_id"]) + 1, ["master_memory_id"] = rid, ["lv"] = 1, ["exp"] = 0, ["create_date"] = Now(), ["lock"] = 0 };
						mems.Add(m);
						r["type"] = 1;
						r["memory_data"] = Memory(m);
					}
				}
				else if (rid == 1) u["stone_free"] = (int)u["stone_free"] + value;
				else if (rid == 2) u["gasha_point"] = (int)u["gasha_point"] + value;
				else
				{
					JsonObject items = p["items"].AsObject();
					items[rid.ToString()] = ((int?)items[rid.ToString()] ?? 0) + value;
				}
				box.Remove(pr);
				p["received_count"] = ((int?)p["received_count"] ?? 0) + 1;
				got.Add(r);
			}
			Save(p);
			return new JsonObject
			{
				["present_list"] = got, ["add_chara"] = null,
				["result_stone_pay_num"] = (int)u["stone_toll"], ["result_stone_free_num"] = (int)u["stone_free"],
			};
		};
	}

	// The player's present box (made from data.json's start presents on first use).
	public static JsonArray Presents(JsonObject p)
	{
		if (p["presents"] == null)
		{
			p["presents"] = new JsonArray();
			foreach (JsonNode s in Data["home_data"]["start_presents"].AsArray())
				AddPresent(p, (int)s["reward_type"], (int)s["reward_id"], (int)s["value"], (string)s["explanatory"]);
		}
		return p["presents"].AsArray();
	}

	// reward_type 1 an item (id 1 stones, 2 gasha points), 2 a memory.
	public static void AddPresent(JsonObject p, int type, int rewardId, int value, string explanatory)
	{
		JsonArray box = Presents(p);
		int id = ((int?)p["present_seq"] ?? 0) + 1;
		p["present_seq"] = id;
		JsonObject pr = new JsonObject
		{
			["id"] = id, ["reward_type"] = type, ["reward_id"] = rewardId, ["value"] = value,
			["name"] = RewardName(type, rewardId), ["explanatory"] = explanatory, ["create_date"] = DateTime.Now.AddSeconds(id).ToString("yyyy-MM-dd HH:mm:ss"),
		};
		if (type == 2) pr["rarity"] = (int)Master("memories", "master_memory_id", rewardId)["rarity"];
		box.Add(pr);
	}

	public static string RewardName(int type, int rewardId)
	{
		return type == 2 ? (string)Master("memories", "master_memory_id", rewardId)["memory_name"] : (string)Master("items", "id", rewardId)["name"];
	}
}
