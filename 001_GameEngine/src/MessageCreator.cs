/*
 * Turns each game action into a typed message stamped with the current session id and hands it to
 * ConnectionManager. The reply's fields are then unpacked into the caller's callback. Every verb
 * goes through the two Send overloads. The generic one always gives the handler an object of the
 * expected reply type, and the DelegateResult one reduces a reply to its error. The login verbs
 * store the session id the server returns, and every later message carries it. Verbs without a
 * callback pass null and ignore the reply.
 */
using System;
using System.Collections.Generic;
using Extraordinaries.MessageTypes;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GenericServer;
using Messages;
using MessagesAdditional;
using MessagesInGame;

/// <summary>
/// Builds each message to the game server with the session id, sends it, and calls the caller's
/// delegate with the reply's fields. A failed connection reaches the delegate as the error.
/// </summary>
public static class MessageCreator
{
	private static int Session
	{
		// Read when each message is built, so a message built before login carries the earlier
		// session id.
		get { return ConnectionManager.Instance.sessionId; }
	}

	/// <summary>
	/// Sends the message; the reply comes as its own type, or as one holding only the error.
	/// </summary>
	private static void Send<T>(ToServerMessage message, Action<T> handle) where T : ReplyMessage, new()
	{
		// When the reply is not a T, such as a bare error reply, a new T is made that holds only
		// that error. Its other fields keep their defaults, so callbacks get null lists and zero
		// numbers and must check the error first. Example: a failed _GetFriends passes the error
		// and a null friends list.
		ConnectionManager.Instance.Send(message, reply => handle(reply as T ?? new T { error = reply.error }));
	}

	private static void Send(ToServerMessage message, DelegateResult callback)
	{
		// A null callback is allowed here, and the fire-and-forget verbs below send this way.
		Send<ReplyMessage>(message, reply => { if (callback != null) callback(reply.error); });
	}

	public static PLATFORM GetPlatform()
	{
		// Every login and register message reports this one platform.
		return PLATFORM.ANDROID;
	}

	#region Account

	public static void _LogIn(DelegateResult callback, string account, string password)
	{
		LogInMessage message = new LogInMessage(Session) { account = account, password = password, platform = (int)GetPlatform(), version = VersionNumber.VERSION_NUMBER };
		// LoggedIn stores the new session id before the caller's callback runs.
		Send<LogInReply>(message, reply => LoggedIn(reply, callback));
	}

	public static void _LogInFacebook(DelegateResult callback, string facebookId, string email = null)
	{
		LogInFacebookMessage message = new LogInFacebookMessage(Session) { facebookId = facebookId, email = email, platform = (int)GetPlatform(), version = VersionNumber.VERSION_NUMBER };
		Send<LogInReply>(message, reply => LoggedIn(reply, callback));
	}

	private static void LoggedIn(LogInReply reply, DelegateResult callback)
	{
		// The session id changes only on success, so a failed login keeps the old one. The
		// callback is called unconditionally, so it must not be null.
		if (reply.error == null)
			ConnectionManager.Instance.sessionId = reply.sessionId;
		callback(reply.error);
	}

	public static void _Register(DelegateRegisterResult callback, string account, string password)
	{
		// The reply's account is passed back with the error; no session id is taken from a
		// register reply.
		Send<RegisterReply>(new RegisterMessage(Session) { account = account, password = password, platform = (int)GetPlatform() }, reply => callback(reply.error, reply.account));
	}

	public static void _RegisterFacebook(DelegateRegisterResult callback, string account, string facebookId)
	{
		Send<RegisterReply>(new RegisterFacebookMessage(Session) { account = account, facebookId = facebookId, platform = (int)GetPlatform() }, reply => callback(reply.error, reply.account));
	}

	public static void _SetPassword(DelegateResult callback, string account, string email, string password, string facebookId = null)
	{
		Send(new SetPasswordMessage(Session) { account = account, email = email, password = password, facebookId = facebookId }, callback);
	}

	/// <summary>
	/// A null name or address leaves that one as it is.
	/// </summary>
	public static void _SetUserName(DelegateResult callback, string username, string email)
	{
		Send(new SetUserNameMessage(Session) { username = username, email = email }, callback);
	}

	public static void _SetFacebookId(DelegateResult callback, string facebookId, string email)
	{
		Send(new SetFacebookIdMessage(Session) { facebookId = facebookId, email = email }, callback);
	}

