// The start: the player loads Title, which sends title/prelogin to the server stand-in and shows the version;
// the SDK hooks on the first scene's object (SmartBeat, Growthbeat) run once.
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleShowsVersionAfterPrelogin()
	{
		var run = new GameRun();
		string output = run.Run("wait 60\ntree");
		Assert.Contains("VerLabel \"Version", output);
		Assert.Contains("prelogin result:ON_SERVICE", output);
		Assert.Contains("title/prelogin 200", run.ServerLog);
		Assert.DoesNotContain("Exception", output);
		foreach (string line in new[] { "[SmartBeat] init", "[SmartBeat] pause", "[GrowthPush] Initialize", "[GrowthPush] RequestDeviceToken",
			"[GrowthPush] ClearBadge", "[GrowthPush] TrackEvent Launch", "[GrowthPush] SetDeviceTags" })
			Assert.Single(Regex.Matches(output, Regex.Escape(line)));
	}
}
