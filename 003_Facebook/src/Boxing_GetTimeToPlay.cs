/*
 * Shows the timer's timeToPlay in timerText once, as the value stands at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_GetTimeToPlay : MonoBehaviour {

	public Text timerText;
	public Boxing_GameTimer gameTimer;

	// Use this for initialization
	void Start () {	
		timerText.text = gameTimer.timeToPlay.ToString();
		
		Debug.Log ("Boxing_GetTimeToPlay is setting timer to " + gameTimer.timeToPlay.ToString());
	}
}
