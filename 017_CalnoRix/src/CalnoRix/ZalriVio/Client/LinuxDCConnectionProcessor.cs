/*
 * Keeps Linux data collector connection items in step with their folder models. It refreshes each
 * connection's list of Linux computers through the Linux records handler and reports connection
 * changes as extension connection change events. Models are built explicitly with the user name,
 * keychain id and connect-via extensions. A single item update refreshes the computer list only
 * when the user name or keychain changes. Bulk content merges connection and via events per GUID,
 * as the hypervisor processor does but without a security policy check. UpdateLDC is the shared
 * step that calls the handler and rewrites the item's LinuxComputers list.
 */
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.BundleActions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client.Folders;

namespace CalnoRix.ZalriVio.Client
{
    internal class LinuxDCConnectionProcessor : HypervisorFoldersProcessorBase<cuLinuxDCConnectionTreeItem, LinuxDCConnectionModel>
    {
        public LinuxDCConnectionProcessor(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer) { }

        public override IEnumerable<global::ZalriVio.Common.Enums.FolderItemType> ElementTypes
        {
            get
            {
                yield return global::ZalriVio.Common.Enums.FolderItemType.LinuxDCConnection;
            }
        }

        /// <summary>
        /// Preset rules are left to each connection item: DefinePresets is called with the whole
        /// batch so an item can queue its own updates.
        /// </summary>
        public override void UpdateCategoriesPresets(ConfigurationInstanceDescriptor confInstance, cuFolderTreeConfiguration config, BatchFolderUpdate updates)
        {
            foreach (var ldcConnItem in updates.LinuxDCConnections)
            {
                ldcConnItem.DefinePresets(updates);
            }
        }

        public override void InitiateCategory(cuFolderTreeConfiguration configuration)
        {
            // Keeps an existing collection and creates an empty one only when none is set.
            configuration.LinuxDCConnections = configuration.LinuxDCConnections ?? new KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration config)
        {
            return config.LinuxDCConnections;
        }

        protected override void SetItemProperties(cuLinuxDCConnectionTreeItem configItem, LinuxDCConnectionModel item)
        {
            SetProperties(configItem, item);
        }

        protected override global::ZalriVio.ConfigurationModels.Models.SharedModels.FolderItemModel CreateItemModel(cuLinuxDCConnectionTreeItem configItem)
        {
            // Unlike the base helper, this also passes the user name, the keychain id and the data
            // collector extensions taken from ConnectVia.
            return new LinuxDCConnectionModel(
                configItem.ParentGuid,
                configItem.sName,
                configItem.Description,
                configItem.ObjectGuid,
                configItem.ExcludeFromMonitor,
                configItem.SiteId,
                configItem.Weight,
                configItem.PreferredWeight,
                GetProperties(configItem),
                configItem.OverridePresets,
                configItem.FolderType,
                configItem.LastChangeSet,
                configItem.UserName,
                configItem.KeyChainId,
                configItem.ConnectVia.GetFolderModelExtensions()
                );
        }

        protected override void AddItemToFolderUpdates(cuLinuxDCConnectionTreeItem configItem, FoldersUpdateData folderUpdates)
        {
            // A newly added connection gets its site config migrated and its computer list loaded
            // right after the base add.
            base.AddItemToFolderUpdates(configItem, folderUpdates);
            UpdateSiteConfigFromOldConfig(configItem);
            UpdateLDC(configItem);
        }

        protected override void UpdateFolderItemModelByConfigItem(cuLinuxDCConnectionTreeItem configItem, LinuxDCConnectionModel existingItemModel, FoldersUpdateData folderUpdates, bool isResponse = false)
        {
            // The base update and the site-root migration run first. There is no security policy
            // gate here, unlike the hypervisor connection path.
            base.UpdateFolderItemModelByConfigItem(configItem, existingItemModel, folderUpdates, isResponse);
            TryUpdateSiteRootConfigFromOldConfig(configItem.KeyChainId, existingItemModel.KeyChainId, existingItemModel);
            // Connection details count as changed when the user name or the keychain id differs.
            bool connectionDetailsChanged = existingItemModel.UserName != configItem.UserName ||
                existingItemModel.KeyChainId != configItem.KeyChainId;

            bool viaSettingsChanged = ZalriVio.Common.Comparer.ExtensionComparer.HasDataCollectorsChanged(configItem.ConnectVia, existingItemModel.DataCollectors);

            // The computer list is reloaded only on a connection details change; a via-only change
            // does not reload it.
            if (connectionDetailsChanged)
            {
                UpdateLDC(configItem);
            }

            paLinuxDCConnection extensionConnection = RecordsStore.FindRecordByGuid(existingItemModel.ObjectGuid) as paLinuxDCConnection;
            // When the record exists, an event is added even if both flags are false, so every
            // update of a recorded connection produces one.
            if (extensionConnection == null) return;

            ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = connectionDetailsChanged,
                ViaSettinsChanged = viaSettingsChanged,
                ExtensionConnection = extensionConnection,
                IsResponse = isResponse
            };

