/*
 * Runs the target of the catch challenge. Awake places it at a random angle around its parent,
 * skins it with a sprite sheet from the challenge data and starts the frame loop. Each hit from
 * the thrown ball goes through OnTriggerEnter into PersoTrigger, which cuts the life bar, adds
 * score and plays particles. The static busy flag blocks new throws in catchmainscript until
 * PartStop clears it. At zero life, PartStop shrinks the target and calls the static
 * EndOfChallenge, which saves results and raises a static flag that Update turns into the
 * game-over coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
#pragma warning disable 1591

public class catchenemy : MonoBehaviour {

private overallinterface overall;

/// <summary>
/// PersoTrigger sets this and PartStop clears it; while it is true, catchmainscript.Update returns
/// the ball but ignores swipe input.
/// </summary>
public static bool busy;
public static int firetype; //0 normal, 1 circle

private GameObject enemynode;
private GameObject partgo;
private ParticleSystem part;
private GameObject partgoend;
private ParticleSystem partend;
private MeshFilter mf;
private Mesh mesh;

/// <summary>
/// UV coordinates for the mesh's four vertices, rewritten by SetFrameTexture for each sprite-sheet
/// frame.
/// </summary>
private Vector2[] myuv = new Vector2[4];

private int frames;
private int curframe;
/// <summary>
/// Seconds each frame stays on screen, read in milliseconds from SingleImageDuration and divided by
/// 1000 in Awake.
/// </summary>
private float waitstart;
private float waitframes;
private int nwidth;
private int nheight;
private float skipwidth;
private float skipheight;

private GameObject bar;
private GameObject challenge_question_panel;

/// <summary>
/// Hit points start at 2, and maxlife keeps that value so DisplayBarSize can show the fraction
/// left.
/// </summary>
private float life;
private float maxlife;

private AudioSource audioSourceWin; 
private AudioClip GameWonAudio; 
private AudioClip CorrectAnswerAudio; 

void OnDestroy()
{
 if (CorrectAnswerAudio != null) Destroy(CorrectAnswerAudio);
 if (GameWonAudio != null) Destroy(GameWonAudio);
}

IEnumerator LoadSounds()
{
	// This runs before the first yield, so the source already exists when Awake returns, even
	// while the clips are still loading.
	audioSourceWin = gameObject.AddComponent<AudioSource>(); 
	
	if (overallinterface.GetAudioFileName("CorrectAnswerAudio", null)!=string.Empty)
	{
		WWW localwww = new WWW("file://"+overallinterface.GetAudioFileName("CorrectAnswerAudio", null).Replace(" ","%20")); 
		yield return localwww;
		CorrectAnswerAudio = localwww.GetAudioClip(false);
	}
	
	if (overallinterface.GetAudioFileName("GameWonAudio", null)!=string.Empty)
	{
		WWW localwww = new WWW("file://"+overallinterface.GetAudioFileName("GameWonAudio", null).Replace(" ","%20")); 
		yield return localwww;
		GameWonAudio = localwww.GetAudioClip(false);
	}
}

void Start()
{
	if (catchmainscript.gametype==catchmainscript.CatchGameType.autoheal)
	{
		StartCoroutine("UpdateBar");
	}
}

void Awake()
{
  // The static end-of-game flags outlive the scene, so they are reset for each new target.
  catchenemy.CatchOver = false; 
  // Looked up before the question panel may be disabled further down, because GameObject.Find does
  // not return inactive objects; Update keeps using this reference.
  challenge_question_panel = GameObject.Find("challenge_question_panel"); 
  forceGameOverChallengeLooser = false;
  forceGameOverChallenge = false;	
  enemynode = gameObject.transform.parent.gameObject;
  Vector3 enemyvec = new Vector3(0,-1.59f,0);
  // Places the node on a circle of radius 3.5 in the parent's space; for example, 90 degrees gives
  // x 3.5 and z 0.
  int angleDegrees = UnityEngine.Random.Range(0, 360);
  float angleRadians = angleDegrees * Mathf.Deg2Rad;
  float fx = Mathf.Sin(angleRadians) * 3.5f;
  float fz = Mathf.Cos(angleRadians) * 3.5f;
  enemyvec.x = fx;
  enemyvec.z = fz;
  enemynode.transform.localPosition = enemyvec;
	
  StartCoroutine("LoadSounds");
	
  busy = false;
  overall = overallinterface.GetOver().GetComponent<overallinterface>();
	
  partgo = Helper.FindInChildren(gameObject, "particule");
  part = partgo.GetComponent<ParticleSystem>();
  partgoend = Helper.FindInChildren(gameObject, "particle2");
  partend = partgoend.GetComponent<ParticleSystem>();
	
  partgo.SetActive(false);
  partgoend.SetActive(false);
	
  bar = Helper.FindInChildren(gameObject, "bar");
	
  myuv[0] = Vector2.zero; 
  myuv[1] = Vector2.zero; 
  myuv[2] = Vector2.zero;	
  myuv[3] = Vector2.zero;

  mf = gameObject.GetComponent<MeshFilter>();
  mesh = mf.mesh;
	
  string tempstr = string.Empty;
  tempstr = overallinterface.GetMyInnerTextFromRootNode("PokeTarget", overallinterface.challenge);
  // PokeTarget takes precedence, and CatchTarget is used only when PokeTarget is empty; the path
  // is resolved under the current game's Resources folder with backslashes turned into slashes.
  if (tempstr == string.Empty) tempstr = overallinterface.GetMyInnerTextFromRootNode("CatchTarget", overallinterface.challenge);
  tempstr = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/"+tempstr.Replace("\\", "/"); 
  tempstr = overallinterface.MakeSureExistingDirectoryMatchesPath(tempstr);
  Texture2D mytex; mytex = texturestack.LoadTextureStackFile(tempstr,true);
	
  if (gameObject.GetComponent<Renderer>())
  {
    gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", mytex);
  }
	
  tempstr = overallinterface.GetMyInnerTextFromRootNode("SingleImageDuration", overallinterface.challenge);
  float ftemp; if (float.TryParse(tempstr, out ftemp)) waitstart = ftemp;
  // A missing, unparsable or zero value falls back to 30 ms, which becomes 0.03 seconds per frame.
  if (waitstart == 0) waitstart = 30f;
  waitstart = waitstart / 1000;

	
  tempstr = overallinterface.GetMyInnerTextFromRootNode("Frames", overallinterface.challenge);
  int itemp; if (int.TryParse(tempstr, out itemp)) frames = itemp;	
  // There is at least one frame, in which case UpdateCharacter keeps showing frame 0.
  if (frames<1) frames = 1;
	
  curframe = 0;
	
  float tempx = 0f;
  float tempy = 0f;

  tempstr = overallinterface.GetMyInnerTextFromRootNode("Columns", overallinterface.challenge);
  // Columns and Rows are parsed twice, as ints for the cell index and as floats for the UV step; a
  // zero or unparsable value becomes 1, so one cell covers the whole texture.
  if (int.TryParse(tempstr, out itemp)) nwidth = itemp;
  if (float.TryParse(tempstr, out ftemp)) tempx = ftemp;
  tempstr = overallinterface.GetMyInnerTextFromRootNode("Rows", overallinterface.challenge);
  if (int.TryParse(tempstr, out itemp)) nheight = itemp;
  if (float.TryParse(tempstr, out ftemp)) tempy = ftemp;
  if (tempx==0) tempx = 1;
  if (tempy==0) tempy = 1;
	
  if (nwidth==0) nwidth = 1;
  if (nheight==0) nheight = 1;
	
  skipwidth = 1/(float)tempx;
  skipheight = 1/(float)tempy;
	
  life = 2;
  maxlife = life;
	
  tempstr = overallinterface.GetMyInnerTextFromRootNode("Question", overallinterface.challenge);
  // A question shorter than three characters hides the question panel; otherwise the text and the
  // theme color go to QuestionText.
  if (tempstr.Length<3)
  {
    GameObject challengePanel = GameObject.Find("challenge_question_panel"); 
    challengePanel.SetActive(false); 
  }
  else
  {
    GameObject textlabel=GameObject.Find("QuestionText");
    UnityEngine.UI.Text mytext=textlabel.GetComponent<UnityEngine.UI.Text>();
    mytext.color = overallinterface.ChallengeQuestionTextColor;
    mytext.text = tempstr;
  }

  DisplayBarSize();
	
  // On a parse failure int.TryParse writes 0 into savedAnswerInt, and a warning is logged.
  string tempString = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0));  
  if (!int.TryParse(tempString, out savedAnswerInt)) 
  {  
    Debug.Log("WARNING: ChallengeLoadAnswer = "+tempString);  
  }

  // Without a retry, the win ending starts at once, playing the win sound and the score counter
  // before any catch happens.
  if (!trip_portal.RetryAllowed())
  {
   //challenge already done, no more retries allowed
   StartCoroutine("GameOverChallenge"); 	
  }
	
  StartCoroutine("UpdateCharacter");
}

/// <summary>
/// Scales the bar to life/maxlife along x and shifts it left by half the lost width so its left end
/// stays put; for example, life 1.2 of 2 gives scale 0.6 and x -0.2. At zero life the bar's parent
/// is destroyed and bar is set to null.
/// </summary>
private void DisplayBarSize()
{
  float tempLife = life;
  if (tempLife<0) tempLife = 0;
	
  if (life<=0)
  {   //zerstöre balken mit "lebens"einheiten 0
    if (bar!=null)
    { Destroy(bar.transform.parent.gameObject);
      bar = null;
    }
    return;
  }
  float foff = tempLife/maxlife;
	
  if (!Helper.IsDestroyed(bar))
  {
    Vector3 vec = bar.transform.localScale;
    vec.x = 1f*foff;
    bar.transform.localScale = vec;
    vec = bar.transform.localPosition;
    vec.x = (-0.5f) * (1f - foff);
    bar.transform.localPosition = vec;
  }
}

  /// <summary>
  /// Maps a frame index to a sprite-sheet cell and counts rows from the top, because UV y grows
  /// upward. With 4 columns and 2 rows, frame 0 starts at (0, 0.5) and frame 5 at (0.25, 0).
  /// Indexes past the last row clamp to the bottom row.
  /// </summary>
  private void SetFrameTexture(int frame)
  {
	
  int tempy = nheight-1-frame/nwidth;
  if (tempy<0) tempy = 0;
  int tempx = frame%nwidth;
	
  float cx = tempx*skipwidth;
  float cy = tempy*skipheight;
	
  // The corners go bottom-left, top-right, bottom-right, top-left of the cell, in the mesh's
  // vertex order.
  myuv[0].x = cx;
  myuv[0].y = cy;
  myuv[1].x = cx+skipwidth;
  myuv[1].y = cy+skipheight;
  myuv[2].x = cx+skipwidth;
  myuv[2].y = cy;
  myuv[3].x = cx;
  myuv[3].y = cy+skipheight;

  mesh.uv = myuv;
		
  }
	
  /// <summary>
  /// Loops forever: it shows frame 0, then frames 1 to frames-1, holds each one for waitstart
  /// seconds, and starts over.
  /// </summary>
  private IEnumerator UpdateCharacter() 
 {
	
  while (true)
  { curframe = 0;
  SetFrameTexture(0);
	
	yield return new WaitForSeconds(waitstart);
  while (curframe<(frames-1))
  {
   curframe++;
   SetFrameTexture(curframe); 
     yield return new WaitForSeconds(waitstart); 
  }
  }
	
 }//IENUM
	

private int savedAnswerInt = -1;
void Update()
{
 // While the gyroscope warning exists, the background variant it shows depends on whether the
 // question panel is active.
 if (cameraturn.gyroscopewarning != null)
 {
 GameObject warningbackground = Helper.FindInChildren(cameraturn.gyroscopewarning, "warningbackground");
 GameObject warningbackground2 = Helper.FindInChildren(cameraturn.gyroscopewarning, "warningbackground2");
	
 if (challenge_question_panel.activeInHierarchy)
 {
   warningbackground.SetActive(true);
   warningbackground2.SetActive(false);
 } else
 {
   warningbackground.SetActive(false);
   warningbackground2.SetActive(true);
 }
 }

 // While the warning is visible, the target is pinned every frame at angle 0 (x 0, z 3.5) and the
 // camera360 pitch is held at 15 degrees.
 if (cameraturn.gyroscopewarning != null)
  if (cameraturn.gyroscopewarning.activeInHierarchy)
    {
     enemynode = gameObject.transform.parent.gameObject;
     Vector3 enemyvec = new Vector3(0,-1.59f,0);
     int angleDegrees = 0;
     float angleRadians = angleDegrees * (2 * Mathf.PI) / 360.0f;
     float fx = Mathf.Sin(angleRadians) * 3.5f;
     float fz = Mathf.Cos(angleRadians) * 3.5f;
     enemyvec.x = fx;
     enemyvec.z = fz;
     enemynode.transform.localPosition = enemyvec;
		
     GameObject mycamobj = GameObject.Find("camera360");
     Vector3 mycamvec = mycamobj.transform.localEulerAngles;
     mycamvec.x = 15.0f;
     mycamobj.transform.localEulerAngles = mycamvec;
		
    }

  // Static methods cannot start coroutines, so EndOfChallenge raises this flag; it is cleared
  // first so the ending starts only once.
  if (forceGameOverChallenge)
   {
     forceGameOverChallenge = false;
     if (forceGameOverChallengeLooser) StartCoroutine("GameOverChallengeLooser"); else StartCoroutine("GameOverChallenge");     
	}
}

/// <summary>
/// Runs in autoheal mode only: it regains 0.025 life every 0.1 s, which is 0.25 per second, caps it
/// at maxlife and redraws the bar.
/// </summary>
private IEnumerator UpdateBar()
{
  while (true)
  {
 	yield return new WaitForSeconds(0.1f);
 	life+=0.025f;
 	if (life>maxlife) life = maxlife;
  	DisplayBarSize();
  }
}

/// <summary>
/// Applies one hit of the given damage. Setting ballneedsback makes catchmainscript return the ball
/// on its next Update.
/// </summary>
public void PersoTrigger(float value)
{
  if (CorrectAnswerAudio!=null)
  {
    audioSourceWin.clip = CorrectAnswerAudio; 
    audioSourceWin.Play();
  }	
	
  busy = true; 
  catchmainscript.ballneedsback = true;
  life-=value;
  DisplayBarSize();
  if (life<=0) 
  {
    //kill him gently ...
    if (catchmainscript.gametype == catchmainscript.CatchGameType.autoheal) 
    {
      // The autoheal kill bonus shrinks with each throw beyond three: 5 throws give 1000/2 = 500,
      // and 4 or fewer give 1000. The score is capped at 1000.
      float ballsOverThree = catchmainscript.myballcount - 3; if (ballsOverThree<1) ballsOverThree = 1;
      float scoreGain = 1000/ballsOverThree; 
      catchmainscript.myscore+=(int)scoreGain; if (catchmainscript.myscore>1000) catchmainscript.myscore = 1000;
    }

    if (catchmainscript.gametype == catchmainscript.CatchGameType.threeballs) 
    {
      // The threeballs kill bonus is 333 per ball still held plus 666; a kill on the second throw,
      // when the count is 0, adds 666 to the earlier 100.
      catchmainscript.myscore+=(catchmainscript.myballcount+2)*333; if (catchmainscript.myscore>998) catchmainscript.myscore = 1000;
    }
	
	catchmainscript.ScoreText.text = catchmainscript.myscore.ToString();
    partgoend.SetActive(true);
    partend.Play();	
  }
  else
  {
    if (catchmainscript.gametype == catchmainscript.CatchGameType.autoheal) 
    {catchmainscript.myscore+=10;
      if (catchmainscript.myscore>1000) catchmainscript.myscore = 1000;
    }
	
    if (catchmainscript.gametype == catchmainscript.CatchGameType.threeballs) 
	  catchmainscript.myscore+=100; 

    catchmainscript.ScoreText.text = catchmainscript.myscore.ToString();
    partgo.SetActive(true);
    part.Play();
  }
  StartCoroutine("PartStop");
}

private void OnTriggerEnter(Collider col)
{
  // Any collider entering the trigger counts as a hit. In autoheal, 0.8 of the 2 life is lost, so
  // three quick hits kill; in threeballs, 1.0 is lost, so two hits kill.
  if (catchmainscript.gametype == catchmainscript.CatchGameType.autoheal) PersoTrigger(0.8f);
  if (catchmainscript.gametype == catchmainscript.CatchGameType.threeballs) PersoTrigger(1.0f);
}

/// <summary>
/// On a kill, hides the shadow and shrinks the target 8 times by 0.9, to about 0.43 of its size
/// over about 0.24 s, then hides it and ends the challenge. On a plain hit, throwing is unblocked
/// at once and the particles stop after 0.5 s.
/// </summary>
private IEnumerator PartStop()
{
	if (life<=0) 
	{  //kill him gently ...
	   GameObject shadowenemy = GameObject.Find("enemyshadow"); 
	   if (shadowenemy!=null) shadowenemy.SetActive(false); 
		
	   //shrink in 8 steps
	   for (int ii = 0; ii<8;ii++)
	   { Vector3 scaling = gameObject.transform.localScale;
	   	scaling.x*=0.9f; scaling.y*=0.9f; scaling.z*=0.9f;
	   	gameObject.transform.localScale=scaling;
	   	yield return new WaitForSeconds(0.03f);
	   } //8 steps
		
	  Helper.SetVisible(gameObject, false);
	  yield return new WaitForSeconds(0.1f);
	
      part.Stop();
      partend.Stop();
      partgo.SetActive(false); 
      partgoend.SetActive(false);
      busy = false;
  
	  EndOfChallenge(); //have to call this in a static way because the script will be destroyed and coroutine might not be finished
	  yield break;
	}else
	{
      busy = false;
      yield return new WaitForSeconds(0.5f);	
      part.Stop();
      partend.Stop();
      partgo.SetActive(false); 
      partgoend.SetActive(false);
    }
}

/// <summary>
/// Loser ending: waits 2 s, runs the score counter until it finishes, then hands over to
/// rewardScript.SceneDispatcher.
/// </summary>
private IEnumerator GameOverChallengeLooser()
{
  yield return new WaitForSeconds(2);	
	
  GameObject loadedobj = countscore.CreateScoreCounter();
  while (countscore.ScoreCounterRunning(loadedobj))
     { yield return null; }
   rewardScript.SceneDispatcher(false);
}

/// <summary>
/// Win ending, also used when no retry is allowed: plays GameWonAudio if it has loaded, then waits
/// 1.5 s before the same counter and dispatch as the loser ending.
/// </summary>
private IEnumerator GameOverChallenge()
{
  if (GameWonAudio!=null)
  {
    audioSourceWin.clip = GameWonAudio; 
    audioSourceWin.Play();
  }	
	
  yield return new WaitForSeconds(1.5f);
  GameObject loadedobj = countscore.CreateScoreCounter();
  while (countscore.ScoreCounterRunning(loadedobj))
    { yield return null; }
  rewardScript.SceneDispatcher(false);
}

private static bool forceGameOverChallenge = false;
private static bool forceGameOverChallengeLooser = false;
/// <summary>
/// Set by the first end call, so results are saved only once per target.
/// </summary>
private static bool CatchOver = false; 

/// <summary>
/// Saves the challenge as not finished, with the current score and a lost reward state, then flags
/// the loser ending for Update.
/// </summary>
public static void EndOfChallengeLoser()
{
  if (CatchOver) return;
  CatchOver = true; 
  trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
  trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), catchmainscript.myscore);	
  rewardScriptData RSD = new rewardScriptData(false, false); 
  rewardScript.dataToDisplay = RSD;	
  playerstats.Game_EndOfChallengeStat(false, string.Empty, false, 0);
  ScoresHelper.AddScore(catchmainscript.myscore, false);
  forceGameOverChallengeLooser = true;
  forceGameOverChallenge = true;
}

/// <summary>
/// Same bookkeeping as EndOfChallengeLoser, but with a won reward state and the score passed on to
/// the stats; catchmainscript also calls it when the balls run out.
/// </summary>
public static void EndOfChallenge()
{
  if (CatchOver) return;
  CatchOver = true; 	
	
  trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
  trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), catchmainscript.myscore);	
  rewardScriptData RSD = new rewardScriptData(true, false); 
  rewardScript.dataToDisplay = RSD;	
  playerstats.Game_EndOfChallengeStat(true, string.Empty, false, catchmainscript.myscore);
  ScoresHelper.AddScore(catchmainscript.myscore, false);		
  forceGameOverChallenge = true;
}

}
#pragma warning restore 1591
