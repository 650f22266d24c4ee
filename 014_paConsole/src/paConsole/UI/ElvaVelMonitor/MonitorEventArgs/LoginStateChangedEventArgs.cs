/*
 * Event data for a login state change: the new monitor status together with the accompanying
 * MonirtorErrorsInfo. Both are set by the constructor but remain publicly writable afterwards.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;

namespace paConsole.UI.ElvaVelMonitor.MonitorEventArgs
{
    public class LoginStateChangedEventArgs : EventArgs
    {
        private MonirtorErrorsInfo _monirtorErrorsInfo;

        public LoginStateChangedEventArgs(eMonitorStatus status, MonirtorErrorsInfo monirtorErrorsInfo)
        {
            Status = status;
            MonirtorErrorsInfo = monirtorErrorsInfo;
        }

        public eMonitorStatus Status { get; set; }
        public MonirtorErrorsInfo MonirtorErrorsInfo
        {
            get { return this._monirtorErrorsInfo; }
            set { this._monirtorErrorsInfo = value; }
        }

    }
}
