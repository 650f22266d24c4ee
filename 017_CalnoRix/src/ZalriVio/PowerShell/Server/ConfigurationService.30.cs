/*
 * Three async service operations. SetupPolicy builds a case-insensitive set of the caller's
 * identifiers from token groups, email-based lookups and an optional API token, and requires it to
 * hold the roles-manager or owner SID. It then stages role and ACL changes into two update batches
 * and saves roles before policies. Its failures come back as an error message with code -1 in the
 * response instead of being thrown. BatchEnableIncidentTriggers sets one enabled flag on each
 * trigger id and reports a status per id. BatchEnrollObviNex rediscovers data collectors for an
 * existing site connection on a cloned copy and submits the changes only when the clone differs
 * from the stored item.
 */
using System;
using paClient.Core.Artifactory;
using paClient.Core.Identities;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using paClient.Configuration.Client;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using LibJobManagement;
using System.Linq;
using System.Threading.Tasks;
using System.Security;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models;
using System.Text;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Utils;
using CalnoRix.Common;
using log4net;
using VmQueryService;
using ZalriVio.SD.Client.HypervisorServicesDiscovery;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ZalriVio.Client.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Configuration;
using VmQueryService.XenServer;
using Newtonsoft.Json.Linq;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System.Data.SqlClient;
using General_Classes;
using CalnoRix.Services;
using ZalriVio.PowerShell.Common.ConfigurationData;
using CUInstructions;
using ZalriVio.Enums;
using ZalriVio.ConfigurationModels.Models.Organization.Settings;
using ZalriVio.PowerShell.Common.Contract.Anomalies;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using ZalriVio.PowerShell.Common.Utils.ClusterInventoryUtils;
using ZalriVio.Common;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using CalnoRix.ZalriVio.Web.PowerShellAPI.Results;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using CalnoRix.ZalriVio.Client.Records.Zalrivio.Configuration;
using ZalriVio.Common.Sql.QueryParameters.Core;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.Tenants;
using ZalriVio.SDK.Base;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.Serialization.Json;
using ZalriVio.SDK.Base.Dto;
using CalnoRix.Configuration.Lib;
using ZalriVio.PowerShell.Common.Utils.Error;
using paClient.Core.Objects;
using CalnoRix.ZalriVio.Client.Records.User;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.ConfigurationModels.Models.ClusterInventory;
using ZalriVio.Core;
using ZalriVio.Enums.ClusterDataFilter;
using CUTA;
using ZalriVio.PowerShell.Common.Contract.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.GPU;
using VmQueryService.Contract;
using CalculatedTrigger.Core;
using CalnoRix.Configuration.Models;
using CalnoRix.Context;
using paClient.Core.Artifactory.JFrog;
using XenDesktop.Profile.Core.XenApp.Module;
using System.Security.Authentication;
using System.Security.Principal;
using ZalriVio.ConfigurationModels.Models.GPU;
#pragma warning disable CS1591
#pragma warning disable IDE1006

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService,
        ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, Configuration.IConfigurationService, IPermissionsService,
        IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {

        public async Task<PermissionsResponse> SetupPolicy(SetupPolicyRequest request)
        {
            // Returned on every path; ErrorCode keeps its default unless one of the catch blocks
            // below sets it.
            var ret = new PermissionsResponse();
            try
            {
                // Throwing here does not escape the method; the general catch turns it into the
                // response's error message.
                var securitySettingsModel = SecurityPolicyFactory.Instance.SecuritySettingsModel;
                if (securitySettingsModel == null || securitySettingsModel.RolesManager == null)
                {
                    throw new Exception("System is not fully loaded.");
                }

                // Starts empty so the Union calls below still work when the caller has no UPN.
                IEnumerable<string> securityRoles = new List<string>();

                // Retrieve the calling user's token groups, if applicable
                string callerUpn = GetCallerUpn();
                // Any failure while looking up token groups is swallowed, so the caller is then
                // judged only by email, API token or nothing.
                try
                {
                    if (!String.IsNullOrEmpty(callerUpn))
                    {
                        // Each token group is turned into its string form so it can be compared
                        // with the stored SIDs.
                        securityRoles = UserTokens.GetTokenGroupsGlobalAndUniversalForSpecificUser(callerUpn)
                            .Select(s => s.ToString());
                    }
                }
                catch
                {
                }

                // Retrieve the calling user's email
                string callerUserEmail = GetCallerUserEmail();
                // With an email, both the directory groups and the roles resolved for that email
                // are merged into the set.
                if (!String.IsNullOrEmpty(callerUserEmail))
                {
                    var userActiveDirectoryGroups = UserTokens.GetTokensByDexUserIdentifiers(new DexUserIdentifiers { Email = callerUserEmail });

                    var roles = SecurityPolicyFactory.Instance.GetUserRolesViaEmail(new DexUserIdentifiers() { Email = callerUserEmail });

                    securityRoles = securityRoles.Union(userActiveDirectoryGroups).Union(roles);
                }

                User apiUser = null;
                if (!string.IsNullOrEmpty(request.Token))
                {
                    // The API-token user's Id is added as an identifier, so a key created for the
                    // roles-manager or owner account passes the check below.
                    apiUser = UserTokens.GetUserByApiToken(request.Token, callerUpn);
                    securityRoles = securityRoles.Append(apiUser.Id);
                }

                // Makes the set case-insensitive, so an identifier matches a stored SID whatever
                // its letter case.
                securityRoles = securityRoles.ToHashSet(StringComparer.OrdinalIgnoreCase);

                // Access needs the roles-manager SID or the owner SID in the set; a missing owner
                // is replaced with an empty string.
                if (!(securityRoles.Contains(securitySettingsModel.RolesManager.Sid) ||
                    securityRoles.Contains(securitySettingsModel.Owner?.Sid ?? string.Empty)))
                {
                    // The hint to supply an API key is shown only when the request carried no
                    // token.
                    throw new AuthenticationException((string.IsNullOrEmpty(request.Token))
                        ? "The calling user is not authorized for changing security policies. Provide an API Key created for the user in the web UI."
                        : "The calling user is not authorized for changing security policies.");
                }

                var rolesComponent = ServiceDirector.GetService<ISecurityRolesComponent>();
                var policyComponent = ServiceDirector.GetService<ISecurityPoliciesComponent>();

                // Only null is rejected; an empty list skips the loop and still saves both
                // updates.
                if (request.PolicyRoles == null)
                {
                    throw new ArgumentException("At least one policy is mandatory");
                }

                // Prepare the data
                var mapOfInternalNames = rolesComponent.SecurityRolesState.GetRolesState().Values
                    .ToDictionary(x => x.InteralName, StringComparer.OrdinalIgnoreCase);
                // The map above is keyed case-insensitively by internal name, so ToDictionary
                // throws if two roles differ only in case. Both batches only collect changes;
                // nothing is stored until the saves below.
                var rolesUpdate = rolesComponent.InitializeUpdate();
                var policiesUpdate = policyComponent.InitializeUpdate();
                foreach (var roleDescriptor in request.PolicyRoles)
                {
                    // UpsertRole returns the role data that the role's ACLs are then attached to
                    // in the policies batch.
                    var customRoleData = UpsertRole(mapOfInternalNames, rolesUpdate, roleDescriptor);
                    ApplyRoleAcls(policyComponent, policiesUpdate, roleDescriptor.Acls, customRoleData);
                }

                // Submit
                await SaveSecurityRolesAsync(rolesComponent, rolesUpdate, TimeSpan.FromMinutes(1));
                // Roles are saved before policies, each with a one-minute timeout. If the role
                // save throws, the policy update is never submitted.
                await SaveSecurityPoliciesAsync(policyComponent, policiesUpdate, TimeSpan.FromMinutes(1));
            }
            catch (AggregateException aggEx)
            {
                var sb = new StringBuilder();
                // Handle runs once for each inner exception, and returning true marks all of them
                // handled so none is rethrown. The result is one message per line.
                aggEx.Handle(ex =>
                {
                    sb.AppendLine(ex.Message);
                    return true;
                });
                ret.ErrorMessage = sb.ToString();
                // An error code that is already set is kept; otherwise -1 marks the failure.
                if (ret.ErrorCode == 0)
                {
                    ret.ErrorCode = -1;
                }
            }
            catch (Exception ex)
            {
                // Covers the authorization, argument and load-state exceptions thrown above.
                ret.ErrorMessage = ex.Message;
                if (ret.ErrorCode == 0)
                {
                    ret.ErrorCode = -1;
                }
            }

            return ret;
        }

        public async Task<IncidentTriggerUpdateStatusResponse[]> BatchEnableIncidentTriggers(Guid[] ids, bool enabled)
        {
            // One request object carries only the enabled flag and is reused for every id.
            var request = new UpdateIncidentTriggerRequest();
            request.Enabled = enabled;

            var res = new List<IncidentTriggerUpdateStatusResponse>();

            // Triggers are updated one at a time; a failure is recorded for that id and the loop
            // goes on with the next.
            foreach (var id in ids)
            {
                try
                {
                    // Item1 is the trigger id as a string and Item2 its name.
                    var resTuple = await BuildIncidentTriggerUpdateAsync(id, request);
                    res.Add(new IncidentTriggerUpdateStatusResponse()
                    {
                        TriggerName = resTuple.Item2,
                        TriggerId = resTuple.Item1,
                        Status = "Ok"
                    });
                }
                catch (Exception ex)
                {
                    // Failed entries have no trigger name, only the id and the exception message.
                    res.Add(new IncidentTriggerUpdateStatusResponse()
                    {
                        TriggerId = id.ToString(),
                        Status = $"Failed! {ex.Message}"
                    });
                }

            }

            // The results are in the same order as the input ids.
            return res.ToArray();
        }

        public async Task BatchEnrollObviNex(UpdateObviNexConnectionRequest request)
        {
            // The permission check runs before any lookup.
            CheckEucManagePermission();

            // Get connection
            var connection = GetXenDesktopSiteConnections3()
                .FirstOrDefault(c => c.XDConfiguration.Id == request.Id)?.XDConfiguration;

            // The connection is matched by its configuration Id among the site connections.
            if (connection == null)
            {
                throw new ArgumentException($"ObviNex connection with '{request.Id}' ID wasn't found");
            }

            // An empty SiteName keeps the connection's current site. A name that matches no
            // cluster site gives a null site id, which is passed on to validation.
            var siteId = string.IsNullOrEmpty(request.SiteName)
                ? connection.SiteId
                : clusterSitesComponent.ClusterSites.FirstOrDefault(cs => cs.SiteName == request.SiteName)?.SiteId;

            // Get credentials for cloud discovery
            var credentials = string.IsNullOrWhiteSpace(request.Credentials)
                ? keyChainFactory.GetAllItems(false).FirstOrDefault(id => id.GetKey() == connection.KeyChainId)
                : keyChainFactory.GetAllItems(false)
                    .FirstOrDefault(i => i.GetKey() == request.Credentials);

            // Ensure that you can discover automatically the VMs
            var validationIssues = ValidateCloudConnectionSettings(siteId, credentials, request.Proxy);

            // The site, credentials and proxy are validated together. All issues are joined with
            // spaces into a single exception message.
            if (validationIssues.Any())
            {
                throw new ArgumentException(string.Join(" ", validationIssues));
            }

            // Clone the connection to start updating it
            var clone = ConfigManager.CloneElement(connection);
            // Edits go to a clone, so the stored connection stays unchanged and still serves as
            // the baseline for the comparison below.
            clone.KeyChainId = credentials.GetKey();
            clone.AccountName = credentials.GetAccount();
            // Without proxy settings in the request, the connection's existing proxy is kept.
            clone.ProxySettings = ToProxySettingsConfig(request.Proxy) ?? connection.ProxySettings;
            clone.SiteId = siteId;

            // Requested collector names win when there are any. Otherwise the clone's current
            // ConnectVia keys are reused, e.g. a request with no names on a connection via DC1 and
            // DC2 rediscovers DC1 and DC2.
            var dataCollectorNames = request.DataCollectorNames?.Any() == true
                ? request.DataCollectorNames
                : clone.ConnectVia.Select(vm => vm.Key).ToList();

            // Starts empty and is filled by ValidateDataCollectorConnection, which gets its own
            // copy of the clone.
            var connectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            var discoveryResult = ValidateDataCollectorConnection(dataCollectorNames,
                connectVia,
                ConfigManager.CloneElement(clone),
                credentials,
                null);

            var batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();

            // Set the discovered DCs
            clone.ConnectVia = connectVia;
            // The discovered collectors replace the old ConnectVia set entirely, and the change
            // marker is set to the current UTC ticks.
            clone.LastChangeSet = DateTime.UtcNow.Ticks;

            // Skip submitting changes if there was no change
            var changes = ConfigurationAdapter<cuXDSiteConnectionItem>.GetElementUpdates(clone, connection);
            if (!changes.IsEmpty)
            {
                // Copies exactly the six fields changed on the clone onto the stored item within
                // the batch.
                batchFolderUpdate.UpdateItem<cuXDSiteConnectionItem>(connection, item =>
                {
                    item.KeyChainId = clone.KeyChainId;
                    item.AccountName = clone.AccountName;
                    item.ProxySettings = clone.ProxySettings;
                    item.SiteId = clone.SiteId;
                    item.ConnectVia = clone.ConnectVia;
                    item.LastChangeSet = clone.LastChangeSet;
                });
                // Submitted only when the comparison found differences.
                await treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false);
            }
        }
    }
}
