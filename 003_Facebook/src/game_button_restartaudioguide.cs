/*
 * Restarts the audio guide from the beginning by stopping, reassigning the clip and playing.
 */
using UnityEngine;

public class game_button_restartaudioguide : buttonswap
{
    
	public override void ButtonPressed () 
	{
		base.ButtonPressed();
		game_storyboard.audioguideSource.Stop();
		game_storyboard.audioguideSource.clip = game_storyboard.audioguideclip;
		game_storyboard.audioguideSource.Play();
	}
}
