// Stand-in for the Unity engine: Rect, an axis-aligned 2D rectangle.
namespace UnityEngine {
    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        // Minimum edges inclusive, maximum edges exclusive.
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }
}
