/*
 * Pulls catalog changes for an Azure source and merges them into its settings, then asks the
 * engine to invalidate the connection settings on this Channel when the merged catalog has a
 * non-zero Version; unlike the EC2 handler, nothing is written to disk.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.CUCatalog;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class AzureSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        async Task SyncCatalogsAsync(AzureSettings currentSettings, AzureSource source)
        {
            // With no catalog provider the method returns and the settings stay as they are.
            if (m_CUCatalogProvider == null)
            {
                return;
            }

            var catalogChanges = await m_CUCatalogProvider.GetChanges(currentSettings.CatalogVersion);
            // Null changes or a Version of 0 mean there is nothing to merge.
            if (catalogChanges != null && catalogChanges?.Version != 0)
            {
                var catalog = await m_CUCatalogProvider.SyncCatalogs(currentSettings.Catalogs, catalogChanges);

                // The merged catalog is stored even when its Version is 0; only the engine
                // notification depends on it.
                source.Settings.Catalogs = catalog;
                if (source.Settings.Catalogs.Version != 0)
                {
                    ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs();
                    args.InvalidateSettingsRequired = true;
                    args.IsResponse = false;
                    m_engine.ApplyExtensionConnectionSettings(Channel, args);
                }
            }
        }
    }
}
