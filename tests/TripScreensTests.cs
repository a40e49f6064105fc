using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TripTests;

// The game details screen (game_loader) and the storyboards (game_storyboard).
public class TripScreensTests : AppTest
{
	const string PricedGame = "44444444-4444-4444-4444-444444444444";
	static readonly string[] Buttons = { "login_button", "buy_button", "download_button", "play_button", "continue_delete_button", "login_toplay" };

	static GameObject Text(string name, GameObject parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<TextMesh>();
		return go;
	}

	// The game_details scene as game_loader looks it up: buttons, banner, scroll area with its detail lines.
	static game_loader MakeDetails()
	{
		GameObject over = overallinterface.GetOver();
		if (over.GetComponent<EventTimerManager>() == null)
			over.AddComponent<EventTimerManager>();
		Make("downloadsnake");
		Make("purchasemask");
		GameObject left = Make("anchorleft");
		GameObject banner = Make("bannerPic", left);
		banner.AddComponent<MeshRenderer>();
		Make("stretchchild", banner);
		banner.AddComponent<stretchhorizontal_quad>();
		Make("geomapshow", left).AddComponent<MeshRenderer>();
		foreach (string name in Buttons)
			Make(name);
		Text("price", GameObject.Find("buy_button"));
		GameObject scroll = Make("scrollbackground");
		scroll.AddComponent<scrollbg>();
		foreach (string line in new[] { "category/gametype", "tools/value", "duration/DurationValue", "open_hours/value", "closing_day/value", "lang/value", "locations/challenges", "size/filesize", "revision/value" })
		{
			string[] parts = line.Split('/');
			Text(parts[1], Make("line_" + parts[0], scroll));
			Make("after" + parts[0], scroll);
		}
		foreach (string name in new[] { "description", "title", "downloadstext", "showdistance", "DifficultyLevel", "text_author_name", "text_author_desc" })
			Text(name, scroll);
		Make("downloads", GameObject.Find("downloadstext"));
		Make("gametypeicon", scroll).AddComponent<MeshRenderer>();
		Make("rating", scroll).AddComponent<ratingscript>();
		foreach (string name in new[] { "itemsAfterDescription", "itemsAfterAuthorDesc", "itemsAfterBannerPic", "scrollTop", "scrollEnd", "locationitem", "afterlocationitem" })
			Make(name, scroll);
		GameObject timer = Make("TimerPanel");
		timer.AddComponent<Image>();
		foreach (string name in new[] { "Text1", "Text2", "Text3" })
			Make(name, timer).AddComponent<Text>();
		GameObject holder = Make("game_loader");
		holder.SetActive(false);
		game_loader loader = holder.AddComponent<game_loader>();
		loader.TimerPanel = timer;
		holder.SetActive(true);
		return loader;
	}

	// The game list the catalogue scene leaves in overallinterface.gameslist (fgl.dat), as the server serves it.
	static void GameListFromServer()
	{
		using (HttpClient client = new HttpClient())
			overallinterface.gameslist = client.GetStringAsync("http://localhost:2573/api/GameList/applist?engineVersion=1.5.0").Result;
	}

	static string Shown()
	{
		string[] shown = Buttons.Where(b => GameObject.Find(b) != null).ToArray();
		return string.Join(",", shown);
	}

