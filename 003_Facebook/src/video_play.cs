/*
 * Play button: runs the base handling, then starts the video player.
 */
using UnityEngine;

public class video_play: buttonswap {

	public override void ButtonPressed() {
		base.ButtonPressed();
		MedaiPlayer_Taltano.StartPlaying();
	}
}
