/*
 * Positions a skip button's background by screen shape and sets the fader flag on whichever target
 * map is present. Awake looks for a game_targetmap object first and falls back to the
 * game_target_ebeacon component on settitle, so exactly one of tmap or emap is set. Update
 * advances a timer from the first press so that ButtonPressed can count presses inside a 1.5
 * second window.
 */
using UnityEngine;

public class game_button_skiptargetmap : buttonswap {

	private game_targetmap tmap;
	private game_target_ebeacon emap;
	private int nrOfClicksWithinTime = 0;
	private bool alreadyClicked = false;
	/// <summary>
	/// Negative one means no timed window is running; Update adds frame time only while the value
	/// is zero or above.
	/// </summary>
	private float timeSindsFirstClick = -1f;
	
	void Awake () {

		if (gameObject.name == "DistanceBackground") {
				// The y position is width/height minus 0.5, so a 1080x1920 screen gives 0.5625 -
				// 0.5 = 0.0625.
				float realheight = (float)Screen.width / (float)Screen.height;
				realheight = 0.06f + realheight - 0.56f;
				Vector3 pos = gameObject.transform.localPosition;
				pos.y = realheight;
				gameObject.transform.localPosition = pos;

		}
		_Awake();
		if (GameObject.Find ("game_targetmap") != null) {
			tmap = GameObject.Find ("game_targetmap").GetComponent<game_targetmap> ();
		} else {
			emap = GameObject.Find ("settitle").GetComponent<game_target_ebeacon> ();
		}
		

	}

	public void Update () {
		_Update();
		if (timeSindsFirstClick >= 0f) timeSindsFirstClick+=Time.deltaTime;
	}


	
	public override void ButtonPressed()
	{
		base.ButtonPressed();
		
		if (tmap != null) {
			tmap.launchfader = true;
		}
		else{
			emap.launchfader = true;
		}

		nrOfClicksWithinTime++;


	
		// The first press opens the window at zero seconds and resets the count. A press after 1.5
		// seconds closes the window and returns before the count check.
		if (timeSindsFirstClick == -1) {
				timeSindsFirstClick = 0;
				nrOfClicksWithinTime = 0;
		}
		else if (timeSindsFirstClick > 1.5f) {
				timeSindsFirstClick = -1;
				nrOfClicksWithinTime = 0;
				return;
		}


		// The count must reach five inside the window before this branch sets the fader again.
		if (nrOfClicksWithinTime > 4) {
				alreadyClicked = true;
				if (tmap != null) {
						tmap.launchfader = true;
				} else {
						emap.launchfader = true;
				}
		}	
		

		
	}
}
