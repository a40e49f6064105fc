/*
 * Picks the play time for the chosen difficulty and hands it to the Boxing_GameTimer on the same
 * GameObject. Start copies the matching values into playTime and toReachTapAmount and shows the
 * time. Update waits for the SettingDifficultyOptions state, writes the time into the timer once,
 * and then moves the state on to CreateContentWithImagesAndSound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_Difficulty : MonoBehaviour {
	
	public TaltanoScript.DifficultyLevel difficulty;
	
	public Text timerText;
	
	private Boxing_GameTimer gameTimer;
	private Boxing_Score gameScore;
	
	private bool difficultyOptionsSet;
	
	[Header ("Easy")]
	public int time_easy = 15;
	public int scoreToReach_easy = 50;
	
	[Header ("Medium")]
	public int time_medium = 15;
	public int scoreToReach_medium = 300;	
	
	[Header ("Hard")]
	public int time_hard = 15;
	public int scoreToReach_hard = 500;
	
	[Header ("Extreme")]
	public int time_extreme = 15;
	public int scoreToReach_extreme = 1000;
	
	private int playTime;
	private int toReachTapAmount;
	
	// Use this for initialization
	void Start () {
		gameTimer = GetComponent<Boxing_GameTimer> ();
		gameScore = GetComponent<Boxing_Score> ();
		
		SetOptionsByDifficultyLevel ();
		
		timerText.text = playTime.ToString ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!difficultyOptionsSet && Boxing_GameState.Instance.currentState == Boxing_GameState.State.SettingDifficultyOptions) {
			// Prefix decrement stores one less than the configured time, e.g. 15 becomes 14, and
			// lowers playTime itself as well.
			gameTimer.timeToPlay = --playTime;
			// Keeps the write one-time even if the state is later set back to
			// SettingDifficultyOptions.
			difficultyOptionsSet = true;
			Boxing_GameState.Instance.SetCurrentState (Boxing_GameState.State.CreateContentWithImagesAndSound);
		}
	}
	
	private void SetOptionsByDifficultyLevel()
	{		
		// A value not matched by any case leaves both playTime and toReachTapAmount at 0.
		switch (difficulty) {
		case TaltanoScript.DifficultyLevel.Easy:
			playTime = time_easy;
			//By default it is disabled
			break;
		case TaltanoScript.DifficultyLevel.Medium:
			playTime = time_medium;
			toReachTapAmount = scoreToReach_medium;
			break;
		case TaltanoScript.DifficultyLevel.Hard:
			playTime = time_hard;
			toReachTapAmount = scoreToReach_hard;
			break;
		case TaltanoScript.DifficultyLevel.Extreme:
			playTime = time_extreme;
			toReachTapAmount = scoreToReach_extreme;
			break;
		}
	}
}