	public static void _RemoveFacebookId(DelegateResult callback)
	{
		Send(new RemoveFacebookIdMessage(Session), callback);
	}

	public static void _GetUserInfoAndCards(DelegateUserInfoAndCards callback)
	{
		// The arguments follow the order of DelegateUserInfoAndCards one for one. On error, every
		// argument but the error keeps its default value.
		Send<GetUserInfoAndCardsReply>(new GetUserInfoAndCardsMessage(Session), r => callback(r.error, r.userInfo, r.cardPool, r.deckList,
			r.isDefaultDeckChosen, r.isBoosterChosen, r.tutorialElite, r.userSkippedTutorial, r.tutorialsDone, r.rewardCards,
			r.rankedMatches, r.friendMatches, r.influenceSpent, r.kickstarterCampaignEnabled, r.ongoingDuel));
	}

	public static void _ChooseDefaultDeck(DelegateDefaultDeckChosen callback, int deckId)
	{
		Send<ChooseDefaultDeckReply>(new ChooseDefaultDeckMessage(Session) { deckId = deckId }, reply => callback(reply.error, reply.deck, reply.cardPool));
	}

	public static void _GetAccountCreatedMessage(Action<string, int> callback)
	{
		// creationDate arrives as an int and is passed on unchanged.
		Send<GetAccountCreatedReply>(new GetAccountCreatedMessage(Session), reply => callback(reply.error, reply.creationDate));
	}

	#endregion

	#region Collection and decks

	public static void _SynchroniseDeck(Action<string, DeckData> callback, DeckData deck, bool modified)
	{
		// The modified flag is sent as given, and the callback gets the deck as the server returns
		// it.
		Send<SynchroniseDeckReply>(new SynchroniseDeckMessage(Session) { deck = deck, modified = modified }, reply => callback(reply.error, reply.deck));
	}

	public static void _DeleteDeck(DelegateResult callback, int deckId)
	{
		Send(new DeleteDeckMessage(Session) { deckId = deckId }, callback);
	}

	#endregion

	#region Shop

	public static void _GetInfluence(DelegateGetInfluence callback)
	{
		Send<GetInfluenceReply>(new GetInfluenceMessage(Session), reply => callback(reply.error, reply.influence));
	}

	public static void _GetBoosterProducts(Action<string, BoosterProduct[]> callback)
	{
		Send<GetBoosterProductsReply>(new GetBoosterProductsMessage(Session), reply => callback(reply.error, reply.products));
	}

	public static void _PurchaseBooster(Action<string, CardData[], int> callback, string productID)
	{
		Send<PurchaseBoosterReply>(new PurchaseBoosterMessage(Session) { productID = productID }, reply => callback(reply.error, reply.cards, reply.newInfluence));
	}

	public static void _ChooseBooster(DelegateResult callback)
	{
		Send(new ChooseBoosterMessage(Session), callback);
	}

	public static void _GetCardProducts(Action<string, CardProduct[]> callback)
	{
		Send<GetCardProductsReply>(new GetCardProductsMessage(Session), reply => callback(reply.error, reply.products));
	}

	public static void _PurchaseCard(Action<string, int> callback, int cardClass)
	{
		// Card, deck and playset purchases share PurchaseReply, and each hands back only the error
		// and newInfluence.
		Send<PurchaseReply>(new PurchaseCardMessage(Session) { cardClass = cardClass }, reply => callback(reply.error, reply.newInfluence));
	}

	public static void _GetVendorPrices(Action<string, VendorPrices> callback)
	{
		Send<GetVendorPricesReply>(new GetVendorPricesMessage(Session), reply => callback(reply.error, reply.prices));
	}

	public static void _SellCardToVendor(DelegateResult callback, int cardClass)
	{
		Send(new SellCardToVendorMessage(Session) { cardClass = cardClass }, callback);
	}

	public static void _ConvertToElite(DelegateResult callback, int cardClass)
	{
		Send(new ConvertToEliteMessage(Session) { cardClass = cardClass }, callback);
	}

	public static void _ChooseTutorialElite(DelegateResult callback, int cardClass)
	{
		Send(new ChooseTutorialEliteMessage(Session) { cardClass = cardClass }, callback);
	}

	public static void _GetDeckProducts(Action<string, List<DeckProduct>> callback)
	{
		Send<GetDeckProductsReply>(new GetDeckProductsMessage(Session), reply => callback(reply.error, reply.products));
	}

