using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Globalization;
using Facebook.Unity;

public static class StaticHelper
{
	public static bool AutoPlay = false;
	public static int downloads = -1;
	public static string AutoPlayguid;
	public static string AutoPlayLanguageCode;
	public static DateTime? searchTime;
	public static int maxscrolledDistance;
	public static string UserId;
	public static string popuptextchallengemissing = null;
	public static string popuptexttreasurehintmissing = null;
	public static string popuptextchallengemissingtitle = null;
	public static string popuptexttreasurehintmissingtitle = null;
	public static int HintNumber;
	public static string GameType;
	public static int? togglebuttonfocus = null;
	public static Vector2? listposition = null;
	public static string savedQuery   = null;
	public static Texture2D GameLoaderIcon;
	public static string UnSharedImage;
	public static List<string> ConfigurationItems = null;
	public static List<string> AutocompleteListOfGameNames=null;
	public static List<string> AutocompleteListOfGameNamesSpecialCharacters=null;
	public static List<int> AutocompleteListOfGameNamesSpecialCharacters_index=null;
	public static DateTime LogTimer;
	public static DateTime? RegistrationStarted = null;
	public static List<Guid> organizationIds;
	public static DateTime? ChallengeLockTime;
	public static DateTime? ChallengeUnlockTime;
	public static bool DisableButtonswapUpdate = false;
	public static bool UserIsAdmin = false;
	public static bool AutoChalenge;
	public static string UniqueIdPerReset = null;
    public static bool LoadingImage = false;

    public static string DateTimeToString(DateTime now1)
	{
		return now1.ToString ("O"); 
	}

	public static DateTime DateTimeStringToDateTime(string strDate)
	{
		return DateTime.ParseExact(strDate, "O", CultureInfo.InvariantCulture,DateTimeStyles.RoundtripKind);
	}

    public static UserDetails CurrentUserDetails = null;

	public static bool GoStraightToEmail = false;
	public static string SceneToGoBackToAfterEmail = string.Empty;
	public static bool PasswordChangedSuccess = false;
	public static bool friends_list_show_early = false;
	public static bool detailsSent = false;
	public static int gameloaderrevision = 0;
	public static string CurrentChallengeNumber = string.Empty;
	public static bool BrandLogoutForced = false;
	public static bool RequestRedeemEOGScreen = false;
	public static bool isLoginToPlayActive = false;

	//Edits by facebook function - if true then go straight to email page and show success message, false means go to email page goto editprofile
	/// <summary>
	/// Goes to mail. either straight from Password changed success or by email button
	/// </summary>
	public static void GoToMail()
	{
		PasswordChangedSuccess = false;
		GoStraightToEmail = true;
		
		SceneToGoBackToAfterEmail = overallinterface.loadedLevelname ();
		overallinterface.LoadLevel ("ProfileEdit");
	}
	public static bool Show_profile_friends_sync_success = false;
	public static bool staticCalibrationMessageShowned = false;
	public static bool searchinputfieldAutomaticEntry = false;
	//For Disbaling needed for transparent files when not looking
	private static string[] xmlkeytesting = new string[] { 
		"ChallengeStoryBoard/Pages/StoryBoardImage" ,
		"ChallengeStoryBoard/Pages/StoryBoardAudio" ,
		"ChallengeMapButtons/ChallengeMapButtonLocked" , 
		"ChallengeMapButtons/ChallengeMapButtonUnlocked" , 
		"ChallengeMapButtons/ChallengeMapButtonDone" , 
		"ChallengeMapButtons/PressedChallengeButton" , 
		"ChallengeImage" };

	//http://stackoverflow.com/questions/1993417/c-sharp-calculate-distance-between-2-points
	public static double GeoDistance(locWGS84 loc1, locWGS84 loc2)
	{
		var R = 6371; // Radius of the earth in km
		var dLat = toRadian(loc2.Latitude - loc1.Latitude);  // deg2rad below
		var dLon = toRadian (loc2.Longitude - loc1.Longitude);
		var a = 
			Math.Sin (dLat / 2) * Math.Sin (dLat / 2) +
				Math.Cos (toRadian (loc1.Latitude)) * Math.Cos (toRadian (loc2.Latitude)) *
				Math.Sin (dLon / 2) * Math.Sin (dLon / 2);
		var c = 2 * Math.Asin (Math.Min(1,Math.Sqrt (a))); 
		var d = R * c; // Distance in km
		return d;
	}
	
	static double toRadian(double val)
	{ 
		return System.Math.PI / 180 * val;
	}
	//GET THE CONFIGURATION KEY'S VALUE
	public static string GetConfigData (string key)
	{
		string sReturnvalueconfiguration = string.Empty;
		if (ConfigurationItems != null) {
			foreach (string sName in ConfigurationItems) {
				if (sName.Split ('=') [0].Replace (" ", string.Empty).ToLower () == key.ToLower ()) {
					if (sName.Split ('=') [1] [0] == ' ') {
						if (sName.Length > 1) {
							sReturnvalueconfiguration = sName.Split ('=') [1].Substring (1);
						}
					} else {
						sReturnvalueconfiguration = sName.Split ('=') [1];
					}
				}
			}
			return sReturnvalueconfiguration;
		} else {
			return null;
		}
	}

