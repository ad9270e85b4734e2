// The host program: starts the game at MainMenu, then reads commands from standard input, one a line,
// while the frames run at 30 a second of real time (speed N runs them N times faster).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = "game.prefs";
		for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--prefs") prefs = args[i + 1];
		var clock = Stopwatch.StartNew();
		double next = 0;
		Host host = null;
		Action frame = () =>
		{
			double wait = next - clock.Elapsed.TotalMilliseconds;
			if (wait > 0) Thread.Sleep((int)wait);
			next = Math.Max(next, clock.Elapsed.TotalMilliseconds - 100) + 1000.0 / 30.0 / (host == null ? 1f : host.Speed);
			EngineHost.Step();
		};
		host = new Host(prefs);
		host.RunFrames = n => { for (int i = 0; i < n; i++) frame(); };
		Console.WriteLine("ready: " + Application.loadedLevelName);

		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!lines.IsCompleted)
		{
			string line;
			if (!lines.TryTake(out line)) { frame(); continue; }
			if (line.Trim() == "quit") break;
			Console.WriteLine("> " + line);
			Console.WriteLine(host.Execute(line));
		}
		PlayerPrefs.Save();
	}
}
