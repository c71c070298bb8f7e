// Stand-in for the game's server: the Home scene's calls (home/info, league/joininfo) and the
// header's (header/header, header/checkrecover).
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddHome()
	{
		Api["header/header"] = req =>
		{
			req.Player.ToString();
			return new JsonObject { ["now_date"] = Now(), ["present_count"] = 0, ["mission_clear_count"] = 0, ["friend_app_count"] = 0 };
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
			o["guild_id"] = 0;
			Save(p);
			return o;
		};
		Api["league/joininfo"] = req =>
		{
			JsonNode u = req.Player["user"];
			return new JsonObject { ["join_state"] = 0, ["league_class"] = (int)u["league_class"], ["league_point"] = 0, ["league_rank"] = (int)u["league_rank"] };
		};
	}
}
