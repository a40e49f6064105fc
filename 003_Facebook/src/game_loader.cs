/*
 * Drives the game details screen. On Awake it clears per-game settings, works out the current game
 * code from stored preferences, sends requests for account details, game details and login
 * verification, and then starts coroutines that wait for data. Details come either from the server
 * response, which OnRequestFinished writes to <persistentDataPath>/<gamecode>/gamedetails.txt, or
 * from the matching entry of the downloaded game list; FetchGameDetails and FetchGameList both end
 * in ExecuteAllJSONS, which fills every text row, icon, price and timer on the scroll panel.
 * Update calls CheckIconDisplay every frame to pick which single action button is visible from
 * login keys, local presence, download state, lock/unlock times and price tier. Banner and map
 * images are loaded from disk caches or downloaded and cached, and layout helpers move rows down
 * to fit wrapped text and recompute the scroll range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class game_loader : MonoBehaviour
{
	private GameObject bannerPic;

	/// <summary>
	/// Each value is an index into btnList, and SetButtonSet compares array indices with these
	/// values, so the slots filled in Awake must follow this order; enum_size equals the array
	/// length of 6.
	/// </summary>
	private enum btnSet
	{
		login = 0,
		buy = 1,
		download = 2,
		play = 3,
		continue_delete = 4,
		logintoplay = 5,
		enum_size = 6
	}

	private GameObject geomapshow;

	public string gamedetails = string.Empty;

	private string currentGamecode = string.Empty;

	/// <summary>
	/// Filled by name in Awake at the btnSet indices; CheckIconDisplay and SetButtonSet read every
	/// slot without null checks.
	/// </summary>
	private GameObject[] btnList = new GameObject[6];

	private GameObject scrollbackground;

	/// <summary>
	/// Static so other code can reach it; found and hidden in Awake.
	/// </summary>
	public static GameObject downloadsnake;

	private scrollbg scrollbg;

	private string myfilename = string.Empty;

	private string mypath = string.Empty;

	/// <summary>
	/// Static path of the map image being downloaded: LoadMapFromNet sets it just before sending
	/// the request and OnRequestFinishedVersionTest writes the received map to it, so the most
	/// recent request decides where a response is saved.
	/// </summary>
	private static string LastSet_mypath = string.Empty;

	private checkinternet internet;

	public GameObject TimerPanel;

	/// <summary>
	/// Free disk space measured once in Awake.
	/// </summary>
	public static float freespace;

	/// <summary>
	/// Game size in bytes from the details JSON, set by FileSizeSection.
	/// </summary>
	public static float neededspace;

	/// <summary>
	/// Extra world-space margin added to scrollbg.maxyval in CalculateScrollSize.
	/// </summary>
	private static float bottomButtonHeight = 0.1640625f;

	private overallinterface overall;

	private Texture2D texture;

	private string gameDetailsJson;

	/// <summary>
	/// Reset to false in Awake; set true when ExecuteAllJSONS runs or when either fetch coroutine
	/// has waited two seconds.
	/// </summary>
	public static bool game_loaderdone;

	/// <summary>
	/// Both times are null until TimerSection parses them from the details, so CheckIconDisplay
	/// shows no timer before the data arrives.
	/// </summary>
	private DateTime? LockTime;

	private DateTime? UnlockTime;

	/// <summary>
	/// Price tier 0 to 7 set by PriceSection; it is only assigned when PriceLevel matches a known
	/// name, so otherwise this static keeps its previous value.
	/// </summary>
	public static double TiersPrice;

	/// <summary>
	/// Game list entry whose Id equals currentGamecode, set by FetchGameList; CheckImageCache and
	/// the banner retry read its GameImageLink.
	/// </summary>
	private IDictionary gamelistdetails;

	/// <summary>
	/// Allows OnImageDownloaded to retry the banner download at most once.
	/// </summary>
	private bool bannerRetried;

	private void Awake()
	{
		// Per-game state is cleared before anything reads it, so keys left from a previous game
		// cannot leak into this screen.
		checkinternet.DownloadingHTML = false;
		DeleteSettings();
		string @string = bufferme.GetString("userId");
		// Every "http" in the base URL is replaced with "https" and the local debug port is
		// swapped before the account details query; the response only fills
		// contactmaker.existingemail.
		Uri uri = Helper.HTTP_Logger(trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountDetails?userId=" + @string + "&BrandName=" + BrandData.BrandPreciseName);
		HTTPRequest hTTPRequest = checkinternet.@get(uri, OnRequestFinishedEmailTest);
		checkinternet.BestHTTPHeader(hTTPRequest);
		hTTPRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
		hTTPRequest.Send();
		downloadsnake = GameObject.Find("downloadsnake");
		downloadsnake.SetActive(false);
		GlobalAnalytics.LogScene("GameDetailsScreen");
		overallinterface.KillFont();
		Unibill_Taltano.purchasemask = GameObject.Find("purchasemask");
		Unibill_Taltano.purchasemask.SetActive(false);
		gamedetails = string.Empty;
		bufferme.SetInt("comingfromgamedetails", 1);
		overallinterface.comefromgamelist = true;
		overallinterface.continue_skip_intro = false;
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		overall.LogSceneStack(string.Empty);
		// The game code is restored from a saved copy when the live key is empty: a non-empty
		// "current_gamecode" overwrites "current_gamecode_saved", while an empty one is refilled
		// from the saved copy so this screen still knows which game to show.
		currentGamecode = bufferme.GetString("current_gamecode");
		overallinterface._CURRENTGAME = currentGamecode;
		if (currentGamecode != string.Empty)
		{
			bufferme.SetString("current_gamecode_saved", currentGamecode);
		}
		else
		{
			bufferme.SetString("current_gamecode", bufferme.GetString("current_gamecode_saved"));
			currentGamecode = bufferme.GetString("current_gamecode");
		}
		if (string.IsNullOrEmpty(currentGamecode))
		{
			currentGamecode = bufferme.GetString("current_gamecode");
		}
		overallinterface._CURRENTGAME = currentGamecode;
		// Deletes every file in the HTTPCache folder so the requests below are not answered from
		// cached responses.
		ClearHTTPCache();
		game_loaderdone = false;
		freespace = DiskSpace.FreeSpace();
		internet = overall.GetComponent<checkinternet>();
		bannerPic = GameObject.Find("anchorleft").FindInChildren("bannerPic");
		geomapshow = GameObject.Find("anchorleft").FindInChildren("geomapshow");
		bannerPic.SetActive(false);
		btnList[0] = GameObject.Find("login_button");
		btnList[1] = GameObject.Find("buy_button");
		btnList[3] = GameObject.Find("play_button");
		btnList[2] = GameObject.Find("download_button");
		btnList[4] = GameObject.Find("continue_delete_button");
		btnList[5] = GameObject.Find("login_toplay");
		scrollbackground = GameObject.Find("scrollbackground");
		scrollbg = scrollbackground.GetComponent<scrollbg>();
		// Per-game cache of the details JSON; FetchGameDetails polls for this exact path.
		string text = Application.persistentDataPath + "/" + currentGamecode + "/gamedetails.txt";
		if (File.Exists(text))
		{
			gamedetails = File.ReadAllText(text);
		}
		// Online, the cached file is deleted and re-requested, so FetchGameDetails waits for fresh
		// data; offline, the cached copy is used, and with no copy the screen returns to the last
		// scene.
		if (internet.connected)
		{
			if (File.Exists(text))
			{
				File.Delete(text);
			}
			gamedetails = string.Empty;
			ClearHTTPCache();
			// The language code comes from the logged-in user details; without them the query is
			// sent with an empty language code.
			if (StaticHelper.CurrentUserDetails != null)
			{
				Uri uri2 = Helper.HTTP_Logger(trip_portal.BASEURL + "GameDetails?id=" + currentGamecode + "&languagecode=" + StaticHelper.CurrentUserDetails.LanguageCode);
				HTTPRequest hTTPRequest2 = checkinternet.@get(uri2, OnRequestFinished);
				hTTPRequest2.SetHeader("Content-Type", "application/json; charset=UTF-8");
				checkinternet.BestHTTPHeader(hTTPRequest2);
				hTTPRequest2.Send();
			}
			else
			{
				Uri uri3 = Helper.HTTP_Logger(trip_portal.BASEURL + "GameDetails?id=" + currentGamecode + "&languagecode=");
				HTTPRequest hTTPRequest3 = checkinternet.@get(uri3, OnRequestFinished);
				hTTPRequest3.SetHeader("Content-Type", "application/json; charset=UTF-8");
				checkinternet.BestHTTPHeader(hTTPRequest3);
				hTTPRequest3.Send();
			}
		}
		else if (File.Exists(text))
		{
			gamedetails = File.ReadAllText(text);
		}
		else
		{
			overall.OpenLastSceneQuick();
		}
		// Called once here so buttons are set before the first Update.
		CheckIconDisplay();
		// OnTokenRequestFinished drops the stored login token when the reply mentions 401.
		Uri uri4 = Helper.HTTP_Logger(trip_portal.BASEURL + "VerifyLogin");
		HTTPRequest hTTPRequest4 = checkinternet.@get(uri4, OnTokenRequestFinished);
		checkinternet.BestHTTPHeader(hTTPRequest4);
		hTTPRequest4.Send();
		FillGameDetails();
	}

	/// <summary>
	/// Waits two seconds and starts FetchGameList again by name.
	/// </summary>
	private IEnumerator Wait2seconds()
	{
		yield return new WaitForSeconds(2f);
		StartCoroutine("FetchGameList");
	}

	/// <summary>
	/// Only result 0 reads the response body; results 1 and 2 leave everything unchanged.
	/// </summary>
	private void OnTokenRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		switch (overallinterface.TestInternetFailed(response, request, "[GL_TO]"))
		{
		case 0:
			// A plain text match, so any body containing "401" removes the stored token and
			// CheckIconDisplay then treats the user as logged out unless both stored login keys
			// exist.
			if (response.DataAsText.Contains("401"))
			{
				bufferme.DeleteKey("login_token");
			}
			break;
		case 1:
			break;
		case 2:
			return;
		}
	}

	/// <summary>
	/// Runs after Awake, when the banner component exists: it moves the block below the banner down
	/// by the banner's bottomOffset.
	/// </summary>
	private void Start()
	{
		gamelistwebview.urlschemecheckedonce = true;
		Vector3 a = default(Vector3);
		a = GameObject.Find("itemsAfterBannerPic").transform.position;
		stretchhorizontal_quad stretchhorizontal_quad = bannerPic.GetComponent<stretchhorizontal_quad>();
		GameObject.Find("itemsAfterBannerPic").transform.position = a + new Vector3(0f, stretchhorizontal_quad.bottomOffset, 0f);
		overallinterface._CURRENTGAME = bufferme.GetString("current_gamecode");
	}

	/// <summary>
	/// Writes one JSON value into a named text object. A list value is joined with ", "; otherwise
	/// a string, Int64 or Double value is converted to text, and any other type yields nothing. An
	/// empty result leaves the object's current text untouched. tk2dTextMesh receives ForceText and
	/// TextMesh receives TryWrap.
	/// </summary>
	private void FindAndSetText(string objName, string jsonKey, IDictionary indetailjson)
	{
		GameObject gameObject = GameObject.Find(objName);
		if (gameObject == null)
		{
			Debug.LogWarning("Game object not found: " + objName);
			return;
		}
		tk2dTextMesh component = gameObject.GetComponent<tk2dTextMesh>();
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		string text = string.Empty;
		object obj = null;
		try
		{
			// The indexer of a Dictionary<string, object> throws on a missing key; the catch turns
			// that into null.
			obj = indetailjson[jsonKey];
		}
		catch
		{
			obj = null;
		}
		if (obj != null)
		{
			List<object> list = obj as List<object>;
			if (list != null)
			{
				foreach (object item in list)
				{
					text = text + item.ToString() + ", ";
				}
				if (list.Count > 0)
				{
					// Drops the final ", ": for ["Walk", "City"] the loop builds "Walk, City, "
					// and Remove(length - 2) gives "Walk, City".
					text = text.Remove(text.Length - 2);
				}
			}
		}
		// Falls back to scalar values, chosen by runtime type name; MiniJSON returns whole numbers
		// as Int64 and fractions as Double.
		if (text == string.Empty && indetailjson[jsonKey] != null)
		{
			switch (indetailjson[jsonKey].GetType().ToString())
			{
			case "System.String":
				text = (string)indetailjson[jsonKey];
				break;
			case "System.Int64":
				text = ((long)indetailjson[jsonKey]).ToString();
				break;
			case "System.Double":
				text = ((double)indetailjson[jsonKey]).ToString();
				break;
			}
		}
		if (text == null)
		{
			text = string.Empty;
		}
		if (!string.IsNullOrEmpty(text))
		{
			if (component != null)
			{
				component.ForceText(text);
			}
			if (textMesh != null)
			{
				textMesh.gameObject.TryWrap(text);
			}
		}
	}

	/// <summary>
	/// Frees the banner texture created in CheckImageCache.
	/// </summary>
	private void OnDisable()
	{
		UnityEngine.Object.Destroy(texture);
	}

	/// <summary>
	/// Both coroutines run at the same time and each can call ExecuteAllJSONS; the list version
	/// only does so when no details file exists.
	/// </summary>
	private void FillGameDetails()
	{
		LoadGameList();
		StartCoroutine("FetchGameList");
		StartCoroutine("FetchGameDetails");
	}

	/// <summary>
	/// Reads a JSON array file and returns the first entry whose Id text equals gameId, or null
	/// when none matches.
	/// </summary>
	private static Dictionary<string, object> GetGameSummaryLocal(string path, string gameId)
	{
		string value = File.ReadAllText(path);
		List<object> list = (List<object>)Json.Deserialize(value);
		foreach (Dictionary<string, object> item in list)
		{
			string text = item["Id"].ToString();
			if (text == gameId)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Loads the stored game list from fgl.dat only when not in IAM mode, the in-memory list is
	/// still empty and the file exists.
	/// </summary>
	public static void LoadGameList()
	{
		if (!gamelistwebview.IAM && overallinterface.gameslist == string.Empty && File.Exists(Application.persistentDataPath + "/fgl.dat"))
		{
			overallinterface.gameslist = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
		}
	}

	/// <summary>
	/// TimerSection runs first so CheckIconDisplay sees the lock and unlock times on the next
	/// frame. CalculateScrollSize runs after all rows are filled, and UpdateSmallPositions waits a
	/// second before shifting rows to fit wrapped text.
	/// </summary>
	private void ExecuteAllJSONS(IDictionary passjson)
	{
		game_loaderdone = true;
		TimerSection(passjson);
		FindAndSetText("description", "Description", passjson);
		FindAndSetText("gametype", "GameCategories", passjson);
		GameObject gameObject = GameObject.Find("line_tools/value");
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		string text = string.Empty;
		object value = null;
		try
		{
			value = passjson["Tools"];
		}
		catch
		{
			value = null;
		}
		if (value != null)
		{
			List<object> list = value as List<object>;
			if (list != null)
			{
				foreach (object item in list)
				{
					// Each tool name is upper-cased and looked up as localization key
					// "TOOLS_<NAME>".
					string text2 = item.ToString().ToUpper();
					text2 = localization.GetTextWithKey("TOOLS_" + text2);
					text = text + text2 + ", ";
				}
				if (list.Count > 0)
				{
					text = text.Remove(text.Length - 2);
				}
			}
		}
		if (!string.IsNullOrEmpty(text) && textMesh != null)
		{
			textMesh.gameObject.TryWrap(text);
		}
		GameDurationSection(passjson);
		OpenHours(passjson);
		ClosingDays(passjson);
		LanguageSection(passjson);
		FindAndSetText("challenges", "ChallengeCount", passjson);
		FileSizeSection(passjson);
		RevisionSection(passjson);
		FindAndSetText("title", "Name", passjson);
		// A downloads value of -1 in StaticHelper means none is held there, so the count comes
		// from the JSON instead.
		if (StaticHelper.downloads != -1)
		{
			GameObject.Find("downloadstext").TryWrap(StaticHelper.downloads.ToString());
		}
		else
		{
			FindAndSetText("downloadstext", "Downloads", passjson);
		}
		GameObject gameObject2 = GameObject.Find("downloadstext");
		TextMesh component = gameObject2.GetComponent<TextMesh>();
		GameObject gameObject3 = Helper.FindInChildren(gameObject2, "downloads");
		Vector3 localPosition = gameObject3.transform.localPosition;
		// Moves the "downloads" label left by 0.03 per character of the count: "1234" gives -0.036
		// - 0.12 = -0.156.
		localPosition.x = -0.036f - 0.03f * (float)component.text.Length;
		gameObject3.transform.localPosition = localPosition;
		DistanceSection(passjson);
		DifficultySection(passjson);
		RatingSection(passjson);
		PriceSection(passjson);
		AuthorSection(passjson);
		CalculateScrollSize();
		StartCoroutine("UpdateSmallPositions");
	}

	/// <summary>
	/// Without IAM it waits for the game list string and parses it into completelist; after two
	/// seconds it sets game_loaderdone and pushes the deadline 50000 seconds ahead so the flag is
	/// set only once. In IAM mode it keeps calling CreateAutoListFromTotalList until completelist
	/// exists.
	/// </summary>
	private IEnumerator FetchGameList()
	{
		float startwaiting = Time.time + 2f;
		if (!gamelistwebview.IAM)
		{
			while (overallinterface.gameslist == string.Empty)
			{
				if (startwaiting < Time.time)
				{
					game_loaderdone = true;
					startwaiting = Time.time + 50000f;
				}
				yield return new WaitForSeconds(0.1f);
			}
			ServerConnector.completelist = (List<object>)Json.Deserialize(overallinterface.gameslist);
		}
		else
		{
			while (ServerConnector.completelist == null)
			{
				ServerConnector.CreateAutoListFromTotalList();
				yield return new WaitForSeconds(0.1f);
			}
		}
		List<object> gamelisttoscan = ServerConnector.completelist;
		if (gamelisttoscan == null)
		{
			UnityEngine.Debug.Log("gamelistdetails not filled in");
			yield break;
		}
		// Picks the entry for this game; if none matches, gamelistdetails stays null and nothing
		// below is filled from the list.
		foreach (IDictionary item in gamelisttoscan)
		{
			if (currentGamecode == (string)item["Id"])
			{
				gamelistdetails = item;
				break;
			}
		}
		// Banner loading starts once the list entry is known, since its download branch needs
		// GameImageLink.
		StartCoroutine(CheckImageCache());
		string gameDetailsJson = Application.persistentDataPath + "/" + currentGamecode + "/gamedetails.txt";
		// After a quarter second the list entry is only used when no details file exists, so
		// server details win whenever they have arrived.
		yield return new WaitForSeconds(0.25f);
		if (gamelistdetails != null && !File.Exists(gameDetailsJson))
		{
			ExecuteAllJSONS(gamelistdetails);
		}
	}

	/// <summary>
	/// Polls every frame until the details file exists. After two seconds it sets game_loaderdone,
	/// and every ten seconds while online it clears the HTTP cache and sends the details request
	/// again. It then parses the gamedetails field, which OnRequestFinished fills together with the
	/// file, or which Awake read from the file when offline.
	/// </summary>
	private IEnumerator FetchGameDetails()
	{
		IDictionary detailjson = null;
		float startwaiting = Time.time + 2f;
		float tryagain = Time.time + 10f;
		string gameDetailsJson = Application.persistentDataPath + "/" + currentGamecode + "/gamedetails.txt";
		while (!File.Exists(gameDetailsJson))
		{
			if (startwaiting < Time.time)
			{
				game_loaderdone = true;
				startwaiting = Time.time + 50000f;
			}
			if (tryagain < Time.time)
			{
				tryagain = Time.time + 10f;
				if (internet.connected)
				{
					logger.LogText("Re-request GameDetails");
					ClearHTTPCache();
					if (StaticHelper.CurrentUserDetails != null)
					{
						Uri uri = Helper.HTTP_Logger(trip_portal.BASEURL + "GameDetails?id=" + currentGamecode + "&languagecode=" + StaticHelper.CurrentUserDetails.LanguageCode);
						HTTPRequest hTTPRequest = checkinternet.@get(uri, OnRequestFinished);
						hTTPRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
						checkinternet.BestHTTPHeader(hTTPRequest);
						hTTPRequest.Send();
					}
					else
					{
						Uri uri2 = Helper.HTTP_Logger(trip_portal.BASEURL + "GameDetails?id=" + currentGamecode + "&languagecode=");
						HTTPRequest hTTPRequest2 = checkinternet.@get(uri2, OnRequestFinished);
						hTTPRequest2.SetHeader("Content-Type", "application/json; charset=UTF-8");
						checkinternet.BestHTTPHeader(hTTPRequest2);
						hTTPRequest2.Send();
					}
				}
			}
			yield return null;
		}
		detailjson = (IDictionary)Json.Deserialize(gamedetails);
		ExecuteAllJSONS(detailjson);
	}

	/// <summary>
	/// Removes the files directly inside persistentDataPath/HTTPCache; subfolders are left alone.
	/// </summary>
	private void ClearHTTPCache()
	{
		if (Directory.Exists(Application.persistentDataPath + "/HTTPCache/"))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/HTTPCache/");
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				fileInfo.Delete();
			}
		}
	}

	/// <summary>
	/// The scroll range is content height minus visible height plus the margin: with scrollTop at
	/// 2.0, scrollEnd at -3.0 and a visible screen from -1.0 to 1.0, maxyval = 5.0 - 2.0 + 0.164 =
	/// 3.164.
	/// </summary>
	private void CalculateScrollSize()
	{
		float y;
		Vector3 position = GameObject.Find("scrollTop").transform.position;
		y = position.y;
		float y2;
		Vector3 position2 = GameObject.Find("scrollEnd").transform.position;
		y2 = position2.y;
		float y3;
		Vector3 vector = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		y3 = ((Vector2)vector).y;
		float y4 = ((Vector2)Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f))).y;
		scrollbg.maxyval = y - y2 - (y4 - y3);
		scrollbg.maxyval += bottomButtonHeight;
	}

	/// <summary>
	/// Hides the lock display without deactivating the panel: the image becomes fully transparent
	/// and its three texts are turned off.
	/// </summary>
	private void Clean_TimerLock()
	{
		Image component = TimerPanel.GetComponent<Image>();
		Color color = component.color;
		color.a = 0f;
		component.color = color;
		TimerPanel.FindInChildren("Text1").SetActive(false);
		TimerPanel.FindInChildren("Text2").SetActive(false);
		TimerPanel.FindInChildren("Text3").SetActive(false);
	}

	/// <summary>
	/// Buttons are recomputed every frame so they follow login, download and timer changes.
	/// </summary>
	private void Update()
	{
		CheckIconDisplay();
	}

	/// <summary>
	/// On a 2xx response the body is written to the details file and kept in gamedetails, which
	/// ends the FetchGameDetails wait; result 1 returns to the last scene.
	/// </summary>
	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		switch (overallinterface.TestInternetFailed(response, request, "[CH_KCSS]"))
		{
		case 0:
			if (response.StatusCode >= 200 && response.StatusCode < 300)
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/" + currentGamecode);
				string detailsPath = Application.persistentDataPath + "/" + currentGamecode + "/gamedetails.txt";
				File.WriteAllText(detailsPath, response.DataAsText);
				gamedetails = response.DataAsText;
			}
			break;
		case 1:
			overall.OpenLastSceneQuick();
			break;
		case 2:
			break;
		}
	}

	/// <summary>
	/// Every object tagged "downloaditem" must carry DownloadAndDecompress; a match on
	/// immovablegameId means this game is being downloaded.
	/// </summary>
	public bool IsThisGameDownloading()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("downloaditem");
		foreach (GameObject gameObject in array)
		{
			if (gameObject.GetComponent<DownloadAndDecompress>().immovablegameId == bufferme.GetString("current_gamecode"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The flag variable means the lock timer blocks play, and flag2 means no login is stored, i.e.
	/// neither a login token nor both stored login keys exist. A game present locally or
	/// downloading skips all timer logic. Otherwise the button chosen depends on login, local
	/// presence, save presence, user rights and price.
	/// </summary>
	public void CheckIconDisplay()
	{
		if (currentGamecode == string.Empty)
		{
			return;
		}
		bool flag = false;
		bool flag2 = true;
		if (bufferme.HasKey("login_token"))
		{
			flag2 = false;
		}
		if (bufferme.HasKey("newinterface_login") && bufferme.HasKey("newinterface_password"))
		{
			flag2 = false;
		}
		bool flag3 = IsThisGameDownloading();
		if (trip_portal.IsTripPresentLocally(currentGamecode) || flag3)
		{
			Clean_TimerLock();
		}
		else
		{
			if (UnlockTime.HasValue)
			{
				DateTime? unlockTime = UnlockTime;
				// Unlock time still ahead. Beyond one day, Text1 says "available on" and Text2
				// shows the date as D / M / YYYY; otherwise Text2 is a countdown: 2h 5m 30s left
				// gives "2h 5m 30s ", and under one second gives "0s".
				if ((unlockTime.HasValue && unlockTime.GetValueOrDefault() > DateTime.Now) ? true : false)
				{
					DateTime dateTime;
					DateTime? unlockTime2 = UnlockTime;
					dateTime = unlockTime2.Value;
					flag = true;
					string text = dateTime.Day + " / " + dateTime.Month + " / " + dateTime.Year;
					TimeSpan timeSpan = UnlockTime.Value - DateTime.Now;
					TimerPanel.SetActive(true);
					Helper.FindInChildren(TimerPanel, "Text1").GetComponent<Text>().text = ((timeSpan.TotalDays > 1.0) ? localization.GetTextWithKey("GAMELOADER_TIMER_LOCKED1", "Trip availaible on :\n") : localization.GetTextWithKey("GAMELOADER_TIMER_LOCKED2", "Trip availaible in \n"));
					Helper.FindInChildren(TimerPanel, "Text2").GetComponent<Text>().text = ((!(timeSpan.TotalDays > 1.0)) ? ((timeSpan.TotalHours > 1.0) ? (string.Empty + timeSpan.Hours + "h ") : string.Empty) + ((timeSpan.TotalMinutes > 1.0) ? (string.Empty + timeSpan.Minutes + "m ") : string.Empty) + ((timeSpan.TotalSeconds > 1.0) ? (string.Empty + timeSpan.Seconds + "s ") : string.Empty) + ((timeSpan.TotalSeconds < 1.0) ? string.Concat(string.Empty, "0s") : string.Empty) : text);
				}
			}
			{
				// This block runs after the unlock check whether or not it matched.
				if (LockTime.HasValue)
				{
					DateTime? lockTime = LockTime;
					// Once the lock time has passed, the texts are cleared, any local copy of the
					// game is deleted and the closed message is shown.
					if ((lockTime.HasValue && lockTime.GetValueOrDefault() < DateTime.Now) ? true : false)
					{
						Helper.FindInChildren(TimerPanel, "Text1").GetComponent<Text>().text = string.Empty;
						Helper.FindInChildren(TimerPanel, "Text2").GetComponent<Text>().text = string.Empty;
						flag = true;
						TimerPanel.SetActive(true);
						if (trip_portal.IsTripPresentLocally(currentGamecode))
						{
							trip_portal.DeleteDownloadGameToLocals(currentGamecode);
						}
						Helper.FindInChildren(TimerPanel, "Text3").GetComponent<Text>().text = localization.GetTextWithKey("GAMELOADER_TIMER_CLOSED", "Trip not availaible anymore");
					}
				}
				// With no timer shown the panel is hidden; with one shown the login button is
				// hidden.
				if (!flag)
				{
					TimerPanel.SetActive(false);
				}
				else if (btnList.Length > 0)
				{
					btnList[0].SetActive(false);
				}
			}
		}
		// When the demo button is shown, the timer no longer blocks button selection.
		if (ScoresHelper.DemoButtonShown())
		{
			flag = false;
		}
		if (!flag2 && !flag)
		{
			// Logged in and installed: with a save present, admins, one fixed user id, members of
			// an organization whose id matches the game's author id, and brands with ResetButton
			// get continue/delete; the author also gets continue/delete; everyone else gets play.
			if (trip_portal.IsTripPresentLocally(currentGamecode) && !flag3)
			{
				if (trip_portal.IsTripSavePresent(currentGamecode))
				{
					bool flag4 = false;
					if (StaticHelper.organizationIds != null)
					{
						Guid[] array = StaticHelper.organizationIds.ToArray();
						foreach (Guid guid in array)
						{
							// Organization ids are compared as lower-case text with the author id.
							if (guid.ToString().ToLower() == StaticHelper.GetGameDetailsAuthorId(bufferme.GetString("current_gamecode")).ToLower())
							{
								flag4 = true;
							}
						}
					}
					if (bufferme.GetInt("IsAdmin") == 1 || bufferme.GetString("current_userid").ToUpper() == "5F59848F-05BD-42EB-BDF9-F8A4BB19354A" || flag4 || BrandData.ResetButton)
					{
						if (!flag)
						{
							SetButtonSet(btnSet.continue_delete);
						}
					}
					else if (bufferme.GetString("current_userid") == StaticHelper.GetGameDetailsAuthorId(bufferme.GetString("current_gamecode")))
					{
						if (!flag)
						{
							SetButtonSet(btnSet.continue_delete);
						}
					}
					else if (!flag)
					{
						SetButtonSet(btnSet.play);
					}
				}
				else if (!flag)
				{
					SetButtonSet(btnSet.play);
				}
			}
			else if (TiersPrice != 0.0 && !Unibill_Taltano.WasIPurchased(bufferme.GetString("current_gamecode")))
			{
				if (!flag)
				{
					SetButtonSet(btnSet.buy);
				}
				// The price text is refreshed on every call, even while a timer blocks the buy
				// button.
				GameObject gameObject2 = btnList[1].FindInChildren("price");
				TextMesh component = gameObject2.GetComponent<TextMesh>();
				component.text = Unibill_Taltano.GetPriceAsText((int)TiersPrice);
			}
			else if (!flag)
			{
				SetButtonSet(btnSet.download);
			}
		}
		else if (trip_portal.IsTripPresentLocally(currentGamecode))
		{
			if (!flag)
			{
				SetButtonSet(btnSet.logintoplay);
			}
			else
			{
				GameObject[] array2 = btnList;
				foreach (GameObject gameObject3 in array2)
				{
					gameObject3.SetActive(false);
				}
			}
		}
		else if (!flag)
		{
			SetButtonSet(btnSet.login);
		}
		else
		{
			GameObject[] array3 = btnList;
			foreach (GameObject gameObject4 in array3)
			{
				gameObject4.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Activates only the button whose index matches and toggles only the ones whose state changes.
	/// CalculateScrollSize runs on every call, which through Update is every frame.
	/// </summary>
	private void SetButtonSet(btnSet onlySurvivingButton)
	{
		for (int i = 0; i < btnList.Length; i++)
		{
			bool flag = i == (int)onlySurvivingButton;
			if (btnList[i].activeSelf != flag)
			{
				btnList[i].SetActive(flag);
			}
		}
		CalculateScrollSize();
	}

	/// <summary>
	/// A reply containing "UserCanPlay" or "AlreadyBought" records the game as purchased. The list
	/// is loaded from "allpurchaseditems" split on ';' and saved back with each entry followed by
	/// ';': stored "a;b;" splits into a, b and an empty entry, so adding c saves "a;b;;c;".
	/// </summary>
	private void OnRequestGameStateFinished(HTTPRequest request, HTTPResponse response)
	{
		switch (overallinterface.TestInternetFailed(response, request, "[GL_GP]"))
		{
		case 0:
			if (response.DataAsText.Contains("UserCanPlay") || response.DataAsText.Contains("AlreadyBought"))
			{
				if (Unibill_Taltano.MyPurchasedGames == null)
				{
					if (bufferme.HasKey("allpurchaseditems"))
					{
						Unibill_Taltano.MyPurchasedGames = new List<string>(bufferme.GetString("allpurchaseditems").Split(';'));
					}
					else
					{
						Unibill_Taltano.MyPurchasedGames = new List<string>();
					}
				}
				Unibill_Taltano.MyPurchasedGames.Add(bufferme.GetString("current_gamecode"));
				string text = string.Empty;
				foreach (string myPurchasedGame in Unibill_Taltano.MyPurchasedGames)
				{
					text = text + myPurchasedGame + ";";
				}
				bufferme.SetString("allpurchaseditems", text);
			}
			break;
		case 1:
			break;
		case 2:
			return;
		}
	}

	/// <summary>
	/// Only a body containing both "FirstName" and "LastName" is parsed; a missing, null or
	/// non-string Email leaves existingemail empty.
	/// </summary>
	private void OnRequestFinishedEmailTest(HTTPRequest request, HTTPResponse response)
	{
		switch (overallinterface.TestInternetFailed(response, request, "[OI_ACC]"))
		{
		case 0:
			if (response.DataAsText.Contains("FirstName") && response.DataAsText.Contains("LastName"))
			{
				IDictionary dictionary = (IDictionary)Json.Deserialize(response.DataAsText);
				try
				{
					contactmaker.existingemail = (string)dictionary["Email"];
				}
				catch
				{
					contactmaker.existingemail = string.Empty;
				}
				if (dictionary["Email"] == null)
				{
					contactmaker.existingemail = string.Empty;
				}
			}
			break;
		case 1:
			break;
		case 2:
			break;
		}
	}

	/// <summary>
	/// Static reset of per-game preference keys and flags, run first in Awake.
	/// </summary>
	public static void DeleteSettings()
	{
		bufferme.DeleteKey("gamestarted_reboot");
		bufferme.SetString("current_gamename", string.Empty);
		StaticHelper.DisableButtonswapUpdate = false;
		bufferme.DeleteKey("infooverlay");
		bufferme.DeleteKey("gameoverdisplay");
		bufferme.DeleteKey("savedcrashpickupposition");
		logger.LogText("crashpickupposition deleted 2");
		bufferme.DeleteKey("crashpickupposition");
		bufferme.DeleteKey("current_challenge_json");
		bufferme.DeleteKey("current_route_json");
		game_scrollstoryboardtext.gettextheight = true;
		overallinterface.IamInAGame = false;
		overallinterface.lastLoadRealGameDetailsScene = string.Empty;
		contactmaker.existingemail = string.Empty;
	}

	/// <summary>
	/// Starts the map load, then looks for a banner cached under the game code and
	/// StaticHelper.gameloaderrevision, so another revision misses the cache. Without a cached file
	/// it waits for the game list entry and downloads GameImageLink; with one it loads the file
	/// through WWW, with spaces escaped as %20.
	/// </summary>
	private IEnumerator CheckImageCache()
	{
		StartCoroutine("LoadMapFromNet");
		texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		string path = string.Empty;
		path = ((!File.Exists(Application.persistentDataPath + "/cacheJordanLarge/thumb_" + currentGamecode + "_" + StaticHelper.gameloaderrevision + ".jpg")) ? null : (Application.persistentDataPath + "/cacheJordanLarge/thumb_" + currentGamecode + "_" + StaticHelper.gameloaderrevision + ".jpg"));
		if (string.IsNullOrEmpty(path))
		{
			while (gamelistdetails == null)
			{
				yield return new WaitForSeconds(0.1f);
			}
			string imgUri = (string)gamelistdetails["GameImageLink"];
			HTTPRequest request = checkinternet.@get(Helper.HTTP_Logger(imgUri), OnImageDownloaded);
			request.Send();
			yield break;
		}
		string localPath = path;
		WWW localwww = new WWW("file://" + localPath.Replace(" ", "%20"));
		yield return localwww;
		texture = localwww.textureNonReadable;
		bannerPic.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		bannerPic.SetActive(true);
		CalculateScrollSize();
	}

	/// <summary>
	/// Waits for completelist, then reads the game's Location. A missing location, or one at
	/// exactly 0,0, hides the location row and moves the next block up to y = -0.127. Otherwise a
	/// map cached under the coordinates is loaded, or a static map image is requested and its save
	/// path recorded.
	/// </summary>
	private IEnumerator LoadMapFromNet()
	{
		Texture2D mytexture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		string path2 = string.Empty;
		while (ServerConnector.completelist == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		List<object> gamelisttoscan = ServerConnector.completelist;
		IDictionary mygame = null;
		foreach (IDictionary item in gamelisttoscan)
		{
			if (currentGamecode == (string)item["Id"])
			{
				mygame = item;
				// From here mygame holds only the Location dictionary.
				mygame = (IDictionary)mygame["Location"];
				break;
			}
		}
		bool wronglocation = false;
		if (mygame == null)
		{
			wronglocation = true;
		}
		else
		{
			double num = (double)mygame["Latitude"];
			double num2 = (double)mygame["Longitude"];
			if (num == 0.0 && num2 == 0.0)
			{
				wronglocation = true;
			}
		}
		if (wronglocation)
		{
			GameObject.Find("locationitem").SetActive(false);
			GameObject gameObject = GameObject.Find("afterlocationitem");
			if (gameObject != null)
			{
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, -0.127f, gameObject.transform.localPosition.z);
			}
		}
		else
		{
			// The cache name embeds the coordinates, e.g. "map52.1,4.3.jpg", so a moved location
			// fetches a new map.
			string text = "map" + mygame["Latitude"] + "," + mygame["Longitude"] + ".jpg";
			if (File.Exists(Application.persistentDataPath + "/" + currentGamecode + "/" + text))
			{
				path2 = Application.persistentDataPath + "/" + currentGamecode + "/" + text;
				WWW localwww = new WWW("file://" + path2.Replace(" ", "%20"));
				yield return localwww;
				mytexture = localwww.textureNonReadable;
				texturestack.TextureStackAdd(mytexture, path2);
				geomapshow.GetComponent<Renderer>().material.SetTexture("_MainTex", mytexture);
			}
			else
			{
				myfilename = text;
				LastSet_mypath = Application.persistentDataPath + "/" + currentGamecode + "/" + myfilename;
				path2 = "https://maps.googleapis.com/maps/api/staticmap?center=" + mygame["Latitude"] + "," + mygame["Longitude"];
				path2 += "&zoom=15&size=512x256&path=weight:3%7Ccolor:blue%7Cenc:{coaHnetiVjM??_SkM??~R&key=YOUR_GOOGLE_MAPS_API_KEY";
				HTTPRequest hTTPRequest = checkinternet.@get(Helper.HTTP_Logger(path2), OnRequestFinishedVersionTest);
				hTTPRequest.Send();
			}
		}
	}

	/// <summary>
	/// Shows the received map and saves it as JPG at LastSet_mypath, the path recorded by
	/// LoadMapFromNet; result 1 only logs.
	/// </summary>
	private void OnRequestFinishedVersionTest(HTTPRequest request, HTTPResponse response)
	{
		switch (overallinterface.TestInternetFailed(response, request, "[OI_GOO]"))
		{
		case 0:
		{
			Texture2D texture2D = null;
			texture2D = response.DataAsTexture2D;
			texturestack.TextureStackAdd(texture2D, request.Uri.ToString());
			geomapshow.GetComponent<Renderer>().material.SetTexture("_MainTex", texture2D);
			byte[] value = texture2D.EncodeToJPG();
			File.WriteAllBytes(LastSet_mypath, value);
			break;
		}
		case 1:
			UnityEngine.Debug.Log("Google error");
			break;
		case 2:
			break;
		}
	}

	/// <summary>
	/// On success the bytes become a clamped texture, shown on the banner if it still exists, and
	/// cached as JPG under the game and revision name read by CheckImageCache. Result 1 clears the
	/// HTTP cache and retries once, guarded by bannerRetried.
	/// </summary>
	private void OnImageDownloaded(HTTPRequest req, HTTPResponse resp)
	{
		switch (overallinterface.TestInternetFailed(resp, req, "[GL_IM]"))
		{
		case 0:
		{
			Texture2D texture2D = new Texture2D(0, 0, TextureFormat.RGB24, false);
			texture2D.LoadImage(resp.Data);
			texture2D.wrapMode = TextureWrapMode.Clamp;
			texturestack.TextureStackAdd(texture2D, "game_loader OnImageDownloaded() created image");
			if (!bannerPic.IsDestroyed())
			{
				bannerPic.GetComponent<Renderer>().material.SetTexture("_MainTex", texture2D);
				bannerPic.SetActive(true);
				CalculateScrollSize();
			}
			Directory.CreateDirectory(Application.persistentDataPath + "/cacheJordanLarge");
			File.WriteAllBytes(Application.persistentDataPath + "/cacheJordanLarge/thumb_" + currentGamecode + "_" + StaticHelper.gameloaderrevision + ".jpg", texture2D.EncodeToJPG());
			break;
		}
		case 1:
		{
			if (bannerRetried)
			{
				break;
			}
			bannerRetried = true;
			ClearHTTPCache();
			string imgUri = (string)gamelistdetails["GameImageLink"];
			HTTPRequest hTTPRequest = checkinternet.@get(Helper.HTTP_Logger(imgUri), OnImageDownloaded);
			hTTPRequest.Send();
			break;
		}
		case 2:
			break;
		}
	}

	/// <summary>
	/// Times arrive as date-time text such as "2000-01-01T09:05:00"; the part after 'T' is split on
	/// ':' into hour and minute, giving "9" + HOUR_SEPERATOR + "05". Equal start and end show once,
	/// so two missing values show a single "-"; otherwise the result reads "start UNTIL end".
	/// </summary>
	private void OpenHours(IDictionary injson)
	{
		string value = "-";
		string value2 = string.Empty;
		if (injson["OpenFrom"] != null)
		{
			try
			{
				value2 = (string)injson["OpenFrom"];
			}
			catch
			{
				value2 = string.Empty;
			}
			if (value2 != string.Empty)
			{
				string[] array = value2.Split('T');
				value2 = array[1];
				array = value2.Split(':');
				int.TryParse(array[0], out int result);
				int.TryParse(array[1], out int result2);
				value = result + localization.GetTextWithKey("HOUR_SEPERATOR") + result2.ToString("D2");
			}
		}
		string value3 = "-";
		if (injson["OpenTill"] != null)
		{
			try
			{
				value2 = (string)injson["OpenTill"];
			}
			catch
			{
				value2 = string.Empty;
			}
			if (value2 != string.Empty)
			{
				string[] array2 = value2.Split('T');
				value2 = array2[1];
				array2 = value2.Split(':');
				int.TryParse(array2[0], out int result3);
				int.TryParse(array2[1], out int result4);
				value3 = result3 + localization.GetTextWithKey("HOUR_SEPERATOR") + result4.ToString("D2");
			}
		}
		string text = value;
		if (value != value3)
		{
			text = value + " " + localization.GetTextWithKey("UNTIL_SEPERATOR") + " " + value3;
		}
		GameObject gameObject = GameObject.Find("line_open_hours/value");
		if (gameObject != null)
		{
			TextMesh component = gameObject.GetComponent<TextMesh>();
			component.gameObject.TryWrap(text);
		}
	}

	/// <summary>
	/// OpeningDays lists the open days. The text starts as all seven localized weekday codes, each
	/// followed by a comma, and each open day's code is removed. Monday to Friday open leaves the
	/// Saturday and Sunday codes with the last comma trimmed. An empty list, or all seven days
	/// open, shows "-".
	/// </summary>
	private void ClosingDays(IDictionary injson)
	{
		GameObject gameObject = GameObject.Find("line_closing_day/value");
		if (gameObject != null)
		{
			string text = "-";
			if (injson["OpeningDays"] != null)
			{
				IList list = null;
				try
				{
					list = (IList)injson["OpeningDays"];
				}
				catch
				{
					list = null;
				}
				if (list != null)
				{
					text = localization.GetTextWithKey("WEEKDAYCODE_1") + "," + localization.GetTextWithKey("WEEKDAYCODE_2") + "," + localization.GetTextWithKey("WEEKDAYCODE_3") + "," + localization.GetTextWithKey("WEEKDAYCODE_4") + "," + localization.GetTextWithKey("WEEKDAYCODE_5") + "," + localization.GetTextWithKey("WEEKDAYCODE_6") + "," + localization.GetTextWithKey("WEEKDAYCODE_7") + ",";
					if (list.Count == 0)
					{
						text = "-";
					}
					else
					{
						foreach (string item in list)
						{
							if (item == null)
							{
								continue;
							}
							switch (item)
							{
							case "Monday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_1") + ",", string.Empty);
								break;
							case "Tuesday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_2") + ",", string.Empty);
								break;
							case "Wednesday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_3") + ",", string.Empty);
								break;
							case "Thursday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_4") + ",", string.Empty);
								break;
							case "Friday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_5") + ",", string.Empty);
								break;
							case "Saturday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_6") + ",", string.Empty);
								break;
							case "Sunday":
								text = text.Replace(localization.GetTextWithKey("WEEKDAYCODE_7") + ",", string.Empty);
								break;
							}
						}
						if (text.Length > 0 && text[text.Length - 1] == ',')
						{
							text = text.Substring(0, text.Length - 1);
						}
						if (text == string.Empty)
						{
							text = "-";
						}
					}
				}
			}
			gameObject.TryWrap(text);
		}
	}

	/// <summary>
	/// Haversine distance from the smoothed GPS position to the game location, truncated to whole
	/// kilometres: 12.9 shows "12km". No location shows "0km".
	/// </summary>
	private void DistanceSection(IDictionary injson)
	{
		double num = 0.0;
		if (injson != null)
		{
			IDictionary dictionary = (IDictionary)injson["Location"];
			if (dictionary != null)
			{
				locWGS84 location = default(locWGS84);
				location.Latitude = (double)dictionary["Latitude"];
				location.Longitude = (double)dictionary["Longitude"];
				InnerLoc gPSSmoothValues = locate_buffer.GetGPSSmoothValues();
				num = GeoDistance(new locWGS84
				{
					Latitude = gPSSmoothValues.lat,
					Longitude = gPSSmoothValues.lon
				}, location);
			}
		}
		TextMesh component = scrollbackground.FindInChildren("showdistance").GetComponent<TextMesh>();
		int num2 = (int)num;
		component.text = num2 + "km";
	}

	/// <summary>
	/// Clears the stored per-game event keys, parses LockTime and UnlockTime from the JSON and
	/// converts them to local time so CheckIconDisplay can compare them with DateTime.Now. It then
	/// registers both with EventTimerManager, including null for a missing one.
	/// </summary>
	private void TimerSection(IDictionary injson)
	{
		bufferme.DeleteKey(currentGamecode + "_Event_UnlockTime");
		bufferme.DeleteKey(currentGamecode + "_Event_LockTime");
		if (injson["LockTime"] != null)
		{
			LockTime = Convert.ToDateTime((string)injson["LockTime"]);
			LockTime = LockTime.Value.ToLocalTime();
		}
		if (injson["UnlockTime"] != null)
		{
			UnlockTime = Convert.ToDateTime((string)injson["UnlockTime"]);
			UnlockTime = UnlockTime.Value.ToLocalTime();
		}
		overall.gameObject.GetComponent<EventTimerManager>().AddGameToWatchList(currentGamecode, LockTime, UnlockTime);
	}

	/// <summary>
	/// AllLanguages is a comma list of codes. More than three become upper-case codes, and three or
	/// fewer become full names: "de,fr" shows "Deutsch, Français". Unknown entries become
	/// English/EN, so an empty value shows "English", and " fr" with a leading space is not
	/// matched.
	/// </summary>
	private void LanguageSection(IDictionary injson)
	{
		TextMesh component = GameObject.Find("line_lang/value").GetComponent<TextMesh>();
		string text = string.Empty;
		try
		{
			text = (string)injson["AllLanguages"];
		}
		catch
		{
			text = string.Empty;
		}
		if (text == null)
		{
			text = string.Empty;
		}
		string[] array = text.Split(',');
		text = string.Empty;
		if (array.Length > 3)
		{
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				if (text2 != null)
				{
					switch (text2)
					{
					case "de":
						array[i] = "DE";
						continue;
					case "it":
						array[i] = "IT";
						continue;
					case "es":
						array[i] = "ES";
						continue;
					case "nl":
						array[i] = "NL";
						continue;
					case "fr":
						array[i] = "FR";
						continue;
					case "ru":
						array[i] = "RU";
						continue;
					case "zh":
						array[i] = "ZH";
						continue;
					}
				}
				array[i] = "EN";
			}
		}
		else
		{
			for (int j = 0; j < array.Length; j++)
			{
				string text3 = array[j];
				if (text3 != null)
				{
					switch (text3)
					{
					case "de":
						array[j] = "Deutsch";
						continue;
					case "it":
						array[j] = "Italiano";
						continue;
					case "es":
						array[j] = "Español";
						continue;
					case "nl":
						array[j] = "Nederlands";
						continue;
					case "fr":
						array[j] = "Français";
						continue;
					case "ru":
						array[j] = "Russian";
						continue;
					case "zh":
						array[j] = "Chinese";
						continue;
					}
				}
				array[j] = "English";
			}
		}
		text = string.Join(", ", array);
		component.gameObject.TryWrap(text);
	}

	/// <summary>
	/// Makes the icon transparent, polls the texture stack every 0.25 s until the file loads, then
	/// applies the texture and a blue tint through _Color.
	/// </summary>
	private IEnumerator SetTypeIcon(string fname)
	{
		GameObject gametypeicon = scrollbackground.FindInChildren("gametypeicon");
		Renderer rend = gametypeicon.GetComponent<Renderer>();
		if (rend != null)
		{
			if (rend.material.HasProperty("_Color"))
			{
				Color color = new Color(1f, 1f, 1f, 0f);
				rend.material.SetColor("_Color", color);
				rend.material.color = color;
			}
			Texture2D mytext2 = null;
			while (mytext2 == null)
			{
				mytext2 = texturestack.LoadTextureStackFile(fname, true);
				if (mytext2 == null)
				{
					yield return new WaitForSeconds(0.25f);
				}
			}
			rend.material.SetTexture("_MainTex", mytext2);
			if (rend.material.HasProperty("_Color"))
			{
				Color color2 = new Color(0.02734375f, 0.6640625f, 0.89453125f);
				rend.material.SetColor("_Color", color2);
				rend.material.color = color2;
			}
		}
	}

	/// <summary>
	/// Stores Type in StaticHelper.GameType and loads the icon from brandfiles/typeicon_&lt;type
	/// lower-case&gt;.png. The difficulty label is set for the five known levels; any other value
	/// leaves it unchanged.
	/// </summary>
	private void DifficultySection(IDictionary injson)
	{
		GameObject gameObject = scrollbackground.FindInChildren("gametypeicon");
		if (!(gameObject == null))
		{
			string value = string.Empty;
			try
			{
				value = (string)injson["Type"];
			}
			catch
			{
				value = string.Empty;
			}
			StaticHelper.GameType = value;
			string value2 = string.Empty;
			TextMesh component = GameObject.Find("DifficultyLevel").GetComponent<TextMesh>();
			try
			{
				value2 = (string)injson["Difficulty"];
			}
			catch
			{
				value2 = null;
			}
			Renderer component2 = gameObject.GetComponent<Renderer>();
			if (component2 != null && injson != null)
			{
				string text = string.Empty;
				try
				{
					text = (string)injson["Type"];
				}
				catch
				{
					text = string.Empty;
				}
				string text2 = Application.persistentDataPath + "/brandfiles/typeicon_" + text.ToLower() + ".png";
				StartCoroutine(SetTypeIcon(text2));
			}
			if (component != null && value2 != null)
			{
				switch (value2)
				{
				case "Kids":
					component.text = localization.GetTextWithKey("GAMEDETAILDIFFCULTY") + ": " + localization.GetTextWithKey("DIFFICULTYKIDS");
					break;
				case "Easy":
					component.text = localization.GetTextWithKey("GAMEDETAILDIFFCULTY") + ": " + localization.GetTextWithKey("DIFFICULTYEASY");
					break;
				case "Medium":
					component.text = localization.GetTextWithKey("GAMEDETAILDIFFCULTY") + ": " + localization.GetTextWithKey("DIFFICULTYMEDIUM");
					break;
				case "Hard":
					component.text = localization.GetTextWithKey("GAMEDETAILDIFFCULTY") + ": " + localization.GetTextWithKey("DIFFICULTYHARD");
					break;
				case "Extreme":
					component.text = localization.GetTextWithKey("GAMEDETAILDIFFCULTY") + ": " + localization.GetTextWithKey("DIFFICULTYEXTREME");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Ignores injson and reads LatestRevision from StaticHelper's details for the current game.
	/// </summary>
	private void RevisionSection(IDictionary injson)
	{
		GameObject gameObject = scrollbackground.FindInChildren("line_revision").FindInChildren("value");
		TextMesh component = gameObject.GetComponent<TextMesh>();
		component.text = StaticHelper.GetGameDetailsValue("LatestRevision", bufferme.GetString("current_gamecode")).ToString();
	}

	/// <summary>
	/// An Int64 or Double rating sets the stars; another type gives 0 stars, and a missing rating
	/// shows 4.
	/// </summary>
	private void RatingSection(IDictionary injson)
	{
		double num = 0.0;
		if (injson["Rating"] != null)
		{
			switch (injson["Rating"].GetType().ToString())
			{
			case "System.Int64":
				num = (long)injson["Rating"];
				break;
			case "System.Double":
				num = (double)injson["Rating"];
				break;
			}
			ratingscript ratingscript = UnityEngine.Object.FindObjectOfType<ratingscript>();
			ratingscript.SetStars((float)num);
		}
		else
		{
			ratingscript ratingscript2 = UnityEngine.Object.FindObjectOfType<ratingscript>();
			ratingscript2.SetStars(4f);
		}
	}

	/// <summary>
	/// Maps the price level name to tier 0 to 7. For a paid, unpurchased game it asks GamePurchase
	/// with the escaped game id and device id, and OnRequestGameStateFinished records the game as
	/// purchased when the reply allows play.
	/// </summary>
	private void PriceSection(IDictionary injson)
	{
		IDictionary dictionary = (IDictionary)injson["PriceInfo"];
		if (dictionary != null && dictionary["PriceLevel"] != null)
		{
			switch ((string)dictionary["PriceLevel"])
			{
			case "Free":
				TiersPrice = 0.0;
				break;
			case "Basic":
				TiersPrice = 1.0;
				break;
			case "Essential":
				TiersPrice = 2.0;
				break;
			case "Advanced":
				TiersPrice = 3.0;
				break;
			case "Professional":
				TiersPrice = 4.0;
				break;
			case "Special":
				TiersPrice = 5.0;
				break;
			case "Extra":
				TiersPrice = 6.0;
				break;
			case "Super":
				TiersPrice = 7.0;
				break;
			}
		}
		if (TiersPrice != 0.0 && !Unibill_Taltano.WasIPurchased(bufferme.GetString("current_gamecode")))
		{
			ClearHTTPCache();
			string purchaseUrl = trip_portal.BASEURL + "GamePurchase?GameId=" + WWW.EscapeURL(bufferme.GetString("current_gamecode")) + "&MachineId=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier);
			HTTPRequest hTTPRequest = checkinternet.@get(Helper.HTTP_Logger(purchaseUrl), OnRequestGameStateFinished);
			checkinternet.BestHTTPHeader(hTTPRequest);
			hTTPRequest.Send();
		}
	}

	/// <summary>
	/// Parses a duration such as "PT1H30M". After "PT" and "P" are stripped, each unit letter takes
	/// the number before it and scanning restarts on the rest. "1H30M": H at index 1 adds 3600 and
	/// leaves "30M", M at index 2 adds 1800 and leaves "", so 5400 s shows "1 HOUR 30 MINUTES".
	/// Seconds are summed but not displayed.
	/// </summary>
	private void GameDurationSection(IDictionary injson)
	{
		long num = 0L;
		if (injson["Duration"] != null)
		{
			string text = (string)injson["Duration"];
			text = text.Replace("PT", string.Empty);
			text = text.Replace("P", string.Empty);
			int num2 = 0;
			while (true)
			{
				string text2 = text.Substring(num2, 1);
				switch (text2)
				{
				case "S":
				{
					string s5 = text.Substring(0, num2);
					int.TryParse(s5, out int result3);
					num += result3;
					text = text.Substring(num2 + 1);
					num2 = -1;
					break;
				}
				case "M":
				{
					string s4 = text.Substring(0, num2);
					int.TryParse(s4, out int result2);
					num += result2 * 60;
					text = text.Substring(num2 + 1);
					num2 = -1;
					break;
				}
				case "H":
				{
					string s3 = text.Substring(0, num2);
					int.TryParse(s3, out int result);
					num += result * 60 * 60;
					text = text.Substring(num2 + 1);
					num2 = -1;
					break;
				}
				case "D":
				{
					string s2 = text.Substring(0, num2);
					int.TryParse(s2, out int result4);
					num += result4 * 60 * 60 * 24;
					text = text.Substring(num2 + 1);
					num2 = -1;
					break;
				}
				}
				if (text.Length <= 0)
				{
					break;
				}
				num2++;
			}
			TextMesh component = scrollbackground.FindInChildren("DurationValue").GetComponent<TextMesh>();
			long num3 = num / 3600;
			num -= num3 * 60 * 60;
			long num4 = num / 60;
			num -= num4 * 60;
			// No hours and no minutes shows UNKNOWN_ITEM; minutes alone show "N MINUTES"; hours
			// with minutes pad minutes to two digits; whole hours use singular or plural.
			string text3 = string.Empty;
			if (num3 == 0L)
			{
				if (num4 == 0L)
				{
					text3 += localization.GetTextWithKey("UNKNOWN_ITEM");
				}
				else
				{
					text3 = text3 + num4 + " " + localization.GetTextWithKey("MINUTES_MIDDLE");
				}
			}
			else if (num4 > 0)
			{
				if (num3 == 1)
				{
					string str = text3;
					text3 = str + num3 + " " + localization.GetTextWithKey("HOUR_MIDDLE") + " " + num4.ToString("D2") + " " + localization.GetTextWithKey("MINUTES_MIDDLE");
				}
				else
				{
					string str2 = text3;
					text3 = str2 + num3 + " " + localization.GetTextWithKey("HOURS_MIDDLE") + " " + num4.ToString("D2") + " " + localization.GetTextWithKey("MINUTES_MIDDLE");
				}
			}
			else if (num3 == 1)
			{
				text3 = text3 + num3 + " " + localization.GetTextWithKey("HOUR_MIDDLE");
			}
			else if (num3 == 0)
			{
				text3 += "-";
			}
			else
			{
				text3 = text3 + num3 + " " + localization.GetTextWithKey("HOURS_MIDDLE");
			}
			component.text = text3;
		}
	}

	/// <summary>
	/// Author name and description come from StaticHelper's details for the current game, not from
	/// injson; a missing or non-string description shows empty text. The coroutine started here
	/// repositions the rows every 0.2 s for as long as this object lives.
	/// </summary>
	private void AuthorSection(IDictionary injson)
	{
		TextMesh component = scrollbackground.FindInChildren("text_author_name").GetComponent<TextMesh>();
		string text = localization.GetTextWithKey("AUTHORICONPRETEXT") + " " + StaticHelper.GetGameDetailsAuthorName(bufferme.GetString("current_gamecode"));
		component.gameObject.TryWrap(text);
		GameObject gameObject = scrollbackground.FindInChildren("text_author_desc");
		IDictionary gameDetailsIDictionary = StaticHelper.GetGameDetailsIDictionary("Author", bufferme.GetString("current_gamecode"));
		component = gameObject.GetComponent<TextMesh>();
		try
		{
			text = (string)gameDetailsIDictionary["Description"];
		}
		catch
		{
			text = string.Empty;
		}
		text = ((text != null) ? text : string.Empty);
		component.gameObject.TryWrap(text);
		StartCoroutine("UpdatePosition");
	}

	private IEnumerator UpdatePosition()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			UpdateDetailPositions();
		}
	}

	/// <summary>
	/// Places each "after" block directly below the rendered bottom of the text above it, so rows
	/// follow the wrapped height of the description and the author description.
	/// </summary>
	private void UpdateDetailPositions()
	{
		GameObject gameObject = scrollbackground.FindInChildren("description");
		float num = 0f;
		if (gameObject != null)
		{
			num = gameObject.GetComponent<Renderer>().bounds.size.y;
		}
		GameObject gameObject2 = GameObject.Find("itemsAfterDescription");
		gameObject2.transform.localPosition = new Vector3(0f, gameObject.transform.localPosition.y - num, 0f);
		gameObject = scrollbackground.FindInChildren("text_author_desc");
		num = 0f;
		if (gameObject != null)
		{
			num = gameObject.GetComponent<Renderer>().bounds.size.y;
		}
		gameObject2 = GameObject.Find("itemsAfterAuthorDesc");
		gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x, gameObject.transform.localPosition.y - num, 0f);
	}

	/// <summary>
	/// Waits a second so wrapped text has its final size, then pushes each row's following block
	/// down.
	/// </summary>
	private IEnumerator UpdateSmallPositions()
	{
		yield return new WaitForSeconds(1f);
		ShiftObjectDown("category", "gametype");
		ShiftObjectDown("tools", "value");
		ShiftObjectDown("duration", "DurationValue");
		ShiftObjectDown("open_hours", "value");
		ShiftObjectDown("closing_day", "value");
		ShiftObjectDown("lang", "value");
		ShiftObjectDown("locations", "challenges");
		ShiftObjectDown("size", "filesize");
		ShiftObjectDown("revision", "value");
	}

	/// <summary>
	/// Keeps the raw byte size in neededspace and shows whole megabytes: 5,000,000 bytes / 1024 =
	/// 4882, / 1024 = 4, so "4MB".
	/// </summary>
	private void FileSizeSection(IDictionary injson)
	{
		TextMesh component = scrollbackground.FindInChildren("filesize").GetComponent<TextMesh>();
		long num = 0L;
		if (injson["FileSize"] != null)
		{
			num = (long)injson["FileSize"];
		}
		neededspace = num;
		num /= 1024;
		num /= 1024;
		component.gameObject.TryWrap(num + "MB");
	}

	/// <summary>
	/// Sets after&lt;name&gt; to the line's y minus the detected text's height above one line
	/// (0.085), clamped at zero: a 0.2 high text moves it down 0.115, while a single line leaves it
	/// level with the row.
	/// </summary>
	private void ShiftObjectDown(string name, string detectobj)
	{
		GameObject gameObject = scrollbackground.FindInChildren("line_" + name);
		GameObject gameObject2 = gameObject.FindInChildren(detectobj);
		GameObject gameObject3 = scrollbackground.FindInChildren("after" + name);
		float num = 0f;
		Renderer component = gameObject2.GetComponent<Renderer>();
		num = component.bounds.size.y;
		num -= 0.085f;
		if (num < 0f)
		{
			num = 0f;
		}
		gameObject3.transform.localPosition = new Vector3(gameObject3.transform.localPosition.x, gameObject.transform.localPosition.y - num, gameObject3.transform.localPosition.z);
	}

	private static double toRadian(double val)
	{
		return Math.PI / 180.0 * val;
	}

	/// <summary>
	/// Haversine great-circle distance in kilometres on a sphere of radius 6371; Min(1, ...) keeps
	/// rounding from pushing Asin past its domain. Points one degree of latitude apart give about
	/// 111.2 km.
	/// </summary>
	public static double GeoDistance(locWGS84 loc1, locWGS84 loc2)
	{
		double num = 6371.0;
		double val = toRadian(loc2.Latitude - loc1.Latitude);
		double val2 = toRadian(loc2.Longitude - loc1.Longitude);
		double val3 = Math.Sin(val / 2.0) * Math.Sin(val / 2.0) + Math.Cos(toRadian(loc1.Latitude)) * Math.Cos(toRadian(loc2.Latitude)) * Math.Sin(val2 / 2.0) * Math.Sin(val2 / 2.0);
		double num2 = 2.0 * Math.Asin(Math.Min(1.0, Math.Sqrt(val3)));
		return num * num2;
	}
}
