/*
 * Runs the start screen that follows the pre-start page. It either sends a logged-in user straight
 * to the game list or back to a loading game, or it shows the continue/logout panel for a stored
 * token and the register/login panel otherwise. With a token it tests the connection with a HEAD
 * request and, only on success, fetches the account record, caches it in the userdata file and
 * loads it into overallinterface.userinformation. Update keeps the two panels matched to the token
 * every frame. A hidden left/right tap sequence reveals the register and login buttons, and a
 * debug switch sends a fixed batch of analytics events.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using MiniJSON;
using safestore;
using BestHTTP;

public class startscreen : MonoBehaviour {
	public bool debug;
	overallinterface overall;
	GameObject registerlogin;
	GameObject continuelogout;

	/// <summary>
	/// Expected taps, with 1 for left and 2 for right, ended by 0; sequenceindex points at the next
	/// expected tap.
	/// </summary>
	int sequenceindex = 0;
	int[] sequence = { 1, 2, 1, 2, 1, 2, 0 };


    private IEnumerator WaitAppStore()
    {

		// Polls for appstore.txt once per frame for at most 3 seconds while keeping the screen
		// black; GameList opens afterwards whether or not the file appeared.
		float timer2 = Time.time + 3;
		while(!File.Exists(Application.persistentDataPath + "/appstore.txt")){
			globalescenefader.ForceBlack = true;
			yield return null;
			if (timer2 < Time.time) break;
		}

		overall.OpenNextSceneQuick("GameList",string.Empty);	// We launch the gamelist because normally we are not connected right now.

	}

	public void CheatLeft(){
		// Example: left, right, left, right, left, right moves the index to 6, where the 0 shows
		// both buttons and resets the index. Any wrong tap restarts from 0 and does not count as
		// the first tap of a new sequence.
		if (sequence[sequenceindex] == 1){
			sequenceindex++;
			if (sequence[sequenceindex] == 0){
				Helper.FindInChildren(GameObject.Find("CanvasConstandPixelSize"),"register_button").SetActive(true);
				Helper.FindInChildren(GameObject.Find("CanvasConstandPixelSize"),"login_button").SetActive(true);
				sequenceindex = 0;
			}
		}else{
			sequenceindex = 0;
		}
	}
	public void CheatRight(){
		if (sequence[sequenceindex] == 2){
			sequenceindex++;
			if (sequence[sequenceindex] == 0){
				Helper.FindInChildren(GameObject.Find("CanvasConstandPixelSize"),"register_button").SetActive(true);
				Helper.FindInChildren(GameObject.Find("CanvasConstandPixelSize"),"login_button").SetActive(true);
				sequenceindex = 0;
			}
		}else{
			sequenceindex = 0;
		}
	}
	
    // Use this for initialization
    // SCREEN AFTER START
    void Awake () {
			
		// Only non-admin users on Facebook-only brands lose the register and login buttons;
		// CheatLeft and CheatRight can show them again.
		if (bufferme.GetInt("IsAdmin",0)!=1) {
			if (BrandData.FacebookLoginOnly) {
				RectTransform iPan = Helper.FindInChildren (GameObject.Find ("registerlogin"), "Panel").GetComponent<RectTransform> ();
				Helper.FindInChildren (GameObject.Find ("CanvasConstandPixelSize"), "register_button").SetActive (false);
				Helper.FindInChildren (GameObject.Find ("CanvasConstandPixelSize"), "login_button").SetActive (false);
			}
		}

		if (GlobalAnalytics.GAV3 == null) {
			GlobalAnalytics.StartSession ();
		}
		// Debug mode sends every listed scene and event name at once, with zero or empty values.
		// The registration timing uses the current time when no start time is stored, which gives
		// 0 seconds.
		if (debug) {
			GlobalAnalytics.LogScene ("RegisterScreen");
			GlobalAnalytics.LogScene ("StartScreen");
			GlobalAnalytics.LogEvent ("RegisterButtonClicked", "");
			GlobalAnalytics.LogEvent ("SkipRegistration", "");
			GlobalAnalytics.LogScene ("RegisterScreen");
			GlobalAnalytics.LogEvent ("RegisterViaFacebookButtonClicked", "TimeNeededToFillOutRegistrationForm", (DateTime.Now - (StaticHelper.RegistrationStarted.HasValue ? StaticHelper.RegistrationStarted.Value : DateTime.Now)).TotalSeconds); 
			GlobalAnalytics.LogEvent ("RegisterViaEmailButtonClicked", "TimeNeededToFillOutRegistrationForm", (DateTime.Now - (StaticHelper.RegistrationStarted.HasValue ? StaticHelper.RegistrationStarted.Value : DateTime.Now)).TotalSeconds); 

			GlobalAnalytics.LogScene ("GameListScene");
			GlobalAnalytics.LogEvent ("SearchButtonClickedInGameList", "");
			GlobalAnalytics.LogEvent ("FriendList_InviteAllButton", "");
			GlobalAnalytics.LogEvent ("KidsButtonClicked", "");

			GlobalAnalytics.LogEvent ("GameTypeButtonPressed", "");
			GlobalAnalytics.LogEvent ("PreviousSearchButtonClicked", "");
			GlobalAnalytics.LogEvent ("LocationSearchButtonClicked", "");
			GlobalAnalytics.LogEvent ("Named-BasedSearchButtonClicked", "");
			GlobalAnalytics.LogEvent ("Search_LanguagePanelClicked", "");
			GlobalAnalytics.LogEvent ("Search_ResultTime", "MilisecondsTime", 0);

			GlobalAnalytics.LogEvent ("GameList_ProfessionalPressed", "");
			GlobalAnalytics.LogEvent ("GameList_CommunityPressed", "");
			GlobalAnalytics.LogEvent ("GameList_NearbyPressed", "");
			GlobalAnalytics.LogEvent ("GameList_PopularPressed", "");
			GlobalAnalytics.LogEvent ("GameList_DownloadsPressed", "");

			GlobalAnalytics.LogScene ("GameDetailsScreen");
			GlobalAnalytics.LogEvent ("GameDetails_Exit", "");


			GlobalAnalytics.LogScene ("MainProfileScreen");
			GlobalAnalytics.LogEvent ("MainProfile_FriendsButtonClicked", "");

			GlobalAnalytics.LogEvent ("FriendList_InviteButtonClicked_EveryoneInvited", "");
			GlobalAnalytics.LogEvent ("Friend_Popup_Screen", "");
			GlobalAnalytics.LogEvent ("Friend_Popup_InviteScreen", "");
			GlobalAnalytics.LogEvent ("Friend_Popup_Screen_FindFriendsCLicked", "");
			GlobalAnalytics.LogEvent ("Friend_Popup_Screen_InviteFriendsCLicked", "");
		
			GlobalAnalytics.LogScene ("FriendListScreen");
			GlobalAnalytics.LogEvent ("FriendList_InviteButtonClicked", "invitedContacts", 0);
			GlobalAnalytics.LogEvent ("FriendList_Contacts", "AmmountOfContacts", 0);
			GlobalAnalytics.LogEvent ("FriendList_Didnotinvite", "");
			GlobalAnalytics.LogEvent ("CloseContactsPage", "CloseContactsPage", 0);

			GlobalAnalytics.LogScene ("Profile_Edit");
			GlobalAnalytics.LogEvent ("Profile_Edit_Modified", "");
			GlobalAnalytics.LogEvent ("Profile_Edit_RateTheAppButtonClicked", "");
			GlobalAnalytics.LogEvent ("Profile_Edit_Logout", "");

			GlobalAnalytics.LogScene ("Rate_App_Confirm_Screen");
			GlobalAnalytics.LogEvent ("Rate_App_ButtonClicked", "");
			GlobalAnalytics.LogScene ("Rate_Game_Screen");
			GlobalAnalytics.LogEvent ("Rate_App_Profile_ButtonClicked", "");

			GlobalAnalytics.LogEvent ("Game_InappBought", "", "");
			GlobalAnalytics.LogEvent ("Rate_Game_RateButtonClicked", "Rating", 0);
			GlobalAnalytics.LogEvent ("Rate_Game_RateCommented", "RateComment", "");

			GlobalAnalytics.LogEvent ("ClickLogin_Facebook", "Facebook Login", 0);
			GlobalAnalytics.LogEvent ("ClickLogin_Email", "Email Login", 0);
			GlobalAnalytics.LogEvent ("LoginSuccess", "Login Success", 0);			
			GlobalAnalytics.LogEvent ("LoginFaceBookSuccess", "Login trough Facebook Success", 0);
			GlobalAnalytics.LogEvent ("LoginFaceBookError", "Login trough Facebook Failure", 0);
			GlobalAnalytics.LogEvent ("Error", "Login Failure", 0);

			Debug.Log ("AMORCE ENVOYEE  !!!");
		}

        GlobalAnalytics.LogScene ("StartScreen");
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		// A brand login with a token and no forced logout skips this screen. It goes back to a
		// game being loaded if game_loader is on the scene stack, and on to GameList otherwise;
		// Awake still continues after this block.
		if (BrandData.login != string.Empty && !StaticHelper.BrandLogoutForced && bufferme.HasKey("login_token")) {
				if (overall.SceneStackContains("game_loader")) {
					globalescenefader.ForceBlack = true;
					overall.OpenLastSceneQuick ();
				} else {
					if(File.Exists(Application.persistentDataPath + "/appstore.txt")){
						globalescenefader.ForceBlack = true;
						globalescenefader.dontfadein = true;
						overall.OpenNextSceneQuick("GameList",string.Empty);
					}else{
						StartCoroutine("WaitAppStore");
					}
				}
		}
		// The forced-logout flag is used up here, so only this visit ignores the stored token.
		if (StaticHelper.BrandLogoutForced) {
			StaticHelper.BrandLogoutForced = false;
		}

		bufferme.SetInt("allow_pricefetches",1);
	
		bufferme.SetInt("newfrontend_skipstartscreen",1);

		continuelogout = GameObject.Find ("continuelogout");
		registerlogin = GameObject.Find ("registerlogin");

		// When not returning from the game list, stored credentials count as logged in too. Cached
		// user data is loaded from userdata if present, or cleared otherwise, and Awake returns
		// before the panels are set.
		if (!overallinterface.comefromgamelist) {
			if (bufferme.HasKey("login_token") || ( bufferme.HasKey("newinterface_login") && bufferme.HasKey("newinterface_password") ) ) {
				
				//userinformation
				if (File.Exists (Application.persistentDataPath + "/userdata")) {
					string filecontent = File.ReadAllText (Application.persistentDataPath + "/userdata");
					overallinterface.userinformation = (IDictionary)Json.Deserialize (filecontent);
				} else {
					overallinterface.userinformation = null;
				}

				if (overall.SceneStackContains("game_loader")) {
					globalescenefader.ForceBlack = true;
					overall.OpenLastSceneQuick ();
				} else {
					globalescenefader.ForceBlack = true;
					overall.OpenNextSceneQuick ("GameList",string.Empty);
				}
				overallinterface.comefromgamelist = false;

				return;
			}
		}

		if(bufferme.GetInt("comingfromgamedetails", 0) == 1){
			if(bufferme.HasKey("login_token")){
				globalescenefader.ForceBlack = true;
				overall.OpenLastSceneQuick();
			}

		}
	
		overallinterface.comefromgamelist = false;

		// Both panels stay hidden while the request is built. The continue/logout panel is then
		// shown from the cached userdetails and userdata without waiting for the network.
		if (bufferme.HasKey("login_token")) {

			continuelogout.SetActive(false);
			registerlogin.SetActive(false);

			// The HEAD request only tests the connection, with a 5 second timeout, no cache and no
			// retry; its callback starts the account fetch.
			HTTPRequest dataRequest = checkinternet.head(Helper.HTTP_Logger("http://www.google.com"), OnInternettestRequestFinished);
			dataRequest.DisableCache = true;
			dataRequest.Timeout = TimeSpan.FromSeconds (5);
			dataRequest.DisableRetry = true;
			dataRequest.Send ();		// Send request


			if (File.Exists (Application.persistentDataPath + "/userdetails")) {
				string myuserdata;
				myuserdata = File.ReadAllText (Application.persistentDataPath + "/userdetails");
				overallinterface.SetMyUserData(myuserdata);	
			}

			if (File.Exists (Application.persistentDataPath + "/userdata")) {
				string filecontent = File.ReadAllText (Application.persistentDataPath + "/userdata");
				overallinterface.userinformation = (IDictionary)Json.Deserialize (filecontent);
			}


			continuelogout.SetActive(true);
			registerlogin.SetActive(false);
		} else {
			continuelogout.SetActive(false);
			registerlogin.SetActive(true);
		}	
				

	}

	void OnInternettestRequestFinished(HTTPRequest request, HTTPResponse response)
	{

		Debug.Log("DEVTRACE_UNITY STARTSCREEN after login check SERVER RESPONSE time : " + (DateTime.Now - StaticHelper.LogTimer).TotalMilliseconds.ToString());

		int result = overallinterface.TestInternetFailed (response, request, "[ST_GO]");

		// Only result 0 goes on to the account request; 1 and 2 end the chain without any action.
		switch (result)
		{
		case 0:

			string url = trip_portal.BASEURL;
			url = url.Replace ("http", "https");
			url = url.Replace ("localhost:2573", "localhost:44300");
			url += "Account?userId=" + bufferme.GetString ("userId");
			HTTPRequest dataRequest = checkinternet.@get(Helper.HTTP_Logger(url), OnRequestFinishedFindInformation);
			checkinternet.BestHTTPHeader (dataRequest);
			dataRequest.SetHeader ("Content-Type", "application/json; charset=UTF-8");

			dataRequest.Send ();

			break;
		case 1:
			break;
		case 2:
			break;
		}
	}

	void OnRequestFinishedFindInformation (HTTPRequest request, HTTPResponse response)
	{

		Debug.Log("DEVTRACE_UNITY STARTSCREEN AWAKE after account info SERVER RESPONSE time : " + (DateTime.Now - StaticHelper.LogTimer).TotalMilliseconds.ToString());

		int result = overallinterface.TestInternetFailed (response, request, "[ST_ACC]");

		switch (result)
		{
		case 0:

			// The raw response is written to userdata so that the next Awake can read it before
			// the network answers.
			File.WriteAllText (Application.persistentDataPath + "/userdata", response.DataAsText);
			overallinterface.userinformation = (IDictionary)Json.Deserialize (response.DataAsText);
			continuelogout.SetActive(true);
			registerlogin.SetActive(false);
			break;

		case 1:
			break;
		case 2:
			break;

		}
	}
	
	// Update is called once per frame
	void Update () {

		// Back Button Android...
		if(!overallinterface.comefromgamelist){
			if (Application.platform == RuntimePlatform.Android)
			{
				if (Input.GetKeyUp(KeyCode.Escape))
				{
					Application.Quit();
				}
			}
		}

		// Runs every frame, so it overrides any panel state set in Awake or in the callbacks as
		// soon as the token appears or disappears.
		if (bufferme.HasKey("login_token")) {
			continuelogout.SetActive(true);
			registerlogin.SetActive(false);
		} else {
			continuelogout.SetActive(false);
			registerlogin.SetActive(true);
		}


	}
}
