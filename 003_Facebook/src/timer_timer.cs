/*
 * Static timer state plus helpers that keep each timer under keys ending in current_gamecode,
 * prefixed by a challenge number for challenge timers. TiGT_ holds the duration in seconds, TiGS_
 * the start in Unix seconds and TiGA_ the latest second. TiGTO_ is set when time runs out, and
 * TiGDO_ when the timer is stopped or deleted. InitGlobalTimer stores the duration,
 * StartGlobaleTimer records the start, and timer_display counts down. StopGlobaleTimer or
 * TimerDeleteFromSaves ends the timer. Valid and ValidType tell callers whether a timer should
 * show, and which one.
 */
using UnityEngine;

public class timer_timer : MonoBehaviour
{
	public static int CurrentGlobalTimer = 0;
	/// <summary>
	/// Unix seconds of the start. timer_display also overwrites it from the saved key on every
	/// frame.
	/// </summary>
	public static int StartedDateTime = 0;
	public static int ActualTime = 0;
	
	public static bool ChallengeTimerIsOn = false;
	
	/// <summary>
	/// ValidType returns this value directly in some cases. A value of 2 also keeps timer_display's
	/// bar full. TryForceStartTimer resets it to 0.
	/// </summary>
	public static int over_ride = 0;
	
	/// <summary>
	/// Starts the current challenge's timer only while timerscreendone_jumpto exists. Deleting the
	/// key makes this run once, and also stops timer_display from re-pinning the start time.
	/// </summary>
	public static void TryForceStartTimer()
	{
		NonMiniGameStartScreen.MiniGameHelp = false;
		if(bufferme.HasKey("timerscreendone_jumpto"))
		{
			bufferme.DeleteKey("timerscreendone_jumpto");
			StartGlobaleTimer(bufferme.GetInt("current_challengenr",0).ToString());
			over_ride = 0;
		}
	}

	void Awake()
	{
		Screen.orientation = ScreenOrientation.Portrait;
	}

	/// <summary>
	/// Does nothing for an empty or "0" timer, or when TiGDO_ exists. An existing TiGT_ means the
	/// stored values are reloaded. Otherwise the text is parsed as a float and truncated, so "90.7"
	/// becomes 90 and unparseable text becomes 0. Only TiGT_ is saved here, and StartGlobaleTimer
	/// writes TiGS_ later.
	/// </summary>
	public static void InitGlobalTimer(string incomingtimer, string challengenr="")
	{
		if(incomingtimer == "0")
		{
			return;
		}
		
		if(incomingtimer == "")
		{
			return;
		}

		if(challengenr != "")
		{
		timer_display.challenge_milisec = 0;
		}

		if(bufferme.HasKey(challengenr+"TiGDO_"+bufferme.GetString("current_gamecode")))
		{
			return;
		}
	
		if(bufferme.HasKey(challengenr+"TiGT_"+bufferme.GetString("current_gamecode")))
		{
		CurrentGlobalTimer = bufferme.GetInt(challengenr+"TiGT_"+bufferme.GetString("current_gamecode"),0);
		StartedDateTime = bufferme.GetInt(challengenr+"TiGS_"+bufferme.GetString("current_gamecode"), 0);
		ActualTime = bufferme.GetInt(challengenr+"TiGA_"+bufferme.GetString("current_gamecode"), 0);
		
		}
		else
		{
		double time = GetMilliseconds(System.DateTime.Now);
		time /= 1000;
		
		StartedDateTime = (int)time;
		
		float fvalue = 0.0f;
		float.TryParse(incomingtimer, out fvalue);
		CurrentGlobalTimer = (int)fvalue;
		
		ActualTime = 0;
		
		bufferme.SetInt(challengenr+"TiGT_"+bufferme.GetString("current_gamecode"), CurrentGlobalTimer);
		}
	}
	
