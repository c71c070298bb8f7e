// Stand-in for the game's server: the player's stone purchases as the session starts with them
// (title/login payment_product_history_list). Each verified purchase is kept in the player's state
// "payments" as {product_id, price, quantity, verify_date} (quantity 0: a returned one, which the
// game leaves out). The gasha history is the player's "gasha_history" (Gasha.cs adds each draw).
using System.Text.Json.Nodes;

static partial class Server
{
	public static JsonArray PaymentHistoryList(JsonObject p)
	{
		return p?["payments"] is JsonArray a ? a.DeepClone().AsArray() : new JsonArray();
	}
}
