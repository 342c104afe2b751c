namespace GarbeRio.GameEngine
{
	/// <summary>
	/// The computer opponent.
	/// </summary>
	public class AIOpponent : Player
	{
	}
}
