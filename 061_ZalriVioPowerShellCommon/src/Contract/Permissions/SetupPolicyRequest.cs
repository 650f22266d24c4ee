/*
 * Sends a set of PolicyRoleDescriptor roles, each with members and folder ACLs, together with a
 * Token string.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;

namespace ZalriVio.PowerShell.Common.Contract.Permissions
{
    [DataContract]
    public class SetupPolicyRequest
    {
        [DataMember]
        public PolicyRoleDescriptor[] PolicyRoles { get; set; }

        [DataMember]
        public string Token { get; set; }
    }
}
