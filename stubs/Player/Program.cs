// Stands in for the Unity player (the engine is not available here): brings up the server stand-in, points the app at it, boots the first scene and runs frames until the first screen after the boot.
using System;
using System.IO;
using System.Net.Sockets;
using LocalServer;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public const int HttpPort = 2573;
	public const int AccountPort = 44300;

	/// <summary>Hosts outside this machine that the scripts name and the server stand-in answers: the connection test, the IP look-ups, maps and places.</summary>
	public static readonly string[] OutsideHosts = { "www.google.com", "ipinfo.io", "ip-api.com", "maps.googleapis.com" };

	/// <summary>dotnet run --project stubs/Player [-- dataFolder [timeoutSeconds]]; the data folder defaults to playerdata beside the program.</summary>
	public static int Main(string[] args)
	{
		string dataFolder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "playerdata"));
		float timeout = args.Length > 1 && float.TryParse(args[1], out float t) ? t : 60f;

		RunningServer server = null;
		if (IsListening(HttpPort))
			Console.WriteLine("[player] a server is listening on 127.0.0.1:" + HttpPort + ": using it");
		else
		{
			Directory.CreateDirectory(dataFolder);
			server = ServerStandIn.Start(HttpPort, AccountPort, Path.Combine(dataFolder, "server.json"));
			Console.WriteLine("[player] server stand-in started on 127.0.0.1:" + server.HttpPort + " and :" + server.AccountPort);
		}
		try
		{
			Host.Reset();
			Host.SetDataFolder(dataFolder);
			Console.WriteLine("[player] data folder " + dataFolder);
			UseLocalServer();
			BootScenes.SceneMade = name => Console.WriteLine("[player] scene loaded: " + name);
			BootScenes.Boot();
			bool reached = Host.RunUntil(AtFirstScreen, timeout);
			if (reached) Host.RunFor(1f);
			Host.Quit();
			string scene = SceneManager.GetActiveScene().name;
			if (!reached || !AtFirstScreen())
			{
				Console.WriteLine("[player] the first screen was not reached within " + timeout + " s (scene: " + scene + ")");
				return 1;
			}
			Console.WriteLine("[player] first screen reached: " + scene);
			return 0;
		}
		finally
		{
			if (server != null) server.Stop();
		}
	}

	/// <summary>Points the app at the local server: bufferme's current_url 2 is the code's own http://localhost:2573/api/; the outside hosts go to it too.</summary>
	public static void UseLocalServer()
	{
		bufferme.SetInt("current_url", 2);
		bufferme.Save();
		foreach (string host in OutsideHosts) Host.OutsideHosts[host] = HttpPort;
	}

	/// <summary>The boot is over when the start screen or the game list is showing.</summary>
	public static bool AtFirstScreen()
	{
		string scene = SceneManager.GetActiveScene().name;
		return scene == "startscreen" || scene == "GameList";
	}

	public static bool IsListening(int port)
	{
		try
		{
			using (TcpClient client = new TcpClient())
				return client.ConnectAsync("127.0.0.1", port).Wait(500) && client.Connected;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
