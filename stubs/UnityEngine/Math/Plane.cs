// Stand-in for the Unity engine: Plane, a unit normal and the signed distance of the origin.
namespace UnityEngine {
    public struct Plane {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        // Positive on the side the normal points to.
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }
}
