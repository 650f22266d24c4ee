/*
 * Starts and stops a query on sets of nodes given by id. Each node's setup result is raised
 * through a success event or a failure event.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public interface IDynamicNodeScaler
    {
        event Action<string> NodeInitFailed;
        event Action<string> NodeInitSucceeded;

        TimeSpan RetryTimeout { get; }

        TimeSpan MaxTtl { get; }

        void RunQueryOnNodes(params string[] notInitializedNodes);
        void StopQueryOnNodes(params string[] nodesIDs);
        void Stop();
    }
}
