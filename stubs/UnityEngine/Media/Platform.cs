// Stand-in for the Unity engine: log, player preferences, clipboard, social leaderboards and web requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine {
    public static class Debug {
        public static bool isDebugBuild => true;

        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    // Kept in memory; once the host names a file (Open), loaded from it and rewritten on every Set,
    // one `key<TAB>value` line per key.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string path;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value) {
            values[key] = value;
            if (path != null) File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture)));
        }

        internal static void Open(string file) {
            path = file;
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file)) {
                var parts = line.Split('\t');
                if (parts.Length == 2 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[parts[0]] = i;
            }
        }

        internal static void ResetState() {
            values.Clear();
            path = null;
        }
    }

    // The system clipboard is one string shared by all editors.
    public class TextEditor {
        static string clipboard = "";
        public string text = "";
        bool allSelected;

        public void SelectAll() => allSelected = true;

        public void Copy() {
            if (allSelected) clipboard = text;
        }

        public void Paste() {
            text = (allSelected ? "" : text) + clipboard;
            allSelected = false;
        }
    }

    // A local stand-in for the platform's leaderboards: the best score of each board.
    public static class Social {
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            best[board] = best.TryGetValue(board, out var old) ? Math.Max(old, score) : score;
            Debug.Log("[social] score " + score + " -> " + board);
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI() {
            if (best.Count == 0) Debug.Log("[social] leaderboards");
            foreach (var kv in best) Debug.Log("[social] leaderboard " + kv.Key + ": " + kv.Value);
        }

        internal static void ResetState() => best.Clear();
    }

    // The GET runs to its end in the constructor, so runs repeat; a coroutine yielding it goes on in the next frame.
    public class WWW : CustomYieldInstruction {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public bool isDone { get; }
        public string error { get; }
        public string text { get; } = "";

        public WWW(string url) {
            try {
                using var response = client.GetAsync(url).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            } catch (Exception e) {
                error = e.Message;
            }
            isDone = true;
        }

        public override bool keepWaiting => !isDone;
    }
}
