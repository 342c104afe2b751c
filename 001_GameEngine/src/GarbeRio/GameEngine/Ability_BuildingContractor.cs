/*
 * Implements an ability that adds 1 to the owner's deployDeviceAdjacentBuildingContractor player
 * stat each time it activates. The effect is built once in the constructor and applied additively
 * to the owner's PlayerStats, whatever targets are passed.
 */
using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Building Contractor Ability. When deployed, your Node Capture Device 
    /// requirement is reduced by 1 in the next Nodes deployed to.
    /// </summary>
    public class Ability_BuildingContractor : Ability
    {
        public Ability_BuildingContractor(Card owner)
            :
            base(owner)
        {
            pEffect = new PlayerEffect();
            pEffect.pEffect = new PlayerStats();
            // The value is fixed at 1 here, so each activation adds 1 more to the stat.
            pEffect.pEffect.deployDeviceAdjacentBuildingContractor = 1;
        }

        public Ability_BuildingContractor(Ability_BuildingContractor c)
            :
            base(c)
        {

        }

        public override bool ActivateCreatureAbility(System.Collections.Generic.List<Creature> targetObjects)
        {
            BeforeAbilityActivation(targetObjects);

            Player p = card.Game.PlayerWithID(card.Owner);
            // The change lands on the owner's PlayerStats even though the method receives creature
            // targets.
            p.PlayerStats.ApplyAdditive(pEffect.pEffect, false);

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_BuildingContractor(this);
        }
    }
}
