/*
 * Downloads the full game list from the portal at most about once an hour and caches it on disk.
 * Update drives everything: each frame it calls VerifyGameListFetching, which skips while in a
 * game, while fetchingtimeout is still ahead of Time.time, or when the web view is missing;
 * otherwise it sends an HTTPS request. The request's callback writes the response to fgl.dat and
 * calls CreateAutoListFromTotalList. Search calls only set static flags, which Update turns into
 * coroutines on a later frame, so fetching and searching need an active instance of this
 * component.
 */
using UnityEngine;
using System.Collections;
using BestHTTP;
using System;

public class gamelists : MonoBehaviour {

	/// <summary>
	/// Time.time before which no new fetch starts. It is set 10 seconds ahead when a request is
	/// sent or fails, and reset to 0 on success.
	/// </summary>
	public static float fetchingtimeout=0;
	
	
	static float searchLatitude;
	static float searchLongitude;
	static bool searchposrequested=false;
	static bool searchtextrequested=false;
	static string  searchtext=string.Empty;
	
	
	/// <summary>
	/// Removes the stored next-fetch time and clears the wait, so the hourly check no longer holds
	/// back the next fetch.
	/// </summary>
	public static void ReRequestFullGameList() {
		fetchingtimeout=0;
		bufferme.DeleteKey("LastFetchedGameLists");
	}
	
	public static void VerifyGameListFetching() {
		string responsetext="";
		if(overallinterface.IamInAGame)
			return;
		if(fetchingtimeout>Time.time) //wait till we are over this...
			return;
		if(gamelistwebview.urlschemecheckedonce || Helper.Link_GetURL()=="null"){
			if(gamelistwebview.webView==null)
				return;
		}

		// The stored value is the next allowed fetch time in epoch seconds. For example, a fetch
		// at 1000 stores 4600, and checks before 4600 do nothing.
		if(bufferme.GetFloat("LastFetchedGameLists")<GetSeconds(DateTime.Now)) {
			fetchingtimeout=Time.time+10;
			bufferme.SetFloat("LastFetchedGameLists",(GetSeconds(DateTime.Now)+60*60)); //1 hour from now

		    //fetch new games....	
			string UserID=bufferme.GetString("userId");
			
				string brand=BrandData.BrandPreciseName;
				string use_bbrand="";
				if(!string.IsNullOrEmpty(brand))
					use_bbrand="&brand="+brand;
				else
					use_bbrand=string.Empty;


				if("5f59848f-05bd-42eb-bdf9-f8a4bb19354a"==UserID)
					use_bbrand="&brand=DemoTaltano";

				
			// Forces https and appends the brand and language parameters.
			string URL = trip_portal.BASEURL.Replace("http:","https:")+ "GameList/applist?engineVersion=1.5.0"+
				"&take="+2000000+use_bbrand
							+"&preferedLanguage="+GetLanguage();
			
			Uri TheURL = Helper.HTTP_Logger(URL);

			HTTPRequest request = checkinternet.get(TheURL, AutocompleteListReceived);
			request.SetHeader("Content-Type", "application/json; charset=UTF-8");
			checkinternet.BestHTTPHeader( request );
			request.Send();
		}
	}
	
	public static float GetSeconds(System.DateTime mytime)
	{
		// Measures from local DateTime.Now. The result is used only to compare against the stored
		// next-fetch time.
		System.DateTime epochTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		return (float)(mytime - epochTime).TotalSeconds;
	}
	
	/// <summary>
	/// The user's profile code overrides the localization code. If the result is empty, the device
	/// language is mapped instead: every Chinese variant becomes "zh" and any unlisted language
	/// becomes "en".
	/// </summary>
	public static String GetLanguage(){
		String langcode = localization.languagecode;

		if (StaticHelper.CurrentUserDetails != null) {
			langcode = StaticHelper.CurrentUserDetails.LanguageCode;
		}

		if (StaticHelper.CurrentUserDetails != null) {
			langcode = StaticHelper.CurrentUserDetails.LanguageCode;
		}
		
		if (langcode == string.Empty) {
			//Get the device's current language
			SystemLanguage myLang = Application.systemLanguage;
			switch (myLang) {
				case SystemLanguage.French:
					langcode = "fr";
					break;
				case SystemLanguage.German:
					langcode = "de";
					break;
				case SystemLanguage.Dutch:
					langcode = "nl";
					break;
				case SystemLanguage.ChineseSimplified:
					langcode = "zh";
					break;
				case SystemLanguage.ChineseTraditional:
					langcode = "zh";
					break;
				case SystemLanguage.Chinese:
					langcode = "zh";
					break;
				case SystemLanguage.Spanish:
					langcode = "es";
					break;
				case SystemLanguage.Italian:
					langcode = "it";
					break;
				case SystemLanguage.Russian:
					langcode = "ru";
					break;
				default:
					langcode = "en";
					break;
			}
		}
		return langcode;
	}
	static void AutocompleteListReceived(HTTPRequest req, HTTPResponse response) {
		
		int retcode= overallinterface.TestInternetFailed(response,req,"[AUT_COMP]");
		switch(retcode) {
		case 0:
		{
				// Success
				string myclist = response.DataAsText;
				// Handle the received files structures. Note: this is a synchronous method, it will block the update of the main thread!
				
				if(myclist.Length>512) {
				
					// Responses of 512 characters or fewer leave fgl.dat and the list untouched,
					// but still clear the timeout.
					System.IO.File.WriteAllText(Application.persistentDataPath + "/fgl.dat", myclist);
			
				  ServerConnector.CreateAutoListFromTotalList();
						
						bufferme.Save(); //update last time the file was downloaded
				}
				fetchingtimeout=0;
		
		}
		break;
		case 1:
		{
				// After a failure, waits 10 seconds and removes the hourly mark, so the next check
				// retries.
				fetchingtimeout=Time.time+10;
				bufferme.DeleteKey("LastFetchedGameLists");
		}
		break;
		case 2:
		{
		}
		break;
		}
	}
	
	void Update() {
		VerifyGameListFetching();
		// Each flag is cleared before its coroutine starts, so one request starts one coroutine.
		if(searchposrequested) {
			searchposrequested=false;
			StartCoroutine(SearchForLocation());
		}
		if(searchtextrequested) {
			searchtextrequested=false;
			StartCoroutine(SearchForText());
		}

	}
	
	public static void SearchGamelistText(string newtext) {
		
		
		//start coroutine later....		
		searchtext=newtext;
		// Only the latest text is kept, so several calls before the next Update lead to a single
		// search.
		searchtextrequested=true;
		
		
	}
	
	//its new method for updating the lists...
	public static void SearchGamelistPosition(float newlong, float newlat) {
	
		//start coroutine later....		
		searchLatitude=newlat;
		searchLongitude=newlong;
		searchposrequested=true;
		
	}
	
	IEnumerator SearchForText() {
		yield return null;
	}
	
	IEnumerator SearchForLocation() {
		yield return null;
	}
}
