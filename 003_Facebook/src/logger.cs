/*
 * The app's trace log: every line goes to the console and is kept (the last MaxLines) so that
 * SendLog can hand the session's log over when the user or a crash asks for it. Times printed by
 * the ...WithTime calls are seconds since Initiate or the last Reset (each scene fader resets it).
 * SendLog has no log service to post to here: it writes the kept log to the console only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class logger
{
	/// <summary>
	/// Debug levels of the LogText(string, int) overload; scripts pass NOTSET (or its value 0).
	/// </summary>
	public static class debugtype
	{
		public const int NOTSET = 0;
	}

	public const int MaxLines = 1000;

	private static readonly List<string> lines = new List<string>();
	private static DateTime starttime = DateTime.Now;
	private static bool initiated;

	/// <summary>
	/// Starts the session log (at app start and when the app comes back from pause).
	/// </summary>
	public static void Initiate()
	{
		lock (lines)
		{
			if (!initiated)
			{
				initiated = true;
				starttime = DateTime.Now;
			}
		}
		Add("--- log " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), LogType.Log);
	}

	public static void LogText(string text, int type = debugtype.NOTSET)
	{
		Add(text, LogType.Log);
	}

	public static void LogText(string text, LogType type)
	{
		Add(text, type);
	}

	public static void LogTextWithTime(string text, LogType type = LogType.Log)
	{
		Add("[" + Elapsed() + "] " + text, type);
	}

	public static void ShowLogTextWithTime(string text)
	{
		Add("[" + Elapsed() + "] " + text, LogType.Log);
	}

	/// <summary>
	/// Restarts the clock of the ...WithTime lines; the kept lines stay.
	/// </summary>
	public static void Reset()
	{
		lock (lines)
		{
			starttime = DateTime.Now;
		}
	}

	/// <summary>
	/// The kept lines, oldest first.
	/// </summary>
	public static string GetLog()
	{
		lock (lines)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in lines)
			{
				sb.Append(line).Append('\n');
			}
			return sb.ToString();
		}
	}

	public static void SendLog()
	{
		Debug.Log("SendLog:\n" + GetLog());
	}

	private static string Elapsed()
	{
		lock (lines)
		{
			return (DateTime.Now - starttime).TotalSeconds.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	private static void Add(string text, LogType type)
	{
		lock (lines)
		{
			lines.Add(text);
			if (lines.Count > MaxLines)
			{
				lines.RemoveAt(0);
			}
		}
		switch (type)
		{
		case LogType.Error:
		case LogType.Exception:
		case LogType.Assert:
			Debug.LogError(text);
			break;
		case LogType.Warning:
			Debug.LogWarning(text);
			break;
		default:
			Debug.Log(text);
			break;
		}
	}
}
