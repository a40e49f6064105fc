/*
 * Starts the treasure hunt by stopping the menu blink, storing treasure_hunt as 1 and opening
 * scenetojump unless that scene is already loaded.
 */
using UnityEngine;

public class game_button_starttreasurehunt : buttonswap {
	
	public string scenetojump;
	
	void Awake () {
		_Awake();
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}
	
	public override void ButtonPressed()
	{
		GameObject tr = GameObject.Find("game_treasuremenu");
		
		game_treasuremenu menuscript = tr.GetComponent<game_treasuremenu>();
		
		menuscript.treasureblink = false;
		
		base.ButtonPressed();
		
		bufferme.SetInt("treasure_hunt", 1);
		
		if (scenetojump != overallinterface.loadedLevelname()) {

			// Once every hint is found, game_storyboard.SceneDispatcher gets the first chance to
			// pick a scene, and scenetojump opens only when it returns false.
			if ( trip_portal.Hints_HowMany() <= trip_portal.Hints_HowManyFound()) {
				if (!game_storyboard.SceneDispatcher())
				{
					overall.OpenScene(scenetojump);
				}
			}
			else {
				overall.OpenScene(scenetojump);
			}
		}
	}
	
}
