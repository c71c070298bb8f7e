// Gasha, shop, stones and exchange jobs, run from Home as a player runs them.
using System.Text.Json.Nodes;
using Xunit;

public class GashaShopTests
{
	// A new player (tutorial cleared) reaches Home.
	const string Home = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n"
		+ "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n";
	const string Gasha = "tap UI Root/Footer/Object/GashaBtn Footer.tapBtn\nwait 400\n";
	const string Page = "GashaMgr/m_TabObject(Clone)/m_Center/GashaPage0/m_ButtonParent/";

	// J22: the gasha list shows the stand-in's gashas; a single draw takes 5 of the 50 stones, plays
	// GashaAnimation with the drawn memory, and the memory is the player's.
	[Fact]
	public void SingleDrawTakesPriceAndAddsMemory()
	{
		var run = new GameRun();
		string o = run.Run(Home + Gasha + "tree\n"
			+ "tap " + Page + "GashaBtn(Clone)/m_Button GashaBtn.TapButton\nwait 30\ntree\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 300\n"
			+ "tap GashaAnimationMgr/skipButton/GashaSkip GashaAnimationMgr.tapBtn\nwait 60\ntree", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("m_CaptionLabel \"10連で引く!\"", o);
		Assert.Contains("m_ExplanatoryLabel \"[565656FF]飛翔コインを5消費します\"", o);
		Assert.Contains("gasha/gasha 200", run.ServerLog);
		JsonNode p = JsonNode.Parse(run.ServerPlayer());
		Assert.Equal(45, (int)p["user"]["stone_free"]);
		Assert.Equal(8, p["memories"].AsArray().Count);
		string drawn = (string)p["gasha_history"][0];
		Assert.Contains("ノーマルガシャ 1回：思い出", drawn);
		Assert.Contains("titleLabel \"" + drawn.Substring(drawn.IndexOf('：') + 1) + "\"", o);
	}
}
