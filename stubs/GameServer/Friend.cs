// Stand-in for the game's server: friends between players (friend/*): the list, the requests a
// player has received, search by user ID, request, permit or deny, release, greetings. Both sides of
// a friendship keep it in their own state ("friends"); a request is kept by the player it is sent
// to ("friend_requests"); greetings are kept by the sender per day ("greeted").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddFriend()
	{
		Api["friend/list"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject
			{
				["friend_count"] = List(p, "friends").Count,
				["approval_count"] = List(p, "friend_requests").Count,
				["friend_list"] = new JsonArray(List(p, "friends").Select(f => (JsonNode)FriendEntry(p, f)).ToArray()),
			};
		};
		Api["friend/list/approach"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject
			{
				["approval_count"] = List(p, "friend_requests").Count,
				["friend_list"] = new JsonArray(List(p, "friend_requests").Select(f => (JsonNode)FriendEntry(p, f)).ToArray()),
			};
		};
		Api["friend/search"] = req =>
		{
			JsonObject p = req.Player, o = Other(req.Int("friend_id"));
			bool hit = o != null && o != p;
			return new JsonObject { ["is_hit"] = hit, ["friend_data"] = hit ? FriendEntry(p, new JsonObject { ["user_id"] = (int)o["user"]["user_id"], ["unique_id"] = 0 }) : null };
		};
		Api["friend/search/approach"] = req =>
		{
			JsonObject p = req.Player, o = Other(req.Int("friend_id"));
			int me = Id(p);
			string msg;
			if (o == null || o == p) msg = "ユーザーが見つかりませんでした。";
			else if (Entry(p, "friends", Id(o)) != null) msg = "既にフレンドです。";
			else if (Entry(o, "friend_requests", me) != null) msg = "既にフレンド申請済みです。";
			else if (List(p, "friends").Count >= (int)p["user"]["friend_max"]) msg = "フレンド数が上限に達しています。";
			else
			{
				List(o, "friend_requests").Add(new JsonObject { ["user_id"] = me, ["unique_id"] = me * 100000 + Id(o), ["date"] = Now() });
				Save(o);
				msg = (string)o["user"]["name"] + "さんにフレンド申請しました。";
			}
			return new JsonObject { ["result_message"] = msg };
		};
		// FriendDef.DecisionType: DENIAL 0, APP 1, OTHER 2 (the friend list is full).
		Api["friend/approval/permit"] = req => Decide(req, true);
		Api["friend/approval/denial"] = req => Decide(req, false);
		Api["friend/release"] = req =>
		{
			JsonObject p = req.Player, o = Other(req.Int("friend_id"));
			if (o == null || Entry(p, "friends", Id(o)) == null) throw new ApiError(4, "フレンドではありません。");
			Unfriend(p, o);
			Unfriend(o, p);
			return new JsonObject { ["result_message"] = (string)o["user"]["name"] + "さんとのフレンドを解除しました。" };
		};
		Api["friend/greeting"] = req =>
		{
			JsonObject p = req.Player, o = Other(req.Int("friend_id"));
			if (o == null || o == p) throw new ApiError(4, "ユーザーが見つかりませんでした。");
			string msg = Greeted(p, Id(o)) ? "今日はもう握手しました。" : Greet(p, o);
			Save(p);
			return new JsonObject { ["friend_id"] = Id(o), ["result_message"] = msg };
		};
		Api["friend/greeting/allgreeting"] = req =>
		{
			JsonObject p = req.Player;
			JsonArray ids = new JsonArray();
			foreach (JsonNode f in List(p, "friends").ToList())
			{
				JsonObject o = Other((int)f["user_id"]);
				if (o == null || Greeted(p, Id(o))) continue;
				Greet(p, o);
				ids.Add(Id(o));
			}
			Save(p);
			return new JsonObject { ["result_id_list"] = ids, ["result_message"] = ids.Count > 0 ? ids.Count + "人のフレンドと握手しました。" : "握手できるフレンドがいません。" };
		};
	}

	static int Id(JsonObject p) { return (int)p["user"]["user_id"]; }

	static JsonObject Other(int userId)
	{
		JsonObject o;
		return Players.TryGetValue(userId, out o) ? o : null;
	}

	// A list kept in the player's state, made on first use.
	static JsonArray List(JsonObject p, string name)
	{
		if (p[name] == null) p[name] = new JsonArray();
		return p[name].AsArray();
	}

	static JsonNode Entry(JsonObject p, string list, int userId)
	{
		return List(p, list).FirstOrDefault(f => (int)f["user_id"] == userId);
	}

	static JsonObject Decide(Req req, bool permit)
	{
		JsonObject p = req.Player, o = Other(req.Int("friend_id"));
		JsonNode r = o == null ? null : Entry(p, "friend_requests", Id(o));
		if (r == null) throw new ApiError(4, "フレンド申請が見つかりませんでした。");
		string name = (string)o["user"]["name"];
		int decision = 0;
		string msg = name + "さんの申請を拒否しました。";
		if (permit && (List(p, "friends").Count >= (int)p["user"]["friend_max"] || List(o, "friends").Count >= (int)o["user"]["friend_max"]))
		{
			decision = 2;
			msg = "フレンド数が上限に達しているため承認できません。";
		}
		else
		{
			List(p, "friend_requests").Remove(r);
			if (permit)
			{
				decision = 1;
				msg = name + "さんとフレンドになりました。";
				MakeFriend(p, Id(o), (int)r["unique_id"]);
				MakeFriend(o, Id(p), (int)r["unique_id"]);
				JsonNode back = Entry(o, "friend_requests", Id(p));
				if (back != null) List(o, "friend_requests").Remove(back);
				Save(o);
			}
		}
		Save(p);
		return new JsonObject { ["decision"] = decision, ["result_message"] = msg, ["friend_id"] = Id(o) };
	}

	static void MakeFriend(JsonObject p, int userId, int uniqueId)
	{
		List(p, "friends").Add(new JsonObject { ["user_id"] = userId, ["unique_id"] = uniqueId, ["date"] = Now() });
		p["user"]["friend_now"] = List(p, "friends").Count;
	}

	static void Unfriend(JsonObject p, JsonObject o)
	{
		List(p, "friends").Remove(Entry(p, "friends", Id(o)));
		p["user"]["friend_now"] = List(p, "friends").Count;
		Save(p);
	}

	static string Today() { return DateTime.Now.ToString("yyyy-MM-dd"); }

	// Greeted today (one greeting a day per player).
	static bool Greeted(JsonObject p, int userId)
	{
		if (p["greeted"] == null) p["greeted"] = new JsonObject();
		return (string)p["greeted"][userId.ToString()] == Today();
	}

	static string Greet(JsonObject p, JsonObject o)
	{
		p["greeted"][Id(o).ToString()] = Today();
		return (string)o["user"]["name"] + "さんと握手しました。";
	}

	// Another player as a friend card shows them (FriendIcon.SetInfoJson): the leader character
	// of their main team with its first memory.
	static JsonObject FriendEntry(JsonObject p, JsonNode f)
	{
		JsonObject o = Other((int)f["user_id"]);
		JsonObject e = PublicUser(o);
		e["unique_id"] = (int)f["unique_id"];
		e["greeting_flag"] = Greeted(p, Id(o));
		return e;
	}

	// What other players see of a player: name, level, team power, message, club and leader.
	static JsonObject PublicUser(JsonObject o)
	{
		JsonObject u = UserData(o);
		JsonObject deck = u["deck_list_result"].AsObject();
		int leader = (int)u["leader_character_id"];
		JsonObject c = deck["chara_list"].AsArray().First(x => (int)x["user_chara_id"] == leader).AsObject();
		JsonObject team = deck["team_list"].AsArray().First(t => (int)t["team_no"] == (int)deck["main_team"]).AsObject();
		int court = team["team_member_list"].AsArray().Take(6).Select(m => deck["chara_list"].AsArray().FirstOrDefault(x => (int)x["user_chara_id"] == (int)m["user_chara_id"]))
			.Where(x => x != null).Sum(x => Stats.Sum(s => (int)x[s] + (int)x["memory_add_" + s]));
		JsonObject mem = (int)u["leader_memory_id"] > 0 ? Memory(o["memories"].AsArray().First(m => (int)m["user_memory_id"] == (int)u["leader_memory_id"])) : null;
		JsonObject chara = new JsonObject
		{
			["id"] = leader, ["master_chara_id"] = (int)c["master_chara_id"], ["family_name"] = (string)c["family_name"], ["first_name"] = (string)c["first_name"],
			["lv"] = (int)c["lv"], ["lv_max"] = 100, ["exp"] = (int)c["exp"], ["next_exp"] = (int)c["next_exp"], ["position"] = (int)c["position"],
			["master_memory_id"] = mem == null ? 0 : (int)mem["master_memory_id"], ["rarity"] = mem == null ? 0 : (int)mem["rarity"], ["addition"] = mem == null ? 0 : (int)mem["addition"],
		};
		foreach (string s in Stats) chara[s] = (int)c[s] + (int)c["memory_add_" + s];
		return new JsonObject
		{
			["user_id"] = Id(o), ["name"] = (string)u["name"], ["lv"] = (int)u["lv"], ["total_param"] = (int)u["total_param"], ["court_member_total_param"] = court,
			["free_word"] = (string)u["free_word"], ["last_login_date"] = (string)u["last_login_date"] ?? (string)u["create_date"],
			["guild_id"] = (int?)o["user"]["guild_id"] ?? 0, ["chara"] = chara,
		};
	}
}
