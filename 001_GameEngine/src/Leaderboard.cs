/*
 * Leaderboard state with no handlers of its own, so Back returns to the previous state.
 */
using UnityEngine;

public class Leaderboard : State {
	
	public Leaderboard()
	{
		state = STATES.Leaderboard;
	}
}
