/*
 * Each board location keeps two sets of stats. The persistent stats change only through ability
 * effects. The current stats are rebuilt from the persistent ones and then have the dynamic
 * effects applied on top. Changes to the card, the effects or the abilities set a dirty flag, and
 * GetActiveStats checks it and rebuilds lazily through RefreshEffects and ApplyEffect. The player
 * effects attached to the node yield resources, domination and card draws, but only for the player
 * that Customization reports as the node's owner. Static events announce card arrival, card
 * departure and owner changes whenever AIExtensions.OkToFireEvents allows.
 */
namespace GarbeRio.GameEngine
{
	// Node is a card location and maintains state for the node.
	// NOTE: Nodes are created once and are never deletable or creatable
    using System.Collections.Generic;
    using System;

    public class Node
    {
        public enum NodeOwner
        {
            P1 = 1,
            P2 = 2,
            NEUTRAL = 3
        };
        
        /// <summary>
        /// Set to true only by the copy constructor when it is asked for an AI copy.
        /// </summary>
        public bool AI_COPY = false;
		
		private NodeGrid grid = null;
        /// <summary>
        /// Filled only by the copy constructor, which copies each entry of the source node's list.
        /// </summary>
        private List<NodeEffect> origNodeEffects = new List<NodeEffect>();
        /// <summary>
        /// Per-node rewards. Each entry is copied with the PlayerEffect copy constructor, so this
        /// node never holds the caller's instances.
        /// </summary>
        private List<PlayerEffect> origPlayerEffects = new List<PlayerEffect>();

        //Node modifiers from constant objects (Ex: The Plaza)
        protected List<NodeEffect> dynNodeEffects = new List<NodeEffect>();

        /// <summary>
        /// Base stats. ApplyAbilityEffect writes here, so those changes survive every refresh.
        /// </summary>
        private NodeStats persistentData = null; //Contains stats for this node
        /// <summary>
        /// Rebuilt from persistentData by RefreshEffects and ResetActiveStats, so anything written
        /// here lasts only until the next rebuild.
        /// </summary>
        private NodeStats currentData = null; //These are the stats that effects actually use

		private Creature creatureCard = null; //Reference to the card on the node

        public bool visited;

        /// <summary>
        /// Starts true so that the first GetActiveStats call applies the dynamic effects.
        /// </summary>
        private bool needsUpdate = true;

        /// <summary>
        /// Each event starts with an empty handler, so invoking it with no subscribers does not
        /// throw a NullReferenceException.
        /// </summary>
        public static event Action<Card, Node> CardPlayedOnNodeEvent = (Card a, Node b) => { };
        public static event Action<Card, Node> CardLeftNodeEvent = (Card a, Node b) => { };
        public static event Action<Node> NodeChangedOwnerEvent = (Node a) => { };

        /// <summary>
        /// persistentData gets its back-reference to this node before currentData is copied from
        /// it.
        /// </summary>
        public Node(NodeStats data, List<PlayerEffect> playerEffects = null)
        {
            persistentData = data.MakeCopy();
            persistentData.node = this;
            currentData = persistentData.MakeCopy();

            if (playerEffects != null)
            {
                foreach (PlayerEffect a in playerEffects)
                {
                    origPlayerEffects.Add(new PlayerEffect(a));
                }
            }
        }

        /// <summary>
        /// Passes a null game. The game is dereferenced only in the AI branch, so null is
        /// acceptable here.
        /// </summary>
        public Node(Node copy)
            : this(copy, null, false)
        {
        }

