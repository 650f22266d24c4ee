/*
 * Keeps the folder tree's XenDesktop site connection items and their live connection records in
 * step with configuration models and configuration updates. The base handler drives the flow:
 * ConvertToModel turns stored items into models, CopyModelToItem writes models back, and the add,
 * change and remove hooks decide which live records get reconnected or receive a settings-change
 * event through FoldersUpdateData. HandleConfigurationUpdate does the same for raw configuration
 * events, gathering changes per object GUID before queuing them. Records are found through
 * RepositoryTree by object GUID, and sites that share a URL (compared case-insensitively) are
 * treated as one group for reconnects.
 */
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    /// <summary>
    /// Handles only the XDSiteConnection folder item type and stores its items in the folder tree's
    /// XDSites collection.
    /// </summary>
    internal class XenDesktopSiteConnectionSync : BasicFolderItemHandler<CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem, XDSiteConnectionModel>
    {
        public XenDesktopSiteConnectionSync(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<ZalriVio.Common.Enums.FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return ZalriVio.Common.Enums.FolderItemType.XDSiteConnection;
            }
        }

        /// <summary>
        /// Per-instance configuration needs no work for this item type, so the override is left
        /// empty.
        /// </summary>
        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor instanceDescriptor, cuFolderTreeConfiguration folderTree, BatchFolderUpdate batchUpdate)
        {
        }

        /// <summary>
        /// Puts an empty collection in place of a null XDSites, so that GetItemCollection returns a
        /// usable collection once this has run.
        /// </summary>
        public override void ApplyConfiguration(cuFolderTreeConfiguration folderTree)
        {
            folderTree.XDSites = (folderTree.XDSites ?? new KeyedConfigurationCollection<cuXDSiteConnectionItem>());
        }

        protected override KeyedConfigurationCollection<cuXDSiteConnectionItem> GetItemCollection(cuFolderTreeConfiguration folderTree)
        {
            return folderTree.XDSites;
        }

        protected override void CopyModelToItem(cuXDSiteConnectionItem item, XDSiteConnectionModel model)
        {
            ModelMapping.CopyXDSiteConnection(item, model);
        }

        /// <summary>
        /// Builds the model field by field from the item. Each nested part (hypervisor attributes,
        /// failover list, proxy, folder sync, ObviNex rules, black hole and Horizon UAG settings)
        /// becomes null when the item's part is null, and is otherwise converted by its mapper.
        /// </summary>
        protected override FolderItemModel ConvertToModel(cuXDSiteConnectionItem item)
        {
            string parentGuid = item.ParentGuid;
            string sName = item.sName;
            string description = item.Description;
            string objectGuid = item.ObjectGuid;
            int excludeFromMonitor = item.ExcludeFromMonitor;
            string siteId = item.SiteId;
            int weight = item.Weight;
            double preferredWeight = item.PreferredWeight;
            IEnumerable<ViewPresetModel> viewPresets = ModelMapping.GetViewPresets(item);
            bool overridePresets = item.OverridePresets;
            ZalriVio.Common.Enums.XDFolderTypes folderType = item.FolderType;
            string url = item.Url;
            string accountName = item.AccountName;
            string runActionUserID = item.RunActionUserID;
            long lastChangeSet = item.LastChangeSet;
            ZalriVio.Common.Enums.ExtensionTypes eXDFolderTypes = item.eXDFolderTypes;
            IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors = ModelMapping.ToDataCollectorModels(item.ConnectVia);
            cuHypervisorAttributes xenDesktopAttributes = item.XenDesktopAttributes;
            HypervisorAttributesModel hypervisorAttributesModel = (xenDesktopAttributes == null) ? null : ModelMapping.ToHypervisorAttributesModel(xenDesktopAttributes);
            KeyedConfigurationCollection<FailOverItem> failOverList = item.FailOverList;
            // Failover entries are taken in the order the keyed collection's Values returns them.
            List<FailoverItemModel> failoverList = (failOverList == null) ? null : failOverList.Values.Select(new Func<FailOverItem, FailoverItemModel>(ModelMapping.ToFailoverItemModel)).ToList<FailoverItemModel>();
            string keyChainId = item.KeyChainId;
            bool isHorizonStandard = item.IsHorizonStandard;
            ProxySettingsConfigElement proxySettings = item.ProxySettings;
            ProxySettingsModel proxySettingsModel;
            if (proxySettings == null)
            {
                proxySettingsModel = null;
            }
            else
            {
                proxySettingsModel = ModelExtensions.ToProxySettingsModel(proxySettings);
            }
            FolderSyncSettings folderSyncSettings = item.FolderSyncSettings;
            FolderSyncSettingsModel folderSyncSettingsModel;
            if (folderSyncSettings == null)
            {
                folderSyncSettingsModel = null;
            }
            else
            {
                folderSyncSettingsModel = ModelMapping.ToFolderSyncSettingsModel(folderSyncSettings);
            }
            ObviNexCollectionRulesSettings obviNexCollectionRules = item.ObviNexCollectionRules;
            ObviNexCollectionRulesSettingsModel obviNexCollectionRulesSettingsModel = (obviNexCollectionRules == null) ? null : ModelMapping.ToObviNexRulesModel(obviNexCollectionRules);
            CitrixBlackHoleSettings blackHoleSettings = item.BlackHoleSettings;
            XDBlackHoleSettingsModel xdblackHoleSettingsModel = (blackHoleSettings == null) ? null : ModelMapping.ToBlackHoleSettingsModel(blackHoleSettings);
            HorizonUagSettings horizonUagSettings = item.HorizonUagSettings;
            return new XDSiteConnectionModel(parentGuid, sName, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType, url, accountName, runActionUserID, lastChangeSet, eXDFolderTypes, dataCollectors, hypervisorAttributesModel, failoverList, keyChainId, isHorizonStandard, proxySettingsModel, folderSyncSettingsModel, obviNexCollectionRulesSettingsModel, xdblackHoleSettingsModel, (horizonUagSettings == null) ? null : ModelMapping.ToHorizonUagSettingsModel(horizonUagSettings));
        }

        /// <summary>
        /// After the base handler adds the item, reconnects every connected record whose site has
        /// the same URL. It then records key chain preferences for the item using a filter that
        /// accepts every preference id.
        /// </summary>
        protected override void AddNewItemIfMissing(cuXDSiteConnectionItem siteItem, FoldersUpdateData updateData)
        {
            base.AddNewItemIfMissing(siteItem, updateData);
            List<paXDSiteConnection> items = this.GetConnectedSiteRecords(siteItem);
            updateData.AddExtensionConnectionsToReconnect(items);
            CredentialsHelper.AddOrEditKeyChainPreferences(siteItem, (string preferenceId) => true);
        }

        /// <summary>
        /// Runs the base changes first, then works out which aspects differ to choose one action:
        /// reconnect the URL group, reconnect this record, or queue a settings-change event.
        /// </summary>
        protected override void ApplyItemChanges(cuXDSiteConnectionItem item, XDSiteConnectionModel model, FoldersUpdateData updateData, bool isResponse)
        {
            base.ApplyItemChanges(item, model, updateData, isResponse);
            // HasKeyChainChanged is called before anything else is checked, so its side effects
            // (the base RecreateItemIfChanged call and any UAG preference write) happen even when
            // the method later returns early.
            bool keyChainChanged = this.HasKeyChainChanged(item, model);
            // The name is compared by ordinal string inequality, so a change that only alters
            // letter case still counts as a rename.
            bool nameChanged = ((BasicTreeItemModel)model).Name != item.sName;
            bool detailsChanged;
            // A differing URL, account name, run-action user id or failover DNS set marks the
            // connection details as changed without the proxy settings being compared.
            if (model.Url != item.Url || model.AccountName != item.AccountName || model.RunActionUserId != item.RunActionUserID || HaveFailoverDetailsChanged(item.FailOverList, model.Failovers))
            {
                detailsChanged = true;
            }
            else
            {
                detailsChanged = SettingsComparers.AreProxySettingsEqual(item.ProxySettings, model.ProxySettings);
            }
            bool connectionDetailsChanged = detailsChanged;
            bool viaSettingsChanged = SettingsComparers.AreHypervisorConnectionsEqual(item.ConnectVia, model.DataCollectors);
            bool failoverSettingsChanged = HaveFailoverSettingsChanged(item.FailOverList, model.Failovers);
            bool folderSyncChanged = SettingsComparers.AreFolderSyncSettingsEqual(item.FolderSyncSettings, model.FolderSyncSettings);
            bool cloudRulesChanged = SettingsComparers.AreObviNexRulesEqual(item.ObviNexCollectionRules, model.ObviNexCollectionRules);
            bool horizonUagChanged = HasHorizonUagChanged(item.HorizonUagSettings, model.HorizonUagSettings);
            // Nothing is queued when every flag is false.
            if (!connectionDetailsChanged && !viaSettingsChanged && !failoverSettingsChanged && !folderSyncChanged && !cloudRulesChanged && !nameChanged && !keyChainChanged && !horizonUagChanged)
            {
                return;
            }
            // A name, ObviNex rule or key chain change reconnects every connected record that
            // shares this site's URL, not only the record for this item, and then stops. No
            // settings-change event is queued in that case.
            if (nameChanged || cloudRulesChanged || keyChainChanged)
            {
                List<paXDSiteConnection> items = this.GetConnectedSiteRecords(item);
                updateData.AddExtensionConnectionsToReconnect(items);
                return;
            }
            // The live record is looked up by the model's GUID. If it is missing or is not a site
            // connection record, nothing further is queued.
            paXDSiteConnection paXDSiteConnection = RepositoryTree.FindRecordByGuid(model.ObjectGuid) as paXDSiteConnection;
            if (paXDSiteConnection == null)
            {
                return;
            }
            // A connected record is reconnected, not notified, when any connection-affecting flag
            // is set. Folder sync changes alone fall through to the event below.
            if (paXDSiteConnection.IsConnected && (connectionDetailsChanged || viaSettingsChanged || failoverSettingsChanged || keyChainChanged || horizonUagChanged))
            {
                updateData.AddExtensionConnectionToReconnect(paXDSiteConnection);
                return;
            }
            // Failover order or use changes are passed on as InvalidateSettingsRequired;
            // IsResponse is copied from the caller.
            ExtensionConnectionSettingsChangedEventArgs change = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = connectionDetailsChanged,
                ViaSettinsChanged = viaSettingsChanged,
                ExtensionConnection = paXDSiteConnection,
                InvalidateSettingsRequired = failoverSettingsChanged,
                IsResponse = isResponse
            };
            updateData.AddExtensionConnectionChange(change);
        }

        /// <summary>
        /// Combines the site key chain check done by the base RecreateItemIfChanged with a direct
        /// comparison of the Horizon UAG key chain ids, reading a null UAG section as a null id on
        /// either side.
        /// </summary>
        private bool HasKeyChainChanged(cuXDSiteConnectionItem item, XDSiteConnectionModel model)
        {
            bool siteKeyChainChanged = this.RecreateItemIfChanged(item.KeyChainId, model.KeyChainId, model);
            string itemUagKeyChainId = item.HorizonUagSettings?.KeyChainId;
            HorizonUagSettingsModel horizonUagSettings = model.HorizonUagSettings;
            string modelUagKeyChainId = (horizonUagSettings != null) ? horizonUagSettings.KeyChainId : null;
            bool uagKeyChainChanged;
            // For example, an item UAG key chain of "k1" against a model with no UAG settings
            // counts as changed but writes no preference. A model id of "k2" writes a shared
            // preference holding "k2" under the item's UAG preference id.
            if (itemUagKeyChainId != modelUagKeyChainId)
            {
                if (model.HorizonUagSettings != null)
                {
                    SingleKeyChainPreference value = new SingleKeyChainPreference
                    {
                        KeyChainId = model.HorizonUagSettings.KeyChainId,
                        IsShared = true
                    };
                    KeyChainFactory.Instance.AddOrEditKeyChainPreference(CredentialsHelper.GetUagKeyChainPreferenceId(item), value);
                }
                uagKeyChainChanged = true;
            }
            else
            {
                uagKeyChainChanged = false;
            }
            return siteKeyChainChanged || uagKeyChainChanged;
        }

        /// <summary>
        /// After the base queues the removal, reconnects connected records whose site has the same
        /// URL as the removed one.
        /// </summary>
        protected override void QueueRemovedItem(cuXDSiteConnectionItem siteItem, FoldersUpdateData updateData)
        {
            base.QueueRemovedItem(siteItem, updateData);
            List<paXDSiteConnection> items = this.GetConnectedSiteRecords(siteItem);
            updateData.AddExtensionConnectionsToReconnect(items);
        }

        /// <summary>
        /// Matches failover entries by DNS name. ToDictionary throws if two models share a DNS
        /// name, and a null model list is passed on as a null dictionary.
        /// </summary>
        private static bool HaveFailoverDetailsChanged(KeyedConfigurationCollection<FailOverItem> failoverItems, IReadOnlyCollection<FailoverItemModel> failoverModels)
        {
            Dictionary<string, FailoverItemModel> modelsByDns;
            if (failoverModels == null)
            {
                modelsByDns = null;
            }
            else
            {
                modelsByDns = failoverModels.ToDictionary((FailoverItemModel failover) => failover.Dns, (FailoverItemModel failover) => failover);
            }
            return !SettingsComparers.AreKeyedCollectionsEqual(failoverItems, modelsByDns);
        }

        /// <summary>
        /// Uses the same DNS keying, but the element comparer only treats entries as equal when
        /// both Order and IsUse match.
        /// </summary>
        private static bool HaveFailoverSettingsChanged(KeyedConfigurationCollection<FailOverItem> failoverItems, IReadOnlyCollection<FailoverItemModel> failoverModels)
        {
            Dictionary<string, FailoverItemModel> modelsByDns;
            if (failoverModels == null)
            {
                modelsByDns = null;
            }
            else
            {
                modelsByDns = failoverModels.ToDictionary((FailoverItemModel failover) => failover.Dns, (FailoverItemModel failover) => failover);
            }
            return !SettingsComparers.AreKeyedCollectionsEqual(failoverItems, modelsByDns, delegate (FailOverItem failoverItem, FailoverItemModel failoverModel)
            {
                if (failoverModel.Order == failoverItem.Order)
                {
                    return failoverModel.IsUse == failoverItem.IsUse;
                }
                return false;
            });
        }

        /// <summary>
        /// Two null sides count as unchanged and exactly one null side counts as changed. Otherwise
        /// the username is compared ignoring case (so "Admin" against "admin" is unchanged), and
        /// then the enabled gateway sets are compared.
        /// </summary>
        private static bool HasHorizonUagChanged(HorizonUagSettings uagSettings, HorizonUagSettingsModel uagModel)
        {
            if (uagSettings == null && uagModel == null)
            {
                return false;
            }
            if (uagSettings == null || uagModel == null)
            {
                return true;
            }
            return !string.Equals(uagSettings.Username, uagModel.Username, StringComparison.OrdinalIgnoreCase) || HaveGatewaysChanged(uagSettings.Gateways, uagModel.Gateways);
        }

        /// <summary>
        /// Compares only the ids of enabled gateways on each side, not any other gateway field.
        /// Null inputs become empty collections, and duplicate ids on either side make ToDictionary
        /// throw.
        /// </summary>
        private static bool HaveGatewaysChanged(KeyedConfigurationCollection<HorizonGatewaySettings> gatewaySettings, IReadOnlyCollection<HorizonGatewayModel> gatewayModels)
        {
            gatewaySettings = (gatewaySettings ?? new KeyedConfigurationCollection<HorizonGatewaySettings>());
            Dictionary<string, HorizonGatewayModel> modelsById = gatewayModels?.ToDictionary((HorizonGatewayModel gateway) => gateway.Id, (HorizonGatewayModel gateway) => gateway);
            modelsById = (modelsById ?? new Dictionary<string, HorizonGatewayModel>());
            Dictionary<string, HorizonGatewaySettings> enabledSettings = (from gateway in ((SynchronizedDictionary<string, HorizonGatewaySettings>)gatewaySettings).Values
                                                                          where gateway.Enabled
                                                                          select gateway).ToDictionary((HorizonGatewaySettings gateway) => gateway.Id, (HorizonGatewaySettings gateway) => gateway);
            Dictionary<string, HorizonGatewayModel> enabledModels = (from gateway in modelsById.Values
                                                                     where gateway.Enabled
                                                                     select gateway).ToDictionary((HorizonGatewayModel gateway) => gateway.Id, (HorizonGatewayModel gateway) => gateway);
            // Both set differences are checked. For example, settings enabled {g1, g2} against
            // models enabled {g1} leaves g2 in the second difference and returns true.
            return enabledModels.Keys.Except(enabledSettings.Keys).Any<string>() || enabledSettings.Keys.Except(enabledModels.Keys).Any<string>();
        }

        /// <summary>
        /// Collects one pending change per site GUID across four update categories, merging flags
        /// when a site appears in more than one, and queues them at the end. Sites that updateData
        /// reports as just added are skipped in every category.
        /// </summary>
        public override void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs updateArgs, FoldersUpdateData updateData)
        {
            Dictionary<string, ExtensionConnectionSettingsChangedEventArgs> changes = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();
            // Only Update requests in the connection category are used. Any entry from them
            // replaces an earlier one for the same GUID, and this is the first loop to fill the
            // dictionary.
            foreach (ConfigurationElementUpdateEventArgs connectionUpdate in updateArgs.GetCategoryUpdates("XenDesktopConnection"))
            {
                if (connectionUpdate.UpdateType == UpdateRequestType.Update)
                {
                    cuXDSiteConnectionItem siteItem = connectionUpdate.ElementObject as cuXDSiteConnectionItem;
                    if (siteItem != null)
                    {
                        string objectGuid = siteItem.ObjectGuid;
                        if (!updateData.IsJustAdded(objectGuid))
                        {
                            changes[objectGuid] = new ExtensionConnectionSettingsChangedEventArgs
                            {
                                ConnectionDetailsChanged = true,
                                IsResponse = connectionUpdate.IsResponse
                            };
                        }
                    }
                }
            }
            // Via updates of any request type set ViaSettinsChanged on the site's entry, creating
            // the entry if needed. IsResponse takes the value of the latest update for that site.
            foreach (ConfigurationElementUpdateEventArgs viaUpdate in updateArgs.GetCategoryUpdates("XenDesktopConnectionVia"))
            {
                cuXDSiteConnectionItem siteItem = cuXDSiteConnectionItem.ResolveSiteFromUpdate(viaUpdate);
                if (siteItem != null && !updateData.IsJustAdded(siteItem.ObjectGuid))
                {
                    string objectGuid = siteItem.ObjectGuid;
                    ExtensionConnectionSettingsChangedEventArgs change;
                    if (!changes.TryGetValue(objectGuid, out change))
                    {
                        change = new ExtensionConnectionSettingsChangedEventArgs();
                        changes[objectGuid] = change;
                    }
                    change.ViaSettinsChanged = true;
                    change.IsResponse = viaUpdate.IsResponse;
                }
            }
            // Failover updates resolve their site through ConfigManager and set
            // InvalidateSettingsRequired in the same merging way.
            foreach (ConfigurationElementUpdateEventArgs failoverUpdate in updateArgs.GetCategoryUpdates("XenDesktopFailOver"))
            {
                cuXDSiteConnectionItem siteItem = ConfigManager.GetElementInstance<cuXDSiteConnectionItem>(failoverUpdate.ElementObjectInfo);
                if (siteItem != null && !updateData.IsJustAdded(siteItem.ObjectGuid))
                {
                    string objectGuid = siteItem.ObjectGuid;
                    ExtensionConnectionSettingsChangedEventArgs change;
                    if (!changes.TryGetValue(objectGuid, out change))
                    {
                        change = new ExtensionConnectionSettingsChangedEventArgs();
                        changes[objectGuid] = change;
                    }
                    change.InvalidateSettingsRequired = true;
                    change.IsResponse = failoverUpdate.IsResponse;
                }
            }
            // The UAG site is taken from the element itself, then from its parent element, and
            // otherwise by walking up the ElementObjectInfo chain until an instance is a site
            // connection item.
            foreach (ConfigurationElementUpdateEventArgs uagUpdate in updateArgs.GetCategoryUpdates("HorizonUag"))
            {
                cuXDSiteConnectionItem siteItem = null;
                cuXDSiteConnectionItem elementItem = uagUpdate.ElementObject as cuXDSiteConnectionItem;
                if (elementItem != null)
                {
                    siteItem = elementItem;
                }
                else
                {
                    cuXDSiteConnectionItem parentItem = uagUpdate.ParentElementObject as cuXDSiteConnectionItem;
                    if (parentItem != null)
                    {
                        siteItem = parentItem;
                    }
                    else
                    {
                        ConfigurationElementInfo elementInfo = uagUpdate.ElementObjectInfo;
                        while (elementInfo != null && siteItem == null)
                        {
                            cuXDSiteConnectionItem instanceItem = elementInfo.Instance as cuXDSiteConnectionItem;
                            if (instanceItem != null)
                            {
                                siteItem = instanceItem;
                                break;
                            }
                            elementInfo = elementInfo.ParentElement;
                        }
                    }
                }
                if (siteItem != null && !updateData.IsJustAdded(siteItem.ObjectGuid))
                {
                    paXDSiteConnection paXDSiteConnection = RepositoryTree.FindRecordByGuid(siteItem.ObjectGuid) as paXDSiteConnection;
                    if (paXDSiteConnection != null)
                    {
                        // Connected records are reconnected at once. Disconnected ones get a
                        // connection-details change only when no entry exists yet; an existing
                        // entry keeps its flags and its IsResponse value.
                        if (paXDSiteConnection.IsConnected)
                        {
                            updateData.AddExtensionConnectionToReconnect(paXDSiteConnection);
                        }
                        else
                        {
                            ExtensionConnectionSettingsChangedEventArgs change;
                            if (!changes.TryGetValue(siteItem.ObjectGuid, out change))
                            {
                                change = new ExtensionConnectionSettingsChangedEventArgs
                                {
                                    ConnectionDetailsChanged = true,
                                    IsResponse = uagUpdate.IsResponse
                                };
                                changes[siteItem.ObjectGuid] = change;
                            }
                        }
                    }
                }
            }
            // Each pending change is attached to its live record before queuing. GUIDs with no
            // matching site connection record are dropped.
            foreach (KeyValuePair<string, ExtensionConnectionSettingsChangedEventArgs> keyValuePair in changes)
            {
                paXDSiteConnection record = RepositoryTree.FindRecordByGuid(keyValuePair.Key) as paXDSiteConnection;
                if (record != null)
                {
                    keyValuePair.Value.ExtensionConnection = record;
                    updateData.AddExtensionConnectionChange(keyValuePair.Value);
                }
            }
        }

        /// <summary>
        /// Reads the sites from the public configuration's folder tree and keeps those whose URL
        /// matches ignoring case, including the given site if it is in that collection. Sites
        /// without a site connection record, or whose record is not connected, are left out.
        /// </summary>
        private List<paXDSiteConnection> GetConnectedSiteRecords(cuXDSiteConnectionItem siteItem)
        {
            return (from site in GetItemCollection(DependenciesProvider.PublicConfiguration.PublicConfig.FolderTree).Values
                    where string.Equals(site.Url, siteItem.Url, StringComparison.OrdinalIgnoreCase)
                    select RepositoryTree.FindRecordByGuid(site.ObjectGuid) as paXDSiteConnection into record
                    where record != null
                    select record).Where(delegate (paXDSiteConnection record)
                    {
                        return record.IsConnected;
                    }).ToList<paXDSiteConnection>();
        }
    }
}
