/*
 * Drives the throwing side of the catch challenge. Awake resets the static ball count and score,
 * finds the interface and ball objects, and shows the swipe tutorial while the static
 * ShownTutorial flag is unset. Update turns an upward swipe into a launch vector on
 * catchballcollision and counts the throw. A returned ball, flagged by ballneedsback from
 * SetTheBallBack or catchenemy, is reset through FinishBall. Running out of balls calls
 * catchenemy.EndOfChallenge.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 1591

public class catchmainscript : MonoBehaviour {

public enum CatchGameType
{autoheal, threeballs};

private float force = 3.0f;

GameObject enemy;
GameObject myflyball;
GameObject myball;
GameObject mysecondball;
GameObject myshadow;

Camera mycam;

GameObject swipetotarget;
GameObject swipetarget;
GameObject swipehand;
GameObject swipeleft;
GameObject swipeup;
GameObject swiperight;
static bool ShownTutorial;
bool firstswipe;

void Awake()
{
 // Awake picks autoheal here, so the count starts at 0; threeballs would start at 2 and count
 // down.
 gametype = CatchGameType.autoheal;
 
 if (gametype==CatchGameType.autoheal) myballcount = 0;
 if (gametype==CatchGameType.threeballs) {myballcount = 2; }
	
 myscore = 0;
	
 enemy = Helper.FindInChildren(gameObject, "enemy");
 swipetotarget = Helper.FindInChildren(GameObject.Find("interfacelayer"), "swipetotarget"); 
 swipetarget = Helper.FindInChildren(GameObject.Find("interfacelayer"), "swipetarget");
 swipehand = Helper.FindInChildren(GameObject.Find("interfacelayer"), "swipehand");
 swipeleft = Helper.FindInChildren(GameObject.Find("interfacelayer"), "swipeleft");
 swiperight = Helper.FindInChildren(GameObject.Find("interfacelayer"), "swiperight");
 swipeup = Helper.FindInChildren(GameObject.Find("interfacelayer"), "swipeup");
 ballscount = Helper.FindInChildren(GameObject.Find("interfacelayer"), "ballscount").GetComponent<UnityEngine.UI.Text>();
 ballscount2 = Helper.FindInChildren(GameObject.Find("interfacelayer"), "ballscount2").GetComponent<UnityEngine.UI.Text>();
 ScoreText = Helper.FindInChildren(GameObject.Find("interfacelayer"), "ScoreText").GetComponent<UnityEngine.UI.Text>();
	
 ballscount.text = myballcount.ToString();
 ballscount2.text = myballcount.ToString();
 ScoreText.text = myscore.ToString();
	
 powerbar = Helper.FindInChildren(GameObject.Find("catch3D"), "powerbar").GetComponent<Renderer>();
 barbar = Helper.FindInChildren(powerbar.gameObject, "bar").GetComponent<Renderer>();
 powerbar.material.SetColor("_Color", BrandData.GetThemeColor("tertiary"));
 barbar.material.SetColor("_Color", BrandData.GetThemeColor("primary"));
	
 swipetotarget.SetActive(false);
 swipetarget.SetActive(false);
 swipehand.SetActive(false);
 swipeleft.SetActive(false);
 swiperight.SetActive(false);
 swipeup.SetActive(false);
	
 mycam = Helper.FindInChildren(gameObject, "camera360").GetComponent<Camera>();

 // ShownTutorial is static, so the hints appear only the first time this runs in the app session.
 if (!ShownTutorial)
  {
   ShownTutorial = true;
   StartCoroutine("StartTutorial");
   StartCoroutine("StartTutorialDetection");
  }
	
 myflyball = Helper.FindInChildren(gameObject, "myflyball");
 myball = Helper.FindInChildren(gameObject, "myball");
 mysecondball = Helper.FindInChildren(gameObject, "mysecondball");
 myshadow = Helper.FindInChildren(gameObject, "myshadow");
 myflyball.SetActive(false);
}

IEnumerator StartTutorial()
{
  swipeleft.SetActive(true);
  swiperight.SetActive(true);
  swipeup.SetActive(true);
  yield return new WaitForSeconds(3f);
  swipeleft.SetActive(false);
  swiperight.SetActive(false);
  swipeup.SetActive(false);	
}

/// <summary>
/// Waits until the enemy's screen position lies inside the screen, shows the swipe-to-target hint,
/// and keeps it up until Update sets firstswipe.
/// </summary>
IEnumerator StartTutorialDetection()
{
  yield return new WaitForSeconds(1.0f);	
	
  Vector3 scrnpos = mycam.WorldToScreenPoint(enemy.transform.position);
  while ((scrnpos.x<0)||(scrnpos.y<0)||(scrnpos.y>Screen.height)||(scrnpos.x>Screen.width))
  { yield return new WaitForSeconds(0.1f); 
    scrnpos = mycam.WorldToScreenPoint(enemy.transform.position);
  }
	
  swipetotarget.SetActive(true);
  swipetarget.SetActive(true);
  swipehand.SetActive(true);

  while (!firstswipe)
  {
    yield return new WaitForSeconds(0.1f);			
  }
 
  swipetotarget.SetActive(false);
  swipetarget.SetActive(false);
  swipehand.SetActive(false);
 } //IEnumerator StartTutorialDetection()

public static int myballcount;
public static int myscore;
UnityEngine.UI.Text ballscount;
UnityEngine.UI.Text ballscount2;
public static UnityEngine.UI.Text ScoreText;

public static CatchGameType gametype;

void OnDestroy() 
{
 
}

/// <summary>
/// Returns the ball 1.5 s after a throw even if it hits nothing; FinishBall stops this timer when
/// the ball comes back earlier.
/// </summary>
IEnumerator SetTheBallBack()
{
 yield return new WaitForSeconds(1.5f);
 ballneedsback = true;
}

/// <summary>
/// In autoheal, each returned ball adds 1 point, capped at 1000. The flight delta and flags are
/// cleared so the held ball shows again and a new swipe is read.
/// </summary>
void FinishBall()
{
 StopCoroutine("SetTheBallBack");
 if (gametype==CatchGameType.autoheal) 
 { myscore++;
   if (myscore>1000) myscore = 1000;
 }
 ScoreText.text = myscore.ToString();
 catchballcollision mycollision = myflyball.GetComponent<catchballcollision>();
 mycollision.delta = Vector3.zero;
 ballneedsback = false;
 myflyball.SetActive(false);
 myball.SetActive(true);
 myshadow.SetActive(false);
 swiping = false;
}

bool swiping = false;
public static bool ballneedsback = false;

Vector3 lastvec;
Renderer powerbar;
Renderer barbar;

void Update () {
 // This is handled before the busy check, so the ball returns even while the enemy plays its hit
 // effect. A count of -1 appears in threeballs after the third throw (2, 1, 0, -1).
 if (ballneedsback)
 { 
   if (myballcount==-1) //no more balls
   { 
	 catchenemy.EndOfChallenge(); //have to call this in a static way because the script will be destroyed and coroutine might not be finished  
   }
   FinishBall();
 }
 if (catchenemy.busy) return;
	
 if (!swiping)
 {
  myflyball.SetActive(false);
  myball.SetActive(true);
  myshadow.SetActive(false);
  if (Input.GetMouseButtonDown(0)) 
   lastvec = Input.mousePosition; 

  if (Input.GetMouseButtonUp(0))
  {
   // Only upward swipes throw; a flat or downward release is ignored.
   if (Input.mousePosition.y>(lastvec.y))
   {
     // Vertical swipe length as a fraction of screen height, clamped to 0.45–0.7. For example, a
     // half-screen swipe gives offup 0.06 and force 0.045 + 0.5/9 ≈ 0.1.
     float force = Mathf.Abs(Input.mousePosition.y-(lastvec.y))/(1.0f*Screen.height);
     float power = force;
     if (force>0.7f) force = 0.7f;
     if (force<0.45f) force = 0.45f;
     float offup = 0.01f + force/10;
     force = 0.045f + force/9;
     firstswipe = true;
     // Horizontal drift per unit of vertical drag, divided by 3.5, is added to the camera yaw as a
     // direction offset.
     float percent = (Input.mousePosition.x - lastvec.x)/(Mathf.Abs(Input.mousePosition.y-(lastvec.y)));
     percent = percent/3.5f;
		
     Vector3 ballpos = new Vector3(0,-1.2f,0);
     catchballcollision mycollision = myflyball.GetComponent<catchballcollision>();
     mycollision.delta.x = Mathf.Sin(mycam.transform.eulerAngles.y*0.0174532925f+percent) * force*0.8f;
     mycollision.delta.z = Mathf.Cos(mycam.transform.eulerAngles.y*0.0174532925f+percent) * force*0.8f;
     // The ball starts 25 flight steps away from (0, -1.2, 0); delta.y is set afterwards, so the
     // start height stays -1.2.
     ballpos += mycollision.delta*25f;
     myflyball.transform.localPosition = ballpos;
     mycollision.delta.y = offup*4;
		
     //now make it flyz fastz if power is higher
     if (power>0.7f) mycollision.jumpme = force*3.0f; else mycollision.jumpme = force*2.5f;
     // Resets catchballcollision's static distance tracking before the new flight.
     catchballcollision.distancewassmaller = false;
     catchballcollision.distancewassmallervalue = 1000f;
		
     if (gametype==CatchGameType.autoheal) 
     {myballcount++;
     }
	
     if (gametype==CatchGameType.threeballs) 
     {myballcount--;
     }
		
     // The labels go blank when no balls remain: at -1, and at 0 in threeballs.
     if (myballcount==-1) {ballscount.text = string.Empty; ballscount2.text = string.Empty;
	  }
     else if ((gametype==CatchGameType.threeballs)&&(myballcount==0)) {ballscount.text = string.Empty; ballscount2.text = string.Empty;}
     else
     {
      ballscount.text = myballcount.ToString();
      ballscount2.text = myballcount.ToString();
     }

     catchballcollision.caniplay = true; 
     swiping = true;
     // Restarting the timer means only the latest throw's 1.5 s fallback applies.
     StopCoroutine("SetTheBallBack");
     StartCoroutine("SetTheBallBack");
   } //if up
  } // if up  
 } 
 else //swiping
 {
  // While a throw is in flight, the flying ball and its shadow replace the held ball.
  myflyball.SetActive(true);
  myball.SetActive(false);
  myshadow.SetActive(true);
 }
}
}
#pragma warning restore 1591
