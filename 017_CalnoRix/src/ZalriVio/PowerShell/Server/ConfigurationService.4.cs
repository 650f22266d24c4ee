/*
 * Handles sites, ObviNex connections, cloud-connection and proxy settings, and trigger schedules
 * for the configuration service. Each write path checks its input first and throws
 * ArgumentException or InvalidOperationException before anything is stored. Site requests are
 * mapped with TriggersDataMapper and passed to clusterSitesComponent. ObviNex connections are
 * stored as paXDSiteConnection records under the repository tree's root folder. Schedules live in
 * triggerRepository, which keeps built-in and custom schedules in separate lists; lookups search
 * both by name, and update and delete search the built-in list first.
 */
using ZalriVio.Common;
using ZalriVio.Common.Contract.CloudConnection.Data;
using ZalriVio.Common.Contract.CloudConnection.GetCloudConnectionOrganization;
using ZalriVio.Common.Models.SplunkSettings;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.BuiltInSync;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.ExportRule;
using ZalriVio.ConfigurationModels.Models.IncidentRuleTemplate;
using ZalriVio.ConfigurationModels.Models.IncidentRuleTrigger;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedCredential;
using ZalriVio.ConfigurationModels.Models.SplunkSettings;
using ZalriVio.ConfigurationModels.Models.UserPermission;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.Triggers.ExportRules;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.TriggerTemplates.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Triggers.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Triggers.StartImpactAnalysis;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using Newtonsoft.Json;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Cloud;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.ExportRule;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.IncidentsSystem;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Triggers.Incidents;
using CalnoRix.ZalriVio.Triggers.Templates;
using CalnoRix.ZalriVio.Triggers.Triggers;
using CalnoRix.ZalriVio.VM;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService :
        SecuredBasePowerShellService<Configuration.IConfigurationService>,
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
        Configuration.IConfigurationService,
        IPermissionsService,
        IBuiltInSyncService,
        IAgentSettingsService,
        IGpuMonitoringService
    {
        #region Sites CRUD
        public async Task<AddSiteResponse> AddSite(AddSiteRequest request)
        {
            // The name check covers every existing site and uses string.Equals, which is ordinal
            // and case-sensitive, so "SiteA" and "sitea" can both exist.
            if (clusterSitesComponent.ClusterSites.Any(o => o.SiteName.Equals(request.Site.Name)))
                throw new ArgumentException("Site with '" + request.Site.Name + "' name already exists");

            // This runs before mapping and before AddClusterSite, so a rejected global flag leaves
            // nothing written.
            ValidateGlobalSiteMode(request.Site.IsGlobal);

            CalnoRix.ZalriVio.CoreComponents.Data.ClusterSite site = TriggersDataMapper.SDG(request.Site);
            // The mapped ClusterSite is not passed as an object. Its fields are passed one by one,
            // so any new site field must be added to this argument list as well.
            clusterSitesComponent.AddClusterSite(site.SiteName, site.Description, site.ExtensionKey,
                site.ExtensionSession, site.GarvoRaAddress, site.ZalriVioAdminUser,
                site.ZalriVioAdminPass, site.ScriptAgents, site.ScriptPoolSize, site.SymLimitSoft, site.SymLimitHard,
                site.IsMaster, site.IsGlobal, site.AgentRegistrationStartDate, site.AgentRegistrationExpiredDate);

            return new AddSiteResponse();
        }

        /// <summary>
        /// Rejects a name held by a different site. The site's own Id is excluded, so saving a site
        /// without renaming it passes the check.
        /// </summary>
        public async Task<UpdateSiteResponse> UpdateSite(UpdateSiteRequest request)
        {
            if (clusterSitesComponent.ClusterSites.Any(o => o.Id != request.Site.Id && o.SiteName.Equals(request.Site.Name)))
                throw new ArgumentException("Site with '" + request.Site.Name + "' name already exists");

            ValidateGlobalSiteMode(request.Site.IsGlobal);

            CalnoRix.ZalriVio.CoreComponents.Data.ClusterSite site = TriggersDataMapper.SDG(request.Site);
            // The mapped site replaces the stored one; the false argument is passed through
            // unchanged.
            clusterSitesComponent.UpdateClusterSite(site, false);
            return new UpdateSiteResponse();
        }

        /// <summary>
        /// The id goes straight to the component; no existence check is made here.
        /// </summary>
        public async Task RemoveSite(string siteId)
        {
            clusterSitesComponent.DeleteClusterSite(siteId);
        }
        #endregion

        /// <summary>
        /// Same rule as in UpdateSite: a name clashes only with a site that has a different Id,
        /// compared ordinally and case-sensitively.
        /// </summary>
        private void ValidateSiteNameUnique(ClusterSiteModel site)
        {
            if (clusterSitesComponent.ClusterSites.Any(o => o.Id != site.Id && o.SiteName.Equals(site.SiteName)))
                throw new ArgumentException("Site with '" + site.SiteName + "' name already exists");
        }

        /// <summary>
        /// A global site is allowed only when independent site mode is on. Example: mode off and
        /// IsGlobal true throws; IsGlobal false passes whatever the mode.
        /// </summary>
        private void ValidateGlobalSiteMode(bool siteIsGlobal)
        {
            if (!AdvancedSettingsComponent.Object.IsIndependentSiteMode && siteIsGlobal)
            {
                throw new ArgumentException($"Cannot mark site as global due to independent site mode is disabled");
            }
        }

        #region Citrix EUC connection
        /// <summary>
        /// Duplicates are rejected first. The mapper then gives the store object whose ID is used
        /// to build and load the record. That same ID is returned to the caller.
        /// </summary>
        public async Task<AddObviNexConnectionResponse> AddObviNexConnection(AddObviNexConnectionRequest request)
        {
            ValidateObviNexConnectionUnique(request.Connection);

            CalnoRix.ZalriVio.Store.XD.XenDesktopStoreableObject store = TriggersDataMapper.SXD(request.Connection);

            CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection record =
                new CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection(store.ID);
            record.LoadData();

            return new AddObviNexConnectionResponse(){ConnectionId = store.ID};
        }

        /// <summary>
        /// If the mapper returns null the call does nothing and raises no error. Otherwise the
        /// mapped object replaces the record's data before SaveData writes it.
        /// </summary>
        public async Task UpdateObviNexConnection(UpdateObviNexConnectionRequest request)
        {
            CalnoRix.ZalriVio.Store.XD.XenDesktopStoreableObject store = TriggersDataMapper.SXD(request.Connection);

            if (store != null)
            {
                CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection record =
                    new CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection(store.ID);
                record.Object = store;
                record.SaveData();
            }
        }

        /// <summary>
        /// Errors are logged and rethrown with "throw;", which keeps the original stack trace for
        /// the caller.
        /// </summary>
        public GetObviNexConnectionsResponse GetObviNexConnections()
        {
            try
            {
                return new GetObviNexConnectionsResponse()
                {
                    Connections =
                        GetXenDesktopSiteConnections3()
                            .Select(ToObviNexConnection)
                            .ToList()
                };
            }
            catch (Exception e)
            {
                log.Error("GetObviNexConnections failed", e);
                throw;
            }
        }

        /// <summary>
        /// The match is the first child whose Object.ID equals connectionId ordinally. A missing
        /// root folder or an unknown id makes the call a silent no-op.
        /// </summary>
        public async Task RemoveObviNexConnection(string connectionId)
        {
            paFolderRecord rFolder = repositoryTree.GetXenDesktopRootFolder();

            if (rFolder != null)
            {
                // This searches every paXDSiteConnection child, including those with a null
                // ExtensionFolderType that GetXenDesktopSiteConnections3 leaves out.
                paXDSiteConnection conToRemove = rFolder.GetChildren().OfType<paXDSiteConnection>().FirstOrDefault(con => con.Object.ID == connectionId);
                if (conToRemove != null)
                {
                    conToRemove.DeleteData();
                }
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when the root folder is missing. Connections without
        /// an ExtensionFolderType are left out, which also keeps them out of GetObviNexConnections
        /// and the uniqueness check.
        /// </summary>
        private List<paXDSiteConnection> GetXenDesktopSiteConnections3()
        {
            paFolderRecord rFolder = repositoryTree.GetXenDesktopRootFolder();

            return rFolder?.GetChildren().OfType<paXDSiteConnection>().Where(o => o.ExtensionFolderType != null).ToList() ??
                       new List<paXDSiteConnection>();
        }

        /// <summary>
        /// The permission identifier is checked by PermissionChecker. Only an
        /// UnauthorizedAccessException is replaced, with a message the user can act on; any other
        /// exception passes through unchanged.
        /// </summary>
        private void CheckEucManagePermission()
        {
            try
            {
                const string AllOrganizationsPermissionId = "2546CFB5-EA8B-40C8-A3BF-BA186D83FFD1";
                PermissionChecker.CheckPermission(AllOrganizationsPermissionId);
            }
            catch (UnauthorizedAccessException)
            {
                throw new UnauthorizedAccessException("Your user does not have the \"Manage All EUC Environments\" permission. Set this permission in the security policy in the console and try again");
            }
        }
        #endregion

        /// <summary>
        /// Collects every problem instead of stopping at the first, and an empty list means the
        /// settings are valid. Example: siteId null and a credential whose SiteId is "x" gives two
        /// messages, "site not found" and "don't belong".
        /// </summary>
        private List<string> ValidateCloudConnectionSettings(string siteId, KeyChainItem credential, ProxySettings proxySettings)
        {
            List<string> errors = new List<string>();

            if (siteId == null)
                errors.Add("There was not found site by provided site name.");

            if (credential == null)
                errors.Add("The provided credentials are not found.");

            if (credential != null)
            {
                // A credential with no SiteId is not tied to a site, so it passes the ownership
                // check for any site.
                if (credential.SiteId != null)
                {
                    // The site ids are compared ignoring case, so "abc" and "ABC" count as the
                    // same site.
                    if (!string.Equals(credential.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase))
                        errors.Add("The provided credentials don't belong to the provided site");
                }
            }

            if (proxySettings != null)
            {
                // Address and port are required only for manual proxies. Example: Manual with an
                // empty address and port 0 adds two errors.
                if (proxySettings.ProxyType == ZalriVio.Common.Enums.ProxyType.Manual)
                {
                    if (string.IsNullOrEmpty(proxySettings.ProxyAddress))
                    {
                        errors.Add("Please specify proxy address.");
                    }

                    if (proxySettings.ProxyPort <= 0)
                    {
                        errors.Add("Please specify valid proxy port.");
                    }
                }

                // The credential check does not depend on the proxy type. It applies whenever
                // authentication is required.
                if (proxySettings.RequiresAuthentication)
                {
                    if (string.IsNullOrEmpty(proxySettings.Credential))
                    {
                        errors.Add("Please specify proxy credential.");
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// A null input gives null, so the config has no proxy element. The enum values are stored
        /// as their int values.
        /// </summary>
        private ProxySettingsConfigElement ToProxySettingsConfig(ProxySettings proxySettings)
        {
            if (proxySettings == null)
                return null;

            string key = string.Empty;
            // The credential string is matched against SiteId on proxy-type keychain items. The
            // key stays empty when no credential is given and becomes null when no item matches.
            if (!string.IsNullOrEmpty(proxySettings.Credential))
            {
                KeyChainItem credential = keyChainFactory.GetAllItems(false).FirstOrDefault(o => o.KeyChainType == KeyChainType.Proxy && o.SiteId == proxySettings.Credential);
                key = credential?.Key;
            }

            return new ProxySettingsConfigElement()
            {
                ProxyType = (int)proxySettings.ProxyType,
                ProxyAddress = proxySettings.ProxyAddress,
                ProxyPort = proxySettings.ProxyPort,
                AuthenticationScheme = (int)proxySettings.AuthenticationScheme,
                RequiresAuthentication = proxySettings.RequiresAuthentication,
                CredentialsKey = key
            };
        }

        /// <summary>
        /// The new connection's Name is compared ordinally with the ExtensionSession of each listed
        /// connection. A match throws before anything is mapped or stored.
        /// </summary>
        private void ValidateObviNexConnectionUnique(ExtensionConnectionInfo connection)
        {
            if (GetXenDesktopSiteConnections3().Any(con => con.ExtensionSession.Equals(connection.Name)))
                throw new ArgumentException("The ObviNex connection related to " + connection.Name + " already exists. You cannot add the same connection twice.");
        }

        #region Trigger Schedules

        /// <summary>
        /// Custom schedules come first, then built-in ones, and the response keeps that order.
        /// </summary>
        public GetTriggerSchedulesResponse GetTriggerSchedules()
        {
            List<IncidentSchedule> schdules = new List<IncidentSchedule>();

            schdules.AddRange(triggerRepository.GetCustomTriggerSchedules());
            schdules.AddRange(triggerRepository.GetBuiltInTriggerSchedules());

            return new GetTriggerSchedulesResponse()
            {
                Schedules = schdules.Select(TriggerScheduleMapper.GDTS).ToList()
            };
        }
        public async Task<CreateTriggerScheduleResponse> CreateTriggerSchedule(CreateTriggerScheduleRequest request)
        {
            // The name must not exist in either list, so a custom schedule can never take a
            // built-in schedule's name.
            ValidateScheduleNameUnique(request.Schedule.Name);

            IncidentSchedule schedule = new IncidentSchedule(request.Schedule.Name, request.Schedule.Description);
            AddScheduleHours(schedule, request.Schedule.DayHours);
            triggerRepository.TriggerScheduleCreate(schedule);

            return new CreateTriggerScheduleResponse();
        }

        public async Task<UpdateTriggerScheduleResponse> UpdateTriggerSchedule(UpdateTriggerScheduleRequest request)
        {
            IncidentSchedule schedule;
            // Built-in schedules are tried first. For them only the hours change, and the
            // requested name and description are ignored.
            if (TryGetBuiltInSchedule(request.Schedule.OriginalName, out schedule))
            {
                // The map is set to 0 and then filled from the request's day hours, so hours left
                // out of the request are not kept.
                schedule.ScheduleMap = 0;

                AddScheduleHours(schedule, request.Schedule.DayHours);
                triggerRepository.TriggerScheduleChange(schedule);

                return new UpdateTriggerScheduleResponse();
            }

            // A custom schedule also takes the new name and description. It is looked up by
            // OriginalName, so renaming works.
            if (TryGetCustomSchedule(request.Schedule.OriginalName, out schedule))
            {
                schedule.ScheduleMap = 0;

                AddScheduleHours(schedule, request.Schedule.DayHours);
                schedule.ScheduleName = request.Schedule.Name;
                schedule.ScheduleDescription = request.Schedule.Description;
                triggerRepository.TriggerScheduleChange(schedule);

                return new UpdateTriggerScheduleResponse();
            }

            throw new InvalidOperationException("Custom schedule '" + request.Schedule.OriginalName + "' not found");
        }

        public async Task<DeleteTriggerScheduleResponse> DeleteTriggerSchedule(DeleteTriggerScheduleRequest request)
        {
            IncidentSchedule schedule;
            // A built-in schedule is removed at once, with no check for triggers that use it.
            if (TryGetBuiltInSchedule(request.Schedule.OriginalName, out schedule))
            {
                triggerRepository.TriggerScheduleRemove(schedule);
                return new DeleteTriggerScheduleResponse();
            }

            if (TryGetCustomSchedule(request.Schedule.OriginalName, out schedule))
            {
                //throw exception if custom schedule in use
                IList<WorkItemTrigger> schedulesInUse =
                    triggerRepository.TriggerList().Where(o => o.TriggerScheduleName == schedule.ScheduleName).ToList();

                var inUseNames = schedulesInUse.Select(o => o.TriggerName);
                // Example: triggers "A" and "B" give "A", a newline, then " B" in the error
                // message.
                var inUseNamesAsString = string.Join(Environment.NewLine + " ", inUseNames);

                if (schedulesInUse.Any())
                {
                    throw new InvalidOperationException("Unable to delete custom schedule '" + schedule.ScheduleName + "' as it's in use by one or more triggers: " + inUseNamesAsString);
                }

                triggerRepository.TriggerScheduleRemove(schedule);

                return new DeleteTriggerScheduleResponse();
            }

            throw new InvalidOperationException("Custom schedule '" + request.Schedule.OriginalName + "' not found");
        }

        private void ValidateScheduleNameUnique(string searchedName)
        {
            // Built-in schedules are checked first, so a name found in both lists reports the
            // built-in one.
            if (triggerRepository.GetBuiltInTriggerSchedules().Any(o => o.ScheduleName == searchedName))
            {
                throw new InvalidOperationException("Built-in schedule '" + searchedName + "' already exists");
            }

            if (triggerRepository.GetCustomTriggerSchedules().Any(o => o.ScheduleName == searchedName))
            {
                throw new InvalidOperationException("Custom schedule '" + searchedName + "' already exists");
            }
        }
        /// <summary>
        /// The name must match exactly (ordinal, case-sensitive) and the first match wins. When
        /// nothing matches, the out value is null and the method returns false.
        /// </summary>
        private bool TryGetBuiltInSchedule(string searchedName, out IncidentSchedule buildInSchedule)
        {
            buildInSchedule =
                triggerRepository.GetBuiltInTriggerSchedules().FirstOrDefault(o => o.ScheduleName == searchedName);

            return buildInSchedule != null;
        }

        /// <summary>
        /// Works like TryGetBuiltInSchedule but searches the custom schedule list.
        /// </summary>
        private bool TryGetCustomSchedule(string searchedName, out IncidentSchedule customSchedule)
        {
            customSchedule =
                triggerRepository.GetCustomTriggerSchedules().FirstOrDefault(o => o.ScheduleName == searchedName);

            return customSchedule != null;
        }

        /// <summary>
        /// Entries set to Never are skipped, so those days get no hours. An empty collection adds
        /// nothing, and a null collection throws when the foreach starts.
        /// </summary>
        private static void AddScheduleHours(IncidentSchedule schedule, ICollection<DayHours> dayHoursArray)
        {
            foreach (DayHours dayHours in dayHoursArray)
            {
                if (dayHours.SelectedHours != ZalriVio.Common.Enums.IncidentScheduleHour.Never)
                    schedule.AddSchedule(dayHours.Day, dayHours.SelectedHours);
            }
        }
        #endregion

    }
}
