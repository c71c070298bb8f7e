// The first-run tutorial: a new player goes from the consent popup through HomeTutorial (school
// choice) to the practice, its result and the first match's rally to its result and the name entry; each
// further start resumes at the saved status: the name, the free first draw and its animation back to
// HomeTutorial, then the memory list, the member list (its locked back button takes no tap), a character's
// equipment and the team organization to the clear and Home, where a further start goes straight.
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

	[Fact]
	public void NewPlayerChoosesSchoolNameAndDrawThenResumesAtMemoryList()
	{
		var run = new GameRun();
		const string serif = "HomeTutorial/TutorialSerif2(Clone)", practice = "TrainingTutorial/TutorialSerif(Clone)";
		const string match = "BattleStepTutorial/TutorialSerif(Clone)", achieve = "UI Root/objTraining/Training/ResultEvent/AchievementWindow/";
		const string log = "BattleMgr/rallyAction/SelectLog(Clone)/", court = "UI Root/BattleObjectNGUI/CourtPanel/TouchActionObject/";
		// Consent, the manager's lines, the school choice (NEKOMA), the captain's lines, then the footer's practice button and its tutorial.
		string output = run.Run(Start.Replace("wait 400\n", "wait 300\ntap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n")
			+ Taps(serif, 3, 20) + "tree\n"
			+ "tap HomeTutorial/SchoolButtons(Clone)/SchoolBtnNekoma SchoolButtons.tapSchoolButton\nwait 5\n"
			+ "tap HomeTutorial/SchoolButtons(Clone)/m_ConfirmWindow/OkBtn SchoolButtons.tapSelectOk\nwait 30\n"
			+ Taps(serif, 4, 25) + "tap UI Root/Footer/Object/TrainingBtn\nwait 400\n"
			+ Taps(practice, 3, 20) + "wait 75\nkey Mouse0\nwait 600\ntree\n"
			// The gauge's marker reaches the centre and a touch stops it there (great); the norm's window and its button, the
			// pictures, the match menu's helper and the start button into the match; its lines, the high touch (cheer).
			+ "key Mouse0\nwait 900\n" + Taps(practice, 2, 20) + "tree " + achieve + "Window\ntap " + achieve + "Window/BG TrainingProgressComplete.tapFirst\nwait 30\n"
			+ "tap " + achieve + "NextTrainingBtn TrainingMgr.tapBtn\nwait 200\ntap TrainingTutorial/PictureScroll_Training(Clone)/m_LastPictureEvent\nwait 30\n"
			+ Taps(practice, 2, 30) + "tap UI Root/BattlePreparation(Clone)/FriendSelect/ScrollView/BattleFriendIcon0\nwait 60\n"
			+ "tap UI Root/BattlePreparation(Clone)/BattleStartBtn\nwait 600\n" + Taps(match, 1, 300) + Taps(match, 1, 30)
			+ "tap BattleMgr/CheerBtn BattleMgr.tapBtn\nwait 300\ntree BattleStepTutorial\n" + Taps(match, 1, 60) + Taps(match, 1, 200)
			+ "tap BattleStepTutorial/PictureScroll_Battle1(Clone)/m_LastPictureEvent\nwait 200\n" + Taps(match, 1, 30)
			// The second picture, the receive and the toss as they are, the spike's skill, the enemy court and the gauge; the
			// rally's end, its result and the third picture, back to HomeTutorial's name entry.
			+ "tap BattleStepTutorial/PictureScroll_Battle2(Clone)/m_LastPictureEvent\nwait 30\ntap " + log + "normalBtn\nwait 30\n" + Taps(match, 1, 30)
			+ "tap " + log + "normalBtn\nwait 30\ntap " + log + "skillBtn\nwait 30\n" + Taps(match, 1, 30) + "touch " + court + "MiniGameDragDropTarget(Clone)\nwait 250\n"
			+ Taps(match, 1, 60) + "touch " + court + "MiniGameBarGauge(Clone)(Clone)/gaugeGreatCollide\nwait 1000\ntree UI Root/BattleObjectNGUI/ResultWindow(Clone)/BattleEnd\n"
			+ "tap BattleStepTutorial/PictureScroll_Battle3(Clone)/m_LastPictureEvent\nwait 400\n" + Taps(serif, 2, 20) + "tree HomeTutorial");
		Assert.Contains("SerifLabel \"まずはあなたの出身校を選んでね。\"", output);
		// The practice: its lines, the action button's gauge stopped by a touch, then the gauge's explanation.
		Assert.Contains("SerifLabel \"時間が過ぎるとゲージが動くわ。\"", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("tutorial/usertutorial/selectschool 200", run.ServerLog);
		Assert.Contains("tutorial/traininglist_NEKOMA.json 200", run.ServerLog);
		Assert.Contains("\"school_type\":\"2\"", run.ServerPlayer());
		// The gauge's result picks the great file (a school without its own uses KARASUNO's); the norm is cleared; the
		// match reads the tutorial's helpers and start, the cheer plays, the spike's skill takes its court and gauge, and the rally goes to its end and result (CHECK_NAME).
		Assert.Contains("tutorial/training/traininggreat_NEKOMA.json 200", run.ServerLog);
		Assert.Contains("Label \"ノルマを達成しました！\"", output);
		Assert.Contains("tutorial/battle/supportlist.json 200", run.ServerLog);
		Assert.Contains("tutorial/battle/start.json 200", run.ServerLog);
		Assert.Contains("SerifLabel \"いい流れね！\"", output);
		Assert.Contains("tutorial/battle/result.json 200", run.ServerLog);
		Assert.Contains("PlayerNameLabel \"試合チュートリアル\"", output);
		Assert.Contains("\"tutorial_status\":\"3\"", run.ServerPlayer());
		Assert.Contains("SerifLabel \"あなたの名前を教えてね。\"", output);

		// After the practice and the match (CHECK_NAME): a name too long gives the server's message, a good one is asked to be confirmed and kept,
		// then the free first draw, its animation and the memory's detail, back to HomeTutorial (PRE_MEMORYLIST).
		const string input = "HomeTutorial/TutorialNameInput(Clone)/";
		output = run.Run(Start + Taps(serif, 2, 20)
			+ "type " + input + "m_NameInput あいうえおかきくけこさしす\ntap " + input + "m_OkButton TutorialNameInput.onOkTap\nwait 20\ntree\n"
			+ "type " + input + "m_NameInput 日向\ntap " + input + "m_OkButton TutorialNameInput.onOkTap\nwait 20\ntree HomeTutorial/TutorialNameInputConfirm(Clone)\n"
			+ "tap HomeTutorial/TutorialNameInputConfirm(Clone)/OkBtn TutorialNameInputConfirm.TapOk\nwait 20\n"
			+ Taps(serif, 1, 300) + "tap UI Root/Gasha_Start(Clone)/1/Dammy/Tap\nwait 100\n"
			+ "tap UI Root/Detail/Buttons/DetailBackBtn GashaAnimationMgr.tapBtn\nwait 300\ntree");
		Assert.Contains("m_MsgLabel \"名前は12文字以内で入力してください。\"", output);
		Assert.Contains("m_MessageLabel \"この名前でいいですか？\"", output);
		Assert.Contains("SerifLabel \"メモリーが手に入ったわね。\"", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("gasha/gasha 200", run.ServerLog);
		string player = run.ServerPlayer();
		Assert.Contains("\"name\":\"日向\"", player);
		Assert.Contains("\"tutorial_status\":\"4\"", player);
		Assert.Matches("\"gasha_history\":\\[\"[^\"]*ガシャ", player);

		// A second start resumes at CHECK_PREMEMORYLIST: the team menu's memory list, a memory, the pictures, the member list,
		// the character of the best memory (北三郎 003), its main slot's memory equipped, the team organization's auto lineup,
		// its last lines, then the clear, BlackTitle and Home.
		const string detail = "CharacterDetailTutorial/TutorialSerif(Clone)", team = "TeamOrganizeTutorial/TutorialSerif(Clone)";
		const string slot = "UI Root/CharacterDetailWindow/MemoryTabWindow/Scroll View/Grid/CharacterEquipmentIcon(Clone)/MAIN", organize = "UI Root/OrganizeObject/NormalWindow/Btns/";
		output = run.Run(Start + Taps(serif, 2, 20) + "tap UI Root/Footer/Object/TeamOrganizeBtn\nwait 20\ntap UI Root/Footer/TeamOrganizeMenu/MemoryListBtn\nwait 300\n"
			+ Taps("MemoryListTutorial/TutorialSerif(Clone)", 2, 20)
			+ "tap MemoryListMgr/memoryListGrid/MemoryListIcon(Clone)\nwait 30\nkey Mouse0\nwait 30\n"
			+ "tap MemoryListTutorial/PictureScroll_Team1(Clone)/m_LastPictureEvent\nwait 30\n"
			+ "tap UI Root/Footer/TeamOrganizeMenu/MemberListBtn\nwait 300\n" + Taps("CharacterListTutorial/TutorialSerif(Clone)", 2, 20)
			+ "tree CharacterListTutorial/TutorialSerif(Clone)\ntap UI Root/Header/Object/SceneTitleObj/Window/BackBtn\nwait 20\ntap UI Root/Footer/Object/HomeBtn\nwait 20\n"
			+ "tap CharacterListMgr/listGrid/003\nwait 150\n" + Taps(detail, 1, 20)
			+ "tap " + slot + " CharacterDetailMgr.tapBtn\nwait 20\ntap UI Root/MemorySelect/MemorySelectWindow/ScrollView/Grid/MemoryIcon0\nwait 20\n"
			+ "tap CharacterDetailMgr/memoryConfWindow/OKbutton\nwait 30\ntree " + detail + "\n" + Taps(detail, 1, 20)
			+ "tap UI Root/Footer/TeamOrganizeMenu/TeamOrganizeBtn\nwait 200\n" + Taps(team, 1, 20) + "tap " + organize + "AutoBtn TeamOrganizeMgr.tapBtn\nwait 20\n"
			+ "tap " + organize + "AutoTeamWindow/Window/TeamAttackBtn TeamOrganizeMgr.autoTeamOrg\nwait 20\n" + Taps(team, 2, 20)
			+ "tree " + team + "\n" + Taps(team, 1, 400));
		Assert.Contains("SerifLabel \"キャラクターを選んでみて。\"", output);
		// The member list's lines lock the header and the footer: its back button's collider is off, so a tap on it does
		// nothing, nor does one on the footer's Home button (the tutorial goes on).
		Assert.Contains("tap: collider is disabled: UI Root/Header/Object/SceneTitleObj/Window/BackBtn", output);
		Assert.Contains("SerifLabel \"メモリーを装備すると能力が上がるわ。\"", output);
		Assert.Contains("SerifLabel \"これでチュートリアルは終わりよ。がんばってね！\"", output);
		Assert.DoesNotContain("Exception", output);
		foreach (string path in new[] { "index.php/memory/list 200", "character/edit 200", "tutorial/usertutorial/clear 200", "guild/firstcreate 200", "home/info 200" })
			Assert.Contains(path, run.ServerLog);
		player = run.ServerPlayer();
		Assert.Matches("\"tutorial_clear_date\":\"\\d", player);
		Assert.Matches("\"guild_id\":[1-9]", player);
		Assert.Contains("\"first_school_id\":2", player);
		Assert.Contains("\"user_memory_id\":8", player);

		// A further start goes straight to Home.
		output = run.Run(Start);
		Assert.Contains("home/info 200", run.ServerLog);
		Assert.DoesNotContain("usertutorial", run.ServerLog);
		Assert.DoesNotContain("Exception", output);
	}
}
