// Stand-in for the Unity engine: Matrix4x4, column vectors as in Unity (point' = M * point).
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public struct Matrix4x4 {
        [InlineArray(16)]
        struct Cells { float e; }

        Cells m; // column-major: index = row + 4 * column

        public float this[int row, int column] {
            get => m[row + 4 * column];
            set => m[row + 4 * column] = value;
        }

        public static Matrix4x4 identity {
            get { var r = new Matrix4x4(); r[0, 0] = r[1, 1] = r[2, 2] = r[3, 3] = 1; return r; }
        }

        // Translation * rotation * scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
            var r = identity;
            Vector3[] axes = { q * Vector3.right * s.x, q * Vector3.up * s.y, q * Vector3.forward * s.z, pos };
            for (int c = 0; c < 4; c++)
                for (int i = 0; i < 3; i++) r[i, c] = axes[c][i];
            return r;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++) {
                    float s = 0;
                    for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
                    r[i, j] = s;
                }
            return r;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) {
            var r = new Vector3();
            for (int i = 0; i < 3; i++) r[i] = this[i, 0] * p.x + this[i, 1] * p.y + this[i, 2] * p.z + this[i, 3];
            return r;
        }
    }
}
