/*
 * Sets up auditing for security policy permission entries. Configure registers the entity name,
 * the activity prefix and suffix, the folder path, the guid and name properties, and a custom
 * details appender. AppendCustomAuditDetails then adds a per-role state list built from the
 * injected roles state, skipping the hidden roles. GetRemoveActivitySuffix marks a removal as
 * "Restore Default" when the changeset deletes exactly the original set of keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Security;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync {
    internal class SecurityPolicyAuditConfigurator : IAuditorConfigurator<PermissionEntryModel> {

        private readonly IStateProvider<SecurityRolesState> _securityRolesStateProvider;

        public SecurityPolicyAuditConfigurator(IStateProvider<SecurityRolesState> state) {
            _securityRolesStateProvider = state;
        }

        public AuditDetailsBuilderConfig<PermissionEntryModel> Configure() {
            return new AuditDetailsBuilderConfig<PermissionEntryModel>()
                .WithEntityName("Security Policy")
                .WithRemoveActivitySuffix(GetRemoveActivitySuffix)
                .WithUpdateActivityPrefix("Edit")
                .WithObjectFolderPathProperty<IFolderPathTranslator, string>(x => x.ParentId)
                .WithObjectGuidProperty(x => x.EntryId)
                .WithObjectNameProperty(x => x.Name)
                .WithCustomAuditProperty(x => x.Name, "Permission Name")
                .WithCustomAuditProperty<IFolderPathTranslator, string>(x => x.ParentId, "Folder Path")
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<PermissionEntryModel>(AppendCustomAuditDetails))
                .ClearDefaultAuditProperties();

        }

        private string GetRemoveActivitySuffix(ZalriVio.ConfigurationModels.Abstractions.Changeset<PermissionEntryModel> changeset) {
            bool isRestoreDefault = false;
            // A restore default is recognised only when nothing was added or updated.
            if (!changeset.Added.Any() &&
                !changeset.Updated.Any()) {
                string[] keys = changeset.OriginalState.Select(x => x.GetKey()).ToArray();
                string[] deletedKeys = changeset.Deleted.Select(x => x.GetKey()).ToArray();
                // Keys are sorted before comparing, so order does not matter. For example,
                // original keys {a, b} and deleted keys {b, a} match. Two empty sets also match.
                if (keys.OrderBy(x => x).SequenceEqual(deletedKeys.OrderBy(x => x))) {
                    isRestoreDefault = true;
                }
            }

            if (!isRestoreDefault) {
                return string.Empty;
            }

            return "- Restore Default";
        }

        private IDictionary<string, object> AppendCustomAuditDetails(PermissionEntryModel previousEntry, PermissionEntryModel currentEntry, out bool hasDetails) {
            Dictionary<string, object> details = new Dictionary<string, object>();
            if (previousEntry != null) {
                // The Title is recorded only for the "Script Actions" entry, compared ignoring
                // case, and only when the previous entry has a non-blank title.
                if (previousEntry.Name.Equals("Script Actions", System.StringComparison.InvariantCultureIgnoreCase)) {
                    if (!string.IsNullOrWhiteSpace(previousEntry.Title)) {
                        details.Add("Script Action Name", previousEntry.Title.Trim());
                    }
                }
            }
            // hasDetails is set by BuildRolesAuditDetails, not by the script-action entry added
            // above.
            details.Add("Security Policy Roles", BuildRolesAuditDetails(previousEntry, currentEntry, out hasDetails));
            return details;
        }

        private List<object> BuildRolesAuditDetails(PermissionEntryModel previousEntry, PermissionEntryModel currentEntry, out bool hasDetails) {
            List<object> roles = new List<object>();
            // Roles come from the current roles state at audit time, not from the entries, with
            // any key in HiddenRoles skipped.
            foreach (var roleKey in _securityRolesStateProvider.State.GetRolesStateKeys().Where(x => !(SecurityPolicyConstants.HiddenRoles.Contains(x)))) {
                Dictionary<string, object> roleDetails = new Dictionary<string, object>();
                roleDetails["Role"] = _securityRolesStateProvider.State.GetRoleName(roleKey);
                PermissionRoleState? previousState = null;
                PermissionRoleState? currentState = null;
                if (previousEntry != null) {
                    PermissionRoleState roleState;
                    // The TryGetStateForRole result is ignored, and whatever roleState value comes
                    // out is stored. This makes previousState non-null whenever previousEntry is
                    // non-null.
                    previousEntry.TryGetStateForRole(roleKey, out roleState);
                    previousState = roleState;
                }
                if (currentEntry != null) {
                    PermissionRoleState roleState;
                    currentEntry.TryGetStateForRole(roleKey, out roleState);
                    currentState = roleState;
                }
                if (previousState != null && currentState != null) {
                    // A changed state is recorded through AuditDetailsBuilder.BuildProperty with
                    // the old and new values. An unchanged state is recorded as a single string.
                    if (previousState != currentState) {
                        roleDetails["State"] = AuditDetailsBuilder.BuildProperty(previousState.ToString(), currentState.ToString());
                    }
                    else {
                        roleDetails["State"] = previousState.ToString();
                    }
                }
                else if (previousState != null) {
                    roleDetails["State"] = previousState.ToString();
                }
                else if (currentState != null) {
                    roleDetails["State"] = currentState.ToString();
                }
                roles.Add(roleDetails);
            }
            // hasDetails is true whenever at least one visible role exists, even if no role state
            // changed.
            hasDetails = roles.Any();
            return roles;
        }

    }
}
