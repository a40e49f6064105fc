/*
 * Hides the active GameChoicePanel and deletes the gameoverdisplay flag that blocking buttons set.
 */
using UnityEngine;

public class button_closedownloadpopup : MonoBehaviour {
	public button_closedownloadpopup () {
	}
	
	public void OnClicked(){
		GameObject originalpanel=GameObject.Find("GameChoicePanel");
		originalpanel.SetActive(false);
		bufferme.DeleteKey("gameoverdisplay");
	}

}
