// Stand-in for the game's server: the tutorial state calls (tutorial/usertutorial/*), the name
// entry (profile/nameedit) and the first club choice (guild/firstcreate), kept in the player's state.
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddTutorial()
	{
		// Each answers the player's tutorial state as "data", after applying the posted change.
		Tut("index", (p, req) => { });
		Tut("setstatus", (p, req) => p["tutorial"]["tutorial_status"] = req.Int("status").ToString());
		Tut("selectschool", (p, req) => p["tutorial"]["school_type"] = req.Int("school_type").ToString());
		Tut("setpass", (p, req) => p["tutorial"]["pass_" + req.Int("type")] = "1");
		Tut("clear", (p, req) => p["tutorial"]["tutorial_clear_date"] = Now());
		Api["profile/nameedit"] = req =>
		{
			JsonObject p = req.Player;
			string name = req.Field("name").Trim();
			// A rejected name answers check_info with the reason; null means accepted.
			string check = name.Length == 0 ? "名前を入力してください。" : name.Length > 8 ? "名前は8文字以内で入力してください。" : null;
			if (check == null)
			{
				p["user"]["name"] = name;
				Save(p);
			}
			return new JsonObject { ["check_info"] = check, ["name"] = (string)p["user"]["name"] };
		};
		Api["guild/firstcreate"] = req =>
		{
			JsonObject p = req.Player;
			p["user"]["first_school_id"] = req.Int("school_id");
			Save(p);
			return new JsonObject();
		};
	}

	static void Tut(string name, System.Action<JsonObject, Req> change)
	{
		Api["tutorial/usertutorial/" + name] = req =>
		{
			JsonObject p = req.Player;
			change(p, req);
			Save(p);
			return new JsonObject { ["data"] = p["tutorial"].DeepClone() };
		};
	}
}
