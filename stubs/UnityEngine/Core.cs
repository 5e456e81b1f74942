// Stand-in for Unity's UnityEngine API (Time, Debug, PlayerPrefs, Input, KeyCode, Screen, Gizmos),
// written from what the game's scripts call, not from Unity's sources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Fixed step: every frame lasts 0.02 s.</summary>
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Writes every line to the console and to Host.Log ("Log: ", "Warning: ", "Error: ", "Exception: ").</summary>
    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored; Unity uses it only to tie the console entry to that
        /// object.
        /// </summary>
        static void Write(string kind, object message, Object context)
        {
            string line = kind + (message?.ToString() ?? "Null");
            Host.Log.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) => Write("Log: ", message, null);
        public static void Log(object message, Object context) => Write("Log: ", message, context);
        public static void LogWarning(object message) => Write("Warning: ", message, null);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message, context);
        public static void LogError(object message) => Write("Error: ", message, null);
        public static void LogError(object message, Object context) => Write("Error: ", message, context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            string where = context is null ? "" : $" (in {context.name})";
            string line = $"Exception: {exception.GetType().Name}: {exception.Message}{where}";
            Host.Log.Add(line);
            // Only the first stack line is printed; Unity's console keeps the whole trace.
            Console.WriteLine(line + Environment.NewLine + exception.StackTrace?.Split('\n')[0]);
        }
    }

    /// <summary>In memory; cleared by Host.Reset.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>Set by the host: mousePosition directly, keys through Host.PressKey.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        internal static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// This reads the same set as GetKeyDown, so a key counts as held only in the frame it went
        /// down; Unity's GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        internal static void BeginFrame() { down.Clear(); down.UnionWith(queued); queued.Clear(); }
        internal static void Clear() { mousePosition = Vector3.zero; queued.Clear(); down.Clear(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Minus = 45, Equals = 61,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600; Unity's Screen reports the real window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
