using System;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// The client's side of the web service sessions: the id of the current session, which the
    /// session providers set at log-on and the SOAP extensions write into every message header.
    /// </summary>
    public class ClientSessionFactory
    {
        /// <summary>
        /// Guid.Empty until a session provider sets it.
        /// </summary>
        public static Guid SessionId { get; set; }
    }
}
