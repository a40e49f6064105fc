/*
 * Drives the download button for the game whose code is stored under "current_gamecode". Each
 * frame, Update looks for an object tagged "downloaditem" that matches that code. While one is
 * found and the game's folder is missing, the button is locked and shows a percentage; otherwise
 * it shows the localized DOWNLOAD text and can be clicked. Pressing the button, or the one-shot
 * overall.autodownload flag, runs DownloadSequence, which reads the game's comma-separated
 * language list. With one language the download starts at once; with several it fills the
 * GameChoicePanel and waits for LanguageDownloadButtonPressed.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Security.Cryptography.X509Certificates;
using Ionic.Zip;
using BestHTTP;

public class button_downloadgame : buttonswap
{
		/// <summary>
		/// Prefab created once for each language code, under the "LanguageCodeList" object, when
		/// the choice panel is filled.
		/// </summary>
		public GameObject languagecodelistprefab;


		private checkinternet internet;
		GameObject snake;
		public GameObject downloadItem;
		/// <summary>
		/// Cleared after the first fill of the language list, so later DownloadSequence calls don't
		/// add duplicate entries; nothing here sets it back.
		/// </summary>
		private bool allowonlyone = true;

		TextMesh downloadtext;
		setloctext loctext;
		GameObject popupInterface;
		/// <summary>
		/// Static, so every instance shares the last parsed language list.
		/// </summary>
		public static string[] languages;



		// Use this for initialization
		new void Awake ()
		{
				base._Awake ();

				snake = Helper.FindInChildren (gameObject, "loadersnake");
				if (snake)
						snake.SetActive (false);

				popupInterface = GameObject.Find ("GameChoicePanel");
				// The panel is looked up before it is hidden, because GameObject.Find only returns
				// active objects.
				popupInterface.SetActive (false);

				GameObject overallobject = overallinterface.GetOver ();
				internet = overallobject.GetComponent<checkinternet> ();
				downloadtext = Helper.FindInChildren (gameObject, "text").GetComponent<TextMesh> ();
				// The same "text" child holds both components; Update turns loctext.updateme off
				// during a download so localization doesn't overwrite the percentage.
				loctext = Helper.FindInChildren (gameObject, "text").GetComponent<setloctext> ();


		}

	






		// Update is called once per frame
		void Update ()
		{

				//report status, button locked, if game is downloading
				//if status done, reopen button. set it to play again.

				Single amdownloading = -1;

				//see if we are downloaded something
				foreach (GameObject GU in GameObject.FindGameObjectsWithTag("downloaditem")) {

					// A download counts only while persistentDataPath/code/code is missing, so an
					// extracted game frees the button even if its item still exists; with several
					// matches the last one's progress is used.
					if ((GU.GetComponent<DownloadAndDecompress> ().immovablegameId == bufferme.GetString ("current_gamecode")) && !Directory.Exists (Application.persistentDataPath + "/" + bufferme.GetString ("current_gamecode") + "/" + bufferme.GetString ("current_gamecode"))) {
								amdownloading = GU.GetComponent<DownloadAndDecompress> ().HowMuchAmIDownloading ();


						}

				}


				// -1 is the "nothing downloading" value set above.
				if (amdownloading == -1) {
					if (game_loader.downloadsnake != null)
						game_loader.downloadsnake.SetActive (false);
					base._Update ();
						loctext.updateme = true;
						downloadtext.text = localization.GetTextWithKey ("DOWNLOAD", false);
						if (snake)
								snake.SetActive (false);
						isButtonClickable = true;

				} else {

						if (game_loader.downloadsnake != null)
								game_loader.downloadsnake.SetActive (true);


						// Any other negative progress is shown as 0%.
						if (amdownloading < 0)
								amdownloading = 0;

						isButtonClickable = false;

						// Below a DownLoadBufferMax of 12288, 37.456 shows as "37.46%"; otherwise
						// it is cut to an int and shows as "37%".
						if (overallinterface.DownLoadBufferMax < 12288) {
								downloadtext.text = (amdownloading).ToString ("F2") + "%";
						} else {
								int perc = (int)amdownloading;
								downloadtext.text = perc + "%";
						}

						//let the text not depend on langauge change
						loctext.updateme = false;

						if (snake)
								snake.SetActive (true);
				}

				// The auto-download fires at most once, because the flag is cleared in both
				// branches. If the contact button was pressed, the download is skipped and that
				// flag is reset too.
				if (checkinternet.ScreenShot == null && overall.autodownload) {
						GameObject referencer = GameObject.Find ("settitle");
						if (referencer != null) {
					
							if (button_tocontact.wastocontactpressed) {
									overall.autodownload = false;
									button_tocontact.wastocontactpressed = false;
							} else {
									overall.autodownload = false;
						DownloadSequence ();
								}
						}
				}
		}

	    void NowDownload()
		{
				StaticHelper.DownloadGame (internet, downloadItem, false);
		    
		}

		void DialogFinished (bool result)
		{
		}

	/// <summary>
	/// Returns at once when the server list is null, even before the cached file is tried.
	/// </summary>
	void DownloadSequence ()
	{
					//download another game
					if(ServerConnector.completelist == null)
						return;

		System.Collections.IDictionary obtainedData = null;

					foreach (System.Collections.IDictionary map in ServerConnector.completelist) {
							if (bufferme.GetString ("current_gamecode") == (string)map ["Id"]) {
									obtainedData = map;
									break;
							}
					}
		string RawLanguages = string.Empty;

		// If the game is not in the server list, the code falls back to gamedetails.txt in the
		// game's folder, which uses the key "LanguageCode" instead of "Languages"; with neither
		// source, nothing happens.
		if (obtainedData == null) {
						string initialPath = Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") +"/gamedetails.txt";
						if (File.Exists (initialPath)) {
								 string jsonString = File.ReadAllText (initialPath);
			
								 System.Collections.IDictionary jsonOb = (System.Collections.IDictionary)MiniJSON.Json.Deserialize (jsonString);	
								RawLanguages = (string)jsonOb ["LanguageCode"];						
						}
						else {
								return;
						}
				} else {
						RawLanguages = (string)obtainedData ["Languages"];
						}
					if (RawLanguages == string.Empty)
							return;

					// For example "en,nl" gives two entries and opens the panel, while "en"
					// downloads directly.
					languages = RawLanguages.Split (new char[]{','});
					

					if (languages.Length != 1) {
									//find out if it has been downloaded

									bool nowpopupOpen = false;
									foreach (GameObject GU in GameObject.FindGameObjectsWithTag("downloaditem")) {
											if ((GU.GetComponent<DownloadAndDecompress> ().immovablegameId == bufferme.GetString ("current_gamecode"))) {
													nowpopupOpen = true;
											}
									}

									// The panel opens only while no download item for this game
									// exists.
									if (!nowpopupOpen) {

											popupInterface.SetActive (true);
											bufferme.SetInt ("gameoverdisplay", 1);

											if (allowonlyone) {
								allowonlyone = false;
								int found = 0;
												foreach (string lanCod in languages) {
														GameObject obj = GameObject.Instantiate (languagecodelistprefab);
														obj.transform.SetParent (GameObject.Find ("LanguageCodeList").transform, false);
														(Helper.FindInChildren (obj, "Label").GetComponent<UnityEngine.UI.Text> ()).text = lanCod;
														obj.name = lanCod;

									// The first entry is pre-checked and its code stored, so a
									// language is set even if the user changes nothing.
									if (found == 0) {
										
										//precheck first entry
										welberex_languageCode_Component_script ac = obj.GetComponent<welberex_languageCode_Component_script>();
										ac.startbool = true;
										bufferme.SetString ("current_languagecode", languages [0]);
									}
									found++;
														
												}

								
											}
									}
					} else {
							bufferme.SetString ("current_languagecode", languages [0]);

							//find out if it has been downloaded
							 bool downloadIt = false;
							foreach (GameObject GU in GameObject.FindGameObjectsWithTag("downloaditem")) {
									if ((GU.GetComponent<DownloadAndDecompress> ().immovablegameId == bufferme.GetString ("current_gamecode"))) {
											downloadIt = true;
									}
							}

							// Starts only if no item for this game exists, so the same game isn't
							// downloaded twice.
							if (!downloadIt)
									NowDownload ();

					}
					
	}

	public override void ButtonPressed()
	{



		base.ButtonPressed();
		DownloadSequence ();

	}

	

		/// <summary>
		/// Called from the choice panel. Each entry's GameObject name is its language code; if
		/// several toggles are on, the last one found wins. The panel closes only when a download
		/// starts.
		/// </summary>
		public void LanguageDownloadButtonPressed()
		{
				
				bool downloadIt = false;
				foreach (GameObject GU in GameObject.FindGameObjectsWithTag("downloaditem")) {
						if ((GU.GetComponent<DownloadAndDecompress> ().immovablegameId == bufferme.GetString ("current_gamecode"))) {
								downloadIt = true;
						}
				}

				if (!downloadIt) {
						foreach (GameObject GU in GameObject.FindGameObjectsWithTag("LanguageCodeItem")) {
								if (Helper.FindInChildren (GU, "Toggle").GetComponent<UnityEngine.UI.Toggle> ().isOn)
										bufferme.SetString ("current_languagecode", GU.name);
						}
				}

				if (!downloadIt) {
						NowDownload ();
						popupInterface.SetActive (false);		
				}
		}

}
