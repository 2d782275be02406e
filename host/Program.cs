// Starts the game at LoadingScreen and runs the commands read from standard input, one a line.
// Usage: dotnet run --project host [-- PREFS_FILE]   (prefs default to game.prefs in the current folder)
using System;

public static class Program {
	public static void Main (string[] args) {
		GameHost host = new GameHost (args.Length > 0 ? args[0] : "game.prefs");
		host.Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			if (!host.Run (line)) return;
		}
		host.Quit ();
	}
}
