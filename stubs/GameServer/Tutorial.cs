// Stand-in for the game's server: the tutorial state calls (tutorial/usertutorial/*), the name
// entry (profile/nameedit) and the first club choice (guild/firstcreate), kept in the player's state;
// and the tutorial's static JSON (www/webServer/api/public/tutorial/), where the deck and memory lists
// are built from a new player's state and a school without files of its own uses KARASUNO's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

static partial class Server
{
	const string TutorialDir = "webServer/api/public/tutorial/";
	// TutorialDef.STATUS (CHECK_PRETRAINING = 0 .. CHECK_MEMORYMIX = 8), TutorialDef.SCHOOL_TYPE (KARASUNO = 1 .. JOZENJI = 11).
	const int LastStatus = 8, LastSchool = 11;

	// Static paths answered by a handler instead of a file under www/.
	public static Dictionary<string, Func<JsonObject>> Files = new Dictionary<string, Func<JsonObject>>();

	// The tutorial state as TutorialMgr.SyncStatus reads it: numbers as strings, school_type "0"
	// before the choice, the sub-tutorial read flags pass_00..pass_31 ("0" unread).
	static JsonObject NewTutorial(bool cleared)
	{
		JsonObject t = new JsonObject { ["tutorial_clear_date"] = cleared ? Now() : null, ["school_type"] = "0", ["tutorial_status"] = "0" };
		for (int i = 0; i < 32; i++) t["pass_" + i.ToString("00")] = "0";
		return t;
	}

	static void AddTutorial()
	{
		// Each answers the player's tutorial state as "data", after applying the posted change.
		Tut("index", (p, req) => { });
		Tut("setstatus", (p, req) => p["tutorial"]["tutorial_status"] = InRange(req, "status", 0, LastStatus).ToString());
		Tut("selectschool", (p, req) => p["tutorial"]["school_type"] = InRange(req, "school_type", 1, LastSchool).ToString());
		Tut("setpass", (p, req) => p["tutorial"]["pass_" + InRange(req, "type", 1, 31).ToString("00")] = "1");
		Tut("clear", (p, req) => p["tutorial"]["tutorial_clear_date"] = Now());
		Api["profile/nameedit"] = req =>
		{
			JsonObject p = req.Player;
			string name = req.Field("name").Trim();
			// A rejected name answers check_info with the reason; null means accepted. The limit is
			// the game's own name input's (ProfileDef.POPUP_INPUT_LABEL).
			string check = name.Length == 0 ? "名前を入力してください。" : name.Length > 12 ? "名前は12文字以内で入力してください。" : null;
			if (check == null)
			{
				p["user"]["name"] = name;
				Save(p);
			}
			return new JsonObject { ["check_info"] = check, ["name"] = (string)p["user"]["name"] };
		};
		// The first club: the club of the chosen school the player starts in (Guild.cs).
		Api["guild/firstcreate"] = req => FirstGuild(req.Player, InRange(req, "school_id", 1, LastSchool));
		// The tutorial plays with the team and memories a new player starts with.
		Files[TutorialDir + "decklist.json"] = () => DeckList(StartState(0, ""));
		Files[TutorialDir + "memorylist.json"] = () => MemoryList(StartState(0, ""));
	}

	static void Tut(string name, Action<JsonObject, Req> change)
	{
		Api["tutorial/usertutorial/" + name] = req =>
		{
			JsonObject p = req.Player;
			change(p, req);
			Save(p);
			return new JsonObject { ["data"] = p["tutorial"].DeepClone() };
		};
	}

	static int InRange(Req req, string name, int min, int max)
	{
		int v = req.Int(name);
		if (v < min || v > max) throw new ApiError(4, "パラメータ " + name + " が不正です。");
		return v;
	}

	// traininglist_<SCHOOL>.json, training/training<result>_<SCHOOL>.json: a school without its own file uses KARASUNO's.
	static string SchoolFile(string path)
	{
		if (!path.StartsWith(TutorialDir) || File.Exists(Path.Combine(Root, "www", path))) return path;
		return Regex.Replace(path, "_[A-Z]+\\.json$", "_KARASUNO.json");
	}
}
