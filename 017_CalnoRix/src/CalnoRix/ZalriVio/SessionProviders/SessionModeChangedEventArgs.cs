/*
 * Reports a session moving between two online statuses. All three values are fixed in the
 * constructor and are read-only afterwards.
 */
using System;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.SessionProviders
{
    public class SessionModeChangedEventArgs : EventArgs
    {
        public SessionModeChangedEventArgs(ZalriVioSession session, OnlineStatus oldStatus, OnlineStatus newStatus)
        {
            this.Session = session;
            this.OldStatus = oldStatus;
            this.NewStatus = newStatus;
        }

        public ZalriVioSession Session { get; private set; }
        public OnlineStatus OldStatus { get; private set; }
        public OnlineStatus NewStatus { get; private set; }
    }
}
