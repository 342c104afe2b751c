namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Ids of the card database that the code names.
	/// </summary>
	public class CardConstants
	{
		public enum ClassID
		{
			SOUL_WARD = 103,
			LETHALITY = 104,
			PHOSPHOROUS_GATHERER = 105,
			RALLY_THE_BEAST = 201
		}

		public enum AbilityID
		{
			ABILITY_TRIGGER_EXPLOSIVE = 27
		}
	}
}
