/*
 * Turns the ability's own creature into a creature of one target's class while it keeps its node,
 * power, damage and exhaustion. The base activation runs first and must succeed. The creature is
 * then lifted off its node, stripped of abilities and effects, and given the abilities of a fresh
 * copy of the target's class. It is put back, and its stats and class are replaced.
 */
using System.Linq;

namespace GarbeRio.GameEngine
{
    public class Ability_Rakshasa : Ability
    {
        public Ability_Rakshasa(Card owner)
            : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }
        public Ability_Rakshasa(Ability_Rakshasa c)
            : base(c)
        {
        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            if (targetObjects == null || targetObjects.Count != 1)
                return false;

            Creature thisCreature = card as Creature;
            Creature targetCreature = targetObjects.First();

            bool success = base.ActivateCreatureAbility(targetObjects);
            if (!success)
                return false;

            // The creature is off the board while its abilities are cleared and copied, and it
            // returns to the same node afterward.
            Node originalHostNode = thisCreature.HostNode;
            thisCreature.HostNode = null;
            thisCreature.ClearAllAbilitiesAndEffects();

            // Abilities and base stats come from a new card of the target's class, so the target's
            // own effects are never read.
            Creature newCreature = CardManager.GetCopyOfCard(targetCreature.CardClass) as Creature;
            newCreature.NewOwner(thisCreature.Owner);
            thisCreature.CopyAbilitiesFrom(newCreature);

            thisCreature.HostNode = originalHostNode;

            // Base values come from the fresh copy, but strength takes the creature's current
            // Power, and damage and exhaustion carry over; a null Power or damageTaken becomes 0.
            CreatureStats stats = newCreature.GetPersistentStats().MakeCopy();
            stats.strength = thisCreature.GetPersistentStats().Power ?? 0;
            stats.damageTaken = thisCreature.GetPersistentStats().damageTaken ?? 0;
            stats.exhausted = thisCreature.Exhausted;

            thisCreature.ApplyAbilityEffectReplacing(stats);

            thisCreature.CardClass = newCreature.CardClass;
            thisCreature.CheckData();

            // The reason is set only when none is recorded, so a reason already set elsewhere is
            // kept.
            if (thisCreature.reasonForClassChange == Card.ClassChangeReason.UNKNOWN)
            {
                thisCreature.reasonForClassChange = Card.ClassChangeReason.RAKSHASA;
            }

            return true;
        }

        public override object Clone()
        {
            return new Ability_Rakshasa(this);
        }
    }
}
