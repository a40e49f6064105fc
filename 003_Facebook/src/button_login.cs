/*
 * Starts an email login. It checks that both fields were edited, stores the login and password in
 * bufferme, and calls login_sequence.TryLogin. A 4-second cooldown blocks repeat attempts.
 */
using System;
using NativeToolKitPackage;
using UnityEngine;

public class button_login : buttonswap
{
	private checkinternet internet;

	private TextMesh password;

	private TextMesh login;

	private ni_edittext e_password;

	private ni_edittext e_login;

	private float waitnext;

	private void Awake()
	{
		this._Awake();
		this.internet = overallinterface.GetOver().GetComponent<checkinternet>();
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
		this.login = Helper.FindInChildren(GameObject.Find("email"), "text").GetComponent<TextMesh>();
		this.password = Helper.FindInChildren(GameObject.Find("password"), "text").GetComponent<TextMesh>();
		// The same child object supplies both the TextMesh shown on screen and the ni_edittext
		// holding the field's placeholder and secure text.
		this.e_password = Helper.FindInChildren(GameObject.Find("password"), "text").GetComponent<ni_edittext>();
		this.e_login = Helper.FindInChildren(GameObject.Find("email"), "text").GetComponent<ni_edittext>();
	}

	public override void ButtonPressed()
	{
		// User data is cleared before the cooldown check, so it is wiped even when the press is
		// then ignored.
		StaticHelper.ClearUserData();
		base.ButtonPressed();
		if (this.waitnext > Time.time)
		{
			return;
		}
		// A field whose text still equals its initial text counts as not filled in; the email is
		// checked before the password.
		if (this.login.text == this.e_login.initialtext)
		{
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_FILLEMAIL", false), new Action<bool>(this.DialogFinished), "Ok");
		}
		else if (this.password.text == this.e_password.initialtext)
		{
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_FILLPASSWORD", false), new Action<bool>(this.DialogFinished), "Ok");
		}
		else
		{
			bufferme.SetString("newinterface_login", this.login.text);
			// The password is taken from securetext, not from the TextMesh that shows the field.
			bufferme.SetString("newinterface_password", this.e_password.securetext);
			// With a press at time 10 s, further presses are ignored until 14 s.
			this.waitnext = Time.time + 4f;
			GlobalAnalytics.LogEvent("ClickLogin_Email", "Email Login", 0);
			login_sequence.logginginfromfirstscreen = false;
			bool flag = login_sequence.TryLogin(true, false);
		}
	}

	private void DialogFinished(bool result)
	{
	}
}
