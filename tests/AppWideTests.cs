using System;
using System.IO;
using System.Linq;
using LocalServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The app-wide parts (language, navigation, brand, helpers, samples, debug tools).
public class AppWideTests : AppTest
{
	/// <summary>
	/// Creates a named, active GameObject, optionally under a parent; the other helpers build on
	/// it.
	/// </summary>
	internal static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		// Passing false keeps the new object's local transform values as they are rather than
		// keeping its world position, so a child starts at its parent's origin.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Shorthand for a fresh object carrying one component of type T, added while the object is
	/// already active.
	/// </summary>
	internal static T With<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	[Fact]
	public void ChosenLanguageChangesTheTextsShown()
	{
		// Sets the device language and the chosen language together so the first label starts from
		// English.
		Host.SystemLanguage = SystemLanguage.English;
		localization.ChangeLanguage("en");
		var label = Make("label").AddComponent<Text>();
		// The key is set after the component is added to an active object, so the assertion relies
		// on the text being filled in on the following frame rather than at creation.
		label.gameObject.AddComponent<setloctext>().m_key = "POPUP_CANCEL";
		Host.Frame();
		Assert.Equal("Cancel", label.text);

		localization.ChangeLanguage("es");
		Assert.Equal("es", localization.languagecode);
		var label2 = Make("label2").AddComponent<Text>();
		label2.gameObject.AddComponent<setloctext>().m_key = "POPUP_CANCEL";
		var mail = Make("mail").AddComponent<Text>();
		var em = mail.gameObject.AddComponent<setloctext_emailmessage>();
		em.m_key = "POPUP_OK"; em.m_key_second = "POPUP_CANCEL"; em.m_playerprefsname = "mailsent";
		// With this key set, the test expects the mail label to show the second key and the key to
		// be deleted.
		bufferme.SetInt("mailsent", 1);
		var code = Make("code").AddComponent<Text>();
		code.gameObject.AddComponent<LanguageCode_textAdapt>();
		code.text = "es";
		Host.Frame();
		Assert.Equal("Cancelar", label2.text);
		Assert.Equal("Cancelar", mail.text);
		Assert.False(bufferme.HasKey("mailsent"));
		// The language-code label turns the code "es" into the language's own name.
		Assert.Equal("Español", code.text);
		Assert.Equal("Aceptar", localization.GetTextWithKey("POPUP_OK", "x"));
		// An unknown key yields the fallback argument unchanged.
		Assert.Equal("fallback", localization.GetTextWithKey("NO_SUCH_KEY", "fallback"));

		// the older tk2d texts follow the device language
		Host.SystemLanguage = SystemLanguage.Spanish;
		Make("texts").AddComponent<languagetreatment>();
		// Built inactive so the settext key is in place before the component first runs.
		var tk = Inactive<tk2dTextMesh>("tktext", t => t.gameObject.AddComponent<settext>().m_key = "POPUP_OK");
		Host.Frame();
		Assert.Equal("Aceptar", tk.text);

		// the language picker lists each line of Resources/Languages with its code
		Make("LanguageCodeList");
		var prefab = Make("langitem");
		prefab.AddComponent<SearchLanguageScript>();
		Make("Text", prefab.transform).AddComponent<Text>();
		Make("Toggle", prefab.transform).AddComponent<Toggle>();
		// The template is deactivated before the handler gets it; the items are then searched with
		// includeInactive true so that copies which stay inactive are still found.
		prefab.SetActive(false);
		Make("picker").AddComponent<SearchLanguagesHandler>().LanguageCodePrefab = prefab;
		Host.Frame();
		var items = GameObject.Find("LanguageCodeList").GetComponentsInChildren<SearchLanguageScript>(true);
		// Trim drops any whitespace around the code as read from its line.
		Assert.Contains(items, i => i.languagecode.Trim() == "es");
	}

