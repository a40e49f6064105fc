using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AppWideTests;

// More of the app-wide parts: navigation widgets, language list, brand loaders, carousels, debug tools.
public class AppWideMoreTests : AppTest
{
	/// <summary>
	/// Read on each use, because scene loads during a test change which scene is active.
	/// </summary>
	static string Scene => SceneManager.GetActiveScene().name;

	[Fact]
	public void StartScreenButtonsOpenScenesAndGoBack()
	{
		// The returned object keeps the scene stack that back buttons unwind; jumping away from
		// startscreen is expected to push startscreen onto it.
		var over = AccountSupport.Overall("startscreen");
		var methods = With<StartScreenMethods>("start methods");
		methods.scenetojump = "GameList";
		methods.jumpToScene();
		// The scene change is polled with RunUntil under a limit of 5 rather than after a single
		// frame.
		Assert.True(Host.RunUntil(() => Scene == "GameList", 5));
		Assert.True(over.SceneStackContains("startscreen"));
		methods.OnBackButtonPressed();
		Assert.True(Host.RunUntil(() => Scene == "startscreen", 5));

		// the build-index navigator, and the how-to back button after a forced brand logout
		Host.SceneNames.Add("game_details");
		// NavigateTo takes a build index, and game_details was just added last, so Count - 1 is
		// its index.
		With<Navigator>("nav").NavigateTo(Host.SceneNames.Count - 1);
		Host.Frame();
		Assert.Equal("game_details", Scene);
		// With a forced brand logout pending, the how-to back button is expected to land on
		// GameList and clear the flag.
		StaticHelper.BrandLogoutForced = true;
		With<SimpleSceneCalls>("calls").OnHowToUseBackButton();
		Host.Frame();
		Assert.Equal("GameList", Scene);
		Assert.False(StaticHelper.BrandLogoutForced);

		// the game rating opens once however often it is pressed
		var calls = With<SimpleSceneCalls>("calls2");
		calls.GoToGameRating();
		Assert.True(Host.RunUntil(() => Scene == "eog_leaderboard", 5));
		overallinterface.LoadLevel("GameList");
		Host.Frame();
		// This second press comes after returning to GameList and must not reopen eog_leaderboard;
		// a full second is run so that a delayed load would still show up.
		calls.GoToGameRating();
		Host.RunFor(1f);
		Assert.Equal("GameList", Scene);

		// the start screen's back button is hidden when the brand starts a game by itself
		BrandData.AutoStartGame = "11111111-1111-1111-1111-111111111111";
		// A fresh button is made for each AutoStartGame value: with an id set it starts hidden,
		// with the empty string it stays shown.
		Assert.False(With<button_startscreen_back>("startback").gameObject.activeSelf);
		BrandData.AutoStartGame = "";
		Assert.True(With<button_startscreen_back>("startback2").gameObject.activeSelf);

		// a start page with a saved login and no location step goes on to the game list, skipping the start screen next time
		overallinterface.LoadLevel("startscreen");
		Host.Frame();
		// The scroller's panels are children of RootCanvas, made under it before the scroller is
		// added.
		var root = Make("RootCanvas").transform;
		foreach (var n in new[] { "arrivaltext", "whilelocating", "whilelogin", "needinternet_overlay" })
			Make(n, root);
		// No location step, no disclaimer and a stored login token together are the case that
		// shows the login panel, hides the arrival text and moves on to GameList.
		BrandData.NoLocation = true;
		BrandData.disclaimer = false;
		bufferme.SetString("login_token", "t");
		With<startpagescroller>("scroller");
		Assert.True(Helper.FindInChildren(root.gameObject, "whilelogin").activeSelf);
		Assert.False(Helper.FindInChildren(root.gameObject, "arrivaltext").activeSelf);
		Assert.True(Host.RunUntil(() => Scene == "GameList", 5));
		// The stored value of 1 is what makes later starts skip the start screen.
		Assert.Equal(1, bufferme.GetInt("newfrontend_skipstartscreen"));
	}

