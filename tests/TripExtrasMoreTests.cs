using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ChallengeSupport;

// The rest: profile leaderboard and rewards screens, the storyboard video, the AR page and the camera swap.
public class TripExtrasMoreTests : AppTest
{
	static readonly LocalServer.Store store = LocalServer.ServerStandIn.Store;
	/// <summary>
	/// Fresh ids for each test instance keep these rows apart from other tests' users and let
	/// Dispose remove exactly them.
	/// </summary>
	readonly string me = Guid.NewGuid().ToString(), top = Guid.NewGuid().ToString(), low = Guid.NewGuid().ToString();

	/// <summary>
	/// Removes this test's scores, finishes and users, and sets the video duration back to 10000 ms
	/// after the guide video test lowered it to 3000.
	/// </summary>
	public override void Dispose()
	{
		lock (store.Sync)
		{
			string[] ids = { me, top, low };
			store.Data.Scores.RemoveAll(r => ids.Contains(r.UserId));
			store.Data.Finishes.RemoveAll(r => ids.Contains(r.UserId));
			store.Data.Users.RemoveAll(u => ids.Contains(u.Id));
		}
		PluginHost.VideoDurationMs = 10000;
		base.Dispose();
	}

	// The sample game installed and the player logged in as "Me Myself".
	void Player()
	{
		bufferme.SetString("current_languagecode", "en");
		GameSupport.Play(Game1).gameObject.AddComponent<ServerConnector>();
		bufferme.SetString("current_userid", me);
		StaticHelper.CurrentUserDetails = new UserDetails { Id = new Guid(me), FirstName = "Me", LastName = "Myself" };
		// The static JSON fields are cleared so the RunUntil waits that follow see fresh data, not
		// data left by an earlier test.
		leaderboard_mainscript.leaderjson = null;
		rewards_mainscript.rewardsjson = null;
	}

	// The player has finished the sample game and the profile's rewards have arrived from the server.
	void RewardsArrived()
	{
		Player();
		lock (store.Sync)
			store.Data.Finishes.Add(new LocalServer.FinishRecord { UserId = me, GameId = Game1, Time = DateTime.UtcNow });
		overallinterface.RequestProfileBoards();
		Assert.True(Host.RunUntil(() => rewards_mainscript.rewardsjson != null, 10));
	}

	void Scores(params (string user, string first, string game, long score)[] rows)
	{
		lock (store.Sync)
			foreach (var row in rows)
			{
				// The user record is added only once, even when that user has several score rows,
				// as "me" does below.
				if (store.Data.Users.All(u => u.Id != row.user))
					store.Data.Users.Add(new LocalServer.UserRecord { Id = row.user, FirstName = row.first, LastName = "Myself" });
				store.Data.Scores.Add(new LocalServer.ScoreRecord { UserId = row.user, GameId = row.game, Score = row.score, Final = true });
			}
	}

	// A leaderboard line: name, rank, score and avatar.
	static GameObject Line(GameObject parent, string path)
	{
		// Each line gets an Image, used for its colour, plus name, ranking and score texts and an
		// Avatar image.
		GameObject line = Child(parent, path);
		line.AddComponent<Image>();
		foreach (string part in new[] { "name", "ranking", "score" })
			Add<Text>(line, part);
		Add<Image>(line, "Avatar");
		return line;
	}

