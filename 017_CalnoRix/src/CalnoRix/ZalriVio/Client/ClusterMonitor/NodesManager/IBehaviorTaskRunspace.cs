/*
 * A cluster component that also creates shared or named runspaces, optionally keyed to a CPU set,
 * and tasks from actions.
 */
using ZalriVio.ClusterMonitor;
using CalnoRix.Threading;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    public interface IBehaviorTaskRunspace : IClusterComponent, IDisposable
    {
        Runspace CreateSharedRunspace();

        Runspace CreateRunspace(string name, string CPUSetKey = null);

        Task CreateTask(Action action);
    }
}
