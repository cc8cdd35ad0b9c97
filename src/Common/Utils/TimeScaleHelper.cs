using UnityEngine;

namespace Common.Utils {
    // The game's base time scale (the wave's); Time.timeScale may differ while paused or slowed.
    public static class TimeScaleHelper {
        private static float baseScale = 1;

        public static float value {
            get { return baseScale; }
            set {
                baseScale = value;
                Time.timeScale = value;
            }
        }
    }
}
