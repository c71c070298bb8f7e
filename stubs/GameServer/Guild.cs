// Stand-in for the game's server: clubs ("部室", guild/*): the first club by school, creating one,
// search, join requests and their approval or rejection, the member list and members' comments, the
// sub-leader, leaving and expelling, settings, donations of coins (gasha points) or memories, and
// the club missions with their rewards (data.json "guild"). Clubs are shared between players and kept
// in guilds.json in the data folder; a player's club is "guild_id" in their user data, their pending
// request "guild_request", their comment "guild_comment", what they gave "guild_donation" and the
// missions they took the reward of "guild_missions".
// Setting: GAME_SERVER_GUILD_LIMITTER (home/info guild_limitter; 1: the club system's first phase,
// where a player without a club chooses the club of a school).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	// GuildMemberData.GuildPosition: MEMBER 0, LEADER 1, SUB_LEADER 2.
	const int GuildExpPerRank = 1000, GuildMembersBase = 10, GuildMembersMax = 30, GuildNameMax = 12, GuildCommentMax = 50;
	const string FirstGuildName = "ドンピシャマッチ部";

	static JsonObject guilds;

	static JsonObject Guilds
	{
		get
		{
			string f = Path.Combine(DataDir, "guilds.json");
			if (guilds == null) guilds = File.Exists(f) ? JsonNode.Parse(File.ReadAllText(f)).AsObject() : new JsonObject { ["seq"] = 0, ["list"] = new JsonArray() };
			return guilds;
		}
	}

	static void SaveGuilds() { File.WriteAllText(Path.Combine(DataDir, "guilds.json"), Guilds.ToJsonString(JsonOpt)); }

	static void AddGuild()
	{
		Api["guild/top"] = req =>
		{
			JsonObject p = req.Player, g = GuildOf(req.Int("guild_id"));
			JsonObject o = GuildTop(g, p);
			o["mission_reward_count"] = Members(g).Contains(Id(p)) ? GuildMissions(p, g).Count(m => (int)m["state"] == 2) : 0;
			return o;
		};
		Api["guild/memberlist"] = req =>
		{
			JsonObject p = req.Player, g = GuildOf(req.Int("guild_id"));
			return new JsonObject { ["list"] = MemberList(g, p), ["request_flag"] = RequestFlag(g, p) };
		};
		Api["guild/applyingmemberlist"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, true);
			return new JsonObject { ["list"] = new JsonArray(g["requests"].AsArray().Select(id => (JsonNode)MemberEntry(g, Other((int)id), p)).ToArray()) };
		};
		Api["guild/create"] = req =>
		{
			JsonObject p = req.Player;
			if (GuildId(p) > 0) throw new ApiError(4, "すでに部室に所属しています。");
			string name = req.Field("name").Trim();
			if (name.Length == 0 || name.Length > GuildNameMax) throw new ApiError(4, "部室名は1～" + GuildNameMax + "文字で入力してください。");
			JsonObject g = NewGuild(p, name, InRange(req, "school_id", 1, LastSchool), req.Field("comment"), req.Int("auto_confirm") == 1 ? 1 : 0);
			g["policy"] = req.Int("policy");
			SaveGuilds();
			return GuildTop(g, p);
		};
		Api["guild/search"] = req =>
		{
			JsonObject p = req.Player;
			int top = req.Form.ContainsKey("rank_top") ? req.Int("rank_top") : int.MaxValue, bottom = req.Form.ContainsKey("rank_bottom") ? req.Int("rank_bottom") : 0;
			int school = req.Form.ContainsKey("school_id") ? req.Int("school_id") : 0, auto = req.Form.ContainsKey("auto_confirm") ? req.Int("auto_confirm") : -1;
			JsonArray list = new JsonArray();
			foreach (JsonObject g in Guilds["list"].AsArray().Select(x => x.AsObject()))
			{
				int rank = GuildRank(g);
				if ((int)g["id"] == GuildId(p) || rank > top || rank < bottom || (school > 0 && (int)g["school_id"] != school) || (auto >= 0 && (int)g["auto_confirm"] != auto)) continue;
				JsonObject leader = Other((int)g["leader"]);
				list.Add(new JsonObject
				{
					["guild_id"] = (int)g["id"], ["rank"] = rank, ["name"] = (string)g["name"], ["school_id"] = (int)g["school_id"], ["comment"] = (string)g["comment"],
					["leader_name"] = (string)leader["user"]["name"], ["leader_chara"] = (int)PublicUser(leader)["chara"]["master_chara_id"],
					["member_count"] = Members(g).Count, ["member_count_max"] = MemberMax(g),
				});
			}
			JsonObject asked = RequestedGuild(p);
			return new JsonObject { ["list"] = list, ["now_join_guild_name"] = asked == null ? "" : (string)asked["name"] };
		};
		// result: 0 refused (result_message says why), 1 the request waits for approval, 2 joined
		// at once (a club that approves by itself).
		Api["guild/join"] = req =>
		{
			JsonObject p = req.Player, g = GuildOf(req.Int("guild_id"));
			string name = (string)g["name"];
			if (GuildId(p) > 0) return Result(0, "すでに部室に所属しています。");
			if (Members(g).Count >= MemberMax(g)) return Result(0, "部室「" + name + "」は満員です。");
			JsonObject before = RequestedGuild(p);
			if (before != null) before["requests"].AsArray().Remove(before["requests"].AsArray().First(x => (int)x == Id(p)));
			p["guild_request"] = null;
			if ((int)g["auto_confirm"] == 1)
			{
				Join(g, p);
				SaveGuilds();
				return Result(2, "部室「" + name + "」に入部しました。");
			}
			g["requests"].AsArray().Add(Id(p));
			p["guild_request"] = (int)g["id"];
			Save(p);
			SaveGuilds();
			return Result(1, "部室「" + name + "」に入部申請しました。\n部長・副部長の承認をお待ちください。");
		};
		Api["guild/joinok"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, true), o = Requester(req, g);
			if (o == null) return Result(0, "入部申請が見つかりませんでした。");
			RemoveRequest(g, o);
			if (GuildId(o) > 0 || Members(g).Count >= MemberMax(g))
			{
				SaveGuilds();
				return Result(0, GuildId(o) > 0 ? "すでに他の部室に所属しています。" : "部室が満員です。");
			}
			Join(g, o);
			SaveGuilds();
			return Result(1, (string)o["user"]["name"] + "さんの入部を承認しました。");
		};
		Api["guild/joinng"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, true), o = Requester(req, g);
			if (o == null) return Result(0, "入部申請が見つかりませんでした。");
			RemoveRequest(g, o);
			SaveGuilds();
			return Result(1, (string)o["user"]["name"] + "さんの入部申請を却下しました。");
		};
		Api["guild/setsubleader"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, true);
			int target = req.Int("target_user_id");
			if ((int)g["leader"] != Id(p)) return Result(0, "副部長を任命できるのは部長だけです。");
			if (!Members(g).Contains(target) || target == Id(p)) return Result(0, "部員が見つかりませんでした。");
			g["sub_leader"] = target;
			SaveGuilds();
			return Result(1, (string)Other(target)["user"]["name"] + "さんを副部長に任命しました。");
		};
		Api["guild/forceleave"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, true);
			int target = req.Int("target_user_id");
			if (!Members(g).Contains(target) || target == (int)g["leader"] || target == Id(p)) return Result(0, "この部員は退部させられません。");
			Leave(g, Other(target));
			SaveGuilds();
			return Result(1, (string)Other(target)["user"]["name"] + "さんを退部させました。");
		};
		// The leader's leaving passes the club to the sub-leader (else the longest member); the
		// last member's leaving closes it.
		Api["guild/leave"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, false);
			Leave(g, p);
			SaveGuilds();
			return Result(1, "部室「" + (string)g["name"] + "」を退部しました。");
		};
		// Leader or sub-leader: any of name, comment, school_id, policy, auto_confirm; a refused
		// value answers error_message.
		Api["guild/setting"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, true);
			string error = null;
			if (req.Form.ContainsKey("name"))
			{
				string name = req.Field("name").Trim();
				if (name.Length == 0 || name.Length > GuildNameMax) error = "部室名は1～" + GuildNameMax + "文字で入力してください。";
				else g["name"] = name;
			}
			if (req.Form.ContainsKey("comment"))
			{
				string comment = req.Field("comment").Trim();
				if (comment.Length > GuildCommentMax) error = "紹介文は" + GuildCommentMax + "文字以内で入力してください。";
				else g["comment"] = comment;
			}
			if (req.Form.ContainsKey("school_id")) g["school_id"] = InRange(req, "school_id", 1, LastSchool);
			if (req.Form.ContainsKey("policy")) g["policy"] = req.Int("policy");
			if (req.Form.ContainsKey("auto_confirm")) g["auto_confirm"] = req.Int("auto_confirm") == 1 ? 1 : 0;
			SaveGuilds();
			JsonObject o = GuildTop(g, p);
			if (error != null) o["error_message"] = error;
			return o;
		};
		Api["guild/membercomment"] = req =>
		{
			JsonObject p = req.Player;
			JsonObject g = GuildOf(GuildId(p));
			string comment = req.Field("comment").Trim();
			if (comment.Length > GuildCommentMax) return new JsonObject { ["error_message"] = "メッセージは" + GuildCommentMax + "文字以内で入力してください。" };
			p["guild_comment"] = comment;
			Save(p);
			return new JsonObject { ["result"] = 1, ["member_list"] = MemberList(g, p) };
		};
		// send_type 1: coins (gasha points, send_id the number); 2: memories (send_id their master
		// ids, comma separated; each gives 100 × rarity). Donations are the club's experience.
		Api["guild/donate"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, false);
			JsonNode u = p["user"];
			int type = req.Int("send_type"), value = 0;
			if (type == 1)
			{
				value = req.Int("send_id");
				if (value <= 0 || value % 100 != 0) throw new ApiError(4, "パラメータ send_id が不正です。");
				if ((int)u["gasha_point"] < value) throw new ApiError(4, "コインが足りません。");
				u["gasha_point"] = (int)u["gasha_point"] - value;
			}
			else if (type == 2)
			{
				JsonArray mems = p["memories"].AsArray();
				foreach (string s in req.Field("send_id").Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					int master;
					JsonNode m = int.TryParse(s, out master) ? mems.FirstOrDefault(x => (int)x["master_memory_id"] == master && (int)x["lock"] == 0
						&& !p["charas"].AsArray().Any(c => c["memories"].AsArray().Any(id => (int)id == (int)x["user_memory_id"]))) : null;
					if (m == null) throw new ApiError(4, "寄付できないメモリーです。");
					value += 100 * (int)Master("memories", "master_memory_id", master)["rarity"];
					mems.Remove(m);
				}
			}
			else throw new ApiError(4, "パラメータ send_type が不正です。");
			int total = Math.Min((int)g["exp"] + value, (GuildRankMax - 1) * GuildExpPerRank);
			g["exp"] = total;
			p["guild_donation"] = ((int?)p["guild_donation"] ?? 0) + value;
			Save(p);
			SaveGuilds();
			JsonObject o = GuildTop(g, p);
			return new JsonObject { ["rank"] = o["rank"].DeepClone(), ["exp"] = o["exp"].DeepClone(), ["max_exp"] = o["max_exp"].DeepClone(), ["member_count_max"] = o["member_count_max"].DeepClone() };
		};
		Api["guild/mission"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, false);
			return new JsonObject { ["list"] = new JsonArray(GuildMissions(p, g).Select(m => (JsonNode)m).ToArray()) };
		};
		Api["guild/missionreward"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, false);
			GuildMissionReward(p, g, req.Int("mission_id"));
			Save(p);
			return new JsonObject { ["present_count"] = Presents(p).Count };
		};
		Api["guild/missionrewardall"] = req =>
		{
			JsonObject p = req.Player, g = MyGuild(req, false);
			foreach (string s in req.Field("mission_id_list").Split(','))
			{
				int id;
				if (!int.TryParse(s, out id)) throw new ApiError(4, "パラメータ mission_id_list が不正です。");
				GuildMissionReward(p, g, id);
			}
			Save(p);
			return new JsonObject { ["present_count"] = Presents(p).Count };
		};
	}

	static int GuildRankMax => (int)Data["login"]["define_list"]["guild_def"]["rank_max"];

	public static int GuildId(JsonObject p) { return (int?)p["user"]["guild_id"] ?? 0; }

	static JsonObject Result(int result, string message) { return new JsonObject { ["result"] = result, ["result_message"] = message }; }

	static JsonObject GuildOf(int id)
	{
		JsonNode g = Guilds["list"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
		if (g == null) throw new ApiError(4, "部室が見つかりませんでした。");
		return g.AsObject();
	}

	// The player's own club (the posted guild_id must be it); staff: only its leader or sub-leader.
	static JsonObject MyGuild(Req req, bool staff)
	{
		JsonObject p = req.Player;
		if (GuildId(p) <= 0 || req.Int("guild_id") != GuildId(p)) throw new ApiError(4, "部室に所属していません。");
		JsonObject g = GuildOf(GuildId(p));
		if (staff && Position(g, Id(p)) == 0) throw new ApiError(4, "部長・副部長だけができる操作です。");
		return g;
	}

	static List<int> Members(JsonObject g) { return g["members"].AsArray().Select(x => (int)x).ToList(); }

	static int Position(JsonObject g, int userId) { return userId == (int)g["leader"] ? 1 : userId == ((int?)g["sub_leader"] ?? 0) ? 2 : 0; }

	static int GuildRank(JsonObject g) { return 1 + (int)g["exp"] / GuildExpPerRank; }

	static int MemberMax(JsonObject g) { return Math.Min(GuildMembersMax, GuildMembersBase + (GuildRank(g) - 1) * 2); }

	static bool RequestFlag(JsonObject g, JsonObject p) { return Position(g, Id(p)) > 0 && g["requests"].AsArray().Count > 0; }

	static JsonObject RequestedGuild(JsonObject p)
	{
		int id = (int?)p["guild_request"] ?? 0;
		return Guilds["list"].AsArray().FirstOrDefault(x => (int)x["id"] == id)?.AsObject();
	}

	static JsonObject Requester(Req req, JsonObject g)
	{
		int id = req.Int("target_user_id");
		return g["requests"].AsArray().Any(x => (int)x == id) ? Other(id) : null;
	}

	static void RemoveRequest(JsonObject g, JsonObject o)
	{
		g["requests"].AsArray().Remove(g["requests"].AsArray().First(x => (int)x == Id(o)));
		o["guild_request"] = null;
		Save(o);
	}

	static JsonObject NewGuild(JsonObject p, string name, int school, string comment, int autoConfirm)
	{
		Guilds["seq"] = (int)Guilds["seq"] + 1;
		JsonObject g = new JsonObject
		{
			["id"] = (int)Guilds["seq"], ["name"] = name, ["school_id"] = school, ["comment"] = comment, ["policy"] = 1, ["auto_confirm"] = autoConfirm,
			["exp"] = 0, ["leader"] = Id(p), ["sub_leader"] = 0, ["members"] = new JsonArray(), ["requests"] = new JsonArray(), ["create_date"] = Now(),
		};
		Guilds["list"].AsArray().Add(g);
		Join(g, p);
		return g;
	}

	// guild/firstcreate (Tutorial.cs): the club of a school a player without one starts in: a new
	// club of that school with the first name, the player its leader.
	public static JsonObject FirstGuild(JsonObject p, int school)
	{
		p["user"]["first_school_id"] = school;
		if (GuildId(p) <= 0)
		{
			NewGuild(p, FirstGuildName, school, "よろしくお願いします!!", 1);
			SaveGuilds();
		}
		Save(p);
		return new JsonObject { ["guild_id"] = GuildId(p) };
	}

	static void Join(JsonObject g, JsonObject p)
	{
		JsonObject asked = RequestedGuild(p);
		if (asked != null && asked != g) asked["requests"].AsArray().Remove(asked["requests"].AsArray().First(x => (int)x == Id(p)));
		g["members"].AsArray().Add(Id(p));
		p["user"]["guild_id"] = (int)g["id"];
		p["guild_request"] = null;
		p["guild_donation"] = 0;
		p["guild_comment"] = "";
		Save(p);
	}

	static void Leave(JsonObject g, JsonObject p)
	{
		int id = Id(p);
		g["members"].AsArray().Remove(g["members"].AsArray().First(x => (int)x == id));
		p["user"]["guild_id"] = 0;
		Save(p);
		if ((int?)g["sub_leader"] == id) g["sub_leader"] = 0;
		if ((int)g["leader"] != id) return;
		List<int> rest = Members(g);
		if (rest.Count == 0)
		{
			foreach (int r in g["requests"].AsArray().Select(x => (int)x).ToList()) RemoveRequest(g, Other(r));
			Guilds["list"].AsArray().Remove(g);
			return;
		}
		int next = (int)g["sub_leader"] > 0 ? (int)g["sub_leader"] : rest[0];
		g["leader"] = next;
		if ((int)g["sub_leader"] == next) g["sub_leader"] = 0;
	}

	// The club as GuildData / GuildTop read it.
	static JsonObject GuildTop(JsonObject g, JsonObject p)
	{
		return new JsonObject
		{
			["guild_id"] = (int)g["id"], ["name"] = (string)g["name"], ["school_id"] = (int)g["school_id"], ["comment"] = (string)g["comment"],
			["policy"] = (int)g["policy"], ["auto_confirm"] = (int)g["auto_confirm"], ["rank"] = GuildRank(g), ["exp"] = (int)g["exp"] % GuildExpPerRank,
			["max_exp"] = GuildExpPerRank, ["member_count"] = Members(g).Count, ["member_count_max"] = MemberMax(g), ["request_flag"] = RequestFlag(g, p),
		};
	}

	// Members as GuildMemberData reads them: the leader first, then the sub-leader, then by joining.
	static JsonArray MemberList(JsonObject g, JsonObject p)
	{
		return new JsonArray(Members(g).OrderBy(id => Position(g, id) == 0 ? 3 : Position(g, id)).Select(id => (JsonNode)MemberEntry(g, Other(id), p)).ToArray());
	}

	static JsonObject MemberEntry(JsonObject g, JsonObject o, JsonObject p)
	{
		JsonObject u = PublicUser(o);
		bool member = Members(g).Contains(Id(o));
		return new JsonObject
		{
			["user_id"] = Id(o), ["convert_user_id"] = Id(o), ["name"] = (string)u["name"], ["lv"] = (int)u["lv"], ["total_param"] = (int)u["total_param"],
			["last_login_date"] = (string)u["last_login_date"], ["character_id"] = (int)u["chara"]["master_chara_id"], ["position"] = member ? Position(g, Id(o)) : 0,
			["comment"] = member ? (string)o["guild_comment"] ?? "" : (string)u["free_word"], ["donation"] = member ? (int?)o["guild_donation"] ?? 0 : 0,
			["boss_win_count"] = 0, ["greeting_flag"] = Greeted(p, Id(o)),
		};
	}

	// A club mission counts the club's members (members), its rank (rank) or what the player gave
	// (donation); state (MissionDef.MissionState) 1 progress, 2 cleared, 3 reward taken.
	static List<JsonObject> GuildMissions(JsonObject p, JsonObject g)
	{
		List<JsonObject> list = new List<JsonObject>();
		foreach (JsonNode m in Data["guild"]["missions"].AsArray())
		{
			string stat = (string)m["stat"];
			int max = (int)m["progress_max"];
			int now = stat == "members" ? Members(g).Count : stat == "rank" ? GuildRank(g) : (int?)p["guild_donation"] ?? 0;
			bool got = List(p, "guild_missions").Any(x => (int)x == (int)m["mission_id"]);
			JsonObject e = m.DeepClone().AsObject();
			e.Remove("stat");
			e["progress"] = Math.Min(now, max);
			e["state"] = got ? 3 : now >= max ? 2 : 1;
			e["reward_name"] = RewardName((int)m["reward_type"], (int)m["reward_id"]);
			if ((int)m["reward_type"] == 2) e["memory_reward_data"] = RewardMemory((int)m["reward_id"]);
			list.Add(e);
		}
		return list;
	}

	static void GuildMissionReward(JsonObject p, JsonObject g, int missionId)
	{
		JsonObject m = GuildMissions(p, g).FirstOrDefault(x => (int)x["mission_id"] == missionId);
		if (m == null || (int)m["state"] != 2) throw new ApiError(4, "受け取れる報酬がありません。");
		List(p, "guild_missions").Add(missionId);
		AddPresent(p, (int)m["reward_type"], (int)m["reward_id"], (int)m["reward_num"], "部室ミッション「" + (string)m["title"] + "」の報酬です");
	}
}