	public static string GetConfigData (string key, string brand)
	{
		string sReturnvalueconfiguration = string.Empty;
		if (ConfigurationItems != null) {
			foreach (string sName in ConfigurationItems) {
				if (sName.ToLower().StartsWith(brand.ToLower())) 
				{
					if (sName.Split ('=') [0].Replace (" ", string.Empty).ToLower () == brand.ToLower() + "_" + key.ToLower ()) {
						if (sName.Split ('=') [1] [0] == ' ') {
							sReturnvalueconfiguration = sName.Split ('=') [1].Substring (1);
						} else {
							sReturnvalueconfiguration = sName.Split ('=') [1];
						}
					}
				}
			}		 
			return sReturnvalueconfiguration;
		} else {
			return null;
		}
	}


	public static string GetLocText(string m_key)
	{
		string slocvalue = localization.GetTextWithKey(m_key,false);
		if (slocvalue == "ERROR")
			return null;
		else
			return slocvalue;
	}
	
	//for saving only some of the user's profile
	public static void SaveUserDetails(UserDetails details)
	{
		if (details != null) 
		{
			bufferme.SetInt("Profile_AmmountOfGamesFinished",details.AmmountOfGamesFinished);
			if(details.Birthdate != null)
				bufferme.SetString("Profile_Birthdate",details.Birthdate.ToString());
			if(details.City != null)
				bufferme.SetString("Profile_City",details.City);
			if(details.Country != null)
				bufferme.SetString("Profile_Country",details.Country);
			if(details.CreationDate != null)
				bufferme.SetString("Profile_CreationDate",details.CreationDate.ToString());
			if(details.Description != null)
				bufferme.SetString("Profile_Description",details.Description);
			if(details.Email != null)
				bufferme.SetString("Profile_Email",details.Email.ToString());
			if(details.FacebookId != null)
				bufferme.SetString("Profile_FacebookId",details.FacebookId.ToString());
			if(details.FirstName != null)
				bufferme.SetString("Profile_FirstName",details.FirstName.ToString());
			bufferme.SetInt("Profile_GamesCreated",details.GamesCreated);
			if(details.GenderCode != null)
				bufferme.SetString("Profile_GenderCode",details.GenderCode.ToString());
			bufferme.SetString("Profile_Id", details.Id.ToString());
			if(details.IsAdmin != null)
				bufferme.SetString("Profile_IsAdmin", details.IsAdmin.ToString());
			bufferme.SetString("Profile_IsEmailConfirmed", details.IsEmailConfirmed.ToString()); 
			if(details.LanguageCode != null)
				bufferme.SetString("Profile_LanguageCode", details.LanguageCode.ToString());
			if(details.LastLoggedIn != null)
				bufferme.SetString("Profile_LastLoggedIn", details.LastLoggedIn.ToString());
			if(details.LastName != null)
				bufferme.SetString("Profile_LastName", details.LastName.ToString());
			if(details.PropertyBag != null)
				bufferme.SetString("Profile_PropertyBag", details.PropertyBag.ToString());
			bufferme.SetInt("Profile_TotalScore", details.TotalScore);
        }

        if (!detailsSent && details != null)
        {
            detailsSent = true;
            UnityEngine.Analytics.Gender newgender;
            if (details.GenderCode != null)
            {
                if (details.GenderCode.ToLower() == "male")
                {
                    newgender = Gender.Male;
                }
                else
                {
                    newgender = Gender.Female;
                }
            }
            else
            {
                newgender = UnityEngine.Analytics.Gender.Male;
            }
            int birthyear = 0;
            if (details.Birthdate != null)
            {
                birthyear = details.Birthdate.Value.Year;
            }

            GlobalAnalytics.LogUserData(newgender, birthyear, details.Id);
        }
	}

