/*
 * Drives an emergency button and the emergency overlay it opens, with one component class used on
 * both sides: instances with iamabutton set open the overlay, and the others sit inside the
 * overlay and answer its exit, call, email and skip buttons. Awake removes the skip button under
 * brand or treasure-hunt rules and applies a branded texture from the brandfiles folder. Skipping
 * asks for confirmation first, then marks the target as skipped and tells whichever target scene
 * is active to fade out.
 */
using UnityEngine;
using safestore;

public class emergencybutton : MonoBehaviour {
	
	GameObject overlayobj;
	public bool iamabutton;
	public string filename = string.Empty;

	/// <summary>
	/// Static so that scene scripts can read, after the scene change, that a target was skipped
	/// this way; it is set here but never cleared.
	/// </summary>
	static public bool targetskipped;

	GameObject bottom_anchor;

	GameObject grey_button_call;

	
	void Awake(){

		bool remove = false;

		if(BrandData.RemoveUnlockButton){
			remove = true;
		}

		if(bufferme.HasKey("treasure_hunt")){
			// While a treasure hunt still has hints to find, for example 5 hints with 3 found, the
			// skip button is removed.
			if(trip_portal.Hints_HowMany() > trip_portal.Hints_HowManyFound()){
				remove = true;
			}
		}

		if(remove){
			GameObject thegreygame = transform.parent.gameObject;
			GameObject theskip = Helper.FindInChildren(thegreygame,"button_skip");
			DestroyImmediate(theskip);
		}
		
		if(!iamabutton){

			grey_button_call = Helper.FindInChildren(transform.parent.gameObject,"grey_button_call");

			if(overallinterface.EmergencyPhoneNumber != string.Empty){
				grey_button_call.SetActive(false);
			}

			bottom_anchor = GameObject.Find("bottom_anchor");
			if(bottom_anchor != null){
				bottom_anchor = Helper.FindInChildren(bottom_anchor,"inner_anchor");
				if(bottom_anchor != null){
					bottom_anchor.SetActive(true);
				}
			}
		}

		Texture2D texture = texturestack.LoadTexture(Application.persistentDataPath+"/brandfiles/"+filename);
		StaticHelper.SetTextureOnGameObject(gameObject,texture);
	}

	
	void Start () {
	
	}

	
	public void ButtonPressed () {

		// The overlay prefab is created once per component and reused, so later presses only
		// reparent and reactivate it.
		if (overlayobj == null) {
			overlayobj = Instantiate (Resources.Load ("Scene_Parts/targetmap/emergency_overlay", typeof(GameObject))) as GameObject;
			overlayobj.name = "emergency_overlay";
		}
		overlayobj.transform.SetParent(overallinterface.GetRootAttach().transform);



		if(iamabutton && contactmaker.contactmakerbackup){
			contactmaker.contactmakerbackup = false;
			if(bottom_anchor != null){
				bottom_anchor.SetActive(false);
			}
		}

		if(overlayobj){
			overlayobj.SetActive(true);
			
			if(bottom_anchor != null){
				bottom_anchor.SetActive(false);
			}
		}
		
	}

	public void PopupExitButtonPressed(){


		// The popup buttons sit on the overlay's own instances, whose overlayobj may not be set,
		// so the overlay is looked up by the name given at creation; GameObject.Find only sees
		// active objects, which holds while the popup is open.
		overlayobj = GameObject.Find("emergency_overlay");

		if(overlayobj){
			if(bottom_anchor != null){
				bottom_anchor.SetActive(true);
			}
			overlayobj.SetActive(false);
		}
		
	}


	public void PopupCallButtonPressed(){

		Application.OpenURL("tel://"+overallinterface.EmergencyPhoneNumber);

	}

	public void PopupEmailButtonPressed(){

		overallinterface.GetOver().GetComponent<overallinterface>().OpenNextScene("contactmaker",string.Empty);

	}

	public void PopupSkipButtonPressed(){

		NativeToolkit.ShowConfirm(localization.GetTextWithKey("EMERGENCY_POPUP_CONFIRM_TITLE"),localization.GetTextWithKey("EMERGENCY_POPUP_CONFIRM_TEXT"),DialogFinished,localization.GetTextWithKey("POPUP_OK"), localization.GetTextWithKey ("POPUP_CANCEL"));




	}

	void DialogFinished (bool result)
	{
		// Only a confirmation acts, and cancel leaves the overlay open. The targetmap scene is
		// tried first, otherwise the ebeacon target script on settitle is used.
		if (result){

			game_targetmap targetmap_script = null;
			game_target_ebeacon target_ebeacon_script = null;

			if(GameObject.Find("game_targetmap") != null){
				targetmap_script = GameObject.Find("game_targetmap").GetComponent<game_targetmap>();
			}else{
				target_ebeacon_script = GameObject.Find("settitle").GetComponent<game_target_ebeacon>();
			}


			GameObject overlayobj = GameObject.Find("emergency_overlay");

			if(overlayobj){
				overlayobj.SetActive(false);
			}

			Handheld.Vibrate();
			targetskipped = true;

			if(targetmap_script != null){
				targetmap_script.launchfader = true;
			}else{
				target_ebeacon_script.launchfader = true;
			}
	

		}
		
	}
	
}
