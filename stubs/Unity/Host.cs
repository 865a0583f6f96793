// Stand-in for the Unity engine (UnityEngine): frame loop and lifecycle (Host, Time, coroutines, yield instructions, SceneManager).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Not Unity API: drives the stand-in engine (frames, scenes, registered assets).</summary>
    public static class Host
    {
        internal class Inv { public MonoBehaviour owner; public string name; public float due, rate; public int frame; }

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static int frame;
        static float last;

        /// <summary>Live root GameObjects in creation order.</summary>
        public static List<GameObject> Roots => all.FindAll(g => g.transform.parent == null);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterAsset(string path, Object asset) => assets[path] = asset;

        /// <summary>Runs one frame: clock, Starts, Updates, coroutines, invokes, then deferred destroys and scene load.</summary>
        public static void Frame()
        {
            frame++;
            float now = Time.realtimeSinceStartup;
            // The step is capped at 0.1 s of real time before scaling; Unity caps deltaTime at
            // maximumDeltaTime, a third of a second by default.
            Time.deltaTime = Math.Min(now - last, 0.1f) * Time.timeScale;
            last = now;
            Time.time += Time.deltaTime;

            var comps = all.ToArray().SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>().ToArray();
            foreach (var c in comps)
                if (!c.started && Live(c)) { c.started = true; Send(c, "Start"); }
            foreach (var c in comps)
                if (c.started && Live(c)) Send(c, "Update");
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && r.Ready()) r.Step();
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.frame >= frame || Time.time < i.due) continue;
                if (i.owner.dead) { invokes.Remove(i); continue; }
                if (i.rate >= 0) { i.due += i.rate; i.frame = frame; } else invokes.Remove(i);
                var m = Method(i.owner.GetType(), i.name);
                if (m == null) Debug.Log("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else Call(m, i.owner);
            }
            Flush();
        }

        /// <summary>Runs frames for that many real seconds (at least one), about 15 ms apart.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (true)
            {
                Frame();
                if (Time.realtimeSinceStartup >= end) break;
                Thread.Sleep(15);
            }
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run), forgets scenes, assets, caches and pending work; timeScale back to 1.</summary>
        public static void Reset()
        {
            foreach (var g in Roots) Kill(g);
            all.Clear(); routines.Clear(); invokes.Clear(); toDestroy.Clear();
            scenes.Clear(); assets.Clear(); Resources.cache.Clear(); PlayerPrefs.data = null;
            pendingScene = null;
            Time.timeScale = 1f;
            last = Time.realtimeSinceStartup;
        }

        static bool Live(MonoBehaviour c) => !c.dead && !c.dying && !c.go.dying && c.On && c.go.activeInHierarchy;

        static void Flush()
        {
            while (toDestroy.Count > 0 || pendingScene != null)
            {
                if (toDestroy.Count > 0)
                {
                    var o = toDestroy[0];
                    toDestroy.RemoveAt(0);
                    Kill(o);
                    continue;
                }
                var s = pendingScene;
                pendingScene = null;
                foreach (var g in Roots) if (!g.keep) Kill(g);
                // A scene name that was never registered throws KeyNotFoundException here, while
                // Unity logs an error and loads nothing; Unity also completes a LoadScene during
                // the next frame, not at the end of the current one.
                scenes[s]();
            }
        }

        internal static void Kill(Object o)
        {
            if (o.dead || o is Transform) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) { g.self = false; g.Activate(false); }
                foreach (var x in g.Tree().ToArray())
                {
                    foreach (var c in x.comps.ToArray()) { if (c.awoken) Send(c, "OnDestroy"); c.dead = true; }
                    x.dead = true;
                    all.Remove(x);
                }
                g.transform.p?.kids.Remove(g.transform);
                g.transform.p = null;
            }
            else if (o is Component c)
            {
                if (c.awoken && c.On && c.go.activeInHierarchy) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.go.comps.Remove(c);
            }
            o.dead = true;
            routines.RemoveAll(r => r.owner.dead);
            invokes.RemoveAll(i => i.owner.dead);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c.On && !c.dead && c.go.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string name)
        {
            if (c is MonoBehaviour && Method(c.GetType(), name) is MethodInfo m) Call(m, c);
        }

        // Like Unity, an exception in an engine-called method is logged and the loop goes on.
        static void Call(MethodInfo m, object target)
        {
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        internal static GameObject Clone(GameObject src, Transform parent) => Clone(src, parent, out _);
        internal static GameObject Clone(GameObject src, Transform parent, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Build(src, null, map);
            foreach (var kv in map)
                if (kv.Key is Component a)
                {
                    Ser.CopyFields(a, kv.Value, map);
                    if (a is Behaviour b) ((Behaviour)kv.Value).enabled = b.enabled;
                }
            if (parent != null) root.transform.SetParent(parent);
            if (src.self) root.SetActive(true);
            return root;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var n = new GameObject(src.name) { self = parent != null && src.self };
            map[src] = n;
            map[src.transform] = n.transform;
            if (parent != null) { n.transform.p = parent; parent.kids.Add(n.transform); }
            foreach (var c in src.comps)
                if (!(c is Transform)) map[c] = n.AddComponent(c.GetType());
            foreach (var k in src.transform.kids) Build(k.gameObject, n.transform, map);
            return n;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The clock starts when this class is initialized, so realtimeSinceStartup counts from
        /// then rather than from application start as in Unity.
        /// </summary>
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public class YieldInstruction { }
    /// <summary>
    /// This base has no keepWaiting, so a yielded subclass other than the two below resumes on the
    /// next frame; Unity keeps a CustomYieldInstruction waiting while its keepWaiting is true.
    /// </summary>
    public class CustomYieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float s;
        public WaitForSecondsRealtime(float time) { s = time; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        internal readonly Func<bool> f;
        public WaitUntil(Func<bool> predicate) { f = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal int frame;
        object wait;
        float until;

        /// <summary>
        /// A yielded IEnumerator falls to the last case and resumes the caller on the next frame
        /// without being run; Unity runs a yielded IEnumerator as a nested coroutine and waits for
        /// it to finish.
        /// </summary>
        internal bool Ready() => wait switch
        {
            WaitForSeconds _ => Time.time >= until,
            WaitForSecondsRealtime _ => Time.realtimeSinceStartup >= until,
            WaitUntil w => w.f(),
            Networking.UnityWebRequestAsyncOperation op => op.isDone,
            Coroutine c => !Host.routines.Contains(c),
            _ => true
        };

        internal void Step()
        {
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception x) { Debug.Log(x); more = false; }
            if (!more) { Host.routines.Remove(this); return; }
            wait = e.Current;
            frame = Host.frame;
            until = wait is WaitForSeconds w ? Time.time + w.s : wait is WaitForSecondsRealtime r ? Time.realtimeSinceStartup + r.s : 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Deferred to the end of the current frame: non-kept roots are destroyed, then the registered builder runs.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
