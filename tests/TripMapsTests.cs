/*
 * Tests that build by hand the objects each map, beacon and treasure-menu scene script looks up,
 * then run frames and check the saved keys in bufferme, the statics of overallinterface and the
 * active scene. Each test first loads a game through GameSupport, which sets the shared state the
 * scene scripts read. A scene is opened with LoadLevel and one Host.Frame before its objects are
 * made, and its script is added last. Host.RunFor and Host.RunUntil then advance time until the
 * scripts have placed markers, scored or switched scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TripTests;

// The GPS map, the Bluetooth beacon, the picture map's button states and the treasure hunt.
public class TripMapsTests : AppTest
{
	// A GPS map marker as the scene holds it: selecticon*/smalliconroot/smallicon (the button) placed by SetGeolocation and setmygeoposition.
	static void MakeMarker(string name)
	{
		// The marker root holds the two geolocation scripts, and the pressable button sits two
		// levels down at name/smalliconroot/smallicon with its own renderer and collider.
		GameObject marker = Make(name);
		GameObject icon = Make("smallicon", Make("smalliconroot", marker));
		icon.AddComponent<MeshRenderer>();
		icon.AddComponent<BoxCollider>();
		icon.AddComponent<game_button_selectchallenge>();
		marker.AddComponent<SetGeolocation>();
		marker.AddComponent<setmygeoposition>();
	}

	// The objects of the game_gps_globalmap scene that game_globalmap and MapNav look up.
	static game_globalmap MakeGlobalMap()
	{
		// The scene creates its overlay from this prefab path, so one must be registered before
		// the scene script runs.
		Host.RegisterPrefab("Scene_Parts/GameBoardOverlay", new GameObject("GameBoardOverlay"));
		Make("Player").AddComponent<MeshRenderer>().gameObject.tag = "Player";
		Make("GPSCamera").AddComponent<Camera>();
		GameObject tiles = Make("localtiles");
		// Builds a 5 by 5 grid named tiles_row_column, for example tiles_0_4 as the last tile of
		// the first row, all under localtiles.
		for (int j = 0; j < 5; j++)
			for (int i = 0; i < 5; i++)
				Make("tiles_" + j + "_" + i, tiles).AddComponent<MeshRenderer>();
		Make("smallgfx", tiles);
		GameObject larger = Make("largergfx");
		GameObject map = Make("Map");
		// Unity runs Awake on an inactive object only when it is activated, so MapNav starts with
		// simGPS already false.
		map.SetActive(false);
		map.AddComponent<MeshRenderer>();
		map.AddComponent<MapNav>().simGPS = false;
		map.SetActive(true);
		larger.AddComponent<SetGeolocation>();
		Make("locationdetector").AddComponent<location_detector>().ValidateLocation = true;
		// One template per marker state, all with the same hierarchy.
		MakeMarker("selecticon");
		MakeMarker("selecticonopen");
		MakeMarker("selecticonfinished");
		// Added last, so every object it looks up already exists when it starts.
		return Make("game_globalmap").AddComponent<game_globalmap>();
	}

	[Fact]
	public void GpsMapPlacesMarkersAndSelectsTheNearest()
	{
		GameSupport.Play(GameSupport.GpsGame).gameObject.AddComponent<EventTimerManager>();
		bufferme.SetInt("Location_requested", 1);
		// The location service runs since the game list (location_detector there).
		Host.SetLocation(50.8502f, 4.3516f);
		// The location service must report Running within three seconds, or the map would have no
		// fix to place the player with.
		Input.location.Start();
		Assert.True(Host.RunUntil(() => Input.location.status == LocationServiceStatus.Running, 3));
		// The frame lets the scene load finish, so the objects made next belong to
		// game_gps_globalmap.
		overallinterface.LoadLevel("game_gps_globalmap");
		Host.Frame();
		MakeGlobalMap();
		Host.RunFor(1.5f);
		for (int i = 0; i < 4; i++)
			Assert.NotNull(GameObject.Find("challengeposition" + i));
		// The player is at 50.8502, 4.3516 and challenge 3 at about 50.8503, 4.3517, only 0.0001
		// degrees away on each axis, which is why nextchal becomes 3.
		setmygeoposition park = GameObject.Find("challengeposition3").GetComponent<setmygeoposition>();
		Assert.NotEqual(Vector3.zero, park.transform.localScale);
		Assert.Equal(50.8503, park.my_lat, 3);
		Assert.Equal(4.3517, park.my_lon, 3);
		Assert.Equal(50.8503, overallinterface.challengelocations[3].Latitude, 3);
		Assert.Equal(3, bufferme.GetInt("nextchal_" + GameSupport.GpsGame));
		MapNav nav = GameObject.Find("Map").GetComponent<MapNav>();
		Assert.True(nav.gpsFix);
		Assert.Equal(50.8502f, nav.userLat, 3);
		// Pressing the marker of challenge 1 makes it current and leads to its target map.
		GameObject.Find("challengeposition1").GetComponentInChildren<game_button_selectchallenge>().ButtonPressed();
		Assert.Equal(1, bufferme.GetInt("current_challengenr"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_gps_targetmap", 3));
	}

	// The objects of the game_target_ebeacon scene: the search screen, the beacon receiver and the Bluetooth warning.
	static void MakeBeaconSearch()
	{
		Host.RegisterPrefab("Scene_Parts/GameBoardOverlay", new GameObject("GameBoardOverlay"));
		// Made with new GameObject rather than Make and registered as the IBeaconReceiver prefab
		// that spawnIBeaconReceiver creates.
		GameObject receiver = new GameObject("IBeaconReceiver");
		receiver.AddComponent<iBeaconReceiver>();
		receiver.AddComponent<iBeaconReceiverExample>();
		Host.RegisterPrefab("IBeaconReceiver", receiver);
		GameObject top = Make("top_anchor_image");
		Make("stretchchild", Make("topimage", top)).AddComponent<MeshRenderer>();
		Make("midborder", top);
		Make("inner_anchor", top);
		Make("botimage", top).transform.localPosition = new Vector3(0, -3, 0);
		Make("fader", Make("backgroundbeacon")).AddComponent<tk2dSprite>();
		Make("ebeacontext").AddComponent<TextMesh>();
		Make("bluetoothroot");
		GameObject no = Make("NoBluetoothShared");
		Make("NoBluetoothIos", no);
		Make("NoBluetoothAndroid", no);
		Make("bluetooth").AddComponent<DisableWhenNoBluetooth>();
		Make("settitle").AddComponent<game_target_ebeacon>();
		Make("spawner").AddComponent<spawnIBeaconReceiver>();
		// The image stays inactive until all file names are set, so the loader reads them when it
		// wakes.
		GameObject image = Make("beaconimage");
		image.SetActive(false);
		image.AddComponent<MeshRenderer>();
		loadcorrespondingimage_ebeacon images = image.AddComponent<loadcorrespondingimage_ebeacon>();
		images.filename = images.filename0 = images.filename1 = images.filename2 = images.filename3 = "BluetoothNavigationBackground";
		image.SetActive(true);
	}

	[Fact]
	public void BeaconInRangeArrivesAtTheChallenge()
	{
		GameSupport.Play(GameSupport.GpsGame);
		bufferme.SetInt("current_challengenr", 2);
		overallinterface.LoadLevel("game_target_ebeacon");
		Host.Frame();
		MakeBeaconSearch();
		Host.RunFor(1f);
		Assert.Contains("the beacon tells", GameObject.Find("ebeacontext").GetComponent<TextMesh>().text);
		// A Unity object converts to false when it is null or destroyed, so this checks that the
		// Bluetooth warning was removed.
		Assert.False(GameObject.Find("NoBluetoothShared"));
		// The beacon game_target_ebeacon stored, first far, then within a metre.
		Beacon chapel = new Beacon(bufferme.GetString("bluetoothscreenuid"), int.Parse(bufferme.GetString("bluetoothscreenmajor")), int.Parse(bufferme.GetString("bluetoothscreenminor")), 6);
		PluginHost.SetBeacons(chapel);
		Host.RunFor(1f);
		// At 6 the challenge is not yet flagged as arrived.
		Assert.Equal(0, trip_portal.ChallengeLoadFlags(2));
		// The same beacon moved to 0.5 must set the arrival flag within five seconds, add score
		// and then open the storyboard.
		PluginHost.SetBeacons(new Beacon(chapel.UUID, chapel.major, chapel.minor, 0.5));
		Assert.True(Host.RunUntil(() => trip_portal.ChallengeLoadFlags(2) == 1, 5));
		Assert.True(bufferme.GetInt("score_" + GameSupport.GpsGame) > 0);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_storyboard", 10));
	}

	/// <summary>
	/// Saves challenges 0 to count-1 as done, each after making it the current challenge.
	/// </summary>
	static void FinishAll(int count)
	{
		for (int i = 0; i < count; i++)
		{
			bufferme.SetInt("current_challengenr", i);
			trip_portal.ChallengeSaveState(i);
		}
	}

	// The map's hint popup (PopUpHintMissing) as the scene holds it, with its images and texts.
	static game_treasurehint_popup_missing MakeHintPopup(string message)
	{
		GameObject root = Make("hintpopup");
		// Fills every image and text the popup sets, so showing it finds nothing missing.
		game_treasurehint_popup_missing popup = root.AddComponent<game_treasurehint_popup_missing>();
		popup.TextMessage = message;
		popup.Background = Make("background", root).AddComponent<UnityEngine.UI.Image>();
		popup.TopAvatar = Make("topavatar", root).AddComponent<UnityEngine.UI.Image>();
		popup.Avatar = Make("avatar", root).AddComponent<UnityEngine.UI.Image>();
		popup.Button = Make("close", root).AddComponent<UnityEngine.UI.Image>();
		popup.title = Make("title", root).AddComponent<UnityEngine.UI.Text>();
		popup.content = Make("content", root).AddComponent<UnityEngine.UI.Text>();
		return popup;
	}

	[Fact]
	public void LockedButtonHintAndAllDoneEndOfGame()
	{
		GameObject over = GameSupport.Play(GameSupport.PictureGame).gameObject;
		over.AddComponent<EventTimerManager>();
		over.AddComponent<ServerConnector>();
		overallinterface.LoadLevel("game_challengemap");
		Host.Frame();
		game_treasurehint_popup_missing popup = MakeHintPopup("lockedchallenge");
		// The locked button sits under challengeposition9/anchor, as a scene button does.
		GameObject locked = Make("lockeditem", Make("anchor", Make("challengeposition9")));
		locked.AddComponent<MeshRenderer>();
		locked.AddComponent<BoxCollider>();
		InaccessibleChallengeScript hint = locked.AddComponent<InaccessibleChallengeScript>();
		// One frame lets the hint script and the popup start, and the popup starts hidden.
		Host.Frame();
		Assert.False(popup.gameObject.activeSelf);
		hint.ButtonPressed();
		Host.RunFor(0.6f);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Not yet!", popup.title.text);
		Assert.Equal("Finish the open challenges first.", popup.content.text);
		// Closing blocks presses for half a second; a press that a challenge button takes too shows nothing.
		popup.Close();
		hint.ButtonPressed();
		Host.RunFor(0.6f);
		Assert.False(popup.gameObject.activeSelf);
		// With this key set, a press is treated as taken by a challenge button and the hint stays
		// hidden.
		bufferme.SetInt("challengenonepriorityset", 1);
		hint.ButtonPressed();
		Host.RunFor(0.6f);
		Assert.False(popup.gameObject.activeSelf);

		// All done in a game with an end reward: the score counter with the reward comes up, once.
		Host.RegisterPrefab("Scene_Parts/rewards/ScoreCounterWithRewards", new GameObject("ScoreCounterWithRewards"));
		// With challenges still open no reward is shown.
		Assert.False(game_scrollchallengemap.ShowEOGReward());
		FinishAll(24);
		Assert.True(game_scrollchallengemap.ShowEOGReward());
		Assert.NotNull(GameObject.Find("rootattach/ScoreCounterWithRewards"));
		Assert.True(rewardScript.CameFromMap);
		Assert.Equal(1, bufferme.GetInt("finished_" + GameSupport.PictureGame));
		// A second call returns false, so the reward comes up once.
		Assert.False(game_scrollchallengemap.ShowEOGReward());
	}

	[Fact]
	public void AllDoneWithoutRewardOpensTheLeaderboard()
	{
		GameSupport.Play(GameSupport.CodeGame).gameObject.AddComponent<ServerConnector>();
		FinishAll(2);
		Assert.True(game_scrollchallengemap.ShowEOGReward());
		// The end is recorded in the saved game, and the leaderboard opens without a reward.
		Assert.True(GameSaver.data.GameEndShowed);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "eog_leaderboard", 3));
	}

	// The objects of the game_treasuremenu scene: the hint template, the title, the avatar and the two blinking buttons.
	static void MakeTreasureMenu()
	{
		// The menu clones this template per hint, named Hint0, Hint1 and so on, each with a closed
		// and an open child.
		GameObject template = Make("toclone", Make("mainbackground"));
		Make("closed", template);
		Make("open", template).AddComponent<MeshRenderer>().gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<game_button_treasurehint>();
		GameObject inner = Make("inner_anchor", Make("top_anchor"));
		Make("text", inner).AddComponent<TextMesh>();
		Make("avatar", inner);
		Make("avatar2", inner);
		Make("treasure_button").AddComponent<Blinkthis>().gameObject.AddComponent<game_button_starttreasurehunt>().scenetojump = "game_gps_targetmap";
		Make("quit_button").AddComponent<Blinkthis>();
		MakeHintPopup("treasure");
		Make("game_treasuremenu").AddComponent<game_treasuremenu>();
	}

	/// <summary>
	/// A second frame after building lets the menu's start-up run before the test checks it.
	/// </summary>
	static void OpenTreasureMenu()
	{
		overallinterface.LoadLevel("game_treasuremenu");
		Host.Frame();
		MakeTreasureMenu();
		Host.Frame();
	}

	[Fact]
	public void TreasureMenuShowsHintsAndStartsTheHunt()
	{
		GameSupport.Play(GameSupport.GpsGame).gameObject.AddComponent<ServerConnector>();
		// With two challenges done the counter reads 1, as checked below.
		FinishAll(2);
		// The hint button of the GPS map counts the hints found and opens the menu.
		GameObject hint = Make("hint_button");
		Make("treasurehintcounter", hint).AddComponent<TextMesh>();
		hint.AddComponent<Blinkthis>();
		game_button_hint hintButton = hint.AddComponent<game_button_hint>();
		hintButton.scenetojump = "game_treasuremenu";
		Host.Frame();
		Assert.Equal("1", hint.GetComponentInChildren<TextMesh>().text);
		Assert.Equal(1, bufferme.GetInt("showhintpopup"));
		hintButton.ButtonPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_treasuremenu", 3));
		MakeTreasureMenu();
		Host.Frame();
		// Hint0 is found, so its closed child is gone, while Hint1 keeps it.
		Assert.False(GameObject.Find("Hint0/closed"));
		Assert.True(GameObject.Find("Hint1/closed"));
		Assert.False(GameObject.Find("hintpopup"));
		// While hints are missing the start button loses its blinking.
		Assert.Null(GameObject.Find("treasure_button").GetComponent<Blinkthis>());
		GameObject.Find("Hint0/open").GetComponent<game_button_treasurehint>().ButtonPressed();
		Assert.Equal(0, StaticHelper.HintNumber);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HintPage", 3));

		// All hints found: the menu says so once, and the start button goes on to the treasure's target map.
		FinishAll(4);
		OpenTreasureMenu();
		Assert.True(GameObject.Find("Hint1/open"));
		game_treasurehint_popup_missing popup = game_treasurehint_popup_missing.inst;
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(localization.GetTextWithKey("GOFINDTHETREASURETEXT", true), popup.content.text);
		// Opened again, the menu keeps the all-found popup hidden.
		OpenTreasureMenu();
		Assert.False(game_treasurehint_popup_missing.inst.gameObject.activeSelf);
		GameObject.Find("treasure_button").GetComponent<game_button_starttreasurehunt>().ButtonPressed();
		Assert.Equal(1, bufferme.GetInt("treasure_hunt"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != "game_treasuremenu", 3));
		Assert.Equal("game_gps_targetmap", SceneManager.GetActiveScene().name);
	}
}
