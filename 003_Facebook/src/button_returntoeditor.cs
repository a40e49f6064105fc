/*
 * Button that goes back through earlier scenes until one of the editor screens is reached; on
 * Android the back key does the same.
 */
using UnityEngine;

public class button_returntoeditor : buttonswap{
	void Awake() {
		_Awake();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
	}
	
	// Update is called once per frame
	void Update () {
		_Update();
		if (Application.platform==RuntimePlatform.Android) {
			// Unity reports the Android back key as Escape.
			if (Input.GetKeyUp (KeyCode.Escape))
			{
				overall.OpenLastScenesUntil("editor_route","editor_design","editor_info","editor_story","","");
			}
		}	
		
		
	}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		overall.OpenLastScenesUntil("editor_route","editor_design","editor_info","editor_story","","");
		
	}
}
