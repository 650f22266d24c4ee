/*
 * Two internal ServiceClientFactory subclasses, one for agent state clients and one for
 * independent sites clients. Each constructor hands its arguments unchanged to the base. The base
 * resolves the address and JWT lazily, caches one client, and rebuilds it through
 * CreateServiceClient when the JWT, address or proxy settings change.
 */
using System;
using System.Net;
using ZalriVio.AgentState.Client;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using ZalriVio.IndependentSites.Client;

namespace FolderTreeSync
{
    /// <summary>
    /// Client factory for <see cref="IAgentStateServiceClient"/>
    /// </summary>
    /// <remarks>
    /// Pass url provider and token provider delegates. Provider call happens lazily when client instance will be needed
    /// </remarks>
    internal class AgentStateClientFactory : ServiceClientFactory<IAgentStateServiceClient, AgentStateServiceClient>
    {
        public AgentStateClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider) { }
        /// <summary>
        /// Invoked only from the base under its lock, with the proxy the controller chose for this
        /// address.
        /// </summary>
        protected override AgentStateServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            return new AgentStateServiceClient(address, proxy);
        }
    }

    /// <summary>
    /// Same pattern as the agent state factory; a caller supplies the address and token delegates.
    /// </summary>
    internal class IndependentSitesClientFactory : ServiceClientFactory<IIndependentSitesClient, IndependentSitesClient>
    {
        public IndependentSitesClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }
        protected override IndependentSitesClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            return new IndependentSitesClient(address, proxy);
        }
    }
}
