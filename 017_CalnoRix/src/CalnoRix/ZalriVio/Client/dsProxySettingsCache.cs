/*
 * Caches the proxy settings, read once from the private configuration service when the cache is
 * built; Set replaces them and Remove resets them.
 */
using CalnoRix.API;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.General;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class dsProxySettingsCache
    {

        public dsProxySettingsCache()
        {
            try
            {
                IPrivateConfiguration privConfig = ServiceDirector.GetService<IPrivateConfiguration>();
                ProxySettings = privConfig.PrivateConfig.ProxySettings;
            }
            catch (Exception ex)
            {
                // A failure is written to debug output and leaves ProxySettings null.
                apiHelperFunctions.OutputDebugString(sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        public ProxySettings ProxySettings { get; private set; }

        public void Set(ProxySettings proxySettings)
        {
            this.ProxySettings = proxySettings;
        }

        public void Remove(string resourceId)
        {
            // Only one value is held, so removal for any resource falls back to
            // ProxySettings.Default.
            this.ProxySettings = ProxySettings.Default;
        }
    }
}
