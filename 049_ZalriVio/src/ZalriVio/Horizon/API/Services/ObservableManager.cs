/*
 * Connects record services to their observers. Init asks the observers provider to register its
 * observers, and Subscribe must come after it. Subscribe then looks up the record service for a
 * type and, if that service is observable, subscribes each observer that the provider returns for
 * the same type. The subscriptions stay in one list until Unsubscribe disposes them. The
 * parameterless Subscribe covers only ConnectionServer records.
 */
using ZalriVio.Horizon.API.Interfaces;
using System;
using System.Collections.Generic;
using log4net;

namespace ZalriVio.Horizon.API.Services
{
    public class ObservableManager : IObservableManager
    {
        private static readonly ILog log = LogManager.GetLogger("ZalriVio.Horizon.API.ObservableManager");

        private readonly IServicesProvider _servicesManager;
        private readonly IObserversProvider _observersProvider;

        private readonly List<IDisposable> _poolDisposables = new List<IDisposable>();

        public ObservableManager(IServicesProvider servicesManager, IObserversProvider observersProvider)
        {
            _servicesManager = servicesManager ?? throw new ArgumentNullException(nameof(servicesManager));
            _observersProvider = observersProvider ?? throw new ArgumentNullException(nameof(observersProvider));
        }

        public void Init()
        {
            _observersProvider.RegisterObservers();
        }

        public void Subscribe()
        {
            this.Subscribe<ConnectionServer>();
        }

        /// <summary>
        /// Each call adds new subscriptions, so calling it twice without Unsubscribe subscribes the
        /// same observers twice. Any exception is logged and not rethrown.
        /// </summary>
        public void Subscribe<T>() where T : Record
        {
            try
            {
                if (_servicesManager.GetRecordService<T>() is IObservable<Dictionary<string, T>> observable)
                {
                    foreach (IObserver<Dictionary<string, T>> observer in _observersProvider.GetObservers<T>())
                    {
                        _poolDisposables.Add(observable.Subscribe(observer));
                    }
                }
            }
            catch (Exception e)
            {
                log.Error($"Error occurs during subscribe of type {typeof(T)}", e);
            }
        }

        public void Unsubscribe()
        {
            _poolDisposables.ForEach(poolDisposable => poolDisposable.Dispose());
            _poolDisposables.Clear();
        }
    }
}
