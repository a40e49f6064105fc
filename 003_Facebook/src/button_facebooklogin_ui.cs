/*
 * Runs login with Facebook and then with the game server. Awake starts SDK init, and a button
 * press starts TryFaceBookLogin. That coroutine shows a wait screen, asks the native toolkit to
 * log in, and polls facebookcompleted until FacebookLoggedIn sets it along with fbaccesstoken and
 * fbid. It then sends the id and token to the server's Account endpoint. On success,
 * OnRequestFinished stores the returned Id and Token in bufferme and fires two follow-up requests.
 * It also starts a 5-second coroutine that leaves the scene if a login token has been stored by
 * then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using Facebook.Unity;
using MiniJSON;
using NativeToolKitPackage;
using UnityEngine;

public class button_facebooklogin_ui : MonoBehaviour
{
	/// <summary>
	/// Taken from the overall object in Awake; its connected flag is checked both before the login
	/// starts and again after Facebook returns.
	/// </summary>
	private checkinternet internet;

	/// <summary>
	/// Reset to false right before the native login and set true by FacebookLoggedIn;
	/// TryFaceBookLogin polls it.
	/// </summary>
	private bool facebookcompleted;

	private GameObject facebookwait;

	/// <summary>
	/// An empty token or id means the Facebook step failed, and both must be non-empty before the
	/// server is contacted.
	/// </summary>
	private string fbaccesstoken = string.Empty;

	private string fbid = string.Empty;

	private string initiallanguage = string.Empty;

	private void Awake()
	{
		this.initiallanguage = localization.GetLanguage();
		// Either path ends in FacebookInited, so FacebookScript.fbInitialized is set whether or
		// not the SDK was already up.
		if (FB.IsInitialized)
		{
			this.FacebookInited();
		}
		else
		{
			NativeToolkit.FacebookInit(new Action(this.FacebookInited));
		}
		// GameObject.Find only finds active objects, so the wait screen must be active in the
		// scene when Awake runs; it is hidden straight after being found.
		this.facebookwait = GameObject.Find("facebookwait");
		this.facebookwait.SetActive(false);
		this.internet = overallinterface.GetOver().GetComponent<checkinternet>();
	}

	public void FB_Button_pressed()
	{
		// Stored user data is cleared before the connectivity check, so it is wiped even when the
		// press ends in the offline error.
		StaticHelper.ClearUserData();
		if (this.internet.connected)
		{
			GlobalAnalytics.LogEvent("ClickLogin_Facebook", "Facebook Login", 0);
			base.StartCoroutine(this.TryFaceBookLogin());
		}
		else
		{
			overallinterface.ShowInternetError("button_facebooklogin");
		}
	}

	private void SetFacebookWaitscreen(bool active)
	{
		this.facebookwait.SetActive(active);
	}

	private IEnumerator TryFaceBookLogin()
	{
		this.SetFacebookWaitscreen(true);
		// Two end-of-frame yields give the wait screen rendered frames before the native login
		// call starts.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		logger.LogText("Login FaceBook start", 0);
		// Logging out first makes the login start with no earlier Facebook session.
		NativeToolkit.FacebookLogout();
		this.facebookcompleted = false;
		this.OnFacebookLoginPress();
		logger.LogText("Login FaceBook wait completed", 0);
		// The loop has no time limit; it ends only when FacebookLoggedIn sets the flag, checked
		// every 0.1 seconds.
		while (!this.facebookcompleted)
		{
			yield return new WaitForSeconds(0.1f);
		}
		logger.LogText("Login FaceBook is completed", 0);
		// Connectivity is checked again because the user may have spent a while in the Facebook
		// dialog.
		if (this.internet.connected)
		{
			if (this.fbaccesstoken != string.Empty && this.fbid != string.Empty)
			{
				logger.LogText("Login FaceBook Request Login", 0);
				// The base address has its scheme and local port rewritten, then the Facebook id,
				// token, device name and brand are appended as query values.
				string uRL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "Account?facebookId=" + this.fbid + "&facebookAccessToken=" + this.fbaccesstoken + "&deviceName=phone&brand=" + BrandData.BrandPreciseName;
				HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(uRL), new OnRequestFinishedDelegate(this.OnRequestFinished));
				request.SetHeader("Content-Type", "application/json; charset=UTF-8");
				request.Send();
			}
			else
			{
				// A cancelled or failed Facebook login reaches here with an empty token or id, and
				// only the wait screen is hidden.
				logger.LogText("Login FaceBook Token or ID failed", 0);
				this.SetFacebookWaitscreen(false);
			}
		}
		else
		{
			this.SetFacebookWaitscreen(false);
			overallinterface.ShowInternetError("button_facebooklogin 2");
		}
	}

	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		// A non-zero result is treated as failure; only result 1 has its body inspected to pick
		// which message the user sees.
		int num = overallinterface.TestInternetFailed(response, request, "[BFB_ACC]");
		if (num != 0)
		{
			this.SetFacebookWaitscreen(false);
			if (num == 1)
			{
				// An unknown email offers a confirm dialog whose yes answer opens the register
				// scene through DialogFinishedRegister.
				if (response.DataAsText.Contains("UnknownEmail"))
				{
					GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure Unknown email", 0);
					logger.LogText("Login FaceBook UnknownEmail", 0);
					ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_NOTRECOGN", false), new Action<bool>(this.DialogFinishedRegister));
				}
				else if (response.DataAsText.Contains("IncorrectPassword"))
				{
					GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure Incorrect FB password", 0);
					logger.LogText("Login FaceBook IncorrectPassword", 0);
					NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAIL", false), new Action<bool>(this.DialogFinished), "Ok");
				}
				else
				{
					GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure Facebook not available", 0);
					logger.LogText("Login FaceBook Notavailable", 0);
					NativeToolkit.ShowAlert(localization.GetTextWithKey("ALERT_TITLEFACEBOOK_ACCOUNT", false), localization.GetTextWithKey("ALERT_FACEBOOK_NOTAVAILABLE", false), new Action<bool>(this.DialogFinished), "Ok");
				}
			}
		}
		else if (response.DataAsText.Contains("\"Id\"") && response.DataAsText.Contains("\"Token\""))
		{
			logger.LogText("Login FaceBook Success", 0);
			GlobalAnalytics.LogEvent("LoginFaceBookSuccess", "Login trough Facebook Success", 0);
			IDictionary dictionary = (IDictionary)Json.Deserialize(response.DataAsText);
			bufferme.SetString("login_token", (string)dictionary["Token"]);
			overallinterface.getExternalParameterTime = 3f;
			bufferme.SetString("userId", (string)dictionary["Id"]);
			// Navigation after 5 seconds runs whether or not the two requests below have answered.
			base.StartCoroutine("TimeOutForceComeBack");
			StaticHelper.ClearHTTPCache();
			Debug.Log("****** Account?userId=");
			// The answer to this request runs the login sequence in
			// OnRequestFinishedFindInformation.
			string uRL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "Account?userId=" + bufferme.GetString("userId");
			HTTPRequest request2 = checkinternet.get(Helper.HTTP_Logger(uRL), new OnRequestFinishedDelegate(this.OnRequestFinishedFindInformation));
			checkinternet.BestHTTPHeader(request2);
			request2.SetHeader("Content-Type", "application/json; charset=UTF-8");
			request2.Send();
			// The answer to this request is cached to disk and applied in
			// OnRequestFinishedFindAccountInformation.
			uRL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountDetails?userId=" + bufferme.GetString("userId") + "&BrandName=" + BrandData.BrandPreciseName;
			request2 = checkinternet.get(Helper.HTTP_Logger(uRL), new OnRequestFinishedDelegate(this.OnRequestFinishedFindAccountInformation));
			checkinternet.BestHTTPHeader(request2);
			request2.SetHeader("Content-Type", "application/json; charset=UTF-8");
			request2.Send();
		}
		else
		{
			logger.LogText("Login FaceBook Failed", 0);
			GlobalAnalytics.LogEvent("LoginFaceBookError", "Login trough Facebook Failure", 0);
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_FACEBOOKFAIL", false), new Action<bool>(this.DialogFinished), "Ok");
			this.SetFacebookWaitscreen(false);
		}
	}

	private IEnumerator TimeOutForceComeBack()
	{
		overallinterface overall = overallinterface.GetOver().GetComponent<overallinterface>();
		yield return new WaitForSeconds(5f);
		this.SetFacebookWaitscreen(false);
		// Without a stored login token the wait screen is only hidden and the scene stays;
		// otherwise a login from the start screen goes to GameList and any other scene returns to
		// the last one.
		if (bufferme.HasKey("login_token"))
		{
			if (overallinterface.lastloadedlevelname != "startscreen")
			{
				overall.OpenLastScene();
			}
			else
			{
				overall.OpenNextScene("GameList", string.Empty);
			}
		}
		yield break;
	}

	private void OnRequestFinishedFindAccountInformation(HTTPRequest request, HTTPResponse response)
	{
		Debug.Log("OnRequestFinishedFindAccountInformation " + response.DataAsText);
		int num = overallinterface.TestInternetFailed(response, request, "[BFB_ACD]");
		if (num != 0)
		{
			// Only failure code 1 clears the user information; other non-zero codes leave it as it
			// was.
			if (num == 1)
			{
				overallinterface.userinformation = null;
			}
		}
		else
		{
			logger.LogText("Login FaceBook Succeed OnRequestFinishedFindAccountInformation", 0);
			// The raw body overwrites the userdetails file in persistent storage before it is
			// parsed into the in-memory user data.
			File.WriteAllText(Application.persistentDataPath + "/userdetails", response.DataAsText);
			overallinterface.SetMyUserData(response.DataAsText);
		}
	}

	private void OnRequestFinishedFindInformation(HTTPRequest request, HTTPResponse response)
	{
		overallinterface component = overallinterface.GetOver().GetComponent<overallinterface>();
		// This handler tests IsSuccess directly instead of TestInternetFailed, so a null response
		// also lands in the failure branch.
		if (response != null && response.IsSuccess)
		{
			// The stored game code is dropped first, then the three login passes run in order, the
			// last one reading this response.
			bufferme.DeleteKey("current_gamecode");
			logger.LogText("Login FaceBook Succeed OnRequestFinishedFindInformation", 0);
			login_sequence.LoginValid_Pass1();
			login_sequence.LoginValid_Pass2();
			login_sequence.LoginValid_Pass3(response);
		}
		else
		{
			this.SetFacebookWaitscreen(false);
			overallinterface.userinformation = null;
		}
	}

	private void DialogFinishedRegister(bool result)
	{
		overallinterface component = overallinterface.GetOver().GetComponent<overallinterface>();
		// Only a yes answer opens the register scene; no leaves the user on the login screen.
		if (result)
		{
			component.OpenScene("register");
		}
	}

	private void DialogFinished(bool result)
	{
	}

	public void OnFacebookLoginPress()
	{
		NativeToolkit.FacebookLogin(new Action<Dictionary<string, object>>(this.FacebookLoggedIn));
	}

	public void OnFacebookPostToWallPress()
	{
		NativeToolkit.FacebookPostToWall("My post", "Check this out guys!", "I can post to Facebook from my Unity App!", string.Empty, "http://unity3d.com", new Action<Dictionary<string, object>>(this.FacebookPostedToWall));
	}

	public void OnFacebookUploadImagePress()
	{
	}

	public void OnFacebookShareWithFriendsPress()
	{
		NativeToolkit.FacebookShareWithFriends(null, null, true, null, new Action<Dictionary<string, object>>(this.FacebookSharedWithFriends));
	}

	public void OnFacebookLogoutPress()
	{
		NativeToolkit.FacebookLogout();
	}

	private void FacebookInited()
	{
		FacebookScript.fbInitialized = true;
	}

	private void FacebookLoggedIn(Dictionary<string, object> result)
	{
		// The flag is set before any parsing, so the polling coroutine is released on every path,
		// including the early return below.
		this.facebookcompleted = true;
		this.fbaccesstoken = string.Empty;
		try
		{
			// A missing key throws from the indexer and a null value throws on ToString; both
			// cases end up as an empty token.
			this.fbaccesstoken = result["access_token"].ToString();
		}
		catch
		{
			this.fbaccesstoken = string.Empty;
		}
		if (this.fbaccesstoken == null || this.fbaccesstoken == string.Empty)
		{
			// Returning here leaves fbid unchanged, but the coroutine needs both values, so an
			// empty token alone stops the server request.
			return;
		}
		this.fbid = string.Empty;
		try
		{
			this.fbid = result["user_id"].ToString();
		}
		catch
		{
			this.fbid = string.Empty;
		}
		if (this.fbid == null || this.fbid == string.Empty)
		{
			logger.LogText("FB return FacebookLoggedIn.", 0);
			// A copy of the result, minus access_token, is logged so the token is not written out
			// and the caller's dictionary is left as it was.
			Dictionary<string, object> loggable = new Dictionary<string, object>(result);
			loggable.Remove("access_token");
			string text = Json.Serialize(loggable);
			logger.LogText("FB return 1:" + text, 0);
			foreach (object obj in loggable.Keys)
			{
				logger.LogText(string.Concat(new object[]
				{
					"FB return:",
					(string)obj,
					":",
					loggable[(string)obj]
				}), 0);
			}
		}
	}

	private void FacebookPostedToWall(Dictionary<string, object> result)
	{
		foreach (KeyValuePair<string, object> keyValuePair in result)
		{
			Debug.Log(keyValuePair.Key + " : " + keyValuePair.Value);
		}
	}

	private void FacebookImageUploaded(Dictionary<string, object> result)
	{
		foreach (KeyValuePair<string, object> keyValuePair in result)
		{
			Debug.Log(keyValuePair.Key + " : " + keyValuePair.Value);
		}
	}

	private void FacebookSharedWithFriends(Dictionary<string, object> result)
	{
	}

	private void FacebookProfilePicRetrieved(Texture2D image)
	{
	}
}
