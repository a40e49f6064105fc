/*
 * The first frame the state is Start, reveals the warning and punch buttons, enables punching,
 * starts the timer and switches the state to Playing.
 */
using UnityEngine;

public class Boxing_StartGame : MonoBehaviour {

	private bool gameStarted = false;

	public GameObject multitouchWarning;

	public GameObject leftPunchButton;
	public GameObject rightPunchButton;
	public GameObject score;

	public Boxing_ShootingScript shooting;

	public Boxing_GameTimer gameTimer;

	void Update() {
		if(!gameStarted && Boxing_GameState.Instance.currentState == Boxing_GameState.State.Start) {
			
			StartGame ();

			Boxing_GameState.Instance.SetCurrentState(Boxing_GameState.State.Playing);
			// Keeps the setup from repeating if the state later returns to Start.
			gameStarted = true; 
		}
	}

	private void StartGame(){

		multitouchWarning.SetActive(true);

		leftPunchButton.SetActive(true);
		rightPunchButton.SetActive(true);


		shooting.isEnabled = true;

		gameTimer.StartTimer ();
	}
}
