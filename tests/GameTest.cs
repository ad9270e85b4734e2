// Shared set-up for the rule tests: an empty world, empty prefs, the game's statics reset, output captured;
// and for the jobs played in the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		EngineHost.Reset();
		EngineHost.Out = output;
		PlayerPrefs.DeleteAll();
		ScoreManager.Reset();
		ScoreManager.clear();
		ScoreManager.lastLevel = "Level1";
		StoreManager.credited = false;
	}

	protected static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	protected static MultiplayerMGR Mgr() { return Make<MultiplayerMGR>("MultiplayerMGR"); }

	/// <summary>A loopback port free now (the web server stand-in takes no port 0).</summary>
	internal static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}

/// <summary>The jobs played in the host: a fresh prefs file, the host at MainMenu, typed commands.</summary>
public abstract class HostTest : GameTest
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	protected Host host;

	protected void StartHost(IEnumerable<string> prefs)
	{
		File.WriteAllLines(prefsFile, prefs);
		host = new Host(prefsFile);
	}

	protected string Run(params string[] commands) { return string.Join("\n", commands.Select(c => host.Execute(c))); }
}
