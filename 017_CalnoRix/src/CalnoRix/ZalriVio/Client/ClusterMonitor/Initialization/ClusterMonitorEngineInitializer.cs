using BelmeZo;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    /// <summary>
    /// Monitor start-up for a cluster member: the cluster layer decorator is the cluster factory,
    /// and the cloud director is the cluster one, bound to the controller the factory built.
    /// </summary>
    public class ClusterMonitorEngineInitializer : MonitorEngineInitializer
    {
        protected ClusterLayerDecorator clusterDecorator;

        public ClusterMonitorEngineInitializer()
        {
            clusterDecorator = new ClusterLayerDecorator();
        }

        /// <summary>
        /// The controller that InitCluster registered; null until the engine is created.
        /// </summary>
        public IClusterController ClusterController
        {
            get { return ServiceDirector.TryGetService<IClusterController>(); }
        }

        protected override IClusterFactory CreateClusterFactory()
        {
            return clusterDecorator;
        }

        /// <summary>
        /// Follows the same private-cloud flag as the monitor initializer.
        /// </summary>
        protected override IZalriVioCloudServicesDirector CreateCloudDirector(paConsoleEngine ret)
        {
            if (CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
                return new ClusterMonitorPrivateCloudDirector(ret, ClusterController);

            return new ClusterMonitorPublicCloudDirector(ret, ClusterController, clusterDecorator);
        }
    }
}
