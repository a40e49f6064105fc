using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Installs the sample picture-map game and opens one challenge scene with the objects it looks up.
public static class ChallengeSupport
{
	public const string Game1 = "11111111-1111-1111-1111-111111111111";

	// Copies the sample game into the data folder, makes the persistent overallinterface and the score counter
	// prefab, then loads the scene with build making its objects. Returns nothing: the scene's scripts run.
	public static void Open(int challengenr, string scene, Action build, bool keepSave = false, string game = Game1)
	{
		overallinterface.lastLoadRealGameDetailsScene = string.Empty;
		overallinterface.challenge = null;
		rewardScript.dataToDisplay = null;
		countscore.CounterInterrupt = false;
		bufferme.DeleteKey("infooverlay");
		CopyDir(Path.Combine(AppContext.BaseDirectory, "SampleGames", game), Path.Combine(Application.persistentDataPath, game));
		if (!keepSave) File.Delete(Path.Combine(Application.persistentDataPath, game, "game.sav"));
		bufferme.SetString("current_gamecode", game);
		bufferme.SetString("current_languagecode", "en");
		bufferme.SetString("current_userid", "u1");
		bufferme.SetInt("current_challengenr", challengenr);
		overallinterface._CURRENTGAME = game;
		GameObject over = CatalogueSupport.MakeOverall();
		overallinterface.GetOver().GetComponent<overallinterface>().AddSceneToStack("game_challengemap");
		overallinterface.LoadRealGameDetails();
		overallinterface.FillInChallengeNodeFromChallengeNr(-1);
		GameObject counter = new GameObject("ScoreCounterWithRewards");
		GameObject text = Child(counter, "scorecounter_text");
		text.AddComponent<UnityEngine.UI.Text>();
		text.AddComponent<countscore>();
		Host.RegisterPrefab("Scene_Parts/rewards/ScoreCounterWithRewards", counter);
		Host.SceneBuilder = name => { if (name == scene) build(); };
		overallinterface.lastloadedlevelname = scene;
		Host.LoadScene(scene);
	}

	// Makes (or finds) the child at a "a/b/c" path below parent; a null parent starts at the scene root.
	public static GameObject Child(GameObject parent, string path)
	{
		GameObject go = parent;
		foreach (string part in path.Split('/'))
		{
			Transform found = go == null ? null : go.transform.Find(part);
			GameObject next = found != null ? found.gameObject : (go == null ? GameObject.Find(part) : null);
			if (next == null)
			{
				next = new GameObject(part);
				if (go != null) next.transform.SetParent(go.transform, false);
			}
			go = next;
		}
		return go;
	}

	public static T Add<T>(GameObject parent, string path) where T : Component
	{
		GameObject go = Child(parent, path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static string Score { get { return bufferme.GetInt("score_" + Game1).ToString(); } }

	// Waits for the score counter, checks it shows the score, presses its OK, and waits for the next scene.
	public static string FinishCounter(string scene)
	{
		Host.RunUntil(() => (GameObject.Find("scorecounter_text") != null && GameObject.Find("scorecounter_text").GetComponent<countscore>().counted) || SceneManager.GetActiveScene().name != scene, 20);
		GameObject t = GameObject.Find("scorecounter_text");
		string shown = t == null ? null : t.GetComponent<UnityEngine.UI.Text>().text;
		if (t != null) t.GetComponent<countscore>().OkButtonPressed();
		Xunit.Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != scene, 20), "the challenge ends " + shown + " " + overallinterface.loadedLevelname() + " " + Time.time);
		return shown;
	}

	// The challenge state and answer saved in the game's save file.
	public static string Saved(int challengenr)
	{
		string sav = File.ReadAllText(Path.Combine(Application.persistentDataPath, Game1, "game.sav"));
		var dict = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(sav);
		return dict["challengestate" + challengenr] + ":" + dict["challengeanswer" + challengenr];
	}

	// How many stats the app has stacked to send.
	public static int Stats()
	{
		int n = 0;
		foreach (string f in Directory.GetFiles(Application.persistentDataPath, "*statfile.txt"))
			n += ((System.Collections.IList)MiniJSON.Json.Deserialize(File.ReadAllText(f))).Count;
		return n;
	}

	// How many stats the app has logged: stacked to send, being sent, or already received by the server
	// (checkinternet goes online at start, as on a device, so ServerConnector uploads the stack).
	public static int LoggedStats()
	{
		return StatJsons().Count;
	}

	// The JSON of each stat the app logged, oldest first: those the server received, then those being sent, then those stacked.
	public static System.Collections.Generic.List<string> StatJsons()
	{
		var all = new System.Collections.Generic.List<string>();
		lock (LocalServer.ServerStandIn.Store.Sync)
			foreach (var r in LocalServer.ServerStandIn.Store.Data.Stats) all.Add(r.Json);
		foreach (string pattern in new[] { "*statfile_sending.txt", "*statfile.txt" })
			foreach (string f in Directory.GetFiles(Application.persistentDataPath, pattern))
				foreach (System.Collections.IDictionary entry in (System.Collections.IList)MiniJSON.Json.Deserialize(File.ReadAllText(f)))
					all.Add((string)entry["json"]);
		return all;
	}

	static void CopyDir(string from, string to)
	{
		foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
			Directory.CreateDirectory(dir.Replace(from, to));
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			File.Copy(file, file.Replace(from, to), true);
	}
}
