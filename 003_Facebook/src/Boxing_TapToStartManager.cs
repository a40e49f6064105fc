/*
 * Each frame, shows the tap-to-start panel only in the TapToStart state and hides it otherwise.
 */
using UnityEngine;

public class Boxing_TapToStartManager : MonoBehaviour {

	public GameObject TapToStartPanel;
	public GameObject PauzeButton;

	void Update () {
		if (Boxing_GameState.Instance.currentState == Boxing_GameState.State.TapToStart) {
			TapToStartPanel.SetActive(true);
		} else {
			TapToStartPanel.SetActive(false);
		}
	}

}
