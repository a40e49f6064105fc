/*
 * A button that checks the typed password with the server. On press it finds the current game in
 * overallinterface.gameslist, picks a language code from that entry and sends GameCheckPassword
 * with the URL-escaped edit field text. RequestReturn opens the game loader on a "valid" reply,
 * shows a localized alert on any other successful reply, and only logs when the request failed.
 */
using UnityEngine;

using System.Collections.Generic;
using MiniJSON;


public class game_passwordvalidate : buttonswap
{
	tk2dTextMesh editfield;

	void Awake()
	{
		_Awake();
		
		editfield = GameObject.Find("editfield").GetComponent<tk2dTextMesh>();
	}

	public override void ButtonPressed()
	{

		base.ButtonPressed();

		List<object> listStuff = (List<object>)Json.Deserialize (overallinterface.gameslist);
		foreach(object o in listStuff)
		{
			Dictionary<string, object> current = (Dictionary<string,object>)o;


			Debug.Log(bufferme.GetString("current_gamecode"));

			if(((string)current ["Id"]) == bufferme.GetString("current_gamecode"))
			{
				string languageCodes = (string)current ["Languages"];
				
				string sep = ",";
				string[] split = languageCodes.Split (sep.ToCharArray ());
				string languageToLoad = bufferme.GetLanguage2LetterCode(Application.systemLanguage);
				// The language choice matches game_password: the first listed code is used unless
				// the device language is in the list.
				string globalLanguage = split[0];
				foreach(string spliteeta in split)
				{
					if(languageToLoad == spliteeta)
					{
						globalLanguage = languageToLoad;
						break;
					}
				}

				string address = trip_portal.BASEURL + "GameCheckPassword?id=" + bufferme.GetString("current_gamecode") + 
					"&languageCode=" + globalLanguage + "&password=" + System.Uri.EscapeDataString(editfield.text);

				BestHTTP.HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(address), RequestReturn);
				checkinternet.BestHTTPHeader(request);
				request.Send ();

				break;
			}
		}
	}

	void RequestReturn (BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp)
	{
		if(resp != null && resp.IsSuccess)
		{			if(resp.DataAsText == "\"valid\"")
			{
				// Stored under the same "<gamecode>_newpasswordfordownload" key that game_password
				// writes.
				bufferme.SetString(bufferme.GetString("current_gamecode") + "_newpasswordfordownload" , editfield.text);
				gamelistwebview.Goto_gameloader_OpenScene();
			}else
			{
				string title = localization.GetTextWithKey("WARNINGTITLE_ALERT", false);
				string message = localization.GetTextWithKey("PASSWORD_IS_INVALID", false);
				NativeToolkit.ShowAlert (title, message , DialogFinished, "Ok");

			}
		}else
		{
			Debug.Log("connection failed");
		}
	}
	/// <summary>
	/// Empty callback passed to ShowAlert, so closing the alert does nothing.
	/// </summary>
	private static void DialogFinished(bool result)
	{}
}
