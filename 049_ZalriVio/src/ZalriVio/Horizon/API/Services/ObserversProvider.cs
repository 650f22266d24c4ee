/*
 * Builds the polling intervals from the collector configuration and registers the observer that
 * watches connection server records; observers are then handed out by record type through the
 * service director.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using System;
using System.Collections.Generic;


namespace ZalriVio.Horizon.API.Services
{
    public class ObserversProvider : IObserversProvider
    {
        private readonly IServiceDirector _serviceDirector;

        private readonly IConnectionPool _connectionPool;

        private readonly Dictionary<Frequency, TimeSpan> _frequencySettings;

        public ObserversProvider(IConnectionPool connectionPool, IServiceDirector serviceDirector,
            IConfigurationProvider configurationProvider)
        {
            _connectionPool = connectionPool;
            _serviceDirector = serviceDirector ?? throw new ArgumentNullException(nameof(serviceDirector));

            // Each tier is floored by the one above it. With Interval 5, MediumFrequency 60 and
            // LowFrequency 30, High becomes 10 s, Medium 60 s and Low 60 s.
            DataCollectorConfiguration accessSettings = configurationProvider.GetCollectorConfiguration();

            _frequencySettings = new Dictionary<Frequency, TimeSpan>
            {
                {Frequency.High, GetFrequency(accessSettings.Interval)},
                {Frequency.Medium, GetFrequency(accessSettings.MediumFrequency, accessSettings.Interval)},
                {Frequency.Low, GetFrequency(accessSettings.LowFrequency, accessSettings.MediumFrequency)},
            };
        }

        /// <summary>
        /// Returns value as seconds, or minimalAllowed seconds when value does not exceed it; the
        /// default floor is 10.
        /// </summary>
        private static TimeSpan GetFrequency(double value, double minimalAllowed = 10)
        {
            return value > minimalAllowed ? TimeSpan.FromSeconds(value) : TimeSpan.FromSeconds(minimalAllowed);
        }

        public void RegisterObservers()
        {
            // The connection pool manager observer is registered only when a connection pool was
            // supplied, and it uses the Medium interval.
            if (_connectionPool != null)
            {
                _serviceDirector.AddService<IObserver<Dictionary<string, ConnectionServer>>>(
                    new ConnectionPoolManager(_connectionPool, _frequencySettings[Frequency.Medium]));
            }
        }

        public IEnumerable<IObserver<Dictionary<string, T>>> GetObservers<T>()
        {
            return _serviceDirector.GetServices<IObserver<Dictionary<string, T>>>();
        }
    }
}
