/*
 * Runs the registration screen through two paths. The manual path validates the email, password,
 * password confirmation and both names, stores them in bufferme under newinterface_* keys and
 * calls login_sequence.TryRegister. The Facebook path logs in through NativeToolkit, trades the
 * Facebook id and access token for an account token, then fetches the account data and details and
 * returns to the last scene. The five focus flags are set by the On...Selected handlers and read
 * by Update each frame, to move focus on Return and to lift the field container while a name field
 * is focused. TryFaceBookLogin polls facebookcompleted, so every Facebook callback branch must set
 * it or the coroutine keeps waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using Facebook.Unity;
using MiniJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Register_script : MonoBehaviour
{
	[SerializeField]
	public SubmitInputField EmailField;
	[SerializeField]
	public SubmitInputField PasswordField;
	[SerializeField]
	public SubmitInputField PasswordConfirmField;
	[SerializeField]
	public SubmitInputField FirstNameField;
	[SerializeField]
	public SubmitInputField LastNameField;

	/// <summary>
	/// Focus flags: each selection handler sets exactly one of them, and Update clears all five
	/// whenever the touch keyboard is hidden.
	/// </summary>
	public bool emailfocus;
	public bool passwordfocus;
	public bool passwordconfirmfocus;
	public bool firstnamefocus;
	public bool lastnamefocus;
	private checkinternet internet;
	private overallinterface overall;
	public GameObject facebookWaitScreen;
	public GameObject kepressmessage;
	/// <summary>
	/// Set only by FacebookLoggedIn on failure or by FacebookUserDetailsRetrieved; TryFaceBookLogin
	/// polls it every 0.1 seconds and has no timeout.
	/// </summary>
	private bool facebookcompleted;
	/// <summary>
	/// Time before which OnContinueButtonPressed ignores another submit; each accepted submit sets
	/// it 4 seconds ahead.
	/// </summary>
	private float waitnext;
	private string webpage;

	public GameObject fieldcontainer;
	public GameObject fbbutton;
	public GameObject orPanel;
	/// <summary>
	/// True while fieldcontainer is shifted up, so Update applies the shift once and undoes it
	/// once.
	/// </summary>
	public bool PanelIsUp;

	public Text info;
	private bool touchedOutside;
	private int count;

	/// <summary>
	/// Filled by FacebookLoggedIn; TryFaceBookLogin treats an empty token or id as a failed
	/// Facebook login.
	/// </summary>
	private string fbaccesstoken = string.Empty;
	private string fbid = string.Empty;


	void Awake()
	{
		// If the SDK is already initialized, FacebookInited is called directly; otherwise it runs
		// as the init callback. Either way FacebookScript.fbInitialized ends up true.
		if (FB.IsInitialized)
		{
			FacebookInited();
		}
		else
		{
			NativeToolkit.FacebookInit(FacebookInited);
		}
		// internet and overall are taken from the shared overallinterface object only when it
		// exists; later handlers use both without a null check.
		if ((bool)overallinterface.GetOver())
		{
			internet = overallinterface.GetOver().GetComponent<checkinternet>();
		}
		if ((bool)overallinterface.GetOver())
		{
			overall = overallinterface.GetOver().GetComponent<overallinterface>();
		}
		if (BrandData.Termsandconditions == string.Empty)
		{
			webpage = "http://www.taltano.com/disclaimer/";
		}
		else
		{
			webpage = BrandData.Termsandconditions;
		}
	}

	private void Start ()
	{
		// This listener only logs; focus changes on Return are handled in Update.
		EmailField.onEndEdit.AddListener(delegate(string val)
		{
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)|| Input.GetButtonDown("Submit"))
			{
				Debug.Log("End edit on enter");
			}
		});
		facebookWaitScreen.SetActive(false);
		// Values handed over under oldinterface_* keys are restored once; all five keys are then
		// deleted, including the two password keys, which are never restored.
		if (bufferme.HasKey("oldinterface_login"))
		{
			EmailField.text = bufferme.GetString("oldinterface_login");
		}
		if (bufferme.HasKey("oldinterface_firstname"))
		{
			FirstNameField.text = bufferme.GetString("oldinterface_firstname");
		}
		if (bufferme.HasKey("oldinterface_lastname"))
		{
			LastNameField.text = bufferme.GetString("oldinterface_lastname");
		}
		bufferme.DeleteKey("oldinterface_login");
		bufferme.DeleteKey("oldinterface_password");
		bufferme.DeleteKey("oldinterface_confirmpassword");
		bufferme.DeleteKey("oldinterface_firstname");
		bufferme.DeleteKey("oldinterface_lastname");
	}

	private void Update ()
	{
		// With the keyboard hidden, no flag stays set, so the Return chain stops and the panel
		// drops back on the same frame.
		if (TouchScreenKeyboard.visible == false)
		{
			emailfocus = false;
			passwordconfirmfocus = false;
			passwordfocus = false;
			firstnamefocus = false;
			lastnamefocus = false;
		}
		// Return moves focus email, password, confirmation, first name, last name; with last name
		// focused nothing happens.
		if (Input.GetKeyUp(KeyCode.Return))
		{
			if (emailfocus)
			{
				OnEmailFinished();
			}
			else if (passwordfocus)
			{
				OnPasswordFinished();
			}
			else if (passwordconfirmfocus)
			{
				OnPasswordConfirmFinished();
			}
			else if (firstnamefocus)
			{
				OnFirstNameFinished();
			}
		}
		if (firstnamefocus || lastnamefocus)
		{
			if (!PanelIsUp)
			{
				PanelIsUp = true;
				// Screen.height / 3 is integer division. On a 1920-pixel-tall screen the container
				// rises 640 units, and the else branch subtracts the same amount.
				fieldcontainer.transform.position += new Vector3(0f, Screen.height / 3, 0f);
				fbbutton.SetActive(false);
				orPanel.SetActive(false);
			}
		}
		else if (PanelIsUp)
		{
			PanelIsUp = false;
			fieldcontainer.transform.position -= new Vector3(0f, Screen.height / 3, 0f);
			fbbutton.SetActive(true);
			orPanel.SetActive(true);
		}
	}

    /// <summary>
    /// Clearing the two name flags makes the next Update lower the panel and show the Facebook
    /// button again.
    /// </summary>
    public void ResetPosition()
	{
		firstnamefocus = false;
		lastnamefocus = false;
	}

	public void OnFaceBookButtonPressed()
	{
		if (internet.connected)
		{
			StartCoroutine(TryFaceBookLogin());
		}
		else
		{
			// The bracketed tag added to the alert title shows which check raised it;
			// TryFaceBookLogin uses different tags for its own failures.
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET", false) + "[FB_BTTN]", localization.GetTextWithKey("WARNINGTEXT_INTERNET", false), DialogFinished, "Ok");
		}
	}

	private IEnumerator TryFaceBookLogin()
	{
		// The wait screen is shown and two frame ends pass before the logout and login calls
		// start.
		facebookWaitScreen.SetActive(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        // Logging out first makes each press begin a new Facebook login rather than reuse an
        // existing session.
        NativeToolkit.FacebookLogout();
		facebookcompleted = false;
		OnFacebookLoginPress();
		// This loop ends only when a callback sets facebookcompleted.
		while (!facebookcompleted)
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (internet.connected)
		{
			if (fbaccesstoken != string.Empty && fbid != string.Empty)
			{
				// The base URL is switched to https, the local port is remapped, and the Facebook
				// id, token, device name and brand are sent as query parameters.
				string accountUrl = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "Account?facebookId=" + fbid + "&facebookAccessToken=" + fbaccesstoken + "&deviceName=phone" + "&brand=" + BrandData.BrandPreciseName;
				HTTPRequest hTTPRequest = checkinternet.get(Helper.HTTP_Logger(accountUrl), OnRequestFinished);
                hTTPRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
				hTTPRequest.Send();
			}
			else
			{
				facebookWaitScreen.SetActive(false);
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET", false) + "[FB_UNRE]", localization.GetTextWithKey("WARNINGTEXT_FACEBOOKFAIL", false), DialogFinished, "Ok");
			}
		}
		else
		{
			facebookWaitScreen.SetActive(false);
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET", false) + "[FB_CONT]", localization.GetTextWithKey("WARNINGTEXT_INTERNET", false), DialogFinished, "Ok");
		}
	}

	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		// A result of 0 is handled as success and 1 as a server refusal whose body is checked for
		// known error names; 2 does nothing here.
		int num = overallinterface.TestInternetFailed(response, request, "[RS_ACCFB]");
		switch (num)
		{
		case 0:
		{
			// The response must carry string Token and Id values. They are stored before the two
			// follow-up requests are built, because both requests read userId and get their auth
			// header from checkinternet.BestHTTPHeader.
			IDictionary dictionary = (IDictionary)Json.Deserialize(response.DataAsText);
			bufferme.SetString("login_token", (string)dictionary["Token"]);
			overallinterface.getExternalParameterTime = 3f;
			bufferme.SetString("userId", (string)dictionary["Id"]);
			string accountUrl = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "Account?userId=" + bufferme.GetString("userId");
			HTTPRequest hTTPRequest = checkinternet.get(Helper.HTTP_Logger(accountUrl), OnRequestFinishedFindInformation);
			checkinternet.BestHTTPHeader(hTTPRequest);
            hTTPRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
			hTTPRequest.Send();
			accountUrl = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountDetails?userId=" + bufferme.GetString("userId") + "&BrandName=" + BrandData.BrandPreciseName;
			hTTPRequest = checkinternet.get(Helper.HTTP_Logger(accountUrl), OnRequestFinishedFindAccountInformation);
			checkinternet.BestHTTPHeader(hTTPRequest);
            hTTPRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");
			hTTPRequest.Send();
			break;
		}
		case 1:
			facebookWaitScreen.SetActive(false);
			// UnknownEmail opens a confirm dialog whose yes answer goes to the register scene,
			// IncorrectPassword shows the email warning, and any other body shows the generic
			// warning.
			if (response.DataAsText.Contains("UnknownEmail"))
			{
				ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_NOTRECOGN", false), DialogFinishedRegister);
				return;
			}
			if (response.DataAsText.Contains("IncorrectPassword"))
			{
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAIL", false), DialogFinished, "Ok");
				return;
			}
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_UNKNOWN", false), DialogFinished, "Ok");
			break;
		case 2:
			break;
		}
	}

	private void OnRequestFinishedFindAccountInformation(HTTPRequest request, HTTPResponse response)
	{
		int num = overallinterface.TestInternetFailed(response, request, "[RS_ACDFB]");
		switch (num)
		{
		case 0:
			// The raw details JSON is cached in the persistent userdetails file and handed to
			// SetMyUserData; on failure userinformation is cleared.
			File.WriteAllText(Application.persistentDataPath + "/userdetails", response.DataAsText);
			overallinterface.SetMyUserData(response.DataAsText);
			break;
		case 1:
			overallinterface.userinformation = null;
			break;
		case 2:
			break;
		}
	}

	private void OnRequestFinishedFindInformation(HTTPRequest request, HTTPResponse response)
	{
		// This response ends the Facebook flow. Unlike the other handlers it checks IsSuccess
		// directly. On success it caches userdata, parses it into userinformation and opens the
		// last scene; the wait screen is hidden in both cases.
		if (response != null && response.IsSuccess)
		{
			overall.autodownload = true;
			File.WriteAllText(Application.persistentDataPath + "/userdata", response.DataAsText);
			overallinterface.userinformation = (IDictionary)Json.Deserialize(response.DataAsText);
			overall.OpenLastScene();
		}
		else
		{
			overallinterface.userinformation = null;
		}
		facebookWaitScreen.SetActive(false);
	}

	private void DialogFinishedRegister(bool result)
	{
		if (result)
		{
			overall.OpenScene("register");
		}
	}

    /// <summary>
    /// The checks run in order and only the first failing one shows an alert. Registration starts
    /// only when all checks pass and the 4-second cooldown has elapsed.
    /// </summary>
    public void OnContinueButtonPressed()
	{
        if (string.IsNullOrEmpty(FirstNameField.text))
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_FIRST", false), DialogFinished, "Ok");
        }
        else if (string.IsNullOrEmpty(LastNameField.text))
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_SIR", false), DialogFinished, "Ok");
        }
        else if (string.IsNullOrEmpty(EmailField.text))
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_FILLEMAIL", false), DialogFinished, "Ok");
        }
        else if (string.IsNullOrEmpty(PasswordField.text))
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_FILLPASSWORD", false), DialogFinished, "Ok");
        }
        else if (PasswordField.text != PasswordConfirmField.text)
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_PASSWORDMATCH", false), DialogFinished, "Ok");
        }
        else if (!IsValidEmail(EmailField.text))
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID", false), DialogFinished, "Ok");
        }
        else if (!(waitnext > Time.time))
        {
            bufferme.SetString("newinterface_login", EmailField.text);
            bufferme.SetString("newinterface_password", PasswordField.text);
            bufferme.SetString("newinterface_firstname", FirstNameField.text);
            bufferme.SetString("newinterface_lastname", LastNameField.text);
            waitnext = Time.time + 4f;
            login_sequence.TryRegister();
        }
    }

    public static bool IsValidEmail(string instr)
    {
        instr = instr.Replace(" ", string.Empty);
        if (instr.IndexOf('@') == 0)
        {
            return false;
        }
        if (instr.Contains(" "))
        {
            return false;
        }
        if (!instr.Contains("@"))
        {
            return false;
        }
        if (instr.IndexOf('@') != instr.LastIndexOf('@'))
        {
            return false;
        }
        int num = instr.IndexOf('@');
        // text keeps the '@' and everything after it, so a dot before the '@' does not count.
        string text = instr.Substring(num);
        if (!text.Contains("."))
        {
            return false;
        }
        string[] array = text.Split('.');
        text = array[array.Length - 1];
        if (text.Length < 2)
        {
            return false;
        }
        return true;
    }
    public void OnBackButtonPressed()
    {
        overall.OpenLastScene();
    }
    public void OnTermsClicked()
    {
        Application.OpenURL(webpage);
    }

    /// <summary>
    /// Each ...Finished method selects and activates the next field and sets the focus flags to
    /// match, so the next Return continues the chain.
    /// </summary>
    private void OnEmailFinished()
    {
        PasswordField.Select();
        PasswordField.ActivateInputField();
        OnPasswordSelected();
    }
    private void OnPasswordFinished()
    {
        PasswordConfirmField.Select();
        PasswordConfirmField.ActivateInputField();
        OnPasswordConfirmSelected();
    }
    private void OnPasswordConfirmFinished()
    {
        FirstNameField.Select();
        FirstNameField.ActivateInputField();
        OnFirstNAmeSelected();
    }
    private void OnFirstNameFinished()
    {
        LastNameField.Select();
        LastNameField.ActivateInputField();
        OnLastNameSelected();
    }
    private void OnLastNameFinished()
    {
    }
    /// <summary>
    /// Sets email as the only focused field; the other On...Selected handlers follow the same
    /// pattern for their own field.
    /// </summary>
    public void OnMailSelected()
    {
        emailfocus = true;
        passwordfocus = false;
        passwordconfirmfocus = false;
        firstnamefocus = false;
        lastnamefocus = false;
    }

    public void OnPasswordSelected()
    {
        emailfocus = false;
        passwordfocus = true;
        passwordconfirmfocus = false;
        firstnamefocus = false;
        lastnamefocus = false;
    }
    public void OnPasswordConfirmSelected()
    {
        emailfocus = false;
        passwordfocus = false;
        passwordconfirmfocus = true;
        firstnamefocus = false;
        lastnamefocus = false;
    }
    public void OnFirstNAmeSelected()
    {
        emailfocus = false;
        passwordfocus = false;
        passwordconfirmfocus = false;
        firstnamefocus = true;
        lastnamefocus = false;
    }
    public void OnLastNameSelected()
    {
        emailfocus = false;
        passwordfocus = false;
        passwordconfirmfocus = false;
        firstnamefocus = false;
        lastnamefocus = true;
    }
    /// <summary>
    /// No-op callback for alerts whose answer needs no action.
    /// </summary>
    private void DialogFinished(bool result)
    {
    }

    #region Facebook methods

    public void OnFacebookLoginPress()
    {
        NativeToolkit.FacebookLogin(this.FacebookLoggedIn);
    }

    public void OnFacebookPostToWallPress()
    {
        NativeToolkit.FacebookPostToWall("My post", "Check this out guys!", "I can post to Facebook from my Unity App!",
            string.Empty, "http://unity3d.com", this.FacebookPostedToWall);
    }

    public void OnFacebookUploadImagePress()
    {
    }

    public void OnFacebookShareWithFriendsPress()
    {
        NativeToolkit.FacebookShareWithFriends(null, null, true, null, FacebookSharedWithFriends);
    }

    public void OnFacebookGetUserDetailsPress()
    {
        NativeToolkit.FacebookGetUserDetails(FacebookUserDetailsRetrieved);
    }

    public void OnFacebookLogoutPress()
    {
        NativeToolkit.FacebookLogout();
    }

    #endregion

    #region Facebook callbacks


    private void FacebookInited()
    {
        FacebookScript.fbInitialized = true;
    }

    /// <summary>
    /// A missing key or a null value throws inside the try and leaves the value empty. User details
    /// are requested only when both the token and the id are present, and that callback ends the
    /// wait. In every other case completion is set here, so TryFaceBookLogin stops and reports the
    /// failure.
    /// </summary>
    private void FacebookLoggedIn(Dictionary<string, object> result)
    {
        fbaccesstoken = string.Empty;
        try
        {
            fbaccesstoken = result["access_token"].ToString();
        }
        catch
        {
            fbaccesstoken = string.Empty;
        }
        if (!(fbaccesstoken == null) && !(fbaccesstoken == string.Empty))
        {
            fbid = string.Empty;
            try
            {
                fbid = result["user_id"].ToString();
            }
            catch
            {
                fbid = string.Empty;
            }
            if (fbid != null && !(fbid == string.Empty))
            {
                OnFacebookGetUserDetailsPress();
            }
            else
            {
                facebookcompleted = true;
            }
        }
        else
        {
            facebookcompleted = true;
        }
    }

    private void FacebookPostedToWall(Dictionary<string, object> result)
    {
        foreach (KeyValuePair<string, object> item in result)
            Debug.Log(item.Key + " : " + item.Value);
    }

    private void FacebookImageUploaded(Dictionary<string, object> result)
    {
        foreach (KeyValuePair<string, object> item in result)
            Debug.Log(item.Key + " : " + item.Value);
    }

    private void FacebookSharedWithFriends(Dictionary<string, object> result)
    {
    }

    private void FacebookProfilePicRetrieved(Texture2D image)
    {
    }

    /// <summary>
    /// The details themselves are ignored; this callback only ends the wait in TryFaceBookLogin.
    /// </summary>
    private void FacebookUserDetailsRetrieved(Dictionary<string, object> result)
    {
        facebookcompleted = true;
    }

    #endregion
}
