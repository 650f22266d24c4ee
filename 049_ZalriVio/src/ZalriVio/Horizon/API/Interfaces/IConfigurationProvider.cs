/*
 * Supplies the DataCollectorConfiguration; the collector factory takes one when building a
 * collector.
 */
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IConfigurationProvider
    {
        DataCollectorConfiguration GetCollectorConfiguration();
    }
}
