using ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Reads the pending updates of the common configuration's components.
    /// </summary>
    public interface IReadCoreCommonConfigurationClient : IReadCoreBaseConfigurationClient<ICommonConfigurationComponent, ICommonConfigurationServiceClient>, IDeactivatable
    {
    }
}
