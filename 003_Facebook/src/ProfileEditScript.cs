/*
 * Runs a profile-edit screen that shows and edits the shared StaticHelper.CurrentUserDetails
 * record and pushes each change to the account server. Edit handlers write one field into
 * CurrentUserDetails and then call PopulateProfile(true), which refreshes every widget from that
 * record and sends the full record as an HTTP PUT. OnServerUpdateResponse saves the record locally
 * on success, or reloads the last saved copy and redraws the screen on failure. Email changes take
 * two steps: CheckEmail asks the server whether the address is taken and sets mailValid, and the
 * SaveMail coroutine waits for that answer before it applies the change. Start must fill the
 * language list before the first PopulateProfile, because PopulateProfile looks names up by code
 * in that list.
 */
using BestHTTP;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CielaSpike;
using System.IO;
using System.Collections.Generic;

public class ProfileEditScript : MonoBehaviour
{
    public Text Language;
    public Text City;
    public Text Country;
    public Text BirthDate;

    public InputField FirstName;
    public InputField LastName;

    public InputField Description;

    public GameObject NoInternetPanel;

    public Toggle Male;
    public Toggle Female;

    public Image MaleImage;
    public Image FemaleImage;

    /// <summary>
    /// Raw bytes of the cached portrait file, read by GetPortrait and decoded by ApplyImage.
    /// </summary>
    byte[] savedata;
    public Image userImage;
    /// <summary>
    /// Becomes true once ApplyImage has run. While it is false, each PopulateProfile call starts
    /// GetPortrait.
    /// </summary>
    bool ImageLoaded = false;

    /// <summary>
    /// Display names from the applanguages resource, index-aligned with languagecodes: languages[i]
    /// is the name for languagecodes[i].
    /// </summary>
    private List<string> languages;
    private List<string> languagecodes;

    /// <summary>
    /// One entry per line of the Countries text resource, shown by PopulateCountries.
    /// </summary>
    private List<string> Countries;
    public GameObject LanguageList;
    public GameObject CountryList;
    public GameObject LanguageListPrefab;
    public GameObject CountryListPrefab;

    public GameObject LanguageContainer;
    public GameObject CountryListContainer;

    public GameObject CitySelector;
    public GameObject PasswordWindow;
    public GameObject MailWindow;
    public Text Version;
    bool changing;
    bool changing2;
    /// <summary>
    /// Holds the last picked birthdate as "yyyy-MM-dd", or "canceled" after the picker is
    /// dismissed.
    /// </summary>
    private string _selectedDateString1;

    public GameObject OKPanel;
    public GameObject NOKPanel;

    private overallinterface overall;

    private GameObject overallobj;

    public GameObject pickerGray;

    private string TempEmail;

    /// <summary>
    /// Set by LanguageSelected so that OnServerUpdateResponse reloads the current scene once the
    /// server answers.
    /// </summary>
    private bool ReloadAfter;

    private GameObject overallBackButton;

    /// <summary>
    /// Three states. null means a CheckEmail lookup is pending, true means the address is free, and
    /// false means it is taken, malformed or the lookup failed. SaveMail polls this value.
    /// </summary>
    private bool? mailValid = null;

    public GameObject SavingWindow;

    /// <summary>
    /// Set only after a successful email change. DialogFinished reads it to decide whether to leave
    /// for SceneToGoBackToAfterEmail, then clears it.
    /// </summary>
    private bool valid;

    /// <summary>
    /// The value argument is ignored. The handler inverts Male from its current state, and turning
    /// it on also turns Female off, so at most one gender toggle ends up on.
    /// </summary>
    public void OnMaleToggleclick(bool value)
    {
        if (Male.isOn)
        {
            Male.isOn = false;
        }
        else
        {
            Male.isOn = true;
            Female.isOn = false;
        }
        SetSex();
    }

    /// <summary>
    /// Mirror of OnMaleToggleclick: inverts Female, and turning it on clears Male.
    /// </summary>
    public void OnFemaleToggleclick(bool value)
    {
        if (Female.isOn)
        {
            Female.isOn = false;
        }
        else
        {
            Female.isOn = true;
            Male.isOn = false;
        }
        SetSex();
    }

    /// <summary>
    /// Maps the toggles to GenderCode, checking Female first. With both toggles off it stores an
    /// empty string, which PopulateProfile treats as no gender. Every call sends the profile to the
    /// server.
    /// </summary>
    private void SetSex()
    {
        if (Female.isOn)
        {
            StaticHelper.CurrentUserDetails.GenderCode = "Female";
        }
        else if (Male.isOn)
        {
            StaticHelper.CurrentUserDetails.GenderCode = "Male";
        }
        else
        {
            StaticHelper.CurrentUserDetails.GenderCode = string.Empty;
        }
        PopulateProfile(true);
    }

