/*
 * Holds a creature's combat and rule stats as nullable fields, where null means "not set", so one
 * instance can be a creature's live stats or an effect that carries only the fields it changes.
 * ApplyReplacing overwrites the set fields, and ApplyAdditive sums the numeric ones and overwrites
 * the flags. Both report strength, power, damage and healing changes to the owning Creature when
 * one is attached. Defaults or ClearSpecialAbilities reset values, and Defaults should run before
 * any additive effect, because C# arithmetic on a null int? gives null and the summed field would
 * stay unset.
 */
using System;


using UnityEngine;

using GarbeRio.GameEngine;

namespace GarbeRio.GameEngine {
    public class CreatureStats {
        /// <summary>
        /// Owner that receives GotStrength, GotPower, TookDamage, WasHealed and
        /// HaveEffectsAbsorbDamage calls from the Apply methods; while it is null those calls are
        /// skipped and only the fields change.
        /// </summary>
        private Creature creature;

        public int? movementPoints;
        public int? movementPointsUsed;

        public int? strength;

        public int? damageTaken;							// always >= 0
        public int? stamina;								// always >= 0

        public int? toughness;								// cannot decrease below 0 (replaced with 0)
                                                            // cannot increase above 1 (replaced with 1)

        public int? attackBonus;
        public int? defenseBonus;

        /// <summary>
        /// While this is above zero, StrikePower returns 0 whatever strength and attackBonus hold;
        /// Power ignores it.
        /// </summary>
        public int? cannotDealDamageForTurns;

        public int? destroyedEndOfTurn;
        public bool? removeWhenDestroyed;

        public bool? exhausted;

        public bool? canConquer;
        public bool? canAttack;
        public bool? canUseAbility;
        public bool? alwaysDestroys;
        public bool? actsFirstWhenAttacking;
        public bool? actsLastWhenAttacking;
        public bool? actsFirstWhenDefending;
        public bool? actsLastWhenDefending;
        public bool? canMoveWhileDamaged;
        public bool? mustAttackAdjacentEnemy;

        public bool? canBeTargeted;
        public bool? canReceiveEffects;
        public bool? canBeTargetedBySpells;

        public int? drawCardsWhenDestroyed;

        public bool? takesNoDamageWhenAttacking;
        public bool? takesNoDamageWhenDefending;
        public bool? takesNoDamageWhenExhausted;
        public bool? takesNoDamageFromExhausted;

        /// <summary>
        /// Is not nullable, so the Apply methods treat NORMAL as "no change" instead of null.
        /// </summary>
        public PERSISTENT_STATUS pStatus;

        public enum PERSISTENT_STATUS {
            NORMAL,
            LUNAR_ECLIPSE,
            FOUL_OASIS,
        }

        /// <summary>
        /// Leaves every nullable field null and the owner unset. MakeCopy uses it and attaches the
        /// owner afterwards with SetCreature.
        /// </summary>
        public CreatureStats() {
        }

        /// <summary>
        /// Attaches the owner at construction; the stat fields still stay null until Defaults or an
        /// Apply call fills them.
        /// </summary>
        public CreatureStats(Creature owner) {
            this.creature = owner;
        }

        public void SwapOwner() {
        }

        /// <summary>
        /// Only card class 154 changes anything, setting FOUL_OASIS; any other class leaves pStatus
        /// as it was.
        /// </summary>
        public void PreventConquerEffect(Card card) {
            switch (card.CardClass) {
                case 154:
                    pStatus = PERSISTENT_STATUS.FOUL_OASIS;
                    break;
            }
        }

        /// <summary>
        /// Builds the copy by replacing onto an empty instance with realEffect false, so every
        /// non-null field is carried over and the owner gets no notifications. The copy points at
        /// the same Creature object, not a copy of it.
        /// </summary>
        public CreatureStats MakeCopy() {
            CreatureStats copyStats = new CreatureStats();
            copyStats.SetCreature(creature);
            copyStats.ApplyReplacing(this, false);
            return copyStats;
        }

        public void SetCreature(Creature c) {
            this.creature = c;
        }

        /// <summary>
        /// Attack value used for striking: strength plus attackBonus, with null read as 0, e.g.
        /// strength 3 and attackBonus 2 give 5. It returns 0 while cannotDealDamageForTurns is
        /// above 0.
        /// </summary>
        public int StrikePower() {
            if (cannotDealDamageForTurns != null && cannotDealDamageForTurns > 0) {
                return 0;
            }

            return (strength != null ? (int)strength : 0) + (attackBonus != null ? (int)attackBonus : 0);
        }

