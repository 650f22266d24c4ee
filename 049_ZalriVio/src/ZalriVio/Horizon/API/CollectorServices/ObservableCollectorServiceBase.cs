/*
 * Pushes each non-null fetch result from the base collector to every subscribed observer before
 * returning it to the caller. Subscribe adds to one shared observer list and returns an
 * Unsubscriber built over that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public abstract class ObservableCollectorServiceBase<T> : CollectorServiceBase<T>, IObservable<Dictionary<string, T>> where T : Record
    {
        private readonly List<IObserver<Dictionary<string, T>>> _observers = new List<IObserver<Dictionary<string, T>>>();

        protected ObservableCollectorServiceBase(IServiceDirector serviceDirector) : base(serviceDirector)
        {
        }

        public override async Task<Dictionary<string, T>> GetRecords()
        {
            var records = await base.GetRecords();

            // A null result from the base fetch skips notification and is returned unchanged.
            if (records != null)
            {
                if (_observers.Any())
                {
                    foreach (var observer in _observers)
                    {
                        // A throwing observer is only logged, so later observers and the caller
                        // still get the records.
                        try
                        {
                            observer.OnNext(records);
                        }
                        catch (Exception e)
                        {
                            log.Error($"Error occurs during observers updates {typeof(T)} ", e);
                        }
                    }
                }
            }

            return records;
        }

        public IDisposable Subscribe(IObserver<Dictionary<string, T>> observer)
        {
            // Duplicates aren't checked, so an observer subscribed twice receives each update
            // twice.
            _observers.Add(observer);
            return new Unsubscriber<Dictionary<string, T>> (_observers, observer);
        }
    }
}
