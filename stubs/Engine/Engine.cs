// Stand-in for the Unity engine's player loop (not a Unity API): frames, messages, 2D triggers, destroys, scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new();
        internal static readonly List<Object> doomed = new();
        internal static int building;
        internal static string pendingScene;
        static HashSet<(BoxCollider2D, BoxCollider2D)> pairs = new();
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static IEnumerable<GameObject> Roots => roots.Where(g => !g.dead).ToList();

        public static void Frame(float dt = 1f / 60f)
        {
            Time.deltaTime = dt * Time.timeScale;
            for (List<MonoBehaviour> l; (l = Live(b => !b.started)).Count > 0;)
                foreach (var b in l) if (!b.started && On(b)) { b.started = true; Call(b, "Start"); }
            float frameDt = Time.deltaTime;
            fixedTime += frameDt;
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Triggers();
            }
            Time.deltaTime = frameDt;
            Send("Update");
            DG.Tweening.TweenRunner.Advance(Time.deltaTime);
            Send("LateUpdate");
            Flush();
            if (pendingScene != null)
            {
                var n = pendingScene;
                pendingScene = null;
                foreach (var g in roots.ToArray()) if (!g.keep) Kill(g);
                Flush();
                // Nothing loads a scene's objects here: they exist only if a sceneLoaded handler
                // builds them, as Host does, while Unity loads the scene before raising the event.
                Guard(() => SceneManager.Raise(n));
            }
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.CeilToInt(seconds * 60f - 1e-3f); i > 0; i--) Frame();
        }

        public static GameObject[] BuildScene(string path)
        {
            var rs = Layout.Read(Path.Combine(AppContext.BaseDirectory, path));
            foreach (var r in rs) { Mark(r); roots.Add(r); }
            foreach (var r in rs) Sync(r);
            return rs;
        }

        // kind: "click", "down" or "up"; goes to the first object from target up its parents that has a handler.
        public static void Pointer(GameObject target, string kind)
        {
            // There is no raycast or event system: the named object is hit directly, and down
            // followed by up never makes a click, unlike Unity, which sends a click on release
            // over the pressed object.
            if (target is null || target.dead || !target.inScene || !target.activeInHierarchy) return;
            var e = new PointerEventData(null);
            for (var t = target.transform; t is not null; t = t.parent)
            {
                var hs = t.gameObject.comps.Where(c => c is Behaviour b && b.enabled && !c.dead && (kind == "click" ? c is IPointerClickHandler
                    : kind == "down" ? c is IPointerDownHandler : c is IPointerUpHandler)).ToList();
                if (hs.Count == 0) continue;
                foreach (var h in hs)
                    Guard(() =>
                    {
                        if (kind == "click") ((IPointerClickHandler)h).OnPointerClick(e);
                        else if (kind == "down") ((IPointerDownHandler)h).OnPointerDown(e);
                        else ((IPointerUpHandler)h).OnPointerUp(e);
                    });
                return;
            }
        }

        public static void ApplicationPause(bool paused) { foreach (var b in Live(_ => true)) if (On(b)) Call(b, "OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focus) { foreach (var b in Live(_ => true)) if (On(b)) Call(b, "OnApplicationFocus", focus); }

        public static void Reset()
        {
            for (int i = 0; i < 5 && roots.Count > 0; i++) foreach (var g in roots.ToArray()) Kill(g);
            doomed.Clear();
            DG.Tweening.TweenRunner.Clear();
            Time.timeScale = 1;
            pendingScene = null;
            pairs.Clear();
            fixedTime = 0;
        }

        internal static void Place(GameObject g, Transform parent)
        {
            Mark(g);
            if (parent is null) roots.Add(g); else g.transform.SetParent(parent, false);
            Sync(g);
        }

        static void Mark(GameObject g) { g.inScene = true; foreach (var c in g.transform.children) Mark(c.gameObject); }

        // Awake once when first active in the scene; OnEnable/OnDisable as enabled-and-active changes.
        internal static void Sync(GameObject g)
        {
            if (!g.inScene || g.dead) return;
            foreach (var c in g.comps.ToArray())
            {
                if (c is not MonoBehaviour b || b.dead) continue;
                if (!b.awoken && g.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
                bool want = b.awoken && !b.dead && b.enabled && g.activeInHierarchy;
                if (want && !b.enabledSent) { b.enabledSent = true; Call(b, "OnEnable"); }
                else if (!want && b.enabledSent) { b.enabledSent = false; Call(b, "OnDisable"); }
            }
            foreach (var t in g.transform.children.ToArray()) Sync(t.gameObject);
        }

        internal static List<GameObject> Active()
        {
            var l = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r, l);
            return l;
        }
        static void Walk(GameObject g, List<GameObject> l)
        {
            if (g.dead || !g.m_active) return;
            l.Add(g);
            foreach (var c in g.transform.children) Walk(c.gameObject, l);
        }

        static bool On(MonoBehaviour b) => !b.dead && b.awoken && b.enabled && !b.gameObject.dead && b.gameObject.inScene && b.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Live(Func<MonoBehaviour, bool> f)
        {
            var l = new List<MonoBehaviour>();
            foreach (var g in Active()) foreach (var c in g.comps) if (c is MonoBehaviour b && On(b) && f(b)) l.Add(b);
            return l;
        }
        static void Send(string msg) { foreach (var b in Live(b => b.started)) if (On(b)) Call(b, msg); }

        static void SendTo(GameObject g, string msg, object arg)
        {
            if (g.dead || !g.inScene || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && On(b)) Call(b, msg, arg);
        }

        // Calls a message by name like the engine: the runtime type first, then its bases, public or not.
        internal static void Call(Component b, string name, params object[] args)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m is null && t != typeof(MonoBehaviour) && t is not null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m is not null) Guard(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null));
        }

        // Like the engine, an exception in a script is logged and the frame goes on.
        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogError(e); }
        }

        static void Triggers()
        {
            // Only BoxCollider2D pairs are tested and neither needs a Rigidbody2D, where Unity
            // sends trigger messages only if one of the two has one.
            var cs = Active().SelectMany(g => g.comps.OfType<BoxCollider2D>()).Where(c => c.enabled && !c.dead).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (a, b) = cs[i].id < cs[j].id ? (cs[i], cs[j]) : (cs[j], cs[i]);
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b)) now.Add((a, b));
                }
            var old = pairs;
            pairs = now;
            foreach (var p in old) if (!now.Contains(p)) Both(p, "OnTriggerExit2D");
            foreach (var p in now)
            {
                if (!old.Contains(p)) Both(p, "OnTriggerEnter2D");
                Both(p, "OnTriggerStay2D");
            }
        }
        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x + a.offset.x - pb.x - b.offset.x) * 2 < a.size.x + b.size.x
                && Math.Abs(pa.y + a.offset.y - pb.y - b.offset.y) * 2 < a.size.y + b.size.y;
        }
        static void Both((BoxCollider2D a, BoxCollider2D b) p, string msg) { SendTo(p.a.gameObject, msg, p.b); SendTo(p.b.gameObject, msg, p.a); }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                var l = doomed.ToArray();
                doomed.Clear();
                foreach (var o in l) Kill(o);
            }
        }

        static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                foreach (var c in g.transform.children.ToArray()) Kill(c.gameObject);
                foreach (var c in g.comps.ToArray()) if (c is not Transform) Kill(c);
                g.dead = g.transform.dead = true;
                if (g.transform.parent is null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c.enabledSent) { c.enabledSent = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.dead = true;
                c.gameObject.comps.Remove(c);
            }
            else o.dead = true;
        }
    }
}
