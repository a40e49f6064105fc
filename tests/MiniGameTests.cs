/*
 * Builds each mini-game's scene by hand and plays it through its own scripts under the TaltanoLink
 * host, checking how score, state and the saved result come out. Each test follows the same order:
 * MiniGameSupport.Open with a scene builder, WaitLoaded, Link.StartGame, the game's own start
 * step, play, then ChallengeSupport.FinishCounter and Saved. A builder runs after the host exists
 * and before the scene's Awake calls, so it can wire components to each other and to the shared
 * static Link. Play is driven by direct method calls, SendMessage collisions, simulated touches
 * and clicks, and frame or time steps on Host.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MiniGameSupport;

// Each mini-game played from its scene's scripts, hosted by TaltanoLink.
public class MiniGameTests : AppTest
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs once before each test.
	/// </summary>
	public MiniGameTests()
	{
		// Unity passes condition, stack trace and type, so s here is the stack trace; only that
		// part is printed, and only for LogType.Exception.
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) System.Console.WriteLine(s); };
	}

	/// <summary>
	/// Runs the host alone, with no mini-game scripts in the scene, to check what it loads from the
	/// challenge, how it stores the score, and how it ends the challenge.
	/// </summary>
	[Fact]
	public void HostLoadsTheChallengesContentAndEndsWithTheScore()
	{
		// The empty builder leaves only the TaltanoLink objects from MakeLink in the scene.
		Open(Boxing, "minigame_Boxing", () => { });
		WaitLoaded();
		// Only non-null slots are counted, because CustomTextures can hold empty entries.
		Assert.Equal(3, Link.CustomTextures.Count(t => t != null));
		Assert.Equal(4, Link.CustomTextures[0].width);
		Assert.Equal(3, TaltanoScript.CustomSounds.Count(s => s != null));
		Assert.Equal("Sound.wav", TaltanoScript.CustomSounds[0].name);
		Assert.Equal(0.5f, Link.AnimationDurations[2]);
		// Open sets TaltanoScript.Difficulty to Easy, and the host must report that same level.
		Assert.Equal(TaltanoScript.DifficultyLevel.Easy, Link.Difficulty);
		Assert.Equal(3, TaltanoScript.AdditionalInfo0);
		Assert.False(Link.GameStarted);
		Link.StartGame();
		Assert.True(Link.GameStarted);
		Assert.False(Link.StartScreen.activeSelf);
		// A negative score is stored as 0, so the host clamps the score at its lower end.
		Link.Score = -20;
		Assert.Equal(0, Link.Score);
		Link.Score = 300;
		Link.ToggleOptions();
		// Half a second lets the opened options panel fill its ScoreText, where 300 shows padded
		// to five digits as "00300".
		Host.RunFor(0.5f);
		Assert.Equal("00300", GameObject.Find("ScoreText").GetComponent<Text>().text);
		GameObject.Find("OptionsChoicePanel").GetComponent<OptionsPanelScript>().OnContinueButtonRessed();
		// Closing the panel takes time, so the test waits for it instead of checking at once.
		Assert.True(Host.RunUntil(() => !Link.IsOptionsPanelShown, 5));
		// The finish counter shows the score plus Score_OnWin, here 300 + Score_OnWin, and the app
		// returns to game_challengemap.
		Link.OnGameEnd(false, false);
		Assert.Equal((300 + overallinterface.Score_OnWin).ToString(), ChallengeSupport.FinishCounter("minigame_Boxing"));
		Assert.Equal("game_challengemap", SceneManager.GetActiveScene().name);
		// The saved result has the form status:score, here the status "finished" and the score
		// 300.
		Assert.Equal("finished:300", ChallengeSupport.Saved(Boxing));
	}

	// minigame_Boxing: GameManager with the state, difficulty, timer, score, pause and content scripts; the shooter with its combo meter.
	static void BoxingScene()
	{
		// GameManager is a root object that carries every game-wide Boxing script, so the
		// references set below can point at it.
		GameObject gm = ChallengeSupport.Child(null, "GameManager");
		gm.AddComponent<Boxing_GameState>();
		gm.AddComponent<Boxing_GameTimer>().timerInText = Add<Text>("UI/Timer");
		gm.AddComponent<Boxing_Difficulty>().timerText = Add<Text>("UI/Timer");
		gm.AddComponent<Boxing_Score>().scoreText = Add<Text>("UI/Score");
		Boxing_Pauze pause = gm.AddComponent<Boxing_Pauze>();
		pause.leftPunchButton = Add<Button>("UI/Left");
		pause.rightPunchButton = Add<Button>("UI/Right");
		// An empty array gives the start script nothing to switch on once the resources have
		// loaded.
		gm.AddComponent<Boxing_StartGameWhenResourcesAreLoaded>().gameObjectsToEnable = new GameObject[0];
		Boxing_CreateContentWithImagesAndSound content = gm.AddComponent<Boxing_CreateContentWithImagesAndSound>();
		content.background = Add<MeshRenderer>("Background");
		content.boostEffectMaterial = new Material(Shader.Find("Standard"));
		content.customBallImage = new Material(Shader.Find("Standard"));
		// The ball object is created inactive, so it takes no part in play until the content
		// script uses it.
		content.customBallImageGameObject = Inactive("Ball");
		content.jukeboxWithoutPitchEffect = Add<AudioSource>("Jukebox");
		content.startSound = Add<Boxing_StartSound>("Sounds");
		content.endSound = Add<Boxing_EndSound>("Sounds");
		Add<AudioSource>("Sounds");
		Boxing_ShootingScript shooter = Add<Boxing_ShootingScript>("Shooter");
		// The glove is made with a Rigidbody and then registered through Host.MakePrefab, so the
		// shooter can spawn copies of it.
		shooter.projectilePrefab = new GameObject("Glove");
		shooter.projectilePrefab.AddComponent<Rigidbody>();
		Host.MakePrefab(shooter.projectilePrefab);
		shooter.scoreManager = gm.GetComponent<Boxing_Score>();
		// The combo controller and its taps-per-second counter are added under "Shooter", and the
		// score and timer texts go under "UI".
		shooter.comboController = Add<Boxing_ComboMeterController>("Shooter");
		shooter.comboController.TPS = Add<Boxing_TapsPerSecondCounter>("Shooter");
		shooter.comboController.TPS.TPSText = Add<Text>("UI/TPS");
		shooter.comboController.boostText = Add<Text>("UI/Boost");
		shooter.comboController.comboAnimation = ChallengeSupport.Child(null, "Combo");
		// The end script gets the shooter, the pause button and the end sound; the test later
		// checks that the shooter is disabled once the state reaches End.
		Boxing_EndGame end = gm.AddComponent<Boxing_EndGame>();
		end.shooter = shooter;
		end.PauzeButton = ChallengeSupport.Child(null, "UI/Pause");
		end.endSound = content.endSound;
		gm.AddComponent<Boxing_ShowEndScreen>();
		Boxing_StartGame start = gm.AddComponent<Boxing_StartGame>();
		start.multitouchWarning = ChallengeSupport.Child(null, "UI/Warning");
		start.leftPunchButton = pause.leftPunchButton.gameObject;
		start.rightPunchButton = pause.rightPunchButton.gameObject;
		start.shooting = shooter;
		start.gameTimer = gm.GetComponent<Boxing_GameTimer>();
		// The limiter holds both punch buttons, so many touches at once can turn them off; the
		// Boxing test checks this with three touches.
		Boxing_MultiTouchLimiter limiter = gm.AddComponent<Boxing_MultiTouchLimiter>();
		limiter.leftPunchButton = pause.leftPunchButton;
		limiter.rightPunchButton = pause.rightPunchButton;
		limiter.warningAnimation = Add<Animator>("UI/Warning");
	}

	/// <summary>
	/// Each punch first records one tap on the taps-per-second counter, then calls Punch, then
	/// steps one frame, so 15 punches take 15 frames and the combo meter sees one tap in each.
	/// </summary>
	static void Punch(int times)
	{
		Boxing_ShootingScript shooter = Object.FindObjectOfType<Boxing_ShootingScript>();
		for (int i = 0; i < times; i++)
		{
			shooter.comboController.TPS.AddOneTap();
			shooter.Punch();
			Host.Frame();
		}
	}

	/// <summary>
	/// Boxing runs from TapToStart to Playing, and its punches raise the combo level. The score
	/// passes to the host one frame later. Three touches turn off the buttons, the options pause
	/// the timer, and time-out ends the game with the fail bonus.
	/// </summary>
	[Fact]
	public void BoxingPunchesAddTheComboLevelUntilTimeOut()
	{
		Open(Boxing, "minigame_Boxing", BoxingScene, "boxing");
		WaitLoaded();
		Link.StartGame();
		// After StartGame the Boxing state reaches TapToStart within the limit, once the content
		// script has run.
		Assert.True(Host.RunUntil(() => Boxing_GameState.Instance.currentState == Boxing_GameState.State.TapToStart, 5));
		// The content script puts the challenge's first custom sound into the jukebox AudioSource.
		Assert.Equal(TaltanoScript.CustomSounds[0], GameObject.Find("Jukebox").GetComponent<AudioSource>().clip);
		Boxing_GameState.Instance.SetCurrentStateToStart();
		Host.Frame();
		Assert.Equal(Boxing_GameState.State.Playing, Boxing_GameState.Instance.currentState);
		Punch(15);
		// After 15 quick taps the combo level must lie between 3 and 5 inclusive.
		Assert.InRange(Object.FindObjectOfType<Boxing_ComboMeterController>().currentComboLevel, 3, 5);
		int taps = GameObject.Find("GameManager").GetComponent<Boxing_Score>().currentAmountOfTaps;
		// Each punch with a combo adds more than one tap, so after 15 punches the count is above
		// 15.
		Assert.True(taps > 15, "combo adds more than one a punch: " + taps);
		Host.Frame();
		// The score reaches the host one frame after the punches, so the frame above has to come
		// before this check.
		Assert.Equal(taps, Link.Score);
		// Three touches begin in the same frame with ids 0, 1 and 2 at different positions.
		Host.SetTouches(Host.MakeTouch(0, Vector2.zero, TouchPhase.Began), Host.MakeTouch(1, Vector2.one, TouchPhase.Began), Host.MakeTouch(2, Vector2.one * 2, TouchPhase.Began));
		Host.Frame();
		// The multitouch limiter must have made the left punch button non-interactable.
		Assert.False(GameObject.Find("UI/Left").GetComponent<Button>().interactable);
		Host.ClearTouches();
		Host.Frame();
		Boxing_Pauze pause = Object.FindObjectOfType<Boxing_Pauze>();
		Link.ToggleOptions();
		// Both the host's options and the game's own pause are turned on before time passes.
		pause.TogglePauze();
		Host.RunFor(3);
		// With the options open and the game paused, the timer text must read "14" after three
		// seconds.
		Assert.Equal("14", GameObject.Find("UI/Timer").GetComponent<Text>().text);
		Link.ToggleOptions();
		Host.Frame();
		// Closing the options also clears the game's own pause, even though TogglePauze was called
		// as well.
		Assert.False(pause.isGamePauzed);
		Assert.True(Host.RunUntil(() => Boxing_GameState.Instance.currentState == Boxing_GameState.State.End, 20));
		Host.Frame();
		Assert.False(Object.FindObjectOfType<Boxing_ShootingScript>().isEnabled);
		// Time-out counts as a fail, so the finish counter shows taps + Score_OnFail, and the
		// saved score is the tap count.
		Assert.Equal((taps + overallinterface.Score_OnFail).ToString(), ChallengeSupport.FinishCounter("minigame_Boxing"));
		Assert.EndsWith(":" + taps, ChallengeSupport.Saved(Boxing));
	}

	/// <summary>
	/// Makes a UI-style prefab. It has a RectTransform, the given components added in order, and is
	/// registered with Host.MakePrefab.
	/// </summary>
	static GameObject Prefab(string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		foreach (System.Type t in components) go.AddComponent(t);
		Host.MakePrefab(go);
		return go;
	}

	// minigame_whackem: state, points, spawner, difficulty, timer and health on "Manager"; the easy field's six holes.
	static void WhackemScene()
	{
		// Manager is the root object for all game-wide Whackem scripts; the holes and their fields
		// are separate objects.
		GameObject m = ChallengeSupport.Child(null, "Manager");
		m.AddComponent<whackem_GameState>();
		whackem_PointsManager points = m.AddComponent<whackem_PointsManager>();
		points.scoreText = Add<Text>("UI/Score");
		GameObject hammer = Prefab("Hammer");
		GameObject popup = Prefab("Popup");
		ChallengeSupport.Child(popup, "Text").AddComponent<Text>();
		// The item that is spawned into holes has its image, animator, tap script and timed return
		// to its hole.
		GameObject item = Prefab("Item", typeof(Image), typeof(Animator), typeof(Whackem_ObjectTapped), typeof(Whackem_GoBackInHoleAfterTime));
		// One hammer prefab serves as both the colourful and the grey hammer.
		item.GetComponent<Whackem_ObjectTapped>().colorfullHammerPrefab = item.GetComponent<Whackem_ObjectTapped>().greyHammerPrefab = hammer;
		item.GetComponent<Whackem_ObjectTapped>().pointsPopupPrefab = popup;
		// Each spawned item stays above ground for 3 seconds before it goes back into its hole;
		// the spawn-list test relies on this.
		item.GetComponent<Whackem_GoBackInHoleAfterTime>().durationToBeAboveGround = 3;
		whackem_Spawner spawner = m.AddComponent<whackem_Spawner>();
		spawner.spawnableObject = item;
		Whackem_CreateContentWithImagesAndSound content = m.AddComponent<Whackem_CreateContentWithImagesAndSound>();
		// The three kind templates are inactive. Index i is cast to SpawnableObjects, so 0, 1 and
		// 2 must match mole, enemy and bonus in the assignments below.
		GameObject[] kinds = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			kinds[i] = Inactive("Kinds/" + i);
			kinds[i].AddComponent<Image>();
			kinds[i].AddComponent<Whackem_ObjectTapped>().objectType = (whackem_Spawner.SpawnableObjects)i;
		}
		content.mole = spawner.mole = kinds[0];
		content.enemy = spawner.enemy = kinds[1];
		content.bonus = spawner.bonus = kinds[2];
		content.background = Add<Image>("Background");
		content.jukebox = Add<AudioSource>("Background");
		whackem_DifficultyManager difficulty = m.AddComponent<whackem_DifficultyManager>();
		difficulty.spawnManager = spawner;
		difficulty.pointsManager = points;
		difficulty.holeManager = m.AddComponent<Whackem_HoleManager>();
		// All four fields start inactive. Only the easy field gets holes, because Open sets the
		// difficulty to Easy.
		difficulty.holefield_easy = Inactive("Field/Easy");
		difficulty.holefield_medium = Inactive("Field/Medium");
		difficulty.holefield_hard = Inactive("Field/Hard");
		difficulty.holefield_extreme = Inactive("Field/Extreme");
		// Six holes are made on the easy field; the test checks that the hole manager finds all
		// six.
		for (int i = 0; i < 6; i++)
		{
			GameObject hole = ChallengeSupport.Child(difficulty.holefield_easy, "Hole" + i);
			hole.AddComponent<RectTransform>();
			hole.AddComponent<AudioSource>();
			hole.AddComponent<whackem_hole>();
			Whackem_TapOnHole tap = hole.AddComponent<Whackem_TapOnHole>();
			tap.hammerPrefab = hammer;
			tap.pointsPopupPrefab = popup;
		}
		m.AddComponent<Whackem_WaitForLoadingImagesAndSound>();
		m.AddComponent<Whackem_TapToStart>().tapToStartPanel = Inactive("UI/TapToStart");
		// The game lasts 60 seconds unless a test changes timeToPlay before StartGame.
		whackem_GameTimer timer = m.AddComponent<whackem_GameTimer>();
		timer.timeToPlay = 60;
		timer.timerText = Add<Text>("UI/Timer");
		timer.objectSpawner = spawner;
		// One Animator serves as both the time-left and the time-flash animation.
		timer.timeLeftAnimation = timer.timeFlashAnimation = Add<Animator>("UI/Timer");
		timer.timerLine = Add<Image>("UI/Line").GetComponent<RectTransform>();
		Whackem_PlayerHealth health = m.AddComponent<Whackem_PlayerHealth>();
		health.health_1 = Add<Image>("UI/H1");
		health.health_2 = Add<Image>("UI/H2");
		health.health_3 = Add<Image>("UI/H3");
		// One particle system serves all three health images.
		health.health_1_particleSystem = health.health_2_particleSystem = health.health_3_particleSystem = Add<ParticleSystem>("UI/H1");
		m.AddComponent<Whackem_GameEnd>().spawner = spawner;
	}

	/// <summary>
	/// Waits, up to the limit, for a spawned item of the given type whose parent carries a
	/// whackem_hole. This leaves out the Kinds templates and the prefab. If the wait runs out, null
	/// is returned, because the RunUntil result is not checked.
	/// </summary>
	static Whackem_ObjectTapped Popped(whackem_Spawner.SpawnableObjects type)
	{
		Whackem_ObjectTapped found = null;
		Host.RunUntil(() => (found = Object.FindObjectsOfType<Whackem_ObjectTapped>().FirstOrDefault(o => o.transform.parent != null && o.transform.parent.GetComponent<whackem_hole>() != null && o.objectType == type)) != null, 20);
		return found;
	}

	/// <summary>
	/// Three moles give 10 points each, so the score is 30. Each tap on an empty hole takes off 5,
	/// so three misses give 30 - 3*5 = 15. The third miss also ends the game, and the saved score
	/// is 15.
	/// </summary>
	[Fact]
	public void WhackemScoresTapsByTheDifficultyTableUntilThreeHits()
	{
		Open(Whackem, "minigame_whackem", WhackemScene, "whackem");
		WaitLoaded();
		Link.StartGame();
		Assert.True(Host.RunUntil(() => whackem_GameState.instance.currentGameState == whackem_GameState.GameState.TapToStart, 5));
		Assert.Equal(6, GameObject.Find("Manager").GetComponent<Whackem_HoleManager>().holes.Length);
		Object.FindObjectOfType<Whackem_TapToStart>().UserPressedTapToStartPanel();
		Host.Frame();
		Assert.Equal(whackem_GameState.GameState.Playing, whackem_GameState.instance.currentGameState);
		for (int i = 0; i < 3; i++)
		{
			Whackem_ObjectTapped mole = Popped(whackem_Spawner.SpawnableObjects.mole);
			whackem_hole hole = mole.transform.parent.GetComponent<whackem_hole>();
			Host.Frame();
			mole.ObjectHasBeenTapped();
			// Tapping a mole frees its hole at once, before any frame passes.
			Assert.False(hole.isBeingUsed);
			Host.Frame();
		}
		Assert.Equal(30, Link.Score);
		Assert.Equal("30", GameObject.Find("UI/Score").GetComponent<Text>().text);
		for (int i = 0; i < 3; i++)
		{
			// Each miss taps whichever hole is empty at that moment; an empty hole counts as a
			// miss.
			whackem_hole free = Object.FindObjectsOfType<whackem_hole>().First(h => !h.isBeingUsed);
			free.GetComponent<Whackem_TapOnHole>().UserTappedOnHole();
		}
		Assert.Equal(15, Link.Score);
		Assert.Equal(whackem_GameState.GameState.End, whackem_GameState.instance.currentGameState);
		ChallengeSupport.FinishCounter("minigame_whackem");
		Assert.EndsWith(":15", ChallengeSupport.Saved(Whackem));
	}

	/// <summary>
	/// A miss at score 0 must leave the shown score at "0".
	/// </summary>
	[Fact]
	public void WhackemAMissBeforeAnyPointShowsZero()
	{
		Open(Whackem, "minigame_whackem", WhackemScene, "whackem");
		WaitLoaded();
		Link.StartGame();
		Assert.True(Host.RunUntil(() => whackem_GameState.instance.currentGameState == whackem_GameState.GameState.TapToStart, 5));
		Object.FindObjectOfType<Whackem_TapToStart>().UserPressedTapToStartPanel();
		Host.Frame();
		Object.FindObjectsOfType<whackem_hole>().First(h => !h.isBeingUsed).GetComponent<Whackem_TapOnHole>().UserTappedOnHole();
		Assert.Equal("0", GameObject.Find("UI/Score").GetComponent<Text>().text);
	}

	/// <summary>
	/// The camera is tagged MainCamera so Camera.main finds it. It is orthographic, size 5, and
	/// sits at z = -10 in front of the z = 0 sprites. It is returned so callers can use its name as
	/// a path or change it.
	/// </summary>
	static Camera GameCamera()
	{
		GameObject cam = ChallengeSupport.Child(null, "Main Camera");
		cam.tag = "MainCamera";
		Camera c = cam.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 5;
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<AudioSource>();
		return c;
	}

	/// <summary>
	/// Makes a root sprite object with a SpriteRenderer and the given components. Templates are
	/// passed active = false, so only their copies show.
	/// </summary>
	static GameObject Sprite2D(string path, bool active, params System.Type[] components)
	{
		GameObject go = ChallengeSupport.Child(null, path);
		go.AddComponent<SpriteRenderer>();
		foreach (System.Type t in components) go.AddComponent(t);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Clicks the screen point where Camera.main sees the object, then steps one frame so the click
	/// is handled.
	/// </summary>
	static void Tap(GameObject go)
	{
		Host.Click(Camera.main.WorldToScreenPoint(go.transform.position));
		Host.Frame();
	}

	// xbaill-mainscene: the ScriptContainer, the camera with its slap sound, the attacker, friendly, target and slap templates.
	static void SlapScene()
	{
		// The slap sound sits under the camera object, at the path "Main Camera/SlapSound".
		Add<AudioSource>(GameCamera().name + "/SlapSound");
		Add<Image>("Canvas/Background");
		Add<Text>("Canvas/Score");
		XbillMainScript main = Add<XbillMainScript>("ScriptContainer");
		// The nasty, friendly, target and slap objects are inactive templates for XbillMainScript
		// to copy.
		main.nastyOne = Sprite2D("nasty", false, typeof(BoxCollider2D), typeof(xbillmoveToTarget));
		main.friendlyOne = Sprite2D("bobama", false, typeof(BoxCollider2D), typeof(xbillmoveToTarget), typeof(AudioSource));
		main.target = Sprite2D("target", false, typeof(PolygonCollider2D), typeof(AudioSource), typeof(xbillendtrigger));
		main.Slap = Sprite2D("SlapAnim", false, typeof(Animator));
	}

	/// <summary>
	/// Returns an active copy of the named template. A copy is a moving object whose name starts
	/// with the name and contains "Clone", so the template itself is never picked. It returns null
	/// if none appears within the limit.
	/// </summary>
	static GameObject Attacker(string name)
	{
		GameObject found = null;
		Host.RunUntil(() => (found = Object.FindObjectsOfType<xbillmoveToTarget>().Select(m => m.gameObject).FirstOrDefault(g => g.name.StartsWith(name) && g.name.Contains("Clone"))) != null, 20);
		return found;
	}

	/// <summary>
	/// Tapping a nasty attacker destroys it and adds 4 points. Setting the score to 248 and tapping
	/// once more gives 252, which passes 250, so the challenge is saved as "finished:252".
	/// </summary>
	[Fact]
	public void SlapScoresTappedAttackersAndWinsAt250()
	{
		Open(Slap, "xbaill-mainscene", SlapScene, "slap");
		WaitLoaded();
		// The builder makes one target template, yet two objects whose names start with "target"
		// and carry xbillendtrigger must exist after loading.
		Assert.Equal(2, Object.FindObjectsOfType<xbillendtrigger>().Count(t => t.name.StartsWith("target")));
		Link.StartGame();
		GameObject nasty = Attacker("nasty");
		Assert.NotNull(nasty.GetComponent<xbillmoveToTarget>().target);
		Vector3 from = nasty.transform.position;
		Host.Frame();
		// One frame must move the attacker toward its target.
		Assert.NotEqual(from, nasty.transform.position);
		Tap(nasty);
		// Unity's == treats a destroyed object as null, so this checks that the tap destroyed the
		// attacker.
		Assert.True(nasty == null);
		Assert.Equal(4, Link.Score);
		Host.Frame();
		// The score text is updated on the next frame and padded to five digits: 4 becomes
		// "00004".
		Assert.Equal("00004", GameObject.Find("Score").GetComponent<Text>().text);
		Link.Score = 248;
		Tap(Attacker("nasty"));
		Assert.Equal(252, Link.Score);
		ChallengeSupport.FinishCounter("xbaill-mainscene");
		Assert.Equal("finished:252", ChallengeSupport.Saved(Slap));
	}

	// mavoid_main scene: the ScriptContainer with the ship "SS", the alien and friend templates, the background and the explosion.
	static void AvoidScene()
	{
		// The ship "SS" gets only a Rigidbody2D and a SpriteRenderer here. The test still expects
		// a non-trigger PolygonCollider2D on it after loading.
		GameCamera();
		MainAvoidScript main = Add<MainAvoidScript>("ScriptContainer");
		main.scoreText = Add<Text>("Canvas/Score");
		main.backgrounds = new System.Collections.Generic.List<GameObject>();
		main.spaceShip = Sprite2D("SS", true, typeof(Rigidbody2D));
		main.spaceShip.tag = "avoid_spaceship";
		main.spaceShip.transform.position = new Vector3(0, -3, 0);
		main.alien = Sprite2D("alien", false, typeof(AudioSource), typeof(avoidalienscript));
		main.Friend = Sprite2D("friend", false, typeof(AudioSource), typeof(avoidalienscript));
		// Both templates point back to the main script, and their copies keep that reference.
		main.alien.GetComponent<avoidalienscript>().mainAvoidScript = main.Friend.GetComponent<avoidalienscript>().mainAvoidScript = main;
		main.background = Sprite2D("background", true);
		main.Kaboom = Sprite2D("Kaboom", false, typeof(kaboom));
		ChallengeSupport.Child(main.Kaboom, "blast").AddComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Sends one touch that begins at fromX and then moves to fromX and to toX, each at screen y =
	/// 100 with one frame per step. The touch is then cleared without an Ended phase.
	/// </summary>
	static void Drag(float fromX, float toX)
	{
		Host.SetTouches(Host.MakeTouch(0, new Vector2(fromX, 100), TouchPhase.Began));
		Host.Frame();
		foreach (float x in new[] { fromX, toX })
		{
			Host.SetTouches(Host.MakeTouch(0, new Vector2(x, 100), TouchPhase.Moved));
			Host.Frame();
		}
		Host.ClearTouches();
	}

	/// <summary>
	/// Dragging 100 to 300 pixels moves the ship more than 0.5 units to the right. The score stays
	/// 0 until the swipe container is touched, and is 2 after 2.5 seconds of play. A friend adds 10
	/// and leaves a Kaboom copy, and an alien ends the game.
	/// </summary>
	[Fact]
	public void AvoidScoresTimeAndFriendsUntilAnAlienHits()
	{
		Open(Avoid, "mavoid_main scene", AvoidScene, "avoid");
		WaitLoaded();
		Link.StartGame();
		GameObject ship = GameObject.Find("SS");
		Collider2D shipCollider = ship.GetComponent<PolygonCollider2D>();
		Assert.False(shipCollider.isTrigger);
		float x = ship.transform.position.x;
		Drag(100, 300);
		Assert.True(ship.transform.position.x > x + 0.5f, "the ship follows the finger");
		Host.RunFor(3);
		Assert.Equal(0, Link.Score);
		// Time only scores after this call, so the three seconds before it leave the score at 0.
		Object.FindObjectOfType<MainAvoidScript>().SwipeToAvoidContainerTouched();
		Host.RunFor(2.5f);
		Assert.Equal(2, Link.Score);
		GameObject friend = Attacker2("friend");
		int before = Link.Score;
		// SendMessage calls the friend's trigger handler directly with the ship's collider, so no
		// physics contact is needed.
		friend.SendMessage("OnTriggerEnter2D", shipCollider);
		Assert.Equal(before + 10, Link.Score);
		Assert.NotNull(GameObject.Find("Kaboom(Clone)"));
		GameObject alien = Attacker2("alien");
		Assert.True(alien.transform.position.y < 6);
		int score = Link.Score;
		alien.SendMessage("OnTriggerEnter2D", shipCollider);
		Assert.True(Link.EndGameOptionsShown);
		ChallengeSupport.FinishCounter("mavoid_main scene");
		// The saved score may be above the score read before the hit, by up to 20, to allow for
		// points added between reading it and the end.
		Assert.InRange(int.Parse(ChallengeSupport.Saved(Avoid).Split(':')[1]), score, score + 20);
	}

	/// <summary>
	/// Same search as Attacker, but for avoidalienscript copies. It asserts that one appears within
	/// a limit of 90.
	/// </summary>
	static GameObject Attacker2(string name)
	{
		GameObject found = null;
		Assert.True(Host.RunUntil(() => (found = Object.FindObjectsOfType<avoidalienscript>().Select(m => m.gameObject).FirstOrDefault(g => g.name.StartsWith(name) && g.name.Contains("Clone"))) != null, 90), name + " falls");
		return found;
	}

	// mcollect_main scene: the ScriptContainer with the managers, ship "SS", alien/friend templates, items container and the friend-line spawner; "Boom" is the missed friend's effect.
	static void CollectScene()
	{
		// The camera is used three times: by the main script, by the camera shake and by the
		// friend-line spawner.
		Camera cam = GameCamera();
		GameObject sc = ChallengeSupport.Child(null, "ScriptContainer");
		MainCollectScript main = sc.AddComponent<MainCollectScript>();
		sc.AddComponent<collect_DifficultyManager>();
		sc.AddComponent<collect_ScoreManager>();
		sc.AddComponent<AudioSource>();
		sc.AddComponent<Collect_Jukebox>();
		Collect_EnemyHitEffectManager hit = sc.AddComponent<Collect_EnemyHitEffectManager>();
		hit.enemyImageHitEffect = Add<Image>("Canvas/Hit");
		hit.enemyHitEffectAnimator = Add<Animator>("Canvas/Hit");
		hit.hitEnemyEffect = hit.enemyImageHitEffect.gameObject;
		main.mainGameCamera = cam;
		main.scoreText = Add<Text>("Canvas/Score");
		main.backgrounds = new System.Collections.Generic.List<GameObject>();
		main.itemsContainer = ChallengeSupport.Child(null, "Items").transform;
		main.spaceShip = Sprite2D("SS", true, typeof(PolygonCollider2D));
		main.background = Sprite2D("background", true, typeof(collect_fitScreen));
		main.Kaboom = Sprite2D("Kaboom", false, typeof(collect_kaboom));
		ChallengeSupport.Child(main.Kaboom, "blast").AddComponent<SpriteRenderer>();
		// Boom is the effect for a missed friend. It starts inactive, and the Collect test waits
		// for it to appear.
		GameObject boom = Sprite2D("Boom", false, typeof(collect_bouncebackBoomEffect));
		collect_bouncebackBoomEffect effect = boom.GetComponent<collect_bouncebackBoomEffect>();
		effect.mainCollectScript = main;
		effect.explosion = Inactive("Explosion");
		effect.explosionAnimator = effect.explosion.AddComponent<Animator>();
		effect.cameraShake = cam.gameObject.AddComponent<collect_CameraShake>();
		effect.cameraShake.mainGameCamera = cam;
		// The exploder uses the same items container as the main script, so it reaches every
		// falling item.
		effect.otherObjectsExploder = sc.AddComponent<collect_ExplodeAllObjectsInContainer>();
		effect.otherObjectsExploder.itemsContainer = main.itemsContainer;
		GameObject explosion = Prefab("ItemExplosion");
		GameObject part = ChallengeSupport.Child(explosion, "Part");
		part.AddComponent<Animator>();
		part.AddComponent<AudioSource>();
		part.AddComponent<collect_AnimatedExplosion_RandomExplode>();
		effect.otherObjectsExploder.ExplosionPrefab = explosion;
		// The alien and friend templates are built the same way. Each gets the main script, the
		// hit effect and the Boom effect.
		foreach (string name in new[] { "alien", "friend" })
		{
			collect_alienscript item = Sprite2D(name, false, typeof(AudioSource), typeof(collect_alienscript)).GetComponent<collect_alienscript>();
			item.mainCollectScript = main;
			item.enemyHitEffect = hit;
			item.specialEffectFriendExplosion = boom;
			if (name == "alien") main.alien = item.gameObject; else main.Friend = item.gameObject;
		}
		// The friend-line spawner copies the same friend template that MainCollectScript holds.
		main.friendLineSpawner = Add<collect_FriendLineSpawner>("FriendLine");
		main.friendLineSpawner.mainCollect = main;
		main.friendLineSpawner.mainCamera = cam;
		main.friendLineSpawner.friendPrefab = main.Friend;
		main.friendLineSpawner.itemsContainer = main.itemsContainer;
	}

	/// <summary>
	/// Waits, with a limit of 90, for a copy of the named template whose SpriteRenderer is enabled.
	/// It then steps one frame before returning that copy.
	/// </summary>
	static GameObject Falling(string name)
	{
		GameObject found = null;
		Assert.True(Host.RunUntil(() => (found = Object.FindObjectsOfType<collect_alienscript>().Select(m => m.gameObject).FirstOrDefault(g => g.name.StartsWith(name) && g.name.Contains("Clone") && g.GetComponent<SpriteRenderer>().enabled)) != null, 90), name + " falls");
		Host.Frame();
		return found;
	}

	/// <summary>
	/// A friend adds 3, and an alien takes the score from 3 to 0. From 22, a friend gives 25, shown
	/// as "00025", and the falling speed goes up. A missed friend brings Boom, its explosion ends
	/// the game, and the result is saved as "played:25", not "finished".
	/// </summary>
	[Fact]
	public void CollectFriendsAddAliensSubtractAndAMissedFriendEndsIt()
	{
		Open(Collect, "mcollect_main scene", CollectScene, "collect");
		WaitLoaded();
		Link.StartGame();
		Object.FindObjectOfType<MainCollectScript>().SwipeToAvoidContainerTouched();
		Collider2D ship = GameObject.Find("SS").GetComponent<PolygonCollider2D>();
		Falling("friend").SendMessage("OnTriggerEnter2D", ship);
		Assert.Equal(3, Link.Score);
		Falling("alien").SendMessage("OnTriggerEnter2D", ship);
		Assert.Equal(0, Link.Score);
		// The speed is read before the next catch, so the check below shows that catching a friend
		// raised it.
		float speed = collect_DifficultyManager.instance.currentSpeedOfFallingItems;
		Link.Score = 22;
		Falling("friend").SendMessage("OnTriggerEnter2D", ship);
		Host.Frame();
		Assert.Equal("00025", GameObject.Find("Canvas/Score").GetComponent<Text>().text);
		Assert.True(collect_DifficultyManager.instance.currentSpeedOfFallingItems > speed, "the game speeds up");
		Assert.True(Host.RunUntil(() => GameObject.Find("Boom") != null, 60), "a missed friend explodes");
		Host.Frame();
		GameObject.Find("Boom").GetComponent<collect_bouncebackBoomEffect>().DoExplosionEffect();
		// The explosion takes time, so 2.2 seconds pass before the end options must be shown.
		Host.RunFor(2.2f);
		Assert.True(Link.EndGameOptionsShown);
		ChallengeSupport.FinishCounter("mcollect_main scene");
		Assert.Equal("played:25", ChallengeSupport.Saved(Collect));
	}

	// FlappyTaltano_MainScene: the ScriptContainer (GlobalScript) with the bird (CollisionDetect, its BlastCircle), floors, background and obstacles.
	static void FlapScene()
	{
		// GlobalScript gets the camera object, the bird with its collision script and blast
		// circle, the floors, the background, both obstacles and both texts.
		GlobalScript main = Add<GlobalScript>("ScriptContainer");
		main.MyCamera = GameCamera().gameObject;
		main.PlayItem = Sprite2D("Bird", true, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(ParticleSystem), typeof(CollisionDetect));
		// The bird's sprite is a 4 by 4 texture with the name "reddragon_0" set on it.
		Sprite frame = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		frame.name = "reddragon_0";
		main.PlayItem.GetComponent<SpriteRenderer>().sprite = frame;
		main.PlayItem.GetComponent<CollisionDetect>().BlastCircle = ChallengeSupport.Child(main.PlayItem, "BlastCircle");
		main.PlayItem.GetComponent<CollisionDetect>().BlastCircle.AddComponent<SpriteRenderer>();
		main.PlayItem.GetComponent<CollisionDetect>().BlastCircle.AddComponent<AudioSource>();
		main.TopFloor = Sprite2D("TopGround", true);
		main.BottomFloor = Sprite2D("BottomGround", true, typeof(BoxCollider2D));
		main.BackgroundImage = Sprite2D("Background", true);
		main.BottomObstacle = Sprite2D("BottomObstacle", true);
		main.TopObstacle = Sprite2D("TopObstacle", true);
		main.CountdownText = Add<Text>("Canvas/Countdown");
		main.ScoreText = Add<Text>("Canvas/Score");
	}

	/// <summary>
	/// During the countdown the bird stays kinematic, and it starts flying within 6 seconds. A tap
	/// gives it an upward velocity. After 4.1 seconds the score is 10, shown as "00010". Hitting
	/// the bottom ground plays its particles, shows the options panel at once, and shows the end
	/// options within 1.1 seconds.
	/// </summary>
	[Fact]
	public void FlapTapsStartTheFlightScoreGoesToTheHostAndACrashEndsIt()
	{
		Open(Flap, "FlappyTaltano_MainScene", FlapScene, "flap");
		WaitLoaded();
		Link.StartGame();
		GameObject bird = GameObject.Find("Bird");
		Host.Frame();
		Assert.True(bird.GetComponent<Rigidbody2D>().isKinematic, "counts down first");
		Assert.True(Host.RunUntil(() => !bird.GetComponent<Rigidbody2D>().isKinematic, 6), "the countdown starts the flight");
		Assert.Equal(0, Link.Score);
		// The tap lasts one frame with a Began touch and is then cleared.
		Host.SetTouches(Host.MakeTouch(0, new Vector2(10, 10), TouchPhase.Began));
		Host.Frame();
		Host.ClearTouches();
		Host.Frame();
		Assert.False(bird.GetComponent<Rigidbody2D>().isKinematic);
		Assert.True(bird.GetComponent<Rigidbody2D>().velocity.y > 0, "the tap flaps");
		Host.RunFor(4.1f);
		Assert.Equal(10, Link.Score);
		Assert.Equal("00010", GameObject.Find("Canvas/Score").GetComponent<Text>().text);
		Assert.NotNull(GameObject.Find("Obstacle"));
		// Host.MakeCollision2D builds the collision data for the bottom floor's collider, and
		// SendMessage hands it to the bird's handler.
		bird.SendMessage("OnCollisionEnter2D", Host.MakeCollision2D(GameObject.Find("BottomGround").GetComponent<BoxCollider2D>()));
		Assert.True(bird.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Link.IsOptionsPanelShown);
		Host.RunFor(1.1f);
		Assert.True(Link.EndGameOptionsShown);
		ChallengeSupport.FinishCounter("FlappyTaltano_MainScene");
		Assert.EndsWith(":10", ChallengeSupport.Saved(Flap));
	}

	// A mini-game whose pictures lie where no Speeds.txt is gets none of the last one's speeds; one without
	// pictures loads without an error.
	[Fact]
	public void HostTakesNoOldSpeedsAndLoadsWithoutPictures()
	{
		// The first load reads the sample challenge's speeds, including 0.5 at index 2 as checked
		// in the first test.
		Open(Boxing, "minigame_Boxing", () => { });
		WaitLoaded();
		// The builder runs after the challenge node is filled in, so it can point the first image
		// path at a folder. AnimationDurations[2] must then be 0, not the 0.5 left from before.
		Open(Boxing, "minigame_Boxing", () => overallinterface.challenge.SelectSingleNode("ImagePaths/Path").InnerText = @"Sample\ChallengeMap\Games\Trip\Challenges\C13\SwipingImage_0.png");
		WaitLoaded();
		Assert.Equal(0f, Link.AnimationDurations[2]);
		int errors = 0;
		// The counter is added only here, so only exceptions from the third load are counted.
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) errors++; };
		// Removing every ImagePaths node leaves a challenge with no pictures, and it must load
		// without any exception.
		Open(Boxing, "minigame_Boxing", () => { foreach (System.Xml.XmlNode n in overallinterface.challenge.SelectNodes("ImagePaths")) overallinterface.challenge.RemoveChild(n); });
		WaitLoaded();
		Assert.Equal(0, errors);
	}

	/// <summary>
	/// Reset reloads the Boxing scene. The first host is destroyed, and the new one starts as
	/// already started. Skip then ends with the score plus Score_OnFail and a status other than
	/// "finished".
	/// </summary>
	[Fact]
	public void OptionsPanelContinuesResetsAndSkips()
	{
		Open(Boxing, "minigame_Boxing", () => { });
		WaitLoaded();
		Link.StartGame();
		TaltanoLinkScript first = Link;
		first.ToggleOptions();
		Host.Frame();
		OptionsPanelScript options = GameObject.Find("OptionsChoicePanel").GetComponent<OptionsPanelScript>();
		options.OnResetButtonPressed();
		// Unity's == reports the old host as null once the reload has destroyed it.
		Assert.True(Host.RunUntil(() => first == null, 5), "reset reloads the scene");
		Assert.Equal("minigame_Boxing", SceneManager.GetActiveScene().name);
		Assert.True(Link.GameStarted, "the start screen is not shown again");
		Link.Score = 120;
		Link.ToggleOptions();
		Assert.True(Link.IsOptionsPanelShown);
		Host.Frame();
		GameObject.Find("OptionsChoicePanel").GetComponent<OptionsPanelScript>().OnSkipButtonPressed();
		// Skipping at 120 gives 120 + Score_OnFail on the finish counter.
		Assert.Equal((120 + overallinterface.Score_OnFail).ToString(), ChallengeSupport.FinishCounter("minigame_Boxing"));
		Assert.EndsWith(":120", ChallengeSupport.Saved(Boxing));
		// The status before ':' has "notfinished" replaced by "x", then must hold no "finished".
		// So "notfinished" passes and "finished" fails.
		Assert.DoesNotContain("finished", ChallengeSupport.Saved(Boxing).Split(':')[0].Replace("notfinished", "x"));
	}

	/// <summary>
	/// A nasty attacker that reaches its target is destroyed. The end options wait for a blink of
	/// up to 3 seconds, then the game is lost with 0 saved.
	/// </summary>
	[Fact]
	public void SlapIsLostWhenAnAttackerReachesATarget()
	{
		Open(Slap, "xbaill-mainscene", SlapScene, "slap");
		WaitLoaded();
		Link.StartGame();
		GameObject nasty = Attacker("nasty");
		GameObject target = nasty.GetComponent<xbillmoveToTarget>().target;
		Host.Frame();
		// The target's trigger handler gets the attacker's collider directly, as if the attacker
		// had reached it.
		target.SendMessage("OnTriggerEnter2D", nasty.GetComponent<BoxCollider2D>());
		Host.Frame();
		Assert.True(nasty == null);
		Assert.False(Link.EndGameOptionsShown);
		Assert.True(Host.RunUntil(() => Link.EndGameOptionsShown, 3), "the target blinks, then the game is lost");
		ChallengeSupport.FinishCounter("xbaill-mainscene");
		Assert.EndsWith(":0", ChallengeSupport.Saved(Slap));
	}

	// PlatformJumper54_Scene: the GameManager (start, pause) and the tagged Player with its controller, death, win and the points counter; the camera follows it.
	static void JumperScene()
	{
		// The player starts inactive and is only turned on through gameObjectsToEnable on the
		// start script. One AudioSource serves as the controller, death and win audio.
		Camera cam = GameCamera();
		cam.gameObject.AddComponent<AudioListener>();
		GameObject player = Sprite2D("Player", false, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(AudioSource));
		player.tag = "Player";
		PlatformJumper_PlayerController controller = player.AddComponent<PlatformJumper_PlayerController>();
		controller.mobileControls = true;
		controller.audioPlayer = player.GetComponent<AudioSource>();
		PlatformJumper_PlayerDeath death = player.AddComponent<PlatformJumper_PlayerDeath>();
		death.cam = cam;
		death.audioPlayerOfPlayer = death.audioPlayerForGameOverSound = controller.audioPlayer;
		death.explosionPrefab = Prefab("Explosion").transform;
		// The camera follows the player with no vertical offset.
		PlatformJumper_FollowTarget follow = cam.gameObject.AddComponent<PlatformJumper_FollowTarget>();
		follow.target = player.transform;
		follow.y_positionOffset = 0;
		PlatformJumper_PointsUpdater points = Add<PlatformJumper_PointsUpdater>("Canvas/Points");
		points.player = player.transform;
		points.txtPoints = Add<Text>("Canvas/Points");
		PlatformJumper_PlayerWin win = player.AddComponent<PlatformJumper_PlayerWin>();
		win.pointsUpdater = points;
		win.audioPlayer = controller.audioPlayer;
		win.cameraAnimation = cam.gameObject.AddComponent<Animator>();
		GameObject gm = ChallengeSupport.Child(null, "GameManager");
		gm.AddComponent<AudioSource>();
		PlatformJumper_PauseGame pause = gm.AddComponent<PlatformJumper_PauseGame>();
		pause.playerController = controller;
		pause.platforms = ChallengeSupport.Child(null, "Platforms").transform;
		gm.AddComponent<PlatformJumper_StartGameWhenResourcesAreLoaded>().gameObjectsToEnable = new[] { player };
	}

	/// <summary>
	/// The player waits kinematic until TogglePause starts it with a first jump. Falling onto a
	/// Platform-tagged collider makes it bounce, and a tilt moves it sideways. A height of 12.5
	/// gives 48 points, the options pause it, and an enemy kills it, which saves 48.
	/// </summary>
	[Fact]
	public void PlatformJumperBouncesTiltsScoresHeightAndAnEnemyEndsIt()
	{
		Open(Jumper, "PlatformJumper54_Scene", JumperScene, "jumper");
		WaitLoaded();
		Link.StartGame();
		Host.Frame();
		GameObject player = GameObject.Find("Player");
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		Host.Frame();
		Assert.True(body.isKinematic, "waits paused");
		GameObject.Find("GameManager").GetComponent<PlatformJumper_PauseGame>().TogglePause();
		Host.Frame();
		Assert.True(body.velocity.y > 0, "the first jump");
		// The platform is made after loading under "Platforms", the object the pause script holds,
		// and is tagged "Platform".
		GameObject platform = Sprite2D("Platforms/P1", true, typeof(BoxCollider2D));
		platform.tag = "Platform";
		// A downward velocity of -3 comes before the collision, so the upward velocity after it
		// shows a bounce.
		body.velocity = new Vector2(0, -3);
		player.SendMessage("OnCollisionEnter2D", Host.MakeCollision2D(platform.GetComponent<BoxCollider2D>()));
		Assert.True(body.velocity.y > 0, "bounces on a platform");
		Host.SetAcceleration(new Vector3(0.5f, 0, 0));
		Host.Frame();
		Assert.True(body.velocity.x > 0, "tilt moves it sideways");
		Host.SetAcceleration(Vector3.zero);
		// Setting the player at y = 12.5 gives a score of 48 after one frame, shown without
		// padding as "48".
		player.transform.position = new Vector3(0, 12.5f, 0);
		Host.Frame();
		Assert.Equal(48, Link.Score);
		Assert.Equal("48", GameObject.Find("Canvas/Points").GetComponent<Text>().text);
		Link.ToggleOptions();
		// Pausing through the options takes two frames before the body is kinematic, and so does
		// resuming.
		Host.Frame();
		Host.Frame();
		Assert.True(body.isKinematic, "the options pause it");
		Link.ToggleOptions();
		Host.Frame();
		Host.Frame();
		Assert.False(body.isKinematic);
		GameObject enemy = Sprite2D("Enemy", true, typeof(BoxCollider2D), typeof(PlatformJumper_KillPlayer));
		// The enemy's trigger handler gets the player's collider, then the player must be
		// destroyed within 2 seconds.
		enemy.SendMessage("OnTriggerEnter2D", player.GetComponent<PolygonCollider2D>());
		Assert.True(Host.RunUntil(() => player == null, 2), "an enemy kills the player");
		Assert.True(Link.EndGameOptionsShown);
		ChallengeSupport.FinishCounter("PlatformJumper54_Scene");
		Assert.EndsWith(":48", ChallengeSupport.Saved(Jumper));
	}

	/// <summary>
	/// An upward speed of 5 set before the options must stay above 3 after they open and close. A
	/// manual pause made after that must keep the body kinematic.
	/// </summary>
	[Fact]
	public void PlatformJumperKeepsItsJumpOverTheOptionsAndAManualPauseHolds()
	{
		Open(Jumper, "PlatformJumper54_Scene", JumperScene, "jumper");
		WaitLoaded();
		Link.StartGame();
		Host.Frame();
		PlatformJumper_PauseGame pause = GameObject.Find("GameManager").GetComponent<PlatformJumper_PauseGame>();
		pause.TogglePause();
		Host.Frame();
		Rigidbody2D body = GameObject.Find("Player").GetComponent<Rigidbody2D>();
		body.velocity = new Vector2(0, 5);
		Link.ToggleOptions();
		Host.Frame();
		Host.Frame();
		Link.ToggleOptions();
		Host.Frame();
		Host.Frame();
		Assert.True(body.velocity.y > 3, "the jump goes on after the options: " + body.velocity.y);
		pause.TogglePause();
		Host.Frame();
		Host.Frame();
		Assert.True(body.isKinematic, "a manual pause holds");
	}

	// The find-items scene: the video player and the GameManager holding the find-item scripts, two items on the video and seven to-find slots.
	static void FindItScene()
	{
		// The video does not start on its own. The test starts it through the setup script.
		MediaPlayerCtrl video = Add<MediaPlayerCtrl>("Video");
		video.m_bAutoPlay = false;
		GameObject gm = ChallengeSupport.Child(null, "GameManager");
		gm.AddComponent<ADS_FindItemInVideo_ImageDataManager>();
		ADS_FindItemInVideo_ImageLinker linker = gm.AddComponent<ADS_FindItemInVideo_ImageLinker>();
		linker.imageLinks = new ADS_FindItemInVideo_ImageLinker.ImageLink[2];
		ADS_FindItemInVideo_ToSearchImagesList list = Add<ADS_FindItemInVideo_ToSearchImagesList>("Canvas/ToFind");
		// Seven to-find slots are made, and only the first two are linked to items.
		list.toSearchImages = new RectTransform[7];
		for (int i = 0; i < 7; i++)
			list.toSearchImages[i] = Add<Image>("Canvas/ToFind/Slot" + i).GetComponent<RectTransform>();
		for (int i = 0; i < 2; i++)
		{
			GameObject item = ChallengeSupport.Child(null, "Canvas/Items/Item" + i);
			item.AddComponent<RectTransform>();
			// Each item has an inactive "Found" child. The test expects it to be active once the
			// item is tapped.
			Inactive("Canvas/Items/Item" + i + "/Found");
			linker.imageLinks[i] = new ADS_FindItemInVideo_ImageLinker.ImageLink(item, list.toSearchImages[i].gameObject);
		}
		ADS_FindItemInVideo_LoadDataFromTALTANO load = gm.AddComponent<ADS_FindItemInVideo_LoadDataFromTALTANO>();
		load.mediaPlayer = video;
		load.imageDataManager = gm.GetComponent<ADS_FindItemInVideo_ImageDataManager>();
		load.companyLogo = Add<Image>("Canvas/Logo");
		gm.AddComponent<ADS_FindItemInVideo_DisplayManager>().mediaPlayer = video;
		load.contentSetup = gm.AddComponent<ADS_FindItemInVideo_SetupContent>();
		load.contentSetup.mediaPlayer = video;
		gm.AddComponent<ADS_FindItemInVideo_TapOnObject>().toSearchImagesList = list;
		gm.AddComponent<ADS_FindItemInVideo_ImageHasNotBeenFound>();
		gm.AddComponent<ADS_FindItemInVideo_PointsManager>().pointsText = Add<Text>("Canvas/Points");
		gm.AddComponent<ADS_FindItemInVideo_TappedWrong>();
		gm.AddComponent<ADS_FindItemInVideo_PauseManager>().mediaPlayer = video;
		ADS_FindItemInVideo_Timer timer = gm.AddComponent<ADS_FindItemInVideo_Timer>();
		timer.mediaPlayer = video;
		timer.timerLine = Add<Image>("Canvas/TimerLine").GetComponent<RectTransform>();
		ADS_FindItemInVideo_EndGame end = gm.AddComponent<ADS_FindItemInVideo_EndGame>();
		end.mainPanel = ChallengeSupport.Child(null, "Canvas");
		// This reads Link.OptionsChoicePanel, so the builder needs the host that
		// MiniGameSupport.Open creates before calling it.
		end.optionsPanelScript = Link.OptionsChoicePanel.GetComponent<OptionsPanelScript>();
	}

	/// <summary>
	/// The video file comes from the challenge. Item 0 is hidden until the video reaches 1100 and
	/// hidden again by 3100. Two taps on it leave the score at 250 and turn on its Found child.
	/// After UserTappedWrong the score is 325, and the end of the video ends the game with 325
	/// saved.
	/// </summary>
	[Fact]
	public void FindItemsShowsItemsAlongTheVideoAndEndsWithIt()
	{
		Open(FindIt, "ADS_FindItemInVideo", FindItScene, "findit");
		WaitLoaded();
		Link.StartGame();
		GameObject gm = GameObject.Find("GameManager");
		Assert.True(Host.RunUntil(() => gm.GetComponent<ADS_FindItemInVideo_LoadDataFromTALTANO>().contentLoaded, 5));
		MediaPlayerCtrl video = GameObject.Find("Video").GetComponent<MediaPlayerCtrl>();
		Assert.EndsWith("MiniGames/Video.mp4", video.m_strFileName);
		// Content setup, the tap-to-start flag and the end script's tap-to-start are all called
		// here, so play begins without any clicks.
		gm.GetComponent<ADS_FindItemInVideo_SetupContent>().StartCreatingContentAndStartVideo();
		gm.GetComponent<ADS_FindItemInVideo_SetupContent>().SetTapToStartTappedToTrue();
		gm.GetComponent<ADS_FindItemInVideo_EndGame>().TapToStartPanelTapped();
		GameObject item = GameObject.Find("Canvas/Items").transform.GetChild(0).gameObject;
		Host.Frame();
		Host.Frame();
		Assert.False(item.activeSelf, "hidden before its time");
		Assert.True(Host.RunUntil(() => video.GetSeekPosition() >= 1100, 5));
		Assert.True(item.activeSelf, "shown at its time");
		gm.GetComponent<ADS_FindItemInVideo_TapOnObject>().UserTappedOnImageItem(0);
		// The same item is tapped twice, and the score after both taps is 250.
		gm.GetComponent<ADS_FindItemInVideo_TapOnObject>().UserTappedOnImageItem(0);
		Assert.Equal(250, Link.Score);
		Assert.True(item.transform.GetChild(0).gameObject.activeSelf);
		gm.GetComponent<ADS_FindItemInVideo_TappedWrong>().UserTappedWrong();
		Assert.Equal(325, Link.Score);
		Assert.Equal("325", GameObject.Find("Canvas/Points").GetComponent<Text>().text);
		Assert.True(Host.RunUntil(() => video.GetSeekPosition() >= 3100, 5));
		Assert.False(item.activeSelf, "hidden after its time");
		Assert.True(Host.RunUntil(() => Link.EndGameOptionsShown, 15), "the end of the video ends the game");
		ChallengeSupport.FinishCounter("ADS_FindItemInVideo");
		Assert.EndsWith(":325", ChallengeSupport.Saved(FindIt));
	}

	/// <summary>
	/// Makes a 4 by 4 sprite with the given name.
	/// </summary>
	static Sprite Named(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	// Invade_mainscene: the ScriptContainer (Invaders_MainScript) with the invader, arrow, target and laser templates, the cannon and the life panel; the camera looks along +z.
	static void InvadersScene()
	{
		// The camera sits at the origin with a perspective view, so objects in front of it have
		// positive z.
		GameCamera().transform.position = Vector3.zero;
		Camera.main.orthographic = false;
		Invaders_MainScript main = Add<Invaders_MainScript>("ScriptContainer");
		GameObject invader = Prefab("Invader", typeof(BoxCollider));
		// An 8-unit box collider on the invader gives the laser a large target.
		invader.GetComponent<BoxCollider>().size = new Vector3(8, 8, 8);
		GameObject image = ChallengeSupport.Child(invader, "invaderimage");
		image.AddComponent<SpriteRenderer>().sprite = Named("reddragon_0");
		// lookatCamera is on the invader's image child. The Invaders test finds invaders through
		// it and takes their parent.
		image.AddComponent<lookatCamera>();
		GameObject explosion = ChallengeSupport.Child(image, "Explosion");
		explosion.AddComponent<SpriteRenderer>().sprite = Named("spritesheetExplosion_0");
		explosion.AddComponent<AudioSource>();
		explosion.AddComponent<Animator>();
		main.Invader = main.AnimatedInvader = invader;
		main.arrowImage = Prefab("Arrow");
		ChallengeSupport.Child(main.arrowImage, "Image").AddComponent<Image>();
		main.TargetImage = Prefab("Target", typeof(Image));
		main.Laser = Prefab("Laser", typeof(laserScript));
		main.canvas = Add<RectTransform>("Canvas").gameObject;
		main.ArrowPivot = ChallengeSupport.Child(main.canvas, "ArrowPivot");
		main.Cannon = Add<AudioSource>("Cannon").gameObject;
		main.Explosion = Add<AudioSource>("ExplosionSound").gameObject;
		main.music = Add<AudioSource>("Music");
		main.Crosshair = Add<Image>("Canvas/Crosshair");
		main.InvaderSprite = Add<SpriteRenderer>("InvaderSprite");
		main.spheremat = new Material(Shader.Find("Standard"));
		main.Sphere = ChallengeSupport.Child(null, "Sphere");
		main.CameraTexture = ChallengeSupport.Child(null, "CameraTexture");
		main.LaserShot = Inactive("LaserShot");
		main.redPanel = Add<Image>("Canvas/Red").gameObject;
		main.ItemsToHide = new[] { main.Crosshair.gameObject };
		lifeManager lives = Add<lifeManager>("Canvas/LifePanel");
		// Three life images, each with its own particle system.
		lives.lives = new GameObject[3];
		lives.effects = new ParticleSystem[3];
		for (int i = 0; i < 3; i++)
		{
			lives.lives[i] = Add<Image>("Canvas/LifePanel/L" + i).gameObject;
			lives.effects[i] = lives.lives[i].AddComponent<ParticleSystem>();
		}
	}

	/// <summary>
	/// One invader placed straight ahead at z = 30 and hit by the laser gives 48 points and then
	/// goes away. Four invaders moved close to the camera leave three lives named "removed", and 48
	/// is saved.
	/// </summary>
	[Fact]
	public void InvadersHitsScoreAndTheFourthArrivalLoses()
	{
		Open(Invaders, "Invade_mainscene", InvadersScene, "invaders");
		WaitLoaded();
		Link.StartGame();
		Invaders_MainScript main = Object.FindObjectOfType<Invaders_MainScript>();
		main.TapToStartScreenIsPressed();
		GameObject invader = null;
		// invader0 is found by name once it has been spawned after the tap-to-start.
		Assert.True(Host.RunUntil(() => (invader = GameObject.Find("invader0")) != null, 5));
		invader.transform.position = new Vector3(0, 2, 30);
		main.Fire();
		Assert.True(Host.RunUntil(() => Link.Score > 0, 5), "the laser hits");
		Assert.Equal(48, Link.Score);
		Assert.True(Host.RunUntil(() => invader == null || !invader.activeSelf, 3));
		for (int arrived = 0; arrived < 4; arrived++)
		{
			GameObject next = null;
			// Each round takes any invader present, moves it close to the camera at (3, 0.5, 3),
			// and steps two frames so its arrival counts.
			Assert.True(Host.RunUntil(() => (next = Object.FindObjectsOfType<lookatCamera>().Select(l => l.transform.parent.gameObject).FirstOrDefault()) != null, 10), "invaders come");
			next.transform.position = new Vector3(3, 0.5f, 3);
			Host.Frame();
			Host.Frame();
		}
		Assert.Equal(3, GameObject.Find("Canvas/LifePanel").GetComponent<lifeManager>().lives.Count(l => l.name == "removed"));
		ChallengeSupport.FinishCounter("Invade_mainscene");
		Assert.EndsWith(":48", ChallengeSupport.Saved(Invaders));
	}

	/// <summary>
	/// With two moles, no enemies and no bonus items on Easy, and a 10-second game, nothing must
	/// throw once the spawn list is used up. After 7.5 seconds every hole is free again and the
	/// game is still playing, so it only ends when time runs out.
	/// </summary>
	[Fact]
	public void WhackemGoesOnAfterItsSpawnListIsUsedUpAndEndsAtTimeOut()
	{
		Open(Whackem, "minigame_whackem", WhackemScene, "whackem");
		WaitLoaded();
		whackem_DifficultyManager difficulty = Object.FindObjectOfType<whackem_DifficultyManager>();
		// These values are set after loading but before StartGame, so the difficulty manager uses
		// them when play begins.
		difficulty.amountOfMolesToSpawn_Easy = 2;
		difficulty.amountOfEnemiesToSpawn_Easy = difficulty.amountOfBonusItemsToSpawn_Easy = 0;
		Object.FindObjectOfType<whackem_GameTimer>().timeToPlay = 10;
		int errors = 0;
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) errors++; };
		Link.StartGame();
		Assert.True(Host.RunUntil(() => whackem_GameState.instance.currentGameState == whackem_GameState.GameState.TapToStart, 5));
		Object.FindObjectOfType<Whackem_TapToStart>().UserPressedTapToStartPanel();
		Host.RunFor(7.5f);
		Assert.Equal(0, errors);
		// With moles above ground for 3 seconds and none left to spawn, all holes are free by 7.5
		// seconds.
		Assert.All(Object.FindObjectsOfType<whackem_hole>(), h => Assert.False(h.isBeingUsed));
		Assert.Equal(whackem_GameState.GameState.Playing, whackem_GameState.instance.currentGameState);
		Assert.True(Host.RunUntil(() => whackem_GameState.instance.currentGameState == whackem_GameState.GameState.End, 5), "time out ends it");
		ChallengeSupport.FinishCounter("minigame_whackem");
		// No mole was tapped, so the saved score is 0.
		Assert.EndsWith(":0", ChallengeSupport.Saved(Whackem));
	}
}
