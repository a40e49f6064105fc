/*
 * Records a press under a configurable key, optionally sets or clears gameoverdisplay, and toggles
 * a target object.
 */
using UnityEngine;

public class button_about : buttonswap {
	public bool EnableOrDisable ;
	public GameObject SetEnableOnClicked;
	public string playerPrefToLiveWith;//whether we shuld use the specific about_texts or the generic one
	public bool blockAllWhenClicked=false;
	public bool freeAllWhenClicked=false;
	void Awake(){
		base._Awake();
	    Debug.Log("awakeking " + playerPrefToLiveWith);
	    if (!string.IsNullOrEmpty(playerPrefToLiveWith)) {
	        // Each load starts with the key removed; a press sets it back to 1.
	        bufferme.DeleteKey(playerPrefToLiveWith);
	    }
	}
	public override void ButtonPressed(){
		base.ButtonPressed();
		if(blockAllWhenClicked){
			bufferme.SetInt("gameoverdisplay",1);
		}
		// Runs after the block step, so with both flags on, the key ends up deleted.
		if(freeAllWhenClicked){
			bufferme.DeleteKey("gameoverdisplay");
		}

	    if (!string.IsNullOrEmpty(playerPrefToLiveWith)) {
	        bufferme.SetInt(playerPrefToLiveWith, 1);
	    }
		SetEnableOnClicked.SetActive(EnableOrDisable);
		}
}
