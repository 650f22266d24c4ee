/*
 * Copies configuration models into the tree-item objects that hold folder, connection and computer
 * settings, and also projects those items back into models. Each UpdateFrom overload first calls
 * the overload for its base item and base model through explicit casts. That way the shared fields
 * are written by the cuTreeItem and cuFolderTreeItem handlers before the type-specific ones. Plain
 * values are assigned directly. Nested settings and keyed collections go through Merge helpers,
 * which pass the item's current object and the model to ModelExtensions.UpdateOrCreate or
 * ChangesetMerger.SyncFromDictionary. The ToModel projections build fresh model objects from item
 * fields and mostly pass null children through as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using FolderTreeSync;

namespace A
{
    /// <summary>
    /// Stateless extension methods: every call works only on the item and model it is given, and no
    /// field of this class carries data between calls.
    /// </summary>
    internal static class TreeItemModelExtensions
    {
        #region folders
        /// <summary>
        /// Root of every UpdateFrom chain in this class: each overload, directly or through its
        /// base overloads, ends here to copy the fields common to all tree items.
        /// </summary>
        private static void UpdateFrom(this cuTreeItem item, BasicTreeItemModel model)
        {
            // ParentGuid is overwritten from the model, so applying a model with a different
            // parent re-parents the item.
            item.ParentGuid = model.ParentGuid;
            item.sName = model.Name;
            item.Description = model.Description;
            item.ObjectGuid = model.ObjectGuid;
            item.ExcludeFromMonitor = model.ExcludeFromMonitor;
            item.SiteId = model.SiteId;
            item.Weight = model.Weight;
            item.PreferredWeight = model.PreferredWeight;
        }

        /// <summary>
        /// Every folder-derived overload passes through here to apply OverridePresets and reconcile
        /// view presets after the common tree-item fields.
        /// </summary>
        private static void UpdateFrom(this cuFolderTreeItem item, BasicFolderModel model)
        {
            ((cuTreeItem)item).UpdateFrom((BasicTreeItemModel)model);
            item.OverridePresets = model.OverridePresets;
            // Runs after the base copy, so by this point the item already carries the model's name
            // and identifiers.
            UpdateViewPresets(item, model);
        }

        /// <summary>
        /// Chains to the plain folder overload, then adds FolderType.
        /// </summary>
        public static void UpdateFrom(this cuAwsFolderTreeItem item, AwsFolderModel model)
        {
            ((cuFolderTreeItem)item).UpdateFrom((BasicFolderModel)model);
            item.FolderType = model.FolderType;
        }

        public static void UpdateFrom(this cuAwsConnectionTreeItem item, AwsConnectionModel model)
        {
            ((cuAwsFolderTreeItem)item).UpdateFrom((AwsFolderModel)model);
            item.RegionDisplayName = model.RegionDisplayName;
            item.ServiceUrl = model.ServiceUrl;
            item.AccessKey = model.AccessKey;
            item.RegionIndex = model.RegionIndex;
            item.AccountName = model.AccountName;
            item.RunActionUserID = model.RunActionUserId;
            item.LastChangeSet = model.LastChangeSet;
            // The item's current ConnectVia collection is passed in with the model's collector
            // list, and the merged collection returned replaces it.
            item.ConnectVia = MergeConnectVia(item.ConnectVia, model.DataCollectors);
            item.KeyChainId = model.KeyChainId;
            item.AwsConnectionType = model.AwsConnectionType;
        }
        /// <summary>
        /// Skips the AWS folder level and chains straight to the plain folder overload, so
        /// FolderType is copied here instead of by a base call.
        /// </summary>
        public static void UpdateFrom(this cuAzureConnectionTreeItem item, AzureConnectionModel model)
        {
            ((cuFolderTreeItem)item).UpdateFrom((BasicFolderModel)model);

            item.FolderType = model.FolderType;
            item.ServiceUrl = model.ServiceUrl;
            item.AccessKey = model.AccessKey;
            item.AccountName = model.AccountName;
            item.SubscriptionOriginalName = model.SubscriptionOriginalName;
            item.RunActionUserID = model.RunActionUserId;
            item.SubscriptionId = model.SubscriptionId;
            item.LastChangeSet = model.LastChangeSet;
            // Nested settings are merged against the item's existing object rather than built
            // fresh from the model alone.
            item.ProxySettings = MergeProxySettings(item.ProxySettings, model.ProxySettings);
            item.ConnectVia = MergeConnectVia(item.ConnectVia, model.DataCollectors);
            item.KeyChainId = model.KeyChainId;
            item.KeyChainIds = MergeKeyChainIds(item.KeyChainIds, model.KeyChainIds);
            item.IsAvdCollectionDisabled = model.IsAvdCollectionDisabled;
            item.AzureConnectionType = model.AzureConnectionType;
            // MergeFolderSyncSettings and MergeCollectingRulesSettings fall back to a new
            // instance, so after this call these two properties are never null.
            item.FolderSyncSettings = MergeFolderSyncSettings(item.FolderSyncSettings, model.FolderSyncSettings);
            item.CollectingRulesSettings = MergeCollectingRulesSettings(item.CollectingRulesSettings, model.CollectingRulesSettings);
            item.IdentityType = model.IdentityType;
        }

        /// <summary>
        /// Public entry point for plain folders; the cast to BasicFolderModel sends the call to the
        /// private folder overload instead of back to this one.
        /// </summary>
        public static void UpdateFrom(this cuFolderTreeItem item, FolderModel model)
        {
            item.UpdateFrom((BasicFolderModel)model);
        }

        public static void UpdateFrom(this cuHyperFolderTreeItem item, HypervisorFolderModel model)
        {
            ((cuFolderTreeItem)item).UpdateFrom((BasicFolderModel)model);

            item.FolderType = model.FolderType;
            item.HyperObjectKey = model.HyperObjectKey;
            item.HypervisorId = model.HypervisorId;
        }

        /// <summary>
        /// Chain for a hypervisor connection: this overload, then the hypervisor folder overload,
        /// the folder overload and the tree-item overload.
        /// </summary>
        public static void UpdateFrom(this cuHypervisorConnectionItem item, HypervisorConnectionModel model)
        {
            ((cuHyperFolderTreeItem)item).UpdateFrom((HypervisorFolderModel)model);

            item.Url = model.Url;
            item.RegionDisplayName = model.RegionDisplayName;
            item.AccountName = model.AccountName;
            item.RunActionUserID = model.RunActionUserId;
            item.LastChangeSet = model.LastChangeSet;
            item.eHypervisorType = model.HypervisorType;
            item.HyperVClusterName = model.HypervisorClusterName;
            item.IsClusterConnection = model.IsClusterConnection;
            // Datastore and vDisk exclusions are assigned as given, not merged.
            item.ExcludedDatastores = model.ExcludedDatastores;
            item.ExcludedVDisks = model.ExcludedVDisks;
            item.ConnectVia = MergeConnectVia(item.ConnectVia, model.DataCollectors);
            // MergeHypervisorAttributes is also used for the XenDesktop attributes further down.
            item.HypervisorAttributes = MergeHypervisorAttributes(item.HypervisorAttributes, model.HypervisorAttributes);
            item.KeyChainId = model.KeyChainId;
            // ToSettings is an extension method, so it is still called when GpuSettings is null
            // and then returns default settings.
            item.GpuSettings = model.GpuSettings.ToSettings() ?? new GpuConfigurationSettings();
        }

        /// <summary>
        /// Converts the GPU settings model into a new configuration object; a null model gives a
        /// default GpuConfigurationSettings rather than null.
        /// </summary>
        public static GpuConfigurationSettings ToSettings(this GpuSettingsModel model)
        {
            if (model == null)
                return new GpuConfigurationSettings();
            
            // The hosts collection is always created empty here and filled by the loop that
            // follows.
            var result = new GpuConfigurationSettings
            {
                EnableGpuDataCollection = model.EnableGpuDataCollection,
                DefaultGpuSSHCredentials = model.DefaultGpuSSHCredentials,
                DefaultGpuSSHPort = model.DefaultGpuSSHPort,
                GpuDataCollectionHosts = new KeyedConfigurationCollection<GpuHostSettings>()
            };
            
            // Each host model, null entries included, is converted one by one: a null entry
            // becomes a default GpuHostSettings.
            foreach (var gpuDataCollectionHost in model.GpuDataCollectionHosts)
            {
                result.GpuDataCollectionHosts.Add(ToSettings(gpuDataCollectionHost));
            }

            return result;
        }
        
        /// <summary>
        /// Copies the five host fields; a null model yields default host settings, so the caller
        /// always gets an object to add.
        /// </summary>
        public static GpuHostSettings ToSettings(this GpuHostSettingsModel model)
        {
            if (model == null)
                return new GpuHostSettings();
            
            return new GpuHostSettings
            {
                HostName = model.HostName,
                SshPort = model.SshPort,
                SshCredentials = model.SshCredentials,
                IP = model.IP,
                Enable = model.Enable
            };
        }

        /// <summary>
        /// Linux DC folder level; the connection overload below builds on it.
        /// </summary>
        public static void UpdateFrom(this cuLinuxDCFolderTreeItem item, LinuxDCFolderModel model)
        {
            ((cuFolderTreeItem)item).UpdateFrom((BasicFolderModel)model);

            item.FolderType = model.FolderType;
            item.LastChangeSet = model.LastChangeSet;
        }

        /// <summary>
        /// Chain for a Linux DC connection: this overload, then the Linux DC folder overload, the
        /// folder overload and the tree-item overload, so FolderType and LastChangeSet come from
        /// the folder step.
        /// </summary>
        public static void UpdateFrom(this cuLinuxDCConnectionTreeItem item, LinuxDCConnectionModel model)
        {
            ((cuLinuxDCFolderTreeItem)item).UpdateFrom((LinuxDCFolderModel)model);

            item.UserName = model.UserName;
            item.KeyChainId = model.KeyChainId;
            item.ConnectVia = MergeConnectVia(item.ConnectVia, model.DataCollectors);
        }

        /// <summary>
        /// NetScaler folder level, shared by the NetScaler connection overload below.
        /// </summary>
        public static void UpdateFrom(this cuNetScalerFolderTreeItem item, NetScalerFolderModel model)
        {
            ((cuFolderTreeItem)item).UpdateFrom((BasicFolderModel)model);

            item.FolderType = model.FolderType;
            item.LastChangeSet = model.LastChangeSet;
        }

        /// <summary>
        /// Chains to the NetScaler folder overload first, which supplies FolderType and
        /// LastChangeSet.
        /// </summary>
        public static void UpdateFrom(this cuNetScalerConnectionTreeItem item, NetScalerConnectionModel model)
        {
            ((cuNetScalerFolderTreeItem)item).UpdateFrom((NetScalerFolderModel)model);

            item.ServiceIP = model.ServiceIP;
            item.ManagementIP = model.ManagementIP;
            item.Protocol = model.Protocol;
            item.UserName = model.UserName;
            item.RunActionUserID = model.RunActionUserId;
            item.ConnectVia = MergeConnectVia(item.ConnectVia, model.DataCollectors);
            item.KeyChainId = model.KeyChainId;
        }

        /// <summary>
        /// RDP connections carry only the common tree-item fields; no folder fields or view presets
        /// are applied.
        /// </summary>
        public static void UpdateFrom(this cuRDPConnectionTreeItem item, RdpConnectionModel model)
        {
            ((cuTreeItem)item).UpdateFrom((BasicTreeItemModel)model);
        }

        /// <summary>
        /// Citrix folder level; the site connection overload below builds on it.
        /// </summary>
        public static void UpdateFrom(this cuXDFolderTreeItem item, XDFolderModel model)
        {
            ((cuFolderTreeItem)item).UpdateFrom((BasicFolderModel)model);

            item.FolderType = model.FolderType;
        }

        /// <summary>
        /// The widest merge in this class: along with plain fields it reconciles collectors,
        /// attributes, failovers, proxy, folder sync, collection rules, black-hole and UAG
        /// settings.
        /// </summary>
        public static void UpdateFrom(this cuXDSiteConnectionItem item, XDSiteConnectionModel model)
        {
            ((cuXDFolderTreeItem)item).UpdateFrom((XDFolderModel)model);

            item.Url = model.Url;
            item.AccountName = model.AccountName;
            item.RunActionUserID = model.RunActionUserId;
            item.LastChangeSet = model.LastChangeSet;
            // The model's XDFolderType is stored in eXDFolderTypes, alongside the FolderType
            // already set by the folder overload.
            item.eXDFolderTypes = model.XDFolderType;
            item.ConnectVia = MergeConnectVia(item.ConnectVia, model.DataCollectors);
            item.XenDesktopAttributes = MergeHypervisorAttributes(item.XenDesktopAttributes, model.XenDesktopAttributes);
            // Failovers are keyed by their DNS name, so two failover models with the same Dns make
            // the dictionary build throw.
            item.FailOverList = MergeFailovers(item.FailOverList, model.Failovers);
            item.KeyChainId = model.KeyChainId;
            item.IsHorizonStandard = model.IsHorizonStandard;
            item.ProxySettings = MergeProxySettings(item.ProxySettings, model.ProxySettings);
            item.FolderSyncSettings = MergeFolderSyncSettings(item.FolderSyncSettings, model.FolderSyncSettings);
            item.ObviNexCollectionRules = MergeObviNexCollectionRules(item.ObviNexCollectionRules, model.ObviNexCollectionRules);
            item.BlackHoleSettings = MergeBlackHoleSettings(item.BlackHoleSettings, model.BlackHoleSettings);
            item.HorizonUagSettings = MergeHorizonUagSettings(item.HorizonUagSettings, model.HorizonUagSettings);
        }
        #endregion

        #region computers
        /// <summary>
        /// Computers are not folders: the chain goes straight to the tree-item overload, so
        /// computers get no view presets or OverridePresets.
        /// </summary>
        public static void UpdateFrom(this cuComputerTreeItem item, ComputerModel model)
        {
            ((cuTreeItem)item).UpdateFrom((BasicTreeItemModel)model);

            item.sFQDN = model.Fqdn;
            item.bInstallMode = model.InstallMode;
            item.iPort = model.Port;
            item.NetBios = model.NetBios;
            item.DomainDnsName = model.DomainDnsName;
            item.eDeploymentStatus = model.DeploymentStatus;
            // The enum is stored as its int value; ToModel at the end of this class casts it back
            // to FrameworkVersion.
            item.FrameworkTypeCode = (int)model.FrameworkVersion;
            item.FrameworkVersionSP = model.FrameworkVersionSP;
            item.FrameworkReleaseNumber = model.FrameworkReleaseNumber;
            item.UserName = model.UserName;
            item.KeyChainItemKey = model.KeyChainItemKey;
            item.ComputerType = model.ComputerType;
            item.ExtensionGuid = model.ExtensionGuid;
            // Id is copied from the model like every other field, so the model decides the
            // computer's identity.
            item.Id = model.Id;
            item.OutboundReadySqn = model.OutboundReadySqn;
            item.LastOutboundConnectionDate = model.LastOutboundConnectionDate;
            item.MissedInEucSinceDateTimeUtc = model.MissedInEucSinceDateTimeUtc;
            item.AddedViaSyncByExtensionId = model.AddedViaSyncByExtensionId;
        }
        #endregion

        #region Constract models
        /// <summary>
        /// The lambda copies each proxy field from the model into the target object handed over by
        /// UpdateOrCreate; both enums are stored as int.
        /// </summary>
        private static ProxySettingsConfigElement MergeProxySettings(ProxySettingsConfigElement current, ProxySettingsModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                target.Key = source.Key;
                target.ResourceId = source.ResourceId;
                target.ProxyType = (int)source.ProxyType;
                target.ProxyAddress = source.ProxyAddress;
                target.ProxyPort = source.ProxyPort;
                target.RequiresAuthentication = source.RequiresAuthentication;
                target.AuthenticationScheme = (int)source.AuthenticationScheme;
                target.CredentialsKey = source.CredentialsKey;
                target.UserName = source.UserName;
                target.Domain = source.Domain;
            });
        }

        /// <summary>
        /// Reconciles the item's per-view preset names with the model's list. For example, if the
        /// item has views A and B and the model has B and C, C is created, A is removed and B is
        /// overwritten with the model's preset name.
        /// </summary>
        private static void UpdateViewPresets(cuFolderTreeItem item, BasicFolderModel model)
        {
            // A null list from the model clears both the presets and the selected preset name,
            // which is not the same as an empty list, where every existing preset is removed one
            // by one.
            if (model.ViewPresets == null)
            {
                item.ViewPresets = null;
                item.PresetName = null;
                return;
            }

            // Makes sure the collection exists before Remove is called below.
            item.ViewPresets = item.ViewPresets ?? new KeyedConfigurationCollection<ViewPresetName>();

            // Keyed by ViewName; two model presets with the same view name make ToDictionary throw
            // ArgumentException before any change is made.
            var models = model.ViewPresets.ToDictionary(presets => presets.ViewName, presets => presets);
            var originalPresetsKeys = item.GetRawViewPresets().Keys;

            // These three key sets are lazy LINQ queries; each is evaluated only when its loop
            // runs, not when it is declared here.
            var createdPresetsKeys = models.Keys.Except(originalPresetsKeys);
            var removedPresetsKeys = originalPresetsKeys.Except(models.Keys);

            var matchesPresetsKeys = originalPresetsKeys.Intersect(models.Keys);

            foreach (var preset in createdPresetsKeys)
            {
                item.SetViewPreset(preset, models[preset].PresetName);
            }

            foreach (var removedPresetKey in removedPresetsKeys)
            {
                // Removal goes through the ViewPresets collection directly, while additions and
                // updates go through SetViewPreset.
                item.ViewPresets.Remove(removedPresetKey);

                // Fix of empty folder tabs after restart
                if (removedPresetKey == "Computers")
                    item.PresetName = null;
            }

            foreach (var matchesPresetKey in matchesPresetsKeys)
            {
                item.SetViewPreset(matchesPresetKey, models[matchesPresetKey].PresetName);
            }
        }

        /// <summary>
        /// Builds a dictionary of the model's data collectors keyed by ObjectGuid and syncs the
        /// item's ConnectVia collection against it; a null collector list is passed on as a null
        /// dictionary.
        /// </summary>
        private static KeyedConfigurationCollection<HypervisorConnectViaSettings> MergeConnectVia(KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia, IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors)
        {
            // Duplicate ObjectGuid values in the model list make ToDictionary throw.
            var models = dataCollectors?.ToDictionary(collectors => collectors.ObjectGuid);

            return ChangesetMerger.SyncFromDictionary(connectVia, models, (target, key, source) =>
            {
                target.ObjectGuid = source.ObjectGuid;
                target.DisplayName = source.DisplayName;
                // The model's Flags are stored in OptionsFlags; ToModel maps them back the same
                // way.
                target.OptionsFlags = source.Flags;
                target.Priority = source.Priority;
            });
        }

        /// <summary>
        /// Exclusions are merged by key, while the DNS, site and folder mappings are assigned as
        /// whole values from the model.
        /// </summary>
        private static FolderSyncSettings MergeFolderSyncSettings(FolderSyncSettings current, FolderSyncSettingsModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                // Merges against the target's own Exclusions, so the target returned by
                // UpdateOrCreate keeps its existing exclusion entries where keys match.
                target.Exclusions = MergeFolderSyncExclusions(target.Exclusions, source.Exclusions);
                target.DnsMappings = source.DnsMappings;
                target.SiteMappings = source.SiteMappings;
                target.FolderMappings = source.FolderMappings;
                target.Enabled = source.Enabled;
                target.JobInterval = source.JobInterval;
                target.IncludeExistingComputers = source.IncludeExistingComputers;
                target.LastSyncDateTime = source.LastSyncDateTime;
                target.DeleteWhenNotAvailableMoreThan = source.DeleteWhenNotAvailableMoreThan;
            }) ?? new FolderSyncSettings();
        }

        /// <summary>
        /// Exclusions are keyed by FolderPath, so two models with the same path make ToDictionary
        /// throw.
        /// </summary>
        private static KeyedConfigurationCollection<FolderSyncExclusion> MergeFolderSyncExclusions(KeyedConfigurationCollection<FolderSyncExclusion> exclusions, IReadOnlyCollection<FolderSyncExclusionModel> exclusionModels)
        {
            var models = exclusionModels?.ToDictionary(exclusion => exclusion.FolderPath);

            return ChangesetMerger.SyncFromDictionary(exclusions, models, (target, key, source) =>
            {
                target.FolderPath = source.FolderPath;
            });
        }

        /// <summary>
        /// Regions and both resource-group lists are merged by key; the all-regions flag and the
        /// wildcard filter are plain copies.
        /// </summary>
        private static AzureCollectingRulesSettings MergeCollectingRulesSettings(AzureCollectingRulesSettings current, AzureCollectingRulesSettingsModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                target.Regions = MergeRegions(target.Regions, source.Regions);
                target.SelectedAllRegions = source.SelectedAllRegions;
                target.WildcardFilter = source.WildcardFilter;
                // The included and excluded resource-group lists use the same element type and the
                // same merge, each keyed by FolderPath.
                target.IncludedResourceGroups = MergeResourceGroupPaths(target.IncludedResourceGroups, source.IncludedResourceGroups);
                target.ExcludedResourceGroups = MergeResourceGroupPaths(target.ExcludedResourceGroups, source.ExcludedResourceGroups);
            }) ?? new AzureCollectingRulesSettings();
        }

        /// <summary>
        /// Regions are keyed by Name, and the copy callback writes only the name back.
        /// </summary>
        private static KeyedConfigurationCollection<AzureCollectingRulesRegion> MergeRegions(KeyedConfigurationCollection<AzureCollectingRulesRegion> regions, IReadOnlyCollection<AzureCollectingRulesRegionModel> regionModels)
        {
            var models = regionModels?.ToDictionary(region => region.Name);

            return ChangesetMerger.SyncFromDictionary(regions, models, (target, key, source) =>
            {
                target.Name = source.Name;
            });
        }

        private static KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> MergeResourceGroupPaths(KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> paths, IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> pathModels)
        {
            var models = pathModels?.ToDictionary(path => path.FolderPath);

            return ChangesetMerger.SyncFromDictionary(paths, models, (target, key, source) =>
            {
                target.FolderPath = source.FolderPath;
            });
        }

        /// <summary>
        /// Each key chain id string is both the key and the value, so a repeated id in the model
        /// list makes ToDictionary throw.
        /// </summary>
        private static KeyedConfigurationCollection<AzureKeyChainIdItem> MergeKeyChainIds(KeyedConfigurationCollection<AzureKeyChainIdItem> keyChainIds, IReadOnlyCollection<string> keyChainIdModels)
        {
            var models = keyChainIdModels?.ToDictionary(keyChainId => keyChainId);

            return ChangesetMerger.SyncFromDictionary(keyChainIds, models, (target, key, source) =>
            {
                target.KeyChainId = source;
            });
        }

        /// <summary>
        /// Shared by hypervisor connections and Citrix site connections; only the four count limits
        /// are copied.
        /// </summary>
        private static cuHypervisorAttributes MergeHypervisorAttributes(cuHypervisorAttributes current, HypervisorAttributesModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                target.MaxHostCount = source.MaxHostCount;
                target.MaxTotalHostSockets = source.MaxTotalHostSockets;
                target.MaxTotalVMCount = source.MaxTotalVMCount;
                target.MaxManagedVMCount = source.MaxManagedVMCount;
            });
        }

        /// <summary>
        /// The model's Dns goes into the item's DNS property, alongside IsUse and Order.
        /// </summary>
        private static KeyedConfigurationCollection<FailOverItem> MergeFailovers(KeyedConfigurationCollection<FailOverItem> failovers, IReadOnlyCollection<FailoverItemModel> failoverModels)
        {
            var models = failoverModels?.ToDictionary(failover => failover.Dns);

            return ChangesetMerger.SyncFromDictionary(failovers, models, (target, key, source) =>
            {
                target.DNS = source.Dns;
                target.IsUse = source.IsUse;
                target.Order = source.Order;
            });
        }

        /// <summary>
        /// Each of the three filters is merged separately through MergeObviNexFilter against the
        /// target's current filter.
        /// </summary>
        private static ObviNexCollectionRulesSettings MergeObviNexCollectionRules(ObviNexCollectionRulesSettings current, ObviNexCollectionRulesSettingsModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                target.FilterSubject = source.FilterSubject;
                target.InclusionFilter = MergeObviNexFilter(target.InclusionFilter, source.InclusionFilter);
                target.ExclusionFilter = MergeObviNexFilter(target.ExclusionFilter, source.ExclusionFilter);
                target.CloudConnectorsInclusionFilter = MergeObviNexFilter(target.CloudConnectorsInclusionFilter, source.CloudConnectorsInclusionFilter);
                target.IncludeUnassignedMachines = source.IncludeUnassignedMachines;
            });
        }

        /// <summary>
        /// Copies only the filter type and filter text.
        /// </summary>
        private static ObviNexCollectionFilter MergeObviNexFilter(ObviNexCollectionFilter current, ObviNexCollectionFilterModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                target.FilterType = source.FilterType;
                target.Filter = source.Filter;
            });
        }

        /// <summary>
        /// Copies the attempt interval and failed-attempt count onto the existing or newly created
        /// settings.
        /// </summary>
        private static CitrixBlackHoleSettings MergeBlackHoleSettings(CitrixBlackHoleSettings current, XDBlackHoleSettingsModel model)
        {
            return ModelExtensions.UpdateOrCreate(current, model, (target, source) =>
            {
                target.ConnectionAttemptsInterval = source.ConnectionAttemptsInterval;
                target.FailedConnectionAttemptsNumber = source.FailedConnectionAttemptsNumber;
            });
        }

        /// <summary>
        /// The local function is the copy callback for UpdateOrCreate: it copies the credentials
        /// fields, then syncs the gateway collection keyed by each gateway model's GetKey().
        /// </summary>
        private static HorizonUagSettings MergeHorizonUagSettings(HorizonUagSettings current, HorizonUagSettingsModel model)
        {
            void InitializeGateways(HorizonUagSettings target, HorizonUagSettingsModel source)
            {
                target.Username = source.Username;
                target.KeyChainId = source.KeyChainId;

                // A null gateway list from the model becomes a null dictionary for the sync,
                // through the null-conditional call.
                target.Gateways = ChangesetMerger.SyncFromDictionary(target.Gateways, source.Gateways?.ToDictionary(gateway => gateway.GetKey()), (gatewaySettings, key, gatewayModel) =>
                {
                    gatewaySettings.Id = gatewayModel.Id;
                    gatewaySettings.Name = gatewayModel.Name;
                    gatewaySettings.Address = gatewayModel.Address;
                    gatewaySettings.Port = gatewayModel.Port;
                    gatewaySettings.Enabled = gatewayModel.Enabled;
                });
            }

            return ModelExtensions.UpdateOrCreate(current, model, InitializeGateways);
        }
        #endregion
        #region Projections
        /// <summary>
        /// Rebuilds preset models from the item's raw preset pairs, view name first and preset name
        /// second, which is the reverse of UpdateViewPresets.
        /// </summary>
        public static IEnumerable<ViewPresetModel> GetViewPresetModels(this cuFolderTreeItem item) => item.GetRawViewPresets().Select(preset => new ViewPresetModel(preset.Key, preset.Value));

        public static HypervisorAttributesModel ToModel(this cuHypervisorAttributes attributes) => new HypervisorAttributesModel(attributes.MaxHostCount, attributes.MaxTotalHostSockets, attributes.MaxTotalVMCount, attributes.MaxManagedVMCount);

        public static FailoverItemModel ToModel(this FailOverItem failover) => new FailoverItemModel(failover.DNS, failover.IsUse, failover.Order);

        /// <summary>
        /// Null in, null out; order follows the collection's Values enumeration.
        /// </summary>
        public static IReadOnlyCollection<DataCollectorSettingsModel> ToModel(this KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia) => connectVia?.Values.Select(settings => new DataCollectorSettingsModel(settings.ObjectGuid, settings.DisplayName, settings.OptionsFlags, settings.Priority)).ToList();

        /// <summary>
        /// Exclusions.ToModel is an extension call, so a null exclusions collection gives a null
        /// list instead of throwing.
        /// </summary>
        public static FolderSyncSettingsModel ToModel(this FolderSyncSettings settings) => new FolderSyncSettingsModel(settings.Exclusions.ToModel(), settings.DnsMappings, settings.SiteMappings, settings.FolderMappings, settings.Enabled, settings.JobInterval, settings.IncludeExistingComputers, settings.LastSyncDateTime, settings.DeleteWhenNotAvailableMoreThan);

        public static IReadOnlyCollection<AzureCollectingRulesRegionModel> ToModel(this KeyedConfigurationCollection<AzureCollectingRulesRegion> regions) => regions?.Values.Select(region => new AzureCollectingRulesRegionModel(region.Name)).ToList();

        public static IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> ToModel(this KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> paths) => paths?.Values.Select(path => new AzureCollectingRulesExcludedResourceGroupPathModel(path.FolderPath)).ToList();

        public static AzureCollectingRulesSettingsModel ToModel(this AzureCollectingRulesSettings settings) => new AzureCollectingRulesSettingsModel(settings.Regions.ToModel(), settings.SelectedAllRegions, settings.WildcardFilter, settings.IncludedResourceGroups.ToModel(), settings.ExcludedResourceGroups.ToModel());

        public static IReadOnlyCollection<FolderSyncExclusionModel> ToModel(this KeyedConfigurationCollection<FolderSyncExclusion> exclusions) => exclusions?.Values.Select(exclusion => new FolderSyncExclusionModel(exclusion.FolderPath)).ToList();

        /// <summary>
        /// Arguments are passed by position and must stay in the model constructor's order; view
        /// presets come from GetViewPresetModels.
        /// </summary>
        public static HypervisorFolderModel ToModel(this cuHyperFolderTreeItem item) => new HypervisorFolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, GetViewPresetModels(item), item.OverridePresets, item.FolderType, item.HyperObjectKey, item.HypervisorId);

        /// <summary>
        /// Unlike the other collection projections, a null host collection becomes an empty
        /// read-only list, never null.
        /// </summary>
        public static GpuSettingsModel ToModel(this GpuConfigurationSettings settings)
        {
            var gpuDataCollectionHosts = settings.GpuDataCollectionHosts?.Values.Select(ToModel).ToList() ?? new List<GpuHostSettingsModel>();

            return new GpuSettingsModel(settings.EnableGpuDataCollection, settings.DefaultGpuSSHCredentials, settings.DefaultGpuSSHPort, new System.Collections.ObjectModel.ReadOnlyCollection<GpuHostSettingsModel>(gpuDataCollectionHosts));
        }
        
        public static GpuHostSettingsModel ToModel(this GpuHostSettings settings)
        {
            return new GpuHostSettingsModel
            {
                HostName = settings.HostName,
                SshPort = settings.SshPort,
                SshCredentials = settings.SshCredentials,
                IP = settings.IP,
                Enable = settings.Enable,
            };
        }

        /// <summary>
        /// Null ConnectVia, attributes or GPU settings give null model members through the
        /// null-conditional calls.
        /// </summary>
        public static HypervisorConnectionModel ToModel(this cuHypervisorConnectionItem item) => new HypervisorConnectionModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, GetViewPresetModels(item), item.OverridePresets, item.FolderType, item.HyperObjectKey, item.HypervisorId, item.Url, item.RegionDisplayName, item.AccountName, item.RunActionUserID, item.LastChangeSet, item.eHypervisorType, item.HyperVClusterName, item.IsClusterConnection, item.ExcludedDatastores, item.ExcludedVDisks, item.ConnectVia?.ToModel(), item.HypervisorAttributes?.ToModel(), item.KeyChainId, item.GpuSettings?.ToModel());

        /// <summary>
        /// The stored int is cast back to FrameworkVersion; C# allows the cast even when the value
        /// has no named enum member.
        /// </summary>
        public static ComputerModel ToModel(this cuComputerTreeItem item) => new ComputerModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, item.sFQDN, item.bInstallMode, item.iPort, item.NetBios, item.DomainDnsName, item.eDeploymentStatus, (FrameworkVersion)item.FrameworkTypeCode, item.FrameworkVersionSP, item.FrameworkReleaseNumber, item.UserName, item.KeyChainItemKey, item.ComputerType, item.ExtensionGuid, item.Id, item.OutboundReadySqn, item.LastOutboundConnectionDate, item.MissedInEucSinceDateTimeUtc, item.AddedViaSyncByExtensionId);

        /// <summary>
        /// A null filter stays null in the model, thanks to the null-conditional calls.
        /// </summary>
        public static ObviNexCollectionRulesSettingsModel ToModel(this ObviNexCollectionRulesSettings settings) => new ObviNexCollectionRulesSettingsModel(settings.FilterSubject, settings.InclusionFilter?.ToModel(), settings.ExclusionFilter?.ToModel(), settings.CloudConnectorsInclusionFilter?.ToModel(), settings.IncludeUnassignedMachines);

        private static ObviNexCollectionFilterModel ToModel(this ObviNexCollectionFilter filter) => new ObviNexCollectionFilterModel(filter.FilterType, filter.Filter);

        public static XDBlackHoleSettingsModel ToModel(this CitrixBlackHoleSettings settings) => new XDBlackHoleSettingsModel(settings.ConnectionAttemptsInterval, settings.FailedConnectionAttemptsNumber);

        /// <summary>
        /// The gateway collection is enumerated as key-value pairs, and only each pair's Value is
        /// projected; a null collection gives a null list.
        /// </summary>
        public static HorizonUagSettingsModel ToModel(this HorizonUagSettings settings) => new HorizonUagSettingsModel(settings.Username, settings.KeyChainId, settings.Gateways?.Select(gateway => gateway.Value.ToModel()).ToList());

        /// <summary>
        /// Private helper for the UAG projection above; it copies id, name, address, port and
        /// enabled flag.
        /// </summary>
        private static HorizonGatewayModel ToModel(this HorizonGatewaySettings gateway) => new HorizonGatewayModel(gateway.Id, gateway.Name, gateway.Address, gateway.Port, gateway.Enabled);
        #endregion
    }
}
