using System;

namespace GarbeRio.GenericServer {
    /// <summary>
    /// The server's answer to a message; error is null or empty when the message succeeded.
    /// </summary>
    [Serializable]
    public class ReplyMessage {
        public string error;

        public ReplyMessage() { }
    }
}
