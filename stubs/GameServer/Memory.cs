// Stand-in for the game's server: memories, kept in the player's state: locking one
// (memory/list/lock), mixing (memory/mix: the client's get_exp raises the target's level by the
// memory_masters next_exp table; the materials or items are spent), limit break (memory/evol: the
// evol_master_data items are spent, the max level rises) and the album (album/list).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddMemory()
	{
		Api["memory/list/lock"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode m = MemoryOf(p, req.Int("user_memory_id")) ?? throw new ApiError(4, "パラメータ user_memory_id が不正です。");
			int flag = req.Int("lock") != 0 ? 1 : 0;
			m["lock"] = flag;
			Save(p);
			return new JsonObject { ["flag"] = flag };
		};
		// Materials memory_id1..5 (0 empty) or items item_id_<id> (count); the target gains get_exp.
		Api["memory/mix"] = req =>
		{
			JsonObject p = req.Player;
			int target = req.Int("up_memory_id"), getExp = req.Int("get_exp");
			JsonNode m = MemoryOf(p, target) ?? throw new ApiError(4, "パラメータ up_memory_id が不正です。");
			List<int> materials = Enumerable.Range(1, 5).Select(i => req.Form.ContainsKey("memory_id" + i) ? req.Int("memory_id" + i) : 0).Where(id => id != 0).ToList();
			Dictionary<string, int> useItems = req.Form.Keys.Where(k => k.StartsWith("item_id_")).ToDictionary(k => k.Substring(8), k => req.Int(k));
			if (getExp < 0 || materials.Count + useItems.Count == 0) throw new ApiError(4, "合成素材がありません。");
			foreach (int id in materials)
			{
				JsonNode mat = MemoryOf(p, id);
				if (mat == null || id == target || materials.Count(x => x == id) > 1) throw new ApiError(4, "合成できないメモリーです。");
				if ((int)mat["lock"] != 0) throw new ApiError(4, "ロック中のメモリーは合成素材にできません。");
			}
			JsonObject items = p["items"].AsObject();
			foreach (var kv in useItems)
				if (kv.Value <= 0 || !items.ContainsKey(kv.Key) || (int)items[kv.Key] < kv.Value) throw new ApiError(4, "アイテムが足りません。");
			foreach (var kv in useItems) items[kv.Key] = (int)items[kv.Key] - kv.Value;
			// The materials are gone, from the characters that wore them too.
			JsonArray mems = p["memories"].AsArray();
			foreach (int id in materials) mems.Remove(MemoryOf(p, id));
			foreach (JsonNode c in p["charas"].AsArray())
			{
				c["memories"] = new JsonArray(c["memories"].AsArray().Select(id => (int)id).Where(id => !materials.Contains(id)).Select(id => (JsonNode)id).ToArray());
				if (c["dress_memory_id"] != null && materials.Contains((int)c["dress_memory_id"])) c["dress_memory_id"] = 0;
			}
			// As the client's preview (MemoryMixMgr.SetMemoryData): each level spends its next_exp;
			// at the max level the exp stays at that level's next_exp.
			JsonObject o = Memory(m);
			int rarity = (int)o["rarity"], maxLv = (int)o["max_lv"], lv = (int)m["lv"], exp = (int)m["exp"] + getExp, next = NeedExp(rarity, lv);
			while (exp >= next)
			{
				if (lv + 1 > maxLv) { exp = next; break; }
				lv++;
				exp -= next;
				next = NeedExp(rarity, lv);
			}
			m["lv"] = lv;
			m["exp"] = exp;
			Save(p);
			o = Memory(m);
			JsonObject r = new JsonObject { ["user_memory_id"] = target, ["lv"] = lv, ["max_lv"] = maxLv, ["exp"] = exp, ["next_exp"] = next };
			foreach (string s in Stats) r["memory_" + s] = (int)o["memory_" + s];
			return r;
		};
		// A memory at its max level breaks its limit: the next evol_master_data entry gives the new
		// max level, its need_item_first/second/third (by rarity) are the counts of evol_item_data's items.
		Api["memory/evol"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode m = MemoryOf(p, req.Int("memory_id")) ?? throw new ApiError(4, "パラメータ memory_id が不正です。");
			JsonObject o = Memory(m);
			int evol = (int?)m["evol"] ?? 0, rarity = (int)o["rarity"];
			JsonNode master = EvolMaster(evol + 1);
			if (master == null) throw new ApiError(4, "これ以上限界突破できません。");
			if ((int)m["lv"] < (int)o["max_lv"]) throw new ApiError(4, "最大Lvに到達していません。");
			JsonObject items = p["items"].AsObject();
			JsonArray evolItems = Data["memory_masters"]["evol_item_data"].AsArray();
			string[] order = { "first", "second", "third" };
			Dictionary<string, int> need = new Dictionary<string, int>();
			for (int i = 0; i < order.Length && i < evolItems.Count; i++)
			{
				int count = (int)master["need_item_" + order[i] + rarity];
				if (count > 0) need[((int)evolItems[i]["item_id"]).ToString()] = count;
			}
			if (need.Any(kv => !items.ContainsKey(kv.Key) || (int)items[kv.Key] < kv.Value)) throw new ApiError(4, "素材が足りません。");
			foreach (var kv in need) items[kv.Key] = (int)items[kv.Key] - kv.Value;
			m["evol"] = evol + 1;
			Save(p);
			o = Memory(m);
			return new JsonObject { ["user_memory_id"] = (int)m["user_memory_id"], ["max_lv"] = (int)o["max_lv"], ["next_exp"] = NeedExp(rarity, (int)m["lv"]) };
		};
		// The album's numbers (memory_serial_id: a memory's own, else its id) up to the highest, get_flag
		// true with memory_data when the player owns that memory; numbers of memories that the data
		// set lacks stand as missing ones.
		Api["album/list"] = req =>
		{
			JsonObject p = req.Player;
			JsonObject list = new JsonObject();
			Dictionary<int, JsonNode> bySerial = Data["memories"].AsArray().ToDictionary(m => (int?)m["memory_serial_id"] ?? (int)m["master_memory_id"]);
			for (int serial = 1; serial <= bySerial.Keys.Max(); serial++)
			{
				int id = bySerial.TryGetValue(serial, out JsonNode master) ? (int)master["master_memory_id"] : 0;
				JsonNode own = p["memories"].AsArray().Where(m => (int)m["master_memory_id"] == id).OrderByDescending(m => (int)m["lv"]).FirstOrDefault();
				JsonObject e = new JsonObject { ["memory_serial_id"] = serial, ["get_flag"] = own != null };
				if (own != null)
				{
					JsonObject d = Memory(own);
					d["id"] = id;
					d["story_id"] = 0;
					d["story_name"] = "";
					e["memory_data"] = d;
				}
				list[serial.ToString()] = e;
			}
			return new JsonObject { ["memory_list"] = list };
		};
	}

	// The exp a level takes (memory_masters master_memory_status, else 100 a level).
	static int NeedExp(int rarity, int lv)
	{
		JsonNode e = Data["memory_masters"]["master_memory_status"].AsArray().FirstOrDefault(x => (int)x["rarity"] == rarity && (int)x["lv"] == lv);
		return e != null ? (int)e["next_exp"] : lv * 100;
	}

	static JsonNode EvolMaster(int evol)
	{
		return Data["memory_masters"]["evol_master_data"].AsArray().FirstOrDefault(x => (int)x["evol_now"] == evol);
	}

	// A memory whose limit was broken (evol) has that evol_master_data entry's max level.
	static void LimitBroken(JsonNode m, JsonObject o)
	{
		int evol = (int?)m["evol"] ?? 0;
		if (evol == 0) return;
		o["evol_count"] = evol;
		o["max_lv"] = (int)EvolMaster(evol)["max_lv"];
		o["next_exp"] = NeedExp((int)o["rarity"], (int)o["lv"]);
	}
}
