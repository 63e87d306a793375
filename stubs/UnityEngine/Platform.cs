// Stand-in for the Unity engine: Debug, Application, PlayerPrefs (kept in a text file), Screen and
// Input (fed by the host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly Regex richText = new Regex("</?(color|b|i|size)(=[^>]*)?>");

        public static void Log(object message) { Console.WriteLine(richText.Replace(message == null ? "Null" : message.ToString(), string.Empty)); }
        public static void LogError(object message) { Log("ERROR: " + message); }
        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace ?? string.Empty;
            int end = trace.IndexOf('\n');
            Log("EXCEPTION: " + exception.GetType().Name + ": " + exception.Message + " " + (end < 0 ? trace : trace.Substring(0, end)).Trim());
        }
        /// <summary>
        /// Draws nothing, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>Ends the host's loop.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the URL and opens nothing, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>Writes a blank placeholder image (a 1x1 PNG) at the path.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        }

    }

    /// <summary>
    /// Kept in a text file, one "key, type, value" line each, written on every change. The path is
    /// the environment variable PLAYERPREFS_PATH, else playerprefs.txt in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string path;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Reload();
                return values;
            }
        }

        /// <summary>Host side: reads the file again (a restart of the program).</summary>
        internal static void Reload()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(path)) path = "playerprefs.txt";
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]);
                string value = Unescape(parts[2]);
                switch (parts[1])
                {
                    case "int": values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    default: values[key] = value; break;
                }
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(p.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size is seen at once, while Unity applies a resolution change only after the
            // current frame ends.
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    /// <summary>
    /// Input of the frame as the host feeds it: keys, mouse and touches; "Cancel" is Escape, the
    /// axes Horizontal/Vertical come from the arrows and WASD as -1, 0 or 1.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static bool[] mouse = new bool[3], mousePrevious = new bool[3], mouseDown = new bool[3];
        static Vector3 mousePos;
        static Touch[] current = new Touch[0];
        static Vector2[] fed = new Vector2[0];

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

        public static bool GetButtonDown(string button) { return GetKeyDown(ButtonKey(button)); }

        public static float GetAxis(string axis)
        {
            // The value jumps straight between -1, 0 and 1, while Unity's GetAxis smooths keyboard
            // axes over time and only GetAxisRaw gives such unsmoothed values.
            if (axis == "Horizontal") return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
            if (axis == "Vertical") return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        public static bool GetMouseButton(int button) { return mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static Vector3 mousePosition { get { return mousePos; } }

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        static float Pair(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

        static KeyCode ButtonKey(string button)
        {
            switch (button)
            {
                case "Cancel": return KeyCode.Escape;
                case "Submit": return KeyCode.Return;
                case "Jump": return KeyCode.Space;
                // Only the left Control key fires here, while Unity's default Fire1 also answers
                // the left mouse button.
                case "Fire1": return KeyCode.LeftControl;
                default: throw new ArgumentException("Input Button " + button + " is not setup.");
            }
        }

        /// <summary>Unity's key names: "a", "1", "escape", "left"... or a KeyCode name.</summary>
        public static KeyCode KeyFromName(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name.ToLowerInvariant())
            {
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "enter": return KeyCode.Return;
            }
            KeyCode key;
            if (Enum.TryParse(name, true, out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>Host side: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        /// <summary>Host side: the mouse button state and position.</summary>
        public static void SetMouse(int button, bool down, Vector3 position)
        {
            mouse[button] = down;
            mousePos = position;
        }

        /// <summary>Host side: the fingers on the screen; a new one begins, the others stay or move.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            fed = positions;
        }

        internal static void BeginFrame()
        {
            pressed = new HashSet<KeyCode>(held);
            pressed.ExceptWith(previous);
            previous = new HashSet<KeyCode>(held);
            for (int i = 0; i < mouse.Length; i++)
            {
                mouseDown[i] = mouse[i] && !mousePrevious[i];
                mousePrevious[i] = mouse[i];
            }
            // A finger that is no longer fed is simply dropped with no frame in the Ended phase,
            // and fingerId is just the array index, unlike Unity, which reports Ended once and
            // keeps a finger's id while it stays down.
            Touch[] next = new Touch[fed.Length];
            for (int i = 0; i < fed.Length; i++)
            {
                next[i].fingerId = i;
                next[i].position = fed[i];
                next[i].tapCount = 1;
                if (i >= current.Length) next[i].phase = TouchPhase.Began;
                else
                {
                    next[i].deltaPosition = fed[i] - current[i].position;
                    next[i].phase = next[i].deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
            }
            current = next;
        }

        internal static void Reset()
        {
            held.Clear();
            previous.Clear();
            pressed.Clear();
            mouse = new bool[3];
            mousePrevious = new bool[3];
            mouseDown = new bool[3];
            mousePos = Vector3.zero;
            current = new Touch[0];
            fed = new Vector2[0];
        }
    }
}
