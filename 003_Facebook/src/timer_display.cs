/*
 * Each frame, works out how much time is left on the game-wide timer or, in a challenge scene
 * whose timer has started, on that challenge's timer. It uses the start second saved under TiGS_
 * and the duration under TiGT_. Keys end with current_gamecode and, for a challenge, begin with
 * its number. The time left drives timerbar.timerpercentage, displaystring and seconds, and is
 * saved under TiGRM_. When it drops below zero, TimeUp or ChallengeTimeUp clears the keys and sets
 * TiGTO_, so the timer no longer counts as started.
 */
using UnityEngine;

public class timer_display : MonoBehaviour
{
	/// <summary>
	/// loopfilltimevalidate sets this to six seconds past Time.time on every frame.
	/// </summary>
	public static float ChallengeTimerDisplayLimit = 0;
	public static string displaystring = "";
	public static int seconds = 0;
	
	/// <summary>
	/// Unix milliseconds frozen by StopChallengeTimer. Zero means not frozen, and InitGlobalTimer
	/// resets it to zero for challenge timers.
	/// </summary>
	public static double challenge_milisec = 0;
	
	// Use this for initialization
	void Awake()
	{
	}
	
	/// <summary>
	/// Ends the game-wide timer. It deletes TiGT_, TiGS_ and TiGA_, sets TiGTO_ so that
	/// TimerHasStarted returns false, and loads timer_over.
	/// </summary>
	void TimeUp()
	{
		bufferme.DeleteKey("TiGT_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGS_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey("TiGA_"+bufferme.GetString("current_gamecode"));
		bufferme.SetInt("TiGTO_"+bufferme.GetString("current_gamecode"),1);
		overallinterface.LoadLevel("timer_over");
	}
	
	/// <summary>
	/// Challenge version of TimeUp. It records the current challenge as not finished with answer
	/// 9999, logs the end stat, clears that challenge's keys, and places the ChallengeTimeUp prefab
	/// under the root attach object.
	/// </summary>
	void ChallengeTimeUp(string challengenr="")
	{
		timer_timer.ChallengeTimerIsOn = false;
		
		trip_portal.ChallengeSaveAnswer( bufferme.GetInt("current_challengenr", 0) , 9999);
		trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
		playerstats.Game_EndOfChallengeStat(false,"9999", true, 9999);
		
		bufferme.DeleteKey(challengenr+"TiGT_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey(challengenr+"TiGS_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey(challengenr+"TiGA_"+bufferme.GetString("current_gamecode"));
		bufferme.SetInt(challengenr+"TiGTO_"+bufferme.GetString("current_gamecode"),1);
		
		GameObject obj = null;
		obj = Instantiate(Resources.Load("Scene_Parts/rewards/ChallengeTimeUp", typeof(GameObject))) as GameObject;
		obj.name = obj.name.Replace("(Clone)", "");
		obj.transform.SetParent(overallinterface.GetRootAttach().transform);
	}
	
	public static void StopChallengeTimer()
	{
		challenge_milisec = timer_timer.GetMilliseconds(System.DateTime.Now);
	}
	
	// Update is called once per frame
	void Update()
	{
		string curchallengenr = "";
		
		// Reset every frame and set only in the listed challenge scenes. WasInaChallengeScene
		// stays true once it has been set.
		overallinterface.IamInaChallengeScene = false;

		if(overallinterface.loadedLevelname() == "game_challenge_Qr"
		|| overallinterface.loadedLevelname() == "game_catchthemall"
		|| overallinterface.loadedLevelname() == "game_challenge_Rating"
		|| overallinterface.loadedLevelname() == "game_challenge_SlidingPuzzle"
		|| overallinterface.loadedLevelname() == "SwipingChallenge_MarcelV3"
		|| overallinterface.loadedLevelname() == "game_multiplechoice"
		|| overallinterface.loadedLevelname() == "game_multiplechoiceimage"
		|| overallinterface.loadedLevelname() == "game_multiplechoicesound"
		|| overallinterface.loadedLevelname() == "game_webcamphoto"
		|| overallinterface.loadedLevelname() == "game_weightedmultiplechoice"
		|| overallinterface.loadedLevelname() == "game_Do"
		|| overallinterface.loadedLevelname() == "game_Fillin"
		|| overallinterface.loadedLevelname() == "game_Question"
		|| overallinterface.loadedLevelname() == "game_photo"
		|| overallinterface.loadedLevelname() == "game_normalpuzzlechallenge")
		{
			overallinterface.IamInaChallengeScene = true;
			if(overallinterface.WasInaChallengeScene == false) overallinterface.WasInaChallengeScene = true;
		}

		
		if(overallinterface.IamInaChallengeScene)
		{
			// Takes the challenge number only when that challenge's timer has started. Otherwise
			// the empty prefix selects the game-wide keys.
			if (timer_timer.TimerHasStarted(bufferme.GetInt("current_challengenr", 0).ToString()))
			{
				curchallengenr = bufferme.GetInt("current_challengenr", 0).ToString();
			}
		}
		
		if(bufferme.HasKey(curchallengenr+"TiGS_"+bufferme.GetString("current_gamecode")))
		{
			// While a challenge timer runs and timerscreendone_jumpto exists, the start is
			// rewritten to now on every frame. This holds the countdown at full until
			// TryForceStartTimer deletes that key.
			if(curchallengenr != "")
			if(bufferme.HasKey("timerscreendone_jumpto"))
			{
				double time = timer_timer.GetMilliseconds(System.DateTime.Now);
				time /= 1000;
				bufferme.SetInt(curchallengenr+"TiGS_"+bufferme.GetString("current_gamecode"), (int)time);
			}

			double nowtime = 0;
			// A frozen challenge time is used in place of now, so the bar and the time left stop
			// moving.
			if(curchallengenr != "" && challenge_milisec != 0)
			{
				nowtime = challenge_milisec;
			}
			else
			{
				nowtime = timer_timer.GetMilliseconds(System.DateTime.Now);
			}
			nowtime /= 1000;

			timer_timer.ActualTime = (int)nowtime;
			timer_timer.StartedDateTime = bufferme.GetInt(curchallengenr+"TiGS_"+bufferme.GetString("current_gamecode"), 0);

			int timeused = timer_timer.ActualTime - timer_timer.StartedDateTime;
			double doubletimeused = nowtime - timer_timer.StartedDateTime;
			
			int actualtimer = bufferme.GetInt(curchallengenr+"TiGT_"+bufferme.GetString("current_gamecode"),0);
			
			// Time left equals duration minus elapsed. With start 1000, now 1030 and duration 60,
			// the result is 30.
			timeused = actualtimer-timeused;
			doubletimeused = actualtimer - doubletimeused;
			
			if(curchallengenr != "")
			{
				float percentagetimethingy = (float)doubletimeused;
				
				if(timer_timer.over_ride == 2)
				{
					timerbar.timerpercentage = 1.0f;
				}
				else
				{
				// Fraction of time left. For example, 30 of 60 gives 0.5. over_ride 2 keeps the
				// bar full instead.
				timerbar.timerpercentage = percentagetimethingy/actualtimer;
				}
			}
			
			
			// Time runs out only when the value goes below zero, so a value of 0 is still
			// displayed.
			if(timeused < 0)
			{
				if(curchallengenr == "")
				{
				TimeUp();
				}
				else
				{
				ChallengeTimeUp(bufferme.GetInt("current_challengenr", 0).ToString());
				}
			}
			else
			{
				if(curchallengenr == "")
				{
					// Hours are folded into minutes. For 3725 seconds, hrs is 1, val becomes 125,
					// min is 2 and seconds is 5. min then becomes 62, so displaystring is "62".
					int val = timeused;
					int hrs = val/3600;
					val -= (hrs*3600);
					int min = val/60;
					seconds = val - (min*60);
					min += 60*hrs;
					displaystring = min+"";
				}

				bufferme.SetInt(curchallengenr+"TiGRM_"+bufferme.GetString("current_gamecode"), timeused);
				bufferme.SetFloat(curchallengenr+"TiGA_"+bufferme.GetString("current_gamecode"), timer_timer.ActualTime);
			}
		}
		else
		{
			timerbar.timerpercentage = 1.0f;
		}
	}
}
