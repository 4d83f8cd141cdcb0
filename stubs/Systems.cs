// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement): Input,
// PlayerPrefs (kept across starts in a file in persistentDataPath, as Unity keeps them),
// Resources, Debug, Application, QualitySettings, SceneManager and the inspector attributes. The
// host sets the input; nothing here talks to a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public enum KeyCode { None, Return, Escape, End, F11 }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();

        public static string inputString { get; private set; } = "";
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);

        // The host's side: not Unity members.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void PressButton(string buttonName) => buttons.Add(buttonName);
        public static void Type(string text) => inputString += text;

        internal static void EndFrame()
        {
            keys.Clear();
            buttons.Clear();
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs");

        /// <summary>Read from the file at a start's first use; a line is key, "i" or "s", value, tab-separated.</summary>
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t', 3);
                    prefs[parts[0]] = parts[1] == "i" ? int.Parse(parts[2]) : parts[2];
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        /// <summary>Written at each change, so they outlast a start that ends at any point.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value));
        }

        /// <summary>A new start reads them back from the file (not a Unity member).</summary>
        internal static void Forget() => prefs = null;
    }

    public static class Resources
    {
        /// <summary>The prefab the host registered under that path, or null.</summary>
        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out Object o) ? o : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>True once the game has asked to quit (not a Unity member).</summary>
        public static bool quitRequested;
        /// <summary>saves/ in the current folder unless the host sets it.</summary>
        public static string persistentDataPath
        {
            get => dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "saves");
            set => dataPath = value;
        }
        public static void Quit() => quitRequested = true;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() => 2;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of this frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
