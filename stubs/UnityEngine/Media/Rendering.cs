// Stand-in for the Unity engine: materials, shaders, textures and draw calls; values are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    [Flags]
    public enum HideFlags { HideAndDontSave = 61 }

    public static class SystemInfo {
        public static bool supportsImageEffects => true;
    }

    public class Shader : Object {
        public bool isSupported => true;

        /// <summary>
        /// Any name yields a new shader, so this never returns null as Unity does for a shader it
        /// cannot find, and isSupported stays true whatever the GPU.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object {
        public Shader shader;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader) {
            this.shader = shader;
        }

        public Texture mainTexture { set => SetTexture("_MainTex", value); }

        T Get<T>(string kind, string name, T fallback) => values.TryGetValue(kind + name, out var v) ? (T)v : fallback;

        public void SetTexture(string name, Texture value) => values["tex:" + name] = value;
        public Texture GetTexture(string name) => Get<Texture>("tex:", name, null);
        public void SetTextureOffset(string name, Vector2 value) => values["offset:" + name] = value;
        public Vector2 GetTextureOffset(string name) => Get("offset:", name, new Vector2(0, 0));
        public void SetTextureScale(string name, Vector2 value) => values["scale:" + name] = value;
        public Vector2 GetTextureScale(string name) => Get("scale:", name, new Vector2(1, 1));
        public void SetFloat(string name, float value) => values["float:" + name] = value;
        public void SetVector(string name, Vector4 value) => values["vector:" + name] = value;
        public Vector4 GetVector(string name) => Get("vector:", name, new Vector4(0, 0, 0, 0));
        public void SetColor(string name, Color value) => values["color:" + name] = value;
    }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Texture2D : Texture {
        Color[] pixels;

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors) {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels needs width * height colors");
            colors.CopyTo(pixels, 0);
        }
    }

    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Each call builds a fresh texture and ReleaseTemporary does nothing, while Unity pools
        /// temporary render textures and reuses them.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);

        public static void ReleaseTemporary(RenderTexture temp) {
        }
    }

    public static class Graphics {
        /// <summary>
        /// The destination is left as it was, whereas Unity renders source into dest through mat.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) {
        }

        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder,
            int bottomBorder, Material mat) {
        }
    }

    public static class GL {
        public static void PushMatrix() {
        }

        public static void PopMatrix() {
        }

        public static void LoadIdentity() {
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top) {
        }

        public static void Vertex(Vector3 v) {
        }
    }
}
