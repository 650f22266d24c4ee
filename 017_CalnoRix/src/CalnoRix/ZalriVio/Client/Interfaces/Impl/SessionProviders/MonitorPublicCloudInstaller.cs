/*
 * Adds the local monitor machine to the organization's configuration once, driven by installation
 * metadata that is read and written through the metadata provider. AddMonitorToConfiguration
 * continues only when that metadata's installation flag is enabled. It clears and persists the
 * flag before any work, so a repeat call skips. Next it reports the install to the cloud, resolves
 * or creates the site, builds and adds the client config, and on success adds the AD connection
 * with its credential, sets the admin role and owner, and checks proxy settings. A failed monitor
 * add, or any exception that escapes these steps, turns the flag back on for a retry. The finally
 * block writes the metadata held in _monitorMetadata back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.WCFConnector;
using ZalriVio.WCFConnector.Engines;
using log4net;
using CalnoRix.API;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Models;
using CalnoRix.Configuration.Models.SharedModels;
using CalnoRix.ZalriVio.Client.Configuration.DataStructure;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.SizingGuidelines;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Common.Utils;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.Core.CalnoRix.CrossPlatform;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.LocalHost;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    public partial class MonitorPublicCloudInstaller
    {
        /// <summary>
        /// Reads and stores MonitorMetadata; every read and write of installation state in this
        /// class goes through it.
        /// </summary>
        private readonly IMonitorMetadataProvider _dataProvider;
        private readonly LogInEngine _logineEngine;
        private readonly IPublicConfiguration _configurationManager;
        private readonly IAdConnectionsComponent _adConnectionsComponent;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IProxySettingsComponent _proxySettingsComponent;
        private readonly IClusterSitesComponent _clusterSitesComponent;
        private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
        /// <summary>
        /// Shared by all steps: loaded by ShouldBeInstalled, changed during installation
        /// (ServerFQDN, SiteId, InstallationMetadata.Enabled) and persisted in
        /// AddMonitorToConfiguration's finally block.
        /// </summary>
        private MonitorMetadata _monitorMetadata;

        /// <summary>
        /// Logging object
        /// </summary>
        protected static ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.SessionProviders.MonitorPublicCloudInstaller");

        /// <summary>
        /// Only stores the injected components; no work happens until ShouldBeInstalled or
        /// AddMonitorToConfiguration is called.
        /// </summary>
        public MonitorPublicCloudInstaller(IMonitorMetadataProvider dataProvider, LogInEngine logineEngine,
            IPublicConfiguration configurationManager, IAdConnectionsComponent adConnectionsComponent,
            IMonitorClientsComponent monitorClientsComponent, IProxySettingsComponent proxySettingsComponent,
            IClusterSitesComponent clusterSitesComponent, ISharedCredentialsComponent sharedCredentialsComponent)
        {
            _dataProvider = dataProvider;
            _logineEngine = logineEngine;
            _configurationManager = configurationManager;
            _adConnectionsComponent = adConnectionsComponent;
            _monitorClientsComponent = monitorClientsComponent;
            _proxySettingsComponent = proxySettingsComponent;
            _clusterSitesComponent = clusterSitesComponent;
            _sharedCredentialsComponent = sharedCredentialsComponent;
        }

        /// <summary>
        /// Add the current Monitor to the user's configuration (DB files) as a 'devicemonitor'
        /// </summary>
        /// <param name="info">The current user/organization info</param>
        /// <param name="traceEventAction">Receives progress messages of the installation</param>
        public async Task<dorveTiaClientConfig> AddMonitorToConfiguration(OrganizationInfo info, Action<string> traceEventAction)
        {
            _monitorMetadata = _dataProvider.GetMetadata();

            // ShouldBeInstalled reloads the metadata and replaces _monitorMetadata, returning
            // false when InstallationMetadata is null or Enabled is false; this return is outside
            // the try, so nothing is written back.
            if (!ShouldBeInstalled())
            {
                log.Debug(
                    "AddMonitorToConfiguration : Add monitor skipped. Installation meta data null or in process");
                return null;
            }

            try
            {
                log.Debug("AddMonitorToConfiguration Monitor add to configuration started");

                // Clearing and persisting the flag first means a call made while this one runs
                // sees Enabled false and skips; the failure paths below set it back to true.
                ResetInstalltionFlag();

                // Reporting is skipped when no creating user id was recorded (Guid.Empty).
                if (_monitorMetadata.CreatingMonitorUserId != Guid.Empty)
                {
                    ReportInstallationToCloud(info.OrganizationId, _monitorMetadata.CreatingMonitorUserId);
                }

                // An empty or missing site name yields the fixed site id, and an unloaded
                // configuration yields an empty string; an empty site id later makes
                // SaveProxySettings return at once.
                var siteId = await SaveSiteCredential(_monitorMetadata.InstallationMetadata?.SiteName, traceEventAction);

                var clusterConfig = GetClientConfig(info, siteId, _monitorMetadata);
                var monitorClientAdded = await AddMonitors(clusterConfig, traceEventAction);
                // Assigned before the success check, so the FQDN is persisted even when adding the
                // monitor fails.
                _monitorMetadata.ServerFQDN = clusterConfig.ServrFQDN;
                if (!monitorClientAdded)
                {
                    // To allow the monitor add to the configuration in next sessions
                    _monitorMetadata.InstallationMetadata.Enabled = true;
                    return null;
                }

                traceEventAction("AddMonitorToConfiguration Monitor added to configuration");

                _monitorMetadata.SiteId = clusterConfig.ClusterSite;
                // The three remaining steps catch and trace their own errors, so a failure in them
                // neither reaches the catch below nor re-enables the flag.
                await AddADConnection(_monitorMetadata.SiteId, traceEventAction);
                UpdateAdminUser(_monitorMetadata, clusterConfig.DomainFQDN, traceEventAction);
                await SaveProxySettings(clusterConfig.ClusterSite, traceEventAction);
                return clusterConfig;
            }
            catch (Exception ex)
            {
                log.Error("AddMonitorToConfiguration Error occurs", ex);
                traceEventAction("AddMonitorToConfiguration Error occurs" + ex.Message);
                // An exception escaping the steps above re-enables installation so the next
                // session retries.
                _monitorMetadata.InstallationMetadata.Enabled = true;
                return null;
            }
            finally
            {
                // Runs after a success, after the false return and after the catch, writing back
                // the flag and every field changed above.
                _dataProvider.SetServiceMonitorInfo(_monitorMetadata);
            }
        }

        private void ResetInstalltionFlag()
        {
            _monitorMetadata.InstallationMetadata.Enabled = false;
            _dataProvider.SetServiceMonitorInfo(_monitorMetadata);
        }

        /// <summary>
        /// Every path returns Task.CompletedTask; the method only traces whether the site already
        /// has its own proxy settings.
        /// </summary>
        private Task SaveProxySettings(string credentialKey, Action<string> traceEventAction)
        {
            try
            {
                // The key is the cluster site id, so an empty site id ends the check.
                if (string.IsNullOrEmpty(credentialKey))
                {
                    return Task.CompletedTask;
                }

                if (IsProxySettingsExists(credentialKey))
                {
                    traceEventAction($"AddMonitorToConfiguration Proxy settings already exists on site.");
                    log.Warn($"AddMonitorToConfiguration Proxy settings already exists on site.");
                    return Task.CompletedTask;
                }

                traceEventAction($"AddMonitorToConfiguration Site has no explicit proxy settings, inheriting from organization.");
                log.Debug($"AddMonitorToConfiguration Site has no explicit proxy settings, inheriting from organization.");
            }
            catch (Exception ex)
            {
                log.Error($"AddMonitorToConfiguration error during SaveProxySettings", ex);
                traceEventAction($"AddMonitorToConfiguration error during SaveProxySettings" + ex.Message);
            }

            return Task.CompletedTask;
        }

        private bool IsProxySettingsExists(string credentialKey)
        {
            // Matches ResourceId against the site id ignoring case, so "ABC" and "abc" count as
            // the same site.
            var allProxySettings = _proxySettingsComponent.Objects.ToList();
            return allProxySettings.Exists(x => x.ResourceId.Equals(credentialKey, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Resolves a site name to an id in four cases: an empty name gives the fixed id, an
        /// unloaded configuration gives an empty string, and an existing site matched ignoring case
        /// ("Lab" finds "lab") gives its id. Otherwise a new ClusterSiteModel is added and its id
        /// returned. If that add throws, the fixed id is returned, which the trace calls the
        /// default site.
        /// </summary>
        private async Task<string> SaveSiteCredential(string siteName, Action<string> traceEventAction)
        {
            if (string.IsNullOrEmpty(siteName))
            {
                return "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            }

            if (!_configurationManager .IsPublicConfigurationLoaded)
            {
                traceEventAction("AddMonitorToConfiguration Configuration not loaded");
                log.Error("AddMonitorToConfiguration Add Site To Configuration Failed." + "Configuration not loaded");
                return string.Empty;
            }

            // This lookup is outside the try, so an exception here reaches
            // AddMonitorToConfiguration's catch and re-enables installation.
            var site = _clusterSitesComponent.ClusterSites.FirstOrDefault(c =>
                String.Equals(c.SiteName, siteName, StringComparison.OrdinalIgnoreCase));

            if (site != null)
            {
                return site.SiteId;
            }

            try
            {
                var newSite = new ClusterSiteModel(siteName);
                await _clusterSitesComponent.AddSite(newSite);

                traceEventAction(
                        "AddMonitorToConfiguration New Site Has Been Created. Site ID - '" + newSite.SiteId +
                        "', Site Name - '" + newSite.SiteName + "'");
                return newSite.SiteId.ToString();
            }
            catch (Exception ex)
            {
                traceEventAction("AddMonitorToConfiguration Add Site To Configuration Failed. Monitor will be added to default site. " + ex.Message);
                log.Error("AddMonitorToConfiguration Add Site To Configuration Failed. Monitor will be added to default site", ex);
                return "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            }
        }

        /// <summary>
        /// Any exception from the add becomes a false result, letting the caller keep the
        /// installation flag enabled for a retry instead of unwinding.
        /// </summary>
        private async Task<bool> AddMonitors(dorveTiaClientConfig client, Action<string> traceEventAction)
        {
            try
            {
                await _monitorClientsComponent.AddMonitorClient(client.ToModel(),false);
                return true;
            }
            catch (Exception ex)
            {
                traceEventAction(
                    "AddMonitorToConfiguration Add Monitors To Configuration Failed: " + ex.Message + Environment.NewLine + ex.Message);
                log.Error("AddMonitorToConfiguration Add Monitors To Configuration Failed", ex);
                return false;
            }
        }
        
        /// <summary>
        /// Public and reloads the metadata on every call, so calling it also refreshes the
        /// _monitorMetadata field that AddMonitorToConfiguration then works on.
        /// </summary>
        public bool ShouldBeInstalled()
        {
            _monitorMetadata = _dataProvider.GetMetadata();

            if (_monitorMetadata.InstallationMetadata != null)
            {
                return _monitorMetadata.InstallationMetadata.Enabled;
            }

            return false;
        }

        /// <summary>
        /// Runs only for an online session and returns silently otherwise; errors are logged but
        /// not traced, and never stop the installation.
        /// </summary>
        private void ReportInstallationToCloud(Guid organization, Guid createdByUserMonitorId)
        {
            try
            {
                var loginResult = _logineEngine.CurrentSession;

                if (loginResult.LoginMode != OnlineStatus.Online)
                    return;

                var request = new InstallOrUpdateMonitorRequest
                    {gOrganizationID = organization, AppVersion = _logineEngine.AppVersion, gUserId = createdByUserMonitorId};


                // PerformOperationSync blocks the calling thread until the cloud call completes.
                var justCreatedMonitor = _logineEngine.PerformOperationSync<InstallOrUpdateMonitorResponse>(
                    val => val.InstallOrUpdateMonitor(request), OperationType.InstallOrUpdateMonitor);

                log.Debug("AddMonitorToConfiguration ReportInstallation success");

            }
            catch (Exception ex)
            {
                log.Error(" Install Monitor Failed: " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Ensures the credential of the primary domain's AD connection is among the shared
        /// credentials, then adds an AD connection for that domain; every failure is traced and
        /// swallowed.
        /// </summary>
        private async  Task AddADConnection(string siteId, Action<string> traceEventAction)
        {
            try
            {
                if (string.IsNullOrEmpty(_monitorMetadata.PrimaryDomainIdentity))
                    return;

                var connection = dsCache.Domains.GetAssosicatedConnection(_monitorMetadata.PrimaryDomainIdentity);
                if (connection == null)
                    traceEventAction("AddMonitorToConfiguration AD connection not found");
                // A null connection also makes IsDomainIdentityExists return true, so the method
                // returns here before the keychain lookups, as it does when an AD connection with
                // the same FQDN already exists.
                if (IsDomainIdentityExists(connection))
                {
                    traceEventAction("AddMonitorToConfiguration There is already Domain identity with the same domain name");
                    return;
                }
                   
                // The same credential key is looked up in both the primary and the shared
                // keychain; the method stops if neither has it.
                var conPrimaryCredential = KeyChainFactory.PrimaryChain.GetItem(connection.CredentialKey);
                var conSharedCredential = KeyChainFactory.SharedChain.GetItem(connection.CredentialKey);

                if (conSharedCredential == null && conPrimaryCredential == null)
                {
                    traceEventAction("AddMonitorToConfiguration AD connection CredentialKey not found");
                    return;
                }       

                // A shared keychain item is added after giving it a unique friendly name.
                // Otherwise the primary item is added, but only if no shared credential has the
                // same key (compared ignoring case). It gets the site id only when a site name was
                // given.
                if (conSharedCredential != null && conSharedCredential.IsShared)
                {
                    SetFriendlyName(conSharedCredential, _sharedCredentialsComponent.Objects);

                    await _sharedCredentialsComponent.Add(conSharedCredential.ToModel());
                }
                else
                {
                    var sharedItems = _sharedCredentialsComponent.Objects;
                    if (!sharedItems.Any(item =>
                        string.Compare(item.Key, conPrimaryCredential.Key, true) == 0))
                    {
                        SetFriendlyName(conPrimaryCredential, _sharedCredentialsComponent.Objects);

                        if (!string.IsNullOrEmpty(_monitorMetadata.InstallationMetadata?.SiteName))
                        {
                            conPrimaryCredential.SiteId = siteId;
                        }

                        await _sharedCredentialsComponent.Add(conPrimaryCredential.ToModel());
                    }                  
                }

                // The AD connection is tied to the site only when the metadata named one;
                // otherwise its site id stays null.
                string adConnectionSiteId = null;
                if (!string.IsNullOrEmpty(_monitorMetadata.InstallationMetadata?.SiteName))
                {
                    adConnectionSiteId = siteId;
                }

                var adConnectionModel = new ADConnectionModel(
                    Guid.NewGuid().ToString(),
                    "1827B8ED-1333-4798-AEC2-054F05EB1A98",
                    _monitorMetadata.PrimaryDomainIdentity,
                    conPrimaryCredential.Key,
                    false,
                    false,
                    adConnectionSiteId,
                    _monitorMetadata.InstallationMetadata?.SiteName,
                    false);

                await _adConnectionsComponent.Add(adConnectionModel);

                traceEventAction("AddMonitorToConfiguration AD connection added to Configuration");
            }
            catch (Exception ex)
            {
                traceEventAction("AddMonitorToConfiguration Failure during Add AD to Configuration" + ex.Message);
                log.Error("AddMonitorToConfiguration Failure during Add AD to Configuration", ex);
            }
        }

        /// <summary>
        /// Returns true for a null connection, which the caller handles like a duplicate; otherwise
        /// compares DomainFQDN to the connection's FQDN with string ==, which is case-sensitive.
        /// </summary>
        private bool IsDomainIdentityExists(ADConnection connection)
        {
            if(connection == null)
                return true; 


            var adConnection = _adConnectionsComponent.Objects.Any(adItem => adItem.DomainFQDN == connection.FQDN);

            return adConnection;
        }

        /// <summary>
        /// Appends _1, _2 and so on to the original name until no shared item has that friendly
        /// name (case-sensitive). Example: with "Admin" and "Admin_1" taken, the loop sets
        /// "Admin_1", finds it taken, then sets "Admin_2" and stops.
        /// </summary>
        private void SetFriendlyName(KeyChainItem conItemChain, IReadOnlyCollection<SharedCredentialsItemModel> sharedItems )
        {
            var i = 1;
            var fName = conItemChain.FriendlyName;
            while (sharedItems.Any(item => item.FriendlyName.Equals(conItemChain.FriendlyName)))
            {
                conItemChain.FriendlyName = $"{fName}_{i++}";
            }
        }

        /// <summary>
        /// Node capacity comes from the processor count and total RAM through the capacity
        /// provider. The server FQDN is the internal DNS name, or the localhost FQDN when none is
        /// given. A new client id is generated on every call.
        /// </summary>
        private dorveTiaClientConfig GetClientConfig(OrganizationInfo info, string siteId, MonitorMetadata monitorMetadata)
        {
            var capacityProvider = ServiceDirector.GetService<ICapacityProvider>();
            var totalRamInGb = apiProcess.GetTotalRamInGB();
            var serverCapacity = capacityProvider.GetNodeCapacity(Environment.ProcessorCount, totalRamInGb);
            var publicDNSName = monitorMetadata?.InstallationMetadata?.PublicDNSName;

            return new dorveTiaClientConfig
            {
                //Use internal DNS name if given or localhost 
                ServrFQDN = string.IsNullOrEmpty(monitorMetadata?.InstallationMetadata?.InternalDNSName)
                    ? _dataProvider.GetLocalhostFQDN()
                    : monitorMetadata?.InstallationMetadata?.InternalDNSName,

                DomainFQDN = CalnoRix.ZalriVio.Utils.GetLocalUserDomain(),
                PublicDNSName = publicDNSName,
                ClientId = Guid.NewGuid().ToString(),
                OrganizationName = info.OrganizationName,
                OrganizationId =info.OrganizationId.ToString(),
                Port = _monitorMetadata.Port,
                NetBios = Environment.MachineName,
                IsIgnoreSolveSSLErrorsCOP = false,
                ClusterSite = siteId,
                ClusterTemplate = ValidateTemplate(_monitorMetadata.InstallationMetadata?.Template),
                ClusterNodeCapacity = serverCapacity
            };
        }

        /// <summary>
        /// Returns "all" when the template is empty or matches none of TemplateCodes' string
        /// constants; otherwise returns it lower-cased, so a matching "Web" becomes "web".
        /// </summary>
        private string ValidateTemplate(string template)
        {
            if (string.IsNullOrEmpty(template) || !IsTemplateValuesExists(template))
            {
                return "all";
            }
            return  template.ToLower();
        }

        private bool IsTemplateValuesExists(string template)
        {
            // Reflects over fields declared directly on TemplateCodes, keeps only string constants
            // (IsLiteral), and compares their values ignoring case.
            return typeof(TemplateCodes).GetTypeInfo().DeclaredFields.Any(field =>
                field.IsLiteral && field.FieldType == typeof(string) &&
                String.Equals((string)field.GetRawConstantValue(), template, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gives the admin named in the metadata the organization role, and also makes them owner
        /// and roles manager when the current owner is unset or is the current Windows user.
        /// </summary>
        private void UpdateAdminUser(MonitorMetadata monitorMetadataLocal, string domainFQDN, Action<string> traceEventAction)
        {
            try
            {
                if (string.IsNullOrEmpty(monitorMetadataLocal.InstallationMetadata.OrgAdmin))
                {
                    return;
                }
                
                RoleMember orgAdminroleMember;

                // Without a provider, the admin is a Windows account name translated to a SID, and
                // an unresolvable name throws into the catch below. With a provider, UserInfraID
                // supplies the id; if it is empty, nothing is updated.
                if (string.IsNullOrEmpty(monitorMetadataLocal.InstallationMetadata.Provider))
                {
                    var account = new NTAccount(monitorMetadataLocal.InstallationMetadata.OrgAdmin);
                    var sid = account.Translate(typeof(SecurityIdentifier)) as SecurityIdentifier;
                    orgAdminroleMember = new RoleMember("Local AD", account.ToString(), sid.ToString(), domainFQDN, RoleMemberType.Group);
                }
                else if(!monitorMetadataLocal.InstallationMetadata.UserInfraID.IsNullOrEmpty())
                {
                    orgAdminroleMember = new RoleMember(monitorMetadataLocal.InstallationMetadata.Provider, monitorMetadataLocal.InstallationMetadata.OrgAdmin, monitorMetadataLocal.InstallationMetadata.UserInfraID, string.Empty, RoleMemberType.Group);
                }
                else
                {
                    return;
                }

                var member = new RoleMemberData(orgAdminroleMember);
                var securityRolesComponent = ServiceDirector.GetService<ISecurityRolesComponent>();
                var organizationSettingsComponent = ServiceDirector.GetService<IOrganizationSettingsComponent>();
                var roleUpdate = securityRolesComponent.InitializeUpdate();

                // Fetches the role with this fixed id and wraps it in editable RoleData.
                securityRolesComponent.SecurityRolesState.TryGetRole("C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015", out RoleModel orgRole);
                var data = new RoleData(orgRole);

                // Uses the owner SID of the process's Windows identity; that member is removed
                // before the emptiness check below.
                var currentUserSid = WindowsIdentity.GetCurrent()?.Owner?.Value;
               if(currentUserSid != null && data.RoleMembers.ContainsKey(currentUserSid))
                {
                    log.Warn("Monitor current user found in organization admin members");
                    data.RoleMembers.Remove(currentUserSid);
                }

                // The admin is added only when no members remain. Example: {current user} becomes
                // empty and the admin is added; {current user, X} becomes {X} and the admin is not
                // added.
                if (!data.RoleMembers.Any())
                {

                    data.RoleMembers.Add(member.Sid, member);
                    traceEventAction($"AddMonitorToConfiguration User {member.DisplayName} added to organization admin members");
                }
                var isRoleUpdateSucceed = roleUpdate.TryUpdate(data);

                var organizationSettingsUpdate = organizationSettingsComponent.InitializeUpdate();
                var owner = organizationSettingsComponent.OrganizationSettings?.SecuritySettings?.Owner;
                // The owner is replaced when it is missing, has no SID, or equals the current
                // user's SID (ignoring case).
                if (owner == null || string.IsNullOrEmpty(owner.Sid) || owner.Sid.Equals(currentUserSid, StringComparison.OrdinalIgnoreCase))
                {
                    organizationSettingsUpdate.UpdateOwner(orgAdminroleMember);
                    organizationSettingsUpdate.UpdateRolesManager(orgAdminroleMember);
                    traceEventAction($"AddMonitorToConfiguration User {member.DisplayName} set as Organization owner and to role manager");
                }

                // Both submissions run in parallel on the thread pool while this thread blocks for
                // up to one minute. WaitAll returns false on timeout, and a failed submission
                // surfaces as an AggregateException caught below.
                var allTasksSucceeded = Task.WaitAll(new Task[] {
                    Task.Run(async () =>  await securityRolesComponent.SubmitChanges(roleUpdate)),
                    Task.Run(async () =>  await organizationSettingsComponent.SubmitChanges(organizationSettingsUpdate)) },
                    TimeSpan.FromMinutes(1));
                traceEventAction("AddMonitorToConfiguration Roles " + (allTasksSucceeded ? "set successfully" : "time out") + ".");
            }
            catch (Exception e)
            {
                traceEventAction("AddMonitorToConfiguration error during UpdateAdminUser" + e.Message);
                log.Error("AddMonitorToConfiguration error during UpdateAdminUser", e);
            }
        }
    }
}
