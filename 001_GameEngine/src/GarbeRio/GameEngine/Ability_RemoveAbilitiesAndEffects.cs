/*
 * Resets one target creature to a blank state. Its abilities and effects are cleared, listeners
 * are told through fireAllAbilitiesCleared, chains are updated and its node is reconquered. For
 * class 139 the code also builds a replacing effect that restores the class's base strength and
 * sets damage from the gap between that strength and the target's remaining health. A wrong target
 * count or a null target throws.
 */
using System;

namespace GarbeRio.GameEngine
{
    public class Ability_RemoveAbilitiesAndEffects : Ability
    {
        public Ability_RemoveAbilitiesAndEffects(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }
        public Ability_RemoveAbilitiesAndEffects(Ability_RemoveAbilitiesAndEffects c) : base(c) { }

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

            // The target's stats are read before clearing, and the base values come from a fresh
            // card of the same class.
            CreatureStats targetStats = target.GetActiveStats();
            CreatureStats actualCardStats = (CardManager.GetCopyOfCard(target.CardClass) as Creature).GetActiveStats();
            // Each use starts from an empty effect, so nothing of an earlier target carries over.
            cEffect.effect = new CreatureStats();

            if (Card.AreSameClass(card.CardClass, 139))
            {
                // Strength counts as changed when the two values differ, including when only one
                // of them is null.
                if (targetStats.strength != actualCardStats.strength || (targetStats.strength == null ^ actualCardStats.strength == null))
                {
                    cEffect.effect.strength = actualCardStats.strength;
                    // Base strength 6 against strength 2, stamina 1 and damage 0 gives 6 - 3 = 3
                    // damage; base 3 against 5, 2 and 1 gives -3, which is raised to 0. A null
                    // operand leaves damageTaken null, and the negative check then fails.
                    cEffect.effect.damageTaken = actualCardStats.strength - (targetStats.strength + targetStats.stamina - targetStats.damageTaken);
                    if (cEffect.effect.damageTaken < 0)
                    {
                        cEffect.effect.damageTaken = 0;
                    }
                }
            }

            // As with the removal of abilities, the creature is off its node while it is cleared
            // and is put back before chains and conquest are updated.
            Node n = target.HostNode;
            target.HostNode = null;

            target.ClearAllAbilitiesAndEffects();
            target.persistentEffectList.Clear();
            target.fireAllAbilitiesCleared();

            target.HostNode = n;

            target.UpdateChains();

            Customization.ConquerNode(target.HostNode, target);

            if (!Card.AreSameClass(card.CardClass, 174)) //phantasm
            {
                target.persistentEffectList.Add(card.GetCardText());
                AddedEffect(card.GetCardText());
            }

            // The effect is always applied as replacing; for classes other than 139 its stats are
            // empty.
            target.ApplyAbilityEffectReplacing(cEffect.effect);

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_RemoveAbilitiesAndEffects(this);
        }
    }
}
