// Stand-in for the engine's player loop (not the engine): the host-facing side that the start
// (example/) and the tests use to build a scene, feed input and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pending_destroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool building;
        static string pending_scene;
        public static int frame;
        // Builds the named scene: the start's part.
        public static Action<string> scene_builder;
        public static string scene_name;
        // Where printed lines and errors go.
        public static Action<string> output = Console.WriteLine;
        public static List<string> errors = new List<string>();

        public static void LoadScene(string name)
        {
            foreach (GameObject o in objects.ToArray()) MarkDestroyed(o);
            objects.Clear();
            coroutines.Clear();
            pending_destroy.Clear();
            building = true;
            scene_name = name;
            try { scene_builder(name); }
            finally { building = false; }
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent == null && o.activeInHierarchy) Awaken(o);
        }

        // Prefabs are kept out of the scene: never awake, never updated, never found.
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
            return go;
        }

        internal static void RequestScene(string name) { pending_scene = name; }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds / Time.fixedDeltaTime); i < n; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.time += Time.fixedDeltaTime;
            // Each frame lasts exactly fixedDeltaTime and runs FixedUpdate exactly once. In the
            // engine, frame time varies and FixedUpdate may run zero or several times per frame.
            Time.deltaTime = Time.fixedDeltaTime;
            Gizmos.lines.Clear();
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live)
                if (!b.started && Alive(b)) { b.started = true; Call(b, "Start", null); }
            foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "FixedUpdate", null);
            Physics.Step();
            foreach (MonoBehaviour b in Live()) if (Alive(b)) Call(b, "Update", null);
            foreach (Animation a in Physics.Live<Animation>()) a.Advance(Time.deltaTime);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.end_of_frame && c.wake_frame <= frame && c.wake_time <= Time.time + 1e-4f) Step(c);
            if (Application.isEditor)
                foreach (MonoBehaviour b in Live()) if (Alive(b)) Call(b, "OnDrawGizmos", null);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.end_of_frame) { c.end_of_frame = false; Step(c); }
            coroutines.RemoveAll(c => c.done);
            DestroyPending();
            Input.EndFrame();
            if (pending_scene != null)
            {
                string s = pending_scene;
                pending_scene = null;
                LoadScene(s);
            }
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
                if (o.activeInHierarchy)
                    list.AddRange(o.components.OfType<MonoBehaviour>().Where(b => b.awoken));
            return list;
        }
        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void DestroyPending()
        {
            while (pending_destroy.Count > 0)
            {
                Object[] list = pending_destroy.ToArray();
                pending_destroy.Clear();
                foreach (Object o in list)
                {
                    if (o.destroyed) continue;
                    Component c = o as Component;
                    if (o is GameObject) { ((GameObject)o).transform.Detach(); MarkDestroyed((GameObject)o); }
                    else if (c != null) { c.gameObject.components.Remove(c); c.destroyed = true; }
                    else o.destroyed = true;
                }
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform.children.ToArray()) MarkDestroyed(t.gameObject);
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
        }

        // Awake for every behaviour of an active hierarchy that has not had it yet.
        internal static void Awaken(GameObject go)
        {
            if (building || go.is_prefab) return;
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
                if (!b.awoken && !b.destroyed) { b.awoken = true; Call(b, "Awake", null); }
        }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !building && !cloning && !c.gameObject.is_prefab && c.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
        }

        // ---- messages
        internal static MethodInfo FindMethod(Type t, string name, int max_params)
        {
            string key = t.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type s = t; s != null && m == null; s = s.BaseType)
                    m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            return m != null && m.GetParameters().Length <= max_params ? m : null;
        }

        static object Call(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 1);
            if (m == null) return null;
            return Invoke(b, m, value);
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (value != null && !pt.IsInstanceOfType(value) && value is IConvertible) value = Convert.ChangeType(value, pt);
                args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object r = m.Invoke(b, args);
                if (r is IEnumerator) Start(b, (IEnumerator)r);
                return r;
            }
            catch (TargetInvocationException e) { Error(b, m.Name, e.InnerException); }
            return null;
        }

        static void Error(MonoBehaviour b, string where, Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + "." + where + ")";
            errors.Add(line + Environment.NewLine + e.StackTrace);
            Debug.LogError(line);
        }

        internal static bool Deliver(GameObject[] targets, string method, object value)
        {
            bool found = false;
            foreach (GameObject go in targets)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    MethodInfo m = FindMethod(b.GetType(), method, 1);
                    if (m == null || b.destroyed) continue;
                    found = true;
                    Invoke(b, m, value);
                }
            }
            return found;
        }

        // ---- coroutines
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Error(c.owner, "coroutine", e); more = false; }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.wake_frame = frame + 1;
            c.wake_time = 0;
            if (y is WaitForSeconds) c.wake_time = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForEndOfFrame) c.end_of_frame = true;
        }

        // ---- Instantiate
        static bool cloning;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            cloning = true;
            GameObject copy;
            try
            {
                copy = CopyTree(src, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                foreach (Object o in map.Values) if (o is Component) ((Component)o).Copied();
            }
            finally { cloning = false; }
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = position ?? src.transform.position;
            copy.transform.localRotation = rotation ?? src.transform.rotation;
            copy.transform.localScale = src.transform.lossyScale;
            if (copy.activeInHierarchy) Awaken(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tag = src.tag;
            go.active_self = src.active_self;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Every instance field declared below Component and MonoBehaviour is copied, whether
            // serialized or not. A reference that is neither an engine Object nor an array, such
            // as a list, is shared with the original. The engine's Instantiate copies only
            // serialized fields and gives the clone its own copies of serialized lists and
            // classes.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = v as Array;
            if (a != null)
            {
                Array c = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            return v;
        }
    }
}
