/*
 * Stand-in for the Unity engine: the frame runner that the host calls in place of the engine's
 * loop (not Unity's API). A frame runs Start before a component's first Update, then Update,
 * coroutines, Invoke calls and delayed Destroy; a level asked for by Application.LoadLevel loads at
 * the end of the frame through the builder the host registered under its name. An exception in a
 * script is printed and the frame goes on, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly List<Tuple<Object, float>> doomed = new List<Tuple<Object, float>>();
        internal static string pendingLevel;
        // While a builder runs, Awake and OnEnable wait until the whole scene stands.
        static List<MonoBehaviour> loading;
        static int frame;

        public static void Reset(string persistentDataPath) {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            pendingLevel = null;
            Time.time = 0;
            Input.Clear();
            Application.persistentDataPath = persistentDataPath;
        }

        public static void Frame(float deltaTime) {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour m in Behaviours()) {
                if (m.awoken && !m.started && Alive(m)) {
                    m.started = true;
                    // A Start that returns IEnumerator is called and its enumerator dropped,
                    // whereas Unity would run it as a coroutine.
                    Call(m, "Start");
                }
            }
            foreach (MonoBehaviour m in Behaviours()) {
                // No LateUpdate or FixedUpdate runs here, unlike Unity.
                if (m.started && Alive(m)) Call(m, "Update");
            }
            foreach (Routine r in routines.ToArray()) {
                if (!Alive(r.owner)) routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.until) Step(r);
            }
            foreach (var call in invokes.ToArray()) {
                if (Time.time < call.Item3) continue;
                invokes.Remove(call);
                if (Alive(call.Item1)) Call(call.Item1, call.Item2);
            }
            foreach (var d in doomed.ToArray()) {
                if (Time.time < d.Item2) continue;
                doomed.Remove(d);
                DestroyNow(d.Item1);
            }
            Input.Clear();
            if (pendingLevel != null) Load();
        }

        public static void Pause(bool paused) {
            foreach (MonoBehaviour m in Behaviours()) Call(m, "OnApplicationPause", paused);
        }

        static void Load() {
            string level = pendingLevel;
            pendingLevel = null;
            if (!builders.ContainsKey(level)) {
                Console.WriteLine("Scene '" + level + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in objects.ToArray()) {
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            }
            loading = new List<MonoBehaviour>();
            builders[level]();
            List<MonoBehaviour> woken = loading;
            loading = null;
            foreach (MonoBehaviour m in woken.Distinct()) {
                if (Alive(m)) Wake(m);
            }
        }

        internal static IEnumerable<Component> ActiveComponents() {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToArray();
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return ActiveComponents().OfType<MonoBehaviour>(); }

        static bool Alive(MonoBehaviour m) { return m && m.gameObject.activeInHierarchy; }

        internal static void Added(Component c) {
            if (c is MonoBehaviour m && m.gameObject.activeInHierarchy) Enable(m);
        }

        internal static void Activate(GameObject go) {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray()) Enable(m);
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        static void Enable(MonoBehaviour m) {
            if (loading != null) loading.Add(m);
            else Wake(m);
        }

        static void Wake(MonoBehaviour m) {
            if (!m.awoken) {
                m.awoken = true;
                Call(m, "Awake");
            }
            Call(m, "OnEnable");
        }

        internal static void Call(MonoBehaviour m, string method, params object[] args) {
            MethodInfo info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return;
            try {
                info.Invoke(m, args);
            } catch (TargetInvocationException e) {
                Report(m, method, e.InnerException);
            }
        }

        static void Report(MonoBehaviour m, string where, Exception e) {
            Console.WriteLine("Exception in " + m.GetType().Name + "." + where + ": " + e.GetType().Name + ": " + e.Message);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        // Runs a coroutine to its next yield: WaitForSeconds resumes it once that time has passed,
        // anything else on the next frame.
        static void Step(Routine r) {
            r.frame = frame;
            bool more;
            try {
                more = r.body.MoveNext();
            } catch (Exception e) {
                Report(r.owner, "coroutine", e);
                more = false;
            }
            if (!more) {
                routines.Remove(r);
                return;
            }
            // Yielding a WWW resumes on the next frame whether or not the download is done,
            // whereas Unity waits for it to finish.
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.until = wait == null ? 0 : Time.time + wait.seconds;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) {
            invokes.Add(Tuple.Create(owner, method, Time.time + delay));
        }

        internal static void DestroyLater(Object obj, float delay) {
            doomed.Add(Tuple.Create(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) {
                    // Unity calls OnDisable before OnDestroy; here only OnDestroy runs.
                    if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                    c.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            } else if (obj is Component c) {
                // Destroying a single script here calls no OnDestroy, whereas Unity calls it on a
                // script that has awoken.
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }
    }
}
