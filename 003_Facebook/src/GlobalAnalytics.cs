/*
 * The app's wrapper of its analytics service (sessions, screens, events, user data). No analytics
 * service is called here: each call writes a line to the log and nothing is sent.
 */
using System;
using UnityEngine.Analytics;

public static class GlobalAnalytics
{
	/// <summary>
	/// The analytics tracker of the session; null until StartSession.
	/// </summary>
	public static object GAV3;

	public static void StartSession()
	{
		if (GAV3 == null)
		{
			GAV3 = new object();
		}
		logger.LogText("Analytics: session start");
	}

	public static void LogScene(string scene)
	{
		logger.LogText("Analytics: screen " + scene);
	}

	public static void LogEvent(string eventname, string label = "", object value = null)
	{
		logger.LogText("Analytics: event " + eventname + (string.IsNullOrEmpty(label) ? string.Empty : " " + label) + (value == null ? string.Empty : " = " + value));
	}

	public static void LogUserData(Gender gender, int birthyear, Guid userid)
	{
		logger.LogText("Analytics: user " + userid + " " + gender + " " + birthyear);
	}
}
