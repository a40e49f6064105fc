/*
 * Runs the target map scene. On wake it resets the challenge keys in bufferme and reads the
 * challenge title and NoLocation setting. It then either jumps straight to game_storyboard or sets
 * up the map. Setup hides the background, top layer and compass; VerifyAndLoadCompass then loads
 * their images by walking up the challenge folders and turns on each one it finds, while
 * FillGameDetails writes the target coordinates into selecticon's SetGeolocation. Each frame
 * Update shows or removes the location prompt, aims the compass at selecticon and turns the camera
 * toward the stored heading. Once launchfader is set, FadeAway pays the location score and moves
 * on to the storyboard or the treasure reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class game_targetmap : MonoBehaviour
{
	/// <summary>
	/// Set to selecticon in Awake. FillGameDetails reads its SetGeolocation, and during a treasure
	/// hunt Update hides it while hints remain.
	/// </summary>
	private GameObject tocloneopen;
	private string gamedetails = string.Empty;
	private checkinternet internet;
	private MapNav mymapnav;
	private Texture2D avatar;
	private Texture2D bgpicture_text;
	private Texture2D toplayer_text;
	private Texture2D compass_text;
	private GameObject overlay_set;
	private GameObject bgpicture;
	private GameObject toplayer;
	private GameObject compass;
	private	GameObject	top_anchor;
	private	GameObject	overlayedtargetimage;
	private	GameObject	GPSCamera;
	private	GameObject	turnme;
	private overallinterface overall;
	private GameObject myposition;
	private GameObject targetposition;
	private float launchfadetime;
	/// <summary>
	/// Set from outside. Update starts FadeAway once when this is true and launchfadetime has
	/// passed, then clears it.
	/// </summary>
	public bool launchfader;
	private	TextMesh	targettext;
	private	GameObject	targettextanchor;
	private	GameObject	textbackground;
	/// <summary>
	/// -10000 marks that no heading has been accepted yet, so the first frame skips the wrap and
	/// dead-band checks in Update.
	/// </summary>
	private float lastcompassvalue = -10000f;
	private GameObject needlocation_overlay;

	/// <summary>
	/// Static, so it outlives one instance. Awake creates it only when it is null, and OnDestroy
	/// clears it so the next scene load builds a fresh one.
	/// </summary>
	public static GameObject	SpecialPanelAnchor;
	private GameObject	selecticon;

	void Awake()
	{
		playerstats.LogLevelStartTime();
		if (SpecialPanelAnchor==null)
		{
			SpecialPanelAnchor = Instantiate(Resources.Load("Scene_Parts/targetmap/SpecialPanelAnchor", typeof(GameObject))) as GameObject;
			SpecialPanelAnchor.name = "SpecialPanelAnchor";
		}
		// instantiate this as a child of the canvas parent
		SpecialPanelAnchor.transform.SetParent(GameObject.Find("targetmap_canvas").transform);
		// SetParent keeps the world position by default, so the anchored position is reset to zero
		// afterwards to centre the anchor on its canvas anchor.
		RectTransform rt = SpecialPanelAnchor.GetComponent<RectTransform>();
		rt.anchoredPosition = Vector2.zero;


		Helper.DebugAwake("Awake " + this.GetType().ToString(), null);

		selecticon = GameObject.Find("selecticon");
		timer_timer.ChallengeTimerIsOn = false;

		bufferme.DeleteKey("game_entermail_special");
		lastcompassvalue = -10000f;

		bufferme.SetInt("facebookjustgoback", 1);
		// Drops any arrival sound from an earlier challenge; VerifyAndLoadCompass loads a fresh
		// one after a one second wait.
		Destroy(overallinterface.challengefoundsound);
		overallinterface.challengefoundsound = null;
		bufferme.SetInt("maskapplied", 0);
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		GPSCamera = GameObject.Find("GPSCamera");
		turnme = Helper.FindInChildren(GPSCamera, "turnme");
		// Mode 0 rotates the whole GPSCamera; mode 1 and any other value rotate only its child
		// named turnme.
		int mytype = overallinterface.GeoMap_DisplayMode;
		switch (mytype)
		{
			case 0:
				// this is normal phone compass
				turnme = GPSCamera;
				break;

			case 1:
				// this is arrow and map compass
				break;

			default:
				break;
		}
		bufferme.DeleteKey("photogamestarted");
		
		bufferme.DeleteKey("phototaken");//putr in place for 1.5 as new flow
		bufferme.DeleteKey("photochallengeon");//putr in place for 1.5 as new flow
		bufferme.SetString("current_challenge_json","validate challenge");//putr in place for 1.5 as new flow
		bufferme.DeleteKey("current_route_json");//putr in place for 1.5 as new flow

		
		GameObject tempover0 = overallinterface.GetOver();
		internet = tempover0.GetComponent<checkinternet>();
		tocloneopen = selecticon;

		overlayedtargetimage = GameObject.Find("overlayedtargetimage");
		top_anchor = GameObject.Find("DistanceBackground");

		targettext = Helper.FindInChildren(GameObject.Find("top_anchor"),"targettext").GetComponent<TextMesh>();
		targettextanchor = Helper.FindInChildren(GameObject.Find("textbackground"),"targettext");
		textbackground = Helper.FindInChildren(GameObject.Find("top_anchor"),"textbackground");
		overlay_set = GameObject.Find("overlay_set");
		bgpicture = Helper.FindInChildren(overlay_set, "bgpicture");
		toplayer = Helper.FindInChildren(overlay_set, "toplayer");
		compass = Helper.FindInChildren(overlay_set, "compass");
		bufferme.SetInt("LAST_TARGET_MAP_TYPE",0);

		string tt = string.Empty;
		// The title comes from ChallengeStoryBoard or, if that is absent,
		// TreasureSearchStoryBoard, then from its Pages node; tt stays empty if any step is
		// missing or throws.
		if(overallinterface.challenge!=null)
		{
			XmlNode storybook = null;
			try
			{
				storybook= overallinterface.challenge.SelectSingleNode("ChallengeStoryBoard");
			}
			catch
			{
				storybook=null;
			}
			if(storybook==null)
			{
				try
				{
					storybook= overallinterface.challenge.SelectSingleNode("TreasureSearchStoryBoard");
				}
				catch
				{
					storybook=null;
				}
			}
			
			if(storybook!=null)
			{
				XmlNode pages = null;
				try
				{
					pages = storybook.SelectSingleNode("Pages");
				}
				catch
				{
					pages = null;
				}
				if(pages!=null)
				{
					tt = overallinterface.GetMyValueFromRootNode("Title", pages);	
				}
			}
		}
		//we have a special case here, if fullwidthbutton is an alternate and the gui creator wants nothing here... this is a way to do it.
		// normally it's reverse and it's a 0 size fullwidth button that will override the BodyText.
		string mywon = overallinterface.GetRightImageFile(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME+ "/" + overallinterface.currentgamechallengedir,"FullWidthButton");
		// When the lookup gives an empty string, the inner text background is switched off.
		if (mywon == string.Empty)
		{
			GameObject okgoo = GameObject.Find("textbackgroundinner");
			okgoo.SetActive(false);
		}

		// The title shows only when the brand allows it, a title was found and no treasure hunt is
		// running; otherwise its background is hidden.
		if (BrandData.DisplayTargetName == false || tt == string.Empty || bufferme.HasKey("treasure_hunt"))
		{
			tt = string.Empty;
			textbackground.SetActive(false);
		}
		targettext.color = overallinterface.DistanceToTargetTextColor;
		wraptextmesh.TryWrap(targettext.gameObject, tt, false);

		bool nolocation = overallinterface.NoLocation;
		XmlNode nonode = null;
		// If challenge is null, reading Attributes throws and the catch leaves nonode null, so
		// only overallinterface.NoLocation counts.
		try
		{
			nonode = overallinterface.challenge.Attributes.GetNamedItem("NoLocation");
		}
		catch
		{
			nonode = null;
		}
		
		if (nonode!=null)
		{
			// Only the exact lower case text true turns the flag on; the attribute cannot turn off
			// a NoLocation already set globally.
			if (nonode.InnerText == "true")
			{
				nolocation = true;
			}
		}

		// Treasure hunts never skip the map.
		if (bufferme.HasKey("treasure_hunt"))
		{
		}
		else
		{
			// ok we need to think when we want to bypass this map...
			// a) always if the challenge has nolocation, obviously
			if (nolocation)
			{
				globalescenefader.dontscreenshot = true;
				globalescenefader.ForceBlack = true;
				overall.OpenSceneQuick( "game_storyboard" );
				return;
			}
			// b) for chest type challenges... that don't have any solutions () < 1, because they can't do it wrong)
			int mystate = trip_portal.ChallengeState(bufferme.GetInt("current_challengenr", 0));
			if (mystate > 1)
			{
				globalescenefader.dontscreenshot = true;
				globalescenefader.ForceBlack = true;
				globalescenefader.dontfadein_special = true;
				overall.OpenSceneQuick( "game_storyboard" );
				return;
			}
		}

		// mymapnav must be assigned before FillGameDetails, which writes fixLat and fixLon into
		// it.
		GameObject myover = GameObject.Find("Map");
		mymapnav = myover.GetComponent<MapNav>();

		// All three overlays start hidden; VerifyAndLoadCompass turns each one back on only after
		// its image has loaded.
		bgpicture.SetActive(false);
		toplayer.SetActive(false);
		compass.SetActive(false);
		
		StartCoroutine("VerifyAndLoadCompass");

		FillGameDetails();

		if (BrandData.BrandPreciseName == "MiteTor")
		{
			//I don't know why this is but the overlay sets mess it up.
		}
		else
		{
			GameObject	TopRightOverlay;
			TopRightOverlay = (GameObject)Instantiate(Resources.Load("Scene_Parts/GameBoardOverlay", typeof(GameObject)));
			// Removing the (Clone) suffix keeps the instance findable by its prefab name.
			TopRightOverlay.name = TopRightOverlay.name.Replace("(Clone)", string.Empty);
			TopRightOverlay.transform.SetParent(overallinterface.GetRootAttach().transform);
		}

		Helper.DebugAwake("Awake " + this.GetType().ToString(), null);

	}

	void Update()
	{
		// Case 0 shows the location prompt with its Android panel, sets gameoverdisplay and hides
		// the anchor. Case 1 clears the flag, hides the prompt and shows the anchor. Case 2
		// destroys the prompt only if one exists. Any other value changes nothing.
		int loc = iBeaconReceiver.IsGPSAvailable();

		switch (loc)
		{
			case 0:
				if (needlocation_overlay==null)
				{
					needlocation_overlay = Instantiate(Resources.Load("Scene_Parts/targetmap/needlocation_overlay", typeof(GameObject))) as GameObject;
					needlocation_overlay.name = "needlocation_overlay";
					Helper.FindInChildren(needlocation_overlay, "PanelIos").SetActive(false);
					Helper.FindInChildren(needlocation_overlay, "PanelAndroid").SetActive(true);

				}
				// Re-parented every frame while case 0 holds, so the prompt stays under the
				// current root attach.
				needlocation_overlay.transform.SetParent(overallinterface.GetRootAttach().transform);

				bufferme.SetInt("gameoverdisplay", 1);

				needlocation_overlay.SetActive(true);
				SpecialPanelAnchor.SetActive(false);
				break;

			case 1:
				bufferme.DeleteKey("gameoverdisplay");
				if (needlocation_overlay != null)
				{
					needlocation_overlay.SetActive(false);
				}
				SpecialPanelAnchor.SetActive(true);
				break;

			case 2:
				if (needlocation_overlay != null)
				{
					needlocation_overlay.SetActive(false);
					bufferme.DeleteKey("gameoverdisplay");
					GameObject.Destroy(needlocation_overlay);
					needlocation_overlay = null;
					SpecialPanelAnchor.SetActive(true);
				}
				break;
		}


		// it's turned  off, so we have to get the position of the selecticon by "ourselves"
		if (overlayedtargetimage.active)
		{
			// Projects the marker's smallgfx from the GPS camera to the screen, then back into the
			// world of the overlay's Main Camera while keeping the image's own depth, so the image
			// sits over the marker on screen.
			Camera hookcam = GPSCamera.GetComponent<Camera>();
			GameObject hookon = Helper.FindInChildren(selecticon, "smallgfx");
			Vector3 hookontarget = hookcam.WorldToScreenPoint(hookon.transform.position);
			GameObject sceneover = Helper.FindInChildren(overallinterface.GetOver(), "Main Camera");
			Camera sceneovercam = sceneover.GetComponent<Camera>();
			hookontarget = sceneovercam.ScreenToWorldPoint(hookontarget);
			hookontarget.z = overlayedtargetimage.transform.position.z;
			overlayedtargetimage.transform.position = hookontarget;
		}
		else
		{
			GameObject hookon = selecticon;
			if (hookon != null)
			{
				hookon = Helper.FindInChildren(hookon, "smallgfx");
				if (hookon!=null)
				{
					// Without the overlay image, the marker graphic is held at unit scale.
					hookon.transform.localScale =new Vector3(1,1,1);
				}
			}
		}

		if (bufferme.HasKey("treasure_hunt"))
		{
			// While hints remain unfound, the target marker stays hidden; this is checked every
			// frame.
			if(trip_portal.Hints_HowMany() > trip_portal.Hints_HowManyFound())
			{
				tocloneopen.SetActive(false);
			}
		}

		Vector3 mypos = new Vector3(0,0,0);
		Vector3 pointerPos;
		if (compass.activeInHierarchy)
		{
			// The bearing from 2D_Pointer to selecticon uses the x and z ground plane. Example: a
			// target 1 unit along +x with dz 0 gives Atan2(-1, 0) = -π/2, which is -90 degrees.
			myposition = GameObject.Find("2D_Pointer");
			targetposition = selecticon;
			pointerPos = myposition.transform.position;
			mypos = targetposition.transform.position;
			float bearing = Mathf.Atan2(-(mypos.x - pointerPos.x), mypos.z - pointerPos.z);
			// Radians to degrees.
			bearing = bearing * 360 / (2f * Mathf.PI);
			mypos = compass.transform.eulerAngles;
			mypos.z = bearing;
			compass.transform.eulerAngles = mypos; 
		}

		// must now apply the compass stuff...
		bool smooth = true;
		// The stored heading is folded into the open range -360 to 360. Example: 725 drops to 365
		// and then 5; -400 rises to -40.
		float thisid = UnityEngine.PlayerPrefs.GetFloat("claudecoordscompass");
		while (thisid>=360f)
		{
			thisid-=360f;
		}
		while (thisid<=-360f)
		{
			thisid+=360f;
		}
		float diff = thisid-lastcompassvalue;

		// Once a heading has been accepted, the change is wrapped into -180..180; for example,
		// last 350 and new 10 gives -340, then 20. A change under 2.4 degrees turns smoothing off
		// for this frame, so turnme is left alone.
		if (lastcompassvalue!=-10000f)
		{
			if (diff>180f)
			{
				diff-=360f;
			}
			if (diff<-180f)
			{
				diff+=360f;
			}
			if ((diff>-2.4f)&&(diff<2.4f))
			{
				smooth=false;
			}
		}

		// Changes under 5 degrees are dropped by snapping back to the last accepted heading; for
		// example, last 100 and new 103 keeps 100. On the first frame diff is near 10000, so the
		// reading passes.
		if (Mathf.Abs(diff)<5f)
		{
			//5 seems to be a safe zone
			thisid = lastcompassvalue;
		}

		Vector3 myeuler = turnme.transform.localEulerAngles;
		//must record last frame stuff here...
		if (smooth)
		{
			float move_speed = 0f;

			// diff now becomes the wrapped gap between the target heading and turnme's current
			// yaw.
			diff = thisid-myeuler.y;

			if (diff>180f)
			{
				diff-=360f;
			}
			if (diff<-180f)
			{
				diff+=360f;
			}
			//Normally this geos as LOW as 0.2 -.2 f and goes upto like 12 or 24...
			// but with mapbox maps geos up as high as like 50 or so...
			if (diff>0)	
			{
				// Speed rises in steps with the gap: over 2 gives 1, over 10 gives 1.2, over 30
				// gives 1.5, over 50 gives 2, over 80 gives 2.5 and over 100 gives 3. A gap of 2
				// or less records the heading as lastcompassvalue and stops.
				if (diff<=2)
				{
					lastcompassvalue = thisid;
					move_speed = 0f;
				}
				if (diff > 2)
				{
					move_speed = 1f;
				}
				if (diff > 10)
				{
					move_speed = 1.2f;
				}
				if (diff > 30)
				{
					move_speed = 1.5f;
				}
				if (diff > 50)
				{
					move_speed = 2f;
				}
				if (diff > 80)
				{
					move_speed = 2.5f;
				}
				if (diff > 100)
				{
					move_speed = 3f;
				}
			}
			else
			{
				// Mirror of the positive branch for negative gaps.
				if (diff >= -2)
				{
					lastcompassvalue = thisid;
					move_speed = 0f;
				}
				if (diff < -2)
				{
					move_speed = -1f;
				}
				if (diff < -10)
				{
					move_speed = -1.2f;
				}
				if (diff < -30)
				{
					move_speed = -1.5f;
				}
				if (diff < -50)
				{
					move_speed = -2f;
				}
				if (diff < -80)
				{
					move_speed = -2.5f;
				}
				if (diff < -100)
				{
					move_speed = -3f;
				}
			}

			// Scales the step to the frame time. Example: a 35 degree gap gives 1.5, and at
			// deltaTime 1/60 turnme turns 1.5 degrees this frame.
			move_speed *= 60f * Time.deltaTime;
			// Gaps over 12 degrees add the step directly. Smaller gaps ease toward it with
			// SmoothDamp over 0.1 s, starting from zero velocity every frame.
			if (Mathf.Abs(diff)>12f)
			{
				//do snap mode.
				myeuler.y+=move_speed;
			}
			else
			{
					//do smoothy mode
					float time = 0.1f;
					float vari=0f;
					
					myeuler.y = Mathf.SmoothDamp(myeuler.y,myeuler.y+move_speed, ref vari, time);
			}
			turnme.transform.localEulerAngles = myeuler;
		}

		// Adds the camera yaw to the bearing so the compass stays aimed at the target as the view
		// turns. mypos holds the compass angles only when the compass is active.
		mypos.z = mypos.z+myeuler.y;
		if (compass.activeInHierarchy )
		{
			compass.transform.eulerAngles = mypos; 
		}

		// launchfadetime leaves a four second gap before FadeAway can start again.
		if ((launchfadetime<Time.time) && (launchfader))
		{
			launchfadetime = Time.time + 4f;
			launchfader = false;
			StartCoroutine(FadeAway());
		}
	}

	private IEnumerator FadeAway()
	{
		// No location score is paid when the target was skipped.
		if (emergencybutton.targetskipped == false)
		{
			ScoresHelper.OnLocationScore(0);
			if(GameBoardOverlay.GetScoretype()==GameBoardOverlay.Score_type.score)
			{
				int flag = trip_portal.ChallengeLoadFlags(bufferme.GetInt("current_challengenr",0));
				// Bit 0 of the challenge flags records that the location was already scored, so
				// the score is paid once. Example: flags 5 has bit 0 set and skips; flags 4 pays.
				uint eval2 = (uint)(flag & (1 << 0));

				if (eval2 != 1u)
				{	
					GameObject scoreobj = GameObject.Find ("ScoreGoesUp");
					GameObject ScorePlace = GameObject.Find("ScorePlace");
					if (ScorePlace != null)
					{
						// Adds a Blinkthis component to the score field and starts it blinking.
						ScorePlace.AddComponent<Blinkthis>();
						Blinkthis bt = ScorePlace.GetComponent<Blinkthis>();
						bt.StartBlinking(true);
					}
					// Passes 2 for treasure hunts and 1 otherwise.
					ScoresHelper.OnLocationScore(bufferme.HasKey("treasure_hunt") ? 2 : 1);
					trip_portal.ChallengeSetFlags(bufferme.GetInt("current_challengenr",0), 1); // 1 = location found
					if (scoreobj)
					{
						scoreobj.SetActive(false);
					}

					// Polls every 0.03 s and ends only once oldscore_ for the current game code is
					// no longer below score_, then waits half a second more.
					while (bufferme.GetInt("oldscore_" + bufferme.GetString("current_gamecode"), 0) < 
					       bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0))
					{
						yield return new WaitForSeconds(0.03f);
					}
					yield return new WaitForSeconds(0.5f);
				}
			}
		}
		// A treasure hunt ends at the reward screen. It sets treasure_hunt_done and the storyboard
		// end flag, and builds ScoreCounterWithRewards under the root only when TryEOGEmail
		// returns false.
		if (bufferme.HasKey("treasure_hunt"))
		{
			XmlNode targetnode = overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
			bufferme.SetInt("treasure_hunt_done",1);
			Debug.Log("TREASUR HUNT TARGET MAP DONE");
			game_storyboard.EOGameStoryboard = true;
			rewardScriptData rd = new rewardScriptData(true, true);
			rewardScript.dataToDisplay = rd;
			if(!rewardScript.TryEOGEmail())
			{
				rewardScript.CameFromMap = true;
				GameObject srcpointu = (GameObject)Instantiate(Resources.Load("Scene_Parts/rewards/ScoreCounterWithRewards", typeof(GameObject)));
				srcpointu.name = srcpointu.name.Replace("(Clone)", string.Empty);
				srcpointu.transform.SetParent(overallinterface.GetRootAttach().transform);
			}
		}
		else
		{
			overall.OpenNextScene("game_storyboard", string.Empty);
		}
	}

	void OnDestroy()
	{
		// Releases the textures this scene made and clears the static anchor so the next Awake
		// creates a new one.
		bufferme.DeleteKey("gameoverdisplay");
		if (avatar != null) Destroy(avatar);
		if (bgpicture_text != null) Destroy(bgpicture_text);
		if (toplayer_text != null) Destroy(toplayer_text);
		if (compass_text != null) Destroy(compass_text);
		SpecialPanelAnchor = null;
	}

	void OnDisable()
	{
	}

	private IEnumerator VerifyAndLoadCompass()
	{
		// Started as a coroutine from Awake. Each image load yields, so the overlays appear some
		// frames after the scene starts.
		string fname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME+ "/" + overallinterface.currentgamechallengedir;
		bufferme.SetInt("maskapplied",0);

		// Without the full screen compass, the NavigationBackground image fills bgpicture and
		// maskapplied is set to 1.
		if(!overallinterface.FullScreenCompass)
		{
			overlayedtargetimage.SetActive(false);

			bgpicture.SetActive(false);
			StaticHelper.LoadChallengeTextureInObject("NavigationBackground", bgpicture, -1);
			bufferme.SetInt("maskapplied",1);
			bgpicture.SetActive(true);
			// A width over height above 0.6 scales the compass by 1.3. For example, 1080x1920 is
			// 0.5625 and stays at 1, while 1536x2048 is 0.75 and scales.
			if((((float)Screen.width/(float)Screen.height) > 0.6f))
			{
				try
				{
					// lets zoom map up on taller than usual phones
					compass.transform.localScale = new Vector3(1.3f,1.3f,1.3f);
				}
				catch
				{
					Debug.Log("oops");
				}
			}

		}
		else
		{
			bufferme.SetInt("maskapplied",0);
			bgpicture.SetActive(false);
		}

		// Searches upward from the challenge root folder, dropping one folder per step, for
		// NavigationMapOverlay.png and then .jpg; the nearest match wins. The game folder itself
		// is not checked: with root game/a/b it looks in game/a/b and game/a only.
		fname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME+ "/" + overallinterface.currentgamerootdir; 
		
		while (fname != Application.persistentDataPath + "/" + overallinterface._CURRENTGAME)
		{						
			// only one thing to load, the top layer
			string mypath2 = fname + "/NavigationMapOverlay.png";

			if (File.Exists(mypath2)==false)
			{
				mypath2 = mypath2.Replace(".png",".jpg");
			}
			if (File.Exists(mypath2))
			{
				if(mypath2.Contains(".png") == true) 
				{
					toplayer_text = new Texture2D(0, 0, TextureFormat.ARGB32, false);						
				}
				else
				{
					toplayer_text = new Texture2D(0, 0, TextureFormat.RGB24, false);						
				}
				WWW localwww = null;
				// Up to five tries, stopping at the first one without an error.
				for(int repeat = 0; repeat<5; repeat++)
				{
					localwww = new WWW("file://" + mypath2.Replace(" ", "%20"));
					yield return localwww;
					if(string.IsNullOrEmpty(localwww.error))
					{
						break;
					}
				}
				// The placeholder texture is destroyed and replaced by the loaded one.
				Destroy(toplayer_text);
				toplayer_text = localwww.textureNonReadable;
				toplayer.GetComponent<Renderer>().material.SetTexture ("_MainTex", toplayer_text);
				toplayer.SetActive(true);
				break;
			}
			fname = fname.Substring(0,fname.LastIndexOf("/"));
		}

		// The full screen compass keeps the top layer hidden even when one was found.
		if(overallinterface.FullScreenCompass)
		{
			toplayer.SetActive(false);
		}

		// Runs the same upward search for the direction arrow: DestinationBulletDirection2 with
		// the full screen compass and DestinationBulletDirection without it, png before jpg.
		fname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME+ "/" + overallinterface.currentgamerootdir;
		string mypath = string.Empty;

		while ((fname != Application.persistentDataPath + "/" + overallinterface._CURRENTGAME) )
		{
			mypath = fname;
			if(overallinterface.FullScreenCompass)
			{
				if (File.Exists(mypath + "/DestinationBulletDirection2.png"))
				{
					mypath = mypath + "/DestinationBulletDirection2.png";
					break;
				}
				if (File.Exists(mypath + "/DestinationBulletDirection2.jpg"))
				{
					mypath = mypath + "/DestinationBulletDirection2.jpg";
					break;
				}
			}
			else
			{
				if (File.Exists(mypath + "/DestinationBulletDirection.png"))
				{
					mypath = mypath + "/DestinationBulletDirection.png";
					break;
				}
				if (File.Exists(mypath + "/DestinationBulletDirection.jpg"))
				{
					mypath = mypath + "/DestinationBulletDirection.jpg";
					break;
				}
			}
			fname = fname.Substring(0,fname.LastIndexOf("/"));
		}

		// If the whole chain held no match, mypath is a folder path or empty, so the search
		// repeats with the other file name.
		if(File.Exists(mypath) == false)//didnt get anything...
		{
			fname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME+ "/" + overallinterface.currentgamerootdir;
			while ((fname != Application.persistentDataPath + "/" + overallinterface._CURRENTGAME) )
			{
				mypath = fname;
				if(overallinterface.FullScreenCompass)
				{
					if (File.Exists(mypath + "/DestinationBulletDirection.png"))
					{
						mypath = mypath + "/DestinationBulletDirection.png";
						break;
					}
					if (File.Exists(mypath + "/DestinationBulletDirection.jpg"))
					{
						mypath = mypath + "/DestinationBulletDirection.jpg";
						break;
					}
				}
				else
				{
					if (File.Exists(mypath + "/DestinationBulletDirection2.png"))
					{
						mypath = mypath + "/DestinationBulletDirection2.png";
						break;
					}
					if (File.Exists(mypath + "/DestinationBulletDirection2.jpg"))
					{
						mypath = mypath + "/DestinationBulletDirection2.jpg";
						break;
					}
				}
				fname = fname.Substring(0,fname.LastIndexOf("/"));
			}
		}

		if (File.Exists(mypath))
		{
			if(mypath.Contains(".png") == true) 
			{
				compass_text = new Texture2D(0, 0, TextureFormat.ARGB32, false);						
			}
			else
			{
				compass_text = new Texture2D(0, 0, TextureFormat.RGB24, false);						
			}
			WWW localwww = null;
			for(int repeat = 0; repeat<5; repeat++)
			{
				localwww = new WWW("file://" + mypath.Replace(" ", "%20"));
				yield return localwww;
				if(string.IsNullOrEmpty(localwww.error))
				{
					break;
				}
			}
			Destroy(compass_text);
			compass_text = localwww.textureNonReadable;
			compass.GetComponent<Renderer>().material.SetTexture ("_MainTex", compass_text);
			// In a treasure hunt the arrow shows only after every hint is found.
			if(bufferme.HasKey("treasure_hunt"))
			{
				if(trip_portal.Hints_HowMany() <= trip_portal.Hints_HowManyFound())
				{
					compass.SetActive(true);
				}
			}
			else
			{
				compass.SetActive(true);
			}
		}

		// When a map background shows, the target title and its background are cleared.
		if (bgpicture.active)
		{
			wraptextmesh.TryWrap(targettext.gameObject, string.Empty, false);
			textbackground.SetActive(false);
		}

		yield return new WaitForSeconds(1f);


		// After a one second pause, the ArrivedAtChallenge audio, if it has a file name, is loaded
		// into the shared challengefoundsound slot that Awake cleared.
		if (overallinterface.GetAudioFileName("ArrivedAtChallenge", null) != string.Empty)
		{
			WWW localwww = null;
			for(int repeat = 0; repeat<5; repeat++)
			{
				localwww = new WWW("file://" + overallinterface.GetAudioFileName("ArrivedAtChallenge", null).Replace(" ", "%20"));
				yield return localwww;
				if(string.IsNullOrEmpty(localwww.error))
				{
					break;
				}
			}
			overallinterface.challengefoundsound = localwww.GetAudioClip(false);
		}

		yield return new WaitForSeconds(0.02f);
	}


	IEnumerator LoadImage()
	{
		// Loads Avatar.png from the game folder, or from streaming assets when it is absent there.
		// avatar ends up holding the loaded texture, which OnDestroy releases.
		avatar = new Texture2D(0, 0, TextureFormat.ARGB32, false);						
		string pathtoload = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" +"Avatar.png";
		if (File.Exists(pathtoload) == false)
		{
			pathtoload = Application.streamingAssetsPath + "/" +"Avatar.png";
		}

		WWW localwww = null;
		for(int repeat = 0; repeat<5; repeat++)
		{
			localwww = new WWW("file://" + pathtoload.Replace(" ", "%20"));
			yield return localwww;
			if(string.IsNullOrEmpty(localwww.error))
			{
				break;
			}
		}
		avatar = localwww.textureNonReadable;
	}

	private void	FillGameDetails()
	{
		overallinterface.LoadRealGameDetails();

		//this is here to force a particular maps start location
		// for high zoom levels, i don't want it to auto-center, just put the area north west of that...
		string ss = bufferme.GetString("tilemap_startlocation");
		// Expects lat,lon. For example, 52.1,4.3 gives fixLat 52.1 and fixLon 4.3, and a part that
		// fails to parse becomes 0.
		if (ss!=string.Empty)
		{
			string[] words = ss.Split(',');
			float parltest;
			float.TryParse(words[0], out parltest);
			mymapnav.fixLat = parltest;
			float.TryParse(words[1], out parltest);
			mymapnav.fixLon = parltest;
		}

		// The target coordinates are written into this component on selecticon.
		SetGeolocation sg = tocloneopen.GetComponent<SetGeolocation>();


		overallinterface.LoadRealGameDetails();

		StartCoroutine("LoadImage");

		// Treasure hunts take the Location of TreasureChallenge. While hints remain, the compass
		// and DistanceBackground are hidden and the marker is moved to local y -10000. This path
		// returns without resetting current_storyboard_page.
		if (bufferme.HasKey("treasure_hunt"))
		{
			XmlNode	targetnode = overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");

			string target = overallinterface.GetMyValueFromRootNode("Location",targetnode);
			if (target!=string.Empty)
			{
				string[] words = target.Split(',');
				float parltest;
				float.TryParse(words[0], out parltest);
				sg.lat = parltest;
				float.TryParse(words[1], out parltest);
				sg.lon = parltest;
			}
			if(trip_portal.Hints_HowMany() > trip_portal.Hints_HowManyFound())
			{
				compass.SetActive(false);
				targetposition = selecticon;
				Vector3 target2 = targetposition.transform.localPosition;
				target2.y = -10000;
				targetposition.transform.localPosition = target2;
				top_anchor.SetActive(false);
			}
			return;
		}
		else
		{
			// Challenges are counted across all routes in order. For example, current_challengenr
			// 3 with routes of two and three challenges picks the second challenge of the second
			// route.
			int idd = 0;
			foreach (XmlNode nd in overallinterface.challengeroutes)
			{
				foreach (XmlNode nd2 in nd.SelectSingleNode("Challenges"))
				{
					if (idd == bufferme.GetInt("current_challengenr",0))
					{
						string target = overallinterface.GetMyValueFromRootNode("Location",nd2);
						if (target!=string.Empty)
						{
							string[] words = target.Split(',');
							float parltest;
							float.TryParse(words[0], out parltest);
							sg.lat = parltest;
							float.TryParse(words[1], out parltest);
							sg.lon = parltest;
						}
						bufferme.SetInt("current_storyboard_page",0);
						return;
					}
					idd++;
				}
				
			}
		}
		// Reached when no challenge matches the number; the storyboard page still resets to 0.
		bufferme.SetInt("current_storyboard_page",0);
	}
}
