// Stand-in for the Unity engine: meshes, renderers, lights and particle systems as plain holders; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode { On = 1 }
}

namespace UnityEngine {
    public struct CombineInstance {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object {
        Vector3[] points = new Vector3[0];

        public Vector3[] vertices { set => points = (Vector3[])value.Clone(); }

        public int vertexCount => points.Length;
        public bool isReadable => true;
        public Bounds bounds => Enclose(points);

        public void CombineMeshes(CombineInstance[] combine) {
            var all = new List<Vector3>();
            foreach (var c in combine)
                foreach (var p in c.mesh.points) all.Add(c.transform.MultiplyPoint3x4(p));
            points = all.ToArray();
        }

        internal static Bounds Enclose(IList<Vector3> points) {
            var box = new Bounds(points.Count > 0 ? points[0] : Vector3.zero, Vector3.zero);
            foreach (var p in points) box.Encapsulate(p);
            return box;
        }
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
    }

    public class Renderer : Component {
        public Material sharedMaterial;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

        // World-space box around the MeshFilter's mesh bounds, or an empty box at the position without a mesh.
        public Bounds bounds {
            get {
                var filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                var local = filter.sharedMesh.bounds;
                return transform.TransformBox(local.center, local.extents);
            }
        }
    }

    public class MeshRenderer : Renderer {
    }

    public class Flare : Object {
    }

    public class Light : Behaviour {
        public Flare flare;
    }

    // Play makes one particle live until duration seconds of Time.time have passed.
    public class ParticleSystem : Component {
        public float duration = 1;
        float endTime = float.NegativeInfinity;

        public int particleCount => Time.time < endTime ? 1 : 0;

        public void Play() => endTime = Time.time + duration;
    }
}
