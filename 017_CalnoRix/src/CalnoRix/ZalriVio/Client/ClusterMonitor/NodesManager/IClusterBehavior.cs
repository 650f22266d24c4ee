/*
 * Cluster behavior lifecycle: start, stop, enter or exit the cluster, report node position and
 * started flag, and bind to a controller.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    public interface IClusterBehavior : IDisposable
    {
        void Stop();
        void Start();
        
        void ExitCluster();

        void EnterCluster();
        
        eNodePosition BehaviourPosition { get;  }
        
        bool isStarted { get; set; }

        void InitializeComponents(IClusterController controller);
    }
}
