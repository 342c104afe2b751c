using System;

/// <summary>
/// Recording of matches with the video service. The service is not on this machine, so
/// recording is not supported.
/// </summary>
public class EveryplaySupport
{
	private static EveryplaySupport instance;

	public static event Action<bool> RecordingSupportedInfoUpdated;

	public static EveryplaySupport Instance
	{
		get
		{
			if (instance == null)
				instance = new EveryplaySupport();
			return instance;
		}
	}

	public bool RecordingSupported
	{
		get { return false; }
	}
}
