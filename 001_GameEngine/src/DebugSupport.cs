using UnityEngine;

/// <summary>
/// Support for finding faults while the game runs.
/// </summary>
public static class DebugSupport
{
	/// <summary>
	/// Reports something that should never happen.
	/// </summary>
	public static void TNE(string message)
	{
		Debug.LogError(message);
	}
}
