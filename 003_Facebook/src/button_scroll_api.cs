/*
 * Shows the current API base URL; each press switches trip_portal to its next URL and refreshes
 * the label.
 */
using UnityEngine;
public class button_scroll_api:buttonswap{


	public TextMesh currentUrl;
	void Start() {
		currentUrl.text = trip_portal.BASEURL;
		trip_portal.AssureServer();

	}
	public override void ButtonPressed() {
		base.ButtonPressed();

		trip_portal.ScrollBetweeenApiUrls ();
		currentUrl.text = trip_portal.BASEURL;
	}
}
