/*
 * Drives the profile page, profile edit, profile picture, friends-from-contacts and Facebook share
 * scripts by building each scene's objects by hand and then calling the scripts' handlers. Each
 * builder wires Text, Image, InputField and panel objects into the script's fields while its
 * object is inactive, and activates it only at the end. Time moves only through Host.Frame,
 * Host.RunFor and Host.RunUntil, so asynchronous work such as downloads, uploads and scene loads
 * is awaited by polling a condition. Results are read from several places: the server's store
 * (under its lock), bufferme keys, files under persistentDataPath, the active scene name, and
 * PluginHost's recorded dialogs and Facebook posts. Dispose drains pending work and restores the
 * English language so that one test's state does not leak into the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using LocalServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AccountSupport;

// Profile page, profile editing, profile picture, friends from contacts, sharing to Facebook.
public class AccountProfileTests : AppTest
{
	/// <summary>
	/// Read after a handler asks for a scene change and at least one frame has run, since the
	/// switch is checked only then.
	/// </summary>
	static string Scene => SceneManager.GetActiveScene().name;

	/// <summary>
	/// The profile picture file the scripts write and read. Tests check both its existence and its
	/// exact bytes.
	/// </summary>
	static string Pic => Path.Combine(Application.persistentDataPath, "myprofilepic.jpg");

	/// <summary>
	/// A null parent leaves the object at the scene root. The picture and share builders use this
	/// for objects the scripts find by name.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject c = new GameObject(name);
		if (parent != null) c.transform.SetParent(parent.transform);
		return c;
	}

	/// <summary>
	/// Creates the child and returns its new component, so a script field can be filled in one
	/// expression.
	/// </summary>
	static T Add<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

	// A logged-in user whose profile is stored as the login leaves it (Profile_* keys).
	static string LoggedIn()
	{
		// The order matters. The account is created and logged in, then its server details are
		// stored through SetMyUserData, and only then is CurrentUserDetails reloaded from that
		// storage.
		string id = LogIn(NewEmail());
		overallinterface.SetMyUserData(Get("AccountDetails?userId=" + id + "&BrandName=" + BrandData.BrandPreciseName));
		StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
		return id;
	}

	static byte[] Jpeg(int w, int h, Color color)
	{
		// Every pixel gets one color (w*h entries). The width is what later tells pictures apart,
		// for example 40 for the uploaded portrait versus 8 for the local one.
		Texture2D t = new Texture2D(w, h);
		t.SetPixels(Enumerable.Repeat(color, w * h).ToArray());
		return t.EncodeToJPG();
	}

	static void Upload(string id, byte[] picture)
	{
		// Posts the raw bytes straight to the local server with the stored login token, without
		// going through the app's scripts, and fails the test unless the answer is a success
		// status.
		using (HttpClient client = new HttpClient())
		{
			client.DefaultRequestHeaders.Add("AuthorizationToken", bufferme.GetString("login_token"));
			Assert.True(client.PostAsync("http://127.0.0.1:2573/api/AccountImage?userId=" + id, new ByteArrayContent(picture)).Result.IsSuccessStatusCode);
		}
	}

	static byte[] ServerPicture(string id)
	{
		// The store is keyed by the lower-cased user id. A user with no picture gives null.
		lock (ServerStandIn.Store.Sync)
			return ServerStandIn.Store.Data.ProfilePictures.TryGetValue(id.ToLowerInvariant(), out byte[] p) ? p : null;
	}

	// The profile page as its scene holds it.
	static ProfileMainPage ProfilePage()
	{
		// The page object stays inactive until every field is assigned, so its start-up happens on
		// the activation at the end and sees all fields in place. The no-internet panel and
		// progress object start hidden, so a test can see the page turn them on.
		GameObject canvas = new GameObject("Canvas");
		GameObject go = Child(canvas, "ProfileMainPage");
		go.SetActive(false);
		ProfileMainPage page = go.AddComponent<ProfileMainPage>();
		page.Name = Add<Text>(canvas, "Name");
		page.Points = Add<Text>(canvas, "Points");
		page.trips = Add<Text>(canvas, "trips");
		page.Rewards = Add<Text>(Child(canvas, "BannerRewards"), "Rewards");
		page.userImage = Add<Image>(canvas, "userImage");
		page.userBlurImage = Add<Image>(canvas, "blur1");
		page.userBlurImage2 = Add<Image>(canvas, "blur2");
		page.NoInternetPanel = Child(canvas, "nointernet");
		page.NoInternetPanel.SetActive(false);
		page.FriendsOkPanel = Child(canvas, "friendsok");
		page.progress = Child(canvas, "progress");
		page.progress.SetActive(false);
		page.clearFriendsButton = Child(canvas, "clear");
		page.showFriendListEarlyButton = Child(canvas, "early");
		go.SetActive(true);
		return page;
	}

	[Fact]
	public void ProfilePageShowsTheStoredProfileAndFetchesThePortrait()
	{
		Overall("profilepicture");
		string id = LoggedIn();
		Upload(id, Jpeg(40, 30, Color.red));
		// 1234567 must appear as "1.234.567 " at the start of the points text, with dots as group
		// separators.
		bufferme.SetInt("Profile_TotalScore", 1234567);
		bufferme.SetInt("Profile_AmmountOfGamesFinished", 3);
		// With CurrentUserDetails cleared, the shown name can only come from what LoggedIn stored.
		// Compare the start-screen test below, where nothing was stored.
		StaticHelper.CurrentUserDetails = null;
		// A new user has no rewards, which is why the rewards text is expected to read "0".
		rewards_mainscript.rewardsjson = Get("Reward/userrewardslist?UserId=" + id + "&BrandName=" + BrandData.BrandPreciseName);
		ProfileMainPage page = ProfilePage();
		Host.Frame();

		Assert.Equal("Ann", page.Name.text);
		Assert.StartsWith("1.234.567 ", page.Points.text);
		Assert.Contains(" 3 ", page.trips.text);
		// The portrait arrives asynchronously. A width of 40 proves it is the picture uploaded
		// above, and the picture file on disk shows it was also saved locally.
		Assert.True(Host.RunUntil(() => page.userImage.sprite != null, 10));
		Assert.Equal(40, page.userImage.sprite.texture.width);
		Assert.True(File.Exists(Pic));
		Assert.False(page.NoInternetPanel.activeSelf);
		Assert.Equal("0", page.Rewards.text);

		page.ToDetails();
		Host.Frame();
		Assert.Equal("ProfileEdit", Scene);
	}

	[Fact]
	public void ProfilePageWithoutAPortraitOnTheServerShowsTheNoInternetPanel()
	{
		// No portrait is uploaded here, so the download fails: the no-internet panel turns on, no
		// sprite is set and no file is written.
		Overall("profilepicture");
		LoggedIn();
		rewards_mainscript.rewardsjson = null;
		ProfileMainPage page = ProfilePage();
		Assert.True(Host.RunUntil(() => page.NoInternetPanel.activeSelf, 10));
		Assert.Null(page.userImage.sprite);
		Assert.False(File.Exists(Pic));

		// A portrait already on the phone is shown without asking the server.
		File.WriteAllBytes(Pic, Jpeg(8, 8, Color.blue));
		// The AccountImage request count is taken before the second page opens. An equal count
		// afterwards proves the local file was used without asking the server.
		int asked = Requests("AccountImage").Length;
		Host.Frame();
		ProfileMainPage again = ProfilePage();
		Assert.True(Host.RunUntil(() => again.userImage.sprite != null, 10));
		Assert.Equal(8, again.userImage.sprite.texture.width);
		Assert.Equal(asked, Requests("AccountImage").Length);

		again.OnBackButtonPressed();
		Host.Frame();
		Assert.Equal("GameList", Scene);
	}
	[Fact]
	public void ProfilePageWithoutStoredDetailsOpensTheStartScreen()
	{
		// No LoggedIn call here, so there are no stored details. The page must move to the start
		// screen without logging any exception.
		Overall("profilepicture");
		StaticHelper.CurrentUserDetails = null;
		int errors = 0;
		// Counts only exception-type log messages raised while the page starts.
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) errors++; };
		ProfilePage();
		Host.Frame();
		Assert.Equal(0, errors);
		Assert.Equal("startscreen", Scene);
	}

	// The profile edit scene: its script container, fields, lists, picker and panels.
	static ProfileEditScript EditScreen()
	{
		// The BrandData object is created before the edit script, which is activated later. The
		// edit object stays inactive until all its fields are set.
		new GameObject("BrandData").AddComponent<BrandData>();
		GameObject canvas = new GameObject("Canvas");
		GameObject go = Child(canvas, "ScriptContainer.");
		go.SetActive(false);
		ProfileEditScript edit = go.AddComponent<ProfileEditScript>();
		edit.Version = Add<Text>(canvas, "version");
		edit.Language = Add<Text>(canvas, "language");
		edit.City = Add<Text>(canvas, "city");
		edit.Country = Add<Text>(canvas, "country");
		edit.BirthDate = Add<Text>(canvas, "birthdate");
		edit.FirstName = Add<InputField>(canvas, "first");
		edit.LastName = Add<InputField>(canvas, "last");
		edit.Description = Add<InputField>(canvas, "description");
		edit.Male = Add<Toggle>(canvas, "male");
		edit.Female = Add<Toggle>(canvas, "female");
		edit.MaleImage = Add<Image>(canvas, "maleimage");
		edit.FemaleImage = Add<Image>(canvas, "femaleimage");
		edit.userImage = Add<Image>(canvas, "userimage");
		edit.LanguageList = Child(canvas, "languages");
		// Each list has a "Value" Text. The item prefabs carry Texts named "Language",
		// "LanguageCode" and "Country", which Item later finds by their displayed text.
		Add<Text>(edit.LanguageList, "Value");
		edit.LanguageContainer = Child(edit.LanguageList, "container");
		edit.LanguageListPrefab = Child(canvas, "languageitem");
		Add<Text>(edit.LanguageListPrefab, "Language");
		Add<Text>(edit.LanguageListPrefab, "LanguageCode");
		edit.CountryList = Child(canvas, "countries");
		Add<Text>(edit.CountryList, "Value");
		edit.CountryListContainer = Child(edit.CountryList, "container");
		edit.CountryListPrefab = Child(canvas, "countryitem");
		Add<Text>(edit.CountryListPrefab, "Country");
		edit.LanguageListPrefab.SetActive(false);
		edit.CountryListPrefab.SetActive(false);
		edit.LanguageList.SetActive(false);
		edit.CountryList.SetActive(false);
		edit.CitySelector = Child(canvas, "cityselector");
		// The city selector's script gets its own input field. The test later ends a city choice
		// through that script's OnQuit.
		edit.CitySelector.AddComponent<cityAutocompleteScript>().inputfield = Add<InputField>(edit.CitySelector, "cityinput");
		edit.CitySelector.SetActive(false);
		edit.pickerGray = Child(canvas, "pickergray");
		edit.SavingWindow = Child(canvas, "saving");
		edit.OKPanel = Child(canvas, "ok");
		edit.OKPanel.AddComponent<showAndHide>();
		edit.NOKPanel = Child(canvas, "nok");
		edit.NOKPanel.AddComponent<showAndHide>();
		edit.OKPanel.SetActive(false);
		edit.NOKPanel.SetActive(false);
		edit.MailWindow = Child(canvas, "mail");
		edit.MailWindow.SetActive(false);
		// The mail window gets its two address fields, logo and message, all under the window so
		// they hide with it.
		mailTransition mail = edit.MailWindow.AddComponent<mailTransition>();
		mail.mail1 = Add<InputField>(edit.MailWindow, "m1");
		mail.mail2 = Add<InputField>(edit.MailWindow, "m2");
		mail.Logo = Child(edit.MailWindow, "logo");
		mail.Message = Child(edit.MailWindow, "message");
		// One frame after activation lets the script fill its fields, so callers can check
		// FirstName right away.
		go.SetActive(true);
		Host.Frame();
		return edit;
	}

	// Runs one change and waits for the server's answer (the OK or NOK panel).
	static bool Saved(ProfileEditScript edit, Action change)
	{
		// Both panels are hidden first, so a panel left over from an earlier change cannot answer
		// for this one. The result is true for OK and false for NOK, and the test fails if neither
		// appears within RunUntil's limit of 10.
		edit.OKPanel.SetActive(false);
		edit.NOKPanel.SetActive(false);
		change();
		Assert.True(Host.RunUntil(() => edit.OKPanel.activeSelf || edit.NOKPanel.activeSelf, 10));
		return edit.OKPanel.activeSelf;
	}

	static Text Item(GameObject container, string text)
	{
		// Matches trimmed text exactly. First throws when no entry matches. The Text sits inside
		// its list entry, so callers pass its parent.
		return container.GetComponentsInChildren<Text>().First(t => t.text.Trim() == text);
	}

	[Fact]
	public void EditingTheProfileSendsEachChangeAndKeepsItOnSuccess()
	{
		Overall("ProfileEdit");
		string id = LoggedIn();
		gamelistwebview.webView = new GameObject("webview").AddComponent<UniWebView>();
		ProfileEditScript edit = EditScreen();
		Assert.Equal("Ann", edit.FirstName.text);
		Assert.Equal("Lee", edit.LastName.text);

		// Each change is sent and answered on its own, and each must show the OK panel before the
		// next one starts.
		Assert.True(Saved(edit, () => edit.OnFirstNameChange("Anna")));
		Assert.True(Saved(edit, () => edit.OnLastNameChange("Lee-Smith")));
		Assert.True(Saved(edit, () => edit.OnDescriptionChange("Likes trips & maps")));
		Assert.True(Saved(edit, () => edit.OnFemaleToggleclick(true)));
		// PickDate answers the picker just opened. The label then shows the date as "2 Apr 1990",
		// and the save is awaited like the other changes.
		Assert.True(Saved(edit, () => { edit.OpenDatePicker(); Assert.True(PluginHost.PickDate(new DateTime(1990, 4, 2))); }));
		Assert.Equal("2 Apr 1990", edit.BirthDate.text);
		edit.PopulateCountries();
		Assert.True(Saved(edit, () => edit.CountrySelected(Item(edit.CountryListContainer, "Belgium").transform.parent.gameObject)));
		// The city is chosen by closing the city selector with "Ghent" through its script.
		Assert.True(Saved(edit, () => { edit.OpenCityPanel(); edit.CitySelector.GetComponent<cityAutocompleteScript>().OnQuit("Ghent"); }));

		// The language also switches the app's language, and the scene reloads.
		edit.PopulateLanguages();
		// The language entry is found by its code "es", and the app's language code must follow
		// it.
		Assert.True(Saved(edit, () => edit.LanguageSelected(Item(edit.LanguageContainer, "es").transform.parent.gameObject)));
		Assert.Equal("es", localization.languagecode);
		Host.Frame();
		Assert.Equal("ProfileEdit", Scene);

		// The server record is found by the stored email. It must keep the same id and hold every
		// change, including the birthdate's day.
		UserRecord user = User(bufferme.GetString("Profile_Email"));
		Assert.Equal(id, user.Id);
		Assert.Equal(("Anna", "Lee-Smith", "Likes trips & maps", "Female", "es", "Belgium", "Ghent"), (user.FirstName, user.LastName, user.Description, user.GenderCode, user.LanguageCode, user.Country, user.City));
		Assert.Equal(new DateTime(1990, 4, 2), user.Birthdate.Value.Date);
		Assert.Equal(("Anna", "Lee-Smith", "Female", "es", "Ghent"), (bufferme.GetString("Profile_FirstName"), bufferme.GetString("Profile_LastName"), bufferme.GetString("Profile_GenderCode"), bufferme.GetString("Profile_LanguageCode"), bufferme.GetString("Profile_City")));
		// At least one PUT to AccountDetails carrying a Data parameter must have been answered
		// with status 200.
		Assert.Contains(Requests("AccountDetails?userId=" + id), r => r.Method == "PUT" && r.Path.Contains("&Data=") && r.Status == 200);
	}

	[Fact]
	public void ACountryNameWithSpacesIsSentWhole()
	{
		Overall("ProfileEdit");
		LoggedIn();
		ProfileEditScript edit = EditScreen();
		edit.PopulateCountries();
		// "United Kingdom" must reach the server record whole, spaces included.
		Assert.True(Saved(edit, () => edit.CountrySelected(Item(edit.CountryListContainer, "United Kingdom").transform.parent.gameObject)));
		Assert.Equal("United Kingdom", User(bufferme.GetString("Profile_Email")).Country);
	}

	[Fact]
	public void ARefusedProfileChangeShowsTheNokPanelAndAFreeNewMailIsSaved()
	{
		Overall("ProfileEdit");
		string id = LoggedIn();
		string taken = NewEmail();
		// A second account takes this address, so the server refuses a profile update that carries
		// it.
		MakeAccount(taken, "x");
		ProfileEditScript edit = EditScreen();

		// Another user's address slipped into the details: the server refuses, the stored name comes back.
		StaticHelper.CurrentUserDetails.Email = taken;
		// After the refusal, the field, the stored Profile_FirstName and the server record all
		// still hold "Ann".
		Assert.False(Saved(edit, () => edit.OnFirstNameChange("Zed")));
		Assert.Equal("Ann", edit.FirstName.text);
		Assert.Equal("Ann", bufferme.GetString("Profile_FirstName"));
		Assert.Equal("Ann", User(bufferme.GetString("Profile_Email")).FirstName);

		// A free address: checked with the server, then saved through the profile update.
		string free = NewEmail();
		// The mail window is filled with the same new address twice, checked with CheckEmail and
		// then confirmed with OnClick.
		edit.OpenMailChange();
		mailTransition window = edit.MailWindow.GetComponent<mailTransition>();
		window.mail1.text = free; window.mail2.text = free;
		edit.CheckEmail(free);
		window.OnClick();
		// The dialog text comes through localization with the key "PROFILE_EMAIL_CHANGED " and its
		// fallback sentence.
		Assert.True(Host.RunUntil(() => PluginHost.Dialogs.Any(d => d.Contains(localization.GetTextWithKey("PROFILE_EMAIL_CHANGED ", "Your email has been changed"))), 10));
		Assert.True(Host.RunUntil(() => edit.OKPanel.activeSelf, 10));
		// The new address points to the same account id, so the address was changed and no new
		// account was made. The window also closes.
		Assert.Equal(id, User(free).Id);
		Assert.Equal(free, bufferme.GetString("Profile_Email"));
		Assert.False(edit.MailWindow.activeSelf);
	}

	// The profile picture scene: the framing anchors, the render camera and the take/validate canvas.
	static profilepic PictureScreen()
	{
		// The anchors are at (40,500) and (240,400), which frames 240-40 = 200 by 500-400 = 100,
		// the size the taken picture must have. Anchors and camera sit at the scene root.
		GameObject top = new GameObject("imagecanvastop");
		Add<Image>(top, "displaypicture");
		Child(top, "validatepicture");
		Child(top, "invalidgreen");
		Add<RectTransform>(null, "anchor_lefttop").position = new Vector3(40, 500, 0);
		Add<RectTransform>(null, "anchor_rightbottom").position = new Vector3(240, 400, 0);
		Add<Camera>(null, "RenderCamera");
		return new GameObject("profilepic").AddComponent<profilepic>();
	}

	[Fact]
	public void ProfilePictureIsTakenUploadedOnceAndDownloadedElsewhere()
	{
		Overall("profilepicture");
		string id = LoggedIn();
		// Camera permission is granted so that taking a photo can go ahead.
		Host.CameraPermission = true;
		// Both values are reset here, and profiletreatmentwaiting again before the download below.
		// The transfers are expected only after these resets.
		overallinterface.profiletreatmentwaiting = false;
		overallinterface.profiletreatmenttimer = 0;
		profilepic screen = PictureScreen();
		GameObject validate = GameObject.Find("imagecanvastop/validatepicture");
		// No validate button exists before a photo has been taken.
		Assert.Null(validate);

		screen.TakePhotoButtonPressed();
		Assert.True(Host.RunUntil(() => File.Exists(Pic), 5));
		Texture2D taken = new Texture2D(2, 2);
		Assert.True(taken.LoadImage(File.ReadAllBytes(Pic)));
		// 200 by 100 comes from the anchor frame set up in PictureScreen.
		Assert.Equal((200, 100), (taken.width, taken.height));
		Assert.NotNull(GameObject.Find("imagecanvastop/displaypicture").GetComponent<Image>().sprite);
		Assert.NotNull(GameObject.Find("imagecanvastop/validatepicture"));
		// Retaking deletes the saved file and takes the validate button away again.
		screen.ReTakeButtonPressed();
		Assert.False(File.Exists(Pic));
		Assert.Null(GameObject.Find("imagecanvastop/validatepicture"));
		screen.TakePhotoButtonPressed();
		Assert.True(Host.RunUntil(() => File.Exists(Pic), 5));
		byte[] picture = File.ReadAllBytes(Pic);
		screen.ValidatePhotoButtonPressed();
		Host.Frame();
		Assert.Equal("GameList", Scene);

		// Outside the picture scene the overall interface uploads it, once for the same picture.
		Assert.True(Host.RunUntil(() => bufferme.HasKey("lastprofilepic"), 10));
		Assert.Equal(picture, ServerPicture(id));
		// After a long wait there must still be exactly one POST. A repeated upload of the same
		// picture would show up as a second one.
		Host.RunFor(65);
		Assert.Single(Requests("AccountImage?userId=" + id), r => r.Method == "POST");

		// Another phone of the same user (no picture, no checksum) downloads it.
		File.Delete(Pic);
		// Removing the file and both keys makes this look like a phone that has never had the
		// picture, and the reset lets the download start.
		bufferme.DeleteKey("myprofilepic");
		bufferme.DeleteKey("lastprofilepic");
		overallinterface.profiletreatmentwaiting = false;
		Assert.True(Host.RunUntil(() => bufferme.HasKey("myprofilepic"), 10));
		Assert.Equal(picture, File.ReadAllBytes(Pic));

		// Taking the picture from Facebook needs a Facebook account.
		PluginHost.Dialogs.Clear();
		// The logged-in test user has no Facebook id, so the Facebook picture button only shows
		// the PROFILE_FACEBOOKID_EMPTY text.
		EditScreen().OnEditButtonPRessed();
		Assert.Contains(PluginHost.Dialogs, d => d.Contains(StaticHelper.GetLocText("PROFILE_FACEBOOKID_EMPTY")));
	}

	[Fact]
	public void FriendsFromContactsAskConsentOnceAndSaveTheAddressBook()
	{
		Overall("profilepicture");
		LoggedIn();
		// Two contacts are added. The second has no last name and two addresses, which checks the
		// per-index email keys.
		Contacts.AddressBook.Add(new Contact { FirstName = "Bo", LastName = "Vik", Emailes = { "bo@example.com" }, Phones = { "+3212345" } });
		Contacts.AddressBook.Add(new Contact { FirstName = "Cy", Emailes = { "cy@example.com", "cy2@example.com" } });
		var loaded = new System.Collections.Generic.List<string>();
		// Every scene load is recorded, so the count of loads tells when the friend list has
		// opened.
		Host.SceneBuilder = loaded.Add;
		ProfileMainPage page = ProfilePage();
		Host.Frame();

		// Refused: nothing read, nothing opened.
		PluginHost.DialogAnswer = (title, message, buttons) => 1;
		// Answering 1 refuses the consent dialog. Exactly one dialog is shown and no contact key
		// or FriendsInviteAccepted is written.
		page.ToFriendList();
		Host.RunFor(0.5f);
		Assert.Single(PluginHost.Dialogs);
		Assert.Empty(loaded);
		Assert.False(page.progress.activeSelf);
		Assert.False(bufferme.HasKey("contactc_0") || bufferme.HasKey("FriendsInviteAccepted"));

		// With no answer set, the dialog is accepted, as shown by the scene load and the saved
		// contacts below.
		PluginHost.DialogAnswer = null;
		page.ToFriendList();
		Assert.True(Host.RunUntil(() => loaded.Count == 1, 5));
		Assert.Equal("Profile_Friend_List", Scene);
		Assert.Equal(2, PluginHost.Dialogs.Count);
		// Contacts are stored by index: FirstName_0, email1_0 and Phone_0 for the first, email2_1
		// for the second address of the second. The absence of contactc_2 shows that only two were
		// saved.
		Assert.Equal(("Bo", "Vik", "bo@example.com", "+3212345"), (bufferme.GetString("FirstName_0"), bufferme.GetString("LastName_0"), bufferme.GetString("email1_0"), bufferme.GetString("Phone_0")));
		Assert.Equal(("Cy", "cy2@example.com"), (bufferme.GetString("FirstName_1"), bufferme.GetString("email2_1")));
		Assert.False(bufferme.HasKey("contactc_2"));

		// Asked once: the next visit opens the list at once; cleared contacts are read again by the dispatcher.
		page = ProfilePage();
		// The page is rebuilt and the friend list opened again. One more load with no new dialog
		// shows consent is not asked twice.
		Host.Frame();
		page.ToFriendList();
		Host.Frame();
		Assert.Equal(2, loaded.Count);
		Assert.Equal(2, PluginHost.Dialogs.Count);
		// Clearing removes the stored contact keys. The address book then loses its first contact
		// before the dispatcher reads it again.
		page.ClearFriendsListLocal();
		Assert.False(bufferme.HasKey("contactc_0") || bufferme.HasKey("FirstName_1"));
		Contacts.AddressBook.RemoveAt(0);
		GameObject go = new GameObject("dispatch");
		// The dispatcher object stays inactive until its progress object is assigned. After it
		// runs, "Cy" alone is stored at index 0 and no consent dialog is added.
		go.SetActive(false);
		go.AddComponent<ProfileDispatch>().progress = new GameObject("progress");
		go.SetActive(true);
		Assert.True(Host.RunUntil(() => loaded.Count == 3, 5));
		Assert.Equal("Cy", bufferme.GetString("FirstName_0"));
		Assert.False(bufferme.HasKey("contactc_1"));
		Assert.Equal(2, PluginHost.Dialogs.Count);
	}

	/// <summary>
	/// One fixed game id names the picture file, the game folder and the GameDetails request.
	/// </summary>
	const string Game = "11111111-1111-1111-1111-111111111111";

	// The share screen: its waiting overlay, the message field and the Facebook script.
	static FacebookScript ShareScreen(string message)
	{
		// All share objects sit at the scene root, found by name. The share test waits for
		// "waitfacebookpost" to be removed.
		new GameObject("waitfacebookpost");
		Add<InputField>(null, "InputField").text = message;
		Add<Text>(null, "facebookMessagePost").text = message;
		return new GameObject("facebook").AddComponent<FacebookScript>();
	}

	[Fact]
	public void SharingPostsTheUploadedPictureLinkAndGoesBack()
	{
		overallinterface over = Overall("GameList");
		// The share scene is opened from GameList through the overall interface before the user
		// logs in.
		over.OpenNextScene("facebookpost");
		Host.Frame();
		string id = LoggedIn();
		// The picture a challenge took, waiting for its upload.
		byte[] png = new Texture2D(6, 4).EncodeToPNG();
		// The picture file is named from the game id, "_en_", the user id and "_0.png" inside
		// UserPictures. It is marked as waiting for upload.
		string folder = Path.Combine(Application.persistentDataPath, "UserPictures");
		Directory.CreateDirectory(folder);
		ServerConnector.lastTakenPicture = Application.persistentDataPath + "/UserPictures/" + Game + "_en_" + id + "_0.png";
		File.WriteAllBytes(ServerConnector.lastTakenPicture, png);
		ServerConnector.waitingForPictureUpload = true;
		// The share is expected to return to GameList when it finishes.
		FacebookScript.data = new FacebookScriptData { SceneToJumpBackTo = "GameList" };
		ShareScreen("Great trip");
		button_facebookpost button = new GameObject("post").AddComponent<button_facebookpost>();
		button.ImageToPost = new GameObject("image").AddComponent<Image>();
		button.ImageToPost.sprite = Sprite.Create(new Texture2D(6, 4), new Rect(0, 0, 6, 4), Vector2.zero);

		// A cancelled Facebook login takes the waiting overlay away and lets the user press again.
		PluginHost.FacebookUserCancels = true;
		button.ButtonPressed();
		// After the cancel, the overlay is gone and facebook_login_user_canceled is set. A second
		// press then goes through to GameList.
		Assert.True(Host.RunUntil(() => GameObject.Find("waitfacebookpost") == null && bufferme.HasKey("facebook_login_user_canceled"), 5));
		PluginHost.FacebookUserCancels = false;
		button.ButtonPressed();
		Assert.True(Host.RunUntil(() => Scene == "GameList", 10));
		PictureRecord picture;
		lock (ServerStandIn.Store.Sync)
			picture = ServerStandIn.Store.Data.Pictures.Last();
		// The server's latest picture holds the same PNG bytes, and its description is the message
		// with " #Taltano" appended.
		Assert.Equal(png, picture.Data);
		Assert.Equal("Great trip #Taltano", picture.Description);
		// Exactly one post is made. It ends with the server's ImageView link for that picture's id
		// and carries the same description.
		string post = Assert.Single(PluginHost.FacebookPosts);
		Assert.EndsWith("https://localhost:2573/ImageView?pictureId=" + picture.Id, post);
		Assert.Contains("Great trip #Taltano", post);
		// The UserPictures folder is left empty once the upload is done.
		Assert.Empty(Directory.GetFiles(folder));
	}

	[Fact]
	public void SharingFromARewardPopupUnlocksItsRewardUnlessCancelled()
	{
		overallinterface over = Overall("eog_lead");
		LoggedIn();
		ShareScreen("");
		// The game folder, the fgl.dat list wrapping the server's GameDetails in a JSON array, and
		// current_gamecode give the popups a current game.
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, Game));
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "fgl.dat"), "[" + Get("GameDetails?id=" + Game) + "]");
		bufferme.SetString("current_gamecode", Game);
		string save = Path.Combine(Application.persistentDataPath, Game, "game.sav");

		// The share-to-retry popup: a game link is posted, the retry saved, the popup closes.
		GameObject popup = new GameObject("ShareToUnlock");
		Add<Image>(popup, "ShareToUnlockSemi");
		popup.AddComponent<ShareToUnlock>().PressedShare();
		// The popup counts as null once it has been destroyed. Its post carries "Sample Trip" and
		// ends with the game id, and the save file gets GameSaveRetry "99".
		Assert.True(Host.RunUntil(() => popup == null, 10));
		Assert.Contains("Sample Trip", Assert.Single(PluginHost.FacebookPosts));
		Assert.EndsWith("gameid=" + Game, PluginHost.FacebookPosts[0]);
		Assert.Contains("\"GameSaveRetry\" : \"99\"", File.ReadAllText(save));
		// The popup flag is reset and the save deleted, so the double-score check starts clean.
		ShareToUnlock.LaunchedFromPopup = false;
		File.Delete(save);

		// The double-score popup: a cancelled post changes nothing; a made one saves the 2X.
		GameObject holder = new GameObject("eog");
		// The eog_lead component is never activated here. Only PressedShare is called.
		holder.SetActive(false);
		eog_lead eog = holder.AddComponent<eog_lead>();
		PluginHost.FacebookUserCancels = true;
		eog.PressedShare();
		Host.RunFor(1f);
		// After the cancelled post there is still only the first post, WasPosted stays false and
		// no save file exists.
		Assert.Single(PluginHost.FacebookPosts);
		Assert.False(eog_lead.WasPosted || File.Exists(save));
		PluginHost.FacebookUserCancels = false;
		eog.PressedShare();
		Assert.True(Host.RunUntil(() => eog_lead.WasPosted, 10));
		// The second press adds the second post, and the save gets GameSave2X "99" while the scene
		// stays eog_lead.
		Assert.Equal(2, PluginHost.FacebookPosts.Count);
		Assert.Contains("\"GameSave2X\" : \"99\"", File.ReadAllText(save));
		Assert.Equal("eog_lead", Scene);
	}

	public override void Dispose()
	{
		// Pending work is drained for up to 5 before the next test. The language goes back to "en"
		// because the edit test switched it to "es".
		Host.RunUntil(() => Host.PendingWork == 0, 5);
		localization.ChangeLanguage("en");
		base.Dispose();
	}
}
