/*
 * Builds hosted services and typed clients for an address. Token generators are optional and
 * default to null, and LocalHostAddress gives this host's own address.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    public interface IServiceFactory
    {
        IService CreateService<TInterface>(string address, TInterface instance, ITokenGeneratorServerSide tokenGeneratorServerSide = null);

        IClient<TInterface> CreateClient<TInterface>(string address, ITokenGeneratorClientSide tokenGen = null);

        string LocalHostAddress { get; }
    }

}
