// Stand-in for the Google Analytics plug-in: hits wait in a queue and are logged when dispatched.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
    List<string> hits = new List<string>();

    public void StartSession() { hits.Add("session start"); }
    public void LogScreen(string title) { hits.Add("screen " + title); }
    public void LogEvent(EventHitBuilder builder) {
        hits.Add("event " + builder.category + "/" + builder.action + "/" + builder.label + " " + builder.value);
    }

    /// <summary>
    /// Dispatching here only writes the queued hits to the Unity log, whereas the real plug-in
    /// sends them to Google Analytics.
    /// </summary>
    public void DispatchHits() {
        foreach (string hit in hits) Debug.Log("[analytics] " + hit);
        hits.Clear();
    }
}

public class EventHitBuilder {
    internal string category = "", action = "", label = "";
    internal long value;

    public EventHitBuilder SetEventCategory(string s) { category = s; return this; }
    public EventHitBuilder SetEventAction(string s) { action = s; return this; }
    public EventHitBuilder SetEventLabel(string s) { label = s; return this; }
    public EventHitBuilder SetEventValue(long v) { value = v; return this; }
}
