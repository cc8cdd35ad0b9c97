using UnityEngine;

namespace Common.Managers {
    public class SocialPlatformManager : Manager {
        public readonly Platform social = new Platform();

        // Leaderboards through the platform's social API (UnityEngine.Social).
        public class Platform {
            public void SaveScore(string leaderboardId, long points) {
                Social.ReportScore(points, leaderboardId, success => {
                    if (!success) {
                        Debug.LogWarning("Score " + points + " not reported to " + leaderboardId);
                    }
                });
            }

            // Social's UI shows the leaderboards; it can't be pointed at one board.
            public void ShowRanking(string leaderboardId) {
                Social.ShowLeaderboardUI();
            }
        }
    }
}
