/*
 * Destroys one target creature and then strengthens the owning creature with its own creature
 * effect, which is set to add 2 strength.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_Fionog : Ability
	{
		public Ability_Fionog(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.effect = new CreatureStats();
			cEffect.effect.strength = 2;
			cEffect.type = CreatureEffect.TYPE.ADDITIVE;
		}

		public Ability_Fionog(Ability_Fionog c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			if ((targetObjects == null) || (targetObjects.Count != 1)) return false;


			// The before hook receives null rather than the target list.
			BeforeAbilityActivation(null);
			if (card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}

			Creature target = targetObjects[0];
			if (target != null)
			{
				// A null entry skips the destruction, but the owner still receives its effect and
				// the call returns true.
				target.Destroyed();
			}

			if (cEffect != null)
			{
				// The effect type chooses the path: ADDITIVE calls the additive apply, REPLACE
				// calls the replacing apply with false; any other type applies nothing.
				if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
				{
					(card as Creature).ApplyAbilityEffectAdditive(cEffect.effect);
				}
				else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
				{
					(card as Creature).ApplyAbilityEffectReplacing(cEffect.effect, false);
				}
			}
			
			AfterAbilityActivation();
			return true;
		}

		public override object Clone ()
		{
			return new Ability_Fionog (this);
		}
	}
}
