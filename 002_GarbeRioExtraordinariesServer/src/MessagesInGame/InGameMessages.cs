/*
 * Defines the serializable match messages: setting up a player, polling, reporting an AI match
 * result and sending moves. A move derives from ToOpponentMessage rather than ToServerMessage, and
 * the opponent receives that same PlayerMoveMessage wrapped in OpponentMoveNotification. The two
 * remaining notifications are ReplyMessage types with no fields.
 */
using System;
using GarbeRio.GenericServer;
using GarbeRio.Extraordinaries.Server;

namespace MessagesInGame {
    // Client messages

    [Serializable]
    public class InitPlayerMessage : ToServerMessage {
        public int deckId;
        public bool friendMatch;
        public int gameCode;

        public InitPlayerMessage() { }
        public InitPlayerMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class StartPollMessage : ToServerMessage {
        public StartPollMessage() { }
        public StartPollMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class FinishedAIMatchMessage : ToServerMessage {
        public int winner;

        public FinishedAIMatchMessage() { }
        public FinishedAIMatchMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class PlayerMoveMessage : ToOpponentMessage {
        public int moveType;
        public int playerId;
        public int cardId;
        public int targetCardId;
        public int x;
        public int y;
        /// <summary>
        /// Each move carries a checksum int alongside its card ids and its x and y values.
        /// </summary>
        public int checksum;

        public PlayerMoveMessage() { }
        public PlayerMoveMessage(int sessionIdP) : base(sessionIdP) { }
    }

    // Server replies/messages

    [Serializable]
    public class InitPlayerReply : ReplyMessage {
        public InitPlayerData[] playerData;
        public int playerID;
        public int gridType;
        /// <summary>
        /// Setup returns a random seed and a board layout string, with the player's and the
        /// opponent's decks as int arrays.
        /// </summary>
        public int randomSeed;
        public string boardLayout;
        public int[] deck;
        public int[] opponentDeck;

        public InitPlayerReply() { }
    }

    [Serializable]
    public class OpponentMoveNotification : ReplyMessage {
        public PlayerMoveMessage move;

        public OpponentMoveNotification() { }
    }

    [Serializable]
    public class DesyncronizedNotification : ReplyMessage {
        public DesyncronizedNotification() { }
    }

    [Serializable]
    public class OpponentLeftNotification : ReplyMessage {
        public OpponentLeftNotification() { }
    }
}
