/*
 * Job activated with a cache-saving Action and later deactivated.
 */
using System;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ISaveConfigurationCacheJob
    {
        void Activate(Action saveCacheAction);
        void Deactivate();
    }
}