        /// <summary>
        /// An AI copy takes its grid from game.Grid and keeps the source's current stats, effects
        /// included, but leaves the creature empty for NodeGrid.CopyGridNodesFrom to fill. A plain
        /// copy shares the source's creature reference and resets the current stats to the
        /// persistent ones. Neither branch copies dynNodeEffects.
        /// </summary>
        public Node(Node copy, Game game, bool AI_copy)
        {
            persistentData = copy.persistentData.MakeCopy();
            persistentData.node = this;

            if (AI_copy)
            {
                AI_COPY = true;
                this.grid = game.Grid;
                currentData = copy.currentData.MakeCopy();
                currentData.node = this;
            }
            else
            {
                this.creatureCard = copy.creatureCard;
                currentData = persistentData.MakeCopy();
            }

            foreach (PlayerEffect a in copy.origPlayerEffects)
            {
                origPlayerEffects.Add(new PlayerEffect(a));
            }

            foreach (NodeEffect a in copy.origNodeEffects)
            {
                origNodeEffects.Add(new NodeEffect(a));
            }
        }

        /// <summary>
        /// The returned object is the live currentData, not a copy.
        /// </summary>
        public NodeStats GetActiveStats()
        {
            if (needsUpdate)
            {
                RefreshEffects();
            }

            return currentData;
        }

        /// <summary>
        /// Leaves needsUpdate untouched. If the flag is false, the next GetActiveStats returns
        /// these effect-free stats.
        /// </summary>
        public void ResetActiveStats()
        {
            currentData = persistentData.MakeCopy();
        }

        public NodeStats GetPersistentStats()
        {
            return persistentData;
        }

		/// <summary>
		/// The events fire before the field changes, so handlers still read the previous occupant
		/// through Card. When OkToFireEvents is false, the card is swapped without marking the node
		/// for update.
		/// </summary>
		public Creature Card  {
			get { return this.creatureCard; }
			set {
                if (AIExtensions.OkToFireEvents())
                {
                    if (value != null)
                    {
                        CardPlayedOnNodeEvent(value, this);
                        this.NeedsUpdate = true;
                    }
                    else
                    {
                        CardLeftNodeEvent(this.creatureCard, this);
                        this.NeedsUpdate = true;
                    }
                }
                
                this.creatureCard = value;
			}
		}

        /// <summary>
        /// Exposes the live list, so edits made through it do not set NeedsUpdate.
        /// </summary>
        public List<NodeEffect> DynNodeEffects
        {
			get { return this.dynNodeEffects; }
		}

        public NodeGrid Grid
        {
			get { return this.grid; }
			set { this.grid = value; }
		}
		
        public void AddEffect(NodeEffect effect)
        {
            this.dynNodeEffects.Add(effect);
            
            this.NeedsUpdate = true;
        }

        public void RemoveEffect(NodeEffect effect)
        {
            this.dynNodeEffects.Remove(effect);

            this.NeedsUpdate = true;
        }

        /// <summary>
        /// The list is sorted with NodeEffect's default ordering and then applied from the last
        /// index to the first. ApplyEffect can remove the effect it is applying, and walking
        /// backwards keeps the earlier indices valid. For example, with three effects, removing the
        /// one at index 2 still leaves indices 1 and 0 pointing at unvisited items.
        /// </summary>
        public void RefreshEffects()
        {
            currentData = persistentData.MakeCopy();
			
            if (this.creatureCard != null) {
                // The creature's stats are refreshed before any node effect adds to them, so
                // creature effects do not pile up across refreshes.
                this.creatureCard.RefreshActiveStats();
            }
			
			this.dynNodeEffects.Sort();
			
            for(int i = this.dynNodeEffects.Count - 1; i >= 0; i--)
			{
                NodeEffect ne = this.dynNodeEffects[i];
				ApplyEffect(ne);
            }
            
            // Cleared last, which also discards the NeedsUpdate = true set by any RemoveEffect
            // call made during the loop.
            this.needsUpdate = false;
        }

		public bool NeedsUpdate {
			get { return this.needsUpdate; }
			set { this.needsUpdate = value; }
		}
		
