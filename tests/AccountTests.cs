/*
 * Tests that drive the app's account flows end to end: e-mail and Facebook registration and login,
 * forgotten password, contacting a game's creator, password change, logout and mail change. Each
 * test builds only the scene objects a screen script needs and calls its button handler. It then
 * pumps frames with Host.Frame, RunFor or RunUntil and checks the active scene, the dialogs
 * captured in PluginHost.Dialogs, the keys in bufferme, files under persistentDataPath, and the
 * server store with its request log. Overall has to run first in each test, because it waits for
 * checkinternet to report a connection before loading the scene. Static state such as
 * contactmaker.existingemail and StaticHelper.CurrentUserDetails is set explicitly before it is
 * relied on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AccountSupport;

public class AccountTests : AppTest
{
	/// <summary>
	/// Dialogs are compared against the localized text, not the key, so this lookup must resolve to
	/// the same string the screen scripts display.
	/// </summary>
	static string T(string key) => localization.GetTextWithKey(key, false);

	/// <summary>
	/// This is a substring match, so a dialog that wraps the localized text in more words still
	/// counts; stale dialogs count too unless Dialogs is cleared first.
	/// </summary>
	static bool Shown(string key) => PluginHost.Dialogs.Any(d => d.Contains(T(key)));

	static string Scene => SceneManager.GetActiveScene().name;

	static SubmitInputField Input(string name)
	{
		return new GameObject(name).AddComponent<SubmitInputField>();
	}

	/// <summary>
	/// The object stays inactive while the fields are assigned, so Unity does not call the
	/// component's Awake or OnEnable on missing references; activating it and running one frame
	/// lets Start run with everything in place.
	/// </summary>
	static Register_script RegisterScreen(string first, string last, string email, string password, string confirm)
	{
		GameObject go = new GameObject("Register");
		go.SetActive(false);
		Register_script reg = go.AddComponent<Register_script>();
		reg.FirstNameField = Input("first"); reg.FirstNameField.text = first;
		reg.LastNameField = Input("last"); reg.LastNameField.text = last;
		reg.EmailField = Input("mail"); reg.EmailField.text = email;
		reg.PasswordField = Input("pw"); reg.PasswordField.text = password;
		reg.PasswordConfirmField = Input("pw2"); reg.PasswordConfirmField.text = confirm;
		reg.facebookWaitScreen = new GameObject("wait");
		go.SetActive(true);
		Host.Frame();
		return reg;
	}

	[Fact]
	public void RegisterByEmailCreatesTheAccountAndGoesBack()
	{
		// The test starts from GameList and then opens register, so a successful registration is
		// expected to land back on GameList.
		overallinterface over = Overall("GameList");
		over.OpenNextScene("register");
		Host.Frame();
		string email = NewEmail();
		RegisterScreen("Ann", "Lee", email, "pw1", "pw1").OnContinueButtonPressed();

		Assert.True(Host.RunUntil(() => Scene == "GameList", 10));
		Assert.Equal(User(email).Id, bufferme.GetString("userId"));
		Assert.Equal("Lee", User(email).LastName);
		Assert.False(string.IsNullOrEmpty(bufferme.GetString("login_token")));
		// The profile written to the userdetails file must contain the new address.
		Assert.Contains(email, File.ReadAllText(Path.Combine(Application.persistentDataPath, "userdetails")));
	}

	[Fact]
	public void RegisterFormsRefuseMissingOrInvalidInputAndATakenAddress()
	{
		Overall("register");
		// Register requests are counted before the invalid cases and compared after them, which
		// proves local validation refused every case without contacting the server.
		int sent = Requests("Account?deviceName").Length;
		string email = NewEmail();
		// Each row holds first name, last name, address, password, confirmation and the expected
		// warning key; for example the second row leaves only the last name empty and expects
		// WARNINGTEXT_SIR.
		string[][] cases =
		{
			new[] { "", "Lee", email, "pw", "pw", "WARNINGTEXT_FIRST" },
			new[] { "Ann", "", email, "pw", "pw", "WARNINGTEXT_SIR" },
			new[] { "Ann", "Lee", "", "pw", "pw", "WARNINGTEXT_FILLEMAIL" },
			new[] { "Ann", "Lee", email, "", "", "WARNINGTEXT_FILLPASSWORD" },
			new[] { "Ann", "Lee", email, "pw", "px", "WARNINGTEXT_PASSWORDMATCH" },
			new[] { "Ann", "Lee", "ann@example", "pw", "pw", "WARNINGTEXT_EMAILINVALID" },
		};
		foreach (string[] c in cases)
		{
			// Clearing before each press makes Shown see only the dialog raised by this case.
			PluginHost.Dialogs.Clear();
			RegisterScreen(c[0], c[1], c[2], c[3], c[4]).OnContinueButtonPressed();
			Host.RunFor(0.2f);
			Assert.True(Shown(c[5]), c[5]);
		}

		// The tk2d form: placeholders left in place and a bad address.
		ni_edittext first = Field("firstname", "First name"), last = Field("name", "Name");
		// Field builds <name>/text objects whose TextMesh still shows the placeholder, and a field
		// left showing its placeholder counts as empty.
		ni_edittext mail = Field("email", "E-mail"), pw = Field("password", "Password");
		button_registerbyemail button = new GameObject("register").AddComponent<button_registerbyemail>();
		// One field is filled per step, and each press expects the first remaining problem:
		// nothing typed gives FIRST, then SIR, then FILLEMAIL; with "ann@@example.com" typed, the
		// still-empty password gives FILLPASSWORD before the address itself is refused with
		// EMAILINVALID.
		foreach (var step in new (ni_edittext field, string value, string key)[] { (null, null, "WARNINGTEXT_FIRST"), (first, "Ann", "WARNINGTEXT_SIR"), (last, "Lee", "WARNINGTEXT_FILLEMAIL"), (mail, "ann@@example.com", "WARNINGTEXT_FILLPASSWORD"), (pw, "pw", "WARNINGTEXT_EMAILINVALID") })
		{
			// The first step has no field, so the press happens with every placeholder still in
			// place.
			if (step.field != null) Type(step.field, step.value);
			PluginHost.Dialogs.Clear();
			button.ButtonPressed();
			Host.RunFor(0.2f);
			Assert.True(Shown(step.key), step.key);
		}
		Assert.Equal(sent, Requests("Account?deviceName").Length);

		// The address is taken (another password): the server's refusal is shown.
		MakeAccount(email, "other");
		// The address now belongs to an account with a different password, so only the server can
		// refuse it.
		Type(mail, email);
		PluginHost.Dialogs.Clear();
		button.ButtonPressed();
		Assert.True(Host.RunUntil(() => Shown("WARNINGTEXT_EMAILEXISTS") || PluginHost.Dialogs.Count > 0, 10));
		Assert.Contains(PluginHost.Dialogs, d => d.Contains(localization.GetTextWithKey("WARNINGTEXT_EMAILEXISTS", "This e-mail address is already registered.")));
		// A refused registration must leave no login token stored.
		Assert.False(bufferme.HasKey("login_token"));

		// Registering again (button_reregister) with a free address saved goes through.
		string other = NewEmail();
		// button_reregister is given the address through newinterface_login; the test then expects
		// an account for that address and its id in userId.
		bufferme.SetString("newinterface_login", other);
		new GameObject("reregister").AddComponent<button_reregister>().ButtonPressed();
		Assert.True(Host.RunUntil(() => bufferme.HasKey("login_token"), 10));
		Assert.Equal(User(other).Id, bufferme.GetString("userId"));
	}

	[Fact]
	public void LoginByEmailStoresTheTokenAndProfileAndShowsTheLogin()
	{
		string email = NewEmail();
		// The account exists on the server before the app starts, so login can only succeed
		// through the server's answer.
		string id = MakeAccount(email, "secret", "Bo", "Vik");
		overallinterface over = Overall("GameList");
		over.OpenNextScene("login");
		Host.Frame();
		ni_edittext mail = Field("email", "E-mail"), pw = Field("password", "Password");
		button_login button = new GameObject("login").AddComponent<button_login>();
		Type(mail, email);
		Type(pw, "secret");
		button.ButtonPressed();

		Assert.True(Host.RunUntil(() => Scene == "GameList", 10));
		Assert.Equal(id, bufferme.GetString("userId"));
		Assert.False(string.IsNullOrEmpty(bufferme.GetString("login_token")));
		// The quotes make this match the last name as a whole JSON string value, not just any
		// substring of the file.
		Assert.Contains("\"Vik\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "userdetails")));

		// showuserinfo is added after login, and the test expects it to fill the tk2dTextMesh with
		// text ending in the stored address.
		GameObject info = new GameObject("userinfo");
		info.AddComponent<tk2dTextMesh>();
		info.AddComponent<showuserinfo>();
		Assert.EndsWith(email, info.GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void LoginRefusesPlaceholdersUnknownAddressesAndWrongPasswords()
	{
		string email = NewEmail();
		MakeAccount(email, "secret");
		Overall("login");
		ni_edittext mail = Field("email", "E-mail"), pw = Field("password", "Password");
		button_login button = new GameObject("login").AddComponent<button_login>();
		int sent = Requests("Account?deviceName").Length;

		// The first press finds both fields still showing placeholders. The second, made after the
		// address is typed, finds only the password missing. Dialogs is not cleared in between, so
		// both warnings can be asserted afterwards.
		button.ButtonPressed();
		Type(mail, email);
		Host.RunFor(5f);
		button.ButtonPressed();
		Host.RunFor(0.2f);
		Assert.True(Shown("WARNINGTEXT_FILLEMAIL"));
		Assert.True(Shown("WARNINGTEXT_FILLPASSWORD"));
		// Neither press may have reached the server's account endpoint.
		Assert.Equal(sent, Requests("Account?deviceName").Length);

		Type(pw, "wrong");
		button.ButtonPressed();
		// With a wrong password the server refuses, and the text for WARNINGTEXT_EMAIL must
		// appear.
		Assert.True(Host.RunUntil(() => Shown("WARNINGTEXT_EMAIL"), 10));

		Host.RunFor(5f);
		// An address the server does not know sends the user to the register scene with NOTRECOGN
		// shown and no token stored.
		Type(mail, NewEmail());
		button.ButtonPressed();
		Assert.True(Host.RunUntil(() => Scene == "register", 10));
		Assert.True(Shown("WARNINGTEXT_NOTRECOGN"));
		Assert.False(bufferme.HasKey("login_token"));
	}
}

public class AccountFacebookTests : AppTest
{
	static string Scene => SceneManager.GetActiveScene().name;

	[Fact]
	public void FacebookLoginStoresTheServersAccountAndChangesSceneOnce()
	{
		overallinterface over = Overall("GameList");
		over.OpenNextScene("login");
		Host.Frame();
		new GameObject("facebookwait");
		button_facebooklogin_ui button = new GameObject("fb").AddComponent<button_facebooklogin_ui>();
		var loaded = new System.Collections.Generic.List<string>();
		// From here on every scene build is recorded, so a second load of the same scene would
		// show up in the list.
		Host.SceneBuilder = loaded.Add;
		button.FB_Button_pressed();

		Assert.True(Host.RunUntil(() => Scene == "GameList", 10));
		// The extra six seconds give a late, duplicate scene change time to happen before the list
		// is compared.
		Host.RunFor(6f);
		Assert.Equal(new[] { "GameList" }, loaded);
		string id = bufferme.GetString("userId");
		// The server's user record must carry a Facebook id once the Facebook login is done.
		Assert.NotNull(ServerStandIn_User(id).FacebookId);
		Assert.Contains(id, File.ReadAllText(Path.Combine(Application.persistentDataPath, "userdetails")));
		Assert.Contains(id, File.ReadAllText(Path.Combine(Application.persistentDataPath, "userdata")));
		// The app must have asked the server for the account by its user id.
		Assert.NotEmpty(Requests("Account?userId=" + id));

		// The uGUI register screen's Facebook button takes the same server route (Account base) to the same account.
		bufferme.DeleteKey("login_token");
		// With the token deleted, the register screen's Facebook button must reach the same server
		// account and store a new token.
		over.OpenNextScene("register");
		Host.Frame();
		GameObject go = new GameObject("Register");
		// The object is built inactive so the fields are assigned before Unity runs the
		// component's Awake.
		go.SetActive(false);
		Register_script reg = go.AddComponent<Register_script>();
		reg.EmailField = new GameObject("mail").AddComponent<SubmitInputField>();
		reg.FirstNameField = new GameObject("first").AddComponent<SubmitInputField>();
		reg.LastNameField = new GameObject("last").AddComponent<SubmitInputField>();
		reg.facebookWaitScreen = new GameObject("wait");
		go.SetActive(true);
		Host.Frame();
		reg.OnFaceBookButtonPressed();
		Assert.True(Host.RunUntil(() => Scene == "GameList", 10));
		Assert.Equal(id, bufferme.GetString("userId"));
		Assert.True(bufferme.HasKey("login_token"));
	}

	/// <summary>
	/// First throws when no user has the id, so a missing account fails the test here; it takes the
	/// same Store.Sync lock as the AccountSupport readers.
	/// </summary>
	static LocalServer.UserRecord ServerStandIn_User(string id)
	{
		lock (LocalServer.ServerStandIn.Store.Sync)
			return LocalServer.ServerStandIn.Store.Data.Users.First(u => u.Id == id);
	}
}

public class AccountPasswordAndContactTests : AppTest
{
	static string T(string key) => localization.GetTextWithKey(key, false);
	static bool Shown(string key) => PluginHost.Dialogs.Any(d => d.Contains(T(key)));
	static string Scene => SceneManager.GetActiveScene().name;

	[Fact]
	public void ForgottenPasswordSendsTheRecoveryOrOffersToRegister()
	{
		string email = NewEmail();
		MakeAccount(email, "secret");
		overallinterface over = Overall("login");
		over.OpenNextScene("forgotpassword");
		Host.Frame();
		ni_edittext mail = Field("email", "Email");
		GameObject go = new GameObject("send");
		go.AddComponent<tk2dSprite>();
		button_sendforgottonpassword button = go.AddComponent<button_sendforgottonpassword>();
		int sent = Requests("RecoverPassword").Length;

		// The first press sends the placeholder and the second an empty field; the unchanged
		// RecoverPassword count shows that neither went out.
		button.ButtonPressed();
		Type(mail, "");
		button.ButtonPressed();
		Host.RunFor(0.5f);
		Assert.Equal(sent, Requests("RecoverPassword").Length);

		// The keyboard's Done sends the address.
		mail.StartEditing();
		// One frame after StartEditing lets the field open the keyboard, so the text and Done that
		// follow reach this field and trigger the send.
		Host.Frame();
		Host.KeyboardText = email;
		Host.KeyboardDone();
		Assert.True(Host.RunUntil(() => Scene == "login", 10));
		Assert.True(Shown("MESSAGETEXT_PASSWORDEMAIL"));
		// The recovery request must have been answered with status 200, and a mail addressed to
		// the user must be in the store.
		Assert.Contains(Requests("RecoverPassword?email="), r => r.Status == 200);
		lock (LocalServer.ServerStandIn.Store.Sync)
			Assert.Contains(LocalServer.ServerStandIn.Store.Data.Mails, m => m.To == email);
	}

	[Fact]
	public void ForgottenPasswordOfAnUnknownAddressLeadsToRegister()
	{
		Overall("forgotpassword");
		ni_edittext mail = Field("email", "Email");
		GameObject go = new GameObject("send");
		go.AddComponent<tk2dSprite>();
		button_sendforgottonpassword button = go.AddComponent<button_sendforgottonpassword>();
		// The address was never registered, so the server's refusal should bring NOTRECOGN.
		Type(mail, NewEmail());
		button.ButtonPressed();
		Assert.True(Host.RunUntil(() => Scene == "login", 10));
		Assert.True(Shown("WARNINGTEXT_NOTRECOGN"));
	}

	static string Game = "11111111-1111-1111-1111-111111111111";

	// The contact screen as its scene holds it, for the current game (details and thumbnail cached).
	static contactmaker ContactScreen(string email, string message)
	{
		// The contact screen reads cached files: the details go in
		// <persistentDataPath>/<Game>/gamedetails.txt, and the thumbnail is named from
		// LatestRevision, so a revision of 3 gives thumb_<Game>_3.jpg in cacheWelberexLarge.
		string folder = Path.Combine(Application.persistentDataPath, Game);
		Directory.CreateDirectory(folder);
		string details = Get("GameDetails?id=" + Game);
		File.WriteAllText(Path.Combine(folder, "gamedetails.txt"), details);
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cacheWelberexLarge"));
		// The cast requires the JSON parser to return whole numbers as long, which MiniJSON does.
		long revision = (long)((System.Collections.IDictionary)MiniJSON.Json.Deserialize(details))["LatestRevision"];
		// A 4x4 blank texture encoded as JPG is enough to give the screen a readable image file.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "cacheWelberexLarge", "thumb_" + Game + "_" + revision + ".jpg"), new Texture2D(4, 4).EncodeToJPG());
		bufferme.SetString("current_gamecode", Game);

		GameObject canvas = new GameObject("MainCanvas");
		GameObject Child(GameObject parent, string name) { GameObject c = new GameObject(name); c.transform.SetParent(parent.transform); return c; }
		Child(canvas, "POI_Image").AddComponent<Image>();
		Child(Child(canvas, "fullpage"), "title").AddComponent<Text>();
		GameObject without = Child(canvas, "donthaveemail"), with = Child(canvas, "haveemail");
		Child(Child(without, "InputEmail"), "Text").AddComponent<Text>().text = email;
		bool known = contactmaker.existingemail != string.Empty; // the message goes into the panel the user sees
		// When existingemail is empty the message goes into the donthaveemail panel next to its
		// address input; otherwise it goes into the haveemail panel.
		Child(Child(without, "InputField"), "Text").AddComponent<Text>().text = known ? "" : message;
		Child(Child(with, "InputField"), "Text").AddComponent<Text>().text = known ? message : "";
		return canvas.AddComponent<contactmaker>();
	}

	[Fact]
	public void ContactingTheCreatorSendsTheCheckedAddressWithTheMessage()
	{
		// The mouse is placed at x=100, half way up the screen, before the press; the test expects
		// the press to open startscreen and set wastocontactpressed.
		overallinterface over = Overall("gamedetails");
		GameObject go = new GameObject("tocontact");
		new GameObject("contactmaker_text").transform.SetParent(go.transform);
		button_tocontact button = go.AddComponent<button_tocontact>();
		Host.SetMousePosition(new Vector3(100, Screen.height / 2, 0));
		button.ButtonPressed();
		Host.Frame();
		Assert.Equal("startscreen", Scene);
		Assert.True(button_tocontact.wastocontactpressed);

		LogIn(NewEmail());
		// With no known address the user must type one, so the text "not an address" is refused
		// with FILLEMAIL and no ContactCreator request is sent.
		contactmaker.existingemail = string.Empty;
		contactmaker screen = ContactScreen("not an address", "Hello there");
		Assert.EndsWith("Sample Author", GameObject.Find("MainCanvas/fullpage/title").GetComponent<Text>().text);
		screen.SendMessageToContact();
		Host.RunFor(0.5f);
		Assert.True(Shown("WARNINGTEXT_FILLEMAIL"));
		Assert.Empty(Requests("ContactCreator"));

		// The same screen is resent after only the typed address is changed to a valid one; the
		// server must then store the game id, address and message together.
		GameObject.Find("MainCanvas/donthaveemail/InputEmail/Text").GetComponent<Text>().text = "me@example.com";
		screen.SendMessageToContact();
		Assert.True(Host.RunUntil(() => Shown("CONTACT_MESSAGE_WAS_SENT"), 10));
		lock (LocalServer.ServerStandIn.Store.Sync)
			Assert.Contains(LocalServer.ServerStandIn.Store.Data.Contacts, c => c.GameId == Game && c.Email == "me@example.com" && c.Message == "Hello there");

		// The game list opens after it; a game the server does not know: the failure alert.
		Assert.True(Host.RunUntil(() => Scene == "GameList", 5));
		// With a known address the message is placed in the haveemail panel.
		contactmaker.existingemail = "me@example.com";
		screen = ContactScreen("", "Hello");
		// This has to come after ContactScreen, which sets current_gamecode to Game; an id the
		// server has no game for must produce the failure alert.
		bufferme.SetString("current_gamecode", "12345678-1234-1234-1234-123456789012");
		screen.SendMessageToContact();
		Assert.True(Host.RunUntil(() => Shown("CONTACT_MESSAGE_WAS_FAILED"), 10));
	}
}

public class AccountProfileEditTests : AppTest
{
	static string T(string key) => localization.GetTextWithKey(key, false);
	static bool Shown(string key) => PluginHost.Dialogs.Any(d => d.Contains(T(key)));
	static string Scene => SceneManager.GetActiveScene().name;

	/// <summary>
	/// The account details are stored through SetMyUserData before LoadUserDetails reads them back,
	/// so CurrentUserDetails describes this user.
	/// </summary>
	static string LoggedIn()
	{
		string id = LogIn(NewEmail());
		overallinterface.SetMyUserData(Get("AccountDetails?userId=" + id + "&BrandName=" + BrandData.BrandPreciseName));
		StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
		return id;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject c = new GameObject(name);
		c.transform.SetParent(parent.transform);
		return c;
	}

	// The profile edit scene's script container with its password window.
	static ProfileEditScript EditScreen(out passwordTransition password)
	{
		GameObject canvas = new GameObject("Canvas");
		GameObject go = Child(canvas, "ScriptContainer.");
		go.SetActive(false);
		ProfileEditScript edit = go.AddComponent<ProfileEditScript>();
		edit.Version = Child(canvas, "version").AddComponent<Text>();
		edit.SavingWindow = Child(canvas, "saving");
		edit.PasswordWindow = Child(canvas, "password");
		edit.PasswordWindow.SetActive(false);
		password = edit.PasswordWindow.AddComponent<passwordTransition>();
		password.pwd1 = Child(edit.PasswordWindow, "pwd1").AddComponent<InputField>();
		password.pwd2 = Child(edit.PasswordWindow, "pwd2").AddComponent<InputField>();
		password.oldpwd = Child(edit.PasswordWindow, "old").AddComponent<InputField>();
		password.Logo = Child(edit.PasswordWindow, "Logo");
		password.Message = Child(edit.PasswordWindow, "Message");
		go.SetActive(true);
		return edit;
	}

	[Fact]
	public void ChangingThePasswordChecksTheFieldsAndTheOldPassword()
	{
		Overall("Profile_Edit");
		string id = LoggedIn();
		ProfileEditScript edit = EditScreen(out passwordTransition window);
		edit.OpenPAsswordChange();
		// Password changes are counted first, so a refused mismatch can be shown to have sent
		// nothing.
		int sent = Requests("RecoverPassword?userId").Length;

		// Clicking with all fields empty must close the window, so the test reopens it before the
		// next attempt.
		window.OnClick();
		Assert.False(edit.PasswordWindow.activeSelf);
		edit.PasswordWindow.SetActive(true);
		window.pwd1.text = "new1"; window.pwd2.text = "new2"; window.oldpwd.text = "secret";
		window.OnClick();
		Host.RunFor(0.2f);
		Assert.True(Shown("WARNINGTEXT_PASSWORDMATCH"));
		Assert.Equal(sent, Requests("RecoverPassword?userId").Length);

		// The new passwords match but the old one is wrong, and the server-error text must be
		// shown.
		window.pwd1.text = "new1"; window.pwd2.text = "new1"; window.oldpwd.text = "wrong";
		window.OnClick();
		Assert.True(Host.RunUntil(() => PluginHost.Dialogs.Any(d => d.Contains(localization.GetTextWithKey("PROFILE_PASSWORD_CONNECTION_SERVER", "Something went wrong on the server"))), 10));

		// With the correct old password the change succeeds, the window closes and the server
		// answers this user's request with 200.
		window.pwd1.text = "new1"; window.pwd2.text = "new1"; window.oldpwd.text = "secret";
		window.OnClick();
		Assert.True(Host.RunUntil(() => Shown("PROFILE_PASSWORD_SUCCESS"), 10));
		Assert.False(edit.PasswordWindow.activeSelf);
		Assert.Contains(Requests("RecoverPassword?userId=" + id), r => r.Status == 200);
	}

	[Fact]
	public void LoggingOutClearsTheAccountAndOpensTheStartScreen()
	{
		Overall("Profile_Edit");
		LoggedIn();
		// A profile picture file is written so that logout can be shown to delete it.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "myprofilepic.jpg"), new byte[] { 1, 2, 3 });
		gamelistwebview.webView = new GameObject("webview").AddComponent<UniWebView>();
		ProfileEditScript edit = EditScreen(out _);
		edit.OnLogoutPressed();

		// Logout must open startscreen, remove the token, login and Profile_Id keys, and delete
		// the picture.
		Assert.True(Host.RunUntil(() => Scene == "startscreen", 10));
		Assert.False(bufferme.HasKey("login_token"));
		Assert.False(bufferme.HasKey("newinterface_login"));
		Assert.False(bufferme.HasKey("Profile_Id"));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "myprofilepic.jpg")));

		// The brand password panel (the brand's password from BrandConfig): an empty one only closes it, the brand's one forces a logout.
		StaticHelper.BrandLogoutForced = false;
		// The configuration items load after BrandData is added, and the wait of up to 30 must end
		// with them present before the brand password can be read.
		new GameObject("brand").AddComponent<BrandData>(); // the sample brand, as the boot object holds it
		Assert.True(Host.RunUntil(() => StaticHelper.ConfigurationItems != null, 30));
		GameObject go = new GameObject("passwordpanel");
		go.SetActive(false);
		// The panel object is inactive while its input and text are assigned, as with the other
		// screens.
		PasswordPanel panel = go.AddComponent<PasswordPanel>();
		panel.inputfieeld = new GameObject("in").AddComponent<InputField>();
		panel.Text = new GameObject("txt").AddComponent<Text>();
		go.SetActive(true);
		// An empty password only closes the panel and leaves BrandLogoutForced false.
		panel.OnValidateClicked();
		Assert.False(go.activeSelf);
		Assert.False(StaticHelper.BrandLogoutForced);
		go.SetActive(true);
		// Entering the brand's configured password must force a logout and show the login scene
		// after one frame.
		panel.inputfieeld.text = StaticHelper.GetConfigData("Password", BrandData.BrandPreciseName);
		panel.OnValidateClicked();
		Host.Frame();
		Assert.True(StaticHelper.BrandLogoutForced);
		Assert.Equal("login", Scene);
	}
}

public class AccountMailChangeTests : AppTest
{
	/// <summary>
	/// Unlike Shown, the fallback text is passed in, and it is what the dialog is matched against
	/// when the key has no translation.
	/// </summary>
	static bool Said(string key, string fallback) => PluginHost.Dialogs.Any(d => d.Contains(localization.GetTextWithKey(key, fallback)));

	[Fact]
	public void ChangingTheMailRefusesInvalidOwnAndTakenAddresses()
	{
		Overall("Profile_Edit");
		string id = LogIn(NewEmail());
		overallinterface.SetMyUserData(Get("AccountDetails?userId=" + id + "&BrandName=" + BrandData.BrandPreciseName));
		StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
		string taken = NewEmail();
		MakeAccount(taken, "x");

		GameObject canvas = new GameObject("Canvas");
		GameObject go = new GameObject("ScriptContainer.");
		ProfileEditScript edit = go.AddComponent<ProfileEditScript>();
		edit.SavingWindow = new GameObject("saving");
		edit.MailWindow = new GameObject("mail");
		edit.MailWindow.transform.SetParent(canvas.transform);
		mailTransition window = edit.MailWindow.AddComponent<mailTransition>();
		window.mail1 = new GameObject("m1").AddComponent<InputField>();
		window.mail2 = new GameObject("m2").AddComponent<InputField>();

		// The cases are a malformed address, the user's own address and one already registered to
		// another account, each expecting its own warning.
		foreach (var c in new (string mail, string key, string fallback)[] {
			("nobody", "WARNINGTEXT_EMAILINVALID", "Your email is not valid."),
			(StaticHelper.CurrentUserDetails.Email, "PROFILE_EMAIL_YOURS", "This is already your address"),
			(taken, "WARNINGTEXT_EMAILALREADYEXISTS ", "Email adress already exists") })
		{
			PluginHost.Dialogs.Clear();
			// Both mail fields get the same value, so a mismatch between them never decides the
			// outcome.
			window.mail1.text = c.mail; window.mail2.text = c.mail;
			edit.CheckEmail(c.mail);
			window.OnClick();
			Assert.True(Host.RunUntil(() => Said(c.key, c.fallback), 10), c.key);
		}
		// The taken-address case depends on the server, and the request log must show an address
		// lookup answered with 200.
		Assert.Contains(Requests("AccountDetails?email="), r => r.Status == 200);
	}
}
