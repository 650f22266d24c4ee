/*
 * Keeps connection items in the folder tree configuration in step with their configuration models
 * and queues the resulting reconnects and settings-change events on the update data. Items are
 * copied to and from models through ModelMapping, while the override hooks (add, change, remove)
 * decide what to queue by comparing the item with the incoming model. HandleConfigurationUpdate
 * instead works from raw configuration category updates and merges them into one change event per
 * object GUID. Live connection records are looked up through RepositoryTree by GUID or by
 * subscription id, and only records reporting IsConnected are queued for reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class AzureConnectionFolderHandler : BasicFolderItemHandler<CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem, ZalriVio.ConfigurationModels.Models.TreeItems.AzureConnectionModel>
    {
        public AzureConnectionFolderHandler(CalnoRix.ZalriVio.Client.IComponentDependenciesProvider dependenciesProvider, CalnoRix.Configuration.IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<ZalriVio.Common.Enums.FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return ZalriVio.Common.Enums.FolderItemType.AzureConnection;
            }
        }

        public override void ApplyInstanceConfiguration(CalnoRix.Configuration.ConfigurationInstanceDescriptor instanceDescriptor, CalnoRix.ZalriVio.Client.cuFolderTreeConfiguration configuration, CalnoRix.ZalriVio.CoreComponents.BatchFolderUpdate batchUpdate)
        {
            // Each connection in the batch gets its presets defined from that same batch; the
            // descriptor and configuration arguments play no part here.
            foreach (CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem connectionItem in batchUpdate.AzureConnections)
            {
                connectionItem.DefinePresets(batchUpdate);
            }
        }

        public override void ApplyConfiguration(CalnoRix.ZalriVio.Client.cuFolderTreeConfiguration configuration)
        {
            // Replaces a null collection with an empty one and keeps an existing one.
            // GetItemCollection returns the property with no null check, so it relies on this
            // having run first.
            configuration.AzureConnections = configuration.AzureConnections
                ?? new CalnoRix.Configuration.KeyedConfigurationCollection<CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem>();
        }

        protected override CalnoRix.Configuration.KeyedConfigurationCollection<CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem> GetItemCollection(CalnoRix.ZalriVio.Client.cuFolderTreeConfiguration configuration)
        {
            return configuration.AzureConnections;
        }

        protected override void CopyModelToItem(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item, ZalriVio.ConfigurationModels.Models.TreeItems.AzureConnectionModel model)
        {
            ModelMapping.CopyAzureConnection(item, model);
        }

        protected override ZalriVio.ConfigurationModels.Models.SharedModels.FolderItemModel ConvertToModel(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item)
        {
            // Reads every field off the item and passes them positionally to the model
            // constructor. Keep the argument order in step with that constructor: connectionType
            // is read before keyChainId but passed after it. Proxy, folder-sync and
            // collecting-rules settings are converted only when present and otherwise become null
            // in the model.
            string parentGuid = item.ParentGuid;
            string name = item.sName;
            string description = item.Description;
            string objectGuid = item.ObjectGuid;
            int excludeFromMonitor = item.ExcludeFromMonitor;
            string siteId = item.SiteId;
            int weight = item.Weight;
            double preferredWeight = item.PreferredWeight;
            IEnumerable<ZalriVio.ConfigurationModels.Models.SharedModels.ViewPresetModel> viewPresets = ModelMapping.GetViewPresets(item);
            bool overridePresets = item.OverridePresets;
            ZalriVio.Common.Enums.AzureFolderType folderType = item.FolderType;
            string serviceUrl = item.ServiceUrl;
            string accessKey = item.AccessKey;
            string accountName = item.AccountName;
            string subscriptionOriginalName = item.SubscriptionOriginalName;
            string runActionUserId = item.RunActionUserID;
            string subscriptionId = item.SubscriptionId;
            long lastChangeSet = item.LastChangeSet;
            CalnoRix.ZalriVio.Client.ProxySettingsConfigElement proxySettings = item.ProxySettings;
            ZalriVio.ConfigurationModels.Models.SharedModels.ProxySettingsModel proxySettingsModel = proxySettings == null ? null : ModelExtensions.ToProxySettingsModel(proxySettings);
            IReadOnlyCollection<ZalriVio.ConfigurationModels.Models.SharedModels.DataCollectorSettingsModel> dataCollectors = ModelMapping.ToDataCollectorModels(item.ConnectVia);
            int connectionType = item.AzureConnectionType;
            string keyChainId = item.KeyChainId;
            IReadOnlyCollection<string> keyChainIds = item.KeyChainIdCollection;
            bool isAvdCollectionDisabled = item.IsAvdCollectionDisabled;
            CalnoRix.ZalriVio.Client.FolderSyncSettings folderSyncSettings = item.FolderSyncSettings;
            ZalriVio.ConfigurationModels.Models.TreeItems.FolderSyncSettingsModel folderSyncSettingsModel = folderSyncSettings == null ? null : ModelMapping.ToFolderSyncSettingsModel(folderSyncSettings);
            CalnoRix.ZalriVio.Client.AzureCollectingRulesSettings collectingRules = item.CollectingRulesSettings;
            ZalriVio.ConfigurationModels.Models.TreeItems.AzureCollectingRulesSettingsModel collectingRulesModel = collectingRules == null ? null : ModelMapping.ToAzureCollectingRulesSettingsModel(collectingRules);
            return new ZalriVio.ConfigurationModels.Models.TreeItems.AzureConnectionModel(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType, serviceUrl, accessKey, accountName, subscriptionOriginalName, runActionUserId, subscriptionId, lastChangeSet, proxySettingsModel, dataCollectors, keyChainId, connectionType, keyChainIds, isAvdCollectionDisabled, folderSyncSettingsModel, collectingRulesModel, item.IdentityType);
        }

        protected override void AddNewItemIfMissing(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item, CalnoRix.ZalriVio.CoreComponents.FoldersUpdateData updateData)
        {
            // The base handling runs first. Then every connected record that shares this item's
            // subscription id is queued for reconnect, and the key chain preferences for the new
            // item are written.
            base.AddNewItemIfMissing(item, updateData);
            IEnumerable<CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord> connections = GetConnectedSubscriptionConnections(item);
            updateData.AddExtensionConnectionsToReconnect(connections);
            UpdateKeyChainPreferences(item);
        }

        protected override void ApplyItemChanges(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item, ZalriVio.ConfigurationModels.Models.TreeItems.AzureConnectionModel model, CalnoRix.ZalriVio.CoreComponents.FoldersUpdateData updateData, bool isResponse)
        {
            base.ApplyItemChanges(item, model, updateData, isResponse);
            // This call writes the new key chain preference as a side effect, so it must stay
            // ahead of the early return below; otherwise a key-chain-only edit would never be
            // stored.
            bool keyChainChanged = UpdateKeyChainPreferenceIfChanged(item.KeyChainIdCollection, model);
            bool connectionDetailsChanged = !(model.ServiceUrl != item.ServiceUrl)
                && !(model.AccessKey != item.AccessKey)
                && !(model.AccountName != item.AccountName)
                && !(model.SubscriptionOriginalName != item.SubscriptionOriginalName)
                && !(model.RunActionUserId != item.RunActionUserID)
                && !(model.SubscriptionId != item.SubscriptionId)
                ? SettingsComparers.AreProxySettingsEqual(item.ProxySettings, model.ProxySettings)
                : true;
            bool viaSettingsChanged = SettingsComparers.AreHypervisorConnectionsEqual(item.ConnectVia, model.DataCollectors);
            bool folderSyncChanged = SettingsComparers.AreFolderSyncSettingsEqual(item.FolderSyncSettings, model.FolderSyncSettings);
            bool collectingRulesChanged = SettingsComparers.AreAzureCollectingRulesEqual(item.CollectingRulesSettings, model.CollectingRulesSettings);
            // When none of the five flags is set, nothing is queued for this item.
            if (!connectionDetailsChanged && !viaSettingsChanged && !keyChainChanged && !folderSyncChanged && !collectingRulesChanged)
                return;

            // A collecting-rules difference takes precedence over the other flags. It reconnects
            // every connected record with the same subscription id instead of just this one, and
            // it needs no record lookup by GUID.
            if (collectingRulesChanged)
            {
                IEnumerable<CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord> connections = GetConnectedSubscriptionConnections(item);
                updateData.AddExtensionConnectionsToReconnect(connections);
                return;
            }

            // The record is found by the model's GUID. If no such record exists, or it is not a
            // paAzureConnection, the key chain and settings flags queue nothing.
            CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection connection = RepositoryTree.FindRecordByGuid(model.ObjectGuid) as CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection;
            if (connection == null)
                return;

            if (keyChainChanged)
            {
                // A key chain change queues a full reconnect of this one record and skips the
                // settings-change event.
                updateData.AddExtensionConnectionToReconnect(connection);
                return;
            }

            // For the remaining cases a single event carries both flags, so a consumer sees
            // details and via changes together along with whether the update was a response.
            CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs changeArgs = new CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs() { ConnectionDetailsChanged = connectionDetailsChanged, ViaSettinsChanged = viaSettingsChanged, ExtensionConnection = connection, IsResponse = isResponse };
            updateData.AddExtensionConnectionChange(changeArgs);
        }

        protected override void QueueRemovedItem(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item, CalnoRix.ZalriVio.CoreComponents.FoldersUpdateData updateData)
        {
            base.QueueRemovedItem(item, updateData);
            // Reconnects the other connected records that share the removed item's subscription,
            // leaving out the removed record itself. Guid.Parse throws if ObjectGuid is not in
            // GUID format.
            IEnumerable<CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord> otherConnections = GetConnectedSubscriptionConnections(item)
                .Where(record => record.oGuid != Guid.Parse(item.ObjectGuid));
            updateData.AddExtensionConnectionsToReconnect(otherConnections);
        }

        public override void HandleConfigurationUpdate(CalnoRix.Configuration.ConfigurationUpdateEventsArgs updateArgs, CalnoRix.ZalriVio.CoreComponents.FoldersUpdateData updateData)
        {
            // Keyed by object GUID so the three passes below merge into one event per connection.
            // The details pass has to run first, because later passes reuse its entries.
            Dictionary<string, CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs> changes = new Dictionary<string, CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs>();
            foreach (CalnoRix.Configuration.ConfigurationElementUpdateEventArgs update in updateArgs.GetCategoryUpdates("AzureConnection"))
            {
                if (update.UpdateType == CalnoRix.Configuration.UpdateRequestType.Update)
                {
                    CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem connectionItem = update.ElementObject as CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem;
                    if (connectionItem != null)
                    {
                        // Items added in this same update are skipped; they are already handled as
                        // additions.
                        if (!updateData.IsJustAdded(connectionItem.ObjectGuid))
                        {
                            changes[connectionItem.ObjectGuid] = new CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs() { ConnectionDetailsChanged = true, IsResponse = update.IsResponse };
                        }
                    }
                }
            }

            // Several key chain updates can share one parent connection. Distinct collapses them
            // so each connection is visited once.
            CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem[] keyChainItems = updateArgs.GetCategoryUpdates("KeyChainConnectionPreferencesCollection")
                .Select(update => update.ParentElementInfo.ParentElement.Instance as CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem)
                .Where(connectionItem => connectionItem != null)
                .Distinct()
                .ToArray();
            foreach (CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem connectionItem in keyChainItems)
            {
                CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs change;
                // An entry with default flags is created even when only the key chain changed.
                // Unlike the other passes, this one does not check IsJustAdded.
                if (!changes.TryGetValue(connectionItem.ObjectGuid, out change))
                {
                    change = new CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs();
                    changes[connectionItem.ObjectGuid] = change;
                }
                CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection connection = RepositoryTree.FindRecordByGuid(connectionItem.ObjectGuid) as CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection;
                // A reconnect is queued only when the record exists and is currently connected.
                if (connection != null && connection.IsConnected)
                {
                    updateData.AddExtensionConnectionToReconnect(connection);
                }
            }

            foreach (CalnoRix.Configuration.ConfigurationElementUpdateEventArgs update in updateArgs.GetCategoryUpdates("AzureConnectionVia"))
            {
                // For example, if a connection already has an entry from the details pass, this
                // pass adds ViaSettinsChanged to the same event. IsResponse is then overwritten by
                // each via update in turn, so the last one wins.
                CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem connectionItem = CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem.GetFromUpdateArgs(update);
                if (connectionItem != null)
                {
                    if (!updateData.IsJustAdded(connectionItem.ObjectGuid))
                    {
                        CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs change;
                        if (!changes.TryGetValue(connectionItem.ObjectGuid, out change))
                        {
                            change = new CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs();
                            changes[connectionItem.ObjectGuid] = change;
                        }
                        change.ViaSettinsChanged = true;
                        change.IsResponse = update.IsResponse;
                    }
                }
            }

            foreach (KeyValuePair<string, CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionSettingsChangedEventArgs> entry in changes)
            {
                // Entries whose GUID no longer resolves to a paAzureConnection are dropped; the
                // rest get their record attached and are queued.
                CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection connection = RepositoryTree.FindRecordByGuid(entry.Key) as CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection;
                if (connection != null)
                {
                    entry.Value.ExtensionConnection = connection;
                    updateData.AddExtensionConnectionChange(entry.Value);
                }
            }
        }

        /// <summary>
        /// Sets of ids are compared by count plus a one-way Except. For example, current {k1,k2}
        /// and new {k2,k1} give equal counts and an empty Except, so the method returns false and
        /// writes nothing. New {k1} gives counts 2 and 1, so the preference is replaced with [k1]
        /// and the method returns true.
        /// </summary>
        private static bool UpdateKeyChainPreferenceIfChanged(IReadOnlyCollection<string> currentKeyChainIds, ZalriVio.ConfigurationModels.Models.TreeItems.AzureConnectionModel model)
        {
            IReadOnlyCollection<string> newKeyChainIds = model.GetKeyChainIds();
            if (currentKeyChainIds.Count == newKeyChainIds.Count && !currentKeyChainIds.Except(newKeyChainIds).Any())
            {
                return false;
            }
            CalnoRix.Core.CalnoRix.Crypto.KeyChain.MultipleKeyChainPreference preference = new CalnoRix.Core.CalnoRix.Crypto.KeyChain.MultipleKeyChainPreference() { KeyChainIds = newKeyChainIds.ToArray() };
            CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.AddOrEditKeyChainPreference(model.ObjectGuid, preference);
            return true;
        }

        private static void UpdateKeyChainPreferences(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item)
        {
            // The predicate passed here returns false for every key chain id.
            CalnoRix.ZalriVio.Client.PasswordAndCreds.CredentialsHelper.AddOrEditKeyChainPreferences(item, new Func<string, bool>(keyChainId => false));
        }

        private IEnumerable<CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord> GetConnectedSubscriptionConnections(CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem item)
        {
            string subscriptionId = item.SubscriptionId;
            CalnoRix.ZalriVio.Client.Records.paFolderRecord rootFolder = RepositoryTree.GetCloudConnectionRootFolder();
            // Only children of the cloud connection root folder are searched, and subscription ids
            // are matched case-insensitively. A missing root folder gives an empty result rather
            // than null.
            List<CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection> matchingConnections = rootFolder == null
                ? null
                : Enumerable.OfType<CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection>(rootFolder.GetChildren())
                    .Where(connection => string.Equals(connection.AzureConfiguration.SubscriptionId, subscriptionId, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            IEnumerable<CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection> connections = matchingConnections ?? Enumerable.Empty<CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection>();
            // Where is deferred, so IsConnected is checked when the caller enumerates the result,
            // not when this method returns. The subscription filter above has already been
            // materialized into a list.
            return connections.Where(connection => connection.IsConnected);
        }
    }
}
