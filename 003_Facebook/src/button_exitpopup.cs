/*
 * Closes this button's parent popup on click or, on Android, when the Escape (back) key is
 * released.
 */
using UnityEngine;

public class button_exitpopup : buttonswap {


	// Update is called once per frame
	void Update ()
	{
		base._Update ();

		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp (KeyCode.Escape)) {

				gameObject.transform.parent.gameObject.SetActive (false);
			}
		}
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		gameObject.transform.parent.gameObject.SetActive (false);
		
	}





}
