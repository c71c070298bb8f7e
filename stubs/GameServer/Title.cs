// Stand-in for the game's server: title/prelogin, title/login (with the account choices that follow
// it) and the user data a session starts with (user, tutorial, memory, deck, item and gasha-history
// results), built from the player's state; the device change (changedevice/*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddTitle()
	{
		Api["title/prelogin"] = req =>
		{
			req.Field("device_id");
			return new JsonObject
			{
				["game_ending_state"] = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVICE_STATE") ?? "0"),
				["last_message"] = Environment.GetEnvironmentVariable("GAME_SERVICE_MESSAGE") ?? "サービスは終了しました。ご利用ありがとうございました。",
			};
		};
		Api["title/login"] = req =>
		{
			int os = req.Int("os_type");
			string normalId = req.Form.GetValueOrDefault("normal_id") ?? "", deviceId = req.Field("device_id");
			if (deviceId == "") throw new ApiError(4, "端末情報がありません。");
			JsonObject o = Data["login"].DeepClone().AsObject();
			o["serverUrlAsset"] = "http://127.0.0.1:" + Port + "/";
			o["now_date"] = Now();
			o["game_ending_state"] = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVICE_STATE") ?? "0");
			o["gasha_stop_flag"] = GashaStop ? "1" : "0";
			o["payment_stop_flag"] = PaymentStop ? "1" : "0";
			// The app must be at least the current version (setting GAME_SERVER_APP_VERSION), else it
			// is sent to the store and goes no further.
			bool old = Version.Parse(req.Field("appVer")) < Version.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_APP_VERSION") ?? "0.0");
			o["appVerResultType"] = old ? 2 : 1;
			o["appVerResultTxt"] = old ? "新しいバージョンがあります。\nストアから更新してください。" : "";
			if (old)
			{
				o["loginResultType"] = 0;
				o["loginResultTxt"] = "";
				o["normalIdUserData"] = null;
				o["deviceIdUserData"] = null;
				return o;
			}
			// loginResultType: 1 the saved account on its own device; 2 the saved account, but this
			// device belongs to another account (choose one); 3 the saved account on a device it
			// does not know yet (take the device over); 4 no saved account, but this device has
			// one (new or old); 5 a new player.
			JsonObject p = ByNormalId(normalId), d = ByDeviceId(deviceId);
			int result = p == null ? (d == null ? 5 : 4) : (string)p["user"]["device_id"] == deviceId ? 1 : d != null ? 2 : 3;
			if (result == 5) p = NewPlayer(deviceId);
			o["loginResultType"] = result;
			o["loginResultTxt"] = result == 2 ? "この端末には別のデータがあります。\n遊ぶデータを選んでください。"
				: result == 3 ? "端末情報が変わりました。\nこの端末でデータを引き継ぎます。"
				: result == 4 ? "この端末で遊んでいたデータがあります。\n新しく始めるか、以前のデータで遊ぶか選んでください。" : "";
			// 1 and 5 log in at once; 2 to 4 show the accounts in question until the choice is made.
			o["normalIdUserData"] = result == 1 || result == 5 ? LogIn(p, deviceId, os) : p == null ? null : Summary(p);
			o["deviceIdUserData"] = result == 2 || result == 4 ? Summary(d) : null;
			o["event_list"] = EventList(p); // Event.cs
			o["payment_product_history_list"] = PaymentHistoryList(p); // History.cs
			return o;
		};
		// The choices of the account popup; each answers the chosen account as user_data.
		Api["title/login/selectNormalOrDevice"] = req =>
		{
			JsonObject p = Known(ByNormalId(req.Field("normal_id"))), d = Known(ByDeviceId(req.Field("device_id")));
			int select = req.Int("select_type");
			if (select != 1 && select != 2) throw new ApiError(4, "パラメータ select_type が不正です。");
			return new JsonObject { ["user_data"] = LogIn(select == 1 ? p : d, req.Field("device_id"), null) };
		};
		Api["title/login/deviceIdChange"] = req =>
		{
			return new JsonObject { ["user_data"] = LogIn(Known(ByNormalId(req.Field("normal_id"))), req.Field("device_id"), null) };
		};
		Api["title/login/selectNewOrOld"] = req =>
		{
			string deviceId = req.Field("device_id");
			JsonObject d = Known(ByDeviceId(deviceId));
			int select = req.Int("select_type"), os = req.Int("os_type");
			if (select != 1 && select != 2) throw new ApiError(4, "パラメータ select_type が不正です。");
			return new JsonObject { ["user_data"] = LogIn(select == 1 ? NewPlayer(deviceId) : d, deviceId, os) };
		};

		// The asset lists; GAME_SERVER_FILE_VERSION raises their FileVersion above what an install has
		// stored, so that login queues the bundles it has not cached (the download path).
		foreach (string list in new[] { "script_file_cache_list.json", "script_file_cache_tutorial_list.json" })
		{
			Files["streamingAssets/" + list] = () =>
			{
				JsonObject o = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Root, "www", "streamingAssets", list))).AsObject();
				string v = Environment.GetEnvironmentVariable("GAME_SERVER_FILE_VERSION");
				if (v != null) o["FileVersion"] = int.Parse(v);
				return o;
			};
		}

		// Device change: the old device issues a code (session), the new one enters the user ID and
		// the code (no session yet), sees whose data it is and takes it over; the old device's
		// normal_id and the code then stop working.
		Api["changedevice/issue"] = req =>
		{
			JsonObject p = req.Player;
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			string code = "";
			for (int i = 0; i < 8; i++) code += chars[Random.Shared.Next(chars.Length)];
			p["user"]["change_code"] = code;
			Save(p);
			return new JsonObject { ["code"] = code };
		};
		Api["changedevice/input"] = req =>
		{
			req.Field("app_ver");
			JsonObject p = ByCode(req.Int("user_id"), req.Field("code"));
			JsonObject o = new JsonObject { ["inspect_flag"] = false, ["hit_flag"] = p != null };
			if (p != null)
			{
				JsonNode u = p["user"];
				o["user_id"] = (int)u["user_id"];
				o["name"] = (string)u["name"];
				o["rank"] = (int)u["lv"];
				o["os_type"] = (int?)u["os_type"] ?? 2;
			}
			return o;
		};
		Api["changedevice/change"] = req =>
		{
			req.Field("normal_id_old");
			JsonObject p = ByCode(req.Int("user_id"), req.Field("code"));
			if (p == null) throw new ApiError(4, "機種変更コードが正しくありません。");
			p["user"]["normal_id"] = Guid.NewGuid().ToString("N");
			p["user"]["change_code"] = null;
			LogIn(p, req.Field("device_id_old"), req.Int("os_type"));
			return new JsonObject { ["normal_id"] = (string)p["user"]["normal_id"], ["user_id"] = (int)p["user"]["user_id"] };
		};
	}

	static JsonObject ByNormalId(string normalId)
	{
		return normalId == "" ? null : Players.Values.FirstOrDefault(x => (string)x["user"]["normal_id"] == normalId);
	}

	static JsonObject ByDeviceId(string deviceId)
	{
		return Players.Values.FirstOrDefault(x => (string)x["user"]["device_id"] == deviceId);
	}

	static JsonObject ByCode(int userId, string code)
	{
		JsonObject p;
		if (!Players.TryGetValue(userId, out p)) return null;
		string c = (string)p["user"]["change_code"];
		return c != null && string.Equals(c, code.Trim(), StringComparison.OrdinalIgnoreCase) ? p : null;
	}

	static JsonObject Known(JsonObject p)
	{
		if (p == null) throw new ApiError(4, "ユーザーが見つかりません。");
		return p;
	}

	// What the account popup shows of an account (the rank as text, as the popup reads it).
	static JsonObject Summary(JsonObject p)
	{
		JsonNode u = p["user"];
		return new JsonObject
		{
			["normal_id"] = (string)u["normal_id"], ["user_id"] = (int)u["user_id"], ["name"] = (string)u["name"],
			["lv"] = ((int)u["lv"]).ToString(), ["last_login_date"] = (string)u["last_login_date"] ?? (string)u["create_date"],
		};
	}

	// Logs the player in on this device (the device leaves any other account) with a new session.
	static JsonObject LogIn(JsonObject p, string deviceId, int? os)
	{
		foreach (JsonObject other in Players.Values.Where(x => x != p && (string)x["user"]["device_id"] == deviceId).ToList())
		{
			other["user"]["device_id"] = "";
			Save(other);
		}
		JsonNode u = p["user"];
		u["device_id"] = deviceId;
		if (os != null) u["os_type"] = os;
		u["session_id"] = Guid.NewGuid().ToString("N");
		u["last_login_date"] = Now();
		Save(p);
		return UserData(p);
	}

	static JsonObject NewPlayer(string deviceId)
	{
		int id = Players.Count == 0 ? 1 : Players.Keys.Max() + 1;
		JsonObject p = StartState(id, deviceId);
		Players[id] = p;
		return p;
	}

	// A new player's state (data.json new_player): characters, memories, one team, items.
	static JsonObject StartState(int id, string deviceId)
	{
		JsonObject t = Data["new_player"].AsObject();
		JsonObject user = new JsonObject();
		foreach (var kv in t)
		{
			if (kv.Value is JsonValue) user[kv.Key] = kv.Value.DeepClone();
		}
		user["user_id"] = id;
		user["normal_id"] = Guid.NewGuid().ToString("N");
		user["device_id"] = deviceId;
		user["create_date"] = Now();
		user["ap_update_date"] = Now();
		JsonArray charas = new JsonArray(), memories = new JsonArray(), members = new JsonArray();
		JsonArray owned = t["charas"].AsArray(), ownedMem = t["memories"].AsArray();
		for (int i = 0; i < ownedMem.Count; i++)
		{
			memories.Add(new JsonObject { ["user_memory_id"] = i + 1, ["master_memory_id"] = (int)ownedMem[i], ["lv"] = 1, ["exp"] = 0, ["create_date"] = Now(), ["lock"] = 0 });
		}
		for (int i = 0; i < 13; i++)
		{
			if (i < owned.Count)
			{
				// The first six start on court, the seventh as libero, the rest on the bench.
				charas.Add(new JsonObject { ["user_chara_id"] = i + 1, ["master_chara_id"] = (int)owned[i], ["lv"] = 1, ["exp"] = 0, ["team_class"] = i < 6 ? 1 : i == 6 ? 2 : 3, ["memories"] = i < ownedMem.Count ? new JsonArray(i + 1) : new JsonArray() });
			}
			members.Add(i < owned.Count ? i + 1 : 0);
		}
		bool cleared = Environment.GetEnvironmentVariable("GAME_SERVER_TUTORIAL_CLEARED") == "1";
		JsonObject p = new JsonObject
		{
			["user"] = user,
			["tutorial"] = NewTutorial(cleared),
			["main_team"] = (int)t["main_team"],
			["charas"] = charas,
			// Three teams (the team screen's pages), each starting with the same members.
			["teams"] = new JsonArray(Enumerable.Range(1, 3).Select(n => (JsonNode)new JsonObject { ["team_no"] = n, ["team_name"] = "チーム" + n, ["leader_chara_id"] = 1, ["members"] = members.DeepClone() }).ToArray()),
			["memories"] = memories,
			["items"] = t["items"].DeepClone(),
			["gasha_history"] = new JsonArray(),
		};
		return p;
	}

	// AP recovers one point every ap_recover_time seconds up to ap_max; league tickets refill to
	// ticket_max at the daily reset (ticket_recover_time o'clock, as the header counts down to it);
	// the state is brought up to now.
	public static JsonObject Recover(JsonObject p)
	{
		JsonNode u = p["user"];
		DateTime reset = DateTime.Today.AddHours((int)u["ticket_recover_time"]);
		if (reset > DateTime.Now) reset = reset.AddDays(-1);
		if (DateTime.Parse((string)u["ticket_update_date"] ?? (string)u["create_date"]) < reset) u["ticket_now"] = Math.Max((int)u["ticket_now"], (int)u["ticket_max"]);
		u["ticket_update_date"] = Now();
		int per = (int)u["ap_recover_time"], now = (int)u["ap_now"], max = (int)u["ap_max"];
		DateTime since = DateTime.Parse((string)u["ap_update_date"]);
		int elapsed = (int)(DateTime.Now - since).TotalSeconds, next = 0;
		if (now < max)
		{
			int gain = Math.Min(max - now, elapsed / per);
			u["ap_now"] = now + gain;
			u["ap_update_date"] = since.AddSeconds(gain * per).ToString("yyyy-MM-dd HH:mm:ss");
			next = (int)u["ap_now"] < max ? per - elapsed % per : 0;
		}
		else u["ap_update_date"] = Now();
		return new JsonObject
		{
			["ap_now"] = (int)u["ap_now"], ["ap_max"] = max, ["ticket_now"] = (int)u["ticket_now"], ["next_recover_sec"] = next,
			["ap_recover_time"] = per, ["ticket_recover_time"] = (int)u["ticket_recover_time"],
		};
	}

	public static JsonObject UserData(JsonObject p)
	{
		Recover(p);
		JsonObject u = p["user"].DeepClone().AsObject();
		u.Remove("device_id");
		u.Remove("change_code");
		JsonObject deck = DeckList(p);
		JsonObject team = deck["team_list"].AsArray().First(t => (int)t["team_no"] == (int)p["main_team"]).AsObject();
		int leader = (int)team["leader_chara_id"];
		JsonArray leaderMem = p["charas"].AsArray().First(c => (int)c["user_chara_id"] == leader)["memories"].AsArray();
		u["leader_character_id"] = leader;
		u["leader_memory_id"] = leaderMem.Count > 0 ? (int)leaderMem[0] : 0;
		u["total_param"] = (int)team["total_power"];
		u["memory_now"] = p["memories"].AsArray().Count;
		u["game_ending_state"] = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVICE_STATE") ?? "0");
		// The important announcement (state 3, ON_IMPORTANT_ANNOUNCE) shows the service message.
		bool important = (int)u["game_ending_state"] == 3;
		u["important_announce_title"] = important ? "重要なお知らせ" : "";
		u["important_announce_message"] = important ? Environment.GetEnvironmentVariable("GAME_SERVICE_MESSAGE") ?? "重要なお知らせがあります。" : "";
		u["tutorial_result"] = new JsonObject { ["error_info"] = new JsonObject { ["error_type"] = 0, ["message"] = "" }, ["data"] = p["tutorial"].DeepClone() };
		u["memory_list_result"] = MemoryList(p);
		u["deck_list_result"] = deck;
		u["item_list_result"] = ItemList(p);
		u["gasha_history_result"] = p["gasha_history"].DeepClone();
		return u;
	}

	static JsonObject Master(string list, string key, int id)
	{
		return Data[list].AsArray().First(x => (int)x[key] == id).AsObject();
	}

	static readonly string[] Stats = { "pow", "spd", "tec", "brn", "stm", "jmp" };

	// One owned memory: its master entry, its level and the status that level gives.
	static JsonObject Memory(JsonNode m)
	{
		JsonObject o = Master("memories", "master_memory_id", (int)m["master_memory_id"]).DeepClone().AsObject();
		int lv = (int)m["lv"];
		foreach (string s in Stats)
		{
			o["add_" + s] = (lv - 1) * ((int)o["init_" + s] / 5);
			o["memory_" + s] = (int)o["init_" + s] + (int)o["add_" + s];
		}
		o["user_memory_id"] = (int)m["user_memory_id"];
		o["lv"] = lv;
		o["exp"] = (int)m["exp"];
		o["next_exp"] = lv * 100;
		o["create_date"] = (string)m["create_date"];
		o["reserve_n1"] = (int)m["lock"];
		LimitBroken(m, o);
		return o;
	}

	public static JsonObject MemoryList(JsonObject p)
	{
		JsonObject o = Data["memory_masters"].DeepClone().AsObject();
		o["memory_list"] = new JsonArray(p["memories"].AsArray().Select(m => (JsonNode)Memory(m)).ToArray());
		return o;
	}

	public static JsonObject ItemList(JsonObject p)
	{
		return new JsonObject
		{
			["item_list"] = new JsonArray(p["items"].AsObject().Select(kv => (JsonNode)new JsonObject { ["item_master_id"] = int.Parse(kv.Key), ["value"] = (int)kv.Value }).ToArray()),
			["item_master_data"] = Data["items"].DeepClone(),
		};
	}

	// Characters with their status (own status grows 2 a level, plus their memories'), teams with
	// the sums of their members.
	public static JsonObject DeckList(JsonObject p)
	{
		JsonArray charas = new JsonArray();
		foreach (JsonNode c in p["charas"].AsArray())
		{
			JsonObject o = Master("charas", "master_chara_id", (int)c["master_chara_id"]).DeepClone().AsObject();
			int lv = (int)c["lv"];
			JsonObject[] mems = c["memories"].AsArray().Select(id => Memory(p["memories"].AsArray().First(m => (int)m["user_memory_id"] == (int)id))).ToArray();
			foreach (string s in Stats)
			{
				o[s] = (int)o["default_" + s] + (lv - 1) * 2;
				o["memory_add_" + s] = mems.Sum(m => (int)m["memory_" + s]);
			}
			o["user_chara_id"] = (int)c["user_chara_id"];
			o["team_class"] = (int)c["team_class"];
			o["lv"] = lv;
			o["exp"] = (int)c["exp"];
			o["next_exp"] = lv * 100;
			o["need_items"] = SetNeedItems((int)c["master_chara_id"]);
			o["max_set_number"] = (int?)c["set_number"] ?? (int)o["max_set_number"];
			o["bonds_list"] = BondsList(p, (int)c["user_chara_id"]); // Training.cs
			o["memory_list"] = new JsonArray(mems.Select(m => (JsonNode)new JsonObject { ["user_memory_id"] = (int)m["user_memory_id"] }).ToArray());
			o["dress_memory_id"] = (int?)c["dress_memory_id"] ?? (mems.Length > 0 ? (int)mems[0]["user_memory_id"] : 0);
			charas.Add(o);
		}
		JsonArray teams = new JsonArray();
		foreach (JsonNode t in p["teams"].AsArray())
		{
			JsonObject team = new JsonObject { ["team_no"] = (int)t["team_no"], ["team_name"] = (string)t["team_name"], ["leader_chara_id"] = (int)t["leader_chara_id"] };
			JsonNode[] inTeam = t["members"].AsArray().Select(id => charas.FirstOrDefault(c => (int)c["user_chara_id"] == (int)id)).Where(c => c != null).ToArray();
			int total = 0;
			foreach (string s in Stats)
			{
				int sum = inTeam.Sum(c => (int)c[s] + (int)c["memory_add_" + s]);
				team["team_" + s] = sum;
				total += sum;
			}
			team["total_power"] = total;
			team["team_member_list"] = new JsonArray(t["members"].AsArray().Select(id => (JsonNode)new JsonObject { ["user_chara_id"] = (int)id }).ToArray());
			teams.Add(team);
		}
		return new JsonObject
		{
			["main_team"] = (int)p["main_team"],
			["max_chara_parameter"] = new JsonObject { ["pow"] = 999 },
			["high_school"] = Data["schools"].DeepClone(),
			["deck_bonus_list"] = new JsonArray(),
			["deck_bonus_special_up"] = new JsonArray(),
			["chara_list"] = charas,
			["team_list"] = teams,
		};
	}
}
