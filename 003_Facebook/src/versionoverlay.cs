/*
 * Drives a popup for rating the app, saving or confirming the user's email with the server, and
 * sending the user to the friends screens. Only the instance on the UpgradeCanvas object looks up
 * the popup and its email input. It keeps the popup in a static field that the other handlers use
 * to close it. Every handler re-shows the game-list web view through ShowWebview. Most handlers
 * either clear the ReturnAddressFromFriendsList key in bufferme, or set it to the current level
 * name and set gamelistwebview.friendsrequested.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using BestHTTP;

public class versionoverlay : MonoBehaviour
{
	/// <summary>
	/// Static, so handlers on instances whose Awake returned early still close the popup found by
	/// the UpgradeCanvas instance.
	/// </summary>
	static public GameObject SpecialDisplay_popup;
	GameObject MissingEmailInputField;

	void Awake ()
	{
		if (gameObject.name != "UpgradeCanvas")
			return;

		var o = overallinterface.GetOver ();

		// When GetOver returns null, both lookups are skipped and the fields keep their earlier
		// values.
		if (o != null) {
			SpecialDisplay_popup = Helper.FindInChildren (o, "SpecialDisplay_popup");
			MissingEmailInputField = Helper.FindInChildren (SpecialDisplay_popup, "MissingEmailInputField");
		}
	}

	public void OnGotoRate ()
	{
		GlobalAnalytics.LogEvent ("Rate_App_ButtonClicked", string.Empty, null);

		open_store.openStore ();
	}

	/// <summary>
	/// Acts only when GameList was the last level loaded and the view exists; _tag is cleared
	/// before the view is shown.
	/// </summary>
	static void ShowWebview ()
	{
		if (overallinterface.lastloadedlevelname == "GameList" && gamelistwebview.webView != null) {
			if (gamelistwebview.webView._tag) {
				gamelistwebview.webView._tag = false;
			} 
			gamelistwebview.webView.Show (false);	
		}
	}

	public void OnQuit ()
	{
		ShowWebview ();

		// Clears the return level that the friends handlers below store.
		bufferme.DeleteKey ("ReturnAddressFromFriendsList");
		SpecialDisplay_popup.SetActive (false);
	}

	public void OnSaveEmail ()
	{
		bufferme.DeleteKey ("ReturnAddressFromFriendsList");

		var emailText = Helper.FindInChildren (MissingEmailInputField, "Text").GetComponent<Text> ();
		var sendemail = emailText.text.Replace (" ", string.Empty);

		// The email goes on the shared user details before PopulateProfileSendToServer is called,
		// since that call takes no arguments.
		StaticHelper.CurrentUserDetails.Email = sendemail;

		ProfileEditScript.PopulateProfileSendToServer ();

		ShowWebview ();

		SpecialDisplay_popup.SetActive (false);
	}

	/// <summary>
	/// Sends the PUT and closes the popup before its only yield, so it does all its work in the
	/// coroutine's first step.
	/// </summary>
	IEnumerator WaitToRequestConfirm ()
	{
		var baseString = trip_portal.BASEURL.Replace ("http", "https").Replace ("localhost:2573", "localhost:44300");

		var uri = string.Format ("{0}ConfirmEmail?userId={1}", baseString, bufferme.GetString ("userId"));

		var request = checkinternet.put (Helper.HTTP_Logger (uri), OnRequestEmptyReturn);

		checkinternet.BestHTTPHeader (request);

		// Set after BestHTTPHeader, so this content type is the one sent.
		request.SetHeader ("Content-Type", "application/json; charset=UTF-8");

		request.Send ();

		ShowWebview ();

		SpecialDisplay_popup.SetActive (false);

		yield return null;
	}

	public void OnConfirmEmail ()
	{
		bufferme.DeleteKey ("ReturnAddressFromFriendsList");
		bufferme.DeleteKey ("OnServerUpdateResponseEmptyDone");

		// GameObject.Find only returns active objects, so MissingEmailPopup must be active when
		// this runs.
		MissingEmailInputField = Helper.FindInChildren (GameObject.Find ("MissingEmailPopup"), "MissingEmailInputField");

		var emailText = Helper.FindInChildren (MissingEmailInputField, "Text").GetComponent<Text> ();

		if (emailText.text != overallinterface.existingemail) {
			var sendemail = emailText.text.Replace (" ", string.Empty);
		
			StaticHelper.CurrentUserDetails.Email = sendemail;

			ProfileEditScript.PopulateProfileSendToServer ();

			// Started by name, so the string must match the coroutine's method name exactly.
			StartCoroutine ("WaitToRequestConfirm");
		} else {
		
			// An unchanged email skips the profile update and sends the same confirm request
			// inline.
			var baseString = trip_portal.BASEURL.Replace ("http", "https").Replace ("localhost:2573", "localhost:44300");

			var uri = string.Format ("{0}ConfirmEmail?userId={1}", baseString, bufferme.GetString ("userId"));

			var request = checkinternet.put (Helper.HTTP_Logger (uri), OnRequestEmptyReturn);

			checkinternet.BestHTTPHeader (request);

			request.SetHeader ("Content-Type", "application/json; charset=UTF-8");

			request.Send ();

			ShowWebview ();

			SpecialDisplay_popup.SetActive (false);
		}
	}

	void OnRequestEmptyReturn (HTTPRequest request, HTTPResponse response)
	{
		// All three outcomes just break, so any prompting to the user is left to
		// TestInternetFailed.
		switch (overallinterface.TestInternetFailed (response, request, "[VV_CE]")) {
		case 0: //Success
			break;
		case 1: // Internet timed out or no internet, User prompted on whether to retry or not
			break;
		case 2: // Request aborted, user prompted
			break;
		}
	}

	public void OnFindFriends ()
	{
		GlobalAnalytics.LogEvent ("Friend_Popup_Screen_FindFriendsCLicked", string.Empty, null);

		// Stores the current level name as the return point, then asks for a jump to the main
		// profile page.
		bufferme.SetString ("ReturnAddressFromFriendsList", overallinterface.loadedLevelname ());

		bufferme.SetInt ("JumpToMainProfilePage", 1);
		
		//showWebview
		ShowWebview ();

		gamelistwebview.friendsrequested = true;
	}

	public void OnInviteFriends ()
	{
		GlobalAnalytics.LogEvent ("Friend_Popup_Screen_InviteFriendsCLicked", string.Empty, null);

		// Differs from OnFindFriends by setting FullContactList and by the event it logs.
		bufferme.SetInt ("FullContactList", 1);
		
		bufferme.SetString ("ReturnAddressFromFriendsList", overallinterface.loadedLevelname ());
		bufferme.SetInt ("JumpToMainProfilePage", 1);
		
		//showWebview
		ShowWebview ();

		gamelistwebview.friendsrequested = true;
	}

	public void OnInviteSelectedFriends ()
	{
		// Sets EmptyContactList instead of FullContactList and logs no event; otherwise it matches
		// OnInviteFriends.
		bufferme.SetInt ("EmptyContactList", 1);
		bufferme.SetString ("ReturnAddressFromFriendsList", overallinterface.loadedLevelname ());
		bufferme.SetInt ("JumpToMainProfilePage", 1);

		//showWebview
		ShowWebview ();

		gamelistwebview.friendsrequested = true;
	}
}
