using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CatalogueSupport;

// The game catalogue (list, page, details, download, play, delete, purchase, search, links, store).
public class CatalogueTests : AppTest
{
	[Fact]
	public void FetchCatalogue_WritesListAndAutocompleteNames_AtMostHourly()
	{
		// A plain UniWebView is assigned to gamelistwebview.webView; no GameList scene is built in
		// this test.
		gamelistwebview.webView = new GameObject("WebView").AddComponent<UniWebView>();
		int before = Requests("GameList/applist").Count;
		// After ReRequestFullGameList, adding gamelists fetches the list. The fetch writes fgl.dat
		// and fills the autocomplete names, which are compared in lower case.
		gamelists.ReRequestFullGameList();
		new GameObject("lists").AddComponent<gamelists>();
		Assert.True(Host.RunUntil(() => StaticHelper.AutocompleteListOfGameNames != null, 10));
		Assert.Contains("Sample Trip", File.ReadAllText(Path.Combine(Application.persistentDataPath, "fgl.dat")));
		Assert.Contains("sample trip", StaticHelper.AutocompleteListOfGameNames.Select(n => n.ToLower()));
		// Eleven more seconds bring no second request, because the list is not fetched again that
		// soon on its own. Calling ReRequestFullGameList again brings exactly one more request.
		Host.RunFor(11f);
		Assert.Equal(before + 1, Requests("GameList/applist").Count);
		gamelists.ReRequestFullGameList();
		Assert.True(Host.RunUntil(() => Requests("GameList/applist").Count == before + 2, 10));
	}

	[Fact]
	public void FetchCatalogue_FailedFetchIsTriedAgainSoon()
	{
		gamelistwebview.webView = new GameObject("WebView").AddComponent<UniWebView>();
		gamelists.ReRequestFullGameList();
		// The server stops right after the fetch is requested, so the attempt made when gamelists
		// starts fails. finally restarts the server even if the body throws.
		ServerFixture.Stop(Server);
		try
		{
			new GameObject("lists").AddComponent<gamelists>();
			Host.RunFor(2f);
		}
		finally
		{
			ServerFixture.Start();
		}
		// Once the server is back, the names appear within 20 without another call, so the failed
		// fetch was retried.
		Assert.True(Host.RunUntil(() => StaticHelper.AutocompleteListOfGameNames != null, 20));
	}

	[Fact]
	public void GameListPage_DownloadedFrontPageIsMergedAndLoaded()
	{
		// The token set before the scene is built must appear in appInitData.js as
		// authorizationToken.
		bufferme.SetString("login_token", "tok123");
		MakeOverall();
		MakeGameListScene();
		Assert.True(Host.RunUntil(() => gamelistwebview.webView != null && gamelistwebview.webView._IamLoaded, 15));
		Assert.EndsWith("cacheWelberexLarge/index.html", gamelistwebview.webView.url);
		Assert.True(File.Exists(CachePath("index.html")));
		string js = File.ReadAllText(CachePath("appInitData.js"));
		Assert.Contains("\"authorizationToken\": \"tok123\"", js);
		// No game is installed yet, so downloadedGamesList is empty.
		Assert.Contains("\"downloadedGamesList\": []", js);
		// dlgamelistv1.txt records the app version that built the cached page; the test with 0.9
		// in this file shows a different version dropping the page.
		Assert.Equal(Application.version, File.ReadAllText(CachePath("dlgamelistv1.txt")));
	}

	[Fact]
	public void DetailsProtocol_SavesDetailsAndImagesAndAnswersStatus()
	{
		OpenGameList();
		GiveAuthorPicture();
		string details = Get("GameDetails?id=" + Game1 + "&languagecode=en");
		// Details travel as base64 of the URL-escaped JSON, and gamedetails.org keeps exactly that
		// string.
		string data = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(System.Uri.EscapeDataString(details)));
		Send("uniwebview://details?type=savebase64gamedetails&data=" + data);
		string folder = Path.Combine(Application.persistentDataPath, Game1);
		Assert.Equal(data, File.ReadAllText(Path.Combine(folder, "gamedetails.org")));
		// Before install, the page is told that the game's status is Missing.
		Assert.Contains("gamestatus", Scripts("Missing"));
		// Saving details also fetches thumb_<id>_2.jpg and the author picture, stored earlier by
		// GiveAuthorPicture, into the cache.
		Assert.True(Host.RunUntil(() => File.Exists(CachePath("thumb_" + Game1 + "_2.jpg")) && File.Exists(CachePath("thumb_" + Game1 + "_2_author.jpg")), 10));

