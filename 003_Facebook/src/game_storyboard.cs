/*
 * Runs one storyboard page screen: it works out which XML storyboard applies (end-of-challenge
 * reward, end-of-game reward, treasure search or hint, challenge, route or game), picks the
 * current page from the persisted "current_storyboard_page" index, and resolves that page's image,
 * music, audio-guide and video-guide files. Awake calls FillGameDetails, which lays out title and
 * body text and starts LoadImage; LoadImage fits the background and then starts LoadSound, which
 * plays music and prepares the video or audio guide. Update polls the static reloadpage and
 * nextscene flags, set by StoryBoardSkipCurrentPage or outside scripts, and runs NewPage or
 * NextScene. NextScene2 then picks the next scene from the buffered keys. Much of the state is
 * static so button and helper scripts can read or drive it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Xml;

public class game_storyboard : MonoBehaviour {

	/// <summary>
	/// Plays the page's background sound. Awake creates it before any early return, so LoadSound
	/// and OnDestroy can use it even when no page is laid out.
	/// </summary>
	AudioSource audioSource;
	/// <summary>
	/// Static audio-guide player shared with other scripts. LoadSound creates it lazily, Update
	/// reads it to drive the progress ball, and NextScene1 destroys it and sets it back to null.
	/// </summary>
	public static AudioSource audioguideSource = null;
	public static AudioClip audioguideclip = null;
	/// <summary>
	/// Taken from the storyboard's LoopAudio attribute in GetTopXML and copied onto
	/// audioSource.loop when LoadSound starts the background sound.
	/// </summary>
	bool Audioloop = false;
	/// <summary>
	/// Set from the ShowOnlyOnce attribute. FillGameDetails then uses the oncesavename key to skip
	/// a storyboard that was already seen.
	/// </summary>
	bool ShowOnlyOnce = false;
	GameObject bgpicture;
	Texture2D texture;
	Texture2D texturebot;
	/// <summary>
	/// Static request flags that any script may set. Update clears each one before starting NewPage
	/// or NextScene, so one request gives one run.
	/// </summary>
	public static bool reloadpage = false;
	public static bool nextscene = false;
	/// <summary>
	/// Set by Update when a scene change has begun. Awake clears it, and nothing in this class
	/// clears it otherwise.
	/// </summary>
	public static bool appliednextscene = false;

	/// <summary>
	/// The scroll-in controllers on the top and center inner anchors, found in FillGameDetails.
	/// LoadImage uses them without a null check, which works because FillGameDetails assigns them
	/// before it starts LoadImage.
	/// </summary>
	game_storyboard_scrollin upperscroll;
	game_storyboard_scrollin centerscroll;

	/// <summary>
	/// Fade value from 0 to 1. NewPage and NextScene raise it toward 1 and LoadImage lowers it back
	/// to 0. Test_OnGUI turns it into the alpha of a black overlay.
	/// </summary>
	public float col = 1.0f;

	overallinterface overall;
	
	/// <summary>
	/// Resolved per page by GetTopXML. NewPage clears the sound, audio-guide and video-guide paths,
	/// so a page without its own media does not reuse the previous page's files.
	/// </summary>
	string imagepath = string.Empty;
	string soundpath = string.Empty;
	string audioguidepath = string.Empty;
	/// <summary>
	/// Static so other scripts can see whether the current page has a video guide. GetTopXML keeps
	/// it only when the file exists and empties it otherwise.
	/// </summary>
	public static string videoguidepath = string.Empty;
	AudioClip currentaudioclip;
	
	string gamedetails = string.Empty;

	IDictionary json;

	/// <summary>
	/// Parsed from the challenge's attributes in FillGameDetails. int.TryParse writes 0 when the
	/// text is not a number.
	/// </summary>
	int PointsOnSuccess = 0;
	int PointsOnFail = 0;
	
	/// <summary>
	/// White by default. GetTopXML overwrites both colors with the storyboard's TitleColor and
	/// TextColor, or with the overallinterface defaults.
	/// </summary>
	Color titletextcolor = new Color(1.0f,1.0f,1.0f);
	Color bodytextcolor = new Color(1.0f,1.0f,1.0f);

	/// <summary>
	/// Body text of the current page. SetButtons shows the play button only when it is longer than
	/// one character, and LoadImage uses it to choose the text-background variant.
	/// </summary>
	string testtext = string.Empty;
	/// <summary>
	/// The "seen" key for ShowOnlyOnce, built in GetTopXML from "x", the storyboard name and the
	/// image path with slashes removed. For example, "GameStoryBoard" with "/d/g/Resources/a.png"
	/// gives "xGameStoryBoarddgResourcesa.png".
	/// </summary>
	string oncesavename = string.Empty;

	/// <summary>
	/// The remaining-time label of the audio guide. LoadSound assigns it when it builds the guide
	/// UI, and Update writes to it only while a guide clip exists.
	/// </summary>
	TextMesh audiotext;

	/// <summary>
	/// True while the video guide is streamed from a URL read out of a small file. LoadSound sets
	/// it and clears it.
	/// </summary>
	public static bool video_http = false;

	/// <summary>
	/// Resets the global state that earlier scenes may have left behind, caches the buttons, then
	/// lets FillGameDetails choose and lay out the page. Awake stops early when there is no
	/// overallinterface object or when FillGameDetails has already sent the player elsewhere.
	/// </summary>
	void Awake()
	{
		globalescenefader.dontfadein_special = false;

		overallinterface.IamInAGame = true;
		Input.gyro.enabled = false;
		overallinterface.challengetimerlimit = "0";
		NonMiniGameStartScreen.MiniGameHelp = false;
		bufferme.DeleteKey("RetryPressed");
		overallinterface.WasInaChallengeScene = false;
		bufferme.DeleteKey("button_answer");
		bufferme.DeleteKey("phototaken");
		MedaiPlayer_Taltano.inner_anchor = null;

		// Stores the current game code under "gamestarted_reboot".
		bufferme.SetString("gamestarted_reboot", bufferme.GetString("current_gamecode"));

		Screen.orientation = ScreenOrientation.Portrait;

		logger.LogText("game_storyboard Awake", 0);
		Helper.DebugAwake(this.GetType().ToString(), null);

		AugmenterRealityPage = false;
		MyNoLocation = false;

		// Clears the static guide references so that an AudioSource or clip destroyed with the
		// previous scene is not used again.
		audioguideSource = null;
		audioguideclip = null;

		// A 1x1 repeating texture that Test_OnGUI recolors and stretches over the whole screen.
		// OnDestroy destroys it.
		inner_texture = new Texture2D(1,1);
		inner_texture.wrapMode = TextureWrapMode.Repeat;

		my360image = null;
		ami360 = false;

		bufferme.DeleteKey("blockslide");

		game_button_playaudioguide.started = false;
		
		forcepreviewload = false;
		isPreviewPage = false;
		mychallengehasapreview = false;

		// Clears any leftover navigation request so a flag set during the previous storyboard does
		// not make this one leave at once.
		nextscene = false;
	    appliednextscene = false;
		
		bufferme.DeleteKey("facebookjustgoback");

		overallinterface.LoadRealGameDetails();
	    audioSource = gameObject.AddComponent<AudioSource>();

		GameObject over = overallinterface.GetOver();
		// Without the overallinterface object nothing below runs: no buttons are cached and no
		// page is loaded.
		if(over == null)
		{
		    return;
		}
		overall = over.GetComponent<overallinterface>();

		
		bgpicture = GameObject.Find ("bgpicture");

		logger.LogText("game_storyboard Awake 1", 0);

		logger.LogText("game_storyboard Awake 2", 0);

		// A chained child lookup. SetButtons later calls SetActive on the result without a null
		// check, so this hierarchy must exist in the scene.
		smallbackground = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("center_anchor"),"inner_anchor"),"stretchchild");

		GameObject sbutton = GameObject.Find ("small_button");
		back_button = Helper.FindInChildren(sbutton,"back_button").gameObject;
		play_button = Helper.FindInChildren(sbutton,"play_button").gameObject;
		next_button = Helper.FindInChildren(sbutton,"next_button").gameObject;

		// A false result means FillGameDetails has already opened another scene or skipped the
		// storyboard, so button setup would be pointless.
		if (FillGameDetails() == false)
		{
			return;
		}

		logger.LogText("game_storyboard Awake 3", 0);

		// A one-shot flag that is consumed here. The page's paths were already resolved above, so
		// setting skipvideoguide only affects later page loads through NewPage.
		if (overallinterface.continue_skip_intro) {
			overallinterface.continue_skip_intro = false;
			
			if (overallinterface.geomap == false) {
				overallinterface.LoadLevel ("game_challengemap");
			} else {
				overallinterface.LoadLevel ("game_gps_globalmap");
			}
			
			skipvideoguide = true;
		}

		SetButtons ();

		logger.LogText("game_storyboard Awake 4", 0);
		
		// Shows the fade fully covered and rewinds the body text scroll before the first frame.
		if (bgpicture){
			col = 1.0f;
			game_scrollstoryboardtext.gettextheight = false;
			game_scrollstoryboardtext.ResetScrollPosition();
		}
		
		logger.LogText("game_storyboard Awake 5", 0);
		Helper.DebugAwake(this.GetType().ToString(), null);
		
	}

	/// <summary>
	/// Shows or hides the buttons and panels from three exclusive cases: a video-guide file or AR
	/// page, an audio-guide file, or no guide. Update calls it every frame and the loaders call it
	/// after they finish. Each flag starts false, so any control not turned on below ends up
	/// hidden.
	/// </summary>
	void SetButtons()
	{
		bool button1 = false;
		bool button2 = false;
		bool buttons_localsb = false;
		bool button_next = false;
		bool small_background = false;


		// A video or AR page hides the text panel, the text body and the play button. On a preview
		// page reached with a route or challenge key, only the video back button is shown.
		if ((File.Exists (videoguidepath)) || (AugmenterRealityPage == true))
		{
			if (textpanel != null){
				textpanel.SetActive(false);}
			
			if (textrest != null){
				textrest.SetActive(false);}
			
			if (play_button != null){
				play_button.SetActive(false);}

			if (isPreviewPage == true)
			{
				if ((bufferme.HasKey("current_route_json")) || (bufferme.HasKey("current_challenge_json")))
				{
					buttons_localsb = true;
				}
			}
		}
		else if (File.Exists (audioguidepath))
		{

			// The play button needs real body text; a one-character text keeps it hidden.
			if (testtext.Length > 1){
				play_button.SetActive(true);
			}
			else{
				play_button.SetActive(false);
			}

			if (isPreviewPage == true)
			{
				if ((bufferme.HasKey("current_route_json")) || (bufferme.HasKey("current_challenge_json")))
				{
					small_background = true;
					// The null test is on audioguide_bg, but audioguide_place is what gets moved.
					// LoadSound assigns both in the same block.
					if (audioguide_bg != null){
						audioguide_place.transform.localPosition = audioguide_midplace.transform.localPosition;}
					button1 = true;
				}
			}
		}
		else
		{
			// With no guide media the small background is shown. In preview mode with a route or
			// challenge key, back and next are shown and play is hidden; otherwise play is shown.
			small_background = true;
			if (isPreviewPage == true)
			{
				if ((bufferme.HasKey("current_route_json")) || (bufferme.HasKey("current_challenge_json")))
				{
					small_background = true;
					if (audioguide_bg != null){
						audioguide_place.transform.localPosition = audioguide_midplace.transform.localPosition;}
					button2 = true;
					button_next = true;
					play_button.SetActive(false);
				}
				else
				{
					play_button.SetActive(true);

				}
			}
			else
			{
				play_button.SetActive(true);
			}
			button1 = false;
			buttons_localsb = false;

		}

		smallbackground.SetActive (small_background);

		back_button.SetActive (button2);

		if (audioguideback_button != null)
		{
			if (button1 == true)
			{
				GameObject tmp2;

				// When the audio guide back button is shown, both guide place markers move to
				// local y 0.474 to make room for it.
				tmp2 = Helper.FindInChildren(audioguide_bg,"audioguide_midplace");
				tmp2.transform.localPosition = new Vector3(0f,0.474f,0f);
				tmp2 = Helper.FindInChildren(audioguide_bg,"audioguide_place");
				tmp2.transform.localPosition = new Vector3(0f,0.474f,0f);
			}
			audioguideback_button.SetActive (button1);	
		}
		
		if (videoguideback_button != null)
		{
			videoguideback_button.SetActive (buttons_localsb);	
		}

		next_button.SetActive (button_next);	
	}

	/// <summary>
	/// Restarts any storyboard at its first page and forgets the last challenge storyboard. Callers
	/// use it before entering a fresh storyboard flow.
	/// </summary>
	public static void ResetMyGlobalState()
	{
		bufferme.SetInt("current_storyboard_page",0);
		LastUsed_ChallengeStoryBoard = null;
	}
	
	/// <summary>
	/// Waits one frame, then puts a brand location icon on the avatar when the challenge has a
	/// LocationTypeIcon attribute. For example, "park" loads
	/// persistentDataPath/brandfiles/locationicon_park.png.
	/// </summary>
	IEnumerator Start() {

		logger.LogText("game_storyboard start 1", 0);
		yield return null;

		string avatarOverwrite = null;

		if (overallinterface.challenge != null)
		{
			avatarOverwrite = overallinterface.challenge.Attributes.GetNamedItem_Value("LocationTypeIcon");
		}

		if (avatarOverwrite != null)
		{
			Texture2D readTexture = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/brandfiles/locationicon_" + avatarOverwrite + ".png", true);

			StaticHelper.SetTextureOnGameObject(GameObject.Find ("avatar"),readTexture);
		}

		logger.LogText("game_storyboard start 2", 0);
	}
	
	void Update () {
			
		// Once the score counter that NextScene2 created reports done, the reward scene is
		// dispatched and the reference is dropped, so the dispatch happens only once.
		if ((ScoreCounterWithRewards != null) && (countscore.done == true))
		{
			ScoreCounterWithRewards = null;
			rewardScript.SceneDispatcher(true);
		}

		// Looks up the body text renderer every frame and sets its material's _Axis value to 2.
		GameObject tmpscrollfather = GameObject.Find("center_anchor");
		tmpscrollfather = Helper.FindInChildren(tmpscrollfather, "inner_anchor");
		tmpscrollfather = Helper.FindInChildren(tmpscrollfather, "textscrollfather");
		tmpscrollfather = Helper.FindInChildren(tmpscrollfather, "text");
		var rend0 = tmpscrollfather.GetComponent<Renderer>();
		rend0.material.SetFloat("_Axis", (float)(2));


		// A debug switch. With it on, the scene stays put: buttons are not refreshed and no reload
		// or scene change is processed.
		if (debugStayInScene)
		{
			return;
		}
		
		SetButtons ();

		// Counts the first two frames. On the second one, body text still reading "empty" means no
		// page content was written, so the screen is forced black and a scene change is requested
		// for the next frame.
		if (countstart < 2)
		{
			countstart++;
			if (countstart == 2)
			{
				GameObject tmpscrollfather2 = GameObject.Find("center_anchor");
				tmpscrollfather2 = Helper.FindInChildren(tmpscrollfather2, "inner_anchor");
				tmpscrollfather2 = Helper.FindInChildren(tmpscrollfather2, "textscrollfather");
				TextMesh tmpm2 = Helper.FindInChildren(tmpscrollfather2, "text").GetComponent<TextMesh>();
				if (tmpm2.text == "empty")
				{
					globalescenefader.dontscreenshot = true;
					globalescenefader.ForceBlack = true;
					nextscene = true;
					return;
				}
			}
		}

		if (reloadpage == true)
		{
			reloadpage = false;
           	StartCoroutine(NewPage());
        }

		if (nextscene == true)
		{
			appliednextscene = true;
			nextscene = false;
			StartCoroutine (NextScene ());
		}


		// audioguidewait is set one second after the guide UI is built, so the slider logic waits
		// until the UI exists.
		if (audioguidewait < Time.time){
			if (audioguideSource != null)
			{
				
				// While the guide plays, the ball follows playback. fraction = time / length and x
				// = -0.1958 + 0.3408 * fraction. For example, 30 s of a 120 s clip gives 0.25 and
				// x = -0.1106.
				if (audioguideSource.isPlaying == true)
				{

					Vector3 tmp;
					tmp = audioguide_ball.transform.localPosition;
					float tmpf;
					tmpf = (float)audioguideSource.time / (float)audioguideclip.length;
					audioguide_ball_slider.displayfloat = tmpf;
					tmp.x = -0.1958f + (0.3408f * tmpf);
					audioguide_ball.transform.localPosition = tmp;
				}
				else if (audioguideclip != null)
				{
					float f2;
					f2 = audioguide_ball_slider.displayfloat * (float)audioguideclip.length;
					if (f2 + 0.04f >= audioguideclip.length)
					{
						audioguideSource.Stop();
						audioguideSource.time = 0f;
					}
					else
					{
						audioguideSource.time = f2;
					}
					Vector3 tmp;
					tmp = audioguide_ball.transform.localPosition;
					float tmpf;
					tmpf = (float)audioguideSource.time / (float)audioguideclip.length;
					audioguide_ball_slider.displayfloat = tmpf;
					tmp.x = -0.1958f + (0.3408f * tmpf);
					audioguide_ball.transform.localPosition = tmp;
				}
				
				// Shows the remaining time as minutes and two-digit seconds. A 125.4 s clip at 10
				// s gives 115 whole seconds, which shows as "1:55"; 65 s left shows as "1:05".
				string tmpstr = "0:00";
				if (audioguideclip)
				{
					int tmpcount = (int) (audioguideclip.length - (audioguideSource.time));
					int sec = tmpcount % 60;
					tmpcount = tmpcount / 60;
					tmpstr = tmpcount.ToString() + ":" + sec.ToString("D2");
					audiotext.text = tmpstr;
				}

			}	
		}

	}
	
	/// <summary>
	/// Releases the textures and clips this screen created and resets the page index, so the next
	/// storyboard scene starts at its first page. The static guide clip is also set back to null.
	/// </summary>
	void OnDestroy()
	{

		if (inner_texture != null)
			Destroy (inner_texture);

        bufferme.SetInt("current_storyboard_page",0);
        if (currentaudioclip != null) {
			if (audioSource != null) {
				audioSource.Stop ();
			}
			Destroy (currentaudioclip);
		}
        if (audioguideclip != null) {
			if (audioguideSource != null) {
				audioguideSource.Stop ();
			}
			Destroy (audioguideclip);
			audioguideclip = null;
			Destroy (audioguideSource);
		}
		Input.gyro.enabled = false;
	}
	
	/// <summary>
	/// Opens a challenge scene, logging the start and starting the challenge timer first when that
	/// is needed. Inside this method the parameter named nextscene hides the static nextscene flag.
	/// </summary>
	void JumpFromStoryBoardToScene (string nextscene, bool quick = false)
	{
		if (overallinterface.challenge == null){
			overallinterface.FillInChallengeNodeFromChallengeNr(-1);}
		string tmp = overallinterface.GetMyValueFromRootNode("Id",overallinterface.challenge);
		if (tmp != string.Empty){
				// The start time is logged only while ChallengeState for the current challenge is
				// below 2.
				if (trip_portal.ChallengeState(bufferme.GetInt("current_challengenr",0)) < 2)
				{
				playerstats.LogChallengeStartTime(bufferme.GetString("current_gamecode"),
				    bufferme.GetString("current_languagecode"),bufferme.GetString("current_userid"),tmp);
				}
			}

		// Keeps the timer display visible for six seconds from now.
		timer_display.ChallengeTimerDisplayLimit = Time.time + 6f;

		int tmpint1 = bufferme.GetInt("current_challengenr",0);
		// Starts the global timer only when all of these hold: it has not started for this
		// challenge number, TimeLimit is neither empty nor "0", and the state is below 2. The
		// destination is stored in "timerscreendone_jumpto" before the scene opens.
		if ((timer_timer.TimerHasStarted(tmpint1.ToString()) == false) && (overallinterface.GetMyValueFromRootNode("TimeLimit",overallinterface.challenge) != string.Empty) && (overallinterface.GetMyValueFromRootNode("TimeLimit",overallinterface.challenge) != "0") && (trip_portal.ChallengeState(bufferme.GetInt("current_challengenr",0)) < 2)) 
		{
			XmlNode tmpnode = overallinterface.FillInNodeFromChallengeNr(bufferme.GetInt("current_challengenr",0));
			overallinterface.challengetimerlimit = overallinterface.GetMyValueFromRootNode("TimeLimit",tmpnode);
			timer_timer.InitGlobalTimer(overallinterface.challengetimerlimit,tmpint1.ToString());
			bufferme.SetString("timerscreendone_jumpto", nextscene);
			if (quick)
			{
				overall.OpenSceneQuick(nextscene);
			}
			else
			{
				overall.OpenScene(nextscene);
			}
		}
		else
		{

			if (timer_timer.TimerHasStarted(bufferme.GetInt("current_challengenr",0).ToString()))
			{
				Debug.Log("TimerHasStarted "+bufferme.GetInt("current_challengenr",0));
				timer_timer.ChallengeTimerIsOn = true;
			}

			// A challenge whose state is above 1 is opened with the challenge map or the GPS
			// global map as the second scene, depending on geomap. Otherwise it is opened on its
			// own.
			if (trip_portal.ChallengeState(bufferme.GetInt("current_challengenr",0)) > 1)
			{
				if (overallinterface.geomap == false)
				{
					if (quick)
					{
						overall.OpenNextSceneQuick(nextscene,"game_challengemap");
					}
					else
					{
						overall.OpenNextScene(nextscene,"game_challengemap");
					}
				} else {
					if (quick)
					{
						overall.OpenNextSceneQuick(nextscene,"game_gps_globalmap");
					}
					else
					{
						overall.OpenNextScene(nextscene,"game_gps_globalmap");
					}
				}
			} else {
				if (quick)
				{
					overall.OpenSceneQuick(nextscene);
				}
				else
				{
					overall.OpenScene(nextscene);
				}
			}
		}
	}
	
	/// <summary>
	/// Stops and destroys the audio-guide player and sets the static reference to null. The clip
	/// itself is freed in OnDestroy or NewPage.
	/// </summary>
	void NextScene1()
	{
		if (audioguideSource)
		{
			audioguideSource.Stop();
			Destroy(audioguideSource);
			audioguideSource = null;
		}
	}

	/// <summary>
	/// Chooses the scene after the storyboard, in this priority order: end-of-challenge reward,
	/// end-of-game reward, treasure search, treasure hint, challenge, route, then the game intro.
	/// quick selects the Quick variant of each open call.
	/// </summary>
	void NextScene2(bool quick = false)
	{
		int score2save, oldscore2save;
		string tmpstr;

		// Copies the current score into "oldscore_<gamecode>" before any scene is opened.
		oldscore2save = bufferme.GetInt("oldscore_" + bufferme.GetString ("current_gamecode"), 0); 
		score2save = bufferme.GetInt("score_" + bufferme.GetString ("current_gamecode"), 0);  
		bufferme.SetInt("oldscore_" + bufferme.GetString ("current_gamecode"), score2save);  


		// Each end-of-storyboard flag is consumed once, and routing stops after its branch.
		if (EOChallengeStoryboard)
		{
			overallinterface TargetOverallinterface = overallinterface.GetOver().GetComponent<overallinterface>();

			EOChallengeStoryboard = false;
			overallinterface.TreatNextChallenge(TargetOverallinterface,true);
			return;
		}

		if (EOGameStoryboard)
		{
			EOGameStoryboard = false;

			// Asks for an email at most once per game, using the "entermail_launched<gamecode>"
			// key. Otherwise, or on later visits, it opens the leaderboard.
			if ((overallinterface.EmailRequestAtEnd == true) && (bufferme.HasKey("entermail_launched" + bufferme.GetString ("current_gamecode")) == false))
			{
				// open email input
				bufferme.SetInt("game_entermail_special",1);
				bufferme.SetInt("entermail_launched" + bufferme.GetString ("current_gamecode"), 1);
				if (quick)
				{
					overall.OpenSceneQuick("game_enteremail");
				}
				else
				{
					overall.OpenScene("game_enteremail");
				}
			}
			else{
				if (quick)
				{
					overall.OpenSceneQuick("eog_leaderboard");
				}
				else
				{
					overall.OpenScene("eog_leaderboard");
				}
			}
			return;
		}

		if (bufferme.HasKey("treasure_hunt"))
		{
			tmpstr = string.Empty;
			// GetTreasureMapType returns 0 or 1, which selects the GPS target map or the beacon
			// target scene. The treasure menu is passed as the second scene.
			int resulttreasure = GetTreasureMapType();
			switch (resulttreasure)
			{
			case 0:
				tmpstr = "game_gps_targetmap";
				break;
			case 1:
				tmpstr = "game_target_ebeacon";
				break;
			}

			if (quick)
			{
				overall.OpenNextSceneQuick(tmpstr,"game_treasuremenu");
			}
			else
			{
				overall.OpenNextScene(tmpstr,"game_treasuremenu");
			}
			return;
		}

		if (bufferme.HasKey("treasurehint"))
		{
				tmpstr = "game_treasuremenu";
				if (overallinterface.geomap == false)
				{
					if (quick)
					{
						overall.OpenNextSceneQuick(tmpstr,"game_challengemap");
					}
					else
					{
						overall.OpenNextScene(tmpstr,"game_challengemap");
					}
				} else {
					if (quick)
					{
						overall.OpenNextSceneQuick(tmpstr,"game_gps_globalmap");
					}
					else
					{
						overall.OpenNextScene(tmpstr,"game_gps_globalmap");
					}
				}
			return;
		}

		if (bufferme.HasKey("current_challenge_json"))
		{
			string tmpstr2;
			tmpstr2 = overallinterface.GetMyValueFromRootNode("xsi:type",overallinterface.challenge);
			
			if (tmpstr2 != string.Empty)
			{

				// A FindIt mini game is renamed "none", which matches no case. It therefore takes
				// the default branch and is completed on the spot without opening a game scene.
				if (tmpstr2 == "MiniGameChallenge")
				{
					string tmpminitype = overallinterface.GetMyInnerTextFromRootNode("MiniGameType",overallinterface.challenge);
					if (tmpminitype == "FindItMiniGame")
					{
						tmpstr2 = "none";
					}
				}

				switch (tmpstr2)
				{
                case "MultipleChoiceChallenge":
                    JumpFromStoryBoardToScene("game_multiplechoice",quick);
                    break;
                case "MultipleChoiceImageChallenge":
                    JumpFromStoryBoardToScene("game_multiplechoiceimage",quick);
                    break;
                case "WeightedChallenge":
                    JumpFromStoryBoardToScene("game_weightedmultiplechoice",quick);
					break;
                case "MultipleChoiceSoundChallenge":
                    JumpFromStoryBoardToScene("game_multiplechoicesound",quick);
					break;
                case "NormalPuzzleChallenge":
                    JumpFromStoryBoardToScene("game_normalpuzzlechallenge",quick);
					break;
                case "QuestionChallenge":
                    JumpFromStoryBoardToScene("game_Question",quick);
					break;
                case "FillInChallenge":
                    JumpFromStoryBoardToScene("game_Fillin",quick);
					break;
                case "DoChallenge":
                    JumpFromStoryBoardToScene("game_Do",quick);
					break;
                case "RatingChallenge":
                    JumpFromStoryBoardToScene("game_challenge_Rating",quick);
                    break;
                case "WebCamPhotoChallenge":
                    JumpFromStoryBoardToScene("game_webcamphoto",quick);
                    break;
                case "QRCodeChallenge":
                    JumpFromStoryBoardToScene("game_challenge_Qr",quick);
                    break;
                case "SwipingPuzzleChallenge":
                    JumpFromStoryBoardToScene("SwipingChallenge_MarcelV3",quick);
                    break;
                case "SlidingPuzzleChallenge":
                    JumpFromStoryBoardToScene("game_challenge_SlidingPuzzle",quick);
                    break;
                case "EmailChallenge":
                    JumpFromStoryBoardToScene("game_enteremail",quick);
                    break;
                case "CatchChallenge":
                    JumpFromStoryBoardToScene("game_catchthemall",quick);
                    break;
                case "PokeChallenge":
                    JumpFromStoryBoardToScene("game_catchthemall",quick);
                    break;
                case "MiniGameChallenge":
                    // Maps the mini game type to its scene. An unknown type returns without
                    // opening anything. Mini games always use the non-quick transition.
                    string tmpname = overallinterface.GetMyInnerTextFromRootNode("MiniGameType",overallinterface.challenge);
                    string tmpscreenname = string.Empty;
                    PlayerPrefs.DeleteKey("dontshowstart");

                    switch (tmpname)
                    {
                    case "Fly":
                    case "FlyMiniGame":
                        tmpscreenname = "FlappyTaltano_MainScene";
                        break;
                    case "Demo":
                        tmpscreenname = "Test-Miigame-Scene";
                        break;
                    case "Invade":
                    case "InvadeMiniGame":
                        tmpscreenname = "Invade_mainscene";
                        break;
                    case "WhackMiniGame":
                        tmpscreenname = "xbaill-mainscene";
                        break;
                    case "ReflexMiniGame":
                        tmpscreenname = "mavoid_main scene";
                        break;
                    case "JumpMiniGame":
                        tmpscreenname = "PlatformJumper54_Scene";
                        break;
                    case "CollectMiniGame":
                        tmpscreenname = "mcollect_main scene";
                        break;
                    case "BoxingMiniGame":
                        tmpscreenname = "minigame_Boxing";
                        break;
                    case "WhackEmMiniGame":
                        tmpscreenname = "minigame_whackem";
                        break;
					}

					if (tmpscreenname == string.Empty)
					{
						return;
					}

					JumpFromStoryBoardToScene(tmpscreenname,false);
					break;
                default:
                    // Types with no scene of their own are treated as done: the start is logged,
                    // the state saved, a success reward queued and end-of-challenge stats written.
                    playerstats.LogChallengeStartTime(bufferme.GetString("current_gamecode"),
                        bufferme.GetString("current_languagecode"),bufferme.GetString("current_userid"),overallinterface.GetMyValueFromRootNode("Id",overallinterface.challenge));
                    trip_portal.ChallengeSaveState (bufferme.GetInt("current_challengenr",0));
                    rewardScriptData rewarddata = new rewardScriptData(true, false);
                    rewardScript.dataToDisplay = rewarddata;
                    playerstats.Game_EndOfChallengeStat(true, "0", false, 0);
                    // With a score-based ScoreSystem, a counter object is created and Update
                    // dispatches the reward once it finishes. Otherwise the dispatch happens now.
                    if (overallinterface.ScoreSystem.Contains("score"))
                    {
                        ScoreCounterWithRewards = countscore.CreateScoreCounter();
                    }
                    else
                    {
                        rewardScript.SceneDispatcher(quick);
                    }
                    break;
				}
			}
			else
			{
				// A challenge node without xsi:type is scored as a win through Score_OnWin, saved,
				// and followed by the next challenge.
				tmpstr = overallinterface.GetMyValueFromRootNode("Id",overallinterface.challenge);

				if (tmpstr != string.Empty)
				{
					playerstats.LogNewScore(bufferme.GetInt("score_" + bufferme.GetString ("current_gamecode"), 0),bufferme.GetString("current_gamecode"),bufferme.GetString("current_languagecode"),false);
				}

				ScoresHelper.AddScore(overallinterface.Score_OnWin,false);
				
				trip_portal.ChallengeSaveState (bufferme.GetInt("current_challengenr",0));

				Debug.Log("STory GiveMeTheNextChallenge");
				int nextchallenge = trip_portal.GiveMeTheNextChallenge();
				// A result of -1 means no next challenge, so the player goes back to whichever of
				// the two map scenes is found in the scene history.
				if (nextchallenge == -1)
				{
					if (quick)
					{
						overall.OpenLastScenesUntilQuick ("game_gps_globalmap","game_challengemap",string.Empty,string.Empty,string.Empty,string.Empty);
					}
					else
					{
						overall.OpenLastScenesUntil ("game_gps_globalmap","game_challengemap",string.Empty,string.Empty,string.Empty,string.Empty);
					}
				}
				else
				{
					// Makes the next challenge current and registers it with the event timer. A
					// locked challenge opens TimerTest with its lock and unlock times; an open one
					// goes back to the target or map scene.
					bufferme.SetInt("current_challengenr", nextchallenge);
					overallinterface.FillInChallengeNodeFromChallengeNr(-1);
					trip_portal.FillGlobalChallengeXML();

					EventTimerManager timermanager = overall.gameObject.GetComponent<EventTimerManager>();
					timermanager.AddChallengeToWatchList(overallinterface.challenge);
					if (timermanager.IsChallengeAvailaible(overallinterface.challenge) == false)
					{
						StaticHelper.ChallengeLockTime = timermanager.GetChallengeLockTime(overallinterface.challenge);
						StaticHelper.ChallengeUnlockTime = timermanager.GetChallengeUnlockTime(overallinterface.challenge);
						StaticHelper.AutoChalenge = false;
						if (quick)
						{
							overall.OpenNextSceneQuick("TimerTest", string.Empty);
						}
						else
						{
							overall.OpenNextScene("TimerTest", string.Empty);
						}
					}
					else if (quick)
					{
						overall.OpenLastScenesUntilQuick ("game_gps_targetmap","game_target_ebeacon","game_challengemap","game_gps_globalmap",string.Empty,string.Empty);
					}
					else
					{
						overall.OpenLastScenesUntil ("game_gps_targetmap","game_target_ebeacon","game_challengemap","game_gps_globalmap",string.Empty,string.Empty);
					}
				}
			}
		} else if (bufferme.HasKey("current_route_json"))
		{
			// Finishing a route storyboard switches to challenge mode: the route key is removed,
			// the challenge key is set to a marker string, and the page index restarts at 0 for
			// the challenge storyboard.
			bufferme.DeleteKey("current_route_json");
			bufferme.SetString("current_challenge_json", "we are in a challenge");
			tmpstr = string.Empty;
			switch (GetTargetMapType())
			{
			case 0:
			tmpstr = "game_gps_targetmap";
				break;
			case 1:
				tmpstr = "game_target_ebeacon";
				break;
			}
			bufferme.SetInt("current_storyboard_page",0);
			if (overallinterface.geomap == false)
			{
				if (quick)
				{
					overall.OpenNextSceneQuick (tmpstr, "game_challengemap");
				}
				else
				{
					overall.OpenNextScene (tmpstr, "game_challengemap");
				}
			} else {
				if (quick)
				{
					overall.OpenNextSceneQuick (tmpstr, "game_gps_globalmap");
				}
				else
				{
					overall.OpenNextScene (tmpstr, "game_gps_globalmap");
				}
			}
		} else {
			// With neither key set, this was the game storyboard, so a map opens with game_intro
			// passed as the second scene.
			if (overallinterface.geomap == false)
			{
				if (quick)
				{
					overall.OpenNextSceneQuick ("game_challengemap", "game_intro");
				}
				else
				{
					overall.OpenNextScene ("game_challengemap", "game_intro");
				}
			} else {
				if (quick)
				{
					overall.OpenNextSceneQuick ("game_gps_globalmap", "game_intro");
				}
				else
				{
					overall.OpenNextScene ("game_gps_globalmap", "game_intro");
				}
			}
		}
	}
	
	/// <summary>
	/// Resets both scrolls and releases the guide, waits one frame, fades col from 0 to 1 when the
	/// top scroll exists, then routes through NextScene2. Each 0.03 s step adds 0.0265 *
	/// fixedDeltaTime * 60; with a fixedDeltaTime of 0.02 that is 0.0318, or about 32 steps.
	/// </summary>
	IEnumerator NextScene()
	{
		if (upperscroll != null)
		{
			upperscroll.scrollreset = true;
		}
		
		if (centerscroll != null)
		{
			centerscroll.scrollreset = true;
		}

		NextScene1 ();
		yield return null;

		if (upperscroll != null)
		{
			col = 0;
			while (col <1)
			{
				col += 0.0265f * (Time.fixedDeltaTime * 60.0f);
				if (col > 1f)
				{
					col = 1.0f;
				}
				yield return new WaitForSeconds(0.03f);
			}
		}
		
		NextScene2 ();
	}

	/// <summary>
	/// Replaces the shown page with the one at the current page index without leaving the scene. It
	/// fades up, tears down this page's media and text, and calls FillGameDetails again. Its return
	/// value is ignored, so the scroll reset at the end runs even when FillGameDetails navigated
	/// away.
	/// </summary>
	IEnumerator NewPage()
	{
		// Captured before the paths are cleared, so it can tell afterwards whether a video page
		// was replaced by a page without video.
		bool wasvideo = false;
		if (videoguidepath != string.Empty)
		{
			wasvideo = true;
		}

		game_button_storyboardplayvideo.playfromstart = true;

		if (upperscroll != null)
		{
			upperscroll.scrollreset = true;
		}
		
		if (centerscroll != null)
		{
			centerscroll.scrollreset = true;
		}

		// A fixed step of 0.03 every 0.03 s takes about 34 steps to reach 1.
		col = 0f;
		while (col <1)
		{
			col += 0.03f;
			if (col > 1f)
			{
				col = 1.0f;
			}
			yield return new WaitForSeconds(0.03f);
		}



		// Stops the guide and destroys its clip but keeps the AudioSource, and sets the play/pause
		// pair back to the play state.
		if (audioguideSource)
		{
			audioguideSource.Stop();
			Destroy(audioguideclip);
			audioguideclip = null;
			game_button_playaudioguide.started = false;

			audioguide_play.SetActive(true);
			audioguide_pause.SetActive(false);

		}

		// The texture is kept when the image is the Bluetooth navigation background.
		if (imagepath.Contains("BluetoothNavigationBackground") == false)
		{
			Destroy(texture);
		}

		if (audioguide_ball_slider != null)
		{
			// Resetting the slider puts the ball at its left end: x = -0.1958 for a fraction of 0.
			audioguide_ball_slider.displayfloat = 0f;
			if (audioguideSource != null)
			{
				audioguideSource.time = 0f;
			}
			Vector3 tmp;
			tmp = audioguide_ball.transform.localPosition;

			float tmpf = 0.0f;
			audioguide_ball_slider.displayfloat = tmpf;
			tmp.x = -0.1958f + (0.3408f * tmpf);
			audioguide_ball.transform.localPosition = tmp;
		}
		if (audioguide_bg != null)
		{
			audioguide_bg.SetActive(false);
		}

		soundpath = string.Empty;
		audioguidepath = string.Empty;
		videoguidepath = string.Empty;


		
		// Clears all three text variants, because FillGameDetails turns on only one of them and a
		// hidden variant would otherwise keep old text.
		GameObject thisone = GameObject.Find ("center_anchor");
		TextMesh textm;
		textm = Helper.FindInChildren(Helper.FindInChildren(thisone,"textdetect"),"text").GetComponent<TextMesh>();
		textm.text = string.Empty;
		textm = Helper.FindInChildren(Helper.FindInChildren(thisone,"textdetect2"),"text").GetComponent<TextMesh>();
		textm.text = string.Empty;
		textm = Helper.FindInChildren(Helper.FindInChildren(thisone,"textdetect3"),"text").GetComponent<TextMesh>();
		textm.text = string.Empty;
		thisone = Helper.FindInChildren(thisone, "textscrollfather");
		
		thisone.SetActive(true);

		if (textpanel != null){
			textpanel.SetActive(true);}
		
		if (textrest != null){
			textrest.SetActive(true);}

		testtext = string.Empty;

		game_storyboard_scrollin.scrolloverride_videoguide = false;
		
		if (videoguide_bg != null)
		{
			videoguide_bg.SetActive (false);
		}
		
		if (videoguide_black != null)
		{
			videoguide_black.SetActive(false);
		}

		// The AR flag is cleared before the reload; GetTopXML sets it again when the new page has
		// an ARFile.
		AugmenterRealityPage = false;
		FillGameDetails ();

		if (videoguidepath == string.Empty)
		{
			// A page without video that replaces a video page swaps the display back through
			// video_quit.
			if (wasvideo == true)
			{
				video_quit.SwapDisplay();
			}
		}

		game_scrollstoryboardtext.gettextheight = false;
		game_scrollstoryboardtext.ResetScrollPosition();
		// Asks the text scroller to refresh its box collider one second from now.
		game_scrollstoryboardtext.GetBoxColliderNow = Time.time + 1f;
	}

	/// <summary>
	/// Turns the screen into the video layout: it hides the top panel, shows the video background
	/// and black panel, moves the black panel to x 0, hands its controls to the media player and
	/// hides them, then presses the video play button in code. videoguide_bg and videoguide_black
	/// must already be set, which LoadSound does.
	/// </summary>
	public static void SetVideoScreen()
	{
		// top anchor
		GameObject line1 = Helper.FindInChildren(GameObject.Find("top_anchor"), "toppaneldisplay");
		line1.SetActive(false);

		MedaiPlayer_Taltano.time_timeout = 0f;

		videoguide_bg.SetActive (true);
		videoguide_black.SetActive(true);

		Vector3 newposition = videoguide_black.transform.localPosition;
		newposition.x = 0f;
		videoguide_black.transform.localPosition = newposition;

		MedaiPlayer_Taltano.GetInterfaceElements(videoguide_black);
		MedaiPlayer_Taltano.HideInterface();

		GameObject videobutton = Helper.FindInChildren(videoguide_bg,"videoguide_playvideo");
		game_button_storyboardplayvideo myscript = videobutton.GetComponent<game_button_storyboardplayvideo>();
		myscript.ButtonPressed();
	}

	/// <summary>
	/// Loads the page's media in three stages: the background sound, then either the video guide or
	/// the audio guide. Called from LoadImage after the image is set.
	/// </summary>
	IEnumerator LoadSound()
	{

		if (audioguide_bg != null)
		{
			audioguide_bg.SetActive (false);
		}

		// The top panel is shown again here; SetVideoScreen hides it when a video plays.
		GameObject line1 = Helper.FindInChildren(GameObject.Find("top_anchor"), "toppaneldisplay");
		line1.SetActive(true);

		if (File.Exists(soundpath))
		{
			// The previous clip is stopped and destroyed before a new one is loaded, so clips do
			// not pile up between pages.
			if (currentaudioclip != null)
			{
				if (audioSource != null)
				{
					audioSource.Stop();
				}
				Destroy(currentaudioclip);
			}

			WWW localwww1;
			localwww1 = new WWW("file://"+soundpath.Replace(" ","%20"));
			while(!localwww1.isDone)
			{
				yield return null;
			}
			currentaudioclip = localwww1.GetAudioClip(false);
			audioSource.clip = currentaudioclip;
			audioSource.loop = Audioloop;
			audioSource.spatialBlend = 0.0f;
			audioSource.Play();
		}

		video_http = false;

		if (File.Exists (videoguidepath))
		{
			globalescenefader.SetLongSleepTimeOut();

			logger.LogText("Video name :" + videoguidepath,0);

			// Unique to video guide
			if (videoguide_black == null)
			{
				videoguide_black = GameObject.Find("videoguide_black");
				if (videoguide_black == null)
				{
					videoguide_black = Instantiate( Resources.Load("Scene_Parts/StoryBoard/videoguide_black", typeof( GameObject ) ) ) as GameObject;
					videoguide_black.name = "videoguide_black";
				}
				videoguide_black.transform.SetParent(GameObject.Find("center_anchor").transform);
			
				videoguide_bg = Helper.FindInChildren(videoguide_black,"videoguide_bg");
				videoguide_bg.transform.SetParent(Helper.FindInChildren(GameObject.Find("center_anchor"),"inner_anchor").transform);
				videoguide_bg.transform.localScale = Vector3.one;
				videoguide_bg.transform.localPosition = Vector3.zero;
	
				videoguideback_button = Helper.FindInChildren(videoguide_bg,"videoguideback_button").gameObject;
			}

			//test internet messages
			var stuff = GameObject.Find("center_anchor").GetComponent<testinternetmessage>();
			if (stuff == null)
			{
				GameObject.Find("center_anchor").AddComponent<testinternetmessage>();
			}
			if (testinternetmessage.video_guide_text != null)
			{
				testinternetmessage.video_guide_text.SetActive(true);
				wraptextmesh.TryWrap(testinternetmessage.video_guide_text, localization.GetTextWithKey("INTERNET_FILEWARNING", false), false);
			}

			// try to init 360
			if ((ami360) && (my360scene == null))
			{
				my360scene = GameObject.Find("my360scene");
				if (my360scene == null)
				{
					my360scene = Instantiate( Resources.Load("Scene_Parts/StoryBoard/my360scene", typeof( GameObject ) ) ) as GameObject;
					my360scene.name = "my360scene";
				}
				
				testinternetmessage.intermediate = Helper.FindInChildren(my360scene,"intermediate");
				
				my360scene.transform.SetParent(overallinterface.GetRootAttach().transform);
				my360scene.SetActive(false);
				
				MedaiPlayer_Taltano.time_timeout = 0f;
				MedaiPlayer_Taltano.GetInterfaceElements(videoguide_black);
				MedaiPlayer_Taltano.HideInterface();
			}
                
			// Clearing the audio-guide path makes the video take over this page's guide role.
			audioguidepath = string.Empty;

			bool tmpshowit = true;

			// A file under 512 bytes is read as text, and its first line is handed to the media
			// player as the stream address. If the HTTP load cannot start, the video background is
			// shown without starting playback and the buttons are refreshed.
			FileInfo t = new FileInfo(videoguidepath);
			if (t.Length < 512)
			{
				// top anchor
				GameObject toptextname = Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor");
				TextMesh tmptitle = Helper.FindInChildren(toptextname, "text").GetComponent<TextMesh>();
				tmptitle.text = localization.GetTextWithKey("WARNINGTITLE_INTERNET", true);
				video_http = true;
				string internetvideos = File.ReadAllText(videoguidepath);
				string[] internetvideossplit = internetvideos.Split('\n');
				MedaiPlayer_Taltano.VideoToLoad = internetvideossplit[0];
				if (MedaiPlayer_Taltano.StartLoadHttp() == false)
				{
					videoguide_bg.SetActive (true);
					tmpshowit = false;
					
					SetButtons ();
				}
			}
			else
			{
				video_http = false;

				MedaiPlayer_Taltano.VideoToLoad = "file://" + videoguidepath;
				MedaiPlayer_Taltano.StartLoadFile();
			}

			if (ami360 == true)
			{
				// For 360 video, the player's first target material is switched to the sphere in
				// my360scene.
				MedaiPlayer_Taltano.scrMedia.m_TargetMaterial[0] = Helper.FindInChildren(my360scene, "Sphere");
			}


			if (tmpshowit == true)
			{
				SetVideoScreen();
			}
			logger.LogText("Video ready to run",0);
		}
		else
		{
			// Tries other extensions when the guide file is missing. "g.mp3" becomes "g.wav", then
			// "g.WAV"; "g.MP3" becomes "g.wav", then "g.WAV". Each step runs only while the
			// current name is missing.
			if ((audioguidepath != null) && (audioguidepath != string.Empty))
			{
				if (File.Exists(audioguidepath) == false)
				{
					audioguidepath = audioguidepath.Replace(".mp3",".wav");
					if (File.Exists(audioguidepath) == false)
					{
						audioguidepath = audioguidepath.Replace(".MP3",".wav");
					}
					if (File.Exists(audioguidepath) == false)
					{
						audioguidepath = audioguidepath.Replace(".MP3",".WAV");
					}
					if (File.Exists(audioguidepath) == false)
					{
						audioguidepath = audioguidepath.Replace(".wav",".WAV");
					}
				}
			}

			if (File.Exists(audioguidepath))
			{
		
				// Builds the guide UI once per screen instance: it finds or instantiates the
				// panel, caches its parts, puts the ball at x -0.1958 and arms audioguidewait one
				// second ahead.
				if (audioguide_bg == null)
				{
					audioguide_bg = GameObject.Find("audioguide_bg");
					if (audioguide_bg == null)
					{
						audioguide_bg = Instantiate( Resources.Load("Scene_Parts/StoryBoard/audioguide_bg", typeof( GameObject ) ) ) as GameObject;
						audioguide_bg.name = "audioguide_bg";
						audioguide_bg.transform.SetParent(Helper.FindInChildren(GameObject.Find("center_anchor"),"inner_anchor").transform);
						audioguide_bg.transform.localScale = Vector3.one;
						audioguide_bg.transform.localPosition = new Vector3(0f,-0.24f,0f);
					}
					
					audioguide_bg.SetActive(false);

					audioguide_place = Helper.FindInChildren(audioguide_bg,"audioguide_place");
            		audioguide_midplace = Helper.FindInChildren(audioguide_bg,"audioguide_midplace");

					audioguide_play = Helper.FindInChildren(audioguide_bg,"audioguide_play");
					audioguide_pause = Helper.FindInChildren(audioguide_bg,"audioguide_pause");

		            audioguide_ball = Helper.FindInChildren(audioguide_bg,"audioguide_ball");
					Vector3 tmp;
					tmp = audioguide_ball.transform.localPosition;
					tmp.x = -0.1958f;
					audioguide_ball.transform.localPosition = tmp;

					audioguide_ball_slider = audioguide_ball.GetComponent<horizontalslider>();
					
					audioguidewait = Time.time + 1f;
				
					audiotext = Helper.FindInChildren(audioguide_bg,"audiotext").GetComponent<TextMesh>();
	
					audioguide_place.transform.localPosition = audioguide_midplace.transform.localPosition;
					
					
					audioguideback_button = Helper.FindInChildren(audioguide_bg,"audioguideback_button").gameObject;
				}
				if (audioguideclip != null)
				{
					if (audioguideSource != null)
					{
						audioguideSource.Stop();
					}
					Destroy(audioguideclip);
				}

				// Created lazily on this object and stored statically, so other scripts reach the
				// same player.
				if (audioguideSource == null)
				{
					audioguideSource = gameObject.AddComponent<AudioSource>();
				}

				WWW localwww2;
				localwww2 = new WWW("file://"+audioguidepath.Replace(" ","%20"));
				while(!localwww2.isDone)
				{
					yield return null;
				}
				// The clip is attached and the panel shown in the play state. Playback does not
				// start here.
				audioguideclip = localwww2.GetAudioClip(false);
				audioguideSource.clip = audioguideclip;
				audioguideSource.spatialBlend = 0.0f;

				audioguide_bg.SetActive (true);

				audioguide_play.SetActive(true);
				audioguide_pause.SetActive(false);
			}

		}

	}
	
	IEnumerator LoadImage()
	{

		// A video page hides the background and goes straight to LoadSound. There is no image,
		// avatar layout or fade-out.
		if (File.Exists (videoguidepath))
		{
			bgpicture.SetActive (false);
			StartCoroutine("LoadSound");
			yield break;
		}

		if ((my360image != null) && (my360image.activeInHierarchy == true))
		{
			bgpicture.SetActive (false);
		}
		else
		{
			bgpicture.SetActive (true);
		}

		texture = new Texture2D (0, 0, TextureFormat.RGB24, false);
		// Tries alternate capitalizations of the storyboard image name while the file is missing.
		// Each replacement looks for the previous step's spelling, so it walks a fixed chain that
		// ends with "Storyboardimage".
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("StoryBoardImage", "storyboardimage");}
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("storyboardimage", "storyBoardImage");}
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("storyBoardImage", "StoryboardImage");}
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("StoryboardImage", "StoryBoardimage");}
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("StoryBoardimage", "storyboardImage");}
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("storyboardImage", "storyBoardimage");}	
		if (File.Exists(imagepath) == false){
			imagepath = imagepath.Replace("storyBoardimage", "Storyboardimage");}

		byte[] data = null;

		if ((bgpicture.activeInHierarchy == true) || (my360image.activeInHierarchy == true))
		{
			Destroy(texture);
			texture = texturestack.LoadTextureStackFile(imagepath,true);
		}

		// Scales the background to cover the camera view. An image at least as wide (by ratio) as
		// the screen matches the view height and overflows sideways; a narrower one matches the
		// view width. For example, a 1024x768 image (1.33) on a 1080x1920 screen (0.5625) gets
		// width 1.33 times the view height.
		mycam = GameObject.Find("Main Camera").GetComponent<Camera>();
		Vector3 leftbottom = mycam.ScreenToWorldPoint(Vector3.zero);
		Vector3 righttop = mycam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		float screenratio = (float)Screen.width / (float)Screen.height;
		float ratio = (float)texture.width / (float)texture.height;
		Vector3 sizevec = bgpicture.transform.localScale;
		if (ratio >= screenratio)
		{
			sizevec.y = Mathf.Abs(leftbottom.y - righttop.y);
			sizevec.x = ratio * sizevec.y;
		}
		else
		{
			sizevec.x = Mathf.Abs(leftbottom.x - righttop.x);
			sizevec.y = sizevec.x / ratio;
		}
		sizevec.z = 1f;
		if (bgpicture.activeInHierarchy == true)
		{
			bgpicture.transform.localScale = sizevec; 
		}

		if ((my360image != null) && (my360image.activeInHierarchy == true))
		{
			GameObject my360spherebg = Helper.FindInChildren(my360image, "Sphere");
			my360spherebg.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		}

		if (bgpicture.activeInHierarchy == true)
		{
			bgpicture.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		}

		yield return null;

		// The avatar layout runs once per screen instance. BrandData's size 0 to 3 sets the x
		// offset and scale: 0 gives -0.2568 and x1, 1 gives -0.2398 and x1.35, 2 gives -0.2228 and
		// x1.70, 3 gives -0.2058 and x2.05.
		if (swaponce == false)
		{

			float xin = -0.2568f;

			swaponce = true;

			GameObject avataranchor;

			avataranchor = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"),"avatar");
            Vector3 xinsca = avataranchor.transform.localScale;

            int avasize = BrandData.StoryBoardAvatarSize;
			switch (avasize)
			{
			case 0 :
				xin = -0.2568f;
				break;
			case 1 :
				xin = -0.23979999f;
				xinsca *= 1.35f;
				break;
			case 2 :
				xin = -0.22279999f;
				xinsca *= 1.70f;
				break;
			case 3 :
				xin = -0.2058f;
				xinsca *= 2.05f;
				break;
			}


            avataranchor.transform.localScale = xinsca;

            avataranchor = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"),"avatar");
			Vector3 tmpl = avataranchor.transform.localPosition;
			tmpl.x = xin;
			avataranchor.transform.localPosition = tmpl;

			// A right-side avatar mirrors x, so -0.2228 becomes 0.2228, and the title text moves
			// to x -0.0762.
			if (BrandData.StoryBoardLeftAvatar == false)
			{
				avataranchor = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"),"avatar");
				tmpl = avataranchor.transform.localPosition;
				tmpl.x *= -1f;
				avataranchor.transform.localPosition = tmpl;

				avataranchor = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"),"text");
				tmpl = avataranchor.transform.localPosition;
				tmpl.x = -0.07624426f;
				avataranchor.transform.localPosition = tmpl;
			}

			avataranchor = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"),"avatar");
			// avatar2 copies the final world position and scale of avatar.
			GameObject avataranchorclone = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"),"inner_anchor"),"avatar2");
			avataranchorclone.transform.position = avataranchor.transform.position;
			avataranchorclone.transform.localScale = avataranchor.transform.localScale;
		}

		string tmpip = string.Empty;

		GameObject bgscroll = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("center_anchor"),"inner_anchor"),"stretchchild");
		
		texturebot = new Texture2D (0, 0, TextureFormat.RGBA32, false);
		data = null;
		XmlNode innerxml = null;

		try
		{
			// The text-background image first comes from the storyboard's
			// StoryBoardButtonTextBackground node.
			innerxml = mystoryboard.SelectSingleNode("StoryBoardButtonTextBackground");
		}
		catch
		{
			innerxml = null;
		}

		if (innerxml != null)
		{
			tmpip = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + innerxml.InnerText;
			tmpip = tmpip.Replace("\\","/");
			tmpip = overallinterface.MakeSureExistingDirectoryMatchesPath(tmpip);
			// With text and no audio guide, the "_o" variant is used only on screens with a
			// width/height ratio of at least 0.69, such as 0.75. In every other case it is always
			// used: "bg.png" becomes "bg_o.png".
			if ((testtext.Length > 0) && (File.Exists(audioguidepath) == false))
			{
				if ((float)Screen.width / (float)Screen.height >= 0.69f)
				{
					if (tmpip.Contains("_o.") == false && tmpip.Contains("_0.") == false)
					{
						tmpip = tmpip.Replace(".jpg","_o.jpg");
						tmpip = tmpip.Replace(".png","_o.png");
					}
				}
			}
			else
			{
				tmpip = tmpip.Replace(".jpg","_o.jpg");
				tmpip = tmpip.Replace(".png","_o.png");
			}

			// The Bluetooth navigation background always uses the "_o" variant.
			if (imagepath.Contains("BluetoothNavigationBackground") == true)
			{
				if (tmpip.Contains("_o.") == false)
				{
					tmpip = tmpip.Replace(".jpg","_o.jpg");
					tmpip = tmpip.Replace(".png","_o.png");
				}
			}

			if (File.Exists(tmpip))
			{
				data = File.ReadAllBytes(tmpip);
			}
		}

		if (data == null)
		{
			// Fallback in the challenge folder through GetRightImageFile. For text without an
			// audio guide on wide screens, "_0" is tried first and "_o" is used when the "_0" file
			// is missing.
			tmpip = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;
			if (imagepath.Contains("BluetoothNavigationBackground") == true)
			{
				tmpip = overallinterface.GetRightImageFile(tmpip,"StoryBoardButtonTextBackground_o");

				if ((float)Screen.width / (float)Screen.height >= 0.69f)
				{
					if (tmpip.Contains("_o.") == false && tmpip.Contains("_0.") == false)
					{
						tmpip = tmpip.Replace(".jpg","_o.jpg");
						tmpip = tmpip.Replace(".png","_o.png");
					}
				}
			}
			else if (testtext.Length > 0)
			{
				if (File.Exists(audioguidepath) == false)
				{
					tmpip = overallinterface.GetRightImageFile(tmpip,"StoryBoardButtonTextBackground");
					if ((float)Screen.width / (float)Screen.height >= 0.69f)
					{
						if (tmpip.Contains("_o") == false && tmpip.Contains("_0") == false)
						{
							tmpip = tmpip.Replace(".jpg","_0.jpg");
							tmpip = tmpip.Replace(".png","_0.png");

							if (File.Exists(tmpip) == false)
							{
								tmpip = tmpip.Replace("_0","_o");
							}
						}
					}
				}
				else
				{
					tmpip = overallinterface.GetRightImageFile(tmpip,"StoryBoardButtonTextBackground_o");
				}
			}
			else if (File.Exists(audioguidepath) == true)
			{
				tmpip = overallinterface.GetRightImageFile(tmpip,"StoryBoardButtonTextBackground_o");
			}
		    else
			{
				tmpip = overallinterface.GetRightImageFile(tmpip,"StoryBoardButtonTextBackground_o");
			}
			tmpip = overallinterface.MakeSureExistingDirectoryMatchesPath(tmpip);

			if (File.Exists(tmpip))
			{
				data = File.ReadAllBytes(tmpip);
			}
		}

		// A loaded image is registered in texturestack under its path and shown on the text
		// background. With no file, that panel is hidden.
		if (data != null)
		{
			texturebot.LoadImage (data);
			texturebot.wrapMode = TextureWrapMode.Clamp;
			texturestack.TextureStackAdd(texturebot,tmpip);
			bgscroll.GetComponent<Renderer> ().material.SetTexture ("_MainTex", texturebot);
		}
		else
		{
			bgscroll.SetActive (false);
		}

		SetButtons ();

		data = null;


		// Starts both scroll-ins and then loads the media, after the background and text panel are
		// in place.
		upperscroll.scrollinnow = true;
		upperscroll.scrollblock = false;

		centerscroll.scrollinnow = true;
		centerscroll.scrollblock = false;
		
		StartCoroutine("LoadSound");
		
		// Outside preview pages, the next button loads its "StoryBoardButton" image.
		if (isPreviewPage == false)
		{
			LoadGameImage tmpscript = next_button.GetComponent<LoadGameImage>();
			tmpscript.imageName = "StoryBoardButton";
			tmpscript.LoadTheTexture();
		}

		// Fades col from 1 to 0 by 0.03 * fixedDeltaTime * 60 every 0.03 s. With a fixedDeltaTime
		// of 0.02 that is 0.036 per step, about 28 steps.
		col = 1.0f;
		while (col > 0)
		{
			col -= 0.03f * Time.fixedDeltaTime * 60.0f;
			if (col < 0f)
			{
				col = 0.0f;
			}
			yield return new WaitForSeconds(0.03f);
		}
	}

    /// <summary>
    /// Converts "r,g,b,a" in the 0-255 range to a Color; "255,128,0,255" gives (1, 0.502, 0, 1). A
    /// part that fails to parse becomes 0, and the text needs at least four comma-separated parts
    /// or the array index throws.
    /// </summary>
    public static Color ColorFromText(string colorString)
    {
        string[] tmpA = colorString.Split(',');

        float r;
        float.TryParse(tmpA[0], out r);

        float g;
        float.TryParse(tmpA[1], out g);

        float b;
        float.TryParse(tmpA[2], out b);

        float a;
        float.TryParse(tmpA[3], out a);

        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

	/// <summary>
	/// Returns 1 only when the treasure node has TreasureChallenge/ChallengeLocations, and 0 when
	/// any level is missing or the lookup throws. NextScene2 maps 0 to the GPS target map and 1 to
	/// the beacon scene.
	/// </summary>
	public static int GetTreasureMapType()
	{
		if (overallinterface.treasurenode == null)
		{
			return 0;
		}

		XmlNode tmpnode = null;
		try
		{
			tmpnode = overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
		}
		catch
		{
			tmpnode = null;	
		}		
		
		if (tmpnode == null)
		{
			return 0;
		}

		XmlNode tmpnode2 = null;

		try
		{
			tmpnode2 = tmpnode.SelectSingleNode("ChallengeLocations");
		}
		catch
		{
			tmpnode2 = null;	
		}
		
		if (tmpnode2 == null)
		{
			return 0;
		}

		return 1;
	}

	/// <summary>
	/// Finds the current challenge by one running index across all routes in document order. With
	/// routes of 3 and 2 challenges, index 4 is the second challenge of the second route. The index
	/// reached is compared with "current_challengenr".
	/// </summary>
	public static int GetTargetMapType()
	{
		int i = 0;
		int ret = 0;
		
		foreach(XmlNode product in overallinterface.challengeroutes)
		{
			foreach(XmlNode productItem in product.SelectSingleNode("Challenges"))
			{
				if (i == bufferme.GetInt("current_challengenr",0))
				{

					XmlNode tmpnode = null;
					try
					{
						tmpnode = productItem.SelectSingleNode("ChallengeLocations/ChallengeLocation");
					}
					catch
					{
						tmpnode = null;	
					}
					
					if (tmpnode != null)
					{
						// A Bluetooth location returns 1 and stores its screen theme, text, image
						// and beacon ids for the target scene. Any other case deletes
						// "bluetoothscreenuid" so no earlier beacon is reused. An index past the
						// end returns 0 and changes no keys.
						if ((tmpnode.Attributes.GetNamedItem("xsi:type").Value == "BluetoothLocation"))
						{
							ret = 1;
							
							bufferme.SetString("bluetoothscreentheme",tmpnode.Attributes.GetNamedItem("BluetoothSearchImageLayoutStyle").Value);
							bufferme.SetString("bluetoothscreentext",MyExtensions.SelectSingleNode_InnterText(tmpnode,"Text", "<Text> not found"));
							bufferme.SetString("bluetoothscreenpath",MyExtensions.SelectSingleNode_InnterText(tmpnode,"BluetoothSearchImage", "<BluetoothSearchImage> not found"));

							tmpnode = null;
							try
							{
								tmpnode = productItem.SelectSingleNode("ChallengeLocations/ChallengeLocation/Ids/BluetoothId");
							}
							catch
							{
								tmpnode = null;	
							}
							
							
							if (tmpnode != null)
							{
								bufferme.SetString("bluetoothscreenuid",tmpnode.Attributes.GetNamedItem("Uuid").Value);
								bufferme.SetString("bluetoothscreenminor",tmpnode.Attributes.GetNamedItem("Minor").Value);
								bufferme.SetString("bluetoothscreenmajor",tmpnode.Attributes.GetNamedItem("Major").Value);
								bufferme.SetString("bluetoothscreenaccurency",tmpnode.Attributes.GetNamedItem("RequiredAccuracy").Value);
							}
							else
							{
								bufferme.DeleteKey("bluetoothscreenuid");
							}
						}
						else
						{
							bufferme.DeleteKey("bluetoothscreenuid");
						}
					}
					else
					{
						bufferme.DeleteKey("bluetoothscreenuid");
					}

					return ret;
				} 
				i++;
			}
		}
		return ret;
	}

	/// <summary>
	/// Starts from the global NoLocation value. A challenge attribute of "true" turns it on, but
	/// the attribute cannot turn off a global true.
	/// </summary>
	void TryAndFindNoLocation()
	{
		MyNoLocation = overallinterface.NoLocation;
		XmlNode tmpnode;
		try
		{
			tmpnode = overallinterface.challenge.Attributes.GetNamedItem("NoLocation");
		}
		catch
		{
			tmpnode = null;	
		}	
		
		if (tmpnode != null)
		{
			if (tmpnode.InnerText == "true")
			{
				MyNoLocation = true;
			}
		}
	}

	/// <summary>
	/// Selects and lays out the current storyboard page. It returns false when it has already
	/// opened another scene, and true after setting the text and starting LoadImage. The didit flag
	/// enforces the source priority: end-of-challenge reward, end-of-game reward, treasure,
	/// challenge, route, then game.
	/// </summary>
	bool FillGameDetails()
	{
	overallinterface.FillInChallengeNodeFromChallengeNr (-1);

		// Stays true except for the end-of-game storyboard, where treasure messages must not
		// replace the page text.
		bool invertscreenshot = true;

		bool didit = false;
		if (didit == false){
			if (EOChallengeStoryboard)
			{
				GetTopXML (false,"RewardStoryBoard");
				didit = true;
			}
		}
	
		if (didit == false){
			if (EOGameStoryboard)
			{
				GetTopXML (true,"EndOfGameRewardStoryBoard");
				invertscreenshot = false;
				didit = true;
			}
		}

		if (didit == false)
		{
			if ((bufferme.HasKey("treasurehint") == true) || (bufferme.HasKey("treasure_hunt") == true))
			{
				if (bufferme.HasKey("treasure_hunt") == true)
				{
					GetTopXML(true,"TreasureSearchStoryBoard",null,true);
				}
				else
				{
					GetTopXML(true,"HintPageStoryBoard",null,true);
				}
				didit = true;
			}
		}

		if (didit == false){
			if (bufferme.HasKey("current_challenge_json"))
			{

				int currentchallengeid = bufferme.GetInt("current_challengenr",0);
				int storylistid = 0;
				// Uses the same running challenge index as GetTargetMapType.
				// AutoAdvanceToNextChallenge is read from a route only when the current challenge
				// is that route's first one; a missing attribute or "false" means false.
				foreach(XmlNode product in overallinterface.challengeroutes)
				{
					
					if (storylistid == currentchallengeid)
					{
						overallinterface.AutoAdvanceToNextChallenge = false;
						if (product.Attributes.GetNamedItem("AutoAdvanceToNextChallenge") != null)
						{
							if (product.Attributes.GetNamedItem("AutoAdvanceToNextChallenge").Value == "false")
							{
								overallinterface.AutoAdvanceToNextChallenge = false;
							}
							else
							{
								overallinterface.AutoAdvanceToNextChallenge = true;
							}
						}
					}

					foreach(XmlNode productItem in product.SelectSingleNode("Challenges"))
					{	
						if (storylistid == currentchallengeid)
						{
							overallinterface.challenge = productItem;
						} 
						storylistid++;
					}
				}

				TryAndFindNoLocation ();

// PointsOnSuccess and PointsOnFail are parsed from the challenge attributes when those attributes
// exist.
XmlNode tmp1 = overallinterface.challenge.Attributes.GetNamedItem("PointsOnSuccess");
if (tmp1 != null)
{
string tmpstr = tmp1.Value;
int.TryParse(tmpstr,out PointsOnSuccess);
}
XmlNode tmp2 = overallinterface.challenge.Attributes.GetNamedItem("PointsOnFail");
if (tmp2 != null)
{
	string tmpstr = tmp2.Value;
	int.TryParse(tmpstr,out PointsOnFail);
}




				mychallengehasapreview = TestTopXML("ChallengeStoryBoard");

				GetTopXML(false,"ChallengeStoryBoard");
				didit = true;
			}
		}

		
		if (didit == false){

			if (bufferme.HasKey("current_route_json"))
			{
				int i = bufferme.GetInt("current_challengenr",0);
				int ii = 0;
				bool skipStoryBoard = false;
				XmlNode tmpnode = null;

				mychallengehasapreview = TestTopXML("ChallengeStoryBoard");
				// A forced preview with preview pages shows only the challenge's preview pages.
				// The page index resets to 0 only on first entry into preview mode.
				if ((forcepreviewload == true) && (mychallengehasapreview == true))
				{
					if (isPreviewPage == false)
					{
						bufferme.SetInt("current_storyboard_page",0);
					}
					isPreviewPage = true;
					GetTopXML(false,"ChallengeStoryBoard");
				}
				else
				{
					foreach(XmlNode product in overallinterface.challengeroutes)
					{
						// True only for the first challenge of each route, so a RouteStoryBoard
						// appears only when the current challenge opens its route.
						bool trucbool = true;
						tmpnode = null;
						try
						{
							tmpnode = product.SelectSingleNode("RouteStoryBoard");
						}
						catch
						{
							tmpnode = null;	
						}

						foreach(XmlNode productItem in product.SelectSingleNode("Challenges"))
						{	
							if (ii == i)
							{
								if ((trucbool == true) && (tmpnode != null))
								{
									GetTopXML(false,"RouteStoryBoard",product);
									skipStoryBoard = true;
									break;
								}
							else if (mychallengehasapreview == true)
								{
									forcepreviewload = true;
									if (isPreviewPage == false)
									{
										bufferme.SetInt("current_storyboard_page",0);
									}
									isPreviewPage = true;
	
									GetTopXML(false,"ChallengeStoryBoard");
									break;
								}

								// With no route storyboard and no preview, the player goes
								// straight to the target scene and the method returns false. A
								// saved answer (anything other than "-1") uses OpenScene;
								// otherwise OpenNextSceneQuick with the map as the second scene.
								if (trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr",0)) != "-1")
								{
									globalescenefader.dontscreenshot = true;
									globalescenefader.ForceBlack = true;
									int treasurecheck = GetTargetMapType();
									switch (treasurecheck)
									{
									case 0:
										if (overallinterface.geomap == false)
										{
											overall.OpenScene ("game_gps_targetmap");
										} 
										else 
										{
										 		overall.OpenScene ("game_gps_targetmap");
										}
										break;
									case 1:
										if (overallinterface.geomap == false)
										{
											overall.OpenScene ("game_target_ebeacon");
										} 
										else 
										{
											overall.OpenScene ("game_target_ebeacon");
										}
										break;
									}
								}
								else
								{
									globalescenefader.dontscreenshot = true;
									globalescenefader.ForceBlack = true;
									int treasurecheck = GetTargetMapType();
									switch (treasurecheck)
									{
									case 0:
										if (overallinterface.geomap == false)
										{
											overall.OpenNextSceneQuick("game_gps_targetmap","game_challengemap");
										} 
										else 
										{
											overall.OpenNextSceneQuick("game_gps_targetmap","game_gps_globalmap");
										}
										globalescenefader.dontscreenshot = true;
										globalescenefader.ForceBlack = true;
										break;
									case 1:
										if (overallinterface.geomap == false)
										{
											overall.OpenNextSceneQuick("game_target_ebeacon","game_challengemap");
										} 
										else 
										{
											overall.OpenNextSceneQuick("game_target_ebeacon","game_gps_globalmap");
										}
										globalescenefader.dontscreenshot = true;
										globalescenefader.ForceBlack = true;
										break;
									}
								}
								return false;
							} 
							ii++;
							trucbool = false;
						}
						if (skipStoryBoard == true)
						{
							break;
						}
					}

					// tmpnode holds the RouteStoryBoard lookup of the last route examined. When it
					// is null outside preview mode, there is nothing to show and the target map
					// opens.
					if ((tmpnode == null) && (isPreviewPage == false))
					{
						globalescenefader.dontscreenshot = true;
						globalescenefader.ForceBlack = true;
						switch (GetTargetMapType())
						{
						case 0:
							if (overallinterface.geomap == false)
							{
								overall.OpenNextScene("game_gps_targetmap","game_challengemap");
							} 
							else 
							{
								overall.OpenNextScene("game_gps_targetmap","game_gps_globalmap");
							}
							break;
						case 1:
							if (overallinterface.geomap == false)
							{
								overall.OpenNextScene("game_target_ebeacon","game_challengemap");
							} 
							else 
							{
								overall.OpenNextScene("game_target_ebeacon","game_gps_globalmap");
							}
							break;
						}
						return false;
					}
				}
			}
			else
			{
				GetTopXML (true,"GameStoryBoard");
			}

		}

		// A storyboard marked show-once that was already seen is skipped with a quick transition;
		// on the first view the key is written.
		if (ShowOnlyOnce == true)
		{
			if (bufferme.HasKey(oncesavename))
			{
				
				globalescenefader.dontscreenshot = true;
				globalescenefader.ForceBlack = true;
				NextScene1 ();
				NextScene2 (true);
				return false;
			}
			else
			{
				bufferme.SetInt(oncesavename,1);
			}
		}
		
		// GetTopXML leaves both nodes null when the page index is past the last page or every page
		// is a preview page, so routing moves on.
		if ((mynode == null) || (mystoryboard == null))
		{
			globalescenefader.dontscreenshot = true;
			globalescenefader.ForceBlack = true;
			NextScene1 ();
			NextScene2 (true);
			return false;
		}

		int pagescount = 0;
		
		// The page count stored for StoryBoardSkipCurrentPage. In preview mode only Pages with
		// IsPreviewPage "true" count: four pages with one preview page count as 1 instead of 4.
		foreach (XmlNode tmpstorynode in mystoryboard.ChildNodes)
		{
			if (tmpstorynode.Name == "Pages")
			{
				if (isPreviewPage == true)
				{
					XmlNode tmppreviewnode = null;
					try
					{
						tmppreviewnode = tmpstorynode.SelectSingleNode("IsPreviewPage");
					}
					catch
					{
						tmppreviewnode = null;
					}
					
					if (tmppreviewnode != null)
					{
						if (tmppreviewnode.InnerText == "true")
						{
							pagescount++;
						}
					}
				}
				else
				{
					pagescount++;
				}
			}

		}
		bufferme.SetInt("current_storyboard_pagescount", pagescount);
		
		GameObject tmpscrollfather = GameObject.Find ("top_anchor");
		tmpscrollfather = Helper.FindInChildren (tmpscrollfather, "inner_anchor");

		upperscroll = tmpscrollfather.GetComponent<game_storyboard_scrollin>();

		TextMesh tmp_text = Helper.FindInChildren(tmpscrollfather, "text").GetComponent<TextMesh>();
		XmlNode tmpnode2;
		try
		{
			// The page title comes from its Title attribute, or is empty when the attribute is
			// missing.
			tmpnode2 = mynode.Attributes.GetNamedItem("Title");
		}
		catch
		{
			tmpnode2 = null;	
		}		
		
		string tmpone;
		if (tmpnode2 != null)
		{	
			tmpone = tmpnode2.Value; }
		else
		{
			tmpone = string.Empty;
		}

		wraptextmesh.TryWrap(tmp_text.gameObject,tmpone,false);
		tmp_text.color = titletextcolor;

		tmpscrollfather = GameObject.Find ("center_anchor");
		tmpscrollfather = Helper.FindInChildren (tmpscrollfather, "inner_anchor");

		textpanel = Helper.FindInChildren (tmpscrollfather, "stretchchild");

		centerscroll = tmpscrollfather.GetComponent<game_storyboard_scrollin>();

		tmpscrollfather = Helper.FindInChildren (tmpscrollfather, "textstypes");

		textrest = tmpscrollfather;


		float screenratio = (float)Screen.width / (float)Screen.height;

		// Picks one of three text containers. The Bluetooth variant is squashed by 0.5633803 /
		// screenratio, times 0.95 when below 0.99. At ratio 0.75 that gives 0.7136 and y = -0.009
		// - 0.2 * 0.2864 = -0.0663. Ratios of 0.69 and above use textdetect3, and narrower screens
		// use textdetect.
		if (imagepath.Contains("BluetoothNavigationBackground") == true)
		{
			game_storyboard_scrollin.scrolloverride_videoguide = true;
			Helper.FindInChildren(tmpscrollfather, "textdetect").SetActive(false);
			Helper.FindInChildren(tmpscrollfather, "textdetect3").SetActive(false);
			tmpscrollfather = Helper.FindInChildren(tmpscrollfather, "textdetect2");
			tmpscrollfather.SetActive(true);

			Vector3 tmpscale = tmpscrollfather.transform.localScale;
			float tmpscale2 = 0.5633803f / screenratio;
			if (tmpscale2 < 0.99f)
			{
				tmpscale2 *= 0.95f;
			}

			tmpscale.y = tmpscale.y * tmpscale2;
			tmpscrollfather.transform.localScale = tmpscale;

			tmpscale = tmpscrollfather.transform.localPosition;
			tmpscale.y = -0.009f - (0.2f * (1f - tmpscale2));
			tmpscrollfather.transform.localPosition = tmpscale;

		} 
		else if (screenratio >= 0.69f)
		{
			Helper.FindInChildren(tmpscrollfather, "textdetect").SetActive(false);
			Helper.FindInChildren(tmpscrollfather, "textdetect2").SetActive(false);
			tmpscrollfather = Helper.FindInChildren(tmpscrollfather, "textdetect3");
			tmpscrollfather.SetActive(true);
		}
		else
		{
			Helper.FindInChildren(tmpscrollfather, "textdetect2").SetActive(false);
			Helper.FindInChildren(tmpscrollfather, "textdetect3").SetActive(false);	
			tmpscrollfather = Helper.FindInChildren(tmpscrollfather, "textdetect");
			tmpscrollfather.SetActive(true);
		}
		tmp_text = Helper.FindInChildren(tmpscrollfather, "text").GetComponent<TextMesh>();
		testtext = overallinterface.GetMyInnerTextFromRootNode("Text",mynode);

		// Treasure hint and search pages show localized messages instead of the page text, except
		// on the end-of-game storyboard.
		if (invertscreenshot == true)
		{
			if (bufferme.HasKey("treasurehint") == true)
			{

				testtext = localization.GetTextWithKey("TREASURE_HINT_MESSAGE", true);
			}
			if (bufferme.HasKey("treasure_hunt") == true)
			{
				testtext = localization.GetTextWithKey("TREASURE_SEARCH_MESSAGE", true);
			}
		}

	    // A 360 image with at most one character of text lowers the activation sprite to y
	    // -0.1413.
	    if ((my360image != null) && (my360image.activeInHierarchy == true) && (testtext.Length <= 1))
		{
				GameObject tmp360sprite = GameObject.Find("center_anchor");
			if (tmp360sprite != null)
			{
				tmp360sprite = Helper.FindInChildren(tmp360sprite, "360_activationsprite");
				if (tmp360sprite != null)
				{
					Vector3 tmpv3 = tmp360sprite.transform.localPosition;
					tmpv3.y = -0.1413f;
					tmp360sprite.transform.localPosition = tmpv3;
				}
			}
		}

		Renderer rend1 = tmp_text.gameObject.GetComponent<Renderer>();
		
		GameObject centerpiece;
		
		centerpiece = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find ("center_anchor"),"inner_anchor"),"stretchchild2");
		centerpiece.SetActive(true);

		
		rend1.material.SetColor ("_Color", bodytextcolor);
		
		// Empty text wraps two spaces and hides the center panel.
		if (testtext != null)
		{
			if (testtext.Length > 0)
			{
                wraptextmesh.TryWrap(tmp_text.gameObject, testtext, true);
			}
			else
			{
                wraptextmesh.TryWrap(tmp_text.gameObject, "  ", true);
				centerpiece.SetActive(false);
			}
		}
		tmp_text.color = bodytextcolor;


		game_scrollstoryboardtext.gettextheight = false;

		upperscroll.scrollinnow = true;
		upperscroll.scrollblock = false;
		centerscroll.scrollinnow = true;
		centerscroll.scrollblock = false;

 		// Started last so that LoadImage sees testtext, the scroll controllers and the chosen text
 		// container.
 		StartCoroutine("LoadImage");

		return true;
	}


	/// <summary>
	/// Reports whether the current challenge's named storyboard has at least one Pages child whose
	/// IsPreviewPage text is exactly "true".
	/// </summary>
	bool TestTopXML(string xmlname)
	{
		XmlNode tmpnode = null;
		
		try
		{
			tmpnode = overallinterface.challenge.SelectSingleNode(xmlname);
		}
		catch
		{
			tmpnode = null;	
		}
		
		if (tmpnode != null)
		{
			foreach (XmlNode tmpstorynode in tmpnode.ChildNodes)
			{
				if (tmpstorynode.Name == "Pages")
				{
					XmlNode tmppreviewnode = null;
					try
					{
						tmppreviewnode = tmpstorynode.SelectSingleNode("IsPreviewPage");
					}
					catch
					{
						tmppreviewnode = null;
					}
					
					if (tmppreviewnode != null)
					{
						if (tmppreviewnode.InnerText == "true")
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Finds the named storyboard under father, the root node or the current challenge, and fills
	/// mystoryboard, mynode, the text colors, the flags and the media paths for the current page.
	/// Both nodes are left null when nothing should be shown.
	/// </summary>
	void GetTopXML(bool rootnode, string xmlname, XmlNode father = null, bool forcethemeroot = false)
	{
		bool ami360now = false;

		mynode = null;
		bool dobreak = false;
		tmpnode = null;
		
		if (father != null)
		{
			try
			{
				tmpnode = father.SelectSingleNode(xmlname);
			}
			catch
			{
				tmpnode = null;	
			}	
		}
		else
		{
			if (rootnode == true)
			{
				try
				{
					tmpnode = overallinterface.rootnode.SelectSingleNode(xmlname);
				}
				catch
				{
					tmpnode = null;	
				}	
			}
			else
			{
				try
				{
					tmpnode = overallinterface.challenge.SelectSingleNode(xmlname);
				}
				catch
				{
					tmpnode = null;	
				}	
			}
		}

		videoguidepath = string.Empty;

		if (tmpnode != null)
		{
			mystoryboard = tmpnode;
			
			XmlNode tmpaudionode = null;
			XmlNode tmpaudionode2 = null;
			XmlNode tmpaudionode3 = null;

			#region loct

			XmlNode tmpattributesekot = null;
			try
			{
				tmpattributesekot = tmpnode.Attributes.GetNamedItem("TitleColor");
			}
			catch
			{
				tmpattributesekot = null;
			}
			
			string tmpcolstr;
			if (tmpattributesekot != null)
			{
				tmpcolstr = tmpattributesekot.Value;
				titletextcolor = ColorFromText (tmpcolstr);
			}

			// A missing color, or one with alpha 0 such as "0,0,0,0", falls back to the
			// overallinterface default.
			if ((tmpattributesekot == null) || (titletextcolor.a == 0f)){
				titletextcolor = overallinterface.DefaultSBTitleColor;}

			overallinterface.titletextcolor = titletextcolor;

			XmlNode tmpattributesekot2 = null;
			try
			{
				tmpattributesekot2 = tmpnode.Attributes.GetNamedItem("TextColor");
			}
			catch
			{
				tmpattributesekot2 = null;
			}
			
			string tmpcolstr2;
			if (tmpattributesekot2 != null)
			{
				tmpcolstr2 = tmpattributesekot2.Value;
				bodytextcolor = ColorFromText (tmpcolstr2);
			}

			
			if ((tmpattributesekot2 == null) || (bodytextcolor.a == 0f)){
				bodytextcolor = overallinterface.DefaultSBTextColor;}
			
			#endregion

			// Both attributes must exist on the storyboard node. Any value other than "false"
			// turns the option on.
			if (tmpnode.Attributes.GetNamedItem("ShowOnlyOnce").Value == "false")
			{
					ShowOnlyOnce = false;
			} else {
				ShowOnlyOnce = true;
			}

			if (tmpnode.Attributes.GetNamedItem("LoopAudio").Value == "false")
			{
					Audioloop = false;
			} else {
					Audioloop = true;
			}

			int myint = 0;

			if (bufferme.HasKey("current_route_json") == false)
			{
				// The page counts below decide the last valid index. Here all Pages are counted
				// and the stored page index is left as it is.
				if (SkippedPreviewCall == true && MyNoLocation == true)
				{
					int tmppagecount = 0;
					foreach (XmlNode tmpstorynode in tmpnode.ChildNodes)
					{
						if (tmpstorynode.Name == "Pages")
						{
							myint++;
						}
					}
					
					if(bufferme.GetInt("current_storyboard_page",0) < tmppagecount)
					{
						bufferme.SetInt ("current_storyboard_page", tmppagecount);
					}
				}
				else
				{
					// Outside a route, preview pages are skipped: tmppagecount becomes one past
					// the last preview page, and the index is raised to at least that. Pages
					// [preview, preview, normal] start at index 2. dobreak stays true only when
					// every page is a preview page.
					int tmppagecount = 0;
					
					dobreak = true;		
					foreach (XmlNode tmpstorynode in tmpnode.ChildNodes)
					{
						if (tmpstorynode.Name == "Pages")
						{
							XmlNode tmppreviewnode = null;
							try
							{
								tmppreviewnode = tmpstorynode.SelectSingleNode("IsPreviewPage");
							}
							catch
							{
								tmppreviewnode = null;
							}
							
							if (tmppreviewnode != null)
							{
								if (tmppreviewnode.InnerText == "true")
								{
									tmppagecount = myint + 1;
								}
								else
								{
									dobreak = false;
								}
							}
							else
							{
								dobreak = false;
							}
							myint++;
						}
					}
					
					if(bufferme.GetInt("current_storyboard_page",0) < tmppagecount)
					{
						bufferme.SetInt ("current_storyboard_page", tmppagecount);
					}
				}
			}
			else
			{
				// In a route, all pages are counted and the stored index is left as it is.
				int tmppagecount = 0;
				
				foreach (XmlNode tmpstorynode in tmpnode.ChildNodes)
				{
					if (tmpstorynode.Name == "Pages")
					{
						myint++;
					}
				}
				
				if(bufferme.GetInt("current_storyboard_page",0) < tmppagecount)
				{
					bufferme.SetInt ("current_storyboard_page", tmppagecount);
				}
			}

			// An index at or past the page count means the storyboard is finished.
			if(bufferme.GetInt("current_storyboard_page",0) >= myint)
			{
				mystoryboard = null;
				mynode = null;
				return;
			}


			myint = 0;
			// Selects the Pages element at the stored index and looks up its per-page media nodes.
			foreach (XmlNode tmpstorynode in tmpnode.ChildNodes)
			{
				if (tmpstorynode.Name == "Pages")
				{
					if (myint == bufferme.GetInt("current_storyboard_page",0))
					{
						mynode = tmpstorynode;

						button_url_moredetails.myxml = mynode;

						try
						{
							tmpaudionode = mynode.SelectSingleNode("StoryBoardAudio");
						}
						catch
						{
							tmpaudionode = null;	
						}

						try
						{
							tmpaudionode2 = mynode.SelectSingleNode("AudioGuide");
						}
						catch
						{
							tmpaudionode2 = null;	
						}

						try
						{
							tmpaudionode3 = mynode.SelectSingleNode("VideoGuide");
						}
						catch
						{
							tmpaudionode3 = null;	
						}
		
						XmlNode test666;
						try
						{
							test666 = mynode.SelectSingleNode("StoryBoardImage");
						}
						catch
						{
							test666 = null;	
						}


						// An ARFile value longer than three characters saves the page index and
						// the folder path, then copies three fixed-name .xml, .dat and .png files
						// from that folder into persistentDataPath, overwriting them. File.Copy
						// throws when a source file is missing.
						string test007 = overallinterface.GetMyInnerTextFromRootNode("ARFile",mynode);
						if (test007 != null)
						{
							if (test007.Length > 3)
							{
								bufferme.SetInt("AR_SBPage_Save_current_storyboard_page",bufferme.GetInt("current_storyboard_page",0));
								string tmptmpath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + test007.Replace("\\","/");
								bufferme.SetString ("AR_SBPage_filename",tmptmpath);
								
								
								File.Copy(tmptmpath + "/Taltano.xml",Application.persistentDataPath + "/Taltano.xml",true);
								File.Copy(tmptmpath + "/Taltano.dat",Application.persistentDataPath + "/Taltano.dat",true);
								File.Copy(tmptmpath + "/Taltano.png",Application.persistentDataPath + "/Taltano.png",true);
								
								AugmenterRealityPage = true;
					}}

						// Image360 is read only when the page has a StoryBoardImage node.
						if (test666 != null)
						{
							string test188 = overallinterface.GetMyInnerTextFromRootNode("Image360",mynode);
						if (test188 == "true")
							{
							ami360now = true;

							}}

						// A missing or very short image name switches to the Bluetooth navigation
						// background in the challenge folder, resolved through texturestack.
						if ((test666 == null) || (test666.InnerText.Length < 3))
						{
							imagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/BluetoothNavigationBackground.png";
							imagepath = texturestack.LoadTextureGetPath(imagepath);

						} else if (test666 != null)
						{
							imagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + test666.InnerText;
							imagepath = imagepath.Replace("\\","/");
						}
						else
						{
							imagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/StoryBoardImage.png";
						}
						imagepath = overallinterface.MakeSureExistingDirectoryMatchesPath(imagepath);
						// and now we are ready to show it
						break;
					}

					myint++;
				}
			}

	
			// Media nodes missing on the page fall back to those on the storyboard itself.
			if (tmpaudionode == null)
			{
				try
				{
					tmpaudionode = tmpnode.SelectSingleNode("StoryBoardAudio");
				}
				catch
				{
					tmpaudionode = null;	
				}
			}

			if (tmpaudionode2 == null)
			{
				try
				{
					tmpaudionode2 = tmpnode.SelectSingleNode("AudioGuide");
				}
				catch
				{
					tmpaudionode2 = null;	
				}
			}
			
			if (tmpaudionode3 == null)
			{
				try
				{
					tmpaudionode3 = tmpnode.SelectSingleNode("VideoGuide");
				}
				catch
				{
					tmpaudionode3 = null;	
				}
			}

			// Without a StoryBoardAudio node, the sound path comes from an existing image:
			// ".../StoryBoardImage.png" becomes ".../StoryBoardAudio.mp3".
			if (tmpaudionode != null)
			{
					soundpath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + tmpaudionode.InnerText;
					soundpath = soundpath.Replace("\\","/");
					soundpath = overallinterface.MakeSureExistingDirectoryMatchesPath(soundpath);
			} 
			else if (File.Exists(imagepath) && !(imagepath.Contains("BluetoothNavigationBackground")))
			{
					soundpath = imagepath;
					soundpath = soundpath.Replace("StoryBoardImage.png","StoryBoardAudio.mp3");
					soundpath = soundpath.Replace("StoryBoardImage.jpg","StoryBoardAudio.mp3");
					soundpath = overallinterface.MakeSureExistingDirectoryMatchesPath(soundpath);
			}

			// Audio-guide path order: the AudioGuide node; then the image name with
			// "StoryBoardImage" replaced by "AudioGuide.mp3"; then the StoryBoardAudio node with
			// "StoryBoardAudio" renamed to "AudioGuide".
			if (tmpaudionode2 != null)
			{
				audioguidepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + tmpaudionode2.InnerText;
				audioguidepath = audioguidepath.Replace("\\","/");
				audioguidepath = overallinterface.MakeSureExistingDirectoryMatchesPath(audioguidepath);
			} 
			else if (File.Exists(imagepath) && !(imagepath.Contains("BluetoothNavigationBackground")))
			{
					audioguidepath = imagepath;
					audioguidepath = audioguidepath.Replace("StoryBoardImage.png","AudioGuide.mp3");
					audioguidepath = audioguidepath.Replace("StoryBoardImage.jpg","AudioGuide.mp3");
					audioguidepath = overallinterface.MakeSureExistingDirectoryMatchesPath(audioguidepath);
			} 
			else if (tmpaudionode != null)
			{
				audioguidepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + tmpaudionode.InnerText;
				audioguidepath = audioguidepath.Replace("\\","/");
				audioguidepath = audioguidepath.Replace("StoryBoardAudio","AudioGuide");
				audioguidepath = overallinterface.MakeSureExistingDirectoryMatchesPath(audioguidepath);
			}

if (skipvideoguide == true)
{
	videoguidepath = string.Empty;
}
else
{

			// Video path order: the VideoGuide node; then "VideoGuide.mp4" next to the image; then
			// "VideoGuide360.mp4". The path is kept only when the file exists, which also turns on
			// the video scroll override.
			if (tmpaudionode3 != null)
			{
				videoguidepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + tmpaudionode3.InnerText;
				videoguidepath = videoguidepath.Replace("\\","/");
				videoguidepath = overallinterface.MakeSureExistingDirectoryMatchesPath(videoguidepath);
			} else if ((File.Exists(videoguidepath) == false) && !(imagepath.Contains("BluetoothNavigationBackground")))
			{
				videoguidepath = imagepath;
				videoguidepath = videoguidepath.Replace("StoryBoardImage.png","VideoGuide.mp4");
				videoguidepath = videoguidepath.Replace("StoryBoardImage.jpg","VideoGuide.mp4");
				videoguidepath = overallinterface.MakeSureExistingDirectoryMatchesPath(videoguidepath);
				
				if ((File.Exists(videoguidepath) == false) && !(imagepath.Contains("BluetoothNavigationBackground")))
				{
					videoguidepath = imagepath;
					videoguidepath = videoguidepath.Replace("StoryBoardImage.png","VideoGuide360.mp4");
					videoguidepath = videoguidepath.Replace("StoryBoardImage.jpg","VideoGuide360.mp4");
					videoguidepath = overallinterface.MakeSureExistingDirectoryMatchesPath(videoguidepath);
				}
				
			} 

				if (File.Exists(videoguidepath) == true)
				{
					
					game_storyboard_scrollin.scrolloverride_videoguide = true;
				}
				else
				{
					
					videoguidepath = string.Empty;
				}
				}

			// A path containing "360.", such as "VideoGuide360.mp4", marks the video as 360.
			if (videoguidepath.Contains("360."))
			{
				ami360 = true;
			}
			else
			{
				ami360 = false;
			}

		}

		// Treasure pages take a theme image from the game root folder named after the storyboard,
		// as .png and then .jpg. If the current image path contains "hintstoryboard" in any case,
		// "HintStoryBoard" is tried and then "HintStoryboard".
		if (forcethemeroot == true)
		{
			string themename = xmlname;
			bool storyboardnewname = false;

            if (imagepath.ToLower().Contains("hintstoryboard") == true)
            {
                themename = "HintStoryBoard";
                storyboardnewname = true;
            }


			string themepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/"+themename+".png";
			if (File.Exists(themepath) == true)
			{
				imagepath = themepath;
				storyboardnewname = false;
			}
			else
			{
				themepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/"+themename+".jpg";
				if (File.Exists(themepath) == true)
				{
					imagepath = themepath;
					storyboardnewname = false;
				}
			}


			if (storyboardnewname == true)
			{

                themename = "HintStoryboard";

				themepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/"+themename+".png";
				if (File.Exists(themepath) == true)
				{
					imagepath = themepath;
					storyboardnewname = false;
				}
				else
				{
					themepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/"+themename+".jpg";
					if (File.Exists(themepath) == true)
					{
						imagepath = themepath;
						storyboardnewname = false;
					}
				}
			}
		}

		// The show-once key is built only when a page was found, and before dobreak can clear the
		// nodes.
		if ((mynode != null) && (mystoryboard != null)) 
		{
			oncesavename = "x" + xmlname + imagepath;
			oncesavename = oncesavename.Replace("/",string.Empty);
		}

		if (dobreak == true)
		{
			mystoryboard = null;
			mynode = null;
		}


		// A 360 page shows the sphere image, found or instantiated once and attached to the root,
		// instead of the flat background, and shows the activation sprite. Other pages reverse
		// this.
		if (ami360now == true){
			if (my360image == null)
			{
				my360image = GameObject.Find("my360image");
				if (my360image == null)
				{
					my360image = Instantiate(Resources.Load("Scene_Parts/StoryBoard/my360image", typeof(GameObject))) as GameObject;
					my360image.name = "my360image";
				}
					my360image.transform.SetParent(overallinterface.GetRootAttach().transform);
			}
			my360image.SetActive(true);
			bgpicture.SetActive(false);

			GameObject tmp360sprite = GameObject.Find("center_anchor");
			if (tmp360sprite != null)
			{
				tmp360sprite = Helper.FindInChildren(tmp360sprite, "360_activationsprite");
				if (tmp360sprite != null)
				{
					tmp360sprite.SetActive(true);
				}
			}
			
		}
		else
		{
			GameObject tmp360sprite = GameObject.Find("center_anchor");
			if (tmp360sprite != null)
			{
				tmp360sprite = Helper.FindInChildren(tmp360sprite, "360_activationsprite");
				if (tmp360sprite != null)
				{
					tmp360sprite.SetActive(false);
				}
			}

			if (my360image != null)
			{
				my360image.SetActive(false);
			}
			bgpicture.SetActive(true);
		}

		// Hides video or audio-guide UI left over from a page that had it when this page has no
		// such file.
		if (File.Exists (videoguidepath) == false)
		{
			if (videoguide_bg != null)
			{
				videoguide_bg.SetActive(false);
			}
			
			if (videoguide_black != null)
			{
				videoguide_black.SetActive(false);
			}
		}
		
		if (File.Exists(audioguidepath) == false)
		{
			if (audioguide_bg != null)
			{
				audioguide_bg.SetActive(false);
			}

			if (audioguide_play != null)
			{
				audioguide_play.SetActive(false);
			}

			if (audioguide_pause != null)
			{
				audioguide_pause.SetActive(false);
			}
		} else if ((overallinterface.NoLocation == true) || (MyNoLocation == true))
		{
			isPreviewPage = false;
		}

		// Reset once a storyboard node has been processed to the end.
		SkippedPreviewCall = false;
	}

	/// <summary>
	/// Static so other scripts can toggle the guide's play and pause visuals.
	/// </summary>
	public static GameObject audioguide_play;
	public static GameObject audioguide_pause;
	public static GameObject audioguide_ball;
	horizontalslider audioguide_ball_slider;
	/// <summary>
	/// Time after which Update starts driving the guide slider.
	/// </summary>
	float audioguidewait;

	GameObject next_button;
	GameObject play_button;
	GameObject back_button;

	GameObject textpanel;
	GameObject textrest;


	Camera mycam;
	/// <summary>
	/// The storyboard node and its current Pages node. Both null means there is no page to show.
	/// </summary>
	XmlNode mystoryboard;
	XmlNode mynode;

	/// <summary>
	/// Frame counter for the empty-text check in Update. It stops at 2.
	/// </summary>
	int countstart = 0;
	

	/// <summary>
	/// Preview state shared with other scripts and with StoryBoardSkipCurrentPage. isPreviewPage
	/// restricts page counting to preview pages.
	/// </summary>
	public static bool isPreviewPage = false;
	public static bool mychallengehasapreview = false;
	public static bool forcepreviewload = false;
	/// <summary>
	/// Set when the intro is skipped in Awake. GetTopXML then drops any video guide.
	/// </summary>
	bool skipvideoguide = false;
	


	/// <summary>
	/// Makes the avatar layout in LoadImage run only once per screen instance.
	/// </summary>
	bool swaponce = false;
	Texture2D inner_texture;

	public static bool ami360 = false;

	GameObject audioguide_place;
	GameObject audioguide_midplace;
	GameObject smallbackground;

	
	/// <summary>
	/// Paints a black overlay with alpha col over the whole screen, one pixel past each edge, using
	/// the 1x1 inner_texture. col 1 is opaque and 0 is clear.
	/// </summary>
	void Test_OnGUI()
	{
		
		Color col1 = new Color(0,0,0, col);

		inner_texture.SetPixel(0,0,col1);
		
		inner_texture.Apply();
		GUI.depth = 0;
		GUI.DrawTexture(new Rect(-1,-1,Screen.width+2,Screen.height+2), inner_texture);

	}

public static bool MyNoLocation = false;
public static bool AugmenterRealityPage = false;

/// <summary>
/// Read in GetTopXML together with MyNoLocation to choose how pages are counted.
/// </summary>
public static bool SkippedPreviewCall = false;


	GameObject audioguide_bg;
	/// <summary>
	/// Static so the static SetVideoScreen can reach them and later pages can reuse them.
	/// </summary>
	static GameObject videoguide_bg;
	static GameObject videoguide_black;
	public static GameObject my360scene;
	public static GameObject my360image;
	
	GameObject audioguideback_button;
	GameObject videoguideback_button;
	/// <summary>
	/// Storyboard node found by the last GetTopXML call.
	/// </summary>
	XmlNode tmpnode;

	/// <summary>
	/// Set outside this class to show a reward storyboard. FillGameDetails reads them to choose the
	/// storyboard, and NextScene2 clears them.
	/// </summary>
	public static bool EOChallengeStoryboard = false;
	public static bool EOGameStoryboard = false;
    public bool debugStayInScene = false;


	/// <summary>
	/// Score counter object created in NextScene2. Update watches it and dispatches the reward when
	/// it finishes.
	/// </summary>
	GameObject ScoreCounterWithRewards;


	/// <summary>
	/// Static form of TestTopXML("ChallengeStoryBoard"): true when the current challenge has any
	/// preview page.
	/// </summary>
	public static bool HasChallengePreview()
	{
		XmlNode tmpnode2 = null;
		try
		{
			tmpnode2 = overallinterface.challenge.SelectSingleNode("ChallengeStoryBoard");
		}
		catch
		{
			tmpnode2 = null;
		}

		if (tmpnode2 != null)
		{
			foreach (XmlNode tmpstorynode in tmpnode2.ChildNodes)
			{
				if (tmpstorynode.Name == "Pages")
				{

					XmlNode tmppreviewnode = null;
					try
					{
						tmppreviewnode = tmpstorynode.SelectSingleNode("IsPreviewPage");
					}
					catch
					{
						tmppreviewnode = null;
					}
					
					
					if (tmppreviewnode != null)
					{
						if (tmppreviewnode.InnerText == "true")
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	public static bool SceneDispatcher_Direct()
	{
		return true;
	}

	/// <summary>
	/// Sends the player from a route straight to the challenge's target scene unless the challenge
	/// has preview pages, in which case it returns false and changes nothing. It switches to
	/// challenge mode, restarts the page index and opens the target map with the right map scene as
	/// the second scene.
	/// </summary>
	public static bool SceneDispatcher()
	{
		if (HasChallengePreview() == true)
		{
			return false;
		}

		string tmpstr;
		tmpstr = string.Empty;
		bufferme.DeleteKey("current_route_json");
		bufferme.SetString ("current_challenge_json", "we are in a challenge");

		switch (GetTargetMapType())
		{
		case 0:
			tmpstr = "game_gps_targetmap";
			break;
		case 1:
			tmpstr = "game_target_ebeacon";
			break;
		}
		bufferme.SetInt("current_storyboard_page",0);

		overallinterface overall = overallinterface.GetOver().GetComponent<overallinterface>();

		if (overallinterface.geomap == false)
		{
			overall.OpenNextScene (tmpstr, "game_challengemap");
		}
		else
		{
			overall.OpenNextScene (tmpstr, "game_gps_globalmap");
		}

		return true;
	}
	
	/// <summary>
	/// Moves to the next page, or ends the storyboard at its last page. With 3 pages on page 1, the
	/// index goes to 2 and the page reloads. On page 2, a route with unseen preview pages restarts
	/// at page 0 in preview mode; otherwise a scene change is requested. Both take effect in the
	/// next Update.
	/// </summary>
	public static void StoryBoardSkipCurrentPage()
	{
		if (bufferme.GetInt("current_storyboard_page",0) == bufferme.GetInt("current_storyboard_pagescount",0) - 1)
		{
			if ((bufferme.HasKey("current_route_json") == true) && (mychallengehasapreview == true) && (isPreviewPage == false))
			{
				bufferme.SetInt("current_storyboard_page",0);
				forcepreviewload = true;
				reloadpage = true;
			}
			else
			{
				nextscene = true;
			}
		}
		else
		{
			int tmpi1 = bufferme.GetInt("current_storyboard_page",0);
			tmpi1++;
			bufferme.SetInt("current_storyboard_page",tmpi1);

			reloadpage = true;
		}
	}

	

	/// <summary>
	/// True when the game root has an EndOfGameRewardStoryBoard node; a failed lookup counts as
	/// absent.
	/// </summary>
	public static bool DoIhaveAEOGRewardStoryboard()
	{
		XmlNode tmpnode2 = null;
		try
		{
			tmpnode2 = overallinterface.rootnode.SelectSingleNode("EndOfGameRewardStoryBoard");
		}
		catch
		{
			tmpnode2 = null;
		}
		
		if (tmpnode2 != null)
		{
			return true;
		}

		return false;
	} 

	/// <summary>
	/// True when the current challenge has a RewardStoryBoard node; a failed lookup counts as
	/// absent.
	/// </summary>
	public static bool DoIhaveAEOChallengeRewardStoryboard()
	{
		XmlNode tmpnode2 = null;

		try
		{
			tmpnode2 = overallinterface.challenge.SelectSingleNode("RewardStoryBoard");
		}
		catch
		{
			tmpnode2 = null;
		}
		
		if (tmpnode2 != null)
		{
			return true;
		}
		
		return false;
	} 

	static XmlNode LastUsed_ChallengeStoryBoard = null;
}
