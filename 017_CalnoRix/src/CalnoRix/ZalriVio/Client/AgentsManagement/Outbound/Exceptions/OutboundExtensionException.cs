using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    /// <summary>
    /// Represents a generic Exception for any outbound 
    /// </summary>
    public class OutboundExtensionException : Exception
    {
        /// <summary>
        /// Carries only a message, so callers can catch every outbound extension failure through
        /// this one base type.
        /// </summary>
        public OutboundExtensionException(string message) : base(message) { }
    }

    /// <summary>
    /// Represents a specific Exception when the data collector we started to listen is not connected here 
    /// </summary>
    public class OutboundDataCollectorIsNotConnectedException : OutboundExtensionException
    {
        /// <summary>
        /// Derives from the outbound base, so a handler for that base catches it too.
        /// </summary>
        public OutboundDataCollectorIsNotConnectedException(string message) : base(message) { }
    }

    /// <summary>
    ///  Represents a specific Exception when the extension site does not match 
    /// </summary>
    public class ExtensionSiteMismatchException : OutboundExtensionException
    {
        /// <summary>
        /// Also an outbound extension failure, raised with a caller-supplied message.
        /// </summary>
        public ExtensionSiteMismatchException(string message) : base(message) { }
    }
}
