// Stand-in for UnityEngine.Resources and TextAsset: a text asset is read from the output's Resources/<path>.*
// (Game.csproj copies src/Resources there), none when no such file exists; any other asset is a blank placeholder
// of the asked type named after the path's last part (a prefab is an empty game object outside the scene until it
// is instantiated, holding the widgets its view Resources/<path>.txt lists, when there is one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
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
                s_loaded[key] = asset = (IsView(path, systemTypeInstance) ? null : TextFile(path, systemTypeInstance)) ?? (systemTypeInstance == typeof(TextAsset) ? null : Placeholder(path, systemTypeInstance));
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

        // A prefab's path names its view, not a text asset, unless a text asset is asked for.
        static bool IsView(string path, Type type) { return path.StartsWith("Prefabs/") && type != typeof(TextAsset); }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name) { m_asset = true };
                if (IsView(path, type) && TextFile(path, typeof(TextAsset)) is TextAsset view) Build(go, view.text);
                return typeof(Component).IsAssignableFrom(type) ? go.Attach((Component)Activator.CreateInstance(type, true)) : go;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        /// <summary>A view, one widget a line: "<name> <type> [<parent>] [<member>=<value>]..." puts the type's
        /// component on the object of that name (made once, under the parent's object, the root when none is named; a
        /// type alone, or the prefab's own name, is the root) and sets the member to the value (an asset: the one at
        /// that path), as the prefab keeps it; "active=false" makes the object start hidden.</summary>
        static void Build(GameObject root, string view)
        {
            var objects = new Dictionary<string, GameObject> { { root.name, root } };
            foreach (string line in view.Split('\n'))
            {
                List<string> words = new List<string>(line.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                List<string> fields = words.FindAll(w => w.Contains('='));
                words.RemoveAll(w => w.Contains('='));
                if (words.Count == 0) continue;
                GameObject go = root;
                if (words.Count > 1 && !objects.TryGetValue(words[0], out go))
                {
                    objects[words[0]] = go = new GameObject(words[0]) { m_asset = true };
                    go.transform.AttachTo(objects[words.Count > 2 ? words[2] : root.name].transform);
                }
                Type type = TypeNamed(words[words.Count > 1 ? 1 : 0]);
                Component c = go.GetComponent(type) ?? go.AddComponent(type);
                foreach (string field in fields)
                {
                    string member = field.Remove(field.IndexOf('=')), value = field.Substring(field.IndexOf('=') + 1);
                    if (member == "active") { go.SetActive(bool.Parse(value)); continue; }
                    FieldInfo f = type.GetField(member);
                    PropertyInfo p = f == null ? type.GetProperty(member) : null;
                    Type t = f?.FieldType ?? p.PropertyType;
                    object set = typeof(Object).IsAssignableFrom(t) ? Load(value, t) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                    if (f != null) f.SetValue(c, set); else p.SetValue(c, set);
                }
            }
        }

        static Type TypeNamed(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if ((assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name)) is Type type) return type;
            throw new ArgumentException("No type " + name);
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
