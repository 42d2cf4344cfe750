// Stand-ins for the analytics and social SDKs the capsule calls: Unity Analytics, Firebase
// Analytics, the Facebook SDK for Unity and the Android local-notifications plugin. Each logs what
// it was given and keeps it for a reader; none sends anything.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

	public static class Analytics
	{
		public static readonly List<string> events = new List<string>();
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			events.Add(customEventName);
			Debug.Log("Analytics.CustomEvent: " + customEventName);
			// This stub always returns Ok; Unity Analytics can also return NotInitialized or
			// AnalyticsDisabled, and its enum has more values.
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			events.Add(customEventName + " {" + data + "}");
			Debug.Log("Analytics.CustomEvent: " + customEventName + " {" + data + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static readonly List<string> events = new List<string>();
		public static void LogEvent(string name) { events.Add(name); Debug.Log("FirebaseAnalytics.LogEvent: " + name); }
		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			events.Add(name + " " + parameterName + "=" + parameterValue);
			Debug.Log("FirebaseAnalytics.LogEvent: " + name + " " + parameterName + "=" + parameterValue);
		}
	}
}

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("FB.Init");
			// The callback runs at once, inside Init; the Facebook SDK calls it only after
			// initialization finishes.
			onInitComplete?.Invoke();
		}
		public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			// valueToSum and parameters are dropped here; the Facebook SDK sends them with the
			// event.
			Debug.Log("FB.LogAppEvent: " + logEvent);
		}
	}
}

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

	public static class NotificationManager
	{
		/// <summary>Notifications scheduled and not cancelled.</summary>
		public static readonly List<string> scheduled = new List<string>();
		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			scheduled.Add(title + ": " + message);
			Debug.Log("Notification in " + delay.TotalSeconds + " s: " + title + ": " + message);
			return scheduled.Count;
		}
		public static void CancelAll() { scheduled.Clear(); Debug.Log("Notifications cancelled"); }
	}
}
