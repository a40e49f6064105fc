/*
 * Contact-the-creator button. Its caption depends on whether a "login_token" exists, and pressing
 * it opens the contact form when logged in or otherwise goes to the start screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class button_tocontact : buttonswap {

	static public bool wastocontactpressed = false;

	void Awake() {
		var wraptextcontactmaker = Helper.FindInChildren (this.gameObject, "contactmaker_text");
		if (bufferme.HasKey("login_token")) {
			wraptextmesh.TryWrap(wraptextcontactmaker, localization.GetTextWithKey("CONTACT_CREATOR_MESSAGE", false), false);
		}
		else {
			wraptextmesh.TryWrap(wraptextcontactmaker, localization.GetTextWithKey("LOGIN_TO_CONTACT_TEXT", false), false);
		}
		_Awake();
	}

	public override void ButtonPressed() {
		if (Input.mousePosition.y < Screen.height / 12) return;  // don't allow the button to be pressed when the IP/Android interface is there.
		base.ButtonPressed();
		if (bufferme.HasKey("login_token")) {
			overallinterface.GetOver().GetComponent<overallinterface>().OpenScene("contactmaker");
		}
		else {
			// Stays set across the scene change; OnDestroy clears it only when a login token
			// exists, so without a login it survives this button.
			wastocontactpressed = true;
			overall.OpenNextScene("startscreen", string.Empty);
		}
	}

	void OnDestroy() {
		if (bufferme.HasKey("login_token")) {
		wastocontactpressed = false;
		}
	}
}
