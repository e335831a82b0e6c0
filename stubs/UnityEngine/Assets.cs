// Stand-in for the Unity engine (UnityEngine): assets (ScriptableObject, TextAsset, Sprite, AudioClip) and Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    // Blank placeholder: only its name matters here.
    public sealed class Sprite : Object
    {
    }

    // Blank clip; length is read from a .wav file's header.
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path, Type type)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject prefab))
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (s_Loaded.TryGetValue((path, type), out Object cached)) return cached;
            Object asset = LoadFile(path, type);
            if (asset is not null) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return s_Loaded[(path, type)] = asset;
        }

        private static Object LoadFile(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string[] found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
                Array.Sort(found, StringComparer.Ordinal);
                return found.Length == 0 ? null : new TextAsset(File.ReadAllText(found[0]));
            }
            if (type == typeof(AudioClip))
            {
                if (!File.Exists(file + ".wav")) return null;
                byte[] wav = File.ReadAllBytes(file + ".wav");
                int byteRate = wav.Length >= 44 ? BitConverter.ToInt32(wav, 28) : 0;
                return new AudioClip { length = byteRate > 0 ? (wav.Length - 44) / (float)byteRate : 0 };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (!File.Exists(file + ".json")) return null;
                ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), asset);
                return asset;
            }
            // Sprites and every other type load as null here, unlike Unity, which loads them from
            // asset files in Resources folders.
            return null;
        }
    }
}
