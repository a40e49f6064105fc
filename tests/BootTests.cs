using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using LocalServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The app boots against the server stand-in through the start's scenes (stubs/Player BootScenes).
public class BootTests : AppTest
{
	const string Game1 = "11111111-1111-1111-1111-111111111111";
	readonly List<string> scenes = new List<string>();

	public BootTests()
	{
		ResetBootStatics();
		BootScenes.SceneMade = name => scenes.Add(name);
		BootScenes.Install();
	}

	public override void Dispose()
	{
		BootScenes.AfterBrandData = null;
		BootScenes.SceneMade = null;
		ResetBootStatics();
		base.Dispose();
	}

	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	// Runs frames until the scene is showing; fails naming the scenes loaded so far.
	void AssertReaches(string name, float seconds = 20f)
	{
		Assert.True(Host.RunUntil(() => Scene == name, seconds), name + " not reached; in " + Scene + " after " + string.Join(", ", scenes));
	}

	static checkinternet Internet { get { return overallinterface.GetOver().GetComponent<checkinternet>(); } }

	static int Received(string pathStart)
	{
		Store store = ServerStandIn.Store;
		lock (store.Sync)
			return store.Requests.Count(r => r.Path.StartsWith("/api/" + pathStart, StringComparison.OrdinalIgnoreCase) && r.Status < 300);
	}

	string Data(string relative) { return Path.Combine(DataFolder, relative); }

	// Boots from the first scene until the first screen after the splash.
	void BootTo(string firstScreen)
	{
		BootScenes.Boot();
		AssertReaches(firstScreen);
	}

	// Quits and starts the app again on the same data folder (PlayerPrefs and files kept).
	void Relaunch()
	{
		Host.Quit();
		Host.Reset();
		Host.SetDataFolder(DataFolder);
		Program.UseLocalServer();
		ResetBootStatics();
		scenes.Clear();
		BootScenes.SceneMade = name => scenes.Add(name);
		BootScenes.Install();
	}

	[Fact]
	public void Boot_FirstRunOpensStartScreen_StoredLoginSkipsToGameList()
	{
		// A brand without location and login opens the start screen on a first run (the sample brand has location: see report).
		BootScenes.AfterBrandData = () => BrandData.NoLocation = true;
		BootTo("startscreen");

		Assert.Equal(new[] { BootScenes.FirstScene, "splash", "startscreen" }, scenes);
		Assert.NotNull(GameObject.Find("permanent_overallinterface"));
		Assert.Equal("[]", File.ReadAllText(Data("locallist.txt")));
		Assert.Equal("http://localhost:2573/api/", trip_portal.BASEURL);
		Assert.True(Host.RunUntil(() => Internet.connected, 10f));
		Assert.True(Received("Check/Get") > 0);
		string frontPage = Data("cacheWelberexLarge/" + gamelistwebview.GetHTMLName());
		Assert.True(Host.RunUntil(() => File.Exists(frontPage), 10f));
		using (HttpClient client = new HttpClient())
			Assert.Equal(client.GetStringAsync("http://127.0.0.1:2573/appwebpages/frontpage_en.html").Result, File.ReadAllText(frontPage));
		Assert.True(File.Exists(Data("brandfiles/dlgamelistv1.html")));
		Assert.Equal("cacheMainLarge", bufferme.GetString("cache"));
		Assert.Equal(1, bufferme.GetInt("newfrontend_skipstartscreen"));
		Assert.True(GameObject.Find("registerlogin").activeSelf);

		// Logged in (token issued by the server) and the start screen seen once: the next boot goes to the game list.
		AccountSupport.LogIn(AccountSupport.NewEmail());
		Relaunch();
		BootScenes.AfterBrandData = () => BrandData.NoLocation = true;
		BootTo("GameList");
		Assert.DoesNotContain("startscreen", scenes);
		overallinterface over = overallinterface.Get_overall();
		Assert.Equal("startscreen", over.scenenames[0]);
		Assert.True(Host.RunUntil(() => File.Exists(Data("userdetails")), 10f));
		Assert.True(Received("AccountDetails?userId=") > 0);
	}

