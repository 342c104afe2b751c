/*
 * Implements a played node ability that revives the top creature of the owner's discard onto one
 * target node. An optional creature effect may then be applied to it. If the discard holds no
 * creature, the method returns success without calling the before hook or removing the spell from
 * hand.
 */
using GarbeRio.GameEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// When played, deploy the top creature of your discard to target Node.
    /// </summary>
    public class Ability_DeployToConqueredNode : Ability
    {
        public Ability_DeployToConqueredNode(Card owner)
            :
            base(owner)
        {
        }

        public Ability_DeployToConqueredNode(Ability_DeployToConqueredNode c)
            :
            base(c)
        {

        }

        public override bool ActivateNodeAbility(System.Collections.Generic.List<Node> targetObjects)
        {
            // Exactly one node target is required.
            if (targetObjects == null || targetObjects.Count != 1)
            {
                return false;
            }

            Node target = targetObjects[0];
            Player p = card.Game.PlayerWithID(card.Owner);

            // The creature is looked up before BeforeAbilityActivation, so an empty result changes
            // nothing.
            Creature top = p.GetTopCreatureFromGraveyard();
            if (top == null)
            {
                return true;
            }

            BeforeAbilityActivation(null);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            p.RemoveCardFromGraveyard(top);
            // The creature is reset and revived before deploying, so it enters play without its
            // earlier buffs.
            top = top.ResetCardToOriginalState() as Creature;
            top.Revived();
            
            card.Game.PlayController.DeployCreature(top, target, card.Owner);

            // The effect is optional. ADDITIVE adds to the creature's stats, REPLACE overwrites
            // them, and any other type applies nothing.
            if (cEffect != null)
            {
                if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
                {
                    top.ApplyAbilityEffectAdditive(cEffect.effect);
                }
                else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
                {
                    top.ApplyAbilityEffectReplacing(cEffect.effect);
                }
            }

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_DeployToConqueredNode(this);
        }
    }
}
