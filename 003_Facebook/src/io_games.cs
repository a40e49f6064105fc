/*
 * Saves and loads the game being edited as JSON text at
 * persistentDataPath/game{uid}/game{uid}.txt, moving values between that file and bufferme keys.
 * Update autosaves every two seconds while the static autosaving flag is set and the loaded level
 * name contains "editor_". LoadGameAsJason and CleanGameAsJason push the shared nextsave five
 * seconds ahead, so freshly loaded or cleared state is not saved straight back. GetFreeGameUID
 * picks the uid that later saves write to, through the current_uid key.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using MiniJSON;

// saving and loading games
// json format

public class io_games : MonoBehaviour {
	
    
    /// <summary>
    /// Shared by every instance and by the static methods; a Time.time value before which no
    /// autosave runs.
    /// </summary>
    private static float nextsave = 0.0f;

	void Awake()
	{
        nextsave = Time.time + 2.0f; // two second delay before first save
	}

    /// <summary>
    /// Text of the last file this instance wrote; because it starts empty, the first save always
    /// writes, and unchanged state writes nothing.
    /// </summary>
    string LastJson = string.Empty;

    /// <summary>
    /// While false, Update never saves, however much time has passed.
    /// </summary>
    public static bool autosaving = false;

    void Update()
    {
        // autosaving
        if (autosaving && nextsave < Time.time)
        {
            // The timer is rescheduled even when the scene check below fails, so outside editor
            // scenes it keeps ticking every two seconds without writing.
            nextsave = Time.time + 2.0f; // two second delay before next save

            if (overallinterface.loadedLevelname().Contains("editor_") )
            {
                SaveGameAsJason();
            }
        }
    }

    public static void LoadGameAsJason(int uid)
    {
        // Clearing comes before the existence check, so asking for a uid with no file leaves an
        // emptied game rather than the previous one. The clear also needs the old challenge amount
        // still in place to find the old indexed keys.
        CleanGameAsJason();

        // check if file exists first 
        if (File.Exists(Application.persistentDataPath + "/game" + uid + "/game" + uid + ".txt"))
        {
            // do the rest of the load
            string text = File.ReadAllText(Application.persistentDataPath + "/game" + uid + "/game" + uid + ".txt");

            // The long casts below rely on the JSON parser returning whole numbers as long; a
            // value stored in quotes would make such a cast throw.
            var dict = Json.Deserialize(text) as System.Collections.IDictionary;

            long x = (long)dict["current_challenge_amount"];
            bufferme.SetInt("current_challenge_amount", (int)x);

            x = (long)dict["current_challenge_nr"];
            bufferme.SetInt("current_challenge_nr", (int)x);

            x = (long)dict["current_theme"];
            bufferme.SetInt("current_theme", (int)x);

            x = (long)dict["current_maptype"];
            bufferme.SetInt("current_maptype", (int)x);

            x = (long)dict["current_category"];
            bufferme.SetInt("current_category", (int)x);

            x = (long)dict["current_difficulty"];
            bufferme.SetInt("current_difficulty", (int)x);

            x = (long)dict["current_duration"];
            bufferme.SetInt("current_duration", (int)x);

            x = (long)dict["current_language"];
            bufferme.SetInt("current_language", (int)x);

            x = (long)dict["current_accessibility"];
            bufferme.SetInt("current_accessibility", (int)x);

            bufferme.SetString("current_title", (string)dict["current_title"]);
            bufferme.SetString("current_introduction", (string)dict["current_introduction"]);

            bufferme.SetString("current_startingpoint", (string)dict["current_startingpoint"]);

            bufferme.SetString("current_startingpoint_latitude", (string)dict["current_startingpoint_latitude"]);
            bufferme.SetString("current_startingpoint_longitude", (string)dict["current_startingpoint_longitude"]);


            // The loop bound reads the amount just loaded, so an amount of 3 reads the keys
            // suffixed 0, 1 and 2, such as current_challenge_question2.
            for (int i = 0; i < bufferme.GetInt("current_challenge_amount", 0); i++)
            {
                bufferme.SetString("current_challenge_question" + i, (string)dict["current_challenge_question" + i]);
                bufferme.SetString("current_challenge_answer1" + i, (string)dict["current_challenge_answer1" + i]);
                bufferme.SetString("current_challenge_answer2" + i, (string)dict["current_challenge_answer2" + i]);
                bufferme.SetString("current_challenge_answer3" + i, (string)dict["current_challenge_answer3" + i]);
                bufferme.SetString("current_challenge_answer4" + i, (string)dict["current_challenge_answer4" + i]);

                // Convert.ToInt64 is used instead of a cast because the save writes this value in
                // quotes, so it comes back as a string; it also accepts a plain number.
                x = System.Convert.ToInt64(dict["current_challenge_good" + i]);
                bufferme.SetInt("current_challenge_good" + i, (int)x);
            }

            // The uid comes from the argument, not from the file, so later autosaves write back to
            // the same path.
            bufferme.SetInt("current_uid", uid);

            // reset nextsave so we don't save our loading
            nextsave = Time.time + 5.0f;
        }
    }

    /// <summary>
    /// Builds the JSON by concatenating bufferme values in a fixed key order; integers are written
    /// bare and text fields in quotes, except the good index and the uid, which are quoted too.
    /// </summary>
    void SaveGameAsJason()
    {
        string text = "{ ";
        text += "\"current_challenge_amount\" : " + bufferme.GetInt("current_challenge_amount", 0) + ",";
        text += "\"current_challenge_nr\" : " + bufferme.GetInt("current_challenge_nr", 0) + ",";
        text += "\"current_theme\" : " + bufferme.GetInt("current_theme", 0) + ",";
        text += "\"current_maptype\" : " + bufferme.GetInt("current_maptype", 0) + ",";


        text += "\"current_category\" : " + bufferme.GetInt("current_category", 0) + ",";
        text += "\"current_difficulty\" : " + bufferme.GetInt("current_difficulty", 0) + ",";
        text += "\"current_duration\" : " + bufferme.GetInt("current_duration", 0) + ",";
        text += "\"current_language\" : " + bufferme.GetInt("current_language", 0) + ",";
        text += "\"current_accessibility\" : " + bufferme.GetInt("current_accessibility", 0) + ",";
        text += "\"current_title\" : \"" + bufferme.GetString("current_title") + "\",";
        text += "\"current_introduction\" : \"" + bufferme.GetString("current_introduction") + "\",";

        text += "\"current_startingpoint\" : \"" + bufferme.GetString("current_startingpoint") + "\",";
        text += "\"current_startingpoint_latitude\" : \"" + bufferme.GetString("current_startingpoint_latitude") + "\",";
        text += "\"current_startingpoint_longitude\" : \"" + bufferme.GetString("current_startingpoint_longitude") + "\",";

        // Per-challenge keys carry the index as a suffix, so challenge 1's first answer is
        // current_challenge_answer11.
        for (int i = 0; i < bufferme.GetInt("current_challenge_amount", 0); i++)
        {
            text += "\"current_challenge_latitude" + i + "\" : \"" + bufferme.GetString("current_challenge_latitude" + i) + "\",";
            text += "\"current_challenge_longitude" + i + "\" : \"" + bufferme.GetString("current_challenge_longitude" + i) + "\",";

            text += "\"current_challenge_title" + i + "\" : \"" + bufferme.GetString("current_challenge_title" + i) + "\",";
            text += "\"current_challenge_introduction" + i + "\" : \"" + bufferme.GetString("current_challenge_introduction" + i) + "\",";

            text += "\"current_challenge_name" + i + "\" : \"" + bufferme.GetString("current_challenge_name" + i) + "\",";

            text += "\"current_challenge_category" + i + "\" : " + bufferme.GetInt("current_challenge_category" + i, 0) + ",";
            text += "\"current_challenge_difficulty" + i + "\" : " + bufferme.GetInt("current_challenge_difficulty" + i, 0) + ",";
            text += "\"current_challenge_duration" + i + "\" : " + bufferme.GetInt("current_challenge_duration" + i, 0) + ",";
            text += "\"current_challenge_accessibility" + i + "\" : " + bufferme.GetInt("current_challenge_accessibility" + i, 0) + ",";

            text += "\"current_challenge_category" + i + "\" : " + bufferme.GetInt("current_challenge_category" + i, 0) + ",";

            text += "\"current_challenge_question" + i + "\" : \"" + bufferme.GetString("current_challenge_question" + i) + "\",";
            text += "\"current_challenge_answer1" + i + "\" : \"" + bufferme.GetString("current_challenge_answer1" + i) + "\",";
            text += "\"current_challenge_answer2" + i + "\" : \"" + bufferme.GetString("current_challenge_answer2" + i) + "\",";
            text += "\"current_challenge_answer3" + i + "\" : \"" + bufferme.GetString("current_challenge_answer3" + i) + "\",";
            text += "\"current_challenge_answer4" + i + "\" : \"" + bufferme.GetString("current_challenge_answer4" + i) + "\",";

            text += "\"current_challenge_good" + i + "\" : \"" + bufferme.GetInt("current_challenge_good" + i, 0) + "\",";
        }

        // The uid closes the object without a trailing comma; every earlier entry ends with one.
        text += "\"current_uid\" : \"" + bufferme.GetInt("current_uid", 0) + "\"";
        text += " }";

        // only save if we have actually changed something
        if (LastJson != text)
        {
            // LastJson is updated before writing, so if the write throws, the same text is not
            // written again until something changes.
            LastJson = text;

            // File.WriteAllText does not create folders, so the game{uid} directory must already
            // exist. The uid is read again here from current_uid.
            File.WriteAllText(Application.persistentDataPath + "/game" + bufferme.GetInt("current_uid", 0) + "/game" + bufferme.GetInt("current_uid", 0) + ".txt", text);
        }
    }


    /// <summary>
    /// Scans upward from 0 and returns the first uid with no save file: with game0 and game1
    /// present it returns 2, and with only game1 present it returns 0. The result is also stored as
    /// current_uid, which directs later saves.
    /// </summary>
    public static int GetFreeGameUID()
    {
       

        int uid = 0;
        while (File.Exists(Application.persistentDataPath + "/game" + uid + "/game" + uid + ".txt"))
        {
            uid++;
        }

        bufferme.SetInt("current_uid", uid);

        return uid;
    }

    /// <summary>
    /// Deletes the indexed keys for as many challenges as current_challenge_amount says, then
    /// zeroes the amount, so running it a second time deletes no indexed keys.
    /// </summary>
    public static void CleanGameAsJason()
    {
        for (int i = 0; i < bufferme.GetInt("current_challenge_amount", 0); i++)
        {
            bufferme.DeleteKey("current_challenge_latitude" + i);
            bufferme.DeleteKey("current_challenge_longitude" + i);

            bufferme.DeleteKey("current_challenge_title" + i);
            bufferme.DeleteKey("current_challenge_introduction" + i);

            bufferme.DeleteKey("current_challenge_name" + i);

            bufferme.DeleteKey("current_challenge_category" + i);
            bufferme.DeleteKey("current_challenge_difficulty" + i);
            bufferme.DeleteKey("current_challenge_duration" + i);
            bufferme.DeleteKey("current_challenge_accessibility" + i);

            bufferme.DeleteKey("current_challenge_category" + i);

            bufferme.DeleteKey("current_challenge_question" + i);
            bufferme.DeleteKey("current_challenge_answer1" + i);
            bufferme.DeleteKey("current_challenge_answer2" + i);
            bufferme.DeleteKey("current_challenge_answer3" + i);
            bufferme.DeleteKey("current_challenge_answer4" + i);

            bufferme.DeleteKey("current_challenge_good" + i);
        }


        // Integer settings are set to 0, while the text settings below are removed instead.
        bufferme.SetInt("current_challenge_amount", 0);
        bufferme.SetInt("current_challenge_nr", 0);
        bufferme.SetInt("current_theme", 0);
        bufferme.SetInt("current_maptype", 0);

        bufferme.SetInt("current_category", 0);
        bufferme.SetInt("current_difficulty", 0);
        bufferme.SetInt("current_duration", 0);
        bufferme.SetInt("current_language", 0);
        bufferme.SetInt("current_accessibility", 0);

        bufferme.DeleteKey("current_title");
        bufferme.DeleteKey("current_introduction");

        bufferme.DeleteKey("current_startingpoint");
        bufferme.DeleteKey("current_startingpoint_latitude");
        bufferme.DeleteKey("current_startingpoint_longitude");

        // reset nextsave so we don't save our loading
        nextsave = Time.time + 5.0f;
    }

}
