// Stand-in for the game's server: the shop's stone uses (Shop/boxextension: the memory box grows by
// shop_def.box_ext_num; Shop/recoveryap: AP to its maximum), recovery items (shop/useitem: AP and
// league tickets) and the item shop (Shop/itemshop, Shop/itemshop/buy: data.json "item_shop"; a
// bought set goes to the present box, the player's buys per set count against its limit).
// A player with no stones at all, or with full AP, gets a reply that changes nothing, which the
// game shows as its own "too few stones" / "not reduced" result; too few stones otherwise is refused.
using System;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddShop()
	{
		Api["Shop/boxextension"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode def = Data["login"]["define_list"]["shop_def"];
			if (req.Int("need_stone") != (int)def["need_stone_num_box"]) throw new ApiError(4, "価格が変わりました。");
			JsonObject o = StoneUse(p, (int)def["need_stone_num_box"], "メモリー枠の拡張");
			if (o != null) p["user"]["memory_max"] = (int)p["user"]["memory_max"] + (int)def["box_ext_num"];
			Save(p);
			return o ?? Stones(p, new JsonObject());
		};
		Api["Shop/recoveryap"] = req =>
		{
			JsonObject p = req.Player;
			int need = req.Int("need_stone");
			if (need < 1) throw new ApiError(4, "パラメータ need_stone が不正です。");
			Recover(p);
			JsonNode u = p["user"];
			JsonObject o = (int)u["ap_now"] < (int)u["ap_max"] ? StoneUse(p, need, "AP回復") : null;
			if (o != null) u["ap_now"] = (int)u["ap_max"];
			o = o ?? Stones(p, new JsonObject());
			o["ap_value"] = (int)u["ap_now"];
			o["recover_time"] = Recover(p);
			Save(p);
			return o;
		};
		Api["shop/useitem"] = req =>
		{
			JsonObject p = req.Player;
			int id = req.Int("item_id"), n = req.Int("value");
			JsonNode item = Data["items"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
			int have = (int?)p["items"][id.ToString()] ?? 0, type = item == null ? 0 : (int)item["type"];
			if (n < 1 || n > have) throw new ApiError(4, "アイテムが足りません。");
			Recover(p);
			JsonNode u = p["user"];
			string message;
			if (type == 5)	// MasterDataItem.ItemType.RECOVERY_AP: the item's value (or percent of the maximum) each
			{
				int each = (bool)item["percentage_flag"] ? (int)u["ap_max"] * (int)item["item_value"] / 100 : (int)item["item_value"];
				u["ap_now"] = (int)u["ap_now"] + each * n;
				message = (string)Data["login"]["define_list"]["header_def"]["recovery_result_ap"];
			}
			else if (type == 6)	// RECOVERY_LEAGUE
			{
				u["ticket_now"] = Math.Min((int)u["ticket_max"], (int)u["ticket_now"] + (int)item["item_value"] * n);
				message = (string)Data["login"]["define_list"]["header_def"]["recovery_result_league"];
			}
			else throw new ApiError(4, "このアイテムはここでは使えません。");
			p["items"][id.ToString()] = have - n;
			JsonObject o = new JsonObject { ["message"] = message, ["use_value"] = n, ["recover_time"] = Recover(p) };
			Save(p);
			return o;
		};

		Api["Shop/itemshop"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode shop = Data["item_shop"];
			return new JsonObject
			{
				["shop_type_list"] = shop["types"].DeepClone(),
				["shop_list"] = new JsonArray(shop["list"].AsArray().Select(s =>
				{
					JsonObject o = s.DeepClone().AsObject();
					o.Remove("rewards");
					o["num"] = Bought(p, (int)s["shop_id"]);
					o["reward_list"] = new JsonArray(s["rewards"].AsArray().Select(r => (JsonNode)new JsonObject
					{
						["reward_type"] = (int)r["reward_type"], ["reward_item_id"] = (int)r["reward_item_id"], ["reward_num"] = (int)r["reward_num"],
						["reward_name"] = RewardName((int)r["reward_type"], (int)r["reward_item_id"]),
						["reward_memory_data"] = (int)r["reward_type"] == 2 ? RewardMemory((int)r["reward_item_id"]) : null,
					}).ToArray());
					return (JsonNode)o;
				}).ToArray()),
			};
		};
		// A refused buy answers error_message (the game shows it), not an error_info.
		Api["Shop/itemshop/buy"] = req =>
		{
			JsonObject p = req.Player;
			int sid = req.Int("shop_id"), price = req.Int("price");
			JsonNode s = Data["item_shop"]["list"].AsArray().FirstOrDefault(x => (int)x["shop_id"] == sid);
			JsonNode u = p["user"];
			string refused = s == null ? "この商品は販売されていません。"
				: price != (int)s["price"] ? "価格が変わりました。"
				: (int)s["limit_num"] > 0 && Bought(p, sid) >= (int)s["limit_num"] ? "購入回数の上限に達しています。"
				: (int)u["stone_free"] + (int)u["stone_toll"] < price ? "飛翔コインが足りません。" : null;
			if (refused != null) return new JsonObject { ["error_message"] = refused };
			JsonObject o = new JsonObject();
			Pay(p, StoneItem, price, (string)s["name"], o);
			foreach (JsonNode r in s["rewards"].AsArray())
				AddPresent(p, (int)r["reward_type"], (int)r["reward_item_id"], (int)r["reward_num"], (string)s["name"] + "の購入");
			p["item_shop_bought"] ??= new JsonObject();
			p["item_shop_bought"][sid.ToString()] = Bought(p, sid) + 1;
			Save(p);
			return o;
		};
	}

	static int Bought(JsonObject p, int shopId) { return (int?)p["item_shop_bought"]?[shopId.ToString()] ?? 0; }

	// Takes a stone price for a shop use: null (nothing taken) when the player has no stones at all.
	static JsonObject StoneUse(JsonObject p, int price, string what)
	{
		if ((int)p["user"]["stone_free"] + (int)p["user"]["stone_toll"] <= 0) return null;
		JsonObject o = new JsonObject();
		Pay(p, StoneItem, price, what, o);
		return o;
	}

	static JsonObject Stones(JsonObject p, JsonObject o)
	{
		o["result_stone_pay_num"] = (int)p["user"]["stone_toll"];
		o["result_stone_free_num"] = (int)p["user"]["stone_free"];
		return o;
	}
}
