/*
 * Specializes the keyed collection contract for shared credential items and adds a query returning
 * a long value for the last monitor credentials update.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ISharedCredentialsComponent : IMultipleObjectsComponent<SharedCredentialsItemModel>
    {
        long GetLastUpdateMonitorCredentials();
    }
}
