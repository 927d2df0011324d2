// Stand-in for the engine's time, input and platform services (not the engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Space }

    // The host sets what is held; Down and Up are seen for one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static Touch[] touches = new Touch[0];
        static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        static string Name(KeyCode k) { return k.ToString().ToLowerInvariant(); }

        public static void Press(string key) { if (held.Add(key)) down.Add(key); }
        public static void Release(string key) { if (held.Remove(key)) up.Add(key); }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }

        public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
        public static bool GetKeyDown(string key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
        public static bool GetKeyUp(string key) { return up.Contains(key); }
        public static bool GetMouseButton(int b) { return held.Contains("mouse " + b); }
        public static bool GetMouseButtonDown(int b) { return down.Contains("mouse " + b); }
        public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int i) { return touches[i]; }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            axes.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static bool isEditor = true;
        public static string persistentDataPath = ".";
        public static bool quit;
        /// <summary>
        /// Only English and Russian are told apart here, and any other UI culture gives English,
        /// while Unity reports many more languages.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }
        /// <summary>
        /// Only writes the address to the log here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { quit = true; Debug.Log("Quit"); }
    }

    // Kept in a file under persistentDataPath, so values last across starts.
    public static class PlayerPrefs
    {
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            var d = new Dictionary<string, string>();
            if (File.Exists(File_))
                foreach (string line in File.ReadAllLines(File_))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1);
                }
            return d;
        }
        static void Write(string key, string value)
        {
            var d = Read();
            d[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(File_, d.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static void SetFloat(string key, float v) { Write(key, v.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetInt(string key, int v) { Write(key, v.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key)
        {
            string v;
            return Read().TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.output(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.output("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { Gizmos.lines.Add(new[] { start, start + dir }); }
    }

    // The frame's drawn lines and cubes are kept, since nothing is rendered.
    public static class Gizmos
    {
        public static Color color;
        public static List<Vector3[]> lines = new List<Vector3[]>();
        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new[] { from, to }); }
        /// <summary>
        /// size is ignored here: the cube is kept as a zero-length line at its center.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { lines.Add(new[] { center, center }); }
    }

    public static class Screen
    {
        public static int width = 320;
        public static int height = 240;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) { Host.RequestScene(name); }
        public static Scene GetActiveScene() { return new Scene { name = Host.scene_name }; }
    }
}
