/*
 * Implements three update operations of the configuration service: editing an existing Citrix VAD
 * site connection, editing a Horizon pod, and handing incident-trigger updates to a shared
 * builder. Both connection updates follow the same path. They check credentials, then find the
 * stored connection by GUID. Site and key-chain entries come from the request or fall back to the
 * stored values. They validate, rebuild the data-collector and failover settings, and then write
 * through a batch from treeItemUpdateDispatcher. The clusterSitesComponent, keyChainFactory and
 * treeItemUpdateDispatcher fields are the state these methods share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Contracts.Configuration;
using ZalriVio.PowerShell.Common.Contract.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.AgentSettings.GPU;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;
using ZalriVio.PowerShell.Common.Contract.EucConnection.XenDesktop;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.IncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.SharedCredentialas;
using ZalriVio.PowerShell.Common.Contract.Sites.CommonResources;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Utils;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Configuration.CitrixVAD;
using ZalriVio.PowerShell.Configuration.HorizonView;
using ZalriVio.PowerShell.Server.CalnoRix;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.OrganizationSettings;
using paCommon.Core.Sites;
using paCommon.Core.Agent;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ZalriVio.ConfigurationModels.Lib.Communication;
using ZalriVio.ConfigurationModels.Lib.ConfigurationProviders.Triggers;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.DataCollector;
using ZalriVio.PowerShell.Common.Infrastructure.Utils;
using log4net;
using CalnoRix.ZalriVio.Client.Records.AgentSettings;
using CalnoRix.ZalriVio.Client.Records.CloudConnections;
using CalnoRix.ZalriVio.Client.Records.HorizonView;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.OrganizationSettings;
using CalnoRix.ZalriVio.Client.Records.Permissions;
using CalnoRix.ZalriVio.Client.Records.SharedCredentialas;
using CalnoRix.ZalriVio.Client.Records.TriggerTemplate;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService,
        ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService,
        IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        public async Task UpdateCitrixConnectionAsync(UpdateCitrixConnectionRequest request)
        {
            ValidateCredentials();
            // Matches on the XDConfiguration ObjectGuid of each site connection; when nothing
            // matches, the null-conditional leaves siteConnection null and the next check throws.
            var siteConnection = GetSiteConnections().FirstOrDefault(x => x.XDConfiguration.ObjectGuid == request.Id)?.XDConfiguration;

            if (siteConnection == null)
            {
                throw new ArgumentException($"Citrix VAD connection with '{request.Id}' ID wasn't found");
            }
            // An empty SiteName keeps the stored SiteId. A name that matches no cluster site
            // yields null here, and that null is passed on to ValidateInputSites.
            string siteId = string.IsNullOrEmpty(request.SiteName) ? siteConnection.SiteId : clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.SiteName == request.SiteName)?.SiteId;
            // Blank Credentials keeps the key-chain entry already linked by KeyChainId. Otherwise
            // the entry is chosen by account name, ignoring case, so "Admin" and "admin" select
            // the same entry.
            KeyChainItem keyChainItem = string.IsNullOrWhiteSpace(request.Credentials) ? keyChainFactory.GetAllItems(false).FirstOrDefault(k => k.GetKey() == siteConnection.KeyChainId) : keyChainFactory.GetAllItems(false).FirstOrDefault(k => k.GetAccount().Equals(request.Credentials, StringComparison.InvariantCultureIgnoreCase));
            // All checks run before anything is changed, and every message is joined with spaces
            // into one ArgumentException.
            List<string> errorMessages = ValidateInputSites(siteId, keyChainItem, request.BrokerPort);

            if (errorMessages.Any())
            {
                throw new ArgumentException(string.Join(" ", errorMessages));
            }

            // Edits go to a clone so the stored item stays untouched. The comparison and
            // SynchronizeChanges further down need the original in its old state.
            cuXDSiteConnectionItem updatedSiteConnection = ConfigManager.CloneElement(siteConnection);
            updatedSiteConnection.KeyChainId = keyChainItem.GetKey();
            updatedSiteConnection.AccountName = keyChainItem.GetAccount();
            updatedSiteConnection.SiteId = siteId;
            // Keeps only the host part of the stored Url. For example, "broker01:80" becomes
            // "broker01", and a BrokerPort of 443 gives "broker01:443"; with no BrokerPort the Url
            // is left as stored.
            var serverAddress = siteConnection.Url.Split(':')[0];
            if (request.BrokerPort != null)
                updatedSiteConnection.Url = $"{serverAddress}:{request.BrokerPort}";

            // A missing or empty name list falls back to the keys of the stored ConnectVia, so
            // omitting names keeps the current collectors.
            var enabledDatacollectorNames = request.DataCollectorNames?.Any() == true ? request.DataCollectorNames : updatedSiteConnection.ConnectVia.Select(hypervisor => hypervisor.Key).ToList();

            // This fresh collection later replaces ConnectVia wholesale, so collectors not in
            // enabledDatacollectorNames are dropped.
            KeyedConfigurationCollection<HypervisorConnectViaSettings> hypervisorConnectViaSettings = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            //we use this function to append the selected data collectors from the user to the hypervisorConnectViaSettings
            ExtensionConnectionInfo extensionConnectionInfo = ValidateAndBuildXenDesktopConnectionInfo(enabledDatacollectorNames, hypervisorConnectViaSettings, ConfigManager.CloneElement(updatedSiteConnection), keyChainItem, null);

            // The failover list is replaced only when the request supplies entries. The allowed
            // names come from the failover candidates reported by the connection info just built.
            if (request.FailoverList?.Any() == true)
            {
                var failOverList = CreateFailOverItems(request.FailoverList, extensionConnectionInfo.FailOverList.Select(f => f.Name));
                ValidateAtLeastOneFailOverInUse(failOverList);
                updatedSiteConnection.UpdateFailOverList(failOverList);
            }

            BatchFolderUpdate batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();
            updatedSiteConnection.ConnectVia = hypervisorConnectViaSettings;
            updatedSiteConnection.LastChangeSet = DateTime.UtcNow.Ticks;

            // If the clone differs in nothing from the stored item, the method returns without
            // submitting a batch.
            if (ConfigurationAdapter<cuXDSiteConnectionItem>.GetElementUpdates(updatedSiteConnection, siteConnection).IsEmpty)
            {
                return;
            }
            // Copies the clone's values onto the stored item inside the batch, so the change takes
            // effect only when the batch is submitted.
            batchFolderUpdate.UpdateItem(siteConnection, x => x.SynchronizeChanges(updatedSiteConnection));
            // Submits with conflict checking turned off, so concurrent edits to the same item are
            // not rejected here.
            await treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, checkConflict: false);
        }

        public async Task UpdatePodAsync(UpdateHorizonPodRequest request)
        {
            ValidateCredentials();
            // The pod is looked up through FindXenDesktopSiteConnection, and a miss leads to the
            // ArgumentException below.
            var hypervisorSettings = FindXenDesktopSiteConnection(request.Id)?.XDConfiguration;

            if (hypervisorSettings == null)
            {
                throw new ArgumentException($"Pod with '{request.Id}' ID wasn't found");
            }
            // Unlike the Citrix path, a whitespace-only SiteName also counts as empty and keeps
            // the stored SiteId.
            string siteId = string.IsNullOrWhiteSpace(request.SiteName) ? hypervisorSettings.SiteId : clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.SiteName == request.SiteName)?.SiteId;
            KeyChainItem keyChainItem = string.IsNullOrWhiteSpace(request.Credentials) ? keyChainFactory.GetAllItems(false).FirstOrDefault(k => k.GetKey() == hypervisorSettings.KeyChainId) : keyChainFactory.GetAllItems(false).FirstOrDefault(k => k.GetAccount().Equals(request.Credentials, StringComparison.InvariantCultureIgnoreCase));
            List<string> errorMessages = ValidateRequestData(keyChainItem, siteId, true, null, null);

            if (errorMessages.Any())
            {
                throw new ArgumentException(string.Join(" ", errorMessages));
            }

            // Any non-null DataCollectorNames, even an empty one, starts from a new collection. A
            // null list reuses the stored ConnectVia instance itself.
            KeyedConfigurationCollection<HypervisorConnectViaSettings> hypervisorConnectViaSettings = request.DataCollectorNames != null ? new KeyedConfigurationCollection<HypervisorConnectViaSettings>() : hypervisorSettings.ConnectVia;
            // Without requested names, the names are taken from the stored ConnectVia values; an
            // empty requested list gives an empty name list here, not a fallback.
            var enabledDatacollectorNames = (request.DataCollectorNames != null) ? request.DataCollectorNames.ToList() : hypervisorSettings.ConnectVia.Values.Select(x => x.Name).ToList();

            ExtensionConnectionInfo extensionConnectionInfo = ValidateConnection(enabledDatacollectorNames.ToArray(), hypervisorConnectViaSettings, hypervisorSettings.Url,
                hypervisorSettings, keyChainItem, null);
            List<FailOverItem> failoverList = new List<FailOverItem>();
            // Requested failovers are used only when the connection reports failover candidates
            // and the request lists some; in every other case the stored failover list is kept.
            if (extensionConnectionInfo.FailOverList?.Any() == true && request.FailoverList?.Any() == true)
            {
                failoverList = CreateFailOverItems(request.FailoverList, extensionConnectionInfo.FailOverList.Select(f => f.Name));
            }
            else
            {
                failoverList = hypervisorSettings.GetFailOverList();
            }
            // This check runs on both branches, so even the kept stored list must have at least
            // one failover in use.
            ValidateAtLeastOneFailOverInUse(failoverList);
            BatchFolderUpdate batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();

            // UpdateConnection writes the new site, key, collectors and failovers into the batch;
            // keyChainItem is dereferenced here only after validation has passed.
            UpdateConnection(hypervisorSettings, failoverList, hypervisorConnectViaSettings, siteId, keyChainItem.GetKey(), batchFolderUpdate);

            await treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, checkConflict: false);
        }

        public async Task UpdateIncidentTriggerAsync(Guid id, UpdateIncidentTriggerRequest requestDto)
        {
            // All work, including lookup and validation, happens in
            // BuildIncidentTriggerUpdateAsync; this method only awaits it.
            await BuildIncidentTriggerUpdateAsync(id, requestDto);
        }
    }
}
