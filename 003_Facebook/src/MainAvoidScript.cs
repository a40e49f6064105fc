/*
 * Runs the avoid game. Start puts four user textures on the friend, alien, background and ship
 * sprites, rebuilds their colliders, tunes spawning by difficulty, tiles three background copies
 * vertically and waits for the soundtrack. Each frame, Update ends the game at 250 points, redraws
 * the padded score and wraps backgrounds that fall too low. It starts spawning and scoring once
 * the game is started and the swipe area is touched, and it moves the ship by finger drag or arrow
 * keys. avoidalienscript reports hits back through CollisionDetected and FriendCollisionDetected,
 * and most steps pause while the options panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainAvoidScript : MonoBehaviour {

	public GameObject spaceShip, alien, Friend, background, Kaboom;
	public List<GameObject> backgrounds;
	public Text scoreText;
	private bool started;

	public float speed = 0.2f;
	/// <summary>
	/// Percent threshold for friends in PopRandom: a roll from 0 to 99 at or below it spawns a
	/// friend, so 5 gives 6 friends in 100 spawns.
	/// </summary>
	private float FriendPopRate = 10f;
	public int ScorePerSecond = 2;
	private float invaderSpeed = 0.1f;
	/// <summary>
	/// Seconds between PopRandom calls; read only once, when spawning starts.
	/// </summary>
	private float popFrequency = 0.5f;
	public bool IsAvoid = true;

	private TaltanoLinkScript script;
		
	/// <summary>
	/// Unscaled height of the background sprite; multiplied by difference it gives the world height
	/// of one tile.
	/// </summary>
	private float height;
	private float difference;
	/// <summary>
	/// Button handlers add and subtract 1, so holding both buttons nets 0.
	/// </summary>
	private float direction = 0;

	public bool ExitGameCalled = false;

	public bool IsSwipeToAvoidContainerTouched = false;

	public Camera mainGameCamera;

	private bool touchEnabled;
	private Vector2 previousTouchPosition;

	private Vector2 currentTouchPosition;

	public float leftBoundPlayer;
	public float rightBoundPlayer;

	private Vector2 lastTouchPosition = Vector2.zero; 
	public float maxDistanceBetweenTouchPositions = 1f; 
	/// <summary>
	/// Cleared on the first Moved event and never set again, so only that one event re-bases the
	/// start point instead of moving the ship.
	/// </summary>
	bool firstmove = true;
	// Use this for initialization
	void Start () {

		script = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript>();

		// Texture slots used here are 0 for the background, 1 for the alien, 2 for the friend and
		// 3 for the ship.
		Friend.GetComponent<SpriteRenderer> ().sprite = avoid_TextureToSprite.ConvertTextureToSprite (script.CustomTextures [2]);
		alien.GetComponent<SpriteRenderer> ().sprite = avoid_TextureToSprite.ConvertTextureToSprite (script.CustomTextures [1]);
		background.GetComponent<SpriteRenderer> ().sprite = avoid_TextureToSprite.ConvertTextureToSprite (script.CustomTextures [0]);
		spaceShip.GetComponent<SpriteRenderer> ().sprite = avoid_TextureToSprite.ConvertTextureToSprite (script.CustomTextures [3]);

		// Colliders are rebuilt after the sprites change; the ship's collider is solid while the
		// others are triggers.
		ResetPolygonColliderToFollowSpriteBounds(Friend, true);
		ResetPolygonColliderToFollowSpriteBounds(alien, true);
		ResetPolygonColliderToFollowSpriteBounds(background, true);
		ResetPolygonColliderToFollowSpriteBounds(spaceShip, false);

		// A difficulty with no matching case keeps the field initialisers.
		switch (script.Difficulty){
			case TaltanoScript.DifficultyLevel.Easy:
				invaderSpeed = 0.05f;
				popFrequency = 1.1f;
				FriendPopRate = 5f;
			break;
			case TaltanoScript.DifficultyLevel.Medium:
				invaderSpeed = 0.07f;
				popFrequency = 0.9f;
				FriendPopRate = 5f;
			break;
			case TaltanoScript.DifficultyLevel.Hard:
				invaderSpeed = 0.1f;
				popFrequency = 0.7f;
				FriendPopRate = 5f;
			break;
			case TaltanoScript.DifficultyLevel.Extreme:
				invaderSpeed = 0.13f;
				popFrequency = 0.4f;
				FriendPopRate = 5f;
			break;
		}

		backgrounds.Add (background);

		Sprite sprite = background.GetComponent<SpriteRenderer>().sprite;

		// Measures the sprite's on-screen width in pixels; e.g. 540 pixels on a 1080-wide screen
		// gives a scale of 2, so the background fills the width.
		float widthSprite = Camera.main.WorldToScreenPoint(sprite.bounds.max).x
		                    - Camera.main.WorldToScreenPoint(sprite.bounds.min).x;

		difference = Screen.width / widthSprite; 
		background.transform.localScale = new Vector3(difference, difference, difference);

		this.height = sprite.bounds.max.y - sprite.bounds.min.y;

		// The copies are made after scaling, so they inherit the scale; one sits a tile above the
		// original and one a tile below.
		GameObject secondBackground =  Instantiate (background);
		secondBackground.name = "secondBackground";
		secondBackground.transform.position = background.transform.position + new Vector3(0, height * difference, 0);
		backgrounds.Add (secondBackground);

		GameObject thirdBackground =  Instantiate (background);
		thirdBackground.name = "ThirdBackground";
		thirdBackground.transform.position = background.transform.position - new Vector3(0, height * difference, 0);
		backgrounds.Add (thirdBackground);

		Debug.Log ("height : " + height);

		StartCoroutine (WaitforAndStartSounds ());
	}

	private IEnumerator WaitforAndStartSounds(){
		// Checks twice a second until the first custom sound exists and loading has finished.
		while (TaltanoScript.CustomSounds[0] == null || script.IsLoading()) {
			Debug.Log("waitin'..");
			yield return new WaitForSeconds(0.5f);
		}

		Camera.main.GetComponent<AudioSource> ().clip = TaltanoScript.CustomSounds[0];
		Camera.main.GetComponent<AudioSource> ().Play ();
	}

	public void LeftButtonClicked(){
		direction -= 1;
	}

	public void LeftButtonReleased(){
		direction += 1;
	}

	public void RightButtonClicked(){
		direction += 1;
	}

	public void RightButtonReleased(){
		direction -= 1;
	}

	void Update () 
	{

		// ExitGameCalled makes the end call happen only once, and nothing ends while the options
		// panel is open.
		if (script.Score >= 250 && !script.IsOptionsPanelShown && !ExitGameCalled) {
			script.OnGameEnd(false, false);
			Debug.Log("called it");
			ExitGameCalled = true;
		}

		// Zero-pads the score to five digits, e.g. 42 shows as 00042.
		scoreText.text = script.Score.ToString ().PadLeft (5, '0');

		foreach (GameObject bg in backgrounds){
			// A tile more than one tile height below the origin jumps up three tiles, to the top
			// of the three-tile stack.
			if (bg.transform.position.y < -(height * difference)){
				bg.transform.position = bg.transform.position + new Vector3(0, height * difference * 3,0);
			}
		}
		// The started flag keeps the repeating calls from being scheduled again on later frames;
		// both begin after 2 seconds.
		if(!started && script.GameStarted && IsSwipeToAvoidContainerTouched){
			InvokeRepeating ("PopRandom", 2.0f, popFrequency);
			InvokeRepeating ("IncrementScore", 2f, 1f);
			started = true;
		}

		if(Input.touchCount == 1) // user is touching the screen with a single touch
		{
			Touch touch = Input.GetTouch(0); // get the touch
			if(touch.phase == TouchPhase.Began) //check for the first touch
			{
				previousTouchPosition = Input.GetTouch(0).position;
			}
			else if (touch.phase == TouchPhase.Moved) // update the position
			{

				if(firstmove == true)
				{
					previousTouchPosition = Input.GetTouch(0).position;
					firstmove = false;
				}

				else
				{
					currentTouchPosition = Input.GetTouch(0).position;

					Vector3 touchDeltaPosition = Camera.main.ScreenToWorldPoint(currentTouchPosition);
					Vector3 touchPositionSecond = Camera.main.ScreenToWorldPoint(previousTouchPosition);


					// Previous finger x minus current finger x, in world units. Negated below, so
					// the ship moves by exactly the finger's movement; e.g. a drag of 0.5 units
					// right moves it 0.5 right.
					float yupdate = touchPositionSecond.x - touchDeltaPosition.x;

					Vector3 gogo = new Vector3 (spaceShip.transform.position.x + (yupdate * -1), 
					                            spaceShip.transform.position.y, spaceShip.transform.position.z);

					spaceShip.transform.position = gogo;

					// Each Moved step measures from the last frame's position, not from where the
					// touch began.
					previousTouchPosition = currentTouchPosition;
				}

			}
		}

		/*******************************************KEYBOARD PART STARTS*************************************/
		if(Input.GetKey (KeyCode.RightArrow)){
			// Moves speed units per frame, without scaling by Time.deltaTime.
			spaceShip.transform.position = spaceShip.transform.position + new Vector3 (speed, 0,0);
		}
		if(Input.GetKey (KeyCode.LeftArrow)){
			spaceShip.transform.position = spaceShip.transform.position + new Vector3 (-speed, 0,0);
		}
		/*******************************************KEYBOARD PART ENDS*************************************/
	}

	private bool IsInsideTouchBounds(Vector2 firstPos, Vector2 secondPos)
	{
		// Only the horizontal gap is compared against maxDistanceBetweenTouchPositions.
		float differ = Mathf.Abs(firstPos.x - secondPos.x);

		 return differ <= maxDistanceBetweenTouchPositions;
	}

	void PopRandom(){
		if (script.IsOptionsPanelShown) {
			return;
		}

		int rand = Random.Range(0, 100);

		float width;
		
		// Uses the wider of the two textures, in pixels, so a spawn point keeps half that width
		// from each screen edge; e.g. 200 pixels on a 1080 screen gives x from 100 to 979.
		width = Friend.GetComponent<SpriteRenderer>().sprite.texture.width;
		
		if(alien.GetComponent<SpriteRenderer>().sprite.texture.width > width){
			width = alien.GetComponent<SpriteRenderer>().sprite.texture.width;
		}
		
		int randX = Random.Range((int)(width / 2f) , Screen.width - (int)(width / 2f));
		// Spawning 50 pixels above the top edge lets the object slide into view.
		Vector2 distance = new Vector2 (randX, Screen.height + 50);
		Vector3 position = Camera.main.ScreenToWorldPoint (distance);

		GameObject newObject;

		if(rand > FriendPopRate){
			newObject = Instantiate (alien);

			// Aliens get sound 2 and friends get sound 1, played when the ship hits them.
			newObject.GetComponent <AudioSource>().clip = TaltanoScript.CustomSounds [2];

		}else{
			newObject = Instantiate (Friend);

			newObject.GetComponent <AudioSource>().clip = TaltanoScript.CustomSounds [1];
		}

		// The falling speed comes from the difficulty setting.
		newObject.GetComponent<avoidalienscript> ().speed = invaderSpeed;

		// Activated explicitly because a clone copies the template's active state.
		newObject.SetActive (true);

		newObject.transform.position = new Vector3 (position.x, position.y, 0);
	}

	void IncrementScore(){
		if (script.IsOptionsPanelShown) {
			return;
		}

		// At the default 2 points per second, 250 points take 125 seconds without friend bonuses.
		script.Score += ScorePerSecond;
		
	}
	
	public void CollisionDetected(GameObject collider){
		if (!script.IsOptionsPanelShown) {
			collider.gameObject.GetComponent<AudioSource>().Play();
			collider.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			StartCoroutine(DestroyAfterSound(collider.gameObject));
			// Opening the options panel pauses spawning, scoring and falling objects, since each
			// of them checks IsOptionsPanelShown.
			script.ToggleOptions(true);

		}
	}

	public void FriendCollisionDetected(GameObject collider){
		if (!script.IsOptionsPanelShown) {
			collider.gameObject.GetComponent<AudioSource>().Play();
			collider.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			StartCoroutine(DestroyAfterSound(collider.gameObject));
			// A caught friend is worth five seconds of score, which is 10 points by default.
			script.Score += ScorePerSecond * 5;
			GameObject kab = Instantiate(Kaboom);
			kab.SetActive(true);
			kab.transform.position = collider.transform.position;
		}
	}

	private IEnumerator DestroyAfterSound(GameObject o){
		// Waits half a second only if the sound is playing when checked; otherwise the object is
		// destroyed straight away.
		if(o.GetComponent<AudioSource> ().isPlaying) yield return new WaitForSeconds (0.5f);
		Destroy (o);

	}

		void ResetPolygonColliderToFollowSpriteBounds(GameObject toModifyGameObject, bool isTrigger){
			// First we check in case we already have a PolygonCollider2D attached. If we do, we will destoy it.	
			if(toModifyGameObject.GetComponent<PolygonCollider2D>() != null){
				// DestroyImmediate removes the old collider before the new one is added, instead
				// of at the end of the frame.
				DestroyImmediate(toModifyGameObject.GetComponent<PolygonCollider2D>()); 
			}
		
			// We create a new blank PolygonCollider2D and grab a reference to it.
			PolygonCollider2D newPolygonCollider = toModifyGameObject.AddComponent<PolygonCollider2D>();

			// The new collider takes its shape from the current sprite when it is added; isTrigger
			// decides whether hits arrive as triggers or as collisions.
			newPolygonCollider.isTrigger = isTrigger;
		
	}

	public void SwipeToAvoidContainerTouched(){

		// One of the three conditions Update needs before spawning and scoring begin.
		IsSwipeToAvoidContainerTouched = true;
	}

}
