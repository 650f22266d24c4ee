/*
 * Maps XD site connection items in the folder tree to XDSiteConnectionModel objects. When a site
 * changes, it decides whether its live extension connections must reconnect or should only get a
 * settings-changed notice. It does this by overriding hooks of FolderConfigurationProcessingBase.
 * InitFolderTree makes sure the XDSites collection exists, GetKeyedConfigurationCollection exposes
 * it, and GetExtensionConnectionsToReconnect scans it by URL. UpdateExisting compares one stored
 * item with an incoming model, while UpdateServerSettings merges configuration update events from
 * several categories into one change record per site GUID. Every reconnect decision rests on the
 * paXDSiteConnection record found by GUID and its IsConnected flag.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::ZalriVio.Common.Enums;
    using global::ZalriVio.ConfigurationModels.Models.SharedModels;
    using global::ZalriVio.ConfigurationModels.Models.TreeItems;
    using CalnoRix.ZalriVio.Client.Extensions;
    using CalnoRix.ZalriVio.Client.Folders;
    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Client.PasswordAndCreds;
    using CalnoRix.ZalriVio.Client.Records.XenDesktop;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.Hypervisors;

    /// <summary>
    /// Handles XD site connection items, which live in the folder tree's XDSites collection. It
    /// queues its reconnect and change work on the FoldersUpdateData passed in.
    /// </summary>
    internal class XDSiteProcessing :
        FolderConfigurationProcessingBase<cuXDSiteConnectionItem, XDSiteConnectionModel>
    {
        public XDSiteProcessing(
            IComponentDependenciesProvider dependenciesProvider,
            CalnoRix.Configuration.IJsonSerializer jsonSerializer)
            : base(dependenciesProvider, jsonSerializer)
        {
        }
        /// <summary>
        /// Reports exactly one supported type, so this processor claims only XDSiteConnection
        /// folder items.
        /// </summary>
        public override IEnumerable<FolderItemType> SupportedFolderItemTypes
        {
            get
            {
                yield return FolderItemType.XDSiteConnection;
            }
        }

        #region add

        /// <summary>
        /// Returns without touching oldFT or batchFolderUpdate, so no external objects are added
        /// for XD sites.
        /// </summary>
        public override void AddExternalObject(
            CalnoRix.Configuration.ConfigurationInstanceDescriptor managerEntry,
            cuFolderTreeConfiguration oldFT,
            BatchFolderUpdate batchFolderUpdate)
        {
            return;
        }

        #endregion

        public override void InitFolderTree(cuFolderTreeConfiguration configurationModel)
        {
            // Keeps an existing collection and its items, and replaces only a null one with an
            // empty collection. GetKeyedConfigurationCollection then returns a non-null collection
            // for this tree.
            configurationModel.XDSites = configurationModel.XDSites ??
                                         new CalnoRix.Configuration.KeyedConfigurationCollection<cuXDSiteConnectionItem>();
        }

        protected override CalnoRix.Configuration.KeyedConfigurationCollection<cuXDSiteConnectionItem>
            GetKeyedConfigurationCollection(cuFolderTreeConfiguration configurationModel)
        {
            return configurationModel.XDSites;
        }

        protected override void UpdateServerCollectionFromCPAndKC(
            cuXDSiteConnectionItem item,
            XDSiteConnectionModel model)
        {
            item.UpdateServerCollectionWithUsernameAndDomainFromPublicConfigurationAndKeyChain(model);
        }

        /// <summary>
        /// Builds the model by copying each stored field into the constructor's argument order.
        /// Optional sub-settings that are null on the item stay null in the model instead of
        /// becoming empty models.
        /// </summary>
        protected override FolderItemModel ToFolderItemModel(cuXDSiteConnectionItem folderItem)
        {
            var parentGuid = folderItem.ParentGuid;
            var name = folderItem.sName;
            var description = folderItem.Description;
            var objectGuid = folderItem.ObjectGuid;
            var excludeFromMonitor = folderItem.ExcludeFromMonitor;
            var siteId = folderItem.SiteId;
            var weight = folderItem.Weight;
            var preferredWeight = folderItem.PreferredWeight;
            var viewPresets = folderItem.ToPresetModels();
            var overridePresets = folderItem.OverridePresets;
            var folderType = folderItem.FolderType;
            var url = folderItem.Url;
            var accountName = folderItem.AccountName;
            var runActionUserId = folderItem.RunActionUserID;
            var lastChangeSet = folderItem.LastChangeSet;
            var extensionsType = folderItem.eXDFolderTypes;
            var dataCollectorSettingsModel = folderItem.ConnectVia.ToDataCollectorModel();
            var hypervisorAttributes = folderItem.XenDesktopAttributes;
            var hypervisorAttributesModel = hypervisorAttributes == null ? null : folderItem.XenDesktopAttributes.ToOptionalFolderModel();
            var failoverItems = folderItem.FailOverList;
            // Converts each failover item through its Values, so the list order follows the
            // collection's enumeration order.
            var failoverItemModelList = failoverItems == null ? null : folderItem.FailOverList.Values.Select(x => x.ToOptionalFolderModel()).ToList();
            var keyChainId = folderItem.KeyChainId;
            var isProxyEnabled = folderItem.IsHorizonStandard;
            var proxySettingsModel = folderItem.ProxySettings == null ? null : folderItem.ProxySettings.ToOptionalFolderModel();
            var folderSyncSettingsModel = folderItem.FolderSyncSettings == null ? null : folderItem.FolderSyncSettings.ToOptionalFolderModel();
            var obviNexCollectionRulesSettingsModel = folderItem.ObviNexCollectionRules == null ? null : folderItem.ObviNexCollectionRules.ToOptionalFolderModel();
            var xdBlackHoleSettings = folderItem.BlackHoleSettings == null ? null : folderItem.BlackHoleSettings.ToOptionalFolderModel();
            var horizonUag = folderItem.HorizonUagSettings == null ? null : folderItem.HorizonUagSettings.ToOptionalFolderModel();

            return new XDSiteConnectionModel(
                parentGuid,
                name,
                description,
                objectGuid,
                excludeFromMonitor,
                siteId,
                weight,
                preferredWeight,
                viewPresets,
                overridePresets,
                folderType,
                url,
                accountName,
                runActionUserId,
                lastChangeSet,
                extensionsType,
                dataCollectorSettingsModel,
                hypervisorAttributesModel,
                failoverItemModelList,
                keyChainId,
                isProxyEnabled,
                proxySettingsModel,
                folderSyncSettingsModel,
                obviNexCollectionRulesSettingsModel,
                xdBlackHoleSettings,
                horizonUag);


        }

        /// <summary>
        /// After the base adjustment, every connected connection sharing this site's URL is queued
        /// for reconnect. Keychain preferences are then written with a predicate that accepts every
        /// key.
        /// </summary>
        protected override void AdjustProvider(cuXDSiteConnectionItem cpfi, FoldersUpdateData foldersUpdateData)
        {
            base.AdjustProvider(cpfi, foldersUpdateData);
            var extensionsToReconnect = GetExtensionConnectionsToReconnect(cpfi);
            foldersUpdateData.AddExtensionConnectionsToReconnect(extensionsToReconnect);

            CredentialsHelper.AddOrEditKeyChainPreferences(cpfi, key => true);
        }

        /// <summary>
        /// Runs the base update first, then works out which kinds of change happened. A rename, a
        /// collection-rules change or a credentials change reconnects every matching connected
        /// site. Other changes either reconnect this site's record or raise a settings-changed
        /// event for it.
        /// </summary>
        protected override void UpdateExisting(
            cuXDSiteConnectionItem cpfi,
            XDSiteConnectionModel model,
            FoldersUpdateData foldersUpdateData,
            bool isResponse)
        {
            base.UpdateExisting(cpfi, model, foldersUpdateData, isResponse);

            // Evaluated before the early return because CheckCredentialsChange can also write the
            // UAG keychain preference. That write happens even when this method then returns with
            // nothing queued.
            var areCredentialsChanged = CheckCredentialsChange(cpfi, model);

            var isNamedChanged = model.Name != cpfi.sName;

            var isConnectionDetailsUpdateRequired =
                model.Url != cpfi.Url ||
                model.AccountName != cpfi.AccountName ||
                model.RunActionUserId != cpfi.RunActionUserID ||
                CheckFailoverListChange(cpfi.FailOverList, model.Failovers) ||
                FolderItemChangesHelper.CheckProxyChange(cpfi.ProxySettings, model.ProxySettings);

            var isConnectViaUpdateRequired = FolderItemChangesHelper.CheckConnectViaChange(cpfi.ConnectVia, model.DataCollectors);

            // Compares failover items matched by Dns using only Order and IsUse. Reordering
            // entries or toggling their use sets this flag.
            var isFailOverListInvalidateConnectionSettingsUpdateRequired =
                CheckFailOverListInvalidateConnectionSettingsUpdateRequired(cpfi.FailOverList, model.Failovers);

            // This flag is set only by a folder sync settings change.
            var isHypervisorAttributesUpdateRequired =
                FolderItemChangesHelper.CheckFolderSyncSettingsChange(cpfi.FolderSyncSettings, model.FolderSyncSettings);

            var isCloudCollectionRulesUpdateRequired =
                FolderItemChangesHelper.CheckObviNexCollectionSettingsChange(cpfi.ObviNexCollectionRules, model.ObviNexCollectionRules);

            var isUagUpdateRequired = CheckUagSettingsChange(cpfi.HorizonUagSettings, model.HorizonUagSettings);

            // When no kind of change was found, nothing is queued for this site.
            if (!isConnectionDetailsUpdateRequired &&
                !isConnectViaUpdateRequired &&
                !isFailOverListInvalidateConnectionSettingsUpdateRequired &&
                !isHypervisorAttributesUpdateRequired &&
                !isCloudCollectionRulesUpdateRequired &&
                !isNamedChanged &&
                !areCredentialsChanged &&
                !isUagUpdateRequired)
            {
                return;
            }

            paXDSiteConnection extensionConnection;
            // These changes reconnect all connected sites with the same URL and end here. No
            // settings-changed event is raised for them, even if URL or failover data also
            // changed.
            if (isNamedChanged || isCloudCollectionRulesUpdateRequired || areCredentialsChanged)
            {
                var extensionsToReconnect = GetExtensionConnectionsToReconnect(cpfi);
                foldersUpdateData.AddExtensionConnectionsToReconnect(extensionsToReconnect);
                return;
            }

            // Without a runtime record for the GUID there is nothing to reconnect or notify, so
            // the method stops.
            extensionConnection = ConfigurationManagementClient.FindRecordByGuid(model.ObjectGuid) as paXDSiteConnection;
            if (extensionConnection == null) return;

            // A connected record whose connection-affecting settings changed is reconnected. For
            // example, a URL change on a connected site lands here.
            if ((isConnectionDetailsUpdateRequired || isConnectViaUpdateRequired || isFailOverListInvalidateConnectionSettingsUpdateRequired || areCredentialsChanged || isUagUpdateRequired) &&
                extensionConnection.IsConnected)
            {

                foldersUpdateData.AddExtensionConnectionToReconnect(extensionConnection);
            }
            else
            {
                // Reached when the record is disconnected, or when only the folder sync flag is
                // set. In the folder sync case, the event carries ConnectionDetailsChanged,
                // ViaSettinsChanged and InvalidateSettingsRequired all false.
                var settingsChangedEventArgs =
                    new ExtensionConnectionSettingsChangedEventArgs()
                    {
                        ConnectionDetailsChanged = isConnectionDetailsUpdateRequired,
                        ViaSettinsChanged = isConnectViaUpdateRequired,
                        ExtensionConnection = extensionConnection,
                        InvalidateSettingsRequired = isFailOverListInvalidateConnectionSettingsUpdateRequired,
                        IsResponse = isResponse
                    };

                foldersUpdateData.AddExtensionConnectionChange(settingsChangedEventArgs);
            }
        }

        /// <summary>
        /// Combines the main keychain check with a UAG keychain check. When the UAG keychain id
        /// differs and the model has UAG settings, it stores a shared preference under this item's
        /// UAG preference id. If the stored id is "A" and the model has no UAG settings, the ids
        /// differ, nothing is written, and the result is still true.
        /// </summary>
        private bool CheckCredentialsChange(cuXDSiteConnectionItem cp, XDSiteConnectionModel model)
        {
            var isKeyChainChanged = CheckKeychainIdChange(cp.KeyChainId, model.KeyChainId, model);

            var cpUagKeyChainId = cp.HorizonUagSettings?.KeyChainId;

            var modelUagKeyChainId = model.HorizonUagSettings?.KeyChainId;
            bool isUagKeyChainChanged;
            if (cpUagKeyChainId != modelUagKeyChainId)
            {
                if (model.HorizonUagSettings != null)
                {
                    var pref = new CalnoRix.Core.CalnoRix.Crypto.KeyChain.SingleKeyChainPreference()
                    {
                        KeyChainId = model.HorizonUagSettings.KeyChainId,
                        IsShared = true
                    };
                    CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.AddOrEditKeyChainPreference(CredentialsHelper.GetUagKeyChainPreferenceId(cp), pref);
                }
                isUagKeyChainChanged = true;
            }
            else
            {
                isUagKeyChainChanged = false;
            }

            // Both checks run before this line, so the UAG preference write happens even when the
            // main keychain also changed.
            return isKeyChainChanged || isUagKeyChainChanged;
        }

        /// <summary>
        /// After the base update, every connected connection with the same URL as this site is
        /// queued for reconnect.
        /// </summary>
        protected override void UpdateLastConnection(
            cuXDSiteConnectionItem cpfi,
            FoldersUpdateData foldersUpdateData)
        {
            base.UpdateLastConnection(cpfi, foldersUpdateData);
            var extensionsToReconnect = GetExtensionConnectionsToReconnect(cpfi);
            foldersUpdateData.AddExtensionConnectionsToReconnect(extensionsToReconnect);
        }

        /// <summary>
        /// Keys the model's failovers by Dns so they can be compared with the stored keyed
        /// collection. Duplicate Dns values in the model make ToDictionary throw, and a null model
        /// list is passed on as null.
        /// </summary>
        private static bool CheckFailoverListChange(
            CalnoRix.Configuration.KeyedConfigurationCollection<FailOverItem> cpFailovers,
            IReadOnlyCollection<FailoverItemModel> modelFailovers)
        {
            return !FolderItemChangesHelper.AreEqual<FailOverItem, FailoverItemModel>(
                cpFailovers,
                modelFailovers != null ? modelFailovers.ToDictionary(v => v.Dns, v => v) : null);
        }

        private static bool CheckFailOverListInvalidateConnectionSettingsUpdateRequired(
            CalnoRix.Configuration.KeyedConfigurationCollection<FailOverItem> cpFailovers,
            IReadOnlyCollection<FailoverItemModel> modelFailovers)
        {
            return !FolderItemChangesHelper.AreEqual<FailOverItem, FailoverItemModel>(
                cpFailovers,
                modelFailovers != null ? modelFailovers.ToDictionary(v => v.Dns, v => v) : null,
                (cpItem, modelItem) => modelItem.Order == cpItem.Order && modelItem.IsUse == cpItem.IsUse);
        }

        /// <summary>
        /// Here modelValue is the stored settings and otherValue is the incoming model. A change
        /// counts when exactly one side is null, when usernames differ ignoring case, or when the
        /// set of enabled gateways differs.
        /// </summary>
        private static bool CheckUagSettingsChange(HorizonUagSettings modelValue, HorizonUagSettingsModel otherValue)
        {
            if (modelValue == null && otherValue == null)
            {
                return false;
            }
            if (modelValue == null || otherValue == null)
            {
                return true;
            }

            if (!string.Equals(modelValue.Username, otherValue.Username, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return CheckUagGatewaysSettingsChange(modelValue.Gateways, otherValue.Gateways);
        }
        /// <summary>
        /// Compares only the Id sets of enabled gateways on the two sides. Disabled gateways and
        /// other field changes on an enabled gateway do not count. For example, stored enabled {g1,
        /// g2} against model enabled {g1} leaves g2 in the second Except, so the method returns
        /// true. A null side counts as empty, and a duplicate Id on either side makes ToDictionary
        /// throw.
        /// </summary>
        private static bool CheckUagGatewaysSettingsChange(
            CalnoRix.Configuration.KeyedConfigurationCollection<HorizonGatewaySettings> cpGatewaySettings,
            IReadOnlyCollection<HorizonGatewayModel> horizonGatewayModels)
        {
            cpGatewaySettings = cpGatewaySettings ?? new CalnoRix.Configuration.KeyedConfigurationCollection<HorizonGatewaySettings>();
            var dict2 = horizonGatewayModels?.ToDictionary(v => v.Id, v => v) ?? new Dictionary<string, HorizonGatewayModel>();
            var dict1 = cpGatewaySettings.Values.Where(v => v.Enabled).ToDictionary(v => v.Id, v => v);
            // dict2 is built from all models before filtering, so duplicate Ids among disabled
            // models also throw.
            var dict2Enabled = dict2.Values.Where(v => v.Enabled).ToDictionary(v => v.Id, v => v);

            if (dict2Enabled.Keys.Except(dict1.Keys).Any())
            {
                return true;
            }
            if (dict1.Keys.Except(dict2Enabled.Keys).Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Merges four update categories into one change record per site GUID, skipping sites added
        /// in this same batch. The connection category runs first and replaces any entry for its
        /// GUID. The Via, failover and UAG passes then add to existing entries or create new ones.
        /// Finally, each record whose GUID has a runtime record is queued, and the rest are
        /// dropped.
        /// </summary>
        public override void UpdateServerSettings(
            CalnoRix.Configuration.ConfigurationUpdateEventsArgs configurationUpdateEventsArgs,
            FoldersUpdateData foldersUpdateData)
        {
            var extensionConnections = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

            foreach (CalnoRix.Configuration.ConfigurationElementUpdateEventArgs elm in
                     configurationUpdateEventsArgs.GetCategoryUpdates("XenDesktopConnection"))
            {
                // Only plain updates count here; adds and removes in this category are ignored.
                if (elm.UpdateType != CalnoRix.Configuration.UpdateRequestType.Update) continue;

                var cpfi = elm.ElementObject as cuXDSiteConnectionItem;
                if (cpfi == null || foldersUpdateData.IsJustAdded(cpfi.ObjectGuid)) continue;

                // Assigning by key means two updates to one site leave a single entry carrying the
                // later IsResponse.
                extensionConnections[cpfi.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs()
                {
                    ConnectionDetailsChanged = true,
                    IsResponse = elm.IsResponse
                };
            }

            foreach (CalnoRix.Configuration.ConfigurationElementUpdateEventArgs elm in
                    configurationUpdateEventsArgs.GetCategoryUpdates("XenDesktopConnectionVia"))
            {
                var cpfi = cuXDSiteConnectionItem.GetCpfiByConfigElementInfo(elm);
                if (cpfi == null || foldersUpdateData.IsJustAdded(cpfi.ObjectGuid)) continue;

                ExtensionConnectionSettingsChangedEventArgs eventArgs;
                if (!extensionConnections.TryGetValue(cpfi.ObjectGuid, out eventArgs))
                {
                    eventArgs = new ExtensionConnectionSettingsChangedEventArgs();
                    extensionConnections[cpfi.ObjectGuid] = eventArgs;
                }

                // IsResponse is overwritten by the latest element, so with mixed elements the last
                // one processed wins.
                eventArgs.ViaSettinsChanged = true;
                eventArgs.IsResponse = elm.IsResponse;
            }

            // add/remove failover item
            foreach (CalnoRix.Configuration.ConfigurationElementUpdateEventArgs elm in
                configurationUpdateEventsArgs.GetCategoryUpdates("XenDesktopFailOver"))
            {
                // Failover adds and removes are not filtered by update type, and each one only
                // marks settings for invalidation.
                var cpfi = CalnoRix.Configuration.ConfigManager.GetElementInstance<cuXDSiteConnectionItem>(elm.ElementObjectInfo);
                if (cpfi == null || foldersUpdateData.IsJustAdded(cpfi.ObjectGuid)) continue;

                ExtensionConnectionSettingsChangedEventArgs eventArgs;
                if (!extensionConnections.TryGetValue(cpfi.ObjectGuid, out eventArgs))
                {
                    eventArgs = new ExtensionConnectionSettingsChangedEventArgs();
                    extensionConnections[cpfi.ObjectGuid] = eventArgs;
                }

                eventArgs.InvalidateSettingsRequired = true;
                eventArgs.IsResponse = elm.IsResponse;
            }

            // UAG updates may target the site itself, a child element or a deeper descendant. The
            // owning site is therefore looked up first, then the element's parent, then the
            // element info chain.
            foreach (CalnoRix.Configuration.ConfigurationElementUpdateEventArgs elm in
                configurationUpdateEventsArgs.GetCategoryUpdates("HorizonUag"))
            {

                cuXDSiteConnectionItem site = null;
                var direct = elm.ElementObject as cuXDSiteConnectionItem;
                if (direct != null)
                {
                    site = direct;
                }
                else
                {
                    var parent = elm.ParentElementObject as cuXDSiteConnectionItem;
                    if (parent != null)
                    {
                        site = parent;
                    }
                    else
                    {
                        // Walk up the tree to nearest XDSiteConnectionItem
                        var current = elm.ElementObjectInfo;
                        // Stops at the first ancestor whose Instance is a site connection item, or
                        // at the top of the chain, leaving site null.
                        while (current != null && site == null)
                        {
                            var inst = current.Instance as cuXDSiteConnectionItem;
                            if (inst != null)
                            {
                                site = inst;
                                break;
                            }
                            current = current.ParentElement;
                        }
                    }
                }

                if (site == null || foldersUpdateData.IsJustAdded(site.ObjectGuid))
                {
                    continue;
                }

                var extensionConnection = ConfigurationManagementClient.FindRecordByGuid(site.ObjectGuid) as paXDSiteConnection;
                if (extensionConnection == null) continue;

                // A connected site is reconnected directly and gets no event from this loop. An
                // entry created for it by an earlier category still stays and is queued below.
                if (extensionConnection.IsConnected)
                {
                    foldersUpdateData.AddExtensionConnectionToReconnect(extensionConnection);
                    continue;
                }

                ExtensionConnectionSettingsChangedEventArgs eventArgs;
                // An existing entry is left as it is, so a UAG update changes neither its flags
                // nor its IsResponse.
                if (!extensionConnections.TryGetValue(site.ObjectGuid, out eventArgs))
                {
                    eventArgs = new ExtensionConnectionSettingsChangedEventArgs()
                    {
                        ConnectionDetailsChanged = true,
                        IsResponse = elm.IsResponse
                    };
                    extensionConnections[site.ObjectGuid] = eventArgs;
                }
            }

            // ExtensionConnection is filled in only now, after all categories are merged, so each
            // record is looked up once per GUID.
            foreach (var kvp in extensionConnections)
            {
                var extensionConnection = ConfigurationManagementClient.FindRecordByGuid(kvp.Key) as paXDSiteConnection;
                if (extensionConnection == null) continue;

                kvp.Value.ExtensionConnection = extensionConnection;
                foldersUpdateData.AddExtensionConnectionChange(kvp.Value);
            }
        }

        /// <summary>
        /// Picks every stored site whose Url matches cpfi.Url ignoring case, including cpfi itself
        /// when it is in the tree. Only those with a connected runtime record are kept. For
        /// example, sites with URLs "Host1" and "host1" both match, and a disconnected match is
        /// left out.
        /// </summary>
        private List<paXDSiteConnection> GetExtensionConnectionsToReconnect(cuXDSiteConnectionItem cpfi)
        {
            var extensionsToReconnect = GetKeyedConfigurationCollection(DependenciesProvider.PublicConfiguration.PublicConfig.FolderTree)
                .Values
                .Where(x => string.Equals(x.Url, cpfi.Url, StringComparison.OrdinalIgnoreCase))
                .Select(x => ConfigurationManagementClient.FindRecordByGuid(x.ObjectGuid) as paXDSiteConnection)
                .Where(x => x != null && x.IsConnected)
                .ToList();
            return extensionsToReconnect;
        }
    }
}