	//for loading only some of the user's profile
	public static UserDetails LoadUserDetails()
	{
		var newDetails = new UserDetails();
		
		if (!bufferme.HasKey ("Profile_Id"))
						return null;
		if(bufferme.HasKey("Profile_AmmountOfGamesFinished"))
			newDetails.AmmountOfGamesFinished = bufferme.GetInt("Profile_AmmountOfGamesFinished",0);
		if(bufferme.HasKey("Profile_Birthdate"))
			newDetails.Birthdate = Convert.ToDateTime(bufferme.GetString("Profile_Birthdate"));
		if(bufferme.HasKey("Profile_City"))
			newDetails.City = bufferme.GetString("Profile_City");
		if(bufferme.HasKey("Profile_Country"))
			newDetails.Country = bufferme.GetString("Profile_Country");
		if(bufferme.HasKey("Profile_CreationDate"))
			newDetails.CreationDate = Convert.ToDateTime(bufferme.GetString("Profile_CreationDate"));
		if(bufferme.HasKey("Profile_Description"))
			newDetails.Description = bufferme.GetString("Profile_Description");
		if(bufferme.HasKey("Profile_Email"))
			newDetails.Email = bufferme.GetString("Profile_Email");
		if(bufferme.HasKey("Profile_FacebookId"))
			newDetails.FacebookId =bufferme.GetString("Profile_FacebookId");
		if(bufferme.HasKey("Profile_FirstName"))
			newDetails.FirstName = bufferme.GetString("Profile_FirstName");
		if(bufferme.HasKey("Profile_GamesCreated"))
			newDetails.GamesCreated=bufferme.GetInt("Profile_GamesCreated",0);
		if(bufferme.HasKey("Profile_GenderCode"))
			newDetails.GenderCode = bufferme.GetString("Profile_GenderCode");
		if(bufferme.HasKey("Profile_Id"))
			newDetails.Id = new Guid(bufferme.GetString("Profile_Id"));
		if(bufferme.HasKey("Profile_IsAdmin"))
			newDetails.IsAdmin = Convert.ToBoolean(bufferme.GetString("Profile_IsAdmin"));
		if(bufferme.HasKey("Profile_IsEmailConfirmed"))
			newDetails.IsEmailConfirmed = Convert.ToBoolean(bufferme.GetString("Profile_IsEmailConfirmed"));
		if(bufferme.HasKey("Profile_LanguageCode"))
			newDetails.LanguageCode = bufferme.GetString("Profile_LanguageCode");
		if(bufferme.HasKey("Profile_LastLoggedIn"))
			newDetails.LastLoggedIn = Convert.ToDateTime(bufferme.GetString("Profile_LastLoggedIn"));
		if(bufferme.HasKey("Profile_LastName"))
			newDetails.LastName = bufferme.GetString("Profile_LastName");
		if(bufferme.HasKey("Profile_PropertyBag"))
			newDetails.PropertyBag = bufferme.GetString("Profile_PropertyBag");
		if(bufferme.HasKey("Profile_TotalScore"))
			newDetails.TotalScore=bufferme.GetInt("Profile_TotalScore",0);
		return newDetails;
	}
	
	public static void SetUiVisible(RectTransform rectTransform,bool enabled)
	{
		var childrenImages=rectTransform.GetComponentsInChildren<Image>();
		foreach(var childImage in childrenImages)
			childImage.enabled=enabled;
		
		var childrenText=rectTransform.GetComponentsInChildren<Text>();
		foreach(var childText in childrenText)
			childText.enabled=enabled;
	}
	
	public static void ClearHTTPCache()
	{
		if (Directory.Exists (Application.persistentDataPath + "/HTTPCache/")) {
			DirectoryInfo dir = new DirectoryInfo (Application.persistentDataPath + "/HTTPCache/");
		
			foreach (FileInfo file in dir.GetFiles()) {
					file.Delete();
			}
		}
	}
	