	[Fact]
	public void GameListWidgetsSelectCloseAndReload()
	{
		var over = AccountSupport.Overall("GameList");
		var icons = Enumerable.Range(0, 5).Select(i => With<Image>("icon" + i)).ToArray();
		// The icons are given to GameListState through the setup lambda; before any press, icon 0
		// has the white, selected look.
		Inactive<GameListState>("state", s => s.icons = icons);
		Assert.Equal(Color.white, icons[0].color);
		// Pressing Categories whitens icon 1, dims icon 0 to 80% of the brand background colour
		// and records 1 as the selected bottom button.
		With<BottomPanel>("bottom").Categories();
		Assert.Equal(Color.white, icons[1].color);
		Assert.Equal(BrandData.bgcolor * 0.8f, icons[0].color);
		Assert.Equal(1, GameListState.selectedbottombutton);

		// the search's x brings the list's web view back and, half a second later, hides the advanced search panel
		gamelistwebview.webView = With<UniWebView>("webview");
		gamelistwebview.webviewrequestedunity = true;
		var panel = Make("Advanced Search Panel", Make("Advanced Search Panel Father").transform);
		With<xbutton>("x").ButtonBackFromSearch();
		Assert.False(gamelistwebview.webView._IamHidden);
		Assert.False(gamelistwebview.webviewrequestedunity);
		// 0.4 s and then 0.2 s more fall on either side of the half-second delay: the panel is
		// still shown at the first check and hidden at the second.
		Host.RunFor(0.4f);
		Assert.True(panel.activeSelf);
		Host.RunFor(0.2f);
		Assert.False(panel.activeSelf);

		// the start page title shows the game's name when the game asks for it
		overallinterface.GameName = "Castle walk";
		overallinterface.ShowTitleOnStartPage = true;
		// TitlePanel and TitleText are filled in the setup lambda; after one frame the panel is
		// shown with GameName as its text.
		var title = Inactive<starttitle_script>("title", t => { t.TitlePanel = Make("title panel"); t.TitleText = With<Text>("title text"); });
		Host.Frame();
		Assert.True(title.TitlePanel.activeSelf);
		Assert.Equal("Castle walk", title.TitleText.text);

		// the reload object goes back to the game list after a second
		overallinterface.LoadLevel("game_loader");
		Host.Frame();
		// The web view is hidden first, so the final check shows that returning to the list shows
		// it again.
		gamelistwebview.webView.Hide();
		With<reloadobject>("reload");
		// 0.9 s and 1.1 s fall on either side of the one-second return to GameList.
		Host.RunFor(0.9f);
		Assert.Equal("game_loader", Scene);
		Host.RunFor(0.2f);
		Assert.Equal("GameList", Scene);
		Assert.False(gamelistwebview.webView._IamHidden);
	}

	[Fact]
	public void BackToGameButtonUnwindsToTheGameIntro()
	{
		var over = AccountSupport.Overall("GameList");
		With<Camera>("Main Camera");
		// The stack is cleared and rebuilt so the unwind has a known path: from game_Question,
		// back-to-game stops at game_intro, drops game_challengemap above it and keeps game_loader
		// below it.
		over.StackClean();
		foreach (var scene in new[] { "GameList", "game_loader", "game_intro", "game_challengemap" })
			over.AddSceneToStack(scene);
		overallinterface.LoadLevel("game_Question");
		Host.Frame();
		var back = With<button_backto>("backto");
		Host.Frame();
		back.ButtonPressed();
		Assert.True(Host.RunUntil(() => Scene == "game_intro", 5));
		Assert.False(over.SceneStackContains("game_challengemap"));
		Assert.True(over.SceneStackContains("game_loader"));

		// the hint popup's button shows the popup with its message
		StaticHelper.popuptexttreasurehintmissing = "Find the hint first";
		var popupGo = Make("popup");
		popupGo.SetActive(false);
		// The RectTransform is added before the popup script; its anchored x is checked at the
		// end.
		popupGo.AddComponent<RectTransform>();
		var popup = popupGo.AddComponent<game_treasurehint_popup_missing>();
		popup.Background = With<Image>("bgimg"); popup.TopAvatar = With<Image>("top"); popup.Avatar = With<Image>("avatar"); popup.Button = With<Image>("close");
		popup.title = With<Text>("ptitle"); popup.content = With<Text>("pcontent");
		popup.TextMessage = "treasure";
		// Activating the popup is expected to hide it again at once; only the hint button's press
		// shows it, with the static message as its content and its anchored x at 0.
		popupGo.SetActive(true);
		Assert.False(popupGo.activeSelf);
		With<popup_button_script>("hint").ButtonPressed();
		Assert.True(popupGo.activeSelf);
		Assert.Equal("Find the hint first", popup.content.text);
		Assert.Equal(0f, popupGo.GetComponent<RectTransform>().anchoredPosition.x);
	}