    /// <summary>
    /// Each of these text handlers stores the new value and triggers a full server update, so every
    /// call produces one PUT.
    /// </summary>
    public void OnFirstNameChange(string name)
    {
        StaticHelper.CurrentUserDetails.FirstName = name;
        PopulateProfile(true);
    }

    public void OnLastNameChange(string name)
    {
        StaticHelper.CurrentUserDetails.LastName = name;
        PopulateProfile(true);
    }

    public void OnDescriptionChange(string name)
    {
        StaticHelper.CurrentUserDetails.Description = name;
        PopulateProfile(true);
    }

    /// <summary>
    /// Without a FacebookId the user only gets an alert. With one, a confirmation dialog leads to
    /// ImageChangeQuestion.
    /// </summary>
    public void OnEditButtonPRessed()
    {
        if (string.IsNullOrEmpty(StaticHelper.CurrentUserDetails.FacebookId))
            NativeToolkit.ShowAlert(StaticHelper.GetLocText("WARNINGTITLE_ALERT"), StaticHelper.GetLocText("PROFILE_FACEBOOKID_EMPTY"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
        else
            ConfirmInterface.ShowConfirm("Warning", StaticHelper.GetLocText("PROFILE_FACEBOOKID_VALID"), new Action<bool>(this.ImageChangeQuestion));
    }

    /// <summary>
    /// Deletes the cached portrait key and file and clears ImageLoaded. GetPortrait then polls
    /// until some other code writes myprofilepic.jpg again, and displays it.
    /// </summary>
    private void ImageChangeQuestion(bool result)
    {
        if (result)
        {
            overallinterface.profiletreatmentwaiting = false;
            bufferme.DeleteKey("myprofilepic");
            string path = Application.persistentDataPath + "/myprofilepic.jpg";
            File.Delete(path);
            ImageLoaded = false;
            if (!ImageLoaded)
                StartCoroutine(GetPortrait(0));
            return;
        }
    }

    private void Start()
    {
        GlobalAnalytics.LogScene("Profile_Edit");

        // versionnr needs at least three characters, or Substring throws. For "1023" the parts are
        // "1", "02" and "3", giving "Version : <brand>_1.02.3".
        string versionMajor = BrandData.playerSettings.versionnr.Substring(0, 1);
        string versionMinor = BrandData.playerSettings.versionnr.Substring(1, 2);
        string versionPatch = BrandData.playerSettings.versionnr.Substring(3);

        Version.text = "Version : " + BrandData.BrandPreciseName + "_" + versionMajor + "." + versionMinor + "." + versionPatch;
        // The shared back button is hidden while this screen is open. Escape and
        // OnBackButtonPressed take over navigation.
        if (GameObject.Find("back_button"))
        {
            overallBackButton = GameObject.Find("back_button");
            overallBackButton.SetActive(false);
        }
        // Resets the caret of every input field under "Canvas" so prefilled text shows from its
        // start.
        InputField[] inpts = GameObject.Find("Canvas").transform.GetComponentsInChildren<InputField>();
        foreach (InputField i in inpts)
            i.caretPosition = 0;
        try
        {
            // GetOver may throw. Any failure leaves overall null instead of aborting Start.
            overallobj = overallinterface.GetOver();
        }
        catch
        {
            UnityEngine.Debug.Log("failed !");
            overallobj = null;
        }

        if (overallobj != null)
            overall = overallobj.GetComponent<overallinterface>();
        else
            overall = null;

        // Order matters: PopulateProfile reads languagecodes, so both lists must be filled before
        // the first call. false means no server update happens at startup.
        FillLanguages();
        FillCountries();
        PopulateProfile(false);

        // GoStraightToEmail is a one-shot flag: the mail window opens once and the flag is
        // cleared.
        if (StaticHelper.GoStraightToEmail)
        {
            OpenMailChange();
            StaticHelper.GoStraightToEmail = false;
        }
    }

    private void Update()
    {
        // Hides the gray overlay whenever the native picker is no longer active, including when it
        // is closed without a callback.
        if (!NativePicker.Instance.isActiveAndEnabled)
            if (pickerGray.activeInHierarchy)
                pickerGray.SetActive(false);
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBackButtonPressed ();
		}
    }

    public void OnBackButtonPressed()
    {
        overallinterface.LoadLevel("GameList");
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Clears every password field before hiding the window so old input is not shown again.
    /// </summary>
    public void BackFromPassword()
    {
        InputField[] ips = PasswordWindow.gameObject.transform.GetComponentsInChildren<InputField>();
        foreach (InputField i in ips)
            i.text = string.Empty;
        PasswordWindow.SetActive(false);
    }

    /// <summary>
    /// With a return scene set, that scene is loaded and the window stays active. Otherwise the
    /// fields are cleared and the window is closed.
    /// </summary>
    public void BackFromMail()
    {
        if (!string.IsNullOrEmpty(StaticHelper.SceneToGoBackToAfterEmail))
        {
            overallinterface.LoadLevel(StaticHelper.SceneToGoBackToAfterEmail);
        }

        InputField[] ips = MailWindow.gameObject.transform.GetComponentsInChildren<InputField>();
        foreach (InputField i in ips)
            i.text = string.Empty;
        if (string.IsNullOrEmpty(StaticHelper.SceneToGoBackToAfterEmail))
        {
            MailWindow.SetActive(false);
        }
    }

    /// <summary>
    /// Each resource line is "&lt;name words&gt; &lt;code&gt;". The last space-separated token is
    /// the code and the words before it form the name. For "English en" the loop runs once (i = 0),
    /// giving language " English" with a leading space and code "en". Trailing \r is stripped from
    /// the code so Windows line endings don't leak into it.
    /// </summary>
    private void FillLanguages()
    {
        languagecodes = new List<string>();
        languages = new List<string>();
        UnityEngine.TextAsset txt = Resources.Load("applanguages") as TextAsset;

        string[] languageresource = txt.text.Split('\n');

        foreach (string s in languageresource)
        {
            string language = string.Empty;

            for (int i = 0; i < s.Split(' ').Length - 1; i++)
                if (i != s.Split(' ').Length - 1)
                    language = language + " " + s.Split(' ')[i];

            string languagecode = s.Split(' ')[s.Split(' ').Length - 1].Replace("\r", string.Empty).Replace("\n", string.Empty);
            languagecodes.Add(languagecode);
            languages.Add(language);
        }
    }

    /// <summary>
    /// Lines are stored as read. A trailing \r or an empty last line stays in the list.
    /// </summary>
    private void FillCountries()
    {
        Countries = new List<string>();
        TextAsset txt = Resources.Load("Countries") as TextAsset;

        string[] countriesresource = txt.text.Split('\n');

        foreach (string s in countriesresource)
            Countries.Add(s);
    }

    public void SaveData()
    {
        
    }

    public void OpenPAsswordChange()
    {
        PasswordWindow.SetActive(true);
        PasswordWindow.GetComponent<passwordTransition>().ResetPosition();
    }

    private void Awake()
    {
        bufferme.DeleteKey("current_gamecode");
    }

    public void OpenMailChange()
    {
        MailWindow.SetActive(true);
        MailWindow.GetComponent<mailTransition>().ResetPosition();
    }

    /// <summary>
    /// The overlay rectangle is centered: with a 1080-wide screen, w = 540 and x = (1080 - 540) / 2
    /// = 270. The picker starts at the stored birthdate, or today when none is set.
    /// </summary>
    public void OpenDatePicker()
    {
        pickerGray.SetActive(true);
        var w = Screen.width / 2;
        var h = Screen.height / 2;
        Rect rect = new Rect((Screen.width - w) / 2f, (Screen.height - h) / 2f, w, w);
        DateTime time;
        if (StaticHelper.CurrentUserDetails.Birthdate != null)
            time = StaticHelper.CurrentUserDetails.Birthdate.Value;
        else
            time = DateTime.Now;

        NativePicker.Instance.ShowDatePicker(
            toScreenRect(rect),
            time,
            (val) =>
            {
                _selectedDateString1 = NativePicker.ConvertToDateTime(val).ToString("yyyy-MM-dd");
                StaticHelper.CurrentUserDetails.Birthdate = NativePicker.ConvertToDateTime(val);
                PopulateProfile(true);
            },
            () => { _selectedDateString1 = "canceled"; pickerGray.SetActive(false); }
        );
    }

    public void CloseDatePicker()
    {
        pickerGray.SetActive(false);
        NativePicker.Instance.HidePicker();
    }

    /// <summary>
    /// Converts both corners from GUI space to screen space and rebuilds the rectangle from them,
    /// so width and height follow any scaling applied between the two spaces.
    /// </summary>
    Rect toScreenRect(Rect rect)
    {
        Vector2 p = new Vector2(rect.x, rect.y);
        Vector2 q = p + new Vector2(rect.width, rect.height);

        p = GUIUtility.GUIToScreenPoint(p);
        q = GUIUtility.GUIToScreenPoint(q);

        return new Rect(p.x, p.y, q.x - p.x, q.y - p.y);
    }

    /// <summary>
    /// Logout happens only through the confirmation callback, which passes the user's choice on to
    /// gamelistwebview.Loggingout.
    /// </summary>
    public void OnLogoutPressed()
    {
        logger.LogText("OnLogoutPressed", 0);
        ConfirmInterface.ShowConfirm("Warning", localization.GetTextWithKey("PROFILE_LOGOUT_CONFIRM", "Are you sure you wish to logout ?"), new Action<bool>(Loggingout));

    }

	private void Loggingout(bool logout)
    {
        gamelistwebview.Loggingout(logout);
    }

    /// <summary>
    /// CheckEmail must have started a lookup for SaveMail to finish, because SaveMail waits until
    /// mailValid is no longer null.
    /// </summary>
    public void ValidateMail(string a, string b)
    {
        StartCoroutine(SaveMail(a, b));
    }

    /// <summary>
    /// Passing nulls falls into the empty-input branch of ClosePasswordChange, which clears the
    /// fields and closes the window.
    /// </summary>
    public void ClosePassword()
    {
        ClosePasswordChange(null, null, null);
    }

    /// <summary>
    /// Three outcomes. Both new values present and equal sends a POST and shows the saving window.
    /// Present but different clears the fields and alerts. Either one empty just clears and closes.
    /// </summary>
    public void ClosePasswordChange(string password, string verif, string oldpassword)
    {
		if ((!string.IsNullOrEmpty (password)) && (!string.IsNullOrEmpty (verif))) {
            if (password == verif)
            {
                // Both password values are URL-escaped. A null old password is sent as an empty
                // value.
                string URL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "RecoverPassword?userId=" + StaticHelper.CurrentUserDetails.Id + "&oldpassword=" + WWW.EscapeURL(oldpassword ?? string.Empty) + "&password=" + WWW.EscapeURL(password);
                HTTPRequest request = checkinternet.post(new Uri(URL), passwordchangeAnswerRecovered);
                request.SetHeader("Content-Type", "application/json; charset=UTF-8");
                checkinternet.BestHTTPHeader(request);
                request.Send();
                this.SavingWindow.SetActive(true);
                return;
            }
			else
            {
                InputField[] ips = PasswordWindow.gameObject.transform.GetComponentsInChildren<InputField>();
                foreach (InputField i in ips)
                    i.text = string.Empty;
                NativeToolkit.ShowAlert(StaticHelper.GetLocText("WARNINGTITLE_ALERT"), StaticHelper.GetLocText("WARNINGTEXT_PASSWORDMATCH"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
				UnityEngine.Debug.Log ("password cdo not match !");
			}

		} else
		{
			InputField[] ips = PasswordWindow.gameObject.transform.GetComponentsInChildren<InputField>();
            foreach (InputField i in ips)
                i.text = string.Empty;
			PasswordWindow.SetActive (false);
		}
    }

    /// <summary>
    /// Every outcome clears the password fields. Only success also closes the window, so on an
    /// error the user stays in it to retry.
    /// </summary>
    private void passwordchangeAnswerRecovered(HTTPRequest request, HTTPResponse response)
    {
        SavingWindow.SetActive(false);
        if (response != null)
        {
            if (response.IsSuccess)
            {
                InputField[] ips = PasswordWindow.gameObject.transform.GetComponentsInChildren<InputField>();
                foreach (InputField i in ips)
                    i.text = string.Empty;
                PasswordWindow.SetActive(false);
                NativeToolkit.ShowAlert(StaticHelper.GetLocText("PROFILE_POPUP_SUCCESS"), StaticHelper.GetLocText("PROFILE_PASSWORD_SUCCESS"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
                UnityEngine.Debug.Log("Your password is changed");
                return;
            }
            else
            {
                InputField[] ips = PasswordWindow.gameObject.transform.GetComponentsInChildren<InputField>();
                foreach (InputField i in ips)
                    i.text = string.Empty;
                NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", "Error"), localization.GetTextWithKey("PROFILE_PASSWORD_CONNECTION_SERVER", "Something went wrong on the server, please try again"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
                {
                    foreach (InputField i in PasswordWindow.GetComponentsInChildren<InputField>())
                    {
                        i.text = string.Empty;
                        UnityEngine.Debug.Log("PASSWORD ERROR :  " + response.Message);
                    }
                }
                return;
            }
        }
        else
        {
            InputField[] ips = PasswordWindow.gameObject.transform.GetComponentsInChildren<InputField>();
            foreach (InputField i in ips)
                i.text = string.Empty;
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", "Error"), localization.GetTextWithKey("PROFILE_PASSWORD_CONNECTION", "Could not connect to the server. "), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
            {
                foreach (InputField i in PasswordWindow.GetComponentsInChildren<InputField>())
                {
                    i.text = string.Empty;
                    UnityEngine.Debug.Log("PASSWORD ERROR :  no response");
                }
            }
            return;
        }
    }

    /// <summary>
    /// Every alert in this class uses this callback. After a successful email change (valid true)
    /// with a return scene set, dismissing the alert loads that scene, clears it and raises
    /// PasswordChangedSuccess. valid is reset on every dismissal.
    /// </summary>
    private void DialogFinished(bool result)
    {
        if (valid && !string.IsNullOrEmpty(StaticHelper.SceneToGoBackToAfterEmail))
        {
            overallinterface.LoadLevel(StaticHelper.SceneToGoBackToAfterEmail);
            StaticHelper.SceneToGoBackToAfterEmail = string.Empty;
            StaticHelper.PasswordChangedSuccess = true;
        }
        valid = false;
    }

    public void CheckEmail(string email)
    {
        mailValid = null;
        if (! string.IsNullOrEmpty (email)) {
			if (email.Split ('@').Length >= 2) {
				if (email.Split ('@') [1].Contains (".")) {
					if (email != StaticHelper.CurrentUserDetails.Email)
                    {
                        string URL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573","localhost:44300") + "AccountDetails?email=" + WWW.EscapeURL(email) + "&BrandName="+ BrandData.BrandPreciseName;
                        UnityEngine.Debug.Log(URL);
                        HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(URL), OnMailCheckResponse);
                        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
                        checkinternet.BestHTTPHeader(request);
                        request.Send();
					} else {
                        NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("PROFILE_EMAIL_YOURS", "This is already your address"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
                        mailValid = false;
						UnityEngine.Debug.Log ("This is already your addressg");
					}
				} else {
					mailValid = false;
                    NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID", "Your email is not valid."), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
					UnityEngine.Debug.Log ("You must have a valid email adress");
					CleanMailsFields ();
				}

			} else {
				mailValid = false;
                NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID", "Your email is not valid."), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
				UnityEngine.Debug.Log ("You must have a valid email adress");
				CleanMailsFields ();
			}
		} else
        {
            mailValid = false;
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID", "Your email is not valid."), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
            UnityEngine.Debug.Log ("You must have a valid email adress");
		}

    }

    private IEnumerator SaveMail(string email, string validation)
    {
        while (mailValid == null)
        {
            this.SavingWindow.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }
        this.SavingWindow.SetActive(false);
        if (email != validation)
        {
            NativeToolkit.ShowAlert("Alert", "Emails do not match", new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
            yield break;
        }

        if (email.Split('@').Length < 2 || !email.Split('@')[1].Contains("."))
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID", "Your email is not valid."), new Action<bool>(DialogFinished), "Ok");
            UnityEngine.Debug.Log("You must have a valid email adress");
            yield return null;
        }
        else if (mailValid.Value)
        {
            StaticHelper.CurrentUserDetails.Email = email;
            CleanMailsFields();
            PopulateProfile(true);
            MailWindow.SetActive(false);
            valid = true;
            NativeToolkit.ShowAlert(localization.GetTextWithKey("PROFILE_POPUP_SUCCESS", false), localization.GetTextWithKey("PROFILE_EMAIL_CHANGED ", "Your email has been changed"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));

        }
        else
        {
            CleanMailsFields();
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("WARNINGTEXT_EMAILALREADYEXISTS ", "Email adress already exists"), new Action<bool>(DialogFinished), localization.GetTextWithKey("POPUP_OK", "Ok"));
        }
    }

    /// <summary>
    /// The server body reports whether the address already exists. "false" is tested first, so a
    /// body containing "false" counts as free even if it also contains "true". Any non-success,
    /// unknown body or missing response counts as not valid, so SaveMail never waits forever on a
    /// finished request.
    /// </summary>
    private void OnMailCheckResponse(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            if (response.IsSuccess && response.DataAsText.ToLower().Contains("false"))
            {
                mailValid = true;
                UnityEngine.Debug.Log("MAIL VALID");

            }
            else if (response.IsSuccess && response.DataAsText.ToLower().Contains("true"))
            {
                mailValid = false;
                UnityEngine.Debug.Log("MAIL NOT VALID : used");
            }
            else
            {
                mailValid = false;
                UnityEngine.Debug.Log("MAIL NOT VALID : error serv");
            }

        }
        else
        {
            mailValid = false;
            UnityEngine.Debug.Log("MAIL NOT VALID : no response");
        }
    }

    private void CleanMailsFields()
    {
        InputField[] ips = MailWindow.transform.GetComponentsInChildren<InputField>();
        foreach (InputField i in ips)
            i.text = string.Empty;
    }

    /// <summary>
    /// Opens the list and shows the current language in its "Value" label. Once the container has
    /// more than five children, the rows built on an earlier opening are reused and none are added.
    /// </summary>
    public void PopulateLanguages()
    {
        LanguageList.SetActive(true);
        Helper.FindInChildren(LanguageList, "Value").GetComponent<Text>().text = Language.text;

        if (LanguageContainer.transform.childCount > 5)
        {
            return;
        }

        for (int i = 0; i < languages.Count; i++)
        {
            // One row per language. The hidden "LanguageCode" text carries the code that
            // LanguageSelected reads back.
            GameObject newCountry = UnityEngine.Object.Instantiate(LanguageListPrefab);
            newCountry.SetActive(true);
            newCountry.transform.Find("Language").GetComponent<Text>().text = languages[i];
            newCountry.transform.Find("LanguageCode").GetComponent<Text>().text = languagecodes[i];

            newCountry.transform.SetParent(LanguageContainer.transform);
            newCountry.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Same reuse rule as PopulateLanguages: rows are built only while the container has five or
    /// fewer children.
    /// </summary>
    public void PopulateCountries()
    {
        CountryList.SetActive(true);
        Helper.FindInChildren(CountryList, "Value").GetComponent<Text>().text = Country.text;
        if (CountryListContainer.transform.childCount > 5)
            return;
        for (int i = 0; i < Countries.Count; i++)
        {
            GameObject newCountry = UnityEngine.Object.Instantiate(CountryListPrefab);
            newCountry.SetActive(true);
            newCountry.transform.Find("Country").GetComponent<Text>().text = Countries[i];

            newCountry.transform.SetParent(CountryListContainer.transform);
            newCountry.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Removes the two cached game list files and switches localization to the new code (spaces
    /// removed). It then sends the profile with ReloadAfter set, so the scene reloads after the
    /// server answers, and points the web view at an empty local page.
    /// </summary>
    public void LanguageSelected(GameObject obj)
    {
        if (File.Exists(Application.persistentDataPath + "/gamelist_nearme.txt"))
            File.Delete(Application.persistentDataPath + "/gamelist_nearme.txt");
        if (File.Exists(Application.persistentDataPath + "/gameslistglobal.txt"))
            File.Delete(Application.persistentDataPath + "/gameslistglobal.txt");
        LanguageList.SetActive(false);
        StaticHelper.CurrentUserDetails.LanguageCode = obj.transform.Find("LanguageCode").GetComponent<Text>().text.Replace(" ", string.Empty);
        ReloadAfter = true;
        localization.ChangeLanguage(StaticHelper.CurrentUserDetails.LanguageCode);
        PopulateProfile(true);
        gamelistwebview.RequestRenewIndex();
        checkinternet.RequestDownloadedGamesList();
        gamelistwebview.webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/emptyhtml.html");
        gamelistwebview.webView.Load();
    }

    public void CountrySelected(GameObject obj)
    {
        CountryList.SetActive(false);
        StaticHelper.CurrentUserDetails.Country = obj.transform.Find("Country").GetComponent<Text>().text;
        PopulateProfile(true);
    }

    public void OpenCityPanel()
    {
        CitySelector.SetActive(true);
        CitySelector.GetComponent<cityAutocompleteScript>().OnArrival();
    }

    /// <summary>
    /// Closes whichever selection list is open, leaving the other one alone.
    /// </summary>
    public void ClosePopups()
    {
        if (CountryList.activeInHierarchy)
            CountryList.SetActive(false);
        if (LanguageList.activeInHierarchy)
            LanguageList.SetActive(false);
    }

    /// <summary>
    /// Builds a mailto link whose subject includes the user's name and whose body is a localized
    /// prompt. Both parts go through MyEscapeURL so spaces survive in mail clients.
    /// </summary>
    public void SendMail()
    {

        string dest = "info@support.example";
        string subject = MyEscapeURL(localization.GetTextWithKey("PROFILE_FEEBACK_SUBJECT", "Message from") + " " + StaticHelper.CurrentUserDetails.FirstName + " " + StaticHelper.CurrentUserDetails.LastName);
        string body = MyEscapeURL(localization.GetTextWithKey("PROFILE_FEEDBACK_CONTENT", "Please enter your feedback / bug report / business question here and hit send. We will respond to your email within 72 hours. "));

        Application.OpenURL("mailto:" + dest + "?subject=" + subject + "&body=" + body);
    }

    public void RateApp()
    {
        GlobalAnalytics.LogEvent("Profile_Edit_RateTheAppButtonClicked");
        open_store.openStore();
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Static version of the server push in PopulateProfile that touches no UI. It can run without
    /// an instance of this screen, and its callback ignores failures.
    /// </summary>
    public static void PopulateProfileSendToServer()
    {
        string URL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573","localhost:44300") + "AccountDetails?userId=" + StaticHelper.CurrentUserDetails.Id + "&BrandName="+BrandData.BrandPreciseName;

        // The whole profile is sent as one query string, escaped again and placed in the Data
        // parameter, so the server gets every field on each update.
        QueryStringBuilder builder = new QueryStringBuilder();
        builder.AddParameter("Id", StaticHelper.CurrentUserDetails.Id);
        builder.AddParameter("firstName", StaticHelper.CurrentUserDetails.FirstName);
        builder.AddParameter("lastName", StaticHelper.CurrentUserDetails.LastName);
        builder.AddParameter("email", StaticHelper.CurrentUserDetails.Email);
        builder.AddParameter("facebookId", StaticHelper.CurrentUserDetails.FacebookId);
        builder.AddParameter("isAdmin", StaticHelper.CurrentUserDetails.IsAdmin);
        builder.AddParameter("description", StaticHelper.CurrentUserDetails.Description);
        builder.AddParameter("genderCode", StaticHelper.CurrentUserDetails.GenderCode);
        builder.AddParameter("languageCode", StaticHelper.CurrentUserDetails.LanguageCode);
        builder.AddParameter("birthdate", StaticHelper.CurrentUserDetails.Birthdate);
        builder.AddParameter("propertyBag", StaticHelper.CurrentUserDetails.PropertyBag);
        builder.AddParameter("City", StaticHelper.CurrentUserDetails.City);
        builder.AddParameter("Country", StaticHelper.CurrentUserDetails.Country);
        builder.AddParameter("GamesCreated", StaticHelper.CurrentUserDetails.GamesCreated);
        builder.AddParameter("AmmountOfGamesFinished", StaticHelper.CurrentUserDetails.AmmountOfGamesFinished);
        builder.AddParameter("CreationDate", StaticHelper.CurrentUserDetails.CreationDate);
        builder.AddParameter("IsEmailConfirmed", StaticHelper.CurrentUserDetails.IsEmailConfirmed);
        builder.AddParameter("LastLoggedIn", StaticHelper.CurrentUserDetails.LastLoggedIn);
        builder.AddParameter("TotalScore", StaticHelper.CurrentUserDetails.TotalScore);

        // Get the complete query string.
        string queryString = builder.ToString();

        URL = URL + "&Data=" +  UnityEngine.WWW.EscapeURL(queryString);
        HTTPRequest request = checkinternet.put(Helper.HTTP_Logger(URL), OnServerUpdateResponseEmpty);
        checkinternet.BestHTTPHeader(request);
        request.Send();
    }

    /// <summary>
    /// Only a successful response has any effect: it sets a bufferme flag and saves the details
    /// locally. Errors and missing responses change nothing.
    /// </summary>
    static void OnServerUpdateResponseEmpty(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            if (response.IsSuccess)
            {
                bufferme.SetInt("OnServerUpdateResponseEmptyDone", 1);
                StaticHelper.SaveUserDetails(StaticHelper.CurrentUserDetails);
            }
        }

    }

    /// <summary>
    /// Redraws every widget from CurrentUserDetails. With SendToServer true it also logs an
    /// analytics event and sends the full profile as a PUT. A null CurrentUserDetails skips both
    /// the redraw and the send.
    /// </summary>
    public void PopulateProfile(bool SendToServer)
    {
        if (SendToServer)
            GlobalAnalytics.LogEvent("Profile_Edit_Modified");
        if (StaticHelper.CurrentUserDetails != null)
        {
            // Any GenderCode other than "Male" or "Female", including empty or null, turns both
            // toggles off.
            switch (StaticHelper.CurrentUserDetails.GenderCode)
            {
                case "Male":
                    Male.isOn = true;
                    Female.isOn = false;
                    MaleImage.color = Color.white;
                    FemaleImage.color = Color.white;
                    break;

                case "Female":
                    Male.isOn = false;
                    Female.isOn = true;
                    MaleImage.color = Color.white;
                    FemaleImage.color = Color.white;
                    break;

                default:
                    Male.isOn = false;
                    Female.isOn = false;
                    MaleImage.color = Color.white;
                    FemaleImage.color = Color.white;
                    break;
            }

            if (!ImageLoaded)
                StartCoroutine(GetPortrait(0));

            FirstName.text = StaticHelper.CurrentUserDetails.FirstName ?? string.Empty;
            LastName.text = StaticHelper.CurrentUserDetails.LastName ?? string.Empty;
            Description.text = StaticHelper.CurrentUserDetails.Description ?? string.Empty;

            // Codes are matched with Contains and the loop does not stop at the first hit, so the
            // last matching entry wins. If nothing matches, Language keeps its previous text.
            if (StaticHelper.CurrentUserDetails.LanguageCode == null)
                Language.text = "None";
            else
            {
                for (int i = 0; i < languagecodes.Count; i++)
                {
                    if (languagecodes[i].Contains(StaticHelper.CurrentUserDetails.LanguageCode))
                        Language.text = languages[i];
                }
            }

            City.text = StaticHelper.CurrentUserDetails.City;
            Country.text = StaticHelper.CurrentUserDetails.Country;

            // Builds a "day Mon year" label, so 7 March 1990 shows as "7 Mar 1990". With no
            // birthdate the label is left unchanged.
            if (StaticHelper.CurrentUserDetails.Birthdate != null)
            {
                string month = string.Empty;
                switch (StaticHelper.CurrentUserDetails.Birthdate.Value.Month)
                {
                    case 1:
                        month = "Jan";
                        break;

                    case 2:
                        month = "Feb";
                        break;

                    case 3:
                        month = "Mar";
                        break;

                    case 4:
                        month = "Apr";
                        break;

                    case 5:
                        month = "May";
                        break;

                    case 6:
                        month = "Jun";
                        break;

                    case 7:
                        month = "Jul";
                        break;

                    case 8:
                        month = "Aug";
                        break;

                    case 9:
                        month = "Sep";
                        break;

                    case 10:
                        month = "Oct";
                        break;

                    case 11:
                        month = "Nov";
                        break;

                    case 12:
                        month = "Dec";
                        break;
                }
                BirthDate.text = StaticHelper.CurrentUserDetails.Birthdate.Value.Day + " " + month + " " + StaticHelper.CurrentUserDetails.Birthdate.Value.Year;
            }

            if (SendToServer)
            {
                string URL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573","localhost:44300") + "AccountDetails?userId=" + StaticHelper.CurrentUserDetails.Id + "&BrandName="+ BrandData.BrandPreciseName;

                QueryStringBuilder builder = new QueryStringBuilder();
                builder.AddParameter("Id", StaticHelper.CurrentUserDetails.Id);
                builder.AddParameter("firstName", StaticHelper.CurrentUserDetails.FirstName);
                builder.AddParameter("lastName", StaticHelper.CurrentUserDetails.LastName);
                builder.AddParameter("email", StaticHelper.CurrentUserDetails.Email);
                builder.AddParameter("facebookId", StaticHelper.CurrentUserDetails.FacebookId);
                builder.AddParameter("isAdmin", StaticHelper.CurrentUserDetails.IsAdmin);
                builder.AddParameter("description", StaticHelper.CurrentUserDetails.Description);
                builder.AddParameter("genderCode", StaticHelper.CurrentUserDetails.GenderCode);
                builder.AddParameter("languageCode", StaticHelper.CurrentUserDetails.LanguageCode);
                builder.AddParameter("birthdate", StaticHelper.CurrentUserDetails.Birthdate);
                builder.AddParameter("propertyBag", StaticHelper.CurrentUserDetails.PropertyBag);
                builder.AddParameter("City", StaticHelper.CurrentUserDetails.City);
                builder.AddParameter("Country", StaticHelper.CurrentUserDetails.Country);
                builder.AddParameter("GamesCreated", StaticHelper.CurrentUserDetails.GamesCreated);
                builder.AddParameter("AmmountOfGamesFinished", StaticHelper.CurrentUserDetails.AmmountOfGamesFinished);
                builder.AddParameter("CreationDate", StaticHelper.CurrentUserDetails.CreationDate);
                builder.AddParameter("IsEmailConfirmed", StaticHelper.CurrentUserDetails.IsEmailConfirmed);
                builder.AddParameter("LastLoggedIn", StaticHelper.CurrentUserDetails.LastLoggedIn);
                builder.AddParameter("TotalScore", StaticHelper.CurrentUserDetails.TotalScore);

                // Get the complete query string.
                string queryString = builder.ToString();

                URL = URL + "&Data=" + UnityEngine.WWW.EscapeURL(queryString);
                HTTPRequest request = checkinternet.put(Helper.HTTP_Logger(URL), OnServerUpdateResponse);
                checkinternet.BestHTTPHeader(request);
                // The saving window stays up until OnServerUpdateResponse hides it.
                SavingWindow.SetActive(true);
                request.Send();
            }
        }
    }

    /// <summary>
    /// On success the OK panel restarts its timer and the record is saved locally. On an error or
    /// missing response the NOK panel shows, the last saved details replace the edited ones, and
    /// the screen is redrawn without another send, so an edit that fails to reach the server is
    /// undone. Either way, ReloadAfter triggers one scene reload and is cleared.
    /// </summary>
    private void OnServerUpdateResponse(HTTPRequest request, HTTPResponse response)
    {
        SavingWindow.SetActive(false);
        if (response != null)
        {
            if (response.IsSuccess)
            {
                OKPanel.GetComponent<showAndHide>().timer = 0;
                OKPanel.SetActive(true);
                StaticHelper.SaveUserDetails(StaticHelper.CurrentUserDetails);
            }
            else
            {
                NOKPanel.GetComponent<showAndHide>().timer = 0;
                NOKPanel.SetActive(true);
                StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
                PopulateProfile(false);
                UnityEngine.Debug.Log(response.Message);
            }
        }
        else
        {
            NOKPanel.GetComponent<showAndHide>().timer = 0;
            NOKPanel.SetActive(true);
            StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
            PopulateProfile(false);
        }

        if (ReloadAfter)
        {
            ReloadAfter = false;
            overallinterface.LoadLevel(overallinterface.loadedLevelname());
        }
    }

    /// <summary>
    /// Waits in 0.2 s steps until the portrait file exists, then reads it and applies it. The
    /// coroutine runs until the file appears.
    /// </summary>
    private IEnumerator GetPortrait(int timer)
    {
        string pathy = Application.persistentDataPath + "/myprofilepic.jpg";
        while (!File.Exists(pathy))
            yield return new WaitForSeconds(0.2f);
        savedata = File.ReadAllBytes(pathy);
        ApplyImage();
        yield return null;
    }

    /// <summary>
    /// Sets ImageLoaded first so later PopulateProfile calls start no more loads. LoadImage resizes
    /// the 0x0 texture to the decoded image. The sprite covers the whole texture with its pivot at
    /// the bottom-left corner (default Vector2).
    /// </summary>
    void ApplyImage()
    {
        ImageLoaded = true;
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
        texture.filterMode = FilterMode.Bilinear;
        texture.LoadImage(savedata);
        texturestack.TextureStackAdd(texture, "ProfileEditScript.cs ApplyImage");
        userImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), default(Vector2));
    }
}
