/*
 * Plays one video for a storyboard page, from a local file or a web URL. YouTube-style URLs are
 * first turned into a playable address through YoutubeVideo. The class also shows a
 * play/pause/quit/seek overlay that fades out after a tap. Nearly all state is static, so the
 * static entry points (StartLoadHttp, StartLoadFile, StartPlaying, PausePlaying, EndPlaying) act
 * on the scrMedia controller that FirstRun wires up during Awake. When the controller raises
 * OnReady, StartWhenFadeReady plays muted past set seek positions, fits the surface to the device
 * orientation, pauses, waits for checkinternet.ScreenShot to clear, then plays with sound. Update
 * refreshes the time labels and debounces rotation, and OnEnd moves the storyboard to its next
 * page or scene.
 */
using UnityEngine;
using System.Collections;
using YoutubeExtractor;
using System.Collections.Generic;
using System;
using System.IO;

public class MedaiPlayer_Taltano : MonoBehaviour 
{
	/// <summary>
	/// Path or URL read by StartLoadFile and StartLoadHttp; set it before calling either.
	/// </summary>
	public static string VideoToLoad = string.Empty;
	/// <summary>
	/// Set by EndPlaying and OnEnd; while true, Update hides the overlay and stops refreshing
	/// labels. Cleared again by the load and play methods.
	/// </summary>
	private static bool m_bFinish;
	private static string MyYouTubeUrl = string.Empty;

	/// <summary>
	/// The single player controller shared by all static methods. Only ResetVideoScreen and Update
	/// check it for null; the rest expect FirstRun to have set it.
	/// </summary>
	public static MediaPlayerCtrl scrMedia;
	private static GameObject videosurface;
	
	private static Camera mycam;

	/// <summary>
	/// World-space screen corners, computed once in Awake. SetVideoScreenOrientationAndSize uses
	/// their differences as the screen's width and height in world units.
	/// </summary>
	private static Vector3 leftbottom ;
	private static Vector3 righttop ;
	
	/// <summary>
	/// Flat-screen overlay controls, looked up by name under inner_anchor in GetInterfaceElements;
	/// the bottom trio below is a second bar/ball layout.
	/// </summary>
	private static GameObject videoguide_quit;
	private static GameObject videoguide_back;
	private static GameObject videoguide_play;
	private static GameObject videoguide_pause;
	private static GameObject videoguide_bar;
	private static GameObject videoguide_ball;

	private static GameObject videoguide_backbottom;
	private static GameObject videoguide_barbottom;
	private static GameObject videoguide_ballbottom;
	
	/// <summary>
	/// Overlay set for the 360 scene, looked up under game_storyboard.my360scene by
	/// SetSecondParameters.
	/// </summary>
	private static GameObject videoguide_quit2;
	private static GameObject videoguide_back2;
	private static GameObject videoguide_play2;
	private static GameObject videoguide_pause2;
	private static GameObject videoguide_bar2;
	private static GameObject videoguide_ball2;

	/// <summary>
	/// Parent of this component's GameObject, set in FirstRun; every child lookup by name searches
	/// under it.
	/// </summary>
	public static GameObject inner_anchor = null;
	/// <summary>
	/// Time.time until which the overlay stays visible. A tap sets it 2.5 s ahead, the last 0.5 s
	/// fades out, and 0 keeps the overlay hidden.
	/// </summary>
	public static float time_timeout = 0;
	/// <summary>
	/// Lets StopPlaying call Play only once; nothing in this class sets it back to false.
	/// </summary>
	private static bool firstset = false;

	private static TextMesh movieposition;
	private static TextMesh movielength;
	private static TextMesh moviepositionbottom;
	private static TextMesh movielengthbottom;

	private static TextMesh movieposition2;
	private static TextMesh movielength2;

    /// <summary>
    /// Duration in milliseconds, as last read by Update.
    /// </summary>
    public static float moviemillisecondslength;

	private static bool playedonce = false;
	private static string information = string.Empty;

	/// <summary>
	/// True once StartLoadHttp has run, false for file loads and after Awake.
	/// </summary>
	public static bool OnLine = false;
	public static bool IsYouTube = false;

	private static GameObject videoguide_quitscene;
	private static GameObject videoguide_validscene;
	/// <summary>
	/// Taken from overallinterface.myself in Awake; StartLoadHttp refuses to load when its
	/// connected flag is false.
	/// </summary>
	private static checkinternet internet;

