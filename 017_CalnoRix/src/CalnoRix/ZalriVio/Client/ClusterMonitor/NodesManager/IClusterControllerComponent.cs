/*
 * Lets a component be initialized with the cluster controller and the system.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    public interface IClusterControllerComponent
    {
        void Initialize(IClusterController controller, ISystem system);
    }
}
