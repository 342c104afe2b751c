/*
 * Implements an ability that turns the owning creature into a copy of one target creature. Base
 * activation runs first; if it fails, nothing changes. Otherwise the owner loses its abilities and
 * effects and takes the abilities of a fresh copy of the target's card class. It also takes that
 * copy's persistent stats, class and description key. The host node and the exhausted state are
 * kept.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Clone card - Become for as long as game if creature has ability copy the abilitys of the target, and the effects
    /// </summary>
    public class Ability_Clone : Ability
    {
        public Ability_Clone(Card owner)
            :
            base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_Clone(Ability_Clone c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            // Any target count other than one throws rather than failing quietly.
            if (targetObjects.Count != 1)
            {
                throw new System.Exception("Ability given too many targets.");
            }
            
            Creature targetObject = targetObjects[0];
            if (targetObject == null || !(targetObject is Creature))
            {
                throw new System.Exception("Ability target is of a wrong type.");
            }

            Creature creatureCard = card as Creature;
            // Base activation must succeed before the owner is changed at all.
            bool success = base.ActivateCreatureAbility(targetObjects);
            if (!success)
            {
                return false;
            }

            // The node is detached while abilities are cleared and copied, then put back.
            Node node = creatureCard.HostNode;
            creatureCard.HostNode = null;
            creatureCard.ClearAllAbilitiesAndEffects();

            // The copy is a fresh card of the target's class, so the stats come from that card
            // class and not from the target's current buffs or damage.
            Creature copy = CardManager.GetCopyOfCard(targetObject.CardClass) as Creature;
            // The copy is given the owner's player before its abilities are taken.
            copy.NewOwner(creatureCard.Owner);
            creatureCard.CopyAbilitiesFrom(copy);
            creatureCard.HostNode = node;

            CreatureStats s = copy.GetPersistentStats().MakeCopy();
            // The exhausted flag is carried over, so cloning does not refresh or exhaust the
            // creature.
            s.exhausted = creatureCard.Exhausted;
            creatureCard.ApplyAbilityEffectReplacing(s, applyDestroyed: false);
            creatureCard.CardClass = targetObject.CardClass;
            creatureCard.SpecialFeatureDescriptionKey = copy.SpecialFeatureDescriptionKey;

            // An earlier class-change reason is kept; CLONE is recorded only when none was set.
            if (creatureCard.reasonForClassChange == Card.ClassChangeReason.UNKNOWN)
            {
                creatureCard.reasonForClassChange = Card.ClassChangeReason.CLONE;
            }
            return true;
        }

        public override object Clone()
        {
            return new Ability_Clone(this);
        }
    }
}
