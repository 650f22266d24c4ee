/*
 * Keeps the current set of security roles for a component that runs either on a legacy public
 * configuration or on a config service, and publishes it as SecurityRolesState together with a
 * fixed list of six default roles. Role changes from either source land in storedRoles, then
 * UpdateState rebuilds SecurityRolesState and RaiseSecurityRolesUpdated reports which role ids
 * changed or were deleted. Callers take an editable update from InitializeUpdate and pass it to
 * SubmitChanges. In legacy mode the update is written into the legacy role collection, and deleted
 * roles are stripped from folder permission entries; otherwise it is sent as a changeset.
 * ValidateConfiguration seeds missing built-in roles and, on a console, gives the last default
 * role its first member.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Communicaton.Models;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.Client.SecurityPolicy;
    using CalnoRix.Collections;
    using CalnoRix.ZalriVio.CoreComponents.Adapters.ConfigService.Helpers;
    using CalnoRix.ZalriVio.CoreComponents.Extensions;
    using CalnoRix.ZalriVio.CoreComponents.Interfaces;
    using CalnoRix.ZalriVio.Store;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using global::ZalriVio.ConfigurationModels.Abstractions;

    using global::ZalriVio.ConfigurationModels.Models.SecurityRoles;

    using global::ZalriVio.ConfigurationModels.Models.SharedModels;

    public class SecurityRolesComponent : CoreComponentsBaseWithLegacyModeSupport<RoleModel>, ISecurityRolesComponent
    {
        /// <summary>
        /// Categories watched in legacy update events; the second is taken with nameof, so it
        /// follows the property name of SecurityPolicyRoleConfig.
        /// </summary>
        private static readonly string[] LegacyCategories = { "SecurityPolicyRoles", nameof(SecurityPolicyRoleConfig.SecurityPolicyRoleName) };

        private readonly IOrganizationSettingsComponent organizationSettings;

        /// <summary>
        /// Kept as a factory and invoked during each validation, so the director is resolved only
        /// when it is needed.
        /// </summary>
        private readonly Func<IZalriVioCloudServicesDirector> cloudServicesDirectorProvider;

        private SecurityPolicyRolesCollectionConfig SecurityPolicyRolesConfig
        {
            get { return PublicConfiguration.SecurityPolicyRoles; }
        }

        private cuFolderTreeConfiguration FolderTreeConfig
        {
            get { return PublicConfiguration.FolderTree; }
        }

        /// <summary>
        /// Keyed by RoleId with the default case-sensitive comparer. Deleted roles stay here as
        /// wrappers with IsDeleted set and are filtered out only when the state is built.
        /// </summary>
        private readonly ConcurrentDictionary<string, ModelWrapper<RoleModel>> storedRoles = new ConcurrentDictionary<string, ModelWrapper<RoleModel>>();

        /// <summary>
        /// The roles config is submitted first, and the folder tree is submitted only when removing
        /// deleted roles changed a permission entry.
        /// </summary>
        private async Task SubmitLegacyChangesAsync(IEnumerable<ModelWrapper<RoleModel>> updates, OperationDescriptor operationDescriptor)
        {
            ApplyToLegacyConfiguration(updates);
            await SubmitChangesViaLegacyConfigurationAdapter(SecurityPolicyRolesConfig, operationDescriptor).ConfigureAwait(false);
            if (RemoveDeletedRolesFromFolderTree(updates))
            {
                await SubmitChangesViaLegacyConfigurationAdapter(FolderTreeConfig, operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Mutates the live legacy collections in place, so the following submit sends these edits.
        /// </summary>
        private void ApplyToLegacyConfiguration(IEnumerable<ModelWrapper<RoleModel>> updates)
        {
            var roles = SecurityPolicyRolesConfig.Roles;

            var deletedBuiltInRoles = SecurityPolicyRolesConfig.DeletedBuiltInRoles;

            foreach (var securityRolesUpdateRequest in updates)
            {
                var roleModel = securityRolesUpdateRequest.Model;

                var roleId = securityRolesUpdateRequest.Model.RoleId;

                if (securityRolesUpdateRequest.IsDeleted)
                {
                    // A deleted role that exists in Roles keeps its entry and is only flagged
                    // Deleted.
                    if (roles.TryGetValue(roleId, out var config))
                    {
                        config.Deleted = true;
                    }
                    else
                    {
                        // A deleted id with no entry in Roles is recorded as a new item in
                        // DeletedBuiltInRoles, marked Deleted.
                        deletedBuiltInRoles.Add(new SecurityPolicyRoleConfig { RoleId = roleId, Deleted = true });
                    }
                }
                else
                {
                    if (roles.TryGetValue(roleId, out var existingConfig))
                    {
                        existingConfig.FillFromModel(roleModel);
                    }
                    else
                    {
                        var config = new SecurityPolicyRoleConfig();
                        config.FillFromModel(roleModel);
                        roles.Add(config);
                    }
                    // Saving a role removes any earlier deletion marker for its id, so a
                    // previously deleted role reappears.
                    deletedBuiltInRoles.Remove(roleId);
                }
            }
        }

        /// <summary>
        /// Only live roles are returned; wrappers marked deleted are dropped.
        /// </summary>
        protected override IEnumerable<RoleModel> GetModelsFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            return GetRoleWrappers(publicConfig)
                .Where(wrapper => !wrapper.IsDeleted)
                .Select(wrapper => wrapper.Model);
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            LoadLegacyRoles(e.ConfigurationObject);
        }

        private void LoadLegacyRoles(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            storedRoles.Clear();

            // Clear runs before ToDictionary, so a duplicate RoleId throws and leaves storedRoles
            // empty.
            storedRoles.AddMany(GetRoleWrappers(publicConfig).ToDictionary(wrapper => wrapper.Model.RoleId, wrapper => wrapper));

            UpdateState();
        }

        /// <summary>
        /// Maps each touched role id to whether it was removed. A later update for the same id
        /// overwrites the earlier flag. Nothing is reloaded unless a watched category has updates.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            Dictionary<string, bool> changedRoles = new Dictionary<string, bool>();
            if (LegacyCategories.Any(e.HasCategotyUpdates))
            {
                // A name change arrives on the name element, so the role is its parent element
                // instance.
                foreach (var update in e.GetCategoryUpdates(nameof(SecurityPolicyRoleConfig.SecurityPolicyRoleName)))
                {
                    var roleConfig = update.ElementObjectInfo.ParentElement.Instance as SecurityPolicyRoleConfig;
                    if (roleConfig != null)
                    {
                        changedRoles[roleConfig.RoleId] = IsRemoved(roleConfig, update.UpdateType);
                    }
                }

                // Collection updates either carry the role itself or an element owned by a role,
                // which is taken from the parent's InstanceOwner.
                foreach (var update in e.GetCategoryUpdates("SecurityPolicyRoles"))
                {
                    var roleConfig = update.ElementObject as SecurityPolicyRoleConfig;
                    if (roleConfig != null)
                    {
                        changedRoles[roleConfig.RoleId] = IsRemoved(roleConfig, update.UpdateType);
                        continue;
                    }

                    var ownerConfig = update.ElementObjectInfo.ParentElement.InstanceOwner as SecurityPolicyRoleConfig;
                    if (ownerConfig != null)
                    {
                        changedRoles[ownerConfig.RoleId] = IsRemoved(ownerConfig, update.UpdateType);
                    }
                }

                ReloadLegacyRoles(changedRoles);
            }
        }

        /// <summary>
        /// A role counts as removed on a Remove update or when its config is soft-deleted through
        /// the Deleted flag.
        /// </summary>
        private static bool IsRemoved(SecurityPolicyRoleConfig roleConfig, UpdateRequestType updateType)
        {
            return updateType == UpdateRequestType.Remove || roleConfig.Deleted;
        }

        /// <summary>
        /// The whole collection is re-read rather than patched; changedRoles is used only for the
        /// event.
        /// </summary>
        private void ReloadLegacyRoles(IDictionary<string, bool> changedRoles)
        {
            storedRoles.Clear();
            storedRoles.AddMany(SecurityPolicyRolesConfig.ToModel().ToDictionary(wrapper => wrapper.Model.RoleId, wrapper => wrapper));
            UpdateState();
            RaiseSecurityRolesUpdated(changedRoles);
        }

        /// <summary>
        /// Default roles with no stored entry are added, so in legacy mode the defaults always
        /// appear unless overridden. A stored entry with a matching id, compared
        /// case-insensitively, replaces its default. If that entry is deleted, the default is
        /// hidden too.
        /// </summary>
        private void UpdateLegacyState()
        {
            var roleModels = storedRoles.Values.Concat(DefaultRoles.Where(IsNotStored).Select(role => role.Wrap()))
                .Where(wrapper => !wrapper.IsDeleted).Select(wrapper => wrapper.Model);
            SecurityRolesState = new SecurityRolesState(roleModels, DefaultRoles);
        }

        /// <summary>
        /// Returns false without touching the folder tree when the updates contain no deletions.
        /// </summary>
        private bool RemoveDeletedRolesFromFolderTree(IEnumerable<ModelWrapper<RoleModel>> updates)
        {
            var result = false;
            var deletedRoles = updates.Where(wrapper => wrapper.IsDeleted);

            if (!deletedRoles.Any())
            {
                return result;
            }

            result = RemovePermissionCells(deletedRoles);

            return result;
        }

        private bool RemovePermissionCells(IEnumerable<ModelWrapper<RoleModel>> deletedRoles)
        {
            var removed = false;
            // Ids are lowercased on both sides so cell keys match role ids regardless of case.
            var inputRoles = deletedRoles.Select(wrapper => wrapper.Model.RoleId.ToLowerInvariant());
            // Folder items without a PermissionSet are skipped, and every permission entry of the
            // rest is scanned.
            FolderTreeConfig.GetAllFolderItems().Where(item => item.PermissionSet != null).SelectMany(item => item.PermissionSet.PermissionEntries.Values)
                .ForEach(
                    entry =>
                    {
                        var matchingKeys = entry.SecurityPolicyCells.Keys.Where(key => inputRoles.Contains(key.ToLowerInvariant()));
                        matchingKeys.ForEach(key => entry.SecurityPolicyCells.Remove(key));
                        if (matchingKeys.Any())
                        {
                            removed = true;
                        }
                    });

            return removed;
        }

        /// <summary>
        /// Converts the legacy role collection into wrappers, keeping deleted roles as wrappers
        /// with IsDeleted set.
        /// </summary>
        private static IEnumerable<ModelWrapper<RoleModel>> GetRoleWrappers(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            return publicConfig.SecurityPolicyRoles.ToModel();
        }

        public SecurityRolesComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient,
            IJsonSerializer jsonSerializer,
            IOrganizationSettingsComponent organizationSettingsComponent,
            Func<IZalriVioCloudServicesDirector> zalriVioCloudServicesDirectorProvider)
            : base(publicConfiguration, legacyConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
            // Both extra dependencies are required, so a null argument throws at construction.
            organizationSettings = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
            cloudServicesDirectorProvider = zalriVioCloudServicesDirectorProvider ?? throw new ArgumentNullException(nameof(zalriVioCloudServicesDirectorProvider));

            // The last id here is the one that ValidateConfiguration looks up to add the
            // organization owner.
            DefaultRoles = new[] {
                new RoleModel(
                    "BC436F70-3E1F-466F-962F-0918569CEA53",
                    "Local Admins",
                    "This role includes the local admins on the remote machines.\r\nBy default will have 'Allow' on all machine related actions."),

                new RoleModel(
                    "5BB612F2-CBE2-4B83-8023-BCABD67D4CF2",
                    "Organization Members",
                    "This role includes the organization members.\r\nBy default will have 'Allow' on all non machine related actions."),

                new RoleModel(
                    "044AD123-5256-4316-9FC8-A231C0734639", 
                    "ZalriVio Monitors",
                    "This role included the monitors"),

                new RoleModel(
                    "7A221FA4-AF92-4370-880B-937B69C50430", 
                    "Automation Admins",
                    "This role included the automation admin persons or groups"),

                new RoleModel(
                    "81FDC9A1-A818-43ED-B121-70CD06585739",
                    "Helpdesk",
                    "This role included the members of the organization helpdesk"),

                new RoleModel(
                    "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015", 
                    "ZalriVio Admins",
                    "This role included the organization owner"),
            };

            // Gives the state a value before any configuration is loaded: no stored roles, only
            // the defaults.
            SecurityRolesState = new SecurityRolesState(Enumerable.Empty<RoleModel>(), DefaultRoles);
        }

        public override long MinSupportedRevision => 2;

        public SecurityRolesState SecurityRolesState { get; private set; }

        public event EventHandler<SecurityRolesUpdatedEventArgs> SecurityRolesUpdated;

        public IReadOnlyCollection<RoleModel> DefaultRoles { get; }

        public override int ConfigurationVersion => RoleModel.ConfigurationVersion;

        /// <summary>
        /// Wraps the optional callback in a foreground operation descriptor and delegates to
        /// SubmitChangesAsync.
        /// </summary>
        public Task SubmitChanges(SecurityRolesUpdate securityRolesUpdate, AsyncCallback callback = null)
        {
            var operationDescriptor = OperationDescriptor.ForForegroundOperation(false, callback);
            return SubmitChangesAsync(securityRolesUpdate, operationDescriptor);
        }

        /// <summary>
        /// Does nothing when the update holds no changes. In non-legacy mode the live roles are
        /// split by the current state: ids it does not know become new, and known ids become
        /// updates.
        /// </summary>
        private async Task SubmitChangesAsync(SecurityRolesUpdate securityRolesUpdate, OperationDescriptor operationDescriptor)
        {
            if (securityRolesUpdate.HasUpdate)
            {
                if (IsLegacyMode)
                {
                    await SubmitLegacyChangesAsync(securityRolesUpdate.Update, operationDescriptor).ConfigureAwait(false);
                }
                else
                {
                    var securityRoles = securityRolesUpdate.Update
                        .Where(wrapper => !wrapper.IsDeleted)
                        .Select(wrapper => wrapper.Model)
                        .Where(IsNewRole)
                        .ToList();

                    var updatedRoles = securityRolesUpdate.Update
                        .Where(wrapper => !wrapper.IsDeleted)
                        .Select(wrapper => wrapper.Model)
                        .Where(IsKnownRole)
                        .ToList();

                    var deletedRoles = securityRolesUpdate.Update
                        .Where(wrapper => wrapper.IsDeleted)
                        .Select(wrapper => wrapper.Model)
                        .ToList();

                    // The current role state is passed as the baseline the changeset is built
                    // against.
                    var changeset = Changeset<RoleModel>.Create(securityRoles, updatedRoles, deletedRoles, SecurityRolesState.GetRolesState().Values.ToList());

                    await SubmitChangesViaConfigService(changeset, operationDescriptor);

                    // Only the non-legacy path clears the update after a successful submit.
                    securityRolesUpdate.Clear();
                }
            }
        }

        public SecurityRolesUpdate InitializeUpdate()
        {
            // The update starts from the current state plus a RoleData copy of every default role.
            return new SecurityRolesUpdate(SecurityRolesState, DefaultRoles.Select(role => new RoleData(role)).ToList());
        }

        public override ModelDescriptor ModelDescriptor => descriptor;
        private readonly ModelDescriptor descriptor = new ModelDescriptor
        {
            ModelName = "security-roles",
            Priority = ConfigurationPriority.Low,
        };

        /// <summary>
        /// After clearing, the non-legacy state holds only the default roles, and no update event
        /// is raised.
        /// </summary>
        protected override void DeactivateComponent()
        {
            storedRoles.Clear();
            UpdateState();
        }

        /// <summary>
        /// The last wrapper for an id wins. Deleted wrappers are stored as well, and they are
        /// reported as deletions in the event.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<RoleModel>> updatedObjects)
        {
            var changedRoles = new List<KeyValuePair<string, bool>>();

            foreach (var key in updatedObjects)
            {
                storedRoles.AddOrUpdate(key.Model.RoleId, key, (roleId, existing) => key);
                changedRoles.Add(new KeyValuePair<string, bool>(key.Model.RoleId, key.IsDeleted));
            }

            UpdateState();
            RaiseSecurityRolesUpdated(changedRoles.ToArray());
        }

        protected override IEnumerable<RoleModel> GetCurrentStateModels() => SecurityRolesState.GetRolesState().Values;

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Guarantees a roles collection exists before SecurityPolicyRolesConfig or
            // GetRoleWrappers read it.
            PublicConfiguration.SecurityPolicyRoles = PublicConfiguration.SecurityPolicyRoles ?? new SecurityPolicyRolesCollectionConfig();

            var securityRolesUpdate = InitializeUpdate();

            if (!IsLegacyMode)
            {
                // generate SecurityRoles from existing roles and add missing ones
                var storedRolesSids = storedRoles.Values.Where(wrapper => !wrapper.IsDeleted).Select(wrapper => wrapper.Model).ToList();

                // Static role ids with no live stored role are mapped to their default models;
                // GetDefaultRole throws if a static id has no default.
                var missingBuildInRoles = SecurityRolesHelper.StaticRoles.Where(staticRole => storedRolesSids.All(role => !role.RoleId.Equals(staticRole, StringComparison.OrdinalIgnoreCase))).Select(GetDefaultRole).ToList();

                var fixedDefaultSecurityRoles = DefaultRoles.Where(IsDefaultRoleNotStored).ToList();

                // When every static role is missing, for example with nothing stored, all defaults
                // that have no stored wrapper are added. Otherwise only the missing static roles
                // are added. Note that IsDefaultRoleNotStored treats a deleted wrapper as stored,
                // while the missing check ignores deleted ones.
                var rolesToGoOver = missingBuildInRoles.Count == SecurityRolesHelper.StaticRoles.Length ? fixedDefaultSecurityRoles : missingBuildInRoles.ToList();
                foreach (var securityRole in rolesToGoOver)
                {
                    securityRolesUpdate.TryAdd(new RoleData(securityRole));
                }
            }

            // Console-only step; it runs in legacy mode as well.
            if (cloudServicesDirectorProvider.Invoke().IsConsole())
            {
                var organizationOwner = organizationSettings.DefaultOrganizationOwner;
                // The owner is added only when that role is in the update and has no members yet,
                // so existing members are never replaced.
                if (securityRolesUpdate.TryGet("C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015", out var zalriVioAdmins) && !zalriVioAdmins.RoleMembers.Any())
                {
                    var securityRoleMember = new RoleMemberData(organizationOwner);
                    zalriVioAdmins.RoleMembers.Add(securityRoleMember.Sid, securityRoleMember);
                    securityRolesUpdate.TryUpdate(zalriVioAdmins);
                }
            }

            // Runs in both modes; SubmitChangesAsync picks the legacy or config service path.
            await SubmitChangesAsync(securityRolesUpdate, OperationDescriptorForValidateConfiguration)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// A false value means updated and true means deleted. Listeners are notified only when at
        /// least one role changed.
        /// </summary>
        private void RaiseSecurityRolesUpdated(ICollection<KeyValuePair<string, bool>> changedRoles)
        {
            if (changedRoles.Any())
            {
                var updatedRoleIds = changedRoles.Where(pair => !pair.Value).Select(pair => pair.Key).ToArray();
                var deletedRoleIds = changedRoles.Where(pair => pair.Value).Select(pair => pair.Key).ToArray();
                SecurityRolesUpdated?.Invoke(this, new SecurityRolesUpdatedEventArgs(updatedRoleIds, deletedRoleIds));
            }
        }

        private void UpdateState()
        {
            if (IsLegacyMode)
            {
                UpdateLegacyState();
            }
            else
            {
                // Non-legacy state holds only live stored roles; defaults are passed separately to
                // SecurityRolesState.
                var roleModels = storedRoles.Values.Where(wrapper => !wrapper.IsDeleted).Select(wrapper => wrapper.Model);

                SecurityRolesState = new SecurityRolesState(roleModels, DefaultRoles);
            }
        }

        /// <summary>
        /// Compares ids case-insensitively and treats deleted wrappers as stored.
        /// </summary>
        private bool IsNotStored(RoleModel role)
        {
            return storedRoles.Values.All(wrapper => !wrapper.Model.RoleId.Equals(role.RoleId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The inverse of IsKnownRole, checked against both custom and built-in roles in the
        /// current state.
        /// </summary>
        private bool IsNewRole(RoleModel role)
        {
            return !SecurityRolesState.TryGetCustomOrBuiltInRole(role.RoleId, out _);
        }

        private bool IsKnownRole(RoleModel role)
        {
            return SecurityRolesState.TryGetCustomOrBuiltInRole(role.RoleId, out _);
        }

        /// <summary>
        /// First throws InvalidOperationException when no default role matches the id, compared
        /// case-insensitively.
        /// </summary>
        private RoleModel GetDefaultRole(string roleId)
        {
            return DefaultRoles.First(role => role.RoleId.Equals(roleId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Same check as IsNotStored, used to select which default roles to add during validation.
        /// </summary>
        private bool IsDefaultRoleNotStored(RoleModel role)
        {
            return storedRoles.Values.All(wrapper => !wrapper.Model.RoleId.Equals(role.RoleId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
