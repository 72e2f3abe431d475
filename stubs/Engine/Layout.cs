// Stand-in for the Unity engine: Resources, and the text layouts that stand in for prefabs and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new();
        static readonly string[] exts = { ".prefab", ".txt", ".png", ".wav" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var e in exts)
            {
                var o = Asset(Path.Combine(Root, path + e));
                if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
                if (systemTypeInstance.IsInstanceOfType(o)) return o;
            }
            return null;
        }
        public static Object[] LoadAll(string path)
        {
            var d = Path.Combine(Root, path);
            return Directory.Exists(d) ? Directory.GetFiles(d, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(Asset).Where(o => o is not null).ToArray() : new Object[0];
        }

        // A loaded prefab is a template kept out of the scene until instantiated.
        static Object Asset(string f)
        {
            if (cache.TryGetValue(f, out var o)) return o;
            if (!File.Exists(f)) return null;
            switch (Path.GetExtension(f))
            {
                case ".prefab": o = Layout.Read(f)[0]; break;
                case ".txt": o = new TextAsset(File.ReadAllText(f)); break;
                // A .png gives a new Sprite and a .wav a new AudioClip without the file's contents
                // being read, whereas Unity's Resources.Load returns the imported image or sound
                // data.
                case ".png": o = new Sprite(); break;
                case ".wav": o = new AudioClip(); break;
                default: return null;
            }
            o.name = Path.GetFileNameWithoutExtension(f);
            return cache[f] = o;
        }
    }

    // Name[ active=false][ tag=T][ pos=x,y][ scale=x,y] : Component field=value ... ; two spaces of indent a level.
    static class Layout
    {
        static readonly string[] marks = { " active=", " tag=", " pos=", " scale=", " : " };
        static readonly Dictionary<string, Type> types = new();
        static bool scanned;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject[] Read(string file)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            int n = 0;
            Engine.building++;
            try
            {
                foreach (var raw in File.ReadAllLines(file))
                {
                    n++;
                    var line = raw.TrimEnd();
                    var body = line.TrimStart(' ');
                    if (body.Length == 0 || body[0] == '#') continue;
                    int depth = (line.Length - body.Length) / 2;
                    if (depth > stack.Count) throw new InvalidDataException("indent too deep");
                    var go = Line(body);
                    stack.RemoveRange(depth, stack.Count - depth);
                    if (depth == 0) roots.Add(go); else stack[depth - 1].transform.AddChild(go.transform);
                    stack.Add(go);
                }
            }
            catch (Exception e) { throw new InvalidDataException(file + ":" + n + ": " + e.Message, e); }
            finally { Engine.building--; }
            return roots.ToArray();
        }

        static GameObject Line(string body)
        {
            int cut = marks.Select(m => body.IndexOf(m, StringComparison.Ordinal)).Where(i => i >= 0).DefaultIfEmpty(body.Length).Min();
            var go = new GameObject(body.Substring(0, cut).Trim());
            Component comp = null;
            bool type = false;
            foreach (var tok in Tokens(body.Substring(cut)))
            {
                if (tok == ":") { type = true; continue; }
                if (type) { comp = go.AddComponent(FindType(tok)); type = false; continue; }
                int eq = tok.IndexOf('=');
                if (eq <= 0) throw new InvalidDataException("expected field=value: " + tok);
                string k = tok.Substring(0, eq), v = tok.Substring(eq + 1);
                if (comp is not null) { Set(comp, k, v); continue; }
                switch (k)
                {
                    case "active": go.SetActive(bool.Parse(v)); break;
                    case "tag": go.tag = Unquote(v); break;
                    case "pos": go.transform.localPosition = (Vector3)Value(typeof(Vector3), v); break;
                    case "scale": var f = Floats(v); go.transform.localScale = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 1); break;
                    default: throw new InvalidDataException("unknown attribute " + k);
                }
            }
            return go;
        }

        // Space-separated tokens; "quoted text" may hold spaces, \" \\ and \n escapes.
        static List<string> Tokens(string s)
        {
            var r = new List<string>();
            var b = new StringBuilder();
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (q && c == '\\' && i + 1 < s.Length) { c = s[++i]; b.Append(c == 'n' ? '\n' : c); continue; }
                if (c == '"') q = !q;
                if (c == ' ' && !q) { if (b.Length > 0) r.Add(b.ToString()); b.Clear(); }
                else b.Append(c);
            }
            if (b.Length > 0) r.Add(b.ToString());
            return r;
        }

        static string Unquote(string v) => v.Length >= 2 && v[0] == '"' && v[^1] == '"' ? v.Substring(1, v.Length - 2) : v;
        static float[] Floats(string v) => v.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

        // A public or [SerializeField] field, or a public property, anywhere in the class chain.
        static void Set(Component comp, string k, string v)
        {
            for (var t = comp.GetType(); t is not null; t = t.BaseType)
            {
                var f = t.GetField(k, All);
                if (f is not null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                { f.SetValue(comp, Value(f.FieldType, v)); return; }
                var p = t.GetProperty(k, All);
                if (p is not null && p.CanWrite && p.SetMethod.IsPublic)
                { p.SetValue(comp, Value(p.PropertyType, v)); return; }
            }
            throw new InvalidDataException("no field " + k + " on " + comp.GetType().Name);
        }

        static object Value(Type t, string v)
        {
            if (t == typeof(string)) return Unquote(v);
            if (t == typeof(bool)) return bool.Parse(v);
            if (t.IsEnum) return Enum.Parse(t, v);
            var f = t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) ? Floats(v) : null;
            if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
            if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
            if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                if (v.Length > 0) foreach (var s in v.Split(',')) l.Add(Value(t.GetGenericArguments()[0], s.Trim()));
                return l;
            }
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        // A component type by name among the loaded assemblies (game scripts and stand-ins).
        static Type FindType(string n)
        {
            if (types.TryGetValue(n, out var t)) return t;
            t = Scan(n);
            if (t is null && !scanned)
            {
                scanned = true;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name).ToHashSet();
                foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { var an = AssemblyName.GetAssemblyName(f); if (!loaded.Contains(an.Name)) Assembly.Load(an); } catch (Exception) { }
                t = Scan(n);
            }
            return types[n] = t ?? throw new InvalidDataException("unknown component " + n);
        }
        static Type Scan(string n) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x is not null).ToArray(); }
        }).FirstOrDefault(x => (x.Name == n || x.FullName == n) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
    }
}
