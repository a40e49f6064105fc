/*
 * Hides itself when showmeonstart matches whether comingfromgamedetails is 1.
 */
using UnityEngine;

public class button_toggle_skip : MonoBehaviour{
public bool showmeonstart=true;
	void Awake() {


			
		int item=bufferme.GetInt("comingfromgamedetails",0);
		if (showmeonstart==(item==1)) {
			gameObject.SetActive(false);
		}
		
		
	}
	void Start(){
		
		// Deleted in Start, after every object in the scene has read it in Awake.
		bufferme.DeleteKey("comingfromgamedetails");
	}

}
