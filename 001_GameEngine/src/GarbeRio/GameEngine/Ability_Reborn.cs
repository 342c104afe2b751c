/*
 * Once per game, brings a target creature back by deploying a new creature of its class on its
 * owner's stronghold, as long as no undestroyed card occupies that stronghold. The new creature
 * keeps only this card's text as a persistent effect, then gets cEffect and, for some classes, a
 * class change. If the stronghold is occupied, the ability's own card is reset, marked destroyed
 * and put in the graveyard of the target's owner. True is returned either way.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_Reborn : Ability
    {
        public Ability_Reborn(Card owner)
            : base(owner)
        {
        }
        public Ability_Reborn(Ability_Reborn c)
            : base(c)
        {
        }

        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            bool cardResurrected = false;
            // usedThisGame is set only after a resurrection succeeds, so a blocked attempt leaves
            // the ability usable.
            if (usedThisGame) return false;
            if (targetObjects[0] == null)
                return false;

            BeforeAbilityActivation(targetObjects);
            Creature targetCreature = targetObjects[0];
            Player owner = card.Game.PlayerWithID(targetCreature.Owner);
            // The stronghold picked is the one whose active controlledBy equals the target owner's
            // player ID.
            Node stronghold = card.Game.Grid.GetAllNodes().Find(n => n is Stronghold && (int?)n.GetActiveStats().controlledBy == (int)owner.PlayerID);

            if (stronghold.Card == null || stronghold.Card.IsDestroyed)
            {
                // The new creature takes this card's ID and owner, while OriginalOwner is copied
                // from the target.
                Creature newCreature = CardManager.GetCopyOfCard(targetCreature.Game, targetCreature.CardClass, card.CardID, card.Owner) as Creature;
                newCreature.ClearAllAbilities();
                newCreature.persistentEffectList.Clear();
                newCreature.persistentEffectList.Add(card.GetCardText());
                newCreature.Game = targetCreature.Game;
                newCreature.OriginalOwner = targetCreature.OriginalOwner;

                // When the target still sits on the stronghold, IsDestroyed is set false while it
                // is taken off the node, then set true again, which frees the node for the deploy
                // below.
                if (targetCreature.HostNode == stronghold)
                {
                    targetCreature.IsDestroyed = false;
                    targetCreature.HostNode = null;
                    targetCreature.IsDestroyed = true;
                }
                targetCreature.Game.PlayController.DeployCreature(newCreature, stronghold, owner.PlayerID, Customization.DEPLOYABLE_REASON.NONE);

                if (cEffect != null)
                {
                    // For class 178 the effect becomes a replacing one with strength 5; since
                    // cEffect is a field, the change stays on this ability.
                    if (Card.AreSameClass(newCreature.OriginalCardClass, 178)) //Lazarus
                    {
                        cEffect.type = CreatureEffect.TYPE.REPLACE;
                        cEffect.effect.strength = 5;
                    }

                    if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
                    {
                        newCreature.ApplyAbilityEffectAdditive(cEffect.effect);
                    }
                    else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
                    {
                        newCreature.ApplyAbilityEffectReplacing(cEffect.effect);
                    }
                }
                // For classes 91, 24 and 178 the class becomes 174 without events, but only when
                // no earlier class-change reason is recorded.
                if (Card.AreSameClass(newCreature.OriginalCardClass, 91) || Card.AreSameClass(newCreature.OriginalCardClass, 24) || Card.AreSameClass(newCreature.OriginalCardClass, 178))  //Doppelganger
                {
                    if (newCreature.reasonForClassChange == Card.ClassChangeReason.UNKNOWN)
                    {
                        newCreature.reasonForClassChange = Card.ClassChangeReason.DOPPELGANGER;
                        newCreature.SetCardClassWithoutEvents(174);
                    }
                }

                stronghold.GetActiveStats();
                cardResurrected = true;
                usedThisGame = true;
            }

            // This path runs only when the stronghold was occupied, so the ability's own card goes
            // to the graveyard instead.
            if (!cardResurrected)
            {
                card.ResetCardToOriginalState();
                card.IsDestroyed = true;
                owner.AddCardToGraveyard(card);
            }

            AfterAbilityActivation();
            return true;
        }

        public override object Clone()
        {
            return new Ability_Reborn(this);
        }
    }
}
