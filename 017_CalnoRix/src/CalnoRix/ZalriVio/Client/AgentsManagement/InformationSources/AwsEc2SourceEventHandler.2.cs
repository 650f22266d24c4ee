/*
 * Pulls catalog changes for an AWS EC2 source from the catalog provider, merges them into the
 * source's settings and, when the merged result has a non-zero Version, saves it to disk and asks
 * the engine to reload the extension connection settings.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.AWS.Entities.Settings;
using CalnoRix.ZalriVio.Client.CUCatalogService;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class AwsEc2SourceEventHandler : AwsSourceEventHandlerBase
    {
        async Task SyncCatalogsAsync(AwsEc2Settings currentSettings, AwsEc2Source source)
        {
            // Without a catalog provider there is nothing to sync, so the settings are left
            // unchanged.
            if (_cuCatalogProvider == null)
            {
                return;
            }

            var catalogChanges = await _cuCatalogProvider.GetChanges(currentSettings.CatalogVersion);
            // A null result or a Version of 0 is treated as nothing to apply.
            if (catalogChanges != null && catalogChanges?.Version != 0)
            {
                var catalog = await _cuCatalogProvider.SyncCatalogs(currentSettings.Catalogs, catalogChanges);

                // The merged catalog replaces the source's catalogs before the Version check, even
                // if the merge returns Version 0.
                source.Settings.Catalogs = catalog;
                if (source.Settings.Catalogs.Version != 0)
                {
                    // The disk copy is written before the engine is told to invalidate settings.
                    CatalogToDiskManagment.SaveCatalogToDisk(source.Settings.Catalogs);
                    ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs()
                    {
                        InvalidateSettingsRequired = true,
                        IsResponse = false
                    };
                    _engine.ApplyExtensionConnectionSettings(Channel, args);
                }
            }
        }
    }
}
