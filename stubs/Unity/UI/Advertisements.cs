// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service that, once initialized, is always ready and
// reports every shown video as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported => true;
		static bool isInitialized;

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
			Debug.Log("[Ads] initialized, game id " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string placementId) => isInitialized;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("[Ads] showed " + placementId + ": " + result);
			showOptions?.resultCallback?.Invoke(result);
		}
	}
}
