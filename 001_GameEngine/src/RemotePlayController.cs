using System;
using GarbeRio.GameEngine;

/// <summary>
/// The play controller of a match against another player over the game server.
/// </summary>
public class RemotePlayController : PlayController
{
	public event Action<Player.PLAYER_ID> UpdatingCards = delegate { };
	public event Action<Player.PLAYER_ID> CardsUpdated = delegate { };
	public event Action<Player.PLAYER_ID> UpdatingDiscardPile = delegate { };
	public event Action<Player.PLAYER_ID> DiscardPileUpdated = delegate { };

	public RemotePlayController(Game game) : base(game)
	{
	}
}
