/*
 * Back button that returns to the game_intro scene on a tap and on the Android Escape key. Before
 * going back it stops location services and, if game_intro is missing from the scene stack, adds
 * the gameloader entries and game_intro so the return has a target.
 */
using UnityEngine;

public class button_backto : buttonswap {
/// <summary>
/// Set on the first tap, so later taps skip navigation and Update stops entirely.
/// </summary>
private bool backbuttonactivated=false;

	void Awake(){
		if(overallinterface.EarlReject()){
			return;
		}
		base._Awake();
		GameObject overallinterfaceObject=overallinterface.GetOver();
		if(overallinterfaceObject!=null){
			overall=overallinterfaceObject.GetComponent<overallinterface>();
		}
	}


void Update(){

		if(backbuttonactivated){
			return;
		}

		if(m_ViewCamera==null){
			ButtonCamera();//if not found in awake will be found in update
		}
		base._Update();
		if(Application.platform==RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)){
		    if(UnityEngine.Input.location.status == LocationServiceStatus.Running || UnityEngine.Input.location.status == LocationServiceStatus.Initializing) {
			    UnityEngine.Input.location.Stop();
		    }
		   
			if(!overall.SceneStackContains("game_intro")){
				gamelistwebview.Goto_gameloader_GotoLastScenesUntilQuick();
				gamelistwebview.Goto_gameloader_AddSceneToStack();
				overall.AddSceneToStack("game_intro");
			}
			  overall.OpenLastScenesUntil("game_intro");
		}


}
	/// <summary>
	/// base.ButtonPressed runs before the guard, so repeat taps still reach the base handling.
	/// </summary>
	override public void ButtonPressed () {
		base.ButtonPressed();
		if(backbuttonactivated){
			return;
		}
	    if(UnityEngine.Input.location.status == LocationServiceStatus.Running || UnityEngine.Input.location.status == LocationServiceStatus.Initializing) {
		    UnityEngine.Input.location.Stop();
	    }
		backbuttonactivated=true;
		if(!overall.SceneStackContains("game_intro")){
			gamelistwebview.Goto_gameloader_GotoLastScenesUntilQuick();
			gamelistwebview.Goto_gameloader_AddSceneToStack();
			overall.AddSceneToStack("game_intro");
		}
		overall.OpenLastScenesUntil("game_intro");
	}
}
