/*
 * Drives the in-game header overlay: a score or visit counter, and a countdown timer whose two
 * border halves rotate with the seconds. Awake caches the child objects, applies theme colors,
 * picks the score mode and decides whether the timer is shown. Update then mirrors the shared
 * timer_display values each frame and tints the borders as the stored time values run low. Score
 * changes are animated by the ScoreCount coroutine, which steps from "oldscore_" toward "score_"
 * through CountUpScore. Other code asks for a fresh count through the static Score_Recount flag,
 * which the next Update consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Linq;
using System.Text;

public class GameBoardOverlay : MonoBehaviour
{
	GameObject TimerPlace;
	/// <summary>
	/// Static, so every overlay instance shares it; Score_Recount sets it, and Awake and Update
	/// clear it.
	/// </summary>
	static bool recount = false;
	AudioSource audioSource;
	AudioClip ScoreBeep;
	Text TimerText;
	Text ScoreText;
	GameObject TimerBorderMove1;
	GameObject TimerBorderMove2;

	void Awake() {

		if (BrandData.BrandPreciseName == "MiteTor") {
			var go = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "ScorePlace"), "Text");
			RectTransform trans = go.GetComponent<RectTransform>();
			Vector2 offsetPos = trans.anchoredPosition;
			offsetPos.y = offsetPos.y + 17;
			trans.anchoredPosition = offsetPos;
		}
		// Clears any recount request left over from an earlier scene, since the static flag
		// outlives the instance.
		recount = false;
		TimerPlace = Helper.FindInChildren(this.gameObject, "TimerPlace");
		TimerText = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "Text").GetComponent<Text>();
		ScoreText = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "ScorePlace"), "Text").GetComponent<Text>();
		TimerText.color = BrandData.GetThemeColor("primary");

		var timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerPanel");
		Image img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("tertiary");

		TimerBorderMove1 = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerBorderMove1");

		timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerBorder1");
		img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("secondary");

		TimerBorderMove2 = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerBorderMove2");

		timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerBorder2");
		img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("secondary");

		ScoreText.color = BrandData.GetThemeColor("primary");

		timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerClock");
		img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("primary");

		timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerBorderMove1");
		img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("primary");

		timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerBorderMove2");
		img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("primary");

		timerPart = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerPanelBorder");
		img = timerPart.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("secondary");
		// This level never shows the score, whatever the score type; the switch below can hide
		// ScorePlace but never shows it again.
		if (overallinterface.loadedLevelname() == "game_target_ebeacon") {
			Helper.FindInChildren(this.gameObject, "ScorePlace").SetActive(false);
		}
		var scoretyp = GetScoretype();
		switch (scoretyp) 
		{
			case GameBoardOverlay.Score_type.none:
				Helper.FindInChildren(this.gameObject, "ScorePlace").SetActive(false);
			break;

			case GameBoardOverlay.Score_type.score:
				if (ScoreText != null) {
					// Shows the last saved score zero-padded to five digits (42 becomes "00042");
					// ScoreCount then animates from there to the current score.
					ScoreText.text = bufferme.GetInt("oldscore_" + bufferme.GetString("current_gamecode"), 0).ToString("D5");
				 }
				StartCoroutine ("ScoreCount");
			break;

			case GameBoardOverlay.Score_type.visits:
				var myvisits = trip_portal.ChallengeCountVisited() + "/" + bufferme.GetInt("current_numberofchallenges", 0);
				 if (ScoreText != null) {
				ScoreText.text = myvisits;
				 }
				break;
		}

		// The timer is only set up here before it has started; once started, this block changes
		// nothing and the timer stays visible unless Update hides it.
		if (!timer_timer.TimerHasStarted()) {
			// A missing or "0" TimeLimit hides the timer, and so does a "TiGTO_" key for the
			// current game.
			if ((overallinterface.GetMyValueFromRootNode("TimeLimit", null)!= string.Empty) && (overallinterface.GetMyValueFromRootNode("TimeLimit", null)!= "0") ) {
				if (bufferme.HasKey("TiGTO_" + bufferme.GetString("current_gamecode"))) {
					Helper.FindInChildren(this.gameObject, "TimerPlace").SetActive(false);
				}
				else {
					var go4 = overallinterface.GetMyValueFromRootNode("TimeLimit", overallinterface.rootnode);
					int t=0;
					try {
					int.TryParse(go4, out t);
					}
					catch {
					t = 0;
					}
					// Integer division to whole minutes: a TimeLimit of 150 gives 2, anything
					// under 60 gives 0, and text TryParse cannot read also ends as "0".
					int min = t / 60;
					timer_display.seconds = 0;
					timer_display.displaystring = min.ToString();
				}
			}
			else {
				Helper.FindInChildren(this.gameObject, "TimerPlace").SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps the configured ScoreSystem to a display mode. Unless it is "selectgametype", the string
	/// is searched for "visit" before "score", so a value containing both gives visits, and a
	/// non-empty value with neither gives none. With "selectgametype", the game Type decides: the
	/// four types listed give visits and every other type gives score.
	/// </summary>
	static public Score_type GetScoretype() {
		if (overallinterface.ScoreSystem != "selectgametype") {
			if (overallinterface.ScoreSystem.Contains("visit"))
				return Score_type.visits;

			if (overallinterface.ScoreSystem.Contains("score"))
				return Score_type.score;

			if (overallinterface.ScoreSystem == string.Empty)
				return Score_type.none;
		}
		else {
			switch (overallinterface.Type) {
			case "Tour":
				return Score_type.visits;
				
			case "Audio":
				return Score_type.visits;
				
			case "Map":
				return Score_type.visits;
				
			case "AudioGuide":
				return Score_type.visits;
				
			default:
				return Score_type.score;
			}
		}
		return Score_type.none;
	}
	
	void Update() {
		// Hides the timer once a "TiGDO_" key exists for the current game; the check runs only
		// while the timer is still visible.
		if (TimerPlace.activeInHierarchy) {
			if (bufferme.HasKey("TiGDO_" + bufferme.GetString("current_gamecode"))) {
				TimerPlace.SetActive(false);
			}
		}
		if (recount) {
			recount = false;
		 
			switch (GetScoretype()) {
				case GameBoardOverlay.Score_type.none:
				break;
				 
				case GameBoardOverlay.Score_type.score:
				StartCoroutine("ScoreCount");
				break;
				 
				case GameBoardOverlay.Score_type.visits:
				break;
			}
		}
		
		TimerText.text = timer_display.displaystring;
		int sec = timer_display.seconds;
		var z = TimerBorderMove1.transform.localEulerAngles;
		// Starts the panel fade once each time the seconds value drops from non-zero to zero;
		// lastsec holds the previous frame's value for this test.
		if ((lastsec != 0) && (sec == 0)) {
		 
			StartCoroutine("BlinkPanel");
		}
		lastsec = sec;

		// The two moving borders split one minute into halves at 6 degrees per second. The first
		// turns only below 29 seconds: 10 seconds gives 360 - 60 = 300 degrees; from 29 up it
		// rests at 180.
		if (sec < 29) {
			if (sec == 0) {
				z.z = 0;
			}
			else {
		 	z.z = 360.0f - 6.0f * sec;
			}
		 }
		 else {
		 	z.z = 180;
		 }
		 TimerBorderMove1.transform.localEulerAngles = z;

		 z = TimerBorderMove2.transform.localEulerAngles;
		 // The second turns only from 30 seconds up: 45 seconds gives (45 - 29) * 6 = 96 degrees;
		 // below 30 it rests at 0.
		 if (sec < 30) {
			if (sec == 0) {
		 		z.z = 0;
		 	}
			else {
		 		z.z = 00.0f;
		 	}
		 }
		 else {
		 	z.z = (sec - 29) * 6.0f;
		 }
		 TimerBorderMove2.transform.localEulerAngles = z; 
		 // Warning tint from the two stored timer values. The thresholds are 5% and 15% of the
		 // "TiGT_" value with integer division: a total of 60 gives 3 and 9, so a "TiGRM_" value
		 // of 2 takes the first color, 5 takes the second, and 9 or more leaves the borders as
		 // they are.
		 if (bufferme.HasKey("TiGT_" + bufferme.GetString("current_gamecode")) && bufferme.HasKey("TiGRM_" + bufferme.GetString("current_gamecode"))) {
		 	int totalTime = bufferme.GetInt("TiGT_" + bufferme.GetString("current_gamecode"));
		 	int TimeRemainingInMinutes = bufferme.GetInt("TiGRM_" + bufferme.GetString("current_gamecode"));
		 	int oneFive = totalTime * 5 / 100;
		 	int threeZero = totalTime * 15 / 100;
		 	if (TimeRemainingInMinutes < threeZero) {
		 	 	if (TimeRemainingInMinutes < oneFive) {
					Image img = TimerBorderMove1.GetComponent<Image>();
		 	 		img.color = new Color(0xDE / 255.0f, 0x1A / 255.0f, 0x1A / 255.0f, 255 / 255.0f);
					img = TimerBorderMove2.GetComponent<Image>();
		 	 		img.color = new Color(0xDE / 255.0f, 0x1A / 255.0f, 0x1A / 255.0f, 255 / 255.0f);
				 }
				else {
					Image img = TimerBorderMove1.GetComponent<Image>();
		 	 		img.color = new Color(0xFB / 255.0f, 0x8B / 255.0f, 0x24 / 255.0f, 255 / 255.0f);
					img = TimerBorderMove2.GetComponent<Image>();
		 	 		img.color = new Color(0xFB / 255.0f, 0x8B / 255.0f, 0x24 / 255.0f, 255 / 255.0f);
				}
			 }
		 }
	}
 
	/// <summary>
	/// Fades TimerPanel from the secondary to the tertiary theme color in 20 equal steps 0.03
	/// seconds apart, about 0.6 seconds, then sets the end color exactly so rounding in the summed
	/// steps leaves no residue.
	/// </summary>
	IEnumerator BlinkPanel() {
	
		var timerPanel = Helper.FindInChildren(Helper.FindInChildren(this.gameObject, "TimerPlace"), "TimerPanel");
		Image img = timerPanel.GetComponent<Image>();
		Color startcol = BrandData.GetThemeColor("secondary");
		Color endcol = BrandData.GetThemeColor("tertiary");
		float dr = (endcol.r - startcol.r) / 20;
		float dg = (endcol.g - startcol.g) / 20;
		float db = (endcol.b - startcol.b) / 20;
		for (int i = 0; i < 20; i++) {
			img.color = startcol;
		 	yield return new WaitForSeconds(0.03f);
			startcol.r = startcol.r + dr;
			startcol.g = startcol.g + dg;
			startcol.b = startcol.b + db;
		}
		img.color = endcol;
	}

	void OnDestroy() {
		// ScoreCount adds the audioSource in the same step that loads ScoreBeep, so the source
		// exists whenever the clip does.
		if (ScoreBeep != null) {
			audioSource.Stop();
			UnityEngine.Object.Destroy(ScoreBeep);
		}
	}

	/// <summary>
	/// Animates the score or refreshes the visit text, then saves "score_" as the new "oldscore_",
	/// so the next run and the next Awake start from it.
	/// </summary>
	IEnumerator ScoreCount() {
		// On the first run only, loads the beep from a local file, with spaces escaped as %20 for
		// the file URL, and adds an AudioSource if there is none. The one-second wait happens on
		// that first run even when no beep file is configured.
		if (ScoreBeep == null) {
			if (overallinterface.GetAudioFileName("ScoreBeep") != String.Empty) {
				WWW localwww = new WWW("file://" + overallinterface.GetAudioFileName("ScoreBeep").Replace(" ", "%20"));
				yield return localwww;
				ScoreBeep = localwww.GetAudioClip(false);
				localwww.Dispose();
				if (audioSource == null) {
					audioSource = this.gameObject.AddComponent<AudioSource>();
				 }
			}
			yield return new WaitForSeconds(1);
		 }

		int origscore = bufferme.GetInt("oldscore_" + bufferme.GetString("current_gamecode"), 0);
		int targetscore = bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0);

		switch (GetScoretype()) {
			case GameBoardOverlay.Score_type.none:
			break;

			case GameBoardOverlay.Score_type.score:
			if (ScoreText != null) {
				ScoreText.text = origscore.ToString("D5");
			 }
			// One CountUpScore step every 0.1 seconds; a target at or below the saved score shows
			// the saved score and skips the loop.
			while (targetscore > origscore) {
				yield return new WaitForSeconds(0.1f);
				origscore = CountUpScore(origscore, targetscore);
			}
			break;

			case GameBoardOverlay.Score_type.visits:
			var myvisits = trip_portal.ChallengeCountVisited() + "/" + bufferme.GetInt("current_numberofchallenges", 0);
			if (ScoreText != null) {
				ScoreText.text = myvisits;
			 }
			break;
		}
		bufferme.SetInt("oldscore_" + bufferme.GetString("current_gamecode"), targetscore);
	}
 
	public enum Score_type {
		none,
		score,
		visits
	}

	int lastsec;
	bool allowbeep = true;

	/// <summary>
	/// Returns the next displayed score, stepping by a size chosen from the remaining gap: over
	/// 2000 by 1000, over 1000 by 200, over 300 by 100, over 100 by 50, over 50 by 20, otherwise by
	/// 5, clamped to the target. From 0 to 120 the values run 50, 70, 75, 80 and so on. Each step
	/// updates the text and plays the beep; once the target is reached the input is returned
	/// unchanged.
	/// </summary>
	int CountUpScore(int origscore, int targetscore) {
		if (targetscore > origscore) {
			if (allowbeep && ScoreBeep != null) {
				audioSource.clip = ScoreBeep;
				audioSource.Play();
			}
			int inc = 5;
			int scoreDif = Math.Abs(targetscore - origscore);
			if (scoreDif > 2000) {
				inc = 1000;
			} 
			else if (scoreDif > 1000) {
				inc = 200;
			}
			else if (scoreDif > 300) {
				inc = 100;
			}
			else if (scoreDif > 100) {
				inc = 50;
			}
			else if (scoreDif > 50) {
				inc = 20;
			}
			origscore += inc;
			if (targetscore < origscore) {
				origscore = targetscore;
			}
			if (ScoreText != null) {
				ScoreText.text = origscore.ToString("D5");
			 }
			if (audioSource != null) {
				audioSource.Play();
			 }
		}
		return origscore;
	}

	public static void Score_Recount() {
		recount = true;
	}

}
