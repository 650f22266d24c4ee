/*
 * Wires together the objects that collect Horizon data. CreateHorizonDataCollector checks its
 * arguments, builds a data provider, and pairs it with a RecordsFetcher inside a
 * SampleEventArgsCreator to form a DataCollector. CreateHorizonDataProvider builds the dependency
 * graph bottom-up, creating each object before anything that receives it. Several instances are
 * shared between consumers rather than created once per consumer.
 */
using System;
using ZalriVio.Horizon.API.CollectorServices;
using ZalriVio.Horizon.API.DaevreMex;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Rest;
using ZalriVio.Horizon.API.Services;
using HorizonDataServices;

namespace ZalriVio.Horizon.API
{
    public class HorizonDataCollectorFactory : IHorizonDataCollectorFactory
    {
        public HorizonDataCollectorFactory()
        {
        }
        /// <summary>
        /// Convenience overload that supplies a new HttpClientFactory and delegates to the
        /// three-argument overload.
        /// </summary>
        public IDataCollector CreateHorizonDataCollector(IConfigurationProvider configurationProvider, ConnectionSetting connectionSetting)
        {
            return CreateHorizonDataCollector(configurationProvider, connectionSetting, new HttpClientFactory());
        }

        public IDataCollector CreateHorizonDataCollector(IConfigurationProvider configurationProvider, ConnectionSetting connectionSetting, IHttpClientFactory clientFactory)
        {
            if (configurationProvider == null)
            {
                throw new ArgumentNullException(nameof(configurationProvider));
            }
            if (connectionSetting == null)
            {
                throw new ArgumentNullException(nameof(connectionSetting));
            }
            // CreateHorizonDataProvider repeats the argument checks above, so a null argument
            // throws ArgumentNullException before any object is built.
            IDataProvider dataProvider = CreateHorizonDataProvider(configurationProvider, connectionSetting, clientFactory);
            var recordsFetcher = new RecordsFetcher();
            // The fetcher reaches the collector only through this creator.
            SampleEventArgsCreator sampleEventArgs = new SampleEventArgsCreator(recordsFetcher);
            return new DataCollector(configurationProvider, dataProvider, sampleEventArgs);
        }

        public IDataProvider CreateHorizonDataProvider(IConfigurationProvider configurationProvider, ConnectionSetting connectionSetting, IHttpClientFactory clientFactory)
        {
            if (configurationProvider == null)
            {
                throw new ArgumentNullException(nameof(configurationProvider));
            }
            if (connectionSetting == null)
            {
                throw new ArgumentNullException(nameof(connectionSetting));
            }
            var tokenService = new TokenService(connectionSetting.Credentials);
            var connectionFactory = new ConnectionFactory(tokenService, configurationProvider, clientFactory);
            // One StateManager is shared by both connection pools, the services provider selector
            // and the returned DataProvider, so they all work on the same state object.
            var stateManager = new StateManager();
            // This pool is also handed to the clients provider, the observers provider, the
            // version service and the DataProvider.
            var connectionPool = new RoundRobinConnectionPool(connectionSetting, connectionFactory, stateManager, 3);
            // When UagSettings is null, the null-conditional passes null credentials to
            // BasicTokenService instead of throwing.
            var basicTokenService = new BasicTokenService(connectionSetting.UagSettings?.Credentials);
            var uagConnectionFactory = new UagConnectionFactory(basicTokenService, configurationProvider, clientFactory);
            var uagConnectionPool = new GatewayConnectionPool(connectionSetting, uagConnectionFactory, stateManager);
            // The same CacheManager goes to ClientsProvider and to DataProvider.
            var cacheManager = new CacheManager();
            var clientProvider = new ClientsProvider(connectionPool, uagConnectionPool, configurationProvider, cacheManager);
            var configProvider = new ConfigUrlProvider(configurationProvider);
            // One ServiceDirector is shared by the selector and the observers provider.
            var serviceDirector = new ServiceDirector();
            var servicesProviderSelector = new ServicesProviderSelector(clientProvider, configProvider, serviceDirector, stateManager, connectionSetting);
            var observersProvider = new ObserversProvider(connectionPool, serviceDirector, configurationProvider);
            var observableManager = new ObservableManager(servicesProviderSelector, observersProvider);
            var versionService = new VersionService(connectionPool);
            return new DataProvider(servicesProviderSelector, connectionPool, cacheManager, observableManager, versionService, stateManager);
        }
    }
}
