// Stand-in for the Unity engine (not available here): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal readonly int id = ++ids;
        internal bool dead;
        string m_name;
        public virtual string name { get => m_name; set => m_name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        static bool Null(Object o) => o is null || o.dead;
        public static bool operator ==(Object a, Object b) => Null(a) ? Null(b) : !Null(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Null(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);
        public static void Destroy(Object obj) { if (obj is not null) Engine.doomed.Add(obj); }
        /// <summary>
        /// The root of the target's hierarchy is marked here even when the target is a child object
        /// or a component on one, whereas Unity applies DontDestroyOnLoad only to root GameObjects
        /// and otherwise just logs a warning.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            while (t?.parent is not null) t = t.parent;
            if (t is not null) t.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var g in Engine.Active())
                foreach (var c in g.comps) if (!c.dead && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Deep copy of a hierarchy; references inside it point at the copies (Unity's Instantiate).
        static Object Clone(Object o, Transform parent, Vector3? pos, Quaternion rot)
        {
            if (o is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = o as GameObject ?? (o as Component)?.gameObject;
            if (src is null) { var a = (Object)o.MemberwiseClone(); a.dead = false; return a; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Engine.building++;
            try { copy = CopyTree(src, map); } finally { Engine.building--; }
            foreach (var (s, d) in map.ToList()) if (s is Component c && c is not Transform) CopyFields(s, d, typeof(Component), map);
            copy.name = src.name + "(Clone)";
            if (parent is null) copy.transform.localPosition = pos ?? src.transform.position;
            if (pos != null) copy.transform.rotation = rot;
            Engine.Place(copy, parent);
            return (Object)map[o];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var d = new GameObject(s.name) { tag = s.tag, m_active = s.m_active };
            map[s] = d; map[s.transform] = d.transform;
            d.transform.localPosition = s.transform.localPosition;
            d.transform.localScale = s.transform.localScale;
            d.transform.rotation = s.transform.rotation;
            foreach (var c in s.comps)
                if (c is not Transform && !c.dead) { var n = (Component)Activator.CreateInstance(c.GetType(), true); d.Attach(n); map[c] = n; }
            foreach (var ch in s.transform.children) d.transform.AddChild(CopyTree(ch.gameObject, map).transform);
            return d;
        }

        /// <summary>
        /// Every instance field below the stop type is copied, private and non-serialized ones
        /// included, with only delegate-typed fields skipped; Unity's Instantiate copies only
        /// serialized data, so non-serialized fields in a Unity clone keep the values the new
        /// instance starts with.
        /// </summary>
        static void CopyFields(object s, object d, Type stop, Dictionary<object, object> map)
        {
            for (var t = s.GetType(); t != stop && t is not null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(d, Map(f.GetValue(s), map));
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string) return v;
            if (map.TryGetValue(v, out var m)) return m;
            // A UnityEvent is replaced by a new, empty one, so even listeners set up in the prefab
            // are lost; in Unity the clone keeps the persistent (serialized) listeners.
            if (v is UnityEvent) return new UnityEvent();
            var t = v.GetType();
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in l) n.Add(Map(e, map));
                return n;
            }
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            if (v is not Object && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true)
            {
                var n = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = n;
                CopyFields(v, n, typeof(object), map);
                return n;
            }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new();
        internal bool inScene, keep, m_active = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(transform = new Transform());
            if (Engine.building == 0) Engine.Place(this, null);
        }

        internal void Attach(Component c) { c.gameObject = this; comps.Add(c); }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (m_active == value) return; m_active = value; Engine.Sync(this); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Sync(this);
            return c;
        }
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.dead) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.dead && type.IsInstanceOfType(c));
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool all, List<T> l)
        {
            if (!all && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t && !c.dead) l.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, all, l);
        }
        /// <summary>
        /// Inactive objects are searched as well here, whereas Unity's GetComponentInParent by
        /// default returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c is not null) return c; }
            return default;
        }

        // A name, or a path "a/b/c" whose first part is any active object; only active objects are found.
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/', 2);
            foreach (var g in Engine.Active())
            {
                if (g.name != parts[0]) continue;
                var t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledSent, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject?.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; if (gameObject is not null) Engine.Sync(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour { }

    // position = parent's position + localPosition: no rotation or scale is applied to children.
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        Transform m_parent;
        internal Transform() { }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 position
        {
            get => m_parent is null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent is null ? value : value - m_parent.position;
        }
        public Transform parent { get => m_parent; set => SetParent(value); }
        /// <summary>
        /// With worldPositionStays only the position is carried over; rotation and localScale are
        /// left unchanged, whereas Unity also adjusts the local rotation and scale so that they
        /// stay the same in world space.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var pos = position;
            if (m_parent is null) Engine.roots.Remove(gameObject); else m_parent.children.Remove(this);
            m_parent = null;
            if (p is null) { if (gameObject.inScene) Engine.roots.Add(gameObject); }
            else p.AddChild(this);
            if (worldPositionStays) position = pos;
            Engine.Sync(gameObject);
        }
        internal void AddChild(Transform c) { c.m_parent = this; children.Add(c); }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        // Finds inactive children too.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }
    }
}
