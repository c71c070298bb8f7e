// Stand-in for the game's server: the story album (story/list) and a story's script
// (story/list/play), from data.json's story pages and stories. A story is open once the player owns
// its memory.
using System;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddStory()
	{
		Api["story/list"] = req =>
		{
			JsonObject p = req.Player;
			JsonArray pages = new JsonArray();
			foreach (JsonNode page in Data["home_data"]["story_pages"].AsArray())
			{
				JsonArray list = new JsonArray();
				foreach (JsonNode id in page["story_list"].AsArray())
				{
					JsonNode s = Story((int)id);
					list.Add(new JsonObject
					{
						["story_id"] = (int)s["story_id"], ["story_no"] = (int)s["story_no"], ["story_name"] = (string)s["story_name"],
						["actor_content"] = (string)s["actor_content"], ["exist_flag"] = StoryOpen(p, s) ? 1 : 0, ["memory_data"] = null,
					});
				}
				pages.Add(new JsonObject { ["event_id"] = (int)page["event_id"], ["start_date"] = (string)page["start_date"], ["end_date"] = (string)page["end_date"], ["story_list"] = list });
			}
			return new JsonObject { ["story_album_list"] = pages };
		};
		// master_story_id names the story (master_memory_id, when not 0, the memory it is read from).
		Api["story/list/play"] = req =>
		{
			JsonObject p = req.Player;
			JsonNode s = Story(req.Int("master_story_id"));
			int memoryId = req.Int("master_memory_id");
			JsonNode memory = Master("memories", "master_memory_id", memoryId != 0 ? memoryId : (int)s["memory_id"]);
			bool open = StoryOpen(p, s);
			return new JsonObject
			{
				["title"] = (string)s["story_name"], ["sub_title"] = (string)s["actor_content"], ["story_name"] = (string)s["story_name"],
				["memory_name"] = (string)memory["memory_name"], ["event_name"] = (string)s["event_name"],
				["error_message"] = open ? null : "このストーリーはまだ読めません。", ["actions"] = open ? Actions(s) : new JsonArray(),
			};
		};
	}

	static JsonNode Story(int id)
	{
		JsonNode s = Data["home_data"]["stories"].AsArray().FirstOrDefault(x => (int)x["story_id"] == id);
		if (s == null) throw new ApiError(4, "ストーリーが見つかりません。");
		return s;
	}

	// A story's actions, each with its sounds, its objects on screen (none where data.json names none) and its line's
	// typing speed, as the player reads them.
	static JsonArray Actions(JsonNode s)
	{
		JsonArray actions = s["actions"].DeepClone().AsArray();
		foreach (JsonNode a in actions)
		{
			a["sounds"] ??= new JsonArray();
			a["objects"] ??= new JsonObject();
			if (a["serif"] is JsonObject serif) serif["speed"] ??= 15;	// letters a second
		}
		return actions;
	}

	static bool StoryOpen(JsonObject p, JsonNode s)
	{
		return p["memories"].AsArray().Any(m => (int)m["master_memory_id"] == (int)s["memory_id"]);
	}
}
