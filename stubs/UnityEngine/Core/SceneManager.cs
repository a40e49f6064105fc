// Stand-in for UnityEngine.SceneManagement (Unity engine is not available here): scenes are made by the host's scene builder, not loaded from files.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string m_Name;
        readonly int m_BuildIndex;

        internal Scene(string name, int buildIndex) { m_Name = name; m_BuildIndex = buildIndex; }

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        /// <summary>
        /// Only the active scene counts as loaded here, so a scene loaded additively reports false,
        /// unlike Unity.
        /// </summary>
        public bool isLoaded { get { return m_Name != null && m_Name == SceneManager.s_ActiveName; } }
        public bool IsValid() { return m_Name != null; }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Name == rhs.m_Name; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Name != rhs.m_Name; }
        public override bool Equals(object other) { return other is Scene && (Scene)other == this; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    public static class SceneManager
    {
        internal static string s_ActiveName;
        static string s_PendingName;
        static LoadSceneMode s_PendingMode;
        static AsyncOperation s_PendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return Host.SceneNames.Count; } }

        internal static int IndexOf(string name)
        {
            int i = Host.SceneNames.IndexOf(name);
            // A name missing from the list is appended, so loading an unknown scene goes ahead and
            // raises sceneCountInBuildSettings, while Unity logs that the scene is not in the
            // build settings and loads nothing.
            if (i < 0) { Host.SceneNames.Add(name); i = Host.SceneNames.Count - 1; }
            return i;
        }

        static string NameOf(int index)
        {
            if (index < 0 || index >= Host.SceneNames.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return Host.SceneNames[index];
        }

        public static Scene GetActiveScene() { return s_ActiveName == null ? new Scene("", -1) : new Scene(s_ActiveName, IndexOf(s_ActiveName)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { string n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_PendingName = sceneName;
            s_PendingMode = mode;
            s_PendingOperation = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            string n = NameOf(sceneBuildIndex);
            return n == null ? null : LoadSceneAsync(n, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // Progress jumps straight to 0.9, the value at which Unity holds an operation whose
            // allowSceneActivation is false; Unity climbs to it over several frames.
            op.m_Progress = 0.9f;
            s_PendingName = sceneName;
            s_PendingMode = mode;
            s_PendingOperation = op;
            return op;
        }

        // End of frame: the pending scene (if any, and allowed) replaces the current one.
        internal static void RunPendingLoad()
        {
            if (s_PendingName == null) return;
            if (s_PendingOperation != null && !s_PendingOperation.allowSceneActivation) return;
            string name = s_PendingName;
            LoadSceneMode mode = s_PendingMode;
            AsyncOperation op = s_PendingOperation;
            s_PendingName = null;
            s_PendingOperation = null;
            Switch(name, mode, true);
            if (op != null) op.SetDone();
        }

        internal static void Switch(string name, LoadSceneMode mode, bool sendLevelLoaded)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Lifecycle.s_Objects.ToArray())
                    if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) Lifecycle.DestroyNow(go);
                s_ActiveName = name;
                Time.s_LevelLoadTime = Time.s_Time;
            }
            int index = IndexOf(name);
            Lifecycle.s_Loading++;
            try
            {
                if (Host.SceneBuilder != null) Host.SceneBuilder(name);
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { Lifecycle.s_Loading--; }
            if (Lifecycle.s_Loading == 0) Lifecycle.EndLoading();
            Scene scene = new Scene(name, index);
            try
            {
                if (sendLevelLoaded) Lifecycle.Broadcast("OnLevelWasLoaded", index);
                if (sceneLoaded != null) sceneLoaded(scene, mode);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            s_ActiveName = null;
            s_PendingName = null;
            s_PendingOperation = null;
            sceneLoaded = null;
        }
    }
}
