// Stand-in for the engine's scene graph and script life cycle (not the engine): objects,
// components, transforms, messages and coroutines, driven frame by frame by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { if (!Dead(o)) Host.pending_destroy.Add(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active_self = true;
        internal bool prefab;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        // new GameObject(name, typeof(RectTransform)) makes a UI object.
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Only RectTransform is read from types; any other listed type is ignored here, while
            // Unity adds each listed component.
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active_self; } }
        public bool activeInHierarchy { get { return !destroyed && active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool is_prefab { get { return transform.root.gameObject.prefab; } }

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            active_self = value;
            if (value && activeInHierarchy) Host.Awaken(this);
        }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            Host.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return transform.GetComponent<T>(); }
        public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is matched here; Unity throws a UnityException for a tag not defined
            // in the project.
            return Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            if (!Host.Deliver(new[] { this }, method, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            // Receivers are gathered first: they may re-parent objects.
            GameObject[] all = transform.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToArray();
            if (!Host.Deliver(all, method, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return gameObject.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool inactive)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.GetComponents<T>());
            foreach (Transform c in t.children.ToArray()) Collect(c, list, inactive);
        }

        public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
        public void SendMessage(string method, SendMessageOptions options) { gameObject.SendMessage(method, null, options); }
        public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
        public void SendMessage(string method) { gameObject.SendMessage(method); }
        public void BroadcastMessage(string method, SendMessageOptions options) { gameObject.BroadcastMessage(method, null, options); }
        public void BroadcastMessage(string method, object value, SendMessageOptions options) { gameObject.BroadcastMessage(method, value, options); }

        // Called on a copy made by Instantiate, after its fields were copied.
        internal virtual void Copied() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it runs no code here, whereas in Unity changing enabled calls
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string method;
        internal float wake_time;
        internal int wake_frame;
        internal bool end_of_frame, done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.Start(this, routine); }
        public Coroutine StartCoroutine(string method)
        {
            MethodInfo m = Host.FindMethod(GetType(), method, 0);
            Coroutine c = m == null ? null : Host.Start(this, (IEnumerator)m.Invoke(this, null));
            if (c != null) c.method = method;
            return c;
        }
        public void StopCoroutine(string method)
        {
            foreach (Coroutine c in Host.coroutines) if (c.owner == this && c.method == method) c.done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform a = p; a != null; a = a._parent)
                if (a == this) { Debug.LogError("Setting the parent of " + name + " would make a cycle"); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
        }
        internal void Detach() { if (_parent != null) _parent.children.Remove(this); _parent = null; }

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z, Space.Self); }
        /// <summary>
        /// space is ignored and the turn is always about the object's own axes; in Unity,
        /// Space.World turns about the world axes.
        /// </summary>
        public void Rotate(float x, float y, float z, Space space)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }
        public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position); }
    }

    /// <summary>
    /// Adds nothing to Transform here; Unity's RectTransform also carries anchors, pivot and size.
    /// </summary>
    public class RectTransform : Transform { }
}
