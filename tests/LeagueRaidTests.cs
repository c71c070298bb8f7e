// League, convention, friendly match and raid jobs, run from Home as a new player (tutorial cleared).
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class LeagueRaidTests
{
	const string Home = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n"
		+ "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n";
	const string League = "tap UI Root/Footer/Object/LeagueBtn Footer.tapBtn\nwait 300\n";

	// J31: the league lists the opponents of the class and the ranking; a season that ended with
	// matches played is settled on the next visit: the result window shows the rank and reward, the
	// reward is in the present box, the class goes up and the season is in the history.
	[Fact]
	public void LeagueListsOpponentsAndSettlesAnEndedSeason()
	{
		var run = new GameRun();
		string first = run.Run(Home + League + "tap UI Root/TopObject/BtnLeague LeagueMgr.tapBtn\nwait 60\ntree", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("NameLabel \"北の主将\"", first);
		Assert.Contains("PtLabel \"120\"", first);
		Assert.Contains("leagueNameLabel \"週間リーグ\"", first);
		Assert.DoesNotContain("Exception", first);

		// The stand-in's state: last week's season with 130 points (first of class 1).
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		JsonObject p = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7);
		p["league"]["season"] = monday.ToString("yyyy-MM-dd HH:mm:ss");
		p["league"]["joined"] = true;
		p["league"]["point"] = 130;
		File.WriteAllText(file, p.ToJsonString());

		string second = run.Run(Home + League + "tree\ntap UI Root/LeagueTopRankingResult(Clone)/NextBtn LeagueRankingChange.tapBtn\nwait 30\ntree\n"
			+ "tap UI Root/PopUpExplantoryWindow(Clone)/Window/PopUpExplantoryCloseBtn\nwait 60\ntree", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("league/getreward 200", run.ServerLog);
		Assert.Contains("myRankingLabel \"1位\"", second);
		Assert.Contains("secondRankNameLabel \"北の主将\"", second);
		Assert.Contains("namelabel \"思い出2×1\"", second);
		Assert.Contains("ExplanatoryLabel \"報酬をプレゼントに送りました\"", second);
		JsonObject after = JsonNode.Parse(run.ServerPlayer()).AsObject();
		Assert.Equal(2, (int)after["user"]["league_class"]);
		Assert.Equal(130, (int)after["league"]["history"][0]["league_point"]);
		Assert.Equal(0, (int)after["league"]["point"]);
		Assert.Contains(after["presents"].AsArray(), x => ((string)x["explanatory"]).StartsWith("リーグ（"));
	}
}
