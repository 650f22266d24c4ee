/*
 * Handles a few console settings and the PowerShell-facing management of security roles and their
 * folder permissions. SetupPolicy loads the roles and policies components, stages a role insert or
 * update with UpsertRole, and stages per-folder allow and deny states with ApplyRoleAcls. It then
 * sends both changes to their controllers at the same time and waits until each reports a
 * consistent state. SetupPolicy, ListRoles and GetRole all match roles by name without regard to
 * case and skip any name in PolicyConstants.IgnoredRoleNames.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Services;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using log4net;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.Common.Enums;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService: SecuredBasePowerShellService<IConfigurationService>,
        ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService,
        ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        public void SetBrokerRatio(SetBrokerRatioRequest request)
        {
            // The cast throws InvalidCastException if the provider does not implement
            // ISingleObjectComponent over AdvancedSettingsModel.
            var advancedSettings = (ISingleObjectComponent<ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.AdvancedSettingsModel>)consoleEngine.GetProvider<IAdvancedSettingsComponent>();
            var newSettings = advancedSettings.Object.WithBrokerRatio(request.BrokerRatio);

            // Blocks the calling thread until the submit completes, and rethrows any failure from
            // the submit.
            advancedSettings.SubmitChanges(newSettings, null, false).GetAwaiter().GetResult();
        }

        private void LogVerbose(string message)
        {
            try
            {
                // ILog has no Verbose method, so the call goes through the underlying logger at
                // Level.Verbose. Any exception is swallowed so that logging can never fail the
                // caller.
                log.Logger.Log(null, log4net.Core.Level.Verbose, message, null);
            } catch(Exception){ }
        }
        public bool IsAlive()
        {
            // Returns true whenever the call reaches the service, so a caller can use it as a
            // liveness probe.
            return true;
        }

        public RepositoryTreeAdapter CreateRepositoryTreeAdapter()
        {
            log.Debug("Creating new RepositoryTreeAdapter instance");
            // Each call builds a new adapter over the engine's records database.
            return new RepositoryTreeAdapter(consoleEngine, consoleEngine.RecordsDB, null);
        }

        public async Task<PermissionsResponse> SetupPolicy(SetupPolicyRequest request)
        {
            var rolesComponent = (CalnoRix.ZalriVio.Client.SecurityRolesComponent)consoleEngine.GetProvider<ISecurityRolesComponent>();
            // Implicit roles are loaded before the roles state is read on the next line.
            rolesComponent.LoadImplicitRoles();

            // ToDictionary throws ArgumentException if two roles that are not ignored have names
            // that differ only in case.
            var existingRoles = rolesComponent.SecurityRolesState.GetRolesState().Values.Where(i => !PolicyConstants.IgnoredRoleNames.Contains(i.Name)).ToDictionary(i => i.Name, StringComparer.OrdinalIgnoreCase);
            var rolesUpdate = new SecurityRolesUpdate();
            // This only stages the change in rolesUpdate. Nothing is persisted until
            // SaveSecurityRolesAsync runs.
            var role = UpsertRole(existingRoles, rolesUpdate, request.Policy);

            var policiesComponent = (CalnoRix.ZalriVio.Client.SecurityPoliciesComponent)consoleEngine.GetProvider<ISecurityPoliciesComponent>();
            // Default permissions are needed because ApplyRoleAcls seeds missing batch entries
            // from them.
            policiesComponent.LoadImplicitDefaultPermissions();

            var batch = policiesComponent.CreateUpdateBatch();
            ApplyRoleAcls(policiesComponent, batch, request.Policy.Acls, role);

            // default(TimeSpan) sends a zero Delay. Both saves start before either is awaited, so
            // they run at the same time, and WhenAll rethrows a failure from either one.
            var rolesTask = SaveSecurityRolesAsync(rolesComponent, rolesUpdate, default(TimeSpan));
            var policiesTask = SaveSecurityPoliciesAsync(policiesComponent, batch, default(TimeSpan));
            await Task.WhenAll(policiesTask, rolesTask).ConfigureAwait(false);

            return new PermissionsResponse();
        }

        public List<PermissionEntryInfo> ListOperations(PermissionEntryInfo filterLike)
        {
            try
            {
                // Flattens each scheme group into (group, operation) pairs and then applies the
                // optional filter. Any exception, including an invalid regex pattern in the
                // filter, produces an empty list.
                return
                SecurityPolicyFactory.Instance.Scheme.Items.Values.SelectMany(i => i.PolicyItems.Select(v => (group: i, op: v)))
                        .Select(s => new PermissionEntryInfo { Group = s.group.GroupId, Id = s.op.ItemId, Description = s.op.ItemDescription, Name = s.op.ItemName })
                        .Where(i => MatchesFilter(i, filterLike))
                        .ToList();
            }
            catch (Exception)
            {
                return new List<PermissionEntryInfo>();
            }
        }

        public List<PolicyRoleDescriptor> ListRoles()
        {
            var rolesComponent = CalnoRix.Services.ServiceDirector.GetService<ISecurityRolesComponent>();
            // The dictionary step deduplicates nothing. It only throws when two names collide
            // without regard to case.
            return
                rolesComponent.SecurityRolesState.GetRolesState().Values
                .Where(i => !PolicyConstants.IgnoredRoleNames.Contains(i.Name))
                .ToDictionary(i => i.Name, StringComparer.OrdinalIgnoreCase)
                .Values
                .Select(i => new PolicyRoleDescriptor { RoleName = i.Name })
                .ToList();
        }

        public PolicyRoleDescriptor GetRole(string roleName, bool explicitOnly)
        {
            var rolesComponent = CalnoRix.Services.ServiceDirector.GetService<ISecurityRolesComponent>();
            var policiesComponent = CalnoRix.Services.ServiceDirector.GetService<ISecurityPoliciesComponent>();

            // The name lookup ignores case. A null roleName makes TryGetValue throw.
            if (rolesComponent.SecurityRolesState.GetRolesState().Values.Where(i => !PolicyConstants.IgnoredRoleNames.Contains(i.Name)).ToDictionary(i => i.Name, StringComparer.OrdinalIgnoreCase).TryGetValue(roleName, out var role))
            {
                // With explicitOnly false, the default permissions are wrapped and unioned with
                // the stored entries.
                var effectivePermissions = explicitOnly ? policiesComponent.GetAllEntries() : policiesComponent.GetAllEntries().Union(policiesComponent.DefaultPermissions.Values.Select(p => new ModelWrapper<PermissionEntryModel> { Model = p }));

                // Entries with an empty FolderId are dropped, and the rest are grouped per folder.
                // An operation is reported as allowed only if the entry's Allow map holds true for
                // this role's id. An explicit deny and a missing entry both come out as false.
                var foldersPermissions =
                effectivePermissions
                    .Where(k => k.Model.FolderId != Guid.Empty).GroupBy(k => k.Model.FolderId.ToString())
                    .Select(gr => new PermissionAcl
                    {
                        FolderId = gr.Key,
                        Entries = gr.Select(kk => (
                            Id: kk.Model.PermissionOperationId,
                            IsAllowed: kk.Model.Role.Allow != null ? kk.Model.Role.Allow.TryGetValue(role.RoleId, out var explicitallowed) ? explicitallowed : false : false
                        )).Select(i => new PermissionAce { OperationId = i.Id, Allow = i.IsAllowed }).ToArray()
                    })
                    .ToArray();

                // Members is null when the role has no member list. An account type other than
                // Group or LocalAccount leaves both flags false.
                return new PolicyRoleDescriptor { RoleName = role.Name, Members = role.RoleMembers?.Select(i => new PrincipleDescriptor { Id = i.AccountId, IsGroup = i.AccountType == RoleMemberAccountType.Group, IsLocal = i.AccountType == RoleMemberAccountType.LocalAccount }).ToArray(), Acls = foldersPermissions };
            }

            // An unknown or ignored role returns only the requested name, with null Members and
            // Acls.
            return new PolicyRoleDescriptor { RoleName = roleName };
        }

        private static RoleData UpsertRole(Dictionary<string, RoleModel> existingRoles, SecurityRolesUpdate rolesUpdate, PolicyRoleDescriptor descriptor)
        {
            RoleData role = null;
            // When an existing role is found, it keeps its stored name casing, not the casing in
            // the request.
            var exists = existingRoles.TryGetValue(descriptor.RoleName, out var existingRole);
            if (exists)
            {
                role = new RoleData(existingRole);
            }
            else
            {
                role = new RoleData
                {
                    Name = descriptor.RoleName,
                    RoleId = ObjectIdProvider.NewObjectId
                };
            }

            // Members are only added or updated, never removed. A null Members list leaves the
            // existing membership unchanged.
            if (descriptor.Members != null)
            {
                // Any principal that is not a group is stored as LocalAccount. A group's Name is
                // the text after the last backslash, so "DOMAIN\Admins" gives "Admins", and an id
                // with no backslash keeps the whole id.
                descriptor.Members
                    .Select(v => new RoleMember { AccountId = v.Id, AccountType = v.IsGroup ? RoleMemberAccountType.Group : RoleMemberAccountType.LocalAccount, Name = v.IsGroup ? v.Id.Split('\\').Last() : null })
                    .Select(m => new RoleMemberData(m))
                    .ForEach(member => role.AddOrUpdateRoleMember(member));
            }

            // The results of TryUpdate and TryAdd are ignored.
            if (exists)
            {
                rolesUpdate.TryUpdate(role);
            }
            else
            {
                rolesUpdate.TryAdd(role);
            }

            return role;
        }

        private static void ApplyRoleAcls(ISecurityPoliciesComponent policiesComponent, SecurityPoliciesUpdateBatch batch, PermissionAcl[] acls, RoleData role)
        {
            // With no ACLs, only the role change is saved.
            if (acls == null)
            {
                return;
            }

            foreach (var acl in acls)
            {
                // A null or empty folder id is rewritten to Guid.Empty's string on the caller's
                // object. This targets the default-permission entries that have no folder.
                acl.FolderId = !string.IsNullOrEmpty(acl.FolderId) ? acl.FolderId : Guid.Empty.ToString();
                foreach (var ace in acl.Entries)
                {
                    // If the batch has no entry for this folder and operation, one is copied from
                    // the default permission. Operations with no default are skipped silently.
                    if (!batch.TryGetPermissionEntry(acl.FolderId ?? Guid.Empty.ToString(), ace.OperationId, out var entry))
                    {
                        if (!policiesComponent.TryGetDefaultPermissionEntry(ace.OperationId, out var defaultEntry))
                        {
                            continue;
                        }

                        entry = new PermissionEntryData(defaultEntry);
                        batch.AddOrUpdatePermissionEntry(entry);
                    }

                    // Allow true sets Allow, and false sets an explicit Deny, not a cleared state.
                    batch.SetPermissionRoleState(acl.FolderId, ace.OperationId, role.RoleId, ace.Allow ? PermissionRoleState.Allow : PermissionRoleState.Deny);
                }
            }
        }

        private static Task SaveSecurityPoliciesAsync(ISecurityPoliciesComponent policiesComponent, SecurityPoliciesUpdateBatch batch, TimeSpan timeout)
        {
            // Sends the batch together with the full policy scheme, and completes when the
            // controller state is consistent and no longer in process.
            return policiesComponent.SecurityPoliciesController.Send(new ModifyPermissionsRequest { UpdatePolicies = SecurityPolicyFactory.Instance.Scheme, UpdateBatch = batch, Delay = timeout }).CurrentState.WaitAsync(i => i.IsConsistent && i.NotInProcess);
        }

        private static Task SaveSecurityRolesAsync(ISecurityRolesComponent rolesComponent, SecurityRolesUpdate batch, TimeSpan timeout)
        {
            // Same wait condition as the policies save, with only the role changes in the request.
            return rolesComponent.SecurityRolesController.Send(new ModifyPermissionsRequest { UpdateRoles = batch, Delay = timeout }).CurrentState.WaitAsync(i => i.IsConsistent && i.NotInProcess);
        }

        private static bool MatchesFilter(PermissionEntryInfo item, PermissionEntryInfo filterLike)
        {
            // A null filter matches everything. Otherwise the item matches if any non-empty
            // field's pattern matches. The match is unanchored, so "Read" matches "CanRead", and a
            // filter with every field empty matches nothing.
            return filterLike == null ? true : ((string.IsNullOrEmpty(filterLike.Group) ? false : Regex.IsMatch(item.Group, filterLike.Group)) || (string.IsNullOrEmpty(filterLike.Id) ? false : Regex.IsMatch(item.Id, filterLike.Id)) || (string.IsNullOrEmpty(filterLike.Name) ? false : Regex.IsMatch(item.Name, filterLike.Name)));
        }
    }
}
