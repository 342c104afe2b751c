// The game server stand-in: the player's progress. Experience and the reward cards dealt for
// each level reached (a common card, an uncommon one every fifth level and a rare one every
// tenth; the locked ones can be unlocked and any redrawn for influence), the tutorials done or
// skipped, and the quests: a chain of starter quests and three daily quests a day, whose progress
// the client counts and the server keeps, paid out when claimed.
using System;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GenericServer;
using Messages;
using MessagesAdditional;

namespace GameServer
{
	public partial class Server
	{
		private static readonly RewardCardProductPrices rewardPrices = new RewardCardProductPrices
		{
			unlockUncommon = 100, unlockRare = 250, redrawCommon = 20, redrawUncommon = 50, redrawRare = 100
		};

		private const int DailyQuestCount = 3;

		/// <summary>
		/// A quest of the catalog: its name, the QuestsHandler condition and the triggers it
		/// hears, how often it must be met, and its reward (influence, or a card of a rarity).
		/// </summary>
		private class QuestTemplate
		{
			public int id;
			public string name;
			public string condition;
			public QuestManager.Triggers[] triggers;
			public int required;
			public int influence;
			public int cardRarity = -1;
		}

		private static readonly QuestTemplate[] starterQuests =
		{
			new QuestTemplate { id = 1, name = "Deploy three units on your deployment nodes", condition = "DeployUnit", triggers = new[] { QuestManager.Triggers.CREATURE_DEPLOYED }, required = 3, influence = 50 },
			new QuestTemplate { id = 2, name = "Use your hero's ability", condition = "UseHeroAbility", triggers = new[] { QuestManager.Triggers.BEFORE_ABILITY_USED, QuestManager.Triggers.AFTER_ABILITY_USED }, required = 1, influence = 50 },
			new QuestTemplate { id = 3, name = "Win a single-player match", condition = "WinMatch", triggers = new[] { QuestManager.Triggers.GAME_OVER }, required = 1, cardRarity = 1 },
			new QuestTemplate { id = 4, name = "Play an online match", condition = "PlayOnlineMatch", triggers = new[] { QuestManager.Triggers.GAME_OVER }, required = 1, influence = 100 },
		};

		private static readonly QuestTemplate[] dailyQuests =
		{
			new QuestTemplate { id = 101, name = "Destroy five enemy units", condition = "KillEnemy", triggers = new[] { QuestManager.Triggers.CREATURE_DESTROYED }, required = 5, influence = 30 },
			new QuestTemplate { id = 102, name = "Win two single-player matches", condition = "WinMatch", triggers = new[] { QuestManager.Triggers.GAME_OVER }, required = 2, influence = 40 },
			new QuestTemplate { id = 103, name = "Deploy ten units", condition = "DeployUnit", triggers = new[] { QuestManager.Triggers.CREATURE_DEPLOYED }, required = 10, influence = 30 },
			new QuestTemplate { id = 104, name = "Play three single-player matches", condition = "PlayMatch", triggers = new[] { QuestManager.Triggers.GAME_OVER }, required = 3, influence = 30 },
			new QuestTemplate { id = 105, name = "Use your hero's ability three times", condition = "UseHeroAbility", triggers = new[] { QuestManager.Triggers.BEFORE_ABILITY_USED, QuestManager.Triggers.AFTER_ABILITY_USED }, required = 3, cardRarity = 0 },
		};

		private QuestData NewQuest(QuestTemplate template, QuestType type, int preReq, bool locked)
		{
			int triggers = 0;
			foreach (QuestManager.Triggers trigger in template.triggers)
				triggers |= 1 << (int)trigger;
			QuestRewardData reward = template.cardRarity < 0
				? new QuestRewardData { type = (int)QuestRewardType.INFLUENCE, influence = template.influence }
				: new QuestRewardData { type = (int)QuestRewardType.CARD, cardId = RandomCard(null, template.cardRarity) };
			return new QuestData
			{
				id = template.id,
				type = (int)type,
				status = (int)(locked ? QuestStatus.LOCKED : QuestStatus.IN_PROGRESS),
				startDate = locked ? (DateTime?)null : DateTime.UtcNow,
				name = template.name,
				preReq = preReq,
				reward = reward,
				parts = new[] { new QuestPartData { id = template.id, questId = template.id, successCondition = triggers, requiredCount = template.required, del = template.condition } }
			};
		}

