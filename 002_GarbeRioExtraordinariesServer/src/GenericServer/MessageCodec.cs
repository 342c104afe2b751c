using System;
using System.Text.Json;

namespace GarbeRio.GenericServer {
    /// <summary>
    /// The wire form of a message: one line of JSON naming the message's type, with the number
    /// that pairs a reply with its message (0 for a message the server sends of its own accord).
    /// </summary>
    public static class MessageCodec {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        private class Envelope {
            public int id;
            public string type;
            public JsonElement body;
        }

        public static string Encode(int id, object message) {
            Envelope envelope = new Envelope {
                id = id,
                type = message.GetType().FullName,
                body = JsonSerializer.SerializeToElement(message, message.GetType(), options)
            };
            return JsonSerializer.Serialize(envelope, options);
        }

        /// <summary>
        /// The message of a line; a type this library does not hold throws.
        /// </summary>
        public static object Decode(string line, out int id) {
            Envelope envelope = JsonSerializer.Deserialize<Envelope>(line, options);
            id = envelope.id;
            Type type = typeof(MessageCodec).Assembly.GetType(envelope.type, true);
            return envelope.body.Deserialize(type, options);
        }
    }
}
