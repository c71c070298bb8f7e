// Memories (equip, list and lock, mix and limit break, album, items) run from
// Home as a new player does, with the server stand-in's starting characters, memories and items.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MemoryTests
{
	const string Home = GameRun.ToHome;
	const string Menu = "tap UI Root/Footer/TeamOrganizeMenu/";
	const string Header = "tap UI Root/Header/Object/MenuBtn\nwait 20\ntap UI Root/Header/Object/MenuWindow/Window/";
	const string Mat = "UI Root/MemoryMaterialSelect/MemoryMaterialSelectListWindow";
	const string Mix = "UI Root/MixMain/MixMainWindow";

	// Opens the mix screen, picks the target icon and the material icons (icons are named in owned order).
	static string MixSelect(int target, params int[] materials) => $"{Menu}MemoryMixBtn TeamOrganizeMenu.tapBtn\nwait 200\n"
		+ $"tap UI Root/MemoryTargetSelect/MemoryTargetSelectListWindow/ScrollView/Grid/MemoryIcon{target}\nwait 30\n"
		+ $"tap {Mix}/MixWindow/Material/MaterialIcon0 MemoryMixMgr.tapBtn\nwait 30\n"
		+ string.Concat(materials.Select(i => $"tap {Mat}/ScrollView/Grid/MemoryIcon{i}\n")) + $"tree {Mat}/SelNumBG\n";

	static string Memory(GameRun run, int id) => Regex.Match(run.ServerPlayer(), "\\{\"user_memory_id\":" + id + ",[^}]*\\}").Value;

	[Fact]
	public void EquipChangesStatsAndIsKept()
	{
		const string G = "UI Root/CharacterDetailWindow/MemoryTabWindow/Scroll View/Grid/CharacterEquipmentIcon(Clone)";
		var run = new GameRun();
		string o = run.Run(Home + $"{Menu}MemberListBtn TeamOrganizeMenu.tapBtn\nwait 200\ntap CharacterListMgr/listGrid/001\nwait 200\n"
			+ "tap UI Root/CharacterDetailWindow/MemoryTabWindow/Button/ClearAllBtn CharacterDetailWindow.tapBtn\nwait 60\n"
			+ "tree UI Root/CharacterDetailWindow/CharaStatus/Pow\n"
			+ $"tap {G}/MAIN CharacterDetailMgr.tapBtn\nwait 30\ntap UI Root/MemorySelect/MemorySelectWindow/ScrollView/Grid/MemoryIcon0\nwait 30\n"
			+ "tap CharacterDetailMgr/memoryConfWindow/OKbutton\nwait 60\ntree UI Root/CharacterDetailWindow/CharaStatus/Pow\n"
			+ $"tap {G}/MAIN CharacterDetailMgr.tapBtn\nwait 30\ntap UI Root/MemorySelect/MemorySelectWindow/ScrollView/Grid/memorySelectBackBtnPrefab(Clone)\nwait 30\n"
			+ "tap CharacterDetailMgr/memoryConfWindow/OKbutton\nwait 60\ntree UI Root/CharacterDetailWindow/CharaStatus/Pow\n"
			+ $"tap {G}#4/LOCK3 CharacterDetailMgr.tapBtn\nwait 30\ntree UI Root/PopUpIconList(Clone)/grid\ntap UI Root/PopUpIconList(Clone)/okBtn\nwait 90\n"
			+ $"tree {G}#4\ntree {G}#5", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		// Released: the character's own power; equipped again: with the memory's, as AppMgr.statusCalc gives it;
		// the one slot released again (the list's remove button): the own power back.
		string[] trees = o.Split("> tree");
		Assert.Contains("Pow\n  Value \"53\"", trees[1]);
		Assert.Contains("Pow\n  Value \"65\"", trees[2]);
		Assert.Contains("Pow\n  Value \"53\"", trees[3]);
		Assert.Equal(3, Regex.Matches(run.ServerLog, "character/edit 200").Count);
		Assert.Matches("\"user_chara_id\":1,[^}]*\"memories\":\\[\\]", run.ServerPlayer());
		// The fourth slot (one おにぎり, of the two held) unlocks: it becomes SUB3 and the fifth is locked.
		Assert.Contains("needCountLabel \"×1\"\n    haveCountLabel \"2\"", trees[4]);
		Assert.Contains("typeLabel \"SUB3\"", trees[5]);
		Assert.Contains("typeLabel \"LOCK\"", trees[6]);
		Assert.Matches("\"user_chara_id\":1,[^}]*\"set_number\":4", run.ServerPlayer());
		Assert.Contains("\"4\":1", run.ServerPlayer());
	}

	[Fact]
	public void LockedMemoryIsKeptAndCannotBeMixMaterial()
	{
		var run = new GameRun();
		string o = run.Run(Home + $"{Menu}MemoryListBtn TeamOrganizeMenu.tapBtn\nwait 200\ntree MemoryListMgr\n"
			+ "tap MemoryListMgr/memoryListGrid/MemoryListIcon(Clone)#2\nwait 30\n"
			+ "tap UI Root/MemoryDetail(Clone)/lockButton MemoryLockButton.tapLockButton\nwait 30\ntree UI Root/MemoryDetail(Clone)\n"
			+ "tap UI Root/MemoryDetail(Clone)/closeButton\nwait 30\n" + MixSelect(0, 1) + $"tap {Mat}/ScrollView/Grid/MemoryIcon2\ntree {Mat}/SelNumBG",
			"GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("countLabel \"[FFF100FF]所持数 [FFFFFFFF]7/100\"", o);
		Assert.Equal(7, Regex.Matches(o, "MemoryListIcon\\(Clone\\) \\[tap\\]").Count);
		Assert.Contains("titleLabel \"思い出2\"", o);
		Assert.Contains("button [tap] [sprite lock_btn]", o);
		Assert.Contains("\"lock\":1", Memory(run, 2));
		// The locked memory (2) is not taken as material; the next one (3) is.
		Assert.Contains("SelValue \"0/5\"", o);
		Assert.Contains("SelValue \"1/5\"", o);
	}

	[Fact]
	public void MixRaisesLevelSpendsMaterialsAndLimitBreakRaisesMax()
	{
		const string Item = "MemoryMixMgr/itemMixWindow/";
		var run = new GameRun();
		// First the item mix: two of the three 練習ノート (MEMORY_MIX items) on the target.
		string o = run.Run(Home + $"{Menu}MemoryMixBtn TeamOrganizeMenu.tapBtn\nwait 200\ntap UI Root/MemoryTargetSelect/MemoryTargetSelectListWindow/ScrollView/Grid/MemoryIcon3\nwait 30\n"
			+ $"tap {Mix}/Tab/ItemMixOn MemoryMixMgr.tapBtn\nwait 30\ntap {Item}iconGrid/ItemMixIcon(Clone)/iconButton\nwait 30\ntap {Item}plusButtons0 ItemMixWindow.AddUseNum1\nwait 10\n"
			+ $"tap {Item}mixButton MemoryMixMgr.ItemMixConfirm\nwait 10\ntree UI Root/MessageBox(Clone)\ntap UI Root/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 60\n"
			+ $"tap UI Root/Effects/MemoryMixProduction(Clone)/Window/BG\nwait 60\ntree {Mix}/Base/Lv\ntap {Mix}/Tab/MixOn MemoryMixMgr.tapBtn\nwait 30\n"
			+ MixSelect(3, 2, 6) + $"tap {Mat}/OkBtn MemoryMaterialSelect.tapBtn\nwait 30\n"
			+ $"tap {Mix}/MixWindow/Btns/MixBtn MemoryMixMgr.tapBtn\nwait 10\ntree UI Root/MessageBox(Clone)\n"
			+ "tap UI Root/MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 60\ntap UI Root/Effects/MemoryMixProduction(Clone)/Window/BG\nwait 60\n"
			+ $"tap {Mix}/Tab/LimitBreakOn MemoryMixMgr.tapBtn\nwait 30\ntree {Mix}\n"
			+ $"tap {Mix}/LimitBreakWindow/Btns/LimitBreakBtn MemoryMixMgr.tapBtn\nwait 60\ntree UI Root/Effects", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		// The items' 50 exp each take the ★1 target (4) to Lv 2 and are spent.
		Assert.Contains("Text \"練習ノートを\\n2個消費して", o);
		Assert.Contains("Lv\n  Value \"2\"\n  MaxValue \"4\"", o);
		Assert.Contains("\"7\":1}", run.ServerPlayer());
		// Two ★4 memories give 400 exp each: the target goes on from Lv 2 to its max Lv 4.
		Assert.Contains("SelValue \"2/5\"\n  ExpValue \"800\"", o);
		Assert.Contains("装備中", o);
		Assert.Contains("MemoryNameLabel \"思い出4\"\n    Lv\n      Value \"4\"\n      MaxValue \"4\"", o);
		Assert.Contains("RequireNumLabel \"×1\"", o);
		Assert.Contains("lvLabel \"[F57200FF]4[808080FF]/30\"", o);
		Assert.Matches("\"lv\":4,[^}]*\"evol\":1", Memory(run, 4));
		Assert.Equal("", Memory(run, 3) + Memory(run, 7));
		Assert.Contains("\"items\":{\"3\":2,", run.ServerPlayer());
	}

	[Fact]
	public void AlbumShowsOwnedAndMissingAndOpensOwned()
	{
		const string Grid = "UI Root/AlbumScrollView/CenterOnChild/AlbumPage0/IconGrid/", Grid2 = "UI Root/AlbumScrollView/CenterOnChild/AlbumPage1/";
		const string Title = "tree UI Root/MemoryDetail(Clone)/screenTweenPosition/MemoryStatus(Clone)/titleLabel\n";
		var run = new GameRun();
		string o = run.Run(Home + Header + "AlbumBtn Header.tapMenuBtn\nwait 200\ntap UI Root/_SubTutorialPlayer/TutorialSerif(Clone)\nwait 30\n"
			+ $"tree UI Root/AlbumUI\ntree {Grid}MemoryListIcon7\ntap {Grid}MemoryListIcon7\nwait 30\n{Title}tap {Grid}MemoryListIcon1\nwait 30\n{Title}"
			+ $"tap UI Root/Header/Object/SceneTitleObj/Window/BackBtn\nwait 30\ntap UI Root/AlbumUI/Btn/ArrowR AlbumMgr.tapButton\nwait 60\ntree {Grid2}Index\n"
			+ $"tree {Grid2}IconGrid/MemoryListIcon1\ntap {Grid2}IconGrid/MemoryListIcon0\nwait 30\n{Title}", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("album/list 200", run.ServerLog);
		// The album's 22 numbers (memories 7 and 8 are numbers 21 and 22) on two pages, 7 owned.
		Assert.Contains("Count \"7 / 22\"", o);
		// A missing one (number 8) shows its lock and opens nothing; an owned one opens its detail.
		Assert.Contains("MemoryListIcon7 [tap]\n  memoryTexture\n  QuestionLabel \"\"\n  CircleLoading\n  lockSprite", o);
		string[] trees = o.Split("> tree");
		Assert.DoesNotContain("思い出", trees[3]);
		Assert.Contains("titleLabel \"思い出2\"", trees[4]);
		// The next page: number 22 (memory 8) missing, number 21 (memory 7) owned and opening its detail.
		Assert.Contains("Label \"2 / 2\"", trees[5]);
		Assert.Contains("MemoryListIcon1 [tap]\n  memoryTexture\n  QuestionLabel \"\"\n  CircleLoading\n  lockSprite", trees[6]);
		Assert.Contains("titleLabel \"思い出7\"", trees[7]);
	}

	// The items from login with their counts; the list's popup (no item owned) opens for a player whose
	// stones and items are all spent (set in the server's stored state) and its close button shuts it.
	[Fact]
	public void ItemListShowsLoginItemsWithCounts()
	{
		const string Items = "ItemListBtn Header.tapMenuBtn\nwait 200\n", Pop = "UI Root/PopUpExplantoryWindow(Clone)";
		var run = new GameRun();
		string o = run.Run(Home + Header + Items + "tree UI Root/ItemListPanel", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		foreach (string item in new[] { "飛翔コイン\"\n.*\n.*\"×50\"", "スポーツドリンク\"\n.*\n.*\"×3\"", "おにぎり\"\n.*\n.*\"×2\"", "リーグチケット\"\n.*\n.*\"×1\"", "ガシャチケット\"\n.*\n.*\"×1\"" })
			Assert.Matches("NameLabel \"" + item, o);
		Assert.DoesNotContain("PopUpExplantoryWindow", o);
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		File.WriteAllText(file, Regex.Replace(run.ServerPlayer().Replace("\"stone_free\":50", "\"stone_free\":0"), "\"items\":\\{[^}]*\\}", "\"items\":{}"));
		o = run.Run("wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n" + Header + Items
			+ $"tree {Pop}/Window\ntap {Pop}/Window/PopUpExplantoryCloseBtn\nwait 30\ntree {Pop}");
		Assert.DoesNotContain("Exception", o);
		Assert.DoesNotContain("NameLabel", o);
		Assert.Contains("ExplanatoryLabel \"アイテムを所持していません。\"", o);
		Assert.Contains("tree: no object " + Pop, o);
	}
}
