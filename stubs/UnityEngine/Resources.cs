// Stand-in for UnityEngine.Resources and TextAsset: a text asset is read from the output's Resources/<path>.*
// (Game.csproj copies src/Resources there), none when no such file exists; any other asset is a blank placeholder
// of the asked type named after the path's last part (a prefab is an empty game object outside the scene until it
// is instantiated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text { get { using (var r = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (!s_loaded.TryGetValue(key, out Object asset) || asset == null)
                s_loaded[key] = asset = TextFile(path, systemTypeInstance) ?? (systemTypeInstance == typeof(TextAsset) ? null : Placeholder(path, systemTypeInstance));
            return asset;
        }

        static TextAsset TextFile(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path)), name = Path.GetFileName(path);
            if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(file) == name) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name) { m_asset = true };
                return typeof(Component).IsAssignableFrom(type) ? go.Attach((Component)Activator.CreateInstance(type, true)) : go;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        /// <summary>Every loaded object of the type, in the scene or not, as an array of that type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> all = Object.live.FindAll(o => !o.m_destroyed && type.IsInstanceOfType(o));
            var result = (Object[])Array.CreateInstance(type, all.Count);
            all.CopyTo(result);
            return result;
        }

        /// <summary>Nothing here holds memory worth freeing: the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
