// Stand-in for the Google Analytics plugin: hits go nowhere.
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public GoogleAnalytics analytics = new GoogleAnalytics ();
}

public class GoogleAnalytics
{
	public void TrackSession (bool start) { }

	public void TrackEvent (string category, string action, string label, int value) { }
}
