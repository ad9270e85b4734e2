// Stand-in for Prime31's Flurry analytics plug-in (FlurryAnalytics): events print one line each.
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting) { }
		public static void onEndSession() { }
		public static void logEvent(string eventName) { logEvent(eventName, false); }
		public static void logEvent(string eventName, bool isTimed) { EngineHost.Print("[flurry] " + eventName); }
	}
}