	// A logged-in user on a priced game that is not installed: the details are filled from GameDetails,
	// the purchase state is asked (GamePurchase: not bought), only the buy button shows with the tier's price,
	// a press is refused by the billing stand-in, and the thumbnail is cached.
	[Fact]
	public void DetailsOfPricedGameShowTheBuyButton()
	{
		GameSupport.MakeOverall();
		AccountSupport.LogIn(AccountSupport.NewEmail());
		bufferme.SetString("current_gamecode", PricedGame);
		GameListFromServer();
		MakeDetails();
		TextMesh title = GameObject.Find("title").GetComponent<TextMesh>();
		Assert.True(Host.RunUntil(() => title.text == "Sample Trip (priced)", 5));
		Assert.True(Host.RunUntil(() => CatalogueSupport.Requests("GamePurchase?GameId=" + PricedGame).Count > 0, 5));
		Host.RunFor(0.5f);
		Assert.Equal("buy_button", Shown());
		Assert.Equal("$0.99", GameObject.Find("buy_button/price").GetComponent<TextMesh>().text);
		Assert.Equal("English", GameObject.Find("line_lang/value").GetComponent<TextMesh>().text);
		Assert.True(File.Exists(Application.persistentDataPath + "/" + PricedGame + "/gamedetails.txt"));
		string thumb = Application.persistentDataPath + "/cacheJordanLarge/thumb_" + PricedGame + "_0.jpg";
		Assert.True(Host.RunUntil(() => File.Exists(thumb), 5));
		Assert.True(GameObject.Find("anchorleft/bannerPic").activeSelf);
		Assert.True(Host.RunUntil(() => File.Exists(Application.persistentDataPath + "/" + PricedGame + "/map50.8449,4.3572.jpg"), 5));

		GameObject.Find("buy_button").AddComponent<button_buygame>().ButtonPressed();
		Assert.False(Unibill_Taltano.WasIPurchased(PricedGame));
		Host.RunFor(0.5f);
		Assert.Equal("buy_button", Shown());
	}

	// The one button follows the login state, what is installed, the saved game and who may reset it;
	// a free game is not checked for purchase.
	[Fact]
	public void DetailsButtonFollowsLoginInstallAndSave()
	{
		GameSupport.MakeOverall();
		bufferme.SetString("current_gamecode", GameSupport.PictureGame);
		GameListFromServer();
		MakeDetails();
		TextMesh title = GameObject.Find("title").GetComponent<TextMesh>();
		Assert.True(Host.RunUntil(() => title.text == "Sample Trip", 5));
		Assert.Equal("login_button", Shown());
		AccountSupport.LogIn(AccountSupport.NewEmail());
		Host.Frame();
		Assert.Equal("download_button", Shown());
		GameSupport.Install(GameSupport.PictureGame);
		Host.Frame();
		Assert.Equal("play_button", Shown());
		File.WriteAllText(GameSupport.GameFolder(GameSupport.PictureGame) + "/game.sav", string.Empty);
		Host.Frame();
		Assert.Equal("play_button", Shown());
		// A member of the author's organization may continue or delete the saved game.
		StaticHelper.organizationIds = new System.Collections.Generic.List<System.Guid> { new System.Guid("99999999-9999-9999-9999-999999999999") };
		Host.Frame();
		Assert.Equal("continue_delete_button", Shown());
		bufferme.DeleteKey("login_token");
		bufferme.DeleteKey("newinterface_login");
		Host.Frame();
		Assert.Equal("login_toplay", Shown());
		Assert.Empty(CatalogueSupport.Requests("GamePurchase?GameId=" + GameSupport.PictureGame));
	}

	// The game_storyboard scene: background, title and text scrolls, page buttons, and the storyboard script.
	static game_storyboard MakeStoryboard()
	{
		Make("bgpicture").AddComponent<MeshRenderer>();
		GameObject top = Make("top_anchor");
		// Each scroll moves its own child "inner_anchor".
		GameObject topScroll = Make("inner_anchor", top);
		GameObject topInner = Make("inner_anchor", topScroll);
		topScroll.AddComponent<game_storyboard_scrollin>();
		Text("text", topInner);
		Make("avatar", topInner);
		Make("avatar2", topInner);
		Make("toppaneldisplay", top);
		GameObject scroll = Make("inner_anchor", Make("center_anchor"));
		GameObject inner = Make("inner_anchor", scroll);
		scroll.AddComponent<game_storyboard_scrollin>();
		inner.AddComponent<BoxCollider>();
		Make("stretchchild", inner).AddComponent<MeshRenderer>();
		Make("stretchchild2", inner);
		Make("bottomgradient", Make("gradient", inner));
		GameObject father = Make("textscrollfather", inner);
		GameObject types = Make("textstypes", father);
		foreach (string name in new[] { "textdetect", "textdetect2", "textdetect3" })
			Text("text", Make(name, types));
		Make("bottompoint", father);
		Make("audionext_button", inner);
		inner.AddComponent<game_scrollstoryboardtext>();
		GameObject buttons = Make("small_button");
		Make("back_button", buttons);
		Make("play_button", buttons).AddComponent<game_button_storyboardplay>();
		Make("next_button", buttons).AddComponent<LoadGameImage>();
		return Make("game_storyboard").AddComponent<game_storyboard>();
	}