		// Online and not installed: the page gets no saved details, the file goes.
		Send("uniwebview://details?type=loadgamedetails&id=" + Game1);
		// An empty second argument to MyFunc('gamedetails' means the page gets no saved details;
		// gamedetails.txt is deleted, yet current_gamecode still becomes the game.
		Assert.True(Host.RunUntil(() => Scripts("MyFunc('gamedetails',''").Length > 0, 10));
		Assert.False(File.Exists(Path.Combine(folder, "gamedetails.txt")));
		Assert.Equal(Game1, bufferme.GetString("current_gamecode"));

		// Installed: the saved details go back with the local image paths.
		Send("uniwebview://details?type=savebase64gamedetails&data=" + data);
		// Creating the inner <id>/<id> folder is enough for the game to count as installed here.
		Directory.CreateDirectory(Path.Combine(folder, Game1));
		PluginHost.WebViewScripts.Clear();
		Send("uniwebview://details?type=loadgamedetails&id=" + Game1);
		Assert.True(Host.RunUntil(() => Scripts("gamedetailsbase64data").Contains(data), 10));
		// The saved gamedetails.txt points the author image at its local cache path.
		Assert.Contains(CachePath("thumb_" + Game1 + "_2_author.jpg"), File.ReadAllText(Path.Combine(folder, "gamedetails.txt")));
		Assert.Contains("Downloaded", Scripts("gamestatus"));

