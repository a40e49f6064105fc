/*
 * Runs the game's intro scene. Awake stores the current game code in bufferme, clears leftover
 * overlay and hunt state, and may show a redeem button. It then either jumps straight to
 * game_storyboard or fills the intro page. Start checks whether any challenge location is
 * Bluetooth-typed; for such games the jump waits for DisableWhenNoBluetooth.everythingIsOk, polled
 * by Update. FillGameDetails starts LoadImage, which sets the background, Facebook post text and
 * audio, saves the background to facebookimage.jpg, and plays the start sound once the explain
 * canvas closes. A "jumpplayerpref" key moves on to the storyboard or a map.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

public class game_intro : MonoBehaviour
{
    AudioSource audioSource;
    AudioClip currentaudio;
    /// <summary>
    /// Static, so the clip loaded from ButtonDown stays available to other code after this scene.
    /// </summary>
    static public AudioClip buttonaudioclip;

    public GameObject playButton;

    private GameObject bgpicture;
    private checkinternet internet;

    /// <summary>
    /// Lets the Bluetooth redirect in Update fire once.
    /// </summary>
    bool testonlyonce = true;
    Texture2D texture;
    overallinterface overall = null;
    
    /// <summary>
    /// Set in Start; static so other code can read it.
    /// </summary>
    public static bool isThisABluetoothGame;
    private DisableWhenNoBluetooth disableWhenNoBluetooth;

    public GameObject RedeemButton;
    public GameObject RedeemScreen;

    public GameObject ExplainCanvas;

    void Awake()
    {
        overallinterface.IamInAGame = true;

        Handheld.StopActivityIndicator();
        // Both this key and "crashpickupposition" store the current game code.
        bufferme.SetString("gamestarted_reboot", bufferme.GetString("current_gamecode"));

        // For one brand name nothing is added; for others the explain canvas appears until
        // "explain_pages_displayed" exists.
        if (BrandData.BrandPreciseName == "MiteTor")
        {

        }
        else
            if (!bufferme.HasKey("explain_pages_displayed"))
        {
            // LoadImage holds back the start sound while this canvas is active in the hierarchy.
            ExplainCanvas = Instantiate(Resources.Load("Scene_Parts/ExplainCanvas", typeof(GameObject))) as GameObject;
            ExplainCanvas.name = "ExplainCanvas";
            ExplainCanvas.transform.SetParent(overallinterface.GetRootAttach().transform);
        }

        bufferme.DeleteKey("JumpBackToLeaderBoard");
        game_button_takepicture.Clean();

        if (game_scrollchallengemap.ShowEOGReward())
        {
        }


        StaticHelper.AutoPlay = false;
        overallinterface.IamInAGame = true;
        timer_timer.ChallengeTimerIsOn = false;

        // When -1 is returned, the redeem button shows only if the coupon type is above 1, the end
        // screen was shown, and no "<gamecode>_redeemed" key exists.
        int challengeID = trip_portal.GiveMeTheNextChallenge();
        if (challengeID == -1)
        {
            if (overallinterface.GameCouponType > 1 && GameSaver.data.GameEndShowed)
            {
                if (!bufferme.HasKey(bufferme.GetString("current_gamecode") + "_redeemed"))
                {
                    RedeemButton.SetActive(true);
                }
            }
        }

        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        bufferme.SetString("crashpickupposition", bufferme.GetString("current_gamecode"));
        logger.LogText("crashpickupposition set 2 :" + bufferme.GetString("savedcrashpickupposition"));
        bufferme.SetInt("facebookjustgoback", 1);
        overall = overallinterface.GetOver().GetComponent<overallinterface>();
        overall.LogSceneStack();
        overall.SceneStackMakeSceneUnique("game_intro");

        SNAILRUSHDATEPICKER.DatePicker = false;
        yesno.YesNo = false;
        // Deleting "infooverlay" makes an open game_infooverlay slide off screen on its next
        // Update.
        bufferme.DeleteKey("gameoverdisplay");
        bufferme.DeleteKey("infooverlay");
        bufferme.DeleteKey("treasurehint");
        bufferme.DeleteKey("treasure_hunt");

        GameObject over = overallinterface.GetOver();
        internet = over.GetComponent<checkinternet>();
        bufferme.DeleteKey("current_route_json");
        bgpicture = GameObject.Find("bgpicture");

        overallinterface.LoadRealGameDetails();

        string timelimit = overallinterface.GetMyValueFromRootNode("TimeLimit", overallinterface.rootnode);
        // Skipping the intro needs no time limit (empty, "0" or "0.0") or a running timer, plus
        // continue_skip_intro.
        if (timelimit == string.Empty || timelimit == "0" || timelimit == "0.0" ||
            timer_timer.TimerHasStarted(string.Empty))
        {
            if (overallinterface.continue_skip_intro)
            {
                // Start dereferences this field, so it is assigned on the early-return path too.
                disableWhenNoBluetooth = FindObjectOfType<DisableWhenNoBluetooth>();
                overall.OpenNextSceneQuick("game_storyboard");
                return;
            }
        }

        FillGameDetails();

        disableWhenNoBluetooth = FindObjectOfType<DisableWhenNoBluetooth>();
    }

    public void OnRedeemPressed()
    {
        rewardScript.CameFromIntro = true;
        StaticHelper.RequestRedeemEOGScreen = true;
        countscore.CreateScoreCounter();
    }

    void Start()
    {
        isThisABluetoothGame = IsThisABluetoothGame();

        if (!isThisABluetoothGame)
        {
            // Non-Bluetooth games destroy both beacon receiver objects if present.
            GameObject iBeaconReceiver = GameObject.Find("IBeaconReceiver");
            if (iBeaconReceiver != null)
            {
                Destroy(iBeaconReceiver);
            }
            iBeaconReceiver = GameObject.Find("IBeaconReceiverExample");
            if (iBeaconReceiver != null)
            {
                Destroy(iBeaconReceiver);
            }
        }
        // Hides the Bluetooth message for games with no Bluetooth location.
        disableWhenNoBluetooth.forceHideMesage = !isThisABluetoothGame;

        if (isThisABluetoothGame)
        {   
			// Ready Bluetooth games leave at once; otherwise clearing continue_skip_intro makes
			// Update's redirect wait until other code sets it again.
			if(overallinterface.continue_skip_intro && disableWhenNoBluetooth.everythingIsOk)
			{
                overallinterface.LoadRealGameDetails();
				Debug.Log("SAMPLE_UNITY GAMELIST START REDIRECT - storyboard time : " + (System.DateTime.Now - StaticHelper.LogTimer).TotalMilliseconds.ToString());
				overall.OpenNextSceneQuick("game_storyboard");
				return;
			}
			//if we are in bluetooth challenge we wait for an emergency detection before continuing and showing all this stuff
			overallinterface.continue_skip_intro = false;	
        }
    }

    void Update()
    {
        if (testonlyonce)
        {
            if (isThisABluetoothGame)
            {
                if (overallinterface.continue_skip_intro && disableWhenNoBluetooth.everythingIsOk)
                {
                    testonlyonce = false;
					overallinterface.LoadRealGameDetails();
                    overall.OpenNextSceneQuick("game_storyboard");
                }
            }
        }

        // Consumed once, then JumpToNextScreen is started by name.
        if (bufferme.HasKey("jumpplayerpref"))
        {
            bufferme.DeleteKey("jumpplayerpref");
            StartCoroutine("JumpToNextScreen");
        }
    }

    void OnDestroy()
    {
        // audioSource is created only together with currentaudio in LoadImage, so both are set
        // here.
        if (currentaudio != null)
        {
            audioSource.Stop();
            Destroy(currentaudio);
        }
    }

    /// <summary>
    /// Returns false when NoLocation is set. Otherwise returns true at the first challenge whose
    /// first ChallengeLocation has xsi:type BluetoothLocation; failed lookups count as absent.
    /// </summary>
    private bool IsThisABluetoothGame()
    {
		if(overallinterface.NoLocation)
		{
			return false;
		}
        foreach (XmlNode routechild in (overallinterface.challengeroutes))
        {
            foreach (XmlNode Challenge in (routechild.SelectSingleNode("Challenges")))
            {
                XmlNode challengelocationsnode = null;
                XmlNode challengelocationnode = null;
                try
                {
                    challengelocationsnode = Challenge.SelectSingleNode("ChallengeLocations");
                }
                catch
                {
                    challengelocationsnode = null;
                }
                if (challengelocationsnode != null)
                {
                    try
                    {
                        challengelocationnode = challengelocationsnode.SelectSingleNode("ChallengeLocation");
                    }
                    catch
                    {
                        challengelocationnode = null;
                    }
                    if (challengelocationnode != null)
                    {
                        challengelocationsnode = null;
                        try
                        {
                            // The variable is reused to hold the attribute node.
                            challengelocationsnode = challengelocationnode.Attributes.GetNamedItem("xsi:type");
                        }
                        catch
                        {
                            challengelocationsnode = null;
                        }
                        if (challengelocationsnode != null && challengelocationsnode.Value == "BluetoothLocation")
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }
    IEnumerator LoadImage(string pathGameStartPage)
    {
        texture = loadcorrespondingimage.LoadAndSetTexture(bgpicture, pathGameStartPage);

        // Post data is recreated each load; the text is empty when the external parameter matches,
        // else FacebookPostText.
        FacebookScript.data = new FacebookScriptData();
        if (overallinterface.CheckExternalParameters("_FaceBookPredefined = false"))
        { 
            FacebookScript.data.textToPost = string.Empty;
        }
        else
        { 
            FacebookScript.data.textToPost = overallinterface.FacebookPostText;
        }
        // blink the quit button once the game end screen was shown
        if (GameSaver.data.GameEndShowed)
        {
            // Moves blinking from the play button to the quit button.
            Blinkthis oldone = playButton.GetComponent<Blinkthis>();
            Destroy(oldone);
            GameObject play_button2 = Helper.FindInChildren(GameObject.Find("bottom_anchor"), "quit_button");
            Blinkthis bl1 = play_button2.AddComponent<Blinkthis>();

            bl1.StartBlinking(false);
        }

        if (overallinterface.GetAudioFileName("ButtonDown") != string.Empty)
        {
            var localwww = new WWW("file://" +
                                     overallinterface.GetAudioFileName("ButtonDown",buttonaudioclip).Replace(" ", "%20"));
            while (!localwww.isDone)
            {
                yield return null;
            }
            buttonaudioclip = localwww.GetAudioClip(false, false);
        }
        if (overallinterface.GetAudioFileName("PageFadein") != string.Empty)
        {
            WWW localwww = new WWW("file://" +
                                           overallinterface.GetAudioFileName("PageFadein", overallinterface.fadein).Replace(" ", "%20"));
            yield return localwww;
            if (string.IsNullOrEmpty(localwww.error))
            {
                overallinterface.fadein = localwww.GetAudioClip(false);
            }
        }
        if (overallinterface.GetAudioFileName("PageTransition") != string.Empty)
        {
            WWW localwww = new WWW("file://" +
                                           overallinterface.GetAudioFileName("PageTransition", overallinterface.fadeout).Replace(" ", "%20"));
            yield return localwww;
            if (string.IsNullOrEmpty(localwww.error))
            {
                overallinterface.fadeout = localwww.GetAudioClip(false);
            }
        }
        // The start sound loops when its path contains "_loop".
        string soundpath = overallinterface.GetAudioFileName("Sound_StartScreen");
        audioSource = null;
        if (soundpath != string.Empty)
        {

            WWW localwww = new WWW("file://" + soundpath.Replace(" ", "%20"));
            yield return localwww;
            if (string.IsNullOrEmpty(localwww.error))
            {
                currentaudio = localwww.GetAudioClip(false);
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.clip = currentaudio;
                audioSource.spatialBlend = 0.0f;
                if (soundpath.Contains("_loop"))
                {
                    audioSource.loop = true;
                }
                else
                {
                    audioSource.loop = false;
                }
            }
        }

        // The background texture is encoded to JPEG and written to facebookimage.jpg.
        yield return new WaitForSeconds(0.3f);
        string path = Application.persistentDataPath + "/facebookimage.jpg";
        byte[] check = texture.EncodeToJPG();
        yield return new WaitForSeconds(0.05f);

        File.WriteAllBytes(path, check);
        check = null;

        if (ExplainCanvas != null)
        {
            // Polls every 0.5 s until the explain canvas is inactive, then plays the start sound.
            while (ExplainCanvas.activeInHierarchy)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Polls every 0.1 s for play_button, hides it for 2 s, then shows it and starts any Blinkthis
    /// on it.
    /// </summary>
    IEnumerator WaitPlayButton()
    {
        GameObject play_button = GameObject.Find("play_button");
        while (play_button == null)
        {
            yield return new WaitForSeconds(0.1f);
            play_button = GameObject.Find("play_button");
        }
        play_button.SetActive(false);
        yield return new WaitForSeconds(2);

        play_button.SetActive(true);
        Blinkthis bl = play_button.GetComponent<Blinkthis>();
        if (bl != null)
        {
            bl.StartBlinking();
        }
    }
    void FillGameDetails()
    {
        overallinterface.LoadRealGameDetails();
        string pathGameStartPage = Application.persistentDataPath +
                                   "/"+overallinterface._CURRENTGAME+"/" + overallinterface.currentgamechallengedir +
                                   "/GameStartPage.jpg";
        if (!File.Exists(pathGameStartPage))
        {
            // Falls back to a .png of the same name. If neither exists, only an error is logged,
            // so LoadImage's background, audio and export do not run.
            pathGameStartPage = pathGameStartPage.Replace(".jpg", ".png");
        }
        bufferme.SetInt("current_storyboard_page", 0);
        // Storyboard paging is reset to page 0 before the intro shows.
        StartCoroutine("WaitPlayButton");

        if (File.Exists(pathGameStartPage))
        {
            StartCoroutine(LoadImage(pathGameStartPage));
        }
        else
        {
            Debug.LogError("ERROR MUST RETURN TO PREVIOUS SCREEN ... : " + pathGameStartPage);
        }
    }

    void TryOpenScene()
    {
        // A non-empty GameStoryBoard opens game_storyboard; otherwise geomap chooses between the
        // challenge map and the GPS global map.
        string _storyboard = overallinterface.GetMyInnerTextFromRootNode("GameStoryBoard");
        if (_storyboard != string.Empty)
        {
            overall.OpenScene("game_storyboard");
        }
        else
        {
            if (!overallinterface.geomap)
            {
                overall.OpenNextScene("game_challengemap");
            }
            else
            {
                overall.OpenNextScene("game_gps_globalmap");
            }
        }
    }

    private IEnumerator JumpToNextScreen()
    {
        overallinterface overall = overallinterface.GetOver().GetComponent<overallinterface>();
        // Clears the stored challenge JSON before leaving the intro.
        bufferme.DeleteKey("current_challenge_json");
        TryOpenScene();
        yield return new WaitForSeconds(0.03f);
    }
}
