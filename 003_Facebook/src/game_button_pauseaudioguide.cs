/*
 * Pause button for the storyboard audio guide. A press stops the blinking of the next button,
 * clears "blockslide", swaps the icon to play and pauses the shared AudioSource. Update also
 * resets the play button's static started flag whenever the source is not playing.
 */
using UnityEngine;

public class game_button_pauseaudioguide : buttonswap
{
	GameObject audionext_button;
    void Awake () 
	{
        _Awake();
		// center_anchor may not exist yet in Awake, so Update keeps retrying this lookup while the
		// field is null.
		audionext_button = Helper.FindInChildren(GameObject.Find("center_anchor"), "audionext_button");
		bufferme.DeleteKey("blockslide");		
	}

	public override void ButtonPressed () 
	{
		base.ButtonPressed();

		Blinkthis blinkThis = audionext_button.GetComponent<Blinkthis>();
		if(blinkThis!=null)  blinkThis.StartBlinking(false);
				
		bufferme.DeleteKey("blockslide");
		if(game_storyboard.audioguideSource!=null)
		{
			game_storyboard.audioguide_play.SetActive(true);
			game_storyboard.audioguide_pause.SetActive(false);
			if(game_storyboard.audioguideSource.isPlaying) 	game_storyboard.audioguideSource.Pause();
		}
	}
	
	void Update () 
	{
		if(audionext_button==null)
		{
			audionext_button = Helper.FindInChildren(GameObject.Find("center_anchor"), "audionext_button");
		}

		_Update();
		
		// isPlaying is also false while the source is paused, so this reset runs after a pause as
		// well as when the clip ends.
		if(game_storyboard.audioguideSource!=null)
		if (game_storyboard.audioguideSource.isPlaying==false)
		{
			bufferme.DeleteKey("blockslide");
			game_button_playaudioguide.started = false;
			game_storyboard.audioguide_play.SetActive(true);
			game_storyboard.audioguide_pause.SetActive(false);
		}
	}
	
	
}
