// Stand-in for the Unity engine: a box collider, turned and scaled with its transform.
using System;

namespace UnityEngine {
    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Bounds WorldBounds() => transform.TransformBox(center, size / 2);

        // Slab test in the box's local space; the line maps affinely, so t stays the world distance.
        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit) {
            hit = default(RaycastHit);
            Vector3 lo = transform.InverseTransformPoint(origin);
            // columns of the world-to-local linear map
            Vector3 ax = transform.InverseTransformPoint(origin + new Vector3(1, 0, 0)) - lo;
            Vector3 ay = transform.InverseTransformPoint(origin + new Vector3(0, 1, 0)) - lo;
            Vector3 az = transform.InverseTransformPoint(origin + new Vector3(0, 0, 1)) - lo;
            Vector3 ld = ax * dir.x + ay * dir.y + az * dir.z;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity, sign = 0;
            int axis = -1;
            for (int k = 0; k < 3; k++) {
                float o = lo[k], d = ld[k], half = Math.Abs(size[k]) / 2;
                float min = center[k] - half, max = center[k] + half;
                if (Math.Abs(d) < 1e-12f) {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d, s = -1;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1; }
                if (t1 > tMin) { tMin = t1; axis = k; sign = s; }
                if (t2 < tMax) tMax = t2;
            }
            if (axis < 0 || tMin > tMax || tMin < 0 || tMin > maxDistance) return false;
            // the face normal is the gradient of the local coordinate in world space
            Vector3 n = new Vector3(ax[axis], ay[axis], az[axis]) * sign;
            hit.collider = this;
            hit.distance = tMin;
            hit.point = origin + dir * tMin;
            hit.normal = n.normalized;
            return true;
        }
    }
}
