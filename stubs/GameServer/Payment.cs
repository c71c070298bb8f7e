// Stand-in for the game's server: buying stones. Shop/chargestone/getpaymentflag (the stop flag:
// setting GAME_PAYMENT_STOP=1; this month's spending), Shop/chargestone/getstoneinfo (stones and
// purchases after a purchase) and the store's verify call Shop/chargestoneandroid, which refuses
// every purchase: no stones are granted without the store. Purchases are read from the player's
// "payments" (History.cs).
using System;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	static bool PaymentStop => Environment.GetEnvironmentVariable("GAME_PAYMENT_STOP") == "1";

	static void AddPayment()
	{
		Api["Shop/chargestone/getpaymentflag"] = req =>
		{
			JsonObject p = req.Player;
			bool stop = PaymentStop;
			return new JsonObject
			{
				["payment_stop_flag"] = stop ? "1" : "0", ["message_title"] = stop ? "購入停止中" : "",
				["message_text"] = stop ? "ただいま飛翔コインの購入を停止しております。" : "", ["nowChargeValue"] = ChargeThisMonth(p),
			};
		};
		Api["Shop/chargestone/getstoneinfo"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject
			{
				["stone_toll"] = (int)p["user"]["stone_toll"], ["stone_free"] = (int)p["user"]["stone_free"],
				["nowChargeValue"] = ChargeThisMonth(p), ["payment_product_history_list"] = PaymentHistoryList(p),
			};
		};
		// The store's purchase check is a billing service, not rebuilt here: it refuses every purchase.
		Api["Shop/chargestoneandroid"] = req => throw new ApiError(4, "購入を確認できませんでした。");
	}

	// Yen spent on stones this month.
	static int ChargeThisMonth(JsonObject p)
	{
		string month = DateTime.Now.ToString("yyyy-MM");
		return PaymentHistoryList(p).Where(x => ((string)x["verify_date"]).StartsWith(month)).Sum(x => (int)x["price"] * (int)x["quantity"]);
	}
}
