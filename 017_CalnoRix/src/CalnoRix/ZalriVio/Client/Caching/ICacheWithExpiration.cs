/*
 * Disposable cache contract that returns the output for an input, lists every input-output pair as
 * named tuples, and resets its contents.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Caching
{
    public interface ICacheWithExpiration<TInput, TOutput> : IDisposable
    {
        TOutput GetItem(TInput input);
        List<(TInput Input, TOutput Output)> GetAllItems();
        void ResetCache();
    }
}
