// Stand-in for the Unity engine (no rendering, no physics solver): the frame loop, script
// messages, coroutines, Invoke, Destroy, scenes, Instantiate's copying and sphere contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The entry API: the program or a test builds scenes and runs frames with it.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        /// <summary>Keys held down; Input.GetKey answers from here.</summary>
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        /// <summary>Texts given to GUI.Label during the last OnGUI phase.</summary>
        public static List<string> Labels = new List<string>();
        /// <summary>Exceptions thrown by script messages, coroutines, invokes and Tick; each is also
        /// written to standard error and the frame goes on, as Unity's console does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Raised once a frame, right after the components' Update.</summary>
        public static event Action Tick;

        internal static double now;
        static long frame, pass;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Call> calls = new List<Call>();
        static readonly List<Call> destroys = new List<Call>();
        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int sceneRequest = -1;

        class Call { public Object target; public string method; public double at, rate; public bool dead; }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>Destroys every object at once (OnDestroy first), drops what is pending, then builds
        /// the registered scene. Statics of game classes keep their values.</summary>
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out var build)) throw new ArgumentException("no scene registered as " + index);
            foreach (var b in behaviours.ToArray())
                if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); routines.Clear();
            calls.Clear(); destroys.Clear(); touching.Clear();
            sceneRequest = -1;
            build();
        }
        internal static void RequestScene(int index) => sceneRequest = index;

        public static void Run(float seconds)
        {
            for (long n = (long)Math.Ceiling(seconds / 0.02 - 1e-6); n > 0; n--) Step();
        }

        /// <summary>One frame: Start, fixed step, Update and Tick, coroutines and invokes, OnGUI,
        /// destroys and a requested scene load.</summary>
        public static void Step()
        {
            frame++;
            now = frame * 0.02;
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (!b.started && b.awoken && !b.destroyed && b.enabled && b.go.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Contacts();
            Resume(true);
            ForEachRunning("Update");
            try { Tick?.Invoke(); } catch (Exception e) { Log(e); }
            Resume(false);
            RunCalls();
            Labels.Clear();
            ForEachRunning("OnGUI");
            RunDestroys();
            if (sceneRequest >= 0) LoadScene(sceneRequest);
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnApplicationPause", paused);
        }

        static void ForEachRunning(string message)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.started && b.enabled && !b.destroyed && b.go.activeInHierarchy) Send(b, message);
            }
        }

        // ---- components and messages ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            if (c is Collider k) colliders.Add(k);
        }

        internal static void Awake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour m) Send(m, "Awake");
        }

        internal static void Wake(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (g.activeInHierarchy) Awake(c);
            foreach (var t in g.transform.children.ToArray())
                if (t.go.active) Wake(t.go);
        }

        internal static void Sleep(GameObject g)
        {
            foreach (var c in g.comps)
                if (c is MonoBehaviour m) StopRoutines(m);
            foreach (var t in g.transform.children)
                if (t.go.active) Sleep(t.go);
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>The method of that name and parameter count, private ones and base classes' too.</summary>
        static MethodInfo Find(Type type, string name, int argc)
        {
            if (!methods.TryGetValue(type, out var known)) methods[type] = known = new Dictionary<string, MethodInfo>();
            if (known.TryGetValue(name, out var m)) return m;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var x in t.GetMethods(all))
                    if (x.Name == name && x.GetParameters().Length == argc) { m = x; break; }
            return known[name] = m;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            // Only a method with exactly as many parameters as arguments is found, so an
            // OnCollisionEnter declared without its Collision parameter is never called here,
            // while Unity calls that form too.
            var m = Find(b.GetType(), message, args.Length);
            if (m == null) return;
            // A message declared as returning IEnumerator, such as IEnumerator Start, is only
            // called, which runs none of its body; Unity starts such a message as a coroutine.
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it)
        {
            var c = new Coroutine { owner = owner, it = it };
            // Here a coroutine on an inactive object is just marked done, while Unity logs an
            // error that it could not be started.
            if (it == null || !owner || !owner.go.activeInHierarchy) { c.done = true; return c; }
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (var c in routines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.it.MoveNext(); }
            catch (Exception e) { Log(e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; return; }
            c.wait = c.it.Current;
            c.frame = frame;
            c.pass = pass;
            if (c.wait is WaitForSeconds w) c.wake = now + w.seconds;
        }

        /// <summary>The fixed pass resumes WaitForFixedUpdate; the other pass the rest, never in the
        /// frame they yielded in.</summary>
        static void Resume(bool fixedStep)
        {
            pass++;
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = routines[i];
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                if (c.wait is WaitForFixedUpdate) ready = fixedStep && c.pass < pass;
                else if (fixedStep || c.frame == frame) ready = false;
                else if (c.wait is WaitForSeconds) ready = now + 1e-6 >= c.wake;
                else if (c.wait is CustomYieldInstruction y) ready = !y.keepWaiting;
                else if (c.wait is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // ---- Invoke and Destroy ----

        internal static void AddCall(MonoBehaviour b, string method, float delay, float rate) =>
            calls.Add(new Call { target = b, method = method, at = now + delay, rate = rate });

        static void RunCalls()
        {
            int n = calls.Count;
            for (int i = 0; i < n; i++)
            {
                var c = calls[i];
                if (c.target.destroyed) { c.dead = true; continue; }
                if (now + 1e-6 < c.at) continue;
                var b = (MonoBehaviour)c.target;
                if (Find(b.GetType(), c.method, 0) == null)
                    Log(new MissingMethodException(b.GetType().Name, c.method));
                else
                    Send(b, c.method);
                // A repeat rate of zero or less gives a single call here, while Unity's
                // InvokeRepeating refuses such a rate. A positive rate moves the due time on by
                // the rate, so at most one call of it runs a frame.
                if (c.rate > 0) c.at += c.rate; else c.dead = true;
            }
            calls.RemoveAll(c => c.dead);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            // Destroying a Transform is silently ignored here; Unity refuses it with an error
            // message.
            if (obj && !(obj is Transform)) destroys.Add(new Call { target = obj, at = now + delay });
        }

        /// <summary>OnDestroy on every component of the due batch first, then all of them go.</summary>
        static void RunDestroys()
        {
            var gos = new List<GameObject>();
            var comps = new List<Component>();
            var seen = new HashSet<Object>();
            foreach (var d in destroys)
            {
                if (now + 1e-6 < d.at) continue;
                d.dead = true;
                if (d.target.destroyed || !seen.Add(d.target)) continue;
                if (d.target is GameObject g) Collect(g, gos, comps, seen);
                else if (d.target is Component c) comps.Add(c);
                else d.target.destroyed = true;
            }
            destroys.RemoveAll(d => d.dead);
            if (comps.Count == 0 && gos.Count == 0) return;
            foreach (var c in comps)
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                c.go.comps.Remove(c);
                if (c is MonoBehaviour m) StopRoutines(m);
            }
            foreach (var g in gos)
            {
                g.destroyed = true;
                var p = g.transform.parentT;
                if (!(p is null) && !p.go.destroyed) p.children.Remove(g.transform);
            }
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(k => k.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        static void Collect(GameObject g, List<GameObject> gos, List<Component> comps, HashSet<Object> seen)
        {
            gos.Add(g);
            seen.Add(g);
            foreach (var c in g.comps)
                if (seen.Add(c)) comps.Add(c);
            foreach (var t in g.transform.children)
                if (seen.Add(t.go)) Collect(t.go, gos, comps, seen);
        }

        internal static T[] FindAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }

        // ---- Instantiate ----

        /// <summary>Copies the object with its children and components; references into the original's
        /// tree point into the copy; the copy is a root and wakes if active.</summary>
        internal static Object Copy(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var o = original.ShallowCopy();
                o.name = original.name + "(Clone)";
                return o;
            }
            var src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            var done = new List<Component>();
            var root = CopyTree(src, null, map, done);
            foreach (var c in done)
            {
                var copy = map[c];
                // Every instance field is copied, private ones without SerializeField too, while
                // Unity's Instantiate copies only serialized fields; an object of a plain class
                // held in a field stays shared with the original instead of being copied.
                foreach (var f in Fields(c.GetType())) f.SetValue(copy, Remap(f.GetValue(c), map));
                if (copy is Renderer r && !(r.own is null)) r.own = new Material(r.own);
            }
            root.name = src.name + "(Clone)";
            root.transform.localPosition = place ? position : src.transform.position;
            root.transform.localRotation = place ? rotation : src.transform.rotation;
            if (root.activeInHierarchy) Wake(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> done)
        {
            var g = new GameObject(s.name, s.transform is RectTransform) { active = s.active, tag = s.tag };
            map[s] = g;
            map[s.transform] = g.transform;
            done.Add(s.transform);
            if (!(parent is null)) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                done.Add(c);
            }
            foreach (var t in s.transform.children) CopyTree(t.go, g.transform, map, done);
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Instance fields below Object, less the engine's [NonSerialized] bookkeeping and delegates.</summary>
        static List<FieldInfo> Fields(Type type)
        {
            if (fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(all))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
            return fields[type] = list;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var x in l) list.Add(Remap(x, map));
                    return list;
                default:
                    return value;
            }
        }

        // ---- contacts ----

        static bool Live(Collider k) => k.enabled && !k.destroyed && k.go.activeInHierarchy;

        internal static Collider[] Overlap(Vector3 center, float radius)
        {
            var found = new List<Collider>();
            foreach (var k in colliders)
                if (Live(k) && Vector3.Distance(center, k.transform.position) <= radius + k.WorldRadius) found.Add(k);
            return found.ToArray();
        }

        /// <summary>Pairs that touch now and did not at the last fixed step get their enter messages.</summary>
        static void Contacts()
        {
            // Contacts are checked once a frame, before Update, between spheres only, and only
            // enter messages are sent; Unity's physics steps at its own fixed rate and also sends
            // Stay and Exit messages.
            var live = colliders.FindAll(Live);
            int n = live.Count;
            var pos = new Vector3[n];
            var rad = new float[n];
            for (int i = 0; i < n; i++) { pos[i] = live[i].transform.position; rad[i] = live[i].WorldRadius; }
            var touchNow = new HashSet<long>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if (ReferenceEquals(live[i].go, live[j].go)) continue;
                    float r = rad[i] + rad[j];
                    if ((pos[i] - pos[j]).sqrMagnitude > r * r) continue;
                    int a = live[i].id, b = live[j].id;
                    long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                    touchNow.Add(key);
                    if (!touching.Contains(key)) enter.Add((live[i], live[j]));
                }
            touching = touchNow;
            foreach (var (a, b) in enter)
            {
                if (!Live(a) || !Live(b)) continue;
                // Any touching pair gets its messages here with no Rigidbody needed, while Unity
                // sends collision and trigger messages only when at least one of the two has a
                // Rigidbody.
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.go, "OnTriggerEnter", b);
                    SendAll(b.go, "OnTriggerEnter", a);
                }
                else
                {
                    SendAll(a.go, "OnCollisionEnter", Hit(a, b));
                    SendAll(b.go, "OnCollisionEnter", Hit(b, a));
                }
            }
        }

        /// <summary>What 'self' is told about touching 'other': the normal points from other to self.</summary>
        static Collision Hit(Collider self, Collider other)
        {
            Vector3 d = self.transform.position - other.transform.position;
            Vector3 normal = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
            var point = new ContactPoint { normal = normal, point = other.transform.position + normal * other.WorldRadius };
            return new Collision { gameObject = other.go, transform = other.transform, collider = other, contacts = new[] { point } };
        }

        static void SendAll(GameObject g, string message, object arg)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) Send(m, message, arg);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame has the same fixed frame time, unlike Unity, where deltaTime measures the
        /// last frame and fixedDeltaTime is a separate setting.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime;
        public static float unscaledDeltaTime => Engine.FrameTime;
        /// <summary>Game time at the start of this frame; not reset by a scene load.</summary>
        public static float time => (float)Engine.now;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    /// <summary>A running coroutine, as StartCoroutine returns it; it can be yielded to wait for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal object wait;
        internal double wake;
        internal long frame, pass;
        internal bool done;
    }
}
