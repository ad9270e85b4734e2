// Shared set-up for the rule tests: an empty world, empty prefs, the game's statics reset, output captured.
using System.IO;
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
}
