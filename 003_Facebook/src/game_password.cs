/*
 * Drives a password entry screen for the game whose code is stored under current_gamecode in
 * bufferme. Awake reads the game list from fgl.dat and looks up the game title. If no title is
 * found, it leaves the scene at once; otherwise it wires up the edit field, the title text and one
 * sliced sprite per digit, then starts input. Update trims the typed text to maxnrdigits and, once
 * that many characters are typed, sends a GameCheckPassword request. A reply of "valid" stores the
 * password and opens the game loader; any other reply tints the digit boxes and restarts input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

using MiniJSON;

public class game_password : MonoBehaviour
{
	TextMesh editfield;
	TextMesh passwordtitle;
	ni_edittext edittext;
	/// <summary>
	/// Set when a check request is sent and cleared in case 0 of RequestReturn; while it is set,
	/// Update sends no further request.
	/// </summary>
	bool notdoubletest;
	public int maxnrdigits = 4;

	/// <summary>
	/// Static handle that RequestReturn tests, so a reply that arrives after this object was
	/// destroyed is dropped.
	/// </summary>
	public static GameObject game_password_gameObject;

	/// <summary>
	/// Raw JSON text of fgl.dat, parsed in Update as a list of objects with Id and Languages keys.
	/// </summary>
	string listtext = string.Empty;
	tk2dSlicedSprite[] mycoloredsprites;
	private overallinterface overall;
	GameObject waitingsnakeoverlay;

	void Awake()
	{
		game_password_gameObject = gameObject;

		overall = overallinterface.GetOver().GetComponent<overallinterface>();

		//load the waitingsnake
		waitingsnakeoverlay = GameObject.Find("lookmeup");
		if(waitingsnakeoverlay != null)
		{
			waitingsnakeoverlay = Helper.FindInChildren(waitingsnakeoverlay , "waitingsnakeoverlay");
			waitingsnakeoverlay.SetActive (false);
		}

		// The shared game list is filled from fgl.dat only while it is still empty, and input on
		// the edit field is canceled before that.
		if(overallinterface.gameslist == string.Empty)
		{
			if(edittext == null)
			{
				edittext = Helper.FindInChildren(this.gameObject, "editfield").GetComponent<ni_edittext>();
			}
			edittext.InputCanceled ();
			if(File.Exists(Application.persistentDataPath+"/fgl.dat"))
			{
				overallinterface.gameslist = File.ReadAllText(Application.persistentDataPath+"/fgl.dat");
			}
		}

		string title = "Game Title";
		bool create = false;

		// An empty title makes create stay false, so the scene goes back to the last scene instead
		// of showing the form.
		title = StaticHelper.IsGameInGameList(bufferme.GetString("current_gamecode"));

		if(File.Exists(Application.persistentDataPath+"/fgl.dat"))
		{
			listtext = File.ReadAllText (Application.persistentDataPath+"/fgl.dat");
		}

		if (title != string.Empty)
		{
			create = true;
		}

		if(!create)
		{
			overall.OpenLastSceneQuick();
		}else
		{
			editfield	 = Helper.FindInChildren(this.gameObject, "editfield").GetComponent<TextMesh>();
			edittext = Helper.FindInChildren(this.gameObject, "editfield").GetComponent<ni_edittext>();
			bufferme.SetInt("comingfromgamedetails" , 1);
			passwordtitle = GameObject.Find("passwordtitle").GetComponent<TextMesh>();

			wraptextmesh.TryWrap(passwordtitle.gameObject, title , false);

			// Digit boxes are named pw1 to pwN, so with maxnrdigits = 4 the loop fills indexes 0
			// to 3 from pw1 to pw4.
			mycoloredsprites = new tk2dSlicedSprite[maxnrdigits];

			for(int i = 1 ; i <= maxnrdigits ; i++)
			{
				GameObject gg = Helper.FindInChildren(this.gameObject, "pw" + i);
				mycoloredsprites [i-1] = gg.GetComponent<tk2dSlicedSprite> ();
			}

			edittext.StartEditing ();
		}
	}


	void Update()
	{
		if(editfield == null)
		{
			return;
		}
		// Extra characters are cut off; with four digits, "12345" becomes "1234".
		if(editfield.text.Length > maxnrdigits)
		{
			editfield.text = (editfield.text.Substring (0, maxnrdigits));
		}
		bool doit = false;
		if(notdoubletest == false)
		{
			if(editfield.text.Length >= maxnrdigits)
			{
				doit = true;
			}else
			{
				doit = false;
			}
		}

		if(doit)
		{
			List<object> listStuff = (List<object>)Json.Deserialize (listtext);
			foreach(object o in listStuff)
			{
				Dictionary<string, object> current = (Dictionary<string,object>)o;
				if(((string)current ["Id"]) == bufferme.GetString("current_gamecode"))
				{
					// Languages is a comma list whose first entry is the fallback unless the
					// device language's two-letter code is listed; "en,fr" gives fr on a French
					// device and en on a German one.
					string languageCodes = (string)current ["Languages"];

					string sep = ",";
					string[] split = languageCodes.Split (sep.ToCharArray ());
					string languageToLoad = bufferme.GetLanguage2LetterCode(Application.systemLanguage);
					string globalLanguage = split[0];
					foreach(string spliteeta in split)
					{
						if(languageToLoad == spliteeta)
						{
							globalLanguage = languageToLoad;
							break;
						}
					}

					edittext.InputCanceled ();
					waitingsnakeoverlay.SetActive(true);

					string address = trip_portal.BASEURL + "GameCheckPassword?id=" + bufferme.GetString("current_gamecode") +
						"&languageCode=" + globalLanguage + "&password=" + editfield.text;

					// Set before sending, so the next frame, which still sees a full field, does
					// not send again.
					notdoubletest = true;

					BestHTTP.HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(address), RequestReturn);
					checkinternet.BestHTTPHeader(request);
					request.Send ();
					break;
				}
			}
		}

	}
		

	void RequestReturn (BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp)
	{
		if(Helper.IsDestroyed (game_password_gameObject))
		{
			return;
		}

		// TestInternetFailed yields 0, 1 or 2: case 0 handles the reply body, case 1 only hides
		// the waiting overlay, and case 2 returns without touching the overlay.
		switch(overallinterface.TestInternetFailed (resp, req, "[GP_GC]"))
		{
		case 0:
			{
				notdoubletest = false;

				if(!Helper.IsDestroyed(waitingsnakeoverlay))
				{
					waitingsnakeoverlay.SetActive(false);
				}


				// The body is compared with a JSON string literal, quotes included.
				if(resp.DataAsText == "\"valid\"")
				{
					GameObject editfieldh = Helper.FindInChildren(this.gameObject, "editfield");
					if(editfieldh != null)
					{
						edittext = editfieldh.GetComponent<ni_edittext>();
						if(edittext != null)
						{
							edittext.numbersatstart = false;
							// The password is saved under the key
							// "<gamecode>_newpasswordfordownload" before the loader scene opens.
							bufferme.SetString(bufferme.GetString("current_gamecode") + "_newpasswordfordownload" , editfield.text);
						}
					}

					if(ni_edittext.keyboard != null)
					{
						ni_edittext.keyboard .text = string.Empty;
						ni_edittext.keyboard .active = false;
						ni_edittext.keyboard = null;
					}

					overall.autodownload = true;
					gamelistwebview.Goto_gameloader_OpenScene();
				}else
				{
					// On a rejected password every digit box is tinted, the field text and any
					// native keyboard text are cleared, and input restarts.
					for(int i = 0 ; i < maxnrdigits ; i++)
					{
						mycoloredsprites [i].color = new Color (.7734375f, .1953125f, .1953125f);
					}
					edittext.ClearText ();
					if(ni_edittext.keyboard != null)
					{
						ni_edittext.keyboard .text = string.Empty;
					}
					edittext.StartEditing ();
				}

				break;
			}
		case 1:
			{
				if(!Helper.IsDestroyed(waitingsnakeoverlay))
				{
					waitingsnakeoverlay.SetActive(false);
				}
				break;
			}
		case 2:
			{
				return;
			}
		}


	}
	private static void DialogFinished(bool result)
	{}
}
