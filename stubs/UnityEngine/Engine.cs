// Stand-in for the Unity engine (not the engine): time, input, saved preferences, resources,
// the camera, animation, sound and the log. No device behind any of them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;

        public static float time => PlayerLoop.steps * fixedDeltaTime;
    }

    public enum KeyCode
    {
        A,
        D
    }

    public static class Input
    {
        // The keys that the host holds down.
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        public static int width = 1280;

        public static int height = 720;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    // Kept in a text file in the working folder, a "key<TAB>i|s<TAB>value" line each.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FileName))
                    {
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            string[] parts = line.Split('\t', 3);
                            values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2]) : parts[2];
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;

        public static string GetString(string key) => Values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetString(string key, string value) => Values[key] = value;

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                lines.Add(pair.Key + "\t" + (pair.Value is int ? "i" : "s") + "\t" + pair.Value);
            }
            File.WriteAllLines(FileName, lines);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The scene registers each asset that the game loads by path.
        public static void Register(string path, Object asset) => assets[path] = asset;

        internal static void Clear() => assets.Clear();

        public static Object Load(string path, Type type)
            => assets.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset) ? asset : null;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Animation : Behaviour
    {
        // The clip that was last faded in.
        public string clipName { get; private set; }

        public void CrossFade(string animation) => clipName = animation;
    }

    public class Camera : Behaviour
    {
        private static Camera first;

        public static Camera main
        {
            get
            {
                if (!first)
                {
                    first = Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled);
                }
                return first;
            }
        }

        // A plain projection that ignores the rotation: 10 pixels a unit from the screen's centre,
        // height and depth both upward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(Screen.width / 2 + d.x * 10f, Screen.height / 2 + (d.y + d.z) * 10f, d.magnitude);
        }
    }
}
