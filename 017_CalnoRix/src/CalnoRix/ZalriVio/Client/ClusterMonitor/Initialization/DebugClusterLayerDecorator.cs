using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    /// <summary>
    /// Cluster layer for several debug members on one machine: they talk over named pipes at
    /// LocalBaseAddress, with monitor tokens only when UseMonitorTokens is set.
    /// </summary>
    public class DebugClusterLayerDecorator : ClusterLayerDecorator
    {
        public string LocalBaseAddress { get; set; }

        public bool UseMonitorTokens { get; set; }

        protected override void InitServiceFactory()
        {
            ServiceDirector.SetService<IServiceFactory>(new PipeServiceFactory(LocalBaseAddress) { SupportTokens = UseMonitorTokens });
        }
    }
}
