using System.ServiceModel.Dispatcher;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    /// <summary>
    /// Inspects the monitor's WCF messages on both sides: the client adds its authentication to
    /// outgoing requests, the service checks it on incoming ones.
    /// </summary>
    public interface IMonitorAuthenticationMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
    }
}
