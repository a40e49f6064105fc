// The host's part of the engine stand-in: what the Unity player does around the scripts (run frames, load scenes, reset), used only by tests and the start program.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        static readonly ConcurrentQueue<Action> s_MainThreadQueue = new ConcurrentQueue<Action>();
        static int s_PendingWork;
        internal static int s_MainThreadId;
        static readonly Stopwatch s_FrameClock = Stopwatch.StartNew();

        /// <summary>Raised by Reset so each part of the stand-in can clear its static state.</summary>
        public static event Action ResetHooks;

        /// <summary>Raised once per frame after LateUpdate, for parts that advance with game time.</summary>
        public static event Action FrameHooks;

        /// <summary>Makes the objects of a scene; called with the scene name after each scene switch.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>The scenes of the build settings, in build-index order; unknown names are appended on first use.</summary>
        public static readonly List<string> SceneNames = new List<string>();

        /// <summary>URLs passed to Application.OpenURL.</summary>
        public static List<string> OpenedUrls { get { return Application.s_OpenedUrls; } }

        /// <summary>True once the scripts called Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        public static string Version { get { return Application.s_Version; } set { Application.s_Version = value; } }
        public static SystemLanguage SystemLanguage { get { return Application.s_SystemLanguage; } set { Application.s_SystemLanguage = value; } }
        public static NetworkReachability InternetReachability { get { return Application.s_Reachability; } set { Application.s_Reachability = value; } }

        /// <summary>Destroys every object and clears scenes, time, coroutines, invokes, prefabs, PlayerPrefs cache and hooks' state.</summary>
        public static void Reset()
        {
            s_MainThreadId = Environment.CurrentManagedThreadId;
            Lifecycle.Reset();
            PlayerPrefs.Unload();
            Scheduler.Reset();
            Invoker.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            Time.Reset();
            SceneBuilder = null;
            SceneNames.Clear();
            Action ignored;
            while (s_MainThreadQueue.TryDequeue(out ignored)) { }
            Interlocked.Exchange(ref s_PendingWork, 0);
            Action hooks = ResetHooks;
            if (hooks != null) hooks();
        }

        /// <summary>Sets (and creates) persistentDataPath; temporaryCachePath is its "cache" subfolder. PlayerPrefs are read from it.</summary>
        public static void SetDataFolder(string dir)
        {
            string full = Path.GetFullPath(dir);
            if (Application.s_DataFolder != null) PlayerPrefs.Unload();
            Directory.CreateDirectory(full);
            Directory.CreateDirectory(Path.Combine(full, "cache"));
            Application.s_DataFolder = full;
        }

        /// <summary>Starts the first scene now: clears the current one, builds the new one, runs Awake/OnEnable (Start comes with the next frame).</summary>
        public static void LoadScene(string name)
        {
            SceneManager.Switch(name, LoadSceneMode.Single, false);
        }

        /// <summary>Registers a prefab for Resources.Load(path); the prefab is taken out of the scene (no messages, not found).</summary>
        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            MakePrefab(prefab);
            Resources.s_Prefabs[resourcesPath.Replace('\\', '/').Trim('/')] = prefab;
        }

        /// <summary>Takes an object tree out of the scene so that it behaves as a prefab asset (for public prefab fields).</summary>
        public static void MakePrefab(GameObject prefab)
        {
            if (prefab.transform.parent != null) prefab.transform.SetParent(null, false);
            Lifecycle.MakeAsset(prefab);
        }

        /// <summary>Queues an action to run on the main thread at the start of the next frame (thread-safe).</summary>
        public static void RunOnMainThread(Action action)
        {
            if (action != null) s_MainThreadQueue.Enqueue(action);
        }

        /// <summary>Background work (a request, a thread) started: while any is pending, frames keep pace with real time.</summary>
        public static void BeginWork() { Interlocked.Increment(ref s_PendingWork); }

        /// <summary>Background work finished.</summary>
        public static void EndWork()
        {
            if (Interlocked.Decrement(ref s_PendingWork) < 0) Interlocked.Exchange(ref s_PendingWork, 0);
        }

        public static int PendingWork { get { return Volatile.Read(ref s_PendingWork); } }

        /// <summary>Runs one frame of 1/30 s game time.</summary>
        public static void Frame()
        {
            if (Volatile.Read(ref s_PendingWork) > 0)
            {
                // Keep game time from running ahead of the real time the background work needs.
                int wait = (int)(Time.FrameLength * 1000) - (int)s_FrameClock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep(wait);
            }
            s_FrameClock.Restart();
            s_MainThreadId = Environment.CurrentManagedThreadId;
            Scheduler.s_InFrame = true;
            try { RunFrame(); }
            finally { Scheduler.s_InFrame = false; }
            Time.Advance();
        }

        static void RunFrame()
        {
            Action action;
            while (s_MainThreadQueue.TryDequeue(out action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Lifecycle.RunStarts();
            // Fixed steps of Time.fixedDeltaTime that fit in the game time so far, as the player does.
            for (int i = 0; i < 10 && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + Time.deltaTime + 1e-6; i++)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Lifecycle.RunMessage("FixedUpdate");
            }
            Lifecycle.RunMessage("Update");
            Scheduler.Resume(false);
            Invoker.Run();
            Lifecycle.RunMessage("LateUpdate");
            Action hooks = FrameHooks;
            if (hooks != null)
            {
                try { hooks(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Scheduler.Resume(true);
            Lifecycle.RunPendingDestroys();
            SceneManager.RunPendingLoad();
            PlayerPrefs.Flush();
        }

        /// <summary>Runs frames for the given game time (unscaled).</summary>
        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameLength);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until cond holds (true) or timeoutSeconds of unscaled game time passed (false).</summary>
        public static bool RunUntil(Func<bool> cond, float timeoutSeconds = 30f)
        {
            double end = Time.s_UnscaledTime + timeoutSeconds;
            while (!cond())
            {
                if (Time.s_UnscaledTime >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) to the scripts, as the player does when the app goes to/returns from the background.</summary>
        public static void Pause(bool paused)
        {
            Lifecycle.Broadcast("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        /// <summary>Sends OnApplicationQuit to the scripts and saves PlayerPrefs, as the player does on quitting.</summary>
        public static void Quit()
        {
            Lifecycle.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
    }
}
