/*
 * Holds node settings as nullable fields, where null means not set, so ApplyReplacing can lay
 * another NodeStats over this one and change only the fields it sets. SwapOwner mirrors the
 * settings between the two players, and MakeCopy gives a field-by-field copy that still points at
 * the same node.
 */
using System;

namespace GarbeRio.GameEngine
{
	public class NodeStats
	{
		public bool? deployableForP1;
		public bool? deployableForP2;
		public bool? deployableForOwner;
		public bool? deployableForOwnerButExhausts;
		public bool? deployableForFree;
		public bool? canTarget;
		public bool? inactive;
		public bool? outOfGame;
		public Node.NodeOwner? controlledBy;
		public NODE_TYPE? type;
		public Node node;

		public enum NODE_TYPE
		{
			STRONGHOLD,
			NORMAL,
			DEPLOY,
			RESOURCE_1,
			RESOURCE_2,
			DOMINATION_1,
			DOMINATION_2,
			CARDS_1,
			CARDS_2,
			ATTACK_POWER_1,
			ATTACK_POWER_2,
			TOUGHNESS_1,
			TOUGHNESS_2
		}

		public NodeStats()
		{
		}

		public void SwapOwner()
		{
			// Only the fields naming P1 or P2 are swapped; deployableForOwner and the other
			// owner-relative flags stay as they are.
			bool? tempDeployableForP1 = this.deployableForP1;
			this.deployableForP1 = this.deployableForP2;
			this.deployableForP2 = tempDeployableForP1;

			// controlledBy P1 becomes P2 and P2 becomes P1, while NEUTRAL and unset are left
			// alone.
			if (controlledBy != null)
			{
				if (controlledBy != Node.NodeOwner.NEUTRAL)
					this.controlledBy = controlledBy == Node.NodeOwner.P1 ? Node.NodeOwner.P2 : Node.NodeOwner.P1;
			}
		}

		public NodeStats MakeCopy()
		{
			NodeStats newNodeStats = new NodeStats();

			newNodeStats.deployableForP1 = deployableForP1;
			newNodeStats.deployableForP2 = deployableForP2;
			newNodeStats.deployableForOwner = deployableForOwner;
			newNodeStats.deployableForOwnerButExhausts = deployableForOwnerButExhausts;
			newNodeStats.deployableForFree = deployableForFree;
			newNodeStats.canTarget = canTarget;
			newNodeStats.inactive = inactive;
			newNodeStats.outOfGame = outOfGame;
			newNodeStats.controlledBy = controlledBy;
			newNodeStats.type = type;
			newNodeStats.node = node;

			return newNodeStats;
		}

		public void ApplyReplacing(NodeStats newData)
		{
			// The runtime types must match exactly, so a subclass instance on either side throws.
			if (GetType() != newData.GetType())
				throw new InvalidOperationException();

			// Null fields in newData leave the current value alone, so an overlay can never reset
			// a field back to unset.
			NodeStats ve = newData;
			if (ve.deployableForP1 != null)
				deployableForP1 = ve.deployableForP1;
			if (ve.deployableForP2 != null)
				deployableForP2 = ve.deployableForP2;
			if (ve.deployableForOwner != null)
				deployableForOwner = ve.deployableForOwner;
			if (ve.deployableForOwnerButExhausts != null)
				deployableForOwnerButExhausts = ve.deployableForOwnerButExhausts;
			if (ve.deployableForFree != null)
				deployableForFree = ve.deployableForFree;
			if (ve.canTarget != null)
				canTarget = ve.canTarget;
			if (ve.inactive != null)
				inactive = ve.inactive;
			if (ve.outOfGame != null)
				outOfGame = ve.outOfGame;
			if (ve.type != null)
				type = ve.type;
			// Ownership is written, and NotifyOwnerChanged called, only when the value actually
			// changes, and node must be set at that point.
			if (ve.controlledBy != null && controlledBy != ve.controlledBy)
			{
				controlledBy = ve.controlledBy;
				node.NotifyOwnerChanged();
			}
		}

		public void ApplyAdditive(NodeStats newData)
		{
		}

		/// <summary>
		/// Unset values print as nothing after the colon, and type and node are left out.
		/// </summary>
		public override string ToString()
		{
			string toReturn = string.Empty;

			toReturn += "deployableForP1: " + this.deployableForP1 + "\n";
			toReturn += "deployableForP2: " + this.deployableForP2 + "\n";
			toReturn += "deployableForOwner: " + this.deployableForOwner + "\n";
			toReturn += "deployableForOwnerButExhausts: " + this.deployableForOwnerButExhausts + "\n";
			toReturn += "deployableForFree: " + this.deployableForFree + "\n";
			toReturn += "controlled by: " + this.controlledBy + "\n";
			toReturn += "canTarget: " + this.canTarget + "\n";
			toReturn += "inactive: " + this.inactive + "\n";
			toReturn += "outOfGame: " + this.outOfGame + "\n";

			return toReturn;
		}
	}
}
