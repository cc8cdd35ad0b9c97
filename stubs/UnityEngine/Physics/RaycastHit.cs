// Stand-in for the Unity engine: the result of a ray cast.
namespace UnityEngine {
    public struct RaycastHit {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }
}
