// Team building (team organize, character list) run from Home as a new player does,
// with the server stand-in's starting characters.
using System.Text.RegularExpressions;
using Xunit;

public class TeamTests
{
	const string Home = GameRun.ToHome;
	const string Organize = "tap UI Root/Footer/TeamOrganizeMenu/TeamOrganizeBtn TeamOrganizeMenu.tapBtn\nwait 200\n"
		+ "tap UI Root/_SubTutorialPlayer/TutorialSerif(Clone)\nwait 30\n";
	const string O = "UI Root/OrganizeObject";
	const string Team0 = O + "/NormalWindow/TeamList/WrapContent/Team0";

	static string Name(string text) => $"tap {Team0}/TeamName\ntype {Team0}/TeamName {text}\nkey Return\nwait 30\ntree\n"
		+ $"tap {O}/NameInput/PopUpWindow/Window/NameResultWindowCloseBtn TeamOrganizeMgr.tapBtn\n";

	// The members of team 1 as the server stand-in keeps them.
	static string Members(GameRun run) => Regex.Match(run.ServerPlayer(), "\"team_no\":1,[^]]*\"members\":\\[([^]]*)\\]").Groups[1].Value;

	[Fact]
	public void TeamSwapSaveRenameAutoKeptAfterRestart()
	{
		var run = new GameRun();
		string o = run.Run(Home + Organize
			+ $"tap {Team0}/Member/0/0\nwait 30\ntap {O}/ChangeWindow/Scroll View/Grid/CharacterIcon1\nwait 30\n"
			+ $"tap {O}/ChangeWindow/ConfirmationWindow/ConfOkBtn CharacterOrganizeChangeWindow.tapBtn\nwait 30\n"
			+ $"tap {O}/NormalWindow/Btns/SaveBtn TeamOrganizeMgr.tapBtn\nwait 20\n"
			+ $"tap {O}/NormalWindow/Btns/SaveConfirmWindow/Window/SaveOkBtn TeamOrganizeMgr.tapBtn\nwait 60\n"
			+ Name("") + Name("とても長い長いチーム名です") + Name("烏野"), "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("ExplanatoryLabel \"チーム名を入力してください。\"", o);
		Assert.Contains("ExplanatoryLabel \"チーム名は10文字以内で入力してください。\"", o);
		// The first two places swapped (characters 2 and 1), saved with deck/alledit; the good name is kept.
		Assert.Equal("2,1,3,4,5,6,7,0,0,0,0,0,0", Members(run));
		Assert.Contains("\"team_name\":\"烏野\"", run.ServerPlayer());

		// A second start shows the kept team; auto-organize (attack) fills it by its rule and leaving saves it.
		o = run.Run(Home + Organize + $"tree\ntap {O}/NormalWindow/Btns/AutoBtn TeamOrganizeMgr.tapBtn\nwait 20\n"
			+ $"tap {O}/NormalWindow/Btns/AutoTeamWindow/Window/TeamAttackBtn TeamOrganizeMgr.autoTeamOrg\nwait 20\n"
			+ "tap UI Root/Header/Object/SceneTitleObj/Window/BackBtn\nwait 200", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("TeamName [input \"烏野\"]", o);
		Assert.Matches("Team0\\n +Member\\n +0\\n +0 \\[tap\\]( \\[sprite 002\\])?\\n +expBonusLabelHolder\\n +expBonusLabel \"\"\\n +PositionSprite\\n +Label \"MB\"", o);
		// The leader (character 1) keeps its place; the others go by spike + serve.
		Assert.Equal("2,1,5,6,4,3,7,0,0,0,0,0,0", Members(run));
	}

	[Fact]
	public void CharacterListShowsAllSortsAndOpensDetail()
	{
		var run = new GameRun();
		string o = run.Run(Home + "tap UI Root/Footer/TeamOrganizeMenu/MemberListBtn TeamOrganizeMenu.tapBtn\nwait 200\ntree\n"
			+ "tap UI Root/SortBtn CharacterListMgr.tapSortButton\nwait 30\n"
			+ "tap UI Root/PopUpSort(Clone)/grid/SortBtn(Clone) SortBtn.pushBtn\nwait 30\ntree\n"
			+ "tap CharacterListMgr/listGrid/003\nwait 200\ntree", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		string[] trees = o.Split("> tree");
		// By school (the start): 001..007 in order; by total power (the popup's first choice): strongest first.
		Assert.Matches("001 \\[tap\\][^>]*002 \\[tap\\][^>]*003[^>]*004[^>]*005[^>]*006[^>]*007 \\[tap\\]", trees[1]);
		Assert.Matches("007 \\[tap\\][^>]*006 \\[tap\\][^>]*005[^>]*004[^>]*003[^>]*002[^>]*001 \\[tap\\]", trees[2]);
		Assert.Contains("sortBtnLabel \"表示順切替\\n[fff100]総合力\"", trees[2]);
		Assert.Contains("CharacterDetailMgr", trees[3]);
	}
}