	public static void _PurchaseDeck(Action<string, int> callback, string productID)
	{
		Send<PurchaseReply>(new PurchaseDeckMessage(Session) { productID = productID }, reply => callback(reply.error, reply.newInfluence));
	}

	public static void _GetPlaysetProducts(Action<string, List<PlaysetProduct>> callback)
	{
		Send<GetPlaysetProductsReply>(new GetPlaysetProductsMessage(Session), reply => callback(reply.error, reply.products));
	}

	public static void _PurchasePlayset(Action<string, int> callback, GameConstants.Faction faction)
	{
		// The faction's enum value is sent as the cabal field.
		Send<PurchaseReply>(new PurchasePlaysetMessage(Session) { cabal = (int)faction }, reply => callback(reply.error, reply.newInfluence));
	}

	public static void _GetInfluenceProducts(Action<string, InfluenceProduct[]> callback)
	{
		Send<GetInfluenceProductsReply>(new GetInfluenceProductsMessage(Session), reply => callback(reply.error, reply.products));
	}

	public static void _GetWebStoreURL(Action<string, string> callback, List<string> parameters)
	{
		Send<GetWebStoreURLReply>(new GetWebStoreURLMessage(Session) { parameters = parameters }, reply => callback(reply.error, reply.url));
	}

	public static void _GiveVideoReward(Action<string, int> callback)
	{
		Send<GiveVideoRewardReply>(new GiveVideoRewardMessage(Session), reply => callback(reply.error, reply.reward));
	}

	/// <summary>
	/// With redeem false the server only tells what the code would give.
	/// </summary>
	public static void _RedeemVoucher(DelegateRedeemVoucher callback, bool redeem, string code)
	{
		Send<RedeemVoucherReply>(new RedeemVoucherMessage(Session) { redeem = redeem, code = code }, reply => callback(reply.error, reply.description));
	}

	#endregion

	#region Experience and rewards

	public static void _GainedXP(DelegateResult callback, int xp)
	{
		Send(new GainedXPMessage(Session) { xp = xp }, callback);
	}

	public static void _WonSinglePlayerGame()
	{
		Send(new WonSinglePlayerGameMessage(Session), null);
	}

	public static void _RewardCardProductPrices(DelegateRewardCardProductPrices callback)
	{
		Send<GetRewardCardProductPricesReply>(new RewardCardProductPricesMessage(Session), reply => callback(reply.error, reply.prices));
	}

	public static void _UnlockCardReward(DelegateCardReward callback, int rarity, int level)
	{
		// Unlock passes rarity and level through the message's constructor and reads an
		// UnlockRewardCardReply. Redraw below sets them as fields and reads a RewardCardReply.
		Send<UnlockRewardCardReply>(new UnlockRewardCardMessage(Session, rarity, level), reply => callback(reply.error, reply.cardclass));
	}

	public static void _RedrawCardReward(DelegateCardReward callback, int rarity, int level)
	{
		Send<RewardCardReply>(new RedrawRewardCardMessage(Session) { rarity = rarity, level = level }, reply => callback(reply.error, reply.cardclass));
	}

	public static void _AcceptCardRewards(DelegateAcceptRewardCards callback, int level)
	{
		Send<AcceptCardRewardsReply>(new AcceptCardRewardsMessage(Session) { level = level }, reply => callback(reply.error, reply.rewards));
	}

	#endregion

	#region Tutorial and quests

	public static void _SetUserCompletedTutorial(int tutorialId)
	{
		// Sent with no callback, so neither success nor failure is reported back.
		Send(new SetUserCompletedTutorialMessage(Session) { tutorialId = tutorialId }, null);
	}

	public static void _SetUserSkippedTutorial()
	{
		Send(new SetUserSkippedTutorialMessage(Session), null);
	}

	public static void _GetQuests(Action<string, List<QuestData>, DateTime> callback)
	{
		// nextDailies reaches the callback as its third argument, a DateTime.
		Send<GetQuestsReply>(new GetQuestsMessage(Session), reply => callback(reply.error, reply.quests, reply.nextDailies));
	}

	public static void _UpdateQuest(QuestData quest)
	{
		Send(new UpdateQuestMessage(Session) { quest = quest }, null);
	}