        /// <summary>
        /// Same sum as StrikePower but without the cannotDealDamageForTurns check, and never null
        /// despite its int? type.
        /// </summary>
        public int? Power {
            get {
                return (strength != null ? (int)strength : 0)
                      + (attackBonus != null ? (int)attackBonus : 0);
            }
        }

        /// <summary>
        /// Resets movement, stamina, toughness, bonuses and the ability, targeting and
        /// damage-immunity flags to their Defaults values. Strength, damageTaken,
        /// movementPointsUsed, exhausted, destroyedEndOfTurn and removeWhenDestroyed keep their
        /// current values.
        /// </summary>
        public void ClearSpecialAbilities() {
            movementPoints = 1;
            stamina = 0;
            toughness = 0;
            attackBonus = 0;
            defenseBonus = 0;
            drawCardsWhenDestroyed = 0;
            cannotDealDamageForTurns = 0;
            canConquer = true;
            canAttack = true;
            canUseAbility = true;
            alwaysDestroys = false;
            actsFirstWhenAttacking = false;
            actsLastWhenAttacking = false;
            actsFirstWhenDefending = false;
            actsLastWhenDefending = false;
            canMoveWhileDamaged = true;
            mustAttackAdjacentEnemy = false;

            canBeTargeted = true;
            canBeTargetedBySpells = true;
            canReceiveEffects = true;

            takesNoDamageWhenAttacking = false;
            takesNoDamageWhenDefending = false;
            takesNoDamageWhenExhausted = false;
            takesNoDamageFromExhausted = false;

            pStatus = PERSISTENT_STATUS.NORMAL;
        }

