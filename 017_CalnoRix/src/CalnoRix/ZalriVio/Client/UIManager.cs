/*
 * Defines event-argument types for view changes, session creation and moniker requests.
 * ChangeViewEventArgs and OnSessionCreatedEventArgs fix their values in the constructor, while
 * MonikerServiceRequestEventArgs lets Args be replaced later.
 */
using System;
using System.Windows.Forms;
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.MonikerService;

namespace CalnoRix.ZalriVio.Client
{
    public class ChangeViewEventArgs : EventArgs
    {
        private eUserView _userView;
        private bool _cancel;
        private object _arg;

        public ChangeViewEventArgs(eUserView view, object arg)
        {
            UserView = view;
            Arg = arg;
        }

        public eUserView UserView
        {
            get { return _userView; }
            private set { _userView = value; }
        }

        /// <summary>
        /// The only writable member, so a handler can set it for the code that raised the event to
        /// read; it starts as false.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public object Arg
        {
            get { return _arg; }
            private set { _arg = value; }
        }
    }

    /// <summary>
    /// EventArgs for a created session.
    /// </summary>
    public class OnSessionCreatedEventArgs : EventArgs
    {
        private ZalriVioSession _session;

        public OnSessionCreatedEventArgs(ZalriVioSession session)
        {
            Session = session;
        }

        public ZalriVioSession Session
        {
            get { return _session; }
            private set { _session = value; }
        }
    }

    public class MonikerServiceRequestEventArgs : EventArgs
    {
        private string[] _args;

        public MonikerServiceRequestEventArgs(string[] args)
        {
            // The array is stored by reference, not copied, so later changes the caller makes to
            // it show through Args.
            Args = args;
        }

        /// <summary>
        /// Gets or sets the args.
        /// </summary>
        /// <value>The args.</value>
        public string[] Args
        {
            get { return _args; }
            set { _args = value; }
        }
    }
}
