// The start: the player loads Title, which sends title/prelogin to the server stand-in and shows the version.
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
	}
}