        /// <summary>
        /// Overwrites each field that is set in newData and leaves the others as they are. With
        /// realEffect true and an owner attached, strength, damage and attackBonus changes are
        /// reported as differences from the old values. MaintainLimits is not called here.
        /// </summary>
        public void ApplyReplacing(CreatureStats newData, bool realEffect) {

            int oldValue, application, oldDamage, newDamage;

            // Compares exact runtime types, so passing an instance of a type derived from
            // CreatureStats throws even though the parameter type accepts it.
            if (this.GetType() != newData.GetType()) {
                throw new InvalidOperationException("Wrong type of EffectVariables applied to Creature.");
            }

            CreatureStats newStats = newData;

            if (newStats.movementPoints != null) {
                movementPoints = newStats.movementPoints;
            }

            if (newStats.movementPointsUsed != null) {
                movementPointsUsed = newStats.movementPointsUsed;
            }

            // Reports only the change, e.g. strength 2 replaced by 5 calls GotStrength(3), and a
            // change of 0 sends nothing.
            if (newStats.strength != null) {
                oldValue = strength ?? 0;
                strength = newStats.strength;
                application = (strength ?? 0) - oldValue;
                if (application != 0 && creature != null) {
                    if (realEffect) {
                        creature.GotStrength(application);
                    }
                }
            }

            // The sign of the change picks the call: damage 1 replaced by 4 calls TookDamage(3),
            // and 4 replaced by 1 calls WasHealed(3). Equal values send nothing.
            if (newStats.damageTaken != null) {
                oldDamage = damageTaken ?? 0;
                damageTaken = newStats.damageTaken;

                newDamage = (damageTaken ?? 0) - oldDamage;

                if (creature != null) {
                    if (realEffect) {
                        if (newDamage > 0) {
                            creature.TookDamage(newDamage);
                        }

                        if (newDamage < 0) {
                            creature.WasHealed(-newDamage);
                        }
                    }
                }
            }

            if (newStats.removeWhenDestroyed != null) {
                removeWhenDestroyed = newStats.removeWhenDestroyed;
            }

            if (newStats.destroyedEndOfTurn != null) {
                destroyedEndOfTurn = newStats.destroyedEndOfTurn;
            }

            if (newStats.stamina != null) {
                stamina = newStats.stamina;
            }

            if (newStats.toughness != null) {
                toughness = newStats.toughness;
            }

            if (newStats.attackBonus != null) {
                // The cast cannot throw because this branch requires a value. The previous bonus
                // counts as 0 when unset, and GotPower is called even when the difference is 0.
                int powerGained = (int)newStats.attackBonus - (attackBonus ?? 0);
                attackBonus = newStats.attackBonus;
                if (creature != null) {
                    if (realEffect) {
                        // Reports the difference from the old bonus.
                        creature.GotPower(powerGained);
                    }
                }
            }

            if (newStats.defenseBonus != null) {
                defenseBonus = newStats.defenseBonus;
            }

            if (newStats.exhausted != null) {
                exhausted = newStats.exhausted;
            }

            if (newStats.canConquer != null) {
                canConquer = newStats.canConquer;
            }

            if (newStats.canAttack != null) {
                canAttack = newStats.canAttack;
            }

            if (newStats.canUseAbility != null) {
                canUseAbility = newStats.canUseAbility;
            }

            if (newStats.alwaysDestroys != null) {
                alwaysDestroys = newStats.alwaysDestroys;
            }

            if (newStats.actsFirstWhenAttacking != null) {
                actsFirstWhenAttacking = newStats.actsFirstWhenAttacking;
            }

            if (newStats.actsLastWhenAttacking != null) {
                actsLastWhenAttacking = newStats.actsLastWhenAttacking;
            }

            if (newStats.actsFirstWhenDefending != null) {
                actsFirstWhenDefending = newStats.actsFirstWhenDefending;
            }

            if (newStats.actsLastWhenDefending != null) {
                actsLastWhenDefending = newStats.actsLastWhenDefending;
            }

            if (newStats.canMoveWhileDamaged != null) {
                canMoveWhileDamaged = newStats.canMoveWhileDamaged;
            }

            if (newStats.mustAttackAdjacentEnemy != null) {
                mustAttackAdjacentEnemy = newStats.mustAttackAdjacentEnemy;
            }

            if (newStats.canBeTargeted != null) {
                canBeTargeted = newStats.canBeTargeted;
            }

            if (newStats.canBeTargetedBySpells != null) {
                canBeTargetedBySpells = newStats.canBeTargetedBySpells;
            }

            if (newStats.canReceiveEffects != null) {
                canReceiveEffects = newStats.canReceiveEffects;
            }

            if (newStats.cannotDealDamageForTurns != null) {
                cannotDealDamageForTurns = newStats.cannotDealDamageForTurns;
            }

            if (newStats.drawCardsWhenDestroyed != null) {
                drawCardsWhenDestroyed = newStats.drawCardsWhenDestroyed;
            }

            if (newStats.takesNoDamageWhenAttacking != null) {
                takesNoDamageWhenAttacking = newStats.takesNoDamageWhenAttacking;
            }
            if (newStats.takesNoDamageWhenDefending != null) {
                takesNoDamageWhenDefending = newStats.takesNoDamageWhenDefending;
            }
            if (newStats.takesNoDamageWhenExhausted != null) {
                takesNoDamageWhenExhausted = newStats.takesNoDamageWhenExhausted;
            }
            if (newStats.takesNoDamageFromExhausted != null) {
                takesNoDamageFromExhausted = newStats.takesNoDamageFromExhausted;
            }

            // A NORMAL value in newData never overwrites, so this method cannot reset a status
            // back to NORMAL; Defaults and ClearSpecialAbilities do that.
            if (newStats.pStatus != PERSISTENT_STATUS.NORMAL) {
                pStatus = newStats.pStatus;
            }
        }

