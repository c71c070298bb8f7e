// The game's iOS bridges (DllImport "__Internal", the native stand-in of stubs/iOS).
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BridgeTests
{
	// A data folder of its own; reading it starts the engine stand-in, which links `__Internal`, as the player is up before the scripts run.
	static BridgeTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("bridge-test-").FullName);
		Assert.True(Directory.Exists(Application.persistentDataPath));
	}

	// On an iPhone the title's ID copy goes through the Clipboard bridge; the bridges that no game code calls
	// (CFUUIDPlugin, Binding, Clipboard's get, StoreKit) answer here, in this process.
	[Fact]
	public void IosBridgesAnswerThroughTheTitleAndFromThisMachine()
	{
		var run = new GameRun();
		run.Run(GameRun.ToHome, "GAME_PLATFORM", "IPhonePlayer", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		string output = run.Run("wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 60\ntap UI Root/ViewItem/Btns/InquiryBtn TitleMgr.tapBtn\nwait 30\n"
			+ "tap UI Root/InquiryWindow/Window/CopyID TitleMgr.tapBtn\nwait 30", "GAME_PLATFORM", "IPhonePlayer");
		Assert.Contains("[phone] clipboard: 000000001", output);
		Assert.DoesNotContain("Exception", output);

		Assert.Equal(SystemInfo.deviceUniqueIdentifier, CFUUIDPlugin.get().Replace("-", "").ToLowerInvariant());
		Assert.InRange(Binding.storageAvailableMb() - Utility.getMobileStorageMb(), -64, 64);	// the Android bridge's answer for the same disk
		Clipboard.SetClipboard("ID 12345");
		Assert.Equal("ID 12345", Clipboard.GetClipboard());
		Assert.Equal("ID 12345", GUIUtility.systemCopyBuffer);
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			StoreKitPlugin.init("http://127.0.0.1:1/Shop/chargestoneios", "s1");
			StoreKitPlugin.tap("s1", "coin_10");
		}
		finally { Console.SetOut(console); }
		Assert.Contains("[store] StoreKit buy product=coin_10 session=s1", log.ToString());
		Assert.Contains("UnitySendMessage naitiveCallBackError(0)", log.ToString());
	}
}
