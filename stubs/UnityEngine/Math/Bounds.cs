// Stand-in for the Unity engine: Bounds, an axis-aligned box.
using System;

namespace UnityEngine {
    public struct Bounds {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void Encapsulate(Vector3 p) {
            Vector3 lo = min, hi = max;
            for (int i = 0; i < 3; i++) { lo[i] = MathF.Min(lo[i], p[i]); hi[i] = MathF.Max(hi[i], p[i]); }
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }
    }
}
