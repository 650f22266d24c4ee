/*
 * Wraps a LoginSettingsResponse in standard event data, so subscribers receive the login settings
 * reply the monitor returned.
 */
using System;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace paConsole.UI.ElvaVelMonitor.MonitorEventArgs
{
    public class LoginSettingsResponseEventArgs : EventArgs
    {
        private LoginSettingsResponse _response;

        public LoginSettingsResponseEventArgs(LoginSettingsResponse response)
        {
            Response = response;
        }

        public LoginSettingsResponse Response
        {
            get { return this._response; }
            set { this._response = value; }
        }
    }
}