		/// <summary>
		/// The account's quests, with a new set of daily quests when the day has turned.
		/// </summary>
		private List<QuestData> QuestsOf(Account account)
		{
			if (account.quests == null)
			{
				account.quests = new List<QuestData>();
				for (int i = 0; i < starterQuests.Length; i++)
					account.quests.Add(NewQuest(starterQuests[i], QuestType.STARTER, i == 0 ? 0 : starterQuests[i - 1].id, i > 0));
			}
			if (DateTime.UtcNow >= account.nextDailies)
			{
				account.quests.RemoveAll(q => q.type == (int)QuestType.DAILY);
				List<QuestTemplate> pool = new List<QuestTemplate>(dailyQuests);
				for (int i = 0; i < DailyQuestCount; i++)
				{
					QuestTemplate template = pool[random.Next(pool.Count)];
					pool.Remove(template);
					account.quests.Add(NewQuest(template, QuestType.DAILY, 0, false));
				}
				account.nextDailies = DateTime.UtcNow.Date.AddDays(1);
			}
			return account.quests;
		}

		private ReplyMessage Handle(Connection connection, GetQuestsMessage message)
		{
			return new GetQuestsReply { quests = QuestsOf(connection.account), nextDailies = connection.account.nextDailies };
		}

		/// <summary>
		/// The client's count of a quest's progress; it only goes forward.
		/// </summary>
		private ReplyMessage Handle(Connection connection, UpdateQuestMessage message)
		{
			List<QuestData> quests = QuestsOf(connection.account);
			int index = quests.FindIndex(q => q.id == message.quest.id);
			if (index < 0 || quests[index].status != (int)QuestStatus.IN_PROGRESS)
				return new ReplyMessage { error = "No such quest in progress" };
			QuestData quest = quests[index];
			bool complete = true;
			for (int i = 0; i < quest.parts.Length; i++)
			{
				QuestPartData sent = Array.Find(message.quest.parts, p => p.id == quest.parts[i].id);
				quest.parts[i].progression = Math.Min(quest.parts[i].requiredCount, Math.Max(quest.parts[i].progression, sent.progression));
				quest.parts[i].isComplete = quest.parts[i].progression >= quest.parts[i].requiredCount;
				complete &= quest.parts[i].isComplete;
			}
			if (complete)
			{
				quest.status = (int)QuestStatus.COMPLETE;
				quest.completionDate = DateTime.UtcNow;
			}
			quests[index] = quest;
			return new ReplyMessage();
		}

		/// <summary>
		/// Pays a completed quest's reward; the quest that waited for it starts.
		/// </summary>
		private ReplyMessage Handle(Connection connection, ClaimQuestRewardMessage message)
		{
			Account account = connection.account;
			List<QuestData> quests = QuestsOf(account);
			int index = quests.FindIndex(q => q.id == message.questId);
			if (index < 0 || quests[index].status != (int)QuestStatus.COMPLETE)
				return new ClaimQuestRewardReply { error = "The quest is not complete" };
			QuestData quest = quests[index];
			quest.status = (int)QuestStatus.CLAIMED;
			quests[index] = quest;
			if (quest.reward.type == (int)QuestRewardType.CARD)
				account.AddCards(quest.reward.cardId, 1);
			else
				account.influence += quest.reward.influence;
			int next = quests.FindIndex(q => q.preReq == quest.id && q.status == (int)QuestStatus.LOCKED);
			if (next >= 0)
			{
				QuestData unlocked = quests[next];
				unlocked.status = (int)QuestStatus.IN_PROGRESS;
				unlocked.startDate = DateTime.UtcNow;
				quests[next] = unlocked;
			}
			return new ClaimQuestRewardReply { reward = quest.reward, newInfluence = account.influence };
		}

