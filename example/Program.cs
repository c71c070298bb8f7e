// The host's part of the start: what Unity's player does on a phone. It loads the game's scripts,
// starts the engine stand-in on the first scene, Title, with the SDK components that sit on an
// object of that scene (SmartBeat, Growthbeat), and runs the frame loop with the text player,
// reading commands from the file named by the first argument or from standard input.
using System.IO;
using UnityEngine;

class Program
{
	static void Main(string[] args)
	{
		TextReader commands = args.Length > 0 ? File.OpenText(args[0]) : System.Console.In;
		Player.Run("Title", commands, () =>
		{
			GameObject sdk = new GameObject("SDK");
			Object.DontDestroyOnLoad(sdk);
			sdk.AddComponent<SmartBeat.SmartBeatBehaviour>();
			sdk.AddComponent<GrowthbeatComponent>();
		});
	}
}
