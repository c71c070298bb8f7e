// Stand-in for the game's server: the player's collection lists (memory/list, deck/list, item/list),
// built from the player's stored state with the same shapes as the login's *_list_result.
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddCollection()
	{
		Api["memory/list"] = req => MemoryList(req.Player);
		Api["deck/list"] = req => DeckList(req.Player);
		Api["item/list"] = req => ItemList(req.Player);
	}
}
