using System;
using System.Net;
using ZalriVio.Client.Base;

namespace ZalriVio.IndependentSites.Client
{
    /// <summary>
    /// The independent sites service. The protobuf client the service client factory builds for an address and proxy.
    /// </summary>
    public class IndependentSitesClient : BaseProtobufClient, IIndependentSitesClient
    {
        public IndependentSitesClient(Uri serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }
    }
}
