// Stand-in for the Google Analytics plugin: hits are recorded.
using System.Collections.Generic;
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public GoogleAnalytics analytics = new GoogleAnalytics ();
}

public class GoogleAnalytics
{
	public readonly List<string> Hits = new List<string> ();

	public void TrackSession (bool start) { Hits.Add ("session " + start); }

	public void TrackEvent (string category, string action, string label, int value) { Hits.Add ("event " + category + "|" + action + "|" + label + "|" + value); }
}
