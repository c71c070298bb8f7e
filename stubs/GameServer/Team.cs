// Stand-in for the game's server: team building, kept in the player's state: the whole deck set
// (deck/alledit), a team's name (deck/name), the automatic memory set of a team
// (deck/edit/automemoryset), a character's memories (character/edit) and unlocking a character's
// next memory slot with items (character/edit/addset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	const int TeamNameMax = 10;

	static void AddTeam()
	{
		// Every team's leader and members (team_idN, team_leader_chara_idN, team_listN "1,2,0,...")
		// and the main team; the characters' classes follow the main team.
		Api["deck/alledit"] = req =>
		{
			JsonObject p = req.Player;
			int main = req.Int("main_deck_id");
			if (TeamOf(p, main) == null) throw new ApiError(4, "パラメータ main_deck_id が不正です。");
			for (int n = 1; req.Form.ContainsKey("team_id" + n); n++)
			{
				JsonNode t = TeamOf(p, req.Int("team_id" + n)) ?? throw new ApiError(4, "パラメータ team_id" + n + " が不正です。");
				int[] members = req.Field("team_list" + n).Split(',').Select(x => int.TryParse(x, out int v) ? v : -1).ToArray();
				int leader = req.Int("team_leader_chara_id" + n);
				if (members.Any(id => id != 0 && CharaOf(p, id) == null) || members.Where(id => id != 0).Distinct().Count() != members.Count(id => id != 0))
					throw new ApiError(4, "パラメータ team_list" + n + " が不正です。");
				if (leader == 0 || !members.Contains(leader)) throw new ApiError(4, "パラメータ team_leader_chara_id" + n + " が不正です。");
				t["members"] = new JsonArray(members.Select(id => (JsonNode)id).ToArray());
				t["leader_chara_id"] = leader;
			}
			p["main_team"] = main;
			// TeamOrganizeDef.TeamClass: starters (slots 1-6) 1, libero 2, bench 3, support 4, out 5.
			JsonArray mainMembers = TeamOf(p, main)["members"].AsArray();
			foreach (JsonNode c in p["charas"].AsArray())
			{
				int slot = mainMembers.Select(x => (int)x).ToList().IndexOf((int)c["user_chara_id"]);
				c["team_class"] = slot < 0 ? 5 : slot < 6 ? 1 : slot == 6 ? 2 : slot < 10 ? 3 : 4;
			}
			Save(p);
			return new JsonObject();
		};
		// A rejected name answers check_info with the reason; null means the name is kept.
		Api["deck/name"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode t = TeamOf(p, req.Int("team_id")) ?? throw new ApiError(4, "パラメータ team_id が不正です。");
			string name = req.Field("team_name").Trim();
			int length = new StringInfo(name).LengthInTextElements;
			string check = length == 0 ? "チーム名を入力してください。" : length > TeamNameMax ? "チーム名は" + TeamNameMax + "文字以内で入力してください。" : null;
			if (check == null)
			{
				t["team_name"] = name;
				Save(p);
			}
			return new JsonObject { ["check_info"] = check, ["team_name"] = (string)t["team_name"] };
		};
		// Each member of the team gets the strongest memories made for it (set_chara_idN) that no
		// character outside the team wears, up to its slot count; data holds, per character, its
		// main_memory_id and sub_memory_idN.
		Api["deck/edit/automemoryset"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode t = TeamOf(p, req.Int("user_deck_id")) ?? throw new ApiError(4, "パラメータ user_deck_id が不正です。");
			List<JsonNode> members = t["members"].AsArray().Where(id => (int)id != 0).Select(id => CharaOf(p, (int)id)).ToList();
			HashSet<int> taken = new HashSet<int>(p["charas"].AsArray().Where(c => !members.Contains(c)).SelectMany(c => c["memories"].AsArray().Select(id => (int)id)));
			JsonObject data = new JsonObject();
			foreach (JsonNode c in members)
			{
				int master = (int)c["master_chara_id"];
				List<int> chosen = p["memories"].AsArray().Select(m => Memory(m))
					.Where(m => !taken.Contains((int)m["user_memory_id"]) && Enumerable.Range(1, 6).Any(i => (int)m["set_chara_id" + i] == master))
					.OrderByDescending(m => Stats.Sum(s => (int)m["memory_" + s])).Take(SetCount(c)).Select(m => (int)m["user_memory_id"]).ToList();
				foreach (int id in chosen) taken.Add(id);
				c["memories"] = new JsonArray(chosen.Select(id => (JsonNode)id).ToArray());
				JsonObject e = new JsonObject { ["user_chara_id"] = (int)c["user_chara_id"], ["main_memory_id"] = chosen.Count > 0 ? chosen[0] : 0 };
				for (int i = 1; i < SetCount(c); i++) e["sub_memory_id" + i] = i < chosen.Count ? chosen[i] : 0;
				data[((int)c["user_chara_id"]).ToString()] = e;
			}
			Save(p);
			return new JsonObject { ["data"] = data };
		};
		// The character wears main_memory_id then sub_memory_idN (0 leaves a slot empty) and
		// dress_memory_id; a memory another character wore leaves that character.
		Api["character/edit"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode c = CharaOf(p, req.Int("user_chara_id")) ?? throw new ApiError(4, "パラメータ user_chara_id が不正です。");
			List<int> ids = new List<int> { req.Int("main_memory_id") };
			for (int i = 1; req.Form.ContainsKey("sub_memory_id" + i); i++) ids.Add(req.Int("sub_memory_id" + i));
			ids = ids.Where(id => id != 0).ToList();
			if (ids.Count > SetCount(c) || ids.Distinct().Count() != ids.Count || ids.Any(id => MemoryOf(p, id) == null))
				throw new ApiError(4, "装備できないメモリーです。");
			int dress = req.Form.ContainsKey("dress_memory_id") ? req.Int("dress_memory_id") : 0;
			if (dress != 0 && MemoryOf(p, dress) == null) throw new ApiError(4, "パラメータ dress_memory_id が不正です。");
			foreach (JsonNode other in p["charas"].AsArray())
				if (other != c) other["memories"] = new JsonArray(other["memories"].AsArray().Select(id => (int)id).Where(id => !ids.Contains(id)).Select(id => (JsonNode)id).ToArray());
			c["memories"] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray());
			c["dress_memory_id"] = dress;
			Save(p);
			return new JsonObject();
		};
		// Unlocks slot set_number (the next one) with the items data.json chara_set_items asks for
		// it, sent as use_item_idN / use_item_valueN.
		Api["character/edit/addset"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode c = CharaOf(p, req.Int("user_chara_id")) ?? throw new ApiError(4, "パラメータ user_chara_id が不正です。");
			int set = req.Int("set_number");
			JsonNode[] need = SetNeedItems((int)c["master_chara_id"]).Where(x => (int)x["set_number"] == set).ToArray();
			if (set != SetCount(c) + 1 || need.Length == 0) throw new ApiError(4, "解放できない枠です。");
			JsonObject items = p["items"].AsObject();
			for (int n = 1; req.Form.ContainsKey("use_item_id" + n); n++)
			{
				int id = req.Int("use_item_id" + n), value = req.Int("use_item_value" + n);
				if (!need.Any(x => (int)x["item_id"] == id && (int)x["value"] == value)) throw new ApiError(4, "パラメータ use_item_id" + n + " が不正です。");
			}
			foreach (JsonNode x in need)
			{
				string id = ((int)x["item_id"]).ToString();
				int have = items.ContainsKey(id) ? (int)items[id] : 0;
				if (have < (int)x["value"]) throw new ApiError(4, "アイテムが足りません。");
			}
			foreach (JsonNode x in need) items[((int)x["item_id"]).ToString()] = (int)items[((int)x["item_id"]).ToString()] - (int)x["value"];
			c["set_number"] = set;
			Save(p);
			return new JsonObject();
		};
	}

	static JsonNode TeamOf(JsonObject p, int teamNo) { return p["teams"].AsArray().FirstOrDefault(t => (int)t["team_no"] == teamNo); }
	static JsonNode CharaOf(JsonObject p, int userCharaId) { return p["charas"].AsArray().FirstOrDefault(c => (int)c["user_chara_id"] == userCharaId); }
	static JsonNode MemoryOf(JsonObject p, int userMemoryId) { return p["memories"].AsArray().FirstOrDefault(m => (int)m["user_memory_id"] == userMemoryId); }

	// The memory slots a character has unlocked (its master's max_set_number until it unlocks more).
	static int SetCount(JsonNode c)
	{
		return (int?)c["set_number"] ?? (int)Master("charas", "master_chara_id", (int)c["master_chara_id"])["max_set_number"];
	}

	// The items each further memory slot takes (deck list need_items: set_number, item_id, value, master_chara_id).
	public static JsonArray SetNeedItems(int masterCharaId)
	{
		return new JsonArray(Data["chara_set_items"].AsArray().Select(x =>
		{
			JsonObject o = x.DeepClone().AsObject();
			o["master_chara_id"] = masterCharaId;
			return (JsonNode)o;
		}).ToArray());
	}
}
