/*
 * Keeps settings as typed values by key, starting from a ModelDescription's defaults and
 * overwritten by "key=value" lines from the server. The constructor copies the defaults and builds
 * the request URL. StartDownloadFromServer runs Download as a coroutine on the given
 * MonoBehaviour; Download waits for the answer and passes each line to Settings.Apply. GetFloat
 * and GetInt return the defaults until that finishes, and go on returning them if it fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Common.Model;
using UnityEngine;

namespace Common.Connection {
    // Settings from the game's server; until a download succeeds they hold the description's defaults.
    public class SafeModel {
        public enum Mode { GET_CONTENT }

        public class Settings {
            private Dictionary<string, object> values;

            internal Settings(Dictionary<string, object> defaults) {
                values = new Dictionary<string, object>(defaults);
            }

            public float GetFloat(string key) {
                // The cast unboxes, so the stored type must match exactly: GetFloat on an int key
                // throws InvalidCastException, and an unknown key throws KeyNotFoundException.
                return (float) values[key];
            }

            public int GetInt(string key) {
                return (int) values[key];
            }

            // Takes a "key=value" line if the key is known and the value parses as its type; skips any other.
            internal void Apply(string line) {
                int eq = line.IndexOf('=');
                if (eq < 0) {
                    return;
                }
                // Trim also removes a trailing carriage return, so lines split from a CRLF answer
                // still match their key.
                string key = line.Substring(0, eq).Trim(), text = line.Substring(eq + 1).Trim();
                object old;
                if (!values.TryGetValue(key, out old)) {
                    return;
                }
                int i;
                float f;
                // The default's type picks the parser. With an int default, "speed=2.5" fails int
                // parsing and the float branch is never tried, so the old value stays.
                if (old is int && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
                    values[key] = i;
                } else if (old is float && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
                    values[key] = f;
                }
            }
        }

        public readonly Settings settings;
        private string url;

        // GET_CONTENT, the only mode: the settings are read from the server's answer.
        public SafeModel(string gameName, string homeUrl, ModelDescription description, Mode mode) {
            settings = new Settings(description.defaults);
            // For example, homeUrl "h/", gameName "g" and version 3 give "h/g/settings?version=3";
            // nothing is inserted between homeUrl and gameName.
            url = homeUrl + gameName + "/settings?version=" + description.version;
        }

        public void StartDownloadFromServer(MonoBehaviour runner) {
            runner.StartCoroutine(Download());
        }

        private IEnumerator Download() {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogWarning("Settings download from " + url + " failed: " + www.error);
                yield break;
            }
            foreach (string line in www.text.Split('\n')) {
                settings.Apply(line);
            }
        }
    }
}