        protected virtual void ApplyEffect(NodeEffect ne)
        {
			// An effect limited to empty nodes is skipped entirely while a creature stands here.
			if (ne.onlyEmptyNodes && (this.Card != null))
			{
				return;
			}
		
            if (ne.type == NodeEffect.NODE_EFFECT_TYPE.ADDITIVE)
            {
                if (ne.nodeEffect != null)
                {
					// A node effect targets friendlies or enemies by comparing the source card's
					// owner with the node's persistent owner. A null limit applies it regardless
					// of owner.
					if ((ne.neLimitedTo == NodeEffect.TARGET.FRIENDLIES && ne.EffectParent.Owner == (Player.PLAYER_ID)Customization.NodePersistentOwner(this)) || 
					    (ne.neLimitedTo == NodeEffect.TARGET.ENEMIES && ne.EffectParent.Owner != (Player.PLAYER_ID)Customization.NodePersistentOwner(this)) || 
					    (ne.neLimitedTo == null)) 
					{
						currentData.ApplyAdditive(ne.nodeEffect);
					}
                }

                if (ne.creatureEffect != null && creatureCard != null)
                {
					// For creature effects, the target check compares the creature's owner with
					// the source card's owner.
					if ((ne.ceLimitedTo == NodeEffect.TARGET.FRIENDLIES && creatureCard.Owner == ne.EffectParent.Owner) || 
					    (ne.ceLimitedTo == NodeEffect.TARGET.ENEMIES && creatureCard.Owner != ne.EffectParent.Owner) || 
					    (ne.ceLimitedTo == null)) 
					{
					    // If the effect is flagged for deployed creatures only, it applies only
					    // when WasDeployed is true.
					    if (!ne.onlyDeployedCreature || (ne.onlyDeployedCreature && creatureCard.WasDeployed))
					    {
	                        if (ne.EffectParent != null)
	                        {
	                            creatureCard.persistentEffectList.Add(ne.EffectParent.GetCardText());
	                        }

	                        // Persistent creature effects go through the ability path. Others go
	                        // through the ordinary effect path.
	                        if (ne.isPersistentCreatureEffect)
	                            creatureCard.ApplyAbilityEffectAdditive(ne.creatureEffect);
	                        else
	                            creatureCard.ApplyEffectAdditive(ne.creatureEffect);
					    }
						
                        // Removal depends only on the target check passing. It happens even when
                        // the deployed-only test blocked the application.
                        if (ne.applyCreatureEffectOnce)
                        {
                            this.RemoveEffect(ne);
                        }
					}
                }
            }
            else if (ne.type == NodeEffect.NODE_EFFECT_TYPE.REPLACE)
            {
                // Same targeting rules as the additive branch, but the stats are replaced rather
                // than added.
                if (ne.nodeEffect != null)
                {
					if ((ne.neLimitedTo == NodeEffect.TARGET.FRIENDLIES && ne.EffectParent.Owner == (Player.PLAYER_ID)Customization.NodePersistentOwner(this)) || 
					    (ne.neLimitedTo == NodeEffect.TARGET.ENEMIES && ne.EffectParent.Owner != (Player.PLAYER_ID)Customization.NodePersistentOwner(this)) || 
					    (ne.neLimitedTo == null)) 
					{
						currentData.ApplyReplacing(ne.nodeEffect);
					}
                }

                if (ne.creatureEffect != null && creatureCard != null)
                {
					if ((ne.ceLimitedTo == NodeEffect.TARGET.FRIENDLIES && creatureCard.Owner == ne.EffectParent.Owner) || 
					    (ne.ceLimitedTo == NodeEffect.TARGET.ENEMIES && creatureCard.Owner != ne.EffectParent.Owner) || 
					    (ne.ceLimitedTo == null)) 
					{
					    if (!ne.onlyDeployedCreature || (ne.onlyDeployedCreature && creatureCard.WasDeployed))
					    {
	                        if (ne.EffectParent != null)
	                        {
	                            creatureCard.persistentEffectList.Add(ne.EffectParent.GetCardText());
	                        }

							if (ne.isPersistentCreatureEffect)
								creatureCard.ApplyAbilityEffectReplacing(ne.creatureEffect, false);
							else
	                        	creatureCard.ApplyEffectReplacing(ne.creatureEffect);
	                    }

                        if (ne.applyCreatureEffectOnce)
                        {
                            this.RemoveEffect(ne);
                        }
					}
                }
            }
            else
            {
                // Any effect type other than ADDITIVE and REPLACE aborts the refresh.
                throw new NotImplementedException("Unknown effect type.");
            }
        }

