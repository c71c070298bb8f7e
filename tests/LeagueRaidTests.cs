// League, convention, friendly match and raid, run from Home as a new player (tutorial cleared).
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class LeagueRaidTests
{
	const string Home = GameRun.ToHome;
	const string League = "tap UI Root/Footer/Object/LeagueBtn Footer.tapBtn\nwait 300\n";

	// The league lists the opponents of the class and the ranking; a match against the first
	// (a helper and the main team chosen, the rally played, the between-sets screen left) spends a
	// ticket and its result adds the league points shown; a season that ended with matches played is
	// settled on the next visit: the result window shows the rank and reward, the reward is in the
	// present box, the class goes up and the season is in the history; with no ticket left the
	// ticket recovery window opens instead of a match.
	[Fact]
	public void LeagueMatchAddsPointsAndAnEndedSeasonIsSettled()
	{
		const string L = "UI Root/CharaListObject/BattleCharaList", P = "UI Root/BattlePreparation(Clone)", R = "ResultWindow(Clone)";
		const string Match = $"tap {L}/Scroll View/Grid/CharaDetail(Clone)/BattleConfirmBtn\nwait 30\ntap {L}/Window/ConfirmWindow/YesBtn BattleCharaList.tapBtn\nwait 60\n";
		var run = new GameRun();
		string first = run.Run(Home + League + "tap UI Root/TopObject/BtnLeague LeagueMgr.tapBtn\nwait 60\ntree\n" + Match
			+ $"tap {P}/FriendSelect/ScrollView/BattleFriendIcon2\nwait 60\ntap {P}/TeamSelect/FrontPanel/BattleStartBtn BattlePreparation.battleStart\nwait 700\ntap BattleMgr/AutoBtn BattleMgr.tapBtn\nwait 800\n"
			+ "tap UI Root/_SubTutorialPlayer/TutorialSerif(Clone)\nwait 10\ntap UI Root/_SubTutorialPlayer/TutorialSerif(Clone)\nwait 10\n"
			+ $"tap UI Root/BattleObjectNGUI/SetTimePanel/SetTimeEndBtn BattleMgr.tapBtn\nwait 1500\ntap {R}/BattleEnd/BattleEnd/Window/Next\nwait 60\n"
			+ $"tap {R}/ActionResult/Next\nwait 60\ntap {R}/TeamActionResult/BtnNext\nwait 60\ntree {R}/LeagueActionResult\n"
			+ $"tap {R}/LeagueActionResult/TopObject/BtnLeague\nwait 30\ntap {R}/SearchResult/Window/HitCloseBtn\nwait 300\ntree UI Root/Header/Object/LeagueObj", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("NameLabel \"北の主将\"", first);
		Assert.Contains("PtLabel \"120\"", first);
		Assert.Contains("leagueNameLabel \"週間リーグ\"", first);
		Assert.Contains("league/battleresult 200", run.ServerLog);
		Assert.Contains("OldPt \"0\"", first);
		Assert.Contains("TicketNumLabel \"4/5\"", first);
		Assert.DoesNotContain("Exception", first);

		// The stand-in's state: the match's points and ticket, then last week's season with 130
		// points (first of class 1) and no ticket left.
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		JsonObject p = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		int point = (int)p["league"]["point"];
		Assert.Contains($"TotalPt \"{point}\"", first);
		Assert.Contains($"NewPt \"{point}\"", first);
		Assert.Equal(1, (int)p["league"]["win"] + (int)p["league"]["lose"]);
		Assert.Equal(4, (int)p["user"]["ticket_now"]);
		p["user"]["ticket_now"] = 0;
		DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7);
		p["league"]["season"] = monday.ToString("yyyy-MM-dd HH:mm:ss");
		p["league"]["joined"] = true;
		p["league"]["point"] = 130;
		File.WriteAllText(file, p.ToJsonString());

		string second = run.Run(Home + League + "tree\ntap UI Root/LeagueTopRankingResult(Clone)/NextBtn LeagueRankingChange.tapBtn\nwait 30\ntree\n"
			+ "tap UI Root/PopUpExplantoryWindow(Clone)/Window/PopUpExplantoryCloseBtn\nwait 60\ntree\n"
			+ "tap UI Root/Footer/Object/HomeBtn Footer.tapBtn\nwait 300\n" + League + "tap UI Root/TopObject/BtnLeague LeagueMgr.tapBtn\nwait 60\n" + Match
			+ "tree UI Root/Header/Object/RecoverWindow", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("league/getreward 200", run.ServerLog);
		Assert.DoesNotContain("league/battlestart", run.ServerLog);
		Assert.Contains("NameLabel \"リーグチケット\"", second);
		Assert.Contains("explanatoryLabel \"リーグ参加権は日が変わると", second);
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
	// A club member's Home shows the club's raid opponent; in Raid a deck set by hand (for each
	// position a memory and its character) attacks with the power the gauges give (raid/start): the
	// HP goes down by it; a second attack with an automatic deck beats it and
	// its points and rewards show (raid/getreward) before the next level appears; with too little AP
	// the recovery window opens instead; the result list shows the beaten opponent.
	[Fact]
	public void RaidAttacksWithADeckByHandAndAnAutoDeckBeatTheBossAndShowRewards()
	{
		const string W = "RaidMgr/m_BattleWindow", C = W + "/RaidGetCompensation(Clone)", Close = "/m_RewardWindowPanel/AchievementWindow(Clone)/Window/ProgressComplete/Window/NextTrainingBtn\nwait 60\n";
		string gauges = string.Concat(System.Linq.Enumerable.Repeat("key Mouse0\nwait 10\n", 5)) + "wait 50\n";
		string start = $"tap {W}/m_StartButton RaidBattleWindow.tapStartButton\nwait 60\n" + gauges, M = W + "/m_MemorySelect";
		string byHand = string.Concat(System.Linq.Enumerable.Repeat($"tap {M}/m_MemoryGrid/MemoryIcon(Clone)0\nwait 20\ntap {M}/m_MemorySetConfWindow/OKbutton\nwait 20\n"
			+ $"tap {M}/m_CharaSelect/m_OkButton\nwait 20\n", 5));
		var run = new GameRun();
		string o = run.Run(Home + "tap UI Root/Footer/Object/GuildBtn Footer.tapBtn\nwait 200\n"
			+ "tap UI Root/GuildFirstSelectPopUp(Clone)/m_Grid/GuildSchoolSelectBtn(Clone)#2 GuildSchoolSelectBtn.pushBtn\nwait 20\ntap UI Root/PopUpWindow(Clone)/m_BtnOK\nwait 60\n"
			+ "tap UI Root/Footer/Object/HomeBtn Footer.tapBtn\nwait 300\ntree HomeMgr/RaidBtn\ntap HomeMgr/RaidBtn HomeMgr.tapBtn\nwait 300\n"
			+ $"tap {W}/m_FadeTween/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 20\n" + byHand + $"tree {W}/m_Frames4\n"
			+ start + $"tree {W}/m_BossHpLabel\ntree {W}/m_StartButtonApLabel\n"
			+ $"tap {W}/AutoSetBtn RaidBattleWindow.tapAutoSetButton\nwait 10\ntap {W}/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 20\n" + start + $"tree {C}\n"
			+ $"tap {C}{Close}tap {C}{Close}tap {C}/m_TouchButton\nwait 60\ntree {C}\ntap {C}{Close}tap {C}/m_TouchButton\nwait 60\n"
			+ $"tree {W}/m_BossNameLabel\ntree {W}/m_BossHpLabel\n" + $"tap {W}/m_StartButton RaidBattleWindow.tapStartButton\nwait 30\ntree UI Root/Header/Object/RecoverWindow/NoAPWindow\n"
			+ "tap UI Root/Header/Object/RecoverWindow/NoAPWindow/btnCancel\nwait 30\ntap RaidMgr/RewardBtn RaidMgr.tapRewardButton\nwait 60\ntree UI Root/RaidGameResultList(Clone)",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_GUILD_LIMITTER", "1");
		Assert.Contains("RaidLvLabel \"LV1\"", o);
		Assert.Contains("m_BossHpLabel \"854/2,000\"", o);
		Assert.Contains("m_StatusNameLabel \"サーブ\"", o);
		Assert.Contains("m_StartButtonApLabel \"AP 15/30\"", o);
		Assert.Contains("m_GetPointLabel \"2286\"", o);
		Assert.Contains("ExplanatoryLabel \"飛翔コイン×30\"", o);
		Assert.Contains("ExplanatoryLabel \"おにぎり×1\"", o);
		Assert.Contains("m_BossNameLabel \"東の砦\"", o);
		Assert.Contains("m_BossHpLabel \"1,600/1,600\"", o);
		Assert.Contains("NameLabel \"おにぎり\"", o);
		Assert.Contains("m_NameLabel \"南の壁 Lv1\"", o);
		Assert.Contains("m_StatusLabel \"Lv1まで攻略済み!!\"", o);
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(run.ServerLog, "raid/start 200").Count);
		Assert.DoesNotContain("Exception", o);
		JsonObject p = JsonNode.Parse(run.ServerPlayer()).AsObject();
		Assert.Equal(2286, (int)p["raid"]["total_pt"]);
		Assert.Equal(0, (int)p["user"]["ap_now"]);
		Assert.Contains(p["presents"].AsArray(), x => (string)x["explanatory"] == "累計激闘Pt1000達成の報酬です");
		JsonNode raid = JsonNode.Parse(File.ReadAllText(Path.Combine(run.ServerData, "guilds.json")))["list"][0]["raid"];
		Assert.Equal(2286, (int)raid["history"][0]["damage"]["1"]);
		Assert.Equal(2, (int)raid["boss"]["lv"]);
	}
}
