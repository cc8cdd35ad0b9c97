/*
 * Wraps the Heyzap ad SDK in static helpers. Initialize starts the SDK, prefetches video and
 * interstitial ads, registers click listeners and counts one more session in PlayerPrefs. The
 * state-based methods show an ad or a banner only when the stored session count exceeds the
 * model's minimum for that state and a random roll beats its probability. Ads shown and clicked
 * are reported to DuckHunterStats.
 */
using Gameplay;
using UnityEngine;
using Heyzap;

namespace GameUI {
    public static class HeyzapHelper {

        public static void Initialize() {
            HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
            HZInterstitialAd.Fetch();
            HZVideoAd.Fetch();
            // Both full-screen ad types report clicks through the same listener.
            HZVideoAd.SetDisplayListener(HZVideoAdListener);
            HZInterstitialAd.SetDisplayListener(HZVideoAdListener);

            // Each Initialize call counts as one session, so calling it twice in one launch adds
            // two.
            IncrementSessionNo();
        }

        public static void TryToShowAdOnState(string stateId) {
            int minSession = DuckHunterModel.get.AdMinSessionsForState(stateId);
            float probablity = DuckHunterModel.get.AdProbabilityForState(stateId);
            int sessionNo = GetSessionNo();
            // The session test is strict. With minSession 2, ads start on session 3. A probability
            // of 0.3 then passes about 30% of calls, and 0 never passes.
            if(sessionNo > minSession && Random.value < probablity) {
                ShowAdRightNowIfAvaible(stateId);
            }
        }

        #region session no handling

        const string SESSION_NO_ID = "playerSessionNo";

        private static void IncrementSessionNo() {
            // The counter is stored in PlayerPrefs, so it persists across launches until the prefs
            // are cleared.
            PlayerPrefs.SetInt(SESSION_NO_ID, GetSessionNo() + 1);
        }

        private static int GetSessionNo() {
            return PlayerPrefs.GetInt(SESSION_NO_ID, 0);
        }

        #endregion

        public static void ShowAdRightNowIfAvaible(string tag) {
            HZShowOptions showOptions = new HZShowOptions();
            // The tag is prefixed with the product name; for example "game.over" becomes the
            // product name followed by ".game.over".
            showOptions.Tag = Application.productName + "." + tag;
            
            // Video is preferred. If neither ad is available, nothing is shown and no stat is
            // recorded.
            if(HZVideoAd.IsAvailable()) {
                DuckHunterStats.get.AdShown();
                HZVideoAd.ShowWithOptions(showOptions);
            } else if(HZInterstitialAd.IsAvailable()) {
                DuckHunterStats.get.AdShown();
                HZInterstitialAd.ShowWithOptions(showOptions);
            }
        }

        public static void ShowAdAsSoonAsDownloaded(string tag) {
            HZShowOptions showOptions = new HZShowOptions();
            showOptions.Tag = Application.productName + "." + tag;

            if(HZVideoAd.IsAvailable()) {
                DuckHunterStats.get.AdShown();
                HZVideoAd.ShowWithOptions(showOptions);
            } else {
                DuckHunterStats.get.AdShown();
                HZInterstitialAd.ShowWithOptions(showOptions);
            }
        }

        public static void ShowBanner() {
            // Clearing the listener means an error from this banner triggers no further retry.
            HZBannerAd.SetDisplayListener(null);

            HZBannerShowOptions showOptions = new HZBannerShowOptions();
            showOptions.Position = "bottom";
            HZBannerAd.ShowWithOptions(showOptions);
        }

        public static void ShowBannerAndTryAgainIfError() {
            // On "error" the listener calls ShowBanner, which clears the listener, so each call
            // retries at most once.
            HZBannerAd.SetDisplayListener(HZBannerAdListener);
            
            HZBannerShowOptions showOptions = new HZBannerShowOptions();
            showOptions.Position = "bottom";
            HZBannerAd.ShowWithOptions(showOptions);
        }

        public static void ShowBannerAndTryAgainIfErrorForState(string stateId) {
            int minSession = DuckHunterModel.get.AdMinSessionsForState(stateId);
            float probablity = DuckHunterModel.get.AdProbabilityForState(stateId);
            int sessionNo = GetSessionNo();
            if(sessionNo > minSession && Random.value < probablity) {
                ShowBannerAndTryAgainIfError();
            }
        }

        public static void RemoveBanner() {
            // The listener is cleared before hiding so no retry can re-show the banner.
            HZBannerAd.SetDisplayListener(null);
            HZBannerAd.Hide();
        }

        private static void HZBannerAdListener(string adState, string adTag) {
            if(adState == "loaded") {
                // For banners a "loaded" event is what counts as an ad shown.
                DuckHunterStats.get.AdShown();
            } else if(adState == "error") {
                ShowBanner();
            } else if(adState == "click") {
                TrackClickStat();
            }
        }

        private static void HZVideoAdListener(string adState, string adTag) {
            if(adState == "click") {
                TrackClickStat();
            }
        }

        private static void HZInterstitialAdListener(string adState, string adTag) {
            if(adState == "click") {
                TrackClickStat();
            }
        }

        private static void TrackClickStat() {
            DuckHunterStats.get.AdClicked();
        }
    }
}
