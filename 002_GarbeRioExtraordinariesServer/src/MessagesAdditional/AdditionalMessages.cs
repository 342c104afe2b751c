/*
 * Defines the serializable messages for progress and social play: experience, reward cards,
 * quests, deck deletion, friends, chat and friend challenges. Requests derive from ToServerMessage
 * and take the session id in their second constructor. Everything the server sends derives from
 * ReplyMessage, including the types named as notifications.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GenericServer;
using GarbeRio.Extraordinaries.Server;

namespace MessagesAdditional {
    // Client messages

    [Serializable]
    public class GainedXPMessage : ToServerMessage {
        public int xp;

        public GainedXPMessage() { }
        public GainedXPMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RewardCardProductPricesMessage : ToServerMessage {
        public RewardCardProductPricesMessage() { }
        public RewardCardProductPricesMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RedrawRewardCardMessage : ToServerMessage {
        /// <summary>
        /// Names the reward by rarity and level rather than by a card id.
        /// </summary>
        public int rarity;
        public int level;

        public RedrawRewardCardMessage() { }
        public RedrawRewardCardMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class AcceptCardRewardsMessage : ToServerMessage {
        /// <summary>
        /// Accepting sends only the level. The rewards come back as one RewardCards in
        /// AcceptCardRewardsReply.
        /// </summary>
        public int level;

        public AcceptCardRewardsMessage() { }
        public AcceptCardRewardsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetQuestsMessage : ToServerMessage {
        public GetQuestsMessage() { }
        public GetQuestsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class UpdateQuestMessage : ToServerMessage {
        /// <summary>
        /// Sends a whole QuestData, while claiming a reward sends just the questId.
        /// </summary>
        public QuestData quest;

        public UpdateQuestMessage() { }
        public UpdateQuestMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ClaimQuestRewardMessage : ToServerMessage {
        public int questId;

        public ClaimQuestRewardMessage() { }
        public ClaimQuestRewardMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class DeleteDeckMessage : ToServerMessage {
        public int deckId;

        public DeleteDeckMessage() { }
        public DeleteDeckMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetFriendsMessage : ToServerMessage {
        public GetFriendsMessage() { }
        public GetFriendsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class AddFriendMessage : ToServerMessage {
        /// <summary>
        /// Friends are added by username but removed, challenged and chatted with by int id.
        /// </summary>
        public string username;

        public AddFriendMessage() { }
        public AddFriendMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RemoveFriendMessage : ToServerMessage {
        public int friendId;

        public RemoveFriendMessage() { }
        public RemoveFriendMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ConfirmFriendRequestsMessage : ToServerMessage {
        /// <summary>
        /// One message carries both ends of a friend request plus a status int.
        /// </summary>
        public int senderId;
        public int receiverId;
        public int status;

        public ConfirmFriendRequestsMessage() { }
        public ConfirmFriendRequestsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetProfileInformationMessage : ToServerMessage {
        public int userId;

        public GetProfileInformationMessage() { }
        public GetProfileInformationMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SendChatMessage : ToServerMessage {
        /// <summary>
        /// Chat is sent with a receiverId and text. Fetched history is keyed by friendId and comes
        /// back as ChatMessageData, the same type a ChatNotification holds.
        /// </summary>
        public int receiverId;
        public string message;

        public SendChatMessage() { }
        public SendChatMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetChatMessagesMessage : ToServerMessage {
        public int friendId;

        public GetChatMessagesMessage() { }
        public GetChatMessagesMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ChallengeFriendMessage : ToServerMessage {
        public int friendId;

        public ChallengeFriendMessage() { }
        public ChallengeFriendMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class CancelFriendGameMessage : ToServerMessage {
        public int friendId;

        public CancelFriendGameMessage() { }
        public CancelFriendGameMessage(int sessionIdP) : base(sessionIdP) { }
    }

    // Server replies/messages

    [Serializable]
    public class AcceptCardRewardsReply : ReplyMessage {
        public RewardCards rewards;

        public AcceptCardRewardsReply() { }
    }

    [Serializable]
    public class GetRewardCardProductPricesReply : ReplyMessage {
        public RewardCardProductPrices prices;

        public GetRewardCardProductPricesReply() { }
    }

    [Serializable]
    public class RewardCardReply : ReplyMessage {
        /// <summary>
        /// Spelled cardclass, unlike the cardClass fields elsewhere. Keep this spelling when
        /// matching it, since serialized field names follow the declared name.
        /// </summary>
        public int cardclass;

        public RewardCardReply() { }
    }

    [Serializable]
    public class GetQuestsReply : ReplyMessage {
        public List<QuestData> quests;
        public DateTime nextDailies;

        public GetQuestsReply() { }
    }

    [Serializable]
    public class ClaimQuestRewardReply : ReplyMessage {
        public QuestRewardData reward;
        /// <summary>
        /// A claimed reward comes with the new influence balance, like the shop's purchase replies.
        /// </summary>
        public int newInfluence;

        public ClaimQuestRewardReply() { }
    }

    [Serializable]
    public class GetFriendsReply : ReplyMessage {
        public List<FriendInformation> friends;

        public GetFriendsReply() { }
    }

    [Serializable]
    public class GetProfileInformationReply : ReplyMessage {
        public ProfileInformation info;

        public GetProfileInformationReply() { }
    }

    [Serializable]
    public class GetChatMessagesReply : ReplyMessage {
        public List<ChatMessageData> messages;

        public GetChatMessagesReply() { }
    }

    [Serializable]
    public class FriendsChangedNotification : ReplyMessage {
        /// <summary>
        /// Carries no data; the friend list itself arrives only in GetFriendsReply.
        /// </summary>
        public FriendsChangedNotification() { }
    }

    [Serializable]
    public class ChatNotification : ReplyMessage {
        public ChatMessageData message;

        public ChatNotification() { }
    }

    [Serializable]
    public class ChallengeNotification : ReplyMessage {
        /// <summary>
        /// A challenge carries a FriendMatchData, while its cancellation carries just the senderId.
        /// </summary>
        public FriendMatchData match;

        public ChallengeNotification() { }
    }

    [Serializable]
    public class ChallengeCancelledNotification : ReplyMessage {
        public int senderId;

        public ChallengeCancelledNotification() { }
    }
}
