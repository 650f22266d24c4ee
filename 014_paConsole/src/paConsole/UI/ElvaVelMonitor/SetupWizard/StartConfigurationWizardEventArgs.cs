/*
 * Event arguments that hand the monitor client manager to a handler that starts the configuration
 * wizard; the constructor stores it in the settable Client property.
 */
using System;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace paConsole.UI.ElvaVelMonitor.SetupWizard
{
    public class StartConfigurationWizardEventArgs : EventArgs
    {
        #region Properties
        private WcfDorveTiaClientManager _client;
        public WcfDorveTiaClientManager Client
        {
            get { return _client; }
            set { _client = value; }
        }
        #endregion

        public StartConfigurationWizardEventArgs(WcfDorveTiaClientManager client)
        {
            Client = client;
        }
    }
}
