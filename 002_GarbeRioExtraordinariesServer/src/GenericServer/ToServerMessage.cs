using System;

namespace GarbeRio.GenericServer {
    /// <summary>
    /// A message from a client to the server; the session id tells the server who sends it.
    /// </summary>
    [Serializable]
    public class ToServerMessage {
        public int sessionId;

        public ToServerMessage() { }
        public ToServerMessage(int sessionIdP) {
            sessionId = sessionIdP;
        }
    }
}
