/*
 * A service endpoint that also exposes a typed proxy for calling it.
 */
namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    public interface IClient<TInterface> : IService
    {
       TInterface Proxy { get; }
    }
}
