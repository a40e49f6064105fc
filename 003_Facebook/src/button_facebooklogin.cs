/*
 * Logs the user in through Facebook and then the game server. A press clears stored user data and,
 * if online, runs TryFaceBookLogin, which shows a wait overlay and logs out of Facebook. It then
 * starts a native login and polls until FacebookLoggedIn fills the token and id. With both values
 * it calls the server's Account endpoint, and OnRequestFinished stores login_token and userId. It
 * then sends two follow-up requests whose callbacks save user data and change scene, while
 * TimeOutForceComeBack changes scene after 5 s if a token exists. Failures hide the overlay and
 * usually show an alert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using Facebook.Unity;
using MiniJSON;
using System.Security.Cryptography.X509Certificates;
using BestHTTP;

public class button_facebooklogin : buttonswap {
	checkinternet internet;
	string fbaccesstoken = string.Empty;
	string fbid = string.Empty;

	bool facebookcompleted;
		
		string initiallanguage = string.Empty;
	/// <summary>
	/// Turns the overlay on and whiteblokremove the opposite way, and moves hideWhenWaiting to
	/// x=500 while waiting, restoring origPos afterwards. It returns early when hideWhenWaiting is
	/// null, as on the startscreen level where it is never looked up.
	/// </summary>
	void SetFacebookWaitscreen(bool active)
	{
		waitingoverlay.SetActive (active);
		if (whiteblokremove != null)
			whiteblokremove.SetActive (!active);
		if (hideWhenWaiting == null)
			return;
		if(active)
			hideWhenWaiting.transform.position = new Vector3 (500, 0, 0);
		else
			hideWhenWaiting.transform.position = origPos;
		
	}
       
	/// <summary>
	/// Hides the base Awake; base._Awake is called here only outside the startscreen level.
	/// </summary>
	new
	void Awake ()
	{
		// Kept so OnRequestFinishedFindInformation can tell whether the language changed during
		// login.
		initiallanguage = localization.GetLanguage ();

		if (overallinterface.lastloadedlevelname != "startscreen") {
			whiteblokremove =	GameObject.Find ("whiteblokremove");
			hideWhenWaiting = GameObject.Find ("movingParent");
			origPos = hideWhenWaiting.transform.position;
		}
        
		// Facebook is initialized only once; FacebookInited just records the state in
		// FacebookScript.fbInitialized.
		if (FB.IsInitialized)
			FacebookInited ();
		else
			NativeToolkit.FacebookInit (FacebookInited);

		if (overallinterface.lastloadedlevelname != "startscreen") {
			base._Awake ();
		}
		internet = overallinterface.GetOver ().GetComponent<checkinternet> ();
		overall = overallinterface.GetOver ().GetComponent<overallinterface> ();
    
	}
	 
	void Start ()
	{
		if (overallinterface.lastloadedlevelname != "startscreen") {
			SetFacebookWaitscreen (false);
		}
	}

	GameObject hideWhenWaiting;

	Vector3 origPos;
	GameObject facebookWait;
		GameObject whiteblokremove;

	/// <summary>
	/// Does the same as ButtonPressed, but skips the base press handling and the registration
	/// timing.
	/// </summary>
	public void FB_Button_pressed()
	{
		StaticHelper.ClearUserData ();


		if (internet.connected) {

			GlobalAnalytics.LogEvent ("ClickLogin_Facebook", "Facebook Login", 0);
			StartCoroutine (TryFaceBookLogin ());
		} else {
			overallinterface.ShowInternetError ("button_facebooklogin");
		}
	}

	public override void ButtonPressed ()
	{
		//level register, not logging in.

			if (overallinterface.loadedLevelname () == "register") {
					if (StaticHelper.RegistrationStarted != null) {
							// Logs the seconds between StaticHelper.RegistrationStarted and now;
							// for example 42.5 if the form was opened 42.5 s earlier.
							GlobalAnalytics.LogEvent ("RegisterViaFacebookButtonClicked", "TimeNeededToFillOutRegistrationForm", (DateTime.Now - (DateTime)StaticHelper.RegistrationStarted).TotalSeconds);
					}
			}

            

		StaticHelper.ClearUserData ();
		base.ButtonPressed ();
		if (internet.connected) {

			GlobalAnalytics.LogEvent ("ClickLogin_Facebook", "Facebook Login", 0);
			StartCoroutine (TryFaceBookLogin ());
		} else {
			overallinterface.ShowInternetError ("button_facebooklogin");
		}
	}
		private IEnumerator TryFaceBookLogin()
		{
		SetFacebookWaitscreen (true);
			// Two end-of-frame yields give the overlay time to be drawn before the native login
			// starts.
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
		logger.LogText ("Login FaceBook start", 0);
		// Logs out first, and clears facebookcompleted before the login call, so the loop below
		// waits for this attempt's callback and not an earlier one.
		NativeToolkit.FacebookLogout ();
		facebookcompleted = false;
		OnFacebookLoginPress ();
		logger.LogText ("Login FaceBook wait completed", 0);
		// Polls every 0.1 s with no time limit; only FacebookLoggedIn ends the wait.
		while (!facebookcompleted) {
						yield return new WaitForSeconds (0.1f);
				}
		logger.LogText ("Login FaceBook is completed", 0);
		if (internet.connected) {

			if (fbaccesstoken != string.Empty && fbid != string.Empty) {
								//are logging with facebook

				logger.LogText ("Login FaceBook Request Login", 0);
				 // BASEURL is switched from http to https and the local port 2573 to 44300, then
				 // the Facebook id, token, device name and brand are added as query parameters.
				 string add = trip_portal.BASEURL.Replace ("http", "https").Replace("localhost:2573", "localhost:44300") + "Account?facebookId=" + fbid + "&facebookAccessToken=" + fbaccesstoken + "&deviceName=phone&brand=" + BrandData.BrandPreciseName;

				HTTPRequest request = checkinternet.get (Helper.HTTP_Logger (add), OnRequestFinished);
						request.SetHeader ("Content-Type", "application/json; charset=UTF-8");
						request.Send ();
				} else {


				logger.LogText ("Login FaceBook Token or ID failed", 0);
				SetFacebookWaitscreen(false);
			}
		} else {
			SetFacebookWaitscreen (false);
			overallinterface.ShowInternetError ("button_facebooklogin 2");
		}
		}

	/// <summary>
	/// TestInternetFailed returns 0 for the success path, 1 when the error body is checked, and 2,
	/// for which nothing is done here.
	/// </summary>
	void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{

		int testInternet = overallinterface.TestInternetFailed (response, request, "[BFB_ACC]");
		switch (testInternet) {
		case 0:
                   
			// Success needs both "Id" and "Token" in the body text; otherwise an alert is shown
			// and the overlay hidden.
			if (response.DataAsText.Contains ("\"Id\"") && response.DataAsText.Contains ("\"Token\"")) {
				logger.LogText ("Login FaceBook Success", 0);
				GlobalAnalytics.LogEvent ("LoginFaceBookSuccess", "Login trough Facebook Success", 0);
				
							
								var values = (Dictionary<string, object>)Json.Deserialize (response.DataAsText);
								bufferme.SetString ("login_token", (string)values ["Token"]);

								overallinterface.getExternalParameterTime = 3.0f;

								bufferme.SetString ("userId", (string)values ["Id"]);
									
								StaticHelper.isLoginToPlayActive = true;
								// Carries the game id that was current during login over to the
								// game list.
								gamelistwebview.mergegameid = login_sequence.loggingcurrentgameid;

								// A fallback that changes scene after 5 s even if the follow-up
								// requests haven't answered.
								StartCoroutine ("TimeOutForceComeBack");

				StaticHelper.ClearHTTPCache ();
				gamelistwebview.SendUserDataToWebView();

				{
				// The Account and AccountDetails requests are sent back to back, so their
				// callbacks can arrive in either order.
				string add3 = trip_portal.BASEURL.Replace ("http", "https").Replace("localhost:2573", "localhost:44300") + "Account?userId=" + bufferme.GetString ("userId");
				HTTPRequest request3 = checkinternet.get (Helper.HTTP_Logger (add3), OnRequestFinishedFindInformation);
				checkinternet.BestHTTPHeader (request3);

				request3.SetHeader ("Content-Type", "application/json; charset=UTF-8");
				request3.Send ();
				}
				{
				string add2 = trip_portal.BASEURL.Replace ("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountDetails?userId=" + bufferme.GetString ("userId")+ "&BrandName="+BrandData.BrandPreciseName;
				HTTPRequest request2 = checkinternet.get (Helper.HTTP_Logger (add2), OnRequestFinishedFindAccountInformation);
				checkinternet.BestHTTPHeader (request2);
				
				request2.SetHeader ("Content-Type", "application/json; charset=UTF-8");
				request2.Send ();
				}
			}  else {
				logger.LogText ("Login FaceBook Failed", 0);
				GlobalAnalytics.LogEvent ("LoginFaceBookError", "Login trough Facebook Failure", 0);
           
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT",false),localization.GetTextWithKey("WARNINGTEXT_FACEBOOKFAIL",false),DialogFinished,"Ok");

				//same as fail internet
				SetFacebookWaitscreen(false);

			}
					
			break; 
		case 1:
			// The error kind is found by substring. UnknownEmail offers to open the register scene
			// through DialogFinishedRegister, IncorrectPassword shows an email warning, and
			// anything else shows "not available".
			if (response.DataAsText.Contains ("UnknownEmail")) {
                GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure Unknown email", 0);
				logger.LogText("Login FaceBook UnknownEmail", 0);
                ConfirmInterface.ShowConfirm (
				localization.GetTextWithKey ("WARNINGTITLE_ALERT", false), 
				localization.GetTextWithKey ("WARNINGTEXT_NOTRECOGN", false), DialogFinishedRegister);
                           
			} else if (response.DataAsText.Contains ("IncorrectPassword")) {
                GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure Incorrect FB password", 0);
				logger.LogText ("Login FaceBook IncorrectPassword", 0);
                NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT",false),localization.GetTextWithKey("WARNINGTEXT_EMAIL",false),DialogFinished,"Ok");

            }  else {
                GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure Facebook not available", 0);
				logger.LogText ("Login FaceBook Notavailable", 0);
                NativeToolkit.ShowAlert(localization.GetTextWithKey("ALERT_TITLEFACEBOOK_ACCOUNT",false),localization.GetTextWithKey("ALERT_FACEBOOK_NOTAVAILABLE",false),DialogFinished,"Ok");
                    
            }  
		
			SetFacebookWaitscreen(false);
			break;
			case 2:
			break;
		}

	}

		/// <summary>
		/// Runs five seconds after a successful login. It hides the overlay and, only if
		/// login_token is stored, changes scene. This can happen in addition to the scene change in
		/// OnRequestFinishedFindInformation.
		/// </summary>
		IEnumerator TimeOutForceComeBack()
		{
				yield return new WaitForSeconds (5f);
		
			SetFacebookWaitscreen(false);

			if (bufferme.HasKey ("login_token")) {

					if (overallinterface.lastloadedlevelname != "startscreen") {
							overall.OpenLastScene ();
					      
					} else {
							overall.OpenNextScene ("GameList", string.Empty);

					}
			}

		}

		void OnRequestFinishedFindAccountInformation(HTTPRequest request, HTTPResponse response)
	{
		
		Debug.Log("OnRequestFinishedFindAccountInformation " + response);
		
		// On success the account details are written to the "userdetails" file and handed to
		// SetMyUserData; a case-1 error clears userinformation.
		int testInternet = overallinterface.TestInternetFailed (response, request, "[BFB_ACD]");
		switch (testInternet) {
		case 0:
			{

			logger.LogText ("Login FaceBook Succeed OnRequestFinishedFindAccountInformation", 0);
			System.IO.File.WriteAllText (Application.persistentDataPath + "/userdetails", response.DataAsText);
            overallinterface.SetMyUserData(response.DataAsText);

			break;
			}
		case 1:
			overallinterface.userinformation = null;
			break;
		case 2:
			break;
		}

	}

		void OnRequestFinishedFindInformation(HTTPRequest request, HTTPResponse response)
	{
		
		Debug.Log("OnRequestFinishedFindInformation "+response );
						
		// Checks the response directly instead of through TestInternetFailed.
		if (response != null && response.IsSuccess) {	
			logger.LogText ("Login FaceBook Succeed OnRequestFinishedFindInformation", 0);


			// button_downloadgame.Update reads this flag to start a download once.
			overall.autodownload = true;
			gamelistwebview.mergegameid = login_sequence.loggingcurrentgameid;
			System.IO.File.WriteAllText (Application.persistentDataPath + "/userdata", response.DataAsText);
			var values = (Dictionary<string,object>)Json.Deserialize(response.DataAsText);
			overallinterface.userinformation = values;
            overallinterface.SetMyUserData(response.DataAsText);

			

			// Reloads the user details that the code above has just stored.
			StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails ();


			// If the language differs from the one read in Awake, the account's LanguageCode is
			// applied. The game list is then rebuilt: its index is renewed, the cached HTML is
			// deleted, the downloaded list is requested and an empty page is loaded. Otherwise the
			// local list is merged and the view only reloaded.
			if (initiallanguage != localization.GetLanguage ()) {
				//force language
				localization.ChangeLanguage (StaticHelper.CurrentUserDetails.LanguageCode);
				gamelistwebview.RequestRenewIndex ();
				System.IO.File.Delete (gamelistwebview.GetHTMLFileName ());
				checkinternet.RequestDownloadedGamesList ();
				gamelistwebview.webView.url =  UniWebViewHelper.persistantPathURLForPath ("cacheWelberexLarge/emptyhtml.html");
				gamelistwebview.webView.Load ();
							
			} else {
				gamelistwebview.MergeLocalDLHTMLWithJS ();
				gamelistwebview.webView.Reload ();
			}

			// Returns to the previous scene, or on the startscreen level goes to GameList.
			if (overallinterface.lastloadedlevelname != "startscreen") {
				overall.OpenLastScene ();
			} else {
				overall.OpenNextScene ("GameList", string.Empty);
			}
						
		}  else {
			SetFacebookWaitscreen(false);

			overallinterface.userinformation = null;
		}
		
	}

		void DialogFinishedRegister (bool result)
		{
				// Opens the register scene only when the user confirms the dialog.
				if (result) {
						overall.OpenScene ("register");
				}

		}
		void DialogFinished (bool result)
		{
		}

	
	
	public void OnFacebookLoginPress()
	{
	    NativeToolkit.FacebookLogin(FacebookLoggedIn);
	}

	public void OnFacebookPostToWallPress()
	{
	    var caption = "My post";
	    var descriuption = "Check this out guys!";
	    var message = "I can post to Facebook from my Unity App!";
		// Posts a fixed caption, description, message and link; FacebookPostedToWall only logs the
		// result.
		NativeToolkit.FacebookPostToWall(caption, descriuption, message, string.Empty, "http://unity3d.com", FacebookPostedToWall);
	}

	public void OnFacebookUploadImagePress()
	{
	}

	public void OnFacebookShareWithFriendsPress()
	{
	  NativeToolkit.FacebookShareWithFriends(null, null, true, null, FacebookSharedWithFriends);
	}

	public void OnFacebookLogoutPress()
	{
	    NativeToolkit.FacebookLogout();
	}
	
	private void FacebookInited()
	{
	    FacebookScript.fbInitialized = true;
	}
	
	/// <summary>
	/// Sets facebookcompleted first, so the polling loop ends even when values are missing.
	/// </summary>
	private void FacebookLoggedIn(Dictionary<string, object> result)
	{
		facebookcompleted = true;
		fbaccesstoken = string.Empty;
		try {
				// A missing key throws, and the exception is caught and turned into an empty
				// string, which TryFaceBookLogin treats as failure.
				fbaccesstoken = result ["access_token"].ToString ();
		} catch {
				fbaccesstoken = string.Empty;
		}

		if (fbaccesstoken == null || fbaccesstoken == string.Empty) {
			return;
		}

		fbid = string.Empty;
		try{
			fbid = result["user_id"].ToString();
		}catch
		{
			fbid = string.Empty;
		}

		// When the token is present but the id is missing, the result is logged without
		// access_token, and each key is logged with the token shown as "***".
		if (fbid == null || fbid == string.Empty) {
						logger.LogText ("FB return FacebookLoggedIn.", 0);
						var logged = new Dictionary<string, object> (result);
						logged.Remove ("access_token");
						string res = Json.Serialize (logged);
						logger.LogText ("FB return 1:" + res, 0);
						foreach (var key in result.Keys) {
								logger.LogText ("FB return:" + key + ":" + (key == "access_token" ? (object)"***" : result [key]), 0);
						}
					return;}
	}
	
	private void FacebookPostedToWall(Dictionary<string, object> result)
	{
	    foreach(KeyValuePair<string, object> item in result)
	    {
	        Debug.Log(item.Key + " : " + item.Value);
	    }
	}
	
	private void FacebookImageUploaded(Dictionary<string, object> result)
	{
	    foreach(KeyValuePair<string, object> item in result)
	    {
	        Debug.Log(item.Key + " : " + item.Value);
	    }
	}
	
	private void FacebookSharedWithFriends(Dictionary<string, object> result)
	{
	}
	
	private void FacebookProfilePicRetrieved(Texture2D image)
	{
	}

}
