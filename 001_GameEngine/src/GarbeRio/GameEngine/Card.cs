/*
 * Models one playable card: its identity, costs, text keys, owner and the abilities attached to
 * it, which it clones, re-binds and fires. Copies are built through the copy constructor, which
 * deep-clones abilities so that each points back at its new card; AI copies also carry over
 * ability usage. Destruction resets any changed class back to the original, runs explosive
 * triggers, skips the graveyard for reborn cards and raises a static event. Identity and hashing
 * use the card ID alone. Ordering goes by cost, then spells after non-spells, then class and
 * loyalty data.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using UnityEngine;
namespace GarbeRio.GameEngine
{
    public abstract class Card : System.IComparable
    {
        /// <summary>
        /// Records why a card's current class differs from its original one; nothing in this type
        /// reads it, and the copy constructor does not carry it over.
        /// </summary>
        public enum ClassChangeReason : int
        {
            UNKNOWN = 0,
            CLONE = 1,
            MIMIC = 2,
            DOPPELGANGER = 3,
            RAKSHASA = 4
        }
        public bool AI_COPY = false;
        private int cardClass;
        private bool isElite;
        /// <summary>
        /// Class the card had before any change; Destroyed and AddedToGraveyard restore CardClass
        /// from it.
        /// </summary>
        private int originalCardClass;
        public ClassChangeReason reasonForClassChange;
        private int cardID;
        private int resourceCost;
        private int loyaltyCost;
        protected int rarity;
        protected int abilityEstimate;
        /// <summary>
        /// Current controller, changed only through NewOwner so that abilities are swapped along
        /// with it.
        /// </summary>
        protected Player.PLAYER_ID owner;
        /// <summary>
        /// Owner whose graveyard receives the card, which can differ from the current owner.
        /// </summary>
        protected Player.PLAYER_ID originalOwner;
        private string name;
        private int nameKey;
        private string description;
        private int descriptionKey;
        protected Game game;
        protected bool destroyed = false;
        protected bool isPartOfPromoted = false;
        private List<Ability> triggeredAbilities = new List<Ability>();
        private Ability ability;
        private GameConstants.Faction faction;
        #region Events
        /// <summary>
        /// Static, so one subscriber list is shared by every card instance.
        /// </summary>
        public static event System.Action<Card> CardDestroyedEvent = delegate
        {
            // Do nothing to avoid null checks.
        };
        #endregion
        /// <summary>
        /// Cards built this way start owned by P1 until NewOwner moves them.
        /// </summary>
        public Card()
        {
            this.owner = Player.PLAYER_ID.P1;
        }
        public Card(Card c) : this(c, false)
        {
        }
        /// <summary>
        /// Deep-copies abilities but not the game reference, the destroyed flag or
        /// reasonForClassChange, so the copy's Game stays null until it is assigned.
        /// </summary>
        public Card(Card c, bool AI_copy)
        {
            this.AI_COPY = AI_copy;
            this.cardClass = c.cardClass;
            this.originalCardClass = c.originalCardClass;
            this.cardID = c.cardID;
            this.faction = c.faction;
            this.description = c.description;
            this.descriptionKey = c.descriptionKey;
            this.resourceCost = c.resourceCost;
            this.loyaltyCost = c.loyaltyCost;
            this.rarity = c.rarity;
            this.abilityEstimate = c.abilityEstimate;
            this.name = c.name;
            this.isElite = c.isElite;
            this.nameKey = c.nameKey;
            this.isPartOfPromoted = c.isPartOfPromoted;
            CopyAbilitiesFrom(c);
            // Only the main ability gets the AI flag and the used-this-game and used-this-turn
            // state; cloned triggered abilities keep whatever Clone gave them.
            if (AI_copy && this.ability != null)
            {
                this.ability.AI_COPY = AI_copy;
                this.ability.usedThisGame = c.ability.usedThisGame;
                this.ability.usedThisTurn = c.ability.usedThisTurn;
            }
            this.owner = c.owner;
            this.originalOwner = c.originalOwner;
        }
        public bool IsPartOfPromoted
        {
            get
            {
                return isPartOfPromoted;
            }
            set
            {
                isPartOfPromoted = value;
            }
        }
        public Game Game
        {
            get
            {
                return game;
            }
            set
            {
                game = value;
            }
        }
        public Player.PLAYER_ID Owner
        {
            get
            {
                return owner;
            }
        }
        public Player.PLAYER_ID OriginalOwner
        {
            get
            {
                return originalOwner;
            }
            set
            {
                originalOwner = value;
            }
        }
        public string DebugName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public int NameKey
        {
            get
            {
                return nameKey;
            }
            set
            {
                nameKey = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        public int DescriptionKey
        {
            get
            {
                return descriptionKey;
            }
            set
            {
                descriptionKey = value;
            }
        }
        /// <summary>
        /// Looks up text by the current CardClass, so a card whose class has changed shows the new
        /// class's text.
        /// </summary>
        public CardManager.JsonCard GetCardText()
        {
            return CardManager.GetCardText(this.CardClass);
        }
        /// <summary>
        /// Each clone is re-pointed at this card so activations act on it rather than the source.
        /// Triggered abilities are appended to the existing list without clearing it, so calling
        /// this twice on the same card duplicates them.
        /// </summary>
        public virtual void CopyAbilitiesFrom(Card card)
        {
            if (card.ability != null)
            {
                this.ability = card.Ability.Clone() as Ability;
                this.ability.card = this;
            }
            foreach (Ability a in card.triggeredAbilities)
            {
                Ability b = a.Clone() as Ability;
                b.card = this;
                AddTriggeredAbility(b);
            }
        }
        public void AddTriggeredAbility(Ability ability)
        {
            this.triggeredAbilities.Add(ability);
        }
        /// <summary>
        /// Drops both the main ability and every triggered one, while ClearAllPassiveAbilities
        /// keeps the main ability.
        /// </summary>
        public virtual void ClearAllAbilities()
        {
            this.ability = null;
            this.triggeredAbilities.Clear();
        }
        public virtual void ClearAllPassiveAbilities()
        {
            this.triggeredAbilities.Clear();
        }
        public virtual void ClearAllAbilitiesAndEffects()
        {
            ClearAllAbilities();
        }
        /// <summary>
        /// Joins translated descriptions, main ability first and then triggered ones in list order,
        /// each followed by a space; a positive dominationGain adds a fixed suffix. A card with no
        /// abilities returns an empty string.
        /// </summary>
        public virtual string GetAbilityDescriptions()
        {
            string abilityDescriptions = string.Empty;
            if (this.ability != null)
            {
                abilityDescriptions = Translations.GetString(this.ability.descriptionKey) + " ";
            }
            foreach (Ability a in this.triggeredAbilities)
            {
                abilityDescriptions = abilityDescriptions + Translations.GetString(a.descriptionKey) + " ";
            }
            if (this.Ability != null && this.Ability.dominationGain > 0)
            {
                abilityDescriptions += "+2@ ";
            }
            return abilityDescriptions;
        }
        /// <summary>
        /// Returns keys in the same order as GetAbilityDescriptions, with the literal 2 appended
        /// under the same dominationGain condition.
        /// </summary>
        public virtual System.Collections.Generic.List<int> GetAbilityDescriptionTranslationKeys()
        {
            System.Collections.Generic.List<int> abilityDescriptions = new System.Collections.Generic.List<int>();
            if (this.ability != null)
            {
                abilityDescriptions.Add(this.ability.descriptionKey);
            }
            foreach (Ability a in this.triggeredAbilities)
            {
                abilityDescriptions.Add(a.descriptionKey);
            }
            if (this.Ability != null && this.Ability.dominationGain > 0)
            {
                abilityDescriptions.Add(2);
            }
            return abilityDescriptions;
        }
        public int LoyaltyCost
        {
            get
            {
                return loyaltyCost;
            }
            set
            {
                loyaltyCost = value;
            }
        }
        public bool IsElite
        {
            get
            {
                return isElite;
            }
            set
            {
                isElite = value;
            }
        }
        public int ResourceCost
        {
            get
            {
                return resourceCost;
            }
            set
            {
                resourceCost = value;
            }
        }
        public int Rarity
        {
            get
            {
                return rarity;
            }
            set
            {
                rarity = value;
            }
        }
        public int AI_AbilityEstimate
        {
            get
            {
                return abilityEstimate;
            }
            set
            {
                abilityEstimate = value;
            }
        }
        /// <summary>
        /// The base class throws here, so anything that reads Rating, including ToString, needs a
        /// subclass that overrides it.
        /// </summary>
        public virtual int Rating
        {
            get
            {
                throw new System.NotImplementedException("must use overridden methods in Spell and Creature class instead.");
            }
        }

        /// <summary>
        /// Is the card destroyed or dead.
        /// </summary>
        public bool IsDestroyed
        {
            get
            {
                return destroyed;
            }
            set
            {
                destroyed = value;
            }
        }
        /// <summary>
        /// Setting the same owner again does nothing, so abilities are swapped only on a real
        /// change of controller.
        /// </summary>
        public virtual void NewOwner(Player.PLAYER_ID newOwner)
        {
            if (owner != newOwner)
            {
                owner = newOwner;
                
                if (ability != null)
                {
                    ability.SwapOwner();
                }
                foreach (Ability a in this.triggeredAbilities)
                {
                    a.SwapOwner();
                }
            }
        }
        /// <summary>
        /// A destroyed card fires only the DESTROYED trigger, unless its class matches SOUL_WARD or
        /// LETHALITY under AreSameClass, in which case every trigger still fires. Matching
        /// abilities run in list order.
        /// </summary>
        public virtual void Trigger(GameConstants.Trigger trigger)
        {
            if (destroyed && trigger != GameConstants.Trigger.DESTROYED && !Card.AreSameClass(this.cardClass, (int)CardConstants.ClassID.SOUL_WARD) && !Card.AreSameClass(this.cardClass, (int)CardConstants.ClassID.LETHALITY))
            {
                return;
            }
            foreach (Ability a in this.triggeredAbilities)
            {
                if (a.trigger != null && a.trigger == trigger)
                {
                    a.Activate();

                    if (a is Ability_Doppelganger)
                    {
                        // quit triggering the rest of the triggers. Card references could have changed due to the implementation of doppelganger.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Runs once: a second call returns at once, so explosions and the event cannot repeat. The
        /// class is reset before abilities are checked, and the triggered-ability list is scanned
        /// after that reset.
        /// </summary>
        public virtual void Destroyed()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            CardClass = OriginalCardClass;
            bool isReborn = false;
            if (this.triggeredAbilities != null)
            {
                foreach (Ability a in this.triggeredAbilities)
                {
                    // Any Reborn ability in the list keeps the card out of the graveyard, but the
                    // scan carries on so that explosive abilities still go off.
                    if (a is Ability_Reborn)
                    {
                        isReborn = true;
                    }
                    if(a.abilityID == (int)CardConstants.AbilityID.ABILITY_TRIGGER_EXPLOSIVE)
                    {
                        a.TriggerExplosion();
                    }
                }
            }
            if (!isReborn)
            {
                AddToGraveyard();
            }
            // The event fires whether or not the card went to the graveyard, but only when
            // AIExtensions.OkToFireEvents allows it.
            if(AIExtensions.OkToFireEvents()) CardDestroyedEvent(this);
        }
        public virtual void AddToGraveyard()
        {
            // Uses originalOwner, so a card taken by the opponent still ends up in its original
            // owner's graveyard.
            game.PlayerWithID(originalOwner).AddToGraveyard(this);
        }
        /// <summary>
        /// Marks the card destroyed and restores its class, like Destroyed, but fires no explosion,
        /// graveyard move or event; it does nothing if the card is already destroyed.
        /// </summary>
        public virtual void AddedToGraveyard()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            CardClass = OriginalCardClass;
        }

        /// <summary>
        /// Only clears the flag; the class was already restored when the card was destroyed.
        /// </summary>
        public virtual void Revived()
        {
            if (destroyed)
            {
                destroyed = false;
            }
        }
        /// <summary>
        /// The base class always allows activation; subclasses can override this to refuse it.
        /// </summary>
        public virtual bool PrepareForAbilityActivation()
        {
            return true;
        }
        public int CardID
        {
            get
            {
                return cardID;
            }
            set
            {
                cardID = value;
            }
        }
        public virtual int CardClass
        {
            get
            {
                return cardClass;
            }
            set
            {
                cardClass = value;
            }
        }
        public int OriginalCardClass
        {
            get
            {
                return originalCardClass;
            }
            set
            {
                originalCardClass = value;
            }
        }
        public Ability Ability
        {
            get
            {
                return ability;
            }
            set
            {
                ability = value;
            }
        }
        /// <summary>
        /// Returns only the first triggered ability, or null when there are none.
        /// </summary>
        public Ability TriggeredAbility
        {
            get
            {
                if (this.triggeredAbilities != null && this.triggeredAbilities.Count > 0)
                {
                    return this.triggeredAbilities[0];
                }
                return null;
            }
        }
        /// <summary>
        /// Hands out the live list, so any change a caller makes affects this card's triggers.
        /// </summary>
        public List<Ability> GetTriggeredAbilities
        {
            get
            {
                return triggeredAbilities;
            }
        }
        public GameConstants.Faction Faction
        {
            get
            {
                return this.faction;
            }
            set
            {
                this.faction = value;
            }
        }
        /// <summary>
        /// Two cards with the same ID are equal even when they are separate objects, such as an AI
        /// copy and its source.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) return true;
            Card castObj = obj as Card;
            if (castObj == null) return false;

            return cardID == castObj.cardID;
        }

        /// <summary>
        /// Matches Equals by hashing only the card ID.
        /// </summary>
        public override int GetHashCode()
        {
            return cardID;
        }
		
        /// <summary>
        /// Equal IDs match at once; otherwise the IDs match when CardManager maps both to the same
        /// normal version.
        /// </summary>
        public static bool AreSameClass(int a, int b)
        {
            if (a == b)
            {
                return true;
            }
            int n1 = CardManager.NormalVersionOf(a);
            int n2 = CardManager.NormalVersionOf(b);
            return n1 == n2;
        }

        /// <summary>
        /// Non-creatures come back unchanged. Creatures come back as a new object built from the
        /// original class, the same ID and the original owner, so callers must replace their
        /// references to the old instance.
        /// </summary>
        public virtual Card ResetCardToOriginalState()
        {
            if (!(this is Creature))
            {
                return this;
            }
            return CardManager.GetCopyOfCard(game, OriginalCardClass, CardID, OriginalOwner);
        }

        /// <summary>
        /// Reads Rating, so this only completes on subclasses that override it.
        /// </summary>
        public override string ToString()
        {
            string desc = "CardID: " + cardID + "\n";
            desc += "CardClass: " + cardClass + " ";
            desc += "OriginalCardClass: " + originalCardClass + " ";
            desc += "Rating: " + Rating + "\n";
            desc += "Owner: " + owner + "\n";
            desc += "OriginalOwner: " + originalOwner + "\n";
            desc += "Name: " + name + "\n";
            desc += "NameKey: " + nameKey + "\n";
            desc += "Description: " + description + "\n";
            desc += "DescriptionKey: " + descriptionKey + "\n";
            return desc;
        }

        public virtual object Clone()
        {
            throw new Exception("Should not be called!");
        }
        #region IComparable Members
        /// <summary>
        /// A null argument sorts before any card, and a non-Card argument throws.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            Card card = obj as Card;
            if (card != null)
            {
                // sort by resource cost first.
                int comparison = ResourceCost.CompareTo(card.ResourceCost);
                if (comparison != 0)
                    return comparison;
                // When costs are equal, spells sort after non-spells: for example, a 3-cost spell
                // against a 3-cost creature returns 1.
                if (this is Spell && !(card is Spell))
                {
                    return 1;
                }
                if (!(this is Spell) && card is Spell)
                {
                    return -1;
                }
                // then by class id
                int normalClassComparison = CardManager.NormalVersionOf(CardClass).CompareTo(CardManager.NormalVersionOf(card.CardClass));
                // Cards that share a normal version are equal unless exactly one of them is elite,
                // which then sorts after the other.
                if (normalClassComparison == 0)
                {
                    // paragon is greatest
                    if (IsElite && !card.IsElite)
                    {
                        return 1;
                    }
                    if (!IsElite && card.IsElite)
                    {
                        return -1;
                    }
                    return 0;
                }
                else // if they're different
                {
                    // Unique cards first by loyalty cost.
                    if (!IsElite && !card.IsElite)
                    {
                        int loyaltyCostComparison = LoyaltyCost.CompareTo(card.LoyaltyCost);
                        if (loyaltyCostComparison != 0)
                            return loyaltyCostComparison;
                    }
                    // Compares the stored normal versions, so elite cards are ordered by their
                    // normal version's loyalty cost. If those costs tie, the normal class IDs
                    // decide the order.
                    Card normalCurrentCard = CardStorage.Instance.GetCard(CardManager.NormalVersionOf(CardClass));
                    Card normalCheckingCard = CardStorage.Instance.GetCard(CardManager.NormalVersionOf(card.CardClass));
                    // sort by loyalty cost
                    int loyaltyComparison = normalCurrentCard.LoyaltyCost.CompareTo(normalCheckingCard.LoyaltyCost);
                    if (loyaltyComparison != 0)
                        return loyaltyComparison;
                        
                    return normalClassComparison;

                }

            }
            throw new ArgumentException("Given object given to compare is not type of Card");
        }
        #endregion
    }
}