	static string Title()
	{
		return GameObject.Find("top_anchor/inner_anchor/inner_anchor/text").GetComponent<TextMesh>().text;
	}

	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	// Opens the storyboard scene after from, as the intro or a map does, and builds its objects.
	static void OpenStoryboard(string from = "game_intro", System.Action more = null)
	{
		overallinterface.LoadLevel(from);
		Host.Frame();
		overallinterface.LoadLevel("game_storyboard");
		Host.Frame();
		if (more != null)
			more();
		MakeStoryboard();
		Host.Frame();
	}

	// The game's storyboard page by page with the play button, then the picture map.
	[Fact]
	public void GameStoryboardPagesThenMap()
	{
		GameSupport.Play(GameSupport.PictureGame);
		OpenStoryboard();
		Assert.Equal("Welcome", Title());
		Assert.Equal(2, bufferme.GetInt("current_storyboard_pagescount"));
		Host.RunFor(1.5f);
		GameObject.Find("small_button/play_button").GetComponent<game_button_storyboardplay>().ButtonPressed();
		Assert.True(Host.RunUntil(() => Title() == "How to play", 3));
		Assert.Equal(1, bufferme.GetInt("current_storyboard_page"));
		// A page is skipped once it has faded in (a second fade started meanwhile would wait on it for ever).
		Host.RunFor(1.5f);
		game_storyboard.StoryBoardSkipCurrentPage();
		Assert.True(Host.RunUntil(() => Scene() == "game_challengemap", 3));
	}

	// A page is skipped once it has faded in (a skip during the fade-in leaves two fades waiting on each other).
	static void SkipPage()
	{
		Host.RunFor(1.5f);
		game_storyboard.StoryBoardSkipCurrentPage();
	}

	static void EditGame(string gameId, string from, string to)
	{
		string xml = GameSupport.GameFolder(gameId) + "/GameDefinition.xml";
		File.WriteAllText(xml, File.ReadAllText(xml).Replace(from, to));
	}

	// Before a challenge, its route's storyboard, then its preview page, then the target map; on arrival
	// the pages after the preview, then the challenge scene of its xsi:type.
	[Fact]
	public void ChallengeStoryboardsLeadToTargetMapThenChallenge()
	{
		GameSupport.Play(GameSupport.PictureGame);
		bufferme.SetInt("current_challengenr", 0);
		bufferme.SetString("current_route_json", "route");
		OpenStoryboard("game_challengemap");
		Assert.Equal("Questions", Title());
		SkipPage();
		Assert.True(Host.RunUntil(() => Title() == "The square", 3));
		Assert.True(game_storyboard.isPreviewPage);
		SkipPage();
		Assert.True(Host.RunUntil(() => Scene() == "game_gps_targetmap", 3));
		Assert.False(bufferme.HasKey("current_route_json"));
		Assert.True(bufferme.HasKey("current_challenge_json"));

		overallinterface.LoadLevel("game_storyboard");
		Host.Frame();
		MakeStoryboard();
		Host.Frame();
		Assert.Equal("You are there", Title());
		SkipPage();
		Assert.True(Host.RunUntil(() => Scene() == "game_multiplechoice", 3));
	}

