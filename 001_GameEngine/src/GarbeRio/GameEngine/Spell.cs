using System;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Spell.
	/// An action card: it is played from the hand and its ability is its effect.
	/// </summary>
	public class Spell : Card
	{
		private int spellID;

		public Spell() : base() {}

		public Spell(Spell copy, bool AI_copy) : base(copy, AI_copy)
		{
			spellID = copy.spellID;
		}

		public Spell(Spell copy) : this(copy, false)
		{
		}

		public override int Rating
		{
			// The ability estimate over the card's total cost, as for creatures, capped at 99.
			get
			{
				float rating = (float)AI_AbilityEstimate / (float)Math.Max(1, ResourceCost + LoyaltyCost);
				return (int)Math.Min(rating * 100.0f, 99.0f);
			}
		}

		public override object Clone()
		{
			return new Spell (this);
		}

		public int SpellID {
			get {
				return spellID;
			}
			set {
				spellID = value;
			}
		}
	}
}
