using System;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// A failed connection to an extension, with the reason the console acts on.
    /// </summary>
    [Serializable]
    public class ExtensionConnectionException : Exception
    {
        public ExtensionConnectionException(string message, ExtensionErrorReason reason)
            : base(message)
        {
            Reason = reason;
        }

        public ExtensionErrorReason Reason { get; }

        /// <summary>
        /// The reason, under the name the older callers use.
        /// </summary>
        public ExtensionErrorReason ErrorCode => Reason;

        public string Details { get; set; }

        /// <summary>
        /// The exception for an error code an agent reported: the code is the reason (Unknown for a
        /// code this version does not know).
        /// </summary>
        public static ExtensionConnectionException FromErrorCode(int errorCode, string message, int extensionType, string details)
        {
            var reason = Enum.IsDefined(typeof(ExtensionErrorReason), errorCode) ? (ExtensionErrorReason)errorCode : ExtensionErrorReason.Unknown;
            return new ExtensionConnectionException(message, reason) { Details = details };
        }
    }
}
