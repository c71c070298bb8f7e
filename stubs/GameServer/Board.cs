// Stand-in for the game's server: the cork board (board/list/*): each player's one board (its name,
// background and placed elements, kept in the player's state as "board"), the layout save, the
// rename, likes (a daily number per liker, kept by the liked player as "board_likes"), the like
// ranking (weekly and total), the like history and the ranking reward list (data.json "board").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

static partial class Server
{
	const int BoardElementMax = 18, BoardNameMax = 12, BoardTopRank = 10;

	static void AddBoard()
	{
		// friend_id: another player's board, or -1 for the player's own.
		Api["board/list"] = req =>
		{
			JsonObject p = req.Player;
			int id = req.Form.ContainsKey("friend_id") ? req.Int("friend_id") : -1;
			JsonObject o = id < 0 ? p : Other(id);
			if (o == null) throw new ApiError(4, "ユーザーが見つかりませんでした。");
			JsonObject b = Board(o);
			return new JsonObject
			{
				["list"] = new JsonArray(new JsonObject
				{
					["user_board_id"] = (int)b["id"], ["board_item_id"] = (int)b["bg"], ["board_name"] = (string)b["name"], ["user_name"] = (string)o["user"]["name"],
					["weekly_like_rank"] = LikeRank(o, true), ["weekly_like_count"] = Likes(o, true), ["daily_use_like"] = UsedLikes(p),
					["elements"] = b["elements"].DeepClone(),
				}),
			};
		};
		// The layout as MemoryBoardEditor.SaveBoardElements posts it: element_type_<i> 0 (changed),
		// -1 (deleted) or the type of a new element (element_id_<i> then is the memory's or item's id);
		// parent_user_board_element_id_<i> is an element id, -<j> for the new element j, or 0.
		Api["board/list/edit"] = req =>
		{
			JsonObject p = req.Player, b = Board(p);
			if (req.Int("user_board_id") != (int)b["id"]) throw new ApiError(4, "ボードが見つかりません。");
			JsonArray elements = b["elements"].DeepClone().AsArray();
			if (req.Form.ContainsKey("board_item_id"))
			{
				int bg = req.Int("board_item_id");
				if (Owned(p, bg) <= 0) throw new ApiError(4, "背景を持っていません。");
				b["bg"] = bg;
			}
			Dictionary<int, JsonObject> byField = new Dictionary<int, JsonObject>();
			for (int i = 1; req.Form.ContainsKey("element_type_" + i); i++)
			{
				int type = req.Int("element_type_" + i), id = req.Int("element_id_" + i);
				JsonObject e = type > 0 ? null : elements.FirstOrDefault(x => (int)x["user_board_element_id"] == id)?.AsObject();
				if (type < 0)
				{
					if (e != null) elements.Remove(e);
					continue;
				}
				if (e == null && type == 0) continue;	// a new element deleted before it was saved
				if (e == null)
				{
					e = NewElement(p, type, id);
					b["seq"] = (int)b["seq"] + 1;
					e["user_board_element_id"] = 1000000 + (int)b["seq"];
					elements.Add(e);
				}
				e["element_num"] = req.Int("element_num_" + i);
				foreach (string k in new[] { "pos_x", "pos_y", "rot_z", "scl_x", "scl_y" }) e[k] = Float(req, k + "_" + i);
				e["depth"] = req.Int("depth_" + i);
				byField[i] = e;
			}
			foreach (KeyValuePair<int, JsonObject> f in byField)
			{
				int parent = req.Int("parent_user_board_element_id_" + f.Key);
				f.Value["parent_user_board_element_id"] = parent < 0 && byField.ContainsKey(-parent) ? (int)byField[-parent]["user_board_element_id"] : Math.Max(0, parent);
			}
			if (elements.Count(e => (int)e["element_type"] == 2 || (int)e["element_type"] == 4) > BoardElementMax)
				throw new ApiError(4, "ボードに置けるのは" + BoardElementMax + "個までです。");
			b["elements"] = elements;
			Save(p);
			return new JsonObject { ["user_board_id"] = (int)b["id"], ["elements"] = elements.DeepClone() };
		};
		// check_info: why a name is refused, null when it is kept.
		Api["board/list/nameedit"] = req =>
		{
			JsonObject p = req.Player, b = Board(p);
			string name = req.Field("board_name").Trim();
			string check = req.Int("user_board_id") != (int)b["id"] ? "ボードが見つかりません。" : name.Length == 0 ? "ボード名を入力してください。"
				: name.Length > BoardNameMax ? "ボード名は" + BoardNameMax + "文字以内で入力してください。" : null;
			if (check == null)
			{
				b["name"] = name;
				Save(p);
			}
			return new JsonObject { ["check_info"] = check, ["board_name"] = (string)b["name"] };
		};
		// A like uses one of the liker's likes of the day (board_def daily_max_like_count).
		Api["board/list/like"] = req =>
		{
			JsonObject p = req.Player, o = Other(req.Int("target_user_id"));
			int max = DailyLikes, used = UsedLikes(p);
			bool ok = false;
			string msg;
			if (o == null || o == p) msg = "このボードにはいいね！できません。";
			else if (used >= max) msg = "今日のいいね！は" + max + "回までです。\nまた明日いいね！してください。";
			else
			{
				ok = true;
				used++;
				p["board_like_used"] = new JsonObject { ["date"] = Today(), ["count"] = used };
				List(o, "board_likes").Add(new JsonObject { ["user_id"] = Id(p), ["date"] = Now() });
				Save(p);
				Save(o);
				msg = (string)o["user"]["name"] + "さんのボードにいいね！しました。";
			}
			return new JsonObject { ["daily_like_count"] = max, ["use_like_count"] = used, ["success_flag"] = ok, ["message"] = msg };
		};
		Api["board/list/getranking"] = req =>
		{
			JsonObject p = req.Player;
			return new JsonObject
			{
				["total_top_rank"] = BoardTopRank, ["weekly_top_rank"] = BoardTopRank,
				["total_top"] = Ranking(p, false, true), ["total_now"] = Ranking(p, false, false),
				["weekly_top"] = Ranking(p, true, true), ["weekly_now"] = Ranking(p, true, false),
			};
		};
		// Who liked the target's board: one row a player, the newest first.
		Api["board/list/getlikehistory"] = req =>
		{
			JsonObject p = req.Player;
			int id = req.Int("target_user_id");
			JsonObject o = id < 0 ? p : Other(id);
			if (o == null) throw new ApiError(4, "ユーザーが見つかりませんでした。");
			JsonArray list = new JsonArray();
			foreach (var g in List(o, "board_likes").GroupBy(l => (int)l["user_id"]).OrderByDescending(g => g.Max(l => (string)l["date"])))
			{
				JsonObject liker = Other(g.Key);
				if (liker == null) continue;
				JsonObject u = PublicUser(liker);
				list.Add(new JsonObject
				{
					["user_id"] = g.Key, ["user_name"] = (string)u["name"], ["user_rank"] = (int)u["lv"], ["like_count"] = g.Count(),
					["master_chara_id"] = (int)u["chara"]["master_chara_id"], ["greeting_flag"] = Greeted(p, g.Key), ["friend_flag"] = Entry(p, "friends", g.Key) != null,
					["create_date"] = g.Max(l => (string)l["date"]), ["last_login_date"] = (string)u["last_login_date"],
				});
			}
			Save(p);
			return new JsonObject { ["history"] = list };
		};
		// The rewards of the weekly ranking, by rank range.
		Api["board/list/getreward"] = req =>
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode r in Data["board"]["rewards"].AsArray())
			{
				JsonObject e = r.DeepClone().AsObject();
				e["reward_memory_data"] = (int)r["reward_type"] == 2 ? RewardMemory((int)r["reward_item_id"]) : null;
				list.Add(e);
			}
			return new JsonObject { ["reward_list"] = list };
		};
	}

	static int DailyLikes => (int)Data["login"]["define_list"]["board_def"]["daily_max_like_count"];

	// The player's board, made on first use: named after the player, no background, nothing on it.
	static JsonObject Board(JsonObject p)
	{
		if (p["board"] == null)
			p["board"] = new JsonObject { ["id"] = Id(p), ["name"] = (string)p["user"]["name"] + "のボード", ["bg"] = 0, ["seq"] = 0, ["elements"] = new JsonArray() };
		return p["board"].AsObject();
	}

	static int Owned(JsonObject p, int itemId) { return (int?)p["items"][itemId.ToString()] ?? 0; }

	static double Float(Req req, string name)
	{
		double v;
		if (!double.TryParse(req.Field(name), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) throw new ApiError(4, "パラメータ " + name + " が不正です。");
		return v;
	}

	// A new element as MemoryBoard.Parse reads it: a memory card (type 4) of an owned memory, or a
	// pin / sticker / background piece (1..3) of an owned item.
	static JsonObject NewElement(JsonObject p, int type, int id)
	{
		if (type == 4)
		{
			JsonNode m = p["memories"].AsArray().FirstOrDefault(x => (int)x["user_memory_id"] == id);
			if (m == null) throw new ApiError(4, "思い出を持っていません。");
			JsonObject mm = Memory(m);
			return new JsonObject
			{
				["element_type"] = 4, ["master_memory_id"] = (int)mm["master_memory_id"], ["user_memory_id"] = id,
				["direction"] = (int)mm["direction"], ["rarity"] = (int)mm["rarity"], ["addition_lv"] = (int)mm["addition_lv"],
			};
		}
		if (type > 3 || Owned(p, id) <= 0) throw new ApiError(4, "アイテムを持っていません。");
		JsonNode item = Master("items", "id", id);
		return new JsonObject
		{
			["element_type"] = type, ["master_item_id"] = id, ["board_atlas_name"] = (string)item["atlas_name"], ["board_sprite_name"] = (string)item["sprite_name"],
			["board_dock_atlas_name"] = "AtlasItemIcon", ["board_dock_sprite_name"] = "item_" + ((int)item["item_icon_img_id"]).ToString("000"),
		};
	}

	// Likes given today by the player.
	static int UsedLikes(JsonObject p)
	{
		JsonNode u = p["board_like_used"];
		return u != null && (string)u["date"] == Today() ? (int)u["count"] : 0;
	}

	// Likes on the player's board, this week's (from Monday) or all.
	static int Likes(JsonObject p, bool weekly)
	{
		DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
		string from = monday.ToString("yyyy-MM-dd");
		return List(p, "board_likes").Count(l => !weekly || string.CompareOrdinal((string)l["date"], from) >= 0);
	}

	// Boards with likes, most first; players with the same number share a rank.
	static List<(JsonObject p, int likes, int rank)> LikeOrder(bool weekly)
	{
		var list = Players.Values.Select(x => (p: x, likes: Likes(x, weekly))).Where(x => x.likes > 0).OrderByDescending(x => x.likes).ThenBy(x => Id(x.p)).ToList();
		return list.Select(x => (x.p, x.likes, list.Count(y => y.likes > x.likes) + 1)).ToList();
	}

	static int LikeRank(JsonObject p, bool weekly)
	{
		foreach (var x in LikeOrder(weekly)) if (x.p == p) return x.rank;
		return 0;
	}

	// The top of the ranking, or the rows around the player (none while the player has no likes).
	static JsonArray Ranking(JsonObject p, bool weekly, bool top)
	{
		var order = LikeOrder(weekly);
		int me = order.FindIndex(x => x.p == p);
		var rows = top ? order.Take(BoardTopRank) : me < 0 ? order.Take(0) : order.Skip(Math.Max(0, me - 2)).Take(5);
		return new JsonArray(rows.Select(x => (JsonNode)new JsonObject
		{
			["rank"] = x.rank, ["user_id"] = Id(x.p), ["user_name"] = (string)x.p["user"]["name"], ["board_name"] = (string)Board(x.p)["name"],
			["like_count"] = x.likes, ["master_chara_id"] = (int)PublicUser(x.p)["chara"]["master_chara_id"],
		}).ToArray());
	}
}
