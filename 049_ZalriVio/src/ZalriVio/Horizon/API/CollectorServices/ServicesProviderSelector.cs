/*
 * Chooses, by version, one service provider from an internal list and forwards service requests to
 * the chosen one. Init must run first: it picks the provider that the getters use, and until it
 * succeeds the collector and record getters return null.
 */
using System;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Services;
using log4net;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class ServicesProviderSelector : IServicesProvider
    {
        private static readonly ILog log = LogManager.GetLogger("ZalriVio.Horizon.API.CollectorServices.DataCollectorServicesManager");

        private readonly List<IServicesProvider> _servicesProviders;
        /// <summary>
        /// Set by Init; stays null when no provider accepted the version.
        /// </summary>
        private IServicesProvider _servicesProvider;

        public ServicesProviderSelector(IClientProvider clientProvider, IUrlProvider urlProvider, IServiceDirector serviceDirector, StateManager stateManager, ConnectionSetting connectionSetting)
        {
            _servicesProviders = new List<IServicesProvider>
            {
                new ServicesProvider(clientProvider, urlProvider, serviceDirector, stateManager, connectionSetting)
            };
        }

        public bool Init(Version version)
        {
            // FirstOrDefault calls Init on each provider in list order and stops at the first that
            // returns true, so later providers are not initialized.
            _servicesProvider = _servicesProviders.FirstOrDefault(x => x.Init(version));
            if (_servicesProvider == null)
            {
                log.Warn($"No service found for version {version}");
                return false;
            }
            return true;
        }

        public bool IsSupported(Version version)
        {
            // Only the last provider in the list is consulted, not the one chosen by Init.
            return _servicesProviders.Last().IsSupported(version);
        }

        public IDataCollectorService[] GetDataCollectorServices()
        {
            // Returns null when Init has not selected a provider.
            return _servicesProvider?.GetDataCollectorServices();
        }

        public IRecordService<T> GetRecordService<T>()
        {
            return _servicesProvider?.GetRecordService<T>();
        }

        public T GetActionService<T>()
        {
            return (T)_servicesProvider.GetActionService<T>();
        }
    }
}
