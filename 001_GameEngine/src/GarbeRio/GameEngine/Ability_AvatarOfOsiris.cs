/*
 * Implements a played ability that raises one target creature's strength by the number of
 * creatures in that target's owner's discard. The effect object is built once per instance and
 * rewritten on each use.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Avatar of Osiris - When played, target creature gets +X Strength where X is the number of creatures in the owning player's discard.
    /// </summary>
    public class Ability_AvatarOfOsiris : Ability
    {
        public Ability_AvatarOfOsiris(Card owner)
            :
            base(owner)
        {
            // Each instance gets its own effect object, and okIfInStronghold is set so the effect
            // may apply inside a stronghold.
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_AvatarOfOsiris(Ability_AvatarOfOsiris c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            Creature targetCard = targetObjects[0];
            // The count comes from the target owner's discard, not from the discard of the card's
            // owner.
            Player p = card.Game.PlayerWithID(targetCard.Owner);
            int playerCreaturesInGraveyard = p.Graveyard.CountUnits();
            // Strength is overwritten rather than added to, so repeat uses do not stack the count;
            // 3 creatures in that discard gives +3.
            cEffect.effect.strength = playerCreaturesInGraveyard;
            targetCard.ApplyAbilityEffectAdditive(cEffect.effect);

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_AvatarOfOsiris(this);
        }
    }
}
