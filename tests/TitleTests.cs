// Title: service state, registration and login, account choices, device change, title utilities
// and the asset download, each run as a user runs it.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each fact drives a fresh GameRun through a script of wait, tap, type, key and tree commands. It
/// then checks the printed transcript, the server log and the player files in the server's data
/// folder. Several facts call Run more than once on the same GameRun, so later sessions see what
/// earlier ones left behind.
/// </summary>
public class TitleTests
{
	/// <summary>
	/// Script pieces are joined in order: Caution waits and taps the first caution's filter, Start
	/// adds the tap on the title's start button, and Consent accepts the rule popup. A tap line
	/// names an object path and, optionally, the handler it expects.
	/// </summary>
	const string Caution = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 60\n";
	const string Start = Caution + "tap UI Root/TouchToStart TitleMgr.onStart\nwait 100\n";
	const string Consent = "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\n";
	/// <summary>
	/// Setting name passed with the value "1"; every fact that passes it reaches HomeMgr rather
	/// than HomeTutorial after consent.
	/// </summary>
	const string Cleared = "GAME_SERVER_TUTORIAL_CLEARED";

	[Fact]
	public void FirstStartRegistersAndGoesIntoTheTutorialThenLogsInAsTheSamePlayer()
	{
		var run = new GameRun();
		// The tree between Start and Consent captures the rule popup that a first start opens, and
		// the final tree, after consent, is where the tutorial scene must show.
		string first = run.Run(Start + "tree\n" + Consent + "wait 300\ntree");
		Assert.Contains("  RuleConfPopUp(Clone)\n", first);
		// Only the text after the last "> tree" is searched, so the HomeTutorial match must come
		// from the scene reached after consent.
		Assert.Contains("HomeTutorial", first.Substring(first.LastIndexOf("> tree")));
		Assert.Contains("tutorial/header/header.json", run.ServerLog);
		string player = run.ServerPlayer();
		Assert.Contains("\"user_id\":1,", player);
		// The server's player record is user 1 with no tutorial clear date, which is why both
		// sessions land in HomeTutorial.
		Assert.Contains("\"tutorial_clear_date\":null", player);

		// On the second session the title already shows the stored user id and no consent popup
		// opens, so the script leaves out Start's consent step.
		string second = run.Run(Caution + "tree\ntap UI Root/TouchToStart TitleMgr.onStart\nwait 300\ntree");
		Assert.Contains("UserIDLabel \"ID：000000001\"", second);
		Assert.DoesNotContain("RuleConfPopUp", second);
		Assert.Contains("HomeTutorial", second);
		// Exactly one player file shows the second login reused the registered account instead of
		// registering again.
		Assert.Single(Directory.GetFiles(run.ServerData, "player_*.json"));
		Assert.Contains("title/login 200", run.ServerLog);
	}

	[Fact]
	public void ConsentCancelStaysOnTitleAndTheTutorialClearedSettingReachesHome()
	{
		var run = new GameRun();
		// The script cancels the rule popup, starts again and consents; the trailing arguments set
		// Cleared to "1".
		string output = run.Run(Start + "tap UI Root/RuleConfPopUp(Clone)/RuleCancelBtn TitleMgr.tapBtn\nwait 100\ntree\n"
			+ "tap UI Root/TouchToStart TitleMgr.onStart\nwait 100\n" + Consent + "wait 300\ntree", Cleared, "1");
		// back begins at the first tree, taken after the cancel, and the text up to the next tap
		// must still show TitleMgr.
		string back = output.Substring(output.IndexOf("> tree"));
		Assert.Contains("TitleMgr", back.Substring(0, back.IndexOf("> tap")));
		Assert.Contains("HomeMgr", output.Substring(output.LastIndexOf("> tree")));
		Assert.Contains("home/info 200", run.ServerLog);
		Assert.Single(Directory.GetFiles(run.ServerData, "player_*.json"));
	}

	[Fact]
	public void AnOlderAppIsSentToTheStore()
	{
		var run = new GameRun();
		// With the app version setting at "9.0", the message box's OK must open a store link, and
		// no player is registered.
		string output = run.Run(Start + "tree\ntap UI Root/MessageBoxTitle(Clone)/Window/Buttons/Btn_OK", "GAME_SERVER_APP_VERSION", "9.0");
		Assert.Contains("新しいバージ", output);
		Assert.Contains("[OpenURL] market://details?id=", output);
		Assert.Empty(Directory.GetFiles(run.ServerData, "player_*.json"));
	}

