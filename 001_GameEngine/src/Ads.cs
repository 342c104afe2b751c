using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The ads between matches: after a match an ad is prepared, and the next menu shows it.
/// </summary>
public class Ads
{
	private static Ads instance;
	private bool adPrepared;

	public static Ads Instance
	{
		get
		{
			if (instance == null)
				instance = new Ads();
			return instance;
		}
	}

	public void Start(bool testMode)
	{
		if (!Advertisement.isInitialized)
			Advertisement.Initialize("garberio", testMode);
	}

	public void PrepareToShowAd()
	{
		adPrepared = true;
	}

	public void ShowAdIfNeeded()
	{
		if (!adPrepared || !Advertisement.IsReady())
			return;
		adPrepared = false;
		Advertisement.Show();
	}
}
