using System;

namespace GarbeRio.GenericServer {
    /// <summary>
    /// A message that the server hands on to the sender's opponent in a match.
    /// </summary>
    [Serializable]
    public class ToOpponentMessage : ToServerMessage {
        public ToOpponentMessage() { }
        public ToOpponentMessage(int sessionIdP) : base(sessionIdP) { }
    }
}
