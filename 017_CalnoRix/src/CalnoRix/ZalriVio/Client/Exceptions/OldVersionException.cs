/*
 * Exception for an agent version mismatch, optionally carrying the version that was found and the
 * connection type involved. Both properties are get-only auto-properties, so only the two
 * constructors that take a Version assign them. Instances built with the other constructors leave
 * VersionFound null and ConnectionType at its default value.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Exceptions
{
    [Serializable]
    public class OldVersionException : Exception
    {
        /// <summary>
        /// OldVersionException constructor
        /// </summary>
        public OldVersionException() : base()
        {
        }

        /// <summary>
        /// OldVersionException constructor
        /// </summary>
        /// <param name="message"></param>
        public OldVersionException(string message) : base(message)
        {
        }

        /// <summary>
        /// OldVersionException constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public OldVersionException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// OldVersionException constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected OldVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Builds the message from the found version and CalnoRix.ZalriVio.Utils.Version, so
        /// handlers can show both versions without formatting them again.
        /// </summary>
        public OldVersionException(Version oVersion, CalnoRix.ZalriVio.ConnectionType connectionType) : base(String.Format("Agent version does not match this running version of ZalriVio.\r\nVersion found {0}\r\n Running version {1}", oVersion, CalnoRix.ZalriVio.Utils.Version))
        {
            VersionFound = oVersion;
            ConnectionType = connectionType;
        }

        /// <summary>
        /// Same data as the constructor above, but the caller's message is used unchanged instead
        /// of the built-in version comparison text.
        /// </summary>
        public OldVersionException(string Message, Version oVersion, CalnoRix.ZalriVio.ConnectionType connectionType) : base(Message)
        {
            VersionFound = oVersion;
            ConnectionType = connectionType;
        }

        /// <summary>
        /// VersionFound
        /// </summary>
        public Version VersionFound { get; }

        /// <summary>
        /// ConnectionType
        /// </summary>
        public CalnoRix.ZalriVio.ConnectionType ConnectionType { get;}
    }
}
