/*
 * Opens the scene named in the scene field, GameList by default, through
 * overallinterface.OpenNextScene when pressed.
 */
using UnityEngine;

public class button_goto_scene : buttonswap {
	public string scene="GameList";
	void Awake(){
		base._Awake();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
	}
	void Update(){
		base._Update();
	}
	
	public override void ButtonPressed(){
		base.ButtonPressed();
		
		overall.OpenNextScene(scene);
	}
}
