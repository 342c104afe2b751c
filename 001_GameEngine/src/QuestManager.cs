using System.Collections.Generic;
using GarbeRio.GameEngine;

/// <summary>
/// Counts quest progress from the game's events.
/// </summary>
public class QuestManager
{
	public enum Triggers
	{
		CREATURE_DEPLOYED,
		CREATURE_MOVED,
		CREATURE_DESTROYED,
		FIGHT,
		CONQUER_NODE,
		BEFORE_ABILITY_USED,
		AFTER_ABILITY_USED,
		APPLY_CREATURE_EFFECT,
		RESOURCES_GAINED,
		END_TURN,
		GAME_OVER,
		MATCH_END,
		RESULT_SCREEN,
		CHALLENGE
	}

	/// <summary>
	/// What a quest part's condition remembers between triggers.
	/// </summary>
	public class QuestVariables
	{
		public Ability ability;
		public int abilityKilled;
		public int count;
		public Creature creature;
		public CreatureStats creatureStats;
		public List<Creature> creatureList = new List<Creature>();
		public List<Node> nodeList;
		public bool firstTime = true;
	}

	private static QuestManager instance;

	public static QuestManager Instance
	{
		get
		{
			if (instance == null)
				instance = new QuestManager();
			return instance;
		}
	}

	private QuestManager()
	{
	}

	public void Trigger(Triggers trigger, params object[] data)
	{
	}
}
