/*
 * Represents a security role with an id, name, description and a map of members keyed by SID. It
 * can be built from a configuration RoleModel, from separate values, or empty.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class RoleData
    {
        public RoleData(RoleModel roleModel)
        {
            this.RoleId = roleModel.RoleId;
            this.Name = roleModel.Name;
            this.Description = roleModel.Description;
            // ToDictionary throws if two members of the model share the same Sid.
            this.RoleMembers = roleModel.RoleMembers.ToDictionary(rm => rm.Sid, rm => new RoleMemberData(rm));
        }

        public RoleData(string roleId, string name, string description, IDictionary<string, RoleMemberData> roleMembers = null)
        {
            this.RoleId = roleId;
            this.Name = name;
            this.Description = description;
            // The given map is copied, so later changes to the caller's dictionary do not reach
            // this role; null gives an empty map.
            this.RoleMembers = roleMembers != null ? new Dictionary<string, RoleMemberData>(roleMembers) : new Dictionary<string, RoleMemberData>();
        }

        public RoleData()
        {
            this.RoleMembers = new Dictionary<string, RoleMemberData>();
        }

        public string RoleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IDictionary<string, RoleMemberData> RoleMembers { get; set; }

        public RoleData Clone()
        {
            // The clone gets its own dictionary, but the RoleMemberData objects in it are the same
            // instances as in this role.
            return new RoleData(this.RoleId, this.Name, this.Description, new Dictionary<string, RoleMemberData>(this.RoleMembers));
        }
    }
}
