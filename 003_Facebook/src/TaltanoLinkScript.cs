/*
 * Per-scene half of a mini-game whose shared state lives in the static TaltanoScript. Awake resets
 * the shared loading flags, starts sound loading, loads the textures and speeds through
 * TaltanoScript.StartGame, and ends the game at once when no retry is allowed. Update then polls
 * TaltanoScript.Loading and swaps the loading screen for the start screen one time. Skip, back and
 * end-game options all go through OnGameEnd, whose coroutine saves and counts the score before
 * TaltanoScript.OnGameEnd takes over. OnDestroy frees the loaded clips and textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaltanoLinkScript : MonoBehaviour
{
    public GameObject OptionsChoicePanel;
    public GameObject StartScreen;
    public GameObject LoadingScreen;
    public GameObject PauseAndScore;
    public string type;

    public bool IsOptionsPanelShown = false;
    public bool Loading = false;
    public bool EndGameOptionsShown = false;
    private int _Score = 0;

    public bool GameStarted = false;

    public TaltanoScript.DifficultyLevel Difficulty
    {
        get
        {
            return TaltanoScript.Difficulty;
        }
        set
        {
        }
    }

    public int Score
    {
        get
        {
            return _Score;
        }
        set
        {
            // Negative scores are stored as 0: setting -5 gives 0 and 120 stays 120. This keeps
            // TaltanoScript.OnGameEnd from throwing on a negative score.
            int score = 0;
            if (value < 0)
            {
                score = 0;
            }
            else
            {
                score = value;
            }

            _Score = score;
        }
    }

    /// <summary>
    /// LoadThemeImage uses these when the persistent interface is absent: 0 retry, 1 storyboard, 2
    /// exit, 3 cancel.
    /// </summary>
    public Sprite[] ButtonSprites = new Sprite[4];
    public Texture2D[] CustomTextures = new Texture2D[10];
    public string[] CustomTexturesPath = new string[10];
    public float[] AnimationDurations = new float[10];

    public ScreenOrientation orientation;

    public string[] customVideoPaths;
    public string stringData;

    /// <summary>
    /// Guards the one-time swap from loading screen to start screen; Awake sets it early when the
    /// tutorial was already seen, so that swap never happens.
    /// </summary>
    private bool rotated;

    private void OnDestroy()
    {
        // Restores the shared flags to the loading state for the next scene, then frees the clips
        // and textures this scene loaded.
        TaltanoScript.isSoundLoaded = false;  //reset
        TaltanoScript.Loading = true;
        for (int i = 0; i < TaltanoScript.CustomSounds.Length; i++)
        {
            if (TaltanoScript.CustomSounds[i] != null)
            {
                Destroy(TaltanoScript.CustomSounds[i]);
            }
        }

        foreach (var tex in CustomTextures)
        {
            if (tex != null)
            {
                Destroy(tex);
            }
        }

        // Re-enables the persistent camera unless TaltanoScript.Reset is reloading this scene.
        TaltanoScript.OnDestroy(CustomTextures);
    }

    private void Awake()
    {
        TaltanoScript.isSoundLoaded = false;  //reset
        TaltanoScript.Loading = true;

        // LoadSound runs until its first yield inside this call. With no sound files it finishes
        // here and sets isSoundLoaded, so StartGame below clears Loading itself; otherwise
        // LoadSound clears it later.
        StartCoroutine(TaltanoScript.LoadSound());

        texturestack.ClearTextureStackAll();

        if (PauseAndScore != null)
        {
            PauseAndScore.SetActive(true);
        }

        if (LoadingScreen != null)
        {
            LoadingScreen.SetActive(true);
        }

        if (PlayerPrefs.HasKey("dontshowstart"))
        {
            GameStarted = true;
        }

        if (LoadingScreen != null)
        {
            // A stored tutorial key for this game type skips both the loading and start screens
            // and starts play at once.
            if (PlayerPrefs.HasKey("tutorial" + type))
            {
                LoadingScreen.GetComponentInChildren<Text>().enabled = false;
                LoadingScreen.SetActive(false);

                rotated = true;
                this.StartGame();
            }
        }

        TaltanoScript.StartGame(this.CustomTextures, this.CustomTexturesPath, out AnimationDurations);

        // When no retry is allowed the game ends immediately as skipped, with the score still 0.
        if (!trip_portal.RetryAllowed())
        {
            OnGameEnd(true, false);
        }
    }

    private IEnumerator Rotate()
    {
        if (LoadingScreen != null)
        {
            LoadingScreen.GetComponentInChildren<Text>().enabled = false;
            LoadingScreen.SetActive(false);

            StartScreen.SetActive(true);
        }

        yield return null;
    }

    private IEnumerator RotateBackAndExit(bool Skipped, bool IsBackButton)
    {
        GameObject whatweneed;
        // Instantiates the rootattach prefab and strips "(Clone)" so the instance carries the
        // prefab's name.
        whatweneed = Instantiate(Resources.Load("Scene_Parts/rootattach", typeof(GameObject))) as GameObject;
        whatweneed.name = whatweneed.name.Replace("(Clone)", string.Empty);

        yield return new WaitForSeconds(0.2f);

        StaticHelper.ChallengeEnd_Reward_TripSave_Score(!Skipped);

        ScoresHelper.AddScore(this.Score);
        rewardScriptData dataToDisplay;
        if (this.Score > 0)
        {
            dataToDisplay = new rewardScriptData(true, false);
        }
        else
        {
            dataToDisplay = new rewardScriptData(false);
        }

        rewardScript.dataToDisplay = dataToDisplay;

        GameObject loadedobj = countscore.CreateScoreCounter();
        // Waits frame by frame until the score counter finishes, before TaltanoScript.OnGameEnd
        // saves and dispatches.
        while (countscore.ScoreCounterRunning(loadedobj))
        {
            yield return null;
        }

        TaltanoScript.OnGameEnd(this.Score, Skipped, IsBackButton);
    }

    public void OnGameEnd(bool Skipped, bool IsBackButton)
    {
        if (checkinternet.ScreenShot != null)
        {
            Destroy(checkinternet.ScreenShot);
            checkinternet.ScreenShot = null;
        }

        StartCoroutine(RotateBackAndExit(Skipped, IsBackButton));
    }

    public bool IsLoading()
    {
        return TaltanoScript.Loading;
    }

    private void Update()
    {
        // Runs Rotate once, on the first frame after TaltanoScript.Loading turns false.
        if (!rotated)
        {
            if (!IsLoading())
            {
                rotated = true;

                StartCoroutine(Rotate());
            }
        }

        SetSleepMode();
    }

    public void Reset()
    {
        TaltanoScript.Reset();
    }

    private void SetSleepMode()
    {
        if (IsOptionsPanelShown)
        {
            // Writes the timeout only when it differs; the screen never sleeps during play and
            // follows the system setting while options are open.
            if (Screen.sleepTimeout != SleepTimeout.SystemSetting)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
        else
        {
            if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
    }

    /// <summary>
    /// Three cases: if end-game options were shown, this call clears them and reloads the scene;
    /// with IsEndGame while the panel is hidden, it ends the game as skipped; otherwise it toggles
    /// the panel and records its state.
    /// </summary>
    public void ToggleOptions(bool IsEndGame = false)
    {
        if (EndGameOptionsShown)
        {
            EndGameOptionsShown = false;
            this.Reset();
            return;
        }

        if (IsEndGame && !OptionsChoicePanel.activeInHierarchy)
        {
            EndGameOptionsShown = true;
            OnGameEnd(true, false);
            return;
        }

        OptionsChoicePanel.SetActive(!OptionsChoicePanel.activeInHierarchy);
        IsOptionsPanelShown = OptionsChoicePanel.activeInHierarchy;
    }

    /// <summary>
    /// Storing both keys makes the next Awake skip the start screen and mark the game as started.
    /// </summary>
    public void StartGame()
    {
        PlayerPrefs.SetString("tutorial" + type, "value");
        StartScreen.SetActive(false);
        GameStarted = true;

        PlayerPrefs.SetString("dontshowstart", "true");
    }

    public void SkipButtonPressed()
    {
        OnGameEnd(true, false);
    }

    public void BackButtonPressed()
    {
        OnGameEnd(false, true);
    }

    /// <summary>
    /// Editor check that truncates the texture, sound and path arrays to 10 slots, matching the 10
    /// challenge entries that StartGame and LoadSound read.
    /// </summary>
    private void OnValidate()
    {
        if (CustomTextures.Length > 10)
        {
            Debug.LogWarning("CustomTextures array cannot be bigger than 10 - TALTANO restriction");
            System.Array.Resize(ref CustomTextures, 10);
        }

        if (TaltanoScript.CustomSounds.Length > 10)
        {
            Debug.LogWarning("CustomSounds array cannot be bigger than 10 - TALTANO restriction");
            System.Array.Resize(ref TaltanoScript.CustomSounds, 10);
        }

        if (CustomTexturesPath.Length > 10)
        {
            Debug.LogWarning("CustomTexturesPath array cannot be bigger than 10 - TALTANO restriction");
            System.Array.Resize(ref CustomTexturesPath, 10);
        }
    }

    /// <summary>
    /// Cuts a sprite sheet into a rows × columns grid of width × height cells and returns sprites
    /// left to right, top row first, each backed by its own new texture.
    /// </summary>
    public static Sprite[] GetSprites(Texture2D myTexture, int width, int height, int columns, int rows)
    {
        List<Sprite> sprites = new List<Sprite>();

        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                // Texture y runs upward, so row y reads at height × (rows - 1 - y): with rows 2
                // and height 64, y 0 reads the top row at 64 and y 1 the bottom row at 0.
                Color[] pixelsToAdd = myTexture.GetPixels(x * width, (height * (rows - 1)) - (y * height), width, height);
                Texture2D tempTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);

                tempTexture.SetPixels(pixelsToAdd);
                tempTexture.Apply();
                pixelsToAdd = null;

                // Each cell texture is registered with texturestack under a name built from the
                // current second; Awake empties the whole stack with ClearTextureStackAll.
                texturestack.TextureStackAdd(tempTexture, "GetSprites_" + System.DateTime.Now.Second);

                Sprite bob = Sprite.Create(
                        tempTexture,
                        new Rect(0, 0, width, height),
                        new Vector2(0.5f, 0.5f));

                sprites.Add(bob);
            }
        }

        return sprites.ToArray();
    }

    public void LoadThemeImage(string name, Image image)
    {
        // With the persistent interface present, the theme image comes from it. Otherwise a known
        // button name picks a local sprite, and any other name leaves the image unchanged.
        if (GameObject.Find("permanent_overallinterface"))
        {
            TaltanoScript.LoadThemeImage(name, image);
        }
        else
        {
            switch (name)
            {
                case "RetryButton":
                    image.sprite = ButtonSprites[0];
                    break;

                case "StoryBoardButton":
                    image.sprite = ButtonSprites[1];
                    break;

                case "ExitGameButton":
                    image.sprite = ButtonSprites[2];
                    break;

                case "CancelButton":
                    image.sprite = ButtonSprites[3];
                    break;
            }
        }
    }
}
