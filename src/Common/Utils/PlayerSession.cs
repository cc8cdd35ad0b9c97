using UnityEngine;

namespace Common.Utils {
    public static class PlayerSession {
        // The count of app launches that HeyzapHelper.Initialize keeps.
        public static int GetSessionNo() {
            return PlayerPrefs.GetInt("playerSessionNo", 0);
        }
    }
}
