/*
 * Copies model objects back onto existing configuration tree items, updating each item in place.
 * The copy methods build in layers. InitBasicProperties sets the identity and placement fields,
 * and InitFolderProperties adds the override flag and view presets. Each connection copier first
 * calls its folder copier and then sets its own fields. Keyed collections are merged with
 * ChangesetMerger.SyncFromDictionary, using a dictionary built from the model list on one model
 * field. Single nested settings objects go through ModelExtensions.UpdateOrCreate. In both cases
 * the returned object is assigned back to the property rather than assumed to be the instance
 * passed in.
 */
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal static partial class ModelMapping
    {
        /// <summary>
        /// Sets the eight fields shared by every tree item. Both the item and the model are
        /// dereferenced without checks.
        /// </summary>
        private static void InitBasicProperties(this cuTreeItem treeItem, BasicTreeItemModel model)
        {
            treeItem.ParentGuid = model.ParentGuid;
            treeItem.sName = model.Name;
            treeItem.Description = model.Description;
            treeItem.ObjectGuid = model.ObjectGuid;
            treeItem.ExcludeFromMonitor = model.ExcludeFromMonitor;
            treeItem.SiteId = model.SiteId;
            treeItem.Weight = model.Weight;
            treeItem.PreferredWeight = model.PreferredWeight;
        }

        /// <summary>
        /// Basic fields come first, then OverridePresets, then the preset merge. InitViewPresets
        /// may clear PresetName, so it runs last.
        /// </summary>
        private static void InitFolderProperties(this cuFolderTreeItem treeItem, BasicFolderModel model)
        {
            treeItem.InitBasicProperties(model);
            treeItem.OverridePresets = model.OverridePresets;
            InitViewPresets(treeItem, model);
        }

        /// <summary>
        /// An AWS folder is a plain folder plus its FolderType.
        /// </summary>
        public static void CopyAwsFolder(this cuAwsFolderTreeItem treeItem, AwsFolderModel model)
        {
            treeItem.InitFolderProperties(model);
            treeItem.FolderType = model.FolderType;
        }

        /// <summary>
        /// Reuses CopyAwsFolder, so the basic, folder and FolderType fields are set before the
        /// connection-specific ones.
        /// </summary>
        public static void CopyAwsConnection(this cuAwsConnectionTreeItem treeItem, AwsConnectionModel model)
        {
            treeItem.CopyAwsFolder(model);
            treeItem.RegionDisplayName = model.RegionDisplayName;
            treeItem.ServiceUrl = model.ServiceUrl;
            treeItem.AccessKey = model.AccessKey;
            treeItem.RegionIndex = model.RegionIndex;
            treeItem.AccountName = model.AccountName;
            treeItem.RunActionUserID = model.RunActionUserId;
            treeItem.LastChangeSet = model.LastChangeSet;
            // Merges data collectors keyed by ObjectGuid. Duplicate GUIDs in the model make
            // ToDictionary throw, and the item is left partly updated because earlier fields are
            // already written.
            treeItem.ConnectVia = treeItem.ConnectVia.ToSettingsCollection(model.DataCollectors);
            treeItem.KeyChainId = model.KeyChainId;
            treeItem.AwsConnectionType = model.AwsConnectionType;
        }

        /// <summary>
        /// Unlike the AWS and hypervisor connections, this does not delegate to a folder copier; it
        /// calls InitFolderProperties directly and sets FolderType itself.
        /// </summary>
        public static void CopyAzureConnection(this cuAzureConnectionTreeItem treeItem, AzureConnectionModel model)
        {
            treeItem.InitFolderProperties(model);
            treeItem.FolderType = model.FolderType;
            treeItem.ServiceUrl = model.ServiceUrl;
            treeItem.AccessKey = model.AccessKey;
            treeItem.AccountName = model.AccountName;
            treeItem.SubscriptionOriginalName = model.SubscriptionOriginalName;
            treeItem.RunActionUserID = model.RunActionUserId;
            treeItem.SubscriptionId = model.SubscriptionId;
            treeItem.LastChangeSet = model.LastChangeSet;
            // The existing proxy element is passed in so UpdateOrCreate can work from it, and
            // whatever it returns replaces the property.
            treeItem.ProxySettings = treeItem.ProxySettings.ContainerFromModelMap(model.ProxySettings);
            treeItem.ConnectVia = treeItem.ConnectVia.ToSettingsCollection(model.DataCollectors);
            treeItem.KeyChainId = model.KeyChainId;
            // The key chain ids are keyed by the id string itself, so the same id twice in the
            // model makes ToDictionary throw.
            treeItem.KeyChainIds = treeItem.KeyChainIds.ToSettingsCollection(model.KeyChainIds);
            treeItem.IsAvdCollectionDisabled = model.IsAvdCollectionDisabled;
            treeItem.AzureConnectionType = model.AzureConnectionType;
            // If UpdateOrCreate returns null for folder sync or collecting rules, a default
            // settings object is stored instead, so these two properties are not left null.
            treeItem.FolderSyncSettings = treeItem.FolderSyncSettings.ContainerFromModelMap(model.FolderSyncSettings);
            treeItem.CollectingRulesSettings = treeItem.CollectingRulesSettings.ContainerFromModelMap(model.CollectingRulesSettings);
            treeItem.IdentityType = model.IdentityType;
        }

        /// <summary>
        /// A plain folder needs only the shared basic and folder fields.
        /// </summary>
        public static void CopyFolder(this cuFolderTreeItem treeItem, FolderModel model)
        {
            treeItem.InitFolderProperties(model);
        }

        /// <summary>
        /// Adds the folder type and the hypervisor key and id on top of the folder fields;
        /// CopyHypervisorConnection builds on this.
        /// </summary>
        public static void CopyHypervisorFolder(this cuHyperFolderTreeItem treeItem, HypervisorFolderModel model)
        {
            treeItem.InitFolderProperties(model);
            treeItem.FolderType = model.FolderType;
            treeItem.HyperObjectKey = model.HyperObjectKey;
            treeItem.HypervisorId = model.HypervisorId;
        }

        /// <summary>
        /// Delegates to CopyHypervisorFolder first, then writes the connection, cluster, exclusion
        /// and credential fields.
        /// </summary>
        public static void CopyHypervisorConnection(this cuHypervisorConnectionItem treeItem, HypervisorConnectionModel model)
        {
            treeItem.CopyHypervisorFolder(model);
            treeItem.Url = model.Url;
            treeItem.RegionDisplayName = model.RegionDisplayName;
            treeItem.AccountName = model.AccountName;
            treeItem.RunActionUserID = model.RunActionUserId;
            treeItem.LastChangeSet = model.LastChangeSet;
            treeItem.eHypervisorType = model.HypervisorType;
            treeItem.HyperVClusterName = model.HypervisorClusterName;
            treeItem.IsClusterConnection = model.IsClusterConnection;
            treeItem.ExcludedDatastores = model.ExcludedDatastores;
            treeItem.ExcludedVDisks = model.ExcludedVDisks;
            treeItem.ConnectVia = treeItem.ConnectVia.ToSettingsCollection(model.DataCollectors);
            treeItem.HypervisorAttributes = treeItem.HypervisorAttributes.ContainerFromModelMap(model.HypervisorAttributes);
            treeItem.KeyChainId = model.KeyChainId;
            // GPU settings are rebuilt from scratch rather than merged, so any host not in the
            // model disappears. A null model gives a default object, so GpuSettings is never null
            // after this call.
            treeItem.GpuSettings = model.GpuSettings?.ToGpuConfigurationSettings() ?? new GpuConfigurationSettings();
        }

        public static GpuConfigurationSettings ToGpuConfigurationSettings(this GpuSettingsModel model)
        {
            // A null model yields default settings instead of throwing. Because this is an
            // extension method, it can be called on a null reference.
            if (model == null)
            {
                return new GpuConfigurationSettings();
            }

            // A new host collection is created on each call, so no previous hosts survive.
            var settings = new GpuConfigurationSettings
            {
                EnableGpuDataCollection = model.EnableGpuDataCollection,
                DefaultGpuSSHCredentials = model.DefaultGpuSSHCredentials,
                DefaultGpuSSHPort = model.DefaultGpuSSHPort,
                GpuDataCollectionHosts = new KeyedConfigurationCollection<GpuHostSettings>()
            };

            // The model's host collection must not be null, or the foreach throws.
            // ToGpuSettingsModel always supplies at least an empty list.
            foreach (var host in model.GpuDataCollectionHosts)
            {
                settings.GpuDataCollectionHosts.Add(host.ToGpuHostSettings());
            }

            return settings;
        }

        /// <summary>
        /// A null host model produces a default host instead of throwing.
        /// </summary>
        public static GpuHostSettings ToGpuHostSettings(this GpuHostSettingsModel model)
        {
            if (model == null)
            {
                return new GpuHostSettings();
            }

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
        /// Linux DC folders also carry LastChangeSet at folder level, which the connection copier
        /// inherits through CopyLinuxDCFolder.
        /// </summary>
        public static void CopyLinuxDCFolder(this cuLinuxDCFolderTreeItem treeItem, LinuxDCFolderModel model)
        {
            treeItem.InitFolderProperties(model);
            treeItem.FolderType = model.FolderType;
            treeItem.LastChangeSet = model.LastChangeSet;
        }

        /// <summary>
        /// Sets the folder fields first, then the user name, key chain id and data collectors,
        /// merged by ObjectGuid.
        /// </summary>
        public static void CopyLinuxDCConnection(this cuLinuxDCConnectionTreeItem treeItem, LinuxDCConnectionModel model)
        {
            treeItem.CopyLinuxDCFolder(model);
            treeItem.UserName = model.UserName;
            treeItem.KeyChainId = model.KeyChainId;
            treeItem.ConnectVia = treeItem.ConnectVia.ToSettingsCollection(model.DataCollectors);
        }

        /// <summary>
        /// Adds FolderType and LastChangeSet on top of the shared folder fields.
        /// </summary>
        public static void CopyNetScalerFolder(this cuNetScalerFolderTreeItem treeItem, NetScalerFolderModel model)
        {
            treeItem.InitFolderProperties(model);
            treeItem.FolderType = model.FolderType;
            treeItem.LastChangeSet = model.LastChangeSet;
        }

        /// <summary>
        /// Folder fields first, then the addresses, protocol and credentials, with data collectors
        /// merged by ObjectGuid.
        /// </summary>
        public static void CopyNetScalerConnection(this cuNetScalerConnectionTreeItem treeItem, NetScalerConnectionModel model)
        {
            treeItem.CopyNetScalerFolder(model);
            treeItem.ServiceIP = model.ServiceIP;
            treeItem.ManagementIP = model.ManagementIP;
            treeItem.Protocol = model.Protocol;
            treeItem.UserName = model.UserName;
            treeItem.RunActionUserID = model.RunActionUserId;
            treeItem.ConnectVia = treeItem.ConnectVia.ToSettingsCollection(model.DataCollectors);
            treeItem.KeyChainId = model.KeyChainId;
        }

        /// <summary>
        /// RDP connections only get the basic fields; they have no folder properties or view
        /// presets.
        /// </summary>
        public static void CopyRdpConnection(this cuRDPConnectionTreeItem treeItem, RdpConnectionModel model)
        {
            treeItem.InitBasicProperties(model);
        }

        /// <summary>
        /// An XD folder adds only its FolderType to the shared folder fields.
        /// </summary>
        public static void CopyXDFolder(this cuXDFolderTreeItem treeItem, XDFolderModel model)
        {
            treeItem.InitFolderProperties(model);
            treeItem.FolderType = model.FolderType;
        }

        /// <summary>
        /// The most nested copier: folder fields first, then the scalar fields, then keyed and
        /// container merges for collectors, failovers and each settings block.
        /// </summary>
        public static void CopyXDSiteConnection(this cuXDSiteConnectionItem treeItem, XDSiteConnectionModel model)
        {
            treeItem.CopyXDFolder(model);
            treeItem.Url = model.Url;
            treeItem.AccountName = model.AccountName;
            treeItem.RunActionUserID = model.RunActionUserId;
            treeItem.LastChangeSet = model.LastChangeSet;
            treeItem.eXDFolderTypes = model.XDFolderType;
            treeItem.ConnectVia = treeItem.ConnectVia.ToSettingsCollection(model.DataCollectors);
            treeItem.XenDesktopAttributes = treeItem.XenDesktopAttributes.ContainerFromModelMap(model.XenDesktopAttributes);
            // Failover entries are merged keyed by their DNS name, so two entries with the same
            // name in the model make ToDictionary throw.
            treeItem.FailOverList = treeItem.FailOverList.ToSettingsCollection(model.Failovers);
            treeItem.KeyChainId = model.KeyChainId;
            treeItem.IsHorizonStandard = model.IsHorizonStandard;
            treeItem.ProxySettings = treeItem.ProxySettings.ContainerFromModelMap(model.ProxySettings);
            treeItem.FolderSyncSettings = treeItem.FolderSyncSettings.ContainerFromModelMap(model.FolderSyncSettings);
            treeItem.ObviNexCollectionRules = treeItem.ObviNexCollectionRules.ContainerFromModelMap(model.ObviNexCollectionRules);
            treeItem.BlackHoleSettings = treeItem.BlackHoleSettings.ContainerFromModelMap(model.BlackHoleSettings);
            treeItem.HorizonUagSettings = treeItem.HorizonUagSettings.ContainerFromModelMap(model.HorizonUagSettings);
        }

        /// <summary>
        /// Computers take only the basic fields, with no folder or preset handling.
        /// </summary>
        public static void CopyComputer(this cuComputerTreeItem treeItem, ComputerModel model)
        {
            treeItem.InitBasicProperties(model);
            treeItem.sFQDN = model.Fqdn;
            treeItem.bInstallMode = model.InstallMode;
            treeItem.iPort = model.Port;
            treeItem.NetBios = model.NetBios;
            treeItem.DomainDnsName = model.DomainDnsName;
            // These casts are the reverse of those in ToComputerModel and work by underlying
            // value. FrameworkVersion is stored back as an integer code.
            treeItem.eDeploymentStatus = (MachineDeploymentStatus)model.DeploymentStatus;
            treeItem.FrameworkTypeCode = (int)model.FrameworkVersion;
            treeItem.FrameworkVersionSP = model.FrameworkVersionSP;
            treeItem.FrameworkReleaseNumber = model.FrameworkReleaseNumber;
            treeItem.UserName = model.UserName;
            treeItem.KeyChainItemKey = model.KeyChainItemKey;
            treeItem.ComputerType = (ComputerType)model.ComputerType;
            treeItem.ExtensionGuid = model.ExtensionGuid;
            treeItem.Id = model.Id;
            treeItem.OutboundReadySqn = model.OutboundReadySqn;
            treeItem.LastOutboundConnectionDate = model.LastOutboundConnectionDate;
            treeItem.MissedInEucSinceDateTimeUtc = model.MissedInEucSinceDateTimeUtc;
            treeItem.AddedViaSyncByExtensionId = model.AddedViaSyncByExtensionId;
        }

        /// <summary>
        /// ProxyType and AuthenticationScheme are stored as int, so the model enums and the stored
        /// codes must share numeric values.
        /// </summary>
        private static ProxySettingsConfigElement ContainerFromModelMap(
            this ProxySettingsConfigElement syncCollection, ProxySettingsModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.Key = val.Key;
                c.ResourceId = val.ResourceId;
                c.ProxyType = (int)val.ProxyType;
                c.ProxyAddress = val.ProxyAddress;
                c.ProxyPort = val.ProxyPort;
                c.RequiresAuthentication = val.RequiresAuthentication;
                c.AuthenticationScheme = (int)val.AuthenticationScheme;
                c.CredentialsKey = val.CredentialsKey;
                c.UserName = val.UserName;
                c.Domain = val.Domain;
            });

        /// <summary>
        /// Writes the model onto the existing element, through the same mapping as above.
        /// </summary>
        internal static void FillFromModel(this ProxySettingsConfigElement element, ProxySettingsModel model)
            => element.ContainerFromModelMap(model);

        /// <summary>
        /// Merges view presets by view name instead of replacing them. Example: the item has
        /// Computers and Sessions, and the model has Sessions and Apps. Apps is added, Computers is
        /// removed and PresetName is cleared, and Sessions is updated. A null model list clears
        /// both the presets and PresetName.
        /// </summary>
        private static void InitViewPresets(cuFolderTreeItem treeItem, BasicFolderModel model)
        {
            if (model.ViewPresets == null)
            {
                treeItem.ViewPresets = null;
                treeItem.PresetName = null;
                return;
            }

            if (treeItem.ViewPresets == null)
            {
                // The collection is created on first use so that SetViewPreset and Remove have
                // something to act on.
                treeItem.ViewPresets = new KeyedConfigurationCollection<CalnoRix.ZalriVio.Client.ViewPresetName>();
            }

            // Keyed by ViewName, so duplicate view names in the model make ToDictionary throw
            // before anything is changed.
            var mVPresets = model.ViewPresets.ToDictionary(x => x.ViewName, x => x);

            var oldVPresetKeys = treeItem.GetRawViewPresets().Keys;

            // The three sets are disjoint: keys only in the model, keys only on the item, and keys
            // on both.
            var vPresetsToAdd = mVPresets.Keys.Except(oldVPresetKeys);
            var vPresetsToRemove = oldVPresetKeys.Except(mVPresets.Keys);
            var vPresetsToUpdate = oldVPresetKeys.Intersect(mVPresets.Keys);

            foreach (var vPresetAdd in vPresetsToAdd)
            {
                treeItem.SetViewPreset(vPresetAdd, mVPresets[vPresetAdd].PresetName);
            }

            foreach (var vPresetRemove in vPresetsToRemove)
            {
                treeItem.ViewPresets.Remove(vPresetRemove);

                // PresetName is cleared together with the "Computers" entry only; removing any
                // other view leaves it as it is.
                if (vPresetRemove == "Computers")
                {
                    treeItem.PresetName = null;
                }
            }

            // Keys present on both sides are written through the same SetViewPreset call used for
            // additions.
            foreach (var vPresetUpdate in vPresetsToUpdate)
            {
                treeItem.SetViewPreset(vPresetUpdate, mVPresets[vPresetUpdate].PresetName);
            }
        }

        /// <summary>
        /// Data collectors are matched on ObjectGuid. A null model list passes a null dictionary on
        /// to SyncFromDictionary. The flags are cast back by numeric value.
        /// </summary>
        private static KeyedConfigurationCollection<HypervisorConnectViaSettings> ToSettingsCollection(
            this KeyedConfigurationCollection<HypervisorConnectViaSettings> syncCollection,
            IReadOnlyCollection<DataCollectorSettingsModel> values)
            => ChangesetMerger.SyncFromDictionary(syncCollection, values?.ToDictionary(x => x.ObjectGuid), (c, k, v) =>
            {
                c.ObjectGuid = v.ObjectGuid;
                c.DisplayName = v.DisplayName;
                c.OptionsFlags = (HypervisorConnectViaOptions)v.Flags;
                c.Priority = v.Priority;
            });

        /// <summary>
        /// Exclusions are merged by folder path inside the container callback, and the remaining
        /// fields are copied directly. A null result falls back to new default settings.
        /// </summary>
        private static FolderSyncSettings ContainerFromModelMap(this FolderSyncSettings syncCollection, FolderSyncSettingsModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.Exclusions = c.Exclusions.ToSettingsCollection(val.Exclusions);

                c.DnsMappings = val.DnsMappings;
                c.SiteMappings = val.SiteMappings;
                c.FolderMappings = val.FolderMappings;
                c.Enabled = val.Enabled;
                c.JobInterval = val.JobInterval;
                c.IncludeExistingComputers = val.IncludeExistingComputers;
                c.LastSyncDateTime = val.LastSyncDateTime;
                c.DeleteWhenNotAvailableMoreThan = val.DeleteWhenNotAvailableMoreThan;
            }) ?? new FolderSyncSettings();

        /// <summary>
        /// Exclusions are keyed by FolderPath, so the same path twice in the model makes
        /// ToDictionary throw.
        /// </summary>
        private static KeyedConfigurationCollection<FolderSyncExclusion> ToSettingsCollection(
            this KeyedConfigurationCollection<FolderSyncExclusion> syncCollection,
            IReadOnlyCollection<FolderSyncExclusionModel> values)
            => ChangesetMerger.SyncFromDictionary(syncCollection, values?.ToDictionary(x => x.FolderPath), CopyFolderSyncExclusion);

        /// <summary>
        /// Regions and both resource-group lists are merged key by key, while the two scalar
        /// filters are copied. A null result falls back to default settings.
        /// </summary>
        private static AzureCollectingRulesSettings ContainerFromModelMap(this AzureCollectingRulesSettings syncCollection, AzureCollectingRulesSettingsModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.Regions = c.Regions.ToSettingsCollection(val.Regions);

                c.SelectedAllRegions = val.SelectedAllRegions;
                c.WildcardFilter = val.WildcardFilter;

                c.IncludedResourceGroups = c.IncludedResourceGroups.ToSettingsCollection(val.IncludedResourceGroups);

                c.ExcludedResourceGroups = c.ExcludedResourceGroups.ToSettingsCollection(val.ExcludedResourceGroups);
            }) ?? new AzureCollectingRulesSettings();

        /// <summary>
        /// Regions are keyed by Name, and CopyAzureRegion fills each target.
        /// </summary>
        private static KeyedConfigurationCollection<AzureCollectingRulesRegion> ToSettingsCollection(
            this KeyedConfigurationCollection<AzureCollectingRulesRegion> syncCollection,
            IReadOnlyCollection<AzureCollectingRulesRegionModel> values)
            => ChangesetMerger.SyncFromDictionary(syncCollection, values?.ToDictionary(x => x.Name), CopyAzureRegion);

        /// <summary>
        /// Resource-group paths are keyed by FolderPath and serve both the included and the
        /// excluded lists.
        /// </summary>
        private static KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> ToSettingsCollection(
            this KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> syncCollection,
            IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> values)
            => ChangesetMerger.SyncFromDictionary(syncCollection, values?.ToDictionary(x => x.FolderPath), CopyResourceGroupPath);

        /// <summary>
        /// Each key chain id string is both its own key and the value written to the element.
        /// </summary>
        private static KeyedConfigurationCollection<AzureKeyChainIdItem> ToSettingsCollection(
            this KeyedConfigurationCollection<AzureKeyChainIdItem> syncCollection,
            IReadOnlyCollection<string> values)
            => ChangesetMerger.SyncFromDictionary(syncCollection, values?.ToDictionary(x => x), (c, k, v) =>
            {
                c.KeyChainId = v;
            });

        /// <summary>
        /// Copies the four limits. There is no default fallback here, so the result is stored as
        /// UpdateOrCreate returns it.
        /// </summary>
        private static cuHypervisorAttributes ContainerFromModelMap(this cuHypervisorAttributes syncCollection, HypervisorAttributesModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.MaxHostCount = val.MaxHostCount;
                c.MaxTotalHostSockets = val.MaxTotalHostSockets;
                c.MaxTotalVMCount = val.MaxTotalVMCount;
                c.MaxManagedVMCount = val.MaxManagedVMCount;
            });

        /// <summary>
        /// Failovers are keyed by Dns. The Dns field is also rewritten from the model value on each
        /// entry.
        /// </summary>
        private static KeyedConfigurationCollection<FailOverItem> ToSettingsCollection(
            this KeyedConfigurationCollection<FailOverItem> syncCollection,
            IReadOnlyCollection<FailoverItemModel> values)
            => ChangesetMerger.SyncFromDictionary(syncCollection, values?.ToDictionary(x => x.Dns), (c, k, v) =>
            {
                c.DNS = v.Dns;
                c.IsUse = v.IsUse;
                c.Order = v.Order;
            });

        /// <summary>
        /// Each of the three filters is merged through the filter overload below, so an existing
        /// filter object is passed in rather than rebuilt here.
        /// </summary>
        private static ObviNexCollectionRulesSettings ContainerFromModelMap(
            this ObviNexCollectionRulesSettings syncCollection, ObviNexCollectionRulesSettingsModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.FilterSubject = val.FilterSubject;
                c.InclusionFilter = c.InclusionFilter.ContainerFromModelMap(val.InclusionFilter);
                c.ExclusionFilter = c.ExclusionFilter.ContainerFromModelMap(val.ExclusionFilter);
                c.CloudConnectorsInclusionFilter = c.CloudConnectorsInclusionFilter.ContainerFromModelMap(val.CloudConnectorsInclusionFilter);
                c.IncludeUnassignedMachines = val.IncludeUnassignedMachines;
            });

        /// <summary>
        /// Copies the filter type and text onto the existing or returned filter.
        /// </summary>
        private static ObviNexCollectionFilter ContainerFromModelMap(
            this ObviNexCollectionFilter syncCollection,ObviNexCollectionFilterModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.FilterType = val.FilterType;
                c.Filter = val.Filter;
            });

        /// <summary>
        /// Copies the two connection-attempt settings.
        /// </summary>
        private static CitrixBlackHoleSettings ContainerFromModelMap(
            this CitrixBlackHoleSettings syncCollection, XDBlackHoleSettingsModel model)
            => ModelExtensions.UpdateOrCreate(syncCollection, model, (c, val) =>
            {
                c.ConnectionAttemptsInterval = val.ConnectionAttemptsInterval;
                c.FailedConnectionAttemptsNumber = val.FailedConnectionAttemptsNumber;
            });

        private static HorizonUagSettings ContainerFromModelMap(
            this HorizonUagSettings syncCollection, HorizonUagSettingsModel model)
            => ModelExtensions.UpdateOrCreate(
                syncCollection,
                model,
                (c, val) =>
                {
                    c.Username = val.Username;
                    c.KeyChainId = val.KeyChainId;
                    // Gateways are keyed by each model's GetKey(), and all five fields are copied
                    // onto the matched element.
                    c.Gateways = ChangesetMerger.SyncFromDictionary(c.Gateways,
                        val.Gateways?.ToDictionary(x => x.GetKey()), (c1, k, v) =>
                        {
                            c1.Id = v.Id;
                            c1.Name = v.Name;
                            c1.Address = v.Address;
                            c1.Port = v.Port;
                            c1.Enabled = v.Enabled;
                        });
                });

        /// <summary>
        /// Copier passed to SyncFromDictionary for exclusions. It writes the path that also serves
        /// as the dictionary key.
        /// </summary>
        internal static void CopyFolderSyncExclusion(FolderSyncExclusion target, string key, FolderSyncExclusionModel model)
        {
            target.FolderPath = model.FolderPath;
        }

        /// <summary>
        /// Copier for regions; it writes the name that also serves as the dictionary key.
        /// </summary>
        internal static void CopyAzureRegion(AzureCollectingRulesRegion target, string key, AzureCollectingRulesRegionModel model)
        {
            target.Name = model.Name;
        }

        /// <summary>
        /// Copier for resource-group paths; it writes the path that also serves as the dictionary
        /// key.
        /// </summary>
        internal static void CopyResourceGroupPath(AzureCollectingRulesExcludedResourceGroupPath target, string key, AzureCollectingRulesExcludedResourceGroupPathModel model)
        {
            target.FolderPath = model.FolderPath;
        }
    }
}
