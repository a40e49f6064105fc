using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ChallengeSupport;

// Around the trip — timed events, score, statistics, leaderboards, rewards, sharing, rating.
public class TripExtrasTests : AppTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this constructor runs before every test and
	/// puts the static flags and strings back to their idle values; without it, a poll time, an
	/// upload flag or a current challenge left by one test would change the next one.
	/// </summary>
	public TripExtrasTests()
	{
		ServerConnector.last_playerstats_poll = 0;
		ServerConnector.UploadingStats = false;
		ServerConnector.requestLoadCurrentLeaderboard = false;
		globalescenefader.lastsavedstats = 0;
		overallinterface.lastloadedlevelname = string.Empty;
		overallinterface.challenge = null;
		StaticHelper.CurrentChallengeNumber = string.Empty;
		overallinterface.IamInAGame = false;
		overallinterface.challengetimerlimit = "0";
		timer_timer.ChallengeTimerIsOn = false;
		timer_display.displaystring = string.Empty;
		// The popup and the leaderboard keep separate static flags for whether they were launched
		// and whether a post was made, and both sets are cleared.
		ShareToUnlock.LaunchedFromPopup = eog_lead.LaunchedFromPopup = false;
		ShareToUnlock.WasPosted = eog_lead.WasPosted = false;
	}

	// The boot object (connected) with the server connector and the event timer, sample game installed and loaded.
	static GameObject Install(string game = Game1)
	{
		// The language code and user id go into the preferences before the game is played, so the
		// game loads with a known user.
		bufferme.SetString("current_languagecode", "en");
		bufferme.SetString("current_userid", "u1");
		// The connector and the event timer manager are added to the same boot object as the game,
		// where the tests later find them through overallinterface.GetOver().
		GameObject over = GameSupport.Play(game).gameObject;
		over.AddComponent<ServerConnector>();
		over.AddComponent<EventTimerManager>();
		return over;
	}

	/// <summary>
	/// Returns the requests logged for a path prefix; the tests compare counts taken before and
	/// after an action, so requests made by earlier steps don't count.
	/// </summary>
	static System.Collections.Generic.List<string> Sent(string path)
	{
		return CatalogueSupport.Requests(path);
	}

	/// <summary>
	/// Selecting a challenge has a side effect: it writes current_challengenr and replaces
	/// overallinterface.challenge, so the node returned stays valid while the current challenge
	/// moves on with the next call.
	/// </summary>
	static XmlNode ChallengeNode(int nr)
	{
		bufferme.SetInt("current_challengenr", nr);
		overallinterface.FillInChallengeNodeFromChallengeNr(-1);
		return overallinterface.challenge;
	}

	// Logged stats are stacked in the stat file, go up as PlayerStats/<command> every 20 s from the
	// scene fader, and what the server took is removed so it is not sent again.
	[Fact]
	public void StatsAreUploadedEveryTwentySecondsAndRemoved()
	{
		// The two log calls stack three entries: the upload below adds one gameplay request and
		// two gameplaystat requests, which together match this count.
		GameObject over = Install();
		playerstats.LogGameStartTime(Game1, "en", "u1");
		playerstats.LogGameEndTime(Game1, "en", "u1");
		Assert.Equal(3, Stats());
		// Request counts are taken first, so only what this upload sends is counted.
		int plays = Sent("PlayerStats/gameplay?").Count, events = Sent("PlayerStats/gameplaystat?").Count;
		// The fader is expected to upload only while the last loaded level is GameList, so that
		// level name is set before the fader is created.
		overallinterface.lastloadedlevelname = "GameList";
		new GameObject("fader").AddComponent<globalescenefader>();
		// Zeroing the last poll time makes the next 20-second interval due as soon as the
		// simulated time has passed.
		ServerConnector.last_playerstats_poll = 0;
		Host.RunFor(21);
		// The upload finishes asynchronously, so the test waits for both an empty stack and the
		// upload flag going down.
		Assert.True(Host.RunUntil(() => Stats() == 0 && !ServerConnector.UploadingStats, 10));
		Assert.Equal(plays + 1, Sent("PlayerStats/gameplay?").Count);
		Assert.Equal(events + 2, Sent("PlayerStats/gameplaystat?").Count);
		// A second interval with nothing stacked must send no further gameplaystat requests, which
		// proves the entries were removed and not just copied.
		ServerConnector.last_playerstats_poll = 0;
		Host.RunFor(21);
		Assert.Equal(events + 2, Sent("PlayerStats/gameplaystat?").Count);
	}

	// A challenge whose unlock time is ahead is refused with a countdown (the node asked about is the
	// one tested, not the current challenge), and the timer manager sends the player back once it closes.
	[Fact]
	public void TimedChallengeIsRefusedWithCountdownAndClosesBack()
	{
		string def = Path.Combine(Application.persistentDataPath, Game1, "GameDefinition.xml");
		Install();
		// The fixed unlock time in the definition is moved two hours past now, and the Field
		// challenge order is changed to auto-advance, so that moving on from challenge 13 leads to
		// the timed one.
		File.WriteAllText(def, File.ReadAllText(def).Replace("2020-01-01T00:00:00Z", DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-ddTHH:mm:ssZ"))
			.Replace("\"Field\" FixedChallengeOrder=\"false\" AutoAdvanceToNextChallenge=\"false\"", "\"Field\" AutoAdvanceToNextChallenge=\"true\""));
		// Reloading makes the edited definition the one in use.
		GameSupport.Load(Game1);
		EventTimerManager timer = overallinterface.GetOver().GetComponent<EventTimerManager>();
		// Node 14 is taken first and challenge 0 is made current afterwards, so the availability
		// check runs on a node that is not the current challenge.
		XmlNode timed = ChallengeNode(14);
		ChallengeNode(0);
		Assert.False(timer.IsChallengeAvailaible(timed));
		Assert.True(timer.IsChallengeAvailaible(overallinterface.challenge));

		// Starting from 13 with auto-advance on, TreatNextChallenge is expected to move to the
		// timed challenge, which the Id check below confirms.
		ChallengeNode(13);
		overallinterface over = overallinterface.GetOver().GetComponent<overallinterface>();
		// The host calls this builder when a scene loads; only TimerTest gets the title, play
		// button, timer parent and a timer prefab with Value and Label texts that the countdown
		// script fills in.
		Host.SceneBuilder = name =>
		{
			if (name != "TimerTest") return;
			TimerUpdateScript script = new GameObject("TimerScript").AddComponent<TimerUpdateScript>();
			script.Title = new GameObject("Title").AddComponent<Text>();
			script.Play = new GameObject("Play").AddComponent<Button>();
			script.TimerPrefabParent = new GameObject("Timers").transform;
			script.TimerPrefab = new GameObject("TimerPrefab");
			Add<Text>(script.TimerPrefab, "Value");
			Add<Text>(script.TimerPrefab, "Label");
		};
		overallinterface.TreatNextChallenge(over);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "TimerTest", 10), SceneManager.GetActiveScene().name);
		// One more frame lets the timer script fill in its texts after the scene has become
		// active.
		Host.Frame();
		TimerUpdateScript shown = UnityEngine.Object.FindObjectOfType<TimerUpdateScript>();
		Assert.Equal("This challenge opens in", shown.Title.text);
		Assert.Equal(3, shown.timerprefabs.Count);
		// The unlock is set two hours ahead, less the few seconds the test has run, which makes
		// the first timer field read 01.
		Assert.Equal("01", shown.timerprefabs[0].transform.Find("Value").GetComponent<Text>().text);

		// It closed a minute ago: from the challenge map the manager takes the player back to the map.
		bufferme.SetString(StaticHelper.CurrentChallengeNumber + "_Event_UnlockTime", DateTime.Now.AddDays(-1).ToString());
		bufferme.SetString(StaticHelper.CurrentChallengeNumber + "_Event_LockTime", DateTime.Now.AddMinutes(-1).ToString());
		Assert.Equal(timed.Attributes["Id"].Value, StaticHelper.CurrentChallengeNumber);
		// The player first goes to the map and then into the game scene, so the map is the place
		// the manager returns to.
		over.OpenNextScene("game_challengemap");
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_challengemap", 10));
		over.OpenNextScene("game_Do");
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_Do", 10));
		// No further call is made here; the manager on its own must bring the player back to the
		// map within 30 simulated seconds.
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_challengemap", 30));
	}

	// With no retry left the retry button is locked; a share through Facebook unlocks it (SaveRetry(99)),
	// and offline the share button only alerts.
	[Fact]
	public void ShareUnlocksTheRetry()
	{
		GameObject over = Install();
		ChallengeNode(0);
		// The test takes this retry value as the state in which no retry is left, so the lock
		// button appears.
		trip_portal.GameSaveRetry = 2;
		GameObject lockPrefab = new GameObject("lock_button", typeof(RectTransform));
		lockPrefab.AddComponent<lock_button>();
		// The lock button and the share popup are loaded by prefab path, so both are registered
		// before the activation component runs.
		Host.RegisterPrefab("Scene_Parts/rewards/lock_button", lockPrefab);
		GameObject sharePrefab = new GameObject("ShareToUnlock");
		Add<Image>(sharePrefab, "ShareToUnlockSemi");
		sharePrefab.AddComponent<ShareToUnlock>();
		Host.RegisterPrefab("Scene_Parts/rewards/ShareToUnlock", sharePrefab);
		new GameObject("waitfacebookpost");
		new GameObject("facebook").AddComponent<FacebookScript>();
		new GameObject("retry", typeof(RectTransform)).AddComponent<lock_button_activation>();
		// One frame lets lock_button_activation start and place the lock button.
		Host.Frame();
		lock_button shown = UnityEngine.Object.FindObjectOfType<lock_button>();
		Assert.NotNull(shown);

		// Pressing the lock opens the share popup, which the lines below find.
		shown.LockButtonPressed();
		over.GetComponent<checkinternet>().connected = false;
		UnityEngine.Object.FindObjectOfType<ShareToUnlock>().PressedShare();
		// Single requires exactly one dialog: offline, pressing share only alerts about the
		// internet and posts nothing.
		Assert.Contains("internet", PluginHost.Dialogs.Single(), StringComparison.OrdinalIgnoreCase);
		over.GetComponent<checkinternet>().connected = true;
		// The stat count is taken before the share, so the check at the end shows the share itself
		// logged a stat.
		int stats = Stats();
		UnityEngine.Object.FindObjectOfType<ShareToUnlock>().PressedShare();
		// A successful share removes the lock button; the retry value then becomes 99 and retries
		// are allowed again.
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<lock_button>() == null, 10));
		Assert.Single(PluginHost.FacebookPosts);
		Assert.Equal(99, trip_portal.GameSaveRetry);
		Assert.True(trip_portal.RetryAllowedTest());
		Assert.Null(UnityEngine.Object.FindObjectOfType<ShareToUnlock>());
		Assert.True(Stats() > stats);
	}

	// The stars chosen in the panel go to GameRating with the message, and the thank-you alert shows.
	[Fact]
	public void RatingSendsTheStarsChosen()
	{
		Install();
		// The rating request is expected to carry the game's image URL, so it is set to the local
		// server's GameImage address.
		bufferme.SetString("current_imageurl", "http://localhost:2573/api/GameImage?id=" + Game1);
		GameObject panel = new GameObject("PanelStars");
		PanelStars stars = panel.AddComponent<PanelStars>();
		// The panel's five star slots are filled in order, star0 to star4, and StarActive is the
		// sprite that marks a star as chosen.
		for (int i = 0; i < 5; i++)
			stars.stars[i] = Add<Image>(panel, "star" + i);
		stars.StarActive = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		new GameObject("bgpicture").AddComponent<MeshRenderer>();
		new GameObject("scripts").AddComponent<game_rating>();
		game_button_sendstars send = new GameObject("sendstars").AddComponent<game_button_sendstars>();
		Host.Frame();
		// StarClicked(4) chooses four stars, the score the server must receive.
		stars.StarClicked(4);
		Host.Frame();
		send.ButtonPressed();
		// The alert comes after the request completes, so the test waits for it before it reads
		// the store.
		Assert.True(Host.RunUntil(() => PluginHost.Dialogs.Count > 0, 10));
		Assert.Contains("rating", PluginHost.Dialogs[0], StringComparison.OrdinalIgnoreCase);
		LocalServer.Store store = LocalServer.ServerStandIn.Store;
		lock (store.Sync)
			Assert.Contains(store.Data.Ratings, r => r.GameId == Game1 && r.Score == 4 && r.Message == "Message test");
	}

	// The end-of-game leaderboard comes from the server (kept encrypted) and shows four leaders and the
	// player's own rank; "2X" shares, doubles the score once and asks again; quit goes to the rating.
	[Fact]
	public void EndOfGameLeaderboardAndDoublePoints()
	{
		// The user ids are fresh GUIDs, so these records can't collide with data from other tests
		// in the shared store.
		string me = Guid.NewGuid().ToString();
		var others = Enumerable.Range(1, 6).Select(i => new LocalServer.UserRecord { Id = Guid.NewGuid().ToString(), FirstName = "Player", LastName = i.ToString() }).ToList();
		LocalServer.Store store = LocalServer.ServerStandIn.Store;
		lock (store.Sync)
		{
			store.Data.Users.AddRange(others);
			store.Data.Users.Add(new LocalServer.UserRecord { Id = me, FirstName = "Me", LastName = "Myself" });
			store.Data.Tokens["extras-token"] = me;
			for (int i = 0; i < 6; i++)
				store.Data.Scores.Add(new LocalServer.ScoreRecord { UserId = others[i].Id, GameId = Game1, Score = new[] { 700, 600, 500, 400, 250, 100 }[i], Final = true });
			store.Data.Scores.Add(new LocalServer.ScoreRecord { UserId = me, GameId = Game1, Score = 150, Final = true });
		}
		// The finally block removes every record added here, even when an assertion fails, so
		// later tests see the store as it was.
		try
		{
			Install();
			bufferme.SetString("current_userid", me);
			bufferme.SetString("login_token", "extras-token");
			bufferme.SetInt("score_" + Game1, 150);
			// The leaderboard is expected to act only when the last loaded level is
			// eog_leaderboard.
			overallinterface.lastloadedlevelname = "eog_leaderboard";
			new GameObject("CanvasLeaderboard");
			new GameObject("SuggestionPage");
			new GameObject("waitfacebookpost");
			new GameObject("facebook").AddComponent<FacebookScript>();
			GameObject root = new GameObject("eog");
			// The leaderboard looks up its parts by path under its own object: a share popup, an
			// avatar, a 2X button and five lines, each with ranking, name and score texts and an
			// avatar.
			foreach (string part in new[] { "leadersharepopupsemi", "leaderavatarphoto" })
				Add<Image>(root, part);
			Add<Text>(root, "leadersharepopup/leadersharepopupwintext");
			Add<Text>(root, "leadersharepopup/leadersharepopupwintextshadow");
			Child(root, "leader2x");
			for (int i = 0; i < 5; i++)
			{
				foreach (string t in new[] { "ranking", "name", "score" })
					Add<Text>(root, "leaderboardline" + i + "/leaderboardline_" + t + "_text");
				Add<Image>(root, "leaderboardline" + i + "/leaderavatarphoto");
			}
			eog_lead lead = root.AddComponent<eog_lead>();
			// Reads one line back as ranking|name|score, so a single string check covers all three
			// texts.
			Func<int, string> line = i => string.Join("|", new[] { "ranking", "name", "score" }.Select(t => root.transform.Find("leaderboardline" + i + "/leaderboardline_" + t + "_text").GetComponent<Text>().text));
			string file = Path.Combine(Application.persistentDataPath, Game1, "leaderboard.txt");

			ServerConnector.DirectRequestLeaderboardFromServer();
			// The wait covers both the saved file and the fifth line becoming active, which
			// happens only after the data have been shown.
			Assert.True(Host.RunUntil(() => File.Exists(file) && root.transform.Find("leaderboardline4").gameObject.activeSelf, 10));
			// A tag that would appear in the plain server reply must not be found in the file,
			// since the file is kept encrypted.
			Assert.DoesNotContain("BrandTopLeaderBoard", File.ReadAllText(file));
			Assert.Equal("1|Player 1|700", line(0));
			Assert.Equal("4|Player 4|400", line(3));
			// The fifth line shows the player's own rank, 6, rather than the fifth leader.
			Assert.Equal("6|Me Myself|150", line(4));

			Assert.True(trip_portal.Allowed2X());
			lead.Points2X();
			lead.PressedShare();
			// Doubling 150 gives 300, which is above 250, so after the refreshed board arrives the
			// player's line moves up to rank 5.
			Assert.True(Host.RunUntil(() => bufferme.GetInt("score_" + Game1) == 300, 10));
			Assert.True(Host.RunUntil(() => line(4) == "5|Me Myself|300", 30), line(4));
			Assert.Single(PluginHost.FacebookPosts);
			// After one use, 2X is no longer allowed and its button is removed.
			Assert.False(trip_portal.Allowed2X());
			Assert.Null(root.transform.Find("leader2x"));
			// Another second of simulated time must not double the score again.
			Host.RunFor(1);
			Assert.Equal(300, bufferme.GetInt("score_" + Game1));

			// Quitting the leaderboard is expected to lead to the rating scene.
			lead.QuitScene();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_rating", 10));
		}
		finally
		{
			lock (store.Sync)
			{
				store.Data.Scores.RemoveAll(r => r.UserId == me || others.Any(o => o.Id == r.UserId));
				store.Data.Stats.RemoveAll(r => r.UserId == me);
				store.Data.Users.RemoveAll(u => u.Id == me || others.Contains(u));
				store.Data.Tokens.Remove("extras-token");
			}
		}
	}

	// The profile page asks for the user's leaderboards and rewards, counts the rewards earned, and its
	// buttons open the leaderboard and rewards screens once the data are there.
	[Fact]
	public void ProfileAsksForLeaderboardsAndRewards()
	{
		string me = Guid.NewGuid().ToString();
		LocalServer.Store store = LocalServer.ServerStandIn.Store;
		lock (store.Sync)
		{
			store.Data.Users.Add(new LocalServer.UserRecord { Id = me, FirstName = "Me", LastName = "Myself" });
			store.Data.Tokens["extras-token2"] = me;
			store.Data.Scores.Add(new LocalServer.ScoreRecord { UserId = me, GameId = Game1, Score = 250, Final = true });
			// With one finish stored for this game, the profile is expected to count one reward
			// earned.
			store.Data.Finishes.Add(new LocalServer.FinishRecord { UserId = me, GameId = Game1, Time = DateTime.UtcNow });
		}
		try
		{
			// The cached JSON is cleared, so the non-null checks below can only be met by a fresh
			// request.
			leaderboard_mainscript.leaderjson = null;
			rewards_mainscript.rewardsjson = null;
			Install();
			bufferme.SetString("current_userid", me);
			bufferme.SetString("login_token", "extras-token2");
			StaticHelper.CurrentUserDetails = new UserDetails { Id = new Guid(me), FirstName = "Me", LastName = "Myself" };
			GameObject canvas = new GameObject("Canvas");
			Child(canvas, "BannerRewards");
			GameObject page = new GameObject("profile");
			// The page stays inactive while its fields are set; Unity runs a component's Awake and
			// OnEnable only once its object is active, so the profile starts with every field in
			// place.
			page.SetActive(false);
			ProfileMainPage profile = page.AddComponent<ProfileMainPage>();
			profile.Name = Add<Text>(page, "name");
			profile.Points = Add<Text>(page, "points");
			profile.trips = Add<Text>(page, "trips");
			profile.Rewards = Add<Text>(page, "rewards");
			profile.userImage = Add<Image>(page, "userimage");
			profile.NoInternetPanel = Child(page, "nointernet");
			leaderboard_button buttons = page.AddComponent<leaderboard_button>();
			// Activating the page starts both requests.
			page.SetActive(true);
			Assert.True(Host.RunUntil(() => profile.Rewards.text == "1", 10), profile.Rewards.text);
			Assert.True(Host.RunUntil(() => leaderboard_mainscript.leaderjson != null, 10));
			Assert.Contains("\"Score\":250", leaderboard_mainscript.leaderjson);
			Assert.Contains("Free drink", rewards_mainscript.rewardsjson);
			buttons.GotoLeaderboard();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "LeaderBoardList", 10));
			// The rewards button is called on a new object, since the page belongs to the scene
			// that was just left.
			new GameObject("b").AddComponent<leaderboard_button>().GotoRewardboard();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "profilerewards", 10));
		}
		finally
		{
			lock (store.Sync)
			{
				store.Data.Scores.RemoveAll(r => r.UserId == me);
				store.Data.Finishes.RemoveAll(r => r.UserId == me);
				store.Data.Users.RemoveAll(u => u.Id == me);
				store.Data.Tokens.Remove("extras-token2");
			}
		}
	}

	// The in-game overlay's score and timer places.
	static GameBoardOverlay Overlay()
	{
		GameObject root = new GameObject("GameBoardOverlay");
		Add<Text>(root, "ScorePlace/Text");
		Add<Text>(root, "TimerPlace/Text");
		foreach (string part in new[] { "TimerPanel", "TimerBorderMove1", "TimerBorder1", "TimerBorderMove2", "TimerBorder2", "TimerClock", "TimerPanelBorder" })
			Add<Image>(root, "TimerPlace/" + part);
		return root.AddComponent<GameBoardOverlay>();
	}

	// Win, location and treasure points go to score_<game>, a challenge timer adds a bonus by the time
	// left, the time-out halves; the overlay counts up to the score, and hides it when the game keeps none.
	[Fact]
	public void ScoreRulesAndOverlay()
	{
		Install();
		string key = "score_" + Game1;
		// Challenge 6 is the one whose timer is used below.
		bufferme.SetInt("current_challengenr", 6);
		ScoresHelper.AddScore(100);
		Assert.Equal(100, bufferme.GetInt(key));
		ScoresHelper.OnLocationScore(1);
		ScoresHelper.OnLocationScore(2);
		// Each location call adds a stored amount: OnLocationScore(1) is expected to add
		// Score_OnLocation and OnLocationScore(2) to add Score_Treasure, on top of the 100 won.
		int located = 100 + overallinterface.Score_OnLocation + overallinterface.Score_Treasure;
		Assert.Equal(located, bufferme.GetInt(key));

		// Challenge 6's stored timer entry is cleared, so the timer set up below starts fresh.
		bufferme.DeleteKey("6TiGDO_" + Game1);
		timer_timer.InitGlobalTimer("120", "6");
		timer_timer.StartGlobaleTimer("6");
		// The remaining time stored for challenge 6 is set to 30, and scoring 100 in this state is
		// expected to add 125.
		bufferme.SetInt("6TiGRM_" + Game1, 30);
		ScoresHelper.AddScore(100);
		Assert.Equal(located + 125, bufferme.GetInt(key));
		// Scoring with the challenge timer running also stops that timer and clears its start.
		Assert.False(timer_timer.ChallengeTimerIsOn);
		Assert.False(timer_timer.TimerHasStarted("6"));

		// With the divide flag set, scores are halved: AddScore(100) adds 50 and
		// AddSimpleScore(30) adds 15, giving the total below.
		bufferme.SetInt("Scoredivide_" + Game1, 1);
		ScoresHelper.AddScore(100);
		ScoresHelper.AddSimpleScore(30);
		int total = located + 125 + 50 + 15;
		Assert.Equal(total, bufferme.GetInt(key));

		GameBoardOverlay overlay = Overlay();
		Text shown = overlay.transform.Find("ScorePlace/Text").GetComponent<Text>();
		// The overlay counts up to the score and writes it with five digits, for example 365 as
		// 00365.
		Assert.True(Host.RunUntil(() => shown.text == total.ToString("D5"), 20), shown.text);
		// Once the count ends, the overlay stores the score it reached as the old score.
		Assert.Equal(total, bufferme.GetInt("oldscore_" + Game1));
		// No timer is running, so the timer place is hidden.
		Assert.False(overlay.transform.Find("TimerPlace").gameObject.activeSelf);

		// An empty ScoreSystem means the game keeps no score, and a new overlay hides its score
		// place.
		overallinterface.ScoreSystem = string.Empty;
		Assert.False(Overlay().transform.Find("ScorePlace").gameObject.activeSelf);
	}

	// The game's TimeLimit counts down on the timer display; at zero timer_over opens, and with
	// TimerType ContinueHalfPoints its button halves future scores and goes back to the map.
	[Fact]
	public void GameTimeLimitRunsOutToTimerOver()
	{
		// This sample game has timer type 1 and a game-wide TimeLimit.
		const string codeGame = "55555555-5555-5555-5555-555555555555";
		Install(codeGame);
		overallinterface over = overallinterface.GetOver().GetComponent<overallinterface>();
		Assert.Equal(1, overallinterface.TimerType);
		// A null node makes the TimeLimit come from the game's root node and not from a challenge.
		timer_timer.InitGlobalTimer(overallinterface.GetMyValueFromRootNode("TimeLimit", null));
		timer_timer.StartGlobaleTimer();
		overallinterface.IamInAGame = true;
		// The timer display sits under the boot object's TimerCanvas, so it lives on across scene
		// changes.
		Child(over.transform.Find("TimerCanvas").gameObject, "othertimer").AddComponent<timer_display>();
		over.OpenNextScene("game_challengemap");
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_challengemap", 10));
		// The display may read 29 or 30, depending on whether a second boundary has passed since
		// the start.
		Assert.Contains(timer_display.displaystring, new[] { "29", "30" });

		// Started 1801 s ago: the time is up.
		bufferme.SetInt("TiGS_" + codeGame, bufferme.GetInt("TiGS_" + codeGame) - 1801);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "timer_over", 10));
		// Running out sets the time-out key and stops the game timer.
		Assert.True(bufferme.HasKey("TiGTO_" + codeGame));
		Assert.False(timer_timer.TimerHasStarted());

		new GameObject("back").AddComponent<button_backto_fromtimergameover>().ButtonPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_challengemap", 10));
		// After the time-out the score is zeroed, so that the next AddScore shows the halving on
		// its own: 100 counts 50.
		bufferme.SetInt("score_" + codeGame, 0);
		ScoresHelper.AddScore(100);
		Assert.Equal(50, bufferme.GetInt("score_" + codeGame));
	}

	// A challenge's own countdown (forced on from the start screen) fills the timer bar; at zero the
	// answer 9999 is saved, the time-up panel shows, and its OK dispatches on to the result.
	[Fact]
	public void ChallengeCountdownRunsOut()
	{
		Install();
		overallinterface over = overallinterface.GetOver().GetComponent<overallinterface>();
		overallinterface.IamInAGame = true;
		ChallengeNode(6);
		GameObject panel = new GameObject("ChallengeTimeUp");
		panel.AddComponent<ChallengeTimeUp>();
		Host.RegisterPrefab("Scene_Parts/rewards/ChallengeTimeUp", panel);
		Child(over.transform.Find("TimerCanvas").gameObject, "TimerBG").AddComponent<timer_display>();
		over.OpenNextScene("game_Do");
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_Do", 10));
		// The challenge's own TimeLimit is read from the current challenge node and kept in the
		// static the timer uses.
		overallinterface.challengetimerlimit = overallinterface.GetMyValueFromRootNode("TimeLimit", overallinterface.challenge);
		timer_timer.InitGlobalTimer(overallinterface.challengetimerlimit, "6");
		// This flag is the start-screen state under which TryForceStartTimer starts the challenge
		// timer straight away.
		bufferme.SetInt("timerscreendone_jumpto", 1);
		timer_timer.TryForceStartTimer();
		Assert.True(timer_timer.ChallengeTimerIsOn);
		Host.Frame();
		// Right after the start almost all of the time is left, so the bar is near full.
		Assert.InRange(timerbar.timerpercentage, 0.95f, 1f);
		Assert.Equal(2, timer_timer.ValidType());

		// The stored start for challenge 6 is moved 121 s back, which makes the countdown run out.
		bufferme.SetInt("6TiGS_" + Game1, bufferme.GetInt("6TiGS_" + Game1) - 121);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<ChallengeTimeUp>() != null, 5));
		// At time-up, challenge 6's answer is saved as 9999.
		Assert.EndsWith(":9999", Saved(6));
		Assert.False(timer_timer.ChallengeTimerIsOn);
		Assert.True(bufferme.HasKey("6TiGTO_" + Game1));
		UnityEngine.Object.FindObjectOfType<ChallengeTimeUp>().TimeUpPanelDone();
		// OK on the panel dispatches on, and the result is then recorded as not won.
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != "game_Do", 10));
		Assert.False(rewardScript.dataToDisplay.waswin);
	}

	// A photo the player took waits in UserPictures; posting it uploads it to UserPicture, hands the
	// returned id to FacebookScript for the post's link, and removes the file. A failed upload keeps
	// the file for the next upload.
	[Fact]
	public void PhotoIsUploadedAndItsIdPosted()
	{
		// The upload splits the file path on '_': a data folder as the device has, without one.
		string data = Path.Combine(Path.GetTempPath(), "extras" + Guid.NewGuid().ToString("N"));
		// The data folder is pointed at the temporary one for this test and put back by Host.Reset
		// at the end.
		Host.SetDataFolder(data);
		bufferme.SetInt("current_url", 2);
		trip_portal.AssureServer();
		GameObject over = Install();
		string user = Guid.NewGuid().ToString();
		string folder = Path.Combine(Application.persistentDataPath, "UserPictures");
		Directory.CreateDirectory(folder);
		// The photo file is named game, language, user and index, joined by '_', as the upload
		// expects.
		string photo = folder + "/" + Game1 + "_en_" + user + "_0.png";
		File.WriteAllBytes(photo, new Texture2D(4, 4).EncodeToPNG());
		// The upload picks up the last picture taken while the waiting flag is set.
		ServerConnector.lastTakenPicture = photo;
		ServerConnector.waitingForPictureUpload = true;
		new GameObject("waitfacebookpost");
		FacebookScript facebook = new GameObject("facebook").AddComponent<FacebookScript>();
		Host.Frame();
		// Removing localhost from the reachable hosts makes the upload fail.
		Host.LocalHosts.Remove("localhost"); // offline
		facebook.StartFacebookPost("Look at this");
		// The test waits until an upload has been tried and the sending helper is no longer busy
		// before it checks the file.
		Assert.True(Host.RunUntil(() => Host.NetRequests.Any(r => r.Url.Contains("UserPicture")) && !PictureSendingHelper.busy, 5));
		// The failed upload left the file in place for the next try.
		Assert.True(File.Exists(photo));
		Host.LocalHosts.Add("localhost");
		// uploadAll retries the waiting upload, this time online.
		over.GetComponent<ServerConnector>().uploadAll();
		Assert.True(Host.RunUntil(() => PluginHost.FacebookPosts.Count == 1, 15));
		Assert.False(File.Exists(photo));
		LocalServer.Store store = LocalServer.ServerStandIn.Store;
		lock (store.Sync)
		{
			LocalServer.PictureRecord picture = store.Data.Pictures.Single(p => p.UserId == user);
			Assert.Equal(Game1, picture.GameId);
			Assert.Equal("Look at this", picture.Description);
			// The picture id the server returned becomes the post's URL and appears in the posted
			// ImageView link.
			Assert.Equal(picture.Id, FacebookScript.FaceBookPostUrl);
			Assert.Contains("ImageView?pictureId=" + picture.Id, PluginHost.FacebookPosts[0]);
		}
		Host.Reset();
		Directory.Delete(data, true);
	}

	// Refusals: stats the server turns away stay stacked for a later try; a rating it refuses shows the
	// not-sent alert.
	[Fact]
	public void RefusedUploadsAreKeptOrReported()
	{
		GameObject over = Install();
		// A token the server doesn't know is expected to make it answer 401.
		bufferme.SetString("login_token", "not-a-token");
		playerstats.LogGameStartTime(Game1, "en", "u1");
		int stacked = Stats(), plays = Sent("PlayerStats/gameplay?").Count;
		over.GetComponent<ServerConnector>().uploadAll();
		Assert.True(Host.RunUntil(() => Sent("PlayerStats/gameplay?").Count == plays + 1, 10));
		// Two more seconds leave time for any removal, so the unchanged count shows the refused
		// stats stayed stacked.
		Host.RunFor(2);
		Assert.Equal(stacked, Stats());
		// The logged request ends with the status the server answered, here 401.
		Assert.EndsWith(" 401", Sent("PlayerStats/gameplay?").Last());

		bufferme.DeleteKey("login_token");
		// Without a token and with a game code the server doesn't have, the rating is refused and
		// the not-sent alert shows.
		bufferme.SetString("current_gamecode", "99999999-0000-0000-0000-000000000000");
		new GameObject("sendstars").AddComponent<game_button_sendstars>().ButtonPressed();
		Assert.True(Host.RunUntil(() => PluginHost.Dialogs.Count > 0, 10));
		Assert.Contains("not", PluginHost.Dialogs[0], StringComparison.OrdinalIgnoreCase);
	}

	// After a won challenge the reward popup counts the score, shows the prize, encodes the coupon value
	// as a QR code under a scratch pad (kept for a scratch coupon), and redeeming stores the redeemed mark.
	[Fact]
	public void ChallengeRewardPopupShowsQrAndRedeems()
	{
		Install();
		string def = Path.Combine(Application.persistentDataPath, Game1, "GameDefinition.xml");
		// The sample prize is turned into a scratch reward, so a scratch pad over the QR code is
		// kept.
		File.WriteAllText(def, File.ReadAllText(def).Replace("SAMPLE-PRIZE-01\" ScratchReward=\"false\"", "SAMPLE-PRIZE-01\" ScratchReward=\"true\""));
		GameSupport.Load(Game1);
		ChallengeNode(0);
		string brand = Path.Combine(Application.persistentDataPath, "brandfiles");
		Directory.CreateDirectory(brand);
		// The scratch images are read from brandfiles, so both are written before the popup
		// starts.
		File.WriteAllBytes(Path.Combine(brand, "scratch.png"), new Texture2D(256, 256).EncodeToPNG());
		File.WriteAllBytes(Path.Combine(brand, "scratchpattern.png"), new Texture2D(24, 24).EncodeToPNG());
		rewardScript.dataToDisplay = new rewardScriptData(true);
		rewardspopup.eogreward = false;
		bufferme.SetInt("score_" + Game1, 100);
		GameObject popup = new GameObject("ScoreCounterWithRewards");
		Add<Text>(popup, "scorepanel/scorecounter_text");
		popup.transform.Find("scorepanel/scorecounter_text").gameObject.AddComponent<countscore>();
		// The popup finds its parts by path: a score counter with stars, continue buttons, the
		// claim and redeem panels, the prize and percentage texts and the invalid marks.
		foreach (string part in new[] { "scorepanel/star1", "scorepanel/star2", "scorepanel/star3", "scorepanel/continuebutton", "continueretrybutton",
			"rewardoverpanel/claim", "rewardoverpanel/claimgrey", "redeemoverpanel/redeemnow", "redeemoverpanel/redeemnowgrey", "rewardpanel/percentage", "rewardpanel/redeem_imagebig/redeem_Invalid" })
			Child(popup, part);
		foreach (string part in new[] { "MysemiTrans", "rewardpanel/reward_image", "rewardpanel/redeem_image", "rewardpanel/redeem_imagebig" })
			Add<Image>(popup, part);
		foreach (string part in new[] { "rewardpanel/prize_text", "rewardpanel/percentage/percentage_text", "rewardoverpanel/claim/claim_text", "rewardoverpanel/claimgrey/claim_textgrey", "rewardpanel/redeempanel_text", "rewardpanel/Redeem_button/Text" })
			Add<Text>(popup, part);
		Child(popup, "rewardpanel/redeem_image/redeem_Invalid");
		rewardspopup rewards = popup.AddComponent<rewardspopup>();
		// A Blinkthis on the continue button marks the end of the count, after which the counter
		// reads the full 100.
		Assert.True(Host.RunUntil(() => popup.transform.Find("scorepanel/continuebutton").GetComponent<Blinkthis>() != null, 10));
		Assert.Equal("100", popup.transform.Find("scorepanel/scorecounter_text").GetComponent<Text>().text);

		// Continuing from the score shows the claim panel, and the prize text shows the prize
		// code.
		rewards.Continue_ScoreButton();
		Assert.True(popup.transform.Find("rewardoverpanel/claim").gameObject.activeSelf);
		Assert.Equal("SAMPLE-PRIZE-01", popup.transform.Find("rewardpanel/percentage/percentage_text").GetComponent<Text>().text);
		rewards.Redeem_Button();
		Image code = popup.transform.Find("rewardpanel/redeem_image").GetComponent<Image>();
		Assert.NotNull(code.sprite);
		// The code sprite is expected to be 1200 pixels wide.
		Assert.Equal(1200, code.sprite.texture.width);
		Assert.StartsWith("\nValid until\n", popup.transform.Find("rewardpanel/redeempanel_text").GetComponent<Text>().text);
		GameObject pad = Child(popup, "rewardpanel/redeem_image/scratch");
		pad.AddComponent<RawImage>();
		pad.AddComponent<scratchpad>();
		// One frame lets the scratch pad start; being a scratch coupon, it must still be in place
		// afterwards.
		Host.Frame();
		Assert.NotNull(popup.transform.Find("rewardpanel/redeem_image/scratch"));

		rewards.RedeemNow_Button();
		// Redeeming stores the redeemed key and shows the invalid mark on the code.
		Assert.True(Host.RunUntil(() => bufferme.HasKey("C_0" + Game1 + "_redeemed"), 5));
		Assert.True(popup.transform.Find("rewardpanel/redeem_image/redeem_Invalid").gameObject.activeSelf);
		rewards.RedeemNext_Button();
		Assert.True(countscore.done);
	}

	// Back from "time over" of the default game timer (TimerType 0) lands on the game's intro.
	[Fact]
	public void BackFromTimeOverOfTheGameTimerLandsOnTheIntro()
	{
		// The picture game uses timer type 0, the default game timer.
		overallinterface over = GameSupport.Play(GameSupport.PictureGame);
		over.gameObject.AddComponent<ServerConnector>();
		Assert.Equal(0, overallinterface.TimerType);
		// Loading startscreen, game_intro, the map and then timer_over, one frame each, builds the
		// scene path the back button is tested against.
		overallinterface.LoadLevel("startscreen");
		Host.Frame();
		over.OpenNextScene("game_intro");
		Host.Frame();
		over.OpenNextScene("game_challengemap");
		Host.Frame();
		overallinterface.LoadLevel("timer_over"); // as timer_display does when the time is up
		Host.Frame();

		new GameObject("back").AddComponent<button_backto_fromtimergameover>().ButtonPressed();
		Host.RunFor(1);
		// Going back from timer over skips the map and returns to the game's intro.
		Assert.Equal("game_intro", SceneManager.GetActiveScene().name);
	}
}
