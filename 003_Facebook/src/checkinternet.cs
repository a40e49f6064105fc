/*
 * Polls the backend's check endpoint in a coroutine loop to track whether the server is reachable,
 * and downloads the localized front-page HTML into the cacheWelberexLarge folder under the
 * persistent data path. Awake stores the instance in checkme, which the static request methods
 * fall back on. Start requests the games list, which waits for a location flag and then builds a
 * language-specific URL for RequestFileNow. Check results go from the HTTP callback into
 * connected, and Update forwards each change to the web page manager. Resuming from pause restarts
 * the loop and reruns the link check; the class also draws a captured screenshot, sizes a download
 * buffer from ping timing and builds token headers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Net.NetworkInformation;
using AssemblyCSharp;
using BestHTTP;
using ZenlevanApp.Shared;
using ZXing;

public class checkinternet : MonoBehaviour
{
    /// <summary>
    /// Set to true by every check response and never cleared, so it only records that at least one
    /// check has completed.
    /// </summary>
    public bool connectiontestedonce;
    /// <summary>
    /// Last value sent to the web page; Update compares it with connected so each change is sent
    /// once.
    /// </summary>
    private bool previousConnectedStatus;
    public bool connected;

    /// <summary>
    /// Seconds since 1970, from GetSeconds, taken at Awake and again at every pause.
    /// </summary>
    private double LastPauseTime;
    /// <summary>
    /// Stays false until the first resume has run, so the first resume only marks a link launch and
    /// later resumes also rerun CallFromXcode.
    /// </summary>
    private bool allowfirstboot;
    private bool CheckInternetLoopRunning;

    /// <summary>
    /// True while a check request is in flight. Both callbacks clear it, and CheckInternetLoop
    /// waits on it, so PingDownloadSpeed and the loop share this flag.
    /// </summary>
    private static bool polling = false;

    public static checkinternet checkme = null;

    public static string prod_page = "Index";
    public static string test_page = "Index";
    public static string prod_blob_link = "http://prodstorage.example/appwebpages/frontpage_";
    public static string test_blob_link = "http://teststorage.example/appwebpages/frontpage_";
    /// <summary>
    /// Time.time value before which RequestDownloadedGamesList rejects new calls.
    /// </summary>
    private static float lastRequestDownloadedGamesList = 0;
    /// <summary>
    /// One-download lock: RequestFileNow drops requests while it is set, and the download paths
    /// clear it when they finish.
    /// </summary>
    public static bool DownloadingHTML = false;
    private static string lastrequestedindexuri = string.Empty;
    /// <summary>
    /// Count of outstanding downloads: RequestFileNow adds one and each completion path subtracts
    /// one.
    /// </summary>
    public static int HTML_FilesDownloaded = 0;
    public static bool RequestDownLoadLoopstarted = false;
    public static string calledfrom = string.Empty;
    public static bool DelayCheckUponDownload = false;

    public static float xpos;
    public static float ypos;
    public static float transcol;

    /// <summary>
    /// Link URL read right after it is cleared at pause; CallFromXcode treats any other value as a
    /// new link.
    /// </summary>
    private string androidoldurl = string.Empty;

    void Awake()
    {
        gamelistwebview.CompareHTMLVersion();

        LastPauseTime = GetSeconds(System.DateTime.Now);
        checkme = this;

        trip_portal.AssureServer();

        // Runs at startup too, so a launch that came through a link is handled without a resume.
        StartCoroutine("CallFromXcode");
    }

    void Start()
    {
        RequestDownloadedGamesListTestServer();
    }


    public void StartInternetLoop()
    {
        // StartCoroutine runs the coroutine up to its first yield, so the running flag is already
        // true when this returns and a second call starts nothing.
        if(CheckInternetLoopRunning == false) StartCoroutine("CheckInternetLoop");
    }

    void Update()
    {
        if (connected != previousConnectedStatus)
        {
            SendConnectionStatusToWebPage(connected);
            previousConnectedStatus = connected;
        }

        // Cleared before starting the capture, so one request produces exactly one screenshot.
        if(TakeScreenShot)
        {
            TakeScreenShot = false;
            StartCoroutine("TakeScreenNow");
        }
    }


    /// <summary>
    /// Fetches the URI that RequestFileNow stored. When the debug flag stopdownloadhtm is set, it
    /// copies the bundled brand HTML into the cache instead. Both branches end by decrementing the
    /// counter and releasing the lock, which balances the increment in RequestFileNow.
    /// </summary>
    IEnumerator DownloadWWW()
    {
        logger.LogText("ASKING HTML: " + checkinternet.lastrequestedindexuri, 0);
        if (debugwindow.stopdownloadhtm)
        {
            if (!System.IO.Directory.Exists((Application.persistentDataPath + "/cacheWelberexLarge")))
            {
                System.IO.Directory.CreateDirectory((Application.persistentDataPath + "/cacheWelberexLarge"));
            }
            System.IO.File.Copy(Application.persistentDataPath + "/brandfiles/dlgamelistv1.html", Application.persistentDataPath + "/cacheWelberexLarge/" + "dlgamelistv1.html", true);
        }
        else
        {

            string uri = checkinternet.lastrequestedindexuri;
            WWW downloadingwww = new WWW(uri);
            // Checks the request every 0.2 s instead of yielding on it directly.
            while (!downloadingwww.isDone)
            {
                yield return new WaitForSeconds(.2f);
            }
            // On error the cached file is left untouched, so the page shows whatever was saved
            // before.
            if (downloadingwww.error == null)
            {
                logger.LogTextWithTime("WWW HTML Received", 0);
                var title = gamelistwebview.GetHTMLName();
                // The file name comes from gamelistwebview.GetHTMLName, not from the URL, so every
                // language overwrites the same file.
                System.IO.File.WriteAllText(Application.persistentDataPath + "/cacheWelberexLarge/" + title,
                    downloadingwww.text);
                logger.LogTextWithTime("WWW HTML Treated", 0);
            }
            else
            {
                logger.LogTextWithTime("HTML Download failed:" + downloadingwww.error, 0);
            }
            downloadingwww.Dispose();
        }
        checkinternet.HTML_FilesDownloaded--;
        checkinternet.DownloadingHTML = false;
    }

    /// <summary>
    /// Silently drops the request while another download holds the lock. It finds the component
    /// with FindObjectOfType rather than checkme.
    /// </summary>
    private static void RequestFileNow( string uri )
    {
        if (checkinternet.DownloadingHTML) return;
        checkinternet.HTML_FilesDownloaded++;
        checkinternet.DownloadingHTML = true;
        checkinternet.lastrequestedindexuri = uri;

        FindObjectOfType<checkinternet>().StartCoroutine("DownloadWWW");
    }

    public static bool RequestDownloadedGamesListTestServer()
    {
        return RequestDownloadedGamesList();
    }

    /// <summary>
    /// Maps the system language to a two-letter code. Every Chinese variant becomes zh and any
    /// unlisted language falls back to en, so a Portuguese device requests the link plus "en.html".
    /// </summary>
    public void InterRequestFileNowRaw()
    {
        gamelistwebview.CREATESTARTINGJS();

        string language = "en";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese: language = "zh"; break;
            case SystemLanguage.ChineseTraditional: language = "zh"; break;
            case SystemLanguage.ChineseSimplified: language = "zh"; break;
            case SystemLanguage.Dutch: language = "nl"; break;
            case SystemLanguage.English: language = "en"; break;
            case SystemLanguage.French: language = "fr"; break;
            case SystemLanguage.German: language = "de"; break;
            case SystemLanguage.Italian: language = "it"; break;
            case SystemLanguage.Spanish: language = "es"; break;
            case SystemLanguage.Russian: language = "ru"; break;
            default: language = "en"; break;
        }


        string uri = string.Empty;
        // The test storage link is used only when the base URL contains the test host marker; any
        // other base URL gets the production link.
        if(trip_portal.BASEURL.Contains("ojootestapiapp")) uri = test_blob_link + language + ".html";
        else uri = prod_blob_link + language + ".html";

        checkinternet.RequestFileNow(uri);
    }
    /// <summary>
    /// Builds the URL the same way as InterRequestFileNowRaw, but takes the language from
    /// localization.GetLanguage.
    /// </summary>
    public void InterRequestFileNow()
    {
        InnerLoc key = locate_buffer.GetGPSSmoothValues();
        float num = key.lat;
        float num2 = key.lon;

        string uri = string.Empty;
        if(trip_portal.BASEURL.Contains("ojootestapiapp")) uri = test_blob_link + localization.GetLanguage() + ".html";
        else uri = prod_blob_link + localization.GetLanguage() + ".html";

        checkinternet.RequestFileNow(uri);
    }

    /// <summary>
    /// Waits in 0.1 s steps for the IP_Location_detected key. Once the counter passes 70 (about 7.1
    /// s) it sets the key itself, so the next pass breaks out. It then requests the file and clears
    /// the started flag so RequestDownloadedGamesList can launch it again.
    /// </summary>
    public IEnumerator RequestDownLoadLoop()
    {
        checkinternet.RequestDownLoadLoopstarted = true;
        int requestcountwait = 0;

        while (true)
        {
            if( bufferme.HasKey ("IP_Location_detected")) break;

            if(requestcountwait > 70)
            {
                bufferme.SetInt("IP_Location_detected", 1);
            }

            yield return new WaitForSeconds(0.1f);
            requestcountwait++;
        }
        logger.LogTextWithTime("Start RequestDownloadedGamesList", 0);

        InterRequestFileNow();


        checkinternet.RequestDownLoadLoopstarted = false;
        yield return null;
    }

    /// <summary>
    /// Throttled: returns false for one brand and for calls inside the 2 s window. A call at t=10
    /// sets the window to 12, a call at t=11 is rejected, and a call at t=12.5 is accepted. While
    /// the loop is already running, the window shrinks to 0.2 s and the call still returns true.
    /// </summary>
    public static bool RequestDownloadedGamesList()
    {
        if (BrandData.BrandPreciseName == "MiteTor") return false;
        if (lastRequestDownloadedGamesList > Time.time) return false;
        lastRequestDownloadedGamesList = Time.time + 2.0f;

        if (checkinternet.RequestDownLoadLoopstarted == false)
        {
            if (checkme == null) checkme = FindObjectOfType<checkinternet>();
            // Stopping first ensures only one instance of the loop is alive.
            checkme.StopCoroutine("RequestDownLoadLoop");
            checkme.StartCoroutine("RequestDownLoadLoop");
        }
        else
        {
            lastRequestDownloadedGamesList = Time.time + 0.2f;
        }

        return true;
    }

    /// <summary>
    /// Waits up to 3 s (30 × 0.1 s) for the link URL to differ from androidoldurl, then waits until
    /// the web view exists and reports it is loaded. If the URL is still unchanged it ends.
    /// Otherwise it clears the current game code. Inside a game it resets the scene stack to the
    /// start screen and opens the empty scene. Outside a game it waits 1 s and sets _ForceDeeplink
    /// for the web view.
    /// </summary>
    IEnumerator CallFromXcode()
    {
        calledfrom = "start CallFromXcode";
        for (int waitthatanswerisok = 0; waitthatanswerisok < 30; waitthatanswerisok++)
        {
            if (androidoldurl != Helper.Link_GetURL()) break;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.1f);

        while (gamelistwebview.webView == null) yield return new WaitForSeconds(0.1f);
        while (gamelistwebview.webView._IamLoaded == false) yield return new WaitForSeconds(0.1f);

        if (androidoldurl == Helper.Link_GetURL()) yield break;
        calledfrom = "second CallFromXcode";

        gamelistwebview.urlschemecheckedonce = false;
        bufferme.DeleteKey("current_gamecode");
        overallinterface over = overallinterface.Get_overall();
        if (over != null)
        {
            if (overallinterface.IamInAGame == true)
            {
                calledfrom = "IamInAGame CallFromXcode";
                over.n_scenenames = 0;
                // Empties every stack slot, so startscreen becomes the only entry.
                for (int i = 0; i < over.scenenames.Length; i++) over.scenenames[i] = string.Empty;
                gamelistwebview.urlschemecheckedonce = false;

                PlayerPrefs.SetInt("universallinkurllaunch", 1);

                over.AddSceneToStack("startscreen");
                over.OpenSceneQuick("empty");
            }
            else
            {
                calledfrom = "Not IamInAGame CallX";
                yield return new WaitForSeconds(1.0f);
                gamelistwebview._ForceDeeplink = true;
            }
        }
    }

    /// <summary>
    /// On resume it refreshes HTML version, location and link state, then restarts the check loop.
    /// On pause it records location, clears the link URL and stores the cleared value in
    /// androidoldurl, giving CallFromXcode a baseline to detect a new link.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            gamelistwebview.CompareHTMLVersion();
            location_detector.RestartLocationOniOS();

            gamelistwebview.urlschemecheckedonce = false;
            splashscreen.CreateEmptyHtmlFile();

            calledfrom = "back from Link";


            if (allowfirstboot == false && Helper.Link_GetURL() != "null")   //To not get the splashscreen Call Before we actually are fully resumed.
            {
                PlayerPrefs.SetInt("universallinkurllaunch", 1);
            }

            if (allowfirstboot == true)
            {
                StartCoroutine("CallFromXcode");
            }


            // Stopping and resetting the flag makes StartInternetLoop start a fresh loop, which
            // checks at once instead of finishing the old loop's sleep.
            StopCoroutine("CheckInternetLoop");
            CheckInternetLoopRunning = false;
            StartInternetLoop();

            allowfirstboot = true;
        }
        else
        {
            location_detector.RestartLocationOniOS_Record();
            gamelistwebview.urlschemecheckedonce = false;

            Helper.Link_DeleteURL();
            androidoldurl = Helper.Link_GetURL();
            if (overallinterface.loadedLevelname() == "GameList")
            {
            }

            LastPauseTime = GetSeconds(System.DateTime.Now);
        }
    }


    /// <summary>
    /// BestHTTP callback for file downloads. The title defaults to the HTML name, but a URL outside
    /// the AppGameList index pages is saved under its last path segment, so ".../AppGameList/a.css"
    /// becomes "a.css". Results 0, 1 and 2 from TestInternetFailed are handled as success, failure
    /// and local.
    /// </summary>
    private static void OnRequestDownloadedListFinished(HTTPRequest request, HTTPResponse response)
    {
        bool Loadfile = false;
        string title = gamelistwebview.GetHTMLName();

        if (request.Uri.AbsoluteUri.Contains("AppGameList/" + test_page) == false &&
            request.Uri.AbsoluteUri.Contains("AppGameList/" + prod_page) == false)
        {
            var n = request.Uri.AbsoluteUri.LastIndexOf("/");
            title = request.Uri.AbsoluteUri.Substring(n + 1);
        }

        switch (overallinterface.TestInternetFailed(response, request, "[CH_KCSS]"))
        {
            case 0: //Received successfully

                logger.LogTextWithTime("Index request positive answer", 0);
                if (!System.IO.Directory.Exists((Application.persistentDataPath + "/cacheWelberexLarge")))
                {
                    System.IO.Directory.CreateDirectory((Application.persistentDataPath + "/cacheWelberexLarge"));
                }

                // Front-page responses are always stored under the HTML name, and they release
                // DownloadingHTML only on status 200.
                if (request.Uri.AbsoluteUri.Contains(checkinternet.prod_blob_link) || request.Uri.AbsoluteUri.Contains(checkinternet.test_blob_link))
                {
                    title = gamelistwebview.GetHTMLName();
                    logger.LogTextWithTime("HTML Received", 0);

                    if (response.StatusCode == 200)
                    {
                        System.IO.File.WriteAllText(Application.persistentDataPath + "/cacheWelberexLarge/" + title, response.DataAsText);
                        checkinternet.DownloadingHTML = false;
                        logger.LogTextWithTime("HTML Treated", 0);
                    }
                }
                else
                {
                    if (Loadfile)
                    {
                        logger.LogTextWithTime("Received Binary file:" + title, 0);
                        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/cacheWelberexLarge/" + title, response.Data);
                    }
                    else
                    {
                        if (response.StatusCode == 200)
                        {
                            logger.LogTextWithTime("Received Text file:" + title, 0);
                            System.IO.File.WriteAllText(Application.persistentDataPath + "/cacheWelberexLarge/" + title, response.DataAsText);
                        }
                    }
                }

                checkinternet.HTML_FilesDownloaded--;
                if (checkinternet.HTML_FilesDownloaded == 0)
                {
                    logger.LogTextWithTime("ALL HTML DOWNLOADED", 0);
                }
                break;
            case 1:

                logger.LogTextWithTime("Index request failed answer", 0);

                // On failure, the previous HTML file, if present, is moved back over the current
                // one so a usable page stays cached.
                if (System.IO.File.Exists(gamelistwebview.GetHTMLFileNameOld()))
                {
                    if (System.IO.File.Exists(gamelistwebview.GetHTMLFileName())) System.IO.File.Delete(gamelistwebview.GetHTMLFileName());
                    System.IO.File.Move(gamelistwebview.GetHTMLFileNameOld(), gamelistwebview.GetHTMLFileName());
                }

                checkinternet.HTML_FilesDownloaded--;
                if (checkinternet.HTML_FilesDownloaded == 0)
                {
                    logger.LogTextWithTime("ALL HTML DOWNLOADED WITH FAILURE", 0);
                }
                checkinternet.DownloadingHTML = false;

                break;

            case 2://Local
                break;
        }
    }

    public static string errordisplay = string.Empty;

    /// <summary>
    /// Returns true only inside a game whose scene is not one of those listed; CheckInternetLoop
    /// holds off checking while this is true.
    /// </summary>
    private bool VerifyIfInternetInGame()
    {
        if (overallinterface.IamInAGame == false) return false;
        if (overallinterface.lastloadedlevelname == "game_gps_globalmap") return false;
        if (overallinterface.lastloadedlevelname == "game_challengemap") return false;
        if (overallinterface.lastloadedlevelname == "game_intro") return false;
        if (overallinterface.lastloadedlevelname == "GameList") return false;
        if (overallinterface.lastloadedlevelname == "game_storyboard" && game_storyboard.video_http == true) return false;
        return true;
    }
    /// <summary>
    /// Uses DateTime.Now, a local time, so the result carries the time-zone offset; differences
    /// between two calls are unaffected.
    /// </summary>
    public static double GetMiliseconds(System.DateTime mytime)
    {
        var dt1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        return (mytime - dt1970).TotalMilliseconds;
    }
    public static double GetSeconds(System.DateTime mytime)
    {
        var dt1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        return (mytime - dt1970).TotalSeconds;
    }


    /// <summary>
    /// Each cycle sends a GET to the base URL, switched to https, plus "Check/Get", with no cache,
    /// no retry and a 15 s timeout. It waits for the callback to clear polling, then 0.2 s, then
    /// frame by frame while VerifyIfInternetInGame holds, plus 10 s if DelayCheckUponDownload is
    /// set. When connected, it sleeps up to 30 s (60 × 0.5 s), and up to 240 s more inside a game,
    /// waking early on disconnect. When disconnected, the next check follows almost at once.
    /// </summary>
    private IEnumerator CheckInternetLoop()
    {
        CheckInternetLoopRunning = true;

        while (true)
        {
            polling = true;
            string url = trip_portal.BASEURL.Replace("http:", "https:") + "Check/Get";
            HTTPRequest request = get(Helper.HTTP_Logger(url), OnRequestFinished);
            request.DisableCache = true;
            request.Timeout = TimeSpan.FromSeconds(15);
            request.DisableRetry = true;
            request.Send();
            logger.LogTextWithTime("CHECK/GET LAUNCHED", 0);

            while (polling == true) yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.2f);


            while (this.VerifyIfInternetInGame() == true) yield return null;
            if(DelayCheckUponDownload) yield return new WaitForSeconds(10.0f);

            if (connected == true)
            {
                for(int i=0;i<60;i++)
                {
                    yield return new WaitForSeconds(0.5f);
                    if(! connected) break;
                }
                if(overallinterface.IamInAGame == true)
                {
                    for(int i=0;i<480;i++)
                    {
                        yield return new WaitForSeconds(0.5f);
                        if(! connected) break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Success counts as connected only if the body contains the expected marker text. A change
    /// from disconnected to connected resets the stats poll timers and requests the leaderboard. A
    /// local result leaves connected unchanged.
    /// </summary>
    private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        bool oldconnectiontestvalue = connectiontestedonce;
        connectiontestedonce = true;
        polling = false;

        switch (overallinterface.TestInternetFailed(response, request, "[CH_K]"))
        {
            case 0:

                if (response.DataAsText.Contains("joo is aliv"))
                {
                    logger.LogTextWithTime("CHECK/GET BACK AS CONNECTED", 0);

                    if (connected == false)
                    {
                        globalescenefader.lastsavedstats = 0;
                        ServerConnector.last_playerstats_poll = 0;
                        ServerConnector.RequestLeaderboardFromServer();
                    }

                    connected = true;
                }
                else
                {
                    connected = false;
                }
                break;
            case 1: //Failed
                logger.LogTextWithTime("CHECK/GET BACK AS NOT CONNECTED", 0);
                connected = false;
                break;

            case 2: //Local
                break;
        }
    }

    private void SendConnectionStatusToWebPage(bool status)
    {
        // Returns quietly when the game list holder is not in the loaded scene.
        GameObject netwebpage = GameObject.Find("GameListScriptHolder");
        if (netwebpage == null) return;
         
        GameDetailsManager managerscript = netwebpage.GetComponent <GameDetailsManager>();
        managerscript.SendAppStatus();
    }

    /// <summary>
    /// The falling arrays hold the positions and per-tile steps of 20 screenshot tiles, 4 columns
    /// by 5 rows, indexed as j + i*4.
    /// </summary>
    static public bool TakeScreenShot = false;
    static public Texture2D ScreenShot = null;
    static public int screenshotdrawingtype = 0;
    public static float[] falling_x = new float[20];
    public static float[] falling_y = new float[20];
    public static float[] dfalling_x = new float[20];
    public static float[] dfalling_y = new float[20];

    /// <summary>
    /// Waits for the end of the frame so ReadPixels copies a finished frame, then resets the
    /// overlay position, opacity and draw type. Tile starts form a grid: on a 1080×1920 screen,
    /// tile 6 (i=1, j=2) starts at (540, 384). Horizontal steps come from an integer Range(0,100),
    /// giving -5.0 to 4.9. Vertical steps are the row base (-4.0 rising 0.8 per row) plus 0 to 9.9.
    /// </summary>
    private IEnumerator TakeScreenNow()
    {
        if (ScreenShot != null) Destroy(ScreenShot);

        yield return new WaitForEndOfFrame();

        checkinternet.xpos = 0;
        checkinternet.ypos = 0;
        checkinternet.transcol = 1.0f;
        checkinternet.screenshotdrawingtype = 0;
        // RGB24 stores no alpha, so overlay transparency comes only from GUI.color.
        ScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ScreenShot.Apply();

        float inypos = 0;
        for (int i = 0; i < 5; i++)
        {
            float inxpos = 0;
            for (int j = 0; j < 4; j++)
            {
                falling_x[j + i * 4] = inxpos;
                inxpos += Screen.width / 4.0f;
                falling_y[j + i * 4] = inypos;
            }
            inypos += Screen.height / 5.0f;
        }

        inypos = -4.0f;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                dfalling_x[j + i * 4] = UnityEngine.Random.Range(0, 100);
                dfalling_x[j + i * 4] = (-50f + dfalling_x[j + i * 4]) / 10f;
                dfalling_y[j + i * 4] = inypos + UnityEngine.Random.Range(0, 100) / 10f;
            }
            inypos += 0.8f;
        }


        if (overallinterface.lastloadedlevelname == "game_photo" || overallinterface.lastloadedlevelname == "game_photo" || overallinterface.lastloadedlevelname == "game_photo")
        {
            Handheld.StartActivityIndicator();
            wasindicator = 1;
        }
        else
        {
            wasindicator = 0;
        }
    }

    int wasindicator = 0;
    /// <summary>
    /// While a screenshot exists it is drawn every GUI pass, tinted grey when the activity
    /// indicator was started. Type 0 draws it whole at xpos/ypos; type 1 draws the 20 tiles at
    /// their falling positions. Without a screenshot, wasindicator counts up and wraps to 0 after
    /// passing 4.
    /// </summary>
    void OnGUI()
    {
        if (ScreenShot != null)
        {
            if (wasindicator == 0) GUI.color = new Color(1, 1, 1, checkinternet.transcol);
            else GUI.color = new Color(0.5f, 0.5f, 0.5f, checkinternet.transcol);
            switch (screenshotdrawingtype)
            {
                default:
                    GUI.DrawTexture(new Rect(checkinternet.xpos, checkinternet.ypos, Screen.width, Screen.height), checkinternet.ScreenShot);
                    break;
                case 1:
                    float take_x = Screen.width / 4f;
                    float take_y = Screen.height / 5f;
                    for (int i = 0; i < 5; i++)
                    {
                        float ygen = (float)i * (1.0f / 5f);
                        for (int j = 0; j < 4; j++)
                        {
                            float xgen = (float)j * (1.0f / 4f);
                            // Texture coordinates start at the bottom, so row i=0 samples v from
                            // 0.8 to 1.0, the top fifth of the capture.
                            GUI.DrawTextureWithTexCoords(new Rect(falling_x[j + i * 4], falling_y[j + i * 4], take_x, take_y),
                                checkinternet.ScreenShot,
                                new Rect(xgen, (1.0f - (1.0f / 5.0f)) - ygen, 1.0f / 4.0f, 1.0f / 5.0f));
                        }
                    }
                    break;
            }
        }
        else
        {
            wasindicator++;
            if (wasindicator > 4) wasindicator = 0;
        }
    }


    static double starttime;
    static bool PingDownloadSpeedbusy = false;
    static OnRequestFinishedDelegate zu;
    /// <summary>
    /// The busy flag allows one ping at a time and is cleared on result 0 or 1. This shares polling
    /// with CheckInternetLoop, and the delegate is cached in zu on first use.
    /// </summary>
    public static void PingDownloadSpeed()
    {
        if (PingDownloadSpeedbusy == true) return;
        PingDownloadSpeedbusy = true;

        polling = true;
        string url = trip_portal.BASEURL.Replace("http:", "https:") + "Check/Get";
        Uri useruri = Helper.HTTP_Logger(url);
        if (zu == null) zu = OnRequestFinishedGet;
        HTTPRequest request = get(useruri, zu);
        starttime = GetMiliseconds(System.DateTime.Now);
        request.DisableCache = true;
        request.Timeout = TimeSpan.FromSeconds(15);
        request.DisableRetry = true;
        request.Send();
        logger.LogTextWithTime("CHECK/GET PingDownloadSpeed LAUNCHED", 0);
    }

    /// <summary>
    /// Maps the round-trip time in milliseconds to a target buffer in bytes, then blends three
    /// parts target with one part current. At 350 ms the target is 2097152; with a current 1048576
    /// the result is (6291456 + 1048576) / 4 = 1835008.
    /// </summary>
    private static void OnRequestFinishedGet(HTTPRequest request, HTTPResponse response)
    {
        polling = false;
        switch (overallinterface.TestInternetFailed(response, request, "[CH_K]"))
        {
            case 0:
                PingDownloadSpeedbusy = false;
                if (response.DataAsText.Contains("joo is aliv"))
                {
                    var difference = GetMiliseconds(System.DateTime.Now) - starttime;
                    var whattovary = (double)overallinterface.DownLoadBufferMax;
                    double Target = 1024.0 * 24.0;
                    if (difference < 200.0) Target = 1024.0 * 1024.0 * 8.0;
                    if (difference >= 200.0 && difference < 300.0) Target = 1024.0 * 1024.0 * 4.0;
                    if (difference >= 300.0 && difference < 400.0) Target = 1024.0 * 1024.0 * 2.0;
                    if (difference >= 400.0 && difference < 600.0) Target = 1024.0 * 1024.0 * 1.0;
                    if (difference >= 600.0 && difference < 800.0) Target = 1024.0 * 800.0;
                    if (difference >= 800.0 && difference < 1200.0) Target = 1024.0 * 512.0;
                    if (difference >= 1200.0 && difference < 1800.0) Target = 1024.0 * 256.0;
                    if (difference >= 1800.0 && difference < 2100.0) Target = 1024.0 * 48.0;
                    if (difference >= 2100.0 && difference < 2500.0) Target = 1024.0 * 16.0;
                    if (difference >= 2500.0 && difference < 3000.0) Target = 1024.0 * 2.0;
                    if (difference >= 3000.0) Target = 1024.0 * 4.0;
                    Target = (Target * 3.0 + whattovary) / 4.0;
                    overallinterface.DownLoadBufferMax = (int)Target;
                }
                break;
            case 1:
                PingDownloadSpeedbusy = false;
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// Returns a new dictionary, empty but not null when no login token is stored. BestHTTPHeader
    /// and UniWebViewHeader set the same header on their own objects.
    /// </summary>
    public static Dictionary<string, string> WWWHeader()
    {
        Dictionary<string,string> retheader = new Dictionary<string, string>();

        if(bufferme.HasKey("login_token"))
        {
            retheader.Add("AuthorizationToken", bufferme.GetString("login_token"));
        }
      
        return retheader;
    }


    public static void BestHTTPHeader(HTTPRequest request)
    {
        if(bufferme.HasKey("login_token"))
        {
            request.SetHeader("AuthorizationToken", bufferme.GetString("login_token"));
        }
      
    }

    public static void UniWebViewHeader(UniWebView wv)
    {
        if(bufferme.HasKey("login_token"))
        {
            wv.SetHeaderField("AuthorizationToken", bufferme.GetString("login_token"));
        }
    }

    public static string Token()
    {
        // Null, not an empty string, signals that no token is stored.
        if (!bufferme.HasKey("login_token")) return null;
        return bufferme.GetString("login_token");
    }
    /// <summary>
    /// Thin wrappers around BestHTTP request constructors; the caller must still set options and
    /// call Send.
    /// </summary>
    public static HTTPRequest get(Uri uri, OnRequestFinishedDelegate del)
    {
        return new HTTPRequest(uri, del);
    }

    public static HTTPRequest put(Uri uri, OnRequestFinishedDelegate del)
    {
        return new HTTPRequest(uri, HTTPMethods.Put, del);
    }

    public static HTTPRequest post(Uri uri, OnRequestFinishedDelegate del)
    {
        return new HTTPRequest(uri, HTTPMethods.Post, del);
    }

    public static HTTPRequest head(Uri uri, OnRequestFinishedDelegate del)
    {
        return new HTTPRequest(uri, HTTPMethods.Head, del);
    }
}