	// The end-of-game storyboard asks for the e-mail once when the game has an e-mail entry, then goes
	// to the leaderboard; a ShowOnlyOnce storyboard is passed by the second time.
	[Fact]
	public void EndOfGameAndShowOnlyOnceStoryboards()
	{
		GameSupport.MakeOverall();
		GameSupport.Install(GameSupport.PictureGame);
		EditGame(GameSupport.PictureGame, "<ChallengeRoutes>", "<EmailEntry Id=\"e1\"><Question>Your e-mail?</Question></EmailEntry><ChallengeRoutes>");
		EditGame(GameSupport.PictureGame, "<GameStoryBoard ShowOnlyOnce=\"false\"", "<GameStoryBoard ShowOnlyOnce=\"true\"");
		GameSupport.Load(GameSupport.PictureGame);
		for (int i = 0; i < 2; i++)
		{
			game_storyboard.EOGameStoryboard = true;
			OpenStoryboard("game_challengemap");
			Assert.Equal("The end", Title());
			SkipPage();
			Assert.True(Host.RunUntil(() => Scene() == (i == 0 ? "game_enteremail" : "eog_leaderboard"), 3));
		}
		Assert.Equal(1, bufferme.GetInt("game_entermail_special"));

		OpenStoryboard();
		Assert.Equal("Welcome", Title());
		OpenStoryboard();
		Assert.True(Host.RunUntil(() => Scene() == "game_challengemap", 3));
	}

	// The treasure hunt's storyboard shows the search message and leads to the treasure's target map.
	[Fact]
	public void TreasureStoryboardLeadsToTreasureTargetMap()
	{
		GameSupport.Play(GameSupport.GpsGame);
		bufferme.SetInt("treasure_hunt", 1);
		OpenStoryboard("game_treasuremenu");
		Assert.Equal("The treasure", Title());
		Assert.Equal("Use your hints to find the treasure.", GameObject.Find("textdetect/text").GetComponent<TextMesh>().text);
		SkipPage();
		Assert.True(Host.RunUntil(() => Scene() == "game_gps_targetmap", 3));
		// A hint's storyboard goes back to the treasure menu.
		bufferme.DeleteKey("treasure_hunt");
		bufferme.SetInt("treasurehint", 1);
		OpenStoryboard("game_gps_globalmap");
		Assert.Equal("A hint", Title());
		SkipPage();
		Assert.True(Host.RunUntil(() => Scene() == "game_treasuremenu", 3));
	}

	// An information challenge's arrival pages: the audio guide of a page plays and pauses with its buttons;
	// after the last page the challenge is done and scored.
	[Fact]
	public void AudioGuidePageAndInformationChallengeEnd()
	{
		GameSupport.Play(GameSupport.PictureGame);
		int info = 0;
		while (overallinterface.FillInNodeFromChallengeNr(info).Attributes["Name"].Value != "Information")
			info++;
		bufferme.SetInt("current_challengenr", info);
		bufferme.SetString("current_challenge_json", "we are in a challenge");
		GameObject guide = null;
		game_button_playaudioguide play = null;
		game_button_pauseaudioguide pause = null;
		// The audio guide's panel as the scene holds it.
		OpenStoryboard("game_challengemap", () =>
		{
			guide = Make("audioguide_bg");
			foreach (string name in new[] { "audioguide_place", "audioguide_midplace", "audioguideback_button" })
				Make(name, guide);
			Text("audiotext", guide);
			Make("audioguide_ball", guide).AddComponent<horizontalslider>();
			play = Make("audioguide_play", guide).AddComponent<game_button_playaudioguide>();
			pause = Make("audioguide_pause", guide).AddComponent<game_button_pauseaudioguide>();
		});
		Assert.Equal("The town hall", Title());
		SkipPage();
		Assert.True(Host.RunUntil(() => Title() == "Listen" && game_storyboard.audioguideclip != null, 3));
		Assert.True(guide.activeSelf);
		play.ButtonPressed();
		Assert.True(game_storyboard.audioguideSource.isPlaying);
		Assert.True(pause.gameObject.activeSelf);
		pause.ButtonPressed();
		Assert.False(game_storyboard.audioguideSource.isPlaying);
		Assert.True(play.gameObject.activeSelf);
		int score = bufferme.GetInt("score_" + GameSupport.PictureGame);
		SkipPage();
		Assert.True(Host.RunUntil(() => trip_portal.ChallengeState(info) == 3, 3));
		Assert.True(bufferme.GetInt("score_" + GameSupport.PictureGame) > score);
	}
}
