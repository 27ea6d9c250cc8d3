/*
 * Stand-in for Unity's engine services, not the engine's own: time, input, screen, network state,
 * logging to the console, the Resources folder beside the program, player preferences kept in a
 * file, render settings and the attributes the scripts carry. Input, Screen and the network state
 * are set by the host's part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Ahead are Screen, Application, Debug, Resources, PlayerPrefs and RenderSettings.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static bool[] s_held = new bool[3];
        static bool[] s_heldLastFrame = new bool[3];

        public static bool multiTouchEnabled;
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        /// <summary>
        /// For the host: a button's Down and Up hold for the frame after it changes.
        /// </summary>
        public static void SetMouseButton(int button, bool held)
        {
            s_held[button] = held;
        }

        public static bool GetMouseButton(int button) { return s_held[button]; }
        public static bool GetMouseButtonDown(int button) { return s_held[button] && !s_heldLastFrame[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_held[button] && s_heldLastFrame[button]; }

        internal static void EndFrame()
        {
            Array.Copy(s_held, s_heldLastFrame, s_held.Length);
        }

        internal static void Reset()
        {
            s_held = new bool[3];
            s_heldLastFrame = new bool[3];
            multiTouchEnabled = false;
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unlike Unity, where Screen.width and height are read-only and report the real screen,
        /// these are plain fields that start at 1920 by 1080 and keep whatever is written to them.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // Unity opens the URL in a browser; this stub only prints it.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message + " (" + context + ")"); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            // Unity draws the line in the Scene view; this stub writes it to the console as text.
            Console.WriteLine("DrawLine " + start + " " + end + " " + color);
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: a .txt file gives a TextAsset and a .mat
    /// file a blank Material, named after the file.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Unlike Unity, which loads any asset type from its Resources folders, this stub only
        /// recognizes .txt and .mat files.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            }
            if (File.Exists(file + ".mat"))
            {
                return new Material { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            assetToUnload.m_destroyed = true;
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt beside the program, one key a line, written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity also writes player preferences when the application quits; here changes reach the
        /// file only through Save.
        /// </summary>
        static Dictionary<string, object> s_prefs;

        static string FilePath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_prefs == null)
                {
                    s_prefs = new Dictionary<string, object>();
                    foreach (string line in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
                    {
                        string[] parts = line.Split('\t');
                        s_prefs[parts[0]] = parts[1] == "i" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                            : parts[1] == "f" ? (object)float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
                    }
                }
                return s_prefs;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pref in Prefs)
            {
                string type = pref.Value is int ? "i" : pref.Value is float ? "f" : "s";
                lines.Add(pref.Key + "\t" + type + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pref.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        /// <summary>
        /// Unity keeps the menu name; this stub ignores it.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
