/*
 * Hands out one Horizon client per result type, and wraps data and UAG clients in caching
 * decorators that share one cache manager. The refresh interval for each Frequency is computed
 * once from configuration at construction, and each is raised to a floor. Clients are stored by
 * type alone, so whichever Get method first runs for a type fixes that type's client, connection
 * and interval for all later calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class ClientsProvider : IClientProvider
    {
        protected IConnection _horizonConnection;
        protected IConnection _uagConnection;
        private readonly ICacheManager _cacheManager;
        protected DataCollectorConfiguration _config;
        private Dictionary<Frequency, TimeSpan> _frequencies;
        private ConcurrentDictionary<Type, object> _clientsDictionary = new ConcurrentDictionary<Type, object>();

        public ClientsProvider(IConnection horizonConnection, IConnection uagConnection,
            IConfigurationProvider configurationProvider, ICacheManager cacheManager)
        {
            _horizonConnection = horizonConnection;
            _uagConnection = uagConnection;
            _cacheManager = cacheManager;
            _config = configurationProvider.GetCollectorConfiguration();
            // Each interval is floored: High and UagStats at 10 s, Medium at the raw Interval and
            // Low at the MediumFrequency setting; for example, Interval 60 and MediumFrequency 30
            // give a Medium interval of 60 s.
            _frequencies = new Dictionary<Frequency, TimeSpan>
            {
                {Frequency.High,           SecondsFromSeconds(_config.Interval,           10)},
                {Frequency.Medium,         SecondsFromSeconds(_config.MediumFrequency,    _config.Interval)},
                {Frequency.Low,            SecondsFromSeconds(_config.LowFrequency,       _config.MediumFrequency)},
                {Frequency.UagStats,       SecondsFromSeconds(_config.UagStatsFrequency,  10)}
            };
        }

        private static TimeSpan SecondsFromSeconds(double frequency, double minSeconds = 10)
        {
            return TimeSpan.FromSeconds(Math.Max(frequency, minSeconds));
        }

        public IHorizonClient<T> GetDataClient<T>(Frequency frequency = Frequency.High)
        {
            // The client argument is built before GetOrAdd runs, so every call constructs one even
            // when a stored client is returned; a frequency with no entry in the interval table
            // throws KeyNotFoundException.
            return (IHorizonClient<T>)_clientsDictionary.GetOrAdd(typeof(T), CreateCachedClient<T>(frequency));
        }

        public IHorizonClient<T> GetUagClient<T>(Frequency frequency)
        {
            return (IHorizonClient<T>)_clientsDictionary.GetOrAdd(typeof(T), CreateUagCachedClient<T>(frequency));
        }

        public IHorizonClient<T> GetActionClient<T>()
        {
            return (IHorizonClient<T>)_clientsDictionary.GetOrAdd(typeof(T), new HorizonClient<T>(_horizonConnection));
        }

        private IHorizonClient<T> CreateCachedClient<T>(Frequency frequency)
        {
            // MaxValidTime is configured in minutes, while the frequency intervals are in seconds.
            return new CachedClient<T>(new HorizonClient<T>(_horizonConnection),
                _cacheManager, _frequencies[frequency], TimeSpan.FromMinutes(_config.MaxValidTime));
        }

        private IHorizonClient<T> CreateUagCachedClient<T>(Frequency frequency)
        {
            return new CachedClient<T>(new HorizonClient<T>(_uagConnection),
                _cacheManager, _frequencies[frequency], TimeSpan.FromMinutes(_config.MaxValidTime));
        }
    }
}
