/*
 * Loads the brand settings once, in Awake, from the BrandData text resource and copies them into
 * static fields that the rest of the app reads without holding an instance. A key that is checked
 * for null is optional, and when it is absent the field keeps its default. A key that is read
 * without a check must be present. Colours go through overallinterface.DeductColor, text flags
 * become bools, and embedded games are collected into parallel arrays. GameSummaryCall and
 * GetThemeColor are static lookups, and GameSummaryCall depends only on gamelisttype.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System;

public class BrandData : MonoBehaviour {

	public static GameListMenuType gamelisttype = GameListMenuType.NearbyPopular;

	public static Color gamelistbgcolor = new Color (148f/255f, 148f/255f, 148f/255f,1f);

	public static Color gamelisttextcolor = new Color (148f/255f, 148f/255f, 148f/255f,1f);

	public static bool RemoveUnlockButton = false;

	public static bool NoLocation = false;

	public static bool DisplayTargetName = false;

	public static bool statistics = true;

	public static bool ResetButton = false;

	public static bool BlinkStartButtonAllowed = true;

	public static bool StoryBoardLeftAvatar = true;

	public static bool GameListSearch = true;

	public static bool AvatarMask = true;

	public static int StoryBoardAvatarSize = 0;



	public static float DistanceTrigger = 20;

	public static string login = "";

	public static string password = "";

	public static bool disclaimer = false;

	public static bool SuggestionsPage = true;

	public static Color bgcolor;

	public static Color fontcolor;

	public static Color greencolor;

	public static Color bluecolor;

	public static string Google = "";

	public static string Termsandconditions = "";

	public static Color normalbuttontextcolor;

	public static Color unselectedbuttontextcolor;

	public static Color GamelistTitlebarcolor;

	public class PlayerSettings{

		public string CompanyName{ get; set;}
		public string ProductName{ get; set;}
		public string IosBundleIdentifier{ get; set;}
		public string AndroidBundleIdentifier{ get; set;}
		public string versionnr{ get; set;}
		public string buildnr{ get; set;}

	}

	public static string ProductName = "Taltano";

	public static PlayerSettings playerSettings;

	public static string BrandPreciseName = "Taltano";

	public static string BrandId = "00000000-0000-0000-0000-000000000000";

	/// <summary>
	/// These stay null when the settings have no embeddedgame0 key. Otherwise all three arrays have
	/// the same length, and position i describes the same game in each.
	/// </summary>
	public static string[] EmbeddedGames = null;

	public static int[] EmbeddedGamesVersions = null;

	public static int[] LocalGamesVersions = null;

	public static string EmbeddedLanguageCode = "en";

	public static string AutoStartGame = "";

	public static string FaceBookId = "";

	public static string ItunesLink = "https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?type=Purple+Software&id=YOUR_APP_ID&mt=8&o=i";
	public static string ItunesLinkUpdate = "https://userpub.itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftwareUpdate?id=YOUR_APP_ID&mt=8";
	public static string AppUrl = "http://www.app.example";

	public static string GoogleKey = "";

	public static bool FacebookLoginOnly = false;

	public static int LoadingLogoYShift = 0;

	public static int LoadingLoaderbarYShift = 0;

	public static float LoadingLogoScale = 1f;

	public static float LoginLogoScale = 1f;


	/// <summary>
	/// Anything that reads these statics before this Awake runs, such as LoadBrandColor in its own
	/// Awake, gets the field defaults, so script order matters.
	/// </summary>
	private void Awake()
	{


		gamelisttype = GameListMenuType.NearbyPopular;

		TextAsset myjson = (TextAsset)Resources.Load ("BrandData");
		// MiniJSON returns objects as dictionaries, and reading one through IDictionary gives null
		// for a missing key instead of throwing, which every null check below relies on.
		var dataAsJson = Json.Deserialize (myjson.text) as IDictionary;

		bgcolor = overallinterface.DeductColor((string)dataAsJson["BackgroundColor"]);
		// The title bar follows the background colour unless GamelistTitlebarcolor overrides it
		// further down.
		BrandData.GamelistTitlebarcolor = bgcolor;
		fontcolor = overallinterface.DeductColor((string)dataAsJson["BrandBackgroundTextColor"]);



		// The playerSettings block is required: it is dereferenced without a check, so a missing
		// block throws here and stops the rest of Awake.
		IDictionary values =(IDictionary) dataAsJson["playerSettings"];

		BrandData.PlayerSettings mydata = new BrandData.PlayerSettings();

		mydata.AndroidBundleIdentifier = (string)values["AndroidBundleIdentifier"];
		mydata.buildnr = (string)values["buildnr"];
		mydata.CompanyName = (string)values["CompanyName"];
		mydata.IosBundleIdentifier = (string)values["IosBundleIdentifier"];
		mydata.ProductName = (string)values["ProductName"];
		// The version comes from the build, not from the settings file.
		mydata.versionnr = UnityEngine.Application.version;

		playerSettings = mydata;

		IDictionary valuesForAppName = (IDictionary)dataAsJson["playerSettings"];


		if (valuesForAppName["ProductName"] != null) {

			ProductName = (string)valuesForAppName["ProductName"];
		}



		if (dataAsJson["embeddedlanguagecode"] != null) {

			EmbeddedLanguageCode = (string)dataAsJson["embeddedlanguagecode"];
		}


		//for using mutiple language on single binaries.
		if (EmbeddedLanguageCode.Contains (",")) {

			string[] languageCodes = EmbeddedLanguageCode.Split (',');
			EmbeddedLanguageCode = languageCodes [0];

			string deviceCode = "en";

			// Only these system languages map to a code; every other one is treated as "en".
			switch (Application.systemLanguage) {

			case SystemLanguage.French:
				deviceCode = "fr";
				break;

			case SystemLanguage.German:
				deviceCode = "de";
				break;

			case SystemLanguage.Dutch:
				deviceCode = "nl";
				break;

			case SystemLanguage.ChineseTraditional:
				deviceCode = "zh";
				break;

			case SystemLanguage.ChineseSimplified:
				deviceCode = "zh";
				break;

			case SystemLanguage.Chinese:
				deviceCode = "zh";
				break;

			case SystemLanguage.Spanish:
				deviceCode = "es";
				break;

			case SystemLanguage.Italian:
				deviceCode = "it";
				break;

			case SystemLanguage.Russian:
				deviceCode = "ru";
				break;

			default:
				deviceCode = "en";
				break;
			}


			for (int i = 0; i < languageCodes.Length; i++) {

				if (languageCodes [i] == deviceCode) {

					EmbeddedLanguageCode = deviceCode;

				}

			}

		}



		int count = 0;

		// Counts consecutive keys embeddedgame0, embeddedgame1 and so on, and stops at the first
		// gap. Example: with embeddedgame0, embeddedgame1 and embeddedgame3 present, count is 2
		// and embeddedgame3 is ignored.
		while (dataAsJson ["embeddedgame" + count] != null) {
			count++;
		}

		if (count != 0) {

			EmbeddedGames = new string[count];
			EmbeddedGamesVersions = new int[count];
			LocalGamesVersions = new int[count];
		}

		for (int i = 0; i < count; i++) {

			if (dataAsJson ["embeddedgame" + i] != null) {

				EmbeddedGames [i] = (string)dataAsJson ["embeddedgame" + i];
				// -1 marks a version that is not yet known.
				EmbeddedGamesVersions [i] = -1;
				LocalGamesVersions [i] = -1;
			}

		}


		if (dataAsJson ["FaceBook"] != null) {

			FaceBookId = (string)dataAsJson ["FaceBook"];

		}

		if (dataAsJson ["AutoStartGame"] != null) {

			AutoStartGame = (string)dataAsJson ["AutoStartGame"];

		}


		if (dataAsJson ["BrandId"] != null) {

			BrandId = (string)dataAsJson ["BrandId"];

		}

		if (dataAsJson ["LoadingLogoScale"] != null) {

			// MiniJSON reads numbers with a decimal point as double and whole numbers as Int64.
			// This cast therefore needs the value written as 1.0, not 1, while the Int64 casts
			// further on need whole numbers.
			LoadingLogoScale = (float)(double)dataAsJson ["LoadingLogoScale"];

		}

		if (dataAsJson ["LoginLogoScale"] != null) {

			LoginLogoScale = (float)(double)dataAsJson ["LoginLogoScale"];

		}

		if (dataAsJson ["LoadingLogoYShift"] != null) {

			LoadingLogoYShift = (int)(Int64)dataAsJson ["LoadingLogoYShift"];

		}

		if (dataAsJson ["LoadingLoaderbarYShift"] != null) {

			LoadingLoaderbarYShift = (int)(Int64)dataAsJson ["LoadingLoaderbarYShift"];

		}



		if (dataAsJson ["FacebookLoginOnly"] != null) {
			// Flags are JSON strings, and only the exact text "true" turns this group on, so
			// "True" counts as off. A bare JSON true fails the string cast and throws.
			if ((string)dataAsJson ["FacebookLoginOnly"] == "true") {
				FacebookLoginOnly = true;
			} else {
				FacebookLoginOnly = false;
			}
		}


		if (dataAsJson ["prod_blob_link"] != null) {

			checkinternet.prod_blob_link = (string)dataAsJson ["prod_blob_link"];
		}

		if (dataAsJson ["test_blob_link"] != null) {

			checkinternet.test_blob_link = (string)dataAsJson ["test_blob_link"];
		}

		if (dataAsJson ["GamelistTitlebarcolor"] != null) {

			BrandData.GamelistTitlebarcolor = overallinterface.DeductColor((string)dataAsJson ["GamelistTitlebarcolor"]);
		}





		if (dataAsJson ["RemoveUnlockButton"] != null) {

			if ((string)dataAsJson ["RemoveUnlockButton"] == "true") {

				RemoveUnlockButton = true;
			} else {
				RemoveUnlockButton = false;
			}
		}



		if (dataAsJson ["SuggestionsPage"] != null) {

			if ((string)dataAsJson ["SuggestionsPage"] == "true") {

				SuggestionsPage = true;

			} else {


				SuggestionsPage = false;
			}

		

		}

		if (dataAsJson ["Disclaimer"] != null) {

			if ((string)dataAsJson ["Disclaimer"] == "true") {

				disclaimer = true;

			} else {

				disclaimer = false;

			}

		}

		if (dataAsJson ["NoLocation"] != null) {

			if ((string)dataAsJson ["NoLocation"] == "true") {

				NoLocation = true;

			} else {

				NoLocation = false;

			}
		}


		if (dataAsJson ["AvatarMask"] != null) {

			if ((string)dataAsJson ["AvatarMask"] == "true") {

				AvatarMask = true;

			} else {

				AvatarMask = false;

			}
		}


		if (dataAsJson ["ResetButton"] != null) {

			if ((string)dataAsJson ["ResetButton"] == "true") {

				ResetButton = true;

			} else {

				ResetButton = false;

			}
		}


		if (dataAsJson ["DisplayTargetName"] != null) {

			if ((string)dataAsJson ["DisplayTargetName"] == "true") {

				DisplayTargetName = true;

			} else {

				DisplayTargetName = false;

			}
		}




		if (dataAsJson ["GameListSearch"] != null) {

			// This group works the other way round: it is on by default, and only the exact text
			// "false" turns it off, so "False" leaves it on.
			if ((string)dataAsJson ["GameListSearch"] == "false") {

				GameListSearch = false;

			} else {

				GameListSearch = true;

			}
		}

		if (dataAsJson ["StoryBoardLeftAvatar"] != null) {

			if ((string)dataAsJson ["StoryBoardLeftAvatar"] == "false") {

				StoryBoardLeftAvatar = false;

			} else {

				StoryBoardLeftAvatar = true;

			}
		}


		if (dataAsJson ["BlinkStartButtonAllowed"] != null) {

			if ((string)dataAsJson ["BlinkStartButtonAllowed"] == "false") {

				BlinkStartButtonAllowed = false;

			} else {

				BlinkStartButtonAllowed = true;

			}
		}

		if (dataAsJson ["StoryBoardAvatarSize"] != null) {

			StoryBoardAvatarSize = (int)(Int64)dataAsJson ["StoryBoardAvatarSize"];
		}
			

		if (dataAsJson ["ItunesLink"] != null) {

			ItunesLink = (string)dataAsJson ["ItunesLink"];     
		}

		if (dataAsJson ["ItunesLinkUpdate"] != null) {

			ItunesLinkUpdate = (string)dataAsJson ["ItunesLinkUpdate"];     
		}

		if (dataAsJson ["GoogleKey"] != null) {

			GoogleKey = (string)dataAsJson ["GoogleKey"];

			// The key is also stored in PlayerPrefs so that it persists across launches.
			PlayerPrefs.SetString ("GoogleKey", GoogleKey);
		}
		if (dataAsJson ["Login"] != null) {

			login = (string)dataAsJson ["Login"];
		}
		if (dataAsJson ["Password"] != null) {

			password = (string)dataAsJson ["Password"];
		}


		if (dataAsJson ["Termsandconditions"] != null) {

			Termsandconditions = (string)dataAsJson ["Termsandconditions"];     
		}
		if (dataAsJson ["Brand"] != null) {

			BrandPreciseName = (string)dataAsJson ["Brand"];
		}
		// The name is escaped whether or not the Brand key was present, so readers of
		// BrandPreciseName always get the URL-escaped form.
		BrandPreciseName = WWW.EscapeURL (BrandPreciseName);

		// PrimaryColor, SecondaryColor, Google and the two button text colours are read without
		// null checks.
		greencolor = overallinterface.DeductColor((string)dataAsJson["PrimaryColor"]);

		bluecolor = overallinterface.DeductColor((string)dataAsJson["SecondaryColor"]);

		if (dataAsJson ["GamelistBGColor"] != null) {

			gamelistbgcolor = overallinterface.DeductColor((string)dataAsJson["GamelistBGColor"]);

		}

		Google = (string)dataAsJson["Google"];

		normalbuttontextcolor = overallinterface.DeductColor((string)dataAsJson["Normalbuttontextcolor"]);
		unselectedbuttontextcolor = overallinterface.DeductColor((string)dataAsJson["Unselectedbuttontextcolor"]);

		if (dataAsJson ["GamelistTitletextcolor"] != null) {

			gamelisttextcolor = overallinterface.DeductColor((string)dataAsJson["GamelistTitletextcolor"]);

		} else {

			// This falls back to the normal button text colour, which is why it must come after
			// normalbuttontextcolor is set.
			gamelisttextcolor = normalbuttontextcolor;
		}



		if (dataAsJson ["DistanceTrigger"] != null) {

			DistanceTrigger = (float)(double)dataAsJson ["DistanceTrigger"];

		}


	}

	/// <summary>
	/// Maps the list type and val to a request path. Under ProfessionalCommunity, val 0, 1 and 2
	/// select professional, community and applist. Any other val, and any other list type, gets
	/// "GameList/applist". Example: val 5 breaks out of the switch and returns applist.
	/// </summary>
	public static string GameSummaryCall(int val = 0){


		switch (BrandData.gamelisttype) {

		case GameListMenuType.NearbyPopular:

			return "GameList/applist";

		case GameListMenuType.ProfessionalCommunity:

			if( val == 0){

				return "GameList/professional";
			}

			if( val == 1){

				return "GameList/community";
			}

			if( val == 2){

				return "GameList/applist";
			}

			break;

		}

		return "GameList/applist";

	}


	/// <summary>
	/// The three names are matched exactly and read from overallinterface, not from the colours
	/// loaded in Awake.
	/// </summary>
	public static Color GetThemeColor(string key){

		if (key == "primary") {

			return overallinterface.PrimaryColor;

		}

		if (key == "secondary") {

			return overallinterface.SecondaryColor; 

		}

		if (key == "tertiary") {

			return overallinterface.TertiaryColor;

		}

		// Any other key, including null, is replaced here, so every unmatched name returns the
		// same root-node colour.
		key = "NrOfUnlockedHintsTextColor";

		return overallinterface.DeductColor(overallinterface.GetMyValueFromRootNode(key, null));

	}

}
