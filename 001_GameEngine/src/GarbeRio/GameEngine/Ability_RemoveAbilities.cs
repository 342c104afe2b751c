/*
 * Strips all abilities and persistent effects from one target creature, then records this card's
 * text on it and applies cEffect. A wrong target count or a null target throws instead of
 * returning false. A spell leaves the hand before the pre-activation hook runs.
 */
using System;

namespace GarbeRio.GameEngine
{
    public class Ability_RemoveAbilities : Ability
    {
        public Ability_RemoveAbilities(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }
        public Ability_RemoveAbilities(Ability_RemoveAbilities c) : base(c) { }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            if (targetObjects.Count != 1) { throw new Exception("Ability given too many targets."); }
            Creature target = targetObjects[0];
            if (target == null || !(target is Creature)) { throw new Exception("Ability target is of a wrong type."); }

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            BeforeAbilityActivation(null);

            // The target is off its node while its abilities are cleared and is put back before
            // ConquerNode runs for that node.
            Node n = target.HostNode;
            target.HostNode = null;

            target.ClearAllAbilities();
            target.persistentEffectList.Clear();

            target.HostNode = n;

            Customization.ConquerNode(target.HostNode, target);

            // For class 174 the card's text is neither added to the target nor reported through
            // AddedEffect.
            if (!Card.AreSameClass(card.CardClass, 174)) //phantasm
            {
                target.persistentEffectList.Add(card.GetCardText());
                AddedEffect(card.GetCardText());
            }

            // The constructor's cEffect has empty stats; any type other than ADDITIVE is applied
            // as replacing.
            if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
            {
                target.ApplyAbilityEffectAdditive(cEffect.effect);
            }
            else
            {
                target.ApplyAbilityEffectReplacing(cEffect.effect);
            }

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_RemoveAbilities(this);
        }
    }
}
