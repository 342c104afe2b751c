/*
 * Tests quest progress and rewards on both client and server. QuestTests plays a match on the host
 * client and checks that a deploy quest advances only on a deploy that is actually made, pays
 * influence once it is complete, and that the quests screen lists the dailies. QuestRuleTests
 * checks which engine triggers count toward a quest, and, through the message API, that the server
 * pays a reward once and only when the quest is complete. QuestManager holds the quest list and
 * advances its parts on Trigger, and influence is read back from the server with
 * ShopTests.Influence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;
using Xunit;

public class QuestTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	[Fact]
	public void OnlyADeployMadeMovesTheQuestTheCompletedQuestIsPaidAndTheScreenShowsTheDailies()
	{
		AccountHelper.ToLoginScreen();
		AccountHelper.LogIn("kim", "secret1", true);
		HostHelper.Expect(STATES.MainMenu, "TutorialExit");
		MatchScreenTests.FromMainMenuToMatch(0);
		Game game = Game.Instance;
		// Quest 1's first part is set to 2, one short of the progression of 3 that the server
		// accepts as complete below, so a single deploy finishes it.
		QuestManager.Quest deploy = QuestManager.Instance.Quests.Find(q => q.id == 1);
		// Two units were deployed on deployment nodes before, and the player now holds such a
		// node; a unit the player cannot pay for is refused there.
		deploy.questParts[0].currentCount = 2;
		Node deployNode = game.Grid.GetAllNodesWithCondition(n => n.GetPersistentStats().type == NodeStats.NODE_TYPE.DEPLOY)[0];
		// The node's ownership is changed directly, and NeedsUpdate is set so the change is picked
		// up.
		deployNode.GetPersistentStats().controlledBy = (Node.NodeOwner)game.LocalPlayerID;
		deployNode.NeedsUpdate = true;
		game.LocalPlayer.PlayerStats.resources = 0;
		// The card must be a full-size card held by the local player and be a creature, not a mini
		// card.
		IfMainGameCard card = UnityEngine.Object.FindObjectsOfType<IfMainGameCard>().First(c => !(c is IfMiniCard) && c.Card is Creature && c.Card.Owner == game.LocalPlayerID);
		// Influence is read before the deploys so the reward can be checked as a difference.
		int influence = ShopTests.Influence();

		TutorialTests.Press(game, card.gameObject.name, deployNode);
		// With no resources the deploy is refused, so the creature has no node, the count stays at
		// 2 and the quest stays in progress.
		Assert.Null(((Creature)card.Card).HostNode);
		Assert.Equal(2, deploy.questParts[0].currentCount);
		Assert.Equal(QuestStatus.IN_PROGRESS, deploy.status);

		game.LocalPlayer.PlayerStats.resources = 50;
		TutorialTests.Press(game, card.gameObject.name, deployNode);
		Assert.Same(deployNode, ((Creature)card.Card).HostNode);
		// With enough resources the deploy is made, the part reaches its target and the quest goes
		// straight to CLAIMED, with 50 influence paid on the server.
		Assert.Equal(QuestStatus.CLAIMED, deploy.status);
		Assert.Equal(influence + 50, ShopTests.Influence());

		HostHelper.Do("send MainGameUIController Forfeit");
		HostHelper.Do("send SimplePopup Yes", 3f);
		// A match given up is not reported as won.
		Assert.Equal(0, ShopTests.AccountOf(server, "kim").wins);
		HostHelper.Expect(STATES.PlayMenu, "GameOver");
		HostHelper.Expect(STATES.QuestsMenu, "QuestsMenu");
		Host.GameHost.Run(1f);
		// Three daily rows are shown, and the names are compared sorted because the screen's order
		// is not checked.
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<DailyQuestItem>().Length);
		string[] names = UnityEngine.Object.FindObjectsOfType<SpriteText>().Where(t => t.name == "_questNameText").Select(t => t.Text).ToArray();
		// A daily done in the match shows the screen's title for a finished one.
		Assert.Equal(QuestManager.Instance.GetDailies().Select(q => q.status == QuestStatus.IN_PROGRESS ? q.Name : Translations.GetString(1988)).OrderBy(n => n), names.OrderBy(n => n));
		bool update;
		// TimeToNewDailies returns minutes, which the screen shows as hours and minutes; for
		// example, 135 minutes becomes "2h 15min".
		int minutes = QuestManager.Instance.TimeToNewDailies(out update);
		Assert.Contains(string.Format("{0}h {1}min", minutes / 60, minutes % 60), UnityEngine.Object.FindObjectsOfType<SpriteText>().First(t => t.name == "minutesToNewDailies").Text);
	}
}

public class QuestRuleTests : IDisposable
{
	private readonly Server server = ServerHelper.Start();

	public void Dispose()
	{
		server.Stop();
	}

	[Fact]
	public void ConditionsCountOnlyThePlayersOwnDeedsAndNeverTheLookahead()
	{
		Game game = SinglePlayerGameTests.StartScenarioGame(47, 5);
		// The quest list is replaced by one additive part that needs five deploys, with a
		// condition mask holding only the bit of CREATURE_DEPLOYED, so no other trigger counts.
		QuestManager.Quest quest = new QuestManager.Quest { id = 1, status = QuestStatus.IN_PROGRESS };
		quest.questParts.Add(new QuestManager.QuestPart { countType = QuestManager.QuestPart.CountType.ADDITIVE, requiredCount = 5, successCondition = 1 << (int)QuestManager.Triggers.CREATURE_DEPLOYED, del = "DeployUnit" });
		QuestManager.Instance.Quests.Clear();
		QuestManager.Instance.Quests.Add(quest);
		Node deployNode = game.Grid.GetAllNodesWithCondition(n => n.GetPersistentStats().type == NodeStats.NODE_TYPE.DEPLOY)[0];

		// A deploy during the AI lookahead, a deploy by the other player and a move by this player
		// all leave the count at 0; only P1's real deploy adds 1.
		using (AIExtensions.Lookahead())
			QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_DEPLOYED, Player.PLAYER_ID.P1, deployNode);
		QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_DEPLOYED, Player.PLAYER_ID.P2, deployNode);
		QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_MOVED, Player.PLAYER_ID.P1, deployNode);
		Assert.Equal(0, quest.questParts[0].currentCount);
		QuestManager.Instance.Trigger(QuestManager.Triggers.CREATURE_DEPLOYED, Player.PLAYER_ID.P1, deployNode);
		Assert.Equal(1, quest.questParts[0].currentCount);

		// Two copies of the same card class, one for each player, show that KillEnemy counts only
		// an enemy's destruction; WinMatch likewise counts only a match that was won.
		Creature enemy = (Creature)CardManager.GetCopyOfCard(game, 11, 31000, Player.PLAYER_ID.P2);
		Creature own = (Creature)CardManager.GetCopyOfCard(game, 11, 11000, Player.PLAYER_ID.P1);
		QuestManager.QuestVariables variables = new QuestManager.QuestVariables();
		Assert.Equal(1, QuestsHandler.Instance.KillEnemy(QuestManager.Triggers.CREATURE_DESTROYED, variables, enemy));
		Assert.Equal(0, QuestsHandler.Instance.KillEnemy(QuestManager.Triggers.CREATURE_DESTROYED, variables, own));
		Assert.Equal(1, QuestsHandler.Instance.WinMatch(QuestManager.Triggers.GAME_OVER, variables, true, game, Game.VictoryType.Conquer));
		Assert.Equal(0, QuestsHandler.Instance.WinMatch(QuestManager.Triggers.GAME_OVER, variables, false, game, Game.VictoryType.Conquer));
	}

	[Fact]
	public void AQuestIsPaidOnceAndOnlyWhenComplete()
	{
		HostHelper.NewInstall();
		HostHelper.Boot();
		// ServerHelper.Reply runs a request and returns whatever its callback passes to done, so
		// registration and login finish before the quests are fetched.
		ServerHelper.Reply<string>(done => MessageCreator._Register((error, account) => done(error), "lou", "pw1"));
		ServerHelper.Reply<string>(done => MessageCreator._LogIn(error => done(error), "lou", "pw1"));
		QuestData deploy = ServerHelper.Reply<List<QuestData>>(done => MessageCreator._GetQuests((error, data, next) => done(data))).Find(q => q.id == 1);

		// The claim before any progress is refused. Progression 3 then completes the deploy quest,
		// the claim pays 550 influence, and a second claim is refused with the same message.
		string early = ServerHelper.Reply<string>(done => MessageCreator._ClaimQuestReward((error, reward, influence) => done(error), 1));
		deploy.parts[0].progression = 3;
		MessageCreator._UpdateQuest(deploy);
		int paid = ServerHelper.Reply<int>(done => MessageCreator._ClaimQuestReward((error, reward, influence) => done(influence), 1));
		string again = ServerHelper.Reply<string>(done => MessageCreator._ClaimQuestReward((error, reward, influence) => done(error), 1));

		Assert.Equal("The quest is not complete", early);
		Assert.Equal(550, paid);
		Assert.Equal("The quest is not complete", again);
	}
}
