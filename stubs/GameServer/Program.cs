// Stand-in for the game's server: a small HTTP program on 127.0.0.1 answering the web API paths
// (webServer/api/public/index.php/...), the static files beside them (www/: tutorial JSON, rule
// text, streaming files) and the asset bundles, built from its own small data set (data.json) and
// each player's state (one JSON file per player in the data folder).
// Settings: --port N / GAME_SERVER_PORT, --data DIR / GAME_SERVER_DATA,
// GAME_SERVER_TUTORIAL_CLEARED=1 (new players start with the tutorial cleared),
// GAME_SERVICE_STATE (prelogin game_ending_state), GAME_SERVICE_MESSAGE (prelogin last_message; the
// login's important announcement with state 3),
// GAME_SERVER_APP_VERSION (the current app version; an older app is sent to the store),
// GAME_SERVER_FILE_VERSION (the asset lists' FileVersion; above an install's stored one, login downloads).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

// An answer with error_info.error_type > 0 (SurfDef.ErrorType: 1 SYSTEM_ERROR, 4 SYSTEM_VALIDATION,
// 5 SYSTEM_SESSION, 6 SYSTEM_MAINTENANCE ...).
class ApiError : Exception
{
	public int Type;
	public ApiError(int type, string message) : base(message) { Type = type; }
}

// One API call: the posted fields and the player they belong to.
class Req
{
	public Dictionary<string, string> Form = new Dictionary<string, string>();
	public string Field(string name)
	{
		string v;
		if (!Form.TryGetValue(name, out v)) throw new ApiError(4, "パラメータ " + name + " がありません。");
		return v;
	}
	public int Int(string name)
	{
		int v;
		if (!int.TryParse(Field(name), out v)) throw new ApiError(4, "パラメータ " + name + " が不正です。");
		return v;
	}
	// The player whose session_id was posted; an unknown or missing session is a session error.
	public JsonObject Player
	{
		get
		{
			string sid;
			Form.TryGetValue("session_id", out sid);
			JsonObject p = string.IsNullOrEmpty(sid) ? null : Server.Players.Values.FirstOrDefault(x => (string)x["user"]["session_id"] == sid);
			if (p == null) throw new ApiError(5, "セッションが切れました。タイトルに戻ります。");
			return p;
		}
	}
}

static partial class Server
{
	public static int Port;
	public static string DataDir;
	public static JsonObject Data;
	public static Dictionary<int, JsonObject> Players = new Dictionary<int, JsonObject>();
	static string Root = AppContext.BaseDirectory;
	static readonly JsonSerializerOptions JsonOpt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// API path (after index.php/) → handler returning the reply without error_info.
	public static Dictionary<string, Func<Req, JsonObject>> Api = new Dictionary<string, Func<Req, JsonObject>>();

