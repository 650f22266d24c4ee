using System;
using CalnoRix.Communication;
namespace CalnoRix.Core.Security
{
    /// <summary>
    /// Event raised when the client Proxy settings have changed.
    /// </summary>
    public class ProxySettingsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only passes on the new settings; handlers may replace them through the setter.
        /// </summary>
        private ProxySettings _proxySettings;
        public ProxySettingsChangedEventArgs(ProxySettings proxySettings) { ProxySettings = proxySettings; }

        public ProxySettings ProxySettings
        {
            get { return _proxySettings; }
            set { _proxySettings = value; }
        }
        
    }
}