	[Fact]
	public void ServiceStatesShowTheLastMessageOrTheImportantAnnouncement()
	{
		// Shared script: tap the cache button, then the start button; which one is inactive
		// depends on the service state.
		const string commands = Caution + "tree\ntap UI Root/ViewItem/Btns/CacheBtn TitleMgr.tapBtn\ntap UI Root/TouchToStart TitleMgr.onStart\nwait 60";
		var refund = new GameRun();
		// State 1 keeps the start button usable, so login succeeds, but deactivates the cache
		// button.
		string output = refund.Run(commands, "GAME_SERVICE_STATE", "1", "GAME_SERVICE_MESSAGE", "終了しました");
		Assert.Contains("LastMessageLabel \"終了しました\"", output);
		Assert.Contains("tap: object is not active: UI Root/ViewItem/Btns/CacheBtn", output);
		Assert.Contains("title/login 200", refund.ServerLog);

		var ended = new GameRun();
		// State 2 deactivates the start button, so no login request reaches the server.
		output = ended.Run(commands, "GAME_SERVICE_STATE", "2", "GAME_SERVICE_MESSAGE", "終了しました");
		Assert.Contains("LastMessageLabel \"終了しました\"", output);
		Assert.Contains("tap: object is not active: UI Root/TouchToStart", output);
		Assert.DoesNotContain("title/login", ended.ServerLog);

		// An important announcement (state 3) opens at login with its title and the service message.
		var announce = new GameRun();
		output = announce.Run(Start + Consent + "wait 300\ntree", "GAME_SERVICE_STATE", "3", "GAME_SERVICE_MESSAGE", "メンテナンスのお知らせです");
		// The expected text includes the tree's indentation, so both labels must be direct
		// children of the announcement object, title first.
		Assert.Contains("ImportantAnnounce(Clone)\n    TitleLabel \"重要なお知らせ\"\n    MessageLabel \"メンテナンスのお知らせです\"", output);
	}

	// Installs A..D on phones aaaa..cccc: each choice of the account popup logs in the account it names.
	[Fact]
	public void AccountChoicesLeadToTheAccountTheyName()
	{
		// One GameRun and one server are shared by every install, so player files accumulate
		// across the Choose calls.
		var run = new GameRun();
		// Each player's phone (the end of its device id), e.g. "1=aaaa 2=bbbb".
		string Choose(string install, string phone, string button)
		{
			// Each install gets its own data folder and each phone its own android id. With a
			// button, that account popup choice is tapped and Home must follow; without one, the
			// session stops shortly after consent.
			string output = run.Run(Start + Consent + "wait 10\n" + (button == null ? "" : "tap UI Root/MessageModal/" + button + "\nwait 300\ntree"),
				"GAME_DATA_PATH", Path.Combine(run.Dir, install), "GAME_ANDROID_ID", phone, Cleared, "1");
			if (button != null) Assert.Contains("HomeMgr", output.Substring(output.LastIndexOf("> tree")));
			// Builds the result from player_1 to player_3, skipping absent files. Each entry is
			// the player number and the last four characters of its device id, so a player with an
			// empty device id prints as "1=".
			return string.Join(" ", Enumerable.Range(1, 3).Where(i => File.Exists(Path.Combine(run.ServerData, "player_" + i + ".json"))).Select(i =>
			{
				string d = Regex.Match(File.ReadAllText(Path.Combine(run.ServerData, "player_" + i + ".json")), "\"device_id\":\"([^\"]*)\"").Groups[1].Value;
				return i + "=" + (d.Length > 4 ? d.Substring(d.Length - 4) : d);
			}));
		}
		// A registers account 1 on phone aaaa; the returned string is not checked.
		Choose("A", "aaaa", null);
		Assert.Equal("1=aaaa 2=bbbb", Choose("B", "bbbb", null));
		// A's account on B's phone: play B's account there (A's next start is account 2, on a phone it does not know).
		Assert.Equal("1=aaaa 2=bbbb", Choose("A", "bbbb", "Btn_SelectDevice"));
		// Changing the device id from phone cccc moves account 2's device to cccc.
		Assert.Equal("1=aaaa 2=cccc", Choose("A", "cccc", "Btn_DeviceIdChange"));
		// A fresh install on phone aaaa (account 1): the old data, then (another install) a new player.
		Assert.Equal("1=aaaa 2=cccc", Choose("C", "aaaa", "Btn_SelectOld"));
		// A later start of install C on aaaa shows account 1, the old data chosen before.
		Assert.Contains("UserIDLabel \"ID：000000001\"", run.Run("wait 30\ntree", "GAME_DATA_PATH", Path.Combine(run.Dir, "C"), "GAME_ANDROID_ID", "aaaa"));
		// Choosing new registers player 3 on aaaa and leaves player 1 with an empty device id.
		Assert.Equal("1= 2=cccc 3=aaaa", Choose("D", "aaaa", "Btn_SelectNew"));
		// B (account 2) on phone aaaa (account 3): keep its own account.
		Assert.Equal("1= 2=aaaa 3=", Choose("B", "aaaa", "Btn_SelectNormal"));
	}

