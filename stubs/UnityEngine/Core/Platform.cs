// Stand-in for the Unity engine: input, application, resources, layers, screen and the inspector attributes.
using System;

namespace UnityEngine {
    // What the host set for the current frame (Engine.mousePosition, mouseHeld, touches, KeyUp, gyroGravity).
    public static class Input {
        public static Vector3 mousePosition => Engine.mousePosition;
        /// <summary>
        /// Only button 0 is ever reported in this stub, while Unity also reports the right (1) and
        /// middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && Engine.held;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
        public static Touch[] touches => Engine.touches.ToArray();
        public static bool GetKeyUp(KeyCode key) => Engine.keys.Contains(key);
        public static Gyroscope gyro { get; } = new Gyroscope();
    }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public class Gyroscope {
        public Vector3 gravity => Engine.gyroGravity;
    }

    public static class Application {
        public static string productName => "ClayShooting";
        public static bool isPlaying => true;
        /// <summary>
        /// Only logs the address here, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[url] " + url);
        // Built at the start of the next frame; loading until then.
        public static void LoadLevelAdditiveAsync(string levelName) => Engine.LoadAsync(levelName);
        public static bool isLoadingLevel => Engine.loads.Count > 0;
    }

    public static class Resources {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out Object o) ? o as T : null;
    }

    public struct LayerMask {
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Engine.layers, layerName);

        public static int GetMask(params string[] layerNames) {
            int mask = 0;
            foreach (string name in layerNames) {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Screen {
        public static int width => Engine.width;
        public static int height => Engine.height;
        // Set by the game, read by nothing here.
        public static ScreenOrientation orientation { set { } }
        public static bool autorotateToPortrait { set { } }
        public static bool autorotateToPortraitUpsideDown { set { } }
        public static bool autorotateToLandscapeLeft { set { } }
        public static bool autorotateToLandscapeRight { set { } }
    }

    public enum ScreenOrientation { AutoRotation = 5 }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class HideInInspector : Attribute {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public RequireComponent(Type type) { }
    }

    public sealed class ExecuteInEditMode : Attribute {
    }

    public sealed class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }
}
