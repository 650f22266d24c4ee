/*
 * Wraps a PrivateConfigurationSettingsResponse as event data, so handlers can receive the private
 * configuration reply. The constructor sets it, but it stays publicly settable.
 */
using System;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace paConsole.UI.ElvaVelMonitor.MonitorEventArgs
{
    public class PrivateConfigurationResponseEventArgs : EventArgs
    {
        private PrivateConfigurationSettingsResponse _response;
        public PrivateConfigurationResponseEventArgs(PrivateConfigurationSettingsResponse response)
        {
            Response = response;
        }

        public PrivateConfigurationSettingsResponse Response
        {
            get { return this._response; }
            set { this._response = value; }
        }
    }
}
