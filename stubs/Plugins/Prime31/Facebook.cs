// Prime31 Facebook stand-in: graph requests, which fail without a session.
using System;

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void graphRequest(string graphPath, Prime31.HTTPVerb httpMethod, Action<string, object> completionHandler)
	{
		completionHandler("No Facebook session", null);
	}
}
