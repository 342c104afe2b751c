/*
 * Swaps one target creature for the top creature of its owner's graveyard. The target goes to the
 * graveyard, and the graveyard creature is reset, revived, given cEffect and deployed on the
 * target's old node for the same player. Past the target check the method returns true on every
 * path, even when nothing is swapped.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_ReplaceTargetUnitWithDiscardedUnit : Ability
    {
        public Ability_ReplaceTargetUnitWithDiscardedUnit(Card owner) : base(owner) { }
        public Ability_ReplaceTargetUnitWithDiscardedUnit(Ability_ReplaceTargetUnitWithDiscardedUnit c) : base(c) { }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            if (targetObjects == null || targetObjects.Count != 1)
                return false;

            Creature target = targetObjects[0];
            Player.PLAYER_ID playerID = target.Owner;
            Player player = card.Game.PlayerWithID(playerID);

            Creature newCreature = player.GetTopCreatureFromGraveyard();

            // With an empty graveyard the method ends before the pre-activation hook, so no hooks
            // fire and a spell stays in hand.
            if (newCreature == null)
                return true;

            BeforeAbilityActivation(targetObjects);

            if (card is Spell)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            // A target already destroyed at this point is left alone: the hooks close and true is
            // returned, with the spell already out of hand.
            if (target.IsDestroyed)
            {
                AfterAbilityActivation();
                return true;
            }

            Node oldHostNode = target.HostNode;
            // The top creature is looked up again, since pre-activation may have changed the
            // graveyard; with none left the target stays where it is.
            newCreature = player.GetTopCreatureFromGraveyard();
            if (newCreature == null)
            {
                AfterAbilityActivation();
                return true;
            }

            // The graveyard creature is removed and reset first; if the cast gives null, the
            // deploy below is skipped, though the target still goes to the graveyard.
            player.RemoveCardFromGraveyard(newCreature);
            newCreature = newCreature.ResetCardToOriginalState() as Creature;

            // The target leaves the board and enters the graveyard before anything is deployed on
            // oldHostNode.
            target.Removed();
            target.ResetStats();
            target.AddToGraveyard();

            if (newCreature != null)
            {
                newCreature.Revived();

                // cEffect is applied before the deploy, while the card text and buff update come
                // after it.
                if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
                {
                    newCreature.ApplyAbilityEffectAdditive(cEffect.effect);
                }
                else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
                {
                    newCreature.ApplyAbilityEffectReplacing(cEffect.effect);
                }

                newCreature.Game.PlayController.DeployCreature(newCreature, oldHostNode, playerID, Customization.DEPLOYABLE_REASON.NONE);
                newCreature.persistentEffectList.Add(card.GetCardText());
                AddedEffect(card.GetCardText());
                newCreature.FireUpdateBuffStatus();
            }

            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_ReplaceTargetUnitWithDiscardedUnit(this);
        }
    }
}
