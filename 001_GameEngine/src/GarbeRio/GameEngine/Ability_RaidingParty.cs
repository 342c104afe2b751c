/*
 * Gives the targets strength equal to the number of the owner's cards on the grid minus one,
 * recounted at every activation.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_RaidingParty : Ability
    {
        public Ability_RaidingParty(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_RaidingParty(Ability_RaidingParty c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            CreatureStats statsEffect = new CreatureStats();
            // With four of the owner's cards on the grid the bonus is 3; with none it is -1.
            statsEffect.strength = card.Game.Grid.NumberOfCardsForPlayer(card.Owner) - 1;

            // cEffect is rebuilt as an additive effect each time, replacing the empty one from the
            // constructor, and the base class then applies it to the targets.
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.type = CreatureEffect.TYPE.ADDITIVE;
            cEffect.effect = statsEffect;

            return base.ActivateCreatureAbility(targetObjects);
        }

        public override object Clone()
        {
            return new Ability_RaidingParty(this);
        }
    }
}
