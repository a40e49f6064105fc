using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LocalServer;
using UnityEngine;

// Base of the tests that run the app's scripts: a fresh engine world and data folder per test,
// the app's static fields back to their first values (as at a fresh start of the app), the server
// stand-in started once for the run with an empty store per test, and the app pointed at it
// (bufferme current_url 2, and the outside hosts the start maps to it).
public abstract class AppTest : IDisposable
{
	static RunningServer server;
	static List<KeyValuePair<FieldInfo, object>> appStatics;
	protected readonly string DataFolder;

	protected static RunningServer Server
	{
		get
		{
			if (server == null)
				server = ServerStandIn.Start(2573, 44300);
			return server;
		}
	}

	protected AppTest()
	{
		Host.Reset();
		DataFolder = Path.Combine(Path.GetTempPath(), "apptest_" + Guid.NewGuid().ToString("N"));
		Host.SetDataFolder(DataFolder);
		RestoreAppStatics();
		Server.ToString();
		lock (ServerStandIn.Store.Sync)
		{
			ServerStandIn.Store.Data = new StoreData();
			ServerStandIn.Store.Requests.Clear();
		}
		Program.UseLocalServer();
		trip_portal.AssureServer();
	}

	static void RestoreAppStatics()
	{
		if (appStatics == null)
		{
			appStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(bufferme).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral)
						appStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
			return;
		}
		foreach (var pair in appStatics)
		{
			if (!pair.Key.IsInitOnly)
				pair.Key.SetValue(null, Copy(pair.Value));
			else if (pair.Value is IList && !(pair.Value is Array))
			{
				var list = (IList)pair.Key.GetValue(null);
				list.Clear();
				foreach (object item in (IList)pair.Value) list.Add(item);
			}
			else if (pair.Value is IDictionary)
			{
				var dictionary = (IDictionary)pair.Key.GetValue(null);
				dictionary.Clear();
				foreach (DictionaryEntry entry in (IDictionary)pair.Value) dictionary.Add(entry.Key, entry.Value);
			}
		}
	}

	// A fresh copy of an array or generic collection, so that what a test adds never reaches the saved value.
	static object Copy(object value)
	{
		if (value is Array) return ((Array)value).Clone();
		Type type = value == null ? null : value.GetType();
		if (value is IEnumerable && type.IsGenericType
			&& type.GetConstructors().Any(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsAssignableFrom(type)))
			return Activator.CreateInstance(type, value);
		return value;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(DataFolder, true); } catch (Exception) { }
	}
}
