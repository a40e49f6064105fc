using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TripTests;

// Arrival at the target (storyboard, skips), the end of the treasure hunt, the branch from the intro
// and the picture map's button states.
public class TripMoreTests : AppTest
{
	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	static int Score()
	{
		return bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"));
	}

	// The in-game overlay (score and timer places) whose counter brings oldscore_<game> up to the score.
	static void MakeOverlay()
	{
		GameObject root = new GameObject("ScoreOverlay");
		Make("Text", Make("ScorePlace", root)).AddComponent<Text>();
		GameObject timer = Make("TimerPlace", root);
		Make("Text", timer).AddComponent<Text>();
		foreach (string part in new[] { "TimerPanel", "TimerBorderMove1", "TimerBorder1", "TimerBorderMove2", "TimerBorder2", "TimerClock", "TimerPanelBorder" })
			Make(part, timer).AddComponent<Image>();
		root.AddComponent<GameBoardOverlay>();
	}

	// The objects of the game_gps_targetmap scene, built by TripTests' builder.
	static void MakeTargetMap()
	{
		typeof(TripTests).GetMethod("MakeTargetMap", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}

	// The game_gps_targetmap scene with the player at lat/lon, current challenge 0 of the GPS game.
	static void OpenTargetMap(float lat, float lon)
	{
		GameSupport.Play(GameSupport.GpsGame);
		bufferme.SetInt("current_challengenr", 0);
		overallinterface.FillInChallengeNodeFromChallengeNr(0);
		bufferme.SetInt("Location_requested", 1);
		overallinterface.challengelocations[0] = new locWGS84 { Latitude = 50.8467, Longitude = 4.3525 };
		overallinterface.LoadLevel("game_gps_targetmap");
		Host.Frame();
		Host.SetLocation(lat, lon);
		MakeTargetMap();
		MakeOverlay();
	}

	// Inside the trigger distance the location is scored, counted up on the overlay, and the arrival storyboard opens.
	[Fact]
	public void ArrivalCountsTheScoreThenOpensTheStoryboard()
	{
		OpenTargetMap(50.8468f, 4.3525f);
		Assert.True(Host.RunUntil(() => Scene() == "game_storyboard", 10));
		Assert.Equal(overallinterface.Score_OnLocation, Score());
		Assert.Equal(Score(), bufferme.GetInt("oldscore_" + GameSupport.GpsGame));
		Assert.Equal(1, trip_portal.ChallengeLoadFlags(0));
	}

	// Far from the target, the emergency popup's skip asks first; refused it stays, confirmed it opens the
	// storyboard without scoring the location; the demo button skips as if arrived (scored).
	[Fact]
	public void SkipButtonsLeaveTheTargetMap()
	{
		OpenTargetMap(50.8567f, 4.3525f);
		GameObject skip = Make("button_skip");
		emergencybutton emergency = skip.AddComponent<emergencybutton>();
		Host.RunFor(0.5f);
		PluginHost.DialogAnswer = (t, m, b) => 1;
		emergency.PopupSkipButtonPressed();
		Host.RunFor(1f);
		Assert.Single(PluginHost.Dialogs);
		Assert.Equal("game_gps_targetmap", Scene());
		PluginHost.DialogAnswer = null;
		emergency.PopupSkipButtonPressed();
		Assert.True(Host.RunUntil(() => Scene() == "game_storyboard", 5));
		Assert.True(emergencybutton.targetskipped);
		Assert.Equal(0, Score());
		Assert.Equal(0, trip_portal.ChallengeLoadFlags(0));

		emergencybutton.targetskipped = false;
		overallinterface.LoadLevel("game_gps_targetmap");
		Host.Frame();
		MakeTargetMap();
		MakeOverlay();
		Make("demo").AddComponent<demoButtonScript>().AutomaticallySkip = true;
		Assert.True(Host.RunUntil(() => Scene() == "game_storyboard", 10));
		Assert.Equal(overallinterface.Score_OnLocation, Score());
	}

	// The final hunt ends at the treasure's location: Score_Treasure is added and the end reward comes up.
	[Fact]
	public void TreasureHuntEndsWithTreasureScoreAndReward()
	{
		GameSupport.Play(GameSupport.GpsGame).gameObject.AddComponent<ServerConnector>();
		Host.RegisterPrefab("Scene_Parts/rewards/ScoreCounterWithRewards", new GameObject("ScoreCounterWithRewards"));
		bufferme.SetInt("treasure_hunt", 1);
		bufferme.SetInt("current_challengenr", 0);
		bufferme.SetInt("Location_requested", 1);
		overallinterface.LoadLevel("game_gps_targetmap");
		Host.Frame();
		Host.SetLocation(50.8466f, 4.3481f);
		MakeTargetMap();
		MakeOverlay();
		Assert.True(Host.RunUntil(() => GameObject.Find("rootattach/ScoreCounterWithRewards") != null, 10));
		Assert.Equal(overallinterface.Score_Treasure, Score());
		Assert.Equal(1, bufferme.GetInt("treasure_hunt_done"));
		Assert.True(game_storyboard.EOGameStoryboard);
		Assert.True(rewardScript.CameFromMap);
		Assert.Equal("game_gps_targetmap", Scene());
	}

	// A game without a GameStoryBoard goes from the intro's play button straight to its map: the GPS map
	// for a geomap game, else the picture map. Their definitions also lack IsNavigationMapFullScreen.
	[Fact]
	public void IntroWithoutStoryboardOpensTheMap()
	{
		foreach (string game in new[] { GameSupport.GpsGame, GameSupport.CodeGame })
		{
			Host.Reset();
			Host.SetDataFolder(DataFolder);
			GameSupport.MakeOverall();
			GameSupport.Install(game);
			string xml = GameSupport.GameFolder(game) + "/GameDefinition.xml";
			File.WriteAllText(xml, Regex.Replace(File.ReadAllText(xml), "<GameStoryBoard .*?</GameStoryBoard>", string.Empty, RegexOptions.Singleline).Replace(" IsNavigationMapFullScreen=\"false\"", string.Empty));
			GameSupport.Load(game);
			game_intro intro = (game_intro)typeof(TripTests).GetMethod("MakeIntro", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			Host.Frame();
			intro.playButton.GetComponent<button_setjumptoplayerpref>().ButtonPressed();
			string map = game == GameSupport.GpsGame ? "game_gps_globalmap" : "game_challengemap";
			Assert.True(Host.RunUntil(() => Scene() == map, 5), game);
		}
	}

	// The game_challengemap scene: pictures, masks, and the scroll item with the button template "item".
	static void OpenChallengeMap()
	{
		overallinterface.LoadLevel("game_challengemap");
		Host.Frame();
		Host.RegisterPrefab("Scene_Parts/NoLocationIdentifier", new GameObject("NoLocationIdentifier"));
		Host.RegisterPrefab("Scene_Parts/GameBoardOverlay", new GameObject("GameBoardOverlay"));
		foreach (string name in new[] { "bgpicture", "midimage", "topimage" })
			Make(name).AddComponent<MeshRenderer>();
		Make("externalmask").AddComponent<tk2dSprite>();
		GameObject scroll = Make("scrollitem");
		Make("mask", scroll);
		Make("dotsprite", scroll).AddComponent<tk2dSprite>();
		GameObject item = Make("item", scroll);
		foreach (string state in new[] { "lockeditem", "unlockeditem", "completeditem", "flash" })
		{
			GameObject button = Make(state, item);
			button.AddComponent<MeshRenderer>();
			button.AddComponent<BoxCollider>();
			button.SetActive(false);
		}
		Make("game_challengemap").AddComponent<game_challengemap>();
	}

	static string ButtonState(int challengenr)
	{
		GameObject select = GameObject.Find("ChallengeSelect_" + challengenr);
		foreach (string state in new[] { "lockeditem", "unlockeditem", "completeditem" })
			if (select.transform.Find(state) != null && select.transform.Find(state).gameObject.activeSelf)
				return state;
		return "none";
	}

	// The map's buttons from the saved progress: done, open (selectable, its number set), locked (hint).
	[Fact]
	public void ChallengeMapButtonsFollowTheProgress()
	{
		GameSupport.MakeOverall().gameObject.AddComponent<EventTimerManager>();
		GameSupport.Install(GameSupport.PictureGame);
		string xml = GameSupport.GameFolder(GameSupport.PictureGame) + "/GameDefinition.xml";
		File.WriteAllText(xml, File.ReadAllText(xml).Replace("FixedChallengeOrder=\"false\"", "FixedChallengeOrder=\"true\""));
		GameSupport.Load(GameSupport.PictureGame);
		bufferme.SetInt("current_challengenr", 0);
		trip_portal.ChallengeSaveState(0);
		OpenChallengeMap();
		Assert.True(Host.RunUntil(() => GameObject.Find("scrollitem/mask") == null, 5));
		Assert.Equal("completeditem", ButtonState(0));
		Assert.Equal("unlockeditem", ButtonState(1));
		Assert.Equal(1, GameObject.Find("ChallengeSelect_1").GetComponentInChildren<game_button_selectchallenge>().Id);
		int locked = 0;
		while (trip_portal.ChallengeState(locked) != 0)
			locked++;
		Assert.Equal("lockeditem", ButtonState(locked));
		Assert.NotNull(GameObject.Find("ChallengeSelect_" + locked).GetComponentInChildren<InaccessibleChallengeScript>());
	}

	// A NoChallengeMap game skips the map: the first available challenge is made current and its storyboard opens.
	[Fact]
	public void NoChallengeMapStartsTheFirstAvailableChallenge()
	{
		GameSupport.MakeOverall();
		GameSupport.Install(GameSupport.PictureGame);
		string xml = GameSupport.GameFolder(GameSupport.PictureGame) + "/GameDefinition.xml";
		File.WriteAllText(xml, File.ReadAllText(xml).Replace("NoChallengeMap=\"false\"", "NoChallengeMap=\"true\""));
		GameSupport.Load(GameSupport.PictureGame);
		Assert.True(overallinterface.NoChallengeMap);
		bufferme.SetInt("current_challengenr", 0);
		trip_portal.ChallengeSaveState(0);
		overallinterface over = overallinterface.GetOver().GetComponent<overallinterface>();
		over.OpenNextScene("game_intro");
		Assert.True(Host.RunUntil(() => Scene() == "game_intro", 3));
		OpenScrollMap(over);
		Assert.True(Host.RunUntil(() => Scene() == "game_storyboard", 5));
		Assert.Equal(trip_portal.GiveFirstAvailableChallenge(), bufferme.GetInt("current_challengenr"));
		Assert.Equal(1, bufferme.GetInt("current_route_json"));

		// All done: the map goes straight back to the scene before it.
		for (int i = 1; i < 24; i++)
		{
			bufferme.SetInt("current_challengenr", i);
			trip_portal.ChallengeSaveState(i);
		}
		over.OpenNextScene("game_intro");
		Assert.True(Host.RunUntil(() => Scene() == "game_intro", 3));
		OpenScrollMap(over);
		Host.RunFor(1f);
		Assert.Equal("game_intro", Scene());
	}

	static void OpenScrollMap(overallinterface over)
	{
		over.OpenNextScene("game_challengemap");
		Assert.True(Host.RunUntil(() => Scene() == "game_challengemap", 3));
		GameObject map = Make("scrollmap");
		Make("scaleitem", map);
		Make("bgpicture", map).AddComponent<MeshRenderer>();
		map.AddComponent<game_scrollchallengemap>();
	}

	// On the treasure hunt the emergency popup offers no skip while treasure hints are still missing.
	[Fact]
	public void NoEmergencySkipWhileTreasureHintsAreMissing()
	{
		GameSupport.Play(GameSupport.GpsGame);
		bufferme.SetInt("treasure_hunt", 1);
		for (int found = 0; found < 2; found++)
		{
			GameObject popup = Make("emergency_popup" + found);
			Make("button_skip", popup);
			Make("grey_button_call", popup);
			Make("button_email", popup).AddComponent<emergencybutton>();
			Assert.Equal(found == 1, popup.transform.Find("button_skip") != null);
			for (int i = 0; i < 4; i++)
			{
				bufferme.SetInt("current_challengenr", i);
				trip_portal.ChallengeSaveState(i);
			}
		}
	}
}
