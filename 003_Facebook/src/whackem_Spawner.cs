/*
 * Drives the whack game's spawning. On reaching TapToStart it builds an array of type codes (0
 * mole, 1 enemy, 2 bonus), shuffles it and fixes the spawn interval. The Start state begins
 * repeating spawns and is advanced to Playing, while Pause and Playing stop or restart the repeat.
 * Each spawn takes the next code in the array, clones spawnableObject into a random free hole,
 * copies the template's layout, and takes the sprite, type and sound from the matching prototype.
 */
using UnityEngine;

public class whackem_Spawner : MonoBehaviour {

	public enum SpawnableObjects {mole, enemy, bonus}

	[Header("Spawn Settings")]
	public int amountOfMolesToSpawn = 120;
	public int amountOfEnemiesToSpawn = 25;
	public int amountOfBonusItemsToSpawn = 5;
	[Space]
	public int amountOfItemsToSpawnInSpawnInterval = 2;
	public float spawnIntervalInSeconds = 2;

	[Header("Spawnable objects")]
	public GameObject mole, enemy, bonus;
	public GameObject spawnableObject;

	private int[] objectsToSpawn;
	private int currentSpawnObjectIndex = 0;

	/// <summary>
	/// Example: 2 items per 2-second interval gives one tick every second.
	/// </summary>
	private float timeBetweenSpawns = 0f;

	private bool isSpawnerPauzed = false;

	private whackem_GameState gameState;
	private bool spawableObjectsCreated = false;

	private void Start () {
		gameState = whackem_GameState.instance;
	}

	private void Update () {

		// Relies on the enum order, so any state at or after TapToStart builds the list once.
		if ( !spawableObjectsCreated && gameState.GetCurrentGameState() >= whackem_GameState.GameState.TapToStart) {
			FillSpawnArrayWithSpawnableObjects ();
			ShuffleObjectsInSpawnArray ();
			CalculateTimeBetweenSpawns ();

			spawableObjectsCreated = true;
		}

		if ( gameState.GetCurrentGameState () == whackem_GameState.GameState.Start) {
			StartSpawning ();
			// Moving straight to Playing ensures StartSpawning runs only once per Start.
			gameState.SetCurrentGameState (whackem_GameState.GameState.Playing);
		}

		if ( gameState.GetCurrentGameState () == whackem_GameState.GameState.Pause && !isSpawnerPauzed) {
			PauseSpawning ();
		}
		if ( gameState.GetCurrentGameState () == whackem_GameState.GameState.Playing && isSpawnerPauzed) {
			ResumeSpawning ();
		}
	}

	public void PauseSpawning () {
		// This cancels every pending invoke on the spawner, including spawns already scheduled by
		// RandomSpawnObject.
		CancelInvoke ();
		isSpawnerPauzed = true;
	}

	private void ResumeSpawning () {
		isSpawnerPauzed = false;
		InvokeRepeating("RandomSpawnObject", timeBetweenSpawns, timeBetweenSpawns);
	}

	private void CalculateTimeBetweenSpawns () {
		timeBetweenSpawns = spawnIntervalInSeconds / amountOfItemsToSpawnInSpawnInterval;
	}

	public void StartSpawning () {
		InvokeRepeating("RandomSpawnObject", timeBetweenSpawns, timeBetweenSpawns);
	}

	private void RandomSpawnObject () {
		// Each tick delays its spawn by a random fraction of the interval, so spawns are irregular
		// but average one per tick.
		Invoke("SpawnObject", Random.Range(0f, timeBetweenSpawns));
	}

