/*
 * Saves scores to, and shows, a single leaderboard through SocialPlatformManager, using one fixed
 * ranking id for both calls.
 */
using Common.Managers;

namespace Gameplay {
    public static class RankingsHelper {

        static string rankingId { get { return "LEADERBOARD_ID_PLACEHOLDER"; } }

        public static void SaveScore(int pts) {
			Manager.Get<SocialPlatformManager>().social.SaveScore(rankingId, pts);
		}

		public static void ShowLeaderboard() {
			Manager.Get<SocialPlatformManager>().social.ShowRanking(rankingId);
		}
    }
}
