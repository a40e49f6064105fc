/*
 * Drives a pannable, zoomable challenge map. Awake measures the camera's world bounds, removes
 * masks for borderless layouts and may jump straight to the storyboard. Start makes a button blink
 * and may show a hint popup. LoadImage handles the game-won sound and the end flags. Update first
 * runs a timed fly-in driven by the AutoZoomToPOI counter: pan to the current challenge, zoom in
 * on it, and sometimes zoom back out. Once a click sets that counter to zero, Update hands over to
 * manual drag and pinch, clamped by the leftpos/rightpos/toppos/botpos markers. ShowEOGReward is a
 * static check that routes to end-of-game rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlevanmobileapp;
using UnityEngine;
using UnityEngine.UI;

public class game_scrollchallengemap : MonoBehaviour
{
  private AudioSource audioSourceWin;
  private AudioClip currentaudio;
  private Camera m_ViewCamera;
  private bool wasIpressed;
  private Vector3 startpos;
  private Vector3 startpos2;
  private bool icanmove;
  private bool wasIpinch = false;
  private float diffy = 0f;
  private float diffx = 0f;
  private float lastscale = 0f;
  private float lastscale_test = 0f;
  private bool firstdouble = false;
  private GameObject scrollobject;
  private GameObject scaleobject;
  private GameObject bgpicture;
  /// <summary>
  /// World positions of the screen's bottom-left and top-right corners, fixed in Awake; the pinch
  /// code compares the edge markers against them.
  /// </summary>
  private Vector3 leftbottom;
  private Vector3 righttop;
  /// <summary>
  /// Half the screen width and the full screen height in world units. Update's local scrnwidth
  /// (half the map width) shadows the first, so this.scrnwidth there always means this field.
  /// </summary>
  private float scrnwidth;
  private float scrnheight;
  private Texture2D completetexture;
  private overallinterface overall;
  public static bool QuittingEndOfGame;
  private float startpresstime;
  /// <summary>
  /// Child markers at the map's edges; their world positions give the map width and, during a
  /// pinch, show whether an edge has moved inside the screen.
  /// </summary>
  private GameObject leftpos;
  private GameObject rightpos;
  private GameObject toppos;
  private GameObject botpos;
  public static int ForcedFirstAvailableChallenge = -1;
  /// <summary>
  /// AutoZoomToPOI is the fly-in timeline counter, where 1 means start and 0 means finished with
  /// manual control. prevAutoZoomToPOI holds the previous value, so one-off steps run only on the
  /// frame a threshold is crossed.
  /// </summary>
  private float prevAutoZoomToPOI = 0f;
  private float AutoZoomToPOI = 1f;
  /// <summary>
  /// Per-step pan offset toward the current target, recomputed at the 1, 46 and 120 marks.
  /// </summary>
  private float AutoZoomToPOI_x;
  private float AutoZoomToPOI_y;
  public static bool AllowBiggerScroll = false;
  /// <summary>
  /// Starting world position of bgpicture; target positions are measured from it to get how far the
  /// map must shift.
  /// </summary>
  private Vector3 overallsettingvec;
  private float timecount;
  /// <summary>
  /// Two points a hair apart around the zoom target; drifting them apart imitates a pinch spread,
  /// so the fly-in zoom can reuse the pinch formula.
  /// </summary>
  private Vector3 AutoZoomToPOI_vec0 = Vector3.zero;
  private Vector3 AutoZoomToPOI_vec1 = Vector3.zero;
  /// <summary>
  /// Frames at the start of the fly-in during which only the minimum scale is enforced, before any
  /// panning.
  /// </summary>
  private int waitafewframes = 5;
  private bool scalemeonce = true;
  private bool scalemeonce_completed = true;

  /// <summary>
  /// Returns true when it has taken over navigation (leaderboard scene, end-of-game email or the
  /// reward counter overlay) and false when nothing was shown. Outside the debug path it fires at
  /// most once per game code, because it needs the finished_ key absent and sets that key itself.
  /// </summary>
  public static bool ShowEOGReward()
  {
    overallinterface overall = overallinterface.GetOver ().GetComponent<overallinterface> ();

    // Debug shortcut: marks the game finished and shown regardless of progress, then goes straight
    // to the email step or the leaderboard.
    if (eog_lead.debugjumptoleaderboard == true)
    {
      bufferme.SetInt ("finished_" + bufferme.GetString ("current_gamecode"), 1);
      bufferme.SetInt ("GameEndShowed_" + bufferme.GetString ("current_gamecode"), 1);

      rewardScriptData dataToDisplay = new rewardScriptData (true, true);
      rewardScript.dataToDisplay = dataToDisplay;

      rewardspopup.RewardStatCall ();

      // If TryEOGEmail returns true, the method returns before opening the leaderboard and before
      // GameEndShowed is set below.
      if (rewardScript.TryEOGEmail ())
        return true;

      overall.OpenNextSceneQuick ("eog_leaderboard");

      GameSaver.data.GameEndShowed = true;
      return true;
    }

    // Normal path: runs only when all challenges are complete, no finished_ key exists for the
    // current game code, the game has no treasure node and the end screen has not been shown.
    if (!bufferme.HasKey ("finished_" + bufferme.GetString ("current_gamecode")) && trip_portal.ChallengeFinished ())
    {
      bool hasTreasureInGame = true;

      if (overallinterface.treasurenode == null)
      {
        if (!GameSaver.data.GameEndShowed)
        {
          rewardspopup.RewardStatCall ();

          bufferme.SetInt ("finished_" + bufferme.GetString ("current_gamecode"), 1);
          bufferme.SetInt ("GameEndShowed_" + bufferme.GetString ("current_gamecode"), 1);

          rewardScriptData dataToDisplay = new rewardScriptData (true, true);
          rewardScript.dataToDisplay = dataToDisplay;

          // A non-empty RewardImageId shows the reward counter prefab under the root attach,
          // flagged as coming from the map; otherwise it falls back to the email step or the
          // leaderboard.
          if (overallinterface.GetMyInnerTextFromRootNode ("RewardImageId") != "")
          {
            rewardScript.CameFromMap = true;

            GameObject go = Instantiate (Resources.Load ("Scene_Parts/rewards/ScoreCounterWithRewards", typeof(GameObject)))as GameObject;
            go.name = go.name.Replace ("(Clone)", "");
            go.transform.SetParent(overallinterface.GetRootAttach ().transform);
          } else
          {
            if (rewardScript.TryEOGEmail ())
              return true;

            overall.OpenNextSceneQuick ("eog_leaderboard");
          }

          GameSaver.data.GameEndShowed = true;
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Resets the static flags, may redirect when there is no challenge map, and caches the camera
  /// bounds and child objects that Update reads without null checks.
  /// </summary>
  void Awake ()
  {
    Helper.DebugAwake (GetType ().ToString ());
    QuittingEndOfGame = false;
    // Only the repeatinglight map type may scroll 20% past the measured map size (the 1.2 factors
    // in Update); the fullscreen and noborders block below turns it off again.
    if (overallinterface.CurrentChallengeMapType == overallinterface.challengemaptype.repeatinglight)
    {
      AllowBiggerScroll = true;
    } else
    {
      AllowBiggerScroll = false;
    }
    ForcedFirstAvailableChallenge = -1;
    AutoZoomToPOI = 1;
    overall = overallinterface.GetOver ().GetComponent<overallinterface> ();

    leftpos = Helper.FindInChildren (gameObject, "leftpos");
    rightpos = Helper.FindInChildren (gameObject, "rightpos");
    toppos = Helper.FindInChildren (gameObject, "toppos");
    botpos = Helper.FindInChildren (gameObject, "botpos");


    // With no challenge map, a finished game returns to the previous scene; otherwise the first
    // available challenge is stored as current and the storyboard opens directly.
    if (overallinterface.NoChallengeMap == true)
    {
      if (trip_portal.ChallengeFinished ())
      {
        overall.OpenLastSceneQuick ();
        return;
      } else
      {
        bufferme.SetInt ("current_challengenr", trip_portal.GiveFirstAvailableChallenge ());
        bufferme.SetString ("current_challenge_json", "we are in a challenge");
        bufferme.SetInt ("forcedscaler", game_button_selectchallenge.CalculateZoomOnDistance ());
        bufferme.DeleteKey ("current_challenge_json");
        bufferme.SetInt ("current_route_json", 1);

        bool startglobaltimer = false;

        // The global timer starts only when TimeLimit is set and not "0", no TiGTO_ key exists for
        // this game code, a TiGT_ key exists and no TiGA_ key does.
        if (overallinterface.GetMyValueFromRootNode ("TimeLimit") != "" && overallinterface.GetMyValueFromRootNode ("TimeLimit") != "0")
        {
          if (bufferme.HasKey("TiGTO_" + bufferme.GetString ("current_gamecode")))
          {
            startglobaltimer = false;
          } else
          {
            if (bufferme.HasKey("TiGT_" + bufferme.GetString ("current_gamecode")) && !bufferme.HasKey("TiGA_" + bufferme.GetString ("current_gamecode")))
            {
              startglobaltimer = true;
            } else {
              startglobaltimer = false;
            }
          }
        }
        if (startglobaltimer)
          timer_timer.StartGlobaleTimer ();
        // Awake does not return after opening the storyboard, so the mask, camera and LoadImage
        // steps below still run.
        overall.OpenNextSceneQuick ("game_storyboard");
      }
    }

    // Fullscreen and noborders maps have no frame, so the mask children are destroyed and the
    // larger scroll range is disabled.
    if (overallinterface.CurrentChallengeMapType == overallinterface.challengemaptype.fullscreen || overallinterface.CurrentChallengeMapType == overallinterface.challengemaptype.noborders)
    {
      AllowBiggerScroll = false;
      GameObject notneeded = Helper.FindInChildren (gameObject, "circlemask");
      Destroy (notneeded);
      notneeded = Helper.FindInChildren (gameObject, "externalmask");
      Destroy (notneeded);
      notneeded = Helper.FindInChildren (gameObject, "externalmask2");
      Destroy (notneeded);
      notneeded = Helper.FindInChildren (gameObject, "externalmask3");
      Destroy (notneeded);
      notneeded = Helper.FindInChildren (gameObject, "externalmask4");
      Destroy (notneeded);
    }

    m_ViewCamera = GameObject.Find ("Main Camera").GetComponent<Camera> ();
    // Screen corners in world space; scrnwidth keeps half the width and scrnheight the full
    // height, and every clamp in Update uses them.
    leftbottom = m_ViewCamera.ScreenToWorldPoint (Vector3.zero);
    righttop = m_ViewCamera.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
    scrnwidth = Mathf.Abs (righttop.x - leftbottom.x) / 2;
    scrnheight = Mathf.Abs (righttop.y - leftbottom.y);

    scrollobject = gameObject;
    bgpicture = Helper.FindInChildren (gameObject, "bgpicture");
    scaleobject = Helper.FindInChildren (gameObject, "scaleitem");
    // Read before any scrolling, so later target offsets are measured from the map's starting
    // position.
    overallsettingvec = bgpicture.transform.position;

    StartCoroutine (LoadImage ());

    Helper.DebugAwake (GetType ().ToString ());
  }

  /// <summary>
  /// Points the player at the next action. The quit button blinks once the end screen has been
  /// shown, and the treasure button blinks when all challenges are done but the end has not been
  /// shown.
  /// </summary>
  void Start ()
  {
    Helper.DebugAwake ("start " + GetType ().ToString ());

    if (GameSaver.data.GameEndShowed)
    {
      GameObject go = Helper.FindInChildren (GameObject.Find ("bottom_anchor"), "quit_button");
      Blinkthis b = go.AddComponent<Blinkthis> ();
      b.StartBlinking ();
    } else if (trip_portal.ChallengeFinished ())
    {
      GameObject go = GameObject.Find ("bottom_anchor");
      go = Helper.FindInChildren (go, "treasure_button");
      // Here the Blinkthis component must already exist on the treasure button, whereas the quit
      // button gets a new one added.
      Blinkthis b = go.GetComponent<Blinkthis> ();
      b.StartBlinking ();
    }

    // Shows the popup once for each rise in found hints. The new count is saved first, and
    // ShowedPopupOnHintFound is set after Save, so only a later save writes it.
    if (GameSaver.data.Hints_HowManyFound_prev < trip_portal.Hints_HowManyFound ())
    {
      GameSaver.data.Hints_HowManyFound_prev = trip_portal.Hints_HowManyFound ();
      GameSaver.Save ();
      GameSaver.data.ShowedPopupOnHintFound = true;
      game_treasurehint_popup_missing.inst.Show (overallinterface.AvatarOnHintFound, overallinterface.PopupOnHintFound);
    }
    Helper.DebugAwake ("start " + GetType ().ToString ());
  }

  void OnDestroy ()
  {
  }

  /// <summary>
  /// Coroutine started from Awake, so code before its first yield runs inside Awake. When
  /// challenges are complete but no finished_ key exists, it either plays the game-won sound and
  /// marks the game finished (no treasure) or shows the all-challenges-finished popup once
  /// (treasure present).
  /// </summary>
  IEnumerator  LoadImage ()
  {
    if (!bufferme.HasKey ("finished_" + bufferme.GetString ("current_gamecode")) && trip_portal.ChallengeFinished ())
    {
      bool hasTreasureInGame = true;

      if (overallinterface.treasurenode == null)
      {
        hasTreasureInGame = false;
        if (!GameSaver.data.GameEndShowed)
        {
          if (overallinterface.GetAudioFileName ("GameWonAudio") != "")
          {
            // Loads the audio from a local file URL with spaces escaped as %20, and waits for the
            // load before playing it on a newly added AudioSource.
            WWW localwww = new WWW ("file://" + overallinterface.GetAudioFileName ("GameWonAudio").Replace (" ", "%20"));
            yield return localwww;
            currentaudio = localwww.GetAudioClip (false);

            audioSourceWin = gameObject.AddComponent<AudioSource> ();
            audioSourceWin.clip = currentaudio;
            audioSourceWin.Play ();
          }
         
          // Writing the finished_ key here means a later ShowEOGReward call no longer takes its
          // normal path for this game code.
          bufferme.SetInt ("finished_" + bufferme.GetString ("current_gamecode"), 1);
          rewardScriptData dataToDisplay = new rewardScriptData (true, true);
          rewardScript.dataToDisplay = dataToDisplay;
          GameSaver.data.GameEndShowed = true;
        }
        
      } else if (GameSaver.data.GameEndShowed && !GameSaver.data.ShowedEndOfChallengesPopup)
      {
        // ShowedEndOfChallengesPopup limits this popup to a single showing.
        GameSaver.data.ShowedEndOfChallengesPopup = true;
        game_treasurehint_popup_missing.inst.Show (overallinterface.AllChallengesFinishedText1, overallinterface.AllChallengesFinishedText2);
      }

      // With a treasure the coroutine stops here; otherwise it only waits 0.1 seconds before
      // ending.
      if (hasTreasureInGame)
      {
        yield break;
      }
    }

    yield return new WaitForSeconds (0.1f);
  }

  /// <summary>
  /// Each frame it either runs the automatic fly-in (while AutoZoomToPOI is non-zero) and returns,
  /// or handles manual drag and pinch. Fullscreen maps are pinned at the origin with scale 1 and
  /// never scroll.
  /// </summary>
  void Update ()
  {
    float scrnheightplus = scrnheight;
    if (overallinterface.CurrentChallengeMapType == overallinterface.challengemaptype.fullscreen)
    {
      gameObject.transform.localPosition = Vector3.zero;
      GameObject scalethis = Helper.FindInChildren (gameObject, "scaleitem");
      scalethis.transform.localScale = Vector3.one;
      return;
    }

    // This local shadows the field: here scrnwidth is half the map width between the leftpos and
    // rightpos markers, while this.scrnwidth is half the screen width. So x is clamped to ±(map
    // half-width − screen half-width); a map half-width of 5 and a screen half-width of 3 give x
    // in [-2, 2].
    float scrnwidth;
    Vector3 pd = rightpos.transform.position;
    scrnwidth = Mathf.Abs (pd.x - leftpos.transform.position.x) / 2f;
    if (AllowBiggerScroll)
    {
      // The bigger scroll range widens both ranges by 20%; with scrnheight 10, scrnheightplus
      // becomes 12.
      scrnwidth *= 1.2f;

      scrnheightplus = scrnheight * 1.2f;
    }
    // While buttons are disabled, the fly-in pauses once past the 46 mark and resumes when they
    // are enabled again.
    if (StaticHelper.DisableButtonswapUpdate && AutoZoomToPOI > 46)
    {
      return;
    }


    // Fly-in timeline, advanced by 60 × fixedDeltaTime per frame (1.2 if fixedDeltaTime is 0.02).
    // At 1 it jumps to the starting target, from 2 to 46 it holds, 46–75 pans toward the first
    // available challenge and 75–106 zooms in on it; past 106 the counter resets to 0. Only on
    // repeatinglight maps with the game complete and the end shown does it run on to 188, adding a
    // zoom-out from 120.
    if (AutoZoomToPOI != 0)
    {
      if (waitafewframes > 0)
      {
        waitafewframes = waitafewframes - 1;
        // Minimum start scale grows with aspect ratio: 1080×1920 (0.5625) gives about 1.15, and a
        // 16:9 landscape screen (1.778) about 2.37. A larger current scale is kept.
        float fixscale = 1.15f + (((float)((float)Screen.width / (float)Screen.height) - 0.56f) / 1f);
        lastscale = scaleobject.transform.localScale.x;
        if (lastscale < fixscale)
          lastscale = fixscale;
        scaleobject.transform.localScale = new Vector3 (lastscale, lastscale, 1);
      } else
      {
        // At the start mark the whole offset is applied in one step. The target is the start image
        // when the first available challenge is 0; otherwise it is the challenge object just
        // before the first available one.
        if (AutoZoomToPOI == 1)
        {
          if (trip_portal.GiveFirstAvailableChallenge () == 0)
          {
            if (overallinterface.ShowStartEndImages)
            {
              Vector3 start_position = game_challengemap.globalstartimageposition;
              Vector3 diff_pos = start_position - overallsettingvec;
              AutoZoomToPOI_x = (-diff_pos.x) / 1.0f;
              AutoZoomToPOI_y = (-diff_pos.y) / 1.0f;
            } else
            {
              // With no start image and nothing completed there is nothing to jump to, so the
              // counter skips straight to 45, just before the pan phase.
              AutoZoomToPOI = 45;
            }
          } else
          {
            GameObject lastfirst_attach = game_challengemap.challengeobjects [trip_portal.GiveFirstAvailableChallenge () - 1];

            if (lastfirst_attach != null)
            {
              Vector3 start_position = lastfirst_attach.transform.position;
              //the current last challenge
              Vector3 diff_pos = start_position - overallsettingvec;
              AutoZoomToPOI_x = (-diff_pos.x) / 1.0f;
              AutoZoomToPOI_y = (-diff_pos.y) / 1.0f;
            } else
            {
              AutoZoomToPOI_x = 0f;
              AutoZoomToPOI_y = 0f;
            }
          }
        }

        // On crossing 46 the target becomes the first available challenge, or the finish object
        // when the game is complete, the end has been shown and start/end images are enabled.
        // Dividing the offset by 30 means the 46–75 pan covers about 29/30 of it.
        if (prevAutoZoomToPOI < 46 && AutoZoomToPOI >= 46)
        {
          GameObject lastfirst_attach = game_challengemap.challengeobjects [trip_portal.GiveFirstAvailableChallenge ()];
          if (trip_portal.ChallengeFinished () && GameSaver.data.GameEndShowed && overallinterface.ShowStartEndImages)
          {
            lastfirst_attach = Helper.FindInChildren(gameObject, "NotUsedFinishObject");
          }
          if (lastfirst_attach != null)
          {
            Vector3 start_position = lastfirst_attach.transform.position;
            //the current last challenge
            Vector3 diff_pos = start_position - overallsettingvec;
            AutoZoomToPOI_x = (-diff_pos.x) / 30.0f;
            AutoZoomToPOI_y = (-diff_pos.y) / 30.0f;
          } else
          {
            AutoZoomToPOI_x = 0f;
            AutoZoomToPOI_y = 0f;
          }
        }

        Vector3 sc_position = scrollobject.transform.position;

        // Movement happens only at the 1 mark and between 46 and 75; 1 becomes 2 so the jump is
        // made once.
        if (AutoZoomToPOI == 1 || AutoZoomToPOI > 46)
        {
          if (AutoZoomToPOI <= 75)
          {
            if (AutoZoomToPOI == 1)
              AutoZoomToPOI = 2;

            sc_position.x += AutoZoomToPOI_x * Time.fixedDeltaTime * 60;
            sc_position.y += AutoZoomToPOI_y * Time.fixedDeltaTime * 60;

            scrollobject.transform.position = sc_position;
            sc_position = scrollobject.transform.localPosition;
            float fscale = scaleobject.transform.localScale.x;
            // Keeps the map covering the screen horizontally, using the same ±(map half-width −
            // screen half-width) range as manual dragging.
            float xlimit = (-scrnwidth) + this.scrnwidth;
            if (sc_position.x <= xlimit)
            {
              sc_position.x = xlimit;
            }
            xlimit = scrnwidth - this.scrnwidth;
            if (sc_position.x >= xlimit)
            {
              sc_position.x = xlimit;
            }
            // The vertical range scales with zoom: the lower bound is −scrnheightplus·scale +
            // scrnheight and the upper bound is (scrnheightplus − scrnheight)·scale. With
            // scrnheight 10, scale 2 and no bigger scroll, y lies in [−10, 0]; with bigger scroll
            // (12) it lies in [−14, 4].
            float ylimit = (-scrnheightplus) * fscale + scrnheight;
            if (sc_position.y <= ylimit)
            {
              sc_position.y = ylimit;
            }
            ylimit = (scrnheightplus - scrnheight) * fscale;
            if (sc_position.y >= ylimit)
            {
              sc_position.y = ylimit;
            }
          }
        }

        scrollobject.transform.localPosition = sc_position;

        prevAutoZoomToPOI = AutoZoomToPOI;
        // The advance uses fixedDeltaTime rather than the frame time, so every frame adds the same
        // amount and the fly-in lasts a fixed number of frames.
        AutoZoomToPOI += Time.fixedDeltaTime * 60;

        // On crossing 75 the zoom anchors are placed around the target, 0.002 apart in x, and the
        // current scale is stored. Here the finish object is used whenever the game is complete
        // and the end shown; a missing target leaves the anchors at zero, which skips the zoom.
        if (prevAutoZoomToPOI < 75 && AutoZoomToPOI >= 75)
        {
          GameObject lastfirst_attach = game_challengemap.challengeobjects [trip_portal.GiveFirstAvailableChallenge ()];
          if (trip_portal.ChallengeFinished () && GameSaver.data.GameEndShowed)
          {
            lastfirst_attach = Helper.FindInChildren(gameObject, "NotUsedFinishObject");
          }
          if (lastfirst_attach != null)
          {
            AutoZoomToPOI_vec0 = lastfirst_attach.transform.position;
          } else
          {
            AutoZoomToPOI_vec0 = Vector3.zero;
          }
          AutoZoomToPOI_vec1 = AutoZoomToPOI_vec0;

          if (AutoZoomToPOI_vec0.x != 0f || AutoZoomToPOI_vec0.y != 0f || AutoZoomToPOI_vec0.z != 0f)
          {
            AutoZoomToPOI_vec0.x += 0.001f;
            AutoZoomToPOI_vec1.x -= 0.001f;
          }
          startpos = AutoZoomToPOI_vec0;
          startpos2 = AutoZoomToPOI_vec1;
          lastscale = scaleobject.transform.localScale.x;

        }

        if (AutoZoomToPOI >= 75 && AutoZoomToPOI <= 106)
        {

          if (startpos.x != 0f || startpos.y != 0f || startpos.z != 0f)
          {
            // The anchors spread by 0.00001 per counter unit on each side. Starting 0.002 apart,
            // 31 units add 0.00062, so the scale grows by about 31% by the 106 mark, clamped to
            // 1–7.
            AutoZoomToPOI_vec0.x += 0.00001f * Time.fixedDeltaTime * 60;
            AutoZoomToPOI_vec1.x -= 0.00001f * Time.fixedDeltaTime * 60;

            Vector3 centerpointfrom = (AutoZoomToPOI_vec0 + AutoZoomToPOI_vec1) / 2;
            // Keeps the anchor midpoint fixed on screen while scaling. Its offset from the scale
            // object is converted to unscaled space, multiplied by the new factor and subtracted
            // from the midpoint to give the new map position.
            Vector3 centerpointfromobj = centerpointfrom - scaleobject.transform.position;

            centerpointfromobj = centerpointfromobj / scaleobject.transform.localScale.x;

            float distancestart = Vector3.Distance (startpos, startpos2);
            float distancecurrent = Vector3.Distance (AutoZoomToPOI_vec0, AutoZoomToPOI_vec1);
            float factor = lastscale * (distancecurrent / distancestart);

            float scalelimt = 7f;
            if (factor >= scalelimt)
              factor = scalelimt;
            float scalelimtdown = 1f;
            if (factor <= scalelimtdown)
              factor = scalelimtdown;

            centerpointfromobj = centerpointfromobj * factor;
            centerpointfromobj = centerpointfrom - centerpointfromobj;

            centerpointfromobj.z = 0;
            // Clamped with the same bounds as the pan, using the new factor for y.
            float xlimit = (-scrnwidth) + this.scrnwidth;
            if (centerpointfromobj.x <= xlimit)
            {
              centerpointfromobj.x = xlimit;
            }
            xlimit = scrnwidth - this.scrnwidth;
            if (centerpointfromobj.x >= xlimit)
            {
              centerpointfromobj.x = xlimit;
            }
            float ylimit = (-scrnheightplus) * factor + scrnheight;
            if (centerpointfromobj.y <= ylimit)
            {
              centerpointfromobj.y = ylimit;
            }

            ylimit = (scrnheightplus - scrnheight) * factor;
            if (centerpointfromobj.y >= ylimit)
            {
              centerpointfromobj.y = ylimit;
            }

            Vector3 localScale = new Vector3 (factor, factor, 1);
            scaleobject.transform.localScale = localScale;
            scrollobject.transform.position = centerpointfromobj;
          }
        }

        // On crossing 120 (reached only when the counter may run to 188), a per-step move toward
        // world point (0, 0.5) is computed; 134 / 2 is integer division and gives 67.
        if (prevAutoZoomToPOI < 120 && AutoZoomToPOI >= 120)
        {
          Vector3 sc_position1 = scrollobject.transform.position;

          Vector3 diff_pos = new Vector3 (0, 0.5f, 0) - sc_position1;
          AutoZoomToPOI_x = (diff_pos.x) / (134 / 2);
          AutoZoomToPOI_y = (diff_pos.y) / (134 / 2);
          lastscale = scaleobject.transform.localScale.x;
        }

        if (AutoZoomToPOI >= 120)
        {
          if (startpos.x != 0f || startpos.y != 0f || startpos.z != 0f)
          {
          
            // The zoom-out shrinks the scale by 2% per frame down to 0.55 while panning by the
            // step; no position clamp applies in this phase.
            float factor = lastscale * 0.98f;

            float scalelimt = 7f;
            if (factor >= scalelimt)
              factor = scalelimt;
            float scalelimtdown = 0.55f;
            if (factor <= scalelimtdown)
              factor = scalelimtdown;

            Vector3 localScale = new Vector3 (factor, factor, 1);
            scaleobject.transform.localScale = localScale;

            lastscale = factor;
            sc_position.x += AutoZoomToPOI_x * Time.fixedDeltaTime * 60;
            sc_position.y += AutoZoomToPOI_y * Time.fixedDeltaTime * 60;
          
            scrollobject.transform.position = sc_position;
          }
        }

        // A left click anywhere ends the fly-in and switches to manual control, unless buttons are
        // disabled.
        if (!StaticHelper.DisableButtonswapUpdate && Input.GetMouseButtonDown (0))
        {
          AutoZoomToPOI = 0;
        }
        // Sets the fly-in length: 106 units normally, or 188 on repeatinglight maps once the game
        // is complete and the end shown, which leaves room for the zoom-out from 120.
        if (overallinterface.CurrentChallengeMapType == overallinterface.challengemaptype.repeatinglight)
        {
          if (trip_portal.ChallengeFinished () && GameSaver.data.GameEndShowed)
          {
            if (AutoZoomToPOI > 187.999f)
              AutoZoomToPOI = 0.0f;
          } else if (AutoZoomToPOI > 105.999f)
          {
            AutoZoomToPOI = 0.0f;
          }

        } else {
          if (AutoZoomToPOI > 105.999f)
          {
            AutoZoomToPOI = 0.0f;
          }
        }
      }
      return;
    }






    // Manual control. A right-button press arms pinch mode and records the starting scale; the
    // pinch itself is applied only while exactly two touches are present.
    if (Input.GetMouseButtonDown (1))  
    {
      firstdouble = true;
      lastscale = scaleobject.transform.localScale.x;
      lastscale_test = lastscale;
      wasIpinch = true;
    }
    if (Input.GetMouseButtonDown (0))
    {
      wasIpressed = true;
      startpos = m_ViewCamera.ScreenToWorldPoint (Input.mousePosition);
      icanmove = false;
    }
    // If the map already sits outside the normal x range, for instance after the fly-in, the range
    // is widened to its current x so input does not snap it back. alimit does the same for y
    // below.
    float minxlimit = -scrnwidth + this.scrnwidth;
    float maxxlimit = scrnwidth - this.scrnwidth;
    if (minxlimit > scrollobject.transform.position.x)
    {
      minxlimit = scrollobject.transform.localPosition.x;
    }
    if (maxxlimit < scrollobject.transform.position.x)
    {
      maxxlimit = scrollobject.transform.localPosition.x;
    }
    float alimit = scrollobject.transform.localPosition.y;
    if (wasIpinch)
    {
      if (Input.touchCount == 2)
      {
        Vector3 touchpoint = new Vector3 (0, 0, 0);
        Vector3 touchpoint2 = new Vector3 (0, 0, 0);
        touchpoint.x = Input.touches [0].position.x;
        touchpoint.y = Input.touches [0].position.y;
        touchpoint.z = 0;
        touchpoint2.x = Input.touches [1].position.x;
        touchpoint2.y = Input.touches [1].position.y;
        touchpoint2.z = 0;
        touchpoint = m_ViewCamera.ScreenToWorldPoint (touchpoint);
        touchpoint2 = m_ViewCamera.ScreenToWorldPoint (touchpoint2);
        // The starting touch points are taken on the first two-finger frame; zoom is the ratio of
        // the current to the starting finger distance, times the scale at pinch start.
        if (firstdouble)
        {
          startpos = touchpoint;
          startpos2 = touchpoint2;
          firstdouble = false;
        }
        Vector3 centerpointfrom = (touchpoint + touchpoint2) / 2;
        Vector3 centerpointfromobj = centerpointfrom - scaleobject.transform.position;
        centerpointfromobj = centerpointfromobj / scaleobject.transform.localScale.x;
        float distancestart = Vector3.Distance (startpos, startpos2);
        float distancecurrent = Vector3.Distance (touchpoint, touchpoint2);
        float factor = lastscale * (distancecurrent / distancestart);

        float scalelimt = 7f;
        if (factor >= scalelimt)
          factor = scalelimt;
        // At pinch start lastscale_test is the starting scale, so the first frame cannot shrink
        // the map. After that it is the last factor capped at 1, so scales above 1 can shrink to
        // 1, while a scale below 1 cannot drop during the same pinch.
        if (factor < lastscale_test)
          factor = lastscale_test;
        centerpointfromobj = centerpointfromobj * factor;
        centerpointfromobj = centerpointfrom - centerpointfromobj;

        centerpointfromobj.z = 0;
        Debug.Log ("definedminxlimit:" + minxlimit + "   definedmaxxlimit:" + maxxlimit);
        Debug.Log ("centerpointfromobj.x:" + centerpointfromobj.x + "   centerpointfromobj.x:" + centerpointfromobj.x);

        if (centerpointfromobj.x <= minxlimit)
        {
          centerpointfromobj.x = minxlimit;
        }
        if (centerpointfromobj.x >= maxxlimit)
        {
          centerpointfromobj.x = maxxlimit;
        }
        float ylimit = (-scrnheightplus) * factor + scrnheight;
        float ylimit2 = (scrnheightplus - scrnheight) * factor;

        // If the bounds cross at small scales, both collapse to the lower formula's value. For
        // example, scrnheight 10 and scale 0.8 give a lower bound of 2 and an upper of 0, so y is
        // fixed at 2 before the alimit widening.
        if (ylimit2 < ylimit)
          ylimit2 = ylimit;
        if (ylimit > ylimit2)
          ylimit = ylimit2;

        if (ylimit > alimit)
          ylimit = alimit;
        if (ylimit2 < alimit)
          ylimit2 = alimit;

        if (centerpointfromobj.y <= ylimit)
        {
          centerpointfromobj.y = ylimit;
        }

        if (centerpointfromobj.y >= ylimit2)
        {
          centerpointfromobj.y = ylimit2;
        }

        // The previous scale is kept so the zoom can be undone when the map turns out narrower
        // than the screen.
        float lastfactor = scaleobject.transform.localScale.x;
        Vector3 localScale = new Vector3 (factor, factor, 1);
        lastscale_test = factor;
        if (lastscale_test > 1)
          lastscale_test = 1;

        Vector3 lastscaleobject = scaleobject.transform.localScale;
        Vector3 lastposscroll = scrollobject.transform.position;
        scaleobject.transform.localScale = localScale;
        scrollobject.transform.position = centerpointfromobj;

        // A right edge inside the screen shifts the map right by the gap. If the left edge is then
        // also inside, the map is narrower than the screen, so the previous scale is restored and
        // the position just set is kept.
        Vector3 checkright = rightpos.transform.position;
        if (checkright.x < righttop.x)
        {
          float getit = righttop.x - rightpos.transform.position.x;
          centerpointfromobj.x += getit;
          if (leftpos.transform.position.x > leftbottom.x)
          {
            localScale = new Vector3 (lastfactor, lastfactor, 1);
            scaleobject.transform.localScale = localScale;
            centerpointfromobj = scrollobject.transform.position;
          }
        }
        if (leftpos.transform.position.x > leftbottom.x)
        {
          float getit = leftpos.transform.position.x - leftbottom.x;
          centerpointfromobj.x -= getit;
          if (rightpos.transform.position.x < righttop.x)
          {
            localScale = new Vector3 (lastfactor, lastfactor, 1);
            scaleobject.transform.localScale = localScale;
            centerpointfromobj = scrollobject.transform.position;
          }
        }

        // Top and bottom gaps are closed by shifting only, with no scale revert.
        Vector3 checktop = toppos.transform.position;
        if (checktop.y < righttop.y)
        {
          float getit = righttop.y - toppos.transform.position.y;
          centerpointfromobj.y += getit;
        }
        Vector3 checkbot = botpos.transform.position;
        if (checkbot.y > leftbottom.y)
        {
          float getit = botpos.transform.position.y - leftbottom.y;
          centerpointfromobj.y -= getit;
        }
        scrollobject.transform.position = centerpointfromobj;
      }
    } else
    {
      if (wasIpressed)
      {
        Vector3 coords = m_ViewCamera.ScreenToWorldPoint (Input.mousePosition);
        float mousey = (coords.y - startpos.y);
        float mousex = (coords.x - startpos.x);
        // A drag starts only after the pointer moves more than 0.022 world units on either axis,
        // so small taps do not scroll.
        if (Mathf.Abs (mousey) > 0.022f || Mathf.Abs (mousex) > 0.022f)
        {
          icanmove = true;
        }
        if (icanmove)
        {
          // startpos is reset each frame, so each move applies only the delta since the previous
          // frame.
          startpos = coords;
          coords = scrollobject.transform.localPosition;
          coords.x += mousex;
          diffx = mousex;
          diffy = 0;
          scrollobject.transform.localPosition = coords;
          coords = scrollobject.transform.localPosition;
          coords.y += mousey;
          diffy = mousey;
          diffx = 0;

          float scale = scaleobject.transform.localScale.x;

          if (coords.x <= minxlimit)
          {
            coords.x = minxlimit;
          }
          if (coords.x >= maxxlimit)
          {
            coords.x = maxxlimit;
          }
          float ylimit = (-scrnheightplus) * scale + scrnheight;
          float ylimit2 = (scrnheightplus - scrnheight) * scale;

          if (ylimit2 < ylimit)
            ylimit2 = ylimit;
          if (ylimit > ylimit2)
            ylimit = ylimit2;

          if (ylimit > alimit)
            ylimit = alimit;
          if (ylimit2 < alimit)
            ylimit2 = alimit;

          if (coords.y <= ylimit)
          {
            coords.y = ylimit;
          }
          if (coords.y >= ylimit2)
          {
            coords.y = ylimit2;
          }
          scrollobject.transform.localPosition = coords;
        }
      }
    }

    // Releasing the left button ends both drag and pinch.
    if (Input.GetMouseButtonUp (0))  
    {
      firstdouble = false;
      icanmove = false;
      wasIpressed = false;
      wasIpinch = false;
    }
  }
}
