/*
 * Builds one event URL prefix from the game name and home URL, and returns each tracked event as
 * an IEnumerator that sends one GET and logs a warning on error. Nothing is sent until a caller
 * runs the enumerator, for example with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace Common.Connection {
    // Usage events sent to the game's stats server, each a coroutine of one GET.
    public class Stats {
        private string url;

        public Stats(string gameName, string homeUrl) {
            url = homeUrl + gameName + "/stats?event=";
        }

        public IEnumerator OnInit(MonoBehaviour runner) {
            return Track("init");
        }

        public IEnumerator TrackSeeOtherGamesClicked() {
            return Track("see_other_games_clicked");
        }

        public IEnumerator TrackAdShown() {
            return Track("ad_shown");
        }

        public IEnumerator TrackAdClicked() {
            return Track("ad_clicked");
        }

        private IEnumerator Track(string name) {
            WWW www = new WWW(url + name);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogWarning("Stats event " + name + " failed: " + www.error);
            }
        }
    }
}
