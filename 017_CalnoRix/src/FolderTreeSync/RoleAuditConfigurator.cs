/*
 * Builds the audit configuration for role models. It drops the default audit properties, names the
 * entity, takes each role's identifier and name, and audits the name. A custom appender adds a
 * "Role Members" entry by passing the before and after member lists to ChangeDetector, with
 * MembersEqual as the comparison and each member shown as a display-name line.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class RoleAuditConfigurator
    {
        public AuditDetailsBuilderConfig<RoleModel> BuildRoleAuditConfig() =>
            new AuditDetailsBuilderConfig<RoleModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Security Policy Role")
                .WithObjectGuidProperty(x => x.RoleId)
                .WithObjectNameProperty(x => x.Name)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(x => x.Name, "Name")
                .WithCustomAuditDetailsAppender((RoleModel arg1, RoleModel arg2, out bool arg3) =>
                {
                    var customProperties = new Dictionary<string, object>();
                    arg3 = false;

                    var before = arg1;
                    var after = arg2;

                    var changes = ChangeDetector.CompareValues<RoleModel, IReadOnlyCollection<RoleMember>>(before, after, x => x.RoleMembers, (i, o) =>
                    {
                        return i?.Select(x => $"Member Name: {x.DisplayName}");
                    }, out arg3, MembersEqual);

                    // When the out flag from CompareValues is true, its result is stored.
                    // Otherwise the after role's members are listed, or null when there is no
                    // after role.
                    if (arg3)
                    {
                        customProperties.Add("Role Members", changes);
                    }
                    else customProperties.Add("Role Members", after?.RoleMembers.Select(x => $"Member Name: {x.DisplayName}"));

                    return customProperties;
                })
        ;

        /// <summary>
        /// Compares the two collections by joining their SIDs in order and hashing the result, and
        /// an empty collection hashes to 0. Order counts: SIDs A,B join to "AB" but B,A join to
        /// "BA".
        /// </summary>
        private static bool MembersEqual(object left, object right)
        {
            var leftSids = (left as IReadOnlyCollection<RoleMember>).Select(x => x.Sid).ToList();
            var rightSids = (right as IReadOnlyCollection<RoleMember>).Select(x => x.Sid).ToList();

            var leftHash = (left as IReadOnlyCollection<RoleMember>).Any() ? string.Join(string.Empty, leftSids).GetHashCode() : 0;
            var rightHash = (right as IReadOnlyCollection<RoleMember>).Any() ? string.Join(string.Empty, rightSids).GetHashCode() : 0;

            return leftHash == rightHash;
        }
    }
}
