// P3: the iOS bridges of 001_part (DllImport "__Internal", the native stand-in of stubs/iOS) called in-process.
// P4: the SDK hooks on the first scene's object (SmartBeat, Growthbeat) in a run from Title to Home.
using System;
using System.IO;
using System.Text.RegularExpressions;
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

	[Fact]
	public void IosDeviceBridgesAnswerFromThisMachine()
	{
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, CFUUIDPlugin.get().Replace("-", "").ToLowerInvariant());
		Assert.InRange(Binding.storageAvailableMb() - Utility.getMobileStorageMb(), -64, 64);	// the Android bridge's answer for the same disk
		Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
		try { Utility.setClipBoard("ID 12345"); }
		finally { Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
		Assert.Equal("ID 12345", GUIUtility.systemCopyBuffer);
		Assert.Equal("ID 12345", Clipboard.GetClipboard());
	}

	[Fact]
	public void StoreKitAnswersUnpaid()
	{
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

	[Fact]
	public void SdkHooksRunOnceFromTitleToHome()
	{
		var run = new GameRun();
		string output = run.Run("wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n"
			+ "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300", "GAME_SERVER_TUTORIAL_CLEARED", "1");
		Assert.Contains("home/info 200", run.ServerLog);
		foreach (string line in new[] { "[SmartBeat] init", "[SmartBeat] pause", "[GrowthPush] Initialize", "[GrowthPush] RequestDeviceToken",
			"[GrowthPush] ClearBadge", "[GrowthPush] TrackEvent Launch", "[GrowthPush] SetDeviceTags" })
			Assert.Single(Regex.Matches(output, Regex.Escape(line)));
	}
}