	/// <summary>
	/// Builds, when LeaderBoardList loads, the objects the leaderboard script looks up by name: a
	/// world board and a game board, each with three podium lines and a CloneMe row. It also adds
	/// the game list with its CloneGame row and the two bars. The script itself is added last.
	/// </summary>
	static void BuildLeaderboardScene()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		foreach (string board in new[] { "leaderboardroot", "leaderboardgamescore" })
		{
			GameObject root = Child(null, board);
			foreach (string pos in new[] { "FirstPos", "SecondPos", "ThirdPos" })
				Line(root, pos);
			Line(root, "ScrollPanel/CloneMe");
		}
		Add<Text>(GameObject.Find("leaderboardgamescore"), "fillgamename");
		GameObject list = Child(null, "gamelistroot");
		Child(list, "sadgamelist");
		GameObject game = Child(list, "Container/CloneGame");
		game.AddComponent<Image>();
		Add<Text>(game, "name");
		Child(game, "ArrowIcon");
		Child(game, "CupIcon");
		Child(null, "Facebook");
		foreach (string bar in new[] { "SecondBar", "SecondBarRight" })
		{
			Add<Image>(Child(null, bar), "Icon");
			Child(GameObject.Find(bar), "whitebar");
		}
		new GameObject("Main").AddComponent<leaderboard_mainscript>();
	}

	static string Shown(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	// The world list ranks the players' totals with the player's line marked; picking a game in the game
	// list shows that game's board; the share card is drawn with the player's rank and score and opens the post.
	[Fact]
	public void WorldAndGameLeaderboardsAndShareCard()
	{
		Player();
		// Totals work out as me 250+100=350, top 400 and low 50, so "me" ranks second in the world
		// list. In Game1 alone the order is top 400, me 250 and low 50.
		Scores((me, "Me", Game1, 250), (me, "Me", GameSupport.GpsGame, 100), (top, "Top", Game1, 400), (low, "Low", Game1, 50));
		overallinterface.RequestProfileBoards();
		Assert.True(Host.RunUntil(() => leaderboard_mainscript.leaderjson != null, 10));
		// The scene builder is set only after the leaderboard data has arrived, so it applies to
		// the scene load started by GotoLeaderboard.
		Host.SceneBuilder = name => { if (name == "LeaderBoardList") BuildLeaderboardScene(); };
		new GameObject("profile").AddComponent<leaderboard_button>().GotoLeaderboard();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<leaderboard_mainscript>() != null, 10));
		leaderboard_mainscript board = UnityEngine.Object.FindObjectOfType<leaderboard_mainscript>();

		Assert.Equal("Top Myself", Shown("leaderboardroot/FirstPos/name"));
		Assert.Equal("350", Shown("leaderboardroot/SecondPos/score"));
		// The player's own line, second here, is marked with the brand green.
		Assert.Equal(BrandData.greencolor, GameObject.Find("leaderboardroot/SecondPos").GetComponent<Image>().color);
		Assert.Equal(3, GameObject.Find("leaderboardroot/ScrollPanel").transform.childCount);
		// The rank and score stored for the share card are the player's world values: second with
		// 350.
		Assert.Equal(("2", "350"), (leaderboard_mainscript.myrank, leaderboard_mainscript.myscore));

		board.SetGameList();
		GameObject games = GameObject.Find("gamelistroot/Container");
		// Picks the one game row whose name text is active and reads "Sample Trip".
		GameObject game1 = Enumerable.Range(0, games.transform.childCount).Select(i => games.transform.GetChild(i).gameObject)
			.Single(g => g.transform.Find("name").gameObject.activeSelf && g.transform.Find("name").GetComponent<Text>().text == "Sample Trip");
		// the blank row after the games selects nothing, without an error
		GameObject spacer = Enumerable.Range(0, games.transform.childCount).Select(i => games.transform.GetChild(i).gameObject).Single(g => !g.transform.Find("name").gameObject.activeSelf);
		// The clones carry no Button, so one is added here to route the click to SelectGame.
		spacer.AddComponent<Button>().onClick.AddListener(board.SelectGame);
		Assert.True(Host.Click(spacer));
		game1.AddComponent<Button>().onClick.AddListener(board.SelectGame);
		Assert.True(Host.Click(game1));
		Assert.True(GameObject.Find("leaderboardgamescore").activeSelf);
		// After a game is picked, the world board is gone and the game board shows that game's
		// podium: "me" second with 250 and Low third.
		Assert.Null(GameObject.Find("leaderboardroot"));
		Assert.Equal("Sample Trip", Shown("leaderboardgamescore/fillgamename"));
		Assert.Equal("250", Shown("leaderboardgamescore/SecondPos/score"));
		Assert.Equal("Low Myself", Shown("leaderboardgamescore/ThirdPos/name"));
		Assert.Equal("Sample Trip", leaderboard_mainscript.mygamename);

		GameObject card = new GameObject("rendercamera");
		// The render camera stays inactive; PostToFaceBook only needs its TextMesh parts and
		// background filled.
		card.SetActive(false);
		card.AddComponent<Camera>();
		foreach (string part in new[] { "myscore", "mygamename", "myplace" })
			Add<TextMesh>(card, part);
		Add<MeshRenderer>(card, "background");
		leaderboard_button share = new GameObject("share").AddComponent<leaderboard_button>();
		share.rendercamera = card;
		share.PostToFaceBook();
		// The card shows the score from the picked game's board, 250, rather than the world total
		// of 350, and the world rank of 2.
		Assert.Equal("250 points", card.transform.Find("myscore").GetComponent<TextMesh>().text);
		Assert.Equal("2", card.transform.Find("myplace").GetComponent<TextMesh>().text);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "facebookleader", 10));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "facebookimage.jpg")));
		// The flag set here is read back as 1 once the post scene has opened.
		Assert.Equal(1, bufferme.GetInt("JumpBackToLeaderBoard"));
	}

	/// <summary>
	/// Builds, when profilerewards loads, the canvas the rewards script expects. It has waiting,
	/// empty-list and top bar objects, the redeem and rewards tabs, and a list for each tab with a
	/// CloneMe row. Each row has a clickable image, name, date, address and bonus parts.
	/// </summary>
	static void BuildRewardsScene()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject canvas = Child(null, "Canvas");
		foreach (string part in new[] { "waiting", "sadgamelist", "TopBar/barimage" })
			Child(canvas, part);
		Add<Text>(canvas, "rewardresume/fillgamename");
		foreach (string tab in new[] { "redeembutton", "rewardsbutton" })
		{
			Add<Image>(canvas, tab + "/Icon");
			Add<Image>(canvas, tab + "/bar");
			Add<Text>(canvas, tab + "/text");
		}
		foreach (string list in new[] { "rewardresume", "redeemresume" })
		{
			Child(canvas, list + "/ScrollPanel");
			GameObject clone = Child(canvas, list + "/CloneMe");
			Add<Image>(clone, "image").gameObject.AddComponent<Button>();
			foreach (string part in new[] { "name", "redeemdate", "redeemaddress1", "redeemaddress2" })
				Add<Text>(clone, part);
			Add<Image>(clone, "bonusimage");
			Child(clone, "present");
			Child(clone, "bottompart");
		}
		new GameObject("Main").AddComponent<rewards_mainscript>();
	}

	/// <summary>
	/// Builds the single reward view: its address texts, the round badge, the image and the redeem
	/// and finished panels.
	/// </summary>
	static void BuildRewardDisplayScene()
	{
		GameObject canvas = Child(null, "Canvas");
		foreach (string part in new[] { "RedeemFinished", "redeembutton", "RedeemScreen" })
			Child(canvas, part);
		Add<Text>(canvas, "address");
		Add<Text>(canvas, "addressfooter");
		Add<Text>(canvas, "Circle/Text").transform.parent.gameObject.AddComponent<Image>();
		Add<Image>(null, "ShowImage");
		new GameObject("Main").AddComponent<reward_display>();
	}

	// The rewards screen lists the rewards earned by game (a coupon with its place and expiry date);
	// picking one shows it, redeeming stores the redeemed date and goes back to the list, where it shows as used.
	[Fact]
	public void RewardsByGameRedeemNow()
	{
		Player();
		lock (store.Sync)
		{
			// The user is added with the finish, so the server has a name to return with the
			// rewards.
			store.Data.Users.Add(new LocalServer.UserRecord { Id = me, FirstName = "Me", LastName = "Myself" });
			store.Data.Finishes.Add(new LocalServer.FinishRecord { UserId = me, GameId = Game1, Time = DateTime.UtcNow });
		}
		overallinterface.RequestProfileBoards();
		Assert.True(Host.RunUntil(() => rewards_mainscript.rewardsjson != null, 10));
		Host.SceneBuilder = name =>
		{
			if (name == "profilerewards") BuildRewardsScene();
			if (name == "reward_display") BuildRewardDisplayScene();
		};
		// "GameList" is put on the scene stack before the rewards screen opens.
		overallinterface.GetOver().GetComponent<overallinterface>().AddSceneToStack("GameList");
		new GameObject("profile").AddComponent<leaderboard_button>().GotoRewardboard();
		Assert.True(Host.RunUntil(() => GameObject.Find("Canvas/redeemresume/ScrollPanel/reward_0_eog") != null, 10));
		GameObject coupon = GameObject.Find("Canvas/redeemresume/ScrollPanel/reward_0_eog");
		Assert.Equal("Sample Cafe", coupon.transform.Find("redeemaddress1").GetComponent<Text>().text);
		Assert.Equal("Main Square 1, 1000 Sample City, BE", coupon.transform.Find("redeemaddress2").GetComponent<Text>().text);
		Assert.Equal("Expires: 31/12/2099", coupon.transform.Find("redeemdate").GetComponent<Text>().text);
		Assert.NotNull(coupon.transform.Find("image").GetComponent<Image>().sprite);
		// Before redeeming, the coupon's present marker is hidden.
		Assert.False(coupon.transform.Find("present").gameObject.activeSelf);

		GameObject pick = coupon.transform.Find("image").gameObject;
		pick.GetComponent<Button>().onClick.AddListener(UnityEngine.Object.FindObjectOfType<rewards_mainscript>().SelectAReward);
		Host.Click(pick);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<reward_display>() != null, 10));
		// The address is split at its commas, one part per line, and the space after each comma
		// stays: "Main Square 1, 1000 Sample City, BE" becomes "Main Square 1\n 1000 Sample City\n
		// BE\n".
		Assert.Equal("Sample Cafe\nMain Square 1\n 1000 Sample City\n BE\n", Shown("Canvas/address"));
		Assert.Equal("Expires: 31/12/2099", Shown("Canvas/addressfooter"));
		Assert.NotNull(GameObject.Find("ShowImage").GetComponent<Image>().sprite);
		Assert.NotNull(GameObject.Find("Canvas/RedeemScreen"));

		UnityEngine.Object.FindObjectOfType<reward_display>().RedeemNow();
		// Redeeming stores today's short date under the game id plus "_redeemed".
		Assert.Equal(DateTime.Now.ToShortDateString(), bufferme.GetString(Game1 + "_redeemed"));
		Assert.NotNull(GameObject.Find("Canvas/RedeemFinished"));
		// The wait ends once the list scene is back and its waiting object is gone. Only then are
		// the rebuilt rows checked.
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "profilerewards" && GameObject.Find("Canvas/waiting") == null, 10));
		coupon = GameObject.Find("Canvas/redeemresume/ScrollPanel/reward_0_eog");
		// A redeemed coupon shows its present marker and hides its bottom part.
		Assert.True(coupon.transform.Find("present").gameObject.activeSelf);
		Assert.False(coupon.transform.Find("bottompart").gameObject.activeSelf);
	}

	// A reward image that fails to download still lets the list show.
	[Fact]
	public void RewardsListShowsWhenAnImageFails()
	{
		RewardsArrived();
		// Pointing each reward image at NoImage makes every image download fail.
		rewards_mainscript.rewardsjson = rewards_mainscript.rewardsjson.Replace("GameImage?id=", "NoImage?id=");
		Host.SceneBuilder = name => { if (name == "profilerewards") BuildRewardsScene(); };
		new GameObject("profile").AddComponent<leaderboard_button>().GotoRewardboard();
		// The list counts as shown when the coupon row exists and the waiting object has gone.
		Assert.True(Host.RunUntil(() => GameObject.Find("Canvas/redeemresume/ScrollPanel/reward_0_eog") != null && GameObject.Find("Canvas/waiting") == null, 10));
	}

	// A coupon whose redeem date has passed counts as used when the rewards arrive; one still valid does not.
	[Fact]
	public void ExpiredCouponCountsAsRedeemed()
	{
		RewardsArrived();
		// With the served expiry in 2099 the coupon is still valid, so it is not marked as
		// redeemed yet.
		Assert.False(bufferme.HasKey(Game1 + "_redeemed"));
		// The expiry is replaced with yesterday in sortable "s" form (yyyy-MM-ddTHH:mm:ss) before
		// RedeemExpired is called directly.
		rewards_mainscript.rewardsjson = rewards_mainscript.rewardsjson.Replace("2099-12-31T00:00:00", DateTime.Now.AddDays(-1).ToString("s"));
		rewards_mainscript.RedeemExpired();
		Assert.Equal(DateTime.Now.ToShortDateString(), bufferme.GetString(Game1 + "_redeemed"));
	}

	// The storyboard's video guide (prefab videoguide_black under center_anchor): the player's surface, its controls
	// and time texts, and the player script on center_anchor's child (it looks them up from its parent).
	static GameObject VideoGuide()
	{
		// The anchor object is videoguide_black under center_anchor; the player script goes on the
		// sibling "player" object.
		GameObject anchor = Child(Child(null, "center_anchor"), "videoguide_black");
		// Autoplay is off, so playback starts only through StartLoadFile in the test.
		Child(anchor, "videoguide_video").AddComponent<MediaPlayerCtrl>().m_bAutoPlay = false;
		foreach (string part in new[] { "videoguide_back", "videoguide_quit", "videoguide_play", "videoguide_pause", "videoguide_bar", "videoguide_ball",
			"videoguide_barbackgroundBottom", "videoguide_barBottom", "videoguide_ballBottom" })
			Add<MeshRenderer>(anchor, part);
		foreach (string part in new[] { "videoguide_length", "videoguide_position", "videoguide_lengthBottom", "videoguide_positionBottom" })
			Add<TextMesh>(anchor, part);
		foreach (string part in new[] { "videoguidebottomBottom", "videoguidebottom", "videoguide_quitinitial", "videoguide_quitdubble" })
			Child(anchor, part);
		Child(anchor.transform.parent.gameObject, "player").AddComponent<MedaiPlayer_Taltano>();
		return anchor;
	}

	// A guide video on the first of two storyboard pages loads into the player and plays with game time; its
	// length and position are shown, pause and play hold and resume it, a tap shows the controls with the slider at the
	// position, and its end turns the
	// page. Quitting it on the last page goes on to the next scene.
	[Fact]
	public void GuideVideoPlaysAndTurnsTheStoryboardPage()
	{
		GameSupport.MakeOverall();
		// With a 3000 ms duration the length reads "00:03", and after the 1000 ms waited for below
		// the position reads "00:01".
		PluginHost.VideoDurationMs = 3000;
		bufferme.SetInt("current_storyboard_page", 0);
		bufferme.SetInt("current_storyboard_pagescount", 2);
		string video = Path.Combine(Application.persistentDataPath, "VideoGuide.mp4");
		// A 1024-byte file is written at the path handed to the player.
		File.WriteAllBytes(video, new byte[1024]);
		GameObject guide = VideoGuide();
		guide.transform.Find("videoguide_ball").gameObject.AddComponent<verticalslider>();
		MedaiPlayer_Taltano.VideoToLoad = "file://" + video;
		MedaiPlayer_Taltano.StartLoadFile();
		MediaPlayerCtrl media = MedaiPlayer_Taltano.scrMedia;
		Assert.True(Host.RunUntil(() => media.GetSeekPosition() >= 1000, 5));
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, media.GetCurrentState());
		Assert.Equal("00:03", guide.transform.Find("videoguide_length").GetComponent<TextMesh>().text);
		Assert.Equal("00:01", guide.transform.Find("videoguide_positionBottom").GetComponent<TextMesh>().text);

		guide.transform.Find("videoguide_pause").gameObject.AddComponent<video_pause>().ButtonPressed();
		int at = media.GetSeekPosition();
		Host.RunFor(0.5f);
		// While paused, the seek position does not move over half a second.
		Assert.Equal(at, media.GetSeekPosition());
		Assert.False(guide.transform.Find("videoguide_ball").gameObject.activeSelf);
		// The click shows the controls: play is shown, pause is hidden, and the slider ball is
		// moved to match the paused position.
		Host.Click(Vector3.zero);
		Host.RunFor(0.2f);
		Assert.True(guide.transform.Find("videoguide_play").gameObject.activeSelf);
		Assert.False(guide.transform.Find("videoguide_pause").gameObject.activeSelf);
		// The ball's y maps the position over the 3000 ms length onto -0.168 to 0.273, compared to
		// 3 decimals. For example, at=1500 gives -0.168 + 0.5 × 0.441 = 0.0525.
		Assert.Equal(-0.168f + at / 3000f * (0.273f + 0.168f), guide.transform.Find("videoguide_ball").localPosition.y, 3);
		guide.transform.Find("videoguide_play").gameObject.AddComponent<video_play>().ButtonPressed();
		// The video's end on page 0 of 2 moves to page 1 and asks for a page reload, not the next
		// scene.
		Assert.True(Host.RunUntil(() => bufferme.GetInt("current_storyboard_page") == 1, 5));
		Assert.True(game_storyboard.reloadpage);
		Assert.False(game_storyboard.nextscene);

		// The second run is on page 1, the last of 2. Quitting there asks for the next scene,
		// stops the player in NOT_READY, and leaves the page at 1.
		MedaiPlayer_Taltano.StartLoadFile();
		Assert.True(Host.RunUntil(() => media.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 5));
		Child(null, "center_anchor/videoguide_black/videoguide_quit").AddComponent<video_quit>().ButtonPressed();
		Assert.True(game_storyboard.nextscene);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY, media.GetCurrentState());
		Assert.Equal(1, bufferme.GetInt("current_storyboard_page"));
	}

	// On the AR page the "please wait" shows after a moment; the target's model shows when the AR camera finds
	// the target and hides when it loses it; the back button brings the interface back and opens the next storyboard page.
	[Fact]
	public void ArPageFollowsTheTargetAndGoesBack()
	{
		GameObject full = Child(GameSupport.MakeOverall().gameObject, "fullinterface");
		// The full interface is hidden while the AR level runs, and the back button must show it
		// again.
		full.SetActive(false);
		overallinterface.LoadLevel("augreal_scene1");
		Host.Frame();
		GameObject page = new GameObject("ARCamera");
		GameObject wait = Child(page, "wait");
		MeshRenderer waitRenderer = wait.AddComponent<MeshRenderer>();
		wait.AddComponent<ar_waitdisplay>();
		// The "please wait" renderer starts disabled and is enabled after 0.2 s of frames.
		Assert.False(waitRenderer.enabled);
		GameObject target = Child(page, "ImageTarget");
		// The target is registered under "poster" so that SetTrackableStatus below reaches its
		// event handler.
		PluginHost.SetTrackableName(target.AddComponent<Vuforia.WordBehaviour>(), "poster");
		target.AddComponent<Vuforia.WireframeTrackableEventHandler>();
		GameObject model = Child(target, "Model(Clone)");
		MeshRenderer shown = model.AddComponent<MeshRenderer>();
		BoxCollider touched = model.AddComponent<BoxCollider>();
		Host.RunFor(0.2f);
		Assert.True(waitRenderer.enabled);

		PluginHost.SetTrackableStatus("poster", Vuforia.TrackableBehaviour.Status.NOT_FOUND);
		// Losing the target disables both the model's renderer and its collider; tracking it
		// enables both again.
		Assert.False(shown.enabled || touched.enabled);
		PluginHost.SetTrackableStatus("poster", Vuforia.TrackableBehaviour.Status.TRACKED);
		Assert.True(shown.enabled && touched.enabled);

		bufferme.SetInt("AR_SBPage_Save_current_storyboard_page", 1);
		button_backtostoryboard back = new GameObject("back").AddComponent<button_backtostoryboard>();
		back.validatethisobject = page;
		back.ButtonPressed();
		Assert.True(full.activeSelf);
		Assert.False(page.activeSelf);
		// The saved page 1 returns as current page 2, the page after the AR one.
		Assert.Equal(2, bufferme.GetInt("current_storyboard_page"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_storyboard", 5));
	}

	// The photo camera starts on the rear camera; with two cameras the swap button stays in place and swaps
	// to the front one; the no-camera warning shows while the camera permission is missing and goes once granted.
	[Fact]
	public void CameraSwapAndPermissionWarning()
	{
		GameSupport.MakeOverall();
		Host.AddWebCamDevice("rear", false);
		// Two devices are added, the rear one not front-facing, so the swap button has a second
		// camera to go to.
		Host.AddWebCamDevice("front", true);
		GameObject warning = GameSupport.Child(GameSupport.Child(null, "imagecanvastop"), "CanvasNoCameraWarning");
		GameSupport.Child(warning, "NoCameraIos").AddComponent<Image>();
		GameSupport.Child(warning, "NoCameraAndroid").AddComponent<Text>();
		new GameObject("warning").AddComponent<Taltano_CamWarning>();
		GameObject camera = new GameObject("NatCam");
		camera.SetActive(false);
		Taltano_NatCam natcam = camera.AddComponent<Taltano_NatCam>();
		natcam.preview = new GameObject("preview").AddComponent<RawImage>();
		natcam.switchCamButton = Add<Button>(new GameObject("swapholder"), "swap");
		// The camera object stays inactive until preview and switchCamButton are set. Its
		// components' enable and start callbacks therefore run with both fields in place.
		camera.SetActive(true);
		GameObject swap = natcam.switchCamButton.gameObject;
		// The button is moved to x 12 and checked afterwards to confirm that starting the camera
		// does not move it.
		swap.transform.localPosition = new Vector3(12, 0, 0);
		button_swapcamera button = swap.AddComponent<button_swapcamera>();
		// With permission missing, the no-camera warning is expected to be active after half a
		// second.
		Host.CameraPermission = false;
		Host.RunFor(0.5f);
		Assert.Equal(NatCamU.Core.Facing.Rear, NatCamU.Core.NatCam.Facing);
		Assert.True(NatCamU.Core.NatCam.IsPlaying);
		Assert.Equal(12, swap.transform.localPosition.x);
		Assert.True(warning.activeSelf);

		button.ButtonPressed();
		Assert.Equal(NatCamU.Core.Facing.Front, NatCamU.Core.NatCam.Facing);
		Host.CameraPermission = true;
		// Once permission is granted, 1.5 s of frames lets the warning be hidden.
		Host.RunFor(1.5f);
		Assert.False(warning.activeSelf);
	}
}
