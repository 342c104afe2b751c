/*
 * Describes one effect applied to a creature: a CreatureStats payload, flags and limits, and a
 * TYPE by which effects can be sorted.
 */
using System;

namespace GarbeRio.GameEngine
{
	public class CreatureEffect : IComparable
	{
		public int creatureEffectID;
		public TYPE type;
		public CreatureStats effect;

		public bool damageTakenIfNotDestroyed;
		public bool destroysTarget;
		public bool removesTarget;
		public bool okIfInStronghold;
		public int minimumStrength;
		public int maximumStrength;
		public int turnWhenApplied;
		public int lengthInTurns;
		public int maximumBaseCost;
		public int minimumDamageTaken;
		public int absorbedDamage;

		public enum TYPE
		{
			ADDITIVE = 1,
			REPLACE = 2

		}

		public CreatureEffect()
		{

		}

		/// <summary>
		/// Copies every field and gives the copy its own CreatureStats through MakeCopy, so
		/// c.effect must not be null.
		/// </summary>
		public CreatureEffect(CreatureEffect c)
		{
			creatureEffectID = c.creatureEffectID;
			type = c.type;
			effect = c.effect.MakeCopy();
			turnWhenApplied = c.turnWhenApplied;
			lengthInTurns = c.lengthInTurns;
			absorbedDamage = c.absorbedDamage;

			destroysTarget = c.destroysTarget;
			removesTarget = c.removesTarget;
			okIfInStronghold = c.okIfInStronghold;
			minimumStrength = c.minimumStrength;
			maximumStrength = c.maximumStrength;
			damageTakenIfNotDestroyed = c.damageTakenIfNotDestroyed;
			maximumBaseCost = c.maximumBaseCost;
			minimumDamageTaken = c.minimumDamageTaken;
		}
		/// <summary>
		/// Orders by TYPE value, so ADDITIVE (1) sorts before REPLACE (2): ADDITIVE minus REPLACE
		/// gives -1. x must be a CreatureEffect, or the as-cast yields null and the field access
		/// throws.
		/// </summary>
		public int CompareTo(object x)
		{
			return this.type - (x as CreatureEffect).type;
		}
	}
}
