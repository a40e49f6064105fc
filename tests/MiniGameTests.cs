using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MiniGameSupport;

// Issue 12: each mini-game played from its scene's scripts, hosted by TaltanoLink.
public class MiniGameTests : AppTest
{
	public MiniGameTests()
	{
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) System.Console.WriteLine(s); };
	}

	[Fact]
	public void HostLoadsTheChallengesContentAndEndsWithTheScore()
	{
		Open(Boxing, "minigame_Boxing", () => { });
		WaitLoaded();
		Assert.Equal(3, Link.CustomTextures.Count(t => t != null));
		Assert.Equal(4, Link.CustomTextures[0].width);
		Assert.Equal(3, TaltanoScript.CustomSounds.Count(s => s != null));
		Assert.Equal("Sound.wav", TaltanoScript.CustomSounds[0].name);
		Assert.Equal(0.5f, Link.AnimationDurations[2]);
		Assert.Equal(TaltanoScript.DifficultyLevel.Easy, Link.Difficulty);
		Assert.Equal(3, TaltanoScript.AdditionalInfo0);
		Assert.False(Link.GameStarted);
		Link.StartGame();
		Assert.True(Link.GameStarted);
		Assert.False(Link.StartScreen.activeSelf);
		Link.Score = -20;
		Assert.Equal(0, Link.Score);
		Link.Score = 300;
		Link.ToggleOptions();
		Host.RunFor(0.5f);
		Assert.Equal("00300", GameObject.Find("ScoreText").GetComponent<Text>().text);
		GameObject.Find("OptionsChoicePanel").GetComponent<OptionsPanelScript>().OnContinueButtonRessed();
		Assert.True(Host.RunUntil(() => !Link.IsOptionsPanelShown, 5));
		Link.OnGameEnd(false, false);
		Assert.Equal((300 + overallinterface.Score_OnWin).ToString(), ChallengeSupport.FinishCounter("minigame_Boxing"));
		Assert.Equal("game_challengemap", SceneManager.GetActiveScene().name);
		Assert.Equal("finished:300", ChallengeSupport.Saved(Boxing));
	}

	// minigame_Boxing: GameManager with the state, difficulty, timer, score, pause and content scripts; the shooter with its combo meter.
	static void BoxingScene()
	{
		GameObject gm = ChallengeSupport.Child(null, "GameManager");
		gm.AddComponent<Boxing_GameState>();
		gm.AddComponent<Boxing_GameTimer>().timerInText = Add<Text>("UI/Timer");
		gm.AddComponent<Boxing_Difficulty>().timerText = Add<Text>("UI/Timer");
		gm.AddComponent<Boxing_Score>().scoreText = Add<Text>("UI/Score");
		Boxing_Pauze pause = gm.AddComponent<Boxing_Pauze>();
		pause.leftPunchButton = Add<Button>("UI/Left");
		pause.rightPunchButton = Add<Button>("UI/Right");
		gm.AddComponent<Boxing_StartGameWhenResourcesAreLoaded>().gameObjectsToEnable = new GameObject[0];
		Boxing_CreateContentWithImagesAndSound content = gm.AddComponent<Boxing_CreateContentWithImagesAndSound>();
		content.background = Add<MeshRenderer>("Background");
		content.boostEffectMaterial = new Material(Shader.Find("Standard"));
		content.customBallImage = new Material(Shader.Find("Standard"));
		content.customBallImageGameObject = Inactive("Ball");
		content.jukeboxWithoutPitchEffect = Add<AudioSource>("Jukebox");
		content.startSound = Add<Boxing_StartSound>("Sounds");
		content.endSound = Add<Boxing_EndSound>("Sounds");
		Add<AudioSource>("Sounds");
		Boxing_ShootingScript shooter = Add<Boxing_ShootingScript>("Shooter");
		shooter.projectilePrefab = new GameObject("Glove");
		shooter.projectilePrefab.AddComponent<Rigidbody>();
		Host.MakePrefab(shooter.projectilePrefab);
		shooter.scoreManager = gm.GetComponent<Boxing_Score>();
		shooter.comboController = Add<Boxing_ComboMeterController>("Shooter");
		shooter.comboController.TPS = Add<Boxing_TapsPerSecondCounter>("Shooter");
		shooter.comboController.TPS.TPSText = Add<Text>("UI/TPS");
		shooter.comboController.boostText = Add<Text>("UI/Boost");
		shooter.comboController.comboAnimation = ChallengeSupport.Child(null, "Combo");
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
		Boxing_MultiTouchLimiter limiter = gm.AddComponent<Boxing_MultiTouchLimiter>();
		limiter.leftPunchButton = pause.leftPunchButton;
		limiter.rightPunchButton = pause.rightPunchButton;
		limiter.warningAnimation = Add<Animator>("UI/Warning");
	}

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

	[Fact]
	public void BoxingPunchesAddTheComboLevelUntilTimeOut()
	{
		Open(Boxing, "minigame_Boxing", BoxingScene, "boxing");
		WaitLoaded();
		Link.StartGame();
		Assert.True(Host.RunUntil(() => Boxing_GameState.Instance.currentState == Boxing_GameState.State.TapToStart, 5));
		Assert.Equal(TaltanoScript.CustomSounds[0], GameObject.Find("Jukebox").GetComponent<AudioSource>().clip);
		Boxing_GameState.Instance.SetCurrentStateToStart();
		Host.Frame();
		Assert.Equal(Boxing_GameState.State.Playing, Boxing_GameState.Instance.currentState);
		Punch(15);
		Assert.InRange(Object.FindObjectOfType<Boxing_ComboMeterController>().currentComboLevel, 3, 5);
		int taps = GameObject.Find("GameManager").GetComponent<Boxing_Score>().currentAmountOfTaps;
		Assert.True(taps > 15, "combo adds more than one a punch: " + taps);
		Host.Frame();
		Assert.Equal(taps, Link.Score);
		Host.SetTouches(Host.MakeTouch(0, Vector2.zero, TouchPhase.Began), Host.MakeTouch(1, Vector2.one, TouchPhase.Began), Host.MakeTouch(2, Vector2.one * 2, TouchPhase.Began));
		Host.Frame();
		Assert.False(GameObject.Find("UI/Left").GetComponent<Button>().interactable);
		Host.ClearTouches();
		Host.Frame();
		Boxing_Pauze pause = Object.FindObjectOfType<Boxing_Pauze>();
		Link.ToggleOptions();
		pause.TogglePauze();
		Host.RunFor(3);
		Assert.Equal("14", GameObject.Find("UI/Timer").GetComponent<Text>().text);
		Link.ToggleOptions();
		Host.Frame();
		Assert.False(pause.isGamePauzed);
		Assert.True(Host.RunUntil(() => Boxing_GameState.Instance.currentState == Boxing_GameState.State.End, 20));
		Host.Frame();
		Assert.False(Object.FindObjectOfType<Boxing_ShootingScript>().isEnabled);
		Assert.Equal((taps + overallinterface.Score_OnFail).ToString(), ChallengeSupport.FinishCounter("minigame_Boxing"));
		Assert.EndsWith(":" + taps, ChallengeSupport.Saved(Boxing));
	}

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
		GameObject m = ChallengeSupport.Child(null, "Manager");
		m.AddComponent<whackem_GameState>();
		whackem_PointsManager points = m.AddComponent<whackem_PointsManager>();
		points.scoreText = Add<Text>("UI/Score");
		GameObject hammer = Prefab("Hammer");
		GameObject popup = Prefab("Popup");
		ChallengeSupport.Child(popup, "Text").AddComponent<Text>();
		GameObject item = Prefab("Item", typeof(Image), typeof(Animator), typeof(Whackem_ObjectTapped), typeof(Whackem_GoBackInHoleAfterTime));
		item.GetComponent<Whackem_ObjectTapped>().colorfullHammerPrefab = item.GetComponent<Whackem_ObjectTapped>().greyHammerPrefab = hammer;
		item.GetComponent<Whackem_ObjectTapped>().pointsPopupPrefab = popup;
		item.GetComponent<Whackem_GoBackInHoleAfterTime>().durationToBeAboveGround = 3;
		whackem_Spawner spawner = m.AddComponent<whackem_Spawner>();
		spawner.spawnableObject = item;
		Whackem_CreateContentWithImagesAndSound content = m.AddComponent<Whackem_CreateContentWithImagesAndSound>();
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
		difficulty.holefield_easy = Inactive("Field/Easy");
		difficulty.holefield_medium = Inactive("Field/Medium");
		difficulty.holefield_hard = Inactive("Field/Hard");
		difficulty.holefield_extreme = Inactive("Field/Extreme");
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
		whackem_GameTimer timer = m.AddComponent<whackem_GameTimer>();
		timer.timeToPlay = 60;
		timer.timerText = Add<Text>("UI/Timer");
		timer.objectSpawner = spawner;
		timer.timeLeftAnimation = timer.timeFlashAnimation = Add<Animator>("UI/Timer");
		timer.timerLine = Add<Image>("UI/Line").GetComponent<RectTransform>();
		Whackem_PlayerHealth health = m.AddComponent<Whackem_PlayerHealth>();
		health.health_1 = Add<Image>("UI/H1");
		health.health_2 = Add<Image>("UI/H2");
		health.health_3 = Add<Image>("UI/H3");
		health.health_1_particleSystem = health.health_2_particleSystem = health.health_3_particleSystem = Add<ParticleSystem>("UI/H1");
		m.AddComponent<Whackem_GameEnd>().spawner = spawner;
	}

	static Whackem_ObjectTapped Popped(whackem_Spawner.SpawnableObjects type)
	{
		Whackem_ObjectTapped found = null;
		Host.RunUntil(() => (found = Object.FindObjectsOfType<Whackem_ObjectTapped>().FirstOrDefault(o => o.transform.parent != null && o.transform.parent.GetComponent<whackem_hole>() != null && o.objectType == type)) != null, 20);
		return found;
	}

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
			Assert.False(hole.isBeingUsed);
			Host.Frame();
		}
		Assert.Equal(30, Link.Score);
		Assert.Equal("30", GameObject.Find("UI/Score").GetComponent<Text>().text);
		for (int i = 0; i < 3; i++)
		{
			whackem_hole free = Object.FindObjectsOfType<whackem_hole>().First(h => !h.isBeingUsed);
			free.GetComponent<Whackem_TapOnHole>().UserTappedOnHole();
		}
		Assert.Equal(15, Link.Score);
		Assert.Equal(whackem_GameState.GameState.End, whackem_GameState.instance.currentGameState);
		ChallengeSupport.FinishCounter("minigame_whackem");
		Assert.EndsWith(":15", ChallengeSupport.Saved(Whackem));
	}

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

	static GameObject Sprite2D(string path, bool active, params System.Type[] components)
	{
		GameObject go = ChallengeSupport.Child(null, path);
		go.AddComponent<SpriteRenderer>();
		foreach (System.Type t in components) go.AddComponent(t);
		go.SetActive(active);
		return go;
	}

	static void Tap(GameObject go)
	{
		Host.Click(Camera.main.WorldToScreenPoint(go.transform.position));
		Host.Frame();
	}

	// xbaill-mainscene: the ScriptContainer, the camera with its slap sound, the attacker, friendly, target and slap templates.
	static void SlapScene()
	{
		Add<AudioSource>(GameCamera().name + "/SlapSound");
		Add<Image>("Canvas/Background");
		Add<Text>("Canvas/Score");
		XbillMainScript main = Add<XbillMainScript>("ScriptContainer");
		main.nastyOne = Sprite2D("nasty", false, typeof(BoxCollider2D), typeof(xbillmoveToTarget));
		main.friendlyOne = Sprite2D("bobama", false, typeof(BoxCollider2D), typeof(xbillmoveToTarget), typeof(AudioSource));
		main.target = Sprite2D("target", false, typeof(PolygonCollider2D), typeof(AudioSource), typeof(xbillendtrigger));
		main.Slap = Sprite2D("SlapAnim", false, typeof(Animator));
	}

	static GameObject Attacker(string name)
	{
		GameObject found = null;
		Host.RunUntil(() => (found = Object.FindObjectsOfType<xbillmoveToTarget>().Select(m => m.gameObject).FirstOrDefault(g => g.name.StartsWith(name) && g.name.Contains("Clone"))) != null, 20);
		return found;
	}

	[Fact]
	public void SlapScoresTappedAttackersAndWinsAt250()
	{
		Open(Slap, "xbaill-mainscene", SlapScene, "slap");
		WaitLoaded();
		Assert.Equal(2, Object.FindObjectsOfType<xbillendtrigger>().Count(t => t.name.StartsWith("target")));
		Link.StartGame();
		GameObject nasty = Attacker("nasty");
		Assert.NotNull(nasty.GetComponent<xbillmoveToTarget>().target);
		Vector3 from = nasty.transform.position;
		Host.Frame();
		Assert.NotEqual(from, nasty.transform.position);
		Tap(nasty);
		Assert.True(nasty == null);
		Assert.Equal(4, Link.Score);
		Host.Frame();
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
		GameCamera();
		MainAvoidScript main = Add<MainAvoidScript>("ScriptContainer");
		main.scoreText = Add<Text>("Canvas/Score");
		main.backgrounds = new System.Collections.Generic.List<GameObject>();
		main.spaceShip = Sprite2D("SS", true, typeof(Rigidbody2D));
		main.spaceShip.tag = "avoid_spaceship";
		main.spaceShip.transform.position = new Vector3(0, -3, 0);
		main.alien = Sprite2D("alien", false, typeof(AudioSource), typeof(avoidalienscript));
		main.Friend = Sprite2D("friend", false, typeof(AudioSource), typeof(avoidalienscript));
		main.alien.GetComponent<avoidalienscript>().mainAvoidScript = main.Friend.GetComponent<avoidalienscript>().mainAvoidScript = main;
		main.background = Sprite2D("background", true);
		main.Kaboom = Sprite2D("Kaboom", false, typeof(kaboom));
		ChallengeSupport.Child(main.Kaboom, "blast").AddComponent<SpriteRenderer>();
	}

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
		Object.FindObjectOfType<MainAvoidScript>().SwipeToAvoidContainerTouched();
		Host.RunFor(2.5f);
		Assert.Equal(2, Link.Score);
		GameObject friend = Attacker2("friend");
		int before = Link.Score;
		friend.SendMessage("OnTriggerEnter2D", shipCollider);
		Assert.Equal(before + 10, Link.Score);
		Assert.NotNull(GameObject.Find("Kaboom(Clone)"));
		GameObject alien = Attacker2("alien");
		Assert.True(alien.transform.position.y < 6);
		int score = Link.Score;
		alien.SendMessage("OnTriggerEnter2D", shipCollider);
		Assert.True(Link.EndGameOptionsShown);
		ChallengeSupport.FinishCounter("mavoid_main scene");
		Assert.InRange(int.Parse(ChallengeSupport.Saved(Avoid).Split(':')[1]), score, score + 20);
	}

	static GameObject Attacker2(string name)
	{
		GameObject found = null;
		Assert.True(Host.RunUntil(() => (found = Object.FindObjectsOfType<avoidalienscript>().Select(m => m.gameObject).FirstOrDefault(g => g.name.StartsWith(name) && g.name.Contains("Clone"))) != null, 90), name + " falls");
		return found;
	}
}
