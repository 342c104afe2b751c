/*
 * Gives the owning creature strength equal to the number of the opponent's cards on the grid,
 * through the base creature ability with a freshly built additive effect.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_ManOfTheCrowd : Ability
	{
		public Ability_ManOfTheCrowd(Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}

		public Ability_ManOfTheCrowd(Ability_ManOfTheCrowd c) : base(c)
		{
		}

		public override bool ActivateCreatureAbility (List<Creature> targetObjects)
		{
			CreatureStats newCEff = new CreatureStats();
			newCEff.strength = card.Game.Grid.NumberOfCardsForPlayer(Game.OpponentOfPlayerID(card.Owner));
			
			// One text entry is added per point beyond the first; for example, 4 opposing cards
			// add 3 entries and +4 strength, while 0 or 1 cards add none.
			for (int i = 1; i < newCEff.strength.Value; ++i)
			{
				(card as Creature).persistentEffectList.Add(card.GetCardText());
			}
			// cEffect is replaced on each activation, so the strength always matches the current
			// count.
			cEffect = new CreatureEffect();
			cEffect.type = CreatureEffect.TYPE.ADDITIVE;
			cEffect.effect = newCEff;
			return base.ActivateCreatureAbility(targetObjects);
		}

		public override object Clone ()
		{
			return new Ability_ManOfTheCrowd (this);
		}
	}
}
