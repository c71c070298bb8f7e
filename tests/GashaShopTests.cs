// Gasha, shop, stones and exchange, run from Home as a player runs them.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class GashaShopTests
{
	// A new player (tutorial cleared) reaches Home.
	const string Home = GameRun.ToHome;
	const string Gasha = "tap UI Root/Footer/Object/GashaBtn Footer.tapBtn\nwait 400\n";
	const string Page = "GashaMgr/m_TabObject(Clone)/m_Center/GashaPage0/m_ButtonParent/";

	// The gasha list shows the stand-in's gashas; a single draw takes 5 of the 50 stones, plays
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

	// A ten draw takes its 45 stones; after the animation the result list holds the ten memories
	// (the tenth frame's detail shows its name), and all ten are the player's.
	[Fact]
	public void TenDrawShowsTenMemories()
	{
		var run = new GameRun();
		string o = run.Run(Home + Gasha + "tap " + Page + "GashaBtn(Clone)#2/m_Button GashaBtn.TapButton\nwait 30\ntree GashaMgr/gashaConfWindow\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 300\ntap GashaAnimationMgr/skipButton/GashaSkip GashaAnimationMgr.tapBtn\nwait 60\n"
			+ "tree GashaAnimationMgr/gashaResultList\ntap GashaAnimationMgr/gashaResultList/frameList9/ResultMemory9\nwait 30\ntree UI Root/Detail", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("m_ExplanatoryLabel \"[565656FF]飛翔コインを45消費して\\nノーマルガシャを10連引きます\"", o);
		Assert.Contains("frameList9 \"\"\n    ResultMemory9 [tap]", o);
		JsonNode p = JsonNode.Parse(run.ServerPlayer());
		Assert.Equal(5, (int)p["user"]["stone_free"]);
		Assert.Equal(17, p["memories"].AsArray().Count);
		string drawn = (string)p["gasha_history"][0];
		Assert.Contains("ノーマルガシャ 10回：", drawn);
		string[] names = drawn.Substring(drawn.IndexOf('：') + 1).Split('、');
		Assert.Equal(10, names.Length);
		// The first of the highest rarity is moved to the front, so the tenth frame holds the tenth or, were that one moved, the ninth.
		Assert.True(o.Contains("titleLabel \"" + names[9] + "\"") || o.Contains("titleLabel \"" + names[8] + "\""));
	}

	// A draw on the pile-up gasha (event tab) opens the gauge; a tap stops it, its result goes to
	// gasha/gasha/pileup, and the gauge shows the points the server added.
	[Fact]
	public void PileupGaugeSendsItsResultAndShowsThePoints()
	{
		var run = new GameRun();
		string o = run.Run(Home + Gasha + "tap GashaMgr/m_TabButton(Clone)#2\nwait 30\n"
			+ "tap GashaMgr/m_TabObject(Clone)#2/m_Center/GashaPage0/m_ButtonParent/GashaBtn(Clone)/m_Button GashaBtn.TapButton\nwait 30\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 300\ntap GashaAnimationMgr/skipButton/GashaSkip GashaAnimationMgr.tapBtn\nwait 100\n"
			+ "key Mouse0\nwait 60\ntree UI Root/GashaGauge(Clone)\ntree UI Root/Detail", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("gasha/gasha/pileup 200", run.ServerLog);
		JsonNode p = JsonNode.Parse(run.ServerPlayer());
		int points = (int)p["gasha_state"]["4"]["pileup_point"];
		Assert.True(points > 0);
		Assert.Contains("getPointLabel \"+" + points + "\"\n  totalPointCounter \"" + points + "\"", o);
		Assert.Contains("AddPointLabels0 \"+" + points + "Pt\"", o);
		// The drawn memory's detail is hidden while the gauge is open (the result flow runs once, after the detail is set).
		Assert.DoesNotContain("MemoryDetail(Clone)", o);
	}

	const string Again = "wait 30\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n";
	const string Birth = "UI Root/Window/BirthDayWindow/";

	// Payment lists the products; an impossible birthday is refused, a child's is kept; under 16
	// the ¥9800 product is over the monthly limit (no purchase), the ¥120 one goes to the store,
	// which answers unpaid: the game's error, and the stones stay.
	[Fact]
	public void BuyingStonesGoesToTheStoreWhichAnswersUnpaid()
	{
		var run = new GameRun();
		string child = DateTime.Today.AddYears(-10).ToString("yyyyMMdd");
		string o = run.Run(Home + "tap UI Root/shopBtn HomeMgr.tapBtn\nwait 300\ntree UI Root/PayBtn\n"
			+ "type " + Birth + "BirthDayInputWindow/BirthDay/BirthInput 20150230\ntap " + Birth + "BirthDayInputWindow/BirthDayOkBtn BirthDayInput.tapBtn\nwait 30\ntree " + Birth + "ConfWindow\n"
			+ "tap " + Birth + "InputErrorWindow/BirthDayErrorBackBtn BirthDayInput.tapBtn\nwait 30\n"
			+ "type " + Birth + "BirthDayInputWindow/BirthDay/BirthInput " + child + "\ntap " + Birth + "BirthDayInputWindow/BirthDayOkBtn BirthDayInput.tapBtn\nwait 30\ntree " + Birth + "ConfWindow\n"
			+ "tap " + Birth + "ConfWindow/BirthDayConfOkBtn BirthDayInput.tapBtn\nwait 30\n"
			+ "tap UI Root/PayBtn/PaymentBtn2\nwait 60\ntap UI Root/Window/MoneyOverWindow/MoneyOverCloseBtn PaymentMgr.tapBtn\nwait 30\n"
			+ "tap UI Root/PayBtn/PaymentBtn0\nwait 60\ntap UI Root/Window/ConsentWindow/ConsentOkBtn PaymentMgr.tapBtn\nwait 60\ntree MessageBox(Clone)", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("MoneyValueLabel \"飛翔コイン860枚\"\n    PriceLabel \"￥9800\"", o);
		Assert.Contains("ConfWindow\n  BirthDayLabel \"\"", o);
		Assert.Contains("BirthDayLabel \"" + DateTime.Today.AddYears(-10).ToString("yyyy年MM月dd日") + "\"", o);
		Assert.Contains("[store] init products=coin_10,coin_50,coin_860", o);
		Assert.DoesNotContain("buy product=coin_860", o);
		Assert.Contains("[store] buy product=coin_10", o);
		Assert.Contains("[store] not paid: coin_10", o);
		Assert.Contains("Code:0", o);
		Assert.DoesNotContain("chargestoneandroid", run.ServerLog);
		JsonNode u = JsonNode.Parse(run.ServerPlayer())["user"];
		Assert.Equal(50, (int)u["stone_free"]);
		Assert.Equal(0, (int)u["stone_toll"]);
	}

	// The shop's box expansion takes 5 stones for 10 places; with AP down, AP recovery with a
	// stone fills it; with no stones left the box expansion shows the game's "too few stones".
	[Fact]
	public void ShopExpandsTheBoxAndRecoversApWithStones()
	{
		var run = new GameRun();
		const string Shop = "tap UI Root/Footer/Object/ShopBtn Footer.tapBtn\nwait 300\n";
		const string Box = "tap UI Root/WarehouseBtn ShopMgr.tapBtn\nwait 30\ntap UI Root/ShopWindow/ConfWindow/OKBtn ShopMgr.tapBtn\nwait 60\ntree UI Root/ShopWindow/ResultWindow\n";
		string o = run.Run(Home + Shop + Box, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("ExplanatoryLabel \"メモリー枠を拡張しました\\n メモリー枠：100→110\"", o);
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		JsonNode p = JsonNode.Parse(File.ReadAllText(file));
		Assert.Equal(110, (int)p["user"]["memory_max"]);
		Assert.Equal(45, (int)p["user"]["stone_free"]);
		// The player has since spent AP and all stones but one.
		p["user"]["ap_now"] = 10;
		p["user"]["ap_update_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		p["user"]["stone_free"] = 1;
		File.WriteAllText(file, p.ToJsonString());
		o = run.Run(Again + Shop + "tap UI Root/APRecoverBtn ShopMgr.tapBtn\nwait 30\ntap RecoverWindow/NoAPWindow/apGrid/APItemIcon(Clone)/1\nwait 30\n"
			+ "tap MessageBox(Clone)/Window/Buttons/Btn_OK\nwait 60\ntree Header/Object/APObj\n" + Box, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("APLabel \"30/30\"", o);
		Assert.Contains("ExplanatoryLabel \"飛翔コインが不足しています。\"", o);
		p = JsonNode.Parse(run.ServerPlayer());
		Assert.Equal(30, (int)p["user"]["ap_now"]);
		Assert.Equal(0, (int)p["user"]["stone_free"]);
		Assert.Equal(110, (int)p["user"]["memory_max"]);
	}

	// The item shop sells a set for 10 stones; its items go to the present box, one buy of two is left.
	[Fact]
	public void ItemShopSellsASet()
	{
		var run = new GameRun();
		string o = run.Run(Home + "tap UI Root/Footer/Object/ShopBtn Footer.tapBtn\nwait 300\ntap ShopMgr/shopItemGrid/ShopItemButton(Clone) ShopItemButton.tap\nwait 300\n"
			+ "tap ItemShopMgr/grid/ShopItem(Clone) ShopItem.tap\nwait 30\ntap ItemShopMgr/confirmWindow/OKBtn ShopItemConfirmWindow.okTap\nwait 60\ntree", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("Text \"AP回復セット\\nを購入しまし\\nた。", o);
		Assert.Contains("titleLabel \"AP回復セット\"\n      amountLabel \"あと1回\"", o);
		Assert.Contains("MoneyLabel \"40\"", o);
		JsonNode p = JsonNode.Parse(run.ServerPlayer());
		Assert.Equal(40, (int)p["user"]["stone_free"]);
		Assert.Contains(p["presents"].AsArray(), x => (string)x["explanatory"] == "AP回復セットの購入" && (int)x["reward_id"] == 4 && (int)x["value"] == 3);
	}

	// The exchange shows its tabs; two drinks become two rice balls (to the present box); the
	// limit of two then stops a third (+1 stays at two, the row shows 0回).
	[Fact]
	public void ExchangeTradesTwoOfOne()
	{
		var run = new GameRun();
		const string Item = "UI Root/ExchangeTabs/ExchangeTab(Clone)/List/Grid/ExchangeItem(Clone)", Num = "UI Root/ExchangeNumSelectPopup(Clone)";
		string o = run.Run(Home + "tap UI Root/ExchangeIcon HomeMgr.tapBtn\nwait 300\ntree UI Root/ExchangeTabs\ntap " + Item + "/ExchangeBtn ExchangeItem.OnTapExchangeBtn\nwait 30\n"
			+ "tap " + Num + "/Plus1Btn ExchangeNumSelectPopup.OnTapPlus1Btn\ntap " + Num + "/Plus1Btn ExchangeNumSelectPopup.OnTapPlus1Btn\ntree " + Num + "\n"
			+ "tap " + Num + "/ExchangeBtn ExchangeNumSelectPopup.OnTapExchangeBtn\nwait 30\ntap UI Root/ExchangeConfirmationPopup(Clone)/OkBtn ExchangeConfirmationPopup.OnTapOkBtn\nwait 60\n"
			+ "tree UI Root/ExchangeResultPopup(Clone)\ntree " + Item, "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("Label \"アイテム\"", o);
		Assert.Contains("Label \"メモリー\"", o);
		Assert.Contains("ExchangeLimitChangeLabel \"[565656FF]残り交換回数　：　2　→　[C41F00FF]0\"", o);
		Assert.Contains("ResultMessageLabel \"おにぎりを2個交換しました。", o);
		Assert.Contains("SrcItemCountLabel \"1\"\n  TgtItemLabel \"おにぎり × 1\"\n  TgtItemSprite\n  MemoryTexture\n  CanExchangeCountLabel \"0回\"", o);
		JsonNode p = JsonNode.Parse(run.ServerPlayer());
		Assert.Equal(1, (int)p["items"]["3"]);
		Assert.Equal(2, (int)p["exchanges"]["1"]);
	}

	// The server's stop flag shows the stop message, and a draw tapped behind it is refused;
	// with too few stones the confirm window says so and its button leads to buying stones.
	[Fact]
	public void GashaStopFlagAndTooFewStones()
	{
		var run = new GameRun();
		string o = run.Run(Home + Gasha + "tree MessageBox(Clone)\ntap " + Page + "GashaBtn(Clone)/m_Button GashaBtn.TapButton\nwait 30\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 100\ntree UI Root/MessageBox(Clone)#2", "GAME_SERVER_TUTORIAL_CLEARED", "1", "GAME_GASHA_STOP", "1");
		Assert.Contains("Caption \"ガシャ準備中\"", o);
		Assert.Contains("Text \"ただいまガシ\\nャは準備中で\\nす。\\nしばらくお待\\nちください。\\nタイトル画面", o);
		string file = Directory.GetFiles(run.ServerData, "player_*.json")[0];
		JsonNode p = JsonNode.Parse(File.ReadAllText(file));
		Assert.Equal(50, (int)p["user"]["stone_free"]);
		Assert.Equal(7, p["memories"].AsArray().Count);
		p["user"]["stone_free"] = 3;	// the player has since spent all but 3
		File.WriteAllText(file, p.ToJsonString());
		o = run.Run(Again + Gasha + "tap " + Page + "GashaBtn(Clone)/m_Button GashaBtn.TapButton\nwait 30\ntree GashaMgr/gashaConfWindow\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 300\ntree UI Root/PayBtn", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("m_ExplanatoryLabel \"[565656FF]飛翔コインを5消費します\\n\\n[C41F00FF]飛翔コインが足りません\"", o);
		Assert.Contains("m_ConfOklabel \"購買部へ\"", o);
		Assert.Contains("MoneyValueLabel \"飛翔コイン10枚\"", o);
		Assert.DoesNotContain("gasha/gasha 200", run.ServerLog);
		Assert.Equal(3, (int)JsonNode.Parse(run.ServerPlayer())["user"]["stone_free"]);
	}

	// A draw on the scratch gasha (page 1) leaves a scratch card; after the draw the scratch opens,
	// a tapped bottle (gasha/gasha/scratch) shows its reward, which goes to the present box.
	[Fact]
	public void ScratchDrawOpensTheScratchAndABottleShowsItsReward()
	{
		var run = new GameRun();
		const string Scratch = "UI Root/GashaScratch(Clone)";
		string o = run.Run(Home + Gasha + "tap GashaMgr/RightBtn GashaMgr.tapRightBtn\nwait 30\n"
			+ "tap " + Page.Replace("GashaPage0", "GashaPage1") + "GashaBtn(Clone)/m_Button GashaBtn.TapButton\nwait 30\ntree GashaMgr/gashaConfWindow\n"
			+ "tap GashaMgr/gashaConfWindow/GoGashaBtn GashaMgr.tapBtn\nwait 300\ntap GashaAnimationMgr/skipButton/GashaSkip GashaAnimationMgr.tapBtn\nwait 200\n"
			+ "tree " + Scratch + "\nkey Mouse0\nwait 200\ntap " + Scratch + "/bottles1 GashaScratch.tapBottle\nwait 150\ntree " + Scratch + "/PopUpExplantoryWindow(Clone)", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("m_ExplanatoryLabel \"[565656FF]飛翔コインを10消費します\"", o);
		Assert.Contains("tapSelectLabel \"タップしてボトルを選択！\"", o);
		Assert.Contains("\n  bottles2\n", o);	// the card's three positions stand each with a bottle
		Assert.Contains("gasha/gasha/scratch 200", run.ServerLog);
		JsonNode p = JsonNode.Parse(run.ServerPlayer());
		Assert.Equal(40, (int)p["user"]["stone_free"]);
		JsonNode won = null;
		foreach (JsonNode x in p["presents"].AsArray())
			if ((string)x["explanatory"] == "スクラッチガシャのスクラッチ報酬") won = x;
		Assert.NotNull(won);
		Assert.Contains("TitleLabel \"おまけ報酬獲得\"", o);
		Assert.Contains("ExplanatoryLabel \"" + (string)won["name"] + " × " + (int)won["value"] + "\"", o);
		Assert.Contains("ExplanatoryLabel \"プレゼントBOXに送られました\"", o);
	}
}
