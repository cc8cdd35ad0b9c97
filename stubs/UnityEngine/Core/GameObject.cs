// Stand-in for the Unity engine: game objects, components, behaviours and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab, pending;
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject(string name = "New Game Object") {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // Live in the scene: not destroyed, not waiting for its scene build to end, not part of a prefab.
        internal bool inScene => !destroyed && !pending && !IsPrefab;
        bool IsPrefab => prefab || !(transform.parent is null) && transform.parent.gameObject.IsPrefab;

        public static GameObject Find(string name) {
            // Only the whole name has to match here, while Unity's Find also accepts a path of
            // object names joined by '/'.
            foreach (GameObject go in Engine.objects)
                if (go.inScene && go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            Engine.SyncTree(this);
        }

        // A RectTransform takes the place of the Transform, as in Unity.
        public T AddComponent<T>() where T : Component {
            // [RequireComponent] is not honoured here, while Unity's AddComponent first adds any
            // required component the object lacks.
            T c = Activator.CreateInstance<T>();
            Attach(c);
            c.Sync();
            return c;
        }

        internal void Attach(Component c) {
            c.gameObject = this;
            if (c is Transform t) {
                if (transform is null) components.Add(t);
                else {
                    t.TakeOver(transform);
                    components[0] = t;
                }
                transform = t;
            } else components.Add(c);
        }

        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        // Depth first, active objects only.
        public T[] GetComponentsInChildren<T>() {
            var r = new List<T>();
            Collect(r);
            return r.ToArray();
        }

        void Collect<T>(List<T> r) {
            if (!activeInHierarchy) return;
            foreach (Component c in components) if (c is T t) r.Add(t);
            foreach (Transform child in transform.children) child.gameObject.Collect(r);
        }

        // Calls the method on every script that has it: with no argument if it takes none, else with value
        // (an AnimationEvent's object parameter when it doesn't take the event itself).
        public void SendMessage(string methodName, object value = null) {
            bool received = false;
            // Scripts are called here whatever the object's active state, while Unity sends no
            // messages to inactive objects.
            foreach (Component c in components.ToArray()) {
                MethodInfo m = Engine.Method(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object arg = value is AnimationEvent ev && ps.Length == 1 && ps[0].ParameterType != typeof(AnimationEvent)
                    ? ev.objectReferenceParameter : value;
                Engine.Invoke(c, m, ps.Length == 0 ? null : new[] { arg });
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInChildren<T>() {
            T[] all = gameObject.GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T GetComponentInParent<T>() {
            for (Transform t = transform; !(t is null); t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T found) return found;
            return default;
        }

        internal virtual void Sync() { }
    }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        // Brings the messages up to date with the object's state: Awake once on first activation, then
        // OnEnable/OnDisable as active-and-enabled changes; leaving the hierarchy's active part stops coroutines.
        internal override void Sync() {
            GameObject go = gameObject;
            if (destroyed || !go.inScene) return;
            bool act = go.activeInHierarchy;
            if (!act) Engine.StopCoroutines(this);
            if (act && !awoken) {
                awoken = true;
                Engine.Send(this, "Awake");
                if (destroyed) return;
                act = go.activeInHierarchy;
            }
            bool want = act && enabled;
            if (want == onEnabled) return;
            onEnabled = want;
            Engine.Send(this, want ? "OnEnable" : "OnDisable");
        }
    }
}
