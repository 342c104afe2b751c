using System;
using GarbeRio.GameEngine;
using MessagesInGame;

/// <summary>
/// The play controller of a match against another player over the game server. The local
/// player's plays go to the rules as in any game and, once made, to the server, which relays
/// them to the opponent; the opponent's plays come from the server and go to the rules here.
/// Both sides start from the same decks, board and seed, so both play the same game; each play
/// carries a checksum of the game after it, and a play that leaves this side's game otherwise
/// counts as a desynchronized match. A play made inside another one is not sent on its own.
/// </summary>
public class RemotePlayController : PlayController
{
	private enum MOVE { DEPLOY, MOVE, END_TURN, FORFEIT, ABILITY, ABILITY_ON_NODE, ABILITY_ON_CREATURE }

	public event Action<Player.PLAYER_ID> UpdatingCards = delegate { };
	public event Action<Player.PLAYER_ID> CardsUpdated = delegate { };
	public event Action<Player.PLAYER_ID> UpdatingDiscardPile = delegate { };
	public event Action<Player.PLAYER_ID> DiscardPileUpdated = delegate { };

	private int playsUnderWay;
	private bool opponentPlaying;

	public RemotePlayController(Game game) : base(game)
	{
		MessageReplyHandler.OpponentMoveEvent += OpponentMove;
		MessageReplyHandler.OpponentLeftEvent += OpponentLeft;
	}

	public override bool DeployCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
	{
		return Relay(MOVE.DEPLOY, playerID, critter, null, toNode, () => base.DeployCreature(playerID, critter, toNode));
	}

	public override bool MoveCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
	{
		return Relay(MOVE.MOVE, playerID, critter, null, toNode, () => base.MoveCreature(playerID, critter, toNode));
	}

	public override bool EndTurn(Player.PLAYER_ID playerID, bool timedOut = false)
	{
		return Relay(MOVE.END_TURN, playerID, null, null, null, () => base.EndTurn(playerID, timedOut));
	}

	public override void Forfeit(Player.PLAYER_ID player)
	{
		Relay(MOVE.FORFEIT, player, null, null, null, () => { base.Forfeit(player); return true; });
	}

	public override bool ActivateAbility(Player.PLAYER_ID playerID, Card card)
	{
		return Relay(MOVE.ABILITY, playerID, card, null, null, () => base.ActivateAbility(playerID, card));
	}

	public override bool ActivateAbilityWithTargetNode(Player.PLAYER_ID playerID, Card card, Node target)
	{
		return Relay(MOVE.ABILITY_ON_NODE, playerID, card, null, target, () => base.ActivateAbilityWithTargetNode(playerID, card, target));
	}

	public override bool ActivateAbilityWithTargetCreature(Player.PLAYER_ID playerID, Card card, Creature target)
	{
		return Relay(MOVE.ABILITY_ON_CREATURE, playerID, card, target, null, () => base.ActivateAbilityWithTargetCreature(playerID, card, target));
	}

	/// <summary>
	/// Makes the play; a play of the local player that the rules took is sent to the opponent.
	/// </summary>
	private bool Relay(MOVE type, Player.PLAYER_ID playerID, Card card, Card target, Node node, Func<bool> play)
	{
		playsUnderWay++;
		bool made;
		try
		{
			made = play();
		}
		finally
		{
			playsUnderWay--;
		}
		if (!made || playsUnderWay > 0 || opponentPlaying || playerID != game.LocalPlayerID)
			return made;

		PlayerMoveMessage move = new PlayerMoveMessage
		{
			moveType = (int)type,
			playerId = (int)playerID,
			cardId = card == null ? -1 : card.CardID,
			targetCardId = target == null ? -1 : target.CardID,
			x = -1,
			y = -1,
			checksum = Checksum()
		};
		if (node != null)
			game.Grid.GetIndexFromReference(node, out move.x, out move.y);
		MessageCreator._PlayerMove(move);
		return true;
	}

	/// <summary>
	/// The opponent's play, made on this side's game by the card and node ids it names.
	/// </summary>
	private void OpponentMove(PlayerMoveMessage move)
	{
		if (Released())
			return;
		Player.PLAYER_ID playerID = (Player.PLAYER_ID)move.playerId;
		Card card = FindCard(playerID, move.cardId);
		Node node = move.x >= 0 ? game.Grid.GetNode(move.x, move.y) : null;
		bool deployed;
		opponentPlaying = true;
		try
		{
			switch ((MOVE)move.moveType)
			{
				case MOVE.DEPLOY:
				case MOVE.MOVE:
					PlayCard(playerID, card, node, out deployed);
					break;
				case MOVE.END_TURN:
					EndTurn(playerID);
					break;
				case MOVE.FORFEIT:
					Forfeit(playerID);
					break;
				case MOVE.ABILITY:
					ActivateAbility(playerID, card);
					break;
				case MOVE.ABILITY_ON_NODE:
					ActivateAbilityWithTargetNode(playerID, card, node);
					break;
				case MOVE.ABILITY_ON_CREATURE:
					ActivateAbilityWithTargetCreature(playerID, card, game.Grid.GetCardWithID(move.targetCardId) as Creature);
					break;
			}
		}
		finally
		{
			opponentPlaying = false;
		}
		if (Checksum() != move.checksum)
			MessageReplyHandler.Handle(new DesyncronizedNotification());
	}

	/// <summary>
	/// An opponent who leaves the match gives it up.
	/// </summary>
	private void OpponentLeft()
	{
		if (!Released() && !game.IsGameOver)
			base.Forfeit(Game.OpponentOfPlayerID(game.LocalPlayerID));
	}

	/// <summary>
	/// A controller of a match that is over hears the server no more.
	/// </summary>
	private bool Released()
	{
		if (PlayController.Instance == this)
			return false;
		MessageReplyHandler.OpponentMoveEvent -= OpponentMove;
		MessageReplyHandler.OpponentLeftEvent -= OpponentLeft;
		return true;
	}

	private Card FindCard(Player.PLAYER_ID playerID, int cardID)
	{
		Player player = game.PlayerWithID(playerID);
		if (player.HeroCard != null && player.HeroCard.CardID == cardID)
			return player.HeroCard;
		return player.HandCards.cards.Find(c => c.CardID == cardID) ?? game.Grid.GetCardWithID(cardID);
	}

	/// <summary>
	/// The turn, where each unit stands with its health, and each player's resources and hand.
	/// </summary>
	private int Checksum()
	{
		int sum = game.TurnNumber;
		foreach (Creature creature in game.Grid.GetAllCreatures())
		{
			int x, y;
			game.Grid.GetIndexFromReference(creature.HostNode, out x, out y);
			sum = sum * 31 + creature.CardID * 25 + x * 5 + y + (creature.GetActiveStats().stamina ?? 0) * 7;
		}
		foreach (Player player in game.Players)
			sum = sum * 31 + (player.PlayerStats.resources ?? 0) * 11 + player.HandSize;
		return sum;
	}
}
