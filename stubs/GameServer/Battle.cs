// Stand-in for the game's server: matches (battle/*). battle/supportlist: the helpers a player can
// choose before a match (BattlePreparation.ToSupportlist): their friends first, then other players,
// then the stand-in's league teams, each with its main team's leader.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddBattle()
	{
		Api["battle/supportlist"] = req =>
		{
			JsonObject p = req.Player;
			List<JsonObject> others = Players.Values.Where(o => o != p && (string)o["user"]["session_id"] != null).OrderByDescending(o => List(p, "friends").Any(f => (int)f["user_id"] == Id(o))).ToList();
			others.AddRange(Data["league"]["npcs"].AsArray().Select(NpcState));
			return new JsonObject { ["chara_list"] = new JsonArray(others.Take(10).Select(o => (JsonNode)SupportEntry(p, o)).ToArray()) };
		};
	}

	static JsonObject SupportEntry(JsonObject p, JsonObject o)
	{
		JsonObject deck = DeckList(o);
		JsonNode team = deck["team_list"].AsArray().First(t => (int)t["team_no"] == (int)o["main_team"]);
		JsonObject c = deck["chara_list"].AsArray().First(x => (int)x["user_chara_id"] == (int)team["leader_chara_id"]).DeepClone().AsObject();
		foreach (string s in Stats) c[s] = (int)c[s] + (int)c["memory_add_" + s];
		JsonNode u = o["user"];
		return new JsonObject
		{
			["user_id"] = (int)u["user_id"], ["player_name"] = (string)u["name"], ["name"] = (string)u["name"], ["rank"] = (int)u["lv"],
			["last_login"] = (string)u["last_login_date"] ?? Now(), ["cheer_power"] = 0, ["total_param"] = (int)team["total_power"],
			["gasha_point"] = 10, ["friend_flag"] = List(p, "friends").Any(f => (int)f["user_id"] == (int)u["user_id"]), ["chara"] = c,
		};
	}
}
