/*
 * Quit button for the storyboard video, which ends playback and moves the storyboard on. On the
 * last page it either reloads page 0 as a preview or flags the next scene. On any other page it
 * advances one page and asks for a reload. SwapDisplay, a static helper, hides the black guide,
 * shows the start guide, turns off the 360 scene when active and hides the player interface. It
 * relies on the anchor that Awake stores.
 */
using UnityEngine;

public class video_quit: buttonswap {
	static GameObject inner_anchor;
	
	void Awake () {
		_Awake ();
		inner_anchor = GameObject.Find("center_anchor");
	}
	
	void Update () {
		_Update ();	
	}
	public static void SwapDisplay() {
		GameObject guideObject = Helper.FindInChildren(inner_anchor, "videoguide_black");
		Vector3 moveme = guideObject.transform.localPosition;
		moveme.x = 1000f;
		guideObject.transform.localPosition = moveme;

		guideObject = Helper.FindInChildren(inner_anchor, "videoguide_start");
		moveme = guideObject.transform.localPosition;
		moveme.x = 0f;
		guideObject.transform.localPosition = moveme;


		if (game_storyboard.ami360) {
	
			game_storyboard.my360scene.SetActive (false);
		}

		MedaiPlayer_Taltano.HideInterface ();

	}
	
	public override void ButtonPressed() {
		logger.LogText ("Video Quit pressed 1", 0);
		base.ButtonPressed();
		logger.LogText ("Video Quit pressed 2", 0);

		MedaiPlayer_Taltano.EndPlaying();
		logger.LogText ("Video Quit pressed 3", 0);

		// The last page is pagescount minus one; with 3 pages, page 2 takes this branch, and pages
		// 0 and 1 step forward.
		if(bufferme.GetInt("current_storyboard_page", 0) == bufferme.GetInt("current_storyboard_pagescount", 0)-1) {
			if(bufferme.HasKey("current_route_json") && game_storyboard.mychallengehasapreview == true && !game_storyboard.isPreviewPage) {
				bufferme.SetInt("current_storyboard_page", 0);
				game_storyboard.forcepreviewload = true;
				game_storyboard.reloadpage = true;
			} else {
				game_storyboard.nextscene = true;
			}
		} else {
			int tmpint = bufferme.GetInt("current_storyboard_page", 0);
			tmpint++;
			bufferme.SetInt("current_storyboard_page", tmpint);
			game_storyboard.reloadpage = true;
		}
		logger.LogText ("Video Quit pressed 4", 0);
	}
}