	/// <summary>
	/// Removes every key for the timer and sets TiGDO_, so InitGlobalTimer and TimerHasStarted
	/// ignore that timer afterwards.
	/// </summary>
	public static void TimerDeleteFromSaves(string challengenr="")
	{
		bufferme.DeleteKey(challengenr+"TiGT_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey(challengenr+"TiGS_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey(challengenr+"TiGA_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey(challengenr+"TiGTO_"+bufferme.GetString("current_gamecode"));
		bufferme.DeleteKey(challengenr+"TiGRM_"+bufferme.GetString("current_gamecode"));
		bufferme.SetInt(challengenr+"TiGDO_"+bufferme.GetString("current_gamecode"),1);
	}
	
	/// <summary>
	/// True only when TiGS_ exists and neither TiGDO_ nor TiGTO_ is set.
	/// </summary>
	public static bool TimerHasStarted(string challengenr="")
	{
		if(bufferme.HasKey(challengenr+"TiGDO_"+bufferme.GetString("current_gamecode")))
		{
			return false;
		}
		
		if(bufferme.HasKey(challengenr+"TiGTO_"+bufferme.GetString("current_gamecode")))
		{
			return false;
		}
		
		return( bufferme.HasKey(challengenr+"TiGS_"+bufferme.GetString("current_gamecode")) );
	}
	
	/// <summary>
	/// Records the current Unix second as both the start and the latest time, in memory and in the
	/// keys. Calling it again restarts the countdown.
	/// </summary>
	public static void StartGlobaleTimer(string challengenr="")
	{
		if(challengenr != "")
		{
			ChallengeTimerIsOn = true;
		}
		
		double time = GetMilliseconds(System.DateTime.Now);
		time /= 1000;
		StartedDateTime = (int)time;
		
		ActualTime = StartedDateTime;
		
		bufferme.SetInt(challengenr+"TiGS_"+bufferme.GetString("current_gamecode"), StartedDateTime);
		bufferme.SetInt(challengenr+"TiGA_"+bufferme.GetString("current_gamecode"), ActualTime);
	}
	
	/// <summary>
	/// For a challenge this only clears ChallengeTimerIsOn and leaves its keys in place. For the
	/// game-wide timer it sets TiGDO_.
	/// </summary>
	public static void StopGlobaleTimer(string challengenr="")
	{
		if(challengenr != "")
		{
			ChallengeTimerIsOn = false;
		}
		else
		{
			bufferme.SetInt("TiGDO_"+bufferme.GetString("current_gamecode"),1);
		}
	}
	
	public static System.TimeSpan GetTimeSpan(System.DateTime mytime)
	{
		System.DateTime unixepoch = new System.DateTime(1970,1,1,0,0,0,0);
		System.TimeSpan totalTime = mytime - unixepoch;
		
		return totalTime;
	}
	
	/// <summary>
	/// Milliseconds between 1970-01-01 00:00 and the given DateTime. DateTime subtraction ignores
	/// Kind, so local time is not converted.
	/// </summary>
	public static double GetMilliseconds(System.DateTime mytime)
	{
		System.DateTime unixepoch = new System.DateTime(1970,1,1,0,0,0,0);
		System.TimeSpan totalTime = mytime - unixepoch;
		
		return(totalTime.TotalMilliseconds);
	}
	
	public void PressNextGlobalTimer()
	{
		StartGlobaleTimer();
	}
	
	/// <summary>
	/// False once GameEndShowed is set or outside a game. True for a running challenge timer
	/// outside timer_fullscreen scenes, or for a started game-wide timer.
	/// </summary>
	public static bool Valid()
	{
		if(GameSaver.data != null)
		{
			if(GameSaver.data.GameEndShowed)
			{
				return false;
			}
		}

		if(!overallinterface.IamInAGame)
		{
			return false;
		}

		if(ChallengeTimerIsOn)
		{
			if(!overallinterface.loadedLevelname().Contains("timer_fullscreen"))
			{
				return true;
			}
		}
		
		if (TimerHasStarted())
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Returns 0 for no timer, 1 for the game-wide timer, and 2 or over_ride for a challenge. A
	/// running challenge returns over_ride when the last scene is not one of the four map scenes
	/// and over_ride is nonzero, except that over_ride 2 with MiniGameHelp gives 0.
	/// </summary>
	public static int ValidType()
	{
		if(GameSaver.data != null)
		{
			if(GameSaver.data.GameEndShowed)
			{
				return 0;
			}
		}

		if(!overallinterface.IamInAGame)
		{
			return 0;
		}

		if(ChallengeTimerIsOn)
		{
			if(overallinterface.lastloadedlevelname != "game_gps_globalmap"
				&& overallinterface.lastloadedlevelname != "game_gps_targetmap"
				&& overallinterface.lastloadedlevelname != "game_challengemap"
				&& overallinterface.lastloadedlevelname != "game_target_ebeacon"
				&& over_ride != 0
			)
			{
				if(over_ride == 2 && NonMiniGameStartScreen.MiniGameHelp)
				{
					return 0;
				}
				else
				{
				return over_ride;
				}
			}

			// After a challenge scene has been left, or while MiniGameHelp is set, or with an
			// empty or "0" challenge limit, no challenge timer is reported.
			if(overallinterface.WasInaChallengeScene && !overallinterface.IamInaChallengeScene)
			{
				return 0;
			}

			if(NonMiniGameStartScreen.MiniGameHelp)
			{
				return 0;
			}
			
			if(overallinterface.challengetimerlimit == "" || overallinterface.challengetimerlimit == "0")
			{
				return 0;
			}
			return 2;
		}
		
		if (TimerHasStarted())
		{
			// The game-wide timer also needs a gametimerlimit that is neither empty nor "0".
			if(overallinterface.gametimerlimit == "" || overallinterface.gametimerlimit == "0")
			{
				return 0;
			}
			return 1;
		}
		
		return 0;
	}
}
