/*
 * Runs the falling-item game. Update waits until all four custom textures exist, then applies them
 * as sprites, rebuilds colliders from those sprites, measures the camera and item widths, places
 * the ship and background, and reads difficulty values from collect_DifficultyManager. After the
 * game has started and the swipe container has been touched, PopRandom is invoked repeatedly. It
 * drops an alien or a friend, or hands off to collect_FriendLineSpawner, which pauses popping and
 * later resumes it. Each frame refreshes the score text, wraps background tiles, raises difficulty
 * at score multiples and moves the ship by a one-finger drag or the arrow keys.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainCollectScript : MonoBehaviour {

	public GameObject spaceShip;
    public GameObject alien;
    public GameObject Friend;
    public GameObject background;
    public List<GameObject> backgrounds;
    public GameObject Kaboom;
    public Text scoreText;

    // Actual Movement Speed
    public float speed = 0.2f;
    // Actual Friend Pop Rate
    private float FriendPopRate = 10f;
    public int ScorePerSecond = 2;

    // Actual Invader Speed
    public float invaderSpeed = 0.1f;

    // Actual Invader Frequency
    private float popFrequency = 0.5f;

    // Ignore me
    private bool started;

    // A few references
    private TaltanoLinkScript script;

    // How big do we want to scale up?
    private float height;
    /// <summary>
    /// difference is the uniform scale that makes the background sprite span the screen width;
    /// height is the sprite's unscaled height, so one scaled tile is height * difference world
    /// units tall.
    /// </summary>
    private float difference;
    /// <summary>
    /// Each button press is paired with an opposite release, so this returns to its previous value
    /// when the button is let go, and holding both buttons gives zero.
    /// </summary>
    private float direction;

    // Other variables
    public bool ExitGameCalled;
    /// <summary>
    /// Set by SwipeToAvoidContainerTouched and never cleared here; popping does not begin until it
    /// is true.
    /// </summary>
    public bool IsSwipeToAvoidContainerTouched;

    // If we want to use touch.
    public float maxDistanceBetweenTouchPositions = 1f;
    /// <summary>
    /// The first drag after loading only re-anchors on its first Moved event instead of moving the
    /// ship; it is never set back to true, so only that first drag is affected.
    /// </summary>
    private bool firstmove = true;

    public Camera mainGameCamera;
    public Transform itemsContainer;
    private Vector2 previousTouchPosition;
    private Vector2 currentTouchPosition;

    /// <summary>
    /// Visible width of the orthographic camera in world units; the two item widths are collider
    /// widths times local x scale, so all three share units for the spawn bounds.
    /// </summary>
    private float cameraWidth;
    private float friendColliderWidth;
    private float alienColliderWidth;

    public collect_FriendLineSpawner friendLineSpawner;

    public int scoreBetweenIncreasingDifficulty_easy = 25;
    public int scoreBetweenIncreasingDifficulty_medium = 50;
    public int scoreBetweenIncreasingDifficulty_hard = 50;
    public int scoreBetweenIncreasingDifficulty_extreme = 100;
    public int scoreBetweenIncreasingDifficulty;
    /// <summary>
    /// Number of difficulty steps applied, stored as score / scoreBetweenIncreasingDifficulty; it
    /// stops one multiple from triggering again on the following frames while the score stays
    /// there.
    /// </summary>
    private int currentNumberOfScoreIncrease;

    private Collect_Jukebox jukebox;

    public float spaceshipPaddingBottom = 0.5f;

    /// <summary>
    /// Gates all per-frame game logic until the four textures are in place and setup has run once.
    /// </summary>
    private bool imagesAreLoaded;

    IEnumerator objectSpawnTimerCoroutine;

    // Use this for initialization
    void Start () {
		// A TaltanoLink object must exist when Start runs; its script supplies the textures,
		// sounds, score, difficulty and options-panel state used throughout.
		script = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ();

        // Applies whatever textures are present now; Update applies them again once all four slots
        // are non-null.
        LoadSprites();
	}

    /// <summary>
    /// Order matters: camera width feeds the background and spawn bounds, colliders must be rebuilt
    /// from the new sprites before ship height and item widths are read from their points, and
    /// difficulty values must be set before popping starts.
    /// </summary>
    private void DoMainGameSetupAfterImagesAreLoaded()
    {
        CalculateCameraWidth();
        GenerateSpriteColliders();
        PlaceSpaceShipOnTheBottomOfTheScreen();
        CalculateWidthOfFriendAndAlien();
        SetDifficultySettings();
        SetupScoreManager();

        DoBackgroundManagement();
        DoSoundManagement();
        jukebox = Collect_Jukebox.instance;

        objectSpawnTimerCoroutine = objectSpawnTimer();
    }

    IEnumerator WaitforAndStartSounds()
    {
        // Polls twice a second until the first custom sound exists and the link script reports it
        // is no longer loading, then plays it through the main camera's AudioSource.
        while (TaltanoScript.CustomSounds [0] == null || script.IsLoading()) {
            yield return new WaitForSeconds (0.5f);
        }

        Camera.main.GetComponent<AudioSource> ().clip = TaltanoScript.CustomSounds [0];
        Camera.main.GetComponent<AudioSource> ().Play ();
    }

    public void LeftButtonClicked () {
        direction--;
    }

    public void LeftButtonReleased () {
        direction++;
    }

    public void RightButtonClicked () {
        direction++;
    }

    public void RightButtonReleased () {
        direction--;
    }

    // Update is called once per frame
    void Update () {
        // Runs once: on the first frame where all four textures exist, sprites are reapplied and
        // setup runs, and imagesAreLoaded then blocks repeats.
        if (!imagesAreLoaded && script.CustomTextures[0] != null && script.CustomTextures[1] != null && script.CustomTextures[2] != null && script.CustomTextures[3] != null)
        {
            LoadSprites();
            DoMainGameSetupAfterImagesAreLoaded();
            imagesAreLoaded = true;
        }

        if (imagesAreLoaded)
        {
            // Zero-padded to five digits, e.g. 42 shows as 00042; longer scores show in full.
            scoreText.text = script.Score.ToString().PadLeft(5, '0');
            foreach (GameObject _background in backgrounds)
            {
                // The three stacked tiles are one scaled height apart, so a tile that sinks more
                // than one height below the origin is lifted three heights and lands above the
                // other two. Example: height 10 and difference 0.5 give 5-unit tiles, and a tile
                // at y -5.1 moves to 9.9.
                if (_background.transform.position.y < -(height * difference))
                {
                    _background.transform.position += new Vector3(0, height * difference * 3, 0);
                }
            }

            // Popping starts once, when the game has started and the swipe container was touched;
            // the first item comes after 2 seconds, then one every popFrequency seconds.
            if (!started && script.GameStarted)
            {
                if (IsSwipeToAvoidContainerTouched)
                {
                    InvokeRepeating("PopRandom", 2, popFrequency);
                    started = true;
                }
            }

            // Difficulty rises only on a frame where the score is an exact non-zero multiple of
            // the threshold, and only once per multiple. Example with threshold 25: at score 25
            // the quotient 1 differs from the stored 0, so one step is applied and 1 is stored. A
            // score that passes a multiple without landing on it triggers nothing.
            if (script.Score != 0 && script.Score % scoreBetweenIncreasingDifficulty == 0 && script.Score / scoreBetweenIncreasingDifficulty != currentNumberOfScoreIncrease)
            {
                collect_DifficultyManager difficultyManager = collect_DifficultyManager.instance;
                difficultyManager.IncreaseCurrentDifficulty();
                invaderSpeed = difficultyManager.currentSpeedOfFallingItems;
                popFrequency = difficultyManager.currentSecondsBetweenSpawning;
                FriendPopRate = difficultyManager.currentAmountOfFriendsPercentage;

                currentNumberOfScoreIncrease = script.Score / scoreBetweenIncreasingDifficulty;

                // The repeating invoke is restarted so the new interval takes effect; while the
                // line spawner has popping paused, EnablePopping picks up the new popFrequency
                // instead.
                if (IsInvoking("PopRandom"))
                {
                    CancelInvoke("PopRandom");
                    InvokeRepeating("PopRandom", popFrequency, popFrequency);
                }
            }

            #region MovementOfTheShip

            // Only single-finger input moves the ship, and it moves by the finger's world-space x
            // change since the previous event, so it follows the drag rather than jumping under
            // the finger.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    previousTouchPosition = Input.GetTouch(0).position;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (firstmove) {
                        previousTouchPosition = Input.GetTouch (0).position;  
                        firstmove = false;
                    } else {
                        currentTouchPosition = Input.GetTouch(0).position;

                        Vector3 currentWorldPoint = Camera.main.ScreenToWorldPoint(currentTouchPosition);
                        Vector3 previousWorldPoint = Camera.main.ScreenToWorldPoint(previousTouchPosition);

                        // Negated below, so the ship moves by current minus previous: a drag from
                        // world x 1.0 to 1.3 moves it 0.3 to the right.
                        float distance = previousWorldPoint.x - currentWorldPoint.x;
                        spaceShip.transform.position = new Vector3(spaceShip.transform.position.x + (distance * -1), spaceShip.transform.position.y, spaceShip.transform.position.z);
                        previousTouchPosition = currentTouchPosition;
                    }
                }
            }

            // Keys move the ship by speed units per frame, with no frame-time scaling.
            if (Input.GetKey(KeyCode.RightArrow))
            {
                spaceShip.transform.position = spaceShip.transform.position + new Vector3(speed, 0, 0);
            }
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                spaceShip.transform.position = spaceShip.transform.position + new Vector3(speed * -1, 0, 0);
            }
            #endregion
        }
	}

	private void PopRandom() {
        if (script.IsOptionsPanelShown)
        {
            return;
        }

        // Roll 0 to 99: below 5 (5 percent) a line of friends, otherwise the same roll picks alien
        // or friend.
        int randomNumber = Random.Range (0, 100);

        // Small chance to spawn a bunch.
        if (randomNumber < 5)
        {
            DoSpecialLineEffect();
        }
        else {
            SpawnEnemyOfFriend(randomNumber);
        }
    }

    private void SpawnEnemyOfFriend(int randomNumber)
    {
        float itemColliderWidth;
        GameObject toSpawn;
        // The roll here is 5 to 99, so with a friend rate of 90, rolls 5 to 90 spawn a friend and
        // 91 to 99 an alien.
        if (randomNumber > FriendPopRate)
        {
            toSpawn = Instantiate(alien);
            itemColliderWidth = alienColliderWidth;
        }
        else
        {
            toSpawn = Instantiate(Friend);
            itemColliderWidth = friendColliderWidth;
        }

        // Half the camera width minus the item width keeps the item inside the view. Example:
        // camera width 5.6 and item width 1 allow x from -1.8 to 1.8.
        float maxWidth = ((cameraWidth / 2f) - itemColliderWidth);
        float randomWidthLocation = Random.Range(-1 * maxWidth, maxWidth);
        // x is already in world units; only y, 50 pixels above the top edge, needs converting, so
        // the converted x is replaced by this x below.
        Vector2 position = new Vector2(randomWidthLocation, Screen.height + 50);


        Vector3 whichPosition = Camera.main.ScreenToWorldPoint(position);
        whichPosition.x = position.x;
        // Every spawned item needs a collect_alienscript; it receives the speed current at spawn
        // time.
        toSpawn.GetComponent<collect_alienscript>().speed = invaderSpeed;
        toSpawn.SetActive(true);
        toSpawn.transform.position = new Vector3(whichPosition.x, whichPosition.y, 0);
        // Parenting under itemsContainer lets collect_ExplodeAllObjectsInContainer reach every
        // live item.
        toSpawn.transform.parent = itemsContainer;
    }

    void IncrementScore() {
        if (script.IsOptionsPanelShown)
        {
            return;
        }
        script.Score += ScorePerSecond;
    }

	/// <summary>
	/// An alien hit plays the item's own sound, hides it, destroys it after the sound and calls
	/// ToggleOptions(true); while IsOptionsPanelShown is true, both collision handlers and
	/// PopRandom return without acting.
	/// </summary>
	public void CollisionDetected(GameObject collider) {
        if (!script.IsOptionsPanelShown) {
            collider.gameObject.GetComponent<AudioSource>().Play();
            collider.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            StartCoroutine(DestroyAfterSound(collider.gameObject));
			script.ToggleOptions (true);
		}
	}

    /// <summary>
    /// A caught friend adds points through the score manager, plays the jukebox effect and leaves
    /// an active Kaboom copy where it was; the friend's sprite is hidden at once so it is not seen
    /// during the destroy delay.
    /// </summary>
    public void FriendCollisionDetected(GameObject collider)
    {
        if (!script.IsOptionsPanelShown)
        {
            collect_ScoreManager.instance.IncreasePointsCatchFriend();
            jukebox.PlaySFX(Collect_Jukebox.SFX.friendCollect);
            collider.gameObject.GetComponent<SpriteRenderer>().enabled = false;

            StartCoroutine(DestroyAfterSound(collider.gameObject));
            GameObject kaboomInstance = Instantiate(Kaboom);   
            kaboomInstance.SetActive(true);
            kaboomInstance.transform.position = collider.transform.position;
        }
    }

    /// <summary>
    /// Waits a fixed half second only if the object's AudioSource is playing when checked,
    /// otherwise destroys at once; a longer clip stops when the object goes. The object must have
    /// an AudioSource.
    /// </summary>
    IEnumerator DestroyAfterSound(GameObject o) {
        if (o.GetComponent<AudioSource>().isPlaying) {
            yield return new WaitForSeconds(0.5f);
        }

        Destroy(o);
	}

    /// <summary>
    /// A newly added PolygonCollider2D on a sprite object builds its outline from that sprite, so
    /// removing and re-adding fits the collider to the freshly loaded sprite. DestroyImmediate
    /// matters because later setup steps fetch the collider with GetComponent in the same frame,
    /// where a deferred Destroy would still leave the old one.
    /// </summary>
    private void ResetPolygonColliderToFollowSpriteBounds(GameObject toModifyGameObject, bool isTrigger) {
        if (toModifyGameObject.GetComponent<PolygonCollider2D>() != null) {
            DestroyImmediate(toModifyGameObject.GetComponent<PolygonCollider2D>());
        }

        PolygonCollider2D tempColliderHolder = toModifyGameObject.AddComponent<PolygonCollider2D>();
        tempColliderHolder.isTrigger = isTrigger;
    }

    /// <summary>
    /// Both extremes start at 0, so the span always includes the origin: max(0, largest x) minus
    /// min(0, smallest x). Example: points from -0.5 to 0.7 give 1.2, and points from 0.2 to 0.8
    /// give 0.8. Result is in the collider's local units.
    /// </summary>
    private float GetWidthOfCollider(PolygonCollider2D collider)
    {
        float minValue = 0f;
        float maxValue = 0f;
        Vector2[] points = collider.points;

        for(int i = 0; i < points.Length; i++)
        {
            if(points[i].x > maxValue)
            {
                maxValue = points[i].x;
            }

            if(points[i].x < minValue)
            {
                minValue = points[i].x;
            }
        }

        float totalWidthOfColliderPoints = maxValue - minValue;

        return totalWidthOfColliderPoints;
    }

    /// <summary>
    /// minValue ends as the largest y at or above 0 and maxValue as the smallest y at or below 0,
    /// so the sum of their absolute values is the vertical span including the origin. Example: y
    /// from -0.4 to 0.6 gives 1.0.
    /// </summary>
    private float GetHeightOfCollider(PolygonCollider2D collider)
    {
        float minValue = 0f;
        float maxValue = 0f;
        Vector2[] points = collider.points;

        for(int i = 0; i < points.Length; i++)
        {
            if(points[i].y > minValue)
            {
                minValue = points[i].y;
            }

            if(points[i].y < maxValue)
            {
                maxValue = points[i].y;
            }
        }

        float totalHeightOfColliderPoints = Mathf.Abs(minValue) + Mathf.Abs(maxValue);

        return totalHeightOfColliderPoints;
    }

    public void SwipeToAvoidContainerTouched()
    {
        IsSwipeToAvoidContainerTouched = true;
    }

    /// <summary>
    /// Texture slots: 0 background, 1 alien, 2 friend, 3 ship.
    /// </summary>
    private void LoadSprites()
    {
        Friend.GetComponent<SpriteRenderer>().sprite = collect_TextureToSprite.ConvertTextureToSprite(script.CustomTextures[2]);
        alien.GetComponent<SpriteRenderer>().sprite = collect_TextureToSprite.ConvertTextureToSprite(script.CustomTextures[1]);
        background.GetComponent<SpriteRenderer>().sprite = collect_TextureToSprite.ConvertTextureToSprite(script.CustomTextures[0]);
        spaceShip.GetComponent<SpriteRenderer>().sprite = collect_TextureToSprite.ConvertTextureToSprite(script.CustomTextures[3]);
    }

    /// <summary>
    /// Items and background get trigger colliders; only the ship's collider is solid.
    /// </summary>
    private void GenerateSpriteColliders()
    {
        ResetPolygonColliderToFollowSpriteBounds(Friend, true);
        ResetPolygonColliderToFollowSpriteBounds(alien, true);
        ResetPolygonColliderToFollowSpriteBounds(background, true);
        ResetPolygonColliderToFollowSpriteBounds(spaceShip, false);
    }

    private void CalculateWidthOfFriendAndAlien()
    {
        // Local collider width times local x scale gives the world width used for spawn bounds.
        friendColliderWidth = GetWidthOfCollider(Friend.GetComponent<PolygonCollider2D>()) * Friend.transform.localScale.x;
        alienColliderWidth = GetWidthOfCollider(alien.GetComponent<PolygonCollider2D>()) * alien.transform.localScale.x;
    }

    private void SetDifficultySettings()
    {
        collect_DifficultyManager difficultyManager = collect_DifficultyManager.instance;
        difficultyManager.SetupDifficultyManager(script.Difficulty);
        invaderSpeed = difficultyManager.currentSpeedOfFallingItems;
        popFrequency = difficultyManager.currentSecondsBetweenSpawning;
        FriendPopRate = difficultyManager.currentAmountOfFriendsPercentage;
    }

    /// <summary>
    /// If the difficulty matches no case, the threshold keeps its inspector value.
    /// </summary>
    private void SetupScoreManager()
    {
        switch (script.Difficulty)
        {
            case TaltanoScript.DifficultyLevel.Easy:
                scoreBetweenIncreasingDifficulty = scoreBetweenIncreasingDifficulty_easy;
                break;
            case TaltanoScript.DifficultyLevel.Medium:
                scoreBetweenIncreasingDifficulty = scoreBetweenIncreasingDifficulty_medium;
                break;
            case TaltanoScript.DifficultyLevel.Hard:
                scoreBetweenIncreasingDifficulty = scoreBetweenIncreasingDifficulty_hard;
                break;
            case TaltanoScript.DifficultyLevel.Extreme:
                scoreBetweenIncreasingDifficulty = scoreBetweenIncreasingDifficulty_extreme;
                break;
        }

        collect_ScoreManager.instance.SetupScoreManager(script.Difficulty);
    }

    /// <summary>
    /// Needs cameraWidth, so it must run after CalculateCameraWidth.
    /// </summary>
    private void DoBackgroundManagement()
    {
        backgrounds.Add(background);

        Sprite actualBackgroundSprite = background.GetComponent<SpriteRenderer>().sprite;
        // t is the sprite's width in screen pixels at scale 1, so difference scales it to exactly
        // the screen width. Example: a sprite 400 pixels wide on a 1080-pixel screen gives 2.7.
        float t = Camera.main.WorldToScreenPoint(actualBackgroundSprite.bounds.max).x - Camera.main.WorldToScreenPoint(actualBackgroundSprite.bounds.min).x;
        difference = ((float) Screen.width) / t;

        background.transform.localScale = new Vector3(difference, difference, difference);
        height = actualBackgroundSprite.bounds.max.y - actualBackgroundSprite.bounds.min.y;



        // Copies one scaled tile height above and below the original make up the three wrapping
        // tiles.
        GameObject secondBackground = Instantiate(background);
        secondBackground.name = "secondBackground";
        secondBackground.transform.position = background.transform.position + new Vector3(0, height * difference, 0);
        backgrounds.Add(secondBackground);
        GameObject thirdBackground = Instantiate(background);
        thirdBackground.name = "ThirdBackground";
        thirdBackground.transform.position = background.transform.position - new Vector3(0, height * difference, 0);
        backgrounds.Add(thirdBackground);



        // Six more copies flank the view at x ±cameraWidth with y 0 and ±half the camera height;
        // they are not in backgrounds, so they never wrap, and their collect_fitScreen component
        // is switched off.
        float totalCameraHeight = mainGameCamera.orthographicSize * 2.0f;

        GameObject leftBottomBackground = Instantiate(background);
        leftBottomBackground.transform.position = new Vector3(cameraWidth * -1, 0, 0);
        leftBottomBackground.GetComponent<collect_fitScreen>().enabled = false;

        GameObject leftBackground = Instantiate(background);
        leftBackground.transform.position = new Vector3(cameraWidth * -1, totalCameraHeight / 2, 0);
        leftBackground.GetComponent<collect_fitScreen>().enabled = false;

        GameObject leftTopBackground = Instantiate(background);
        leftTopBackground.transform.position = new Vector3(cameraWidth * -1, (totalCameraHeight / 2) * -1, 0);
        leftTopBackground.GetComponent<collect_fitScreen>().enabled = false;

        GameObject rightBottomBackground = Instantiate(background);
        rightBottomBackground.transform.position = new Vector3(cameraWidth, totalCameraHeight / 2, 0);
        rightBottomBackground.GetComponent<collect_fitScreen>().enabled = false;

        GameObject rightBackground = Instantiate(background);
        rightBackground.transform.position = new Vector3(cameraWidth, 0, 0);
        rightBackground.GetComponent<collect_fitScreen>().enabled = false;

        GameObject rightTopBackground = Instantiate(background);
        rightTopBackground.transform.position = new Vector3(cameraWidth, (totalCameraHeight / 2) * -1, 0);
        rightTopBackground.GetComponent<collect_fitScreen>().enabled = false;

    }

    private void DoSoundManagement()
    {
        StartCoroutine(WaitforAndStartSounds());
    }

    private void CalculateCameraWidth()
    {
        // orthographicSize is half the view height, and width is height times aspect. Example:
        // size 5 at 16:9 gives 10 × 1.78 ≈ 17.8.
        float cameraHeight = mainGameCamera.orthographicSize * 2.0f;
        cameraWidth = cameraHeight * mainGameCamera.aspect;
    }

    /// <summary>
    /// Called by the line spawner to pause normal popping while its line falls.
    /// </summary>
    public void DisablePopping()
    {
        CancelInvoke("PopRandom");
    }

    public void EnablePopping()
    {
        // Resumes after 2 seconds with the current popFrequency, which may have changed while
        // paused.
        InvokeRepeating("PopRandom", 2, popFrequency);
    }

    IEnumerator objectSpawnTimer()
    {
        while (true)
        {
            PopRandom();
            yield return new WaitForSeconds(Random.Range(0f, 1f));
        }
    }

    private void DoSpecialLineEffect()
    {
        // Uses the same bounds rule as single spawns, sized for a friend; one friend width is also
        // the sideways step between friends in the line.
        float maxWidth = ((cameraWidth / 2f) - friendColliderWidth);

        friendLineSpawner.leftBounds = -1 * maxWidth;
        friendLineSpawner.rightBounds = maxWidth;
        friendLineSpawner.verticalSpaceBetweenSpawns = friendColliderWidth;
        friendLineSpawner.StartSpawningLineOfFriends();
    }

    public float GetInvaderSpeed()
    {
        return invaderSpeed;
    }
    
    /// <summary>
    /// Example: orthographic size 5, padding 0.5 and ship height 1 give y = -5 + 0.5 + 0.5 = -4.
    /// The local height hides the field of the same name.
    /// </summary>
    private void PlaceSpaceShipOnTheBottomOfTheScreen()
    {
        // Calculate camera width, height.
        float height = 2 * Camera.main.orthographicSize;
        float halfOfHeight = height / 2f;
        float shipHeight = GetHeightOfCollider(spaceShip.GetComponent<PolygonCollider2D>()) * spaceShip.transform.localScale.y;
        // Calculate the height of spaceship in world units. (product of collider height * scale y)
        // Position spaceship vertically, y = halfOfHeight * -1 + paddingToBottom + (shiphHeight / 2)
        float yPosition = halfOfHeight * -1 + spaceshipPaddingBottom + (shipHeight / 2);
        spaceShip.transform.position = new Vector2(spaceShip.transform.position.x, yPosition);
    }
}
