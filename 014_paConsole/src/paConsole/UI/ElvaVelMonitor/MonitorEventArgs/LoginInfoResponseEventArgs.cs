/*
 * Carries a LoginInfoResponse as standard event data, so a login info reply can be passed to event
 * handlers without conversion.
 */
using System;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace paConsole.UI.ElvaVelMonitor.MonitorEventArgs
{
    public class LoginInfoResponseEventArgs : EventArgs
    {
        private LoginInfoResponse _response;

        public LoginInfoResponseEventArgs(LoginInfoResponse response)
        {
            Response = response;
        }

        public LoginInfoResponse Response
        {
            get { return this._response; }
            set { this._response = value; }
        }
    }
}
