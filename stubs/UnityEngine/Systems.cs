// Stand-in for Unity's engine services: Time, Debug, PlayerPrefs (kept in a file in the host's data
// folder), Resources, Application, Screen and Input (the pointer the host moves and presses).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Time
    {
        internal static double timeD;
        internal static double fixedTimeD;
        static float frameDelta;
        static bool inFixed;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        public static float time { get { return (float)(inFixed ? fixedTimeD : timeD); } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            // The real frame delta is used exactly as given, only scaled by timeScale, whereas
            // Unity caps each step at Time.maximumDeltaTime.
            frameDelta = realDelta * timeScale;
            timeD += frameDelta;
        }

        internal static void BeginFixed()
        {
            fixedTimeD += fixedDeltaTime;
            inFixed = true;
        }

        internal static void EndFixed() { inFixed = false; }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        internal static Application.LogCallback callback;

        static void Write(string message, string stack, LogType type)
        {
            if (!(Engine.Quiet && (type == LogType.Log || type == LogType.Warning)))
            {
                (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? message : type + ": " + message + (type == LogType.Exception ? "\n" + stack : string.Empty));
            }
            Application.LogCallback handler = callback;
            if (handler != null) handler(message, stack, type);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log); }

        public static void LogWarning(object message) { Write(message == null ? "Null" : message.ToString(), string.Empty, LogType.Warning); }

        public static void LogError(object message) { Write(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static bool dirty;

        static string FilePath
        {
            get { return Engine.DataFolder == null ? null : Path.Combine(Engine.DataFolder, "playerprefs.txt"); }
        }

        internal static void Load()
        {
            values.Clear();
            string path = FilePath;
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(text);
                else if (parts[0] == "f") values[key] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                else values[key] = text;
            }
        }

        internal static void Flush()
        {
            if (!dirty) return;
            dirty = false;
            string path = FilePath;
            if (path == null) return;
            Directory.CreateDirectory(Engine.DataFolder);
            File.WriteAllLines(path, values.Select(pair =>
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
                return kind + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(text);
            }));
        }

        static void Set(string key, object value)
        {
            object old;
            if (values.TryGetValue(key, out old) && old.Equals(value)) return;
            values[key] = value;
            dirty = true;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        // Unity's native side hands a null default back as an empty string.
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is string s ? s : defaultValue ?? string.Empty;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteAll()
        {
            values.Clear();
            dirty = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static int targetFrameRate;

        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string loadedLevelName { get { return Engine.loadedScene; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        /// <summary>
        /// Only prints the address to standard output, whereas Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// <summary>
        /// Only sets Engine.QuitRequested, whereas Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        public static void RegisterLogCallback(LogCallback handler) { Debug.callback = handler; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// Fixed at 1280 by 720 unless code assigns other values, whereas Unity reports the real
        /// window or display size and has no public field for it.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { R }

    public static class Input
    {
        static Vector3 pointer;
        static bool held, pendingDown, pendingUp, down, up;

        internal static void SetPointer(Vector3 position, bool press)
        {
            pointer = position;
            if (press && !held) pendingDown = true;
            if (!press && held) pendingUp = true;
            held = press;
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
        }

        internal static void EndFrame() { down = up = false; }

        public static Vector3 mousePosition { get { return pointer; } }

        /// <summary>
        /// Only button 0 is ever reported, whereas Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        // The pointer is a mouse-style pointer: no touches are reported.
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "No touch " + index); }

        // A phone has no keyboard: no key is ever held.
        public static bool GetKey(KeyCode key) { return false; }
    }
}