	public static void _ClaimQuestReward(Action<string, QuestRewardData, int> callback, int questId)
	{
		Send<ClaimQuestRewardReply>(new ClaimQuestRewardMessage(Session) { questId = questId }, reply => callback(reply.error, reply.reward, reply.newInfluence));
	}

	#endregion

	#region Friends

	public static void _GetFriends(Action<string, List<FriendInformation>> callback)
	{
		Send<GetFriendsReply>(new GetFriendsMessage(Session), reply => callback(reply.error, reply.friends));
	}

	public static void _AddFriend(DelegateResult callback, string username)
	{
		Send(new AddFriendMessage(Session) { username = username }, callback);
	}

	public static void _RemoveFriend(DelegateResult callback, int friendId)
	{
		Send(new RemoveFriendMessage(Session) { friendId = friendId }, callback);
	}

	public static void _ConfirmFriendRequests(DelegateResult callback, int senderId, int receiverId, FriendRequestStatus status)
	{
		// The status is sent as its int value, along with both ids of the request.
		Send(new ConfirmFriendRequestsMessage(Session) { senderId = senderId, receiverId = receiverId, status = (int)status }, callback);
	}

	public static void _GetProfileInformation(Action<string, ProfileInformation> callback, int userId)
	{
		Send<GetProfileInformationReply>(new GetProfileInformationMessage(Session) { userId = userId }, reply => callback(reply.error, reply.info));
	}

	public static void _SendChat(DelegateResult callback, int receiverId, string message)
	{
		Send(new SendChatMessage(Session) { receiverId = receiverId, message = message }, callback);
	}

	public static void _GetChatMessages(Action<string, List<ChatMessageData>> callback, int friendId)
	{
		Send<GetChatMessagesReply>(new GetChatMessagesMessage(Session) { friendId = friendId }, reply => callback(reply.error, reply.messages));
	}

	public static void _ChallengeFriend(DelegateResult callback, int friendId)
	{
		// FriendMatchHandler sends this with a null callback once the main game state begins.
		Send(new ChallengeFriendMessage(Session) { friendId = friendId }, callback);
	}

	public static void _CancelFriendGame(DelegateResult callback, int friendId)
	{
		Send(new CancelFriendGameMessage(Session) { friendId = friendId }, callback);
	}

	#endregion

	#region Matches

	/// <summary>
	/// Joins the match the server pairs this player into, with the last chosen deck.
	/// </summary>
	public static void _InitPlayer(Action<string, InitPlayerData[], Player.PLAYER_ID, int, int, string> callback)
	{
		// The deck id is -1 when no deck was ever chosen, which is SaveManager's default. The
		// friend flag comes from the game type, and the join code from FriendMatch.
		InitPlayerMessage message = new InitPlayerMessage(Session) { deckId = SaveManager.GetLastChosenDeck(), friendMatch = Game.Instance.Type == Game.GameType.FRIEND_MATCH, gameCode = FriendMatch.joinCode };
		Send<InitPlayerReply>(message, reply =>
		{
			// Both decks are stored on MessageReplyHandler before the callback runs. This happens
			// even when the reply has an error, in which case they take the reply's default
			// values.
			MessageReplyHandler.PlayerDeck = reply.deck;
			MessageReplyHandler.OpponentDeck = reply.opponentDeck;
			// The player id arrives as an int and is cast to Player.PLAYER_ID.
			callback(reply.error, reply.playerData, (Player.PLAYER_ID)reply.playerID, reply.gridType, reply.randomSeed, reply.boardLayout);
		});
	}

	public static void _StartedAIMatch(Action<string, InitPlayerData> callback)
	{
		Send<StartedAIMatchReply>(new StartedAIMatchMessage(Session), reply => callback(reply.error, reply.playerData));
	}

	public static void _FinishedAIMatchMessage(Action callback, WinnerInfo winner)
	{
		// The callback runs for any reply, errors included, and must not be null.
		Send<ReplyMessage>(new FinishedAIMatchMessage(Session) { winner = (int)winner }, reply => callback());
	}

	public static void _PlayerMove(PlayerMoveMessage move)
	{
		// The caller's own message object is stamped with the current session.
		move.sessionId = Session;
		Send(move, null);
	}

	public static void _StartPoll()
	{
		// Fire-and-forget, like _StillAlive below: no callback and no error handling.
		Send(new StartPollMessage(Session), null);
	}

	public static void _StillAlive()
	{
		Send(new StillAliveMessage(Session), null);
	}

	#endregion
}
