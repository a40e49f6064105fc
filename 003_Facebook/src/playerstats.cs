/*
 * Queues gameplay telemetry as JSON entries in a stat file under persistentDataPath. The event
 * helpers build a dictionary of category, type, UTC time and smoothed GPS position, serialize it,
 * and append it through AddJsonToStack, which rewrites the whole file on each call. A per-game,
 * per-user GUID kept in bufferme groups the events, and LogGamePlay queues one "gameplay" header
 * for a GUID, using a directory as its marker. Level and challenge durations depend on start keys
 * saved in bufferme, so a Start call must come before the matching Duration or End call for any
 * time to be logged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using Igor;
using YoutubeExtractor;
using MiniJSON;

public class playerstats : MonoBehaviour {
    
    
    /// <summary>
    /// Each record stores the numeric value, cast to short, as EventCategory, so changing a number
    /// changes what stored records mean.
    /// </summary>
    public enum GamePlayStatCategory
    {
        DownloadStat = 1,
        GameStat = 2,
        LevelStat = 3,
        StoryBoardStat = 4,
        ChallengeStat = 5,

        SystemStat = 10,
        ErrorStat = 11
    }
    /// <summary>
    /// Values are stored as EventType and grouped into numeric ranges by purpose. For example, the
    /// 1000s are system events and the 1100s are errors.
    /// </summary>
    public enum GamePlayStatType
    {
        Event = 1,
        ////GameplayInfo
        Start = 2,
        End = 3,
        Reset= 4,
        Skip=5,
        Duration=6,

        ////ChallengeStat
        TimerExpired = 11,
        Reward = 12,
        Treasure = 13,
        PartialScore = 14,
        Score = 15,
        Rating = 16,
        Redeem  = 17,
        
        ////Starten/Exit/PlayButton/GameMap 
        Game_StartScreen = 30,
        Game_PlayButton = 31,
        Game_ExitButton = 32,
        Game_GameMap = 33,
        Game_Navigation = 34,

        ////SharingStat
        Share_FB_Retry = 51,
        Share_FB_DoublePoints = 52,

        ////System Stats
        DeviceSleep = 1001,
        DeviceWakeUp = 1002,
        AppClosed =1011,
        AppOpened = 1012,
        UserLogin=1020,

        ////ErrorStats
        ErrorCrash = 1101,
        ErrorGps =1111,
        ErrorGyroscope = 1112,
        ErrorCamera = 1113
    }

    public static bool debugshow;
    public static bool debugmode;

    /// <summary>
    /// When set, only the inner event JSON is encrypted. The wrapper fields command, unique,
    /// brandName and userId stay readable.
    /// </summary>
    public static bool crypt;

    /// <summary>
    /// Returns an empty id while no login_token is stored, even if current_userid holds a value.
    /// </summary>
    private static string GetUserId()
    {
        if (!bufferme.HasKey("login_token"))
        {
            return string.Empty;
        }
        return bufferme.GetString("current_userid");
    }

    /// <summary>
    /// Only the one base URL compared here uses unprefixed file names. Any other BASEURL gets files
    /// prefixed "t_", so its queue sits in a separate file.
    /// </summary>
    public static string GetPrefix()
    {
        if (trip_portal.BASEURL == "http://api.gameportal.example/api/")
        {
            return String.Empty;
        }
        else
        {
            return "t_";
        }
       
    }


    /// <summary>
    /// Appends by reading the whole JSON array, adding one entry and rewriting the file, so the
    /// cost of each call grows with the number of queued entries.
    /// </summary>
    public static void AddJsonToStack(string unique, string injson, string command = "gameplaystat")
    {
        string jsonstring = "[]";
        if (File.Exists(Application.persistentDataPath + "/"+GetPrefix()+"statfile" + ".txt"))
        {
            jsonstring = File.ReadAllText(Application.persistentDataPath + "/" + GetPrefix() + "statfile" + ".txt");
        }

        List<object> farr = (List<object>)MiniJSON.Json.Deserialize(jsonstring);
        // A missing file starts from "[]". Content that deserializes to null is dropped, and the
        // queue restarts empty.
        if (farr == null)
        {
            jsonstring = "[]";
            farr = (List<object>)MiniJSON.Json.Deserialize(jsonstring);
        }
        // Each queue entry wraps one event. The command field tells records apart ("gameplaystat"
        // by default, "gameplay" for headers), and unique carries the GUID the event belongs to.
        IDictionary statEntry = new Dictionary<string, object>();
        statEntry.Add("command", command);
        statEntry.Add("unique", unique);
        statEntry.Add("brandName", BrandData.BrandPreciseName);
        
        statEntry.Add("userId", GetUserId());


        if (crypt)
        {
            injson = bufferme.Encrypt(injson);
        }

        // The event is stored as a JSON string inside the entry, not as a nested object, so it
        // ends up serialized twice.
        statEntry.Add("json", injson);
        farr.Add(statEntry);
        string json2 = MiniJSON.Json.Serialize(farr);
        File.WriteAllText(Application.persistentDataPath + "/" + GetPrefix() + "statfile" + ".txt", json2);
    }


    /// <summary>
    /// Calls LogGamePlay first so that the header for the current game's GUID is queued before any
    /// event. GamePlayId is the id passed in, which lets UponLoginChangeAlertStats log under
    /// another game's GUID.
    /// </summary>
    private static void MakeStatTimeWithGameId(string gameplayID, GamePlayStatCategory category, GamePlayStatType typ, bool data = false, bool success=false, int val = 0, string text = "")
    {
        LogGamePlay();
        InnerLoc loc = locate_buffer.GetGPSSmoothValues();
        IDictionary mydata = new Dictionary<string, object>();
        mydata.Add("GamePlayId", gameplayID);
        mydata.Add("EventCategory", (short)category);
        mydata.Add("EventType", (short)typ);
        // The round-trip "O" format keeps full precision and the UTC "Z" marker.
        mydata.Add("EventTime", DateTime.UtcNow.ToString("O"));
        mydata.Add("UserLatitude", loc.lat);
        mydata.Add("UserLongitude", loc.lon);
        // Success, IntValue and TextValue are added only when data is true. Records without data
        // leave these keys out entirely.
        if (data)
        {
            mydata.Add("Success", success);
            mydata.Add("IntValue", val);
            mydata.Add("TextValue", text);
        }


        string text2 = MiniJSON.Json.Serialize(mydata);

        AddJsonToStack(gameplayID, text2);
    }

    private static void MakeStatTime(GamePlayStatCategory category, GamePlayStatType typ, bool data = false, bool success = false, int val = 0, string text = "")
    {
        MakeStatTimeWithGameId(MyUniqueId(),category, typ, data, success, val, text);
    }

    /// <summary>
    /// While game_entermail_special is set, the number saved under endofgameemail_challengenr
    /// replaces the loaded challenge node's Id.
    /// </summary>
    private static string GetCurrentChallengeID()
    {
        if (bufferme.HasKey("game_entermail_special"))
        {
            return bufferme.GetString("endofgameemail_challengenr");
        }
        return overallinterface.GetMyValueFromRootNode("Id", overallinterface.challenge);
    }

    /// <summary>
    /// Builds the same record as MakeStatTimeWithGameId plus ChallengeId. GamePlayId here is the
    /// current game's GUID, not myid.
    /// </summary>
    private static void MakeStatChallenge(string myid, GamePlayStatCategory category, GamePlayStatType typ, bool data = false, bool success = false, int val = 0, string text = "")
    {
        LogGamePlay();
        InnerLoc loc = locate_buffer.GetGPSSmoothValues();
        IDictionary mydata = new Dictionary<string, object>();
        mydata.Add("GamePlayId", MyUniqueId() );
        mydata.Add("EventCategory", (short)category);
        mydata.Add("EventType", (short)typ);
        mydata.Add("EventTime", DateTime.UtcNow.ToString("O"));
        mydata.Add("UserLatitude", loc.lat);
        mydata.Add("UserLongitude", loc.lon);
        mydata.Add("ChallengeId", myid);
        if (data)
        {
            mydata.Add("Success", success);
            mydata.Add("IntValue", val);
            mydata.Add("TextValue", text);
        }

        string text2 = MiniJSON.Json.Serialize(mydata);
        AddJsonToStack(MyUniqueId(), text2);

    }

    /// <summary>
    /// If no challenge node is loaded, one is filled in from challenge number -1 before its Id is
    /// read. The method then logs the stored score for the current game and the challenge end,
    /// which in turn closes the challenge and level durations.
    /// </summary>
    public static void Game_EndOfChallengeStat(bool win, string propertybag = "", bool kicked = false, int value = 0)
    {
        
        if (overallinterface.challenge == null)
        {
            overallinterface.FillInChallengeNodeFromChallengeNr(-1);
        }

        string gameid = overallinterface.GetMyValueFromRootNode("Id", overallinterface.challenge);

        LogNewScore(bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0), bufferme.GetString("current_gamecode"), bufferme.GetString("current_languagecode"));

        LogChallengeEndTime(bufferme.GetString("current_gamecode"),
          bufferme.GetString("current_languagecode"),
            bufferme.GetString("current_userid"),
            gameid,
            propertybag,
            win,
            kicked,
            value);

    }

    #region log all events

    public static void LogReset()
    {
        if (!HasUniqueId())
        {
            CreateUniqueId();
        }

        MakeStatTime(GamePlayStatCategory.DownloadStat, GamePlayStatType.Reset);
    }

    public static void LogDownloadDate(string GameId, string GameLanguageCode)
    {
        if (debugshow)
        {
            Debug.Log("---LogDownloadDate");
        }
		// Makes sure a GUID exists before LogGamePlay writes the header with it.
		if (!HasUniqueId()) {
			CreateUniqueId();
		}

        // Passing the language code lets the header use it directly instead of looking one up.
        LogGamePlay(GameLanguageCode);
        MakeStatTime(GamePlayStatCategory.DownloadStat, GamePlayStatType.Start);

    }

    public static void LogDownloadEndDate( string GameId, string unused)
    {
        if (debugshow)
        {
            Debug.Log("---LogDownloadEndDate");
        }
        MakeStatTime(GamePlayStatCategory.DownloadStat, GamePlayStatType.End);
    }

    public static void LogGameStartTime( string GameId, string unused, string UserId)
    {
        if (debugshow)
        {
            Debug.Log("---LogGameStartTime");
        }

        MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.Start);
    }

    public static void LogGameEndTime_Dispatch(bool IsKickedByTimer = false)
    {
        Debug.Log("---LogGameEndTime_Dispatch");
        // The language comes from the loaded root node, and the user id is empty when not logged
        // in.
        LogGameEndTime(bufferme.GetString("current_gamecode"), overallinterface.GetMyValueFromRootNode("LanguageCode", overallinterface.rootnode), GetUserId(), IsKickedByTimer);

        globalescenefader.lastsavedstats = 0.0f;
        ServerConnector.last_playerstats_poll = 0;
        ServerConnector.RequestLeaderboardFromServer();
    }

    public static void LogGameEndTime( string GameId, string unused, string UserId, bool IsKickedByTimer = false)
    {
        if (debugshow)
        {
            Debug.Log("---LogGameEndTime");
        }

        // A timer kick is logged as TimerExpired instead of End, never as both.
        if (IsKickedByTimer)
        {
            MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.TimerExpired);
        }
        else
        {
            MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.End);
        }
    }
    public static void LogLevelStartTime()
    {
        // A level still open from before is first closed as an unsuccessful Duration, so its time
        // is logged before the start key is overwritten.
        if (bufferme.HasKey("LastUsedLevelnr"))
        {
            LogLevelDuration(false);
        }

        // LogLevelDuration later reads the id and local start time saved here to compute the
        // elapsed seconds.
        bufferme.SetString("LastUsedLevelnr", GetCurrentChallengeID());
        bufferme.SetString("LastUsedLevelTime", StaticHelper.DateTimeToString(DateTime.Now));

        if (debugshow)
        {
            Debug.Log("---LogChallengeStartTime " + bufferme.GetInt("current_challengenr", 0));
        }

        MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.LevelStat, GamePlayStatType.Start);
    }

    public static void LogLevelDuration(bool success = true)
    {
        if (bufferme.HasKey("LastUsedLevelnr"))
        {
            if (debugshow)
            {
                Debug.Log("---LogLevelDuration " + bufferme.GetInt("current_challengenr", 0));
            }
            // Both ends use local DateTime.Now, which matches how the start time was stored.
            TimeSpan duration = DateTime.Now - StaticHelper.DateTimeStringToDateTime(bufferme.GetString("LastUsedLevelTime"));
            
            int dr = (int)duration.TotalSeconds;
            // Durations over 4 hours are capped at 14400 seconds (4 × 3600) and marked
            // unsuccessful. For example, a level left open for 5 hours logs 14400 with Success
            // false.
            if (duration.TotalHours > 4)
            {
                dr = 14400;
                success = false;
            }

            MakeStatChallenge(bufferme.GetString("LastUsedLevelnr"), GamePlayStatCategory.LevelStat, GamePlayStatType.Duration, true, success, dr);
        }
        // The start key is deleted whether or not a duration was logged, so a second call logs
        // nothing.
        bufferme.DeleteKey("LastUsedLevelnr");
    }

    public static void LogLevelEndTime()
    {
        if (debugshow)
        {
            Debug.Log("---LogChallengeEndTime " + bufferme.GetInt("current_challengenr", 0));
        }

        MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.LevelStat, GamePlayStatType.End);
        // Runs after End, and its successful duration clears the level start key.
        LogLevelDuration(true);

    }


    public static void LogChallengeStartTime( string GameId, string unused, string UserId, string ChallengeId)
    {
        // Opens a level if none is open and closes any still-open challenge as unsuccessful before
        // storing the new challenge start.
        if (!bufferme.HasKey("LastUsedLevelnr"))
        {
            LogLevelStartTime();
        }

        if (bufferme.HasKey("LastUsedChallengenr"))
        {
            LogChallengeDuration(false);
        }

        bufferme.SetString("LastUsedChallengenr", GetCurrentChallengeID());
        bufferme.SetString("LastUsedChallengeTime", StaticHelper.DateTimeToString(DateTime.Now));

        if (debugshow)
        {
            Debug.Log("---LogChallengeStartTime " + bufferme.GetInt("current_challengenr", 0));
        }

        MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.ChallengeStat, GamePlayStatType.Start);
    }


    public static void LogChallengeDuration(bool success = true)
    {
        if (bufferme.HasKey("LastUsedChallengenr"))
        {
            if (debugshow)
            {
                Debug.Log("---LogChallengeDuration " + bufferme.GetInt("current_challengenr", 0));
            }
            TimeSpan duration = DateTime.Now - StaticHelper.DateTimeStringToDateTime(bufferme.GetString("LastUsedChallengeTime"));
            
            int dr = (int)duration.TotalSeconds;
            // The same 4-hour cap as for levels: anything longer logs 14400 seconds with Success
            // false.
            if (duration.TotalHours > 4)
            {
                dr = 14400;
                success = false;
            }
            MakeStatChallenge(bufferme.GetString("LastUsedChallengenr"), GamePlayStatCategory.ChallengeStat, GamePlayStatType.Duration, true, success, dr);
        }
        // Cleared in every case, so a challenge's duration is logged at most once per start.
        bufferme.DeleteKey("LastUsedChallengenr");
    }

    public static void LogChallengeEndTime( string GameId, string unused, string UserId, string ChallengeId, string propertyBag, bool IsWon, bool IsKickedByTimer = false, int value = 0)
    {
        if (debugshow)
        {
            Debug.Log("---LogChallengeEndTime " + bufferme.GetInt("current_challengenr", 0));
        }

        if (!IsKickedByTimer)
        {
            // When not kicked by the timer, a value of 9999 marks the challenge as skipped. A
            // timer kick logs TimerExpired whatever the value.
            if (value == 9999)
            {
                MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.ChallengeStat, GamePlayStatType.Skip, true, IsWon, value, propertyBag);
            }
            else
            {
                MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.ChallengeStat, GamePlayStatType.End, true, IsWon, value, propertyBag);
            }
        }
        else
        {
            MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.ChallengeStat, GamePlayStatType.TimerExpired, true, IsWon, value, propertyBag);
        }

        // The order here puts the queue in this sequence: challenge result, challenge Duration,
        // level End, level Duration.
        LogChallengeDuration(true);
        LogLevelEndTime();
    }
    #endregion

    #region rewards, scores and others

    public static void LogNewRating( string Message, float value, string GameId, string unused)
    {
        if (debugshow)
        {
            Debug.Log("---LogNewRating");
        }

        // The float rating is truncated to int, so 4.7 becomes 4.
        MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.Rating, true, true, (int)value, Message);
    }

    public static void LogRewardChallenge()
    {

        Debug.Log("---LogNewReward Challenge");
        if (debugshow)
        {
            Debug.Log("---LogNewReward");
        }

        MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.ChallengeStat, GamePlayStatType.Reward);
    }

    public static void LogRedeemChallenge()
    {

        Debug.Log("---LogNewRedeem Challenge");
        if (debugshow)
        {
            Debug.Log("---LogNewRedeem");
        }

        MakeStatChallenge(GetCurrentChallengeID(), GamePlayStatCategory.ChallengeStat, GamePlayStatType.Redeem);
    }

    public static void LogRewardGame()
    {
        Debug.Log("---LogNewRewardGame Game");
        if (debugshow)
        {
            Debug.Log("---LogNewRewardGame");
        }

        MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.Reward);
    }
    public static void LogRedeemGame()
    {
        Debug.Log("---LogNewRedeemGame Game");
        if (debugshow)
        {
            Debug.Log("---LogNewRedeemGame");
        }

        MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.Redeem);
    }

    public static void LogNewScore(int value, string GameId, string unused, bool final = false)
    {

        // Logs Score only when the game has a finished_ key and trip_portal reports the challenge
        // finished. Otherwise it logs PartialScore. final is stored as Success.
        if (bufferme.HasKey("finished_" + bufferme.GetString("current_gamecode")) && trip_portal.ChallengeFinished())
        {
            if (debugshow)
            {
                Debug.Log("---LogNewScore FINISHED " + value);
            }

            MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.Score, true, final, value);
        }
        else
        {
            if (debugshow)
            {
                Debug.Log("---LogNewScore " + value);
            }

            MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.PartialScore, true, final, value);
        }

        // The refresh flags are reset for every score while the challenge is unfinished, and after
        // that only for a final score.
        if (!trip_portal.ChallengeFinished() || final)
        {
            globalescenefader.lastsavedstats = 0.0f;
            ServerConnector.requestLoadCurrentLeaderboard = true;
            ServerConnector.last_playerstats_poll = 0;
        }

    }

    public static void LogSharedToretry()
    {

        // Logged under ChallengeStat but without a ChallengeId, because it goes through
        // MakeStatTime.
        MakeStatTime(GamePlayStatCategory.ChallengeStat, GamePlayStatType.Share_FB_Retry);
    }

    public static void LogSharedToDoubleScore()
    {
        MakeStatTime(GamePlayStatCategory.GameStat, GamePlayStatType.Share_FB_DoublePoints);
    }
    #endregion

    public static void LogGamePlay(string lang = "")
    {
        // The directory persistentDataPath/<game code>/<GUID> works as a marker. The header is
        // queued only while the directory is missing, and the directory is created right after, so
        // a GUID gets its header once while the directory stays.
        string test = Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/" + MyUniqueId();
        if (!Directory.Exists(test))
        {

            IDictionary mydata = new Dictionary<string, object>();
            mydata.Add("GamePlayId", MyUniqueId());
            mydata.Add("GameId", bufferme.GetString("current_gamecode"));

            // The language is looked up in this order: the argument, the loaded root node,
            // installing the game XML to read it, and finally the first language listed for the
            // game in fgl.dat.
            if (overallinterface.rootnode != null && lang == string.Empty)
            {
                lang = overallinterface.GetMyValueFromRootNode("LanguageCode", overallinterface.rootnode);
            }
            if (overallinterface.rootnode == null && lang == string.Empty)
            {
                overallinterface.InstallGameXml(bufferme.GetString("current_gamecode"));
                lang = overallinterface.GetMyValueFromRootNode("LanguageCode", overallinterface.rootnode);
            }

            if (lang == string.Empty)
            {
                if (File.Exists(Application.persistentDataPath + "/fgl.dat"))
                {
                    string file = File.ReadAllText(Application.persistentDataPath + "/fgl.dat");
                    // As a side effect, this replaces ServerConnector.completelist with the file's
                    // content.
                    ServerConnector.completelist = (List<object>)MiniJSON.Json.Deserialize(file);
                    if (ServerConnector.completelist != null)
                    {
                        foreach (IDictionary myrecord in ServerConnector.completelist)
                        {
                            if ((string)myrecord["Id"] == bufferme.GetString("current_gamecode"))
                            {
                                string cnt = (string)myrecord["Languages"];
                                if (cnt.Length > 0)
                                {
                                    // Languages is comma-separated, so "de,en" yields "de". A game
                                    // whose list is empty is passed over and the search goes on.
                                    string[] hh = cnt.Split(',');
                                    lang = hh[0];
                                    break;
                                }
                            }
                        }
                    }

                }
            }


            mydata.Add("GameLanguageCode", lang);
            mydata.Add("GameRevision", MyGameRevision());
            mydata.Add("IsNoLogin", (BrandData.login != string.Empty));
            mydata.Add("AppVersion", Application.version.ToString());

            // Device fields come from Unity's SystemInfo, so every header records which device and
            // OS produced the GUID.
            mydata.Add("DeviceId", SystemInfo.deviceUniqueIdentifier);
            mydata.Add("DeviceType", SystemInfo.deviceModel);
            mydata.Add("DeviceOS", SystemInfo.operatingSystem);

            string text2 = MiniJSON.Json.Serialize(mydata);
            AddJsonToStack(MyUniqueId(), text2, "gameplay");
            Directory.CreateDirectory(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/" + MyUniqueId());

        }

    }

    /// <summary>
    /// For each game in locallist.txt whose GUID was created while no login_token was stored, this
    /// removes the marker key and queues a UserLogin event under that game's stored GUID. Game ids
    /// are lowercased before the keys are built.
    /// </summary>
    public static void UponLoginChangeAlertStats()
    {

        string file = File.ReadAllText(Application.persistentDataPath + "/locallist.txt");

        List<object> wd = (List<object>)MiniJSON.Json.Deserialize(file);

        foreach (IDictionary myrecord in wd)
        {
            string mycode = ((string)myrecord["Id"]).ToLower();
            if (bufferme.HasKey("0000UserID_" + ComposeUniquePrefix(mycode)))
            {
                bufferme.DeleteKey("0000UserID_" + ComposeUniquePrefix(mycode));
                // The marker is deleted first, so each game reports the login at most once.
                MakeStatTimeWithGameId(bufferme.GetString(ComposeUniquePrefix(mycode)), GamePlayStatCategory.SystemStat, GamePlayStatType.UserLogin);
               }
        }

        
    }

    public static string MyGameRevision()
    {
        return StaticHelper.GetGameDetailsValue("LatestRevision", bufferme.GetString("current_gamecode")).ToString();
    }

    /// <summary>
    /// Creates and saves a GUID on first use, so callers get an id even when logged out. The empty
    /// string is returned only if creation still left no key.
    /// </summary>
    public static string MyUniqueId()
    {
        if (HasUniqueId())
        {

            return GetUniqueID();
        }
        else
        {
            CreateUniqueId();
            bufferme.Save(); // at least we can save the temporary generated not-logged-in uid  ...
            if (HasUniqueId())
            {

                return GetUniqueID();
            }
        }
        return string.Empty;
    }

    public static void ResetUniqueId()
    {
        // Replaces the GUID only if one exists. Either way, LogGamePlay then queues a header if
        // the marker directory for the current GUID is missing, and LogReset queues a Reset event.
        if (HasUniqueId())
        {
            if (debugshow)
            {
                Debug.Log("NEW STATS : Create RESET UNIQUE IDENTIFIER");
            }
            MakeNewUniqueID();

        }
        LogGamePlay();
        LogReset();
    }

    public static void CreateUniqueId()
    {
        if (!HasUniqueId())
        {
            if (debugshow)
            {
                Debug.Log("Create UNIQUE IDENTIFIER");
            }
            MakeNewUniqueID();
        }

    }

    /// <summary>
    /// Keys look like "uniqueid_&lt;game code&gt;", and the per-user copy adds "_&lt;user id&gt;".
    /// </summary>
    private static string ComposeUniquePrefix(string gameid)
    {
        return "uniqueid_" + (gameid);
    }

    private static string UniquePrefix()
    {
        return ComposeUniquePrefix(bufferme.GetString("current_gamecode"));
    }
    public static void MakeNewUniqueID()
    {
        // The per-user copy is overwritten only if it already exists, so a new GUID never creates
        // one. The logged-out marker is set when no login_token is stored.
        bufferme.SetString(UniquePrefix(), System.Guid.NewGuid().ToString());
        if (bufferme.HasKey(UniquePrefix() + "_" + bufferme.GetString("current_userid")))
        {
            bufferme.SetString(UniquePrefix() + "_" + bufferme.GetString("current_userid"), bufferme.GetString(UniquePrefix()));
        }
        if (!bufferme.HasKey("login_token"))
        {
            bufferme.SetInt("0000UserID_" + UniquePrefix(), 1);
        }
    }

    public static string GetUniqueID()
    {

        return bufferme.GetString(UniquePrefix());
    }
    /// <summary>
    /// This check has a side effect: when a per-user GUID exists, it is copied over the per-game
    /// key first, so switching users restores that user's GUID before the key is tested.
    /// </summary>
    public static bool HasUniqueId()
    {
        if (bufferme.HasKey(UniquePrefix() + "_" + bufferme.GetString("current_userid")))
        {
            string re = bufferme.GetString(UniquePrefix() + "_" + bufferme.GetString("current_userid"));
            bufferme.SetString(UniquePrefix(), re);
        }


        return bufferme.HasKey(UniquePrefix());
    }

    public static void DeleteUID()
    {
        // Removes both the per-game GUID and the current user's copy, so HasUniqueId cannot
        // restore it afterwards.
        bufferme.DeleteKey(UniquePrefix());
        bufferme.DeleteKey(UniquePrefix() + "_" + bufferme.GetString("current_userid"));
    }
}
