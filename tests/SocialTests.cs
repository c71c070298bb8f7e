// Two players of one server stand-in (friends, profile): each player has a data
// folder of its own (its own device ID), the server's data is shared; the players run one after another.
using System.IO;
using Xunit;

public class SocialTests
{
	// A new player (tutorial cleared) reaches Home.
	const string Home = GameRun.ToHome;
	const string Friend = "tap HomeMgr/FriendIcon HomeMgr.tapBtn\nwait 200\n";
	const string Search = "UI Root/objFriend/List/FriendSearch/Window";
	const string Input = "UI Root/PopUpUserInput(Clone)/Window";

	/// <summary>
	/// Runs one player's script from Home with that player's own data folder under the run
	/// directory. Using the same player name again reuses the folder, and so the same account.
	/// </summary>
	static string As(GameRun run, string player, string commands)
	{
		return run.Run(Home + commands, "GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_DATA_PATH", Path.Combine(run.Dir, player));
	}

	/// <summary>
	/// Reads a stored player record by user ID from the server's shared data.
	/// </summary>
	string Stored(GameRun run, int userId) => File.ReadAllText(Path.Combine(run.ServerData, "player_" + userId + ".json"));

	[Fact]
	public void FriendsSearchRequestApproveGreetRelease()
	{
		var run = new GameRun();
		// Player a only opens the friend screen, so it is created first and gets user ID 1 before
		// b appears.
		As(run, "a", Friend);
		// Player b first searches an ID that belongs to no player, then searches a's ID 000000001
		// and applies to it. A tree dump follows each step.
		string b = As(run, "b", Friend + "tap FriendMgr/FriendSearchBtn FriendMgr.tapBtn\nwait 30\n"
			+ $"type {Search}/InputID/Input 000000099\ntap {Search}/SearchBtn FriendSearch.searchStart\nwait 30\ntree\n"
			+ $"type {Search}/InputID/Input 000000001\ntap {Search}/SearchBtn FriendSearch.searchStart\nwait 30\ntree\n"
			+ $"tap {Search}/SearchResult/Hit/ApplyBtn FriendSearch.friendApply\nwait 30\ntree");
		Assert.Contains("NoHit", b);
		Assert.Contains("IDLabel \"[FFF100]ID[-]\u3000000000001\"", b);
		Assert.Contains("ResultLabel \"プレイヤーさんにフレンド申請しました。\"", b);
		// The request is kept on a's record (user 1) and carries b's user ID 2.
		Assert.Contains("\"friend_requests\":[{\"user_id\":2", Stored(run, 1));

		const string F = "UI Root/objFriend/List";
		// Player a first dumps the menu's friend button to check the pending-request badge. It
		// then approves b, greets all friends, greets b alone, and releases b.
		string a = As(run, "a", "tree UI Root/Header/Object/MenuWindow/Window/FriendBtn\n" + Friend + "tap FriendMgr/FriendApprovalBtn FriendMgr.tapBtn\nwait 60\ntree\n"
			+ $"tap {F}/FriendApproval/List/Scroll View/Grid/FriendIcon(Clone)/Decision/AppBtn\nwait 30\n"
			+ $"tap {F}/FriendApproval/ConfWindow/Window/ApprovalOkBtn FriendApproval.tapBtn\nwait 30\ntree\n"
			+ $"tap {F}/FriendApproval/ConfWindow/ResultWindow/ApprovalResultCloseBtn FriendApproval.tapBtn\nkey Escape\nwait 30\n"
			+ "tap FriendMgr/FriendListBtn FriendMgr.tapBtn\nwait 60\ntap FriendMgr/AllGreeting FriendMgr.tapFriendIcon\nwait 30\n"
			+ $"tap {F}/FriendList/Scroll View/Grid/1/List/GreetingBtn\nwait 30\ntree\n"
			+ $"tap {F}/FriendList/Scroll View/Grid/1/List/ReleaseBtn\nwait 30\ntap {F}/FriendList/Window/ConfWindow/OKBtn FriendList.friendReleaseWeb\nwait 30\ntree");
		// The badge shows 1 for b's single pending request.
		Assert.Contains("FriendBtn\n  CountBalloon\n    CountLabel \"1\"", a);
		Assert.Contains("CountLabel \"[FEF905]承認待ち[-] 1/30\"", a);
		Assert.Contains("ExplanatoryLabelApp \"プレイヤーさんとフレンドになりました。\"", a);
		Assert.Contains("FriendValueLabel \"[FEF905]フレンド[-] 1/30\"", a);
		// Greeting all friends shakes hands with the one friend, so the single greeting that
		// follows must be refused for today.
		Assert.Contains("Text \"1人のフレン\\nドと握手しま\\nした。\"", a);
		Assert.Contains("ExplanatoryLabel \"今日はもう握手しました。\"", a);
		Assert.Contains("ExplanatoryLabel \"プレイヤーさんとのフレンドを解除しました。\"", a);
		Assert.Contains("FriendValueLabel \"[FEF905]フレンド[-] 0/30\"", a);
		// Releasing must empty the friend list on both records, not only on the record of the
		// player who released.
		Assert.Contains("\"friends\":[]", Stored(run, 1));
		Assert.Contains("\"friends\":[]", Stored(run, 2));
		Assert.DoesNotContain("Exception", a + b);
	}

