using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Tells when nodes join, change or leave the cluster.
    /// </summary>
    public interface IClusterStateMonitor
    {
        event Action<IRecordEventArgs> NodeAdded;

        event Action<IRecordEventArgs> NodeUpdated;

        event Action<IRecordEventArgs> NodeRemoved;

        void Init();
    }
}
