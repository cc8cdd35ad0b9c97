// Stand-in for the Unity engine: ray casts against the scene's colliders and the physics step.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Gravity is a fixed readonly field in this stub, whereas Unity's Physics.gravity is a
        /// property that can be set.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
            return Cast(origin, direction, maxDistance, DefaultRaycastLayers).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            return First(Cast(ray.origin, ray.direction, maxDistance, layerMask), out hitInfo);
        }

        /// <summary>
        /// This stub returns the hits sorted nearest first, whereas Unity's RaycastAll returns them
        /// in no set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) {
            Vector3 d = end - start;
            return First(Cast(start, d, d.magnitude, layerMask), out hitInfo);
        }

        // Only collisions ignore these, not ray casts; with no collision response here they change nothing.
        public static void IgnoreCollision(Collider collider1, Collider collider2) {
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) {
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit) {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // Hits of enabled colliders on active objects in the mask, nearest first.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len == 0) return hits;
            Vector3 dir = direction / len;
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (c.Intersect(origin, dir, maxDistance, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static void Step(float dt) {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (!rb.isKinematic) rb.Integrate(dt);
        }
    }
}
