// The convention: from Home's convention button, matches against the stand-in's teams add their points,
// the ranking and rewards show, an interrupted match is restarted and retired, tickets come back for stones.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class ConventionTests
{
	const string Top = GameRun.ToHome + "tap HomeMgr/ConventionBtn HomeMgr.tapBtn\nwait 300\n";
	const string List = "ConventionMgr/battleCharaList";
	const string ToOpponent = "tap ConventionMgr/BattleBtn ConventionMgr.tapBtn\nwait 60\n"
		+ "tap " + List + "/Scroll View/Grid/CharaDetail(Clone)/BattleConfirmBtn\nwait 30\n"
		+ "tap " + List + "/Window/ConfirmWindow/YesBtn BattleCharaList.tapBtn\nwait 60\n";
	const string StartMatch = "tap UI Root/BattlePreparation(Clone)/TeamSelect/FrontPanel/BattleStartBtn BattlePreparation.battleStart\n";
	const string Match = ToOpponent + "tap UI Root/BattlePreparation(Clone)/FriendSelect/ScrollView/BattleFriendIcon2\nwait 60\n" + StartMatch;

	// The convention open all week, whatever the day.
	static string Run(GameRun run, string commands) { return run.Run(Top + commands, "GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_CONVENTION_DAYS", "7"); }
	static JsonObject Champion(GameRun run) { return JsonNode.Parse(run.ServerPlayer())["champion"].AsObject(); }

	// A match (the top strongest opponent, a helper, the game's rally) adds its points to the top and
	// the ranking, its result screen shows them; the reward list shows. A match left by quitting the
	// game is offered for restart: it goes on without a ticket and is retired (a loss). With no ticket
	// left the recovery window opens and 3 stones bring one back.
	[Fact]
	public void MatchesAddPointsRestartRetireAndRecoverTickets()
	{
		var run = new GameRun();
		string o = Run(run, "tree ConventionMgr/conventionTop\n" + Match + "wait 700\ntap BattleMgr/AutoBtn BattleMgr.tapBtn\nwait 2300\n"
			+ "tap ResultWindow(Clone)/BattleEnd/BattleEnd/Window/Next\nwait 60\ntap ResultWindow(Clone)/ActionResult/Next\nwait 120\n"
			+ "tap ResultWindow(Clone)/TeamActionResult/BtnNext\nwait 60\ntree ResultWindow(Clone)/ConventionResult\n"
			+ "tap ResultWindow(Clone)/ConventionResult/TopObject/BtnLeague\nwait 60\ntap ResultWindow(Clone)/SearchResult/Window/HitCloseBtn\nwait 300\n"
			+ "tree ConventionMgr/conventionTop\ntap ConventionMgr/RankingBtn ConventionMgr.tapBtn\nwait 60\ntree ConventionMgr/rankingWindow\n"
			+ "key Escape\nwait 30\ntap ConventionMgr/RewardBtn ConventionMgr.tapBtn\nwait 60\ntree ConventionMgr/rewardList");
		Assert.Contains("joinPointHaveCount \"2/2\"", o);
		Assert.Contains("enemyTotalPowerLabel \"総合力2828\"", o);
		Assert.Contains("joinPointHaveCount \"1/2\"", o);
		Assert.Contains("nameLabel \"飛翔コイン x 30\"", o);
		Assert.Contains("champion/battleresult 200", run.ServerLog);
		Assert.DoesNotContain("Exception", o);
		JsonObject c = Champion(run);
		int points = (int)c["matches"][0];
		Assert.True(points > 0);
		Assert.Contains($"getAfterPtLabel \"{points:N0}\"", o);
		Assert.Contains($"conventionPointLabel \"{points:N0}\"", o);
		Assert.Contains("conventionNameLabel \"プレイヤー\"", o);

		Run(run, Match + "wait 400");
		Assert.Contains("champion/battlestart 200", run.ServerLog);
		o = Run(run, "tap ConventionMgr/BattleBtn ConventionMgr.tapBtn\nwait 60\ntree ConventionMgr/retryContextLabel\n"
			+ "tap ConventionMgr/retryPanel/RetryOKBtn ConventionMgr.tapBtn\nwait 60\n" + StartMatch + "wait 400\n"
			+ "tap BattleMgr/MenuBtn BattleMgr.tapBtn\nwait 10\ntap BattleMgr/battleMenu/Window/PoseWindow/RetireBtn BattleMenu.tapBtn\nwait 20\n"
			+ "tap BattleMgr/battleMenu/Window/RetireWindow/RetireOKBtn\nwait 300\ntree ConventionMgr/conventionTop\n"
			+ ToOpponent + "tree ConventionMgr/pointPlusPopup\ntap ConventionMgr/pointPlusPopup/PointPlusOKBtn ConventionPointPlusWindow.tapBtn\nwait 60\n"
			+ "tree ConventionMgr/conventionTop/joinPointHaveCount");
		Assert.Contains("retryContextLabel \"中断した試合データが存在します。再開しますか？\\n※参加権を消費しません\"", o);
		Assert.Contains("champion/battleresult/retire 200", run.ServerLog);
		Assert.Contains("joinPointHaveCount \"0/2\"", o);
		Assert.Contains("contextLabel \"飛翔コインを3消費して\\n参加権を1回復します\\n0→1\"", o);
		Assert.Contains("champion/data/ticketrecovery 200", run.ServerLog);
		Assert.Contains("joinPointHaveCount \"1/2\"", o);
		Assert.DoesNotContain("Exception", o);
		c = Champion(run);
		Assert.Equal(2, (int)c["battle_seq"]);
		Assert.Equal(2, (int)c["win"] + (int)c["lose"]);
		Assert.Null(c["battle"]);
		Assert.Equal(1, (int)c["ticket_now"]);
		Assert.Equal(47, (int)JsonNode.Parse(run.ServerPlayer())["user"]["stone_free"]);
	}

	// A week that ended with matches played is settled on the next visit: its rank's reward goes to the
	// present box, Home's button opens its result while the convention is closed, and the new week starts
	// afresh. Without stones the recovery window's OK sends nothing (the game shows its "not enough"
	// panel) and the tickets stay.
	[Fact]
	public void EndedWeekIsRewardedAndShownAndNoStonesRecoverNothing()
	{
		var run = new GameRun();
		run.Run(GameRun.ToHome, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		JsonObject p = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7);
		p["champion"]["start"] = monday.ToString("yyyy-MM-dd HH:mm:ss");
		p["champion"]["matches"] = new JsonArray(300, 200);
		p["champion"]["ticket_now"] = 0;
		p["champion"]["ticket_date"] = DateTime.Now.AddHours(5).ToString("yyyy-MM-dd HH:mm:ss");
		p["user"]["stone_free"] = 0;
		File.WriteAllText(file, p.ToJsonString());

		string o = run.Run(GameRun.ToHome + "tree HomeMgr/homeConventionBtn/openTimeLabel\ntap HomeMgr/ConventionBtn HomeMgr.tapBtn\nwait 60\ntree UI Root/ConventionHomeResultWindow(Clone)",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_CONVENTION_DAYS", "0");
		Assert.Contains("openTimeLabel \"開催まであと", o);
		Assert.Contains("conventionTitleLabel \"チャンピオンズグランプリ（" + monday.ToString("M/d") + "～）\"\n  rankLabel \"2位\"\n  pointLabel \"500Pt\"", o);

		o = Run(run, "tap ConventionMgr/DetailJoinPointPlusBtn ConventionMgr.tapBtn\nwait 30\n"
			+ "tap ConventionMgr/pointPlusPopup/PointPlusOKBtn ConventionPointPlusWindow.tapBtn\nwait 60\ntree ConventionMgr/pointPlusPopup\ntree ConventionMgr/conventionTop");
		Assert.Contains("nowCoinLabel \"0\"", o);
		Assert.Contains("coinNotEnoughTweenScale", o);
		Assert.Contains("joinPointHaveCount \"0/2\"", o);
		Assert.Contains("conventionPointLabel \"0\"", o);
		Assert.DoesNotContain("ticketrecovery", run.ServerLog);
		JsonObject after = JsonNode.Parse(run.ServerPlayer()).AsObject();
		Assert.Equal(0, (int)after["champion"]["ticket_now"]);
		Assert.Contains(after["presents"].AsArray(), x => (string)x["explanatory"] == "チャンピオンズグランプリ（" + monday.ToString("M/d") + "～）2位の報酬です");
	}
}
