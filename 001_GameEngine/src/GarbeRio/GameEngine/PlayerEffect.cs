/*
 * Bundles a player-level effect: card-movement counts, a PlayerStats change and whether it adds to
 * or replaces the player's values.
 */
namespace GarbeRio.GameEngine
{
	public class PlayerEffect
	{
		public int playerEffectID;
		public TYPE type;
		public int drawCards;
		public int discardCards;
		public int discardFromDeck;
		public int drawDiscardedCards;
		public int removeDiscardedCards;
		public int moveDiscardedCardsToDeck;
		public int shuffleDiscardedCardsToDeck;
		public PlayerStats pEffect;
		public Creature source;

		public enum TYPE
		{
			ADDITIVE = 1,
			REPLACE = 2
		}

		public PlayerEffect()
		{

		}

		/// <summary>
		/// c.pEffect must not be null, because MakeCopy is called on it unchecked; the copy gets
		/// its own PlayerStats.
		/// </summary>
		public PlayerEffect(PlayerEffect c)
		{
			pEffect = c.pEffect.MakeCopy();
			drawCards = c.drawCards;
			type = c.type;
			discardCards = c.discardCards;
			discardFromDeck = c.discardFromDeck;
			drawDiscardedCards = c.drawDiscardedCards;
			removeDiscardedCards = c.removeDiscardedCards;
			moveDiscardedCardsToDeck = c.moveDiscardedCardsToDeck;
			shuffleDiscardedCardsToDeck = c.shuffleDiscardedCardsToDeck;
		}
	}
}
