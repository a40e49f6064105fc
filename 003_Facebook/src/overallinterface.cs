using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BestHTTP;
using CielaSpike;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Lives on one GameObject that is renamed to permanent_overallinterface and kept across scene
/// loads. Almost all state is static, so other scripts read it without a reference. The scene
/// stack, the camera and the coroutines need the instance, which other code finds through GetOver
/// or Get_overall.
/// </summary>
public class overallinterface : MonoBehaviour
{
    /// <summary>
    /// Layout choices for the challenge map; LoadRealGameDetails picks one of the first three from
    /// the ChallengeMapScrollMode attribute.
    /// </summary>
    public enum challengemaptype
    {
        fullwithborders,
        noborders,
        fullscreen,
        repeatinglight
    }

    public enum INTERNET { FILLED = 0, FAILED = 1, EMPTY = 2 }

    private static string brandstring = string.Empty;
    /// <summary>
    /// Folder name under Application.persistentDataPath that holds the downloaded game. Every game
    /// path here starts with persistentDataPath/_CURRENTGAME, and GetRightImageFile and
    /// GetRightSoundFile stop their upward search at that folder.
    /// </summary>
    public static string _CURRENTGAME = "c";
    public static string _RECOURCES = "Resources";
    public static bool STATDEBUG = false;

    public static GameObject myself = null;
    public static checkinternet internet = null;
    public static string gameslist = string.Empty;
    /// <summary>
    /// Parsed server game list (a JSON array), filled by OnRequestFinished either from the response
    /// or from the gameslist.txt cache.
    /// </summary>
    public static List<object> basicjson = null;
    public static string localgamelist = string.Empty;
    /// <summary>
    /// Parsed locallist.txt; LoadLocalGameList writes "[]" when the file is missing, so this holds
    /// at least an empty list after that call.
    /// </summary>
    public static List<object> localbasicjson = null;

    /// <summary>
    /// While true, the localized default texts replace the game XML texts even when the XML gives
    /// three or more characters; see the fallbacks in LoadRealGameDetails.
    /// </summary>
    public static bool ActivateForcedDefaultTexts = true;

    public static IDictionary userinformation;
    /// <summary>
    /// GameDefinition element of the loaded game XML; the attribute and text helpers fall back to
    /// it when they are given no node.
    /// </summary>
    public static XmlNode rootnode = null;
    /// <summary>
    /// ChallengeRoutes element; challenges are numbered as one flat sequence across all its routes
    /// in document order.
    /// </summary>
    public static XmlNode challengeroutes = null;
    /// <summary>
    /// Email challenge that InstallGameXml moved out of the routes; when it is not null,
    /// LoadRealGameDetails sets EmailRequestAtEnd.
    /// </summary>
    public static XmlNode EmailEntry = null;
    /// <summary>
    /// Path of the current challenge folder relative to persistentDataPath/_CURRENTGAME, built by
    /// CreateGeo_ChallengeMap, for example Resources/MyGame/GeoMap/Games/Ch1.
    /// </summary>
    public static string currentgamechallengedir = string.Empty;
    public static string ScoreSystem = string.Empty;
    public static int Score_OnLocation = 150;
    public static int Score_OnFail = 0;
    public static int Score_OnWin = 1000;
    public static int Score_Treasure = 1500;
    public static int GeoMap_DisplayMode = 0;

    public static bool ShowStartEndImages = true;
    public static bool OverlayDisabled = false;
    public static bool AutoAdvanceToNextRoute = false;
    public static bool AutoAdvanceToNextChallenge = false;
    public static bool FixedChallengeOrder = false;
    /// <summary>
    /// Set together with FixedChallengeOrder whenever the FixedChallengeOrder attribute is present.
    /// </summary>
    public static bool overFixedChallengeOrder = false;
    public static bool FixedRouteOrder = false;
    public static bool NoLocation = false;
    public static bool NoChallengeMap = false;

    public static string EmergencyPhoneNumber = string.Empty;
    public static bool FullScreenCompass = false;
    public static bool EmailRequestAtEnd = false;
    public static string AllChallengesFinishedText1 = string.Empty;
    public static string AllChallengesFinishedText2 = string.Empty;
    /// <summary>
    /// Number of history entries in scenenames. Indices below it are history, and the slot at this
    /// index holds the target scene that PileNextScene writes and FadeToTopScene reads.
    /// </summary>
    public int n_scenenames;
    /// <summary>
    /// Fixed capacity of 64. The push methods index the array directly, so the stack must stay
    /// below 64 entries.
    /// </summary>
    public string[] scenenames = new string[64];
    private float teststarttime = 4f;
    public static bool _TryLoading = false;


    public static locWGS84[] challengelocations = new locWGS84[200];


    public bool allowedtoverify;

    /// <summary>
    /// Set by other code to ask for removal of the _old copy of the game folder; Update clears it
    /// and starts DeleteGame.
    /// </summary>
    public static bool Deletefile = false;

    /// <summary>
    /// Time limits are kept as strings. "0" is the reset value, and LoadRealGameDetails passes the
    /// game's TimeLimit attribute to timer_timer.InitGlobalTimer.
    /// </summary>
    public static string gametimerlimit = "0";
    public static string challengetimerlimit = "0";
    /// <summary>
    /// Treasure child of GameDefinition, or null when it is absent; reset on every InstallGameXml
    /// that finds a file.
    /// </summary>
    public static XmlNode treasurenode { get; private set; }

    public static string ScoreLabelText = string.Empty;

    public static Color InfoPageTextColor = new Color(1f, 1f, 1f);

    public static Color InfoPageTitleColor = new Color(1f, 1f, 1f);

    public static Color ChallengeQuestionTextColor = new Color(1f, 1f, 1f);

    public static Color ScoreColor = new Color(1f, 1f, 1f);

    public static Color ScoreLabelColor = new Color(0f, 0f, 0f);

    public static Color DistanceToTargetTextColor = new Color(1f, 1f, 1f);

    public static Color MultipleChoiceAnswersTextColor = new Color(1f, 1f, 1f);

    public static Color BluetoothNavigationTextColor = new Color(1f, 1f, 1f);

    public static Color DefaultSBTitleColor = new Color(1f, 1f, 1f);

    public static Color DefaultSBTextColor = new Color(1f, 1f, 1f);

    public static Color PathColor = new Color(1f, 1f, 1f);

    public static Color CouponCircleColor = new Color(0f, 0f, 0f);

    public static Color CouponCircleTextColor = new Color(1f, 1f, 1f);

    public static bool ShowTitleOnStartPage = false;

    public static Color PrimaryColor = new Color(1f, 1f, 1f);

    /// <summary>
    /// Also used by LoadRealGameDetails as the default when the SecondaryColor attribute is
    /// missing.
    /// </summary>
    public static Color SecondaryColor = new Color(0.02745098f, 0.68235296f, 0.8980392f, 1f);

    /// <summary>
    /// Also used by LoadRealGameDetails as the default when the TertiaryColor attribute is missing.
    /// </summary>
    public static Color TertiaryColor = new Color(0.07058824f, 0.3372549f, 0.45882353f, 1f);

    public static string Difficulty = "Easy";

    public static Color PopupTextColor = new Color(1f, 1f, 1f);

    public static Color PopupExtraTextColor = new Color(1f, 1f, 1f);

    public static string AvatarOnHintFound;

    public static string PopupOnHintFound;

    /// <summary>
    /// Parts of the NrOfUnlockedHintsLocation attribute split on commas; an empty or missing
    /// attribute gives an array with one empty string.
    /// </summary>
    public static string[] NrOfUnlockedHintsLocation;

    public static Color NrOfUnlockedHintsTextColor;

    public static string Type = string.Empty;

    public static string LocationIdentifierType = string.Empty;

    public static string popuptext = string.Empty;

    public static string popupTitle = string.Empty;

    public static string popuptexttreasure = string.Empty;

    public static string popupTitletreasure = string.Empty;

    /// <summary>
    /// Coupon kind taken from the CouponType attribute, with 1000 removed when the scratch flag is
    /// encoded. It is -1 only until LoadRealGameDetails first runs and then resets to 0.
    /// </summary>
    public static int GameCouponType = -1;

    public static bool GameCouponTypeScratch = false;

    public static string GameCouponValue = string.Empty;

    public static Color titletextcolor = new Color(1f, 1f, 1f);

    public static string DefaultAvatarTextOnSuccess = string.Empty;

    public static string DefaultAvatarTextOnFail = string.Empty;

    /// <summary>
    /// 1 when the challenge folder has a Treasure subfolder, 0 otherwise; set at the end of
    /// LoadRealGameDetails.
    /// </summary>
    public static int GameType = 0;

    public static string GameName = string.Empty;

    /// <summary>
    /// Italic or Bold when the game font name contains those words; Bold wins when both appear.
    /// </summary>
    public static FontStyle currentgamefontstyle = FontStyle.Normal;

    public static AudioClip fadein = null;

    public static AudioClip fadeout = null;

    /// <summary>
    /// AudioSource on the persistent object, assigned in Awake and used by PlayGlobalAudioNullSafe.
    /// </summary>
    private static AudioSource globalaudiosource = null;

    public static AudioClip challengefoundsound = null;

    public static AudioClip challengefoundsound2 = null;

    public bool autodownload;

    public static bool continue_skip_intro = false;

    public static GameObject currentgamefontdata;

    /// <summary>
    /// True when the game's asset path goes through a GeoMap folder in any of four casings; set by
    /// CreateGeo_ChallengeMap.
    /// </summary>
    public static bool geomap = false;


    public static int MaxZoomLevel = 16;

    public static bool comefromgamelist = false;

    public static string existingemail = string.Empty;

    public static int TimerType = 0;


    private GameObject TimerCanvas;

    /// <summary>
    /// 24 * 1024 = 24576 bytes; reset to this value in HandleAllTheseOnce and on every pause and
    /// resume.
    /// </summary>
    public static int DownLoadBufferMax = 1024*24;


    public static overallinterface.challengemaptype CurrentChallengeMapType;


    public static bool IamInAGame = false;

    public static bool IamInaChallengeScene = false;

    public static bool WasInaChallengeScene = false;

    /// <summary>
    /// Set from the ShowStartEndImages attribute: false when it is missing, empty or "false", true
    /// for any other value.
    /// </summary>
    public static bool MapId = false;

    /// <summary>
    /// While true, Update saves bufferme on every frame.
    /// </summary>
    public static bool PlayerPrefsSave = false;

    /// <summary>
    /// Set by Start; OnApplicationPause skips its resume work until this is true.
    /// </summary>
    public static bool AppStarted = false;

    /// <summary>
    /// Map folder name with a leading slash, as spelled on disk, such as /GeoMap or /challengemap;
    /// MakeSureExistingDirectoryMatchesPath puts it into paths.
    /// </summary>
    public static string CHALLENGMAPFOLDERNAME = string.Empty;

    /// <summary>
    /// Guard for HandleAllTheseOnce; it is static, so it holds for the whole process.
    /// </summary>
    private static bool didHandleAllTheseOnce = false;


    /// <summary>
    /// True while the TryLoading coroutine runs.
    /// </summary>
    private bool _TryLoadinggoing;

    /// <summary>
    /// Stops a second profile picture download from starting while one is pending.
    /// </summary>
    public static bool profiletreatmentwaiting = false;

    /// <summary>
    /// Time.time after which ProfilePictureTreatment may start the upload check again; the upload
    /// coroutine moves it 60 seconds ahead.
    /// </summary>
    public static float profiletreatmenttimer = 0f;


    /// <summary>
    /// Countdown to the next BrandConfig request. It starts at 10, is set back to 10 on pause and
    /// resume and to 3600 after each request, and drops by Time.fixedDeltaTime on each Update call.
    /// </summary>
    public static float getExternalParameterTime = 10f;

    /// <summary>
    /// Configuration strings from the BrandConfig response or the myexternalparameters.txt cache;
    /// CheckExternalParameters searches this list.
    /// </summary>
    public static List<string> ExternalParameters = null;

    private static int tryitonce = 0;

    private float locationfindingtime;

    private bool launched_ip_check;

    private float waitfirstiptest;
    private bool wasStartGettingLocations;
    private bool useIpinfoIo;
    private bool fallbackFroDeurne;

    public Image ImageToSendToFacebookPost;

    /// <summary>
    /// Raw JSON of the last user details passed to SetMyUserData.
    /// </summary>
    public static string userpropertybag;

    public static string usertextpropertybag;

    private Camera cam;

    /// <summary>
    /// Document parsed by InstallGameXml; rootnode, challengeroutes, treasurenode and EmailEntry
    /// point into it.
    /// </summary>
    public static XmlDocument xmlDoc;

    /// <summary>
    /// Current challenge node, set by FillInChallengeNodeFromChallengeNr and read by the presence
    /// checks and TreatNextChallenge.
    /// </summary>
    public static XmlNode challenge;

    public static XmlNode challenge_item;

    /// <summary>
    /// First segment of the game's asset path, which CreateGeo_ChallengeMap then prefixes with
    /// Resources/.
    /// </summary>
    public static string currentgamerootdir;

    private bool downloading;

    private double onpausetime;

    /// <summary>
    /// Pending async load started by LoadLevelAsync1, with activation held back until
    /// LoadLevelAsync2 runs.
    /// </summary>
    private static AsyncOperation LoadLevelAsync1Operation;

    /// <summary>
    /// Known font names. LoadRealGameDetails takes the first one whose trimmed name occurs in the
    /// game's GameFont, so the order decides which font wins when several match.
    /// </summary>
    private static string[] my_fontnames = new string[18]
    {
        "Gabriola", "HelveticaWorld-Regular", "Comic Sans MS", "Montserrat-Regular", "Antwerpen Regular", "KaushanScript-Regular", "AlexBrush-Regular", "Lato-Medium", "manteka", "Cantarell-Regular",
        "Chunkfive", "Mochary", "Niconne-Regular", "Exo-Regular", "SlimJim", "Forelle", "Times New Roman", "Verdana"
    };

    /// <summary>
    /// Game code for which LoadRealGameDetails last ran; calling it again for the same code returns
    /// at once.
    /// </summary>
    public static string lastLoadRealGameDetailsScene = string.Empty;

    public static string FacebookPostText { get; private set; }

    public static overallinterface instance { get; private set; }

    public static bool locationDetected { get; private set; }

    /// <summary>
    /// Time.time until which ShowInternetError stays silent.
    /// </summary>
    private static float last_ShowInternetError = 0f;

