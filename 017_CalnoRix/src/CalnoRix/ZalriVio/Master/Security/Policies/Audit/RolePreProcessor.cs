/*
 * Builds the audit configuration for security policy roles and supplies a custom step that records
 * role members as display strings. The configuration names the entity, maps the role's id and
 * name, uses "Edit" as the update prefix and registers ProcessCustomAuditDetails as the appender.
 * At audit time that appender passes the member selector, the display converter and
 * HasRoleMemberChanges to AuditPreProcessorHelper. Depending on the flag the helper returns, it
 * stores either the helper's value or the update model's member strings under "Role Members".
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Contracts;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;

// Determine whether the role members of each object have changed.
// If so, return an object containing an enumeration that is each role member's displayname.

namespace CalnoRix.ZalriVio.Master.Security.Policies.Audit
{
    internal class RolePreProcessor
    {
        /// <summary>
        /// Name is the only custom audit property set here; the Role Members entry comes from the
        /// appender registered last.
        /// </summary>
        public AuditDetailsBuilderConfig<RoleModel> CreateAuditFormatterJsonCustomHandlerConfiguration()
        {
            var auditFormatterJsonCustomHandlerConfiguration = new AuditDetailsBuilderConfig<RoleModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Security Policy Role")
                .WithObjectGuidProperty(x => x.RoleId)
                .WithObjectNameProperty(x => x.Name)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(x => x.Name, "Name")
                .WithCustomAuditDetailsAppender(ProcessCustomAuditDetails);

            return auditFormatterJsonCustomHandlerConfiguration;
        }

        private IDictionary<string, object> ProcessCustomAuditDetails(RoleModel currentState, RoleModel updateModel, out bool overrideDefaults)
        {
            var customAuditProperties = new Dictionary<string, object>();

            overrideDefaults = false;

            // The helper's return value is kept only when it sets overrideDefaults; otherwise it
            // is discarded.
            var shouldOverrideAuditDetails = AuditPreProcessorHelper.TryProcessCustomDisplayPropertyIfChanged(currentState, updateModel,
                                                                                      x => x.RoleMembers,
                                                                                      (fieldValue, original) => ProcessRoleMembers(fieldValue),
                                                                                      out overrideDefaults,
                                                                                      HasRoleMemberChanges);

            // Each branch adds the same key once to a new dictionary, so the result always holds
            // exactly one "Role Members" entry.
            if (overrideDefaults)
            {
                customAuditProperties.Add("Role Members", shouldOverrideAuditDetails);
            }
            else
            {
                // do not change anything
                customAuditProperties.Add("Role Members", updateModel?.RoleMembers.Select(RoleMemberDisplayNameToString));
            }

            return customAuditProperties;
        }

        /// <summary>
        /// For a member whose DisplayName is "Ops", this yields "Member Name: Ops".
        /// </summary>
        private string RoleMemberDisplayNameToString(RoleMember roleMember)
        {
            return "Member Name: " + roleMember.DisplayName;
        }

        /// <summary>
        /// A null collection gives null, not an empty sequence; Select is deferred, so the strings
        /// are built only when enumerated.
        /// </summary>
        private object ProcessRoleMembers(IReadOnlyCollection<RoleMember> roleMembers)
        {
            if (roleMembers == null)
            {
                return null;
            }

            return roleMembers.Select(RoleMemberDisplayNameToString);
        }

        /// <summary>
        /// Each side's Sids are joined in order with no separator and hashed, and an empty list
        /// counts as 0. Sids "A","B" give the hash of "AB", so the same members in another order
        /// hash differently.
        /// </summary>
        private bool HasRoleMemberChanges(object current, object original)
        {
            var currentRoleMembersSids = (current as IReadOnlyCollection<RoleMember>).Select(x => x.Sid).ToList();
            var originalRoleMembersSids = (original as IReadOnlyCollection<RoleMember>).Select(x => x.Sid).ToList();
            var currentHash = currentRoleMembersSids.Any() ? string.Join(string.Empty, currentRoleMembersSids).GetHashCode() : 0;
            var originalHash = originalRoleMembersSids.Any() ? string.Join(string.Empty, originalRoleMembersSids).GetHashCode() : 0;
            return currentHash == originalHash;
        }
    }
}
