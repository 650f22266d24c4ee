/*
 * Cancels one subscription by removing its observer from the subscriber's shared list when
 * disposed.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class Unsubscriber<T> : IDisposable
    {
        private readonly List<IObserver<T>> _observers;
        private readonly IObserver<T> _observer;


        internal Unsubscriber(List<IObserver<T>> observers, IObserver<T> observer)
        {
            this._observers = observers;
            this._observer = observer;
        }

        /// <summary>
        /// Removing an absent observer does nothing, so a second Dispose is harmless.
        /// </summary>
        public void Dispose() =>  _observers.Remove(_observer);
        
    }
}
