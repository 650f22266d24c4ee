/*
 * Picks the provider that does the analytics work when the session is created, then forwards every
 * call to it. It reads the address under "GoogleAnalyticsK8sService" from the session's
 * ServicesUrl. A non-empty address without "asmx" gives a GoogleAnalyticsClientProxy bound to that
 * address. An empty address, or one with "asmx", gives an AnalyticProvider that finds its own URL.
 * If reading the address throws, no provider is made, the forwarding methods do nothing and
 * Service returns null.
 */
using System;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.Analytics.WsClients;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.Core.Services;
using log4net;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    public class GoogleAnalyticsClientProvider : IAnalyticProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Analytics.GoogleAnalyticsClientProvider");
        public event EventHandler GoogleAnalyticsServiceFoundedEvent;
        private IAnalyticProvider _analyticProvider;

        public IAnalyticService Service => _analyticProvider?.Service;
        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        public void OnSessionCreated(ZalriVioSession session)
        {
            string address = GetGoogleanalyticsAddress(session);
            if (address != null)
            {
                if (IsCloudAnalyticUrl(address))
                {
                    _analyticProvider = new GoogleAnalyticsClientProxy(address, session);
                }
                else
                {
                    _analyticProvider = new AnalyticProvider();
                }

                // The current handlers are copied here, so they must be attached to this object
                // before OnSessionCreated for the founded event to reach them.
                _analyticProvider.GoogleAnalyticsServiceFoundedEvent += GoogleAnalyticsServiceFoundedEvent;
                _analyticProvider.OnSessionCreated(session);
            }
            else
            {
                Logger.Error("Failed to create GoogleAnalyticsProvider");
            }
        }

        public void OnSessionEnded(ZalriVioSession session)
        {
            _analyticProvider?.OnSessionEnded(session);
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
            _analyticProvider?.UpdateAvailableServers(session);
        }

        public void FillSessionData(AnalyticData data)
        {
            _analyticProvider?.FillSessionData(data);
        }

        public void SendReport(AnalyticData data)
        {
            _analyticProvider?.SendReport(data);
        }

        private bool IsCloudAnalyticUrl(string address)
        {
            // Example: an empty string from a missing key, or any address containing "asmx", gives
            // false, and any other non-empty address gives true.
            if (address.Equals(string.Empty) || address.Contains("asmx"))
            {
                return false;
            }
            return true;
        }

        private string GetGoogleanalyticsAddress(ZalriVioSession session)
        {
            try
            {
                // A missing key returns an empty string, which selects AnalyticProvider. Null is
                // returned only when the lookup throws, for instance on a null link in the
                // property chain.
                return session.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("GoogleAnalyticsK8sService", out var result) ? result : string.Empty;
            }
            catch (Exception e)
            {
                Logger.Error($"Failed to get GoogleAnalyticsK8sService url from Consul", e);
                return null;
            }
        }
    }
}