	[Fact]
	public void BundledGame_IsCopiedListedUnzipped_AndNewerServerRevisionDownloaded()
	{
		string stream = Application.streamingAssetsPath;
		string name = Game1 + "_1";
		string[] bundle = { "thumb_" + name + ".jpg", "thumb_" + name + "_author.jpg", Game1 + ".txt", Game1 + ".zip" };
		try
		{
			// The bundle as a build would hold it: the game's entry, thumbnails and its zip (revision 1 here, 2 on the server).
			byte[] zip;
			string entry;
			using (HttpClient client = new HttpClient())
			{
				entry = client.GetStringAsync("http://127.0.0.1:2573/api/GameDetails?id=" + Game1 + "&languagecode=en").Result;
				zip = client.GetByteArrayAsync("http://127.0.0.1:2573/api/CompiledGame?id=" + Game1 + "&LanguageCode=en&quality=normal").Result;
			}
			byte[] jpg = File.ReadAllBytes(Path.Combine(stream, "loading_background.jpg"));
			File.WriteAllBytes(Path.Combine(stream, bundle[0]), jpg);
			File.WriteAllBytes(Path.Combine(stream, bundle[1]), jpg);
			File.WriteAllText(Path.Combine(stream, bundle[2]), entry);
			File.WriteAllBytes(Path.Combine(stream, bundle[3]), zip);
			BootScenes.AfterBrandData = () =>
			{
				BrandData.EmbeddedGames = new[] { name };
				BrandData.EmbeddedGamesVersions = new[] { -1 };
				BrandData.LocalGamesVersions = new[] { -1 };
			};
			int downloads = Received("CompiledGame");
			BootScenes.Boot();
			// splashscreen.Awake removes "forcedtext" when the brand has no login, but the download shows its progress there (see report).
			Host.Frame();
			UnityEngine.UI.Text progress = new GameObject("forcedtext", typeof(RectTransform)).AddComponent<UnityEngine.UI.Text>();

			Assert.True(Host.RunUntil(() => bufferme.GetInt(Game1 + "_embd") == 2, 20f), "bundled game not updated; text: " + progress.text);
			Assert.True(File.Exists(Data("cacheMainLarge/thumb_" + name + ".jpg")));
			Assert.True(File.Exists(Data("cacheMainLarge/thumb_" + name + "_author.jpg")));
			Assert.Contains(Game1, File.ReadAllText(Data("locallist.txt")));
			Assert.True(File.Exists(Data(Game1 + "/GameDefinition.xml")));
			Assert.False(File.Exists(Data(Game1 + "/game.zip")));
			Assert.Equal(1, bufferme.GetInt("explain_pages_displayed"));
			Assert.Equal(downloads + 1, Received("CompiledGame"));
			AssertReaches("GameList");
		}
		finally
		{
			foreach (string file in bundle) File.Delete(Path.Combine(stream, file));
		}
	}

	[Fact]
	public void ConnectionWatch_ServerDown_RaisesOfflineAlertAndBanner_BackOnlineRefreshesLeaderboard()
	{
		BootTo("GameList");
		// The launch-time link check (checkinternet.CallFromXcode) clears the current game once the page has loaded: let it pass.
		Host.RunFor(4f);
		Assert.True(Host.RunUntil(() => Internet.connected, 10f));
		PluginHost.Dialogs.Clear();
		bufferme.SetString("current_gamecode", Game1);
		Directory.CreateDirectory(Data(Game1));

		// A storyboard playing its video guide over http, with the banner parts testinternetmessage uses.
		string video = Data("guide.mp4");
		File.WriteAllBytes(video, new byte[16]);
		game_storyboard.videoguidepath = video;
		game_storyboard.video_http = true;
		GameObject top = new GameObject("top_anchor");
		GameObject inner = new GameObject("inner_anchor");
		inner.transform.SetParent(top.transform);
		GameObject text = new GameObject("text");
		text.transform.SetParent(inner.transform);
		TextMesh banner = text.AddComponent<TextMesh>();
		GameObject panel = new GameObject("toppaneldisplay");
		panel.transform.SetParent(top.transform);
		panel.SetActive(false);
		GameObject message = new GameObject("testinternetmessage");
		foreach (string part in new[] { "videoguide_playvideo", "videoguide_black", "video_guide_text", "videoguide_start" })
			new GameObject(part).transform.SetParent(message.transform);
		message.AddComponent<testinternetmessage>();

		ServerFixture.Stop(Server);
		try
		{
			// The watch polls Check/Get again within 30 s while connected; the failed poll turns the app offline.
			Assert.True(Host.RunUntil(() => !Internet.connected, 40f));
			Assert.Contains(PluginHost.Dialogs, d => d.StartsWith(localization.GetTextWithKey("WARNINGTITLE_INTERNET")));
			Host.Frame();
			Assert.True(testinternetmessage.messagedisplayed);
			Assert.True(panel.activeSelf);
			Assert.Equal(localization.GetTextWithKey("WARNINGTITLE_INTERNET"), banner.text);
			Assert.True(testinternetmessage.video_guide_text.activeSelf);
		}
		finally
		{
			// The storyboard is left before the connection returns (its video restart needs the storyboard scene).
			game_storyboard.video_http = false;
			ServerFixture.Start();
		}

		Assert.True(Host.RunUntil(() => Internet.connected, 20f));
		Assert.True(ServerConnector.requestLoadCurrentLeaderboard);
		overallinterface.Get_overall().OpenSceneQuick("GameList");
		Assert.True(Host.RunUntil(() => File.Exists(Data(Game1 + "/leaderboard.txt")), 10f));
		Assert.True(Received("LeaderBoard?") > 0);
		Assert.Contains("[", bufferme.Decrypt(File.ReadAllText(Data(Game1 + "/leaderboard.txt"))));
	}

