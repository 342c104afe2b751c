using System;
using System.Collections.Generic;
using System.Reflection;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;

/// <summary>
/// Counts quest progress from the game's events. The quests come from the server at login; each
/// part names the condition of QuestsHandler that counts it and, as a bit mask of Triggers, the
/// events it hears. Progress and completion go back to the server, which pays a claimed reward.
/// The AI's lookahead moves no quest.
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
	/// What a quest part's condition remembers between events.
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

	public class QuestReward
	{
		public QuestRewardType type;
		public int count;
		public int cardId;
	}

	public class QuestPart
	{
		/// <summary>
		/// ADDITIVE adds each count the condition returns; SINGLE takes the latest count.
		/// </summary>
		public enum CountType
		{
			ADDITIVE,
			SINGLE
		}

		public int id;
		public CountType countType;
		public int currentCount;
		public int requiredCount;
		public bool isComplete;
		public int successCondition;
		public string del;
		public QuestVariables variables = new QuestVariables();

		public bool Hears(Triggers trigger)
		{
			return (successCondition & (1 << (int)trigger)) != 0;
		}
	}

	public class Quest
	{
		public int id;
		public string Name;
		public QuestType type;
		public QuestStatus status;
		public List<QuestPart> questParts = new List<QuestPart>();
		public QuestReward questReward = new QuestReward();
		public int translationKey;
		public int preReq;
		public DateTime? startDate;
		public DateTime? completionDate;
	}

	private static QuestManager instance;
	private List<Quest> quests = new List<Quest>();
	private DateTime nextDailies = DateTime.MaxValue;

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

	public List<Quest> Quests
	{
		get { return quests; }
	}

	/// <summary>
	/// Downloads the player's quests.
	/// </summary>
	public void Init()
	{
		MessageCreator._GetQuests((error, data, dailies) =>
		{
			if (error != null)
				return;
			quests = data.ConvertAll(FromData);
			nextDailies = dailies;
		});
	}

	public List<Quest> GetDailies()
	{
		return quests.FindAll(q => q.type == QuestType.DAILY);
	}

	/// <summary>
	/// Minutes to the next daily quests; when they are due, the quests are downloaded again and
	/// needsUpdate is true until they arrive.
	/// </summary>
	public int TimeToNewDailies(out bool needsUpdate)
	{
		int minutes = (int)Math.Ceiling((nextDailies - DateTime.UtcNow).TotalMinutes);
		needsUpdate = minutes <= 0;
		if (needsUpdate)
		{
			nextDailies = DateTime.MaxValue;
			Init();
		}
		return minutes;
	}

	public void Trigger(Triggers trigger, params object[] data)
	{
		if (!AIExtensions.OkToFireEvents())
			return;
		foreach (Quest quest in quests)
		{
			if (quest.status != QuestStatus.IN_PROGRESS)
				continue;
			bool changed = false;
			foreach (QuestPart part in quest.questParts)
			{
				if (part.isComplete || !part.Hears(trigger))
					continue;
				int count = Count(part, trigger, data);
				if (count == 0 && part.countType == QuestPart.CountType.ADDITIVE)
					continue;
				part.currentCount = part.countType == QuestPart.CountType.ADDITIVE ? part.currentCount + count : count;
				part.isComplete = part.currentCount >= part.requiredCount;
				changed = true;
			}
			if (!changed)
				continue;
			if (quest.questParts.TrueForAll(p => p.isComplete))
			{
				quest.status = QuestStatus.COMPLETE;
				quest.completionDate = DateTime.UtcNow;
			}
			MessageCreator._UpdateQuest(ToData(quest));
			if (quest.status == QuestStatus.COMPLETE)
				Claim(quest);
		}
	}

	private static int Count(QuestPart part, Triggers trigger, object[] data)
	{
		MethodInfo condition = typeof(QuestsHandler).GetMethod(part.del);
		return (int)condition.Invoke(QuestsHandler.Instance, new object[] { trigger, part.variables, data });
	}

	/// <summary>
	/// Claims the reward of a quest just completed; the server pays it, and the quests are
	/// downloaded again with the one that waited for it.
	/// </summary>
	private void Claim(Quest quest)
	{
		MessageCreator._ClaimQuestReward((error, reward, newInfluence) =>
		{
			if (error != null)
				return;
			quest.status = QuestStatus.CLAIMED;
			if (reward.cardId != 0)
				CardStorage.Instance.AddCardToPool(reward.cardId);
			Init();
		}, quest.id);
	}

	private static Quest FromData(QuestData data)
	{
		Quest quest = new Quest
		{
			id = data.id,
			Name = data.translationKey != 0 ? Translations.GetString(data.translationKey) : data.name,
			type = (QuestType)data.type,
			status = (QuestStatus)data.status,
			translationKey = data.translationKey,
			preReq = data.preReq,
			startDate = data.startDate,
			completionDate = data.completionDate,
			questReward = new QuestReward { type = (QuestRewardType)data.reward.type, count = data.reward.influence, cardId = data.reward.cardId }
		};
		foreach (QuestPartData part in data.parts)
		{
			quest.questParts.Add(new QuestPart
			{
				id = part.id,
				countType = part.requiredCount > 1 ? QuestPart.CountType.ADDITIVE : QuestPart.CountType.SINGLE,
				currentCount = part.progression,
				requiredCount = part.requiredCount,
				isComplete = part.isComplete,
				successCondition = part.successCondition,
				del = part.del
			});
		}
		return quest;
	}

	private static QuestData ToData(Quest quest)
	{
		QuestPartData[] parts = quest.questParts.ConvertAll(p => new QuestPartData
		{
			id = p.id,
			questId = quest.id,
			successCondition = p.successCondition,
			progression = p.currentCount,
			requiredCount = p.requiredCount,
			isComplete = p.isComplete,
			del = p.del
		}).ToArray();
		return new QuestData
		{
			id = quest.id,
			type = (int)quest.type,
			status = (int)quest.status,
			name = quest.Name,
			translationKey = quest.translationKey,
			preReq = quest.preReq,
			startDate = quest.startDate,
			completionDate = quest.completionDate,
			parts = parts,
			reward = new QuestRewardData { type = (int)quest.questReward.type, influence = quest.questReward.count, cardId = quest.questReward.cardId }
		};
	}
}
