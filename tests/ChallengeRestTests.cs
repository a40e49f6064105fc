/*
 * Tests for the remaining challenge scenes: two swiping puzzles, the e-mail entry, the catch game,
 * the info overlay with its result texts, and the video recorder. Each test calls
 * ChallengeSupport.Open with a builder. Open loads the sample game and then the scene, and the
 * builder makes the GameObjects that the scene's scripts look up. The test then drives frames and
 * input through Host. Results are read back from the save file (Saved), the score counter
 * (FinishCounter), the stored score (Score) and the local server's store. Several builders add
 * scripts to an inactive object and activate it only after wiring its fields, so Awake and
 * OnEnable see filled references.
 */
using System.Linq;
using LocalServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ChallengeSupport;

// The other challenges: swiping puzzle, e-mail, catch, info and results, video.
public class ChallengeRestTests : AppTest
{
	/// <summary>
	/// The handler receives (condition, stackTrace, type) and prints only the second argument, the
	/// stack trace, and only for LogType.Exception entries, so exceptions thrown inside scene
	/// scripts appear in the test output.
	/// </summary>
	public ChallengeRestTests()
	{
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) System.Console.WriteLine(s); };
	}

	/// <summary>
	/// Add returns an Image already on the child at that path, and adds one only if there is none.
	/// </summary>
	static Image Img(GameObject parent, string path) { return Add<Image>(parent, path); }

	/// <summary>
	/// Child with a null parent first tries GameObject.Find, so the root "Canvas" and "EventSystem"
	/// are reused if an active object with that name exists. Components are still added to them in
	/// that case.
	/// </summary>
	static GameObject Canvas()
	{
		GameObject canvas = Child(null, "Canvas");
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		Child(null, "EventSystem").AddComponent<EventSystem>();
		return canvas;
	}

	// SwipingChallenge_MarcelV3: the strips' panel and the strip prefab (a scroll of image cards with a centre mark).
	static void SwipingScene()
	{
		GameObject canvas = Canvas();
		// The card prefab is an "ImagePanel" with one "Image" child, and each strip's scroll
		// content is filled from it.
		GameObject card = new GameObject("ImagePanel");
		card.AddComponent<RectTransform>();
		Img(card, "Image");
		Host.MakePrefab(card);
		GameObject strip = new GameObject("Strip");
		strip.AddComponent<RectTransform>();
		Add<ScrollRect>(strip, "Scroll");
		scrollcontrollerV3 sc = strip.AddComponent<scrollcontrollerV3>();
		sc.Vertical = true;
		sc.ImagePrefab = card;
		// One RectTransform serves as both panel and scrollpanel, so the strip scrolls the same
		// object it fills.
		sc.panel = Add<RectTransform>(strip, "Scroll/Content");
		sc.scrollpanel = sc.panel;
		sc.center = Child(strip, "Center");
		Host.MakePrefab(strip);
		// Unity delays Awake and OnEnable of components added to an inactive object until it is
		// activated, so every field below is set before the puzzle script starts.
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		SwipingChallenge_welberexV3 sw = scripts.AddComponent<SwipingChallenge_welberexV3>();
		sw.background = Img(canvas, "Background");
		// The same strip prefab is given for both orientations. The test later finds three
		// scrollcontrollerV3 instances made from it.
		sw.stackablePanelVertical = strip;
		sw.stackablePanelHorizontal = strip;
		sw.VerticalGame = Child(canvas, "VerticalGame");
		sw.GamePanelVertical = Add<RectTransform>(sw.VerticalGame, "GamePanelVertical");
		sw.HorizontalGame = Child(canvas, "HorizontalGame");
		sw.GamePanelHorizontal = Add<RectTransform>(sw.HorizontalGame, "GamePanelHorizontal");
		sw.Hint = Child(canvas, "HintPanel");
		sw.Hint.AddComponent<RectTransform>();
		sw.Hint.AddComponent<showAndHide>();
		Img(sw.Hint, "Hint");
		Img(sw.Hint, "Image");
		// The hint panel starts hidden, with the showAndHide component on it to toggle it.
		sw.Hint.SetActive(false);
		sw.greenborder = Child(canvas, "GreenBorder");
		sw.redborder = Child(canvas, "RedBorder");
		sw.VerticalHelper = Child(canvas, "VerticalHelper");
		sw.HorizontalHelper = Child(canvas, "HorizontalHelper");
		sw.greyer = Child(canvas, "Greyer");
		sw.scoreText = Add<Text>(canvas, "Score");
		scripts.SetActive(true);
	}

	// One upward drag of the mouse on a strip.
	static void Swipe(scrollcontrollerV3 strip)
	{
		// The pointer starts at y=100 and ends at y=40, a 60-pixel move along the vertical axis. A
		// frame runs after the press and after the release so the strip handles each separately.
		Host.SetMousePosition(new Vector3(50, 100, 0));
		strip.StartDragging();
		Host.Frame();
		Host.SetMousePosition(new Vector3(50, 40, 0));
		strip.StopDrag();
		Host.Frame();
	}

	// Opened while the challenge node is missing, the puzzle finds it again and shows its three pictures.
	[Fact]
	public void SwipingPuzzleFindsAMissingChallengeNode()
	{
		// The builder runs when the scene loads, after Open has filled the challenge node, so
		// clearing it here makes the scene start without one. The "0 / 3" score proves it loaded
		// its pictures anyway.
		Open(12, "SwipingChallenge_MarcelV3", () => { overallinterface.challenge = null; SwipingScene(); });
		Host.RunFor(0.2f);
		Assert.Equal("0 / 3", GameObject.Find("Score").GetComponent<Text>().text);
	}

	[Fact]
	public void SwipingPuzzleWinsWhenTheStripsShowOnePicture()
	{
		Open(12, "SwipingChallenge_MarcelV3", SwipingScene);
		Host.RunFor(0.2f);
		Assert.Equal(3, Object.FindObjectsOfType<scrollcontrollerV3>().Length);
		Assert.Equal("0 / 3", GameObject.Find("Canvas/Score").GetComponent<Text>().text);
		// Each round takes the first strip's current image as the target and swipes the first
		// strip showing another one. Once all strips match, only frames run, so the win can be
		// saved. There are at most 30 rounds.
		for (int i = 0; i < 30 && Saved(12) != "finished:swiping_correct"; i++)
		{
			scrollcontrollerV3[] strips = Object.FindObjectsOfType<scrollcontrollerV3>();
			string target = strips[0].currentImage.name;
			scrollcontrollerV3 off = strips.FirstOrDefault(s => s.currentImage.name != target);
			if (off != null) Swipe(off); else Host.Frame();
		}
		Assert.Equal("finished:swiping_correct", Saved(12));
		// FinishCounter returns the counter's text, presses its OK and requires the scene to
		// change.
		Assert.Equal("1000", FinishCounter("SwipingChallenge_MarcelV3"));
		Assert.Equal("1000", Score);
	}

	// The "missing" popup of the form scenes (shown when the answer is not filled in).
	static void MissingPopup(GameObject canvas)
	{
		GameObject popup = Child(canvas, "PopupMissing");
		popup.AddComponent<RectTransform>();
		game_treasurehint_popup_missing missing = popup.AddComponent<game_treasurehint_popup_missing>();
		missing.Background = Img(popup, "Background");
		missing.TopAvatar = Img(popup, "TopAvatar");
		missing.Avatar = Img(popup, "Avatar");
		missing.Button = Img(popup, "Button");
		missing.title = Add<Text>(popup, "Title");
		missing.content = Add<Text>(popup, "Content");
	}

	// game_enteremail: the question, the address field, its error label and the bottom buttons.
	static void EmailScene()
	{
		GameObject canvas = Canvas();
		MissingPopup(canvas);
		// Child splits the path on '/', so each button sits under a "challenge_bottom buttons"
		// object below the canvas.
		foreach (string b in new[] { "ButtonCheck", "ButtonFail", "ButttonBack", "ButtonInfo", "ButtonQuit" })
			Img(canvas, "challenge_bottom buttons/" + b);
		InputField field = Add<InputField>(canvas, "InputField");
		field.textComponent = Add<Text>(canvas, "InputField/Text");
		Add<Text>(canvas, "InputField/InputPlaceholder");
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		game_EnterEmail_loadData load = scripts.AddComponent<game_EnterEmail_loadData>();
		load.ChallengeImage = Img(canvas, "ChallengeImage");
		load.TreasureHintPageBackground = Img(canvas, "Background");
		load.ButtonBar = Img(canvas, "ButtonBar");
		load.QuestionText = Add<Text>(canvas, "Question");
		load.ErrorText = Add<Text>(canvas, "ErrorText");
		// The loader's questionText is the input field's own text component, while the "Question"
		// label goes to QuestionText and to game_EnterEmail.
		load.questionText = field.textComponent;
		scripts.AddComponent<game_EnterEmail>().questionText = load.QuestionText;
		scripts.SetActive(true);
	}

	/// <summary>
	/// The server store is shared with the local server, so its answers are copied to an array
	/// while holding its Sync lock. Callers can then enumerate them without the lock.
	/// </summary>
	static AnswerRecord[] Answers()
	{
		lock (ServerStandIn.Store.Sync) return ServerStandIn.Store.Data.Answers.ToArray();
	}

	[Fact]
	public void EmailIsCheckedSavedSentAndTheGameGoesOn()
	{
		// As a challenge: an invalid address shows the popup, a valid one is saved and sent.
		Open(4, "game_enteremail", EmailScene);
		Host.RunFor(0.2f);
		InputField field = Object.FindObjectOfType<InputField>();
		field.text = "not-an-address";
		Host.Frame();
		// GameObject.Find only returns active objects, so this checks that the check button is
		// hidden while the address is invalid.
		Assert.False(GameObject.Find("ButtonCheck") != null);
		Object.FindObjectOfType<game_EnterEmail>().OnQuitButtonPressed();
		Assert.True(GameObject.Find("PopupMissing/Title") != null && GameObject.Find("PopupMissing/Title").GetComponent<Text>().text != "");
		// Quitting with an invalid address stores no answer: the saved answer is still "-1".
		Assert.Equal("-1", trip_portal.ChallengeLoadAnswer(4));
		field.text = "jo@example.com";
		Host.Frame();
		Assert.NotNull(GameObject.Find("ButtonCheck"));
		Object.FindObjectOfType<game_EnterEmail>().ButtonCheckPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != "game_enteremail", 20));
		Assert.Equal("finished:jo@example.com", Saved(4));
		// Sending happens after the scene change, so the server's answers are polled until the
		// address arrives.
		Assert.True(Host.RunUntil(() => Answers().Any(a => a.Answer == "jo@example.com"), 10));

		// At the end of the game: the question is the e-mail entry's, the answer is sent under its id.
		bufferme.SetInt("game_entermail_special", 1);
		Open(4, "game_enteremail", EmailScene, true);
		Host.RunFor(0.2f);
		Assert.StartsWith("Leave your e-mail", GameObject.Find("Canvas/Question").GetComponent<Text>().text);
		Object.FindObjectOfType<InputField>().text = "end@example.com";
		Object.FindObjectOfType<game_EnterEmail>().ButtonCheckPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != "game_enteremail", 20));
		// The scene clears the special flag once the address is accepted.
		Assert.False(bufferme.HasKey("game_entermail_special"));
		Assert.True(Host.RunUntil(() => Answers().Any(a => a.Answer == "end@example.com" && a.ChallengeId == "11111111-0000-4000-8000-000000000014"), 10));
	}

	[Fact]
	public void EmailChallengeShowsTheQuestionOfItsChallenge()
	{
		Open(4, "game_enteremail", EmailScene);
		Host.RunFor(0.2f);
		Assert.Equal("What did you like most on this trip?", GameObject.Find("Canvas/Question").GetComponent<Text>().text);
	}

	// game_catchthemall: the 3D world (camera360 turned by the gyro, the target on its node, the balls, the ground)
	// and the interface layer with the swipe hints and counters.
	static void CatchScene()
	{
		// Only the names and parent paths matter here. The catch scripts find these objects by
		// path, and the hints and counters are plain children.
		GameObject canvas = Canvas();
		foreach (string n in new[] { "swipetotarget", "swipetarget", "swipehand", "swipeleft", "swiperight", "swipeup" })
			Child(canvas, "interfacelayer/" + n);
		foreach (string n in new[] { "ballscount", "ballscount2", "ScoreText" })
			Add<Text>(canvas, "interfacelayer/" + n);
		Add<Text>(canvas, "challenge_question_panel/QuestionText");
		Child(canvas, "gyroscopewarning/warningbackground");
		Child(canvas, "gyroscopewarning/warningbackground2");
		// The 3D root stays inactive until every part exists, so catchmainscript and the enemy
		// scripts start with their whole hierarchy in place.
		GameObject world = new GameObject("catch3D");
		world.SetActive(false);
		Add<MeshRenderer>(world, "powerbar");
		Add<MeshRenderer>(world, "powerbar/bar");
		Add<Camera>(world, "camera360").gameObject.AddComponent<cameraturn>();
		Child(world, "ground").transform.localPosition = new Vector3(0, -2, 0);
		GameObject enemy = Child(world, "enemynode/enemy");
		// An empty mesh gives the filter, renderer and box collider something to work on.
		enemy.AddComponent<MeshFilter>().mesh = new Mesh();
		enemy.AddComponent<MeshRenderer>();
		enemy.AddComponent<BoxCollider>();
		Add<ParticleSystem>(enemy, "particule");
		Add<ParticleSystem>(enemy, "particle2");
		Child(enemy, "lifebar/bar");
		enemy.AddComponent<catchfacecamera>();
		enemy.AddComponent<catchenemy>();
		Add<catchshadow>(world, "enemyshadow").enemy = 2;
		Add<BoxCollider>(world, "myflyball").gameObject.AddComponent<catchballcollision>();
		Add<MeshRenderer>(world, "myball").gameObject.AddComponent<catchsetballgfx>();
		world.transform.Find("myball").gameObject.AddComponent<catchball>();
		Child(world, "mysecondball");
		Add<catchshadow>(world, "myshadow");
		world.AddComponent<catchmainscript>();
		world.SetActive(true);
	}

	// The phone's attitude that turns camera360 (through cameraturn) to the given heading.
	static Quaternion GyroFacing(float yaw)
	{
		// f is the requested heading about y. Its components are reordered and partly negated,
		// multiplied by fixed 90° x and -90° y turns, and then y and z are swapped. For yaw 0, f
		// is the identity, and (0,0,0,-1) is the same rotation, so only the fixed turns remain.
		// The ±2° check in the catch test confirms the mapping.
		Quaternion f = Quaternion.Euler(0, yaw, 0);
		Quaternion q = new Quaternion(f.x, -f.z, f.y, -f.w) * Quaternion.Euler(90, 0, 0) * Quaternion.Euler(0, -90, 0);
		return new Quaternion(q.x, q.z, q.y, q.w);
	}

	// An upward swipe of the mouse: the ball is thrown.
	static void Throw()
	{
		// The press is at the bottom centre (y=10) and the release is 0.55 of the screen height
		// higher. A frame runs after each.
		Host.MouseDown(new Vector3(Screen.width / 2f, 10, 0));
		Host.Frame();
		Host.MouseUp(new Vector3(Screen.width / 2f, 10 + Screen.height * 0.55f, 0));
		Host.Frame();
	}

	[Fact]
	public void CatchTargetIsHitUntilItIsCaughtAndScores()
	{
		Open(13, "game_catchthemall", CatchScene);
		Host.RunFor(0.2f);
		Assert.Equal("Catch the pigeon!", GameObject.Find("QuestionText").GetComponent<Text>().text);
		Vector3 target = GameObject.Find("enemynode").transform.localPosition;
		// The enemy node lies 3.5 units from the origin in the x–z plane, compared to two decimal
		// places.
		Assert.Equal(3.5f, new Vector2(target.x, target.z).magnitude, 2);
		// Atan2(x, z) gives the heading with z forward: a target at (0, y, 3.5) is 0°, one at
		// (3.5, y, 0) is 90°.
		Host.SetGyro(GyroFacing(Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg));
		Host.RunFor(1.5f);
		// DeltaAngle handles wrap-around, so headings of 359° and 1° differ by 2°, not 358°.
		Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg, GameObject.Find("camera360").transform.eulerAngles.y), -2f, 2f);
		bool hurt = false;
		// There are at most 12 throws, and the loop stops as soon as the score reaches 1000.
		for (int i = 0; i < 12 && catchmainscript.myscore < 1000; i++)
		{
			Throw();
			// Each throw waits up to 1 for the flying ball to appear, then up to 5 for it to
			// vanish and the enemy to stop being busy. Unity's Object-to-bool conversion makes the
			// missing ball read as false.
			Host.RunUntil(() => GameObject.Find("myflyball") != null, 1);
			Host.RunUntil(() => !GameObject.Find("myflyball") && !catchenemy.busy, 5);
			Host.RunFor(0.2f);
			GameObject bar = GameObject.Find("enemy/lifebar/bar");
			// The life bar may be gone once the target is caught, so a hit is recorded only while
			// the bar exists with x scale under 0.7.
			hurt |= bar != null && bar.transform.localScale.x < 0.7f;
		}
		Assert.True(hurt);
		Assert.Equal(1000, catchmainscript.myscore);
		Assert.Equal("1000", FinishCounter("game_catchthemall"));
		// The saved answer of the catch challenge ends with its score.
		Assert.EndsWith(":1000", Saved(13));
		Assert.Equal("1000", Score);
	}

	// Without a gyroscope the warning shows and the target stands straight ahead of the camera.
	[Fact]
	public void CatchWithoutGyroscopeShowsTheWarning()
	{
		Host.SupportsGyroscope = false;
		Open(13, "game_catchthemall", CatchScene);
		Host.RunFor(0.2f);
		Assert.NotNull(GameObject.Find("gyroscopewarning"));
		// Assert.Equal compares the Vector3 components exactly.
		Assert.Equal(new Vector3(0, -1.59f, 3.5f), GameObject.Find("enemynode").transform.localPosition);
	}

	// With the warning gone, the catch game still ends when given up.
	[Fact]
	public void CatchWithoutAGyroscopeWarningStillEndsWhenGivenUp()
	{
		// The warning is destroyed immediately inside the builder, so the scene starts without it.
		// A quit button is added at the root.
		Open(13, "game_catchthemall", () => { CatchScene(); Object.DestroyImmediate(GameObject.Find("gyroscopewarning")); Add<MeshRenderer>(null, "ButtonQuit").gameObject.AddComponent<game_button_endofchallenge>(); });
		Host.RunFor(0.2f);
		GameObject.Find("ButtonQuit").GetComponent<buttonswap>().ButtonPressed();
		// Only the wait and the OK press are needed here; the returned counter text is ignored.
		FinishCounter("game_catchthemall");
		Assert.Equal("played:0", Saved(13));
	}

	// The info overlay of a challenge scene (title, scrolling text, scrolling images, quit button) with the
	// info button, the scene's canvas and info camera, and the end-of-game object that holds the result texts.
	static void InfoScene()
	{
		// The overlay is built inactive and activated once complete, so game_infooverlay starts
		// with its windows in place.
		Canvas();
		Add<Camera>(null, "InfoCamera");
		GameObject info = new GameObject("infoscreen");
		info.SetActive(false);
		Add<MeshRenderer>(info, "quitinfopopup_override").gameObject.AddComponent<game_button_infoquit>();
		Add<TextMesh>(info, "infotitle").gameObject.AddComponent<MeshRenderer>();
		foreach (string w in new[] { "textwindow", "textwindowfull" })
		{
			Add<BoxCollider>(info, w);
			Add<TextMesh>(info, w + "/scrolltext/infotext").gameObject.AddComponent<MeshRenderer>();
		}
		info.transform.Find("textwindow").gameObject.AddComponent<game_scrollInfotext>();
		info.transform.Find("textwindowfull").gameObject.AddComponent<game_scrollInfotextfull>();
		Add<BoxCollider>(info, "imagewindow").gameObject.AddComponent<game_scrollinfoimages>();
		Add<MeshRenderer>(info, "imagewindow/scrollplane/imagetoclone");
		info.AddComponent<game_infooverlay>();
		info.SetActive(true);
		Add<MeshRenderer>(null, "ButtonInfo").gameObject.AddComponent<game_button_info>();
		Child(null, "endofgame").AddComponent<game_endofgame>();
	}

	static string InfoTitle { get { return GameObject.Find("infoscreen/infotitle").GetComponent<TextMesh>().text; } }

	/// <summary>
	/// The image template stays a child of the scroll plane, so one is subtracted to count only the
	/// clones.
	/// </summary>
	static int InfoImages { get { return GameObject.Find("scrollplane").transform.childCount - 1; } }

	[Fact]
	public void InfoShowsTheChallengeRewardOrBadgeInfoAndResultsTellTheOutcome()
	{
		Open(0, "game_multiplechoice", InfoScene);
		Host.RunFor(0.2f);
		GameObject info = GameObject.Find("infoscreen");
		// The overlay is hidden by sitting at x=1000 and shown by moving to x=0.
		Assert.Equal(1000f, info.transform.localPosition.x);
		GameObject.Find("ButtonInfo").GetComponent<buttonswap>().ButtonPressed();
		Host.Frame();
		Assert.Equal(0f, info.transform.localPosition.x);
		Assert.Equal("About the square", InfoTitle);
		// The info text is wrapped with newlines, so they are turned into spaces before the
		// search.
		Assert.Contains("heart of the old town", GameObject.Find("textwindow/scrolltext/infotext").GetComponent<TextMesh>().text.Replace("\n", " "));
		Assert.Equal(1, InfoImages);
		Assert.NotNull(GameObject.Find("scrollplane/imagetoclone(Clone)").GetComponent<Renderer>().material.mainTexture);
		Assert.True(GameObject.Find("infoscreen/textwindow").activeSelf);
		GameObject.Find("quitinfopopup_override").GetComponent<buttonswap>().ButtonPressed();
		Host.Frame();
		Assert.Equal(1000f, info.transform.localPosition.x);
		Assert.False(GameObject.Find("InfoCamera").GetComponent<Camera>().enabled);

		// The reward's info, then the game's badge.
		bufferme.SetInt("rewardinfo", 1);
		bufferme.SetInt("showinfo", 0);
		Host.Frame();
		Assert.Equal("About the prize", InfoTitle);
		bufferme.SetInt("gameoverdisplay", 3);
		bufferme.SetInt("showinfo", 0);
		Host.Frame();
		Assert.Equal("Sample badge", InfoTitle);

		// The result screen's texts and sound.
		Assert.Equal(100, game_endofgame.PointsOnSuccess);
		// The constructor's flag picks the success or failure texts of the current challenge.
		rewardScriptData won = new rewardScriptData(true), lost = new rewardScriptData(false);
		Assert.Equal("Right answer!", won.title);
		Assert.StartsWith("There is a fountain", won.body);
		Assert.Equal("Wrong answer!", lost.title);
		Assert.StartsWith("Look again", lost.body);
		// The sound loads after start, so it is polled before its use is checked.
		Assert.True(Host.RunUntil(() => overallinterface.challengefoundsound2 != null, 5));
		// Setting gamefailed makes the persistent overallinterface's AudioSource take that clip.
		bufferme.SetInt("gamefailed", 1);
		Host.Frame();
		Assert.Same(overallinterface.challengefoundsound2, overallinterface.GetOver().GetComponent<AudioSource>().clip);
	}

	[Fact]
	public void InfoShownAgainKeepsOneCopyOfEachImage()
	{
		// The info button is pressed, then showinfo is reset to show the overlay a second time.
		// One clone must remain.
		Open(0, "game_multiplechoice", InfoScene);
		Host.RunFor(0.2f);
		GameObject.Find("ButtonInfo").GetComponent<buttonswap>().ButtonPressed();
		Host.Frame();
		bufferme.SetInt("showinfo", 0);
		Host.Frame();
		Assert.Equal(1, InfoImages);
	}

	static void VideoScene()
	{
		Canvas();
		// The video challenge script sits on an active root, so it starts as soon as it is added.
		Add<game_challenge_Video>(null, "scripts");
	}

	// game_videoRecord: the three panels, the progress slider and the "too short" message.
	static void VideoRecordScene()
	{
		GameObject canvas = Canvas();
		// All three panels start hidden. GameObject.Find only sees active objects, so the tests
		// can tell which panel the recorder shows.
		foreach (string p in new[] { "InitPanel", "PlayBackPanel", "RecordingPanel" })
			Child(canvas, p).SetActive(false);
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		game_videoRecord rec = scripts.AddComponent<game_videoRecord>();
		rec.progressSlider = Add<Slider>(canvas, "RecordingPanel/Progress");
		rec.minMessage = Child(canvas, "MinMessage");
		rec.minMessage.SetActive(false);
		scripts.SetActive(true);
	}

	// Holds the record button for a real time (the recorder times the hold with a stopwatch), running frames, then releases it.
	static void HoldRecordButton(double seconds)
	{
		Host.MouseDown(Vector3.zero);
		Object.FindObjectOfType<game_videoRecord>().OnRecordButtonPressed();
		Assert.True(GameObject.Find("Canvas/RecordingPanel") != null);
		// Frames run under a real-time stopwatch, sleeping 30 ms between them, until the requested
		// seconds have passed. The recorder measures the hold in wall-clock time, not in frames.
		for (var held = System.Diagnostics.Stopwatch.StartNew(); held.Elapsed.TotalSeconds < seconds; System.Threading.Thread.Sleep(30)) Host.Frame();
		Host.MouseUp(Vector3.zero);
	}

	[Fact]
	public void VideoChallengeOpensTheRecorderWhichAsksForALongerTake()
	{
		Open(6, "game_challenge_Video", VideoScene);
		// Open's builder is kept and called first, so the video scene is still built. The recorder
		// scene is built when it loads. The old builder must be captured before the replacement,
		// or the new lambda would call itself.
		System.Action<string> build = Host.SceneBuilder;
		Host.SceneBuilder = name => { build(name); if (name == "game_videoRecord") VideoRecordScene(); };
		Host.RunFor(0.1f);
		Object.FindObjectOfType<game_challenge_Video>().OnBigVideoButtonPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_videoRecord", 10));
		Host.RunFor(0.1f);
		Assert.True(GameObject.Find("Canvas/InitPanel") != null);
		// A one-second hold is too short: the message appears, then the recorder goes back to its
		// start panel.
		HoldRecordButton(1);
		Assert.True(Host.RunUntil(() => GameObject.Find("Canvas/MinMessage") != null, 2));
		Assert.True(Host.RunUntil(() => GameObject.Find("Canvas/InitPanel") != null, 10));
		Assert.Null(GameObject.Find("Canvas/RecordingPanel"));

		// Held 6 s: the take is kept and the playback panel's check button wins.
		HoldRecordButton(6);
		Host.Frame();
		Assert.True(GameObject.Find("Canvas/PlayBackPanel") != null);
		Assert.Null(GameObject.Find("Canvas/MinMessage"));
		Object.FindObjectOfType<game_videoRecord>().OnFinalCheckButtonPressed();
		Assert.True(rewardScript.dataToDisplay.waswin);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != "game_videoRecord", 10));
	}

	[Fact]
	public void GivingUpLosesWithoutScoreAndSavedEndsReplayAtOnce()
	{
		// Swiping puzzle: cancel saves the fail, logs the stat, adds no score; reopened, it ends at once.
		Open(12, "SwipingChallenge_MarcelV3", SwipingScene);
		Host.RunFor(0.2f);
		// Stats are counted before the cancel, so the test can check that a new one was logged.
		int stats = LoggedStats();
		Object.FindObjectOfType<SwipingChallenge_welberexV3>().OnCancelButtonPressed();
		// FinishCounter also stops waiting when the scene changes, so null means no score counter
		// was shown.
		Assert.Null(FinishCounter("SwipingChallenge_MarcelV3"));
		Assert.EndsWith(":swiping_fail", Saved(12));
		Assert.True(LoggedStats() > stats);
		// keepSave keeps the failed state, and reopening ends the challenge at once.
		Open(12, "SwipingChallenge_MarcelV3", SwipingScene, true);
		FinishCounter("SwipingChallenge_MarcelV3");
		Assert.Equal("0", Score);
		// The older puzzle runs without keepSave, so its cancel must write the fail to a fresh
		// save.
		Open(12, "game_challenge_SwipingPuzzle", OldSwipingScene);
		Host.RunFor(0.1f);
		Object.FindObjectOfType<game_challenge_SwipingPuzzle>().OnCancelButtonPressed();
		FinishCounter("game_challenge_SwipingPuzzle");
		Assert.EndsWith(":swiping_fail", Saved(12));

		// Catch: the end-of-challenge button gives up (a loss), and with no retry left the challenge ends unplayed.
		Open(13, "game_catchthemall", () => { CatchScene(); Add<MeshRenderer>(null, "ButtonQuit").gameObject.AddComponent<game_button_endofchallenge>(); });
		Host.RunFor(0.2f);
		GameObject.Find("ButtonQuit").GetComponent<buttonswap>().ButtonPressed();
		Assert.False(rewardScript.dataToDisplay.waswin);
		FinishCounter("game_catchthemall");
		Assert.Equal("played:0", Saved(13));
		// SaveRetry(2) stores the retry count before the catch scene is reopened; with it the
		// scene ends at once and the score stays 0.
		trip_portal.SaveRetry(2);
		Open(13, "game_catchthemall", CatchScene, true);
		FinishCounter("game_catchthemall");
		Assert.Equal("0", Score);

		// Video: cancel loses.
		Open(6, "game_challenge_Video", VideoScene);
		Host.RunFor(0.1f);
		Object.FindObjectOfType<game_challenge_Video>().OnCancelButtonPressed();
		Assert.False(rewardScript.dataToDisplay.waswin);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name != "game_challenge_Video", 10));

		// A challenge without info has no info button nor overlay.
		Open(6, "game_Do", InfoScene);
		Host.RunFor(0.1f);
		Assert.Null(GameObject.Find("ButtonInfo"));
		Assert.Null(GameObject.Find("infoscreen"));

		// End-of-game e-mail of a finished game goes on to the leaderboard.
		for (int i = 0; i < bufferme.GetInt("current_numberofchallenges"); i++) trip_portal.ChallengeSaveState(i);
		bufferme.SetInt("game_entermail_special", 1);
		Open(6, "game_enteremail", EmailScene, true);
		Host.RunFor(0.1f);
		Object.FindObjectOfType<InputField>().text = "end@example.com";
		Object.FindObjectOfType<game_EnterEmail>().ButtonCheckPressed();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "eog_leaderboard", 10));
	}

	// game_challenge_SwipingPuzzle: the landscape panel with one stroke (a snapping scroll of image pieces), the
	// splitting line, the hint panel and the how-to screen.
	static void OldSwipingScene()
	{
		GameObject canvas = Canvas();
		Child(canvas, "SwipingPanelPortrait");
		GameObject land = Child(canvas, "SwipingPanelLandscape");
		// The landscape panel stays inactive while its stroke template is built.
		land.SetActive(false);
		GameObject stroke = Child(land, "Stroke");
		stroke.AddComponent<RectTransform>();
		Add<RectTransform>(stroke, "Fitter");
		Child(stroke, "Line");
		// The piece inside "Fitter" is the template image, with a LayoutElement, that
		// SwipingStroke copies for each picture piece.
		Image piece = Img(stroke, "Fitter/ImagePieceOriginal");
		piece.gameObject.AddComponent<LayoutElement>();
		stroke.AddComponent<ScrollRect>().vertical = true;
		stroke.AddComponent<ScrollRectSnap>();
		stroke.AddComponent<SwipingScroll>();
		SwipingStroke st = stroke.AddComponent<SwipingStroke>();
		st.dim = dimention.y_mode;
		st.ImagePieceOriginal = piece;
		st.debugText = Add<Text>(canvas, "Debug");
		SwipingPanel panel = land.AddComponent<SwipingPanel>();
		// The panel gets the stroke as its template. The test later finds three SwipingStroke
		// objects.
		panel.swipingStrokeOriginal = st;
		panel.splittingLine = Add<RectTransform>(land, "SplittingLine").gameObject;
		Child(canvas, "HowTo").AddComponent<SwipingHowtoscreen>();
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		game_challenge_SwipingPuzzle sw = scripts.AddComponent<game_challenge_SwipingPuzzle>();
		sw.questionText = Add<Text>(canvas, "Question");
		sw.hintPanel = Child(canvas, "HintPanel");
		Img(sw.hintPanel, "Frame/Image");
		Child(sw.hintPanel, "HintGreenBorder");
		sw.greenBorders = Child(canvas, "GreenBorders");
		// The portrait panel made at the start is looked up again by path for this field.
		sw.SwipingPanelPortrair = canvas.transform.Find("SwipingPanelPortrait").gameObject;
		sw.SwipingPanelLandscape = land;
		scripts.SetActive(true);
	}

	[Fact]
	public void SwipingStrokesWinWhenEveryPictureIsAligned()
	{
		Open(12, "game_challenge_SwipingPuzzle", OldSwipingScene);
		Host.RunFor(0.1f);
		Assert.True(GameObject.Find("SwipingPanelLandscape") != null);
		Object.FindObjectOfType<game_challenge_SwipingPuzzle>().OnHowtoOkButtonPressed();
		Assert.Null(GameObject.Find("HowTo"));
		SwipingStroke[] strokes = Object.FindObjectsOfType<SwipingStroke>();
		Assert.Equal(3, strokes.Length);
		// Each frame compares every stroke's snapped index with the first one's. If the first has
		// snapped (not -1), one differing stroke moves one step. There are at most 900 frames, and
		// the loop ends when the win is saved.
		for (int i = 0; i < 900 && Saved(12) != "finished:swiping_correct"; i++)
		{
			int first = strokes[0].GetSnappedImageIndex();
			SwipingStroke off = strokes.FirstOrDefault(s => s.GetSnappedImageIndex() != first);
			if (off != null && first != -1) off.scrollRectSnap.indexH += 1;
			Host.Frame();
		}
		Assert.Equal("finished:swiping_correct", Saved(12));
		Assert.Equal("1000", FinishCounter("game_challenge_SwipingPuzzle"));
	}
}
