/*
 * Keeps the current game's score in bufferme under "score_" plus the current game code, halving
 * every gain while a Scoredivide_ key exists for that game.
 */
using System.Collections.Generic;
using BestHTTP;
using MiniJSON;
using SimpleJSON;
using UnityEngine;

public static class ScoresHelper
{
	private static bool loading;

	private static bool saving;

	private static bool WaitingForResponse;

	private static bool NoInternet;
	private static List<object> GlobaList;
	private static List<object> ListToRemove;
	private static object uploadingdata;
	public static bool DemoButtonShown()
	{
		return StaticHelper.GetGameDetailsBool("HasDemoButton", bufferme.GetString("current_gamecode"), "CanReset");
	}

	//this gets called every step, steploc:
	//- 0 vibrate phone + challenge sound
	//- 1 judged as correct (+ score)
	//- 2 treasure (+ score)
	public static int OnLocationScore(int step)
	{
		switch (step)
		{
			case 0:
				Handheld.Vibrate();
				overallinterface.PlayGlobalAudioNullSafe(overallinterface.challengefoundsound);
				break;
			case 1:
				AddSimpleScore(overallinterface.Score_OnLocation);
				GameBoardOverlay.Score_Recount();
				break;
			case 2:
				AddSimpleScore(overallinterface.Score_Treasure);
				GameBoardOverlay.Score_Recount();
				break;
		}
		step++;
		return step;
	}

	public static void AddSimpleScore(int weightedscore)
	{
		if (bufferme.HasKey("Scoredivide_" + bufferme.GetString("current_gamecode")))
		{
			weightedscore /= 2;
		}

		weightedscore += bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"));
		bufferme.SetInt("score_" + bufferme.GetString("current_gamecode"), weightedscore);
	}

	/// <summary>
	/// Adds a time bonus, then stores the result. For example, weightedscore 100 with 30 of 60
	/// timer units remaining gives a ratio of 0.5, a bonus of 50 and a total of 150. That total is
	/// halved to 75 under Scoredivide, zeroed if the target was skipped, and then added to the
	/// stored score. The challenge timer is stopped and deleted, and NextOpened records the current
	/// challenge.
	/// </summary>
	public static void AddScore(int weightedscore, bool eogadder = false)
	{
		string key = string.Empty;
		int num = bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"));
		int num2;
		if (!eogadder)
		{
			num2 = bufferme.GetInt("current_challengenr");
			key = num2.ToString();
		}
		if (timer_timer.TimerHasStarted(key) && timer_timer.ActualTime != 0)
		{
			int num3 = bufferme.GetInt(key + "TiGRM_" + bufferme.GetString("current_gamecode"));
			int num4 = bufferme.GetInt(key + "TiGT_" + bufferme.GetString("current_gamecode"));
			float num5 = (float)num3 / (float)num4;
			int num6 = 0;
			// With eogadder, num6 stays 0, so no time bonus is added.
			if (eogadder)
			{
			}
			else
			{
				int num7 = weightedscore;
				num5 *= (float)num7;
				num6 = (int)num5;
			}
			weightedscore += num6;
		}
		if (!eogadder)
		{
			timer_timer.ChallengeTimerIsOn = false;
			num2 = bufferme.GetInt("current_challengenr");
			timer_timer.TimerDeleteFromSaves(num2.ToString());
		}
		if (bufferme.HasKey("Scoredivide_" + bufferme.GetString("current_gamecode")))
		{
			weightedscore /= 2;
		}
		bufferme.SetInt("NextOpened_" + bufferme.GetString("current_gamecode"), bufferme.GetInt("current_challengenr"));
		int num8 = weightedscore;
		if (emergencybutton.targetskipped)
		{
			emergencybutton.targetskipped = false;
			num8 = 0;
		}
		num8 += num;
		bufferme.SetInt("score_" + bufferme.GetString("current_gamecode"), num8);
	}
}
