using System;
using System.Net;
using ZalriVio.Client.Base;

namespace ZalriVio.UM.ShadowAccounts.Client
{
    /// <summary>
    /// The user management service's shadow accounts. The protobuf client the service client factory builds for an address and proxy.
    /// </summary>
    public class UmShadowAccountsClient : BaseProtobufClient, IUmShadowAccountsClient
    {
        public UmShadowAccountsClient(Uri serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }
    }
}
