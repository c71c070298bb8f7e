// Stand-in for the game's server: the exchange (exchange/list, exchange/itemexchange) from data.json
// "exchange": each entry trades `price` of an item for a reward (to the present box), up to
// limit_num times (0: no limit); the player's trades per entry are "exchanges". A trade beyond the
// limit or the items held answers only result_message, which the game shows.
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddExchange()
	{
		Api["exchange/list"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode ex = Data["exchange"];
			return new JsonObject
			{
				["tab_name"] = ex["tab_name"].DeepClone(),
				["exchange_list"] = new JsonArray(ex["list"].AsArray().Select(e =>
				{
					JsonObject o = e.DeepClone().AsObject();
					int type = (int)e["reward_type"], id = (int)e["reward_item_id"];
					o["user_exchange_num"] = Exchanged(p, (int)e["exchange_id"]);
					o["use_item_name"] = RewardName(1, (int)e["use_item_id"]);
					o["reward_name"] = RewardName(type, id);
					o["reward_memory_data"] = type == 2 ? RewardMemory(id) : null;
					return (JsonNode)o;
				}).ToArray()),
			};
		};
		Api["exchange/itemexchange"] = req =>
		{
			JsonObject p = req.Player;
			int eid = req.Int("exchange_id"), price = req.Int("price"), num = req.Int("num");
			JsonNode e = Data["exchange"]["list"].AsArray().FirstOrDefault(x => (int)x["exchange_id"] == eid);
			if (e == null) return new JsonObject { ["result_message"] = "この交換は終了しました。" };
			string use = ((int)e["use_item_id"]).ToString();
			int have = (int?)p["items"][use] ?? 0, limit = (int)e["limit_num"], done = Exchanged(p, eid);
			string refused = price != (int)e["price"] ? "交換の内容が変わりました。"
				: num < 1 || (limit > 0 && done + num > limit) ? "交換できる回数を超えています。"
				: have < price * num ? RewardName(1, (int)e["use_item_id"]) + "が足りません。" : null;
			if (refused != null) return new JsonObject { ["result_message"] = refused };
			p["items"][use] = have - price * num;
			AddPresent(p, (int)e["reward_type"], (int)e["reward_item_id"], (int)e["reward_num"] * num, "交換所での交換");
			p["exchanges"] ??= new JsonObject();
			p["exchanges"][eid.ToString()] = done + num;
			Save(p);
			return new JsonObject
			{
				["result_message"] = RewardName((int)e["reward_type"], (int)e["reward_item_id"]) + "を" + (int)e["reward_num"] * num + ((int)e["reward_type"] == 2 ? "枚" : "個") + "交換しました。\nプレゼントボックスに送られます。",
				["user_item_count"] = have - price * num, ["buy_num"] = num,
			};
		};
	}

	static int Exchanged(JsonObject p, int exchangeId) { return (int?)p["exchanges"]?[exchangeId.ToString()] ?? 0; }
}
