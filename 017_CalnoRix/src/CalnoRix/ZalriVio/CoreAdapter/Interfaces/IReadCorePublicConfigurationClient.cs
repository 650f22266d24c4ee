/*
 * Specializes the read client for IConfigurationComponent and IConfigurationServiceClient, adding
 * an asynchronous accessibility check that returns a bool.
 */
using System.Threading.Tasks;
using ZalriVio.Configuration.Client;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface IReadCorePublicConfigurationClient : IReadCoreBaseConfigurationClient<IConfigurationComponent, IConfigurationServiceClient>, IDeactivatable
    {
        Task<bool> CheckAccessibility();
    }
}
