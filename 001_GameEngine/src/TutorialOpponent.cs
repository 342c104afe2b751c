using System.Collections.Generic;
using GarbeRio.GameEngine;

/// <summary>
/// The scripted opponent of the first three tutorial games. On the turns its script names it
/// deploys a unit (D) or moves its units one node toward the player's stronghold, attacking what
/// stands there (A); then it shows the text that explains what it did and waits for the player
/// to read it. Those are the turns the tutorial poller leaves open for the tutorial's steps to
/// end. On the other turns it makes no play.
/// </summary>
public class TutorialOpponent : Player
{
	private class Turn
	{
		public int number;
		public string plays;
		public int text;

		public Turn(int number, string plays, int text)
		{
			this.number = number;
			this.plays = plays;
			this.text = text;
		}
	}

	private static readonly Dictionary<TutorialManager.TutorialProgress, Turn[]> scripts = new Dictionary<TutorialManager.TutorialProgress, Turn[]>
	{
		{ TutorialManager.TutorialProgress.RULES_1, new[] { new Turn(2, "D", 4206), new Turn(4, "A", 4207) } },
		{ TutorialManager.TutorialProgress.RULES_2, new[] { new Turn(2, "D", 4214), new Turn(4, "A", 4215), new Turn(8, "DA", 4216) } },
		{ TutorialManager.TutorialProgress.RULES_3, new[] { new Turn(2, "D", 4223), new Turn(6, "DA", 4224) } },
	};

	public bool showTutorialText;
	private Turn turn;
	private int nextPlay;

	public TutorialOpponent(PLAYER_ID id, Game aGame, PlayController aPlayController) : base(id, aGame, aPlayController)
	{
	}

	public static TutorialOpponent Instance
	{
		get
		{
			if (Game.Instance == null)
				return null;
			foreach (Player player in Game.Instance.Players)
			{
				if (player is TutorialOpponent)
					return player as TutorialOpponent;
			}
			return null;
		}
	}

	/// <summary>
	/// The text that explains the plays of this turn.
	/// </summary>
	public int Text
	{
		get { return turn == null ? 0 : turn.text; }
	}

	public void BeginTurn()
	{
		turn = null;
		nextPlay = 0;
		showTutorialText = false;
		Turn[] script;
		if (!scripts.TryGetValue(TutorialManager.Instance.CurrentTutorial, out script))
			return;
		foreach (Turn scripted in script)
		{
			if (scripted.number == game.TurnNumber)
				turn = scripted;
		}
	}

	/// <summary>
	/// Makes the next play of the turn's script; returns true when the turn's plays are over.
	/// After the last one the explanation is shown.
	/// </summary>
	public bool MakeMove()
	{
		if (turn == null || nextPlay >= turn.plays.Length || game.IsGameOver || game.PlayerIDWithTurn != playerID)
			return true;

		if (turn.plays[nextPlay++] == 'D')
			Deploy();
		else
			Advance();

		if (nextPlay < turn.plays.Length)
			return false;
		showTutorialText = true;
		return true;
	}

	/// <summary>
	/// The first unit in hand that can be played goes to the first node that takes it.
	/// </summary>
	private void Deploy()
	{
		bool deployed;
		foreach (Card card in HandCards.cards)
		{
			if (!(card is Creature) || !Customization.CanHandCardBePlayed(game, card, playerID))
				continue;
			foreach (Node node in game.Grid.GetAllNodes())
			{
				if (Customization.CanDeployToNode(playerID, card as Creature, node, true))
				{
					playController.PlayCard(playerID, card, node, out deployed);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Each unit steps to the neighbouring node nearest the player's stronghold, if that is
	/// nearer than where it stands.
	/// </summary>
	private void Advance()
	{
		bool deployed;
		Node target = game.PlayerWithID(Game.OpponentOfPlayerID(playerID)).Stronghold;
		foreach (Creature creature in game.Grid.GetCreaturesForPlayer(playerID))
		{
			Node best = creature.HostNode;
			foreach (Node node in game.Grid.AdjacentNodesTo(creature.HostNode))
			{
				if (Distance(node, target) < Distance(best, target) && Customization.CanEnterNode(creature, node))
					best = node;
			}
			if (best != creature.HostNode)
				playController.PlayCard(playerID, creature, best, out deployed);
		}
	}

	private int Distance(Node from, Node to)
	{
		int x1, y1, x2, y2;
		game.Grid.GetIndexFromReference(from, out x1, out y1);
		game.Grid.GetIndexFromReference(to, out x2, out y2);
		return System.Math.Abs(x1 - x2) + System.Math.Abs(y1 - y2);
	}
}
