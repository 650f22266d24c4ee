/*
 * Supplies private helpers for the PowerShell configuration service, covering four jobs: resolving
 * computers from a batch folder update, staging security roles and permissions into update
 * batches, submitting those batches, and converting stored records into PowerShell contract
 * objects. CreateRole returns the staged RoleData, and that role's RoleId is what
 * CreatePermissions writes into each permission entry's role state. UpdateSecurityPolicies and
 * UpdateSecurityRoles then send their batch with the batch's own Version, and turn rejected
 * statuses, timeouts and other exceptions into PSInvalidOperationException for the cmdlet caller.
 * SatisfiesQuery filters permission entries by regex, and the conversion methods read the
 * instance's cluster-site and key-chain components.
 */
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Common.Logging;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.EmailServers;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Models.Memberships; 
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Contract.Sites.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.ServiceDiscovery.Common;
using Newtonsoft.Json;
using CalnoRix;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.MessageBus.Entities;
using CalnoRix.ZalriVio.Tracing;
using AzureKeyChainIdItem = CalnoRix.ZalriVio.Client.Folders.AzureKeyChainIdItem;
using RoleMember = ZalriVio.ConfigurationModels.Models.SharedModels.RoleMember;
using RoleMemberData = CalnoRix.ZalriVio.CoreComponents.RoleMemberData;
using PolicyRoleDescriptor = ZalriVio.PowerShell.Common.Contract.Permissions.Data.PolicyRoleDescriptor;
using PermissionEntryInfo = ZalriVio.PowerShell.Common.Contract.Permissions.Data.PermissionEntryInfo;
using System.Security.Cryptography.X509Certificates;
using ZalriVio.ConfigurationModels.Models.JsonEmailTemplate;
using ZalriVio.ConfigurationModels.Models.Triggers.RuleConditional;
using ZalriVio.ConfigurationModels.Models.Triggers.RuleConditional.Pickers;
using ZalriVio.ConfigurationModels.Models.Triggers.TriggerConfigurationModels;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Vendor;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Contract.Freshservice;
using ZalriVio.PowerShell.Common.Contract.Memberships;
using ZalriVio.PowerShell.Common.Contract.MessageBroker;
using ZalriVio.PowerShell.Common.Contract.OauthCredentials;
using ZalriVio.PowerShell.Common.Contract.SiteFolder;
using ZalriVio.PowerShell.Common.Contract.ThirdPartyLicense.Vendor;
using ZalriVio.PowerShell.Common.Contract.Triggers.OutpostDumpViewTemplates;
using ZalriVio.PowerShell.Common.Contract.Triggers.RuleConditional;
using ZalriVio.PowerShell.Common.Contract.Triggers.RuleConditional.Data.DataModels;
using ZalriVio.PowerShell.Configuration.MessageBroker;
using ZalriVio.PowerShell.Configuration.MessageBroker.ObjectAdapters;
using ZalriVio.PowerShell.Configuration.OauthCredentials;
using ZalriVio.PowerShell.Configuration.OauthCredentials.ObjectAdapters;
using ZalriVio.PowerShell.Configuration.RemoteDesktops;
using ZalriVio.PowerShell.Configuration.SiteFolder;
using ZalriVio.PowerShell.Configuration.SmtpRelaySettings;
using ZalriVio.PowerShell.Configuration.SmtpRelaySettings.ObjectAdapters;
using ZalriVio.PowerShell.Configuration.SupportingConfiguration.CommonWork;
using ZalriVio.ServiceDiscovery.MongoDB;
using ZalriVio.UserManagement.Contracts;
using ZalriVio.UserManagement.Contracts.Models;
using ZalriVio.UserManagement.Contracts.Models.Products;
using ZalriVio.UserManagement.Contracts.Services;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Zenoss;
using paClient;
using paClientLibrary.Integrations.Zenoss;
using paClient.Resx;
using CalnoRix.ZalriVio.Client.BigData;
using CalnoRix.ZalriVio.ConfigurationModels.Models.BusinessIntelligence;
using CalnoRix.ZalriVio.CoreComponents.SecOps;
using CalnoRix.ZalriVio.Realtime;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Indexes the computers of one batch folder update three ways, once, so each descriptor
        /// lookup is a dictionary hit instead of a scan of the whole list.
        /// </summary>
        private class FoldersLookupContext
        {
            private readonly Dictionary<string, cuComputerTreeItem> _netBiosDictionary;
            private readonly Dictionary<string, cuComputerTreeItem> _idDictionary;
            private readonly Dictionary<string, List<cuComputerTreeItem>> _groupLookupDictionary;

            public FoldersLookupContext(BatchFolderUpdate batchUpdate)
            {
                // Keyed by sFQDN with ordinal case-insensitive comparison. ToDictionary throws if
                // two computers share an FQDN differing only in case, so such a batch fails when
                // the context is built.
                _netBiosDictionary =
                    batchUpdate
                        .Computers
                        .ToDictionary(c => c.sFQDN, StringComparer.OrdinalIgnoreCase);

                // Computers with a blank NetBios are left out, and the rest are kept as lists
                // because several computers can share one NetBios name. Keeping the lists lets
                // GetComputer tell a unique match from an ambiguous one.
                _groupLookupDictionary =
                    batchUpdate
                        .Computers
                        .Where(c => !string.IsNullOrWhiteSpace(c.NetBios))
                        .GroupBy(c => c.NetBios, StringComparer.InvariantCultureIgnoreCase)
                        .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);

                // Keyed by ObjectGuid, case-insensitive. As with the FQDN index, a repeated
                // ObjectGuid makes the constructor throw.
                _idDictionary =
                    batchUpdate
                        .Computers
                        .ToDictionary(c => c.ObjectGuid, StringComparer.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Resolution order is Id, then exact FQDN, then a NetBios name held by exactly one
            /// computer. Null means no match or an ambiguous match.
            /// </summary>
            public cuComputerTreeItem GetComputer(ObjectDescriptor computerDescriptor)
            {
                // A non-empty Id decides the result alone. If the Id is not indexed, null is
                // returned even when NameOrPath would have matched.
                if (!string.IsNullOrEmpty(computerDescriptor.Id))
                {
                    return _idDictionary.GetValueOrDefault(computerDescriptor.Id);
                }
                
                // A null NameOrPath becomes the empty string because Dictionary.TryGetValue throws
                // on a null key. The empty string matches no NetBios group, since blank NetBios
                // names were excluded.
                var value = computerDescriptor.NameOrPath ?? string.Empty;

                if (_netBiosDictionary.TryGetValue(value, out var computer))
                    return computer;

                if (_groupLookupDictionary.TryGetValue(value, out var computers))
                {
                    // Two computers both named "WS01" by NetBios make the name ambiguous, so
                    // neither is returned.
                    if (computers.Count() != 1)
                        return null;

                    return computers.FirstOrDefault();
                }

                return null;
            }
        }

        /// <summary>
        /// Stages one role in the roles batch, starting from the existing RoleModel when the name
        /// is known and from a fresh ObjectId otherwise. The returned role carries the RoleId that
        /// permissions must reference.
        /// </summary>
        private static RoleData CreateRole(Dictionary<string, RoleModel> roles, SecurityRolesUpdate batch, PolicyRoleDescriptor roleInfo)
        {
            RoleData role;
            // The match on RoleName uses whatever key comparer the caller built the roles
            // dictionary with.
            var exists = roles.TryGetValue(roleInfo.RoleName, out var roleModel);
            if (exists)
            {
                role = new RoleData(roleModel);
            }
            else
            {
                role = new RoleData
                {
                    RoleId = ObjectIdProvider.NewObjectId,
                    Name = roleInfo.RoleName
                };
            }

            // A null member list adds nothing. Members are appended to role.Members with no
            // duplicate check in this method.
            if (roleInfo.Members != null)
            {
                roleInfo
                    .Members
                    .Select(x => new RoleMember(x))
                    .Select(x => new RoleMemberData(x))
                    .ForEach(x => role.Members.Add(x));
            }

            // Known roles go through TryUpdate and new ones through TryAdd. The boolean results
            // are not inspected.
            if (exists)
                batch.TryUpdate(role);
            else
                batch.TryAdd(role);

            return role;
        }

        /// <summary>
        /// For every folder in the ACL and every operation entry, makes sure the batch holds a
        /// permission entry, then records Allow or Deny for the given role on it.
        /// </summary>
        private static void CreatePermissions(
            ISecurityPoliciesComponent policiesComponent,
            SecurityPoliciesUpdateBatch batch,
            PermissionAcl[] acl,
            RoleData role)
        {
            if (acl != null)
                foreach (var item in acl)
                {
                    // A null or empty FolderId is rewritten in the caller's ACL item to the
                    // all-zero Guid string. This maps folderless entries to one fixed key in the
                    // batch.
                    item.FolderId = item.FolderId.IsNullOrEmpty() ? Guid.Empty.ToString() : item.FolderId;
                    foreach (var entry in item.Entries)
                    {
                        // If the batch has no entry for this folder and operation, one is seeded
                        // from the component's default entry before the role state is set.
                        if (!batch.TryGetPermissionEntry(item.FolderId ?? Guid.Empty.ToString(), entry.OperationId, out var permission))
                        {
                            // An operation with no default permission entry is skipped without
                            // error, so unknown operation ids leave no trace in the batch.
                            if (!policiesComponent.TryGetDefaultPermissionEntry(entry.OperationId, out var defaultPermission))
                                continue;

                            permission = new PermissionEntryData(defaultPermission);
                            batch.AddOrUpdatePermissionEntry(permission);
                        }

                        // By this point the batch is known to hold the entry, whether it already
                        // existed or was just seeded.
                        batch.SetPermissionRoleState(
                            item.FolderId,
                            entry.OperationId,
                            role.RoleId,
                            entry.Allow ? PermissionRoleState.Allow : PermissionRoleState.Deny);
                    }
                }
        }

        /// <summary>
        /// Submits the policies batch against batch.Version. UnknownOperation and UnknownRole raise
        /// errors, while VersionConflict and any status not listed return normally.
        /// </summary>
        private static async Task UpdateSecurityPolicies(
            ISecurityPoliciesComponent component,
            SecurityPoliciesUpdateBatch batch,
            TimeSpan timeout)
        {
            // Kept so a timeout can report elapsed time. For example, 30.7 seconds is reported as
            // 30, because of the cast to long.
            var started = DateTime.Now;

            try
            {
                var result = await component.Update(batch, batch.Version);

                switch (result.Status)
                {
                    case SecurityPoliciesUpdateStatus.VersionConflict:
                        break;
                    case SecurityPoliciesUpdateStatus.UnknownOperation:
                        // Only the first unknown operation that has a non-blank display name is
                        // reported. ServerMessages.Label_Unknown is used when none has one.
                        var invalidOperations = batch
                            .OperationDefinitions
                            .Where(o => o.State == EntityUpdateState.Unknown)
                            .Select(o => o.Entity.Details.OperationDisplayName)
                            .FirstOrDefault(o => !string.IsNullOrWhiteSpace(o))
                                                ?? ServerMessages.Label_Unknown;
                        throw new PSInvalidOperationException(string.Format(ServerMessages.Message_CouldNotUpdateSecurityPoliciesInvalidOperations, invalidOperations));

                    case SecurityPoliciesUpdateStatus.UnknownRole:
                        // The same rule applies to roles: the first unknown role with a non-blank
                        // name, otherwise the Unknown label.
                        var invalidRoles = batch
                            .Roles
                            .Where(r => r.State == EntityUpdateState.Unknown)
                            .Select(r => r.Entity.Details.Name)
                            .FirstOrDefault(n => !string.IsNullOrWhiteSpace(n))
                                           ?? ServerMessages.Label_Unknown;
                        throw new PSInvalidOperationException(string.Format(ServerMessages.Message_CouldNotUpdateSecurityPoliciesInvalidRoles, invalidRoles));
                }
            }
            catch (TimeoutException)
            {
                var span = DateTime.Now - started;
                throw new PSInvalidOperationException(string.Format(ServerMessages.Message_CouldNotUpdateSecurityPoliciesTimeout, (long)span.TotalSeconds));
            }
            catch (Exception e)
            {
                // The original exception is logged here, and the caller only receives the generic
                // message.
                log.Error(e);
                throw new PSInvalidOperationException(ServerMessages.Message_CouldNotUpdateSecurityPolicies);
            }
        }

        /// <summary>
        /// Submits the roles batch against batch.Version. Success returns, and each of Error,
        /// VersionConflict and PolicyNotFound raises the same could-not-update message.
        /// </summary>
        private static async Task UpdateSecurityRoles(
            ISecurityRolesComponent component,
            SecurityRolesUpdate batch,
            TimeSpan timeout)
        {
            var started = DateTime.Now;

            try
            {
                var result = await component.UpdateAsync(batch, batch.Version);

                switch (result.Status)
                {
                    case SecurityRolesUpdateStatus.Success:
                        break;
                    case SecurityRolesUpdateStatus.Error:
                        throw new PSInvalidOperationException(ServerMessages.Message_CouldNotUpdateSecurityRoles);
                    case SecurityRolesUpdateStatus.VersionConflict:
                        throw new PSInvalidOperationException(string.Format(ServerMessages.Message_CouldNotUpdateSecurityRoles));
                    case SecurityRolesUpdateStatus.PolicyNotFound:
                        throw new PSInvalidOperationException(ServerMessages.Message_CouldNotUpdateSecurityRoles);
                }
            }
            catch (TimeoutException)
            {
                var span = DateTime.Now - started;
                // Elapsed whole seconds since the call started are reported, truncated as in the
                // policies path.
                throw new PSInvalidOperationException(string.Format(ServerMessages.Message_CouldNotUpdateSecurityRolesTimeout, (long)span.TotalSeconds));
            }
            catch (Exception exception)
            {
                log.Error(exception);
                throw new PSInvalidOperationException(ServerMessages.Message_CouldNotUpdateSecurityRoles);
            }
        }

        /// <summary>
        /// A null query accepts every entry. Otherwise each non-empty pattern among Group, Id and
        /// Name is tried, and any single match accepts the entry. A query whose three patterns are
        /// all empty accepts nothing.
        /// </summary>
        private static bool SatisfiesQuery(PermissionEntryInfo entry, PermissionEntryInfo query)
        {
            if (query == null)
                return true;
            
            // Patterns are unanchored regexes, so Group "Admin" matches "Domain Admins". Anchors
            // such as "^Admin$" are needed for an exact match.
            if (!query.Group.IsNullOrEmpty() && Regex.IsMatch(entry.Group, query.Group))
                return true;
            if (!query.Id.IsNullOrEmpty() && Regex.IsMatch(entry.Id, query.Id))
                return true;
            if (!query.Name.IsNullOrEmpty() && Regex.IsMatch(entry.Name, query.Name))
                return true;

            return false;
        }

        #region EUC Connections

        /// <summary>
        /// Maps an XD site connection to the cloud connection contract, filling in names that the
        /// connection itself stores only as ids.
        /// </summary>
        private ObviNexConnection ConvertToObviNexConnection(paXDSiteConnection connection)
        {
            // CustomerId is taken from the configuration Url, and Port is always DefaultHttpsPort.
            var ccSettings = new ObviNexConnection
            {
                ConnectionId = connection.ID,
                CustomerId = connection.XDConfiguration.Url,
                Port = DefaultHttpsPort,
                SiteName = clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.ClusterId.ToString() == connection.ID)?.SiteName,
                Credentials = connection.XDConfiguration.KeyChainId,
                DataCollectorNames = connection.XDConfiguration.ConnectVia.Select(x => x.Value.DisplayName).ToList(),
                ProxySettings = connection.XDConfiguration.ProxySettings == null ? null : new ZalriVio.PowerShell.Common.Contract.CloudConnection.Data.ProxySettings()
                {
                    ProxyType = (ProxyType)connection.XDConfiguration.ProxySettings.ProxyType,
                    ProxyAddress = connection.XDConfiguration.ProxySettings.ProxyAddress,
                    ProxyPort = connection.XDConfiguration.ProxySettings.ProxyPort,
                    RequiresAuthentication = connection.XDConfiguration.ProxySettings.RequiresAuthentication,
                    AuthenticationScheme = (AuthenticationScheme)connection.XDConfiguration.ProxySettings.AuthenticationScheme,
                    Credential = keyChainFactory.GetAllItems(false).FirstOrDefault(c => c.Key == connection.ProxyCredential)?.FriendlyName
                }
            };
            return ccSettings;
        }

        #endregion

        #region Shared Credentials

        /// <summary>
        /// Delegates the whole conversion to ToSharedCredentials.
        /// </summary>
        private SharedCredentials ConvertSharedCredentials(SharedCredentialsItemModel source)
        {
            return ToSharedCredentials(source);
        }

        #endregion
    }
}
