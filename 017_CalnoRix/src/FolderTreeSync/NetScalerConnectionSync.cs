/*
 * Keeps NetScaler connection tree items and NetScalerConnectionModel objects in step on top of
 * BasicFolderItemHandler, adding connection fields such as service and management IPs, protocol,
 * user, ConnectVia data collectors and KeyChainId. Beyond the base handling, it adds a credentials
 * preference for each newly added item. When an existing item changes, it queues an
 * ExtensionConnectionSettingsChangedEventArgs in FoldersUpdateData. HandleConfigurationUpdate does
 * the same for incoming updates, merging the NetScalerConnection and NetScalerConnectionVia
 * categories into at most one event per connection GUID.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;

using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class NetScalerConnectionSync : BasicFolderItemHandler<cuNetScalerConnectionTreeItem, NetScalerConnectionModel>
    {
        public NetScalerConnectionSync(
            IComponentDependenciesProvider innerDependencies, IJsonSerializer serializer) : base(innerDependencies,
            serializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get 
            { 
                yield return FolderItemType.NetScalerConnection;
            }
        }

        /// <summary>
        /// Unlike folders, connections get no renaming here, only preset definition for each
        /// connection in the batch.
        /// </summary>
        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor targetConfigInstance,
            cuFolderTreeConfiguration sourceConfiguration, BatchFolderUpdate update)
        {
            foreach (cuNetScalerConnectionTreeItem netScalerConnectionTreeItem in update.NetScalerConnections)
            {
                netScalerConnectionTreeItem.DefinePresets(update);
            }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration sourceConfiguration)
        {
            sourceConfiguration.NetScalerConnections = sourceConfiguration.NetScalerConnections ??
                                                    new KeyedConfigurationCollection<cuNetScalerConnectionTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuNetScalerConnectionTreeItem> GetItemCollection(
            cuFolderTreeConfiguration sourceConfiguration)
        {
            return sourceConfiguration.NetScalerConnections;
        }

        protected override void CopyModelToItem(cuNetScalerConnectionTreeItem treeItem,
            NetScalerConnectionModel model)
        {
            ModelMapping.CopyNetScalerConnection(treeItem, model);
        }

        protected override FolderItemModel ConvertToModel(cuNetScalerConnectionTreeItem treeItem)
        {
            // Positional arguments: the first twelve follow the same order as the folder model,
            // then come the connection fields. ConnectVia is converted to data collector models.
            return new NetScalerConnectionModel(
                treeItem.ParentGuid,
                treeItem.sName,
                treeItem.Description,
                treeItem.ObjectGuid,
                treeItem.ExcludeFromMonitor,
                treeItem.SiteId,
                treeItem.Weight,
                treeItem.PreferredWeight,
                ModelMapping.GetViewPresets(treeItem),
                treeItem.OverridePresets,
                treeItem.FolderType,
                treeItem.LastChangeSet,
                treeItem.ServiceIP,
                treeItem.ManagementIP,
                treeItem.Protocol,
                treeItem.UserName,
                treeItem.RunActionUserID,
                ModelMapping.ToDataCollectorModels(treeItem.ConnectVia),
                treeItem.KeyChainId);
        }

        protected override void AddNewItemIfMissing(cuNetScalerConnectionTreeItem newItem, FoldersUpdateData folderUpdateData)
        {
            base.AddNewItemIfMissing(newItem, folderUpdateData);
            // Called after the base method, so the credentials preference is added for the item
            // the base has just handled.
            AddCredentialsPreference(newItem);
        }

        protected override void ApplyItemChanges(cuNetScalerConnectionTreeItem objInSerializer, NetScalerConnectionModel objFromConfiguration, FoldersUpdateData folderUpdateData, bool isResponse)
        {
            base.ApplyItemChanges(objInSerializer, objFromConfiguration, folderUpdateData, isResponse);

            // Runs after the base changes and before the field comparisons, with the stored
            // KeyChainId as the old value and the model's as the new.
            RecreateItemIfChanged(objInSerializer.KeyChainId, objFromConfiguration.KeyChainId, objFromConfiguration);

            // Any difference in the five connection fields sets the flag. For example, only a new
            // ManagementIP is enough to make it true.
            var connectionDetailsChanged = objFromConfiguration.ServiceIP != objInSerializer.ServiceIP
                                           || objFromConfiguration.ManagementIP != objInSerializer.ManagementIP
                                           || objFromConfiguration.Protocol != objInSerializer.Protocol
                                           || objFromConfiguration.UserName != objInSerializer.UserName
                                           || objFromConfiguration.RunActionUserId != objInSerializer.RunActionUserID;
            var viaSettingsChanged = SettingsComparers.AreHypervisorConnectionsEqual(objInSerializer.ConnectVia, objFromConfiguration.DataCollectors);

            // When neither flag is set, no event is queued and the method ends here.
            if (!connectionDetailsChanged && !viaSettingsChanged)
                return;

            // The event needs a live paNetScalerConnection record. If the GUID resolves to nothing
            // or to another record type, the change is dropped silently.
            var record = RepositoryTree.FindRecordByGuid(objFromConfiguration.ObjectGuid) as paNetScalerConnection;
            if (record == null)
                return;
            var eventArgs =
                new ExtensionConnectionSettingsChangedEventArgs
                {
                    ConnectionDetailsChanged = connectionDetailsChanged,
                    ViaSettinsChanged = viaSettingsChanged,
                    ExtensionConnection = record,
                    IsResponse = isResponse,
                };
            folderUpdateData.AddExtensionConnectionChange(eventArgs);
        }

        /// <summary>
        /// Works in three passes: connection updates first, then ConnectVia updates, then raising
        /// events. The Via pass relies on the first pass having filled the dictionary already.
        /// </summary>
        public override void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs attribsArgs, FoldersUpdateData updateData)
        {
            // Keyed by connection ObjectGuid, so several updates to one connection merge into a
            // single event.
            var updatesPerGuid = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

            // Collect all paNetScalerConnection updates
            foreach (var netScalerConnectionUpdate in attribsArgs.GetCategoryUpdates("NetScalerConnection"))
            {
                // Connection Details updates
                if (netScalerConnectionUpdate.UpdateType == UpdateRequestType.Update)
                {
                    var connectionObj = netScalerConnectionUpdate.ElementObject as cuNetScalerConnectionTreeItem;
                    // Connections added in this same update are skipped, so new items raise no
                    // settings-changed event here.
                    if (connectionObj != null && !updateData.IsJustAdded(connectionObj.ObjectGuid))
                    {
                        // The indexer overwrites rather than adds, so if one GUID has several
                        // Update entries, the last one's IsResponse wins.
                        updatesPerGuid[connectionObj.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs
                        {
                            ConnectionDetailsChanged = true,
                            IsResponse = netScalerConnectionUpdate.IsResponse
                        };
                    }
                }
            }

            // Collect all ConnectVia updates
            foreach (var connectVianUpdate in attribsArgs.GetCategoryUpdates("NetScalerConnectionVia"))
            {
                // Via updates do not carry the connection directly; the owning connection item is
                // resolved from the update instead.
                var connectionObj = cuNetScalerConnectionTreeItem.ResolveConnectionItem(connectVianUpdate);
                if (connectionObj != null && !updateData.IsJustAdded(connectionObj.ObjectGuid))
                {
                    ExtensionConnectionSettingsChangedEventArgs eventArgs;
                    // Reuses the entry from the first pass when there is one. A GUID with both
                    // kinds of update ends with both flags true, for example.
                    if (!updatesPerGuid.TryGetValue(connectionObj.ObjectGuid, out eventArgs))
                    {
                        eventArgs = new ExtensionConnectionSettingsChangedEventArgs();
                        updatesPerGuid[connectionObj.ObjectGuid] = eventArgs;
                    }

                    eventArgs.ViaSettinsChanged = true;
                    // Overwrites any IsResponse set by the first pass, so with a Via update
                    // present its value is the one kept.
                    eventArgs.IsResponse = connectVianUpdate.IsResponse;
                }
            }

            // Raise one event per paNetScalerConnection
            foreach (var pair in updatesPerGuid)
            {
                // Records that are missing, or are not paNetScalerConnection, are dropped, so no
                // event is added without ExtensionConnection set.
                var connectionRecord = RepositoryTree.FindRecordByGuid(pair.Key) as paNetScalerConnection;
                if (connectionRecord != null)
                {
                    pair.Value.ExtensionConnection = connectionRecord;
                    updateData.AddExtensionConnectionChange(pair.Value);
                }
            }
        }
    }
}
