// Run from Home as a new player (tutorial cleared by the server stand-in's setting) runs
// them through the header menu: options kept over a restart, help and the loading tips, the payment
// and gasha histories, the stone balance and the way back to the title.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Login taps through the caution screen and the title. Consent accepts the rules popup and is
	/// sent only on a player's first run; later runs on the same GameRun leave it out.
	/// </summary>
	const string Login = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n";
	const string Consent = "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\n";
	const string Menu = "tap UI Root/Header/Object/MenuBtn Header.tapBtn\nwait 20\n";
	const string MenuBtn = "tap UI Root/Header/Object/MenuWindow/Window/";
	const string Back = "tap UI Root/Header/Object/SceneTitleObj/Window/BackBtn\n";

	/// <summary>
	/// Every run uses the tutorial-cleared setting and fails the test at once if its output shows
	/// an exception.
	/// </summary>
	static string Run(GameRun run, string commands)
	{
		string output = run.Run(commands, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	[Fact]
	public void OptionsAreKeptOverARestartAndSoundPlaysAtTheNewVolume()
	{
		var run = new GameRun();
		// Sets the three volume sliders, clears two check boxes, and leaves with Back. Releasing
		// the SE slider plays the test sound checked below.
		string output = Run(run, Login + Consent + "wait 300\n" + Menu + MenuBtn + "OptionBtn Header.tapMenuBtn\nwait 150\n"
			+ "type UI Root/BoxFrame/BGMFrame/Slider OptionMgr.setValueChangeBGM 0.2\n"
			+ "type UI Root/BoxFrame/SEFrame/Slider OptionMgr.setValueChangeSE 0.8\ntap UI Root/BoxFrame/SEFrame/Slider OptionMgr.releaseValueChangeSE\n"
			+ "type UI Root/BoxFrame/VOFrame/Slider OptionMgr.setValueChangeVO 0.6\n"
			+ "tap OptionMgr/checkBoxObj OptionMgr.setMemoryEffectCheckBox\ntap OptionMgr/nortificationCheckBoxButton OptionMgr.setNortificationCheckBox\n"
			+ Back + "wait 150");
		// The test sound plays at the SE volume (0.8 of the manager's 0.3 scale).
		Assert.Contains("[audio] play SE_001 volume 0.24", output);

		// The second run starts the game again on the same GameRun, so every value below must come
		// from what the first run kept.
		output = Run(run, Login + Menu + MenuBtn + "OptionBtn Header.tapMenuBtn\nwait 150\ntree UI Root/BoxFrame\ntree OptionMgr");
		// The title music plays at the kept BGM volume on the same 0.3 scale: 0.2 × 0.3 = 0.06.
		Assert.Contains("[audio] play BGM_001 volume 0.06", output);
		Assert.Contains("BGMFrame\n    Slider [value 0.2]", output);
		Assert.Contains("SEFrame\n    Slider [value 0.8]", output);
		Assert.Contains("VOFrame\n    Slider [value 0.6]", output);
		// Both tapped check boxes must still be off after the restart. The vibration box, which is
		// never tapped, keeps its on sprite.
		Assert.Contains("checkBoxObj [tap] [sprite check_off]", output);
		Assert.Contains("nortificationCheckBoxButton [tap] [sprite check_off]", output);
		Assert.Contains("vibCheckBox [tap] [sprite check_on]", output);
	}

	[Fact]
	public void HelpOpensADetailAndTheLoadingShowsATip()
	{
		var run = new GameRun();
		// Thirty tree dumps, six frames apart, cover the loading, so a tip shown at any point in
		// that stretch appears in the output.
		string tips = string.Concat(Enumerable.Repeat("wait 6\ntree UI Root/TipsMgr(Clone)\n", 30));
		string output = Run(run, Login + Consent + tips + "wait 150\n" + Menu + MenuBtn + "HelpBtn Header.tapMenuBtn\nwait 150\n"
			+ "tap HelpMgr/m_Table/HelpBarBig(Clone)/m_Grid/HelpBarSmall(Clone)/m_Button HelpBarSmall.tapButton\nwait 30\ntree\n"
			+ Back + "wait 30\ntree HelpMgr\n" + Back + "wait 100\ntree HomeMgr");
		// Either of the two tips may show, so the pattern accepts either title followed by either
		// text.
		Assert.Matches("TitleLabel \"(練習|思い出)\"\\n.*ContentsLabel \"(練習でキャラクターが成長します。|思い出を装備すると能力が上がります。)\"", output);
		Assert.Contains("m_DetailLabel \"各画面へ移動できます。\"", output);
		Assert.Contains("m_DetailCaptionLabel \"ホーム\"", output);
		Assert.Contains("NameLabel \"ホーム\"", output);
		// The first back closes the detail (still on Help), the second goes home.
		string[] afterBack = output.Split("> tree HelpMgr\n");
		Assert.StartsWith("HelpMgr\n", afterBack[1]);
		Assert.Contains("> tree HomeMgr\nHomeMgr\n", output);
	}

	[Fact]
	public void HistoriesAndStonesShowAndTitleBackLogsInAgain()
	{
		var run = new GameRun();
		// The first run draws once from the second gasha button, so the stored gasha history has
		// an entry to compare later.
		Run(run, Login + Consent + "wait 300\ntap UI Root/Footer/Object/GashaBtn Footer.tapBtn\nwait 400\n"
			+ "tap GashaMgr/m_TabObject(Clone)/m_Center/GashaPage0/m_ButtonParent/GashaBtn(Clone)#2/m_Button GashaBtn.TapButton\nwait 30\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 100");
		// A purchase the store verified (the store stand-in pays only when a test makes it).
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		// This run has only one player, so the first player file is the one to edit. The edits are
		// written straight into the server's data before the next run.
		JsonObject p = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		p["payments"] = new JsonArray(new JsonObject { ["product_id"] = "coin_50", ["price"] = 600, ["quantity"] = 1, ["verify_date"] = "2024-05-01 12:00:00" });
		p["user"]["stone_toll"] = 50;
		File.WriteAllText(file, p.ToJsonString());
		// The expected history text and free stone count are read from the stored record, so the
		// assertions follow whatever the server saved.
		string draw = (string)p["gasha_history"][0];
		int free = (int)p["user"]["stone_free"];

		// Opens the stone balance, payment history and gasha history from the menu, and dumps the
		// header. It then goes back to the title and logs in again.
		string output = Run(run, Login + Menu + MenuBtn + "StoneConfirmBtn Header.tapMenuBtn\nwait 20\n"
			+ MenuBtn + "PaymentHistoryBtn Header.tapMenuBtn\nwait 20\n" + MenuBtn + "GashaHistoryBtn Header.tapMenuBtn\nwait 20\ntree UI Root/Header\n"
			+ MenuBtn + "TitleBackBtn Header.tapMenuBtn\nwait 20\ntap UI Root/Header/Object/ConfirmTitleBackWindow/Window/TitleBack Header.tapMenuBtn\nwait 200\ntree TitleMgr\n"
			+ "tap TitleMgr/titleCall TitleMgr.onStart\nwait 300\ntree HomeMgr");
		Assert.Contains("ノーマルガシャ", draw);
		Assert.Contains("GashaHistoryItem(Clone)\n        historyLabel \"" + draw + "\"", output);
		// The payment is shown with its verify date in dotted form, the product name with its
		// amount, and the price.
		Assert.Contains("historyLabel \"2024.05.01　飛翔コイン50枚 ￥600\"", output);
		Assert.Contains("stonePayLabel \"50\"", output);
		Assert.Contains("stoneFreeLabel \"" + free + "\"", output);
		Assert.Contains("> tree TitleMgr\nTitleMgr\n", output);
		// Split gives one more piece than there are matches, so subtracting 1 counts the
		// successful title/login requests in the server log; there must be exactly 2.
		Assert.Equal(2, run.ServerLog.Split("title/login 200").Length - 1);
		Assert.Contains("> tree HomeMgr\nHomeMgr\n", output);
	}
}
