/*
 * Shows a native two-button confirm dialog and hands the user's answer to one caller-supplied
 * callback, stored in the OnDialogComplete event and cleared once it has fired. A new ShowConfirm
 * replaces any pending callback instead of adding to it, so only the latest caller hears the
 * answer.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ConfirmInterface {
	
	// called when the user press any button.
	public static event System.Action<bool> OnDialogComplete;
	
	static System.Action<bool> NoIosMacCallback;
	static System.Action<bool> confirmPressCallback;

	public static void ShowConfirm (string title,string message , System.Action<bool> callback) {
		if(OnDialogComplete!=null)
			Debug.Log("WARNING: double ShowConfirm");
		
		bool localconfirm = false;
		
		localconfirm = false;
		
		// This is plain assignment, not +=, so a callback still pending from an earlier dialog is
		// dropped.
		OnDialogComplete = callback;
		if(localconfirm){
			if(NoIosMacCallback == null)
				NoIosMacCallback = invertingCallback;
			NativeToolkit.ShowConfirm (title,message, NoIosMacCallback,localization.GetTextWithKey("POPUP_CANCEL","Cancel"),localization.GetTextWithKey("POPUP_OK","Ok"));
		} else {
			if(confirmPressCallback == null)
				confirmPressCallback = NormalCallback;
			NativeToolkit.ShowConfirm (title,message, confirmPressCallback,localization.GetTextWithKey("POPUP_OK","Ok"),localization.GetTextWithKey("POPUP_CANCEL","Cancel"));
		}
	}
	
	
	static void invertingCallback(bool value) {
		OnDialogComplete(!value);
		OnDialogComplete = null;
	}
	/// <summary>
	/// Passes the native result through unchanged, then clears the event so the next dialog starts
	/// with no handler attached.
	/// </summary>
	static void NormalCallback(bool value) {
		OnDialogComplete(value);
		OnDialogComplete = null;
	}
	
	
	
}