		/// <summary>
		/// Adds the experience; each level reached deals its reward cards.
		/// </summary>
		private ReplyMessage Handle(Connection connection, GainedXPMessage message)
		{
			Account account = connection.account;
			int before = SPConfig.GetLevelWithXP(account.experience);
			account.experience += Math.Max(0, message.xp);
			for (int level = before + 1; level <= SPConfig.GetLevelWithXP(account.experience); level++)
			{
				account.rewards.Add(new RewardCards
				{
					level = level,
					common = RandomCard(null, (int)CardRarity.COMMON),
					uncommon = level % 5 == 0 ? RandomCard(null, (int)CardRarity.UNCOMMON) : (int?)null,
					rare = level % 10 == 0 ? RandomCard(null, (int)CardRarity.RARE) : (int?)null
				});
			}
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, WonSinglePlayerGameMessage message)
		{
			connection.account.wins++;
			return new ReplyMessage();
		}

		private ReplyMessage Handle(Connection connection, RewardCardProductPricesMessage message)
		{
			return new GetRewardCardProductPricesReply { prices = rewardPrices };
		}

		private int RewardIndex(Account account, int level)
		{
			return account.rewards.FindIndex(r => r.level == level);
		}

		/// <summary>
		/// Opens a locked uncommon or rare slot of a level's reward set for influence.
		/// </summary>
		private ReplyMessage Handle(Connection connection, UnlockRewardCardMessage message)
		{
			Account account = connection.account;
			int index = RewardIndex(account, message.level);
			if (index < 0)
				return new UnlockRewardCardReply { error = "Rewards already accepted" };
			RewardCards rewards = account.rewards[index];
			bool uncommon = message.rarity == (int)CardRarity.UNCOMMON;
			if (message.rarity == (int)CardRarity.COMMON || (uncommon ? rewards.uncommon : rewards.rare) != null)
				return new UnlockRewardCardReply { error = "The card is not locked" };
			if (!Pay(account, uncommon ? rewardPrices.unlockUncommon : rewardPrices.unlockRare))
				return new UnlockRewardCardReply { error = "Not enough influence" };
			int card = RandomCard(null, message.rarity);
			if (uncommon)
				rewards.uncommon = card;
			else
				rewards.rare = card;
			account.rewards[index] = rewards;
			return new UnlockRewardCardReply { cardclass = card };
		}

		/// <summary>
		/// Replaces an open slot's card with another card of its rarity, for influence.
		/// </summary>
		private ReplyMessage Handle(Connection connection, RedrawRewardCardMessage message)
		{
			Account account = connection.account;
			int index = RewardIndex(account, message.level);
			if (index < 0)
				return new RewardCardReply { error = "Rewards already accepted" };
			RewardCards rewards = account.rewards[index];
			int?[] slots = { rewards.common, rewards.uncommon, rewards.rare };
			int[] prices = { rewardPrices.redrawCommon, rewardPrices.redrawUncommon, rewardPrices.redrawRare };
			if (message.rarity < 0 || message.rarity > 2 || slots[message.rarity] == null)
				return new RewardCardReply { error = "The card is locked" };
			if (!Pay(account, prices[message.rarity]))
				return new RewardCardReply { error = "Not enough influence" };
			int card = RandomCard(null, message.rarity);
			if (message.rarity == 0)
				rewards.common = card;
			else if (message.rarity == 1)
				rewards.uncommon = card;
			else
				rewards.rare = card;
			account.rewards[index] = rewards;
			return new RewardCardReply { cardclass = card };
		}

		private ReplyMessage Handle(Connection connection, AcceptCardRewardsMessage message)
		{
			Account account = connection.account;
			int index = RewardIndex(account, message.level);
			if (index < 0)
				return new AcceptCardRewardsReply { error = "Rewards already accepted" };
			RewardCards rewards = account.rewards[index];
			account.rewards.RemoveAt(index);
			foreach (int? card in new[] { rewards.common, rewards.uncommon, rewards.rare })
			{
				if (card != null)
					account.AddCards(card.Value, 1);
			}
			return new AcceptCardRewardsReply { rewards = rewards };
		}

		private ReplyMessage Handle(Connection connection, SetUserCompletedTutorialMessage message)
		{
			if (!connection.account.tutorialsDone.Contains(message.tutorialId))
				connection.account.tutorialsDone.Add(message.tutorialId);
			return new SetUserCompletedTutorialReply();
		}

		private ReplyMessage Handle(Connection connection, SetUserSkippedTutorialMessage message)
		{
			connection.account.skippedTutorial = true;
			return new SetUserSkippedTutorialReply { success = true };
		}
	}
}
