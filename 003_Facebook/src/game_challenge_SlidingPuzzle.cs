/*
 * Sets up and ends the sliding-puzzle challenge. Awake reads the challenge text and difficulty,
 * sizes the SlidingPanel grid and loads the challenge image for both the tiles and the hint panel.
 * Start replays a stored answer if there is one. Update watches for the solved state, for a
 * give-up request passed through the "button_answer" key, and for taps that close the hint. Both
 * endings save the answer, record stats, run the score counter and hand over to
 * rewardScript.SceneDispatcher.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class game_challenge_SlidingPuzzle : MonoBehaviour
{

	public Text questionText;
	SlidingPanel slidingPanel;
	SlidingPanel challengeStatus;
	public GameObject greenPanelPrefab;
	bool AlreadyFinished;
	bool replayingFinish;
	bool FinnishRoutineRunning;
	Vector3 hintOrigPos;
	public GameObject hintPanel;
	bool keepOnShowing;
	void Awake ()
	{
		Input.multiTouchEnabled = false;
		hintPanel.SetActive (false);
		PixelPerfectLine.globalDisable = false;

		slidingPanel = GameObject.FindObjectOfType<SlidingPanel> ();

		challengeStatus = GameObject.FindObjectOfType<SlidingPanel> ();

		questionText.text = overallinterface.challenge.Attributes.GetNamedItem_Value ("Text", "<Text> not found");

		// Difficulty sets the side length, so Kids gives a 2 by 2 grid of 4 tiles and Extreme a 6
		// by 6 grid of 36; a value not in the table makes the indexer throw KeyNotFoundException.
		Dictionary<String,int> DICT = new Dictionary<String,int> () {
			{ "Kids", 2 },
			{ "Easy", 3 },
			{ "Medium", 4 },
			{ "Hard", 5 },
			{ "Extreme", 6 }
		};
		String Mode = overallinterface.challenge.Attributes.GetNamedItem_Value ("Difficulty", "Easy");
		slidingPanel.SetPieceNumber (DICT [Mode], DICT [Mode]);

		GameObject.Find ("HintButton").SetActive (true);
		var uiImagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + overallinterface.challenge.SelectSingleNode_InnterText ("ChallengeImage", string.Empty);
		uiImagepath = overallinterface.MakeSureExistingDirectoryMatchesPath (uiImagepath);
		var UiTexeture = StaticHelper.LoadTexture (uiImagepath);

		hintPanel.transform.Find ("HintImage").GetComponent<Image> ().sprite = StaticHelper.SpriteFromTexture (UiTexeture);

		// Assigned in Awake, ahead of SlidingPanel.Start, which slices this texture into tiles.
		slidingPanel.texture = UiTexeture;
	}

	void Start ()
	{
		var ans = trip_portal.ChallengeLoadAnswer (bufferme.GetInt ("current_challengenr", 0));
		// A saved answer other than "-1" marks the challenge done and replays the finish without
		// awarding the score again.
		if (!string.IsNullOrEmpty (ans) && ans != "-1") {
			AlreadyFinished = true;
			replayingFinish = true;
			challengeStatus.SetChallengeAnswer (ans);
			bool isSolved = challengeStatus.IsChallengeCorrect ();

			StartCoroutine (FinnishRoutine ());
		}
	}

	void Update ()
	{
		if (bufferme.HasKey ("button_answer")) {
			bufferme.DeleteKey ("button_answer");
			StartCoroutine ("TimerUp");
		}
		// AlreadyFinished and FinnishRoutineRunning make the reward and finish run only once per
		// solve.
		if (!AlreadyFinished
		    && Time.timeSinceLevelLoad > 0.2f
		    && !FinnishRoutineRunning
		    && challengeStatus.IsChallengeCorrect ()) {
			AlreadyFinished = true;
			StaticHelper.ChallengeEnd_Reward_TripSave_Score (true, true);	
			StartCoroutine (FinnishRoutine ());
		}
		if (keepOnShowing && Input.GetMouseButtonDown (0)) {
			OnHintScreenPushed ();
		}
	}

	public void OnCancelButtonPressed ()
	{
		StoreChallengeData (false);
		Input.multiTouchEnabled = true;
		trip_portal.ChallengeSetAnswer (bufferme.GetInt ("current_challengenr", 0), challengeStatus.GetChallengeAnswer ());

		StaticHelper.ChallengeEnd_Reward_TripSave_Score (false, true);

		StartCoroutine ("TimedOnCancelButtonPressed");
	}

	IEnumerator TimedOnCancelButtonPressed ()
	{

		GameObject loadedobj = countscore.CreateScoreCounter ();

		while (countscore.ScoreCounterRunning (loadedobj)) {
			yield return null;
		}
		rewardScript.SceneDispatcher (false);	

	}

	/// <summary>
	/// On the give-up path the full picture is shown for 1.3 seconds before the cancel handling
	/// runs.
	/// </summary>
	IEnumerator TimerUp ()
	{
		keepOnShowing = true;
		hintPanel.SetActive (true);
		PixelPerfectLine.globalDisable = true;
		yield return new WaitForSeconds (1.3f);
		OnCancelButtonPressed ();
	}

	/// <summary>
	/// After saving the answer it waits 1.1 seconds, adds the green panel under the object named
	/// Panel, waits 2 more seconds, then records a win (not on a replay) and waits for the score counter.
	/// </summary>
	IEnumerator FinnishRoutine ()
	{
		trip_portal.ChallengeSetAnswer (bufferme.GetInt ("current_challengenr", 0), challengeStatus.GetChallengeAnswer ());
		FinnishRoutineRunning = true;
		timer_display.StopChallengeTimer ();
		yield return new WaitForSeconds (0.1f);
		PixelPerfectLine.globalDisable = true;

		yield return new WaitForSeconds (1f);
		GameObject temp = GameObject.Instantiate (greenPanelPrefab);
		temp.transform.SetParent (GameObject.Find ("Panel").transform);
		temp.transform.localScale = Vector3.one;
		yield return new WaitForSeconds (2f);
		if (!replayingFinish)
			StoreChallengeData (true);

		Input.multiTouchEnabled = true;	
		GameObject loadedobj = countscore.CreateScoreCounter ();

		while (countscore.ScoreCounterRunning (loadedobj)) {
			yield return null;
		}
		rewardScript.SceneDispatcher (false);	
		FinnishRoutineRunning = false;	
	}

	void StoreChallengeData (bool win)
	{
		playerstats.Game_EndOfChallengeStat (win, string.Empty, false, 0);
	}

	public void OnHintButtonPressed ()
	{
		// Stopping by name works because the routine is always started by name, so a repeated
		// press restarts the hint timer.
		StopCoroutine ("HintRoutine");
		StartCoroutine ("HintRoutine");
	}

	public void OnHintScreenPushed ()
	{
		keepOnShowing = false;
		StopCoroutine ("HintRoutine");
		hintPanel.SetActive (false);
		PixelPerfectLine.globalDisable = false;

	}

	IEnumerator HintRoutine ()
	{
		keepOnShowing = true;
		hintPanel.SetActive (true);
		PixelPerfectLine.globalDisable = true;
		Stopwatch timer = new Stopwatch ();
		timer.Start ();
		while (keepOnShowing) {

			// Elapsed.Seconds is the whole-second part, so the hint closes once about three
			// seconds have passed, or earlier on a tap.
			if (timer.Elapsed.Seconds > 2)
				keepOnShowing = false;
			yield return new WaitForSeconds (0.05f);
		}
		hintPanel.SetActive (false);
		PixelPerfectLine.globalDisable = false;

	}
}
