// Stand-in for the game's server: the friendly match (friend/battlestart, friend/battleresult) from
// the Friend scene or a profile. The opponent is another player (or a stand-in team), playing with
// their main team, for one set; the match costs nothing, stays open until its result, and its win or loss is
// counted per opponent in the player's "friend_battles" ({user_id, win, lose}).
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddFriendBattle()
	{
		Api["friend/battlestart"] = req =>
		{
			JsonObject p = req.Player;
			int enemy = req.Int("battle_user_id");
			if (enemy == Id(p)) throw new ApiError(4, "対戦相手が見つかりません。");
			JsonObject o = OpponentState(enemy);
			p["friend_battle"] = enemy;
			Save(p);
			JsonObject r = BattleStartReply(o, "フレンド対戦", (string)o["user"]["name"] + "戦");
			r["battleData"]["maxSetCount"] = 1;
			return r;
		};
		Api["friend/battleresult"] = req =>
		{
			JsonObject p = req.Player;
			if (p["friend_battle"] == null) throw new ApiError(4, "この試合の結果は送信済みです。");
			int enemy = (int)p["friend_battle"], mine = req.Int("point1"), theirs = req.Int("point2");
			if (mine < 0 || theirs < 0 || mine + theirs > 5) throw new ApiError(4, "パラメータ point1 が不正です。");
			JsonNode e = Entry(p, "friend_battles", enemy);
			if (e == null) List(p, "friend_battles").Add(e = new JsonObject { ["user_id"] = enemy, ["win"] = 0, ["lose"] = 0 });
			string key = mine > theirs ? "win" : "lose";
			e[key] = (int)e[key] + 1;
			p.Remove("friend_battle");
			Save(p);
			return new JsonObject { ["win"] = mine > theirs, ["win_count"] = (int)e["win"], ["lose_count"] = (int)e["lose"] };
		};
	}
}
