// Stand-in for the Unity engine: the object base (liveness, cloning, destruction, scene searches).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
#pragma warning disable CS0660, CS0661 // == tests liveness as Unity's does; Equals stays reference equality
    public class Object {
        string m_Name;
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // A destroyed object equals null and tests false, as in Unity.
        public static bool operator ==(Object a, Object b) {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Only GameObjects and components can be cloned here because Clone throws for anything
        /// else, while Unity also instantiates other objects such as ScriptableObjects and
        /// materials.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Clone(original);
        public static void Destroy(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, false);

        public static T FindObjectOfType<T>() where T : Object {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Components on active scene objects, enabled or not; prefabs are not searched.
        public static T[] FindObjectsOfType<T>() where T : Object {
            var r = new List<T>();
            foreach (GameObject go in Engine.objects)
                if (go.inScene && go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        // The whole hierarchy is rebuilt, then serialized fields are copied with references into it remapped;
        // Awake/OnEnable run once the clone is complete.
        static T Clone<T>(T original) where T : Object {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) throw new ArgumentException("Instantiate clones GameObjects and components only");
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            Engine.SyncTree(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            go.active = src.activeSelf;
            map[src] = go;
            foreach (Component c in src.components) {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            foreach (Transform child in s.children) CloneTree(child.gameObject, map).transform.Link(t);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields of storable types, not [NonSerialized] nor readonly.
        static FieldInfo[] Serialized(Type type) {
            if (serialized.TryGetValue(type, out var cached)) return cached;
            var r = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType))
                        r.Add(f);
            return serialized[type] = r.ToArray();
        }

        /// <summary>
        /// Any value type counts as storable here, so its fields are copied into clones, while
        /// Unity serializes only primitives, enums, its own structs and [Serializable] structs,
        /// leaving other struct fields at their initial values in a clone.
        /// </summary>
        static bool Storable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsArray && t.GetArrayRank() == 1 && Storable(t.GetElementType())
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0])
            || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
               && t.Namespace?.StartsWith("System") != true;

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
            foreach (FieldInfo f in Serialized(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map));
        }

        // As after Unity's deserialization, null arrays, lists and [Serializable] objects come out empty, not null.
        static object Copy(object v, Type t, Dictionary<Object, Object> map) {
            if (t.IsValueType || t == typeof(string)) return v;
            if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map.TryGetValue(o, out var m) ? m : v;
            if (t.IsArray) {
                Type e = t.GetElementType();
                var a = v as Array;
                Array r = Array.CreateInstance(e, a?.Length ?? 0);
                for (int i = 0; i < r.Length; i++) r.SetValue(Copy(a.GetValue(i), e, map), i);
                return r;
            }
            if (t.IsGenericType) {
                Type e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                if (v != null) foreach (object x in (IList)v) r.Add(Copy(x, e, map));
                return r;
            }
            Type type = v?.GetType() ?? t;
            if (type.IsAbstract) return v;
            object n = Activator.CreateInstance(type, true);
            if (v != null) CopyFields(v, n, map);
            return n;
        }
    }
}
