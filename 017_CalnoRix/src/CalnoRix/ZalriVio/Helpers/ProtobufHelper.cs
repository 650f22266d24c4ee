using System;
using System.Reflection;
using Google.Protobuf;

namespace CalnoRix.ZalriVio.Helpers
{
    /// <summary>
    /// Decodes a base64 protobuf payload into the generated message type given.
    /// </summary>
    public static class ProtobufHelper
    {
        /// <summary>
        /// Null when the type is not a generated message or the payload does not decode.
        /// </summary>
        public static IMessage TryDeserializeBase64(string base64, Type messageType)
        {
            var parser = messageType?.GetProperty("Parser", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as MessageParser;
            if (parser == null)
                return null;
            try
            {
                return parser.ParseFrom(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                return null;
            }
            catch (InvalidProtocolBufferException)
            {
                return null;
            }
        }
    }
}