	// One install issues a code from Home's menu; a second install enters it and takes the account over.
	[Fact]
	public void DeviceChangeMovesTheAccountToTheNewInstall()
	{
		var run = new GameRun();
		// First install: reach Home, open the header menu, go to device change and confirm issuing
		// a code; Cleared skips the tutorial.
		string old = run.Run(Start + Consent + "wait 300\ntap UI Root/Header/Object/MenuBtn\nwait 30\n"
			+ "tap UI Root/Header/Object/MenuWindow/Window/ChangeDeviceBtn Header.tapMenuBtn\nwait 200\n"
			+ "tap UI Root/ChangeDeviceObj/CodeBtn ChangeDeviceMgr.tapBtn\nwait 30\n"
			+ "tap UI Root/ChangeDeviceObj/Window/Issue/StartConfirmWindow/IssueConfirmOKBtn ChangeDeviceMgr.tapBtn\nwait 60\ntree", Cleared, "1");
		// The code is read from CodeLabel in the final tree; an empty match fails the length
		// check.
		string code = Regex.Match(old, "CodeLabel \"([A-Z0-9]+)\"").Groups[1].Value;
		Assert.Equal(8, code.Length);

		// input is the text popup both fields open, and window is the change form that opens it.
		const string input = "UI Root/ChangeDeviceObj/NameInput/PopUpUserInput/Window/";
		const string window = "UI Root/ChangeDeviceObj/Window/Change/ChangeWindow/Window/";
		// Steps for one attempt: open the user id field, type the id, confirm, do the same for the
		// code, submit, then dump the tree.
		string Enter(string id, string c) => "tap " + window + "UserIDInputBtn ChangeDeviceMgr.openInputWindow\nwait 20\n"
			+ "type " + input + "Input ChangeDeviceMgr.inputChange " + id + "\ntap " + input + "NameOKBtn ChangeDeviceMgr.tapBtn\nwait 20\n"
			+ "tap " + window + "CodeInputBtn ChangeDeviceMgr.openInputWindow\nwait 20\n"
			+ "type " + input + "Input ChangeDeviceMgr.inputChange " + c + "\ntap " + input + "NameOKBtn ChangeDeviceMgr.tapBtn\nwait 20\n"
			+ "tap " + window + "ChangeOKBtn ChangeDeviceMgr.changeSubmit\nwait 60\ntree\n";
		// The second install, with its own data folder "new", starts from the title's change
		// button. A wrong code must bring up the error popup, which is closed before the issued
		// code is entered.
		string output = run.Run(Caution + "tap UI Root/ViewItem/Btns/ChangeBtn TitleMgr.tapBtn\nwait 100\n"
			+ "tap UI Root/ChangeDeviceObj/CodeBtn ChangeDeviceMgr.tapBtn\nwait 30\n" + Enter("1", "WRONG123")
			+ "tap UI Root/PopUpExplantoryWindow(Clone)/Window/PopUpExplantoryCloseBtn\nwait 30\n" + Enter("1", code)
			+ "tap UI Root/ChangeDeviceObj/Window/ChangeFinalConfWindow/Window/ChangeStatusOKBtn ChangeDeviceMgr.tapBtn\nwait 60\n"
			+ "tap UI Root/PopUpExplantoryWindow(Clone)/Window/PopUpExplantoryCloseBtn\nwait 100\ntree\n"
			+ "tap UI Root/TouchToStart TitleMgr.onStart\nwait 100\n" + Consent + "wait 300\ntree",
			"GAME_DATA_PATH", Path.Combine(run.Dir, "new"), Cleared, "1");
		// The label text holds line breaks as a backslash followed by n, hence the doubled
		// escapes.
		Assert.Contains("ユーザーIDまたは機種変更コードが\\n間違っています", output);
		// The final confirmation shows the account's id, name and rank before its OK is tapped.
		Assert.Contains("000000001\\n\\n[565656]名前\\n[AF8911]プレイヤー\\n\\n[565656]ランク\\n[AF8911]1\"", output);
		Assert.Contains("UserIDLabel \"ID：000000001\"", output);
		Assert.Contains("HomeMgr", output.Substring(output.LastIndexOf("> tree")));
		// A single player file shows the takeover moved account 1 instead of creating a new one.
		Assert.Single(Directory.GetFiles(run.ServerData, "player_*.json"));
	}