	private void SpawnObject () {

		GameObject objectToSpawn = GetNextSpawnableObject ();
		if (objectToSpawn == null) {
			// Once every entry has been consumed, later ticks spawn nothing.
			return; // spawn list used up
		}
		// The entry has already been consumed at this point, so if no hole is free that object is
		// skipped for good.
		whackem_hole spawnHole = GetRandomUnusedHole ();

		if (spawnHole != null) {
			GameObject spawnedObject = Instantiate (spawnableObject);
			spawnedObject.transform.SetParent(spawnHole.transform);

			//Repositioning
			RectTransform spawnedTransform = spawnedObject.GetComponent<RectTransform>();
			// The clone is parented to the hole and then given the template's rect layout, so it
			// sits where the template sits relative to its own parent.
			spawnedTransform.anchoredPosition =  spawnableObject.GetComponent<RectTransform>().anchoredPosition;
			spawnedTransform.localScale = spawnableObject.GetComponent<RectTransform>().localScale;
			spawnedTransform.rotation = spawnableObject.GetComponent<RectTransform>().rotation;
			spawnedTransform.localPosition = spawnableObject.GetComponent<RectTransform>().localPosition;
			spawnedTransform.offsetMin = spawnableObject.GetComponent<RectTransform>().offsetMin;
			spawnedTransform.offsetMax = spawnableObject.GetComponent<RectTransform>().offsetMax;


			spawnedObject.GetComponent<UnityEngine.UI.Image>().sprite = objectToSpawn.GetComponent<UnityEngine.UI.Image>().sprite;

			spawnedObject.GetComponent<Whackem_GoBackInHoleAfterTime> ().SetCurrentHole (spawnHole);
			spawnedObject.GetComponent<Whackem_ObjectTapped> ().objectType = objectToSpawn.GetComponent<Whackem_ObjectTapped> ().objectType;
			spawnedObject.GetComponent<Whackem_ObjectTapped> ().soundToPlayWhenTapped = objectToSpawn.GetComponent<Whackem_ObjectTapped> ().soundToPlayWhenTapped;

		} else {
			// no free hole!
		}

	}

	private whackem_hole GetRandomUnusedHole () {
		whackem_hole spawnHole = Whackem_HoleManager.instance.GetRandomFreeHole ();
		if (spawnHole == null) {
			Debug.Log ("Quitting game...");
		}
		return spawnHole;
	}

	private GameObject GetNextSpawnableObject () {
		// Returns null once the index passes the last entry.
		if ( currentSpawnObjectIndex > objectsToSpawn.Length-1 ) {
			return null;
		}
		int  objectType = objectsToSpawn[currentSpawnObjectIndex];

		GameObject objectToSpawn = null;
		switch ( objectType ) {
		case 0:
			objectToSpawn = mole;
			break;
		case 1:
			objectToSpawn = enemy;
			break;
		case 2:
			objectToSpawn = bonus;
			break;
		}

		currentSpawnObjectIndex++;
		return objectToSpawn;
	}

	private void FillSpawnArrayWithSpawnableObjects () {
		// With the defaults this is 120 + 25 + 5 = 150 entries, filled in type order before the
		// shuffle.
		int totalAmountOfObjects = (amountOfMolesToSpawn+amountOfEnemiesToSpawn+amountOfBonusItemsToSpawn);
		objectsToSpawn = new int[totalAmountOfObjects];

		int y = 0;
		for ( int i=0; i < amountOfMolesToSpawn; i++ ) {
			objectsToSpawn[y] = 0;
			y++;
		}
		for ( int i=0; i < amountOfEnemiesToSpawn; i++ ) {
			objectsToSpawn[y] = 1;
			y++;
		}
		for ( int i=0; i < amountOfBonusItemsToSpawn; i++ ) {
			objectsToSpawn[y] = 2;
			y++;
		}
	}

	private void ShuffleObjectsInSpawnArray () {
		int length = objectsToSpawn.Length;
		for (int i = 0; i < length; i++){
			// Fisher–Yates shuffle: the integer Random.Range excludes its upper bound, so the swap
			// partner comes from i to length − 1.
			int shuffle = i + Random.Range(0, length - i);
			int temp = objectsToSpawn[shuffle];
			objectsToSpawn[shuffle] = objectsToSpawn[i];
			objectsToSpawn[i] = temp;
		}
	}

	public float GetTimeBetweenEachSpawn () {
		return timeBetweenSpawns;
	}

	public int GetTotalAmountOfSpawns () {
		// Only valid after the list has been built at TapToStart; before that objectsToSpawn is
		// unassigned.
		return objectsToSpawn.Length;
	}


}
