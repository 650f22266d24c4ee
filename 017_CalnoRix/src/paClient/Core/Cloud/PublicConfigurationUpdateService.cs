/*
 * Stamps the current UTC time into FolderSyncSettings.LastSyncDateTime on the XD sites and Azure
 * connections whose record names match an ExtensionObjectId in the given extension configs.
 * ApplyAsync first checks that the public configuration is loaded; if it is not, it logs a warning
 * and returns a task that is already complete. Otherwise it opens a batch from the dispatcher,
 * adds the site updates and then the connection updates to that batch, and submits the batch once,
 * so the dispatcher sees every change together.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace paClient.Core.Cloud
{
    internal class PublicConfigurationUpdateService : IPublicConfigurationUpdateService
    {
        private static readonly ILog _log = LogManager.GetLogger("PublicConfigurationUpdateService");

        private readonly ITreeItemUpdateDispatcher _treeItemUpdateDispatcher;
        private readonly IPublicConfiguration _publicConfiguration;

        public PublicConfigurationUpdateService(
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            IPublicConfiguration publicConfiguration)
        {
            _treeItemUpdateDispatcher = treeItemUpdateDispatcher;
            _publicConfiguration = publicConfiguration;
        }

        public Task ApplyAsync(List<FolderTreeExtensionConfig> extensionsConfig)
        {
            if (!_publicConfiguration.IsPublicConfigurationLoaded)
            {
                LogPublicConfigurationNotLoaded(extensionsConfig);
                // Returns an already-completed task so awaiting callers continue at once; no batch
                // is opened, so the dispatcher is never touched.
                return Task.FromResult<object>(null);
            }

            // The batch must be initialized before the two update steps below, because each of
            // them adds items to it, and SubmitChanges is called only after both have run.
            BatchFolderUpdate batchUpdate = _treeItemUpdateDispatcher.InitializeUpdate();
            UpdateConnectionSites(batchUpdate, extensionsConfig);
            UpdateAzureConnections(batchUpdate, extensionsConfig);
            return _treeItemUpdateDispatcher.SubmitChanges(batchUpdate);
        }

        private void UpdateConnectionSites(BatchFolderUpdate batchUpdate, List<FolderTreeExtensionConfig> extensionsConfig)
        {
            // ToList materializes the matching sites so List.ForEach can be used. DateTime.UtcNow
            // is read inside the lambda, so each item gets the time at which its lambda runs.
            _publicConfiguration.PublicConfig.FolderTree.XDSites
                .Where(kvp => this.HasExtension(kvp.Key, extensionsConfig))
                .Select(kvp => kvp.Value)
                .ToList()
                .ForEach(site => batchUpdate.UpdateItem(site, s => s.FolderSyncSettings.LastSyncDateTime = System.DateTime.UtcNow));
        }

        private void UpdateAzureConnections(BatchFolderUpdate batchUpdate, List<FolderTreeExtensionConfig> extensionsConfig)
        {
            _publicConfiguration.PublicConfig.FolderTree.AzureConnections
                .Where(kvp => this.HasExtension(kvp.Key, extensionsConfig))
                .Select(kvp => kvp.Value)
                .ToList()
                .ForEach(connection => batchUpdate.UpdateItem(connection, c => c.FolderSyncSettings.LastSyncDateTime = System.DateTime.UtcNow));
        }

        /// <summary>
        /// True when any config's ExtensionObjectId matches the record name under
        /// Utils.RecordNameEqualsToName; an empty list matches nothing, so no items are updated.
        /// </summary>
        private bool HasExtension(string recordName, List<FolderTreeExtensionConfig> extensionsConfig)
        {
            return extensionsConfig.Any(e => Utils.RecordNameEqualsToName(e.ExtensionObjectId, recordName)); // extensionObjectId is treeItem's recordName actually
        }

        private void LogPublicConfigurationNotLoaded(List<FolderTreeExtensionConfig> extensionsConfig)
        {
            // Quotes each name and joins them with commas, e.g. names A and B give "A", "B" with
            // quotes kept; an empty list gives an empty string.
            string extensionsList = string.Join(", ", extensionsConfig.Select(e => "\"" + e.ExtensionName + "\""));
            string warning = "Public configuration has not been loaded yet. The \"LastSyncDateTime\" field " +
                             "for extensions: " + extensionsList + " will not be updated.";
            _log.Warn(warning);
        }
    }
}
