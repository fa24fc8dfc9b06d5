// Stand-in for the Chartboost SDK: every ad shows and is closed at once; shows are recorded.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ("Default");

		readonly string name;

		CBLocation (string name) { this.name = name; }

		public override string ToString () { return name; }
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		public static readonly List<string> Shown = new List<string> ();

		public static event Action<CBLocation> didDisplayInterstitial, didClickInterstitial, didCloseInterstitial, didDismissInterstitial, didCacheInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static void showInterstitial (CBLocation location)
		{
			Shown.Add ("interstitial " + location);
			if (didDisplayInterstitial != null) didDisplayInterstitial (location);
			if (didDismissInterstitial != null) didDismissInterstitial (location);
			if (didCloseInterstitial != null) didCloseInterstitial (location);
		}

		public static void showRewardedVideo (CBLocation location)
		{
			Shown.Add ("rewarded " + location);
		}
	}
}
