/*
 * Play button for the audio guide. Start assigns the guide clip, and each press sets "blockslide"
 * and shows the pause icon. The first press plays the clip in 2D, later presses unpause it.
 */
using UnityEngine;

public class game_button_playaudioguide : buttonswap
{
    
	/// <summary>
	/// Static and shared with game_button_pauseaudioguide, which sets it back to false whenever the
	/// source stops playing.
	/// </summary>
	public static bool started = false;
	void Awake () 
	{
        _Awake();
		bufferme.DeleteKey("blockslide");		
	}

	void Start () 
	{
		if(game_storyboard.audioguideSource!=null)
		{
			game_storyboard.audioguideSource.clip = game_storyboard.audioguideclip;

		}
	}

	public override void ButtonPressed () 
	{
		base.ButtonPressed();

		bufferme.SetInt("blockslide", 1);
		game_storyboard.audioguide_play.SetActive(false);
		game_storyboard.audioguide_pause.SetActive(true);
		if(!started)
		{
			started = true;
			// A spatialBlend of 0 plays the guide as 2D sound, independent of where the source is
			// placed.
			game_storyboard.audioguideSource.spatialBlend = 0.0f;
			game_storyboard.audioguideSource.Play();

		}
		else
		{

			game_storyboard.audioguideSource.UnPause();
		}
	}
	
	
}