    /// <summary>
    /// One-shot flag; Update calls ReRequestUserDetails_Call, which clears it.
    /// </summary>
    public static bool ReRequestUserDetails = false;

    /// <summary>
    /// Name of the scene last requested through LoadLevel or LoadLevelAsync1, after
    /// RectifyAppStartScreen; this is not always the active scene.
    /// </summary>
    public static string lastloadedlevelname = "splash";

    /// <summary>
    /// The value lastloadedlevelname held before the latest request.
    /// </summary>
    public static string lastshowedlevelname = "splash";

    /// <summary>
    /// Marks the app as started; OnApplicationPause also calls it at the end of every pause and
    /// resume.
    /// </summary>
    private void Start()
    {
        overallinterface.AppStarted = true;
    }

    /// <summary>
    /// Plays a clip as 2D sound on the shared AudioSource, replacing the clip that source held.
    /// Does nothing when the clip or the source assigned in Awake is missing.
    /// </summary>
    public static void PlayGlobalAudioNullSafe(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        if (overallinterface.globalaudiosource == null)
        {
            return;
        }
        overallinterface.globalaudiosource.clip = clip;
        overallinterface.globalaudiosource.spatialBlend = 0f;
        overallinterface.globalaudiosource.Play();
    }

    /// <summary>
    /// Sets challenge to the challenge whose flat index across all routes equals challengenr; -1
    /// means the stored current_challengenr, default 0. Example: with routes of 3 and 2 challenges,
    /// challengenr 4 selects the second challenge of the second route. A number past the last
    /// challenge leaves challenge unchanged, and the loops run to the end even after a match.
    /// </summary>
    public static void FillInChallengeNodeFromChallengeNr(int challengenr = -1)
    {
        if (challengenr == -1)
        {
            challengenr = bufferme.GetInt("current_challengenr", 0);
        }
        int index = 0;
        if (overallinterface.challengeroutes == null)
        {
            return;
        }
        foreach (XmlNode route in overallinterface.challengeroutes)
        {
            foreach (XmlNode challengeNode in route.SelectSingleNode("Challenges"))
            {
                if (index == challengenr)
                {
                    overallinterface.challenge = challengeNode;
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Uses the same flat numbering as FillInChallengeNodeFromChallengeNr but returns the node
    /// instead of storing it. Returns null when the routes are not loaded or the number is past the
    /// last challenge.
    /// </summary>
    public static XmlNode FillInNodeFromChallengeNr(int challengenr = -1)
    {
        if (challengenr == -1)
        {
            challengenr = bufferme.GetInt("current_challengenr", 0);
        }
        int index = 0;
        if (overallinterface.challengeroutes == null)
        {
            return null;
        }
        foreach (XmlNode route in overallinterface.challengeroutes)
        {
            foreach (XmlNode challengeNode in route.SelectSingleNode("Challenges"))
            {
                if (index == challengenr)
                {
                    return challengeNode;
                }
                index++;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds an audio file for the current challenge by searching from the challenge folder upward
    /// with GetRightSoundFile. On success the passed clip is destroyed so the caller can load the
    /// file in its place. When nothing is found it returns an empty string and the clip is kept.
    /// </summary>
    public static string GetAudioFileName(string fname, AudioClip origclip = null)
    {
        string result;
        result = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/" +
                 fname;
        result = overallinterface.GetRightSoundFile(result, fname);
        if (File.Exists(result))
        {
            if (origclip != null)
            {
                UnityEngine.Object.Destroy(origclip);
            }
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Frees per-game media. The button clip and fade clips are always released. The font data is
    /// destroyed, and unused assets unloaded, only when a currentgamefont object is in the scene.
    /// </summary>
    public static void KillFont()
    {
        GameObject gameObject = GameObject.Find("currentgamefont");
        if (game_intro.buttonaudioclip != null)
        {
            UnityEngine.Object.Destroy(game_intro.buttonaudioclip);
            game_intro.buttonaudioclip = null;
        }
        if (overallinterface.fadein != null)
        {
            UnityEngine.Object.Destroy(overallinterface.fadein);
            overallinterface.fadein = null;
        }
        if (overallinterface.fadeout != null)
        {
            UnityEngine.Object.Destroy(overallinterface.fadeout);
            overallinterface.fadeout = null;
        }
        if (gameObject != null)
        {
            if (overallinterface.currentgamefontdata != null)
            {
                UnityEngine.Object.Destroy(overallinterface.currentgamefontdata);
                overallinterface.currentgamefontdata = null;
            }
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Records only once that the GameList scene was reached; nothing else is started here.
    /// </summary>
    private void StartGettingLocations()
    {
        if (!this.wasStartGettingLocations && overallinterface.loadedLevelname() == "GameList")
        {
            this.wasStartGettingLocations = true;
        }
    }

    /// <summary>
    /// Runs the download speed ping and the inventory query once per process; later calls return at
    /// once.
    /// </summary>
    public static void HandleAllTheseOnce()
    {
        if (overallinterface.didHandleAllTheseOnce)
        {
            return;
        }
        overallinterface.didHandleAllTheseOnce = true;
        overallinterface.DownLoadBufferMax = 1024*24;
        checkinternet.PingDownloadSpeed();
        Unibill_Taltano.StartInventoryQuery();
    }

    /// <summary>
    /// Loads the cached external parameters before the singleton check, so even a duplicate
    /// instance updates StaticHelper.ConfigurationItems before it destroys itself.
    /// </summary>
    private void Awake()
    {
        if (File.Exists(Application.persistentDataPath + "/myexternalparameters.txt"))
        {
            var serializer = new XmlSerializer(typeof (List<string>));
            var memoryStream2 = new MemoryStream(Encoding.UTF8.GetBytes(File.ReadAllText(Application.persistentDataPath + "/myexternalparameters.txt")));
            overallinterface.ExternalParameters = (List<string>) serializer.Deserialize(memoryStream2);
            StaticHelper.ConfigurationItems = overallinterface.ExternalParameters;
            File.Delete(Application.persistentDataPath + "/externalparameters.txt");
        }
        // A second copy brought in by a scene load destroys itself, so only the first instance
        // lives on.
        if (overallinterface.instance != null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        overallinterface.instance = this;
        // Makes sure the persistent object has an AudioListener.
        AudioListener audioListener = overallinterface.instance.gameObject.GetComponent<AudioListener>();
        if (audioListener == null)
        {
            overallinterface.instance.gameObject.AddComponent<AudioListener>();
        }
        overallinterface.globalaudiosource = base.GetComponent<AudioSource>();
        // On first start GetOver finds nothing, because this object is renamed to
        // permanent_overallinterface only further down. A found object means another persistent
        // controller already exists, and this one is destroyed.
        GameObject over = overallinterface.GetOver();
        if (over == null)
        {
            overallinterface.myself = base.gameObject;
            overallinterface.LoadLocalGameList();
            overallinterface.HandleURLSCHEME();
            leaderboard_mainscript.postScores = new PostScoresLeaderBoard();
            // This key lets the first resume after start skip BackFromPause; OnApplicationPause
            // consumes it.
            bufferme.SetString("FaceBookLoginRequested", "yes");
            TimerCanvas = Helper.FindInChildren(gameObject, "TimerCanvas");
            logger.Initiate();
            logger.LogText(string.Concat("Start App [", bufferme.GetString("current_userid"), "]  ", BrandData.BrandPreciseName));
            bufferme.DeleteKey("infooverlay");
            bufferme.DeleteKey("comingfromgamedetails");
            overallinterface.continue_skip_intro = false;
            overallinterface.locationDetected = false;
            this.cam = Helper.FindInChildren(gameObject, "Main Camera").GetComponent<Camera>();
            PIHelper.DontDestroyOnLoad(base.gameObject);
            bufferme.DeleteKey("gameoverdisplay");
            this.gameObject.name = "permanent_overallinterface";
            overallinterface.comefromgamelist = false;
            overallinterface.currentgamefontdata = null;
            overallinterface.userpropertybag = string.Empty;
            overallinterface.usertextpropertybag = string.Empty;
            this.waitfirstiptest = Time.time + 10f;
            this.locationfindingtime = 15f;
            game_intro.buttonaudioclip = null;
            overallinterface.internet = base.gameObject.GetComponent<checkinternet>();
            StartCoroutine("TryLoading");
            return;
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Turns button-swap updates back on after every scene load.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        StaticHelper.DisableButtonswapUpdate = false;
    }

    /// <summary>
    /// Waits for a location fix and then for a connection. Both waits share one 2-second budget
    /// counted in 0.05-second steps, so the second wait gets only the time the first left. It then
    /// logs in with the stored credentials when there is no login token yet, and waits 2 more
    /// seconds before clearing _TryLoadinggoing.
    /// </summary>
    private IEnumerator TryLoading()
    {
        float timecount = 2f;
        this._TryLoadinggoing = true;
        while (!overallinterface.locationDetected)
        {
            yield return new WaitForSeconds(0.05f);
            timecount -= 0.05f;
            if (timecount < 0f)
            {
                break;
            }
        }
        while (!overallinterface.internet.connected)
        {
            yield return new WaitForSeconds(0.05f);
            timecount -= 0.05f;
            if (timecount < 0f)
            {
                break;
            }
        }
        if (!bufferme.HasKey("login_token") && bufferme.HasKey("newinterface_login") &&
            bufferme.HasKey("newinterface_password"))
        {
            login_sequence.logginginfromfirstscreen = false;
            login_sequence.TryLogin(true);
            yield return new WaitForSeconds(2f);
        }
        this._TryLoadinggoing = false;
        yield break;
    }

    /// <summary>
    /// Reads locallist.txt into localgamelist and localbasicjson, first creating it with an empty
    /// JSON array so parsing always has input.
    /// </summary>
    public static void LoadLocalGameList()
    {
        if (!File.Exists(Application.persistentDataPath + "/locallist.txt"))
        {
            string emptyList = "[]";
            File.WriteAllText(Application.persistentDataPath + "/locallist.txt", emptyList);
        }
        overallinterface.localgamelist = File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
        overallinterface.localbasicjson = (List<object>)Json.Deserialize(overallinterface.localgamelist);
    }

    /// <summary>
    /// Game list callback. A successful body that starts with '[' is taken as the JSON array,
    /// cached to gameslist.txt and parsed. Any other successful body falls back to the cached file
    /// if it exists. A failed request reads the cache.
    /// </summary>
    private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        int result = overallinterface.TestInternetFailed(response, request, "[OI_GL]");
        if (result < 1)
        {
            if (response.DataAsText.StartsWith("["))
            {
                File.WriteAllText(Application.persistentDataPath + "/gameslist.txt", response.DataAsText);
                overallinterface.gameslist = response.DataAsText;
                overallinterface.basicjson = (List<object>)Json.Deserialize(overallinterface.gameslist);
            }
            else if (File.Exists(Application.persistentDataPath + "/gameslist.txt"))
            {
                overallinterface.gameslist = File.ReadAllText(Application.persistentDataPath + "/gameslist.txt");
                overallinterface.basicjson = (List<object>)Json.Deserialize(overallinterface.gameslist);
            }
            return;
        }
        if (result == 1)
        {
            overallinterface.gameslist = File.ReadAllText(Application.persistentDataPath + "/gameslist.txt");
            overallinterface.basicjson = (List<object>)Json.Deserialize(overallinterface.gameslist);
            return;
        }
    }

    /// <summary>
    /// True when no brand login is configured, the user holds a login token and a user id, and the
    /// stored user is not one of two specific excluded accounts.
    /// </summary>
    private bool CheckPopupConditions()
    {
        return !(BrandData.login != string.Empty) && bufferme.HasKey("login_token") &&
               bufferme.HasKey("userId") &&
               !(bufferme.GetString("current_userid").ToUpper() == "5F59848F-05BD-42EB-BDF9-F8A4BB19354A") &&
               !(bufferme.GetString("newinterface_login") == "demo@sample.example");
    }

    private bool CheckSpecialDisplayFriendsPopup()
    {
        return false;
    }

    private void SpecialDisplayFriendsPopup()
    {
    }

    /// <summary>
    /// Resume coroutine: zeroes the saved-stats and player-stats poll times, asks for the
    /// leaderboard, and stops early when the last requested scene is profilepicture.
    /// </summary>
    private IEnumerator BackFromPause()
    {
        globalescenefader.lastsavedstats = 0f;
        ServerConnector.last_playerstats_poll = 0.0;
        ServerConnector.RequestLeaderboardFromServer();
        if (overallinterface.lastloadedlevelname == "profilepicture")
        {
            yield break;
        }
        yield return new WaitForSeconds(0.03f);
        if (this.CheckPopupConditions() && !TouchScreenKeyboard.visible)
        {
        }
        yield break;
    }

    /// <summary>
    /// Uploads the profile picture only when its fingerprint has changed. The fingerprint is the
    /// sum of all bytes, then "_3_", then the length, so the bytes {1,2,3} give "6_3_3". The timer
    /// is moved 60 seconds ahead first, which spaces out the checks. The fingerprint is stored only
    /// after an upload without error, so a failed upload is tried again.
    /// </summary>
    private IEnumerator ProfilePictureTreatmentCoRoutine(string pathy)
    {
        var binary = File.ReadAllBytes(pathy);
        int addall = 0;
        overallinterface.profiletreatmenttimer = Time.time + 60f;
        for (int i = 0; i < binary.Length; i++)
        {
            addall += (int)binary[i];
        }
        if (bufferme.GetString("lastprofilepic") != addall.ToString() + "_3_" + binary.Length.ToString())
        {
            var postHeader = checkinternet.WWWHeader();
            // Builds the same URL as the download in ProfilePictureTreatment: "http" becomes
            // "https" and the localhost port 2573 becomes 44300.
            string myurl = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountImage?userId=" + StaticHelper.CurrentUserDetails.Id;
            postHeader.Add("Content-Type", "image/jpeg");
            postHeader.Add("Content-Length", binary.Length.ToString());
            WWW request = new WWW(myurl, binary, postHeader);
            yield return request;
            if (request.error == null)
            {
                bufferme.SetString (
                    "lastprofilepic", 
                    addall.ToString() + "_3_" + 
                    binary.Length.ToString());
            }
            overallinterface.profiletreatmentwaiting = false;
        }
    }

    /// <summary>
    /// Called on every frame from Update and skipped on the register and profilepicture scenes. It
    /// downloads the picture once when there is no file, no myprofilepic flag and no pending
    /// request. It starts the upload check whenever the timer has passed and the file exists.
    /// </summary>
    private void ProfilePictureTreatment()
    {
        if (overallinterface.lastloadedlevelname == "register")
        {
            return;
        }
        if (overallinterface.lastloadedlevelname == "profilepicture")
        {
            return;
        }
        string picturePath = Application.persistentDataPath + "/myprofilepic.jpg";
        if (!bufferme.HasKey("myprofilepic") && !overallinterface.profiletreatmentwaiting && !File.Exists(picturePath) &&
            StaticHelper.CurrentUserDetails != null)
        {
            string url = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountImage?userId=" + StaticHelper.CurrentUserDetails.Id;
            HTTPRequest httpRequest = checkinternet.get(Helper.HTTP_Logger(url), new OnRequestFinishedDelegate(this.ProfilePicImageDownloaded));
            overallinterface.profiletreatmentwaiting = true;
            httpRequest.Send();
        }
        if (overallinterface.profiletreatmenttimer < Time.time && File.Exists(picturePath) && StaticHelper.CurrentUserDetails != null)
        {
            overallinterface.profiletreatmentwaiting = true;
            StartCoroutine(ProfilePictureTreatmentCoRoutine(picturePath));
        }
    }

    /// <summary>
    /// Saves the downloaded picture and sets myprofilepic. On failure the flag is set too, so later
    /// frames do not try the download again.
    /// </summary>
    private void ProfilePicImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        int result = overallinterface.TestInternetFailed(resp, req, "[DL_PROPIC]");
        if (result < 1)
        {
            File.WriteAllBytes(Application.persistentDataPath + "/myprofilepic.jpg", resp.Data);
            bufferme.SetInt("myprofilepic", 1);
            overallinterface.profiletreatmentwaiting = false;
            return;
        }
        if (result == 1)
        {
            overallinterface.profiletreatmentwaiting = false;
            bufferme.SetInt("myprofilepic", 1);
            return;
        }
        return;
    }

    /// <summary>
    /// Handles both outcomes the same way as the download callback: it sets the flag and clears the
    /// pending state.
    /// </summary>
    private void ProfilePicImageUploading(HTTPRequest req, HTTPResponse resp)
    {
        int result = overallinterface.TestInternetFailed(resp, req, "[DL_PROPIC]");
        if (result < 1)
        {
            bufferme.SetInt("myprofilepic", 1);
            overallinterface.profiletreatmentwaiting = false;
            return;
        }
        if (result == 1)
        {
            bufferme.SetInt("myprofilepic", 1);
            overallinterface.profiletreatmentwaiting = false;
            return;
        }
        return;
    }

    /// <summary>
    /// Pause and resume handler. On pause it sets onpausetime 600 seconds ahead, runs an inventory
    /// query when allowed, and moves crashpickupposition to savedcrashpickupposition before saving,
    /// so the key is absent while the app is in the background. On resume, once Start has run, it
    /// restarts the speed ping, URL scheme handling and GPS backup, clears the daily caches, and
    /// restores the crash key.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        overallinterface.DownLoadBufferMax = 1024*24;
        overallinterface.getExternalParameterTime = 10f;
        if (pauseStatus)
        {
            this.onpausetime = checkinternet.GetSeconds(System.DateTime.Now) + 600.0;
            logger.LogText("OnPause true");
            if (bufferme.HasKey("allow_pricefetches"))
            {
                Unibill_Taltano.StartInventoryQuery();
            }
            bufferme.SetString("savedcrashpickupposition", bufferme.GetString("crashpickupposition"));
            bufferme.DeleteKey("crashpickupposition");
            bufferme.Save();
            logger.LogText("crashpickupposition deleted");
        }
        if (!pauseStatus && overallinterface.AppStarted)
        {
            gamelistwebview.allowpositionchanging = true;
            logger.Initiate();
            logger.LogText(string.Concat(new object[]
            {
                "OnPause false [", 
                bufferme.HasKey("current_userid"), 
                "]  ", 
                BrandData.BrandPreciseName
            }));

            overallinterface.DownLoadBufferMax = 1024*24;
            checkinternet.PingDownloadSpeed();
            overallinterface.HandleURLSCHEME();
            NotificationsManager.ComeBack();
            // DayOfYear (1 to 366) is stored so that the near-me and global list caches and the
            // nearby and popular toggles are cleared on the first resume of each new day.
            int dayOfYear = System.DateTime.Now.DayOfYear;
            if (bufferme.GetInt("GLResReq_day", 0) != dayOfYear)
            {
                bufferme.SetInt("GLResReq_day", dayOfYear);
                if (File.Exists(Application.persistentDataPath + "/gamelist_nearme.txt"))
                {
                    File.Delete(Application.persistentDataPath + "/gamelist_nearme.txt");
                }
                if (File.Exists(Application.persistentDataPath + "/gameslistglobal.txt"))
                {
                    File.Delete(Application.persistentDataPath + "/gameslistglobal.txt");
                }
                bufferme.DeleteKey("ToggleNearby");
                bufferme.DeleteKey("TogglePopular");
            }
            ServerConnector.forceRefresh = true;
            locate_buffer.firstinit = true;
            locate_buffer.LaunchGPSBackup(0f, 0f);
            gpstest.firsttime = true;
            // The first resume consumes the key set in Awake, so BackFromPause runs only from the
            // second resume onward. It is stopped before being restarted so two copies never run
            // at once.
            if (bufferme.HasKey("FaceBookLoginRequested"))
            {
                bufferme.DeleteKey("FaceBookLoginRequested");
            }
            else
            {
                StopCoroutine("BackFromPause");
                StartCoroutine("BackFromPause");
            }
            if (bufferme.HasKey("savedcrashpickupposition"))
            {
                bufferme.SetString("crashpickupposition", bufferme.GetString("savedcrashpickupposition"));
                logger.LogText("crashpickupposition set:" + bufferme.GetString("savedcrashpickupposition"));
            }
            NotificationsManager.Clear();
        }
        // Runs after pauses too, which also sets AppStarted.
        this.Start();
    }

    /// <summary>
    /// Hides the game list web view only when GameList is the last requested scene and the view
    /// exists.
    /// </summary>
    private static void RemoveWebview()
    {
        if (overallinterface.lastloadedlevelname == "GameList" && gamelistwebview.webView != null)
        {
            gamelistwebview.webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        }
    }

    /// <summary>
    /// BrandConfig callback. On success it parses the XML-serialized string list, publishes it to
    /// StaticHelper and caches the raw text in myexternalparameters.txt. On failure it reloads that
    /// cache if the file is present.
    /// </summary>
    private void OnRequestFinishedExternal(HTTPRequest request, HTTPResponse response)
    {
        int result = overallinterface.TestInternetFailed(response, request, "[OI_BRND]");
        if (result < 1)
        {
            var serializer = new XmlSerializer(typeof (List<string>));
            var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(response.DataAsText));
            overallinterface.ExternalParameters = (List<string>) serializer.Deserialize(memoryStream);
            StaticHelper.ConfigurationItems = overallinterface.ExternalParameters;
            File.WriteAllText(Application.persistentDataPath + "/myexternalparameters.txt", response.DataAsText);
            return;
        }
        if (result == 1 && File.Exists(Application.persistentDataPath + "/myexternalparameters.txt"))
        {
            var serializer2 = new XmlSerializer(typeof (List<string>));
            var memoryStream2 = new MemoryStream(Encoding.UTF8.GetBytes(File.ReadAllText(Application.persistentDataPath + "/myexternalparameters.txt")));
            overallinterface.ExternalParameters = (List<string>) serializer2.Deserialize(memoryStream2);
            StaticHelper.ConfigurationItems = overallinterface.ExternalParameters;
        }
    }

    /// <summary>
    /// Looks for an exact entry made of the brand name followed by what; with brand "Demo" and what
    /// "Chat" it searches for "DemoChat". Returns false while no parameters are loaded.
    /// </summary>
    public static bool CheckExternalParameters(string what)
    {
        what = BrandData.BrandPreciseName + what;
        if (overallinterface.ExternalParameters != null)
        {
            foreach (string parameter in overallinterface.ExternalParameters)
            {
                if (parameter == what)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Per-frame work: polls flags set elsewhere, sets the timer canvas state, chooses how the
    /// camera clears, runs the BrandConfig refresh and starts deferred game deletion.
    /// </summary>
    private void Update()
    {
        if (overallinterface.PlayerPrefsSave)
        {
            bufferme.Save();
        }


        //we ask the server about userinformations if changed
        if (overallinterface.ReRequestUserDetails)
        {
            ReRequestUserDetails_Call();
        }




        locate_buffer.thisframegotone = false;
        this.ProfilePictureTreatment();


        // ValidType 0 hides the timer canvas, 1 shows its othertimer child and 2 shows its TimerBG
        // child; any other value leaves the canvas as it was.
        switch (timer_timer.ValidType())
        {
            case 0:
                Helper.SetState(TimerCanvas, false);
                break;

            case 1:
                Helper.SetState(TimerCanvas, true);
                Helper.SetState(Helper.FindInChildren(TimerCanvas, "othertimer"), true);
                Helper.SetState(Helper.FindInChildren(TimerCanvas, "TimerBG"), false);
                break;

            case 2:
                Helper.SetState(TimerCanvas, true);
                Helper.SetState(Helper.FindInChildren(TimerCanvas, "othertimer"), false);
                Helper.SetState(Helper.FindInChildren(TimerCanvas, "TimerBG"), true);
                break;
        }


        // Clearing only depth lets whatever lies behind this camera show through on the splash and
        // gps scenes. On game_storyboard this happens only while no internet message is shown and
        // the 360 image, if there is one, is active.
        if (SceneManager.GetActiveScene().name == "splash" || overallinterface.loadedLevelname().Contains("gps"))
        {
            this.cam.clearFlags = CameraClearFlags.Depth;
        }
        else if (overallinterface.loadedLevelname() == "game_storyboard")
        {
            if (game_storyboard.my360image != null)
            {

                if (game_storyboard.my360image.activeInHierarchy)
                {
                    if (testinternetmessage.messagedisplayed)
                    {
                        this.cam.clearFlags = CameraClearFlags.SolidColor;
                    }
                    else
                    {
                        this.cam.clearFlags = CameraClearFlags.Depth;
                    }
                }
                else
                {
                    this.cam.clearFlags = CameraClearFlags.SolidColor;
                }
            }
            else
            {
                if (testinternetmessage.messagedisplayed)
                {
                    this.cam.clearFlags = CameraClearFlags.SolidColor;
                }
                else
                {
                    this.cam.clearFlags = CameraClearFlags.Depth;
                }
            }
        }
        else
        {
            this.cam.clearFlags = CameraClearFlags.SolidColor;
        }
        this.StartGettingLocations();
        // A sleep timeout of -1 is Unity's SleepTimeout.NeverSleep, so no BrandConfig request is
        // made while the screen is kept awake. The countdown is reset before sending, so only one
        // request goes out per period.
        if (overallinterface.getExternalParameterTime < 0f && Screen.sleepTimeout != -1)
        {
            overallinterface.getExternalParameterTime = 3600f;
            string uriString = trip_portal.BASEURL + "BrandConfig";
            HTTPRequest httpRequest = checkinternet.get(Helper.HTTP_Logger(uriString), new OnRequestFinishedDelegate(this.OnRequestFinishedExternal));
            httpRequest.SetHeader("Content-Type", "application/xml; charset=UTF-8");
            httpRequest.Send();
        }
        // Subtracts the fixed timestep once per rendered frame, so the real time between fetches
        // depends on the frame rate.
        overallinterface.getExternalParameterTime -= Time.fixedDeltaTime;
        if (overallinterface._TryLoading)
        {
            overallinterface._TryLoading = false;
            if (!this._TryLoadinggoing)
            {
            }
        }
        // DeleteGame waits 10 seconds before deleting; each new setting of the flag starts another
        // coroutine.
        if (overallinterface.Deletefile)
        {
            overallinterface.Deletefile = false;
            StartCoroutine("DeleteGame");
        }
        Ray ray = this.cam.ScreenPointToRay(Input.mousePosition);
    }

    /// <summary>
    /// Loads a scene directly without touching the back stack.
    /// </summary>
    public void OpenSceneQuick(string scene)
    {
        logger.LogText("OpenSceneQuick " + scene);
        overallinterface.LoadLevel(scene);
    }

    /// <summary>
    /// Does not push to the stack. When a globalscenefader object exists it only stores the scene
    /// under the globalscenefader key and saves, leaving the switch to that fader; otherwise it
    /// loads at once.
    /// </summary>
    public void OpenScene(string scene)
    {
        logger.LogText("OpenScene " + scene);
        if (GameObject.Find("globalscenefader") != null)
        {
            bufferme.SetString("globalscenefader", scene);
            bufferme.Save();
            return;
        }
        overallinterface.LoadLevel(scene);
    }

    /// <summary>
    /// Pushes the current scene name, or specialname when one is given, and loads scene directly;
    /// the new scene itself is not written into the stack.
    /// </summary>
    public void OpenNextSceneQuick(string scene, string specialname = "")
    {
        logger.LogText("OpenNextSceneQuick " + scene);
        if (specialname == string.Empty)
        {
            this.scenenames[this.n_scenenames] = overallinterface.loadedLevelname();
        }
        else
        {
            this.scenenames[this.n_scenenames] = specialname;
        }
        this.n_scenenames++;
        overallinterface.LoadLevel(scene);
    }

    /// <summary>
    /// Pops to the previous scene. If the popped entry equals the current scene it pops once more,
    /// so going back never reloads the same scene. Example: stack [A, B, C] with C current: the
    /// count goes from 3 to 2, entry C matches, the count goes to 1 and B loads. Returns without
    /// loading when the stack is empty or holds only the current scene.
    /// </summary>
    public void OpenLastSceneQuick()
    {
        Debug.Log("OpenLastSceneQuick");
        this.LogSceneStack(string.Empty);
        if (this.n_scenenames == 0)
        {
            return;
        }
        this.n_scenenames--;
        gamelistwebview.Goto_gameloader_patchstack();
        if (overallinterface.loadedLevelname() == this.scenenames[this.n_scenenames])
        {
            if (this.n_scenenames == 0)
            {
                return;
            }
            this.n_scenenames--;
        }
        logger.LogText("OpenLastSceneQuick " + this.scenenames[this.n_scenenames]);
        overallinterface.LoadLevel(this.scenenames[this.n_scenenames]);
    }

    /// <summary>
    /// Renames every history entry equal to scenetoreplace; the slot at n_scenenames and those
    /// above it are not touched.
    /// </summary>
    public void ReplaceSceneInStack(string scenetoreplace, string newscene)
    {
        for (var i = 0; i < this.n_scenenames; i++)
        {
            if (this.scenenames[i] == scenetoreplace)
            {
                this.scenenames[i] = newscene;
            }
        }
    }

    /// <summary>
    /// Pushes a name without loading anything.
    /// </summary>
    public void AddSceneToStack(string scene)
    {
        this.scenenames[this.n_scenenames] = scene;
        this.n_scenenames++;
    }

    /// <summary>
    /// Pushes the current scene (or specialname), then writes scene into the slot at the new count
    /// without counting it, ready for FadeToTopScene. Example: [A] with count 1, current B and
    /// scene C becomes [A, B] with count 2 and C in slot 2.
    /// </summary>
    public void PileNextScene(string scene, string specialname = "")
    {
        if (specialname == string.Empty)
        {
            this.scenenames[this.n_scenenames] = overallinterface.loadedLevelname();
        }
        else
        {
            this.scenenames[this.n_scenenames] = specialname;
        }
        this.n_scenenames++;
        this.scenenames[this.n_scenenames] = scene;
    }

    /// <summary>
    /// Pushes as PileNextScene does, then switches to the new top slot by fader or by direct load.
    /// </summary>
    public void OpenNextScene(string scene, string specialname = "")
    {
        logger.LogText("OpenNextScene " + scene + " called from:" + base.GetType().ToString());
        this.PileNextScene(scene, specialname);
        this.FadeToTopScene();
    }

    /// <summary>
    /// Fading counterpart of OpenLastSceneQuick. SceneManagementProtection repairs the stack first,
    /// and the scene switch goes through FadeToTopScene, which reads the slot at the new count.
    /// </summary>
    public void OpenLastScene()
    {
        this.SceneManagementProtection();
        if (this.n_scenenames == 0)
        {
            return;
        }
        // The same double pop as OpenLastSceneQuick keeps the current scene from being reloaded.
        this.n_scenenames--;
        gamelistwebview.Goto_gameloader_patchstack();
        if (overallinterface.loadedLevelname() == this.scenenames[this.n_scenenames])
        {
            if (this.n_scenenames == 0)
            {
                return;
            }
            this.n_scenenames--;
        }
        logger.LogText("OpenLastScene " + this.scenenames[this.n_scenenames] + " called from:" + base.GetType().ToString());
        this.FadeToTopScene();
    }

    /// <summary>
    /// Cuts the stack back to the lowest index that holds sceneName, scanning from the top slot
    /// down, including the slot at n_scenenames. Example: [A, M, B, M] with count 4, searching M,
    /// gives count 1, so M becomes the top target and everything after it is dropped.
    /// </summary>
    public void SceneStackMakeSceneUnique(string sceneName)
    {
        for (var i = this.n_scenenames; i >= 0; i--)
        {
            if (this.scenenames[i] == sceneName)
            {
                this.n_scenenames = i;
            }
        }
    }

    /// <summary>
    /// Counts matches among the history entries below n_scenenames.
    /// </summary>
    public int SceneStackContainsCount(string sceneName)
    {
        var ret = 0;
        for (var i = 0; i < this.n_scenenames; i++)
        {
            if (this.scenenames[i] == sceneName)
            {
                ret++;
            }
        }
        return ret;
    }

    public bool SceneStackContains(string sceneName)
    {
        for (var i = 0; i < this.n_scenenames; i++)
        {
            if (this.scenenames[i] == sceneName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves the stack count down to the first entry, going downward, that equals any of the given
    /// names, or to 0 when none does. Unlike the Open variants it loads nothing and only logs.
    /// Unused optional names are empty strings, so they can match slots that DestackClean blanked.
    /// </summary>
    public void GotoLastScenesUntilQuick(string scene1, string scene2 = "", string scene3 = "", string scene4 = "", string scene5 = "", string scene6 = "")
    {
        Debug.Log("GotoLastScenesUntilQuick");
        this.SceneManagementProtection();
        if (this.n_scenenames == 0)
        {
            return;
        }
        this.n_scenenames--;
        while (scene1 != this.scenenames[this.n_scenenames])
        {
            if (scene2 == this.scenenames[this.n_scenenames] || scene3 == this.scenenames[this.n_scenenames] || scene4 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (scene5 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (scene6 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (this.n_scenenames == 0)
            {
                break;
            }
            this.n_scenenames--;
        }
        logger.LogText("GotoLastScenesUntilQuick " + scene1 + " " + this.scenenames[this.n_scenenames]);
    }

    /// <summary>
    /// Empties the stack by resetting the count; the entries stay in the array until later pushes
    /// overwrite them.
    /// </summary>
    public void StackClean()
    {
        this.n_scenenames = 0;
    }

    /// <summary>
    /// Drops entries from the top, blanking each slot at the count, until scene1 occurs at most
    /// once below the count. Example: [S, G, X, G] with count 4 and G: slot 4 is blanked and the
    /// count becomes 3; G is now counted once, so the loop stops.
    /// </summary>
    public void DestackClean(string scene1)
    {
        while (this.SceneStackContainsCount(scene1) > 1)
        {
            this.scenenames[this.n_scenenames] = string.Empty;
            this.n_scenenames--;
        }
    }

    /// <summary>
    /// Returns the index of the first history entry equal to before, or 0 when none matches, so a
    /// missing name makes the insert helpers work at the bottom of the stack.
    /// </summary>
    public int GetSceneIndex(string before)
    {
        var ret = 0;
        for (var i = 0; i < this.n_scenenames; i++)
        {
            if (this.scenenames[i] == before)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Inserts scenetoadd at the index of before and shifts that entry and all later ones up by
    /// one. Example: [S, G, I] with count 3, adding L before I, gives [S, G, L, I] with count 4.
    /// </summary>
    public void AddSceneToStackBefore(string scenetoadd, string before)
    {
        int beforeindex = GetSceneIndex(before);
        for (int i = this.n_scenenames-1; i >= beforeindex; i--)
        {
            this.scenenames[i+1] = this.scenenames[i];
        }
        this.scenenames[beforeindex] = scenetoadd;
        this.n_scenenames++;
    }

    /// <summary>
    /// Inserts just after the first match of after. When after is missing, GetSceneIndex returns 0,
    /// so the name lands at index 1.
    /// </summary>
    public void AddSceneToStackAfter(string scenetoadd, string after)
    {
        int afterindex = GetSceneIndex(after);
        afterindex++;
        for (int i = this.n_scenenames - 1; i >= afterindex; i--)
        {
            this.scenenames[i + 1] = this.scenenames[i];
        }
        this.scenenames[afterindex] = scenetoadd;
        this.n_scenenames++;
    }

    /// <summary>
    /// Works only while in a game. It rebuilds the chain startscreen, GameList, game_loader,
    /// game_intro from the inside out, adding each missing outer scene just before the inner one
    /// that is present. The checks run in this order so that a game_loader added here can then get
    /// its GameList, and that GameList its startscreen.
    /// </summary>
    public void SceneManagementProtection()
    {
        if (!IamInAGame)
        {
            return;
        }

        //this will happen when the closing of a game returns to game_intro, it will also close the game_loader and the actually returns to gamelist, which is not what we want
        if (!SceneStackContains("game_loader") && SceneStackContains("game_intro") )
        {
            AddSceneToStackBefore("game_loader", "game_intro");
        }

        //this will happen when gps giveaway page was stopping the playing of a game, which also would destroy the gamelist
        if (!SceneStackContains("GameList") && SceneStackContains("game_loader"))
        {
            AddSceneToStackBefore("GameList", "game_loader");
        }

        //this will happen when the gamelist isn't found as page in the stack
        if (!SceneStackContains("startscreen") && SceneStackContains("GameList"))
        {
            AddSceneToStackBefore("startscreen", "GameList");
        }
    }

    /// <summary>
    /// Pops back toward any of the given names and loads the entry it stops on directly. It also
    /// stops at index 0 and on the two scenes named in the inline comment.
    /// </summary>
    public void OpenLastScenesUntilQuick(string scene1, string scene2 = "", string scene3 = "", string scene4 = "", string scene5 = "", string scene6 = "")
    {
        this.SceneManagementProtection();
        if (this.n_scenenames == 0)
        {
            return;
        }
        this.n_scenenames--;

        //do not go past game_loader or GameList, otherwise the app will crash
        while (scene1 != this.scenenames[this.n_scenenames])
        {
            if (scene2 == this.scenenames[this.n_scenenames] || scene3 == this.scenenames[this.n_scenenames] || scene4 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (scene5 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (scene6 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (this.scenenames[this.n_scenenames] == "game_loader")
            {
                break;
            }
            if (this.scenenames[this.n_scenenames] == "GameList")
            {
                break;
            }
            if (this.n_scenenames == 0)
            {
                break;
            }
            this.n_scenenames--;
        }
        logger.LogText("OpenLastScenesUntilQuick " + scene1 + " " + this.scenenames[this.n_scenenames]);
        overallinterface.LoadLevel(this.scenenames[this.n_scenenames]);
    }

    /// <summary>
    /// Runs the same search as OpenLastScenesUntilQuick without the game_loader and GameList stops,
    /// and switches through FadeToTopScene.
    /// </summary>
    public void OpenLastScenesUntil(string scene1, string scene2 = "", string scene3 = "", string scene4 = "", string scene5 = "", string scene6 = "")
    {
        this.SceneManagementProtection();
        if (this.n_scenenames == 0)
        {
            return;
        }
        this.n_scenenames--;

        while (scene1 != this.scenenames[this.n_scenenames])
        {
            if (scene2 == this.scenenames[this.n_scenenames] || scene3 == this.scenenames[this.n_scenenames] || scene4 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (scene5 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (scene6 == this.scenenames[this.n_scenenames])
            {
                break;
            }
            if (this.n_scenenames == 0)
            {
                break;
            }
            this.n_scenenames--;
        }
        logger.LogText("OpenLastScenesUntil " + scene1 + " " + this.scenenames[this.n_scenenames]);
        this.FadeToTopScene();
    }

    /// <summary>
    /// Switches to the scene in slot n_scenenames. When a globalscenefader object exists, or when
    /// forced, it stores the name under the globalscenefader key for that fader; otherwise it loads
    /// directly.
    /// </summary>
    private void FadeToTopScene(bool forceFastSwitch = false)
    {
        if (GameObject.Find("globalscenefader") || forceFastSwitch)
        {
            bufferme.SetString("globalscenefader", this.scenenames[this.n_scenenames]);
        }
        else
        {
            overallinterface.LoadLevel(this.scenenames[this.n_scenenames]);
        }
    }

    public void LogSceneStack(string specialname = "")
    {
    }

    /// <summary>
    /// Parses "r,g,b,a", each part on a 0–255 scale, into a Unity Color; "255,128,0,255" gives (1,
    /// 0.502, 0, 1). Parts that fail to parse become 0. The string needs at least four
    /// comma-separated parts, or the indexing throws. An empty string gives white.
    /// </summary>
    public static Color DeductColor(string inp)
    {
        inp = inp.Replace(".00", ".0");
        if (inp == string.Empty)
        {
            return Color.white;
        }
        string[] parts = inp.Split(new char[]
        {
            ','
        });
        float r = 0f;
        float.TryParse(parts[0], out r);
        float g = 0f;
        float.TryParse(parts[1], out g);
        float b = 0f;
        float.TryParse(parts[2], out b);
        float a = 0f;
        float.TryParse(parts[3], out a);
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Parses like the one-argument overload, but an empty string gives defaultColor and ".00" is
    /// not rewritten.
    /// </summary>
    public static Color DeductColor(string inp, Color defaultColor)
    {
        if (inp == string.Empty)
        {
            return defaultColor;
        }
        string[] parts = inp.Split(new char[]
        {
            ','
        });
        float r = 0f;
        float.TryParse(parts[0], out r);
        float g = 0f;
        float.TryParse(parts[1], out g);
        float b = 0f;
        float.TryParse(parts[2], out b);
        float a = 0f;
        float.TryParse(parts[3], out a);
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Evaluates key as an XPath relative to inxml (rootnode by default) and returns the node's
    /// text. A missing node, an invalid path or a null start node all give an empty string.
    /// </summary>
    public static string GetMyInnerTextFromRootNode(string key, XmlNode inxml = null)
    {
        XmlNode node = null;
        if (inxml == null)
        {
            inxml = overallinterface.rootnode;
        }
        try
        {
            node = inxml.SelectSingleNode(key);
        }
        catch
        {
            node = null;
        }
        if (node != null)
        {
            return node.InnerText;
        }
        return string.Empty;
    }

    /// <summary>
    /// True when inxml (rootnode by default) has an attribute named key; a null node counts as
    /// having none.
    /// </summary>
    public static bool ExistGetMyValueFromRootNode(string key, XmlNode inxml = null)
    {
        XmlNode node = null;
        if (inxml == null)
        {
            inxml = overallinterface.rootnode;
        }
        try
        {
            node = inxml.Attributes.GetNamedItem(key);
        }
        catch
        {
            node = null;
        }
        return node != null;
    }

    /// <summary>
    /// XPath lookup with no default node; any error gives null.
    /// </summary>
    public static XmlNode GetXMLFromNode(string key, XmlNode inxml)
    {
        XmlNode node = null;
        try
        {
            node = inxml.SelectSingleNode(key);
        }
        catch
        {
            node = null;
        }
        return node;
    }

    /// <summary>
    /// Attribute counterpart of GetMyInnerTextFromRootNode: returns the attribute's value, or an
    /// empty string when the attribute or the node is missing.
    /// </summary>
    public static string GetMyValueFromRootNode(string key, XmlNode inxml = null)
    {
        XmlNode node = null;
        if (inxml == null)
        {
            inxml = overallinterface.rootnode;
        }
        try
        {
            node = inxml.Attributes.GetNamedItem(key);
        }
        catch
        {
            node = null;
        }
        if (node != null)
        {
            return node.Value;
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads GameDefinition.xml of the given or current game and moves its first EmailChallenge
    /// challenge out of the routes into a top-level EmailEntry element. It then parses the result
    /// into xmlDoc and sets rootnode, treasurenode and challengeroutes. Returns the edited XML
    /// text; when the file is missing it returns an empty string and leaves those nodes as they
    /// were.
    /// </summary>
    public static string InstallGameXml(string _CURRENTGAME = "")
    {
        if (_CURRENTGAME == string.Empty)
        {
            _CURRENTGAME = overallinterface._CURRENTGAME;
        }
        if (!File.Exists(Application.persistentDataPath + "/" + _CURRENTGAME + "/GameDefinition.xml"))
        {
            return string.Empty;
        }
        string xml = File.ReadAllText(Application.persistentDataPath + "/" + _CURRENTGAME + "/GameDefinition.xml");
        if (xml.Contains("xsi:type=\"EmailChallenge\""))
        {
            // Walks back from the attribute to the '<' that opens its Challenge element.
            int start = xml.IndexOf("xsi:type=\"EmailChallenge\"");
            while (xml[start] != '<')
            {
                start--;
            }
            string rest = xml.Substring(start);
            int end = rest.IndexOf("</Challenge>");
            // start moves one character before '<', so that character is removed along with the
            // element; end becomes the offset just past </Challenge> (12 characters) within rest.
            start--;
            end += 12;
            // start + 11 is just after "<Challenge" (10 characters), and end - 10 covers the rest
            // of the element, so the copy keeps the attributes and body behind the new opening
            // name.
            string emailEntry = "<EmailEntry" + xml.Substring(start + 11, end - 10);
            rest = rest.Substring(end);
            xml = xml.Substring(0, start) + rest;
            emailEntry = emailEntry.Replace("</Challenge>", "</EmailEntry>");
            emailEntry = emailEntry.Replace("xsi:type=\"EmailChallenge\"", "xsi:type=\"EmailEntry\"");
            // The converted element becomes the last child of GameDefinition.
            xml = xml.Replace("</GameDefinition>", "\n" + emailEntry + "\n</GameDefinition>\n");
        }
        overallinterface.xmlDoc = new XmlDocument();
        overallinterface.xmlDoc.LoadXml(xml);
        overallinterface.rootnode = overallinterface.xmlDoc.SelectSingleNode("GameDefinition");
        overallinterface.treasurenode = null;
        try
        {
            overallinterface.treasurenode = overallinterface.rootnode.SelectSingleNode("Treasure");
        }
        catch
        {
        }
        overallinterface.challengeroutes = overallinterface.xmlDoc.SelectSingleNode("GameDefinition/ChallengeRoutes");
        return xml;
    }


    /// <summary>
    /// Loads the current game's definition once per game code and copies its settings into the
    /// static fields: font, colors, coupon, texts with localized fallbacks, order and map flags,
    /// timer, start location and asset folders. The steps before the rootnode check still give
    /// defaults when no XML is loaded, because the lookup helpers turn a null node into empty
    /// strings and DeductColor turns those into white.
    /// </summary>
    public static void LoadRealGameDetails()
    {
        //only once, would be too much of a hazzle to call it more then once...
        if (overallinterface.lastLoadRealGameDetailsScene == bufferme.GetString("current_gamecode"))
        {
            return;
        }
        overallinterface.lastLoadRealGameDetailsScene = bufferme.GetString("current_gamecode");

        string istring = overallinterface.InstallGameXml(string.Empty);
        string gameFont = overallinterface.GetMyValueFromRootNode("GameFont", overallinterface.rootnode);
        // Default font, replaced below when a match is found.
        bufferme.SetString("globalgamefont", "HelveticaWorld-Regular");
        overallinterface.currentgamefontstyle = FontStyle.Normal;
        trip_portal.FillFixedOrRandomOrder();
        // Both names are lowercased and stripped of their regular, italic and bold suffixes, and
        // three font families are reduced to a single stem. The first listed font whose stem
        // occurs in the game font wins. Example: GameFont "Montserrat-Bold" becomes "montserrat"
        // and matches "Montserrat-Regular", so that font is stored and the style becomes Bold.
        foreach (var fname in my_fontnames)
        {
            string extra = fname.ToLower();
            extra = extra.Replace("-regular", string.Empty);
            extra = extra.Replace(" regular", string.Empty);
            extra = extra.Replace("-italic", string.Empty);
            extra = extra.Replace("-bold", string.Empty);
            string checkGameFont = gameFont.ToLower();
            checkGameFont = checkGameFont.Replace(" regular", string.Empty);
            checkGameFont = checkGameFont.Replace("-regular", string.Empty);
            checkGameFont = checkGameFont.Replace("-italic", string.Empty);
            checkGameFont = checkGameFont.Replace("-bold", string.Empty);
            if (checkGameFont.Contains("helvetica"))
            {
                checkGameFont = "helveticaworld";
            }
            if (checkGameFont.Contains("antwerpen"))
            {
                checkGameFont = "antwerpen";
            }
            if (checkGameFont.Contains("gabriola"))
            {
                checkGameFont = "gabriola";
            }
            if (checkGameFont.Contains(extra))
            {
                checkGameFont = gameFont.ToLower();
                // The style comes from the untrimmed name; bold is checked last, so it wins when
                // both words appear.
                if (checkGameFont.Contains("italic"))
                {
                    overallinterface.currentgamefontstyle = FontStyle.Italic;
                }
                if (checkGameFont.Contains("bold"))
                {
                    overallinterface.currentgamefontstyle = FontStyle.Bold;
                }
                bufferme.SetString("globalgamefont", fname);
                break;
            }
        }

        XmlNode answerColorNode = null;
        try
        {
            answerColorNode = overallinterface.rootnode.Attributes.GetNamedItem("MultipleChoiceChallengeAnswerColor");
        }
        catch
        {
            answerColorNode = null;
        }
        if (answerColorNode != null)
        {
            overallinterface.MultipleChoiceAnswersTextColor = overallinterface.DeductColor(answerColorNode.Value);
        }
        // ScoreSystem becomes "selectgametype" when the attribute is absent.
        if (overallinterface.ExistGetMyValueFromRootNode("ScoreSystem", null))
        {
            overallinterface.ScoreSystem = overallinterface.GetMyValueFromRootNode("ScoreSystem", null);
        }
        else
        {
            overallinterface.ScoreSystem = "selectgametype";
        }
        overallinterface.gametimerlimit = "0";
        overallinterface.PrimaryColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("PrimaryColor", null), new Color(1f, 1f, 1f, 1f));
        overallinterface.SecondaryColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("SecondaryColor", null), new Color(0.02745098f, 0.68235296f, 0.8980392f, 1f));
        overallinterface.TertiaryColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("TertiaryColor", null), new Color(0.07058824f, 0.3372549f, 0.45882353f, 1f));
        overallinterface.Difficulty = overallinterface.GetMyValueFromRootNode("Difficulty", null);
        overallinterface.DefaultSBTitleColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("DefaultTitleColor", null));
        overallinterface.DefaultSBTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("DefaultTextColor", null));
        overallinterface.GameCouponType = 0;
        overallinterface.GameCouponTypeScratch = false;
        // Everything below reads rootnode attributes directly and needs a loaded document.
        if (overallinterface.rootnode == null)
        {
            return;
        }
        if (overallinterface.rootnode.Attributes.GetNamedItem("CouponType") != null)
        {

            // Values of 1000 and above carry the scratch flag: 1003 becomes type 3 with
            // GameCouponTypeScratch true. A non-numeric value makes Convert.ToInt32 throw.
            overallinterface.GameCouponType = Convert.ToInt32(overallinterface.rootnode.Attributes.GetNamedItem("CouponType").Value);
            if (overallinterface.GameCouponType >= 1000)
            {
                overallinterface.GameCouponTypeScratch = true;
                overallinterface.GameCouponType -= 1000;
            }
        }
        if (overallinterface.rootnode.Attributes.GetNamedItem("CouponValue") != null)
        {
            overallinterface.GameCouponValue = overallinterface.rootnode.Attributes.GetNamedItem("CouponValue").Value;
        }
        overallinterface.InfoPageTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("InfoPageTextColor", null));
        overallinterface.InfoPageTitleColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("InfoPageTitleColor", null));
        overallinterface.ChallengeQuestionTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("ChallengeQuestionTextColor", null));
        overallinterface.DistanceToTargetTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("DistanceToTargetTextColor", null));
        overallinterface.ScoreColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("ScoreColor", null));
        overallinterface.ScoreLabelColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("ScoreLabelColor", null));
        overallinterface.PathColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("PathColor", null));
        // An alpha below 0.5 but not 0 is raised to fully opaque: "0,0,255,64" gives alpha 0.251,
        // which becomes 1. An alpha of 0 stays 0.
        if (overallinterface.PathColor.a != 0f && overallinterface.PathColor.a < 0.5f)
        {
            overallinterface.PathColor.a = 1;
        }
        overallinterface.PopupTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("PopupTextColor", null));
        overallinterface.PopupExtraTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("PopupExtraTextColor", null));
        overallinterface.NrOfUnlockedHintsTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("NrOfUnlockedHintsTextColor", null));
        overallinterface.NrOfUnlockedHintsLocation = overallinterface.GetMyValueFromRootNode("NrOfUnlockedHintsLocation", null).Split(new char[] { ',' });
        overallinterface.BluetoothNavigationTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("BluetoothNavigationTextColor", null));
        overallinterface.CouponCircleColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("CouponCircleColor", null), Color.black);
        overallinterface.CouponCircleTextColor = overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode("CouponCircleTextColor", null), Color.white);

        overallinterface.AvatarOnHintFound = overallinterface.GetMyInnerTextFromRootNode("AvatarOnHintFound");
        overallinterface.PopupOnHintFound = overallinterface.GetMyInnerTextFromRootNode("PopupOnHintFound");
        // XML text shorter than three characters counts as missing; while
        // ActivateForcedDefaultTexts is true, which is its default, the localized text is used
        // anyway.
        if (overallinterface.AvatarOnHintFound.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.AvatarOnHintFound = localization.GetTextWithKey("AvatarOnHintFound", true);
        }
        if (overallinterface.PopupOnHintFound.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.PopupOnHintFound = localization.GetTextWithKey("PopupOnHintFound", true);
        }

        overallinterface.LocationIdentifierType = overallinterface.GetMyValueFromRootNode("LocationIdentifierType", null);
        overallinterface.Type = overallinterface.GetMyValueFromRootNode("Type", null);
        if (overallinterface.Type != null && overallinterface.Type != string.Empty)
        {
            StaticHelper.GameType = overallinterface.Type;
        }
        overallinterface.GameName = overallinterface.GetMyValueFromRootNode("Name", null);
        overallinterface.popuptext = overallinterface.GetMyInnerTextFromRootNode("PopupOnChallengeLocked", null);
        overallinterface.popupTitle = overallinterface.GetMyInnerTextFromRootNode("AvatarOnChallengeLocked", null);
        overallinterface.popuptexttreasure = overallinterface.GetMyInnerTextFromRootNode("PopupOnClickOnLockedHint", null);
        overallinterface.popupTitletreasure = overallinterface.GetMyInnerTextFromRootNode("AvatarOnClickOnLockedHint", null);
        if (overallinterface.popuptext.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.popuptext = localization.GetTextWithKey("PopupOnChallengeLocked", true);
        }
        if (overallinterface.popupTitle.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.popupTitle = localization.GetTextWithKey("AvatarOnChallengeLocked", true);
        }
        if (overallinterface.popuptexttreasure.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.popuptexttreasure = localization.GetTextWithKey("PopupOnClickOnLockedHint", true);
        }
        if (overallinterface.popupTitletreasure.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.popupTitletreasure = localization.GetTextWithKey("AvatarOnClickOnLockedHint", true);
        }
        // Only non-empty texts overwrite the StaticHelper copies, so an empty result keeps the
        // values already there.
        if (overallinterface.popuptext != string.Empty)
        {
            StaticHelper.popuptextchallengemissing = overallinterface.popuptext;
        }
        if (overallinterface.popupTitle != string.Empty)
        {
            StaticHelper.popuptextchallengemissingtitle = overallinterface.popupTitle;
        }
        if (overallinterface.popuptexttreasure != string.Empty)
        {
            StaticHelper.popuptexttreasurehintmissing = overallinterface.popuptexttreasure;
        }
        if (overallinterface.popupTitletreasure != string.Empty)
        {
            StaticHelper.popuptexttreasurehintmissingtitle = overallinterface.popupTitletreasure;
        }
        overallinterface.FixedRouteOrder = false;
        if (overallinterface.rootnode.Attributes.GetNamedItem("FixedRouteOrder") != null &&
            overallinterface.rootnode.Attributes.GetNamedItem("FixedRouteOrder").Value == "true")
        {
            overallinterface.FixedRouteOrder = true;
        }



        // The email entry is looked up again for every game: the stored challenge number is
        // removed first and set again only when InstallGameXml created an EmailEntry.
        overallinterface.EmailRequestAtEnd = false;
        bufferme.DeleteKey("endofgameemail_challengenr");
        overallinterface.EmailEntry = null;
        overallinterface.EmailEntry = overallinterface.xmlDoc.SelectSingleNode("GameDefinition/EmailEntry");
        if (overallinterface.EmailEntry != null)
        {
            bufferme.SetString("endofgameemail_challengenr", overallinterface.GetMyValueFromRootNode("Id", overallinterface.EmailEntry));
            bufferme.SetString("endofgameemail_question", overallinterface.GetMyInnerTextFromRootNode("Question", overallinterface.EmailEntry));
            overallinterface.EmailRequestAtEnd = true;
        }





        string showStartEndImages = overallinterface.GetMyValueFromRootNode("ShowStartEndImages");
        if (showStartEndImages == string.Empty || showStartEndImages == "false")
        {
            overallinterface.MapId = false;
        }
        else
        {
            overallinterface.MapId = true;
        }

        overallinterface.OverlayDisabled = false;
        if (overallinterface.rootnode.Attributes.GetNamedItem("OverlayDisabled") != null)
        {
            if (overallinterface.rootnode.Attributes.GetNamedItem("OverlayDisabled").Value == "true")
            {
                overallinterface.OverlayDisabled = true;
            }
            else
            {
                overallinterface.OverlayDisabled = false;
            }
        }
        overallinterface.ShowStartEndImages = true;
        if (overallinterface.rootnode.Attributes.GetNamedItem("ShowStartEndImages") != null)
        {
            if (overallinterface.rootnode.Attributes.GetNamedItem("ShowStartEndImages").Value == "true")
            {
                overallinterface.ShowStartEndImages = true;
            }
            else
            {
                overallinterface.ShowStartEndImages = false;
            }
        }
        overallinterface.AutoAdvanceToNextRoute = false;
        if (overallinterface.rootnode.Attributes.GetNamedItem("AutoAdvanceToNextRoute") != null)
        {
            if (overallinterface.rootnode.Attributes.GetNamedItem("AutoAdvanceToNextRoute").Value == "true")
            {
                overallinterface.AutoAdvanceToNextRoute = true;
            }
            else
            {
                overallinterface.AutoAdvanceToNextRoute = false;
            }
        }

        // Only "ContinueHalfPoints" selects timer type 1.
        overallinterface.TimerType = 0;

        string value = overallinterface.GetMyValueFromRootNode("TimerType", overallinterface.rootnode);
        if (value == "ContinueHalfPoints")
        {
            overallinterface.TimerType = 1;
        }


        overallinterface.NoChallengeMap = false;
        if (overallinterface.rootnode.Attributes.GetNamedItem("NoChallengeMap") != null)
        {
            // A game without a challenge map also advances to the next route automatically.
            if (overallinterface.rootnode.Attributes.GetNamedItem("NoChallengeMap").Value == "true")
            {
                overallinterface.AutoAdvanceToNextRoute = true;
                overallinterface.NoChallengeMap = true;
            }
            else
            {
                overallinterface.NoChallengeMap = false;
            }
        }
        overallinterface.NoLocation = false;
        if (overallinterface.rootnode.Attributes.GetNamedItem("NoLocation") != null)
        {
            if (overallinterface.rootnode.Attributes.GetNamedItem("NoLocation").Value == "true")
            {
                overallinterface.NoLocation = true;
            }
            else
            {
                overallinterface.NoLocation = false;
            }
        }
        // When the game does not set NoLocation itself, it becomes true only if every challenge of
        // every route has NoLocation="true". Routes without challenges leave it true, and the
        // first challenge without the attribute ends both loops.
        if (!overallinterface.NoLocation)
        {
            bool allNoLocation = true;
            foreach (XmlNode route in overallinterface.challengeroutes)
            {
                foreach (XmlNode node in route.SelectSingleNode("Challenges"))
                {
                    string noLocationValue = overallinterface.GetMyValueFromRootNode("NoLocation", node);
                    if (noLocationValue != "true")
                    {
                        allNoLocation = false;
                        break;
                    }
                }
                if (!allNoLocation)
                {
                    break;
                }
            }
            overallinterface.NoLocation = allNoLocation;
        }
        if (overallinterface.GetMyValueFromRootNode("StartLocation", null) == string.Empty)
        {
        }
        overallinterface.FixedChallengeOrder = false;
        if (overallinterface.rootnode.Attributes.GetNamedItem("FixedChallengeOrder") != null)
        {
            if (overallinterface.rootnode.Attributes.GetNamedItem("FixedChallengeOrder").Value == "true")
            {
                overallinterface.FixedChallengeOrder = true;
                overallinterface.overFixedChallengeOrder = true;
            }
            else
            {
                overallinterface.FixedChallengeOrder = false;
                overallinterface.overFixedChallengeOrder = false;
            }
        }
        // "NoBorder" and "FullScreen" select their map types; any other value, including a missing
        // attribute, gives fullwithborders.
        string challengeMapScrollMode = overallinterface.GetMyValueFromRootNode("ChallengeMapScrollMode", null);
        if (challengeMapScrollMode == "NoBorder")
        {
            overallinterface.CurrentChallengeMapType = overallinterface.challengemaptype.noborders;
        }
        else if (challengeMapScrollMode == "FullScreen")
        {
            overallinterface.CurrentChallengeMapType = overallinterface.challengemaptype.fullscreen;
        }
        else
        {
            overallinterface.CurrentChallengeMapType = overallinterface.challengemaptype.fullwithborders;
        }
        GameSaver.Reload();
        // A missing attribute hides the title; when the attribute is present, only "false" hides
        // it.
        if (overallinterface.rootnode.Attributes.GetNamedItem("ShowTitleOnStartPage") != null)
        {
            if (overallinterface.rootnode.Attributes.GetNamedItem("ShowTitleOnStartPage").Value == "false")
            {
                overallinterface.ShowTitleOnStartPage = false;
            }
            else
            {
                overallinterface.ShowTitleOnStartPage = true;
            }
        }
        else
        {
            overallinterface.ShowTitleOnStartPage = false;
        }
        overallinterface.EmergencyPhoneNumber = overallinterface.GetMyValueFromRootNode("EmergencyPhoneNumber", null);
        overallinterface.FacebookPostText = overallinterface.GetMyInnerTextFromRootNode("FacebookPostText", null);
        overallinterface.ScoreLabelText = overallinterface.GetMyInnerTextFromRootNode("ScoreLabelText", null);
        if (overallinterface.FacebookPostText.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.FacebookPostText = localization.GetTextWithKey("FacebookPostText", true);
        }
        if (overallinterface.ScoreLabelText.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.ScoreLabelText = localization.GetTextWithKey("ScoreLabelText", true);
        }
        overallinterface.DefaultAvatarTextOnSuccess = overallinterface.GetMyInnerTextFromRootNode("DefaultAvatarTextOnSuccess", null);
        overallinterface.DefaultAvatarTextOnFail = overallinterface.GetMyInnerTextFromRootNode("DefaultAvatarTextOnFail", null);

        if (overallinterface.DefaultAvatarTextOnSuccess.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.DefaultAvatarTextOnSuccess = localization.GetTextWithKey("DefaultAvatarTextOnSuccess", true);
        }
        if (overallinterface.DefaultAvatarTextOnFail.Length < 3 || overallinterface.ActivateForcedDefaultTexts)
        {
            overallinterface.DefaultAvatarTextOnFail = localization.GetTextWithKey("DefaultAvatarTextOnFail", true);
        }
        // Unlike the other texts, these two ignore ActivateForcedDefaultTexts and fall back only
        // when shorter than three characters; the first one falls back to the success text key.
        overallinterface.AllChallengesFinishedText1 = overallinterface.GetMyValueFromRootNode("AllChallengesFinishedText1", null);
        overallinterface.AllChallengesFinishedText2 = overallinterface.GetMyValueFromRootNode("AllChallengesFinishedText2", null);

        if (overallinterface.AllChallengesFinishedText1.Length < 3)
        {
            overallinterface.AllChallengesFinishedText1 = localization.GetTextWithKey("DefaultAvatarTextOnSuccess", true);
        }
        if (overallinterface.AllChallengesFinishedText2.Length < 3)
        {
            overallinterface.AllChallengesFinishedText2 = localization.GetTextWithKey("ALLCHALLENGESFINISHED", true);
        }

        overallinterface.GameName = overallinterface.GetMyValueFromRootNode("Name", null);
        overallinterface.gametimerlimit = overallinterface.GetMyValueFromRootNode("TimeLimit", overallinterface.rootnode);
        timer_timer.InitGlobalTimer(overallinterface.gametimerlimit, string.Empty);

        // Any value other than "false" turns the full-screen compass on.
        if (overallinterface.rootnode.Attributes.GetNamedItem_Value("IsNavigationMapFullScreen", "false") == "false")
        {
            overallinterface.FullScreenCompass = false;
        }
        else
        {
            overallinterface.FullScreenCompass = true;
        }
        bufferme.SetString("tilemap_root", overallinterface.GetMyValueFromRootNode("MapId", null));
        bufferme.SetString("tilemap_startlocation", overallinterface.GetMyValueFromRootNode("StartLocation", null));
        // Without a StartLocation, a challenge's Location is used instead. The break leaves only
        // the inner loop, so each later route with a located challenge overwrites the value, and
        // the last such route decides.
        if (bufferme.GetString("tilemap_startlocation") == string.Empty)
        {
            foreach (XmlNode route in overallinterface.challengeroutes)
            {
                foreach (XmlNode challengeNode in route.SelectSingleNode("Challenges"))
                {
                    string location = overallinterface.GetMyValueFromRootNode("Location", challengeNode);
                    if (location != string.Empty)
                    {
                        bufferme.SetString("tilemap_startlocation", location);
                        break;
                    }
                }
            }
        }
        // Finds the asset folders from the XML text; this sets the currentgamechallengedir that
        // the Treasure check below needs.
        overallinterface.CreateGeo_ChallengeMap(istring);
        if (Directory.Exists(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/Treasure"))
        {
            overallinterface.GameType = 1;
        }
        else
        {
            overallinterface.GameType = 0;
        }
        // A geo-map game without locations skips both the challenge map and the route choice.
        if (overallinterface.NoLocation && overallinterface.geomap)
        {
            overallinterface.AutoAdvanceToNextRoute = true;
            overallinterface.NoChallengeMap = true;
        }
    }

    /// <summary>
    /// Takes an asset path that contains \Games\, first from the StoryBoardImage text and then from
    /// a chain of root elements, and splits it into the game root and the challenge folder.
    /// Example: "MyGame\GeoMap\Games\Ch1\Challenges\a.png" gives geomap true and currentgamerootdir
    /// "Resources/MyGame". With a /GeoMap folder on disk, currentgamechallengedir becomes
    /// "Resources/MyGame/GeoMap/Games/Ch1".
    /// </summary>
    public static void CreateGeo_ChallengeMap(string xmldetails)
    {
        // 17 is the length of "<StoryBoardImage>", so startIndex points at the element's text.
        int startIndex = xmldetails.IndexOf("<StoryBoardImage>") + 17;
        int endIndex = xmldetails.IndexOf("</StoryBoardImage>");
        overallinterface.geomap = false;
        string mapFolder = string.Empty;
        string imagePath = string.Empty;
        if (startIndex != -1 && endIndex != -1)
        {
            imagePath = xmldetails.Substring(startIndex, endIndex - startIndex);
        }
        if (!imagePath.Contains("\\Games\\"))
        {
            imagePath = overallinterface.GetMyInnerTextFromRootNode("NavigationMapOverlay", null);
            if (!imagePath.Contains("\\Games\\"))
            {
                imagePath = overallinterface.GetMyInnerTextFromRootNode("NavigationBackground", null);
                if (!imagePath.Contains("\\Games\\"))
                {
                    imagePath = overallinterface.GetMyInnerTextFromRootNode("ChallengeMapAudio", null);
                    if (!imagePath.Contains("\\Games\\"))
                    {
                        imagePath = overallinterface.GetMyInnerTextFromRootNode("CorrectAnswerAudio", null);
                        if (!imagePath.Contains("\\Games\\"))
                        {
                            imagePath = overallinterface.GetMyInnerTextFromRootNode("ArrivedAtChallenge", null);
                            if (!imagePath.Contains("\\Games\\"))
                            {
                                imagePath = overallinterface.GetMyInnerTextFromRootNode("GameStartPage", null);
                                if (!imagePath.Contains("\\Games\\"))
                                {
                                    imagePath = overallinterface.GetMyInnerTextFromRootNode("GameHeader", null);
                                    if (!imagePath.Contains("\\Games\\"))
                                    {
                                        imagePath = overallinterface.GetMyInnerTextFromRootNode("Avatar", null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // The chosen path must contain a backslash; otherwise IndexOf returns -1 and Substring
        // throws.
        overallinterface.currentgamerootdir = imagePath.Substring(0, imagePath.IndexOf('\\'));
        // Any of four casings of the GeoMap folder marks a geo map; otherwise the four
        // ChallengeMap casings are checked.
        if (imagePath.Contains("\\GeoMap\\"))
        {
            overallinterface.geomap = true;
            mapFolder = "GeoMap";
        }
        if (imagePath.Contains("\\geomap\\"))
        {
            overallinterface.geomap = true;
            mapFolder = "geomap";
        }
        if (imagePath.Contains("\\Geomap\\"))
        {
            overallinterface.geomap = true;
            mapFolder = "Geomap";
        }
        if (imagePath.Contains("\\geoMap\\"))
        {
            overallinterface.geomap = true;
            mapFolder = "geoMap";
        }
        if (!overallinterface.geomap)
        {
            if (imagePath.Contains("\\ChallengeMap\\"))
            {
                mapFolder = "ChallengeMap";
            }
            if (imagePath.Contains("\\challengemap\\"))
            {
                mapFolder = "challengemap";
            }
            if (imagePath.Contains("\\Challengemap\\"))
            {
                mapFolder = "Challengemap";
            }
            if (imagePath.Contains("\\challengeMap\\"))
            {
                mapFolder = "challengeMap";
            }
            // Removes the root, the map folder and the Games prefix, leaving the challenge folder
            // as the first segment.
            imagePath = imagePath.Replace(overallinterface.currentgamerootdir + "\\" + mapFolder + "\\Games\\", string.Empty);
        }
        else
        {
            imagePath = imagePath.Replace(overallinterface.currentgamerootdir + "\\" + mapFolder + "\\Games\\", string.Empty);
        }
        overallinterface.currentgamerootdir = "Resources/" + overallinterface.currentgamerootdir;
        overallinterface.currentgamechallengedir = imagePath.Substring(0, imagePath.IndexOf('\\'));
        string rootPath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir;
        // The folder's casing on disk may differ from the XML, so the first casing that exists is
        // stored in CHALLENGMAPFOLDERNAME; if none exists it keeps its previous value.
        if (!overallinterface.geomap)
        {
            if (Directory.Exists(rootPath + "/ChallengeMap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/ChallengeMap";
            }
            else if (Directory.Exists(rootPath + "/challengemap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/challengemap";
            }
            else if (Directory.Exists(rootPath + "/Challengemap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/Challengemap";
            }
            else if (Directory.Exists(rootPath + "/challengeMap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/challengeMap";
            }
            overallinterface.currentgamechallengedir =
                overallinterface.currentgamerootdir + overallinterface.CHALLENGMAPFOLDERNAME + "/Games/" +
                overallinterface.currentgamechallengedir;
        }
        else
        {
            if (Directory.Exists(rootPath + "/GeoMap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/GeoMap";
            }
            else if (Directory.Exists(rootPath + "/geomap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/geomap";
            }
            else if (Directory.Exists(rootPath + "/Geomap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/Geomap";
            }
            else if (Directory.Exists(rootPath + "/geoMap"))
            {
                overallinterface.CHALLENGMAPFOLDERNAME = "/geoMap";
            }
            overallinterface.currentgamechallengedir =
                overallinterface.currentgamerootdir + overallinterface.CHALLENGMAPFOLDERNAME + "/Games/" +
                overallinterface.currentgamechallengedir;
        }
        string challengePath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;
        if (Directory.Exists(challengePath + "/routes"))
        {
        }
    }

    /// <summary>
    /// True for the five code-based identifier types (QR, bar, alphanumeric, numeric and NFC
    /// codes); false for any other value or null.
    /// </summary>
    public static bool IsLocationIdentifierType()
    {
        string locationIdentifierType = overallinterface.LocationIdentifierType;
        if (locationIdentifierType != null)
        {
            if (locationIdentifierType == "QRCode")
            {
                return true;
            }
            if (locationIdentifierType == "BarCode")
            {
                return true;
            }
            if (locationIdentifierType == "AlphaNumericCode")
            {
                return true;
            }
            if (locationIdentifierType == "NumericCode")
            {
                return true;
            }
            if (locationIdentifierType == "NFCCode")
            {
                return true;
            }
        }
        return false;
    }

    private void ThreadDelete(string delpath)
    {
        System.IO.Directory.Delete(delpath, true);
    }

    /// <summary>
    /// Waits 10 seconds, then deletes the _CURRENTGAME_old folder recursively on a background
    /// thread. It checks the thread every 0.3 seconds, so frames keep running until the delete
    /// ends.
    /// </summary>
    private IEnumerator DeleteGame()
    {
        string copypath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "_old";
        yield return new WaitForSeconds(10f);
        System.Threading.Thread th = new System.Threading.Thread(() =>
        {
            ThreadDelete(copypath);
            return;
        });
        th.Start();
        while (th.IsAlive)
        {
            yield return new WaitForSeconds(0.3f);
        }
        yield break;
    }

    /// <summary>
    /// True when the current challenge has a ChallengeInfo child; false when no challenge is set.
    /// </summary>
    public static bool InformationDataPresent(bool rewardinfo = true)
    {
        if (overallinterface.challenge == null)
        {
            return false;
        }
        XmlNode infoNode = overallinterface.challenge.SelectSingleNode("ChallengeInfo");
        return infoNode != null;
    }

    /// <summary>
    /// True when the current challenge has a RewardInfo child; false when no challenge is set.
    /// </summary>
    public static bool ChallengeRewardDataPresent(bool rewardinfo = true)
    {
        if (overallinterface.challenge == null)
        {
            return false;
        }
        XmlNode rewardNode = overallinterface.challenge.SelectSingleNode("RewardInfo");
        return rewardNode != null;
    }

    public static void DisplayPopup(string text, string text2 = "")
    {
    }

    private static void DialogFinished(bool result)
    {
    }

    /// <summary>
    /// Looks for filename.png, then filename.jpg, starting in the folder of path and moving up one
    /// folder at a time until it reaches persistentDataPath/_CURRENTGAME, which it does not search.
    /// Example: path .../c/Resources/G/GeoMap/Games/Ch1/bg with filename bg tries Ch1, then Games,
    /// GeoMap, G and Resources. Returns an empty string when nothing is found.
    /// </summary>
    public static string GetRightImageFile(string path, string filename)
    {
        // Removes the extensions and the trailing /filename to get the starting folder; the
        // replacements apply to every occurrence in the path.
        string directory = path.Replace(".png", string.Empty).Replace(".jpg", string.Empty).Replace("/" + filename, string.Empty);
        while (!(directory == Application.persistentDataPath + "/" + overallinterface._CURRENTGAME))
        {
            path = directory + "/" + filename + ".png";
            if (!File.Exists(path))
            {
                path = path.Replace(".png", ".jpg");
            }
            if (File.Exists(path))
            {
                return path;
            }
            int slashIndex = directory.LastIndexOf("/");
            if (slashIndex < 0)
            {
                return string.Empty;
            }
            directory = directory.Substring(0, slashIndex);
        }
        return string.Empty;
    }

    /// <summary>
    /// Runs the same upward search for audio, trying in each folder filename.mp3, filename.wav,
    /// filename_loop.mp3 and filename_loop.wav, in that order.
    /// </summary>
    public static string GetRightSoundFile(string path, string filename)
    {
        string directory = path.Replace(".mp3", string.Empty).Replace(".wav", string.Empty).Replace("/" + filename, string.Empty);
        while (!(directory == Application.persistentDataPath + "/" + overallinterface._CURRENTGAME))
        {
            path = directory + "/" + filename + ".mp3";
            if (!File.Exists(path))
            {
                path = path.Replace(".mp3", ".wav");
            }
            if (!File.Exists(path))
            {
                // The .wav name from the step before becomes _loop.mp3, and the next step turns
                // that into _loop.wav.
                path = path.Replace(".wav", "_loop.mp3");
            }
            if (!File.Exists(path))
            {
                path = path.Replace(".mp3", ".wav");
            }
            if (File.Exists(path))
            {
                return path;
            }
            int slashIndex = directory.LastIndexOf("/");
            if (slashIndex < 0)
            {
                return string.Empty;
            }
            directory = directory.Substring(0, slashIndex);
        }
        return string.Empty;
    }

    /// <summary>
    /// Stores the raw JSON, builds and saves the profile, and records the admin state as 1 or 0 and
    /// the user id. A missing IsAdmin counts as 0, and a missing Id stores "MissingUserId" as
    /// current_userid.
    /// </summary>
    public static void SetMyUserData(string injson)
    {
        overallinterface.userpropertybag = injson;
        IDictionary dictionary = (IDictionary)Json.Deserialize(injson);
        overallinterface.SetProfileUserData(dictionary);
        // The non-generic IDictionary indexer returns null for a missing key, so each lookup also
        // serves as a presence check.
        if (dictionary["IsAdmin"] != null)
        {
            StaticHelper.UserIsAdmin = (bool)dictionary["IsAdmin"];
        
            if (StaticHelper.UserIsAdmin)
            {
                bufferme.SetInt("IsAdmin", 1);
            }
            else
            {
                bufferme.SetInt("IsAdmin", 0);
            }
        }
        else
        {
            bufferme.SetInt("IsAdmin", 0);
        }
        if (dictionary["Id"] != null)
        {
            StaticHelper.UserId = (string)dictionary["Id"];
        }
        else
        {
            StaticHelper.UserId = "MissingUserId";
        }
        bufferme.SetString("current_userid", StaticHelper.UserId);
    }

    /// <summary>
    /// Copies the known keys from the parsed JSON into a new UserDetails, saves it and makes it
    /// current. MiniJSON gives whole numbers as long, hence the casts through long. Dates go
    /// through Convert.ToDateTime, and Id must be a valid GUID string or the Guid constructor
    /// throws.
    /// </summary>
    public static void SetProfileUserData(IDictionary json)
    {
        UserDetails userDetails = new UserDetails();
        if (json["AmmountOfGamesFinished"] != null)
        {
            userDetails.AmmountOfGamesFinished = (int)((long)json["AmmountOfGamesFinished"]);
        }
        if (json["Birthdate"] != null)
        {
            userDetails.Birthdate = new DateTime?(Convert.ToDateTime((string)json["Birthdate"]));
        }
        if (json["City"] != null)
        {
            userDetails.City = (string)json["City"];
        }
        if (json["Country"] != null)
        {
            userDetails.Country = (string)json["Country"];
        }
        if (json["CreationDate"] != null)
        {
            userDetails.CreationDate = new DateTime?(Convert.ToDateTime((string)json["CreationDate"]));
        }
        if (json["Description"] != null)
        {
            userDetails.Description = (string)json["Description"];
        }
        if (json["Email"] != null)
        {
            userDetails.Email = (string)json["Email"];
        }
        if (json["FacebookId"] != null)
        {
            userDetails.FacebookId = (string)json["FacebookId"];
        }
        if (json["FirstName"] != null)
        {
            userDetails.FirstName = (string)json["FirstName"];
        }
        if (json["GamesCreated"] != null)
        {
            userDetails.GamesCreated = (int)((long)json["GamesCreated"]);
        }
        if (json["GenderCode"] != null)
        {
            userDetails.GenderCode = (string)json["GenderCode"];
        }
        if (json["Id"] != null)
        {
            userDetails.Id = new Guid((string)json["Id"]);
        }
        if (json["IsAdmin"] != null)
        {
            userDetails.IsAdmin = new bool?((bool)json["IsAdmin"]);
        }
        if (json["IsEmailConfirmed"] != null)
        {
            userDetails.IsEmailConfirmed = (bool)json["IsEmailConfirmed"];
        }
        if (json["LanguageCode"] != null)
        {
            userDetails.LanguageCode = (string)json["LanguageCode"];
        }
        if (json["LastLoggedIn"] != null)
        {
            userDetails.LastLoggedIn = new DateTime?(Convert.ToDateTime((string)json["LastLoggedIn"]));
        }
        if (json["LastName"] != null)
        {
            userDetails.LastName = (string)json["LastName"];
        }
        if (json["propertyBag"] != null)
        {
            userDetails.PropertyBag = (string)json["propertyBag"];
        }
        if (json["TotalScore"] != null)
        {
            userDetails.TotalScore = (int)((long)json["TotalScore"]);
        }
        StaticHelper.SaveUserDetails(userDetails);
        
        StaticHelper.CurrentUserDetails = userDetails;
    }

    /// <summary>
    /// Turns backslashes into slashes and replaces each casing variant of /GeoMap and /ChallengeMap
    /// with the folder name found on disk. Example: with CHALLENGMAPFOLDERNAME "/ChallengeMap",
    /// "Resources\G\challengemap\Games\x" becomes "Resources/G/ChallengeMap/Games/x". Matching is
    /// case-sensitive, so only these eight spellings are handled.
    /// </summary>
    public static string MakeSureExistingDirectoryMatchesPath(string itempath)
    {
        itempath = itempath.Replace("\\", "/");
        itempath = itempath.Replace("/GeoMap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/geomap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/geoMap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/Geomap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/ChallengeMap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/challengemap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/Challengemap", CHALLENGMAPFOLDERNAME);
        itempath = itempath.Replace("/challengeMap", CHALLENGMAPFOLDERNAME);
        return itempath;
    }

    /// <summary>
    /// Rates an HTTP result for the callbacks: 0 means usable and 1 means failed; it returns no
    /// other value. A status below 200 or of 500 and above sets the request's launchcounter to 5
    /// and returns 1. A null response returns 1, and if the connection was thought to be up it
    /// marks it down and shows an alert unless crashpickupposition is stored. A 4xx or other
    /// unsuccessful response also returns 1.
    /// </summary>
    public static int TestInternetFailed(HTTPResponse response, HTTPRequest req = null, string info = null)
    {
        bool noResponse = false;
        bool notSuccessful = false;
        info = string.Empty;
        if (response == null)
        {
            noResponse = true;
        }
        else if (!response.IsSuccess)
        {
            notSuccessful = true;
        }
        // req must not be null when the status is out of range, since launchcounter is set on it.
        if (!noResponse && (response.StatusCode < 200 || response.StatusCode >= 500))
        {
            logger.LogTextWithTime("Status code:" + response.StatusCode + "  outside 200-499 range");
            logger.LogTextWithTime("Server msg:" + response.Message);
            noResponse = true;
            req.launchcounter = 5;
            return 1;
        }
        if (noResponse)
        {
            if (internet != null)
            {
                if (internet.connected)
                {
                    if (response != null)
                    {
                        logger.LogTextWithTime("TestInternetFailed detects internet not connected Status code:" + response.StatusCode);
                        if (response.DataAsText != null)
                        {
                            logger.LogTextWithTime("Return" + response.DataAsText.Substring(0, 512));
                        }
                    }
                    internet.connected = false;
                    if (!bufferme.HasKey("crashpickupposition"))
                    {
                        logger.LogText("Testinternet failed :" + info);
                        overallinterface.ShowInternetError("overalinterface TestInternetFailed:" + req.Uri.ToString());
                    }
                }
                else if (response != null)
                {
                    logger.LogTextWithTime("Internet not connected, detects again not connected : Status code:" + response.StatusCode);
                    if (response.DataAsText != null)
                    {
                        logger.LogTextWithTime("Return" + response.DataAsText.Substring(0, 512));
                    }
                }
            }
            return 1;
        }
        if (notSuccessful)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Shows the internet warning alert at most once every 3 seconds by moving
    /// last_ShowInternetError ahead after each alert.
    /// </summary>
    public static void ShowInternetError(string addstring = "")
    {
        addstring = string.Empty;
        if (Time.time <= overallinterface.last_ShowInternetError)
        {
            return;
        }
        string textWithKey = localization.GetTextWithKey("WARNINGTITLE_INTERNET");
        string textWithKey2 = localization.GetTextWithKey("WARNINGTEXT_INTERNET");
        textWithKey2 = textWithKey2 + "  " + addstring;
        NativeToolkit.ShowAlert(textWithKey, textWithKey2, new Action<bool>(overallinterface.DialogFinished), "Ok");
        overallinterface.last_ShowInternetError = Time.time + 3f;
    }

    /// <summary>
    /// Finds the challenge's asset path: the StoryBoardImage under ChallengeStoryBoard/Pages when
    /// it contains "Challenges", otherwise ChallengeImage, otherwise StoryBoardAudio. Only a result
    /// that contains "Challenges" gets its slashes normalized and its map folder matched to disk;
    /// any other result is returned as it is. A null challenge gives an empty string.
    /// </summary>
    public static string GetChallengeDirectory(XmlNode challenge)
    {
        string result = string.Empty;
        if (challenge == null)
        {
            return result;
        }
        XmlNode storyBoard = null;
        try
        {
            storyBoard = challenge.SelectSingleNode("ChallengeStoryBoard");
        }
        catch
        {
            storyBoard = null;
        }
        XmlNode pageNode = null;
        if (storyBoard != null)
        {
            try
            {
                pageNode = storyBoard.SelectSingleNode("Pages");
            }
            catch
            {
                pageNode = null;
            }
        }
        if (pageNode != null)
        {
            try
            {
                pageNode = pageNode.SelectSingleNode("StoryBoardImage");
            }
            catch
            {
                pageNode = null;
            }
            if (pageNode != null)
            {
                result = pageNode.InnerText;
            }
        }
        if (!result.Contains("Challenges"))
        {
            pageNode = null;
            try
            {
                pageNode = challenge.SelectSingleNode("ChallengeImage");
            }
            catch
            {
                pageNode = null;
            }
            if (pageNode != null)
            {
                result = pageNode.InnerText;
            }
            else
            {
                storyBoard = null;
                try
                {
                    storyBoard = challenge.SelectSingleNode("ChallengeStoryBoard");
                }
                catch
                {
                    storyBoard = null;
                }
                pageNode = null;
                if (storyBoard != null)
                {
                    try
                    {
                        pageNode = storyBoard.SelectSingleNode("StoryBoardAudio");
                    }
                    catch
                    {
                        pageNode = null;
                    }
                }
                if (pageNode != null)
                {
                    result = pageNode.InnerText;
                }
            }
        }
        if (result.Contains("Challenges"))
        {
            result = result.Replace("\\", "/");
            result = overallinterface.MakeSureExistingDirectoryMatchesPath(result);
        }
        return result;
    }

    /// <summary>
    /// Moves on to the next challenge that trip_portal picks; when none is left, it goes back to
    /// the global or challenge map. Otherwise it makes sure a target scene of the right kind is in
    /// the stack and stores the challenge number. It then opens TimerTest when the event timer
    /// locks the challenge, the storyboard when the challenge's pages are a preview, or else
    /// returns to the target or map scene.
    /// </summary>
    public static void TreatNextChallenge(overallinterface overall, bool quick = false)
    {
        globalescenefader.dontscreenshot = false;
        int nextChallenge = trip_portal.GiveMeTheNextChallenge();
        if (nextChallenge == -1)
        {
            if (quick)
            {
                overall.OpenLastScenesUntilQuick("game_gps_globalmap", "game_challengemap");
            }
            else
            {
                overall.OpenLastScenesUntil("game_gps_globalmap", "game_challengemap");
            }
            return;
        }
        // When no target scene is stacked, one is pushed by the kind used last: 0 pushes the GPS
        // target map, 1 the beacon target, and any other value pushes nothing.
        if (!overall.SceneStackContains("game_gps_targetmap") &&
            !overall.SceneStackContains("game_target_ebeacon"))
        {
            int lastTargetMapType = bufferme.GetInt("LAST_TARGET_MAP_TYPE", 0);
            switch (lastTargetMapType)
            {
                case 0:
                    {
                        overall.AddSceneToStack("game_gps_targetmap");
                        break;
                    }
                case 1:
                    {
                        overall.AddSceneToStack("game_target_ebeacon");
                        break;
                    }
            }
        }
        game_storyboard.SkippedPreviewCall = true;
        bufferme.SetInt("current_challengenr", nextChallenge);
        trip_portal.FillGlobalChallengeXML();
        // The new challenge may need the other kind of target scene, so the stacked one is renamed
        // when only the wrong kind is present.
        int targetMapType = game_storyboard.GetTargetMapType();
        switch (targetMapType)
        {
            case 0:
                {
                    if (overall.SceneStackContains("game_target_ebeacon") && !overall.SceneStackContains("game_gps_targetmap"))
                    {
                        overall.ReplaceSceneInStack("game_target_ebeacon", "game_gps_targetmap");
                    }
                    break;
                }
            case 1:
                {
                    if (overall.SceneStackContains("game_gps_targetmap") && !overall.SceneStackContains("game_target_ebeacon"))
                    {
                        overall.ReplaceSceneInStack("game_gps_targetmap", "game_target_ebeacon");
                    }
                    break;
                }
        }

        // The challenge is added to the watch list first so the availability check covers it. A
        // locked challenge stores its lock and unlock times for the TimerTest scene, and the
        // method stops there.
        overall.gameObject.GetComponent<EventTimerManager>().AddChallengeToWatchList(overallinterface.challenge);
        if (!overall.gameObject.GetComponent<EventTimerManager>().IsChallengeAvailaible(overallinterface.challenge))
        {
            StaticHelper.ChallengeLockTime = overall.gameObject.GetComponent<EventTimerManager>().GetChallengeLockTime(overallinterface.challenge);
            StaticHelper.ChallengeUnlockTime = overall.gameObject.GetComponent<EventTimerManager>().GetChallengeUnlockTime(overallinterface.challenge);
            overall = overallinterface.GetOver().GetComponent<overallinterface>();
            overall.OpenNextScene("TimerTest");
            StaticHelper.AutoChalenge = true;
            return;
        }
        bufferme.DeleteKey("current_challenge_json");
        bufferme.SetInt("current_route_json", 1);
        XmlNode node = overallinterface.FillInNodeFromChallengeNr(-1);
        bool openedStoryboard = false;
        XmlNode storyBoard = null;
        try
        {
            storyBoard = node.SelectSingleNode("ChallengeStoryBoard");
        }
        catch
        {
            storyBoard = null;
        }
        if (storyBoard != null)
        {
            XmlNode pages = null;
            try
            {
                pages = storyBoard.SelectSingleNode("Pages");
            }
            catch
            {
                pages = null;
            }
            if (pages != null)
            {
                string isPreviewPage = overallinterface.GetMyInnerTextFromRootNode("IsPreviewPage", pages);
                // The stack is cut back to the map scene before the storyboard opens, so leaving
                // the storyboard returns to that map.
                if (isPreviewPage == "true")
                {
                    if (overallinterface.geomap)
                    {
                        overall.SceneStackMakeSceneUnique("game_gps_globalmap");
                    }
                    else
                    {
                        overall.SceneStackMakeSceneUnique("game_challengemap");
                    }
                    if (quick)
                    {
                        overall.OpenNextSceneQuick("game_storyboard");
                    }
                    else
                    {
                        overall.OpenNextScene("game_storyboard");
                    }
                    openedStoryboard = true;
                }
            }
        }
        if (!openedStoryboard)
        {
            if (quick)
            {
                overall.OpenLastScenesUntil("game_gps_targetmap", "game_target_ebeacon", "game_challengemap", "game_gps_globalmap");
            }
            else
            {
                overall.OpenLastScenesUntilQuick("game_gps_targetmap", "game_target_ebeacon", "game_challengemap", "game_gps_globalmap");
            }
        }
    }

    private void fakeOnGUI()
    {
        GUIStyle gUIStyle = GUI.skin.GetStyle("Button");
        gUIStyle.fontSize = 40;
    }

    public static void LeaderBoard_PostUserGlobalScore(string name, long score)
    {
    }

    /// <summary>
    /// Asks for the user's leaderboards (all games) and rewards list; the answers fill leaderjson and rewardsjson.
    /// </summary>
    public static void RequestProfileBoards()
    {
        // Both requests share one query made of the escaped user id and the brand name.
        string user = "?UserId=" + WWW.EscapeURL(bufferme.GetString("current_userid")) + "&BrandName=" + BrandData.BrandPreciseName;
        HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(trip_portal.BASEURL + "LeaderBoard" + user), OnLeaderboardRequestFinished);
        checkinternet.BestHTTPHeader(request);
        request.Send();
        request = checkinternet.get(Helper.HTTP_Logger(trip_portal.BASEURL + "Reward/userrewardslist" + user), OnRewardRequestFinished);
        checkinternet.BestHTTPHeader(request);
        request.Send();
    }

    /// <summary>
    /// Stores the raw leaderboard JSON; a failed request leaves the previous value in place.
    /// </summary>
    private static void OnLeaderboardRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        int result = overallinterface.TestInternetFailed(response, request, "[LB_LE]");
        if (result < 1)
        {
            leaderboard_mainscript.leaderjson = response.DataAsText;
            return;
        }
        if (result == 1)
        {
            return;
        }
        return;
    }

    /// <summary>
    /// Stores the raw rewards JSON and then has rewards_mainscript handle expired rewards; a failed
    /// request leaves the previous value in place.
    /// </summary>
    private static void OnRewardRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        int result = overallinterface.TestInternetFailed(response, request, "[RW_LE]");
        if (result < 1)
        {
            rewards_mainscript.rewardsjson = response.DataAsText;
            rewards_mainscript.RedeemExpired();
            return;
        }
        if (result == 1)
        {
            return;
        }
        return;
    }

    /// <summary>
    /// Asks the server for the current user details when the ReRequestUserDetails flag is set.
    /// </summary>
    private void ReRequestUserDetails_Call()
    {
        // The flag is cleared before the request, so Update sends one request each time the flag
        // is set.
        ReRequestUserDetails = false;
        string uriString = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountDetails?userId=" + bufferme.GetString("userId") + "&BrandName=" + BrandData.BrandPreciseName;
        HTTPRequest httpRequest = checkinternet.get(Helper.HTTP_Logger(uriString), new BestHTTP.OnRequestFinishedDelegate(OnRequestFinishedFindAccountInformation));
        checkinternet.BestHTTPHeader(httpRequest);
        httpRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
        httpRequest.Send();
    }

    /// <summary>
    /// On success the raw JSON is saved to the userdetails file before SetMyUserData parses it; on
    /// failure userinformation is cleared.
    /// </summary>
    private static void OnRequestFinishedFindAccountInformation(HTTPRequest request, HTTPResponse response)
    {
        int result = overallinterface.TestInternetFailed(response, request, "[LS_ADE]");
        if (result < 1)
        {
            logger.LogText("Login Account info Ok");
            System.IO.File.WriteAllText(Application.persistentDataPath + "/userdetails", response.DataAsText);
            overallinterface.SetMyUserData(response.DataAsText);
            return;
        }
        if (result == 1)
        {
            overallinterface.userinformation = null;
            return;
        }
        return;
    }

    /// <summary>
    /// Maps GameListTestUser to GameList, then GameList to game_intro when the brand auto-starts a
    /// game, so "GameListTestUser" can end up as "game_intro".
    /// </summary>
    private static string RectifyAppStartScreen(string name)
    {
        if(name == "GameListTestUser")
        {
            name = "GameList";
        }
        if(BrandData.AutoStartGame != string.Empty && name == "GameList")
        {
            name = "game_intro";
        }
        return name;
    }

    /// <summary>
    /// First step of a two-step load: records the scene names and starts loading with activation
    /// held back; LoadLevelAsync2 must follow to show the scene. lastloadedlevelname changes now,
    /// before the scene is active.
    /// </summary>
    public static void LoadLevelAsync1(string name)
    {
        name = overallinterface.RectifyAppStartScreen(name);
        overallinterface.lastshowedlevelname = overallinterface.lastloadedlevelname;
        overallinterface.lastloadedlevelname = name;
        overallinterface.LoadLevelAsync1Operation = SceneManager.LoadSceneAsync(name);
        overallinterface.LoadLevelAsync1Operation.allowSceneActivation = false;
    }

    /// <summary>
    /// Lets the pending async load activate; LoadLevelAsync1 must have run first, or the operation
    /// is null.
    /// </summary>
    public static void LoadLevelAsync2()
    {
        Helper.DebugAwake("LoadLevelAsync2:");
        overallinterface.LoadLevelAsync1Operation.allowSceneActivation = true;
    }

    /// <summary>
    /// Loads synchronously after the start-screen mapping and records the previous and new scene
    /// names. When ServerConnector asks for it, the leaderboard is requested first.
    /// </summary>
    public static void LoadLevel(string name)
    {
        name = overallinterface.RectifyAppStartScreen(name);
        overallinterface.lastshowedlevelname = overallinterface.lastloadedlevelname;
        overallinterface.lastloadedlevelname = name;
        Helper.DebugAwake("LoadLevel:");
        if(ServerConnector.requestLoadCurrentLeaderboard)
        {
            ServerConnector.RequestLeaderboardFromServer();
        }
        SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Loads by build index without updating lastloadedlevelname, so loadedLevelname keeps
    /// reporting the earlier scene.
    /// </summary>
    public static void LoadLevelInt(int id)
    {
        SceneManager.LoadScene(id);
    }

    /// <summary>
    /// Returns the last requested scene name, which the stack methods compare against.
    /// </summary>
    public static string loadedLevelname()
    {
        return overallinterface.lastloadedlevelname;
    }

    /// <summary>
    /// Caches the persistent object in myself and searches by its fixed name only while nothing is
    /// cached.
    /// </summary>
    public static GameObject GetOver()
    {
        if (overallinterface.myself == null)
        {
            overallinterface.myself = GameObject.Find("permanent_overallinterface");
        }
        return overallinterface.myself;
    }

    /// <summary>
    /// True while the active scene differs from the last requested one, for example during a held
    /// async load.
    /// </summary>
    public static bool EarlReject()
    {
        return SceneManager.GetActiveScene().name != overallinterface.lastloadedlevelname;
    }

    /// <summary>
    /// Reads the stored URL, drops a fixed prefix and splits the rest into &amp;-separated
    /// key=value pairs. It stores the detailpage value under jumpdetailpage, so
    /// "detailpage=123&amp;x=1" stores "123". A detailpage pair without '=' makes the index access
    /// throw.
    /// </summary>
    public static void HandleURLSCHEME()
    {
        string scheme = PlayerPrefs.GetString("myurlscheme");
        scheme = scheme.Replace("fbYOUR_FACEBOOK_APP_ID://", string.Empty);
        string[] pairs = scheme.Split(new char[]
        {
            '&'
        });
        for (int i = 0; i < pairs.Length; i++)
        {
            string value = pairs[i];
            string[] keyValue = value.Split(new char[]
            {
                '='
            });
            string key;
            if ((key = keyValue[0]) != null)
            {
                if (!(key == "detailpage"))
                {
                    continue;
                }
                bufferme.SetString("jumpdetailpage", keyValue[1]);
            }
        }
    }

    /// <summary>
    /// Looks up the controller by its persistent name, then by its original name from before Awake
    /// renamed it; returns null when neither exists.
    /// </summary>
    public static overallinterface Get_overall()
    {
        overallinterface result = null;
        GameObject gameObject = null;
        gameObject = GameObject.Find("permanent_overallinterface");
        if (gameObject == null)
        {
            gameObject = GameObject.Find("overallinterface");
        }
        if (gameObject != null)
        {
            result = gameObject.GetComponent<overallinterface>();
        }
        return result;
    }

    /// <summary>
    /// Returns the rootattach object, creating it at the origin with unit scale and no rotation
    /// when it does not exist.
    /// </summary>
    public static GameObject GetRootAttach()
    {
        GameObject gameObject = GameObject.Find("rootattach");
        if (gameObject == null)
        {
            gameObject = new GameObject();
            gameObject.name = "rootattach";
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            gameObject.transform.position = new Vector3(0f, 0f, 0f);
            gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        return gameObject;
    }
}
