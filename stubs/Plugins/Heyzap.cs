// Stand-in for the Heyzap ads plug-in: ads fill at once, showing one logs it and tells the display listener.
using System;
using UnityEngine;

namespace Heyzap {
    public static class HeyzapAds {
        public const int FLAG_NO_OPTIONS = 0;
        public static bool noFill;              // tests only: fetches fail, banners answer "error"
        internal static bool started;

        /// <summary>
        /// The publisher id and flags are ignored here; the real SDK needs the id to start.
        /// </summary>
        public static void Start(string publisherId, int flags) { started = true; }
        /// <summary>
        /// Always false here, whereas the SDK returns true when the back press closed an ad that
        /// was showing.
        /// </summary>
        public static bool OnBackPressed() { Log("back pressed: no ad to close"); return false; }
        public static void ShowMediationTestSuite() { Log("mediation test suite opened"); }

        // For the start's simulated user only: clicks the banner if shown. A full-screen ad closes as soon as it
        // is shown here, so it is never on screen to be clicked.
        public static bool SimulateClick() {
            if (!HZBannerAd.shown) return false;
            Log("click banner");
            HZBannerAd.Tell("click");
            return true;
        }

        public static void ResetForTests() {
            started = noFill = HZBannerAd.shown = false;
            HZInterstitialAd.ad = new FullScreenAd("interstitial");
            HZVideoAd.ad = new FullScreenAd("video");
            HZBannerAd.SetDisplayListener(null);
        }

        internal static void Log(string line) { UnityEngine.Debug.Log("[ads] " + line); }
    }

    internal class FullScreenAd {
        public readonly string format;
        public bool available;
        public Action<string, string> listener;
        public FullScreenAd(string format) { this.format = format; }

        public void Tell(string state, string tag) { if (listener != null) listener(state, tag); }

        /// <summary>
        /// The fetch finishes inside the call with no network request, so the listener hears
        /// "available" or "fetch_failed" before Fetch returns; the real SDK reports the result
        /// later.
        /// </summary>
        public void Fetch() {
            if (!HeyzapAds.started) return;
            if (HeyzapAds.noFill) {
                Tell("fetch_failed", "");
                return;
            }
            available = true;
            Tell("available", "");
        }

        // Stays available afterwards: the SDK fetches again by itself.
        public void Show(HZShowOptions options) {
            if (!HeyzapAds.started) return;
            if (!available) {
                Tell("failed", options.Tag);
                return;
            }
            HeyzapAds.Log(format + " shown tag=" + options.Tag);
            // Here "show" and "hide" are told back to back; in the real SDK "hide" comes only when
            // the user closes the ad.
            Tell("show", options.Tag);
            Tell("hide", options.Tag);
        }
    }

    public static class HZInterstitialAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static FullScreenAd ad = new FullScreenAd("interstitial");
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.available; }
        public static void ShowWithOptions(HZShowOptions options) { ad.Show(options); }
        public static void SetDisplayListener(AdDisplayListener listener) {
            ad.listener = listener == null ? null : listener.Invoke;
        }
    }

    public static class HZVideoAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static FullScreenAd ad = new FullScreenAd("video");
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.available; }
        public static void ShowWithOptions(HZShowOptions options) { ad.Show(options); }
        public static void SetDisplayListener(AdDisplayListener listener) {
            ad.listener = listener == null ? null : listener.Invoke;
        }
    }

    public static class HZBannerAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static bool shown;
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
        internal static void Tell(string state) { if (listener != null) listener(state, ""); }

        public static void ShowWithOptions(HZBannerShowOptions options) {
            if (!HeyzapAds.started) return;
            if (HeyzapAds.noFill) {
                Tell("error");
                return;
            }
            shown = true;
            HeyzapAds.Log("banner shown position=" + options.Position);
            Tell("loaded");
        }

        public static void Hide() {
            if (!shown) return;
            shown = false;
            HeyzapAds.Log("banner hidden");
        }

        // Screen coordinates (origin bottom left): full width, 50 px high, at the bottom.
        public static bool GetCurrentBannerDimensions(out Rect rect) {
            rect = shown ? new Rect(0, 0, Screen.width, 50) : new Rect(0, 0, 0, 0);
            return shown;
        }
    }

    public class HZShowOptions {
        public string Tag = "default";
    }

    public class HZBannerShowOptions {
        public string Position = "bottom";
    }
}
