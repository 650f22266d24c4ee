/*
 * Asks handlers about forcing a session log-off. Because it derives from CancelEventArgs, a
 * handler can set Cancel to stop it.
 */
using System;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using UserManagement.DataContracts;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.SessionProviders
{
    public class SessionForceLogoffEventArgs : CancelEventArgs
    {
        public SessionForceLogoffEventArgs(LogOffReason reason)
        {
            this.Reason = reason;
            // The session is renewed unless the two-argument form says otherwise.
            this.RenewSession = true;
        }

        public SessionForceLogoffEventArgs(LogOffReason reason, bool renewSession)
            : this(reason)
        {
            // This runs after the chained constructor, so the given value overrides the default of
            // true.
            RenewSession = renewSession;
        }
        
        /// <summary>
        /// This keeps DateTime's default value unless it is assigned.
        /// </summary>
        public DateTime UntilTimeUtc { get; set; }
        public LogOffReason Reason { get; private set; }
        public object Tag { get; set; }
        public bool RenewSession { get; set; }
    }
}