	/// <summary>
	/// One language entry: a child named circle that is shown while the entry is chosen, and a
	/// searchTourTypeScript holding the language code.
	/// </summary>
	static GameObject Lang(Transform parent, int i, string code)
	{
		var el = Make("langel" + i, parent);
		Make("circle", el.transform);
		el.AddComponent<searchTourTypeScript>().languagecode = code;
		return el;
	}

	/// <summary>
	/// Adds a choice under the group's single Panel, making the Panel on first use; the selection
	/// flag sits on an Image child of a node named after the choice.
	/// </summary>
	static void Choice(Transform group, string name, bool selected)
	{
		var panel = Helper.FindInChildren(group.gameObject, "Panel") ?? Make("Panel", group);
		Make("Image", Make(name, panel.transform).transform).AddComponent<searchTourTypeScript>().IsSelected = selected;
	}

	[Fact]
	public void LanguageFilterMarksChosenLanguagesAndBuildsTheSearch()
	{
		// The entry made here lives outside the list, yet the list's es entry is expected to come
		// up chosen.
		Lang(Make("picker").transform, 0, "es").GetComponent<searchTourTypeScript>().OnButtonPressed(); // ticked on another panel
		var list = Make("languages");
		// The list stays inactive until both entries exist, so populatelanguages sees them when it
		// starts.
		list.SetActive(false);
		var en = Lang(list.transform, 0, "en");
		var es = Lang(list.transform, 1, "es");
		list.AddComponent<populatelanguages>();
		list.SetActive(true);
		Assert.True(es.GetComponent<searchTourTypeScript>().IsSelected);
		Assert.True(Helper.FindInChildren(es, "circle").activeSelf);
		Assert.False(en.GetComponent<searchTourTypeScript>().IsSelected);
		Assert.False(Helper.FindInChildren(en, "circle").activeSelf);

		var search = Make("Advanced Search Panel", Make("Main Canvas").transform).transform;
		var types = Make("tour types", search).transform;
		Choice(types, "walk", true);
		Choice(types, "bike", false);
		Choice(types, "boat", true);
		Choice(Make("tour guides", search).transform, "history", true);
		en.GetComponent<searchTourTypeScript>().OnButtonPressed();
		// Types, then guides, then languages, each joined by commas: walk and boat (bike is not
		// chosen), history, and en with es.
		Assert.Equal("&gameType=walk,boat&gameCategory=history&languageFilter=en,es", populatelanguages.GetSearchFilterString());

		// the language list scrolls only when it is taller than its popup
		Make("PopupBoundairies").AddComponent<RectTransform>().sizeDelta = new Vector2(100, 300);
		var items = Make("LanguageCodeList").AddComponent<RectTransform>();
		items.sizeDelta = new Vector2(100, 200);
		var bar = Make("scrollbar");
		var view = Make("scroll");
		view.SetActive(false);
		view.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
		var scroll = view.AddComponent<ScrollRect>();
		scroll.content = Make("content", view.transform).AddComponent<RectTransform>();
		scroll.content.sizeDelta = new Vector2(100, 300);
		view.AddComponent<scrollbarscript>().scrollbar = bar;
		view.SetActive(true);
		// Moved off (0, 1) so that the reset is visible after the frame.
		scroll.normalizedPosition = new Vector2(0.5f, 0.5f);
		Host.Frame();
		Assert.Equal(new Vector2(0, 1), scroll.normalizedPosition);
		Assert.False(scroll.enabled);
		Assert.False(bar.activeSelf);
		items.sizeDelta = new Vector2(100, 400);
		Host.Frame();
		Assert.True(scroll.enabled);
		Assert.True(bar.activeSelf);
	}

