using System;
using System.IO;
using LocalServer;
using UnityEngine;

// Base of the tests that run the app's scripts: a fresh engine world and data folder per test,
// the server stand-in started once for the run, and the app pointed at it (bufferme current_url 2).
public abstract class AppTest : IDisposable
{
	static RunningServer server;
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
		Server.ToString();
		bufferme.SetInt("current_url", 2);
		trip_portal.AssureServer();
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(DataFolder, true); } catch (Exception) { }
	}
}
