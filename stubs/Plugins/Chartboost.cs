// Stand-in for the Chartboost SDK: every ad shows and is closed at once.
using System;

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
		public static event Action<CBLocation> didDisplayInterstitial, didClickInterstitial, didCloseInterstitial, didDismissInterstitial, didCacheInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static void showInterstitial (CBLocation location)
		{
			if (didDisplayInterstitial != null) didDisplayInterstitial (location);
			if (didDismissInterstitial != null) didDismissInterstitial (location);
			if (didCloseInterstitial != null) didCloseInterstitial (location);
		}

		/// <summary>
		/// Empty body: no video plays and no event fires, unlike the Chartboost SDK, which shows a
		/// rewarded video.
		/// </summary>
		public static void showRewardedVideo (CBLocation location)
		{
		}
	}
}
