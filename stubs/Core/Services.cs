// Stand-in for the Unity engine (not the real thing): Time, Input, Debug, PlayerPrefs, Resources, Application, JsonUtility, ScriptableObject.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, fixedNow, unscaledNow;
        internal static float delta, unscaledDelta;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? fixedNow : now);
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>
        /// This is stepped only by Advance, so it stays fixed within a frame, unlike Unity, where
        /// it reads the real clock and changes during a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDelta = seconds;
            unscaledNow += seconds;
            // The frame step is not capped, unlike Unity, which limits deltaTime by
            // Time.maximumDeltaTime.
            delta = seconds * timeScale;
            now += delta;
        }

        internal static void Clear()
        {
            now = fixedNow = unscaledNow = 0;
            delta = unscaledDelta = 0;
            inFixed = false;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    // Answers what the host set; a press is "down" on the first frame it is seen, "up" on the first frame after release.
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, bool> held = new Dictionary<string, bool>();
        static readonly HashSet<string> before = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetButton(string name, bool isHeld) => held["b:" + name] = isHeld;
        public static void SetKey(string name, bool isHeld) => held["k:" + name] = isHeld;
        public static void SetMouseButton(int button, bool isHeld) => held["m:" + button] = isHeld;

        /// <summary>
        /// An axis the host never set reads 0 here, unlike Unity, which throws for an axis that is
        /// not set up; the value is returned as set, with no smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButton(string buttonName) => Held("b:" + buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains("b:" + buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains("b:" + buttonName);
        public static bool GetKeyDown(string name) => down.Contains("k:" + name);
        public static bool GetMouseButton(int button) => Held("m:" + button);
        public static bool GetMouseButtonDown(int button) => down.Contains("m:" + button);
        public static bool GetMouseButtonUp(int button) => up.Contains("m:" + button);

        static bool Held(string key) => held.TryGetValue(key, out bool h) && h;

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyValuePair<string, bool> pair in held)
            {
                if (pair.Value && before.Add(pair.Key))
                {
                    down.Add(pair.Key);
                }
                else if (!pair.Value && before.Remove(pair.Key))
                {
                    up.Add(pair.Key);
                }
            }
        }

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            before.Clear();
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<(Vector3 from, Vector3 to, Color color)> Lines = new List<(Vector3 from, Vector3 to, Color color)>();

        public static void Log(object message) => Write(message);
        public static void LogWarning(object message) => Write(message);
        /// <summary>
        /// Warnings and errors are stored and printed exactly like plain logs, with nothing marking
        /// their level, unlike Unity's console, which keeps the log type.
        /// </summary>
        public static void LogError(object message) => Write(message);

        static void Write(object message)
        {
            string text = message?.ToString() ?? "Null";
            Logs.Add(text);
            Console.WriteLine(text);
        }

        /// <summary>
        /// The duration is ignored here; in Unity the line stays visible for that many seconds.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) => Lines.Add((start, end, color));
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        /// <summary>
        /// Values live only in memory for this run, unlike Unity, which writes them to persistent
        /// storage.
        /// </summary>
        public static void Save()
        {
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host: makes the asset loadable under that name.
        public static void Register(string name, Object asset) => assets[name] = asset;

        public static Object Load(string path) => assets.TryGetValue(path, out Object a) && a ? a : null;

        internal static void Clear()
        {
            foreach (Object asset in assets.Values)
            {
                asset.destroyed = true;
            }
            assets.Clear();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>
        /// This is fixed to LinuxPlayer whatever machine runs the code, unlike Unity, which reports
        /// the platform the player is running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json fills public properties too and skips private [SerializeField] fields,
        /// unlike Unity's JsonUtility, which follows the serializer's field rules.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serializer.New(type);
            Serializer.Fill(so, 0);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }
}
