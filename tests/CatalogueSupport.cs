using System;
using System.Collections.Generic;
using System.Linq;
using LocalServer;
using UnityEngine;

// Scene objects and server look-ups the catalogue tests share.
public static class CatalogueSupport
{
	public const string Game1 = "11111111-1111-1111-1111-111111111111";
	public const string PasswordGame = "33333333-3333-3333-3333-333333333333";
	public const string PricedGame = "44444444-4444-4444-4444-444444444444";

	// Requests the server received whose path contains the text.
	public static List<string> Requests(string contains)
	{
		Store store = ServerStandIn.Store;
		lock (store.Sync)
			return store.Requests.Where(r => r.Path.IndexOf(contains, StringComparison.OrdinalIgnoreCase) >= 0).Select(r => r.Method + " " + r.Path + " " + r.Status).ToList();
	}

	// Clears the scripts' static state the catalogue jobs keep between scenes.
	public static void ResetStatics()
	{
		gamelistwebview.webView = null;
		gamelistwebview.urlschemecheckedonce = false;
		gamelistwebview.webviewrequestedunity = false;
		gamelistwebview.lastMergeLocalDLHTML = 0f;
		gamelistwebview.mergegameid = null;
		gamelistwebview.detailsForRedirect = null;
		gamelists.fetchingtimeout = 0f;
		overallinterface.IamInAGame = false;
		overallinterface.lastloadedlevelname = "splash";
		StaticHelper.AutoPlay = false;
		ServerConnector.completelist = null;
		StaticHelper.AutocompleteListOfGameNames = null;
	}

	// The persistent object the boot scene leaves: brand data, internet check and overallinterface.
	public static GameObject MakeOverall()
	{
		bufferme.SetInt("IP_Location_detected", 1);
		splashscreen.CreateEmptyHtmlFile();
		GameObject over = new GameObject("overallinterface");
		new GameObject("TimerCanvas").transform.SetParent(over.transform, false);
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.transform.SetParent(over.transform, false);
		over.AddComponent<AudioSource>();
		over.AddComponent<BrandData>();
		over.AddComponent<checkinternet>();
		over.AddComponent<ServerConnector>();
		over.AddComponent<overallinterface>();
		over.AddComponent<gamelists>();
		return over;
	}

	// The GameList scene: canvas, white backdrop, and the script holder with the page and details scripts.
	public static GameObject MakeGameListScene()
	{
		GameObject blue = new GameObject("bluescreen");
		blue.AddComponent<RectTransform>();
		Host.RegisterPrefab("Scene_Parts/common/bluescreen", blue);
		GameObject canvas = new GameObject("Main Canvas");
		new GameObject("mywindow").transform.SetParent(canvas.transform, false);
		new GameObject("allwhite").transform.SetParent(canvas.transform, false);
		GameObject holder = new GameObject("GameListScriptHolder");
		holder.AddComponent<gamelistwebview>();
		holder.AddComponent<GameDetailsManager>();
		return holder;
	}

	public static string CachePath(string file)
	{
		return System.IO.Path.Combine(Application.persistentDataPath, "cacheWelberexLarge", file);
	}

	// Boot object and GameList scene, run until the page is loaded; returns the details manager.
	public static GameDetailsManager OpenGameList()
	{
		MakeOverall();
		GameObject holder = MakeGameListScene();
		GameObject imageLoader = new GameObject("imagedownloader");
		imageLoader.AddComponent<DetailsImageDownloaderManager>();
		Host.MakePrefab(imageLoader);
		GameDetailsManager manager = holder.GetComponent<GameDetailsManager>();
		manager.gameImageDownlaoder = imageLoader;
		manager.downloadItem = new GameObject("downloaditem");
		manager.downloadItem.AddComponent<DownloadAndDecompress>().ImageDownloader = imageLoader;
		Host.MakePrefab(manager.downloadItem);
		if (!Host.RunUntil(() => gamelistwebview.webView != null && gamelistwebview.webView._IamLoaded && ServerConnector.completelist != null, 15))
			throw new InvalidOperationException("game list page did not load");
		Host.Frame();
		PluginHost.WebViewScripts.Clear();
		return manager;
	}

