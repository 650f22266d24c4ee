using System;
using System.Net;
using ZalriVio.Client.Base;

namespace ZalriVio.BrokerDiscovery.Client
{
    /// <summary>
    /// The broker discovery service. The protobuf client the service client factory builds for an address and proxy.
    /// </summary>
    public class BrokerDiscoveryServiceClient : BaseProtobufClient, IBrokerDiscoveryServiceClient
    {
        public BrokerDiscoveryServiceClient(Uri serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }
    }
}
