// The start: loads the scene into the engine stand-in and runs frames on typed events, one a
// line on standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns one text command per line into input state and host frames. Every command except tree ends
/// in at least one Host.Frame, so scripts see the change before the next line is read.
/// </summary>
public static class Runner
{
    /// <summary>
    /// Sets the engine globals before any scene object exists. With device false, the run counts as
    /// editor, so click, drag and zoom use the mouse and scroll wheel; with true, they use touches.
    /// Main never passes seed, so Random starts from 0.
    /// </summary>
    public static void Boot(string data, bool device, int seed = 0)
    {
        Application.persistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(Application.persistentDataPath);
        Application.isEditor = !device;
        Application.quit = false;
        Screen.width = 640;
        Screen.height = 480;
        UnityEngine.Random.InitState(seed);
        // An empty array rather than null, so scripts that read touches start with none.
        Input.touches = new Touch[0];
        // Scene.Build is installed as the builder ahead of LoadScene, which is handed Scene.name.
        Host.scene_builder = Scene.Build;
        Host.LoadScene(Scene.name);
        Host.Run(0.5f);
    }

    // Paths are object names joined by '/'; NAME#N is the N-th child of that name (from 0).
    public static GameObject Find(string path)
    {
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            string[] p = part.Split('#');
            int n = p.Length > 1 ? int.Parse(p[1]) : 0;
            // The first segment searches the root objects in Host.objects; each later segment
            // searches the children of the previous match. Names must match exactly.
            var pool = t == null ? Host.objects.Where(o => o.transform.parent == null).Select(o => o.transform) : t.Cast<Transform>();
            // Example: "root/joint#2" skips two of root's joints and returns the third. Too few
            // matches leave t null and throw ArgumentException, which Main prints before reading
            // on.
            t = pool.Where(c => c.name == p[0]).Skip(n).FirstOrDefault();
            if (t == null) throw new ArgumentException("no object at " + path);
        }
        return t.gameObject;
    }

    /// <summary>
    /// Turns a send argument into the value passed. It tries int, then bool, then float (numbers in
    /// the invariant culture), and otherwise keeps the string. "3" gives int 3, "0.5" float 0.5,
    /// "true" a bool, "left" the string, and no argument null.
    /// </summary>
    static object Parse(string s)
    {
        int i;
        bool b;
        float f;
        if (s == null) return null;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (bool.TryParse(s, out b)) return b;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        return s;
    }

    static Vector3 ScreenPoint(GameObject go)
    {
        // Projects the world position through the Camera on the first active object tagged
        // MainCamera; in Scene that is the camera under orbit_cam.
        return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
    }

    /// <summary>
    /// Replaces the whole touch list for one frame; calling it with nothing lifts every finger.
    /// </summary>
    static void Touches(params Touch[] touches)
    {
        Input.touches = touches;
        Host.Frame();
    }

    static Touch Finger(Vector2 pos, Vector2 delta, TouchPhase phase)
    {
        return new Touch { position = pos, deltaPosition = delta, phase = phase };
    }

    public static void Do(string line)
    {
        // Splits into at most three words, so the last keeps its spaces: "type GUI/save_gui/name
        // My car" puts "My car" in the field. Blank lines and lines starting with # do nothing.
        string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // f(k) reads word k as a float in the invariant culture, so "1.5" parses the same under
        // any locale.
        float f(int k) { return float.Parse(w[k], CultureInfo.InvariantCulture); }
        switch (w[0])
        {
            case "send":
                // The third word splits again into method and argument: "send root Hit 3" sends
                // Hit with int 3 to root.
                string[] m = w[2].Split(new[] { ' ' }, 2);
                Find(w[1]).SendMessage(m[0], Parse(m.Length > 1 ? m[1] : null));
                Host.Frame();
                break;
            case "type":
                Find(w[1]).GetComponent<UnityEngine.UI.InputField>().text = w.Length > 2 ? w[2] : "";
                Host.Frame();
                break;
            case "click":
                // The target's screen point also becomes Input.mousePosition, which a later drag
                // starts from.
                Vector3 p = ScreenPoint(Find(w[1]));
                Input.mousePosition = p;
                // Editor: mouse 0 is pressed and released on separate frames, two frames in all.
                // Device: Began, Stationary and Ended at the same point, then no touches, four
                // frames in all.
                if (Application.isEditor)
                {
                    Input.Press("mouse 0");
                    Host.Frame();
                    Input.Release("mouse 0");
                    Host.Frame();
                }
                else
                {
                    Touches(Finger(p, Vector2.zero, TouchPhase.Began));
                    Touches(Finger(p, Vector2.zero, TouchPhase.Stationary));
                    Touches(Finger(p, Vector2.zero, TouchPhase.Ended));
                    Touches();
                }
                break;
            case "key":
                // Press and release land on two frames; hold and release split them across two
                // commands so other commands or waits can run in between.
                Input.Press(w[1]);
                Host.Frame();
                Input.Release(w[1]);
                Host.Frame();
                break;
            case "hold":
                Input.Press(w[1]);
                Host.Frame();
                break;
            case "release":
                Input.Release(w[1]);
                Host.Frame();
                break;
            case "drag":
                // at is the current mouse position without z. The touch branch never moves it, so
                // two touch drags in a row start at the same point.
                Vector2 d = new Vector2(f(1), f(2)), at = Input.mousePosition;
                if (Application.isEditor)
                {
                    // Uses mouse 1, with the Mouse X and Mouse Y axes holding the whole delta for
                    // a single frame, and leaves the pointer at at + d.
                    Input.Press("mouse 1");
                    Input.SetAxis("Mouse X", d.x);
                    Input.SetAxis("Mouse Y", d.y);
                    Input.mousePosition = at + d;
                    Host.Frame();
                    Input.Release("mouse 1");
                    Host.Frame();
                }
                else
                {
                    // Only the Moved touch carries the delta; Began and Ended report zero.
                    Touches(Finger(at, Vector2.zero, TouchPhase.Began));
                    Touches(Finger(at + d, d, TouchPhase.Moved));
                    Touches(Finger(at + d, Vector2.zero, TouchPhase.Ended));
                    Touches();
                }
                break;
            case "zoom":
                float n = f(1);
                if (Application.isEditor)
                {
                    Input.mouseScrollDelta = new Vector2(0, n);
                    Host.Frame();
                }
                else
                {
                    // The two fingers mirror each other about the screen centre, which is (320,
                    // 240) at 640x480.
                    Vector2 c = new Vector2(Screen.width / 2, Screen.height / 2);
                    // The cast applies before the multiply, so |n| is truncated: n = 2.7 gives 20
                    // and n = 0.5 gives 0, which leaves only the Began frame.
                    int frames = (int)Math.Abs(n) * 10;
                    for (int k = 0; k <= frames; k++)
                    {
                        // Each finger sits 20 + 2k pixels from the centre for positive n, or 20 +
                        // 2(frames - k) for negative n. So n = 2 spreads them from 40 to 120
                        // pixels apart over 21 frames, and n = -2 pinches from 120 to 40.
                        Vector2 s = new Vector2(20 + 2 * (n > 0 ? k : frames - k), 0);
                        TouchPhase ph = k == 0 ? TouchPhase.Began : TouchPhase.Moved;
                        Touches(Finger(c - s, Vector2.zero, ph), Finger(c + s, Vector2.zero, ph));
                    }
                    Touches();
                }
                break;
            case "wait":
                Host.Run(f(1));
                break;
            case "tree":
                // With no path, every root object is printed; the text goes to Host.output.
                Host.output(Tree(w.Length > 1 ? Find(w[1]).transform : null));
                break;
            default:
                // An ArgumentException, so Main reports it and goes on to the next line.
                throw new ArgumentException("unknown event: " + line);
        }
    }

    // Stands in for the screen.
    public static string Tree(Transform t)
    {
        var sb = new StringBuilder();
        // null prints each root object in Host.objects order, from a copy taken first; TrimEnd
        // drops the last line break.
        if (t != null) Tree(t, 0, sb);
        else foreach (GameObject o in Host.objects.Where(o => o.transform.parent == null).ToArray()) Tree(o.transform, 0, sb);
        return sb.ToString().TrimEnd();
    }

    static void Tree(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        // Checks the object's own flag, so children under a hidden object are printed without the
        // mark.
        if (!t.gameObject.activeSelf) sb.Append(" [hidden]");
        // UI objects print no position or rotation; other objects print their world position and
        // Euler angles.
        if (!(t is RectTransform)) sb.Append(" pos=").Append(t.position).Append(" rot=").Append(t.eulerAngles);
        var text = t.GetComponent<UnityEngine.UI.Text>();
        if (text != null) sb.Append(" text=\"").Append(text.text).Append('"');
        var input = t.GetComponent<UnityEngine.UI.InputField>();
        if (input != null) sb.Append(" input=\"").Append(input.text).Append('"');
        var image = t.GetComponent<UnityEngine.UI.Image>();
        if (image != null && image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name);
        sb.AppendLine();
        foreach (Transform c in t) Tree(c, depth + 1, sb);
    }

    public static int Main(string[] args)
    {
        // --data DIR picks the data folder, or "data" when the flag or its value is missing;
        // --device switches input to touches.
        int i = Array.IndexOf(args, "--data");
        string data = i >= 0 && i + 1 < args.Length ? args[i + 1] : "data";
        Boot(data, args.Contains("--device"));
        string line;
        // Stops at the end of input or once Application.quit is set, then returns 0.
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            try { Do(line); }
            catch (ArgumentException e) { Console.Error.WriteLine(e.Message); }
        }
        return 0;
    }
}
