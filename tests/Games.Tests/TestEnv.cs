using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh player: no objects, time at 0, an empty persistent folder, the SDK
/// stand-ins and the shared statics reset, and the log kept for the test to read.
/// </summary>
public abstract class TestEnv : IDisposable
{
	protected readonly List<string> log = new List<string>();
	protected readonly string saveDir;

	protected TestEnv()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		saveDir = Path.Combine(Path.GetTempPath(), "games-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir);
		Environment.SetEnvironmentVariable("WEB_STAND_IN", null);
		Engine.Reset();
		GoogleMobileAds.Api.RewardBasedVideoAd.ResetInstance();
		Assets.SimpleAndroidNotifications.NotificationManager.scheduled.Clear();
		Application.openedURLs.Clear();
		// A fresh player has no handlers on the ad wrapper's and the options menu's static events; the
		// scenes of earlier tests in this process left theirs (a reward would reach every earlier board).
		foreach (Type type in new[] { typeof(SELRETECAds), typeof(Common_OptionsMenu) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
		Application.logMessageReceived += Record;
	}

	void Record(string condition, string stackTrace, LogType type) { log.Add((type == LogType.Log ? "" : type + ": ") + condition); }

	/// <summary>Exceptions and errors logged so far.</summary>
	protected IEnumerable<string> Faults() { return log.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error")); }

	public virtual void Dispose()
	{
		Application.logMessageReceived -= Record;
		Engine.Reset();
		Environment.SetEnvironmentVariable("WEB_STAND_IN", null);
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
