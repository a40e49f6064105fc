/*
 * Drives scene transitions through bufferme keys. Another script requests a scene by setting
 * "globalscenefader"; Update moves that value to "globalscenefader_param" and starts fadeout,
 * which asks checkinternet for a screenshot, plays a sound, uploads pending data at most every 30
 * seconds and calls the two overallinterface load steps. In the new scene, Start runs fadein,
 * which animates the screenshot away by fading, sliding or moving tiles, then destroys it. Static
 * flags such as dontfadein and dontscreenshot let other code change the next transition. A
 * keep-awake countdown, refreshed by taps or gyroscope motion, holds off screen sleep during
 * location checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class globalescenefader : MonoBehaviour
{
	static float forcefadespeed = 0.2f;
	static float forcefadespeed2 = 0.12f;
	float fadespeed = forcefadespeed;
	float fadespeedin = forcefadespeed2;
	static public bool ForceBlack;
	AudioSource audioSource;
	public static string LastPreLoadedScene = string.Empty;
	static public bool resetandfadeout = false;
	static public bool dontfadein = false;
	static public bool dontfadein_special = false;
	static public bool dontscreenshot = false;



	/// <summary>
	/// Seconds left during which the screen is kept awake, where 0 means the system sleep setting
	/// applies; it is static, so a running countdown carries across scene loads.
	/// </summary>
	static float startscenetime = 0;
	/// <summary>
	/// Set only by SetGyroSleepTimeOut and never cleared in this class; it turns on the motion
	/// check in Update.
	/// </summary>
	static bool gyroscopetimeout = false;
	/// <summary>
	/// Euler angles of the previous frame's gyro reading, compared with the current ones.
	/// </summary>
	Vector3 oldgyro;
	static public GameObject EventSystem;

	/// <summary>
	/// Time.time before which fadeout skips its upload; being static, the limit holds across
	/// scenes.
	/// </summary>
	static public float lastsavedstats = 0;
	/// <summary>
	/// Slide direction for the screenshot: 0 and 1 move xpos up or down, 2 and 3 move ypos. It is
	/// static, so consecutive type-1 slides rotate through all four.
	/// </summary>
	static int lastdirection;

	void Awake()
	{
		EventSystem = GameObject.Find ("EventSystem");
		oldgyro = Vector3.zero;
		Helper.DebugAwake (this.GetType ().ToString (), null);
		// These static flags are reset for the new scene, while dontfadein and dontfadein_special
		// are left as they are because fadein in Start still reads them.
		dontscreenshot = false;
		LastPreLoadedScene = string.Empty;
		resetandfadeout = false;
		ForceBlack = false;
		audioSource = gameObject.AddComponent<AudioSource>();
		// Clearing both request keys keeps a leftover request from the previous scene from
		// starting another fadeout in Update.
		bufferme.DeleteKey ("globalscenefader");
		bufferme.DeleteKey ("globalscenefader_param");

		// ALL the downloaddecompress are active then
		DownloadAndDecompress[] active = GameObject.FindObjectsOfType<DownloadAndDecompress> ();
		startscenetime = 0;

		// The sleep policy is touched only when no DownloadAndDecompress object exists; while one
		// does, the current setting is left alone.
		if (active.Length == 0) { // there are none active then

			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			location_detector reh = GameObject.FindObjectOfType<location_detector> ();
			if (reh != null && reh.ValidateLocation) {
				// 280 seconds of forced wake time while a location check is running.
				startscenetime = 280;
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
		}

		Helper.DebugAwake(this.GetType().ToString(), null);

		// send data to server every 20 sec. when coming from the game list
		if (overallinterface.lastloadedlevelname == "GameList") {
			StartCoroutine ("SendDataEvery120sec");
		}

	}

	// send the logs etc every 20 seconds
	IEnumerator SendDataEvery120sec()
	{
		// Never ends by itself; it stops when the object is destroyed, on StopAllCoroutines in
		// Update, or by name in fadeout, which works because it was started by name.
		while (true) {
			yield return new WaitForSeconds (20);
			overallinterface.GetOver().GetComponent<ServerConnector>().uploadAll();
		}
	}

	/// <summary>
	/// Lets other code keep the screen awake for 280 seconds; Update counts this down and a tap
	/// restarts it.
	/// </summary>
	static public void SetLongSleepTimeOut()
	{
		startscenetime = 280;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Works like SetLongSleepTimeOut, but device motion also restarts the countdown from then on.
	/// </summary>
	static public void SetGyroSleepTimeOut()
	{
		gyroscopetimeout = true;
		startscenetime = 280;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// On resume (pauseStatus false), the 280-second window is restarted if a location check is
		// still running.
		if (!pauseStatus) {
			location_detector reh = GameObject.FindObjectOfType<location_detector> ();
			if (reh != null && reh.ValidateLocation ) {
				startscenetime = 280;
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
		}
	}

	public void StartFadeIn()
	{
		StartCoroutine(fadein());
	}

	void Update()
	{
		// Example: after 280 s without a tap the sleep setting returns to SystemSetting, while a
		// tap with 200 s left sets the count back to 280.
		if (startscenetime > 0) {

			if (Input.GetMouseButtonDown (0)) {
				startscenetime=280;
			}

			startscenetime -= Time.deltaTime;
			if (startscenetime <= 0) {
				startscenetime = 0;
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
		}

		if (gyroscopetimeout && SystemInfo.supportsGyroscope && Input.gyro.enabled) {
			
			// Attitude y and z are swapped before taking Euler angles; a change of more than 10
			// degrees on any axis since the last frame counts as activity, including a wrap from
			// 359 to 1 degree, whose raw difference is 358.
			Quaternion transformed;
			transformed.x = Input.gyro.attitude.x;
			transformed.y = Input.gyro.attitude.z;
			transformed.z = Input.gyro.attitude.y;
			transformed.w = Input.gyro.attitude.w;

			Vector3 dd = transformed.eulerAngles;


			if (Mathf.Abs (dd.x - oldgyro.x) > 10 || Mathf.Abs (dd.y - oldgyro.y) > 10 || Mathf.Abs (dd.z - oldgyro.z) > 10) {
				startscenetime=280;
			}
			oldgyro = dd;
		}

		// A one-shot request from other code to cancel any running fade coroutine.
		if (resetandfadeout) {
			resetandfadeout = false;
			StopAllCoroutines ();
		}

		// The target is moved into the param key, so a second request made while one is pending
		// waits in "globalscenefader" until fadeout deletes the param key.
		if (!bufferme.HasKey ("globalscenefader_param") && bufferme.HasKey ("globalscenefader")) {
			bufferme.SetString ("globalscenefader_param", bufferme.GetString ("globalscenefader"));
			bufferme.DeleteKey ("globalscenefader");
			bufferme.Save ();
			// Stopping all coroutines cancels a running fadein or the upload loop before the scene
			// change starts.
			StopAllCoroutines();
			StartCoroutine ("fadeout");
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
		// Only dontfadein is cleared here; dontfadein_special keeps its value.
		dontfadein = false;
		logger.Reset();
	}

	IEnumerator fadeout()
	{
		yield return 0; // seems to waste any typed game function usage from the previous stage if that did not go to completion, so does this method
		string storyscene = bufferme.GetString ("globalscenefader_param");

		// Repeating a request for the scene already being loaded does nothing; Awake of each new
		// scene clears LastPreLoadedScene.
		if (LastPreLoadedScene == storyscene)
			yield break;
		
		logger.LogText ("Fadeout from " + overallinterface.loadedLevelname () + " to " + storyscene + "  dontscreenshot:" + dontscreenshot, 0);


		// The screenshot is requested one frame before loading so it can be captured; fadein later
		// animates it away over the new scene.
		if (!dontscreenshot) {
			checkinternet.TakeScreenShot = true;
			yield return 0;
		}
		// Deleting the param key lets Update accept the next request.
		bufferme.DeleteKey ("globalscenefader_param");
		bufferme.Save ();
		dontscreenshot = false;
		LastPreLoadedScene = storyscene;
		overallinterface.LoadLevelAsync1 (storyscene );

		audioSource.clip = overallinterface.fadeout;
		audioSource.Play();

		yield return new WaitForSeconds (0.05f);

		// Upload throttle example: a fadeout at Time.time 100 uploads and sets the limit to 130,
		// so a fadeout at 120 skips the upload. Uploading here also ends the periodic loop.
		if (lastsavedstats < Time.time)
		{
			StopCoroutine ("SendDataEvery120sec");
			lastsavedstats = Time.time + 30;
			overallinterface.GetOver().GetComponent<ServerConnector>().uploadAll();
		}

		overallinterface.LoadLevelAsync2 ();
		yield return 0; // load level will wait a little.
	}


	IEnumerator Specialprotection()
	{
		// Used instead of the normal fade when a dontfadein flag is set. It waits at least 5
		// seconds (100 waits of 0.05 s) plus a per-scene delay, then fades the screenshot out and
		// destroys it.
		for (int i = 0; i < 100; ++i) {
			yield return new WaitForSeconds (0.05f);
		}
		switch (overallinterface.loadedLevelname ()) {
		case "game_gps_targetmap": yield return new WaitForSeconds (1.2f); break;
		case "RewardScreen_challenge": yield return new WaitForSeconds (0.1f); break; // somehow the early fading can goof the questionaire
		case "game_target_ebeacon": yield return new WaitForSeconds (0.1f); break; // somehow the early fading can goof the ebeacon
		case "game_challengemap": yield return new WaitForSeconds (0.1f); break; // somehow the early fading can goof the ebeacon
		}

		dontfadein_special = false;
		dontfadein = false;
		// transcol goes from 1 toward 0 in steps of 1/6, one step per frame.
		if (checkinternet.ScreenShot != null) {
			float scrollsteps = 6;
			float newcolst = 1.0f / scrollsteps;
			checkinternet.transcol = 1.0f;
		 
			for (int ii = 0; ii < scrollsteps; ii++) {
				checkinternet.transcol -= newcolst;
				yield return null;
			}
		}
		// don't need the screenshot anymore
		if (checkinternet.ScreenShot != null) {
			GameObject.Destroy (checkinternet.ScreenShot);
			checkinternet.ScreenShot = null;
		}
	}

	IEnumerator TimerStarting()
	{
		// Scenes in the second list only get over_ride 2 and return. Scenes in the first list and
		// any unlisted scene go on to start the global timer.
		if (overallinterface.loadedLevelname () == "game_challenge_Rating" 
			|| overallinterface.loadedLevelname () == "game_Do" 
			|| overallinterface.loadedLevelname () == "game_Fillin" 
			|| overallinterface.loadedLevelname () == "game_weightedmultiplechoice" 
			|| overallinterface.loadedLevelname () == "game_multiplechoicesound" 
			|| overallinterface.loadedLevelname () == "game_Question" ) 
		{
			//nothing extra needed
		}
		else if (overallinterface.loadedLevelname () == "game_challenge_Qr" 
			|| overallinterface.loadedLevelname () == "game_challenge_SlidingPuzzle" 
			|| overallinterface.loadedLevelname () == "game_catchthemall"
			|| overallinterface.loadedLevelname () == "game_multiplechoice"
			|| overallinterface.loadedLevelname () == "game_normalpuzzlechallenge"
			|| overallinterface.loadedLevelname () == "SwipingChallenge_MarcelV3"
			|| overallinterface.loadedLevelname () == "game_multiplechoiceimage"
			|| overallinterface.loadedLevelname () == "game_webcamphoto"
		) 
		{
			timer_timer.over_ride = 2; // show already equipped
			yield break;
		}

		// Clearing the jump target keeps Start from running this again on a later load of the same
		// scene.
		bufferme.DeleteKey ("timerscreendone_jumpto");
		timer_timer.over_ride = 2; // show already equipped
		// Waits until fadein or Specialprotection has destroyed the screenshot, so the timer
		// starts once the new scene is visible.
		while (checkinternet.ScreenShot != null)
			yield return null;
		timer_timer.StartGlobaleTimer (bufferme.GetInt ("current_challengenr", 0).ToString ());

		timer_timer.over_ride = 0; // back to normal
	}

	void Start()
	{
		// A scene whose name matches the stored "timerscreendone_jumpto" value shows a full timer
		// bar and starts the timer sequence.
		if (overallinterface.loadedLevelname () == bufferme.GetString ("timerscreendone_jumpto")) {
			timerbar.timerpercentage = 1;
			StartCoroutine ("TimerStarting");
		}
		// startscene gets no fade here; StartFadeIn can still start one.
		if (overallinterface.loadedLevelname () != "startscene") {
			StartCoroutine (fadein ()); 
		}
	}

	IEnumerator fadein()
	{
		yield return 0;
		logger.LogText ("Fadein on " + overallinterface.loadedLevelname() + "  dontfadein:" + dontfadein + "   dontfadein_special:" + dontfadein_special, 0);

		// In GameList and game_loader the dontfadein flags are ignored and the normal fade runs;
		// elsewhere they hand over to Specialprotection.
		if (overallinterface.loadedLevelname () != "GameList" && overallinterface.loadedLevelname () != "game_loader") {
			if (dontfadein || dontfadein_special) {
				StartCoroutine ("Specialprotection");
				dontfadein_special = false;
				dontfadein = false;
				yield break; // nothing to do then
			}
		}

		dontfadein_special = false;
		dontfadein = false;
		// Short per-scene delays before the screenshot starts to move.
		switch (overallinterface.loadedLevelname ()) {
		case "game_gps_targetmap": yield return new WaitForSeconds (0.5f); break;
		case "RewardScreen_challenge": yield return new WaitForSeconds (0.3f); break; // somehow the early fading can goof the questionaire
		case "game_target_ebeacon": yield return new WaitForSeconds (0.3f); break; // somehow the early fading can goof the ebeacon
		case "game_challengemap": yield return new WaitForSeconds (0.3f); break; // somehow the early fading can goof the ebeacon
		}

		audioSource.clip = overallinterface.fadein;
		audioSource.Play();

		int type_goaway = 0;
		// Because && binds tighter than ||, coming from GameList always hides the web view, while
		// coming from profiledispatch hides it only when CameFromBackPanda is false.
		if (overallinterface.lastshowedlevelname == "GameList" || overallinterface.lastshowedlevelname== "profiledispatch" && !ProfileDispatch.CameFromBackPanda) {
			if (gamelistwebview.webView != null) {
				gamelistwebview.webView.Hide (false, UniWebViewTransitionEdge.None, 0.4f, null);
			}
		} 
		ProfileDispatch.CameFromBackPanda = false; // reset it
		if (overallinterface.loadedLevelname () == "game_storyboard") {
			// The screenshot stays fully over the scene until the video player clears
			// WaitForVideoToBeReady.
			while (MedaiPlayer_Taltano.WaitForVideoToBeReady)
				yield return null; // block the fadein until we actually see the movie
		}

		// The animation type is 0 outside games or for brands other than taltano (compared in
		// lowercase); otherwise the scene name decides, and unknown scenes get 0.
		if (!overallinterface.IamInAGame ) {
			type_goaway = 0;
		} else if (BrandData.BrandPreciseName.ToLower () != "taltano") {
			type_goaway = 0;
		} else {
			type_goaway = UnityEngine.Random.Range (0, 4); // which way the screenshot goes away when in a game

			switch (overallinterface.loadedLevelname ()) {
			case "game_intro": type_goaway = 4; break;
			case "game_storyboard": type_goaway = 4; break;
			case "game_challengemap": type_goaway = 0; break;
			case "game_gps_globalmap": type_goaway = 0; break;

			case "game_gps_targetmap": type_goaway = 1; break;
			case "game_target_ebeacon": type_goaway = 1; break;

			case "SwipingChallenge_MarcelV3": type_goaway = 6; break;
			case "game_Do": type_goaway = 6; break; 
			case "game_enteremail": type_goaway = 6; break;
			case "game_Fillin": type_goaway = 6; break;
			case "game_multiplechoice": type_goaway = 6; break;
			case "game_Question": type_goaway = 6; break;
			case "game_multiplechoiceimage": type_goaway = 6; break;
			case "game_catchthemall": type_goaway = 6; break;
			case "game_multiplechoicesound": type_goaway = 6; break;
			case "game_challenge_Qr": type_goaway = 6; break;
			case "game_normalpuzzlechallenge": type_goaway = 6; break;
			case "game_challenge_Rating": type_goaway = 6; break;
			case "game_webcamphoto": type_goaway = 6; break;
			case "game_challenge_SlidingPuzzle": type_goaway = 6; break;
			case "game_weightedmultiplechoice": type_goaway = 6; break;

			case "Invade_mainscene": type_goaway = 7; break;

			case "FlappyTaltano_MainScene": type_goaway = 8; break;

			case "xbaill-mainscene": type_goaway = 7; break;

			case "mavoid_main scene": type_goaway = 8; break;

			case "RewardScreen_challenge": type_goaway = 0; break;

			default: type_goaway = 0; break;
			}
		}

		// evenly
		if (type_goaway == 1) {
			// Type 1 steps the shared direction 0, 1, 2, 3, 0, so consecutive slides leave in
			// different directions.
			lastdirection = lastdirection + 1;
			if (lastdirection == 4)
				lastdirection = 0;
		}

		// fishes
		if (type_goaway >= 3 && type_goaway <= 6) {
			// Types 3 to 6 become a slide in a fixed direction: type 4 maps to direction 1 and
			// type 6 to direction 3.
			lastdirection = type_goaway - 3;
			type_goaway = 1;
		}

		switch (type_goaway) {
		case 0:
			{
				// Plain fade: transcol drops by 1/6 per frame and reaches about 0 after 6 frames.
				float scrollsteps = 6; float newcolst = 1.0f / scrollsteps;
				checkinternet.transcol = 1.0f;

				for (int ii = 0; ii < scrollsteps; ii++) {
					checkinternet.transcol -= newcolst;
					yield return null;
				}
				break;
			}
		case 1:
			{
				// Slide: over 20 frames, xpos or ypos moves by a twentieth of the screen size per
				// frame, so the screenshot travels one full width or height; on a 1080-wide
				// screen, direction 0 adds 54 per frame.
				float scrollsteps = 20.0f; float newcolst = 1.0f / scrollsteps;
				float adderx = 0;
				float addery = 0;
				switch (lastdirection) {
				case 0: adderx = Screen.width / scrollsteps; break;
				case 1: adderx = (-Screen.width / scrollsteps); break;
				case 2: addery = (Screen.height / scrollsteps); break;
				case 3: addery = (-Screen.height / scrollsteps); break;
				}

				for (int ii = 0; ii < scrollsteps; ii++) {
					checkinternet.xpos += adderx;
					checkinternet.ypos += addery;
					yield return null;
				}
				break;
			}
		case 2:
			{
				// Tile mode: screenshotdrawingtype 1 switches the drawing to the 20 pieces (5 by
				// 4, index i*4+ii) whose positions are in falling_x and falling_y.
				checkinternet.screenshotdrawingtype = 1;
				bool oneishigher = true;
				// Each piece moves by its velocity and gains 0.9 downward speed per step, scaled
				// by fixedDeltaTime*60 rather than frame time. The loop ends once every piece has
				// y at or beyond Screen.height.
				while (oneishigher) {
					oneishigher = false;
					for (int i = 0; i < 5; ++i) {
						for (int ii = 0; ii < 4; ++ii) {
							checkinternet.falling_x [i * 4 + ii] = checkinternet.falling_x [i * 4 + ii] + checkinternet.dfalling_x [i * 4 + ii] * Time.fixedDeltaTime * 60.0f;
							checkinternet.falling_y [i * 4 + ii] = checkinternet.falling_y [i * 4 + ii] + checkinternet.dfalling_y [i * 4 + ii] * Time.fixedDeltaTime * 60.0f;
							checkinternet.dfalling_y [i * 4 + ii] = checkinternet.dfalling_y [i * 4 + ii] + 0.9f * Time.fixedDeltaTime * 60.0f;

							if (checkinternet.falling_y [i * 4 + ii] < Screen.height) {
								oneishigher = true; 
							}
						}
					}

					yield return null;
				}
				break;
			}
		case 7:
			{
				checkinternet.screenshotdrawingtype = 1;
				bool oneishigher = true;
				// Pieces are moved to twice the screen height, one per frame, so all 20 are gone
				// after 20 frames.
				for (int ii = 0; ii < 20; ii++) {
					checkinternet.falling_y [ii] = Screen.height * 2;
					yield return null;
				}
				break;
			}
		case 8:
			{
				checkinternet.screenshotdrawingtype = 1;
				// Even rows move right and odd rows move left by 20*fixedDeltaTime*60 per frame.
				// Piece 0 is in an even row, so the loop ends once it passes Screen.width + 50.
				while (checkinternet.falling_x [0] < Screen.width + 50) {
					for (int i = 0; i < 5; ++i) {
						for (int ii = 0; ii < 4; ++ii) {
							if ((i & 1) == 0) {
								checkinternet.falling_x [i * 4 + ii] = checkinternet.falling_x [i * 4 + ii] + 20.0f * Time.fixedDeltaTime * 60.0f;
							} else {
								checkinternet.falling_x [i * 4 + ii] = checkinternet.falling_x [i * 4 + ii] - 20.0f * Time.fixedDeltaTime * 60.0f;
							}
						}
					}

					yield return null;
				}
				break;
			}
		}

		// Whatever animation ran, the screenshot is destroyed here and normal drawing is restored.
		if (checkinternet.ScreenShot != null) {
			GameObject.Destroy (checkinternet.ScreenShot);
			checkinternet.ScreenShot = null;
		} 
		checkinternet.screenshotdrawingtype = 0;

		fadespeedin = forcefadespeed2;
		yield return 0;
	}

}
