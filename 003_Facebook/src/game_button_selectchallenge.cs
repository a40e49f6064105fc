/*
 * Map button for one challenge. The challenge number is parsed from the names of its parent
 * objects, and its texture shows locked, done or unlocked, refreshed on the first frame and then
 * roughly every 600 frames. A press passes several guards, sets the challenge as current and opens
 * either a timer screen or the storyboard. The static block flag and wait time are shared by every
 * instance, reset in Awake, and one successful press blocks all buttons. A completed challenge is
 * reopened only on a second pass, 0.2 seconds later through MaybeMe.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class game_button_selectchallenge : buttonswap
{
	/// <summary>
	/// A priority button sets "challengepriorityset"; while that key exists, presses on
	/// non-priority buttons are ignored.
	/// </summary>
	public bool priority;
	/// <summary>
	/// Shared by all map buttons: set by any accepted press and cleared only in Awake, so one press
	/// disables input and texture refresh on every button.
	/// </summary>
	public static bool blockgame_button_selectchallenge = false;
	public int Id;
	/// <summary>
	/// Frame counter: 0 forces a refresh on the first Update, and the texture is reloaded once it
	/// passes 600.
	/// </summary>
	int timer = 0; 
	
	GameObject inner_anchor;
	GameObject quit_button;
	GameObject photo_button;

	/// <summary>
	/// False on the first press of a completed challenge, which only schedules MaybeMe; the
	/// repeated press then goes on.
	/// </summary>
	bool maybeskip = false;
	/// <summary>
	/// Presses are ignored while Time.time is below this value; Awake resets it to 0.
	/// </summary>
	public static float buttonpresswaittime = 0;

	void Update()
	{
		if(blockgame_button_selectchallenge) return;

		if(m_ViewCamera!=null)
		{
			RaycastHit hit;
			Ray ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);

			if(Input.GetMouseButtonDown (0))
			{
				if(quit_button!=null && quit_button.GetComponent<Collider>().Raycast(ray,out hit,100000000.0F))
				{
					return; // バトン終了時に掛けてくる場合があるため、このようなときは無視
				}
			}			
			// Unlike the quit check, this one does not require a mouse-down, so while the pointer
			// is over the photo button this button's _Update is skipped on every frame.
			if(photo_button!=null && photo_button.GetComponent<Collider>().Raycast(ray,out hit,100000000.0F))
			{
				return; // バトン終了時に掛けてくる場合があるため、このようなときは無視
			}
		}
		
		_Update();

		if(timer>600 || timer==0)
		{
			timer = 1;

			// 色を挿入する
			XmlNode root = null;
			root = overallinterface.FillInNodeFromChallengeNr(Id);
			string newName;

			// With grandparent "midimage" the number comes from the parent, as in
			// "ChallengeSelect_7" → 7; otherwise from the grandparent, as in "challengeposition7"
			// → 7. A name that does not parse gives 0.
			GameObject parentParent = this.gameObject.transform.parent.parent.gameObject;
			if(parentParent.name == "midimage")
			{
				parentParent = this.gameObject.transform.parent.gameObject;
				newName = parentParent.name.Replace("ChallengeSelect_","");
			}
			else
			{
				newName = parentParent.name.Replace("challengeposition","");
			}
			int challengeScene;
			Int32.TryParse(newName, out challengeScene);
			
			// Unavailability by event timer takes precedence; only available challenges are split
			// into done (state above 1) and unlocked.
			if(!overallinterface.GetOver().GetComponent<EventTimerManager>().IsChallengeAvailaible(root))
			{
				StaticHelper.LoadChallengeTextureInObject("ChallengeMapButtonLocked", this.gameObject, challengeScene);
			}
			else
			{
				// すでに達成した場合
				if(trip_portal.ChallengeState(challengeScene)>1)
				{
					StaticHelper.LoadChallengeTextureInObject("ChallengeMapButtonDone", this.gameObject, challengeScene);
				}
				
				else
				{
					StaticHelper.LoadChallengeTextureInObject("ChallengeMapButtonUnlocked", this.gameObject, challengeScene);
				}
			}
			
		}
		timer++;
		
	}
	
	
	void Awake ()
	{
		// Reset before the early return, so the wait also clears on the startup screen.
		buttonpresswaittime = 0;
		if(overallinterface.EarlReject()) return; // To fix running of this script on the Before startup screen
		
		// inner_anchor内を探さないと、２番目のFindInChildrenで失敗するため、
		// まず、その入れ物を探して、格納するようにコードを変更
		inner_anchor = GameObject.Find("inner_anchor");
		if(inner_anchor!=null)
		{
			quit_button = Helper.FindInChildren(inner_anchor, "quit_button");
			photo_button = Helper.FindInChildren(inner_anchor, "photo_button");
		}

		// A new scene instance starts unblocked, since the static flag would otherwise carry over
		// from the last press.
		blockgame_button_selectchallenge = false;
		
		_Awake();
		// Priority markers from an earlier map visit are dropped, so no button starts out locked
		// to priority challenges.
		bufferme.DeleteKey("challengepriorityset");
		bufferme.DeleteKey("challengenonepriorityset");
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
	} 

	/// <summary>
	/// Raycasts use "Main Camera" on the challenge map scene and "GPSCamera" everywhere else.
	/// </summary>
	public override void ButtonCamera()  
	{
		 if(overallinterface.loadedLevelname()=="game_challengemap")
		 {
			ButtonSetCamera
			("Main Camera");
		}
		else
		{
			ButtonSetCamera
			("GPSCamera");
		}
	}
	
	/// <summary>
	/// Picks a zoom level from the distance between the smoothed GPS fix and current_challengenr's
	/// location. The bands halve from 10000: (5000,10000] gives 2, (2500,5000] gives 3, and so on.
	/// For example, 3000 fails the first band, listFar becomes 5000, and it returns 3. Distances
	/// above 10000 or below the last band return MaxZoomLevel.
	/// </summary>
	public static int CalculateZoomOnDistance() 
	{
		int challengeScene = bufferme.GetInt("current_challengenr", 0);
		
		InnerLoc currPlayerGPS = locate_buffer.GetGPSSmoothValues();
		double currdist = game_globalmap.GeoDistance(
			new locWGS84(){Latitude = currPlayerGPS.lat,Longitude = currPlayerGPS.lon },
			overallinterface.challengelocations[challengeScene]
			);

		double listFar = 10000;

		for(int i=2;i< overallinterface.MaxZoomLevel;i++)
		{
			if(currdist <= listFar && currdist > listFar/2) return i;

			listFar = (double)listFar/2;
		}

		return overallinterface.MaxZoomLevel;
		
	}

    public override void ButtonPressed () 
	{
		// Guard order: global block, wait time, then the priority lock, all checked before
		// anything is hidden or changed.
		if(blockgame_button_selectchallenge) return;

		if(buttonpresswaittime>Time.time) return;

		if(!priority && bufferme.HasKey("challengepriorityset")) return;	
		
		// the map has to be hidden when viewing the challenge please
		if(GameObject.Find("MapCanvas"))
		{
			GameObject.Find("MapCanvas").SetActive(false);
		}
		
		base.ButtonPressed();
		
		string newName;

		GameObject parentParent = this.gameObject.transform.parent.parent.gameObject;
		if(parentParent.name == "midimage")
		{
			parentParent = this.gameObject.transform.parent.gameObject;
			newName = parentParent.name.Replace("ChallengeSelect_","");
		}
		else
		{
			newName = parentParent.name.Replace("challengeposition","");
		}
		int challengeScene;
		Int32.TryParse(newName, out challengeScene);
		
		// Loads this button's challenge node, so the state check and timer checks below work on
		// the pressed challenge.
		overallinterface.FillInChallengeNodeFromChallengeNr(challengeScene);

		XmlNode challengeLocations = null;
		XmlNode challengeLocation = null;

		try
		{
			challengeLocations = overallinterface.challenge.SelectSingleNode("ChallengeLocations");
		}
		catch
		{
			challengeLocations = null;

		}
		if(challengeLocations!=null)
		{
			try
			{
				challengeLocation = challengeLocations.SelectSingleNode("ChallengeLocation");
			}
			catch
			{
				challengeLocation = null;
				
			}

			if(challengeLocation!=null)
			{
				challengeLocations = null;

				try
				{
					challengeLocations = challengeLocation.Attributes.GetNamedItem("xsi:type");
				}
				catch
				{
					challengeLocations = null;
					
				}
			}
		}

		int cstate;
		if(!maybeskip)
		{
			cstate = trip_portal.ChallengeState(challengeScene);
			// The first press on a completed challenge starts MaybeMe and returns before any flag
			// is set, so nothing is blocked yet when MaybeMe presses again.
			if(cstate>1) // 挑戦完了していて、繰り返しは不許可ならば
			{
				maybeskip = true;
				StartCoroutine("MaybeMe");
				return;
			}
		}

		bool openScene = true;
		// While a priority challenge is active, only buttons whose number is not above
		// current_challengenr may open; the flags below are still set either way.
		if(bufferme.HasKey("challengepriorityset"))
		{
			
			int currActiveChallenge = bufferme.GetInt("current_challengenr", 0);
			if(currActiveChallenge < challengeScene)
			{
				openScene = false; // Not allowed to click on other challenges, while playing a priority challenge
			}
		}		
		
		if(priority) bufferme.SetInt("challengepriorityset",1);
		else bufferme.SetInt("challengenonepriorityset",1);

		blockgame_button_selectchallenge = true;

        if(openScene)
        {
	            bufferme.SetString("current_challenge_json","we are in a challenge");
	            // current_challengenr is written before CalculateZoomOnDistance, which reads that
	            // key to find the challenge location.
	            bufferme.SetInt("current_challengenr",challengeScene);

	            overallinterface.FillInChallengeNodeFromChallengeNr(-1);
	            bufferme.SetInt("forcedscaler",CalculateZoomOnDistance());
	            bufferme.DeleteKey("current_challenge_json");
	            bufferme.SetInt("current_route_json",1);


				// A challenge that is not yet available stores its lock and unlock times for the
				// TimerTest scene instead of opening.
				overall.gameObject.GetComponent<EventTimerManager>().AddChallengeToWatchList(overallinterface.challenge);
				if(!overall.gameObject.GetComponent<EventTimerManager>().IsChallengeAvailaible(overallinterface.challenge))
				{
					StaticHelper.ChallengeLockTime = overall.gameObject.GetComponent<EventTimerManager>().GetChallengeLockTime(overallinterface.challenge);
					StaticHelper.ChallengeUnlockTime = overall.gameObject.GetComponent<EventTimerManager>().GetChallengeUnlockTime(overallinterface.challenge);
					overall.OpenNextScene("TimerTest",string.Empty);
					StaticHelper.AutoChalenge = false;
				}
				else
				{
					bool timerchallengestarted = false;
					// The global timer starts only when TimeLimit is non-empty and not "0",
					// "TiGT_<game>" exists, and neither "TiGA_<game>" nor "TiGTO_<game>" exists.
					if(overallinterface.GetMyValueFromRootNode("TimeLimit", null)!=string.Empty)
					{
						if(overallinterface.GetMyValueFromRootNode("TimeLimit", null)!="0")
						{
							if(bufferme.HasKey("TiGTO_"+bufferme.GetString("current_gamecode")))
							{
								timerchallengestarted = false;
							}
							else if(bufferme.HasKey("TiGT_"+bufferme.GetString("current_gamecode")) && !bufferme.HasKey("TiGA_"+bufferme.GetString("current_gamecode")))
							{
								timerchallengestarted = true;
							}
							else
							{
								timerchallengestarted = false;
							}
						}
					}
					if(timerchallengestarted)
					{
						timer_timer.StartGlobaleTimer(string.Empty);
					}
					
					// The storyboard scene is opened only when game_storyboard.SceneDispatcher
					// returns false.
					if(!game_storyboard.SceneDispatcher())
					{
						overall.OpenNextScene("game_storyboard",string.Empty);
					}
				}
        }
    }

	static void DialogFinished( bool result)
	{

	}

	/// <summary>
	/// After 0.2 seconds the press is repeated, this time past the completed-challenge check,
	/// unless "current_challenge_json" holds the in-challenge marker.
	/// </summary>
	private System.Collections.IEnumerator MaybeMe()
	{
		yield return new WaitForSeconds(0.2f);
		if(bufferme.GetString("current_challenge_json")!="we are in a challenge")
		{
			ButtonPressed();
		}
	}
}
