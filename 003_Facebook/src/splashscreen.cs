/*
 * Runs the startup sequence of the splash scene. Awake starts the internet loop and an IP-based
 * location lookup, then runs LoadFirstFiles, which copies bundled brand files from the app package
 * into persistent storage. The same coroutine unpacks embedded games on first run and downloads a
 * newer build when the server reports a higher revision. Server details for each game arrive
 * asynchronously through OnRequestFinished, which fills static arrays by the request Tag; the
 * coroutine polls those arrays before comparing versions. Zip extraction runs on a worker thread
 * that shares androidzip and unzipfailed with the coroutine, after which language, login and crash
 * state pick the first scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BestHTTP;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Ionic.Zip;
using System.Text;


public class splashscreen : MonoBehaviour
{
	/// <summary>
	/// Fetched near the end of LoadFirstFiles and used afterwards for all scene stack calls,
	/// including those in StartInGame.
	/// </summary>
	private overallinterface overall;
	/// <summary>
	/// Set when the current game has no GameDefinition.xml on disk, which blocks resuming a crashed
	/// session.
	/// </summary>
	private bool overridecrash;
	/// <summary>
	/// Copied from the package into persistentDataPath/brandfiles before anything else; a file
	/// whose copy fails is skipped.
	/// </summary>
	private string[] FilesToDownload = new[] { "loading_background.jpg", "dlgamelistv1.html", "login_background.jpg" };
	/// <summary>
	/// Worker thread for the running extraction; the coroutine polls IsAlive instead of joining, so
	/// frames keep rendering.
	/// </summary>
	private Thread th;
	/// <summary>
	/// Archive opened on the main thread and read by the worker; null makes the worker report
	/// failure.
	/// </summary>
	private ZipFile androidzip;
	/// <summary>
	/// Written by the worker thread and read by the coroutine only after that thread has ended.
	/// </summary>
	private bool unzipfailed;

	private void ThreadUnZip(string zipfilePath, string exportLocation)
	{
		ZipUtil.Unzip(zipfilePath, exportLocation);
	}

	/// <summary>
	/// Runs on the worker thread. Each entry whose resolved path stays inside exportLocation is
	/// extracted, overwriting existing files. Entries that resolve elsewhere are skipped, and the
	/// first extraction exception sets unzipfailed and stops the loop.
	/// </summary>
	private void ThreadUnZipAndroid(string exportLocation)
	{
		if (androidzip == null)
		{
			unzipfailed = true;
			return;
		}
		float count = androidzip.Count;
		float num = 0f;
		foreach (ZipEntry zipEntry in androidzip)
		{
			try
			{
				if (!IsInsideFolder(exportLocation, zipEntry.FileName))
				{
					continue;
				}
				zipEntry.Extract(exportLocation, ExtractExistingFileAction.OverwriteSilently);
			}
			catch (Exception)
			{
				unzipfailed = true;
				break;
			}
			num += 1f;
			float num2 = num * 100f / count;
		}
	}

	/// <summary>
	/// Resolves the entry against the base folder and checks the prefix. Example: base /data/game
	/// with entry ../x resolves to /data/x, which does not start with /data/game/, so it returns
	/// false.
	/// </summary>
	private static bool IsInsideFolder(string baseFolder, string entryName)
	{
		// The appended separator keeps a sibling such as /data/gamex/a from passing as inside
		// /data/game.
		string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string target = Path.GetFullPath(Path.Combine(baseFolder, entryName));
		return target.StartsWith(root, StringComparison.Ordinal);
	}

	private string GetStreamUrl(string filename)
	{
		string result = "file://" + Application.streamingAssetsPath + "/" + filename;
		result = "jar:file://" + Application.dataPath + "!/assets/" + filename;
		return result;
	}

	/// <summary>
	/// Handles the GameDetails reply for one embedded game and stores its server revision and build
	/// size at the index carried in Tag.
	/// </summary>
	private void OnRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
	{
		// Tag is the game's index, set when LoadFirstFiles sends the request.
		int num = (int)request.Tag;
		switch ((overallinterface.INTERNET)overallinterface.TestInternetFailed(response, request, "[INIT_GMDTL]"))
		{
		case overallinterface.INTERNET.FILLED:
			if (response.StatusCode >= 200 && response.StatusCode < 300)
			{
				IDictionary dictionary = (IDictionary)MiniJSON.Json.Deserialize(response.DataAsText);
				// MiniJSON yields integers as long, hence the double cast.
				BrandData.EmbeddedGamesVersions[num] = (int)(long)dictionary["PublicRevision"];
				splashscreen.LocalGamesMaxSize[num] = (int)(long)dictionary["FileSize"];
			}
			else
			{
				// Revision 0 is never greater than a stored version of 0 or more, so no update
				// download is attempted for this game.
				BrandData.EmbeddedGamesVersions[num] = 0;
			}
			return;
		case overallinterface.INTERNET.FAILED:
			BrandData.EmbeddedGamesVersions[num] = 0;
			return;
		case overallinterface.INTERNET.EMPTY:
			BrandData.EmbeddedGamesVersions[num] = 0;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Keeps the download loop for one game running; cleared after each attempt and set again by
	/// RetryButtonPressed.
	/// </summary>
	private bool retrydownload;

	/// <summary>
	/// Expected byte size of each game build, taken from GameDetails; a download is accepted only
	/// when bytesDownloaded equals it.
	/// </summary>
	public static int[] LocalGamesMaxSize;

	/// <summary>
	/// Coroutine started from Awake that does all startup work in order: file copies, embedded game
	/// setup, version checks and downloads, then restoring settings and opening the first scene.
	/// </summary>
	private IEnumerator LoadFirstFiles()
	{
		if (!Directory.Exists(Application.persistentDataPath + "/brandfiles"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/brandfiles");
		}
		foreach (string text in FilesToDownload)
		{
			string fromPath = GetStreamUrl(text);
			WWW mywww = new WWW(fromPath);
			yield return mywww;
			if (string.IsNullOrEmpty(mywww.error))
			{
				byte[] asset = mywww.bytes;
				File.WriteAllBytes(Application.persistentDataPath + "/brandfiles/" + text, asset);
				asset = null;
			}
		}
		if (BrandData.EmbeddedGames != null)
		{
			bufferme.SetInt("explain_pages_displayed", 1);
			if (!Directory.Exists(Application.persistentDataPath + "/cacheMainLarge"))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/cacheMainLarge");
			}
			int embeddedcounter = -1;
			// Sized to the embedded game count so each index matches the Tag of its GameDetails
			// request.
			LocalGamesMaxSize = new int[BrandData.EmbeddedGames.Count <string>()];
			foreach (string fname in BrandData.EmbeddedGames)
			{
				// Drops the suffix after the last underscore, e.g. city_tour_v2 becomes city_tour;
				// each name needs an underscore or Substring throws.
				string trimfname = fname.Substring(0, fname.LastIndexOf("_"));
				embeddedcounter++;
				// The installed revision is kept in prefs under the trimmed name plus _embd and
				// written back after a successful update.
				BrandData.LocalGamesVersions[embeddedcounter] = bufferme.GetInt(trimfname + "_embd", 0);
				Uri uri = Helper.HTTP_Logger(trip_portal.BASEURL + "GameDetails?id=" + WWW.EscapeURL(trimfname) + "&languagecode=" + BrandData.EmbeddedLanguageCode);
				BestHTTP.HTTPRequest request = checkinternet.get(uri, OnRequestFinished);
				request.Tag = embeddedcounter;
				request.SetHeader("Content-Type", "application/json; charset=UTF-8");
				checkinternet.BestHTTPHeader(request);
				request.Send();
				string filename = "thumb_" + fname + ".jpg";
				// A missing thumbnail marks a game not yet unpacked from the package, so the
				// thumbnails, details JSON and archive are copied out only then.
				if (!File.Exists(Application.persistentDataPath + "/cacheMainLarge/" + filename))
				{
					// -1 is SleepTimeout.NeverSleep, keeping the screen on during the copy; -2
					// later restores the system setting.
					Screen.sleepTimeout = -1;
					string fromPath2 = GetStreamUrl(filename);
					WWW mywww2 = new WWW(fromPath2);
					yield return mywww2;
					if (string.IsNullOrEmpty(mywww2.error))
					{
						byte[] asset4 = mywww2.bytes;
						File.WriteAllBytes(Application.persistentDataPath + "/cacheMainLarge/" + filename, asset4);
						asset4 = null;
					}
					filename = "thumb_" + fname + "_author.jpg";
					fromPath2 = GetStreamUrl(filename);
					mywww2 = new WWW(fromPath2);
					yield return mywww2;
					if (string.IsNullOrEmpty(mywww2.error))
					{
						byte[] asset5 = mywww2.bytes;
						File.WriteAllBytes(Application.persistentDataPath + "/cacheMainLarge/" + filename, asset5);
						asset5 = null;
					}
					filename = trimfname + ".txt";
					fromPath2 = GetStreamUrl(filename);
					mywww2 = new WWW(fromPath2);
					yield return mywww2;
					if (string.IsNullOrEmpty(mywww2.error))
					{
						byte[] asset6 = mywww2.bytes;
						File.WriteAllBytes(Application.persistentDataPath + "/" + filename, asset6);
						asset6 = null;
					}
					string tmpjson = File.ReadAllText(Application.persistentDataPath + "/" + filename);
					File.Delete(Application.persistentDataPath + "/" + filename);
					// The details JSON is merged into the local list and its temporary file
					// deleted first.
					trip_portal.AddNewJsonToLocals(tmpjson);
					string zipfilePath = Application.persistentDataPath + "/" + trimfname + "/" + filename;
					if (!Directory.Exists(Application.persistentDataPath + "/" + trimfname))
					{
						Directory.CreateDirectory(Application.persistentDataPath + "/" + trimfname);
					}
					filename = trimfname + ".zip";
					fromPath2 = GetStreamUrl(filename);
					mywww2 = new WWW(fromPath2);
					yield return mywww2;
					if (string.IsNullOrEmpty(mywww2.error))
					{
						byte[] asset7 = mywww2.bytes;
						File.WriteAllBytes(zipfilePath, asset7);
						asset7 = null;
						string exportLocation = Application.persistentDataPath + "/" + trimfname;
						try
						{
							// If the archive cannot be opened, androidzip stays null and the
							// worker just sets unzipfailed.
							androidzip = ZipFile.Read(zipfilePath);
						}
						catch
						{
							androidzip = null;
						}
						this.th = null;
						while (this.th == null)
						{
							this.th = new Thread(delegate()
							{
								this.ThreadUnZipAndroid(exportLocation);
							});
							this.th.Start();
							while (this.th != null && this.th.IsAlive)
							{
								// Polls every 0.3 seconds so extraction never blocks the main
								// thread; the archive is disposed only after the worker ends.
								yield return new WaitForSeconds(0.3f);
							}
							if (androidzip != null)
							{
								androidzip.Dispose();
							}
						}
						File.Delete(zipfilePath);
						Screen.sleepTimeout = -2;
					}
				}
			}
			if (BrandData.EmbeddedGames != null)
			{
				bool checkonminus = false;
				// Waits frame by frame until no version slot is -1, that is until the GameDetails
				// handlers have filled their slots.
				while (true)
				{
					checkonminus = false;
					for (int z = 0; z < BrandData.EmbeddedGamesVersions.Count <int>(); z++)
					{
						if (BrandData.EmbeddedGamesVersions[z] == -1)
						{
							checkonminus = true;
						}
					}
					yield return null;
					if (!checkonminus)
					{
						break;
					}
				}
		
				for (int jj = 0; jj < BrandData.EmbeddedGamesVersions.Count <int>(); jj++)
				{
					// A server revision above the installed one triggers a download of the
					// compiled build over HTTPS.
					if (BrandData.EmbeddedGamesVersions[jj] > BrandData.LocalGamesVersions[jj])
					{
						retrydownload = true;
						while (retrydownload)
						{
							GameObject forcedobject = GameObject.Find("forcedtext");
							// The forcedtext object may have been destroyed in Awake, so a new
							// Text is created when none is found.
							Text forcedtext = (forcedobject != null) ? forcedobject.GetComponent<Text>() : new GameObject("forcedtext").AddComponent<Text>();
							string fname = BrandData.EmbeddedGames[jj];
							string trimfname = fname.Substring(0, fname.LastIndexOf("_"));
							fname = Application.persistentDataPath + "/" + trimfname + "/game.zzz";
							string targetfile = Application.persistentDataPath + "/" + trimfname + "/game.zip";
							string url = trip_portal.BASEURL.Replace("http:", "https:") + "CompiledGame?id=" + WWW.EscapeURL(trimfname) + "&LanguageCode=" + BrandData.EmbeddedLanguageCode + "&quality=normal&password=DOWNLOAD_PASSWORD";
							Dictionary<string, string> fakeheaders = checkinternet.WWWHeader();
							WWW downloadingwww = new WWW(url, null, fakeheaders);
							downloadingwww.threadPriority = UnityEngine.ThreadPriority.High;
							float lastprogress = 0f;
							float lasttime = Time.time;
							bool disposed = false;
							while (!downloadingwww.isDone)
							{
								// Stall detection: the timer restarts whenever progress moves.
								// Example: progress stuck at 0.42 from 5 s to 15.2 s exceeds 10
								// seconds, so the request is disposed and counted as failed.
								if (downloadingwww.progress == lastprogress)
								{
									if (Time.time - lasttime > 10f)
									{
										downloadingwww.Dispose();
										disposed = true;
										break;
									}
								}
								else
								{
									lasttime = Time.time;
								}
								lastprogress = downloadingwww.progress;
								float dlperc = downloadingwww.progress * 100f;
								int idlperc = (int)dlperc;
								if (BrandData.LocalGamesVersions[jj] == 0)
								{
									forcedtext.text = "Initial download " + idlperc + "%";
								}
								else
								{
									forcedtext.text = "Version update download " + idlperc + "%";
								}
								yield return new WaitForSeconds(0.2f);
							}
							retrydownload = false;
							// A build is accepted only if it finished, has no error and its size
							// matches LocalGamesMaxSize.
							if (disposed || downloadingwww.error != null || downloadingwww.bytesDownloaded != LocalGamesMaxSize[jj])
							{
								// Only a first install blocks on a retry button; a failed update
								// leaves retrydownload false, so the old version stays and the
								// loop moves on.
								if (BrandData.LocalGamesVersions[jj] == 0)
								{
									if (!disposed)
									{
										logger.LogTextWithTime("Bootup download size : " + downloadingwww.bytesDownloaded + " " + LocalGamesMaxSize[jj], LogType.Error);
									}
									else
									{
										logger.LogTextWithTime("Boot up internet connection failed", LogType.Error);
									}
									forcedtext.text = localization.GetTextWithKey("GAMELIST_INTERNET_FAILED", false);
									GameObject button = Helper.FindInChildren(GameObject.Find("forcedlogonscreen"), "showretrybutton");
									button.SetActive(true);
									// Waits until RetryButtonPressed hides the button, which also
									// sets retrydownload so the loop downloads again.
									while (button.activeInHierarchy)
									{
										yield return new WaitForSeconds(0.2f);
									}
								}
							}
							else
							{
								forcedtext.text = "Installing the game data.";
								File.WriteAllBytes(targetfile, downloadingwww.bytes);
								string exportLocation = Application.persistentDataPath + "/" + trimfname;
								unzipfailed = false;
								try
								{
									androidzip = ZipFile.Read(targetfile);
								}
								catch
								{
									androidzip = null;
								}
								this.th = null;
								while (this.th == null)
								{
									this.th = new Thread(delegate()
									{
										this.ThreadUnZipAndroid(exportLocation);
									});
									this.th.Start();
									while (this.th != null && this.th.IsAlive)
									{
										yield return new WaitForSeconds(0.3f);
									}
									if (androidzip != null)
									{
										androidzip.Dispose();
									}
								}
								File.Delete(targetfile);
								// The new revision is saved only after a clean extraction;
								// otherwise the stored version stays lower and the comparison
								// fails again at next launch.
								if (!unzipfailed)
								{
									BrandData.LocalGamesVersions[jj] = BrandData.EmbeddedGamesVersions[jj];
									bufferme.SetInt(trimfname + "_embd", BrandData.LocalGamesVersions[jj]);
								}
							}
						}
					}
				}
			}
		}
		// Records the day of year only the first time this key is missing.
		if (!bufferme.HasKey("GameListResetRequest"))
		{
			int day = DateTime.Now.DayOfYear;
			bufferme.SetInt("GameListResetRequest", day);
		}
		if (bufferme.HasKey("current_gamecode"))
		{
			overallinterface._CURRENTGAME = bufferme.GetString("current_gamecode");
		}
		// Saved user details decide the language; without them the device language maps to a
		// supported code, defaulting to en.
		StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
		if (StaticHelper.CurrentUserDetails != null)
		{
			localization.ChangeLanguage(StaticHelper.CurrentUserDetails.LanguageCode);
		}
		else
		{
			switch (Application.systemLanguage)
			{
			case SystemLanguage.Dutch:
				localization.ChangeLanguage("nl");
				break;
			case SystemLanguage.French:
				localization.ChangeLanguage("fr");
				break;
			case SystemLanguage.German:
				localization.ChangeLanguage("de");
				break;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				localization.ChangeLanguage("zh");
				break;
			case SystemLanguage.Italian:
				localization.ChangeLanguage("it");
				break;
			case SystemLanguage.Spanish:
				localization.ChangeLanguage("es");
				break;
			case SystemLanguage.Russian:
				localization.ChangeLanguage("ru");
				break;
			default:
				localization.ChangeLanguage("en");
				break;
			}
		}
		StaticHelper.UserIsAdmin = (bufferme.GetInt("IsAdmin", 0) == 1);
		overall = overallinterface.Get_overall();
		bufferme.SetString("cache", "cacheMainLarge");
		// The crash-resume path depends on this game definition file existing.
		if (!File.Exists(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/GameDefinition.xml"))
		{
			overridecrash = true;
		}
		// A stored token or saved credentials count as logged in, so cached user details are
		// reloaded and a fresh request is flagged.
		if (bufferme.HasKey("login_token") || (bufferme.HasKey("newinterface_login") && bufferme.HasKey("newinterface_password")))
		{
			if (File.Exists(Application.persistentDataPath + "/userdetails"))
			{
				overallinterface.SetMyUserData(File.ReadAllText(Application.persistentDataPath + "/userdetails"));
			}
			overallinterface.ReRequestUserDetails = true;
		}
		FirstIP();
		// When ComeBack returns true, no scene is opened here.
		if (!NotificationsManager.ComeBack())
		{
			// A crashed session is resumed only when the game files exist, a crash position was
			// saved and the brand auto-starts a game.
			if (!overridecrash && bufferme.HasKey("crashpickupposition") && BrandData.AutoStartGame != string.Empty)
			{
				yield return null;
				Start_me();
			}
			else
			{
				logger.LogText("Start without crash [" + bufferme.GetString("current_userid") + "]  " + BrandData.BrandPreciseName + " " + bufferme.GetString("newinterface_login"), LogType.Error);
				// With the start screen skipped, a logged-in user either sees the pending
				// disclaimer, resumes a rebooted game or goes to the game list.
				if (bufferme.HasKey("newfrontend_skipstartscreen"))
				{
					if (bufferme.HasKey("login_token") || (bufferme.HasKey("newinterface_login") && bufferme.HasKey("newinterface_password")))
					{
						if (BrandData.disclaimer && !bufferme.HasKey("disclaimer"))
						{
							overall.OpenNextSceneQuick("startappdisclaimer", string.Empty);
						}
						else
						{
							overall.AddSceneToStack("startscreen");
							overallinterface.comefromgamelist = false;

							if (bufferme.HasKey("gamestarted_reboot"))
							{
								bufferme.SetString("current_gamecode", bufferme.GetString("gamestarted_reboot"));
								StartInGame();
							}
							else
							{
								logger.LogTextWithTime("OPEN GAMELIST 3", LogType.Error);
								// The Windows editor opens a separate game list scene.
								if (Application.platform == RuntimePlatform.WindowsEditor)
								{
									overall.OpenSceneQuick("GameList_normal");
								}
								else
								{
									overall.OpenSceneQuick("GameList");
								}
							}
						}
					}
					else if (BrandData.disclaimer && !bufferme.HasKey("disclaimer"))
					{
						overall.OpenNextSceneQuick("startappdisclaimer", string.Empty);
					}
					else
					{
						logger.LogTextWithTime("OPEN GAMELIST 2", LogType.Error);
						overall.AddSceneToStack("startscreen");
						overall.LogSceneStack(string.Empty);
						if (Application.platform == RuntimePlatform.WindowsEditor)
						{
							overall.OpenSceneQuick("GameList_normal");
						}
						else
						{
							overall.OpenSceneQuick("GameList");
						}
					}
				}
				else if (BrandData.NoLocation && BrandData.login == string.Empty)
				{
					if (BrandData.disclaimer && !bufferme.HasKey("disclaimer"))
					{
						overall.OpenNextSceneQuick("startappdisclaimer", string.Empty);
					}
					else
					{
						overall.OpenNextSceneQuick("startscreen", string.Empty);
					}
				}
				else
				{
					overall.AddSceneToStack("startscreen");
					if (BrandData.login != string.Empty)
					{
						logger.LogTextWithTime("TRY LOGIN", LogType.Error);
						login_sequence.logginginfromfirstscreen = true;
						// Brand with a fixed login: repeats the login with the brand credentials
						// until a login_token is stored, polling every 0.1 seconds while a login
						// sequence runs.
						while (!bufferme.HasKey("login_token"))
						{
							bufferme.SetString("newinterface_login", BrandData.login);
							bufferme.SetString("newinterface_password", bufferme.Decrypt(BrandData.password));
							login_sequence.logginginfromfirstscreen = true;
							bool succes = login_sequence.TryLogin(false, true);
							long counters = 0L;
							while (login_sequence.loginsequencerunning)
							{
								counters += 1L;
								yield return new WaitForSeconds(0.1f);
							}
							yield return new WaitForSeconds(0.1f);
						}
						login_sequence.logginginfromfirstscreen = false;
					}
					if (BrandData.AutoStartGame != string.Empty)
					{
						// Auto-start brands skip the list: the game code is stored, its details
						// loaded and the intro opened with start screen and list on the stack.
						bufferme.SetString("current_gamecode", BrandData.AutoStartGame);
						overallinterface._CURRENTGAME = BrandData.AutoStartGame;
						GameSaver.Reload();
						if (File.Exists(Application.persistentDataPath + "/fgl.dat"))
						{
							overallinterface.gameslist = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
						}
						bufferme.DeleteKey("treasurehint");
						bufferme.DeleteKey("treasure_hunt");
						overall.AddSceneToStack("startscreen");
						overall.AddSceneToStack("GameList");
						overallinterface.lastLoadRealGameDetailsScene = string.Empty;
						overallinterface.LoadRealGameDetails();
						overallinterface.LoadLevel("game_intro");
						overallinterface.IamInAGame = true;
					}
					else
					{
						logger.LogTextWithTime("OPEN GAMELIST", LogType.Error);
						if (Application.platform == RuntimePlatform.WindowsEditor)
						{
							overall.OpenSceneQuick("GameList_normal");
						}
						else
						{
							overall.OpenSceneQuick("GameList");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides the forced text when the brand has no fixed login, requests location data when no
	/// coordinates are stored, then starts the startup coroutine.
	/// </summary>
	private void Awake()
	{
		if (BrandData.login == string.Empty)
		{
			GameObject gameObject = GameObject.Find("forcedtext");
			if (gameObject != null)
			{
				gameObject.transform.localScale = Vector3.zero;
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		gamelistwebview.DeleteOldHtmlFiles();
		logger.LogTextWithTime("SPLASH SCREEN AWAKE", LogType.Error);
		if (bufferme.GetFloat("Longitude") == 0f && bufferme.GetFloat("Latitude") == 0f)
		{
			GameObject.Find("overallinterface").GetComponent<checkinternet>().InterRequestFileNowRaw();
		}
		GameObject.Find("overallinterface").GetComponent<checkinternet>().StartInternetLoop();
		CreateEmptyHtmlFile();
		// Started by name, so a stop call with the same string can end it.
		base.StartCoroutine("LoadFirstFiles");
	}

	/// <summary>
	/// Reopens the current game with start screen and game list on the back stack, choosing intro
	/// or map.
	/// </summary>
	private void StartInGame()
	{
		if (File.Exists(Application.persistentDataPath + "/fgl.dat"))
		{
			overallinterface.gameslist = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
		}
		bufferme.DeleteKey("treasurehint");
		bufferme.DeleteKey("treasure_hunt");
		overall.AddSceneToStack("startscreen");
		overall.AddSceneToStack("GameList");
		gamelistwebview.Goto_gameloader_AddSceneToStack();
		overallinterface.LoadRealGameDetails();
		overallinterface.FillInChallengeNodeFromChallengeNr(-1);
		string myValueFromRootNode = overallinterface.GetMyValueFromRootNode("TimeLimit", overallinterface.rootnode);
		// A real time limit whose timer has not started, or an auto-start brand, goes through the
		// intro; otherwise the intro is only stacked and the map opens directly.
		if (myValueFromRootNode != string.Empty && myValueFromRootNode != "0" && myValueFromRootNode != "0.0" && !timer_timer.TimerHasStarted(string.Empty))
		{
			overallinterface.LoadLevel("game_intro");
			overallinterface.IamInAGame = true;
		}
		else if (BrandData.AutoStartGame != string.Empty)
		{
			overallinterface.LoadLevel("game_intro");
			overallinterface.IamInAGame = true;
		}
		else
		{
			overall.AddSceneToStack("game_intro");
			overallinterface.IamInAGame = true;
			bufferme.SetInt("forcedscalerglobalmap", button_play_loader.CalculateZoomOnDistanceBetweenChallenges());
			bufferme.DeleteKey("comingfromgamedetails");
			overallinterface.LoadRealGameDetails();
			// geomap selects the GPS global map instead of the challenge map.
			if (!overallinterface.geomap)
			{
				overallinterface.LoadLevel("game_challengemap");
			}
			else
			{
				overallinterface.LoadLevel("game_gps_globalmap");
			}
		}
	}

	/// <summary>
	/// Resumes the game after a crash, sending the log first; does nothing without a saved crash
	/// position or when game files are missing.
	/// </summary>
	private void Start_me()
	{
		if (!overridecrash && bufferme.HasKey("crashpickupposition"))
		{
			logger.LogText("Back from crash [" + bufferme.GetString("current_userid") + "]  " + BrandData.BrandPreciseName + " " + bufferme.GetString("newinterface_login"), LogType.Error);
			logger.SendLog();
			StartInGame();
		}
	}

	/// <summary>
	/// Shared handler for both IP location replies. The first format gives a loc string of
	/// latitude,longitude; the second gives numeric lat and lon fields.
	/// </summary>
	private static void LocationOnRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
	{
		locate_buffer.ForceLocalSettings();
		switch ((overallinterface.INTERNET)overallinterface.TestInternetFailed(response, request, "[LB_POS]"))
		{
		case overallinterface.INTERNET.FAILED:
			break;
		case overallinterface.INTERNET.EMPTY:
			break;
		case overallinterface.INTERNET.FILLED:
		{
			IDictionary dictionary = (IDictionary)MiniJSON.Json.Deserialize(response.DataAsText);
			if (dictionary != null)
			{
				string text = string.Empty;
				try
				{
					text = (string)dictionary["loc"];
				}
				catch
				{
				}
				float num = 0f;
				float num2 = 0f;
				if (!string.IsNullOrEmpty(text))
				{
					logger.LogTextWithTime("RETURN FROM IP REQUEST FROM http://ipinfo.io/json", LogType.Error);
					string[] array = text.Split(new char[] { ',' });
					// Example: loc 52.1,4.3 gives latitude 52.1 and longitude 4.3; a parse failure
					// or a zero coordinate leaves all settings untouched.
					bool flag = float.TryParse(array[0], out num2) && float.TryParse(array[1], out num);
					if (flag && num2 != 0f && num != 0f)
					{
						locate_buffer.LaunchGPSBackup(num2, num);
						PlayerPrefs.SetFloat("fallbackcoordslat", num2);
						PlayerPrefs.SetFloat("fallbackcoordslong", num);
						locate_buffer.FakeLon = num;
						locate_buffer.FakeLat = num2;
					}
				}
				else if (dictionary["lat"] != null && dictionary["lon"] != null)
				{
					logger.LogTextWithTime("RETURN FROM IP REQUEST FROM http://ip-api.com/json", LogType.Error);
					// MiniJSON yields JSON decimals as double, hence the cast before narrowing to
					// float.
					num = (float)((double)dictionary["lon"]);
					num2 = (float)((double)dictionary["lat"]);
					if (num2 != 0f && num != 0f)
					{
						bufferme.SetFloat("Latitude", num2);
						bufferme.SetFloat("Longitude", num);
						PlayerPrefs.SetFloat("fallbackcoordslat", num2);
						PlayerPrefs.SetFloat("fallbackcoordslong", num);
						locate_buffer.FakeLon = num;
						locate_buffer.FakeLat = num2;
					}
				}
			}
			// Marked for any filled reply, even when no coordinates could be used.
			bufferme.SetInt("IP_Location_detected", 1);
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Writes a minimal HTML page into the cache folder once; later calls find it and do nothing.
	/// </summary>
	public static void CreateEmptyHtmlFile()
	{
		if (!File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/emptyhtml.html"))
		{
			if (!Directory.Exists(Application.persistentDataPath + "/cacheWelberexLarge"))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/cacheWelberexLarge");
			}
			string contents = "<html>\r\n</html>";
			File.WriteAllText(Application.persistentDataPath + "/cacheWelberexLarge/emptyhtml.html", contents);
		}
	}

	/// <summary>
	/// Runs only while both stored coordinates are zero. It starts the GPS backup at 0,0 and asks
	/// two IP location services at once; whichever answers with usable coordinates updates the
	/// fallback values.
	/// </summary>
	public static void FirstIP()
	{
		if (bufferme.GetFloat("Longitude") != 0f || bufferme.GetFloat("Latitude") != 0f)
		{
			return;
		}
		locate_buffer.LaunchGPSBackup(0f, 0f);
		logger.LogTextWithTime("REQUEST IP", LogType.Error);
		string text = "http://ipinfo.io/json";
		Uri uri = Helper.HTTP_Logger(text);
		BestHTTP.HTTPRequest httprequest = checkinternet.get(uri, LocationOnRequestFinished);
		httprequest.Send();
		logger.LogTextWithTime("REQUEST IP 2", LogType.Error);
		text = "http://ip-api.com/json";
		Uri uri2 = Helper.HTTP_Logger(text);
		httprequest = checkinternet.get(uri2, LocationOnRequestFinished);
		httprequest.Send();
	}

	/// <summary>
	/// Called by the retry button: hides it, ending the wait loop in LoadFirstFiles, and sets
	/// retrydownload so the same build is requested again.
	/// </summary>
	public void RetryButtonPressed()
	{
		retrydownload = true;
		GameObject gameObject = Helper.FindInChildren(GameObject.Find("forcedlogonscreen"), "showretrybutton");
		gameObject.SetActive(false);
	}
}