	static void Main(string[] args)
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5123";
		DataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = args[++i];
			else if (args[i] == "--data") DataDir = args[++i];
		}
		Port = int.Parse(port);
		DataDir = Path.GetFullPath(DataDir ?? Path.Combine(Root, "players"));
		Directory.CreateDirectory(DataDir);
		Data = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "data.json"))).AsObject();
		foreach (string f in Directory.GetFiles(DataDir, "player_*.json"))
		{
			JsonObject p = JsonNode.Parse(File.ReadAllText(f)).AsObject();
			Players[(int)p["user"]["user_id"]] = p;
		}
		// Each area's file adds its paths in a static method named Add<Area>.
		foreach (var m in typeof(Server).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
			if (m.Name.StartsWith("Add") && m.GetParameters().Length == 0) m.Invoke(null, null);

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + Port + "/");
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			System.Threading.Tasks.Task.Run(() => Serve(ctx));
		}
	}

	static readonly object Lock = new object();

	static void Serve(HttpListenerContext ctx)
	{
		string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
		byte[] body;
		int status = 200;
		string type = "application/json; charset=utf-8";
		try
		{
			const string api = "webServer/api/public/index.php/";
			if (path.StartsWith(api))
			{
				body = Encoding.UTF8.GetBytes(CallApi(path.Substring(api.Length), ReadForm(ctx.Request)));
			}
			else if (path.StartsWith("assetBundlesEncrypt/") || path.StartsWith("assetBundles/"))
			{
				body = Bundle(path);
				type = "application/octet-stream";
			}
			else if (Files.ContainsKey(path))
			{
				body = Encoding.UTF8.GetBytes(Reply(Files[path](), 0, ""));
			}
			else
			{
				string file = Path.GetFullPath(Path.Combine(Root, "www", SchoolFile(path)));
				if (file.StartsWith(Path.Combine(Root, "www")) && File.Exists(file))
				{
					body = File.ReadAllBytes(file);
					type = file.EndsWith(".json") ? type : "text/plain; charset=utf-8";
				}
				else
				{
					status = 404;
					body = Encoding.UTF8.GetBytes("not found");
					type = "text/plain";
				}
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e);
			body = Encoding.UTF8.GetBytes(Reply(new JsonObject(), 2, "サーバーエラー"));
		}
		Console.WriteLine(ctx.Request.HttpMethod + " /" + path + " " + status);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}

	static string CallApi(string name, Req req)
	{
		Func<Req, JsonObject> h;
		if (!Api.TryGetValue(name, out h)) return Reply(new JsonObject(), 1, "未対応のAPIです: " + name);
		lock (Lock)
		{
			try { return Reply(h(req), 0, ""); }
			catch (ApiError e) { return Reply(new JsonObject(), e.Type, e.Message); }
		}
	}

	static string Reply(JsonObject o, int errorType, string message)
	{
		o["error_info"] = new JsonObject { ["error_type"] = errorType, ["message"] = message };
		return o.ToJsonString(JsonOpt);
	}

	// Form posts as url-encoded or multipart/form-data bodies; a GET has none.
	static Req ReadForm(HttpListenerRequest r)
	{
		Req req = new Req();
		if (!r.HasEntityBody) return req;
		byte[] raw;
		using (MemoryStream ms = new MemoryStream()) { r.InputStream.CopyTo(ms); raw = ms.ToArray(); }
		string text = Encoding.UTF8.GetString(raw);
		string ct = r.ContentType ?? "";
		int b = ct.IndexOf("boundary=");
		if (b >= 0)
		{
			string boundary = "--" + ct.Substring(b + 9).Trim('"');
			foreach (string part in text.Split(boundary))
			{
				int n = part.IndexOf("name=\""), end = part.IndexOf("\r\n\r\n");
				if (n < 0 || end < 0) continue;
				string key = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
				string val = part.Substring(end + 4);
				req.Form[key] = val.EndsWith("\r\n") ? val.Substring(0, val.Length - 2) : val;
			}
		}
		else
		{
			foreach (string kv in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = kv.IndexOf('=');
				string k = eq < 0 ? kv : kv.Substring(0, eq), v = eq < 0 ? "" : kv.Substring(eq + 1);
				req.Form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
			}
		}
		return req;
	}

	public static void Save(JsonObject p)
	{
		File.WriteAllText(Path.Combine(DataDir, "player_" + (int)p["user"]["user_id"] + ".json"), p.ToJsonString(JsonOpt));
	}

	public static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
	public static JsonNode Clone(JsonNode n) { return n == null ? null : n.DeepClone(); }

	// Asset bundles (placeholder format: a JSON object {"<asset name>": "<base64 bytes>"}).
	// <folder>/<platform>/<platform> is the manifest bundle, holding "AssetBundleManifest": a JSON
	// object {"<bundle>": {"hash": "<32 hex>", "dependencies": [..]}} of the bundles listed in
	// script_file_cache_list.json and script_file_cache_tutorial_list.json. Every other name is a
	// bundle holding no assets; under assetBundlesEncrypt/ it is wrapped the way the game expects:
	// a bundle holding one TextAsset named like the bundle, whose bytes are the inner bundle
	// encrypted with the define_list key and IV (Rijndael, 256-bit block, CBC, zero padding).
	static byte[] Bundle(string path)
	{
		string[] parts = path.Split('/', 3);
		string platform = parts.Length > 1 ? parts[1] : "", name = parts.Length > 2 ? parts[2] : "";
		JsonObject bundle = new JsonObject();
		if (name == platform)
		{
			JsonObject manifest = new JsonObject();
			foreach (string list in new[] { "script_file_cache_list.json", "script_file_cache_tutorial_list.json" })
			{
				string f = Path.Combine(Root, "www", "streamingAssets", list);
				if (!File.Exists(f)) continue;
				foreach (JsonNode a in JsonNode.Parse(File.ReadAllText(f))["Assets"].AsArray())
				{
					string ab = (string)a["ABName"];
					manifest[ab] = new JsonObject { ["hash"] = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(ab))).ToLowerInvariant(), ["dependencies"] = new JsonArray() };
				}
			}
			bundle["AssetBundleManifest"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(manifest.ToJsonString()));
			return Encoding.UTF8.GetBytes(bundle.ToJsonString(JsonOpt));
		}
		byte[] inner = Encoding.UTF8.GetBytes("{}");
		if (parts[0] == "assetBundles") return inner;
		JsonNode surf = Data["login"]["define_list"]["surf_def"];
		System.Security.Cryptography.RijndaelManaged rm = new System.Security.Cryptography.RijndaelManaged();
		rm.Padding = System.Security.Cryptography.PaddingMode.Zeros;
		rm.Mode = System.Security.Cryptography.CipherMode.CBC;
		rm.KeySize = 256;
		rm.BlockSize = 256;
		byte[] enc;
		using (System.Security.Cryptography.ICryptoTransform tr = rm.CreateEncryptor(Encoding.UTF8.GetBytes((string)surf["encrypt_key_ab"]), Encoding.UTF8.GetBytes((string)surf["encrypt_iv_ab"])))
			enc = tr.TransformFinalBlock(inner, 0, inner.Length);
		bundle[name] = Convert.ToBase64String(enc);
		return Encoding.UTF8.GetBytes(bundle.ToJsonString(JsonOpt));
	}
}