	/// <summary>
	/// While true, CheckOrientation ignores device rotation. SetVideoScreenOrientationAndSize2 sets
	/// it, and StartWhenFadeReady clears it after the warm-up pause.
	/// </summary>
	public static bool orientationlock = false;

	/// <summary>
	/// True from the start of a load until StartWhenFadeReady pauses after warm-up; also cleared in
	/// OnDestroy.
	/// </summary>
	public static bool WaitForVideoToBeReady = false;

    /// <summary>
    /// Lets the static StartLoadHttp reach a component instance, since starting a coroutine needs
    /// one.
    /// </summary>
    public static GameObject myself;

	public MedaiPlayer_Taltano() : base() {
	}

	/// <summary>
	/// Paints both textures black one pixel at a time, then uploads each with Apply, so a new load
	/// starts from a black frame. A 640x360 texture costs 230,400 SetPixel calls.
	/// </summary>
	public static void ResetVideoScreen() {
		if(scrMedia!=null) {
			if(scrMedia.m_VideoTexture!=null) {
				for(int e=0;e<scrMedia.m_VideoTexture.height;e++) {
					for(int f=0;f<scrMedia.m_VideoTexture.width;f++) {
						scrMedia.m_VideoTexture.SetPixel(f, e, Color.black);
					}
				}
				scrMedia.m_VideoTexture.Apply();
			}

			if(scrMedia.m_VideoTextureDummy!=null) {
				for(int e=0;e<scrMedia.m_VideoTextureDummy.height;e++) {
					for(int f=0;f<scrMedia.m_VideoTextureDummy.width;f++) {
						scrMedia.m_VideoTextureDummy.SetPixel(f, e, Color.black);
					}
				}
				scrMedia.m_VideoTextureDummy.Apply();
			}
		}
	}

	/// <summary>
	/// In 360 mode, shows the "2" set (back only on a preview page) and hides the flat set;
	/// otherwise does the reverse. If the 360 set is missing, it is looked up first. In 360 mode
	/// with no my360scene, none of the "2" controls are shown.
	/// </summary>
	public static void DisplayInterface() {
		if(game_storyboard.ami360) {
			if(videoguide_back2==null) {
				GetInterfaceElements(inner_anchor);
			}

			if(game_storyboard.my360scene!=null) {
				Helper.SetState( videoguide_quit2, true);
			
				if(game_storyboard.isPreviewPage) {
					Helper.SetState( videoguide_back2, true);
				} else {
					Helper.SetState( videoguide_back2, false);
				}
		
				// Play and pause icons are exclusive: while playing, pause is offered, and
				// otherwise play is offered.
				if(scrMedia.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
					Helper.SetState( videoguide_pause2, true);
					Helper.SetState( videoguide_play2, false);
				} else {
					Helper.SetState( videoguide_pause2, false);
					Helper.SetState( videoguide_play2, true);
				}	

				Helper.SetState( videoguide_bar2, true);
				Helper.SetState( videoguide_ball2, true);
			}

			if(videoguide_back!=null) {
				Helper.SetState( videoguide_quit, false);
				Helper.SetState( videoguide_back, false);
				Helper.SetState( videoguide_play, false);
				Helper.SetState( videoguide_pause, false);
				Helper.SetState( videoguide_bar, false);
				Helper.SetState( videoguide_ball, false);
				Helper.SetState( videoguide_backbottom, false);
				Helper.SetState( videoguide_barbottom, false);
				Helper.SetState( videoguide_ballbottom, false);
			}
		} else {
			// Both flat layouts (top and bottom bar) are shown together; back appears only on a
			// preview page.
			if(scrMedia.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
				Helper.SetState( videoguide_pause, true);
				Helper.SetState( videoguide_play, false);
			} else {
				Helper.SetState( videoguide_pause, false);
				Helper.SetState( videoguide_play, true);
			}

			Helper.SetState( videoguide_bar, true);
			Helper.SetState( videoguide_ball, true);

			Helper.SetState( videoguide_quit, true);
			Helper.SetState( videoguide_backbottom, true);
			Helper.SetState( videoguide_barbottom, true);
			Helper.SetState( videoguide_ballbottom, true);

			if(game_storyboard.isPreviewPage) {
				Helper.SetState( videoguide_back, true);
			} else {
				Helper.SetState( videoguide_back, false);
			}
			
			if(game_storyboard.my360scene!=null && videoguide_back2!=null) {
				Helper.SetState( videoguide_back2, false);
				Helper.SetState( videoguide_quit2, false);
				Helper.SetState( videoguide_play2, false);
				Helper.SetState( videoguide_pause2, false);
				Helper.SetState( videoguide_bar2, false);
				Helper.SetState( videoguide_ball2, false);
			}
		}
	}

