// A friendly match: two players of one server stand-in (a data folder each) become friends, then one
// plays a match against the other's team from the Friend scene's list.
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class FriendBattleTests
{
	const string Home = GameRun.ToHome + "tap HomeMgr/FriendIcon HomeMgr.tapBtn\nwait 200\n";
	const string F = "UI Root/objFriend/List";
	const string Search = F + "/FriendSearch/Window";
	const string Prep = "UI Root/BattlePreparation(Clone)";

	static string As(GameRun run, string player, string commands)
	{
		return run.Run(Home + commands, "GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_DATA_PATH", Path.Combine(run.Dir, player));
	}

	// From a friend's icon the match opens its preparation, a helper and the main team are chosen, the
	// friend's main team comes from friend/battlestart, the rally plays its set and friend/battleresult
	// counts the win or loss against that friend; the result screen shows the match.
	[Fact]
	public void FriendlyMatchAgainstAFriendsTeam()
	{
		var run = new GameRun();
		As(run, "a", "");
		As(run, "b", "tap FriendMgr/FriendSearchBtn FriendMgr.tapBtn\nwait 30\n"
			+ $"type {Search}/InputID/Input 000000001\ntap {Search}/SearchBtn FriendSearch.searchStart\nwait 30\n"
			+ $"tap {Search}/SearchResult/Hit/ApplyBtn FriendSearch.friendApply\nwait 30\n");
		string a = As(run, "a", "tap FriendMgr/FriendApprovalBtn FriendMgr.tapBtn\nwait 60\n"
			+ $"tap {F}/FriendApproval/List/Scroll View/Grid/FriendIcon(Clone)/Decision/AppBtn\nwait 30\n"
			+ $"tap {F}/FriendApproval/ConfWindow/Window/ApprovalOkBtn FriendApproval.tapBtn\nwait 30\n"
			+ $"tap {F}/FriendApproval/ConfWindow/ResultWindow/ApprovalResultCloseBtn FriendApproval.tapBtn\nkey Escape\nwait 30\n"
			+ $"tap FriendMgr/FriendListBtn FriendMgr.tapBtn\nwait 60\ntap {F}/FriendList/Scroll View/Grid/1/battleBtn\nwait 60\n"
			+ $"tap {Prep}/FriendSelect/ScrollView/BattleFriendIcon2\nwait 60\ntap {Prep}/TeamSelect/FrontPanel/BattleStartBtn BattlePreparation.battleStart\n"
			+ "wait 700\ntap BattleMgr/AutoBtn BattleMgr.tapBtn\nwait 2300\ntree ResultWindow(Clone)/BattleEnd\ntap ResultWindow(Clone)/BattleEnd/BattleEnd/Window/Next\nwait 60\n"
			+ "tap ResultWindow(Clone)/ActionResult/Next\nwait 120\ntree ResultWindow(Clone)/TeamActionResult");
		Assert.Contains("friend/battlestart 200", run.ServerLog);
		Assert.Contains("friend/battleresult 200", run.ServerLog);
		Assert.Contains("TeamNameLabel \"チーム\"", a);
		Assert.Contains("serveLabel", a);
		Assert.DoesNotContain("Exception", a);
		string stored = File.ReadAllText(Path.Combine(run.ServerData, "player_1.json"));
		Match m = Regex.Match(stored, "\"friend_battles\":\\[\\{\"user_id\":2,\"win\":(\\d),\"lose\":(\\d)\\}\\]");
		Assert.True(m.Success);
		Assert.Equal(1, int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[2].Value));
		Assert.DoesNotContain("\"friend_battle\":", stored);
	}
}
