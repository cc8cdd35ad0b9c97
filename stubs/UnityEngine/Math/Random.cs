// Stand-in for the Unity engine: Random, one seeded generator so runs repeat.
using System;

namespace UnityEngine {
    public static class Random {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // Uniform in [0, 1], both ends included.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        // max excluded; min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : (int)(min + (long)(rng.NextDouble() * ((long)max - min)));

        public static Vector2 insideUnitCircle {
            get {
                float r = MathF.Sqrt(value), a = value * 2 * MathF.PI;
                return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a));
            }
        }

        // Uniformly distributed unit quaternion (Shoemake's method).
        public static Quaternion rotation {
            get {
                float u = value, a = value * 2 * MathF.PI, b = value * 2 * MathF.PI;
                float p = MathF.Sqrt(1 - u), q = MathF.Sqrt(u);
                return new Quaternion(p * MathF.Sin(a), p * MathF.Cos(a), q * MathF.Sin(b), q * MathF.Cos(b));
            }
        }
    }
}
