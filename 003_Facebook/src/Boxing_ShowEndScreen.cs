/*
 * Opens the main game's options panel once, on the first frame the game state is End; the flag
 * stops repeated calls.
 */
using UnityEngine;

public class Boxing_ShowEndScreen : MonoBehaviour {

	private TaltanoLinkScript taltanoLinkScript;
	private bool optionsAreShowing = false;

	void Start() {
		taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
	}
	
	void Update() {
		if (!optionsAreShowing && Boxing_GameState.Instance.currentState == Boxing_GameState.State.End) {
			taltanoLinkScript.ToggleOptions(true);
			optionsAreShowing = true;
		}
	}
}
