/*
 * Slides the child named inner_anchor up or down along a sine curve, driven by touches or by flags
 * set from outside. Update chooses what to do, stops any running animation and starts ScrollIn or
 * ScrollOut. Both coroutines share scrollposition, so each one continues from where the last
 * stopped. runningbutton marks an animation in flight, and overrideall locks out input after a
 * reset. A finished scroll-up ScrollIn on the level stored under timerscreendone_jumpto starts the
 * global challenge timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class game_storyboard_scrollin : MonoBehaviour {

	/// <summary>
	/// While true, both coroutines wait in 0.03 s steps before moving, so a started animation is
	/// held until this is cleared.
	/// </summary>
	public bool scrollblock = true;
	GameObject scroller;
	public bool scrollup;
	public bool scrollreset;
	public bool scrollinnow;
	public bool touchactive = true;
	public bool adaptmetoscreenheight;
	/// <summary>
	/// True: each press toggles between out and in. False: the panel stays out only while held and
	/// scrolls back on release.
	/// </summary>
	public bool buttonvalidatescrollback;

	/// <summary>
	/// Static, so these outlive this instance; OnDestroy resets only the video-guide flag.
	/// </summary>
	public static bool scrolloverride_videoguide = false;
	public static bool scrolloverrid = false;
	
	/// <summary>
	/// Shared progress: 1 is fully in, -0.5 fully out; it starts at 0.
	/// </summary>
	float scrollposition;
	bool buttondown;
	bool runningbutton;
	bool overrideall;

	
	void Awake () {
		if(overallinterface.EarlReject()) return;
		Helper.DebugAwake (this.GetType ().ToString (), null);
		
		scroller = Helper.FindInChildren(gameObject,"inner_anchor");
		
		scrnratio = (float)Screen.width/(float)Screen.height;
		// Example: a width/height of 0.5633803 gives 0 here and a final factor of 1.0, while 0.75
		// gives 0.1325 and a factor of about 1.152.
		scrnratio = ((scrnratio/0.5633803f)-1.0f)/2.5f;
		scrnratio = 1.0f + (scrnratio*1.15f);				//1.15 Tweak
		Helper.DebugAwake (this.GetType ().ToString (), null);
	}
	
	void OnDestroy()
	{
		scrolloverride_videoguide = false;
	}
	
	IEnumerator ScrollIn () {
		while(scrollblock)
		{
			yield return new WaitForSeconds(.03f);
		}
		runningbutton = true;
		float focusvalue = 1;
		while(scrollposition < 1)
		{
			// With a fixedDeltaTime of 0.02 each step adds 0.036, so going from 0 to 1 takes 28
			// steps.
			scrollposition += .03f * Time.fixedDeltaTime * 60;
			if(scrollposition > 1) scrollposition = 1;
			float ypos = 0;
			if(adaptmetoscreenheight) {
				// With scrollup, progress 0 puts the anchor at -1.2 and progress 1 at -1.2 +
				// 1.2*scrnratio; otherwise progress 0 is 1.0 and progress 1 is 0.
				if(scrollup)
					ypos = -1.2f + (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.2f*scrnratio);
				else
					ypos = 1.0f - (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.0f);
			} else {
				if(scrollup)
					ypos = -1.2f + (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.2f);
				else
					ypos = 1.0f - (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.0f);
			}
			
			if(scroller != null && !Helper.IsDestroyed(scroller))
			{
				Vector3 vec = scroller.transform.localPosition;
				vec.y = ypos;
				scroller.transform.localPosition = vec;
			}
			yield return new WaitForSeconds(.03f);
		}
		runningbutton = false;
		scrollinnow = false;
		overrideall = false;
		
		//PLUG SYSTEM TIMER TO CHALLENGE SCREENS
		if( scrollup == true && 
			overallinterface.loadedLevelname () != "game_catchthemall" && 
			overallinterface.loadedLevelname () != "game_challenge_Qr" && 
			overallinterface.loadedLevelname () != "game_challenge_SlidingPuzzle" && 
			overallinterface.loadedLevelname () != "game_normalpuzzlechallenge" && 
			overallinterface.loadedLevelname () != "SwipingChallenge_MarcelV3" &&
			overallinterface.loadedLevelname () == bufferme.GetString("timerscreendone_jumpto"))
		{
			// Deleting the key lets the timer start only once per stored target.
			bufferme.DeleteKey("timerscreendone_jumpto");
			timer_timer.StartGlobaleTimer(bufferme.GetInt("current_challengenr",0).ToString());
			timer_timer.over_ride = 0;
		}
	}
	
	IEnumerator ScrollOut () {
		while(scrollblock)
		{
			yield return new WaitForSeconds(.03f);
		}
		runningbutton = true;
		// With scrollup and no scaling, -0.5 places the anchor near -2.05; otherwise near 1.707.
		while(scrollposition > -.5f)
		{
			scrollposition -= .03f * Time.fixedDeltaTime * 60;
			if(scrollposition < -.5f) scrollposition = -.5f;
			float ypos = 0;
			if(adaptmetoscreenheight) {
				if(scrollup)
					ypos = -1.2f + (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.2f*scrnratio);
				else
					ypos = 1.0f - (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.0f);
			} else {
				if(scrollup)
					ypos = -1.2f + (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.2f);
				else
					ypos = 1.0f - (Mathf.Sin (scrollposition*Mathf.PI*.5f)*1.0f);
			}
			{
				Vector3 vec = scroller.transform.localPosition;
				vec.y = ypos;				
				scroller.transform.localPosition = vec;
				
				yield return new WaitForSeconds(.03f);
			}
		}
		runningbutton = false;
		// While the storyboard has applied its next scene, overrideall stays set and Update keeps
		// ignoring input.
		if(!game_storyboard.appliednextscene) overrideall = false;
	}

	bool scrolledout;
	
	float scrnratio;
	void Update () {
		
		if(checkinternet.ScreenShot!=null) return;
		
		// A press inside the screen rectangle between the details button's targetdot and
		// targetdot2 returns before buttondown is set, so tapping that button does not scroll the
		// panel.
		if(button_url_moredetails.url!=string.Empty && Input.GetMouseButtonDown(0))
		{
			button_url_moredetails mm = FindObjectOfType<button_url_moredetails>();
			
			if(mm!=null)
			{
				GameObject topleft = Helper.FindInChildren(mm.gameObject,"targetdot");
				GameObject bottomright = Helper.FindInChildren(mm.gameObject,"targetdot2");
				
				if(topleft!=null && bottomright!=null)
				{
					Vector2 Uptarget = RectTransformUtility.WorldToScreenPoint  ( null, topleft.transform.position );
					Vector2 Downtarget = RectTransformUtility.WorldToScreenPoint ( null, bottomright.transform.position );
					
					if(Input.mousePosition.x>Uptarget.x &&
						Input.mousePosition.y>Uptarget.y &&
						Input.mousePosition.x<Downtarget.x &&
						Input.mousePosition.y<Downtarget.y)
					{
						return;
					}
				}
			}
		}
		
		
		if(scrolloverrid) return;
		
		if(overrideall) return;
		
		// A reset forces ScrollOut and sets overrideall, which blocks later frames until ScrollOut
		// ends.
		if(scrollreset) {
			scrollreset = false;
			StopAllCoroutines();
			StartCoroutine ("ScrollOut");
			overrideall = true;
		}
		
		if(scrollinnow) {
			// Setting runningbutton first stops later frames from restarting the animation.
			if(!runningbutton)
			{
				runningbutton = true;
				StopAllCoroutines();
				StartCoroutine ("ScrollIn");
			}
			return;
		}
		
		//if mouse is pressed down
		if(Input.GetMouseButtonDown (0)) buttondown = true;
		//if mouse is released
		if(Input.GetMouseButtonUp (0)) buttondown = false;
			
		if(!touchactive) {
			if(!runningbutton)
			{
				runningbutton = true;
				StopAllCoroutines();
				StartCoroutine ("ScrollIn");
			}
			return;
		}
		
		if(scrolloverride_videoguide) return;
		
		//we are touching
		if(!buttonswap.anybuttonpressed)
		if(buttondown)
		{
			if(!runningbutton)
			{
				// The first press scrolls out; a later press scrolls back only when
				// buttonvalidatescrollback is set, otherwise release does it below.
				if(scrolledout)
				{
					if(buttonvalidatescrollback == true)
					{
						runningbutton = true;
						StopAllCoroutines();
						StartCoroutine ("ScrollIn");
						scrolledout = false;
					}
				}
				else
				{
					runningbutton = true;
					StopAllCoroutines();
					StartCoroutine ("ScrollOut");
					scrolledout = true;
				}
			}
		} 
		else {
			if(buttonvalidatescrollback == false)
			{
				if(!runningbutton)
				{
					runningbutton = true;
					StopAllCoroutines();
					StartCoroutine ("ScrollIn");
					scrolledout = false;
				}
			}
		}
	}
}
