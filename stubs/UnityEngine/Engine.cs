// Stand-in only: the frame loop and object lifecycle that Unity's player runs (no Unity counterpart).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        public static bool QuitRequested { get; set; }
        public static int FrameCount { get; private set; }

        internal static event Action<float> Ticked, FixedTicked;
        internal static event Action Resetting;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        // building: objects made now are assets (prefab templates); suspend: Awake/OnEnable wait (scene build).
        internal static int building, suspend;
        internal static Scene active = new Scene("", -1);

        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static List<MonoBehaviour> starts = new List<MonoBehaviour>();
        static readonly List<Coroutine> cos = new List<Coroutine>();
        static readonly List<Inv> invs = new List<Inv>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static bool inStep, loading;
        static string nextScene;
        static long fixedSteps;

        sealed class Inv { public MonoBehaviour b; public string name; public double due; public float rate; public bool dead; }

        // ---- host API ----

        public static void Step()
        {
            if (inStep) throw new InvalidOperationException("Engine.Step called inside a frame");
            inStep = true;
            try
            {
                FrameCount++;
                keys.Clear();
                keys.UnionWith(pressed);
                pressed.Clear();
                // Each frame advances a fixed 1/60 s scaled by timeScale, where Unity measures
                // real elapsed time, so a run gives the same timings however fast the host is.
                Time.dt = 1f / 60 * Time.timeScale;
                Time.now += Time.dt;
                while (Time.fixedDeltaTime > 0 && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    fixedSteps++;
                    Time.inFixed = true;
                    try
                    {
                        Each("FixedUpdate");
                        Raise(FixedTicked, Time.fixedDeltaTime);
                        Resume(true);
                    }
                    finally { Time.inFixed = false; }
                }
                var s = starts;
                starts = new List<MonoBehaviour>();
                foreach (var b in s)
                    if (!b.started && b.live && !b.destroyed)
                    {
                        b.started = true;
                        if (Send(b, "Start") is IEnumerator e) StartCo(b, e);
                    }
                Each("Update");
                Resume(false);
                RunInvokes();
                Raise(Ticked, Time.deltaTime);
                Each("LateUpdate");
                Flush();
            }
            finally { inStep = false; }
            LoadPending();
        }

        public static void Run(float seconds)
        {
            // Run steps whole frames: 0.5 s gives Ceiling(30 - 0.0001) = 30 frames, and the small
            // subtraction keeps a product like 30.00001 from adding a 31st frame.
            for (int n = (int)Math.Ceiling(seconds * 60 - 1e-4); n > 0; n--) Step();
        }

        // Drops everything without user messages: fresh scene, time, prefs and registries.
        public static void Reset()
        {
            foreach (var r in roots) Mark(r);
            roots.Clear(); scenes.Clear(); prefabs.Clear(); keys.Clear(); pressed.Clear();
            starts.Clear(); cos.Clear(); invs.Clear(); doomed.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            SceneManager.Clear();
            Screen.Reset();
            Time.Reset();
            active = new Scene("", -1);
            nextScene = null;
            QuitRequested = inStep = loading = false;
            FrameCount = building = suspend = 0;
            fixedSteps = 0;
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[path] = build;
        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Live(false)) Send(b, "OnApplicationPause", paused, true);
        }

        public static void ApplicationFocus(bool focused)
        {
            foreach (var b in Live(false)) Send(b, "OnApplicationFocus", focused, true);
        }

        public static void ApplicationQuit()
        {
            foreach (var b in Live(false)) Send(b, "OnApplicationQuit");
        }

        // ---- hooks for the other stand-ins ----

        internal static List<T> ActiveComponents<T>()
        {
            var l = new List<T>();
            foreach (var r in roots.ToArray()) Gather(r, l);
            return l;
        }

        static void Gather<T>(GameObject g, List<T> l)
        {
            if (g.destroyed || !g.self) return;
            foreach (var c in g.comps) if (!c.destroyed && c is T t) l.Add(t);
            foreach (var ch in g.tr.children) Gather(ch.go, l);
        }

        internal static void SendToAll(GameObject go, string message, object arg)
        {
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Send(b, message, arg, true);
        }

        static List<MonoBehaviour> Live(bool startedOnly) =>
            ActiveComponents<MonoBehaviour>().FindAll(b => b.live && (b.started || !startedOnly));

        static void Each(string message)
        {
            foreach (var b in Live(true)) if (b.live && !b.destroyed) Send(b, message);
        }

        static void Raise(Action<float> e, float v)
        {
            if (e == null) return;
            foreach (Action<float> h in e.GetInvocationList())
                try { h(v); } catch (Exception x) { Debug.LogException(x); }
        }

        // ---- messages ----

        // The most derived declaration wins, whatever its visibility.
        internal static MethodInfo Method(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= (withArg ? 1 : 0)) { m = x; break; }
            return methods[(type, name, withArg)] = m;
        }

        internal static object Send(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            var m = Method(b.GetType(), name, withArg);
            if (m == null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, withArg && m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // ---- lifecycle ----

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.on && !b.live && !b.destroyed && b.go.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
                if (!b.started) starts.Add(b);
            }
        }

        internal static void Activate(GameObject g)
        {
            if (suspend > 0 || g.asset || g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy) Wake(b);
            foreach (var t in g.tr.children.ToArray()) Activate(t.go);
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Send(b, "OnDisable");
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b) { Disable(b); StopCo(b, null); }
            foreach (var t in g.tr.children.ToArray()) Deactivate(t.go);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now == was || g.asset) return;
            if (now) Activate(g); else Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour bh)
        {
            if (!(bh is MonoBehaviour b) || b.go is null || b.go.asset || b.destroyed || suspend > 0 || !b.go.activeInHierarchy) return;
            if (b.on) Wake(b); else Disable(b);
        }

        // ---- destruction: reads as null at once, OnDisable/OnDestroy at the end of the frame ----

        internal static void Destroy(Object o)
        {
            // Transforms and prefab assets are not destroyed, as in Unity.
            if (o is null || o.destroyed || o is Transform || o.Owner?.asset == true) return;
            // Unity logs an error when asked to destroy a Transform or an asset, while the check
            // above returns silently.
            Mark(o);
            doomed.Add(o);
            if (!inStep) Flush();
        }

        internal static void Mark(Object o)
        {
            o.destroyed = true;
            if (!(o is GameObject g)) return;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var t in g.tr.children) Mark(t.go);
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                if (o is GameObject g) Teardown(g);
                else if (o is Component c && !c.go.gone)
                {
                    if (c is MonoBehaviour b) { Disable(b); StopCo(b, null); if (b.awoken) Send(b, "OnDestroy"); }
                    c.go.comps.Remove(c);
                }
            }
        }

        static void Teardown(GameObject g)
        {
            if (g.gone) return;
            Deactivate(g);
            Bury(g);
            if (g.tr.parentT is not null) g.tr.parentT.children.Remove(g.tr); else roots.Remove(g);
        }

        static void Bury(GameObject g)
        {
            g.gone = true;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            g.RaiseDestroying();
            foreach (var t in g.tr.children.ToArray()) Bury(t.go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (b.destroyed || b.go.asset || !b.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{b.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, root = routine };
            co.stack.Push(routine);
            cos.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCo(MonoBehaviour b, IEnumerator which)
        {
            foreach (var co in cos)
                if (ReferenceEquals(co.owner, b) && (which == null || co.root == which)) co.done = true;
        }

        // Runs until the next yield; a yielded IEnumerator runs as a nested coroutine.
        static void Advance(Coroutine co)
        {
            co.frame = FrameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (co.done) break;
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator sub) { co.stack.Push(sub); continue; }
                co.wait = top.Current;
                // Because time moves in 1/60 s frames, WaitForSeconds(0.1f) yielded on one frame
                // resumes six frames later, once Time.now reaches the deadline within 1e-6; Unity
                // resumes on whichever variable-length frame first passes it.
                co.at = co.wait is WaitForSeconds w ? Time.now + w.seconds : 0;
                co.fixedMark = fixedSteps;
                break;
            }
        }

        static bool Ready(Coroutine co, bool inFixed)
        {
            if (co.wait is WaitForFixedUpdate) return inFixed && fixedSteps > co.fixedMark;
            if (inFixed || co.frame == FrameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.now + 1e-6 >= co.at;
                case WaitUntil u: return u.predicate();
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        static void Resume(bool inFixed)
        {
            foreach (var co in cos.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool ready;
                try { ready = Ready(co, inFixed); }
                catch (Exception e) { Debug.LogException(e); co.done = true; continue; }
                if (ready) Advance(co);
            }
            cos.RemoveAll(c => c.done);
        }

        // ---- Invoke (runs on inactive objects too, as in Unity) ----

        internal static void AddInvoke(MonoBehaviour b, string name, float delay, float rate) =>
            invs.Add(new Inv { b = b, name = name, due = Time.now + delay, rate = rate });

        internal static void CancelInvoke(MonoBehaviour b, string name)
        {
            foreach (var i in invs) if (ReferenceEquals(i.b, b) && (name == null || i.name == name)) i.dead = true;
        }

        static void RunInvokes()
        {
            foreach (var i in invs.ToArray())
                while (!i.dead && Time.now + 1e-6 >= i.due)
                {
                    if (i.b.destroyed) { i.dead = true; break; }
                    if (i.rate > 0) i.due += i.rate; else i.dead = true;
                    if (Method(i.b.GetType(), i.name, false) == null)
                    {
                        Debug.LogError($"Trying to Invoke method: {i.b.GetType().Name}.{i.name} couldn't be called.");
                        i.dead = true;
                    }
                    else Send(i.b, i.name);
                }
            invs.RemoveAll(i => i.dead);
        }

        // ---- scenes: loaded at the end of the frame, or at once outside one ----

        internal static void LoadScene(string name)
        {
            // Outside a Step the scene is built before this call returns, whereas Unity's
            // LoadScene never loads at once but on the next frame.
            nextScene = name;
            if (!inStep) LoadPending();
        }

        internal static void LoadScene(int index)
        {
            if (index >= 0 && index < scenes.Count) LoadScene(scenes[index].name);
            else Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been registered");
        }

        static void LoadPending()
        {
            if (loading) return;
            loading = true;
            try
            {
                while (nextScene != null)
                {
                    string name = nextScene;
                    nextScene = null;
                    int i = scenes.FindIndex(s => s.name == name);
                    if (i < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered"); continue; }
                    foreach (var r in roots.ToArray())
                        if (!r.keep && !r.destroyed) { Mark(r); doomed.Add(r); }
                    Flush();
                    active = new Scene(name, i);
                    suspend++;
                    try { scenes[i].build(); }
                    finally { suspend--; }
                    foreach (var r in roots.ToArray()) Activate(r);
                    SceneManager.Raise(active);
                }
            }
            finally { loading = false; }
        }
    }
}
