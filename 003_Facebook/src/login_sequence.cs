/*
 * The e-mail login and registration. The address and password (and, to register, the first and
 * last name) come from bufferme: newinterface_login, newinterface_password, newinterface_firstname,
 * newinterface_lastname. They go to the server's Account resource the way the Facebook scripts
 * send theirs (button_facebooklogin_ui): the reply {"Id","Token"} gives login_token and userId,
 * then Account?userId (handed to LoginValid_Pass1..3, as the Facebook scripts do) and
 * AccountDetails?userId fetch the profile. A refusal names its reason in the body:
 * "UnknownEmail" and "IncorrectPassword" for a login, "EmailAlreadyExists", "InvalidEmail",
 * "MissingPassword" for a registration.
 *
 * Requests (POST, form fields, Account base as for the other Account calls):
 *   login:    Account?deviceName=phone&brand=<brand>  fields email, password
 *   register: Account?deviceName=phone&brand=<brand>  fields email, password, firstName, lastName,
 *             languageCode, register=true
 */
using System;
using System.Collections;
using System.IO;
using BestHTTP;
using MiniJSON;
using UnityEngine;

public static class login_sequence
{
	/// <summary>
	/// The game the user was looking at when they chose to log in (the game list reopens it).
	/// </summary>
	public static string loggingcurrentgameid = string.Empty;

	/// <summary>
	/// Set by the first screens (splash, start page) that open the next scene themselves once
	/// login_token is there; otherwise a login started on the login, register or start screen
	/// goes on to the next scene when the profile has arrived.
	/// </summary>
	public static bool logginginfromfirstscreen = false;

	/// <summary>
	/// True from TryLogin/TryRegister until the sequence is over (see TryLogin's waitforuserdata).
	/// </summary>
	public static bool loginsequencerunning = false;

	private static bool showerrors;
	private static bool registering;
	private static bool waitforuserdata;
	private static int pendinguserdata;

	private static readonly string[] loginscreens = { "login", "register", "startscreen" };

	/// <summary>
	/// Logs in with the saved address and password. showerrors: refusals are shown to the user
	/// (else only logged). waitforuserdata: loginsequencerunning stays true until the profile has
	/// arrived (else it ends when login_token is stored). False when nothing was sent: a sequence
	/// is already running, there is no connection, or no address or password is saved.
	/// </summary>
	public static bool TryLogin(bool showerrors, bool waitforuserdata = false)
	{
		return Start(false, showerrors, waitforuserdata);
	}

	/// <summary>
	/// Registers a new account with the saved address, password and names, then logs it in.
	/// </summary>
	public static void TryRegister()
	{
		Start(true, true, false);
	}

	private static bool Start(bool register, bool errors, bool wait)
	{
		if (loginsequencerunning)
		{
			return false;
		}
		if (overallinterface.internet != null && !overallinterface.internet.connected)
		{
			if (errors)
			{
				overallinterface.ShowInternetError("login_sequence");
			}
			return false;
		}
		string email = bufferme.GetString("newinterface_login");
		string password = bufferme.GetString("newinterface_password");
		if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
		{
			return false;
		}
		registering = register;
		showerrors = errors;
		waitforuserdata = wait;
		loginsequencerunning = true;

		string url = AccountBaseURL() + "Account?deviceName=phone&brand=" + WWW.EscapeURL(BrandData.BrandPreciseName ?? string.Empty);
		HTTPRequest request = checkinternet.post(Helper.HTTP_Logger(url), OnAccountRequestFinished);
		request.AddField("email", email.Trim());
		request.AddField("password", password);
		if (register)
		{
			request.AddField("firstName", bufferme.GetString("newinterface_firstname") ?? string.Empty);
			request.AddField("lastName", bufferme.GetString("newinterface_lastname") ?? string.Empty);
			request.AddField("languageCode", localization.GetLanguage());
			request.AddField("register", "true");
			logger.LogText("Register Email start", 0);
		}
		else
		{
			logger.LogText("Login Email start", 0);
		}
		request.Send();
		return true;
	}

	private static string AccountBaseURL()
	{
		return trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300");
	}

	private static void OnAccountRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		string what = registering ? "Register" : "Login";
		switch (overallinterface.TestInternetFailed(response, request, "[LS_ACC]"))
		{
		case 0:
			if (response.DataAsText.Contains("\"Id\"") && response.DataAsText.Contains("\"Token\""))
			{
				logger.LogText(what + " Email Success", 0);
				GlobalAnalytics.LogEvent(what + "EmailSuccess", what + " trough Email Success", 0);
				IDictionary values = (IDictionary)Json.Deserialize(response.DataAsText);
				bufferme.SetString("login_token", (string)values["Token"]);
				overallinterface.getExternalParameterTime = 3f;
				bufferme.SetString("userId", (string)values["Id"]);
				StaticHelper.ClearHTTPCache();
				RequestUserData();
				if (!waitforuserdata)
				{
					loginsequencerunning = false;
				}
			}
			else
			{
				logger.LogText(what + " Email Failed", 0);
				Refused("WARNINGTITLE_ALERT", localization.GetTextWithKey("WARNINGTEXT_UNKNOWN", false));
			}
			break;
		case 1:
			loginsequencerunning = false;
			if (response == null)
			{
				// No answer: TestInternetFailed has already told the user the connection is down.
				logger.LogText(what + " Email no answer", 0);
				break;
			}
			string text = response.DataAsText ?? string.Empty;
			GlobalAnalytics.LogEvent(what + "EmailError", text, 0);
			logger.LogText(what + " Email refused: " + response.StatusCode + " " + text, 0);
			if (text.Contains("UnknownEmail"))
			{
				if (showerrors)
				{
					ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_NOTRECOGN", false), DialogFinishedRegister);
				}
			}
			else if (text.Contains("IncorrectPassword"))
			{
				Refused("WARNINGTITLE_ALERT", localization.GetTextWithKey("WARNINGTEXT_EMAIL", false));
			}
			else if (text.Contains("EmailAlreadyExists"))
			{
				Refused("WARNINGTITLE_ALERT", localization.GetTextWithKey("WARNINGTEXT_EMAILEXISTS", "This e-mail address is already registered."));
			}
			else if (text.Contains("InvalidEmail"))
			{
				Refused("WARNINGTITLE_INPUT", localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID", false));
			}
			else if (text.Contains("MissingPassword"))
			{
				Refused("WARNINGTITLE_INPUT", localization.GetTextWithKey("WARNINGTEXT_FILLPASSWORD", false));
			}
			else
			{
				Refused("WARNINGTITLE_ALERT", localization.GetTextWithKey("WARNINGTEXT_UNKNOWN", false));
			}
			break;
		default:
			loginsequencerunning = false;
			break;
		}
	}

