/*
 * Runs a click-to-slap game. Start reads the difficulty and custom textures from the TaltanoLink
 * object and places stationary targets, and Update starts a repeating PopRandom once the game has
 * started. PopRandom spawns movers just off screen and aims each at a random surviving target.
 * Clicks raycast into the scene: slapped movers score and are destroyed. A mover reaching a target
 * calls TouchElement, which makes the target flash and then either removes it or pauses the game
 * through Lose. The shared TaltanoLinkScript holds the score and the options-panel flag, and that
 * flag gates input, spawning and movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class XbillMainScript : MonoBehaviour {

	/// <summary>
	/// Live slap effects. LateUpdate advances their frames, and DestroySlapAfterSlap takes each one
	/// out of this list before destroying it.
	/// </summary>
	List<GameObject> slaps = new List<GameObject>();
	/// <summary>
	/// Thirty-two frames, the same count as the 8 by 4 cells sliced from the slap sheet in Start.
	/// </summary>
	AnimationHelper helper = new AnimationHelper () { Frames = 32, Name = "slap" };
	bool started = false; // if the music has started

	Vector3 WorldRightPoint;
	Vector3 worldLeftPoint;

	public GameObject nastyOne;
	public GameObject friendlyOne;
	public GameObject target;
	public GameObject Slap;
	public GameObject Score;

	GameObject[] targets;

	public float popSpeed;
	public int pointsPerKill;
	public float DoublePopChance;
	public float itemSpeed;
	public float PercentageOfFriendlyPop;

	TaltanoLinkScript script;
	// Use this for initialization
	void Start () {
		script = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ();
		AssignTexturetoGameObject (nastyOne, 1);
		AssignTexturetoGameObject (friendlyOne, 2);
		AssignTexturetoGameObject (target, 3);

		// Assign texture as background
		Texture2D backgroundTex = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ().CustomTextures [0];
		// The background sprite covers the whole texture at index 0 and is pivoted on its centre.
		GameObject.Find ("Background").GetComponent<UnityEngine.UI.Image> ().sprite = Sprite.Create (backgroundTex, new Rect (0, 0, backgroundTex.width, backgroundTex.height), new Vector2 (0.5f, 0.5f));
		Texture2D anim = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[4];
		// The sheet at texture index 4 is cut into 256-pixel cells; 8 × 4 gives the 32 frames that
		// the helper expects.
		animationsprites = TaltanoLinkScript.GetSprites (anim, 256, 256, 8,4); 

		// Calculate the world bounds that will be its playable area
		WorldRightPoint = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)); 
		// This is the top-right corner in world units. Spawn code mirrors it through the origin to
		// get the opposite edges.
		worldLeftPoint = Camera.main.ScreenToWorldPoint(new Vector2(0,0));


		//DIFFICULTY SCALE 
		int InitialAmountAmountPopped = 1;
		// Each difficulty overwrites the inspector values. Any other level keeps those values and
		// spawns only one target.
		switch (script.Difficulty) {
		case TaltanoScript.DifficultyLevel.Easy:
			InitialAmountAmountPopped = 2;
			popSpeed = 1.5f;
			pointsPerKill = 4;
			DoublePopChance = 5; // in %
			itemSpeed = 0.025f;
			PercentageOfFriendlyPop = 8; // in % of friendly getting popped
			break;
		case TaltanoScript.DifficultyLevel.Medium:
			InitialAmountAmountPopped = 3;
			popSpeed = 1.0f;
			pointsPerKill = 3;
			DoublePopChance = 10; // in %
			itemSpeed = 0.03f;
			PercentageOfFriendlyPop = 8; // in % of friendly getting popped
			break;
		case TaltanoScript.DifficultyLevel.Hard:
			InitialAmountAmountPopped = 4;
			popSpeed = 0.7f;
			pointsPerKill = 2;
			DoublePopChance = 15; // in %
			itemSpeed = 0.035f;
			PercentageOfFriendlyPop = 8; // in % of friendly getting popped
			break;
		case TaltanoScript.DifficultyLevel.Extreme:
			InitialAmountAmountPopped = 5;
			popSpeed = 0.6f;
			pointsPerKill = 2;
			DoublePopChance = 15; // in %
			itemSpeed = 0.036f;
			PercentageOfFriendlyPop = 8; // in % of friendly getting popped
			break;
		default:

			break;
		}

		// This must run after WorldRightPoint is computed, because target placement is bounded by
		// it.
		CreateRandomTargets (InitialAmountAmountPopped);

		StartCoroutine (LoadSounds ());

	}

	IEnumerator LoadSounds(){
	
		// Polls every half second until the first custom sound exists and loading has finished,
		// then assigns the clips. Index 2 is the target hit sound, 0 is the music and 1 is the
		// slap.
		yield return new WaitForSeconds (0.5f); //prevents from crash due to async loading of sounds

		while (TaltanoScript.CustomSounds [0] == null) {

			yield return new WaitForSeconds (0.5f);

		}

		while (TaltanoScript.Loading) {
			yield return new WaitForSeconds (0.5f);
		}

		friendlyOne.GetComponent<AudioSource> ().clip = TaltanoScript.CustomSounds [2];
		target.GetComponent<AudioSource> ().clip = TaltanoScript.CustomSounds [2];
		Camera.main.GetComponent<AudioSource> ().clip = TaltanoScript.CustomSounds [0];
		Camera.main.GetComponent<AudioSource> ().Play ();
		Camera.main.transform.Find ("SlapSound").GetComponent<AudioSource> ().clip = TaltanoScript.CustomSounds [1];

	}

	/// <summary>
	/// With multiple, this tracks when the score crosses the next multiple of 50 so the game can
	/// speed up.
	/// </summary>
	private int previousScore = 0;
	private int multiple = 1;
	private Sprite[] animationsprites;
	/// <summary>
	/// Latches on the first real target hit, so later hits only destroy the mover and never restart
	/// the losing flash.
	/// </summary>
	private bool isLoosing = false;

	private bool ExitGameCalled = false;

	// Update is called once per frame
	void Update () {

		// At 250 points the game end is reported once. While the options panel is shown, the rest
		// of Update is skipped, including input handling.
		if (script.Score >= 250) {
			if (!script.IsOptionsPanelShown) {
				if (ExitGameCalled == false) {
					script.OnGameEnd (false,false);
					Debug.Log ("called it");
					ExitGameCalled = true;
				}
			}
			else 
				return;
		}

		if (!started && script.GameStarted) {// if the music has not started and the game has started
			StartCoroutine (StartMusic ());
			started = true;
			// The first pop comes after one second. After that the interval is the popSpeed in
			// force at this moment, until a speed-up reschedules it.
			InvokeRepeating ("PopRandom", 1, popSpeed);
		}

		// Assign the score to the label  
		GameObject.Find ("Score").GetComponent<UnityEngine.UI.Text>().text = script.Score.ToString().PadLeft(5,'0');
		RaycastHit2D hit;
		if (Input.GetMouseButtonDown (0)) { 
			hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);

			// The ray is cast from the click's world point. Hits on targets are ignored.
			if (hit.collider != null && !hit.collider.gameObject.name.Contains("target")) { // if it is not a target and it exists

				// Clicking a mover whose name has this marker flashes it and then calls Lose,
				// because DepopTarget defaults to lose = true.
				if (hit.collider.gameObject.name.Contains ("bobama")) {
					StartCoroutine (DepopTarget (hit.collider.gameObject));
				}
				else {
					Camera.main.transform.Find ("SlapSound").GetComponent<AudioSource> ().Play ();
					script.Score += pointsPerKill;
					GameObject slap = GameObject.Instantiate (Slap);
					slap.transform.position = hit.collider.transform.position;
					slap.SetActive (true);
					slaps.Add (slap);
					slap.GetComponent<Animator> ().SetBool ("trigger", true);
					// Speed is 0.5 divided by the configured duration, with 0 treated as 0.5. A
					// 1-second duration gives speed 0.5, and the slap is destroyed after that same
					// second.
					slap.GetComponent<Animator>().speed = 0.5f / (script.AnimationDurations [4] == 0 ? 0.5f : script.AnimationDurations [4]);
					slap.GetComponent<Animator> ().Play ("slap");
					StartCoroutine (DestroySlapAfterSlap (slap,script.AnimationDurations [4] == 0 ? 0.5f : script.AnimationDurations [4]));

					Destroy (hit.collider.gameObject);
				}
			}
		}



		// Fires when the score passes 50 × multiple. Example: going from 48 to 52 with multiple 1
		// cuts popSpeed 1.0 to 0.9, raises itemSpeed 0.03 to 0.033, and moves the next threshold
		// to 100.
		if ((previousScore <  (50 * multiple) && script.Score > (50*multiple))) {
			popSpeed -= popSpeed / 10;
			itemSpeed += itemSpeed / 10;
			multiple++;
			if (started) {
				CancelInvoke ("PopRandom");
				// Restarting the invoke is the only way the new interval takes effect. itemSpeed
				// applies only to movers spawned afterwards.
				InvokeRepeating ("PopRandom", popSpeed, popSpeed);
			}
		}
		previousScore = script.Score ;
	}

	/// <summary>
	/// Turns a whole custom texture into a sprite. The pivot defaults to the centre.
	/// </summary>
	void AssignTexturetoGameObject(GameObject myobj, int value,Vector2? pivot = null) {
		if (pivot == null) {
			pivot = new Vector2 (0.5f, 0.5f);
		}
		Texture2D myTex = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ().CustomTextures [value];
		myobj.GetComponent<SpriteRenderer> ().sprite = Sprite.Create (myTex, new Rect (0, 0, myTex.width, myTex.height), pivot.Value);
	}

	void LateUpdate(){

		foreach (var slap in slaps) {
			// Runs after animation each frame, so the helper's sprite choice is the one that gets
			// rendered.
			TaltanoScript.LateUpdate (helper, slap.GetComponent<SpriteRenderer> (), animationsprites);
		}
	}

	IEnumerator DestroySlapAfterSlap(GameObject slap,float duration) {
		yield return new WaitForSeconds(duration);
		// Removed from the list before destruction so LateUpdate never reaches a destroyed slap.
		slaps.Remove(slap);
		GameObject.Destroy (slap);
	}

	/// <summary>
	/// Places amount targets inside the screen, inset by 2 units horizontally and 3 vertically. A
	/// target that overlaps another is destroyed and its index retried, so its slot in the targets
	/// array is overwritten.
	/// </summary>
	public void CreateRandomTargets(int amount) {
		targets = new GameObject[amount];
		// Spawn this amount of targets randomly in the world that don't touch too close to each other
		for(int i = 0; i < amount; i++) {
			// Generate a random position
			int positionX = Random.Range(0, 5);

			//Calculates a valid spawn area in the screen
			float worldRightPointX = WorldRightPoint.x - 2;
			float worldRightPointY = WorldRightPoint.y - 3;

			// Creates random positions
			float generatedPositionX = Random.Range(-worldRightPointX,worldRightPointX);
			float generatedPositionY = Random.Range(-worldRightPointY,worldRightPointY);

			//Assigns it to the previously created vector2
			Vector2 position =  new Vector2(generatedPositionX, generatedPositionY);

			//Spawns the object
			GameObject newTarget = GameObject.Instantiate(target);
			newTarget.transform.position = new Vector3(position.x, position.y, 0);
			newTarget.SetActive (true);
			newTarget.name = "target" + i;
			targets[i] = newTarget;

			// Overlap check: retry when the new target touches another object
			Collider2D[] objects = Physics2D.OverlapAreaAll(newTarget.GetComponent<PolygonCollider2D>().bounds.min,newTarget.GetComponent<PolygonCollider2D>().bounds.max);
			// The area query also returns the new target's own collider, so more than one result
			// means it touches something else.
			if (objects.Length > 1) {
				Destroy (newTarget);
				i--;
			}
		}

	}



	/// <summary>
	/// Called by the trigger on a target when a mover enters it. A mover with the marker name is
	/// stopped, earns double points and is flashed away without a loss. Any other mover is
	/// destroyed, and the first such hit starts the losing flash on the target.
	/// </summary>
	public void TouchElement(GameObject target, GameObject ennemy) {
		if (ennemy.name.Contains ("bobama")) {
			ennemy.gameObject.GetComponent<xbillmoveToTarget> ().speed = 0;
			script.Score += pointsPerKill * 2;
			StartCoroutine (DepopTarget (ennemy.gameObject, false));
			return;
		}

		Destroy (ennemy);

		if (isLoosing) {
			return;
		}
		isLoosing = true;

		StartCoroutine(DepopTarget(target));
	}

	/// <summary>
	/// Twenty toggles at 0.05 s each take about one second. Because the count is even, the renderer
	/// ends in its starting state before the lose or destroy step.
	/// </summary>
	IEnumerator DepopTarget(GameObject target,bool lose = true) {
		target.GetComponent<AudioSource> ().Play ();
		for(int i =0; i < 20;i++) {
			target.GetComponent<SpriteRenderer> ().enabled = !target.GetComponent<SpriteRenderer> ().enabled;
			yield return new WaitForSeconds (0.05f);
		}
		if (lose) {
			Lose ();
		} else {
			Destroy (target);
		}

	}

	IEnumerator StartMusic() {

		// Waits in 0.1-second steps until loading ends, then plays the main camera's music.
		while (script.IsLoading ()) {
			yield return new WaitForSeconds (0.1f);
		}

		Camera.main.GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// Each call pops one mover, or two when a 0–100 roll is at or below DoublePopChance; with a
	/// chance of 10 that is about one call in ten. Nothing spawns while the options panel is shown.
	/// </summary>
	public void PopRandom() {
		if (script.IsOptionsPanelShown) {
			return;
		}
		int amountpopped = 1;
		float doublePopValue = Random.Range(0f,100f);
		if ( doublePopValue <= DoublePopChance) {
			amountpopped=2;
		}

		for (int i = 0; i < amountpopped; i++) {
			//pop logic
			var friendlyNastyCheck = Random.Range(0f,100f);
			int positionX = Random.Range(0, 5); // generates number from 0 to 4

			float positionOffsetX = WorldRightPoint.x + 1;
			float positionOffsetY = WorldRightPoint.y + 1;
			// creating off screen positions so they won't spawn in the screen anymore
			switch (positionX) {
			// RIGHT
			case 0:
				positionOffsetY = Random.Range (-WorldRightPoint.y, WorldRightPoint.y);
				break;
			// LEFT
			case 1:
				positionOffsetX = -positionOffsetX;
				positionOffsetY = Random.Range (-WorldRightPoint.y, WorldRightPoint.y);
				break;
			// TOP
			case 2:
				positionOffsetX = Random.Range(-WorldRightPoint.x, WorldRightPoint.x);
				break;
			// BOTTOM
			case 3:
				positionOffsetY = -positionOffsetY;
				positionOffsetX = Random.Range(-WorldRightPoint.x, WorldRightPoint.x);
				break;
			}
			GameObject newEnnemy;
			// With PercentageOfFriendlyPop at 8, a roll of 0 to 8 spawns the friendly prefab.
			if (friendlyNastyCheck <= PercentageOfFriendlyPop) {
				newEnnemy = GameObject.Instantiate(friendlyOne);
			}
			else {
			newEnnemy = GameObject.Instantiate(nastyOne);
			}
			newEnnemy.transform.position = new Vector3(positionOffsetX, positionOffsetY, 0);
			newEnnemy.SetActive(true);
			// Picks a random surviving target by ordering on fresh GUIDs. The result is null if
			// every target is gone.
			newEnnemy.GetComponent<xbillmoveToTarget>().target = targets.Where (it => it != null).OrderBy (that => System.Guid.NewGuid ()).FirstOrDefault ();
			newEnnemy.GetComponent<xbillmoveToTarget> ().speed = itemSpeed;
		}
	}

	/// <summary>
	/// Opens the options panel, which stops PopRandom and mover movement, both of which check that
	/// flag.
	/// </summary>
	public void Lose() {
		
		if (!script.IsOptionsPanelShown) {
			script.ToggleOptions (true);
		}
		// On lose the game pauses and allow you to exit
	}
}
