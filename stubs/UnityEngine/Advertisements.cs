// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialized an ad is always ready, and a shown ad reports Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished = 2 }

	public partial class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static partial class Advertisement
	{
		public static bool isInitialized { get; internal set; }
		public static void Initialize(string gameId) => isInitialized = true;
		public static bool IsReady() => isInitialized;
		public static void Show() => Show(null, null);
		public static void Show(string placementId, ShowOptions showOptions) => showOptions?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
	}
}