	[Fact]
	public void ProfileNameMessageAndAnotherPlayersProfile()
	{
		var run = new GameRun();
		// Player a types x and then an empty value, so OK is tapped with an empty name, and then
		// closes the error popup. It then sets a name and a message.
		string a = As(run, "a", "tap UI Root/Header/Object/MenuWindow/Window/ProfileBtn Header.tapMenuBtn\nwait 200\n"
			+ $"tap ProfileMgr/leftBtn\nwait 20\ntype {Input}/Input x\ntype {Input}/Input\ntap {Input}/OKButton\nwait 30\ntree\ntap UI Root/PopUpWindow(Clone)/Window/OKBtn\nwait 20\n"
			+ $"tap ProfileMgr/leftBtn\nwait 20\ntype {Input}/Input エース\ntap {Input}/OKButton\nwait 30\n"
			+ $"tap ProfileMgr/rightBtn\nwait 20\ntype {Input}/Input よろしくね\ntap {Input}/OKButton\nwait 30\ntree");
		// The empty name must be rejected with a prompt to enter one.
		Assert.Contains("ExplanatoryLabel \"名前を入力してください。\"", a);
		Assert.Contains("NameLabel \"エース\"", a);
		Assert.Contains("MessageLabel \"よろしくね\"", a);
		Assert.Contains("\"name\":\"エース\"", Stored(run, 1));
		Assert.Contains("\"free_word\":\"よろしくね\"", Stored(run, 1));

		// Player b finds a by ID and opens a's profile with a long tap on the icon; the profile
		// must be fetched through the server's profile/search.
		string b = As(run, "b", Friend + "tap FriendMgr/FriendSearchBtn FriendMgr.tapBtn\nwait 30\n"
			+ $"type {Search}/InputID/Input 000000001\ntap {Search}/SearchBtn FriendSearch.searchStart\nwait 30\n"
			+ $"tap {Search}/SearchResult/Hit/FriendIcon UIButtonLongTap.LongTap\nwait 200\ntree");
		Assert.Contains("profile/search 200", run.ServerLog);
		Assert.Contains("ValueLabel \"000000001\"", b);
		// The other player's profile must show the name and message a saved in the first run.
		Assert.Contains("NameLabel \"エース\"", b);
		Assert.Contains("MessageLabel \"よろしくね\"", b);
		Assert.Contains("SkillTitleLabel \"技1\"", b);
		Assert.DoesNotContain("Exception", a + b);
	}
}
