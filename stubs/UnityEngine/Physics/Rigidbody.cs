// Stand-in for the Unity engine: a rigid body moved by gravity and its velocity, without collision response.
namespace UnityEngine {
    public class Rigidbody : Component {
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        Vector3 m_Velocity, m_AngularVelocity, m_Force;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { set { m_AngularVelocity = value; } }

        // ForceMode.Force: applied over the next physics step.
        public void AddForce(Vector3 force) { m_Force = m_Force + force; }

        internal void Integrate(float dt) {
            m_Velocity = m_Velocity + m_Force / mass * dt;
            m_Force = Vector3.zero;
            if (useGravity) m_Velocity = m_Velocity + Physics.gravity * dt;
            transform.position = transform.position + m_Velocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 0)
                transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * transform.rotation;
        }
    }
}