        /// <summary>
        /// Adds the numeric fields of newData to this instance and overwrites the flag fields.
        /// Toughness is applied to incoming damage, and the limits are clamped at the end. The
        /// GotStrength, GotPower and WasHealed notifications ignore realEffect; only the damage
        /// notifications depend on it.
        /// </summary>
        public void ApplyAdditive(CreatureStats newData, bool realEffect) {

            int oldDamage, oldValue;
            int newDamage;
            int absorption;

            if (this.GetType() != newData.GetType()) {
                throw new InvalidOperationException();
            }

            CreatureStats newStats = newData;

            if (newStats.movementPointsUsed != null) {
                // Lifted addition: if this field is null the sum stays null, so the instance must
                // have been initialised first.
                movementPointsUsed = movementPointsUsed + newStats.movementPointsUsed;
            }

            if (newStats.movementPoints != null) {
                movementPoints = movementPoints + newStats.movementPoints;
            }

            // Strength is only added while the creature survives the damage in this same effect,
            // taken before toughness. Example: strength 3, stamina 1, toughness 0, damage taken 2,
            // incoming 2 gives 4 < 4, which is false, so strength is unchanged. A null strength or
            // damageTaken also makes the comparison false.
            if (newStats.strength != null) {

                if (damageTaken + (newStats.damageTaken ?? 0) < strength + (stamina ?? 0) + (toughness ?? 0)) {
                    oldValue = strength ?? 0;
                    strength = strength + newStats.strength;
                    newDamage = (strength ?? 0) - oldValue;
                    if (newDamage != 0 && creature != null) {
                        creature.GotStrength(newDamage);
                    }
                }
            }

            if (newStats.damageTaken != null) {

                // Regular damage.
                oldDamage = newStats.damageTaken ?? 0;

                // Toughness is taken off each positive hit and the result is floored at 0.
                // Example: a hit of 3 with toughness 1 adds 2, and a hit of 1 with toughness 1
                // adds 0. Zero or negative amounts pass through unchanged and can lower
                // damageTaken.
                if (oldDamage > 0) {
                    // Apply toughness.
                    oldDamage = oldDamage - (toughness ?? 0);
                    if (oldDamage < 0) {
                        oldDamage = 0;
                    }
                }

                damageTaken = damageTaken + oldDamage;

                if (creature != null) {
                    // HaveEffectsAbsorbDamage is called before TookDamage, both with the amount
                    // after toughness; nothing is sent when that amount is 0.
                    if (realEffect && oldDamage > 0) {
                        absorption = 0;
                        creature.HaveEffectsAbsorbDamage(oldDamage, out absorption);
                        creature.TookDamage(oldDamage);
                    }
                }
            }
            
            // Any rise in stamina is reported as healing by the size of the rise, e.g. 1 to 3
            // calls WasHealed(2). A drop sends nothing, and a null current stamina stays null.
            if (newStats.stamina != null) {

                oldValue = this.stamina ?? 0;

                stamina = stamina + newStats.stamina;

                newDamage = (stamina ?? 0) - oldValue;
                if (newDamage > 0 && creature != null) {
                    creature.WasHealed(newDamage);
                }
            }

            if (newStats.destroyedEndOfTurn != null) {
                if (destroyedEndOfTurn == null) {
                    destroyedEndOfTurn = 0;
                }
                destroyedEndOfTurn = newStats.destroyedEndOfTurn;
            }

            if (newStats.removeWhenDestroyed != null) {
                removeWhenDestroyed = newStats.removeWhenDestroyed;
            }

            if (newStats.toughness != null) {
                // Summed before MaintainLimits clamps it to the 0–1 range, e.g. 1 plus 1 ends as
                // 1.
                toughness = toughness + newStats.toughness;
            }

            if (newStats.attackBonus != null) {
                // Summed like the other numeric fields, but the owner is told the raw added amount
                // instead of a difference.
                attackBonus = attackBonus + newStats.attackBonus;
                // Unlike ApplyReplacing, this runs even when realEffect is false.
                if (creature != null)
                    creature.GotPower((int)newStats.attackBonus);
            }

            if (newStats.defenseBonus != null) {
                // Overwritten rather than summed, the same as in ApplyReplacing.
                defenseBonus = newStats.defenseBonus;
            }

            if (newStats.exhausted != null) {
                exhausted = newStats.exhausted;

                // Clearing exhaustion also resets the movement already spent for the turn to 0;
                // setting it to true leaves movementPointsUsed alone.
                if (newStats.exhausted == false) {
                    movementPointsUsed = 0;
                }
            }

            if (newStats.canConquer != null) {
                canConquer = newStats.canConquer;
            }

            if (newStats.canAttack != null) {
                canAttack = newStats.canAttack;
            }

            if (newStats.canUseAbility != null) {
                canUseAbility = newStats.canUseAbility;
            }

            if (newStats.alwaysDestroys != null) {
                alwaysDestroys = newStats.alwaysDestroys;
            }

            if (newStats.actsFirstWhenAttacking != null) {
                actsFirstWhenAttacking = newStats.actsFirstWhenAttacking;
            }

            if (newStats.actsLastWhenAttacking != null) {
                actsLastWhenAttacking = newStats.actsLastWhenAttacking;
            }

            if (newStats.actsFirstWhenDefending != null) {
                actsFirstWhenDefending = newStats.actsFirstWhenDefending;
            }

            if (newStats.actsLastWhenDefending != null) {
                actsLastWhenDefending = newStats.actsLastWhenDefending;
            }

            if (newStats.canMoveWhileDamaged != null) {
                canMoveWhileDamaged = newStats.canMoveWhileDamaged;
            }

            if (newStats.mustAttackAdjacentEnemy != null) {
                mustAttackAdjacentEnemy = newStats.mustAttackAdjacentEnemy;
            }

            if (newStats.canBeTargeted != null) {
                canBeTargeted = newStats.canBeTargeted;
            }

            if (newStats.canReceiveEffects != null) {
                canReceiveEffects = newStats.canReceiveEffects;
            }

            if (newStats.canBeTargetedBySpells != null) {
                canBeTargetedBySpells = newStats.canBeTargetedBySpells;
            }

            if (newStats.cannotDealDamageForTurns != null) {
                cannotDealDamageForTurns = newStats.cannotDealDamageForTurns;
            }

            if (newStats.drawCardsWhenDestroyed != null) {
                // Unlike the other sums, a null current count is read as 0, so this field
                // accumulates even on an uninitialised instance.
                drawCardsWhenDestroyed = (drawCardsWhenDestroyed ?? 0) + newStats.drawCardsWhenDestroyed;
            }

            if (newStats.takesNoDamageWhenAttacking != null) {
                takesNoDamageWhenAttacking = newStats.takesNoDamageWhenAttacking;
            }
            if (newStats.takesNoDamageWhenDefending != null) {
                takesNoDamageWhenDefending = newStats.takesNoDamageWhenDefending;
            }
            if (newStats.takesNoDamageWhenExhausted != null) {
                takesNoDamageWhenExhausted = newStats.takesNoDamageWhenExhausted;
            }
            if (newStats.takesNoDamageFromExhausted != null) {
                takesNoDamageFromExhausted = newStats.takesNoDamageFromExhausted;
            }

            if (newStats.pStatus != PERSISTENT_STATUS.NORMAL) {
                pStatus = newStats.pStatus;
            }

            // Runs last so that clamping sees every sum made above.
            MaintainLimits();
        }

