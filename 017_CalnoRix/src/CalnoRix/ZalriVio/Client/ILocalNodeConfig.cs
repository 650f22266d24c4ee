/*
 * Exposes the local node's monitor client configuration model.
 */
namespace CalnoRix.ZalriVio.Client
{
    using global::ZalriVio.ConfigurationModels.Models.MonitorClients;

    public interface ILocalNodeConfig
    {
        MonitorClientModel LocalNodeConfig { get; }
    }
}
