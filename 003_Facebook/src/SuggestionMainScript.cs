/*
 * Builds the suggestion screen from the current game's Suggestions.txt. It first saves the current
 * game and language codes so OnExit can restore them, and starts an upload through the server
 * connector if one exists. Each JSON entry supplies a name label, a cached thumbnail and an
 * optional prize end date, which are passed to the matching SuggestionScript slot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using MiniJSON;
using System;
public class SuggestionMainScript : MonoBehaviour
{

		public GameObject[] suggestions;

		public GameObject[] suggestionnames;

    public string originalGameId;
    public string originalGameLanguageCode;
	// Use this for initialization
	void Start ()
	{
        // These values are saved so that OnExit can write them back after the player leaves this
        // screen.
        originalGameId = bufferme.GetString("current_gamecode");
				originalGameLanguageCode = bufferme.GetString ("current_languagecode");

        GlobalAnalytics.LogScene("Suggestion_Page");
				GlobalAnalytics.LogEvent ("Suggestion_viewed");

		GameObject over = overallinterface.GetOver ();
		if(over != null)
		{
			over.GetComponent<ServerConnector>().uploadAll();
		}

		string filepath = Application.persistentDataPath + "/" + bufferme.GetString ("current_gamecode") + "/Suggestions.txt";

		// File.ReadAllText throws if the file is missing, and the cast below assumes the JSON top
		// level is an array.
		string json = File.ReadAllText (filepath);

		var suggestionlist = (System.Collections.Generic.List<object>)Json.Deserialize (json);

		for (int i = 0; i < suggestionlist.Count; i++) {

			bool HasGift = false;

			var suggestion = (System.Collections.IDictionary)suggestionlist [i];

			var id = (string)suggestion ["Id"];

			var name = (string)suggestion["Name"];

			// Only the first six entries get a name label.
			if (i < 6) {

				suggestionnames [i].GetComponent<Text> ().text = name;
			}

			// MiniJSON returns whole numbers as long, so the value has to be unboxed as long
			// before it is narrowed to int.
			var revision = (int)(long)suggestion ["LatestRevision"];

			DateTime? playandwinendtimer = null;

			if(suggestion["PlayAndWinEndDate"] != null)
			{
				DateTime newwDateTime = DateTime.Parse(((string)suggestion["PlayAndWinEndDate"]));

				// The date is marked as UTC and then converted to local time, so later subtraction
				// from DateTime.Now compares times of the same kind.
				newwDateTime = DateTime.SpecifyKind(newwDateTime, DateTimeKind.Utc);

				playandwinendtimer = newwDateTime.ToLocalTime();
			}

			// For id "abc" and revision 3, this gives "cacheWelberexLarge/thumb_abc_3.jpg".
			string thumbnail_load_path = Application.persistentDataPath + "/cacheWelberexLarge/"+ "thumb_" + id + "_" + revision + ".jpg";

			Texture2D thumbnail_tex = StaticHelper.LoadTexture (thumbnail_load_path);
            	        if (thumbnail_tex == null) {
                	        Debug.LogError ("texture missing ! :" + id + " " + revision);
                        	// A blank 640x480 texture stands in for a missing thumbnail, so
                        	// Initialize always receives a texture.
                        	thumbnail_tex = new Texture2D (640, 480);
                	}

			// The first entry never gets a gift but keeps its end date as a countdown. Every later
			// entry turns a present end date into a gift marker and gets no countdown.
			if (i == 0) {

				HasGift = false;
                	} else {
                        	HasGift = playandwinendtimer != null;
                        	playandwinendtimer = null;
                	}

			suggestions [i].GetComponent<SuggestionScript> ().Initialize (thumbnail_tex, new Guid (id), languagecode: null, hasgift: HasGift, timer: playandwinendtimer);

		}

	}

	/// <summary>
	/// Restores and saves the codes that Start captured, turns off autoplay, and leaves the scene
	/// through the leaderboard.
	/// </summary>
	public void OnExit()
	{
		overallinterface._CURRENTGAME = originalGameId;
        	bufferme.SetString("current_gamecode", originalGameId);
				bufferme.SetString ("current_languagecode", originalGameLanguageCode);
        	bufferme.Save();
			StaticHelper.AutoPlay = false;
        	GameObject.Find("eog_leaderboard").GetComponent<eog_leaderboard>().QuitScene();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}


}