	public static Texture2D LoadTexture(string path) 
	{
		return texturestack.LoadTextureStackFile(path, true);
	}
	
	
	public static void SetTextureOnGameObject(GameObject go,Texture2D texture)
	{
		if (go == null || texture == null) 
		{
			Debug.Log("error setting texture in object");
			return;
		}
		if(go.GetComponent<Renderer>()) {
			go.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		}
		if(go.GetComponent<Image>()) {
			go.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2());
		}
	}
	
	public static bool LoadThemeImageInObject(string filename, Image image)
	{ 
		if (File.Exists (overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir, filename))) {
						string path = overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir, filename); 
						Texture2D texture = texturestack.LoadTextureStackFile (path, true);
						image.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 ());
						return true;
				} else {
						return false;
				}
	}

	public static bool LoadSpecificImageInObject(string filename, Image image)
	{
		
		if (File.Exists (filename)) {
			Texture2D texture = texturestack.LoadTextureStackFile (filename, true);
			image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width,texture.height), Vector2.zero);
			return true;
		} else {
			return false;
		}
	}
	public static bool LoadChallengeImageInObject(string filename, Image image)
	{
			
		string path = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/"  +  MyExtensions.SelectSingleNode_InnterText( overallinterface.challenge, "ChallengeImage",string.Empty);
		path = path.Replace ("\\","/");
		path = overallinterface.MakeSureExistingDirectoryMatchesPath (path);
		if (File.Exists (path)) {
						Texture2D texture = texturestack.LoadTextureStackFile (path, true);
						image.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);
						return true;
				} else {
						return false;
				}
	}

	public static bool LoadChallengeTextureInObject(string filename, GameObject obj, int challengeid = -1)
	{
		string path = overallinterface.GetRightImageFile (StaticHelper.GetCurrentChallengeDirFromStoryBoardImage (challengeid) + "ChallengeImage.jpg", filename);
		Texture2D texture = texturestack.LoadTextureStackFile (path,true);
		if (texture == null) 
		{

			return false;
		}
		StaticHelper.SetTextureOnGameObject(obj,texture);
		return true;

	}

	public static Texture2D LoadChallengeTextureInTexture(string filename)
	{
		string path = overallinterface.GetRightImageFile (StaticHelper.GetCurrentChallengeDirFromStoryBoardImage () + "ChallengeImage.jpg", filename);
		path = overallinterface.MakeSureExistingDirectoryMatchesPath (path);
		Texture2D texture = texturestack.LoadTextureStackFile (path,true);

		return texture;
		
	}
	
	public static bool LoadGameImageInObject(string filename, Image image)
	{
		string path = overallinterface.GetRightImageFile (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir , filename);
		if (File.Exists (path)) {
						Texture2D texture = texturestack.LoadTextureStackFile (path, true);
						image.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);
						return true;
				} else {
						return false;
				}
	}
	
	public static string GetRightSoundFile(string path, string filename)
	{
		string temppath = path.Replace ("/" + filename, string.Empty);
		while (temppath != (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME)) {
			path = temppath + "/" + filename + ".mp3";
			if(!File.Exists(path))
			{
				path=path.Replace(".mp3",".wav");
			}
			if (File.Exists(path)) {
				return path;
			} else {
				temppath = temppath.Substring(0,temppath.LastIndexOf("/"));
			}
		}
		return string.Empty;

	}
	//for "pages/storyboardimage adres"
	public static string GetCurrentChallengeDirFromStoryBoardImage(int chalid = -1)
	{
		string FindPathImage= null;
		XmlNode temp = overallinterface.challenge;
		if (chalid != -1) {
						temp = overallinterface.FillInNodeFromChallengeNr (chalid);
				}
		foreach (string tE in xmlkeytesting) {
			string foundpath = MyExtensions.SelectSingleNode_InnterText (temp, tE, null);
			if(foundpath != null)
			{
				foundpath = foundpath.Replace("\\","/");
				if(foundpath.ToLower().Contains(overallinterface.CHALLENGMAPFOLDERNAME.ToLower())) 
				{
					if(foundpath.Contains("Challenges") )
					{
						FindPathImage = foundpath;
						break;
					}
					else
					{
						FindPathImage = foundpath;
					}
				}
			}
			
		}
		//only take the Dir.
		if (FindPathImage != null) {
			//cut off last part of path, this is the filename
			FindPathImage = FindPathImage.Substring (0, FindPathImage.LastIndexOf ("/"));
			//used just for safety, the earlier steps already filter it.
			//this part will filter all pages out of the path.
			for (int xx = 0; xx < 10; xx++) {
				FindPathImage = FindPathImage.Replace ("_IntroStoryBoard/Page" + xx, string.Empty);
			}
			//cut off those parts as well.
			FindPathImage = FindPathImage.Replace ("ChallengeMapButtonLocked.png", string.Empty);
			FindPathImage = FindPathImage.Replace ("ChallengeMapButtonUnLocked.png", string.Empty);
			FindPathImage = FindPathImage.Replace ("ChallengeMapButtonDone.png", string.Empty);
			//requires a complete 'path' get it back, make sure to add the persistent path.
			FindPathImage = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + FindPathImage + "/";
			FindPathImage = overallinterface.MakeSureExistingDirectoryMatchesPath(FindPathImage);
			if (Directory.Exists (FindPathImage)) {
				return FindPathImage;
			} else {
				FindPathImage = null;
			}
		}

		return Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir;

	}

	public static void ChallengeEnd_Reward_TripSave_Score(bool was_a_win, bool addmyscore = true)
	{
		rewardScriptData newcreation = new rewardScriptData (was_a_win, false);
		rewardScript.dataToDisplay = newcreation;
				
		int score = 0;
		if (was_a_win) {
			bufferme.SetInt ("gamewon", 1);
			trip_portal.ChallengeSaveState (bufferme.GetInt ("current_challengenr", 0));
			score += overallinterface.Score_OnWin;
		} else {
			bufferme.SetInt ("gamefailed", 1);
			trip_portal.ChallengeSaveStateNotFinished (bufferme.GetInt ("current_challengenr", 0));
			score += overallinterface.Score_OnFail;
		}

		if (!addmyscore) {
						score = 0;
				}
		ScoresHelper.AddScore (score, false);
	}
	
	public static void RecursePrint(Transform thing, StringBuilder message, int indent)
	{
		message.AppendLine(new string(' ', indent * 3) + thing.name);
		for (var i = 0; i < thing.childCount; i++)
		{
			var child = thing.GetChild(i);
			RecursePrint(child, message, indent + 1);
		}
	}
	
	public static void ShuffleChildren(Transform trans)
	{
		int ccount = trans.childCount;
		for(int i = 0;i<ccount;i++)
		{
			trans.GetChild(i).SetSiblingIndex(UnityEngine.Random.Range(0,ccount));
		}
	}
	
	public static float EaseInOutValue(float linearValue)
	{
		return ((-Mathf.Cos(linearValue*Mathf.PI)+1)/2.0f);
	}
	
	public static float lerp(float a,float b,float percent)
	{
		return ((a) + ((b)-(a))*percent);
	}
	
	public static Vector2 WorldScreenSize()
	{
		var TopLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);
		var BottomRight = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height,0));
		return BottomRight - TopLeft;
	}

	public static Sprite SpriteFromTexture(Texture2D texture)
	{
		return Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f, 0.5f));
	}

	public static void DownloadGame(checkinternet internet,GameObject downloadItem, bool OnlyPlay)
	{
		
		float totalneededspace = game_loader.neededspace + (20.0f*1024); //in KB  + 20 MB
		float currentfreespace = DiskSpace.FreeSpace(); 
		if (totalneededspace < currentfreespace)
		{
			bufferme.DeleteKey("gameoverdisplay");
			Directory.CreateDirectory (Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode"));
			playerstats.CreateUniqueId(); 
			GameObject downloader = GameObject.Instantiate(downloadItem);
			downloader.transform.SetParent(overallinterface.GetOver().transform);
			downloader.GetComponent<DownloadAndDecompress>().TriggerDownload(OnlyPlay);
		}
		else
		{
			string labeltext = localization.GetTextWithKey ("WARNINGTITLE_ALERT",false);
			string warningtext = localization.GetTextWithKey ("WARNINGTEXT_OUTOFMEMORY",false) + "  " + totalneededspace + "-" + currentfreespace;
			NativeToolkit.ShowAlert (labeltext, warningtext, DialogFinished, "Ok");
		}

	}

    private static void DialogFinished(bool result)
    {
    }
    public static void PlayGame(string GameId, string languageCode, GameObject gameObject)
	{
		GameDetailsManager gameDetailsManager = GameObject.FindObjectOfType <GameDetailsManager>(); 
		if (gameDetailsManager != null) 
		{
			gameDetailsManager.GetGameStatus(GameId,languageCode);
		}
		
		AutoPlay = false;
		var TargetScene = "game_intro";

		if (!bufferme.HasKey ("notificationstest")) 
	    {
			bufferme.SetInt("notificationstest",1);
			bufferme.Save();
			NotificationsManager.Clear();
	    }

		overallinterface oInterface = overallinterface.GetOver().GetComponent<overallinterface>();
		if (TargetScene != overallinterface.loadedLevelname ()) 
		{
			logger.LogText("Play button pressed game : " + GameId, 0);
			bufferme.SetString("gamestarted_reboot", GameId);
			GoogleAnalytics.GA_GameStarted(GameId);
			if (gameObject != null && gameObject.name.Contains("continue_")) {
						overallinterface.continue_skip_intro = true;
					
				}
				
			bufferme.DeleteKey ("comingfromgamedetails");
			bufferme.SetString ("current_gamecode", GameId);
			bufferme.SetInt ("forcedscalerglobalmap", StaticHelper.CalculateZoomOnDistanceBetweenChallenges());
			bufferme.Save ();
			overallinterface.LoadRealGameDetails ();
			bool noLocationGame = overallinterface.NoLocation;
			if (!noLocationGame)
			{
				bool allNoLocation = true;
				foreach (XmlNode crroute in overallinterface.challengeroutes) {
					foreach (XmlNode child in crroute.SelectSingleNode ( "Challenges")) {
						var nolocex = overallinterface.GetMyValueFromRootNode ("NoLocation", child);
						if(nolocex != "true")
						{
							allNoLocation = false;
							break;
						}
					}
					if(!allNoLocation)
					{
						break;
					}
				}
				noLocationGame = allNoLocation;
			}
			if(noLocationGame)
			{
				if (bufferme.HasKey ("location_activated")) {
					Input.location.Stop();
				}
			}
			else
			{
				overallinterface.DisplayPopup ("Input.location.Start StaticHelper",GameId);
				Input.location.Start(3.0f, 3.0f);
				bufferme.SetInt("Location_requested",1);
				bufferme.SetInt ("location_activated", 1);
			}
			string languageCodeTemp = overallinterface.GetMyValueFromRootNode("LanguageCode", null);
			bufferme.SetString ("current_languagecode", languageCodeTemp);
			playerstats.CreateUniqueId (); 
			bufferme.Save ();
			overallinterface.LoadRealGameDetails (); 
			playerstats.LogGameStartTime (bufferme.GetString ("current_gamecode"), bufferme.GetString ("current_languagecode"), bufferme.GetString ("current_userid"));
			overallinterface.FillInChallengeNodeFromChallengeNr (-1);
			AutoPlay = false;
			overallinterface.IamInAGame = true;
			if (overallinterface.continue_skip_intro)
			{
				overallinterface.continue_skip_intro = false;
				gamelistwebview.Goto_gameloader_AddSceneToStack();
				oInterface.AddSceneToStack("game_intro");
				overallinterface.IamInAGame = true;
				cheatbuttons.CheatActivation = false;
				if(!overallinterface.geomap)
				{
					oInterface.OpenScene("game_challengemap");	
				}
				else
				{
					oInterface.OpenScene("game_gps_globalmap");
				}
			}
			else
			{
				oInterface.OpenNextScene(TargetScene, string.Empty); 
			}
		}
	}
	
	public static int CalculateZoomOnDistanceBetweenChallenges()    
	{
		double lat;
		double lon;
		int currentnumber = bufferme.GetInt("current_challengenr",0);
		overallinterface.LoadRealGameDetails();
		locWGS84[] geodata = new locWGS84[100];
		int cgeocount = 0;

		if (bufferme.GetString("tilemap_startlocation") == string.Empty || overallinterface.NoLocation)
		{
			return overallinterface.MaxZoomLevel;
		}

		// ADD START 
		string Pos = bufferme.GetString("tilemap_startlocation");
		string[] Temp = Pos.Split (new char[]{ ',' });
		float lat1;
		float.TryParse(Temp [0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat1);
		geodata[cgeocount].Latitude = lat1;
		float.TryParse(Temp [1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat1);
		geodata[cgeocount].Longitude = lat1;
		cgeocount++;
		// ADD END
		foreach(System.Xml.XmlNode crroute in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode child in crroute.SelectSingleNode( "Challenges")) 
			{
				var cl = overallinterface.GetMyValueFromRootNode("Location",child);
				if (cl!= string.Empty )
				{
					var crloc = cl.Split(new char[]{','});
					float tempflt;
					if (cgeocount >= geodata.Length) Array.Resize(ref geodata, geodata.Length * 2);
					float.TryParse(crloc[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tempflt);
					geodata[cgeocount].Latitude = tempflt;
					float.TryParse(crloc[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tempflt);
					geodata[cgeocount].Longitude = tempflt;
					cgeocount++;
				}
			}
		}
		double maxdistance = 0; 
		lat = 0;
		lon = 0;
	
		double lat1now=0,lon1now=0,lat2now=0,lon2now=0;

		for (int i = 0; i< cgeocount;i++) {
			if(i == 0) 
			{
				lat1now = geodata[i].Latitude;
				lon1now = geodata[i].Longitude;
				lat2now = lat1now;
				lon2now = lon1now;
			}
			 lat += geodata[i].Latitude;
			 lon += geodata[i].Longitude;

			 for (int j = i +1; j< cgeocount;j++) {
								
				locWGS84 geodata1 = geodata[i];
				locWGS84 geodata2 = geodata[j];
				double distance = button_play_loader.GeoDistance(geodata[i],geodata[j]);
				if(distance > maxdistance)
				{
					maxdistance = distance;
					lat1now = geodata1.Latitude;
					lon1now = geodata1.Longitude;
					lat2now = geodata2.Latitude;
					lon2now = geodata2.Longitude;
				}
				
			}
			
		}
		lat = (lat1now+lat2now)/2;
		lat +=0.004;
		lon = (lon1now+lon2now)/2;
		double maxwindowsize = 6000;
		for(int i = 2; i< overallinterface.MaxZoomLevel ; i++)
		{
			if(maxdistance <= maxwindowsize && maxdistance >  (maxwindowsize/2) )
			{
				return i; 
			}
			maxwindowsize/=2;
		}
		return overallinterface.MaxZoomLevel; 
	}

	public static bool CanShowSuggestions()
	{
		if (BrandData.SuggestionsPage == false) 
		{
			return false;
				}

		string path = Application.persistentDataPath + "/" + bufferme.GetString ("current_gamecode") + "/Suggestions.txt";
		if(File.Exists(path) == false)
		{
			return false;
		}



		return true;
	}
	//Edits by facebook function - Data User Saving
	/// <summary>
	/// Clear user data when logout button is pressed in editprofile
	/// </summary>
	public static void ClearUserData()
	{
		bufferme.DeleteKey("Profile_AmmountOfGamesFinished");
		bufferme.DeleteKey("Profile_Birthdate");
		bufferme.DeleteKey("Profile_City");
		bufferme.DeleteKey("Profile_Country");
		bufferme.DeleteKey("Profile_CreationDate");
		bufferme.DeleteKey("Profile_Description");
		bufferme.DeleteKey("Profile_Email");
		bufferme.DeleteKey("Profile_FacebookId");
		bufferme.DeleteKey("Profile_FirstName");
		bufferme.DeleteKey("Profile_GamesCreated");
		bufferme.DeleteKey("Profile_GenderCode");
		bufferme.DeleteKey("Profile_Id");
		bufferme.DeleteKey("Profile_IsAdmin");
		bufferme.DeleteKey("Profile_IsEmailConfirmed");
		bufferme.DeleteKey("Profile_LanguageCode");
		bufferme.DeleteKey("Profile_LastLoggedIn");
		bufferme.DeleteKey("Profile_LastName");
		bufferme.DeleteKey("Profile_PropertyBag");
		bufferme.DeleteKey("Profile_TotalScore");
		CurrentUserDetails = null;
	}
	
	public static void AutoPlayGame (Guid ID,string languagecode, GameObject downloadItem)
	{	
		GameObject over = overallinterface.GetOver();
		var internet = over.GetComponent<checkinternet>();

		bool exists = false;
		bufferme.SetString ("current_gamecode", ID.ToString());
		GlobalAnalytics.LogEvent ("Suggestion_game_click", "game clicked in suggestion pages : ame Id in data", bufferme.GetString ("current_gamecode"));
		if (!string.IsNullOrEmpty (languagecode)) {
				bufferme.SetString ("current_languagecode", languagecode);
		} else {
				bufferme.SetString ("current_languagecode", string.Empty);
		} 

		overallinterface._CURRENTGAME = ID.ToString ();
		if (Directory.Exists (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + bufferme.GetString ("current_gamecode"))) {
			exists = true;
		}
		if(!AutoPlay)
		{
			AutoPlay=true;
			bufferme.SetInt(ID.ToString() + "autoplay",1);
			AutoPlayguid = ID.ToString();
			AutoPlayLanguageCode = languagecode;
		}

		string path = Application.persistentDataPath + "/" + ID.ToString() + "/" + ID.ToString();
		if (Directory.Exists (path)) {
				bufferme.Save ();
				StaticHelper.PlayGame (bufferme.GetString ("current_gamecode"),bufferme.GetString ("current_languagecode"), null);
		} 
		else if (internet.connected) 
		{
			DownloadGame (internet, downloadItem, exists);
		} 
		else 
		{
			overallinterface.ShowInternetError("AutoPlayGame !internet.connected " + path + ":notexists");
			RefreshStatus (ID.ToString ());
		}
	}
	
	public static void RefreshStatus(string ID)
	{
		GameObject refreshscript = GameObject.Find ("GameListScriptHolder");
		if (refreshscript != null) {
			refreshscript.GetComponent<GameDetailsManager> ().GetGameStatus (ID,null);
		}
	}

	
	private static void OnConfirmClicked (bool value)
	{
		
		if (!value)
		{
			GameObject gObject = GameObject.Find ("eog_leaderboard");
			eog_leaderboard EOG_LB = gObject.GetComponent<eog_leaderboard> ();
			
			EOG_LB.QuitScene();
		}
	}

	public static bool GetGameDetailsBool(string parametername,string gameId, string secondparametername = "")
	{
		if (File.Exists (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt")) {
						string gameDetails = File.ReadAllText (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt");
						IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (gameDetails);
						if (dict [parametername] != null) {
								return (bool)dict[parametername]; 
						}
						else
						{
							if(secondparametername != string.Empty)
							{
								if (dict [secondparametername] != null) {
									return (bool)dict[secondparametername]; 
								}
							}
						}

		}
		return false;
	}
	public static string GetGameDetailsString(string parametername,string gameId)
	{
		if (File.Exists (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt")) {
			string gameDetails = File.ReadAllText (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt");
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (gameDetails);
			return (string)dict[parametername]; 
		}	
		return string.Empty;
	}

	public static long GetGameDetailsValue(string parametername,string gameId)
	{
		if (File.Exists (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt")) {
			string gameDetails = File.ReadAllText (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt");
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (gameDetails);			
			return (long)dict[parametername]; 
		}
		return 0;
	}

	public static IDictionary GetGameDetailsIDictionary(string parametername,string gameId)
	{
		if (File.Exists (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt")) {
			string gameDetails = File.ReadAllText (Application.persistentDataPath + "/" + gameId + "/gamedetails.txt");
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (gameDetails);
			return (IDictionary)dict [parametername]; 
		}
		return null;
	}

	public static string GetGameDetailsAuthorId(string gameId)
	{
		IDictionary author = GetGameDetailsIDictionary ("Author", gameId);
		if (author == null)
						return string.Empty;
		return (string)author ["Id"];
	}

	public static string GetGameDetailsAuthorName(string gameId)
	{
		IDictionary author = GetGameDetailsIDictionary ("Author", gameId);
		if (author == null)
						return string.Empty;
		string AuhtorFirstName = string.Empty;
		string AuhtorLastName = string.Empty;
		if (author ["FirstName"] != null) {
						AuhtorFirstName = (string)author ["FirstName"];
				}
		if (author ["LastName"] != null) {
						AuhtorLastName = (string)author ["LastName"];
				}
		
		if (AuhtorFirstName.Length > 0) {
				char firstLetter = AuhtorFirstName [0];
				AuhtorFirstName = AuhtorFirstName.Substring (1, (AuhtorFirstName.Length - 1));
				string temp = string.Empty + firstLetter;
				AuhtorFirstName = temp.ToUpper () + AuhtorFirstName;
						}
				
		if (AuhtorLastName.Length > 0) {
						char firstLetter = AuhtorLastName [0];
						AuhtorLastName = AuhtorLastName.Substring (1, (AuhtorLastName.Length - 1));
						string temp = string.Empty + firstLetter;
						AuhtorLastName = temp.ToUpper () + AuhtorLastName;
				}
						return AuhtorFirstName + " " + AuhtorLastName;
	}

	public static void SaveAuthorFileToJson(string ID,string revision)
	{
		string AuthorImagePath = Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + ID + "_" + revision + "_author.jpg";
		if (!File.Exists (AuthorImagePath)) {
						return;
				}

		string ThumpImagePath = Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + ID + "_" + revision  + ".jpg";
		if (!File.Exists (ThumpImagePath)) {
			return;
		}
		string gameJsonPath = Application.persistentDataPath + "/" + ID + "/gamedetails.txt";
		if (!File.Exists (gameJsonPath)) {
						return;
				}
		string gameDetails = File.ReadAllText (gameJsonPath);
		IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (gameDetails);
		IDictionary author = (IDictionary)dict ["Author"];
		List<object> authorImageUris = (List<object>)author ["ImageUris"];
		IDictionary authorImageUri = (IDictionary)authorImageUris [0];
		string authorImageUriUri = (string)authorImageUri ["Uri"];
		
		List<object> ImageUris = (List<object>)dict ["ImageUris"];
		IDictionary imageUri = (IDictionary)ImageUris [1];
		string imageUriUri = (string)imageUri ["Uri"];
		//replace facebookurim with localpath
		
		gameDetails = gameDetails.Replace (authorImageUriUri, AuthorImagePath);
		gameDetails = gameDetails.Replace (imageUriUri , ThumpImagePath);
		File.WriteAllText (gameJsonPath, gameDetails);		
	}
		
	public static void DownloadImage(IDictionary details,GameObject gameImageDownlaoder)
	{ 
		
		string id = (string)details ["Id"];
		string revision;
		int Revision = (int)((long)details ["LatestRevision"]);
		revision = Revision.ToString();
		//thumb image
		List<object> ImageUris = (List<object>)details ["ImageUris"];
		IDictionary imageUri = (IDictionary)ImageUris [1];
		string thumbUri = (string)imageUri ["Uri"];
		GameObject imageDownloader = GameObject.Instantiate(gameImageDownlaoder);
		imageDownloader.transform.SetParent(overallinterface.GetOver().transform);
		imageDownloader.GetComponent<DetailsImageDownloaderManager>().DownloadImage(id,revision,thumbUri,false);
		
		
		//author image
		IDictionary author = (IDictionary)details ["Author"];
		List<object> authorImageUris = (List<object>)author ["ImageUris"];
		IDictionary authorImageUri = (IDictionary)authorImageUris [0];
		string authorImageUriUri = (string)authorImageUri ["Uri"];
		GameObject imageDownloaderAuthor = GameObject.Instantiate(gameImageDownlaoder);
		imageDownloaderAuthor.transform.SetParent(overallinterface.GetOver().transform);
		imageDownloaderAuthor.GetComponent<DetailsImageDownloaderManager>().DownloadImage(id,revision,authorImageUriUri,true);
	}
	
	//#09/07/2015###
	public static bool GetiOSPermissions() 
	{
		return true;
	}

	//#09/07/2015###
	public static bool HasCameraPermissions()
	{
		AndroidJavaClass nativeClass = new AndroidJavaClass("com.yusufolokoba.natcam.NatCam");
				return nativeClass.CallStatic<bool>("checkPermissions");
	}

	public static string IsGameInGameList(string gameid)
	{
		string filepath = Application.persistentDataPath + "/fgl.dat";
		if (File.Exists (filepath) == false) {
			return string.Empty;
		}

		string LocalsDataString = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
		List<object> LocalMainList = (List<object>)MiniJSON.Json.Deserialize (LocalsDataString);
		foreach( object LocalsGameList in LocalMainList) 
		{				
			IDictionary LocalsGame = (IDictionary)LocalsGameList;
			if ((string)LocalsGame ["Id"] == gameid) {
				return (string)LocalsGame  ["Name"];
			} 

		}
		return string.Empty;
	}
}
