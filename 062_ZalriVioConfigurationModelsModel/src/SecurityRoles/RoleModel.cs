/*
 * Holds a security role as an id, a name, a description and a fixed snapshot of its members.
 * Equals compares the three strings and the member lists without regard to order. GetKey uses the
 * role id alone as the record key.
 */
namespace ZalriVio.ConfigurationModels.Models.SecurityRoles
{
    using ZalriVio.ConfigurationModels.Abstractions;
    using ZalriVio.ConfigurationModels.Models.SharedModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class RoleModel : IEquatable<RoleModel>, ICoreKeyedModel
    {
        private readonly string roleId;
        private readonly string name;
        private readonly string description;
        private readonly IReadOnlyCollection<RoleMember> roleMembers;

        public RoleModel(
            string roleId,
            string name,
            string description,
            IEnumerable<RoleMember> roleMembers = default)
        {
            this.roleId = roleId;
            this.name = name;
            this.description = description;
            // ToArray snapshots the members, so later changes to the source sequence are not seen.
            // An omitted or null argument gives an empty array.
            this.roleMembers = roleMembers?.ToArray() ?? new RoleMember[0];
        }

        public static int ConfigurationVersion => 10;

        public string RoleId => this.roleId;

        public string Name => this.name;

        public string Description => this.description;

        public IReadOnlyCollection<RoleMember> RoleMembers => this.roleMembers;

        public override bool Equals(object obj)
        {
            return obj is RoleModel other && this.Equals(other);
        }

        public bool Equals(RoleModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Members on both sides are sorted by Sid before SequenceEqual, so [s2, s1] equals
            // [s1, s2]. The counts must match, and each pair is compared with RoleMember's default
            // equality.
            return
                this.RoleId == other.RoleId
                && this.Name == other.Name
                && this.Description == other.Description
                && this.RoleMembers.OrderBy(member => member.Sid)
                    .SequenceEqual(other.RoleMembers.OrderBy(member => member.Sid));
        }

        public string GetKey()
        {
            return this.RoleId;
        }
    }
}
