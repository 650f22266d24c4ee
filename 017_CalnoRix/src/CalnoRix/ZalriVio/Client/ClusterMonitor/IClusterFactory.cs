using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Builds the monitor cluster with its controller, and later registers the components that
    /// need the engine.
    /// </summary>
    public interface IClusterFactory
    {
        IClusterController Build();

        void RegisterComponenets(ISystem engine, IClusterController controller);
    }
}
