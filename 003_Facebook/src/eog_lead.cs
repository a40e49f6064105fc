/*
 * Shows the end-of-game leaderboard scene: on load it tints the UI from theme colours, fills five
 * shared rows from a decrypted leaderboard file, and picks the leaderboard or suggestions canvas
 * from the score system. Static state (the row array, both parsed lists and the WasPosted and
 * LaunchedFromPopup flags) links the static fill methods to this scene's instance. The share
 * button starts FacebookScript's link. Once WasPosted is set, Update doubles the stored score,
 * logs it, asks the server for a fresh leaderboard and removes the share popup. Each row's avatar
 * comes from a disk cache that a coroutine polls while an HTTP download fills it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.UI;
using BestHTTP;

public class eog_lead : MonoBehaviour
{
    /// <summary>
    /// Public switch that the code in this file never reads.
    /// </summary>
    public static bool debugjumptoleaderboard = false;

    GameObject CanvasLeaderboard;
    GameObject CanvasSuggestions;
    GameObject leadersharepopup;
    GameObject leader2x;

    /// <summary>
    /// Parsed lists filled by SortUserInLeaderboard: the entries around the user and the global top
    /// entries. Each element is a dictionary with UserId, Rank, FirstName, LastName and Score.
    /// </summary>
    static List<System.Object> currentleaderboard = null;
    static List<System.Object> currenttopleaderboard = null;

    /// <summary>
    /// Static, so the rows found by the latest Awake are the ones the static fill methods write to.
    /// Awake must run before SortUserInLeaderboard is called.
    /// </summary>
    static GameObject[] leaderboardlines = new GameObject[5];

    public static bool LaunchedFromPopup = false;
    public static bool WasPosted = false;

    /// <summary>
    /// Alternates a child object name with a theme colour role, so every even index is a name and
    /// the next odd index is its role.
    /// </summary>
    string[] colorallpanels = new string[] { "leadersharepopuppanel", "primary", "leadersharepopuppanelborder", "secondary", "leadersharepopup_texttitle", "tertiary", "leadersharepopup_text", "secondary", "leadersharepopupcontinuebutton", "tertiary", "leadersharepopupcontinueborder", "secondary", "leadersharepopupcontinue_text", "primary",
         "leadersharepopupsemi", "tertiary", "leadersharepopupwintext", "primary",
        "leaderscore_text", "primary", "leaderscoretitle_text", "primary", "leaderscoretitlestar1", "primary", "leaderscoretitlestar2", "primary", "leadertitle_text", "secondary", "leadertitlestar1", "secondary", "leadertitlestar2", "secondary", "leadertitlestar3", "secondary", "leadertitlestar4", "secondary","leader2x", "primary", "leader2xtitle", "secondary", "leadersharefront", "secondary","leadersharebonuspanel","secondary", "ButtonClose", "primary","ButtonCloseFront", "secondary", "ButtonCloseArrow", "secondary"
        ,"leaderscorepanelfront", "primary","leaderscorepanel", "secondary","leaderavatar", "primary","leaderpopup", "primary","leaderpopupfront", "secondary","leaderbackground", "tertiary"
    };
    /// <summary>
    /// Same name/role pairing, applied to each of the five leaderboard rows.
    /// </summary>
    string[] colorallpanelsline = new string[] {"leaderboardline_border", "secondary"
        ,"leaderboardline_ranking_text", "primary"
        ,"leaderboardline_name_text", "primary"
        ,"leaderboardline_score_text", "primary"
        ,"leaderboardlineavatar", "primary"
    };

    void Awake()
    {
        CanvasLeaderboard = GameObject.Find("CanvasLeaderboard");
        CanvasSuggestions = GameObject.Find("SuggestionPage");

        Helper.ColorMyChildren(colorallpanels, this.gameObject);
        leaderboardlines[0] = Helper.FindInChildren(this.gameObject, "leaderboardline0");
        leaderboardlines[1] = Helper.FindInChildren(this.gameObject, "leaderboardline1");
        leaderboardlines[2] = Helper.FindInChildren(this.gameObject, "leaderboardline2");
        leaderboardlines[3] = Helper.FindInChildren(this.gameObject, "leaderboardline3");
        leaderboardlines[4] = Helper.FindInChildren(this.gameObject, "leaderboardline4");
        // Rows are coloured before SortUserInLeaderboard writes their texts. Its highlight colour
        // then overrides the theme colour on the current user's row.
        for(int i=0;i<5;i++)
        {
            Helper.ColorMyChildren(colorallpanelsline, leaderboardlines[i]);
        }

        SortUserInLeaderboard();

        // Makes the dimming overlay behind the share popup 70% opaque while keeping its theme RGB.
        GameObject obj = Helper.FindInChildren(this.gameObject, "leadersharepopupsemi");
        Image img = obj.GetComponent<Image>();
        Color colce = img.color;
        colce.a = 0.7f;
        img.color = colce;

        leadersharepopup = Helper.FindInChildren(this.gameObject, "leadersharepopup");
        leader2x = Helper.FindInChildren(this.gameObject, "leader2x");
        // The popup starts hidden and only Points2X opens it. The double-points button stays
        // visible only if trip_portal.Allowed2X() returns true.
        leadersharepopup.SetActive(false);
        leader2x.SetActive(true);
        if (!trip_portal.Allowed2X())
        {
            leader2x.SetActive(false);
        }
        img = Helper.FindInChildren(this.gameObject, "leaderavatarphoto").GetComponent<Image>();
        // The tint turns white only when the saved profile photo loads, so the image is not
        // tinted. Otherwise the placeholder keeps its theme colour.
        if (StaticHelper.LoadSpecificImageInObject(Application.persistentDataPath + "/myprofilepic.jpg", img))
        {
            img.color = Color.white;
        }

        if (overallinterface.lastloadedlevelname == "eog_leaderboard")
        {
            // In the "score" system the leaderboard stays and suggestions are hidden. Any other
            // value hides the leaderboard instead. If suggestions can't be shown either, the scene
            // goes straight on to game_rating.
            if (overallinterface.ScoreSystem == "score")
            {
                CanvasSuggestions.SetActive(false);
            }
            else
            {
                CanvasLeaderboard.SetActive(false);
                if (!StaticHelper.CanShowSuggestions())
                {
                    overallinterface overall = overallinterface.Get_overall();
                    overall.OpenNextSceneQuick("game_rating", "");
                }
            }
        }
    }

    void Update()
    {
        // Polled every frame because the flag is static and set outside this method. Clearing it
        // first means the score is doubled once per setting. For example, a stored 1200 becomes
        // 2400.
        if (WasPosted)
        {
            WasPosted = false;
            int score = bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0);
            score *= 2;
            bufferme.SetInt("score_" + bufferme.GetString("current_gamecode"), score);

            playerstats.LogNewScore(bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0), bufferme.GetString("current_gamecode"), bufferme.GetString("current_languagecode"), true);
            playerstats.LogSharedToDoubleScore();
            // The server fetch refreshes the board with the doubled score. Destroying the 2x
            // button and the popup and nulling the popup's field stops Points2X from opening it
            // again.
            ServerConnector.RequestLeaderboardFromServer();
            GameObject.Destroy(leader2x);
            leader2x = null;
            GameObject.Destroy(leadersharepopup);
            leadersharepopup = null;
        }
    }

    public void Points2X()
    {
        if (leadersharepopup != null)
        {
            // The popup shows the value stored under "oldscore_" for the current game code, not
            // the "score_" value that Update doubles.
            int score = bufferme.GetInt("oldscore_" + bufferme.GetString("current_gamecode"), 0);

            GameObject text = Helper.FindInChildren(this.gameObject, "leadersharepopupwintext");
            GameObject textshadow = Helper.FindInChildren(this.gameObject, "leadersharepopupwintextshadow");

            Text txt = text.GetComponent<Text>();
            Text txtshadow = textshadow.GetComponent<Text>();

            txt.text = score.ToString() + "\n" + localization.GetTextWithKey("LEADERBOARDSHARE_POINTSTEXT", false);
            // The shadow text copies the main text so the two stay in step.
            txtshadow.text = txt.text;

            leadersharepopup.SetActive(true);
        }
    }

    public void SkipToSuggestions_Directly()
    {
        // Falls back to leaving the scene when suggestions can't be shown, so the user never lands
        // on an empty suggestions canvas.
        if (!StaticHelper.CanShowSuggestions())
        {
            QuitScene();
        }
        else
        {
            CanvasLeaderboard.SetActive(false);
            CanvasSuggestions.SetActive(true);
        }
    }

    public void QuitScene()
    {
        overallinterface overall = overallinterface.Get_overall();
        overall.OpenNextScene("game_rating", "");
    }

    public void PressedShare()
    {
        checkinternet overallcheck = overallinterface.GetOver().GetComponent<checkinternet>();
        // Sharing needs a connection. WasPosted is cleared and LaunchedFromPopup is set before
        // FacebookScript.StartFacebookLink starts, so only a later setting of WasPosted triggers
        // the doubling in Update. Offline, a native alert is shown instead.
        if (overallcheck.connected)
        {
            WasPosted = false;
            LaunchedFromPopup = true;
            FacebookScript overall2 = (FacebookScript)FacebookScript.FindObjectOfType(typeof(FacebookScript));
            overall2.StartFacebookLink();
        }
        else
        {
            NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET", false) + "[FBPO_CONT]", localization.GetTextWithKey("WARNINGTEXT_INTERNET", false), DialogFinished, "Ok");
        }
    }

    /// <summary>
    /// Callback for the offline alert. Dismissing it does nothing.
    /// </summary>
    void DialogFinished(bool result)
    {
    }

    public void PressedQuit()
    {
        leadersharepopup.SetActive(false);
    }

    /// <summary>
    /// Hides all five rows first, so a missing leaderboard file leaves the board empty. The file
    /// lives under the current game's folder, is decrypted by bufferme.Decrypt and parsed with
    /// MiniJSON into the two static lists.
    /// </summary>
    public static void SortUserInLeaderboard()
    {
        bool intop = false;
        for (int i = 0; i < leaderboardlines.Length; i++)
        {
            leaderboardlines[i].SetActive(false);
        }


        if (!File.Exists(UnityEngine.Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/leaderboard.txt"))
        {
            return;
        }


        string thetextdata = File.ReadAllText(UnityEngine.Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/leaderboard.txt");
        thetextdata = bufferme.Decrypt(thetextdata);
        IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize(thetextdata);

        currentleaderboard = (List<System.Object>)dict["BrandUserLeaderBoard"];
        currenttopleaderboard = (List<System.Object>)dict["BrandTopLeaderBoard"];

        // Only the first five top entries are checked, because that is all the rows can show.
        // rankspot keeps the user's index there, or -1.
        int count = currenttopleaderboard.Count;
        if (count > 5)
        {
            count = 5;
        }
        int rankspot = -1;
        for (int i = 0; i < count; i++)
        {
            IDictionary userobj = (IDictionary)currenttopleaderboard[i];
            string userid = (string)userobj["UserId"];
            if (userid == bufferme.GetString("current_userid"))
            {
                rankspot = i;
                intop = true;
                break;
            }
        }

        FillInLeaderTopBoardLines(intop, rankspot);
    }

    /// <summary>
    /// Fills every row from the list around the user and hides rows with no entry. The current
    /// user's rank, name and score use the tertiary theme colour.
    /// </summary>
    static void FillInLeaderBoardLines()
    {
        Color COLOP = BrandData.GetThemeColor("tertiary");
        eog_lead sceneme = (eog_lead)FindObjectOfType(typeof(eog_lead));
        for (int i = 0, nb = leaderboardlines.Length; i < nb; i++)
        {
            if (i >= currentleaderboard.Count)
            {
                leaderboardlines[i].SetActive(false);
            }
            else
            {
                leaderboardlines[i].SetActive(true);

                IDictionary userobj = (IDictionary)currentleaderboard[i];

                Text myusername = Helper.FindInChildren(leaderboardlines[i], "leaderboardline_ranking_text").GetComponent<Text>();
                myusername.text = ((long)userobj["Rank"]).ToString();

                if ((string)userobj["UserId"] == bufferme.GetString("current_userid"))
                {
                    myusername.color = COLOP;
                }

                myusername = Helper.FindInChildren(leaderboardlines[i], "leaderboardline_name_text").GetComponent<Text>();
                myusername.text = (string)userobj["FirstName"] + " " + (string)userobj["LastName"];

                if ((string)userobj["UserId"] == bufferme.GetString("current_userid"))
                {
                    myusername.color = COLOP;
                }

                myusername = Helper.FindInChildren(leaderboardlines[i], "leaderboardline_score_text").GetComponent<Text>();
                long testid = ((long)userobj["Score"]);
                // "N0" groups thousands. Where the current culture groups with commas, the Replace
                // turns 1234567 into "1.234.567".
                myusername.text = testid.ToString("N0").Replace(",", ".");

                if ((string)userobj["UserId"] == bufferme.GetString("current_userid"))
                {
                    myusername.color = COLOP;
                }

                if (sceneme != null)
                {
                    sceneme.LoadUserImage(Helper.FindInChildren(leaderboardlines[i], "leaderavatarphoto"), (string)userobj["UserId"]);
                }
            }
        }
    }



    /// <summary>
    /// With intop true, up to five rows come from the top list and row rankpos is highlighted.
    /// Otherwise only four top rows are filled and the user's own entry from the surrounding list
    /// goes in the next free row. Example: if the top list has 10 entries and the user is not among
    /// the first five, rows 0-3 hold the top four and row 4 holds the user. If the top list has 2
    /// entries, the user lands in row 2.
    /// </summary>
    static void FillInLeaderTopBoardLines(bool intop = false, int rankpos = -1)
    {
        Color COLOP = BrandData.GetThemeColor("tertiary");
        eog_lead sceneme = (eog_lead)FindObjectOfType(typeof(eog_lead));
        int startindex = leaderboardlines.Length;
        if (!intop)
        {
            startindex -= 1;
        }
        int theline = 0;
        for (int i = 0; i < startindex; i++)
        {
            // A short top list stops the loop early. theline then marks the first unused row for
            // the user's line.
            if (i >= currenttopleaderboard.Count)
            {
                break;
            }
            else
            {
                leaderboardlines[i].SetActive(true);

                IDictionary userobj = (IDictionary)currenttopleaderboard[i];

                Text myusername = Helper.FindInChildren(leaderboardlines[i], "leaderboardline_ranking_text").GetComponent<Text>();
                myusername.text = ((long)userobj["Rank"]).ToString();

                if (rankpos == i)
                {
                    myusername.color = COLOP;
                }

                myusername = Helper.FindInChildren(leaderboardlines[i], "leaderboardline_name_text").GetComponent<Text>();
                myusername.text = (string)userobj["FirstName"] + " " + (string)userobj["LastName"];

                if (rankpos == i)
                {
                    myusername.color = COLOP;
                }

                myusername = Helper.FindInChildren(leaderboardlines[i], "leaderboardline_score_text").GetComponent<Text>();
                long testid = ((long)userobj["Score"]);
                myusername.text = testid.ToString("N0").Replace(",", ".");

                if (rankpos == i)
                {
                    myusername.color = COLOP;
                }

                if (sceneme != null)
                {
                    sceneme.LoadUserImage(Helper.FindInChildren(leaderboardlines[i], "leaderavatarphoto"), (string)userobj["UserId"]);
                }

                theline++;
            }
        }
        if (!intop)
        {
            //filling my own line
            int whichline = -1;
            for (int i = 0; i < currentleaderboard.Count; i++)
            {
                IDictionary userobj = (IDictionary)currentleaderboard[i];
                string userid = (string)userobj["UserId"];
                if (userid == bufferme.GetString("current_userid"))
                {
                    whichline = i;
                    break;
                }
            }
            // If the user is absent from the surrounding list too, no extra row is shown and the
            // rows hidden earlier stay hidden.
            if (whichline != -1)
            {
                leaderboardlines[theline].SetActive(true);

                IDictionary userobj = (IDictionary)currentleaderboard[whichline];

                Text myusername = Helper.FindInChildren(leaderboardlines[theline], "leaderboardline_ranking_text").GetComponent<Text>();
                myusername.text = ((long)userobj["Rank"]).ToString();

                myusername.color = COLOP;

                myusername = Helper.FindInChildren(leaderboardlines[theline], "leaderboardline_name_text").GetComponent<Text>();
                myusername.text = (string)userobj["FirstName"] + " " + (string)userobj["LastName"];
                myusername.color = COLOP;

                myusername = Helper.FindInChildren(leaderboardlines[theline], "leaderboardline_score_text").GetComponent<Text>();
                long testid = ((long)userobj["Score"]);
                myusername.text = testid.ToString("N0").Replace(",", ".");
                myusername.color = COLOP;

                if (sceneme != null)
                {
                    sceneme.LoadUserImage(Helper.FindInChildren(leaderboardlines[theline], "leaderavatarphoto"), (string)userobj["UserId"]);
                }
            }
        }
    }

    /// <summary>
    /// Starts the polling coroutine before any download, so a cached portrait shows almost at once.
    /// An uncached one appears after ImageDownloaded writes the file under the same
    /// thumb_&lt;userId&gt;.jpg name.
    /// </summary>
    public void LoadUserImage(GameObject target, string userid)
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/cacheMarcoPortraits"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/cacheMarcoPortraits");
        }
        StartCoroutine(LoadUsrImage(target, Application.persistentDataPath + "/cacheMarcoPortraits/thumb_" + userid + ".jpg"));
        if (!File.Exists(Application.persistentDataPath + "/cacheMarcoPortraits/thumb_" + userid + ".jpg"))
        {
            //portrait
            string theAPICall = trip_portal.BASEURL + "AccountImage?userId=" + userid;
            var request = checkinternet.get(Helper.HTTP_Logger(theAPICall), ImageDownloaded);
            checkinternet.BestHTTPHeader(request);
            request.Send();
        }
    }

    void ImageDownloaded(HTTPRequest request, HTTPResponse response)
    {
        // Status codes, as the case comments put it: 0 means success, 1 means failed with the user
        // warned, 2 means failed with a restart needed.
        int Statuscode = overallinterface.TestInternetFailed(response, request, "[LB_IMG]");

        switch (Statuscode)
        {
            case 0:
                //server is good
                string urlstring = request.Uri.ToString();
                // Gets the user id back from the request URI by taking everything after "userId=",
                // whose length is 7. For example, "...AccountImage?userId=abc" gives "abc", which
                // matches the file name the coroutine polls for.
                int lastofme = urlstring.IndexOf("userId=") + 7;
                urlstring = urlstring.Substring(lastofme);

                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/cacheMarcoPortraits/thumb_" + urlstring + ".jpg", response.Data);
                break;
            case 1:
                //failed and user has been warned
                break;
            case 2:
                //failed and user has to restart
                return;
        }
    }

    /// <summary>
    /// Checks for the file every 0.03 s and only then loads it through texturestack, applies it,
    /// and sets the Image to white so the photo is not tinted.
    /// </summary>
    private IEnumerator LoadUsrImage(GameObject target, string fname)
    {
        while (!File.Exists(fname))
        {
            yield return new WaitForSeconds(0.03f);
        }
        Texture2D text = texturestack.LoadTextureStackFile(fname, true);
        StaticHelper.SetTextureOnGameObject(target, text);
        Image tim = target.GetComponent<Image>();
        tim.color = Color.white;
    }
}
