/*
 * Pause button: runs the base handling, then pauses the video player.
 */
using UnityEngine;

public class video_pause: buttonswap {

	public override void ButtonPressed() {
		base.ButtonPressed();
		MedaiPlayer_Taltano.PausePlaying();
	}
}
