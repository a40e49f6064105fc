/*
 * Runs the main game-list screen as a local HTML page inside a UniWebView that lives on across
 * scene loads. The page is a cached template (dlgamelistv1.html) that MergeLocalDLHTMLWithJS
 * copies to index.html, next to an appInitData.js file that carries location, login token, admin
 * and reset flags, the downloaded games list, search results and an optional game to open. Start
 * waits for the template, merges it, then either creates the persistent web view or reuses the
 * existing one and destroys its own object. Messages from the page and universal links both go
 * through DecodeIncommingCommands, which opens scenes, search, rewards or game details. Static
 * fields carry one-shot requests such as mergegameid, detailsForRedirect and forcedreload between
 * scenes and into the next merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Ionic.Zip;
using MiniJSON;
using UnityEngine;

public class gamelistwebview : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and every static helper; it is created once in Start and kept under
    /// the DontDestroyOnLoad root "permanent_webview".
    /// </summary>
    public static UniWebView webView;

    private static GameObject webViewGameObject;

    /// <summary>
    /// Set to true in Awake once this screen has run.
    /// </summary>
    public static bool IAM;

    /// <summary>
    /// One-shot request picked up by Update, which clears it and starts GoRefresh2.
    /// </summary>
    public static bool forcedreload;

    public static bool forcedsimplereload;

    /// <summary>
    /// Raw JSON inserted unquoted as redirectDetailsJson in the next merge and cleared right after,
    /// so it must already be valid JavaScript.
    /// </summary>
    public static string detailsForRedirect;

    public static bool dontmerge;

    /// <summary>
    /// Game id taken from login_sequence in Awake and used as a Guid when a pending login-to-play
    /// resumes.
    /// </summary>
    private string AutoDownload = string.Empty;

    private checkinternet myinternet;

    private bool lastconnected;

    /// <summary>
    /// Scene that the Goto_gameloader helpers go back to.
    /// </summary>
    public static string backjump = "GameList";

    /// <summary>
    /// While true, OnReceivedMessage ignores every message from the page; it is set before leaving
    /// for another scene and cleared when Start shows the view.
    /// </summary>
    public static bool webviewrequestedunity = false;

    public static GameObject webViewFather;

    private GameObject allwhite;

    private GameObject bluescreen;

    /// <summary>
    /// Blocks GoRefresh, GoRefresh2 and the distance check while Start is still setting up.
    /// </summary>
    private bool refreshillegal;

    public static bool LoginToDownloadPressed;

    /// <summary>
    /// Set by the first message from the page; after that CheckScheme no longer acts on the launch
    /// link and pausing the app unloads the list.
    /// </summary>
    public static bool urlschemecheckedonce = false;

    public static bool displaydebugs = false;

    public static bool _ForceDeeplink = false;

    /// <summary>
    /// Only follows overallinterface.IamInAGame: it becomes true on the first frame in a game and
    /// false once out of it.
    /// </summary>
    private bool CleanedCache;

    public static bool friendsrequested;

    /// <summary>
    /// Time.time of the next location check; Update pushes it 60 s ahead on each check.
    /// </summary>
    private float updatetime;

    /// <summary>
    /// Position at the last merge or check, used as the baseline for the 1 km refresh rule.
    /// </summary>
    public static float oldmyLatitude;

    public static float oldmyLongitude;

    public static bool allowpositionchanging;

    /// <summary>
    /// Game the next merge should open; cleared by every merge and dropped if the game is no longer
    /// in the game list.
    /// </summary>
    public static string mergegameid;

	/// <summary>
	/// Shared stem for the template, its backup and its version file, e.g. dlgamelistv1.html,
	/// dlgamelistv1old.html and dlgamelistv1.txt.
	/// </summary>
	public static string GetHTMLBasicName()
	{
		return "dlgamelistv1";
	}

	public static string GetHTMLName()
	{
        return GetHTMLBasicName() + ".html";
	}

	public static string GetJSFileName()
	{
		return Application.persistentDataPath + "/cacheWelberexLarge/appInitData.js";
	}

	/// <summary>
	/// Deletes the merged index.html and appInitData.js; Start rebuilds them when index.html is
	/// missing.
	/// </summary>
	public static void RequestRenewIndex()
	{
		if (File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/index.html"))
		{
			File.Delete(Application.persistentDataPath + "/cacheWelberexLarge/index.html");
		}
		if (File.Exists(GetJSFileName()))
		{
			File.Delete(GetJSFileName());
		}
	}

	/// <summary>
	/// Returns true only when the saved version text equals Application.version; any mismatch or
	/// missing file also deletes the merged page so it is rebuilt from the current template.
	/// </summary>
	public static bool CompareHTMLVersion()
	{
		if (File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/"+ GetHTMLBasicName() +".txt"))
		{
			string text = File.ReadAllText(Application.persistentDataPath + "/cacheWelberexLarge/" + GetHTMLBasicName() + ".txt");
			string text2 = Application.version.ToString();
			logger.LogText("CompareHTMLVersion saved:" + text + "  appversion:" + text2);
			if (text == text2)
			{
				return true;
			}
		}
		else
		{
			logger.LogText("CompareHTMLVersion File not present");
		}
		RequestRenewIndex();
		return false;
	}

	/// <summary>
	/// Writes the current app version next to the template so CompareHTMLVersion can later spot a
	/// page built by another app version.
	/// </summary>
	public static void MakeHTMLFileVersion()
	{
		if (File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/" + GetHTMLBasicName() + ".txt"))
		{
			File.Delete(Application.persistentDataPath + "/cacheWelberexLarge/" + GetHTMLBasicName() + ".txt");
		}
		string text = Application.version.ToString();
		File.WriteAllText(Application.persistentDataPath + "/cacheWelberexLarge/" + GetHTMLBasicName() + ".txt", text);
		logger.LogText("MakeHTMLFileVersion:" + text);
	}

	public static string GetHTMLFileName()
	{
		return Application.persistentDataPath + "/cacheWelberexLarge/" + GetHTMLName();
	}

	public static string GetHTMLFileNameOld()
	{
        return Application.persistentDataPath + "/cacheWelberexLarge/" + GetHTMLBasicName() + "old.html";
	}

	/// <summary>
	/// Removes the DownloadedGamesList page and its old copy from the cache folder.
	/// </summary>
	public static void DeleteOldHtmlFiles()
	{
		if (File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/DownloadedGamesList.html"))
		{
			File.Delete(Application.persistentDataPath + "/cacheWelberexLarge/DownloadedGamesList.html");
		}
		if (File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/DownloadedGamesListold.html"))
		{
			File.Delete(Application.persistentDataPath + "/cacheWelberexLarge/DownloadedGamesListold.html");
		}
	}

	/// <summary>
	/// Runs before Start: it sets up the debug window, takes over the pending game id and records
	/// the GPS baseline.
	/// </summary>
	private void Awake()
	{
		GameObject gameObject = Helper.FindInChildren(GameObject.Find("Main Canvas"), "mywindow");
		if (debugwindow.Visible)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
		rewardspopup.eogreward = false;
		AutoDownload = login_sequence.loggingcurrentgameid;
		// Cleared so the pending game id is used only once.
		login_sequence.loggingcurrentgameid = string.Empty;
		rewardScript.CameFromHTML = false;
		texturestack.ClearTextureStackAll();
		allwhite = GameObject.Find("allwhite");
		webViewFather = GameObject.Find("permanent_webview");
		InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
		float lat = gPSSmoothValues.lat;
		float lon = gPSSmoothValues.lon;
		oldmyLatitude = lat;
		oldmyLongitude = lon;
		// No persistent web view yet, so a full-size blue cover replaces the white background
		// until the page first loads.
		if (webViewFather == null)
		{
			allwhite.SetActive(false);
			bluescreen = (Instantiate(Resources.Load("Scene_Parts/common/bluescreen", typeof(GameObject))) as GameObject);
			bluescreen.name = "bluescreen";
			bluescreen.transform.SetParent(allwhite.transform.parent);
			RectTransform component = bluescreen.GetComponent<RectTransform>();
			// Zero offsets on both corners stretch the cover over its whole parent.
			component.offsetMin = new Vector2(0f, 0f);
			component.offsetMax = new Vector2(0f, 0f);
			component.localScale = Vector3.one;
		}
		IAM = true;
		logger.LogTextWithTime("GAMELIST AWAKE");
		game_loader.DeleteSettings();
	}

	/// <summary>
	/// Sets IP_Location_detected after 7 s.
	/// </summary>
	private IEnumerator SecurityIP()
	{
		yield return new WaitForSeconds(7f);
		bufferme.SetInt("IP_Location_detected", 1);
	}

	/// <summary>
	/// After 5 s, moves the backup template back into place if no new one has arrived, which also
	/// ends the wait loop in Start.
	/// </summary>
	private IEnumerator Security()
	{
		yield return new WaitForSeconds(5f);
		if (File.Exists(GetHTMLFileNameOld()))
		{
			logger.LogTextWithTime("Trying to copy old as normal");
			if (!File.Exists(GetHTMLFileName()))
			{
				File.Move(GetHTMLFileNameOld(), GetHTMLFileName());
			}
			if (File.Exists(GetHTMLFileName()))
			{
				logger.LogTextWithTime("Seems well copied");
			}
		}
		else
		{
			logger.LogTextWithTime("No old found");
		}
	}

	/// <summary>
	/// Every 0.3 s, asks checkinternet for the template until the file exists, unless a download or
	/// download loop is already running.
	/// </summary>
	private IEnumerator Fetch()
	{
		while (!File.Exists(GetHTMLFileName()))
		{
			if (myinternet != null && !checkinternet.DownloadingHTML && !checkinternet.RequestDownLoadLoopstarted)
			{
				myinternet.InterRequestFileNow();
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// Returns true and opens the needinternet scene only once a connection test has run, the
	/// device is offline and neither the template nor its backup exists.
	/// </summary>
	private bool InternetBranch()
	{
		if (myinternet.connectiontestedonce && !myinternet.connected && !File.Exists(GetHTMLFileName()) && !File.Exists(GetHTMLFileNameOld()))
		{
			overallinterface.Get_overall().OpenSceneQuick("needinternet");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Coroutine: makes sure the template exists and is merged, then shows the web view, creating
	/// it on the first visit or reusing the persistent one later.
	/// </summary>
	private IEnumerator Start()
	{
        if (displaydebugs)
            Debug.Log("WEBVIEW 1");
		// A reused view parked on an emptyhtml page is shown right away while the rest runs.
		if ((bool)webView && webView.url.Contains("emptyhtml"))
		{
			webView.Show();
		}

		bufferme.DeleteKey("gamestarted_reboot");
		logger.LogTextWithTime("GAMELIST START");
		GameObject oobj = overallinterface.GetOver();
		if (oobj != null)
		{
			myinternet = oobj.GetComponent<checkinternet>();
			overallinterface overallinterface = oobj.GetComponent<overallinterface>();
			overallinterface.autodownload = false;
			if (displaydebugs)
				Debug.Log("WEBVIEW 2");
		}

		if (displaydebugs)
			Debug.Log("WEBVIEW 3");

		refreshillegal = true;
		// Template present: merge only when index.html is missing, for example after
		// RequestRenewIndex.
		if (File.Exists(GetHTMLFileName()))
		{
			if (displaydebugs)
				Debug.Log("WEBVIEW 4");
			if (!File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/index.html"))
			{
				if (displaydebugs)
					Debug.Log("WEBVIEW 5");
				MergeLocalDLHTML();
			}
			logger.LogTextWithTime("HTML EXISTS");
		}
		else
		{
			logger.LogTextWithTime("START WAITING FOR HTML FILE");
			if (File.Exists(GetHTMLFileNameOld()))
			{
				StartCoroutine("Security");
			}
			StartCoroutine("Fetch");
			// Polls every 0.25 s; the coroutine stops if InternetBranch sends the user to the
			// needinternet scene.
			while (!File.Exists(GetHTMLFileName()))
			{
				yield return new WaitForSeconds(0.25f);
				if (InternetBranch())
				{
					yield break;
				}
			}
			StopCoroutine("Security");
			StopCoroutine("Fetch");
			logger.LogTextWithTime("END WAITING FOR HTML FILE");
			// When a login-to-download is pending the merge is left to ShowNewHome below, which
			// merges without the 3 s throttle.
			if (!LoginToDownloadPressed)
			{
				MergeLocalDLHTML();
			}
		}

		if (displaydebugs)
			Debug.Log("WEBVIEW 6");

		webViewFather = GameObject.Find("permanent_webview");
		// First visit: builds the persistent web view and moves this component under it so its
		// coroutines and callbacks live on across scenes.
		if (webViewFather == null)
		{
			logger.LogTextWithTime("NEW WEBVIEW REQUESTED");
			webViewFather = new GameObject("permanent_webview");
			webViewGameObject = new GameObject("WebView");
			webViewGameObject.transform.SetParent(webViewFather.transform);
			gameObject.transform.SetParent(webViewGameObject.transform);
			PIHelper.DontDestroyOnLoad(webViewFather);
			webView = webViewGameObject.AddComponent<UniWebView>();
			webView.OnLoadComplete += OnLoadComplete;
			webView.OnReceivedMessage += OnReceivedMessage;
			webView.SetShowSpinnerWhenLoading(false);
			if (debugwindow.Visible)
			{
				// Leaves 200 px at the top free for the debug window.
				webView.insets = new UniWebViewEdgeInsets(200, 0, 0, 0);
			}
			else
			{
				webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
			}
			webView.toolBarShow = false;
			webView.AddPermissionRequestTrustSite("http://taltano.com");
			ShowNewHome();
			webviewrequestedunity = false;
			// Fallback that reveals the view after 2.5 s even if OnLoadComplete never fires.
			StartCoroutine("WaitOneMoreSecond");
			webView.Show();
			if (LoginToDownloadPressed)
			{
				Debug.Log("LoginToDownloadPressed");
				LoginToDownloadPressed = false;
				if (StaticHelper.isLoginToPlayActive)
				{
                    StaticHelper.isLoginToPlayActive = false;
					GameDetailsManager gameDetailsManager = UnityEngine.Object.FindObjectOfType<GameDetailsManager>();
					gameDetailsManager.UpdateJavascript("play");
					// Resumes the game the user wanted to play before logging in; AutoDownload
					// must hold a Guid string here.
					StaticHelper.AutoPlayGame(new System.Guid(AutoDownload), localization.GetLanguage(), UnityEngine.Object.FindObjectOfType<GameDetailsManager>().downloadItem);
				}
			}
		}
		else
		{
			// Later visit: the existing view and its component are reused and this scene's copy is
			// destroyed at the end of the branch.
			if (displaydebugs)
				Debug.Log("WEBVIEW 7");
			GameDetailsManager.ReLoadGameDetails();
			GameObject scriptHolder = Helper.FindInChildren(webViewFather, "GameListScriptHolder");
			gamelistwebview gamelistwebview = scriptHolder.GetComponent<gamelistwebview>();
			// The launch link check runs on the persistent component, since this one is about to
			// be destroyed.
			gamelistwebview.StartCoroutine("CheckScheme");
			logger.LogTextWithTime("EXISTING WEBVIEW REQUESTED");
			webViewGameObject = Helper.FindInChildren(webViewFather, webView.name);
			webViewGameObject.SetActive(true);
			if (displaydebugs)
				Debug.Log("WEBVIEW 8");
			// Saved now because the branch below clears LoginToDownloadPressed, and the auto-play
			// further down still needs to know a login was pending.
			bool loginToPlayPending = LoginToDownloadPressed;

			if (webView.url.Contains("emptyhtml"))
			{
				if (displaydebugs)
					Debug.Log("WEBVIEW 9 ReloadGameDetailsBlock !!!!!");
				// Clearing the throttle and time makes sure the next MergeLocalDLHTML call is not
				// skipped.
				lastMergeLocalDLHTML = 0f;
				GameDetailsManager.ReloadGameDetailsBlock = 2;
                ShowNewHome();
			}
			else
			{
				if (displaydebugs)
					Debug.Log("WEBVIEW 10");
				if (LoginToDownloadPressed)
				{
					if (displaydebugs)
						Debug.Log("WEBVIEW 11");

                    Debug.Log("--- LoginToDownloadPressed");
					LoginToDownloadPressed = false;
					if (mergegameid != null)
					{
                        Debug.Log("mergegameid:" + mergegameid);
					}
					if (LoginToDownloadPressed)
					{
                        Debug.Log("gamelistwebview.LoginToDownloadPressed:" + LoginToDownloadPressed);
					}
					if (login_sequence.loggingcurrentgameid != string.Empty)
					{
                        Debug.Log("login_sequence.loggingcurrentgameid:" + login_sequence.loggingcurrentgameid);
					}
					ShowNewHome();
				}
			}

			if (displaydebugs)
				Debug.Log("WEBVIEW 12");

			webView.SetShowSpinnerWhenLoading(false);
			if (bluescreen != null && bluescreen.activeInHierarchy)
			{
				if (bluescreen != null)
				{
					bluescreen.SetActive(false);
				}
				allwhite.SetActive(true);
			}
			webView.Show();
			if (loginToPlayPending)
			{
				LoginToDownloadPressed = false;
				if (StaticHelper.isLoginToPlayActive)
				{
                    StaticHelper.isLoginToPlayActive = false;
					GameDetailsManager gameDetailsManager2 = UnityEngine.Object.FindObjectOfType<GameDetailsManager>();
					gameDetailsManager2.UpdateJavascript("play");
					StaticHelper.AutoPlayGame(new System.Guid(AutoDownload), localization.GetLanguage(), UnityEngine.Object.FindObjectOfType<GameDetailsManager>().downloadItem);
				}
			}
			webviewrequestedunity = false;
			refreshillegal = false;
			// Unity stops a destroyed object's coroutines, so in this branch the lines after the 2
			// s wait below do not run.
			UnityEngine.Object.Destroy(gameObject);
		}
		refreshillegal = false;
		logger.LogTextWithTime("HTML WEB PAGE CALLED");
		if (myinternet != null)
		{
			lastconnected = myinternet.connected;
		}
		yield return new WaitForSeconds(2f);
		overallinterface.HandleAllTheseOnce();
	}

	/// <summary>
	/// Runs a deep link on request from elsewhere by setting _ForceDeeplink; it is read once per
	/// frame from Update.
	/// </summary>
	private void ForcedDeeplink()
	{
		if (_ForceDeeplink)
		{
			_ForceDeeplink = false;
			string command = Helper.Link_GetValueInString("command");
			string gameid = Helper.Link_GetValueInString("gameid");
			// The game id may arrive as gameid or gameId in the link.
			if (gameid == string.Empty)
			{
				gameid = Helper.Link_GetValueInString("gameId");
			}
			DecodeIncommingCommands(command, "gameId", gameid);
		}
	}

	/// <summary>
	/// Checks the launch link every 0.1 s for up to 500 rounds (about 50 s), but only until the
	/// page sends its first message.
	/// </summary>
	private IEnumerator CheckScheme()
	{
		for (int i = 0; i < 500; i++)
		{
			yield return new WaitForSeconds(0.1f);
			if (!urlschemecheckedonce)
			{
				checkinternet.calledfrom = "bu " + PlayerPrefs.GetInt("universallinkurllaunch");
				if (PlayerPrefs.HasKey("universallinkurllaunch") && Helper.Link_GetURL() != "null")
				{
					checkinternet.calledfrom = "Before Command";
					string command = Helper.Link_GetValueInString("command");
					// The link helpers give the text "null" for a missing value, so "null" is
					// compared as text.
					if (command != "null")
					{
						bool gameidfound = false;
						// Waits for the saved full game list and for the server list before
						// checking the id.
						while (!File.Exists(Application.persistentDataPath + "/fgl.dat"))
						{
							yield return new WaitForSeconds(0.2f);
						}
						bool urlschemereturned = false;
						string gameid = Helper.Link_GetValueInString("gameid");
						if (gameid == string.Empty)
						{
							gameid = Helper.Link_GetValueInString("gameId");
						}
						while (ServerConnector.completelist == null)
						{
							yield return new WaitForSeconds(0.2f);
						}
						// Search commands and links without a game id need no match; any other id
						// must be in ServerConnector.completelist, otherwise the outer loop tries
						// again next round.
						if (command == "s")
						{
							gameidfound = true;
						}
						else if (gameid == "null")
						{
							gameidfound = true;
						}
						else
						{
							foreach (IDictionary currentLevel in ServerConnector.completelist)
							{
								if (gameid == (string)currentLevel["Id"])
								{
									gameidfound = true;
								}
							}
						}
						if (gameidfound)
						{
							if (gameid != "null")
							{
								bufferme.SetString("current_gamecode", gameid);
							}
							else
							{
								bufferme.DeleteKey("current_gamecode");
							}
							checkinternet.calledfrom = "gamefound";
							// gamedetails links start a download automatically, but only for a
							// logged-in user.
							if (command.Contains("gamedetails") && bufferme.HasKey("login_token"))
							{
								overallinterface.Get_overall().autodownload = true;
							}
							if (gameid == "null")
							{
								urlschemereturned = DecodeIncommingCommands(command);
							}
							else
							{
								urlschemereturned = DecodeIncommingCommands(command, "gameId", gameid);
							}
							// The link decides what is shown, so the 2.5 s fallback no longer
							// forces the list into view.
							StopCoroutine("WaitOneMoreSecond");
							if (urlschemereturned)
							{
								// Once a command is handled the coroutine parks here, so it never
								// reaches another round.
								while (true)
								{
									yield return null;
								}
							}
							yield break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Fallback started by Start: after 2.5 s swaps the blue cover for the white background and
	/// shows the view.
	/// </summary>
	private IEnumerator WaitOneMoreSecond()
	{
		yield return new WaitForSeconds(2.5f);
		if (bluescreen != null && bluescreen.activeInHierarchy)
		{
			if (bluescreen != null)
			{
				bluescreen.SetActive(false);
			}
			allwhite.SetActive(true);
		}
		webView.Show();
	}

	/// <summary>
	/// Each frame: forced deep links, friend requests, game-state tracking, forced reloads and a
	/// location check once a minute.
	/// </summary>
	private void Update()
	{
		ForcedDeeplink();
		if (friendsrequested)
		{
			friendsrequested = false;
			ShowFriends();
		}
		// Back on the game list with the web view showing means the player has left the game.
		if (overallinterface.lastloadedlevelname == "GameList" && webView != null && !webView._IamHidden && overallinterface.IamInAGame)
		{
			overallinterface.IamInAGame = false;
		}
		if (!CleanedCache)
		{
            if (overallinterface.IamInAGame)
            {
                CleanedCache = true;
            }
		}
		else
		{
            if (!overallinterface.IamInAGame)
            {
                CleanedCache = false;
            }
		}
		if (forcedreload)
		{
			forcedreload = false;
			logger.LogText("GoRefresh2 forcedreload");
			StartCoroutine("GoRefresh2");
		}
		// The baseline moves on every check, so only moves of more than 1000 m within one 60 s
		// interval count; 600 m a minute never causes a refresh.
		if (allowpositionchanging && Time.time > updatetime)
		{
			updatetime = Time.time + 60f;
			if (!refreshillegal && File.Exists(GetHTMLFileName()))
			{
				InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
				float lat = gPSSmoothValues.lat;
				float lon = gPSSmoothValues.lon;
				double num = CalculateDistance(lat, lon, oldmyLatitude, oldmyLongitude);
				if (num > 1000.0)
				{
					logger.LogText("GoRefresh distance");
					StartCoroutine("GoRefresh");
				}
				oldmyLatitude = lat;
				oldmyLongitude = lon;
			}
		}
	}

	/// <summary>
	/// On every successful page load: removes the blue cover and starts a new launch link check.
	/// </summary>
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		if (success)
		{
			logger.LogTextWithTime("WEBVIEW OnLoadCompleted");
			if (bluescreen != null && bluescreen.activeInHierarchy)
			{
				StopCoroutine("WaitOneMoreSecond");
				// The cover stays up if the template file is gone, so the blue screen stays behind
				// the view.
				if (File.Exists(GetHTMLFileName()))
				{
					if (bluescreen != null)
					{
						bluescreen.SetActive(false);
					}
					allwhite.SetActive(true);
				}
				webView.Show();
			}
			StartCoroutine("CheckScheme");
		}
	}

	/// <summary>
	/// Gives the same result for every orientation: 200 px at the top when the debug window is
	/// visible, otherwise none.
	/// </summary>
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
	{
		if (orientation == UniWebViewOrientation.Portrait)
		{
			if (debugwindow.Visible)
			{
				return new UniWebViewEdgeInsets(200, 0, 0, 0);
			}
			return new UniWebViewEdgeInsets(0, 0, 0, 0);
		}
		if (debugwindow.Visible)
		{
			return new UniWebViewEdgeInsets(200, 0, 0, 0);
		}
		return new UniWebViewEdgeInsets(0, 0, 0, 0);
	}

	/// <summary>
	/// Returns true when the command was handled and the page was hidden or left; rewardredeem
	/// sends its request but still returns false.
	/// </summary>
	private bool DecodeIncommingCommands(string command, string fullcommand = "", string gameid = "", string rewardid = "")
	{
		checkinternet.calledfrom = "DecodeIncommingCommands " + command;
		if (command == "s")
		{
			// Search clears any game redirect and rebuilds the page before the search panel takes
			// over.
			bufferme.DeleteKey("current_gamecode");
			mergegameid = string.Empty;
			detailsForRedirect = null;
			MergeLocalDLHTMLWithJS();
			webView.Hide();
			webView.Stop();
			string text = Helper.Link_GetURL();
			int num = text.IndexOf("=s&");
			// Takes the search query after "=s&", e.g. "...command=s&term=x" gives "term=x"; with
			// no match the query is empty.
			text = (num >= 0) ? text.Substring(num + 3) : string.Empty;
			UnityEngine.Object.FindObjectOfType<SearchOptionsScript>().SearchCall(text);
			// Removes the launch link so the search is not run again on the next check.
			PlayerPrefs.DeleteKey("universallinkurllaunch");
			return true;
		}
		if (command == "rewardredeem")
		{
            Debug.Log("rewardredeem");
			bufferme.SetString("current_rewardid", rewardid);
			// Asks for the user's reward list; OnRewardRequestFinished picks out the reward saved
			// in current_rewardid.
			string url = trip_portal.BASEURL + "Reward/userrewardslist?UserId=" + WWW.EscapeURL(bufferme.GetString("current_userid")) + "&BrandName=" + BrandData.BrandPreciseName;
			Uri advlink = Helper.HTTP_Logger(url);
			BestHTTP.HTTPRequest currentRequest = checkinternet.@get(advlink, OnRewardRequestFinished);
			checkinternet.BestHTTPHeader(currentRequest);
			currentRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
			currentRequest.Send();
		}
		if (command == "gotoeditprofile")
		{
			ShowEditProfile();
			return true;
		}
		if (command == "gotorateourapp")
		{
			ShowRateOurApp();
			return true;
		}
		if (command == "gotosendusfeedback")
		{
			ShowSendUsFeedback();
			return true;
		}
		if (command == "gamedetails")
		{
			CallDeeplink();
			return true;
		}
		if (command == "gamedetailsprotected")
		{
			CallDeeplink();
			return true;
		}
		if (command == "searchrequest")
		{
            bufferme.DeleteKey("current_gamecode");
			GameObject gameObject = null;
			// Returns true only if both the panel father and the panel were found; otherwise it
			// falls through to false.
			gameObject = GameObject.Find("Advanced Search Panel Father");
			if ((bool)gameObject)
			{
				gameObject = Helper.FindInChildren(gameObject, "Advanced Search Panel");
				if ((bool)gameObject)
				{
					detailsForRedirect = null;
					mergegameid = string.Empty;
					MergeLocalDLHTMLWithJS();
					gameObject.SetActive(true);
					webView.Hide();
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// TestInternetFailed returns 0 for a usable response; on success the matching reward sets the
	/// current game code before the reward scene opens.
	/// </summary>
	private static void OnRewardRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
	{
		int num = overallinterface.TestInternetFailed(response, request, "[RW_LE]");
		if (num == 0)
		{
			rewardspopup.MyRewardInfo = null;
			bufferme.Save();
			IDictionary dictionary = (IDictionary)Json.Deserialize(response.DataAsText);
			List<object> list = (List<object>)dictionary["RedeemableRewards"];
			foreach (IDictionary item in list)
			{
				string b = (string)item["RewardId"];
				if (b == bufferme.GetString("current_rewardid"))
				{
					bufferme.SetString("current_gamecode", (string)item["GameId"]);
					rewardspopup.MyRewardInfo = item;
					// If no reward matches, MyRewardInfo stays null and the reward scene still
					// opens.
					break;
				}
			}
			overallinterface overallinterface = overallinterface.Get_overall();
			overallinterface.LoadRealGameDetails();
			overallinterface.OpenNextScene("rewardredeem");
		}
	}

	/// <summary>
	/// Looks up the linked game in the saved full list (fgl.dat) to find out if it needs a
	/// password; no id at all means nothing happens.
	/// </summary>
	public static void CallDeeplink()
	{
		checkinternet.calledfrom = "CallDeeplink";
		string text = Helper.Link_GetValueInString("gameid");
		if (text == string.Empty)
		{
			text = Helper.Link_GetValueInString("gameId");
		}
		if (text == string.Empty)
		{
			return;
		}
		bool requestforpassword = false;
		string json = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
		List<object> list = (List<object>)Json.Deserialize(json);
		bool flag = false;
		foreach (IDictionary item in list)
		{
			if (text == (string)item["Id"])
			{
				flag = true;
				if ((bool)item["IsPasswordProtected"])
				{
					requestforpassword = true;
				}
				break;
			}
		}
		// A game that is not in the list is passed on with requestforpassword false.
		UnityEngine.Object.FindObjectOfType<GameDetailsManager>().DeeplinkReceived(text, requestforpassword);
	}

	/// <summary>
	/// Handles every message from the page; the path checks do not exclude each other, and each
	/// message also goes on to DecodeIncommingCommands.
	/// </summary>
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		// Any message proves the page is live, which stops CheckScheme and turns on pause
		// handling.
		urlschemecheckedonce = true;
		if (webviewrequestedunity)
		{
			return;
		}
		if (message.path == "goback")
		{
			webView.GoBack();
		}
		if (message.path == "gorefresh")
		{
			mergegameid = null;
			detailsForRedirect = null;
			if ((bool)gamelistwebview.webView)
			{
                // Drops the saved search results so the refreshed page starts without them.
                System.IO.File.Delete(Application.persistentDataPath + "/searchlist.txt");
                logger.LogText("GoRefresh from html");
				StartCoroutine("GoRefresh");
			}
		}
		if (message.path == "sendlogs")
		{
			logger.SendLog();
		}
		if (message.path == "startlocationservices")
		{
			StartLocationFromWebView();
		}
		if (message.path == "gotofriends")
		{
			ShowFriends();
		}
		// Messages that mention gameId (other than details) carry the game id; otherwise a
		// rewardId argument is passed on if present.
		if (message.rawMessage.Contains("gameId") && message.path != "details")
		{
			DecodeIncommingCommands(message.path, message.rawMessage, message.args["gameId"]);
		}
		else
		{
			string text = string.Empty;
			if (message.args.ContainsKey("rewardId"))
			{
				text = message.args["rewardId"];
			}
			if (text != string.Empty)
			{
				DecodeIncommingCommands(message.path, message.rawMessage, string.Empty, text);
			}
			else
			{
				DecodeIncommingCommands(message.path, message.rawMessage);
			}
		}
	}

	/// <summary>
	/// After 4 s, then once a web view exists, runs a script that writes a text into the page
	/// element with id demo.
	/// </summary>
	private IEnumerator ChangeTextOverTime()
	{
		yield return new WaitForSeconds(4f);
		while (webView == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		webView.EvaluatingJavaScript("carName = \"My Test\"; \ndocument.getElementById(\"demo\").innerHTML = carName;");
	}

	/// <summary>
	/// Light reload: rebuilds the merged page (throttled) and reloads the view; it does nothing
	/// offline or while Start is running.
	/// </summary>
	private IEnumerator GoRefresh2()
	{
		if (refreshillegal)
		{
			yield break;
		}
        logger.LogText("GoRefresh2 Called");
		if (myinternet != null && !myinternet.connected)
		{
			yield break;
		}
		while (!File.Exists(GetHTMLFileName()))
		{
			yield return null;
		}
		MergeLocalDLHTML();
		webView.Reload();
		allowpositionchanging = false;
	}

	/// <summary>
	/// Full refresh: offline it reloads the cached list; online it downloads a new template and
	/// then reloads.
	/// </summary>
	private IEnumerator GoRefresh()
	{
		if (refreshillegal)
		{
			yield break;
		}
		logger.LogText("GoRefresh Called LOAD");
		if ((bool)myinternet && !myinternet.connected)
		{
			MergeLocalDLHTML();
			webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/index.html");
			checkinternet.UniWebViewHeader(webView);
			webView.Load();
		}
		else
		{
			// Clearing the throttle makes sure the merge below runs even if another merge happened
			// less than 3 s ago.
			lastMergeLocalDLHTML = 0f;
			if (File.Exists(GetHTMLFileName()))
			{
				if (File.Exists(GetHTMLFileNameOld()))
				{
					File.Delete(GetHTMLFileNameOld());
				}
				// The current template is renamed to the backup so its absence shows when the new
				// download has landed.
				File.Move(GetHTMLFileName(), GetHTMLFileNameOld());
			}
			// Retries the download request every frame until checkinternet accepts it.
			while (!checkinternet.RequestDownloadedGamesListTestServer())
			{
				yield return null;
			}
			while (!File.Exists(GetHTMLFileName()))
			{
				yield return null;
			}
			MergeLocalDLHTML();
			webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/index.html");
			checkinternet.UniWebViewHeader(webView);
			webView.Load();
			allowpositionchanging = false;
		}
	}

	private IEnumerator WaitLocationDetection()
	{
		yield return null;
	}

	/// <summary>
	/// Starts device location with 3 m accuracy and 3 m update distance, and records that location
	/// was turned on and requested.
	/// </summary>
	private void StartLocationFromWebView()
	{
		overallinterface.DisplayPopup("Input.location.Start gamelistwebview");
		Input.location.Start(3f, 3f);
		bufferme.SetInt("location_activated", 1);
		bufferme.SetInt("Location_requested", 1);
		StartCoroutine("WaitLocationDetection");
	}

	/// <summary>
	/// Logged-in users get the profile editor with GameList as return scene; others go back to the
	/// last scene.
	/// </summary>
	private void ShowEditProfile()
	{
		if (bufferme.HasKey("login_token"))
		{
			overallinterface.lastshowedlevelname = "GameList";
			overallinterface.Get_overall().OpenScene("ProfileEdit");
		}
		else
		{
			overallinterface.Get_overall().OpenLastSceneQuick();
		}
	}

	private void ShowFriends()
	{
		overallinterface.lastshowedlevelname = "GameList";
		overallinterface.Get_overall().OpenScene("profiledispatch");
	}

	private void ShowRateOurApp()
	{
		GlobalAnalytics.LogEvent("Rate_App_Profile_ButtonClicked");
		open_store.openStore();
	}

	/// <summary>
	/// Builds a mailto link with the subject holding the user's first and last name and a body
	/// taken from localized texts.
	/// </summary>
	private void ShowSendUsFeedback()
	{
		string text = "info@taltano.com";
		string text2 = MyEscapeURL(localization.GetTextWithKey("PROFILE_FEEBACK_SUBJECT", "Message from") + " " + StaticHelper.CurrentUserDetails.FirstName + " " + StaticHelper.CurrentUserDetails.LastName);
		string text3 = MyEscapeURL(localization.GetTextWithKey("PROFILE_FEEDBACK_CONTENT", "Please enter your feedback / bug report / business question here and hit send. We will respond to your email within 72 hours. "));
		Application.OpenURL("mailto:" + text + "?subject=" + text2 + "&body=" + text3);
	}

	/// <summary>
	/// Always merges (no throttle), resets the GPS baseline to the current position and loads
	/// index.html from the cache folder.
	/// </summary>
	private static void ShowNewHome()
	{
		MergeLocalDLHTMLWithJS();
		logger.LogTextWithTime("ShowNewHome");
		InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
		float lat = gPSSmoothValues.lat;
		float lon = gPSSmoothValues.lon;
		oldmyLatitude = lat;
		oldmyLongitude = lon;
        webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/index.html");
		checkinternet.UniWebViewHeader(webView);
		webView.Load();
	}

	/// <summary>
	/// Spherical law of cosines: the central angle in degrees times 60 gives nautical miles, times
	/// 1.1515 statute miles, times 1.609344 km, times 1000 meters; 1 degree of latitude gives about
	/// 111,190 m.
	/// </summary>
	public static double CalculateDistance(double lat1, double lon1, double lat2, double lon2)
	{
		double a = lon1 - lon2;
		double d = (Math.Sin(lat1 * 3.1415926535897931 / 180.0) * Math.Sin(lat2 * 3.1415926535897931 / 180.0) + Math.Cos(lat1 * 3.1415926535897931 / 180.0) * Math.Cos(lat2 * 3.1415926535897931 / 180.0) * Math.Cos(a * 3.1415926535897931 / 180.0));
		// If rounding pushes d above 1, Math.Acos returns NaN and the distance check in Update
		// comes out false.
		d = Math.Acos(d);
		d = d / 3.1415926535897931 * 180.0;
		d = d * 60.0 * 1.1515;
		d = d * 1.6093440000000001 * 1000.0;
		return d;
	}

	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	private static void DialogFinished(bool result)
	{
	}

	private void DialogFinishedLogin(bool result)
	{
		overallinterface.Get_overall().OpenLastSceneQuick();
	}

	public static string GetPreferredLanguage()
	{
		// Starts with "&"; ShowCategories changes it to "?" when it is the only query parameter.
		return "&preferedLanguage=" + localization.GetLanguage();
	}

	/// <summary>
	/// After 0.3 s, triggers the search button of the SearchOptionsScript on the passed object.
	/// </summary>
	private IEnumerator WaitAndPopUp(GameObject fobj)
	{
		yield return new WaitForSeconds(0.3f);
		SearchOptionsScript sosc = fobj.GetComponent<SearchOptionsScript>();
		sosc.OnSearchButtonClicked();
	}

	public void ButtonSearch()
	{
		GameObject gameObject = GameObject.Find("Advanced Search Panel Father");
		if ((bool)gameObject)
		{
			GameObject gameObject2 = Helper.FindInChildren(gameObject, "Advanced Search Panel");
			if ((bool)gameObject2)
			{
				StartCoroutine(WaitAndPopUp(gameObject));
			}
		}
	}

	/// <summary>
	/// Updates a page that is already loaded through script instead of reloading it: position,
	/// saved search results and optionally the current page.
	/// </summary>
	public static void MorphLocalDLHTML(string screentoshow = "any")
	{
		InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
        webView.EvaluatingJavaScript("$scope.latitude = " + gPSSmoothValues.lat + ";");
		webView.EvaluatingJavaScript("$scope.longitude = " + gPSSmoothValues.lon + ";");
        if (System.IO.File.Exists(Application.persistentDataPath + "/searchlist.txt"))
        {
            string searchtext = System.IO.File.ReadAllText(Application.persistentDataPath + "/searchlist.txt");
            // Unlike a merge, this reads searchlist.txt without deleting it.
            webView.EvaluatingJavaScript("$scope.searchList = " + searchtext + ";");
        }
		if (screentoshow != null)
		{
			// "any" and any unknown value leave the current page as it is.
			switch (screentoshow)
			{
			case "any":
				break;
			case "search":
				webView.EvaluatingJavaScript("$scope.setCurrentPage('ExternalSearchResults');");
				break;
			case "downloads":
				webView.EvaluatingJavaScript("$scope.setCurrentPage('Downloads');");
				break;
			}
		}
	}

	/// <summary>
	/// Sends login state, flags and position to the page through GameDetailsManager; it does
	/// nothing when no GameDetailsManager exists.
	/// </summary>
	public static void SendUserDataToWebView()
	{
		GameDetailsManager gameDetailsManager = UnityEngine.Object.FindObjectOfType<GameDetailsManager>();
		if (gameDetailsManager != null)
		{
			LoginData loginData = new LoginData();
			if (BrandData.ResetButton)
			{
				loginData.alwaysreset = true;
			}
			else
			{
				loginData.alwaysreset = false;
			}
			if (bufferme.GetInt("IsAdmin", 0) == 1)
			{
				loginData.isadmin = true;
			}
			else
			{
				loginData.isadmin = false;
			}
			InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
			loginData.latitude = gPSSmoothValues.lat;
			loginData.longitude = gPSSmoothValues.lon;
			loginData.token = bufferme.GetString("login_token");
			// A missing token is sent as an empty string.
			if (loginData.token == null)
			{
				loginData.token = string.Empty;
			}
			gameDetailsManager.SendClassToPage("logindata", loginData);
		}
	}

	/// <summary>
	/// A forced game code wins over the stored current_gamecode; the next merge uses it and clears
	/// it.
	/// </summary>
	private static void SetMergeGameId(string scene, string forcedgamecode = "")
	{
		if (forcedgamecode != string.Empty)
		{
			mergegameid = forcedgamecode;
		}
		else
		{
			mergegameid = bufferme.GetString("current_gamecode");
		}
	}

	/// <summary>
	/// These helpers remember the current game so the list reopens on it, then move through
	/// overallinterface's scene stack.
	/// </summary>
	public static void Goto_gameloader_OpenNextSceneForced()
	{
		overallinterface overallinterface = overallinterface.GetOver().GetComponent<overallinterface>();
		SetMergeGameId("game_loader");
		overallinterface.OpenNextScene("game_loader");
	}

	public static void Goto_gameloader_OpenNextScene()
	{
		overallinterface overallinterface = overallinterface.GetOver().GetComponent<overallinterface>();
		SetMergeGameId(backjump);
		overallinterface.OpenNextScene(backjump);
	}

	public static void Goto_gameloader_OpenScene()
	{
		overallinterface overallinterface = overallinterface.GetOver().GetComponent<overallinterface>();
		SetMergeGameId(backjump);
		overallinterface.OpenScene(backjump);
	}

	public static void Goto_gameloader_OpenLastScenesUntilQuick()
	{
		overallinterface overallinterface = overallinterface.GetOver().GetComponent<overallinterface>();
		SetMergeGameId(backjump);
		overallinterface.OpenLastScenesUntilQuick(backjump);
	}

	public static void Goto_gameloader_GotoLastScenesUntilQuick()
	{
		overallinterface overallinterface = overallinterface.GetOver().GetComponent<overallinterface>();
		SetMergeGameId(backjump);
		overallinterface.GotoLastScenesUntilQuick(backjump);
	}

	/// <summary>
	/// Removes game_loader entries from the top of overallinterface's scene stack so going back
	/// skips them; nothing changes when backjump is game_loader itself.
	/// </summary>
	public static void Goto_gameloader_patchstack()
	{
		overallinterface overallinterface = overallinterface.GetOver().GetComponent<overallinterface>();
		if (backjump != "game_loader")
		{
			SetMergeGameId(backjump);
			while (overallinterface.scenenames[overallinterface.n_scenenames] == "game_loader")
			{
				overallinterface.n_scenenames--;
			}
		}
	}

	public static void Goto_gameloader_AddSceneToStack()
	{
	}

	/// <summary>
	/// Rewrites the saved downloaded games list so image URLs point to thumbnails cached on the
	/// device, then saves it again.
	/// </summary>
	public static void ModifyLocalListURL()
	{
		if (!File.Exists(Application.persistentDataPath + "/locallist.txt"))
		{
			return;
		}
		string text = File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
		List<object> list = (List<object>)Json.Deserialize(text);
		int num = 0;
		// Moves the list's storage URLs onto one https host so the search below finds every image
		// URL.
		text = text.Replace("https://ojootestapistorage.blob.core.windows", "https://ojooprodapistorage.blob.core.windows");
		text = text.Replace("http://ojootestapistorage.blob.core.windows", "https://ojooprodapistorage.blob.core.windows");
		text = text.Replace("http://ojooprodapistorage.blob.core.windows", "https://ojooprodapistorage.blob.core.windows");
		// Each round replaces the first remaining image URL, pairing the n-th URL with the n-th
		// entry of the parsed list.
		while (text.Contains("https://ojooprodapistorage.blob.core.windows.net/gameimages/GameImage_"))
		{
			IDictionary dictionary = (IDictionary)list[num];
			string text2 = ((string)dictionary["Id"]).ToLower();
			text2 = "thumb_" + text2;
			int num2 = -1;
			string text3 = string.Empty;
			string text4 = Application.persistentDataPath + "/notexists.dat";
			// Steps past missing numbered thumbnails to the first one that exists; if none exists
			// up to 1002, the suffix is cleared and the unnumbered name is used.
			while (!File.Exists(text4))
			{
				num2++;
				int num3 = num2 + 1;
				text3 = "_" + num3;
				text4 = Application.persistentDataPath + "/cacheWelberexLarge/" + text2 + text3 + ".jpg";
				if (num2 > 1000)
				{
					text3 = string.Empty;
					break;
				}
			}
			// Moves on to the first free number; with thumb_id_1.jpg present and _2 missing, num2
			// ends at 1.
			while (File.Exists(text4))
			{
				num2++;
				int num4 = num2 + 1;
				text3 = "_" + num4;
				text4 = Application.persistentDataPath + "/cacheWelberexLarge/" + text2 + text3 + ".jpg";
				if (num2 > 1000)
				{
					text3 = string.Empty;
					break;
				}
			}
			// Points back to the last thumbnail that exists, e.g. "_1" in the case above.
			if (text3 != string.Empty)
			{
				text3 = "_" + num2;
			}
			text4 = text2 + text3 + ".jpg";
			int num5 = text.IndexOf("https://ojooprodapistorage.blob.core.windows.net/gameimages/GameImage_");
			string text5 = text.Substring(num5);
			int num6 = text5.IndexOf('"');
			// Drops the character before the URL (its opening quote) and the whole URL up to its
			// closing quote, putting the quoted local file name in their place.
			text = text.Substring(0, num5 - 1) + "\"" + text4;
			text = text + "\"" + text5.Substring(num6 + 1);
			num++;
		}
		File.WriteAllText(Application.persistentDataPath + "/locallist.txt", text);
	}

    /// <summary>
    /// Time.time before which MergeLocalDLHTML does nothing; a merge at t=10 s blocks throttled
    /// merges until t=13 s, and setting it to 0 lets the next one run.
    /// </summary>
    public static float lastMergeLocalDLHTML;

	/// <summary>
	/// Throttled merge: skipped within 3 s of any earlier merge.
	/// </summary>
	public static void MergeLocalDLHTML(string screentoshow = "any")
	{
		if (lastMergeLocalDLHTML > Time.time)
		{
			return;
		}

        lastMergeLocalDLHTML = Time.time + 3f;
        MergeLocalDLHTMLWithJS();
	}

	/// <summary>
	/// Builds appInitData.js from current state, copies the template to index.html and saves the
	/// version stamp; the one-shot values mergegameid, detailsForRedirect and searchlist.txt are
	/// used up here.
	/// </summary>
	public static void MergeLocalDLHTMLWithJS()
	{
		lastMergeLocalDLHTML = Time.time + 3f;
        logger.LogText("MergeLocalDLHTML JS Called V:" + Application.version);
		ModifyLocalListURL();
		// Empty lists ("[]") keep the script valid when the saved files are missing.
		string text = "[]";
		if (File.Exists(Application.persistentDataPath + "/locallist.txt"))
		{
			text = File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
		}
        
		InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
		string text2 = "false";
		if (BrandData.ResetButton)
		{
			text2 = "true";
		}
        
		string text3 = "false";
		if (bufferme.GetInt("IsAdmin", 0) == 1)
		{
			text3 = "true";
		}
		string text4 = "[]";
        if (File.Exists(Application.persistentDataPath + "/searchlist.txt"))
        {
            text4 = File.ReadAllText(Application.persistentDataPath + "/searchlist.txt");
            File.Delete(Application.persistentDataPath + "/searchlist.txt");
        }
		// A game that is no longer in the game list is not sent to the page.
		if (StaticHelper.IsGameInGameList(mergegameid) == string.Empty)
		{
			mergegameid = null;
		}

        string text5;

        text5 = "null";

		dontmerge = false;
		if (mergegameid != null)
		{
			text5 = "'" + mergegameid + "'";
		}
		mergegameid = null;
        
        string text6 = "null";
		if (detailsForRedirect != null)
		{
			text6 = detailsForRedirect;
		}
        detailsForRedirect = null;
		// Coordinates use the invariant culture so the decimal separator is always a dot;
		// redirectDetailsId is quoted while redirectDetailsJson, downloadedGamesList and
		// searchList are inserted as raw JSON.
		string input = "window.appInitData = { \"enableDebugLog\" : true," + "\"appVersion\": '" + Application.version + "'," + "\"latitude\": " + gPSSmoothValues.lat.ToString(CultureInfo.InvariantCulture) + "," + "\"longitude\": " + gPSSmoothValues.lon.ToString(CultureInfo.InvariantCulture) + "," + "\"authorizationToken\": \"" + checkinternet.Token() + "\"," + "\"userIsAdmin\": " + text3 + "," + "\"alwaysReset\": " + text2 + "," + "\"redirectDetailsId\": " + text5 + "," + "\"redirectDetailsJson\": " + text6 + "," + "\"downloadedGamesList\": " + text + "," + "\"searchList\": " + text4 + "};\n";
		if (displaydebugs)
		{
			// The token is masked before logging.
			Debug.Log("--- MergeLocalDLHTMLWithJS : " + input.Replace("\"authorizationToken\": \"" + checkinternet.Token() + "\"", "\"authorizationToken\": \"***\""));
		}

		if (!Directory.Exists(Application.persistentDataPath + "/cacheWelberexLarge"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/cacheWelberexLarge");
		}
        
		File.WriteAllText(GetJSFileName(), input);
        if (File.Exists(GetHTMLFileName()))
        {
            // index.html is overwritten with the template on each merge; without a template the
            // script file is still written.
            File.Copy(GetHTMLFileName(), Application.persistentDataPath + "/cacheWelberexLarge/index.html", true);
        }

		if (File.Exists(GetHTMLFileName()))
		{
			MakeHTMLFileVersion();
		}
        
		logger.LogText("MergeLocalDLHTML JS Ended");
	}

	/// <summary>
	/// Writes a default appInitData.js with zero position, an empty token, false flags and empty
	/// lists.
	/// </summary>
	public static void CREATESTARTINGJS()
	{
		string text = "[]";
		string text2 = "[]";
		string text3 = "false";
		string text4 = "false";
		string text5 = "null";
		string text6 = "null";
		string input = "window.appInitData = { \"enableDebugLog\" : true,\"appVersion\": '" + Application.version + "',\"latitude\": 0,\"longitude\": 0,\"authorizationToken\": \"\",\"userIsAdmin\": " + text4 + ",\"alwaysReset\": " + text3 + ",\"redirectDetailsId\": " + text5 + ",\"redirectDetailsJson\": " + text6 + ",\"downloadedGamesList\": " + text + ",\"searchList\": " + text2 + "};\n";
		if (!Directory.Exists(Application.persistentDataPath + "/cacheWelberexLarge"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/cacheWelberexLarge");
		}
		File.WriteAllText(GetJSFileName(), input);
	}

	/// <summary>
	/// Merges (throttled) and loads the cached index.html, the offline fallback used by the online
	/// checks.
	/// </summary>
	private static void ShowDownloadedGamesList()
	{
        MergeLocalDLHTML();
		webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/index.html");
		checkinternet.UniWebViewHeader(webView);
		webView.Load();
	}

	/// <summary>
	/// Loads the categories page from the server only while online; offline it falls back to the
	/// cached list.
	/// </summary>
	private void ShowCategories()
	{
		if ((bool)webView && CheckOnlineForceOpenDownloadedList())
		{
			webView.url = trip_portal.BASEURL.Replace("api/", string.Empty) + "AppGameList/Categories" + GetPreferredLanguage().Replace("&", "?");
			checkinternet.UniWebViewHeader(webView);
			webView.Load();
		}
	}

	/// <summary>
	/// For one fixed user id or login name it asks to confirm logout, and in the editor logs out at
	/// once; otherwise it reloads the user details and opens GameList, or startscreen if there are
	/// none.
	/// </summary>
	private IEnumerator ProfileButtonPressed()
	{
		overallinterface overall = overallinterface.Get_overall();
		string s = bufferme.GetString("userId");
		if ("5f59848f-05bd-42eb-bdf9-f8a4bb19354a" == s || bufferme.GetString("newinterface_login") == "demo@taltano.com")
		{
			overallinterface.ReRequestUserDetails = true;
			ConfirmInterface.ShowConfirm("Warning", localization.GetTextWithKey("PROFILE_LOGOUT_CONFIRM", "Are you sure you wish to logout ?"),LoggingoutFromMessage);
			if (Application.isEditor)
			{
				NativeToolkit.FacebookLogout();
				bufferme.DeleteKey("allpurchaseditems");
				bufferme.DeleteKey("login_token");
				bufferme.DeleteKey("newinterface_login");
				bufferme.DeleteKey("newinterface_password");
				bufferme.DeleteKey("Profile_Id");
				StaticHelper.CurrentUserDetails = null;
				yield return new WaitForSeconds(0.1f);
				// Set before leaving so page messages are ignored during the scene change.
				webviewrequestedunity = true;
				overall.OpenScene("startscreen");
			}
		}
		else
		{
			StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
			if (StaticHelper.CurrentUserDetails == null)
			{
				webviewrequestedunity = true;
				overall.OpenScene("startscreen");
			}
			else
			{
				webviewrequestedunity = true;
				overall.OpenScene("GameList");
			}
		}
		yield return null;
	}

	private void LoggingoutFromMessage(bool logout)
	{
        Loggingout(logout);
	}

	/// <summary>
	/// On confirmed logout: saves the old account and id, clears login data, requests the full game
	/// list again and rebuilds the page before opening startscreen.
	/// </summary>
	public static void Loggingout(bool logout)
	{
		overallinterface overallinterface = overallinterface.Get_overall();
        
		if (logout)
		{
			GlobalAnalytics.LogEvent("Profile_Edit_Logout");
			File.Delete(Application.persistentDataPath + "/myprofilepic.jpg");
			overallinterface.profiletreatmenttimer = 0f;
			bufferme.SetString("loggedoutaccount", bufferme.GetString("newinterface_login"));
			bufferme.SetString("loggedout_userId", bufferme.GetString("userId"));
			NativeToolkit.FacebookLogout();
			bufferme.DeleteKey("allpurchaseditems");
			bufferme.DeleteKey("login_token");
			bufferme.DeleteKey("newinterface_login");
			bufferme.DeleteKey("newinterface_password");
			bufferme.DeleteKey("Profile_Id");
			StaticHelper.CurrentUserDetails = null;
			webviewrequestedunity = true;
			gamelists.ReRequestFullGameList();
			// Deleting the merged page makes the next Start rebuild it without the old user's
			// data.
			RequestRenewIndex();
			StaticHelper.CurrentUserDetails = null;
            MergeLocalDLHTML();
			webView.Reload();
			overallinterface.OpenScene("startscreen");
		}
	}

	/// <summary>
	/// Returns false and shows an error when offline, loading the cached list first unless it is
	/// already showing.
	/// </summary>
	private bool CheckOnlineForceOpenDownloadedList()
	{
		if (myinternet != null && !myinternet.connected && webView != null)
		{
			if (!webView.url.Contains("cacheWelberexLarge/index.html"))
			{
				ShowDownloadedGamesList();
			}
			overallinterface.ShowInternetError("gamelistwebview CheckOnlineForceOpenDownloadedList !myinternet.connected");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Like CheckOnlineForceOpenDownloadedList, but returns true while the cached list is already
	/// showing, and reads webView.url without a null check.
	/// </summary>
	private bool CheckOnline()
	{
		if (myinternet != null && !myinternet.connected && !webView.url.Contains("cacheWelberexLarge/index.html"))
		{
			ShowDownloadedGamesList();
			overallinterface.ShowInternetError("gamelistwebview CheckOnLine");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only on pause, not on resume: after the page has sent a message, it hides the view and swaps
	/// the GameList scene for an empty one.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			return;
		}
		if (urlschemecheckedonce)
		{
			webView.Hide();
			if (overallinterface.loadedLevelname() == "GameList")
			{
				overallinterface.LoadLevel("empty");
			}
		}
	}
}
