/*
 * Declares the data shapes passed between client and server: plain structs for profiles, chat,
 * friends, quests and rewards, enums whose explicit numbers fix their values, and message classes
 * marked Serializable. Client requests derive from ToServerMessage and hand a session id to that
 * base through their second constructor. Server answers derive from ReplyMessage and carry the
 * result fields. The only logic is VendorPrices.GetPrice, which maps a rarity and an elite flag
 * onto a flat six-entry price array.
 */
using System;
using GarbeRio.GenericServer;

namespace GarbeRio.Extraordinaries.Server {
    //Generic server structs required to be serialized

    public struct ProfileInformation {
        public string username;
        public double rating;
        public double ratingsDeviation;
        public int rank;
        public int wins;
        public int losses;
        public DateTime joinDate;
        public int profilePictureId;
        public int SPexperience;
        public int userId;
        public string referralCode;
        public int leaderboardRank;
    }

    public struct UserInformation {
        public string username;
        public string email;
        public double rating;
        public double trueRating;
        public double ratingsDeviation;
        public int wins;
        public int losses;
        public int influence;
        public int SPexperience;
        public int userId;
        public string referralCode;
        public bool referrerSet;
        public string facebookId;
        public int registerPlatform;
        public bool isPasswordSetByUser;
        public int leaderboardRank;
        public int profilePictureId;
        public ulong steamId;
    }

    public struct ChatMessageData
    {
        public int senderId;
        public int receiverId;
        public string message;
        public DateTime time;
    }

    public struct FriendMatchData {
        public int senderId;
        public int receiverId;
        public int senderDeckId;
        public int receiverDeckId;
        public int senderLevel;
        public int senderRank;
        public int gameCode;
    }

    public struct FriendInformation {
        public int senderId;
        public int receiverId;
        public string username;
        public bool online;
        /// <summary>
        /// Typed as FriendRequestStatus, so a stored status is one of the numbers 0 to 3 declared
        /// in that enum below.
        /// </summary>
        public FriendRequestStatus status;
    }

    public enum QuestStatus {
        /// <summary>
        /// NULL takes the value 0, so a default-initialized QuestStatus reads as NULL rather than
        /// LOCKED.
        /// </summary>
        NULL,
        LOCKED,
        IN_PROGRESS,
        COMPLETE,
        CLAIMED
    }

    public enum QuestType {
        /// <summary>
        /// As with QuestStatus, 0 is NULL, so an unset QuestType does not silently mean STARTER.
        /// </summary>
        NULL,
        STARTER,
        BASIC,
        CABAL,
        DAILY,
        ACHIEVEMENT
    }

    public struct QuestData {
        public int id;
        public int type;
        public int status;
        /// <summary>
        /// Both dates are nullable, so a quest can be held with no start or completion time
        /// recorded.
        /// </summary>
        public DateTime? startDate;
        public DateTime? completionDate;
        public QuestPartData[] parts;
        public QuestRewardData reward;
        public string name;
        public int translationKey;
        public int preReq;
    }

    public struct QuestPartData {
        public int id;
        public int questId;
        public int successCondition;
        public int progression;
        public int requiredCount;
        public bool isComplete;
        public string del;
    }

    public struct QuestRewardData {
        public int type;
        public int influence;
        public int cardId;
    }

    public enum QuestRewardType {
        NULL,
        INFLUENCE,
        CARD,
        RANDOM_CARD,
        // DAILIES
        RANDOM_PROMO_CARD = 5,
        RANDOM_COMMON_CARD,
        RANDOM_UNCOMMON_CARD,
        RANDOM_RARE_CARD,
        // CABAL REWARDS
        RANDOM_ZAHIR_CARD = 10,
        RANDOM_BEARCLAW_CARD,
        RANDOM_DANANN_CARD,
        RANDOM_VRIL_CARD,
        RANDOM_OSIRIS_CARD,
        RANDOM_DRAGON_CARD,
        RANDOM_PRIMAL_CARD,
        RANDOM_DOMINION_CARD,
        RANDOM_NETHER_CARD,
        RANDOM_NEUTRAL_CARD,
        // PROMO BOXES
        RANDOM_PROMO_VRIL_VS_DRAGON_CARD = 20,
        RANDOM_PROMO_BEARCLAW_VS_OSIRIS_CARD,
        RANDOM_PROMO_ZAHIR_VS_DANANN_CARD
    }

    public enum WinnerInfo
    {
        /// <summary>
        /// Unknown is 0, so a default WinnerInfo reads as Unknown.
        /// </summary>
        Unknown = 0,
        Self = 1,
        Opponent = 2,
    }


    // ------------- iOS Related ---------------------------------
    public enum StoreError {
        /// <summary>
        /// Members are listed out of numeric order. OK is implicitly 0 and the others carry
        /// explicit values 1 to 4, so the declared order says nothing about the numbers.
        /// </summary>
        OK,
        RECEIPT_INVALID = 3,
        PURCHASE_EXISTS = 2,
        COULD_NOT_REACH_APPSTORE = 1,
        TRANSACTION_FAILED = 4
    }
    //--------------------------------------------------

