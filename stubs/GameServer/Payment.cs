// Stand-in for the game's server: buying stones. Shop/chargestone/getpaymentflag (the stop flag:
// setting GAME_PAYMENT_STOP=1; this month's spending), Shop/chargestone/getstoneinfo (stones and
// purchases after a purchase) and the store's verify call Shop/chargestoneandroid. Stones are
// granted only for a purchase the store signed: ECDSA (P-256, SHA-256) over
// "<product_id>|<purchase_token>", checked with the store's public key that login hands out as
// googlePlayLicensKey; each token counts once. Purchases go to the player's "payments" (History.cs).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

static partial class Server
{
	static void AddPayment()
	{
		Api["Shop/chargestone/getpaymentflag"] = req =>
		{
			JsonObject p = req.Player;
			bool stop = Environment.GetEnvironmentVariable("GAME_PAYMENT_STOP") == "1";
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
		Api["Shop/chargestoneandroid"] = req =>
		{
			JsonObject p = req.Player;
			string product = req.Field("product_id"), token = req.Field("purchase_token");
			JsonNode item = Data["login"]["paymentProductAndroidList"].AsArray().FirstOrDefault(x => (string)x["product_id"] == product);
			using (ECDsa store = ECDsa.Create())
			{
				store.ImportSubjectPublicKeyInfo(Convert.FromBase64String((string)Data["login"]["googlePlayLicensKey"]), out _);
				byte[] sig;
				try { sig = Convert.FromBase64String(req.Field("signature")); } catch (FormatException) { sig = new byte[0]; }
				if (item == null || !store.VerifyData(Encoding.UTF8.GetBytes(product + "|" + token), sig, HashAlgorithmName.SHA256))
					throw new ApiError(4, "購入を確認できませんでした。");
			}
			if (p["payment_tokens"] == null) p["payment_tokens"] = new JsonArray();
			if (p["payment_tokens"].AsArray().Any(x => (string)x == token)) throw new ApiError(4, "この購入は処理済みです。");
			p["payment_tokens"].AsArray().Add(token);
			if (p["payments"] == null) p["payments"] = new JsonArray();
			p["payments"].AsArray().Add(new JsonObject { ["product_id"] = product, ["price"] = (int)item["display_price"], ["quantity"] = 1, ["verify_date"] = Now() });
			p["user"]["stone_toll"] = (int)p["user"]["stone_toll"] + (int)item["real_money"];
			p["user"]["nowChargeValueAndroid"] = ChargeThisMonth(p);
			Save(p);
			return new JsonObject();
		};
	}

	// Yen spent on stones this month.
	static int ChargeThisMonth(JsonObject p)
	{
		string month = DateTime.Now.ToString("yyyy-MM");
		return PaymentHistoryList(p).Where(x => ((string)x["verify_date"]).StartsWith(month)).Sum(x => (int)x["price"] * (int)x["quantity"]);
	}
}
