using UnityEngine;

/// <summary>
/// Reports what the player does to the game's analytics; on this machine the reports go to the
/// log.
/// </summary>
public static class EventReporter
{
	/// <summary>
	/// parameters are pairs of a parameter name and its value.
	/// </summary>
	public static void ReportEvent(string eventName, bool important = false, bool timed = false, params string[] parameters)
	{
		string report = "Event: " + eventName;
		for (int i = 0; i + 1 < parameters.Length; i += 2)
			report += " " + parameters[i] + "=" + parameters[i + 1];
		if (timed)
			report += " (timed)";
		Debug.Log(report);
	}

	public static void EndTimedEvent(string eventName)
	{
		Debug.Log("Event ended: " + eventName);
	}

	public static void LogGoogleAnalyticsEventCustomParam(string category, string action, string label, int value, string parameterName, string parameterValue)
	{
		Debug.Log("Analytics: " + category + "/" + action + "/" + label + " " + value + " " + parameterName + "=" + parameterValue);
	}
}