	[Fact]
	public void StartScreen_ShowsRegisterLoginLoggedOut_ContinueLoggedIn_AndFetchesAccount()
	{
		BootTo("GameList");
		overallinterface.Get_overall().OpenSceneQuick("startscreen");
		AssertReaches("startscreen");
		Host.Frame();
		Assert.True(GameObject.Find("registerlogin").activeSelf);
		Assert.Null(GameObject.Find("continuelogout"));

		// Logged in, back from the game list: the continue panel, and the account is fetched into userdata.
		string id = AccountSupport.LogIn(AccountSupport.NewEmail(), "secret", "Zoe");
		overallinterface.comefromgamelist = true;
		overallinterface.Get_overall().OpenSceneQuick("startscreen");
		Assert.True(Host.RunUntil(() => Scene == "startscreen" && GameObject.Find("continuelogout") != null, 5f));
		Assert.Null(GameObject.Find("registerlogin"));

		// Its reachability check (HEAD www.google.com, answered by the server stand-in) passes: it fetches Account?userId and keeps it.
		Assert.True(Host.RunUntil(() => File.Exists(Data("userdata")), 10f));
		Assert.Contains("HEAD / 200", CatalogueSupport.Requests("/"));
		Assert.True(Received("Account?userId=" + id) > 0);
		Assert.DoesNotContain(PluginHost.Dialogs, d => d.StartsWith(localization.GetTextWithKey("WARNINGTITLE_INTERNET")));
		Assert.Contains(id, File.ReadAllText(Data("userdata")));
		Assert.Equal(id, (string)overallinterface.userinformation["Id"]);
		Assert.True(GameObject.Find("continuelogout").activeSelf);
	}

	[Fact]
	public void ResumeKeepsCrashPosition_AndLaunchLinkReopensThroughStartScreen()
	{
		BootTo("GameList");
		Assert.True(Host.RunUntil(() => gamelistwebview.webView != null && gamelistwebview.webView._IamLoaded && File.Exists(Data("fgl.dat")), 15f));
		Host.RunFor(2f); // the launch-time link check (checkinternet.CallFromXcode) finishes 1.1 s after the page loaded
		overallinterface over = overallinterface.Get_overall();

		// In a game: the crash pick-up position is saved while paused and put back on resume.
		bufferme.SetString("current_gamecode", Game1);
		bufferme.SetString("crashpickupposition", Game1);
		Directory.CreateDirectory(Data(Game1));
		over.AddSceneToStack("GameList");
		overallinterface.IamInAGame = true;
		over.OpenSceneQuick("game_intro");
		AssertReaches("game_intro");
		Host.Pause(true);
		Assert.False(bufferme.HasKey("crashpickupposition"));
		Assert.Equal(Game1, bufferme.GetString("savedcrashpickupposition"));

		// The app comes back through a link: the stack is cleared to the start screen and the app reopens from there.
		string link = "fbYOUR_FACEBOOK_APP_ID://?command=gamedetails&gameid=" + Game1;
		PlayerPrefs.SetString("myurlscheme", link);
		Host.Pause(false);
		Assert.Equal(Game1, bufferme.GetString("crashpickupposition"));
		Assert.Equal(link, Helper.Link_GetURL());
		AssertReaches("empty", 10f);
		Assert.Equal(1, over.n_scenenames);
		Assert.Equal("startscreen", over.scenenames[0]);
		Assert.Equal(1, PlayerPrefs.GetInt("universallinkurllaunch"));
		Assert.False(bufferme.HasKey("current_gamecode"));
		AssertReaches("GameList", 10f);
		// The game list handles the link: the linked game becomes the current one.
		Assert.True(Host.RunUntil(() => bufferme.GetString("current_gamecode") == Game1, 10f));
	}

	// The scripts' static state a boot sets, back to what a fresh start has.
	internal static void ResetBootStatics()
	{
		CatalogueSupport.ResetStatics();
		BrandData.EmbeddedGames = null;
		BrandData.EmbeddedGamesVersions = null;
		BrandData.LocalGamesVersions = null;
		BrandData.NoLocation = false;
		splashscreen.LocalGamesMaxSize = null;
		checkinternet.DownloadingHTML = false;
		checkinternet.HTML_FilesDownloaded = 0;
		checkinternet.RequestDownLoadLoopstarted = false;
		checkinternet.checkme = null;
		overallinterface.comefromgamelist = false;
		overallinterface.ReRequestUserDetails = false;
		overallinterface.userinformation = null;
		overallinterface.lastloadedlevelname = "splash";
		StaticHelper.CurrentUserDetails = null;
		ServerConnector.requestLoadCurrentLeaderboard = false;
		testinternetmessage.messagedisplayed = false;
		game_storyboard.videoguidepath = string.Empty;
		game_storyboard.video_http = false;
		localization.languagecode = "en";
		typeof(overallinterface).GetField("last_ShowInternetError", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
	}
}
