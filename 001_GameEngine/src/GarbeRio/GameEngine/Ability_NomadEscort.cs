/*
 * Swaps the board positions of the ability's own creature and one other creature with the same
 * owner, then exhausts both and resets their used movement points. Targets are checked before
 * BeforeAbilityActivation runs, so a rejected swap returns false without the activation hooks
 * firing. The move notifications come last, once both creatures sit on their new nodes.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_NomadEscort : Ability
    {
        public Ability_NomadEscort(Card owner) : base(owner) { }
        public Ability_NomadEscort(Ability_NomadEscort c) : base(c) { }

        public override object Clone()
        {
            return new Ability_NomadEscort(this);
        }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            if (targetObjects == null || targetObjects.Count != 1)
                return false;
            if (targetObjects[0] == card)
                return false;

            Creature owner = card as Creature;
            Creature target = targetObjects[0];

            // Both nodes are captured before either HostNode is reassigned, so the swap uses the
            // positions as they were at the start.
            Node hostNode = owner.HostNode;
            Node targetNode = target.HostNode;

            if (owner.Owner != target.Owner)
                return false;

            BeforeAbilityActivation(targetObjects);

            if (card is Spell && this.trigger == null)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            target.HostNode = hostNode;
            owner.HostNode = targetNode;
            target.HostNode = hostNode;

            // Each creature's persistent stats are edited on the object returned here and written
            // back with ApplyEffectReplacing, owner first and then target.
            CreatureStats stats = owner.GetPersistentStats();
            stats.exhausted = true;
            stats.movementPointsUsed = 0;
            owner.ApplyEffectReplacing(stats);

            CreatureStats targetStats = target.GetPersistentStats();
            targetStats.exhausted = true;
            targetStats.movementPointsUsed = 0;
            target.ApplyEffectReplacing(targetStats);

            Customization.CreatureMovedToNode(card.Game, owner, owner.HostNode);
            Customization.CreatureMovedToNode(target.Game, target, target.HostNode);

            AfterAbilityActivation();
            return true;
        }
    }
}
