/*
 * Keeps its own hand and deck counts for the opponent, because the base constructor returns before
 * building a deck for this type. Each override adjusts `handCount` or `deckCount` and then runs
 * the base pile logic. `DeckSize` and `HandSize` report these counts instead of the real pile
 * sizes.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
	public class RemotePlayer : Player
	{
		/// <summary>
		/// Starts at zero and is clamped so it never goes below zero.
		/// </summary>
		private int handCount;
		private int deckCount;

		public RemotePlayer(PLAYER_ID id, Game aGame, PlayController aPlayController, int deckSize) :
			base(id, aGame, aPlayController)
		{
			deckCount = deckSize;
		}

		/// <summary>
		/// Only bumps the count; no card object enters the deck.
		/// </summary>
		public override void AddCardToDeck(Deck.CardInfo cardInfo)
		{
			deckCount++;
			NotifyCardCountChanged();
		}

		public override void AddToGraveyard(Card card)
		{
			base.AddToGraveyard (card);
		}

		public override void MoveCardFromGraveyardToHand()
		{
			if(handCount < GameConstants.MAX_HAND_SIZE)
			{
				base.MoveCardFromGraveyardToHand();
				handCount++;
				NotifyCardCountChanged();
			}
		}

		public override void MoveCardFromDeckToHand (bool normalDraw = true)
		{
			if(handCount < GameConstants.MAX_HAND_SIZE && deckCount > 0)
			{
				// On the frequency transmitter path, the base is called with both counters
				// unchanged.
				if(normalDraw && handCount >= 3 && game.TurnNumber > 2)
				{
					Node[,] nodes = game.Grid.Nodes;
					int numRows = nodes.GetLength(0), numCols = nodes.GetLength(1);
					Node node;
					for(int rows = 0; rows < numRows; rows++)
					{
						for(int cols = 0; cols < numCols; cols++)
						{
							node = nodes[rows, cols];
							foreach(NodeEffect nodeEffect in node.DynNodeEffects)
							{
								if(nodeEffect.nodeEffectID == NodeEffect.frequencyTransmitterEffect)
								{
									base.MoveCardFromDeckToHand (normalDraw);
									return;
								}
							}
						}
					}

				}

				// The counters change even if the base finds no real card to move.
				handCount++;
				deckCount--;
				base.MoveCardFromDeckToHand (normalDraw);
			}
		}

		public override void RemoveCardFromHand(Card card)
		{
			handCount--;
			if(handCount < 0)
				handCount = 0;

			base.RemoveCardFromHand (card);
			NotifyCardCountChanged ();
		}

		public override void MoveCardFromHandToGraveyard(Card card)
		{
			// Calls the base methods directly, so `handCount` is not lowered here, unlike the
			// `RemoveCardFromHand` override.
			base.RemoveCardFromHand (card);
			base.AddToGraveyard (card);
		}

		public override void DiscardFromHand(int howMany)
		{
			// Lowers by the requested amount and clamps, so a count of 2 with `howMany` 3 gives 0.
			handCount -= howMany;
			if(handCount < 0)
				handCount = 0;
			base.DiscardFromHand (howMany);
			NotifyCardCountChanged ();
		}

		public override void DiscardFromDeck(int howMany)
		{
			deckCount -= howMany;
			if(deckCount < 0)
				deckCount = 0;
			base.DiscardFromDeck (howMany);
		}

		public override void MoveCardFromDeckToGraveyard()
		{
			if(deckCount > 0)
			{
				deckCount--;
			}
			base.MoveCardFromDeckToGraveyard ();
		}

		public override void MoveCardFromGraveyardToDeckShuffle()
		{
			deckCount++;
			base.MoveCardFromGraveyardToDeckShuffle ();
		}

		public override void RemoveCardFromGraveyard(Card card)
		{
			base.RemoveCardFromGraveyard (card);
		}

		/// <summary>
		/// Reports the tracked count, not the size of the real pile.
		/// </summary>
		public override int DeckSize
		{
			get
			{
				return deckCount;
			}
		}

		public override int HandSize
		{
			get
			{
				return handCount;
			}
		}

}
}
