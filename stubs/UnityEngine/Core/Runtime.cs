/*
 * Stand-ins for Unity's runtime services: Time, Application, Debug, Screen, Input, PlayerPrefs,
 * QualitySettings, Gizmos, the script attributes and the small enums the scripts name. What Unity
 * would read from the device (paths, screen, touches, keys) the host sets through EngineHost.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public enum LogType
    {
        Error, Assert, Warning, Log, Exception
    }

    public enum RuntimePlatform
    {
        LinuxPlayer, IPhonePlayer
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static string dataPath { get; internal set; }

        public static string persistentDataPath { get; internal set; }

        /// <summary>
        /// Fixed at false here, while Unity gives true when running in the Editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the machine, unlike Unity, which reports the
        /// platform it really runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static NetworkReachability internetReachability { get; internal set; }

        /// <summary>
        /// Only prints the address, while Unity opens it with the device's default handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(condition, stackTrace, type);
            }
            if (logMessageReceivedThreaded != null)
            {
                logMessageReceivedThreaded(condition, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(Convert.ToString(message), Environment.StackTrace, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(Convert.ToString(message), Environment.StackTrace, LogType.Error);
        }

        internal static void Write(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            Application.RaiseLog(message, stackTrace, type);
        }

        /// <summary>
        /// Draws nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    /// <summary>
    /// Editor drawing: nothing is drawn here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }

        public static int height { get; internal set; }
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public enum KeyCode
    {
        None, Escape
    }

    public struct Touch
    {
        // The stand-in's entry for the host: a touch as the device would report it.
        public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase, float pressure)
        {
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
            this.pressure = pressure;
        }

        public Vector2 position { get; private set; }

        public Vector2 deltaPosition { get; private set; }

        public TouchPhase phase { get; private set; }

        public float pressure { get; private set; }
    }

    public static class Input
    {
        internal static Touch[] currentTouches = new Touch[0];
        internal static Vector3 mouse;
        internal static Vector3 mouseDelta;
        internal static bool mouseHeld;
        internal static bool mouseDown;
        internal static bool mouseUp;
        internal static bool pressureSupported;
        internal static List<string> keysDown = new List<string>();

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static bool touchPressureSupported
        {
            get { return pressureSupported; }
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        /// <summary>
        /// A name that is not held gives false here, even an unknown one, for which Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Only button 0 is tracked, so any other button gives false, unlike Unity, which reports
        /// each button's state.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && (mouseHeld || mouseDown);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        // "Mouse X" and "Mouse Y": the mouse's movement this frame, scaled as Unity's default
        // axis sensitivity (0.1) scales it.
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X")
            {
                return mouseDelta.x * 0.1f;
            }
            if (axisName == "Mouse Y")
            {
                return mouseDelta.y * 0.1f;
            }
            // Any other axis name gives 0 here, even Unity's default Horizontal and Vertical,
            // while Unity throws an ArgumentException for an axis not set up.
            return 0;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
            mouseDelta = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static void Load()
        {
            if (values != null && loadedFrom == FilePath)
            {
                return;
            }
            loadedFrom = FilePath;
            values = new Dictionary<string, int>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int split = line.LastIndexOf('=');
                if (split > 0)
                {
                    values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                }
            }
        }

        public static int GetInt(string key)
        {
            Load();
            int value;
            return values.TryGetValue(key, out value) ? value : 0;
        }

        /// <summary>
        /// Rewrites the whole file on every call, while Unity keeps prefs in platform storage and
        /// writes them on Save or on quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
