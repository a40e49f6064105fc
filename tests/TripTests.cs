/*
 * Tests for playing a trip, run against a simulated host. Each test loads a game through
 * GameSupport, builds by hand the scene objects the scripts look up, and advances frames or time
 * with Host. It then checks the results through bufferme keys, trip_portal queries, GameSaver.data
 * and the active scene. A scene's objects are built only after the game is loaded and, where a
 * scene is loaded, after one Host.Frame.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Playing a trip (details screen, intro, storyboards, maps, targets, progress, treasure hunt).
public class TripTests : AppTest
{
	internal static GameObject Make(string name, GameObject parent = null)
	{
		// Every helper that builds scene objects goes through this, so the parent-child layout
		// each script expects is set in one place.
		return GameSupport.Child(parent, name);
	}

	// The objects the game_intro scene holds for its scripts.
	static game_intro MakeIntro()
	{
		// Set before the intro object is activated, so the script can already read it when it
		// first runs.
		bufferme.SetInt("explain_pages_displayed", 1);
		Make("bgpicture").AddComponent<UnityEngine.UI.Image>();
		GameObject bottom = Make("bottom_anchor");
		GameObject play = Make("play_button", bottom);
		play.AddComponent<button_setjumptoplayerpref>();
		Make("quit_button", bottom);
		Make("bluetoothroot");
		GameObject no = Make("NoBluetoothShared");
		Make("NoBluetoothIos", no);
		Make("NoBluetoothAndroid", no);
		Make("bluetooth").AddComponent<DisableWhenNoBluetooth>();
		GameObject intro = Make("game_intro");
		// In Unity, components added to an inactive object do not run Awake or OnEnable until it
		// is activated, so playButton and RedeemButton are assigned before the script runs.
		intro.SetActive(false);
		game_intro script = intro.AddComponent<game_intro>();
		script.playButton = play;
		script.RedeemButton = Make("redeem");
		intro.SetActive(true);
		return script;
	}

	[Fact]
	public void IntroOpensStoryboardOrMap()
	{
		GameSupport.MakeOverall();
		GameSupport.Install(GameSupport.PictureGame);
		GameSupport.Load(GameSupport.PictureGame);
		game_intro intro = MakeIntro();
		// RunUntil steps the host until the condition holds or the limit of 5 runs out, and
		// returns whether it held.
		Assert.True(Host.RunUntil(() => File.Exists(Application.persistentDataPath + "/facebookimage.jpg"), 5));
		Assert.Equal(GameSupport.PictureGame, bufferme.GetString("gamestarted_reboot"));
		Assert.Equal(GameSupport.PictureGame, bufferme.GetString("crashpickupposition"));
		intro.playButton.GetComponent<button_setjumptoplayerpref>().ButtonPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_storyboard", 5));
	}

	[Fact]
	public void ProgressIsSavedAndReadBackAfterRestart()
	{
		GameSupport.Play(GameSupport.PictureGame);
		// A freshly started game reports state 1 for challenges 0 and 8 alike.
		Assert.Equal(1, trip_portal.ChallengeState(0));
		Assert.Equal(1, trip_portal.ChallengeState(8));
		bufferme.SetInt("current_challengenr", 0);
		trip_portal.ChallengeSaveState(0);
		trip_portal.ChallengeSetAnswer(0, "2");
		trip_portal.ChallengeSetFlags(0, 4);
		// A saved challenge reads back as state 3, and its answer and flags are stored beside it.
		Assert.Equal(3, trip_portal.ChallengeState(0));
		// The retry budget allows exactly two retries: the third call returns false.
		Assert.True(trip_portal.RetryAllowed());
		Assert.True(trip_portal.RetryAllowed());
		Assert.False(trip_portal.RetryAllowed());
		Assert.True(trip_portal.Allowed2X());
		trip_portal.Save2X(1);
		// Marking challenges 1 to 7 as not finished also sets RoutesFinnished[0], while route 1,
		// which starts at challenge 8, stays open.
		for (int i = 1; i < 8; i++)
		{
			bufferme.SetInt("current_challengenr", i);
			trip_portal.ChallengeSaveStateNotFinished(i);
		}
		Assert.True(GameSaver.data.RoutesFinnished[0]);
		Assert.False(GameSaver.data.RoutesFinnished[1]);
		Assert.True(File.Exists(GameSupport.GameFolder(GameSupport.PictureGame) + "/game.sav"));

		// The next scene saves the game, a restart reads it all back.
		SceneManager.LoadScene("game_challengemap");
		Host.Frame();
		Host.Reset();
		Host.SetDataFolder(DataFolder);
		GameSupport.Play(GameSupport.PictureGame);
		Assert.Equal(3, trip_portal.ChallengeState(0));
		// A challenge saved as not finished reads back as state 2, unlike the 3 of a finished one.
		Assert.Equal(2, trip_portal.ChallengeState(7));
		Assert.Equal("2", trip_portal.ChallengeLoadAnswer(0));
		Assert.Equal(4, trip_portal.ChallengeLoadFlags(0));
		// The used retries and the 2X use were saved too, so neither is allowed again after the
		// restart.
		Assert.False(trip_portal.RetryAllowedTest());
		Assert.False(trip_portal.Allowed2X());
		Assert.True(GameSaver.data.RoutesFinnished[0]);
		// Route 0 is complete, so the first challenge still available is 8.
		Assert.Equal(8, trip_portal.GiveFirstAvailableChallenge());
	}

	// The LocationIdentifierManualCode part: the code boxes pw1..pw4 and the edit field under the script's object.
	static game_enterpoi MakeCodeEntry()
	{
		GameObject root = Make("LocationIdentifierManualCode");
		Make("POI_Image", root).AddComponent<UnityEngine.UI.Image>();
		Make("POI_banner", root).AddComponent<UnityEngine.UI.Image>();
		Make("POI_background", root).AddComponent<UnityEngine.UI.Image>();
		GameObject entry = Make("enterpoi", root);
		// Kept inactive until the edit field and the boxes pw1 to pw4 exist, so game_enterpoi
		// finds them when it starts.
		entry.SetActive(false);
		GameObject field = Make("editfield", entry);
		field.AddComponent<TextMesh>();
		field.AddComponent<ni_edittext>().numbersatstart = true;
		for (int i = 1; i <= 4; i++)
			Make("pw" + i, entry).AddComponent<tk2dSlicedSprite>();
		game_enterpoi script = entry.AddComponent<game_enterpoi>();
		entry.SetActive(true);
		return script;
	}

	[Fact]
	public void CodeEntryStartsTheChallengeOfTheCode()
	{
		GameSupport.Play(GameSupport.CodeGame);
		MakeCodeEntry();
		Host.Frame();
		// 1111 is a wrong code: after half a second the first box shows the error red, 199, 50 and
		// 50 over 256, and the field is cleared.
		Host.KeyboardText = "1111";
		Host.RunFor(0.5f);
		tk2dSlicedSprite box = GameObject.Find("pw1").GetComponent<tk2dSlicedSprite>();
		Assert.Equal(new Color(199f / 256f, 50f / 256f, 50f / 256f), box.color);
		Assert.Equal(string.Empty, game_enterpoi.editfield.text);
		// 5678 opens the target map with current_challengenr set to 1.
		Host.KeyboardText = "5678";
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_gps_targetmap", 3));
		Assert.Equal(1, bufferme.GetInt("current_challengenr"));
	}

	/// <summary>
	/// Sets the current challenge before saving it, the same order the progress test uses.
	/// </summary>
	static void Finish(int challengenr)
	{
		bufferme.SetInt("current_challengenr", challengenr);
		trip_portal.ChallengeSaveState(challengenr);
	}

	[Fact]
	public void TreasureHintsAreSpreadOverFinishedChallenges()
	{
		GameSupport.Play(GameSupport.GpsGame);
		// The game has two treasure hints. The traced counts are: finishing 0 gives 0 found, then
		// 1 gives 1, then 3 still gives 1, and then 2 gives 2.
		Assert.Equal(2, trip_portal.Hints_HowMany());
		Finish(0);
		Assert.Equal(0, trip_portal.Hints_HowManyFound());
		Finish(1);
		Assert.Equal(1, trip_portal.Hints_HowManyFound());
		GameObject popup = Make("treasurepopup");
		Make("treasureimage", popup).AddComponent<MeshRenderer>();
		Make("treasuretitletext", popup).AddComponent<TextMesh>();
		// PrepareTreasureHint writes the text of the latest hint found into the popup's
		// treasuretitletext.
		Assert.NotNull(trip_portal.PrepareTreasureHint(popup));
		Assert.Equal("The treasure is close to water.", GameObject.Find("treasuretitletext").GetComponent<TextMesh>().text);
		Finish(3);
		Assert.Equal(1, trip_portal.Hints_HowManyFound());
		Finish(2);
		Assert.Equal(2, trip_portal.Hints_HowManyFound());
		trip_portal.PrepareTreasureHint(popup);
		Assert.Equal("Look under the oldest tree.", GameObject.Find("treasuretitletext").GetComponent<TextMesh>().text);
	}

	// A map button as game_scrollchallengemap places it: the challenge number is in its grandparent's name.
	static game_button_selectchallenge MakeMapButton(int challengenr)
	{
		GameObject position = Make("challengeposition" + challengenr);
		// The button sits two levels below challengeposition3, so the script reads 3 from its
		// grandparent's name.
		GameObject button = Make("button", Make("anchor", position));
		button.AddComponent<MeshRenderer>();
		button.AddComponent<BoxCollider>();
		return button.AddComponent<game_button_selectchallenge>();
	}

	[Fact]
	public void MapButtonStartsTheTappedChallenge()
	{
		// EventTimerManager is added to the object that Play returns before the map scene loads.
		GameSupport.Play(GameSupport.PictureGame).gameObject.AddComponent<EventTimerManager>();
		overallinterface.LoadLevel("game_challengemap");
		Host.Frame();
		game_button_selectchallenge button = MakeMapButton(3);
		Host.Frame();
		button.ButtonPressed();
		Assert.Equal(3, bufferme.GetInt("current_challengenr"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_gps_targetmap", 3));
	}

	static void PlayEdited(string gameId, string from, string to)
	{
		GameSupport.MakeOverall();
		GameSupport.Install(gameId);
		string xml = GameSupport.GameFolder(gameId) + "/GameDefinition.xml";
		// The definition is edited on disk between Install and Load, so the loaded game carries
		// the change. If `from` is absent, Replace leaves the file unchanged.
		File.WriteAllText(xml, File.ReadAllText(xml).Replace(from, to));
		GameSupport.Load(gameId);
	}

	[Fact]
	public void NextChallengeFollowsRouteAndGameRules()
	{
		PlayEdited(GameSupport.PictureGame, "AutoAdvanceToNextChallenge=\"false\"", "AutoAdvanceToNextChallenge=\"true\"");
		Finish(0);
		// With auto-advance on, finishing 0 leads to 1. From 1, with 2 already finished, the next
		// challenge is 3.
		Assert.Equal(1, trip_portal.GiveMeTheNextChallenge());
		Finish(2);
		bufferme.SetInt("current_challengenr", 1);
		Assert.Equal(3, trip_portal.GiveMeTheNextChallenge());
		for (int i = 1; i < 8; i++)
			Finish(i);
		// Once challenges 0 to 7 are finished and route auto-advance is off, there is no next
		// challenge: the call returns -1.
		Assert.Equal(-1, trip_portal.GiveMeTheNextChallenge());
		string xml = GameSupport.GameFolder(GameSupport.PictureGame) + "/GameDefinition.xml";
		File.WriteAllText(xml, File.ReadAllText(xml).Replace("AutoAdvanceToNextRoute=\"false\"", "AutoAdvanceToNextRoute=\"true\""));
		GameSupport.Load(GameSupport.PictureGame);
		// After the route flag is switched and the game reloaded, the next challenge is 8, the
		// start of the next route. It is also 8 when the current challenge is 23.
		Assert.Equal(8, trip_portal.GiveMeTheNextChallenge());
		bufferme.SetInt("current_challengenr", 23);
		Assert.Equal(8, trip_portal.GiveMeTheNextChallenge());
	}

	// The objects of the game_gps_targetmap scene that game_targetmap and displaydistance look up.
	static void MakeTargetMap()
	{
		GameObject anchorPrefab = Make("SpecialPanelAnchor");
		Host.RegisterPrefab("Scene_Parts/targetmap/SpecialPanelAnchor", anchorPrefab);
		Host.RegisterPrefab("Scene_Parts/GameBoardOverlay", new GameObject("GameBoardOverlay"));
		Make("targetmap_canvas");
		Make("smallgfx", Make("selecticon"));
		GameObject gpsCamera = Make("GPSCamera");
		gpsCamera.AddComponent<Camera>();
		Make("turnme", gpsCamera);
		Make("2D_Pointer");
		Make("overlayedtargetimage");
		Make("DistanceBackground");
		GameObject top = Make("top_anchor");
		Make("targettext", top).AddComponent<TextMesh>();
		GameObject textbackground = Make("textbackground", top);
		Make("targettext", textbackground);
		Make("textbackgroundinner", textbackground);
		GameObject set = Make("overlay_set");
		Make("bgpicture", set).AddComponent<MeshRenderer>();
		Make("toplayer", set).AddComponent<MeshRenderer>();
		Make("compass", set);
		Make("Map").AddComponent<MapNav>();
		Make("game_targetmap").AddComponent<game_targetmap>();
		Make("distance").AddComponent<TextMesh>().gameObject.AddComponent<displaydistance>();
	}

	[Fact]
	public void WalkingToTheChallengeArrives()
	{
		GameSupport.Play(GameSupport.GpsGame);
		bufferme.SetInt("current_challengenr", 0);
		overallinterface.FillInChallengeNodeFromChallengeNr(0);
		// What StaticHelper.PlayGame and the GPS map scene (game_globalmap) leave for the target map.
		bufferme.SetInt("Location_requested", 1);
		// Sets the stored target location directly, overriding whatever
		// FillInChallengeNodeFromChallengeNr placed there.
		overallinterface.challengelocations[0] = new locWGS84 { Latitude = 50.8467, Longitude = 4.3525 };
		overallinterface.LoadLevel("game_gps_targetmap");
		Host.Frame();
		// The player starts 0.01 degrees of latitude north of the target, about 1.1 km away, so
		// the display rounds to 1 Km.
		Host.SetLocation(50.8567f, 4.3525f);
		// Built after the location is set, so the first distance the scripts compute is the far
		// one.
		MakeTargetMap();
		TextMesh distance = GameObject.Find("distance").GetComponent<TextMesh>();
		Assert.True(Host.RunUntil(() => distance.text == "1 Km", 5));
		// A step of 0.0001 degrees of latitude is about 11 m, which falls inside the trigger
		// distance.
		Host.SetLocation(50.8468f, 4.3525f);
		// Inside BrandData.DistanceTrigger (20 m): it vibrates, scores the location and sets the arrival flag;
		// the storyboard opens once the score overlay (a prefab not built here) has counted up.
		Assert.True(Host.RunUntil(() => trip_portal.ChallengeLoadFlags(0) == 1, 10));
		Assert.True(Host.Vibrations > 0);
		Assert.True(bufferme.GetInt("score_" + GameSupport.GpsGame) > 0);
		Assert.Equal("11 m", distance.text);
	}

	[Fact]
	public void MapButtonOnDoneOrTimeLockedChallenge()
	{
		// Moves the unlock time far into the future, so challenge 14 stays time-locked while the
		// test runs.
		PlayEdited(GameSupport.PictureGame, "<UnlockTime>2020-01-01T00:00:00Z", "<UnlockTime>2098-01-01T00:00:00Z");
		overallinterface.GetOver().AddComponent<EventTimerManager>();
		Finish(2);
		overallinterface.LoadLevel("game_challengemap");
		Host.Frame();
		game_button_selectchallenge done = MakeMapButton(2);
		game_button_selectchallenge locked = MakeMapButton(14);
		Host.Frame();
		// A done challenge is reopened only by the second pass 0.2 s later.
		bufferme.SetInt("current_challengenr", 0);
		done.ButtonPressed();
		// Right after the press the current challenge is still 0. It changes to 2 only within the
		// following second.
		Assert.Equal(0, bufferme.GetInt("current_challengenr"));
		Assert.True(Host.RunUntil(() => bufferme.GetInt("current_challengenr") == 2, 1));
		// One accepted press blocks every button until the next map scene.
		locked.ButtonPressed();
		Assert.Equal(2, bufferme.GetInt("current_challengenr"));
		overallinterface.LoadLevel("game_challengemap");
		Host.Frame();
		locked = MakeMapButton(14);
		Host.Frame();
		// On a fresh map scene the locked button is accepted: it sets challenge 14 and opens
		// TimerTest rather than the target map.
		locked.ButtonPressed();
		Assert.Equal(14, bufferme.GetInt("current_challengenr"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TimerTest", 3));
	}
}
