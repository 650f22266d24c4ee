/*
 * Stamps the current UTC time into the folder-sync settings of cached folder-tree entries whose
 * keys match the extension configs being applied. ApplyExtensionConfigs first checks that the
 * public configuration is loaded; if it isn't, it logs a warning naming the extensions and returns
 * an already completed task. Otherwise it opens one batch from the update dispatcher, queues
 * updates for matching XD site entries and then Azure connection entries, and submits that batch
 * once, returning the dispatcher's task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class PublicConfigurationUpdater : IFolderTreeExtensionApplier
    {
        private readonly ITreeItemUpdateDispatcher _uiThreadBatchFolderUpdateService;

        private static readonly log4net.ILog Log =
            log4net.LogManager.GetLogger("PublicConfigurationUpdateService");

        private readonly IPublicConfiguration _cachedPublicConfigurationService;

        public PublicConfigurationUpdater(
            ITreeItemUpdateDispatcher uiThreadBatchFolderUpdateService,
            IPublicConfiguration cachedPublicConfigurationService)
        {
            _uiThreadBatchFolderUpdateService = uiThreadBatchFolderUpdateService;
            _cachedPublicConfigurationService = cachedPublicConfigurationService;
        }

        public Task ApplyExtensionConfigs(
            List<FolderTreeExtensionConfig> configs)
        {
            // Checked before PublicConfig is read; when false, no batch is created and nothing is
            // submitted.
            if (!_cachedPublicConfigurationService.IsPublicConfigurationLoaded)
            {
                LogMessageSkippedPublicConfigurationNotLoaded(configs);
                // Returns an already completed task, so callers can await the skip like a normal
                // apply.
                return Task.FromResult<object>(null);
            }

            var batchFolderUpdate = _uiThreadBatchFolderUpdateService.InitializeUpdate();

            // Both passes add to the same batch, so all matching entries go out in the single
            // SubmitChanges call.
            UpdateLastSyncDateTimeForXdSites(batchFolderUpdate, configs);
            UpdateLastSyncDateTimeForAzureTrees(batchFolderUpdate, configs);

            return _uiThreadBatchFolderUpdateService.SubmitChanges(batchFolderUpdate, false, null, false);
        }

        private void UpdateLastSyncDateTimeForXdSites(
            BatchFolderUpdate batchFolderUpdate,
            List<FolderTreeExtensionConfig> configs)
        {
            // Entries are matched by dictionary key and the value is the item updated. ToList is
            // needed because ForEach exists only on List. An empty configs list matches nothing,
            // yet the empty batch is still submitted.
            _cachedPublicConfigurationService.PublicConfig.FolderTree.XDSites
                .Where(kvp => NameMatchesConfig(kvp.Key, configs))
                .Select(kvp => kvp.Value)
                .ToList()
                .ForEach(siteItem => batchFolderUpdate.UpdateItem(siteItem, item =>
                    item.FolderSyncSettings.LastSyncDateTime = DateTime.UtcNow));
        }

        private void UpdateLastSyncDateTimeForAzureTrees(
            BatchFolderUpdate batchFolderUpdate,
            List<FolderTreeExtensionConfig> configs)
        {
            _cachedPublicConfigurationService.PublicConfig.FolderTree.AzureConnections
                .Where(kvp => NameMatchesConfig(
                    kvp.Key,
                    configs))
                .Select(kvp => kvp.Value)
                .ToList()
                .ForEach(treeItem =>
                    batchFolderUpdate.UpdateItem(
                        treeItem,
                        item => item.FolderSyncSettings.LastSyncDateTime = DateTime.UtcNow));
        }

        /// <summary>
        /// True when any config's ExtensionObjectId matches the key per
        /// Utils.RecordNameEqualsToName, so an entry matched by several configs is still queued
        /// only once.
        /// </summary>
        private bool NameMatchesConfig(
            string ZalriVioFolderName,
            List<FolderTreeExtensionConfig> configs) =>
            configs.Any(
                config =>
                    Utils.RecordNameEqualsToName(
                        config.ExtensionObjectId,
                        ZalriVioFolderName));

        private void LogMessageSkippedPublicConfigurationNotLoaded(
            List<FolderTreeExtensionConfig> configs)
        {
            // Each name is quoted and comma-joined, e.g. A and B give "A", "B".
            var skippedExtensions =
                string.Join(", ", configs.Select(i => "\"" + i.ExtensionName + "\"").ToArray());

            var message =
                "Public configuration has not been loaded yet. " +
                $"The \"LastSyncDateTime\" field for extensions: {skippedExtensions} will not be updated.";

            Log.Warn(message);
        }
    }
}
