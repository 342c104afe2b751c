// Prime31 Facebook stand-in: the events of the Facebook session. No session ever opens.
using System;

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;

	internal static void LoginFailed(string reason)
	{
		if (loginFailedEvent != null)
			loginFailedEvent(new Prime31.P31Error(reason));
	}
}
