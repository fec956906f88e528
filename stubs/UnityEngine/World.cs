// Stand-in for the Unity engine: the one world of objects, its frame loop, messages, coroutines
// and destruction. The host part (StandIn.Host) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly List<MonoBehaviour> sleeping = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int prefabMode;
        internal static bool building;
        internal static int frame;

        internal static void Reset()
        {
            foreach (var g in sceneObjects.ToList()) g.destroyed = true;
            sceneObjects.Clear(); kept.Clear(); errors.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); sleeping.Clear();
            prefabMode = 0; building = false; frame = 0;
        }

        internal static void Register(GameObject g) { if (!g.isPrefab) sceneObjects.Add(g); }

        internal static Component AddComponent(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (type.Assembly != typeof(World).Assembly) Cloner.InitSerialized(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!g.components.Any(x => r.type.IsInstanceOfType(x))) AddComponent(g, r.type);
            if (c is MonoBehaviour mb && g.inScene) { behaviours.Add(mb); Wake(mb); }
            return c;
        }

        // Awake and OnEnable, at once, or once the scene being built exists, or when first active.
        internal static void Wake(MonoBehaviour mb)
        {
            if (building || !mb.gameObject.activeInHierarchy) { if (!sleeping.Contains(mb)) sleeping.Add(mb); return; }
            sleeping.Remove(mb);
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void WakeSleeping()
        {
            foreach (var mb in sleeping.ToList())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && mb.gameObject.activeInHierarchy && !mb.destroyed)
                Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.active == value) return;
            bool was = g.activeInHierarchy;
            g.active = value;
            ActiveChanged(g, was);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was == now || !g.inScene) return;
            foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (now && !mb.gameObject.activeInHierarchy) continue;
                if (now) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
                else if (mb.awoken)
                {
                    routines.RemoveAll(r => r.owner == mb);
                    if (mb.enabled) Call(mb, "OnDisable");
                }
            }
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (var g in sceneObjects.ToList())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToList())
                        if (c is T t && !c.destroyed) yield return t;
        }

        static MethodInfo Method(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(t, name, args)] = m;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            var m = hasArg ? Method(mb.GetType(), name, 1) ?? Method(mb.GetType(), name, 0) : Method(mb.GetType(), name, 0) ?? Method(mb.GetType(), name, 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return true; }
            if (result is IEnumerator e2) StartCoroutine(mb, e2);
            return true;
        }

        // As in the engine, a script's exception is logged and the frame goes on.
        internal static readonly List<Exception> errors = new List<Exception>();
        static void Fail(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        internal static void SendMessage(GameObject g, string name, object arg, bool hasArg)
        {
            bool found = false;
            foreach (var mb in g.GetComponents<MonoBehaviour>())
                found |= Call(mb, name, arg, hasArg);
            if (!found) Debug.LogError($"SendMessage {name} has no receiver on {g.name}");
        }

        // --- coroutines ---
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(e);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Fail(e); c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.readyFrame = frame + 1;
                if (y is WaitForSeconds w) c.waitFor = Time.time + w.seconds;
                return;
            }
            c.done = true;
            routines.Remove(c);
        }

        static bool Alive(Coroutine c) => c.owner && c.owner.gameObject.activeInHierarchy && !c.owner.gameObject.destroyed;

        static void ResumeRoutines(bool atEndOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                if (!routines.Contains(c)) continue;
                if (!Alive(c)) { routines.Remove(c); continue; }
                bool ready = c.waitFor switch
                {
                    WaitForEndOfFrame _ => atEndOfFrame,
                    float due => !atEndOfFrame && Time.time >= due && frame >= c.readyFrame,
                    Coroutine other => !atEndOfFrame && other.done,
                    _ => !atEndOfFrame && frame >= c.readyFrame,
                };
                if (ready) Advance(c);
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.due) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.repeat < 0) invokes.Remove(i); else i.due += Math.Max(i.repeat, 0.0001f);
                Call(i.owner, i.method);
            }
        }

        // --- destruction ---
        internal static void Destroy(Object o, float t)
        {
            if (!o) return;
            doomed.Add((o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyComponent(c);
                g.destroyed = true;
                g.transform.parentT?.children.Remove(g.transform);
                sceneObjects.Remove(g);
            }
            else if (o is Component c)
            {
                // Destroying a Transform takes its whole GameObject in this stub, while Unity
                // refuses to destroy a Transform and logs an error.
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c); c.gameObject.components.Remove(c); }
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour m2) { behaviours.Remove(m2); routines.RemoveAll(r => r.owner == m2); invokes.RemoveAll(i => i.owner == m2); }
        }

        static void RunDestroys()
        {
            foreach (var d in doomed.ToList())
            {
                if (d.due > Time.time) continue;
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static void KeepOnLoad(Object o) { if (o is GameObject g) kept.Add(g); else if (o is Component c) kept.Add(c.transform.root.gameObject); }

        internal static void DestroyScene()
        {
            kept.RemoveWhere(g => !g);
            foreach (var g in sceneObjects.Where(g => g.transform.parentT == null && !kept.Contains(g)).ToList()) DestroyNow(g);
            doomed.RemoveAll(d => !d.obj);
        }

        // --- the frame ---
        internal static void Step(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            Time.fixedAccumulator += Math.Min(Time.deltaTime, 1f / 3f);
            float delta = Time.deltaTime;
            while (Time.timeScale > 0 && Time.fixedAccumulator >= Time.fixedDeltaTime)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                // Inside FixedUpdate, deltaTime here is fixedDeltaTime times timeScale, while
                // Unity gives fixedDeltaTime itself; the two differ only when timeScale is not 1.
                Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                // Bodies only move by their velocity, with no gravity, drag or collisions, unlike
                // Unity, where a non-kinematic Rigidbody is pulled by gravity by default.
                foreach (var r in FindAll<Rigidbody>().Where(r => !r.isKinematic).ToList())
                    r.transform.position += r.velocity * Time.fixedDeltaTime;
            }
            Time.deltaTime = delta;
            Broadcast("Update");
            ResumeRoutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            GUI.labels.Clear();
            Broadcast("OnGUI");
            ResumeRoutines(true);
            RunDestroys();
            SceneManagement.SceneManager.RunPendingLoad();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        internal static void Broadcast(string message, object arg = null, bool hasArg = false)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Call(mb, message, arg, hasArg);
        }
    }
}
