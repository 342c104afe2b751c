/*
 * Once per game, fills each empty target node that is not a stronghold with a new creature of the
 * caster's class. Each new creature belongs to the caster, has no abilities or effects, and takes
 * a copy of the caster's persistent stats with strength 1, no damage and exhaustion set.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_SpawnAround : Ability
    {
        public Ability_SpawnAround(Card owner)
            : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
            nEffect = new NodeEffect();
            nEffect.nodeEffect = new NodeStats();
        }
        public Ability_SpawnAround(Ability_SpawnAround c) : base(c) { }

        /// <summary>
        /// This counter is shared by all instances and gives card IDs from 50000 upward, one per
        /// spawned creature.
        /// </summary>
        static int ID_COUNTER = 50000;

        public override bool ActivateNodeAbility(List<Node> targetObjects)
        {
            // The pre-activation hook runs before the once-per-game check, so it also runs when
            // the method returns false.
            BeforeAbilityActivation(null);
            if (usedThisGame) return false;
            usedThisGame = true;

            // Values other than strength, damage and exhaustion, such as stamina, come from the
            // caster's persistent stats.
            CreatureStats newStat = (card as Creature).GetPersistentStats().MakeCopy();

            newStat.strength = 1;
            newStat.damageTaken = 0;
            newStat.exhausted = true;

            foreach (Node n in targetObjects)
            {
                if (n.Card != null || n is Stronghold)
                    continue;

                Creature newCreature = new Creature(CardManager.GetCopyOfCard(card.CardClass) as Creature);
                newCreature.NewOwner(card.Owner);
                newCreature.OriginalOwner = card.Owner;
                newCreature.Game = card.Game;

                newCreature.CardID = ID_COUNTER;
                ID_COUNTER++;

                card.Game.PlayController.DeployCreature(newCreature, n, card.Owner, Customization.DEPLOYABLE_REASON.NONE);

                // Clearing and replacing happen after deployment, so they overwrite whatever the
                // deploy set up.
                newCreature.ClearAllAbilitiesAndEffects();
                newCreature.GetPersistentStats().ApplyReplacing(newStat, false);
            }

            AfterAbilityActivation();

            return true;
        }

        public override object Clone()
        {
            return new Ability_SpawnAround(this);
        }
    }
}