	/// <summary>
	/// Hides both overlay sets. videoguide_back stands as the sign that the flat set was found.
	/// </summary>
	public static void HideInterface() {
		if(videoguide_back!=null) {
			Helper.SetState( videoguide_back, false);
			Helper.SetState( videoguide_quit, false);
			Helper.SetState( videoguide_play, false);
			Helper.SetState( videoguide_pause, false);
			Helper.SetState( videoguide_bar, false);
			Helper.SetState( videoguide_ball, false);

			Helper.SetState( videoguide_backbottom, false);
			Helper.SetState( videoguide_barbottom, false);
			Helper.SetState( videoguide_ballbottom, false);
		}

		// The 360 set may exist only once my360scene does, so it is looked up here before being
		// hidden.
		if(game_storyboard.my360scene!=null) {
			if(videoguide_back2==null) {
				GetInterfaceElements(inner_anchor);
			}

			if(videoguide_back2!=null) {
				Helper.SetState( videoguide_back2, false);
				Helper.SetState( videoguide_quit2, false);
				Helper.SetState( videoguide_play2, false);
				Helper.SetState( videoguide_pause2, false);
				Helper.SetState( videoguide_bar2, false);
				Helper.SetState( videoguide_ball2, false);
			}
		}
	}

	/// <summary>
	/// Adopts inn only when no anchor is known yet. The flat lookups run once, guarded by
	/// videoguide_quit being null, while the 360 set is refreshed on every call.
	/// </summary>
	public static void GetInterfaceElements(GameObject inn) {
		if(inner_anchor==null) {
			inner_anchor = inn;
		}

		if(videoguide_quit==null) {
			videoguide_back = Helper.FindInChildren(inner_anchor, "videoguide_back");
			videoguide_quit = Helper.FindInChildren(inner_anchor, "videoguide_quit");
			videoguide_play = Helper.FindInChildren(inner_anchor, "videoguide_play");
			videoguide_pause = Helper.FindInChildren(inner_anchor, "videoguide_pause");
			videoguide_bar = Helper.FindInChildren(inner_anchor, "videoguide_bar");
			videoguide_ball = Helper.FindInChildren(inner_anchor, "videoguide_ball");

			videoguide_backbottom = Helper.FindInChildren(inner_anchor, "videoguide_barbackgroundBottom");
			videoguide_barbottom = Helper.FindInChildren(inner_anchor, "videoguide_barBottom");
			videoguide_ballbottom = Helper.FindInChildren(inner_anchor, "videoguide_ballBottom");

			GameObject aa = Helper.FindInChildren(inner_anchor, "videoguide_length");
			movielength = aa.GetComponent<TextMesh>();
			aa = Helper.FindInChildren(inner_anchor, "videoguide_position");
			movieposition = aa.GetComponent<TextMesh>();

			aa = Helper.FindInChildren(inner_anchor, "videoguide_lengthBottom");
			movielengthbottom = aa.GetComponent<TextMesh>();
			aa = Helper.FindInChildren(inner_anchor, "videoguide_positionBottom");
			moviepositionbottom = aa.GetComponent<TextMesh>();
		}

		SetSecondParameters();
	}
	
