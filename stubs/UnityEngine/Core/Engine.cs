// Stand-in for the Unity engine: the host API (stand-in only: what Unity's player and editor do as host),
// the frame loop on a simulated clock, messages, coroutines and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        public const float frameTime = 1f / 60f;
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static List<Touch> touches = new List<Touch>();
        public static Vector3 gyroGravity;

        internal static readonly List<GameObject> objects = new List<GameObject>(); // every live GameObject, creation order
        static List<GameObject> pending = new List<GameObject>();                  // made during the running scene build
        static int building, frame;
        static double fixedAccumulator;
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> loads = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly string[] layers = new string[32];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int width, height;
        internal static bool held, mouseDown, mouseUp;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static Engine() { Defaults(); }

        // As a scene unload: every object gets OnDisable and OnDestroy, then is gone.
        public static void Reset() {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null) Kill(go);
            objects.Clear();
            pending.Clear();
            building = frame = 0;
            fixedAccumulator = 0;
            toDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            loads.Clear();
            resources.Clear();
            keys.Clear();
            touches.Clear();
            Time.now = Time.fixedNow = Time.real = 0;
            Time.delta = 0;
            Time.scale = 1;
            mousePosition = gyroGravity = Vector3.zero;
            mouseHeld = held = mouseDown = mouseUp = false;
            Defaults();
            PlayerPrefs.ResetState();
            Social.ResetState();
            AudioListener.volume = 1;
        }

        static void Defaults() {
            Array.Clear(layers);
            layers[0] = "Default";
            layers[2] = "Ignore Raycast";
            layers[5] = "UI";
            width = 1280;
            height = 720;
        }

        public static void SetLayer(int index, string name) => layers[index] = name;
        public static void SetScreen(int width, int height) { Engine.width = width; Engine.height = height; }
        public static void OpenPrefs(string path) => PlayerPrefs.Open(path);
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => Build(name);
        public static void MakePrefab(GameObject root) => root.prefab = true;
        public static void KeyUp(KeyCode key) => keys.Add(key);

        // Resources are assets: a GameObject registered here stays out of the scene.
        public static void RegisterResource(string path, Object asset) {
            if (asset is GameObject go) go.prefab = true;
            resources[path] = asset;
        }

        // Objects made while a build runs get their messages only after it returns, in creation order.
        static void Build(string name) {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene registered as " + name);
            building++;
            try { build(); } finally { building--; }
            if (building > 0) return;
            List<GameObject> made = pending;
            pending = new List<GameObject>();
            foreach (GameObject go in made) go.pending = false;
            foreach (GameObject go in made)
                foreach (Component c in go.components.ToArray()) c.Sync();
        }

        internal static void LoadAsync(string name) {
            // The scene is built whole at the start of the next frame, whereas Unity's
            // asynchronous load spreads its work over several frames.
            if (scenes.ContainsKey(name)) loads.Add(name);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
        }

        internal static void Register(GameObject go) {
            objects.Add(go);
            if (building == 0) return;
            go.pending = true;
            pending.Add(go);
        }

        public static void Run(float seconds) {
            double end = Time.real + seconds - frameTime / 2;
            while (Time.real < end) Frame();
        }

        public static void Frame() {
            frame++;
            Time.real += frameTime;
            mouseDown = mouseHeld && !held;
            mouseUp = !mouseHeld && held;
            held = mouseHeld;
            string[] requested = loads.ToArray();
            loads.Clear();
            foreach (string name in requested) Build(name);

            Time.delta = frameTime * Time.scale;
            Time.now += Time.delta;
            Call(Live(), null);

            float step = Time.fixedDeltaTime;
            fixedAccumulator += Time.delta;
            Time.inFixed = true;
            for (int n = 0; fixedAccumulator >= step; n++) {
                // Unity limits catch-up with its maximum allowed timestep; here at most five fixed
                // steps run in one frame, and any time still owed is dropped.
                if (n == 5) { // too far behind: drop the backlog
                    fixedAccumulator = 0;
                    Time.fixedNow = Time.now;
                    break;
                }
                fixedAccumulator -= step;
                Time.fixedNow += step;
                Call(Live(), "FixedUpdate");
                Physics.Step(step);
            }
            Time.inFixed = false;

            Call(Live(), "Update");
            StepCoroutines();
            Call(Live(), "LateUpdate");
            // Animators advance after LateUpdate here, whereas in Unity the animation update comes
            // between Update and LateUpdate, so LateUpdate there sees this frame's pose.
            Animator.UpdateAll(Time.deltaTime);
            Camera main = Camera.main;
            if (main != null) {
                var effects = new List<MonoBehaviour>();
                foreach (Component c in main.gameObject.components)
                    if (c is MonoBehaviour m && m.onEnabled && Method(m.GetType(), "OnRenderImage") != null) effects.Add(m);
                // Each effect gets a fresh screen-sized RenderTexture as source and null as
                // destination, and what it draws goes nowhere; in Unity the source holds the
                // camera's image.
                if (effects.Count > 0) Call(effects, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 0), null);
            }
            Call(Live(), "OnGUI");

            while (toDestroy.Count > 0) {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                Destroy(o, true);
            }
            touches.Clear();
            keys.Clear();
            mouseDown = mouseUp = false;
        }

        // Enabled scripts on active scene objects, as the frame's phase begins.
        static List<MonoBehaviour> Live() {
            var r = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components) if (c is MonoBehaviour m && m.onEnabled) r.Add(m);
            return r;
        }

        // Start comes before a script's first other call.
        static void Call(List<MonoBehaviour> scripts, string message, params object[] args) {
            foreach (MonoBehaviour m in scripts) {
                if (!m.onEnabled) continue;
                if (!m.started) {
                    m.started = true;
                    Send(m, "Start");
                    if (!m.onEnabled) continue;
                }
                if (message != null) Send(m, message, args);
            }
        }

        internal static void SyncTree(GameObject go) {
            foreach (Component c in go.components.ToArray()) c.Sync();
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        internal static void Send(Component c, string message, params object[] args) {
            MethodInfo m = Method(c.GetType(), message);
            if (m != null) Invoke(c, m, args);
        }

        // The most derived method of that name declared by the script class or its bases, public or not.
        internal static MethodInfo Method(Type type, string name) {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && typeof(MonoBehaviour).IsAssignableFrom(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) { found = m; break; }
            return methods[(type, name)] = found;
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static void Invoke(object target, MethodInfo m, object[] args) {
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogError(e); }
        }

        internal static void Destroy(Object obj, bool now) {
            if (obj is null || obj.destroyed) return;
            if (!now) {
                if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
            } else if (obj is GameObject go) {
                Kill(go);
            } else if (obj is Transform) {
                Debug.LogError("Destroying the Transform of '" + obj.name + "' is not allowed");
            } else if (obj is Component c) {
                if (c is MonoBehaviour m) Finish(m);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            } else obj.destroyed = true;
        }

        // OnDisable for the whole hierarchy, then OnDestroy for what was awoken, then gone.
        static void Kill(GameObject root) {
            var tree = new List<GameObject>();
            Gather(root, tree);
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m) Disable(m);
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m) Finish(m);
            root.transform.Detach();
            foreach (GameObject go in tree) {
                objects.Remove(go);
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> into) {
            into.Add(go);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, into);
        }

        static void Disable(MonoBehaviour m) {
            StopCoroutines(m);
            if (!m.onEnabled) return;
            m.onEnabled = false;
            Send(m, "OnDisable");
        }

        static void Finish(MonoBehaviour m) {
            Disable(m);
            if (!m.awoken) return;
            m.awoken = false;
            Send(m, "OnDestroy");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner);
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.stack.Clear();
        }

        // Runs to the next yield; a yielded IEnumerator runs nested, and its end resumes the outer one.
        static void Advance(Coroutine co) {
            while (co.stack.Count > 0) {
                IEnumerator it = co.stack.Peek();
                bool more;
                try { more = it.MoveNext(); } catch (Exception e) {
                    Debug.LogError(e);
                    co.stack.Clear();
                    break;
                }
                if (co.done) return; // stopped from inside
                if (!more) { co.stack.Pop(); continue; }
                object y = it.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                // Any yielded value other than WaitForSeconds, a CustomYieldInstruction or a
                // Coroutine, null included, resumes in the coroutine step of the next frame after
                // Update.
                co.wait = y;
                co.frame = frame;
                if (y is WaitForSeconds w) co.until = Time.now + w.seconds;
                return;
            }
        }

        // After Update: each coroutine that yielded in an earlier frame goes on once its wait is over.
        static void StepCoroutines() {
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.done || co.frame == frame) continue;
                bool go = co.wait is WaitForSeconds ? Time.now >= co.until
                    : co.wait is CustomYieldInstruction c ? !c.keepWaiting
                    : !(co.wait is Coroutine inner) || inner.done;
                if (go) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }
    }

    public static class Time {
        internal static double now, fixedNow, real;
        internal static float delta, scale = 1;
        internal static bool inFixed;

        // Inside FixedUpdate (and the physics step) time is the fixed step's time and deltaTime is fixedDeltaTime.
        public static float time => (float)(inFixed ? fixedNow : now);
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float timeScale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// This is fixed at 0.02 and read-only here; Unity's default is the same value, but Unity
        /// lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Unlike Unity's, this clock is simulated: it grows by exactly frameTime each frame,
        /// however long the frame really took.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;
    }

    public class YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;

        internal Coroutine(MonoBehaviour owner) { this.owner = owner; }
        internal bool done => stack.Count == 0;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }
}
