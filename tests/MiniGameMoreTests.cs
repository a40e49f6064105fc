/*
 * Extends the mini-game tests by reusing MiniGameTests' private scene builders and adding prefabs
 * and components on top of them. The platform jumper gets a difficulty script, a platform
 * generator and powerup and enemy spawners, and the tests check the level each difficulty builds
 * and the win at the winning height. Other tests cover Slap's friendly tap, Whack-'em's bonus
 * items, Collect's line of friends and the Invaders win, driven through Host frames, simulated
 * clicks and polling with time limits.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MiniGameSupport;

// More jobs: the platform jumper's difficulty, generator, spawners and win; Slap's friendly tap, Whack-'em's bonus, Collect's friend line, Invaders' win.
public class MiniGameMoreTests : AppTest
{
	// The scene builders of MiniGameTests, reused as they are.
	static void Scene(string name)
	{
		// The builder is looked up by name as a private static method with no parameters; if the
		// name is wrong, GetMethod returns null and Invoke throws.
		typeof(MiniGameTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}

	static GameObject Prefab(string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		foreach (System.Type t in components) go.AddComponent(t);
		// The object is registered with the host as a prefab, so that spawners instantiate copies
		// of it.
		Host.MakePrefab(go);
		return go;
	}

	static GameObject WithInternals(string name, string inner, params System.Type[] components)
	{
		GameObject go = Prefab(name, components);
		// Clones' sprites and colliders are later read from this first child.
		ChallengeSupport.Child(go, inner).AddComponent<SpriteRenderer>();
		return go;
	}

	/// <summary>
	/// The prefab assets are kept so the test can check that instantiation left them unchanged;
	/// each JumperWorld call reassigns them.
	/// </summary>
	static GameObject platformAsset, powerupAsset, enemyAsset;

	// PlatformJumper54_Scene with the difficulty on the GameManager and the platform, powerup and enemy spawners the start enables.
	static void JumperWorld()
	{
		Scene("JumperScene");
		GameObject gm = GameObject.Find("GameManager");
		GameObject platforms = GameObject.Find("Platforms");
		// Platforms stays inactive while the generator is attached and configured; the start
		// script enables it along with the spawners.
		platforms.SetActive(false);
		PlatformJumper_GameDifficulty difficulty = gm.AddComponent<PlatformJumper_GameDifficulty>();
		difficulty.platformGenerator = platforms.AddComponent<PlatformJumper_PlatformGenerator>();
		difficulty.platformGenerator.platformPrefab = platformAsset = Prefab("Platform", typeof(SpriteRenderer), typeof(PlatformJumper_PlatformColliderEnabler));
		difficulty.platformGenerator.autoDestoyPlatformPrefab = Prefab("AutoPlatform", typeof(SpriteRenderer), typeof(PlatformJumper_PlatformColliderEnabler));
		difficulty.powerups = Inactive("Powerups").AddComponent<PlatformJumper_PowerupSpawner>();
		difficulty.powerups.powerUp = powerupAsset = WithInternals("Powerup", "RocketInternals");
		difficulty.enemies = Inactive("Enemies").AddComponent<PlatformJumper_EnemiesSpawner>();
		difficulty.enemies.enemy = enemyAsset = WithInternals("Enemy", "EnemyInternals");
		difficulty.enemies.platformGenerator = difficulty.platformGenerator;
		PlatformJumper_StartGameWhenResourcesAreLoaded start = gm.GetComponent<PlatformJumper_StartGameWhenResourcesAreLoaded>();
		// The test moves the player to 249.5 and then to 250 to cross this height.
		gm.GetComponent<PlatformJumper_PauseGame>().playerController.GetComponent<PlatformJumper_PlayerWin>().winningHeight = 250;
		// The three new objects are appended to the start script's list of objects to enable.
		start.gameObjectsToEnable = start.gameObjectsToEnable.Concat(new[] { platforms, difficulty.powerups.gameObject, difficulty.enemies.gameObject }).ToArray();
	}

	[Fact]
	public void PlatformJumperBuildsItsLevelByDifficultyAndWinsAtTheWinningHeight()
	{
		Open(Jumper, "PlatformJumper54_Scene", JumperWorld, "jumper");
		WaitLoaded();
		Link.StartGame();
		Host.Frame();
		Host.Frame();
		Transform platforms = GameObject.Find("Platforms").transform;
		// On the default difficulty, more than 40 plain platforms must reach y 200 or above.
		Assert.True(platforms.childCount > 40, "platforms up to the end height");
		Assert.All(platforms.Cast<Transform>(), p => Assert.StartsWith("Platform_", p.name));
		Assert.True(platforms.Cast<Transform>().Max(p => p.position.y) >= 200);
		Assert.True(platforms.GetChild(0).GetComponent<PolygonCollider2D>().enabled);
		// The nearest platform has its collider enabled, while the farthest waits with its
		// renderer disabled.
		Assert.False(platforms.GetChild(platforms.childCount - 1).GetComponent<SpriteRenderer>().enabled, "far platforms wait disabled");
		// The default difficulty gives 10 powerups and no enemies; the Hard test expects 10
		// enemies and 2 powerups.
		Assert.Equal(10, GameObject.Find("Powerups").transform.childCount);
		Assert.Equal(0, GameObject.Find("Enemies").transform.childCount);
		// Powerup sprites use custom texture 3.
		Assert.Same(Link.CustomTextures[3], GameObject.Find("Powerups").transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite.texture);
		// The prefab assets themselves stay as they were.
		Assert.Null(platformAsset.GetComponent<PolygonCollider2D>());
		Assert.Null(powerupAsset.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
		Assert.Null(enemyAsset.transform.GetChild(0).GetComponent<PolygonCollider2D>());
		GameObject.Find("GameManager").GetComponent<PlatformJumper_PauseGame>().TogglePause();
		GameObject player = GameObject.Find("Player");
		player.transform.position = new Vector3(0, 249.5f, 0);
		Host.Frame();
		// At 249.5 the player is still below 250 and stays active.
		Assert.True(player.activeSelf);
		player.transform.position = new Vector3(0, 250, 0);
		Host.Frame();
		// Reaching 250 deactivates the player and wins with a score of 1000.
		Assert.False(player.activeSelf);
		Assert.Equal(1000, Link.Score);
		Assert.Equal("1000", ChallengeSupport.FinishCounter("PlatformJumper54_Scene"));
		Assert.EndsWith(":1000", ChallengeSupport.Saved(Jumper));
	}

	static GameObject Clone<T>(string name, float timeout = 20) where T : Component
	{
		GameObject found = null;
		// Polls until an object with component T whose name starts with name and contains "Clone"
		// appears, and fails the test after timeout seconds.
		Assert.True(Host.RunUntil(() => (found = Object.FindObjectsOfType<T>().Select(m => m.gameObject).FirstOrDefault(g => g.name.StartsWith(name) && g.name.Contains("Clone"))) != null, timeout), name + " comes");
		return found;
	}

	static void Tap(GameObject go)
	{
		// Projects the object's world position to screen pixels and clicks there, then runs one
		// frame to process the click.
		Host.Click(Camera.main.WorldToScreenPoint(go.transform.position));
		Host.Frame();
	}

	[Fact]
	public void SlapIsLostWhenAFriendlyIsTapped()
	{
		Open(Slap, "xbaill-mainscene", () => Scene("SlapScene"), "slap");
		WaitLoaded();
		Link.StartGame();
		// A friendly percentage of 100 makes the next spawn a friendly.
		Object.FindObjectOfType<XbillMainScript>().PercentageOfFriendlyPop = 100;
		GameObject friendly = Clone<xbillmoveToTarget>("bobama");
		Host.Frame();
		Tap(friendly);
		Assert.Equal(0, Link.Score);
		// The tapped friendly scores nothing and blinks, with its renderer off. The end options
		// appear only after the blink, within 3 seconds.
		Assert.False(friendly.GetComponent<SpriteRenderer>().enabled, "it blinks");
		Assert.False(Link.EndGameOptionsShown);
		Assert.True(Host.RunUntil(() => Link.EndGameOptionsShown, 3), "the friendly blinks, then the game is lost");
		ChallengeSupport.FinishCounter("xbaill-mainscene");
		Assert.EndsWith(":0", ChallengeSupport.Saved(Slap));
	}

	static Whackem_ObjectTapped Popped()
	{
		Whackem_ObjectTapped found = null;
		// The first tappable item whose parent holds a whackem_hole, meaning one that has popped
		// up from a hole.
		Assert.True(Host.RunUntil(() => (found = Object.FindObjectsOfType<Whackem_ObjectTapped>().FirstOrDefault(o => o.transform.parent != null && o.transform.parent.GetComponent<whackem_hole>() != null)) != null, 20), "an item pops up");
		return found;
	}

	[Fact]
	public void WhackemBonusItemsScoreByTheDifficultyTableAndGoDownUntapped()
	{
		Open(Whackem, "minigame_whackem", () => Scene("WhackemScene"), "whackem");
		WaitLoaded();
		whackem_DifficultyManager difficulty = Object.FindObjectOfType<whackem_DifficultyManager>();
		// On Easy no moles or enemies spawn, only two bonus items worth 25 points each.
		difficulty.amountOfMolesToSpawn_Easy = difficulty.amountOfEnemiesToSpawn_Easy = 0;
		difficulty.amountOfBonusItemsToSpawn_Easy = 2;
		difficulty.pointsPerBonus_Easy = 25;
		Link.StartGame();
		Assert.True(Host.RunUntil(() => whackem_GameState.instance.currentGameState == whackem_GameState.GameState.TapToStart, 5));
		Object.FindObjectOfType<Whackem_TapToStart>().UserPressedTapToStartPanel();
		Whackem_ObjectTapped bonus = Popped();
		Assert.Equal(whackem_Spawner.SpawnableObjects.bonus, bonus.objectType);
		Host.Frame();
		bonus.ObjectHasBeenTapped();
		Assert.Equal(25, Link.Score);
		Assert.Equal("25", GameObject.Find("UI/Score").GetComponent<Text>().text);
		Whackem_ObjectTapped next = Popped();
		whackem_hole hole = next.transform.parent.GetComponent<whackem_hole>();
		// The untapped item must be destroyed (Unity's == null) and its hole freed, and the score
		// stays at 25.
		Assert.True(Host.RunUntil(() => next == null && !hole.isBeingUsed, 8), "an untapped bonus goes down");
		Assert.Equal(25, Link.Score);
	}

	[Fact]
	public void CollectSometimesDropsALineOfFifteenFriendsWhilePoppingWaits()
	{
		Open(Collect, "mcollect_main scene", () => Scene("CollectScene"), "collect");
		WaitLoaded();
		Link.StartGame();
		MainCollectScript main = Object.FindObjectOfType<MainCollectScript>();
		main.SwipeToAvoidContainerTouched();
		// Waits until the random popping is scheduled.
		Assert.True(Host.RunUntil(() => main.IsInvoking("PopRandom"), 2));
		var seen = new System.Collections.Generic.HashSet<GameObject>(Object.FindObjectsOfType<collect_alienscript>().Select(a => a.gameObject));
		// Collects every item seen while popping runs, so that only items appearing after it stops
		// count as the line.
		Assert.True(Host.RunUntil(() => { seen.UnionWith(Object.FindObjectsOfType<collect_alienscript>().Select(a => a.gameObject)); return !main.IsInvoking("PopRandom"); }, 300), "a friend line comes");
		Transform spawner = GameObject.Find("FriendLine").transform;
		Assert.Equal(8, spawner.position.y, 3);
		var line = new System.Collections.Generic.List<GameObject>();
		// For up to 150 frames, while popping is paused, each new item is added to the line.
		for (int frame = 0; frame < 150 && !main.IsInvoking("PopRandom"); frame++)
		{
			Host.Frame();
			foreach (collect_alienscript item in Object.FindObjectsOfType<collect_alienscript>())
				if (seen.Add(item.gameObject))
					line.Add(item.gameObject);
		}
		// The line holds 15 friends, all moving at the invaders' speed and spread over more than
		// five x positions.
		Assert.Equal(15, line.Count);
		Assert.All(line, f => Assert.StartsWith("friend", f.name));
		Assert.All(line, f => Assert.Equal(main.GetInvaderSpeed(), f.GetComponent<collect_alienscript>().speed));
		Assert.True(line.Select(f => f.transform.position.x).Distinct().Count() > 5, "the line runs across the screen");
		Assert.True(main.IsInvoking("PopRandom"), "popping goes on after the line");
	}

	[Fact]
	public void InvadersIsWonWhenAHitReaches1000()
	{
		Open(Invaders, "Invade_mainscene", () => Scene("InvadersScene"), "invaders");
		WaitLoaded();
		Link.StartGame();
		Invaders_MainScript main = Object.FindObjectOfType<Invaders_MainScript>();
		main.TapToStartScreenIsPressed();
		GameObject invader = null;
		Assert.True(Host.RunUntil(() => (invader = GameObject.Find("invader0")) != null, 5));
		// The invader is moved into the laser's path before firing.
		invader.transform.position = new Vector3(0, 2, 30);
		Link.Score = 960;
		main.Fire();
		Assert.True(Host.RunUntil(() => Link.Score > 960, 5), "the laser hits");
		// The hit raises the score from 960 to 1008, which means 48 points for this invader.
		Assert.Equal(1008, Link.Score);
		Assert.False(Link.EndGameOptionsShown);
		ChallengeSupport.FinishCounter("Invade_mainscene");
		// The finish counter and the saved result stop at 1000, even though the score reached
		// 1008.
		Assert.Equal("finished:1000", ChallengeSupport.Saved(Invaders));
	}

	[Fact]
	public void PlatformJumperOnHardSpawnsEnemiesAndAutoDestroyPlatformsFromTheSixthRow()
	{
		Open(Jumper, "PlatformJumper54_Scene", () =>
		{
			// The challenge's Difficulty node is set to Hard before the scene is built, so the
			// game reads Hard when it loads.
			overallinterface.challenge.SelectSingleNode("Difficulty").InnerText = "Hard";
			JumperWorld();
		}, "jumper");
		WaitLoaded();
		Assert.Equal(TaltanoScript.DifficultyLevel.Hard, Link.Difficulty);
		Link.StartGame();
		Host.Frame();
		Host.Frame();
		Transform enemies = GameObject.Find("Enemies").transform;
		Assert.Equal(10, enemies.childCount);
		// On Hard, 10 active enemies lie between y 10 and y 200, use custom texture 4 and have
		// trigger colliders.
		Assert.All(enemies.Cast<Transform>(), e => { Assert.InRange(e.position.y, 10, 200); Assert.True(e.gameObject.activeSelf); });
		Assert.Same(Link.CustomTextures[4], enemies.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite.texture);
		Assert.True(enemies.GetChild(0).GetChild(0).GetComponent<PolygonCollider2D>().isTrigger);
		Assert.Equal(2, GameObject.Find("Powerups").transform.childCount);
		Transform[] platforms = GameObject.Find("Platforms").transform.Cast<Transform>().ToArray();
		// The first six platforms are plain; auto-destroy platforms appear further up, and each
		// platform has its own height.
		Assert.All(platforms.Take(6), p => Assert.StartsWith("Platform_", p.name));
		Assert.Contains(platforms, p => p.name.StartsWith("AutoDestroyPlatform_") && p.gameObject.activeSelf);
		Assert.True(GameObject.Find("Powerups").transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(platforms.Length, platforms.Select(p => p.position.y).Distinct().Count());
	}
}
