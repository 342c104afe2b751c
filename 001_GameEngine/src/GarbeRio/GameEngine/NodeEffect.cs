/*
 * Places an effect on board nodes and takes it off again. ApplyNodeEffect picks the nodes by area,
 * registers this effect with each, and does extra work per node for effect IDs 1 and 4.
 * RemoveNodeEffect walks the same remembered list, unregisters, mirrors that work, then forgets
 * the list. Apply must come before remove, since removal only reaches the nodes stored by the
 * latest apply calls. Notifications for ID 4 go through one static event shared by all instances.
 */
using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class NodeEffect : IComparable
	{
		public enum AREA
		{
			SINGLE_NODE = 1,
			ADJACENT = 2,
			ALL = 3
		}

		public enum NODE_EFFECT_TYPE
		{
			ADDITIVE = 1,
			REPLACE = 2
		}

		public enum TARGET
		{
			FRIENDLIES = 1,
			ENEMIES = 2
		}

		public int nodeEffectID;
		public int creatureEffectID;
		public AREA area;
		public CreatureStats creatureEffect;
		public bool applyCreatureEffectOnce;
		public bool isPersistentCreatureEffect;
		public bool onlyDeployedCreature;
		public bool forceExhaustDeployedCreature;
		public NodeStats nodeEffect;
		public NODE_EFFECT_TYPE type;
		public TARGET? neLimitedTo;
		public TARGET? ceLimitedTo;
		public GameConstants.Faction? limitedToFaction;
		private Card effectParent;
		public bool onlyEmptyNodes;

		public static int effigyOfMorenaEffect = 13;
		public static int frequencyTransmitterEffect = 14;
		public static int inertiaWellEffect = 15;
		public static int diplomatEffect = 16;
		public static int buildingContractor = 17;

		/// <summary>
		/// Starts as an empty delegate so it can be invoked without a null check even when nobody
		/// has subscribed.
		/// </summary>
		private static System.Action<Node, bool> nodeEffectTriggered = delegate { };

		public static event System.Action<Node, bool> NodeEffectTriggered
		{
			// Synchronized on a static accessor locks on the type, so concurrent subscribe and
			// unsubscribe calls do not lose each other's handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				nodeEffectTriggered = (System.Action<Node, bool>)System.Delegate.Combine(nodeEffectTriggered, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				nodeEffectTriggered = (System.Action<Node, bool>)System.Delegate.Remove(nodeEffectTriggered, value);
			}
		}

		public Card EffectParent
		{
			get { return this.effectParent; }
			set { this.effectParent = value; }
		}

		/// <summary>
		/// SINGLE_NODE appends to this list, while ADJACENT and ALL replace it with the grid's
		/// list; RemoveNodeEffect starts it again empty.
		/// </summary>
		private List<Node> affectedNodes = new List<Node>(8);

		public NodeEffect()
		{

		}

		/// <summary>
		/// Stats are copied through MakeCopy when present. affectedNodes is not copied, so the new
		/// effect starts with an empty list and cannot remove what the source applied.
		/// </summary>
		public NodeEffect(NodeEffect c)
		{
			nodeEffectID = c.nodeEffectID;
			area = c.area;

			if (c.creatureEffect != null)
				creatureEffect = c.creatureEffect.MakeCopy();

			if (c.nodeEffect != null)
				nodeEffect = c.nodeEffect.MakeCopy();

			type = c.type;

			neLimitedTo = c.neLimitedTo;
			ceLimitedTo = c.ceLimitedTo;
			limitedToFaction = c.limitedToFaction;
			effectParent = c.effectParent;
			onlyEmptyNodes = c.onlyEmptyNodes;
			applyCreatureEffectOnce = c.applyCreatureEffectOnce;
			isPersistentCreatureEffect = c.isPersistentCreatureEffect;
			onlyDeployedCreature = c.onlyDeployedCreature;
			forceExhaustDeployedCreature = c.forceExhaustDeployedCreature;
		}

		public void SwapOwner()
		{
			if (this.creatureEffect != null)
				this.creatureEffect.SwapOwner();
			if (this.nodeEffect != null)
				this.nodeEffect.SwapOwner();
		}

		public void ApplyNodeEffect(Node node)
		{
			// An area that was never set holds 0, which matches no case and throws
			// NotImplementedException.
			switch (area)
			{
				case NodeEffect.AREA.SINGLE_NODE:
					affectedNodes.Add(node);
					break;

				case NodeEffect.AREA.ADJACENT:
					affectedNodes = node.Grid.AdjacentNodesTo(node, false);
					break;

				case NodeEffect.AREA.ALL:
					affectedNodes = node.Grid.GetAllNodes();
					break;

				default:
					throw new NotImplementedException();
			}

			foreach (Node adjNode in affectedNodes)
			{
				adjNode.AddEffect(this);

				// For ID 1, a card that is not an AI copy, has 0 movement points and is not a
				// device gets card 4's text added as a persistent effect. Any other card has
				// persistent effect 4 removed. This runs after AddEffect, and chains are updated
				// either way.
				if (nodeEffectID == 1)
				{
					if (adjNode.Card != null && !adjNode.Card.AI_COPY)
					{
						if (adjNode.Card.GetActiveStats().movementPoints == 0 && !adjNode.Card.IsDevice)
						{
							adjNode.Card.persistentEffectList.Add(CardManager.GetCopyOfCard(4).GetCardText());
							adjNode.Card.FireUpdateBuffStatus();
						}
						else
						{
							adjNode.Card.FindAndRemovePersistentEffect(4);
							adjNode.Card.FireUpdateBuffStatus();
						}

						adjNode.Card.UpdateChains();
					}
				}
				else if (this.nodeEffectID == 4)
				{
					// The continue skips only the notification, because AddEffect has already run
					// for the stronghold.
					if (adjNode is Stronghold)
						continue;
					if (AIExtensions.OkToFireEvents())
						nodeEffectTriggered(adjNode, true);
				}
			}
		}

		public void RemoveNodeEffect()
		{
			foreach (Node adjNode in affectedNodes)
			{
				adjNode.RemoveEffect(this);

				if (nodeEffectID == 1)
				{
					if (adjNode.Card != null && !adjNode.Card.AI_COPY)
					{
						if (adjNode.Card.GetActiveStats().movementPoints == 0 && !adjNode.Card.IsDevice)
						{
							adjNode.Card.persistentEffectList.Add(CardManager.GetCopyOfCard(4).GetCardText());
							adjNode.Card.FireUpdateBuffStatus();
						}
						else
						{
							adjNode.Card.FindAndRemovePersistentEffect(4);
							adjNode.Card.FireUpdateBuffStatus();
						}

						adjNode.Card.UpdateChains();
					}
				}
				else if (this.nodeEffectID == 4)
				{
					// As on apply, strongholds never raise the notification.
					if (adjNode is Stronghold)
						continue;
					List<NodeEffect> effects = adjNode.DynNodeEffects;
					// The false notification goes out only when no ID-4 effect is still listed on
					// the node. With two overlapping ID-4 effects, removing the first stays silent
					// and removing the second fires.
					if (effects.Find(x => x.nodeEffectID == 4) == null && AIExtensions.OkToFireEvents())
						nodeEffectTriggered(adjNode, false);
				}
			}
			// A new list is assigned rather than calling Clear, so a list handed over by the grid
			// is never emptied.
			affectedNodes = new List<Node>(8);
		}

		public int CompareTo(object x)
		{
			return this.type - (x as NodeEffect).type;
		}
	}
}