	private static void Refused(string titlekey, string message)
	{
		loginsequencerunning = false;
		if (showerrors)
		{
			NativeToolkit.ShowAlert(localization.GetTextWithKey(titlekey, false), message, DialogFinished, "Ok");
		}
	}

	private static void RequestUserData()
	{
		pendinguserdata = 2;
		string url = AccountBaseURL() + "Account?userId=" + bufferme.GetString("userId");
		HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(url), OnRequestFinishedFindInformation);
		checkinternet.BestHTTPHeader(request);
		request.SetHeader("Content-Type", "application/json; charset=UTF-8");
		request.Send();

		url = AccountBaseURL() + "AccountDetails?userId=" + bufferme.GetString("userId") + "&BrandName=" + BrandData.BrandPreciseName;
		request = checkinternet.get(Helper.HTTP_Logger(url), OnRequestFinishedFindAccountInformation);
		checkinternet.BestHTTPHeader(request);
		request.SetHeader("Content-Type", "application/json; charset=UTF-8");
		request.Send();
	}

	private static void UserDataArrived()
	{
		pendinguserdata--;
		if (pendinguserdata <= 0)
		{
			loginsequencerunning = false;
		}
	}

	private static void OnRequestFinishedFindAccountInformation(HTTPRequest request, HTTPResponse response)
	{
		if (overallinterface.TestInternetFailed(response, request, "[LS_ACD]") == 0)
		{
			logger.LogText("Login Email Succeed OnRequestFinishedFindAccountInformation", 0);
			File.WriteAllText(Application.persistentDataPath + "/userdetails", response.DataAsText);
			overallinterface.SetMyUserData(response.DataAsText);
		}
		UserDataArrived();
	}

	private static void OnRequestFinishedFindInformation(HTTPRequest request, HTTPResponse response)
	{
		if (response != null && response.IsSuccess)
		{
			logger.LogText("Login Email Succeed OnRequestFinishedFindInformation", 0);
			LoginValid_Pass1();
			LoginValid_Pass2();
			LoginValid_Pass3(response);
		}
		else
		{
			overallinterface.userinformation = null;
		}
		UserDataArrived();
	}

	/// <summary>
	/// The account is valid: a game the user wanted before logging in is taken up again.
	/// </summary>
	public static void LoginValid_Pass1()
	{
		overallinterface over = overallinterface.Get_overall();
		if (over != null)
		{
			over.autodownload = true;
		}
		StaticHelper.isLoginToPlayActive = true;
		gamelistwebview.mergegameid = loggingcurrentgameid;
	}

	/// <summary>
	/// The account is valid: the game list page learns who is logged in.
	/// </summary>
	public static void LoginValid_Pass2()
	{
		gamelistwebview.SendUserDataToWebView();
	}

	/// <summary>
	/// The account's profile (the Account?userId reply) is stored and applied; then, unless a
	/// first screen is logging in (it opens its next scene itself), a login started on the login,
	/// register or start screen goes on: back to the previous scene, or from the start screen to
	/// the game list.
	/// </summary>
	public static void LoginValid_Pass3(HTTPResponse response)
	{
		string text = response.DataAsText;
		File.WriteAllText(Application.persistentDataPath + "/userdata", text);
		overallinterface.userinformation = (IDictionary)Json.Deserialize(text);
		overallinterface.SetMyUserData(text);
		StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
		if (StaticHelper.CurrentUserDetails != null && !string.IsNullOrEmpty(StaticHelper.CurrentUserDetails.LanguageCode) && StaticHelper.CurrentUserDetails.LanguageCode != localization.languagecode)
		{
			localization.ChangeLanguage(StaticHelper.CurrentUserDetails.LanguageCode);
		}

		if (logginginfromfirstscreen)
		{
			return;
		}
		overallinterface over = overallinterface.Get_overall();
		string scene = overallinterface.lastloadedlevelname;
		if (over == null || Array.IndexOf(loginscreens, scene) < 0)
		{
			return;
		}
		if (scene != "startscreen")
		{
			over.OpenLastScene();
		}
		else
		{
			over.OpenNextScene("GameList", string.Empty);
		}
	}

	private static void DialogFinishedRegister(bool result)
	{
		overallinterface over = overallinterface.Get_overall();
		if (result && over != null)
		{
			over.OpenScene("register");
		}
	}

	private static void DialogFinished(bool result)
	{
	}
}
