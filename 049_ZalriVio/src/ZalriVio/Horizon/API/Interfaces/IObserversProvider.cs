/*
 * Registers observers and returns the ones that observe string-keyed dictionaries of a given type.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IObserversProvider
    {
        void RegisterObservers();

        IEnumerable<IObserver<Dictionary<string, T>>> GetObservers<T>();
    }
}