	[Fact]
	public void BrandFontAndImagesAreLoadedOntoTheirObjects()
	{
		var over = AccountSupport.Overall("GameList");
		Make("fullinterface", over.transform);
		var font = new Font("Serif");
		var fontPrefab = Make("serif prefab");
		fontPrefab.AddComponent<TextMesh>().font = font;
		Host.RegisterPrefab("fonts/serif", fontPrefab);
		// The font is found through the stored globalgamefont name and the prefab registered under
		// fonts/; the text is expected to take that font and currentgamefontstyle.
		bufferme.SetString("globalgamefont", "serif");
		overallinterface.currentgamefontstyle = FontStyle.Bold;
		var text = Inactive<LoadGameFont>("label", f => f.gameObject.AddComponent<Text>()).GetComponent<Text>();
		Assert.Same(font, text.font);
		Assert.Equal(FontStyle.Bold, text.fontStyle);
		// The font data object is expected at 1000 on each axis.
		Assert.Equal(new Vector3(1000, 1000, 1000), overallinterface.currentgamefontdata.transform.localPosition);
		// 3D texts take the same font and its atlas
		var atlas = new Texture2D(2, 2);
		// The atlas is set on the font's material, and the 3D text's renderer is expected to end
		// up with that same texture.
		font.material.SetTexture("_MainTex", atlas);
		var mesh = Inactive<tk2dTextMesh_custom>("mesh text", t => { t.gameObject.AddComponent<TextMesh>(); t.gameObject.AddComponent<MeshRenderer>(); }).GetComponent<TextMesh>();
		Assert.Same(font, mesh.font);
		Assert.Equal(FontStyle.Bold, mesh.fontStyle);
		Assert.Same(atlas, mesh.GetComponent<MeshRenderer>().material.GetTexture("_MainTex"));
		// the font table finds a font by any of its names, else gives the first
		var table = With<FontTable>("fonts");
		var sans = new Font("Sans") { fontNames = new[] { "Arial", "Helvetica" } };
		table.fonts = new[] { new Font("Default") { fontNames = new[] { "Times" } }, sans };
		// "helvetica" matches "Helvetica" in Sans's fontNames, so the lookup ignores case; "Comic"
		// matches nothing and falls back to fonts[0].
		Assert.Same(sans, table.GetFontByName("helvetica"));
		Assert.Same(table.fonts[0], table.GetFontByName("Comic"));

		// a theme image is looked for from the game's root folder upwards
		overallinterface._CURRENTGAME = "g1";
		overallinterface.currentgamerootdir = "root/theme";
		// The width passed here shows which file was loaded: the image sits in g1/root, one level
		// above the rootdir root/theme.
		WritePng(Path.Combine(DataFolder, "g1", "root", "Header.png"), 3);
		var header = Inactive<LoadThemeImage>("header", l => { l.gameObject.AddComponent<Image>(); l.Filename = "Header"; });
		Host.Frame();
		Assert.Equal(3, header.GetComponent<Image>().sprite.texture.width);

		// an image from the data folder's root; a second user of the same file shares the loaded texture
		WritePng(Path.Combine(DataFolder, "scanner.png"), 6);
		// Each call makes a new loader of scanner.png; Assert.Same below shows that the second
		// loader gets the first one's texture object.
		Func<string, Image> scan = n => Inactive<loadcorrespondingimagefromroot>(n, l => { l.gameObject.AddComponent<Image>(); l.filename = "scanner"; }).GetComponent<Image>();
		var scan1 = scan("scan1");
		Assert.Equal(6, scan1.sprite.texture.width);
		Assert.Same(scan1.sprite.texture, scan("scan2").sprite.texture);

		// a brand background waits for its file to arrive
		var r = Inactive<loadbackgroundimage>("splash bg", l => { l.gameObject.AddComponent<MeshRenderer>(); l.filenametoload = "splash"; }).GetComponent<MeshRenderer>();
		// For 0.2 s brandfiles/splash.png does not exist and no texture is set; once written, it
		// is expected to appear within 2 of RunUntil's limit.
		Host.RunFor(0.2f);
		Assert.Null(r.material.GetTexture("_MainTex"));
		WritePng(Path.Combine(DataFolder, "brandfiles", "splash.png"), 5);
		Assert.True(Host.RunUntil(() => r.material.GetTexture("_MainTex") != null, 2));
		Assert.Equal(5, r.material.GetTexture("_MainTex").width);
	}

