/*
 * Keeps Azure connection tree items in step with AzureConnectionModel objects and turns
 * configuration changes into reconnect requests or settings-changed events on a FoldersUpdateData.
 * A local item update compares the stored tree item with the incoming model. A collecting-rules
 * change reconnects every connected record with the same subscription, a key chain change
 * reconnects that one record, and any other change raises a settings-changed event.
 * PullUpdatesFromServer merges server updates from three categories into one event per connection
 * ObjectGuid. Key chain preferences are written through KeyChainFactory when the id list changes,
 * and are handed to CredentialsHelper when a connection is removed.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Contracts;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.CalnoRix.Utilities;

namespace ZalriVio.Client.Core.FoldersUpdateManager.Services.TreeConfigurationItemsUpdaters
{
    internal class AzureConnectionTreeConfigurationItemsUpdater : ConfigurationItemsUpdaterBase<cuAzureConnectionTreeItem, AzureConnectionModel>
    {
        public AzureConnectionTreeConfigurationItemsUpdater(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) :
            base(dependenciesProvider, jsonSerializer)
        {
        }

        #region Overrides of ConfigurationItemsUpdaterBase<cuOnPremFolderTreeItem,OnPremFolderModel>

        public override IEnumerable<FolderItemType> SupportedFolderItemTypes => new[] { FolderItemType.AzureConnection };

        /// <summary>
        /// Each Azure connection in the batch defines its presets from the batch after a save.
        /// </summary>
        public override void OnConfigurationSaved(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration treeModel, BatchFolderUpdate batchFolderUpdate)
        {
            foreach (var cloudConnection in batchFolderUpdate.AzureConnections)
            {
                cloudConnection.DefinePresets(batchFolderUpdate);
            }
        }

        public override void PrepareTreeUpdate(cuFolderTreeConfiguration treeConfiguration)
        {
            // Same null guard as for the other tree collections, so GetTreeItemsCollection returns
            // a usable collection afterwards.
            treeConfiguration.AzureConnections = treeConfiguration.AzureConnections ?? new KeyedConfigurationCollection<cuAzureConnectionTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuAzureConnectionTreeItem> GetTreeItemsCollection(cuFolderTreeConfiguration treeConfiguration)
        {
            return treeConfiguration.AzureConnections;
        }

        protected override void UpdateItemDetails(cuAzureConnectionTreeItem treeItem, AzureConnectionModel item)
        {
            FoldersUpdateManagerUtils.UpdateSharedFolderDetails(treeItem, item);
        }

        /// <summary>
        /// Reads every tree item field into a local in the order the AzureConnectionModel
        /// constructor takes them. Optional nested settings become null rather than being converted
        /// from null.
        /// </summary>
        protected override FolderItemModel CreateConfigurationItemObject(cuAzureConnectionTreeItem item)
        {
            var parentGuid = item.ParentGuid;
            var name = item.sName;
            var description = item.Description;
            var objectGuid = item.ObjectGuid;
            var excludeFromMonitor = item.ExcludeFromMonitor;
            var siteId = item.SiteId;
            var weight = item.Weight;
            var preferredWeight = item.PreferredWeight;
            var presetsCollection = FoldersUpdateManagerUtils.CollectPresetsCollection(item);
            var overridePresets = item.OverridePresets;
            var folderType = item.FolderType;
            var serviceUrl = item.ServiceUrl;
            var accessKey = item.AccessKey;
            var accountName = item.AccountName;
            var subscriptionName = item.SubscriptionOriginalName;
            var runActionUserId = item.RunActionUserID;
            var subscriptionId = item.SubscriptionId;
            var lastChangeSet = item.LastChangeSet;
            // The null-conditional call leaves proxySettings null when the tree item has no proxy
            // settings.
            var proxySettings = item.ProxySettings?.ToProxySettingsModel();
            var connectVia = FoldersUpdateManagerUtils.GetDataCollectorSettingsModels(item.ConnectVia);
            var authenticationType = item.AzureConnectionType;
            var keyChainIdToUse = item.KeyChainId;
            // The portal connection type is not a separate field; it is the same
            // AzureConnectionType value as authenticationType.
            var rdPortalConnectionType = authenticationType;
            var keyChainIds = item.KeyChainIdCollection;
            var isAvdCollectionDisabled = item.IsAvdCollectionDisabled;
            var folderSyncSettings = item.FolderSyncSettings == null ? null : FoldersUpdateManagerUtils.GetFolderSyncSettings(item.FolderSyncSettings);
            var collectingRulesSettings =
                item.CollectingRulesSettings == null ? null : FoldersUpdateManagerUtils.GetCollectingRulesSettingsModel(item.CollectingRulesSettings);
            var azureConnectionModel = new AzureConnectionModel(parentGuid, name, description, objectGuid, excludeFromMonitor,
                siteId, weight, preferredWeight, presetsCollection, overridePresets, folderType, serviceUrl,
                accessKey, accountName, subscriptionName, runActionUserId,
                subscriptionId, lastChangeSet, proxySettings, connectVia, keyChainIdToUse,
                rdPortalConnectionType, keyChainIds, isAvdCollectionDisabled,
                folderSyncSettings, collectingRulesSettings, item.IdentityType);
            return azureConnectionModel;
        }
        #endregion

        protected override void OnConfigurationRemoved(cuAzureConnectionTreeItem item, FoldersUpdateData folderUpdate)
        {
            // The base removal runs first. After it, the connected records that share this item's
            // subscription id are queued for reconnect, and the item is then passed to
            // DeleteKeyChainPreferences.
            base.OnConfigurationRemoved(item, folderUpdate);
            var azureReconnections = GetRelatedCookies(item);
            folderUpdate.AddExtensionConnectionsToReconnect(azureReconnections);

            DeleteKeyChainPreferences(item);
        }

        protected override void OnConfigurationItemUpdate(cuAzureConnectionTreeItem treeItem, AzureConnectionModel item, FoldersUpdateData folderUpdate, bool isResponse)
        {
            // The base update runs before any change detection.
            base.OnConfigurationItemUpdate(treeItem, item, folderUpdate, isResponse);

            // Evaluated before the early return below, so a changed key chain id list is written
            // to KeyChainFactory even when nothing else in the item changed.
            var keyChainUpdate = AddOrEditKeyChainIdCollectionPreferences(treeItem.KeyChainIdCollection, item);

            // Compares the stored tree item (old values) with the incoming model (new values); any
            // differing connection field or a proxy settings change sets this flag.
            var isConnectionDetailsChanged = item.ServiceUrl != treeItem.ServiceUrl ||
                                             item.AccessKey != treeItem.AccessKey ||
                                             item.AccountName != treeItem.AccountName ||
                                             item.SubscriptionOriginalName != treeItem.SubscriptionOriginalName ||
                                             item.RunActionUserId != treeItem.RunActionUserID ||
                                             item.SubscriptionId != treeItem.SubscriptionId ||
                                             TreeItemSettingsComparer.IsProxySettingsChanged(treeItem.ProxySettings, item.ProxySettings);
            var isVChanged 
                = TreeItemSettingsComparer.IsDataCollectorsChanged(treeItem.ConnectVia, item.DataCollectors);
            var isFolderSyncSettingsChange 
                = TreeItemSettingsComparer.IsFolderSyncSettingsChanged(treeItem.FolderSyncSettings, item.FolderSyncSettings);
            var isCollectingRulesSettingsChange 
                = TreeItemSettingsComparer.IsCollectingRulesSettingsChanged(treeItem.CollectingRulesSettings, item.CollectingRulesSettings);

            // When none of the five checks finds a change, nothing is queued.
            if (!isConnectionDetailsChanged && !isVChanged && !keyChainUpdate && 
                !isFolderSyncSettingsChange && !isCollectingRulesSettingsChange)
                return;

            // A collecting-rules change takes precedence: all connected records with the same
            // subscription are reconnected, and the key chain and event branches are skipped even
            // if their flags are also set.
            if (isCollectingRulesSettingsChange)
            {
                var azureReconnections = GetRelatedCookies(treeItem);
                folderUpdate.AddExtensionConnectionsToReconnect(azureReconnections);
                return;
            }

            // Without a paAzureConnection record for this ObjectGuid there is nothing to reconnect
            // or notify, so the remaining changes are dropped.
            var azureConnection = RecordsDataManager.FindRecordByGuid(item.ObjectGuid) as paAzureConnection;
            if (azureConnection == null)
                return;

            // A key chain change queues a full reconnect of this record instead of a
            // settings-changed event.
            if (keyChainUpdate)
            {
                folderUpdate.AddExtensionConnectionToReconnect(azureConnection);
                return;
            }

            // Reached for connection, via or folder-sync changes. When only folder sync settings
            // changed, both flags here are false and the event still carries the record.
            var eventArgs = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = isConnectionDetailsChanged,
                ViaSettinsChanged = isVChanged,
                ExtensionConnection = azureConnection,
                IsResponse = isResponse
            };
            folderUpdate.AddExtensionConnectionChange(eventArgs);
        }

        protected override void OnAfterTreeItemUpdate(cuAzureConnectionTreeItem item, FoldersUpdateData folderUpdate)
        {
            base.OnAfterTreeItemUpdate(item, folderUpdate);
            // Reconnects connected records that share the subscription, excluding this item's own
            // record by comparing oGuid with the parsed ObjectGuid. Guid.Parse throws if
            // ObjectGuid is not a valid GUID string.
            var azureReconnections = GetRelatedCookies(item).Where(x => x.oGuid != System.Guid.Parse(item.ObjectGuid));
            folderUpdate.AddExtensionConnectionsToReconnect(azureReconnections);
        }

        public override void PullUpdatesFromServer(ConfigurationUpdateEventsArgs removedItems, FoldersUpdateData folderUpdate)
        {
            // Keyed by ObjectGuid, so several server updates for one connection collapse into a
            // single event.
            Dictionary<string, ExtensionConnectionSettingsChangedEventArgs> aggregatedChanges = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

            var categoryUpdates = removedItems.GetCategoryUpdates("AzureConnection");

            foreach (var removedItem in categoryUpdates)
            {
                // Only Update entries whose element is an Azure connection tree item count.
                // Connections added in this same folder update are skipped.
                if (removedItem.UpdateType == UpdateRequestType.Update && removedItem.ElementObject is cuAzureConnectionTreeItem connectionElement)
                {
                    if (!folderUpdate.IsJustAdded(connectionElement.ObjectGuid))
                    {
                        // Each Update entry replaces any earlier entry for the same ObjectGuid and
                        // marks the connection details as changed.
                        aggregatedChanges[connectionElement.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs
                        {
                            ConnectionDetailsChanged = true,
                            IsResponse = removedItem.IsResponse,
                        };
                    }
                }
            }

            var azureVia = removedItems.GetCategoryUpdates("KeyChainConnectionPreferencesCollection");

            // Maps each key chain preference update to its owning Azure connection through the
            // parent element. Non-Azure parents drop out as null, and Distinct keeps each
            // connection once.
            var relevantConnections = azureVia
                .Select(x => x.ParentElementInfo.ParentElement.Instance as cuAzureConnectionTreeItem)
                .Where(x => x != null)
                .Distinct()
                .ToArray();

            foreach (var connectionElement in relevantConnections)
            {
                // A connection with only key chain updates gets an entry with both flags false, so
                // the final loop still emits an event for it. No IsJustAdded check is made on this
                // path.
                if (!aggregatedChanges.TryGetValue(connectionElement.ObjectGuid, out var eventArgs))
                {
                    eventArgs = new ExtensionConnectionSettingsChangedEventArgs();
                    aggregatedChanges[connectionElement.ObjectGuid] = eventArgs;
                }

                var connection = RecordsDataManager.FindRecordByGuid(connectionElement.ObjectGuid) as paAzureConnection;
                // A connected record is also queued for a full reconnect, in addition to its
                // event.
                if (connection != null && connection.IsConnected)
                {
                    folderUpdate.AddExtensionConnectionToReconnect(connection);
                }
            }

            var viaConnections = removedItems.GetCategoryUpdates("AzureConnectionVia");

            foreach (var via in viaConnections)
            {
                // Via updates with no related connection folder are ignored.
                var connectionAsFolder = cuAzureConnectionTreeItem.GetRelatedCloudConnectionFolder(via);
                if (connectionAsFolder == null)
                    continue;

                if (!folderUpdate.IsJustAdded(connectionAsFolder.ObjectGuid))
                {
                    if (!aggregatedChanges.TryGetValue(connectionAsFolder.ObjectGuid, out var evArgs))
                    {
                        evArgs = new ExtensionConnectionSettingsChangedEventArgs();
                        aggregatedChanges[connectionAsFolder.ObjectGuid] = evArgs;
                    }

                    // Sets the via flag on the existing or new entry. IsResponse ends up holding
                    // the value from the last via update for that connection. For example, an
                    // Update entry with IsResponse true followed by a via update with false leaves
                    // false.
                    evArgs.ViaSettinsChanged = true;
                    evArgs.IsResponse = via.IsResponse;
                }
            }

            // Events are raised only for keys that resolve to a paAzureConnection record; the rest
            // are discarded.
            foreach (var pair in aggregatedChanges)
            {
                var record = RecordsDataManager.FindRecordByGuid(pair.Key) as paAzureConnection;
                if (record != null)
                {
                    pair.Value.ExtensionConnection = record;
                    folderUpdate.AddExtensionConnectionChange(pair.Value);
                }
            }
        }

        /// <summary>
        /// Returns false when both lists have the same count and every stored id appears in the
        /// model. Otherwise it stores a MultipleKeyChainPreference with the model's ids under the
        /// model's ObjectGuid and returns true. Stored [a,b] against model [b,a] is unchanged.
        /// Stored [a,a] against model [a,b] also counts as unchanged, because the counts match and
        /// Except finds nothing missing.
        /// </summary>
        private static bool AddOrEditKeyChainIdCollectionPreferences(IReadOnlyCollection<string> keyChainIdCollection, AzureConnectionModel model)
        {
            var modelKeyChainIds = model.GetKeyChainIds();

            if (keyChainIdCollection.Count == modelKeyChainIds.Count && !keyChainIdCollection.Except(modelKeyChainIds).Any())
                return false;

            var keychainPreference = new MultipleKeyChainPreference
            {
                KeyChainIds = modelKeyChainIds.ToArray()
            };

            KeyChainFactory.Instance.AddOrEditKeyChainPreference(model.ObjectGuid, keychainPreference);

            return true;
        }

        private static void DeleteKeyChainPreferences(cuAzureConnectionTreeItem item)
        {
            // Passes CredentialsHelper a predicate that returns false for every key chain id.
            CredentialsHelper.AddOrEditKeyChainPreferences(item, keyChainId => false);
        }

        private IEnumerable<IExtensionConnectionRecord> GetRelatedCookies(cuAzureConnectionTreeItem item)
        {
            // Takes the children of the cloud connection root folder that are paAzureConnection
            // records whose SubscriptionId matches the item's, ignoring case. If the root folder
            // is null, the null-conditional chain yields null.
            var azureConnections = RecordsDataManager.GetCloudConnectionRootFolder()
                                            ?.GetChildren()
                                            .OfType<paAzureConnection>()
                                            .Where(x => string.Equals(x.AzureConfiguration.SubscriptionId, item.SubscriptionId, System.StringComparison.OrdinalIgnoreCase))
                                            .ToList();
            // A null list from a missing root folder becomes an empty sequence, so callers never
            // receive null.
            var recordsToPpossiblyReconnect = azureConnections ?? Enumerable.Empty<paAzureConnection>();
            // The IsConnected filter is deferred, so it is checked when callers enumerate the
            // result, not when this method returns.
            var actualRecordsToReconnect = recordsToPpossiblyReconnect.Where(x => x.IsConnected);
            return actualRecordsToReconnect;
        }
    }
  }
