/*
 * Extends the ZalriVio session provider contract with a read-only MonitorClientModel
 * configuration.
 */
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    public interface IMonitorSessionProvider : CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider
    {
        MonitorClientModel MonitorConfig { get;  }
    }
}
