/*
 * Describes a role by name, with its member principals and optional per-folder ACLs. IsRequired =
 * false lets Acls be absent when deserializing.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Permissions.Data
{
    [DataContract]
    public class PolicyRoleDescriptor
    {
        [DataMember]
        public string RoleName { get; set; }

        [DataMember]
        public PrincipleDescriptor[] Members { get; set; }

        [DataMember(IsRequired = false)]
        public PermissionAcl[] Acls { get; set; }
    }
}
