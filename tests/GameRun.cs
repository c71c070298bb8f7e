// Runs the game as a user runs it: example/run starts the server stand-in and the player on Title
// with a command file; each run gets folders of its own for the player's and the server's data.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun
{
	public static readonly string Root = FindRoot();
	public readonly string Dir = Directory.CreateTempSubdirectory("game-test-").FullName;
	public string Output, ServerLog;

	static string FindRoot()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "Game.csproj"))) d = Path.GetDirectoryName(d);
		return d;
	}

	/// <summary>A new player's way from Title to Home (the server's tutorial-cleared setting): the caution, touch to start, the consent.</summary>
	public const string ToHome = "wait 30\ntap UI Root/FirstCaution(Clone)/Filter\nwait 200\ntap TitleMgr/titleCall TitleMgr.onStart\nwait 300\n"
		+ "tap UI Root/RuleConfPopUp(Clone)/RuleOKBtn TitleMgr.tapBtn\nwait 300\n";

	public string PlayerData => Path.Combine(Dir, "player");
	public string ServerData => Path.Combine(Dir, "server");

	/// <summary>Runs the commands (one a line; quit is added) and keeps what the player printed and the server logged.</summary>
	public string Run(string commands, params string[] settings)
	{
		string file = Path.Combine(Dir, "commands.txt");
		File.WriteAllText(file, commands + "\nquit\n");
		var psi = new ProcessStartInfo("bash", Path.Combine(Root, "example", "run") + " " + file) { RedirectStandardOutput = true, RedirectStandardError = true };
		psi.Environment["GAME_DATA_PATH"] = PlayerData;
		psi.Environment["GAME_SERVER_DATA"] = ServerData;
		psi.Environment["GAME_SERVER_LOG"] = Path.Combine(Dir, "server.log");
		// The daily login bonus's panel covers Home until three taps close it: off unless a test turns it on.
		psi.Environment["GAME_SERVER_LOGIN_BONUS"] = "0";
		for (int i = 0; i + 1 < settings.Length; i += 2) psi.Environment[settings[i]] = settings[i + 1];
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			Output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(300000), "the player did not end");
			Output += err.Result;
		}
		ServerLog = File.ReadAllText(Path.Combine(Dir, "server.log"));
		return Output;
	}

	/// <summary>The server stand-in's stored state of the one player it holds.</summary>
	public string ServerPlayer() => File.ReadAllText(Directory.GetFiles(ServerData, "player_*.json")[0]);
}
