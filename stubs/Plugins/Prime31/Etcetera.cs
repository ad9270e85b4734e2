// Stand-in for Prime31's Etcetera plug-in on Android (EtceteraAndroid, EtceteraAndroidManager): native alerts
// print and stay open until the host answers; email composer, web view, review prompt and local notifications print.
using System;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		/// <summary>Raised with the text of the button pressed on a native alert.</summary>
		public static event Action<string> alertButtonClickedEvent;

		internal static void RaiseAlertButtonClicked(string button) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(button); }
	}

	public static class EtceteraAndroid
	{
		static string[] alertButtons;

		/// <summary>Host hook: the open alert's line as printed, or null when none is open.</summary>
		public static string openAlert { get; private set; }

		public static void showAlert(string title, string message, string positiveButton) { showAlert(title, message, positiveButton, null); }

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			alertButtons = negativeButton == null ? new[] { positiveButton } : new[] { positiveButton, negativeButton };
			openAlert = "[alert] " + title + ": " + message + " [" + string.Join("|", alertButtons) + "]";
			EngineHost.Print(openAlert);
		}

		/// <summary>Host hook: presses a button of the open alert (closing it) and raises alertButtonClickedEvent.
		/// False when no alert is open or it has no such button.</summary>
		public static bool answerAlert(string button)
		{
			if (openAlert == null || Array.IndexOf(alertButtons, button) < 0) return false;
			openAlert = null;
			alertButtons = null;
			EtceteraAndroidManager.RaiseAlertButtonClicked(button);
			return true;
		}

		public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
		{
			EngineHost.Print("[email] to " + toAddress + ": " + subject);
		}

		public static void showWebView(string url) { EngineHost.Print("[url] " + url); }

		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isTest)
		{
			EngineHost.Print("[review] " + title + ": " + message);
		}

		static int lastNotificationId;

		/// <summary>Schedules a local notification; returns its id.</summary>
		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
		{
			EngineHost.Print("[notification] in " + secondsFromNow + " s: " + title + ": " + subtitle);
			return ++lastNotificationId;
		}
	}
}
