// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement): Input,
// PlayerPrefs (in memory), Resources, Debug, Application, QualitySettings, SceneManager and the
// inspector attributes. The host sets the input; nothing here talks to a device.
using System;
using System.Collections.Generic;
using System.IO;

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
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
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
