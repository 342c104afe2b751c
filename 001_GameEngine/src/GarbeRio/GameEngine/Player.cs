using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// One side's draw pile (deck), hand and discard pile (graveyard), plus hero, stats and cached
	/// stronghold. Index 0 of each pile is treated as its top. Counts shown to listeners come from
	/// DeckSize/HandSize/GraveyardSize, which RemotePlayer overrides.
	/// </summary>
	public class Player
	{
		public bool AI_COPY;
		public enum PLAYER_ID { P1 = 1, P2 = 2 };
		protected     Deck          deck;
		private       Deck          handCards;
		private       Deck          graveyard;
		protected     Hero          heroCard;
		protected     Game          game;
		protected     PlayController playController;
		protected     PLAYER_ID     playerID;
		protected     PlayerStats   playerStats;
		private		  Stronghold	stronghold; //Cached because we search for this often

		//The below is needed for the AI controller. Since the player class sits in the model, it needs
		//an easy way to notify the AI controller that something has been added or moved from the player's piles.
		public event Action<PLAYER_ID, Card> CardRemovedFromHandEvent = delegate { };
		public event Action<PLAYER_ID, Card> DrewCardFromDeckEvent = delegate { };
		public event Action<PLAYER_ID, Card> CardAddedToGraveyardEvent = delegate { };
		public event Action<PLAYER_ID, Card> CardRemovedFromGraveyardEvent = delegate { };

		public event Action CardCountChanged = delegate { };
		public event Action<PLAYER_ID> DiscardPileUpdated = delegate { };

		/// <summary>
		/// Used by subclasses that fill the piles themselves; playerID, game and stats stay unset
		/// here.
		/// </summary>
		protected Player()
		{
			deck = new Deck();
			handCards = new Deck();
			graveyard = new Deck();
		}

		public Player (PLAYER_ID id, Game aGame, PlayController aPlayController)
		{
			deck       = new Deck();
			handCards  = new Deck();
			graveyard  = new Deck();
			playerID   = id;
			PlayerStats stats = new PlayerStats (0, 0, this);
			playerStats = stats;
			game = aGame;
			playController = aPlayController;

			// A RemotePlayer stops here with empty piles and no hero, because its cards arrive
			// later through AddCardToDeck and similar calls.
			if(this.GetType() == typeof(RemotePlayer)) 
			{
				return;
			}

			List<Deck.CardInfo> deckList = new List<Deck.CardInfo> ();
			// Next(1, 5) excludes the upper bound, so the deck number passed on is 1 to 4.
			int rValue = game.Randomizer.Next (1, 5);
			int cardClass;
			deckList = CardManager.GetDeck (rValue, out cardClass);
			SetHeroCardWithClass (cardClass);
			InitDeck (deckList);

		}

		/// <summary>
		/// Builds a separate copy for the AI to simulate moves on. The piles, hero and stats are
		/// copied through their copy constructors, and the stronghold is looked up again against
		/// the given game.
		/// </summary>
		public Player (Player player, Game game, PlayController playController, bool AI_copy)
		{
			AI_COPY = AI_copy;

			deck = new Deck (player.deck, game, player.PlayerID, true);
			handCards = new Deck (player.handCards, game, player.PlayerID, true);
			graveyard = new Deck (player.graveyard, game, player.PlayerID, true);
			heroCard = new Hero (player.heroCard, true);
			heroCard.Game = game;
			this.game = game;
			this.playController = playController;
			playerID = player.playerID;
			playerStats = player.playerStats.MakeAICopy (player);
			//This caches the stronghold, so we avoid having to look this up later
			stronghold = Stronghold as Stronghold;
		}

		/// <summary>
		/// Every notification is gated by AIExtensions.OkToFireEvents, so simulated moves can run
		/// without reaching listeners.
		/// </summary>
		public void NotifyCardCountChanged()
		{
			if (AIExtensions.OkToFireEvents())
				CardCountChanged ();

		}

		public void NotifyCardRemovedFromGraveyard(PLAYER_ID playerID, Card card)
		{
			if (AIExtensions.OkToFireEvents())
				CardRemovedFromGraveyardEvent (playerID, card);
		}

		public void NotifyDiscardPileUpdated(PLAYER_ID playerID)
		{
			if (AIExtensions.OkToFireEvents())
				DiscardPileUpdated (playerID);
		}

		/// <summary>
		/// Card IDs start at 10000 for P1 and 30000 for P2, so the two sides get separate ranges
		/// while a deck stays under 20000 cards. With 3 cards, P1 gets 10000, 10001 and 10002.
		/// </summary>
		public void InitDeck (List<Deck.CardInfo> cards)
		{

			deck.Clear ();
			int cardID = (playerID == PLAYER_ID.P1) ? 10000 : 30000;

			foreach(var card in cards)
			{
				deck.Add (CardManager.GetCopyOfCard(game, card.CardClass, cardID, playerID));
				cardID++;
			}

			// Tutorial games keep the list order so scripted draws come out as listed.
			if(game.Type != Game.GameType.TUTORIAL)
				deck.Shuffle ();
			NotifyCardCountChanged ();
		}

		/// <summary>
		/// Same ID numbering as InitDeck, but the order is always kept and no count event is
		/// raised.
		/// </summary>
		public void InitDeckWithoutShuffle (List<Deck.CardInfo> cards)
		{

			deck.Clear ();
			int cardID = (playerID == PLAYER_ID.P1) ? 10000 : 30000;

			foreach(var card in cards)
			{
				
				deck.Add (CardManager.GetCopyOfCard(game, card.CardClass, cardID, playerID));
				cardID++;
			}
		}

		//This is different, because it is used for Player2 adding cards (and Player1 in tutorial?).  We need to
		//move this method down into the RemotePlayer callbacks.  
		public void AddCardsToDeck (List<Deck.CardInfo> cards)
		{
			// Here the given CardIDs are used rather than new ones, so both sides of a network
			// game refer to the same cards.
			foreach(var card in cards)
				deck.Add (CardManager.GetCopyOfCard(game, card.CardClass, card.CardID, playerID));

			if (AIExtensions.OkToFireEvents())
				CardCountChanged ();
		}

		/// <summary>
		/// A null card is ignored. The card is reset to its original state before it is stored, so
		/// buffs from play don't carry into the discard pile.
		/// </summary>
		public void AddCardToGraveyard(Card card)
		{

			if(card == null)
			{
				return;
			}

			card = card.ResetCardToOriginalState ();

			graveyard.Add (card);

			if (AIExtensions.OkToFireEvents())
			{
				CardAddedToGraveyardEvent (playerID, card);
				CardCountChanged();
			}

			//Since this doesn't become part of a move, we need to tell nodes about the change.
			GameConstants.Trigger discardLoc = 
				card.Owner == PLAYER_ID.P1 ? GameConstants.Trigger.P1_DISCARDED 
			: GameConstants.Trigger.P2_DISCARDED;

			// The trigger depends on the card's Owner, not on this player, so a card owned by the
			// other side raises that side's discard trigger.
			game.Grid.RelayTriggerToAllCards (discardLoc);
		}

		//This is different, because it is used for Player2 adding cards (and Player1 in tutorial?).  We need to
		//move this method down into the RemotePlayer callbacks.  If these need to go into the graveyards because
		//of what the level has set, then we need ot make these cards copies of themselves
		public void AddCardsToGraveyard (List<Deck.CardInfo> cards)
		{
			foreach(var card in cards)
				AddCardToGraveyard (CardManager.GetCopyOfCard(game, card.CardClass, card.CardID, playerID));
		}

		//This is used for network games, and more so for the tutorial.  This can use the CardID of the card
		//and it's classname, to create a prefectly copy for the player adding cards to theirself or
		//their opponent
		public virtual void AddCardToDeck (Deck.CardInfo cardInfo)
		{
			deck.Add (CardManager.GetCopyOfCard (game, cardInfo.CardClass, cardInfo.CardID, playerID));
		}

		//Same as method above, but it actually shuffles the card into the player's deck
		public virtual void AddCardToDeckShuffle (Deck.CardInfo cardInfo)
		{
			// On an empty deck the card is simply added. Otherwise it goes to a random index,
			// which may also be the top.
			if(deck.cards.Count < 1)
			{
				deck.Add (CardManager.GetCopyOfCard (game, cardInfo.CardClass, cardInfo.CardID, playerID));
				return;			
			}

			// The upper bound is exclusive here as well, so the card never lands below the current
			// bottom card.
			int pos = JalririaRandom.Range(0, deck.cards.Count);
			deck.cards.Insert(pos, CardManager.GetCopyOfCard (game, cardInfo.CardClass, cardInfo.CardID, playerID));
		}

		public void SetHeroCardWithClass (int cardClass)
		{
			// The hero's card ID is the player number itself, 1 or 2, which keeps it apart from
			// the deck ID ranges.
			heroCard = CardManager.GetCopyOfCard (game, cardClass, (int)playerID, playerID) as Hero;		
		}

		public virtual void AddToGraveyard(Card card)
		{
			card = card.ResetCardToOriginalState ();
			graveyard.Add (card);

			if (AIExtensions.OkToFireEvents())
			{
				CardAddedToGraveyardEvent (playerID, card);
				CardCountChanged();
			}
		}

		//Players can be affected by certain nodes.  The node will hand the player a player effect,
		//and the player will apply the effects of the player effect if it can legally do it.  Based
		//on the type of player effect, it is true for additive, and false for replacing.  If running
		//in simulation mode (or test mode), then it alters nothing, and just returns the value.
		//Additive additively attaches to the total PlayerStats for a player (ie a bard giving all
		//other cards ability to change nodes.  Replacing will change the players stats.  
		public bool ApplyPlayerEffect(PlayerEffect pe, object causedBy, bool test = false)
		{
			bool inPlay = true;
			if(pe.type == PlayerEffect.TYPE.ADDITIVE)
				inPlay = playerStats.ApplyAdditive (pe.pEffect, test);
			else if(pe.type == PlayerEffect.TYPE.REPLACE && !test)
				playerStats.ApplyReplacing (pe.pEffect);

			if(test)
				return inPlay;

			//Base Game Rules
			int discardCards = pe.discardCards;
			if(discardCards > 0)
				playController.DiscardCards (playerID, discardCards);
			
			int removeDiscardedCards = pe.removeDiscardedCards;
			if(removeDiscardedCards > 0)
				playController.RemoveCardsFromGraveyard(playerID, removeDiscardedCards);

			int drawCards = pe.drawCards;
			if(pe.type == PlayerEffect.TYPE.REPLACE)
				drawCards -= handCards.cards.Count;

			if(drawCards > 0)
				playController.DrawCards (playerID, drawCards, true, true);

			int drawDiscardedCards = pe.drawDiscardedCards;
			if(pe.type == PlayerEffect.TYPE.REPLACE)
				drawDiscardedCards -= graveyard.cards.Count;

			if(drawDiscardedCards > 0)
				playController.DrawCardsFromGraveyard (playerID, drawDiscardedCards);

			int moveDiscardedCardsToDeck = pe.moveDiscardedCardsToDeck;
			if(pe.type == PlayerEffect.TYPE.REPLACE)
				moveDiscardedCardsToDeck -= graveyard.cards.Count;

			if(moveDiscardedCardsToDeck > 0)
				playController.MoveCardsFromGraveyardToDeck (playerID, moveDiscardedCardsToDeck);

			int shuffleDiscardedCardsToDeck = pe.shuffleDiscardedCardsToDeck;
			if(pe.type == PlayerEffect.TYPE.REPLACE)
				shuffleDiscardedCardsToDeck -= graveyard.cards.Count;

			if(shuffleDiscardedCardsToDeck > 0)
				playController.ShuffleCardsFromGraveyardToDeck (playerID, shuffleDiscardedCardsToDeck);

			int discardFromDeck = pe.discardFromDeck;
			if(pe.type == PlayerEffect.TYPE.REPLACE)
				discardFromDeck -= deck.cards.Count;

			if(discardFromDeck > 0)
				playController.DiscardFromDeck (playerID, discardFromDeck);

			// The victory check runs after every pile change, so it sees the final state.
			Customization.CheckPlayerStatsForVictory (game, this);
			Customization.PlayerEffectApplied (game, playerID, pe, causedBy);
			return inPlay;
		}

		public virtual void MoveCardFromDeckToHand (bool normalDraw)
		{
			//This is the functionliat for frequency transmitter - if you are a player near the node, then you are
			//unaffected by drawing cards
			if(normalDraw && handCards.cards.Count >= 3  && game.TurnNumber > 2)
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
								return;
							}
						}
					}
				}

			}

			Card card = null;

			// The hand is capped at 8 cards. With an empty deck or a full hand, nothing moves but
			// the count event still fires.
			if(deck.cards.Count > 0 && handCards.cards.Count < GameConstants.MAX_HAND_SIZE)
			{
				card = deck.cards[0];
				deck.cards.RemoveAt (0);
				handCards.Add (card);

				if (AIExtensions.OkToFireEvents())
					DrewCardFromDeckEvent (playerID, card);
			}

			NotifyCardCountChanged ();
		}

		//This is different than discard pile, because that is only when you make an active choice to player
		//a card from that pile (for PIMP rule - what did the first card do in this example)
		public virtual void MoveCardFromDeckToGraveyard ()
		{
			//Added this check.
			//If device is lagging (playing too fast for the network connection) Player1 can be asked to discard cards that belong to Player2.
			//For iPhone/On a Plane, this isn't a problem because cards aren't in the deck when players are hydrated.

			if(deck.cards.Count > 0 && playerID == deck.cards[0].OriginalOwner)
			{
				MoveCardFromDeckToGraveyard (deck.cards [0]);
			}

			NotifyCardCountChanged ();
		}

		/// <summary>
		/// AddedToGraveyard is called on the card but, unlike AddCardToGraveyard, its state is not
		/// reset.
		/// </summary>
		public virtual void MoveCardFromDeckToGraveyard (Card card)
		{
			if(deck.cards.Contains (card))
			{
				card.AddedToGraveyard ();
				deck.cards.Remove (card);
				graveyard.Add (card);
				
				if (AIExtensions.OkToFireEvents())
				{
					CardAddedToGraveyardEvent (playerID, card);
					CardCountChanged();
				}

				//Since this doesn't become part of a move, we need to tell nodes about the change.
				GameConstants.Trigger discardLoc = 
					card.Owner == PLAYER_ID.P1 ? GameConstants.Trigger.P1_DISCARDED 
				: GameConstants.Trigger.P2_DISCARDED;

				game.Grid.RelayTriggerToAllCards (discardLoc);
			}
		}
		
		public virtual void MoveCardFromHandToGraveyard (Card card)
		{
			if(handCards.cards.Contains (card))
			{
				card.AddedToGraveyard ();
				handCards.cards.Remove (card);
				graveyard.Add (card);
				
				if (AIExtensions.OkToFireEvents())
				{
					CardRemovedFromHandEvent (playerID, card);
					CardAddedToGraveyardEvent (playerID, card);
					CardCountChanged();
				}
			}
		}

		public virtual void MoveCardFromGraveyardToDeck ()
		{
			if(graveyard.cards.Count > 0)
			{
				MoveCardFromGraveyardToDeck (graveyard.cards[0]);
			}
		}

		public virtual void MoveCardFromGraveyardToDeck (Card card)
		{
			if(graveyard.cards.Contains (card))
			{
				card.Revived ();
				graveyard.cards.Remove (card);
				// Goes on top of the deck, index 0 being the next draw.
				deck.Add (card); //Need to use add to ensure the right ID
				
				if (AIExtensions.OkToFireEvents())
				{
					CardRemovedFromGraveyardEvent (playerID, card);
					CardCountChanged ();
				}
			}
		}

		public virtual void MoveCardFromGraveyardToDeckShuffle ()
		{
			if(graveyard.cards.Count > 0)
			{
				MoveCardFromGraveyardToDeckShuffle (graveyard.cards[0]);
			}
		}

		public virtual void MoveCardFromGraveyardToDeckShuffle (Card card)
		{
			if(graveyard.cards.Contains (card))
			{
				card.Revived ();
				graveyard.cards.Remove (card);

				//Cards using this effect are shuffled in instead of going on top
				int pos = JalririaRandom.Range(0, deck.cards.Count);
				// A fresh copy with the same class and ID is inserted, not the revived instance,
				// so events report an instance that is no longer in any pile.
				deck.cards.Insert(pos, CardManager.GetCopyOfCard(game, card.CardClass, card.CardID, playerID));

				if (AIExtensions.OkToFireEvents())
				{
					CardRemovedFromGraveyardEvent (playerID, card);
					CardCountChanged ();
				}
			}
		}

		public virtual void MoveCardFromGraveyardToHand ()
		{
			if(graveyard.cards.Count > 0)
			{
				MoveCardFromGraveyardToHand (graveyard.cards[0]);
			}
		}

		public virtual void MoveCardFromGraveyardToHand (Card card)
		{
			// Limited to the 8-card hand. The copy returned by ResetCardToOriginalState is what
			// goes into the hand.
			if(graveyard.cards.Contains (card) && handCards.cards.Count < GameConstants.MAX_HAND_SIZE)
			{
				card.Revived ();
				graveyard.cards.Remove (card);
				Card card2 = card.ResetCardToOriginalState (); //Need to use add to ensure the right ID
				handCards.Add (card2);
				
				if (AIExtensions.OkToFireEvents())
				{
					// Raised as a draw so listeners handle it like a normal draw.
					DrewCardFromDeckEvent (playerID, card2);
					CardRemovedFromGraveyardEvent (playerID, card);
					CardCountChanged ();
				}
			}
		}

		public virtual void DiscardFromHand (int howMany)
		{
			// Stops as soon as the card at index 0 belongs to the other side, even if other cards
			// would qualify. The card taken is picked at random from the whole hand.
			while(howMany > 0 && handCards.cards.Count > 0 && playerID == handCards.cards[0].OriginalOwner)
			{
				int randPos = game.Randomizer.Next (0, handCards.cards.Count);
				Card card = null;
				try { // Hacky fix for instances where the hand is empty and we still want to discard
					card = handCards.cards [randPos];
				} catch {
					//Invalid Discard
				}

				if(card == null) {
					break;
				}
				MoveCardFromHandToGraveyard (card);
				howMany--;

				GameConstants.Trigger discardLoc = 
					PlayerID == PLAYER_ID.P1 ? GameConstants.Trigger.P1_DISCARDED
				: GameConstants.Trigger.P2_DISCARDED;
				game.Grid.RelayTriggerToAllCards(discardLoc);
			}

			NotifyCardCountChanged ();
		}

		//This is for any targeting of cards in the entire deck (for these, there is no access to the
		//view of 20 cards like Amnesty)
		public virtual void DiscardFromDeck (int howMany)
		{
			// Same owner guard on the top card as DiscardFromHand. Each random discard raises its
			// own discard trigger through MoveCardFromDeckToGraveyard.
			for(;howMany > 0 && deck.cards.Count > 0 && playerID == deck.cards[0].OriginalOwner;)
			{
				int randPos = game.Randomizer.Next (0, deck.cards.Count);
				Card card = null;
				try { // Hacky fix for instances where the hand is empty and we still want to discard
					card = deck.cards[randPos];
				} catch {
					//Invalid Discard
				}

				if(card == null) {
					break;
				}

				MoveCardFromDeckToGraveyard (card);
				howMany--;
			}

			NotifyCardCountChanged ();
		}

		//This call usually comes from a card, so the card needs to be sent as a paramater. That way
		//if a card with a higher id in your hand plays (which has this effect), then that removes
		//the card.  But trying to remove random in your hand means playing the first 1 card with
		//this effect, so the check below only works for me, and requires the parameter not be random
		public virtual void RemoveCardFromHand (Card card)
		{
			if(handCards.cards.Contains (card))
			{
				handCards.cards.Remove (card);
				if (AIExtensions.OkToFireEvents())
					CardRemovedFromHandEvent (playerID, card);
			}
			if (AIExtensions.OkToFireEvents())
				CardCountChanged ();
		}

		public virtual void RemoveCardFromDeck (Card card)
		{
			if(deck.cards.Contains (card))
			{
				deck.cards.Remove (card);
			}
			if (AIExtensions.OkToFireEvents())
				CardCountChanged ();
		}

		public virtual void RemoveCardFromGraveyard()
		{
			if (graveyard.cards.Count > 0) {
				RemoveCardFromGraveyard (graveyard.cards [0]);
			}
			NotifyCardCountChanged ();
		}
		
		//Based on the PIMP rule, this method needs to accept a specific CARD object, because
		//if we just take random cards out of the graveyard, from a specific card (ie that card 
		//removes all cards in the graveyard), then the above rule won't be followed - we'd remove
		//cards that were played with lower id %s than the one (still in effect) that made the removing rule.
		//We need to remove this card that was about to be removed so that we can exclude it from a 
		//creature reanimation card  in this case
		public virtual void RemoveCardFromGraveyard (Card card)
		{
			if(card != null && graveyard.cards.Contains (card))
			{
				graveyard.cards.Remove (card);
				card.Revived ();
				if (AIExtensions.OkToFireEvents())
					CardRemovedFromGraveyardEvent (playerID, card);
			}
			if (AIExtensions.OkToFireEvents())
				CardCountChanged ();
		}

		/// <summary>
		/// Takes the card out without calling Revived, for cases where it shouldn't count as
		/// brought back.
		/// </summary>
		public virtual void RemoveCardFromGraveyardWithoutReviving(Card card)
		{
			if(card != null && graveyard.cards.Contains (card))
			{
				graveyard.cards.Remove (card);
				if (AIExtensions.OkToFireEvents())
					CardRemovedFromGraveyardEvent (playerID, card);
			}
			if (AIExtensions.OkToFireEvents())
				CardCountChanged ();
		}


		public virtual List<Creature> GetAllCreaturesFromGraveyard()
		{
			List<Creature> Creatures = new List<Creature>();
			foreach(Card card in graveyard.cards)
			{
				if(card is Creature)
					Creatures.Add(card as Creature);
			}
			return Creatures;
		}

		public Hero HeroCard
		{
			get { return heroCard; }
			set { heroCard = value; }
		}

		public virtual int DeckSize
		{
			get { return deck.cards.Count; }
		}

		public virtual int HandSize
		{
			get { return handCards.cards.Count; }
		}

		public virtual int GraveyardSize
		{
			get { return graveyard.cards.Count; }
		}

		public PlayerStats PlayerStats
		{
			get { return playerStats; }
		}

		//For the AI debug output, and for player effects that randomly add/remove cards from piles - easier to search for cards
		//than trying to figure out which pile they're in.
		public List<Card> GetAllCardPlayerHas()
		{
			List<Card> allCards =  new List<Card>(deck.cards);
			allCards.AddRange(handCards.cards);
			allCards.AddRange(graveyard.cards);

			List<Creature> currCreatures = game.Grid.GetCreaturesForPlayer(playerID);
			foreach(Creature c in currCreatures)
				allCards.Add(c);

			return allCards;
		}

		public virtual Creature GetTopCreatureFromGraveyard()
		{
			return GetTopCreatureFromGraveyard(null);
		}

		/// <summary>
		/// Returns the first creature from the top that isn't ignoreCreature, or null.
		/// </summary>
		public virtual Creature GetTopCreatureFromGraveyard(Creature ignoreCreature)
		{
			for(int i=0;i<graveyard.cards.Count;i++)
			{
				Card card = graveyard.cards[i];

				if(card is Creature)
				{
					if(ignoreCreature == null)
						return card as Creature;
					else if (ignoreCreature != card)
						return card as Creature;
				}
			}
			
			return null;
		}
		
		public virtual Spell GetTopActionFromGraveyard(Spell ignoreSpell = null)
		{
			for(int i=0;i<graveyard.cards.Count;i++)
			{
				Card card = graveyard.cards[i];
				if(card is Spell)
				{
					if(ignoreSpell == null)
						return card as Spell;
					else if (ignoreSpell != card)
						return card as Spell;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Throws on an empty graveyard. Callers must check GraveyardSize first.
		/// </summary>
		public virtual Card GetTopCardFromGraveyard()
		{
			return graveyard.cards[0];
		}

		public Node Stronghold
		{
			// Scans the grid only while no stronghold is cached. If several nodes match, the last
			// one found is kept. If none match, null is returned and the next call scans again.
			get
			{
				if(stronghold == null)
				{
					Node[,] nodes = game.Grid.Nodes;
					int numRows = nodes.GetLength(0), numCols = nodes.GetLength(1);
					Node node;
					for(int rows = 0; rows < numRows; rows++)
					{
						for(int cols = 0; cols < numCols; cols++)
						{
							node = nodes[rows, cols];
							if(node is Stronghold && Customization.NodeOwner (node) == (Node.NodeOwner)playerID)
							{
								stronghold = node as Stronghold;
							}
						}
					}
				}

				return stronghold;
			}
		}

		public Deck HandCards
		{
			get { return handCards; }
		}

		public Deck Graveyard
		{
			get { return graveyard; }
		}

		public PLAYER_ID PlayerID
		{
			get { return playerID; }
		}

}
}
