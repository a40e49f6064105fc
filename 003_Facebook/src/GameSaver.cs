/*
 * Persists per-game progress flags as XML under a folder named by the current game code in
 * persistent data. Reading the static data property can create a persistent GameSaver object,
 * whose Awake may reload the save. Reload recomputes the path, loads the file or falls back to
 * defaults, then saves because Load returns false on every path. Loading first checks the raw text
 * for expected tags and uses default values for missing, incomplete or unparsable files. Saves
 * also run on each scene load and at quit.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;


public class GameSaverData
{
    public System.Guid debugID;

    public bool ShowedEndOfChallengesPopup;
    public int Hints_HowManyFound_prev;
    public bool ShowedPopupOnHintFound;
    public bool ShowedRatingAlready;
    public bool GameEndShowed;
    public bool ShowedQrHowtoScreen;
    public bool ShowedSwipingHowtoscreen;

    public string[] GameSaveStates;
    public string[] GameSaveAnswer;
    public bool[] RoutesFinnished;
}

public class GameSaver : MonoBehaviour
{
    static GameSaverData data_impl;
    /// <summary>
    /// Every read goes through EnsureMyExistence, so the first access can create the object and
    /// load the file; the value is still null if that Awake skipped loading.
    /// </summary>
    public static GameSaverData data
    {
        get
        {
            EnsureMyExistence();

            return data_impl;
        }
        private set
        {
            data_impl = value;
        }
    }

    /// <summary>
    /// Null until RecalculatePath runs; Save, Load and VerifyXmlFile all call Replace on it.
    /// </summary>
    private static string pathOfSaveFile;

    public static GameSaver inst;

    public static void EnsureMyExistence()
    {
        if (inst == null)
        {
            GameObject newgob = new GameObject("GameSaver_object");
            // AddComponent runs Awake at once; Awake sets inst before Reload, so the data reads
            // inside Reload find inst set and create no second object.
            inst = newgob.AddComponent<GameSaver>();
            PIHelper.DontDestroyOnLoad(newgob);
        }
    }

    //this needs to be called before any load/save actions
    public static void RecalculatePath()
    {
        // For game code "abc" this gives persistentDataPath + "/abc/typeSafeSave.xml".
        pathOfSaveFile = Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/typeSafeSave.xml";
    }

    private static bool VerifyXmlFile()
    {
        // The folder path is the save path with the file name stripped.
        if (!Directory.Exists(pathOfSaveFile.Replace("/typeSafeSave.xml", string.Empty)))
        {
            Directory.CreateDirectory(pathOfSaveFile.Replace("/typeSafeSave.xml", string.Empty));
        }

        if (!File.Exists(pathOfSaveFile))
        {
            return false;
        }

        string txt = File.ReadAllText(pathOfSaveFile);

        // Plain substring tests, not a parse; any missing tag marks the file invalid and Load
        // substitutes defaults.
        if (!txt.Contains("<GameSaverData xmlns:xsi"))
        {
            return false;
        }

        if (!txt.Contains("</GameSaverData>"))
        {
            return false;
        }

        if (!txt.Contains("<ShowedEndOfChallengesPopup>"))
        {
            return false;
        }

        if (!txt.Contains("<Hints_HowManyFound_prev>"))
        {
            return false;
        }

        if (!txt.Contains("<ShowedPopupOnHintFound>"))
        {
            return false;
        }

        if (!txt.Contains("</ShowedRatingAlready>"))
        {
            return false;
        }

        if (!txt.Contains("</RoutesFinnished>"))
        {
            return false;
        }

        return true;
    }
    
    public static void Save()
    {
        if (data == null)
        {
            Debug.Log("Can't save yet");
            return;
        }

        // An absent or empty array becomes one false entry per route from
        // trip_portal.CountRoutes().
        if (data.RoutesFinnished == null || data.RoutesFinnished.Length == 0)
        {
            data.RoutesFinnished = new bool[trip_portal.CountRoutes()];
        }

        if (!Directory.Exists(pathOfSaveFile.Replace("/typeSafeSave.xml", string.Empty)))
        {
            Directory.CreateDirectory(pathOfSaveFile.Replace("/typeSafeSave.xml", string.Empty));
        }

        XmlSerializer serializer = new XmlSerializer(typeof(GameSaverData));
        // FileMode.Create truncates an existing file, so each save rewrites it whole.
        using (FileStream stream = new FileStream(pathOfSaveFile, FileMode.Create))
        {
            serializer.Serialize(stream, data);
        }
    }

    private static bool Load()
    {
        if (!Directory.Exists(pathOfSaveFile.Replace("/typeSafeSave.xml", string.Empty)))
        {
            Directory.CreateDirectory(pathOfSaveFile.Replace("/typeSafeSave.xml", string.Empty));
        }
        // With no file, defaults are set and false returned, so Reload writes them out
        // immediately.
        if (!File.Exists(pathOfSaveFile))
        {
            
            data = null;

            data = new GameSaverData();
            data.ShowedEndOfChallengesPopup = false;
            data.Hints_HowManyFound_prev = 0;
            data.ShowedPopupOnHintFound = false;
            data.ShowedRatingAlready = false;
            data.GameEndShowed = false;

            return false;
        }

        if (!VerifyXmlFile())
        {
            data = null;
        }
        else
        {
            XmlSerializer serializer = new XmlSerializer(typeof(GameSaverData));
            try
            {
                using (FileStream stream = new FileStream(pathOfSaveFile, FileMode.Open))
                {
                    data = (GameSaverData)serializer.Deserialize(stream);
                }
            }
            catch (System.InvalidOperationException)
            {
                data = null;
            }
        }
        

        // Shared fallback for both a failed text check and a failed deserialize.
        if (data == null)
        {
            data = null;

            data = new GameSaverData();
            data.ShowedEndOfChallengesPopup = false;
            data.Hints_HowManyFound_prev = 0;
            data.ShowedPopupOnHintFound = false;
            data.ShowedRatingAlready = false;
            data.GameEndShowed = false;
        }

        return false;
    }

    public static void Reload()
    {
        Reload_impl();
    }
    private static void Reload_impl()
    {
        data = null;
        RecalculatePath();
        // Load returns false on every path, so every reload is followed by a Save.
        if (!Load())
        {
            Save();
        }

        if (data != null)
        {
            // The game code must be in a GUID format, or this constructor throws FormatException.
            data.debugID = new System.Guid(bufferme.GetString("current_gamecode"));
        }
    }

    public static void DeleteSave()
    {
        RecalculatePath();
        if (File.Exists(pathOfSaveFile))
        {
            File.Delete(pathOfSaveFile);
        }
        // Fresh defaults are written immediately, recreating the file; debugID is left empty.
        data = new GameSaverData();
        data.ShowedEndOfChallengesPopup = false;
        data.Hints_HowManyFound_prev = 0;
        data.ShowedPopupOnHintFound = false;
        data.ShowedRatingAlready = false;
        data.GameEndShowed = false;

        Save();
    }

    void OnDestroy()
    {
    }

    void Awake()
    {
        GameObject EDC = overallinterface.GetOver();
        // Loading happens here only when overallinterface.GetOver() returns null; otherwise inst
        // is set by EnsureMyExistence and data is untouched.
        if (EDC == null)
        { 
            inst = this;
            Reload();
        }
    }

    void Update()
    {
    }

    void OnLevelWasLoaded(int level)
    {
        // Saves on every scene load once data exists.
        if (data != null)
        {
            Save();
        }
    }

    void OnApplicationQuit()
    {
        if (data != null)
        {
            Save();
        }
    }
}
