// Jobs J8, J10, J11, J12 run from Home as a new player (tutorial cleared by the server stand-in's
// setting) runs them: the home screen, announcements, the present box and missions.
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class HomeTests
{
	const string ToHome = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n"
		+ "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n";
	const string Box = "UI Root/Header/Object/PresentWindow";

	static string Run(GameRun run, string commands)
	{
		string output = run.Run(commands, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	[Fact]
	public void HomeShowsStatusCountsAndBannersAndSwitchesMembers()
	{
		var run = new GameRun();
		string output = Run(run, ToHome + "tree\ntap HomeMgr/RightChangeBtn HomeMgr.tapBtn\nwait 30\ntap UI Root/BannerList/grid/Banner00/bannerButton\nwait 200\ntree");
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
}
