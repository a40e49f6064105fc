using UnityEngine;
using UnityEngine.UI;

public class whackem_gore_screenpatch : MonoBehaviour {
	void Awake() {
		// compensates for lack of background content on devices with wider screens than 3/4
		var scale = (float)Screen.width/ (float)Screen.height;

		var ratio = 1 - (.75f-scale) * 1.3f;

		var ls = gameObject.transform.localScale;
		ls.y = ratio;
		gameObject.transform.localScale = ls;
			
		// now adjust the back button
		var menuButton = Helper.FindInChildren(gameObject, "MenuButton");

		var ms = menuButton.transform.localScale;
		ms.y = ms.y / ratio;
		menuButton.transform.localScale = ms;

	}
}
