/*
 * Runs a share-to-unlock popup. On Awake it tints named child elements with theme colors and gives
 * the "ShareToUnlockSemi" child a tertiary tint at 70% opacity. Pressing share with a connection
 * clears WasPosted, sets LaunchedFromPopup and starts the Facebook link; without one it shows an
 * alert. Update polls the static WasPosted each frame. Once it is true, Update logs the share,
 * destroys a lock_button if one exists, and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShareToUnlock : MonoBehaviour
{
	public static bool LaunchedFromPopup;
	public static bool WasPosted;
	/// <summary>
	/// Flat list alternating a child object name with the theme color role it gets.
	/// </summary>
	string[] colorallpanels = { "ShareToUnlockpanel","primary",
			"ShareToUnlock_middleicon"	,"tertiary",
			"ShareToUnlock_texttitle","tertiary",
			"ShareToUnlock_text","tertiary",
			"ShareToUnlockpanelborder","tertiary",
			"ShareToUnlockcontinuebutton","secondary",
			"ShareToUnlockcontinueborder","primary",
			"ShareToUnlockcontinue_text","primary"};
	// Use this for initialization
	void Awake ()
	{
		Helper.ColorMyChildren (colorallpanels, this.gameObject);
		GameObject go = Helper.FindInChildren (this.gameObject, "ShareToUnlockSemi");
		Color col=BrandData.GetThemeColor ("tertiary");
		col.a = 0.7f;
		Image image = go.GetComponent<Image> ();
		image.color = col;
	}

	void Start ()
	{
		if (this.GetComponent<Canvas> () != null) {
			this.GetComponent<Canvas> ().overrideSorting = true;
		}
	}
	void Update ()
	{
		if(WasPosted){
			WasPosted=false;
			playerstats.LogSharedToretry();
			lock_button loc=Object.FindObjectOfType<lock_button>();
			if(loc!=null){
				Object.Destroy(loc.gameObject);
			}
			Object.Destroy (this.gameObject);
		}
	}
	public void PressedShare ()
	{
		checkinternet che = overallinterface.GetOver ().GetComponent<checkinternet> ();
		if (che.connected) {
			// Cleared before the link starts, so a true left over from an earlier share cannot
			// close this popup at once.
			ShareToUnlock.WasPosted=false;
			ShareToUnlock.LaunchedFromPopup = true;
			FacebookScript fbs = GameObject.FindObjectOfType<FacebookScript> ();
			fbs.StartFacebookLink ();
			
		} else {
			NativeToolkit.ShowAlert(
				localization.GetTextWithKey ("WARNINGTITLE_INTERNET", false) + "[FBPO_CONT]", 
				localization.GetTextWithKey ("WARNINGTEXT_INTERNET", false), 
				DialogFinished,
				"Ok");
		}
	}

	void DialogFinished (bool result) {
	}

	public void PressedQuit(){
		Object.Destroy (this.gameObject);
	}

}
