// Stand-in for the Unity engine: frustum planes and the box test against them.
using System;

namespace UnityEngine {
    public static class GeometryUtility {
        // Left, right, bottom, top, near, far; normals point inward.
        public static Plane[] CalculateFrustumPlanes(Camera camera) {
            float ty = camera.tanHalfFov, tx = ty * camera.aspect;
            Quaternion r = camera.transform.rotation;
            Vector3 eye = camera.transform.position, fwd = r * new Vector3(0, 0, 1);
            return new Plane[] {
                new Plane((r * new Vector3(1, 0, tx)).normalized, eye),
                new Plane((r * new Vector3(-1, 0, tx)).normalized, eye),
                new Plane((r * new Vector3(0, 1, ty)).normalized, eye),
                new Plane((r * new Vector3(0, -1, ty)).normalized, eye),
                new Plane(fwd, eye + fwd * camera.nearClipPlane),
                new Plane(-fwd, eye + fwd * camera.farClipPlane),
            };
        }

        // False only when the box lies wholly behind one plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
            Vector3 e = bounds.extents;
            foreach (Plane p in planes) {
                Vector3 n = p.normal;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (p.GetDistanceToPoint(bounds.center) + r < 0) return false;
            }
            return true;
        }
    }
}
