using System;

namespace CalnoRix.API.apiNet
{
    public delegate void DomainDiscoveredEventHandler(object sender, DomainDiscoveredEventArgs arg);

    /// <summary>
    /// A domain that the network browser has just found.
    /// </summary>
    public class DomainDiscoveredEventArgs : EventArgs
    {
        public DomainDiscoveredEventArgs(sxDomainBrowser domain)
        {
            oDomain = domain;
        }

        public sxDomainBrowser oDomain { get; private set; }
    }
}
