/*
 * Advances the storyboard by one page when pressed. Start presses the button itself when
 * AutomaticallySkip is set.
 */
using UnityEngine;

public class game_button_storyboardplay : buttonswap {
	
	public bool AutomaticallySkip;

	void Awake () {
		
		if (overallinterface.EarlReject()) {
			return;
		}
		
		_Awake();
		
		var thego = overallinterface.GetOver();
		
		// With no overall object present, overall stays unset.
		if (thego == null) return; 
		
		overall = thego.GetComponent<overallinterface>();
		

	}
	
	void Start ()
	{
		if (AutomaticallySkip) {
			ButtonPressed();
		}
	}
	
	public override void ButtonPressed()
	{
		base.ButtonPressed();
		game_storyboard.StoryBoardSkipCurrentPage();
	}
	
}
