// Run from Home as a new player (tutorial cleared by the server stand-in's setting) runs them:
// the home screen, announcements, the present box and missions.
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class HomeTests
{
	const string ToHome = GameRun.ToHome;
	const string Box = "UI Root/Header/Object/PresentWindow";

	static string Run(GameRun run, string commands)
	{
		string output = run.Run(commands, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	// With an event on, each running event adds its banner and the first Home opens its event pop-up.
	[Fact]
	public void HomeShowsStatusCountsAndBannersAndSwitchesMembers()
	{
		var run = new GameRun();
		string output = run.Run(ToHome + "tree\ntap HomeMgr/RightChangeBtn HomeMgr.tapBtn\nwait 30\ntap UI Root/BannerList/grid/Banner00/bannerButton\nwait 200\ntree",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_EVENTS", "1");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("Banner02\n        bannerSprite", output);
		Assert.Contains("EventOPWindow(Clone)\n    m_TweenScalePanel", output);
		Assert.Contains("MoneyLabel \"50\"", output);
		Assert.Contains("APLabel \"30/30\"", output);
		Assert.Matches("PresentBtn \\[tap\\]\\n    CountBalloon\\n      CountLabel \"3\"", output);
		Assert.Matches("MissionIcon\\n      CountBalloon\\n        CountLabel \"2\"", output);
		Assert.Contains("Banner00", output);
		Assert.Contains("league/joininfo 200", run.ServerLog);
		// The right arrow shows the second member's memory art; the banner changes to its scene (Help).
		Assert.Contains("charamemory_l_00002", run.ServerLog);
		Assert.Contains("\nHelpMgr\n", output);
	}

	[Fact]
	public void AnnouncementOpensItsPageAndCountsTheView()
	{
		var run = new GameRun();
		string output = Run(run, ToHome + "tap UI Root/AnnounceBtn HomeMgr.tapBtn\nwait 30\ntree\ntap UI Root/AnnounceWindow(Clone)/grid/2 AnnounceWindow.tapAnnounce\nwait 30");
		Assert.Contains("explantionText \"サービス開始のお知らせ\"", output);
		Assert.Contains("[WebView] shown https://api.example/announce/2.html", output);
		Assert.Contains("home/announceviewcount 200", run.ServerLog);
		Assert.Contains("\"announce_views\":{\"2\":1}", run.ServerPlayer());
	}

	[Fact]
	public void PresentBoxReceivesOneThenTheRest()
	{
		var run = new GameRun();
		string output = Run(run, ToHome + "tap UI Root/PresentBtn HomeMgr.tapBtn\nwait 60\ntree\n"
			+ "tap " + Box + "/Scroll View/Grid/PresentItem(Clone)/GetBtn\nwait 30\ntree\n"
			+ "tap " + Box + "/ResultWindow/OKBtn PresentBox.tapBtn\nwait 30\ntap " + Box + "/MultiGetBtn PresentBox.tapBtn\nwait 30\ntree\n"
			+ "tap " + Box + "/ResultWindow/OKBtn PresentBox.tapBtn\nwait 60\ntree");
		Assert.Contains("nameLabel \"思い出8×1\"", output);
		Assert.Contains("nameLabel \"飛翔コイン×10\"", output);
		Assert.Contains("ExplanatoryLabel \"プレゼントを受け取りました。\"", output);
		Assert.Contains("ExplanatoryLabel \"2件のプレゼントを受け取りました。\"", output);
		Assert.Contains("ExplanatoryLabel \"アイテムがありません。\"", output);
		Assert.Contains("MoneyLabel \"60\"", output);
		string player = run.ServerPlayer();
		Assert.Contains("\"presents\":[]", player);
		Assert.Contains("\"master_memory_id\":8", player);
	}

	[Fact]
	public void PresentBoxWithFullMemoryBoxOffersTheShop()
	{
		var run = new GameRun();
		Run(run, ToHome);
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"memory_max\":\\d+", "\"memory_max\":7"));
		string output = Run(run, "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n"
			+ "tap UI Root/PresentBtn HomeMgr.tapBtn\nwait 60\ntap " + Box + "/Scroll View/Grid/PresentItem(Clone)/GetBtn\nwait 30\ntree");
		Assert.Contains("メモリーが所持枠をオーバーしています。", output);
		Assert.DoesNotContain("present/receipt", run.ServerLog);
		Assert.Contains("\"reward_id\":8", run.ServerPlayer());
	}

	[Fact]
	public void MissionsSendClearedRewardsToThePresentBox()
	{
		var run = new GameRun();
		string output = Run(run, ToHome + "tap UI Root/UIBtn/MissionIcon HomeMgr.tapBtn\nwait 200\ntree\ntap UI Root/Mission/BundleButton MissionMgr.eventTapButton\nwait 30\ntree");
		Assert.Contains("conditionsLabel \"メモリーを7枚持つ\"", output);
		Assert.Contains("conditionsLabel \"ランク5になる\"", output);
		Assert.Contains("2件のミッション達成報酬が\\nプレゼントボックスへ送られました。", output);
		Assert.Contains("mission/allgetreward 200", run.ServerLog);
		string player = run.ServerPlayer();
		Assert.Contains("\"missions_got\":{\"1_1\"", player);
		Assert.Contains("ミッション「メモリーを7枚持つ」の報酬です", player);
		Assert.DoesNotContain("3_1", player);
	}

	// With AP spent, the header's AP window uses a recovery item (50% of the maximum), then the
	// last stone to fill AP; with no stones the stone entry takes no tap; after the app comes back
	// from the background, header/checkrecover gives back AP by the stand-in's rule (here one AP
	// every 2 s of the wall clock, for a short test); league tickets are full again after the daily reset.
	[Fact]
	public void HeaderRecoversApWithItemsStonesAndTime()
	{
		var run = new GameRun();
		Run(run, ToHome);
		const string Again = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n";
		const string Open = "tap UI Root/Header/Object/APObj/APRecoverBtn Header.tapBtn\nwait 30\n", W = "UI Root/Header/Object/RecoverWindow/";
		const string Ok = "tap UI Root/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 60\n", Ap = "tree UI Root/Header/Object/APObj\n";
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		System.Action<int, int, int, int> edit = (now, max, every, stones) =>
		{
			var p = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(file));
			p["user"]["ap_now"] = now; p["user"]["ap_max"] = max; p["user"]["ap_recover_time"] = every; p["user"]["stone_free"] = stones;
			p["user"]["ap_update_date"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			File.WriteAllText(file, p.ToJsonString());
		};
		edit(5, 30, 300, 1);	// AP spent, one stone left
		string output = Run(run, Again + Open + "tap " + W + "NoAPWindow/apGrid/APItemIcon(Clone)#2/4\nwait 30\ntree " + W + "NoAPWindow/ItemValueWindow(Clone)/recoveryTextLabel\n"
			+ "tap " + W + "NoAPWindow/ItemValueWindow(Clone)/okBtn\nwait 30\n"
			+ Ok + Ap + "tap " + W + "APResultWindow/APResultBtn Header.tapBtn\nwait 30\n" + Open + "tap " + W + "NoAPWindow/apGrid/APItemIcon(Clone)/1\nwait 30\n" + Ok
			+ Ap + "tree UI Root/Header/Object/MoneyObj");
		Assert.Contains("APLabel \"20/30\"", output);
		Assert.Contains("recoveryTextLabel \"[565656FF]AP ： 5 → [C41F00]20\"", output);
		Assert.Contains("APLabel \"30/30\"", output);
		Assert.Contains("MoneyLabel \"0\"", output);
		Assert.Contains("\"4\":1", run.ServerPlayer());
		edit(0, 100, 2, 0);
		// Two league tickets left since yesterday: the daily reset has passed since.
		var q = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(file));
		q["user"]["ticket_now"] = 2;
		q["user"]["ticket_update_date"] = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
		File.WriteAllText(file, q.ToJsonString());
		output = Run(run, Again + Open + "tap " + W + "NoAPWindow/apGrid/APItemIcon(Clone)/1\nwait 30\ntree UI Root/MessageBox(Clone)\n"
			+ "tap " + W + "NoAPWindow/Window/APRecoverCancelBtn Header.tapBtn\nwait 5\n" + Ap + "leave 16\nwait 2\n" + Ap + "tree UI Root/Header/Object/LeagueObj");
		Assert.Contains("TicketNumLabel \"5/5\"", output);
		Assert.Contains("\"ticket_now\":5,", run.ServerPlayer());
		Assert.Contains("tree: no object UI Root/MessageBox(Clone)", output);
		Assert.Contains("header/checkrecover 200", run.ServerLog);
		MatchCollection ap = Regex.Matches(output, "APLabel \"(\\d+)/100\"");
		int before = int.Parse(ap[0].Groups[1].Value), after = int.Parse(ap[1].Groups[1].Value);
		Assert.True(after >= before + 2, before + " -> " + after);
		Assert.Contains("\"ap_now\":" + after + ",", run.ServerPlayer());
	}

	// The story album (header menu) lists the stand-in's stories; the first one plays after the
	// confirm: its lines come one by one through next taps, the log shows the lines read, skip ends it.
	[Fact]
	public void StoryAlbumPlaysAStoryLineByLine()
	{
		var run = new GameRun();
		const string P = "UI Root/StoryPlayer(Clone)/";
		string output = Run(run, ToHome + "tap UI Root/Header/Object/MenuWindow/Window/StoryBtn Header.tapMenuBtn\nwait 200\ntree StoryAlbumMgr\n"
			+ "tap StoryAlbumMgr/grid/StoryAlbumWindow_0/grid/StoryAlbumListItem(Clone)/Base_1\nwait 60\ntap UI Root/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 30\n"
			+ "tree " + P + "textBox\ntap " + P + "nextButton StoryPlayer.tapNext\nwait 90\ntree " + P + "textBox\n"
			+ "tap " + P + "textBox/logButton StoryPlayer.showLogText\nwait 60\ntree " + P + "textLog\ntap " + P + "skipButton StoryPlayer.tapSkip\nwait 60\ntree " + P);
		Assert.Contains("storyTitle \"はじまりの体育館\"", output);
		Assert.Contains("storyTitle \"放課後の約束\"", output);
		Assert.Contains("story/list/play 200", run.ServerLog);
		Assert.Contains("nameLabel \"北 一郎\"\n  textLabel \"ようこそ、プレイヤーさん。\"", output);
		Assert.Contains("nameLabel \"北 二郎\"\n  textLabel \"今日から一緒に練習しよう。\"", output);
		Assert.Contains("textLabel \"北 一郎\\n　「ようこそ、プレイヤーさん。」\\n\\n北 二郎\\n　「今日から一緒に練習しよう。」\\n\\n\"", output);
		Assert.DoesNotContain("まずはサーブからだ", output);
		Assert.Contains("tree: no object " + P, output);
	}

	// The first login of a day (the bonus is on by default; GameRun turns it off for other tests) stamps day 1; taps show
	// today's reward, then the next one, then close the panel; the reward is in the present box; a
	// second login that day shows no bonus. With an event on, the latest announcement follows,
	// then (the announcement closed) each event's banner pops up in turn.
	[Fact]
	public void LoginBonusFirstLoginOfTheDayOnly()
	{
		var run = new GameRun();
		const string Lb = "UI Root/LoginBonusPanel(Clone)", Tap = "tap " + Lb + "/tapPanelButton\nwait 200\n";
		const string Serif = "tap UI Root/_SubTutorialPlayer/TutorialSerif(Clone)\nwait 60\n", Close = "tap UI Root/AnnounceWindow(Clone)/CloseBtn AnnounceWindow.tapBtn\nwait 60\n";
		string output = run.Run(ToHome + "wait 100\n" + Tap + "tree " + Lb + "/popUpPanel\n" + Tap + "tree " + Lb + "/popUpPanel\n" + Tap + "tree " + Lb + "\n"
			+ Serif + Serif + Close + Close + "tree UI Root/PopUpEventBanner(Clone)\ntap UI Root/PopUpEventBanner(Clone)/Window/CancelBtn PopUpEventBanner.closePopUp\nwait 60\n"
			+ "tree UI Root/PopUpEventBanner(Clone)\ntap UI Root/PopUpEventBanner(Clone)/Window/Banner01/bannerButton\nwait 300\ntree TrainingMgr/eventFieldWindow",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_LOGIN_BONUS", "1", "GAME_SERVER_EVENTS", "1");
		Assert.Contains("explanation \"イベント練習開催中！\"", output);
		// Closing the first pop-up shows the second, whose banner opens its event.
		Assert.Contains("explanation \"イベント試合開催中！\"", output);
		Assert.Contains("trainingName \"イベント試合\"", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("TitleLabel \"本日のボーナス\"\n    ItemIcon\n    ItemLabel \"飛翔コイン × 5\"", output);
		Assert.Contains("TitleLabel \"次回のボーナス\"\n    ItemIcon\n    ItemLabel \"おにぎり × 1\"", output);
		Assert.Contains("tree: no object " + Lb, output);
		Assert.Contains("\"explanatory\":\"ログインボーナス 1日目\"", run.ServerPlayer());
		output = run.Run("wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\ntree " + Lb,
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_LOGIN_BONUS", "1");
		Assert.Contains("tree: no object " + Lb, output);
		Assert.Contains("\"count\":1,", run.ServerPlayer());
	}
}
