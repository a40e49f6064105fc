// Stand-in for UnityEngine's Application and its enums (Unity engine is not available here): the player runs as the Android app, settings come from the host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string s_DataFolder;
        internal static string s_Version = "1.0";
        internal static string s_Identifier = "com.company.app";
        internal static string s_ProductName = "App";
        internal static string s_CompanyName = "Company";
        internal static SystemLanguage s_SystemLanguage = SystemLanguage.English;
        internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool s_QuitRequested;
        internal static readonly List<string> s_OpenedUrls = new List<string>();
        static readonly object s_LogLock = new object();

        public static event LogCallback logMessageReceived;

        internal static string DataFolder
        {
            get
            {
                if (s_DataFolder == null) Host.SetDataFolder(Path.Combine(Path.GetTempPath(), "UnityPlayerData", Environment.ProcessId.ToString()));
                return s_DataFolder;
            }
        }

        public static string persistentDataPath { get { return DataFolder; } }
        public static string temporaryCachePath { get { return Path.Combine(DataFolder, "cache"); } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }

        public static string version { get { return s_Version; } }
        public static string identifier { get { return s_Identifier; } }
        public static string bundleIdentifier { get { return s_Identifier; } }
        public static string productName { get { return s_ProductName; } }
        public static string companyName { get { return s_CompanyName; } }
        public static SystemLanguage systemLanguage { get { return s_SystemLanguage; } }
        public static NetworkReachability internetReachability { get { return s_Reachability; } }

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
            lock (s_OpenedUrls) s_OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            s_QuitRequested = true;
        }

        // --- levels (the old scene API) ---

        public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static int levelCount { get { return SceneManager.sceneCountInBuildSettings; } }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index); }

        internal static void CallLog(string condition, string stackTrace, LogType type)
        {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            lock (s_LogLock) Console.WriteLine(prefix + condition);
            if (s_InLogHandler) return;
            // logMessageReceived is raised on the main thread, as in Unity.
            if (Host.s_MainThreadId == 0 || Environment.CurrentManagedThreadId == Host.s_MainThreadId) RaiseLog(logMessageReceived, condition, stackTrace, type);
            else Host.RunOnMainThread(() => RaiseLog(logMessageReceived, condition, stackTrace, type));
        }

        static void RaiseLog(LogCallback handler, string condition, string stackTrace, LogType type)
        {
            if (handler == null) return;
            s_InLogHandler = true;
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { lock (s_LogLock) Console.WriteLine("[Exception] in a log handler: " + e); }
            finally { s_InLogHandler = false; }
        }

        [ThreadStatic] static bool s_InLogHandler;

        internal static void Reset()
        {
            logMessageReceived = null;
            s_Version = "1.0";
            s_SystemLanguage = SystemLanguage.English;
            s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s_QuitRequested = false;
            targetFrameRate = -1;
            runInBackground = false;
            lock (s_OpenedUrls) s_OpenedUrls.Clear();
        }
    }
}