    public class VendorPrices {
        /// <summary>
        /// Laid out as one pair per rarity: the normal price at the even index and the elite price
        /// at the odd index after it.
        /// </summary>
        public int[] prices;

        public VendorPrices() {
            // Six slots cover rarities 0, 1 and 2; every price is 0 until the array is filled in.
            prices = new int[6];
        }

        public int GetPrice(int rarity, bool elite) {
            // Convert.ToInt32 turns elite into 0 or 1. Rarity 1 with elite true reads index 3, and
            // rarity 2 without elite reads index 4. A rarity below 0 or above 2 throws
            // IndexOutOfRangeException.
            return prices[(rarity * 2) + Convert.ToInt32(elite)];
        }
    }

    public enum SOCIAL_PLATFORM
    {
        /// <summary>
        /// UNDEFINED is 0, so an unset SOCIAL_PLATFORM falls to it rather than to a real platform.
        /// </summary>
        UNDEFINED = 0,
        FACEBOOK = 1,
        TWITTER = 2,
        GAMECENTER = 3,
        GOOGLE = 4,
        STEAM = 5,
    }

    public enum PLATFORM
    { UNDEFINED = 0, WEB = 1, ANDROID = 2, IOS = 3, IOS_CN = 4, WP7 = 5, ANDROID_SAMSUNG = 6, MAC = 7, WP8 = 8, MUNERIS_AMAZON = 9, MUNERIS_GOOGLE = 10, MUNERIS_SAMSUNG = 11, MUNERIS_IOS = 12, ANDROID_ADJUST = 13, ANDROID_RUSSIAN = 14, IOS_RUSSIAN = 15, STEAM = 16, }

    public enum FriendRequestStatus
    {
        /// <summary>
        /// Pending is 0, so a default FriendRequestStatus reads as Pending.
        /// </summary>
        Pending = 0,
        Accepted = 1,
        Ignored = 2,
        Blocked = 3,
    }

    public struct RewardCards {
        /// <summary>
        /// Each rarity slot is nullable, so any of the three can be empty independently of level.
        /// </summary>
        public int? common;
        public int? uncommon;
        public int? rare;
        public int level;

    }


    public struct RewardCardProductPrices {
        public int unlockUncommon;
        public int unlockRare;
        public int redrawCommon;
        public int redrawUncommon;
        public int redrawRare;
    }
}


namespace GarbeRio.Extraordinaries.Server
{
    // Client messages

    [Serializable]
    public class StartedAIMatchMessage : ToServerMessage {
        /// <summary>
        /// The empty constructor leaves the session id to the base's parameterless constructor,
        /// while the second passes sessionIdP to the base; the other client messages here follow
        /// the same pair.
        /// </summary>
        public StartedAIMatchMessage() { }
        public StartedAIMatchMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SetUserSkippedTutorialMessage : ToServerMessage {
        public SetUserSkippedTutorialMessage() { }
        public SetUserSkippedTutorialMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SetUserCompletedTutorialMessage : ToServerMessage {
        public int tutorialId;

        public SetUserCompletedTutorialMessage() { }
        public SetUserCompletedTutorialMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class UnlockRewardCardMessage : ToServerMessage {
        public int rarity;
        public int level;
        public UnlockRewardCardMessage() { }
        /// <summary>
        /// Stores both values on the message after the base constructor has taken the session id.
        /// </summary>
        public UnlockRewardCardMessage(int sessionIdP, int rarity, int level) : base(sessionIdP) {
            this.rarity = rarity;
            this.level = level;
        }
    }

    [Serializable]
    public class SynchroniseDeckMessage : ToServerMessage {
        public DeckData deck;
        public bool modified;
        public SynchroniseDeckMessage() { }
        public SynchroniseDeckMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class StillAliveMessage : ToOpponentMessage {
        public StillAliveMessage() { }
        public StillAliveMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class WonSinglePlayerGameMessage : ToServerMessage {
        public WonSinglePlayerGameMessage() { }
        public WonSinglePlayerGameMessage(int sessionIdP) : base(sessionIdP) { }
    }



    //Server replies/messages

    [Serializable]
    public class StartedAIMatchReply : ReplyMessage {
        public InitPlayerData playerData;

        public StartedAIMatchReply() { }
    }

    [Serializable]
    public class SetUserSkippedTutorialReply : ReplyMessage {
        public bool success;

        public SetUserSkippedTutorialReply() { }
    }

    [Serializable]
    public class SetUserCompletedTutorialReply : ReplyMessage {
        /// <summary>
        /// Carries no fields beyond what ReplyMessage itself holds, as does StillAliveReply.
        /// </summary>
        public SetUserCompletedTutorialReply() { }
    }

    [Serializable]
    public class UnlockRewardCardReply : ReplyMessage {
        public int cardclass;
        public UnlockRewardCardReply() { }
    }

    [Serializable]
    public class SynchroniseDeckReply : ReplyMessage {
        public DeckData deck;
        public SynchroniseDeckReply() { }
    }

    [Serializable]
    public class StillAliveReply : ReplyMessage {
        public StillAliveReply() { }
    }
}
