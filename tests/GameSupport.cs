using System;
using System.IO;
using UnityEngine;

// Installs a sample game (stubs/Server/SampleGames) where the app's download code leaves it and loads it with the
// app's own code, so that a challenge or mini-game scene script can run. Call after AppTest's set-up.
public static class GameSupport
{
	/// <summary>Picture-map game: one challenge of each type and all mini-games.</summary>
	public const string PictureGame = "11111111-1111-1111-1111-111111111111";
	/// <summary>GPS-map game: treasure hunt and a Bluetooth beacon challenge.</summary>
	public const string GpsGame = "22222222-2222-2222-2222-222222222222";
	/// <summary>Code-entry game with a game time limit.</summary>
	public const string CodeGame = "55555555-5555-5555-5555-555555555555";

	public static string GameFolder(string gameId)
	{
		return Application.persistentDataPath + "/" + gameId;
	}

	/// <summary>The persistent object the splash scene makes ("permanent_overallinterface"), with the components the game scripts reach through overallinterface.GetOver().</summary>
	public static overallinterface MakeOverall(bool connected = true)
	{
		GameObject found = GameObject.Find("permanent_overallinterface");
		if (found != null)
			return found.GetComponent<overallinterface>();
		GameObject over = new GameObject("overallinterface");
		GameObject cam = Child(over, "Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Child(over, "TimerCanvas").AddComponent<Canvas>();
		over.AddComponent<AudioSource>();
		over.AddComponent<BrandData>();
		over.AddComponent<checkinternet>().connected = connected;
		over.AddComponent<bufferme>();
		over.AddComponent<localization>();
		overallinterface.myself = null;
		overallinterface result = over.AddComponent<overallinterface>();
		over.GetComponent<checkinternet>().connected = connected;
		return result;
	}

	/// <summary>Puts the game's folder where DownloadAndDecompress extracts the zip (persistentDataPath/&lt;id&gt;/, GameDefinition.xml at its top) and makes its installed marker folder &lt;id&gt;/&lt;id&gt;.</summary>
	public static void Install(string gameId)
	{
		string source = Path.Combine(AppContext.BaseDirectory, "SampleGames", gameId);
		string target = GameFolder(gameId);
		foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(target, Path.GetRelativePath(source, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to, true);
		}
		Directory.CreateDirectory(target + "/" + gameId);
	}

	/// <summary>Makes the game current as StaticHelper.PlayGame does and loads it with overallinterface.LoadRealGameDetails (GameDefinition.xml, progress, GameSaver).</summary>
	public static void Load(string gameId)
	{
		bufferme.SetString("current_gamecode", gameId);
		overallinterface._CURRENTGAME = gameId;
		overallinterface.lastLoadRealGameDetailsScene = string.Empty;
		overallinterface.LoadRealGameDetails();
	}

	/// <summary>MakeOverall, Install and Load in one: the state the game's scenes start from.</summary>
	public static overallinterface Play(string gameId)
	{
		overallinterface over = MakeOverall();
		Install(gameId);
		Load(gameId);
		return over;
	}

	/// <summary>A UI child object (with a RectTransform) of parent, or a root object when parent is null.</summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}
}
