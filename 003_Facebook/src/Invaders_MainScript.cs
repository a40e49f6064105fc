/*
 * Runs an invader shooter. Start waits for the textures to load, slices them into sprites, picks a
 * panorama or camera background and sets speed, spawn interval and points from the difficulty;
 * once the start screen is tapped and the game has started, PopRandom spawns invaders on a
 * repeating timer. Each frame, Update points an on-screen target marker or an off-screen arrow at
 * every active invader and fires on space or click. A shot raycasts from the screen centre and
 * launches a laser whose arrival calls DestroyName; DestroyInvader then scores or costs a life and
 * moves the invader's package into the pool that PopRandom reuses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class Invaders_MainScript : MonoBehaviour {

    public GameObject Invader;
    public GameObject AnimatedInvader;
    public GameObject arrowImage;
    public GameObject ArrowPivot;
    public GameObject TargetImage;
    public GameObject canvas;
    /// <summary>
    /// Counter appended to each spawned invader's name so names stay unique; DestroyInvader and the
    /// lasers find invaders only by that name.
    /// </summary>
    int invadern = 0;
	public GameObject LaserShot;
    TaltanoLinkScript link;
    public float LaserSpeed = 4;
    public GameObject Laser;
    public GameObject Cannon;
    public float poprate = 1;
    bool started;
    public Material spheremat;
    public GameObject Sphere;
    public GameObject CameraTexture;
    public Image Crosshair;
    public SpriteRenderer InvaderSprite;
    public GameObject Explosion;
    public AudioSource music;

    float ennemySpeed;
    float popSpeed;
    int scorePerKill;
    public GameObject redPanel;

    Sprite[] explosionsprites;
    public Sprite[] invadersprites;

    /// <summary>
    /// Packages whose invaders are live and tracked each frame; DestroyInvader moves them to
    /// UnusedInvaders, and PopRandom takes from the front of that pool before creating anything
    /// new.
    /// </summary>
    List<InvaderPackage> invaders = new List<InvaderPackage>();
    List<InvaderPackage> UnusedInvaders = new List<InvaderPackage>();
    int currentScoreModifier = 20;
    bool CanShoot = true;

    /// <summary>
    /// Names with a destruction coroutine in progress, so a second laser reaching the same invader
    /// during its one-second explosion neither starts another coroutine nor scores again.
    /// </summary>
    List<string> invadersbeingDestroyed = new List<string>();

    /// <summary>
    /// Lives left; RemoveLife ends the game when this reaches zero, so the fourth invader to reach
    /// the camera loses the game.
    /// </summary>
    int life = 4;
    bool invadershidden;
    bool is360;
    bool AnimatedEnnemies;

    public AnimationHelper originalSprite = new AnimationHelper()
    {
        Frames = 14,
        Name = "spritesheetExplosion"
    };

    public AnimationHelper originalSpriteInvader = new AnimationHelper()
    {
        Frames = 32,
        Name = "reddragon"
    };
    /// <summary>
    /// Extra objects toggled together with the invaders by HideInvaders and ShowInvaders; every
    /// slot must be assigned, since both loops call SetActive on each element.
    /// </summary>
    public GameObject[] ItemsToHide = new GameObject[3];
    bool tapToStartScreenPressed;
    float ExplosionSpeed;

    void Awake()
	{
		
	}

    // Use this for initialization
    IEnumerator Start () {
        link = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();


        //Wait for our sprites to load first
        while(TaltanoScript.LoadingImages)
        {
            // Polls once per frame until the image loader finishes, so CustomTextures are complete
            // before any of them is read.
            yield return null;
        }
        Debug.Log("Invaders start");
        // A texture 1 that is not 512 pixels wide is treated as a sprite sheet for animated
        // invaders rather than as a single image.
        if (link.CustomTextures[1].width != 512)
        {
            AnimatedEnnemies = true;
        }
        //Get the crosshair and scene objects sprites.
        Sprite invaderSprite = Sprite.Create(link.CustomTextures[1], new Rect(0, 0, link.CustomTextures[1].width, link.CustomTextures[1].height),
            new Vector2(0.5f, 0.5f));
        if (AnimatedEnnemies)
        {
            //Create our objects sprites
            invadersprites = TaltanoLinkScript.GetSprites(link.CustomTextures[1], 256, 256, 8, 4);
            Destroy(link.CustomTextures[1]);
            link.CustomTextures[1] = null;
        }
        //Create our sprite explosions list
        explosionsprites = TaltanoLinkScript.GetSprites(link.CustomTextures[2], 128, 128, 4, 4);
        Destroy(link.CustomTextures[2]);
        link.CustomTextures[2] = null;
        // PopRandom sets each explosion Animator's speed to the reciprocal of this duration, so a
        // duration of 2 plays the explosion at half speed.
        ExplosionSpeed = link.AnimationDurations[2];

        //Get crosshair, task 0
        Sprite crosshair = Sprite.Create(link.CustomTextures[0], new Rect(0, 0, link.CustomTextures[0].width, link.CustomTextures[0].height), Vector2.zero);
        Crosshair.sprite = crosshair;
        InvaderSprite.sprite = invaderSprite;

        //Task 3 is 360 picture
        if (link.CustomTextures.Count() > 3 && link.CustomTextures[3] != null)
        {
            spheremat.mainTexture = link.CustomTextures[3];
            Sphere.SetActive(true);
            CameraTexture.SetActive(false);
            is360 = true;
        }
        else
        {
            is360 = false;
            Sphere.SetActive(false);
            CameraTexture.SetActive(true);
        }

        // Sounds load in their own coroutine because they wait on TaltanoScript.Loading, not on
        // the image flag polled above.
        StartCoroutine(LoadSounds());
        // Harder levels make invaders approach faster, spawn more often and score less; with the
        // 1000-point end in DestroyInvader, Easy needs 21 kills (21 × 48 = 1008) and Extreme 42
        // (42 × 24 = 1008).
        switch (link.Difficulty)
        {
            case TaltanoScript.DifficultyLevel.Easy:
                ennemySpeed = 0.1f;
                popSpeed = 4;
                scorePerKill = 48;
                break;
            case TaltanoScript.DifficultyLevel.Medium:
                ennemySpeed = 0.13f;
                popSpeed = 2.7f;
                scorePerKill = 36;
                break;
            case TaltanoScript.DifficultyLevel.Hard:
                ennemySpeed = 0.14f;
                popSpeed = 2.5f;
                scorePerKill = 28;
                break;
            case TaltanoScript.DifficultyLevel.Extreme:
                ennemySpeed = 0.16f;
                popSpeed = 2;
                scorePerKill = 24;
                break;
        }
        yield break;
    }

    IEnumerator LoadSounds()
    {
        // Checks every 0.01 seconds until loading ends; sound 0 then becomes the music, 1 the
        // cannon shot and 2 the explosion.
        while (TaltanoScript.Loading)
        {
            yield return new WaitForSeconds(0.01f);
        }

        music.clip = TaltanoScript.CustomSounds[0];
        Cannon.GetComponent<AudioSource>().clip = TaltanoScript.CustomSounds[1];
        Explosion.GetComponent<AudioSource>().clip = TaltanoScript.CustomSounds[2];

        music.Play();
    }

	// Update is called once per frame
	void Update () {
        // Nothing runs until TapToStartScreenIsPressed has been called.
        if (tapToStartScreenPressed)
        {
            if (link.GameStarted && !started)
            {
                // Starts spawning at once and then every popSpeed seconds; the started flag keeps
                // this from being scheduled again on later frames.
                InvokeRepeating("PopRandom", 0, popSpeed);

                started = true;
            }

            // Runs every frame so each target marker or arrow follows its invader as both it and
            // the camera move.
            foreach (var invader in invaders)
            {
                PointAtTarget(invader);
            }

            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                // Clicks are ignored while the options panel is open, so pressing its buttons does
                // not also fire.
                if (!link.IsOptionsPanelShown)
                {
                    Fire();
                }
            }

            // ToggleOptions hides the invaders when the panel opens; this restores them on the
            // first frame after it closes.
            if (invadershidden && !link.IsOptionsPanelShown)
            {
                invadershidden = false;
                ShowInvaders();
            }
        }
    }

    public void TapToStartScreenIsPressed()
    {
        tapToStartScreenPressed = true;
    }

    /// <summary>
    /// Freezes invaders by setting their lookatCamera speed to zero and hides their sprites and
    /// target markers; they stay in the invaders list, and their arrows are left as they are.
    /// </summary>
    void HideInvaders()
    {
        Debug.Log("hiding invaders");
        invadershidden = true;
        foreach (var invader in invaders)
        {
            invader.TargetImage.SetActive(false);
            invader.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled = false;
            invader.invader.transform.Find("invaderimage").GetComponent<lookatCamera>().speed = 0;
        }

        foreach (var item in ItemsToHide)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Undoes HideInvaders, restoring each invader's speed from the difficulty setting.
    /// </summary>
    void ShowInvaders()
    {
        Debug.Log("Showing invaders");
        foreach (var invader in invaders)
        {
            if (!invader.TargetImage.activeInHierarchy)
            {
                invader.TargetImage.SetActive(true);
            }
            invader.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled = true;
            invader.invader.transform.Find("invaderimage").GetComponent<lookatCamera>().speed = ennemySpeed;
        }

        foreach (var item in ItemsToHide)
        {
            item.SetActive(true);
        }
    }

    /// <summary>
    /// Runs after every Update, so sprite frames are set after this frame's movement; invader
    /// sprites are animated only when a sprite sheet was loaded, and explosions only while their
    /// renderer is enabled.
    /// </summary>
    void LateUpdate()
    {
        if (AnimatedEnnemies)
        {
            foreach (var item in invaders)
            {
                TaltanoScript.LateUpdate(originalSpriteInvader, item.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>(), invadersprites);
            }
        }
        foreach (var item in invaders)
        {
            if (item.invader.transform.Find("invaderimage").Find("Explosion").GetComponent<SpriteRenderer>().enabled)
            {
                TaltanoScript.LateUpdate(originalSprite, item.invader.transform.Find("invaderimage").Find("Explosion").GetComponent<SpriteRenderer>(), explosionsprites);
            }
        }
    }

    IEnumerator WaitForShot(float duration)
    {
        if (!CanShoot)
            yield return null;
        CanShoot = false;
        yield return new WaitForSeconds(duration);
        CanShoot = true;
    }

    /// <summary>
    /// Invaders are hidden before the panel opens; Update shows them again once IsOptionsPanelShown
    /// turns false.
    /// </summary>
    public void ToggleOptions()
    {
        HideInvaders();
        link.ToggleOptions(false);
    }

    public void Fire()
    {
        if (!link.GameStarted)
            return;

        Vector2 vector = new Vector2(Screen.width/2, Screen.height/2);
        Ray r = Camera.main.ScreenPointToRay(vector);
        Cannon.GetComponent<AudioSource>().Play();

        RaycastHit hit;
        if (Physics.Raycast(r, out hit, Camera.main.farClipPlane))
        {
            // A hit object whose name contains "invader" in any case passes that name to the
            // laser; when the laser arrives, DestroyInvader removes the live invader with exactly
            // that name, if there is one.
            if (hit.collider.gameObject.name.ToLower().Contains("invader"))
            {
                ShootLaser(hit.point, hit.collider.gameObject.name);
            }
            else
            {
                // Other hits send a laser with an empty name, which matches no invader.
                ShootLaser(hit.point);
            }
        }
        else
        {
            var loc = Camera.main.transform.localPosition;
            // With nothing hit, the laser aims at a point 100 units in front of the camera along
            // the centre of view.
            ShootLaser(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 100)));
            LaserShot.SetActive(true);
        }
    }

    void ShootLaser(Vector3 coordinates, string name = "")
    {
        // The laser is parented to the cannon only to take its position (local zero), then
        // unparented so it flies in world space independently of the cannon.
        GameObject las = Instantiate(Laser);
        las.SetActive(true);
        las.transform.SetParent(Cannon.transform);
        las.transform.localPosition = Vector3.zero;
        las.transform.parent = null;
        las.transform.rotation = Cannon.transform.rotation;
        las.GetComponent<laserScript>().target = coordinates;
        las.GetComponent<laserScript>().speed = LaserSpeed;
        // Setting a component's name renames its GameObject; laserScript passes that name to
        // DestroyName when it arrives.
        las.GetComponent<laserScript>().name = name;
    }
   
    public void DestroyName(string name)
    {
        // The name is recorded after StartCoroutine returns, which happens when the coroutine
        // first yields; DestroyInvader removes it again once the invader is pooled.
        if (!invadersbeingDestroyed.Contains(name))
        {
            StartCoroutine(DestroyInvader(name, false));
            invadersbeingDestroyed.Add(name);
        }
    }

    public IEnumerator DestroyInvader(string name, bool playerlose)
    {
        // Invaders are matched by GameObject name; an unknown name does nothing.
        var target = invaders.FirstOrDefault(it => it.invader.gameObject.name == name);
        if (target != null)
        {
            if (!playerlose)
            {
                // Points are given only while the invader's sprite is visible; it is disabled when
                // invaders are hidden, when one is hit and when one reaches the camera.
                if (target.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled)
                {
                    link.Score += scorePerKill;
                    // Reaching 1000 points calls OnGameEnd(false, false) and hides all invaders,
                    // then waits one frame and still plays this invader's explosion.
                    if (link.Score >= 1000)
                    {
                        link.OnGameEnd(false, false);
                        HideInvaders();
                        yield return null;
                    }

                    target.TargetImage.SetActive(false);
                    target.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled = false;
                    target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<AudioSource>().Play();
                    target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<SpriteRenderer>().enabled = true;
                    target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<Animator>().Play("ExplosionAnimation");
                    target.Arrow.SetActive(false);
                }

                // The explosion plays for half a second, then everything is hidden, and after
                // another half second the package is pooled, about one second in all.
                yield return new WaitForSeconds(0.5f);

                target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<Animator>().StopPlayback();
                target.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled = false;
                target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<SpriteRenderer>().enabled = false;
                yield return new WaitForSeconds(0.5f);
                target.Arrow.SetActive(false);
                target.TargetImage.SetActive(false);
            }
            else
            {
                // Reached from lookatCamera once the invader drops near camera height; a life is
                // lost only if the sprite is still visible, so an invader already shot and still
                // moving while it explodes costs nothing.
                if (target.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled)
                {
                    RemoveLife();
                    StartCoroutine(FlashRed());
                }

                target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<Animator>().StopPlayback();
                target.invader.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled = false;
                target.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<SpriteRenderer>().enabled = false;
                target.Arrow.SetActive(false);
                target.TargetImage.SetActive(false);
            }


            // A package can be added twice when an invader that was shot reaches the camera while
            // it explodes: the losing call pools it first and the shot coroutine then adds it
            // again, so Distinct drops the duplicate.
            UnusedInvaders.Add(target);
            invaders.Remove(target);
            target.invader.SetActive(false);
            invadersbeingDestroyed.Remove(target.invader.gameObject.name);
            UnusedInvaders = UnusedInvaders.Distinct().ToList();
        }
    }

    /// <summary>
    /// Fades a red overlay from full alpha by 0.05 every 0.01 seconds, about 19 steps, then turns
    /// it off.
    /// </summary>
    IEnumerator FlashRed()
    {
        redPanel.SetActive(true);
        redPanel.GetComponent<Image>().color = Color.red;
        while (redPanel.GetComponent<Image>().color.a > 0.05f)
        {
            redPanel.GetComponent<Image>().color =
                new Color(1, 0, 0, redPanel.GetComponent<Image>().color.a - 0.05f);
            yield return new WaitForSeconds(0.01f);
        }
        redPanel.SetActive(false);
    }
    /// <summary>
    /// Takes an invader class containing the invader and its target image, points the image at its target and then sets where the closest or targeted invader should be.
    /// </summary>
    /// <param name="invader"></param>
    void PointAtTarget(InvaderPackage invader)
    {
        // WorldToScreenPoint gives pixels with z as depth; a positive z inside the screen
        // rectangle means the invader is visible.
        Vector3 wantedpos = Camera.main.WorldToScreenPoint(invader.invader.transform.position);
        if (wantedpos.z > 0 && wantedpos.x > 0 && wantedpos.x < Screen.width && wantedpos.y > 0 && wantedpos.y < Screen.height)
        {
            // These checks switch between the arrow and the target marker only when visibility
            // changes; a new package starts with IsOnScreen false, so its first frame picks the
            // right one.
            if (invader.IsOnScreen && invader.Arrow.transform.Find("Image").GetComponent<Image>().enabled)
            {
                invader.Arrow.transform.Find("Image").GetComponent<Image>().enabled = false;
                invader.TargetImage.GetComponent<Image>().enabled = true;
            }
            if(!invader.IsOnScreen)
            {
                invader.IsOnScreen = true;
                invader.Arrow.transform.Find("Image").GetComponent<Image>().enabled = false;
                invader.TargetImage.GetComponent<Image>().enabled = true;
            }

            RectTransform CanvasRect = canvas.GetComponent<RectTransform>();
            // Viewport coordinates run from 0 to 1; scaling by the canvas size and subtracting
            // half gives an offset from the canvas centre, e.g. viewport (0.75, 0.5) on an 800 by
            // 600 canvas gives (200, 0).
            Vector2 newcanvaspos = Camera.main.WorldToViewportPoint(invader.invader.transform.position);
            Vector2 WorldObject_ScreenPosition = new Vector2(
            ((newcanvaspos.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
            ((newcanvaspos.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

            invader.TargetImage.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;
            invader.TargetImage.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0,0,0);
            // Depth is zeroed so the marker sits flat in the canvas plane.
            invader.TargetImage.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
                invader.TargetImage.GetComponent<RectTransform>().anchoredPosition3D.x,
                invader.TargetImage.GetComponent<RectTransform>().anchoredPosition3D.y,
                0);

            SetTargetColor(invader);
        }
        else
        {
            if (!invader.IsOnScreen && !invader.Arrow.transform.Find("Image").GetComponent<Image>().enabled)
            {
                invader.Arrow.transform.Find("Image").GetComponent<Image>().enabled = true;
                invader.TargetImage.GetComponent<Image>().enabled = false;
            }
            if (invader.IsOnScreen)
            {
                invader.IsOnScreen = false;
                invader.Arrow.transform.Find("Image").GetComponent<Image>().enabled = true;
                invader.TargetImage.GetComponent<Image>().enabled = false;
            }

            if (wantedpos.z < 0)
            {
                // Points behind the camera are negated before their direction from the screen
                // centre is measured.
                wantedpos *= -1;
            }

            Vector3 center = new Vector3(Screen.width, Screen.height, 0) / 2;

            wantedpos -= center;

            // The −π/2 here and the +90° below cancel, so the arrow's z rotation is Atan2(−x, y)
            // in degrees: 0 for a point straight above the centre, −90 for one straight to the
            // right.
            float angle = Mathf.Atan2(-wantedpos.x, wantedpos.y);

            angle -= (Mathf.PI / 2);

            invader.Arrow.transform.localRotation = Quaternion.Euler(0,0, angle * Mathf.Rad2Deg + 90);

            SetArrowColor(invader);
        }
    }

    /// <summary>
    /// Changes the arrow's colour depending on how far the invader is
    /// </summary>
    /// <param name="invader"></param>
    void SetArrowColor(InvaderPackage invader)
    {
        //Get distance through Vector3.Distance
        int index = (int)(Vector3.Distance(invader.invader.transform.position, Camera.main.transform.position) * 3);
        //Ensure we don't go over 255.
        if (index > 255)
        {
            index = 255;
        }
        Color color;
        // Near invaders are red and far ones green: below 128 the green rises from 0, from 128 the
        // red falls from 254; e.g. distance 10 gives index 30 and colour (255, 60, 0), and
        // distance 85 or more gives pure green.
        if (index >= 128)
        {
            color = new Color32((byte)((255 - index) * 2), 255, 0, 255);
        }
        else
        {
            color = new Color32(255, (byte)(index*2), 0, 255);
        }
        invader.Arrow.transform.Find("Image").GetComponent<Image>().color =
            color;
    }

    /// <summary>
    /// Uses the same distance-to-colour mapping as SetArrowColor, applied to the on-screen target
    /// marker.
    /// </summary>
    void SetTargetColor(InvaderPackage invader)
    {
        //Get distance through Vector3.Distance
        int index = (int)(Vector3.Distance(invader.invader.transform.position, Camera.main.transform.position) * 3);
        //Ensure we don't go over 255.
        if (index > 255)
        {
            index = 255;
        }
        Color color;
        if (index >= 128)
        {
            color = new Color32((byte)((255 - index) * 2), 255, 0, 255);
        }
        else
        {
            color = new Color32(255, (byte)(index*2), 0, 255);
        }
        invader.TargetImage.GetComponent<Image>().color =
            color;
    }

    void PopRandom()
    {
        // Spawns are skipped, not delayed, while the options panel is open; the repeating timer
        // keeps running.
        if (link.IsOptionsPanelShown)
            return;

        //Contains our object and its arrow
        InvaderPackage ipackage;

        //Grab an existing invader if available
        if (UnusedInvaders.Count == 0)
        {
            ipackage = new InvaderPackage();
        }
        else
        {
            ipackage = UnusedInvaders.First();
            UnusedInvaders.RemoveAt(0);
        }

        GameObject invad;
        // A pooled package keeps its invader, so its prefab choice was fixed when it was first
        // created.
        if (ipackage.invader == null)
        {
            if (AnimatedEnnemies)
            {
                invad = Instantiate(AnimatedInvader);
            }
            else
            {
                invad = Instantiate(Invader);
            }
        }
        else
        {
            invad = ipackage.invader;
        }
        invad.SetActive(true);
        invad.transform.Find("invaderimage").GetComponent<SpriteRenderer>().enabled = true;
        invad.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<SpriteRenderer>().enabled = true;
        float multiplier = 1f / ExplosionSpeed;
        invad.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<Animator>().speed = multiplier;

        //random variable cant be off by too much.
        int variable = Random.Range(75, 100);

        // Random.Range(0, 2) gives 0 or 1; Easy always uses positive x and Easy and Medium
        // positive z, while Hard and Extreme pick each sign at random, so invaders can come from
        // any of the four quadrants around the camera.
        int part = 0;
        if (link.Difficulty == TaltanoScript.DifficultyLevel.Easy)
        {
            part = 1;
        }
        else
        {
            part = Random.Range(0, 2);
        }
        int part2 = 0;
        if(link.Difficulty == TaltanoScript.DifficultyLevel.Easy || link.Difficulty == TaltanoScript.DifficultyLevel.Medium)
        {
            part2 = 1;
        }
        else
        {
            part2 = Random.Range(0, 2);
        }

        int heattemp = Random.Range(5, 50);

        //flip variables to negative sometimes
        int partvalue = 1;
        if (part == 0)
        {
            partvalue = -1;
        }
        int part2value = 1;
        if (part2 == 0)
        {
            part2value = -1;
        }

        //if negatives the variable will change. Make sure distance to camera is concerned as well, use randomizer to decide.
        int variable2 = variable - heattemp;
        // The horizontal spread is split so |x| + |z| equals variable (75–99) minus the height
        // heattemp (5–49), with |x| at least 10; e.g. variable 80 and height 30 leave 50, and
        // distancetocamera 20 gives position (±20, 30, ±30).
        int distancetocamera = Random.Range(10, variable2);
        int remainder = variable2 - distancetocamera;
        invad.transform.position = new Vector3(distancetocamera * partvalue, heattemp, remainder * part2value);
        // Lasers and DestroyInvader find this invader by its name; the counter gives a reused
        // object a fresh, unique name.
        invad.name = "invader" + invadern;
        invad.transform.Find("invaderimage").GetComponent<lookatCamera>().speed = ennemySpeed;
        Debug.Log(invadern);

        GameObject Arrow;
        if (ipackage.Arrow == null)
        {
            //Create our arrow and pointer
            Arrow = Instantiate(arrowImage);
            Arrow.SetActive(true);
            // The arrow image starts hidden; PointAtTarget shows either the arrow or the target
            // marker on the first frame.
            Arrow.transform.Find("Image").GetComponent<Image>().enabled = false;
            Arrow.transform.SetParent(ArrowPivot.transform);
            Arrow.transform.localScale = Vector3.one;
            Arrow.transform.position = ArrowPivot.transform.position;
        }
        else
        {
            Arrow = ipackage.Arrow;
            Arrow.SetActive(true);
        }

        GameObject target;
        if (ipackage.TargetImage == null)
        {

            //Create our target
            target = Instantiate(TargetImage);
            target.transform.SetParent(canvas.transform);
            target.GetComponent<Image>().enabled = false;
            target.SetActive(true);
            target.transform.localScale = Vector3.one;
        }
        else
        {
            target = ipackage.TargetImage;
            target.SetActive(true);
        }

        ipackage.TargetImage = target;
        ipackage.Arrow = Arrow;
        ipackage.Arrow.transform.localScale = new Vector3(2,2,2);

        ipackage.invader = invad;
        // Reset so PointAtTarget treats a reused package as newly spawned.
        ipackage.IsOnScreen = false;

        // The explosion renderer is left disabled so LateUpdate does not animate it until
        // DestroyInvader enables it on a hit.
        ipackage.invader.transform.Find("invaderimage").transform.Find("Explosion").GetComponent<SpriteRenderer>().enabled = false;

        invaders.Add(ipackage);

        invadern += 1;
    }

    void RemoveLife()
    {
        life--;
        // At zero the game ends through OnGameEnd(true, false) instead of updating the life panel,
        // so the panel is not updated for the last life.
        if (life == 0)
        {
            link.OnGameEnd(true, false);
        }
        else
        {
            GameObject.Find("LifePanel").GetComponent<lifeManager>().RemoveLife();
        }
    }

    IEnumerator StopGameAfterDelay()
    {
        
        // CancelInvoke stops the PopRandom timer; the invaders are deactivated but stay in the
        // invaders list, and after half a second the options panel opens with them hidden.
        CancelInvoke();
        foreach (var invader in invaders)
        {
            invader.invader.SetActive(false);
            invader.TargetImage.SetActive(false);
            invader.Arrow.SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);
        link.ToggleOptions(true);
        HideInvaders();
    }
}

/// <summary>
/// Keeps an invader together with its off-screen arrow and on-screen target marker, so all three
/// are created once and reused from the pool; IsOnScreen records which of the two PointAtTarget
/// last showed.
/// </summary>
class InvaderPackage
{
    public GameObject invader { get; set; }
    public bool IsOnScreen { get; set; }
    public GameObject Arrow { get; set; }
    public GameObject TargetImage { get; set; }
}
