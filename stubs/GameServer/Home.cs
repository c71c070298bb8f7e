// Stand-in for the game's server: the Home scene's calls (home/info with the daily login bonus and
// the running events' banners, home/announceviewcount; league/joininfo is in League.cs) and the header's (header/header, header/checkrecover).
using System;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddHome()
	{
		Api["header/header"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject { ["now_date"] = Now(), ["present_count"] = Presents(p).Count, ["mission_clear_count"] = ClearedMissions(p).Count(), ["friend_app_count"] = List(p, "friend_requests").Count };
		};
		Api["header/checkrecover"] = req =>
		{
			JsonObject p = req.Player;
			JsonObject o = new JsonObject { ["user_data"] = Recover(p) };
			Save(p);
			return o;
		};
		Api["home/info"] = req =>
		{
			JsonObject p = req.Player;
			JsonObject o = Data["home"].DeepClone().AsObject();
			o["recover_time"] = Recover(p);
			o["now_date"] = Now();
			o["guild_id"] = GuildId(p);
			RaidHomeInfo(p, o);
			ChampionHomeInfo(p, o);
			EventHomeInfo(p, o);
			o["guild_limitter"] = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_GUILD_LIMITTER") ?? "0");
			o["login_bonus_list"] = LoginBonus(p);
			o["present_count"] = Presents(p).Count;
			JsonNode[] cleared = ClearedMissions(p).ToArray();
			o["mission_clear_count"] = cleared.Length;
			if (cleared.Length > 0) o["mission_clear_name"] = (string)cleared[0]["mission_name"];
			Save(p);
			return o;
		};
		// A view of an announcement is counted per player.
		Api["home/announceviewcount"] = req =>
		{
			JsonObject p = req.Player;
			int id = req.Int("announce_id");
			if (!Data["home"]["announce"].AsArray().Any(a => (int)a["id"] == id)) throw new ApiError(4, "お知らせが見つかりません。");
			JsonObject views = (p["announce_views"] ??= new JsonObject()).AsObject();
			views[id.ToString()] = ((int?)views[id.ToString()] ?? 0) + 1;
			Save(p);
			return new JsonObject();
		};
	}

	// The first home/info of a day moves the player one day on in the seven-day calendar and puts
	// that day's reward in the present box; later calls that day get null (no bonus popup).
	// The setting GAME_SERVER_LOGIN_BONUS=0 turns the bonus off.
	static JsonNode LoginBonus(JsonObject p)
	{
		if (Environment.GetEnvironmentVariable("GAME_SERVER_LOGIN_BONUS") == "0") return null;
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		JsonObject lb = (p["login_bonus"] ??= new JsonObject { ["date"] = "", ["count"] = 0 }).AsObject();
		if ((string)lb["date"] == today) return null;
		JsonArray days = Data["home_data"]["login_bonus"].AsArray();
		int count = (int)lb["count"] % days.Count + 1;
		lb["date"] = today;
		lb["count"] = count;
		lb["total"] = ((int?)lb["total"] ?? 0) + 1;
		JsonArray list = new JsonArray();
		foreach (JsonNode d in days)
		{
			JsonObject e = d.DeepClone().AsObject();
			e["reward_name"] = RewardName((int)d["reward_type"], (int)d["reward_id"]);
			list.Add(e);
		}
		JsonNode todays = list[count - 1], next = list[count % days.Count];
		AddPresent(p, (int)todays["reward_type"], (int)todays["reward_id"], (int)todays["reward_count"], "ログインボーナス " + count + "日目");
		return new JsonObject
		{
			["end_count"] = count,
			["today_text"] = "ログイン" + count + "日目のボーナスです！",
			["next_text"] = "次回は" + (string)next["reward_name"] + "がもらえます。",
			["bouns_list"] = new JsonObject { ["week_count"] = 0, ["bonus_list"] = list },
			["today_bonus_data"] = todays.DeepClone(),
			["next_bonus_data"] = next.DeepClone(),
			["event_bonus_data"] = null,
			["come_back_bonus_data"] = null,
		};
	}
}
