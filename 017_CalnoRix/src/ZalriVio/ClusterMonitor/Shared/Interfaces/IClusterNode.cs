/*
 * Disposable cluster node that hands out typed clients by relative address, with a persistent
 * connection by default.
 */
using System;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    public interface IClusterNode : IDisposable
    {
        IClient<TInterface> GetOrCreateClient<TInterface>(string relativeAddress, bool isPersistentConnection = true);
    }

   
}