	// The page navigates to a uniwebview:// address.
	public static void Send(string raw)
	{
		PluginHost.SendWebViewMessage(gamelistwebview.webView, raw);
	}

	public static string Scripts(string contains)
	{
		return string.Join("\n", PluginHost.WebViewScripts.Where(s => s.Contains(contains)));
	}

	public static string Get(string pathAndQuery)
	{
		using (var client = new System.Net.Http.HttpClient())
			return client.GetStringAsync("http://localhost:2573/api/" + pathAndQuery).Result;
	}

	// The sample games' author gets a profile picture on the server.
	public static void GiveAuthorPicture()
	{
		byte[] png = new Texture2D(4, 4).EncodeToPNG();
		Store store = ServerStandIn.Store;
		lock (store.Sync) store.Data.ProfilePictures["99999999-9999-9999-9999-999999999999"] = png;
	}

	// The page opens a game's details: asks for them, then saves what the server sent (base64 of the escaped JSON).
	public static void ShowDetails(string gameId)
	{
		PluginHost.WebViewScripts.Clear();
		Send("uniwebview://details?type=loadgamedetails&id=" + gameId);
		if (!Host.RunUntil(() => Scripts("MyFunc('gamedetails").Length > 0, 10))
			throw new InvalidOperationException("no details answer");
		string details = Get("GameDetails?id=" + gameId + "&languagecode=en");
		Send("uniwebview://details?type=savebase64gamedetails&data=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Uri.EscapeDataString(details))));
	}

	public static string GameFolder(string gameId)
	{
		return System.IO.Path.Combine(Application.persistentDataPath, gameId);
	}

	// Downloads and installs a game through the app's download code without starting it (page already open).
	public static void Install(string gameId)
	{
		ShowDetails(gameId);
		bufferme.SetString("current_gamecode", gameId);
		bufferme.SetString("current_languagecode", "en");
		StaticHelper.AutoPlay = false;
		GameObject over = overallinterface.GetOver();
		StaticHelper.DownloadGame(over.GetComponent<checkinternet>(), UnityEngine.Object.FindObjectOfType<GameDetailsManager>().downloadItem, false);
		if (!Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<DownloadAndDecompress>().Length == 0, 30))
			throw new InvalidOperationException("install did not finish");
	}

	public static string ActiveScene()
	{
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	}

	// Registers a new user on the server and logs the app in as that user.
	public static string LogIn()
	{
		string email = "cat" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
		var reply = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(Get("Account?email=" + email + "&password=pw123&firstName=Cat&lastName=Tester"));
		bufferme.SetString("login_token", (string)reply["Token"]);
		bufferme.SetString("userId", (string)reply["Id"]);
		bufferme.SetString("current_userid", (string)reply["Id"]);
		return email;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	// The game list's search panel as its scene holds it: the autocomplete row template under Main Canvas and the
	// "Advanced Search Panel Father" with its input, AutocompletScript and SearchOptionsScript, active after one frame.
	public static AutocompletScript SearchPanel()
	{
		Sprite refresh = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		GameObject element = Child(GameObject.Find("Main Canvas"), "AutocompleteElement");
		Child(element, "Text").AddComponent<UnityEngine.UI.Text>().gameObject.AddComponent<autocompletechoiceScript>().refreshimage = refresh;
		Child(element, "Image").AddComponent<UnityEngine.UI.Image>();
		Child(element, "fullover").AddComponent<UnityEngine.UI.Image>();
		element.SetActive(false);
		GameObject father = new GameObject("Advanced Search Panel Father");
		father.SetActive(false);
		Child(father, "Advanced Search Panel");
		UnityEngine.UI.InputField input = Child(father, "input").AddComponent<UnityEngine.UI.InputField>();
		AutocompletScript autocomplete = father.AddComponent<AutocompletScript>();
		autocomplete.inputfield = input;
		autocomplete.grey = Child(father, "grey");
		autocomplete.AutoCompleteListContianer = Child(father, "list");
		autocomplete.scrollcontainer = autocomplete.AutoCompleteListContianer.transform;
		autocomplete.refreshimage = refresh;
		father.AddComponent<SearchOptionsScript>().searchinput = input;
		father.SetActive(true);
		Host.Frame();
		return autocomplete;
	}
}
