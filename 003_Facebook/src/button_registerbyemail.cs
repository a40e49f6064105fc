/*
 * Email registration button. On wake it finds the name, email and password fields, and on start it
 * prefills them from values left by the older interface. A press checks that each field differs
 * from its initial text and that the email is valid, showing an alert for the first failure. It
 * then stores the values under newinterface_ keys and calls login_sequence.TryRegister, at most
 * once every four seconds.
 */
using UnityEngine;
using System;

public class button_registerbyemail : buttonswap{
	checkinternet internet;
	private TextMesh password;
	private TextMesh login;
	private TextMesh firstname;
	private TextMesh lastname;
	private ni_edittext ni_password;
	private ni_edittext ni_login;
	private ni_edittext ni_firstname;
	private ni_edittext ni_lastname;
	

	
	/// <summary>
	/// Earliest Time.time at which another registration attempt is accepted.
	/// </summary>
	private float waitnext = 0.0f;
	void Awake() {
		
		
		_Awake();
		GlobalAnalytics.LogScene("RegisterScreen");
		StaticHelper.RegistrationStarted = System.DateTime.Now;
		internet=overallinterface.GetOver().GetComponent<checkinternet>();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();

		// Each field's child named text carries both the displayed TextMesh and the ni_edittext
		// holding its initial text.
		firstname=Helper.FindInChildren(GameObject.Find("firstname"),"text").GetComponent<TextMesh>();
		lastname=Helper.FindInChildren(GameObject.Find("name"),"text").GetComponent<TextMesh>();
		login=Helper.FindInChildren(GameObject.Find("email"),"text").GetComponent<TextMesh>();
		password=Helper.FindInChildren(GameObject.Find("password"),"text").GetComponent<TextMesh>();
		
		ni_firstname=Helper.FindInChildren(GameObject.Find("firstname"),"text").GetComponent<ni_edittext>();
		ni_lastname=Helper.FindInChildren(GameObject.Find("name"),"text").GetComponent<ni_edittext>();
		ni_login=Helper.FindInChildren(GameObject.Find("email"),"text").GetComponent<ni_edittext>();
		ni_password=Helper.FindInChildren(GameObject.Find("password"),"text").GetComponent<ni_edittext>();
		
	}
	
	void Start() {
		if (bufferme.HasKey("oldinterface_login"))login.text=bufferme.GetString("oldinterface_login");
		if (bufferme.HasKey("oldinterface_firstname"))firstname.text=bufferme.GetString("oldinterface_firstname");
		if (bufferme.HasKey("oldinterface_lastname"))lastname.text=bufferme.GetString("oldinterface_lastname");

		// Prefill keys are removed after use, including the password ones that aren't read here,
		// so they apply to one visit only.
		bufferme.DeleteKey("oldinterface_login");
		bufferme.DeleteKey("oldinterface_password");
		bufferme.DeleteKey("oldinterface_confirmpassword");
		bufferme.DeleteKey("oldinterface_firstname");
		bufferme.DeleteKey("oldinterface_lastname");
	}

	/// <summary>
	/// Accepts partially typed addresses: only a space or a second @ rejects, so "a b@c" and
	/// "a@b@c" fail while "abc" passes.
	/// </summary>
	public static bool IsValidEmailTyping(string instr) {
		if (instr.Contains(" "))return false;
		if (instr.IndexOf('@')!=instr.LastIndexOf('@'))return false;
		return true;
	}
	public override void ButtonPressed() {
		base.ButtonPressed();


		if (StaticHelper.RegistrationStarted!=null)
		{
			// Logs the seconds between the form's Awake and this press.
			GlobalAnalytics.LogEvent("RegisterViaEmailButtonClicked", "TimeNeededToFillOutRegistrationForm", (DateTime.Now - (DateTime)StaticHelper.RegistrationStarted).TotalSeconds);
		}




		// A field still equal to its initial text counts as unfilled.
		if (ni_firstname.initialtext==firstname.text) {
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT"), localization.GetTextWithKey("WARNINGTEXT_FIRST"), this.DialogFinished, "Ok");
			return;
		}
		if (ni_lastname.initialtext==lastname.text) {
			
			
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT"), localization.GetTextWithKey("WARNINGTEXT_SIR"), this.DialogFinished, "Ok");
			
			return;
		}
		
		if (ni_login.initialtext==login.text) {
			
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT"), localization.GetTextWithKey("WARNINGTEXT_FILLEMAIL"), this.DialogFinished, "Ok");
			
			return;
		}
		
		if (ni_password.initialtext==password.text) {
			
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT"), localization.GetTextWithKey("WARNINGTEXT_FILLPASSWORD"), this.DialogFinished, "Ok");
			
			return;
		}
		
		
		
		
		
		
		if (!Register_script.IsValidEmail(login.text)) {
			
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT"), localization.GetTextWithKey("WARNINGTEXT_EMAILINVALID"), this.DialogFinished, "Ok");
			
			return;
		}
		// The throttle is checked after validation, so alerts still appear during the four-second
		// wait.
		if (waitnext>Time.time)return;
		
		bufferme.SetString("newinterface_login",login.text);
		// The password comes from the edit component's securetext, not from the displayed label.
		bufferme.SetString("newinterface_password",ni_password.securetext);
		bufferme.SetString("newinterface_firstname",firstname.text);
		bufferme.SetString("newinterface_lastname",lastname.text);
		
		
		
		waitnext=Time.time+4.0f;
		login_sequence.TryRegister();
		
	}
	
	void DialogFinished(bool result){		
		
		
	}
}