		PluginHost.WebViewScripts.Clear();
		Send("uniwebview://details?type=getappstatus");
		// getappstatus answers with an appinfo script that includes the connection state.
		Assert.Contains("appinfo", Scripts("connected"));
	}

	[Fact]
	public void DownloadAndInstall_FromPlayOnThePage_InstallsAndStartsTheGame()
	{
		OpenGameList();
		ShowDetails(Game1);
		int before = Requests("CompiledGame?id=" + Game1).Count;
		// Play with an empty password downloads and unpacks into <id>/<id>, writes
		// GameDefinition.xml and removes game.zip. It also lists the id in locallist.txt and opens
		// game_intro, with exactly one CompiledGame request.
		Send("uniwebview://details?type=play&id=" + Game1 + "&languagecode=en&password=");
		Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game_intro", 30));
		Assert.True(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
		Assert.True(File.Exists(Path.Combine(GameFolder(Game1), "GameDefinition.xml")));
		Assert.False(File.Exists(Path.Combine(GameFolder(Game1), "game.zip")));
		Assert.Contains(Game1, File.ReadAllText(Path.Combine(Application.persistentDataPath, "locallist.txt")));
		Assert.Equal(before + 1, Requests("CompiledGame?id=" + Game1).Count);
		Assert.Equal(Game1, bufferme.GetString("current_gamecode"));
		Assert.True(overallinterface.IamInAGame);
	}

	[Fact]
	public void PlayInstalledGame_FromTheLoaderButton_OpensIntroOrMapWhenContinuing()
	{
		OpenGameList();
		Install(Game1);
		Assert.True(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
		// With the language emptied, playing falls back to en.
		bufferme.SetString("current_languagecode", string.Empty);
		GameObject button = new GameObject("play");
		// The button carries the loadersnake and e-btn children of the scene's play button.
		new GameObject("loadersnake").transform.SetParent(button.transform, false);
		new GameObject("e-btn").transform.SetParent(button.transform, false);
		button.AddComponent<button_play_loader>().ButtonPressed();
		Assert.True(Host.RunUntil(() => ActiveScene() == "game_intro", 5));
		Assert.Equal("en", bufferme.GetString("current_languagecode"));
		// gamestarted_reboot holds the id of the game just started.
		Assert.Equal(Game1, bufferme.GetString("gamestarted_reboot"));
		Assert.True(overallinterface.IamInAGame);

		overallinterface.lastloadedlevelname = "GameList"; // back on the list
		GameObject cont = new GameObject("continue_play");
		new GameObject("loadersnake").transform.SetParent(cont.transform, false);
		new GameObject("e-btn").transform.SetParent(cont.transform, false);
		// A button named continue_play opens game_challengemap instead of the intro.
		cont.AddComponent<button_play_loader>().ButtonPressed();
		Assert.True(Host.RunUntil(() => ActiveScene() == "game_challengemap", 5));
	}

	[Fact]
	public void ResetAndDelete_FromThePage_ClearProgressThenRemoveTheGame()
	{
		OpenGameList();
		Install(Game1);
		string save = Path.Combine(GameFolder(Game1), "game.sav");
		File.WriteAllText(save, "saved");
		bufferme.SetInt("score_" + Game1, 300);
		bufferme.SetInt("finished_" + Game1, 1);
		bufferme.SetString("current_gamecode", Game1);
		playerstats.CreateUniqueId();
		string playId = playerstats.MyUniqueId();
		// A cancelled reset keeps the progress and the play id.
		PluginHost.DialogAnswer = (title, message, buttons) => 1;
		Send("uniwebview://details?type=reset&id=" + Game1);
		Host.Frame();
		Assert.True(File.Exists(save));
		Assert.Equal(playId, playerstats.MyUniqueId());
		// With DialogAnswer cleared the reset goes ahead: a new play id, a dialog naming the game,
		// and the save file, score and finished keys gone. The installed folder stays and
		// IsResettable becomes false.
		PluginHost.DialogAnswer = null;
		Send("uniwebview://details?type=reset&id=" + Game1);
		Host.Frame();
		Assert.NotEqual(playId, playerstats.MyUniqueId());
		Assert.Contains(PluginHost.Dialogs, d => d.Contains("Sample Trip"));
		Assert.False(File.Exists(save));
		Assert.False(bufferme.HasKey("score_" + Game1) || bufferme.HasKey("finished_" + Game1));
		Assert.True(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
		Assert.Contains("\"IsResettable\":false", Scripts("gamestatus"));

		PluginHost.WebViewScripts.Clear();
		// Deleting removes the id from locallist.txt and removes GameDefinition.xml and the game
		// folder. The game's details are kept in detailsForRedirect, and a later getstatus reads
		// Missing.
		Send("uniwebview://details?type=deletegame&id=" + Game1);
		Host.Frame();
		Assert.DoesNotContain(Game1, File.ReadAllText(Path.Combine(Application.persistentDataPath, "locallist.txt")));
		Assert.False(File.Exists(Path.Combine(GameFolder(Game1), "GameDefinition.xml")));
		Assert.False(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
		Assert.Contains("\"Id\":\"" + Game1, gamelistwebview.detailsForRedirect);
		PluginHost.WebViewScripts.Clear();
		Send("uniwebview://details?type=getstatus&id=" + Game1 + "&languagecode=en");
		Assert.Contains("Missing", Scripts("gamestatus"));
	}

	[Fact]
	public void PurchaseAndPassword_PricedGameStaysLocked_PasswordCheckedByServer()
	{
		OpenGameList();
		ShowDetails(PricedGame);
		// The buy command and buy button run for the priced game; CompiledGame answers it with
		// 401.
		Send("uniwebview://details?type=buy&id=" + PricedGame + "&languagecode=en");
		new GameObject("buy").AddComponent<button_buygame>().ButtonPressed();
		// Refusals are counted before play. Play must bring at least two more 401 answers and no
		// install, and WasIPurchased stays false.
		int refused = Requests("CompiledGame?id=" + PricedGame).Count(r => r.EndsWith(" 401"));
		Send("uniwebview://details?type=play&id=" + PricedGame + "&languagecode=en&password=");
		Assert.True(Host.RunUntil(() => Requests("CompiledGame?id=" + PricedGame).Count(r => r.EndsWith(" 401")) >= refused + 2, 15));
		Host.RunFor(1f);
		Assert.False(Directory.Exists(Path.Combine(GameFolder(PricedGame), PricedGame)));
		Assert.False(Unibill_Taltano.WasIPurchased(PricedGame));

		// overallinterface.gameslist is filled from the saved fgl.dat before the password is
		// validated.
		overallinterface.gameslist = File.ReadAllText(Path.Combine(Application.persistentDataPath, "fgl.dat"));
		bufferme.SetString("current_gamecode", PasswordGame);
		tk2dTextMesh field = new GameObject("editfield").AddComponent<tk2dTextMesh>();
		game_passwordvalidate validate = new GameObject("ok").AddComponent<game_passwordvalidate>();
		// The wrong 9999 raises a dialog and stores nothing; the right 1234 is then stored under
		// the game's download key.
		field.text = "9999";
		PluginHost.Dialogs.Clear();
		validate.ButtonPressed();
		Assert.True(Host.RunUntil(() => PluginHost.Dialogs.Count > 0, 10));
		Assert.False(bufferme.HasKey(PasswordGame + "_newpasswordfordownload"));
		field.text = "1234";
		validate.ButtonPressed();
		Assert.True(Host.RunUntil(() => bufferme.GetString(PasswordGame + "_newpasswordfordownload") == "1234", 10));
	}

	[Fact]
	public void DeepLinksAndPageCommands_OpenDetailsStoreAndFriends()
	{
		// The launch link asks for a protected game's details. After the page loads it receives a
		// deeplink script with IsPasswordProtected true, and current_gamecode is set to that game.
		PlayerPrefs.SetString("myurlscheme", "sampletrips://open?command=gamedetailsprotected&gameId=" + PasswordGame);
		PlayerPrefs.SetInt("universallinkurllaunch", 1);
		OpenGameList();
		Assert.True(Host.RunUntil(() => Scripts("MyFunc('deeplink'").Length > 0, 10));
		Assert.Contains("\"Id\":\"" + PasswordGame + "\",\"IsPasswordProtected\":true", Scripts("deeplink"));
		Assert.Equal(PasswordGame, bufferme.GetString("current_gamecode"));

		Send("uniwebview://gotorateourapp");
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("market://details?id="));
		Send("uniwebview://gotofriends");
		Assert.True(Host.RunUntil(() => ActiveScene() == "profiledispatch", 5));
	}

	[Fact]
	public void StoreRateAndConfirmEmail_OpenStoreAndSendConfirm()
	{
		string email = LogIn();
		GameObject over = MakeOverall();
		GameObject popup = Child(over, "SpecialDisplay_popup");
		Child(Child(popup, "MissingEmailInputField"), "Text").AddComponent<UnityEngine.UI.Text>().text = email;
		overallinterface.existingemail = email;
		// The canvas is built inactive, activated, and the input field is then moved under it. The
		// popup's only child becomes MissingEmailPopup, with the field inside it.
		GameObject canvas = new GameObject("MissingEmailPopup");
		canvas.SetActive(false);
		canvas.transform.SetParent(popup.transform, false);
		canvas.SetActive(true);
		popup.transform.GetChild(0).SetParent(canvas.transform, false);
		// Confirming sends a PUT to ConfirmEmail for this user and hides the popup.
		new GameObject("UpgradeCanvas").AddComponent<versionoverlay>().OnConfirmEmail();
		Assert.True(Host.RunUntil(() => Requests("ConfirmEmail?userId=").Any(r => r.StartsWith("PUT") && r.EndsWith(" 200") && r.Contains(bufferme.GetString("userId"))), 10));
		Assert.False(popup.activeSelf);

		new GameObject("update").AddComponent<update_button>().OnGotoRate();
		// Rate opens the store page for the Android bundle id.
		Assert.Equal("market://details?id=" + BrandData.playerSettings.AndroidBundleIdentifier, Host.OpenedUrls.Last());
		Host.OpenedUrls.Clear();
		GameObject rate = new GameObject("rate");
		rate.SetActive(false);
		rateScreenConfirm confirm = rate.AddComponent<rateScreenConfirm>();
		confirm.background = new GameObject("bg");
		confirm.playButton = new GameObject("play");
		rate.SetActive(true);
		// OnAppRate(false) opens no address.
		confirm.OnAppRate(false);
		Assert.Empty(Host.OpenedUrls);
	}

	[Fact]
	public void RedeemCoupon_TextsByTypeAndRedeemedDateStored()
	{
		MakeOverall();
		// The language is set to en, so the texts compare in English.
		localization.ChangeLanguage("en");
		GameObject holder = new GameObject("script_holder");
		holder.SetActive(false);
		// rewardScript is built inactive and gets its image before starting, so the redeem screen
		// can show the same sprite.
		rewardScript reward = holder.AddComponent<rewardScript>();
		reward.gameImage = new GameObject("gameimage").AddComponent<UnityEngine.UI.Image>();
		reward.gameImage.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		holder.SetActive(true);

		GameObject screen = new GameObject("redeem");
		RedeemScript redeem = screen.AddComponent<RedeemScript>();
		redeem.Circle = Child(screen, "Circle");
		redeem.Circle.SetActive(false);
		UnityEngine.UI.Image shown = Child(screen, "ShowImage").AddComponent<UnityEngine.UI.Image>();
		redeem.text1 = new GameObject("t1").AddComponent<UnityEngine.UI.Text>();
		redeem.text2 = new GameObject("t2").AddComponent<UnityEngine.UI.Text>();
		redeem.content = new GameObject("content");
		redeem.redeemButton = new GameObject("redeembutton");
		redeem.RedeemConfirm = new GameObject("confirm");
		redeem.RedeemConfirm.SetActive(false);
		// Coupon types 1 and 4 produce different instructions; type 1 also shows the reward's
		// image.
		redeem.couponType = 1;
		redeem.onStart();
		Assert.Equal("Show your device to a person in charge to receive your prize.", redeem.text1.text);
		Assert.Same(reward.gameImage.sprite, shown.sprite);
		redeem.couponType = 4;
		redeem.onStart();
		Assert.Equal("Show your device to a person in charge.", redeem.text1.text);

		bufferme.SetString("current_gamecode", Game1);
		// Next stores today's short date under <game>_redeemed, shows RedeemConfirm and hides the
		// screen.
		redeem.OnNextPressed();
		Assert.Equal(System.DateTime.Now.ToShortDateString(), bufferme.GetString(Game1 + "_redeemed"));
		Assert.True(redeem.RedeemConfirm.activeSelf);
		Assert.False(screen.activeSelf);
		// With isGameReward false, the date is keyed by challengeId instead of the game.
		redeem.isGameReward = false;
		redeem.challengeId = "11111111-0000-4000-8000-000000000001";
		redeem.OnNextPressed();
		Assert.Equal(System.DateTime.Now.ToShortDateString(), bufferme.GetString(redeem.challengeId + "_redeemed"));
	}

	[Fact]
	public void Suggestions_SavedAfterDownload_FillTiles_AndClickDownloadsThatGame()
	{
		GameDetailsManager manager = OpenGameList();
		Install(Game1);
		string list = Path.Combine(GameFolder(Game1), "Suggestions.txt");
		const string Game2 = "22222222-2222-2222-2222-222222222222";
		// Installing Game1 also saves Suggestions.txt, the suggested game's details and its first
		// thumbnail.
		Assert.True(Host.RunUntil(() => File.Exists(list) && File.Exists(CachePath("thumb_" + Game2 + "_1.jpg")), 10));
		Assert.True(File.Exists(Path.Combine(GameFolder(Game2), "gamedetails.txt")));

		GameObject page = new GameObject("suggestions");
		page.SetActive(false);
		SuggestionMainScript main = page.AddComponent<SuggestionMainScript>();
		// Five tiles and five name texts are built. Each tile holds a spinner with a text and a
		// banner, and shares the download item.
		main.suggestions = new GameObject[5];
		main.suggestionnames = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			main.suggestions[i] = Child(page, "tile" + i);
			main.suggestions[i].AddComponent<UnityEngine.UI.Image>();
			SuggestionScript tile = main.suggestions[i].AddComponent<SuggestionScript>();
			tile.spinner = Child(main.suggestions[i], "spinner");
			Child(tile.spinner, "Text").AddComponent<UnityEngine.UI.Text>();
			tile.banner = Child(main.suggestions[i], "banner");
			tile.downloadItem = manager.downloadItem;
			main.suggestionnames[i] = Child(page, "name" + i);
			main.suggestionnames[i].AddComponent<UnityEngine.UI.Text>();
		}
		page.SetActive(true);
		Host.Frame();
		var names = main.suggestionnames.Select(n => n.GetComponent<UnityEngine.UI.Text>().text).ToList();
		Assert.Contains("Sample City Hunt", names);
		// The installed game itself is left out of the suggestions.
		Assert.DoesNotContain("Sample Trip", names);
		int at = names.IndexOf("Sample City Hunt");
		Assert.NotNull(main.suggestions[at].GetComponent<UnityEngine.UI.Image>().sprite);

		// Clicking the tile downloads the suggested game and makes it the current game.
		main.suggestions[at].GetComponent<SuggestionScript>().OnClick();
		Assert.True(Host.RunUntil(() => Directory.Exists(Path.Combine(GameFolder(Game2), Game2)), 30));
		Assert.Equal(Game2, bufferme.GetString("current_gamecode"));
	}

	[Fact]
	public void Search_QuerySentAndResultMergedIntoPage_UnknownPlaceStartsNoSearch()
	{
		OpenGameList();
		AutocompletScript autocomplete = SearchPanel();
		InputField input = autocomplete.inputfield;
		input.text = "City";
		int before = Requests("GameList/applist?search=").Count;
		// ButtonSearch sends the input text once and merges the result into the page. It stores
		// savedtext, deletes searchlist.txt and leaves searchList non-empty.
		UnityEngine.Object.FindObjectOfType<gamelistwebview>().ButtonSearch();
		Assert.True(Host.RunUntil(() => File.ReadAllText(CachePath("appInitData.js")).Contains("Sample City Hunt"), 10));
		Assert.Equal(before + 1, Requests("GameList/applist?search=City").Count);
		Assert.Equal("City", bufferme.GetString("savedtext"));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "searchlist.txt")));
		Assert.DoesNotContain("\"searchList\": []", File.ReadAllText(CachePath("appInitData.js")));

		// A place the place service does not know (no reference picked): its look-up is refused, no search starts.
		autocomplete.savedvalue = "Brussels";
		input.text = "Brussels";
		int searches = Requests("GameList/applist?").Count;
		autocomplete.GetComponent<SearchOptionsScript>().OnSearchButtonClicked();
		// Exactly one place details look-up is made; a second later the number of applist requests
		// is unchanged.
		Assert.True(Host.RunUntil(() => Requests("place/details/json").Count == 1, 5));
		Host.RunFor(1f);
		Assert.Equal(searches, Requests("GameList/applist?").Count);
	}

	[Fact]
	public void GameListPage_NewAppVersionDropsOldPage_OfflineWithoutPageNeedsInternet()
	{
		Directory.CreateDirectory(CachePath(""));
		// The cached page is marked as built by 0.9, not the app's version, so building the boot
		// object alone deletes index.html and appInitData.js.
		File.WriteAllText(CachePath("dlgamelistv1.txt"), "0.9");
		File.WriteAllText(CachePath("index.html"), "<html>old</html>");
		File.WriteAllText(CachePath("appInitData.js"), "old");
		// Offline: the server is unreachable (checkinternet's watch starts with the app, as on a device, and would find it).
		ServerFixture.Stop(Server);
		try
		{
			GameObject over = MakeOverall();
			Assert.False(File.Exists(CachePath("index.html")));
			Assert.False(File.Exists(CachePath("appInitData.js")));

			// The internet check is marked as tested and offline. With no cached page, the list
			// goes to needinternet and writes no dlgamelistv1.html.
			checkinternet.prod_blob_link = "http://frontpages.example/frontpage_";
			checkinternet internet = over.GetComponent<checkinternet>();
			internet.connectiontestedonce = true;
			internet.connected = false;
			MakeGameListScene();
			Assert.True(Host.RunUntil(() => ActiveScene() == "needinternet", 5));
			Assert.False(File.Exists(CachePath("dlgamelistv1.html")));
		}
		finally
		{
			ServerFixture.Start();
		}
	}

	[Fact]
	public void DeleteWithoutRedirect_AndCancelledConfirm_KeepWhatTheyShould()
	{
		OpenGameList();
		Install(Game1);
		// Answer 1 cancels the delete confirmation, so the folder and the locallist entry remain.
		PluginHost.DialogAnswer = (title, message, buttons) => 1;
		Send("uniwebview://details?type=deletegame&id=" + Game1);
		Host.Frame();
		Assert.True(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
		Assert.Contains(Game1, File.ReadAllText(Path.Combine(Application.persistentDataPath, "locallist.txt")));

		PluginHost.DialogAnswer = null;
		// deletegamenoredirect removes the game without filling detailsForRedirect and sets
		// dontmerge.
		gamelistwebview.detailsForRedirect = null;
		Send("uniwebview://details?type=deletegamenoredirect&id=" + Game1);
		Host.Frame();
		Assert.Null(gamelistwebview.detailsForRedirect);
		Assert.True(gamelistwebview.dontmerge);
		Assert.False(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
	}

	[Fact]
	public void Images_SingleThumbnailReplacesOldRevision_AuthorPictureSavedToCache()
	{
		MakeOverall();
		GiveAuthorPicture();
		Directory.CreateDirectory(CachePath(""));
		// An old revision 1 thumbnail exists; fetching revision 2 deletes it, and the new file
		// decodes as an image.
		File.WriteAllText(CachePath("thumb_" + Game1 + "_1.jpg"), "old");
		new GameObject("single").AddComponent<DownloadSingleImage>().StartGameDownload(Game1, 2);
		Assert.True(Host.RunUntil(() => File.Exists(CachePath("thumb_" + Game1 + "_2.jpg")), 10));
		Assert.False(File.Exists(CachePath("thumb_" + Game1 + "_1.jpg")));
		Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(CachePath("thumb_" + Game1 + "_2.jpg"))));

		// DownloadToFile reads the cache folder name and the creator id from bufferme. It saves
		// user_<id>.jpg, whose size equals the 4×4 PNG that GiveAuthorPicture stored.
		bufferme.SetString("cache", "cacheMainLarge");
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cacheMainLarge"));
		bufferme.SetString("current_gamecreator", "99999999-9999-9999-9999-999999999999");
		new GameObject("author").AddComponent<DownloadToFile>();
		string user = Path.Combine(Application.persistentDataPath, "cacheMainLarge", "user_99999999-9999-9999-9999-999999999999.jpg");
		Assert.True(Host.RunUntil(() => File.Exists(user), 10));
		Assert.Equal(new Texture2D(4, 4).EncodeToPNG().Length, new FileInfo(user).Length);
	}

	[Fact]
	public void TripEditor_StartAndChallengePointsPickedOnMapAreSavedAndLoadedBack()
	{
		MakeOverall();
		GameObject editor = new GameObject("editor");
		editor.AddComponent<io_games>();
		// editor_create opens editor_route and turns autosaving on.
		editor.AddComponent<editor_create>().ButtonPressed();
		Assert.True(Host.RunUntil(() => ActiveScene() == "editor_route", 5));
		Assert.True(io_games.autosaving);

		// MapNav's fixed coordinates act as the picked point: the start at 50.8467, 4.3525, and
		// challenge 0 later at 50.8476, 4.3572.
		MapNav map = new GameObject("Map").AddComponent<MapNav>();
		map.fixLat = 50.8467f;
		map.fixLon = 4.3525f;
		new GameObject("start").AddComponent<button_setstartpoint>().ButtonPressed();
		// One challenge is declared, so challenge 0 can be placed.
		bufferme.SetInt("current_challenge_amount", 1);
		new GameObject("challenge0").AddComponent<button_gomapselectpoint>().ButtonPressed();
		Assert.True(Host.RunUntil(() => ActiveScene() == "gps_selectchallengepoint", 5));
		map = new GameObject("Map").AddComponent<MapNav>();
		map.fixLat = 50.8476f;
		map.fixLon = 4.3572f;
		new GameObject("set").AddComponent<button_setchallengepoint>().ButtonPressed();
		Assert.True(Host.RunUntil(() => ActiveScene() == "editor_challenge", 5));

		// With folder game0 present, a new io_games writes game0.txt, which holds challenge 0's
		// latitude as a string.
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "game0"));
		new GameObject("io").AddComponent<io_games>();
		string saved = Path.Combine(Application.persistentDataPath, "game0", "game0.txt");
		Assert.True(Host.RunUntil(() => File.Exists(saved), 10));
		Assert.Contains("\"current_challenge_latitude0\" : \"50.8476\"", File.ReadAllText(saved));
		// Cleaning and then loading game 0 restores the start point as the strings 50.8467 and
		// 4.3525.
		io_games.CleanGameAsJason();
		io_games.LoadGameAsJason(0);
		Assert.Equal("50.8467", bufferme.GetString("current_startingpoint_latitude"));
		Assert.Equal("4.3525", bufferme.GetString("current_startingpoint_longitude"));
	}

	[Fact]
	public void PageCommands_RewardRedeemFetchesRewards_SearchRequestOpensPanel()
	{
		LogIn();
		OpenGameList();
		GameObject father = new GameObject("Advanced Search Panel Father");
		GameObject panel = Child(father, "Advanced Search Panel");
		panel.SetActive(false);
		// searchrequest opens the search panel and hides the web view.
		Send("uniwebview://searchrequest?gameId=null");
		Assert.True(panel.activeSelf);
		Assert.True(gamelistwebview.webView._IamHidden);

		int before = Requests("Reward/userrewardslist").Count;
		// rewardredeem fetches this user's rewards list, stores the reward id as given, even none,
		// and opens rewardredeem.
		Send("uniwebview://rewardredeem?rewardId=none");
		Assert.True(Host.RunUntil(() => ActiveScene() == "rewardredeem", 10));
		Assert.Contains(Requests("Reward/userrewardslist").Skip(before), r => r.Contains(bufferme.GetString("current_userid")) && r.EndsWith(" 200"));
		Assert.Equal("none", bufferme.GetString("current_rewardid"));
	}

	[Fact]
	public void DownloadButton_SingleLanguageGameDownloadsInThatLanguage()
	{
		GameDetailsManager manager = OpenGameList();
		ShowDetails(Game1);
		bufferme.SetString("current_languagecode", string.Empty);
		// A GameChoicePanel exists, but with one language the button downloads at once in en, and
		// no active GameChoicePanel remains afterwards.
		new GameObject("GameChoicePanel");
		GameObject button = new GameObject("download");
		button.SetActive(false);
		GameObject text = Child(button, "text");
		text.AddComponent<TextMesh>();
		text.AddComponent<setloctext>().m_key = "DOWNLOAD";
		button_downloadgame download = button.AddComponent<button_downloadgame>();
		download.downloadItem = manager.downloadItem;
		button.SetActive(true);
		download.ButtonPressed();
		Assert.Equal("en", bufferme.GetString("current_languagecode"));
		Assert.True(Host.RunUntil(() => Directory.Exists(Path.Combine(GameFolder(Game1), Game1)), 30));
		Assert.Contains(Game1, File.ReadAllText(Path.Combine(Application.persistentDataPath, "locallist.txt")));
		Assert.False(GameObject.Find("GameChoicePanel"));
	}
}
