/*
 * Pauses and resumes the minigame: the timer on this object stops and both punch buttons are
 * disabled, and the pause lifts itself once the options panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_Pauze : MonoBehaviour {

	public bool isGamePauzed;

	private Boxing_GameTimer gameTimer;

	public Button leftPunchButton;
	public Button rightPunchButton;

	private TaltanoLinkScript taltanoLinkScript;

	void Awake() {
		taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
		gameTimer = gameObject.GetComponent<Boxing_GameTimer>();
	}

	void Update() {
		// Resuming here means a pause only lasts while the options panel is open.
		if (!taltanoLinkScript.IsOptionsPanelShown && isGamePauzed) {
			TogglePauze();
		}
	}

	public void TogglePauze() {
		if (!isGamePauzed) {
			gameTimer.PauseTimer();
			leftPunchButton.enabled = false;
			rightPunchButton.enabled = false;
			isGamePauzed = true;
		} else {
			gameTimer.ResumeTimer();
			leftPunchButton.enabled = true;
			rightPunchButton.enabled = true;
			isGamePauzed = false;
		}
	}
}
