/*
 * Forgotten-password button. It reads the email field and dims itself while the field holds no
 * usable text or a request is pending. It also fires when the edit text reports validation. With a
 * connection, a press posts a RecoverPassword request. The reply either confirms and returns to
 * the previous scene or shows an alert chosen from the error text.
 */
using UnityEngine;

using ZXing;
public class button_sendforgottonpassword : buttonswap{
	checkinternet internet;
	private TextMesh login;
	
	private tk2dBaseSprite sprite;
    private bool isSendingRequest;
	void Awake() {
		_Awake();
		
		
		internet=overallinterface.GetOver().GetComponent<checkinternet>();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		login=Helper.FindInChildren(GameObject.Find("email"),"text").GetComponent<TextMesh>();
		sprite = GetComponent<tk2dBaseSprite>();
		// Cleared on wake so a validation left from another screen doesn't trigger a press here.
		ni_edittext.validated = false;
	}

	bool IsDisabled() {
		// Treats the bare cursor "|" and the "Email" text as empty, and blocks repeats while a
		// request is out.
		return string.IsNullOrEmpty(login.text)||login.text=="|"||login.text=="Email" || isSendingRequest;
	}

	void Update() {
		_Update();
		// Cleared before pressing so one validation gives one press.
		if (ni_edittext.validated) {
			ni_edittext.validated = false;
			ButtonPressed();
		}
		Color tempcolor = sprite.color;
		// 60% opacity marks the disabled state.
		tempcolor.a = IsDisabled() ? 0.6f : 1.0f;
		sprite.color = tempcolor;
	}
	
	public override void ButtonPressed() {
        if (IsDisabled())return;
		base.ButtonPressed();
		if (internet.connected){
			
			
			
			string URL = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "RecoverPassword?email=" +
				WWW.EscapeURL(login.text) +
				"&languageCode=" + bufferme.GetLanguage2LetterCode(Application.systemLanguage) ;
			BestHTTP.HTTPRequest checkit=checkinternet.post( Helper.HTTP_Logger( URL),new BestHTTP.OnRequestFinishedDelegate(this.OnRequestFinished));
			checkit.Send();
            // Cleared when an error reply is handled or when the success dialog closes.
            isSendingRequest = true;

		} else { 
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET")+"[FOPA_CONT]", localization.GetTextWithKey("WARNINGTEXT_INTERNET"), this.DialogFinished, "Ok");
			
		}  
		
	}  
	
	private void OnRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
	{
		// Result 0 is handled as success, and 1 as a server reply whose text names the error.
		switch( overallinterface.TestInternetFailed( response,request,"[BSF_RP]") )
		{
		case 0:
			ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_MESSAGE"), localization.GetTextWithKey("MESSAGETEXT_PASSWORDEMAIL"), this.DialogFinishedRegister);
			overall.OpenLastScene();
		break;
			
		case 1:
			if (response.DataAsText.Contains("UnknownEmail")) {
					ConfirmInterface.ShowConfirm(localization.GetTextWithKey("WARNINGTITLE_ALERT"), localization.GetTextWithKey("WARNINGTEXT_NOTRECOGN"), this.DialogFinishedRegister);
			}else if (response.DataAsText.Contains("IncorrectPassword")) {
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT"), localization.GetTextWithKey("WARNINGTEXT_EMAIL"), this.DialogFinished, "Ok");
			}else {
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT"), localization.GetTextWithKey("WARNINGTEXT_UNKNOWN"), this.DialogFinished, "Ok");
			}
            isSendingRequest = false;
		break;
			
		case 2:
		return;
		}
		
		
	}
	
	void DialogFinishedRegister(bool result){
        isSendingRequest = false;
        // Closing the dialog re-enables the button; confirming it opens the login scene.
        if (result) {
			overall.OpenScene("login");
		}
	}
	void DialogFinished(bool result){		
		
		
	}
}