	/// <summary>
	/// A horizontal swipe at y 100: press at fromX, one frame with the mouse at toX, release, then
	/// one more frame.
	/// </summary>
	static void Drag(scrollcontroller carousel, float fromX, float toX)
	{
		Host.SetMousePosition(new Vector3(fromX, 100, 0));
		carousel.StartDragging();
		Host.SetMousePosition(new Vector3(toX, 100, 0));
		Host.Frame();
		carousel.StopDrag();
		Host.Frame();
	}

	[Fact]
	public void CarouselSnapsToTheNextImageAndWrapsAround()
	{
		var view = Make("view");
		view.AddComponent<RectTransform>();
		view.AddComponent<ScrollRect>();
		var panel = Make("panel", view.transform).AddComponent<RectTransform>();
		var images = Enumerable.Range(0, 3).Select(i =>
		{
			var img = Make("ad" + i, panel.transform);
			// The images sit 300 apart, so each step moves the panel by 300.
			img.AddComponent<RectTransform>().anchoredPosition = new Vector2(300 * i, 0);
			return img;
		}).ToArray();
		var carousel = Inactive<scrollcontroller>("carousel", c => { c.panel = panel; c.images = images; c.center = Make("center").AddComponent<RectTransform>(); });
		Host.Frame();
		Assert.Same(images[0], carousel.currentImage);
		// a swipe back from the first image stays on it, without an error
		int errors = 0;
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) errors++; };
		// Dragging right from 300 to 500 asks for an image before the first; the logging hook
		// counts exceptions, and none may be logged.
		Drag(carousel, 300, 500);
		Assert.Equal(0, errors);
		Assert.Same(images[0], carousel.currentImage);

		// a swipe to the left longer than a fifth of the spacing moves on one image
		Drag(carousel, 500, 300);
		Assert.Same(images[1], carousel.currentImage);
		Assert.Equal(-300f, panel.anchoredPosition.x, 1);
		// a short swipe stays
		Drag(carousel, 500, 450);
		Assert.Same(images[1], carousel.currentImage);
		// at the last image the first is moved behind it
		Drag(carousel, 500, 300);
		Assert.Same(images[2], carousel.currentImage);
		Assert.Equal(-600f, panel.anchoredPosition.x, 1);
		// Image 0 is moved to 900, which is the last image's 600 plus one spacing of 300.
		Assert.Equal(900f, images[0].transform.localPosition.x, 1);
		Assert.True(carousel.touched);

		// the second version also runs upright: a downward swipe brings the image above into view
		var vpanel = Make("vpanel", view.transform).AddComponent<RectTransform>();
		var rows = Enumerable.Range(0, 3).Select(i =>
		{
			var img = Make("row" + i, vpanel.transform);
			img.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, 300 * i);
			return img;
		}).ToArray();
		var upright = Inactive<scrollcontrollerV2>("upright", c => { c.panel = vpanel; c.images = rows; c.center = Make("vcenter").AddComponent<RectTransform>(); c.Vertical = true; });
		Host.Frame();
		Assert.Same(rows[0], upright.currentImage);
		// Each 100 px swipe down passes the 60 px fifth of the spacing, so the panel goes to -300
		// and then -600, and row 0 ends at 900.
		for (int i = 1; i < 3; i++)
		{
			Host.SetMousePosition(new Vector3(100, 500, 0));
			upright.StartDragging();
			Host.SetMousePosition(new Vector3(100, 400, 0));
			Host.Frame();
			upright.StopDrag();
			Host.Frame();
			Assert.Same(rows[i], upright.currentImage);
			Assert.Equal(-300f * i, vpanel.anchoredPosition.y, 1);
		}
		Assert.Equal(900f, rows[0].transform.localPosition.y, 1);
	}

	[Fact]
	public void DebugPanelsOpenOnHiddenPresses()
	{
		var info = Inactive<beacon_info>("beacon info", b => { b.beaconInfoPanel = Make("beacon panel"); b.text = With<Text>("beacon text"); });
		Host.Frame();
		Assert.False(info.beaconInfoPanel.activeSelf);
		// Four hidden presses do nothing and the fifth opens the panel with its text.
		for (int i = 0; i < 4; i++) info.OnHiddenButtonPressed();
		Assert.False(info.beaconInfoPanel.activeSelf);
		info.OnHiddenButtonPressed();
		Assert.True(info.beaconInfoPanel.activeSelf);
		Assert.Equal("test text", info.text.text);
		// Three more presses leave the panel hidden, and a new run of five opens it again.
		for (int i = 0; i < 3; i++) info.OnHiddenButtonPressed();
		Assert.False(info.beaconInfoPanel.activeSelf);
		for (int i = 0; i < 5; i++) info.OnHiddenButtonPressed();
		Assert.True(info.beaconInfoPanel.activeSelf);

		// the language list debug helper fills the list with three copies of its item
		var list = Make("LanguageCodeList");
		var item = Make("item");
		Make("label", item.transform).transform.localPosition = new Vector3(5, 0, 0);
		Inactive<Welberex_debug_script>("welberex", w => w.prefab = item);
		Host.Frame();
		Assert.Equal(3, list.transform.childCount);
		Assert.Equal(new Vector3(5, 0, 0), list.transform.GetChild(2).GetChild(0).localPosition);

		// the beacon server sample joins its regions as uuid:name, separated by semicolons
		With<iBeaconServerExample>("beacon server");
		Host.Frame();
		var regions = new[] { new iBeaconRegion { UUID = "u1", regionName = "gate" }, new iBeaconRegion { UUID = "u2", regionName = "tower" } };
		// A semicolon goes between regions only, and an empty array gives the empty string.
		Assert.Equal("u1:gate;u2:tower", iBeaconRegion.regionsToString(regions));
		Assert.Equal("", iBeaconRegion.regionsToString(new iBeaconRegion[0]));
	}

	[Fact]
	public void SnapListCentresTheChosenImageAndWrapsItsIndex()
	{
		var view = Make("snap");
		view.SetActive(false);
		view.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
		var scroll = view.AddComponent<ScrollRect>();
		var fitter = Make("Fitter", view.transform).AddComponent<RectTransform>();
		for (int i = 0; i < 3; i++)
		{
			var piece = Make("ImagePieceClone_" + i, fitter.transform);
			// Three pieces 100 wide at x 0, 100 and 200 in a view 400 wide.
			piece.AddComponent<RectTransform>().anchoredPosition = new Vector2(100 * i, 0);
			piece.AddComponent<LayoutElement>().minWidth = 100;
		}
		var snap = view.AddComponent<ScrollRectSnap>();
		view.SetActive(true);
		snap.SetTargetTrans((RectTransform)fitter.GetChild(0));
		snap.PrepareInfiniteBlobs(fitter);
		// PrepareInfiniteBlobs triples the pieces to 9 children, while GetTextureNumber still
		// counts 3 separate images.
		Assert.Equal(9, fitter.childCount);
		Assert.Equal(3, snap.GetTextureNumber());

		snap.indexH = 1;
		Assert.Equal(1, snap.GetSelectedImageIndex());
		// After 3 s the snap has turned off inertia and settled the fitter at x 50 for image 1.
		Host.RunFor(3f);
		Assert.False(scroll.inertia);
		Assert.Equal(50f, fitter.anchoredPosition.x, 1);
		// held down, the list stays where the finger puts it
		Host.MouseDown(new Vector3(10, 10, 0));
		fitter.anchoredPosition = new Vector2(-20, 0);
		Host.RunFor(0.5f);
		Assert.Equal(-20f, fitter.anchoredPosition.x, 1);
		Host.MouseUp(new Vector3(10, 10, 0));

		// going left past the first image wraps to the last and shifts the list by its whole width
		snap.indexH = 0;
		float before = fitter.anchoredPosition.x;
		// With 3 images, indexH -1 wraps to image 2 and shifts the fitter by the whole width, 3 ×
		// 100 = 300.
		snap.indexH = -1;
		Assert.Equal(2, snap.GetSelectedImageIndex());
		Assert.Equal(before - 300f, fitter.anchoredPosition.x, 1);
		Assert.Equal(2, snap.FindAnIndexHForImageIndex(2));
		// Once image 0 is removed, 2 images remain and no indexH maps to image 0, which is
		// reported as -1.
		snap.RemoveIndexFromBlop(0);
		Assert.Equal(2, snap.GetTextureNumber());
		Assert.Equal(-1, snap.FindAnIndexHForImageIndex(0));
	}

	[Fact]
	public void ThemeColoursAndLoadingLogoFollowTheBrand()
	{
		overallinterface.PrimaryColor = Color.red;
		overallinterface.SecondaryColor = Color.green;
		overallinterface.TertiaryColor = Color.blue;
		var demo = Make("demo button");
		demo.SetActive(false);
		var back = demo.AddComponent<Image>();
		var second = Make("button2", demo.transform).AddComponent<Image>();
		var label = Make("Text", demo.transform).AddComponent<Text>();
		var icon = Make("icon", demo.transform).AddComponent<Image>();
		// The children exist before the script is added and the object is activated: the Image on
		// the object itself takes Secondary, button2 takes Tertiary, and Text and icon take
		// Primary.
		demo.AddComponent<demobuttoncolors>();
		demo.SetActive(true);
		Assert.Equal(Color.green, back.color);
		Assert.Equal(Color.blue, second.color);
		Assert.Equal(Color.red, label.color);
		Assert.Equal(Color.red, icon.color);

		// the game's overall colours, with a brand transparency
		overallinterface.ScoreLabelColor = new Color(0.2f, 0.4f, 0.6f, 1f);
		overallinterface.PopupTextColor = Color.yellow;
		// SemiTransValue 0.5 replaces only the alpha of ScoreLabelColor.
		var score = Inactive<setoverallcolor>("score label", c => { c.gameObject.AddComponent<TextMesh>(); c.whattype = OverallColorType.ScoreLabelColor; c.SemiTransValue = 0.5f; });
		Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.5f), score.GetComponent<TextMesh>().color);
		var popupText = With<Text>("popup text");
		// The popup text takes PopupTextColor one frame after SetGameColor is added.
		popupText.gameObject.AddComponent<SetGameColor>();
		Host.Frame();
		Assert.Equal(Color.yellow, popupText.color);

		// the loading logo and its bar are moved and scaled as the brand says
		BrandData.LoadingLogoYShift = 10;
		BrandData.LoadingLoaderbarYShift = -4;
		BrandData.LoadingLogoScale = 2f;
		var screen = Make("loading");
		var bar = Make("barmask", screen.transform).AddComponent<RectTransform>();
		bar.anchoredPosition = new Vector2(0, 20);
		// The logo is parented to the loading screen that also holds barmask.
		var logo = Inactive<bluescreen>("logo", b => { b.transform.SetParent(screen.transform, false); b.gameObject.AddComponent<RectTransform>().anchoredPosition = new Vector2(5, 100); b.multiplier = 1.5f; });
		var rt = logo.GetComponent<RectTransform>();
		Assert.Equal(new Vector2(5, 115), rt.anchoredPosition);
		Assert.Equal(new Vector3(2, 2, 2), rt.localScale);
		Assert.Equal(new Vector2(0, 14), bar.anchoredPosition);
		Assert.Equal(new Vector3(1, 2, 1), bar.localScale);
	}
}
