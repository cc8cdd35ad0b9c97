// Stand-in for the Unity engine: a perspective camera over the whole screen.
using System;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        public static Camera main {
            get {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        internal float aspect { get { return (float)Screen.width / Screen.height; } }
        internal float tanHalfFov { get { return MathF.Tan(fieldOfView * MathF.PI / 360); } }

        // From the near plane through the pixel.
        public Ray ScreenPointToRay(Vector3 position) {
            float x = (position.x / Screen.width * 2 - 1) * tanHalfFov * aspect;
            float y = (position.y / Screen.height * 2 - 1) * tanHalfFov;
            Vector3 local = new Vector3(x, y, 1) * nearClipPlane;
            return new Ray(transform.position + transform.rotation * local, transform.rotation * local.normalized);
        }

        // Pixels, and z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = p.x / (p.z * tanHalfFov * aspect), y = p.y / (p.z * tanHalfFov);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, p.z);
        }
    }
}
