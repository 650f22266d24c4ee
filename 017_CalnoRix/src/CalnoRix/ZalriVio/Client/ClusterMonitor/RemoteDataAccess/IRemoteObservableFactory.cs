using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Opens an observable of a resource on a remote node and hands it over, as long as the
    /// requester still wants it.
    /// </summary>
    public interface IRemoteObservableFactory
    {
        void CreateRemoteObservable(string nodeId, ResourceDescriptor resource, Action<ObservableClient> onCreated, Func<bool> isValid);
    }
}
