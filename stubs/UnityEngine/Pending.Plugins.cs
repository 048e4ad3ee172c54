// Temporary: engine members the plug-in stand-ins need until the engine stand-in has them (Unity's real signatures).
using System;
using System.IO;

namespace UnityEngine
{
    public struct Color { public float r, g, b, a; }

    public struct Vector3 { public float x, y, z; }

    public class Texture2D : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            return null;
        }
    }
}
