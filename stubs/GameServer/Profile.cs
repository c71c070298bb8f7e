// Stand-in for the game's server: profiles (profile/search: another player's profile as
// ProfileMgr shows it; profile/wordedit: the player's message). The name edit (profile/nameedit)
// is in Tutorial.cs.
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	const int FreeWordMax = 60;

	static void AddProfile()
	{
		Api["profile/search"] = req =>
		{
			JsonObject p = req.Player, o = Other(req.Int("search_id"));
			if (o == null) throw new ApiError(4, "ユーザーが見つかりませんでした。");
			JsonObject e = PublicUser(o), u = o["user"].AsObject();
			JsonObject deck = DeckList(o);
			JsonNode leader = deck["chara_list"].AsArray().First(c => (int)c["user_chara_id"] == (int)e["chara"]["id"]);
			e["league_rank"] = (int)u["league_rank"];
			e["league_class"] = (int)u["league_class"];
			e["total_bonds"] = 0;
			e["friend_now"] = List(o, "friends").Count;
			e["friend_max"] = (int)u["friend_max"];
			e["master_chara_id"] = (int)leader["master_chara_id"];
			e["dress_id"] = 0;
			e["leader_chara_lv"] = (int)leader["lv"];
			e["main_memory_data"] = MainMemory(o, (int)leader["dress_memory_id"]);
			e["friend_flag"] = Entry(p, "friends", Id(o)) != null;
			e["greeted_flag"] = Greeted(p, Id(o));
			return e;
		};
		// The message: an empty one becomes the starting message; check_info is the reason a
		// message is refused, null when it is kept.
		Api["profile/wordedit"] = req =>
		{
			JsonObject p = req.Player;
			string word = req.Field("free_word").Trim();
			if (word == "") word = (string)Data["new_player"]["free_word"];
			string check = word.Replace("\n", "").Length > FreeWordMax ? "ひとことは" + FreeWordMax + "文字以内で入力してください。" : null;
			if (check == null)
			{
				p["user"]["free_word"] = word;
				Save(p);
			}
			return new JsonObject { ["check_info"] = check, ["after_free_word"] = (string)p["user"]["free_word"] };
		};
	}

	// The leader's first memory as the profile shows it (MemoryData.setRewardJsonData and its level).
	static JsonObject MainMemory(JsonObject o, int userMemoryId)
	{
		if (userMemoryId <= 0) return null;
		JsonObject m = Memory(o["memories"].AsArray().First(x => (int)x["user_memory_id"] == userMemoryId));
		JsonObject names = new JsonObject();
		for (int i = 1; i <= 6; i++)
		{
			int chara = (int?)m["set_chara_id" + i] ?? 0;
			JsonNode c = chara > 0 ? Data["charas"].AsArray().FirstOrDefault(x => (int)x["master_chara_id"] == chara) : null;
			names["set_chara_name" + i] = c == null ? null : (string)c["family_name"] + (string)c["first_name"];
		}
		m["set_chara_name_list"] = names;
		m["story_id"] = 0;
		m["story_name"] = "";
		m["event_special_up_txt"] = "";
		return m;
	}
}
