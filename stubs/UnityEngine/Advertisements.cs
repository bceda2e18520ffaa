// Stand-in for Unity Ads (UnityEngine.Advertisements), the ad service not rebuilt: an ad is ready once
// initialized with a game id, and a shown ad plays to its end, answering on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static bool initialized;

		public static void Initialize(string _gameId)
		{
			initialized = !string.IsNullOrEmpty(_gameId);
		}

		public static bool IsReady(string _placementId)
		{
			return initialized;
		}

		public static void Show(string _placementId, ShowOptions _options)
		{
			PlayerLoop.NextFrame(() => _options.resultCallback(ShowResult.Finished));
		}
	}
}