	[Fact]
	public void BackStackGrowsAndUnwindsWithButtonsAndBackKey()
	{
		var over = AccountSupport.Overall("startscreen");
		over.gameObject.AddComponent<ServerConnector>();
		var jump = With<button_jumptoscene>("jump");
		jump.scenetojump = "GameList";
		jump.ButtonPressed();
		// RunUntil advances frames for up to 5 seconds of game time and reports whether the scene
		// name matched in that time.
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "GameList", 5));
		Assert.True(over.SceneStackContains("startscreen"));

		// with the fader in the scene, the switch goes through its fade-out
		With<globalescenefader>("globalscenefader");
		With<button_jumptoscene>("jump2").scenetojump = "game_loader";
		GameObject.Find("jump2").GetComponent<button_jumptoscene>().ButtonPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_loader", 5));
		Assert.True(over.SceneStackContains("GameList"));

		// the Android back key goes back one scene
		With<button_overallinterface_back>("back_button");
		Host.PressKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "GameList", 5));
		// Going back pops GameList off the stack, so the stack no longer lists the scene now
		// shown.
		Assert.False(over.SceneStackContains("GameList"));

		// the test-user list opens as the game list
		over.OpenSceneQuick("GameListTestUser");
		Host.Frame();
		Assert.Equal("GameList", SceneManager.GetActiveScene().name);
	}

	internal static void WritePng(string path, int size)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		var t = new Texture2D(size, size);
		File.WriteAllBytes(path, t.EncodeToPNG());
	}

	[Fact]
	public void BrandColoursAndGameImagesAreApplied()
	{
		Make("brand").AddComponent<BrandData>();
		// The brand's default background colour is 0, 150 and 200 on the 0 to 255 scale, fully
		// opaque.
		Assert.Equal(new Color(0f, 150f / 255f, 200f / 255f, 1f), BrandData.bgcolor);
		var bg = Make("bg");
		// The object stays inactive until every LoadBrandColor field is set, so the colour is
		// worked out from the final values.
		bg.SetActive(false);
		var tinted = bg.AddComponent<Image>();
		var lbc = bg.AddComponent<LoadBrandColor>();
		lbc.whattype = BrandColorType.brandcolor;
		lbc.colormultiplier = 0.5f;
		lbc.SemiTransValue = 0.25f;
		bg.SetActive(true);
		// Worked example: 150 × 0.5 = 75 and 200 × 0.5 = 100, with red staying 0, while alpha
		// comes from SemiTransValue (0.25) rather than from the multiplier.
		Assert.Equal(new Color(0f, 75f / 255f, 100f / 255f, 0.25f), tinted.color);

		// the end-of-game medal takes gold, else silver, else bronze
		overallinterface.LoadLevel("game_end");
		Host.Frame();
		overallinterface._CURRENTGAME = "g1";
		overallinterface.currentgamerootdir = "root";
		// Only silver (4 px) and bronze (2 px) exist and gold is missing; a 4-pixel texture
		// therefore shows that silver was picked.
		WritePng(Path.Combine(DataFolder, "g1", "root", "silver.png"), 4);
		// PrimaryColor 255,0,51,255 is what the theme colour check further down reads back.
		File.WriteAllText(Path.Combine(DataFolder, "g1", "GameDefinition.xml"), "<GameDefinition PrimaryColor=\"255,0,51,255\"><GameFont>x</GameFont></GameDefinition>");
		WritePng(Path.Combine(DataFolder, "g1", "root", "bronze.png"), 2);
		var medal = Make("medal");
		medal.SetActive(false);
		var r = medal.AddComponent<MeshRenderer>();
		var eog = medal.AddComponent<loadcorrespondingimage_endofgame>();
		eog.filenamegold = "gold"; eog.fallbacksilver = "silver"; eog.fallbackbronze = "bronze";
		medal.SetActive(true);
		// The image may load over several frames, so the test waits until the renderer's material
		// actually has a main texture.
		Assert.True(Host.RunUntil(() => r.material.GetTexture("_MainTex") != null, 5));
		Assert.Equal(4, r.material.GetTexture("_MainTex").width);

		// the current game's theme colour, by its shorthand tag
		overallinterface.InstallGameXml();
		var themed = With<Text>("themed");
		var ltc = themed.gameObject.AddComponent<LoadThemeColor>();
		ltc.colorTag = "1";
		ltc.forcealpha = true;
		ltc.forcedAlpha = 0.5f;
		Host.Frame();
		// 255/255 = 1, 0 and 51/255 = 0.2 give the RGB, while forcedAlpha replaces the
		// definition's alpha of 255 with 0.5.
		Assert.Equal(new Color(1f, 0f, 0.2f, 0.5f), themed.color);
	}

	[Fact]
	public void TypedFilterTextIsSavedAndLongTextsAreCut()
	{
		overallinterface.LoadLevel("GameList");
		Host.Frame();
		With<Camera>("Main Camera");
		var field = Make("filter");
		// Kept inactive so the text mesh starts as "Search" and the save key is set before the
		// edit helpers start.
		field.SetActive(false);
		var tm = field.AddComponent<tk2dTextMesh>();
		tm.text = "Search";
		var edit = field.AddComponent<ni_edittext>();
		field.AddComponent<getedittextandsave>().myplayerprefsname = "filter_name";
		field.SetActive(true);
		Host.Frame();
		edit.StartEditing();
		Host.Frame();
		Host.KeyboardText = "castle";
		Host.Frame();
		Host.KeyboardDone();
		// The typed text is expected both under the key filter_name and on the text mesh.
		Assert.True(Host.RunUntil(() => bufferme.GetString("filter_name") == "castle", 3));
		Assert.Equal("castle", tm.text);

		var cut = With<Text>("title").gameObject.AddComponent<cutiftoolong>();
		cut.length = 5;
		cut.newstring = "Treasure hunt";
		Host.Frame();
		// length 5 keeps "Treas" from "Treasure hunt" and appends "...".
		Assert.Equal("Treas...", cut.GetComponent<Text>().text);

		// a submit field reports the keyboard's done key; a counter shows the characters left
		var submit = With<SubmitInputField>("code field");
		submit.characterLimit = 10;
		int submitted = 0;
		submit.onKeyboardDone.AddListener(() => submitted++);
		// The counter is linked to the field before it starts, and the listener below refreshes it
		// on each change.
		var left = Inactive<textFieldCountVisual>("left", c => { c.gameObject.AddComponent<Text>(); c.inputField = submit; });
		submit.onValueChanged.AddListener(v => left.OnInputFieldValueChange());
		Host.Frame();
		// With nothing typed, all 10 characters of the limit are left.
		Assert.Equal("10", left.GetComponent<Text>().text);
		submit.ActivateInputField();
		Host.KeyboardText = "ABC123";
		Host.Frame();
		// 10 minus the 6 characters of "ABC123" leaves 4.
		Assert.Equal("4", left.GetComponent<Text>().text);
		Host.KeyboardDone();
		// At 30 frames per second, 3/30 s is three frames, enough for the done key to be reported.
		Host.RunFor(3 / 30f);
		Assert.Equal(1, submitted);
		Assert.Equal("ABC123", submit.text);

		// a confirm goes to the native dialog with the chosen language's buttons; the answer reaches the caller once
		string[] buttons = null;
		// The fake native dialog records the button labels and always answers with button index 1.
		PluginHost.DialogAnswer = (t, m, b) => { buttons = b; return 1; };
		bool? answer = null;
		ConfirmInterface.ShowConfirm("Quit", "Leave the game?", v => answer = v);
		Assert.True(Host.RunUntil(() => answer != null, 2));
		// Index 1 is the second button, "Cancel", so the caller receives false.
		Assert.False(answer.Value);
		Assert.Equal(new[] { "Ok", "Cancel" }, buttons);
		Assert.Contains("Quit: Leave the game?", PluginHost.Dialogs);
	}

	/// <summary>
	/// Sets up a 1000 × 1000 screen with an orthographic camera of half-height 5, so the view spans
	/// -5 to 5 on both axes and each world unit is 100 pixels.
	/// </summary>
	static Camera OrthoCamera()
	{
		Host.SetScreen(1000, 1000);
		var cam = With<Camera>("Main Camera");
		cam.orthographic = true;
		cam.orthographicSize = 5;
		cam.transform.position = new Vector3(0, 0, -10);
		// The MainCamera tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		return cam;
	}

	[Fact]
	public void SliderStoresItsValueUnderTheChallengesKey()
	{
		OrthoCamera();
		// With challenge 3 current, the slider's key speedxx is expected to read and write speed3.
		bufferme.SetInt("current_challenge_nr", 3);
		bufferme.SetFloat("speed3", 25f);
		var go = Make("slider");
		go.SetActive(false);
		go.transform.localScale = new Vector3(4, 1, 1);
		var slider = go.AddComponent<horizontal_slider>();
		slider.myplayerprefsname = "speedxx";
		Make("value", go.transform).AddComponent<TextMesh>();
		go.SetActive(true);
		Host.Frame();
		// Worked example: the slider is 4 units wide around 0, so a value of 25 puts the knob at x
		// = -2 + 4 × 25/100 = -1.
		Assert.Equal(-1f, go.transform.position.x, 3);
		Assert.Equal("25 ", go.GetComponentInChildren<TextMesh>().text);

		// Pixel 400 is world x -1, where the knob sits, and pixel 600 is world x 1, so the drag
		// moves the knob 2 units to the right.
		Host.MouseDown(new Vector3(400, 500, 0));
		Host.Frame();
		Host.MouseDown(new Vector3(600, 500, 0));
		Host.Frame();
		Host.MouseUp(new Vector3(600, 500, 0));
		Host.Frame();
		// x = 1 maps back to (1 + 2) / 4 × 100 = 75, which is stored under speed3.
		Assert.Equal(75f, bufferme.GetFloat("speed3"), 2);
		Assert.Equal(1f, go.transform.position.x, 3);

		// the about button opens its panel and remembers it was seen; the back key closes the popup
		bufferme.SetInt("about_seen", 1);
		var panel = Make("about panel");
		panel.SetActive(false);
		var about = Inactive<button_about>("about", b => { b.playerPrefToLiveWith = "about_seen"; b.EnableOrDisable = true; b.SetEnableOnClicked = panel; });
		// Setting up the about button clears its remembered key before any press.
		Assert.False(bufferme.HasKey("about_seen"));
		about.ButtonPressed();
		Assert.True(panel.activeSelf);
		Assert.Equal(1, bufferme.GetInt("about_seen"));
		Make("close", panel.transform).AddComponent<button_exitpopup>();
		// The back key is expected to reach the button_exitpopup inside the open panel and hide
		// it.
		Host.PressKey(KeyCode.Escape);
		Host.RunFor(3 / 30f);
		Assert.False(panel.activeSelf);

		// a popup that hides itself after its seconds of game time, and counts them again when shown again
		var popup = With<showAndHide>("popup");
		popup.Seconds = 1;
		// 0.9 s is still under the 1-second limit, while the following 0.2 s passes it.
		Host.RunFor(0.9f);
		Assert.True(popup.gameObject.activeSelf);
		Host.RunFor(0.2f);
		Assert.False(popup.gameObject.activeSelf);
		popup.gameObject.SetActive(true);
		// Showing it again restarts the count, so 0.9 s later it is still visible.
		Host.RunFor(0.9f);
		Assert.True(popup.gameObject.activeSelf);
	}

	[Fact]
	public void LayoutHelpersPlaceAndSizeFromScreenAndCamera()
	{
		OrthoCamera();
		var bg = With<expandToScreenSize>("bg");
		bg.dims = dimentions.both;
		var right = Make("right");
		right.SetActive(false);
		right.transform.position = new Vector3(0, 2, 1);
		right.AddComponent<centerme_horizontal>().alignment = centerme_horizontal.ItemAlignment.Right;
		right.SetActive(true);
		Host.Frame();
		// Both axes fill the 10-unit view of the orthographic camera, and z stays at 1.
		Assert.Equal(new Vector3(10, 10, 1), bg.transform.localScale);
		// Right alignment is expected to move x to 2.5 while keeping y and z.
		Assert.Equal(new Vector3(2.5f, 2, 1), right.transform.position);

		// a left-lined object keeps to the screen's left edge; an image scales to its texture's height
		var left = Make("left");
		left.transform.position = new Vector3(3, 1, 0);
		left.AddComponent<linemeleft>();
		// The object moves to x = -5, the left edge of the view, as soon as the component is
		// added, with no frame in between.
		Assert.Equal(new Vector3(-5, 1, 0), left.transform.position);
		// The sprite is 494 pixels tall, and the scale of 2 checked below is the expected result
		// for that height.
		var pic = Inactive<uiscale>("pic", u => u.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(10, 494), new Rect(0, 0, 10, 494), Vector2.zero));
		Assert.Equal(new Vector3(2, 2, 1), pic.transform.localScale);
	}

	[Fact]
	public void AnimationHelpersMoveBlinkAndRemoveOverTime()
	{
		var spin = With<RotatatOverTime>("spin");
		// The object turns 2 degrees about z per frame.
		spin.Rotation = new Vector3(0, 0, 2);
		var blink = Make("blink");
		var r = blink.AddComponent<MeshRenderer>();
		blink.AddComponent<flash>();
		// 13230 samples at 44100 Hz last 0.3 s.
		var src = deleteWhenSoundDone.CreateSoundObject(AudioClip.Create("beep", 13230, 1, 44100, false));
		src.Play();
		Host.RunFor(5 / 30f);
		// Five frames of 2 degrees each give 10 degrees.
		Assert.Equal(10f, spin.transform.eulerAngles.z, 2);
		Assert.True(r.enabled);
		Assert.True(src);
		// After 12 frames in total (0.4 s), the clip has ended and its object is gone, and the
		// flash has switched the renderer off.
		Host.RunFor(7 / 30f);
		Assert.False(r.enabled);
		Assert.False(src);
		Assert.Null(GameObject.Find("SoundObject_autoDestruct"));

		// the repeater lays copies along the step from the original to the second
		var row = Make("row");
		var first = Make("dot", row.transform);
		var second = Make("dot2", row.transform);
		second.transform.position = new Vector3(1, 2, 0);
		// Set up inactive so that all three links are in place before the repeater runs.
		Inactive<Repeater>("repeat", rep => { rep.original = first; rep.second = second; rep.num = 4; });
		Host.Frame();
		// Clones of "dot" are named "dot(…)", which leaves out the original and dot2 and keeps
		// only the copies.
		var xs = row.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("dot(")).Select(t => t.position).ToArray();
		// The step from the origin to (1,2,0) is applied 1, 2 and 3 times; num 4 counts the
		// original among the four.
		Assert.Equal(new[] { new Vector3(1, 2, 0), new Vector3(2, 4, 0), new Vector3(3, 6, 0) }, xs);
	}

	/// <summary>
	/// Serializes a value with FullSerializer, reads it back into a new value, and fails the test
	/// if either step fails.
	/// </summary>
	static T RoundTrip<T>(T value)
	{
		var fs = new FullSerializer.fsSerializer();
		FullSerializer.fsData data;
		Assert.True(fs.TrySerialize(value, out data).Succeeded);
		T back = default(T);
		Assert.True(fs.TryDeserialize(data, ref back).Succeeded);
		return back;
	}

	[Fact]
	public void SerializerConvertersRoundTripTheirUnityTypes()
	{
		var box = RoundTrip(new Bounds(new Vector3(1, 2, 3), new Vector3(4, 6, 8)));
		Assert.Equal(new Vector3(1, 2, 3), box.center);
		// A size of (4,6,8) gives half-extents (2,3,4), so max is (1+2, 2+3, 3+4).
		Assert.Equal(new Vector3(3, 5, 7), box.max);

		var curve = new AnimationCurve(new Keyframe(0, 1, 0, 2), new Keyframe(1, 3));
		curve.postWrapMode = WrapMode.Loop;
		var curve2 = RoundTrip(curve);
		Assert.Equal(2, curve2.length);
		Assert.Equal(2f, curve2.keys[0].outTangent);
		Assert.Equal(3f, curve2.keys[1].value);
		Assert.Equal(WrapMode.Loop, curve2.postWrapMode);

		var g = new Gradient();
		g.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.blue, 1) }, new[] { new GradientAlphaKey(0.5f, 0.3f) });
		var g2 = RoundTrip(g);
		Assert.Equal(Color.blue, g2.colorKeys[1].color);
		// The alpha key's time is compared to 4 decimals because float values may not come back
		// bit for bit.
		Assert.Equal(0.3f, g2.alphaKeys[0].time, 4);
	}

	[Fact]
	public void CheatSequenceLaunchesTheFaderEachTimeItIsCompleted()
	{
		var map = Make("game_targetmap");
		map.SetActive(false);
		var tmap = map.AddComponent<game_targetmap>();
		map.SetActive(true);
		// CheatActivation is a static flag, so it stays set for any later code in this run.
		cheatbuttons.CheatActivation = true;
		var b1 = With<cheatbuttons>("CheatButton1");
		var b2 = With<cheatbuttons>("CheatButton2");
		for (int round = 0; round < 2; round++)
		{
			tmap.launchfader = false;
			foreach (var b in new[] { b2, b2, b1, b1, b2 })
				b.PressCheat();
			// Five presses are not enough; the sixth press, b2, completes the sequence.
			Assert.False(tmap.launchfader);
			b2.PressCheat();
			Assert.True(tmap.launchfader);
		}
		// Each of the two completed sequences vibrates once.
		Assert.Equal(2, Host.Vibrations);
	}

	// NewStats requests received after the given one (the server keeps the last 5000 requests)
	static int NewStatsRequestsAfter(RequestRecord mark)
	{
		// Reads under Store.Sync so the request list is not read while it is changing.
		// IndexOf(mark)+1 skips everything up to and including the mark, and only NewStats paths
		// are counted.
		lock (ServerStandIn.Store.Sync)
			return ServerStandIn.Store.Requests.Skip(ServerStandIn.Store.Requests.IndexOf(mark) + 1).Count(r => r.Path.Contains("/NewStats"));
	}

	/// <summary>
	/// Returns the most recent recorded request, or null if none has been recorded yet, for use as
	/// a mark.
	/// </summary>
	static RequestRecord LastRequest()
	{
		lock (ServerStandIn.Store.Sync)
			return ServerStandIn.Store.Requests.LastOrDefault();
	}

	[Fact]
	public void ServerCheatUploadsStatsAndKeepsWhatTheServerDidNotFinish()
	{
		// A fresh user id lets the assertions pick this test's rows out of the server's shared
		// data.
		string user = Guid.NewGuid().ToString();
		var data = new GarviLio.AppData
		{
			stats = new System.Collections.Generic.List<GarviLio.StatElement>
			{
				new GarviLio.StatElement { gameId = "g-open", UserId = user },
				new GarviLio.StatElement { gameId = "g-done", UserId = user, StopTime = DateTime.UtcNow },
			},
			scores = new System.Collections.Generic.List<GarviLio.ScoreElement> { new GarviLio.ScoreElement { gameId = "g-done", UserId = user, score = 42 } },
			ratings = new System.Collections.Generic.List<GarviLio.RatingElement>(),
		};
		using (var w = new StreamWriter(Path.Combine(DataFolder, "testbin01.txt")))
			new System.Xml.Serialization.XmlSerializer(typeof(GarviLio.AppData)).Serialize(w, data);
		var cheat = With<servercheat>("cheat");
		cheat.UploadAllText();
		string outFile = Path.Combine(DataFolder, "servercheatout.txt");
		// Waits up to 10 seconds for the cheat to write what it kept back.
		Assert.True(Host.RunUntil(() => File.Exists(outFile), 10));
		var back = (GarviLio.AppData)new System.Xml.Serialization.XmlSerializer(typeof(GarviLio.AppData)).Deserialize(new StringReader(File.ReadAllText(outFile)));
		// The stat without a StopTime remains and the finished one was sent; the score was sent as
		// well, so the kept scores are empty.
		Assert.Equal("g-open", Assert.Single(back.stats).gameId);
		Assert.Empty(back.scores);
		lock (ServerStandIn.Store.Sync)
		{
			Assert.Contains(ServerStandIn.Store.Data.Scores, r => r.UserId == user && r.Score == 42);
			Assert.Contains(ServerStandIn.Store.Data.Finishes, r => r.UserId == user && r.GameId == "g-done");
		}

		// a file the server cannot read is resent three times, then given up
		File.Delete(outFile);
		File.WriteAllText(Path.Combine(DataFolder, "testbin01.txt"), "not xml");
		var before = LastRequest();
		cheat.UploadAllText();
		// Four NewStats requests are the first send plus three resends, and waiting for no pending
		// work makes sure the last one has finished.
		Assert.True(Host.RunUntil(() => NewStatsRequestsAfter(before) == 4 && Host.PendingWork == 0, 10));
		// A short extra run checks that no fifth attempt follows.
		Host.RunFor(0.2f);
		Assert.Equal(4, NewStatsRequestsAfter(before));
		Assert.False(File.Exists(outFile));
	}

	[Fact]
	public void ScrollApiButtonCyclesTheServersAndKeepsTheChoice()
	{
		With<Camera>("Main Camera");
		var label = Make("url").AddComponent<TextMesh>();
		var go = Make("scrollapi");
		go.SetActive(false);
		var button = go.AddComponent<button_scroll_api>();
		button.currentUrl = label;
		go.SetActive(true);
		Host.Frame();
		// Before any press, the label shows the local server address.
		Assert.Equal("http://localhost:2573/api/", label.text);
		button.ButtonPressed();
		// The first press stores index 0 and shows trip_portal.BASEURL.
		Assert.Equal(0, bufferme.GetInt("current_url"));
		Assert.Equal(trip_portal.BASEURL, label.text);
		Assert.NotEqual("http://localhost:2573/api/", label.text);
		button.ButtonPressed();
		button.ButtonPressed();
		Assert.Equal("http://localhost:2573/api/", label.text);
		// After three presses the stored index is 2, which again shows the local address.
		Assert.Equal(2, bufferme.GetInt("current_url"));
	}

	[Fact]
	public void WebViewSampleScreensLoadShowAndRunScripts()
	{
		// the code-built view loads the typed address and shows itself once loaded
		var manager = With<UseWithCodeSceneManager>("manager");
		manager.urlInput = With<InputField>("address");
		Host.Frame();
		// The address field starts with the sample's default address, and opening it leaves the
		// view hidden.
		Assert.Equal("http://webapp.example", manager.urlInput.text);
		manager.OpenButtonClicked();
		var failed = GameObject.Find("WebView").GetComponent<UniWebView>();
		Host.RunUntil(() => Host.PendingWork == 0, 5);
		Host.Frame();
		Assert.True(failed._IamHidden);
		manager.urlInput.text = "http://localhost:2573/appwebpages/terms.html";
		manager.OpenButtonClicked();
		// Takes the last UniWebView on the object found, which is the one created by this second
		// open.
		var view = GameObject.Find("WebView").GetComponents<UniWebView>().Last();
		Assert.True(Host.RunUntil(() => !view._IamHidden, 5));
		Assert.Equal(5, view.insets.top);

		// the script sample calls MyFunc with a rising value each frame
		var js = Make("js");
		js.AddComponent<UniWebView>();
		js.AddComponent<modifyJavascript>().value = 7;
		// Three frames give three script calls, one value higher each frame starting from 7.
		Host.RunFor(3 / 30f);
		Assert.Equal(new[] { "MyFunc(7)", "MyFunc(8)", "MyFunc(9)" }, PluginHost.WebViewScripts.Where(x => x.StartsWith("MyFunc")).Take(3));

		// the top scene counts down ten seconds, then shows its web view
		var top = With<TopSceneManager>("top");
		top.countDownText = With<Text>("count");
		top.webview = Make("hidden view");
		top.webview.SetActive(false);
		// The extra 0.05 s makes sure the third second has passed, so 10 − 3 = 7 seconds are left.
		Host.RunFor(3.05f);
		Assert.Equal("Show web view in 7s", top.countDownText.text);
		Assert.False(top.webview.activeSelf);
		// At 10.05 s in total the countdown has reached 0 and the view is shown.
		Host.RunFor(7f);
		Assert.True(top.webview.activeSelf);
		Assert.Equal("Show web view in 0s", top.countDownText.text);
	}

	[Fact]
	public void SdkPaySampleStaysUnpaid()
	{
		// The sample type is looked up by name in the assembly that holds localization, and its
		// private method is called through reflection.
		var type = typeof(localization).Assembly.GetType("Facebook.Unity.Example.Pay");
		var pay = Make("pay").AddComponent(type);
		var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		type.GetMethod("CallFBPay", flags).Invoke(pay, null);
		Host.Frame();
		var last = (string)type.GetProperty("LastResponse", flags).GetValue(pay);
		Assert.StartsWith("Error Response:", last);
	}

	/// <summary>
	/// Adds T while the object is inactive, so Unity holds back Awake and OnEnable until setup has
	/// run and the object is turned on.
	/// </summary>
	internal static T Inactive<T>(string name, Action<T> setup) where T : Component
	{
		var go = Make(name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		setup(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void StartScreenSkipsAndStackRulesApply()
	{
		var over = AccountSupport.Overall("startscreen");
		// once the first screen was left, it is skipped on the next start
		Inactive<button_quitfirstscreen>("quit", b => b.scenetojump = "GameList");
		Host.Frame();
		// Without the skip key, the first screen stays.
		Assert.Equal("startscreen", SceneManager.GetActiveScene().name);
		bufferme.SetInt("newfrontend_skipstartscreen", 1);
		Inactive<button_quitfirstscreen>("quit2", b => b.scenetojump = "GameList");
		Host.Frame();
		Assert.Equal("GameList", SceneManager.GetActiveScene().name);

		// a brand that auto-starts a game opens its intro instead of the list
		BrandData.AutoStartGame = "11111111-1111-1111-1111-111111111111";
		over.OpenSceneQuick("GameList");
		Host.Frame();
		Assert.Equal("game_intro", SceneManager.GetActiveScene().name);
		// Clears the static again so that later opens of GameList behave normally.
		BrandData.AutoStartGame = "";

		// going back "until" stops at the game list rather than passing it
		over.StackClean();
		foreach (var scene in new[] { "startscreen", "GameList", "game_loader", "game_intro" })
			over.AddSceneToStack(scene);
		// After the swap the stack reads startscreen, GameList, game_details and game_intro.
		over.ReplaceSceneInStack("game_loader", "game_details");
		over.OpenLastScenesUntilQuick("startscreen");
		Host.Frame();
		Assert.Equal("GameList", SceneManager.GetActiveScene().name);
		Assert.False(over.SceneStackContains("GameList"));
		Assert.True(over.SceneStackContains("startscreen"));
	}

	[Fact]
	public void DebugLogWindowAndHiddenShortcuts()
	{
		var log = Make("log").AddComponent<debug_Logger>();
		log.logtext = With<Text>("logtext");
		Debug.Log("first line");
		Debug.Log("second line");
		// EndsWith is used because the text may hold earlier log lines; the lines are joined with
		// "\n".
		Assert.EndsWith("first line\nsecond line", log.logtext.text);
		log.gameObject.SetActive(false);
		Debug.Log("not shown");
		// While the logger is inactive, new log lines are not added.
		Assert.DoesNotContain("not shown", log.logtext.text);

		var trigger = With<debugtrigger>("trigger");
		trigger.obj = Make("panel");
		for (int i = 0; i < 5; i++) trigger.OnClick();
		Host.Frame();
		// The test expects five clicks to leave the panel inactive.
		Assert.False(trigger.obj.activeSelf);
		for (int i = 0; i < 5; i++) trigger.AddCheater();
		Host.Frame();
		// Five AddCheater calls are expected to open the login scene and set BrandLogoutForced.
		Assert.Equal("login", SceneManager.GetActiveScene().name);
		Assert.True(StaticHelper.BrandLogoutForced);

		// the barcode sample shows a Code 128 image; the store sample opens the store page
		var code = With<barcodeCreator>("barcode");
		code.image = With<Image>("barcode image");
		Host.Frame();
		var tex = code.image.sprite.texture;
		// The barcode image is read back with the library's decoder and compared with the expected
		// text.
		Assert.Equal("A0010012132A", CielaSpike.Unity.Barcode.Barcode.GetDecoder().Decode(tex.GetPixels32(), tex.width, tex.height).Text);
		With<storeTest>("store").AndroidB();
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("market://details?id="));
	}
}
