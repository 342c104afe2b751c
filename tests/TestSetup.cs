using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;

// The game keeps its current match, state and screens in static members, as it does in Unity,
// so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the shipped card database as the program's start does, with no screen of an earlier
/// test left to hear the engine's events.
/// </summary>
public static class TestSetup
{
	public static void LoadCards()
	{
		Engine.Reset();
		CardManager.Initialize((Resources.Load("CardDatabase") as TextAsset).text, null);
	}
}
