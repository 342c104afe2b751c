/*
 * A factory that turns an ability id into a new Ability object. It creates one throwaway Spell as
 * the owner argument and builds the matching Ability_ class around it. None and any value that no
 * case names return null, so callers must check the result. Each call returns a new instance, so
 * two cards asking for the same id do not share effect state.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
    public static class HardcodedAbilities
    {
        /// <summary>
        /// Values are assigned by position from None = 0. Inserting or reordering entries changes
        /// the number of every entry after it, which matters wherever these ids are stored or sent
        /// as integers.
        /// </summary>
        public enum idHardcodedAbility { None, ResourcesToPower, Trephination, StealResources, RaidingParty, SacrificeGainResources,
            ReturnToOwnersHand, DestroyForResources, RemoveAbilitiesAndEffects, Ability_Clone, MoveExhausted, Mimic, DoubleLocationResources,
            DoubleLocationDomination, RemoveAbilities, ResourceForOwnerOfDestroyed, DestroyIfDamaged, AnimatedPortal,
            MoveUnitToConqueredNode, MoveFriendlyUnitToAdjacentNode, IllusionaryDragon, DeployToConqueredNode, ChangeAbilityResourceCost,
            ReplaceTargetUnitWithDiscardedUnit, AvatarOfOsiris, Rakshasa, MasterYuMing, Dismissal, CreatureFromDiscard, ActionFromDiscard,
            ErrandChemist, PowerToDeployed, DrawCardForWeak, Bloodseeker, CardForResources, LunarEclipse, ReturnToHand, Reborn, MoveWithPower,
            ResourceForTiles, Fionog, Doppelganger, Impostor, Bies, AttackTakingNoDamage, ConsumeForPower, RemoveOrDrawCard, ManOfTheCrowd,
            HarbingerOfDoom, BuildingContractor, BlastCourier, NomadEscort, Astrologer, OsirisDevotee, DestroyDamaged,
            VrilFieldGenerator, UnderworldsClaim, SpawnAround
        };

        /// <summary>
        /// Each case returns at once, so no case falls through to another, and the switch has no
        /// default branch.
        /// </summary>
        public static Ability GetAbilityWithID(idHardcodedAbility id) {

            // One new Spell is created on every call, even for None, and passed as owner to
            // whichever ability is built.
            Card n = new Spell(); // This is for inference

            switch (id) {

                case idHardcodedAbility.ResourcesToPower:
                    return new Ability_ResourcesToPower( n );

                case idHardcodedAbility.Trephination:
                    return new Ability_Trephination(n);

                case idHardcodedAbility.StealResources:
                    return new Ability_StealResources(n);

                case idHardcodedAbility.RaidingParty:
                    return new Ability_RaidingParty(n);

                case idHardcodedAbility.SacrificeGainResources:
                    // The enum name says Gain while the class built is
                    // Ability_SacrificeGetResources.
                    return new Ability_SacrificeGetResources(n);

                case idHardcodedAbility.ReturnToOwnersHand:
                    return new Ability_ReturnToOwnersHand(n);

                case idHardcodedAbility.DestroyForResources:
                    return new Ability_DestroyForResources(n);

                case idHardcodedAbility.RemoveAbilitiesAndEffects:
                    return new Ability_RemoveAbilitiesAndEffects(n);

                // This enum entry keeps the Ability_ prefix, unlike its neighbours, and builds
                // Ability_Clone.
                case idHardcodedAbility.Ability_Clone:
                    return new Ability_Clone(n);

                // From here on the cases follow the same one-id-to-one-class pattern, written
                // without blank lines between them.
                case idHardcodedAbility.MoveExhausted:
                    return new Ability_MoveExhausted( n );
                case idHardcodedAbility.Mimic:
                    return new Ability_Mimic( n );
                case idHardcodedAbility.DoubleLocationResources:
                    return new Ability_DoubleLocationResources( n );
                case idHardcodedAbility.DoubleLocationDomination:
                    return new Ability_DoubleLocationDomination( n );
                case idHardcodedAbility.RemoveAbilities:
                    return new Ability_RemoveAbilities( n );
                case idHardcodedAbility.ResourceForOwnerOfDestroyed:
                    return new Ability_ResourceForOwnerOfDestroyed( n );
                case idHardcodedAbility.DestroyIfDamaged:
                    return new Ability_DestroyIfDamaged( n );
                case idHardcodedAbility.AnimatedPortal:
                    return new Ability_AnimatedPortal( n );
                case idHardcodedAbility.MoveUnitToConqueredNode:
                    return new Ability_MoveUnitToConqueredNode( n );
                case idHardcodedAbility.MoveFriendlyUnitToAdjacentNode:
                    return new Ability_MoveFriendlyUnitToAdjacentNode( n );
                case idHardcodedAbility.IllusionaryDragon:
                    return new Ability_IllusionaryDragon( n );
                case idHardcodedAbility.DeployToConqueredNode:
                    return new Ability_DeployToConqueredNode( n );
                case idHardcodedAbility.ChangeAbilityResourceCost:
                    return new Ability_ChangeAbilityResourceCost( n );
                case idHardcodedAbility.ReplaceTargetUnitWithDiscardedUnit:
                    return new Ability_ReplaceTargetUnitWithDiscardedUnit( n );
                case idHardcodedAbility.AvatarOfOsiris:
                    return new Ability_AvatarOfOsiris( n );
                case idHardcodedAbility.Rakshasa:
                    return new Ability_Rakshasa( n );
                case idHardcodedAbility.MasterYuMing:
                    return new Ability_MasterYuMing( n );
                case idHardcodedAbility.Dismissal:
                    return new Ability_Dismissal( n );
                case idHardcodedAbility.CreatureFromDiscard:
                    return new Ability_CreatureFromDiscard( n );
                case idHardcodedAbility.ActionFromDiscard:
                    return new Ability_ActionFromDiscard( n );
                case idHardcodedAbility.ErrandChemist:
                    return new Ability_ErrandChemist( n );
                case idHardcodedAbility.PowerToDeployed:
                    return new Ability_PowerToDeployed( n );
                case idHardcodedAbility.DrawCardForWeak:
                    return new Ability_DrawCardForWeak( n );
                case idHardcodedAbility.Bloodseeker:
                    return new Ability_Bloodseeker( n );
                case idHardcodedAbility.CardForResources:
                    return new Ability_CardForResources( n );
                case idHardcodedAbility.LunarEclipse:
                    return new Ability_LunarEclipse( n );
                case idHardcodedAbility.ReturnToHand:
                    return new Ability_ReturnToHand( n );
                case idHardcodedAbility.Reborn:
                    return new Ability_Reborn( n );
                case idHardcodedAbility.MoveWithPower:
                    return new Ability_MoveWithPower( n );
                case idHardcodedAbility.ResourceForTiles:
                    return new Ability_ResourceForTiles( n );
                case idHardcodedAbility.Fionog:
                    return new Ability_Fionog( n );
                case idHardcodedAbility.Doppelganger:
                    return new Ability_Doppelganger( n );
                case idHardcodedAbility.Impostor:
                    return new Ability_Impostor( n );
                case idHardcodedAbility.Bies:
                    return new Ability_Bies( n );
                case idHardcodedAbility.AttackTakingNoDamage:
                    return new Ability_AttackTakingNoDamage( n );
                case idHardcodedAbility.ConsumeForPower:
                    return new Ability_ConsumeForPower( n );
                case idHardcodedAbility.RemoveOrDrawCard:
                    return new Ability_RemoveOrDrawCard( n );
                case idHardcodedAbility.ManOfTheCrowd:
                    return new Ability_ManOfTheCrowd( n );
                case idHardcodedAbility.HarbingerOfDoom:
                    return new Ability_HarbingerOfDoom( n );
                case idHardcodedAbility.BuildingContractor:
                    return new Ability_BuildingContractor( n );
                case idHardcodedAbility.BlastCourier:
                    return new Ability_BlastCourier( n );
                case idHardcodedAbility.NomadEscort:
                    return new Ability_NomadEscort( n );
                case idHardcodedAbility.Astrologer:
                    return new Ability_Astrologer( n );
                case idHardcodedAbility.DestroyDamaged:
                    return new Ability_DestroyDamaged( n );
                case idHardcodedAbility.OsirisDevotee:
                    return new Ability_OsirisDevotee( n );
                // Builds the ability that deals one damage to its own creature and two to each
                // other target.
                case idHardcodedAbility.VrilFieldGenerator:
                    return new Ability_VrilFieldGenerator( n );
                // This builds Ability_UnderworldsClaim. Ability_UnderworldsClaimTriggered, the
                // end-of-turn variant, has no id in this enum.
                case idHardcodedAbility.UnderworldsClaim:
                    return new Ability_UnderworldsClaim( n );
                case idHardcodedAbility.SpawnAround:
                    return new Ability_SpawnAround ( n );
            }

            // Reached for None and for any integer cast to the enum that matches no named entry.
            return null;
        }
    }
}
