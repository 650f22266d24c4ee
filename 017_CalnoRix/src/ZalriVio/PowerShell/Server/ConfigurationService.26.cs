/*
 * Adds a Horizon pod under an existing Horizon environment in the repository tree, and creates
 * incident triggers. The pod path checks permission and then looks up the environment, the cluster
 * site and the credential, and validates them. It then asks the Horizon connection whether the pod
 * exists, builds a connection item with failover, and writes it through an update taken from
 * treeItemUpdateDispatcher.InitializeUpdate and committed by SubmitChanges. The trigger path loads
 * public configuration, checks permission and name uniqueness, resolves scope folders, converts
 * actions and filter nodes, and validates the assembled IncidentTriggerModel before
 * triggerRepository stores it. Each operation returns the identifier of the object it created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.BI.Auditing;
using ZalriVio.BI.Auditing.Contract;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Contract.Agent;
using ZalriVio.ConfigurationModels.Converters;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.ExportRule;
using ZalriVio.ConfigurationModels.Models.GpuMonitoring;
using ZalriVio.ConfigurationModels.Models.Licensing;
using ZalriVio.ConfigurationModels.Models.Organization;
using ZalriVio.ConfigurationModels.Models.Permissions;
using ZalriVio.ConfigurationModels.Models.Permissions.PermissionAssignment;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Records;
using ZalriVio.ConfigurationModels.Records.EUCRecords;
using ZalriVio.ConfigurationModels.Records.EUCRecords.Horizon;
using ZalriVio.ConfigurationModels.Records.SharedCredentialRecord;
using ZalriVio.ConfigurationModels.Records.XenAppRecords;
 

using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.GetCloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.ListCloudConnections;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Microsoft.ConnectMicrosoftCloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Microsoft.SetMicrosoftCloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Microsoft.SetMicrosoftCloudConnectionCredentialSource;

using ZalriVio.PowerShell.Common.Contract.CloudConnection.RefreshCloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.RemoveCloudConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.GetCitrixClusterSite;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.GetCitrixClusterSites;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.GetConnectVia;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.ListCitrixClusterSites;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.RefreshCitrixCluster;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.RemoveCitrixCluster;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.RemoveCitrixClusterSite;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Cluster.SetCitrixClusterSite;
using ZalriVio.PowerShell.Common.Contract.EucConnection.GetEucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.GetEucFolders;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ListEucConnections;
using ZalriVio.PowerShell.Common.Contract.EucConnection.RemoveEucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.RemoveEucFolders;
using ZalriVio.PowerShell.Common.Contract.EucConnection.SetEucConnction;
using ZalriVio.PowerShell.Common.Contract.EucConnection.SetEucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings.GetRemoteViewerSettings;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings.SetRemoteViewerSettings;
using ZalriVio.PowerShell.Common.Contract.ExportRule.ListExportRuleRequest;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.GetExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.RemoveExportRule;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings.GetPowershellSettings;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings.SetPowershellSettings;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.CreatePermissionAssignment;
using ZalriVio.PowerShell.Common.Contract.Permissions.CreatePermissionRole;
using ZalriVio.PowerShell.Common.Contract.Permissions.GetPermission;
using ZalriVio.PowerShell.Common.Contract.Permissions.GetPermissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.RemoteAgentsModes;
using ZalriVio.PowerShell.Common.Contract.Permissions.RemovePermissionAssignment;
using ZalriVio.PowerShell.Common.Contract.Permissions.RemovePermissionRole;
using ZalriVio.PowerShell.Common.Contract.Permissions.SetPermissionChanges;
using ZalriVio.PowerShell.Common.Contract.Permissions.SetPermissionRole;
using ZalriVio.PowerShell.Common.Contract.SharedCredentials.AddSharedCredential;
using ZalriVio.PowerShell.Common.Contract.SharedCredentials.RemoveSharedCredential;
using ZalriVio.PowerShell.Common.Contract.Sites.RefreshSiteData;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.AddIncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.Triggers.AddTriggerAction;
using ZalriVio.PowerShell.Common.Contract.Triggers.EditSchedule;
using ZalriVio.PowerShell.Common.Contract.Triggers.EditTriggerRequest;
using ZalriVio.PowerShell.Common.Contract.Triggers.GetTemplateIncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.Triggers.GetTriggerLogs;
using ZalriVio.PowerShell.Common.Contract.Triggers.GetTriggerSchedule;
using ZalriVio.PowerShell.Common.Contract.Triggers.ListScheduleRequest;
using ZalriVio.PowerShell.Common.Contract.Triggers.ListTriggerLogs;
using ZalriVio.PowerShell.Common.Contract.Triggers.ListTriggerTemplatesRequest;
using ZalriVio.PowerShell.Common.Contract.Triggers.RemoveIncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.Triggers.RemoveTriggerSchedule;
using ZalriVio.PowerShell.Common.Contract.Triggers.SetActionState;
using ZalriVio.PowerShell.Common.Contract.Triggers.SetIncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.ConfigurationModels.Records.Triggers;
using ZalriVio.PowerShell.Common.Contract.Agent;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Converters;
using ZalriVio.SecuredData;
using FolderTreeSync;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.WCF;
using CalnoRix.EUCConnect.Records.Cluster;
using CalnoRix.EUCConnect.Records.Cluster.Extension;
using CalnoRix.ZalriVio.CoreComponents;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService :
        SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>,
        ICloudConnectionService,
        IPowershellService,
        IEucConnectionService,
        IOrganizationSettingsService,
        ISitesService,
        ITriggerSchedulesService,
        ITriggerTemplatesService,
        IIncidentTriggerService,
        ISharedCredentialaService,
        IExportRuleService,
        ZalriVio.PowerShell.Configuration.IConfigurationService,
        IPermissionsService,
        IBuiltInSyncService,
        IAgentSettingsService,
        IGpuMonitoringService
    {
        /// <summary>
        /// Returns the new pod connection's ObjectGuid. Throws ArgumentException when the
        /// environment is missing, the pod name already exists, site or credential validation
        /// fails, or the Horizon connection does not report the pod. All of these checks run before
        /// InitializeUpdate, so a rejected request never starts a tree update.
        /// </summary>
        public async Task<AddHorizonPodResponse> AddEucHorizonPod(AddHorizonPodRequest request)
        {
            // Runs before any lookup, so a caller without EUC manage permission never reaches the
            // environment or pod checks.
            this.CheckEucManagePermission();
            
            var horizonEnv = this.FindXenDesktopContainer(request.Id);
            
            if(horizonEnv == null) 
                throw new ArgumentException($"Horizon environment with {request.Id} ID wasn't found");
            
            // Duplicates are detected against the keys of the environment's existing children,
            // before any remote call is made.
            if(horizonEnv.Children.ContainsKey(request.PodName))
                throw new ArgumentException($"Pod with '{request.PodName}' name already exists");

            // An empty or null SiteName falls back to a fixed site identifier. Otherwise the first
            // cluster site whose Name or ShortName equals SiteName (ordinal, case-sensitive)
            // supplies SiteId. When nothing matches, clusterSiteId is null and that null goes to
            // ValidateRequestData.
            var clusterSiteId = string.IsNullOrEmpty(request.SiteName) ? "1827B8ED-1333-4798-AEC2-054F05EB1A98" : 
                this.clusterSitesComponent.ClusterSites.FirstOrDefault(cs => cs.Name.Equals(request.SiteName)||cs.ShortName.Equals(request.SiteName))?.SiteId;

            // Takes the first keychain item whose account exactly equals AccountName, or null when
            // none does. ValidateRequestData receives that result as is.
            var credentials = keyChainFactory.GetAllItems(false).FirstOrDefault(ci => ci.GetAccount().Equals(request.AccountName));

            // Every validation message is gathered and joined with single spaces into one
            // exception text, so a request with two problems reports both at once.
            var validationResult = ValidateRequestData(credentials, clusterSiteId, true, null, null);

            if(validationResult.Any())
                throw new ArgumentException(String.Join(" ",validationResult));
            
            // The new pod connection reuses the configuration of the environment's first child
            // site connection, and its Url is copied into the item below.
            var connectionRecord = (horizonEnv.GetChildren().First() as paXDSiteConnection).XDConfiguration;

            // ConnectVia, SiteId and AccountName are left unset here and filled in only after the
            // pod is confirmed to exist. LastChangeSet is stamped with the current UTC ticks.
            var siteItem = new cuXDSiteConnectionItem
            {
                ParentGuid   = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId   = credentials.GetKey(),
                FolderType   = XDFolderTypes.CitrixHorizonPod,
                eXDFolderTypes = ExtensionTypes.HorizonPerPod,
                sName        = horizonEnv.sName,
                Url          = connectionRecord.Url
            };
            
            
            // connectionData starts empty and is handed to ValidateHorizonConnection, then stored
            // as the item's ConnectVia. Whatever settings it holds after that call are the ones
            // saved.
            var connectionData = new KeyedConfigurationCollection<HypervisorConnectViaSettings>(); 
            var serviceResult  = this.ValidateHorizonConnection(request.DataCollectorNames?.ToArray(), connectionData, connectionRecord.Url, siteItem, credentials, null);
            // Pod names are compared exactly and case-sensitively. A null PodList yields null,
            // which is reported the same way as a missing pod.
            var horizonPodData = serviceResult.PodList?.FirstOrDefault(pod => pod.PodName.Equals(request.PodName));

            if(horizonPodData == null) 
                throw new ArgumentException($"Pod with '{request.PodName}' name wasn't found in Horizon connection");

            // The update record collects the new connection. Nothing is persisted until
            // SubmitChanges is awaited with this same record.
            var xdRecord = treeItemUpdateDispatcher.InitializeUpdate();
            
            siteItem.ConnectVia   = connectionData;
            siteItem.SiteId       = clusterSiteId;
            siteItem.AccountName  = credentials.GetAccount();

            // Builds the pod's connection item under the environment's ObjectGuid. It uses the
            // credential key and the requested failover list, which is null when the request gives
            // none.
            var citrixConnection = CreateConnectionItemWithFailOver(horizonPodData, siteItem, horizonEnv.ObjectGuid, request.FailoverList?.ToArray(), credentials.GetKey());

            ValidateFailOverList(citrixConnection.GetFailOverList());

            repositoryTree.AddNewConnection(xdRecord, 
                horizonEnv.TreeItemConfiguration, 
                citrixConnection);
            
            // The response id is returned only after the submission completes, so a failed submit
            // produces no id.
            await treeItemUpdateDispatcher.SubmitChanges(xdRecord, false, null, false);
            
            return new AddHorizonPodResponse {PodId = citrixConnection.ObjectGuid}; 
        }
        
        
        /// <summary>
        /// Creates a trigger with a fresh random GUID as its id and returns that id. Permission,
        /// name uniqueness and model validation all happen before the repository write.
        /// </summary>
        public async Task<AddIncidentTriggerResponse> AddIncidentTrigger(AddIncidentTriggerRequest request)
        {
            // Public configuration is loaded first, ahead of the permission and name checks and
            // all conversion steps that follow.
            EnsurePublicConfigLoaded();



            CheckConfigureIncidentTriggersPermission();
            ValidateTriggerNameUnique(request.TriggerName, null);

            var incidentType =  GetTriggerIncidentType(request);

            
            // When Scope is null or has no included folders, the scope defaults to a single folder
            // whose id is the Guid.Empty string, with null for its other two values.
            var includedFolders = request.Scope is {IncludedFolders.Count: > 0}
                ? request.Scope.IncludedFolders.Select(ResolveScopeFolder).ToList()
                : new List<TriggerScopeFolderModel>
                {
                    new (Guid.Empty.ToString(), null, null)
                };
            // Excluded folders become an empty list when Scope or ExcludedFolders is null, so the
            // model never receives null here.
            var excludedFolders = request.Scope?.ExcludedFolders?.Select(ResolveScopeFolder).ToList() ?? new List<TriggerScopeFolderModel>();
            
            
            
            var scheduleId = GetTriggerTableName(request);
            // An entity type is passed to the action conversion only when TriggerScheduleSettings
            // is present; otherwise it gets null.
            var actions = ConvertTriggerActions(request.Actions, incidentType,
                request.TriggerScheduleSettings == null ? (eEntityType?)null : TriggerMapper.ToEntityType(request.TriggerScheduleSettings.TriggerRecordType));

             
            
            var isAdvancedTrigger = request.TriggerType == IncidentTriggerType.Advanced;
            var isScheduledTrigger = request.TriggerType == IncidentTriggerType.Schedule;
            // A trigger counts as a stress trigger only when the settings block matching its own
            // type says Stress. For example, an Advanced trigger whose TriggerScheduleSettings say
            // Stress but whose AdvancedTriggerSettings do not is not a stress trigger.
            var isStressTrigger = (isAdvancedTrigger && request.AdvancedTriggerSettings?.TriggerStressRecordType == IncidentTriggerRecordType.Stress) ||
                                  (isScheduledTrigger && request.TriggerScheduleSettings?.TriggerRecordType == IncidentTriggerRecordType.Stress);
            

            // The filter XML built here is used twice: in the generated description and as the
            // stored filterNodes.
            var filterNode = TriggerFilterConverter2.BuildFilterXml(scheduleId, request.FilterNodes);
            // A supplied Description is kept as given, even an empty string. A description is
            // generated only when the request's Description is null, from the incident type,
            // filter, action display names and the three trigger flags.
            var description = request.Description ?? CalnoRix.ZalriVio.Client.IncidentTrigger.BuildDescription(incidentType, filterNode, actions.Select(action => action.TriggerActionType.GetDisplayName()),
                isAdvancedTrigger,
                isScheduledTrigger,
                isStressTrigger);

            var triggerId = Guid.NewGuid().ToString();
            
            // Only the settings block that matches TriggerType is mapped; every other block is
            // null. Created and lastModified come from two separate UtcNow reads, so they can
            // differ by a few ticks. MinTimeBetweenIncidents falls back to DefaultPollInterval
            // when null.
            var incidentTrigger = new IncidentTriggerModel(
                triggerId: triggerId,
                triggerName: request.TriggerName,
                incidentType: incidentType,
                computerDownProperties:   request.TriggerType == IncidentTriggerType.ComputerDown ? TriggerMapper.ToComputerDownSettingsModel(request.ComputerDownProperties) : null,
                sessionStateChangedProperties: request.TriggerType == IncidentTriggerType.SessionStateChanged ? TriggerMapper.ToSessionStateChangedSettingsModel(request.SessionStateChangedProperties) : null,
                triggerStressRecordSettings: request.TriggerType == IncidentTriggerType.StressRecord ? TriggerMapper.ToStressRecordTriggerSettingsModel(request.TriggerStressRecordSettings) : null,
                advancedTriggerSettings: isAdvancedTrigger ? TriggerMapper.ToAdvancedTriggerSettingsModel(request.AdvancedTriggerSettings, scheduleId) : null,
                triggerScheduleSettings: isScheduledTrigger ? TriggerMapper.ToScheduleTriggerSettingsModel(request.TriggerScheduleSettings) : null, 
                includedFolders: includedFolders, 
                excludedFolders: excludedFolders, 
                scheduleId: scheduleId, 
                created: DateTime.UtcNow, 
                lastModified: DateTime.UtcNow, 
                description: description, 
                filterNodes: filterNode, 
                filterEnabled: true,
                actions:  actions,
                timeBetweenIncidents: request.MinTimeBetweenIncidents ?? DefaultPollInterval,
                incidentScheduleId:  request.IncidentScheduleId,
                false);
            
            // Validation runs on the fully assembled model. If it throws, CreateTrigger is never
            // called.
            ValidateIncidentTrigger(incidentTrigger);
            await triggerRepository.CreateTrigger(incidentTrigger);

            return  new ()
            {
                TriggerId = incidentTrigger.TriggerId
            };
        }
    }
}
