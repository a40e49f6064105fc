/*
 * Once the shared state reaches End, plays the ending sound, stops shooting and hides the pause
 * button, a single time; isDisabled makes later frames do nothing.
 */
using UnityEngine;

public class Boxing_EndGame : MonoBehaviour {
	
	public Boxing_ShootingScript shooter;
	public GameObject PauzeButton;
	private bool isDisabled;
	public Boxing_EndSound endSound;
	// Update is called once per frame
	void Update () {
		if (!isDisabled && Boxing_GameState.Instance.currentState == Boxing_GameState.State.End) {
			endSound.PlayEndingSound ();
			shooter.isEnabled = false;
			PauzeButton.SetActive(false);
			isDisabled = true;
		}
	}
}
