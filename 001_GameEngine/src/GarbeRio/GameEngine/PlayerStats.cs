/*
 * Holds a player's numeric values as nullable ints, where null means not set. ApplyReplacing
 * overlays the set fields of another instance, and MakeCopy is built on it. ApplyAdditive adds
 * deltas in one of two ways. As a dry run it only reports whether resources or domination would
 * drop below zero; for real it applies them with clamping and resetting of counters.
 */
using System;

namespace GarbeRio.GameEngine
{
	public class PlayerStats
	{
		/// <summary>
		/// MakeCopy does not carry this over, because it starts from an owner-less instance;
		/// MakeAICopy is the path that attaches an owner.
		/// </summary>
		protected Player player;
		public int? resources;
		public int? domination;
		public int? deployAdjacentFriendlies;
		public int? deployDeviceAdjacentBuildingContractor;
		public int? nextCardFree;
		public int? deployUnitsForFree;
		public int? nonOptionalDeployment;

		public PlayerStats()
		{
		}

		public PlayerStats(Player owner)
		{
			this.player = owner;
		}

		public PlayerStats(int aResources, int aDomination, Player owner) : this(owner)
		{
			this.resources = aResources;
			this.domination = aDomination;
		}

		public PlayerStats(int aResources, int aDomination) : this(aResources, aDomination, null)
		{
		}

		public PlayerStats MakeAICopy(Player player)
		{
			PlayerStats copy = MakeCopy();
			copy.player = player;

			return copy;
		}

		public PlayerStats MakeCopy()
		{
			PlayerStats newPlayerStats = new PlayerStats();
			newPlayerStats.ApplyReplacing(this);
			return newPlayerStats;
		}

		public void ApplyReplacing(PlayerStats newData)
		{
			// The types must match exactly, and a null newData throws from GetType.
			if (GetType() != newData.GetType())
				throw new InvalidOperationException("Wrong type of EffectVariables applied to Player.");

			PlayerStats ve = newData;
			if (ve.resources != null)
				this.resources = ve.resources;
			if (ve.domination != null)
				this.domination = ve.domination;
			if (ve.deployAdjacentFriendlies != null)
				this.deployAdjacentFriendlies = ve.deployAdjacentFriendlies;
			if (ve.deployDeviceAdjacentBuildingContractor != null)
				this.deployDeviceAdjacentBuildingContractor = ve.deployDeviceAdjacentBuildingContractor;
			if (ve.nextCardFree != null)
				this.nextCardFree = ve.nextCardFree;
			if (ve.deployUnitsForFree != null)
				this.deployUnitsForFree = ve.deployUnitsForFree;
			if (ve.nonOptionalDeployment != null)
				this.nonOptionalDeployment = ve.nonOptionalDeployment;
		}

		public bool ApplyAdditive(PlayerStats newData, bool test)
		{
			if (GetType() != newData.GetType())
				throw new InvalidOperationException();

			PlayerStats ve = newData;
			// The dry run checks only resources and domination. With the current value unset the
			// sum is null and passes; with resources 3 and a delta of -5 the sum is -2 and the
			// result is false.
			if (test)
			{
				if (ve.resources != null)
				{
					int? toCheck = this.resources + ve.resources;
					if (toCheck != null && toCheck < 0)
						return false;
				}
				if (test)
				{
					if (ve.domination != null)
					{
						int? toCheck = this.domination + ve.domination;

						if (toCheck != null && toCheck < 0)
							return false;
					}
				}
			}
			// A dry run returns here without changing any field.
			if (test)
				return true;
			if (ve.resources != null)
			{
				// An unset value stays unset, since adding to null gives null. A negative result
				// is clamped, so 3 plus -5 ends at 0.
				this.resources = this.resources + ve.resources;
				if (this.resources != null && this.resources < 0)
					this.resources = 0;
			}
			if (ve.domination != null)
			{
				this.domination = this.domination + ve.domination;
				if (this.domination != null && this.domination < 0)
					this.domination = 0;
			}
			if (ve.deployUnitsForFree != null)
			{
				// Counters count from 0 when unset and go back to unset at 0 or below: unset plus
				// 1 gives 1, then 1 plus -1 gives 0 and the counter becomes null.
				this.deployUnitsForFree = (this.deployUnitsForFree ?? 0) + ve.deployUnitsForFree;
				if (this.deployUnitsForFree != null && this.deployUnitsForFree <= 0)
					this.deployUnitsForFree = null;
			}
			if (ve.deployDeviceAdjacentBuildingContractor != null)
			{
				this.deployDeviceAdjacentBuildingContractor = (this.deployDeviceAdjacentBuildingContractor ?? 0) + ve.deployDeviceAdjacentBuildingContractor;
				if (this.deployDeviceAdjacentBuildingContractor != null && this.deployDeviceAdjacentBuildingContractor <= 0)
					this.deployDeviceAdjacentBuildingContractor = null;
			}
			if (ve.nonOptionalDeployment != null)
			{
				this.nonOptionalDeployment = (this.nonOptionalDeployment ?? 0) + ve.nonOptionalDeployment;
				if (this.nonOptionalDeployment != null && this.nonOptionalDeployment <= 0)
					this.nonOptionalDeployment = null;
			}
			// These two allowances hold at 0 or more and are off at -1 once used, so a sum of 0
			// keeps them.
			if (ve.nextCardFree != null)
				this.nextCardFree = (this.nextCardFree ?? 0) + ve.nextCardFree;
			if (ve.deployAdjacentFriendlies != null)
				this.deployAdjacentFriendlies = (this.deployAdjacentFriendlies ?? 0) + ve.deployAdjacentFriendlies;
			return true;
		}

		/// <summary>
		/// Only resources and domination are printed.
		/// </summary>
		public override string ToString()
		{
			string toReturn = string.Empty;

			toReturn += "resources: " + this.resources + "\n";
			toReturn += "domination: " + this.domination + "\n";

			return toReturn;
		}
	}
}
