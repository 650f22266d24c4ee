/*
 * Local node that can also host services by relative address and close them by key.
 */
namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    public interface ILocalClusterNode : IClusterNode
    {
        IService CreateService<TInterface>(TInterface service, string relativeAddress);
        bool CloseService(string key);
    }
}
