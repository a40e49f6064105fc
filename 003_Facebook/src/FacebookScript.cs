/*
 * Drives the share screen: it fills in the title, text and preview image, posts a link to Facebook
 * through NativeToolkit, then marks rewards as posted. The static data, fbimagedata and
 * FaceBookPostUrl are public static, so code outside this class can set them. The post coroutines
 * first make sure of a login: FacebookInited starts it, and FacebookLoggedIn fills fbaccesstoken
 * and fbid, which the coroutines poll. FacebookPost also waits on the ServerConnector picture
 * upload before it builds its link. FacebookMessageIsPostedToWall then unlocks the reward tied to
 * the popup that launched the share, and GoBackSomeScenes returns to the scene named in data.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

/// <summary>
/// Inputs for the share screen, read through FacebookScript.data: the title, the default post text
/// and the scene to return to afterwards.
/// </summary>
public class FacebookScriptData
{
    public string titleText;
    public string textToPost;
    public string SceneToJumpBackTo;
}

public class FacebookScript : MonoBehaviour
{
    /// <summary>
    /// Static, so values set before this screen loads are still there when fillIn runs. fillIn
    /// replaces it with an empty instance if it was set to null.
    /// </summary>
    public static FacebookScriptData data = new FacebookScriptData();
    public static Texture2D texWithWhiteBg = null;
    
    public static byte[] fbimagedata = null;

    private checkinternet internet;
    
    private bool flaggedwentback;
    public static bool fbInitialized = false;
    
    private GameObject waitfacebookpost; 
    
    private GameObject needinternet_screen;
    
    private bool internetdetect;

    private InputField inputField;

    /// <summary>
    /// Blocks a second FacebookPost while one is set up. It is cleared in OnDestroy and when the
    /// Facebook login is cancelled or fails; else one screen instance posts at most once.
    /// </summary>
    private bool PostingImageWait;
    /// <summary>
    /// Picture id appended to the ImageView link in FacebookPost; this class only reads it.
    /// </summary>
    public static string FaceBookPostUrl = string.Empty;

    /// <summary>
    /// When false, fillIn leaves the title, text field and image untouched.
    /// </summary>
    public bool fillInImageAndText = true;
    
    /// <summary>
    /// Returns to data.SceneToJumpBackTo. If the scene stack already holds that scene, or it is
    /// game_webcamphoto, scenes are unwound through OpenLastScenesUntil; otherwise the scene is
    /// opened fresh.
    /// </summary>
    public void GoBackSomeScenes()
    {
        overallinterface scriptingobj = overallinterface.GetOver().GetComponent<overallinterface>();
        
        if (!flaggedwentback) {
            flaggedwentback = false;
            
            if(!String.IsNullOrEmpty(FacebookScript.data.SceneToJumpBackTo))
            {
                if (scriptingobj.SceneStackContains(FacebookScript.data.SceneToJumpBackTo)
                 || FacebookScript.data.SceneToJumpBackTo == "game_webcamphoto")
                {
                    scriptingobj.OpenLastScenesUntil(FacebookScript.data.SceneToJumpBackTo, 
                                                     "game_challengemap", "game_gps_globalmap", "game_intro",
                                                     "", "");
                }
                else
                {
                    scriptingobj.OpenScene(FacebookScript.data.SceneToJumpBackTo);    
                }
                
                // Cleared after use, so a later call finds no target and goes to
                // TreatNextChallenge instead.
                FacebookScript.data.SceneToJumpBackTo = null;
            }
            else{
                Debug.Log("Other solution ?");
                // not found, beam me to map scene
                overallinterface.TreatNextChallenge(scriptingobj, false);
            }
        }
    
    }
    
    /// <summary>
    /// Flattens transparency onto white: each pixel blends from white toward its own colour by its
    /// alpha, so alpha 0 gives white, 255 keeps the colour and about 128 gives half of each. It
    /// returns a new ARGB32 texture without mipmaps, and the source must be readable for
    /// GetPixels32.
    /// </summary>
    public static Texture2D AddWhiteBackground(Texture2D aToCopyTexture)
    {
        int w = aToCopyTexture.width;
        int h = aToCopyTexture.height;
        
        Texture2D resultingTexture = new Texture2D(w, h, TextureFormat.ARGB32, false);
            
        Color32[] sourcePixels = aToCopyTexture.GetPixels32();
            
        int l = sourcePixels.Length;
        Color32[] destPixels = new Color32[l];
			
        Color32 white = new Color32(255, 255, 255, 255);
			
			
        for (var i = 0; i < l; i++) {
            destPixels[i] = Color32.Lerp(white, sourcePixels[i], sourcePixels[i].a / 255f);
        }
			
        resultingTexture.SetPixels32(destPixels);
        resultingTexture.Apply(false);
        destPixels = null;
        sourcePixels = null;
        return resultingTexture;
    }

    /// <summary>
    /// Fills the screen from data: the title, the post text and the saved facebookimage.png
    /// preview, then asks SyncToOtherDesign to restyle the listed elements. Nothing is filled in
    /// when content/TitleText is missing.
    /// </summary>
    private void fillIn()
    {
        if(data == null)
        {
            data = new FacebookScriptData();
            Debug.Log("WARNING: FacebookScriptData was not filled in");
        }
        if (fillInImageAndText)
        {
            GameObject titleObj = GameObject.Find("content/TitleText");
            if (titleObj != null)
            {
                titleObj.GetComponent<Text>().text = data.titleText;

                if (BrandData.BrandPreciseName.ToLower().Contains("taltano")) // taltano should have an input text
                {
                    if (data.textToPost == null)
                    {
                        Debug.Log("WARNING: not text to post on facebook");
                    }
                    inputField.text = data.textToPost ?? string.Empty;
                }
                else // other brandings should only have the text input ui but the text itself must be empty
                {
                    inputField.text = string.Empty;
                }

                loadcorrespondingimage.LoadAndSetTexture(GameObject.Find("content/ShowImage"), Application.persistentDataPath + "/facebookimage.png", true);
                {
                    List<string> toping = new List<string>();
                    toping.Add("ShowImage"); toping.Add("InputField");

                    // TitleText is added to the restyle list only when there is a title, so an
                    // empty title keeps its default design.
                    if (!string.IsNullOrEmpty(data.titleText))
                    {
                        toping.Add("TitleText");
                    }

                    GameObject.Find("TitleText").GetComponent<Text>().color = overallinterface.PopupTextColor;
                    GameObject.FindObjectOfType<SyncToOtherDesign>().FindAndApplyFittintDesign(toping);
                }
            }
        }
    }

    /// <summary>
    /// Hides the waiting and no-internet overlays, caches checkinternet and the first InputField,
    /// and reloads game details when a real game code is stored and no leaderboard jump is pending.
    /// waitfacebookpost must exist, because it is used without a null check.
    /// </summary>
    void Awake () {
        internetdetect = false;
        waitfacebookpost = GameObject.Find("waitfacebookpost");
        waitfacebookpost.SetActive(false);
        flaggedwentback = false;
                
        needinternet_screen = GameObject.Find("needinternet_screen");
        if(needinternet_screen != null)    needinternet_screen.SetActive(false);
        internet = overallinterface.GetOver().GetComponent<checkinternet>();
        if(!bufferme.HasKey("JumpBackToLeaderBoard") && bufferme.HasKey("current_gamecode") && overallinterface._CURRENTGAME != "currentgame" && overallinterface._CURRENTGAME != "c")
        {
            overallinterface.LoadRealGameDetails();
            overallinterface.FillInChallengeNodeFromChallengeNr(-1);
        }

        inputField = GameObject.FindObjectOfType < InputField>();
    }
	
    void Update () {
        // internetdetect turns on only after a post was tried offline. From then on the overlay
        // follows connectivity every frame.
        if(internetdetect)
        {    
            if(internet.connected)
            {
                if(needinternet_screen != null)    needinternet_screen.SetActive(false);
            }else{
                if(needinternet_screen != null)    needinternet_screen.SetActive(true);
            }
        }
    }
	
    void Start () {	
        fillIn();
    }
        
    void DialogFinished(bool result){
        
    }
    IEnumerator ChangeNextFrame()
    {
        yield return new WaitForEndOfFrame();         
        GoBackSomeScenes();
    }
    
    /// <summary>
    /// Button entry point: posts the input field's text once if online. Offline, it only switches
    /// on the overlay and queues nothing, so the user must press again.
    /// </summary>
    public void StartFacebookPost()
    {        
        if(internet.connected) {

            if(!PostingImageWait)
            {
                PostingImageWait = true;
                bufferme.SetString("FaceBookLoginRequested", "yes");
                
                if(StaticHelper.UnSharedImage != null && StaticHelper.UnSharedImage != string.Empty)
                {
                    StaticHelper.UnSharedImage = string.Empty;
                }

                StartCoroutine(FacebookPost(inputField.text));
            }
            
        }else{
            internetdetect = true;
        }
    }
    
    public void StartFacebookLink()
    {   
        bufferme.SetString("FaceBookLoginRequested", "yes");
        StartCoroutine(FacebookLink());
    }
    
    /// <summary>
    /// Scans a JSON array of game objects for the one whose Id string equals gameId, and returns
    /// null when none matches. It throws if the file is missing, is not an array, or has an entry
    /// without Id.
    /// </summary>
    private Dictionary<string, object> GetGameSummaryLocal(string path, string gameId)
    {
        string text = File.ReadAllText(path);
        var ListOfGames = (List<object>)Json.Deserialize(text);
        foreach (var item in ListOfGames)
        {
            var gamestat = (Dictionary<string, object>)item;

            var Id = gamestat["Id"].ToString();
            if (Id == gameId)
            {
                return gamestat;
            }

        }
        return null;
    }
    
    /// <summary>
    /// Posts a link to the current game. It waits for login if needed, then takes the image link,
    /// name and description from fgl.dat when that file lists the game; otherwise it posts empty
    /// strings.
    /// </summary>
    private IEnumerator FacebookLink()
    {   
        bufferme.SetString("FaceBookLoginRequested", "yes");
        if (!FB.IsLoggedIn) {
            bufferme.DeleteKey("facebook_login_user_canceled");
            if(FB.IsInitialized) {
                FacebookInited();
            }else{
                NativeToolkit.FacebookInit(FacebookInited);
            }
            
            // Polls every 0.1 s until FacebookLoggedIn has set both values, and gives up when the
            // login was cancelled or failed.
            while (string.IsNullOrEmpty(fbaccesstoken) || string.IsNullOrEmpty (fbid))
            {
                if (bufferme.HasKey("facebook_login_user_canceled"))
                    yield break;
                yield return new WaitForSeconds (0.1f);
            }
        }
        
        if(fbimagedata != null)
        {
            fbimagedata = null;
        }
            
        yield return new WaitForSeconds (0.2f);
        
        string urltoimage = string.Empty;
        string title=string.Empty, desc=string.Empty;
        if(File.Exists(Application.persistentDataPath  + "/fgl.dat"))
        {
            var a =  GetGameSummaryLocal(Application.persistentDataPath  + "/fgl.dat", bufferme.GetString("current_gamecode"));    
            if(a != null)
            {
                urltoimage = (string)a["GameImageLink"];
                title = (string)a["Name"];
                desc = (string)a["Description"];
            }
        }
        
        NativeToolkit.FacebookPostToWall(title, "  ", desc,
            urltoimage,
            "https://api.taltano.com/deeplink/redirect?command=gamedetails&gameid="  + bufferme.GetString("current_gamecode"),
            FacebookMessageIsPostedToWall);
    }
    
    /// <summary>
    /// Overload for callers that supply the text. Unlike the button entry point, it does not check
    /// connectivity first.
    /// </summary>
    public void StartFacebookPost(string text)
    {
        if(!PostingImageWait)
        {
            bufferme.SetString("FaceBookLoginRequested", "yes");
            PostingImageWait = true;
            StartCoroutine(FacebookPost(text));
        }
    }
    
    
    /// <summary>
    /// Shows the waiting overlay and sets ServerConnector to force a picture upload with text as
    /// its description. It then waits for login, and for waitingForPictureUpload to clear, before
    /// it builds the ImageView link from FaceBookPostUrl.
    /// </summary>
    private IEnumerator FacebookPost(string text) 
    {
        waitfacebookpost.SetActive(true);
        
        ServerConnector.FaceBookDescription = text;
        ServerConnector.ignoreUploadPictures = false;
        ServerConnector.forceUploadPictures = true;
        yield return new WaitForSeconds (0.2f);
        bufferme.SetString("FaceBookLoginRequested", "yes");
        if (!FB.IsLoggedIn) {
            bufferme.DeleteKey("facebook_login_user_canceled");
            if(FB.IsInitialized) {
                FacebookInited();
            }else{
                NativeToolkit.FacebookInit(FacebookInited);
            }
            
            while (string.IsNullOrEmpty(fbaccesstoken) || string.IsNullOrEmpty (fbid))
            {
                if (bufferme.HasKey("facebook_login_user_canceled"))
                {
                    waitfacebookpost.SetActive(false);
                    PostingImageWait = false;
                    ServerConnector.FaceBookDescription = string.Empty;
                    yield break;
                }
                yield return new WaitForSeconds (0.1f);
            }
        }

        while (ServerConnector.waitingForPictureUpload)	// waith for picture be uploaded
        {
            yield return new WaitForSeconds(0.5f);
        }

        ServerConnector.FaceBookDescription = string.Empty;
        
        string baseurl = trip_portal.BASEURL.Replace("http", "https");         // FB is a bit picky
        // Drops the last four characters of the base URL before it appends ImageView?pictureId=
        // and the id. For example, a base that ends in "api/" loses that segment.
        string html =  baseurl.Substring(0, baseurl.Length-4)  + "ImageView?pictureId=" + FaceBookPostUrl;
        
        NativeToolkit.FacebookPostToWall(BrandData.ProductName, text, text,
            html,
            html,
            FacebookMessageIsPostedToWall);
    

        // When a reward popup started the share, this screen stays open; otherwise it goes back
        // right after the post call, without waiting for the post result.
        if(!ShareToUnlock.LaunchedFromPopup && !eog_lead.LaunchedFromPopup)
        {
            GoBackSomeScenes();
        }
    }

    /// <summary>
    /// Resets the shared upload state so a later upload does not carry this post's description.
    /// </summary>
    private void OnDestroy()
    {
        ServerConnector.ignoreUploadPictures = false;
        PostingImageWait = false;
        ServerConnector.FaceBookDescription = string.Empty;
    }




    
    /// <summary>
    /// Filled by FacebookLoggedIn; the post coroutines wait until both are non-empty.
    /// </summary>
    private string fbaccesstoken = string.Empty;
    private string fbid = string.Empty;

    /// <summary>
    /// Login step that runs once Facebook is initialized. Exceptions from FacebookLogin are logged
    /// and swallowed, and count as a failed login for the waiting coroutine.
    /// </summary>
    void FacebookInited()
    {
        bufferme.SetString("FaceBookLoginRequested", "yes");
        try{
            fbInitialized = true;
            NativeToolkit.FacebookLogin(FacebookLoggedIn);
        }
        catch (System.InvalidOperationException e) {
            Debug.Log("WARNING: Facebook says no. InvalidOperationException: " + e.Message);
            bufferme.SetInt("facebook_login_user_canceled", 1);
        }
        catch (System.Exception e) {
					
            Debug.Log("WARNING: Facebook says no. Generic Exception: " + e.Message);
            bufferme.SetInt("facebook_login_user_canceled", 1);
        }
    }

    /// <summary>
    /// Counts the login as successful when the result has an is_logged_in or opened key, whatever
    /// their values. Otherwise it records facebook_login_user_canceled.
    /// </summary>
    void FacebookLoggedIn(Dictionary<string, object> result)
    {
        bool IsLoggedInAlready = false;
        string isLoggedInKey = "is_logged_in";
        string openedKey = "opened";
        string accessTokenKey = "access_token";
        string userIdKey = "user_id";
        foreach(KeyValuePair<string, object> entry in result)
        {
            if(entry.Key == isLoggedInKey) IsLoggedInAlready = true;
            if(entry.Key == openedKey) IsLoggedInAlready = true;
            if(entry.Key == userIdKey )
            {
                fbid = entry.Value.ToString();
            }
            if(entry.Key ==  accessTokenKey  )
            {
                fbaccesstoken = entry.Value.ToString();
            }
        }
        bufferme.SetString("FaceBookLoginRequested", "yes");
        if(IsLoggedInAlready)
        {
            bufferme.DeleteKey("facebook_login_user_canceled");
            Debug.Log("FB LOGIN DID NOT FAIL");
        }else{
            bufferme.SetInt("facebook_login_user_canceled", 1);
            Debug.Log("facebook_login_user_canceled");
        }
    }
    
    /// <summary>
    /// Does nothing when the result has cancelled set to "true". Otherwise it marks the launching
    /// popup as posted and saves its reward with the argument 99; when both flags are set, both
    /// rewards are saved.
    /// </summary>
    void FacebookMessageIsPostedToWall(Dictionary<string, object> result)
    {
        string cancelledKey = "cancelled";
        string trueValue = "true";
            
        foreach(KeyValuePair<string, object> entry in result)
        {
            if(entry.Key == cancelledKey   && ((string)entry.Value == trueValue))
            {
                return;
            }
        }

        if (eog_lead.LaunchedFromPopup)
        {
            eog_lead.WasPosted = true;
            trip_portal.Save2X(99);
        }
        if (ShareToUnlock.LaunchedFromPopup)
        {
            ShareToUnlock.WasPosted = true;
            trip_portal.SaveRetry(99);
        }
    }
}
