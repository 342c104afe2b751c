using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// A pile of cards: a player's draw pile, hand or discard pile. Index 0 is the top of the
	/// pile: Add puts a card there, and draws take it from there.
	/// </summary>
	public class Deck
	{
		/// <summary>
		/// A card named by its class, with the card ID it has or is to get in a match.
		/// </summary>
		public class CardInfo
		{
			private int cardClass;
			private int cardID;

			public CardInfo(int cardClass) : this(cardClass, 0)
			{
			}

			public CardInfo(int cardClass, int cardID)
			{
				this.cardClass = cardClass;
				this.cardID = cardID;
			}

			public int CardClass {
				get { return cardClass; }
			}

			public int CardID {
				get { return cardID; }
			}
		}

		public List<Card> cards = new List<Card>();

		public Deck()
		{
		}

		/// <summary>
		/// A copy for the AI's lookahead: every card is copied and bound to the given game, so
		/// nothing done to the copy reaches the real pile.
		/// </summary>
		public Deck(Deck copy, Game game, Player.PLAYER_ID playerID, bool AI_copy)
		{
			foreach (Card card in copy.cards)
			{
				Card cardCopy;
				if (card is Creature)
					cardCopy = new Creature(card as Creature, null, game, AI_copy);
				else if (card is Hero)
					cardCopy = new Hero(card as Hero, AI_copy);
				else
					cardCopy = new Spell(card as Spell, AI_copy);

				cardCopy.Game = game;
				cards.Add(cardCopy);
			}
		}

		public void Add(Card card)
		{
			cards.Insert(0, card);
		}

		public void Clear()
		{
			cards.Clear();
		}

		/// <summary>
		/// How many of the pile's cards are creatures.
		/// </summary>
		public int CountUnits()
		{
			return cards.FindAll(card => card is Creature).Count;
		}

		public void Shuffle()
		{
			for (int i = cards.Count - 1; i > 0; i--)
			{
				int j = JalririaRandom.Range(0, i + 1);
				Card swap = cards[i];
				cards[i] = cards[j];
				cards[j] = swap;
			}
		}
	}
}
