/*
 * Builds an accent-free autocomplete list of game names from the cached fgl.dat file, polls the
 * server for organization ids, uploads queued player stats, starts picture uploads and fetches the
 * leaderboard once a stats upload ends. Static flags (forceRefresh, forceUploadPictures,
 * requestLoadCurrentLeaderboard) let other code ask for work that Update, FixedUpdate or the
 * UploadFromStack coroutine then carries out. Stats move from statfile.txt to
 * statfile_sending.txt. "gameplay" entries are sent first, then "gameplaystat" entries, and
 * whatever is left is merged back into statfile.txt. Each send waits on waitingforreturn, which
 * OnRequestFinished sets, and destroyvalidated decides whether the sent entry is removed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;
using System.Globalization;
using UnityEngine.UI;
using trip_XLS;
using UnityEngine.SceneManagement;
using Facebook.Unity;		
using MiniJSON;
using checkinet;
using trip_loadlevel;
using System.Security.Cryptography;
using ImageMethods;
using BestHTTP;
using System.Collections.Generic;
using System.Linq;
using CielaSpike;

public class ServerConnector : MonoBehaviour
{
	public static string lastTakenPicture = string.Empty;


	/// <summary>
	/// Set true when the organization request returns a usable id list. While it is false, Update
	/// asks again at most once every 300 seconds of Time.time.
	/// </summary>
	bool habumusorganizations = false;

	/// <summary>
	/// True if session is in progress
	/// </summary>	
	public bool login = false;
	/// <summary>
	/// Consumed by Update, which clears it, resets login and zeroes LastFetchedGameLists.
	/// </summary>
	public static bool forceRefresh = false;
	/// <summary>
	/// Frame counter: Update runs its periodic block when this is 0 or above 300, so about once
	/// every 300 frames outside games. ForceRefresh sets it to 0 so the block runs on the next
	/// frame.
	/// </summary>
	int timer = 0;
	/// <summary>
	/// Seconds, from timer_timer milliseconds divided by 1000. uploadAll starts a stats upload only
	/// when more than 18 seconds have passed since this value. Setting it to 0 lets the next call
	/// through at once.
	/// </summary>
	public static double last_playerstats_poll = 0;
	/// <summary>
	/// Parsed fgl.dat: a list of dictionaries, each read for its "AllNames" string.
	/// </summary>
	public static List<object> completelist; // full lists from webservice

	/// <summary>
	/// Time.time after which the organization request may be repeated.
	/// </summary>
	float skiporganization = 0;

	public static string FaceBookDescription = "";

	public static bool waitingForPictureUpload = false;
	public static bool forceUploadPictures = false;
	public static bool ignoreUploadPictures = false;
	public static bool UploadingStats = false;
	/// <summary>
	/// Cleared by SendJson just before a request and set by OnRequestFinished on GOOD or WARNING.
	/// UploadFromStack polls it every 0.5 seconds before it handles the next entry.
	/// </summary>
	private bool waitingforreturn = false;
	/// <summary>
	/// True only after a GOOD response; decides whether UploadFromStack removes the entry it just
	/// sent.
	/// </summary>
	private bool destroyvalidated = false;

	/// <summary>
	/// Variable to force loading the leaderboard soon after the playerstat upload is completed.
	/// </summary>
	public static bool requestLoadCurrentLeaderboard;

	private void Awake()
	{
		CreateAutoListFromTotalList();
	}

	/// <summary>
	/// Fills AutocompleteListOfGameNames from fgl.dat and replaces each name with its lowercase,
	/// diacritic-free form. When that differs from the plain lowercase name, the lowercase name and
	/// its index go into the two parallel SpecialCharacters lists. Example: "Café" gives s = "café"
	/// and stored "cafe"; they differ, so "café" and i are recorded. "Park" becomes "park" both
	/// ways and adds nothing.
	/// </summary>
	public static void CreateAutoListFromTotalList()
	{
		// Both parallel lists are recreated on every call, so a second call does not append
		// duplicates.
		StaticHelper.AutocompleteListOfGameNamesSpecialCharacters = null;
		StaticHelper.AutocompleteListOfGameNamesSpecialCharacters_index = null;
		StaticHelper.AutocompleteListOfGameNamesSpecialCharacters = new List<string>();
		StaticHelper.AutocompleteListOfGameNamesSpecialCharacters_index = new List<int>();



		// auto list
		if (File.Exists(Application.persistentDataPath + "/fgl.dat"))
		{
			completelist = null;
			string jsonresult2 = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
			completelist = (List<object>)Json.Deserialize(jsonresult2);

			// All three listed menu types read the same "AllNames" field; any other type leaves
			// the name list unchanged.
			switch (BrandData.gamelisttype)
			{
				case GameListMenuType.NearbyPopular:
					StaticHelper.AutocompleteListOfGameNames = completelist.Select(it => ((string)((IDictionary)it)["AllNames"])).ToList();
					break;
				case GameListMenuType.ProfessionalCommunity:
					StaticHelper.AutocompleteListOfGameNames = completelist.Select(it => ((string)((IDictionary)it)["AllNames"])).ToList();
					break;
				case GameListMenuType.Custom:
					StaticHelper.AutocompleteListOfGameNames = completelist.Select(it => ((string)((IDictionary)it)["AllNames"])).ToList();
					break;
				default:
					break;
			}

			if (StaticHelper.AutocompleteListOfGameNames != null)
			{
				for (int i = 0; i < StaticHelper.AutocompleteListOfGameNames.Count; i++)
				{
					// s keeps accents but is lowercased, so it is comparable with the
					// diacritic-free lowercase value written below.
					string s = StaticHelper.AutocompleteListOfGameNames[i].ToLower();
					
					StaticHelper.AutocompleteListOfGameNames[i] = RemoveDiacritics(StaticHelper.AutocompleteListOfGameNames[i]);
					if (s != StaticHelper.AutocompleteListOfGameNames[i])
					{
						StaticHelper.AutocompleteListOfGameNamesSpecialCharacters.Add(s);
						StaticHelper.AutocompleteListOfGameNamesSpecialCharacters_index.Add(i);
					}
				}
			}

		}

	}

	/// <summary>
	/// FormD splits accented letters into a base letter plus combining marks; skipping
	/// NonSpacingMark characters keeps only the base. Example: "É" becomes "E" + U+0301, the mark
	/// is dropped, and ToLower gives "e".
	/// </summary>
	private static string RemoveDiacritics(string s)
	{
		
		// first, normalize the sequence of characters into form D)
		string normalizedString = null;
		StringBuilder stringBuilder = new StringBuilder();

		normalizedString = s.Normalize(NormalizationForm.FormD);

		int i = 0;
		char c = '\0';

		for (i = 0; i <= normalizedString.Length - 1; i++)
		{
			c = normalizedString[i];
			if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
			{
				stringBuilder.Append(c);
			}
		}

		return stringBuilder.ToString().ToLower();
	}
		

	void Start()
	{
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	}

	void FixedUpdate()
	{
		// The one-shot flag is cleared before the upload starts, so each request starts it only
		// once.
		if (forceUploadPictures)
		{
			forceUploadPictures = false;
			UploadPictures();
		}
	}

	void Update()
	{
		// Returning before timer++ also freezes the frame counter for as long as a game is
		// running.
		if (overallinterface.IamInAGame)
		{
			return;
		}

		if (timer > 300 || timer == 0)
		{
			timer = 1;
	
			if (Time.time > skiporganization)
			{
				if (!habumusorganizations)
				{
					RequestOrgRights(StaticHelper.CurrentUserDetails);
				}

				skiporganization = Time.time + 300;
			}


			// With no autocomplete list yet, or on a forced refresh, login is recomputed from
			// whether a login_token is stored, and LastFetchedGameLists is reset to 0.
			if (StaticHelper.AutocompleteListOfGameNames == null || forceRefresh == true)
			{
				if (forceRefresh)
				{
					forceRefresh = false;
					login = false; // force logout
				}

				if (bufferme.HasKey("login_token"))
				{
					login = true;
				}

				bufferme.SetFloat("LastFetchedGameLists", 0f);

			}
			else if (
				login == false && 
				bufferme.HasKey("login_token") && 
				completelist == null
				)
			{
				bufferme.SetFloat("LastFetchedGameLists", 0f);
			}

		}

		timer++;

	}

	public void ForceRefresh()
	{
		ServerConnector.forceRefresh = true;
		timer = 0;
	}


	public void RequestOrgRights(UserDetails details)
	{
		// The HTTP cache is cleared even when details is null and no request follows.
		StaticHelper.ClearHTTPCache();

		if (details == null)
		{
			return;
		}

		string url = trip_portal.BASEURL + "Organization";

		HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(url), ListRecovered);
		request.SetHeader("Content-Type", "application/json; charset=UTF-8");
		checkinternet.BestHTTPHeader(request);
		request.Send();
	}


	/// <summary>
	/// On GOOD, the body must deserialize to a JSON string of comma-separated GUIDs; each part goes
	/// through new Guid. A body of 2 characters or fewer, such as an empty JSON string, counts as
	/// no data, so the flag drops back to false and Update retries later. WARNING also allows a
	/// retry; ERROR changes nothing.
	/// </summary>
	private void ListRecovered(HTTPRequest request, HTTPResponse response)
	{
		HTTPHelper helper = (HTTPHelper)overallinterface.TestInternetFailed(response, request, "[REQ_RI]");

		switch (helper)
		{
			case HTTPHelper.GOOD:
				habumusorganizations = true;

				object jsonresult = Json.Deserialize(response.DataAsText);

				if (jsonresult != null && response.DataAsText.Length > 2)
				{
					StaticHelper.organizationIds = null;
               
                    string txt = (string)jsonresult;

					string[] nidarr = txt.Split(',');

					List<Guid> ni = new List<Guid>();
					foreach (string s in nidarr)
					{
						ni.Add(new System.Guid(s));
					}

					StaticHelper.organizationIds = ni;
				}
				else
				{
					habumusorganizations = false;
				}
				break;
            
			case HTTPHelper.WARNING:
				habumusorganizations = false;
				break;
           
			case HTTPHelper.ERROR:
				break;
			
			default:
				break;
		}
	}

	/// <summary>
	/// Only when PictureSendingHelper is idle: any earlier send and kill coroutines are stopped and
	/// cleared before a new pair starts, so this component holds at most one pair.
	/// </summary>
	void UploadPictures()
	{
		if (ignoreUploadPictures)
		{
			return;
		}

		if (!PictureSendingHelper.busy)
		{
			if (PictureSendingHelper.sendrout != null)
			{
				StopCoroutine(PictureSendingHelper.sendrout);
				PictureSendingHelper.sendrout = null;
			}
			if (PictureSendingHelper.killrout != null)
			{
				StopCoroutine(PictureSendingHelper.killrout);
				PictureSendingHelper.killrout = null;
			}

			PictureSendingHelper.sendrout = StartCoroutine(PictureSendingHelper.SendDataToServer());
			PictureSendingHelper.killrout = StartCoroutine(PictureSendingHelper.SecurityKill());
		}
	}


	/// <summary>
	/// Stats upload is throttled to once per 18 seconds, and pictures are attempted on every call.
	/// If checkinternet reports no connection, last_playerstats_poll is still updated, so the next
	/// attempt waits another 18 seconds.
	/// </summary>
	public void uploadAll()
	{
		bufferme.Save();
		double now = timer_timer.GetMilliseconds(DateTime.Now) / 1000;

		if (now > last_playerstats_poll + 18)
		{
			last_playerstats_poll = timer_timer.GetMilliseconds(DateTime.Now) / 1000;

			checkinternet ocheckinternet = GameObject.FindObjectOfType<checkinternet>();
			if (ocheckinternet.connected == true)
			{
				// The string form is needed here: StopCoroutine(string) only stops coroutines that
				// were started by name.
				StopCoroutine("UploadFromStack");
				StartCoroutine("UploadFromStack");
			}
		}

		bufferme.Save();
		UploadPictures();
	}

	/// <summary>
	/// GOOD and WARNING both release the waiting upload loop; only GOOD marks the entry for
	/// removal.
	/// </summary>
	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		HTTPHelper helper = (HTTPHelper)overallinterface.TestInternetFailed(response, request);

		switch (helper)
		{
			case HTTPHelper.GOOD:
				destroyvalidated = true;
				waitingforreturn = true;
				break;
			case HTTPHelper.WARNING:
				if (response != null && response.Message != null && playerstats.debugshow == true)
				{
					Debug.Log(response.Message);
				}
				destroyvalidated = false;
				waitingforreturn = true;
				break;
			case HTTPHelper.ERROR:
				return; // no need to do anything if the function is already forcing the close of the game
			default:
				break;
		}
	}

	/// <summary>
	/// Sends one queued entry, which holds "json", "command", "brandName" and "userId", as a PUT to
	/// PlayerStats/{command}. The payload is decrypted when playerstats.crypt is set and wrapped in
	/// [ ] so the server receives a one-element array. An empty userId is replaced by Guid.Empty.
	/// </summary>
	private void SendJson(IDictionary oneline)
	{
		string jsonbuff = (string)oneline["json"];

		if (playerstats.crypt)
			jsonbuff = bufferme.Decrypt(jsonbuff);

		jsonbuff = "[" + jsonbuff + "]";

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonbuff);

		string wantedurl;

		if ((string)oneline["userId"] == string.Empty)
		{
			wantedurl = trip_portal.BASEURL + "PlayerStats/" + (string)oneline["command"] + "?brandName=" + (string)oneline["brandName"] + "&userId=" + Guid.Empty.ToString();
		}
		else
		{
			wantedurl = trip_portal.BASEURL + "PlayerStats/" + (string)oneline["command"] + "?brandName=" + (string)oneline["brandName"] + "&userId=" + (string)oneline["userId"];
		}

		Uri logged = Helper.HTTP_Logger(wantedurl);
		HTTPRequest request = checkinternet.put(logged, OnRequestFinished);
		checkinternet.BestHTTPHeader(request);
		request.SetHeader("Content-Type", "application/octet-stream");

		request.AddBinaryData("Content", bytes);
		// Cleared before Send so that the caller waits for this request's own callback.
		waitingforreturn = false;

		// In debugmode the request is built but not sent; UploadFromStack skips its wait loop in
		// that mode.
		if (!playerstats.debugmode)
		{
			request.Send();
		}
	}

	/// <summary>
	/// An existing statfile_sending.txt, left by an earlier run that did not finish, is reused
	/// without touching statfile.txt. Otherwise statfile.txt is moved to it, or copied in debugmode
	/// so the source stays.
	/// </summary>
	IEnumerator UploadFromStack()
	{
		UploadingStats = true;

		if (!File.Exists(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt"))
		{
			if (!File.Exists(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile.txt"))
			{
				UploadingStats = false;
				LoadCurrentLeaderboard();
				yield break;
			}

			if (playerstats.debugmode == true)
			{
				File.Copy(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile.txt", Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");
			}
			else
			{
				File.Move(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile.txt", Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");
			}
		}

		logger.LogTextWithTime("Player Stats Sending");

		string jsonfile = File.ReadAllText(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");

		List<object> jsonlist = null;
		jsonlist = (List<object>)Json.Deserialize(jsonfile);

		// An unparseable sending file is deleted and the run ends.
		if (jsonlist == null)
		{
			File.Delete(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");
			UploadingStats = false;
			LoadCurrentLeaderboard();
			yield break;
		}

		int i = 0;
		bool uploadfailed = false;

		// First pass over "gameplay" entries, one per frame. Removing keeps i on the entry that
		// slid into place, and a failure skips past it. Example: [gameplay A ok, stat A, gameplay
		// B failing] → [stat A, gameplay B] with i=0 → i=1 → B fails, i=2 → 2 ≤ 2 ends the pass.
		while (true)
		{
			IDictionary oneline = (IDictionary)jsonlist[i];

			if ((string)oneline["command"] == "gameplay")
			{
				SendJson(oneline);

				if (!playerstats.debugmode)
				{
					while (waitingforreturn == false)
					{
						yield return new WaitForSeconds(0.5f);

					}
				}

				last_playerstats_poll = timer_timer.GetMilliseconds(DateTime.Now) / 1000;

				if (playerstats.debugmode) // destroy anyway
				{
					jsonlist.RemoveAt(i);
				}
				else if (destroyvalidated)
				{
					jsonlist.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			else
			{
				i++;
			}

			// At the end of the pass an empty list deletes the sending file; otherwise the
			// leftovers are written back to it.
			if (jsonlist.Count <= i)
			{
				if (jsonlist.Count == 0)
				{
					File.Delete(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");
				}
				else
				{
					jsonfile = Json.Serialize(jsonlist);

					File.WriteAllText(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt", jsonfile);
				}

				break;
			}

			yield return null;
		}

		// Second pass, over "gameplaystat" entries; it runs only if gameplay entries remain in the
		// file.
		i = 0;

		if (File.Exists(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt"))
		{
			jsonfile = File.ReadAllText(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");

			jsonlist = (List<object>)Json.Deserialize(jsonfile);

			while (true)
			{
				IDictionary oneline = (IDictionary)jsonlist[i];

				if ((string)oneline["command"] == "gameplaystat")
				{
					bool validsend = true;

					// if there is any gameplay .. dont send this
					foreach (IDictionary item in jsonlist)
					{
						if ((string)item["command"] == "gameplay" && (string)oneline["unique"] == (string)item["unique"])
						{
							validsend = false;
						}
					}

					if (validsend)
					{
						SendJson(oneline);

						if (!playerstats.debugmode)
						{
							while (waitingforreturn == false)
							{
								yield return new WaitForSeconds(0.5f);

							}
						}

						last_playerstats_poll = timer_timer.GetMilliseconds(DateTime.Now) / 1000;

						if (playerstats.debugmode) // destroy anyway
						{
							jsonlist.RemoveAt(i);
						}
						else if (destroyvalidated)
						{
							jsonlist.RemoveAt(i);
						}
						else
						{
							// The first failed stat ends the pass through the uploadfailed check
							// below.
							uploadfailed = true;
							i++;
						}
					}
					else
					{
						i++;
					}
				}
				else
				{
					i++;
				}

				// Leftover entries, with any entries written to statfile.txt in the meantime
				// appended after them, become the new statfile.txt. The sending file is then
				// deleted, so the next run starts from statfile.txt.
				if (jsonlist.Count <= i || uploadfailed)
				{
					if (jsonlist.Count != 0)
					{
						// open statfile and add another things


						if (File.Exists(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile.txt"))
						{
							string jsonfile2 = File.ReadAllText(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile.txt");

							List<object> jsonlist2 = (List<object>)Json.Deserialize(jsonfile2);

							foreach (IDictionary item in jsonlist2)
							{
								jsonlist.Add(item);
							}

						}

						jsonfile = Json.Serialize(jsonlist);

						File.WriteAllText(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile.txt", jsonfile);
					}

					File.Delete(Application.persistentDataPath + "/" + playerstats.GetPrefix() + "statfile_sending.txt");
					UploadingStats = false;
					LoadCurrentLeaderboard();
					yield break;
				}

				yield return null;
			}
		}

		// Reached when the first pass emptied and deleted the sending file.
		LoadCurrentLeaderboard();
		UploadingStats = false;
	}

	/// <summary>
	/// Fetches only when RequestLeaderboardFromServer asked for it, and clears the flag so each
	/// request gives one fetch.
	/// </summary>
	private void LoadCurrentLeaderboard()
	{
		if (!requestLoadCurrentLeaderboard)
		{
			return;
		}
		requestLoadCurrentLeaderboard = false;
		DirectRequestLeaderboardFromServer();
	}

	/// <summary>
	/// Requests to load the Leaderboard from server.
	/// </summary>
	public static void RequestLeaderboardFromServer()
	{
		// Zeroing last_playerstats_poll gets past uploadAll's 18-second throttle, and the
		// leaderboard is loaded at the end of the resulting UploadFromStack run.
		requestLoadCurrentLeaderboard = true;
		ServerConnector.last_playerstats_poll = 0;

		GameObject over = overallinterface.GetOver();
		if (over != null)
		{
			ServerConnector pso = over.GetComponent<ServerConnector>();
			pso.uploadAll();
		}
	}

	/// <summary>
	/// Directs the request to load Leaderboard from server specifying the game's id.
	/// </summary>
	/// <param name="gameid">Gameid.</param>
	public static void DirectRequestLeaderboardFromServer(string gameid = "")
	{
		string url = string.Empty;


		if (gameid == string.Empty)
		{
			gameid = bufferme.GetString("current_gamecode");
		}

		if (gameid == string.Empty)
		{
			return;
		}

		url = trip_portal.BASEURL + "LeaderBoard?UserId=" + WWW.EscapeURL(bufferme.GetString("current_userid")) + "&BrandName=" + BrandData.BrandPreciseName + "&GameId=" + WWW.EscapeURL(gameid);
		Uri logged = Helper.HTTP_Logger(url);

		HTTPRequest request = checkinternet.get(logged, OnLeaderboardRequestFinished);
		checkinternet.BestHTTPHeader(request);
		request.SetHeader("Content-Type", "application/json; charset=UTF-8");
		request.Tag = gameid;
		request.Send();
	}

	private static void OnLeaderboardRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		HTTPHelper helper = (HTTPHelper)overallinterface.TestInternetFailed(response, request, "[LB_LE2]");

		switch (helper)
		{
			case HTTPHelper.GOOD:
				string gameid = (string)request.Tag;

                // Saved encrypted as <gameid>/leaderboard.txt under persistentDataPath; that
                // folder must already exist, because File.WriteAllText creates no directories.
                File.WriteAllText(Application.persistentDataPath + "/" + gameid + "/leaderboard.txt", bufferme.Encrypt(response.DataAsText));

                if (overallinterface.lastloadedlevelname == "eog_leaderboard")
				{
					eog_lead.SortUserInLeaderboard();
				}

				break;
			case HTTPHelper.WARNING:
				return;
			case HTTPHelper.ERROR:
				return; // no need to do anything if the function is already forcing the close of the game
			default:
				break;
		}
	}

}
