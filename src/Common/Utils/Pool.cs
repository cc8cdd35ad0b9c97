using System.Collections.Generic;
using UnityEngine;

namespace Common.Utils {
    // Instances of a prefab are kept and reused: Despawn deactivates one, Spawn takes an inactive one back.
    public static class Pool {
        private static Dictionary<GameObject, List<GameObject>> instances = new Dictionary<GameObject, List<GameObject>>();

        public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) {
            List<GameObject> made;
            if (!instances.TryGetValue(prefab, out made)) {
                made = new List<GameObject>();
                instances.Add(prefab, made);
            }
            made.RemoveAll(i => i == null);
            GameObject instance = made.Find(i => !i.activeSelf);
            if (instance == null) {
                instance = Object.Instantiate(prefab);
                made.Add(instance);
            }
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            instance.SetActive(true);
            return instance;
        }

        // Stays where it is in the hierarchy.
        public static void Despawn(this GameObject instance) {
            instance.SetActive(false);
        }
    }
}
