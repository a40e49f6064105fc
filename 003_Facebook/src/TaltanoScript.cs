/*
 * Static state and steps shared by the mini-game scenes, driven from TaltanoLinkScript. StartGame
 * reads the current challenge XML held by overallinterface for difficulty, an optional integer,
 * and image, video and speed files, loading the textures synchronously. The LoadSound coroutine
 * loads up to ten audio clips, and with the call order in TaltanoLinkScript.Awake, Loading clears
 * only once both are done. OnGameEnd saves the score once per challenge and hands over to the
 * reward scene, and Reset reloads the scene. ActivateMainCamera switches the persistent
 * interface's camera, audio listener and checkinternet off during play and back on afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TaltanoScript
{
    /// <summary>
    /// Slot i holds the clip from the i-th SoundPaths node, or null when that path is empty or the
    /// file is missing.
    /// </summary>
    public static AudioClip[] CustomSounds = new AudioClip[10];
    public static float[] totalspeeds = new float[10];

    public static string[] videoPaths;

    public static VideoPosition[] videoPositions;

    public enum DifficultyLevel
    {
        Easy,
        Medium,
        Hard,
        Extreme
    }

    /// <summary>
    /// Cleared by whichever of StartGame and LoadSound finishes last; TaltanoLinkScript.Update
    /// polls it to leave the loading screen.
    /// </summary>
    public static bool Loading = true;
    public static DifficultyLevel Difficulty = DifficultyLevel.Easy;
    private static int latestsoundvalidindex = 0;
    public static bool isSoundLoaded = false;
    public static bool LoadingImages = false;
    /// <summary>
    /// Set by Reset and consumed by OnDestroy, which then skips turning the persistent camera back
    /// on.
    /// </summary>
    public static bool resetrequested = false;

    public static int? AdditionalInfo0;

    private static overallinterface overall;

    public static void StartGame(Texture2D[] textures, string[] CustomTexturePaths, out float[] allfloats)
    {
        LoadingImages = true;
        allfloats = new float[10];

        overall = GameObject.Find("permanent_overallinterface").GetComponent<overallinterface>();

        ActivateMainCamera(false);

        // The match is exact and case-sensitive: "Hard" gives Hard, while "hard", any unknown text
        // or a missing node gives Medium, not the field's initial Easy.
        string difficulty = overallinterface.GetMyInnerTextFromRootNode("Difficulty", overallinterface.challenge);
        if (difficulty != null)
        {
            switch (difficulty)
            {
                case "Easy":
                    Difficulty = DifficultyLevel.Easy;
                    break;

                case "Medium":
                    Difficulty = DifficultyLevel.Medium;
                    break;

                case "Hard":
                    Difficulty = DifficultyLevel.Hard;
                    break;

                case "Extreme":
                    Difficulty = DifficultyLevel.Extreme;
                    break;

                default:
                    Difficulty = DifficultyLevel.Medium;
                    break;
            }
        }
        else
        {
            Difficulty = DifficultyLevel.Medium;
        }

        //AdditionalInfo0
        string adinfo0 = overallinterface.GetMyInnerTextFromRootNode("AdditionalDataInt0", overallinterface.challenge);
        // "42" yields AdditionalInfo0 = 42; empty text, non-numeric text such as "abc", or the
        // value -1 all leave it null.
        int adinfo0value = -1;
        if (!string.IsNullOrEmpty(adinfo0))
        {
            if (!int.TryParse(adinfo0, out adinfo0value))
            {
                adinfo0value = -1;
            }
            if (adinfo0value != -1)
            {
                AdditionalInfo0 = adinfo0value;
            }
        }

        if (adinfo0value == -1)
        {
            AdditionalInfo0 = null;
        }

        XmlNodeList contents = overallinterface.challenge.SelectNodes("ImagePaths");
        Loading = true;

        string myfolderinsteadofzero = string.Empty;

        // Slot i reads the i-th ImagePaths node; a slot whose path is empty or whose file is
        // missing stays null.
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i] = null;
            string lontent = overallinterface.GetMyInnerTextFromRootNode("Path", contents[i]);
            if (lontent != string.Empty)
            {
                // Relative paths are rooted in the current game's Resources folder under
                // persistentDataPath, with backslashes turned into slashes, so img\a.png ends in
                // Resources/img/a.png.
                lontent = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + lontent.Replace("\\", "/");
                lontent = overallinterface.MakeSureExistingDirectoryMatchesPath(lontent);
                // The first non-empty image path is kept before its existence is checked; its
                // folder is where Speeds.txt is looked for.
                if (myfolderinsteadofzero == string.Empty)
                {
                    myfolderinsteadofzero = lontent;
                }

                // A missing file is retried with .png replaced by .jpg; if that is missing too,
                // the slot is skipped.
                if (!System.IO.File.Exists(lontent))
                {
                    lontent = lontent.Replace(".png", ".jpg");
                    if (!System.IO.File.Exists(lontent))
                    {
                        Debug.Log("Welberex-Unity File not found " + lontent);
                        continue;
                    }
                }

                Texture2D texture = null;

                // JPEG has no alpha, so such files get RGB24 and all others RGBA32; LoadImage
                // sizes the 0×0 texture from the file.
                if (lontent.Contains(".jpg"))
                {
                    texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
                }
                else
                {
                    texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                }

                texture.LoadImage(System.IO.File.ReadAllBytes(lontent));
                CustomTexturePaths[i] = lontent;

                textures[i] = texture;
            }
        }

        XmlNodeList vidcontents = overallinterface.challenge.SelectNodes("VideoPaths");
        videoPaths = new string[vidcontents.Count];
        for (int i = 0; i < videoPaths.Length; i++)
        {
            videoPaths[i] = overallinterface.GetMyInnerTextFromRootNode("Path", vidcontents[i]);
            videoPaths[i] = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + videoPaths[i].Replace("\\", "/");
            videoPaths[i] = overallinterface.MakeSureExistingDirectoryMatchesPath(videoPaths[i]);
        }

        // The link component is found on the object named TaltanoLink, which must exist in the
        // scene.
        GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().customVideoPaths = videoPaths;
        GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().stringData = overallinterface.GetMyInnerTextFromRootNode("StringData", overallinterface.challenge);

        if (myfolderinsteadofzero != string.Empty)
        {
            myfolderinsteadofzero = System.IO.Path.GetDirectoryName(myfolderinsteadofzero);
            myfolderinsteadofzero = System.IO.Path.Combine(myfolderinsteadofzero, "Speeds.txt");
        }

        totalspeeds = new float[10];
        if (System.IO.File.Exists(myfolderinsteadofzero))
        {
            string[] speeds = System.IO.File.ReadAllLines(myfolderinsteadofzero);
            for (int i = 0; i < speeds.Length && i < totalspeeds.Length; i++)
            {
                float nval = 1.0f;
                // Commas are read as decimal points under the invariant culture, and a failed
                // parse or 0 becomes 1: "0,5" gives 0.5, while "abc" or "0" give 1. Only the first
                // 10 lines are used, and slots with no line stay 0.
                float.TryParse(speeds[i].Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out nval);
                if (nval == 0)
                {
                    nval = 1.0f;
                }

                totalspeeds[i] = nval;
            }
        }

        // allfloats now refers to the same array as totalspeeds, so changes made through either
        // are seen by both.
        allfloats = totalspeeds;

        LoadingImages = false;
        if (isSoundLoaded)
        {
            Loading = false;
        }
    }

    /// <summary>
    /// Clears every slot, then for each of the 10 slots loads the i-th SoundPaths file through WWW,
    /// waiting a frame at a time. Once all slots are handled, it sets isSoundLoaded and clears
    /// Loading.
    /// </summary>
    public static IEnumerator LoadSound()
    {
        for (int i = 0; i < CustomSounds.Length; i++)
        {
            CustomSounds[i] = null;
        }

        XmlNodeList sounds = overallinterface.challenge.SelectNodes("SoundPaths");

        for (int i = 0; i < CustomSounds.Length; i++)
        {
            CustomSounds[i] = null;
            string soundpath = overallinterface.GetMyInnerTextFromRootNode("Path", sounds[i]);
            if (soundpath != string.Empty)
            {
                soundpath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + soundpath.Replace("\\", "/");
                soundpath = overallinterface.MakeSureExistingDirectoryMatchesPath(soundpath);
                if (System.IO.File.Exists(soundpath))
                {
                    WWW www = new WWW("file://" + soundpath);

                    while (!www.isDone)
                    {
                        yield return null;
                    }

                    AudioClip clip = www.GetAudioClip(false);
                    clip.name = System.IO.Path.GetFileName(soundpath);
                    CustomSounds[i] = clip;
                }
            }
        }

        isSoundLoaded = true;
        Loading = false;
    }

    public static void LoadThemeImage(string name, UnityEngine.UI.Image image)
    {
        //Will only be called whrn '_overall' exists

        StaticHelper.LoadThemeImageInObject(name, image);
    }

    /// <summary>
    /// Turns the persistent camera back on unless Reset requested a reload, then clears that
    /// request so the next destroy behaves normally.
    /// </summary>
    public static void OnDestroy(Texture2D[] textures)
    {
        if (!resetrequested)
        {
            ActivateMainCamera(true);
        }

        resetrequested = false;
    }

    /// <summary>
    /// The back button restores the camera and returns through the scene history without saving.
    /// Any other end clamps, validates and saves the score, then dispatches to the reward scene.
    /// </summary>
    public static void OnGameEnd(int Score, bool skipped, bool backbutton)
    {
        if (backbutton)
        {
            ActivateMainCamera(true);
            overall.OpenLastScenesUntil("game_gps_globalmap", "game_challengemap");
            return;
        }

        // Scores above the cap are clamped, so 1500 becomes 1000; only negatives can then fail the
        // check below and throw.
        if (Score > 1000)
        {
            Score = 1000;
        }

        if (!IsScoreValid(Score))
        {
            throw new System.Exception("Score shold be between 0 and 250");
        }

        ActivateMainCamera(true);

        int retrievedscore = -1;
        string ansdata = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0));
        if (!int.TryParse(ansdata, out retrievedscore))
        {
            Debug.Log("WARNING: ChallengeLoadAnswer = " + ansdata);
        }

        // Only a stored answer for the current challenge number that parses to exactly -1 counts
        // as unsaved. Any other stored number skips both the save and the stat, so the first
        // recorded score is kept.
        if (retrievedscore == -1)
        { //only save the score if not done previously
            trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), Score);
            playerstats.Game_EndOfChallengeStat(true, StatsHelper.statProperties.MiniGameType.ToString(), false, Score);
        }

        rewardScript.SceneDispatcher(true);
    }

    /// <summary>
    /// The flag tells OnDestroy not to restore the persistent camera, since the reloaded scene's
    /// StartGame switches it off again.
    /// </summary>
    public static void Reset()
    {
        TaltanoScript.resetrequested = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// false switches off the persistent interface's checkinternet, audio listener and Main Camera.
    /// true also locks the screen to portrait, allowing only the two portrait orientations, and
    /// re-enables each of those components that exists.
    /// </summary>
    public static void ActivateMainCamera(bool value)
    {
        if (!value)
        {
            GameObject.Find("permanent_overallinterface").GetComponent<checkinternet>().enabled = false;
            GameObject.Find("permanent_overallinterface").GetComponent<AudioListener>().enabled = false;
            Helper.FindInChildren(GameObject.Find("permanent_overallinterface"), "Main Camera").GetComponent<Camera>().enabled = false;
        }
        else
        {
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;

            GameObject over = overallinterface.GetOver();
            if (over != null)
            {
                checkinternet ch = over.GetComponent<checkinternet>();
                if (ch != null)
                {
                    ch.enabled = true;
                }

                AudioListener al = over.GetComponent<AudioListener>();
                if (al != null)
                {
                    al.enabled = true;
                }

                GameObject mycamera = Helper.FindInChildren(over, "Main Camera");
                if (mycamera != null)
                {
                    Camera c = mycamera.GetComponent<Camera>();
                    if (c != null)
                    {
                        c.enabled = true;
                    }
                }
            }
        }
    }

    private static bool IsScoreValid(int score)
    {
        if (score < 0 || score > 1000)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Swaps a sprite for the same frame of another set by matching its name to Name_i: with Name
    /// "walk", Frames 4 and sprite "walk_2", newsprites[2] is used; no match falls back to index 0.
    /// </summary>
    public static void LateUpdate(AnimationHelper helper, SpriteRenderer itemToUpdate, Sprite[] newsprites)
    {
        int useIndex = 0;
        SpriteRenderer childAnimator = itemToUpdate;
        for (int i = 0; i < helper.Frames; i++)
        {
            if (helper.Name + "_" + i == childAnimator.sprite.name)
            {
                useIndex = i;
            }
        }

        childAnimator.sprite = newsprites[useIndex];
    }

    /// <summary>
    /// The Android key, when non-empty, replaces m_key for the lookup; a lookup result of "ERROR"
    /// is logged and returned as null.
    /// </summary>
    public static string SetLocText(string m_key, bool usegamelanguage = false, string m_key_android = "")
    {
        if (string.IsNullOrEmpty(m_key) && string.IsNullOrEmpty(m_key_android))
        {
            Debug.Log("WARNING: no key filled ");
        }

        string retone;
        if (m_key_android == string.Empty)
        {
            retone = localization.GetTextWithKey(m_key, usegamelanguage);
        }
        else
        {
            retone = localization.GetTextWithKey(m_key_android, usegamelanguage);
        }

        // This placeholder text is blanked unless the brand name contains the checked word,
        // whatever the lookup returned.
        if (m_key == "SHARE_FACEBOOK_PLACEHOLDER")
        {
            if (!BrandData.BrandPreciseName.ToLower().Contains("taltano"))
            {
                retone = string.Empty;
            }
        }

        if (retone == "ERROR")
        {
            Debug.Log("WARNING: no translation found for: " + m_key);
            return null;
        }

        return retone;
    }

    /// <summary>
    /// Reads the attribute named colorTag from overallinterface.rootnode and converts it with
    /// DeductColor. Returns null when there is no root node or no such attribute; forcealpha
    /// overrides the alpha, so forcedAlpha 0.5 gives half transparency.
    /// </summary>
    public static Color? GetThemeColor(string colorTag, bool forcealpha = false, float forcedAlpha = 1.0f)
    {
        if (overallinterface.rootnode == null)
        {
            return null;
        }

        string returnstring = MyExtensions.GetNamedItem_Value(overallinterface.rootnode.Attributes, colorTag);
        if (returnstring != null)
        {
            Color retone = overallinterface.DeductColor(returnstring);
            if (forcealpha)
            {
                retone.a = forcedAlpha;
            }

            return retone;
        }

        return null;
    }
}
