/*
 * Counts the boxing round down once per second with InvokeRepeating, showing each value in
 * timerInText and setting the End state when it reaches zero. PauseTimer and ResumeTimer cancel
 * and restart the repeating call without touching timeLeft.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_GameTimer : MonoBehaviour {
	
	private GameObject gameManager;
	
	private int timeLeft;
	public bool isPauzed;
	public Text timerInText;
	
	public int timeToPlay = 15;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find ("GameManager");
	}
	
	void ReduceTimer ()
	{
		Debug.Log ("Boxing_GameTimer is setting timer to " + timeLeft);
		timerInText.text = timeLeft.ToString ();
		
		
		// The value is shown before it is decremented, so a count of 14 shows 14 on the first
		// tick. The tick that shows 0 ends the game and cancels further ticks.
		if (timeLeft == 0) {
			Boxing_GameState.Instance.SetCurrentState (Boxing_GameState.State.End);
			StopTimer ();
		}
		
		timeLeft--;
	}
	
	public void StartTimer ()
	{
		timerInText.text = timeToPlay.ToString ();
		
		timeLeft = timeToPlay;
		
		InvokeRepeating ("ReduceTimer", 1f, 1f);
	}
	
	private void StopTimer ()
	{
		CancelInvoke ();
	}
	
	public void ResumeTimer ()
	{
		InvokeRepeating ("ReduceTimer", 1f, 1f);
	}
	
	public void PauseTimer ()
	{
		CancelInvoke ();
	}
}
