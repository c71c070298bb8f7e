// J7 the first-run tutorial: a new player goes from the consent popup through HomeTutorial (school
// choice) to the practice; name entry, the free first draw and its animation back to HomeTutorial; a start that stops halfway resumes at
// the saved status (the memory list and the member list).
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests
{
	const string Start = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 400\n";

	static string Taps(string path, int n, int wait)
	{
		string s = "";
		for (int i = 0; i < n; i++) s += "tap " + path + "\nwait " + wait + "\n";
		return s;
	}

	static void SetStatus(GameRun run, int status)
	{
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"tutorial_status\":\"\\d+\"", "\"tutorial_status\":\"" + status + "\""));
	}

	[Fact]
	public void NewPlayerChoosesSchoolNameAndDrawThenResumesAtMemoryList()
	{
		var run = new GameRun();
		const string serif = "HomeTutorial(Clone)/TutorialSerif2(Clone)";
		// Consent, the manager's lines, the school choice (NEKOMA), the captain's lines, then the footer's practice button and its tutorial.
		string output = run.Run(Start.Replace("wait 400\n", "wait 300\ntap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n")
			+ Taps(serif, 3, 20) + "tree\n"
			+ "tap HomeTutorial(Clone)/SchoolButtons(Clone)/SchoolBtnNekoma SchoolButtons.tapSchoolButton\nwait 5\n"
			+ "tap HomeTutorial(Clone)/SchoolButtons(Clone)/m_ConfirmWindow/OkBtn SchoolButtons.tapSelectOk\nwait 30\n"
			+ Taps(serif, 4, 25) + "tap UI Root/Footer/TrainingBtn\nwait 400\n"
			+ Taps("TrainingTutorial(Clone)/TutorialSerif(Clone)", 3, 20) + "wait 75\nkey Mouse0\nwait 600\ntree");
		Assert.Contains("SerifLabel \"まずはあなたの出身校を選んでね。\"", output);
		// The practice: its lines, the action button's gauge stopped by a touch, then the gauge's explanation.
		Assert.Contains("SerifLabel \"時間が過ぎるとゲージが動くわ。\"", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("tutorial/usertutorial/selectschool 200", run.ServerLog);
		Assert.Contains("tutorial/traininglist_NEKOMA.json 200", run.ServerLog);
		Assert.Contains("\"school_type\":\"2\"", run.ServerPlayer());
		Assert.Contains("\"tutorial_status\":\"1\"", run.ServerPlayer());

		// After the practice and the match (CHECK_NAME): a name too long gives the server's message, a good one is kept,
		// then the free first draw, its animation and the memory's detail, back to HomeTutorial (PRE_MEMORYLIST).
		SetStatus(run, 3);
		const string input = "HomeTutorial(Clone)/TutorialNameInput(Clone)/";
		output = run.Run(Start + Taps(serif, 2, 20)
			+ "type " + input + "m_NameInput あいうえおかきくけこ\ntap " + input + "m_OkButton TutorialNameInput.onOkTap\nwait 20\ntree\n"
			+ "type " + input + "m_NameInput 日向\ntap " + input + "m_OkButton TutorialNameInput.onOkTap\nwait 20\n"
			+ "tap HomeTutorial(Clone)/TutorialNameInputConfirm(Clone)/OkBtn TutorialNameInputConfirm.TapOk\nwait 20\n"
			+ Taps(serif, 1, 300) + "tap UI Root/Gasha_Start(Clone)/1/Dammy/Tap\nwait 100\n"
			+ "tap UI Root/Detail/Buttons/DetailBackBtn GashaAnimationMgr.tapBtn\nwait 300\ntree");
		Assert.Contains("m_MsgLabel \"名前は8文字以内で入力してください。\"", output);
		Assert.Contains("SerifLabel \"メモリーが手に入ったわね。\"", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("gasha/gasha 200", run.ServerLog);
		string player = run.ServerPlayer();
		Assert.Contains("\"name\":\"日向\"", player);
		Assert.Contains("\"tutorial_status\":\"4\"", player);
		Assert.Matches("\"gasha_history\":\\[\"[^\"]*ガシャ", player);

		// A second start resumes at CHECK_PREMEMORYLIST: the team menu's memory list, a memory, the pictures, the member list.
		output = run.Run(Start + Taps(serif, 2, 20) + "tap UI Root/Footer/TeamBtn\nwait 20\ntap UI Root/Footer/TeamMenu/MemoryListBtn\nwait 300\n"
			+ Taps("MemoryListTutorial(Clone)/TutorialSerif(Clone)", 2, 20)
			+ "tap MemoryListMgr/memoryListGrid/MemoryListIcon(Clone)\nwait 30\nkey Mouse0\nwait 30\n"
			+ "tap MemoryListTutorial(Clone)/PictureScroll_Team1(Clone)/m_LastPictureEvent\nwait 30\n"
			+ "tap UI Root/Footer/TeamMenu/MemberListBtn\nwait 300\n" + Taps("CharacterListTutorial(Clone)/TutorialSerif(Clone)", 2, 20) + "tree");
		Assert.Contains("SerifLabel \"キャラクターを選んでみて。\"", output);
		Assert.Contains("index.php/memory/list 200", run.ServerLog);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"tutorial_status\":\"6\"", run.ServerPlayer());
	}
}
