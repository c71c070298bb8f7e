// Two players of one server stand-in (cork board, clubs): each player has a data folder
// of its own (its own device ID), the server's data is shared; the players run one after another.
using System.IO;
using Xunit;

public class BoardGuildTests
{
	// A new player (tutorial cleared) reaches Home.
	const string Home = GameRun.ToHome;
	/// <summary>
	/// Each step is a script fragment ending in a newline, so fragments can be joined into one
	/// script in any order.
	/// </summary>
	const string Board = "tap HomeMgr/MemoryBoard HomeMgr.tapBtn\nwait 200\n";
	const string Like = "tap MemoryBoardMgr/likeButton MemoryBoardMgr.tapLikeButton\nwait 20\n";
	const string LikeOk = "tap UI Root/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 20\n";
	const string Guild = "tap UI Root/Footer/Object/GuildBtn Footer.tapBtn\nwait 200\n";
	const string Members = "GuildMgr/m_GuildMemberListWindow";

	/// <summary>
	/// Runs one player's script after the Home preamble, with the tutorial-cleared setting and a
	/// data folder named after the player inside the run's directory. Extra settings are appended
	/// after these, so they must also come as name and value pairs. Calling it again with the same
	/// player name reuses that folder, so that player comes back as the same account.
	/// </summary>
	static string As(GameRun run, string player, string commands, params string[] settings)
	{
		string[] env = new string[] { "GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_DATA_PATH", Path.Combine(run.Dir, player) };
		return run.Run(Home + commands, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(env, settings)));
	}

	/// <summary>
	/// Reads a file of the server's shared data, which holds every player's record and the clubs,
	/// so assertions can check what a request saved and not only what the screen showed.
	/// </summary>
	string Stored(GameRun run, string file) => File.ReadAllText(Path.Combine(run.ServerData, file));

	[Fact]
	public void CorkBoardEditRenameLikeRankingHistoryReward()
	{
		// Player a runs first, so the assertions below expect a's record in player_1.json and
		// expect b to appear as user 2 in searches and requests.
		var run = new GameRun();
		const string B = "UI Root/MemoryBoard(Clone)";
		// Player a opens the board, places memory #7 in the editor, saves, and renames the board.
		// The name is typed with a space but must come back stored and shown without it.
		string a = As(run, "a", Board + "tap MemoryBoardMgr/editButton MemoryBoardMgr.ToEditorMode\nwait 60\n"
			+ "drag UI Root/MemoryBoardEditor(Clone)/memoryGrid/ElementMemory(Clone)#7 0 0.3\nwait 5\n"
			+ "tap UI Root/MemoryBoardEditor(Clone)/SaveBtn MemoryBoardEditor.SaveBoardElementsBtn\nwait 200\n"
			+ $"tap {B}/boardNameEditButton MemoryBoard.TapNameEditButton\ntype {B}/boardNameInput MemoryBoard.ChangeNameEdit 夏の 思い出\n"
			+ $"submit {B}/boardNameInput MemoryBoard.SubmitNameEdit\nwait 30\ntree");
		Assert.Contains("board/list/edit 200", run.ServerLog);
		// (An element on the board is not for editing there: its collider is off and it takes no tap.)
		Assert.Matches("elementParent\\n      ElementMemory\\(Clone\\)\\n", a);
		// Label text is expected with its line breaks written as \n escapes, so the message must
		// wrap at exactly these points.
		Assert.Contains("Text \"ボード名を変\\n更しました。\"", a);
		Assert.Contains("\"name\":\"夏の思い出\"", Stored(run, "player_1.json"));
		// The placed element is stored with element_type 4 and memory ID 7 in both ID fields,
		// matching the #7 element dragged above.
		Assert.Contains("\"element_type\":4,\"master_memory_id\":7,\"user_memory_id\":7", Stored(run, "player_1.json"));

		const string S = "UI Root/objFriend/List/FriendSearch/Window";
		// Player b finds a by ID 000000001, opens a's profile with a long tap and then a's board,
		// and likes four times. Each message box is closed except the one after the last like.
		string b = As(run, "b", "tap HomeMgr/FriendIcon HomeMgr.tapBtn\nwait 200\ntap FriendMgr/FriendSearchBtn FriendMgr.tapBtn\nwait 30\n"
			+ $"type {S}/InputID/Input 000000001\ntap {S}/SearchBtn FriendSearch.searchStart\nwait 30\n"
			+ $"tap {S}/SearchResult/Hit/FriendIcon UIButtonLongTap.LongTap\nwait 200\ntap ProfileMgr/MemoryBoardBtn ProfileMgr.tapMemoryBoradBtn\nwait 200\n"
			+ Like + "tree\n" + LikeOk + Like + LikeOk + Like + LikeOk + Like + "tree");
		Assert.Contains("Label \"夏の思い出\"", b);
		Assert.Contains("Text \"プレイヤーさ\\nんのボードに\\nいいね！しま\\nした。\"", b);
		// The first tree is taken after one like, and the like amount must read 2 by then.
		Assert.Contains("likeAmount \"2\"", b);
		// The fourth like goes past the limit of three a day, so this refusal must show and the
		// board's like label must stay at 3.
		Assert.Contains("Text \"今日のいいね\\n！は3回まで\\nです。\\nまた明日いい\\nね！してくだ\\nさい。\"", b);
		Assert.Contains("likeLabel \"3\"", b);

		// Player a comes back with the same data folder, so it is the account whose board got the
		// three likes. It opens the ranking, claims the reward, and then reads the like history.
		a = As(run, "a", Board + "tap MemoryBoardMgr/status/rankingButton MemoryBoardMgr.tapRankingButton\nwait 30\n"
			+ "tap MemoryBoardMgr/rankingWindow/rewardButton MemoryBoardMgr.tapRewadButton\nwait 30\nkey Escape\nwait 10\nkey Escape\nwait 30\n"
			+ "tap MemoryBoardMgr/status/historyButton MemoryBoardMgr.tapLikeHistoryButton\nwait 30\ntree");
		Assert.Contains("rankLabel \"1位\"", a);
		// The weekly ranking lists a's board first with three likes. Neither player is renamed in
		// this test, so the name label shows the same name for both.
		Assert.Matches("weeklyTopRankingGrid\\n      BoardLikeRankingItem\\(Clone\\)\\n        rankLabel \"1位\"\\n        nameLabel \"プレイヤー\"\\n        playerRankLabel \"夏の思い出\"\\n        likeCountLabel \"3\"", a);
		// The like history must show b's three likes as a single item.
		Assert.Matches("BoardLikeHistoryItem\\(Clone\\)\\n        nameLabel \"プレイヤー\"\\n        playerRankLabel \"1\"\\n        likeCountLabel \"3\"", a);
		// The reward claimed from the ranking must be listed as 30 of the coin item.
		Assert.Contains("nameLabel \"飛翔コイン x 30\"", a);
		Assert.DoesNotContain("Exception", a + b);
	}

	[Fact]
	public void GuildFirstClubCreateSearchJoinApproveSubLeaderCommentMissionDonate()
	{
		var run = new GameRun();
		// Player a picks the second school button, which puts it into an existing club. It then
		// leaves that club and founds a new one with automatic approval turned off.
		// GAME_SERVER_GUILD_LIMITTER is passed only for this run.
		string a = As(run, "a", Guild + "tap UI Root/GuildFirstSelectPopUp(Clone)/m_Grid/GuildSchoolSelectBtn(Clone)#2 GuildSchoolSelectBtn.pushBtn\nwait 20\n"
			+ "tap UI Root/PopUpWindow(Clone)/m_BtnOK\nwait 60\ntree\n"
			+ "tap GuildMgr/m_GuildTop/m_GuildMenuBtn GuildTop.tapGuildMenuBtn\nwait 20\ntap UI Root/GuildMenuPopUp(Clone)/GuildOutBtn GuildMenuPopUp.onTapGuildOutBtn\nwait 20\n"
			+ "tap UI Root/PopUpWindow(Clone)#2/m_BtnOK\nwait 60\n"
			+ "tap GuildMgr/m_GuildFirstObj/GuildEstablishmentBtn GuildMgr.tapBtn\nwait 30\n"
			+ "type GuildMgr/m_GuildEstablishmentPanel/m_Input GuildEstablishmentPanel.eventUserInputOnChange 烏野バレー部\n"
			+ "tap GuildMgr/m_GuildEstablishmentPanel/m_ApprovalAutoOffBtn GuildEstablishmentPanel.tapApprovalBtn\n"
			+ "tap GuildMgr/m_GuildEstablishmentPanel/DoneBtn GuildEstablishmentPanel.tapDoneBtn\nwait 20\ntap UI Root/PopUpWindow(Clone)#3/m_BtnOK\nwait 60\ntree",
			"GAME_SERVER_GUILD_LIMITTER", "1");
		// The join prompt names the school in colour markup. The first club belongs to that
		// school, while the club founded afterwards is shown under another school.
		Assert.Contains("m_ExplanatoryLabel \"[FF0000]南高校[-]の部室に入部しますか？\"", a);
		Assert.Contains("m_GuildNameLabel \"ドンピシャマッチ部\"", a);
		Assert.Contains("m_SchoolLabel \"南高校\"", a);
		Assert.Contains("ExplanatoryLabel \"部室を退部しました。\"", a);
		Assert.Contains("m_GuildNameLabel \"烏野バレー部\"", a);
		Assert.Contains("m_SchoolLabel \"北高校\"", a);

		// Player b searches with the approval-off filter and applies to the club it finds. The
		// lazy (.*\n)*? groups let other lines sit between the expected labels of the same icon.
		string b = As(run, "b", Guild + "tap GuildMgr/m_GuildFirstObj/GuildSearchBtn GuildMgr.tapBtn\nwait 30\n"
			+ "tap UI Root/GuildSearchPanel(Clone)/m_ApprovalAutoOffBtn GuildSearchPanel.tapApprovalOffBtn\ntap UI Root/GuildSearchPanel(Clone)/SearchBtn GuildSearchPanel.tapSearchBtn\nwait 30\n"
			+ "tap UI Root/GuildSearchResultWindow(Clone)/m_Grid/GuildIcon(Clone)/m_RequestBtn GuildIcon.tapRequestBtn\nwait 20\ntap UI Root/PopUpWindow(Clone)/m_BtnOK\nwait 30\ntree");
		// Only the leader belongs to the club at this point, so the member label reads 1 of 10.
		Assert.Matches("GuildIcon\\(Clone\\)\\n(.*\\n)*?        m_GuildNameLabel \"烏野バレー部\"\\n(.*\\n)*?        m_SchoolNameLabel \"北高校\"\\n(.*\\n)*?        m_MemberNumLabel \"1/10\"", b);
		Assert.Contains("m_RequestGuildNameLabel \"部室「烏野バレー部」に入部申請中\"", b);
		// The pending request is saved on the club under b's user ID 2.
		Assert.Contains("\"requests\":[2]", Stored(run, "guilds.json"));

		// Back as the leader, a approves b, makes b sub-leader, changes the club message, claims a
		// mission reward through the present box, and donates coin.
		a = As(run, "a", Guild + "tap GuildMgr/m_GuildObj/GuildMemberListBtn GuildMgr.tapBtn\nwait 30\n"
			+ $"tap {Members}/RequestTab GuildMemberListWindow.tapTab\nwait 30\ntap {Members}/m_RequestGrid/GuildMemberIcon(Clone)/2 GuildMemberIcon.tapApprovalBtn\nwait 20\n"
			+ $"tap UI Root/PopUpWindow(Clone)/m_BtnOK\nwait 30\ntap {Members}/MemberTab GuildMemberListWindow.tapTab\nwait 30\n"
			+ $"tap {Members}/m_MemberGrid/GuildMemberIcon(Clone)#2/2 GuildMemberIcon.tapSubLeaderBtn\nwait 20\ntap UI Root/PopUpWindow(Clone)#2/m_BtnOK\nwait 30\n"
			+ $"tap {Members}/m_MessageChangeBtnObj GuildMemberListWindow.tapMessageChange\nwait 20\n"
			+ "type UI Root/PopUpUserInput(Clone)/Window/Input 一緒に頑張ろう\ntap UI Root/PopUpUserInput(Clone)/Window/OKButton\nwait 30\ntree\nkey Escape\nwait 30\n"
			+ "tap GuildMgr/m_GuildObj/GuildMissionBtn GuildMgr.tapBtn\nwait 30\ntap GuildMgr/m_GuildMissionWindow/m_Grid/Mission1/1\nwait 30\nkey Escape\nwait 30\n"
			+ "tap GuildMgr/m_GuildObj/PresentBtn GuildMgr.tapBtn\nwait 60\ntap UI Root/Header/Object/PresentWindow/MultiGetBtn PresentBox.tapBtn\nwait 30\n"
			+ "tap UI Root/Header/Object/PresentWindow/ResultWindow/OKBtn PresentBox.tapBtn\nwait 30\nkey Escape\nwait 30\n"
			+ "tap GuildMgr/m_GuildTop/m_SendExpBtn GuildDonationWindow.openWindow\nwait 20\ntap GuildMgr/m_GuildDonationWindow/CoinBtn GuildDonationWindow.tapCoinBtn\nwait 20\n"
			+ "tap GuildMgr/m_GuildDonationWindow/m_GuildDonationCoinWindow/m_UseOkBtn GuildDonationCoinWindow.tapDoneBtn\nwait 20\n"
			+ "tap GuildMgr/m_GuildDonationWindow/m_GuildDonationCoinWindow/PopUpWindow(Clone)/m_BtnOK\nwait 30\ntree");
		Assert.Contains("ExplanatoryLabel \"入部を承認しました。\"", a);
		Assert.Contains("ExplanatoryLabel \"プレイヤーさんを副部長に任命しました。\"", a);
		// With b approved, the member count reads 2 of 10.
		Assert.Contains("m_MemberCountLabel \"部員数 2/10\"", a);
		Assert.Contains("m_UserMessageLabel \"一緒に頑張ろう\"", a);
		Assert.Contains("ExplanatoryLabel \"ミッション達成報酬が\\nプレゼントボックスへ送られました。\"", a);
		// The coin donation must raise the club's exp to 100 of 1000.
		Assert.Contains("m_ExpValueLabel \"100/1000\"", a);
		string guilds = Stored(run, "guilds.json");
		Assert.Contains("\"name\":\"烏野バレー部\",\"school_id\":1", guilds);
		// The stored club must show the donated exp, a as leader, and b as both sub-leader and
		// member. The request list must be empty once b is approved.
		Assert.Contains("\"exp\":100,\"leader\":1,\"sub_leader\":2,\"members\":[1,2],\"requests\":[]", guilds);
		// The claimed mission is recorded on a's own record, and b's record carries the club ID,
		// so the approval writes to both sides.
		Assert.Contains("\"guild_missions\":[1]", Stored(run, "player_1.json"));
		Assert.Contains("\"guild_id\":2", Stored(run, "player_2.json"));
		Assert.DoesNotContain("Exception", a + b);
	}
}
