// Unity stand-in: Unity Ads. An ad is shown at once and reports that it was watched to the end.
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
		public static bool isInitialized { get; private set; }
		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode = false)
		{
			isInitialized = true;
		}

		public static bool IsReady(string zoneId = null)
		{
			return isInitialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Ad shown: " + (zoneId ?? "default"));
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}
}
