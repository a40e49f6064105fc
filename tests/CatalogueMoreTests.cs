/*
 * Exercises the catalogue's side paths against the local server: the download button's language
 * picker, logging in from the page and coming back to the same game, the password scene, the
 * search filters and saved searches, page commands, and saving a missing e-mail. Most tests start
 * from OpenGameList, which builds the persistent boot object and the GameList scene and runs until
 * the web page is loaded. ShowDetails then makes the page open a game's details, so later calls
 * have a current game. Results are read from bufferme keys, from files under the persistent data
 * path, and from the server's request log through Requests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CatalogueSupport;

// The sub-parts CatalogueTests leaves: language picker, login-to-play, password scene, search filters, page commands, e-mail.
public class CatalogueMoreTests : AppTest
{
	// The download button as the details scene holds it (label "text", the GameChoicePanel popup).
	static button_downloadgame MakeDownloadButton(GameDetailsManager manager, out GameObject panel)
	{
		// The panel is named GameChoicePanel and holds a LanguageCodeList child; the test gets the
		// panel back through the out value and finds the language rows by the LanguageCodeItem tag
		// set on the item below.
		panel = new GameObject("GameChoicePanel");
		Child(panel, "LanguageCodeList");
		GameObject item = new GameObject("languageitem");
		item.tag = "LanguageCodeItem";
		Child(item, "Label").AddComponent<Text>();
		Child(item, "Toggle").AddComponent<Toggle>();
		item.AddComponent<welberex_languageCode_Component_script>();
		// This item is the template handed to the button as languagecodelistprefab; the rows found
		// later, named en and es, carry its tag and its Label, Toggle and language code script.
		Host.MakePrefab(item);
		GameObject button = new GameObject("download");
		// The button is kept inactive while its components and fields are set, so its Awake and
		// Start run only at SetActive(true), with downloadItem and the language prefab already
		// assigned.
		button.SetActive(false);
		GameObject text = Child(button, "text");
		text.AddComponent<TextMesh>();
		text.AddComponent<setloctext>().m_key = "DOWNLOAD";
		button_downloadgame download = button.AddComponent<button_downloadgame>();
		download.downloadItem = manager.downloadItem;
		download.languagecodelistprefab = item;
		button.SetActive(true);
		return download;
	}

	[Fact]
	public void DownloadButton_TwoLanguages_PickerOffersBoth_ClosesAndDownloadsChosenOne()
	{
		// PasswordGame offers en and es, as the row assertions show. Its password is stored
		// beforehand under the game's _newpasswordfordownload key, and the current language is
		// emptied so the picker has to choose one itself.
		GameDetailsManager manager = OpenGameList();
		ShowDetails(PasswordGame);
		bufferme.SetString(PasswordGame + "_newpasswordfordownload", "1234");
		bufferme.SetString("current_languagecode", string.Empty);
		button_downloadgame download = MakeDownloadButton(manager, out GameObject panel);
		download.ButtonPressed();
		// One frame lets the picker fill its list before the rows are looked up by tag.
		Host.Frame();
		Assert.True(panel.activeSelf);
		var items = GameObject.FindGameObjectsWithTag("LanguageCodeItem");
		Assert.Equal(new[] { "en", "es" }, items.Select(i => i.name).OrderBy(n => n));
		// With no language set beforehand, opening the picker stores en and turns the en toggle
		// on, so a download made without any choice would use en.
		Assert.Equal("en", bufferme.GetString("current_languagecode"));
		Assert.True(items.First(i => i.name == "en").transform.Find("Toggle").GetComponent<Toggle>().isOn);

		// Closing through button_closedownloadpopup hides the panel without setting
		// gameoverdisplay. Pressing download again must reopen it with exactly two rows, not a
		// second set of clones.
		new GameObject("close").AddComponent<button_closedownloadpopup>().OnClicked();
		Assert.False(panel.activeSelf);
		Assert.False(bufferme.HasKey("gameoverdisplay"));
		download.ButtonPressed();
		Assert.True(panel.activeSelf);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("LanguageCodeItem").Length);

		GameObject es = items.First(i => i.name == "es");
		// The toggle is switched on before OnClick(true), as the UI would do. The en toggle must
		// then be off, so only one language is chosen at a time.
		es.transform.Find("Toggle").GetComponent<Toggle>().isOn = true;
		es.GetComponent<welberex_languageCode_Component_script>().OnClick(true);
		Assert.False(items.First(i => i.name == "en").transform.Find("Toggle").GetComponent<Toggle>().isOn);
		download.LanguageDownloadButtonPressed();
		Assert.False(panel.activeSelf);
		// The download runs asynchronously. The game's inner folder, <id>/<id>, appears only after
		// unpacking, so the test waits for it with a limit of 30.
		Assert.True(Host.RunUntil(() => Directory.Exists(Path.Combine(GameFolder(PasswordGame), PasswordGame)), 30));
		// Requests formats each entry as method, path and status. The compiled game must have been
		// fetched in es with the stored password and answered with 200.
		Assert.Contains(Requests("CompiledGame?id=" + PasswordGame), r => r.Contains("LanguageCode=es") && r.Contains("password=1234") && r.EndsWith(" 200"));
	}

	[Fact]
	public void Download_SizeUnlikeTheListedFileSize_AlertsAndInstallsNothing()
	{
		OpenGameList();
		ShowDetails(Game1);
		// The saved details file gets its listed FileSize raised by 7 while the server still sends
		// the real archive. For a real size of 1000 the expected dialog reads DLD FSZ
		// DIFF1000/1007.
		string details = Path.Combine(GameFolder(Game1), "gamedetails.txt");
		long size = StaticHelper.GetGameDetailsValue("FileSize", Game1);
		// Replace only changes the text if the file holds "FileSize": directly followed by the
		// number. With any other spacing nothing would change and the test would fail at the
		// dialog wait.
		File.WriteAllText(details, File.ReadAllText(details).Replace("\"FileSize\":" + size, "\"FileSize\":" + (size + 7)));
		bufferme.SetString("current_languagecode", "en");
		// Dialogs is cleared so that only an alert raised by this download can satisfy the wait.
		PluginHost.Dialogs.Clear();
		StaticHelper.DownloadGame(overallinterface.GetOver().GetComponent<checkinternet>(), Object.FindObjectOfType<GameDetailsManager>().downloadItem, false);
		Assert.True(Host.RunUntil(() => PluginHost.Dialogs.Any(d => d.Contains("DLD FSZ DIFF" + size + "/" + (size + 7))), 20));
		// One more second after the alert gives any install that might follow time to act, so the
		// absence checks below mean something.
		Host.RunFor(1f);
		Assert.False(Directory.Exists(Path.Combine(GameFolder(Game1), Game1)));
		Assert.False(File.Exists(Path.Combine(GameFolder(Game1), "game.zip")));
		// locallist.txt may not exist at all; this fails only if the file exists and lists Game1.
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "locallist.txt")) && File.ReadAllText(Path.Combine(Application.persistentDataPath, "locallist.txt")).Contains(Game1));
	}

	[Fact]
	public void LoginToPlay_FromThePage_LogsInThenReturnsToThatGamesDetails()
	{
		OpenGameList();
		ShowDetails(Game1);
		// The page's login command leaves the list for startscreen. It remembers the game in
		// login_sequence.loggingcurrentgameid and raises LoginToDownloadPressed.
		Send("uniwebview://details?type=login");
		Assert.True(Host.RunUntil(() => ActiveScene() == "startscreen", 5));
		Assert.Equal(Game1, login_sequence.loggingcurrentgameid);
		Assert.True(gamelistwebview.LoginToDownloadPressed);

		// LogIn registers a real user on the server and stores the user's token before
		// LoginValid_Pass1 runs the app's post-login step.
		LogIn();
		login_sequence.LoginValid_Pass1();
		// SceneBuilder creates the GameList scene objects when that scene loads, so loading
		// GameList again gets its script holder back.
		Host.SceneBuilder = name => { if (name == "GameList") MakeGameListScene(); };
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameList");
		// The flag must be cleared and the page loaded again. The regenerated appInitData.js then
		// carries the remembered game as redirectDetailsId and the new login token.
		Assert.True(Host.RunUntil(() => !gamelistwebview.LoginToDownloadPressed && gamelistwebview.webView._IamLoaded, 10));
		string js = File.ReadAllText(CachePath("appInitData.js"));
		Assert.Contains("\"redirectDetailsId\": '" + Game1 + "'", js);
		Assert.Contains("\"authorizationToken\": \"" + bufferme.GetString("login_token") + "\"", js);
		// Exactly one gamelistwebview must exist after the return.
		Assert.Single(Object.FindObjectsOfType<gamelistwebview>());
	}

	[Fact]
	public void PasswordScene_FourDigitsCheckedByServer_WrongOneTurnsRed_RightOneStoredForDownload()
	{
		OpenGameList();
		bufferme.SetString("current_gamecode", PasswordGame);
		// The title and the lookmeup/waitingsnakeoverlay objects exist before the scene script
		// becomes active. The title is then filled with the game's name followed by (password).
		new GameObject("passwordtitle").AddComponent<TextMesh>();
		Child(new GameObject("lookmeup"), "waitingsnakeoverlay");
		// The scene stays inactive until the edit field, digit sprites and game_password are all
		// attached, so the script starts with its children present.
		GameObject scene = new GameObject("password");
		scene.SetActive(false);
		GameObject field = Child(scene, "editfield");
		TextMesh digits = field.AddComponent<TextMesh>();
		field.AddComponent<ni_edittext>();
		// Four sprites, pw1 to pw4, form the digit slots; pw1 leaving white shows that an entry
		// was rejected.
		for (int i = 1; i <= 4; i++)
			Child(scene, "pw" + i).AddComponent<tk2dSlicedSprite>();
		scene.AddComponent<game_password>();
		scene.SetActive(true);
		Assert.Equal("Sample Trip (password)", GameObject.Find("passwordtitle").GetComponent<TextMesh>().text);

		// Five digits are typed. After one frame the field is cut to four, so 99999 becomes 9999,
		// and that four-digit value is sent to GameCheckPassword.
		digits.text = "99999";
		Host.Frame();
		Assert.Equal("9999", digits.text);
		// The server refuses 9999. This shows as pw1 no longer white, nothing stored for download
		// and the field emptied.
		Assert.True(Host.RunUntil(() => GameObject.Find("pw1").GetComponent<tk2dSlicedSprite>().color != Color.white, 10));
		Assert.Contains(Requests("GameCheckPassword?id=" + PasswordGame), r => r.Contains("password=9999"));
		Assert.False(bufferme.HasKey(PasswordGame + "_newpasswordfordownload"));
		Assert.Equal(string.Empty, digits.text);

		// The accepted 1234 is stored under the game's _newpasswordfordownload key and
		// autodownload is set. The scene then returns to gamelistwebview.backjump.
		digits.text = "1234";
		Assert.True(Host.RunUntil(() => bufferme.GetString(PasswordGame + "_newpasswordfordownload") == "1234", 10));
		Assert.True(overallinterface.Get_overall().autodownload);
		Assert.True(Host.RunUntil(() => ActiveScene() == gamelistwebview.backjump, 5));
	}

	[Fact]
	public void PasswordScene_GameListNotSaved_GoesBack()
	{
		OpenGameList();
		// Deleting fgl.dat leaves the password scene without the saved game list; the test expects
		// the scene to go back.
		File.Delete(Path.Combine(Application.persistentDataPath, "fgl.dat"));
		bufferme.SetString("current_gamecode", PasswordGame);
		// SceneBuilder supplies a minimal password scene (edit field and game_password) when
		// gamepassword loads.
		Host.SceneBuilder = name => { if (name == "gamepassword") { GameObject scene = new GameObject("password"); Child(scene, "editfield").AddComponent<ni_edittext>(); scene.AddComponent<game_password>(); } };
		// GameList is pushed below gamepassword on the scene stack, so going back has a target.
		// The test first waits for gamepassword to become active, then for GameList.
		overallinterface.Get_overall().AddSceneToStack("GameList");
		overallinterface.Get_overall().AddSceneToStack("gamepassword");
		overallinterface.LoadLevel("gamepassword");
		Assert.True(Host.RunUntil(() => ActiveScene() == "gamepassword", 5));
		Assert.True(Host.RunUntil(() => ActiveScene() == "GameList", 5));
	}

	/// <summary>
	/// Builds a filter button laid out as in the search panel: a Text label beside an Image
	/// carrying searchTourTypeScript. As the saved query below shows, the item's name is the filter
	/// value, so Tour gives gameType=Tour.
	/// </summary>
	static searchTourTypeScript FilterButton(GameObject panel, string name)
	{
		GameObject item = Child(panel, name);
		Child(item, "Text").AddComponent<Text>();
		GameObject image = Child(item, "Image");
		image.AddComponent<Image>();
		return image.AddComponent<searchTourTypeScript>();
	}

	[Fact]
	public void SearchFilters_TypeCategoryLanguageInQuery_TogglesSaveChoice_ResetFilterClearsText()
	{
		MakeOverall();
		// lastloadedlevelname is set to GameList, as if the list were the current scene.
		overallinterface.lastloadedlevelname = "GameList";
		// The panel hangs under Main Canvas and stays inactive until every script and field is in
		// place.
		GameObject father = Child(new GameObject("Main Canvas"), "Advanced Search Panel Father");
		father.SetActive(false);
		GameObject panel = Child(father, "Advanced Search Panel");
		GameObject types = Child(Child(panel, "tour types"), "Panel");
		searchTourTypeScript tour = FilterButton(types, "Tour");
		FilterButton(types, "Game");
		searchTourTypeScript fun = FilterButton(Child(Child(panel, "tour guides"), "Panel"), "Fun");
		GameObject spanish = Child(panel, "langel_es");
		GameObject circle = Child(spanish, "circle");
		// The language filter sits on the langel_es object itself; its circle child is shown while
		// the language is selected.
		searchTourTypeScript es = spanish.AddComponent<searchTourTypeScript>();
		es.languagecode = "es";
		InputField input = Child(father, "input").AddComponent<InputField>();
		AutocompletScript autocomplete = father.AddComponent<AutocompletScript>();
		autocomplete.inputfield = input;
		autocomplete.AutoCompleteListContianer = Child(father, "list");
		SearchOptionsScript search = father.AddComponent<SearchOptionsScript>();
		search.searchinput = input;
		gamelistwebview.IAM = true; // the page's own search panel: Start only looks up the internet check
		father.SetActive(true);
		Host.Frame();
		// IAM is set back after the start-up frame, so the presses below run with the flag off.
		gamelistwebview.IAM = false;

		tour.OnButtonPressed();
		fun.OnButtonPressed();
		es.OnButtonPressed();
		// A pressed type button takes the brand's game-list text colour.
		Assert.Equal(BrandData.gamelisttextcolor, tour.GetComponent<Image>().color);
		Assert.True(circle.activeSelf);
		input.text = "old town";
		// The query is built in the order type, category, language, text:
		// &gameType=Tour&gameCategory=Fun&languageFilter=es&search=old town. The raw text is kept
		// separately in savedtext, and the panel closes.
		search.OnSearchButtonClicked();
		Assert.Equal("&gameType=Tour&gameCategory=Fun&languageFilter=es&search=old town", bufferme.GetString("savedquery"));
		Assert.Equal("old town", bufferme.GetString("savedtext"));
		Assert.False(panel.activeSelf);
		// Pressing es a second time unselects it: the circle hides and no entry of
		// populatelanguages.languagesettings stays true.
		es.OnButtonPressed();
		Assert.False(circle.activeSelf);
		Assert.DoesNotContain(true, populatelanguages.languagesettings);

		// The single-choice toggle group and the multi-choice togglemulti group keep their state
		// under the bufferme key named in myplayerprefsname. Both are built inactive with three
		// sprite children.
		GameObject single = new GameObject("types");
		single.SetActive(false);
		toggle group = single.AddComponent<toggle>();
		group.myplayerprefsname = "filter_type";
		GameObject multi = new GameObject("categories");
		multi.SetActive(false);
		togglemulti groupMulti = multi.AddComponent<togglemulti>();
		groupMulti.myplayerprefsname = "filter_categories";
		for (int i = 0; i < 3; i++)
		{
			Child(single, "toggle" + i).AddComponent<tk2dSlicedSprite>();
			Child(multi, "toggle" + i).AddComponent<tk2dSlicedSprite>();
		}
		// LastScrollPos is set so the test can show that changing a filter removes it.
		bufferme.SetInt("LastScrollPos", 40);
		single.SetActive(true);
		multi.SetActive(true);
		for (int i = 0; i < 3; i++)
		{
			// One button script is added per child, after the groups are active; GetChild order
			// gives indexes 0 to 2.
			single.transform.GetChild(i).gameObject.AddComponent<button_toggle>();
			multi.transform.GetChild(i).gameObject.AddComponent<button_togglemulti>();
		}
		Host.Frame();
		single.transform.GetChild(2).GetComponent<button_toggle>().ButtonPressed();
		multi.transform.GetChild(0).GetComponent<button_togglemulti>().ButtonPressed();
		multi.transform.GetChild(2).GetComponent<button_togglemulti>().ButtonPressed();
		Host.Frame();
		// filter_type holds the chosen index, 2. filter_categories is a bit mask: children 0 and 2
		// give 1 + 4 = 5. The chosen single toggle is coloured and the others stay white.
		Assert.Equal(2, bufferme.GetInt("filter_type"));
		Assert.Equal(5, bufferme.GetInt("filter_categories"));
		Assert.False(bufferme.HasKey("LastScrollPos"));
		Assert.NotEqual(Color.white, single.transform.GetChild(2).GetComponent<tk2dSlicedSprite>().color);
		Assert.Equal(Color.white, single.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().color);
		// Pressing child 0 again clears its bit, so 5 − 1 = 4, and its sprite returns to white.
		multi.transform.GetChild(0).GetComponent<button_togglemulti>().ButtonPressed();
		Host.Frame();
		Assert.Equal(4, bufferme.GetInt("filter_categories"));
		Assert.Equal(Color.white, multi.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().color);

		bufferme.SetString("filter_text", "old town");
		// Reset empties filter_text and sets both filter_text_forcereset and
		// filter_text_forcerefresh to 1.
		new GameObject("reset").AddComponent<button_resetfilter>().ButtonPressed();
		Assert.Equal(string.Empty, bufferme.GetString("filter_text"));
		Assert.Equal(1, bufferme.GetInt("filter_text_forcereset"));
		Assert.Equal(1, bufferme.GetInt("filter_text_forcerefresh"));
	}

	[Fact]
	public void SavedSearch_OfferedBackWhenSearchingAgain_ClickRunsItOnThePage()
	{
		OpenGameList();
		AutocompletScript autocomplete = SearchPanel();
		InputField input = autocomplete.inputfield;
		SearchOptionsScript search = autocomplete.GetComponent<SearchOptionsScript>();
		input.text = "City";
		// A first search for City runs on the page and its result is merged into appInitData.js.
		// The count of City searches is then noted as the baseline.
		search.OnSearchButtonClicked();
		Assert.True(Host.RunUntil(() => File.ReadAllText(CachePath("appInitData.js")).Contains("Sample City Hunt"), 10));
		int before = Requests("GameList/applist?search=City").Count;

		input.text = string.Empty;
		// With the input empty, starting a search lists the saved searches. The row shows City
		// with the refresh image beside it.
		autocomplete.OnSearchStarted();
		GameObject row = GameObject.Find("AutoComplete_line");
		Assert.Equal("City", row.transform.Find("Text").GetComponent<Text>().text);
		Assert.Same(autocomplete.refreshimage, row.transform.Find("Image").GetComponent<Image>().sprite);
		Host.RunFor(0.5f);
		// Clicking the row's text runs the saved search again, seen as exactly one more City
		// request.
		row.transform.Find("Text").GetComponent<autocompletechoiceScript>().OnClick();
		Assert.True(Host.RunUntil(() => Requests("GameList/applist?search=City").Count == before + 1, 10));
	}

	[Fact]
	public void PageCommands_SearchLinkRunsSearch_GoBackGoRefreshAndEditProfile()
	{
		// A launch link with command=s and search=City is stored, and the universal-link flag is
		// set, before the list opens, so opening the list runs that search.
		PlayerPrefs.SetString("myurlscheme", "sampletrips://open?command=s&search=City");
		PlayerPrefs.SetInt("universallinkurllaunch", 1);
		// IAM is set and a search panel with SearchOptionsScript exists before OpenGameList, so
		// the link's search has a panel to use.
		gamelistwebview.IAM = true;
		GameObject father = new GameObject("Advanced Search Panel Father");
		Child(father, "Advanced Search Panel");
		father.AddComponent<SearchOptionsScript>();
		OpenGameList();
		Assert.True(Host.RunUntil(() => File.ReadAllText(CachePath("appInitData.js")).Contains("Sample City Hunt"), 10));
		Host.RunFor(1f); // let every page-load's scheme check settle
		Assert.NotEmpty(Requests("GameList/applist?search=City"));
		// The universal-link flag is removed once the link has been handled.
		Assert.False(PlayerPrefs.HasKey("universallinkurllaunch"));

		string home = gamelistwebview.webView.url;
		// After loading the empty page, goback must bring the web view back to the list's own
		// address.
		gamelistwebview.webView.Load(UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/emptyhtml.html"));
		Send("uniwebview://goback");
		Assert.Equal(home, gamelistwebview.webView.url);

		// An empty searchlist.txt and a merge game id are set first. gorefresh must delete the
		// search list, fetch the front page again and write redirectDetailsId as null.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "searchlist.txt"), "[]");
		gamelistwebview.mergegameid = Game1;
		checkinternet internet = overallinterface.GetOver().GetComponent<checkinternet>();
		internet.StartInternetLoop(); // as the splash screen does
		// The test waits for the internet check to report connected before sending the refresh
		// that fetches the front page.
		Assert.True(Host.RunUntil(() => internet.connected, 10));
		int pages = Requests("appwebpages/frontpage_").Count;
		Send("uniwebview://gorefresh");
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "searchlist.txt")));
		Assert.True(Host.RunUntil(() => Requests("appwebpages/frontpage_").Count > pages && File.Exists(gamelistwebview.GetHTMLFileName()) && gamelistwebview.webView._IamLoaded, 10));
		Assert.Contains("\"redirectDetailsId\": null", File.ReadAllText(CachePath("appInitData.js")));
		Assert.Equal(home, gamelistwebview.webView.url);

		// A login token is present, so editing the profile opens ProfileEdit.
		bufferme.SetString("login_token", "tok");
		Send("uniwebview://gotoeditprofile");
		Assert.True(Host.RunUntil(() => ActiveScene() == "ProfileEdit", 5));
	}

	[Fact]
	public void SaveEmail_FromTheMissingEmailPopup_UpdatesTheAccountAndClosesThePopup()
	{
		// CurrentUserDetails is given the logged-in user's id, so the account update goes to that
		// account.
		LogIn();
		StaticHelper.CurrentUserDetails = new UserDetails { Id = new System.Guid(bufferme.GetString("userId")), FirstName = "Cat", LastName = "Tester" };
		GameObject over = MakeOverall();
		GameObject popup = Child(over, "SpecialDisplay_popup");
		Child(Child(popup, "MissingEmailInputField"), "Text").AddComponent<Text>().text = " new.cat @example.com";
		bufferme.SetString("ReturnAddressFromFriendsList", "GameList");
		// Saving closes the popup and removes ReturnAddressFromFriendsList at once; the PUT to
		// AccountDetails completes later, which is why the test waits for it.
		new GameObject("UpgradeCanvas").AddComponent<versionoverlay>().OnSaveEmail();
		Assert.False(popup.activeSelf);
		Assert.False(bufferme.HasKey("ReturnAddressFromFriendsList"));
		Assert.True(Host.RunUntil(() => Requests("AccountDetails?userId=").Any(r => r.StartsWith("PUT") && r.EndsWith(" 200")), 10));
		LocalServer.Store store = LocalServer.ServerStandIn.Store;
		// The store is read under its Sync lock, as Requests does.
		lock (store.Sync)
		{
			var user = store.UserByEmail("new.cat@example.com");
			Assert.NotNull(user);
			Assert.Equal(bufferme.GetString("userId"), user.Id);
			// The changed address is stored as not yet confirmed.
			Assert.False(user.IsEmailConfirmed);
		}
	}

	// The sample author's picture, which no one stored, is fetched once per game.
	[Fact]
	public void GameListAsksForTheAuthorPictureOncePerGame()
	{
		OpenGameList();
		ShowDetails(Game1);
		// Three seconds give a repeated request time to appear before the single AccountImage
		// request is checked; the author thumbnail is still written to the cache.
		Host.RunFor(3);
		Assert.Single(Requests("AccountImage"));
		Assert.True(File.Exists(CachePath("thumb_" + Game1 + "_2_author.jpg")));
	}
}
