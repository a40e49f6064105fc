/*
 * Builds the challenge map scene for the current game. Awake clears per-challenge keys in
 * bufferme, may send the player to the last scene or the storyboard when the game has no challenge
 * map, then hides the three template markers and calls FillGameDetails. FillGameDetails walks
 * overallinterface.challengeroutes twice: first to store the index of the open challenge nearest
 * the smoothed GPS position as "nextchal_<gamecode>", then to clone a marker per challenge, load
 * its icon and place it at the challenge location. SoundLoader runs as a coroutine for map, hint
 * and win audio and the end-of-game reward overlay, and OnDestroy frees the clips and textures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SimpleJSON;
using UnityEngine.UI;
using System.Security.Cryptography;
using ZXing;
using ZXing.QrCode;
using Facebook.Unity;
public class game_globalmap : MonoBehaviour {
	/// <summary>
	/// Added in Awake and reused by SoundLoader for the map clip; OnDestroy stops it when either
	/// the map clip or the hint clip was loaded.
	/// </summary>
	AudioSource audioSource;
	AudioClip currentaudio;
	AudioSource audioSourcehint;
	AudioClip HintFoundAudio;
	AudioSource audioSourceWin;
	AudioClip GameWonAudio;
	/// <summary>
	/// Templates found by name in Awake and hidden; in FillGameDetails the first marker of each
	/// kind is the template itself, made active again, and later markers are clones of it.
	/// </summary>
	private GameObject toclone;
	private GameObject tocloneopen;
	private GameObject toclonefinished;
	checkinternet internet;
	MapNav mymapnav;
	Texture2D avatar;
	private string gamedetails = string.Empty;
	Texture2D TextBalloontexture ;
	Texture2D myavatartexture ;
	overallinterface overall;
    Texture2D completetexture ;
    void Awake()
    {
       
		// Flag and zoom scaler are written before anything else in the scene runs, so later
		// readers see the values for this map.
		overallinterface.IamInAGame = true;
		Helper.DebugAwake(GetType().ToString(),null);
		bufferme.SetInt("forcedscalerglobalmap",button_play_loader.CalculateZoomOnDistanceBetweenChallenges());
		bufferme.DeleteKey("comingfromgamedetails");

		overallinterface.LoadRealGameDetails();
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		overall.DestackClean("game_gps_globalmap");
		bufferme.DeleteKey("JumpBackToLeaderBoard");
	
		game_button_takepicture.Clean();
		timer_timer.ChallengeTimerIsOn = false;
		bufferme.DeleteKey("treasure_hunt_done");
		StaticHelper.CurrentChallengeNumber = string.Empty;
		
		bufferme.DeleteKey("game_entermail_special");
		// Stored as 1 on every entry to the map.
		bufferme.SetInt("facebookjustgoback",1);
		bufferme.DeleteKey("infooverlay");
		bufferme.DeleteKey("gameoverdisplay");
		StaticHelper.DisableButtonswapUpdate = false;

		// Added here so SoundLoader normally finds a source; it still adds one itself if this
		// field is null.
		audioSource = gameObject.AddComponent<AudioSource>();
		
		bufferme.DeleteKey("infooverlay");
		bufferme.DeleteKey("photogamestarted");
		bufferme.DeleteKey("photochallengeon");
		bufferme.DeleteKey("current_route_json");
		bufferme.DeleteKey("phototaken");
		bufferme.DeleteKey("treasure_hunt");
		bufferme.DeleteKey("treasurehint");

		//We might come from a started treasure hunt, if the players enters the global map then..
		if(overallinterface.NoChallengeMap == true)
		{
			if(trip_portal.ChallengeFinished() == true)
			{
				overall.OpenLastSceneQuick();
				return;
			}
			else{
				bufferme.SetInt("current_challengenr",trip_portal.GiveFirstAvailableChallenge());
				// The placeholder key exists only while CalculateZoomOnDistance runs and is
				// deleted right after.
				bufferme.SetString("current_challenge_json","we are in a challenge");
				bufferme.SetInt("forcedscaler",game_button_selectchallenge.CalculateZoomOnDistance());
				//we need to remove the system json when moving on
				bufferme.DeleteKey("current_challenge_json");
				bufferme.SetInt("current_route_json",1);

                // The global timer starts only when TimeLimit is set and not "0", the game code
                // has a TiGT_ key, and it has neither a TiGTO_ nor a TiGA_ key. Example: TimeLimit
                // "30", only TiGT_ present gives itb true; adding TiGTO_ gives false.
                bool itb = false;
                if (overallinterface.GetMyValueFromRootNode("TimeLimit", null) != string.Empty && overallinterface.GetMyValueFromRootNode("TimeLimit", null) != "0")
                {

                    if (bufferme.HasKey("TiGTO_" + bufferme.GetString("current_gamecode")))
                    {
                        itb = false;
                    }
                    else if (bufferme.HasKey("TiGT_" + bufferme.GetString("current_gamecode")) && !bufferme.HasKey("TiGA_" + bufferme.GetString("current_gamecode")))
                    {
                        itb = true;
                    }
                    else
                    {
                        itb = false;
                    }

                }
                if (itb == true)
                {

                    timer_timer.StartGlobaleTimer(string.Empty);

                }
                overall.OpenNextSceneQuick("game_storyboard", string.Empty);

			}
	
		}

		// The same local is later reused for the "Map" object.
		GameObject over = overallinterface.GetOver();
		internet = over.GetComponent<checkinternet>();
		// this game object is the original, needs to be hidden and out of the picture
		
        toclone = GameObject.Find("selecticon");
		toclone.SetActive(false);
		tocloneopen = GameObject.Find("selecticonopen");
		tocloneopen.SetActive(false);
		toclonefinished = GameObject.Find("selecticonfinished");
		toclonefinished.SetActive(false);
		
		if(game_scrollchallengemap.ShowEOGReward() == true)
		{
		}
		
        // Shows the hint popup only when more hints are found than the saved count; the new count
        // is saved first, so the popup appears once per increase.
        if (GameSaver.data.Hints_HowManyFound_prev < trip_portal.Hints_HowManyFound())
        {
            GameSaver.data.Hints_HowManyFound_prev = trip_portal.Hints_HowManyFound();
            GameSaver.Save();
            GameSaver.data.ShowedPopupOnHintFound = true;
            game_treasurehint_popup_missing.inst.Show(overallinterface.AvatarOnHintFound, overallinterface.PopupOnHintFound);
        }
   
        over = GameObject.Find("Map");
		mymapnav = over.GetComponent<MapNav>();

		StartCoroutine(SoundLoader());
        FillGameDetails();
		// The overlay is loaded from Resources and renamed without "(Clone)" so its name matches
		// the prefab before it is attached to the root.
		GameObject patate = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Scene_Parts/GameBoardOverlay",typeof(GameObject))) as GameObject;
		patate.name = patate.name.Replace ("(Clone)",string.Empty);
		patate.transform.SetParent( overallinterface.GetRootAttach().transform);
		Helper.DebugAwake(GetType().ToString(),null);
    }
	/// <summary>
	/// When the end screen has not been shown but all challenges are finished, the treasure button
	/// under bottom_anchor has its blinking called with false.
	/// </summary>
	void Start() {
		
		Helper.DebugAwake("START " + GetType().ToString(),null);
		game_storyboard.ResetMyGlobalState();
		if(GameSaver.data.GameEndShowed == true) //GAMEOVER
		{
		}
		else if(trip_portal.ChallengeFinished() == true)
		{
			GameObject treasurebutton = GameObject.Find("bottom_anchor");
			treasurebutton = Helper.FindInChildren(treasurebutton,"treasure_button");
			Blinkthis treaurebuttonAnimaScript = treasurebutton.GetComponent<Blinkthis>();
			treaurebuttonAnimaScript.StartBlinking(false);
		}
		Helper.DebugAwake("START " + GetType().ToString(),null);
	}
	/// <summary>
	/// Order matters: the map clip is loaded and played, the hint clip is loaded, a 1.5 s wait
	/// follows, then the one-shot hint sound, then the end-of-game check. Paths become file URLs
	/// with spaces written as %20.
	/// </summary>
	System.Collections.IEnumerator SoundLoader() {
		
		if(overallinterface.GetAudioFileName("ChallengeMapAudio") != string.Empty)
		{
			
			WWW localwww = new WWW ("file://" + overallinterface.GetAudioFileName("ChallengeMapAudio").Replace(" ","%20"));
			yield return localwww;
			// The map clip is only used when the request reports no error; the hint clip below is
			// taken without that check.
			if (localwww.error == null || localwww.error == string.Empty) {
				currentaudio = localwww.GetAudioClip(false);
				if (audioSource == null) {
					audioSource = gameObject.AddComponent<AudioSource> ();
				}
				audioSource.clip = currentaudio;
				audioSource.Play();
			}
			localwww.Dispose();
			
		}
		if(overallinterface.GetAudioFileName("HintFoundAudio") != string.Empty)
		{
			WWW localwww = new WWW ("file://" + overallinterface.GetAudioFileName("HintFoundAudio").Replace(" ","%20"));
			yield return localwww;;
			HintFoundAudio = localwww.GetAudioClip(false);
			localwww.Dispose();
			if (audioSource == null) {
				audioSource = gameObject.AddComponent<AudioSource> ();
			}		
		}

		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(.5f);
		
		// The key is deleted before playing, so a hint sound requested once plays only once.
		if(bufferme.HasKey("PlayHintSound") == true)
		{
			bufferme.DeleteKey("PlayHintSound");
			audioSourcehint = gameObject.AddComponent<AudioSource>();
			audioSourcehint.clip = HintFoundAudio;
			audioSourcehint.Play();
		}
		
		
		// The finished_ key, set further down, makes the win sound and reward overlay run at most
		// once per game code.
		if (bufferme.HasKey ("finished_" + bufferme.GetString ("current_gamecode")) == false) {


			if (trip_portal.ChallengeFinished () == true) {

				// When the game has a treasure node the reward is held back here even if all
				// challenges are finished.
				bool hasTreasureInGame = true;
				if (overallinterface.treasurenode == null) {
					hasTreasureInGame = false;
				} else {
					Debug.Log ("The game has a treasure, let's not diplay the reward yet");
				}


				if (!hasTreasureInGame && !GameSaver.data.GameEndShowed) {
					if ( overallinterface.GetAudioFileName ("GameWonAudio") != string.Empty) {
						WWW localwww = new WWW ("file://" + overallinterface.GetAudioFileName ("GameWonAudio").Replace (" ", "%20"));
						yield return localwww;
						GameWonAudio = localwww.GetAudioClip (false);
						localwww.Dispose();
						audioSourceWin = gameObject.AddComponent<AudioSource> ();
						audioSourceWin.clip = GameWonAudio;
						audioSourceWin.Play ();
					}
					rewardScript.dataToDisplay = new rewardScriptData(true,true);

					// Both the finished_ and GameEndShowed_ keys are written before the reward
					// prefab is created, so a later visit skips this block.
					bufferme.SetInt ("finished_" + bufferme.GetString ("current_gamecode"), 1);
					bufferme.SetInt ("GameEndShowed_" + bufferme.GetString ("current_gamecode"), 1);
					rewardScript.CameFromMap = true;
					GameObject loadedobj = UnityEngine.Object.Instantiate (UnityEngine.Resources.Load ("Scene_Parts/rewards/ScoreCounterWithRewards", typeof(GameObject))) as GameObject;
					loadedobj.name = loadedobj.name.Replace ("(Clone)", string.Empty);
					loadedobj.transform.SetParent (overallinterface.GetRootAttach ().transform);
				}
			} 
		}
	}
	void Update() {



	}
	/// <summary>
	/// Only assets that were actually loaded are stopped and destroyed; the map and hint clips
	/// share audioSource, the win clip has its own source.
	/// </summary>
	void OnDestroy() {

		if (currentaudio != null)
		{
			audioSource.Stop();
			Destroy(currentaudio);
		}
		if (HintFoundAudio != null)
		{
			audioSource.Stop();
			Destroy(HintFoundAudio);
		}
		if (GameWonAudio != null)
		{
			audioSourceWin.Stop();
			Destroy(GameWonAudio);
		}
		if(TextBalloontexture != null)
		{
			Destroy(TextBalloontexture);
		}
        
        
		if(myavatartexture != null)
		{
			Destroy(myavatartexture);
		}
		Destroy(avatar);
	}
	/// <summary>
	/// Converts degrees to radians, e.g. 180 gives Math.PI and 90 gives about 1.5708.
	/// </summary>
	public static double toRadian( double val)
	{
		return (Math.PI / 180) * val;
	}
	/// <summary>
	/// Haversine great-circle distance in kilometres on a sphere of radius 6371 km. Example: two
	/// points one degree of latitude apart on the same longitude give a ≈ 7.615e-5, c ≈ 0.017453
	/// and about 111.19 km.
	/// </summary>
	public static double GeoDistance(locWGS84 loc1,locWGS84 loc2)
	{
		
		
		double R = 6371; // km
		double dLat = toRadian(loc2.Latitude - loc1.Latitude);
		double dLon = toRadian(loc2.Longitude - loc1.Longitude);
		
		double a = Math.Sin(dLat/2) * Math.Sin(dLat/2) +
			Math.Cos(toRadian(loc1.Latitude)) * Math.Cos(toRadian(loc2.Latitude)) *
				Math.Sin(dLon/2) * Math.Sin(dLon/2);
		// Clamping sqrt(a) to 1 keeps Asin defined when rounding pushes a slightly above 1 for
		// near-antipodal points.
		double c = 2 * Math.Asin(Math.Min(1.0,Math.Sqrt(a)));
		return R * c;
		
	}
	/// <summary>
	/// Must run after mymapnav and the template markers are set in Awake. Marker names and the
	/// nextchal index both use one running challenge index across all routes, which is also the
	/// index passed to trip_portal.ChallengeState.
	/// </summary>
	void FillGameDetails()
    {
		overallinterface.LoadRealGameDetails();

		bufferme.DeleteKey("current_challenge_json");
		
		// A stored "lat,lon" start location is parsed into the map's fixed centre, but the
		// assignments from button_play_loader right after always replace it, so those coordinates
		// are the ones the map keeps.
		string missions = bufferme.GetString("tilemap_startlocation");
		if(missions != string.Empty)
		{
			string[] missionsbreakup = missions.Split(new char[] { ',' });
			float temparse;
			float.TryParse(missionsbreakup[0],out temparse);
			mymapnav.fixLat = temparse;;
			float.TryParse(missionsbreakup[1],out temparse);
			mymapnav.fixLon = temparse;;
		}
		
		mymapnav.fixLat = (float)button_play_loader.alllat;
		mymapnav.fixLon = (float)button_play_loader.alllon;

		int i = 0;
        int j = 0;
        int j2 = 0;
		int j5 = 0;
		
        // Counts every challenge of every route into i; the value is reset before the marker pass,
        // where i counts opened and done markers.
        foreach (XmlNode node in overallinterface.challengeroutes)
        {
			foreach (XmlNode node2 in node.SelectSingleNode("Challenges"))
			{
				
				i++;

			}
		}
		// Sentinel distance in km; if no candidate challenge is found it stays unchanged and
		// nextchal is not rewritten, leaving any earlier value.
		double closenessMeter = 1000000000;
		
        int godojumpto = 0;
		int j3 = 0;
		bool forcedOrder = overallinterface.overFixedChallengeOrder;
		foreach (XmlNode node in overallinterface.challengeroutes)
        {


            // A route's FixedChallengeOrder attribute overrides the game-wide setting: "true"
            // forces order, any other value turns it off, and only a missing attribute falls back
            // to the global flag.
            bool lclforcedOrder = false;
            if (node.Attributes.GetNamedItem("FixedChallengeOrder") != null)
            {
                if (node.Attributes.GetNamedItem("FixedChallengeOrder").Value == "true")
                {
                    lclforcedOrder = true;
                }
            }
            else
            {
                lclforcedOrder = forcedOrder;
            }

            foreach (XmlNode node2 in node.SelectSingleNode("Challenges"))
            {
                // Only open (state 1) challenges on routes without forced order are candidates for
                // the nearest next challenge.
                if (lclforcedOrder == false && (trip_portal.ChallengeState(j3)) == 1)
                {
                    //it has to be a next one not done yet
                    string loc = overallinterface.GetMyValueFromRootNode("Location", node2);
                    if (loc != string.Empty)
                    {
                        // Location is "lat,lon"; a part that fails to parse leaves 0 in that
                        // coordinate.
                        string[] missionsbreakup = loc.Split(new char[] { ',' });
                        locWGS84 targetplace;
                        float temparse;

                        float.TryParse(missionsbreakup[0], out temparse);
                        targetplace.Latitude = temparse; ;
                        float.TryParse(missionsbreakup[1], out temparse);
                        targetplace.Longitude = temparse;
                        InnerLoc RealPos = locate_buffer.GetGPSSmoothValues();

                        double dist = game_globalmap.GeoDistance(new locWGS84 { Latitude = RealPos.lat, Longitude = RealPos.lon }, targetplace);
                        // Strict less-than keeps the earlier challenge when two are equally close.
                        if (dist < closenessMeter)
                        {
                            closenessMeter = dist;
                            godojumpto = j3;

                        }

                    }
                }
                j3++;

            }

        }

        if (closenessMeter != 1000000000)
		{
			bufferme.SetInt("nextchal_" + bufferme.GetString("current_gamecode"),godojumpto);
		}

		string routesdir = Application.persistentDataPath +"/"+ overallinterface._CURRENTGAME +  "/"+overallinterface.currentgamechallengedir + "/Routes";

		List<GeoLoc> locations = new List<GeoLoc>(); //use this to flag extra info in Xml

		i = 0;
		j = 0;
        j2 = 0;
        
			
        // One-based route number used only in the duplicate-position warning, printed with two
        // digits, e.g. route 3 as "03".
        int innerroute = 0;
		foreach (XmlNode node in overallinterface.challengeroutes)
		{
			innerroute++;
				
            foreach (XmlNode node2 in node.SelectSingleNode("Challenges"))
            {

                XmlNode ratios = node2.SelectSingleNode("ChallengeMapButtons");
                XmlNode gsizex = ratios.Attributes.GetNamedItem("Width");
                XmlNode gsizey = ratios.Attributes.GetNamedItem("Height");
                string root;
                Texture2D LoadTexure = null;
                GameObject tmp;
                // Width and Height default to 70 and are divided by 70, so 70 gives scale 1.0 and
                // a Height of 105 gives 1.5.
                float gsizex2 = 70;
                float gsizey2 = 70;
                if (gsizex != null)
                {
                    float.TryParse(gsizex.Value, out gsizex2);
                }
                if (gsizey != null)
                {
                    float.TryParse(gsizey.Value, out gsizey2);
                }

                gsizex2 = gsizex2 / 70;
                gsizey2 = gsizey2 / 70;

                string thetype = string.Empty;
                // State 1 is opened, 2 done, 3 success, anything else locked. Opened and done
                // share the tocloneopen template and the counter i; locked uses j and success uses
                // j5, so each template is reused once before cloning starts.
                int chal_state = trip_portal.ChallengeState(j2);
                // discern 1 opened and 3 success has: choice of icon
                // if locked look up locked or fixed
                switch (chal_state)
                {
                    default: //locked
                        ratios = ratios.SelectSingleNode("ChallengeMapButtonLocked");
                        thetype = "ChallengeMapButtonLocked";
                        if (j == 0)
                        {
                            tmp = toclone;
                            tmp.SetActive (true);
                        }
                        else
                        {
                            tmp = UnityEngine.Object.Instantiate(toclone);
                        }
                        j++;
                        break;
                    case 1: //opened
                        ratios = ratios.SelectSingleNode("ChallengeMapButtonUnlocked");
                        thetype = "ChallengeMapButtonUnlocked";
                        if (i == 0)
                        {
                            tmp = tocloneopen;
                            tmp.SetActive (true);
                        }
                        else
                        {
                            tmp = UnityEngine.Object.Instantiate(tocloneopen);
                        }

                        i++;
                        break;
                    case 2: //done
                        ratios = ratios.SelectSingleNode("ChallengeMapButtonDone");
                        thetype = "ChallengeMapButtonDone";
                        if (i == 0)
                        {
                            tmp = tocloneopen;
                            tmp.SetActive (true);
                        }
                        else
                        {
                            tmp = UnityEngine.Object.Instantiate(tocloneopen);
                        }

                        i++;

                        break;
                    case 3: //success
                        ratios = ratios.SelectSingleNode("ChallengeMapButtonDone");
                        thetype = "ChallengeMapButtonDone";
                        if (j5 == 0)
                        {
                            tmp = toclonefinished;
                            tmp.SetActive (true);
                        }
                        else
                        {
                            tmp = UnityEngine.Object.Instantiate(toclonefinished);
                        }

                        j5++;

                        break;
                }


                // The button path is turned into a directory by cutting just before the last
                // occurrence of the type name, the extra -1 dropping the separator. Example:
                // "Images/Btn/ChallengeMapButtonLocked.png" gives "Images/Btn", then prefixed with
                // the game's Resources folder.
                root = ratios.InnerText.Replace("\\", "/");

                root = Application.persistentDataPath +"/"+ overallinterface._CURRENTGAME + "/Resources/" + root.Substring(0, root.LastIndexOf(thetype) - 1);
                root = overallinterface.MakeSureExistingDirectoryMatchesPath(root);
                int imagesize = 0;

                // When no matching image is found, exact .png and then .jpg names are tried; if
                // all fail an empty name is logged and used.
                string imagename = overallinterface.GetRightImageFile(root, thetype);
                if (imagename == string.Empty)
                {
                    imagename = Helper.CamelHubMe(root + "/" + thetype + ".png");
                    if (imagename == string.Empty)
                    {
                        imagename = Helper.CamelHubMe(root + "/" + thetype + ".jpg");
                        if (imagename == string.Empty)
                        {
                            Debug.Log("WRONG FILENAME :" + thetype);
                        }
                    }
                }
                root = imagename;

                // Textures are shared through texturestack by file path, so each image is read
                // from disk once. PNG loads as RGBA32 to keep transparency, JPG as RGB24; any
                // other extension leaves the texture null and nothing is cached.
                LoadTexure = texturestack.TextureStackExist(root);
                if (LoadTexure == null)
                {
                    byte[] abytes = null;
                    if (root.Contains(".png"))
                    {
                        LoadTexure = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                        // Reading is tried up to three times while no bytes were returned.
                        int trytimes2 = 3;
                        while (abytes == null)
                        {

                            abytes = File.ReadAllBytes(root);
                            trytimes2--;
                            if (trytimes2 <= 0)
                            {
                                break;
                            }
                        }
                    }
                    else if (root.Contains(".jpg"))
                    {
                        LoadTexure = new Texture2D(0, 0, TextureFormat.RGB24, false);
                        int trytimes2 = 3;
                        while (abytes == null)
                        {

                            abytes = File.ReadAllBytes(root);
                            trytimes2--;
                            if (trytimes2 <= 0)
                            {
                                break;
                            }
                        }
                    }
                    if (abytes != null)
                    {
                        LoadTexure.LoadImage(abytes);
                        abytes = null;
                    }
                    if (LoadTexure != null)
                    {
                        texturestack.TextureStackAdd(LoadTexure, root);
                    }
                }


                // Icon height comes from the configured Height and width follows the image's
                // aspect ratio. Example: a 140×70 texture with Height 70 gives y = 1 and x = 2;
                // without a texture the configured Width/Height ratio is used.
                float resscaler = LoadTexure != null ? (float)LoadTexure.width / LoadTexure.height : gsizex2 / gsizey2;
                Vector3 sizevecter = Helper.FindInChildren(tmp, "smallicon").transform.localScale;
                sizevecter.x = gsizey2 * resscaler;
                sizevecter.y = gsizey2;
                Helper.FindInChildren(tmp, "smallicon").transform.localScale = sizevecter;


                Helper.FindInChildren(tmp, "smallicon").GetComponent<Renderer>().material.SetTexture("_MainTex", LoadTexure);
                // This name is how the nearest-challenge highlight finds the marker later.
                tmp.name = "challengeposition" + j2;
                SetGeolocation geohh = tmp.GetComponent<SetGeolocation>();
                setmygeoposition mypos = tmp.GetComponent<setmygeoposition>();

                // Positions that nearly coincide with an earlier challenge are only logged; the
                // marker is still added and placed.
                GeoLoc temploc = new GeoLoc(overallinterface.GetMyValueFromRootNode("Location", node2));
                //doublons
                GeoLoc isthere = locations.Find(x => x.IsAlmostSamePlace(temploc));
                if (isthere != null)
                {
                    string tmptext = "WARNING: Double position: ";
                    tmptext += "Route: " + innerroute.ToString("D2") + " Challene: " + (node2.Attributes.GetNamedItem("Name").Value) + "\n";
                    tmptext += temploc.ToString();
                    Debug.Log(tmptext);
                }
                locations.Add(temploc);
                geohh.lat = temploc.lat;
                geohh.lon = temploc.lon;
                mypos.my_lat = temploc.lat;
                mypos.my_lon = temploc.lon;

                // Writes the parsed position back into overallinterface.challengelocations at the
                // same running index, so that array needs an entry for every challenge.
                overallinterface.challengelocations[j2].Latitude = geohh.lat;
                overallinterface.challengelocations[j2].Longitude = geohh.lon;
                // Open challenges have their icon moved to z 0.11.
                if (trip_portal.ChallengeState(j2) == 1)
                {
                    Vector3 smaller = Helper.FindInChildren(tmp, "smallicon").transform.localPosition;
                    smaller.z = .11f;
                    Helper.FindInChildren(tmp, "smallicon").transform.localPosition = smaller;
                }
                j2++;
            }
        }

        //override the hide on marker   
        if ((overallinterface.GameType != 1 && trip_portal.ChallengeFinished()) || GameSaver.data.GameEndShowed)
		{
			//game status shows on game board property
		} 
		else
		{
			// No highlight when the game type is not 1 and all challenges are finished, or once
			// the end screen was shown; otherwise the marker at the stored nextchal index is
			// looked up by name.
			string nextPositionName = "challengeposition" + bufferme.GetInt("nextchal_" +  bufferme.GetString("current_gamecode"));
			GameObject whereisnext = GameObject.Find(nextPositionName);
			
			// Only a marker whose state is above 0 is highlighted: its icon root is scaled by 1.5
			// on x and y (1 becomes 1.5), lifted to local y 4, and given a wobblesize component.
			if ( whereisnext != null && trip_portal.ChallengeState(bufferme.GetInt("nextchal_" + bufferme.GetString("current_gamecode"))) > 0)
			{
				//only if its one is open with spinning redline to attract attention
				
				whereisnext = Helper.FindInChildren(whereisnext,"smalliconroot");
				Vector3 iconScale = whereisnext.transform.localScale;
				iconScale.x = iconScale.x * 1.5f;
				iconScale.y = iconScale.y * 1.5f;
				whereisnext.transform.localPosition = new Vector3(whereisnext.transform.localPosition.x,4,whereisnext.transform.localPosition.z);
				whereisnext.transform.localScale = iconScale;
				whereisnext.AddComponent<wobblesize>();
			}
		}
	}
}
