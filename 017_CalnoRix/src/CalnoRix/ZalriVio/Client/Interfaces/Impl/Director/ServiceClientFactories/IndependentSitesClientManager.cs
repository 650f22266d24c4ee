/*
 * Lazily builds one independent sites client factory, keeps it, and asks it for the client on
 * every call, all under a single lock. The factory comes from CloudDirector.Director for the
 * session held by the registered session provider.
 */
using ZalriVio.IndependentSites.Client;
using paClient.Core.Identities;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Configuration.Services;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class IndependentSitesClientManager : IIndependentSitesClientManager
    {
        /// <summary>
        /// Null until the first successful call. After that it is kept, so a later session change
        /// does not replace it in this instance.
        /// </summary>
        private IServiceClientFactory<IIndependentSitesClient> _independentSitesServiceClientFactory;
        private readonly object _lockObj = new object();

        public IndependentSitesClientManager()
        {
        }

        private IServiceClientFactory<IIndependentSitesClient> IndependentSitesServiceClientFactory { 
            get => _independentSitesServiceClientFactory; 
            set => _independentSitesServiceClientFactory = value; 
        }

        public IIndependentSitesClient GetIndependentSitesServiceClient()
        {
            // The lock covers both creating the factory and getting the client, so concurrent
            // callers share one factory.
            lock (_lockObj)
            {
                // If creation throws, the field stays null and the next call tries again.
                IndependentSitesServiceClientFactory = IndependentSitesServiceClientFactory ?? CreateIndependentSitesServiceClient();
                return IndependentSitesServiceClientFactory.GetServiceClient();
            }
        }

        private static IServiceClientFactory<IIndependentSitesClient> CreateIndependentSitesServiceClient()
        {
            var session = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession;
            // There is no factory without a current session, so the call fails instead of caching
            // anything.
            if (session == null)
            {
                throw new InvalidOperationException("ZalriVio Session is not initialized");
            }

            var clientFactory = CloudDirector.Director.GetIndependentSitesServiceClientFactory(session);
            if (clientFactory == null)
            {
                throw new InvalidOperationException("The URL for Independent Sites service is not configured");
            }

            return clientFactory;
        }
    }
}