        /// <summary>
        /// Floors the numeric stats at 0 and keeps toughness within 0 to 1. Null fields stay null.
        /// ApplyAdditive is its only caller.
        /// </summary>
        private void MaintainLimits() {

            if (damageTaken != null && damageTaken < 0) {
                damageTaken = 0;
            }
            if (movementPoints != null && movementPoints < 0) {
                movementPoints = 0;
            }
            if (movementPointsUsed != null && movementPointsUsed < 0) {
                movementPointsUsed = 0;
            }
            if (strength != null && strength < 0) {
                strength = 0;
            }
            if (stamina != null && stamina < 0) {
                stamina = 0;
            }
            if (toughness != null && toughness < 0) {
                toughness = 0;
            }
            if (toughness != null && toughness > 1) {
                toughness = 1;
            }
            if (damageTaken != null && damageTaken < 0) {
                damageTaken = 0;
            }
        }

        /// <summary>
        /// Sets the baseline values of a fresh creature. cannotDealDamageForTurns,
        /// destroyedEndOfTurn and removeWhenDestroyed are not set here and stay null on a new
        /// instance.
        /// </summary>
        public void Defaults() {
            movementPoints = 1;
            movementPointsUsed = 0;
            strength = 1;
            damageTaken = 0;
            stamina = 0;
            toughness = 0;
            attackBonus = 0;
            defenseBonus = 0;
            drawCardsWhenDestroyed = 0;
            exhausted = false;
            canConquer = true;
            canAttack = true;
            canUseAbility = true;
            alwaysDestroys = false;
            actsFirstWhenAttacking = false;
            actsLastWhenAttacking = false;
            actsFirstWhenDefending = false;
            actsLastWhenDefending = false;
            canMoveWhileDamaged = true;
            mustAttackAdjacentEnemy = false;

            canBeTargeted = true;
            canReceiveEffects = true;
            canBeTargetedBySpells = true;

            takesNoDamageWhenAttacking = false;
            takesNoDamageWhenDefending = false;
            takesNoDamageWhenExhausted = false;
            takesNoDamageFromExhausted = false;

            pStatus = PERSISTENT_STATUS.NORMAL;
        }

        public override string ToString() {
            return string.Empty;
        }
    }
}