        /// <summary>
        /// Writes to persistentData, so the change outlasts every RefreshEffects call. Any type
        /// other than ADDITIVE and REPLACE changes nothing but still marks the node for update.
        /// </summary>
        public virtual void ApplyAbilityEffect(NodeEffect ne)
        {
            if (ne.type == NodeEffect.NODE_EFFECT_TYPE.ADDITIVE)
            {
                persistentData.ApplyAdditive(ne.nodeEffect);
            }
            else if (ne.type == NodeEffect.NODE_EFFECT_TYPE.REPLACE)
            {
                persistentData.ApplyReplacing(ne.nodeEffect);
            }

            this.NeedsUpdate = true;
        }

        /// <summary>
        /// Customization.NodeOwner can return null, and a null owner never equals the player's id,
        /// so ownerless nodes return early.
        /// </summary>
        public void ApplyPlayerEffectsForPlayer(Game game, Player player)
        {
            NodeOwner? nodeOwner = Customization.NodeOwner(this);

            // Neutral or ownerless nodes pay nothing.
            if ((NodeOwner)player.PlayerID != nodeOwner)
            {
                return;
            }

            if (origPlayerEffects.Count == 0)
            {
                return;
            }

            foreach (PlayerEffect pe in origPlayerEffects)
            {
                // An entry with drawCards above zero only draws. Its pEffect is skipped.
                if (pe.drawCards > 0)
                {
                    // The cast cannot see null here, because the owner check above already matched
                    // a player.
                    Player.PLAYER_ID drawForPlayer = (Player.PLAYER_ID) nodeOwner;
                    game.PlayController.DrawCards(drawForPlayer, pe.drawCards, true, true);
                }
                else if (pe.pEffect != null)
                {
                    player.ApplyPlayerEffect(pe, this);
                }
            }
        }

        /// <summary>
        /// A non-owner gets 0. An owner gets the sum of all resource entries.
        /// </summary>
        public int GetResourceForPlayer(Player.PLAYER_ID PlayerID)
        {
            if (Customization.NodeOwner(this) != (NodeOwner)PlayerID)
            {
                return 0;
            }

            int resources = 0;
            foreach (PlayerEffect pe in origPlayerEffects)
            {
                // A draw-only entry without a pEffect counts 0. For example, entries with resources
                // 2, null and 1 give 3.
                resources += (pe.pEffect == null || pe.pEffect.resources == null ? 0 : pe.pEffect.resources.Value);
            }
            
            return resources;
        }

        public int GetDominationForPlayer(Player.PLAYER_ID PlayerID)
        {
            if (Customization.NodeOwner(this) != (NodeOwner)PlayerID)
            {
                return 0;
            }

            int domination = 0;
            foreach (PlayerEffect pe in origPlayerEffects)
            {
                // A missing pEffect or domination value counts as 0, the same as for resources.
                domination += (pe.pEffect == null || pe.pEffect.domination == null ? 0 : pe.pEffect.domination.Value);
            }
            
            return domination;
        }

        public void NotifyOwnerChanged()
        {
            if (AIExtensions.OkToFireEvents())
            {
                NodeChangedOwnerEvent(this);
            }
        }

        /// <summary>
        /// Calls GetActiveStats, so printing a dirty node triggers a refresh as a side effect.
        /// </summary>
        public override string ToString() {
            string output = string.Empty;
            if (this.Card != null)
            {
                output += this.Card.DebugName + "\n";
            }

            output += "Persistent info: \n" + persistentData.ToString();
            output += "\n\n";
            output += "Active info: \n" + GetActiveStats().ToString();
            output += "\n\n";

            output += "Number of active effects: " + dynNodeEffects.Count;
            output += "\n";
            return output;
        }
    }
}
