/*
 * Builds agent-state service clients for the shared ServiceClientFactory base, which caches one
 * client and supplies its address, proxy, JWT, organization id and caller id.
 */
using ZalriVio.AgentState.Client;
using System;
using System.Net;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
namespace A
{
    internal class AgentStateServiceClientFactory : ServiceClientFactory<IAgentStateServiceClient, AgentStateServiceClient>
    {
        public AgentStateServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
                    : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        /// <summary>
        /// Only constructs the client; the base sets its credentials afterwards and rebuilds it
        /// when the JWT, the address or the proxy settings change.
        /// </summary>
        protected override AgentStateServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        => new AgentStateServiceClient(address, proxy);
    }
}
