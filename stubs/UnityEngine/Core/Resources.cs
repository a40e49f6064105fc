// Stand-in for UnityEngine's Resources and TextAsset (Unity engine is not available here): assets are files under the Resources folder beside the build output, prefabs are registered by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                // Unity drops a UTF-8 byte order mark.
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            GameObject prefab;
            if (s_Prefabs.TryGetValue(path, out prefab))
                return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object asset = LoadFile(path, systemTypeInstance);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            string full = Path.Combine(Folder, path);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
                Object asset = Make(file, name, type);
                if (asset != null) return asset;
            }
            return null;
        }

        static Object Make(string file, string name, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            byte[] data = File.ReadAllBytes(file);
            Object asset;
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                tex.name = name;
                if (type == typeof(Sprite))
                {
                    Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    sprite.name = name;
                    return sprite;
                }
                asset = tex;
            }
            else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg")
                asset = AudioClip.FromBytes(data, name);
            else
                asset = new TextAsset(data) { name = name };
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the cache keeps every asset, and the operation is done at
            // once, unlike Unity, which frees unreferenced assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        internal static void Reset()
        {
            s_Prefabs.Clear();
            s_Cache.Clear();
        }
    }
}
