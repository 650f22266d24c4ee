/*
 * Keeps AWS connection items of the folder-tree configuration in step with AwsConnectionModel and
 * reports when a connection's settings change. The base handler drives the work and calls the
 * overrides here to get the collection, copy a model onto an item and build a model from an item.
 * ApplyItemChanges and HandleConfigurationUpdate both end by queuing an
 * ExtensionConnectionSettingsChangedEventArgs on FoldersUpdateData. That only happens when
 * RepositoryTree holds a paAwsConnection record with the connection's guid.
 * HandleConfigurationUpdate skips connections that updateData reports as just added.
 */
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using ZalriVio.Common.Enums;

namespace FolderTreeSync
{
    internal class AwsConnectionFolderHandler : BasicFolderItemHandler<cuAwsConnectionTreeItem, AwsConnectionModel>
    {
        public AwsConnectionFolderHandler(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer)
            : base(dependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return FolderItemType.AwsConnection;
            }
        }

        /// <summary>
        /// Works only from batchUpdate: each AWS connection in it receives the whole batch through
        /// DefinePresets; descriptor and configuration are not read.
        /// </summary>
        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            foreach (cuAwsConnectionTreeItem awsConnection in batchUpdate.AwsConnections)
            {
                awsConnection.DefinePresets(batchUpdate);
            }
        }

        /// <summary>
        /// Replaces a null collection with an empty one, so later calls to GetItemCollection do not
        /// get null; an existing collection is kept unchanged.
        /// </summary>
        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            configuration.AwsConnections = configuration.AwsConnections ?? new KeyedConfigurationCollection<cuAwsConnectionTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuAwsConnectionTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.AwsConnections;
        }

        protected override void CopyModelToItem(cuAwsConnectionTreeItem item, AwsConnectionModel model)
        {
            ModelMapping.CopyAwsConnection(item, model);
        }

        /// <summary>
        /// Arguments are passed by position, so their order must match the AwsConnectionModel
        /// constructor; presets and ConnectVia are converted through ModelMapping rather than
        /// copied directly.
        /// </summary>
        protected override FolderItemModel ConvertToModel(cuAwsConnectionTreeItem item)
        {
            return new AwsConnectionModel(
                item.ParentGuid,
                item.sName,
                item.Description,
                item.ObjectGuid,
                item.ExcludeFromMonitor,
                item.SiteId,
                item.Weight,
                item.PreferredWeight,
                ModelMapping.GetViewPresets(item),
                item.OverridePresets,
                item.FolderType,
                item.RegionDisplayName,
                item.ServiceUrl,
                item.AccessKey,
                item.RegionIndex,
                item.AccountName,
                item.RunActionUserID,
                item.LastChangeSet,
                ModelMapping.ToDataCollectorModels(item.ConnectVia),
                item.KeyChainId, item.AwsConnectionType
            );
        }

        protected override void AddNewItemIfMissing(cuAwsConnectionTreeItem item, FoldersUpdateData updateData)
        {
            // The base step runs first, and only after it is the credentials preference added for
            // the item.
            base.AddNewItemIfMissing(item, updateData);
            AddCredentialsPreference(item);
        }

        protected override void ApplyItemChanges(cuAwsConnectionTreeItem item, AwsConnectionModel model, FoldersUpdateData updateData, bool isResponse)
        {
            base.ApplyItemChanges(item, model, updateData, isResponse);
            // Runs after the base changes are applied and compares the item's KeyChainId with the
            // model's, passing the model along.
            RecreateItemIfChanged(item.KeyChainId, model.KeyChainId, model);
            // One differing field among these six is enough to set the flag.
            bool connSettingsChanged = model.RegionDisplayName != item.RegionDisplayName ||
                model.ServiceUrl != item.ServiceUrl ||
                model.AccessKey != item.AccessKey ||
                model.RegionIndex != item.RegionIndex ||
                model.AccountName != item.AccountName ||
                model.RunActionUserId != item.RunActionUserID;
            bool viaSettingsChanged = SettingsComparers.AreHypervisorConnectionsEqual(item.ConnectVia, model.DataCollectors);
            // When both flags are false, nothing is queued for this item.
            if (!connSettingsChanged && !viaSettingsChanged)
            {
                return;
            }
            // A missing guid, or a record that is not a paAwsConnection, gives null here, and then
            // no change is reported.
            paAwsConnection po = RepositoryTree.FindRecordByGuid(model.ObjectGuid) as paAwsConnection;
            if (po == null)
            {
                return;
            }
            // Carries both flags separately so the receiver can tell details changes from via
            // changes; isResponse is passed through unchanged.
            ExtensionConnectionSettingsChangedEventArgs extensionConnectionSettingsChangedEventArgs = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = connSettingsChanged,
                ViaSettinsChanged = viaSettingsChanged,
                ExtensionConnection = po,
                IsResponse = isResponse
            };
            updateData.AddExtensionConnectionChange(extensionConnectionSettingsChangedEventArgs);
        }

        public override void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs updateArgs, FoldersUpdateData updateData)
        {
            // Keyed by ObjectGuid, so a connection touched in both categories produces a single
            // event.
            Dictionary<string, ExtensionConnectionSettingsChangedEventArgs> dictionary = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();
            foreach (ConfigurationElementUpdateEventArgs configurationElementUpdateEventArgs in updateArgs.GetCategoryUpdates("AwsConnection"))
            {
                // In this category only Update events count. A later Update for the same guid
                // replaces the earlier entry and its IsResponse value.
                bool flag = configurationElementUpdateEventArgs.UpdateType == UpdateRequestType.Update;
                if (flag)
                {
                    cuAwsConnectionTreeItem cuAwsConnectionTreeItem = configurationElementUpdateEventArgs.ElementObject as cuAwsConnectionTreeItem;
                    bool flag2 = cuAwsConnectionTreeItem != null && !updateData.IsJustAdded(cuAwsConnectionTreeItem.ObjectGuid);
                    if (flag2)
                    {
                        dictionary[cuAwsConnectionTreeItem.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs
                        {
                            ConnectionDetailsChanged = true,
                            IsResponse = configurationElementUpdateEventArgs.IsResponse
                        };
                    }
                }
            }
            // Via events are not filtered by update type. Each one either creates an entry or adds
            // ViaSettinsChanged to one made above. When it does, IsResponse takes the via event's
            // value. Example: guid G has an Update with IsResponse false, then a via event with
            // IsResponse true. That yields one event with ConnectionDetailsChanged true,
            // ViaSettinsChanged true and IsResponse true.
            foreach (ConfigurationElementUpdateEventArgs configurationElementUpdateEventArgs2 in updateArgs.GetCategoryUpdates("AWSConnectionVia"))
            {
                cuAwsConnectionTreeItem pr = cuAwsConnectionTreeItem.GetConnectionFromEvent(configurationElementUpdateEventArgs2);
                bool flag3 = pr != null;
                if (flag3)
                {
                    bool flag4 = !updateData.IsJustAdded(pr.ObjectGuid);
                    if (flag4)
                    {
                        ExtensionConnectionSettingsChangedEventArgs extensionConnectionSettingsChangedEventArgs;
                        bool flag5 = !dictionary.TryGetValue(pr.ObjectGuid, out extensionConnectionSettingsChangedEventArgs);
                        if (flag5)
                        {
                            extensionConnectionSettingsChangedEventArgs = new ExtensionConnectionSettingsChangedEventArgs();
                            dictionary[pr.ObjectGuid] = extensionConnectionSettingsChangedEventArgs;
                        }
                        extensionConnectionSettingsChangedEventArgs.ViaSettinsChanged = true;
                        extensionConnectionSettingsChangedEventArgs.IsResponse = configurationElementUpdateEventArgs2.IsResponse;
                    }
                }
            }
            // Entries whose guid does not resolve to a paAwsConnection record are dropped without
            // being queued.
            foreach (KeyValuePair<string, ExtensionConnectionSettingsChangedEventArgs> value in dictionary)
            {
                paAwsConnection extensionConnection = RepositoryTree.FindRecordByGuid(value.Key) as paAwsConnection;
                bool flag6 = extensionConnection != null;
                if (flag6)
                {
                    value.Value.ExtensionConnection = extensionConnection;
                    updateData.AddExtensionConnectionChange(value.Value);
                }
            }
        }
    }
}
