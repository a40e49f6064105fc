/*
 * Runs a side-scrolling flap-and-dodge game: the camera moves right at a fixed rate, and floor,
 * background and obstacle objects are recycled from the left edge to the right edge. Start builds
 * sprites from the textures held by TaltanoLinkScript, tiles the floor and background, and starts
 * two coroutines: one loads audio, the other runs the start countdown. Each frame, Update reads
 * input, adds to the score, moves the camera with parallax and places gate pairs ahead of the
 * camera. The paused flag, the countdown value and the IsOptionsPanelShown flag of the link script
 * decide together whether the player body is simulated. Collision and the options callbacks are
 * entry points called from outside this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = System.Random;

public class GlobalScript : MonoBehaviour
{

    public float scrollingspeed = 0.1f; //0.1f;

    private Sprite WallSprite;
    private Sprite BackgroundSprite;

    /// <summary>
    /// Recomputed in Start from the obstacle texture width, so this initial value is replaced
    /// before it is used.
    /// </summary>
    private float wallwidth = 1.175f;
    private float backgroundwidth = 10.0f;

    public GameObject MyCamera;
    public float OriginalCameraXWall;
    public float OriginalCameraXBackground;
    public float paralaxSpeedReducer = 2.0f;

    public GameObject PlayItem;

    public GameObject TopFloor;
    public GameObject BottomFloor;
    public GameObject BackgroundImage;

    public GameObject BottomObstacle;
    public GameObject TopObstacle;

    public Text CountdownText;
    public Text ScoreText;

    public float ObstacleDistance = 3.0f;
    public float jumpforce = 200;
    public float holesize = 1.5f;
    public float RandomGateSizeLower = 0.3f;
    public float RandomGateSizeUpper = 1.3f;

    public int ScoreIncreseRate = 20;

    public List<GameObject> TopFloorTiles = new List<GameObject>();
    public List<GameObject> BottomfloorTiles = new List<GameObject>();
    public List<GameObject> BackgroundTiles = new List<GameObject>();
    public List<GameObject> BottomObstacles = new List<GameObject>();
    public List<GameObject> TopObstacles = new List<GameObject>();

    bool paused = true;
    int countdown = 5;

    float LastGatePosition = 0;
    float NextGatePosition = 0;
    bool started = false;
    bool ExitGameCalled;

    /// <summary>
    /// The 32 frames match the 8 x 4 grid that Start asks for when it slices the sprite sheet.
    /// </summary>
    public AnimationHelper originalSprite = new AnimationHelper() 
    { 
        Frames = 32, 
        Name = "reddragon" 
    };
    public Sprite[] allSprites;

    List<Sprite> originalSprites; ///  spritesheets for the TALTANO sprite

    TaltanoLinkScript Ojooscript;

    int score;
    int scoreTimer;

    /// <summary>
    /// Added to every obstacle spacing in Update: Easy adds 5 and spreads gates out, Extreme
    /// subtracts 3.
    /// </summary>
    public int DifficultyModifyer;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Starts with the player body kinematic, so gravity does nothing until the countdown
        // finishes.
        Pause();

        Ojooscript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();

        var GameTextures = Ojooscript.CustomTextures;
        Texture2D tex = GameTextures[0];
        WallSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        //Load materials
        TopFloor.GetComponent<SpriteRenderer>().sprite = WallSprite;
        BottomFloor.GetComponent<SpriteRenderer>().sprite = WallSprite;


        //Heres the texture for the wall obstacles.. use the index in the CustomTextures array
        var WallTexture = GameTextures[3];
        // The pivot sits at the bottom edge, so changing the scale of an obstacle makes it grow
        // from its base.
        var wall = Sprite.Create(WallTexture, new Rect(0, 0, WallTexture.width, WallTexture.height), new Vector2(0.5f, 0));

        BottomObstacle.GetComponent<SpriteRenderer>().sprite = wall;
        TopObstacle.GetComponent<SpriteRenderer>().sprite = wall;

        //Rotate top wall
        TopFloor.transform.Rotate(0, 0, 180);

        //Put initial ones into the lists
        TopFloorTiles.Add(TopFloor);
        BottomfloorTiles.Add(BottomFloor);
        BackgroundTiles.Add(BackgroundImage);

        int ScreenWidth = 20;// width of screens worth of floor segments
        
        // Turns the texture's pixel width into world units, so neighbouring tiles placed at
        // multiples of this step sit edge to edge.
        wallwidth = 0.0045898436f * wall.texture.width;

        //Create more floor tiles
        for (int x = 0; x < ScreenWidth; x++)
        {
            var newfloor = Instantiate(BottomFloor);
            // Tile x is placed (x + 1) widths to the right of the original, giving 21 floor tiles
            // in a row.
            newfloor.transform.position = new Vector3(BottomFloor.transform.position.x + (x + 1) * wallwidth, BottomFloor.transform.position.y, 0);
            BottomfloorTiles.Add(newfloor);

        }

        //Heres the texture for the background images.. use the index in the CustomTextures array
        var BackgroundTexture = GameTextures[1];
        BackgroundSprite = Sprite.Create(BackgroundTexture, new Rect(0, 0,BackgroundTexture.width, BackgroundTexture.height), new Vector2(0.5f, 0.5f));
        //Load materials
        BackgroundImage.GetComponent<SpriteRenderer>().sprite = BackgroundSprite;

        // Converts the background texture width to world units. Four background tiles in total are
        // laid end to end below.
        backgroundwidth = 0.009765625f * BackgroundSprite.texture.width;

        for (int x = 0; x < 3; x++)
        {
            var newbackground = Instantiate(BackgroundImage);
            newbackground.transform.position = new Vector3(BackgroundImage.transform.position.x + (x + 1) * backgroundwidth, BackgroundImage.transform.position.y, 0);
            BackgroundTiles.Add(newbackground);
        }

        OriginalCameraXWall = MyCamera.transform.position.x; ///set folow cam
        OriginalCameraXBackground = MyCamera.transform.position.x;

        //Set difficulty of gravity
        Physics.gravity = new Vector3(0, -2, 0);

        var Allsprites = GameTextures[2];
        // Slot 2 is sliced into the animation frames. Once the sprites exist, the texture is
        // destroyed and its slot cleared, so it is not kept in memory.
        allSprites = TaltanoLinkScript.GetSprites(Allsprites, 256, 256, 8, 4);

        var _speed = Ojooscript.AnimationDurations[2];
        // The duration is turned into a playback rate: a duration of 2 gives speed 0.5.
        PlayItem.GetComponent<Animator>().speed = 1.0f / _speed;
        UnityEngine.Object.Destroy(Ojooscript.CustomTextures[2]);
        Ojooscript.CustomTextures[2] = null;

        // The first gate is due once the camera is ObstacleDistance minus 10 units from the origin
        // (the gate check adds 10 to the camera x).
        NextGatePosition = ObstacleDistance;

        StartCoroutine(LoadMusic());
        StartCoroutine(Countdown());

        switch (Ojooscript.Difficulty)
        {
            case TaltanoScript.DifficultyLevel.Easy:
                DifficultyModifyer = 5;
                break;
            case TaltanoScript.DifficultyLevel.Medium:
                DifficultyModifyer = 0;
                break;
            case TaltanoScript.DifficultyLevel.Hard:
                DifficultyModifyer = -2;
                break;
            case TaltanoScript.DifficultyLevel.Extreme:
                DifficultyModifyer = -3;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Setting isKinematic freezes the player body at its current place, so physics does not move
    /// it during pauses.
    /// </summary>
    void Pause()
    {
        paused = true;
        PlayItem.GetComponent<Rigidbody2D>().isKinematic = true;
    }
    void Play()
    {
        paused = false;
        PlayItem.GetComponent<Rigidbody2D>().isKinematic = false;
    }
    IEnumerator Countdown()
    {
        // Counts down from 4, not from the field's initial value of 5.
        countdown = 4;
        
        // Polls every 0.1 s until the link script reports that the game has started.
        while (!Ojooscript.GameStarted)
            yield return new WaitForSeconds(0.1f);

        CountdownText.color = new Color(CountdownText.color.r, CountdownText.color.g, CountdownText.color.b, 1);

        // The value only drops here when the "dontshowstart" key exists. Otherwise the loop waits
        // one second per pass until Flap, or an open options panel in Update, sets countdown to 0.
        while (countdown != 0)
        {
            Pause();
            CountdownText.text = countdown.ToString();
            if (PlayerPrefs.HasKey("dontshowstart"))
            {
                countdown--;
                CountdownText.text = countdown.ToString();
            }
            if (countdown != 0)
                yield return new WaitForSeconds(1);
        }

        CountdownText.text = "Go !";
        Play();
        // Lowers alpha by 0.01 per wait, so going from 1 to 0.1 takes 90 steps. Each wait lasts at
        // least one frame.
        while (CountdownText.color.a > 0.1)
        {
            CountdownText.color = new Color(CountdownText.color.r, CountdownText.color.g, CountdownText.color.b, CountdownText.color.a - 0.01f); //slowly become clear
            yield return new WaitForSeconds(0.01f);
        }
        CountdownText.text = string.Empty;
    }

    public void StartPlayingGame()
    {
        Play();
    }
    
    void LateUpdate()
    {
        // Runs after animation each frame and passes the sliced frames and the player renderer to
        // the shared TaltanoScript routine.
        TaltanoScript.LateUpdate(originalSprite, PlayItem.GetComponent<SpriteRenderer>(), allSprites);        
    }

    // Update is called once per frame
    void Update()
    {

        ///set menu position to new IPad
        GameObject cam = GameObject.Find("HorizontalCanvas");
        if (cam != null){
            // A canvas that is not at z 3 is moved to z -9, keeping its x and y.
            if(cam.transform.position.z != 3){
                GameObject.Find("HorizontalCanvas").GetComponent<RectTransform>().transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, -9);
            }
        }

        // Scaled to frame time so speed does not depend on frame rate: at 60 fps a frame lasts
        // about 1/60 s, so the camera moves 0.1 units per frame.
        float Movedistance = scrollingspeed * Time.deltaTime * 60;

        // Runs every frame. While the options panel is open, the game stays paused; after it
        // closes, a finished countdown restores play.
        if (Ojooscript.IsOptionsPanelShown)
        {
            countdown = 0; // Quick, hack job !!!, sort of way to resume if you press options while it is counting down
            Pause();
        }
        else if (countdown == 0)
            Play();

        // Ojooscript.Score is the displayed score, so this fires when the internal score reaches
        // 4000. The OnGameEnd report goes out only once because of ExitGameCalled.
        if (Ojooscript.Score >= 1000)
        {
            if (Ojooscript.IsOptionsPanelShown)
                return;

            if (!ExitGameCalled)
            {
                Ojooscript.OnGameEnd(true, false);
                Debug.Log("called it");
                ExitGameCalled = true;
            }
            Pause();

        }

        if (paused)
            return;


        if (Input.GetKeyDown(KeyCode.Space))
            Flap();

        if (Input.GetKeyDown(KeyCode.UpArrow))
            ObstacleDistance++;

        if (Input.GetKeyDown(KeyCode.DownArrow))
            ObstacleDistance--;

        // Only touches that begin in this frame count, so a held finger flaps once.
        for (int i = 0; i < Input.touchCount; i++) // tap support
        {
            Touch Tap = Input.GetTouch(i);
            if (Tap.phase == TouchPhase.Began)
                Flap();
        }

        scoreTimer++;

        //Check for collision with anything off screen
        {
            var screenpos = Camera.main.WorldToScreenPoint(PlayItem.transform.position);
            // Ends the run through the collision path when the player passes the right edge of the
            // screen.
            if (screenpos.x > Screen.width)
                PlayItem.GetComponent<CollisionDetect>().ForceCollide();
        }


        //Update Score
        if (scoreTimer >= 60)
        {
            // Every 60 frames the internal score rises by 20. The display shows a quarter of it:
            // after one step it reads "00005".
            score += ScoreIncreseRate;
            scoreTimer = 0;
            ScoreText.text = (score/4).ToString().PadLeft(5, '0');
            Ojooscript.Score = (int) Math.Floor((double) (score/4));
        }

        //Move Camera, and paralax simultaniously:) 
        MyCamera.transform.position += new Vector3(Movedistance, 0, 0);
        foreach (var background in BackgroundTiles)
        {
            // With a reducer of 2, a camera move of 0.1 moves each background tile 0.05 the same
            // way, so the backgrounds seem to scroll at half speed.
            float ParallaxDistance = Movedistance - Movedistance / paralaxSpeedReducer;
            background.transform.position += new Vector3(ParallaxDistance, 0, 0); 
        }

        // Because backgrounds drift at half speed, the camera has to gain backgroundwidth * 2
        // before the tiles fall one width behind. Then the leftmost tile moves to the right end.
        if (MyCamera.transform.position.x >= backgroundwidth * paralaxSpeedReducer + OriginalCameraXBackground)
        {
            SetPosition(BackgroundTiles, backgroundwidth);
            OriginalCameraXBackground = MyCamera.transform.position.x;
        }


        if (MyCamera.transform.position.x >= wallwidth + OriginalCameraXWall)
        {
            SetPosition(BottomfloorTiles, wallwidth,-1.0f,1.0f);
            // Snaps the reference point to a whole tile multiple so rounding error does not build
            // up: with width 1.2 and camera x 3.7, floor(3.08) * 1.2 = 3.6.
            OriginalCameraXWall = Mathf.Floor(MyCamera.transform.position.x / wallwidth) * wallwidth; 
        }

        //Remove off screen walls and top walls and add new ones
        if (MyCamera.transform.position.x + 10 >= NextGatePosition)
        {
            // The result sets the top obstacle scale. The bottom one gets holesize minus it, so
            // with 0.5 and holesize 1.5 the other scale is 1.0.
            var gatepos = UnityEngine.Random.Range(RandomGateSizeLower,  RandomGateSizeUpper);

            var Basemostobstacle = TopObstacles.OrderBy(it => it.transform.position.x).FirstOrDefault();

            var PosOfnextGate = LastGatePosition + ObstacleDistance;
            // Keeps a new gate at least 10 units ahead of the camera, even when ObstacleDistance
            // is small.
            if (PosOfnextGate < MyCamera.transform.position.x + 10)
                PosOfnextGate = MyCamera.transform.position.x + 10;
            // An existing pair is reused only when the leftmost top obstacle is more than 10 units
            // behind the camera. Otherwise a new pair is created, so the pool grows until old
            // gates fall behind.
            if (Basemostobstacle != null && Basemostobstacle.transform.position.x < MyCamera.transform.position.x - 10)
            {

                SetCustomPosition(TopObstacles, PosOfnextGate, -0.5f, gatepos);
                SetCustomPosition(BottomObstacles, PosOfnextGate, -0.5f, holesize - gatepos);
            }
            else
            {
                CreateDoorway(PosOfnextGate, gatepos);
            }

            LastGatePosition = NextGatePosition;
            NextGatePosition = LastGatePosition + ObstacleDistance;
        }

        // These limits use the internal score, not the displayed quarter. On Easy with score 0 the
        // spacing is 18; on Extreme past 850 it is 3. Any change made with the arrow keys is
        // overwritten here in the same frame.
        if (score <= 100)
            ObstacleDistance = 13 + DifficultyModifyer;
        else if (score < 300)
            ObstacleDistance = 12 + DifficultyModifyer;
        else if (score < 450)
            ObstacleDistance = 11 + DifficultyModifyer;
        else if (score < 600)
            ObstacleDistance = 10 + DifficultyModifyer;
        else if (score < 750)
            ObstacleDistance = 9 + DifficultyModifyer;
        else if (score < 850)
            ObstacleDistance = 8 + DifficultyModifyer;
        else
            ObstacleDistance = 6 + DifficultyModifyer; //increase secerity

    }

    /// <summary>
    /// Tapping during the countdown skips it and hops at once. Tapping while paused after the
    /// countdown has ended, for example after a crash, is ignored.
    /// </summary>
    void Flap()
    {
        if (paused)
        {
            if (countdown == 0)
                return;
            countdown = 0;
            Hop();
        }
        else
            Hop();
    }

    void Hop()
    {
        if (!PlayItem.GetComponent<AudioSource>().isPlaying) { PlayItem.GetComponent<AudioSource>().Play(); }

        // Vertical speed is cleared before the push, so each hop gives the same lift no matter how
        // fast the player is falling.
        PlayItem.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        PlayItem.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, jumpforce, 0));
    }

    IEnumerator LoadMusic()
    {
        if (!loadmusic)
        {
            yield return new WaitForSeconds(0.5f);
            // Waits for the shared sound slots to fill in order: music 0, flap 1, crash 2. Each
            // wait polls every half second.
            while (TaltanoScript.CustomSounds[0] == null)
            {
                UnityEngine.Debug.Log("waiting...");
                yield return new WaitForSeconds(0.5f);
            }
            MyCamera.GetComponent<AudioSource>().clip = TaltanoScript.CustomSounds[0]; ///select clip [0] for Music
            MyCamera.GetComponent<AudioSource>().Play();
            loadmusic = true;
        }

        if (!loadFlap)
        {
            while (TaltanoScript.CustomSounds[1] == null)
            {
                UnityEngine.Debug.Log("waiting...");
                yield return new WaitForSeconds(0.5f);
            }
            PlayItem.GetComponent<AudioSource>().clip = TaltanoScript.CustomSounds[1]; ///Flap Music
            loadFlap = true;
        }

        if (!loadCrash)
        {
            while (TaltanoScript.CustomSounds[2] == null)
            {
                UnityEngine.Debug.Log("waiting...");
                yield return new WaitForSeconds(0.5f);
            }
            PlayItem.transform.Find("BlastCircle").GetComponent<AudioSource>().clip = TaltanoScript.CustomSounds[2]; ///flap Crash
            loadCrash = true;
        }
    }

    /// <summary>
    /// Set once each clip has been assigned.
    /// </summary>
    private bool loadmusic, loadFlap, loadCrash;



    /// <summary>
    /// Moves the leftmost object one width past the rightmost, which keeps a strip of tiles
    /// repeating. A sizeY of 1 leaves the scale unchanged.
    /// </summary>
    void SetPosition(List<GameObject> list, float width, float ZPos = 0, float sizeY = 1)
    {
        var basemost = list.OrderBy(it => it.transform.position.x).FirstOrDefault();
        basemost.transform.position = new Vector3(list.OrderBy(it => it.transform.position.x).Last().transform.position.x + width, basemost.transform.position.y, ZPos);
        if (sizeY != 1)
        {
            basemost.transform.localScale = new Vector3(sizeY, sizeY, basemost.transform.localScale.z);
        }
    }

    /// <summary>
    /// Like SetPosition, but it puts the leftmost object at an absolute x, so gate spacing does not
    /// depend on where the last gate sits.
    /// </summary>
    void SetCustomPosition(List<GameObject> list, float position, float ZPos = 0, float sizeY = 1)
    {
        var basemost = list.OrderBy(it => it.transform.position.x).FirstOrDefault();
        basemost.transform.position = new Vector3(position, basemost.transform.position.y, ZPos);
        if (sizeY != 1)
        {
            basemost.transform.localScale = new Vector3(sizeY, sizeY, basemost.transform.localScale.z);
        }
    }

    /// <summary>
    /// The bottom piece takes height and the top piece takes holesize minus height, so the gap
    /// between them stays fixed whatever height is chosen.
    /// </summary>
    void CreateDoorway(float xpos, float height)
    {

        var bottomdoor = Instantiate(BottomObstacle);
        bottomdoor.transform.position = new Vector3(xpos, bottomdoor.transform.position.y, -0.5f);
        bottomdoor.transform.localScale = new Vector3(height, height, bottomdoor.transform.localScale.z);

        // A collider is added only to these copies. The named "Obstacle" objects enter the pools
        // that later gate placement recycles.
        bottomdoor.AddComponent<PolygonCollider2D>();
        bottomdoor.name = "Obstacle";
        BottomObstacles.Add(bottomdoor);

        var topdoor = Instantiate(TopObstacle);
        topdoor.transform.position = new Vector3(xpos, topdoor.transform.position.y, -0.5f);
        topdoor.transform.localScale = new Vector3(holesize - height, holesize - height, topdoor.transform.localScale.z);

        topdoor.AddComponent<PolygonCollider2D>();
        topdoor.name = "Obstacle";
        TopObstacles.Add(topdoor);
    }


    public void Collision()
    {
        Pause();
        // Raising this flag makes Update keep the game paused and set countdown to 0. The options
        // panel itself opens one second later.
        Ojooscript.IsOptionsPanelShown = true;
        StartCoroutine(ShowOptionsAfterDelay());
    }

    IEnumerator ShowOptionsAfterDelay()
    {
        yield return new WaitForSeconds(1);
        Ojooscript.ToggleOptions(true);
    }

    public void OnOptionsPressed()
    {
        Ojooscript.ToggleOptions(false);
    }

    ///for reseting screen
    public void Reset(){
        // Reloading the active scene rebuilds every object, which resets all state in this class.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


}