            folderUpdates.AddExtensionConnectionChange(args);
        }

        /// <summary>
        /// Merges connection and via category events per connection GUID into one change event
        /// each, after refreshing the computer list of each updated connection.
        /// </summary>
        public override void ProcessConfigurationContent(ConfigurationUpdateEventsArgs eventsArgs, FoldersUpdateData folderUpdates)
        {
            var extensionConnectionsToUpdate = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

            var events = eventsArgs.GetCategoryUpdates("LinuxDataCollectorConnection");
            // "KeyChainConnectionPreferences" events are used only when there are no
            // "LinuxDataCollectorConnection" events. When both are present, only the latter are
            // processed.
            if (!events.Any())
                events = eventsArgs.GetCategoryUpdates("KeyChainConnectionPreferences");

            foreach (var eventArgs in events)
            {
                // Only Update requests are handled; adds and deletes are skipped.
                if (eventArgs.UpdateType != CalnoRix.Configuration.UpdateRequestType.Update)
                {
                    continue;
                }

                cuLinuxDCConnectionTreeItem connectoinItem = eventArgs.ElementObject as cuLinuxDCConnectionTreeItem;
                if (connectoinItem == null)
                {
                    continue;
                }

                // The computer list is refreshed before the just-added check, so newly added
                // connections are refreshed here too even though they get no change event.
                UpdateLDC(connectoinItem);

                if (!folderUpdates.IsJustAdded(connectoinItem.ObjectGuid))
                {
                    // Plain assignment, so a repeated Update for the same GUID replaces the
                    // earlier entry.
                    extensionConnectionsToUpdate[connectoinItem.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs { ConnectionDetailsChanged = true, IsResponse = eventArgs.IsResponse };
                }
            }
            foreach (var eventArgs in eventsArgs.GetCategoryUpdates("LinuxDataCollectorConnectionVia"))
            {
                // Via events are resolved to their owning connection; just-added or unresolved
                // ones are skipped.
                cuLinuxDCConnectionTreeItem connectionItem = cuLinuxDCConnectionTreeItem.GetParentConfigItemByEventArgs(eventArgs);
                if (connectionItem == null || folderUpdates.IsJustAdded(connectionItem.ObjectGuid))
                {
                    continue;
                }

                ExtensionConnectionSettingsChangedEventArgs extensionConnectionArgs;
                // Reuses any entry from the first loop, so a connection with both kinds of events
                // ends up with both flags set on a single event.
                if (!extensionConnectionsToUpdate.TryGetValue(connectionItem.ObjectGuid, out extensionConnectionArgs))
                {
                    extensionConnectionArgs = new ExtensionConnectionSettingsChangedEventArgs();
                    extensionConnectionsToUpdate[connectionItem.ObjectGuid] = extensionConnectionArgs;
                }
                extensionConnectionArgs.ViaSettinsChanged = true;
                // The last via event for a connection decides IsResponse.
                extensionConnectionArgs.IsResponse = eventArgs.IsResponse;
            }

            foreach (var extensionConnectionPair in extensionConnectionsToUpdate)
            {
                // Entries with no matching Linux data collector connection record are dropped.
                paLinuxDCConnection extensionConnection = RecordsStore.FindRecordByGuid(extensionConnectionPair.Key) as paLinuxDCConnection;
                if (extensionConnection != null)
                {
                    extensionConnectionPair.Value.ExtensionConnection = extensionConnection;
                    folderUpdates.AddExtensionConnectionChange(extensionConnectionPair.Value);
                }
            }
        }

        /// <summary>
        /// Tells the handler to update the data collector with this GUID, then reads back its Linux
        /// computers. For example, three returned computers become three LinuxComputerGuid entries
        /// built from their ObjectGuid values. A null result leaves the item's current list
        /// unchanged.
        /// </summary>
        private void UpdateLDC(cuLinuxDCConnectionTreeItem connectoinItem)
        {
            var handler = this.DependenciesProvider.LinuxRecordsHandler;
            handler.UpdateLDC(connectoinItem.ObjectGuid);
            var linuxComputersList = handler.GetLDCLinuxComputers(connectoinItem.ObjectGuid);
            if (linuxComputersList != null)
            {
                // The item's LinuxComputers list is replaced, not merged, with a new list.
                connectoinItem.LinuxComputers = linuxComputersList.Select(item => new LinuxComputerGuid(item.ObjectGuid)).ToList();
            }
        }
    }
}
