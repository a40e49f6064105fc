/*
 * Downloads a compiled game package for the current game code and language, stores it as game.zip
 * in that game's persistent-data folder, extracts it on a worker thread and installs the game
 * definition, optionally starting play afterwards. TriggerDownload builds the URL and starts the
 * DownLoadZipFile coroutine. The coroutine tries one WWW request when the game's gamedetails.txt
 * exists, and otherwise, or on a size mismatch, streams through BestHTTP. OnDownloadChunk appends
 * fragments to game.zzz and renames it to game.zip. The gameId field doubles as the loop flag:
 * clearing it ends the waits, while immovablegameId keeps the id. Alongside, suggested games are
 * fetched, saved and given folders, details and images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Ionic.Zip;
using MiniJSON;
using BestHTTP;
using System.Threading;

/// <summary>
/// One instance handles one game; it destroys its own GameObject when finished or on error, and its
/// coroutine stops with it.
/// </summary>
public class DownloadAndDecompress : MonoBehaviour
{
    /// <summary>
    /// Passed to StaticHelper.DownloadImage for every suggested game in
    /// CreateGameFoldersAndGameDetails.
    /// </summary>
    public GameObject ImageDownloader;
    /// <summary>
    /// Set by TriggerDownload and cleared to empty when streaming finishes, fails more than 100
    /// times in a row, or times out; the coroutine's streaming loops run only while it is
    /// non-empty.
    /// </summary>
    public string gameId;
    /// <summary>
    /// Copy of the id that is not cleared, used for paths, stats, unzip, suggestions and Play after
    /// gameId has been emptied.
    /// </summary>
    public string immovablegameId;
    public string immovableLanguageCode;
    /// <summary>
    /// Starts as the FileSize from game details and is overwritten with the response length by
    /// OnDownloadProgress.
    /// </summary>
    public long downloadmaxsize = 0;
	public float downloadpercent = 0;
	/// <summary>
	/// Extraction progress 0 to 100, written by the worker thread in ThreadUnZipAndroid.
	/// </summary>
	public int inper=0;
    /// <summary>
    /// Consecutive chunk callbacks that were null or unsuccessful; reset when fragments arrive or a
    /// response succeeds. Over 100 ends the download.
    /// </summary>
    public int retries = 0;
    /// <summary>
    /// True while extraction runs in the coroutine.
    /// </summary>
    public bool zip_running = false;
    int IOSProgress = 0;
    bool IOSPercentStarted = false;
    int IOStimer = 0;
    public string unziptext = string.Empty;
    /// <summary>
    /// Cleared when a streaming request is sent; set again on timeout, on a size error or missing
    /// file, and after the unzip step.
    /// </summary>
    public bool decompileFinished = true;

    /// <summary>
    /// Opened by the coroutine, read by the worker thread, and disposed by the coroutine once the
    /// thread stops or extraction fails.
    /// </summary>
    ZipFile androidzip;

    /// <summary>
    /// Built by TriggerDownload; DownLoadZipFile relies on it being set first.
    /// </summary>
    Uri url;

    /// <summary>
    /// Binding to native code linked into the player under the __Internal library name.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _DownloadRaw(String url, String fname, String token);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern bool _DownloadState();

    /// <summary>
    /// Set when game.zip already exists or when the downloaded file's size matches; only then does
    /// extraction run.
    /// </summary>
    bool unzip = false;

    float DownloadFailTime = 40;    
    /// <summary>
    /// Seconds the streaming wait may go without a chunk callback before it is treated as timed
    /// out.
    /// </summary>
    float globaltimeout = 60;    

	/// <summary>
	/// Entry from fgl.dat whose Id matches immovablegameId; stays null if nothing matches.
	/// </summary>
	public IDictionary thisgameInfo;
    /// <summary>
    /// Bytes written to game.zzz; reset to 0 by TriggerDownload.
    /// </summary>
    int fullsize;

	/// <summary>
	/// Stages of the suggestions fetch, set in this order by RequestSuggestions,
	/// SaveSuggestionToFile, RequestSuggestionImages and IncrementImageCount.
	/// </summary>
	public enum SuggestionStatus {
		NotStarted,
		SuggestionsRequestd,
		SuggestionsReceived,
		SuggestionSaved,
		ImagesRequested,
		ImagesReceived
	}
	public SuggestionStatus suggestionStatus;
	/// <summary>
	/// Counts suggestion images found in cache, saved, or failed with a server error; reaching
	/// exactly 5 sets ImagesReceived.
	/// </summary>
	public int ImagesDownloaded;

    checkinternet internet;

	/// <summary>
	/// Free disk space is read once here and later compared against 1.5 times the space the game
	/// needs before extraction.
	/// </summary>
	void Start()
    {
        freespace = DiskSpace.FreeSpace();
    }

	/// <summary>
	/// Reads the JSON array in fgl.dat and picks the first entry whose Id equals immovablegameId
	/// ignoring case. If the file is missing or nothing matches, thisgameInfo keeps its previous
	/// value.
	/// </summary>
	void Find_thisgameInfo() {
		if (File.Exists(Application.persistentDataPath + "/fgl.dat"))
        {
			List<System.Object> mainlist = null;
			string bufferl = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
			mainlist = (List<System.Object>) Json.Deserialize(bufferl);

			for (int i = 0; i < mainlist.Count; i++)
			{
				IDictionary maindictp = (IDictionary)mainlist[i];
				string currentguid = (string) maindictp ["Id"];
				if (currentguid.ToLower() == immovablegameId.ToLower())
				{
					thisgameInfo = maindictp;
					break;
				}
			}
        }
	}

	/// <summary>
	/// Chooses the language: the current language code if it appears in the comma-separated
	/// AllLanguages list, otherwise the list's first entry. Example: AllLanguages "de,en" with
	/// current "fr" downloads "de". With OnlyPlay it skips the download, plays at once and destroys
	/// this object.
	/// </summary>
	public void TriggerDownload(bool OnlyPlay = false)
	{
        logger.LogTextWithTime("-- TRIGGER DOWNLOAD --- ");
		string allLanguages = StaticHelper.GetGameDetailsString("AllLanguages", bufferme.GetString("current_gamecode"));

		string[] sp = allLanguages.Split(',');

		bool pickedSpecific = false;
		foreach(string lang in sp){
			if(bufferme.GetString("current_languagecode") == lang){
				pickedSpecific = true;
				break;
			}
		}
		fullsize = 0;
		string longurl;

        // The base URL is forced to HTTPS by replacing its "http:" scheme.
        if (pickedSpecific){
			longurl = trip_portal.BASEURL.Replace ("http:", "https:") + "CompiledGame?id=" + bufferme.GetString ("current_gamecode") + "&LanguageCode=" + bufferme.GetString ("current_languagecode") + "&quality=normal";
        }
		else
			longurl = trip_portal.BASEURL.Replace ("http:", "https:") + "CompiledGame?id=" + bufferme.GetString ("current_gamecode") + "&LanguageCode=" + sp[0] + "&quality=normal";
		
		gameId = bufferme.GetString("current_gamecode");
		immovablegameId = gameId;

		if (pickedSpecific) {
			immovableLanguageCode = bufferme.GetString ("current_languagecode");
		} else {
            immovableLanguageCode = sp [0];
        }

        // A stored download password for this game is appended, escaped so that reserved
        // characters survive in the query.
        if (bufferme.HasKey(gameId + "_newpasswordfordownload"))
		{
			url = new Uri(longurl + "&password=" + Uri.EscapeDataString(bufferme.GetString(gameId + "_newpasswordfordownload")));
		}
		else
		{
			url = new Uri(longurl);
		}

		if (OnlyPlay)
		{
			StaticHelper.AutoPlay = false;
            Play();
            Destroy(this.gameObject);
            return;
		}

		logger.LogText("Start DL [" + gameId + "]");

		// The checkinternet component is looked up before the coroutine starts.
		GameObject OverallInterFace = overallinterface.GetOver();
		internet = OverallInterFace.GetComponent<checkinternet>();
		StartCoroutine(DownLoadZipFile());

	}

    /// <summary>
    /// While IOSPercentStarted is set, IOSProgress rises by one every 10 frames, so at 60 frames
    /// per second it gains about 6 per second.
    /// </summary>
    private void Update()
    {
        if (IOSPercentStarted)
        {
            IOStimer++;
            if (IOStimer == 10)
            {
                IOSProgress++;
                IOStimer = 0;
            }
        }
    }

    private float freespace;
    string UnzipException = String.Empty;

    /// <summary>
    /// Deadline in Time.time seconds; each chunk callback pushes it to now plus globaltimeout, and
    /// the streaming wait gives up once it has passed.
    /// </summary>
    private float mydownloadtime = 0;
    /// <summary>
    /// The FileStream is opened lazily, in Append mode, on the first callback that carries
    /// fragments.
    /// </summary>
    bool firstpackage = true;

    /// <summary>
    /// BestHTTP streaming callback. It writes the fragments received since the last call to
    /// game.zzz, counts their bytes in fullsize and resets retries. On the finishing callback it
    /// closes the stream and renames the file to game.zip. Emptying gameId is how it tells the
    /// coroutine to stop waiting.
    /// </summary>
    void OnDownloadChunk(HTTPRequest req, HTTPResponse resp)
    {
        // A full garbage collection runs on every chunk.
        GC.Collect();
        List<byte[]> st = null;
        if (resp != null)
        {
            st = resp.GetStreamedFragments();
            if (st != null)
            {
                if (firstpackage)
                {
                    logger.LogText("First package arrived");
                    fs = new FileStream(filename, FileMode.Append);
                    firstpackage = false;
                }
                if (st.Count > 0)
                {
                    for (int i = 0; i < st.Count; i++)
                    {
                        fs.Write(st[i], 0, st[i].Length);
                        fullsize += st[i].Length;
                    }
                    retries = 0;
                }
            }

            st = null;
            // The deadline is extended whether or not the response succeeded, so only a silence
            // longer than globaltimeout counts as a timeout.
            mydownloadtime = Time.time + globaltimeout;

            // A failed response counts as a retry. Above 100, gameId is cleared and an alert is
            // picked by a substring of resp.Message: "Unauthorised", "Gone", "BadRequest", or
            // anything else. Each alert carries its own bracketed tag.
            if (!resp.IsSuccess)
            {
                retries++;
                if (retries > 100)
                {
                    logger.LogText("Streaming Response not successful 5 retries");

					gameId = string.Empty;

                    if (resp.Message.Contains("Unauthorised"))
                    {
                        logger.LogText("Streaming Response not successful : Unauthorised");

						NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET"), localization.GetTextWithKey("WARNING_UNAUTHORIZED") + "\n[UNA_CONT]", DialogFinished, "Ok");
                    }
                    else if (resp.Message.Contains("Gone"))
                    {
                        logger.LogText("Streaming Response not successful : Gone");

						NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET"), localization.GetTextWithKey("WARNING_UNAUTHORIZED") + "\n[DL_TOLATE]", DialogFinished, "Ok");
                    }
                    else if (resp.Message.Contains("BadRequest"))
                    {
                        logger.LogText("Streaming Response not successful : BadRequest");
						NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET"), localization.GetTextWithKey("WARNING_UNAUTHORIZED") + "\n[DL_TOOSOON]", DialogFinished, "Ok");
                    }
                    else
                    {
                        logger.LogText("Streaming Response not successful : [" + resp.Message + "]");
						NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET"), localization.GetTextWithKey("WARNINGTEXT_INTERNET") + "\n[UNS_CONT]", DialogFinished, "Ok");
                    }
                }
            }
            else
            {
                retries = 0;
            }

            // Handled only while gameId is non-empty, so a download already given up is not
            // renamed. File.Move throws if game.zip exists; the retry loop deletes it before each
            // request.
            if (resp.IsStreamingFinished)
            {
                logger.LogText("Download Finished");

                if (gameId != string.Empty)
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }

                    if (File.Exists(filename))
                    {
                        logger.LogText(filename + " moved to " + targetfile);
                        File.Move(filename, targetfile);
                    }

                    logger.LogText("Streaming finished");

					gameId = string.Empty;
                }
            }
        }
        else
        {
            mydownloadtime = Time.time + globaltimeout;

            retries++;
            if (retries > 100)
            {
                logger.LogText("Streaming Response = null 5 retries -> quit");
            	gameId = string.Empty;
            }
        }
    }

    /// <summary>
    /// Allows connection checks again. The screen may sleep again only when this is the single
    /// DownloadAndDecompress found.
    /// </summary>
    void OnDestroy()
    {
        checkinternet.DelayCheckUponDownload = false;
        DownloadAndDecompress[] downloads = GameObject.FindObjectsOfType<DownloadAndDecompress>();
        if (downloads.Length == 1)
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Shows the internet error, refreshes the game's status and destroys this object, which also
    /// stops its coroutine.
    /// </summary>
    void StopOnError()
    {
        overallinterface.ShowInternetError("Download & Decompress StopOnError");
        StaticHelper.RefreshStatus(immovablegameId);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Only logs the request's exception message, if there is one.
    /// </summary>
    void VerifyRequest(HTTPRequest request = null)
    {
        if (request != null)
        {
            Exception exc = request.Exception;
            if (exc != null)
            {
                if (exc.Message != null)
                {
                    logger.LogTextWithTime("Exception message:" + exc.Message);
                }
            }
        }
    }

	/// <summary>
	/// Partial-download stream opened by OnDownloadChunk; closed there when streaming finishes, or
	/// by the coroutine after its loops.
	/// </summary>
	FileStream fs;
	/// <summary>
	/// game.zzz holds the bytes during streaming; it becomes targetfile, game.zip, only when
	/// streaming finishes.
	/// </summary>
	string filename = string.Empty;
	string targetfile = string.Empty;

    bool specialtest = false;
    /// <summary>
    /// Set by the worker thread and polled by the coroutine every 0.3 seconds.
    /// </summary>
    bool unzipfailed = false;

    /// <summary>
    /// Main flow: connection and duplicate checks, then a WWW download or BestHTTP streaming, a
    /// size check, then extraction, installation, cleanup, analytics and optional autoplay. Every
    /// wait is a yield, so it runs on the main thread across many frames.
    /// </summary>
    public IEnumerator DownLoadZipFile()
    {
        
        // Keeps the device awake during the download; OnDestroy restores the setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        logger.LogTextWithTime("-- START DOWNLOAD --- ");

        checkinternet check = FindObjectOfType<checkinternet>();

		if (!check.connected) {
			StopOnError();
			yield break;
		}
        // If another instance already handles the same game, this one destroys itself. Destroy
        // takes effect at the end of the frame, so the download date below is still logged before
        // the coroutine stops at its first yield.
        DownloadAndDecompress[] dowAndDecomp = FindObjectsOfType<DownloadAndDecompress>();
		foreach (DownloadAndDecompress dlc in dowAndDecomp) {
			if (dlc.gameObject != this.gameObject) {
				if (dlc.immovablegameId == immovablegameId) {
					Destroy (this.gameObject);
				}
			}
		}



		// Falls back to the current language when TriggerDownload did not set one.
		if (string.IsNullOrEmpty (immovableLanguageCode))
			immovableLanguageCode = bufferme.GetString ("current_languagecode");
		playerstats.LogDownloadDate (immovablegameId, immovableLanguageCode);

		inper=0;

		yield return new WaitForSeconds(0.1F);
		filename = Application.persistentDataPath + "/" + gameId + "/game.zzz";
		targetfile = Application.persistentDataPath + "/" + gameId + "/game.zip";

		long mydownloadmaxsize = 0;
		downloadmaxsize = 0;

        logger.LogText("Download requested:" + gameId);

		GoogleAnalytics.GA_DownloadStart(gameId);
		bool wasdownloaded = false;

		// Expected size from the game details; the WWW result must match it exactly.
		downloadmaxsize = StaticHelper.GetGameDetailsValue ("FileSize", gameId);

		var LastRev = StaticHelper.GetGameDetailsValue ("LatestRevision", gameId).ToString();

        HTTPRequest request = null;
        logger.LogTextWithTime("-- START DOWNLOAD ITSELF --- ");


        DateTime start_www_api = DateTime.Now;
        DateTime end_www_api = DateTime.Now;
        
        DateTime start_best_api = DateTime.Now;
        DateTime end_best_api = DateTime.Now;
        
        DateTime start_www_blob = DateTime.Now;
        DateTime end_www_blob = DateTime.Now;
        
        // Connection checks are held off during the transfer and released after it, or in
        // OnDestroy.
        checkinternet.DelayCheckUponDownload = true;
        downloadpercent = 0;


        // An existing game.zip skips the download and goes straight to extraction.
        if (!File.Exists(targetfile))
        {
            // A single WWW request is tried only when gamedetails.txt exists for this game;
            // CreateGameFoldersAndGameDetails writes that file for every suggested game.
            if (File.Exists(Application.persistentDataPath + "/" + gameId + "/gamedetails.txt") && downloadpercent == 0)
            {

                Dictionary<string, string> headerInfo = checkinternet.WWWHeader();

                WWW downloadingwww = new WWW(url.ToString(), null, headerInfo);

                downloadingwww.threadPriority = UnityEngine.ThreadPriority.High;

                // Polls every 0.2 seconds; losing the connection disposes the request and stops
                // with an error.
                while (!downloadingwww.isDone)
                {
                    if (!check.connected)
                    {
                        downloadingwww.Dispose();
                        StopOnError();
                        yield break;
                    }

                    if (downloadingwww.progress == 0)
                    {
                        logger.LogText("downloadingwww.progress still 0");
                    }
                    downloadpercent = 100 * downloadingwww.progress;
                    yield return new WaitForSeconds(0.2F);
                }

                // The bytes are saved only if their count equals the expected FileSize. Example:
                // 4,999,000 received against 5,000,000 expected leaves wasdownloaded false, so
                // streaming runs next. mydownloadmaxsize records the received count either way.
                if (downloadingwww.error == null)
                {
                    downloadpercent = 100;
                    wasdownloaded = true;
                    if (downloadingwww.bytesDownloaded != downloadmaxsize)
                    {
                        logger.LogTextWithTime("Error download size : " + downloadingwww.bytesDownloaded + " " + downloadmaxsize);
                        wasdownloaded = false;
                        downloadpercent = 0;
                    }
                    else
                    {
                        File.WriteAllBytes(targetfile, downloadingwww.bytes);
                    }
                    mydownloadmaxsize = downloadingwww.bytesDownloaded;

                }
                else
                {
                    logger.LogTextWithTime(downloadingwww.error);

                    downloadpercent = 0;
                }
            }
            
            // Each pass deletes both files and sends a fresh streaming request. The inner loop
            // waits in 0.2-second steps until the chunk callback clears gameId or the deadline
            // passes.
            if (!wasdownloaded)
            {
                while (gameId != string.Empty)
                {
                    UnityEngine.Debug.Log("Trying BestHTTP download");
                    logger.LogText("Retry");
                    
                    File.Delete(targetfile);

                    File.Delete(filename);
                    logger.LogText("Download file deleted:" + filename);

                    mydownloadtime = Time.time + globaltimeout;
                    request = checkinternet.get(url, OnDownloadChunk);

                    checkinternet.BestHTTPHeader(request);

                    request.OnProgress = new OnDownloadProgressDelegate(OnDownloadProgress);

                    request.UseStreaming = true;
                    // Fragments are delivered in pieces of DownLoadBufferMax bytes; caching is off
                    // so every byte goes through OnDownloadChunk.
                    request.StreamFragmentSize = overallinterface.DownLoadBufferMax;
                    request.DisableCache = true;
                    request.Timeout = TimeSpan.FromSeconds(60);
                    request.ConnectTimeout = TimeSpan.FromSeconds(40);
					request.Send();
					decompileFinished = false;
					logger.LogText("Download request sent:" + url + " overallinterface.DownLoadBufferMax:" + overallinterface.DownLoadBufferMax);
					while (gameId != string.Empty)
                    {
                        // StopOnError destroys the GameObject, so the coroutine does not resume
                        // after the following yield.
                        if (!check.connected)
                        {
                            request.Dispose();
                            StopOnError();
                        }

                        // Takes the response length that OnDownloadProgress stored, for the size
                        // check after the loops.
                        if (downloadmaxsize != 0) {
                            mydownloadmaxsize = downloadmaxsize;
                        }

                        yield return new WaitForSeconds(0.2F);

                        // No callback within globaltimeout seconds: clearing gameId also ends the
                        // outer retry loop.
                        if (mydownloadtime < Time.time)
                        {
                            logger.LogText("Download timed out");
                            gameId = string.Empty;
                            decompileFinished = true;
                            logger.LogText("Because download failed");
                            break;
                        }
                        
                    }                    
                }

                if (gameId == string.Empty)
                {                    
                    request.Abort();
                }

                // Closes the stream if a timeout or failure left it open.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

            checkinternet.DelayCheckUponDownload = false;

            // With a known size: under 1024 bytes only logs the request's exception. Otherwise
            // game.zip's length must equal the size, or the file is deleted and an alert shown. A
            // missing game.zip also alerts. With size 0 none of this runs and unzip stays false.
            if (mydownloadmaxsize != 0)
            {                
                logger.LogText("mydownloadmaxsize != 0 DL");

                if (mydownloadmaxsize < 1024) {
                    logger.LogText("mydownloadmaxsize < 1024 : small file downloaded");

                    if (File.Exists(targetfile))
                    {
                        VerifyRequest(request);
                    }
                    
                } else if (File.Exists(targetfile))
                {
                    FileInfo tof = new FileInfo(targetfile);
                    logger.LogText("Zip file:" + tof.Length + "   Downloaded:" + mydownloadmaxsize);

                    if (tof.Length != mydownloadmaxsize)
                    {
                        logger.LogText("Test 5");
                        logger.LogText("DL Error [" + gameId + "] DLD FSZ DIFF");
                        VerifyRequest(request);
						NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT"), localization.GetTextWithKey("GAMEDOWNLOAD_FAILED") + "\n[DLD FSZ DIFF" + tof.Length + "/" + mydownloadmaxsize + "]", DialogFinished, "Ok");
                        File.Delete(targetfile);
                        decompileFinished = true;
                        logger.LogText("Test 5.5");
                    }
                    else
                    {
                        logger.LogText("Test 6");
                        unzip = true;
                    }                    
                }
                else
                {
                    logger.LogText("DL Error [" + gameId + "] DLD FSZ NONE");
                    VerifyRequest(request);
					NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT"), localization.GetTextWithKey("GAMEDOWNLOAD_FAILED") + "\n[DLD FSZ NONE]", DialogFinished, "Ok");
                    decompileFinished = true;
                }
            }
            
        }
        else
        {
            unzip = true;                        
        }

		// Leaderboard and suggestions are requested whatever the download's outcome.
		ServerConnector.DirectRequestLeaderboardFromServer(immovablegameId);
		RequestSuggestions();

		if (unzip)
		{
			logger.LogText("Start Unzip [" + immovablegameId + "]");

			// Example: a neededspace of 200 must be below freespace after scaling to 300, or
			// extraction is skipped.
			float tempcount = game_loader.neededspace;

			if (downloadpercent >= 100)
			{
				downloadpercent = 100;
			}

			tempcount *= 1.5f;

			if (tempcount < freespace)
			{
				zip_running = true;

				string zipfilePath = Application.persistentDataPath + "/" + immovablegameId + "/game.zip";
				string exportLocation = Application.persistentDataPath + "/" + immovablegameId;

				System.IO.Directory.CreateDirectory(exportLocation);

				// A zip that cannot be opened is deleted and the coroutine ends without destroying
				// this object.
				try
				{
					androidzip = ZipFile.Read(zipfilePath);
				}
                catch 
				{
                    File.Delete(zipfilePath);
					logger.LogText ("Unzipping failed: Zip file open failed.");
					yield break;
				}

				unzipfailed = false;
				// Extraction runs on a worker thread polled every 0.3 seconds. OnApplicationPause
				// aborts the thread and nulls th, which ends the inner loop. The outer loop then
				// starts a new thread, which extracts again and overwrites files already written.
				while (th == null)
				{
					th = new Thread(() => ThreadUnZipAndroid(exportLocation));
					th.Start();

					while (th != null && th.IsAlive)
					{
						if (unzipfailed)
						{
							androidzip.Dispose();
							File.Delete(zipfilePath);
							logger.LogText("During unzipping failed:" + UnzipException);
							yield break;
						}
						yield return new WaitForSeconds(0.3f);
					}
				}

				androidzip.Dispose();

				if (unzipfailed)
				{
					File.Delete(zipfilePath);
					logger.LogText("During unzipping failed:" + UnzipException);
					yield break;
				}

				yield return new WaitForSeconds(0.05f);

				zip_running = false;

                // GameDefinition.xml marks a usable package; the nested folder named after the id
                // is what the autoplay check at the end looks for.
                if (File.Exists(Application.persistentDataPath + "/" + immovablegameId + "/GameDefinition.xml"))
                {
                    System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + immovablegameId + "/" + immovablegameId);

                    if (!trip_portal.IsTripInJson(immovablegameId))
                    {
                        AddNewDownloadGameToLocals(immovablegameId);
                    }
                }
                else
                {
                    NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT"), localization.GetTextWithKey("WARNINGTEXT_ZIPCORRUPT"), DialogFinished, "Ok");
                }



				logger.LogText(zipfilePath + " Deleted");
				File.Delete(zipfilePath);

				// An empty result means no game definition could be installed: the nested folder
				// and all three file paths are removed and the object is destroyed.
				string test = overallinterface.InstallGameXml(immovablegameId);

				if (test == string.Empty)
				{
					logger.LogText("GameDefinition.xml missing");

					if (Directory.Exists(Application.persistentDataPath + "/" + immovablegameId + "/" + immovablegameId))
					{
						Directory.Delete(Application.persistentDataPath + "/" + immovablegameId + "/" + immovablegameId);
					}

					File.Delete(zipfilePath);
					File.Delete(targetfile);
					File.Delete(filename);
					Destroy(this.gameObject);
					yield break;
				}

                // Lock and unlock times stored for every challenge in the installed routes are
                // cleared, so a new install starts them afresh.
                foreach (XmlNode n in overallinterface.challengeroutes)
                {
                    foreach (XmlNode cn in n.SelectSingleNode("Challenges").ChildNodes)
                    {
                        string id = overallinterface.GetMyValueFromRootNode("Id", cn);

                        bufferme.DeleteKey(id + "_Event_LockTime");
                        bufferme.DeleteKey(id + "_Event_UnlockTime");
                    }
                }

                logger.LogText("Renaming jpeg files");
                // Every .jpeg file under the game folder is renamed to .jpg, one file per
                // 0.03-second wait. Replace acts on the whole path, so every ".jpeg" in it
                // changes.
                string[] dirPaths = System.IO.Directory.GetFiles(Application.persistentDataPath + "/" + immovablegameId, "*.jpeg", System.IO.SearchOption.AllDirectories);
                foreach (string file in dirPaths)
                {
                    String newfile = file.Replace(".jpeg", ".jpg");
                    logger.LogText("Moving " + file + " to " + newfile);
                    File.Move(file, newfile);
                    yield return new WaitForSeconds(0.03f);
                }
                // Destroy takes effect at the end of the frame, so the statements below, including
                // analytics and autoplay, still run in this frame.
                Destroy(this.gameObject);
            }
            else
            {
                // Too little space: only logged, and the flow goes on to the end-of-download
                // logging.
                logger.LogText("Not enough memory to DL [" + immovablegameId + "]");
            }

            decompileFinished = true;

        }

        GoogleAnalytics.GA_DownloadEnd(immovablegameId);
        playerstats.LogDownloadEndDate(immovablegameId, immovableLanguageCode);
        logger.LogText("Downloaded [" + immovablegameId + "]");

        // Reinstalls the definition of the game currently selected in the interface when no
        // autoplay follows.
        if (!StaticHelper.AutoPlay)
            overallinterface.InstallGameXml(overallinterface._CURRENTGAME);

        Destroy(this.gameObject);

        // Autoplay runs only if the nested folder was created, meaning GameDefinition.xml was
        // present. It selects the autoplay game and language, then plays with this download's id
        // and language.
        if (StaticHelper.AutoPlay && Directory.Exists(Application.persistentDataPath + "/" + immovablegameId + "/" + immovablegameId))
	    {
			rewards_mainscript.GetGfxFromGame(immovablegameId);

			bufferme.DeleteKey (immovablegameId + "autoplay");


			StaticHelper.AutoPlay = false;
			bufferme.SetString ("current_gamecode", StaticHelper.AutoPlayguid);
			if (!string.IsNullOrEmpty (StaticHelper.AutoPlayLanguageCode)) {
				bufferme.SetString ("current_languagecode", StaticHelper.AutoPlayLanguageCode);
			}
	        Play();
	    }
		
	}

    void Play()
    {
		StaticHelper.PlayGame(immovablegameId, immovableLanguageCode, gameObject);
    }

	/// <summary>
	/// Pausing the app aborts the extraction thread; the coroutine's outer loop starts a new one.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && th != null)
		{
			th.Abort();
			th = null;
		}
	}

    /// <summary>
    /// Copies rows 0 to endheight-1 (Unity counts y from the bottom) into a new mipmapped texture
    /// of the same width. Example: a 100x80 source with endheight 50 copies 50 rows. If the source
    /// is shorter than endheight, the remaining pixels keep the new texture's initial values.
    /// </summary>
    public static Texture2D CropTexture(Texture2D source, int endheight) {
       
        Texture2D newtex = new Texture2D(source.width, endheight, source.format, true);
        Color[] C = newtex.GetPixels(0);
        for (int y = 0; y < source.height; y++)
        {
            if (y >= endheight)
                break;

            for (int x = 0; x < source.width; x++)
            {
                C[x + y * source.width] = source.GetPixel(x, y);
            }

        }

        newtex.SetPixels(C, 0);
        newtex.Apply();

        return newtex;
    }

	/// <summary>
	/// Resamples with bilinear filtering in 0 to 1 coordinates; incX simplifies to 1/targetWidth.
	/// Pixel i samples column i % targetWidth and row floor(i / targetWidth), so a width of 4
	/// samples u at 0, 0.25, 0.5 and 0.75. The source must be readable.
	/// </summary>
	public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{

        Texture2D newtex = new Texture2D(targetWidth, targetHeight, source.format, false);

		Color32[] C = newtex.GetPixels32 (0);
		float incX = ((1.0f / source.width)) * ((float)source.width / (float)targetWidth);
		float incY = ((1.0f / source.height)) * ((float)source.height / (float)targetHeight);
		for (int i = 0; i < C.Length; ++i)
		{
			float px = (float)incX * ((float)i % (float)targetWidth);
			float py = (float)incY * (float)Mathf.Floor (i / (float)targetWidth);
			C [i] = source.GetPixelBilinear (px, py);

            
		}

        newtex.SetPixels32(C, 0);
        newtex.Apply();

        return newtex;
	}

    /// <summary>
    /// The format follows the path: RGB24 and JPG output when origin contains ".jpg", otherwise
    /// RGBA32 and PNG. LoadImage replaces the 0x0 size. Example: 1024x768 with scaler 0.5 gives
    /// 512x384, truncated to whole pixels. Both textures are destroyed immediately to free their
    /// memory.
    /// </summary>
    private void CopyAndRescale(string origin, string target, float scaler)
    {
        Texture2D currentthumbnail;
        if (origin.Contains(".jpg"))
        {
            currentthumbnail = new Texture2D(0, 0, TextureFormat.RGB24, false);
        }
        else
        {
            currentthumbnail = new Texture2D(0, 0, TextureFormat.RGBA32, false);
        }

        currentthumbnail.LoadImage(File.ReadAllBytes(origin));
        currentthumbnail.Apply();

		float neww = currentthumbnail.width * scaler;
		float newh = currentthumbnail.height * scaler;

        Texture2D newtexture = ScaleTexture(currentthumbnail, (int)neww, (int)newh);
        
        if (!origin.Contains(".jpg"))
        {
            File.WriteAllBytes(target, newtexture.EncodeToPNG());
        }
        else
        {
            File.WriteAllBytes(target, newtexture.EncodeToJPG());
        }

        DestroyImmediate(currentthumbnail);
        DestroyImmediate(newtexture);
    }

	/// <summary>
	/// Empty callback that NativeToolkit.ShowAlert requires.
	/// </summary>
	private void DialogFinished(bool result)
	{
	}

	/// <summary>
	/// Example: 2,500,000 of 10,000,000 bytes gives 25 percent. The length also replaces
	/// downloadmaxsize for the later size check.
	/// </summary>
	private void OnDownloadProgress(HTTPRequest request, int downloaded, int length)
	{

		float per = (((float)downloaded / (float)length) * 100f);
		downloadpercent = per;
		downloadmaxsize = (long)length;
    }

    /// <summary>
    /// Inserts this game's fgl.dat entry at the front of locallist.txt. If gamedetails.txt exists,
    /// it passes the JSON to the web view made JS-safe, merges and reloads it, and reloads the
    /// local game list. Any exception is only logged. It returns early when no entry was found.
    /// </summary>
    public void AddNewDownloadGameToLocals(string uid)
    {
        Find_thisgameInfo();
        if (thisgameInfo == null)
        {
            return;
        }

        try
        {
            string bufferl = File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
            List<System.Object> mainlist = (List<System.Object>)Json.Deserialize(bufferl);

            mainlist.Insert(0, thisgameInfo);

            bufferl = Json.Serialize(mainlist);
            File.WriteAllText(Application.persistentDataPath + "/locallist.txt", bufferl);

            string gamedetailspath = Application.persistentDataPath + "/" + uid + "/gamedetails.txt";

            if (File.Exists(gamedetailspath))
            {
                string json = File.ReadAllText(gamedetailspath);

                gamelistwebview.detailsForRedirect = GameDetailsManager.MakeJSSafe(json);
                gamelistwebview.MergeLocalDLHTML("any");

                gamelistwebview.webView.Reload();

                overallinterface.LoadLocalGameList();
            }
        }
        catch (Exception exc)
        {
            logger.LogText("Adding game to local list failed: " + exc.Message);
        }


    }

    /// <summary>
    /// Extraction worker; null means none is running, which also drives the coroutine's restart
    /// loop.
    /// </summary>
    Thread th = null;
    
    /// <summary>
    /// Extracts with ZipUtil in one call, without progress or path checks.
    /// </summary>
    private void ThreadUnZip(string zipfilePath, string exportLocation)
    {
        ZipUtil.Unzip(zipfilePath, exportLocation);
    }

    /// <summary>
    /// Runs on the worker thread and touches only the zip and plain fields. Each entry must resolve
    /// inside the export folder and is extracted with overwrite. The first exception records its
    /// message, sets unzipfailed and stops. Example: 10 of 40 entries done sets inper to 25.
    /// </summary>
    private void ThreadUnZipAndroid(string exportLocation)
    {
        int totalCount = androidzip.Count;
        float NbUnzip = 0;
        inper=0;

        foreach (ZipEntry e in androidzip)
        {
            try
            {
                if (!IsInsideFolder(exportLocation, e.FileName))
                {
                    throw new IOException("Zip entry outside of target folder: " + e.FileName);
                }
                e.Extract(exportLocation, ExtractExistingFileAction.OverwriteSilently);
            }
            catch (Exception exc)
            {
                UnzipException = exc.Message;
                unzipfailed = true;
                break;
            }
            NbUnzip = NbUnzip + 1;
            float per = (((float)NbUnzip / (float)totalCount) * 100f);
            inper = (int)per;
        }
    }

    /// <summary>
    /// Checks every entry first, so an entry outside the folder throws before anything is written,
    /// then extracts all at once.
    /// </summary>
    private void ThreadUnZipAndroid2(string exportLocation)
    {
        foreach (ZipEntry e in androidzip)
        {
            if (!IsInsideFolder(exportLocation, e.FileName))
            {
                throw new IOException("Zip entry outside of target folder: " + e.FileName);
            }
        }
        androidzip.ExtractAll(exportLocation, ExtractExistingFileAction.OverwriteSilently);
    }

    /// <summary>
    /// Compares full paths after appending a separator to the root, so "/data/game" does not accept
    /// "/data/game2/x". An entry such as "../x" resolves outside and returns false.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string entryName)
    {
        string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(Path.Combine(baseFolder, entryName));
        return target.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Adds download percent, unzip percent and IOSProgress, caps the sum at 200 and halves it.
    /// Example: 100 downloaded plus 50 unzipped gives 75. IOSProgress is clamped only after being
    /// added, so its cap takes effect from the next call.
    /// </summary>
    public float HowMuchAmIDownloading()
	{
        float retperc = 0;

        retperc = this.downloadpercent + this.inper + IOSProgress;

        if (IOSProgress > 100)
        {
            IOSProgress = 100;
        }

        if (retperc >= 200)
        {
            retperc = 200;
        }

        return (retperc / 2f);
	}

    /// <summary>
    /// Skipped for one brand name. Otherwise it requests the suggestion list for this game;
    /// SuggestionsRecovered handles the reply.
    /// </summary>
    public void RequestSuggestions() {
		if (BrandData.BrandPreciseName == "MiteTor") {
			return;
		}
		string url = trip_portal.BASEURL + "GameSuggestions/details?gameId=" + this.immovablegameId + "&BrandName=" + BrandData.ProductName;
		HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(url), SuggestionsRecovered);
		request.SetHeader("Content-Type", "application/json; charset=UTF-8");
		checkinternet.BestHTTPHeader (request);
		suggestionStatus = SuggestionStatus.SuggestionsRequestd;
		request.Send();
	}

    /// <summary>
    /// TestInternetFailed's result: 0 saves the data, 1 logs a server failure, 2 returns without
    /// action.
    /// </summary>
    void SuggestionsRecovered(HTTPRequest req, HTTPResponse resp)
    {
        int serverFeedBack = overallinterface.TestInternetFailed(resp, req, "[OI_GL]");
        switch (serverFeedBack)
        {
            case 0:
                SaveSuggestionToFile(resp.DataAsText);
                break;
            case 1:
                Debug.LogError("server failure trying to recover suggestions : " + req.Uri + "/////////////" + resp.Message);
                break;
            case 2:
                return;
        }
    }

    /// <summary>
    /// Replaces Suggestions.txt in the game folder, creating the folder if needed. It then gives
    /// each suggested game its folder and details, and starts the image requests.
    /// </summary>
    void SaveSuggestionToFile(string data) {
	    string directory = Application.persistentDataPath + "/" + immovablegameId;
        string filepath = Application.persistentDataPath + "/" + immovablegameId + "/Suggestions.txt";

        if (!Directory.Exists(directory)) {
            Directory.CreateDirectory(directory);
        }

        if (File.Exists(filepath)) {
            File.Delete(filepath);
        }

        File.WriteAllText(filepath, data);

        CreateGameFoldersAndGameDetails(data);

		suggestionStatus = SuggestionStatus.SuggestionSaved;
        RequestSuggestionImages(filepath);
    }

    /// <summary>
    /// A cached image named id_revision.jpg counts at once; otherwise the image is requested.
    /// LatestRevision is cast through long because MiniJSON returns integers as long.
    /// </summary>
    public void RequestSuggestionImages(string filepath) {
        string data = File.ReadAllText(filepath);
        List<object> current = (List<object>)Json.Deserialize(data);
        for (int i = 0; i < current.Count; i++)
        {
            IDictionary entry = (IDictionary)current[i];
            string id = (string)entry["Id"];
            int version = (int)(long)entry["LatestRevision"];

            string path = Application.persistentDataPath + "/cacheWelberexLarge/" + id + "_" + version + ".jpg";
            suggestionStatus = SuggestionStatus.ImagesRequested;
            if (File.Exists(path)) {
                IncrementImageCount();
            } else {
                RequestImageDownload(id);
            }
        }
    }

    /// <summary>
    /// Clears the HTTP cache before each landscape image request.
    /// </summary>
    public void RequestImageDownload(string Id) {
		string url = trip_portal.BASEURL + "GameImage?id=" + Id;
		StaticHelper.ClearHTTPCache ();
		HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(url+"&orientation=Landscape"), ImageDownloaded);
	    checkinternet.BestHTTPHeader (request);
        request.Send ();
    }

    /// <summary>
    /// Takes the id from the request URI as the text between the first '=' and the next '&amp;'.
    /// Example: "...GameImage?id=abc&amp;orientation=Landscape" gives "abc". The image is saved as
    /// thumb_ plus GetFileName's result. A server failure still counts toward the five images.
    /// </summary>
    void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        string filepath = Application.persistentDataPath + "/cacheWelberexLarge/thumb_someText.jpg";
        int serverFeedBack = overallinterface.TestInternetFailed(resp, req, "[OI_GL]");
        switch (serverFeedBack)
        {
            case 0:
                string id = req.Uri.ToString().Split('=')[1].Split('&')[0];

                string filename = GetFileName(id);
                filepath = filepath.Replace("someText", filename);

                if (File.Exists(filepath))
                    File.Delete(filepath);
                File.WriteAllBytes(filepath, resp.Data);
                
                IncrementImageCount();
                break;
            case 1:
                IncrementImageCount();
                Debug.LogError("server failure trying to recover suggestion images : " + req.Uri);
                break;
            case 2:
                return;

        }
    }

    /// <summary>
    /// Only the count reaching exactly 5 changes the status; later increments leave it as it is.
    /// </summary>
    void IncrementImageCount() {
        ImagesDownloaded++;
        if (ImagesDownloaded == 5) {
            suggestionStatus = SuggestionStatus.ImagesReceived;
        }
    }

    /// <summary>
    /// Looks up the id's LatestRevision in Suggestions.txt; the last match wins and 0 is used if
    /// none. Example: id "abc" with revision 7 returns "abc_7".
    /// </summary>
    string GetFileName(string id) {

        string filepath = Application.persistentDataPath + "/" + immovablegameId + "/Suggestions.txt";
        string data = File.ReadAllText(filepath);
        List<object> current = (List<object>)Json.Deserialize(data);

        int version = 0;

        for (int i = 0; i < current.Count; i++)
        {
            IDictionary entry = (IDictionary)current[i];
            string tempid = (string)entry["Id"];

            if (tempid == id) {
                version = (int)(long)entry["LatestRevision"];
            }
        }
        return id + '_' + version;
    }

    /// <summary>
    /// For each suggested game, creates its folder and writes its entry as gamedetails.txt only if
    /// absent, so existing details are kept. Then it starts its image download.
    /// </summary>
    void CreateGameFoldersAndGameDetails(string data) {

        List<System.Object> gamesList = (List<System.Object>)Json.Deserialize(data);

        for (int i = 0; i < gamesList.Count; i++)
        { //all games
            IDictionary fulldict = (IDictionary)gamesList[i];//this game
            string id = (string)fulldict["Id"];
            string gameDirectory = Application.persistentDataPath + "/" + id;
            string gameDetailsFile = Application.persistentDataPath + "/" + id + "/gamedetails.txt";

            if (!Directory.Exists(gameDirectory)) {
                Directory.CreateDirectory(gameDirectory);
            }

            if (!File.Exists(gameDetailsFile)) {
                File.WriteAllText(gameDetailsFile, Json.Serialize(gamesList[i]));
            }

            StaticHelper.DownloadImage(fulldict, ImageDownloader);
        }
    }
}
