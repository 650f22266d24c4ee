using System;
using System.Threading;

namespace CalnoRix.API.apiNet
{
    /// <summary>
    /// Browses the network's domains: on creation it asks the browser service for the domains
    /// (NetServerEnum with SV_TYPE_DOMAIN_ENUM) on a pool thread, adds each to Domains and raises
    /// DomainDiscovered for it. Where the service can't be asked, Domains stays empty and the
    /// failure is logged.
    /// </summary>
    public class sxNetworkBrowser
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(sxNetworkBrowser));

        public sxNetworkBrowser()
        {
            Domains = new sxDomainBrowserCollection();
            ThreadPool.QueueUserWorkItem(state => Discover());
        }

        public event DomainDiscoveredEventHandler DomainDiscovered;

        public sxDomainBrowserCollection Domains { get; private set; }

        /// <summary>
        /// The server types a machine list can be filtered by.
        /// </summary>
        public SV_101_TYPES AllOptions
        {
            get { return SV_101_TYPES.SV_TYPE_ALL; }
        }

        private void Discover()
        {
            try
            {
                foreach (var info in NetApi.ServerEnum(SV_101_TYPES.SV_TYPE_DOMAIN_ENUM, null))
                {
                    var domain = new sxDomainBrowser(info.sv101_name);
                    if (Domains.Add(domain))
                        DomainDiscovered?.Invoke(this, new DomainDiscoveredEventArgs(domain));
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to list the network's domains.", ex);
            }
        }
    }
}