	// Awake is called when the script instance is being loaded.
	void  Awake() {

		Helper.DebugAwake(this.GetType().ToString());

        myself = this.gameObject;
		
		OnLine = false;
		
		if(overallinterface.myself!=null) {
			internet = overallinterface.myself.GetComponent<checkinternet>();
		}
		
		IsYouTube = false;
		
		// Needs a scene object named "Main Camera". Both corners are taken at depth 0 from that
		// camera.
		mycam = GameObject.Find("Main Camera").GetComponent<Camera>();
		leftbottom = mycam.ScreenToWorldPoint(Vector3.zero);
		righttop = mycam.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0));
		
		// FirstRun must come first: it sets inner_anchor and scrMedia, which the lookups below and
		// HideInterface rely on.
		FirstRun();
		GetInterfaceElements(inner_anchor);
		
		videoguide_quitscene = Helper.FindInChildren(inner_anchor, "videoguide_next");
		videoguide_validscene = Helper.FindInChildren(inner_anchor, "videoguide_validate");
		
		time_timeout = 0;
		Helper.DebugAwake(this.GetType().ToString());
		
		// The overlay starts hidden; Update shows it only once a video is ready and the screen is
		// tapped.
		HideInterface();
	}

	/// <summary>
	/// Re-finds the "2" controls and labels whenever my360scene exists. Update calls this each
	/// frame while videoguide_quit2 is still null.
	/// </summary>
	private static void SetSecondParameters() {
		if(game_storyboard.my360scene!=null) {
			videoguide_back2 = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_back2");
			videoguide_quit2 = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_quit2");
			videoguide_play2 = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_play2");
			videoguide_pause2 = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_pause2");
			videoguide_bar2 = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_bar2");
			videoguide_ball2 = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_ball2");

			GameObject aa = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_length2");
			movielength2 = aa.GetComponent<TextMesh>();
			aa = Helper.FindInChildren(game_storyboard.my360scene, "videoguide_position2");
			movieposition2 = aa.GetComponent<TextMesh>();
		}
	}

	/// <summary>
	/// The body runs only while videosurface is null (which, by Unity's rules, includes destroyed),
	/// so handlers are subscribed once per video surface.
	/// </summary>
	void FirstRun() {
		if(videosurface==null) {
			inner_anchor = gameObject.transform.parent.gameObject;

			if(inner_anchor!=null) {
				videosurface = Helper.FindInChildren(inner_anchor, "videoguide_video");

				if(videosurface!=null) {
					scrMedia = videosurface.GetComponent<MediaPlayerCtrl>();
					// OnEnd is static and OnReady is an instance method; both are invoked by the
					// controller.
					scrMedia.OnEnd += OnEnd;
					scrMedia.OnReady += OnReady;
					scrMedia.OnVideoError += OnVideoError;
				}
			}
		}
	}

	void OnVideoError(MediaPlayerCtrl.MEDIAPLAYER_ERROR error,MediaPlayerCtrl.MEDIAPLAYER_ERROR errorextra) {
		Debug.Log("OnVideoError:"+error);
	}

	/// <summary>
	/// alpha is the seconds left in the fade (0 to 0.5), scaled to a byte: 0.3 gives 0.3*255/0.5 =
	/// 153, and 0.5 gives 255. The RGB is read from the play icon's material and copied to the
	/// other controls, so they all take its colour. The back controls are not faded.
	/// </summary>
	void SetItemColors(float alpha) {
		DisplayInterface();

		alpha *= 255;
		alpha /= 0.5f;

		int cuanta = (int)alpha;

		if(videoguide_quit!=null) {
			Renderer tempRenderer;
			tempRenderer = videoguide_play.GetComponent<Renderer>();
			Color32 myColor = tempRenderer.material.GetColor("_Color");
			myColor.a = (byte)cuanta;
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_pause.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_bar.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_ball.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_quit.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);

			tempRenderer = videoguide_barbottom.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_ballbottom.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
		}

		if(game_storyboard.my360scene!=null) {

			Renderer tempRenderer;
			tempRenderer = videoguide_play2.GetComponent<Renderer>();
			Color32 myColor = tempRenderer.material.GetColor("_Color");
			myColor.a = (byte)cuanta;
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_quit2.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_pause2.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_bar2.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
			
			tempRenderer = videoguide_ball2.GetComponent<Renderer>();
			tempRenderer.material.SetColor("_Color", myColor);
		}
 	}

	/// <summary>
	/// Debounce counters from 0 to 10. Each frame, the one matching the device orientation rises
	/// and the other falls.
	/// </summary>
	private static int landscape = 0;
	private static int portrait = 0;

	/// <summary>
	/// Only for the flat screen and only when unlocked. Once a counter reaches 10, the layout is
	/// applied and the counter restarts at 0. OnReady seeds both at 8, so two portrait frames give
	/// 9, then 10, and trigger portrait sizing, which then repeats every ten frames until locked.
	/// </summary>
	static void CheckOrientation() {
		if(game_storyboard.my360scene==null) {
			if(orientationlock) {
				return;
			}

		
			if(landscape==10) {
				SetVideoScreenOrientationAndSize2(1);
				landscape = 0;
			}
			
			if(portrait==10) {
				SetVideoScreenOrientationAndSize2(0);
				portrait = 0;
			}
		}
	}

	// Update is called once per frame
	// Update is called every frame, if the MonoBehaviour is enabled.
	void  Update() {
		if(scrMedia==null) return;
		
		// m_bFirst is false until OnReady sets it, and EndPlaying and OnEnd clear it; with no
		// prepared video, the overlay stays hidden.
		if(scrMedia.m_bFirst==false) {
			time_timeout = 0;
			HideInterface();
		} else {
			// Three windows: more than 0.5 s left shows the overlay at full alpha, the last 0.5 s
			// fades it, and after that it is hidden. A tap at t=10 sets 12.5, so at t=12.2 the
			// alpha is 153.
			if((time_timeout-0.5f)<Time.time) {
				if(time_timeout<Time.time) {
					HideInterface();
				} else {
					SetItemColors(time_timeout-Time.time);
					
				}
			} else {
				SetItemColors(0.5f);
				DisplayInterface();
			}
		}	
		
		// Any left-button or touch release keeps the overlay up for 2.5 s.
		if(Input.GetMouseButtonUp(0)) {
			time_timeout = Time.time + 2.5f;
		}
		
		if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown ) {
			if(landscape>0) {
				landscape--;
			}
			if(portrait<10) {
				portrait++;
			}
		} else {
			if(portrait>0) {
				portrait--;
			}
			if(landscape<10) {
				landscape++;
			}
		}
		
		CheckOrientation();

		if(videoguide_quit2==null) {
			SetSecondParameters();
		}

		// A videoguide_black child at local x 1000 means the overlay is hidden and labels are not
		// refreshed; this child must exist under inner_anchor.
		GameObject movieblack = Helper.FindInChildren(inner_anchor, "videoguide_black");
		
		if(m_bFinish == true || movieblack.transform.localPosition.x==1000) {
			HideInterface();
			return;
		}
		
		// Labels are read only in these four steady states.
		if (!(scrMedia.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING
		    || scrMedia.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED
		    || scrMedia.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.READY
		    || scrMedia.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED)) {

			return;
		}

		// Duration in ms is shown as mm:ss: 125,400 ms gives 125 s, which is "02:05". With D2,
		// minutes above 99 print three digits.
		int movieMSLength = scrMedia.GetDuration();
        moviemillisecondslength = movieMSLength;

		int movieLength=movieMSLength/1000;

		int movieMinutes=movieLength/60;
		int movieSeconds=movieLength%60;
		int movieFraction=movieMSLength%1000;
		
		string filltext = movieMinutes.ToString("D2")+":"+movieSeconds.ToString("D2");
		if(movielength!=null) {
			movielength.text = filltext;
		}

		if(movielengthbottom!=null) {
			movielengthbottom.text = filltext;
		}

		if(movielength2!=null) {
			movielength2.text = filltext;
		}

		// The seek position is formatted the same way into the position labels.
		movieMSLength = scrMedia.GetSeekPosition();
		float ff = (float)movieMSLength;

		movieLength=movieMSLength/1000;

		movieMinutes=movieLength/60;
		movieSeconds=movieLength%60;
		movieFraction=movieMSLength%1000;
		
		filltext = movieMinutes.ToString("D2")+":"+movieSeconds.ToString("D2");
		if(movieposition!=null) {
			movieposition.text = filltext;
		}
		if(moviepositionbottom!=null) {
			moviepositionbottom.text = filltext;
		}

		if(movieposition2!=null) {
			movieposition2.text = filltext;
		}
	}

	/// <summary>
	/// Waits 100 s, then skips the storyboard page. OnReady stops it by name, so it fires only when
	/// the video never gets ready.
	/// </summary>
	IEnumerator VideoStarted_10_secondsSkip() {
		yield return new WaitForSeconds(100f);
		game_storyboard.StoryBoardSkipCurrentPage();
	}

	/// <summary>
	/// Returns false when offline or when YouTube resolution gives no URL; on both paths,
	/// WaitForVideoToBeReady and OnLine are already true.
	/// </summary>
	public static bool StartLoadHttp() {
		ResetVideoScreen();

		WaitForVideoToBeReady = true;

		HideInterface();

		OnLine = true;
		
		if(!internet.connected) {
			return false;
		}
		
		scrMedia.SeekTo(0);

		// Matches http or https, with or without www, on youtube. or youtu. hosts; any other
		// string is used as a direct URL.
		if(VideoToLoad.StartsWith("https://www.youtube.") ||
		   VideoToLoad.StartsWith("https://www.youtu.") ||
		   VideoToLoad.StartsWith("http://www.youtube.") ||
		   VideoToLoad.StartsWith("http://www.youtu.") ||
		   VideoToLoad.StartsWith("https://youtube.") ||
		   VideoToLoad.StartsWith("https://youtu.") ||
		   VideoToLoad.StartsWith("http://youtube.") ||
		   VideoToLoad.StartsWith("http://youtu.")) {
				MyYouTubeUrl = VideoToLoad;
				
				IsYouTube = true;
				
				string url=string.Empty;

				if(YoutubeVideo.Instance==null) {
					YoutubeVideo.Instance = UnityEngine.Object.FindObjectOfType<YoutubeVideo>();
				}

				// Any exception is swallowed, so url stays empty and the method returns false.
				try {
					url = YoutubeVideo.Instance.RequestVideo(VideoToLoad, 360);
				} catch {
				}
		
				// Unlike StartLoadFile, Load is not called here; the URL is only stored in
				// m_strFileName.
				if(url!=string.Empty) {
					scrMedia.m_strFileName = url;
				} else {
					return false;
				}
				
		} else {
			IsYouTube = false;
			scrMedia.m_strFileName = VideoToLoad;
		}
		
		m_bFinish = false;
		
		// The object is activated before StartCoroutine, because Unity will not start a coroutine
		// on an inactive GameObject.
		if (myself != null)
        {
            MedaiPlayer_Taltano mediaPlayer = myself.GetComponent<MedaiPlayer_Taltano>();
            if (mediaPlayer != null)
            {
                mediaPlayer.gameObject.SetActive(true);
                mediaPlayer.StartCoroutine("VideoStarted_10_secondsSkip");
            }
        }
		
		return true;
	}

	/// <summary>
	/// Loads directly through Load, with no connection check and no 100-second skip timer.
	/// </summary>
	public static void StartLoadFile() {
		ResetVideoScreen();

		WaitForVideoToBeReady = true;

		HideInterface();

		IsYouTube = false;

		scrMedia.SeekTo(0);
		
		OnLine = false;
		scrMedia.Load(VideoToLoad);
		m_bFinish = false;
	}

	/// <summary>
	/// Re-arms the overlay for 2.5 s. Only on its first call does it call Play.
	/// </summary>
	public static void StopPlaying() {
		time_timeout = Time.time + 2.5f;
		
		if (!firstset) {
			scrMedia.Play();
			m_bFinish = false;
			firstset = true;
		}
	}

	/// <summary>
	/// Setting time_timeout to 0 keeps the overlay hidden until the next tap.
	/// </summary>
	public static void StartPlaying() {
		scrMedia.Play();
		m_bFinish = false;
		
		playedonce = true;
		
		time_timeout = 0;
		HideInterface();
	}
	
	public static void PausePlaying() {
		scrMedia.Pause();
	}
	
	/// <summary>
	/// Frees the player and its texture, removes the controller component, and deletes
	/// persistentDataPath/Data recursively.
	/// </summary>
	void OnDestroy() {
		WaitForVideoToBeReady = false;
		scrMedia.UnLoad();
		scrMedia.DeleteVideoTexture();
		UnityEngine.Object.Destroy(scrMedia);
		
		if (Directory.Exists(Application.persistentDataPath + "/Data")) {
			Directory.Delete(Application.persistentDataPath + "/Data",true);
		}
	}

	/// <summary>
	/// Both branches clear the file name and m_bFirst, which makes Update keep the overlay hidden.
	/// Only the non-YouTube branch deletes the Data folder.
	/// </summary>
	public static void EndPlaying() {
		
		HideInterface();
		
		scrMedia.Pause();
		m_bFinish = true;
		scrMedia.UnLoad();
		
		if(IsYouTube) {
			scrMedia.m_strFileName = string.Empty;
			scrMedia.m_bFirst = false;
		} else {
			if (Directory.Exists(Application.persistentDataPath + "/Data")) {
				Directory.Delete(Application.persistentDataPath + "/Data",true);
			}
			scrMedia.m_strFileName = string.Empty;
			scrMedia.m_bFirst = false;
		}
		
		time_timeout = 0;
	}

	/// <summary>
	/// On the last page (page 4 of a count of 5), a challenge with a saved route, a preview, and
	/// not already on its preview page goes back to page 0 and forces a preview reload. Other last
	/// pages set nextscene. Any earlier page, such as 2, becomes 3 and reloads.
	/// </summary>
	static void OnEnd() {
		HideInterface();
		
		scrMedia.Pause();
		m_bFinish = true;
		
		if (bufferme.GetInt("current_storyboard_page")
		    == bufferme.GetInt("current_storyboard_pagescount")-1) {

			if(bufferme.HasKey("current_route_json")
			   && game_storyboard.mychallengehasapreview
			   && !game_storyboard.isPreviewPage) {
				
				bufferme.SetInt("current_storyboard_page",0);
				game_storyboard.forcepreviewload = true;
				game_storyboard.reloadpage = true;
			} else {
				game_storyboard.nextscene = true;
			}
		} else {
		
			int current_storyboard_page = bufferme.GetInt("current_storyboard_page");
			current_storyboard_page = current_storyboard_page+1;
			bufferme.SetInt("current_storyboard_page",current_storyboard_page);
			
			game_storyboard.reloadpage = true;
		}
		
		scrMedia.UnLoad();
		
		if(IsYouTube) {
			scrMedia.m_strFileName = string.Empty;
			scrMedia.m_bFirst = false;
		} else {
			if(Directory.Exists(Application.persistentDataPath + "/Data")) {
				Directory.Delete(Application.persistentDataPath + "/Data",true);
			}
			scrMedia.m_strFileName = string.Empty;
			scrMedia.m_bFirst = false;
		}
		
		time_timeout = 0;
	}
	
	/// <summary>
	/// dir2 0 asks for portrait, any other value for landscape, but a video taller than wide forces
	/// portrait. The lock is set when the result fits the video's shape. 1920x1080 with dir2=1
	/// locks, and with dir2=0 stays unlocked. 720x1280 always locks. A square video locks only in
	/// portrait.
	/// </summary>
	static void SetVideoScreenOrientationAndSize2(int dir2) {

		bool landscape2 = true;
		if(dir2==0) {
			landscape2 = false;
		}

		int width = scrMedia.GetVideoWidth();
		int height = scrMedia.GetVideoHeight();

		if(height>width) {
			landscape2 = false;
		}

		if(height<width) {
			if(landscape2) {
				orientationlock = true;
			}
		} else {
			if(!landscape2) {
				orientationlock = true;
			}
		}

		GameObject farvideoguidebottom = Helper.FindInChildren(inner_anchor, "videoguidebottomBottom");
		GameObject nearvideoguidebottom = Helper.FindInChildren(inner_anchor, "videoguidebottom");

		GameObject farvideoguide_quitinitial = Helper.FindInChildren(inner_anchor, "videoguide_quitinitial");
		GameObject nearvideoguide_quitinitial = Helper.FindInChildren(inner_anchor, "videoguide_quitdubble");

		GameObject mainvideo = Helper.FindInChildren(inner_anchor, "videoguide_video");
		Vector3 euler = mainvideo.transform.localEulerAngles;

		// Landscape turns the video and back control 90 degrees about z and swaps which bottom bar
		// is active.
		if(landscape2) {
			farvideoguidebottom.SetActive(false);
			nearvideoguidebottom.SetActive(true);
			euler.z = 90;
		} else {
			farvideoguidebottom.SetActive(true);
			nearvideoguidebottom.SetActive(false);
			euler.z = 0;
		}

		mainvideo.transform.localEulerAngles = euler;

		if(videoguide_back!=null) {
			videoguide_back.transform.localEulerAngles = euler;
		}

		if(landscape2) {
			euler.z = 90;
		} else {
			euler.z = 0;
		}

		if(videoguide_back!=null) {
			videoguide_play.transform.localEulerAngles = euler;
			videoguide_pause.transform.localEulerAngles = euler;
		}

		// Back and quit are rescaled to a uniform 1.25 on every call.
		euler = new Vector3(1.25f, 1.25f, 1.25f);

		videoguide_back.transform.localScale = euler;
		videoguide_quit.transform.localScale = euler;

		// Landscape places back by local y while portrait uses world y. The quit control's x is
		// copied from a marker: videoguide_quitinitial in landscape, videoguide_quitdubble in
		// portrait.
		if(landscape2) {

			euler = videoguide_back.transform.localPosition;
			euler.y = 1f;
			videoguide_back.transform.localPosition = euler;

			euler = videoguide_quit.transform.position;
			Vector3 cc = farvideoguide_quitinitial.transform.position;
			euler.x = cc.x;
			videoguide_quit.transform.position = euler;
		} else {
			euler = videoguide_back.transform.position;
			euler.y = 1.913f;
			videoguide_back.transform.position = euler;

			euler = videoguide_quit.transform.position;
			euler.x = nearvideoguide_quitinitial.transform.position.x;
			videoguide_quit.transform.position = euler;
		}

		SetVideoScreenOrientationAndSize(landscape2);
	}

	/// <summary>
	/// The ratio is height over width. In landscape the surface is turned 90 degrees, so its x
	/// spans the screen height: 1280x720 gives 0.5625, x equals the world screen height and y is
	/// x*0.5625. In portrait, x spans the screen width. A ratio of 1 or more fixes y and derives x
	/// as y divided by the ratio.
	/// </summary>
	static void SetVideoScreenOrientationAndSize(bool landscape=true) {
		GameObject scaler = Helper.FindInChildren(inner_anchor, "videoguide_video");
		
		int i_width = scrMedia.GetVideoWidth();
		int i_height = scrMedia.GetVideoHeight();

		float f_screenratio = (float)Screen.width / (float)Screen.height;

		float f_videoratio = 0;
		if(i_width!=0) {
			f_videoratio = (float)i_height / (float)i_width;
		}
		Vector3 localScale = scaler.transform.localScale;
		
		if (landscape) {
			if (f_videoratio < 1) {
				localScale.x = Mathf.Abs(leftbottom.y-righttop.y);
				localScale.y = localScale.x * f_videoratio;
			} else {
				localScale.y = Mathf.Abs(leftbottom.x-righttop.x);
				
				if(f_videoratio==0) {
					localScale.x = 0;
				} else {
					localScale.x = localScale.y / f_videoratio;
				}
			}
		} else {
			if (f_videoratio < 1) {
				localScale.x = Mathf.Abs(leftbottom.x-righttop.x);
				localScale.y = localScale.x * f_videoratio;
			} else {
				localScale.y = Mathf.Abs(leftbottom.y-righttop.y);
				if(f_videoratio==0) {
					localScale.x = 0;
				} else {
					localScale.x = localScale.y / f_videoratio;
				}
			}
		}
		
		scaler.transform.localScale = localScale;
	}
	
	/// <summary>
	/// Cancels the skip timer, rewinds, turns looping off, and sets m_bFirst so Update starts
	/// managing the overlay. Seeding both counters at 8 lets orientation respond within two frames.
	/// </summary>
	void OnReady() {
		StopCoroutine("VideoStarted_10_secondsSkip");

		scrMedia.SeekTo(0);
		
		scrMedia.m_bLoop = false;
		scrMedia.m_bFirst = true;
		
		time_timeout = 0;
		
		landscape = 8;
		portrait = 8;
		
		StartCoroutine("StartWhenFadeReady");
	}

	/// <summary>
	/// Plays muted until the controller reports PLAYING or READY. At 50 ms it sizes the surface for
	/// the device orientation, and at 150 ms it pauses and clears the wait and lock flags. Once
	/// checkinternet.ScreenShot is null, it unmutes and plays; StartPlaying also hides the overlay
	/// each time.
	/// </summary>
	IEnumerator StartWhenFadeReady() {



		scrMedia.SetVolume(0f);

		StartPlaying();
		
		while(true) {
			if(scrMedia.GetCurrentState()!=MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING &&
			   scrMedia.GetCurrentState()!=MediaPlayerCtrl.MEDIAPLAYER_STATE.READY) {
				yield return null;
			} else {
				break;
			}
		}

		while(true) {
			if(scrMedia.GetSeekPosition()<50) {
				yield return null;
			} else {
				break;
			}
		}

		if(Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown ) {
			SetVideoScreenOrientationAndSize2(0);
		} else {
			SetVideoScreenOrientationAndSize2(1);;
		}

		while(true) {
			if(scrMedia.GetSeekPosition()<150) {
				yield return null;
			} else {
				break;
			}
		}

		PausePlaying();
		WaitForVideoToBeReady = false;
		orientationlock = false;

		while(checkinternet.ScreenShot!=null) {
			yield return null;
		}
	
		scrMedia.SetVolume(1f);

		StartPlaying();	
	}
}