	[Fact]
	public void AssetDownloadRunsOnceThenHome()
	{
		var run = new GameRun();
		// First start with server file version "1": confirm the download, wait, close the
		// completion window and reach Home.
		string output = run.Run(Start + Consent + "wait 60\ntap UI Root/DownloadConfirmWindow/Window/PopUpExplantoryCloseBtn\nwait 200\ntree\n"
			+ "tap UI Root/CompleateWindow/Window/PopUpExplantoryCloseBtn\nwait 300\ntree", Cleared, "1", "GAME_SERVER_FILE_VERSION", "1");
		Assert.Contains("PercentLabel \"100%\"", output);
		Assert.Contains("AssetDownloadMgr", output);
		for (int i = 1; i <= 7; i++)
			foreach (string size in new[] { "l", "s" }) Assert.Contains("GET /assetBundlesEncrypt/Android/charamemory_" + size + "_0000" + i + " 200", run.ServerLog);
		Assert.Contains("HomeMgr", output.Substring(output.LastIndexOf("> tree")));

		// The second start (the server on another port) finds every bundle in the cache: only the manifest is fetched.
		output = run.Run(Start + "wait 200\ntree", Cleared, "1", "GAME_SERVER_FILE_VERSION", "1");
		Assert.DoesNotContain("DownloadConfirmWindow", output);
		Assert.Contains("HomeMgr", output);
		// The negative lookahead lets through only requests where "Android/" is followed by
		// "Android ", the manifest; any other bundle request fails the test.
		Assert.DoesNotMatch("GET /assetBundles(Encrypt)?/Android/(?!Android )", run.ServerLog);
	}

	// A registered player copies the ID, clears the cache (the next login downloads again) and quits with the back key.
	[Fact]
	public void TitleUtilitiesCopyClearCacheAndQuit()
	{
		var run = new GameRun();
		// The first session registers and reaches Home, and its output is discarded.
		run.Run(Start + Consent + "wait 300", Cleared, "1");
		// Second session: the inquiry window copies the id, the cache is cleared after confirming,
		// the back key opens the quit popup, and its OK quits.
		string output = run.Run(Caution + "tap UI Root/ViewItem/Btns/InquiryBtn TitleMgr.tapBtn\nwait 30\n"
			+ "tap UI Root/InquiryWindow/Window/CopyID TitleMgr.tapBtn\nwait 30\ntree\n"
			+ "tap UI Root/ViewItem/Btns/CacheBtn TitleMgr.tapBtn\nwait 30\n"
			+ "tap UI Root/CacheClearWindow/Window/CacheClearOKBtn TitleMgr.tapBtn\nwait 30\n"
			+ "key Escape\nwait 30\ntree\ntap UI Root/GameQuitPopUpWindow(Clone)/OKBtn GameQuitPopUpWindow.quit\nwait 30\ntree");
		Assert.Contains("[phone] clipboard: 000000001", output);
		Assert.Contains("CopyCompleteWindow", output);
		// Clearing the cache removes the AssetBundleCache folder from the install's player data.
		Assert.False(Directory.Exists(Path.Combine(run.PlayerData, "AssetBundleCache")));
		Assert.Contains("GameQuitPopUpWindow(Clone)", output);
		Assert.Contains("[Application.Quit]", output);
		// After the quit marker, the script's trailing wait and tree must not appear, so nothing
		// runs once the app has quit.
		Assert.DoesNotContain("> wait 30\n> tree", output.Substring(output.IndexOf("[Application.Quit]")));

		// Because the cache was emptied, the next login asks to download again.
		output = run.Run(Start + "wait 60\ntree", Cleared, "1", "GAME_SERVER_FILE_VERSION", "1");
		Assert.Contains("DownloadConfirmWindow", output);
	}
}
