/*
 * Builds a data collector from a configuration source and the connection settings to use.
 */
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IHorizonDataCollectorFactory
    {
        IDataCollector CreateHorizonDataCollector(IConfigurationProvider configurationProvider, ConnectionSetting connectionSetting);
    }
}
