/*
 * Waits on the loading screen until an interstitial or a video ad is ready, or until a configured
 * time runs out, and then moves to the title screen. StartState marks each ad type that is already
 * available as done. For any type that isn't, it registers a display listener and starts a fetch.
 * The listeners only update debug flags and the last reported states. UpdateState polls
 * availability every frame and shows those flags to developers, and FinishState detaches both
 * listeners.
 */
using Common;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
    public class LoadingScreenStateBehaviour : StateBehaviour
    {
        public Text debugText;
        /// <summary>
        /// Real time when the state started, used as the base of the download timeout.
        /// realtimeSinceStartup keeps counting even when the time scale changes.
        /// </summary>
        float startTime;
        bool debugInterstitialDone = false;
        bool debugVideoDone = false;
        string debugLastIntState = string.Empty;
        string debugLastVidState = string.Empty;

        public override void StartState()
        {
            debugText.gameObject.SetActive(false);
            if (Heyzap.HZInterstitialAd.IsAvailable())
            {
                debugInterstitialDone = true;
            }
            else
            {
                Heyzap.HZInterstitialAd.SetDisplayListener(
                    new Heyzap.HZInterstitialAd.AdDisplayListener(InterstitialAdListener));
                Heyzap.HZInterstitialAd.Fetch();
            }

            if (Heyzap.HZVideoAd.IsAvailable())
            {
                debugVideoDone = true;
            }
            else
            {
                Heyzap.HZVideoAd.SetDisplayListener(new Heyzap.HZVideoAd.AdDisplayListener(VideoAdListener));
                Heyzap.HZVideoAd.Fetch();
            }

            startTime = Time.realtimeSinceStartup;
        }

        void InterstitialAdListener(string adState, string tag)
        {
            // Only these three states mark the wait as over in the debug display. Any other state
            // is just recorded as the last one seen.
            if (adState == "available" || adState == "failed" || adState == "fetch_failed")
            {
                debugInterstitialDone = true;
            }

            debugLastIntState = adState;
        }

        void VideoAdListener(string adState, string tag)
        {
            if (adState == "available" || adState == "failed" || adState == "fetch_failed")
            {
                debugVideoDone = true;
            }

            debugLastVidState = adState;
        }

        public override void UpdateState()
        {
            bool hasToShowBanner = false;
            // For example, with startTime 10 and a limit of 8 seconds, the screen stops waiting
            // once real time passes 18.
            bool passedTooMuchTime = Time.realtimeSinceStartup >
                                     startTime + MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.tooMuchTimeOnAdsDownload;
            if (Heyzap.HZInterstitialAd.IsAvailable() || Heyzap.HZVideoAd.IsAvailable() || passedTooMuchTime ||
                hasToShowBanner)
            {
                // The state machine applies the queued change at the start of the next frame,
                // before this method could run again, so the change is queued once.
                MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Title Screen");
            }
            if (MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper)
            {
                debugText.gameObject.SetActive(true);
                debugText.text = "Interstitials downloaded: " + debugInterstitialDone + " [" + debugLastIntState +
                                 "]\nVideos downloaded: " + debugVideoDone + " [" + debugLastVidState + "]";
                debugText.text += "\n" + Heyzap.HZInterstitialAd.IsAvailable() + " " + Heyzap.HZVideoAd.IsAvailable();
            }
        }

        public override void FinishState()
        {
            // Cleared so that fetch callbacks arriving after this state ends no longer write to
            // its fields.
            Heyzap.HZInterstitialAd.SetDisplayListener(null);
            Heyzap.HZVideoAd.SetDisplayListener(null);
        }
    }
}
