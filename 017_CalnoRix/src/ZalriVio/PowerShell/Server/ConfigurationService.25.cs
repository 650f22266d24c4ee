/*
 * Registers new broker connections in the repository tree. One method takes a cloud customer id
 * and proxy settings, and the other takes an on-premises broker address, port and failover list.
 * Both follow the same order: check the caller, resolve the site id and keychain item, validate
 * the inputs, build a probe item to derive the connection info, reject duplicates, then open a
 * batch, obtain the root folder, add the stored item and submit. Both rely on the shared fields
 * clusterSitesComponent, keyChainFactory, treeItemUpdateDispatcher and repositoryTree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using ZalriVio.Common;
using ZalriVio.Common.Configuration.CloudConnection;
using ZalriVio.Common.Configuration.Cluster.Enums;
using ZalriVio.Common.Configuration.EventLogRepoting;
using ZalriVio.Common.Configuration.EventLogRepoting.Enums;
using ZalriVio.Common.Configuration.EventLogsReportingSplunk;
using ZalriVio.Common.Configuration.GpuMonitoring.Enums;
using ZalriVio.Common.Configuration.SharedCredentials;
using ZalriVio.Common.Configuration.StructRepository.Enums;
using ZalriVio.Common.Configuration.StructRepository.Interfaces;
using ZalriVio.Common.Configuration.TriggersToIgnore;
using ZalriVio.Common.Configuration.Users.Enums;
using ZalriVio.Common.Enums;
using ZalriVio.Common.Interfaces;
using ZalriVio.ConfigurationModels.Abstractions.Repositories;
using ZalriVio.ConfigurationModels.Dtos.CloudConnections;
using ZalriVio.ConfigurationModels.Enums;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.FoldersMetadata.Structs;
using ZalriVio.ConfigurationModels.Models.Users;
using ZalriVio.PowerShell.Aminitration;
using ZalriVio.PowerShell.AmninistrationCenter;
using ZalriVio.PowerShell.AutomationExport;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Automation;
using ZalriVio.PowerShell.Common.Configuration;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.Admin;
using ZalriVio.PowerShell.Common.Contract.Admin.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.Admin.AgentSettings.Data;
using ZalriVio.PowerShell.Common.Contract.Admin.AgentSettings.Repository;
using ZalriVio.PowerShell.Common.Contract.Admin.GpuMonitoring.Enums;
using ZalriVio.PowerShell.Common.Contract.Admin.Output;
using ZalriVio.PowerShell.Common.Contract.AdminCenter.EventLogsReportingSplunk;
using ZalriVio.PowerShell.Common.Contract.Automation;
using ZalriVio.PowerShell.Common.Contract.Automation.Export;
using ZalriVio.PowerShell.Common.Contract.Automation.Triggers;
using ZalriVio.PowerShell.Common.Contract.AutomationCenter.Exports;
using ZalriVio.PowerShell.Common.Contract.AutomationCenter.Exports.Data;
using ZalriVio.PowerShell.Common.Contract.AutomationCenter.Exports.Enums;
using ZalriVio.PowerShell.Common.Contract.AzureAds.AzureAdsConnection;
using ZalriVio.PowerShell.Common.Contract.AzureAds.AzureAdsConnection.Enums;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.Configuration;
using ZalriVio.PowerShell.Common.Contract.Configuration.AgentSettingsProfiles;
using ZalriVio.PowerShell.Common.Contract.Configuration.ExportSchedule;
using ZalriVio.PowerShell.Common.Contract.Configuration.ExportScheduleTemplates;
using ZalriVio.PowerShell.Common.Contract.Configuration.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.Configuration.OrganizationSettings.KeyValuePairs;
using ZalriVio.PowerShell.Common.Contract.Configuration.Sites;
using ZalriVio.PowerShell.Common.Contract.Configuration.Triggers;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ManagementApplication;
using ZalriVio.PowerShell.Common.Contract.EucConnection.NutanixHypervisor;
using ZalriVio.PowerShell.Common.Contract.EucConnection.VmwareCloud;
using ZalriVio.PowerShell.Common.Contract.EucConnection.VmwareHorizon;
using ZalriVio.PowerShell.Common.Contract.EucConnection.VmwareVcenter;
using ZalriVio.PowerShell.Common.Contract.EventLogReporting.AgentEventlog;
using ZalriVio.PowerShell.Common.Contract.EventLogReporting.AgentStateMonitoring;
using ZalriVio.PowerShell.Common.Contract.EventLogReporting.SystemEventlog;
using ZalriVio.PowerShell.Common.Contract.IncidentAggregation.IncidentTriggers;
using ZalriVio.PowerShell.Common.Contract.Management;
using ZalriVio.PowerShell.Common.Contract.Management.Builtin;
using ZalriVio.PowerShell.Common.Contract.Management.Builtin.Users;
using ZalriVio.PowerShell.Common.Contract.Management.Cluster;
using ZalriVio.PowerShell.Common.Contract.Management.Delegated;
using ZalriVio.PowerShell.Common.Contract.Management.Delegated.Sites;
using ZalriVio.PowerShell.Common.Contract.Management.Delegated.Views;
using ZalriVio.PowerShell.Common.Contract.Management.Delegated.Views.Types;
using ZalriVio.PowerShell.Common.Contract.SharedCredentials;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Enums;
using ZalriVio.PowerShell.Common.GpuMonitoring;
using ZalriVio.PowerShell.Common.GpuMonitoring.Records;
using ZalriVio.PowerShell.Common.Infrastructure.UM.XD;
using ZalriVio.PowerShell.Common.Infrastructure.UM.XD.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShellTriggers;
using ZalriVio.UM.Contracts.Service;
using ZalriVio.UserManagement.Contracts.Agent.Messages;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Common.IncidentAggregation.Util;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using DirectoryServicesConnectionType = ZalriVio.PowerShell.Common.Configuration.UserManagement.DirectoryServicesConnectionType;
using ScheduledAction = CalnoRix.ZalriVio.Common.IncidentAggregation.Util.ScheduledAction;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    ///  Configuration service implementation
    /// </summary>
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        #region Citrix Connections
        /// <summary>
        /// Adds a cloud-style connection whose Url is the request's customer id, and returns the
        /// new connection's ObjectGuid, which is taken from the InstanceUUID that the
        /// connection-info builder reports rather than from the request.
        /// </summary>
        public async Task<AddObviNexConnectionResponse> AddObviNexConnectionAsync(AddObviNexConnectionRequest request)
        {
            // Runs before any lookup or validation, so a rejected caller causes no keychain or
            // site access.
            ValidateCredentials();
            // An empty or null SiteName falls back to the fixed site id constant. A non-empty name
            // that matches no cluster site yields null, which is handed on to ValidateInputs.
            string siteId = string.IsNullOrEmpty(request.SiteName) ? "1827B8ED-1333-4798-AEC2-054F05EB1A98" : clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.SiteName == request.SiteName)?.SiteId;
            // Picks the first keychain item whose account equals the Credentials text. It is null
            // when no account matches.
            CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem item = keyChainFactory.GetAllItems(false).FirstOrDefault(c => c.GetAccount() == request.Credentials);
            // All validation messages are collected first and then joined with single spaces into
            // one ArgumentException, so the caller sees every problem at once.
            var result = ValidateInputs(siteId, item, request.Proxy);
            if (result.Any()) 
            {
                throw new ArgumentException(string.Join(" ", result));
            }
            // Probe item that is only fed to ValidateAndBuildXenDesktopConnectionInfo. It is never
            // added to the tree; the stored item is built separately below under the real root
            // folder.
            CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem xDSite = new CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem()
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = item.GetKey(),
                FolderType = ZalriVio.Common.Enums.XDFolderTypes.Site,
                eXDFolderTypes = ZalriVio.Common.Enums.ExtensionTypes.Extension,
                Url = request.CustomerId,
                ProxySettings = ToProxySettingsConfigElement(request.Proxy),
            };

            // Starts empty and is given to the builder, and the same instance is later assigned to
            // the stored item's ConnectVia, so anything the builder puts in it is kept with the
            // connection.
            var connectVia = new CalnoRix.Configuration.KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            // The returned info supplies the Name, InstanceUUID and PodList used for the stored
            // item. The final null argument is passed unchanged.
            var connectionInfo = ValidateAndBuildXenDesktopConnectionInfo(request.DataCollectorNames, connectVia, xDSite, item, null);
            // Runs before a batch is opened, so a duplicate is rejected without any change being
            // queued in the tree.
            ValidateIfObviNexConnectionExists(connectionInfo);

            // The batch collects tree changes until SubmitChanges. Root creation and the
            // connection add below both go into this same batch.
            BatchFolderUpdate batch = treeItemUpdateDispatcher.InitializeUpdate();
            // Yields the root folder inside the batch; its ObjectGuid becomes the parent of the
            // new connection.
            cuXDFolderTreeItem rootFolder = repositoryTree.CreateXDRoot(batch, false);

            // IsHorizonStandard is true when PodList is null or empty. For example, null gives
            // null != true, which is true, while two pods give true != true, which is false. Url
            // is copied from the probe item, so it equals the customer id.
            CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem newItem = new CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem
            {
                ParentGuid = rootFolder.ObjectGuid,
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = item.GetKey(),
                FolderType = ZalriVio.Common.Enums.XDFolderTypes.Site,
                eXDFolderTypes = ZalriVio.Common.Enums.ExtensionTypes.Extension,
                sName = connectionInfo.Name,
                Url = xDSite.Url,
                ProxySettings = ToProxySettingsConfigElement(request.Proxy),
                AccountName = item.GetAccount(),
                ConnectVia = connectVia,
                ObjectGuid = connectionInfo.InstanceUUID,
                SiteId = siteId,
                IsHorizonStandard = connectionInfo.PodList?.Any() != true
            };

            // Only queues the add inside the batch; nothing is persisted until the awaited submit.
            repositoryTree.AddNewConnection(batch, rootFolder, newItem);

            // The method completes only after this submit finishes, and only then is the
            // connection id returned.
            await treeItemUpdateDispatcher.SubmitChanges(batch, false, null, false);
            return new AddObviNexConnectionResponse { ConnectionId = newItem.ObjectGuid };
        }
        #endregion Citrix Connections

        #region Citrix Connections
        /// <summary>
        /// Adds an on-premises broker connection. Unlike the cloud variant, it validates the broker
        /// port instead of the proxy, uses the DaaS extension type, stores no proxy settings,
        /// checks for duplicates with ValidateIfConnectionExists and builds a failover list.
        /// </summary>
        public async Task<AddCitrixConnectionResponse> AddCitrixConnectionAsync(AddCitrixConnectionRequest request)
        {
            // Same ordering as the cloud variant: the caller check comes before the site and
            // keychain lookups.
            ValidateCredentials();
            // The site id is resolved exactly as in the cloud variant: the fixed constant when
            // SiteName is empty, otherwise the matching cluster site's id, or null when no site
            // matches.
            string siteId = string.IsNullOrEmpty(request.SiteName) ? "1827B8ED-1333-4798-AEC2-054F05EB1A98" : clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.SiteName == request.SiteName)?.SiteId;
            CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem item = keyChainFactory.GetAllItems(false).FirstOrDefault(c => c.GetAccount() == request.Credentials);
            // Receives the broker port in place of the proxy, and its messages are joined into one
            // exception below just as in the cloud path.
            var result = ValidateInputSites(siteId, item, request.BrokerPort);
            if (result.Any())
            {
                throw new ArgumentException(string.Join(" ", result));
            }
            // Url is the plain concatenation of address, colon and port. For example, broker
            // address "broker01" and port 80 give "broker01:80"; the stored item copies this
            // value.
            CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem xDSite = new CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem()
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = item.GetKey(),
                FolderType = ZalriVio.Common.Enums.XDFolderTypes.Site,
                eXDFolderTypes = ZalriVio.Common.Enums.ExtensionTypes.DaaS,
                Url = request.BrokerAddress + ":" + request.BrokerPort,
            };

            var connectVia = new CalnoRix.Configuration.KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            // Uses the same builder as the cloud path, and the connectVia collection is again
            // shared with the stored item.
            var connectionInfo = ValidateAndBuildXenDesktopConnectionInfo(request.DataCollectorNames, connectVia, xDSite, item, null);
            // This duplicate check runs before any batch exists, so a rejected request leaves the
            // tree unchanged.
            ValidateIfConnectionExists(connectionInfo);
            // Combines the requested failover entries with the failover names that the built
            // connection info reports.
            List<FailOverItem> failOverList = CreateFailOverItems(
                request.FailoverList,
                connectionInfo.FailOverList.Select(fail => fail.Name));
            // Checks the combined list before any tree change is queued.
            ValidateAtLeastOneFailOverInUse(failOverList);

            // Opens a fresh batch after every validation step has passed.
            BatchFolderUpdate batch = treeItemUpdateDispatcher.InitializeUpdate();
            cuXDFolderTreeItem rootFolder = repositoryTree.CreateXDRoot(batch, false);

            // Mirrors the cloud item, but has no ProxySettings and uses the DaaS extension type.
            // Name and ObjectGuid again come from the connection info.
            CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem newItem = new CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem
            {
                ParentGuid = rootFolder.ObjectGuid,
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = item.GetKey(),
                FolderType = ZalriVio.Common.Enums.XDFolderTypes.Site,
                eXDFolderTypes = ZalriVio.Common.Enums.ExtensionTypes.DaaS,
                sName = connectionInfo.Name,
                Url = xDSite.Url,
                AccountName = item.GetAccount(),
                ConnectVia = connectVia,
                ObjectGuid = connectionInfo.InstanceUUID,
                SiteId = siteId,
                IsHorizonStandard = connectionInfo.PodList?.Any() != true,
            };
            xDSite.UpdateFailOverList(failOverList);

            // Queues the add in the batch; nothing is persisted until the awaited submit.
            repositoryTree.AddNewConnection(batch, rootFolder, newItem);

            // The same submit arguments are used as in the cloud variant.
            await treeItemUpdateDispatcher.SubmitChanges(batch, false, null, false);

            // ConnectionId is the InstanceUUID reported while the connection info was built.
            return new AddCitrixConnectionResponse { ConnectionId = newItem.ObjectGuid };
        }
        #endregion Citrix Connections
    }
}
