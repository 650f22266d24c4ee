/*
 * Keeps the folder tree's LinuxDC connection items and their LinuxDCConnectionModel counterparts
 * in step, plugging into BasicFolderItemHandler through overrides for collection access, model
 * copying and model conversion. When an item is added, changed or named in a configuration update,
 * the connection's Linux computer list is refreshed from the LinuxRecordsHandler and written back
 * onto the item. Changes to an existing connection become
 * ExtensionConnectionSettingsChangedEventArgs that carry the matching paLinuxDCConnection record
 * and are queued on FoldersUpdateData. HandleConfigurationUpdate queues no such event for items
 * that updateData reports as just added.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class LinuxDCConnectionSynchronizer : BasicFolderItemHandler<cuLinuxDCConnectionTreeItem, LinuxDCConnectionModel>
    {
        public LinuxDCConnectionSynchronizer(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer)
            : base(dependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return FolderItemType.LinuxDCConnection;
            }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor instanceDescriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            // Each connection in the batch is handed batchUpdate to define its presets on.
            using (var enumerator = batchUpdate.LinuxDCConnections.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.DefinePresets(batchUpdate);
                }
            }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            var local = configuration;
            var keyedConfigurationCollection = configuration.LinuxDCConnections;
            // A missing collection is replaced with an empty one, so GetItemCollection does not
            // return null for LinuxDCConnections afterwards; an existing collection is kept as is.
            if (keyedConfigurationCollection == null)
            {
                keyedConfigurationCollection = new KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem>();
            }
            local.LinuxDCConnections = keyedConfigurationCollection;
        }

        protected override KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.LinuxDCConnections;
        }

        protected override void CopyModelToItem(cuLinuxDCConnectionTreeItem item, LinuxDCConnectionModel model)
        {
            ModelMapping.CopyLinuxDCConnection(item, model);
        }

        protected override FolderItemModel ConvertToModel(cuLinuxDCConnectionTreeItem item)
        {
            // The model is built positionally from the item, with view presets and the ConnectVia
            // entries converted through ModelMapping; the argument order must match the
            // LinuxDCConnectionModel constructor.
            return new LinuxDCConnectionModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType, item.LastChangeSet, item.UserName, item.KeyChainId, ModelMapping.ToDataCollectorModels(item.ConnectVia));
        }

        protected override void AddNewItemIfMissing(cuLinuxDCConnectionTreeItem item, FoldersUpdateData updateData)
        {
            // The base handler runs first; the credentials preference and the computer list are
            // then set up for the new connection.
            base.AddNewItemIfMissing(item, updateData);
            AddCredentialsPreference(item);
            RefreshLinuxComputers(item);
        }

        protected override void ApplyItemChanges(cuLinuxDCConnectionTreeItem item, LinuxDCConnectionModel model, FoldersUpdateData updateData, bool isResponse)
        {
            base.ApplyItemChanges(item, model, updateData, isResponse);
            var itemRecreated = RecreateItemIfChanged(item.KeyChainId, model.KeyChainId, model);
            // Connection details count as changed when the user name or key chain id differs
            // between the stored item and the incoming model, and only then is the Linux computer
            // list refreshed.
            var userName = model.UserName != item.UserName || model.KeyChainId != item.KeyChainId;
            var flag = SettingsComparers.AreHypervisorConnectionsEqual(item.ConnectVia, model.DataCollectors);
            if (userName)
            {
                RefreshLinuxComputers(item);
            }
            var paLinuxDCConnection = RepositoryTree.FindRecordByGuid(model.ObjectGuid) as paLinuxDCConnection;
            // With no paLinuxDCConnection record for the model's guid, no change event is queued,
            // although the computer list may already have been refreshed above.
            if (paLinuxDCConnection == null)
            {
                return;
            }
            var creationMessageEventArgs = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = userName,
                ViaSettinsChanged = flag,
                ExtensionConnection = paLinuxDCConnection,
                IsResponse = isResponse
            };
            updateData.AddExtensionConnectionChange(creationMessageEventArgs);
        }


        public override void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs updateEventsArgs, FoldersUpdateData updateData)
        {
            // Changes are keyed by connection ObjectGuid, so several updates for one connection
            // merge into a single event.
            var changes = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();
            var categoryUpdates = updateEventsArgs.GetCategoryUpdates("LinuxDataCollectorConnection");
            // KeyChainConnectionPreferences is read only when LinuxDataCollectorConnection has no
            // updates; if both have entries, only the first category is processed.
            if (!categoryUpdates.Any())
            {
                categoryUpdates = updateEventsArgs.GetCategoryUpdates("KeyChainConnectionPreferences");
            }
            foreach (var configurationElementUpdateEventArgs in categoryUpdates)
            {
                // Only Update requests are handled in this loop; other request types in these
                // categories are ignored.
                if (configurationElementUpdateEventArgs.UpdateType == UpdateRequestType.Update)
                {
                    var connectionItem = configurationElementUpdateEventArgs.ElementObject as cuLinuxDCConnectionTreeItem;
                    if (connectionItem != null)
                    {
                        RefreshLinuxComputers(connectionItem);
                        // Connections that updateData reports as just added are refreshed but get
                        // no change event.
                        if (!updateData.IsJustAdded(connectionItem.ObjectGuid))
                        {
                            changes[connectionItem.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs
                            {
                                ConnectionDetailsChanged = true,
                                IsResponse = configurationElementUpdateEventArgs.IsResponse
                            };
                        }
                    }
                }
            }
            var updateEventArgs = updateEventsArgs.GetCategoryUpdates("LinuxDataCollectorConnectionVia");
            // Via updates of any request type set ViaSettinsChanged, reusing an entry from the
            // first loop if one exists; for example, a connection with both a
            // LinuxDataCollectorConnection update and a Via update yields one event with both
            // flags true and IsResponse taken from the last Via update.
            foreach (var update in updateEventArgs)
            {
                var connectionItem = cuLinuxDCConnectionTreeItem.GetFromUpdateArgs(update);
                if (connectionItem != null && !updateData.IsJustAdded(connectionItem.ObjectGuid))
                {
                    if (!changes.TryGetValue(connectionItem.ObjectGuid, out var change))
                    {
                        change = new ExtensionConnectionSettingsChangedEventArgs();
                        changes[connectionItem.ObjectGuid] = change;
                    }
                    change.ViaSettinsChanged = true;
                    change.IsResponse = update.IsResponse;
                }
            }
            foreach (var change in changes)
            {
                // Entries whose guid does not resolve to a paLinuxDCConnection record are dropped
                // without being queued.
                if (RepositoryTree.FindRecordByGuid(change.Key) is paLinuxDCConnection paLinuxDCConnection)
                {
                    change.Value.ExtensionConnection = paLinuxDCConnection;
                    updateData.AddExtensionConnectionChange(change.Value);
                }
            }
        }

        private void RefreshLinuxComputers(cuLinuxDCConnectionTreeItem item)
        {
            var linuxRecordsHandler = DependenciesProvider.LinuxRecordsHandler;
            // UpdateLDC runs before the lookup, so GetLDCLinuxComputers reads the handler's state
            // after that call.
            linuxRecordsHandler.UpdateLDC(item.ObjectGuid);
            var lDCLinuxComputers = linuxRecordsHandler.GetLDCLinuxComputers(item.ObjectGuid);
            // A null result leaves the existing LinuxComputers untouched, while an empty result
            // replaces it with an empty list.
            if (lDCLinuxComputers != null)
            {
                item.LinuxComputers = lDCLinuxComputers.Select((paLinuxComputerRecord computer) => new LinuxComputerGuid(computer.ObjectGuid)).ToList();
            }
        }
    }
}
