/*
 * Manages shared credential sets and registers EUC connections. A password change finds the stored
 * model by key and checks the site scope, which applies only in independent-site mode. For shared
 * sets it also checks the caller's permission. It then writes the item into one or two key chains,
 * updates the component and saves the console configuration. AddHorizonEucConnection resolves
 * credentials by friendly name, validates the request and the live connection, and builds either
 * one connection item or one item per pod. Each item is added to the folder tree under a single
 * update token that is submitted at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.BuiltIn;
using ZalriVio.ConfigurationModels.Models.ChangesLock;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Interface;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Extentions;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using HorizonCommon.HorizonObjects;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Registration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Common.Components;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.Services;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        /// <summary>
        /// Replaces the password of an existing credential set found by key. It throws
        /// ArgumentException when no set matches, when the set is of the user-assigned managed
        /// identity type, or when the set lies outside the monitor's site in independent-site mode.
        /// It also throws when the set is shared and the caller lacks the Allow permission.
        /// </summary>
        public void UpdateCredentialsPassword(string key, ProtectedString newPassword)
        {
            var credsModel = SharedCredentialsComponent.Objects.FirstOrDefault(criteria => new SharedCredentialsComponentsFilter(key).Filter(criteria));
            if (credsModel == null)
                throw new ArgumentException($"Credentials with provided key {key} don't exist");
            if (credsModel.CloudCredentialType == ZalriVio.Common.Enums.CloudCredentialType.UserAssignedMI)
                throw new ArgumentException("Password cannot be set for UserAssignedMI credentials type.");
            ValidateSiteScope(credsModel.SiteId);

            // The converted item carries the new password and a fresh UTC tick timestamp. It is
            // stamped with the local monitor's client id, or null when no local monitor is found.
            var updatedCreds = credsModel.ConvertToKeyChainItem();
            updatedCreds.MonitorId = ServiceMonitorInfo.FindLocalMonitor(MonitorClientsComponent.Model)?.ClientId;
            updatedCreds.Creds.SetPassword(newPassword.GetPlainText());
            updatedCreds.TimeStamp = DateTime.UtcNow.Ticks;

            // Shared sets go only to the shared chain, and only after a permission check built
            // from the caller's UPN and email. Non-shared sets are written to both the
            // monitor-shared and primary chains without that check.
            if (updatedCreds.IsShared)
            {
                var principal = PrincipleContext.FromUpnAndEmail(GetCallerUpn(), GetCallerUserEmail(), null);

                if (!CredentialsPermissionProvider.Instance.IsSharedCredentialsAllowed(key, principal))
                    throw new ArgumentException("You do not have permission to change the password for this credential set. Ensure that you have the 'Allow' permission assigned for this credential in the Security Policy");

                KeyChainFactory.SharedChain.AddOrEditItem(updatedCreds);
            }
            else
            {
                KeyChainFactory.MonitorSharedChain.AddOrEditItem(updatedCreds);
                KeyChainFactory.PrimaryChain.AddOrEditItem(updatedCreds);
            }

            // The component update runs only after the chains are written, and SaveConfiguration
            // then persists the console configuration.
            var result = SharedCredentialsComponent.Update(updatedCreds.ToModel(), true, null, OperationType.ForegroundOperation);
            consoleEngine.SaveConfiguration();
        }

        /// <summary>
        /// A friendly name must be unused in the chain the item will land in. That is the shared
        /// chain for shared sets and the monitor-shared chain otherwise. A name already taken
        /// throws.
        /// </summary>
        private void ValidateFriendlyName(string friendlyName, bool isShared)
        {
            var friendlyNameAvailable = isShared ?
                KeyChainFactory.SharedChain.IsFriendlyNameAvailable(friendlyName) :
                KeyChainFactory.MonitorSharedChain.IsFriendlyNameAvailable(friendlyName);

            if (!friendlyNameAvailable)
                throw new ArgumentException($"Credentials with Friendly Name {friendlyName} exist");
        }

        /// <summary>
        /// Builds a key chain item from a credentials model. For user-assigned managed identity a
        /// fixed literal is stored as the password and creds.Password is never read. Every other
        /// type takes the model's password and is recorded as SystemAssignedMI. IsShared is copied
        /// from IsSharedWithUser.
        /// </summary>
        private KeyChainItem CreateKeyChainItem(SharedCredentials creds, string monitorId)
        {
            var sharedCreds = new sxCredentials
            {
                UserDomain = creds.Domain,
                UserName = creds.UserName
            };

            if (creds.CloudCredentialType == CloudCredentialType.UserAssignedMI)
            {
                sharedCreds.SetPassword("user-assigned-managed-credentials");
            }
            else
            {
                sharedCreds.SetPassword(creds.Password.GetPlainText());
            }

            return new KeyChainItem
            {
                FriendlyName = creds.FriendlyName,
                Key = creds.Key,
                Creds = sharedCreds,
                IsCloud = creds.IsCloud,
                CloudCredentialType = creds.CloudCredentialType == CloudCredentialType.UserAssignedMI ? KeyChainCloudCredentialType.UserAssignedMI : KeyChainCloudCredentialType.SystemAssignedMI,
                MonitorId = monitorId,
                TimeStamp = DateTime.UtcNow.Ticks,
                IsShared = creds.IsSharedWithUser,
                SiteId = creds.SiteId
            };
        }

        /// <summary>
        /// Converts an optional site name into a site id. Outside independent-site mode, a null or
        /// empty name gives a null id. A name that matches no site always throws.
        /// </summary>
        private string ResolveSiteId(string siteName)
        {
            string credentialsSiteId = null;
            if (!string.IsNullOrEmpty(siteName))
            {
                credentialsSiteId = siteMap.Value.GetSiteBySiteName(siteName)?.SiteId;
                if (credentialsSiteId == null)
                    throw new ArgumentException($"There was not found site by site name {siteName}");
            }

            // In independent-site mode the All site name is refused. A missing id falls back to
            // the local monitor's cluster site before the scope check runs.
            if (independentSitesHelper.Value.IsIndependentSiteMode)
            {
                if (siteName == SiteMap.AllSitesName)
                    throw new ArgumentException("In independent site mode 'All' site for credentials is prohibited.");

                var monitorSiteId = ServiceMonitorInfo.FindLocalMonitor(MonitorClientsComponent.Model)?.ClusterSite;
                credentialsSiteId = credentialsSiteId ?? monitorSiteId;
            }

            ValidateSiteScope(credentialsSiteId);

            return credentialsSiteId;
        }

        /// <summary>
        /// Does nothing outside independent-site mode. In that mode the id must pass
        /// SiteMap.IsInScope with its second argument set to true, or ArgumentException is thrown.
        /// </summary>
        private void ValidateSiteScope(string credentialsSiteId)
        {
            if (independentSitesHelper.Value.IsIndependentSiteMode)
            {
                if (!SiteMap.IsInScope(credentialsSiteId, true))
                    throw new ArgumentException("In independent site mode site for credentials should be the same as Monitor site.");
            }
        }

        public void AddHorizonEucConnection(AddEucConnectionRequest request)
        {
            try
            {
                log.Debug($"AddHorizonEUCConnection AddEucConnectionRequest: ConnectionName={request.ConnectionName}, ServerName={request.ServerName}, SiteName={request.SiteName}, Credentials={request.Credentials}, DataCollectorName={JoinCredentialNames(request.DataCollectorNames)}, FailoverList={JoinCredentialNames(request.FailoverList)}");

                var siteMap = ServiceDirector.GetService<ISiteMap>();
                var usedConnections = new List<cuXDSiteConnectionItem>();
                log.Debug("AddHorizonEUCConnection - Get KeyChainItems");
                // Friendly names are compared ignoring case across all key chain items, and the
                // first match is used. When nothing matches, null goes on to ValidateRequestData.
                var selectedKeyChainItem = KeyChainFactory.Instance.GetAllItems(false)
                    .FirstOrDefault(_ => _.FriendlyName.Equals(request.Credentials, StringComparison.OrdinalIgnoreCase));

                log.Debug($"AddHorizonEUCConnection - Received KeyChainItems: friendlyNames={selectedKeyChainItem?.FriendlyName}");
                // This site id is kept when the request has no site name. A name that does not
                // resolve replaces it with null, which is then passed to validation.
                var siteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    var siteName = request.SiteName;
                    siteId = siteMap.GetSiteBySiteName(siteName)?.SiteId;
                    log.Debug($"AddHorizonEUCConnection - Received Site Id={siteId} by SiteName={siteName}");
                }

                var errors = ValidateRequestData(selectedKeyChainItem,
                    siteId,
                    false,
                    request.ServerName,
                    request.ConnectionName);

                // All validation messages are joined with single spaces into one
                // ArgumentException, thrown before any folder tree change.
                if (errors.Any())
                {
                    throw new ArgumentException(string.Join(" ", errors));
                }

                log.Debug($"AddHorizonEUCConnection - Validated request data successfully");

                var newConnection = GetConifguration(request, selectedKeyChainItem.GetKey());
                var connectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
                // ValidateConnection fills connectVia and returns the pod list, the failover list
                // and the instance UUID used below.
                var validationResult = ValidateConnection(request.DataCollectorNames, connectVia, request.ServerName, newConnection, selectedKeyChainItem, null);
                var podList = validationResult.PodList;
                log.Debug($"AddHorizonEUCConnection - Received PodList from validation: count={podList.Count}, podList={JoinCredentialNames(podList.Select(__ => __.ToString()))}");

                log.Debug($"AddHorizonEUCConnection - Received FailOverList from validation: count={(validationResult.FailOverList?.Count)}, failoverList={JoinCredentialNames(validationResult.FailOverList?.Select(__ => __.ToString()))}");

                var updateToken = treeItemUpdateDispatcher.InitializeUpdate();
                // Failover defaults to every entry validation returned, or to an empty list when
                // it returned null. If the request names failover entries, only those matching a
                // returned entry's ToString, ignoring case, are kept, in the request's order. For
                // example, a request of [b, x] against returned [a, b] gives [b]. ToDictionary
                // throws if two returned entries share a string.
                var failOverList = new List<FailOverItem>(validationResult.FailOverList ?? Array.Empty<FailOverItem>());

                if (validationResult.FailOverList != null)
                {
                    if (request.FailoverList != null)
                    {
                        var resultFailOverList = validationResult.FailOverList.ToDictionary(fo => fo.ToString(),
                            StringComparer.OrdinalIgnoreCase);

                        failOverList = request.FailoverList.Where(resultFailOverList.ContainsKey)
                            .Select(fo => resultFailOverList[fo]).ToList();
                    }
                }

                // Port 443 is appended to the URL built by GetConifguration, before the item is
                // copied into per-pod configurations.
                newConnection.Url += ":443";
                newConnection.UpdateFailOverList(failOverList);
                newConnection.ConnectVia = connectVia;
                newConnection.SiteId = siteId;
                newConnection.ObjectGuid = validationResult.InstanceUUID;
                newConnection.AccountName = selectedKeyChainItem.GetAccount();
                // An empty pod list marks the connection as standard. It is then placed directly
                // under the root folder obtained from CreateXDRoot with the same token.
                newConnection.IsHorizonStandard = !podList.Any();

                var rootFolder = repositoryTree.CreateXDRoot(updateToken, true);

                if (newConnection.IsHorizonStandard)
                {
                    newConnection.ParentGuid = rootFolder.ObjectGuid;
                    usedConnections.Add(newConnection);
                }
                else
                {
                    // With pods, an environment folder named after the connection and keyed by the
                    // instance UUID becomes the parent. GetConfigurations produces one item per
                    // pod, using the requested failover names.
                    rootFolder = consoleEngine.FolderTree.CreateHZEnvironmentFolder(updateToken, request.ConnectionName, validationResult.InstanceUUID, rootFolder);
                    usedConnections.AddRange(GetConfigurations(validationResult.PodList, newConnection, rootFolder, request.FailoverList, selectedKeyChainItem.GetKey()));
                }

                // Every item is added under the same update token, so none of them is applied
                // until SubmitChanges runs.
                foreach (var connection in usedConnections)
                {
                    log.Debug($"AddHorizonEUCConnection - AddNewConnection:url={connection.Url},objectGuid={connection.ObjectGuid},accountName={connection.AccountName},failoverList={JoinCredentialNames(connection.GetFailOverList()?.Select(__ => __.ToString()))}parentGuid={connection.ParentGuid},siteId={connection.SiteId}isHorizonStandard={connection.IsHorizonStandard}connectVia={JoinCredentialNames(connection.ConnectVia?.Select(cv => cv.Value.Address.ToString()))}");
                    consoleEngine.FolderTree.AddNewConnection(updateToken, rootFolder, connection);
                }

                log.Debug("AddHorizonEUCConnection - SubmitChanges start");
                // The submit task is waited on synchronously, which blocks this call until the
                // tree update finishes.
                treeItemUpdateDispatcher.SubmitChanges(updateToken, false, null, false).GetAwaiter().GetResult();
                log.Debug("AddHorizonEUCConnection - Changes were submitted successfully");
            }
            catch (Exception ex)
            {
                log.Error("AddHorizonEUCConnection failed", ex);
                // Any failure is logged with its exception and rethrown with its original stack
                // trace.
                throw;
            }
        }
    }
}
