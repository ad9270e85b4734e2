// Stand-in for the Everyplay gameplay-recording plug-in: keeps the recording and paused flags (a paused recording
// is not recording) and the metadata; starting, stopping and playing the last recording print.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	static bool recording, paused;
	static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static void StartRecording() { recording = true; paused = false; EngineHost.Print("[everyplay] start recording"); }
	public static void StopRecording() { recording = false; paused = false; EngineHost.Print("[everyplay] stop recording"); }
	public static void PauseRecording() { paused |= recording; recording = false; }
	public static bool IsRecording() { return recording; }
	public static bool IsPaused() { return paused; }
	public static void SetMetadata(string key, object val) { metadata[key] = val; }
	public static void PlayLastRecording() { EngineHost.Print("[everyplay] play last recording"); }
}
