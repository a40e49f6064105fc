/*
 * Contact form for messaging a game's author. Awake fills the title with the author name and shows
 * the game's cached thumbnail. Update switches between the panel that asks for an email and the
 * one that does not, based on the static existingemail. SendMessageToContact reads the visible
 * form, builds a small JSON body and sends it with a BestHTTP PUT; OnRequestFinished reports the
 * outcome and leaves the scene on success, as BackFromContact does on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class contactmaker : MonoBehaviour
{
	static public string existingemail = string.Empty;
	public static bool contactmakerbackup = false;
	GameObject POI_Image;
	GameObject donthaveemail;
	GameObject haveemail;
	bool BackFromContactCalled = false;
	
	void Awake() {
		POI_Image = Helper.FindInChildren(GameObject.Find("MainCanvas"), "POI_Image");
		
		donthaveemail = GameObject.Find("donthaveemail");
		haveemail = GameObject.Find("haveemail");
		
		GameObject go1 = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("MainCanvas"), "fullpage"),"title");
		Text t = go1.GetComponent<Text>(); 

		// Spaces are stripped from the localized prefix, and then one space is put back before the
		// author name.
		t.text = localization.GetTextWithKey("CONTACT_PREFIX",false).Replace(" ", string.Empty) + " " + StaticHelper.GetGameDetailsAuthorName(bufferme.GetString("current_gamecode"));

			Texture2D tex = new Texture2D(0, 0, TextureFormat.RGB24, false);
			int myLatestRevision = (int) StaticHelper.GetGameDetailsValue("LatestRevision", bufferme.GetString("current_gamecode"));
			// The cache path is keyed by game code and latest revision, e.g. ".../thumb_ABC_3.jpg"
			// for revision 3.
			string str = Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + bufferme.GetString("current_gamecode") + "_" + myLatestRevision + ".jpg";
			tex = texturestack.LoadTextureStackFile(str, true);
		 
			Image img = POI_Image.GetComponent<Image>();
			// default(Vector2) places the sprite pivot at its bottom-left corner.
			img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), default(Vector2));
	}
	
	void Update() {
		// Runs every frame, so exactly one of the two panels is active at any time.
		if (existingemail == string.Empty) {
			donthaveemail.SetActive(true);
			haveemail.SetActive(false);
		}
		else {
			donthaveemail.SetActive(false);
			haveemail.SetActive(true);
		}
	}
	
	void DialogFinished(bool result) {
	}

	public void SendMessageToContact() {
		string emailaddr = string.Empty;
		string yesemail = string.Empty;
		string textmessage = string.Empty;
		GameObject go;
		Text t;
		// Reads the Text children of the input fields, that is, what they currently display.
		go = Helper.FindInChildren(Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("MainCanvas"), "donthaveemail"), "InputEmail"), "Text");
		t = go.GetComponent<Text>();
		emailaddr = t.text;
		go = Helper.FindInChildren(Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("MainCanvas"), "donthaveemail"), "InputField"), "Text");
		t = go.GetComponent<Text>();
		yesemail = t.text;
		go = Helper.FindInChildren(Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("MainCanvas"), "haveemail"), "InputField"), "Text");
		t = go.GetComponent<Text>();
		textmessage = t.text;
		// With a known email, only the "haveemail" message is sent and no email member is added.
		// Otherwise the typed address must pass IsValidEmail before the "donthaveemail" message is
		// sent together with it.
		if (existingemail != string.Empty) {
			//send message with existing email
			SendMessageToContact(textmessage, string.Empty);
		}
		else {
			if (!Register_script.IsValidEmail(emailaddr)) {
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INPUT", false), localization.GetTextWithKey("WARNINGTEXT_FILLEMAIL",false ), this.DialogFinished, "Ok");

				return;
			}
			SendMessageToContact(yesemail, emailaddr);
		}
	}
	
	/// <summary>
	/// Builds the body by hand: a message of Hi "you" becomes { "message":"Hi \"you\"" }, and a
	/// non-empty email adds an "email" member.
	/// </summary>
	void SendMessageToContact(string textmessage, string email) {
		string data = "{ \"message\":\"" + EscapeJson(textmessage) + "\"";
		if (email == string.Empty) {
			data = data + " }";
		}
		else {
			data = data + ", \"email\":\"" + EscapeJson(email) + "\" }";
		}
		byte[] rawData = System.Text.Encoding.UTF8.GetBytes(data);

		string uri = trip_portal.BASEURL + "ContactCreator?" + "gameId=" + bufferme.GetString("current_gamecode");
		 
		BestHTTP.HTTPRequest request = checkinternet.put(Helper.HTTP_Logger(uri), this.OnRequestFinished);
		checkinternet.BestHTTPHeader(request);
		request.SetHeader("Content-Type", "application/octet-stream");
		request.AddBinaryData("Content", rawData);
		request.Send();
	}

	/// <summary>
	/// Backslashes are doubled first, so the backslashes that later replacements add are not
	/// doubled again; null and empty strings are returned unchanged.
	/// </summary>
	static string EscapeJson(string value) {
		if (string.IsNullOrEmpty(value)) return value;
		return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
	}
	
	void OnRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) {
		int s = overallinterface.TestInternetFailed(response, request, "[CO_MSGSND]");
		// Only results 0 and 1 produce an alert; 2 does nothing here.
		switch (s) {
			case 0:
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_MESSAGE", false), localization.GetTextWithKey("CONTACT_MESSAGE_WAS_SENT", false), this.DialogFinished, "Ok");
				// Inside a game, contactmakerbackup is set before returning to the previous scene;
				// outside one, the game loader is opened instead.
				if (overallinterface.IamInAGame) {
					contactmakerbackup = true;
					overallinterface.GetOver().GetComponent<overallinterface>().OpenLastScene();
				}
				else {
					gamelistwebview.Goto_gameloader_OpenScene();
				}
			break;
			
			case 1:
				NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_ALERT", false), localization.GetTextWithKey("CONTACT_MESSAGE_WAS_FAILED", false), this.DialogFinished, "Ok");
			break;
			
			case 2:
			break;
		}
	}
	
	public void BackFromContact() {
		// Makes repeated presses navigate only once per instance.
		if (BackFromContactCalled) return;
		if (overallinterface.IamInAGame) {
			contactmakerbackup = true;
			overallinterface.GetOver().GetComponent<overallinterface>().OpenLastScene();
		}
		else {
			gamelistwebview.Goto_gameloader_OpenScene();
		}
		BackFromContactCalled = true;
	}
}
