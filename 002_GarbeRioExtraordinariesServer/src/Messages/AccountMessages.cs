/*
 * Defines the serializable account messages. These cover log-in and registration in password and
 * Facebook forms, changes to name, e-mail, password and Facebook id, and requests for the player's
 * state, along with the replies that carry data back. Requests derive from ToServerMessage and
 * take the session id in their second constructor, and replies derive from ReplyMessage.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GenericServer;
using GarbeRio.Extraordinaries.Server;

namespace Messages {
    // Client messages

    [Serializable]
    public class LogInMessage : ToServerMessage {
        public string account;
        public string password;
        /// <summary>
        /// Both log-in forms send platform as an int and the client version as a string. The
        /// register forms send platform but no version.
        /// </summary>
        public int platform;
        public string version;

        public LogInMessage() { }
        public LogInMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class LogInFacebookMessage : ToServerMessage {
        /// <summary>
        /// The Facebook log-in sends an id and an e-mail address but no password.
        /// </summary>
        public string facebookId;
        public string email;
        public int platform;
        public string version;

        public LogInFacebookMessage() { }
        public LogInFacebookMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RegisterMessage : ToServerMessage {
        public string account;
        public string password;
        public int platform;

        public RegisterMessage() { }
        public RegisterMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RegisterFacebookMessage : ToServerMessage {
        public string account;
        public string facebookId;
        public int platform;

        public RegisterFacebookMessage() { }
        public RegisterFacebookMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SetPasswordMessage : ToServerMessage {
        /// <summary>
        /// Carries account, e-mail, password and Facebook id together, so one request can set all
        /// four.
        /// </summary>
        public string account;
        public string email;
        public string password;
        public string facebookId;

        public SetPasswordMessage() { }
        public SetPasswordMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SetUserNameMessage : ToServerMessage {
        public string username;
        public string email;

        public SetUserNameMessage() { }
        public SetUserNameMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SetFacebookIdMessage : ToServerMessage {
        public string facebookId;
        public string email;

        public SetFacebookIdMessage() { }
        public SetFacebookIdMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RemoveFacebookIdMessage : ToServerMessage {
        /// <summary>
        /// Has no fields, so the session alone names the account.
        /// </summary>
        public RemoveFacebookIdMessage() { }
        public RemoveFacebookIdMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetUserInfoAndCardsMessage : ToServerMessage {
        public GetUserInfoAndCardsMessage() { }
        public GetUserInfoAndCardsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ChooseDefaultDeckMessage : ToServerMessage {
        public int deckId;

        public ChooseDefaultDeckMessage() { }
        public ChooseDefaultDeckMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetAccountCreatedMessage : ToServerMessage {
        public GetAccountCreatedMessage() { }
        public GetAccountCreatedMessage(int sessionIdP) : base(sessionIdP) { }
    }

    // Server replies/messages

    [Serializable]
    public class LogInReply : ReplyMessage {
        /// <summary>
        /// The session id handed out at log-in, an int like the sessionIdP that the request
        /// constructors take.
        /// </summary>
        public int sessionId;

        public LogInReply() { }
    }

    [Serializable]
    public class RegisterReply : ReplyMessage {
        public string account;

        public RegisterReply() { }
    }

    [Serializable]
    public class GetUserInfoAndCardsReply : ReplyMessage {
        /// <summary>
        /// Gathers the player's whole state in one reply: profile, card pool, decks, tutorial and
        /// setup flags, reward cards, match counts, influence spent and any ongoing duel.
        /// </summary>
        public UserInformation userInfo;
        public List<CardCountData> cardPool;
        public List<DeckData> deckList;
        public bool isDefaultDeckChosen;
        public bool isBoosterChosen;
        public int tutorialElite;
        public bool userSkippedTutorial;
        public List<int> tutorialsDone;
        public List<RewardCards> rewardCards;
        public int rankedMatches;
        public int friendMatches;
        public int influenceSpent;
        public bool kickstarterCampaignEnabled;
        public int ongoingDuel;

        public GetUserInfoAndCardsReply() { }
    }

    [Serializable]
    public class ChooseDefaultDeckReply : ReplyMessage {
        public DeckData deck;
        /// <summary>
        /// Returns the card pool alongside the deck, so the client can replace both at once.
        /// </summary>
        public List<CardCountData> cardPool;

        public ChooseDefaultDeckReply() { }
    }

    [Serializable]
    public class GetAccountCreatedReply : ReplyMessage {
        /// <summary>
        /// The creation date arrives as an int, not as a DateTime like GetQuestsReply.nextDailies.
        /// </summary>
        public int creationDate;

        public GetAccountCreatedReply() { }
    }
}
