// Stand-in for the Unity engine: the collider base.
namespace UnityEngine {
    public class Collider : Component {
        [SerializeField] bool m_Enabled = true;

        public virtual bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // Nearest entry of the ray (direction normalized) within maxDistance; none if it starts inside.
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit) {
            hit = default(RaycastHit);
            return false;
        }
    }
}
