/*
 * Create button. Pressed outside editor_route, it turns autosave on, clears the game through
 * io_games.CleanGameAsJason and opens editor_route; waking turns autosave off.
 */
using UnityEngine;

public class editor_create : buttonswap{
	void Awake() {
		_Awake();
        io_games.autosaving = false;
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
	}
	
	public override void ButtonPressed() {
			base.ButtonPressed();
			
		if (overallinterface.loadedLevelname()!="editor_route") {
			
			
			io_games.autosaving=true;
			io_games.CleanGameAsJason();
			overall.OpenNextScene("editor_route","");
			
		}
		
		
		
	}

}
