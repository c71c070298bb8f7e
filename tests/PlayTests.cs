// Play (practice, matches, events), run from Home as a new player (tutorial cleared by the server stand-in).
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class PlayTests
{
	const string Home = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n";
	const string Consent = "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n";
	const string Area = "tap UI Root/Footer/Object/TrainingBtn Footer.tapBtn\nwait 200\n"
		+ "tap UI Root/objTraining/AreaWindow/NormalWindow/Scroll View/Grid/0000000001/BG\nwait 30\n";
	const string Menu = "tap UI Root/objTraining/FieldWindow/Scroll View/Grid/TrainingMenu(Clone)/BG\nwait 30\n";
	const string Start = "tap UI Root/objTraining/Training/CharacterSelectWindow/TrainingStartBtn TrainingMgr.tapBtn\n";
	const string Serif = "tap UI Root/_SubTutorialPlayer/TutorialSerif(Clone)\nwait 10\n";

	// The menu's practice runs the touch gauge; a touch at the frame its sweeping marker crosses
	// the centre (the great zone) stops it there, the server counts that result (exp, progress to the norm,
	// AP), the court shows the AP and progress, and the cleared norm opens the next menu. A member tapped
	// is changed for another (the two swap places; the icons show their bars); a touch near the gauge's end
	// gives a failure, one between the end and the centre a success (one and two thirds of the norm).
	// Without members the game's message shows; with too little AP the recovery window.
	[Fact]
	public void PracticeSendsTheStoppedGaugeAndShowsItsResult()
	{
		const string Achieved = "UI Root/objTraining/Training/ResultEvent/AchievementWindow/", Select = "UI Root/objTraining/Training/CharacterSelectWindow/";
		const string Next = "tap " + Achieved + "Window/BG TrainingProgressComplete.tapFirst\nwait 30\ntap " + Achieved + "NextTrainingBtn TrainingMgr.tapBtn\nwait 60\n";
		var run = new GameRun();
		string output = run.Run(Home + Consent + Area + Menu + Serif + Start + "wait 73\nkey Mouse0\nwait 900\n"
			+ "tree " + Achieved + "\n" + Next + "tree " + Select + "\ntree UI Root/objTraining/FieldWindow\n"
			+ Menu + "tap " + Select + "Member/0/0\nwait 30\ntap " + Select + "Change/ChangeWindow/Scroll View/Grid/CharacterIcon3\nwait 30\n"
			+ "tap " + Select + "Change/ChangeWindow/ConfirmationWindow/ConfOkBtn CharacterOrganizeChangeWindow.tapBtn\nwait 30\ntree " + Select + "Member\n"
			+ Start + "wait 145\nkey Mouse0\nwait 900\ntree " + Select + "ProgressBar\n" + Start + "wait 83\nkey Mouse0\nwait 900\ntree " + Select + "ProgressBar\n"
			+ Next + Menu + "tap " + Select + "releaseBtn TrainingCharaSelectWindow.allReleaseConf\nwait 20\n"
			+ "tap UI Root/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 20\n" + Start + "wait 20\n"
			+ "tree UI Root/objTraining/Training/ResultEvent/ExplanatoryWindow", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("training/training 200", run.ServerLog);
		Assert.Contains("Label \"ノルマを達成しました！\"", output);
		Assert.Contains("TrainingNameLabel \"練習試合\"", output);
		Assert.Contains("APLabel \"AP 27/30\"", output);
		Assert.Contains("ProgressUpLabel \"+100\"", output);
		Assert.Matches(@"\n    0 \[tap\] \[sprite 004\]\n( {6,}.*\n)*? {6}ProgressBar\n", output);
		Assert.Contains("    3 [tap] [sprite 001]", output);
		Assert.Contains("ProgressBar\n  ProgressUpLabel \"+66\"\n", output);
		Assert.Contains("ProgressBar\n  ProgressUpLabel \"+33\"\n", output);
		Assert.Contains("trainingName \"練習試合\"", output);
		Assert.Contains("ExplanatoryLabel \"練習に必要な人数のメンバーが選ばれていません。\"", output);
		Assert.DoesNotContain("Exception", output);
		string player = run.ServerPlayer();
		// A great (3): 30 exp for the two members of the round, progress 3 of 3, 3 AP spent, the norm's drink given;
		// then a failure and a success (1 and 2) for the first two after the change, the norm cleared again.
		Assert.Matches("\"ap_now\":21,", player);
		Assert.Contains("\"training_progress\":{\"1\":3}", player);
		Assert.Contains("\"now_training_id\":2", player);
		Assert.Matches("\"user_chara_id\":1,\"master_chara_id\":1,\"lv\":1,\"exp\":30", player);
		Assert.Matches("\"user_chara_id\":4,\"master_chara_id\":4,\"lv\":1,\"exp\":30", player);
		Assert.Contains("\"3\":5", player);
		Assert.Contains("\"bonds\":{\"1_2\":15,", player);

		// Later (the bond of 1 and 2 grown past 100 by further practice, AP spent): character 1's bonds
		// tab shows the stored level with 2; the practice opens the recovery window.
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"ap_now\":\\d+", "\"ap_now\":2").Replace("\"1_2\":15", "\"1_2\":115"));
		output = run.Run(Home + "tap UI Root/Footer/TeamOrganizeMenu/MemberListBtn TeamOrganizeMenu.tapBtn\nwait 200\ntap CharacterListMgr/listGrid/001\nwait 200\n"
			+ "tap UI Root/CharacterDetailWindow/Tabs/BondsLvTab CharacterDetailMgr.tapTab\nwait 30\ntree UI Root/CharacterDetailWindow/BondsLvTabWindow\n"
			+ Area + Menu + Start + "wait 30\ntree UI Root/Header/Object/RecoverWindow", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Matches("\\[sprite 002\\]\n(.*\n){7}.*LvLabel \"絆LV 2\"", output);
		Assert.Matches("\\[sprite 003\\]\n(.*\n){7}.*LvLabel \"絆LV 1\"", output);
		Assert.Contains("APItemIcon(Clone)", output);
		Assert.Contains("NameLabel \"おにぎり\"", output);
		Assert.DoesNotContain("training/training", run.ServerLog);
	}

	// After the practice the menu's match opens its preparation (battle/supportlist), a helper is
	// chosen and the game's own rally plays the set to its end, played by hand (no Auto): the normal
	// button is tapped each time the action panel shows (the frames where it shows); a rally ends in a
	// ball in, out or on the net. battle/result gets the set scores (a win clears the menu) and the result
	// screen shows the stand-in's exp and rank. A second match retired from the pause menu sends
	// battle/retire and goes back to the practice.
	[Fact]
	public void MatchPlaysItsRallyToTheResultOrRetires()
	{
		const string Match = "tap UI Root/objTraining/FieldWindow/Scroll View/Grid/TrainingMenu(Clone)#2/BG\nwait 60\n"
			+ "tap UI Root/BattlePreparation(Clone)/FriendSelect/ScrollView/BattleFriendIcon3\nwait 60\n"
			+ "tap UI Root/BattlePreparation(Clone)/TeamSelect/FrontPanel/BattleStartBtn BattlePreparation.battleStart\n";
		string byHand = "";
		foreach (int wait in new[] { 296, 443, 20, 20, 723, 507, 136, 20, 20, 449, 507, 136, 20, 20 })
			byHand += "wait " + wait + "\ntap BattleMgr/rallyAction/SelectLog(Clone)/normalBtn\n";
		var run = new GameRun();
		string output = run.Run(Home + Consent + Area + Menu + Serif + Start + "wait 73\nkey Mouse0\nwait 900\n"
			+ "tap UI Root/objTraining/Training/ResultEvent/AchievementWindow/Window/BG TrainingProgressComplete.tapFirst\nwait 30\n"
			+ "tap UI Root/objTraining/Training/ResultEvent/AchievementWindow/NextTrainingBtn TrainingMgr.tapBtn\nwait 60\n"
			+ Match + "wait 700\n" + byHand + "wait 700\ntree ResultWindow(Clone)/BattleEnd\n"
			+ "tap ResultWindow(Clone)/BattleEnd/BattleEnd/Window/Next\nwait 60\ntap ResultWindow(Clone)/ActionResult/Next\nwait 120\n"
			+ "tree ResultWindow(Clone)/TeamActionResult\ntap ResultWindow(Clone)/TeamActionResult/BtnNext\nwait 300\n"
			+ "tap ResultWindow(Clone)/Achieve/AchievementWindow(Clone)/Window/BG TrainingProgressComplete.tapFirst\nwait 30\n"
			+ "tap ResultWindow(Clone)/Achieve/AchievementWindow(Clone)/Window/ProgressComplete/Window/NextTrainingBtn\nwait 30\ntree ResultWindow(Clone)/SearchResult",
			"GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("battle/supportlist 200", run.ServerLog);
		Assert.Contains("battle/start 200", run.ServerLog);
		Assert.Contains("battle/result 200", run.ServerLog);
		Assert.Contains("TeamNameLabel \"練習試合の相手\"", output);
		// The match's exp (5 AP × 4 for a win) and the rank's exp after it (9 from the practice + 20).
		Assert.Contains("rewardExpValueLabel \"+ 20 EXP\"", output);
		Assert.Contains("expPointNowLabel \"29\"", output);
		// The first clear's reward shows once: its Next goes on to the cheering player's friend request.
		Assert.Contains("SearchResult\n  Window\n    FriendIcon", output);
		Assert.DoesNotContain("Exception", output);
		string player = run.ServerPlayer();
		Assert.Contains("\"training_progress\":{\"1\":3,\"2\":1}", player);
		Assert.Contains("\"now_training_id\":3", player);

		output = run.Run(Home + Area + Match + "wait 400\ntap BattleMgr/MenuBtn BattleMgr.tapBtn\nwait 10\n"
			+ "tap BattleMgr/battleMenu/Window/PoseWindow/RetireBtn BattleMenu.tapBtn\nwait 20\n"
			+ "tap BattleMgr/battleMenu/Window/RetireWindow/RetireOKBtn\nwait 200\ntree UI Root/objTraining", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("battle/retire 200", run.ServerLog);
		Assert.DoesNotContain("battle/result", run.ServerLog);
		Assert.Contains("FieldWindow", output);
		Assert.Null(JsonNode.Parse(run.ServerPlayer())["battle"]);
	}

	// With an event running, the event tab shows its top (period, points, next reward,
	// guerrilla bonus), its challenge button opens the event menus, the ranking and the ranking
	// rewards show the server's entries, a practice in the fever the server gives shows the fever
	// marquee and earns points (shown on its result and, on the next start, on the event top and in
	// the ranking); the guerrilla button shows the bonus time and rate.
	[Fact]
	public void EventTopShowsMenusRankingAndGuerrilla()
	{
		var run = new GameRun();
		const string Top = "TrainingMgr/eventAreaGrid/EventTrainingTop(Clone)/";
		string output = run.Run(Home + Consent + "tap UI Root/Footer/Object/TrainingBtn Footer.tapBtn\nwait 200\n"
			+ "tap UI Root/objTraining/AreaWindow/Tab/EventOn TrainingMgr.tapBtn\nwait 30\ntree TrainingMgr/eventAreaGrid\n"
			+ "tap " + Top + "ChallengeBtn EventTrainingTop.tapBtn\ntap " + Top + "charangeBtn\nwait 30\ntree TrainingMgr/eventFieldWindow\n"
			+ "tap TrainingMgr/eventFieldWindow/btnRankingTop EventTrainingFieldList.tapRankingTop50Btn\nwait 30\n"
			+ "tree TrainingMgr/eventFieldWindow/rankingRankLabel\n"
			+ "tap TrainingMgr/eventFieldWindow/btnRewardList EventTrainingFieldList.tapRankingRewardListBtn\nwait 30\n"
			+ "tree TrainingMgr/eventFieldWindow/rewardListWindow\n"
			+ "tap TrainingMgr/eventFieldWindow/trainingGrid/TrainingMenu(Clone)/bgButton\nwait 30\n"
			+ "tree UI Root/Header/Object/ExplanatoryObj\ntree TrainingMgr/feverTimeLabel\n" + Start + "wait 75\nkey Mouse0\nwait 900\n"
			+ "tree UI Root/objTraining/Training/ResultEvent\n"
			+ "tap " + Top + "guerrillaBtn EventTrainingTop.tapGuerrillaBtn\nwait 30\ntree UI Root/MessageBox(Clone)",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_EVENTS", "1", "GAME_SERVER_EVENT_FEVER", "1");
		Assert.Contains("nextPointLabel \"50\"", output);
		Assert.Contains("guerrillaBtn [tap]", output);
		Assert.Contains("trainingName \"イベント練習\"", output);
		Assert.Contains("trainingPointLabel \"0Pt\"", output);
		Assert.Contains("ポイント2倍", output);
		Assert.Contains("event/training/getranking 200", run.ServerLog);
		Assert.Contains("event/training/getreward 200", run.ServerLog);
		Assert.Contains("rankingRankLabel \"-\"", output);
		Assert.Contains("rankLabel \"1 ～ 10位\"", output);
		Assert.Contains("nameLabel \"ガシャチケット x 3\"", output);
		Assert.Contains("rankLabel \"11 ～ 100位\"", output);
		Assert.Contains("nameLabel \"おにぎり x 3\"", output);
		Assert.Contains("ExplanatoryLabel \"FEVER中!! 獲得部活日誌Pt2倍!!\"", output);
		Assert.Contains("feverTimeLabel \"あと1回\"", output);
		Assert.Contains("training/training 200", run.ServerLog);
		// 10 points a round, doubled in the fever and again in the guerrilla time: the result counts 40 toward the 50 of the next reward.
		Assert.Contains("totalPointCounter \"40\"", output);
		Assert.Contains("nextPointCounter \"10\"", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("\"event_points\":{\"1\":40}", run.ServerPlayer());
		Assert.Contains("\"event_fever\":{\"1\":0}", run.ServerPlayer());
		// Run as a New Year event: Home's gauge button, and the player's team (user 1: team 1) with its points on the event top.
		output = run.Run(Home + "tree HomeMgr/newYearBtn\ntap UI Root/Footer/Object/TrainingBtn Footer.tapBtn\nwait 200\ntree TrainingMgr/eventAreaGrid\n"
			+ "tap " + Top + "ChallengeBtn EventTrainingTop.tapBtn\ntap " + Top + "charangeBtn\nwait 30\n"
			+ "tap TrainingMgr/eventFieldWindow/btnRankingTop EventTrainingFieldList.tapRankingTop50Btn\nwait 30\ntree TrainingMgr/eventFieldWindow",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_EVENTS", "1", "GAME_SERVER_NEW_YEAR", "1");
		Assert.Contains("NewYearRedBg", output);
		Assert.Contains("newYearPt1 \"0pt\"\n      newYearPt2 \"40pt\"\n      newYearTeam1", output);
		Assert.Contains("totalPointLabel \"40\"", output);
		Assert.Contains("nextPointLabel \"10\"", output);
		Assert.Contains("rankingRankLabel \"1\"", output);
		Assert.Matches("EventTrainingRankingDetail\\(Clone\\)[^>]*userNameLabel \"プレイヤー\"[^>]*userRankingLabel \"1\"[^>]*maxExcitePointLabel \"40\"", output);
	}

	// The match of a match event (event type 1) sends the event's id with battle/start and
	// battle/result; its points (30 a round, two for a win) show on the event result, the win's
	// reward in the reward window, and back in the practice on the event's top.
	[Fact]
	public void EventMatchEarnsPointsShownOnTheEventTop()
	{
		var run = new GameRun();
		string output = run.Run(Home + Consent + "tap UI Root/Footer/Object/TrainingBtn Footer.tapBtn\nwait 200\n"
			+ "tap UI Root/objTraining/AreaWindow/Tab/EventOn TrainingMgr.tapBtn\nwait 30\n"
			+ "tap TrainingMgr/eventAreaGrid/EventTrainingTop(Clone)#2/ChallengeBtn EventTrainingTop.tapBtn\n"
			+ "tap TrainingMgr/eventAreaGrid/EventTrainingTop(Clone)#2/charangeBtn\nwait 30\n"
			+ "tap TrainingMgr/eventFieldWindow/trainingGrid/EventTrainingMenu(Clone)/bgButton\nwait 60\n"
			+ "tap UI Root/BattlePreparation(Clone)/FriendSelect/ScrollView/BattleFriendIcon3\nwait 60\n"
			+ "tap UI Root/BattlePreparation(Clone)/TeamSelect/FrontPanel/BattleStartBtn BattlePreparation.battleStart\nwait 700\ntap BattleMgr/AutoBtn BattleMgr.tapBtn\nwait 2300\n"
			+ "tap ResultWindow(Clone)/BattleEnd/BattleEnd/Window/Next\nwait 60\ntap ResultWindow(Clone)/ActionResult/Next\nwait 120\n"
			+ "tap ResultWindow(Clone)/TeamActionResult/BtnNext\nwait 300\ntree EventTrainingBattleResultBattle(Clone)\n"
			+ "tap EventTrainingBattleResultBattle(Clone)/touchButton\nwait 200\ntree ResultWindow(Clone)/Achieve\n"
			+ "tap ResultWindow(Clone)/Achieve/AchievementWindow(Clone)/Window/BG TrainingProgressComplete.tapFirst\nwait 30\n"
			+ "tap ResultWindow(Clone)/Achieve/AchievementWindow(Clone)/Window/ProgressComplete/Window/NextTrainingBtn\nwait 30\n"
			+ "tap ResultWindow(Clone)/SearchResult/Window/HitCloseBtn\nwait 300\ntree TrainingMgr/eventAreaGrid",
			"GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_SERVER_EVENTS", "1");
		Assert.Contains("battle/start 200", run.ServerLog);
		Assert.Contains("battle/result 200", run.ServerLog);
		Assert.Contains("getPointLabel \"60\"", output);
		Assert.Contains("totalPointCounter \"60\"", output);
		Assert.Contains("nextPointCounter \"40\"", output);
		Assert.Contains("ExplanatoryLabel \"おにぎり×1\"", output);
		Assert.Contains("totalPointLabel \"60\"", output);
		Assert.Contains("nextPointLabel \"40\"", output);
		Assert.DoesNotContain("Exception", output);
		string player = run.ServerPlayer();
		Assert.Contains("\"event_points\":{\"2\":60}", player);
		Assert.Contains("\"e2_201\":1", player);
	}
}
