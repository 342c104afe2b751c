/*
 * Engine-level checks of fixed decks, drawing, discarding and elite card versions, run on a Board
 * built in memory with no server or client. TestSetup.LoadCards comes first wherever card data
 * from CardManager is needed.
 */
using System.Collections.Generic;
using GarbeRio.GameEngine;
using Xunit;

public class DeckTests
{
	const Player.PLAYER_ID P1 = Player.PLAYER_ID.P1, P2 = Player.PLAYER_ID.P2;

	[Fact]
	public void TheFixedDecksHoldTheirHeroAndCardsWithSeparateIds()
	{
		TestSetup.LoadCards();
		int heroId;
		List<Deck.CardInfo> cards = CardManager.GetDeck(1, out heroId);
		Board board = new Board();
		Player p2 = board.Game.PlayerWithID(P2);

		p2.InitDeckWithoutShuffle(cards);

		// Deck 1 holds 25 cards, so the first card dealt to P2 gets id 30000 + 25 - 1 = 30024.
		// Every card is owned by P2, and asking for deck 5 throws NotImplementedException.
		Assert.Equal(62, heroId);
		Assert.Equal(25, cards.Count);
		Assert.Equal(30000 + cards.Count - 1, p2.GetAllCardPlayerHas()[0].CardID);
		Assert.All(p2.GetAllCardPlayerHas(), card => Assert.Equal(P2, card.Owner));
		Assert.Throws<System.NotImplementedException>(() => CardManager.GetDeck(5, out heroId));
	}

	[Fact]
	public void DrawsTakeTheTopCardAndTheHandHoldsEight()
	{
		Board board = new Board();
		Player p1 = board.Game.PlayerWithID(P1);
		// A card with id 99 is added so that the first draw is known to take it.
		p1.AddCardToDeck(new Deck.CardInfo(16, 99));

		board.Play.DrawCards(P1, 1);
		Assert.Equal(99, p1.HandCards.cards[0].CardID);
		int deckSize = p1.DeckSize;

		// After three more draws the deck size is unchanged and the hand is at eight, so none of
		// the three took a card from the deck.
		board.Play.DrawCards(P1, 3);

		Assert.Equal(8, p1.HandSize);
		Assert.Equal(deckSize, p1.DeckSize);
	}

	[Fact]
	public void DiscardedCardsGoOnTopOfTheDiscardPile()
	{
		Board board = new Board();
		Player p1 = board.Game.PlayerWithID(P1);
		int hand = p1.HandSize;

		board.Play.DiscardCards(P1, 2);
		Card top = p1.GetTopCardFromGraveyard();
		board.Play.DrawCardsFromGraveyard(P1, 1);

		// Two discards and one draw back leave the hand at its start minus 1 and the graveyard at
		// 1, and the drawn card is the one that was on top.
		Assert.Equal(hand - 1, p1.HandSize);
		Assert.Equal(1, p1.GraveyardSize);
		Assert.Contains(p1.HandCards.cards, card => card.CardID == top.CardID);
	}

	[Fact]
	public void EliteVersionsCostOneLoyaltyLessAndSortAfterTheirNormalCard()
	{
		TestSetup.LoadCards();
		Card normal = CardManager.GetCopyOfCard(31);
		Card elite = CardManager.GetCopyOfCard(CardManager.EliteVersionOf(31));

		Assert.True(CardManager.IsElite(elite.CardClass));
		Assert.True(elite.IsElite);
		Assert.Equal(31, CardManager.NormalVersionOf(elite.CardClass));
		Assert.Equal(normal.LoyaltyCost - 1, elite.LoyaltyCost);
		Assert.True(Card.AreSameClass(31, elite.CardClass));
		// CompareTo gives 1, which sorts the elite after its normal card. Class 62 has no elite
		// version, so EliteVersionOf throws for it.
		Assert.Equal(1, elite.CompareTo(normal));
		Assert.False(CardManager.IsElite(62));
		Assert.Throws<KeyNotFoundException>(() => CardManager.EliteVersionOf(62));
	}
}
